using System;

/// <summary>
/// Listeners called by Dispatch with 1 argument; see SignalBase.
/// </summary>
public class Signal<T1> : SignalBase<Action<T1>>
{
    public void Dispatch(T1 arg1)
    {
        foreach (var handler in Handlers())
        {
            handler(arg1);
        }
    }
}
