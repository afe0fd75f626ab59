using UnityEngine;

[RequireComponent(typeof(InventoryComponent))]		// each player has own inventory
public class PlayerInventory : MonoBehaviour
{
	private const float SCROLL_INTERVAL = 1.5f;

	private InventoryComponent inventoryCmp;			// reference to the inventory
	private Rect[] slotRect;							// position and dimensions of the quick slots on the screen
	private Rect inventoryRect;							// position and dimensions of the inventory box
	private Vector2 itemSize = Vector2.zero;			// size of the item icons inside the quick slots
	private ItemCombination itemCombination;			// item combinations

	public Vector2 IconBorder = new Vector2(8, 8);
	public float DragScale = 1.25f;

    public delegate bool RenderItemCallback(ItemComponent item, ref Rect rect);
    /// <summary>
    /// Use this function to post-render inventory items. The callback must not draw any GUI
    /// frame because it might be called multiple times in a single update.
    /// </summary>
    public RenderItemCallback OnRenderItemCallback;

	private cGUI.IElement btnPrev;
    private cGUI.IElement btnNext;
    private int firstSlot;
    private float scrollTime;
    private int scrollDir;

	public Vector2 IconSize	  	// read accessor for item size
	{
		get 
		{
			return itemSize;
		}
	}

    public bool Visible { get; set; }
	public int NumSlots
	{
		get
		{
			return slotRect.Length;
		}
	}
	
	// Use this for initialization
	void Awake ()
	{
		InitSlotContent();
        itemCombination = GetComponent<ItemCombination>(); 
        Visible = true;
        firstSlot = 0;
	}

    public void InitGUI(cGUI.IMenu menu)
    {
        btnPrev = menu["Inventory.InvLeft"];
        btnNext = menu["Inventory.InvRight"];
    }

    public void OnInitGame()
    {
        firstSlot = 0;
        CheckInventoryBounds();
    }

    public void DrawGUI(bool disableUI)
    {
        if (null == inventoryCmp || !Visible)
        {
            return;
        }

        if (!disableUI)
        {
            if (scrollDir != 0)
            {
                scrollTime -= Time.deltaTime;
                if (scrollTime <= 0)
                {
                    scrollTime += SCROLL_INTERVAL;
                    firstSlot += scrollDir;
                }
            }

            CheckInventoryBounds();
        }
        else
        {
            btnPrev.State = cGUI.State.Disabled;
            btnNext.State = cGUI.State.Disabled;
        }

        RenderPlayerInventory(disableUI);
    }

    private void CheckInventoryBounds()
    {
        int maxFirstSlot = Mathf.Max(0, inventoryCmp.NumItems - inventoryCmp.NumVisibleSlots);
        firstSlot = Mathf.Clamp(firstSlot, 0, maxFirstSlot);
        btnPrev.State = firstSlot > 0 ? cGUI.State.Inactive : cGUI.State.Disabled;
        btnNext.State = firstSlot < maxFirstSlot ? cGUI.State.Inactive : cGUI.State.Disabled;
    }

	/// <summary>
	/// Renders the player inventory.
	/// </summary>
	protected void RenderPlayerInventory(bool disableUI)
	{
        GUI.enabled = !disableUI;
        Color oldColor = GUI.color;
        GUI.color = disableUI ? new Color(1, 1, 1, 0.5f) : Color.white;

		Rect r = new Rect();
		for (int i = 0; i < inventoryCmp.NumVisibleSlots; i++)
		{
			ItemComponent item = inventoryCmp.GetItem(firstSlot + i);
			if ( null == item)
			{
				continue;				// skip invalid slots
			}

			// rendering is all done via OnGUI		
			r.x = slotRect[i].x + IconBorder.x;
			r.y = slotRect[i].y + IconBorder.y;
			r.width = itemSize.x;
			r.height = itemSize.y;
			if (OnRenderItemCallback != null && !OnRenderItemCallback(item, ref r))
			{
				continue;
			}

			GUI.DrawTexture(r, item.Icon);
		}

        GUI.color = oldColor;
	}

	/// <summary>
	/// set the position and dimensions for a particular slot index
	/// </summary>
	/// <param name="index"></param>
	/// <param name="rect"></param>
	public void SetSlot(int index, Rect rect)
	{
		if (0 == index) // first item is beeing set - set the dimensions of the items
		{
			// calculate requested size - small area inside the slot
			itemSize.x = rect.width - (2 * IconBorder.x);
			itemSize.y = rect.height - (2 * IconBorder.y);
		}

		slotRect[index] = rect;
	}

	/// <summary>
	/// Sets the dimensions of the entire inventory - used to check against events inside
	/// or outside the inventory.
	/// </summary>
	/// <param name="rect"></param>
	public void SetInventoryRect(Rect rect)
	{
		inventoryRect = rect;
        GameBehaviour.InventoryRect = inventoryRect;
	}

	/// <summary>
	/// initializes the array that store the dimensions and positions of the quick slots 
	/// for the inventory content
	/// </summary>
	private void InitSlotContent()
	{
		inventoryCmp = GetComponent<InventoryComponent>();
		slotRect = new Rect[inventoryCmp.NumVisibleSlots];
	}

	public ItemComponent PickItem(Vector2 pos)
	{
		int slotIndex = GetSlotIndex(pos);
		return (slotIndex >= 0 && slotIndex < inventoryCmp.NumVisibleSlots) ? 
			inventoryCmp.GetItem(firstSlot + slotIndex) : null;
	}

	public ItemComponent PickItem(Vector2 pos, out int slotIndex)
	{
		slotIndex = GetSlotIndex(pos);
		return (slotIndex >= 0 && slotIndex < inventoryCmp.NumVisibleSlots) ? 
			inventoryCmp.GetItem(firstSlot + slotIndex) : null;
	}
	
	public int GetSlotIndex(Vector2 pos)
	{
		for (int i = 0; i < slotRect.Length; ++i)
		{
			if (slotRect[i].Contains(pos))
			{
				return i;
			}
		}
		
		return -1;
	}
	
	public bool Contains(Vector2 pos)
	{
		return inventoryRect.Contains(pos);
	}

	public bool DropItemInSlot(ItemComponent item, int slot)
	{
		if (-1 == slot)
		{
			// find an empty slot or an exactly matching item to combine
			for (int i = 0; i < inventoryCmp.NumItems; ++i)
			{
				ItemComponent itemInSlot = inventoryCmp.GetItem(i);
                if (null == itemInSlot || ItemComponent.CompareItems(itemInSlot, item))
				{
					slot = i;
					break;
				}
			}
            // append a new slot
            if (-1 == slot)
            {
                slot = inventoryCmp.NumItems;
            }
		}
        else
        {
            slot += firstSlot;
        }
		
		if (slot != -1 && null == inventoryCmp.GetItem(slot))
		{
			// remove the item from the inventory if it is already added
			int idx = inventoryCmp.FindItem(item);
			if (idx != -1 && idx != slot)
			{
				inventoryCmp.Set(idx, null);
			}
			
			inventoryCmp.Set(slot, item);
            CheckInventoryBounds();
			return true;
		}

		return false;
	}
	
	public bool RemoveItem(ItemComponent item)
	{
		int idx = inventoryCmp.FindItem(item);
		if (idx != -1)
		{
			inventoryCmp.Set(idx, null);
            CheckInventoryBounds();
			return true;
		}
		
		return false;
	}
	
    public ItemComponent CombineItem(ItemComponent item, int slot, out ItemComponent other)
    {
        if (itemCombination != null)
        {
            slot += firstSlot;
        
            other = inventoryCmp.GetItem(slot);
            if (other != null)
            {
                ItemComponent combi = itemCombination.OnItemsCombine(item, other);
                if (combi != null)
                {
                    DestroyItem(other);
                    DestroyItem(item);
                    combi = ItemManager.Instance.CreateIngameItem(combi);
                    inventoryCmp.Set(slot, combi);
                    CheckInventoryBounds();
                    return combi;
                }
            }
        }

        other = null;
        return null;
    }
	
	private bool DestroyItem(ItemComponent item)
	{
		if (!RemoveItem(item))
		{
			return false;
		}
		
		// only instances created from a prefab are destroyed
		if (null != item.Reference)
		{
			Destroy(item.gameObject);
		}
		
		return true;
	}
	
	public ItemComponent ExchangeItem(ItemComponent oldItem, ItemComponent newItem)
	{
		// find references in the current slots and remove the old items
		int itemIdx = inventoryCmp.FindItem(oldItem);
		if ( -1 == itemIdx)
		{
			return null;
		}
		
		ItemComponent itemInSlot = inventoryCmp.GetItem(itemIdx);
		if (null == itemInSlot)
		{
			return null;
		}
		
		if (!DestroyItem(itemInSlot))
		{
			return null;
		}
		
		// arrange the new item - if it is not given as prefab,
		// clone the item and make it part of the scene
		ItemComponent prefab = newItem.Reference;
		if (null == prefab)
		{
			prefab = ItemManager.Instance.CreateIngameItem(newItem);
		}
		
		// DropItemInSlot counts slots from the visible window and reads -1 as "find a slot",
		// so an item one slot before the window is put back in its own slot here
		int slot = itemIdx - firstSlot;
		if (-1 == slot)
		{
			inventoryCmp.Set(itemIdx, prefab);
			CheckInventoryBounds();
		}
		else if (!DropItemInSlot(prefab, slot))
		{
			Destroy(prefab.gameObject);
			return null;
		}

		return prefab;
	}

	// see IInventory.GetSlotRect
	public bool GetSlotRect(int index, out Rect rect)
	{
        index -= firstSlot;
		if (index >= 0 && index < inventoryCmp.NumVisibleSlots)
		{
			rect = slotRect[index];
			return true;
		}

		rect = new Rect();
		return false;
	}

    private bool OnPrevSlotClicked(cGUI.IElement element)
    {
        --firstSlot;
        scrollDir = 0;
        scrollTime = 0;
        return true;
    }

    private bool OnNextSlotClicked(cGUI.IElement element)
    {
        ++firstSlot;
        scrollDir = 0;
        scrollTime = 0;
        return true;
    }

    public void Show(ItemComponent item)
    {
        if (null == item)
        {
            return;
        }

        int idx = inventoryCmp.FindItem(item);
        idx -= firstSlot;
        if (idx >= 0 && idx < inventoryCmp.NumVisibleSlots)
        {
            return;
        }

        if (idx < 0)
        {
            firstSlot += idx;
        }
        else
        {
            firstSlot += idx - inventoryCmp.NumVisibleSlots + 1;
        }

        CheckInventoryBounds();
    }

    public void HandleDragEvent(Vector2 pos)
    {
        if (cGUI.State.Inactive == btnPrev.State && btnPrev.Rect.Contains(pos))
        {
            scrollDir = -1;
        }
        else if (cGUI.State.Inactive == btnNext.State && btnNext.Rect.Contains(pos))
        {
            scrollDir = 1;
        }
        else
        {
            scrollDir = 0;
            scrollTime = 0;
        }
    }
}
