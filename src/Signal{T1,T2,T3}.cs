using System;

/// <summary>
/// Listeners called by Dispatch with 3 arguments; see SignalBase.
/// </summary>
public class Signal<T1, T2, T3> : SignalBase<Action<T1, T2, T3>>
{
    public void Dispatch(T1 arg1, T2 arg2, T3 arg3)
    {
        foreach (var handler in Handlers())
        {
            handler(arg1, arg2, arg3);
        }
    }
}
