/*
 * Builds display text for an item from its attribute keys. InitializeItem, called by derived
 * classes, sets the name with a quantity prefix when there is more than one. It then fills Details
 * from the first matching category among weapon, armor, coin and treasure, leaving Details
 * untouched for other items. Refresh is an empty hook for derived classes.
 */
using NortaTec.Adventures.Data.AdventureModels;
using SimpleBind.EventBinding;
using System;
using System.Collections.ObjectModel;

namespace Assets.ViewModels.AdventureRunner
{
    public class BaseItemViewModel
    {
        #region Construction

        public BaseItemViewModel()
        {
        }

        #endregion Construction

        #region Properties

        public AdventureObject Item { get; protected set; }

        public String Name { get; protected set; }

        public String Details { get; protected set; }

        public ObservableCollection<Command> CommandList { get; protected set; }

        #endregion

        #region Methods

        public virtual void Refresh()
        {
            // Default is to do nothing.
        }

        protected void InitializeItem(AdventureObject item)
        {
            Item = item;

            Name = item.Name;
            // A fresh empty command list is created on each initialization, so derived classes add
            // their commands afterwards.
            CommandList = new ObservableCollection<Command>();

            float quantity = item.GetAttributeValueOrZero("QTY");
            if (quantity > 1)
            {
                // Example: QTY 3 gives "3" followed by the item's PluralName.
                Name = string.Format("{0} {1}", quantity, item.PluralName);
            }

            // Weapon?
            if (item.GetAttributeOrNull("WEPN") != null)
            {
                int dice = (int)item.GetAttributeValueOrZero("DICE");
                int adds = (int)item.GetAttributeValueOrZero("ADDS");

                // Example traces: dice 0 and adds 2 give "(2 Adds)"; dice 1 and adds 0 give "(1
                // die)"; dice 3 and adds -2 give "(3 dice - 2)". Dice 0 with adds 0 falls to the
                // last branch as "(0 dice + 0)".
                if (dice == 0 && adds != 0)
                {
                    Details = "(" + adds + " Adds)";
                }
                else if (dice != 0 && adds == 0)
                {
                    Details = "(" + dice + (dice == 1 ? " die" : " dice") + ")";                }
                else
                {
                    Details = "(" + dice + (dice == 1 ? " die " : " dice ") + (adds >= 0 ? "+ " : "- ") + Math.Abs(adds) + ")";                }
            }
            else if (item.HasAttribute("ARMR"))
            {
                int hits = (int)item.GetAttributeValueOrZero("HITS");

                Details = "(" + hits + " armor)";
            }
            else if (item.HasAttribute("COIN"))
            {
                // A single coin gets an explicit "1" before its singular Name, while several coins
                // already received the plural form above.
                if (quantity == 1)
                {
                    Name = string.Format("{0} {1}", quantity, item.Name);
                }
            }
            else if (item.HasAttribute("TREAS"))
            {
                // The total value is the per-item GPV times the quantity, so GPV 50 with QTY 2
                // gives "(100 GP)".
                Details = "(" + item.GetAttributeValueOrZero("GPV") * quantity + " GP)";
            }
        }

        #endregion
    }
}
