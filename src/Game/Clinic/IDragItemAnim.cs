/*
 * Contract for an item's drag animation: Init, Play, and the Transform being dragged.
 */
namespace Game.Clinic
{
    using UnityEngine;
    public interface IDragItemAnim
    {
        void Play();
        Transform DragTrans { get; }
        void Init();
    }
}
