/*
 * Renders the current role into each configured snapshot slot, once at Start and again on
 * MapAvatarSnapshotSignal. It then dispatches MapAvatarUpdatedSignal so listeners such as the
 * avatar displayer reload the saved images.
 */
using ZenmeNia;
using Game.Snapshot;
using TabTale;
using UnityEngine;

namespace Game.Map.Avatar
{
    public class MapAvatarSnapshoter : GameView
    {
        [SerializeField] private Camera _cameraPrefab;
        /// <summary>
        /// Can be changed in the inspector; every id is saved from the same camera and role copy in
        /// one pass, and the displayer reads only the Avatar slot.
        /// </summary>
        [SerializeField] private RoleSnapshotId[] _snapshotIds = new[]
        {
            RoleSnapshotId.Poster,
            RoleSnapshotId.Profile,
            RoleSnapshotId.Avatar
        };

        [Inject]
        public MapAvatarSnapshotSignal AvatarSnapshotSignal { get; set; }

        [Inject]
        public MapAvatarUpdatedSignal AvatarUpdatedSignal { get; set; }
        
        [Inject]
        public TallenorRoleControl RoleControl { get; set; }
        
        protected override void Start()
        {
            base.Start();

            Snapshot();
        }

#region Events
        protected override void AddListeners()
        {
            base.AddListeners();
            
            AvatarSnapshotSignal.AddListener(OnAvatarSnapshot);
        }

        protected override void RemoveListeners()
        {
            AvatarSnapshotSignal.RemoveListener(OnAvatarSnapshot);
            
            base.RemoveListeners();
        }
        
        void OnAvatarSnapshot()
        {
            Snapshot();
        }
#endregion

        void Snapshot()
        {
            // Passes null when no camera prefab is assigned.
            var camera = TallenorLoad.InstantiateOrCreate<Camera>(_cameraPrefab == null ? null : _cameraPrefab.gameObject);
            // Works on a copy so the live role is untouched, and activates the copy so it renders
            // even if the source object is inactive.
            var role = TallenorLoad.Instantiate(RoleControl.CurRole.gameObject);
            
            role.SetActive(true);
            
            var snapshoter = RoleSnapshoter.Instance;
            foreach (var snapshotId in _snapshotIds)
            {
                snapshoter.SaveSnapshot(snapshotId, camera, role);
            }

            // Both temporaries are destroyed only after all ids are saved, and the update signal
            // goes out last so listeners load the new snapshots.
            Destroy(role);
            Destroy(camera.gameObject);
            
            AvatarUpdatedSignal.Dispatch();
        }
    }
}
