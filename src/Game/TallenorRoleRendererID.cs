/*
 * None 0 through EyeLine 9 in declared order; blank lines add no gaps.
 */
namespace Game
{
    public enum TallenorRoleRendererID
    {
        None,

        Head,
        Body,
        Arm,
        Hand,       
        
        Leg,

        Eyelash,
        EyeBall,
        EyeBrow,
        EyeLine,
    }
}
