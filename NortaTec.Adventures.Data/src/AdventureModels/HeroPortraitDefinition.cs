/*
 * Lists portrait image paths for one combination of gender, race and type names, each given as a
 * string.
 */
using System;
using System.Collections.Generic;

namespace NortaTec.Adventures.Data.AdventureModels
{
    public class HeroPortraitDefinition
    {
        public String Gender { get; set; }
        public String RaceName { get; set; }
        public String TypeName { get; set; }
        public List<String> ImagePaths { get; set; }
    }
}
