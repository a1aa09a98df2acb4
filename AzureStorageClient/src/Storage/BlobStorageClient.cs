/*
 * Wraps Blob service REST calls for one storage account: SetStorageService stores the account
 * client and derives the base URL, and each operation builds a URL from it, sends the request
 * through that client and passes a CallbackResponse to the caller's callback. Read operations
 * consume the response body only when the status is Success, and they turn body-reading or XML
 * errors into Failure with the exception attached. Every handler closes the response before
 * invoking the callback, so callbacks never receive an open response.
 */
using AzureStorageClient.Models;
using AzureStorageClient.Shared;
using System;

namespace AzureStorageClient.Storage
{
    public class BlobStorageClient
    {
        /// <summary>
        /// Set by SetStorageService and used by every request method, so SetStorageService must run
        /// before any of them.
        /// </summary>
        private IStorageServiceClient m_storageService;
        /// <summary>
        /// Blob service base URL for the account; container names and blob paths are appended to it
        /// directly, with no separator added.
        /// </summary>
        private string m_url;

        /// <summary>
        /// Returns this so a client can be created and configured in one expression.
        /// </summary>
        public BlobStorageClient SetStorageService(IStorageServiceClient storageService)
        {
            this.m_storageService = storageService;
            m_url = Globals.GetServiceUrl("Blob", m_storageService.AccountName);

            return this;
        }

        public void CreateContainerIfNotExists(string container, Action<CallbackResponse> callback)
        {
            // Put with restype=container creates the container; for example, container "files"
            // gives the base URL followed by "files?restype=container".
            string url = string.Format("{0}{1}?restype=container", m_url, container);
            m_storageService.SendWebRequest<CallbackResponse>(url, HttpMethod.Put, (response, callbackResponse) =>
            {
                //--by pass conflict error
                if (callbackResponse.Status != CallBackResult.Success || Globals.DebugFlag == false)
                {
                    // An existing container comes back as ResourceExists or Conflict, and both are
                    // reported as Success so callers treat the container as available.
                    if (callbackResponse.Status == CallBackResult.ResourceExists || callbackResponse.Status == CallBackResult.Conflict)
                        callbackResponse.Status = CallBackResult.Success;
                }
                response.TryClose();
                callback(callbackResponse);
            });
        }

        public void ListContainers(Action<CallbackResponse<ContainerResults>> callback)
        {
            // comp=list on the service root lists the account's containers, and the XML body is
            // deserialized into ContainerResults.
            string url = string.Format("{0}?comp=list", m_url);
            m_storageService.SendWebRequest<CallbackResponse<ContainerResults>>(url, HttpMethod.Get, (response, callbackResponse) =>
            {
                try
                {
                    // Only a successful response has a body to parse; other statuses pass through
                    // unchanged from the service client.
                    if (callbackResponse.Status == CallBackResult.Success)
                    {
                        var body = string.Empty;
                        using (var reader = new System.IO.StreamReader(response.GetResponseStream()))
                        {
                            body = reader.ReadToEnd();
                        }
                        callbackResponse.Result = XMLHelper.FromXml<ContainerResults>(body);
                        callbackResponse.Status = CallBackResult.Success;
                    }
                }
                catch (Exception ex)
                {
                    callbackResponse.Exception = ex;
                    callbackResponse.Status = CallBackResult.Failure;
                }
                response.TryClose();
                callback(callbackResponse);
            });
        }

        public void ListBlobs(string container, Action<CallbackResponse<BlobResults>> callback)
        {
            // restype=container&comp=list lists the blobs in the given container, and the body is
            // parsed into BlobResults the same way as in ListContainers.
            string url = string.Format("{0}{1}?restype=container&comp=list", m_url, container);
            m_storageService.SendWebRequest<CallbackResponse<BlobResults>>(url, HttpMethod.Get, (response, callbackResponse) =>
            {
                try
                {
                    if (callbackResponse.Status == CallBackResult.Success)
                    {
                        var body = string.Empty;
                        using (var reader = new System.IO.StreamReader(response.GetResponseStream()))
                        {
                            body = reader.ReadToEnd();
                        }
                        callbackResponse.Result = XMLHelper.FromXml<BlobResults>(body);
                        callbackResponse.Status = CallBackResult.Success;
                    }
                }
                catch (Exception ex)
                {
                    callbackResponse.Exception = ex;
                    callbackResponse.Status = CallBackResult.Failure;
                }
                response.TryClose();
                callback(callbackResponse);
            });
        }

        public void GetBinaryBlob(string resourcePath, string filename, Action<CallbackResponse<byte[]>> callback)
        {
            // resourcePath must not be null because its Length is read; "files" and "a.pdf" give
            // "files/a.pdf", while an empty resourcePath uses "a.pdf" alone.
            string blobpath = resourcePath.Length > 0 ? resourcePath + "/" + filename : filename;
            string url = string.Format("{0}{1}", m_url, blobpath);

            m_storageService.BuildStorageWebRequest(url, HttpMethod.Get).GetResponseAsync<CallbackResponse<byte[]>>((response, result) =>
            {
                try
                {
                    if (result.Status == CallBackResult.Success)
                    {
                        // The whole body is read into memory as the blob's bytes, and a read error
                        // becomes Failure below.
                        result.Result = Utilities.ReadAllBytes(response.GetResponseStream());
                    }
                }
                catch (Exception ex)
                {
                    result.Exception = ex;
                    result.Status = CallBackResult.Failure;
                }
                response.TryClose();
                callback(result);
            });
        }

        public void PutBinaryBlob(byte[] bytes, string resourcePath, string filename, Action<CallbackResponse> callback)
        {
            string blobpath = resourcePath.Length > 0 ? resourcePath + "/" + filename : filename;
            string url = string.Format("{0}{1}", m_url, blobpath);
            var webRequest = m_storageService.BuildStorageWebRequest(url, HttpMethod.Put);
            // The Content-Disposition stored with the blob makes later downloads present as an
            // attachment named after filename, without the resourcePath prefix.
            webRequest.AddHeader("x-ms-blob-content-disposition",
                string.Format("attachment; filename=\"{0}\"", filename));
            // Put Blob requires an explicit blob type, and BlockBlob writes the bytes as a single
            // block blob.
            webRequest.AddHeader("x-ms-blob-type", "BlockBlob");
            // The body is attached here, before GetResponseAsync below sends the request.
            webRequest.UploadBytes(bytes, Globals.ApplicationOctetStream);

            System.Diagnostics.Trace.TraceInformation("Begin Put Binary Blob: " + url);
            webRequest.GetResponseAsync<CallbackResponse>((response, result) =>
            {
                System.Diagnostics.Trace.TraceInformation("Complete Put Binary Blob: " + result.Status);
                response.TryClose();
                callback(result);
            });
        }

        public void DeleteBlob(string resourcePath, string filename, Action<CallbackResponse> callback)
        {
            string blobpath = resourcePath.Length > 0 ? resourcePath + "/" + filename : filename;
            string url = string.Format("{0}{1}", m_url, blobpath);

            // Delete reports only a status, so no body is read.
            m_storageService.SendWebRequest<CallbackResponse>(url, HttpMethod.Delete, (response, callbackResponse) =>
            {
                response.TryClose();
                callback(callbackResponse);
            });
        }
    }
}
