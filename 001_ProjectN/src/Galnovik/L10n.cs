/*
 * Holds translation tables for UI text, keyed first by a language name and then by a source
 * string, and loads them lazily from a comma-separated "l10n" TextAsset the first time any lookup
 * or language list is requested. The CSV header row sets the language columns, and each later row
 * adds one key with its per-language texts. Lookups always fall back to returning the key itself,
 * so untranslated text still shows. The active language comes from PlayerPrefs when one was
 * stored, otherwise from the system language.
 */
namespace Galnovik
{
    public static class L10n
    {
        static private UnityEngine.SystemLanguage DefaultLanguage = UnityEngine.SystemLanguage.English;

        static private System.Collections.Generic.List<UnityEngine.SystemLanguage> SupportLanguages = GetSupportLanguages();

        static private System.Collections.Generic.List<UnityEngine.SystemLanguage> GetSupportLanguages()
        {
            var ret = new System.Collections.Generic.List<UnityEngine.SystemLanguage>();
            // Each name in ProjectN.Consts.Language must also be a SystemLanguage name, or
            // Enum.Parse throws during static initialization.
            foreach (var s in System.Enum.GetNames(typeof(ProjectN.Consts.Language)))
            {
                ret.Add((UnityEngine.SystemLanguage)System.Enum.Parse(typeof(UnityEngine.SystemLanguage), s));
            }
            return ret;
        }

        static private System.Collections.Generic.List<string> languages = new System.Collections.Generic.List<string>();
        static private System.Collections.Generic.List<string> keyList = new System.Collections.Generic.List<string>();
        static private System.Collections.Generic.Dictionary<string, System.Collections.Generic.Dictionary<string, string>> langDict = new System.Collections.Generic.Dictionary<string, System.Collections.Generic.Dictionary<string, string>>();
        static private bool isLangfileLoaded = false;

        static private UnityEngine.SystemLanguage LanguageCache = UnityEngine.SystemLanguage.Unknown;

        static public UnityEngine.SystemLanguage language
        {
            get
            {
                // The language chosen in LocaleWindow (kept in PlayerPrefs) wins over the system one.
                if (LanguageCache == UnityEngine.SystemLanguage.Unknown && UnityEngine.PlayerPrefs.GetString("Language", string.Empty) != string.Empty)
                    LanguageCache = (UnityEngine.SystemLanguage)System.Enum.Parse(typeof(UnityEngine.SystemLanguage), UnityEngine.PlayerPrefs.GetString("Language", string.Empty));
                // Only a stored choice is cached; the system fallback is worked out again on every
                // read.
                if (LanguageCache != UnityEngine.SystemLanguage.Unknown) return LanguageCache;
                // Any system language other than Chinese resolves to English.
                if (UnityEngine.Application.systemLanguage == UnityEngine.SystemLanguage.Chinese) return UnityEngine.SystemLanguage.Chinese;
                return UnityEngine.SystemLanguage.English;
            }
            set
            {
                LanguageCache = value;
                // Written as the enum name, such as "Chinese", which the getter parses back on a
                // later run.
                UnityEngine.PlayerPrefs.SetString("Language", value.ToString());
            }
        }

        static public string[] GetLanguages()
        {
            if (isLangfileLoaded == false) LoadLanguageFromLocalCSV();
            return languages.ToArray();
        }

        static public string _(string key) { return Get(key); }
        /// <summary>
        /// The enum name is used as the table key, so CSV header cells must spell SystemLanguage
        /// names exactly.
        /// </summary>
        static public string Get(string key) { return Get(language.ToString(), key); }
        static public string _(string format, params object[] args) { return string.Format(_(format), args); }
        static public string Format(string format, params object[] args) { return _(format, args); }
        /// <summary>
        /// A call with exactly two string arguments binds to Get(lang, key) below, not to this
        /// formatting overload, because C# prefers the non-params form.
        /// </summary>
        static public string Get(string format, params object[] args) { return string.Format(Get(format), args); }
        static public string Get(string lang, string key)
        {
            if (lang == null) return key;
            if (key == null) return key;
            // Missing language or key both yield the key unchanged.
            if (!isLangfileLoaded) LoadLanguageFromLocalCSV();
            System.Collections.Generic.Dictionary<string, string> res = null;
            if (langDict.TryGetValue(lang, out res))
            {
                string retStr = null;
                if (res.TryGetValue(key, out retStr))
                    return retStr;
            }
            return key;
        }

        static public void Set(string lang, string key, string translate)
        {
            // A null key or translation throws here rather than being ignored.
            key = key.Trim();
            if (key.Length == 0) return;

            translate = translate.Trim();
            if (translate.Length == 0) return;

            // Set does not add to languages, so GetLanguages will not list a language that only
            // Set introduced.
            if (keyList.Contains(key) == false) keyList.Add(key);
            System.Collections.Generic.Dictionary<string, string> res = null;
            if (langDict.TryGetValue(lang, out res))
            {
                // An existing entry is overwritten, so the last Set for a key wins.
                try { res.Add(key, translate); }
                catch (System.ArgumentException) { res[key] = translate; }
            }
            else
            {
                res = new System.Collections.Generic.Dictionary<string, string>();
                langDict.Add(lang, res);
                res.Add(key, translate);
            }
        }

        static void ClearLangDatas()
        {
            // Resetting the flag lets the next load run again.
            isLangfileLoaded = false;
            languages.Clear();
            keyList.Clear();
            langDict.Clear();
        }

        static public void ReloadLanguageFromLocalCSV()
        {
            ClearLangDatas();
            LoadLanguageFromLocalCSV();
        }

        static public void ReloadLanguagesFromCSVString(string data)
        {
            ClearLangDatas();
            LoadLanguageFromCSVString(data);
        }

        static public void LoadLanguageFromCSVString(string data)
        {
            if (isLangfileLoaded) return;
            // The flag is set before parsing, so this runs at most once until ClearLangDatas, even
            // if parsing stops partway.
            isLangfileLoaded = true;

            var sr = new System.IO.StringReader(data);
            string line = sr.ReadLine();
            // The first header cell names the key column and is skipped; the rest give language
            // names by column position.
            string[] langs = line.Split(',');
            bool isTop = true;
            foreach (var lang in langs)
            {
                if (isTop) { isTop = false; continue; }
                languages.Add(lang.Trim());
            }
            while ((line = sr.ReadLine()) != null)
            {
                // Cells are split on every comma with no quoting, so a translation cannot contain
                // a comma.
                string[] cells = line.Split(',');
                string key = cells[0].Trim();
                if (key.Length == 0) continue;
                // Literal backslash-r and backslash-n sequences in the file become real line
                // breaks.
                key = key.Replace("\\r", "\r");
                key = key.Replace("\\n", "\n");
                if (keyList.Contains(key) == false) keyList.Add(key);

                int i = 1;
                while (i < cells.Length)
                {
                    // Cells past the last header column are ignored.
                    if (i > languages.Count) break;
                    // For header "key,English,Chinese" and row "hi,Hello,Ni hao", cell 1 goes to
                    // English and cell 2 to Chinese.
                    string lang = languages[i - 1];
                    string translate = cells[i].Trim();
                    // An empty cell leaves that language without the key, so lookups return the
                    // key.
                    if (translate.Length == 0) { ++i; continue; }
                    translate = translate.Replace("\\r", "\r");
                    translate = translate.Replace("\\n", "\n");

                    System.Collections.Generic.Dictionary<string, string> res = null;
                    if (langDict.TryGetValue(lang, out res) == false)
                    {
                        res = new System.Collections.Generic.Dictionary<string, string>();
                        langDict.Add(lang, res);
                    }
                    // A key repeated on a later row overwrites the earlier text.
                    try { res.Add(key, translate); }
                    catch (System.ArgumentException) { res[key] = translate; }

                    ++i;
                }
            }
            sr.Close();
        }

        static public void LoadLanguageFromLocalCSV()
        {
            if (isLangfileLoaded) return;
            var textAsset = UnityEngine.Resources.Load("l10n") as UnityEngine.TextAsset;
            // With no asset the flag stays false, so every later lookup tries loading again.
            if (textAsset == null) return;
            LoadLanguageFromCSVString(textAsset.text);
        }
    }
}
