using UnityEngine;
using ZenmeNia;

using Game.GLD;

namespace Game.Contest {
    /// <summary>
    /// The pause popup freezes time and audio. Every way out restores timeScale to 1 and resumes
    /// audio.
    /// </summary>
    public class ContestPausePopup : TallenorGenericPopupBase
    {

        [SerializeField]
        TallenorUINormalButton m_ButtonMap;
        [SerializeField]
        TallenorUINormalButton m_ButtonResume;
        [SerializeField]
        TallenorUINormalButton m_ButtonClose;
        float m_TimeScale;
        bool m_ResumeEnable = true;

        public static ContestPausePopup Create() {
            // A timeScale below 0.02 is treated as already paused, so no second pause popup stacks
            // and null is returned. Callers must handle that null.
            if (Time.timeScale < 0.02f)
                return null;
            Time.timeScale = 0;
            return TallenorMainController.ShowPopup<ContestPausePopup>("contest_popup_pause", TabTale.IModalMaskType.NonMasked, TallenorAudioID.None);
        }

        protected override void Start() {
            base.Start();
            TallenorAudio.PauseAll(true);
            m_ButtonMap.OnClickEvent += (button) => {
                GoMap();
            };
            m_ButtonResume.OnClickEvent += (button) => {
                ResumeGame();
            };
            m_ButtonClose.OnClickEvent += (button) => {
                ResumeGame();
            };
        }

        void GoMap() {
            // ClosePopup unfreezes time, and the dance, hearing the close at a shape, goes back to
            // the drawing speed; it sets full speed as the contest scene unloads, so the map scene
            // opens neither frozen nor slowed.
            m_ResumeEnable = false;
            ClosePopup();
            TallenorMainController.EnterScene(TallenorSceneID.Map);
        }

        void ResumeGame() {
            m_ResumeEnable = true;
            CloseBtnClick();
        }

        protected override void ClosePopup() {
            // This sets timeScale to exactly 1. It does not restore any earlier scale.
            Time.timeScale = 1;
            TallenorAudio.PauseAll(false);
            base.ClosePopup();
        }

        protected override void CloseBtnClick() {
            ClosePopup();
        }
    }
}
