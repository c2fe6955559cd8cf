namespace ZenmeNia
{
    /// <summary>
    /// One makeup category as ITallenorMakeupData lists it. No code reads a member.
    /// </summary>
    public class TallenorMakeupCategoryData
    {
    }
}
