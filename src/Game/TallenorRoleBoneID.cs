/*
 * None is 0, then Root 1, Head 2 and Body 3.
 */
namespace  Game
{
    public enum TallenorRoleBoneID
    {
        None,

        Root,
        Head,
        Body,
    }
}
