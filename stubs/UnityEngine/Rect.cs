// Stand-in for UnityEngine's Rect (plain stand-in of the engine; no rendering).
using System.Globalization;

namespace UnityEngine
{
	public struct Rect
	{
		float left;
		float top;
		float w;
		float h;

		public Rect(float left, float top, float width, float height)
		{
			this.left = left;
			this.top = top;
			w = width;
			h = height;
		}

		public float x { get { return left; } set { left = value; } }
		public float y { get { return top; } set { top = value; } }
		public float width { get { return w; } set { w = value; } }
		public float height { get { return h; } set { h = value; } }

		public Vector2 center
		{
			get { return new Vector2(left + w / 2f, top + h / 2f); }
		}

		public float xMin
		{
			get { return left; }
		}

		public float yMin
		{
			get { return top; }
		}

		public float xMax
		{
			get { return left + w; }
		}

		public float yMax
		{
			get { return top + h; }
		}

		public bool Contains(Vector2 point)
		{
			return point.x >= xMin && point.x < xMax && point.y >= yMin && point.y < yMax;
		}

		public static bool operator ==(Rect lhs, Rect rhs)
		{
			return lhs.x == rhs.x && lhs.y == rhs.y && lhs.width == rhs.width && lhs.height == rhs.height;
		}

		public static bool operator !=(Rect lhs, Rect rhs)
		{
			return !(lhs == rhs);
		}

		public override bool Equals(object other)
		{
			return other is Rect r && this == r;
		}

		public override int GetHashCode()
		{
			return x.GetHashCode() ^ (width.GetHashCode() << 2) ^ (y.GetHashCode() >> 2) ^ (height.GetHashCode() >> 1);
		}

		public override string ToString()
		{
			return string.Format(CultureInfo.InvariantCulture, "(x:{0:F2}, y:{1:F2}, width:{2:F2}, height:{3:F2})", x, y, width, height);
		}
	}
}
