using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

// The stand-in is global state (scene, input, screen, statics of the game code): tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Base of every test: a fresh stand-in (empty scene, mouse released at 0,0, screen 1024x768, save folder in a
// new temp folder, no network, en-US device, resources of the build) and the game code's statics at their start values.
// The log (Debug.* writes to standard error) is captured; a test fails if an exception was logged in a frame.
public abstract class UnityTest : IDisposable
{
	protected readonly string saveDir = Path.Combine(Path.GetTempPath(), "unity-tests-" + Guid.NewGuid().ToString("N"));
	readonly StringWriter log = new StringWriter();
	readonly TextWriter stderr = Console.Error;
	readonly CultureInfo culture = CultureInfo.CurrentCulture;

	protected UnityTest()
	{
		Console.SetError(log);
		Directory.CreateDirectory(saveDir);
		Application.SetPersistentDataPath(saveDir);
		Application.SetInternetReachability(NetworkReachability.NotReachable);
		Application.OpenedURLs.Clear();
		AndroidJavaObject.Calls.Clear();
		Resources.Folder = Path.Combine(AppContext.BaseDirectory, "Resources");
		Screen.SetResolution(1024, 768, false);
		CultureInfo.CurrentCulture = new CultureInfo("en-US");
		Restart();
	}

	// As if the app started again: empty scene, mouse released, the game code's statics at their start values.
	// The save folder, screen, network and device language stay.
	protected static void Restart()
	{
		Host.Reset();
		for (int button = 0; button < 3; button++)
		{
			Input.SetMouseButton(button, false);
		}
		Input.SetMousePosition(Vector3.zero);
		Host.Step(0f);	// the released buttons become last frame's state

		// Statics of the game code outlive Host.Reset; these are the ones a later test would trip over.
		// They are reset through reflection here only (they have no public setter).
		ResetStatics(typeof(News.NewsSystem), "instance", "state", "updateCounter", "numNewNews", "callbackRequest", "callbackLock", "callbackClick");
		ResetStatics(typeof(NewsGUI), "instance", "state", "parentalPopup");
		ResetStatics(typeof(LocaMgr), "locaMgr", "locaKeys");
		ResetStatics(typeof(GuiScaling), "instance");
		ResetStatics(typeof(FlurryHandler), "instance");
		ResetStatics(typeof(cGUISystem), "instance", "GetLocalizedText", "DoRenderGUIElement");
		ResetStatics(typeof(FingerGestures), "Instance", "OnFingerDown", "OnFingerUp", "OnFingerTap", "OnTap", "OnFingerDragBegin",
			"OnFingerDragMove", "OnFingerDragEnd", "OnFingerStationary", "OnPinchBegin", "OnPinchMove", "OnPinchEnd");
	}

	public void Dispose()
	{
		Host.Reset();
		Console.SetError(stderr);
		CultureInfo.CurrentCulture = culture;
		try
		{
			Directory.Delete(saveDir, true);
		}
		catch (IOException)
		{
		}
		Assert.False(Log.Contains("Exception: "), Log);
	}

	protected string Log
	{
		get { return log.ToString(); }
	}

	static void ResetStatics(Type type, params string[] names)
	{
		const BindingFlags flags = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
		foreach (string name in names)
		{
			FieldInfo field = type.GetField(name, flags);
			if (field != null)
			{
				field.SetValue(null, field.FieldType.IsValueType ? Activator.CreateInstance(field.FieldType) : null);
				continue;
			}
			PropertyInfo property = type.GetProperty(name, flags);
			property.SetValue(null, property.PropertyType.IsValueType ? Activator.CreateInstance(property.PropertyType) : null);
		}
	}

	// the folder holding All.sln
	protected static string RepoDir
	{
		get
		{
			string dir = AppContext.BaseDirectory;
			while (!File.Exists(Path.Combine(dir, "All.sln")))
			{
				dir = Path.GetDirectoryName(dir.TrimEnd(Path.DirectorySeparatorChar));
			}
			return dir;
		}
	}

	// A GameObject whose components get their fields set before Awake (built inactive, then activated).
	protected static GameObject Build(string name, Action<GameObject> addAndSet)
	{
		GameObject go = new GameObject(name);
		go.SetActive(false);
		addAndSet(go);
		go.SetActive(true);
		return go;
	}

	protected static void Frames(int count, float deltaTime = 0.02f)
	{
		for (int i = 0; i < count; i++)
		{
			Host.Step(deltaTime);
		}
	}

	// Frames until the condition holds (file:// WWW loads finish on a background task).
	protected static void FramesUntil(Func<bool> condition, string what)
	{
		DateTime end = DateTime.Now.AddSeconds(10);
		while (!condition())
		{
			Assert.True(DateTime.Now < end, "timed out waiting for " + what);
			Host.Step(0.02f);
			System.Threading.Thread.Sleep(1);
		}
	}

	// The mouse at a GUI point (origin top left), button 0 held or not, for one frame.
	protected static void Mouse(float guiX, float guiY, bool held, float deltaTime = 0.02f)
	{
		Input.SetMousePosition(new Vector3(guiX, Screen.height - guiY, 0f));
		Input.SetMouseButton(0, held);
		Host.Step(deltaTime);
	}

	// Press and release at a GUI point: a GUI.Button there returns true in the second frame.
	protected static void Click(float guiX, float guiY)
	{
		Mouse(guiX, guiY, true);
		Mouse(guiX, guiY, false);
	}

	protected static GUIDrawRecord Drawn(string kind, string text)
	{
		return GUI.Drawn.Find(r => r.Kind == kind && r.Text == text);
	}
}
