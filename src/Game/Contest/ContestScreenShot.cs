/*
 * Captures the screen through a cloned camera and saves it as a PNG in a "contest" folder under
 * persistent data. CloneCamera must run before PlayShot, which captures with the clone and then
 * destroys it. Only the tick-based file name is stored in ContestData, not the full path, and the
 * ScreenShot step signal goes out after the optional callback.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using System;
using ZenmeNia;

namespace Game.Contest {
    public class ContestScreenShot : TabTale.GameView
    {
        [Inject]
        public ContestData m_ContestData { get; set; }

        [SerializeField]
        Camera m_Camera;
        Camera m_CameraShot;

        public IEnumerator PlayShot(Action end) {
            // Waiting for the end of the frame lets rendering finish before the pixels are read.
            yield return new WaitForEndOfFrame();
            string directory = Path.Combine(Application.persistentDataPath, "contest");
            if (!Directory.Exists(directory)) {
                Directory.CreateDirectory(directory);
            }

            // Ticks give a new name for each shot, so earlier screenshots are not overwritten.
            string filePath = $"{System.DateTime.Now.Ticks.ToString()}.png";
            string fullPath = Path.Combine(directory, filePath);
            Debug.LogError("screenshot path = "+ fullPath);
            Rect rect = new Rect(0, 0, Screen.width, Screen.height);
            Texture2D texture = CCShot.GetScreenShotWithRect(rect, m_CameraShot, TextureFormat.RGB24);
            byte[] bytes = texture.EncodeToPNG();
            m_ContestData.screenShotPath = filePath;
            // The bytes are already encoded, so the texture can be freed before the file write.
            Destroy(texture);
            File.WriteAllBytes(fullPath, bytes);
            Destroy(m_CameraShot.gameObject);
            if (end != null)
                end();

            ContestSignals.ContestStepSingal.Dispatch(ContestSceneStep.ScreenShot);
        }

        public void CloneCamera() {
            // The clone shares the original's parent, so it sees from the same pose.
            m_CameraShot = Instantiate(m_Camera, m_Camera.transform.parent);
            m_CameraShot.depth = 0;
            m_CameraShot.cullingMask = -2147483647;
        }

        public Camera CameraShot {
            get { return m_CameraShot; }
        }
    }
}
