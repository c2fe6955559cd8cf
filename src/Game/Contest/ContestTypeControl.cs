/*
 * The screen where the player picks a contest type loads from a prefab and points each child
 * select item at SelectContestType. It then plays a staggered reveal of four animated entries and
 * puts the current role into the admission standby animation. The first pick stores the type in
 * ContestData, starts the show, dispatches the SelectType step and destroys the screen. The reveal
 * indexes m_TypeAnimation 0 to 3, so the array needs at least four entries.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using ZenmeNia;
using TabTale;

namespace Game.Contest
{
    public class ContestTypeControl : TabTale.GameView
    {
        [Inject]
        public ContestData contestData { get; set; }
        [Inject]
        public TallenorRoleControl roleControl { get; set; }
        [Inject]
        public Game.GLD.GLDControl m_GLDConrol { get; set; }
        [SerializeField]
        Text m_TextTittle;
        [SerializeField]
        ContestTypeAnimation[] m_TypeAnimation;

        public static ContestTypeControl Create(Transform parent)
        {
            return TallenorLoad.Instantiate<ContestTypeControl>("contest_selecttype",parent,TallenorLoad.TransStayOption.Non);
        }

        /// <summary>
        /// Destroy takes effect only at the end of the frame, so this flag stops a second click in
        /// the meantime from starting the show twice.
        /// </summary>
        bool selected;
        protected override void Start()
        {
            base.Start();
            InitTypeButton();

            StartCoroutine(Show());

            // The controller is swapped only when it is missing or its name lacks the admission
            // name, so one already in place keeps its running state.
            RuntimeAnimatorController controller = roleControl.CurRole.Animation.animator.runtimeAnimatorController;
            if (controller == null || !controller.name.Contains("animator_admission_player"))
            {
                roleControl.CurRole.Animation.SetAnimatorController("animator_admission_player");
                roleControl.CurRole.Animation.animator.Play("admission_standby");
            }
        }

        /// <summary>
        /// Timeline: entry 0 appears at 0 s, entry 1 at 0.7, entry 2 at 0.85 and entry 3 at 1.0.
        /// The guide hand comes at 1.15 and the release effects at 1.35.
        /// </summary>
        IEnumerator Show() {

            foreach (var item in m_TypeAnimation) {
                item.Init();
            }
            TallenorAudio.PlaySound("contest/judge_popup_01", false);
            m_TypeAnimation[0].Show();
            yield return new WaitForSeconds(0.7f);
            TallenorAudio.PlaySound("contest/category_popup", false);
            m_TypeAnimation[1].Show();
            yield return new WaitForSeconds(0.15f);
            TallenorAudio.PlaySound("contest/category_popup", false);
            m_TypeAnimation[2].Show();
            yield return new WaitForSeconds(0.15f);
            TallenorAudio.PlaySound("contest/category_popup", false);
            m_TypeAnimation[3].Show();
            yield return new WaitForSeconds(0.15f);
            // Until the contest tutorial step is completed, a guide hand points at entry 1 and is
            // placed under that entry's grandparent.
            if (!m_GLDConrol.FTUEUnit.IsStepCompleted(GLD.GLDFTUEStepId.Contest)) {
                CCGuideManager hand = CCGuideManager.Create(m_TypeAnimation[1].transform.parent.parent);
                hand.ShowHandClick(m_TypeAnimation[1].transform.position, false);
            }
            yield return new WaitForSeconds(0.2f);
            // Only entries 2 and 3 are asked, and each one returns at once unless its own
            // InitState marked it as newly unlocked.
            m_TypeAnimation[2].GetComponent<ContestTypeSelectItem>().PlayRepleaseEffect();
            m_TypeAnimation[3].GetComponent<ContestTypeSelectItem>().PlayRepleaseEffect();
        }

        void InitTypeButton() {
            // In elimination mode the title uses the resolve text, otherwise the select text.
            m_TextTittle.text = GameLocalization.Get(contestData.IsEliminationMode ? "txt_show_judge_resolve_events_01" : "txt_show_judge_events_select_01");
            ContestTypeSelectItem[] items = GetComponentsInChildren<ContestTypeSelectItem>();
            foreach (var item in items) {
                // Each item keeps only this handler, because assignment replaces any earlier one.
                item.OnClickAction = SelectContestType;
            }
        }

        void SelectContestType(ContestType type) {
            if (selected)
                return;
            selected = true;
            contestData.contestType = type;
            CCDebug.Log($"StartShow total level: "+ m_GLDConrol.LevelUnit.ReachedMaxLevel);
            CCDebug.Log($"StartShow role level: "+ m_GLDConrol.LevelUnit.CurrLevel);

            m_GLDConrol.ContestUnit.StartShow();
            ContestSignals.ContestStepSingal.Dispatch(ContestSceneStep.SelectType);
            Destroy(gameObject);
        }

    }
}
