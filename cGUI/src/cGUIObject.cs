using System;
using UnityEngine;

/// <summary>
/// Defines base GUI element definitions. Contains calculation methods.
/// </summary>
public class cGUIObject : ScriptableObject
{
    //=========================================================
    // Public Data
    //=========================================================
    /// <summary>
    /// Initial state of element
    /// </summary>
    public cGUI.State initialState = cGUI.State.Normal;
    /// <summary>
    /// Positional value dependant on positionMode
    /// </summary>
    public Vector2 position = Vector2.zero;
    /// <summary>
    /// Positional anchor of element
    /// </summary>
    public TextAnchor positionAnchor = TextAnchor.UpperLeft;
    /// <summary>
    /// Controls how position is interpresented
    /// </summary>
    public cGUI.SizeMode positionMode = cGUI.SizeMode.Pixel;
    /// <summary>
    /// Size relative to sizeMode
    /// </summary>
    public Vector2 size = Vector2.zero;
    /// <summary>
    /// Controls how size is interpreted
    /// </summary>
    public cGUI.SizeMode sizeMode = cGUI.SizeMode.Pixel;

    //========================================================
    // Local Calculation
    //========================================================
    protected cGUIObject() { }
    /// <summary>
    /// Calculates rect given calculated settings, parent rect, style(optional), content (optional)
    /// </summary>
    /// <param name="screenRect">Out: rect calculated from position</param>
    /// <param name="parentRect">Rect this is contained in</param>
    /// <param name="guiStyle">Style being used or size mode content</param>
    /// <param name="content">Content of the element (im-gui content class)</param>
    internal void CalculateScreenRect(ref Rect screenRect, Rect parentRect, GUIStyle guiStyle, GUIContent content)
    {
        CalculateSize(ref screenRect, parentRect, guiStyle, content);
        CalculatePosition(ref screenRect, parentRect);
        Align(ref screenRect, parentRect, positionAnchor);

        screenRect.x += parentRect.x;
        screenRect.y += parentRect.y;
    }
    /// <summary>
    /// Calculates only position given screen rect and parent rect
    /// </summary>
    /// <param name="screenRect">Out: position assigned</param>
    /// <param name="parentRect">Rect this element is contained in</param>
    private void CalculatePosition(ref Rect screenRect, Rect parentRect)
    {
        switch(positionMode)
        {
            // Parent Relative
            case cGUI.SizeMode.Parent:
                {
                    screenRect.x = Mathf.RoundToInt(position.x * parentRect.width);
                    screenRect.y = Mathf.RoundToInt(position.y * parentRect.height);
                } break;
            // Parent width
            case cGUI.SizeMode.ParentWidth:
                {
                    screenRect.x = Mathf.RoundToInt(position.x * parentRect.width);
                    screenRect.y = Mathf.RoundToInt(position.y * parentRect.width);
                } break;
            // Parent height
            case cGUI.SizeMode.ParentHeight:
                {
                    screenRect.x = Mathf.RoundToInt(position.x * parentRect.height);
                    screenRect.y = Mathf.RoundToInt(position.y * parentRect.height);
                } break;
            // Element
            case cGUI.SizeMode.Self:
                {
                    screenRect.x = Mathf.RoundToInt(position.x * screenRect.width);
                    screenRect.y = Mathf.RoundToInt(position.y * screenRect.height);
                } break;
            case cGUI.SizeMode.Content:
            default:
            case cGUI.SizeMode.Pixel:
                {
                    screenRect.x = position.x;
                    screenRect.y = position.y;
                } break;
        }
    }
    /// <summary>
    /// Calculates size of screen rect
    /// </summary>
    /// <param name="screenRect">Result size</param>
    /// <param name="parentRect">Rect this element is contained in</param>
    /// <param name="guiStyle">Style(optional), but required if using <see cref="cGUI.SizeMode.Content"/>.</param>
    /// <param name="content">Content of element, required if <see cref="cGUI.SizeMode.Content"/>.</param>
    private void CalculateSize(ref Rect screenRect, Rect parentRect, GUIStyle guiStyle, GUIContent content)
    {
        switch (sizeMode)
        {
            // Parent Relative All
            case cGUI.SizeMode.Parent:
                {
                    screenRect.width = Mathf.RoundToInt(size.x * parentRect.width);
                    screenRect.height = Mathf.RoundToInt(size.y * parentRect.height);
                } break;
            // Parent Width
            case cGUI.SizeMode.ParentWidth:
                {
                    screenRect.width = Mathf.RoundToInt(size.x * parentRect.width);
                    screenRect.height = Mathf.RoundToInt(size.y * parentRect.width);
                } break;
            // Parent Height
            case cGUI.SizeMode.ParentHeight:
                {
                    screenRect.width = Mathf.RoundToInt(size.x * parentRect.height);
                    screenRect.height = Mathf.RoundToInt(size.y * parentRect.height);
                } break;
            // Self size based mode
            case cGUI.SizeMode.Self:
                {
                    screenRect.width = Mathf.RoundToInt(size.x * guiStyle.normal.background.width);
                    screenRect.height = Mathf.RoundToInt(size.y * guiStyle.normal.background.height);
                } break;
            // Content Size Mode
            case cGUI.SizeMode.Content:
                {
                    Vector2 contentSize = GetContentSize(guiStyle, content);
                    screenRect.width = Mathf.RoundToInt(size.x * contentSize.x);
                    screenRect.height = Mathf.RoundToInt(size.y * contentSize.y);
                } break;
            //Pixel and default mode
            default:
                {
                    screenRect.width = size.x;
                    screenRect.height = size.y;
                } break;
        }
    }
    /// <summary>
    /// Calculates the size given gui style
    /// </summary>
    /// <param name="guiStyle">(optional) size dependant</param>
    /// <param name="content">Size dependant gui context</param>
    /// <returns>Calculated vector of size</returns>
    private Vector2 GetContentSize(GUIStyle guiStyle, GUIContent content)
    {
        Vector2 result = Vector2.zero;
        if (guiStyle != null)
        {
            // Do not use wordWrap (slow)
            if (!guiStyle.wordWrap)
            {
                // Includes padding 
                result = guiStyle.CalcSize(content);
            }
            else // Powered Word Wrap
            {
                result.x = 1.0f;
                result.y = guiStyle.CalcHeight(content, size.x);
            }
        }
        return result;
    }
    /// <summary>
    /// Aligns a screen rectangle to a point in relation to a parentRect
    /// </summary>
    /// <param name="screenRect">Out: aligned rect</param>
    /// <param name="parentRect">Defines reference frame</param>
    /// <param name="anchor">Anchor position modes</param>
    private void Align(ref Rect screenRect, Rect parentRect, TextAnchor anchor)
    {
        // Horizontal
        if (anchor == TextAnchor.UpperCenter || anchor == TextAnchor.MiddleCenter || anchor == TextAnchor.LowerCenter)
        {
            screenRect.x += 0.5f * (parentRect.width - screenRect.width);
        }
        else if (anchor == TextAnchor.UpperRight || anchor == TextAnchor.MiddleRight || anchor == TextAnchor.LowerRight)
        {
            screenRect.x += parentRect.width - screenRect.width;
        }

        // Vertical
        if (anchor == TextAnchor.MiddleLeft || anchor == TextAnchor.MiddleCenter || anchor == TextAnchor.MiddleRight)
        {
            screenRect.y += 0.5f * (parentRect.height - screenRect.height);
        }
        else if (anchor == TextAnchor.LowerLeft || anchor == TextAnchor.LowerCenter || anchor == TextAnchor.LowerRight)
        {
            screenRect.y += parentRect.height - screenRect.height;
        }
    }
}
