/*
 * Entering this styling entrance opens a stage selection popup, loaded from an asset path under a
 * UI anchor. Any styling module exit, whatever its type, ends the entrance and destroys the popup.
 */
using ZenmeNia;
using Game.GLD;
using UnityEngine;

namespace Game.Map.Entrance
{
    public class MapStylingPhotoEntrance : MapStylingEntranceBase
    {
        [SerializeField] private RectTransform _popupUiPoint;
        [SerializeField] private string _popupAssetPath;
        private SelectStagePopup _selectStagePopup;

        #region Signal Listeners

        [Inject] public Game.Map.Styling.MapStylingModuleExitedSignal StylingModuleExitedSignal { get; set; }

        protected override void AddListeners()
        {
            base.AddListeners();

            StylingModuleExitedSignal.AddListener(OnStylingModuleExited);
        }

        protected override void RemoveListeners()
        {
            StylingModuleExitedSignal.RemoveListener(OnStylingModuleExited);

            base.RemoveListeners();
        }

        private void OnStylingModuleExited(GLDStylingType moduleStylingTtype)
        {
            OnExited();
        }

        #endregion

        public override void Enter()
        {
            base.Enter();

            ShowSelectStagePopup();
        }

        private void ShowSelectStagePopup()
        {
            // An existing popup blocks a second one. OnExited destroys it without clearing the
            // field; Unity's equality then treats the destroyed object as null, so a later Enter
            // loads a fresh popup.
            if (_selectStagePopup != null)
            {
                return;
            }

            _selectStagePopup = TallenorLoad.Instantiate<SelectStagePopup>(_popupAssetPath, _popupUiPoint, TallenorLoad.TransStayOption.Local);
            _selectStagePopup.Show();
        }

        /// <summary>
        /// The popup is destroyed before the base exit logic runs.
        /// </summary>
        protected override void OnExited()
        {
            if (_selectStagePopup != null)
            {
                Destroy(_selectStagePopup.gameObject);
            }

            base.OnExited();
        }
    }
}
