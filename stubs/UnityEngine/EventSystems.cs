// Stand-in for UnityEngine.EventSystems (UnityEngine.UI.dll): the pointer handler interfaces and
// their event data. There is no raycasting event system here; PlayerLoop.Tap (PlayerLoop.Input.cs)
// delivers a tap to an object the way a finger does.
namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        // Active and enabled, as Unity's UIBehaviour.IsActive.
        internal bool IsActive()
        {
            return enabled && gameObject != null && gameObject.activeInHierarchy;
        }
    }

    public interface IEventSystemHandler
    {
    }

    public interface IPointerDownHandler : IEventSystemHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerUpHandler : IEventSystemHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }

    public interface IPointerClickHandler : IEventSystemHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public abstract class AbstractEventData
    {
    }

    public class BaseEventData : AbstractEventData
    {
    }

    public class PointerEventData : BaseEventData
    {
        // Screen position of the pointer, in pixels.
        public Vector2 position { get; set; }
    }
}
