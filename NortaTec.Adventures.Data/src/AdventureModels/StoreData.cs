/*
 * Holds cached store catalog data; the constructor gives empty lists, the version text "Not Set"
 * and a DateTime.MinValue timestamp, which is earlier than any real cache time.
 */
using System;
using System.Collections.Generic;

namespace NortaTec.Adventures.Data.AdventureModels
{
    public class StoreData
    {
        public String CatalogVersion { get; set; }
        public DateTime CachedTimeStamp { get; set; }
        public List<CatalogItemModel> Adventures { get; set; }
        public List<BundleItemModel> Bundles { get; set; }

        public StoreData()
        {
            CatalogVersion = "Not Set";
            CachedTimeStamp = DateTime.MinValue;
            Adventures = new List<CatalogItemModel>();
            Bundles = new List<BundleItemModel>();
        }
    }
}
