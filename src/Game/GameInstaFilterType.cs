/*
 * Filter ids numbered 0 to 17 in declared order, starting from IF_Lordkelvin; IF_1977 is 16, so
 * inserting or reordering shifts every later value.
 */
namespace Game
{
    public enum GameInstaFilterType
    {
        IF_Lordkelvin,
        IF_Inkwell,
        IF_Sutro,
        IF_Sepia,
        IF_Xproii,
        IF_Sierra,
        IF_Lomofi,
        IF_Earlybird,
        IF_Rise,
        IF_Toaster,
        IF_Brannan,
        IF_Amaro,
        IF_Walden,
        IF_Hefe,
        IF_Valencia,
        IF_Nashville,
        IF_1977,
        IF_Hudson
    }
}
