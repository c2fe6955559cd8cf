// Plain stand-in for the sign-in services (Game Center / Google Play Games) behind the game's wrapper: nothing signs in; the age gate is only reported.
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
    }
}
