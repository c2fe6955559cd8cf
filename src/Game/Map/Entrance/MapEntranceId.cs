/*
 * Explicit ids 0 to 6; Dressup through Photo share their numbers with GLDStylingType, and Contest
 * is 6.
 */
using UnityEngine;

namespace Game.Map.Entrance
{
    public enum MapEntranceId
    {
        None = 0,

        Dressup = 1,
        Makeup = 2,
        Hair = 3,
        Clinic = 4,
        Photo = 5,
        Contest = 6,
    }
}
