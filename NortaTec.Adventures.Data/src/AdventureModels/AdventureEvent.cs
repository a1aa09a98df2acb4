using NortaTec.Adventures.Data.AdventureEnums;
using NortaTec.Adventures.Data.AdventureModels.Interfaces;

namespace NortaTec.Adventures.Data.AdventureModels
{
    /// <summary>
    /// Base class for all adventure events
    /// </summary>
    public abstract class AdventureEvent
    {
        /// <summary>
        /// the EventGroup that owns me!
        /// </summary>
        [System.Runtime.Serialization.IgnoreDataMember()]
        public IAdventureEventGroup EventGroup { get; set; }

        [System.Runtime.Serialization.IgnoreDataMember()]
        public bool SkipNextInputRequired { get; set; }

        /// <summary>
        /// the state of the event
        /// </summary>
        [System.Runtime.Serialization.IgnoreDataMember()]
        public AdventureEventState State { get; set; }

        /// <summary>
        /// The unique id of the event in the event group.
        /// Only Id 0 has significance, as this is the first event that will run
        /// </summary>
        public int Id { get; set; }
        
        /// <summary>
        /// Indicates whether this event requires further 
        /// user input before running.
        /// </summary>
        public bool InputRequired { get; set; } 

        /// <summary>
        /// Clone method..
        /// </summary>
        /// <returns></returns>
        public abstract AdventureEvent Clone();

        /// <summary>
        /// Handles baseline cloning
        /// </summary>
        /// <param name="other"></param>
        protected virtual void CloneTo(AdventureEvent other)
        {
            other.Id = Id;
            other.InputRequired = InputRequired;
        }

        /// <summary>
        /// Reset the event state..
        /// </summary>
        public abstract void Reset();
    }
}
