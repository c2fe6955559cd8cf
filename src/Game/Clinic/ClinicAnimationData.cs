/*
 * Picks the next idle clip for the clinic character. While poses are enabled it mixes one pose
 * clip with two plain standby clips. With poses off it returns only standby clips. A pose pick
 * never repeats the pose picked just before it.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using ZenmeNia;

namespace Game.Clinic
{
	public class ClinicAnimationData : ISceneAnimationData
	{

		private List<CCAnimationData> m_basicData;
		private List<CCAnimationData> m_PoseData;
		private int random_count;
		private int oldIndex = -1;
		private bool m_PoseEnable = true;

		public ClinicAnimationData()
		{
			m_basicData = new List<CCAnimationData>(){
				new CCAnimationData("clinic_standby", string.Empty, WrapMode.Once),
			};
			m_PoseData = new List<CCAnimationData>(){
				new CCAnimationData("clinic_standby02", "voice/player@clinic_standby02", WrapMode.Once),
				new CCAnimationData("clinic_smile", string.Empty, WrapMode.Once),
			};
		}

		public CCAnimationData GetNextAnimData()
		{
			if (!m_PoseEnable)
			{
				int basicIndex = UnityEngine.Random.Range(0, m_basicData.Count);
				return m_basicData[basicIndex];
			}

			// random_count starts at 0, so the first call returns a pose, and the calls after it
			// run standby, standby, pose, and so on.
			if (random_count <= 0)
			{
				random_count = 2;
				int index = getRandomIndex();
				return m_PoseData[index];
			}
			else
			{
				random_count--;
				int basicIndex = UnityEngine.Random.Range(0, m_basicData.Count);
				return m_basicData[basicIndex];
			}

		}

		private int getRandomIndex()
		{
			// With the two poses built in the constructor the picks strictly alternate: after
			// index 0 the next pose must be 1, and after 1 it must be 0.
			int index = UnityEngine.Random.Range(0, m_PoseData.Count);
			if (index != oldIndex)
			{
				oldIndex = index;
				return index;
			}
			return getRandomIndex();
		}

		public void SetPoseEnable(bool enable)
		{
			m_PoseEnable = enable;
		}

	}
}
