/*
 * Casts a GameLayerID to int and forwards it to the int-based SetSelfAndChildLayer overload.
 */
using UnityEngine;
using ZenmeNia;

namespace Game
{
    public static class GameTramsformLayerExtensions
    {
        public static void SetSelfAndChildLayer(this Transform _this, GameLayerID layer)
        {
            _this.SetSelfAndChildLayer((int)layer);
        }
    }
}
