/*
 * Enables the HUD "FinishDay" button on select when there is no quest actor or day change is
 * allowed, otherwise disables it; hides it on deselect.
 */
using UnityEngine;
using cGUI;
using Game;

public class GameControl : GameBehaviour 
{
	public override void OnSelect(GameData gameData, IMenu hud)
	{
		base.OnSelect(gameData, hud);

		// toggle "end day" button state
		if (null == QuestActor || QuestActor.IsDayChangeAllowed())
		{
			hud["FinishDay"].State = State.Normal;
		}
		else
		{
			hud["FinishDay"].State = State.Disabled;
		}
	}

	public override void OnDeselect(GameData gameData, IMenu hud)
	{
		hud["FinishDay"].State = State.Hidden;
		base.OnDeselect(gameData, hud);
	}
}
