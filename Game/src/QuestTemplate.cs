/*
 * A quest as designed: the loca prefix of its dialog texts (a leading '*' names a dialog instead
 * of a mission text, see QuestActor) and its states in order. QuestInstance runs through them.
 */
using UnityEngine;
using System.Collections.Generic;

public class QuestTemplate : ScriptableObject
{
	public string LocaPrefix;
	public List<QuestState> states = new List<QuestState>();

	public int NumStates
	{
		get { return states.Count; }
	}

	public QuestState GetState(int index)
	{
		return states[index];
	}
}
