/*
 * Shows the role's Avatar snapshot in a RawImage, loading it at Start and again whenever
 * MapAvatarUpdatedSignal fires. A flag tracks the textures this view assigns, and those are
 * destroyed when replaced or when the view is destroyed. A texture the image already had is left
 * alone.
 */
using ZenmeNia;
using Game.GLD;
using Game.Snapshot;
using TabTale;
using UnityEngine;
using UnityEngine.UI;

namespace Game.Map.Avatar
{
    public class MapAvatarSnapshotSignal : strange.extensions.signal.impl.Signal { }
    public class MapAvatarUpdatedSignal : strange.extensions.signal.impl.Signal { }
    public class MapAvatarRefreshLevelBarSignal : strange.extensions.signal.impl.Signal { }

    public class MapAvatarDisplayer : GameView
    {
        [SerializeField] private RawImage _iconImage;

        /// <summary>
        /// True only while _iconImage holds a texture this view assigned and must therefore
        /// destroy.
        /// </summary>
        private bool _isIconUpdated;

        [Inject]
        public MapAvatarUpdatedSignal AvatarUpdatedSignal { get; set; }
        
        protected override void Start()
        {
            base.Start();
            UpdateAvatar();
        }

        protected override void OnDestroy()
        {
            CleanIcon();
            
            base.OnDestroy();
        }

        protected override void AddListeners()
        {
            base.AddListeners();
            
            AvatarUpdatedSignal.AddListener(OnOnAvatarUpdated);
        }

        protected override void RemoveListeners()
        {
            AvatarUpdatedSignal.RemoveListener(OnOnAvatarUpdated);
            
            base.RemoveListeners();
        }

        void UpdateIcon(Texture2D texture)
        {
            // A missing snapshot keeps the current icon rather than blanking it.
            if (texture == null)
            {
                return;
            }
            
            // Frees the previously assigned texture before its reference is overwritten; otherwise
            // it would be dropped without ever being destroyed.
            CleanIcon();

            _iconImage.texture = texture;
            _isIconUpdated = true;
        }

        void CleanIcon()
        {
            if (!_isIconUpdated || _iconImage.texture == null)
            {
                return;
            }
            
            Destroy(_iconImage.texture);
            _iconImage.texture = null;
            _isIconUpdated = false;
        }

#region Events
        void OnOnAvatarUpdated()
        {
            UpdateAvatar();
        }
#endregion

        void UpdateAvatar()
        {
            var snapshot = RoleSnapshoter.Instance.LoadSnapshot(RoleSnapshotId.Avatar);

            UpdateIcon(snapshot);
        }
	}
}
