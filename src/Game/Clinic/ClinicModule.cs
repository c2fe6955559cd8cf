/*
 * Sets up and tears down the clinic scene. It binds the clinic signals and data, creates a role
 * with a nail root and hair, spawns the chair, role unit and tool unit, and adds the ClinicControl
 * that runs the scene. Each Init step has a Clean counterpart that runs in reverse order. Play
 * shows the tool unit and End hides it.
 */
using ZenmeNia;
using Game.Makeup;
using Game.Map.Styling;
using Game.Role;
using UnityEngine;

namespace Game.Clinic
{
    public class ClinicModule : MapStylingModuleBase {
        [SerializeField]
        private ClinicRoleUnit _roleUnitPrefab;
        [SerializeField]
        private ClinicToolUnit _toolUnitPrefab;
        [SerializeField]
        private GameObject _roleChairGo;

        private TallenorRoleEntity _role;
        private GameObject _roleChair;
        private ClinicRoleUnit _roleUnit;
        private ClinicToolUnit _toolUnit;
        private ClinicControl _control;
        private bool _orignanlMultiTouchEnabled;

        //////////////////////////////////////////////////////////// IMapModule

        ///
        /// Note: we should control the initialization and the cleanup of resources
        /// at such method, so that we could ensure the deterministic memory mamagement.
        ///

        protected override void InitSignals() {
            base.InitSignals();
            this.Bind<ClinicResetAnimSignal>();
            this.Bind<ClinicPlayItemAnimSignal>();
            this.Bind<ClinicPlayWinAnimSignal>();
            this.Bind<ClinicItemDragSignal>();
            this.Bind<ClinicItemCompleteSignal>();
            this.Bind<ClinicTipsSignal>();
            this.Bind<ClinicHandSignal>();
        }

        protected override void CleanSignals() {
            this.Unbind<ClinicResetAnimSignal>();
            this.Unbind<ClinicPlayItemAnimSignal>();
            this.Unbind<ClinicPlayWinAnimSignal>();
            this.Unbind<ClinicItemDragSignal>();
            this.Unbind<ClinicItemCompleteSignal>();
            this.Unbind<ClinicTipsSignal>();
            this.Unbind<ClinicHandSignal>();
            base.CleanSignals();
        }

        protected override void InitDatas() {
            base.InitDatas();
            this.Bind<ClinicData>();
            
            // Config is loaded once here and bound as a value, so every injection receives that
            // same instance.
            ClinicConfigData configData = ClinicConfigData.Load();
            this.BindValue<ClinicConfigData>(configData);
        }

        protected override void CleanDatas() {
            this.Unbind<ClinicConfigData>();
            this.Unbind<ClinicData>();
            base.CleanDatas();
        }

        /// <summary>
        /// Order matters: the role must exist before the role unit takes it, and both units must be
        /// bound before ClinicControl is added, since it injects both.
        /// </summary>
        protected override void InitObjects() {
            base.InitObjects();
            
            InitRole();
            InitUnits();
            InitControl();
        }

        /// <summary>
        /// Cleanup runs in the reverse order of InitObjects, so the control goes before the units
        /// it uses and the role goes last.
        /// </summary>
        protected override void CleanObjects() {
            CleanControl();
            CleanUnits();
            CleanRole();
            base.CleanObjects();
        }

        //////////////////////////////////////////////////////////// dependency

        [Inject]
        public TallenorRoleControl RoleControl { get; set; }

        [Inject]
        public GameGlobalData GlobalData { get; set; }

        [Inject]
        public GameRoleModule RoleModule { get; set; }

        //////////////////////////////////////////////////////////// function

        private void InitRole() {
            // A role that was already created is kept.
            if (_role != null) {
                return;
            }

            var configId = GlobalData.GetRoleConfigID(GameRoleID.Clinic);
            // The role is created through CreateTempRole from the clinic role config, under this
            // module's transform.
            _role = RoleControl.CreateTempRole(configId, "clinic", transform, false);
            var backup = new ShapingRoleData();
            backup.RecoveryCurRoleSet(_role);

            TallenorLoad.Instantiate<Game.Nail.NailRootControl>("nailRoot", _role.transform, TallenorLoad.TransStayOption.Non);
            var makeupControl = new MakeupRoleControl();
            makeupControl.SetRole(_role, RoleModule.MakeUpData);
            // Applies the current makeup data's hair item to this role.
            makeupControl.SetRoleItem(RoleModule.MakeUpData.GetItemData(Game.Makeup.GameMakeupCategory.Hair));
        }

        private void CleanRole() {
            if (_role == null) {
                return;
            }

            // Destroying the role object also destroys the nail root that was instantiated under
            // it.
            Destroy(_role.gameObject);
            _role = null;
        }

        private void InitUnits() {
            _roleChair = TallenorLoad.Instantiate(_roleChairGo, transform, TallenorLoad.TransStayOption.Local);
            
            // Role is set right after instantiation, before the role unit's Start reparents the
            // role and swaps its animator.
            _roleUnit = TallenorLoad.Instantiate<ClinicRoleUnit>(_roleUnitPrefab.gameObject, RolePoint, TallenorLoad.TransStayOption.Non);
            _roleUnit.Role = _role;
            this.BindValue<ClinicRoleUnit>(_roleUnit);
            
            _toolUnit = TallenorLoad.Instantiate<ClinicToolUnit>(_toolUnitPrefab.gameObject, UIPoint.transform, TallenorLoad.TransStayOption.Local);
            this.BindValue<ClinicToolUnit>(_toolUnit);
        }

        private void CleanUnits() {
            if (_roleChair != null) {
                Destroy(_roleChair);
                _roleChair = null;
            }

            if (_roleUnit != null) {
                this.Unbind<ClinicRoleUnit>();
                // The unit is unbound before it is destroyed, so no later injection receives the
                // destroyed unit.
                Destroy(_roleUnit.gameObject);
                _roleUnit = null;
            }

            if (_toolUnit != null) {
                this.Unbind<ClinicToolUnit>();
                Destroy(_toolUnit.gameObject);
                _toolUnit = null;
            }
        }

        private void InitControl() {
            if (_control != null) {
                return;
            }

            _control = TallenorLoad.GetOrAddComponent<ClinicControl>(gameObject);
            this.BindValue<ClinicControl>(_control);

            // Multi-touch stays off while the control exists; the prior setting is saved here and
            // restored in CleanControl.
            _orignanlMultiTouchEnabled = Input.multiTouchEnabled;
            Input.multiTouchEnabled = false;
        }

        private void CleanControl() {
            if (_control == null) {
                return;
            }
            
            Input.multiTouchEnabled = _orignanlMultiTouchEnabled;

            this.Unbind<ClinicControl>();
            Destroy(_control);
            _control = null;
        }

        //////////////////////////////////////////////////////////// IMapStylingModule

        public override void Play(System.Action endAction) {
            // endAction runs right after Show returns.
            _toolUnit.Show();
            
            if (endAction != null) {
                endAction();
            }
        }

        public override void End(bool complete, System.Action endAction) {
            // The end callback is passed to Hide; complete is not used here.
            _toolUnit.Hide(endAction);
        }
    }
}
