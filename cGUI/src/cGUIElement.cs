using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds definition of gui element
/// </summary>
public class cGUIElement : cGUIObject
{
    /// <summary>
    /// Type of this GUI element
    /// </summary>
    public cGUI.Type type;

    /// <summary>
    /// Name of the style this element uses
    /// </summary>
    public string style;

    /// <summary>
    /// Text displayed by this element
    /// </summary>
    public string text;

    /// <summary>
    /// Image displayed by this element
    /// </summary>
    public Texture image;

    /// <summary>
    /// Child GUIElements contained in this elements
    /// </summary>
    public List<cGUIElement> children;

    /// <summary>
    /// Finds parent relation to GUI Element.
    /// </summary>
    /// <param name="guiElement">Element being looked for</param>
    /// <param name="list">List this element is in</param>
    /// <param name="parent">Parent of this element</param>
    /// <returns>Element is found below this element</returns>
    internal bool FindParentRelation(cGUIElement guiElement, ref List<cGUIElement> list, ref cGUIObject parent)
    {
        foreach (cGUIElement element in children)
        {
            // Is element being looked for
            if (element == guiElement)
            {
                list = children;
                parent = this;
                return true;
            }
            if (element.FindParentRelation(guiElement, ref list, ref parent))
                return true;
        }
        return false;
    }
}
