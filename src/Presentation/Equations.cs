using UnityEngine;

namespace DalleMex.Presentation
{
    /// <summary>
    /// Easing equations: the value at time t of a move that starts at a value and changes it by a
    /// given amount over a duration.
    /// </summary>
    public static class Equations
    {
        /// <summary>
        /// Exponential ease out: fast at first, slowing towards the end; exactly start + change
        /// once t reaches the duration.
        /// </summary>
        public static float ExpoEaseOut(float t, int start, int change, float duration)
        {
            return t >= duration ? start + change : change * (-Mathf.Pow(2, -10 * t / duration) + 1) + start;
        }
    }
}
