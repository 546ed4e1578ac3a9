// Stand-in for the Unity engine's UI event system (UnityEngine.EventSystems): the event system,
// the raycaster base and the pointer-down handler. No input is read; the game's own code
// and tests call the handlers.
namespace UnityEngine.EventSystems
{
    public class EventSystem : UIBehaviour
    {
    }

    public abstract class BaseRaycaster : UIBehaviour
    {
    }

    public interface IPointerDownHandler : IEventSystemHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }
}
