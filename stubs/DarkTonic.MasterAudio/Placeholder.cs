// Stand-in for the Master Audio plugin (DarkTonic.MasterAudio).
// The game imports this namespace but uses nothing from it; a namespace exists only with a type
// in it, so it holds this one internal placeholder.
namespace DarkTonic.MasterAudio
{
    internal static class Placeholder
    {
    }
}
