/*
 * Describes the clinic scene's configuration as loaded from a JSON resource. It holds asset paths
 * per tool, idle and win clip data, and clip data that can apply to several tool ids.
 * GetItemAnimData looks up clips through a map built from ItemAnimDatas on first use.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using ZenmeNia;
using Game.AnimatorState;

namespace Game.Clinic
{
	public class ClinicConfigData
	{
        private const string CONFIG_ASSET_PATH = "clinic/clinic_config_data";

        public List<ClinicItemAnimData> ItemAnimDatas = new List<ClinicItemAnimData>();
        public List<ClinicItemData> ItemDatas = new List<ClinicItemData>();

        public AnimatorSpecialAnimData IdleAnimData;
        public AnimatorSpecialAnimData WinAnimData;

        private Dictionary<ClinicItemId, ClinicItemAnimData> _itemAnimDataDic;

        public static ClinicConfigData Load()
        {
            return TallenorData.LoadFromJsonResource<ClinicConfigData>(CONFIG_ASSET_PATH);
        }

        private Dictionary<ClinicItemId, ClinicItemAnimData> ItemAnimDataDic
        {
            get
            {
                // Built once on first access; changes made to ItemAnimDatas later are not
                // reflected.
                if (_itemAnimDataDic == null)
                {
                    _itemAnimDataDic = new Dictionary<ClinicItemId, ClinicItemAnimData>();
                    foreach (var itemAnimData in ItemAnimDatas)
                    {
                        foreach (var itemId in itemAnimData.AppliedItemIds)
                        {
                            // When several entries list the same id, the first entry in
                            // ItemAnimDatas wins.
                            if (_itemAnimDataDic.ContainsKey(itemId))
                                continue;
                            _itemAnimDataDic.Add(itemId, itemAnimData);
                        }
                        
                    }
                }

                return _itemAnimDataDic;
            }
        }

        public ClinicItemAnimData GetItemAnimData(ClinicItemId itemId)
        {
            return ItemAnimDataDic.GetValue(itemId);
        }
	}


    [Serializable]
    public class ClinicItemAnimData : AnimatorSpecialAnimData
    {
        /// <summary>
        /// Tool ids that share this clip data.
        /// </summary>
        public List<ClinicItemId> AppliedItemIds = new List<ClinicItemId>();

    }

    /// <summary>
    /// Asset paths for one tool; each path defaults to an empty string.
    /// </summary>
    public class ClinicItemData
    {
        public ClinicItemId ItemId;
        public string ItemAssetPath = string.Empty;
        public string ContentAssetPath = string.Empty;
        public string HeadMaterialAssetPath = string.Empty;
        public string SceneContentAssetPath = string.Empty;

    }
}
