/*
 * Shows one replay's screenshot in a carousel slot. SetInfo ignores null; otherwise it frees the
 * previously loaded texture and sprite and loads the screenshot file into new ones. OnDestroy
 * frees them too, because textures and sprites created at runtime are not released together with
 * the view.
 */
using System.IO;
using Game.Contest;
using TabTale;
using UnityEngine;
using UnityEngine.UI;

namespace Game.Replay
{
	public class GameReplayItemView : GameView
	{
		[SerializeField]
		private Image m_SceneShot;

		[SerializeField]
		private GameObject m_EmptySign;

		private ContestReplayItemData m_ReplayData;

		private Texture2D m_Texture2D;

		private Sprite m_Sprite2D;

		public RectTransform rectTransform => m_SceneShot.rectTransform;

		public void SetInfo(ContestReplayItemData replayData)
		{
			if (replayData != null)
			{
				m_ReplayData = replayData;
				ClearAsset();
				m_EmptySign.SetActive(replayData == null);
				InitTexture();
			}
		}

		private void InitTexture()
		{
			if (m_ReplayData == null)
			{
				m_SceneShot.enabled = false;
				return;
			}
			m_SceneShot.enabled = true;
			// If there is no shot path, or no file at the load path, no new sprite is assigned.
			if (string.IsNullOrEmpty(m_ReplayData.shotPath))
			{
				return;
			}
			string loadPath = ContestData.GetLoadPath(m_ReplayData.shotPath);
			if (File.Exists(loadPath))
			{
				byte[] data = File.ReadAllBytes(loadPath);
				// The 2×2 size is only a starting size: LoadImage resizes the texture to the
				// image. markNonReadable drops the CPU-side copy after upload.
				Texture2D texture2D = new Texture2D(2, 2, TextureFormat.RGBA32, mipChain: false);
				texture2D.LoadImage(data, markNonReadable: true);
				m_Texture2D = texture2D;
				m_Sprite2D = texture2D.TextureToSprite();
				m_SceneShot.sprite = m_Sprite2D;
			}
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();
			ClearAsset();
		}

		private void ClearAsset()
		{
			if (m_Texture2D != null)
			{
				Object.Destroy(m_Texture2D);
				m_Texture2D = null;
			}
			if (m_Sprite2D != null)
			{
				Object.Destroy(m_Sprite2D);
				m_Texture2D = null;
			}
		}
	}
}
