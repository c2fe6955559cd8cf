/*
 * Describes one recorded contest run: its type, season and level, screenshot path, role
 * appearance, ordered animation steps, timed effects and viewer talk lines. SetRandomTalk fills
 * talkData with new random entries.
 */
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

		public void SetRandomTalk()
		{
			TallenorRandomIdGenerator roleIdGenerator = new TallenorRandomIdGenerator(10);
			TallenorRandomIdGenerator talkIdGenerator = new TallenorRandomIdGenerator(26);
			// Replaces any existing talk list. The entry count comes from CCRandom.Range(3, 10),
			// and each entry gets role and talk indices of generator output plus 1.
			int talkCount = CCRandom.Range(3, 10);
			talkData = new List<ReplayTalkItemData>(talkCount);
			for (int i = 0; i < talkCount; i++)
			{
				talkData.Add(new ReplayTalkItemData
				{
					roleIndex = roleIdGenerator.RandomId + 1,
					talkIndex = talkIdGenerator.RandomId + 1
				});
			}
		}
	}
}
