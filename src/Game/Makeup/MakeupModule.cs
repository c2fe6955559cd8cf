/*
 * Ties the makeup panel and role unit into the map styling flow. Init binds the two makeup signals
 * and instantiates the panel under UIPoint and the role unit under RolePoint, and cleanup destroys
 * both and unbinds the signals. Play starts the panel's slide-in and End its slide-out, passing
 * the end action through.
 */
using UnityEngine;
using ZenmeNia;
using System;
using Game.StylingProgress;
using Game.Misc;
using Game.GLD;
using Game.Map.Styling;
using Game.StylingScene;

namespace Game.Makeup
{
    public class MakeupModule : MapStylingModuleBase
    {
		#region
        [SerializeField]
		private GameMakeupPopupView _makeupPopupPopupPrefab;
        [SerializeField]
        private MakeupRoleUnit _makeupRoleUnitPrefab;

		private GameMakeupPopupView _makeupPopupPopupView;
        private MakeupRoleUnit _makeupRoleUnit;
        private SelectStagePopup _selectStagePopup;
        #endregion

        [Inject]
        public  TallenorRoleControl RoleControl{ get; set;}

		/// <summary>
		/// The signals are bound here so the panel and buttons can receive them by injection.
		/// </summary>
		protected override void InitSignals () {
			base.InitSignals ();
			this.Bind<MakeupCategoryClickSignal>();
			this.Bind<MakeupItemClickSignal>();
		}

		protected override void CleanSignals () {
			base.CleanSignals ();
			this.Unbind<MakeupCategoryClickSignal>();
			this.Unbind<MakeupItemClickSignal>();
        }

		protected override void InitObjects() {
			base.InitObjects();
			InitMakeupObjects();
        }

		/// <summary>
		/// Makeup objects are destroyed before the base cleanup, the reverse of InitObjects.
		/// </summary>
		protected override void CleanObjects() {
            CleanMakeupObjects ();
			base.CleanObjects();
        }

        #region Turn off
		private void InitMakeupObjects() {
			_makeupPopupPopupView = TallenorLoad.Instantiate<GameMakeupPopupView>(this._makeupPopupPopupPrefab.gameObject, this.UIPoint, TallenorLoad.TransStayOption.Non);
			_makeupRoleUnit = TallenorLoad.Instantiate<MakeupRoleUnit>(this._makeupRoleUnitPrefab.gameObject, this.RolePoint, TallenorLoad.TransStayOption.Non);
            // The role unit gets the role current now and a reference back to this module.
            _makeupRoleUnit.CurRole = this.RoleControl.CurRole;
            _makeupRoleUnit.makeupModule = this;
        }

		private void CleanMakeupObjects() {
			if (_makeupPopupPopupView != null)
			{
                GameObject.Destroy (this._makeupPopupPopupView.gameObject);
				_makeupPopupPopupView = null;
			}
			if (_makeupRoleUnit != null)
			{
                GameObject.Destroy (this._makeupRoleUnit.gameObject);
				_makeupRoleUnit = null;
			}
		}

		#endregion

		/// <summary>
		/// endAction runs right away, without waiting for the slide-in or for Init.
		/// </summary>
		public override void Play(Action endAction) {
			_makeupPopupPopupView.Show ();

			if (null != endAction) {
                endAction ();
            }
        }

		/// <summary>
		/// endAction runs only after the slide-out completes.
		/// </summary>
		public override void End(bool complete, Action endAction) {
            this._makeupPopupPopupView.Hide (endAction);
        }
    }
}
