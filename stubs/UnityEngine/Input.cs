// Stand-in for UnityEngine's Input and KeyCode (mouse and keys set by the host; no devices).
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Input
	{
		private static readonly bool[] mouseHeld = new bool[3];
		private static readonly bool[] mouseHeldBefore = new bool[3];
		private static readonly HashSet<KeyCode> keysHeld = new HashSet<KeyCode>();
		private static Vector3 mousePos;

		public static Vector3 mousePosition
		{
			get { return mousePos; }
		}

		// the device's tilt: zero, the device lies still
		public static Vector3 acceleration
		{
			get { return Vector3.zero; }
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

		// Called last in each Host.Step: the held buttons become the "previous" ones, so Down/Up last one frame.
		internal static void EndFrame()
		{
			for (int i = 0; i < mouseHeld.Length; i++)
			{
				mouseHeldBefore[i] = mouseHeld[i];
			}
		}
	}

	public enum KeyCode
	{
		RightArrow,
		LeftArrow
	}
}
