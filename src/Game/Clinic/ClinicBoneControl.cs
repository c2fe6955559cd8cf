/*
 * Shuffles the bone pieces among their own starting positions each time the game opens, and
 * decides success once every piece has been placed. Each piece's drag-success callback re-checks
 * all pieces and, on success, asks the parent popup to close after a delay.
 */
using System;
using System.Collections.Generic;
using ZenmeNia;
using UnityEngine;

namespace Game.Clinic {
    /// <summary>
    /// 骨骼拼装控制器
    /// </summary>
    public class ClinicBoneControl : TabTale.GameView
    {
        [SerializeField]
        private ClinicPieceDragItemView[] m_PieceDragItem;
        
        private bool gameSuccess;
        public bool GameSuccess { get { return gameSuccess; } }

        private List<Vector3> posList;

        protected override void Start()
        {
            base.Start();

            foreach (var item in m_PieceDragItem)
            {
                item.OnDragSuccess = () => {
                    gameSuccess = UpdateSuccess();
                    if (gameSuccess) {
                        GetComponentInParent<BoneGamePopup>().DelayClose();
                    }
                };
            }
        }

        public void InitItem() {
            posList = new List<Vector3>();
            for (int i = 0; i < m_PieceDragItem.Length; i++)
            {
                posList.Add(m_PieceDragItem[i].transform.localPosition);
            }

            // Each piece takes a random remaining slot, which is then removed, so three pieces at
            // A, B and C end up in a permutation such as C, A, B.
            for (int i = 0; i < m_PieceDragItem.Length; i++)
            {
                int index = UnityEngine.Random.Range(0, posList.Count);
                m_PieceDragItem[i].transform.localPosition = posList[index];
                posList.Remove(posList[index]);

                m_PieceDragItem[i].gameObject.SetActive(true);
                m_PieceDragItem[i].startPos = m_PieceDragItem[i].transform.localPosition;
            }
            gameSuccess = false;
        }

        /// <summary>
        /// A placed piece deactivates itself, so success means no piece is still active; an empty
        /// array counts as success.
        /// </summary>
        bool UpdateSuccess() {
            for (int i = 0; i < m_PieceDragItem.Length; i++)
            {
                if (m_PieceDragItem[i].gameObject.activeSelf) {
                    return false;
                }
            }
            return true;
        }
    }

}
