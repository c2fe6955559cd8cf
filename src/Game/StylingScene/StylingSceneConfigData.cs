using System.Collections.Generic;
using Game.GLD;
using ZenmeNia;

namespace Game.StylingScene
{
    /// <summary>
    /// The styling scenes: for each, the styling type of its station and the prefab of the station's
    /// module; a scene with no module prefab runs with no station.
    /// </summary>
    public class StylingSceneConfigData
    {
        public List<StylingSceneItemConfigData> SceneConfigDatas = new List<StylingSceneItemConfigData>();

        private const string CONFIG_ASSET_PATH = "styling/styling_scene_config";

        public static StylingSceneConfigData Load()
        {
            return TallenorData.LoadFromJsonResource<StylingSceneConfigData>(CONFIG_ASSET_PATH);
        }

        /// <summary>The entry of the scene; null when the scene has none.</summary>
        public StylingSceneItemConfigData GetSceneConfigData(TallenorSceneID sceneId)
        {
            return SceneConfigDatas.Find(data => data.SceneId == sceneId);
        }
    }

    public class StylingSceneItemConfigData
    {
        public TallenorSceneID SceneId = TallenorSceneID.None;
        public GLDStylingType StylingType = GLDStylingType.None;
        public string ModuleAssetPath = string.Empty;
    }
}
