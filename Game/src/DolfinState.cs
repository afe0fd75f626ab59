/*
 * Serialized pairing of a dolphin control state with its animation clips.
 */
using System.Collections.Generic;

[System.Serializable]
public class DolfinState
{
	public DolfinControl.State state;
	public List<UnityEngine.AnimationClip> anims;
}
