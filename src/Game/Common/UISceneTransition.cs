/*
 * Wraps UIFullScreenTransition as a coroutine scene transition. TransitionInAsync creates the
 * overlay on first use, picks a random stop point and yields until the fade-in and partial fill
 * finish. TransitionOutAsync yields until the fill and fade-out finish, then destroys the overlay,
 * so the next transition builds a fresh one.
 */
using System.Collections;
using ZenmeNia;
using UnityEngine;

namespace Game.Common
{
    public class UISceneTransition : TallenorSceneTransitionBase
    {
        [SerializeField] private UIFullScreenTransition _transitionPrefab = null;
        private UIFullScreenTransition _transition = null;

        [SerializeField] private Vector2 _inProgressRange = new Vector2(0.3f, 0.7f);

        public override IEnumerator TransitionInAsync()
        {
            if (_transition == null)
            {
                _transition = TallenorLoad.Instantiate<UIFullScreenTransition>(_transitionPrefab.gameObject, transform,
                    TallenorLoad.TransStayOption.Local);
            }

            // A new stop point is drawn for every transition in, by default between 0.3 and 0.7.
            _transition.InProgress = Random.Range(_inProgressRange.x, _inProgressRange.y);

            bool isTransiting = true;

            _transition.TransitionIn(() => { isTransiting = false; });

            yield return new WaitWhile(() => isTransiting);
        }

        public override IEnumerator TransitionOutAsync()
        {
            if (_transition == null)
            {
                // With no prior TransitionInAsync there is no overlay, so the coroutine ends at
                // once.
                yield break;
            }

            bool isTransiting = true;

            _transition.TransitionOut(() => { isTransiting = false; });

            yield return new WaitWhile(() => isTransiting);

            Object.Destroy(_transition.gameObject);
            _transition = null;
        }
    }
}
