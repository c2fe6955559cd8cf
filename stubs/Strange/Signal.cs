// Stand-in for StrangeIoC signals: typed events whose listeners are called in the order they were added.
using System;
using System.Collections.Generic;

namespace strange.extensions.signal.impl
{
    /// <summary>A listener is kept once, however often it is added.</summary>
    public abstract class BaseSignal<TListener> where TListener : Delegate
    {
        private readonly List<TListener> m_Listeners = new List<TListener>();

        public void AddListener(TListener callback)
        {
            if (!m_Listeners.Contains(callback)) m_Listeners.Add(callback);
        }

        public void RemoveListener(TListener callback)
        {
            m_Listeners.Remove(callback);
        }

        /// <summary>Listeners added or removed during a dispatch take effect from the next one.</summary>
        protected void Each(Action<TListener> call)
        {
            foreach (TListener listener in m_Listeners.ToArray()) call(listener);
        }
    }

    public class Signal : BaseSignal<Action>
    {
        public void Dispatch() => Each(l => l());
    }

    public class Signal<T> : BaseSignal<Action<T>>
    {
        public void Dispatch(T a) => Each(l => l(a));
    }

    public class Signal<T, U> : BaseSignal<Action<T, U>>
    {
        public void Dispatch(T a, U b) => Each(l => l(a, b));
    }

    public class Signal<T, U, V> : BaseSignal<Action<T, U, V>>
    {
        public void Dispatch(T a, U b, V c) => Each(l => l(a, b, c));
    }
}
