/*
 * Bit flags with the same bits as GLDFTUEStepId for Intro through Photo (RoleSeelct is 16), but
 * with no composite values.
 */
using UnityEngine;

namespace Game.GLD
{
    using System;

    [Flags]
    public enum GLDStatisticsFlagType
    {
        None = 0,

        Intro = 1 << 0,
        Dressup = 1 << 1,
        Contest = 1 << 2,
        Skip = 1 << 3,
        RoleSeelct = 1 << 4,
        Photo = 1 << 5,
    }
}
