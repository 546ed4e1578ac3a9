using DalleMex.CatsApplication;

namespace DalleMex.Presentation
{
    /// <summary>
    /// Decides if dragging by mouse/finger begins or not.
    /// </summary>
    public class CameraPanStatus : PixelModel<PresentationContext>
    {
        /// <summary>
        /// Drag is blocked while any popup is open.
        /// </summary>
        public bool CanStartDrag()
        {
            if (Context.PopupModel.IsSomePopupActive())
            {
                return false;
            }

            return true;
        }
    }
}
