/*
 * Static signals the contest scene shares: step finished, save with its failed flag, and an FPS
 * check flag.
 */
using strange.extensions.signal.impl;

namespace Game.Contest
{
    public static class ContestSignals
    {
        public static Signal<ContestSceneStep> ContestStepSingal = new Signal<ContestSceneStep>();
        public static Signal<bool> ContestSaveSingal = new Signal<bool>();
        public static Signal<bool> DeviceCheckFPSSingal = new Signal<bool>();
    }
}
