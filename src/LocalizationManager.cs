/*
 * Loads every translated string from the bundled XML resource into one table per language code and
 * serves lookups for the current language. init rebuilds the tables and then picks the current
 * code from a Unity language name, so it must run before GetText. A single shared instance is
 * created lazily by the i property.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Xml.Serialization;
using System.IO;
using System.Reflection;
using System;

public class LocalizationManager {

    public static LocalizationManager instance;

	Dictionary<string, Dictionary<string, string>> localizedContent;
	
	/// <summary>
	/// Each code must equal a public field name of XMLLocalizedStringNode, because initStrings
	/// reads that field through reflection.
	/// </summary>
	string[] languages = new string[] {"en", "de", "es", "fr", "it", "pt", "ru"};
	/// <summary>
	/// Maps Unity SystemLanguage names to the codes above; init falls back to English for any name
	/// not listed here.
	/// </summary>
	Dictionary<string, string> unityLanguages = new Dictionary<string, string>(); 

    string _currentLanguage = "en";

    public LocalizationManager() {
		unityLanguages.Add("English", "en");
		unityLanguages.Add("German", "de");
		unityLanguages.Add("Spanish", "es");
		unityLanguages.Add("French", "fr");
		unityLanguages.Add("Italian", "it");
		unityLanguages.Add("Portuguese", "pt");
		unityLanguages.Add("Russian", "ru");
	}

	public static LocalizationManager i {
        
        get {
			if(instance == null) {
                
                instance = new LocalizationManager();  
             
            }

            return instance;
        }
    }    

	/// <summary>
	/// A missing language or id gives an empty string rather than an exception.
	/// </summary>
	public string GetText(string ID) {
		try {
			return localizedContent[_currentLanguage][ID];
		} catch (KeyNotFoundException) {
			return string.Empty;
		}
    }
    public string GetText(string language, string ID) {
		try {
			return localizedContent[language][ID];
		} catch (KeyNotFoundException) {
			return string.Empty;
		}
    }
	public  void initStrings() {
        //Load the xml file.
        XmlSerializer serializer = new XmlSerializer(typeof(XMLLocalizedStringContainer));
		TextAsset textAsset = Resources.Load("localized_texts/text") as TextAsset;
        byte[] bytes = textAsset.bytes;       
        MemoryStream stream = new MemoryStream(bytes, false);        
        
		XMLLocalizedStringContainer xmlNodes = serializer.Deserialize(stream) as XMLLocalizedStringContainer;
        stream.Close();
		// One inner id-to-text table is built per code; a duplicate id in the XML makes Add throw.
		for(int i = 0; i < languages.Length; i++) {
			Dictionary<string, string> languageContent = new Dictionary<string, string>();
			string language = languages[i];

			for(int j = 0; j < xmlNodes.xmlLocalizedStringNodes.Count; j++) {
				Type type = xmlNodes.xmlLocalizedStringNodes[j].GetType();               
				FieldInfo languageField = type.GetField(language);
				string value = (string)languageField.GetValue(xmlNodes.xmlLocalizedStringNodes[j]);
				languageContent.Add(xmlNodes.xmlLocalizedStringNodes[j].id, value);
			}
			this.localizedContent.Add(language, languageContent);
		}
	}
	/// <summary>
	/// Asks Android for the default locale's language name written in English, such as "German",
	/// and parses it into SystemLanguage. If the Java call fails, as it does off Android, Unity's
	/// systemLanguage is returned instead. A name with no enum member gives Unknown.
	/// </summary>
	public static SystemLanguage GetApplicationSystemLanguage() {
		string language = "English";
		
		try {
			AndroidJavaClass localeClass = new AndroidJavaClass("java/util/Locale");
			AndroidJavaObject defaultLocale = localeClass.CallStatic<AndroidJavaObject>("getDefault");
			AndroidJavaObject usLocale = localeClass.GetStatic<AndroidJavaObject>("US");
			language = defaultLocale.Call<string>("getDisplayLanguage", usLocale);
		} catch {
			return Application.systemLanguage;
		} 
		SystemLanguage systemLanguage;
		try {
			systemLanguage = (SystemLanguage)System.Enum.Parse(typeof(SystemLanguage), language);
		} catch {
			systemLanguage = SystemLanguage.Unknown;
		}
		return systemLanguage;
	}

	
	public void init(string currentLanguage){
        // A fresh outer table lets init run again on a language change without Add throwing on
        // codes that are already loaded.
        localizedContent = new Dictionary<string, Dictionary<string, string>>();
        initStrings();
        
		string lang = string.Empty;
		
		
        if(unityLanguages.TryGetValue(currentLanguage, out lang))
		{
			_currentLanguage = lang;
		} else {
			// default language is English
			_currentLanguage = "en";
		}
		
	}
}
