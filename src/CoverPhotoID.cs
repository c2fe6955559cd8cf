/// <summary>
/// The three photo slots of a cover shoot, in shooting order.
/// </summary>
public enum CoverPhotoID
{
    CS_Cover_01 = 0,
    CS_Cover_02 = 1,
    CS_Cover_03 = 2,
}
