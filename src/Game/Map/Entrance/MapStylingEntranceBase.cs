/*
 * Adds an inspector-set styling type that styling entrances expose read-only, used to match module
 * exit signals.
 */
using Game.GLD;
using UnityEngine;

namespace Game.Map.Entrance
{
    public abstract class MapStylingEntranceBase : MapEntranceBase
    {
        [Header("Styling")]
        [SerializeField] private GLDStylingType _stylingType;
        public GLDStylingType StylingType { get { return _stylingType; } }
    }
}
