/*
 * Tests GameController startup and the save round trip. The first test seeds old-format preference
 * keys and a BinaryFormatter upgrades file, then checks the values after a start and again after a
 * restart. The second test checks a start with zero coins. The third test writes progress through
 * GameData and CoinManager, clears in-memory state, reloads it, and reads each value back.
 */
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using Xunit;

public class StartAndSaveTests : GameTest
{
    static void StartGame() => Engine.Build(() => new GameObject("GameController").AddComponent<GameController>());

    [Fact]
    public void FirstStartMigratesTheOldKeysAndTheOldUpgradesFile()
    {
        PlayerPrefs.SetInt("actualLevel", 3);
        PlayerPrefs.SetInt("actualSection", 2);
        PlayerPrefs.SetInt("actualCarIndex", 2);
        PlayerPrefs.SetInt("playerMoney", 777);
        PlayerPrefsX.SetBool("gameFinished", true);
        PlayerPrefs.SetInt("tutorialStep3", 1);
        PlayerPrefsX.SetBool("showIntro", false);
        var old = new UnlockedUpdateLevels();
        old.miniCooper[0] = 1;
        old.dodge[1] = 2;
        old.porshce[2] = 3;
        old.mercedes[3] = 4;
        // File.Create throws if the folder is missing, so the save folder is created first.
        Directory.CreateDirectory(saveDir);
        using (FileStream file = File.Create(Path.Combine(saveDir, "unlockedUpdates.data")))
            new BinaryFormatter().Serialize(file, old);

        StartGame();

        Assert.Equal((3, 2, 2), (GameData.ActualLevelId, GameData.ActualSectionId, GameData.ActualCarIndex));
        Assert.Equal(777, CoinManager.coins);
        Assert.True(GameData.IsGameFinished);
        // The seeded tutorialStep3 and showIntro keys are expected to switch off all three flags.
        Assert.False(GameData.ShowTutorial || GameData.ShowIntro || GameData.ShowOutro);
        Assert.Equal(new[] { 1, 2, 3, 4 }, new[] { GameData.GetCarUpgradeLevel(0, 0), GameData.GetCarUpgradeLevel(1, 1),
            GameData.GetCarUpgradeLevel(2, 2), GameData.GetCarUpgradeLevel(3, 3) });
        Assert.Equal(30, Application.targetFrameRate);

        // After the restart, the coin count must still be 777, which shows the migrated value was
        // stored in its new place.
        Engine.Reset();
        ResetGameState();
        StartGame();

        Assert.Equal(777, CoinManager.coins);
    }

    [Fact]
    public void TutorialStartWithNoCoinsGetsFiftyCoinsAndResetUpgrades()
    {
        PlayerPrefs.SetInt("coins", 0);
        // Seeds car 0 with upgrade levels totalling 3, which the start is expected to clear to 0.
        PlayerPrefsX.SetIntArray("car0", new[] { 2, 1, 0, 0, 0, 0, 0, 0 });

        StartGame();

        Assert.Equal(50, CoinManager.coins);
        Assert.Equal(0, GameData.GetTotalUpgrades(0));
    }

    [Fact]
    public void SavedProgressIsReadBackAfterARestart()
    {
        // One increase from level 0 gives upgrade 6 of car 1 the level 1 that is asserted below.
        GameData.IncreaseCarUpdateLevel(1, 6);
        GameData.SetBestDistance(321.5f, 2, 3);
        GameData.SetMostZombiesHit(12, 4, 1);
        GameData.UnlockedCar(2);
        GameData.EnableMusic(false);
        GameData.SetActualLevelId(2);
        CoinManager.AddCoins(100);

        // Only in-memory state is cleared, so the values read below must come from what was saved.
        ResetGameState();
        GameData.LoadGameData();
        CoinManager.LoadCoins();

        Assert.Equal(1, GameData.GetCarUpgradeLevel(1, 6));
        Assert.Equal(321.5f, GameData.GetBestDistance(2, 3));
        Assert.Equal(12, GameData.GetMostZombiesHit(4, 1));
        Assert.True(GameData.IsCarUnlocked(2));
        Assert.False(GameData.IsMusicEnabled);
        Assert.Equal(2, GameData.ActualLevelId);
        // The expected 150 is the 100 added above, so the balance before that add is expected to
        // be 50.
        Assert.Equal(150, CoinManager.coins);
    }
}
