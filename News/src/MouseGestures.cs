/*
 * Maps mouse buttons onto FingerGestures fingers: the finger index is the button number, its phase
 * comes from that button's down, held or up state, and all fingers share the cursor position.
 */
using System;
using UnityEngine;

public class MouseGestures : FingerGestures
{
    public int maxMouseButtons = 3;

    protected override void Start()
    {
        base.Start();	
    }

    public override int MaxFingers
    {
        get
        {
            return maxMouseButtons;
        }
    }

    protected override FingerPhase GetPhase( Finger finger )
    {
        int buttonID = finger.Index;

        if ( Input.GetMouseButtonDown( buttonID ) )
            return FingerPhase.Began;

        if ( Input.GetMouseButton( buttonID ) )
        {
            Vector2 newPos = GetPosition(finger);
            // A held button whose cursor moved less than one pixel since the last recorded
            // position (squared distance below 1) counts as Stationary rather than Moved.
            if ((newPos - finger.Position).sqrMagnitude < 1f)
                return FingerPhase.Stationary;

            return FingerPhase.Moved;
        }

        if ( Input.GetMouseButtonUp( buttonID ) )
            return FingerPhase.Ended;

        return FingerPhase.None;
    }

    protected override Vector2 GetPosition(Finger finger)
    {
        return Input.mousePosition;
    }
}
