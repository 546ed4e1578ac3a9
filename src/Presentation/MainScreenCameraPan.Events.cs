using DalleMex.Common;

namespace DalleMex.Presentation
{
    public partial class MainScreenCameraPan
    {
        /// <summary>
        /// Raised when a press starts a drag of the city camera.
        /// </summary>
        public struct OnCameraPanStart : IEvent
        {
        }

        /// <summary>
        /// Raised when the drag of the city camera ends.
        /// </summary>
        public struct OnCameraPanEnd : IEvent
        {
        }

        /// <summary>
        /// Raised once per drag, when it has moved or lasted long enough to count as a pan.
        /// </summary>
        public struct OnCameraPanDetected : IEvent
        {
        }
    }
}
