/*
 * Debug scene picker: it fills a dropdown with every scene id from the start module's scene config
 * table except the excluded ones, and enters the chosen scene when the selection changes. Option 0
 * is a "None" entry, so option i maps to available scene i - 1.
 */
using ZenmeNia;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
    /// <summary>
    /// 切换场景
    /// 用一个下拉菜单
    /// 直接用CocoMainController.EnterScene进入场景
    /// </summary>
    /// <remarks>
    /// <para> 1. 新增需要在Inspector->指定下拉菜单列表中手工新增，方便调试</para>
    /// </remarks>
    public class SimpleSceneSwitcher : MonoBehaviour
    {
        /// <summary>
        /// 下拉菜单
        /// </summary>
        [SerializeField]
        private Dropdown _dropdown;

        /// <summary>
        /// 有效关卡列表
        /// </summary>
        private List<TallenorSceneID> _availableSceneIds;

        /// <summary>
        /// 需要排除的场景
        /// 目前需要在这里增加不能进入场景的枚举
        /// </summary>
        [SerializeField]
        private TallenorSceneID[] _excludedSceneIds = { TallenorSceneID.CoverPage, TallenorSceneID.Map };

        private void Start()
        {
            InitSceneList();
        }

        /// <summary>
        /// 初始化场景列表
        /// </summary>
        private void InitSceneList()
        {
            // Falls back to a Dropdown on this object or its children; without one the switcher
            // does nothing.
            if (_dropdown == null)
            {
                _dropdown = GetComponentInChildren<Dropdown>();
            }
            if (_dropdown == null)
            {
                return;
            }

            // Inspector edits to the excluded list take effect here, and scenes keep the config
            // dictionary's enumeration order.
            var excludedSceneIds = new HashSet<TallenorSceneID>(_excludedSceneIds);
            var sceneModuleDataMap = TallenorMainController.Instance.StartModule.SceneConfigDataDic;
            _availableSceneIds = new List<TallenorSceneID>(sceneModuleDataMap.Count);
            foreach (var pair in sceneModuleDataMap)
            {
                if (!excludedSceneIds.Contains(pair.Key))
                {
                    _availableSceneIds.Add(pair.Key);
                }
            }

            // With no enterable scene the dropdown keeps its existing options and gets no
            // listener.
            if (_availableSceneIds.Count <= 0)
            {
                return;
            }

            var options = new List<string>(_availableSceneIds.Count);

            //添加一个空选项不然动态添加是添加一个空选项的
            options.Add("None");

            foreach (var sceneId in _availableSceneIds)
            {
                options.Add(sceneId.ToString());
            }

            _dropdown.ClearOptions();
            _dropdown.AddOptions(options);

            _dropdown.onValueChanged.AddListener((index) =>
            {
                // Selecting "None" at index 0 does nothing; index 2 enters _availableSceneIds[1],
                // the second listed scene.
                if (index > 0 && index <= _availableSceneIds.Count)
                {
                    TallenorMainController.EnterScene(_availableSceneIds[index - 1]);
                }
            });
        }
    }
}
