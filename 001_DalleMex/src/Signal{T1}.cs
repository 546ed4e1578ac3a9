using System;
using System.Collections.Generic;

/// <summary>
/// Listeners called by Dispatch with one argument. A handler is held once, however often it is
/// added. Dispatch calls the listeners held when it starts, newest first; one removed meanwhile is
/// skipped, one added meanwhile waits for the next dispatch.
/// </summary>
public class Signal<T1>
{
    private class Listener
    {
        public Action<T1> Handler;
        public bool Once;
        public bool Removed;
    }

    private readonly List<Listener> _listeners = new List<Listener>();

    public void Add(Action<T1> handler)
    {
        Add(handler, false);
    }

    /// <summary>
    /// The handler is removed before its first call.
    /// </summary>
    public void AddOnce(Action<T1> handler)
    {
        Add(handler, true);
    }

    public void Remove(Action<T1> handler)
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

    public void Dispatch(T1 arg1)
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

            listener.Handler(arg1);
        }
    }

    private void Add(Action<T1> handler, bool once)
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
