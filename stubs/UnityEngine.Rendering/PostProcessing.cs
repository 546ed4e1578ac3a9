// Stand-in for the Unity post-processing stack (UnityEngine.Rendering.PostProcessing).
// The game imports this namespace but uses nothing from it; a namespace exists only with a type
// in it, so it holds this one internal placeholder.
namespace UnityEngine.Rendering.PostProcessing
{
    internal static class Placeholder
    {
    }
}
