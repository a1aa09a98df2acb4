/*
 * Character details shown during an adventure. Initialize must run before ShowInventory,
 * ShowUpgradeAttributes or the back command, because each of them dispatches with the stored
 * context.
 */
using NortaTec.Adventures.Systems.AdventureRunner.Interfaces;
using Assets.ViewModels.Common;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Data.AdventureAttributeKeys;
using NortaTec.Adventures.Signals;
using UnityEngine;
using SimpleBind.EventBinding;
using Assets.Signals;


namespace Assets.ViewModels.AdventureRunner
{
    public class InAdventureCharacterDetailsViewModel : CharacterDetailsViewModel
    {	
        private IAdventureContext m_context;
        
        public InAdventureCharacterDetailsViewModel() : base()
        {
			
        }
        
        public void Initialize(IAdventureContext context)
        {
            m_context =  context;
            
            // Sets up the details for the adventure context's current character.
            InitializeCharacter(m_context.Character);
            
            
            Header = new CommonHeaderViewModel()
            {
                Title = m_context.Character.Name + " Information",
                BackCommand = new Command("Return to Adventure", GoBack)
            };
        }

        public void ShowInventory()
        {
			AdventureSignals.ViewInventory.Dispatch(m_context);
        }

        public void ShowUpgradeAttributes()
        {
			AdventureSignals.ViewUpgradeAttributes.Dispatch(m_context);
        }
        
        private void GoBack()
        {
            AdventureSignals.HidePartyInformation.Dispatch(m_context);
        }
    }
}
