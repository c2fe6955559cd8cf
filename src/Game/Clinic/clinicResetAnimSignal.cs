/*
 * Bool signal: true when a tool is pressed, false once it returns.
 */
using strange.extensions.signal.impl;

namespace Game.Clinic
{
    public class ClinicResetAnimSignal : Signal<bool>
    {

    }
}
