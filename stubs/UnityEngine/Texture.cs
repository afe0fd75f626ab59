// Stand-in for UnityEngine's Texture and Texture2D (plain stand-in of the engine: size and name; PNG header read, no pixels).
using System.Text;

namespace UnityEngine
{
	public class Texture : Object
	{
		public int width { get; protected set; }
		public int height { get; protected set; }
	}

	public class Texture2D : Texture
	{
		static readonly byte[] signature = { 137, 80, 78, 71, 13, 10, 26, 10 };

		static Texture2D white;

		byte[] png;	// the PNG file this texture was read from, if any

		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
		}

		public static Texture2D whiteTexture
		{
			get
			{
				if (white == null)
				{
					white = new Texture2D(1, 1);
					white.name = "white";
				}
				return white;
			}
		}

		// the PNG file the texture was read from (nothing for one made in code)
		public byte[] EncodeToPNG()
		{
			return png != null ? (byte[])png.Clone() : new byte[0];
		}

		// a texture sized from the PNG header, or null when the data is no PNG
		internal static Texture2D FromPng(byte[] data, string name)
		{
			if (data == null || data.Length < 24 || Encoding.ASCII.GetString(data, 12, 4) != "IHDR")
				return null;
			for (int i = 0; i < signature.Length; i++)
				if (data[i] != signature[i])
					return null;
			Texture2D texture = new Texture2D(ReadInt(data, 16), ReadInt(data, 20));
			texture.name = name;
			texture.png = data;
			return texture;
		}

		static int ReadInt(byte[] data, int offset)
		{
			return (data[offset] << 24) | (data[offset + 1] << 16) | (data[offset + 2] << 8) | data[offset + 3];
		}
	}
}
