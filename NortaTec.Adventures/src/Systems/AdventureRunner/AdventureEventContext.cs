using System;
using System.Collections.Generic;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Data.AdventureModels.Interfaces;
using NortaTec.Adventures.Systems.AdventureEvents;
using NortaTec.Adventures.Systems.AdventureRunner.Interfaces;
using NortaTec.Adventures.Signals;
using NortaTec.Core.Services;

namespace NortaTec.Adventures.Systems.AdventureRunner
{
	/// <summary>
	/// Adventure Event Context
	/// 
	/// represents the current context of an event group,
	/// this allows the an event group to process an event
	/// group recursively, as this will be called for each
	/// adventure event group.
	/// 
	/// For example:
	/// 
	/// AdventureContext
	/// 	AdventureRoomEventsContext (Adventure Event Group Root)
	///			Event 1
	///				AdventureRoomEventsContext (Adventure Event Group Child )
	///					Event 1
	///						AdventureRoomEventsContext (Event Group Child )
 	/// 
	/// </summary>
	public class AdventureEventContext : IAdventureEventContext
	{
		public event EventHandler CurrentEventChanged;

		public AdventureEvent CurrentEvent
		{
			get { return m_adventureEventGroup.CurrentAdventureEvent; }
		}

		public IAdventureEventGroup EventGroup
		{
			get { return m_adventureEventGroup; }
		}

		public IDictionary<string, Func<AdventureObject>> Targets
		{
			get;
			private set;
		}

		public Dictionary<string, IRollLookupTable> RollLookupTables
		{
			get;
			private set;
		}

		public bool RaiseGlobalSignals
		{
			get;
			set;
		}

		protected IAdventureEventSystem m_adventureEventSystem;
		protected IAdventureContext m_adventureContext;
		protected AdventureEventGroup m_adventureEventGroup;

		public void Initialize (AdventureEventGroup eventGroup, IAdventureContext adventureContext)
		{
			// set event group & context
			m_adventureContext = adventureContext;
			m_adventureEventGroup = eventGroup;

			// Initialize Targets
			Targets = new Dictionary<string, Func<AdventureObject>> ();
			RollLookupTables = new Dictionary<string, IRollLookupTable> ();

			// resolve event system
			m_adventureEventSystem = Provider.Get<IAdventureEventSystem> ();

			// Push Context onto Stack
			adventureContext.PushContext (this);
		}

		public virtual void ProcessCurrentEvent ()
		{
			var result = m_adventureEventSystem.ProcessGroup (m_adventureEventGroup, m_adventureContext);
			if (result != null)
			{
				if (result.NextEventId == int.MinValue)
				{
					OnCompleted (new AdventureEventContextResult
					{
						Completed = true,
						NextRoomId = result.NextRoomId
					});
				}
				else if (m_adventureEventGroup.IsComplete)
				{
					OnCompleted (new AdventureEventContextResult
					{
						Completed = true,
						NextRoomId = result.NextRoomId
					});
				}
				else
				{
					// raise current event changed event
					OnCurrentEventChanged ();

					// dispatch event changed signal
					if (RaiseGlobalSignals) AdventureSignals.CurrentEventChanged.Dispatch (m_adventureContext);
				}
			}
		}

		protected void OnCompleted (AdventureEventContextResult result)
		{
			// call associated adventure context
			// to see if context can be progressed
			// and or option is to pop context
			// from stack to see if there is a parent
			m_adventureContext.PopContext (result);
			m_adventureContext.ProcessCurrentEvent ();
		}

		protected void OnCurrentEventChanged ()
		{
			var handler = CurrentEventChanged;
			if (handler != null) handler (this, null);
		}
	}

	/// <summary>
	/// Adventure Event Context Result
	/// 
	/// Allows a context to inform its parent context that if
	/// or not it can be removed and id of the next room if
	/// that is the result of processing
	/// 
	/// </summary>
	public class AdventureEventContextResult : IAdventureEventContextResult
	{
		public bool Completed { get; set; }

		public string NextRoomId { get; set; }
	}
}
