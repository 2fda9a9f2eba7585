// Stand-in for UnityEngine.WWW and WWWForm: real HTTP GET/POST through HttpClient (EngineHost.WwwBaseUrl redirects requests).
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public sealed class WWWForm
	{
		readonly StringBuilder m_Body = new StringBuilder();

		public void AddField(string fieldName, string value)
		{
			if (m_Body.Length > 0) m_Body.Append('&');
			m_Body.Append(Uri.EscapeDataString(fieldName)).Append('=').Append(Uri.EscapeDataString(value ?? ""));
		}
		public byte[] data => Encoding.UTF8.GetBytes(m_Body.ToString());
	}

	public sealed class WWW
	{
		/// <summary>
		/// Requests here give up after 15 seconds and report the timeout through error, while
		/// Unity's WWW has no such time limit.
		/// </summary>
		static readonly HttpClient s_Client = new HttpClient { Timeout = TimeSpan.FromSeconds(15) };
		readonly Task m_Task;
		string m_Error, m_Text = "";
		byte[] m_Bytes = new byte[0];

		public WWW(string url) : this(url, null) { }
		public WWW(string url, byte[] postData)
		{
			this.url = url;
			m_Task = Run(Redirect(url), postData);
		}

		public string url { get; }
		public bool isDone => m_Task.IsCompleted;
		public string error => isDone ? m_Error : null;
		public string text => isDone ? m_Text : "";

		// Blocks until the request finishes (the coroutine scheduler calls this so a yielded WWW resumes deterministically).
		internal void WaitDone() { try { m_Task.Wait(); } catch { } }

		static string Redirect(string url)
		{
			string b = EngineHost.WwwBaseUrl;
			// With a base address set, only the path and query of an absolute url are kept and
			// sent to that base; Unity always requests the url as given.
			if (string.IsNullOrEmpty(b) || !Uri.TryCreate(url, UriKind.Absolute, out Uri u)) return url;
			return b.TrimEnd('/') + u.PathAndQuery;
		}

		async Task Run(string target, byte[] postData)
		{
			try
			{
				HttpResponseMessage r;
				if (postData != null)
				{
					var content = new ByteArrayContent(postData);
					content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
					r = await s_Client.PostAsync(target, content).ConfigureAwait(false);
				}
				else r = await s_Client.GetAsync(target).ConfigureAwait(false);
				m_Bytes = await r.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
				m_Text = Encoding.UTF8.GetString(m_Bytes);
				if (!r.IsSuccessStatusCode) m_Error = (int)r.StatusCode + " " + r.ReasonPhrase;
			}
			catch (Exception e)
			{
				m_Error = string.IsNullOrEmpty(e.Message) ? e.GetType().Name : e.Message;
			}
		}
	}
}
