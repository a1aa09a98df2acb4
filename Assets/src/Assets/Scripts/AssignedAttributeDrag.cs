/*
 * Lets an attribute that is already assigned be dragged with the pointer between drop slots. On
 * pointer down, a highlighted clone takes the original's place in the layout while the original is
 * lifted into a higher container and follows the cursor. Drop slots write themselves into
 * attributeDrop as the pointer enters and leaves them. On pointer up the original goes back to the
 * clone's slot and fires AssignTo, nothing, or a transfer followed by AssignToAndClear, depending
 * on where it was released. DragStarted and DragEnded are dispatched around each drag.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;



namespace Assets.Scripts
{
    public class AssignedAttributeDrag :  MonoBehaviour, IDragHandler, IPointerDownHandler, IPointerUpHandler
    {
        /// <summary>
        /// Screen position of the object at pointer down; only its z depth is reused, so cursor
        /// positions are unprojected at the object's original depth.
        /// </summary>
        private Vector3 screenPoint;
        /// <summary>
        /// World-space gap between the object and the cursor at pointer down. OnDrag adds it back
        /// each time, so the object keeps its grab point instead of snapping its pivot to the
        /// cursor.
        /// </summary>
        private Vector3 offset;
        /// <summary>
        /// Set and cleared by AttributeDrop while the pointer is over a slot during a drag. After a
        /// swap, pointer up restores it to the value it had before the drag.
        /// </summary>
        public GameObject attributeDrop;
        public GameObject AttributeDropTemplate;
        /// <summary>
        /// Value handed to the target slot's visible object when this attribute is dropped onto a
        /// different slot.
        /// </summary>
        public int currentValue = 0;

        /// <summary>
        /// Placeholder created at pointer down and destroyed at pointer up; OnDrag and OnPointerUp
        /// both use it, so they need an earlier OnPointerDown.
        /// </summary>
        GameObject clone;

        public UnityEvent AssignTo;
        public UnityEvent AssignToAndClear;
        public UnityEvent TransferAssignedAttribute;
        void Start()
        {
            //get the clickable radius butting for image to 0.5
            GetComponent<Image>().alphaHitTestMinimumThreshold = 0.5f;
        }
        /// <summary>
        /// Keeps the placeholder's label equal to the dragged label, then unprojects the cursor at
        /// the stored depth and adds the grab offset.
        /// </summary>
        public void OnDrag(PointerEventData eventData)
        {
            clone.GetComponentInChildren<Text>().text = gameObject.GetComponentInChildren<Text>().text;
            var cursorPoint = new Vector3(Input.mousePosition.x, Input.mousePosition.y, screenPoint.z);
            var cursorPosition = Camera.main.ScreenToWorldPoint(cursorPoint) + offset;
            transform.position = cursorPosition;
        }
        public void OnPointerDown(PointerEventData eventData)
        {

            this.screenPoint = Camera.main.WorldToScreenPoint(this.gameObject.transform.position);
            this.offset = this.gameObject.transform.position - Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, screenPoint.z));

            /*Cloning the attribute*/
            clone = Instantiate(gameObject);
            // Instantiate copies this component as well, including attributeDrop, so the clone
            // remembers the slot the drag started from. Parenting it with worldPositionStays false
            // at the same sibling index puts it exactly where the original sat.
            clone.transform.SetParent(this.gameObject.transform.parent, false);
            clone.transform.SetSiblingIndex(this.gameObject.transform.GetSiblingIndex());
            clone.transform.GetComponent<ColorValue>().IsSelected = true;

            // Leaving the layout and moving under the template's grandparent, with its world
            // position kept, lets the original move freely. As last sibling it draws above the
            // other children, and with raycastTarget off, pointer events reach the drop slots
            // beneath it.
            this.gameObject.GetComponent<LayoutElement>().ignoreLayout = true;
            gameObject.transform.SetParent(AttributeDropTemplate.transform.parent.parent, true);
            gameObject.transform.SetAsLastSibling();
            gameObject.GetComponent<Image>().raycastTarget = false;
            Assets.Signals.ViewSignals.DragStarted.Dispatch(this.gameObject);
        }
        public void OnPointerUp(PointerEventData eventData)
        {
            if (attributeDrop == null)
            {
                //didn't hit a valid drop location so return to original position
                this.gameObject.transform.SetParent(clone.transform.parent, false);
                this.gameObject.transform.SetSiblingIndex(clone.transform.GetSiblingIndex());
                this.gameObject.GetComponent<LayoutElement>().ignoreLayout = false;

                // AssignTo fires after the object is back in its slot, even though no slot was
                // hit.
                AssignTo.Invoke();
            }
            else if (attributeDrop.Equals(clone.GetComponent<AssignedAttributeDrag>().attributeDrop))
            {
                //back to the same position
                this.gameObject.transform.SetParent(clone.transform.parent, false);
                this.gameObject.transform.SetSiblingIndex(clone.transform.GetSiblingIndex());
                this.gameObject.GetComponent<LayoutElement>().ignoreLayout = false;
            }
            else
            {

                // swapping it with the current attribute
                this.attributeDrop.GetComponent<AttributeDrop>().OnTransferAssignedAttributeForVis(currentValue);

                // The target slot has already received currentValue through
                // OnTransferAssignedAttributeForVis when AssignToAndClear fires.
                AssignToAndClear.Invoke();
                this.gameObject.transform.SetParent(clone.transform.parent, false);
                this.gameObject.transform.SetSiblingIndex(clone.transform.GetSiblingIndex());
                // During the drag, attributeDrop was set to the target slot; copying the clone's
                // value back restores the slot the drag started from.
                attributeDrop = clone.GetComponent<AssignedAttributeDrag>().attributeDrop;

                this.gameObject.GetComponent<LayoutElement>().ignoreLayout = false;
            }
            // All reads of the clone's transform happen above this line, and Destroy removes the
            // clone at the end of the frame.
            Destroy(clone);

            //restore the raycast setting and tell the attribute drag panel it is safe to realign
            this.gameObject.GetComponent<Image>().raycastTarget = true;
            Assets.Signals.ViewSignals.DragEnded.Dispatch(this.gameObject);
            
        }


    }
}
