/*
 * AutoOpenMiniStore is 0, the default, and ItemClickMiniStore is 1.
 */
namespace ZenmeNia
{
    public enum TallenorMiniStoreOpenType
    {
        AutoOpenMiniStore,
        ItemClickMiniStore,
    }
}
