/*
 * Copies a stream from its current position to its end into a new byte array.
 */
using System.IO;

namespace AzureStorageClient.Shared
{
    public static class Utilities
    {
        public static byte[] ReadAllBytes(Stream stream)
        {
            using (var memoryStream = new MemoryStream())
            {
                stream.CopyTo(memoryStream);
                return memoryStream.ToArray();
            }
        }
    }
}
