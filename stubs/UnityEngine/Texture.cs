// Stand-in for UnityEngine's Texture and Texture2D (plain stand-in of the engine: size and name; PNG header read, PNG written).
using System;
using System.IO;
using System.IO.Compression;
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
		static uint[] crcTable;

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

		public byte[] EncodeToPNG()
		{
			return png != null ? (byte[])png.Clone() : Encode(width, height);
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

		// RGBA, 8 bit, all pixels opaque white
		static byte[] Encode(int w, int h)
		{
			byte[] header = new byte[13];
			WriteInt(header, 0, w);
			WriteInt(header, 4, h);
			header[8] = 8;
			header[9] = 6;

			byte[] scanlines = new byte[(1 + 4 * w) * h];
			for (int i = 0; i < scanlines.Length; i++)
				scanlines[i] = i % (1 + 4 * w) == 0 ? (byte)0 : (byte)255;	// filter type 0 in front of each row
			MemoryStream compressed = new MemoryStream();
			using (ZLibStream zlib = new ZLibStream(compressed, CompressionLevel.Optimal, true))
				zlib.Write(scanlines, 0, scanlines.Length);

			MemoryStream file = new MemoryStream();
			file.Write(signature, 0, signature.Length);
			WriteChunk(file, "IHDR", header);
			WriteChunk(file, "IDAT", compressed.ToArray());
			WriteChunk(file, "IEND", new byte[0]);
			return file.ToArray();
		}

		static void WriteChunk(Stream stream, string type, byte[] data)
		{
			byte[] chunk = new byte[12 + data.Length];
			WriteInt(chunk, 0, data.Length);
			Encoding.ASCII.GetBytes(type, 0, 4, chunk, 4);
			Array.Copy(data, 0, chunk, 8, data.Length);
			WriteInt(chunk, 8 + data.Length, (int)Crc(chunk, 4, 4 + data.Length));
			stream.Write(chunk, 0, chunk.Length);
		}

		static void WriteInt(byte[] data, int offset, int value)
		{
			data[offset] = (byte)(value >> 24);
			data[offset + 1] = (byte)(value >> 16);
			data[offset + 2] = (byte)(value >> 8);
			data[offset + 3] = (byte)value;
		}

		static uint Crc(byte[] data, int offset, int count)
		{
			if (crcTable == null)
			{
				uint[] table = new uint[256];
				for (uint n = 0; n < 256; n++)
				{
					uint c = n;
					for (int k = 0; k < 8; k++)
						c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
					table[n] = c;
				}
				crcTable = table;
			}
			uint crc = 0xFFFFFFFFu;
			for (int i = offset; i < offset + count; i++)
				crc = crcTable[(crc ^ data[i]) & 0xFF] ^ (crc >> 8);
			return crc ^ 0xFFFFFFFFu;
		}
	}
}
