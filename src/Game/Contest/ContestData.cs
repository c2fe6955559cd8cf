/*
 * Holds the working data for one contest run. This covers the chosen type, the step and effect
 * lists the dance builds up, the screenshot path, and the judge and vote results that the scene
 * manager fills in. Elimination mode can only be switched on.
 */
using System.Collections.Generic;
using Game.GLD;
using UnityEngine;

namespace Game.Contest
{
    public class ContestData
    {
        public ContestType contestType;
        public List<ContestStepData> stepDataList = new List<ContestStepData>();
        public List<ContestEffectData> effectData = new List<ContestEffectData>();
        public string screenShotPath;
        private bool m_EliminationMode;

        public GLDContestShowJudgeResult JudgeResult;
        public GLDContestShowVoteResult VoteResult;


        public ContestData()
        {
        }


        /// <summary>
        /// Only the scene manager's Start calls this, when the saved contest has failed. Nothing
        /// switches it back off.
        /// </summary>
        public void SetEliminationMode()
        {
            m_EliminationMode = true;
        }

        public bool IsEliminationMode
        {
            get { return m_EliminationMode; }
        }


        /// <summary>
        /// Builds a new dictionary from stepDataList on each call. Steps added later show up in the
        /// next call.
        /// </summary>
        public ContestStepDict GetStepDict()
        {
            return new ContestStepDict(stepDataList);
        }


        /// <summary>
        /// Gives the path persistentDataPath/contest/fileName.
        /// </summary>
        public static string GetLoadPath(string fileName)
        {
            string savePath = System.IO.Path.Combine(Application.persistentDataPath, "contest");
            return System.IO.Path.Combine(savePath, fileName);
        }

        public void AddEffectData(int _index, int _effectIndex, float _time)
        {
            effectData.Add(new ContestEffectData()
            { 
                aniIndex = _index,
                effect_index = _effectIndex,
                normalizedTime = _time
            });
        }

    }
}
