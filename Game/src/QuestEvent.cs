using System;

using UnityEngine;

// quest events that are handled by the quest manager
[System.Serializable]
public class QuestEvent
{
	// expected event types, sync with QuestManager!
	public enum Type
	{
		PREQUEST = 0,
		HAS_ITEM,
		GIVE_ITEM,
		NPC_DIALOG,
		FINISH_DAY,	// Dolfin finish: 0..1 reference= dolfin, target = task = message or trick or 'finish dolfin status'
		NPC_VISIT,
		COMBINE_ITEM,
		OCEAN_LOCATION,
		AUTO_COMPLETE,
		UNLOCK_ITEMDONATOR, // event Unlock some item donation
		DOLFIN_USE, // Dolfin: Everytime when dolfin do a daily task, regardless it is success or not.
		DOLFIN_TRICK, // Dolfin: to make dolfin show some trick
		ACTIVATE_DAILY_QUEST,
		DOLFIN_STATS_BAD,
		DOLFIN_STATS_GOOD,
		SEND_TO_NPC,
		UNLOCK_LOCATION,
		REMOVE_ITEM,
		DOLFINS_FEED, // checks if all Dolfins have been fed at least 1x
		MINI_GAME,
		DOLFINS_OCEAN, // Mission for Ben: make all Dolfins go to OCEAN
		DOLFINS_UNLOCK_TRICKS,
		LOCK_LOCATION,
		DOLFINS_SATURATED,
		SHOW_STORM
	}
	
	public Type			type;		// event type code
	public UnityEngine.Object		reference;	// reference/ initiator, e.g. item or npc, (Unity3d) component type
	public UnityEngine.Object		target;	// target of action, may be null, (Unity3d) component type
}
