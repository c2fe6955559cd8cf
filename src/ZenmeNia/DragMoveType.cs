/*
 * Both is 0, so an unset value reads as Both; None is 3, not 0.
 */
namespace ZenmeNia
{
    public enum DragMoveType
    {
        Both,
        Horizontal,
        Vertical,
        None,
    }
}
