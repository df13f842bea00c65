/*
 * Copies the already loaded interface strings from TextManager's static fields into the menu's
 * TextMeshPro labels. It runs once in Awake, so TextManager must have loaded its texts before this
 * object wakes; otherwise the labels receive null. SetTexts is public so the labels can be
 * refilled after the language is switched. What the claim button shows is left to ShopController.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using TMPro;

public class MenuTextController : MonoBehaviour
{
    /*MAIN*/
    public TextMeshProUGUI playText;
    public TextMeshProUGUI mapText;
    public TextMeshProUGUI stageText;

    [Space(5)]
    public TextMeshProUGUI quitHeaderText;
    public TextMeshProUGUI quitQuestionText;
    public TextMeshProUGUI quitYesButtonText;
    public TextMeshProUGUI quitNoButtonText;

    [Space(5)]
    public TextMeshProUGUI settingsHeaderText;

    [Space(5)]
    public TextMeshProUGUI mapGarageText;

    /*RATE US*/
    [Space(5)]
    public TextMeshProUGUI rateUsHeaderText;
    public TextMeshProUGUI rateUsLikeItText;
    public TextMeshProUGUI rateUsGiveUs5Text;
    public TextMeshProUGUI rateUsButtonText;

    [Space(5)]
    public TextMeshProUGUI introText;
    public TextMeshProUGUI introSkipButtonText;
    public TextMeshProUGUI outroText;
    public TextMeshProUGUI outroSkipButtonText;

    [Space(5)]
    public TextMeshProUGUI endGameText;

    [Space(5)]
    public TextMeshProUGUI adText;

    [Space(5)]
    public TextMeshProUGUI shopWindow1HeaderText;
    public TextMeshProUGUI shopWindow2HeaderText;
    public TextMeshProUGUI shopWindow3HeaderText;
    public TextMeshProUGUI shopWindow4HeaderText;
    public TextMeshProUGUI shopWindow5HeaderText;
    public TextMeshProUGUI shopWindow5Text;
    public TextMeshProUGUI shopWindowHeaderText;
    public TextMeshProUGUI shopButtonText;
    public TextMeshProUGUI nextInText;
    public TextMeshProUGUI claimButtonText;
    public TextMeshProUGUI cashDoublerBtnText;
    
    [Space(5)]
    public ShopController shopController;

    [Space(5)]
    public TextMeshProUGUI endsInText;
    public TextMeshProUGUI welcomeOfferText;

    /// <summary>
    /// Fills the labels as soon as the object is loaded, before its first frame.
    /// </summary>
    private void Awake()
    {
       
        SetTexts();
    }

    public void SetTexts()
    {
        playText.text = TextManager.playText;
        mapText.text = TextManager.mapText;
        // The stage label is the localized word plus the level and section ids. For example, level
        // 2 section 3 gives "STAGE 2-3", since TextManager uppercases every string it fetches.
        stageText.text = TextManager.stageText + " " + GameData.ActualLevelId + "-" +
            GameData.ActualSectionId;

        quitHeaderText.text = TextManager.quitText;
        quitQuestionText.text = TextManager.quitQuestionText;
        quitYesButtonText.text = TextManager.yesText;
        quitNoButtonText.text = TextManager.noText;

        settingsHeaderText.text = TextManager.settingsText;

        mapGarageText.text = TextManager.garageText;

        rateUsHeaderText.text = TextManager.rateUsText;
        rateUsLikeItText.text = TextManager.likeItText;
        rateUsGiveUs5Text.text = TextManager.giveUs5Text;
        // The header and the button of the rate dialog show the same string; likewise both skip
        // buttons below share skipText.
        rateUsButtonText.text = TextManager.rateUsText;

        introText.text = TextManager.introText;
        introSkipButtonText.text = TextManager.skipText;
        outroText.text = TextManager.outroText;
        outroSkipButtonText.text = TextManager.skipText;

        endGameText.text = TextManager.endGameText;

        adText.text = TextManager.adText;

        // The shop window headers map one to one onto the daily bonus, the three coin pack sizes
        // and the doubler texts.
        shopWindow1HeaderText.text = TextManager.dailyBonusText;
        shopWindow2HeaderText.text = TextManager.walletOfCoinText;
        shopWindow3HeaderText.text = TextManager.bagOfCoinText;
        shopWindow4HeaderText.text = TextManager.loadOfCoinText;
        shopWindow5HeaderText.text = TextManager.coinDoublerText;
        shopWindow5Text.text = TextManager.coinDoublerDescriptionText;
        shopWindowHeaderText.text = TextManager.shopText;
        shopButtonText.text = TextManager.shopText;
        nextInText.text = TextManager.nextinText;

        endsInText.text = TextManager.endsInText;
        welcomeOfferText.text = TextManager.welcomeOfferText;

        // Called last, after every label is set; the content of the claim label is decided inside
        // ShopController.
        shopController.SetClaimButtonText();
    }
}
