/*
 * Selectable entry for a Gender. The constructor stores the gender as Data and leaves the Gender
 * property unset.
 */
using System;
using NortaTec.Adventures.Data.AdventureModels;

namespace Assets.ViewModels.CharacterCreation
{
	public class GenderViewModel :  SelectableViewModel<Gender>
	{
		public GenderViewModel(Gender data, Action<SelectableViewModel<Gender>> onSelectedAction) : base(data, onSelectedAction)
		{
			
		}

		public Gender Gender { get; set; }
	}
}
