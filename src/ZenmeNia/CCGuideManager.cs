namespace ZenmeNia
{
    using UnityEngine;

    /// <summary>
    /// The tutorial hand: made under a UI parent, it taps at the point it is last shown at.
    /// </summary>
    public class CCGuideManager : MonoBehaviour
    {
        private const float MoveTime = 0.3f;

        public static CCGuideManager Create(Transform parent)
        {
            return TallenorLoad.Instantiate<CCGuideManager>("guide_hand", parent, TallenorLoad.TransStayOption.Non);
        }

        /// <summary>Shows the hand tapping at a world position; with moveIn it glides there from where it was.</summary>
        public void ShowHandClick(Vector3 worldPos, bool moveIn = true)
        {
            LeanTween.cancel(gameObject);
            gameObject.SetActive(true);
            transform.localScale = Vector3.one;
            if (moveIn)
            {
                LeanTween.move(gameObject, worldPos, MoveTime);
            }
            else
            {
                transform.position = worldPos;
            }
            LeanTween.scale(gameObject, Vector3.one * 0.85f, 0.4f).setLoopPingPong();
        }
    }
}
