/*
 * Wrong is 0 and Perfect is 3, so Wrong is also the default value.
 */
namespace Game.GLD{
    public enum GLDGestureJudgeType
    {
        Wrong,
        OK,
        Good,
        Perfect,
    }
}
