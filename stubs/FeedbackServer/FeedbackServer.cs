// Stands in for the game's feedback server (FeedbackPopUp.SEND_URL, a host that can't be reached): an HTTP listener on 127.0.0.1,
// run in-process, that takes the form post on /game/feedback.php, keeps its fields and answers 200 "OK"; other requests get 404.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

public sealed class FeedbackServer
{
	public const string PATH = "/game/feedback.php";

	readonly List<Dictionary<string, string>> m_Received = new List<Dictionary<string, string>>();
	HttpListener m_Listener;

	/// <summary>Base address to point EngineHost.WwwBaseUrl at.</summary>
	public string Url { get; private set; }

	/// <summary>The fields of every form received, oldest first.</summary>
	public Dictionary<string, string>[] Received
	{
		get { lock (m_Received) return m_Received.ToArray(); }
	}

	public void Start()
	{
		if (m_Listener != null) return;
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		Url = "http://127.0.0.1:" + port + "/";
		m_Listener = new HttpListener();
		m_Listener.Prefixes.Add(Url);
		m_Listener.Start();
		Task.Run(() => Serve(m_Listener));
	}

	public void Stop()
	{
		m_Listener?.Close();
		m_Listener = null;
	}

	async Task Serve(HttpListener listener)
	{
		while (listener.IsListening)
		{
			HttpListenerContext c;
			try { c = await listener.GetContextAsync(); }
			catch (Exception) { return; }
			bool ok = c.Request.HttpMethod == "POST" && c.Request.Url.AbsolutePath == PATH;
			if (ok)
			{
				Dictionary<string, string> form = new Dictionary<string, string>();
				foreach (string pair in new StreamReader(c.Request.InputStream).ReadToEnd().Split('&', StringSplitOptions.RemoveEmptyEntries))
				{
					string[] kv = pair.Split('=', 2);
					form[Unescape(kv[0])] = kv.Length > 1 ? Unescape(kv[1]) : "";
				}
				lock (m_Received) m_Received.Add(form);
			}
			c.Response.StatusCode = ok ? 200 : 404;
			byte[] body = Encoding.UTF8.GetBytes(ok ? "OK" : "Not Found");
			c.Response.OutputStream.Write(body, 0, body.Length);
			c.Response.Close();
		}
	}

	static string Unescape(string s)
	{
		return Uri.UnescapeDataString(s.Replace('+', ' '));
	}
}
