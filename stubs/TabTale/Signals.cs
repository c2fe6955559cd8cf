// Stand-in for the publisher framework's signals the game injects.
using strange.extensions.signal.impl;

namespace TabTale
{
    /// <summary>Starts the SDK session; the plain SDK stand-in only logs it.</summary>
    public class PsdkSessionStartSignal : Signal
    {
        public PsdkSessionStartSignal()
        {
            AddListener(() => UnityEngine.Host.Output("[psdk] session started"));
        }
    }
}
