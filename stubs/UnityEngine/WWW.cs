// Stand-in for the Unity engine's WWW and WWWForm: real HTTP requests. The request starts when the
// WWW is made; the first read of its state waits for the answer, so runs repeat frame for frame.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWWForm
	{
		internal readonly List<KeyValuePair<string, HttpContent>> fields = new List<KeyValuePair<string, HttpContent>>();
		internal bool binary;

		public void AddField(string fieldName, string value)
		{
			fields.Add(new KeyValuePair<string, HttpContent>(fieldName, new StringContent(value ?? "")));
		}

		public void AddField(string fieldName, int i)
		{
			AddField(fieldName, i.ToString());
		}

		public void AddBinaryData(string fieldName, byte[] contents, string fileName = null, string mimeType = null)
		{
			binary = true;
			var c = new ByteArrayContent(contents);
			c.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue(mimeType ?? "application/octet-stream");
			fields.Add(new KeyValuePair<string, HttpContent>(fieldName + "\n" + (fileName ?? fieldName + ".dat"), c));
		}

		internal HttpContent Content()
		{
			if(!binary)
			{
				var pairs = new List<KeyValuePair<string, string>>();
				foreach(var f in fields)
					pairs.Add(new KeyValuePair<string, string>(f.Key, f.Value.ReadAsStringAsync().Result));
				return new FormUrlEncodedContent(pairs);
			}
			var multi = new MultipartFormDataContent();
			foreach(var f in fields)
			{
				string[] p = f.Key.Split('\n');
				if(p.Length == 2)
					multi.Add(f.Value, p[0], p[1]);
				else
					multi.Add(f.Value, p[0]);
			}
			return multi;
		}
	}

	public class WWW : IDisposable
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
		readonly Task<byte[]> request;
		string failure;
		public ThreadPriority threadPriority = ThreadPriority.Normal;
		public string url;

		public WWW(string url) : this(url, null) { }

		public WWW(string url, WWWForm form)
		{
			this.url = url;
			request = Send(url, form);
		}

		async Task<byte[]> Send(string url, WWWForm form)
		{
			try
			{
				if(Host.internetReachability == NetworkReachability.NotReachable)
					throw new HttpRequestException("Could not resolve host");
				HttpResponseMessage r = form == null ? await client.GetAsync(url).ConfigureAwait(false) : await client.PostAsync(url, form.Content()).ConfigureAwait(false);
				byte[] body = await r.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
				if(!r.IsSuccessStatusCode)
					failure = (int)r.StatusCode + " " + r.ReasonPhrase;
				return body;
			}
			catch(Exception e)
			{
				failure = e is TaskCanceledException ? "timed out" : e.Message;
				return new byte[0];
			}
		}

		public bool isDone
		{
			get
			{
				// Blocks until the request has finished, so it never returns false; Unity's isDone
				// returns at once and is false while the download is under way.
				request.Wait();
				return true;
			}
		}

		public string error
		{
			get { return isDone ? failure : null; }
		}

		public byte[] bytes
		{
			get { return request.Result; }
		}

		public string text
		{
			get { return Encoding.UTF8.GetString(bytes); }
		}

		public Texture2D texture
		{
			get
			{
				// Returns a blank 8×8 texture named after the URL, whatever was downloaded; Unity
				// decodes the downloaded image into the texture.
				var t = new Texture2D(8, 8);
				t.name = url;
				return t;
			}
		}

		public void Dispose()
		{
			request.Wait();
		}
	}
}
