/*
 * Bit flags: OnStart is 1 and OnComplete is 2, and OnAny (3) sets both, so test single bits with a
 * mask or HasFlag.
 */
namespace Game.GLD
{
    using System;

    [Flags]
    public enum GLDContestBonusCleanType
    {
        None = 0,

        OnStart = 1 << 0,
        OnComplete = 1 << 1,

        OnAny = OnStart | OnComplete
    }
}
