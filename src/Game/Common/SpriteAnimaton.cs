using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Game.Common
{
    /// <summary>
    /// Plays its sprites one after another on its image, in a loop. Each time it is enabled the
    /// image stays off for StartDelay seconds first.
    /// </summary>
    public class SpriteAnimaton : MonoBehaviour
    {
        [SerializeField] private Image _image;
        [SerializeField] private Sprite[] _sprites;
        [SerializeField] private float _frameTime = 0.1f;

        public float StartDelay { get; set; }

        private void OnEnable()
        {
            StartCoroutine(Play());
        }

        private IEnumerator Play()
        {
            _image.enabled = false;
            yield return new WaitForSeconds(StartDelay);
            _image.enabled = true;
            for (int i = 0; _sprites.Length > 0; i = (i + 1) % _sprites.Length)
            {
                _image.sprite = _sprites[i];
                yield return new WaitForSeconds(_frameTime);
            }
        }
    }
}
