/*
 * Bool signal telling tool views whether dragging is allowed now.
 */
using strange.extensions.signal.impl;

namespace Game.Clinic
{
    public class ClinicItemDragSignal : Signal<bool>
    {

    }
}
