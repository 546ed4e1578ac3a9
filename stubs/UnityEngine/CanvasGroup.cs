// Stand-in for the Unity engine's CanvasGroup: it holds the group's alpha and input flags.
namespace UnityEngine
{
    public class CanvasGroup : Component
    {
        public float alpha { get; set; } = 1f;

        public bool interactable { get; set; } = true;
    }
}
