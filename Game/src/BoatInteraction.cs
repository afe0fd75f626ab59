/*
 * Lets the player take the boat into a separately instantiated ocean scene and brings them back.
 * OnSelect uses the quest actor and the player's inventory to decide whether the "Donate" button
 * is enabled. Clicking it starts a fade, and Update advances fadeValue until it crosses zero,
 * where InitOceanWorld builds the ocean or DeinitOceanWorld tears it down. The ocean world's
 * location and fuel events both end in OnExitOcean, which starts the return fade. fadeValue,
 * exitOcean and canEnterOcean are shared by all these steps.
 */
using UnityEngine;

/// <summary>
/// This class handles interactions with the boat.
/// </summary>
public class BoatInteraction : GameBehaviour
{
	public Island hiddenIsland;
	public ItemComponent fuelItem;
	public ItemComponent mapItem;
	public GameObject OceanWorldPrefab;
    public DolfinControl[] dolfins;
	public Texture2D ButtonTexture;

	// internal variables
	private GameObject oceanWorld;
	private OceanWorld worldScript;
	private bool canEnterOcean;
	private bool hasOceanDolphins;
	/// <summary>
	/// Fade clock: 2 means no fade, -1 starts one; it then rises by frame time, swaps worlds as it
	/// passes 0 and the fade ends once it reaches 2.
	/// </summary>
	private float fadeValue = 2;
	private bool exitOcean;
	private cGUI.IElement btnBoat;
	private Material skyboxBackup;
	
	/// <see cref="OnDeselect(Game.GameData, cGUI.IMenu)"/>
	public override void OnSelect(Game.GameData gameData, cGUI.IMenu hud)
	{
		base.OnSelect(gameData, hud);
        hasOceanDolphins = gameData.HasOceanDolphins;
        canEnterOcean = true;
        if (QuestActor != null)
        {
            canEnterOcean = QuestActor.HasOceanQuest();
        }
        // Each requirement is checked only while the earlier ones passed, so the first missing one
        // leaves canEnterOcean false.
        if (canEnterOcean)
        {
            InventoryComponent inventory = InventoryComponent.GetPlayerInventory();
            // Without a player inventory the item checks are skipped and only the quest check
            // decides.
            if (inventory != null)
            {
                if (fuelItem != null)
                {
                    canEnterOcean = inventory.HasItem(fuelItem);
                }
                if (canEnterOcean && mapItem != null)
                {
                    canEnterOcean = inventory.HasItem(mapItem);
                }
                if (canEnterOcean && QuestActor != null)
                {
                    canEnterOcean = QuestActor.HasRequiredItems(inventory);
                }
            }
        }

		// The button is looked up by name on each selection and kept in btnBoat, which the draw
		// and click handlers compare against.
		btnBoat = hud["Donate"];
		if (canEnterOcean)
		{
			btnBoat.State = cGUI.State.Inactive;
		}
		else
		{
			btnBoat.State = cGUI.State.Disabled;
		}

		exitOcean = false;
		fadeValue = 2;
	}
	
	/// <see cref="OnSelect(Game.GameData, cGUI.IMenu)"/>
	public override void OnDeselect(Game.GameData gameData, cGUI.IMenu hud)
	{
		btnBoat.State = cGUI.State.Hidden;
		btnBoat = null;
		if (null != oceanWorld)
		{
			DeinitOceanWorld();
		}

		base.OnDeselect(gameData, hud);
	}

	protected override void DrawGUI()
	{
		if (fadeValue < 2)
		{
			CinemaBars.RenderFullscreenFade(fadeValue);
		}
	}

	public override void OnGUIElementDraw(cGUI.IElement element)
	{
		if (element != btnBoat)
		{
			return;
		}

		// rendering the donate button
		DrawCustomButton(element, ButtonTexture);		
    }
	
	public override bool OnContextButtonClick(cGUI.IElement element)
	{
		if (element != btnBoat)
		{
			return false;
		}
		
		// Starting at -1 leaves one unit of fade before the ocean world is built at 0 and two more
		// after it; exitOcean is false here, so UpdateFading will call InitOceanWorld.
		fadeValue = -1;
		btnBoat.State = cGUI.State.Hidden;
		
        return true;
	}

	public override bool HideDefaultUI
	{
		get
		{
			// The default UI stays hidden for the whole fade and for as long as the ocean world
			// exists.
			return null != oceanWorld || fadeValue < 2;
		}
	}

	public override bool DisableCameraControl
	{
		get
		{
			return null != oceanWorld;
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (fadeValue < 2)
		{
			UpdateFading();
		}
	}

	private void UpdateFading()
	{
        float oldVal = fadeValue;
		fadeValue += Time.deltaTime;
        // Comparing the old and new values makes the swap happen on exactly one frame: -0.01 plus
        // a 0.02 s frame gives 0.01, and the world changes once.
        if (oldVal < 0 && fadeValue >= 0)
		{
			if (!exitOcean)
			{
				InitOceanWorld();
			}
			else
			{
				DeinitOceanWorld();
				// OnExitOcean has set canEnterOcean to false, so after returning the button stays
				// disabled until OnSelect runs again.
				if (canEnterOcean)
				{
					btnBoat.State = cGUI.State.Inactive;
				}
				else
				{
					btnBoat.State = cGUI.State.Disabled;
				}
			}
		}
	}
	
	private void InitOceanWorld()
	{
		oceanWorld = (GameObject)Instantiate(OceanWorldPrefab);
		worldScript = oceanWorld.GetComponentInChildren<OceanWorld>();
		worldScript.skin = GameLogic.GlobalSkin;
		// These handlers are removed again in OnExitOcean, before the return fade starts.
		worldScript.OnOceanLocationReached += OnOceanLocationReached;
        worldScript.OnFuelEmpty += OnFuelEmpty;
        worldScript.LockAutopilot = false;
        if (hasOceanDolphins)
        {
            InitDolfins();
        }
		
		// feed map with quest info
        SendQuestEvent(QuestEvent.Type.OCEAN_LOCATION);

		if (hiddenIsland != null)
		{
			// The island and this object's renderer are hidden only when a hidden island is
			// assigned; DeinitOceanWorld shows them again.
			hiddenIsland.SetActive(false, gameObject);
            renderer.enabled = false;
		}
		
		// The skybox saved here is restored by DeinitOceanWorld, so the two steps must stay
		// paired.
		skyboxBackup = RenderSettings.skybox;
		RenderSettings.skybox = null;

        // Fuel is used up on entry, so when fuelItem is set a later OnSelect fails the fuel check.
        RemoveFuelItem();

        exitOcean = false;
	}

    private void InitDolfins()
    {
        // Only the first two dolphin entries are used, and only when both are assigned.
        if (dolfins[0] != null && dolfins[1] != null)
        {
            worldScript.EnableDolfins(dolfins[0], dolfins[1]);
        }
    }
	
	private void DeinitOceanWorld()
	{
		if (hiddenIsland != null)
		{
			hiddenIsland.SetActive(true, null);
            renderer.enabled = true;
		}
		
		RenderSettings.skybox = skyboxBackup;
		skyboxBackup = null;
		
		gameObject.renderer.enabled = true;
        worldScript.RemoveDolfins();
        worldScript = null;
		Destroy(oceanWorld);		
		oceanWorld = null;
        exitOcean = false;
	}

	private void OnExitOcean()
	{
        // Unsubscribing first means a second arrival or empty-tank report during the return fade
        // cannot restart it.
        worldScript.LockAutopilot = true;
        worldScript.OnOceanLocationReached -= OnOceanLocationReached;
        worldScript.OnFuelEmpty -= OnFuelEmpty;
        exitOcean = true;
		fadeValue = -1;
        canEnterOcean = false;
	}

    private void RemoveFuelItem()
    {
        if (fuelItem != null)
        {
            ItemComponent item = null;
            InventoryComponent inventory = InventoryComponent.GetPlayerInventory();
            if (inventory != null)
            {
                int idx = inventory.FindItem(fuelItem);
                if (idx != -1)
                {
                    item = inventory.GetItem(idx);
                    // The slot is cleared before the object is destroyed, so the inventory keeps
                    // no reference to it.
                    inventory.Set(idx, null);
                }
            }

            if (item != null)
            {
                Destroy(item.gameObject);
                item = null;
            }
        }
    }

    private bool OnOceanLocationReached(OceanLocation oceanLocation)
    {
        if (oceanLocation != null)
        {
            SendQuestEvent(QuestEvent.Type.OCEAN_LOCATION, oceanLocation);
        }
        // Any arrival ends the trip; a null location still exits, just without a quest event.
        OnExitOcean();
        return true;
    }

    private bool OnFuelEmpty()
    {
        OnExitOcean();
        return true;
    }
}
