/*
 * Exposes GameRoleData to the rest of the game through properties and writes default data the
 * first time the module starts. Property setters change only the in-memory data and do not call
 * Save themselves, so callers persist changes through SaveState. CurReplayData and ContestGoPhoto
 * are fields of the module itself, outside _data.
 */
using TabTale;

namespace Game.Role
{
    public class GameRoleModule : StateModel<GameRoleData>
    {
        public Game.Contest.ContestReplayItemData CurReplayData = null;
        public bool ContestGoPhoto = false;
        
        public void SaveState()
        {
            Save();
        }

        [PostConstruct]
        public override void Init()
        {
            base.Init();
            // This runs after base.Init. Saving only when GameRoleData.Init reports that it filled
            // defaults writes them once, on the first start.
            if (_data.Init())
            {
                Save();
            }
        }

        public string RoleName
        {
            get { return _data.roleName; }
            set { _data.roleName = value; }
        }
        
        public int CurRoleIndex
        {
            get { return _data.curRoleIndex; }
            set { _data.curRoleIndex = value; }
        }
        
        public int Likes
        {
            get { return _data.likes; }
            set { _data.likes = value; }
        }

        public Game.Makeup.MakeupRoleData MakeUpData
        {
            get { return _data.makeUpData; }
        }
        
        public Game.Contest.ContestReplayData ReplayData
        {
            get { return _data.replayData; }
        }
        
        public Game.Rank.RankData RankData
        {
            get { return _data.rankData; }
        }
        
        public ContestSaveData ContestSaveData
        {
            get { return _data.contestSaveData; }
        }
        
        public TrophyData TrophyData
        {
            get { return _data.trophyData; }
        }
    }
}
