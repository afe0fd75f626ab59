// Stand-in for UnityEngine's Input and KeyCode (mouse, keys and acceleration set by the host; no devices).
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Input
	{
		private static readonly bool[] mouseHeld = new bool[3];
		private static readonly bool[] mouseHeldBefore = new bool[3];
		private static readonly HashSet<KeyCode> keysHeld = new HashSet<KeyCode>();
		private static readonly HashSet<KeyCode> keysHeldBefore = new HashSet<KeyCode>();
		private static Vector3 mousePos;
		private static Vector3 accel;

		public static Vector3 mousePosition
		{
			get { return mousePos; }
		}

		public static Vector3 acceleration
		{
			get { return accel; }
		}

		public static bool GetMouseButton(int button)
		{
			return mouseHeld[button];
		}

		public static bool GetMouseButtonDown(int button)
		{
			return mouseHeld[button] && !mouseHeldBefore[button];
		}

		public static bool GetMouseButtonUp(int button)
		{
			return !mouseHeld[button] && mouseHeldBefore[button];
		}

		public static bool GetKey(KeyCode key)
		{
			return keysHeld.Contains(key);
		}

		public static bool GetKeyDown(KeyCode key)
		{
			return keysHeld.Contains(key) && !keysHeldBefore.Contains(key);
		}

		public static bool GetKeyUp(KeyCode key)
		{
			return !keysHeld.Contains(key) && keysHeldBefore.Contains(key);
		}

		// Host API: set the state before a Host.Step (mouse position has its origin bottom left).
		public static void SetMousePosition(Vector3 position)
		{
			mousePos = position;
		}

		public static void SetMouseButton(int button, bool held)
		{
			mouseHeld[button] = held;
		}

		public static void SetKey(KeyCode key, bool held)
		{
			if (held)
			{
				keysHeld.Add(key);
			}
			else
			{
				keysHeld.Remove(key);
			}
		}

		public static void SetAcceleration(Vector3 acceleration)
		{
			accel = acceleration;
		}

		// Called last in each Host.Step: the held state becomes the "previous" one, so Down/Up last one frame.
		internal static void EndFrame()
		{
			for (int i = 0; i < mouseHeld.Length; i++)
			{
				mouseHeldBefore[i] = mouseHeld[i];
			}
			keysHeldBefore.Clear();
			keysHeldBefore.UnionWith(keysHeld);
		}
	}

	public enum KeyCode
	{
		None = 0,
		Backspace = 8,
		Tab = 9,
		Return = 13,
		Escape = 27,
		Space = 32,
		Alpha0 = 48,
		Alpha1 = 49,
		Alpha2 = 50,
		Alpha3 = 51,
		Alpha4 = 52,
		Alpha5 = 53,
		Alpha6 = 54,
		Alpha7 = 55,
		Alpha8 = 56,
		Alpha9 = 57,
		A = 97,
		B = 98,
		C = 99,
		D = 100,
		E = 101,
		F = 102,
		G = 103,
		H = 104,
		I = 105,
		J = 106,
		K = 107,
		L = 108,
		M = 109,
		N = 110,
		O = 111,
		P = 112,
		Q = 113,
		R = 114,
		S = 115,
		T = 116,
		U = 117,
		V = 118,
		W = 119,
		X = 120,
		Y = 121,
		Z = 122,
		Delete = 127,
		UpArrow = 273,
		DownArrow = 274,
		RightArrow = 275,
		LeftArrow = 276,
		Insert = 277,
		Home = 278,
		End = 279,
		PageUp = 280,
		PageDown = 281,
		F1 = 282,
		F2 = 283,
		F3 = 284,
		F4 = 285,
		F5 = 286,
		F6 = 287,
		F7 = 288,
		F8 = 289,
		F9 = 290,
		F10 = 291,
		F11 = 292,
		F12 = 293,
		RightShift = 303,
		LeftShift = 304,
		RightControl = 305,
		LeftControl = 306,
		RightAlt = 307,
		LeftAlt = 308,
		Mouse0 = 323,
		Mouse1 = 324,
		Mouse2 = 325
	}
}
