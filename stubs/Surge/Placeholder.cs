// Stand-in for the Surge tween library (Surge).
// The game imports this namespace but uses nothing from it; a namespace exists only with a type
// in it, so it holds this one internal placeholder.
namespace Surge
{
    internal static class Placeholder
    {
    }
}
