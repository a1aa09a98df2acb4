/*
 * Declares the storage client contract and the request and response wrappers it uses. Each setter
 * returns the client so configuration calls can be chained. Request methods return nothing and
 * deliver results through callbacks. The request wrapper carries method, proxy, headers and body,
 * and the response wrapper exposes the body stream.
 */
using System;
using System.Net;
using System.IO;

using AzureStorageClient.Shared;

namespace AzureStorageClient.Storage {
    public interface IStorageServiceClient {
        string AccountName { get; }
        string AuthenticationToken { get; }
        string SASToken { get; }
        string Version { get; }
        IWebProxy WebProxy { get; }
        IJsonHandler JsonHandler { get; }

        IStorageServiceClient SetAccountName(string accountName);
        IStorageServiceClient SetAuthenticationToken(string token);
        IStorageServiceClient SetProxy(IWebProxy proxy);
        IStorageServiceClient SetSASToken(string token);
        IStorageServiceClient SetJsonHanlder(IJsonHandler jsonHandler);

        IWebRequestWrapper BuildStorageWebRequest(string url, HttpMethod method);

        void SendJsonStringWebRequest(string jsonString, string url, HttpMethod method, Action<IWebResponseWrapper, CallbackResponse> callback);

        /// <summary>
        /// T must be a TableEntity, and the callback's response is typed by the same entity.
        /// </summary>
        void SendJsonWebRequest<T>(T data, string url, HttpMethod method, Action<IWebResponseWrapper, CallbackResponse<T>> callback) where T : TableEntity;

        /// <summary>
        /// The new() constraint lets the response object be created without arguments.
        /// </summary>
        void SendWebRequest<T>(string url, HttpMethod method, Action<IWebResponseWrapper, T> callback) where T : CallbackResponse, new();
    }

    public interface IWebRequestWrapper {
        string Method { get; set; }
        IWebProxy Proxy { get; set; }
        string Accept { get; set; }
        Uri RequestUri { get; }

        /// <summary>
        /// Returns a wrapper for the given URL.
        /// </summary>
        IWebRequestWrapper Create(string url);

        void AddHeader(string key, string value);
        string GetHeader(string key);

        void UploadString(string json, string contentType);
        void UploadBytes(byte[] bytes, string contentType);
        /// <summary>
        /// Shares the callback constraint used by SendWebRequest.
        /// </summary>
        void GetResponseAsync<T>(Action<IWebResponseWrapper, T> callback) where T : CallbackResponse, new();
    }

    public interface IWebResponseWrapper {
        Stream GetResponseStream();
        void TryClose();
    }
}
