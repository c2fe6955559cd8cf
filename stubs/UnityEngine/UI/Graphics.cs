// Stand-in for Unity UI's graphics (Text, Image): their values are kept; nothing is drawn.
namespace UnityEngine.UI
{
    using System.Collections;

    public abstract class Graphic : MonoBehaviour
    {
        [SerializeField]
        private Color m_Color = Color.white;

        [SerializeField]
        private Material m_Material;

        public bool raycastTarget = true;

        public RectTransform rectTransform => transform as RectTransform;

        /// <summary>The rectangle a UI transform covers on the screen, its world units taken as pixels.</summary>
        internal static Rect ScreenRect(RectTransform rt)
        {
            if (rt == null) return new Rect();
            Vector3 scale = rt.lossyScale;
            Rect local = rt.rect;
            Vector3 p = rt.position;
            return new Rect(p.x + local.x * scale.x, p.y + local.y * scale.y, local.width * scale.x, local.height * scale.y);
        }

        public virtual Color color
        {
            get { return m_Color; }
            set { m_Color = value; }
        }

        public virtual Material material
        {
            get { return m_Material; }
            set { m_Material = value; }
        }

        /// <summary>The material drawn with: the graphic's own, as no mask modifies it.</summary>
        public virtual Material materialForRendering => material;

        /// <summary>The alpha the graphic is drawn with, on top of its colour.</summary>
        private float m_Alpha = 1f;
        private Coroutine m_AlphaFade;

        /// <summary>Fades the drawn alpha to alpha over duration; at once while the graphic is inactive.</summary>
        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
        {
            StopCoroutine(m_AlphaFade);
            if (!gameObject.activeInHierarchy || duration <= 0f)
            {
                m_Alpha = alpha;
                return;
            }
            m_AlphaFade = StartCoroutine(FadeAlpha(alpha, duration, ignoreTimeScale));
        }

        private IEnumerator FadeAlpha(float alpha, float duration, bool ignoreTimeScale)
        {
            float from = m_Alpha;
            float start = ignoreTimeScale ? Time.unscaledTime : Time.time;
            for (float elapsed = 0f; elapsed < duration;)
            {
                yield return null;
                elapsed = (ignoreTimeScale ? Time.unscaledTime : Time.time) - start;
                m_Alpha = Mathf.Lerp(from, alpha, elapsed / duration);
            }
        }
    }

    public class Text : Graphic
    {
        [SerializeField]
        private string m_Text = string.Empty;
        [SerializeField]
        private int m_FontSize = 14;

        public string text
        {
            get { return m_Text; }
            set { m_Text = value; }
        }

        /// <summary>The height the text needs: one font size per line; without font metrics lines are not wrapped.</summary>
        public float preferredHeight => m_Text.Split('\n').Length * m_FontSize;
    }

    public class Image : Graphic
    {
        public enum Type
        {
            Simple,
            Sliced,
            Tiled,
            Filled,
        }

        public Type type;

        [SerializeField]
        private Sprite m_Sprite;
        [SerializeField]
        private float m_FillAmount = 1f;

        public Sprite sprite
        {
            get { return m_Sprite; }
            set { m_Sprite = value; }
        }

        /// <summary>Sizes the image's RectTransform to its sprite's pixel size.</summary>
        public void SetNativeSize()
        {
            if (m_Sprite != null && transform is RectTransform rectTransform) rectTransform.sizeDelta = m_Sprite.rect.size;
        }

        public float fillAmount
        {
            get { return m_FillAmount; }
            set { m_FillAmount = Mathf.Clamp01(value); }
        }
    }
}
