/*
 * Gives an Image a hover look: on pointer enter it takes HoverColor and the Filled type, and on
 * exit NormalColor and Sliced, with IsHover tracking which. With no Image assigned, both handlers
 * do nothing and IsHover stays as it was.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class HoverAttributeUpdate : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    [SerializeField]
    public Color NormalColor;
    [SerializeField]
    public Color HoverColor;

    public Image Image;
    public bool IsHover;

    public void OnPointerEnter(PointerEventData eventData)
    {
        if(Image != null)
        {
            Image.color = HoverColor;
            Image.type = Image.Type.Filled;
            IsHover = true;
        }
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        if(Image != null)
        {
            Image.color = NormalColor;
            Image.type = Image.Type.Sliced;
            IsHover = false;
        }
    }
}
