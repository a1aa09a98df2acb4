/*
 * Exposes a finished request as a response: the stream wraps the downloaded bytes, and TryClose
 * disposes that stream, if one was made, and then the request.
 */
using System.IO;
using AzureStorageClient.Storage;
using UnityEngine.Networking;

public class UnityWebResponseWrapper : IWebResponseWrapper
{
	private UnityWebRequest m_unityWebRequest;
	private MemoryStream m_responseStream;

	public UnityWebResponseWrapper(UnityWebRequest webRequest)
	{
		m_unityWebRequest = webRequest;
	}

	public Stream GetResponseStream()
	{
		m_responseStream = new MemoryStream(m_unityWebRequest.downloadHandler.data);
		return m_responseStream;
	}

	public void TryClose()
	{
		if (m_responseStream != null)
		{
			m_responseStream.Dispose();
		}
		m_unityWebRequest.Dispose();
	}
}
