// Stand-in for the Unity player's frame loop and scene (host API of the plain stand-in of the engine).
/*
 * Host API, for the program or test that plays the Unity player's part:
 *
 *   Host.Step(float deltaTime)       one frame, in Unity's order: Time advance; Start of behaviours enabled
 *                                    since the last frame; FixedUpdate (every Time.fixedDeltaTime = 0.02 s of
 *                                    accumulated time); Update; coroutines; LateUpdate; GUI.BeginFrame(),
 *                                    OnGUI, GUI.EndFrame(); pending Destroy; Input.EndFrame().
 *   Host.CreatePrefab(string name)   a template GameObject outside the scene: it and its components get no
 *                                    messages and are not found by GameObject.Find / FindObjectOfType(s);
 *                                    Object.Instantiate(prefab) makes a live scene clone ("name(Clone)").
 *   Host.CreatePrefab(string name, Transform parent)
 *                                    a child GameObject inside a prefab (local pose identity).
 *   Host.Quit()                      sends OnApplicationQuit to every enabled behaviour of active objects, then
 *                                    destroys every scene object (OnDisable, then OnDestroy), as at the app's end.
 *   Host.Reset()                     for tests: every scene object and prefab is destroyed at once WITHOUT any
 *                                    message (no OnDisable / OnDestroy), so old references equal null;
 *                                    coroutines, pending Destroys and Time are reset.
 *
 * Building a scene: new GameObject(name) is an active scene object, and AddComponent on it calls Awake and
 * OnEnable at once. To set fields before Awake, build it inactive: go.SetActive(false); AddComponent...;
 * set fields; go.SetActive(true) -> each of its components (children too) in turn gets Awake, then OnEnable.
 * A GameObject parented under a prefab becomes part of that prefab (parent it before adding components).
 *
 * Messages (Awake, Start, Update, ...) are found by reflection (any visibility, base classes too) and
 * are sent in creation order of GameObjects, then component order. Start, FixedUpdate, Update,
 * LateUpdate and OnGUI go only to enabled behaviours of active GameObjects; a behaviour enabled during a
 * frame gets its Start at the next Step. An exception thrown by a message is logged (Debug.LogException)
 * and the frame goes on. Deactivating a GameObject stops the coroutines of its behaviours.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class Host
	{
		static readonly List<GameObject> s_Scene = new List<GameObject>();
		static readonly List<GameObject> s_Prefabs = new List<GameObject>();
		static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
		static readonly List<Object> s_Pending = new List<Object>();	// to destroy at the end of the frame
		static readonly Dictionary<Type, Dictionary<string, MethodInfo>> s_Methods = new Dictionary<Type, Dictionary<string, MethodInfo>>();
		static int s_Frame;
		static float s_FixedAccumulator;
		static bool s_TickingCoroutines;
		const float TimeEpsilon = 1e-5f;	// float sums of frame times must not miss a due time by rounding

		public static void Step(float deltaTime)
		{
			s_Frame++;
			Time.Advance(deltaTime);

			foreach (MonoBehaviour mb in LiveBehaviours())
			{
				if (mb.m_EnabledState && !mb.m_Started)
				{
					mb.m_Started = true;
					Send(mb, "Start");
				}
			}

			s_FixedAccumulator += deltaTime;
			while (s_FixedAccumulator >= Time.fixedDeltaTime - 1e-6f)
			{
				s_FixedAccumulator -= Time.fixedDeltaTime;
				Time.s_InFixedUpdate = true;
				try
				{
					SendToRunning("FixedUpdate");
				}
				finally
				{
					Time.s_InFixedUpdate = false;
				}
			}

			SendToRunning("Update");
			TickCoroutines();
			SendToRunning("LateUpdate");

			GUI.BeginFrame();
			foreach (MonoBehaviour mb in LiveBehaviours())
			{
				if (mb.m_EnabledState && mb.m_Started)
				{
					GUI.BeginOnGUI();	// like Unity, every OnGUI starts with the default skin, color, enabled, depth and matrix
					Send(mb, "OnGUI");
				}
			}
			GUI.EndFrame();

			ProcessPendingDestroys();
			Input.EndFrame();
		}

		public static GameObject CreatePrefab(string name)
		{
			GameObject go = new GameObject(name, false);
			s_Prefabs.Add(go);
			return go;
		}

		public static GameObject CreatePrefab(string name, Transform parent)
		{
			GameObject go = new GameObject(name, false);
			go.transform.m_Parent = parent;
			parent.m_Children.Add(go.transform);
			if (parent.gameObject.m_InScene)
			{
				AddToScene(go);
			}
			return go;
		}

		public static void Quit()
		{
			foreach (MonoBehaviour mb in LiveBehaviours())
			{
				if (mb.m_EnabledState)
				{
					Send(mb, "OnApplicationQuit");
				}
			}
			foreach (GameObject go in s_Scene.ToArray())
			{
				if (go.transform.m_Parent == null)
				{
					DestroyNow(go);
				}
			}
		}

		public static void Reset()
		{
			foreach (GameObject go in s_Scene)
			{
				MarkDestroyed(go, false);
			}
			foreach (GameObject go in s_Prefabs)
			{
				MarkDestroyed(go, true);
			}
			s_Scene.Clear();
			s_Prefabs.Clear();
			s_Coroutines.Clear();
			s_Pending.Clear();
			s_Frame = 0;
			s_FixedAccumulator = 0f;
			Time.Reset();
		}

		static void MarkDestroyed(GameObject go, bool withChildren)
		{
			go.m_Destroyed = true;
			go.m_InScene = false;
			foreach (Component c in go.components)
			{
				c.m_Destroyed = true;
				if (c is MonoBehaviour)
				{
					((MonoBehaviour)c).m_EnabledState = false;
				}
			}
			if (withChildren)
			{
				foreach (Transform child in go.transform.m_Children)
				{
					MarkDestroyed(child.gameObject, true);
				}
			}
		}

		// ---- scene bookkeeping ----

		// registers the GameObject and its children (creation order: parent before children)
		internal static void AddToScene(GameObject go)
		{
			go.m_InScene = true;
			s_Scene.Add(go);
			foreach (Transform child in go.transform.m_Children)
			{
				AddToScene(child.gameObject);
			}
		}

		static void RemoveFromScene(GameObject go)
		{
			go.m_InScene = false;
			s_Scene.Remove(go);
			foreach (Transform child in go.transform.m_Children)
			{
				RemoveFromScene(child.gameObject);
			}
		}

		internal static List<GameObject> LiveObjects()
		{
			List<GameObject> live = new List<GameObject>();
			foreach (GameObject go in s_Scene)
			{
				if (go.IsLive)
				{
					live.Add(go);
				}
			}
			return live;
		}

		static List<MonoBehaviour> LiveBehaviours()
		{
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			foreach (GameObject go in LiveObjects())
			{
				foreach (Component c in go.components)
				{
					if (c is MonoBehaviour)
					{
						list.Add((MonoBehaviour)c);
					}
				}
			}
			return list;
		}

		internal static List<Object> FindObjects(Type type, bool firstOnly)
		{
			List<Object> found = new List<Object>();
			foreach (GameObject go in LiveObjects())
			{
				if (type.IsInstanceOfType(go))
				{
					found.Add(go);
				}
				foreach (Component c in go.components)
				{
					if (type.IsInstanceOfType(c))
					{
						found.Add(c);
					}
				}
				if (firstOnly && found.Count > 0)
				{
					break;
				}
			}
			return found;
		}

		// A new parent may move the GameObject into or out of a prefab, and may change its active state.
		internal static void ParentChanged(GameObject go, bool wasLive)
		{
			Transform parent = go.transform.m_Parent;
			if (parent != null && parent.gameObject.m_InScene != go.m_InScene)
			{
				if (go.m_InScene)
				{
					RemoveFromScene(go);
				}
				else
				{
					s_Prefabs.Remove(go);
					AddToScene(go);
				}
			}
			else if (parent == null && !go.m_InScene && !s_Prefabs.Contains(go))
			{
				s_Prefabs.Add(go);
			}
			LiveStateChanged(go, wasLive);
		}

		internal static void LiveStateChanged(GameObject go, bool wasLive)
		{
			bool isLive = go.IsLive;
			if (!wasLive && isLive)
			{
				Activate(go);
			}
			else if (wasLive && !isLive)
			{
				Deactivate(go);
			}
		}

		static void CollectBehaviours(GameObject go, List<MonoBehaviour> list)
		{
			foreach (Component c in go.components)
			{
				if (c is MonoBehaviour)
				{
					list.Add((MonoBehaviour)c);
				}
			}
			foreach (Transform child in go.transform.m_Children)
			{
				CollectBehaviours(child.gameObject, list);
			}
		}

		static bool IsLive(MonoBehaviour mb)
		{
			return !mb.m_Destroyed && !mb.m_Destroying && mb.m_GameObject != null && mb.m_GameObject.IsLive;
		}

		// The GameObject became live: each behaviour in turn gets Awake (if not yet awoken), then OnEnable.
		internal static void Activate(GameObject root)
		{
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			CollectBehaviours(root, list);
			foreach (MonoBehaviour mb in list)
			{
				if (IsLive(mb))
				{
					AwakeAndEnable(mb);
				}
			}
		}

		static void Deactivate(GameObject root)
		{
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			CollectBehaviours(root, list);
			foreach (MonoBehaviour mb in list)
			{
				UpdateEnabledState(mb);
				StopCoroutines(mb);
			}
		}

		internal static void AwakeAndEnable(MonoBehaviour mb)
		{
			if (!mb.m_Awoken)
			{
				mb.m_Awoken = true;
				Send(mb, "Awake");
			}
			UpdateEnabledState(mb);
		}

		// OnEnable / OnDisable whenever "awoken, enabled and live" changes
		internal static void UpdateEnabledState(MonoBehaviour mb)
		{
			bool running = mb.m_Awoken && mb.m_Enabled && IsLive(mb);
			if (running && !mb.m_EnabledState)
			{
				mb.m_EnabledState = true;
				Send(mb, "OnEnable");
			}
			else if (!running && mb.m_EnabledState)
			{
				mb.m_EnabledState = false;
				Send(mb, "OnDisable");
			}
		}

		// ---- destroy ----

		internal static void ScheduleDestroy(Object obj)
		{
			if (obj == null)
			{
				return;
			}
			s_Pending.Add(obj);
		}

		// also what an OnDestroy destroys in turn goes this frame
		static void ProcessPendingDestroys()
		{
			while (s_Pending.Count > 0)
			{
				Object obj = s_Pending[0];
				s_Pending.RemoveAt(0);
				DestroyNow(obj);
			}
		}

		// OnDisable, then OnDestroy (only for behaviours that got Awake); then the objects equal null.
		internal static void DestroyNow(Object obj)
		{
			if (obj == null)
			{
				return;
			}
			if (obj is GameObject)
			{
				GameObject go = (GameObject)obj;
				List<MonoBehaviour> list = new List<MonoBehaviour>();
				CollectBehaviours(go, list);
				foreach (MonoBehaviour mb in list)
				{
					mb.m_Destroying = true;
					UpdateEnabledState(mb);
					StopCoroutines(mb);
				}
				foreach (MonoBehaviour mb in list)
				{
					if (mb.m_Awoken)
					{
						Send(mb, "OnDestroy");
					}
				}
				if (go.m_InScene)
				{
					RemoveFromScene(go);
				}
				s_Prefabs.Remove(go);
				if (go.transform.m_Parent != null)
				{
					go.transform.m_Parent.m_Children.Remove(go.transform);
				}
				MarkDestroyed(go, true);
			}
			else if (obj is Transform)
			{
				Debug.LogError("Destroy: the Transform of " + obj.name + " goes only with its GameObject; it stays.");
			}
			else if (obj is Component)
			{
				Component c = (Component)obj;
				if (c is MonoBehaviour)
				{
					MonoBehaviour mb = (MonoBehaviour)c;
					mb.m_Destroying = true;
					UpdateEnabledState(mb);
					StopCoroutines(mb);
					if (mb.m_Awoken)
					{
						Send(mb, "OnDestroy");
					}
				}
				if (c.m_GameObject != null)
				{
					c.m_GameObject.components.Remove(c);
				}
				c.m_Destroyed = true;
			}
			else
			{
				if (obj is ScriptableObject)
				{
					Send(obj, "OnDisable");
					Send(obj, "OnDestroy");
				}
				obj.m_Destroyed = true;
			}
		}

		// ---- coroutines ----

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			if (routine == null)
			{
				Debug.LogError("StartCoroutine: routine is null");
				return null;
			}
			if (!IsLive(owner))
			{
				Debug.LogError("StartCoroutine: " + owner.name + " is not active in the scene, so its routine does not run.");
				return null;
			}
			Coroutine c = new Coroutine(owner, routine);
			s_Coroutines.Add(c);
			Advance(c);
			return c;
		}

		static void Advance(Coroutine c)
		{
			bool more;
			try
			{
				more = c.routine.MoveNext();
			}
			catch (Exception e)
			{
				Debug.LogException(e);
				more = false;
			}
			if (!more)
			{
				Finish(c);
				return;
			}
			object y = c.routine.Current;
			c.yieldFrame = s_Frame;
			c.waitFor = y;
			if (y is WaitForSeconds)
			{
				c.resumeTime = Time.time + ((WaitForSeconds)y).m_Seconds;
			}
			else if (y is IEnumerator)
			{
				c.waitFor = StartCoroutine(c.owner, (IEnumerator)y);
			}
		}

		// A routine that waits for this one goes on in the same frame, like Unity.
		static void Finish(Coroutine c)
		{
			c.done = true;
			s_Coroutines.Remove(c);
			if (s_TickingCoroutines)
			{
				foreach (Coroutine waiting in s_Coroutines.ToArray())
				{
					if (!waiting.done && ReferenceEquals(waiting.waitFor, c) && waiting.yieldFrame < s_Frame && IsLive(waiting.owner))
					{
						Advance(waiting);
					}
				}
			}
		}

		static bool Ready(Coroutine c)
		{
			if (c.yieldFrame >= s_Frame)
			{
				return false;
			}
			object y = c.waitFor;
			if (y is WaitForSeconds)
			{
				return Time.time >= c.resumeTime - TimeEpsilon;
			}
			if (y is Coroutine)
			{
				return ((Coroutine)y).done;
			}
			if (y is WWW)
			{
				return ((WWW)y).isDone;
			}
			return true;
		}

		static void TickCoroutines()
		{
			s_TickingCoroutines = true;
			try
			{
				foreach (Coroutine c in s_Coroutines.ToArray())
				{
					if (c.done)
					{
						continue;
					}
					if (!IsLive(c.owner))
					{
						c.done = true;
						s_Coroutines.Remove(c);
					}
					else if (Ready(c))
					{
						Advance(c);
					}
				}
			}
			finally
			{
				s_TickingCoroutines = false;
			}
		}

		static void StopCoroutines(MonoBehaviour mb)
		{
			foreach (Coroutine c in s_Coroutines.ToArray())
			{
				if (ReferenceEquals(c.owner, mb))
				{
					c.done = true;
					s_Coroutines.Remove(c);
				}
			}
		}

		// ---- messages ----

		static void SendToRunning(string message)
		{
			foreach (MonoBehaviour mb in LiveBehaviours())
			{
				if (mb.m_EnabledState && mb.m_Started)
				{
					Send(mb, message);
				}
			}
		}

		// instance method without parameters, any visibility, the most derived one
		static MethodInfo FindMethod(Type type, string name)
		{
			Dictionary<string, MethodInfo> methods;
			if (!s_Methods.TryGetValue(type, out methods))
			{
				methods = new Dictionary<string, MethodInfo>();
				s_Methods[type] = methods;
			}
			MethodInfo found;
			if (!methods.TryGetValue(name, out found))
			{
				for (Type t = type; t != null && found == null; t = t.BaseType)
				{
					found = t.GetMethod(name, BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
				}
				methods[name] = found;
			}
			return found;
		}

		internal static bool Send(Object target, string message)
		{
			MethodInfo m = FindMethod(target.GetType(), message);
			if (m == null)
			{
				return false;
			}
			Invoke(target, m, null);
			return true;
		}

		// SendMessage: a method with no parameter or one that takes the value
		internal static bool SendMessage(MonoBehaviour target, string methodName, object value)
		{
			for (Type t = target.GetType(); t != null; t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
				{
					if (m.Name != methodName)
					{
						continue;
					}
					ParameterInfo[] p = m.GetParameters();
					if (p.Length == 0)
					{
						Invoke(target, m, null);
						return true;
					}
					if (p.Length == 1 && (value == null ? !p[0].ParameterType.IsValueType : p[0].ParameterType.IsInstanceOfType(value)))
					{
						Invoke(target, m, new object[] { value });
						return true;
					}
				}
			}
			return false;
		}

		static void Invoke(object target, MethodInfo m, object[] args)
		{
			try
			{
				m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
		}
	}
}
