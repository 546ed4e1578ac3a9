// Stand-in for the Unity engine's UI layout and input parts (UnityEngine.UI): ScrollRect,
// HorizontalLayoutGroup and GraphicRaycaster hold their settings; no layout is computed and no
// input is read.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour
    {
        public enum MovementType
        {
            Unrestricted,
            Elastic
        }

        [SerializeField] private MovementType m_MovementType = MovementType.Elastic;

        public MovementType movementType
        {
            get { return m_MovementType; }
            set { m_MovementType = value; }
        }

        /// <summary>Stops the scroll's inertia; nothing scrolls by itself here.</summary>
        public void StopMovement()
        {
        }
    }

    public class HorizontalLayoutGroup : LayoutGroup
    {
    }

    public class GraphicRaycaster : BaseRaycaster
    {
    }
}
