/*
 * Draws a dolphin's stat bars with the immediate-mode GUI: a background texture, then one bar per
 * value cut from the Dot texture and tinted red, yellow or green. GetSize caches the background's
 * size, and Draw returns the height it used.
 */
using UnityEngine;
using NPC;

namespace UI
{

[System.Serializable]
public class DolfinBars
{
	public Texture2D Background;
	public Texture2D Dot;
	
	public float BarX;
	public float[] BarY;
	
	/// <summary>
	/// Stays zero until GetSize is first called with a Background set.
	/// </summary>
	private Vector2 size = Vector2.zero;
		
	public Vector2 GetSize()
	{
		if(size.x == 0 && Background != null)
		{
			size.x = Background.width;
			size.y = Background.height;
		}
		
		return size;
	}
	
	public float Draw(Vector2 pos, float[] values, float redValue)
	{
		if(null == Background)
		{
			return 0.0f;
		}
		
		Color canvasColor = GUI.color;
		Color color = canvasColor;
		float alpha = (GUI.enabled)? 1.0f : 0.5f;
		color.a = alpha;
		GUI.color = color;
		
		// The yellow limit lies halfway between redValue and 1; redValue 0.3 gives 0.65.
		float yellowValue = redValue + 0.5f * (1.0f - redValue);
		
		Rect rect = new Rect(pos.x, pos.y, Background.width, Background.height);		
		GUI.DrawTexture(rect, Background);
		
		// When the number of values differs from BarY, only the background is drawn.
		if(BarY != null && values.Length == BarY.Length)
		{
			Rect dotrect = new Rect(pos.x + BarX, 0.0f, 0.0f, Dot.height);
			Rect dotuvrect = new Rect(0.0f, 0.0f, 1.0f, 1.0f);
			
			for(int i = 0; i < BarY.Length; i++)
			{ 
				dotrect.y = pos.y + BarY[i];
				// A value of 0.5 draws half the dot's width, using the left half of its texture.
				dotrect.width = values[i] * Dot.width;

				dotuvrect.width = values[i];
					
				if(values[i] <= redValue)
				{
					color = Color.red;
				}
				else if(values[i] <= yellowValue)
				{
					color = Color.yellow;
				}
				else
				{
					color = Color.green;
				}
				
				color.a = alpha;
				GUI.color = color;

				GUI.DrawTextureWithTexCoords(dotrect, Dot, dotuvrect);
			}
		}

		GUI.color = canvasColor;
		return Background.height;
	}
}

} // namespace UI
