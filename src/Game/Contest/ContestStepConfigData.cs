/*
 * Holds fixed step tables for each contest type and looks steps up by type and one-based index.
 * The constructor fills a dictionary with six steps for each of Trapze, Flexibility and Cyrwheel.
 * GetStepData returns the stored object, or null when no step matches. Each new instance builds
 * fresh objects, so steps taken from two instances differ by reference.
 */
using System.Collections.Generic;
namespace Game.Contest
{
    public class ContestStepConfigData
    {
        /// <summary>
        /// Maps each contest type to its steps in index order, so a step's list position is its
        /// index minus one.
        /// </summary>
        private Dictionary<ContestType, List<ContestStepData>> m_ConfigData;

        /// <summary>
        /// Filled only here; nothing adds or removes entries later, so the tables stay fixed for
        /// the instance's lifetime.
        /// </summary>
        public ContestStepConfigData()
        {
            m_ConfigData = new Dictionary<ContestType, List<ContestStepData>>();

           
            // Every entry in all three tables has two ascending keyFrames, both below its
            // totalFrame. Keep the index field matching the list position when adding or
            // reordering steps, because GetStepData looks up by position, not by the index field.
            m_ConfigData.Add(
                ContestType.Trapze, 
                new List<ContestStepData>()
                {
                    new ContestStepData()
                    {
                        // The type field repeats the dictionary key, so a step object still knows
                        // its contest when it is passed around on its own.
                        type = ContestType.Trapze,
                        index = 1,
                        keyFrames = new int[] { 21, 79 },
                        totalFrame = 172,
                    },
                    new ContestStepData()
                    {
                        type = ContestType.Trapze,
                        index = 2,
                        keyFrames = new int[] { 50, 90 },
                        totalFrame = 138,
                    },
                    new ContestStepData()
                    {
                        type = ContestType.Trapze,
                        index = 3,
                        keyFrames = new int[] { 30, 85 },
                        totalFrame = 140,
                    },
                    new ContestStepData()
                    {
                        type = ContestType.Trapze,
                        index = 4,
                        keyFrames = new int[] { 12, 43 },
                        totalFrame = 133,
                    },
                    new ContestStepData()
                    {
                        type = ContestType.Trapze,
                        index = 5,
                        keyFrames = new int[] { 18, 40 },
                        totalFrame = 137,
                    },
                    new ContestStepData()
                    {
                        type = ContestType.Trapze,
                        index = 6,
                        keyFrames = new int[] { 59, 98 },
                        totalFrame = 146,
                    },
                });

            // Flexibility steps 1 and 6 share keyFrames 15 and 45 but differ in totalFrame (120 vs
            // 140).
            m_ConfigData.Add(
                ContestType.Flexibility,
                new List<ContestStepData>()
                {
                    new ContestStepData()
                    {
                        // Index values run 1 to 6 in list order, which is the rule GetStepData
                        // depends on.
                        type = ContestType.Flexibility,
                        index = 1,
                        keyFrames = new int[] { 15, 45 },
                        totalFrame = 120,
                    },
                     new ContestStepData()
                    {
                        type = ContestType.Flexibility,
                        index = 2,
                        keyFrames = new int[] { 20, 80 },
                        totalFrame = 140,
                    },
                      new ContestStepData()
                    {
                        type = ContestType.Flexibility,
                        index = 3,
                        keyFrames = new int[] { 23, 60 },
                        totalFrame = 133,
                    },
                       new ContestStepData()
                    {
                        type = ContestType.Flexibility,
                        index = 4,
                        keyFrames = new int[] { 25, 70 },
                        totalFrame = 140,
                    },
                        new ContestStepData()
                    {
                        type = ContestType.Flexibility,
                        index = 5,
                        keyFrames = new int[] { 25, 60 },
                        totalFrame = 140,
                    },
                         new ContestStepData()
                    {
                        type = ContestType.Flexibility,
                        index = 6,
                        keyFrames = new int[] { 15, 45 },
                        totalFrame = 140,
                    },
                });

            // Cyrwheel steps 1 to 6, with the same layout as the two tables above.
            m_ConfigData.Add(
                ContestType.Cyrwheel,
                new List<ContestStepData>()
                {
                    new ContestStepData()
                    {
                        type = ContestType.Cyrwheel,
                        index = 1,
                        keyFrames = new int[] { 30, 82 },
                        totalFrame = 162,
                    },
                     new ContestStepData()
                    {
                        type = ContestType.Cyrwheel,
                        index = 2,
                        keyFrames = new int[] { 15, 61 },
                        totalFrame = 120,
                    },
                      new ContestStepData()
                    {
                        type = ContestType.Cyrwheel,
                        index = 3,
                        keyFrames = new int[] { 10, 40 },
                        totalFrame = 137,
                    },
                       new ContestStepData()
                    {
                        type = ContestType.Cyrwheel,
                        index = 4,
                        keyFrames = new int[] { 35, 71 },
                        totalFrame = 151,
                    },
                        new ContestStepData()
                    {
                        type = ContestType.Cyrwheel,
                        index = 5,
                        keyFrames = new int[] { 23, 92 },
                        totalFrame = 130,
                    },
                         new ContestStepData()
                    {
                        type = ContestType.Cyrwheel,
                        index = 6,
                        keyFrames = new int[] { 31, 71 },
                        totalFrame = 137,
                    },
                });
        }

        /// <summary>
        /// Returns null for a type with no table, or for an index outside 1..Count, rather than
        /// throwing.
        /// </summary>
        public ContestStepData GetStepData(ContestType type, int index)
        {
            if (!m_ConfigData.ContainsKey(type))
            {
                return null;
            }

            var list = m_ConfigData[type];

            // Example: with six steps, index 6 maps to list[5], while 0 or 7 returns null.
            if (index > list.Count || index <= 0)
            {
                return null;
            }

            // Example: GetStepData(Cyrwheel, 3) returns the entry with keyFrames 10 and 40 and
            // totalFrame 137.
            return list[index - 1];
        }
    }
}
