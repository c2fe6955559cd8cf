// Plain stand-in for the sign-in services (Game Center / Google Play Games) behind the game's wrapper: nothing signs in; the age gate and the values handed to Game Center are only logged.
namespace ZenmeNia
{
    using UnityEngine;

    public class TallenorGcGpgsService
    {
        public static TallenorGcGpgsService Instance { get; } = new TallenorGcGpgsService();

        public void ShowAgeGatePopup()
        {
            Debug.Log("[sign-in] age gate shown; sign-in services are not available here");
        }

        public void Report(string key, int value)
        {
            Debug.Log("[gamecenter] " + key + " " + value);
        }
    }
}
