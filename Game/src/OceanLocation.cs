/*
 * Places a map target in boat-relative coordinates. Each UpdateTransform call moves it to its
 * offset from the boat, rotated by the boat's heading, shows it only within a squared distance and
 * marks it reached inside ReachedRadius. Overlap compares two targets by their anchor locations.
 */
using UnityEngine;

[RequireComponent (typeof (Transform))]
public class OceanLocation : MonoBehaviour {
    public Vector2 Location; // Relative to world anchor

    public Texture2D MapMarker;


    public float ReachedRadius = 50.0f;
    public string ReachedMessage = "Menu.MISSION_COMPLETED";

	// Use this for initialization
	void Start () {
        HasReached = false;
	}

    // Update position relative to boat coordinates
    public void UpdateTransform(Vector2 position, float heading, Quaternion qRot, float distSq) {
        // Position
        Vector2 rel = Location; // Own coords relative to world anchor

        Vector3 dist = Vector3.zero;
        // Location is 2D, and its y becomes world z, so the boat sits at the origin while the
        // targets move around it.
        dist.x = rel.x - position.x; // coords relative to boat anchor
        dist.z = rel.y - position.y;

        // Rotate using boat heading
        dist = qRot * dist;

        // Both checks compare squared lengths: distSq of 100 shows targets within 10 units, and
        // the reached test uses ReachedRadius squared, which is 2500 for the default 50.
        if (dist.sqrMagnitude <= distSq) {
            gameObject.SetActive(true);
        } else {
            gameObject.SetActive(false);
        }

        // Rotation
        Vector3 eulers = transform.eulerAngles;
        eulers.y = -heading;
        transform.eulerAngles = eulers;

        // has been reached?
        HasReached = (dist.sqrMagnitude < (ReachedRadius * ReachedRadius));

        // The target keeps its own height; only x and z follow the boat-relative offset.
        dist.y = transform.position.y;
        transform.position = dist;
    }
    
    public bool HasReached {
            get; private set; }

	void OnDrawGizmosSelected() {
		Gizmos.DrawWireSphere( transform.position, ReachedRadius );
	}

    /// <summary>
    /// Detect whether other OceanLocations overlap the current marker.
    /// </summary>
    /// <returns>true, if the marker is overlapping</returns>
    public bool Overlap(OceanLocation other) {
        Vector2 d = Location - other.Location;
        float s = ReachedRadius + other.ReachedRadius;

        return d.sqrMagnitude <= s*s;
    }
}
