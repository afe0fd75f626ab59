// Stand-in for UnityEngine's Camera (plain stand-in of the engine; no rendering).
namespace UnityEngine
{
	// Perspective camera looking along transform.forward; screen pixels have their origin bottom left.
	public class Camera : Behaviour
	{
		public float fieldOfView = 60f;
		public float nearClipPlane = 0.3f;
		public float farClipPlane = 1000f;
		public Color backgroundColor = Color.black;

		// the enabled Camera on the active GameObject tagged "MainCamera"
		public static Camera main
		{
			get
			{
				GameObject go = GameObject.FindGameObjectWithTag("MainCamera");
				if (go == null)
				{
					return null;
				}
				Camera cam = go.GetComponent<Camera>();
				if (cam == null || !cam.enabled)
				{
					return null;
				}
				return cam;
			}
		}

		public float aspect { get { return (float)Screen.width / Screen.height; } }

		// camera-space point (x right, y up, z forward) of a screen pixel at the given depth
		Vector3 ScreenToCamera(Vector3 position, float z)
		{
			float tanHalf = Mathf.Tan(0.5f * fieldOfView * Mathf.Deg2Rad);
			float nx = 2f * position.x / Screen.width - 1f;
			float ny = 2f * position.y / Screen.height - 1f;
			return new Vector3(nx * tanHalf * aspect * z, ny * tanHalf * z, z);
		}

		public Ray ScreenPointToRay(Vector3 position)
		{
			Vector3 local = ScreenToCamera(position, nearClipPlane);
			Quaternion rotation = transform.rotation;
			return new Ray(transform.position + rotation * local, rotation * local);
		}

		// position.z is the distance in front of the camera
		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			return transform.position + transform.rotation * ScreenToCamera(position, position.z);
		}

		// the result's z is the depth in front of the camera
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float tanHalf = Mathf.Tan(0.5f * fieldOfView * Mathf.Deg2Rad);
			float nx = local.x / (local.z * tanHalf * aspect);
			float ny = local.y / (local.z * tanHalf);
			return new Vector3((nx + 1f) * 0.5f * Screen.width, (ny + 1f) * 0.5f * Screen.height, local.z);
		}
	}
}
