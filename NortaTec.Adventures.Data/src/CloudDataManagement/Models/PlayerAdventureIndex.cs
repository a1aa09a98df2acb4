/*
 * Index entry for player adventures: StorageVersionIndex plus identifiers, images, extra info and
 * costs. Hearts cost is held as a string, gem cost as an int.
 */
using AzureStorageClient.VersionManagement;

namespace NortaTec.Adventures.Data.CloudDataManagement.Models
{
	public class PlayerAdventureIndex : StorageVersionIndex
	{
		public string IpId;
		public string AdventureId;
		public string CreatedBy;
		public string Author;
		public string CoverImage;
		public string TitleImage;
		public string AdditionalInfo;
		public string SinglePlayHeartsCost;
		public int GemCost;
	}
}
