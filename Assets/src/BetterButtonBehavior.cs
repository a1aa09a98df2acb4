/*
 * Makes a Button inside a scrolling list respond to a held pointer sliding onto or off it, while
 * still passing drags to the enclosing ScrollRect. When the pointer enters with the left mouse
 * button held, the handler selects and presses the Button and, if override handling is on,
 * disables the ScrollRect. When it exits, the handler releases the Button, hands the press and
 * drag targets back to the ScrollRect, and re-enables it half a second later unless another button
 * has claimed the drag. Drag events are forwarded by hand to the ScrollRect. Start must run before
 * any handler, because it fetches both components.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;


[RequireComponent(typeof(UnityEngine.UI.Button))]
public class BetterButtonBehavior : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerUpHandler, IBeginDragHandler, IDragHandler, IEndDragHandler, IPointerDownHandler
{
    private Button m_button;
    private bool m_isPointerInside;
    private ScrollRect m_scrollRectParent;
    /// <summary>
    /// Set only while a drag that began on this button is forwarded to a ScrollRect; cleared in
    /// OnEndDrag.
    /// </summary>
    private bool m_isDragging;

    public UnityEvent PointerUp = new UnityEvent();
    /// <summary>
    /// Static, so it is shared by every instance: the last event data seen by any of these buttons,
    /// read by the delayed re-enable check.
    /// </summary>
    static PointerEventData m_lastPointerEventDataAnyBehavior;
    public bool OverrideScrollRectHandling = true;

    void Start()
    {
        m_button = GetComponent<Button>();
        m_scrollRectParent = GetComponentInParent<ScrollRect>();
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        m_isPointerInside = true;

        Debug.Log("On Pointer Enter: " + gameObject.name);

        // During a drag with override handling off, entering only records that the pointer is
        // inside; the Button is not pressed.
        if (m_isDragging && !OverrideScrollRectHandling)
            return;

        if (Input.GetMouseButton(0))
        {

            m_button.OnSelect(eventData);
            // Pointing pointerPress and pointerDrag at this object sends the later up and drag
            // events here, not to the object where the press began.
            eventData.pointerPress = this.gameObject;
            m_button.OnPointerDown(eventData);
            eventData.pointerDrag = this.gameObject;

            if (OverridingScrollRectHandling())
            {
                m_scrollRectParent.enabled = false;
            }
        }

        m_lastPointerEventDataAnyBehavior = eventData;
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        m_isPointerInside = false;

        Debug.Log("On Pointer Exit: " + gameObject.name);

        m_button.OnDeselect(eventData);
        m_button.OnPointerUp(eventData);

        if (OverridingScrollRectHandling())
        {
            // Only an ongoing drag is handed back to the ScrollRect; a plain press that slides off
            // leaves those targets as they were.
            if (eventData.dragging)
            {
                eventData.pointerPress = m_scrollRectParent.gameObject;
                eventData.pointerDrag = m_scrollRectParent.gameObject;
            }

            // The 0.5 second delay lets a neighbouring button's enter handler claim pointerDrag
            // first; if one does, the check keeps the ScrollRect disabled.
            Invoke("CheckAndEnableScrollRect", 0.5f);

        }

        m_lastPointerEventDataAnyBehavior = eventData;

    }

    void CheckAndEnableScrollRect()
    {
        if (m_lastPointerEventDataAnyBehavior.pointerDrag == null || m_lastPointerEventDataAnyBehavior.pointerDrag == m_scrollRectParent.gameObject)
        {
            m_scrollRectParent.enabled = true;
        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        // PointerUp fires only while the pointer is still over this button, so releasing after
        // sliding off does nothing.
        if (m_isPointerInside)
        {
            Debug.Log("On Pointer Up: " + gameObject.name);
            PointerUp.Invoke();
        }

        if (OverridingScrollRectHandling())
        {
            m_scrollRectParent.enabled = true;
        }

        m_lastPointerEventDataAnyBehavior = eventData;

    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        if (m_scrollRectParent != null)
        {
            m_isDragging = true;

            Debug.Log("On Begin Drag: " + gameObject.name);

            // The press and drag are moved to the ScrollRect so the event system keeps routing
            // this drag to it once it begins.
            eventData.pointerPress = m_scrollRectParent.gameObject;
            eventData.pointerDrag = m_scrollRectParent.gameObject;
            m_scrollRectParent.OnBeginDrag(eventData);

            if (!OverrideScrollRectHandling)
            {
                m_button.OnDeselect(eventData);
                m_button.OnPointerUp(eventData);
            }
        }

        m_lastPointerEventDataAnyBehavior = eventData;

    }

    public void OnDrag(PointerEventData eventData)
    {
        if (m_scrollRectParent != null)
        {
            m_scrollRectParent.OnDrag(eventData);
        }

        m_lastPointerEventDataAnyBehavior = eventData;

    }

    public void OnEndDrag(PointerEventData eventData)
    {

        if (m_scrollRectParent != null)
        {
            m_isDragging = false;

            Debug.Log("On End Drag: " + gameObject.name);

            m_scrollRectParent.OnEndDrag(eventData);
        }

        m_lastPointerEventDataAnyBehavior = eventData;
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        if (OverridingScrollRectHandling())
        {
            m_scrollRectParent.enabled = false;
        }

        m_lastPointerEventDataAnyBehavior = eventData;
    }

    private bool OverridingScrollRectHandling()
    {
        return OverrideScrollRectHandling && m_scrollRectParent != null;
    }

}
