using System;

/// <summary>
/// Listeners called by Dispatch; see SignalBase.
/// </summary>
public class Signal : SignalBase<Action>
{
    public void Dispatch()
    {
        foreach (var handler in Handlers())
        {
            handler();
        }
    }
}
