using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// This class stores all information about the things the player can do.
/// It is a global singleton - so there is only one instance accesible for all modules
/// </summary>
public class ItemManager : MonoBehaviour {
	public List<ItemComponent> gameItems;			//!< a global list of all items that are collected in the game. This is set via the inspector - the list is not created nor maintained through code.
	private static ItemManager instance;	//!< the stored singleton instance of <c>this</c> class.
	
	// @cond HIDDEN_SYMBOLS
	public ItemManager() { }
	// @endcond

	/// <summary>
	/// Gets the singleton instance of the ItemManager.
	/// </summary>
	/// <remarks>
	/// @attention Always use this getter, never use the member variable directly.
	/// </remarks>
	/// <value>The singleton instance</value>
	public static ItemManager Instance 
	{
		get
		{
			if (null == instance)
			{
				// trying to find existing instance
				instance = (ItemManager)FindObjectOfType(typeof(ItemManager));
			}
			
			return instance;
		}
	}
	
	/// <summary>
	/// Creates a new instance of an item - cloning the item from its prefab.
	/// </summary>
	/// <returns>the created item</returns>
	/// <param name="itemObject">reference to the item</param>
	/// <seealso cref="CreateIngameItem(string)"/>
	public ItemComponent CreateIngameItem(Object itemObject)
	{
		ItemComponent found = FindItem(itemObject);
		return (found != null) ? CreateInstance(found) : null;
	}
	
	/// <summary>
	/// Creates a new instance of an item - cloning the item from its prefab.
	/// </summary>
	/// <returns>the created item</returns>
	/// <param name="itemName">Name of the item.</param>
	/// <seealso cref="CreateIngameItem(Object)"/>
	public ItemComponent CreateIngameItem(string itemName)
	{
		ItemComponent found = FindItem(itemName);
		return (found != null) ? CreateInstance(found) : null;
	}
	
	/// <summary>
	/// Clone the specified prefab.
	/// </summary>
	/// <remarks>
	/// Performs instantiation, setting to inactive, and 
	/// loggin the system resp. console.
	/// </remarks>
	/// <returns>the created game object</returns>
	/// <param name="prefab">the source prefab</param>
	private ItemComponent CreateInstance(ItemComponent prefab)
	{
		ItemComponent instance = (ItemComponent)Instantiate(prefab);
		if (null != instance)
		{
			instance.Reference = prefab;
			instance.gameObject.SetActive(false);	// item's scripts should not be executed, until it is in the game world again
			Debug.Log("Created instance: " + instance);
		}
		else
		{
			Debug.LogWarning("Failed to create instance: " + prefab);
		}
		
		return instance;
	}
	
	/// <summary>
	/// Finds game item by name.
	/// </summary>
	/// <remarks>
	/// If <c>obj</c> is both a game item and refers to an in-game item, then 
	/// the 2nd interpretation will be overwritten - resulting in the 1st interpretation.
	/// </remarks>
	/// <returns>the requested object or <c>null</c></returns>
	/// <param name="obj">the item to find</param>
	/// <seealso cref="FindItem(string)"/>
	private ItemComponent FindItem(Object obj)
	{
		ItemComponent item = obj as ItemComponent;
		if (null != item)
		{
			foreach (var gamePrefab in gameItems)
			{
				// is it a reference to the prefab?
				if (item == gamePrefab || item.Reference == gamePrefab)
				{
					return gamePrefab;					
				}
			}
		}
		
		Debug.LogWarning("Game item not found: " + obj);
		return null;
	}

	/// <summary>
	/// Finds game item by name.
	/// </summary>
	/// <returns>the requested object or <c>null</c></returns>
	/// <param name="name">name of the item</param>
	/// <seealso cref="FindItem(Object)"/>
	private ItemComponent FindItem(string name)
	{
		// iterate to find the object
		foreach (var gamePrefab in gameItems)
		{
			if (gamePrefab.name.CompareTo(name) == 0)
			{
				return gamePrefab;
			}
		}

		Debug.LogWarning("Game item by name not found: " + name);
		return null;
	}
}
