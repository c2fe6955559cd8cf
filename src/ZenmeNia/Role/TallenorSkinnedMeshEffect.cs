namespace ZenmeNia
{
    using UnityEngine;

    /// <summary>
    /// The shimmer on a dress item just put on: its material's flash fades from full to none over
    /// half a second, then the effect goes.
    /// </summary>
    public class TallenorSkinnedMeshEffect : MonoBehaviour
    {
        private const string FLASH_PROPERTY = "_FlashAmount";
        private const float DURATION = 0.5f;

        private Material m_Material;
        private float m_Time;

        public static void Create(SkinnedMeshRenderer renderer)
        {
            TallenorSkinnedMeshEffect effect = renderer.gameObject.AddComponent<TallenorSkinnedMeshEffect>();
            effect.m_Material = renderer.material;
            effect.m_Material.SetFloat(FLASH_PROPERTY, 1f);
        }

        private void Update()
        {
            m_Time += Time.deltaTime;
            m_Material.SetFloat(FLASH_PROPERTY, Mathf.Clamp01(1f - m_Time / DURATION));
            if (m_Time >= DURATION)
            {
                Destroy(this);
            }
        }
    }
}
