/*
 * Shows a localized NPC text in the HUD "Dialog" element, inside a scroll view when the text is
 * taller than the area. SetLocaID replaces the base text, while SetOverrideLocaID shows a
 * temporary text and saves the follow-up flag so that OnContinue or the next OnSelect can bring
 * the base text back. A pending follow-up disables the ItemDonator until OnContinue clears it and
 * sends an NPC_DIALOG quest event.
 */
using UnityEngine;
using Game;

public class Dialog : GameBehaviour 
{
	private string locaId;
	private string text;
	private GUIContent dlgContent;
	private bool hasFollowUpDialog = false;
	private bool updateText = false;
	private Rect dlgRect;
	private Rect textRect;
	private Vector2 scrollPosition = Vector2.zero;
	private bool restorePrevious = false;
	private bool restoreFollowUpDialog = false;
	private ItemDonator itemDonator;
	private cGUI.IElement dlgElement;

	// the sice of the whole dialog (relative to screen size)
	public Rect DialogRect = new Rect(0, 0, 0.5f, 0.9f);
	// the border within the dialog rect (0.05f = 5%)
	public float Border = 0.05f;

	#region interface IGameBehaviour

	private void Start()
	{
		itemDonator = GetComponent<ItemDonator>();
	}

	public override void OnSelect(GameData gameData, cGUI.IMenu hud)
	{
		base.OnSelect(gameData, hud);
		dlgElement = hud["Dialog"];
		dlgElement.State = cGUI.State.Normal;

		// A pending override is dropped on reselect, so the NPC opens with its base text again.
		if (!string.IsNullOrEmpty(locaId) && restorePrevious)
		{
			restorePrevious = false;
			hasFollowUpDialog = restoreFollowUpDialog;
			restoreFollowUpDialog = false;
			UpdateNPCText(locaId);
		}
	}

	public override void OnDeselect(GameData gameData, cGUI.IMenu hud)
	{
		hud["Dialog"].State = cGUI.State.Hidden;
		dlgElement = null;
		base.OnDeselect(gameData, hud);
	}

	public override void OnContinue(GameData gameData)
	{
		// check if whe have to restore a previous dialog
		if (restorePrevious)
		{
			restorePrevious = false;
			hasFollowUpDialog = restoreFollowUpDialog;
			restoreFollowUpDialog = false;
			UpdateNPCText(locaId);
		}
		// no restore, look for a registered followup dialog
		else if (hasFollowUpDialog)
		{
			hasFollowUpDialog = false;
			// reactivate item donation
			if (itemDonator != null)
			{
				itemDonator.SetEnabled(true);
			}

			SendQuestEvent(QuestEvent.Type.NPC_DIALOG, this, null);
		}
	}

	public override void OnGUIElementDraw(cGUI.IElement element)
	{
		if (element != this.dlgElement)
			return;

		// Rects are recomputed only on the first draw after UpdateNPCText sets updateText, from
		// the element's current rect and padding.
		if (updateText)
		{
			dlgRect = element.Rect;
			// take border into account
			dlgRect.x += 2.0f * element.Style.padding.left;
			dlgRect.y += 2.0f * element.Style.padding.top;
			dlgRect.width -= 2.0f * element.Style.padding.right;
			dlgRect.height -= 2.0f * element.Style.padding.vertical;

			// calculate the content height
			textRect = dlgRect;
			textRect.width -= 2.0f * element.Style.padding.horizontal;
			if (dlgContent != null)
			{
				// Wrapped text height; when it exceeds dlgRect's height the scroll view can
				// scroll, and with null content textRect keeps dlgRect's height.
				textRect.height = element.Style.CalcHeight(dlgContent, textRect.width);
			}

			updateText = false;
		}

		// show a scroll view if text doesn't fit on the screen
		scrollPosition = GUI.BeginScrollView(dlgRect, scrollPosition, textRect);
		Color oldColor = GUI.color;
		GUI.color = element.Style.normal.textColor;

		// draw our text content
		GUI.Label(textRect, dlgContent);

		GUI.EndScrollView();
		// Restored after EndScrollView so the tint does not leak into later GUI drawing.
		GUI.color = oldColor;
	}

	public override bool UseNextButton
	{
		get 
		{ 
			// During an override whose saved base state had a follow-up, the Next button stays
			// hidden.
			return hasFollowUpDialog || (restorePrevious && !restoreFollowUpDialog);
		}
	}

	#endregion

	public void SetLocaID(string locaId)
	{
		// Repeating the same id keeps the follow-up state and scroll position unchanged.
		if (this.locaId == locaId)
			return;

		restorePrevious = false;
		restoreFollowUpDialog = false;
		this.locaId = locaId;
		hasFollowUpDialog = false;
		if (itemDonator != null)
		{
			itemDonator.SetEnabled(true);
		}

		UpdateNPCText(this.locaId);
	}

	public void SetOverrideLocaID(string locaId)
	{
		// Only the first override saves the base flags, so after nested overrides continuing
		// returns to the base text.
		if (!restorePrevious)
		{
			restorePrevious = true;
			restoreFollowUpDialog = hasFollowUpDialog;
			hasFollowUpDialog = false;
		}

		UpdateNPCText(locaId);
	}

	private void UpdateNPCText(string locaId)
	{
		text = LocaMgr.GetLocaText(locaId);
		// Null or empty text leaves dlgContent null, and the label then draws nothing.
		if (text != null && text.Length > 0)
			dlgContent = new GUIContent(text);
		else
			dlgContent = null;

		// force text update 
		updateText = true;
		// New text starts scrolled to the top.
		scrollPosition = Vector2.zero;
	}

	public void SetFollowUpDialog()
	{
		hasFollowUpDialog = true;
		// deactivate item donation if we have an active followup dialog
		if (itemDonator != null)
		{
			itemDonator.SetEnabled(false);
		}
	}

	public string CurrentText
	{
		get { return text; }
	}
}
