using System;

/// <summary>
/// Listeners called by Dispatch with 5 arguments; see SignalBase.
/// </summary>
public class Signal<T1, T2, T3, T4, T5> : SignalBase<Action<T1, T2, T3, T4, T5>>
{
    public void Dispatch(T1 arg1, T2 arg2, T3 arg3, T4 arg4, T5 arg5)
    {
        foreach (var handler in Handlers())
        {
            handler(arg1, arg2, arg3, arg4, arg5);
        }
    }
}
