// Stand-in for the Unity engine's textures (Texture, RenderTexture): blank placeholders, since no
// art is loaded or drawn here.
namespace UnityEngine
{
    public class Texture : Object
    {
    }

    public class RenderTexture : Texture
    {
    }
}
