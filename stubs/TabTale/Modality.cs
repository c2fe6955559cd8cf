// Stand-in for the publisher framework's modality manager: modal popups loaded by path.
namespace TabTale
{
    /// <summary>Whether a modal popup darkens and blocks what is behind it.</summary>
    public enum IModalMaskType
    {
        Masked,
        NonMasked,
    }
}
