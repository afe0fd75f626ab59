/*
 * Serialized list of animation clips for a source-to-target state change.
 */
using System.Collections.Generic;

[System.Serializable]
public class DolfinStateTransition
{
	public DolfinControl.State source;
	public DolfinControl.State target;
	public List<UnityEngine.AnimationClip> anims;
}
