/*
 * Defines a room as an AdventureObject with an id, type id, display index, visited-state text and
 * image, and sound keys, and clones all of these along with the base data. EventGroup is not
 * serialized and is read from EventGroups under the key "Room" on every access.
 */
using System;

using NortaTec.Adventures.Data.AdventureModels.Interfaces;
using System.Runtime.Serialization;

namespace NortaTec.Adventures.Data.AdventureModels
{
    public class Room : AdventureObject
    {
        public string Id { get; set; }
        public int RoomTypeId { get; set; }
        //Only supports non-negative valyes. 
        public int DisplayIndex { get; set; }
        
        // We work with the room event group a lot, so this banishes the need to key off the name all the time.
        [IgnoreDataMember]
        public IAdventureEventGroup EventGroup { get { return EventGroups["Room"]; } }

        public string VisitedDescription { get; set; }
        public string VisitedImagePath { get; set; }
        
        public string SoundFxKey { get; set; }
        public string SoundAmbientKey { get; set; }

        /// <summary>
        /// Sound keys start as empty strings rather than null.
        /// </summary>
        public Room()
        {
            SoundFxKey = String.Empty;
            SoundAmbientKey = String.Empty;
        }

        public override AdventureObject Clone()
        {
            return CloneRoom();
        }

        public Room CloneRoom()
        {
            // Room fields are copied here, and CloneTo then copies the inherited AdventureObject
            // data.
            var clone = new Room
            {
                Id = Id,
                RoomTypeId = RoomTypeId,
                DisplayIndex = DisplayIndex,
                VisitedDescription = VisitedDescription,
                VisitedImagePath = VisitedImagePath,
                SoundFxKey = SoundFxKey,
                SoundAmbientKey = SoundAmbientKey
            };

            CloneTo(clone);
            return clone;
        }
    }
}
