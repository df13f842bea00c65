/*
 * Builds the menu scene with Scenes.Menu and checks the upgrade buttons, the info window and its
 * tap rules, the fuel-only tutorial, and buying with its part animations. It also checks the
 * garage and map cars, the checkpoints, the intro and outro typewriters, and the tutorial arrows.
 * GameData, coins and GameController.isLevelUp are set before the menu is built, because the menu
 * reads them as it is built. A fresh game starts with the tutorial, the intro and 50 coins, so
 * most tests turn the tutorial and intro off first.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class MenuTests : GameTest
{
    static void SkipTutorialAndIntro(int coins)
    {
        GameData.SetShowTutorial(false);
        GameData.SetIntro(false);
        CoinManager.coins = coins;
    }

    [Fact]
    public void UpgradeButtonsShowLevelBarsPricesAndMaxDimmedWhenTooDear()
    {
        SkipTutorialAndIntro(1000);
        GameData.SetActualCarIndex(3);
        // Car 3 gets eight upgrade levels. Upgrade 1 at level 3 is maxed, and upgrade 6 at level 3
        // costs 1080. The price is written with a space as thousands separator and the coin sprite
        // tag, and it is dimmed to alpha 0.5 because 1000 coins fall short.
        GameData.SetUpgradeLevels(3, new[] { 0, 3, 0, 0, 0, 0, 3, 0 });

        MenuController menu = Scenes.Menu();

        UpgradeUIObject wheels = menu.upgradeUIObjects[1], engine = menu.upgradeUIObjects[6];
        Assert.Equal("1 080 <sprite=0>", engine.upgradePriceText.text);
        Assert.Equal(0.5f, engine.upgradePriceText.color.a);
        // At level 3, the six bars split three and three between the two bar sprites.
        Assert.Equal(new[] { 0, 0, 0, 1, 1, 1 }, engine.upgradeBarImgs.Select(bar => System.Array.IndexOf(engine.barSprites, bar.sprite)));
        // A maxed upgrade shows MAX and is dimmed whatever the coins.
        Assert.Equal("MAX", wheels.upgradePriceText.text);
        Assert.Equal(0.5f, wheels.upgradePriceText.color.a);

        // With exactly the price in hand the text turns fully opaque, so paying the exact amount
        // counts as affordable. The colour is refreshed here by calling SetUpgradePriceColor.
        CoinManager.coins = 1080;
        engine.SetUpgradePriceColor();
        Assert.Equal(1f, engine.upgradePriceText.color.a);
    }

    [Fact]
    public void TappingAnUpgradeOpensItsInfoTheSameTapClosesItAndTheOthersGoBack()
    {
        SkipTutorialAndIntro(0);
        MenuController menu = Scenes.Menu();
        UpgradeUIObject armor = menu.upgradeUIObjects[2], gun = menu.upgradeUIObjects[3];

        // The first tap opens armor's info and plays the click sound. A second tap on another
        // button in the same frame leaves ARMOR shown.
        armor.OnClick();
        Assert.True(menu.upgradeInfoWindow.activeSelf);
        Assert.Equal(("ARMOR", TextManager.upgradeInfoTexts[2]), (menu.upgradeNameText.text, menu.upgradeInfoText.text));
        Assert.True(menu.musicController.clickSound.isPlaying);
        gun.OnClick();
        Assert.Equal("ARMOR", menu.upgradeNameText.text);

        // After 15 frames the selected button sits at y -80 with scale 1.2. Selecting gun sends
        // armor back to -140 and scale 1, and tapping gun again closes the window.
        Engine.Step(15);
        Assert.Equal((-80f, 1.2f), (armor.rectTransform.anchoredPosition.y, armor.transform.localScale.x));
        gun.OnClick();
        Engine.Step(15);
        Assert.Equal(("GUN", -140f, 1f), (menu.upgradeNameText.text, armor.rectTransform.anchoredPosition.y, armor.transform.localScale.x));
        gun.OnClick();
        Engine.Step(15);
        Assert.False(menu.upgradeInfoWindow.activeSelf);

        // With canClickOnUpgrades off, taps are ignored and the window stays shut.
        menu.canClickOnUpgrades = false;
        armor.OnClick();
        Assert.False(menu.upgradeInfoWindow.activeSelf);
    }

    [Fact]
    public void TutorialLetsOnlyTheFuelUpgradeBeTappedAndBuyingItEndsTheTutorial()
    {
        // In a fresh game, only upgrade 4 opens during the tutorial. Opening it blocks further
        // taps and hides the arrows until it is bought.
        MenuController menu = Scenes.Menu();
        Assert.Equal(50, CoinManager.coins);
        Assert.True(menu.upgradeTutorialArrowsParenth.activeSelf);
        menu.upgradeUIObjects[0].OnClick();
        Assert.False(menu.upgradeInfoWindow.activeSelf);

        menu.upgradeUIObjects[4].OnClick();
        Assert.True(menu.upgradeInfoWindow.activeSelf);
        Assert.False(menu.canClickOnUpgrades || menu.upgradeTutorialArrowsParenth.activeSelf);
        Engine.Step(15);
        // The purchase spends all 50 coins, sets level 1, ends the tutorial and allows taps again.
        // The next price, 103, shows dimmed because 0 coins remain.
        menu.BuyUpgrade();

        Assert.Equal(0, CoinManager.coins);
        Assert.Equal("0", menu.coinsText.text);
        Assert.Equal(1, GameData.GetCarUpgradeLevel(0, 4));
        Assert.False(GameData.ShowTutorial);
        Assert.True(menu.canClickOnUpgrades);
        UpgradeUIObject fuel = menu.upgradeUIObjects[4];
        Assert.Equal(("103 <sprite=0>", 0.5f), (fuel.upgradePriceText.text, fuel.upgradePriceText.color.a));
        // Five frames later the first bar is scaled up, the glow is fading in and the garage car
        // body is tweening. A second buy with no coins leaves the level at 1.
        Engine.Step(5);
        Assert.True(fuel.upgradeBarImgs[0].transform.localScale.x > 1f);
        Assert.True(fuel.glowImg.color.a > 0f);
        Assert.True(LeanTween.isTweening(menu.garageCars[0].carBody));

        menu.BuyUpgrade();
        Assert.Equal(1, GameData.GetCarUpgradeLevel(0, 4));
    }

    [Fact]
    public void BoughtPartsDropOntoTheGarageCarAndMaxedUpgradesAreNotSold()
    {
        // Each purchase gets 15 frames for the window and 150 for the part's drop. Right after the
        // turbo is bought, it sits above its rest height while it falls.
        SkipTutorialAndIntro(5000);
        MenuController menu = Scenes.Menu();
        CarUIObject car = menu.garageCars[0];
        Assert.False(car.turbo.gameObject.activeSelf || car.gun.gameObject.activeSelf || car.armors[0].gameObject.activeSelf);

        foreach (int upgrade in new[] { 0, 1, 2, 3 })
        {
            menu.upgradeUIObjects[upgrade].OnClick();
            Engine.Step(15);
            menu.BuyUpgrade();
            Assert.True(car.turbo.anchoredPosition.y > 0f || upgrade != 0);
            Engine.Step(150);
        }

        // Level 1 of each upgrade shows turbo, gun, the first armor piece and the first wheel
        // sprite. Together they cost 112, 137, 142 and 163 coins.
        Assert.True(car.turbo.gameObject.activeSelf && car.gun.gameObject.activeSelf && car.armors[0].gameObject.activeSelf);
        Assert.False(car.armors[1].gameObject.activeSelf);
        Assert.Equal((0f, 0f), (car.turbo.anchoredPosition.y, car.carBody.anchoredPosition.y));
        Assert.Same(car.wheelSprites[0], car.wheelImgs[0].sprite);
        Assert.True(menu.musicController.drillSound.isPlaying);
        Assert.Equal(5000 - 112 - 137 - 142 - 163, CoinManager.coins);

        // Upgrade 1 at level 3 is maxed, so this purchase spends nothing.
        GameData.SetUpgradeLevels(0, new[] { 0, 3, 0, 0, 0, 0, 0, 0 });
        menu.upgradeUIObjects[1].OnClick();
        Engine.Step(15);
        menu.BuyUpgrade();
        Assert.Equal(5000 - 112 - 137 - 142 - 163, CoinManager.coins);
    }

    [Fact]
    public void GarageAndMapCarsShowTheirPartsAndTheNewCarAndCheckpointAnimate()
    {
        SkipTutorialAndIntro(0);
        // The garage shows only the current car. Its armor at level 2 shows armors[1], and its
        // wheels at level 2 show wheelSprites[1], so part level n picks index n - 1. Building the
        // menu also clears isLevelUp.
        GameData.SetUpgradeLevels(1, new[] { 1, 2, 2, 1, 0, 0, 0, 0 });
        GameData.UnlockedCar(1);
        GameData.SetActualLevelId(2);
        GameData.SetActualSectionId(1);
        GameData.SetActualCarIndex(1);
        GameController.isLevelUp = true;

        MenuController menu = Scenes.Menu();

        CarUIObject garage = menu.garageCars[1];
        Assert.Equal(new[] { false, true, false, false }, menu.garageCars.Select(car => car.gameObject.activeSelf));
        Assert.True(garage.turbo.gameObject.activeSelf && garage.gun.gameObject.activeSelf && garage.armors[1].gameObject.activeSelf);
        Assert.False(garage.armors[2].gameObject.activeSelf);
        Assert.Same(garage.wheelSprites[1], garage.wheelImgs[0].sprite);
        Assert.False(menu.mapCars[0].lockImg.gameObject.activeSelf);
        Assert.True(menu.mapCars[2].lockImg.gameObject.activeSelf);
        Assert.False(GameController.isLevelUp);

        // With three sections a level, stage 2-1 is checkpoint (2-1)×3+(1-1)=3. It fades to its
        // colour over 30 frames, while checkpoint 2 is coloured already and checkpoint 4 is not.
        // The newly unlocked car 1 loses its lock to alpha 0, and car 2 stays locked.
        CheckpointUIObject reached = menu.checkpoints[3];
        Assert.NotEqual(reached.checkpointColor, reached.checkpointImage.color);
        Assert.Equal(reached.checkpointColor, menu.checkpoints[2].checkpointImage.color);
        Engine.Step(30);
        Assert.Equal(reached.checkpointColor, reached.checkpointImage.color);
        Assert.Equal(0f, menu.mapCars[1].lockImg.color.a);
        Assert.Equal(1f, menu.mapCars[2].lockImg.color.a);
        Assert.NotEqual(menu.checkpoints[4].checkpointColor, menu.checkpoints[4].checkpointImage.color);
    }

    [Fact]
    public void CheckpointTapsJumpToTheirStageOnlyAfterTheGameIsFinished()
    {
        SkipTutorialAndIntro(0);
        MenuController menu = Scenes.Menu();
        // Before the game is finished, a tap on checkpoint 7 changes nothing. After it is
        // finished, every checkpoint is coloured, and the same tap selects stage (3-1)×3+(2-1)=7,
        // that is 3-2 with car 2, updating the stage text and the garage car.
        menu.checkpoints[7].gameObject.SendMessage("OnMouseDown");
        Assert.Equal((1, 1, 0), (GameData.ActualLevelId, GameData.ActualSectionId, GameData.ActualCarIndex));

        GameData.SetIfGameIsFinished(true);
        Engine.Reset();
        menu = Scenes.Menu();
        Assert.All(menu.checkpoints, checkpoint => Assert.Equal(checkpoint.checkpointColor, checkpoint.checkpointImage.color));
        menu.checkpoints[7].gameObject.SendMessage("OnMouseDown");

        Assert.Equal((3, 2, 2), (GameData.ActualLevelId, GameData.ActualSectionId, GameData.ActualCarIndex));
        Assert.Equal("STAGE 3-2", menu.menuTextController.stageText.text);
        Assert.True(menu.garageCars[2].gameObject.activeSelf);
        Assert.False(menu.garageCars[0].gameObject.activeSelf);
    }

    [Fact]
    public void IntroTypesItsTextThenClosesAndOutroCanBeSkipped()
    {
        MenuController menu = Scenes.Menu();
        // The intro text stays hidden for 40 frames and is partly typed after 140. The loop runs
        // until the panel closes, capped at 2000 frames, and then all characters show and the
        // intro flag is cleared in memory and in saved preferences.
        var text = menu.menuTextController.introText;
        Assert.True(menu.introPanel.activeSelf);
        Engine.Step(40);
        Assert.Equal(0, text.maxVisibleCharacters);
        Engine.Step(100);
        Assert.InRange(text.maxVisibleCharacters, 1, text.textInfo.characterCount - 1);

        for (int frame = 0; frame < 2000 && menu.introPanel.activeSelf; frame++) Engine.Step();
        Assert.Equal(text.textInfo.characterCount, text.maxVisibleCharacters);
        Assert.False(menu.introPanel.activeSelf || GameData.ShowIntro || PlayerPrefsX.GetBool("showIntro"));

        GameData.SetOutro(true);
        Engine.Reset();
        menu = Scenes.Menu();
        Assert.True(menu.outroPanel.activeSelf);
        Engine.Step(60);
        // SkipWriting shows the whole outro at once and disables the skip button. Eighty frames
        // later the panel closes and the outro flag is cleared.
        menu.outroTypeWriter.SkipWriting();
        Assert.False(menu.outroTypeWriter.skipButton.interactable);
        Assert.Equal(menu.menuTextController.outroText.textInfo.characterCount, menu.menuTextController.outroText.maxVisibleCharacters);
        Engine.Step(80);
        Assert.False(menu.outroPanel.activeSelf || GameData.ShowOutro);
    }

    [Fact]
    public void TutorialArrowsPingPongWhileShown()
    {
        MenuController menu = Scenes.Menu();
        var arrows = menu.upgradeTutorialArrowsParenth.GetComponent<TutorialArrowAnimation>();
        var heights = new System.Collections.Generic.List<(float, float)>();
        // Each sample is taken before its step, from frame 0 through 49. Arrow 0 moves between 0
        // and -20 and arrow 1 rises to 20, and arrow 0 reaching -20 again after frame 26 shows
        // that the motion swings back and forth.
        for (int frame = 0; frame < 50; frame++, Engine.Step())
            heights.Add((arrows.arrows[0].anchoredPosition.y, arrows.arrows[1].anchoredPosition.y));
        Assert.Equal(-20f, heights.Min(h => h.Item1), 0.5f);
        Assert.Equal(0f, heights.Max(h => h.Item1), 0.5f);
        Assert.Equal(20f, heights.Max(h => h.Item2), 0.5f);
        Assert.Contains(heights.Skip(26), h => h.Item1 < -19.5f);

        // Hiding the arrows' parent must stop both tweens at once.
        menu.upgradeTutorialArrowsParenth.SetActive(false);
        Assert.False(LeanTween.isTweening(arrows.arrows[0]) || LeanTween.isTweening(arrows.arrows[1]));
    }
}
