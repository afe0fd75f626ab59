// Stand-in for UnityEngine's YieldInstruction, WaitForSeconds and Coroutine (plain stand-in of the engine).
using System.Collections;

namespace UnityEngine
{
	public class YieldInstruction
	{
	}

	// resumes once Time.time has advanced by the given seconds
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float m_Seconds;

		public WaitForSeconds(float seconds)
		{
			m_Seconds = seconds;
		}
	}

	// What StartCoroutine returns; yielding it waits until the routine has finished.
	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour owner;
		internal readonly IEnumerator routine;
		internal object waitFor;	// the current yield: null, WaitForSeconds, WWW, Coroutine
		internal float resumeTime;
		internal int yieldFrame;
		internal bool done;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			this.owner = owner;
			this.routine = routine;
		}
	}
}
