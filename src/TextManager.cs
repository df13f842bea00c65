/*
 * Holds every interface string the game shows as static fields, filled from LocalizationManager in
 * the chosen language and uppercased. InitLanguage is the entry point: it picks a saved language
 * index from PlayerPrefs, or else the device language. It then initializes LocalizationManager
 * with that language's Unity name and loads all the fields. ChangeLanguage reloads everything for
 * a new index, and SaveLanguageIdx persists languageIdx. Screens such as MenuTextController then
 * copy the fields into their labels.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class TextManager : MonoBehaviour
{
    /// <summary>
    /// Index order matters: languageIdx, GetLanguageIndex and ChangeLanguage all treat position 0
    /// as English through 6 as Russian. The names must also match the keys LocalizationManager maps
    /// to codes.
    /// </summary>
    static string[] languages = { "English", "German", "Spanish", "French", "Italian", "Portuguese", "Russian" };
    
    /// <summary>
    /// Eight upgrade slots; LoadTexts fills slot i from ids UPG_(i+1) and UPG_(i+1)_DESC.
    /// </summary>
    public static string[] upgradeNameTexts = new string[8];
    public static string[] upgradeInfoTexts = new string[8];

    /// <summary>
    /// A TextMeshPro sprite tag appended after prices to draw the coin icon from sprite index 0.
    /// </summary>
    public static string coinTMP = " <sprite=0>";

    /// <summary>
    /// Index into languages; it stays 0 (English) until InitLanguage sets it.
    /// </summary>
    public static int languageIdx = 0;

    /*MAIN*/
    public static string playText;
    public static string mapText;
    public static string stageText;
    public static string maxText;

    public static string settingsText;

    public static string quitText;
    public static string quitQuestionText;
    public static string yesText;
    public static string noText;

    public static string garageText;

    public static string rateUsText;
    public static string likeItText;
    public static string giveUs5Text;

    public static string introText;
    public static string outroText;
    public static string skipText;

    public static string endGameText;
    public static string endText;
    public static string nextinText;

    public static string dailyBonusNotificationText;
    public static string dontMissTheChanceText;
    public static string dailyBonusText;
    public static string walletOfCoinText;
    public static string bagOfCoinText;
    public static string loadOfCoinText;
    public static string coinDoublerText;
    public static string coinDoublerDescriptionText;
    public static string shopText;
    public static string collectText;
    public static string purchasedText;
    public static string endsInText;
    public static string welcomeOfferText;
    public static string buyText;

    public static string turboWindow1Text;
    public static string turboWindow2Text;
    public static string turboWindow3Text;

    public static string stageCompletedText;
    public static string distanceText;
    public static string zombiesHitsText;
    public static string averageSpeedText;
    public static string totalCoinsText;

    public static string adText;

    public static string pauseText;
    public static string restartText;
    public static string resumeText;

    public static string outOfFuelText;
    public static string outOfTurboText;
    public static string tooSlowText;


    public static void InitLanguage()
    {
        // A saved index wins over the device language, so a manual choice survives restarts once
        // SaveLanguageIdx has been called.
        if (PlayerPrefs.HasKey("languageIdx"))
        {
            //load saved language
            languageIdx = PlayerPrefs.GetInt("languageIdx");
            LocalizationManager.i.init(languages[languageIdx]);

        }
        else
        {
            //load system language
            LocalizationManager.i.init(LocalizationManager.GetApplicationSystemLanguage().ToString());
            // An unsupported device language, or Unknown, maps to index 0, matching the English
            // fallback that LocalizationManager.init applies to the same name.
            languageIdx = GetLanguageIndex(LocalizationManager.GetApplicationSystemLanguage().ToString());
        }
        LoadTexts();
    }


    static int GetLanguageIndex(string language)
	{
		int idx = 0;
        if (language == "German")
            idx = 1;
        if (language == "Spanish")
            idx = 2;
        if (language == "French")
            idx = 3;
        if (language == "Italian")
            idx = 4;
        if (language == "Portuguese")
            idx = 5;
        if (language == "Russian")
            idx = 6;
        return idx;
	}

    public static void SaveLanguageIdx()
    {
        PlayerPrefs.SetInt("languageIdx", languageIdx);
    }

    /// <summary>
    /// Every fetched text is uppercased with the current culture; a missing id comes back as an
    /// empty string.
    /// </summary>
    static string GetText(string id)
    {
        return LocalizationManager.i.GetText(id).ToUpper();
    }

    /// <summary>
    /// Only LocalizationManager and the static strings change here. languageIdx and PlayerPrefs
    /// stay as they are, and labels already on screen keep their old text until they are refilled.
    /// </summary>
    public static void ChangeLanguage(int languageId)
    {
        LocalizationManager.i.init(languages[languageId]);
        LoadTexts();
    }

    static void LoadTexts()
    { 
        /*MAIN*/
        playText = GetText(LString.PLAY);
        mapText = GetText(LString.MAP);
        stageText = GetText(LString.STAGE);
        // These few strings are fixed English and do not follow the selected language.
        maxText = "MAX";

        settingsText = GetText(LString.SETTINGS);

        quitText = GetText(LString.QUIT);
        quitQuestionText = GetText(LString.AREYOUSURE);
        yesText = "YES";
        noText = "NO";

        garageText = GetText(LString.GARAGE);

        // With eight slots the loop requests UPG_1 through UPG_8 and their _DESC variants. i+1 is
        // parenthesised so it is added before the string concatenation.
        for (int i = 0; i < upgradeInfoTexts.Length; ++i)
        {
            upgradeNameTexts[i] = GetText("UPG_" + (i+1));
            upgradeInfoTexts[i] = GetText("UPG_" + (i+1) + "_DESC");
        }

        rateUsText = GetText(LString.RATEUS);
        likeItText = GetText(LString.LIKEIT);
        giveUs5Text = GetText(LString.GIVEUS5);

        introText = GetText(LString.INTRO);
        outroText = GetText(LString.OUTRO);
        skipText = GetText(LString.SKIP);

        endGameText = GetText(LString.ENDGAME);
        endText = GetText(LString.END);
        nextinText = GetText(LString.NEXT_IN);

        dailyBonusNotificationText = GetText(LString.DAILYBONUSNOTIFICATION);
        dontMissTheChanceText = GetText(LString.DONTMISSTHECHANCE);

        dailyBonusText = GetText(LString.DAILYBONUS);
        walletOfCoinText = GetText(LString.SMALL_PACK);
        bagOfCoinText = GetText(LString.MEDIUM_PACK);
        loadOfCoinText = GetText(LString.LARGE_PACK);
        coinDoublerText = GetText(LString.DOUBLER);
        coinDoublerDescriptionText = GetText(LString.DOUBLER_DESC);
        shopText = GetText(LString.SHOP);
        collectText = GetText(LString.COLLECT);
        purchasedText = GetText(LString.PURCHASED);

        turboWindow1Text = GetText(LString.TURBO_INSTR_1);
        turboWindow2Text = GetText(LString.TURBO_INSTR_2);
        turboWindow3Text = GetText(LString.TURBO_INSTR_3);

        stageCompletedText = GetText(LString.STAGE_COMPLETED);
        distanceText = GetText(LString.RESULT_1);
        zombiesHitsText = GetText(LString.RESULT_2);
        averageSpeedText = GetText(LString.RESULT_3);
        totalCoinsText = GetText(LString.RESULT_4);

        adText = GetText(LString.VIEWADTORECEIVEREWARD);

        pauseText = GetText(LString.PAUSE);
        restartText = GetText(LString.RESTART);
        resumeText = GetText(LString.RESUME);

        outOfFuelText = GetText(LString.FAIL_1);
        outOfTurboText = GetText(LString.FAIL_2);
        tooSlowText = GetText(LString.FAIL_3);

        welcomeOfferText = GetText(LString.WELCOMEOFFER);
        endsInText = GetText(LString.ENDSIN);

        buyText = GetText(LString.BUY);
    }
}
