/*
 * Index entry for creator adventures: StorageVersionIndex extended with ip, adventure, creator and
 * author identifiers.
 */
using AzureStorageClient.VersionManagement;

namespace NortaTec.Adventures.Data.CloudDataManagement.Models
{
    public class CreatorAdventureIndex : StorageVersionIndex
    {
        public string IpId;
        public string AdventureId;
        public string CreatedBy;
        public string Author;
    }
}
