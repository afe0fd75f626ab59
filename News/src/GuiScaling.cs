/*
 * Computes, from the first instance, one uniform scale that fits a 1024 x 768 reference layout
 * onto the landscape screen. It exposes that scale as static sizes and a GUI matrix, so other
 * components can draw in reference units and convert touch positions back.
 */
using UnityEngine;

public class GuiScaling : MonoBehaviour
{
    #region singleton / init

	private static GuiScaling instance;
    public void Awake()
    {
		if (instance != null)
		{
			// Later copies remove only this component and keep the first instance's values.
			Destroy(this);
			return;
		}

		instance = this;

		// find the real extensions of the screen
        if (Screen.width > Screen.height)
        {
			// Sizes are always taken in landscape, with the longer screen side as the width.
			realWidth = Screen.width;
			realHeight = Screen.height;
        }
        else
        {
			realWidth = Screen.height;
			realHeight = Screen.width;
        }
		
		// calculate the factor which is used for drawing to get 1024 x 768 calculation screen
		factor = realHeight / 768f <= realWidth / 1024f ? realHeight / 768f : realWidth / 1024f;
        // scaled width / height
		scaledWidth = realWidth / factor;
		// Example: on 1280 x 720 the factor is min(720/768, 1280/1024) = 0.9375, so the scaled
		// screen is about 1365 x 768. Taking the smaller ratio keeps the whole reference area
		// visible and lengthens the other axis.
		scaledHeight = realHeight / factor;
		
		// matrix (mainly used for labels
		matrix = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, new Vector3(factor, factor, 1));
    }
	
	#endregion

	public static float realWidth {get; protected set;}		// real current screen width
	public static float realHeight {get; protected set;}	// real current screen height
	public static float scaledWidth {get; protected set;}	// scaled screen width
	public static float scaledHeight {get; protected set;}	// scaled screen height

	public static float factor {get; protected set;}		// factor that is used to scale the gui
	public static Matrix4x4 matrix {get; protected set;}	// gui matrix with factor

	
	/// <summary>
	/// Convenience method to find if an finger position (absolute) is in a scaled rect
	/// </summary>
	/// <returns>If finger position is in scaled rect returns true</returns>
	/// <param name="_pos">The absolute finger position</param>
	/// <param name="_rect">The scaled defined rect to check in</param>
	public static bool IsFingerInScaledRect(Vector2 _pos, Rect _rect) {
		
		// translate absolute finger position to scaled finger position
		Vector2 newPos = new Vector2 (_pos.x / factor - _rect.x, (realHeight - _pos.y) / factor - _rect.y);
		// check x
		if (newPos.x < 0 || newPos.x > _rect.width) {
			// The touch position has its origin at the bottom left, so y is flipped against
			// realHeight before scaling to match GUI rects measured from the top. Points on an
			// edge count as inside.
			return false;
		}
		// check y
		if (newPos.y < 0 || newPos.y > _rect.height) {
			return false;
		}
		return true;
    }


	/// <summary>
	/// Set wether we use the scaling matrix for the gui or reset it to matricy indetity.
	/// </summary>
    /// <param name="_set">Defines weter we use the scaling matrix</param>
	public static void SetScaling(bool _set) {
		// Callers turn this on before drawing in reference units and off afterwards, so later GUI
		// code draws in raw pixels.
		GUI.matrix = _set ? matrix : Matrix4x4.identity;
	}
}
