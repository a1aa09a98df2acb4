/*
 * Event payload naming the object, the attribute Key and the amount involved.
 */
using System;

namespace NortaTec.Adventures.Data.AdventureModels
{
	public class AttributeModifiedEventArgs: EventArgs
	{								  
		public AdventureObject Target;
		public string Key;
		public float Amount;
	}
}
