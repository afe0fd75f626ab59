// Stand-in for UnityEngine's GUI and GUIUtility (immediate-mode GUI without pixels: every draw of the frame is recorded as text).
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
	// One draw of the frame as the host prints it.
	public class GUIDrawRecord
	{
		public string Kind;		// Label, Box, Button, Group, Texture, SelectionGrid
		public string Text;		// the text, or the texture's name for a texture draw or image content
		public string Style;	// name of the style used ("" when it has none)
		public Rect Rect;		// on screen (top-left origin), after groups and GUI.matrix
		public Color Color;		// GUI.color at the draw
		public bool Enabled;	// GUI.enabled at the draw
		public int Depth;		// GUI.depth at the draw
		public bool Selected;	// the selected cell of a SelectionGrid

		public override string ToString()
		{
			string line = string.Format(CultureInfo.InvariantCulture, "{0} \"{1}\" ({2:0.#}, {3:0.#}, {4:0.#}, {5:0.#})",
				Kind, Text, Rect.x, Rect.y, Rect.width, Rect.height);
			if (Style.Length > 0)
			{
				line += " style=" + Style;
			}
			if (Selected)
			{
				line += " selected";
			}
			if (!Enabled)
			{
				line += " disabled";
			}
			if (Color.a < 1f)
			{
				line += string.Format(CultureInfo.InvariantCulture, " alpha={0:0.##}", Color.a);
			}
			if (Depth != 0)
			{
				line += " depth=" + Depth;
			}
			return line;
		}
	}

	public class GUI
	{
		// The draws of the current frame; after GUI.EndFrame it holds the whole frame until the next BeginFrame.
		public static readonly List<GUIDrawRecord> Drawn = new List<GUIDrawRecord>();

		// A group or scroll view: offset of its origin and its visible area, both in GUI space before GUI.matrix.
		private struct Clip
		{
			public float offsetX;
			public float offsetY;
			public float xMin;
			public float yMin;
			public float xMax;
			public float yMax;
		}

		private static readonly Stack<Clip> clipStack = new Stack<Clip>();
		private static Clip clip = NoClip();

		private static GUISkin s_Skin;
		private static GUISkin defaultSkin;
		private static Matrix4x4 s_Matrix = Matrix4x4.identity;
		private static Color s_Color = Color.white;
		private static bool s_Enabled = true;
		private static int s_Depth;

		// Click handling: the press point picks the hot control (by its ordinal among the frame's
		// interactive controls); on release the hot control returns true if it holds both points.
		private static bool pressFrame;
		private static bool releaseFrame;
		private static bool clickDone;
		private static Vector2 pressPoint;
		private static Vector2 mousePoint;
		private static int controlCount;
		private static int candidate = -1;
		private static int candidateDepth;
		private static int hotControl = -1;

		public static GUISkin skin
		{
			get
			{
				if (s_Skin == null)
				{
					s_Skin = DefaultSkin;
				}
				return s_Skin;
			}
			set
			{
				s_Skin = value == null ? DefaultSkin : value;
			}
		}

		public static Matrix4x4 matrix
		{
			get { return s_Matrix; }
			set { s_Matrix = value; }
		}

		public static Color color
		{
			get { return s_Color; }
			set { s_Color = value; }
		}

		public static bool enabled
		{
			get { return s_Enabled; }
			set { s_Enabled = value; }
		}

		public static int depth
		{
			get { return s_Depth; }
			set { s_Depth = value; }
		}

		// Frame hooks called by Host.Step around the OnGUI calls.
		internal static void BeginFrame()
		{
			Drawn.Clear();
			BeginOnGUI();
			controlCount = 0;
			clickDone = false;
			Vector3 mouse = Input.mousePosition;
			mousePoint = new Vector2(mouse.x, Screen.height - mouse.y);
			pressFrame = Input.GetMouseButtonDown(0);
			releaseFrame = Input.GetMouseButtonUp(0);
			if (pressFrame)
			{
				pressPoint = mousePoint;
				candidate = -1;
			}
		}

		// Unity resets this state before every behaviour's OnGUI; the host may call it before each OnGUI.
		internal static void BeginOnGUI()
		{
			s_Skin = DefaultSkin;
			s_Matrix = Matrix4x4.identity;
			s_Color = Color.white;
			s_Enabled = true;
			s_Depth = 0;
			clipStack.Clear();
			clip = NoClip();
		}

		internal static void EndFrame()
		{
			if (pressFrame)
			{
				hotControl = candidate;
			}
			if (releaseFrame)
			{
				hotControl = -1;
			}
			pressFrame = false;
			releaseFrame = false;
		}

		public static void Label(Rect position, string text)
		{
			Label(position, new GUIContent(text), skin.label);
		}

		public static void Label(Rect position, GUIContent content)
		{
			Label(position, content, skin.label);
		}

		public static void Label(Rect position, string text, GUIStyle style)
		{
			Label(position, new GUIContent(text), style);
		}

		public static void Label(Rect position, GUIContent content, GUIStyle style)
		{
			Record("Label", TextOf(content), style.name, position);
		}

		public static void Box(Rect position, string text)
		{
			Box(position, new GUIContent(text), skin.box);
		}

		public static void Box(Rect position, GUIContent content, GUIStyle style)
		{
			Record("Box", TextOf(content), style.name, position);
		}

		public static bool Button(Rect position, string text)
		{
			return Button(position, new GUIContent(text), skin.button);
		}

		public static bool Button(Rect position, Texture image)
		{
			return Button(position, new GUIContent(image), skin.button);
		}

		public static bool Button(Rect position, string text, GUIStyle style)
		{
			return Button(position, new GUIContent(text), style);
		}

		public static bool Button(Rect position, GUIContent content, GUIStyle style)
		{
			Record("Button", TextOf(content), style.name, position);
			return Interact(position);
		}

		public static int SelectionGrid(Rect position, int selected, string[] texts, int xCount)
		{
			GUIStyle style = skin.button;
			int count = texts.Length;
			if (count == 0 || xCount <= 0)
			{
				return selected;
			}
			int rows = (count + xCount - 1) / xCount;
			float spacingX = Mathf.Max(style.margin.left, style.margin.right);
			float spacingY = Mathf.Max(style.margin.top, style.margin.bottom);
			float cellWidth = style.fixedWidth != 0f ? style.fixedWidth : (position.width - spacingX * (xCount - 1)) / xCount;
			float cellHeight = style.fixedHeight != 0f ? style.fixedHeight : (position.height - spacingY * (rows - 1)) / rows;

			int result = selected;
			for (int i = 0; i < count; i++)
			{
				Rect cell = new Rect(position.x + (i % xCount) * (cellWidth + spacingX),
					position.y + (i / xCount) * (cellHeight + spacingY), cellWidth, cellHeight);
				GUIDrawRecord record = Record("SelectionGrid", texts[i] ?? string.Empty, style.name, cell);
				record.Selected = i == selected;
				if (Interact(cell))
				{
					result = i;
				}
			}
			return result;
		}

		public static void DrawTexture(Rect position, Texture image)
		{
			DrawTexture(position, image, ScaleMode.StretchToFill, true);
		}

		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode)
		{
			DrawTexture(position, image, scaleMode, true);
		}

		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode, bool alphaBlend)
		{
			if (image == null)
			{
				Debug.LogWarning("GUI.DrawTexture: no texture given, nothing drawn.");
				return;
			}
			Record("Texture", image.name ?? string.Empty, string.Empty, FitTexture(position, image, scaleMode));
		}

		public static void DrawTextureWithTexCoords(Rect position, Texture image, Rect texCoords)
		{
			if (image == null)
			{
				Debug.LogWarning("GUI.DrawTextureWithTexCoords: no texture given, nothing drawn.");
				return;
			}
			// texCoords is ignored and the whole rect is recorded under the texture's name, while
			// Unity draws only the given part of the texture into the rect.
			Record("Texture", image.name ?? string.Empty, string.Empty, position);
		}

		public static void BeginGroup(Rect position)
		{
			PushClip(position, position.x, position.y);
		}

		public static void BeginGroup(Rect position, string text, GUIStyle style)
		{
			Record("Group", text ?? string.Empty, style.name, position);
			PushClip(position, position.x, position.y);
		}

		public static void EndGroup()
		{
			PopClip();
		}

		public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect)
		{
			// Here the scroll position is only clamped and the content offset: no scrollbars are
			// drawn and no mouse input scrolls the view, while Unity adds scrollbars when viewRect
			// is larger than position and lets the user drag and wheel-scroll.
			scrollPosition.x = Mathf.Clamp(scrollPosition.x, 0f, Mathf.Max(viewRect.width - position.width, 0f));
			scrollPosition.y = Mathf.Clamp(scrollPosition.y, 0f, Mathf.Max(viewRect.height - position.height, 0f));
			PushClip(position, position.x - scrollPosition.x - viewRect.x, position.y - scrollPosition.y - viewRect.y);
			return scrollPosition;
		}

		public static void EndScrollView()
		{
			PopClip();
		}

		internal static Vector2 Unclip(Vector2 point)
		{
			return new Vector2(point.x + clip.offsetX, point.y + clip.offsetY);
		}

		private static GUISkin DefaultSkin
		{
			get
			{
				if (defaultSkin == null)
				{
					defaultSkin = CreateDefaultSkin();
				}
				return defaultSkin;
			}
		}

		// The skin in use until the game sets its own: plain white text, the same 4 px all round for
		// border, margin and padding, and a blank background for boxes and buttons.
		private static GUISkin CreateDefaultSkin()
		{
			GUISkin result = new GUISkin();
			result.name = "default";
			result.box = PlainStyle("box", true, TextAnchor.UpperCenter);
			result.button = PlainStyle("button", true, TextAnchor.MiddleCenter);
			result.label = PlainStyle("label", false, TextAnchor.UpperLeft);
			result.label.wordWrap = true;
			return result;
		}

		private static GUIStyle PlainStyle(string name, bool framed, TextAnchor alignment)
		{
			GUIStyle style = new GUIStyle();
			style.name = name;
			style.normal.textColor = Color.white;
			style.margin = new RectOffset(4, 4, 4, 4);
			style.padding = new RectOffset(4, 4, 4, 4);
			style.alignment = alignment;
			if (framed)
			{
				style.border = new RectOffset(4, 4, 4, 4);
				style.normal.background = new Texture2D(16, 16);
				style.normal.background.name = name;
			}
			return style;
		}

		private static string TextOf(GUIContent content)
		{
			if (content == null)
			{
				return string.Empty;
			}
			if (!string.IsNullOrEmpty(content.text))
			{
				return content.text;
			}
			if (content.image != null)
			{
				return content.image.name ?? string.Empty;
			}
			return string.Empty;
		}

		private static GUIDrawRecord Record(string kind, string text, string style, Rect position)
		{
			GUIDrawRecord record = new GUIDrawRecord();
			record.Kind = kind;
			record.Text = text;
			record.Style = style ?? string.Empty;
			record.Rect = ToScreen(position);
			record.Color = s_Color;
			record.Enabled = s_Enabled;
			record.Depth = s_Depth;
			Drawn.Add(record);
			return record;
		}

		// Bounding box of the rect's corners after the group offset and GUI.matrix.
		private static Rect ToScreen(Rect position)
		{
			float x0 = position.x + clip.offsetX;
			float y0 = position.y + clip.offsetY;
			float x1 = x0 + position.width;
			float y1 = y0 + position.height;
			Vector3[] corners =
			{
				s_Matrix.MultiplyPoint3x4(new Vector3(x0, y0, 0f)),
				s_Matrix.MultiplyPoint3x4(new Vector3(x1, y0, 0f)),
				s_Matrix.MultiplyPoint3x4(new Vector3(x0, y1, 0f)),
				s_Matrix.MultiplyPoint3x4(new Vector3(x1, y1, 0f))
			};
			float xMin = corners[0].x, xMax = corners[0].x, yMin = corners[0].y, yMax = corners[0].y;
			foreach (Vector3 c in corners)
			{
				xMin = Mathf.Min(xMin, c.x);
				xMax = Mathf.Max(xMax, c.x);
				yMin = Mathf.Min(yMin, c.y);
				yMax = Mathf.Max(yMax, c.y);
			}
			return new Rect(xMin, yMin, xMax - xMin, yMax - yMin);
		}

		private static Rect FitTexture(Rect position, Texture image, ScaleMode scaleMode)
		{
			// ScaleAndCrop gives back the whole rect here, just like StretchToFill, while Unity
			// scales the texture to cover the rect and crops what overflows.
			if (scaleMode != ScaleMode.ScaleToFit || image.width <= 0 || image.height <= 0 || position.height == 0f)
			{
				return position;
			}
			float imageAspect = (float)image.width / image.height;
			float rectAspect = position.width / position.height;
			if (imageAspect > rectAspect)
			{
				float height = position.width / imageAspect;
				return new Rect(position.x, position.y + (position.height - height) * 0.5f, position.width, height);
			}
			float width = position.height * imageAspect;
			return new Rect(position.x + (position.width - width) * 0.5f, position.y, width, position.height);
		}

		// An interactive control (a button or grid cell); true for the one click that ends on it this frame.
		private static bool Interact(Rect position)
		{
			int id = controlCount++;
			if (!s_Enabled)
			{
				return false;
			}
			if (pressFrame && Hit(position, pressPoint) && (candidate < 0 || s_Depth < candidateDepth))
			{
				candidate = id;
				candidateDepth = s_Depth;
			}
			if (releaseFrame && !clickDone && id == hotControl && Hit(position, pressPoint) && Hit(position, mousePoint))
			{
				clickDone = true;
				return true;
			}
			return false;
		}

		// Whether a GUI point (top-left origin, on screen) lies in the control, through GUI.matrix and groups.
		private static bool Hit(Rect position, Vector2 guiPoint)
		{
			Vector3 p = s_Matrix.inverse.MultiplyPoint3x4(new Vector3(guiPoint.x, guiPoint.y, 0f));
			if (p.x < clip.xMin || p.x >= clip.xMax || p.y < clip.yMin || p.y >= clip.yMax)
			{
				return false;
			}
			float x = p.x - clip.offsetX;
			float y = p.y - clip.offsetY;
			return x >= position.x && x < position.x + position.width && y >= position.y && y < position.y + position.height;
		}

		private static void PushClip(Rect position, float originX, float originY)
		{
			clipStack.Push(clip);
			Clip inner = new Clip();
			inner.offsetX = clip.offsetX + originX;
			inner.offsetY = clip.offsetY + originY;
			inner.xMin = Mathf.Max(clip.xMin, clip.offsetX + position.x);
			inner.yMin = Mathf.Max(clip.yMin, clip.offsetY + position.y);
			inner.xMax = Mathf.Min(clip.xMax, clip.offsetX + position.x + position.width);
			inner.yMax = Mathf.Min(clip.yMax, clip.offsetY + position.y + position.height);
			clip = inner;
		}

		private static void PopClip()
		{
			if (clipStack.Count == 0)
			{
				Debug.LogError("GUI: EndGroup or EndScrollView without an open group or scroll view.");
				return;
			}
			clip = clipStack.Pop();
		}

		private static Clip NoClip()
		{
			Clip none = new Clip();
			none.xMin = float.MinValue;
			none.yMin = float.MinValue;
			none.xMax = float.MaxValue;
			none.yMax = float.MaxValue;
			return none;
		}
	}

	public class GUIUtility
	{
		public static void RotateAroundPivot(float angle, Vector2 pivotPoint)
		{
			Vector2 p = GUI.Unclip(pivotPoint);
			Matrix4x4 rotation = Matrix4x4.TRS(new Vector3(p.x, p.y, 0f), Quaternion.Euler(0f, 0f, angle), Vector3.one)
				* Matrix4x4.TRS(new Vector3(-p.x, -p.y, 0f), Quaternion.identity, Vector3.one);
			GUI.matrix = rotation * GUI.matrix;
		}
	}
}
