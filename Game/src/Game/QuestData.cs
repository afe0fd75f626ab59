/*
 * The saved state of one begun quest: the quest's name and the state it is in (its number of
 * states once it is done). QuestInstance's loading constructor reads it.
 */
using System;

namespace Game
{
	[Serializable]
	public class QuestData
	{
		public string name;
		public int activeState;
	}
}
