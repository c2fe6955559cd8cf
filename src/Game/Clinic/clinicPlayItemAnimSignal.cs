/*
 * Signal carrying the id of a tool that hit its sick item.
 */
using strange.extensions.signal.impl;

namespace Game.Clinic
{
    public class ClinicPlayItemAnimSignal : Signal<ClinicItemId>
    {

    }
}
