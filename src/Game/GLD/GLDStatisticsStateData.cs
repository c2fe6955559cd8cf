/*
 * Holds per-game statistics of four kinds: counters keyed by count type, a bit-flag set, plain
 * integer values keyed by value type, and per-type sets of distinct string ids whose size is the
 * count. Each keyed kind keeps a public list plus a private dictionary that is built lazily from
 * that list on first use. After the dictionary exists, every new entry is added to both, so the
 * list and the lookups stay in step. Readers return 0 for a type with no entry. Clean operations
 * reset an entry in place rather than removing it.
 */
using System;
using System.Collections.Generic;
using ZenmeNia;
using LitJson;

namespace Game.GLD
{
    public class GLDStatisticsStateData
    {
        public List<GLDStatisticsCountData> CountDatas = new List<GLDStatisticsCountData>();
        public GLDStatisticsFlagType FlagTypes;
        public List<GLDStatisticsValueData> ValueDatas = new List<GLDStatisticsValueData>();
        public List<GLDStatisticsDifferenceCountData> DifferenceCountDatas = new List<GLDStatisticsDifferenceCountData>();

        #region Count
        /// <summary>
        /// Cache built from CountDatas the first time CountDataDic is read; if CountDatas is
        /// replaced after that, the cache still holds the old entries.
        /// </summary>
        private Dictionary<GLDStatisticsCountType, GLDStatisticsCountData> _countDataDic;
        private Dictionary<GLDStatisticsCountType, GLDStatisticsCountData> CountDataDic
        {
            get
            {
                return _countDataDic ?? (_countDataDic = TallenorData.CreateDictionary(CountDatas, x => x.ValueType));
            }
        }

        /// <summary>
        /// Bumps an existing counter, or creates one at 1 and registers it in both the list and the
        /// cache, so the first call for a type yields a count of 1.
        /// </summary>
        public void IncreaseCount(GLDStatisticsCountType countType)
        {
            if (CountDataDic.ContainsKey(countType))
            {
                CountDataDic[countType].Value++;
            }
            else
            {
                var data = new GLDStatisticsCountData { ValueType = countType, Value = 1 };
                CountDatas.Add(data);
                CountDataDic.Add(countType, data);
            }
        }

        /// <summary>
        /// A missing type reads as 0 instead of failing, so callers need not create a counter
        /// before querying it.
        /// </summary>
        public int GetCount(GLDStatisticsCountType countType)
        {
            var statisticsData = CountDataDic.GetValue(countType);
            return statisticsData != null ? statisticsData.Value : 0;
        }

        /// <summary>
        /// Sets an existing counter back to 0 but keeps its entry; an unknown type stays absent,
        /// which GetCount also reports as 0.
        /// </summary>
        public void CleanCount(GLDStatisticsCountType countType)
        {
            if (!CountDataDic.ContainsKey(countType))
            {
                return;
            }
            CountDataDic[countType].Value = 0;
        }
        #endregion

        #region Flag
        /// <summary>
        /// Sets every bit of flagType and returns true, unless all of them were already set. A
        /// partly set combination counts as not completed, so it gets its missing bits. Passing 0
        /// always counts as completed and returns false.
        /// </summary>
        public bool CompleteFlag(GLDStatisticsFlagType flagType)
        {
            if (IsFlagCompleted(flagType))
            {
                return false;
            }
            
            FlagTypes |= flagType;
            return true;
        }

        /// <summary>
        /// Clears all bits of flagType if any of them is set; returns false only when none was set.
        /// </summary>
        public bool CleanFlag(GLDStatisticsFlagType flagType)
        {
            if (!IsFlagTouched(flagType))
            {
                return false;
            }
            
            FlagTypes &= ~flagType;
            return true;
        }

        public bool IsFlagCompleted(GLDStatisticsFlagType flagType)
        {
            return (FlagTypes & flagType) == flagType;
        }
        
        public bool IsFlagTouched(GLDStatisticsFlagType flagType)
        {
            return (FlagTypes & flagType) != 0;
        }
        
        /// <summary>
        /// Returns only the part of flagType already set: with FlagTypes = A and flagType = A|B
        /// this gives A, while IsFlagCompleted is false and IsFlagTouched is true.
        /// </summary>
        public GLDStatisticsFlagType GetFlagState(GLDStatisticsFlagType flagType)
        {
            return FlagTypes & flagType;
        }
        #endregion


        #region Value
        private Dictionary<GLDStatisticsValueType, GLDStatisticsValueData> _valueDataDic;
        private Dictionary<GLDStatisticsValueType, GLDStatisticsValueData> ValueDataDic
        {
            get
            {
                return _valueDataDic ?? (_valueDataDic = TallenorData.CreateDictionary(ValueDatas, x => x.ValueType));
            }
        }

        /// <summary>
        /// Returns true when it stored a new entry or changed an existing one, and false when the
        /// value was already equal, which lets GLDStatisticsUnit skip saving.
        /// </summary>
        public bool SetValue(GLDStatisticsValueType valueType, int value)
        {
            if (ValueDataDic.ContainsKey(valueType))
            {
                // The ContainsKey call above went through ValueDataDic and so built the cache;
                // that is what makes the direct use of _valueDataDic here non-null.
                var isDifferent = value != _valueDataDic[valueType].Value;
                if (!isDifferent)
                {
                    return false;
                }
                
                _valueDataDic[valueType].Value = value;
            }
            else
            {
                var data = new GLDStatisticsValueData{ ValueType = valueType, Value = value};
                ValueDatas.Add(data);
                ValueDataDic.Add(valueType, data);
            }
            
            return true;
        }

        /// <summary>
        /// An unset value type reads as 0, the same as a value explicitly set to 0.
        /// </summary>
        public int GetValue(GLDStatisticsValueType valueType)
        {
            var data = ValueDataDic.GetValue(valueType);
            return data != null ? data.Value : 0;
        }
        #endregion

        #region DifferenceCount
        private Dictionary<GLDStatisticsDifferenceCountType, GLDStatisticsDifferenceCountData> _differenceCountDataDic;
        private Dictionary<GLDStatisticsDifferenceCountType, GLDStatisticsDifferenceCountData> DifferenceCountDataDic
        {
            get
            {
                return _differenceCountDataDic ?? (_differenceCountDataDic = TallenorData.CreateDictionary(DifferenceCountDatas, x => x.CountType));
            }
        }

        /// <summary>
        /// Adds differenceId to the type's id set, creating the entry on first use; an id already
        /// recorded for that type leaves the count unchanged.
        /// </summary>
        public void IncreaseDifferenceCount(GLDStatisticsDifferenceCountType countType, string differenceId)
        {
            if (DifferenceCountDataDic.ContainsKey(countType))
            {
                DifferenceCountDataDic[countType].AddDifferenceId(differenceId);
            }
            else
            {
                var data = new GLDStatisticsDifferenceCountData { CountType = countType };
                data.AddDifferenceId(differenceId);
                DifferenceCountDatas.Add(data);
                DifferenceCountDataDic.Add(countType, data);
            }
        }

        public int GetDifferenceCount(GLDStatisticsDifferenceCountType countType)
        {
            var statisticsData = DifferenceCountDataDic.GetValue(countType);
            return statisticsData != null ? statisticsData.DifferenceCount : 0;
        }

        /// <summary>
        /// Empties the type's ids but keeps the entry, so ids recorded before can be counted again
        /// afterwards.
        /// </summary>
        public void CleanDifferenceCount(GLDStatisticsDifferenceCountType countType)
        {
            if (!DifferenceCountDataDic.ContainsKey(countType))
            {
                return;
            }
            DifferenceCountDataDic[countType].Clear();
        }
        #endregion
    }

    /// <summary>
    /// 游戏数据：游戏统计
    /// </summary>
    public class GLDStatisticsBaseData<T>
    {
        /// <summary>
        /// Key used when the owning list is turned into a dictionary; Value holds the count or the
        /// stored number.
        /// </summary>
        public T ValueType;
        public int Value;
    }

    /// <summary>
    /// 统计数据类型
    /// </summary>
    public class GLDStatisticsCountData : GLDStatisticsBaseData<GLDStatisticsCountType>
    {

    }

    public class GLDStatisticsValueData : GLDStatisticsBaseData<GLDStatisticsValueType>
    {

    }

    /// <summary>
    /// Counts distinct string ids: DifferenceIds keeps them in insertion order, and a HashSet built
    /// lazily from that list rejects repeats.
    /// </summary>
    public class GLDStatisticsDifferenceCountData
    {
        public GLDStatisticsDifferenceCountType CountType;
        public List<string> DifferenceIds = new List<string>();
        private HashSet<String> _differenceIdSet;
        
        private HashSet<string> DifferenceIdSet
        {
            get { return _differenceIdSet ?? (_differenceIdSet = new HashSet<string>(DifferenceIds)); }
        }

        /// <summary>
        /// HashSet.Add returns false for an id already present, so the list only grows by new ids;
        /// for example, adding "a", "b", "a" leaves a count of 2.
        /// </summary>
        public void AddDifferenceId(string differenceId)
        {
            if (!DifferenceIdSet.Add(differenceId))
            {
                return;
            }
            
            DifferenceIds.Add(differenceId);
        }

        /// <summary>
        /// Derived from the list length and marked JsonIgnore, so LitJson does not write it out
        /// beside DifferenceIds.
        /// </summary>
        [JsonIgnore]
        public int DifferenceCount => DifferenceIds.Count;

        /// <summary>
        /// Clears both collections; reading DifferenceIdSet here first builds it if needed, from
        /// the list that has just been emptied.
        /// </summary>
        public void Clear()
        {
            DifferenceIds.Clear();
            DifferenceIdSet.Clear();
        }
    }
}
