/*
 * Extends StorageVersionIndex with image metadata and builds a published filename from
 * PartitionKey plus the extension of StorageFilename.
 */
using System.IO; 
using AzureStorageClient.VersionManagement;

namespace NortaTec.Adventures.Data.CloudDataManagement
{
	public class ImageVersionIndex : StorageVersionIndex
	{
		public string Category;
		public string Tags;
		public string Artist;

		public string PublishedFilename;

		public string BuildPublishedFilename()
		{
			// Without a storage filename there is no extension to copy, so PartitionKey is
			// returned alone.
			if (string.IsNullOrEmpty(StorageFilename))
				return PartitionKey;

			var extension = Path.GetExtension(StorageFilename);
			// For example, PartitionKey hero01 with StorageFilename abc.png gives hero01.png.
			return string.Format("{0}{1}", PartitionKey, extension); 
		}
	}
}
