/*
 * Lets the player spend the character's AP on its prime attributes. Initialize snapshots AP as
 * both the current and the max value. It then builds one item view model per prime attribute key,
 * handing each a spending callback and a peek callback that share CurrentAP. CommitAttributes
 * writes AP and every attribute value back to the character and makes the remainder the new
 * baseline. ResetView and GoBack restore AP to that baseline and reset each item.
 */
using System.Collections.Generic;
using System.Linq;

using Assets.ViewModels.Common;

using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Signals;
using NortaTec.Adventures.Systems.AdventureRunner;
using NortaTec.Adventures.Systems.AdventureRunner.Interfaces;

using SimpleBind.EventBinding;

namespace Assets.ViewModels.AdventureRunner
{
	public class ModifyAttributesViewModel
	{
		#region Private Fields

		private IAdventureContext m_context;

		#endregion
		public CommonHeaderViewModel Header { get; private set; }

		public string ImagePath { get; private set; }

		public Character Character { get; private set; }

		public float CurrentAP { get; private set; }

		public float MaxAP { get; private set; }

		public IList<AttributeModificationItemViewModel> Attributes { get; private set; }

		public void Initialize(IAdventureContext context)
		{
			m_context = context;
			Character = m_context.Character;
			CurrentAP = Character.GetAttributeValueOrZero("AP");
			MaxAP = CurrentAP;
			ImagePath = Character.ImagePath;

			Header = new CommonHeaderViewModel
			{
				Title = context.Character.Name + " Attribute Modification",
				BackCommand = new Command("Return to Adventure", GoBack)
			};

			BuildAttributes();
		}

		void BuildAttributes()
		{
			// Item view models from an earlier build are disposed before the list is replaced.
			if (Attributes != null)
			{
				foreach (var attribute in Attributes)
				{
					attribute.Dispose();
				}

				Attributes = null;
			}

			if (Character.Attributes != null && Character.Attributes.Any())
			{
				Attributes = new List<AttributeModificationItemViewModel>();
				foreach (var primeAttributeKey in AdventureObject.PrimeAttributeKeys)
				{
					Attributes.Add(new AttributeModificationItemViewModel(Character, Character.Attributes[primeAttributeKey], CanUpgradeAttribute, CanUpgradeAttributePeek));
				}
			}
			else
			{
				Attributes = null;
			}
		}

		/// <summary>
		/// Spends while it checks: with CurrentAP 5, a cost of 3 returns true and leaves 2, and a
		/// second cost of 3 then returns false without spending. CanUpgradeAttributePeek makes the
		/// same comparison without deducting.
		/// </summary>
		bool CanUpgradeAttribute(float cost)
		{
			if (CurrentAP >= cost)
			{
				CurrentAP -= cost;
				return true;
			}

			return false;
		}

		bool CanUpgradeAttributePeek(float cost)
		{
			return CurrentAP >= cost;
		}

		public void ResetView()
		{
			if (Attributes != null)
			{
				foreach (var attribute in Attributes)
				{
					attribute.Reset();
				}
			}

			CurrentAP = MaxAP;
		}

		public void CommitAttributes()
		{
			Character.SetAttribute("AP", CurrentAP);
			MaxAP = CurrentAP;
			if (Attributes != null)
			{
				foreach (var attribute in Attributes)
				{
					Character.SetAttribute(attribute.Key, attribute.Value);
					attribute.Commit();
				}
			}

		}

		private void GoBack()
		{
			AdventureSignals.HideUpgradeAttributes.Dispatch(m_context);
			ResetView();
		}
	}
}
