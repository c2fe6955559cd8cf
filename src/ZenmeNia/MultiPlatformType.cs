/*
 * Platforms numbered 0 to 2; iOS is the default value.
 */
namespace ZenmeNia
{
    using UnityEngine;
    using Game;

    public enum MultiPlatformType
    {
        iOS,
        GooglePlay,
        Amazon,
    }

}
