/*
 * Builds a fan-shaped grid of ocean vertices once, at Start, and gives it to the object's
 * MeshFilter and MeshRenderer, recording the z of the farthest row as ZDepth. After that, its
 * owner calls UpdateMovement each frame with speed, turn and time step. That call turns and
 * scrolls the texture through a "_Rotation" matrix on the material, shifts an optional background
 * texture to match the heading, and rewrites every vertex height as a moving wave. UpdateMovement
 * depends on the vertex array and mesh that Start creates.
 */
using UnityEngine;

public class OceanMesh : MonoBehaviour {
	public Material OceanMaterial;
	public GameObject Background;

	public int Width = 3;
	public int Height = 2;
	public float UVScale = 1f;

	public float ZStart = 0.38f;
	public float ZInc = 0.2f;
	
	public float WaveAmplitude = 0.1f;
	public float WaveSpeedX = 5f;
	public float WavePhaseX = 5f;
	public float WaveSpeedY = 5f;
	public float WavePhaseY = 5f;

	public float TexMovement = 0.1f;

	private Vector3[] oceanVertex;
	private Mesh oceanMesh;

	private Vector2 texTransform = Vector2.zero;
	/// <summary>
	/// Accumulated texture turn in degrees, kept between -180 and 180 by UpdateMovement; Heading
	/// exposes it negated.
	/// </summary>
	private float texRotation;
	private Quaternion texQuaternion;

	public float Heading {
		get { return -texRotation; }
	}

	public float ZDepth {
		get; private set;
	}

	void Start () {
		ZDepth = CreateOceanMesh();
	}
	
	public void UpdateMovement(float fSpeed, float fTurn, float timestep) {
		if(Application.isEditor && null == GetComponent<MeshFilter>()) {
			return;
		}

		float texTurn = fTurn * timestep;
		// One correction per call keeps the angle in range only while a single step turns less
		// than 360 degrees.
		texRotation += texTurn;
		if(texRotation > 180f) {
			texRotation -= 360f;
		}
		else if (texRotation < -180f) {
			texRotation += 360f;
		}
		
		texQuaternion = Quaternion.Euler(0f, 0f, texRotation);
		
		// Forward motion runs along texture y and is rotated by the current angle, so the scroll
		// follows the heading; e.g. speed 2, timestep 0.5 and TexMovement 0.1 move it 0.1 units.
		Vector3 texMove = new Vector3(0f, fSpeed * timestep * TexMovement, 0f);
		texMove = texQuaternion * texMove;
		
		texTransform.x += texMove.x;
		texTransform.y += texMove.y;
		
		Matrix4x4 m = Matrix4x4.TRS(texTransform, texQuaternion, Vector3.one);
		
		// In Unity, renderer.material gives this renderer its own material copy, while
		// sharedMaterial edits the material asset itself, which is what the editor branch changes.
		if(Application.isEditor) {
			renderer.sharedMaterial.SetMatrix("_Rotation", m);
		}
		else {
			renderer.material.SetMatrix("_Rotation", m);
		}

		if(Background != null) {
			UpdateBackground();
		}

		Vector3 v;
		for(int i = 0; i < oceanVertex.Length; ++i) {
			v = oceanVertex[i];
			// Height is WaveAmplitude·(sin p + cos q), so it stays within ±2·WaveAmplitude (±0.2
			// with the default 0.1); x and z keep the values set in CreateOceanMesh.
			float p = WavePhaseX * v.x + WaveSpeedX * Time.time;
			float q = WavePhaseY * v.z + WaveSpeedY * Time.time;
			v.y = WaveAmplitude * (Mathf.Sin(p) + Mathf.Cos(q));
			oceanVertex[i] = v;
		}
		
		// The array must be assigned back for the mesh to take the new heights.
		oceanMesh.vertices = oceanVertex;
	}

	private float CreateOceanMesh() {
		float zDepth = 0f;

		// The grid has (Width+1)×(Height+1) vertices; the defaults give 4×3 = 12.
		int vertexCount = (Width + 1) * (Height + 1);

		oceanVertex = new Vector3[vertexCount];
		Vector3[] normals = new Vector3[vertexCount];
		Vector4[] tangents = new Vector4[vertexCount];
		Vector2[] texcoord = new Vector2[vertexCount];
		Color[] colors = new Color[vertexCount];

		float currZ = ZStart;
		float zInc = ZInc;
		Vector3 p = Vector3.zero;
		float d = 0.85f;
		Color c = Color.white;
		c.a = 1f;

		p.z = 1.5f;

		// Each row starts at p.z and is centred on x = 0. Its width grows with distance while d
		// shrinks by 0.9 per row. With the defaults, row 0 lies at z 1.5 and is 2·(1.5+0.38)·0.85
		// ≈ 3.2 wide, row 1 lies at z 1.88 and row 2 at z 2.46, because the spacing currZ grows by
		// zInc, which itself grows 2.5 times per row.
		for(int j = 0, i = 0; j <= Height; ++j) {

			float currWidth = 2f * (p.z + currZ) * d;
			p.x = -0.5f * currWidth;
			float incX = currWidth / Width;

			for(int k = 0; k <= Width; ++k) {
				oceanVertex[i] = p;
				texcoord[i].x = UVScale * p.x;
				texcoord[i].y = UVScale * p.z;
				normals[i] = Vector3.up;
				tangents[i] = new Vector4(Vector3.right.x, Vector3.right.y, Vector3.right.z, 1f);
				colors[i] = c;

				p.x += incX;
				++i;
			}

			// zDepth takes z before the step below, so it ends as the last row's z (2.46 with the
			// defaults).
			zDepth = Mathf.Max(zDepth, p.z);
			p.z += currZ;

			// The alpha computed after row j is used for row j+1, so rows 0 and 1 are opaque and
			// later rows fade by 1 − (j/Height)²; the 1f keeps the division in floating point.
			float alpha = 1f * j / (Height);
			c.a = (1f - alpha * alpha);

			currZ += zInc;
			zInc *= 2.5f;
			d *= 0.9f;
		}

		oceanMesh = new Mesh();
		oceanMesh.vertices = oceanVertex;
		oceanMesh.normals = normals;
		oceanMesh.tangents = tangents;
		oceanMesh.uv = texcoord;
		oceanMesh.colors = colors;
		oceanMesh.name = "_oceanMesh";
		
		// A strip needs two indices per column for each pair of rows, plus four repeated indices
		// between pairs; the defaults give 2·4·2 + 4·1 = 20.
		int idxCount = 2 * (Width + 1) * (Height);
		idxCount += 4 * (Height - 1);
		int[] triangles = new int[idxCount];
		
		int incJ = Width + 1;
		int l = 0;
		
		for(int j = 0, i = 0; j < Height; ++j) {
			for(int k = 0; k <= Width; ++k) {
				triangles[l++] = i;
				triangles[l++] = i + incJ;
				++i;
			}

			if(j < Height - 1) {
				// Repeating the last index of this pair and the first of the next creates
				// zero-area triangles, so one strip carries on into the next row.
				triangles[l++] = i - 1 + incJ;
				triangles[l++] = i - 1 + incJ;
			
				triangles[l++] = i;
				triangles[l++] = i;
			}
		}
		
		oceanMesh.SetTriangleStrip(triangles, 0);
		oceanMesh.RecalculateBounds();
		
		MeshFilter filter = gameObject.GetComponent<MeshFilter>();
		if(null == filter) {
			filter = gameObject.AddComponent<MeshFilter>();
		}
		filter.mesh = oceanMesh;
		
		MeshRenderer renderer = gameObject.GetComponent<MeshRenderer>();
		if(null == renderer) {
			renderer = gameObject.AddComponent<MeshRenderer>();
		}
		renderer.castShadows = false;
		renderer.receiveShadows = false;
		
		if(OceanMaterial != null) {
			gameObject.renderer.material = OceanMaterial;

			// A WaterShader is added only when a material is set, because it animates that
			// material's "_WaveUV".
			WaterShader waterShader = gameObject.GetComponent<WaterShader>();
			if(null == waterShader) {
				gameObject.AddComponent<WaterShader>();
			}
		}

		return zDepth;
	}

	private void UpdateBackground() {
		// A full 360-degree turn spans one texture width; e.g. texRotation 90 gives an offset of
		// -0.25.
		float offset = -texRotation / 360f;
		
		if (Application.isEditor) {
			Background.renderer.sharedMaterial.SetTextureOffset("_MainTex", new Vector2(offset, 0f));
		}
		else {
			Background.renderer.material.SetTextureOffset("_MainTex", new Vector2(offset, 0f));
		}
	}
}
