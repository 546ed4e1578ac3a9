// Stand-in for Anima2D (2D skeletal animation): the sprite mesh renderer and the bone, and the
// DOTween shortcuts on the sprite mesh. They hold what the game sets on them; nothing is skinned or
// drawn.
using UnityEngine;

namespace Anima2D
{
    public class SpriteMeshInstance : MonoBehaviour
    {
        [SerializeField] private Material m_Material;

        public Material sharedMaterial
        {
            get { return m_Material; }
            set { m_Material = value; }
        }

        public Color color = Color.white;
    }

    public class Bone2D : MonoBehaviour
    {
    }
}

namespace DG.Tweening
{
    /// <summary>
    /// DOTween shortcuts for the sprite mesh, on its color as for a SpriteRenderer.
    /// </summary>
    public static class DOTweenModuleAnima2D
    {
        public static Tweener DOColor(this Anima2D.SpriteMeshInstance target, Color endValue, float duration)
        {
            return ShortcutTweener.To(
                target,
                () => new[] { target.color.r, target.color.g, target.color.b, target.color.a },
                v => target.color = new Color(v[0], v[1], v[2], v[3]),
                new[] { endValue.r, endValue.g, endValue.b, endValue.a },
                duration);
        }

        public static Tweener DOFade(this Anima2D.SpriteMeshInstance target, float endValue, float duration)
        {
            return ShortcutTweener.To(
                target,
                () => new[] { target.color.a },
                v => target.color = new Color(target.color.r, target.color.g, target.color.b, v[0]),
                new[] { endValue },
                duration);
        }
    }
}
