// Small working replacement of the FingerGestures input plug-in, written from its callers: base of the toolbox gesture components, which remember the finger and send a message to a target object.
using UnityEngine;

public abstract class TBComponent : MonoBehaviour
{
	public delegate void EventHandler<T>(T source) where T : TBComponent;

	// What Send delivers: methodName is sent to target (this component's GameObject when unset).
	public class Message
	{
		public bool enabled = true;
		public string methodName;
		public GameObject target;

		public Message(string methodName)
		{
			this.methodName = methodName;
		}
	}

	public int FingerIndex { get; protected set; }
	public Vector2 FingerPos { get; protected set; }

	protected bool Send(Message msg)
	{
		if (!msg.enabled)
			return false;

		GameObject target = msg.target != null ? msg.target : gameObject;
		target.SendMessage(msg.methodName, this, SendMessageOptions.DontRequireReceiver);
		return true;
	}
}
