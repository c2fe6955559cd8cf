/// <summary>
/// The item categories of the cover editor: backgrounds, decorations, cover frames and stickers.
/// </summary>
public enum CoverEditCategory
{
    BG,
    Dec,
    Cover,
    Sticker,
}
