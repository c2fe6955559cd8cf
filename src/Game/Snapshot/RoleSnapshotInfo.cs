/*
 * An asset that holds the settings for photographing a role model. These cover the camera pose,
 * background colour, field of view and culling layer, the animator pose to sample, and the output
 * texture size. Snapshot first points and configures the camera, then moves the role onto the
 * culling layer and samples its pose. Last, it captures a centred crop of the camera view, scaled
 * so its height equals the texture height.
 */
using ZenmeNia;
using UnityEngine;

namespace Game.Snapshot
{
	/// <summary>
	/// 角色拍照信息
	/// </summary>
	[CreateAssetMenu(fileName = "role_snapshot_info")]
	public class RoleSnapshotInfo : ScriptableObject
	{
		[Header("Role")]
		[SerializeField] RuntimeAnimatorController _animatorController;

		[Header("Texture")]
		[SerializeField] private Vector2						_textureSize = new Vector2Int(314, 556);
		[SerializeField] private int							_textureAntiAliasing = 2;

		[Header("Camera")]
		[SerializeField] private Vector3						_cameraPos = new Vector3(0.0f, 0.927f, 1.46f);
		[SerializeField] private Vector3						_cameraEulerAngles = new Vector3(0.0f, 180.0f, 0.0f);
		[SerializeField] private Color							_cameraBgColor = new Color(1.0f, 1.0f, 1.0f, 0.0f);
		[SerializeField] private float							_cameraFOV = 30.0f;
		[SerializeField] private GameLayerID					_cameraCullingLayer = GameLayerID.Snapshot;
		
		[SerializeField] private string							_sampleStateName = "pose_001";
		[SerializeField] private float							_sampleTime = 0.5f;
		[SerializeField] private bool							_sampleNormalized = true;

		public Texture2D Snapshot(Camera camera, GameObject roleGo)
		{
			ApplyCamera(camera);

			ApplyRole(roleGo);

            return CaptureTexture(camera);
		}

		private Texture2D CaptureTexture(Camera camera)
		{
            var screenHeight = camera.pixelHeight;
            // The crop keeps the texture's aspect at full camera height. For example, a 1920x1080
            // camera with 314x556 gives a width of about 609.9, an x offset of about 655, and a
            // scale of 556/1080, about 0.515.
            var rectWidth = screenHeight * _textureSize.x / _textureSize.y;
            var rectOffsetX = (camera.pixelWidth - rectWidth) / 2.0f;

            var normalRect = new Rect(rectOffsetX, 0, rectWidth, screenHeight);
            var scale = _textureSize.y / screenHeight;

			return TallenorShot.CaptureScreen(normalRect, camera, scale, TextureFormat.ARGB32, _textureAntiAliasing);
		}

		private void ApplyCamera(Camera camera)
		{
			camera.transform.SetPositionAndRotation(_cameraPos, Quaternion.Euler(_cameraEulerAngles));
			camera.clearFlags = CameraClearFlags.Color;
			camera.backgroundColor = _cameraBgColor;
			camera.fieldOfView = _cameraFOV;

			// The camera renders only the one snapshot layer.
			var cullingMask = (1 << (int)_cameraCullingLayer);

			camera.cullingMask = cullingMask;

			var lights = camera.GetComponentsInChildren<Light>();

			foreach (var light in lights)
			{
				// The layer bit is OR-ed into each child light's mask, so the lights keep their
				// other layers and also light the snapshot layer.
				light.cullingMask |= cullingMask;
			}
		}

		public void ApplyRole(GameObject roleGo)
		{
			// Only the root layer is compared. If the root already matches, the children are left
			// as they are.
			if (roleGo.layer != (int)_cameraCullingLayer)
			{
				roleGo.transform.SetSelfAndChildLayer((int)_cameraCullingLayer);
			}

			var anim = roleGo.GetComponentInChildren<Animator>();

			// A role with no Animator is captured in whatever pose it already has.
			if (anim != null)
			{
				anim.runtimeAnimatorController = _animatorController;
				// Assigns this asset's controller, then samples the configured state at
				// _sampleTime. The time is treated as normalized when _sampleNormalized is set.
				anim.Sample(_sampleTime, _sampleStateName, _sampleNormalized);
			}
		}
	}
}
