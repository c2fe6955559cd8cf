/*
 * Coordinates styling progress through signals. The init signal stores the styling type and sets
 * up a step unit with that type's step config. The add-step signal asks the unit for stars from
 * the normal or RV star config. When the step unit completes, or a reach signal arrives, the type
 * is marked complete in the StylingUnit and a final star flies into the final unit. When the final
 * unit reports its update, the completed signal is dispatched with the current type. The clean
 * signal clears both units.
 */
using UnityEngine;
using UnityEngine.UI;
using TabTale;
using Game.Common;
using ZenmeNia;
using Game.GLD;

namespace Game.StylingProgress
{
	public class StylingProgressControl : GameView
	{
		[Inject] public StylingProgressInitSignal ProgressInitSignal { get; set; }
		[Inject] public StylingProgressAddStepSignal ProgressAddStepSignal { get; set; }
		[Inject] public StylingProgresssCompletedSignal ProgresssCompletedSignal { get; set; }
		[Inject] public StylingProgresssCleanSignal ProgresssCleanSignal { get; set; }
		[Inject] public StylingProgresssReachSignal ProgresssReachSignal { get; set; }
		[Inject] public GLDControl GLDControl { get; set; }

		[SerializeField] private RectTransform 				_stepUnitParent;
		[SerializeField] private RectTransform 				_stepStarPoint;
		
		[SerializeField] private StylingFinalUnit 			_finalUnit;

		[SerializeField] private string						_stepUnitAssetPath = "styling/styling_step_unit";
		
		private GLDStylingType 								_currStylingType;

		private StylingStepUnit 							_stepUnit;
		private GLDStylingStepConfigData					_stepConfigData;

		protected override void Start()
		{
			base.Start();

			// The final bar is set up once at Start from the current final star count and maximum.
			FinalInit();
		}

        protected override void AddListeners()
        {
			base.AddListeners();

			ProgressInitSignal.AddListener(OnProgressInit);
			ProgressAddStepSignal.AddListener(OnProgressAddStep);
			ProgresssCleanSignal.AddListener(OnProgresssClean);
			ProgresssReachSignal.AddListener(OnProgresssReach);
        }

        protected override void RemoveListeners()
        {
			ProgressInitSignal.RemoveListener(OnProgressInit);
			ProgressAddStepSignal.RemoveListener(OnProgressAddStep);
			ProgresssCleanSignal.RemoveListener(OnProgresssClean);
			ProgresssReachSignal.RemoveListener(OnProgresssReach);

            base.RemoveListeners();
        }

        private void OnProgressInit(GLDStylingType stylingType)
		{
			_currStylingType = stylingType;
			
			StepInit();
		}

		private void OnProgressAddStep(bool useRV)
		{
			// This reads _stepConfigData without a null check, so it relies on OnProgressInit
			// having found a config first.
			StepGenerateStars(useRV ? _stepConfigData.RVStarConfigData : _stepConfigData.StarConfigData);
		}

		private void CompleteProgress()
		{
			ProgresssCompletedSignal.Dispatch(_currStylingType);
		}

		private void OnProgresssClean()
		{
			StepClean();
			FinalClean();
		}

		private void OnProgresssReach(GLDStylingType stylingType, Vector3 starPos)
		{
			ReachProgresss(stylingType, starPos);
		}

		private void ReachProgresss(GLDStylingType stylingType, Vector3 starPos)
		{
			GLDControl.StylingUnit.CompleteProgress(stylingType);

			// The stored type is replaced, so the later completed signal reports this type.
			_currStylingType = stylingType;

			FinalGenerateStar(starPos);
		}
		
		#region Step

		private void StepInit()
		{
			_stepConfigData = GLDControl.StylingUnit.GetStepConfigData(_currStylingType);

			// With no config for the type, the previous step unit is left untouched.
			if (_stepConfigData == null)
			{
				return;
			}

			if (_stepUnit == null)
			{
				if (_stepUnitParent == null)
				{
					// Falls back to this object's own transform when no parent is assigned.
					_stepUnitParent = this.transform as RectTransform;
				}

				// The step unit is loaded once from _stepUnitAssetPath and reused by later inits.
				_stepUnit = TallenorLoad.Instantiate<StylingStepUnit>(_stepUnitAssetPath, _stepUnitParent, TallenorLoad.TransStayOption.Local);
			}

			if (_stepUnit == null)
			{
				return;
			}
			
			_stepUnit.StarPoint = _stepStarPoint;
			_stepUnit.Init(_stepConfigData.FullProgress);
			_stepUnit.OnCompleted = OnStepCompleted;
		}
		
		private void StepClean()
		{
			if (_stepUnit == null)
			{
				return;
			}

			// Detaches the completion callback, so the unit no longer reaches this control until
			// StepInit assigns it again.
			_stepUnit.OnCompleted = null;
			_stepUnit.Clean();
		}

		private void StepGenerateStars(GLDStylingStepStarConfigData starConfigData)
		{
			if (_stepUnit == null)
			{
				return;
			}

			// Passes how many stars to spawn and the total progress those stars add.
			_stepUnit.GenerateStars(starConfigData.StarCount, starConfigData.TotalProgress);
		}

		private void OnStepCompleted()
		{
			if (_stepUnit == null)
			{
				return;
			}

			// The final star starts from the step unit's bar icon position, so it appears to leave
			// the completed step bar.
			ReachProgresss(_currStylingType, _stepUnit.BarIconPos);
		}

		#endregion

		#region Final

		private void FinalInit()
		{
			_finalUnit.Init(GLDControl.StylingUnit.FinalStarMaxCount, GLDControl.StylingUnit.FinalStarCount);
			_finalUnit.OnUpdated = OnFinalUpdated;
		}

		private void FinalClean()
		{
			_finalUnit.Clean();
		}

		private void FinalGenerateStar(Vector3 pos)
		{
			_finalUnit.ShowStar(pos);
		}

		private void OnFinalUpdated()
		{
			CompleteProgress();
		}

		#endregion
	}
}
