/*
 * Maps step index to step data, and attaches animation events to the dance clips. When several
 * entries share an index, the first one wins and the later ones are skipped. AddClipEnvent takes
 * each step's index from the last two characters of the clip name. It converts the step's key
 * frames into event times on that clip, then checks each step's clip and logs any that ended up
 * with no events.
 */
using System.Collections.Generic;
using Game.GLD;
using UnityEngine;

namespace Game.Contest
{
    // ============================================================
    //  舞台Clip对应的舞蹈步骤，step中有clip动画播放分布数据
    // ============================================================
    public class ContestStepDict
    {
        public Dictionary<int, ContestStepData> stepDict;

        /// <summary>
        /// The dictionary is built from the list once. Later changes to the list do not reach it.
        /// </summary>
        public ContestStepDict(List<ContestStepData> list)
        {
            stepDict = new Dictionary<int, ContestStepData>();
            foreach (ContestStepData stepData in list)
            {
                if (stepDict.ContainsKey(stepData.index))
                {
                    continue;
                }
                stepDict.Add(stepData.index, stepData);
            }
        }

        public int Count { get { return stepDict.Keys.Count; } }

        /// <summary>
        /// Returns null for an unknown index.
        /// </summary>
        public ContestStepData GetStepData(int index)
        {
            if (stepDict.ContainsKey(index))
            {
                return stepDict[index];
            }

            return null;
        }

        public void AddClipEnvent(AnimationClip[] clips)
        {
            foreach (AnimationClip clip in clips)
            {
                string clipName = clip.name;
                if (!clipName.Contains("dance"))
                {
                    continue;
                }

                float length = clip.length;
                // The last two characters are parsed as the step index, so "dance_03" gives 3.
                // int.Parse throws if those two characters are not digits.
                int index = int.Parse(clipName.Substring(clipName.Length - 2, 2));
                ContestStepData stepData = GetStepData(index);
                if (stepData == null)
                {
                    continue;
                }

                foreach (int keyFrame in stepData.keyFrames)
                {
                    AnimationEvent animEvent = new AnimationEvent();
                    animEvent.functionName = "AnimationPlay";
                    // The frame ratio is scaled to seconds. Multiplying by 1.0f first makes the
                    // division a float division. For example, key frame 15 of 60 on a 2.0 second
                    // clip gives an event at 0.5 seconds.
                    animEvent.time = 1.0f * keyFrame / stepData.totalFrame * length;
                    clip.AddEvent(animEvent);
                }
            }


            // Each step's expected clip is matched by GetAnimationName. An error is logged if that
            // clip has no events, which covers a missing number in its name or a step with no key
            // frames.
            foreach (ContestStepData stepData in stepDict.Values)
            {
                string clipName = stepData.GetAnimationName();
                foreach (AnimationClip clip in clips)
                {
                    if (clip.name == clipName)
                    {
                        if (clip.events == null || clip.events.Length == 0)
                        {
                            Debug.LogError(string.Format("{0} no event!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!", clip.name));
                        }
                    }
                }
            }
        }
    }
}
