using System;

/// <summary>
/// Listeners called by Dispatch with 2 arguments; see SignalBase.
/// </summary>
public class Signal<T1, T2> : SignalBase<Action<T1, T2>>
{
    public void Dispatch(T1 arg1, T2 arg2)
    {
        foreach (var handler in Handlers())
        {
            handler(arg1, arg2);
        }
    }
}
