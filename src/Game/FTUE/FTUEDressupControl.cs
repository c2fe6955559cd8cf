/*
 * InitFlow creates the tap hint under UIPoint and must run before any other call, since the signal
 * handlers, HideFlow and CleanFlow all use it. StartFlow records the ids the role wears,
 * subscribes to the button-click, items-shown and dress-changed signals, and shows the dress panel
 * and role units; from then on only the signals move the hint. A dress change that brings in a new
 * id unsubscribes, hides the hint and invokes OnFlowEnded. CleanFlow unsubscribes without invoking
 * OnFlowEnded and destroys the hint, so nothing can run after it without a new InitFlow.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Game.Common;
using Game.Dressup;
using TabTale;
using UnityEngine;
using ZenmeNia;

namespace Game.FTUE
{
    /// <summary>
    /// The dress-up first-time flow, run while the Dressup step is not done. It brings in the panel
    /// and the role, points the tap hint at the first category and, once a category is tapped, at
    /// the first item shown; it ends when the role has put on an item it did not wear before.
    /// </summary>
    public class FTUEDressupControl : GameView
    {
        public Transform RolePoint { get; set; }
        public RectTransform UIPoint { get; set; }
        public TallenorRoleEntity Role { get; set; }

        /// <summary>
        /// Invoked only from OnRoleDressChanged, after the listeners are gone; CleanFlow never
        /// invokes it.
        /// </summary>
        public Action OnFlowEnded;

        private SimpleClickGuide _guide;
        /// <summary>
        /// Ids worn when StartFlow ran; taking items off never ends the flow, only wearing an id
        /// outside this set does.
        /// </summary>
        private HashSet<string> _startDressIds;
        /// <summary>
        /// Starts empty, so a category tap before any items have been shown leaves the hint where
        /// it was.
        /// </summary>
        private List<DressupUIItem> _items = new List<DressupUIItem>();
        /// <summary>
        /// Never reset, so once a category is tapped every later item list moves the hint to its
        /// first item.
        /// </summary>
        private bool _categoryTapped;
        private bool _isRunning;

        [Inject] public TallenorUIButtonClickSignal ButtonClickSignal { get; set; }
        [Inject] public DressupDressPanelItemShowedSignal DressPanelItemShowedSignal { get; set; }
        [Inject] public DressupRoleDressChangedSignal RoleDressChangedSignal { get; set; }

        public void InitFlow()
        {
            _guide = SimpleClickGuide.Create(UIPoint);
        }

        public void StartFlow()
        {
            _isRunning = true;
            _startDressIds = new HashSet<string>(Role.Dress.GetAllDressIds());

            ButtonClickSignal.AddListener(OnButtonClick);
            DressPanelItemShowedSignal.AddListener(OnItemShowed);
            RoleDressChangedSignal.AddListener(OnRoleDressChanged);

            UIPoint.GetComponentInChildren<DressupDressUnit>().Show();
            RolePoint.GetComponentInChildren<DressupRoleUnit>().Show();
        }

        public void HideFlow()
        {
            _guide.Hide();
        }

        public void CleanFlow()
        {
            StopFlow();
            Destroy(_guide.gameObject);
        }

        private void StopFlow()
        {
            // Lets CleanFlow follow a flow that already ended by itself without removing the
            // listeners twice.
            if (!_isRunning)
            {
                return;
            }

            _isRunning = false;
            ButtonClickSignal.RemoveListener(OnButtonClick);
            DressPanelItemShowedSignal.RemoveListener(OnItemShowed);
            RoleDressChangedSignal.RemoveListener(OnRoleDressChanged);
        }

        private void OnItemShowed(IEnumerable<DressupUIItem> items)
        {
            _items = items.ToList();
            if (_categoryTapped)
            {
                PointAt(_items.FirstOrDefault());
            }
            else
            {
                PointAt(UIPoint.GetComponentInChildren<DressupUICategory>());
            }
        }

        private void OnButtonClick(TallenorUINormalButton button)
        {
            if (button.ButtonID != TallenorUIButtonID.Dressup_PanelCategory)
            {
                return;
            }

            _categoryTapped = true;
            PointAt(_items.FirstOrDefault());
        }

        /// <summary>
        /// A null or destroyed target moves nothing and does not hide the hint; Unity's Component
        /// null check counts a destroyed one as null.
        /// </summary>
        private void PointAt(Component target)
        {
            if (target != null)
            {
                _guide.Show(target.transform.position);
            }
        }

        private void OnRoleDressChanged(TallenorRoleEntity role)
        {
            // Reads the Role property, not the signal's argument. With start ids {a, b}, wearing
            // {a} returns here; wearing {a, c} goes on, since c is new.
            if (Role.Dress.GetAllDressIds().All(_startDressIds.Contains))
            {
                return;
            }

            // Stopping first means a handler of OnFlowEnded can call CleanFlow, whose StopFlow
            // then returns at once.
            StopFlow();
            _guide.Hide();
            OnFlowEnded?.Invoke();
        }
    }
}
