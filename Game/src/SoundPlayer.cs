/*
 * Plays the game's interface and event sounds. One clip per Type, set in the inspector in the
 * order of the enum; a missing clip stays silent. Sounds without a source are played at the main
 * camera (where the listener is).
 */
using UnityEngine;

public class SoundPlayer : MonoBehaviour
{
	public enum Type
	{
		BUTTON_CLICK,
		SWIPE,
		PICKUP_ITEM,
		DROP_ITEM,
		COMBINE_ITEM,
		NEW_ITEM,
		NEGATIVE,
		WHISTLE
	}

	public AudioClip[] clips;	// indexed by Type

	private static SoundPlayer instance;

	public static SoundPlayer Instance
	{
		get
		{
			if (null == instance)
			{
				instance = (SoundPlayer)FindObjectOfType(typeof(SoundPlayer));
			}
			return instance;
		}
	}

	void Awake()
	{
		if (null == instance)
		{
			instance = this;
		}
	}

	// also the news system's click callback
	public static void ButtonClick()
	{
		Instance.OnSoundEvent(Type.BUTTON_CLICK, null);
	}

	public void OnSoundEvent(Type type, GameObject source)
	{
		int index = (int)type;
		if (null == clips || index >= clips.Length || null == clips[index])
			return;

		Vector3 position = (null != source) ? source.transform.position : Camera.main.transform.position;
		AudioSource.PlayClipAtPoint(clips[index], position);
	}
}
