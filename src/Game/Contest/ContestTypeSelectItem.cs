/*
 * A button for one contest type. It builds a level-locked state from the type's unlock level, and
 * when clicked it either runs the lock state's action while locked or passes its type to
 * OnClickAction. It also drives a one-time "newly unlocked" label: InitState decides whether to
 * show it, and PlayRepleaseEffect later shrinks it away with an effect and records it in the
 * contest save data so it won't show again.
 */
using UnityEngine;
using ZenmeNia;

namespace Game.Contest {
    public class ContestTypeSelectItem : TallenorUINormalButton
    {
        [Inject]
        public Game.GLD.GLDControl gldControl { get; set; }
        [Inject]
        public Game.Role.GameRoleModule m_RoleModule { get; set; }
        [Inject]
        public TallenorStoreControl m_StoreConctrl { get; set; }
        [Inject]
        public TallenorDressStateModel dressStateModel { get; set; }

        [SerializeField]
        ContestType m_ContestType;
        public ContestType ContestType {
            get { return m_ContestType; }
        }

        /// <summary>
        /// Set by the owning screen, and while it is null a click on an unlocked item does nothing
        /// beyond the base handling.
        /// </summary>
        public System.Action<ContestType> OnClickAction;
        
        protected override void Start() {
            base.Start();
            InitState();
        }

        ContestTypeSelectState m_State;
        bool m_InLockState;
        void InitState() {
            m_State = GetComponent<ContestTypeSelectState>();
            int level = gldControl.ContestUnit.GetContestUnlockLevel(m_ContestType);
            var state_data = new TallenorLockableItemData() {
                itemId = string.Format("contest_type_{0}", m_ContestType),
                storeProductId = TallenorStoreID.AllMoves,
                lockType = TallenorLockType.Level,
                level = level,
            };
            // The tracking key reuses the item id, e.g. "contest_type_" followed by the type name,
            // and this key is later written as played.
            state_data.flurryKey = state_data.itemId;
            m_State.InitState(state_data, dressStateModel);

            // The label shows only for a type whose unlock level is not 1, that is unlocked now,
            // not yet recorded as played, and whose all-moves product is not purchased. The level
            // label and the release flag are set together.
            if (level != 1 && !m_State.IsLocked && !m_RoleModule.ContestSaveData.IsStepPlayed(state_data.itemId) && !m_StoreConctrl.IsPurchased(TallenorStoreID.AllMoves)) {
                m_State.LevelLabel.gameObject.SetActive(true);
                m_PlayReleaseEnable = true;
            }
        }

        protected override void OnClick() {
            base.OnClick();
            if (m_State.IsLocked) {
                m_State.Work();
                return;
            }
            if (OnClickAction != null)
                OnClickAction(m_ContestType);
        }

        bool m_PlayReleaseEnable;
        public void PlayRepleaseEffect() {
            // Items that InitState did not flag return here, so the screen can call this on any
            // item.
            if (!m_PlayReleaseEnable) {
                return;
            }
            LeanTween.scale(m_State.LevelLabel, Vector3.zero, 0.3f);
            var effect = TallenorLoad.Instantiate("effect_level_replease",m_State.transform,TallenorLoad.TransStayOption.Non);
            effect.transform.position = m_State.LevelLabel.transform.position;
            // Both the string key and the unlock level number are recorded. SeasonPopup checks the
            // level number with IsStepPlayed on its step index to decide whether a step still
            // offers its reward marker.
            m_RoleModule.ContestSaveData.AddPlayedStep(m_State.FlurryKey);
            m_RoleModule.ContestSaveData.AddPlayedStep(m_State.StateData.level);
            TallenorAudio.PlaySound("button_click_09", false);
        }
    }
}
