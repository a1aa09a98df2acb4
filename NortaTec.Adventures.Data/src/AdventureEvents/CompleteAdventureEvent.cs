/*
 * Final event of an adventure, carrying a CompleteAdventureStatus that Clone copies. It derives
 * from InputRequiredAdventureEvent, yet its constructor sets InputRequired to false.
 */
using NortaTec.Adventures.Data.AdventureEnums;
using NortaTec.Adventures.Data.AdventureLogs.LogEntries;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Data.AdventureModels.Interfaces;

namespace NortaTec.Adventures.Data.AdventureEvents
{
	public class CompleteAdventureEvent : InputRequiredAdventureEvent
	{
		public CompleteAdventureStatus Status { get; set; }

		public CompleteAdventureEvent()
		{
			// Status starts as Died unless set otherwise.
			Status = CompleteAdventureStatus.Died;
			InputRequired = false;
		}

		public override AdventureEvent Clone()
		{
			var result = new CompleteAdventureEvent()
			{
				Status = Status
			};

			CloneTo(result);

			return result;
		}

	    public override void Reset()
	    {
	        
	    }
	}
}
