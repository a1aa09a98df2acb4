/*
 * Holds the blob container name and wait limits for blob work; each 60000 ms default allows up to
 * sixty reply checks, one second apart.
 */
namespace AzureStorageClient.VersionManagement
{
    public class StorageVersionManagerConfig : VersionManagerConfig
    {
        public string StorageContainerName;
        public int ContainerCreationTimeoutMs = 60000;
        public int StorageFileReadTimeoutMs = 60000;
        public int StorageFileWriteTimeoutMs = 60000;
        public int StorageFileDeleteTimeoutMs = 60000;
    }
}
