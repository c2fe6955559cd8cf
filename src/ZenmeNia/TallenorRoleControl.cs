namespace ZenmeNia
{
    /// <summary>
    /// The game's roles: the player's own one and the temporary ones that scenes make.
    /// </summary>
    public class TallenorRoleControl
    {
    }
}
