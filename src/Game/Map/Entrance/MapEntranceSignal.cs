/*
 * Declares the entrance signals: six carry the MapEntranceId of the entrance concerned, while
 * ShowNPC, ContestStarFillFull and HideNPCBubble carry no payload.
 */
using strange.extensions.signal.impl;

namespace Game.Map.Entrance
{
    public class MapEntranceStartupSignal : Signal<MapEntranceId> {}
    public class MapEntranceWillEnterSignal : Signal<MapEntranceId> {}
    public class MapEntranceExitedSignal : Signal<MapEntranceId> {}
    public class MapEntranceShowNPCSignal : Signal {}
    public class MapEntranceHideNPCSignal : Signal<MapEntranceId> {}
    public class MapContestStarFillFullSignal : Signal {}
    public class MapEntranceHittedSignal : Signal<MapEntranceId> {}
    public class MapEntranceShowNPCBubbleSignal : Signal<MapEntranceId> {}
    public class MapEntranceHideNPCBubbleSignal : Signal {}
}
