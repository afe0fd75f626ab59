/*
 * Serialized ScriptableObject list of quest templates, with indexed access and a lookup by exact
 * name that returns null when nothing matches.
 */
using UnityEngine;
using System.Collections.Generic;

public class QuestList : ScriptableObject
{
	public int NumQuests 
	{
		get	{ return questList.Count; }	
	}
	public QuestTemplate	this[int index] {
		get	{ return questList[index]; }
	}
	
	public QuestTemplate	FindByName(string name)
	{
		foreach (var quest in questList) {
			if(quest.name.CompareTo(name) == 0)
				return quest;	
		}
		
		return null;
	}
	
	[SerializeField] private	List<QuestTemplate>	questList;
}
