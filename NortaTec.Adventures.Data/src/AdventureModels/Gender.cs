/*
 * Plain data for a selectable gender: its name and image path.
 */
using System;

namespace NortaTec.Adventures.Data.AdventureModels
{
    // Header: {Name, ImagePath}
    public class Gender
    {
        public String Name { get; set; }
        public String ImagePath { get; set; }
    }
}
