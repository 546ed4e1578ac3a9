// Stand-in for the Unity engine's Preserve: keeps code from being stripped (nothing is stripped here).
using System;

namespace UnityEngine.Scripting
{
    public sealed class PreserveAttribute : Attribute
    {
    }
}
