/*
 * A table entity for one version of an item. Id maps onto the partition key, so all versions of an
 * item share a partition, and NextVersion computes the next numeric version string.
 */
using AzureStorageClient.Storage;
using System;

namespace AzureStorageClient.VersionManagement
{
    [Serializable]
    public class VersionIndex : TableEntity
    {
        public string Id { get { return PartitionKey; } set { PartitionKey = value; } }
        public string Version;
        public string Name;
        public string Description;
        public string Comments;
        public string IndexedBy;
        public DateTime IndexDate;

        /// <summary>
        /// A null or empty Version gives "1" and "4" gives "5"; a non-integer such as "1.2" throws
        /// FormatException.
        /// </summary>
        public virtual string NextVersion()
        {
            if (string.IsNullOrEmpty(Version))
                return "1";

            int versionNum;
            if (int.TryParse(Version, out versionNum))
                return (versionNum + 1).ToString();

            throw new FormatException("Version string is not valid");
        }
    }
}
