/*
 * Fills the level and season labels from GLDControl's display level data, at Start and whenever
 * MapAvatarRefreshLevelBarSignal fires.
 */
using ZenmeNia.Localization;
using Game.GLD;
using Game.Map.Avatar;
using UnityEngine;
using UnityEngine.UI;

namespace Game.Map.Styling
{
    public class MapAvatarLevelBar : TabTale.GameView
    {
        [SerializeField] private Text _levelText;
        [SerializeField] private Text _seasonText;

        [Inject]
        public MapAvatarRefreshLevelBarSignal AvatarRefreshLevelBarSignal { get; set; }
        
        [Inject]
        public GLDControl GLDControl { get; set; }
        
        protected override void Start()
        {
            base.Start();

            UpdateLevel();
        }

        protected override void AddListeners()
        {
            base.AddListeners();

            AvatarRefreshLevelBarSignal.AddListener(OnAvatarRefreshLevelBar);
        }

        protected override void RemoveListeners()
        {
            AvatarRefreshLevelBarSignal.RemoveListener(OnAvatarRefreshLevelBar);
            
            base.RemoveListeners();
        }

#region Events
        void OnAvatarRefreshLevelBar()
        { 
            UpdateLevel();
        }
#endregion

        void UpdateLevel()
        {
            var levelData = GLDControl.LevelUnit.DisplayLevelData;

            // The level gets an E prefix, so level 12 is shown as E12.
            _levelText.text = string.Format("E{0}", levelData.Level);
            // The localized txt_avatar_season string serves as the format pattern, and the season
            // number fills its {0} placeholder.
            _seasonText.text = string.Format(TallenorLocalization.Get("txt_avatar_season"), levelData.Season);
        }
    }
}
