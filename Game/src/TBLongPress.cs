/*
 * Announces a recognized long press: it records which finger and where on the component, notifies
 * OnLongPress subscribers, then passes its message to Send.
 */
using UnityEngine;

/// <summary>
/// Adds support for the "long press" gesture
/// </summary>
[AddComponentMenu("FingerGestures/Toolbox/LongPress")]
public class TBLongPress : TBComponent
{
    public Message message = new Message("OnLongPress");

    /// <summary>
    /// Fires when a long press gesture is recognized
    /// </summary>
    public event EventHandler<TBLongPress> OnLongPress;

    public bool RaiseLongPress(int fingerIndex, Vector2 fingerPos)
    {
        FingerIndex = fingerIndex;
        FingerPos = fingerPos;

        if (OnLongPress != null)
            OnLongPress(this);

        Send(message);

        // Always returns true; no path through this method reports failure.
        return true;
    }
}
