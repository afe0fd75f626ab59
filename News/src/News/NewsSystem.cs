using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;
using News;

namespace News
{
	public delegate void RequestFocus ();
	
	public delegate void LockFocus (bool _lock);
	
	public delegate void OnButtonClick ();

	public enum BannerSource
	{
		resource = 0,
		saved = 1,
		server = 2
	}

	public enum GuiState
	{
		off = 0,
		start = 1,
		popup = 2,
		news = 3
	}

	public enum Mode
	{
		ios = 0,
		google = 1,
		amazon = 2,
		samsung = 3
	}

public class NewsSystem : MonoBehaviour
{
	enum State
	{
		init,
		loadServerList,
		serverListLoaded,
		loadBanner,
		bannerLoaded,
		upToDate
	}

	[HideInInspector]
	public static NewsSystem instance = null;
	
	public Mode editorMode;
	public string appid;
	
	public string newsUrl = "http://news.example/dev/app/";
	public string[] supportedLocales = new string[] { "en", "de", "fr", "it", "es", "cn", "ja", "ru", "pt", "pl" };
	public string standardLocale = "en";
	
	public float refreshInterval = -1f;
	public string saveFileName = "news.sv";
	
	public string version = "010000";

	public static int numNewNews { get; protected set; }

	public static List<BannerInfo> banners { get; protected set; }

	public static List<BannerTexture> bannerTextures { get; protected set; }

	public static List<NewsEntry> entries { get; protected set; }

	public static bool parentalMode { get; protected set; }

	public static Mode mode { get; protected set; }

	public static RequestFocus callbackRequest { get; protected set; }

	public static LockFocus callbackLock { get; protected set; }

	public static OnButtonClick callbackClick { get; protected set; }

	static float updateCounter = 0f;
	static string systemLangid;
	
	static int dateNews;
	static State state = State.init;
	static bool allNewsAreNew = false;
	static bool initialized;

	void Awake ()
	{
		initialized = false;
		NewsSystem.instance = this;
		entries = new List<NewsEntry> ();
		banners = new List<BannerInfo> ();
		bannerTextures = new List<BannerTexture> ();
		
		DontDestroyOnLoad (this);
	}

	void Start ()
	{
		if (string.IsNullOrEmpty (appid))
				Debug.LogError ("NewsSystem: missing app id!");

		systemLangid = SystemLocaleWrapper.GetPreferredLocale ();

		//Fixing Chinese Locale-Stuff.
		if (systemLangid.CompareTo ("zh-Hans") == 0)
				systemLangid = "cn";
		else if (systemLangid.CompareTo ("zh-Hant") == 0)
				systemLangid = "cn";
		else if (systemLangid.CompareTo ("jp") == 0)
				systemLangid = "ja";
		
		bool found = false;
		foreach (string loc in supportedLocales)
				if (loc.CompareTo (systemLangid) == 0) {
						found = true;
						break;
				}
		
		if (!found)
				systemLangid = standardLocale;
		
#if UNITY_IPHONE
		mode = Mode.ios;
#else
		mode = Application.isEditor ? editorMode : Mode.amazon;
#endif
		parentalMode = (mode == Mode.ios);
		
		CreateNews ();
	}

	void Update ()
	{
		switch (state) {
		case State.init:
				break;
		case State.loadServerList:
				break;
		case State.serverListLoaded:
				state = State.loadBanner;
				FinishUpdate ();
				if (NewsGUI.state == GuiState.off)
						state = State.bannerLoaded;
				else
						StartCoroutine (LoadImages ());
				break;
		case State.loadBanner:
				break;
		case State.bannerLoaded:
				updateCounter = 0f;
				state = State.upToDate;
				break;
		case State.upToDate:
				if (refreshInterval > 0f)
						updateCounter += Time.deltaTime;
				break;
		}
	}

	void CreateNews ()
	{
		state = State.init;
		dateNews = 0;
		entries = new List<NewsEntry> ();
		numNewNews = 0;
		
		bool hasDataFile = false;
		if (File.Exists (GetPath (saveFileName))) {
			StreamReader sReader = new StreamReader (GetPath (saveFileName), Encoding.Unicode);
			string data = sReader.ReadToEnd ();
			sReader.Close ();
			
			allNewsAreNew = false;
			hasDataFile = UpdateData (data, BannerSource.saved);
		} else
				allNewsAreNew = true;
		
		if (!hasDataFile) {
			dateNews = 0;
			entries = new List<NewsEntry> ();
			TextAsset ta = Resources.Load ("news_cache/news") as TextAsset;
			UpdateData (ta.text, BannerSource.resource);
		}
		
		if (Application.internetReachability == NetworkReachability.NotReachable)
			state = State.serverListLoaded;
		else {
			state = State.loadServerList;
			StartCoroutine (GetNewsFromServer ());
		}
		
		allNewsAreNew = false;
	}

	static void SaveNews ()
	{
		FileInfo fInfo = new FileInfo (GetPath (NewsSystem.instance.saveFileName));
		if (fInfo.Exists)
				fInfo.Delete ();
		
		if (entries == null || entries.Count <= 0)
				return;

		StreamWriter sWriter = new StreamWriter (GetPath (NewsSystem.instance.saveFileName), false, Encoding.Unicode);
		
		sWriter.Write ("*version\n");
		sWriter.Write (NewsSystem.instance.version + "\n");

		sWriter.Write ("*date\n");
		sWriter.Write (dateNews.ToString () + "|" + systemLangid + "\n");

		sWriter.Write ("*links\n");
		switch (mode) {
		case Mode.amazon:
				sWriter.Write ("[amazon]\n");
				break;
		case Mode.google:
				sWriter.Write ("[google]\n");
				break;
		case Mode.samsung:
				sWriter.Write ("[samsung]\n");
				break;
		case Mode.ios:
		default:
				sWriter.Write ("[ios]\n");
				break;
		}
		foreach (NewsEntry entry in entries)
			sWriter.Write (entry.langid + "|" + entry.appid + "|" + entry.link + "|" + entry.priority + "|" + (entry.IsNew () ? "0" : "1") + "\n");
		
		sWriter.Write ("*banner\n");
		foreach (BannerInfo info in banners) {
			sWriter.Write (info.texture.date.ToString () + "|" + info.langid + "|" + info.appid + "|" + info.picName + "|" + info.position.ToString () + "|");
			switch (info.texture.source) {
			case BannerSource.resource:
					sWriter.Write ("0\n");
					break;
			case BannerSource.saved:
					sWriter.Write ("1\n");
					break;
			case BannerSource.server:
					sWriter.Write ("2\n");
					break;
			}
		}
		
		sWriter.Close ();
	}

	public static void OnNewsShown ()
	{
		if (numNewNews > 0) {
			numNewNews = 0;
			foreach (NewsEntry entry in entries)
				entry.SetOld ();
			SaveNews ();
			allNewsAreNew = true;
		}
	}

	static IEnumerator GetNewsFromServer ()
	{
		WWW www = new WWW (NewsSystem.instance.newsUrl);
		yield return www;
		if (string.IsNullOrEmpty (www.error))
				UpdateData (www.text, BannerSource.server);
		state = State.serverListLoaded;
	}

	static IEnumerator LoadImages ()
	{
		foreach (BannerTexture entry in bannerTextures) {
			if (entry.texture != null)
					continue;
			
			if (entry.source == BannerSource.resource) {
				FileInfo fileinfo = new FileInfo (GetPath (entry.picName));
				if (fileinfo.Exists)
						fileinfo.Delete ();
			}

			switch (entry.source) {
			case BannerSource.resource:
					string picNameRes = entry.picName.Replace (".png", string.Empty);
					picNameRes = picNameRes.Replace (".jpg", string.Empty);
					entry.texture = Resources.Load ("news_cache/" + picNameRes) as Texture2D;
					break;
			case BannerSource.saved:
					WWW wwwFile = new WWW ("file://" + GetPath (entry.picName.Replace (".jpg", ".png")));
					yield return wwwFile;
					if (string.IsNullOrEmpty (wwwFile.error))
							entry.texture = wwwFile.texture;
					else {
							string picName = entry.picName.Replace (".png", string.Empty);
							picName = picName.Replace (".jpg", string.Empty);
							entry.texture = Resources.Load ("news_cache/" + picName) as Texture2D;
							entry.source = BannerSource.resource;
					}
					break;
			case BannerSource.server:
					WWW wwwServer = new WWW (NewsSystem.instance.newsUrl.Replace ("news.txt", entry.picName));
					yield return wwwServer;
					if (string.IsNullOrEmpty (wwwServer.error)) {
							entry.texture = wwwServer.texture;
							byte[] bytes = entry.texture.EncodeToPNG ();
							File.WriteAllBytes (GetPath (entry.picName.Replace (".jpg", ".png")), bytes);
							entry.source = BannerSource.saved;
					} else {
							Debug.LogError (wwwServer.error);
							wwwServer = new WWW ("file://" + GetPath (entry.picName.Replace (".jpg", ".png")));
							yield return wwwServer;
							if (string.IsNullOrEmpty (wwwServer.error))
									entry.texture = wwwServer.texture;
							else {
									string picName = entry.picName.Replace (".png", string.Empty);
									picName = picName.Replace (".jpg", string.Empty);
									entry.texture = Resources.Load ("news_cache/" + picName) as Texture2D;
									entry.source = BannerSource.resource;
							}
					}
					break;
			}
		}
		state = State.bannerLoaded;
	}

	static void ReleaseImages ()
	{
		foreach (BannerTexture entry in bannerTextures)
			entry.texture = null;
		Resources.UnloadUnusedAssets ();
	}

	static bool UpdateData (string _data, BannerSource _source)
	{
		if (string.IsNullOrEmpty (_data) || _data.Length < 5) {
				Debug.LogError ("NewsSystem: empty data");
				return false;
		}
		
		_data = _data.Replace ("\r", string.Empty);
		string[] sections = _data.Split (new char[] { '*' });
		if (sections.Length < 5) {
				Debug.LogError ("NewsSystem: missing sections in list from " + _source.ToString ());
				return false;
		}
		
		string[] rows = sections [1].Split (new char[] { '\n' });
		if (rows [0].CompareTo ("version") != 0) {
				Debug.LogError ("NewsSystem: section \"version\" error!");
				return false;
		}
		for (int i=1; i<rows.Length; i++) {
				if (string.IsNullOrEmpty (rows [i]) || rows [i] [0] == '/')
						continue;
				if (rows [i].CompareTo (NewsSystem.instance.version) != 0) {
						Debug.LogError ("NewsSystem: wrong version!");
						return false;
				}
				break;
		}
		
		rows = sections [2].Split (new char[] { '\n' });
		if (rows [0].CompareTo ("date") != 0) {
				Debug.LogError ("NewsSystem: section \"date\" error!");
				return false;
		}
		int date = 0;
		for (int i=1; i<rows.Length; i++) {
				if (string.IsNullOrEmpty (rows [i]) || rows [i] [0] == '/')
						continue;

				string[] cells = rows [i].Split (new char[] { '|' });
				if (cells.Length > 1) {
						if (string.IsNullOrEmpty (cells [0]) || systemLangid.CompareTo (cells [1]) != 0)
								return false;
						date = Convert.ToInt32 (cells [0]);
				} else
						date = Convert.ToInt32 (rows [i]);
				if (date <= dateNews)
						return false;
				break;
		}
		dateNews = date;
		
		string[] platforms = sections [3].Split (new char[] { '[' });
		string[] platform = null;
		foreach (string pf in platforms) {
			platform = pf.Split (new char[] { ']' });
			if (platform.Length < 2)
				continue;
			
			if (mode == Mode.ios && platform[0].CompareTo("ios") == 0)
				break;
			if (mode == Mode.amazon && platform[0].CompareTo("amazon") == 0)
				break;
			if (mode == Mode.google && platform[0].CompareTo("google") == 0)
				break;
			if (mode == Mode.samsung && platform[0].CompareTo("samsung") == 0)
				break;
			
			platform = null;
		}
		
		if (platform == null || platform.Length < 2) {
			Debug.LogError ("NewsSystem: platform not in news list");
			return false;
		}
		
		rows = platform [1].Split (new char[] { '\n' });
		List<NewsEntry> newEntryList = new List<NewsEntry> ();
		
		foreach (string row in rows) {
			if (string.IsNullOrEmpty (row) || row [0] == '/')
				continue;
			string[] cells = row.Split (new char[] { '|' });
			if (cells.Length < 4)
				continue;
			if (cells[1].CompareTo(NewsSystem.instance.appid) == 0)
				continue;
			int priority = Convert.ToInt32(cells[3]);
			if (cells[0].CompareTo("en") == 0 && priority > 0) {
				NewsEntry newEntry = new NewsEntry("en", cells[1], cells[2], priority);
				if (_source == BannerSource.saved)
					newEntry.isNew = cells[4][0] == '0';
				newEntryList.Add(newEntry);
			}
		}
		if (systemLangid.CompareTo ("en") != 0) {
			foreach (string row in rows) {
				string[] cells = row.Split (new char[] { '|' });
				if (cells.Length < 4)
					continue;
				if (cells[1].CompareTo(NewsSystem.instance.appid) == 0)
					continue;
				if (cells [0].CompareTo (systemLangid) == 0) {
					foreach (NewsEntry entry in newEntryList)
						if (cells[1].CompareTo(entry.appid) == 0) {
							newEntryList.Remove(entry);
							break;
						}
					int priority = Convert.ToInt32(cells[3]);
					if (priority > 0) {
						NewsEntry newEntry = new NewsEntry(cells[0], cells[1], cells[2], priority);
						if (_source == BannerSource.saved)
							newEntry.isNew = cells[4][0] == '0';
						newEntryList.Add(newEntry);
					}
				}
			}
		}
		
		UpdateEntryList (newEntryList, _source);
		
		rows = sections [4].Split (new char[] { '\n' });
		if (rows [0].CompareTo ("banner") != 0) {
				Debug.LogError ("NewsSystem: section \"banner\" error!");
				return false;
		}
		foreach (string row in rows) {
				if (string.IsNullOrEmpty (row) || row [0] == '/')
						continue;
				string[] cells = row.Split (new char[] { '|' });
				if (cells.Length < 5)
						continue;
				if (cells [2].CompareTo (NewsSystem.instance.appid) == 0)
						continue;
				if (cells [1].CompareTo (systemLangid) != 0 && cells [1].CompareTo ("en") != 0)
						continue;
				if (!IsInDataFolder (cells [3])) {
						Debug.LogError ("NewsSystem: invalid banner file name");
						continue;
				}
				
				BannerSource bannerSource = _source;
				if (cells.Length > 6) {
					if (mode == Mode.ios && cells[5][0] != '1')
						continue;
					else if (mode == Mode.amazon && cells[6][0] != '1')
						continue;
					else if (mode == Mode.samsung && cells[7][0] != '1')
						continue;
					else if (mode == Mode.google && cells[8][0] != '1')
						continue;
				}
				else if (cells.Length < 6)
					bannerSource = _source;
				else if (cells [5][0] == '0')
					bannerSource = BannerSource.resource;
				else if (cells [5][0] == '1')
					bannerSource = BannerSource.saved;
				else if (cells [5][0] == '2')
					bannerSource = BannerSource.server;
				
				AddBanner (cells [1],
						   cells [2],
						   Convert.ToInt32 (cells [0]),
						   cells [3],
						   Convert.ToInt32 (cells [4]),
						   bannerSource);
		}
		
		return true;
	}

	static void UpdateEntryList (List<NewsEntry> _entriesNew, BannerSource _source)
	{
		foreach (NewsEntry oldEntry in entries)
				oldEntry.used = false;
		foreach (NewsEntry newEntry in _entriesNew) {
				bool found = false;
				foreach (NewsEntry oldEntry in entries) {
						if (newEntry.appid.CompareTo (oldEntry.appid) == 0) {
								found = true;
								oldEntry.used = true;
								oldEntry.priority = newEntry.priority;
								if (newEntry.langid.CompareTo (oldEntry.langid) != 0 || newEntry.link.CompareTo (oldEntry.link) != 0) {
										oldEntry.UpdateEntry (newEntry.langid, newEntry.link, newEntry.priority);
										break;
								}
						}
				}
				if (!found) {
						if (!newEntry.isNew)
								newEntry.isNew = _source == BannerSource.server || allNewsAreNew;
						newEntry.used = true;
						entries.Add (newEntry);
				}
		}
		for (int i=entries.Count - 1; i>=0; i--)
				if (!entries [i].used)
						entries.RemoveAt (i);
	}


	static void FinishUpdate ()
	{
		foreach (BannerTexture bt in bannerTextures)
				bt.used = false;
		foreach (BannerInfo info in banners) {
				info.texture = null;
				foreach (BannerTexture bt in bannerTextures) {
						if (info.date == bt.date && info.picName.CompareTo (bt.picName) == 0) {
								bt.used = true;
								info.texture = bt;
								break;
						}
				}
				if (info.texture == null) {
						info.texture = new BannerTexture (info.date, info.picName, info.source);
						bannerTextures.Add (info.texture);
				}
		}
		
		for (int i=bannerTextures.Count - 1; i>=0; i--)
				if (!bannerTextures [i].used)
						bannerTextures.RemoveAt (i);
		
		entries.Sort (NewsEntry.Compare);
		
		for (int i=entries.Count - 1; i>=0; i--) {
				entries [i].banner = null;
				foreach (BannerInfo info in banners) {
						if (entries [i].appid.CompareTo (info.appid) == 0) {
								entries [i].banner = info;
								break;
						}
				}
				if (entries [i].banner == null) {
						Debug.LogError ("NewsSystem: entry without banner!");
						entries.RemoveAt (i);
				}
		}
		
		numNewNews = 0;
		foreach (NewsEntry entry in entries)
				if (entry.IsNew ())
						numNewNews++;
		SaveNews ();
		
		initialized = true;
	}

	public static string GetPath (string fileName)
	{
		if (Application.isEditor)
				return Application.dataPath + "/../Savegames/" + fileName;
		return Application.persistentDataPath + "/" + fileName;
	}

	static bool IsInDataFolder (string fileName)
	{
		if (string.IsNullOrEmpty (fileName))
				return false;
		try {
			string basePath = Path.GetFullPath (GetPath (string.Empty));
			string fullPath = Path.GetFullPath (GetPath (fileName));
			return fullPath.Length > basePath.Length && fullPath.StartsWith (basePath, StringComparison.Ordinal);
		} catch (Exception) {
			return false;
		}
	}

	public static bool IsReady ()
	{
		return (state == State.upToDate);
	}

	public static void Refresh ()
	{
		if (Application.internetReachability != NetworkReachability.NotReachable && state == State.upToDate) {
				state = State.loadServerList;
				instance.StartCoroutine (GetNewsFromServer ());
		}
	}

	static void AddBanner (string _langid, string _appid, int _date, string _picName, int _position, BannerSource _source)
	{
		foreach (BannerInfo e in banners) {
				if (e.appid.CompareTo (_appid) != 0)
						continue;
				if (e.langid.CompareTo (systemLangid) == 0 && _langid.CompareTo (systemLangid) != 0)
						return;
				if (e.date >= _date && e.langid.CompareTo (_langid) == 0)
						return;
				e.langid = _langid;
				e.Update (_date, _picName, _position, _source);
				return;
		}
		
		banners.Add (new BannerInfo (_langid, _appid, _date, _picName, _position, _source));
	}

	public static void Start (RequestFocus _callbackRequest, LockFocus _callbackLock, OnButtonClick _callbackClick, string _buttonTextStd, string _buttonTextParental, string _parentalPopupText, string _parentalPopupButtonText)
	{
		callbackRequest = _callbackRequest;
		callbackLock = _callbackLock;
		callbackClick = _callbackClick;
		
		NewsGUI.Setup (_buttonTextStd, _buttonTextParental, _parentalPopupText, _parentalPopupButtonText);
		NewsGUI.SetState (GuiState.start);

		if (instance.refreshInterval > 0f && updateCounter > instance.refreshInterval)
				Refresh ();
		if (NewsGUI.state != GuiState.off && state == State.upToDate) {
				state = State.loadBanner;
				instance.StartCoroutine (LoadImages ());
		}
	}

	public static void Deactivate ()
	{
		NewsGUI.SetState (GuiState.off);
		ReleaseImages ();
	}

	public static void OnGetFocus ()
	{
		NewsGUI.OnGetFocus ();
	}
}
}
