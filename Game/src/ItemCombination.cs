/*
 * Maps unordered pairs of item templates to a result item. Lookups compare each item's Reference,
 * so in-game instances match the template entries. IsInvolved tells whether an item can combine
 * with, or come from, something already in an inventory.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class ItemCombo
{
	public ItemComponent itemA;
	public ItemComponent itemB;
	public ItemComponent result;
}

public class ItemCombination : MonoBehaviour
{
	public List<ItemCombo> List;
	
	public ItemComponent OnItemsCombine(ItemComponent itemA, ItemComponent itemB)
	{
		ItemCombo combo = FindItemCombo(itemA, itemB);
		
		return (combo != null) ? combo.result : null;
	}
	
	/// <summary>
	/// Order-insensitive: (A,B) and (B,A) match the same entry, and the first matching entry in
	/// List wins.
	/// </summary>
	private ItemCombo FindItemCombo(ItemComponent itemA, ItemComponent itemB)
	{
		ItemComponent refItemA = itemA.Reference;
		ItemComponent refItemB = itemB.Reference;
		
		foreach(ItemCombo combo in List)
		{
			if( (combo.itemA == refItemA && combo.itemB == refItemB ) ||
				(combo.itemA == refItemB && combo.itemB == refItemA ) )
			{
				return combo;
			}
		}
		
		return null;
	}

	/// <summary>
	/// Checks if an item takes part in any item combination
	/// together with an item already in the inventory.
	/// </summary>
	/// <param name="item">Item.</param>
	/// <param name="inventory">Inventory.</param>
	public bool IsInvolved(ItemComponent item, InventoryComponent inventory)
	{
		// Checks three roles: the item is a result whose ingredient is held, or it is an
		// ingredient whose result is held.
		if(null != List)
		{
			foreach(ItemCombo combo in List)
			{
				if(ItemComponent.CompareItems(combo.result, item))
				{
					if(inventory.HasItem(combo.itemA))
					{
						return true;
					}
					if(inventory.HasItem(combo.itemB))
					{
						return true;
					}
				}

				if(ItemComponent.CompareItems(combo.itemA, item) && inventory.HasItem(combo.result))
				{
					return true;
				}

				if(ItemComponent.CompareItems(combo.itemB, item) && inventory.HasItem(combo.result))
				{
					return true;
				}
			}
		}

		return false;
	}
}
