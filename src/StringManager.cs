/*
 * Loads translated strings and the matching font for one language at a time. The static
 * constructor reads the saved force-English flag, picks English or the mapped system language, and
 * switches to it. SwitchTo parses the translation file, spawns or reuses a FontSwapper named after
 * the language's font group, and publishes its fonts through CurrentFont and CurrentTMPFont.
 * Lookups then read the shared strings dictionary and return marker strings when an id or format
 * fails.
 */
using LitJson;
using UnityEngine;
using System.Collections.Generic;
using System;

public static class StringManager {

	private static Dictionary<string, string> strings = new Dictionary<string, string>();

	
	private const string PREFS_KEY = "Lang";
	private const string FORCED_PREFS_KEY = "ForcedEn";
	
	public const string DEFAULT_LANG_ID = "en"; // first language in the list is default
	public static string currentLangId = DEFAULT_LANG_ID;
	private static string currentLoadedLangId = String.Empty;
	public static string[] supportedLangs = new string[] {
		"en", "pl", "fr", "jp", "pt", "de", "ko", "th", "ru", "dk", "zh", "es", "nl", "it", "ar", "tr", "id"
	};

	private static string[] mainFontLangs = new string[] {
		"en"
	};
	
	/// <summary>
	/// Both Chinese and ChineseSimplified map to zh; any system language not listed falls back to
	/// en in SystemLang.
	/// </summary>
	private static Dictionary<SystemLanguage, string> langToIdMap = new Dictionary<SystemLanguage, string>
	{
		{ SystemLanguage.English, "en" },  
		{ SystemLanguage.Polish, "pl" }, 
		{ SystemLanguage.French, "fr" }, 
		{ SystemLanguage.Japanese, "jp" }, 
		{ SystemLanguage.Portuguese, "pt" }, 
		{ SystemLanguage.German, "de" }, 
		{ SystemLanguage.Korean, "ko" }, 
		{ SystemLanguage.Thai, "th" }, 
		{ SystemLanguage.Russian, "ru" },
		{ SystemLanguage.Danish, "dk" },
		{ SystemLanguage.Chinese, "zh" },
		{ SystemLanguage.ChineseSimplified, "zh" },
		{ SystemLanguage.Spanish, "es" },
		{ SystemLanguage.Dutch, "nl" },
		{ SystemLanguage.Italian, "it" },
		{ SystemLanguage.Arabic, "ar" },
		{ SystemLanguage.Turkish, "tr" },
		{ SystemLanguage.Indonesian, "id" }
	};
	
	/// <summary>
	/// The backing field is set directly by Load, so reading the stored flag does not trigger the
	/// setter's switch and save.
	/// </summary>
	private static bool forceEnglish;
	public static bool ForceEnglish {
		get { return forceEnglish; }
		set { 
			// Assigning the same value does nothing. A change switches language and stores the
			// flag as 0 or 1 under ForcedEn.
			if (forceEnglish != value) {
				forceEnglish = value;
				SwitchTo (forceEnglish ? DEFAULT_LANG_ID : SystemLang);
				
				PlayerPrefs.SetInt (FORCED_PREFS_KEY, forceEnglish.ToBit());
				PlayerPrefs.Save ();
			}
		}
	}
	
	public static string SystemLang {
		get {
			return langToIdMap.ContainsKey(Application.systemLanguage) 
				? langToIdMap[Application.systemLanguage] 
					: DEFAULT_LANG_ID;
		}
	}
	
	public static bool usesMainFont;

	/// <summary>
	/// Any exception during Init is discarded, so the class still initializes with whatever state
	/// Init reached.
	/// </summary>
	static StringManager() {
		try {Init ();} catch(Exception) {
		}
	}

	// this returns a font per language without any changes to it
	// main font is for custom alphabets, which should be used almost always
	// languages that are not using main font require more workaround to be used
	// scale, sprite atlas
	public static Font CurrentFont {
		get; private set;
	}

	public static TMPro.TMP_FontAsset CurrentTMPFont {
		get; private set;
	}

	public static void Init() {
		Load();
		SwitchTo(currentLangId);
	}

	public static bool Has(string id) {
		return strings.ContainsKey (id);
	}

	public static string Get(string id) {
		if (strings.ContainsKey (id)) {
			return strings[id];
		}
		
		return "#ARGH";
	}

	/// <summary>
	/// A missing id returns #ARGH. An id whose text does not match the arguments, for example a {1}
	/// placeholder with one argument, returns #FOARGH instead of throwing.
	/// </summary>
	public static string Get(string id, params string[] args) {
		if (strings.ContainsKey (id)) {
			try {
				return string.Format (strings[id], args);
			} catch (Exception) {
				return "#FOARGH";
			}
		}
		
		return "#ARGH";
	}

	public static void SwitchTo(string langId) {
		// Compares against the loaded language, not currentLangId, so a repeat call is skipped.
		// Ids outside supportedLangs are ignored and nothing is saved.
		if (currentLoadedLangId != langId) {
			if (!HasLanguage(langId)) {
				return;
			}

			LoadLang(langId);
			currentLangId = langId;
			Save ();
		}
	}
	
	public static bool HasLanguage(string langId) {
		return Array.IndexOf(supportedLangs, langId) != -1;
	}

	public static void Save() {
		PlayerPrefs.SetString (PREFS_KEY, currentLangId);
		PlayerPrefs.Save ();
	}
	
	public static void Load() {
		forceEnglish = (PlayerPrefs.GetInt (FORCED_PREFS_KEY) == 1);
		currentLangId = forceEnglish ? DEFAULT_LANG_ID : SystemLang;
	}

	static FontSwapper fontSwapper;
	private static void EnsureSwapperSpawned(string name) {
		var newName = "FontSwapper-" + name;
		// Unity's object truth test is also false for a destroyed swapper. A swapper is replaced
		// only when the requested font group's name differs; the old one is destroyed and a new
		// one created.
		if (fontSwapper) {
			if (fontSwapper.name != newName) {
				ClearSwapper();
			CreateSwapper(newName);
			} else {
				return;
			}
		} else {
			CreateSwapper(newName);
		}
	}

	private static void CreateSwapper(string fullName) {
		fontSwapper = CreationHelper.SpawnLocal<FontSwapper>(fullName, PersistentAnchor.Get());
		fontSwapper.name = fullName;
	}

	private static void ClearSwapper() {
		UnityEngine.Object.Destroy(fontSwapper.gameObject);
	}
	
	private static void LoadLang(string id) {
		strings = FileManager.ParseTranslationFile ("XML/Translation/" + id);
		currentLoadedLangId = id;
		
		// Only en is in mainFontLangs. Every other supported id has its own case below, and the
		// default alt swapper serves any id without a case.
		var idInMain = Array.IndexOf(mainFontLangs, id) != -1;
		
		usesMainFont = idInMain;
		if (usesMainFont) {
			// # load font
			EnsureSwapperSpawned("main");
			
			// # manage size
			baseFontSize = 0;
		}
		else {
			// # LOAD FONT

			switch (id) {
			case "pl":
				EnsureSwapperSpawned("pl");
				break;
			case "ar":
				EnsureSwapperSpawned("ar");
				break;
			case "th":
				EnsureSwapperSpawned("th");
				break;
			case "nl":
				EnsureSwapperSpawned("nl");
				break;
			case "de":
				EnsureSwapperSpawned("de");
				break;
			case "dk":
				EnsureSwapperSpawned("dk");
				break;
			case "es":
				EnsureSwapperSpawned("es");
				break;
			case "it":
				EnsureSwapperSpawned("it");
				break;
			case "tr":
				EnsureSwapperSpawned("tr");
				break;
			case "fr":
				EnsureSwapperSpawned("fr");
				break;
			case "pt":
				EnsureSwapperSpawned("pt");
				break;
			case "id":
				EnsureSwapperSpawned("id");
				break;
			case "zh":
				EnsureSwapperSpawned("zh");
				break;
			case "ko":
				EnsureSwapperSpawned("ko");
				break;
			case "jp":
				EnsureSwapperSpawned("jp");
				break;
			case "ru":
				EnsureSwapperSpawned("ru");
				break;
			default:
				EnsureSwapperSpawned("alt");
				break;
			}
			
			// # manage size
			
			baseFontSize = 0;
		}

		// Runs after either branch: the fonts are read from whichever swapper the branch left in
		// place, then its materials are swapped to match.
		CurrentTMPFont = fontSwapper.tmpFont;
		CurrentFont = fontSwapper.font;
		fontSwapper.SwapMatsToCurrent();
	}
	
	public static void RefreshCurrentFont()
	{
		if(fontSwapper)
			fontSwapper.SwapMatsToCurrent();
	}

	public static int baseFontSize = 1;

	private static string GetTag() {
		return "[StringManager] ";
	}
}
