/*
 * Carries the clicked item's data to any listener of makeup item clicks.
 */
using strange.extensions.signal.impl;

namespace Game.Makeup
{
	public class MakeupItemClickSignal : Signal<MakeupRoleItemData> {
	}
}
