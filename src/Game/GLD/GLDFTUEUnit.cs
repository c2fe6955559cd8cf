/*
 * Tracks tutorial steps as completion flags in the statistics unit, with a skip flag that makes
 * every step count as completed. It keeps the global FirstTimeFlowOver record in line with those
 * flags after each skip change or step completion. Step ids are converted straight to statistics
 * flag types, so their numeric values must match. Styling types reach a step only through a small
 * lookup table.
 */
using System.Collections.Generic;
using ZenmeNia;

namespace Game.GLD
{
    public class GLDFTUEUnit : GLDControlUnitBase
    {
        protected override string StateKey
        {
            get { return "GLDFTUEUnit"; }
        }

        private TallenorGlobalRecordModel _globalRecordModel;
        private Dictionary<GLDStylingType, GLDFTUEStepId> _stylingStepIds;

        protected override void InitConfig()
        {
            InitStylingStepConfig();
        }

        protected override void InitState()
        {
        }

        private TallenorGlobalRecordModel GlobalRecordModel
        {
            get
            {
                // Fetched from TallenorRoot on first use and cached after that.
                return _globalRecordModel ?? (_globalRecordModel =
                    TallenorRoot.GetInstance<TallenorGlobalRecordModel>());
            }
        }

        public bool IsSkiped
        {
            get { return Owner.StatisticsUnit.IsFlagCompleted(GLDStatisticsFlagType.Skip); }
            set 
            {
                if (value)
                {
                    Owner.StatisticsUnit.CompleteFlag(GLDStatisticsFlagType.Skip);
                }
                else
                {
                    Owner.StatisticsUnit.CleanFlag(GLDStatisticsFlagType.Skip);
                }
                // Re-syncs the global record after every change, whether skipping was turned on or
                // off.
                UpdateGlobalOverState();
            }
        }

        /// <summary>
        /// FirstTimeFlowOver follows "skipped or every tutorial flag done". It is set when that
        /// becomes true and cleared when it becomes false.
        /// </summary>
        private void UpdateGlobalOverState()
        {
            bool allStepsCompleted = Owner.StatisticsUnit.IsFlagCompleted(
                GLDStatisticsFlagType.Intro | GLDStatisticsFlagType.Dressup | GLDStatisticsFlagType.Contest | GLDStatisticsFlagType.RoleSeelct | GLDStatisticsFlagType.Photo);
            // The record is only written when its value disagrees with the current state, so no
            // write happens when nothing changed.
            if (GlobalRecordModel.FirstTimeFlowOver)
            {
                if (!IsSkiped && !allStepsCompleted)
                {
                    GlobalRecordModel.FirstTimeFlowOver = false;
                }
            }
            else
            {
                if (IsSkiped || allStepsCompleted)
                {
                    GlobalRecordModel.FirstTimeFlowOver = true;
                }
            }
        }
        
        public bool IsStepCompleted(GLDFTUEStepId stepId)
        {
            // While skipped, every step reports completed no matter which flags are actually set.
            return IsSkiped || Owner.StatisticsUnit.IsFlagCompleted((GLDStatisticsFlagType)stepId);
        }

        public bool IsAllStepCompleted
        {
            get { return IsStepCompleted(GLDFTUEStepId.All); }
        }

        public void CompleteStep(GLDFTUEStepId stepId)
        {
            Owner.StatisticsUnit.CompleteFlag((GLDStatisticsFlagType)stepId);
            Owner.SaveState();
            UpdateGlobalOverState();
        }

        public GLDFTUEStepId AllStepState
        {
            // Converts the statistics flag state for the five tutorial steps back into a step id
            // bit mask.
            get { return (GLDFTUEStepId)Owner.StatisticsUnit.GetFlagState(GLDStatisticsFlagType.Intro | GLDStatisticsFlagType.Dressup | GLDStatisticsFlagType.Contest | GLDStatisticsFlagType.RoleSeelct | GLDStatisticsFlagType.Photo); }
        }

        private void InitStylingStepConfig()
        {
            // Only Dressup is mapped to a tutorial step.
            _stylingStepIds = new Dictionary<GLDStylingType, GLDFTUEStepId>()
            {
                {GLDStylingType.Dressup, GLDFTUEStepId.Dressup}
            };
        }

        public bool IsStylingStepCompleted(GLDStylingType stylingType)
        {
            // A styling type with no mapped step counts as already completed, and
            // CompleteStylingStep does nothing for it.
            if (_stylingStepIds == null || !_stylingStepIds.ContainsKey(stylingType))
            {
                return true;
            }
            return IsStepCompleted(_stylingStepIds[stylingType]);
        }

        public void CompleteStylingStep(GLDStylingType stylingType)
        {
            if (_stylingStepIds == null || !_stylingStepIds.ContainsKey(stylingType))
            {
                return;
            }
            CompleteStep(_stylingStepIds[stylingType]);
        }
    }
}
