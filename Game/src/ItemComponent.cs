using UnityEngine;

/// <summary>
/// Represents an item 
/// </summary>
public class ItemComponent : MonoBehaviour 
{
    public Texture Icon;					//!< The icon of this item, to be displayed in the inventory of the player
    public string LocaID;		//!< Text ID for this item. Used for subtitle generation
    public Vector3 WorldOffset = new Vector3(0, 0, 0);
    public Vector3 WorldRotation = new Vector3(0, 0, 0);
    
    public ItemComponent Reference { get; set; }	//!< reference to the prefab of <c>this</c> item.

    /// <summary>
    /// Compares 2 items
    /// </summary>
    /// <returns><c>true</c>, if items are equal (i.e. reference to the same instance), <c>false</c> otherwise.</returns>
    /// <param name="itemA">Item a.</param>
    /// <param name="itemB">Item b.</param>
    public static bool CompareItems(ItemComponent itemA, ItemComponent itemB)
    {
        // same item?
        if (itemA == itemB) return true;
        
        if (null != itemA && null != itemB)
        {
            // if the prefab is set and they are the same reference, then the comparison is true
            if (null != itemA.Reference && itemA.Reference == itemB)
            {
                return true;
            }
            
            // same if the prefab is set and they are the same reference, then the comparison is true
            if (null != itemB.Reference && itemB.Reference == itemA)
            {
                return true;
            }
            
            // the last resort is comparing the item names
            if (itemA.name.CompareTo(itemB.name) == 0) return true;
        }

        return false;
    }

    /// <summary>
    /// Renders a copy of <c>this</c> item onto a dragged copy of the item.
    /// (i.e. you have dragged an item using the mouse)
    /// </summary>
    /// <remarks>
    /// This function gets called by the inventory, because the dragging functionality
    /// is implemented there. 
    /// </remarks>
    /// <param name="mousePosition">current position of the mouse</param>
    /// <param name="size">size of the <c>texture</c> to render</param>
    /// <seealso cref="PlayerInventory"/>
    public void RenderItem(Vector2 mousePosition, Vector2 size)
    {
        Rect PosRect = new Rect();
        PosRect.width = size.x;
        PosRect.height = size.y;
        PosRect.x = mousePosition.x - 0.5f * PosRect.width;
        PosRect.y = mousePosition.y - PosRect.height;

        GUI.DrawTexture(PosRect, Icon, ScaleMode.ScaleToFit);
    }
}
