using ZenmeNia;

namespace Game.Map
{
  //  A class of signals that dispatched when the player hit other game object in the scene.
    public class MapHitSceneElementSignal : strange.extensions.signal.impl.Signal<UnityEngine.Collider> { }
    
  //  A class of signals that dispatched when the player enters the scene.
    public class MapSceneEnteredSignal : strange.extensions.signal.impl.Signal { }

    /// <summary>
    /// Signal with no arguments, sent when the map scene is returned to from a replay.
    /// </summary>
    public class MapSceneReturnedFromReplaySignal : strange.extensions.signal.impl.Signal { }

    /// <summary>
    /// Signal with no arguments that asks for the camera info to be recorded.
    /// </summary>
    public class MapRecordCameraInfoSignal : strange.extensions.signal.impl.Signal { }
}
