// Stand-in for the Prime31 Etcetera plugin (Android): the device's alert dialog answers from DeviceSettings.AlertAnswer; starting text-to-speech is logged.
using System;
using UnityEngine;

public static class EtceteraAndroid
{
    public static void initTTS()
    {
        Host.Output("[device] text-to-speech started");
    }

    public static void setAlertDialogTheme(int theme)
    {
    }

    public static void showAlert(string title, string message, string positiveButton)
    {
        showAlert(title, message, positiveButton, string.Empty);
    }

    /// <summary>Shown on the device; the answer (first, second or cancel) arrives in the next frame.</summary>
    public static void showAlert(string title, string message, string positiveButton, string negativeButton)
    {
        Host.Output("[alert] " + title + ": " + message + " [" + positiveButton + (negativeButton.Length > 0 ? "] [" + negativeButton : string.Empty) + "]");
        string answer = DeviceSettings.AlertAnswer;
        string button = answer == "first" ? positiveButton : answer == "second" && negativeButton.Length > 0 ? negativeButton : null;
        Host.Post(() => EtceteraAndroidManager.Answer(button));
    }
}

public static class EtceteraAndroidManager
{
    public static event Action<string> alertButtonClickedEvent;

    public static event Action alertCancelledEvent;

    /// <summary>A button label, or null when the alert was cancelled.</summary>
    internal static void Answer(string button)
    {
        if (button == null) alertCancelledEvent?.Invoke();
        else alertButtonClickedEvent?.Invoke(button);
    }
}
