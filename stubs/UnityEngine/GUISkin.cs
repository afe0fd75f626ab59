// Stand-in for UnityEngine's GUISkin (built-in styles plus custom styles looked up by name).
namespace UnityEngine
{
	public class GUISkin : ScriptableObject
	{
		public GUIStyle box = new GUIStyle();
		public GUIStyle label = new GUIStyle();
		public GUIStyle button = new GUIStyle();
		public GUIStyle[] customStyles = new GUIStyle[0];

		// Unity's lookup: custom styles by their name (a later one wins), then the built-in styles
		// by their fixed key; case is ignored. Unknown names log a warning and give GUIStyle.none.
		public GUIStyle GetStyle(string styleName)
		{
			GUIStyle style = Find(styleName);
			if (style != null)
			{
				return style;
			}
			Debug.LogWarning("GUISkin " + name + ": no style named " + styleName + ", an empty one is used.");
			return GUIStyle.none;
		}

		private GUIStyle Find(string styleName)
		{
			if (styleName == null)
			{
				return null;
			}
			if (customStyles != null)
			{
				for (int i = customStyles.Length - 1; i >= 0; i--)
				{
					GUIStyle style = customStyles[i];
					if (style != null && string.Equals(style.name, styleName, System.StringComparison.OrdinalIgnoreCase))
					{
						return style;
					}
				}
			}
			switch (styleName.ToLowerInvariant())
			{
				case "box":
					return box;
				case "label":
					return label;
				case "button":
					return button;
			}
			return null;
		}
	}
}
