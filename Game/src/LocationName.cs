/*
 * Names a place of the island for the day info: the place nearest to the camera is shown.
 */
using UnityEngine;

public class LocationName : MonoBehaviour
{
	public string LocaID;

	public float GetDistanceTo(Vector3 position)
	{
		return (transform.position - position).magnitude;
	}
}
