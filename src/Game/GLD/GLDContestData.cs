/*
 * Describes the contest settings loaded from JSON: for each contest type, the level it unlocks at
 * and its list of lock entries, plus the numbers used by the vote formula.
 * GLDContestMoveConfigData builds a lookup by ContestType from its list the first time one is
 * asked for.
 */
using System.Collections.Generic;
using ZenmeNia;
using Game.Contest;

namespace Game.GLD
{
    public class GLDContestMoveConfigData
    {
        public int MovesPerShow = 3;
        public int TutorialMoves = 1;
        public List<GLDMoveContestConfigData> ContestConfigDatas = new List<GLDMoveContestConfigData>();
        private Dictionary<ContestType, GLDMoveContestConfigData> _contestConfigDataDic;
        
        private Dictionary<ContestType, GLDMoveContestConfigData> ContestConfigDataDic
        {
            get
            {
                // The dictionary is built once, on first lookup, so entries added to
                // ContestConfigDatas after that are not found.
                return _contestConfigDataDic
                    ?? (_contestConfigDataDic = TallenorData.CreateDictionary(ContestConfigDatas, data => data.ContestType));
            }
        }

        public GLDMoveContestConfigData GetContestConfigDatas(ContestType contestType)
        {
            // An unconfigured contest type gives null; the callers in GLDContestUnit turn that
            // into unlock level 1 or a null lock list.
            return ContestConfigDataDic.GetValue(contestType);
        }
    }

    public class GLDMoveContestConfigData
    {
        public ContestType ContestType = ContestType.Cyrwheel;
        public int UnlockLevel = 1;
        public List<GLDMoveLockConfigData> LockConfigDatas = new List<GLDMoveLockConfigData>();
    }

    public class GLDMoveLockConfigData
    {
        public TallenorLockType LockType;
        public int UnlockLevel = -1;
    }

    public class GLDContestVoteConfigData
    {
        public int BaseVotes;
        public int VotesMultiplier;
        public float VotesLevelIncrease;
        public float MinRandom;
        public float MaxRandom;
    }
}
