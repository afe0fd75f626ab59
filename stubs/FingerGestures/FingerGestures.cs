// Small working replacement of the FingerGestures input plug-in, written from its callers: turns the fingers a subclass reports into down, up, tap, drag, stationary and pinch events.
using UnityEngine;

public abstract class FingerGestures : MonoBehaviour
{
	public enum FingerPhase
	{
		None,
		Began,
		Moved,
		Stationary,
		Ended
	}

	public class Finger
	{
		public int Index { get; private set; }
		public Vector2 Position { get; internal set; }

		internal bool isDown;
		internal bool isDragging;
		internal Vector2 startPosition;
		internal float startTime;
		internal float stationarySince;

		internal Finger(int index)
		{
			Index = index;
		}
	}

	public delegate void FingerDownEventHandler(int fingerIndex, Vector2 fingerPos);
	public delegate void FingerUpEventHandler(int fingerIndex, Vector2 fingerPos, float timeHeldDown);
	public delegate void FingerTapEventHandler(int fingerIndex, Vector2 fingerPos);
	public delegate void TapEventHandler(Vector2 fingerPos);
	public delegate void FingerDragBeginEventHandler(int fingerIndex, Vector2 fingerPos, Vector2 startPos);
	public delegate void FingerDragMoveEventHandler(int fingerIndex, Vector2 fingerPos, Vector2 delta);
	public delegate void FingerDragEndEventHandler(int fingerIndex, Vector2 fingerPos);
	public delegate void FingerStationaryEventHandler(int fingerIndex, Vector2 fingerPos, float elapsedTime);
	public delegate void PinchEventHandler(Vector2 fingerPos1, Vector2 fingerPos2);
	public delegate void PinchMoveEventHandler(Vector2 fingerPos1, Vector2 fingerPos2, float delta);

	public static event FingerDownEventHandler OnFingerDown;
	public static event FingerUpEventHandler OnFingerUp;
	public static event FingerTapEventHandler OnFingerTap;
	public static event TapEventHandler OnTap;
	public static event FingerDragBeginEventHandler OnFingerDragBegin;
	public static event FingerDragMoveEventHandler OnFingerDragMove;
	public static event FingerDragEndEventHandler OnFingerDragEnd;
	public static event FingerStationaryEventHandler OnFingerStationary;
	public static event PinchEventHandler OnPinchBegin;
	public static event PinchMoveEventHandler OnPinchMove;
	public static event PinchEventHandler OnPinchEnd;

	// A tap is a press released within tapTime that never moved past moveThreshold pixels.
	public float tapTime = 0.5f;
	public float moveThreshold = 5f;

	public static FingerGestures Instance { get; private set; }

	public abstract int MaxFingers { get; }

	protected abstract FingerPhase GetPhase(Finger finger);
	protected abstract Vector2 GetPosition(Finger finger);

	Finger[] fingers;
	bool pinching;
	Finger pinchFirst;
	Finger pinchSecond;
	float pinchStartDistance;
	float pinchDistance;

	public static Finger GetFinger(int index)
	{
		return Instance.Fingers[index];
	}

	Finger[] Fingers
	{
		get
		{
			if (fingers == null || fingers.Length != MaxFingers)
			{
				fingers = new Finger[MaxFingers];
				for (int i = 0; i < fingers.Length; i++)
					fingers[i] = new Finger(i);
			}
			return fingers;
		}
	}

	protected virtual void Awake()
	{
		Instance = this;
	}

	protected virtual void Start()
	{
	}

	protected virtual void OnEnable()
	{
		Instance = this;
	}

	// Forget every press without raising events, so a finger held while disabled stays silent.
	protected virtual void OnDisable()
	{
		if (fingers != null)
		{
			foreach (Finger finger in fingers)
			{
				finger.isDown = false;
				finger.isDragging = false;
			}
		}
		pinching = false;
		pinchFirst = null;
		pinchSecond = null;
	}

	protected virtual void Update()
	{
		foreach (Finger finger in Fingers)
		{
			FingerPhase phase = GetPhase(finger);
			Vector2 previous = finger.Position;
			finger.Position = GetPosition(finger);
			UpdateFinger(finger, phase, previous);
		}
		UpdatePinch();
	}

	void UpdateFinger(Finger finger, FingerPhase phase, Vector2 previous)
	{
		Vector2 pos = finger.Position;

		if (phase == FingerPhase.Began)
		{
			finger.isDown = true;
			finger.isDragging = false;
			finger.startPosition = pos;
			finger.startTime = Time.time;
			finger.stationarySince = Time.time;
			if (OnFingerDown != null)
				OnFingerDown(finger.Index, pos);
			return;
		}

		if (!finger.isDown)
			return;

		if (phase == FingerPhase.Moved)
		{
			finger.stationarySince = Time.time;
			if (finger.isDragging)
			{
				if (OnFingerDragMove != null)
					OnFingerDragMove(finger.Index, pos, pos - previous);
			}
			else if ((pos - finger.startPosition).magnitude > moveThreshold)
			{
				finger.isDragging = true;
				if (OnFingerDragBegin != null)
					OnFingerDragBegin(finger.Index, pos, finger.startPosition);
			}
		}
		else if (phase == FingerPhase.Stationary)
		{
			if (OnFingerStationary != null)
				OnFingerStationary(finger.Index, pos, Time.time - finger.stationarySince);
		}
		else if (phase == FingerPhase.Ended || phase == FingerPhase.None)
		{
			finger.isDown = false;
			float heldTime = Time.time - finger.startTime;
			bool wasDragging = finger.isDragging;
			finger.isDragging = false;

			if (wasDragging && OnFingerDragEnd != null)
				OnFingerDragEnd(finger.Index, pos);
			if (OnFingerUp != null)
				OnFingerUp(finger.Index, pos, heldTime);

			if (!wasDragging && heldTime <= tapTime && (pos - finger.startPosition).magnitude <= moveThreshold)
			{
				if (OnFingerTap != null)
					OnFingerTap(finger.Index, pos);
				if (OnTap != null && FingersDown() == 0)
					OnTap(pos);
			}
		}
	}

	// Pinch: exactly two fingers down whose distance has changed by more than moveThreshold.
	void UpdatePinch()
	{
		Finger first = null;
		Finger second = null;
		int down = 0;
		foreach (Finger finger in Fingers)
		{
			if (!finger.isDown)
				continue;
			down++;
			if (first == null)
				first = finger;
			else if (second == null)
				second = finger;
		}

		if (down != 2 || first != pinchFirst || second != pinchSecond)
		{
			if (pinching)
			{
				pinching = false;
				if (OnPinchEnd != null)
					OnPinchEnd(pinchFirst.Position, pinchSecond.Position);
			}
			pinchFirst = down == 2 ? first : null;
			pinchSecond = down == 2 ? second : null;
			if (pinchFirst == null)
				return;
			pinchStartDistance = (first.Position - second.Position).magnitude;
		}

		float distance = (first.Position - second.Position).magnitude;
		if (!pinching)
		{
			if (Mathf.Abs(distance - pinchStartDistance) > moveThreshold)
			{
				pinching = true;
				pinchDistance = distance;
				if (OnPinchBegin != null)
					OnPinchBegin(first.Position, second.Position);
			}
		}
		else if (distance != pinchDistance)
		{
			float delta = distance - pinchDistance;
			pinchDistance = distance;
			if (OnPinchMove != null)
				OnPinchMove(first.Position, second.Position, delta);
		}
	}

	int FingersDown()
	{
		int count = 0;
		foreach (Finger finger in Fingers)
		{
			if (finger.isDown)
				count++;
		}
		return count;
	}
}
