using UnityEngine;

[System.Serializable]
public class ItemDonation
{
	public Texture2D icon;
	public ItemComponent hasItem;
	public ItemComponent giveItem;
}

public class ItemDonator : GameBehaviour 
{
	public ItemDonation item;

	public bool respawnOnNextDay = false;

	private cGUI.IElement btnDonate;
	private ItemCombination itemCombination;
	private InventoryComponent playerInventory;
	private bool itemTaken;
	private bool buttonActive;
	private bool isLocked;

	#region accessors

	public bool Lock
	{
		get { return isLocked; }
		set { ChangeLock(value); }
	}

	#endregion

	#region GameBehaviour functions

	private void Awake()
	{
		itemTaken = false;
		isLocked = true;
		itemCombination = (ItemCombination)FindObjectOfType(typeof(ItemCombination));
    }

	private void ChangeLock(bool locked)
	{
		if (isLocked == locked)
			return;

		isLocked = locked;
		if (!isLocked && btnDonate != null)
		{
			if (itemTaken || !CanTakeItem(item))
			{
				btnDonate.State = cGUI.State.Disabled;
			}
			else
			{
				btnDonate.State = cGUI.State.Normal;
				buttonActive = true;
			}
		}
	}

	public override void OnNewGame()
	{
		itemTaken = false;
		isLocked = true;
		base.OnNewGame();
	}

	public override void OnSelect(Game.GameData gameData, cGUI.IMenu hud)
	{
		base.OnSelect(gameData, hud);
		playerInventory = InventoryComponent.GetPlayerInventory();
		btnDonate = hud["Donate"];
		buttonActive = false;
		
		if (isLocked)
		{
			btnDonate.State = cGUI.State.Hidden;
		}
		else if (itemTaken || !CanTakeItem(item))
		{
			btnDonate.State = cGUI.State.Disabled;
		}
		else
		{
			btnDonate.State = cGUI.State.Normal;
			buttonActive = true;
		}
	}

	public override void OnDeselect(Game.GameData gameData, cGUI.IMenu hud)
	{
		btnDonate.State = cGUI.State.Hidden;
		buttonActive = false;
		btnDonate = null;
		base.OnDeselect(gameData, hud);
	}
   	
	public override void OnGUIElementDraw(cGUI.IElement element)
	{
		base.OnGUIElementDraw(element);
		if (btnDonate != element)
			return;

		if (null == playerInventory)
			return;

		if (isLocked)
			return;

		if (itemTaken)
			return;

		// draw a button with explicit icon
		Texture icon = item.icon != null ? item.icon : item.giveItem.Icon;
		DrawCustomButton(element, icon);
	}
    
	public override bool OnContextButtonClick(cGUI.IElement element)
	{
		if (btnDonate != element)
			return false;

		GiveItem();

		element.State = cGUI.State.Disabled;
		buttonActive = false;
		
		SoundPlayer.ButtonClick();
		return true;
	}
	#endregion

	#region ItemDonation

	// give take item for give item to player
	private void GiveItem()
	{
		ItemDonation item = this.item;
		ItemComponent newItem = null;
		if (null == item.hasItem)
		{
			// simply add give item if we don't need an existing item
			int slot = playerInventory.FindItem(null);
			if (slot != -1)
			{
				// create new fresh item
				newItem = ItemManager.Instance.CreateIngameItem(item.giveItem);
				if (newItem != null)
				{
					playerInventory.Set(slot, newItem);

					if (respawnOnNextDay)
					{
						itemTaken = true;
					}

					// send quest event
					SendQuestEvent(QuestEvent.Type.HAS_ITEM, newItem, null);
				}
			}
		}
		else
		{
			// otherwise exchange items within inventory
			PlayerInventory playerInv = 
				playerInventory.GetComponent<PlayerInventory>();
			if (playerInv != null)
			{
				newItem = playerInv.ExchangeItem(item.hasItem, item.giveItem);
				if (newItem != null)
				{
					if (respawnOnNextDay)
					{
						itemTaken = true;
					}

					// send quest event
					SendQuestEvent(QuestEvent.Type.HAS_ITEM, item.giveItem, null);
				}
			}
		}

		// add icon rendering animations in new item are created
		if (newItem != null)
		{
			Interaction interaction = GetComponent<Interaction>();
			if (interaction != null)
			{
				interaction.MarkNewItem(newItem);
			}
		}
	}

	// can the player take the item?
	// does the player own the required item(without  the item?
	private bool CanTakeItem(ItemDonation item)
	{
		// already has item
		if (HasPlayerItem(item.giveItem))
			return false;
		// exchange existing item -> does player own item to exchange?
		if (item.hasItem != null && playerInventory.FindItem(item.hasItem) == -1)
			return false;
		// new item -> do we have a free slot?
		if (null == item.hasItem && playerInventory.FindItem(null) == -1)
			return false;

		// Check if the inventory is already involved in an item combination
		// This prevents item duplication in the inventory (and by quest manager events)
		// which can occur due to ability to drop items from fast clicking
		if (itemCombination != null && itemCombination.IsInvolved(item.giveItem, playerInventory))
			return false;
		return true;
	}

	private bool HasPlayerItem(ItemComponent item)
	{
		return playerInventory.HasItem(item);
	}
	#endregion

	#region Load/ Save
	public override void OnChangeDay()
	{
		if (respawnOnNextDay && itemTaken)
		{
			itemTaken = false;
		}
	}

	public override void OnGameLoaded(Game.GameData gameData)
	{
		base.OnGameLoaded(gameData);
		int value;
		if (gameData.GetCustomData(GetCustomName("locked"), out value))
		{
			isLocked = value ==1 ? true : false;
		}
	}

	public override void OnGameSave(Game.GameData gameData)
	{
		base.OnGameSave(gameData);
		gameData.SetCustomData(GetCustomName("locked"), isLocked ? 1 : 0);
	}
	#endregion
	
	#region Quest Manager

	public void SetEnabled(bool enable)
	{
		// activate only if unlocked
		if (isLocked)
			return;

		// on state change, activate/ deactivate button
		if (buttonActive)
		{
			btnDonate.State = enable ? cGUI.State.Normal : cGUI.State.Disabled;
		}
	}

	#endregion

}
