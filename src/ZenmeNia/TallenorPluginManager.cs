// The game's access to device plug-ins. Notifications are a plain stand-in here: registering only reports it.
namespace ZenmeNia
{
    using UnityEngine;

    public class TallenorPluginManager
    {
        public void RegisterNotifications()
        {
            Debug.Log("[notifications] registered for local notifications");
        }
    }
}
