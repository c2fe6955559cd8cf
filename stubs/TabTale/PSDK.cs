// Stand-in for the publisher SDK's manager, event system and consent service: the SDK is ready a frame after it is first asked for; whether consent offers the privacy settings comes from DeviceSettings.PrivacySettingsOffered, and showing them is only logged.
using System;
using UnityEngine;

namespace TabTale.Plugins.PSDK
{
    public class PSDKMgr
    {
        private readonly ConsentService m_ConsentService = new ConsentService();

        public static PSDKMgr Instance { get; } = new PSDKMgr();

        public ConsentService GetConsentService()
        {
            return m_ConsentService;
        }
    }

    /// <summary>The player's privacy consent, as the device's region asks for it.</summary>
    public class ConsentService
    {
        public bool ShouldShowPrivacyPolicyOption()
        {
            return DeviceSettings.PrivacySettingsOffered;
        }

        public void ShowPrivacySettings()
        {
            Host.Output("[psdk] privacy settings shown");
        }
    }

    public class PsdkEventSystem
    {
        private static PsdkEventSystem s_Instance;

        static PsdkEventSystem()
        {
            Host.ResetStatics += () => s_Instance = null;
        }

        /// <summary>The first call starts the SDK, which reports itself ready in the next frame.</summary>
        public static PsdkEventSystem Instance
        {
            get
            {
                if (s_Instance == null)
                {
                    PsdkEventSystem events = s_Instance = new PsdkEventSystem();
                    Host.Post(() => events.onPsdkReady?.Invoke());
                }
                return s_Instance;
            }
        }

        public event Action onPsdkReady;
    }
}
