/*
 * Plain data describing one stored log file: its path, name, creation and last-modified times, and
 * its AdventureLogHeader.
 */
using System;

namespace NortaTec.Adventures.Data.AdventureLogs
{
    public class AdventureLogFileInfo
    {
        public string FullPath { get; set; }
        public string FileName { get; set; }
        public DateTime CreationDate { get; set; }
        public DateTime LastModifiedDate { get; set; }
        public AdventureLogHeader Header { get; set; }
    }
}
