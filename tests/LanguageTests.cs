/*
 * Checks that TextManager picks its language at start from the machine's UI culture unless a saved
 * "languageIdx" preference exists. It also checks that each of the seven languages fills every
 * text, and that menu labels refresh when the language changes. Each test starts from the clean
 * engine and launch state that GameTest sets up.
 */
using System.Globalization;
using UnityEngine;
using Xunit;

public class LanguageTests : GameTest
{
    [Fact]
    public void StartTakesTheMachinesLanguageThenASavedChoice()
    {
        // A German UI culture maps to index 1, and an unknown text id gives an empty string rather
        // than an error.
        CultureInfo.CurrentUICulture = new CultureInfo("de-DE");
        TextManager.InitLanguage();
        Assert.Equal(1, TextManager.languageIdx);
        Assert.Equal("SPIELEN", TextManager.playText);
        Assert.Equal("", LocalizationManager.i.GetText("NO_SUCH_ID"));

        // The saved preference outranks the machine: with 3 saved, the second init picks the
        // French texts while the culture is still German.
        PlayerPrefs.SetInt("languageIdx", 3);
        TextManager.InitLanguage();
        Assert.Equal(3, TextManager.languageIdx);
        Assert.Equal("JOUER", TextManager.playText);
    }

    [Fact]
    public void UnknownMachineLanguageFallsBackToEnglish()
    {
        // A culture with no matching language falls to index 0 and the English texts.
        CultureInfo.CurrentUICulture = new CultureInfo("ja-JP");
        TextManager.InitLanguage();
        Assert.Equal(0, TextManager.languageIdx);
        Assert.Equal("PLAY", TextManager.playText);
    }

    [Fact]
    public void EveryTextIsThereInEveryLanguage()
    {
        // Indices 0 to 6 cover the seven languages, and reflection reads every public static
        // string of TextManager, so a text added later is checked with no change here.
        for (int language = 0; language < 7; language++)
        {
            TextManager.ChangeLanguage(language);
            foreach (var field in typeof(TextManager).GetFields(System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public))
                if (field.FieldType == typeof(string))
                    Assert.False(string.IsNullOrEmpty((string)field.GetValue(null)), field.Name + " in language " + language);
            Assert.DoesNotContain("", TextManager.upgradeInfoTexts);
        }
    }

    [Fact]
    public void MenuLabelsFollowTheChosenLanguageAndTheChoiceSurvivesARestart()
    {
        GameData.SetActualLevelId(2);
        GameData.SetActualSectionId(3);
        MenuController menu = Scenes.Menu();
        MenuTextController texts = menu.menuTextController;
        Assert.Equal("PLAY", texts.playText.text);
        Assert.Equal("STAGE 2-3", texts.stageText.text);
        Assert.Equal("COLLECT", texts.claimButtonText.text);

        // The info window for upgrade 4 is opened first so the change must also refresh the
        // upgrade name it shows, not only the fixed labels.
        menu.upgradeUIObjects[4].OnClick();
        menu.ChangeLanguage(6);
        Assert.Equal("ИГРАТЬ", texts.playText.text);
        Assert.Equal("ЭТАП 2-3", texts.stageText.text);
        Assert.Equal(TextManager.upgradeNameTexts[4], menu.upgradeNameText.text);
        Assert.Equal(TextManager.collectText, texts.claimButtonText.text);

        // The index is set back to 0 in memory, so getting 6 from the next init can only come from
        // the saved choice, as after a restart.
        TextManager.languageIdx = 0;
        TextManager.InitLanguage();
        Assert.Equal(6, TextManager.languageIdx);
    }
}
