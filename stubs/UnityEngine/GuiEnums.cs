// Stand-in for UnityEngine's GUI enums (TextAnchor, ScaleMode); plain values, no rendering.
namespace UnityEngine
{
	public enum TextAnchor
	{
		UpperLeft = 0,
		UpperCenter = 1,
		UpperRight = 2,
		MiddleLeft = 3,
		MiddleCenter = 4,
		MiddleRight = 5,
		LowerLeft = 6,
		LowerCenter = 7,
		LowerRight = 8
	}

	public enum ScaleMode
	{
		StretchToFill = 0,
		ScaleToFit = 2
	}
}
