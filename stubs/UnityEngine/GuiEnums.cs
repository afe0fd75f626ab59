// Stand-in for UnityEngine's GUI enums (TextAnchor, ScaleMode); plain values, no rendering.
namespace UnityEngine
{
	public enum TextAnchor
	{
		UpperLeft,
		UpperCenter,
		UpperRight,
		MiddleLeft,
		MiddleCenter,
		MiddleRight,
		LowerLeft,
		LowerCenter,
		LowerRight
	}

	public enum ScaleMode
	{
		StretchToFill,
		ScaleToFit
	}
}
