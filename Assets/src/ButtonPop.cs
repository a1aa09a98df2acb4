/*
 * Drives an Animator's ButtonDown flag from pointer events: true on press or on entering with the
 * left mouse button held, false on release or exit.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ButtonPop : MonoBehaviour, IPointerDownHandler, IPointerEnterHandler, IPointerUpHandler, IPointerExitHandler
{
  public Animator animator;

  public void OnPointerDown(PointerEventData eventData)
  {
    animator.SetBool("ButtonDown", true);
  }

  public void OnPointerEnter(PointerEventData eventData)
  {
    if (Input.GetMouseButton(0))
    {
      animator.SetBool("ButtonDown", true);
    }
  }

  public void OnPointerUp(PointerEventData eventData)
  {
    animator.SetBool("ButtonDown", false);
  }

  public void OnPointerExit(PointerEventData eventData)
  {
    animator.SetBool("ButtonDown", false);
  }
}
