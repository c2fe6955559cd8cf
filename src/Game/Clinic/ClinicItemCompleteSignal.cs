/*
 * Payload-free signal sent each time a tool shows its completion mark.
 */
using strange.extensions.signal.impl;

namespace Game.Clinic
{
	public class ClinicItemCompleteSignal : Signal
	{

	}
}
