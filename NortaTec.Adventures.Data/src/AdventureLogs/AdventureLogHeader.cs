/*
 * Plain data identifying a log: the application version, adventure id and character id, all kept
 * as strings.
 */
using NortaTec.Adventures.Data.AdventureLogs.Interfaces;

namespace NortaTec.Adventures.Data.AdventureLogs
{
    public class AdventureLogHeader : IAdventureLogHeader
    {
        public string ApplicationVersion { get; set; }
        public string AdventureId { get; set; }
        public string CharacterId { get; set; }
    }
}
