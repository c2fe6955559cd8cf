/*
 * Signal that carries a dress-up category config to its listeners.
 */
namespace Game.Dressup
{
    public class DressupDressCategoryChangedSignal : strange.extensions.signal.impl.Signal<DressupCategoryConfigData>
    { }
}
