/*
 * Hides a building's roof mesh and shows its interior renderers while the main camera is within
 * RoofDistance, and does the reverse when the camera moves away. Start finds the first descendant
 * whose name contains "_roof", caches its renderer and the squared distance, and hides all other
 * child renderers. Update compares the camera offset each frame and only walks the hierarchy when
 * the visibility state flips.
 */
using UnityEngine;

public class RoofSwitcher : MonoBehaviour
{
	public float RoofDistance = 15.0f;
	public bool IgnoreHeight = true;
	
	private float sqRoofDistance;
	private MeshRenderer roofRenderer;
	private bool childrenVisible;
	
	void Start ()
	{
		GameObject roof = FindRoof (transform);
		Debug.Log("RoofSwitcher: roof = " + roof);
		if (roof != null) 
			roofRenderer = roof.GetComponent<MeshRenderer>();
		if (null == roofRenderer) {
			Debug.LogError ("RoofSwitcher: no roof child object renderer found " + roof);
		}
		else {
			roofRenderer.enabled = true;
			roofRenderer.material.SetFloat ("_Alpha", 1.0f);			
			childrenVisible = false;
			SetChildrenVisible(transform);
		}
		// Comparing squared lengths avoids a square root each frame. With RoofDistance 15 the
		// threshold is 225, so a flat offset of (10, 4, 12) with IgnoreHeight gives 100 + 144 =
		// 244, which is above 225, and the roof stays shown.
		sqRoofDistance = RoofDistance * RoofDistance;	
	}
	
	void Update ()
	{
		if (null == roofRenderer) {
			return;
		}
		Vector3 d = Camera.main.transform.position - transform.position;

		if (IgnoreHeight)
			d.y = 0;
		
		float sqLen = d.sqrMagnitude;

		if (sqLen > sqRoofDistance) {
			if (!roofRenderer.enabled)
				roofRenderer.enabled = true;
			if (childrenVisible) {
				childrenVisible = false;
				SetChildrenVisible (transform);
			}
		} else {
			if (roofRenderer.enabled)
				roofRenderer.enabled = false;
			if(!childrenVisible) {
				childrenVisible = true;
				SetChildrenVisible(transform);	
			}
		}		
	}
	
	void SetChildrenVisible(Transform tm)
	{
		int n = tm.childCount;
		for (int i = 0; i < n; i++) {
			Transform child = tm.GetChild(i);
			if((child.renderer != null) && (child.renderer != roofRenderer)) {
				child.renderer.enabled = childrenVisible;
			}
			SetChildrenVisible(child);
		}
	}

	GameObject FindRoof(Transform tm)
	{
		if (tm.name.Contains("_roof"))
			return tm.gameObject;
		
		int n = tm.childCount;
		for (int i = 0; i < n; i++) {
			GameObject go = FindRoof(tm.GetChild(i));
			if(go != null)
				return go;
		}
		return null;
	}

}
