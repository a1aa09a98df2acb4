using System;

namespace AzureStorageClient.Shared
{
    public static class Globals
    {
        public static bool DebugFlag = false;

        public const string Accept = "Accept";
        public const string Content_Type = "Content-Type";
        public const string ApplicationOctetStream = "application/octet-stream";
        public const string ApplicationJson = "application/json";
        public const string ApplicationJsonNoMetadata = "application/json;odata=nometadata";
        public const string ErrorOccurred = "An error occurred";

        /// <summary>
        /// Storage endpoints as in a connection string, e.g.
        /// "BlobEndpoint=http://127.0.0.1:10000/devstoreaccount1;TableEndpoint=http://127.0.0.1:10002/devstoreaccount1"
        /// for the emulator. Empty means the cloud host of the account. Read from NORTATEC_STORAGE_ENDPOINTS.
        /// </summary>
        public static string StorageEndpoints = Environment.GetEnvironmentVariable("NORTATEC_STORAGE_ENDPOINTS");

        /// <summary>
        /// Base url, ending in a slash, of a storage service ("Blob" or "Table") of the account.
        /// </summary>
        public static string GetServiceUrl(string service, string accountName)
        {
            foreach (var setting in (StorageEndpoints ?? string.Empty).Split(';'))
            {
                var pair = setting.Split(new[] { '=' }, 2);
                if (pair.Length == 2 && string.Equals(pair[0].Trim(), service + "Endpoint", StringComparison.OrdinalIgnoreCase))
                {
                    return pair[1].Trim().TrimEnd('/') + "/";
                }
            }
            return string.Format("https://{0}.{1}.core.windows.net/", accountName, service.ToLowerInvariant());
        }
    }
}
