using System;
using NortaTec.Adventures.Data.CloudDataManagement.Models;

namespace NortaTec.Adventures.Data.AdventureModels
{
    /// <summary>
    /// The additional data used with an adventure catalog item
    /// </summary>
    public class CatalogItemModel
    {
        private string m_coverImagePath;

        /// <summary>
        /// The adventure cover image
        /// </summary>
        public string CoverImage { get; set; }

        /// <summary>
        /// The cover image path
        /// </summary>
        public string CoverImagePath
        {
            get
            {
                return m_coverImagePath ??
                    (m_coverImagePath = CoverImage.Contains(":") ?
                        CoverImage :
                        string.Format("ip:{0}", CoverImage));
            }
            set
            {
                m_coverImagePath = value;
            }
        }

        /// <summary>
        /// The adventure title image
        /// </summary>
        public string TitleImage { get; set; }

        /// <summary>
        /// The name used to identify the adventure in the catalog
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// The description of the adventure
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// The adventure author
        /// </summary>
        public string Author { get; set; }

        /// <summary>
        /// Additional info about the adventure in its window before a play starts
        /// </summary>
        public string AdditionalInfo { get; set; }

        /// <summary>
        /// The store item id
        /// </summary>
        public string StoreItemId { get; set; }

        /// <summary>
        /// The IP id of this adventure
        /// </summary>
        public string IpId { get; set; }

        /// <summary>
        /// The cost for unlocking the item
        /// </summary>
        public int GemCost { get; set; }

        /// <summary>
        /// The cost to play a single play
        /// </summary>
        public int SinglePlayHeartsCost { get; set; }

        /// <summary>
        /// A value indicating player has owned this adventure
        /// </summary>
        public bool PlayerOwned { get; set; }

        /// <summary>
        /// A value indicating this is a preview adventure
        /// </summary>
        public bool IsPreview { get; set; }

        /// <summary>
        /// A value indicating this is a shared adventure
        /// </summary>
        public bool IsShared { get; set; }

        /// <summary>
        /// The adventure content bound to this item
        /// </summary>
        public Adventure Adventure { get; set; }

        /// <summary>
        /// A value indicating a current play is in progress
        /// </summary>
        public bool IsInProgress { get; set; }

        /// <summary>
        /// The player adventure content bound to this item
        /// </summary>
        public PlayerAdventureIndex PlayerAdventureIndex { get; set; }
    }
}
