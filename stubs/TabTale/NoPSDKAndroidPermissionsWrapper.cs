// Stand-in for the publisher SDK's Android permission wrapper: the device's permission dialog answers from DeviceSettings.PermissionAnswer.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class NoPSDKAndroidPermissionsWrapper
{
    private static NoPSDKAndroidPermissionsWrapper s_Instance;
    private readonly HashSet<string> m_Granted = new HashSet<string>();
    private readonly HashSet<string> m_Refused = new HashSet<string>();

    static NoPSDKAndroidPermissionsWrapper()
    {
        Host.ResetStatics += () => s_Instance = null;
    }

    public static NoPSDKAndroidPermissionsWrapper Instance => s_Instance ?? (s_Instance = new NoPSDKAndroidPermissionsWrapper());

    public event Action<string[], bool[]> OnRequestPermissionsResultEvent;

    public bool CheckSelfPermission(string permission) => m_Granted.Contains(permission);

    /// <summary>As on Android: true once the user has refused the permission.</summary>
    public bool ShouldShowRequestPermissionRationale(string permission) => m_Refused.Contains(permission);

    /// <summary>The device's dialog answers in the next frame, through the Java callback's message.</summary>
    public void RequestPermissions(params string[] permissions)
    {
        Host.Output("[device] permission dialog: " + string.Join(", ", permissions));
        string answer = DeviceSettings.PermissionAnswer == "granted" ? "1" : "0";
        Host.Post(() => OnRequestPermissionsResult(string.Join(";", permissions.Select(p => p + "=" + answer))));
    }

    /// <summary>The Java callback's message: "permission=1;permission=0", 1 for granted.</summary>
    private void OnRequestPermissionsResult(string message)
    {
        string[][] results = message.Split(';').Select(r => r.Split('=')).ToArray();
        foreach (string[] result in results)
        {
            (result[1] == "1" ? m_Granted : m_Refused).Add(result[0]);
        }
        OnRequestPermissionsResultEvent?.Invoke(results.Select(r => r[0]).ToArray(), results.Select(r => r[1] == "1").ToArray());
    }
}
