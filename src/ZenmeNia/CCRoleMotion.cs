namespace ZenmeNia
{
    /// <summary>
    /// The role's basic motions, by the name of the state that plays them.
    /// </summary>
    public static class CCRoleMotion
    {
        public const string IDLE = "idle";
    }
}
