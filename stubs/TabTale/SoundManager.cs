// Stand-in for the publisher framework's sound manager: injected by the game, which plays its sounds elsewhere.
namespace TabTale
{
    public class SoundManager
    {
    }
}
