/*
 * Destroys its own GameObject on Start unless god mode is enabled in the debug settings.
 */
using ZenmeNia;
using UnityEngine;

public class GameDebugObject : MonoBehaviour
{
    private void Start()
    {
        if (!TallenorDebugSettingsData.Instance.IsGodModeEnabled)
        {
            Destroy(gameObject);
            return;
        }
    }
}
