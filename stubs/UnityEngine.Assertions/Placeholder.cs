// Stand-in for the Unity engine's assertions (UnityEngine.Assertions).
// The game imports this namespace but uses nothing from it; a namespace exists only with a type
// in it, so it holds this one internal placeholder.
namespace UnityEngine.Assertions
{
    internal static class Placeholder
    {
    }
}
