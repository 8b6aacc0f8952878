// Stand-in for Unity's UnityWebRequest (UnityEngine.Networking) and WWW: real HTTP via System.Net.Http, files via file://; no network while the host says offline.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
	public class DownloadHandler
	{
		public byte[] data { get; internal set; }
		public string text { get { return data == null ? null : System.Text.Encoding.UTF8.GetString(data); } }
	}

	public class DownloadHandlerBuffer : DownloadHandler
	{
	}

	public class UploadHandler
	{
		public byte[] data { get; protected set; }
	}

	public class UploadHandlerRaw : UploadHandler
	{
		public UploadHandlerRaw(byte[] data)
		{
			this.data = data;
		}
	}

	public class UnityWebRequest : IDisposable
	{
		internal static readonly HttpClient Client = new HttpClient(new HttpClientHandler { UseCookies = false });
		// Set by the host: the phone has no network, so requests fail without being sent.
		internal static bool s_NoNetwork;
		internal const string NO_NETWORK = "no network connection";
		readonly Dictionary<string, string> m_Headers = new Dictionary<string, string>();

		public string url;
		public string method;
		public DownloadHandler downloadHandler;
		public UploadHandler uploadHandler;
		public long responseCode { get; private set; }
		public string error { get; private set; }
		// as in Unity: only a failed transfer is an error, an HTTP error status is not
		public bool isError { get { return error != null; } }

		public UnityWebRequest(string url, string method, DownloadHandler downloadHandler, UploadHandler uploadHandler)
		{
			this.url = url;
			this.method = method;
			this.downloadHandler = downloadHandler;
			this.uploadHandler = uploadHandler;
		}

		public static UnityWebRequest Get(string url)
		{
			return new UnityWebRequest(url, "GET", new DownloadHandlerBuffer(), null);
		}

		public void SetRequestHeader(string name, string value)
		{
			m_Headers[name] = value;
		}

		public AsyncOperation Send()
		{
			AsyncOperation op = new AsyncOperation();
			if (s_NoNetwork)
			{
				error = NO_NETWORK;
				op.Complete();
				return op;
			}
			HttpRequestMessage msg = new HttpRequestMessage(new HttpMethod(method), url);
			if (uploadHandler != null)
			{
				msg.Content = new ByteArrayContent(uploadHandler.data ?? new byte[0]);
			}
			foreach (var h in m_Headers)
			{
				if (!msg.Headers.TryAddWithoutValidation(h.Key, h.Value) && msg.Content != null)
				{
					msg.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
				}
			}
			Task.Run(async () =>
			{
				try
				{
					HttpResponseMessage res = await Client.SendAsync(msg);
					byte[] body = await res.Content.ReadAsByteArrayAsync();
					if (downloadHandler != null)
					{
						downloadHandler.data = body;
					}
					responseCode = (long)res.StatusCode;
				}
				catch (Exception e)
				{
					error = e.Message;
				}
				op.Complete();
			});
			return op;
		}

		/// <summary>
		/// Dispose does nothing in this stub, while Unity's UnityWebRequest.Dispose releases the
		/// request and its handlers.
		/// </summary>
		public void Dispose()
		{
		}
	}
}

namespace UnityEngine
{
	public class WWW : CustomYieldInstruction, IDisposable
	{
		volatile bool m_Done;
		Texture2D m_Texture;

		public byte[] bytes { get; private set; }
		public string error { get; private set; }
		public override bool keepWaiting { get { return !m_Done; } }

		public Texture2D texture
		{
			get
			{
				if (m_Texture == null)
				{
					m_Texture = new Texture2D(2, 2);
					m_Texture.LoadImage(bytes);
				}
				return m_Texture;
			}
		}

		public WWW(string url)
		{
			Task.Run(async () =>
			{
				try
				{
					// "file:/a" and "file:///a" both name the local file /a
					if (url.StartsWith("file:"))
					{
						bytes = File.ReadAllBytes("/" + url.Substring(5).TrimStart('/'));
					}
					else if (Networking.UnityWebRequest.s_NoNetwork)
					{
						error = Networking.UnityWebRequest.NO_NETWORK;
					}
					else
					{
						bytes = await Networking.UnityWebRequest.Client.GetByteArrayAsync(url);
					}
				}
				catch (Exception e)
				{
					error = e.Message;
				}
				m_Done = true;
			});
		}

		public void Dispose()
		{
		}
	}
}
