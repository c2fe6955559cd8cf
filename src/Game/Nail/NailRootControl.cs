using UnityEngine;

namespace Game.Nail
{
    /// <summary>
    /// The role's nails, the "nailRoot" prefab: one nail model per shape (shape 0 is bare nails,
    /// none shown); the shown one takes the polish colour as its main texture and the sticker
    /// pattern as its first layer. Index 0 of a colour or pattern clears it.
    /// </summary>
    public class NailRootControl : MonoBehaviour
    {
        private SkinnedMeshRenderer m_CurShape;

        /// <summary>Shows the nails of that shape, bare of colour and pattern the first time.</summary>
        public void SetShape(int index)
        {
            if (m_CurShape != null)
            {
                m_CurShape.gameObject.SetActive(false);
                m_CurShape = null;
            }
            if (index <= 0)
            {
                return;
            }

            string shapeName = string.Format("shape_{0:D3}", index);
            Transform shape = transform.Find(shapeName);
            if (shape == null)
            {
                shape = new GameObject(shapeName).transform;
                shape.SetParent(transform, false);
                shape.gameObject.AddComponent<SkinnedMeshRenderer>();
            }
            shape.gameObject.SetActive(true);
            m_CurShape = shape.GetComponent<SkinnedMeshRenderer>();
        }

        public void SetColor(int index)
        {
            SetTexture("_MainTex", "texture/nailcolor/nailcolor_{0:D3}", index);
        }

        public void SetPattern(int index)
        {
            SetTexture("_LayerTex1", "texture/pattern/pattern_{0:D3}", index);
        }

        private void SetTexture(string property, string pathFormat, int index)
        {
            if (m_CurShape == null)
            {
                return;
            }
            Texture texture = index > 0 ? Resources.Load<Texture>(string.Format(pathFormat, index)) : null;
            m_CurShape.material.SetTexture(property, texture);
        }
    }
}
