/*
 * Steps the player through an item-generation event and then shows what it produced. The
 * constructor finds the event's named generator definition in the adventure context, subscribes to
 * the generator service and initializes it. Each current-event change that asks for input becomes
 * a SubTitle and a ChoiceCommand that processes the current event. When generation completes, the
 * items are stored on the event and summarized as text, and a continue command marks the event
 * complete and processes it.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;

using NortaTec.Adventures.Data.AdventureEnums;
using NortaTec.Adventures.Data.AdventureEvents;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Systems.AdventureRunner.Interfaces;
using NortaTec.Adventures.Systems.ItemGeneration;

using SimpleBind.EventBinding;

using UnityEngine;

using NortaTec.Core.Services;

namespace Assets.ViewModels.AdventureRunner
{
	public class ItemGenerationViewModel
	{
		#region Private 

		private GenerateItemsEvent m_generateItemsEvent;
		private IAdventureContext m_adventureContext;
		private IItemGenerator m_itemsGenerator;
		private ItemGeneratorDefinition m_itemGeneratorDefinition;

		#endregion
		#region Constructors

		public ItemGenerationViewModel(GenerateItemsEvent generateItemsEvent, IAdventureContext context)
		{
			m_generateItemsEvent = generateItemsEvent;
			m_adventureContext = context;
			m_itemsGenerator = Provider.Get<IItemGenerator>();
		    // An unknown generator name is only logged: the generator is neither subscribed to nor
		    // initialized, while Title and the first UpdateEvent below still run.
		    if(!m_adventureContext.ItemGeneratorDefinitions.TryGetValue(generateItemsEvent.Generator, out m_itemGeneratorDefinition))
		    {
		        Debug.LogError("Invalid Item Generator Name: " + generateItemsEvent.Generator);
		    }
		    else
		    {
		        m_itemsGenerator.CurrentEventChanged += ItemsGenerator_CurrentEventChanged;
		        m_itemsGenerator.GenerationComplete += ItemsGenerator_GenerationComplete;

		        m_itemsGenerator.Initialize(m_itemGeneratorDefinition, generateItemsEvent.GeneratorEventGroup, context);
		    }

			Title = m_generateItemsEvent.Description;

			if (!m_generateItemsEvent.EventGroup.IsComplete)
			{
				UpdateEvent(m_adventureContext.CurrentEvent);
			}
		}

		#endregion
		#region Bindings

		public string Title { get; private set; }

		public string SubTitle { get; private set; }

		public string GeneratedItemsText { get; private set; }

		public Command ChoiceCommand { get; private set; }

		#endregion
		#region Private Methods

		void ItemsGenerator_GenerationComplete(object sender, ItemGenerationCompleteEventArgs e)
		{
			// Handlers are detached first, so no further generator events reach this view model
			// after completion.
			m_itemsGenerator.CurrentEventChanged -= ItemsGenerator_CurrentEventChanged;
			m_itemsGenerator.GenerationComplete -= ItemsGenerator_GenerationComplete;

			m_generateItemsEvent.GeneratedItems = e.Items;

			if (e.Items.Any())
			{
				BuildItemsList(e.Items);
			}
			else
			{
				SubTitle = m_itemGeneratorDefinition.NothingText;
			}

			ChoiceCommand = new Command(m_itemGeneratorDefinition.ContinueText, Complete);
		}

		private void BuildItemsList(List<AdventureObject> items)
		{
			var sb = new StringBuilder();
			var itemCount = 0;
			
			foreach (var item in items)
			{
				var quantity = item.GetAttributeValueOrZero("QTY");
				var goldValue = item.GetAttributeValueOrZero("GPV");
				// Items without a positive QTY count as one: an item with QTY 3 plus an item with
				// QTY 0 gives itemCount 4, which selects the multiple-item header.
				itemCount += quantity > 0 ? (int)quantity : 1;
				// Non-coin items with a gold value get a worth suffix; for example, QTY 2 at GPV 5
				// appends "2 Sword (worth 10 gold)". Other items show only the name, or the QTY
				// and PluralName when QTY is neither 0 nor 1.
				if (item.GetAttributeValueOrZero("GPV") != 0 && item.GetAttributeValueOrZero("COIN").Equals(0f))
				{
					if (quantity.Equals(0f) || quantity.Equals(1f))
					{
						sb.AppendFormat("\n{0}", item.Name);
						if (item.GetAttributeValueOrZero("GPV") != 0)
						{
							sb.AppendFormat(" (worth {1} gold)", item.Name, goldValue);
						}

					}
					else
					{
						sb.AppendFormat("\n{0} {1}", item.GetAttributeValueOrZero("QTY"), item.Name);
						if (item.GetAttributeValueOrZero("GPV") != 0)
						{
							sb.AppendFormat(" (worth {1} gold)", item.Name, goldValue * quantity);
						}
					}
				}
                else if(quantity.Equals(0f) || quantity.Equals(1f))
                {
                    sb.AppendFormat("\n{0}", item.Name);
                }
                else
                {
                    sb.AppendFormat("\n{0} {1}", item.GetAttributeValueOrZero("QTY"), item.PluralName);
                }
			}

			GeneratedItemsText = sb.ToString();
			SubTitle = (itemCount == 1) ? m_itemGeneratorDefinition.SingleItemListHeader : m_itemGeneratorDefinition.MultipleItemListHeader;
		}

		void Complete()
		{
			// Marks the event finished before handing control back to the context.
			m_generateItemsEvent.State = AdventureEventState.Complete;
			m_adventureContext.ProcessCurrentEvent();
		}

		void ItemsGenerator_CurrentEventChanged(object sender, System.EventArgs e)
		{
			UpdateEvent(m_adventureContext.CurrentEvent);
		}

		void UpdateEvent(AdventureEvent currentEvent)
		{
			// Only events that need input change the view; any other current event leaves SubTitle
			// and ChoiceCommand untouched.
			var choice = currentEvent as InputRequiredAdventureEvent;
			if (choice != null)
			{
				var treasureType = GetTreasureType();

				// With a TreasureType tag of "Gems", SubTitle reads "Gems it is..." with the
				// choice description on the next line.
				SubTitle = string.IsNullOrEmpty(treasureType)
							   ? choice.Description
							   : string.Format("{0} it is...\n{1}",
											   treasureType,
											   choice.Description);


				ChoiceCommand = new Command(choice.Name, () => ExecuteAction(choice));
			}
		}

		string GetTreasureType()
		{
			var target = m_adventureContext.DetermineTarget("generator");
			if (target != null && target.Tags.ContainsKey("TreasureType"))
			{
				return target.Tags["TreasureType"];
			}

			return string.Empty;
		}

		void ExecuteAction(AdventureEvent adventureEvent)
		{
			// The choice is withdrawn before processing. A new one appears only if the context has
			// moved on to a different event.
			ChoiceCommand = null;
			Debug.Log("ItemGenerator - Execute Action: " + adventureEvent);
			m_adventureContext.ProcessCurrentEvent();

			if (m_adventureContext.CurrentEvent != adventureEvent)
			{
				UpdateEvent(m_adventureContext.CurrentEvent);
			}
		}

		#endregion
	}
}
