/*
 * Sets up the storage client's account name and access token whenever the service is constructed,
 * and defines the record that describes a shared adventure and its version history.
 */
namespace Assets.Scripts
{
    using System.Collections.Generic;
    using NortaTec.Adventures.Data.AdventureModels;

    public class SharedAdventuresService
    {
        #region Public methods

        public SharedAdventuresService()
        {
            // Both values are set on StorageServiceClient.Instance, not on a client held by this
            // service.
            StorageServiceClient.Instance.SetAccountName("examplestorage");
            StorageServiceClient.Instance.SetSASToken("<SAS_TOKEN>");

        }

        public IList<Adventure> DownloadLatestSharedAdventures()
        {
            var sharedAdventureRecords = this.GetSharedAdventureRecords();

            return new List<Adventure>();
        }

        private object GetSharedAdventureRecords()
        {
            return null;
        }
        #endregion
    }

    public class SharedAdventureRecord
    {
        public string IpId;

        public string AdventureId;

        public string MostRecentPlayerVersion;

        public string MostRecentCreatorVersion;

        /// <summary>
        /// Version entries stay ordered by their string keys.
        /// </summary>
        public SortedDictionary<string, string> PlayerVersions;

        public SortedDictionary<string, string> CreatorVersions;
    }
}
