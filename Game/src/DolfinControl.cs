using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[RequireComponent(typeof(Transform))]
[RequireComponent(typeof(Animation))]
public class DolfinControl : MonoBehaviour
{
	public enum State
	{
		IdleWater,
		IdleNear,

		Stroke,
		Begging,
		
		Eating,
		
		Swim,
		SwimFast,
		SwimL,
		SwimR
	}
	
	public delegate void TrickFinished(AnimationClip clip);
	public delegate void OnCustomAnimFinished();

	public Transform targetBone = null;

	public List<DolfinState> states = null;
	public List<DolfinStateTransition> transitions = null;
	
	public TrickFinished OnTrickFinished = null;
	
	public float NoTransitionFadeDuration = 1.0f;
	
	public State CurrentState
	{
		get
		{
			return state;
		}
	}

	// bones
	public Transform HeadBone = null;
	
	private Transform defaultParent = null;

	// defaultTransform
	private Quaternion defaultRotation;
	private Vector3 origin;
	
	// Animation related
	private State state;
	private Vector3 statePosition;
	
	private State nextState;
	private Vector3 nextStatePosition;
	
	// transition helper
	private float transitionTime;
	private float transitionDuration;
	
	// trick helper
	private AnimationClip currentTrickClip;
	private bool trickPlaying;
	private Vector3 trickStartPos;
	private bool isRunning = false;

	// swimming 
	private DolfinState activeState = null;
	private OnCustomAnimFinished customAnimCallback = null;

	// Use this for initialization
	void Start ()
	{
		currentTrickClip = null;
		trickPlaying = false;
		
		// save defaults 
		origin = transform.position;
		defaultRotation = transform.rotation;
		defaultParent = transform.parent;
		
		// start playing wait
		nextState = State.IdleWater;
		nextStatePosition = transform.position;
		OnFinishTransition(0.5f);
		isRunning = true;
	}
	
	void OnEnable()
	{
		if(isRunning)
		{
			// save defaults
			origin = transform.position;
			defaultRotation = transform.rotation;
			defaultParent = transform.parent;
			
			nextState = State.IdleWater;
			nextStatePosition = transform.position;
			activeState = null;
			OnFinishTransition(0.5f);
		}
	}
	
	// Update is called once per frame
	void Update ()
	{	
		// get tranform transition	
		if(state != nextState)
		{
			UpdateStateTransition();
		}
		// or transform state anim
		else if(currentTrickClip != null)
		{
			UpdateTrickPlayback();
		}
		else if(activeState != null && !animation.isPlaying)
		{
			int animIdx = Random.Range(0, activeState.anims.Count); 
			PlayAnim(activeState.anims[animIdx], 0.0f);
		}
	}

// swimming ----->
	
	// priority : high
	// transitions are prevented if position is not the default one
	public bool ChangeState(State newState)
	{
		return ChangeState(newState, false, 0.0f);
	}
	
	// priority : medium
	// transitions are prevented if position is not the default one
	public bool ChangeStateDelayed(State newState, float delay)
	{
		return ChangeState(newState, false, delay);
	}
	
	// priority : low
	public bool ChangeState(State newState, bool ignoreTransition, float delay)
	{
		if (state == newState || nextState == newState || IsBusy())
		{
			return false;
		}
		
		if (delay <= 0.0f)
		{
			return ChangeStateIgnoreCurrent(newState, ignoreTransition);
		}
		
		StartCoroutine(ChangeDelayed(newState, ignoreTransition, delay));
		return true;
	}
	
	private IEnumerator ChangeDelayed(State newState, bool ignoreTransition, float delay)
	{
		yield return new WaitForSeconds(delay);
		if (!IsBusy())
		{
			ChangeStateIgnoreCurrent(newState, ignoreTransition);
		}
	}

	public bool ChangeStateIgnoreCurrent(State newState, bool ignoreTransition)
	{
		// check targetState validity
		DolfinState ds = FindState(newState);
		if (ds == null || ds.anims == null || ds.anims.Count == 0)
		{
			Debug.Log("No target State found : " + newState);
			return false;
		}
		
		nextState = newState;
		
		nextStatePosition = statePosition;
		
		// try to find transition
		DolfinStateTransition dst = null;
		if(ignoreTransition == false)
		{
			dst = FindTransition(state, nextState);
		}
		
		// if there is none - leave - (update will handle transition fading itself) 
		if(dst == null || dst.anims == null || dst.anims.Count == 0)
		{
			Debug.Log("No transition found : " + state + " -> " + newState);
			OnFinishTransition(NoTransitionFadeDuration);
		}
		else
		{
			Debug.Log("ChangeState: " + state + " -> " + nextState);
			// update will trigger the transition
			InitStateTransition(dst);
		}

		return true;
	}
	
	public void SetTargetPosition(Vector3 position)
	{
		if(transitionDuration == 0)
		{
			statePosition = position;
			nextStatePosition = position;
		}
		else
		{
			nextStatePosition = position;
		}
	}
	
	public void ResetTargetPosition()
	{
		nextStatePosition = origin;
	}
	
	// avoid jumps in camera
	public bool IsBusy()
	{
		return state != nextState || currentTrickClip != null;
	}
	
	public bool IsPlayingTrick()
	{
		return (currentTrickClip != null || trickPlaying) && null == customAnimCallback;
	}
	
	//
	// transition
	//
	
	// -1 : no transition
	// 0 ... 1 : default value between targetPositions
	public float GetTransitionValue()
	{			
		return (transitionDuration > 0)? (transitionTime / transitionDuration) : -1.0f;
	}
	
// swimming <-----
	
	// priority : very high
	public bool PlayTrick(AnimationClip clip)
	{		
		// avoid jumps - try changestate to see if fading is possible
		if(IsBusy())
		{
			return false;
		}
		
		if(null == clip)
		{
			return false;
		}
		
		currentTrickClip = clip;
		trickPlaying = false;

		return true;
	}
	
	// priority : very high
	public bool PlayCustomAnim(AnimationClip clip, OnCustomAnimFinished callback)
	{
		// avoid jumps - try changestate to see if fading is possible
		if(IsBusy())
		{
			return false;
		}
		
		if(null == clip)
		{
			return false;
		}
		
		currentTrickClip = clip;
		trickPlaying = false;
		customAnimCallback = callback;
		
		return true;
	}
	
	// Transisions between Animations

	private void InitStateTransition(DolfinStateTransition dst)
	{
		animation.wrapMode = WrapMode.Once;
		
		// init transition vars
		transitionTime = 0.0f;
		transitionDuration = 0.0f;
		
		for(int i = 0; i < dst.anims.Count; i++)
		{
			// fade from last index to next 
			
			float fadeTimePercent = 0.25f;
			float fadeDuration = dst.anims[i].length * fadeTimePercent;
			if(i == 0)
			{
				// first anim -> no offset
				animation.CrossFadeQueued(dst.anims[i].name, fadeDuration, QueueMode.PlayNow);
			}
			else
			{
				animation.CrossFadeQueued(dst.anims[i].name, fadeDuration, QueueMode.CompleteOthers);
			}
			// decrease time for cross fading duration
			transitionDuration += dst.anims[i].length - fadeDuration;
		}
		
		// !!!! if crossfading (wrap mode once) is used, it should always be the last anim of 
		// a list than 
	}
	
	private void UpdateStateTransition()
	{
		if(!animation.isPlaying || (transitionDuration > 0 && transitionTime >= transitionDuration))
		{
			OnFinishTransition(0.5f);
		}
		else
		{
			transitionTime += Time.deltaTime;
			transitionTime = Mathf.Min(transitionTime, transitionDuration);
			
			// if there is noMovement, we dont need a position interpolation
			Vector3 delta = nextStatePosition - statePosition;
			if(delta.sqrMagnitude != 0)
			{
				float blend = GetTransitionValue();
				if(blend >= 0.0f && blend <= 1.0f)
				{
					transform.position = Vector3.Lerp(statePosition, nextStatePosition, blend);
				}
			}
		}
	}
	
	//
	// State Callback
	//
	
	private void OnFinishTransition(float fadeDuration)
	{
		// test state (transition end)
		if(transitionDuration > 0)
		{
			Debug.Log("StateTransition: " + state + " -> " + nextState + " done");
		}
		
		// start nextState animation
		DolfinState ds = FindState(nextState);
			
		PlayStateAnim(ds, fadeDuration);
		
		// update info after transition animation
		transitionTime = 0.0f;
		transitionDuration = 0.0f;
		
		state = nextState;
		statePosition = nextStatePosition;
		
		// important if there is a transition in trickstates e.g. targetposition != origin
		trickPlaying = false;
	}
	
	private void PlayStateAnim(DolfinState ds, float fadeDuration)
	{
		// play state
		int animIdx = Random.Range(0, ds.anims.Count); 
		
		if(ds.anims.Count > 1)
		{	
			animation.wrapMode = WrapMode.Once;
		}
		else
		{
			animation.wrapMode = WrapMode.Loop;
		}

		activeState = ds;

		// start with random animation of a state
		PlayAnim(ds.anims[animIdx], fadeDuration);
	}
	
	private void PlayAnim(AnimationClip clip, float fadeDuration)
	{
		if(fadeDuration <= 0.0f)
		{
			animation.Play(clip.name);
		}
		else
		{
			animation.CrossFade(clip.name, fadeDuration);
		}
	}
	
	private DolfinState FindState(State state)
	{
		foreach(DolfinState dstate in states)
		{
			if(dstate.state == state)
			{
				return dstate;
			}
		}
		
		return null;
	}
	
	private DolfinStateTransition FindTransition(State source, State target)
	{
		foreach(DolfinStateTransition transition in transitions)
		{
			if(transition.source == source && transition.target == target)
			{
				return transition;
			}
		}
		
		return null;
	}

	private void UpdateTrickPlayback()
	{
		if(trickPlaying == false)
		{
			// start playback
			trickPlaying = true;
			animation.wrapMode = WrapMode.Once;
			PlayAnim(currentTrickClip, NoTransitionFadeDuration);
		}
		else if(animation.isPlaying == false)
		{
			// two callback access points 

			// only involved trick execution - action timing is not realized in this scope
			if (null != customAnimCallback)
			{
				customAnimCallback();
				customAnimCallback = null;
			}
			// trick list allows to build a list with dependent actions
			else if(OnTrickFinished != null)
			{
				OnTrickFinished(currentTrickClip);
			}

			currentTrickClip = null;
			trickPlaying = false;
						
			// transition to current state
			DolfinState ds = FindState(state);
			PlayStateAnim(ds, NoTransitionFadeDuration);
		}
	}
	
	public void LinkToOcean(Transform oceanTM)
	{
		if(oceanTM != null)
		{
			transform.position = Vector3.zero;
			transform.rotation = Quaternion.identity;
			
			transform.parent = oceanTM;
		}
		else
		{
			transform.position = origin;
			transform.rotation = defaultRotation;
			transform.parent = defaultParent;
			
			nextState = State.IdleWater;
			OnFinishTransition(NoTransitionFadeDuration);
		}
	}
}
