/*
 * Base for events that need player input. The constructor sets InputRequired, and CloneTo copies
 * Name and Description into a clone and then runs the base copy.
 */
using System.ComponentModel;
using NortaTec.Adventures.Data.AdventureModels;

namespace NortaTec.Adventures.Data.AdventureEvents
{
    public abstract class InputRequiredAdventureEvent : AdventureEvent
    {
        public string Name { get; set; }
        public string Description { get; set; }

        protected InputRequiredAdventureEvent()
        {
            InputRequired = true;
        }

        protected void CloneTo(InputRequiredAdventureEvent other)
        {
            other.Name = Name;
            other.Description = Description;
            base.CloneTo(other);
        }
    }

}
