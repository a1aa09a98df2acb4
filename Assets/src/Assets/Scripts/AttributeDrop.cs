/*
 * Marks a UI slot as a drop target for both attribute drag components and forwards drop results to
 * the assigned attribute shown in it. While something is being dragged, pointer enter sets and
 * pointer exit clears attributeDrop on the dragged object, so its pointer-up handler knows where
 * it was released. The drag handlers call the two ForVis methods to fire events on visibleObj's
 * AssignedAttributeDrag.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Assets.Scripts
{
    public class AttributeDrop : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
    {
        public GameObject visibleObj;
        public GameObject invisibleObj;
        public void OnPointerEnter(PointerEventData eventData)
        {
            System.Console.Write("AttributeDrop OnPointerEnter");
            // pointerDrag is non-null only during a drag, so hovering alone changes nothing. Each
            // assignment has its own try with an empty catch, so a dragged object carrying only
            // one of the two components still gets its field set.
            if (eventData.pointerDrag != null)
            {
                try
                {
                    eventData.pointerDrag.GetComponent<AttributeDrag>().attributeDrop = this.gameObject;
                }
                catch { }
                try
                {
                    eventData.pointerDrag.GetComponent<AssignedAttributeDrag>().attributeDrop = this.gameObject;
                }
                catch { }


            }
        }
        public void OnPointerExit(PointerEventData eventData)
        {
            System.Console.Write("AttributeDrop OnPointerExit");
            if (eventData.pointerDrag != null)
            {
                try
                {
                    // Clearing on exit means a release outside every slot leaves attributeDrop
                    // null, which both drag handlers treat as an invalid drop.
                    eventData.pointerDrag.GetComponent<AttributeDrag>().attributeDrop = null;
                }
                catch { }
                try
                {
                    eventData.pointerDrag.GetComponent<AssignedAttributeDrag>().attributeDrop = null;
                }
                catch { }

            }
        }
        public void OnClickForVis()
        {

            this.visibleObj.GetComponent<AssignedAttributeDrag>().AssignTo.Invoke();

        }
        /// <summary>
        /// currentValue is set before the event fires, so its listeners read the transferred value.
        /// </summary>
        public void OnTransferAssignedAttributeForVis(int transfer)
        {

            // send back the amount that was set back to the original 
            this.visibleObj.GetComponent<AssignedAttributeDrag>().currentValue = transfer;
            this.visibleObj.GetComponent<AssignedAttributeDrag>().TransferAssignedAttribute.Invoke();

        }
    }
}
