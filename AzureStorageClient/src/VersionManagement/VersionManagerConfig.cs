/*
 * Holds the index table name and wait limits; each 1000 ms default allows one reply check, after
 * one second.
 */
namespace AzureStorageClient.VersionManagement
{
    public class VersionManagerConfig
    {
        public string IndexTableName;
        public int TableCreationTimeoutMs = 1000;
        public int QueryTimeoutMs = 1000;
        public int InsertUpdateTimeoutMs = 1000;
    }
}
