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

		// a new texture on each access, like Unity; data that is no PNG gives an 8x8 texture named "?"
		public Texture2D texture
		{
			get
			{
				Texture2D result = Texture2D.FromPng(bytes, Path.GetFileNameWithoutExtension(url.Split('?')[0]));
				if (result == null)
				{
					result = new Texture2D(8, 8);
					result.name = "?";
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
