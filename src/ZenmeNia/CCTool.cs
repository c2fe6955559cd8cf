using System;
using System.Linq;
using Game;
using UnityEngine;

namespace ZenmeNia
{
    public static class CCTool
    {
        /// <summary>Unity's built-in UI layer, where the UI camera sits.</summary>
        private const int UILayer = (int)GameLayerID.UI;

        private static long _lastTimeStamp;

        /// <summary>
        /// The first enabled camera on the UI layer. UI is placed with it as an orthographic
        /// camera; with none, UI world positions are screen pixels (an overlay canvas).
        /// </summary>
        private static Camera UICamera
        {
            get { return Camera.allCameras.FirstOrDefault(c => c.gameObject.layer == UILayer); }
        }

        /// <summary>A sprite showing the whole texture, pivot at its centre; null for no texture.</summary>
        public static Sprite TextureToSprite(Texture2D texture)
        {
            if (texture == null)
            {
                return null;
            }
            return Sprite.Create(texture, new Rect(0f, 0f, texture.width, texture.height), new Vector2(0.5f, 0.5f));
        }

        /// <summary>
        /// The local time to the millisecond as digits (yyyyMMddHHmmssfff), for file names; a call in
        /// the same millisecond as the last one gets the next number, so no two are equal.
        /// </summary>
        public static string GetTime()
        {
            long stamp = long.Parse(DateTime.Now.ToString("yyyyMMddHHmmssfff"));
            _lastTimeStamp = stamp > _lastTimeStamp ? stamp : _lastTimeStamp + 1;
            return _lastTimeStamp.ToString();
        }

        /// <summary>The screen position (pixels) of a UI element's world position.</summary>
        public static Vector3 GetUIToScreenPos(Vector3 uiWorldPos)
        {
            Camera uiCamera = UICamera;
            return uiCamera == null ? uiWorldPos : uiCamera.WorldToScreenPoint(uiWorldPos);
        }

        /// <summary>The UI world position under a screen position (pixels).</summary>
        public static Vector3 GetScreenToUIWorldPos(Vector3 screenPos)
        {
            Camera uiCamera = UICamera;
            return uiCamera == null ? screenPos : uiCamera.ScreenToWorldPoint(screenPos);
        }
    }
}
