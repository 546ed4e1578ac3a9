// Stand-in for the Unity engine's SortingGroup (UnityEngine.Rendering): it holds the group's draw
// order; nothing is drawn.
namespace UnityEngine.Rendering
{
    public sealed class SortingGroup : Component
    {
        [SerializeField] private int m_SortingOrder;

        public int sortingOrder
        {
            get { return m_SortingOrder; }
            set { m_SortingOrder = value; }
        }
    }
}
