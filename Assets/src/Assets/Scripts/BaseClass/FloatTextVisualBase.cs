/*
 * Spawns a short-lived floating number under this object for a change, signed and colored by its
 * direction, starts the copy's animation and destroys it liveTime seconds later.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.BaseClass
{
    public class FloatTextVisualBase : MonoBehaviour
    {
        public GameObject template;

        public Color gainColor = new Color32(79, 133, 94, 255);
        public Color lossColor = new Color32(133, 79, 79, 255);

        public float liveTime = 3.0f;

        public void FloatText(float change)
        {
            var go = GameObject.Instantiate(template);
            go.transform.SetParent(transform, false);
            go.transform.position = transform.position;

            Text offsetText = go.GetComponent<Text>();

            // Only positive changes get a + sign and the gain color; zero and negative values use
            // the loss color and their own text, e.g. 2 gives "+2", -3 gives "-3" and 0 gives "0".
            if (change > 0)
            {
                offsetText.text = "+" + change;
                offsetText.color = gainColor;
            }
            else
            {
                offsetText.text = change.ToString();
                offsetText.color = lossColor;
            }
            // The Go trigger is set at once only when the copy is active in the hierarchy;
            // otherwise a one-shot SingleActionOnUpdate is attached to set it from its update.
            if (go.activeInHierarchy)
            {
                go.GetComponent<Animator>().SetTrigger("Go");
            }
            else
            {
                var onUpdate = go.AddComponent<SimpleBind.Utilities.SingleActionOnUpdate>();
                onUpdate.OnUpdateAction = () =>
                {
                    go.GetComponent<Animator>().SetTrigger("Go");
                };
                onUpdate.OnlyOnce = true;
            }

            // Destruction is timed from the spawn, whether or not the animation has started.
            GameObject.Destroy(go, liveTime);
        }
    }
}
