/*
 * Shows modal dialogs when view or error signals arrive, and removes them when their view model
 * raises Close. Each dialog gets a new overlay cloned from BlockOverlay and placed above the
 * existing children. A content view cloned from DialogContent then goes above that overlay and is
 * bound to the view model. Both objects are kept in a dictionary keyed by the view model. On close
 * the handler unsubscribes, gives both objects to a CanvasFader to fade and destroy if one is
 * found, and drops the entry. Errors take the same path as a one-button dialog titled "Error".
 */
using System;
using System.Collections.Generic;
using Assets.Scripts;
using Assets.Signals;
using Assets.ViewModels.Dialogs;
using Assets.ViewModels.Interfaces;
using NortaTec.Core.ErrorHandling;
using SimpleBind.DataBinding;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts
{
    public class DialogManager : MonoBehaviour
    {
        /// <summary>
        /// Holds the overlay and content instances made for one open dialog.
        /// OriginalBlockOverlayColor is read from the overlay prefab before any opacity override.
        /// </summary>
        public class DialogTracker
        {
            public GameObject BlockOverlay;

            public GameObject View;

            public Color OriginalBlockOverlayColor;
        }

        public Transform ParentTransform;

        public GameObject BlockOverlay;

        public GameObject DialogContent;

        /// <summary>
        /// Holds one entry per open dialog. Add throws if the same view model is shown again while
        /// it is still open. The entry count drives CheckBlockOverlayActive.
        /// </summary>
        private readonly Dictionary<IDialogViewModel, DialogTracker> m_dialogToBlockOverlay = new Dictionary<IDialogViewModel, DialogTracker>();

        private void Awake()
        {
            ErrorSignals.Error.AddListener(ErrorHandler);
            ViewSignals.ShowDialog.AddListener(ShowDialogHandler);
            ViewSignals.ShowDialogAdv.AddListener(ShowDialogAdvHandler);
        }

        /// <summary>
        /// Keeps the prefab's RGB and replaces only alpha. For example, 0.3 gives an overlay at 30%
        /// opacity.
        /// </summary>
        private void ShowDialogAdvHandler(IDialogViewModel dialogViewModel, float blockingOpacity)
        {
            ShowDialog(dialogViewModel, blockingOpacity);
        }

        private void ShowDialogHandler(IDialogViewModel dialogViewModel)
        {
            ShowDialog(dialogViewModel);
        }

        private void ErrorHandler(String message)
        {
        	// The OK callback is empty, so pressing OK only runs the normal Close path.
        	var dialogViewModel = new OkDialogViewModel ("Error", message, delegate {
        		// do nothing
        	});
            ShowDialog(dialogViewModel);
        }

        /// <summary>
        /// A null blockingOpacity leaves the overlay with the prefab's color. The overlay is
        /// created before the content so that the content becomes the later sibling.
        /// </summary>
        private void ShowDialog(IDialogViewModel dialogViewModel, float? blockingOpacity = null)
        {
            DialogTracker dialogTracker = new DialogTracker();

            dialogTracker.BlockOverlay = CreateBlockOverlay();
            dialogTracker.OriginalBlockOverlayColor = BlockOverlay.GetComponent<Image>().color;

            if (blockingOpacity.HasValue)
            {
                // For example, a prefab color of (0,0,0,0.6) with blockingOpacity 0.2 becomes
                // (0,0,0,0.2).
                dialogTracker.BlockOverlay.GetComponent<Image>().color =
                    new Color(dialogTracker.OriginalBlockOverlayColor.r,
                        dialogTracker.OriginalBlockOverlayColor.g,
                        dialogTracker.OriginalBlockOverlayColor.b,
                        blockingOpacity.Value);
            }

            dialogViewModel.Close += DialogViewModelClosed;

            dialogTracker.View = Instantiate(DialogContent);
            dialogTracker.View.transform.SetParent(ParentTransform, false);
            // Moving the view to last sibling after its overlay draws it above its own overlay and
            // above every earlier dialog.
            dialogTracker.View.transform.SetAsLastSibling();
            dialogTracker.View.SetActive(true);
            // Setting the binding value hands the view model to the view's bound widgets.
            dialogTracker.View.GetComponent<BindingContext>().Value = dialogViewModel;

            m_dialogToBlockOverlay.Add(dialogViewModel, dialogTracker);
        }

        /// <summary>
        /// Clones the overlay prefab under ParentTransform as the last sibling, so it covers
        /// everything drawn before it.
        /// </summary>
        private GameObject CreateBlockOverlay()
        {
            var blockOverlay = Instantiate(BlockOverlay);
            blockOverlay.transform.SetParent(ParentTransform, false);
            blockOverlay.transform.SetAsLastSibling();
            blockOverlay.SetActive(true);

            return blockOverlay;
        }

        /// <summary>
        /// The sender must be the shown view model. Unsubscribing first means a second Close from
        /// the same model does not reach this handler.
        /// </summary>
        private void DialogViewModelClosed(object sender, EventArgs e)
        {
            IDialogViewModel dialogViewModel = sender as IDialogViewModel;

            if (dialogViewModel != null)
            {
                dialogViewModel.Close -= DialogViewModelClosed;
            }

            DialogTracker dialogTracker;
            if (m_dialogToBlockOverlay.TryGetValue(dialogViewModel, out dialogTracker))
            {
				// A fader inside the dialog's own hierarchy is preferred. It receives both objects
				// so it can destroy them after the fade.
				CanvasFader canvasFader = dialogTracker.View.GetComponentInChildren<CanvasFader>();
				if (canvasFader != null)
				{
					canvasFader.BlockOverlayToDestroy = dialogTracker.BlockOverlay;
					canvasFader.DialogContentToDestroy = dialogTracker.View;
					canvasFader.Wipeout();
				}
				else 
				{
					// Otherwise it searches all children of the parent, which include other
					// dialogs and overlays. The first CanvasFader found there performs the wipe.
					canvasFader = dialogTracker.View.transform.parent.GetComponentInChildren<CanvasFader> ();
	                if (canvasFader != null)
	                {
	                    canvasFader.BlockOverlayToDestroy = dialogTracker.BlockOverlay;
	                    canvasFader.DialogContentToDestroy = dialogTracker.View;
	                    canvasFader.Wipeout();
	                }
	                else 
	                {
	                	// With no fader anywhere, the content view and its overlay are destroyed at once.
	                	Destroy(dialogTracker.View);
	                	Destroy(dialogTracker.BlockOverlay);
	                }
				}
                // Removing the entry lets CheckBlockOverlayActive return false once the last
                // dialog has closed.
                m_dialogToBlockOverlay.Remove(dialogViewModel);
            }
        }

        /// <summary>
        /// True while at least one dialog shown here has not yet raised Close.
        /// </summary>
        public bool CheckBlockOverlayActive()
        {
            return m_dialogToBlockOverlay.Count != 0;
        }

    }
}
