// Stand-in for UnityEngine's Rect (plain stand-in of the engine; no rendering).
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

		/// <summary>
		/// xMin, yMin, xMax and yMax can only be read here, while Unity also lets code set them.
		/// </summary>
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
	}
}
