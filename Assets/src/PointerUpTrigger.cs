/*
 * Invokes OnPointerUpEvent on each completed click on this object, with press and release both
 * over it; PointerEvent is a UnityEvent that carries PointerEventData.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class PointerUpTrigger : MonoBehaviour, IPointerClickHandler
{
    public UnityEvent OnPointerUpEvent = new UnityEvent();

    public void OnPointerClick(PointerEventData eventData)
    {
        OnPointerUpEvent.Invoke();
    }
}

public class PointerEvent : UnityEvent<PointerEventData>
{
}
