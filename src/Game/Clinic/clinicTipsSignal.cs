/*
 * Sends a tool id and whether its tip should show.
 */
using strange.extensions.signal.impl;

namespace Game.Clinic
{
    public class ClinicTipsSignal : Signal<ClinicItemId, bool>
    {

    }
}
