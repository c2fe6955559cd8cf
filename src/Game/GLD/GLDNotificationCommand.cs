/*
 * Local notification request command that also receives the GLD state model by injection.
 */
using ZenmeNia;
using UnityEngine;
using TabTale;

namespace Game.GLD
{
    public class GLDNotificationCommand : RequestGeneralLocalNotificationCommand
    {
        [Inject]
        public GLDStateModel GLDStateModel { get; set; }
    }
}
