namespace ZenmeNia
{
    /// <summary>
    /// What keeps a lockable item locked: nothing, the player's level, a reward video or a
    /// purchase.
    /// </summary>
    public enum TallenorLockType
    {
        Non,
        Level,
        RV,
        IAP,
    }
}
