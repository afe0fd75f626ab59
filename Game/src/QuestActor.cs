using UnityEngine;
using System.Collections.Generic;
using Quest;

public class QuestActor : MonoBehaviour 
{
	public string LocaPrefix;
	public int RandomTextCount = 10;
	
	#region Quest Events, Dialogs, and Item Donation
	public void SetQuestManager(Quest.QuestManager questManager)
	{
		this.questManager = questManager;
		dialog = GetComponent<Dialog>();
		interaction = GetComponent<Interaction>();
	}

	public void OnQuestStateChange(QuestTemplate quest, int state)
	{
		// update dialog
		if (dialog != null)
		{
			string locaID = null;
			if (state >= 0 && state < quest.NumStates)
			{
				// allow empty loca string for undefined mission text
				locaID = GenerateQuestLoca(quest.LocaPrefix, state);
			}
			// fallback to random text if no loca exists
			if (locaID == null || !LocaMgr.IsValidKey(locaID))
			{
				locaID = GetRandomTextID();
			}
			dialog.SetLocaID(locaID);
		}

		// handle setup of pending game events 
		if (state >= 0 && state < quest.NumStates)
		{
			QuestState qstate = quest.GetState(state);
			foreach(QuestEvent evt in qstate.complete)
			{
				switch(evt.type)
				{
				case QuestEvent.Type.GIVE_ITEM:
					// register any item instance that is active
					// use case: player has given a wrong (itemA) item, state must hold reference of correct (itemB)
					if (interaction != null && evt.reference is ItemComponent && IsSelf(evt.target))
					{
						interaction.AddExpectedItem(evt.reference as ItemComponent);
					}
					break;
				case QuestEvent.Type.NPC_DIALOG:
					if (dialog != null && IsSelf(evt.reference))
					{
						// follow up dialog has been completed, mission done
						dialog.SetFollowUpDialog();
					}
					break;
				}
			}
		}
	}

	public void OnQuestDone(QuestTemplate quest)
	{
		// random dialog
		if (dialog != null)
		{
			dialog.SetLocaID(GetRandomTextID());
		}
	}

	private bool IsSelf(Object obj)
	{
		if (null == obj)
			return false;
		// cast Object to base class ..
		if (obj is GameBehaviour)
		{
			GameBehaviour gbh = obj as GameBehaviour;
			return 0 == gbh.name.CompareTo(this.name);
		}
		else if (obj is QuestActor)
		{
			QuestActor qactor = obj as QuestActor;
			return 0 == qactor.name.CompareTo(this.name);
		}
		return false;
	}

	// texts / dialog
	private string GenerateQuestLoca(string questPrefix, int state)
	{
		if (questPrefix[0] != '*')
		{
			return string.Format("Mission.{0}{1}_State{2}", questPrefix, LocaPrefix, state+1);
		}
		// dialog starts with a *
		return string.Format("Dialog.{0}_{1}", LocaPrefix, questPrefix.Substring(1));
	}
	private string GetRandomTextID()
	{
		return string.Format("Dialog.{0}_RAND{1}", LocaPrefix, Random.Range(1,RandomTextCount+1));
	}

	// item donation
	public bool GiveItemToPlayer(Object itemObject)
	{
		ItemComponent item = itemObject as ItemComponent;
		if (HasItem(item))
		{
			Debug.LogWarning("GiveItemToPlayer: player already has item " + itemObject);
			// considered success
			return true;
		}

		// simply add give item if we don't need an existing item
		InventoryComponent invComponent = InventoryComponent.GetPlayerInventory();
		if (invComponent != null)
		{
			int slot = invComponent.FindItem(null);
			if (slot != -1)
			{
				ItemComponent newItem = ItemManager.Instance.CreateIngameItem(itemObject);
				invComponent.Set(slot, newItem);
				// inform client behaviour (i.e. if actor has Interaction behaviour attached)
				if (interaction != null)
				{
					interaction.MarkNewItem(newItem);
				}
				
				return true;
			}
		}
		return false;
	}

	// validate item is instantiated in player inventory
	private static bool HasItem(ItemComponent item)
	{
		if (item != null)
		{
			InventoryComponent invComponent = InventoryComponent.GetPlayerInventory();
			if (invComponent != null && invComponent.HasItem(item))
			{
				return true;
			}
		}
		return false;
	}

	public void OnItemDenied()
	{
		if (dialog != null)
		{
			dialog.SetOverrideLocaID(GetItemDeniedText());
		}
	}

	private static string GetItemDeniedText()
	{
		return string.Format("Menu.NPC_INVENTORY_RAND{0}", Random.Range(1,4));
	}
	#endregion

	#region Quest Events
	public void OnQuestEvent(QuestEvent.Type type, Object reference = null, Object target = null)
	{
		// attach unity3d specific data for data handling at templates
		questManager.OnQuestEvent(this, type, reference, target);
	}
	
	public bool HasRequiredItems(InventoryComponent inventory)
	{
		List<ItemComponent> items = questManager.GetCurrentRequiredItems();
		foreach(ItemComponent item in items)
		{
			if (inventory.FindItem(item) == -1)
				return false;
		}
		return true;
	}

	public bool HasOceanQuest()
	{
		return questManager.HasOceanQuestEvent();
	}

	public bool IsDayChangeAllowed()
	{
		return questManager.AreDailyQuestsDone();
	}

	#endregion

	#region member attributes
	private QuestManager questManager;
	// actor behaviours
	private Dialog dialog;
	private Interaction interaction;
	#endregion
}
