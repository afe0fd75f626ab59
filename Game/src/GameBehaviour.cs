using UnityEngine;

public class GameBehaviour : MonoBehaviour 
{
	public virtual void OnSelect(Game.GameData gameData, cGUI.IMenu hud) { }
	public virtual void OnDeselect(Game.GameData gameData, cGUI.IMenu hud) { }

	public virtual void OnContinue(Game.GameData gameData) { }
	public virtual bool OnTouchEvent(Vector2 pos, bool down) { return false; }
	public virtual bool OnMoveEvent(Vector2 pos) { return false; }
	public virtual void OnGUIElementDraw(cGUI.IElement element) { }
	public virtual bool OnContextButtonClick(cGUI.IElement element) { return false; }
	public void OnDrawGUI()	{ DrawGUI(); }
	protected virtual void DrawGUI() { }
	public virtual void DrawPostGUI() { }

	public virtual void OnNewGame() { }
	public virtual void OnChangeDay() { }
	public virtual void OnGameSave(Game.GameData gameData) { }
	public virtual void OnGameLoaded(Game.GameData gameData) { }

	protected string GetCustomName(string suffix)
	{
		if (suffix == null)
		{
			return string.Format("{0}_{1}", GetType().Name, name);
		}
		return string.Format("{0}_{1}_{2}", GetType().Name, name, suffix);
	}

	// draw the icon centered within the element, faded out if disabled
	protected void DrawCustomButton(cGUI.IElement element, Texture icon)
	{
		Color color = Color.white;
		if (element.State == cGUI.State.Disabled || !GUI.enabled)
		{
			color.a = 0.5f;
		}
		GUI.color = color;

		Rect iconRect = new Rect(0, 0, icon.width, icon.height);
		iconRect.x = element.Rect.x + 0.5f * (element.Rect.width - iconRect.width);
		iconRect.y = element.Rect.y + 0.5f * (element.Rect.height - iconRect.height);
		GUI.DrawTexture(iconRect, icon);
		GUI.color = Color.white;
	}

	#region Quest Actor

	public QuestActor QuestActor 
	{ 
		get 
		{
			ValidateQuestActor();
			return questActor;
		}
	}

	private void ValidateQuestActor()
	{
		// find the quest actor if not initialized
		if (null == questActor)
		{
			questActor = GetComponent<QuestActor>();
		}
	}

	protected void SendQuestEvent(QuestEvent.Type type, Object reference = null, Object target = null)
	{
		ValidateQuestActor();

		if (null != questActor)
			questActor.OnQuestEvent(type, reference, target);
	}

	private QuestActor questActor;

	#endregion

	public virtual bool UseNextButton 
	{ 
		get { return false; }
	}

	// this behaviour needs the whole screen, no ui icons are drawn 
	public virtual bool DisableDefaultUI 
	{ 
		get { return false; }
	}

	// disable drag n drop icon
	public virtual bool HideInventory 
	{ 
		get { return false; }
	}

	// hide ugly default ui background icons, even if DefaultUI is false.
	// used in interaction mode which uses the default/ shared inventory component,
	// but has its own background artwork, the inventory is always rendered topmost.
	public virtual bool HideDefaultUI 
	{
		get { return false; }
	}

	// enable/disable camera control within a behaviour
	public virtual bool DisableCameraControl
	{
		get { return false; }
	}

	public static Rect ExitButton { get; set; }
	public static Rect InventoryRect { get; set; }
}
