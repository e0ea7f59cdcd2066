// Stand-in for Unity's WWW download (file://, plain paths and http(s) fetched on a background task), written for this project (not Unity's code).
using System;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW : CustomYieldInstruction, IDisposable
	{
		static readonly HttpClient s_Http = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
		readonly string m_Url;
		volatile bool m_Done;
		byte[] m_Bytes;
		string m_Error;
		long m_Received, m_Total;

		readonly int m_Frame = Time.frameCount;

		// Fetched on a background task; seen as done from the next frame step on (the engine waits for pending fetches at the start of a step).
		public WWW(string url)
		{
			m_Url = url;
			var task = Task.Run(() => Fetch(url));
			lock (Engine.s_Downloads) Engine.s_Downloads.Add(task);
		}

		async Task Fetch(string url)
		{
			try
			{
				if (url == null) throw new ArgumentNullException(nameof(url));
				if (url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || url.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
				{
					using var resp = await s_Http.GetAsync(url, HttpCompletionOption.ResponseHeadersRead).ConfigureAwait(false);
					m_Total = resp.Content.Headers.ContentLength ?? 0;
					using var s = await resp.Content.ReadAsStreamAsync().ConfigureAwait(false);
					var ms = new MemoryStream();
					var buf = new byte[81920];
					int n;
					while ((n = await s.ReadAsync(buf, 0, buf.Length).ConfigureAwait(false)) > 0) { ms.Write(buf, 0, n); m_Received += n; }
					m_Bytes = ms.ToArray();
					if (!resp.IsSuccessStatusCode) m_Error = (int)resp.StatusCode + " " + resp.ReasonPhrase;
				}
				else
				{
					string path = url;
					if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
					{
						try { path = new Uri(url).LocalPath; } catch (UriFormatException) { path = url.Substring(7); }
					}
					if (!File.Exists(path)) { m_Error = "Couldn't open file " + path; m_Bytes = new byte[0]; }
					else { m_Bytes = File.ReadAllBytes(path); m_Total = m_Received = m_Bytes.Length; }
				}
			}
			catch (Exception e)
			{
				m_Bytes = new byte[0];
				m_Error = e is HttpRequestException ? "Cannot connect to destination host: " + e.Message : e is TaskCanceledException ? "Request timeout" : e.Message;
			}
			finally { m_Done = true; }
		}

		public string url => m_Url;
		public bool isDone => m_Done && Time.frameCount > m_Frame;
		public override bool keepWaiting => !isDone;
		public float progress => isDone ? 1f : m_Total > 0 ? (float)m_Received / m_Total * 0.99f : 0f;
		public string error => isDone ? m_Error : null;
		public byte[] bytes => isDone ? m_Bytes : new byte[0];
		public string text
		{
			get
			{
				if (!isDone || m_Bytes == null) return "";
				int skip = m_Bytes.Length >= 3 && m_Bytes[0] == 0xEF && m_Bytes[1] == 0xBB && m_Bytes[2] == 0xBF ? 3 : 0;
				return Encoding.UTF8.GetString(m_Bytes, skip, m_Bytes.Length - skip);
			}
		}
		/// <summary>
		/// Dispose does nothing here, so a running fetch carries on, while Unity's WWW aborts the
		/// download and releases it.
		/// </summary>
		public void Dispose() { }
	}
}
