/*
 * Shows the player's profile (name, season and level line, like count and an avatar snapshot) and
 * animates the panel in from a fixed origin point and back out to it. Start fills every field
 * once, OnEnable re-reads the name, and MapAvatarUpdatedSignal reloads the avatar while listeners
 * are registered. ShowPopup stores the panel's laid-out position in _recordPos, jumps to
 * _originPos at zero scale and tweens position and scale back. CloseBtnClick runs the reverse and
 * calls ClosePopup only when the scale tween completes. Two named buttons open the role select
 * popup and the rename popup.
 */
using ZenmeNia;
using Game.GLD;
using Game.Map.Avatar;
using Game.Role;
using Game.Snapshot;
using TabTale;
using UnityEngine;
using UnityEngine.UI;

namespace Game.Other
{
    public class ProfilePopup : TallenorGenericPopupBase
    {
        [Inject]
        public MapAvatarUpdatedSignal AvatarUpdatedSignal { get; set; }
        [Inject]
        public GameRoleModule RoleModule { get; set; }
        [Inject]
        public GLDControl GLDControl { get; set; } // 头像显示需要GLD

        [SerializeField] private Text m_NameText;
        [SerializeField] private Text m_RankingText;
        [SerializeField] private Text m_LikeNumText;
        [SerializeField] private RawImage _avatarImage;
        [SerializeField] private Transform _originPos; // 点开初始位置

        private Vector3 _recordPos; // 原本该据的位置

        protected override void AddListeners()
        {
            base.AddListeners();
            // Registered here and removed in RemoveListeners; between the two, every avatar update
            // reloads the snapshot texture.
            AvatarUpdatedSignal.AddListener(SetAvatarImage);
        }

        protected override void RemoveListeners()
        {
            base.RemoveListeners();
            AvatarUpdatedSignal.RemoveListener(SetAvatarImage);
        }

        protected override void Start()
        {
            base.Start();
            InitPopup();
        }

        private void InitPopup()
        {
            ChangeName(RoleModule.RoleName);
            var season = GLDControl.LevelUnit.CurrSeason;
            var level = GLDControl.LevelUnit.CurrLevel;
            // The localized "txt_level" format receives season as argument 0 and level as argument
            // 1.
            m_RankingText.text = string.Format(GameLocalization.Get("txt_level"), season, level); //排名修改称为Level
            m_LikeNumText.text = RoleModule.Likes.ToString();
            SetAvatarImage();
        }

        protected override void ShowPopup()
        {
            // Must be read before the jump below, because the tween uses it as its destination, so
            // the panel ends where the layout placed it.
            _recordPos = m_ScaleParent.transform.position;
            m_ScaleParent.transform.position = _originPos.position;
            m_ScaleParent.transform.localScale = Vector3.zero;
            TallenorAudio.PlaySound("burst", false);
            LeanTween.move(m_ScaleParent, _recordPos, mNormalAniTime).setEase(LeanTweenType.easeInOutSine);
            LeanTween.scale(m_ScaleParent, Vector3.one, mNormalAniTime).setEase(LeanTweenType.easeInOutSine);
        }

        protected override void CloseBtnClick()
        {
            TallenorAudio.PlaySound("pop", false);
            LeanTween.move(m_ScaleParent, _originPos.position, mNormalAniTime).setEase(LeanTweenType.easeInOutSine);
            // ClosePopup waits for the scale tween to complete so the shrink animation plays out
            // first; move and scale share mNormalAniTime, so both finish together.
            LeanTween.scale(m_ScaleParent, Vector3.zero, mNormalAniTime).setEase(LeanTweenType.easeInOutSine)
                .setOnComplete(() => ClosePopup());
        }

        protected override void OnButtonClickWithButtonName(string buttonName)
        {
            // Base handling runs first for every name; the switch then adds the two
            // profile-specific actions.
            base.OnButtonClickWithButtonName(buttonName);

            switch (buttonName)
            {
                case "EnterRoleSelect":
                    TallenorMainController.ShowPopup("RoleSelectPopup");
                    break;
                case "changename":
                    // nameof resolves to "NamePopup", so the popup key follows the class name.
                    TallenorMainController.ShowPopup(nameof(NamePopup));
                    break;
            }
        }

        /// <summary>
        /// Each load destroys the texture it replaces; the one still assigned is destroyed in
        /// OnDestroy.
        /// </summary>
        private void SetAvatarImage()
        {
            var l_Texture2D = RoleSnapshoter.Instance.LoadSnapshot(RoleSnapshotId.Profile);
            if (_avatarImage.texture != null)
            {
                Destroy(_avatarImage.texture);
            }
            // The new texture is assigned after the old one is destroyed, so when this call ends
            // the RawImage does not hold a destroyed texture.
            _avatarImage.texture = l_Texture2D;
        }

        private void ChangeName(string name)
        {
            m_NameText.text = name;
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            // Re-reads RoleName on every enable, so a name saved elsewhere appears when this popup
            // is shown again, without running Start again.
            ChangeName(RoleModule.RoleName);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            if (_avatarImage.texture != null)
            {
                Destroy(_avatarImage.texture);
            }

            _avatarImage = null;
        }
    }
}
