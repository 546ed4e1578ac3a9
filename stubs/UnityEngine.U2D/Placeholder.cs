// Stand-in for the Unity engine's 2D sprite tools (UnityEngine.U2D).
// The game imports this namespace but uses nothing from it; a namespace exists only with a type
// in it, so it holds this one internal placeholder.
namespace UnityEngine.U2D
{
    internal static class Placeholder
    {
    }
}
