/*
 * An index entry that also records the blob name and extension of the stored file.
 */
namespace AzureStorageClient.VersionManagement
{
    public class StorageVersionIndex : VersionIndex
    {
        public string StorageFilename;
        public string FileExtention;

    }
}
