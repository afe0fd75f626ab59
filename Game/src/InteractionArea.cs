/*
 * A place of the island the player can tap: a box around its transform (centre and size in the
 * transform's local space) that is hit by touch rays, an icon with the localized name drawn at
 * its screen position, and the camera pose used while it has the focus. Locked areas are neither
 * drawn nor picked by InteractionControl; the lock is kept in the save game. A freshly unlocked
 * area blinks its icon until it is visited.
 */
using UnityEngine;
using NPC;
using Game;

public class InteractionArea : MonoBehaviour
{
	public string LocaID;
	public Texture2D icon;

	public Vector3 boxCenter = Vector3.zero;
	public Vector3 boxSize = Vector3.one;

	// while focused the camera keeps its rotation and looks at the box centre from viewDistance
	public float viewDistance = 20.0f;

	private bool isLocked = false;
	private bool visited = true;

	public bool IsLocked
	{
		get { return isLocked; }
		set
		{
			if (isLocked && !value)
			{
				visited = false;
			}
			isLocked = value;
		}
	}

	public void OnVisit()
	{
		visited = true;
	}

	public WorldPoint GetWorldPoint()
	{
		Quaternion rotation = Camera.main.transform.rotation;
		Vector3 position = transform.TransformPoint(boxCenter) - rotation * Vector3.forward * viewDistance;
		return new WorldPoint(position, rotation);
	}

	#region Name and icon

	public void ShowName()
	{
		Rect iconRect;
		if (!GetIconRect(out iconRect))
			return;

		Color oldColor = GUI.color;
		if (!visited)
		{
			Color blink = Color.white;
			blink.a = 0.5f + 0.5f * Mathf.Sin(2 * Mathf.PI * Time.time);
			GUI.color = blink;
		}
		if (icon != null)
		{
			GUI.DrawTexture(iconRect, icon);
		}
		GUI.color = oldColor;

		// name centred below the icon
		GUIContent content = new GUIContent(LocaMgr.GetLocaText(LocaID));
		Vector2 size = GUI.skin.label.CalcSize(content);
		Rect nameRect = new Rect(iconRect.center.x - 0.5f * size.x, iconRect.yMax, size.x, size.y);
		GUI.Label(nameRect, content);
	}

	// guiPos: GUI coordinates (origin top left)
	public bool ClickedIcon(Vector2 guiPos)
	{
		Rect iconRect;
		return icon != null && GetIconRect(out iconRect) && iconRect.Contains(guiPos);
	}

	// the icon's rect centred at the box centre on screen (empty without an icon); false when the
	// area is behind the camera
	private bool GetIconRect(out Rect rect)
	{
		Vector3 screenPos = Camera.main.WorldToScreenPoint(transform.TransformPoint(boxCenter));
		float width = (icon != null) ? icon.width : 0;
		float height = (icon != null) ? icon.height : 0;
		rect = new Rect(screenPos.x - 0.5f * width, Screen.height - screenPos.y - 0.5f * height, width, height);
		return screenPos.z > 0.0f;
	}

	#endregion

	#region Picking

	// slab test of the ray against the box in the transform's local space; distance is the ray's
	// parameter at the entry point (0 when the ray starts inside)
	public bool IntersectRay(Ray ray, out float distance)
	{
		distance = 0.0f;

		Vector3 origin = transform.InverseTransformPoint(ray.origin);
		Vector3 direction = transform.InverseTransformPoint(ray.origin + ray.direction) - origin;
		Vector3 min = boxCenter - boxSize * 0.5f;
		Vector3 max = boxCenter + boxSize * 0.5f;

		float tNear = float.MinValue;
		float tFar = float.MaxValue;
		if (!ClipSlab(origin.x, direction.x, min.x, max.x, ref tNear, ref tFar) ||
			!ClipSlab(origin.y, direction.y, min.y, max.y, ref tNear, ref tFar) ||
			!ClipSlab(origin.z, direction.z, min.z, max.z, ref tNear, ref tFar))
		{
			return false;
		}

		distance = Mathf.Max(tNear, 0.0f);
		return true;
	}

	// narrows [tNear, tFar] to the part of the ray between the slab's two planes; false once the
	// interval is empty or lies behind the ray's origin
	private static bool ClipSlab(float origin, float direction, float min, float max, ref float tNear, ref float tFar)
	{
		if (Mathf.Abs(direction) < 1e-6f)
		{
			// parallel to the planes: the origin must lie between them
			return origin >= min && origin <= max;
		}

		float t1 = (min - origin) / direction;
		float t2 = (max - origin) / direction;
		tNear = Mathf.Max(tNear, Mathf.Min(t1, t2));
		tFar = Mathf.Min(tFar, Mathf.Max(t1, t2));
		return tNear <= tFar && tFar >= 0.0f;
	}

	#endregion

	#region Load/ Save

	public void OnGameLoaded(GameData gameData)
	{
		int value;
		if (gameData.GetCustomData(GetCustomName("locked"), out value))
		{
			isLocked = value == 1 ? true : false;
		}
		visited = true;
	}

	public void OnGameSave(GameData gameData)
	{
		gameData.SetCustomData(GetCustomName("locked"), isLocked ? 1 : 0);
	}

	private string GetCustomName(string suffix)
	{
		return string.Format("{0}_{1}_{2}", GetType().Name, name, suffix);
	}

	#endregion
}
