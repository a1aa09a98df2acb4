/*
 * Shows a character's inventory outside an adventure, with item rows that act against a shared
 * merchant. Initialize stores the back action, fills the inherited character state, copies the
 * display strings, builds the header and then makes sure the merchant is loaded. The base class
 * builds each row through the two overrides, and every row receives the same cached merchant.
 * GotoVault and GotoMerchant replace the top-level view model through NavigationSignals.
 */
using Assets.ViewModels.Common;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Data.DataPersistance.Interfaces;
using NortaTec.Adventures.Signals;
using NortaTec.Core.Services;
using SimpleBind.EventBinding;
using System;
using Assets.ViewModels.ExistingCharacters;

namespace Assets.ViewModels.AdventureRunner
{
    public class OutOfAdventureCharacterInventoryViewModel : CharacterInventoryViewModel
    {
        private Action m_goBackAction;
        /// <summary>
        /// Loaded lazily from the persistence system on first need and then reused by every row and
        /// by the merchant screen.
        /// </summary>
        private Merchant m_merchant;

        public OutOfAdventureCharacterInventoryViewModel()
        {

        }

        public string Name { get; private set; }
        public string Kindred { get; private set; }
        public string Type   { get; private set; }
        public string Level { get; private set; }

        public OutOfAdventureCharacterInventoryViewModel Initialize(Character character, Action goBackAction)
        {
            m_goBackAction = goBackAction;
            InitializeCharacter(character);
            Name = character.Name;
            Kindred = character.Race.Name;
            Type = character.Type.Name;
            Level = character.GetAttributeValueOrZero("LVL").ToString();
            Header = new CommonHeaderViewModel()
            {
                Title = Character.Name + " Information",
                BackCommand = new Command("Return to Character Details", goBackAction)
            };

            InitializeMerchant();
            return this;
        }

        private void InitializeMerchant()
        {
            if (m_merchant == null)
            {
                m_merchant = Provider.Get<IDataPersistanceSystem>().LoadMerchant();
            }
        }

        /// <summary>
        /// If the base class builds rows before Initialize reaches its own InitializeMerchant call,
        /// this guard loads the merchant first so no row gets a null one.
        /// </summary>
        protected override BaseItemViewModel BuildEquipmentInventoryItem(AdventureObject item)
        {
            InitializeMerchant();
            return new OutOfAdventureInventoryItemViewModel(Character, m_merchant, item);
        }

        protected override BaseItemViewModel BuildTreasureInventoryItem(AdventureObject item)
        {
            InitializeMerchant();
            return new OutOfAdventureInventoryItemViewModel(Character, m_merchant, item);
        }

        public void GotoVault()
        {
            var viewModel = new OutOfAdventureCharacterVaultViewModel().Initialize(Character, m_goBackAction);
            NavigationSignals.SetTopLevelViewModel.Dispatch(viewModel);
        }

        public void GotoMerchant()
        {
            InitializeMerchant();
            // The return action dispatches this same instance, so leaving the merchant comes back
            // to this screen with its state intact rather than a rebuilt one.
            var viewModel = new MerchantViewModel(Character, m_merchant, 
                 () => NavigationSignals.SetTopLevelViewModel.Dispatch(this));
            NavigationSignals.SetTopLevelViewModel.Dispatch(viewModel);
        }

    }
}
