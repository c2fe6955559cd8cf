/*
 * Signal that carries a role entity; DressupUIItem listens to it to refresh its selected state.
 */
namespace Game.Dressup
{
    public class DressupRoleDressChangedSignal : strange.extensions.signal.impl.Signal<ZenmeNia.TallenorRoleEntity>
    { }
}
