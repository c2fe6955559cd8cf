/*
 * Bit flags: Season is 1 and RateUs is 2, and All (3) sets both.
 */
namespace Game.GLD
{
    using System;

    [Flags]
    public enum GLDLevelEndShowFlowType
    {
        None = 0, //无

        Season = 1 << 0,
        RateUs = 1 << 1,

        All = Season | RateUs
    }
}
