// Stand-in for the game's own web services (parameters, activation, ads, tracking, push token): an HTTP server on 127.0.0.1 answering from the small files beside it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

public class StandInServer
{
	private readonly HttpListener listener;
	private readonly Thread thread;
	private readonly List<string> requests = new List<string>();

	// "http://127.0.0.1:PORT", without a trailing slash.
	public string BaseUrl { get; private set; }

	// Raised on the server's thread with "path?query" of each request, before it is answered.
	public event Action<string> RequestReceived;

	// A snapshot of every request so far, as "path?query".
	public List<string> Requests
	{
		get { lock (requests) return new List<string>(requests); }
	}

	private StandInServer(HttpListener listener, int port)
	{
		this.listener = listener;
		BaseUrl = "http://127.0.0.1:" + port;
		thread = new Thread(Serve);
		thread.IsBackground = true;
		thread.Start();
	}

	// Port 0 picks a free port.
	public static StandInServer Start(int port)
	{
		for (int attempt = 1; ; attempt++)
		{
			int bound = port != 0 ? port : FreePort();
			HttpListener listener = new HttpListener();
			listener.Prefixes.Add("http://127.0.0.1:" + bound + "/");
			try
			{
				listener.Start();
				return new StandInServer(listener, bound);
			}
			catch (HttpListenerException) when (port == 0 && attempt < 5)
			{
				// Someone took the free port in between: try another.
				listener.Close();
			}
		}
	}

	public void Stop()
	{
		listener.Close();
		thread.Join(1000);
	}

	private static int FreePort()
	{
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		return port;
	}

	private void Serve()
	{
		while (true)
		{
			HttpListenerContext context;
			try
			{
				context = listener.GetContext();
			}
			catch (Exception e) when (e is HttpListenerException || e is ObjectDisposedException || e is InvalidOperationException)
			{
				return; // stopped
			}
			string request = context.Request.RawUrl;
			lock (requests) requests.Add(request);
			try
			{
				Action<string> received = RequestReceived;
				if (received != null) received(request);
				Reply(context.Response, context.Request.Url.AbsolutePath);
			}
			catch (Exception e)
			{
				Console.Error.WriteLine("[Server] " + request + ": " + e.Message);
				context.Response.Abort();
			}
		}
	}

	private void Reply(HttpListenerResponse response, string path)
	{
		byte[] body;
		switch (path)
		{
			case "/parameters": body = Text("parameters.xml"); break;
			case "/activate": body = Text("activate.xml"); break;
			case "/ad": body = Text("ad.xml"); break;
			case "/ad/picture.png":
				body = File.ReadAllBytes(FilePath("picture.png"));
				response.ContentType = "image/png";
				break;
			default: body = Encoding.UTF8.GetBytes("OK"); break;
		}
		response.ContentLength64 = body.Length;
		response.OutputStream.Write(body, 0, body.Length);
		response.Close();
	}

	// A reply file, with {BASE} replaced by BaseUrl.
	private byte[] Text(string name)
	{
		return Encoding.UTF8.GetBytes(File.ReadAllText(FilePath(name)).Replace("{BASE}", BaseUrl));
	}

	private static string FilePath(string name)
	{
		return Path.Combine(AppContext.BaseDirectory, "Server", name);
	}
}
