/*
 * Holds a fixed table of NPC sounds, keyed by main animator name and built once in the
 * constructor. Each entry maps style indices to pose sounds, keeps a separate idle map, and holds
 * a list of invitation sounds from which one is drawn at random per playback.
 */
using System.Collections.Generic;
using ZenmeNia;

namespace Game.Map.Entrance
{
    public class MapEntranceNPCAudioConfigData
    {
        private Dictionary<string, MapEntranceNPCAudioData> _npcAudioDatas;

        public MapEntranceNPCAudioConfigData()
        {
            _npcAudioDatas = new Dictionary<string, MapEntranceNPCAudioData>();

            var data = new MapEntranceNPCAudioData();
            data.SetPoseAudioDatas(
                new Dictionary<int, string>
                {
                    {0, "contest/npc_dustylist_pose"}
                }
            );
            data.SetInvitationAudioData("contest/npc_dustylist_pose");
            _npcAudioDatas.Add("dustylist", data);

            // floormanager gets no pose map, so its pose lookups search the empty default
            // dictionary. Each of its invitations picks one of three sounds.
            data = new MapEntranceNPCAudioData();
            data.SetInvitationAudioData("contest/npc_floormanager_01", "contest/npc_floormanager_02", "contest/npc_floormanager_03");
            _npcAudioDatas.Add("floormanager", data);

            data = new MapEntranceNPCAudioData();
            data.SetPoseAudioDatas(
                new Dictionary<int, string>
                {
                    {0, "contest/tap_mu_01"},
                    {1, "contest/tap_mu_02"},
                    {2, "contest/tap_mu_03"}
                }
            );
            data.SetInvitationAudioData("contest/tap_mu_01");
            _npcAudioDatas.Add("muartist", data);

            // photo has a sound only for pose style 2; styles 0 and 1 find no entry.
            data = new MapEntranceNPCAudioData();
            data.SetPoseAudioDatas(
                new Dictionary<int, string>
                {
                    {2, "contest/tap_mu_01"}
                }
            );
            data.SetInvitationAudioData("contest/tap_mu_01");
            _npcAudioDatas.Add("photo", data);
        }

        public MapEntranceNPCAudioData GetAudioData(string npcAnimatorName)
        {
            return _npcAudioDatas.GetValue(npcAnimatorName);
        }
    }

    public class MapEntranceNPCAudioData
    {
        /// <summary>
        /// No entry in the constructor sets an idle map, so for every NPC here non-pose switches
        /// search this empty dictionary.
        /// </summary>
        private Dictionary<int, string> _idleAudioDatas = new Dictionary<int, string>();
        private Dictionary<int, string> _poseAudioDatas = new Dictionary<int, string>();
        public void SetIdleAudioDatas(Dictionary<int, string> audioDatas)
        {
            _idleAudioDatas = audioDatas;
        }

        public void SetPoseAudioDatas(Dictionary<int, string> audioDatas)
        {
            _poseAudioDatas = audioDatas;
        }

        /// <summary>
        /// Example: muartist with style 1 and pose true reads _poseAudioDatas and returns
        /// contest/tap_mu_02.
        /// </summary>
        public string GetAudioName(int style, bool pose)
        {
            var audioDatas = pose ? _poseAudioDatas : _idleAudioDatas;
            return audioDatas.GetValue(style);
        }

        private string[] _invitationAudioNames;
        /// <summary>
        /// params lets callers pass one or several names. The array is kept as given, and
        /// TallenorData.GetRandomItem draws one element on each GetInvitationAudioName call.
        /// </summary>
        public void SetInvitationAudioData(params string[] audioNames)
        {
            _invitationAudioNames = audioNames;
        }

        public string GetInvitationAudioName()
        {
            return TallenorData.GetRandomItem(_invitationAudioNames);
        }
    }
}
