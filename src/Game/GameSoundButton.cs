/*
 * Toggles the global audio on/off flag on click and keeps the icon sprite matching that flag. The
 * sprite is refreshed on start, after each toggle, and whenever the scene-loading-finished signal
 * fires. The signal listener is added after the base listeners and removed before them, so
 * registration and cleanup mirror each other.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
    public class GameSoundButton : ZenmeNia.TallenorUINormalButton
    {
        [SerializeField]
        private Image _iconImage = null;
        [SerializeField]
        private Sprite _onSprite = null;
        [SerializeField]
        private Sprite _offSprite = null;

        #region Property
        [Inject]
        public ZenmeNia.TallenorSceneLoadingFinishSignal SceneLoadingFinishSignal { set; get; }
        #endregion

        #region Unity Function
        protected override void Start()
        {
            base.Start();
            UpdateSprite();
        }
        #endregion

        #region Protected

        protected override void AddListeners()
        {
            base.AddListeners();
            SceneLoadingFinishSignal.AddListener(UpdateSprite);
        }

        protected override void RemoveListeners()
        {
            SceneLoadingFinishSignal.RemoveListener(UpdateSprite);
            base.RemoveListeners();
        }

        protected override void OnClick()
        {
            ZenmeNia.TallenorAudio.IsOn = !ZenmeNia.TallenorAudio.IsOn;
            UpdateSprite();
        }

        #endregion

        #region Private Function
        private void UpdateSprite()
        {
            // SetNativeSize resizes the image to whichever sprite was chosen, so the on and off
            // sprites may have different sizes.
            _iconImage.sprite = ZenmeNia.TallenorAudio.IsOn ? _onSprite : _offSprite;
            _iconImage.SetNativeSize();
        }
        #endregion
    }
}
