/*
 * Runs the quests of a session. GameLogic creates it with the QuestList; it hands itself to every
 * QuestActor and drives one QuestInstance per begun quest. Events of the scene go to the active
 * quests; a state whose events are all complete advances, and every state change or finished quest
 * is told to every QuestActor and raises OnQuestUpdate. When a quest ends, the quests of the list
 * whose PREQUEST events name only done quests begin.
 * On entering a state the manager carries out the events that are orders rather than things the
 * player does (unlocking, removing items, dolphins, storm, daily quests, ...) and counts them
 * complete; a MINI_GAME prefab is instantiated and reports MINI_GAME itself when it is done.
 * Daily quests (named by ACTIVATE_DAILY_QUEST) begin again each FINISH_DAY and don't count for
 * IsFinished and GetCompletion; their states are told to the actors only while no other quest runs.
 */
using UnityEngine;
using System.Collections.Generic;
using Game;

namespace Quest
{
	public class QuestManager
	{
		public delegate void QuestStart(string name);
		public delegate void QuestUpdate();

		public event QuestStart OnQuestStart;
		public event QuestUpdate OnQuestUpdate;

		private readonly QuestList questList;
		// quests named by an ACTIVATE_DAILY_QUEST event of the list
		private readonly List<QuestTemplate> dailyTemplates = new List<QuestTemplate>();
		// begun quests, done ones included
		private readonly List<QuestInstance> quests = new List<QuestInstance>();
		private readonly List<QuestInstance> dailyQuests = new List<QuestInstance>();
		// per quest, since its state began: dolphins fed, ocean locations reached
		private readonly Dictionary<QuestInstance, List<DolfinStats>> fedDolfins = new Dictionary<QuestInstance, List<DolfinStats>>();
		private readonly Dictionary<QuestInstance, List<QuestEvent>> reachedLocations = new Dictionary<QuestInstance, List<QuestEvent>>();
		private GameObject autoFocusObject;
		private bool loading;
		// QuestInstance compares names, so a missing reference or target is handed over as this
		// object, which matches no named one
		private readonly Object noObject;

		public QuestManager(QuestList questList)
		{
			this.questList = questList;

			noObject = ScriptableObject.CreateInstance<QuestTemplate>();
			noObject.name = "<none>";

			for (int i = 0; i < questList.NumQuests; i++)
			{
				foreach (QuestState state in questList[i].states)
				{
					foreach (QuestEvent qe in state.complete)
					{
						QuestTemplate daily = qe.reference as QuestTemplate;
						if (qe.type == QuestEvent.Type.ACTIVATE_DAILY_QUEST && null != daily && !dailyTemplates.Contains(daily))
						{
							dailyTemplates.Add(daily);
						}
					}
				}
			}

			foreach (QuestActor actor in FindActors())
			{
				actor.SetQuestManager(this);
			}
		}

		#region Quest lists

		// true once a quest was begun or loaded
		public bool Running
		{
			get { return quests.Count > 0; }
		}

		// every quest of the list, daily ones aside, is done
		public bool IsFinished
		{
			get
			{
				if (!Running)
					return false;

				for (int i = 0; i < questList.NumQuests; i++)
				{
					QuestTemplate template = questList[i];
					if (IsDaily(template))
						continue;

					QuestInstance quest = FindQuest(template.name);
					if (null == quest || !quest.IsDone)
						return false;
				}
				return true;
			}
		}

		public void InitQuestLists(bool newGame)
		{
			quests.Clear();
			dailyQuests.Clear();
			fedDolfins.Clear();
			reachedLocations.Clear();
			autoFocusObject = null;

			Debug.Log(newGame ? "Quests: new game" : "Quests: loading");
		}

		public void BeginQuest(QuestTemplate template)
		{
			BeginQuest(template, false);
		}

		private void BeginQuest(QuestTemplate template, bool daily)
		{
			if (null == template || null != FindQuest(template.name))
				return;

			QuestInstance quest = new QuestInstance(template);
			quests.Add(quest);
			if (daily)
			{
				dailyQuests.Add(quest);
			}

			if (OnQuestStart != null)
			{
				OnQuestStart(template.name);
			}

			EnterState(quest);
			Advance(quest);
		}

		public bool AreDailyQuestsDone()
		{
			foreach (QuestInstance quest in dailyQuests)
			{
				if (!quest.IsDone)
					return false;
			}
			return true;
		}

		// percent of the list's quests done, daily ones aside
		public int GetCompletion()
		{
			int num = 0;
			int done = 0;
			for (int i = 0; i < questList.NumQuests; i++)
			{
				QuestTemplate template = questList[i];
				if (IsDaily(template))
					continue;

				num++;
				QuestInstance quest = FindQuest(template.name);
				if (null != quest && quest.IsDone)
					done++;
			}
			return (num > 0) ? (100 * done / num) : 0;
		}

		public string GetProgressInfo()
		{
			return string.Format("{0}%", GetCompletion());
		}

		#endregion

		#region Events

		public void OnQuestEvent(QuestActor actor, QuestEvent.Type type, Object reference = null, Object target = null)
		{
			if (type == QuestEvent.Type.OCEAN_LOCATION)
			{
				// without a reference the boat asks to feed the map with quest info
				if (null == reference)
					FeedOceanScenery();
				else
					ReachOceanLocation(reference);
				return;
			}

			if (type == QuestEvent.Type.DOLFIN_USE && target is DolfinStats)
			{
				foreach (List<DolfinStats> fed in fedDolfins.Values)
				{
					if (!fed.Contains((DolfinStats)target))
						fed.Add((DolfinStats)target);
				}
			}

			// the event belongs to the states the quests are in now
			QuestInstance[] active = quests.ToArray();
			QuestInstance[] daily = dailyQuests.ToArray();
			int[] states = new int[active.Length];
			for (int i = 0; i < active.Length; i++)
			{
				states[i] = active[i].CurrentState;
			}

			for (int i = 0; i < active.Length; i++)
			{
				QuestInstance quest = active[i];
				if (quest.IsDone || quest.CurrentState != states[i])
					continue;

				// items got otherwise (combined, loaded) count as well
				CountHeldItems(quest);
				Advance(quest);
				if (quest.IsDone || quest.CurrentState != states[i])
					continue;

				if (type == QuestEvent.Type.DOLFINS_FEED && !AreAllDolfinsFed(quest))
					continue;

				HandEvent(quest, type, reference, target);
			}

			// a new day: the daily quests running before begin again
			if (type == QuestEvent.Type.FINISH_DAY)
			{
				foreach (QuestInstance quest in daily)
				{
					quest.Reset();
					EnterState(quest);
					Advance(quest);
				}
			}
		}

		private void HandEvent(QuestInstance quest, QuestEvent.Type type, Object reference, Object target)
		{
			if (quest.IsDone)
				return;

			quest.OnQuestEvent(type, OrNone(reference), OrNone(target));
			Advance(quest);
		}

		// advance while the state's events are all complete
		private void Advance(QuestInstance quest)
		{
			while (!quest.IsDone && quest.CanAdvanceState())
			{
				quest.AdvanceState();
				EnterState(quest);
			}
		}

		private void EnterState(QuestInstance quest)
		{
			if (quest.IsDone)
			{
				EndQuest(quest);
				return;
			}

			Debug.Log("Quest: " + quest.QuestTemplate.name + " State " + quest.CurrentState + "/" + quest.QuestTemplate.NumStates);
			BeginState(quest);

			// before the update, so the continue save written on it holds what the orders did
			CarryOutOrders(quest, false);
			RaiseQuestUpdate();
		}

		// the state's feeding and ocean tracking start empty; every actor is told the state, but a daily
		// quest's only while no other quest runs: the main quest's text is the one that stands
		private void BeginState(QuestInstance quest)
		{
			fedDolfins[quest] = new List<DolfinStats>();
			reachedLocations[quest] = new List<QuestEvent>();
			if (IsDaily(quest.QuestTemplate) && quests.Exists(other => !other.IsDone && !IsDaily(other.QuestTemplate)))
				return;

			foreach (QuestActor actor in FindActors())
			{
				actor.OnQuestStateChange(quest.QuestTemplate, quest.CurrentState);
			}
		}

		private void EndQuest(QuestInstance quest)
		{
			QuestTemplate template = quest.QuestTemplate;
			Debug.Log("Quest: " + template.name + " done");
			fedDolfins.Remove(quest);
			reachedLocations.Remove(quest);

			foreach (QuestActor actor in FindActors())
			{
				actor.OnQuestDone(template);
			}
			RaiseQuestUpdate();

			// states waiting for this quest
			foreach (QuestInstance other in quests.ToArray())
			{
				if (other != quest)
					HandEvent(other, QuestEvent.Type.PREQUEST, template, null);
			}

			// quests of the list waiting for this quest
			for (int i = 0; i < questList.NumQuests; i++)
			{
				QuestTemplate next = questList[i];
				if (null == FindQuest(next.name) && !IsDaily(next) && ArePrequestsDone(next))
				{
					BeginQuest(next, false);
				}
			}
		}

		private void RaiseQuestUpdate()
		{
			if (!loading && OnQuestUpdate != null)
			{
				OnQuestUpdate();
			}
		}

		#endregion

		#region Orders

		private void CarryOutOrders(QuestInstance quest, bool resume)
		{
			int stateIndex = quest.CurrentState;
			foreach (QuestEvent qe in quest.GetActiveState().complete)
			{
				// an order may have led to this quest advancing already
				if (quest.CurrentState != stateIndex)
					return;

				if (CarryOut(qe, resume))
				{
					quest.OnQuestEvent(qe.type, OrNone(qe.reference), OrNone(qe.target));
				}
			}
		}

		// carries out an order, true if it counts complete; a resumed (loaded) state only counts
		// them, their effects are in the save game
		private bool CarryOut(QuestEvent qe, bool resume)
		{
			switch (qe.type)
			{
				case QuestEvent.Type.PREQUEST:
					return IsQuestDone(qe.reference);
				case QuestEvent.Type.AUTO_COMPLETE:
					return true;
				case QuestEvent.Type.UNLOCK_ITEMDONATOR:
					if (!resume)
					{
						foreach (ItemDonator donator in FindInScene<ItemDonator>(qe.reference))
							donator.Lock = false;
					}
					return true;
				case QuestEvent.Type.UNLOCK_LOCATION:
				case QuestEvent.Type.LOCK_LOCATION:
					if (!resume)
					{
						foreach (InteractionArea area in FindInScene<InteractionArea>(qe.reference))
							area.IsLocked = (qe.type == QuestEvent.Type.LOCK_LOCATION);
					}
					return true;
				case QuestEvent.Type.REMOVE_ITEM:
					if (!resume)
						RemovePlayerItem(qe.reference as ItemComponent);
					return true;
				case QuestEvent.Type.DOLFINS_UNLOCK_TRICKS:
				case QuestEvent.Type.DOLFINS_SATURATED:
					if (!resume)
					{
						DolfinInteraction dolfins = (DolfinInteraction)Object.FindObjectOfType(typeof(DolfinInteraction));
						if (null != dolfins && qe.type == QuestEvent.Type.DOLFINS_UNLOCK_TRICKS)
							dolfins.UnlockDolfinTricks();
						else if (null != dolfins)
							dolfins.SaturateDolfins();
					}
					return true;
				case QuestEvent.Type.DOLFINS_OCEAN:
					if (!resume)
					{
						InteractionControl control = (InteractionControl)Object.FindObjectOfType(typeof(InteractionControl));
						if (null != control)
							control.UnlockDolphinsForOcean();
					}
					return true;
				case QuestEvent.Type.SHOW_STORM:
					// not in the save game: a loaded state shows the storm too
					GameLogic gameLogic = (GameLogic)Object.FindObjectOfType(typeof(GameLogic));
					if (null != gameLogic)
						gameLogic.SetStormDay();
					return true;
				case QuestEvent.Type.ACTIVATE_DAILY_QUEST:
					// a loaded daily quest is already there
					BeginQuest(qe.reference as QuestTemplate, true);
					return true;
				case QuestEvent.Type.MINI_GAME:
					// the mini game is not saved, a loaded state starts it again
					StartMiniGame(GetComponentOf<MiniGame>(qe.reference));
					return false;
				case QuestEvent.Type.HAS_ITEM:
					if (qe.target is QuestActor)
					{
						List<QuestActor> givers = FindInScene<QuestActor>(qe.target);
						return resume || (givers.Count > 0 && givers[0].GiveItemToPlayer(qe.reference));
					}
					return PlayerHasItem(qe.reference as ItemComponent);
				case QuestEvent.Type.SEND_TO_NPC:
					if (!resume)
					{
						List<QuestActor> actors = FindInScene<QuestActor>(qe.reference);
						if (actors.Count > 0)
							autoFocusObject = actors[0].gameObject;
					}
					return true;
			}
			return false;
		}

		// the GameObject InteractionControl shall focus, once
		public GameObject PollAutoFocusObject()
		{
			GameObject result = autoFocusObject;
			autoFocusObject = null;
			return result;
		}

		private void StartMiniGame(MiniGame prefab)
		{
			if (null == prefab)
				return;

			// named after its prefab, so the MINI_GAME it reports matches the quest's
			GameObject go = (GameObject)Object.Instantiate(prefab.gameObject);
			go.name = prefab.gameObject.name;
			QuestActor actor = go.GetComponent<QuestActor>();
			if (null != actor)
			{
				actor.SetQuestManager(this);
			}
		}

		private void RemovePlayerItem(ItemComponent item)
		{
			InventoryComponent inventory = InventoryComponent.GetPlayerInventory();
			if (null == inventory || null == item)
				return;

			int index = inventory.FindItem(item);
			if (index == -1)
				return;

			ItemComponent instance = inventory.GetItem(index);
			PlayerInventory playerInventory = inventory.GetComponent<PlayerInventory>();
			if (null != playerInventory)
				playerInventory.RemoveItem(instance);
			else
				inventory.Set(index, null);

			// only instances created from a prefab are destroyed
			if (null != instance.Reference)
			{
				Object.Destroy(instance.gameObject);
			}
		}

		// count the HAS_ITEM events of the state whose item the player holds
		private void CountHeldItems(QuestInstance quest)
		{
			foreach (QuestEvent qe in quest.GetActiveState().complete)
			{
				if (qe.type == QuestEvent.Type.HAS_ITEM && PlayerHasItem(qe.reference as ItemComponent))
				{
					quest.OnQuestEvent(qe.type, qe.reference, OrNone(qe.target));
				}
			}
		}

		private static bool PlayerHasItem(ItemComponent item)
		{
			InventoryComponent inventory = InventoryComponent.GetPlayerInventory();
			return null != item && null != inventory && inventory.HasItem(item);
		}

		#endregion

		#region Dolphins and ocean

		private bool AreAllDolfinsFed(QuestInstance quest)
		{
			List<DolfinStats> fed = fedDolfins[quest];
			foreach (DolfinStats stats in (DolfinStats[])Object.FindObjectsOfType(typeof(DolfinStats)))
			{
				if (!fed.Contains(stats))
					return false;
			}
			return true;
		}

		// the OCEAN_LOCATION events of the active states not reached yet
		private List<QuestEvent> GetOpenOceanEvents()
		{
			List<QuestEvent> result = new List<QuestEvent>();
			foreach (QuestInstance quest in quests)
			{
				if (quest.IsDone)
					continue;

				foreach (QuestEvent qe in quest.GetActiveState().complete)
				{
					if (qe.type == QuestEvent.Type.OCEAN_LOCATION && null != qe.reference && !reachedLocations[quest].Contains(qe))
						result.Add(qe);
				}
			}
			return result;
		}

		public bool HasOceanQuestEvent()
		{
			return GetOpenOceanEvents().Count > 0;
		}

		// the items the open OCEAN_LOCATION events name as target
		public List<ItemComponent> GetCurrentRequiredItems()
		{
			List<ItemComponent> items = new List<ItemComponent>();
			foreach (QuestEvent qe in GetOpenOceanEvents())
			{
				ItemComponent item = qe.target as ItemComponent;
				if (null != item && !items.Contains(item))
					items.Add(item);
			}
			return items;
		}

		// put the locations of the open OCEAN_LOCATION events on the ocean, named after their prefab
		private void FeedOceanScenery()
		{
			OceanScenery scenery = (OceanScenery)Object.FindObjectOfType(typeof(OceanScenery));
			if (null == scenery)
				return;

			foreach (QuestEvent qe in GetOpenOceanEvents())
			{
				OceanLocation prefab = GetComponentOf<OceanLocation>(qe.reference);
				if (null == prefab)
					continue;

				OceanLocation location = (OceanLocation)Object.Instantiate(prefab);
				location.name = prefab.name;
				location.transform.parent = scenery.transform;
				scenery.AddLocation(location);
			}
		}

		// the boat reached a location: it completes the open event naming it, whose required item
		// the boat has checked before leaving
		private void ReachOceanLocation(Object location)
		{
			foreach (QuestInstance quest in quests.ToArray())
			{
				if (quest.IsDone)
					continue;

				foreach (QuestEvent qe in quest.GetActiveState().complete)
				{
					if (qe.type == QuestEvent.Type.OCEAN_LOCATION && !reachedLocations[quest].Contains(qe) &&
						(null == qe.reference || qe.reference.name == location.name))
					{
						reachedLocations[quest].Add(qe);
						HandEvent(quest, qe.type, location, qe.target);
						break;
					}
				}
			}
		}

		#endregion

		#region Save data

		public List<QuestData> CollectQuestData()
		{
			List<QuestData> result = new List<QuestData>(quests.Count);
			foreach (QuestInstance quest in quests)
			{
				QuestData data = new QuestData();
				data.name = quest.QuestTemplate.name;
				data.activeState = quest.CurrentState;
				result.Add(data);
			}
			return result;
		}

		public void OnQuestDataLoaded(IList<QuestData> questData)
		{
			InitQuestLists(false);

			foreach (QuestData data in questData)
			{
				QuestTemplate template = questList.FindByName(data.name);
				if (null == template)
					template = dailyTemplates.Find(daily => daily.name == data.name);
				if (null == template)
				{
					Debug.LogWarning("Quest not found: " + data.name);
					continue;
				}

				QuestInstance quest = new QuestInstance(data, template);
				quests.Add(quest);
				if (IsDaily(template))
					dailyQuests.Add(quest);
			}

			// tell the actors and count the orders of the states the quests are in
			loading = true;
			foreach (QuestInstance quest in quests.ToArray())
			{
				if (quest.IsDone)
					continue;

				BeginState(quest);
				CarryOutOrders(quest, true);
				Advance(quest);
			}
			loading = false;
		}

		#endregion

		#region Helpers

		private QuestInstance FindQuest(string name)
		{
			return quests.Find(quest => quest.QuestTemplate.name == name);
		}

		private bool IsQuestDone(Object template)
		{
			if (null == template)
				return true;

			QuestInstance quest = FindQuest(template.name);
			return null != quest && quest.IsDone;
		}

		private bool IsDaily(QuestTemplate template)
		{
			return dailyTemplates.Exists(daily => daily.name == template.name);
		}

		// a quest begins once all quests its PREQUEST events name are done
		private bool ArePrequestsDone(QuestTemplate template)
		{
			bool hasPrequest = false;
			foreach (QuestState state in template.states)
			{
				foreach (QuestEvent qe in state.complete)
				{
					if (qe.type != QuestEvent.Type.PREQUEST)
						continue;

					hasPrequest = true;
					if (!IsQuestDone(qe.reference))
						return false;
				}
			}
			return hasPrequest;
		}

		private Object OrNone(Object obj)
		{
			return (null != obj) ? obj : noObject;
		}

		private static QuestActor[] FindActors()
		{
			return (QuestActor[])Object.FindObjectsOfType(typeof(QuestActor));
		}

		// the scene's components named like the (prefab) object
		private static List<T> FindInScene<T>(Object named) where T : Component
		{
			List<T> result = new List<T>();
			if (null == named)
				return result;

			foreach (T obj in (T[])Object.FindObjectsOfType(typeof(T)))
			{
				if (obj.name == named.name)
					result.Add(obj);
			}
			return result;
		}

		// the component itself or the one on a GameObject
		private static T GetComponentOf<T>(Object obj) where T : Component
		{
			if (obj is T)
				return (T)obj;

			GameObject go = obj as GameObject;
			return (null != go) ? go.GetComponent<T>() : null;
		}

		#endregion
	}
}
