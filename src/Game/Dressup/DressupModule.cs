/*
 * Sets up the dressup stage of the styling flow. It binds the dressup signals and the loaded
 * config for injection, creates the role view and the dress panel for the current role, and
 * removes them in reverse order. Play hands control to the FTUE flow when one was created, and
 * that flow starts normal play when it ends; otherwise it shows both views at once.
 */
using UnityEngine;

namespace Game.Dressup
{
	public class DressupModule : Map.Styling.MapStylingModuleBase
	{
		[SerializeField] private DressupRoleUnit _roleUnitPrefab = null;
		[SerializeField] private DressupDressUnit _dressUnitPrefab = null;

		private DressupRoleUnit _roleUnit = null;
		private DressupDressUnit _dressUnit = null;
		private FTUE.FTUEDressupControl _ftueControl = null;
		[SerializeField] private string _ftueControlAssetPath = "ftue/ftue_dressup_control";

		#region INIT
		protected override void InitSignals()
		{
			base.InitSignals();

			Bind<DressupChangeRoleDressSignal>();
			Bind<DressupRoleDressChangedSignal>();
			Bind<DressupDressCategoryChangedSignal>();
			Bind<DressupDressPanelItemShowedSignal>();
		}

		protected override void CleanSignals()
		{
			Unbind<DressupChangeRoleDressSignal>();
			Unbind<DressupRoleDressChangedSignal>();
			Unbind<DressupDressCategoryChangedSignal>();
			Unbind<DressupDressPanelItemShowedSignal>();

			base.CleanSignals();
		}

		protected override void InitDatas()
		{
			base.InitDatas();

			DressupConfigData configData = DressupConfigData.Load();
			// Bound as a value, so every view that injects DressupConfigData gets this one loaded
			// instance.
			BindValue<DressupConfigData>(configData);
		}

		protected override void CleanDatas()
		{
			Unbind<DressupConfigData>();

			base.CleanDatas();
		}

		protected override void InitObjects()
		{
			base.InitObjects();
			InitUnits();
			InitFTUEFlow();
		}

		protected override void CleanObjects()
		{
			CleanFTUEFlow();
			CleanUnits();
			base.CleanObjects();
		}
		#endregion

		#region UNITS
		[Inject] public ZenmeNia.TallenorRoleControl RoleControl { get; set; }

		private void InitUnits()
		{
			_roleUnit = ZenmeNia.TallenorLoad.Instantiate<DressupRoleUnit>(_roleUnitPrefab.gameObject, RolePoint, ZenmeNia.TallenorLoad.TransStayOption.Non);
			// Role and camera point are set right after instantiation, before the unit's Start
			// reads Role to reparent it.
			_roleUnit.Role = RoleControl.CurRole;
			_roleUnit.CameraPoint = CameraPoint;

			_dressUnit = ZenmeNia.TallenorLoad.Instantiate<DressupDressUnit>(_dressUnitPrefab.gameObject, UIPoint.transform, ZenmeNia.TallenorLoad.TransStayOption.Local);
			_dressUnit.Role = RoleControl.CurRole;
		}

		private void CleanUnits()
		{
			if (_roleUnit != null)
			{
				Destroy(_roleUnit.gameObject);
				_roleUnit = null;
			}

			if( _dressUnit != null )
			{
				Destroy(_dressUnit.gameObject);
				_dressUnit = null;
			}
		}
		#endregion

		#region GAME PLAY
		public override void Play(System.Action endAction)
		{
			// FTUE flow takes over the whole gameplay if needed
			if( !ShowFTUEFlow())
			{
				StartGamePlay();
			}

			// endAction runs at once in both branches, without waiting for the FTUE flow or for
			// the views to finish showing.
			if (endAction != null)
			{
				endAction();
			}
		}

        public override void End(bool complete, System.Action endAction)
        {
			HideFTUEFlow();

		    // Only the dress panel is hidden, with endAction running when its hide finishes; the
		    // role view is removed only in CleanUnits.
		    _dressUnit.Hide(endAction);
        }

		private void StartGamePlay()
		{
			_dressUnit.Show();
			_roleUnit.Show();
		}
		#endregion

		#region FTUE FLOW
		[Inject] public GLD.GLDControl GLDControl { get; set; }
		/// <summary>
		/// The FTUE flow applies only while the Dressup step is not marked completed.
		/// </summary>
		private bool IsFTUEInProgress { get { return !GLDControl.FTUEUnit.IsStepCompleted(GLD.GLDFTUEStepId.Dressup); } }

		private void InitFTUEFlow()
		{
			if (!IsFTUEInProgress)
			{
				return;
			}

			// A null result leaves _ftueControl null, so the later FTUE methods return early and
			// Play starts normal play.
			_ftueControl = ZenmeNia.TallenorLoad.Instantiate<FTUE.FTUEDressupControl>(_ftueControlAssetPath, transform, ZenmeNia.TallenorLoad.TransStayOption.Local);
			if (_ftueControl == null)
			{
				return;
			}

			_ftueControl.RolePoint = RolePoint;
			_ftueControl.UIPoint = UIPoint;
			_ftueControl.Role = RoleControl.CurRole;
			_ftueControl.OnFlowEnded = OnFlowEnded;
			_ftueControl.InitFlow();
		}

		private bool ShowFTUEFlow()
		{
			if (_ftueControl == null)
			{
				return false;
			}

			_ftueControl.StartFlow();
			return true;
		}

		private void OnFlowEnded()
		{
			if (_ftueControl == null)
			{
				return;
			}

			StartGamePlay();
		}

		private void HideFTUEFlow()
		{
			if (_ftueControl == null)
			{
				return;
			}

			_ftueControl.HideFlow();
		}

		private void CleanFTUEFlow()
		{
			if (_ftueControl == null)
			{
				return;
			}

			_ftueControl.CleanFlow();
		}
		#endregion
	}
}
