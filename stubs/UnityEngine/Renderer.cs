// Stand-in for UnityEngine's Renderer and MeshRenderer (plain stand-in of the engine: state only, nothing drawn).
namespace UnityEngine
{
	public class Renderer : Component
	{
		[SerializeField] bool m_Enabled = true;
		[SerializeField] bool m_CastShadows = true;
		[SerializeField] bool m_ReceiveShadows = true;
		[SerializeField] Material m_Material;
		Material instance;	// this renderer's own copy, made on first access of material

		public bool enabled
		{
			get { return m_Enabled; }
			set { m_Enabled = value; }
		}

		public bool castShadows
		{
			get { return m_CastShadows; }
			set { m_CastShadows = value; }
		}

		public bool receiveShadows
		{
			get { return m_ReceiveShadows; }
			set { m_ReceiveShadows = value; }
		}

		public Material sharedMaterial
		{
			get { return m_Material; }
			set { m_Material = value; }
		}

		public Material material
		{
			get
			{
				if (m_Material != null && m_Material != instance)
				{
					instance = new Material(m_Material);
					instance.name = m_Material.name + " (Instance)";
					m_Material = instance;
				}
				return m_Material;
			}
			set { m_Material = value; }
		}
	}

	public class MeshRenderer : Renderer
	{
	}
}
