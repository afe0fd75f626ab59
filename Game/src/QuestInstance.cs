/*
 * Tracks one quest's progress through the ordered states of its template. A per-state array of
 * flags records which of the state's completion events have been seen. OnQuestEvent feeds incoming
 * events through Matches and CompareObjects to set those flags. CanAdvanceState reports whether
 * every flag is set, and AdvanceState then moves to the next state and starts a fresh set of
 * flags. A state index equal to the template's NumStates means the quest is finished.
 */
using UnityEngine;

public class QuestInstance
{
	private readonly QuestTemplate  questTemplate;
	private int currentState;
	/// <summary>
	/// One flag per completion event of the current state; null when that state has no events or
	/// the quest is past its last state.
	/// </summary>
	private bool[] completed;
	
	public QuestInstance(QuestTemplate questTemplate)
	{
		this.questTemplate = questTemplate;
		this.currentState  = 0;
		
		InitCompletedFlags();
		
		Debug.Log("Quest: " + this.questTemplate.name + " initialized, State " + this.currentState +
		          "/" + this.questTemplate.NumStates);	
	}
	
	public QuestInstance( Game.QuestData questData, QuestTemplate questTemplate )
	{
		this.questTemplate = questTemplate;
		// Only the state index is restored, so completion flags start cleared and events matched
		// before saving must be matched again.
		this.currentState = questData.activeState;
		
		InitCompletedFlags();
	}
	
	public int CurrentState
	{
		get	{ return currentState; }	
	}
	
	public QuestTemplate QuestTemplate
	{
		get	{ return questTemplate; }	
	}
	
	public bool			   IsDone 
	{
		// Valid states run from 0 to NumStates-1, so NumStates itself marks the quest as done,
		// which Deactivate relies on.
		get { return ( currentState == questTemplate.NumStates ); }
	}
	
	public void Deactivate()
	{
		currentState = questTemplate.NumStates;
	}
	
	public void Reset()
	{
		currentState = 0;
		InitCompletedFlags();
	}
	
	public void AdvanceState()
	{
		++currentState;
	
		// The flags are rebuilt for the new state, so none of its events counts as matched yet.
		InitCompletedFlags();
	}
	
	public QuestState	GetActiveState()
	{
		// Returns null for an out-of-range index, such as a finished quest, instead of calling
		// GetState.
		return ( ( currentState >= 0 && currentState < questTemplate.NumStates )
					? questTemplate.GetState( currentState ) : null );
	}
	
	public bool OnQuestEvent(QuestEvent.Type type, Object reference, Object target)
	{
		bool	anyCompleted = false;
		QuestState state = questTemplate.GetState(currentState);
		
		// Flags that are already set are skipped, so the method returns true only when this event
		// matched a condition that was still open.
		for (int i = 0; i < state.complete.Count; i++)
		{
			// Each event, check all conditions
			if (completed[i])
				continue;

			QuestEvent	qe = state.complete[i];
			if(Matches(qe, type, reference, target))
			{
				completed[i] = true;
				anyCompleted = true;
			}
		}
		
		return anyCompleted;
	}
	
	private	bool	Matches( QuestEvent qe, QuestEvent.Type type, Object reference, Object target )
	{		
		if(qe.type != type)
			return false;
		
		// Special case for item combination
		if( qe.type == QuestEvent.Type.COMBINE_ITEM )
		{
			// A combination matches in either order: an event defined as A with B also accepts B
			// with A.
			if(!CheckItemCombination( qe, reference, target ) )
				return false;	
		}
		// Special case for NPC because we refer to the prototype name as reference
		// When we test, however, we have an instance that has a different name
		else if(qe.type == QuestEvent.Type.SEND_TO_NPC)
		{
			// Only the reference is compared for this event type; the target is ignored.
			if( qe.reference != null && !CompareObjects( qe.reference, reference ) )
				return false;
		}
		else
		{
			// A null reference or target in the event acts as a wildcard.
			if(qe.reference != null && !CompareObjects(qe.reference, reference))
				return false;
		
			if(qe.target != null && !CompareObjects(qe.target, target))
				return false;
		}
		
		return true;
	}
	
	private bool	CheckItemCombination( QuestEvent qe, Object reference, Object target )
	{
		if(qe.reference != null && qe.target != null && reference != null && target != null)
		{
			if(CompareObjects(qe.reference, reference) && CompareObjects(qe.target, target))
				return true;
			else if(CompareObjects(qe.reference, target) && CompareObjects(qe.target, reference))
				return true;
		}
		
		return false;
	}
		
	
	private	static bool	CompareObjects( Object eventObj, Object testObj )
	{
		// Two items are compared with CompareItems; anything else matches by name, and a null test
		// object never matches.
		if(eventObj is ItemComponent && testObj is ItemComponent)
			return ItemComponent.CompareItems(eventObj as ItemComponent, testObj as ItemComponent);
		else
			return null != testObj && eventObj.name.Equals(testObj.name);
	}
	
	public bool CanAdvanceState()
	{
		// A state with no events has null flags, which counts as zero unsatisfied, so it can
		// advance at once.
		if(NumUnsatisfiedQuestEvents() > 0)
			return false;	
		
		return true;
	}
	
	private int NumUnsatisfiedQuestEvents()
	{
		int num = 0;
		if(completed != null)
		{
			num = completed.Length;
			for (int i = 0; i < completed.Length; i++)
			{
				if(completed[i])
					num--;
			}
		}
		
		return num;
	}
	
	private void	InitCompletedFlags()
	{
		completed = null;
		
		// No flags are allocated past the last state.
		if(currentState < questTemplate.NumStates)
		{
			QuestState	state = questTemplate.GetState(currentState);
			if(state.complete.Count > 0)
			{
				completed = new bool[state.complete.Count];
				for (int i = 0; i < completed.Length; i++)
					completed[i] = false;
			}
		}
	}
}
