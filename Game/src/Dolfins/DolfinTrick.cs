/*
 * Serialized trick definition: button texture, arrow points and animation clip.
 */
using System.Collections.Generic;
using UnityEngine;
using cGUI;

namespace Dolfins
{

[System.Serializable]
public class DolfinTrick
{
	public Texture2D button;
	public List<Vector3> arrow;
	public AnimationClip clip;
}

}
