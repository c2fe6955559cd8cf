/*
 * Bit flags, one bit per step, with three composite values built from them.
 */
namespace Game.GLD
{
    using System;

    [Flags]
    public enum GLDFTUEStepId
    {
        None = 0,

        Intro = 1 << 0,
        Dressup = 1 << 1,
        Contest = 1 << 2,
        Skip = 1 << 3,
        RoleSelect = 1 << 4,
        Photo = 1 << 5,

        Map = Dressup | Contest | Photo,
        CoverPage = Intro | RoleSelect,
        /// <summary>
        /// All is 55 (Map 38 | CoverPage 17), which leaves Skip (8) unset.
        /// </summary>
        All = Map | CoverPage
    }
}
