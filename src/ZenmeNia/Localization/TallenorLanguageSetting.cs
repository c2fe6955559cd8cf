/*
 * LoadLanguage sets Language each time it is called: a saved int under LanguageKey wins; otherwise
 * the device's system language is mapped onto the game's languages, with English for any language
 * the game lacks.
 */
namespace ZenmeNia.Localization
{
    using Game;
    using UnityEngine;

    /// <summary>
    /// The game's language: the saved choice, else the device's system language, else English.
    /// </summary>
    public static class TallenorLanguageSetting
    {
        /// <summary>
        /// Nothing here writes this key; LoadLanguage only reads it.
        /// </summary>
        private const string LanguageKey = "TallenorLanguage";

        /// <summary>
        /// Holds the enum's default value until LoadLanguage has run.
        /// </summary>
        public static TallenorLanguage Language { get; private set; }

        public static void LoadLanguage()
        {
            if (PlayerPrefs.HasKey(LanguageKey))
            {
                // The saved int is cast straight to the enum, so the enum's numbering must match
                // the numbers that were stored.
                Language = (TallenorLanguage)PlayerPrefs.GetInt(LanguageKey);
                return;
            }
            switch (Application.systemLanguage)
            {
                // Both the generic and the simplified Chinese system languages give Simplified
                // Chinese.
                case SystemLanguage.Chinese:
                case SystemLanguage.ChineseSimplified:
                    Language = TallenorLanguage.ChineseSimplified;
                    break;
                case SystemLanguage.ChineseTraditional:
                    Language = TallenorLanguage.ChineseTraditional;
                    break;
                case SystemLanguage.Japanese:
                    Language = TallenorLanguage.Japanese;
                    break;
                case SystemLanguage.Korean:
                    Language = TallenorLanguage.Korean;
                    break;
                case SystemLanguage.Russian:
                    Language = TallenorLanguage.Russia;
                    break;
                case SystemLanguage.French:
                    Language = TallenorLanguage.French;
                    break;
                case SystemLanguage.Italian:
                    Language = TallenorLanguage.Italien;
                    break;
                case SystemLanguage.German:
                    Language = TallenorLanguage.German;
                    break;
                case SystemLanguage.Spanish:
                    Language = TallenorLanguage.Spanish;
                    break;
                case SystemLanguage.Portuguese:
                    Language = TallenorLanguage.Portuguese;
                    break;
                // English itself and every system language not listed above end here.
                default:
                    Language = TallenorLanguage.English;
                    break;
            }
        }
    }
}
