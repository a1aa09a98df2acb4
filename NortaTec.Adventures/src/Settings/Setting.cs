/*
 * Base class for settings whose changes call an optional ChangedAction, which IgnoreDataMember
 * keeps out of data contract serialization.
 */
using System;
using System.Runtime.Serialization;

namespace NortaTec.Adventures.Settings
{
	public abstract class Setting
	{
		[IgnoreDataMember]
		public Action ChangedAction { get; set; }
		protected void OnChanged()
		{
			if(ChangedAction != null)
			{
				ChangedAction();
			}
		}
	}
}
