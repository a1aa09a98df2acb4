// Stand-in for the Unity engine API (part 6: web requests). WWW and UnityWebRequest send real HTTP through
// HttpClient and read file:// URLs from disk, in the background; coroutines yield on them until done.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using UnityEngine.Networking;

namespace UnityEngine
{
	/// <summary>
	/// What one request answered: status code (0 when nothing answered), transport error, headers and body.
	/// </summary>
	internal sealed class WebResult
	{
		public long Code;
		public string Error;
		public byte[] Body = new byte[0];
		public Dictionary<string, string> Headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

		private static readonly HttpClient s_client = new HttpClient();

		public static async Task<WebResult> SendAsync(string url, string method, IDictionary<string, string> headers, byte[] body, string contentType)
		{
			var result = new WebResult();
			try
			{
				var uri = new Uri(url);
				if (uri.IsFile)
				{
					ReadFile(uri.LocalPath, method, result);
					return result;
				}
				using (var request = new HttpRequestMessage(new HttpMethod(method), uri))
				{
					if (body != null)
					{
						request.Content = new ByteArrayContent(body);
						request.Content.Headers.TryAddWithoutValidation("Content-Type", contentType ?? "application/octet-stream");
					}
					foreach (var header in headers)
					{
						if (request.Headers.TryAddWithoutValidation(header.Key, header.Value))
						{
							continue;
						}
						// Content headers go on the body; a request without one carries them only when it may have a body.
						if (request.Content == null && method != "GET" && method != "HEAD" && method != "DELETE")
						{
							request.Content = new ByteArrayContent(new byte[0]);
						}
						if (request.Content != null)
						{
							request.Content.Headers.Remove(header.Key);
							request.Content.Headers.TryAddWithoutValidation(header.Key, header.Value);
						}
					}
					using (var response = await s_client.SendAsync(request).ConfigureAwait(false))
					{
						result.Code = (long)response.StatusCode;
						foreach (var header in response.Headers.Concat(response.Content.Headers))
						{
							result.Headers[header.Key] = string.Join(", ", header.Value);
						}
						result.Body = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
					}
				}
			}
			catch (Exception ex)
			{
				result.Code = 0;
				result.Error = ex.GetBaseException().Message;
			}
			return result;
		}

		private static void ReadFile(string path, string method, WebResult result)
		{
			if (!File.Exists(path))
			{
				result.Code = 404;
				result.Error = "Cannot open file " + path;
				return;
			}
			var info = new FileInfo(path);
			result.Code = 200;
			result.Headers["Last-Modified"] = info.LastWriteTimeUtc.ToString("R");
			result.Headers["Content-Length"] = info.Length.ToString();
			if (method != "HEAD")
			{
				result.Body = File.ReadAllBytes(path);
			}
		}
	}

	public sealed class WWWForm
	{
		private readonly List<KeyValuePair<string, string>> m_fields = new List<KeyValuePair<string, string>>();

		public void AddField(string fieldName, string value)
		{
			m_fields.Add(new KeyValuePair<string, string>(fieldName, value ?? string.Empty));
		}

		public byte[] data
		{
			get { return Encoding.UTF8.GetBytes(string.Join("&", m_fields.Select(f => Uri.EscapeDataString(f.Key) + "=" + Uri.EscapeDataString(f.Value)))); }
		}
	}

	/// <summary>
	/// A GET (or, with a form, a POST) started at construction; done when the answer is in.
	/// </summary>
	public class WWW : CustomYieldInstruction
	{
		private volatile WebResult m_result;

		public WWW(string url) : this(url, null, "GET")
		{
		}

		public WWW(string url, WWWForm form) : this(url, form.data, "POST")
		{
		}

		private WWW(string url, byte[] postData, string method)
		{
			WebResult.SendAsync(url, method, new Dictionary<string, string>(), postData, "application/x-www-form-urlencoded")
				.ContinueWith(t => m_result = t.Result);
		}

		public bool isDone
		{
			get { return m_result != null; }
		}

		public override bool keepWaiting
		{
			get { return !isDone; }
		}

		public byte[] bytes
		{
			get { return m_result?.Body ?? new byte[0]; }
		}

		public string text
		{
			get { return Encoding.UTF8.GetString(bytes); }
		}

		/// <summary>
		/// Response headers with upper-case names, as the engine gives them.
		/// </summary>
		public Dictionary<string, string> responseHeaders
		{
			get
			{
				var headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
				var r = m_result;
				if (r != null)
				{
					if (r.Code > 0)
					{
						headers["STATUS"] = "HTTP/1.1 " + r.Code + " " + (System.Net.HttpStatusCode)(int)r.Code;
					}
					foreach (var h in r.Headers)
					{
						headers[h.Key.ToUpperInvariant()] = h.Value;
					}
				}
				return headers;
			}
		}

		public Texture2D texture
		{
			get
			{
				var tex = new Texture2D(2, 2, TextureFormat.ARGB32, false);
				tex.LoadImage(bytes);
				return tex;
			}
		}

		public void LoadImageIntoTexture(Texture2D tex)
		{
			tex.LoadImage(bytes);
		}
	}
}

namespace UnityEngine.Networking
{
	public class UnityWebRequest : IDisposable
	{
		private readonly Dictionary<string, string> m_requestHeaders = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
		private volatile WebResult m_result;
		private UnityWebRequestAsyncOperation m_operation;

		public UnityWebRequest(string url) : this(url, "GET")
		{
		}

		public UnityWebRequest(string url, string method)
		{
			this.url = url;
			this.method = method;
		}

		public static UnityWebRequest Head(string url)
		{
			return new UnityWebRequest(url, "HEAD");
		}

		public string url { get; set; }
		public string method { get; set; }
		public DownloadHandler downloadHandler { get; set; }
		public UploadHandler uploadHandler { get; set; }

		public void SetRequestHeader(string name, string value)
		{
			m_requestHeaders[name] = value;
		}

		public string GetRequestHeader(string name)
		{
			return m_requestHeaders.TryGetValue(name, out var value) ? value : null;
		}

		public string GetResponseHeader(string name)
		{
			var r = m_result;
			return r != null && r.Headers.TryGetValue(name, out var value) ? value : null;
		}

		public Dictionary<string, string> GetResponseHeaders()
		{
			var r = m_result;
			return r == null ? null : new Dictionary<string, string>(r.Headers, StringComparer.OrdinalIgnoreCase);
		}

		/// <summary>
		/// True when no HTTP answer came (connection, DNS or file error); an HTTP error status alone is not.
		/// </summary>
		public bool isError
		{
			get { return m_result?.Error != null; }
		}

		public long responseCode
		{
			get { return m_result?.Code ?? -1; }
		}

		public string error
		{
			get { return m_result?.Error; }
		}

		/// <summary>
		/// Starts the request in the background; the operation is done when the answer is in.
		/// </summary>
		public UnityWebRequestAsyncOperation Send()
		{
			// A second Send returns the first operation without sending again, whereas Unity
			// throws an InvalidOperationException when a request is sent twice.
			if (m_operation != null)
			{
				return m_operation;
			}
			var operation = new UnityWebRequestAsyncOperation();
			m_operation = operation;
			var body = uploadHandler?.data;
			var contentType = uploadHandler?.contentType;
			var headers = new Dictionary<string, string>(m_requestHeaders);
			WebResult.SendAsync(url, method, headers, body, contentType).ContinueWith(t =>
				{
					downloadHandler?.Receive(t.Result.Body);
					m_result = t.Result;
					operation.isDone = true;
				});
			return operation;
		}

		/// <summary>
		/// Does nothing here, unlike Unity, where it releases the request's native resources.
		/// </summary>
		public void Dispose()
		{
		}
	}

	public class UnityWebRequestAsyncOperation : AsyncOperation
	{
	}

	public abstract class DownloadHandler
	{
		private byte[] m_data = new byte[0];

		public byte[] data
		{
			get { return m_data; }
		}

		public string text
		{
			get { return Encoding.UTF8.GetString(m_data); }
		}

		internal void Receive(byte[] bytes)
		{
			m_data = bytes;
		}
	}

	public sealed class DownloadHandlerBuffer : DownloadHandler
	{
	}

	public abstract class UploadHandler
	{
		public byte[] data { get; protected set; }
		public string contentType { get; set; }
	}

	public sealed class UploadHandlerRaw : UploadHandler
	{
		public UploadHandlerRaw(byte[] data)
		{
			this.data = data;
		}
	}
}
