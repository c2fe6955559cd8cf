/*
 * Registers sound-effect IDs with their resource paths and builds a table of background-music
 * paths per scene, from which a track is picked by scene. InitAudioDatas has to run before
 * GetSceneBgMusicID, because only that call creates the music table.
 */
using System.Collections.Generic;
using UnityEngine;
using ZenmeNia;

namespace Game
{
    public class GameAudioData : TallenorAudioBaseData
    {
        private Dictionary<TallenorSceneID, string[]> m_SceneBgMusics;

        public GameAudioData()
        {

        }
        public override void InitAudioDatas()
        {
            AddAudioData(TallenorAudioID.Button_Click_01, "button_click_01");
            AddAudioData(TallenorAudioID.Button_Click_02, "button_click_02");
            AddAudioData(TallenorAudioID.Button_Click_18, "button_click_18");

            AddAudioData(TallenorAudioID.Contest_Tap_Type, "contest/tap_category");

            AddAudioData(TallenorAudioID.Contest_Tap_Step, "contest/choose_steps_tap");
            //音樂
            InitSceneBgMusics();

        }

        private void InitSceneBgMusics()
        {
            // CoverPage and Map share one track, and the None entry also serves as the fallback
            // list for scenes not listed here.
            m_SceneBgMusics = new Dictionary<TallenorSceneID, string[]>()
            {
                { TallenorSceneID.None, new[] { "bgm/tallenor_acrobat_activities_music" } },
                { TallenorSceneID.CoverPage, new[] { "bgm/tallenor_acrobat_map_music" } },
                { TallenorSceneID.Map, new[] { "bgm/tallenor_acrobat_map_music" } }
            };
        }

        public string GetSceneBgMusicID(TallenorSceneID sceneId)
        {
            // If the lookup yields null for a scene, the None list is used, so any scene other
            // than CoverPage or Map gets the activities track.
            string[] list = m_SceneBgMusics.GetValue(sceneId) ?? m_SceneBgMusics.GetValue(TallenorSceneID.None);
            return list.GetRandomItem();
        }
    }
}
