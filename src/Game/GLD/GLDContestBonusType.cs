/*
 * None is 0 and the rest run from 1 to 4; GLDStatisticsCountType gives these same names the same
 * numbers.
 */
namespace Game.GLD
{
    public enum GLDContestBonusType
    {
        None = 0,

        UseIAP,
        UseRV,
        DifferentMovesInCurrShow,
        DifferentMovesFromPrevShow
    }
}
