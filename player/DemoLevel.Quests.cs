// The demo level's quest chain (see DemoLevel.cs).
/*
 * Five quests, each begun once the one before is done (PREQUEST), and a daily quest. The fisherman's
 * dialog text for a state is Mission.<quest><actor>_State<n> (loca tables). States and what ends them:
 *   Q1 S1 (whistle from home, Fisher and Home unlocked)  talk to the fisher, Next
 *      S2 (bucket given, fish donator unlocked)  take the fish (Donate button)
 *      S3 (pool unlocked)  feed both dolphins
 *      S4  leave the pool (visit)
 *   Q2 S1 (hook from the fisher, line from home)  combine hook and line in the inventory
 *      S2  give the rod to the fisher
 *      S3  talk to the fisher, Next
 *   Q3 S1 (dolphins saturated, tricks unlocked)  both dolphins show the first trick
 *      S2  talk to the fisher, Next
 *   Q4 S1 (boat and home's fuel donator unlocked, map, fuel and medicine given: five items, the inventory
 *         scrolls; dolphins may come to the ocean)  reach the ocean location
 *      S2 (boat locked, map removed)  leave the boat (visit); the town is hidden while the boat is out,
 *         and hidden actors miss quest changes, so the fisher's dialog waits for the next state
 *      S3  talk to the fisher, Next
 *      S4 (puzzle started)  solve the puzzle
 *   Q5 S1 (sent home, storm day)  finish the day
 *      S2 (medicine given unless held, daily quest "feed the dolphins" activated)  finish the day
 *      S3  visit the fisher
 * Once Q5 is done every quest of the list is, and the outro runs.
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public partial class DemoLevel
{
	void BuildQuests()
	{
		InteractionArea fisherArea = Npc.GetComponent<InteractionArea>();
		QuestActor fisher = Npc.GetComponent<QuestActor>();
		Dialog talk = Npc.GetComponent<Dialog>();
		QuestActor home = Home.GetComponent<QuestActor>();
		QuestActor pool = Pool.GetComponent<QuestActor>();

		QuestTemplate daily = Quest("Daily", "Daily",
			State(Event(QuestEvent.Type.DOLFINS_FEED)));

		QuestTemplate q1 = Quest("Q1", "Q1",
			State(Event(QuestEvent.Type.HAS_ITEM, ItemRef("whistle"), home),
				Event(QuestEvent.Type.UNLOCK_LOCATION, fisherArea),
				Event(QuestEvent.Type.UNLOCK_LOCATION, Home.GetComponent<InteractionArea>()),
				Event(QuestEvent.Type.NPC_DIALOG, talk)),
			State(Event(QuestEvent.Type.HAS_ITEM, ItemRef("bucket"), fisher),
				Event(QuestEvent.Type.UNLOCK_ITEMDONATOR, Npc.GetComponent<ItemDonator>()),
				Event(QuestEvent.Type.HAS_ITEM, ItemRef("fish"))),
			State(Event(QuestEvent.Type.UNLOCK_LOCATION, Pool.GetComponent<InteractionArea>()),
				Event(QuestEvent.Type.DOLFINS_FEED)),
			State(Event(QuestEvent.Type.NPC_VISIT, pool)));

		QuestTemplate q2 = Quest("Q2", "Q2",
			State(Event(QuestEvent.Type.PREQUEST, q1),
				Event(QuestEvent.Type.HAS_ITEM, ItemRef("hook"), fisher),
				Event(QuestEvent.Type.HAS_ITEM, ItemRef("line"), home),
				Event(QuestEvent.Type.COMBINE_ITEM, ItemRef("hook"), ItemRef("line"))),
			State(Event(QuestEvent.Type.GIVE_ITEM, ItemRef("rod"), Npc.GetComponent<Interaction>())),
			State(Event(QuestEvent.Type.NPC_DIALOG, talk)));

		QuestTemplate q3 = Quest("Q3", "Q3",
			State(Event(QuestEvent.Type.PREQUEST, q2),
				Event(QuestEvent.Type.DOLFINS_SATURATED),
				Event(QuestEvent.Type.DOLFINS_UNLOCK_TRICKS),
				Event(QuestEvent.Type.DOLFIN_TRICK, Pool.GetComponent<DolfinTricks>().GetTrickAnim(0))),
			State(Event(QuestEvent.Type.NPC_DIALOG, talk)));

		InteractionArea boat = Boat.GetComponent<InteractionArea>();
		QuestTemplate q4 = Quest("Q4", "Q4",
			State(Event(QuestEvent.Type.PREQUEST, q3),
				Event(QuestEvent.Type.UNLOCK_LOCATION, boat),
				Event(QuestEvent.Type.UNLOCK_ITEMDONATOR, Home.GetComponent<ItemDonator>()),
				Event(QuestEvent.Type.HAS_ITEM, ItemRef("map"), fisher),
				Event(QuestEvent.Type.HAS_ITEM, ItemRef("fuel"), fisher),
				Event(QuestEvent.Type.HAS_ITEM, ItemRef("medicine"), fisher),
				Event(QuestEvent.Type.DOLFINS_OCEAN),
				Event(QuestEvent.Type.OCEAN_LOCATION, OceanLocationPrefab, ItemRef("whistle"))),
			State(Event(QuestEvent.Type.LOCK_LOCATION, boat),
				Event(QuestEvent.Type.REMOVE_ITEM, ItemRef("map")),
				Event(QuestEvent.Type.NPC_VISIT, Boat.GetComponent<QuestActor>())),
			State(Event(QuestEvent.Type.NPC_DIALOG, talk)),
			State(Event(QuestEvent.Type.MINI_GAME, PuzzlePrefab)));

		QuestTemplate q5 = Quest("Q5", "Q5",
			State(Event(QuestEvent.Type.PREQUEST, q4),
				Event(QuestEvent.Type.SEND_TO_NPC, home),
				Event(QuestEvent.Type.SHOW_STORM),
				Event(QuestEvent.Type.FINISH_DAY)),
			State(Event(QuestEvent.Type.HAS_ITEM, ItemRef("medicine"), fisher),
				Event(QuestEvent.Type.ACTIVATE_DAILY_QUEST, daily),
				Event(QuestEvent.Type.FINISH_DAY)),
			State(Event(QuestEvent.Type.NPC_VISIT, fisher)));

		Quests = ScriptableObject.CreateInstance<QuestList>();
		Quests.name = "Quests";
		typeof(QuestList).GetField("questList", BindingFlags.Instance | BindingFlags.NonPublic)
			.SetValue(Quests, new List<QuestTemplate> { q1, q2, q3, q4, q5 });
	}

	static QuestTemplate Quest(string name, string locaPrefix, params QuestState[] states)
	{
		QuestTemplate quest = ScriptableObject.CreateInstance<QuestTemplate>();
		quest.name = name;
		quest.LocaPrefix = locaPrefix;
		quest.states = new List<QuestState>(states);
		return quest;
	}

	static QuestState State(params QuestEvent[] events)
	{
		QuestState state = new QuestState();
		state.complete = new List<QuestEvent>(events);
		return state;
	}

	static QuestEvent Event(QuestEvent.Type type, Object reference = null, Object target = null)
	{
		QuestEvent e = new QuestEvent();
		e.type = type;
		e.reference = reference;
		e.target = target;
		return e;
	}
}
