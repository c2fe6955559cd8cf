/*
 * Holds the clinic scene's progress: which of the eight tools are done, which tool objects are
 * registered, which tools earned a star, and the character clip for each tool. Tool views register
 * through AddTreatItems and report through SetClinicItemState. SetClinicItemState keeps
 * completeCount in step with the state map and raises isAllComplete once the count equals the
 * number of registered tools. Clean destroys the registered objects and empties the maps, so id
 * lookups fail until InitClinicData runs again.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using ZenmeNia;

namespace Game.Clinic
{
	public class ClinicData
	{
        // 用来查看当前诊疗工具是否完成
		private Dictionary<ClinicItemId, bool> mItemIsCompleted;
        /// <summary>
        /// Counts the tools now complete: up on a false-to-true transition, down when a state is set
        /// back to false.
        /// </summary>
        private int completeCount;
        /// <summary>
        /// Set only by SetClinicItemState, and nothing here sets it back to false, not even Clean.
        /// </summary>
        public bool isAllComplete;
        /// <summary>
        /// Tools in the order they first reached the complete state; each id appears at most once.
        /// </summary>
        public List<ClinicItemId> userItemList = new List<ClinicItemId>();

        /// <summary>
        /// Scene tool objects by id; only the first object registered for an id is kept.
        /// </summary>
        private Dictionary<ClinicItemId, GameObject> treatItemsDic;

        public CCAnimationData ClinicStandBy = new CCAnimationData("clinic_standby", string.Empty, WrapMode.Once);

        private Dictionary<ClinicItemId, CCAnimationData> ClinicAnimations;

        public CCAnimationData ClinicWin = new CCAnimationData("clinic_win", "voice/player@clinic_win", WrapMode.Once);

        public ClinicData()
		{
			InitClinicData();
            InitAnimmationData();
		}


		/// <summary>
		/// All eight tools start incomplete; isAllComplete needs every tool of the scene counted.
		/// </summary>
		public void InitClinicData()
		{
			mItemIsCompleted = new Dictionary<ClinicItemId, bool>();
			mItemIsCompleted.Add(ClinicItemId.Injector, false);
			mItemIsCompleted.Add(ClinicItemId.Cotton, false);
			mItemIsCompleted.Add(ClinicItemId.IceBag, false);
			mItemIsCompleted.Add(ClinicItemId.Perspective, false);
			mItemIsCompleted.Add(ClinicItemId.Pill, false);
			mItemIsCompleted.Add(ClinicItemId.Spray, false);
			mItemIsCompleted.Add(ClinicItemId.Stethoscope, false);
			mItemIsCompleted.Add(ClinicItemId.Thermometer, false);

			treatItemsDic = new Dictionary<ClinicItemId, GameObject>();
		}

        public bool GetClinicItemState(ClinicItemId itemId)
        {
            // Throws KeyNotFoundException for an id not added in InitClinicData, and for every id
            // after Clean.
            return mItemIsCompleted[itemId];
        }

        public void SetClinicItemState(ClinicItemId itemId, bool state)
        {
			// 检查是否完成所有诊疗工具
			if (!mItemIsCompleted[itemId] && state) {
                completeCount++;
                // The scene's tools register in AddTreatItems, so with 4 of them isAllComplete becomes
                // true on the fourth distinct completion and stays true.
                if (completeCount == treatItemsDic.Count) {
                    isAllComplete = true;
                }
            } else if (mItemIsCompleted[itemId] && !state) {
                completeCount--;
            }
            mItemIsCompleted[itemId] = state;

            // Setting a tool to true again still calls StarScore, which ignores ids already
            // listed.
            if (state)
            {
                StarScore(itemId);
            }
        }

        public void AddTreatItems(ClinicItemId id, GameObject target)
        {
            // A repeated registration is ignored, so the total that isAllComplete is checked
            // against counts distinct ids only.
            if (treatItemsDic.ContainsKey(id))
            {
                return;
            }

            treatItemsDic.Add(id, target);
        }

        public GameObject GetTreatItem(ClinicItemId id)
        {
            if (!treatItemsDic.ContainsKey(id))
            {
                return null;
			}
			return treatItemsDic[id];
        }

        // 评星
        public void StarScore(ClinicItemId key)
        {
            if (userItemList.Contains(key))
            {
                return;
            }
            userItemList.Add(key);
        }

        public void Clean()
        {
            // Only the maps are emptied here; completeCount, isAllComplete and userItemList keep
            // their values.
            mItemIsCompleted.Clear();

            foreach (var item in treatItemsDic.Values)
            {
                if (item != null)
                {
                    // Entries whose object is already destroyed compare equal to null in Unity and
                    // are skipped.
                    GameObject.Destroy(item);
                }
            }

            treatItemsDic.Clear();

			ClinicAnimations.Clear();
        }

        /// <summary>
        /// Perspective gets no entry, so GetItemAnim returns null for it, and Cotton and Spray
        /// share the same spray clip.
        /// </summary>
        private void InitAnimmationData()
        {
            // normal animation 
            ClinicAnimations = new Dictionary<ClinicItemId, CCAnimationData>();

            ClinicAnimations.Add(ClinicItemId.Injector,
                new CCAnimationData("clinic_injection", "voice/player@clinic_injection", WrapMode.Once));

            ClinicAnimations.Add(ClinicItemId.Cotton, new CCAnimationData("clinic_spray", string.Empty, WrapMode.Once));
            ClinicAnimations.Add(ClinicItemId.Spray, new CCAnimationData("clinic_spray", string.Empty, WrapMode.Once));

            ClinicAnimations.Add(ClinicItemId.IceBag, new CCAnimationData("clinic_icebag", "voice/player@clinic_icebag", WrapMode.Once));
            ClinicAnimations.Add(ClinicItemId.Thermometer,
                new CCAnimationData("clinic_thermometer", string.Empty, WrapMode.Once));
            ClinicAnimations.Add(ClinicItemId.Pill, new CCAnimationData("clinic_takemedicine", string.Empty, WrapMode.Once));
            ClinicAnimations.Add(ClinicItemId.Stethoscope, new CCAnimationData("clinic_echometer", string.Empty, WrapMode.Once));
        }

        /// <summary>
        /// Returns null for ids without a clip, and for every id after Clean.
        /// </summary>
        public CCAnimationData GetItemAnim(ClinicItemId id)
        {
            if (!ClinicAnimations.ContainsKey(id))
                return null;

            return ClinicAnimations[id];
        }
	}


}
