/*
 * Trick training beside DolfinInteraction. The player picks a trick from a row of buttons (the
 * tricks after the one in training are not learnable yet) and then traces the trick's arrow: a
 * drag that passes the arrow's points in order succeeds and the active dolphin plays the trick's
 * clip, any other drag fails. Arrow points are given in parts of the screen (x of the width, y of
 * the height, origin top left like GUI positions); z is not used.
 */
using UnityEngine;
using System.Collections.Generic;
using Dolfins;

public class DolfinTricks : MonoBehaviour
{
	public enum Result
	{
		NONE,
		SUCCESS,
		FAILED
	}

	public List<DolfinTrick> trickList = new List<DolfinTrick>();

	public float PointRadius = 0.08f;	// how near the drag must pass each point, in parts of the screen height
	public float DotSize = 0.015f;		// arrow dots, in parts of the screen height
	public float ButtonSpacing = 8.0f;

	private DolfinInteraction interaction;
	private DolfinControl activeDolfin;
	private Result currentResult = Result.NONE;

	// tracing
	private bool tracing = false;
	private int nextPoint = 0;
	private Vector2 lastPos;

	public Result CurrentResult
	{
		get { return currentResult; }
	}

	void Awake()
	{
		interaction = GetComponent<DolfinInteraction>();
	}

	public void SetActiveDolfin(DolfinControl dolfin)
	{
		activeDolfin = dolfin;
	}

	#region Trick list

	public bool IsTrickIndexValid(int index)
	{
		return index >= 0 && index < trickList.Count;
	}

	public AnimationClip GetTrickAnim(int index)
	{
		return IsTrickIndexValid(index) ? trickList[index].clip : null;
	}

	public int GetTrickIndex(AnimationClip clip)
	{
		for (int i = 0; i < trickList.Count; i++)
		{
			if (trickList[i].clip == clip)
				return i;
		}
		return -1;
	}

	#endregion

	#region Selection

	// a row of trick buttons at the bottom of the screen; minSelectable is the trick in training
	// (the ones after it are disabled), tryIndex its successful tries so far, shown above it.
	// Returns the chosen trick or -1.
	public int DrawTrickSelection(int minSelectable, int tryIndex)
	{
		float rowWidth = -ButtonSpacing;
		float rowHeight = 0.0f;
		foreach (DolfinTrick trick in trickList)
		{
			rowWidth += trick.button.width + ButtonSpacing;
			rowHeight = Mathf.Max(rowHeight, trick.button.height);
		}

		Rect rect = new Rect(0.5f * (Screen.width - rowWidth), Screen.height - rowHeight - ButtonSpacing, 0.0f, rowHeight);
		int selected = -1;
		bool wasEnabled = GUI.enabled;
		for (int i = 0; i < trickList.Count; i++)
		{
			Texture2D button = trickList[i].button;
			rect.width = button.width;

			GUI.enabled = wasEnabled && i <= minSelectable;
			if (GUI.Button(rect, button))
			{
				selected = i;
			}

			if (i == minSelectable)
			{
				GUIContent tries = new GUIContent(string.Format("{0}/{1}", tryIndex, interaction.TriesPerTrick));
				Vector2 size = GUI.skin.label.CalcSize(tries);
				GUI.Label(new Rect(rect.center.x - 0.5f * size.x, rect.y - size.y, size.x, size.y), tries);
			}

			rect.x += rect.width + ButtonSpacing;
		}
		GUI.enabled = wasEnabled;

		return selected;
	}

	public void PrepareNextTrick()
	{
		currentResult = Result.NONE;
		tracing = false;
		nextPoint = 0;
	}

	#endregion

	#region Tracing

	// the arrow as dots from point to point, the points passed so far green, the next one white
	public void DrawTrickArrows(int trick)
	{
		if (!IsTrickIndexValid(trick))
			return;

		List<Vector3> arrow = trickList[trick].arrow;
		float dotSize = DotSize * Screen.height;
		Color oldColor = GUI.color;

		GUI.color = new Color(1.0f, 1.0f, 1.0f, 0.5f);
		for (int i = 1; i < arrow.Count; i++)
		{
			Vector2 from = ToScreen(arrow[i - 1]);
			Vector2 delta = ToScreen(arrow[i]) - from;
			int steps = Mathf.Max(1, Mathf.FloorToInt(delta.magnitude / (2.0f * dotSize)));
			for (int step = 1; step < steps; step++)
			{
				DrawDot(from + delta * ((float)step / steps), dotSize);
			}
		}

		for (int i = 0; i < arrow.Count; i++)
		{
			if (i < nextPoint)
				GUI.color = Color.green;
			else if (i == nextPoint)
				GUI.color = Color.white;
			else
				GUI.color = new Color(1.0f, 1.0f, 1.0f, 0.5f);
			DrawDot(ToScreen(arrow[i]), 3.0f * dotSize);
		}

		GUI.color = oldColor;
	}

	// pos: GUI coordinates; down starts a new trace, up ends it with the result
	public void OnTouchEvent(Vector2 pos, bool down, int trick)
	{
		if (currentResult != Result.NONE || !IsTrickIndexValid(trick))
			return;

		if (down)
		{
			if (null != activeDolfin && activeDolfin.IsBusy())
				return;

			tracing = true;
			nextPoint = 0;
			lastPos = pos;
			PassPoints(pos, trick);
		}
		else if (tracing)
		{
			PassPoints(pos, trick);
			tracing = false;

			if (nextPoint == trickList[trick].arrow.Count)
			{
				currentResult = Result.SUCCESS;
				if (null != activeDolfin)
					activeDolfin.PlayTrick(trickList[trick].clip);
			}
			else
			{
				currentResult = Result.FAILED;
			}
		}
	}

	public void OnMoveEvent(Vector2 pos, int trick)
	{
		if (tracing && currentResult == Result.NONE && IsTrickIndexValid(trick))
			PassPoints(pos, trick);
	}

	// counts the points the drag's last stretch passes, in order
	private void PassPoints(Vector2 pos, int trick)
	{
		List<Vector3> arrow = trickList[trick].arrow;
		float radius = PointRadius * Screen.height;
		while (nextPoint < arrow.Count && DistanceToSegment(ToScreen(arrow[nextPoint]), lastPos, pos) <= radius)
		{
			nextPoint++;
		}
		lastPos = pos;
	}

	private static float DistanceToSegment(Vector2 point, Vector2 a, Vector2 b)
	{
		Vector2 ab = b - a;
		float lengthSq = ab.sqrMagnitude;
		float t = 0.0f;
		if (lengthSq > 0.0f)
		{
			t = Mathf.Clamp01(((point.x - a.x) * ab.x + (point.y - a.y) * ab.y) / lengthSq);
		}
		return (a + ab * t - point).magnitude;
	}

	private static Vector2 ToScreen(Vector3 arrowPoint)
	{
		return new Vector2(arrowPoint.x * Screen.width, arrowPoint.y * Screen.height);
	}

	private static void DrawDot(Vector2 center, float size)
	{
		GUI.DrawTexture(new Rect(center.x - 0.5f * size, center.y - 0.5f * size, size, size), Texture2D.whiteTexture);
	}

	#endregion
}
