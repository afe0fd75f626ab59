/*
 * Holds items in index-stable slots where null marks an empty slot, and reparents each stored item
 * under this object. Saves are written by GetItemData as one ItemData per slot, using the item
 * Reference's name. Loads go through OnItemDataLoaded, which recreates instances through
 * ItemManager at the same indices. The player's inventory is found by the "Player" tag and cached
 * in a static field.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Game;

[RequireComponent(typeof(Transform))]
public class InventoryComponent : MonoBehaviour
{
	private List<ItemComponent> items;
	public int NumVisibleSlots = 4;
	
	public int NumItems
	{
		get { return items.Count; }
	}
	
#region MonoBehaviour Overrides
	void Awake()
	{
		// OnItemDataLoaded may already have built the list before Awake runs.
		if (items == null)
		{
			items = new List<ItemComponent>();
		}
	}
#endregion
	
#region Public methods
	/// <summary>
	/// Pads with nulls up to index. Example: Set(5, x) on a 2-item list grows it to 6. Clearing a
	/// slot trims trailing nulls, so [a,null,b] after Set(2,null) becomes [a].
	/// </summary>
	public void Set(int index, ItemComponent item)
	{
		while(index >= items.Count)
		{
			items.Add(null);
		}

		items[index] = item;

		if(items[index] != null)
		{
			items[index].transform.position = Vector3.zero;
			items[index].transform.rotation = Quaternion.identity;
			items[index].transform.parent = transform;
		}
		else
		{
			//Shrink if item is nulled
			while(items.Count > 0 && items[items.Count-1] == null)
			{
				items.RemoveAt(items.Count-1);
			}
		}
	}
	
	public ItemComponent GetItem(int index)
	{
		return (index >= 0 && index < items.Count) ? items[index] : null;
	}

	/// <summary>
	/// Finds the index of item in the inventory, only if has the same reference
	/// </summary>
	/// <returns>The item's index if available in inventory, -1 otherwise.</returns>
	/// <param name="item">Item.</param>
	public int FindItem(ItemComponent item)
	{
		// Returns the first matching slot. A null item that matches no slot gets items.Count, the
		// first slot past the end, so HasItem(null) is always true.
		for(int i=0; i<items.Count; ++i)
		{
			if(ItemComponent.CompareItems(items[i], item))
			{
				return i;
			}
		}

		if(null == item)
		{
			return items.Count;
		}

		return -1;
	}

	public bool HasItem(ItemComponent item)
	{
		return FindItem(item) != -1;
	}

	public static InventoryComponent GetPlayerInventory()
	{
		if(null == playerInventory)
		{
			GameObject go = GameObject.FindGameObjectWithTag("Player");
			if(go != null)
			{
				playerInventory = go.GetComponent<InventoryComponent>();
			}
		}
		return playerInventory;
	}

	public void OnItemDataLoaded(System.Collections.Generic.IList<Game.ItemData> itemData)
	{
		//Clear out an existing inventory
		if(null != items)
		{
			DestroyContent();
			items = null;
		}

		// Slot count equals the saved count. Names that are empty or that ItemManager cannot
		// create stay null, keeping every other item at its saved index.
		items = new List<ItemComponent>(itemData.Count);

		// prefill inventory with null objects up to the saved inventory size
		for(int i = 0; i < itemData.Count; ++i)
		{
			items.Add(null);
		}

		for(int i = 0; i < itemData.Count; ++i)
		{
			Game.ItemData id = itemData[i];
			if(id.name != null && id.name.Length > 0)
			{
				ItemComponent ic = ItemManager.Instance.CreateIngameItem(id.name);
				if(ic != null)
				{
					ic.transform.position = Vector3.zero;
					ic.transform.rotation = Quaternion.identity;
					ic.transform.parent = transform;

					items[i] = ic;
				}
			}
		}
	}
	
	public void ClearContent()
	{
		if(null != items)
		{
			DestroyContent();
		}
	}
	
	/// <summary>
	/// Destroys the item GameObjects and then empties the list, so NumItems becomes 0.
	/// </summary>
	private void DestroyContent()
	{
		for(int i=0; i<items.Count; ++i)
		{
			if(items[i] != null)
			{
				Destroy(items[i].gameObject);
			}
		}
		
		items.Clear();
	}
	
	public List<ItemData> GetItemData()
	{
		List<ItemData> result = new List<ItemData>(items.Count);
		
		if( items != null )
		{
			for (int i = 0; i < items.Count; i++)
			{
				Game.ItemData id = new Game.ItemData();

				// Empty slots and items without a Reference save an ItemData with no name, which
				// keeps slot positions when loaded.
				if(items[i] != null && items[i].Reference != null)
				{
					id.name = items[i].Reference.name;
				}
				result.Add(id);
			}
		}
		return result;
	}

#endregion

	private static InventoryComponent playerInventory = null;
}
