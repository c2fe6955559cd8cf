namespace ZenmeNia
{
    /// <summary>
    /// A paint layer of the makeup material, the key of ITallenorMakeupData.GetMaterialProperty. No
    /// code names a member.
    /// </summary>
    public enum TallenorMakeupPaintLayer
    {
    }
}
