/*
 * Lets an unassigned attribute be dragged onto a drop slot. Pointer down leaves a highlighted
 * clone in the original's layout slot, takes the original out of the layout, moves it last among
 * its siblings in the same parent and turns off its raycasts so the slots under it get enter and
 * exit events. Dragging moves it with the cursor and keeps the grab offset. On release over a slot
 * it fires its own Select event and then the slot's OnClickForVis; otherwise it goes back to the
 * clone's position.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;



namespace Assets.Scripts
{
    public class AttributeDrag : MonoBehaviour, IDragHandler, IPointerDownHandler, IPointerUpHandler
    {
        private Vector3 screenPoint;
        private Vector3 offset;
        /// <summary>
        /// Set by AttributeDrop on pointer enter and cleared on pointer exit; null at release means
        /// no slot was under the pointer.
        /// </summary>
        public GameObject attributeDrop;
        public Text text;
        GameObject clone;
        public UnityEvent Select;
        void Start()
        {
            //get the clickable radius butting for image to 0.5
            GetComponent<Image>().alphaHitTestMinimumThreshold = 0.5f;
        }
        public void OnDrag(PointerEventData eventData)
        {
            //keep the text consistent
            clone.GetComponentInChildren<Text>().text = gameObject.GetComponentInChildren<Text>().text;
            var cursorPoint = new Vector3(Input.mousePosition.x, Input.mousePosition.y, screenPoint.z);
            var cursorPosition = Camera.main.ScreenToWorldPoint(cursorPoint) + offset;
            transform.position = cursorPosition;
        }
        public void OnPointerDown(PointerEventData eventData)
        {

            this.screenPoint = Camera.main.WorldToScreenPoint(this.gameObject.transform.position);
            // screenPoint keeps the object's depth and offset keeps the grab point; OnDrag reuses
            // both on every call.
            this.offset = this.gameObject.transform.position - Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, screenPoint.z));

            /*Cloning the attribute*/
            clone = Instantiate(gameObject);
            clone.transform.SetParent(this.gameObject.transform.parent,false);
            clone.transform.SetSiblingIndex(this.gameObject.transform.GetSiblingIndex());

            /*highlight the new clone*/
            clone.transform.GetComponent<ColorValue>().IsSelected = true;

            this.gameObject.GetComponent<LayoutElement>().ignoreLayout = true;
            // Unlike the assigned variant, the object stays in its own parent and is only moved
            // last, so it draws over its siblings.
            gameObject.transform.SetAsLastSibling();
            gameObject.GetComponent<Image>().raycastTarget = false;
            Assets.Signals.ViewSignals.DragStarted.Dispatch(this.gameObject);
        }
        public void OnPointerUp(PointerEventData eventData)
        {
            // Only this branch restores the sibling index and layout participation; after a drop
            // onto a slot, the object stays where it was released.
            if (attributeDrop == null)
            {
                //dropped to an invalid location
                this.gameObject.transform.SetParent(clone.transform.parent, false);
                this.gameObject.transform.SetSiblingIndex(clone.transform.GetSiblingIndex());
                this.gameObject.GetComponent<LayoutElement>().ignoreLayout = false;
            }
            else
            {
               // Select fires before the slot's OnClickForVis, which invokes AssignTo on the
               // slot's visible object.
               gameObject.GetComponent<AttributeDrag>().Select.Invoke();
                attributeDrop.GetComponent<AttributeDrop>().OnClickForVis();
            }
            Destroy(clone);

            //reset raycast setting of attribute and tell attribute panel it is safe to do layout
            this.gameObject.GetComponent<Image>().raycastTarget = true;
            Assets.Signals.ViewSignals.DragEnded.Dispatch(this.gameObject);

        }


    }
}
