/*
 * One upgrade button under the current car. It shows level bars and either the price or MAX from
 * GameData, dims the price when it cannot be bought, and toggles between an active and an inactive
 * look when tapped. Taps are gated on MenuController and tutorial state and are then passed to
 * MenuController. BuyAnimation is the purchase feedback.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System.Globalization;

public class UpgradeUIObject : MonoBehaviour
{
    [Space(15)]
    [Header("Obj Elements")]
    [Space(5)]
    public int upgradeIndex;
    public Image[] upgradeBarImgs;
    public Image backgroundImg;
    public TextMeshProUGUI upgradePriceText;
    public RectTransform rectTransform;

    public Image glowImg;

    [Space(5)]
    public Sprite[] barSprites;
    public Sprite[] backgroundSprites;

    [Space(15)]
    [Header("Menu Controller")]
    [Space(5)]
    public MenuController menuController;

    bool isActive = false;

    /// <summary>
    /// Format N0 uses only the group separator, so a price of 12500 is shown as "12 500".
    /// </summary>
    NumberFormatInfo nfi = new NumberFormatInfo()
    {
        NumberGroupSeparator = " ",
        NumberDecimalSeparator = "."
    };

    public void SetUpgradeUIObject(bool animateLastUpgrade)
    {
        int actualLevel = GameData.GetCarUpgradeLevel(GameData.ActualCarIndex, upgradeIndex);

        int maxLevel = GameData.GetMaxUpdateLevel(upgradeIndex);
        // Bars below the level get barSprites[0] and the rest get barSprites[1], so level 2 of 4
        // fills two bars. With animateLastUpgrade, the newest bar doubles in size once and
        // returns.
        for (int i = 0; i < maxLevel; i++)
        {
            if (i < actualLevel && actualLevel != 0)
            {
                upgradeBarImgs[i].sprite = barSprites[0];
                if (animateLastUpgrade && i == actualLevel - 1)  //ugralo nieco pri nahravani
                {
                    LeanTween.scale(upgradeBarImgs[i].gameObject, Vector2.one * 2, 0.2f).setLoopPingPong(1);
                }
            }
            else
            {
                upgradeBarImgs[i].sprite = barSprites[1];

            }
        }

        if (!GameData.CanUpgradeCar(GameData.ActualCarIndex, upgradeIndex))
        {
            upgradePriceText.text = "MAX";
            Color tmpColor = upgradePriceText.color;
            tmpColor.a = 0.5f;
            upgradePriceText.color = tmpColor;
        }
        else
        {
            int price = GameData.GetUpgradePrice(GameData.ActualCarIndex, upgradeIndex);

            upgradePriceText.text = price.ToString("N0", nfi) + TextManager.coinTMP;
            SetUpgradePriceColor();
        }
    }

    /// <summary>
    /// The price alpha is 0.5 when the upgrade is maxed or the price exceeds the coin balance, and
    /// 1 otherwise. A price exactly equal to the coins therefore shows as affordable.
    /// </summary>
    public void SetUpgradePriceColor()
    {
        if (!GameData.CanUpgradeCar(GameData.ActualCarIndex, upgradeIndex))
        {
            Color tmpColor = upgradePriceText.color;
            tmpColor.a = 0.5f;
            upgradePriceText.color = tmpColor;
        }
        else
        {
            int price = GameData.GetUpgradePrice(GameData.ActualCarIndex, upgradeIndex);
            if (price > CoinManager.coins)
            {
                Color tmpColor = upgradePriceText.color;
                tmpColor.a = 0.5f;
                upgradePriceText.color = tmpColor;
            }
            else
            {
                Color tmpColor = upgradePriceText.color;
                tmpColor.a = 1f;
                upgradePriceText.color = tmpColor;
            }
        }
    }

    void ChangeBackground()
    {
        // Active state: first background sprite, 1.2 scale, moved to y -80. Inactive state: second
        // sprite, normal scale, y -140. Each change takes 0.2 s.
        if (isActive)
        {
            backgroundImg.sprite = backgroundSprites[0];
            LeanTween.scale(gameObject, Vector3.one * 1.2f, 0.2f);
            LeanTween.move(rectTransform, new Vector2(rectTransform.anchoredPosition.x, -80), 0.2f);
        }
        else
        {
            backgroundImg.sprite = backgroundSprites[1];
            LeanTween.scale(gameObject, Vector3.one, 0.2f);
            LeanTween.move(rectTransform, new Vector2(rectTransform.anchoredPosition.x, -140), 0.2f);
        }
    }

    public void DeactivateUpgrade()
    {
        if (!isActive) return;
        isActive = false;
        ChangeBackground();
    }
    public void OnClick()
    {
        //if upgrade info window or play button in animation return 
        if (LeanTween.isTweening(menuController.upgradeInfoWindow) || LeanTween.isTweening(menuController.playButton) || (GameData.ShowTutorial && upgradeIndex != 4) || !menuController.canClickOnUpgrades) return;
        menuController.musicController.PlayClickSound();

        // The tutorial tap on upgrade 4 blocks further upgrade taps and hides the guiding arrows.
        if(GameData.ShowTutorial && upgradeIndex == 4 && menuController.canClickOnUpgrades)
        {
            menuController.canClickOnUpgrades = false;
            menuController.upgradeTutorialArrowsParenth.SetActive(false);
        }

        isActive = !isActive;
        ChangeBackground();
        menuController.UpgradeUIObjPressed(upgradeIndex);
    }

    public void BuyAnimation()
    {
        // Cancelling first stops a running ChangeBackground scale. The pop goes to 1.3 and then
        // settles at 1.2, the active size.
        LeanTween.cancel(this.gameObject);
        LeanTween.scale(this.gameObject, Vector3.one*1.3f, 0.1f).setOnComplete(()=> {
            LeanTween.scale(this.gameObject, Vector3.one * 1.2f, 0.1f);
        });


        LeanTween.cancel(glowImg.gameObject);
        Color glowColor = glowImg.color;
        // glowColor is shared by both closures, so the glow rises from its current alpha to 0.5,
        // then the second tween fades it from there to 0, each in 0.1 s.
        LeanTween.value(glowImg.gameObject, (a) =>
        {
            glowColor.a = a;
            glowImg.color = glowColor;
        }, glowColor.a, 0.5f, 0.1f).setOnComplete(()=> { LeanTween.value(glowImg.gameObject, (a) =>
        {
            glowColor.a = a;
            glowImg.color = glowColor;
        }, glowColor.a, 0f, 0.1f); });
    }
}
