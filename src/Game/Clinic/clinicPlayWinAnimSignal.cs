/*
 * Payload-free signal sent half a second after the final tool completes.
 */
using strange.extensions.signal.impl;

namespace Game.Clinic
{
    public class ClinicPlayWinAnimSignal : Signal
    {

    }
}
