/*
 * Exposes whether it is shown, whether the back button is held, and the button used to close.
 */
namespace Game.Misc
{
    using ZenmeNia;

    public interface IBackButtonOwner
    {
        bool IsShowed { get; }
        bool IsBackButtonHolded { get; }
        TallenorUINormalButton CloseButton { get; }
    }
}
