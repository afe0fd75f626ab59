/*
 * One state of a quest: the quest events that finish it. The state is done once every event of
 * `complete` has happened (or, for orders, has been carried out by the quest manager).
 */
using System.Collections.Generic;

[System.Serializable]
public class QuestState
{
	public List<QuestEvent> complete = new List<QuestEvent>();
}
