// Stand-in for the Procedural UI Image plugin (UnityEngine.UI.ProceduralImage).
// The game imports this namespace but uses nothing from it; a namespace exists only with a type
// in it, so it holds this one internal placeholder.
namespace UnityEngine.UI.ProceduralImage
{
    internal static class Placeholder
    {
    }
}
