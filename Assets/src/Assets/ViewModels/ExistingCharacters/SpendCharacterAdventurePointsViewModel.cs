/*
 * Backs a screen where a character's unspent level points are handed out across six base
 * attributes, then committed and saved. The constructor snapshots display strings and the LVLPTS
 * pool, and builds one SpendApStatBlockViewModel per attribute, split across two lists, each given
 * StatUpdated as its callback. Each block reports a change through StatUpdated, which moves points
 * between the remaining and spent counters and pushes the new remaining total back to every block.
 * SpendPoints only raises a confirmation flag; SpendPointsExecuted writes changed attributes and
 * the new pool to the character, saves it, signals, then rebuilds all blocks from the character's
 * values.
 */
using System;
using System.Collections.Generic;

using Assets.Signals;
using Assets.ViewModels.Common;
using Assets.ViewModels.Dialogs;
using Assets.ViewModels.ExistingCharacters;
using Assets.ViewModels.Interfaces;

using NortaTec.Adventures.Data;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Data.AdventureSignals;
using NortaTec.Adventures.Data.DataPersistance.Interfaces;
using NortaTec.Adventures.Signals;
using NortaTec.Core;
using NortaTec.Core.Services;

using SimpleBind.EventBinding;

using UnityEngine;
using UnityEngine.UI;

namespace Assets.ViewModels.ExistingCharacters
{
	public class SpendCharacterAdventurePointsViewModel
	{
		/// <summary>
		/// Persistence service taken from the Provider in the constructor; SpendPointsExecuted
		/// saves the character through it.
		/// </summary>
		private readonly IDataPersistanceSystem m_dataPersistanceSystem;
		private Character m_character;
		private bool isSaving;

		//Constructor
		public SpendCharacterAdventurePointsViewModel(Character character, Action goBackAction)
		{
			Name = character.Name;
			Kindred = character.Race.Name;
			Type = character.Type.Name;
			Level = character.GetAttributeValueOrZero("LVL").ToString();
			CharacterPortrait = character.ImagePath;
			m_goBackAction = goBackAction;
			IsModified = false;
			Character = character;
			SubTitle = string.Format("Level {0} {1} {2}", Character.GetAttributeValueOrZero("LVL"), Character.Race.Name, Character.Type.Name);
			m_dataPersistanceSystem = Provider.Get<IDataPersistanceSystem>();
			// The level after the current one, e.g. LVL 3 gives nextLvl 4 and the points needed
			// for level 4 are shown; the cast drops any fractional part of the attribute value.
			int nextLvl = (int)Character.GetAttributeValueOrZero("LVL") + 1;
			CurrentAdvPtsValue = "CURRENT AP: " + Character.GetAttributeValueOrZero("AP").ToString();
			PointsNeededValue = "NEXT LEVEL: " + Character.GetAdventurePointsForLevel(nextLvl);
			CurrentLvlPtsValue = (int)Character.GetAttributeValueOrZero("LVLPTS");
			// Kept as the baseline: SpendPointsExecuted only commits when the remaining pool has
			// dropped below it.
			OriginalLvlPtsValue = CurrentLvlPtsValue;
			CurrentSpentLvlPts = 0;

			// The header's back command goes through GoBack, so leaving with unsaved changes asks
			// for confirmation first.
			Header = new CommonHeaderViewModel
			{
				Title = "Spend Adventure Points",
				BackCommand = new Command("Back to Character Selection", GoBack)
			};
			StatBlocks1 = new List<SpendApStatBlockViewModel>();
			StatBlocks2 = new List<SpendApStatBlockViewModel>();
			// Each block gets the starting pool and reports every change back through StatUpdated.
			StatBlocks1.Add(new SpendApStatBlockViewModel(Character.Attributes["STR"], CurrentLvlPtsValue, StatUpdated));
			StatBlocks1.Add(new SpendApStatBlockViewModel(Character.Attributes["CON"], CurrentLvlPtsValue, StatUpdated));
			StatBlocks1.Add(new SpendApStatBlockViewModel(Character.Attributes["DEX"], CurrentLvlPtsValue, StatUpdated));
			StatBlocks2.Add(new SpendApStatBlockViewModel(Character.Attributes["LK"], CurrentLvlPtsValue, StatUpdated));
			StatBlocks2.Add(new SpendApStatBlockViewModel(Character.Attributes["INT"], CurrentLvlPtsValue, StatUpdated));
			StatBlocks2.Add(new SpendApStatBlockViewModel(Character.Attributes["CHR"], CurrentLvlPtsValue, StatUpdated));
		}

		//Properties
		public INavigationContainer Parent { get; private set; }
		public CommonHeaderViewModel Header { get; private set; }
		public List<SpendApStatBlockViewModel> StatBlocks1 { get; set; }
		public List<SpendApStatBlockViewModel> StatBlocks2 { get; set; }
		public string SubTitle { get; private set; }
		public string Name { get; private set; }
		public string Kindred { get; private set; }
		public string Type { get; private set; }
		public string Level { get; private set; }
		public string CharacterPortrait { get; private set; }
		public int CurrentLvlPtsValue { get; set; }
		public int CurrentSpentLvlPts { get; set; }
		/// <summary>
		/// Private, and reset only by the constructor and SpendPointsExecuted.
		/// </summary>
		private int OriginalLvlPtsValue { get; set; }
		public string CurrentAdvPtsValue { get; set; }
		public string PointsNeededValue { get; set; }
		public bool IsModified { get; set; }
		/// <summary>
		/// Raised by SpendPoints for the view to show a confirmation; cleared by
		/// SpendPointsExecuted or CancelConfirm.
		/// </summary>
		public bool ConfirmSpendPoints { get; private set; }

		private readonly Action m_goBackAction;

		public Character Character
		{
			get
			{
				if (isSaving)
				{
					isSaving = false;
					return null;
				}

				return m_character;
			}

			set
			{
				m_character = value;
			}
		}

		//Methods
		public void StatUpdated(int apChange)
		{
			// apChange is positive when a block spends points and negative when it gives them
			// back. Example: pool 5, a block spends 2, so CurrentLvlPtsValue becomes 3,
			// CurrentSpentLvlPts 2, and a floating -2 is shown for LVLPTS.
			CurrentLvlPtsValue -= apChange;
			CurrentSpentLvlPts += apChange;
			ViewSignals.FloatValueText.Dispatch("LVLPTS", -apChange);
			// IsModified is recomputed from scratch: true if any of the six blocks still holds an
			// added stat, so undoing every increase clears it again.
			IsModified = false;

			foreach (var item in StatBlocks1)
			{
				IsModified = IsModified || item.HasAddedStat;
				// Every block receives the new remaining pool, so all six agree on what is left to
				// spend.
				item.SetCurrentAdventurePoints(CurrentLvlPtsValue);
			}

			foreach (var item in StatBlocks2)
			{
				IsModified = IsModified || item.HasAddedStat;
				item.SetCurrentAdventurePoints(CurrentLvlPtsValue);
			}
		}

		public void GoBack()
		{
			// With unsaved edits a yes/no dialog is shown; yes runs GoBackExecute, no does nothing
			// and the screen stays open.
			if (IsModified)
			{
				var dialog = new AdventureFrameYesNoDialogViewModel("Are You Sure?", "Your changes will not be saved!", GoBackExecute, () => { });
				ViewSignals.ShowDialog.Dispatch(dialog);
			}
			else
			{
				GoBackExecute();
			}
		}

		public void GoBackExecute()
		{
			m_goBackAction.Invoke();
		}

		public void SpendPoints()
		{
			// Only flags the confirmation; the write to the character happens in
			// SpendPointsExecuted.
			ConfirmSpendPoints = true;
		}

		public void SpendPointsExecuted()
		{
			// Both conditions must hold: points must have left the pool and at least one block
			// must report an added stat.
			if (OriginalLvlPtsValue > CurrentLvlPtsValue && IsModified)		// Verify there were modifications
			{
				foreach (var item in StatBlocks1)
				{
					if (item.HasAddedStat)		// Check if stat was modified and update accordingly
					{
						// Writes the block's current value as the new base value under that
						// attribute's key.
						Character.SetBaseAttribute(item.OriginalStat.AttributeDefinition.Key, item.CurrentStatValue);
					}
				}

				foreach (var item in StatBlocks2)
				{
					if (item.HasAddedStat)		// Check if stat was modified and update accordingly
					{
						Character.SetBaseAttribute(item.OriginalStat.AttributeDefinition.Key, item.CurrentStatValue);
					}
				}
				// Stores the reduced pool after the attributes, so the save below captures both.
				Character.SetAttribute("LVLPTS", CurrentLvlPtsValue);	// Update character AP amount
				m_dataPersistanceSystem.Save(Character);		// Save character information

				// Signals go out only after saving; the store signal carries the number of points
				// spent since the last reset of the counter.
				CharacterSignals.AdventurePointsSpent.Dispatch(Character);
				StoreSignals.SpentLevelPointsOnAttribute.Dispatch(CurrentSpentLvlPts);
			}
			else
			{
				// Nothing is written when the checks fail; the view state is still rebuilt below.
				Debug.LogWarningFormat("Tried to spend points while CurrentAPValue of {0} is greater or equal to OriginalAPValue of {1} or stats were unmodified",
					CurrentLvlPtsValue, OriginalLvlPtsValue);
			}

			// Update View with getAttributeValueOrZero
			IsModified = false;
			// Whether or not anything was saved, the subtitle, pool baseline, spent count and both
			// block lists are rebuilt from the character's current values.
			SubTitle = string.Format("Level {0} {1} {2}", Character.GetAttributeValueOrZero("LVL"), Character.Race.Name, Character.Type.Name);
			CurrentLvlPtsValue = (int)Character.GetAttributeValueOrZero("LVLPTS");
			OriginalLvlPtsValue = (int)Character.GetAttributeValueOrZero("LVLPTS");
			CurrentSpentLvlPts = 0;
			// New list instances replace the old ones, so the previous blocks are discarded rather
			// than reset.
			StatBlocks1 = new List<SpendApStatBlockViewModel>();
			StatBlocks2 = new List<SpendApStatBlockViewModel>();
			StatBlocks1.Add(new SpendApStatBlockViewModel(Character.Attributes["STR"], CurrentLvlPtsValue, StatUpdated));
			StatBlocks1.Add(new SpendApStatBlockViewModel(Character.Attributes["CON"], CurrentLvlPtsValue, StatUpdated));
			StatBlocks1.Add(new SpendApStatBlockViewModel(Character.Attributes["DEX"], CurrentLvlPtsValue, StatUpdated));
			StatBlocks2.Add(new SpendApStatBlockViewModel(Character.Attributes["LK"], CurrentLvlPtsValue, StatUpdated));
			StatBlocks2.Add(new SpendApStatBlockViewModel(Character.Attributes["INT"], CurrentLvlPtsValue, StatUpdated));
			StatBlocks2.Add(new SpendApStatBlockViewModel(Character.Attributes["CHR"], CurrentLvlPtsValue, StatUpdated));
			isSaving = true;
			ConfirmSpendPoints = false;
		}

		public void CancelConfirm()
		{
			// Dismisses the confirmation without changing any points.
			ConfirmSpendPoints = false;
		}
	}
}
