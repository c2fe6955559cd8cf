using System.Collections.Generic;
using ZenmeNia;
using Game.Makeup;

namespace Game.Contest
{
	public class ContestReplayItemData
	{
		public ContestType type;

		public int season;

		public int level;

		public string shotPath;

		public int roleIndex;

		public List<ContestStepData> stepDataList;

		public List<string> dressList;

		public MakeupRoleData makeupData;

		public List<ContestEffectData> effectDataList;

		public List<ReplayTalkItemData> talkData;

		/// <summary>
		/// Builds 3 to 9 audience comments; role and talk ids come from generators over 10 and 26
		/// values, shifted to start at 1.
		/// </summary>
		public void SetRandomTalk()
		{
			TallenorRandomIdGenerator tallenorRandomIdGenerator = new TallenorRandomIdGenerator(10);
			TallenorRandomIdGenerator tallenorRandomIdGenerator2 = new TallenorRandomIdGenerator(26);
			int num = CCRandom.Range(3, 10);
			talkData = new List<ReplayTalkItemData>(num);
			for (int i = 0; i < num; i++)
			{
				talkData.Add(new ReplayTalkItemData
				{
					roleIndex = tallenorRandomIdGenerator.RandomId + 1,
					talkIndex = tallenorRandomIdGenerator2.RandomId + 1
				});
			}
		}
	}
}
