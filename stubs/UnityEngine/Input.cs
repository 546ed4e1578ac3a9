// Stand-in for the Unity engine's Input: there is no touch screen or mouse here, so no touch is
// down, no button is pressed and the pointer rests at the screen's corner.
using System;

namespace UnityEngine
{
    public enum TouchPhase
    {
        Began,
        Ended
    }

    public struct Touch
    {
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        public static int touchCount => 0;

        public static Vector3 mousePosition => Vector3.zero;

        public static Touch GetTouch(int index)
        {
            throw new ArgumentException("Index out of bounds.");
        }

        public static bool GetMouseButtonDown(int button)
        {
            return false;
        }

        public static bool GetMouseButtonUp(int button)
        {
            return false;
        }
    }
}
