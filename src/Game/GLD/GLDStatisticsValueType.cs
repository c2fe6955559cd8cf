/*
 * Only None (0) and ContestLastStars (1) are defined.
 */
namespace Game.GLD{
    public enum GLDStatisticsValueType
    {
        None = 0,

        ContestLastStars,   //比赛最后表演获得的星星数量
    }
}
