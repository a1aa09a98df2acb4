/*
 * Holds a storage client's account settings and builds its HTTP requests through a chosen request
 * wrapper type. The Set methods return the client itself, so settings can be chained before the
 * first request. Every send method builds its request through BuildStorageWebRequest and then
 * passes the response to the caller's callback asynchronously.
 */
using AzureStorageClient.Shared;
using System;
using System.Net;

namespace AzureStorageClient.Storage
{
    /// <summary>
    /// Storage account settings and request building: every request gets the SAS token, x-ms-version, x-ms-date and the authentication token, if one is set.
    /// </summary>
    public class StorageServiceClient<TWrapper> : IStorageServiceClient where TWrapper : IWebRequestWrapper, new()
    {
        /// <summary>
        /// Version starts as this value and no member here changes it, so every request carries it
        /// in x-ms-version.
        /// </summary>
        public const string DefaultVersion = "2015-12-11";

        public string AccountName { get; private set; }
        public string AuthenticationToken { get; private set; }
        public string SASToken { get; private set; }
        public string Version { get; private set; }
        public IWebProxy WebProxy { get; private set; }
        public IJsonHandler JsonHandler { get; private set; }

        public StorageServiceClient()
        {
            Version = DefaultVersion;
            JsonHandler = new NewtonsoftJsonHandler();
        }

        public IStorageServiceClient SetAccountName(string accountName)
        {
            AccountName = accountName;
            return this;
        }

        public IStorageServiceClient SetAuthenticationToken(string token)
        {
            AuthenticationToken = token;
            return this;
        }

        public IStorageServiceClient SetProxy(IWebProxy proxy)
        {
            WebProxy = proxy;
            return this;
        }

        public IStorageServiceClient SetSASToken(string token)
        {
            // A leading '?' is stripped, so "?a=1" is stored as "a=1"; a null token clears the
            // setting.
            SASToken = token == null ? null : token.TrimStart('?');
            return this;
        }

        public IStorageServiceClient SetJsonHanlder(IJsonHandler jsonHandler)
        {
            JsonHandler = jsonHandler;
            return this;
        }

        public IWebRequestWrapper BuildStorageWebRequest(string url, HttpMethod method)
        {
            if (!string.IsNullOrEmpty(SASToken))
                url += (url.Contains("?") ? "&" : "?") + SASToken;

            var webRequest = new TWrapper().Create(url);
            // The enum name is upper-cased, so HttpMethod.Put is sent as "PUT".
            webRequest.Method = method.ToString().ToUpperInvariant();
            webRequest.Proxy = WebProxy;
            webRequest.AddHeader("x-ms-version", Version);
            // The "R" format gives the RFC 1123 form of the current UTC time.
            webRequest.AddHeader("x-ms-date", DateTime.UtcNow.ToString("R"));
            // Authorization is added only when a token is set; requests that rely on the SAS token
            // alone go without it.
            if (!string.IsNullOrEmpty(AuthenticationToken))
                webRequest.AddHeader("Authorization", AuthenticationToken);
            return webRequest;
        }

        public void SendJsonStringWebRequest(string jsonString, string url, HttpMethod method, Action<IWebResponseWrapper, CallbackResponse> callback)
        {
            var webRequest = BuildStorageWebRequest(url, method);
            // JSON bodies ask for answers without OData metadata.
            webRequest.Accept = Globals.ApplicationJsonNoMetadata;
            webRequest.UploadString(jsonString, Globals.ApplicationJson);
            webRequest.GetResponseAsync(callback);
        }

        public void SendJsonWebRequest<T>(T data, string url, HttpMethod method, Action<IWebResponseWrapper, CallbackResponse<T>> callback) where T : TableEntity
        {
            var webRequest = BuildStorageWebRequest(url, method);
            webRequest.Accept = Globals.ApplicationJsonNoMetadata;
            // The entity is serialized with the current JsonHandler, which by default leaves null
            // columns out.
            webRequest.UploadString(JsonHandler.SerializeObject(data), Globals.ApplicationJson);
            webRequest.GetResponseAsync(callback);
        }

        public void SendWebRequest<T>(string url, HttpMethod method, Action<IWebResponseWrapper, T> callback) where T : CallbackResponse, new()
        {
            // Sends the request with no body, carrying only the query and headers added by
            // BuildStorageWebRequest.
            BuildStorageWebRequest(url, method).GetResponseAsync(callback);
        }
    }
}
