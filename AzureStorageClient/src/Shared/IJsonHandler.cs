/*
 * Declares two-way JSON conversion between objects and strings, typed on deserialization.
 */
namespace AzureStorageClient.Shared {
    public interface IJsonHandler {
        string SerializeObject(object value);
        T DeserializeObject<T>(string value);
    }
}
