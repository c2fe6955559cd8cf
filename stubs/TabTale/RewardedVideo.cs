// Stand-in for the publisher SDK's rewarded videos: nothing is shown, and the video reports itself watched in the next frame.
using System;
using UnityEngine;

namespace TabTale
{
    public static class RewardedVideoService
    {
        public static void Show(string placement, Action onWatched)
        {
            Host.Output("[ads] rewarded video " + placement + " watched");
            Host.Post(onWatched);
        }
    }
}
