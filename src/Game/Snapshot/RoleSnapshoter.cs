/*
 * A singleton asset that saves role snapshots as PNG files under the persistent data folder and
 * loads them back as textures, keyed by RoleSnapshotId. Each configured entry names a
 * RoleSnapshotInfo resource to capture with, an output file name, and the wrap mode for loaded
 * textures. SaveSnapshot loads the info asset, captures through it, and writes the PNG. It then
 * frees the texture and unloads the asset. LoadSnapshot returns null when the id, the file or its
 * bytes are missing.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using ZenmeNia;

namespace Game.Snapshot
{
	/// <summary>
	/// 角色拍照器
	/// </summary>
	[CreateAssetMenu(fileName = "role_snapshoter")]
	public class RoleSnapshoter : ScriptableObject
	{
		private const string ASSET_PATH = "snapshot/role_snapshoter";

		private static RoleSnapshoter _instance;
		public static RoleSnapshoter Instance
		{
			get
			{
				// The instance loads on first access from Resources at ASSET_PATH. If that asset
				// is absent, a fresh instance with no configured entries is created instead.
				if (_instance == null)
				{
					_instance = Resources.Load<RoleSnapshoter>(ASSET_PATH);

					if (_instance == null)
					{
                    	_instance = ScriptableObject.CreateInstance<RoleSnapshoter>();
					}
				}

				return _instance;
			}
		}

		[SerializeField] private List<ConfigInfo>							_configInfos = new List<ConfigInfo>();
		
		private Dictionary<RoleSnapshotId, ConfigInfo>						_configInfoDic;
		private Dictionary<RoleSnapshotId, ConfigInfo> ConfigInfoDic
		{
			get
			{
				if (_configInfoDic == null)
				{
					// The lookup is built once, on first use, so later changes to _configInfos are
					// not reflected.
					_configInfoDic = TallenorData.CreateDictionary(_configInfos, info => info.Id);
				}
				
				return _configInfoDic;
			}
		}
		
		private string OutputDirectory { get { return Path.Combine(Application.persistentDataPath, "snapshot"); } }

		public Texture2D LoadSnapshot(RoleSnapshotId snapshotId)
		{
			var info = ConfigInfoDic.GetValue(snapshotId);
			
			if (info == null)
			{
				return null;
			}
						
			var fileFullPath = Path.Combine(OutputDirectory, info.OutputFileName);
			
			if (!File.Exists(fileFullPath))
			{
				return null;
			}
			
			var bytes = File.ReadAllBytes(fileFullPath);
			
			if (bytes.Length <= 0)
			{
				return null;
			}
			
			// The 2x2 size is only a starting point, because LoadImage resizes the texture to the
			// decoded image.
			var texture = new Texture2D(2, 2, TextureFormat.ARGB32, false);
			texture.wrapMode = info.OutputWrapMode;

			// The true argument marks the texture non-readable after upload, so its pixels can't
			// be read back on the CPU.
			ImageConversion.LoadImage(texture, bytes, true);
			
			return texture;
		}
		
		public void SaveSnapshot(RoleSnapshotId snapshotId, Camera camera, GameObject roleGo)
		{
			var info = ConfigInfoDic.GetValue(snapshotId);
			
			if (info == null)
			{
				return;
			}
			
			var snapshotInfo = Resources.Load<RoleSnapshotInfo>(info.InfoAssetPath);
			
			if (snapshotInfo == null)
			{
				return;
			}
			
            // The camera and the role are reconfigured by the info asset as a side effect of this
            // capture.
            var texture = snapshotInfo.Snapshot(camera, roleGo);

			if (texture == null)
			{
				return;
			}
			
			var dirPath = OutputDirectory;
			
			if (!Directory.Exists(dirPath))
			{
				Directory.CreateDirectory(dirPath);
			}
			
			var outputPath = Path.Combine(dirPath, info.OutputFileName);
			var textureBytes = ImageConversion.EncodeToPNG(texture);
			
			File.WriteAllBytes(outputPath, textureBytes);
			
			// Destroy is used in play mode. Outside play mode DestroyImmediate is required,
			// because Destroy is not allowed there.
			if (Application.isPlaying)
			{
				Object.Destroy(texture);
			}
			else
			{
				Object.DestroyImmediate(texture);
			}
			
			// Releases the info asset that was loaded earlier in this call.
			Resources.UnloadAsset(snapshotInfo);
		}
		
		[System.Serializable]
		private class ConfigInfo
		{
			public RoleSnapshotId			Id;
			public string					InfoAssetPath = string.Empty;
			public string					OutputFileName = string.Empty;
			public TextureWrapMode			OutputWrapMode = TextureWrapMode.Clamp;
		}
	}
}
