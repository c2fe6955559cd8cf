// Stand-in for the publisher framework's GameView: a MonoBehaviour injected from the shared binder when it wakes.
using strange.extensions.injector.impl;
using UnityEngine;

namespace TabTale
{
    /// <summary>
    /// Awake injects the [Inject] members, then OnRegister, then adds the listeners, so a view made
    /// in a frame hears what is dispatched later in it; OnDestroy removes them, then OnUnRegister.
    /// </summary>
    public class GameView : MonoBehaviour
    {
        protected virtual void Awake()
        {
            InjectionBinder.Instance.Inject(this);
            OnRegister();
            AddListeners();
        }

        protected virtual void OnRegister()
        {
        }

        protected virtual void OnUnRegister()
        {
        }

        protected virtual void Start()
        {
        }

        protected virtual void OnEnable()
        {
        }

        protected virtual void OnDisable()
        {
        }

        protected virtual void OnDestroy()
        {
            RemoveListeners();
            OnUnRegister();
        }

        protected virtual void AddListeners()
        {
        }

        protected virtual void RemoveListeners()
        {
        }
    }
}
