using strange.extensions.signal.impl;

namespace Game.FTUE
{
    /// <summary>Starts the first-time flow of the scene.</summary>
    public class FTUEStartSceneFlowSignal : Signal
    {
    }

    /// <summary>The scene's first-time flow has ended.</summary>
    public class FTUESceneFlowEndedSignal : Signal
    {
    }

    /// <summary>Starts the first-time flow of the end show.</summary>
    public class FTUEStartEndShowFlowSignal : Signal
    {
    }

    /// <summary>The end show's first-time flow has ended.</summary>
    public class FTUEEndShowFlowEndedSignal : Signal
    {
    }
}
