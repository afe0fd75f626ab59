/*
 * Announces a recognized tap: it records the finger index and position, invokes OnTap subscribers,
 * then passes its message to Send, and it always returns true.
 */
using UnityEngine;

/// <summary>
/// Adds support for the tap gesture
/// </summary>
[AddComponentMenu("FingerGestures/Toolbox/Tap")]
public class TBTap : TBComponent
{
    public enum TapMode
    {
        SingleTap,
        DoubleTap
    }

    public TapMode tapMode;

    public Message message = new Message("OnTap");

    /// <summary>
    /// Fires when a tap gesture is recognized
    /// </summary>
    public event EventHandler<TBTap> OnTap;

    public bool RaiseTap(int fingerIndex, Vector2 fingerPos)
    {
        // Set before the event fires so that handlers, which receive this component, read this
        // finger's index and position.
        FingerIndex = fingerIndex;
        FingerPos = fingerPos;

        if (OnTap != null)
            OnTap(this);

        Send(message);

        return true;
    }
}
