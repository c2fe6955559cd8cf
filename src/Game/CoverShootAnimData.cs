/*
 * Supplies the next character animation for the cover shoot, alternating pose clips with a standby
 * clip according to the current shoot type read from GameGlobalData. A counter decides when a
 * standby is due, and a shared index cycles the three pose clips.
 */
using System.Collections.Generic;
using UnityEngine;
using ZenmeNia;
namespace Game
{
    public class CoverShootAnimData : ISceneAnimationData
    {
        private GameGlobalData _globalData;
        private List<CCAnimationData> _standbyData;
        private List<CCAnimationData> m_JudgesData; 
        private List<CCAnimationData> m_FansData;
        private CCAnimationData _fansTypeStandbyData;



        /// <summary>
        /// Counts poses since the last standby; once it reaches 1, the next call returns a standby
        /// and resets it.
        /// </summary>
        private int _counter;
        /// <summary>
        /// Starts at -1 so the first GetNextIndex call returns 0; Fans and Judges share this index.
        /// </summary>
        private int _returnIndex = -1;

        public CoverShootAnimData()
        {
            _standbyData = new List<CCAnimationData>
            {
                new CCAnimationData("photo_standby", string.Empty,  WrapMode.Once)
            };
            _fansTypeStandbyData = new CCAnimationData("contest_selfie_standby", string.Empty, WrapMode.Once);
            m_JudgesData = new List<CCAnimationData>
            {
                new CCAnimationData("photo_pose001", string.Empty,  WrapMode.Once),
                new CCAnimationData("photo_pose002", string.Empty,  WrapMode.Once),
                new CCAnimationData("photo_pose003", string.Empty,  WrapMode.Once)
            };
            m_FansData = new List<CCAnimationData>
            {
                new CCAnimationData("contest_selfie_01", string.Empty,  WrapMode.Once),
                new CCAnimationData("contest_selfie_02", string.Empty,  WrapMode.Once),
                new CCAnimationData("contest_selfie_03", string.Empty,  WrapMode.Once)
            };
        }


        public CCAnimationData GetNextAnimData()
        {

            GetGlobalData();

            CoverShootType shootType = _globalData.CurShootType;
            // Fans plays selfie 01, 02, 03, then its own standby, then repeats; Judges plays one
            // pose and then standby each time, for example pose001, standby, pose002, standby.
            if (_counter < 1)
            {
                switch (shootType)
                {
                    case CoverShootType.Fans:
                        int findex = GetNextIndex();
                        if (findex >= 2)
                        {
                            _counter++;
                        }
                        return m_FansData[findex];
                    case CoverShootType.Training:
                        // Training falls through to the null return while the counter is 0.
                        break;
                    case CoverShootType.Judges:
                        _counter++;
                        int index = GetNextIndex();
                        return m_JudgesData[index];
                }
            }
            else
            {
                _counter = 0;
                if (shootType == CoverShootType.Fans)  //在fans 类型下 使用 fans 自己的站立动画 
                {
                    return _fansTypeStandbyData;
                }
                return _standbyData[0];
            }
            return null;
        }

        void GetGlobalData()
        {

            if (_globalData == null)
            {
                _globalData = TallenorRoot.GetInstance<GameGlobalData>();

                Debug.LogError("------cocoroot.getInstance<globaldata>");
            }
        }

        private int GetNextIndex()
        {
            // Cycles 0, 1, 2, 0: once 2 has been returned, the next call resets to 0.
            if (_returnIndex >= 2)
            {
                _returnIndex = 0;
                return 0;
            }

            _returnIndex++;

            return _returnIndex;
        }
    }

}
