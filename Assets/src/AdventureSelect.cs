/*
 * Raises Clicked for every pointer click on this object; IsSelected is only stored and is never
 * read here.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;

public class AdventureSelect : MonoBehaviour, IPointerClickHandler {

    public Button.ButtonClickedEvent Clicked = new Button.ButtonClickedEvent();

    public bool IsSelected { get; set; }


    public void OnPointerClick(PointerEventData eventData)
    {
        Clicked.Invoke();
    }
}
