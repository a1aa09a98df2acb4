/*
 * The start of the game, on the scene's first object. Awake makes sure a UnityTaskManager sits on
 * the same object (it registers itself as the ITaskManager and pumps the main-thread queue). Start
 * runs after every scene object's Awake, so the managers already listen to the signals of the
 * start-up; it creates the ApplicationViewModel and hands it to this object's BindingContext, the
 * binding source of the UI.
 */
using Assets.ViewModels;
using SimpleBind.DataBinding;
using UnityEngine;

namespace Assets.Scripts
{
    [RequireComponent(typeof(BindingContext))]
    public class ApplicationStart : MonoBehaviour
    {
        private void Awake()
        {
            if (GetComponent<UnityTaskManager>() == null)
            {
                gameObject.AddComponent<UnityTaskManager>();
            }
        }

        private void Start()
        {
            GetComponent<BindingContext>().Value = new ApplicationViewModel();
        }
    }
}
