/*
 * Java proxy for the SDK's permissions delegate: when Java calls onRequestPermissionsResult, the
 * message is forwarded by reflection to the wrapper's non-public OnRequestPermissionsResult.
 */
using System.Reflection;
using UnityEngine;

internal class NoPSDKAndroidPermissionsWrapperDelegate : AndroidJavaProxy
{
    public NoPSDKAndroidPermissionsWrapperDelegate() : base("com.tabtale.publishingsdk.core.utils.permissions.AndroidPermissionsWrapperDelegate")
    {
    }

    public void onRequestPermissionsResult(string message)
    {
        MethodInfo resultMethod = NoPSDKAndroidPermissionsWrapper.Instance.GetType().GetMethod("OnRequestPermissionsResult", BindingFlags.Instance | BindingFlags.NonPublic);
        // If that method is not found, the result is dropped without an error.
        if (resultMethod != null)
        {
            resultMethod.Invoke(NoPSDKAndroidPermissionsWrapper.Instance, new object[] { message });
        }
    }
}
