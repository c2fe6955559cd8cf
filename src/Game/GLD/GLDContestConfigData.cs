/*
 * Plain data holders for contest settings: bonus point rules, per-level competitor star lists,
 * gesture performance ranges and judge thresholds, per-level gesture sets, and shape bonus
 * factors. A small judge result record prints itself for logging. None of these classes holds
 * logic, and each list starts empty, so readers can enumerate them without null checks.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Game.GLD
{
    public class GLDContestBonusConfigData
    {
        public List<GLDBonusPointConfigData> BonusPointConfigDatas = new List<GLDBonusPointConfigData>();
    }

    public class GLDBonusPointConfigData
    {
        public GLDContestBonusType BonusType;
        public int BonusPoints;
        public GLDContestBonusCleanType CleanType;
        /// <summary>
        /// Defaults to true, so an entry that does not set it carries the flag on.
        /// </summary>
        public bool OnlyFlag = true;
    }

    public class GLDContestCompetitorConfigData
    {
        public List<GLDCompetitorLevelConfigData> LevelConfigDatas = new List<GLDCompetitorLevelConfigData>();
    }

    public class GLDCompetitorLevelConfigData
    {
        public int Level;
        public List<int> JudgeStars = new List<int>();
    }

    public class GLDContestGestureConfigData
    {
        public List<GLDGesturePerformanceJudgeConfigData> PerformanceJudgeConfigDatas = new List<GLDGesturePerformanceJudgeConfigData>();
        public List<GLDGesturePerformanceRangeConfigData> PerformanceGroupConfigDatas = new List<GLDGesturePerformanceRangeConfigData>();
        public List<GLDGestureLevelConfigData> LevelConfigDatas = new List<GLDGestureLevelConfigData>();
        public List<GLDGestureShapeConfigData> ShapeConfigDatas = new List<GLDGestureShapeConfigData>();
    }

    public class GLDGesturePerformanceRangeConfigData
    {
        public int RangeMin;
    }

    /// <summary>
    /// Derives from the range type, so each judge entry is a range entry whose RangeMin goes with a
    /// JudgeType.
    /// </summary>
    public class GLDGesturePerformanceJudgeConfigData: GLDGesturePerformanceRangeConfigData
    {
        public GLDGestureJudgeType JudgeType;
    }

    public class GLDGestureLevelConfigData
    {
        /// <summary>
        /// Defaults to 1 rather than 0, so an entry without an explicit level counts as level 1.
        /// </summary>
        public int Level = 1;
        public List<int> PossibleGestures = new List<int>();
        public List<int> PerformanceStars = new List<int>();
    }

    public class GLDGestureShapeConfigData
    {
        public int ShapeId;
        public int BonusFactor;
    }

    public class GLDGestureJudgeData
    {
        public int Performance;
        public GLDGestureJudgeType JudgeType;
        public int Stars;

        public override string ToString()
        {
            // Gives, for example, "Performance: 80, JudgeType: X, Stars: 3" with the enum name
            // written as text.
            return string.Format("Performance: {0}, JudgeType: {1}, Stars: {2}", Performance, JudgeType, Stars);
        }
    }
}
