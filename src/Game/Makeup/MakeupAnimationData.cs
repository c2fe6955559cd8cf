/*
 * Chooses which face animation to play next. A counter inserts standby clips between randomly
 * picked pose clips, and a switch can lock playback to standby. The counter starts at 1, so the
 * first call returns standby and the second returns a random pose. After each pose the counter
 * resets to 2, which gives two standbys before the next pose. Callers can reset the counter, or
 * turn the switch off to keep standby until it is turned on again.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Game.Makeup
{
    public class MakeupAnimationData : ISceneAnimationData
    {
        /// <summary>
        /// Number of standby clips still to return before the next random pose.
        /// </summary>
        private int PlaysNum = 1;// 表情动画前的播放数

        private CCAnimationData m_StandbyData;
        private List<CCAnimationData> m_PoseData;
        private List<CCAnimationData> m_nailPoseData;
        private bool m_SwitchDisabled;

        public MakeupAnimationData()
        {
            m_StandbyData = new CCAnimationData("girl_face_standby", string.Empty, WrapMode.Once);
            m_PoseData = new List<CCAnimationData>
            {
                new CCAnimationData("girl_face_happylook", "voice/player@face_happylook", WrapMode.Once),
                new CCAnimationData("girl_face_hi", "voice/player@face_hi", WrapMode.Once),
                new CCAnimationData("girl_face_look", "voice/player@face_look", WrapMode.Once),
                new CCAnimationData("girl_face_no", "voice/player@face_no", WrapMode.Once),
                new CCAnimationData("girl_face_nod", "voice/player@face_nod", WrapMode.Once),
                new CCAnimationData("girl_face_see", "voice/player@face_look", WrapMode.Once),
                new CCAnimationData("girl_face_sing", "voice/player@face_sing", WrapMode.Once)
            };

            // Nail clips that GetNextAnimData never returns.
            m_nailPoseData=new List<CCAnimationData>
            {
                new CCAnimationData("nail_standby", string.Empty, WrapMode.Once),
                new CCAnimationData("nail_handup", string.Empty, WrapMode.Once),
                new CCAnimationData("nail_handdown", string.Empty, WrapMode.Once)
            };
        }

        public CCAnimationData GetNextAnimData()
        {
            // When the switch is off, standby comes back every time without touching the counter,
            // so the standby count picks up where it left off once the switch is on again.
            if (this.m_SwitchDisabled)
            {
                return this.m_StandbyData;
            }
            if (PlaysNum > 0)
            {
                PlaysNum--;
                return this.m_StandbyData;
            }
            if (PlaysNum <= 0)
            {
                PlaysNum = 2;
                // The int overload of Random.Range excludes its maximum, so any of the seven poses
                // can be picked.
                return this.m_PoseData[Random.Range(0, this.m_PoseData.Count)];
            }

            return this.m_StandbyData;
        }

        /// <summary>
        /// Resets the count to 2, so the next two calls return standby before a pose is chosen
        /// again.
        /// </summary>
        public void HavePlayedPoseData()
        {
            PlaysNum = 2;
        }
        public void SetEnableSwitch(bool OnOff)
        {
            this.m_SwitchDisabled = !OnOff;
        }
    }
}
