// Stand-in for UnityEngine's WWW (plain stand-in of the engine: a real GET of http(s) and file URLs on a background task).
using System;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW
	{
		static readonly HttpClient client = new HttpClient();

		readonly string url;
		volatile bool done;
		byte[] data;
		string failure;

		public WWW(string url)
		{
			this.url = url;
			Task.Run(Fetch);
		}

		public bool isDone
		{
			get { return done; }
		}

		public string error
		{
			get { return done ? failure : null; }
		}

		public byte[] bytes
		{
			get { return done && data != null ? data : new byte[0]; }
		}

		public string text
		{
			get { return TextAsset.Decode(bytes); }
		}

		// a new texture on each access, named after the file; data that is no PNG gives a blank 1 x 1 texture
		public Texture2D texture
		{
			get
			{
				string name = Path.GetFileNameWithoutExtension(url.Split('?')[0]);
				Texture2D result = Texture2D.FromPng(bytes, name);
				if (result == null)
				{
					result = new Texture2D(1, 1);
					result.name = name;
				}
				return result;
			}
		}

		async Task Fetch()
		{
			try
			{
				if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
				{
					string path = url.Substring("file://".Length);
					if (File.Exists(path))
						data = File.ReadAllBytes(path);
					else
						failure = "Couldn't open file " + path;
				}
				else if (url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || url.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
				{
					using (HttpResponseMessage response = await client.GetAsync(url))
					{
						data = await response.Content.ReadAsByteArrayAsync();
						if (!response.IsSuccessStatusCode)
							failure = (int)response.StatusCode + " " + response.ReasonPhrase;
					}
				}
				else
					failure = "Unsupported URL " + url;
			}
			catch (Exception e)
			{
				failure = e.Message;
			}
			finally
			{
				done = true;
			}
		}
	}
}
