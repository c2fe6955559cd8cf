/*
 * Five end states numbered 0 to 4 in order; Normal, not Success, is the default value 0.
 */
namespace Game.CinemaSwitch
{
    using UnityEngine;

    public enum CinemaSwitchEndStatus
    {
        Normal,
        Interrupted,
        NotTarget,
        NotEntity,
        Success,
    }
}
