/*
 * Holds the player's role state that GameRoleModule saves, as plain public fields, together with
 * the defaults it starts from. Init fills those defaults only once, guarded by the inited flag
 * stored with the data. It returns whether it filled them, so the caller knows when to save.
 */
using LitJson;
using TabTale;

namespace Game.Role
{
    public class GameRoleData : IStateData
    {
        public bool inited;
        
        public string roleName;
        public int curRoleIndex;
        public int likes;
        public Game.Makeup.MakeupRoleData makeUpData;
        public Game.Contest.ContestReplayData replayData;
        public Rank.RankData rankData;
        public ContestSaveData contestSaveData;
        public TrophyData trophyData;

        public string GetStateName()
        {
            return "GameRoleData";
        }

        public string ToLogString()
        {
            return string.Format("{0}", GetStateName());
        }

        public IStateData Clone()
        {
            // Clone is a LitJson round trip, so nested data objects are rebuilt rather than shared
            // with this instance.
            var json = JsonMapper.ToJson(this, false);
            var newData = JsonMapper.ToObject<GameRoleData>(json, false);

            return newData;
        }

        public bool Init()
        {
            // Once inited is true in loaded data, this returns false and the defaults never
            // overwrite existing values.
            if (inited)
            {
                return false;
            }
            
            inited = true;
            InitData();
            
            UnityEngine.Debug.LogError("AAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAA \n \n \n \n \n \n \n \nGameRoleData Init\n \n \n \n \n \n \n \n");
            return true;
        }

        private void InitData()
        {
            roleName = "You";
			curRoleIndex = 0;
            likes = 5000;
            makeUpData = Game.Makeup.MakeupRoleData.GetDefaultData();
            
            rankData = new Rank.RankData();
            rankData.Init();
            
            contestSaveData = new ContestSaveData();
            contestSaveData.Init();
            contestSaveData.InitStepList();
            
            replayData = new Game.Contest.ContestReplayData();
            replayData.Init();
            
            trophyData = new TrophyData();
            trophyData.Init();
        }
    }
}
