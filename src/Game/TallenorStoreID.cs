/*
 * None is -1, so an unset field's default of 0 reads as FullVersion, not None.
 */
namespace Game
{
    using ZenmeNia;

    public enum TallenorStoreID
    {
        None = -1,
        FullVersion = 0,
        AllItems = 1,
        NoAds = 2,
        AllMoves = 3,
        Doctor = 4,
        Makeup = 5,
        SpecialDeal = 6,
    }
}
