// Stand-in for the Unity engine's profiler markers (Unity.Profiling).
// The game imports this namespace but uses nothing from it; a namespace exists only with a type
// in it, so it holds this one internal placeholder.
namespace Unity.Profiling
{
    internal static class Placeholder
    {
    }
}
