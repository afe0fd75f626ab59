/*
 * Keeps the OceanLocation objects found under this object, hidden at first. Each update passes
 * them the stored position, the heading, a rotation for that heading and the squared view
 * distance. After Init, a location that reports HasReached is remembered by index until
 * PollReachedLocation hands it out once. It also draws map markers for locations and logs a
 * warning for each overlapping pair.
 */
using UnityEngine;
using System.Collections.Generic;

public class OceanScenery : MonoBehaviour {
	public float fadeValue = 0.1f;

	private List<OceanLocation> locations;
	private Vector2 currentPosition;
	private float currentHeading;
	private float maxViewDistance = 100f;

	/// <summary>
	/// -1 means nothing is waiting; if several locations report reached in one pass, the last index
	/// wins.
	/// </summary>
	private int reachedLocationIndex = -1;
	private bool initialized;

	private void Awake() {
		initialized = false;
		locations = new List<OceanLocation>();
		OceanLocation[] newLocations = GetComponentsInChildren<OceanLocation>();
		
		foreach(OceanLocation o in newLocations) {
			locations.Add(o);
			o.gameObject.SetActive(false);
		}
	}

	public void Init(Vector2 position, float heading) {
		SetPosition(position, heading);

		initialized = true;

		UpdateOceanLocations();
		CheckForOverlap();
	}

	public void AddLocation(OceanLocation location) {
		locations.Add(location);

		UpdateOceanLocations();
		Debug.Log("AddLocation: " + location);
		CheckForOverlap();
	}

	public void SetViewDistance(float distance) {
		if(maxViewDistance != distance) {
			maxViewDistance = distance;
			UpdateOceanLocations();
		}
	}

	public void SetPosition(Vector2 pos, float heading) {
		currentPosition = pos;
		currentHeading = heading;
	}

	public void UpdateOceanLocations() {
		// The threshold is squared so that squared distances can be compared with it; e.g. 100
		// gives 10000.
		float distSqrThreshold = maxViewDistance * maxViewDistance;
		Quaternion worldRotation = Quaternion.Euler(0f, -currentHeading, 0f);
		for(int i=0; i<locations.Count; ++i) {
			OceanLocation location = locations[i];
			location.UpdateTransform(currentPosition, currentHeading, worldRotation, distSqrThreshold);

			// Reaches are ignored until Init has run, e.g. when AddLocation or SetViewDistance
			// update the locations earlier.
			if(initialized && location.HasReached) {
				reachedLocationIndex = i;
			}
		}
	}

	public OceanLocation PollReachedLocation() {
		OceanLocation result = null;
		if(reachedLocationIndex != -1) {
			result = locations[reachedLocationIndex];
			// Clearing the index means each reach is handed out once.
			reachedLocationIndex = -1;
		}

		return result;
	}

	public void DrawLocationMarker(Rect mapRect, float worldToMapScale) {

		Vector2 center = mapRect.center;
		
		Rect r;
		r = new Rect();

		foreach(OceanLocation o in locations) {

			if(null == o.MapMarker)
				continue;

			Vector2 mapPosition = o.Location;
			mapPosition.x *= worldToMapScale;
			// GUI y grows downward, so world y is negated before the marker is centred on the map.
			mapPosition.y *= -worldToMapScale;
			mapPosition.x += center.x;
			mapPosition.y += center.y;

			r.width = o.MapMarker.width;
			r.height = o.MapMarker.height;
			r.x = mapPosition.x - 0.5f * r.width;
			r.y = mapPosition.y - 0.5f * r.height;
			
			GUI.DrawTexture(r, o.MapMarker);
		}
	}

	private void CheckForOverlap () {
		if(locations == null)
			return;

		// Each unordered pair is checked once.
		for(int i = 0; i < locations.Count-1; i++) {
			OceanLocation a = locations[i];
			for(int j = i + 1; j < locations.Count; j++) {
				OceanLocation b = locations[j];
				if(a.Overlap(b)) {
					Debug.LogWarning("Location Overlap: " + a + " <-> " + b);
				}
			}
		}
	}
}
