/*
 * Scrolls two UV offsets at separate speeds each frame, wraps each component back toward the range
 * -1..1, and passes all four to the material as "_WaveUV".
 */
using UnityEngine;

public class WaterShader : MonoBehaviour {
	public Vector2 WaveSpeed1 = new Vector2(0.020f, -0.018f);
	public Vector2 WaveSpeed2 = new Vector2(-0.017f, 0.021f);
	
	private Vector4 WaveUV = new Vector4(0f, 0f, 0f, 0f);

	void Start () {
		WaveUV.Set(0f, 0f, 0f, 0f);
	}
	
	void Update () {
		WaveUV.x += Time.deltaTime * WaveSpeed1.x;
		WaveUV.y += Time.deltaTime * WaveSpeed1.y;
		WaveUV.z += Time.deltaTime * WaveSpeed2.x;
		WaveUV.w += Time.deltaTime * WaveSpeed2.y;
		
		if(WaveUV.x > 1f) {
			// Stepping by one whole unit keeps texture wrapping unchanged while bounding the
			// value.
			WaveUV.x--;
		}
		else if (WaveUV.x < -1f) {
			WaveUV.x++;
		}
		
		if(WaveUV.y > 1f) {
			WaveUV.y--;
		}
		else if (WaveUV.y < -1f) {
			WaveUV.y++;
		}
		if(WaveUV.z > 1f) {
			WaveUV.z--;
		}
		else if (WaveUV.z < -1f) {
			WaveUV.z++;
		}
		
		if(WaveUV.w > 1f) {
			WaveUV.w--;
		}
		else if (WaveUV.w < -1f) {
			WaveUV.w++;
		}
		
		// renderer.material gives this renderer its own copy of the material.
		renderer.material.SetVector("_WaveUV", WaveUV);
	}
}
