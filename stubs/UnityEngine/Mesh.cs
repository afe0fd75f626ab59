// Stand-in for UnityEngine's Mesh and MeshFilter (plain stand-in of the engine: plain arrays, no rendering).
namespace UnityEngine
{
	public class Mesh : Object
	{
		int[] strip;

		public Vector3[] vertices { get; set; }
		public Vector3[] normals { get; set; }
		public Vector4[] tangents { get; set; }
		public Vector2[] uv { get; set; }
		public Color[] colors { get; set; }

		public void SetTriangleStrip(int[] triangles, int submesh)
		{
			strip = triangles;
		}

		public void RecalculateBounds()
		{
		}
	}

	public class MeshFilter : Component
	{
		[SerializeField] Mesh m_Mesh;

		public Mesh mesh
		{
			get { return m_Mesh; }
			set { m_Mesh = value; }
		}
	}
}
