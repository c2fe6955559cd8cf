/*
 * Carries the clicked category button to listeners such as the makeup panel.
 */
using strange.extensions.signal.impl;

namespace Game.Makeup
{
    public class MakeupCategoryClickSignal : Signal<MakeupCategoryButton> {
	}
}
