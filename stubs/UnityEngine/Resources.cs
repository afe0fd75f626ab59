// Stand-in for UnityEngine's Resources (plain stand-in of the engine: loads files from a folder the host names).
using System;
using System.IO;

namespace UnityEngine
{
	public static class Resources
	{
		static readonly string[] textExtensions = { ".txt", ".xml", ".bytes" };

		// folder that stands for the project's Resources folders (host-facing)
		public static string Folder { get; set; } = Path.Combine(AppContext.BaseDirectory, "Resources");

		public static Object Load(string path)
		{
			string file = Path.Combine(Folder, path);
			string name = Path.GetFileName(path);
			foreach (string extension in textExtensions)
			{
				if (File.Exists(file + extension))
				{
					TextAsset asset = new TextAsset();
					asset.name = name;
					asset.bytes = File.ReadAllBytes(file + extension);
					return asset;
				}
			}
			if (File.Exists(file + ".png"))
				return Texture2D.FromPng(File.ReadAllBytes(file + ".png"), name);
			return null;
		}

		public static void UnloadUnusedAssets()
		{
		}
	}
}
