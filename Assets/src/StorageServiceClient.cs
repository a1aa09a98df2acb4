/*
 * The app-wide storage client: one StorageServiceClient that sends its requests through
 * UnityWebRequestWrapper.
 */
using AzureStorageClient.Storage;

public static class StorageServiceClient
{
    public static readonly IStorageServiceClient Instance = new StorageServiceClient<UnityWebRequestWrapper>();
}
