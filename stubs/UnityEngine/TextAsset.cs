// Stand-in for UnityEngine's TextAsset (plain stand-in of the engine: the bytes of a text/xml/bytes file).
using System.IO;
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		public byte[] bytes { get; internal set; } = new byte[0];

		public string text
		{
			get { return Decode(bytes); }
		}

		// UTF-8 unless a byte order mark says otherwise
		internal static string Decode(byte[] data)
		{
			using (StreamReader reader = new StreamReader(new MemoryStream(data), Encoding.UTF8, true))
			{
				return reader.ReadToEnd();
			}
		}
	}
}
