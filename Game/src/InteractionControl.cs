/*
 * Connects touch input, the camera rig and the HUD to the interactive areas in the scene. A tap on
 * an area picks it by ray or icon test, and its GameBehaviour components become the current
 * selection. The selection's OnSelect runs only after the camera finishes flying to the area, and
 * the selection also receives touch, draw, continue and exit callbacks. Drags and pinches that no
 * selected behaviour consumes pan or zoom the camera. Each frame DrawGUI collects UI flags from
 * the selection, and OnHUDUpdate later uses them to set menu and button states. The cached
 * day-info text is rebuilt whenever focus, location, day or quest progress changes.
 */
using UnityEngine;
using System.Collections.Generic;
using Quest;
using Game;
using cGUI;
using System.Text;

public class InteractionControl : MonoBehaviour {

	public const int kLayerGameBehaviours = 256;
	public const int kLayerShelfSlots = 512;

	/// <summary>
	/// Area the player is currently visiting; null while the free camera is roaming the map.
	/// </summary>
	InteractionArea focusObject = null;
	CameraTargetControl cameraControl;
	/// <summary>
	/// Enabled and disabled GameBehaviours on the focused area. ChangeFocus turns an empty array
	/// into null, so null is the one test for "nothing selected" throughout the class.
	/// </summary>
	GameBehaviour[] selectedBehaviour;
	PlayerInventory playerInventory;
	/// <summary>
	/// Localisation id of the shown location. It comes from the focused area, or from the nearest
	/// LocationName to the camera when nothing is focused.
	/// </summary>
	string currentLocation = null;

	/// <summary>
	/// touched spans one drag, from DragBegin to DragEnd, and makes taps inside it do nothing.
	/// camMoving tracks the busy-to-idle change of the camera in DoUpdate. disableCamera is
	/// recomputed in every LateUpdate.
	/// </summary>
	bool touched = false, camMoving = false, disableCamera = false;

	List<InteractionArea> interactiveAreas;
	List<LocationName> locationNames;

	QuestManager questManager;
	GameData gameData = null;
	/// <summary>
	/// Keeps Init from rescanning the scene when it is called again for a new session.
	/// </summary>
	bool oneTimeInit = false;

	// cGui objects
	cGUISystem guiSystem;
	IMenu mainHUD;
	IElement userInventory;

	public delegate void FocusChange(GameObject focus);
	public event FocusChange OnFocusChange;

	/// <summary>
	/// Cached DayInfo text, where null means stale. OnHUDUpdate rebuilds it lazily, so any change
	/// to day, location or quest state only needs to null it.
	/// </summary>
	string dayInfoString;
	GUIStyle styleBlink;

	public bool Freeze{ get; set; }
	public bool HideUI{ get; set; }
	public bool showQuestProgress = true;

	/// <summary>
	/// Written by DrawGUI in each GUI pass and read by OnHUDUpdate to set menu and inventory
	/// states.
	/// </summary>
	bool hideUI = false, disableUI = false, hideInventory = false;
	bool useNextButton = false;

	/// <summary>
	/// Must run before DoUpdate, DrawGUI or any gesture arrives, because those use cameraControl,
	/// mainHUD and playerInventory without null checks. Calling Deinit and then Init again gives a
	/// fresh session that reuses the scene scan.
	/// </summary>
	public void Init(cGUISystem guiSystem, GameData gameData, QuestManager questManager)
	{
		this.gameData = gameData;
		this.questManager = questManager;
		
		this.currentLocation = null;

		Freeze = false;
		focusObject = null;
		cameraControl = GetComponent<CameraTargetControl>();
		
		// OneTimeInit fills playerInventory, and playerInventory.InitGUI below needs it.
		if(!oneTimeInit)
		{
			OneTimeInit();
		}
		
		selectedBehaviour = null;
		cursorPosition = Vector2.zero;
		
		disableCamera = false;
		cameraControl.DisableMovement = false;
		cameraControl.InvalidateTarget();
		cameraControl.SetToTargetPosition();
		
		InitFingerGestures();

		this.guiSystem = guiSystem;
		// Shows the MainHUD menu and returns its handle. Every mainHUD["..."] lookup in this class
		// depends on it.
		this.guiSystem.ShowMenu("MainHUD", false, out mainHUD);
		this.userInventory = mainHUD["Inventory"];

		// All context buttons start disabled. OnHUDUpdate re-enables Next, Exit and ExitGame once
		// a frame has been processed.
		mainHUD["Next"].State = State.Disabled;
		mainHUD["Exit"].State = State.Disabled;
		mainHUD["Donate"].State = State.Disabled;
		mainHUD["Dialog"].State = State.Disabled;
		mainHUD["FinishDay"].State = State.Disabled;
		mainHUD["ExitGame"].State = State.Disabled;

		playerInventory.InitGUI(mainHUD);

		HideUI = false;
		// Paired with the unsubscribe in Deinit, so repeated Init/Deinit cycles do not stack
		// handlers.
		this.questManager.OnQuestUpdate += OnQuestUpdate;
	}

	/// <summary>
	/// Caches every InteractionArea and LocationName found in the scene, plus the player's
	/// PlayerInventory. locationNames stays null when the scene has none, and location lookup is
	/// skipped in that case.
	/// </summary>
	void OneTimeInit()
	{
		//Scan objects
		interactiveAreas = new List<InteractionArea>();
		InteractionArea[] objectsInLevel = (InteractionArea[])FindObjectsOfType(typeof(InteractionArea));
		foreach(InteractionArea iObj in objectsInLevel)
		{
			interactiveAreas.Add(iObj);
			Debug.Log("InteractiveArea: "+iObj.name);
		}
		
		LocationName[] locationNames = (LocationName[])FindObjectsOfType(typeof(LocationName));
		if(null != locationNames && locationNames.Length > 0)
		{
			this.locationNames = new List<LocationName>();
			
			foreach(LocationName item in locationNames)
			{
				this.locationNames.Add(item);
			}
		}
		
		InventoryComponent inventory = InventoryComponent.GetPlayerInventory();
		if(inventory != null)
		{
			playerInventory = inventory.GetComponent<PlayerInventory>();
		}
		
		oneTimeInit = true;
	}

	public void Deinit()
	{
		InventoryComponent inventory = InventoryComponent.GetPlayerInventory();
		if(inventory != null)
		{
			inventory.ClearContent();
		}
		
		// Deinit clears the inventory, detaches from quest and gesture events and parks the
		// camera. Init has to be called again before the next update.
		questManager.OnQuestUpdate -= OnQuestUpdate;

		cameraControl.ResetAtmoOffset();
		disableCamera = true;
		// LateUpdate checks for null before moving the camera, but DoUpdate and DrawGUI do not.
		cameraControl = null;

		DeinitFingerGestures();
	}
	
	public void OnNewGame()
	{
		InventoryComponent inventory = InventoryComponent.GetPlayerInventory();
		if(inventory != null)
		{
			inventory.ClearContent();
		}

		playerInventory.OnInitGame();
		
		//Lock all Areas
		foreach(InteractionArea iArea in interactiveAreas)
		{
			// New games start with every area locked. Locked areas are neither pickable nor named.
			iArea.IsLocked = true;
		}
		
		GameBehaviour[] behaviours = (GameBehaviour[])FindObjectsOfType(typeof(GameBehaviour));
		foreach(GameBehaviour gb in behaviours)
		{
			gb.OnNewGame();
		}
		
		cameraControl.InitAtmoOffset();
	}
	
	/// <summary>
	/// Has three exclusive branches. The first marks the start of a camera flight. The second runs
	/// OnSelect on enabled selected behaviours once the flight ends. The third, used only while the
	/// camera is idle, lets a running quest force focus onto an object.
	/// </summary>
	public void DoUpdate()
	{
		// Example: a tap starts a flight, so this frame sets camMoving. Frames pass while IsBusy
		// stays true. On the first idle frame the else-if fires OnSelect exactly once and clears
		// camMoving.
		if(!camMoving && cameraControl.IsBusy)
		{
			camMoving = true;
		}
		else if(camMoving && !cameraControl.IsBusy)
		{
			//Camera movement is done, call OnSelect
			if(null != selectedBehaviour)
			{
				foreach(GameBehaviour gb in selectedBehaviour)
				{
					if(!gb.enabled) continue;
					gb.OnSelect(gameData, mainHUD);
				}
			}
			camMoving = false;
		}
		else if(questManager.Running)
		{
			// SetFocus(immediate) snaps the camera and sets camMoving, so the next idle DoUpdate
			// delivers OnSelect.
			GameObject autofocus = questManager.PollAutoFocusObject();
			if(null != autofocus)
			{
				SetFocus(autofocus.GetComponent<InteractionArea>(), true);
			}
		}
	}
	
	/// <summary>
	/// Camera work is done in LateUpdate, after all Update calls. Any enabled selected behaviour
	/// can freeze the camera for this frame.
	/// </summary>
	void LateUpdate()
	{
		// Reset each frame, so camera control is held back only while a behaviour keeps asking for
		// it.
		disableCamera = false;
		if(null != selectedBehaviour)
		{
			foreach(GameBehaviour gb in selectedBehaviour)
			{
				if(!gb.enabled) continue;
				
				if(gb.DisableCameraControl)
				{
					disableCamera = true;
				}
			}
		}
		else
		{
			//Clear the LocName, this should be set again immediately in the next call to
			//UpdateLocationName()
			currentLocation = null;
		}

		// cameraControl is null after Deinit, so this check stops the camera update between
		// sessions.
		if(null != cameraControl && !disableCamera)
		{
			cameraControl.UpdateCamera(Time.deltaTime);
		}

		// Runs only when no location is known. Example: after the Exit button clears focus,
		// currentLocation becomes empty, and the next frame picks the LocationName nearest the
		// camera.
		if (string.IsNullOrEmpty(currentLocation) && null != locationNames)
		{
			UpdateLocationName();
		}
	}

	/// <summary>
	/// Draws in this order: selected behaviours, then the inventory, then the behaviours' post-GUI
	/// layer on top, then a pulsing frame over the Next button. The local camMoving hides the
	/// field, so drawing follows the camera's live busy state.
	/// </summary>
	public void DrawGUI(GameData gameData, bool changingDays)
	{
		bool camMoving = cameraControl.IsBusy;
		hideUI = false;
		disableUI = false;
		hideInventory = false;
		useNextButton = false;
		
		// Behaviour UI is drawn only once the camera has arrived. During the flight all flags stay
		// false.
		if(null != selectedBehaviour && !camMoving)
		{
			useNextButton = false;

			foreach(GameBehaviour gb in selectedBehaviour)
			{
				if(!gb.enabled) continue;

				gb.OnDrawGUI();

				if(gb.UseNextButton)
				{
					useNextButton = true;
				}
				
				//if any barfs out HideDefaultUI then that has precedence
				if(gb.HideDefaultUI)
				{
					hideUI = true;
				}
				else if(gb.DisableDefaultUI)
				{
					disableUI = true;
				}
				
				//If any barfs out HideInventory, hide it
				if(gb.HideInventory)
				{
					hideInventory = true;
				}
			}
		}	
		
		// GUI.enabled is left set for the rest of this pass, so the post-GUI draws below inherit
		// the disabled state.
		if(!hideUI && !hideInventory)
		{
			GUI.enabled = !disableUI;
			// Inventory slots are inert while the UI is disabled, the camera is moving, or nothing
			// is selected.
			playerInventory.DrawGUI(disableUI || camMoving || selectedBehaviour == null);
		}
		
		if(null != selectedBehaviour && !camMoving)
		{
			foreach(GameBehaviour gb in selectedBehaviour)
			{
				if(!gb.enabled) continue;
				
				gb.DrawPostGUI();
			}
		}

		// useNextButton is true if at least one enabled selected behaviour asked for the Next
		// button.
		if(useNextButton)
		{
			if(null == styleBlink)
			{
				styleBlink = GUI.skin.GetStyle("Frame");
			}

			Rect nextButtonRect = mainHUD["Next"].Rect;

			Color oldColor = GUI.color;
			Color newColor = Color.white;
			// Alpha swings between 0 and 1 once per second. At Time.time 0.25 it is
			// 0.5+0.5*sin(π/2)=1, and at 0.75 it is 0.
			newColor.a = 0.5f + 0.5f * Mathf.Sin(2 * Mathf.PI * Time.time);
			
			GUI.color = newColor;
			GUI.Box(nextButtonRect, GUIContent.none, styleBlink);
			GUI.color = oldColor;
		}
	}
	
	/// <summary>
	/// Area labels are shown only while the free camera is idle. Locked areas stay unnamed.
	/// </summary>
	public void DrawNames()
	{		
		if ((!cameraControl.IsBusy) && (selectedBehaviour == null))
		{
			foreach (InteractionArea a in interactiveAreas)
			{
				if (a.IsLocked == false)
					a.ShowName();
			}
		}
	}
	
	/// <summary>
	/// Last touch in GUI space (origin at top-left), shared by all gesture handlers.
	/// </summary>
	private Vector2 cursorPosition = Vector2.zero;
	
	
	/// <summary>
	/// A drag and a pinch exclude each other. Whichever begins first blocks the other until its End
	/// event.
	/// </summary>
	private bool isDragging = false;
	private bool isPinching = false;
	
	/// <summary>
	/// Static FingerGestures events outlive this component, so every handler added here is removed
	/// in DeinitFingerGestures.
	/// </summary>
	private void InitFingerGestures()
	{
		FingerGestures.OnFingerTap += HandleFingerGesturesOnTap;
		
		FingerGestures.OnFingerDragBegin += HandleFingerGesturesOnDragBegin;
		FingerGestures.OnFingerDragEnd += HandleFingerGesturesOnDragEnd;
		FingerGestures.OnFingerDragMove += HandleFingerGesturesOnDragMove;
		
		FingerGestures.OnPinchBegin += HandleFingerGesturesOnPinchBegin;
		FingerGestures.OnPinchMove += HandleFingerGesturesOnPinchMove;
		FingerGestures.OnPinchEnd += HandleFingerGesturesOnPinchEnd;
		
		FingerGestures.OnFingerStationary += HandleFingerGesturesOnFingerStationary;
	}
	
	
	private void DeinitFingerGestures()
	{
		FingerGestures.OnFingerTap -= HandleFingerGesturesOnTap;
		
		FingerGestures.OnFingerDragBegin -= HandleFingerGesturesOnDragBegin;
		FingerGestures.OnFingerDragEnd -= HandleFingerGesturesOnDragEnd;
		FingerGestures.OnFingerDragMove -= HandleFingerGesturesOnDragMove;
		
		FingerGestures.OnPinchBegin -= HandleFingerGesturesOnPinchBegin;
		FingerGestures.OnPinchMove -= HandleFingerGesturesOnPinchMove;
		FingerGestures.OnPinchEnd -= HandleFingerGesturesOnPinchEnd;
		
		FingerGestures.OnFingerStationary -= HandleFingerGesturesOnFingerStationary;
	}
	
	
	/// <summary>
	/// Handles taps from finger 0 only. With nothing selected, a tap picks an area and moves focus
	/// to it. With a selection, the tap goes to each enabled behaviour as a touch-down.
	/// </summary>
	private void HandleFingerGesturesOnTap(int fingerIndex, Vector2 fingerPos)
	{
		if(fingerIndex!=0) return;
		
		if (isDragging || isPinching)
			return;
		
		if (cameraControl.IsBusy || Freeze)
			return;
		
		// Flips from screen space to GUI space. Example: Screen.height 1080 and finger y 100 give
		// cursorPosition.y 980.
		cursorPosition = fingerPos;
		cursorPosition.y = (Screen.height-cursorPosition.y);
		
		// A tap that fires inside a drag is ignored.
		if (!touched)
		{			
			if (selectedBehaviour == null)
			{
				InteractionArea clickObj = TraceGameObjects(cursorPosition);
				
				if (ChangeFocus(clickObj) == false)
					return;
			}
			else
			{
				foreach(GameBehaviour gb in selectedBehaviour)
				{
					if(!gb.enabled) continue;

					gb.OnTouchEvent(cursorPosition, true);
				}
			}
		}
	}
	
	
	/// <summary>
	/// A touch-down goes to the selected behaviours. If none of them handles it, a camera pan
	/// starts instead.
	/// </summary>
	private void HandleFingerGesturesOnDragBegin(int fingerIndex, Vector2 fingerPos, Vector2 startPos)
	{
		if(fingerIndex!=0) return;
		
		if (isDragging || isPinching)
			return;
		
		// Set before the busy/Freeze test, so the matching DragEnd still clears it even when this
		// drag is ignored.
		isDragging = true;
		
		if (cameraControl.IsBusy || Freeze)
			return;
		
		cursorPosition = fingerPos;
		cursorPosition.y = (Screen.height-cursorPosition.y);
		
		bool handled = false;
		
		// The first DragBegin claims the touch. DragMove acts only while touched is true.
		if (!touched)
		{
			touched = true;
			
			if (selectedBehaviour != null)
			{
				foreach(GameBehaviour gb in selectedBehaviour)
				{
					if(!gb.enabled) continue;
					
					if(gb.OnTouchEvent(cursorPosition, true))
					{
						handled=true;
					}
				}
			}
		}
		
		// Every behaviour still receives the event; the camera pans only if none returned true.
		// This also runs when a drag begins while touched is already set.
		if (!handled)
			cameraControl.Move( Vector2.zero, CameraTargetControl.CameraEvent.START);
	}
	
	private void HandleFingerGesturesOnDragMove(int fingerIndex, Vector2 fingerPos, Vector2 delta)
	{
		if(fingerIndex!=0) return;
		
		if (!isDragging)
			return;
		
		if (cameraControl.IsBusy || Freeze)
			return;
		
		// A drag that started while the camera was busy or frozen never set touched, so it cannot
		// pan the view.
		if (!touched)
		{
			// do nothing, the drag event is active but should not affect the view
			return;
		}
		
		cursorPosition = fingerPos;
		cursorPosition.y = (Screen.height-cursorPosition.y);
		
		bool handled = false;
		
		if(null != selectedBehaviour)
		{
			foreach(GameBehaviour gb in selectedBehaviour)
			{
				if(!gb.enabled) continue;
				
				if(gb.OnMoveEvent(cursorPosition))
				{
					handled=true;
				}
			}
		}
		
		if (!handled)
			cameraControl.Move(delta, CameraTargetControl.CameraEvent.ACTIVE);
	}
	
	private void HandleFingerGesturesOnDragEnd(int fingerIndex, Vector2 fingerPos)
	{			
		if(fingerIndex!=0) return;
		
		if (!isDragging)
			return;
		
		isDragging = false;
		
		// Drops the claim on the touch, so a drag that ends during a camera flight does not leave
		// the next drag blocked.
		if (cameraControl.IsBusy || Freeze)
		{
			touched = false;
			return;
		}
		
		cursorPosition = fingerPos;
		cursorPosition.y = (Screen.height-cursorPosition.y);
		
		bool handled = false;
		
		if (touched)
		{
			touched = false;
			
			if (selectedBehaviour != null)
			{
				foreach(GameBehaviour gb in selectedBehaviour)
				{
					if(!gb.enabled) continue;
					
					if(gb.OnTouchEvent(cursorPosition, false))
					{
						handled=true;
					}
				}
			}
		}
		
		if (!handled)
			cameraControl.Move( Vector2.zero, CameraTargetControl.CameraEvent.END);
	}
	
	/// <summary>
	/// A finger held still stops any leftover camera glide.
	/// </summary>
	private void HandleFingerGesturesOnFingerStationary(int fingerIndex, Vector2 fingerPos, float elapsedTime)
	{
		if (cameraControl.IsBusy || Freeze)
			return;
		
		cameraControl.StopMovement();
	}
		
	
	/// <summary>
	/// Pinch gestures carry no finger index. They only raise or lower the camera through the
	/// START/ACTIVE/END sequence.
	/// </summary>
	private void HandleFingerGesturesOnPinchBegin(Vector2 fingerPos1, Vector2 fingerPos2)
	{
		if (isDragging || isPinching)
			return;
		
		isPinching = true;
		
		if (cameraControl.IsBusy || Freeze)
			return;
		
		cameraControl.ChangeHeight(0, CameraTargetControl.CameraEvent.START);
	}
	
	private void HandleFingerGesturesOnPinchMove(Vector2 fingerPos1, Vector2 fingerPos2, float delta)
	{
		if (!isPinching)
			return;
		
		if (cameraControl.IsBusy || Freeze)
			return;
		
		cameraControl.ChangeHeight(delta, CameraTargetControl.CameraEvent.ACTIVE);
	}
	
	private void HandleFingerGesturesOnPinchEnd(Vector2 fingerPos1, Vector2 fingerPos2)
	{
		if (!isPinching)
			return;
		
		isPinching = false;
		
		if (cameraControl.IsBusy || Freeze)
			return;
		
		cameraControl.ChangeHeight(0, CameraTargetControl.CameraEvent.END);
	}
	
	//--------------------------------------------------------------------
	//Picking helper methods:
	
	private InteractionArea TraceGameObjects(Vector2 screenPosition)
	{	
		// perform a ray intersection test with any registered geometry
		return PickGameObject(screenPosition);		
	}
	
	/// <summary>
	/// Icon hits win at once, in list order. Otherwise the nearest plane hit in front of the camera
	/// (smallest non-negative ray parameter) is chosen, and only among areas that carry a
	/// GameBehaviour. Inactive and locked areas are skipped.
	/// </summary>
	private InteractionArea PickGameObject(Vector2 screenPosition)
	{
		// The caller passes GUI-space y, so it is flipped back to screen space for
		// ScreenPointToRay. ClickedIcon still receives the GUI-space position.
		Vector3 MousePos = new Vector3(screenPosition.x, Screen.height-screenPosition.y);
		Ray ray = Camera.main.ScreenPointToRay(MousePos);	
		
		InteractionArea result = null;
		float minParamT = float.MaxValue;	
		
		foreach (InteractionArea iArea in interactiveAreas)
		{
			if (iArea.gameObject.activeSelf == false)
			{
				continue;
			}
			
			if(iArea.IsLocked)
			{
				continue;
			}

			//Check for touching the symbol
			if(iArea.ClickedIcon(screenPosition))
			{
				result = iArea;
				break;
			}

			//Check for the plane			
			float paramT;
			// Example: two planes hit at t=4 and t=2.5 give the second area. A hit at t=-1 lies
			// behind the camera and is ignored.
			if(iArea.IntersectRay(ray, out paramT) == true &&
				paramT >= 0 &&
				paramT < minParamT &&
				iArea.GetComponent<GameBehaviour>() != null)
			{
					result = iArea;
					minParamT = paramT;
			}
		}
		
		if (result != null)
			Debug.Log("IC:PickGameObject: "+result);
		
		return result;
	}

	//----------------------------------------------------------------------------
	// Focus handling

	bool SetFocus(InteractionArea newFocus, bool immediate)
	{
		// OnDeselect runs on every selected behaviour, enabled or not, before focus moves. It runs
		// even when ChangeFocus then declines because the target is already focused.
		if(null != selectedBehaviour)
		{
			foreach(GameBehaviour gb in selectedBehaviour)
			{
				gb.OnDeselect(gameData, mainHUD);
			}
		}

		if(ChangeFocus(newFocus) == false)
		{
			return false;
		}

		// Immediate focus snaps the camera instead of flying. Setting camMoving makes the next
		// idle DoUpdate call OnSelect.
		if(immediate)
		{
			cameraControl.AlignFreeCameraToTargetPosition();
			cameraControl.SetToTargetPosition();
			camMoving = true;
		}

		return true;
	}

	/// <summary>
	/// Returns false and does nothing when the target is already focused. Otherwise it leaves the
	/// old area, enters the new one, raises OnFocusChange, updates the location and marks the day
	/// info stale. Passing null returns to the free camera.
	/// </summary>
	bool ChangeFocus(InteractionArea newFocus) {
		if(focusObject == newFocus)
		{
			return false;
		}

		// Leaving an area unlocks camera movement and drops the selection. If the area is a
		// QuestActor, an NPC_VISIT quest event is reported for it.
		if(null != focusObject)
		{
			cameraControl.DisableMovement = false;
			
			selectedBehaviour = null;
			
			// Event
			QuestActor questActor = focusObject.GetComponent<QuestActor>();
			if(null != questActor)
			{
				questManager.OnQuestEvent(questActor, QuestEvent.Type.NPC_VISIT, questActor, null);
			}
		}

		focusObject = newFocus;
		
		if(null != focusObject)
		{
			cameraControl.DisableMovement = true;

			// Areas with no GameBehaviour leave selectedBehaviour null. The camera then stays
			// locked but no target is set and no sound plays.
			selectedBehaviour = focusObject.GetComponents<GameBehaviour>();
			if(null != selectedBehaviour && selectedBehaviour.Length == 0)
			{
				selectedBehaviour = null;
			}

			if (null != selectedBehaviour)
			{
				InteractionArea ia = focusObject.GetComponent<InteractionArea>();
				if (ia != null)
				{
					cameraControl.SetTarget(ia.GetWorldPoint());
					SoundPlayer.Instance.OnSoundEvent(SoundPlayer.Type.SWIPE, null);
				}
			}
			
			focusObject.OnVisit();
		}

		// Listeners receive null when focus is cleared.
		if(OnFocusChange != null)
		{
			OnFocusChange(focusObject != null ? focusObject.gameObject : null);
		}

		// A focused area supplies its own location id, while the free camera uses the nearest
		// LocationName.
		if(focusObject != null)
		{
			currentLocation = focusObject.LocaID;
		}
		else if (null != locationNames)
		{
			UpdateLocationName();
		}
		else
		{
			currentLocation = null;
		}

		// Forces OnHUDUpdate to rebuild the day-info text for the new location.
		dayInfoString = null;
		return true;
	}
	
	/// <summary>
	/// Linear nearest-neighbour search over locationNames by distance to the main camera. Ties keep
	/// the earlier entry. The day info is marked stale only when the chosen id differs from the
	/// current one.
	/// </summary>
	void UpdateLocationName()
	{
		// Check cam to locations
		
		Vector3 camPos = Camera.main.transform.position;
		
		LocationName result = null;
		float minDistance = float.MaxValue;
		
		foreach (LocationName item in locationNames)
		{
			float distance = item.GetDistanceTo(camPos);
			
			if(distance < minDistance)
			{
				result = item;
				minDistance = distance;
			}
		}
		
		if(result != null)
		{
			// CompareTo is ordinal-insensitive culture comparison. A result of 0 means the same
			// id, so nothing is invalidated.
			if (currentLocation == null || currentLocation.CompareTo(result.LocaID) != 0)
			{
				currentLocation = result.LocaID;
				dayInfoString = null;
			}
		}
	}
	
	/// <summary>
	/// Forwards the day change to every GameBehaviour in the scene, active or not found, and
	/// refreshes the date text.
	/// </summary>
	public void OnChangeDay()
	{
		GameBehaviour[] behaviours = (GameBehaviour[])FindObjectsOfType(typeof(GameBehaviour));
		foreach(GameBehaviour gb in behaviours)
		{
			gb.OnChangeDay();
		}
		
		dayInfoString = null;
	}
	
	//----------------------------------------------------------------------------
	//IO
	public void OnGameLoaded(GameData gameData)
	{
		// Order of loading: areas first, then behaviours, then the inventory, and finally the
		// camera position restored from the save.
		foreach(InteractionArea iArea in interactiveAreas)
		{
			iArea.OnGameLoaded(gameData);
		}
		
		GameBehaviour[] gameBehaviours = (GameBehaviour[])FindObjectsOfType(typeof(GameBehaviour));
		foreach(GameBehaviour gb in gameBehaviours)
		{
			gb.OnGameLoaded(gameData);
		}

		// Runs after the behaviours load, so the player inventory re-initialises against restored
		// state.
		playerInventory.OnInitGame();

		cameraControl.SetPosition(gameData.Position);
	}
	
	/// <summary>
	/// Areas and behaviours write their state into the given GameData. The camera position and the
	/// dolphin flag are then copied in from this session.
	/// </summary>
	public void OnGameSave(GameData gameData)
	{
		foreach(InteractionArea iArea in interactiveAreas)
		{
			iArea.OnGameSave(gameData);
		}
		
		GameBehaviour[] gameBehaviours = (GameBehaviour[])FindObjectsOfType(typeof(GameBehaviour));
		foreach(GameBehaviour gb in gameBehaviours)
		{
			gb.OnGameSave(gameData);
		}
		
		gameData.Position = cameraControl.GetPosition();
		// UnlockDolphinsForOcean sets the flag on the session GameData, which may be a different
		// object from the save target passed in.
		gameData.HasOceanDolphins = this.gameData.HasOceanDolphins;
	}
	
	public void UnlockDolphinsForOcean()
	{
		gameData.HasOceanDolphins = true;
	}

	/// <summary>
	/// Copies the HUD layout rects into the inventory. Slot elements must be named
	/// "Inventory.Slot0" up to NumSlots-1. The Exit rect is shared statically with every
	/// GameBehaviour.
	/// </summary>
	private void OnHUDLayoutDone(IMenu menu)
	{
		playerInventory.SetInventoryRect(menu["Inventory"].Rect);
		for (int i = 0; i < playerInventory.NumSlots; ++i)
		{
			string name = string.Format("Inventory.Slot{0}", i);
			playerInventory.SetSlot(i, menu[name].Rect);
		}

		GameBehaviour.ExitButton = menu["Exit"].Rect;
	}

	/// <summary>
	/// Turns the flags from the last DrawGUI into menu states. With no selection only ExitGame is
	/// usable. With a selection, exactly one of Next and Exit is enabled.
	/// </summary>
	private void OnHUDUpdate(IMenu menu)
	{
		IElement btnNext = mainHUD["Next"];
		IElement btnExit = mainHUD["Exit"];

		if(selectedBehaviour == null)
		{
			btnExit.State = State.Disabled;
			btnNext.State = State.Disabled;
			mainHUD["ExitGame"].State = State.Enabled;
		}
		else
		{
			if(useNextButton)
			{
				btnNext.State = State.Enabled;
				btnExit.State = State.Disabled;
			}
			else
			{
				btnNext.State = State.Disabled;
				btnExit.State = State.Enabled;
			}
			mainHUD["ExitGame"].State = State.Disabled;
		}

		// hideUI takes precedence over disableUI, matching the order in DrawGUI.
		if(hideUI)
		{
			mainHUD.State = State.Disabled;
		}
		else if(disableUI)
		{
			mainHUD.State = State.Passive;
		}
		else
		{
			mainHUD.State = State.Enabled;
		}

		// The inventory is passive while nothing is selected, so it stays visible but inactive.
		if(hideInventory)
		{
			userInventory.State = State.Disabled;
		}
		else if(disableUI || null == selectedBehaviour)
		{
			userInventory.State = State.Passive;
		}
		else
		{
			userInventory.State = State.Enabled;
		}

		// Rebuilt only when marked stale, so the quest progress query does not run every frame.
		if(null == dayInfoString)
		{
			UpdateDayInfoString();

			menu["DayInfo"].Text = dayInfoString;
		}
	}

	/// <summary>
	/// Lets each selected behaviour customise any HUD element as it is drawn.
	/// </summary>
	private void OnGUIElementDraw(IElement element)
	{
		if(null == selectedBehaviour) return;
		
		foreach(GameBehaviour gb in selectedBehaviour)
		{
			gb.OnGUIElementDraw(element);
		}		
	}

	/// <summary>
	/// Deselects, drops focus and clears the camera target. Returns false when nothing is selected,
	/// which leaves the click unhandled.
	/// </summary>
	private bool OnExitClicked(IElement element)
	{
		if(null == selectedBehaviour) return false;

		foreach(GameBehaviour gb in selectedBehaviour)
		{
			gb.OnDeselect(gameData, mainHUD);
		}

		// ChangeFocus(null) also fires the NPC_VISIT event for a QuestActor area being left.
		ChangeFocus(null);
		cameraControl.InvalidateTarget();

		SoundPlayer.ButtonClick();

		return true;
	}
	
	/// <summary>
	/// Every selected behaviour gets OnContinue, enabled or not.
	/// </summary>
	private bool OnNextClicked(IElement element)
	{
		if(null == selectedBehaviour) return false;
		
		foreach(GameBehaviour gb in selectedBehaviour)
		{
			gb.OnContinue(gameData);
		}		

		SoundPlayer.ButtonClick();
		return true;
	}

	/// <summary>
	/// The first behaviour that claims the click stops the search. Behaviours later in
	/// GetComponents order never see it.
	/// </summary>
	private bool OnContextButtonClick(IElement element)
	{
		if(null != selectedBehaviour)
		{
			foreach (GameBehaviour gb in selectedBehaviour)
			{
				if(gb.OnContextButtonClick(element))
				{
					SoundPlayer.ButtonClick();
					return true;
				}
			}
		}
		
		return false;
	}

	/// <summary>
	/// Produces "weekday,date", then the location name and the quest progress, each on its own line
	/// when present.
	/// </summary>
	private void UpdateDayInfoString()
	{
		StringBuilder sb = new StringBuilder();
		sb.Append(LocaMgr.GetLocaText(gameData.CurrentWeekDay));
		sb.Append(",");
		sb.Append(gameData.CurrentDate);

		if (currentLocation != null)
		{
			sb.Append("\n");
			sb.Append(LocaMgr.GetLocaText(currentLocation));
		}

		if (showQuestProgress)
		{
			sb.Append("\n");
			sb.Append(questManager.GetProgressInfo());
		}

		dayInfoString = sb.ToString();
	}
	
	/// <summary>
	/// Quest changes only mark the text stale. OnHUDUpdate rebuilds it.
	/// </summary>
	private void OnQuestUpdate()
	{
		dayInfoString = null;
	}
}
