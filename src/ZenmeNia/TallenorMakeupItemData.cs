namespace ZenmeNia
{
    /// <summary>
    /// One makeup item as ITallenorMakeupData lists it. No code reads a member.
    /// </summary>
    public class TallenorMakeupItemData
    {
    }
}
