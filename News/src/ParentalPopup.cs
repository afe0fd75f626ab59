/*
 * Shows a popup that either returns to the start state through its close button or opens the news
 * once a finger has held the OK button for confirmDuration seconds. OnFingerDown captures a finger
 * that lands on the OK rect. Update counts down while that finger stays inside and restarts the
 * count when it slides out. OnFingerUp restarts the count. InitGUI lays out the rects in scaled
 * GUI units, and Draw must run inside a GUI pass.
 */
using News;
using UnityEngine;

public class ParentalPopup : MonoBehaviour
{
	public GUIStyle stylePopup;
	
	public GUIStyle stylePopupClose;
	public GUIStyle stylePopupCounter;
	public GUIStyle stylePopupOk;

	Rect rectPopup;
	Rect rectPopupClose;
	Rect rectPopupCounter;
	Rect rectPopupOk;
	/// <summary>
	/// OK rect offset into screen-scaled space, because finger positions are not relative to the
	/// popup group.
	/// </summary>
	Rect rectPopupOkAbs;

	string buttonText;
	string popupText;
	
	public float confirmDuration = 5.0f;
	/// <summary>
	/// -1 means no finger is holding OK, and one finger is tracked at a time.
	/// </summary>
	int fingerIndex = -1;
	float confirmCounter = 99.0f;

	void Awake ()
	{
		confirmCounter = confirmDuration;
	}

	void Start ()
	{
		InitGUI ();
	}

	void OnDestroy()
	{
	}

	void OnEnable ()
	{
		FingerGestures.OnFingerDown += OnFingerDown;
		FingerGestures.OnFingerUp += OnFingerUp;
		
		// Each enable restarts the countdown, so a partial hold from an earlier showing does not
		// carry over.
		confirmCounter = confirmDuration;
		fingerIndex = -1;
	}

	void OnDisable ()
	{
		FingerGestures.OnFingerDown -= OnFingerDown;
		FingerGestures.OnFingerUp -= OnFingerUp;
	}

	void OnFingerDown (int _fingerIndex, Vector2 _fingerPos)
	{
		if (fingerIndex == -1 && GuiScaling.IsFingerInScaledRect (_fingerPos, rectPopupOkAbs))
			fingerIndex = _fingerIndex;
	}
	
	void OnFingerUp (int _fingerIndex, Vector2 _fingerPos, float _time)
	{
		if (_fingerIndex == fingerIndex) {
			confirmCounter = confirmDuration;
			fingerIndex = -1;
		}
	}
	
	void Update ()
	{
		if (fingerIndex >= 0) {
			if (GuiScaling.IsFingerInScaledRect (FingerGestures.GetFinger (fingerIndex).Position, rectPopupOkAbs))
					confirmCounter -= Time.deltaTime;
			else
					confirmCounter = confirmDuration;
		}

		// Nothing here raises the counter again once it reaches zero, so this call repeats every
		// frame while the component stays enabled.
		if (confirmCounter <= 0f)
				NewsGUI.OnCloseParentalPopup (News.GuiState.news);
	}
	
	public void Draw ()
	{
		GuiScaling.SetScaling (true);
		GUI.BeginGroup (rectPopup, popupText, stylePopup);

		int depthOld = GUI.depth;
		GUI.depth = 10;
		if (fingerIndex >= 0)
				GUI.Label (rectPopupCounter, ((int) confirmCounter + 1).ToString (), stylePopupCounter);
		if (GUI.Button (rectPopupClose, string.Empty, stylePopupClose))
		{
			NewsGUI.OnCloseParentalPopup (News.GuiState.start);
			FlurryHandler.LogEvent ("CloseParentalPopup");
		}
		// The click result is ignored, because confirmation comes from the timed hold in Update.
		GUI.Button (rectPopupOk, buttonText, stylePopupOk);
		GUI.depth = depthOld;

		GUI.EndGroup ();
		GuiScaling.SetScaling (false);
	}

	void InitGUI ()
	{
		// Centres the popup in the scaled screen, shifted by the style's right and bottom margins.
		rectPopup = new Rect ((GuiScaling.scaledWidth - stylePopup.fixedWidth) * 0.5f - stylePopup.margin.right,
							  (GuiScaling.scaledHeight - stylePopup.fixedHeight) * 0.5f - stylePopup.margin.bottom,
							  stylePopup.fixedWidth,
							  stylePopup.fixedHeight);
		rectPopupClose = new Rect (rectPopup.width - stylePopupClose.fixedWidth - stylePopupClose.margin.right,
								   stylePopupClose.margin.top,
								   stylePopupClose.fixedWidth,
								   stylePopupClose.fixedHeight);
		rectPopupCounter = new Rect((rectPopup.width - stylePopupCounter.fixedWidth) * 0.5f - stylePopupClose.margin.right,
								   stylePopupCounter.margin.top,
								   stylePopupCounter.fixedWidth,
								   stylePopupCounter.fixedHeight);
		rectPopupOk = new Rect ((rectPopup.width - stylePopupOk.fixedWidth) * 0.5f - stylePopupClose.margin.right,
								stylePopupOk.margin.top,
								stylePopupOk.fixedWidth,
								stylePopupOk.fixedHeight);
		// Adds the popup origin to the group-relative OK rect so OnFingerDown and Update test in
		// the same coordinates as finger positions.
		rectPopupOkAbs = new Rect (rectPopupOk.x + rectPopup.x, rectPopupOk.y + rectPopup.y, rectPopupOk.width, rectPopupOk.height);
	}

	public void SetTexts (string _popupText, string _buttonText)
	{
		buttonText = _buttonText;
		popupText = _popupText;
	}
}
