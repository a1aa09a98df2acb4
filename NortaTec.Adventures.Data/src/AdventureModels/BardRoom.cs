/*
 * An adventure object with an Id. EventGroup reads EventGroups["Room"], which throws unless
 * EventGroups is set and holds that key.
 */
using System.Xml.Serialization;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Data.AdventureModels.Interfaces;
using NortaTec.Adventures.Data.AdventureEnums;

namespace NortaTec.Adventures.Data.AdventureModels
{
    public class BardRoom : AdventureObject
    {
        public string Id { get; set; }

        public IAdventureEventGroup EventGroup { get { return EventGroups["Room"]; } }
    }
}
