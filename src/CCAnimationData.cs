using UnityEngine;

/// <summary>
/// A clip a role plays by name, the voice line said as it starts (empty for none) and how it
/// wraps; normalizedTime is where in the clip it starts.
/// </summary>
public class CCAnimationData
{
    public CCAnimationData(string animName, string voicePath, WrapMode wrapMode)
    {
        AnimName = animName;
        VoicePath = voicePath;
        WrapMode = wrapMode;
    }

    public string AnimName { get; private set; }

    public string VoicePath { get; private set; }

    public WrapMode WrapMode { get; private set; }

    public float normalizedTime;
}
