using System;

namespace AzureStorageClient.Shared
{
    /// <summary>
    /// Outcome of a storage call, handed to its callback.
    /// </summary>
    public class CallbackResponse
    {
        public CallBackResult Status { get; set; }
        public Exception Exception { get; set; }
    }

    /// <summary>
    /// Outcome of a storage call that also carries its result.
    /// </summary>
    public class CallbackResponse<T> : CallbackResponse
    {
        public T Result { get; set; }
    }

    public enum CallBackResult
    {
        Success,
        Failure,
        NotFound,
        Conflict,
        ResourceExists
    }

    /// <summary>
    /// The verbs of the storage REST calls; sent upper-case.
    /// </summary>
    public enum HttpMethod
    {
        Get,
        Post,
        Put,
        Delete
    }
}
