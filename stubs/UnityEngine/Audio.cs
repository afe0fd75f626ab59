// Stand-in for UnityEngine's AudioSource and AudioClip (plain stand-in of the engine: no sound; each start is logged).
namespace UnityEngine
{
	public class AudioClip : Object
	{
		// set by the host (Unity reads it from the sound file)
		public float length { get; set; }
	}

	public class AudioSource : Behaviour
	{
		[SerializeField] AudioClip m_Clip;
		[SerializeField] bool m_Loop;
		[SerializeField] float m_Volume = 1f;

		public AudioClip clip
		{
			get { return m_Clip; }
			set { m_Clip = value; }
		}

		public bool loop
		{
			get { return m_Loop; }
			set { m_Loop = value; }
		}

		public float volume
		{
			get { return m_Volume; }
			set { m_Volume = value; }
		}

		public void Play()
		{
			if (m_Clip == null)
				return;
			Debug.Log("Sound: " + m_Clip.name);
		}

		public void Stop()
		{
		}

		public static void PlayClipAtPoint(AudioClip clip, Vector3 position)
		{
			if (clip != null)
				Debug.Log("Sound: " + clip.name);
		}
	}
}
