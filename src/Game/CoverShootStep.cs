/*
 * Steps numbered 0 to 3 in declared order; SelectPhoto is the default value.
 */
namespace Game
{
    public enum CoverShootStep
    {
        SelectPhoto,
        FilterSticker,
        Uploaing,
        Preview,
    }

}
