/*
 * Layer numbers set explicitly, gaps allowed, within Unity's 0 to 31 range; a mask for one layer
 * is 1 << value, so Snapshot's mask is the top bit.
 */
namespace Game
{
    public enum GameLayerID
    {
        Default = 0,
        TransparentFX = 1,
        IgnoreRaycast = 2,

        Water = 4,
        UI = 5,

        DrawLine = 8,
        Environment = 9,
        NPC = 10,

        Snapshot = 31
    }
}
