/*
 * Holds the dressup configuration read from a JSON resource: category entries that the dress panel
 * turns into category buttons, and special animations that each list the category ids they apply
 * to. A lookup from category id to animation is built on first use and cached, and the role view
 * uses it when an item is put on.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Game.Dressup
{
	public class DressupConfigData
	{
		public List<DressupCategoryConfigData> CategoryConfigDatas = new List<DressupCategoryConfigData>();
		public List<DressupSpecialAnimData> SpecialAnimDatas = new List<DressupSpecialAnimData>();

		#region LOAD
		private const string CONFIG_ASSET_PATH = "dressup/dressup_config_data";

		public static DressupConfigData Load()
		{
			return ZenmeNia.TallenorData.LoadFromJsonResource<DressupConfigData>(CONFIG_ASSET_PATH);
		}
		#endregion

		#region FOR ANIMATION
		/// <summary>
		/// Filled once on the first read of CategoryAnimDatas and then reused, so changes made to
		/// SpecialAnimDatas after that read do not reach the lookup.
		/// </summary>
		private Dictionary<string, DressupSpecialAnimData> _categoryAnimDatas = null;
		public Dictionary<string, DressupSpecialAnimData> CategoryAnimDatas
		{
			get 
			{
				if(_categoryAnimDatas == null)
				{
					_categoryAnimDatas = new Dictionary<string, DressupSpecialAnimData>();
					foreach(DressupSpecialAnimData data in SpecialAnimDatas)
					{
						foreach(string categoryId in data.AppliedCategories )
						{
							// The first animation in list order keeps a category: A applying to
							// hat and top followed by B applying to top leaves top mapped to A.
							if(_categoryAnimDatas.ContainsKey(categoryId))
							{
								continue;
							}
							_categoryAnimDatas.Add(categoryId, data);
						}
					}
				}

				return _categoryAnimDatas;
			}
		}

		public DressupSpecialAnimData GetCategoryAnimData(string categoryId)
		{
			return ZenmeNia.TallenorDataExtensions.GetValue<string, DressupSpecialAnimData>(CategoryAnimDatas, categoryId);
		}
		#endregion
	}

	[System.Serializable]
	public class DressupCategoryConfigData
	{
		public string Id = string.Empty;
		public string IconAssetPath = string.Empty;
		public string IconSelectedAssetPath = string.Empty;
		public ZenmeNia.TallenorLockType LockType = ZenmeNia.TallenorLockType.Non;
		/// <summary>
		/// When true, the role view tweens the camera rig to SpecificCameraPos for this category
		/// instead of back to the camera's saved start position.
		/// </summary>
		public bool UseSpecificCameraPos = false;
		public Vector3 SpecificCameraPos = Vector3.zero;
	}

	[System.Serializable]
	public class DressupSpecialAnimData : Game.AnimatorState.AnimatorSpecialAnimData
	{
		public List<string> AppliedCategories = new List<string>();
	}
}
