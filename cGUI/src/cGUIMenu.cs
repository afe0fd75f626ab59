using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds definitions of GUIElements
/// </summary>
public class cGUIMenu : cGUIObject, cGUI.IMenu
{
    //==========================================================
    public List<cGUIElement> elements;
    //==========================================================

    #region Callbacks
    internal cGUI.LayoutDone CBLayoutDone = null;
    internal cGUI.Update CBUpdate = null;
    internal cGUI.DrawAll CBDrawAll = null;
    internal cGUI.ClickAll CBClickAll = null;
    #endregion

    #region Private
    bool valid = false;
    Rect windowRect = new Rect();
    bool refreshContent = true;
    cGUI.State state;

    List<cGUI.RuntimeElement> runtimeGui = null;
    Dictionary<string, cGUI.RuntimeElement> runtimeElements = null;

    #region EmptyElement
    private class EmptyElement : cGUI.IElement
    {
        Rect emptyRect = new Rect(0, 0, 0, 0);
        #region IElement
        public string Name { get { return null; } }
        public cGUI.State State { get { return cGUI.State.Normal; } set { } }
        public string Text { set { } }
        public Rect Rect { get { return emptyRect; } }
        public GUIStyle Style { get { return null; } }
        #endregion
    }
    private static EmptyElement emptyElement = new EmptyElement();
    #endregion
    #endregion

    #region Editor
    /// <summary>
    /// Returns if this menu is currently valid for use in editor
    /// </summary>
    internal bool IsValidForEditor { get { return runtimeGui != null; } }
    internal IList<cGUI.RuntimeElement> Content { get { return runtimeGui; } }

    /// <summary>
    /// Returns full name of provided element
    /// </summary>
    /// <param name="element">Element</param>
    /// <returns>Full name or <None></returns>
    internal string GetFullName(cGUIElement element)
    {
        foreach (cGUI.RuntimeElement runtime in runtimeGui)
        {
            if (runtime.GUIElement == element)
            {
                return runtime.Name;
            }
        }
        return "<None>";
    }

    /// <summary>
    /// Finds parent element relationship with provided element
    /// </summary>
    /// <param name="guiElement">Element being looked for</param>
    /// <param name="list">List containing the element</param>
    /// <param name="parent">Parent containing element</param>
    /// <returns>Element found</returns>
    internal bool FindParentRelation(cGUIElement guiElement, out List<cGUIElement> list, out cGUIObject parent)
    {
        list = null;
        parent = null;

        // Look in each element and its children
        foreach (cGUIElement element in elements)
        {
            // Is element being looked for
            if (guiElement == element)
            {
                parent = this;
                list = elements;
                return true;
            }
            if (element.FindParentRelation(guiElement, ref list, ref parent))
                return true;
        }
        return false;
    }

    internal void GenerateUniqueElementName(ref string name)
    {
        int index = 1;
        string baseName = name;
        while(true)
        {
            cGUIElement found = FindByName(elements, name);
            if (null == found)
                return;
            name = string.Format("{0}_{1}", baseName, index);
            ++index;
        }
    }

    private cGUIElement FindByName(List<cGUIElement> list, string name)
    {
        foreach(cGUIElement element in list)
        {
            // Found
            if (0 == element.name.CompareTo(name))
            {
                return element;
            }
            // Search children
            if (null != element.children)
            {
                cGUIElement found = FindByName(element.children, name);
                if (found != null)
                    return found;
            }
        }
        return null;
    }
    #endregion

    #region Public
    //----------
    // Creates runtime data membere
    //----------
    internal void Init()
    {
        runtimeGui = new List<cGUI.RuntimeElement>();
        runtimeElements = new Dictionary<string, cGUI.RuntimeElement>();
        foreach (cGUIElement element in elements)
        {
            CreateRuntimeGUI(element, null);
        }
        state = cGUI.State.Normal;
    }
    //----------
    // Recursively creates runtime gui element with parent relation
    //----------
    private void CreateRuntimeGUI(cGUIElement element, cGUI.RuntimeElement parent)
    {
        if (null == element)
            return;

        // Store self
        cGUI.RuntimeElement runtimeElement = new cGUI.RuntimeElement(this, element, parent);
        runtimeGui.Add(runtimeElement);
        runtimeElements.Add(runtimeElement.Name, runtimeElement);
        // Children
        foreach (cGUIElement child in element.children)
        {
            CreateRuntimeGUI(child, runtimeElement);
        }
    }
    /// <summary>
    /// Called each frame before any drawing
    /// </summary>
    internal void OnUpdate()
    {
        if (!valid)
            return;

        // Update automatic children after parents
        for(int index = 0; index < runtimeGui.Count; ++index)
        {
            cGUI.RuntimeElement parent = runtimeGui[index];
            if (parent.PollStateChanged)
            {
                for(int childindex = index + 1; childindex < runtimeGui.Count; ++childindex)
                {
                    if(runtimeGui[childindex].Parent == parent)
                    {
                        runtimeGui[childindex].State = parent.State;
                    }
                }
            }
        }

        // Update custom children
        if (Application.isPlaying && null != CBUpdate)
        {
            CBUpdate(this);
        }
    }
    /// <summary>
    /// Draws the menu
    /// </summary>
    /// <param name="renderGUIElement">Optional callback for overrides</param>
    internal void OnDraw(cGUISystem.RenderGUIElement renderGUIElement)
    {
        if (!valid)
        {
            Validate();
        }
        if (state == cGUI.State.Hidden)
            return;

        // Update custom children
        if (Application.isPlaying && null != CBDrawAll)
        {
            CBDrawAll(this);
        }

        // Determine which element was clicked
        cGUI.RuntimeElement clicked = null;
        if (null == renderGUIElement)
        {
            foreach (cGUI.RuntimeElement child in runtimeGui)
            {
                // Resolve callbacks from drawing
                if (child.OnDraw(state))
                {
                    clicked = child;
                }
            }
        }
        else
        {
            foreach (cGUI.RuntimeElement child in runtimeGui)
            {
                // Resolve callbacks from drawing
                if (child.OnDraw(state, renderGUIElement))
                {
                    clicked = child;
                }
            }
        }

        // Custom click handler
        if (null != clicked && null != CBClickAll)
        {
            CBClickAll(this, clicked);
        }
    }
    /// <summary>
    /// Invalidate menu so positions will be recalculated related to screen.
    /// Useful if window resizes.
    /// </summary>
    public void Invalidate()
    {
        valid = false;
        refreshContent = true;
    }
    /// <summary>
    /// Advanced invalidate
    /// </summary>
    /// <param name="refreshContent">Also refresh content</param>
    internal void Invalidate(bool refreshContent)
    {
        valid = false;
        this.refreshContent = refreshContent;
    }
    /// <summary>
    /// Advanced invalidate
    /// </summary>
    /// <param name="screenRect">Calculate new window rect</param>
    internal void Invalidate(Rect screenRect)
    {
        valid = false;
        CalculateScreenRect(ref windowRect, screenRect, null, null);
    }
    //--------------
    // Called first time draw loop is encountered
    //--------------
    private void Validate()
    {
        foreach (cGUI.RuntimeElement runtime in runtimeGui)
        {
            Rect rect;
            if (null == runtime.Parent)
            {
                rect = windowRect;
            }
            else
            {
                rect = runtime.Parent.Rect;
            }
            runtime.CreateLayout(rect, refreshContent);
        }
        valid = true;
        refreshContent = false;

        // Custom handler
        if (Application.isPlaying && null != CBLayoutDone)
        {
            CBLayoutDone(this);
        }
    }
    /// <summary>
    /// Returns element at screen pos
    /// </summary>
    /// <param name="screenPos">Determins hit</param>
    /// <returns>Found element or null</returns>
    internal cGUI.IElement PickElement(Vector2 screenPos)
    {
        foreach (cGUI.RuntimeElement element in runtimeGui)
        {
            if (element.Rect.Contains(screenPos))
                return element;
        }
        return null;
    }
    internal void AssignCallback(cGUIElement element, cGUI.Draw callback)
    {
        foreach (cGUI.RuntimeElement runtime in runtimeGui)
        {
            if (runtime.AssignCallback(element, callback))
                break;
        }
    }
    internal void AssignCallback(cGUIElement element, cGUI.Click callback)
    {
        foreach (cGUI.RuntimeElement runtime in runtimeGui)
        {
            if (runtime.AssignCallback(element, callback))
                break;
        }
    }
    internal void ClearAllCallbacks()
    {
        CBClickAll = null;
        CBLayoutDone = null;
        CBUpdate = null;
        CBDrawAll = null;
        foreach (cGUI.RuntimeElement runtime in runtimeGui)
        {
            runtime.ClearCallbacks();
        }
    }
    #region IMenu
    /// <summary>
    /// Returns name of menu
    /// </summary>
    public string Name { get { return name; } }
    /// <summary>
    /// (Get / Set) State of menu will set state to all children
    /// </summary>
    public cGUI.State State { get { return state; } set { state = value; } }
    /// <summary>
    /// Returns current rect of menu
    /// </summary>
    public Rect Rect { get { return windowRect; } }
    /// <summary>
    /// Returns child element with provided index
    /// </summary>
    /// <param name="index">Name of element</param>
    /// <returns>Element indexed or empty element</returns>
    public cGUI.IElement this[string index]
    {
        get
        {
            cGUI.RuntimeElement element;
            if (runtimeElements.TryGetValue(index, out element))
            {
                return element;
            }
            return emptyElement;
        }
    }
    #endregion
    #endregion
}
