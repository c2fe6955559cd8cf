/*
 * Runs the move-selection screen. It has a row of origin step buttons, one per step of the current
 * contest type, and selection slots the player fills by tapping or dragging. Start wires
 * callbacks, starts the preview camera and plays a staged pop-in, after which Go is enabled only
 * once enough slots hold a step. Every slot change goes through UpdateGoButton, which also moves
 * the tutorial guide hand. PlayGo copies the slot contents into the shared ContestData, records
 * bonus flags, tears down the camera and this screen, and signals the next scene step.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ZenmeNia;
using Game.Role;
using Game.Common;
using Game.GLD;
using Game.Contest;

namespace Game.Contest
{
    public class ContestStepControl : TabTale.GameView
    {
        [SerializeField]
        private ContestStepGoButton m_GoButton;

        [SerializeField]
        private Transform m_RolePos;

        [SerializeField]
        private GameObject m_SelectRoot;

        [SerializeField]
        private GameObject m_GuideRoot;

        [SerializeField]
        private List<ContestStepSelectItem> m_SelectedList;

        [SerializeField]
        private List<ContestStepItem> m_OriginList;

        private ContestStepCameraControl m_CameraControl;

        /// <summary>
        /// True while the contest tutorial step is not completed. It lowers the slots needed for Go
        /// to two and enables the guide hands.
        /// </summary>
        private bool m_InFTUE;

        private CCGuideManager m_Guide;

        /// <summary>
        /// Holds the Flurry keys of RV-locked steps already placed, so UseRV is flagged once per
        /// step rather than on every placement.
        /// </summary>
        private readonly HashSet<string> _reachedRVCategoryIds = new HashSet<string>();

        [Inject]
        public ContestData m_ContestData { get; set; }

        [Inject]
        public GLDControl m_GLDConrol { get; set; }

        [Inject]
        public TallenorStoreControl m_StoreControl { get; set; }

        [Inject]
        public GameRoleModule m_RoleModule { get; set; }

        public static ContestStepControl Create(Transform parent)
        {
            return TallenorLoad.Instantiate<ContestStepControl>("contest_selectstep", parent, TallenorLoad.TransStayOption.Non);
        }

        public static ContestStepControl CreateGuide(Transform parent)
        {
            return TallenorLoad.Instantiate<ContestStepControl>("contest_selectstep_guide", parent, TallenorLoad.TransStayOption.Non);
        }

        protected override void Start()
        {
            base.Start();

            //初始化两边的button
            InitSelectedButton();
            InitOriginButton();

            // Set before any slot callback can fire, since UpdateGoButton first runs at the end of
            // Show.
            m_InFTUE = !m_GLDConrol.FTUEUnit.IsStepCompleted(GLDFTUEStepId.Contest);

            //init camera control
            m_CameraControl = ContestStepCameraControl.Create();
            m_CameraControl.Init(GetCameraSize());

            m_GoButton.OnClickEvent += button => PlayGo();

            // The guide below is created before Show reaches UpdateGoButton, which only happens
            // after several waits, so PlayItemGuide already finds m_Guide.
            StartCoroutine(Show());

            if (this.m_InFTUE)
            {
                this.m_Guide = CCGuideManager.Create(m_GuideRoot.transform);
            }
        }

        private Rect GetCameraSize()
        {
            var point = CCTool.GetUIToScreenPos(m_RolePos.position);

            // Returns a viewport rect in normalized units. Its width is the role marker's screen x
            // divided by half the screen width, and its height is fixed at 0.85. Example: on a
            // 1920-pixel-wide screen with the marker at x = 480, the width is 480 / 960 = 0.5.
            return new Rect(0, 0, point.x / (Screen.width / 2f), 0.85f);
        }

        private IEnumerator Show()
        {
            // Needs at least six origin items, since indices 0 to 5 are used below.
            m_SelectRoot.transform.localScale = Vector3.zero;

            foreach (var item in m_OriginList)
            {
                item.gameObject.SetActive(false);
            }

            LeanTween.scale(m_SelectRoot, Vector3.one, 0.4f).setEaseInSine();

            yield return new WaitForSeconds(0.3f);

            ShowItem(m_OriginList[0].gameObject);
            TallenorAudio.PlaySound("contest/category_popup");

            yield return new WaitForSeconds(0.15f);

            // Items pop in waves: item 0, then items 1 and 3, then 2 and 4, then 5, with one popup
            // sound per wave.
            ShowItem(m_OriginList[1].gameObject);
            ShowItem(m_OriginList[3].gameObject);
            TallenorAudio.PlaySound("contest/category_popup");

            yield return new WaitForSeconds(0.15f);

            ShowItem(m_OriginList[2].gameObject);
            ShowItem(m_OriginList[4].gameObject);
            TallenorAudio.PlaySound("contest/category_popup");

            yield return new WaitForSeconds(0.15f);

            ShowItem(m_OriginList[5].gameObject);
            TallenorAudio.PlaySound("contest/category_popup");

            yield return new WaitForSeconds(0.15f);

            // Together with the previous wait, this gives a 0.65-second pause after the last item
            // before the Go state and unlock effects.
            yield return new WaitForSeconds(0.5f);

            UpdateGoButton();

            for (int i = 0; i < m_OriginList.Count; i++)
            {
                var item = m_OriginList[i];

                // Each item plays its unlock effect only if its Init armed it, so calling this on
                // every item leaves the others untouched.
                item.PlayRepleaseEffect();
            }
        }

        private void ShowItem(GameObject item)
        {
            // Starts at half size so the tween grows the item to full size over 0.3 seconds.
            item.transform.localScale = Vector3.one * 0.5f;
            item.SetActive(true);

            LeanTween.scale(item.gameObject, Vector3.one, 0.3f);
        }

        public void Clear()
        {
            if (m_CameraControl != null)
            {
                m_CameraControl.Clear();
            }
            Destroy(gameObject);
        }

        private void PlayGo()
        {
            //播放音效
            TallenorAudio.PlaySound("contest/tap_go");
            //更行data
            m_ContestData.stepDataList.Clear();
            // Rebuilt from scratch in slot order, skipping empty slots. PlayGLD reads this list,
            // so it must be filled first.
            foreach (var item in m_SelectedList)
            {
                if (item.StepData != null)
                {
                    m_ContestData.stepDataList.Add(item.StepData);
                }
            }

            PlayGLD();

            //播放跳转
            Clear();
            // Clear has already destroyed the camera preview and this object by the time the scene
            // signal is sent.
            ContestSignals.ContestStepSingal.Dispatch(ContestSceneStep.SelectStep);
        }

        // 设置seledtButton的拖动事件
        private void InitSelectedButton()
        {
            
            foreach (var item in m_SelectedList)
            {
                item.OnDragEndAction = OnSelectButtonDragEnd;
                item.OnClearAction = UpdateGoButton;
            }
        }

        //设置OriginButton
        private void InitOriginButton()
        {
            //获取当前游戏的解锁方式
            var lockDatas = m_GLDConrol.ContestUnit.GetMoveLockConfigDatas(this.m_ContestData.contestType);

            //获取配置数据
            var configData = new ContestStepConfigData();

            //设置步骤button
            for (int i = 0, list_count = m_OriginList.Count; i < list_count; i++)
            {
                // lockDatas is indexed in step with m_OriginList, so the config must supply at
                // least as many entries as there are origin items. Item i shows step i + 1.
                ContestStepLockData lockData = new ContestStepLockData()
                {
                    lockType = lockDatas[i].LockType,
                    limitLevel = lockDatas[i].UnlockLevel
                };

                var item = m_OriginList[i];
                item.Init(configData.GetStepData(m_ContestData.contestType, i + 1), lockData);
                item.OnDragEndAction = OnOriginButtonDragEnd;
                item.OnClickAction = OnOriginButtonClick;
            }
        }

        private void OnOriginButtonDragEnd(ContestStepItem stepButton, Vector2 screenPos)
        {
            foreach (var item in m_SelectedList)
            {
                // The first slot under the pointer takes the step, replacing whatever it held. A
                // drop outside all slots does nothing.
                if (item.Contains(screenPos))
                {
                    // HashSet.Add returns false for a key already present, so UseRV fires only the
                    // first time each RV step is placed.
                    if (stepButton.lockType == TallenorLockType.RV && _reachedRVCategoryIds.Add(stepButton.State.FlurryKey))
                    {
                        m_GLDConrol.ContestUnit.ReachBonusFlag(GLDContestBonusType.UseRV);
                    }
                    item.SetStepData(stepButton.StepData);
                    UpdateGoButton();
                    m_CameraControl.PlayRolePose();
                    break;
                }
            }
        }

        private void OnOriginButtonClick(ContestStepItem stepButton)
        {
            foreach (var item in m_SelectedList)
            {
                // A tap places the step in the first empty slot. When every slot is filled, the
                // tap is ignored.
                if (item.StepData == null)
                {
                    if (stepButton.lockType == TallenorLockType.RV && _reachedRVCategoryIds.Add(stepButton.State.FlurryKey))
                    {
                        m_GLDConrol.ContestUnit.ReachBonusFlag(GLDContestBonusType.UseRV);
                    }
                    item.SetStepData(stepButton.StepData);
                    UpdateGoButton();
                    m_CameraControl.PlayRolePose();
                    return;
                }
            }
        }

        private void OnSelectButtonDragEnd(ContestStepSelectItem stepButton, Vector2 screenPos)
        {
            foreach (var item in m_SelectedList)
            {
                // Swaps contents with the target slot. If the target was empty, the dragged slot
                // is cleared through SetStepData(null). Dropping back on the same slot leaves it
                // as it was.
                if (item.Contains(screenPos))
                {
                    var stepData = item.StepData;
                    item.SetStepData(stepButton.StepData);
                    stepButton.SetStepData(stepData);
                    UpdateGoButton();
                    m_CameraControl.PlayRolePose();
                    return;
                }
            }

            // The drop landed outside every slot, so the dragged slot is emptied.
            stepButton.SetStepData(null);
            UpdateGoButton();
        }

        private void UpdateGoButton()
        {
            // Go needs every slot filled, or two in the tutorial. Example: with three slots and
            // two filled, Go stays disabled normally but is enabled in the tutorial.
            int selectCount = m_SelectedList.Count;
            int validCount = 0;

            //ftue引导锁两步
            if (m_InFTUE)
            {
                selectCount = 2;
            }

            foreach (var item in m_SelectedList)
            {
                if (item.StepData != null)
                {
                    validCount++;
                }
            }

            bool enable = validCount >= selectCount; 

            m_GoButton.SetButtonEnable(enable);

            // In the tutorial, the hand points at Go once enough slots are filled, and otherwise
            // at the next unplaced guided step.
            if (this.m_InFTUE)
            {
                if (enable)
                {
                    this.PlayGoGuide();
                }
                else
                {
                    this.PlayItemGuide();
                }
            }
        }

        private void PlayGLD()
        {
            var stepDict = m_ContestData.GetStepDict();

            // DifferentMovesInCurrShow needs at least three entries in the dictionary that
            // GetStepDict returns.
            if (stepDict.Count >= 3)
            {
                m_GLDConrol.ContestUnit.ReachBonusFlag(GLDContestBonusType.DifferentMovesInCurrShow);
            }

            var replayData = this.m_RoleModule.ReplayData.replayData;
            if (replayData == null || replayData.Count == 0)
            {
                return;
            }

            // Compares against the newest replay, which is the last one in the list.
            var stepDataList = replayData[replayData.Count - 1].stepDataList;

            // A different contest type from the previous show also counts as different moves.
            if (stepDataList[0].type != m_ContestData.contestType)
            {
                m_GLDConrol.ContestUnit.ReachBonusFlag(GLDContestBonusType.DifferentMovesFromPrevShow);
            }

            if (ContainsDifferent(stepDataList, m_ContestData.stepDataList))
            {
                m_GLDConrol.ContestUnit.ReachBonusFlag(GLDContestBonusType.DifferentMovesFromPrevShow);
            }
        }

        /// <summary>
        /// Returns true only when no step index in left appears in right; any shared index returns
        /// false at once. Example: indices {1, 2} against {3, 4} give true, and against {2, 5} give
        /// false. An empty left list gives true.
        /// </summary>
        private bool ContainsDifferent(List<ContestStepData> left, List<ContestStepData> right)
        {
            foreach (var item in left)
            {
                foreach (var item2 in right)
                {
                    if (item2.index == item.index)
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        public void PlayItemGuide()
        {
            if (this.m_Guide == null)
            {
                return;
            }

            // Only the first two origin items are guided, matching the two slots the tutorial
            // requires. The hand goes to the first of them not yet placed.
            for (int i = 0; i < 2; i++)
            {
                var item = this.m_OriginList[i];

                if (this.IsItemDataSelected(item.StepData) == false)
                {
                    this.m_Guide.ShowHandClick(item.transform.position);
                    break;
                }
            }
        }

        private bool IsItemDataSelected(ContestStepData itemData)
        {
            foreach (var item in this.m_SelectedList)
            {
                var data = item.StepData;
                // Compares by reference. Slot data is the same object the origin item holds,
                // because slots receive it straight from StepData.
                if (data != null && data == itemData)
                {
                    return true;
                }
            }
            return false;
        }

        public void PlayGoGuide()
        {
            if (this.m_Guide != null)
            {
                this.m_Guide.ShowHandClick(this.m_GoButton.transform.position);
            }
        }
    }
}
