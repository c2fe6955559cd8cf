/*
 * Holds the list of saved contest replays. Init must run before AddContestReplayData, which skips
 * null entries.
 */
using System.Collections.Generic;
using Game.Makeup;

namespace Game.Contest
{
	public class ContestReplayData
	{
		public List<ContestReplayItemData> replayData;

		public void Init()
		{
			replayData = new List<ContestReplayItemData>();
		}

		public void AddContestReplayData(ContestReplayItemData itemData)
		{
			if (itemData != null)
			{
				replayData.Add(itemData);
			}
		}
	}
}
