/*
 * The saved content of one player inventory slot: the name of the item's prefab, empty for an
 * empty slot.
 */
using System;

namespace Game
{
	[Serializable]
	public class ItemData
	{
		public string name;
	}
}
