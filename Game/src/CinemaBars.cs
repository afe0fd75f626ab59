/*
 * Letterbox bars that slide in from the top and bottom of the screen while a cut scene runs (the
 * ocean's autopilot), plus the black full-screen drawings used for fades and dialog backgrounds.
 * All drawings are a blank texture tinted through GUI.color.
 */
using UnityEngine;

public class CinemaBars : MonoBehaviour
{
	public float BarHeight = 0.12f;	// part of the screen height each bar covers when fully in

	private float fade = 0.0f;		// 0 = bars out, 1 = bars fully in
	private float fadeSpeed = 0.0f;

	// true while the bars are (partly) on screen or sliding in
	public bool IsActive
	{
		get { return fade > 0.0f || fadeSpeed > 0.0f; }
	}

	// positive speed slides the bars in, negative slides them out; 1 / |speed| seconds for the way
	public void StartFading(float speed)
	{
		fadeSpeed = speed;
	}

	void Update()
	{
		fade = Mathf.Clamp01(fade + fadeSpeed * Time.deltaTime);
		if (fade == 0.0f && fadeSpeed < 0.0f)
		{
			fadeSpeed = 0.0f;
		}
	}

	void OnGUI()
	{
		if (fade <= 0.0f)
			return;

		GUI.depth = -1;
		float height = fade * BarHeight * Screen.height;
		DrawQuad(new Rect(0, 0, Screen.width, height), Color.black);
		DrawQuad(new Rect(0, Screen.height - height, Screen.width, height), Color.black);
	}

	// black over the whole screen, alpha 0 (nothing drawn) .. 1 (opaque)
	public static void RenderFullscreenQuad(float alpha)
	{
		if (alpha <= 0.0f)
			return;

		DrawQuad(new Rect(0, 0, Screen.width, Screen.height), new Color(0.0f, 0.0f, 0.0f, alpha));
	}

	// fade through black: -1 .. 0 darkens, 0 .. 1 stays black, 1 .. 2 brightens again
	public static void RenderFullscreenFade(float value)
	{
		RenderFullscreenQuad(Mathf.Clamp01(value < 0.0f ? 1.0f + value : 2.0f - value));
	}

	private static void DrawQuad(Rect rect, Color color)
	{
		Color oldColor = GUI.color;
		GUI.color = color;
		GUI.DrawTexture(rect, Texture2D.whiteTexture);
		GUI.color = oldColor;
	}
}
