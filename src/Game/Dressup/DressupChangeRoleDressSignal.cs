/*
 * Signal (StrangeIoC) that carries a role dress item holder and a boolean flag to its listeners.
 */
namespace Game.Dressup
{
    public class DressupChangeRoleDressSignal : strange.extensions.signal.impl.Signal<ZenmeNia.TallenorRoleDressItemHolder, bool>
    { }
}
