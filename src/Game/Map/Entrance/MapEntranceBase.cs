/*
 * Base for map entrances: it exposes the serialized id, NPC and camera point to
 * MapEntranceControl, Enter stops the NPC's invitation pose, and OnExited reports back to the
 * registered control so it can return the camera to the map.
 */
using Cinemachine;
using TabTale;
using UnityEngine;

namespace Game.Map.Entrance
{
	public abstract class MapEntranceBase : GameView
	{
		[SerializeField]
		MapEntranceId _entranceId;
		[SerializeField]
		MapEntranceNPC _npc;
		[SerializeField]
		CinemachineVirtualCameraBase _cameraPoint;

		[Inject]
		public MapEntranceControlModule ControlModule { get; set; }

		public MapEntranceId EntranceId
		{
			get { return _entranceId; }
		}

		public MapEntranceNPC NPC
		{
			get { return _npc; }
		}

		public CinemachineVirtualCameraBase CameraPoint
		{
			get { return _cameraPoint; }
		}

		public virtual void Enter()
		{
			StopInvitationPose();
		}

		protected virtual void OnExited()
		{
			// If no control is registered, the exit report is dropped.
			if (ControlModule.Control == null)
			{
				return;
			}

			ControlModule.Control.OnEntranceExited(this);
		}

		public void PlayInvitationPose()
		{
			NPC.EnableIdlePose(false);
			NPC.PlayInvitationPose();
		}

		void StopInvitationPose()
		{
			NPC.StopInvitationPose();
		}
	}
}
