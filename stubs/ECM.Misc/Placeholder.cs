// Stand-in for the Easy Character Movement helpers (ECM.Misc).
// The game imports this namespace but uses nothing from it; a namespace exists only with a type
// in it, so it holds this one internal placeholder.
namespace ECM.Misc
{
    internal static class Placeholder
    {
    }
}
