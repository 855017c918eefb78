/*
 * Loads a tab-separated string table from Resources and serves text in the current language. Each
 * row after the header holds a key, then one cell per language, in the order of the languages
 * list. OnSpawn fills the system-language map, and Init uses it, so OnSpawn must come first. Init
 * loads the table, then picks the profile's language or the device language. SetLanguage raises
 * OnLanguageChanged. Get falls back to English and then to the key itself.
 */
using Battle_Royale;
using System;
using System.Collections.Generic;
using UnityEngine;

public class Localization : BaseObj
{
    #region Fields	

    public enum PseudoLanguage
    {
        Unknown,
        English,
        Russian,
        SpanishLAT,
        SpanishUA,
        PortugueseEU,
        PortugueseBR,
        French,
        German,
        Japanese,
        Korean,
        ChineseTW,
        ChineseCN
    }

    /// <summary>
    /// Filled in OnSpawn. Spanish maps to SpanishUA and Portuguese to PortugueseEU; any system
    /// language missing from the map falls back to English.
    /// </summary>
    private Dictionary<SystemLanguage, PseudoLanguage> conformity = new Dictionary<SystemLanguage, PseudoLanguage>();
    /// <summary>
    /// Matched to languages by index, as GetLocale uses it: PortugueseBR is at index 5, so its
    /// locale is "pt-br".
    /// </summary>
    public readonly List<string> locales = new List<string>() { "en", "ru", "es-eu", "es-la", "pt-eu", "pt-br", "fr", "de", "ja", "ko", "zh-s", "zh-t" };
    /// <summary>
    /// This order also sets the column order read from the file and each LangData index.
    /// </summary>
    public readonly List<PseudoLanguage> languages = new List<PseudoLanguage>() { PseudoLanguage.English, PseudoLanguage.Russian, PseudoLanguage.SpanishUA, PseudoLanguage.SpanishLAT, PseudoLanguage.PortugueseEU, PseudoLanguage.PortugueseBR, PseudoLanguage.French, PseudoLanguage.German, PseudoLanguage.Japanese, PseudoLanguage.Korean, PseudoLanguage.ChineseCN, PseudoLanguage.ChineseTW };
    private PseudoLanguage currentLang;
    /// <summary>
    /// Placeholder for the first tag; later tags use it plus a number, starting at 2.
    /// </summary>
    private const string TAG = "%tag";
    private Dictionary<PseudoLanguage, LangData> langs = new Dictionary<PseudoLanguage, LangData>();
    private LangData lang = null;

    #endregion

    public List<PseudoLanguage> Languages => languages;
    public PseudoLanguage CurrentLang => currentLang;


    protected override void OnSpawn()
    {
        base.OnSpawn();

        conformity.Add(SystemLanguage.English, PseudoLanguage.English);
        conformity.Add(SystemLanguage.Russian, PseudoLanguage.Russian);
        conformity.Add(SystemLanguage.Spanish, PseudoLanguage.SpanishUA);
        conformity.Add(SystemLanguage.Portuguese, PseudoLanguage.PortugueseEU);
        conformity.Add(SystemLanguage.French, PseudoLanguage.French);
        conformity.Add(SystemLanguage.German, PseudoLanguage.German);
        conformity.Add(SystemLanguage.Japanese, PseudoLanguage.Japanese);
        conformity.Add(SystemLanguage.Korean, PseudoLanguage.Korean);
        conformity.Add(SystemLanguage.ChineseTraditional, PseudoLanguage.ChineseTW);
        conformity.Add(SystemLanguage.ChineseSimplified, PseudoLanguage.ChineseCN);
    }

    public void Init()
    {
        // Load runs synchronously, so the table is filled before a language is chosen below.
        Load("localization", () => { });

        PseudoLanguage newLang = Boot.Data.Profile.lang;
        if (newLang != PseudoLanguage.Unknown)
        {
            InitLang(newLang);
            return;
        }

        InitLang(Application.systemLanguage);
    }

    public void InitLang(SystemLanguage lang)
    {
        if (!conformity.ContainsKey(lang))
            lang = SystemLanguage.English;

        InitLang(conformity[lang]);
    }

    public void InitLang(PseudoLanguage lang)
    {
        // A language missing from the list, such as Unknown, falls back to English.
        if (!languages.Contains(lang))
            lang = PseudoLanguage.English;

        SetLanguage(lang);

        // Also stores the choice in the game data.
        Boot.Data.SetLanguage(lang);
    }

    #region Handlers	

    public delegate void LocalizationHandler();

    public event LocalizationHandler OnLanguageChanged = delegate { };

    #endregion

    #region public methods	

    public PseudoLanguage GetLanguage()
    {
        return lang.sysLang;
    }

    public int GetIndex(PseudoLanguage lang)
    {
        return langs[lang].index;
    }

    public string GetLocale(PseudoLanguage lang)
    {
        return locales[languages.IndexOf(lang)];
    }

    public void SetLanguage(PseudoLanguage newLang)
    {
        currentLang = newLang;
        // Needs Load to have filled langs; if it has not, the lookup throws.
        lang = langs[newLang];

        OnLanguageChanged();
    }

    public bool Has(string key)
    {
        return lang.cues.ContainsKey(key);
    }

    public List<string> GetArray(string[] key)
    {
        List<string> result = new List<string>();
        for (int i = 0; i < key.Length; i++)
        {
            result.Add(Get(key[i]));
        }

        return result;
    }

    /// <summary>
    /// Missing keys try English next, then return the key itself. For example, a key present only
    /// in English returns the English text in every language.
    /// </summary>
    public string Get(string key)
    {
        CueData cue;
        if (lang.cues.TryGetValue(key, out cue))
        {
            return cue.value;
        }

        if (langs.ContainsKey(PseudoLanguage.English))
        {
            LangData langData = langs[PseudoLanguage.English];
            if (langData != null && langData.cues != null && langData.cues.TryGetValue(key, out cue))
            {
                return cue.value;
            }
        }
        return key;
    }

    /// <summary>
    /// Unlike Get, this has no fallback and throws for a key missing in the current language. Tags
    /// are replaced last to first so that "%tag" does not eat the start of "%tag2": "%tag and
    /// %tag2" with A and B becomes "A and B".
    /// </summary>
    public string Get(string key, params string[] tags)
    {
        string result = lang.cues[key].value;
        for (int i = tags.Length - 1; i >= 0; i--)
        {
            string tag = i == 0 ? TAG : TAG + (i + 1);
            result = result.Replace(tag, tags[i]);
        }

        return result;
    }

    private class LangData
    {
        public int index;
        public PseudoLanguage sysLang;
        public Dictionary<string, CueData> cues = new Dictionary<string, CueData>();

        public LangData(int index, PseudoLanguage lang)
        {
            this.index = index;
            sysLang = lang;
        }
    }

    private class CueData
    {
        public string key;
        public string value;

        public CueData(string _key, string _value)
        {
            key = _key;
            value = _value;
        }
    }

    public void Load(string locPath, Action callback)
    {
        TextAsset localizationAsset = Resources.Load<TextAsset>(locPath);
        if (localizationAsset == null)
        {
            Debug.Log("Localization Load Failed :: can't load file " + locPath);
            callback();
            return;
        }

        string localization = localizationAsset.text;
        // The text is copied out first, so the asset can be released right away.
        Resources.UnloadAsset(localizationAsset);

        langs.Clear();
        int ind = 0;
        foreach (PseudoLanguage lang in languages)
        {
            langs.Add(lang, new LangData(ind, lang));
            ind++;
        }

        // English is the default, so lookups work before any language is chosen.
        lang = langs[languages[0]];

        // Rows are split on newlines. Trim then removes a trailing carriage return, and also
        // trailing empty tab cells, so languages missing from a row fall back through Get.
        string[] rows = localization.Split('\n');
        // Starts at 1 to skip the header row.
        for (int i = 1; i < rows.Length; i++)
        {
            string[] cues = rows[i].Trim().Split('\t');

            if (cues.Length == 0)
                continue;

            string key = cues[0];

            // The loop stops at the smaller of the row's cells and the language count plus one. A
            // 13-cell row fills all twelve languages; a 5-cell row fills only the first four. A
            // key that appears twice makes Dictionary.Add throw.
            for (int idx = Math.Min(cues.Length, languages.Count + 1), j = 1; j < idx; j++)
            {
                langs[languages[j - 1]].cues.Add(key, new CueData(key, cues[j]));
            }
        }

        callback();
    }
    #endregion
}
