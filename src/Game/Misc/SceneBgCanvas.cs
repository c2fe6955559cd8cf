/*
 * Fits a world-space background canvas to its camera's view. Align places the canvas in front of
 * the camera at a clamped distance, sizes it to fill the view frustum at that depth, then scales
 * the content image to cover the canvas while keeping the sprite's aspect. The steps must run in
 * that order, because sizing reads the clamped distance and content fitting reads the size just
 * set.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Game.Misc
{
    public class SceneBgCanvas : MonoBehaviour
    {
        [SerializeField] Canvas _bgCanvas;
        [SerializeField] Image _bgContentImage;
        /// <summary>
        /// When true, Start runs Align once; otherwise Align must be called from code or from the
        /// inspector context menu.
        /// </summary>
        [SerializeField] bool _alignOnStart = true;
        [SerializeField] float _cameraDistance = 10;
  
        void Start()
        {
            if (_alignOnStart)
            {
                this.Align();
            }
        }
    
        public Canvas BgCanvas
        {
            get
            {
                // Falls back to a Canvas on this GameObject when none is assigned.
                if (_bgCanvas == null)
                {
                    _bgCanvas = GetComponent<Canvas>();
                }
                return _bgCanvas;
            }
        }
    
        public float CameraDistance
        {
            get
            {
                return _cameraDistance;
            }
            set
            {
                _cameraDistance = value;
            }
        }
    
        [ContextMenu("align")]
        public void Align()
        {
            // Without a canvas or its worldCamera there is nothing to align against, so it returns
            // silently.
            if (this.BgCanvas == null || this.BgCanvas.worldCamera == null)
            {
                return;
            }
        
            if (BgCanvas.renderMode != RenderMode.WorldSpace)
            {
                Debug.LogError("SceneBgCanvas ONLY support align in world space !");
                return;
            }
         
            this.AlignTransform();
            this.AlignSize();
            this.AlignContent();
        }

        private void AlignTransform()
        {
            Camera camera = this.BgCanvas.worldCamera;
            float nearClipPlane = camera.nearClipPlane * 1.01f;
            float farClipPlane = camera.farClipPlane * 0.99f;
            // Keeps the canvas just inside the clip planes so it is not culled; with near 0.3 and
            // far 1000, the distance is limited to 0.303 to 990.
            _cameraDistance = Mathf.Clamp(_cameraDistance, nearClipPlane, farClipPlane);
        
            Vector3 posInCamera = camera.transform.TransformPoint(new Vector3(0, 0, _cameraDistance));
        
            Transform bgTransform = this.BgCanvas.transform;
            bgTransform.position    = posInCamera;
            bgTransform.rotation    = camera.transform.rotation;
        }
    
        private void AlignSize()
        {
            RectTransform bgTransform = this.BgCanvas.transform as RectTransform;
            if (bgTransform == null)
            {
                return;
            }

            Camera camera = this.BgCanvas.worldCamera;
            float halfFov = this.BgCanvas.worldCamera.fieldOfView / 2;
            // Frustum height at distance d is 2·d·tan(fov/2); for d 10 and fov 60 that is about
            // 11.55, and a 16:9 view then gives a width of about 20.53.
            float height = this._cameraDistance * Mathf.Tan(Mathf.Deg2Rad * halfFov) * 2;
            float width = height * camera.pixelWidth / camera.pixelHeight;

            bgTransform.sizeDelta = new Vector2(width, height);
        }
    
        public Image BgContentImage
        {
            get
            {
                if (_bgContentImage == null)
                {
                    _bgContentImage = GetComponentInChildren<Image>();
                }
                return _bgContentImage;
            }
        }
    
        private void AlignContent()
        {
            if (this.BgContentImage == null)
            {
                return;
            }

            RectTransform parent = this.BgCanvas.transform as RectTransform;
            if (parent == null)
            {
                return;
            }

            Vector2 parentSize = parent.sizeDelta;
            Vector2 contentSize = this._bgContentImage.sprite != null ? this.BgContentImage.sprite.rect.size : Vector2.one;
            RectTransform content = this.BgContentImage.rectTransform;
        
            // Cover fit: a 20.53x11.55 canvas (aspect 1.78) with a 1024x512 sprite (aspect 2.0)
            // takes this branch and becomes 23.1x11.55, so the width overflows; a wider canvas
            // matches width instead. With no sprite, the content is treated as square.
            if (parentSize.x / parentSize.y <= contentSize.x / contentSize.y)
            {
                content.sizeDelta = new Vector2(parentSize.y * contentSize.x / contentSize.y, parentSize.y);
            }
            else
            {
                content.sizeDelta = new Vector2(parentSize.x, parentSize.x * contentSize.y / contentSize.x);
            }

        }
    }
}
