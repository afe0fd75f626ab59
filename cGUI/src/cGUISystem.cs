/*
 * Keeps a list of active menus, runs their per-frame update and drawing, and picks elements by
 * screen position. ShowMenu looks up a configured Menu by name and passes it to Init, which can
 * clear the current menus, then initializes the new one, invalidates it against the screen rect
 * and appends it. After that, InitCallbacks turns the stored component and method-name pairs into
 * delegates. Awake must run before the other methods, because it creates activeMenus and
 * screenRect.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// cGUISystem is the heart of cGUI. It manages the active menus, draws them,
/// picks elements by screen position and connects the configured callbacks
/// of menus and elements:
///   a) Menu 'LayoutDone'
///   b) Menu 'Update'
///   c) Menu 'DrawAll'
///   d) Menu 'ClickAll'
///   e) Element 'Draw'
///   f) Element 'Click'
/// </summary>
public class cGUISystem : MonoBehaviour
{	
	[System.Serializable]
	public class CallbackConnection
	{
		public MonoBehaviour component;
		public string method;
		
		public override string ToString()
		{
			return string.Format("CallbackConnection ({0}.{1})", component, method);
		}
		/// <summary>
		/// A connection counts as set only when a component is assigned and the method name is
		/// non-empty; a null or empty name counts as unset.
		/// </summary>
		public bool IsSet()
		{
			return (null != component && null != method && 0 < method.Length);			
		}
	}
	[System.Serializable]
	public class Element
	{
		public cGUIMenu menu;
		public cGUIElement element;
		public CallbackConnection cbDraw, cbClick;
		/// <summary>
		/// True when at least one of the two connections is set; SetElementCallback drops entries
		/// for which this is false.
		/// </summary>
		public bool IsSet()
		{
			return (
				(null != cbDraw && cbDraw.IsSet()) || 
				(null != cbClick && cbClick.IsSet())
			);
		}
	}
	[System.Serializable]
	public class Menu
	{
		public cGUIMenu item;
		public CallbackConnection cbLayout, cbUpdate, cbDrawAll, cbClickAll;
		/// <summary>
		/// True when any of the four connections is set; SetMenuCallback drops entries for which
		/// this is false.
		/// </summary>
		public bool IsSet()
		{
			return (
				(null != cbLayout && cbLayout.IsSet()) ||
				(null != cbUpdate && cbUpdate.IsSet()) ||
				(null != cbDrawAll && cbDrawAll.IsSet()) ||
				(null != cbClickAll && cbClickAll.IsSet())
			);
		}
	}
	
    private static cGUISystem instance = null;
    /// <summary>
    /// Searches the scene again whenever nothing is cached or the application is not playing, so
    /// outside play mode every access repeats the search. It returns null when no cGUISystem
    /// exists.
    /// </summary>
    public static cGUISystem Instance
    {
        get
        {
            if (null == instance || !Application.isPlaying)
            {
                instance = (cGUISystem)FindObjectOfType(typeof(cGUISystem));
            }
            return instance;
        }
    }
	
    public delegate string LocalizedText(string key);
    public static LocalizedText GetLocalizedText;
		        
    public delegate bool RenderGUIElement(cGUI.Type type, Rect rect, GUIContent content, GUIStyle style);
    public static RenderGUIElement DoRenderGUIElement;
    
    public GUISkin guiSkin;    
	
	internal static System.Type[] MenuCallbackTypes = new System.Type[] { 
		typeof(cGUI.LayoutDone), 
		typeof(cGUI.Update),
		typeof(cGUI.DrawAll),
		typeof(cGUI.ClickAll),
	};
	internal static System.Type[] ElementCallbackTypes = new System.Type[] { 
		typeof(cGUI.Draw),
		typeof(cGUI.Click),
	};
		
    private List<cGUIMenu> activeMenus;
    private Rect screenRect;
	
    public List<Menu> menuList = null;
	public List<Element> elementList = null;
				
    private void Awake()
    {
       	// Holds the screen size seen at startup; Update compares it with the current size to
       	// detect resizes.
       	screenRect = new Rect(0, 0, Screen.width, Screen.height);
        activeMenus = new List<cGUIMenu>();
    }

    public bool ShowMenu(string name)
    {
		return ShowMenu(name, true);
    }
    public bool ShowMenu(string name, bool replace)
    {
		cGUI.IMenu newMenu;
		return ShowMenu(name, replace, out newMenu);
    }
    /// <summary>
    /// Returns true as soon as a name matches, and newMenu is filled only if Init succeeds. A null
    /// name skips the lookup and calls Init with no menu, which clears the active menus when
    /// replace is true and returns false.
    /// </summary>
    public bool ShowMenu(string name, bool replace, out cGUI.IMenu newMenu)
    {
		newMenu = null;
        if (null != name)
        {
			if (null == menuList)
				return false;
			foreach (Menu menuSet in menuList)
	        {
	            // CompareTo is culture-sensitive, and the first entry whose item name matches
	            // wins.
	            if (0 == menuSet.item.name.CompareTo(name))
	            {
	                if (Init(menuSet.item, replace))
					{
						InitCallbacks(menuSet);
						newMenu = menuSet.item;
					}
	                return true;
	            }
	        }
            return false;
        }
		else
			return Init(null, replace);
    }    
        
    public void Update()
    {
        // Loops over a copy, so a callback run during OnUpdate can show or replace menus without
        // breaking the enumeration.
        foreach (cGUIMenu menu in activeMenus.ToArray())
        {
            menu.OnUpdate();
        }
        // Check for screen size change: invalidate and refresh all elements         
        if (Screen.width != screenRect.width || Screen.height != screenRect.height)
        {
            screenRect.width = Screen.width;
            screenRect.height = Screen.height;
            // This loop runs over the live list, so Invalidate must not add or remove menus.
            foreach (cGUIMenu menu in activeMenus)
            {
                menu.Invalidate(screenRect);
            }
        }
    }
    public void RenderGUI()
    {
        GUI.skin = guiSkin;
        foreach (cGUIMenu activeMenu in activeMenus.ToArray())
        {
            activeMenu.OnDraw(DoRenderGUIElement);
        }
        // Resets GUI.enabled so a menu that left it false does not disable GUI code drawn later.
        GUI.enabled = true;
    }
    public cGUI.IElement PickElement(Vector2 screenPos)
    {
        // Menus are tried in the order they were activated, and the first one that returns an
        // element wins.
        foreach (cGUIMenu menu in activeMenus)
        {
            cGUI.IElement element = menu.PickElement(screenPos);
            if (null != element)
            {
                return element;
            }
        }
        return null;
    }

    private bool Init(cGUIMenu guiMenu, bool replace)
    {
        if (replace)
        {
            for (int i = activeMenus.Count - 1; 0 <= i; i--)
            {
                // Callbacks are cleared before each menu is dropped, so menus that are no longer
                // shown keep no delegates to components.
                activeMenus[i].ClearAllCallbacks();
                activeMenus[i] = null;
            }
            activeMenus.Clear();
        }
        if (guiMenu != null)
        {                        
            // A menu is added only after Init and Invalidate, so Update and RenderGUI only ever
            // see menus that are ready.
            guiMenu.Init();
            guiMenu.Invalidate(screenRect);
            activeMenus.Add(guiMenu);
            return true;
        }
        return false;
    }
	
    private System.Delegate AssignCallback<T>(CallbackConnection callback)
    {
		if (!callback.IsSet())
			return null;
		// Binds the named instance method on the component; CreateDelegate throws
		// ArgumentException if no method matching T's signature exists.
		return System.Delegate.CreateDelegate(typeof(T), callback.component, callback.method);
	}
	private void InitCallbacks(Menu menu)
	{
        // An unset connection assigns null, so showing a menu again also clears callbacks that
        // were removed from its configuration.
        menu.item.CBLayoutDone = (cGUI.LayoutDone)AssignCallback<cGUI.LayoutDone>(menu.cbLayout);
        menu.item.CBUpdate     = (cGUI.Update)AssignCallback<cGUI.Update>(menu.cbUpdate);
        menu.item.CBDrawAll    = (cGUI.DrawAll)AssignCallback<cGUI.DrawAll>(menu.cbDrawAll);
        menu.item.CBClickAll   = (cGUI.ClickAll)AssignCallback<cGUI.ClickAll>(menu.cbClickAll);
        if (null == elementList)
            return;
        foreach (cGUISystem.Element setElement in elementList)
        {
            // Only element entries for this menu are bound, and draw and click are each assigned
            // only when their connection produced a delegate.
            if (setElement.menu == menu.item)
            {
				System.Delegate drawCallback = AssignCallback<cGUI.Draw>(setElement.cbDraw);
                if (null != drawCallback)
                {
                    menu.item.AssignCallback(setElement.element, (cGUI.Draw)drawCallback);
                }
				System.Delegate clickCallback = AssignCallback<cGUI.Click>(setElement.cbClick);
                if (null != clickCallback)
                {
                    menu.item.AssignCallback(setElement.element, (cGUI.Click)clickCallback);
                }
            }
        }
    }
	/// <summary>
	/// Replaces the entry for the same menu item and removes it if the new entry is null or has
	/// nothing set. A menu with no existing entry is appended, even if nothing in it is set.
	/// </summary>
	internal void SetMenuCallback(Menu menu)
	{
		if (null == menuList)
			menuList = new List<Menu>();
		
		for (int index = 0; index < menuList.Count; index++)
		{
            if (menuList[index].item == menu.item)
            {
				menuList[index] = menu;
				if (null == menuList[index] || !menuList[index].IsSet()) 
				{
					menuList.RemoveAt(index);
					// An empty list becomes null, which the null checks in ShowMenu and
					// InitCallbacks expect.
					if (0 == menuList.Count)
						menuList = null;
				}
	            return;
	        }
		}
		menuList.Add(menu);
	}
	/// <summary>
	/// Works like SetMenuCallback, but an entry is matched on both its menu and its element.
	/// </summary>
	internal void SetElementCallback(Element element)
	{
		if (null == elementList)
			elementList = new List<Element>();
		
		for (int index = 0; index < elementList.Count; index++)
		{
            if (elementList[index].menu == element.menu && elementList[index].element == element.element)
            {
				elementList[index] = element;
				if (null == elementList[index] || !elementList[index].IsSet()) 
				{
					elementList.RemoveAt(index);
					if (0 == elementList.Count)
						elementList = null;
				} 
	            return;
	        }
		}		
		elementList.Add(element);
	}
}
