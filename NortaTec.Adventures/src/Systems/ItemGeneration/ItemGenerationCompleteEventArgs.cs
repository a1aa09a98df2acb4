/*
 * Event arguments that carry the adventure objects produced by item generation. The constructor
 * stores the given list reference without copying it.
 */
using System;
using System.Collections.Generic;
using NortaTec.Adventures.Data.AdventureModels;

namespace NortaTec.Adventures.Systems.ItemGeneration
{
	public class ItemGenerationCompleteEventArgs : EventArgs
	{
		// Props
		public List<AdventureObject> Items { get; set; }
		
		// Ctor
		public ItemGenerationCompleteEventArgs( List<AdventureObject> items )
		{
			Items = items;
		}
	}
}
