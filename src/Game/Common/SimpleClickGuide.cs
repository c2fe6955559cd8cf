/*
 * Wraps an animated click-hint sprite: Create instantiates the prefab under a parent, Show
 * activates the sprite with an optional start delay and position, and Hide deactivates it, while
 * _isShowing records which state was last requested.
 */
using UnityEngine;

namespace Game.Common
{
    public class SimpleClickGuide : MonoBehaviour
    {
        [SerializeField] private SpriteAnimaton _entity;
        bool _isShowing = false;

        void Start()
        {
            // Start hides the sprite only if Show has not already been called, for example
            // straight after Create but before Start ran.
            if(!_isShowing)
            {
                Hide();
            }
        }

        public static SimpleClickGuide Create(Transform parent)
        {
            return ZenmeNia.TallenorLoad.Instantiate<SimpleClickGuide>("simple_click_guide", parent, ZenmeNia.TallenorLoad.TransStayOption.Non);
        }

        public void Show(float delayTime = 0)
        {
            _isShowing = true;
            
            _entity.StartDelay = delayTime;
            _entity.gameObject.SetActive(true);
        }

        public void Show(Vector3 worldPos, float delayTime = 0)
        {
            worldPos.z = _entity.transform.position.z;

            _entity.transform.position = worldPos;

            Show(delayTime);
        }

        public void Hide()
        {
            _isShowing = false;

            _entity.gameObject.SetActive(false);
        }
    }
}
