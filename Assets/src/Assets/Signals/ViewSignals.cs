/*
 * Static app-wide signals for showing dialogs, floating value text and rewarded videos, for
 * discarding an extra item, and for the start and end of a drag. ShowDialogAdv and FloatValueText
 * also carry a float.
 */
using Assets.ViewModels.Interfaces;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Core.Signals;

namespace Assets.Signals
{
    public class ViewSignals
    {
        public static Signal<IDialogViewModel> ShowDialog = new Signal<IDialogViewModel>();
        public static Signal<IDialogViewModel, float> ShowDialogAdv = new Signal<IDialogViewModel, float>();

        public static Signal <string, float> FloatValueText = new Signal<string, float>();

        public static Signal ShowRewardedVideo = new Signal();
        public static Signal<AdventureObject> DiscardExtraItem = new Signal<AdventureObject>();
        public static Signal<object> DragStarted = new Signal<object>();
        public static Signal<object> DragEnded = new Signal<object>();
    }
}
