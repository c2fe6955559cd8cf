namespace ZenmeNia
{
    using ZenmeNia.Localization;

    /// <summary>
    /// The game's text lookup, handed on to TallenorLocalization.
    /// </summary>
    public static class GameLocalization
    {
        /// <summary>
        /// The text for the key, or the key itself when no text exists.
        /// </summary>
        public static string Get(string key)
        {
            return TallenorLocalization.Get(key);
        }

        /// <summary>
        /// The text for the key, or defaultText when no text exists (null lets the caller pick its
        /// own fallback).
        /// </summary>
        public static string Get(string key, string defaultText)
        {
            string text = TallenorLocalization.Get(key);
            return text == key ? defaultText : text;
        }
    }
}
