/*
 * Only None (0) and UseDress (1) are defined.
 */
namespace Game.GLD{
    public enum GLDStatisticsDifferenceCountType
    {
        None = 0,

        UseDress        //换装数量
    }
}
