/*
 * Loads saved state on Awake: GameData, coins and the language. On the first launch without the
 * "isFirstStart" key, it also copies values from older PlayerPrefs keys and an older binary
 * upgrade file into the current storage. PlayGame builds the scene name from the saved level and
 * section.
 */
using UnityEngine;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;

public class GameController : MonoBehaviour
{
    //Static var, et ei luuaks uusi game controllereid, voi teised scene missed puudu jaaks!
    private static bool created = false;
    public static bool isLevelUp;

    void Awake()
    {
        // Only the first controller is kept across scene loads, but the loading below runs in
        // every instance's Awake.
        if (!created)
        {
            DontDestroyOnLoad(this.gameObject);
            created = true;
        }

        GameData.LoadGameData();
        CoinManager.LoadCoins();
        TextManager.InitLanguage();

        //We need to save all current player progress to playerprefs, because we havent done it before
        if (!PlayerPrefs.HasKey("isFirstStart"))
        {
            // Setting this key up front means the migration runs once, even when no older key
            // exists.
            PlayerPrefsX.SetBool("isFirstStart", false);

            if (PlayerPrefs.HasKey("actualLevel"))
                GameData.SetActualLevelId(PlayerPrefs.GetInt("actualLevel"));

            if (PlayerPrefs.HasKey("actualSection"))
                GameData.SetActualSectionId(PlayerPrefs.GetInt("actualSection"));

            if (PlayerPrefs.HasKey("actualCarIndex"))
                GameData.SetActualCarIndex(PlayerPrefs.GetInt("actualCarIndex"));

            if (PlayerPrefs.HasKey("playerMoney"))
            {
                // The older "playerMoney" balance replaces the current one and is saved under
                // "coins".
                CoinManager.coins = PlayerPrefs.GetInt("playerMoney");
                CoinManager.SaveCoins();
            }

            if (PlayerPrefs.HasKey("turboTutorial"))
                PlayerPrefsX.SetBool("showTurboTutorial", false);

            if (PlayerPrefs.HasKey("gameFinished"))
                GameData.SetIfGameIsFinished(PlayerPrefsX.GetBool("gameFinished"));

            if (PlayerPrefs.HasKey("tutorialStep3"))
                GameData.SetShowTutorial(false);

            if (PlayerPrefs.HasKey("showIntro"))
                GameData.SetIntro(PlayerPrefsX.GetBool("showIntro"));

            // A finished game has its outro flag turned off.
            if (GameData.IsGameFinished)
                GameData.SetOutro(false);

            //We have async saving to files from currecnt version, so we need to load general info into playerprefs also for old users 
            if (File.Exists(Application.persistentDataPath + "/unlockedUpdates.data"))
            {
                BinaryFormatter bf = new BinaryFormatter();
                bf.Binder = new UnlockedUpdateLevelsBinder();
                FileStream file = File.Open(Application.persistentDataPath + "/unlockedUpdates.data", FileMode.Open);

                UnlockedUpdateLevels unlockedUpdateLevels = bf.Deserialize(file) as UnlockedUpdateLevels;

                // Car indices 0 to 3 take the arrays in this order, which differs from the field
                // declaration order.
                GameData.SetUpgradeLevels(0, unlockedUpdateLevels.miniCooper);
                GameData.SetUpgradeLevels(1, unlockedUpdateLevels.dodge);
                GameData.SetUpgradeLevels(2, unlockedUpdateLevels.porshce);
                GameData.SetUpgradeLevels(3, unlockedUpdateLevels.mercedes);
                
                file.Close();
            }
        }

        // A player still in the tutorial with no coins is reset to 50 coins and zero upgrades.
        if(GameData.ShowTutorial && CoinManager.coins == 0)
        {
            CoinManager.coins = 50;
            GameData.ResetUpdateLevels();
        }


        Application.targetFrameRate = 30;
    }

    public static void PlayGame()
    {
        string sceneToLoad = "lvl_" + GameData.ActualLevelId + "_" + GameData.ActualSectionId;

        // For example, level 2, section 3 loads "lvl_2_3".
        SceneController.LoadScene(sceneToLoad, SceneController.LoadingScene.MenuToGame);
    }

}

[System.Serializable]
public class UnlockedUpdateLevels
{
    /// <summary>
    /// Eight slots per car, one per upgrade type. BinaryFormatter does not run the constructor, so
    /// loaded arrays come from the file.
    /// </summary>
    public int[] miniCooper = new int[8];
    public int[] porshce = new int[8];
    public int[] mercedes = new int[8];
    public int[] dodge = new int[8];

    public UnlockedUpdateLevels()
    {
        miniCooper = new int[8];
        porshce = new int[8];
        mercedes = new int[8];
        dodge = new int[8];
    }
}

//Only the saved upgrade levels may be read back from the old save file
sealed class UnlockedUpdateLevelsBinder : System.Runtime.Serialization.SerializationBinder
{
    /// <summary>
    /// Only this class and int arrays resolve; any other type name throws and aborts Deserialize.
    /// </summary>
    public override System.Type BindToType(string assemblyName, string typeName)
    {
        if (typeName == typeof(UnlockedUpdateLevels).FullName)
            return typeof(UnlockedUpdateLevels);
        if (typeName == typeof(int[]).FullName)
            return typeof(int[]);
        throw new System.Runtime.Serialization.SerializationException("Unexpected type: " + typeName);
    }
}
