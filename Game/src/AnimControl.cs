using UnityEngine;

public class AnimControl : GameBehaviour {
	
	private bool hasFocus = false;

	public string IdleOff = "idle_off";
	public string ToFocus = "look_at";
	public string Focus = "look_idle";
	public string ToIdle = "idle_off_in";
	
	// Use this for initialization
	void Start ()
	{
		if (animation != null && false == animation.isPlaying)
		{
			animation.Play(IdleOff);
			hasFocus = false;
		}
	}
	
	/// <remarks>
	/// When the object gets focus, the transition into the focus pose is played
	/// and the focus idle animation is queued after it.
	/// </remarks>
	/// <see cref="OnDeselect(Game.GameData, cGUI.IMenu)"/>
	public override void OnSelect(Game.GameData gameData, cGUI.IMenu hud)
	{
		if (animation != null && false == hasFocus)
		{
			animation.Stop();
			animation.PlayQueued(ToFocus, QueueMode.PlayNow);			// from idle to focus
			animation.PlayQueued(Focus, QueueMode.CompleteOthers);		// focus then
			hasFocus = true;
		}
	}

	// see OnSelect
	public override void OnDeselect(Game.GameData gameData, cGUI.IMenu hud)
	{
		if (animation != null && hasFocus)
		{
			animation.Stop();
			animation.PlayQueued(ToIdle, QueueMode.PlayNow);			// from focus to idle
			animation.PlayQueued(IdleOff, QueueMode.CompleteOthers);	// then idle
			hasFocus = false;
		}
	}
}
