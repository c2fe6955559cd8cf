/*
 * Categories numbered 0 to 10 in order; None is the default and NailSticker is last at 10.
 */
namespace Game.Makeup
{
    public enum GameMakeupCategory
    {
        None,
        Eyebrow,
        Eyecolor,
        Eyelash,
        Eyeshadow,
        Lipstick,
        Painting,
        Hair,
        NailShape,
        NailColor,
        NailSticker,
    }

}
