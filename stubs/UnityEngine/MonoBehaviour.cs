// Stand-in for UnityEngine's MonoBehaviour (plain stand-in of the engine; messages are sent by Host).
using System.Collections;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool m_Awoken;			// Awake was called
		internal bool m_Started;		// Start was called
		internal bool m_EnabledState;	// OnEnable was called and OnDisable not yet: gets Update etc.
		internal bool m_Destroying;		// Destroy is running its OnDisable / OnDestroy

		// Runs the routine up to its first yield now; the rest is resumed by Host.Step.
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return Host.StartCoroutine(this, routine);
		}
	}
}
