/*
 * Languages numbered 0 to 10 in order; English is 0, the default.
 */
namespace Game
{
    public enum TallenorLanguage
    {
        English,
        ChineseSimplified,
        Japanese,
        Korean,
        ChineseTraditional,
        Russia,
        French,
        Italien,
        German,
        Spanish,
        Portuguese
    }
}
