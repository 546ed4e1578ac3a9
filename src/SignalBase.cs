using System;
using System.Collections.Generic;

/// <summary>
/// The listeners of a Signal. A handler is held once, however often it is added. Dispatch calls
/// the listeners held when it starts, newest first; one removed meanwhile is skipped, one added
/// meanwhile waits for the next dispatch.
/// </summary>
public abstract class SignalBase<THandler> where THandler : Delegate
{
    private class Listener
    {
        public THandler Handler;
        public bool Once;
        public bool Removed;
    }

    private readonly List<Listener> _listeners = new List<Listener>();

    public void Add(THandler handler)
    {
        Add(handler, false);
    }

    /// <summary>
    /// The handler is removed before its first call.
    /// </summary>
    public void AddOnce(THandler handler)
    {
        Add(handler, true);
    }

    public void Remove(THandler handler)
    {
        for (int i = 0; i < _listeners.Count; i++)
        {
            if (_listeners[i].Handler.Equals(handler))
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

    /// <summary>
    /// The handlers to call for one dispatch, in the order above.
    /// </summary>
    protected IEnumerable<THandler> Handlers()
    {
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

            yield return listener.Handler;
        }
    }

    private void Add(THandler handler, bool once)
    {
        foreach (var listener in _listeners)
        {
            if (listener.Handler.Equals(handler))
            {
                return;
            }
        }

        _listeners.Add(new Listener {Handler = handler, Once = once});
    }
}
