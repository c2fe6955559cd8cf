/*
 * Sub-flow ids: None is 0, then SceneFTUE 1, EndShow 2 and EndShowFTUE 3.
 */
namespace Game.GLD{
    public enum GLDMapSubFlowId
    {
        None = 0,
        SceneFTUE,      //地图场景FTUE
        EndShow,        //完赛表演
        EndShowFTUE,
    }
}
