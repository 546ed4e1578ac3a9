// Stand-in for the Unity engine's AnimationCurve and RuntimeAnimatorController: blank placeholders,
// as no animation data is loaded here.
using System;

namespace UnityEngine
{
    public class RuntimeAnimatorController : Object
    {
    }

    /// <summary>A curve with no keys: it evaluates to 0.</summary>
    [Serializable]
    public class AnimationCurve
    {
        public float Evaluate(float time)
        {
            return 0f;
        }
    }
}
