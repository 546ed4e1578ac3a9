using DG.Tweening;

/// <summary>
/// Calls back once after a delay in seconds, through DOTween; the returned tween can be killed to
/// cancel the call.
/// </summary>
public static class DelayedCall
{
    public static Tween To(TweenCallback callback, float delay)
    {
        return DOVirtual.DelayedCall(delay, callback);
    }
}
