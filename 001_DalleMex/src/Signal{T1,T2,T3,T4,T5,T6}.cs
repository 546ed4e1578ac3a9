using System;
using System.Collections.Generic;

/// <summary>
/// Listeners called by Dispatch with 6 arguments. A handler is held once, however often it is
/// added. Dispatch calls the listeners held when it starts, newest first; one removed meanwhile is
/// skipped, one added meanwhile waits for the next dispatch.
/// </summary>
public class Signal<T1, T2, T3, T4, T5, T6>
{
    private class Listener
    {
        public Action<T1, T2, T3, T4, T5, T6> Handler;
        public bool Once;
        public bool Removed;
    }

    private readonly List<Listener> _listeners = new List<Listener>();

    public void Add(Action<T1, T2, T3, T4, T5, T6> handler)
    {
        Add(handler, false);
    }

    /// <summary>
    /// The handler is removed before its first call.
    /// </summary>
    public void AddOnce(Action<T1, T2, T3, T4, T5, T6> handler)
    {
        Add(handler, true);
    }

    public void Remove(Action<T1, T2, T3, T4, T5, T6> handler)
    {
        for (int i = 0; i < _listeners.Count; i++)
        {
            if (_listeners[i].Handler == handler)
            {
                _listeners[i].Removed = true;
                _listeners.RemoveAt(i);
                return;
            }
        }
    }

    public void RemoveAll()
    {
        foreach (var listener in _listeners)
        {
            listener.Removed = true;
        }

        _listeners.Clear();
    }

    public void Dispatch(T1 arg1, T2 arg2, T3 arg3, T4 arg4, T5 arg5, T6 arg6)
    {
        if (_listeners.Count == 0)
        {
            return;
        }

        var listeners = _listeners.ToArray();
        for (int i = listeners.Length - 1; i >= 0; i--)
        {
            var listener = listeners[i];
            if (listener.Removed)
            {
                continue;
            }

            if (listener.Once)
            {
                Remove(listener.Handler);
            }

            listener.Handler(arg1, arg2, arg3, arg4, arg5, arg6);
        }
    }

    private void Add(Action<T1, T2, T3, T4, T5, T6> handler, bool once)
    {
        foreach (var listener in _listeners)
        {
            if (listener.Handler == handler)
            {
                return;
            }
        }

        _listeners.Add(new Listener {Handler = handler, Once = once});
    }
}
