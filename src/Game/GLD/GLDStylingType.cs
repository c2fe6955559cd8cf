/*
 * None is 0; Dressup through Photo run from 1 to 5, the same numbers that MapEntranceId gives
 * these names.
 */
namespace Game.GLD{
    public enum GLDStylingType
    {
        None = 0,

        Dressup,
        Makeup,
        Hair,
        Clinic,
        Photo,
    }
}
