/*
 * Bool signal: true shows the hand hint, false takes it back.
 */
using strange.extensions.signal.impl;

namespace Game.Clinic
{
    public class ClinicHandSignal : Signal<bool>
    {

    }
}
