using Newtonsoft.Json;

namespace AzureStorageClient.Shared
{
    /// <summary>
    /// Default json handler of the storage client; null columns are left out of entity bodies.
    /// </summary>
    public class NewtonsoftJsonHandler : IJsonHandler
    {
        private static readonly JsonSerializerSettings m_settings = new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore };

        public string SerializeObject(object value)
        {
            return JsonConvert.SerializeObject(value, m_settings);
        }

        public T DeserializeObject<T>(string value)
        {
            return JsonConvert.DeserializeObject<T>(value, m_settings);
        }
    }
}
