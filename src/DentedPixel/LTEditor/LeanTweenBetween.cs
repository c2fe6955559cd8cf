/*
 * A two-value choice: FromTo is 0 and To is 1, because neither has an explicit value.
 */
namespace DentedPixel.LTEditor
{
    public enum LeanTweenBetween
    {
        FromTo,
        To,
    }
}
