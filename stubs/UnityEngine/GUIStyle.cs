// Stand-in for UnityEngine's GUIStyle, GUIStyleState and RectOffset (sizes from a fixed character metric; no fonts).
namespace UnityEngine
{
	public class RectOffset
	{
		public int left;
		public int right;
		public int top;
		public int bottom;

		public RectOffset()
		{
		}

		public RectOffset(int left, int right, int top, int bottom)
		{
			this.left = left;
			this.right = right;
			this.top = top;
			this.bottom = bottom;
		}

		public int horizontal
		{
			get { return left + right; }
		}

		public int vertical
		{
			get { return top + bottom; }
		}
	}

	public class GUIStyleState
	{
		public Texture2D background;
		public Color textColor = Color.black;
	}

	public class GUIStyle
	{
		// Returned by GUISkin.GetStyle for unknown names, as in Unity.
		public static GUIStyle none = new GUIStyle();

		// Text metric of the stand-in: every character is 8 px wide and a line is 16 px high,
		// or fontSize / 2 and fontSize * 1.2 when a font size is set.
		private const float DefaultCharWidth = 8f;
		private const float DefaultLineHeight = 16f;

		public string name = string.Empty;

		public GUIStyleState normal = new GUIStyleState();

		public RectOffset border = new RectOffset();
		public RectOffset margin = new RectOffset();
		public RectOffset padding = new RectOffset();

		public float fixedWidth;
		public float fixedHeight;
		public TextAnchor alignment = TextAnchor.UpperLeft;
		public int fontSize;
		public bool wordWrap;

		public GUIStyle()
		{
		}

		public float lineHeight
		{
			get { return fontSize > 0 ? Mathf.Round(fontSize * 1.2f) : DefaultLineHeight; }
		}

		private float charWidth
		{
			get { return fontSize > 0 ? fontSize * 0.5f : DefaultCharWidth; }
		}

		// Size of the content on one line per text line (no wrapping), plus padding; fixed sizes win.
		public Vector2 CalcSize(GUIContent content)
		{
			string text = content != null ? content.text : null;
			Texture image = content != null ? content.image : null;

			float width = 0f;
			float height = 0f;
			if (!string.IsNullOrEmpty(text))
			{
				string[] lines = text.Split('\n');
				int longest = 0;
				foreach (string line in lines)
				{
					if (line.Length > longest)
					{
						longest = line.Length;
					}
				}
				width = longest * charWidth;
				height = lines.Length * lineHeight;
			}
			else if (image == null)
			{
				height = lineHeight;
			}

			if (image != null)
			{
				width += image.width;
				height = Mathf.Max(height, image.height);
			}

			Vector2 size = new Vector2(width + padding.horizontal, height + padding.vertical);
			if (fixedWidth != 0f)
			{
				size.x = fixedWidth;
			}
			if (fixedHeight != 0f)
			{
				size.y = fixedHeight;
			}
			return size;
		}

		// Height of the content in the given width (wrapped at spaces when wordWrap is set), plus padding.
		public float CalcHeight(GUIContent content, float width)
		{
			if (fixedHeight != 0f)
			{
				return fixedHeight;
			}

			string text = content != null ? content.text : null;
			Texture image = content != null ? content.image : null;

			float height = 0f;
			if (!string.IsNullOrEmpty(text))
			{
				height = CountLines(text, width - padding.horizontal) * lineHeight;
			}
			else if (image == null)
			{
				height = lineHeight;
			}

			if (image != null)
			{
				height = Mathf.Max(height, image.height);
			}

			return height + padding.vertical;
		}

		private int CountLines(string text, float availableWidth)
		{
			string[] paragraphs = text.Split('\n');
			if (!wordWrap)
			{
				return paragraphs.Length;
			}

			int lines = 0;
			foreach (string paragraph in paragraphs)
			{
				lines++;
				int current = 0;
				bool first = true;
				foreach (string word in paragraph.Split(' '))
				{
					if (first)
					{
						current = word.Length;
						first = false;
					}
					else if ((current + 1 + word.Length) * charWidth <= availableWidth)
					{
						current += 1 + word.Length;
					}
					else
					{
						lines++;
						current = word.Length;
					}
				}
			}
			return lines;
		}
	}
}
