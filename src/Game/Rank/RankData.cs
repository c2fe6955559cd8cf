using System.Collections.Generic;

namespace Game.Rank
{
    /// <summary>
    /// The season's rank, saved in GameRoleData. The player starts below every rival and passes
    /// one rival with each won show, so the last show of a season is a duel with the top rival.
    /// </summary>
    public class RankData
    {
        /// <summary>Rival indexes still ranked above the player, nearest first.</summary>
        public List<int> rankList;

        /// <summary>The rivals of the next show: the nearest three of rankList, nearest first.</summary>
        public List<int> competitorList;

        /// <summary>Card slots of a 2, 3 and 4 card show, lowest slot first.</summary>
        public List<int> role02;
        public List<int> role03;
        public List<int> role04;

        /// <summary>
        /// Starts a season's rank: every rival of RankConfigData above the player.
        /// </summary>
        public void Init()
        {
            rankList = new List<int>();
            for (int i = 1; i <= RankConfigData.PlayersName.Length; i++)
            {
                rankList.Add(i);
            }
            role02 = new List<int> { 1, 2 };
            role03 = new List<int> { 0, 1, 2 };
            role04 = new List<int> { 0, 1, 2, 3 };
            UpdateCompetitorList();
        }

        /// <summary>
        /// The rival lost a show the player won, so the player passes it in the rank.
        /// </summary>
        public void SetFailed(int index)
        {
            rankList.Remove(index);
        }

        public void UpdateCompetitorList()
        {
            competitorList = rankList.GetRange(0, System.Math.Min(3, rankList.Count));
        }

        /// <summary>How many rivals the player has passed this season.</summary>
        public int GetTopCount()
        {
            return RankConfigData.PlayersName.Length - rankList.Count;
        }
    }
}
