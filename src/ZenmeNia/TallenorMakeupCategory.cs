namespace ZenmeNia
{
    /// <summary>
    /// The framework's makeup category, the key of ITallenorMakeupData. No code names a member.
    /// </summary>
    public enum TallenorMakeupCategory
    {
    }
}
