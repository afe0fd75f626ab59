using UnityEngine;
using System.Collections.Generic;

public class Interaction : GameBehaviour 
{
	protected PlayerInventory playerInventory;
	protected ItemComponent draggedItem = null;

	// list of item instances that are awaited to pass into the current interaction area
	private List<ItemComponent> expectedItems = null;
	private ItemComponent newItem = null;
	private float newItemTime = 0.0f;
	public float NewItemScaleTime = 1.0f;
	private Vector2 selectionPos = Vector2.zero;
	
    #region GameBehaviour

    private void Awake()
    {
	}

	public override void OnSelect(Game.GameData gameData, cGUI.IMenu hud)
	{
		base.OnSelect(gameData, hud);
		draggedItem = null;
		newItem = null;
		newItemTime = 0.0f;

		InventoryComponent invComponent = InventoryComponent.GetPlayerInventory();
		if (invComponent != null)
		{
			playerInventory = invComponent.GetComponent<PlayerInventory>();
			playerInventory.OnRenderItemCallback = RenderItemCallback;
		}

		// send activate event to quest manager
		if (this.QuestActor != null)
		{
			this.QuestActor.OnQuestEvent(QuestEvent.Type.SEND_TO_NPC, this.QuestActor, null);
		}
	}

	public override void OnDeselect(Game.GameData gameData, cGUI.IMenu hud)
	{
        if (playerInventory != null) 
            playerInventory.OnRenderItemCallback = null;

		playerInventory = null;
		base.OnDeselect(gameData, hud);
	}

	protected override void DrawGUI()
	{
		// calculate time left for item scale animation
		if (newItem != null)
		{
			newItemTime -= Time.deltaTime;
			if (newItemTime <= 0.0f)
				newItem = null;
		}
	}
	
	public override void DrawPostGUI()
	{
		if (null == playerInventory)
			return;
   
		// render drag n drop item                       
		if (draggedItem != null)
		{
			GUI.depth--;
   
			Vector2 iconSize = playerInventory.IconSize;
			iconSize *= playerInventory.DragScale;

			// render icon
			draggedItem.RenderItem(selectionPos, iconSize);
			GUI.depth++;
		}
	}

	// allow interaction script to override item rendering / inventory slot
	private bool RenderItemCallback(ItemComponent item, ref Rect rect)
	{
		// don't render dragged items
		if (item == draggedItem)
			return false;
		
		if (item == newItem)
		{
			// play animation for new item
			CalculateNewItemScale(ref rect);
		}

		// no default rendering
		return true;
	}

	// play new item animation
	private void CalculateNewItemScale(ref Rect iconRect)
	{
		// progress of animation, start at 0% (0.0f), end at 100% (1.0f)
		float progress = 1.0f - newItemTime / NewItemScaleTime;
		progress = Mathf.Clamp01(progress);
		
		// calculate new rect size and position
		Vector2 center = iconRect.center;
		Vector2 size = new Vector2(progress * iconRect.width, progress * iconRect.height);

		// write call back
		iconRect.x = center.x - 0.5f * size.x;
		iconRect.y = center.y - 0.5f * size.y;
		iconRect.width = size.x;
		iconRect.height = size.y;
	}

    // handle mouse and touch button input
    public override bool OnTouchEvent(Vector2 pos, bool down)
    {
		// left button down
		selectionPos = pos;
		if (null == draggedItem && down)
   		{
   			// try to pick an item
   			if (playerInventory != null)
   			{
   				draggedItem = playerInventory.PickItem(pos);
				if (draggedItem != null)
				{
					SoundPlayer.Instance.OnSoundEvent(SoundPlayer.Type.PICKUP_ITEM, null);
					return true;
				}
   			}
   		}
		// left button release
		else if (draggedItem != null && !down)
		{
			bool dropped = false;
			// if we're outside of inventory drop the item
			if (!playerInventory.Contains(selectionPos))
			{
				dropped = DropItem(draggedItem, selectionPos);
			}
			else
			{
				// check if item is dropped on another item
				int slot = playerInventory.GetSlotIndex(selectionPos);
				if (slot != -1)
				{
					dropped = DropItemInSlot(draggedItem, slot);
				}
			}

			InvalidateDraggedItem(dropped);
			
			return true;
		}

		return false;
    }

	public override bool OnMoveEvent(Vector2 pos)
	{
		// left button down
		selectionPos = pos;
		if (playerInventory != null)
			playerInventory.HandleDragEvent(selectionPos);
		return false;
	}

	#endregion

	protected virtual bool DropItem(ItemComponent item, Vector2 screenPos)
	{
		// not expect any item
		int awaitIndex = FindExpectedItem(item);
		if (awaitIndex == -1)
		{
			if (QuestActor != null)
			{
				QuestActor.OnItemDenied();
			}
			return false;
		}

		// check if there is a interaction area at the mouse position
		InteractionArea area = GetComponent<InteractionArea>();
		if (area != null)
		{
			Vector3 mousePos = new Vector3(screenPos.x, Screen.height - screenPos.y);
			Ray ray = Camera.main.ScreenPointToRay(mousePos);
			float rayLength;
			if (area.IntersectRay(ray, out rayLength))
			{
				if (RemoveItemFromPlayerInventory(item, true))
				{
					if (awaitIndex != -1)
					{
						expectedItems.RemoveAt(awaitIndex);
					}

					SoundPlayer.Instance.OnSoundEvent(SoundPlayer.Type.DROP_ITEM, null);

					// send quest event
					if (QuestActor != null)
						SendQuestEvent(QuestEvent.Type.GIVE_ITEM, item, this);

					return true;
				}
			}
		}

		return false;
	}

	protected virtual bool DropItemInSlot(ItemComponent item, int slot)
	{
		ItemComponent item2;
		ItemComponent newItem = playerInventory.CombineItem(item, slot, out item2);
		if (newItem != null)
		{
			MarkNewItem(newItem);
			
			SoundPlayer.Instance.OnSoundEvent(SoundPlayer.Type.COMBINE_ITEM, null);

			SendQuestEvent(QuestEvent.Type.COMBINE_ITEM, item, item2);

			return true;
		}
		
		if (playerInventory.DropItemInSlot(item, slot))
		{
			return true;
		}
	    
		return false;
	}

	protected virtual void InvalidateDraggedItem(bool dropped)
	{
		draggedItem = null;
	}

	public bool IsDragging
	{
		get { return draggedItem != null; }
	}

	protected bool RemoveItemFromPlayerInventory(ItemComponent item, bool destroyItemInstance)
	{
		if (playerInventory.RemoveItem(item))
		{
			if (draggedItem == item)
				draggedItem = null;
			if (destroyItemInstance && item.Reference != null)
				Destroy(item.gameObject);
			return true;
		}
		return false;
	}

	// expect a reference item in area
	public void AddExpectedItem(ItemComponent item)
	{
		if (expectedItems == null)
			expectedItems = new List<ItemComponent>();

		if (expectedItems.IndexOf(item) == -1)
			expectedItems.Add(item);
	}

	private int FindExpectedItem(ItemComponent item)
	{
		if (expectedItems != null)
		{
			for (int i=0; i<expectedItems.Count; ++i)
			{
				// expected items are always a template item
				if (expectedItems[i] == item.Reference)
					return i;
			}
		}
		
		return -1;
	}

	public void MarkNewItem(ItemComponent item)
	{
		if (null == newItem)
		{
			newItem = item;
			newItemTime = NewItemScaleTime;
			SoundPlayer.Instance.OnSoundEvent(SoundPlayer.Type.NEW_ITEM, null);
		}
		else
		{
			// there's no time for playing a new item yet
			newItem = null;
			newItemTime = 0.0f;
		}

		if (newItem != null)
		{
			// display new item, invalidate fade out timer
			InventoryComponent invComponent = InventoryComponent.GetPlayerInventory();
			PlayerInventory playerInv = 
				invComponent.GetComponent<PlayerInventory>();
			if (playerInv != null)
			{
				playerInv.Show(newItem);
			}
		}
	}

}
