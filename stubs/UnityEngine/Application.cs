// Stand-in for UnityEngine's Application (plain stand-in of the engine; the host sets paths and reachability).
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
	public enum NetworkReachability
	{
		NotReachable,
		ReachableViaLocalAreaNetwork
	}

	public static class Application
	{
		static string persistentPath;

		// every URL the game asked to open, oldest first (host-facing)
		public static readonly List<string> OpenedURLs = new List<string>();

		public static bool isPlaying
		{
			get { return true; }
		}

		public static bool isEditor
		{
			get { return false; }
		}

		public static string dataPath
		{
			// The running program's folder, not Unity's game data folder.
			get { return AppContext.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar); }
		}

		public static string persistentDataPath
		{
			get
			{
				if (persistentPath == null)
				{
					string app = Assembly.GetEntryAssembly()?.GetName().Name ?? "player";
					persistentPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), app);
				}
				Directory.CreateDirectory(persistentPath);
				return persistentPath;
			}
		}

		public static NetworkReachability internetReachability { get; private set; } = NetworkReachability.ReachableViaLocalAreaNetwork;

		public static void SetPersistentDataPath(string path)
		{
			persistentPath = path;
		}

		public static void SetInternetReachability(NetworkReachability reachability)
		{
			internetReachability = reachability;
		}

		public static void OpenURL(string url)
		{
			// Records and logs the URL only; Unity opens it.
			OpenedURLs.Add(url);
			Debug.Log("OpenURL: " + url);
		}
	}
}
