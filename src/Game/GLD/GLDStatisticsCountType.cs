/*
 * Counter ids: 1 to 4 match GLDContestBonusType's names and numbers, so a cast maps each of those
 * to the same name, while CompleteShow jumps to 10.
 */
namespace Game.GLD{
    public enum GLDStatisticsCountType
    {
        None = 0,

        UseIAP,                     //使用付费道具
        UseRV,                      //使用节约道具
        DifferentMovesInCurrShow,   //当前表演的动作库不同
        DifferentMovesFromPrevShow, //区别于直接前一个表演的动作
        CompleteShow = 10           //完成表演
    }
}
