/*
 * Shows the elimination prompt: three animated type panels and two choice buttons. Create loads
 * the prefab and stores the finish callback; Start plays the panels one after another and wires
 * the buttons. The photo button selects photo mode and the map button selects contest mode. Each
 * button saves state only when the mode actually changes, destroys the tip, and calls onFinish
 * with true for photo and false for map.
 */
using ZenmeNia;
using System;
using System.Collections;
using System.Collections.Generic;
using TabTale;
using UnityEngine;

namespace Game.Contest
{
    public class ContestEliminationTip : GameView
    {
        [Inject]
        public Game.Role.GameRoleModule roleModule { get; set; }

        [SerializeField]
        private ContestTypeAnimation[] m_TypeAnimation;

        [SerializeField]
        private TallenorUINormalButton m_ButtonPhoto;
        [SerializeField]
        private TallenorUINormalButton m_ButtonMap;

        public Action<bool> onFinish;

        bool m_GoPhotoEnable;

        bool m_Restart;

        /// <summary>
        /// finish must be non-null, because both button handlers invoke it without a check.
        /// </summary>
        public static ContestEliminationTip Create(Transform parent,Action<bool> finish)
        {
            var tip = TallenorLoad.Instantiate<ContestEliminationTip>(
                "contest_elimination",
                parent,
                TallenorLoad.TransStayOption.Non
            );
            tip.Init(finish);
            return tip;
        }

        public void Init(Action<bool> finish)
        {
            onFinish = finish;
        }

        protected override void Start()
        {
            base.Start();
            StartCoroutine(Show());
            m_ButtonPhoto.OnClickEvent += (button) => {
                roleModule.ContestGoPhoto = true;
                if (roleModule.ContestSaveData.contestMode != ContestMode.Photo)
                {
                    roleModule.ContestSaveData.contestMode = ContestMode.Photo;
                    roleModule.SaveState();
                }
                // Unity defers Destroy to the end of the frame, so the callback below still runs.
                GameObject.Destroy(this.gameObject);
                onFinish(true);
            };
            m_ButtonMap.OnClickEvent += (button) => {
                roleModule.ContestGoPhoto = false;
                if (roleModule.ContestSaveData.contestMode != ContestMode.Contest)
                {
                    roleModule.ContestSaveData.contestMode = ContestMode.Contest;
                    roleModule.SaveState();
                }
                GameObject.Destroy(this.gameObject);
                onFinish(false);
            };
        }

        /// <summary>
        /// All panels are initialised before any is shown, then panels 0, 1 and 2 appear at 0 s,
        /// 0.7 s and 0.85 s; the array needs at least three entries.
        /// </summary>
        IEnumerator Show()
        {
            foreach (var item in m_TypeAnimation)
            {
                item.Init();
            }
            TallenorAudio.PlaySound("contest/judge_popup_01");
            m_TypeAnimation[0].Show();
            yield return new WaitForSeconds(0.7f);
            TallenorAudio.PlaySound("contest/category_popup");
            m_TypeAnimation[1].Show();
            yield return new WaitForSeconds(0.15f);
            TallenorAudio.PlaySound("contest/category_popup");
            m_TypeAnimation[2].Show();
        }
    }
}
