/*
 * Declares the vocabulary of the GUI layer: element kinds, sizing modes, display states, the menu
 * and element interfaces, and the delegate signatures that menus and elements take as callbacks.
 */
using System;
using UnityEngine;

namespace cGUI
{
	public enum Type
    {
        Label,
        Box,
        Button
    }

    public enum SizeMode
    {
        Pixel = 0,
        Parent,
        Content,
        Self,
		ParentWidth,
		ParentHeight
    }
	public enum State
	{
		Normal = 0,
		/// <summary>
		/// Enabled is an alias with the same value 0 as Normal, so the two compare equal and cannot
		/// be told apart at runtime.
		/// </summary>
		Enabled = Normal,
		Disabled,
		Hidden,
		Inactive,
		Highlighted,
		Passive
	}
	
    public interface IMenu
    {
        string Name { get; }
        State State { get; set; }
        Rect Rect { get; }
        IElement this[string index] { get; }
        void Invalidate();
    }

    public interface IElement
    {
        string Name { get; }
        State State { get; set; }
        string Text { set; }
        Rect Rect { get; }
        GUIStyle Style { get; }
    }

    public delegate void LayoutDone(IMenu menu);
    public delegate void Update(IMenu menu);
    public delegate void DrawAll(IMenu menu);
    public delegate void ClickAll(IMenu menu, IElement element);
    public delegate void Draw(IElement element);
    public delegate bool Click(IElement element);
}
