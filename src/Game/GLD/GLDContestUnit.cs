/*
 * Scores a contest show for the player and for an AI competitor, using five JSON configs loaded at
 * Init. StartShow clears the stored gesture judgments and the bonus flags marked for start.
 * CommitGesturePerformance is then called once per gesture, and GenerateShowJudgeResult averages
 * those judgments into stars and saves the player's stars. GenerateShowVoteResult reads the saved
 * stars and the current bonus counts, so it should run after the judge result. CompleteShow clears
 * the judgments and the bonus flags marked for completion. The judgment list lives in memory only,
 * while bonus counts and last stars live in Owner.StatisticsUnit.
 */
using System.Collections.Generic;
using ZenmeNia;
using Game.Contest;
using UnityEngine;

namespace Game.GLD
{
    public class GLDContestShowJudgeResult
    {
        public int Level;
        public int PlayerStars;
        public List<int> AiStars;

        public override string ToString()
        {
            // Produces for example "{ 2, 3}" for AiStars [2, 3]: the opening "{ " is followed by
            // each value, ", " goes between values, and "}" closes it. A null or empty list gives
            // "{ }".
            string aiResultStr = "{ ";
            if (AiStars != null && AiStars.Count > 0)
            {
                for (int i = 0; i < AiStars.Count; i++)
                {
                    if (i > 0)
                    {
                        aiResultStr += ", ";
                    }
                    aiResultStr += AiStars[i];
                }
            }
            aiResultStr += "}";
            return string.Format("PlayerStars: {0}, AiStars: {1}", PlayerStars, aiResultStr);
        }

        public bool[] GetStarArray()
        {
            // The array has four slots, the same as VOTE_STAR_MAX_COUNT. One slot chosen by the
            // generator is set for each player star.
            bool[] starArray = new bool[4];
            TallenorRandomIdGenerator idGenerator = new TallenorRandomIdGenerator(4);
            for (int i = 0; i < PlayerStars; i++)
            {
                starArray[idGenerator.RandomId] = true;
            }
            return starArray;
        }
    }

    public class GLDContestShowVoteResult
    {
        public int Level;
        public int PlayerVotes;
        public int AiVotes;

        public override string ToString()
        {
            return string.Format("PlayerVotes: {0}, AiVotes: {1}", PlayerVotes, AiVotes);
        }
    }

    public class GLDContestUnit : GLDControlUnitBase
    {
        protected override string StateKey
        {
            get { return "GLDContestUnit"; }
        }

        private GLDContestMoveConfigData _moveConfigData;
        private GLDContestGestureConfigData _gestureConfigData;
        private GLDContestBonusConfigData _bonusConfigData;
        private GLDContestCompetitorConfigData _competitorConfigData;
        /// <summary>
        /// The limit for the extra bonus star. A player already at or above four stars gets no
        /// extra roll.
        /// </summary>
        private const int VOTE_STAR_MAX_COUNT = 4;
        private GLDContestVoteConfigData _voteConfigData;
        private readonly List<GLDGestureJudgeData> _gestureJudgeDatas = new List<GLDGestureJudgeData>();

        /// <summary>
        /// All five configs are reloaded on every Init, whether or not the saved state is new.
        /// </summary>
        protected override void InitConfig()
        {
            InitMoveConfigData();
            InitGestureConfigData();
            InitBonusConfigData();
            InitCompetitorConfigData();
            InitVoteConfigData();
        }

        protected override void InitState()
        {
        }

        #region MOVE

        private void InitMoveConfigData()
        {
            _moveConfigData = TallenorData.LoadFromJsonResource<GLDContestMoveConfigData>(
                "gld/contest_move_config");
        }

        public int GetContestUnlockLevel(ContestType contestType)
        {
            GLDMoveContestConfigData contestMoveConfig = _moveConfigData.GetContestConfigDatas(contestType);
            // A contest type with no config counts as unlocked from level 1.
            return (contestMoveConfig != null) ? contestMoveConfig.UnlockLevel : 1;
        }

        public List<GLDMoveLockConfigData> GetMoveLockConfigDatas(ContestType contestType)
        {
            GLDMoveContestConfigData contestMoveConfig = _moveConfigData.GetContestConfigDatas(contestType);
            return (contestMoveConfig != null) ? contestMoveConfig.LockConfigDatas : null;
        }

        #endregion MOVE

        #region GESTURE

        private void InitGestureConfigData()
        {
            _gestureConfigData = TallenorData.LoadFromJsonResource<GLDContestGestureConfigData>(
                "gld/contest_gesture_config");
        }

        private GLDGestureLevelConfigData GetGestureLevelConfigData(int level)
        {
            // Levels outside the table are clamped onto it. With 3 level entries, level 7 gives
            // index 6, which is clamped to 2 (the last entry), and level 0 gives index 0.
            int index = Mathf.Clamp(level - 1, 0, _gestureConfigData.LevelConfigDatas.Count - 1);
            return _gestureConfigData.LevelConfigDatas[index];
        }

        public List<int> GetPossibleGestures()
        {
            GLDGestureLevelConfigData levelConfigData = GetGestureLevelConfigData(Owner.LevelUnit.CurrLevel);
            return levelConfigData.PossibleGestures;
        }

        public GLDGestureJudgeType CommitGesturePerformance(int performance, int shapeId)
        {
            GLDGestureShapeConfigData shapeConfigData = GetGestureShapeConfigData(shapeId);
            // An unknown shape id adds no bonus. For example, performance 70 with a shape
            // BonusFactor of 10 is stored and judged as 80.
            int bonusPerformance = performance + ((shapeConfigData != null) ?  shapeConfigData.BonusFactor : 0);
            GLDGestureJudgeType resultJudgeType = GetGesturePerformanceJudgeType(bonusPerformance);
            // These per-gesture stars are only kept for logging. The final player stars are worked
            // out again from the average performance in GetPlayerJudgeStars.
            int resultStars = GetGesturePerformanceStars(Owner.LevelUnit.CurrLevel, bonusPerformance);
            GLDGestureJudgeData resultData = new GLDGestureJudgeData()
            {
                Performance = bonusPerformance,
                JudgeType = resultJudgeType,
                Stars = resultStars
            };
            CCDebug.Log("gesture judge : performance " + performance + ", gesture id " + shapeId + ", judge [" + resultData + "]");

            // Judgments pile up until StartShow or CompleteShow clears the list, so a show started
            // without StartShow would mix in the previous show's gestures.
            _gestureJudgeDatas.Add(resultData);
            return resultJudgeType;
        }

        private void ResetGestureJudgeDatas()
        {
            _gestureJudgeDatas.Clear();
        }

        private void RecordGestureLastJudgeResult(GLDContestShowJudgeResult judgeResult)
        {
            // Saved at once so that GeneratePlayerVotes can read these stars later, even after a
            // restart.
            Owner.StatisticsUnit.SetValue(GLDStatisticsValueType.ContestLastStars, judgeResult.PlayerStars);
            Owner.SaveState();
        }

        private int GetGestureLastJudgeStars()
        {
            return Owner.StatisticsUnit.GetValue(GLDStatisticsValueType.ContestLastStars);
        }
        
        /// <summary>
        /// Walks from the top range down and returns the highest index whose RangeMin the
        /// performance reaches. A performance below every RangeMin, or an empty list, yields -1,
        /// which callers treat as no match.
        /// </summary>
        private int GetGesturePerformanceRangeIndex<T>(List<T> configDatas, int performance)
            where T : GLDGesturePerformanceRangeConfigData
        {
            // Assumes RangeMin rises with the index. For example, with RangeMins [0, 50, 80] and
            // performance 65, index 2 fails (65 < 80) and index 1 passes, so the result is 1.
            for (int i = configDatas.Count - 1; i >= 0; i--)
            {
                T rangeConfig = configDatas[i];
                if (performance >= rangeConfig.RangeMin)
                {
                    return i;
                }
            }
            return -1;
        }

        private GLDGestureJudgeType GetGesturePerformanceJudgeType(int performance)
        {
            List<GLDGesturePerformanceJudgeConfigData> judgeConfigDatas = _gestureConfigData.PerformanceJudgeConfigDatas;
            int judgeIndex = GetGesturePerformanceRangeIndex(judgeConfigDatas, performance);
            // No matching range means the judgment is Wrong.
            GLDGestureJudgeType resultType =  (judgeIndex >= 0) ? judgeConfigDatas[judgeIndex].JudgeType : GLDGestureJudgeType.Wrong;
            // Until the contest tutorial step is done, any judgment ranked above Good is lowered
            // to Good. This depends on the enum values being ordered by quality.
            if (resultType > GLDGestureJudgeType.Good && !Owner.FTUEUnit.IsStepCompleted(GLDFTUEStepId.Contest))
            {
                resultType = GLDGestureJudgeType.Good;
            }
            return resultType;
        }

        private int GetGesturePerformanceStars(int level, int performance)
        {
            // The performance group index picks a column in the level's PerformanceStars.
            // Performance below every group gives 0 stars.
            int index = GetGesturePerformanceRangeIndex(_gestureConfigData.PerformanceGroupConfigDatas, performance);
            if (index < 0)
            {
                return 0;
            }
            GLDGestureLevelConfigData levelConfigData = GetGestureLevelConfigData(level);
            // Protects against a level row shorter than the group list. For example, group index 4
            // with 3 star entries uses entry 2.
            index = Mathf.Clamp(index, 0, levelConfigData.PerformanceStars.Count - 1);
            return levelConfigData.PerformanceStars[index];
        }

        private GLDGestureShapeConfigData GetGestureShapeConfigData(int gestureId)
        {
            // Shape ids start at 1. An id of 0 or less, or one past the list, gives null, which
            // the caller treats as no bonus.
            if (gestureId < 1 || gestureId > _gestureConfigData.ShapeConfigDatas.Count)
            {
                return null;
            }
            return _gestureConfigData.ShapeConfigDatas[gestureId - 1];
        }

        private int GetPlayerJudgeStars(int level)
        {
            // A show with no committed gestures scores 0 stars before any bonus roll.
            if (_gestureJudgeDatas.Count <= 0)
            {
                return 0;
            }

            CCDebug.Log("result - player star: performance judge data: ------- ");
            int performance = 0;
            foreach (GLDGestureJudgeData judgeData in _gestureJudgeDatas)
            {
                performance += judgeData.Performance;
                CCDebug.Log(judgeData.ToString());
            }
            // Integer division drops the fraction. For example, 70, 85 and 90 sum to 245, and 245
            // / 3 gives 81.
            performance /= _gestureJudgeDatas.Count;
            int stars = GetGesturePerformanceStars(level, performance);
            CCDebug.Log("result - player star: level" + level + ", average performance " + performance + ", star " + stars);

            return stars;
        }

        private int GeneratePlayerJudgeStars(int level)
        {
            CCDebug.Log("JUDGE RESULT - player: ----------- level " + level);
            int stars = GetPlayerJudgeStars(level);
            CCDebug.Log("JUDGE RESULT - player: stars " + stars);

            int bonusPoints = GetTotalBonusPoints();
            // Each bonus point adds 10 percent to the chance of one extra star. For example, 3
            // points win when the roll (0 to 99) is below 30, and 10 or more points always win.
            if (stars < GLDContestUnit.VOTE_STAR_MAX_COUNT)
            {
                int randomValue = UnityEngine.Random.Range(0, 100);
                CCDebug.Log("JUDGE RESULT - player: additional star chance " + randomValue + ", bonus points " + bonusPoints);
                if (randomValue < bonusPoints * 10)
                {
                    stars++;
                    CCDebug.Log("JUDGE RESULT - player: additional star gained !");
                }
            }
            return stars;
        }
        
        #endregion GESTURE

        #region BONUS

        private void InitBonusConfigData()
        {
            _bonusConfigData = TallenorData.LoadFromJsonResource<GLDContestBonusConfigData>(
                "gld/contest_bonus_config");
        }

        public void ReachBonusFlag(GLDContestBonusType bonusType)
        {
            CCDebug.Log("ReachBonusFlag : " + bonusType);
            // The bonus type is converted to a statistics count type, so the numeric values of the
            // two enums must line up. Each call adds one.
            Owner.StatisticsUnit.IncreaseCount((GLDStatisticsCountType)bonusType);
        }

        /// <summary>
        /// cleanType is a bit mask. Every bonus entry whose CleanType shares any bit with it is
        /// reset, and the resets are saved together between SaveMultiStateBegin and
        /// SaveMultiStateEnd.
        /// </summary>
        private void CleanBonusFlags(GLDContestBonusCleanType cleanType)
        {
            Owner.SaveMultiStateBegin();
            foreach (GLDBonusPointConfigData pointConfigData in _bonusConfigData.BonusPointConfigDatas)
            {
                if ((pointConfigData.CleanType & cleanType) == 0)
                {
                    continue;
                }
                CCDebug.Log("clean flag: " + pointConfigData.BonusType + ", count " + pointConfigData.BonusPoints);
                Owner.StatisticsUnit.CleanCount((GLDStatisticsCountType)pointConfigData.BonusType);
            }
            Owner.SaveMultiStateEnd();
        }

        private int GetTotalBonusPoints()
        {
            int totalPoints = 0;
            CCDebug.Log("bonus points: ------- ");
            foreach (GLDBonusPointConfigData pointConfigData in _bonusConfigData.BonusPointConfigDatas)
            {
                int count = Owner.StatisticsUnit.GetCount((GLDStatisticsCountType)pointConfigData.BonusType);
                if (count <= 0)
                {
                    continue;
                }
                // OnlyFlag entries score once however many times they were reached. For example,
                // BonusPoints 2 with count 3 gives 2 points with OnlyFlag and 6 without it.
                int sum = pointConfigData.OnlyFlag ? 1 : count;
                int points = pointConfigData.BonusPoints * sum;
                CCDebug.Log(pointConfigData.BonusType + ": count " + count + ", point " + points);
                totalPoints += points;
            }
            return totalPoints;
        }

        #endregion BONUS

        #region COMPETITOR

        private void InitCompetitorConfigData()
        {
            _competitorConfigData = TallenorData.LoadFromJsonResource<GLDContestCompetitorConfigData>(
                "gld/contest_competitor_config");
        }

        private GLDCompetitorLevelConfigData GetCompetitorLevelConfigData(int level)
        {
            // Uses the same clamping as the gesture level table, so levels past the last row reuse
            // the last row.
            int index = Mathf.Clamp(level - 1, 0, _competitorConfigData.LevelConfigDatas.Count - 1);
            return _competitorConfigData.LevelConfigDatas[index];
        }
        
        private List<int> GenerateCompetitorJudgeStars(int level)
        {
            GLDCompetitorLevelConfigData competitorLevelConfigData = GetCompetitorLevelConfigData(level);
            // Returns the config's own list, not a copy, so changes to the result's AiStars change
            // the loaded config.
            return competitorLevelConfigData.JudgeStars;
        }

        #endregion COMPETITOR

        #region VOTE

        private void InitVoteConfigData()
        {
            _voteConfigData = TallenorData.LoadFromJsonResource<GLDContestVoteConfigData>(
                "gld/contest_like_config");
        }

        public int GeneratePlayerVotes(int level)
        {
            // Uses the stars saved by the latest GenerateShowJudgeResult and the bonus counts that
            // are set now, so it should run before CompleteShow clears bonus flags.
            int bonusPoints = GetTotalBonusPoints();
            int lastPerformanceStars = GetGestureLastJudgeStars();
            int votes = GenerateVotes(level, bonusPoints, lastPerformanceStars);
            
            CCDebug.Log("VOTE RESULT - player: ----------- level " + level + ", votes " + votes);
            return votes;
        }

        private int GenerateCompetitorVotes(int level, bool firstImpeachTrial)
        {
            // The competitor's bonus grows by one every five levels, and the first impeach trial
            // gives 5 fewer points. For example, level 12 gives 2 + 4 = 6, or 2 - 1 = 1 on a first
            // trial. Level 3 on a first trial gives -1.
            int bonusPoints = level / 5 + (firstImpeachTrial ? -1 : 4);
            int lastPerformanceStars = 1;
            int votes = GenerateVotes(level, bonusPoints, lastPerformanceStars);
            
            CCDebug.Log("VOTE RESULT - ai: ----------- level " + level + ", firstImpeachTrial " + firstImpeachTrial +
                ", votes " + votes);
            return votes;
        }

        private int GenerateVotes(int level, int bonusPoints, int lastPerformanceStars)
        {
            // Votes = round((BaseVotes + VotesMultiplier * (bonus + stars)) * random * (1 +
            // VotesLevelIncrease * level)). For example, Base 100, Multiplier 10, bonus 6 and
            // stars 1 give 170. Increase 0.1 at level 12 gives a factor of 2.2, so a random factor
            // of 1.0 yields 374.
            int bonusVotes = _voteConfigData.VotesMultiplier * (bonusPoints + lastPerformanceStars);
            float levelFactor = 1 + _voteConfigData.VotesLevelIncrease * level;
            float randomFactor = UnityEngine.Random.Range(_voteConfigData.MinRandom, _voteConfigData.MaxRandom);
            CCDebug.Log("VOTE RESULT - ai: bonus points " + bonusPoints + ", lastPerformanceStars " + lastPerformanceStars +
                " random factor " + randomFactor + ", level votes " + levelFactor);
            return Mathf.RoundToInt((_voteConfigData.BaseVotes + bonusVotes) * randomFactor * levelFactor);
        }

        #endregion VOTE
        
        public GLDContestShowJudgeResult GenerateShowJudgeResult()
        {
            // The level is read once and used for both player and AI stars, so the two results
            // always match in level.
            GLDContestShowJudgeResult result = new GLDContestShowJudgeResult() { Level = Owner.LevelUnit.CurrLevel };
            result.PlayerStars = GeneratePlayerJudgeStars(result.Level);
            result.AiStars = GenerateCompetitorJudgeStars(result.Level);
            CCDebug.Log("JUDGE RESULT: " + result);
            // Saves the player's stars for later vote generation. Nothing else in the result is
            // kept.
            RecordGestureLastJudgeResult(result);
            return result;
        }

        public GLDContestShowVoteResult GenerateShowVoteResult(bool firstImpeachTrial)
        {
            // Unlike the judge result, this result is not written to saved state.
            GLDContestShowVoteResult result = new GLDContestShowVoteResult() { Level = Owner.LevelUnit.CurrLevel };
            result.PlayerVotes = GeneratePlayerVotes(result.Level);
            result.AiVotes = GenerateCompetitorVotes(result.Level, firstImpeachTrial);
            CCDebug.Log("VOTE RESULT: " + result);
            return result;
        }

        public void StartShow()
        {
            ResetGestureJudgeDatas();
            // Only bonus flags marked OnStart are reset. Flags marked only OnComplete stay from
            // earlier shows.
            CleanBonusFlags(GLDContestBonusCleanType.OnStart);
        }

        public void CompleteShow()
        {
            // Clearing flags, completing the tutorial step and raising the count are saved as one
            // batch.
            Owner.SaveMultiStateBegin();
            ResetGestureJudgeDatas();
            CleanBonusFlags(GLDContestBonusCleanType.OnComplete);
            if (!Owner.FTUEUnit.IsStepCompleted(GLDFTUEStepId.Contest))
            {
                Owner.FTUEUnit.CompleteStep(GLDFTUEStepId.Contest);
            }
            // GLDLifeCycleUnit reads this count when deciding whether to show the special offer.
            Owner.StatisticsUnit.IncreaseCount(GLDStatisticsCountType.CompleteShow);
            Owner.SaveMultiStateEnd();
        }
    }
}
