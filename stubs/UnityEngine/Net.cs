// Stand-in for Unity's WWW (UnityEngine): a real HTTP GET through HttpClient; the frame loop waits for it, so it is done by the next frame.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
		static readonly List<WWW> pending = new List<WWW>();

		readonly Task task;
		byte[] received;
		string failure;
		byte[] data = new byte[0];
		string err;
		bool done;

		public WWW(string url)
		{
			this.url = url;
			task = Fetch(url);
			pending.Add(this);
		}

		async Task Fetch(string address)
		{
			try
			{
				using (HttpResponseMessage response = await client.GetAsync(address).ConfigureAwait(false))
				{
					received = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
					if (!response.IsSuccessStatusCode) failure = (int)response.StatusCode + " " + response.ReasonPhrase;
				}
			}
			catch (Exception e) { failure = e.Message; }
		}

		public string url { get; private set; }
		public bool isDone { get { return done; } }
		public string error { get { return err; } }
		public byte[] bytes { get { return data; } }
		public string text { get { return Net.Decode(data); } }
		// A new texture from the bytes, named after the file of the URL.
		public Texture2D texture
		{
			get
			{
				Texture2D t = new Texture2D(2, 2);
				t.LoadImage(data);
				Uri uri;
				if (Uri.TryCreate(url, UriKind.Absolute, out uri)) t.name = Path.GetFileNameWithoutExtension(uri.AbsolutePath);
				return t;
			}
		}

		// Called at the start of every frame: waits (up to 10 s) for the pending requests and publishes their results.
		internal static void WaitPending()
		{
			if (pending.Count == 0) return;
			List<Task> tasks = pending.ConvertAll(w => w.task);
			try { Task.WaitAll(tasks.ToArray(), TimeSpan.FromSeconds(10)); }
			catch (AggregateException) { }
			foreach (WWW w in pending.ToArray())
			{
				if (!w.task.IsCompleted) continue;
				w.data = w.received ?? new byte[0];
				w.err = w.failure;
				w.done = true;
				pending.Remove(w);
			}
		}

		internal static void ResetState() { pending.Clear(); }
	}

	internal static class Net
	{
		// UTF-8 text without a byte order mark.
		internal static string Decode(byte[] data)
		{
			if (data == null) return "";
			int skip = data.Length >= 3 && data[0] == 0xEF && data[1] == 0xBB && data[2] == 0xBF ? 3 : 0;
			return Encoding.UTF8.GetString(data, skip, data.Length - skip);
		}
	}
}
