/*
 * ChangeTexture is 0, the default, and PaintTexture is 1.
 */
namespace ZenmeNia
{
    public enum TallenorMakeupPaintType
    {
        ChangeTexture,
        PaintTexture,
    }
}
