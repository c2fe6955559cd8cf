/*
 * None is 0 and each WoundNN takes the value NN, so Wound07 is 7.
 */
namespace Game.Clinic
{
    public enum ClinicWoundId
    {
        None,

        Wound01,
        Wound02,
        Wound03,
        Wound04,
        Wound05,
        Wound06,
        Wound07,
    }
}
