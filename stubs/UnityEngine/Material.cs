// Stand-in for UnityEngine's Material and Shader (plain stand-in of the engine: property values kept, nothing drawn).
using System.Collections.Generic;

namespace UnityEngine
{
	public class Shader : Object
	{
		/// <summary>
		/// Gives a new Shader for any name, where Unity's Shader.Find gives null for a shader it
		/// cannot find.
		/// </summary>
		public static Shader Find(string name)
		{
			Shader shader = new Shader();
			shader.name = name;
			return shader;
		}
	}

	public class Material : Object
	{
		readonly Dictionary<string, object> values = new Dictionary<string, object>();

		public Material(Shader shader)
		{
			this.shader = shader;
		}

		public Material(Material source)
		{
			name = source.name;
			shader = source.shader;
			values = new Dictionary<string, object>(source.values);
		}

		public Shader shader { get; set; }

		public void SetFloat(string propertyName, float value)
		{
			values[propertyName] = value;
		}

		public void SetVector(string propertyName, Vector4 vector)
		{
			values[propertyName] = vector;
		}

		public void SetMatrix(string propertyName, Matrix4x4 matrix)
		{
			values[propertyName] = matrix;
		}

		public void SetTextureOffset(string propertyName, Vector2 offset)
		{
			values[propertyName + "_Offset"] = offset;
		}
	}
}
