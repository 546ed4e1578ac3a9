// Stand-in for the Unity engine's art assets: a Sprite or Material is a blank placeholder that
// only has a name (the stand-in ships no art).
namespace UnityEngine
{
    public class Sprite : Object
    {
        /// <summary>A blank sprite has no pixels, so its bounds are empty.</summary>
        public Bounds bounds => default(Bounds);
    }

    public class Material : Object
    {
    }
}
