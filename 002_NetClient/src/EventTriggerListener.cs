using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Pointer callbacks of one object as plain delegates: Set(go) gives the object's listener (adding
/// it once), and its onDown, onUp, onClick and onExit fields are called with the object when the
/// pointer goes down on it, up, clicks it or leaves it. Assigning a field replaces the handler.
/// </summary>
public class EventTriggerListener : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler, IPointerExitHandler
{
    public delegate void VoidDelegate(GameObject _go);

    public VoidDelegate onDown;
    public VoidDelegate onUp;
    public VoidDelegate onClick;
    public VoidDelegate onExit;

    public static EventTriggerListener Set(GameObject _go)
    {
        return UGUITool.AddMissingComponent<EventTriggerListener>(_go);
    }

    public void OnPointerDown(PointerEventData _eventData)
    {
        if (onDown != null)
        {
            onDown(gameObject);
        }
    }

    public void OnPointerUp(PointerEventData _eventData)
    {
        if (onUp != null)
        {
            onUp(gameObject);
        }
    }

    public void OnPointerClick(PointerEventData _eventData)
    {
        if (onClick != null)
        {
            onClick(gameObject);
        }
    }

    public void OnPointerExit(PointerEventData _eventData)
    {
        if (onExit != null)
        {
            onExit(gameObject);
        }
    }
}
