/*
 * Holds a serializable position and rotation pair, taken from explicit values, a Transform's world
 * pose or another WorldPoint. The default is the origin with identity rotation. Vector3 and
 * Quaternion are structs, so Set(WorldPoint) keeps no link to its source.
 */
using System;
using UnityEngine;

namespace NPC
{
  [Serializable]
  public class WorldPoint
  {
    public Vector3 pos;
    public Quaternion rot;


    public WorldPoint()
    {
      this.pos = Vector3.zero;
      this.rot = Quaternion.identity;
    }

    public WorldPoint(Vector3 _pos, Quaternion _rot)
    {
      this.pos = _pos;
      this.rot = _rot;
    }

    public WorldPoint(Transform _transform)
    {
      this.pos = _transform.position;
      this.rot = _transform.rotation;
    }

    public void Set(WorldPoint wp)
    {
      this.pos = wp.pos;
      this.rot = wp.rot;
    }

    public void Set(Transform _transform)
    {
      this.pos = _transform.position;
      this.rot = _transform.rotation;
    }

    public void Set(Vector3 pos, Quaternion rot)
    {
      this.pos = pos;
      this.rot = rot;
    }
  }
}
