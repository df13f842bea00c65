/*
 * Runs the menu scene: the garage car and its upgrade buttons, the upgrade info window and buying,
 * the map's cars and checkpoints, the stage name, the intro and outro, the tutorial arrows and the
 * language choice. It is tagged MenuController, so the checkpoints can find it.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class MenuController : MonoBehaviour
{
    public MenuMusicController musicController;
    public MenuTextController menuTextController;
    public GameObject playButton;
    public TextMeshProUGUI coinsText;

    [Space(5)]
    public GameObject upgradeInfoWindow;
    public TextMeshProUGUI upgradeNameText;
    public TextMeshProUGUI upgradeInfoText;
    public UpgradeUIObject[] upgradeUIObjects;
    public bool canClickOnUpgrades;
    public GameObject upgradeTutorialArrowsParenth;

    [Space(5)]
    public CarUIObject[] garageCars;
    public CarUIObject[] mapCars;
    public CheckpointUIObject[] checkpoints;
    public Button mapGarageBtn;

    [Space(5)]
    public GameObject introPanel;
    public TypeWriterEffect introTypeWriter;
    public GameObject outroPanel;
    public TypeWriterEffect outroTypeWriter;

    int upgradeIdx;

    private void Start()
    {
        // The checkpoint just reached animates from its old color, so it goes before
        // SetMapAfterGameEnd colors it.
        bool isLevelUp = GameController.isLevelUp;
        if (isLevelUp)
        {
            GameController.isLevelUp = false;
            for (int i = 0; i < checkpoints.Length; i++)
            {
                if (checkpoints[i].stageId == GameData.ActualLevelId && checkpoints[i].sectionId == GameData.ActualSectionId)
                    checkpoints[i].AnimateCheckPoint(0f);
            }
        }

        SetActualCar();
        SetUpgradePanels();
        SetMapAfterGameEnd();
        canClickOnUpgrades = true;
        UpdateCoinsText();

        // A level's first section after a reached level means its car was just unlocked.
        for (int i = 0; i < mapCars.Length; i++)
        {
            if (!GameData.IsCarUnlocked(i))
                continue;

            if (isLevelUp && GameData.ActualSectionId == 1 && i == GameData.ActualLevelId - 1)
            {
                mapCars[i].SetCarUIObjectUpdates();
                mapCars[i].UnlockAnimation();
            }
            else
            {
                mapCars[i].SetCarUIObject();
            }
        }

        if (GameData.ShowIntro)
        {
            introPanel.SetActive(true);
            introTypeWriter.StartTyping();
        }
        else if (GameData.ShowOutro)
        {
            outroPanel.SetActive(true);
            outroTypeWriter.StartTyping();
        }

        if (GameData.ShowTutorial)
            upgradeTutorialArrowsParenth.SetActive(true);
    }

    /// <summary>
    /// Opens the info window for the tapped upgrade, or closes it when the same one is tapped
    /// again; the other upgrade buttons go back to their inactive look.
    /// </summary>
    public void UpgradeUIObjPressed(int upgradeIndex)
    {
        for (int i = 0; i < upgradeUIObjects.Length; i++)
        {
            if (upgradeUIObjects[i].upgradeIndex != upgradeIndex)
                upgradeUIObjects[i].DeactivateUpgrade();
        }

        if (upgradeInfoWindow.activeSelf && upgradeIdx == upgradeIndex)
        {
            LeanTween.scale(upgradeInfoWindow, Vector3.zero, 0.2f).setOnComplete(() =>
            {
                upgradeInfoWindow.SetActive(false);
            });
            return;
        }

        upgradeIdx = upgradeIndex;
        SetUpgradeInfoTexts();
        upgradeInfoWindow.SetActive(true);
        upgradeInfoWindow.transform.localScale = Vector3.zero;
        LeanTween.scale(upgradeInfoWindow, Vector3.one, 0.2f);
    }

    /// <summary>
    /// The info window's buy button: buys the upgrade last opened when it is not maxed and the
    /// coins are enough, and drops the new part onto the garage car.
    /// </summary>
    public void BuyUpgrade()
    {
        int carIdx = GameData.ActualCarIndex;
        if (!GameData.CanUpgradeCar(carIdx, upgradeIdx))
            return;

        int price = GameData.GetUpgradePrice(carIdx, upgradeIdx);
        if (!CoinManager.IsEnoughtCoinsToBuy(price))
            return;

        CoinManager.Buy(price);
        GameData.IncreaseCarUpdateLevel(carIdx, upgradeIdx);
        upgradeUIObjects[upgradeIdx].SetUpgradeUIObject(true);
        upgradeUIObjects[upgradeIdx].BuyAnimation();

        CarUIObject car = garageCars[carIdx];
        int upgradeLevel = GameData.GetCarUpgradeLevel(carIdx, upgradeIdx);
        switch (upgradeIdx)
        {
            case 0:
                car.AnimateTurbo(0f);
                break;
            case 1:
                car.AnimateWheels(0f);
                break;
            case 2:
                car.AnimateArmor(upgradeLevel, 1, 0f);
                break;
            case 3:
                if (upgradeLevel == 1)
                    car.AnimateGun(0f);
                else
                    car.CarDownAnimation(0f);
                break;
            default:
                car.CarDownAnimation(0f);
                break;
        }

        for (int i = 0; i < upgradeUIObjects.Length; i++)
            upgradeUIObjects[i].SetUpgradePriceColor();
        UpdateCoinsText();

        if (GameData.ShowTutorial)
        {
            GameData.SetShowTutorial(false);
            upgradeTutorialArrowsParenth.SetActive(false);
            canClickOnUpgrades = true;
        }
    }

    public void SetActualCar()
    {
        for (int i = 0; i < garageCars.Length; i++)
        {
            if (i == GameData.ActualCarIndex)
                garageCars[i].SetCarUIObject();
            else
                garageCars[i].gameObject.SetActive(false);
        }
    }

    public void SetUpgradePanels()
    {
        for (int i = 0; i < upgradeUIObjects.Length; i++)
            upgradeUIObjects[i].SetUpgradeUIObject(false);
    }

    /// <summary>
    /// The stage label is one of the menu's labels, so they are all refilled.
    /// </summary>
    public void SetStageName()
    {
        menuTextController.SetTexts();
    }

    /// <summary>
    /// Colors every checkpoint once the game is finished, else those up to the current level and
    /// section.
    /// </summary>
    public void SetMapAfterGameEnd()
    {
        for (int i = 0; i < checkpoints.Length; i++)
        {
            bool isReached = checkpoints[i].stageId < GameData.ActualLevelId ||
                (checkpoints[i].stageId == GameData.ActualLevelId && checkpoints[i].sectionId <= GameData.ActualSectionId);
            if (GameData.IsGameFinished || isReached)
                checkpoints[i].SetCheckpoint();
        }
    }

    /// <summary>
    /// Closes the intro or the outro, whichever is shown, so that it does not show again.
    /// </summary>
    public void IntroOutroOut()
    {
        if (introPanel.activeSelf)
        {
            introPanel.SetActive(false);
            GameData.SetIntro(false);
        }
        else if (outroPanel.activeSelf)
        {
            outroPanel.SetActive(false);
            GameData.SetOutro(false);
        }
    }

    /// <summary>
    /// The settings' language buttons: switches, saves the choice and refills the labels.
    /// </summary>
    public void ChangeLanguage(int languageIdx)
    {
        TextManager.languageIdx = languageIdx;
        TextManager.ChangeLanguage(languageIdx);
        TextManager.SaveLanguageIdx();
        menuTextController.SetTexts();
        if (upgradeInfoWindow.activeSelf)
            SetUpgradeInfoTexts();
    }

    void SetUpgradeInfoTexts()
    {
        upgradeNameText.text = TextManager.upgradeNameTexts[upgradeIdx];
        upgradeInfoText.text = TextManager.upgradeInfoTexts[upgradeIdx];
    }

    void UpdateCoinsText()
    {
        coinsText.text = CoinManager.coins.ToString();
    }
}
