/*
 * Holds a role's idle, pose and special animation entries and picks which entry plays next.
 * GetNextAnimData returns random idle entries while a random repeat countdown lasts. When the
 * countdown is at or below zero, it is redrawn and a random pose entry is returned if any exist.
 * Special entries are looked up by id.
 */
using System.Collections.Generic;
using ZenmeNia;
using UnityEngine;

namespace Game.AnimatorState
{
    public class RoleSceneAnimationData : ISceneAnimationData
    {
        private const int IDLE_ANIM_DEFAULT_REPEAT_COUNT_MIN = 2;
        private const int IDLE_ANIM_DEFAULT_REPEAT_COUNT_MAX = 5;

        private int _idleAnimRepeatCount;
        private readonly List<CCAnimationData> _idleAnimDatas = new();
        private int _idleAnimRepeatCountMin = IDLE_ANIM_DEFAULT_REPEAT_COUNT_MIN;
        private int _idleAnimRepeatCountMax = IDLE_ANIM_DEFAULT_REPEAT_COUNT_MAX;

        private readonly List<CCAnimationData> _poseAnimDatas = new();

        private readonly Dictionary<DIYAnimID, CCAnimationData> _specialAnimDatas = new();

        public RoleSceneAnimationData()
        {
            ResetIdleAnimRepeatCount();
        }

        public string AnimatorAssetPath { get; set; }

        public void AddIdleAnimData(CCAnimationData animData)
        {
            _idleAnimDatas.Add(animData);
        }

        /// <summary>
        /// Only stores the range. The current countdown keeps its drawn value until it runs out,
        /// and the next redraw uses the new range.
        /// </summary>
        public void SetIdleAnimRepeatCountRange(int min, int max)
        {
            _idleAnimRepeatCountMin = min;
            _idleAnimRepeatCountMax = max;
        }

        private void ResetIdleAnimRepeatCount()
        {
            _idleAnimRepeatCount = Random.Range(_idleAnimRepeatCountMin, _idleAnimRepeatCountMax);
        }

        public void AddPoseAnimData(CCAnimationData animData)
        {
            _poseAnimDatas.Add(animData);
        }

        /// <summary>
        /// The first entry for an id wins; later additions with the same id are ignored.
        /// </summary>
        public void AddSpecialAnimData(DIYAnimID animId, CCAnimationData animData)
        {
            if (_specialAnimDatas.ContainsKey(animId))
            {
                return;
            }

            _specialAnimDatas.Add(animId, animData);
        }

        public CCAnimationData GetSpecialAnimData(DIYAnimID animId)
        {
            return _specialAnimDatas.GetValue(animId);
        }

        /// <summary>
        /// Example with a countdown of 2 and both lists filled: two calls return idle entries and
        /// bring it to 0, and the third call redraws it and returns a pose. With no poses, the
        /// redraw still happens and an idle entry follows. With no idle entries, the countdown
        /// never moves and null comes back while it is above zero.
        /// </summary>
        public CCAnimationData GetNextAnimData()
        {
            if (_idleAnimRepeatCount <= 0)
            {
                ResetIdleAnimRepeatCount();
                if (_poseAnimDatas.Count > 0)
                {
                    int index = Random.Range(0, _poseAnimDatas.Count);
                    return _poseAnimDatas[index];
                }
            }

            if (_idleAnimDatas.Count > 0)
            {
                _idleAnimRepeatCount--;
                int index = Random.Range(0, _idleAnimDatas.Count);
                return _idleAnimDatas[index];
            }

            return null;
        }
    }
}
