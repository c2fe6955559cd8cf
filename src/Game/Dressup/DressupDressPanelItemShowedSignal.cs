/*
 * Signal that carries a sequence of dress-up panel items to its listeners.
 */
using System.Collections.Generic;

namespace Game.Dressup
{
    public class DressupDressPanelItemShowedSignal : strange.extensions.signal.impl.Signal<IEnumerable<DressupUIItem>>
    { }
}
