/*
 * Lets a storage client build and send a UnityWebRequest from any thread by queuing every access
 * to the request onto the main thread through the task manager. Setters queue their work and
 * return at once, raising a pending-work counter that the queued action lowers when it finishes.
 * Getters queue a read, then poll until the value appears or the timeout passes. Create must run
 * first, since it fetches the task manager and builds the request. GetResponseAsync waits until
 * all queued setters have run, sends the request, and maps the outcome onto a typed callback
 * response.
 */
using System;
using System.Text;
using System.Threading;
using AzureStorageClient.Shared;
using AzureStorageClient.Storage;
using AzureStorageClient.VersionManagement;
using NortaTec.Core.Threading;
using NortaTec.Core.Threading.Interfaces;
using UnityEngine.Networking;

public class UnityWebRequestWrapper : IWebRequestWrapper
{
	/// <summary>
	/// Polling limit in milliseconds, shared by every instance: 60000 gives each wait 60 seconds.
	/// </summary>
	public static int DefaultTimeoutMs = 60000;

	private UnityWebRequest m_unityWebRequest;
	private UnityTaskManager m_taskManager;
	/// <summary>
	/// Count of queued main-thread actions not yet finished, changed only through Interlocked. The
	/// send coroutine waits while it is above zero.
	/// </summary>
	private int m_lockCount;

	public UnityWebRequestWrapper()
	{
	}

	public string Method
	{
		get
		{
			// Read on the main thread like the other getters, so it follows the setters queued before it.
			string method = null;
			IncrementLock();
			m_taskManager.StartOnMain(() =>
			{
				method = m_unityWebRequest.method;
			});

			if (!Utils.RetryUntilSuccessOrTimeout(() => method != null, DefaultTimeoutMs))
			{
				DecrementLock();
				throw new TimeoutException("Timeout attempting to get Method");
			}
			DecrementLock();
			return method;
		}
		set
		{
			// The setter returns before the method is applied; the send coroutine waits for this
			// counter.
			IncrementLock();
			m_taskManager.StartOnMain(() =>
				{
					m_unityWebRequest.method = value;
					DecrementLock();
				});
		}
	}

	public System.Net.IWebProxy Proxy { get; set; }

	public string Accept
	{
		get
		{
			return GetHeader(Globals.Accept);
		}
		set
		{
			AddHeader(Globals.Accept, value);
		}
	}

	public Uri RequestUri
	{
		get
		{
			// Null means the main-thread read has not run yet, so the poll below keeps waiting
			// until the url has been copied.
			string url = null;
			IncrementLock();
			m_taskManager.StartOnMain(() =>
			{
				url = m_unityWebRequest.url;
			});

			if (!Utils.RetryUntilSuccessOrTimeout(() => url != null, DefaultTimeoutMs))
			{
				DecrementLock();
				throw new TimeoutException("Timeout attempting to get Url");
			}
			DecrementLock();
			return new Uri(url);
		}
	}

	public IWebRequestWrapper Create(string url)
	{
		// Every other member depends on this field and on the request built below, so Create must
		// come before any of them.
		m_taskManager = NortaTec.Core.Services.Provider.Get<ITaskManager>() as UnityTaskManager;
		m_taskManager.StartOnMain(() =>
			{
				m_unityWebRequest = new UnityWebRequest(url);
				m_unityWebRequest.downloadHandler = new DownloadHandlerBuffer();
			});

		if (!Utils.RetryUntilSuccessOrTimeout(() => m_unityWebRequest != null, DefaultTimeoutMs))
		{
			throw new TimeoutException("Timeout attempting to create UnityWebRequest");
		}

		return this;
	}

	public void AddHeader(string key, string value)
	{
		IncrementLock();
		m_taskManager.StartOnMain(() =>
			{
				m_unityWebRequest.SetRequestHeader(key, value);
				DecrementLock();
			});
	}

	public string GetHeader(string key)
	{
		string value = null;
		IncrementLock();
		m_taskManager.StartOnMain(() =>
			{
				// A missing header becomes an empty string, so it is not mistaken for a read that
				// is still pending.
				value = m_unityWebRequest.GetRequestHeader(key) ?? string.Empty;
			});

		if (!Utils.RetryUntilSuccessOrTimeout(() => value != null, DefaultTimeoutMs))
		{
			DecrementLock();
			throw new TimeoutException("Timeout attempting to Get Header: " + key);
		}
		DecrementLock();
		return value;
	}

	public void UploadString(string json, string contentType)
	{
		var data = Encoding.UTF8.GetBytes(json);
		UploadBytes(data, contentType);
	}

	public void UploadBytes(byte[] bytes, string contentType)
	{
		IncrementLock();
		m_taskManager.StartOnMain(() =>
			{
				var uploadHandler = new UploadHandlerRaw(bytes)
				{
					contentType = contentType
				};
				m_unityWebRequest.uploadHandler = uploadHandler;
				// The same content type is also set as a request header, alongside the upload
				// handler's own value.
				m_unityWebRequest.SetRequestHeader(Globals.Content_Type, contentType);
				DecrementLock();
			});
	}

	public void GetResponseAsync<T>(Action<IWebResponseWrapper, T> callback) where T : CallbackResponse, new()
	{
		var unityTaskManager = NortaTec.Core.Services.Provider.Get<ITaskManager>() as UnityTaskManager;
		unityTaskManager.StartCoroutine(GetResponseAsyncCoroutine(callback));
	}

	System.Collections.IEnumerator GetResponseAsyncCoroutine<T>(Action<IWebResponseWrapper, T> callback) where T : CallbackResponse, new()
	{
		// Yields one frame at a time until every queued header, method and body change has been
		// applied.
		while (m_lockCount > 0)
		{
			yield return null;
		}

		yield return m_unityWebRequest.Send();

		// If the request did not fail and has no download handler, Status keeps whatever default T
		// gives it.
		var response = new T();
		if (IsWWWError(m_unityWebRequest))
		{
			BuildResponseObjectOnFailure(response);
		}
		else if (m_unityWebRequest.downloadHandler != null)
		{
			response.Status = CallBackResult.Success;
		}
		callback(new UnityWebResponseWrapper(m_unityWebRequest), response);
	}

	void BuildResponseObjectOnFailure(CallbackResponse callbackResponse)
	{
		// 404 maps to NotFound and 409 to Conflict; any other failing code, including a transport
		// error, maps to Failure.
		if (m_unityWebRequest.responseCode == 404)
		{
			callbackResponse.Status = CallBackResult.NotFound;
		}
		else if (m_unityWebRequest.responseCode == 409)
		{
			// Optimistic Concurrency
			callbackResponse.Status = CallBackResult.Conflict;
		}
		else
		{
			// General Error
			callbackResponse.Status = CallBackResult.Failure;
		}

		// The exception message comes from the request error first, then from a non-empty response
		// body, and otherwise from the generic message.
		var error = m_unityWebRequest.error;
		if (error == null)
		{
			if (m_unityWebRequest.downloadHandler != null
			    && !string.IsNullOrEmpty(m_unityWebRequest.downloadHandler.text))
			{
				error = m_unityWebRequest.downloadHandler.text;
			}
			else
			{
				error = Globals.ErrorOccurred;
			}
		}

		var exception = new Exception(error);
		callbackResponse.Exception = exception;
	}

	static bool IsWWWError(UnityWebRequest www)
	{
		// Codes from 400 to 511 count as failures: 500 fails, while 512 or a 302 does not unless
		// isError is set.
		return www.isError || (www.responseCode >= 400 && www.responseCode < 512);
	}

	void IncrementLock()
	{
		Interlocked.Increment(ref m_lockCount);
	}

	void DecrementLock()
	{
		Interlocked.Decrement(ref m_lockCount);
	}
}
