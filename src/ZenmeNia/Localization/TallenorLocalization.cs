namespace ZenmeNia.Localization
{
    using System.Collections.Generic;
    using System.Text.Json;
    using Game;
    using UnityEngine;

    /// <summary>
    /// Texts by key in the language of TallenorLanguageSetting, from the string table at Resources
    /// "localization/strings": a JSON object of language names (TallenorLanguage) holding key-text
    /// pairs. A language without the key falls back to English; a key missing there too is returned
    /// as it is.
    /// </summary>
    public static class TallenorLocalization
    {
        private const string StringTablePath = "localization/strings";

        private static Dictionary<string, Dictionary<string, string>> s_Strings;

        public static string Get(string key)
        {
            if (string.IsNullOrEmpty(key))
            {
                return key;
            }
            string text;
            if (TryGet(TallenorLanguageSetting.Language, key, out text) || TryGet(TallenorLanguage.English, key, out text))
            {
                return text;
            }
            return key;
        }

        private static bool TryGet(TallenorLanguage language, string key, out string text)
        {
            Dictionary<string, string> texts;
            if (Strings.TryGetValue(language.ToString(), out texts) && texts.TryGetValue(key, out text))
            {
                return true;
            }
            text = null;
            return false;
        }

        /// <summary>
        /// Read once, on the first lookup; an absent table gives no texts.
        /// </summary>
        private static Dictionary<string, Dictionary<string, string>> Strings
        {
            get
            {
                if (s_Strings == null)
                {
                    TextAsset table = Resources.Load<TextAsset>(StringTablePath);
                    s_Strings = table != null && !string.IsNullOrEmpty(table.text)
                        ? JsonSerializer.Deserialize<Dictionary<string, Dictionary<string, string>>>(table.text)
                        : new Dictionary<string, Dictionary<string, string>>();
                }
                return s_Strings;
            }
        }
    }
}
