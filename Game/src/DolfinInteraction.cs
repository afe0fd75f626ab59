/*
 * Runs the player's interaction with two dolphins: picking one with a screen ray, dragging fish or
 * medicine onto it, stroking it, and training tricks. A state field drives the flow. It is INVALID
 * while the object is not selected, NONE after OnSelect, DOLFIN_NEAR once a dolphin is picked, and
 * SELECT_TRICK, DRAW_TRICK and PLAYBACK_TRICK after the train button is clicked. Touch and move
 * events, DrawGUI and Update each branch on that state, and ActiveControl and ActiveStats resolve
 * the selected index. Trick progress is a per-dolphin count of successful tries, integer-divided
 * by TriesPerTrick, which is saved and loaded through GameData along with the dolphin stats.
 */
using Game;
using UnityEngine;
using cGUI;

public class DolfinInteraction : GameBehaviour
{
	// public
	public float CameraLerpScale = 0.8f;
	/// <summary>
	/// Seconds of continuous stroking per Mood increase; HandleStroking carries any overshoot into
	/// the next period.
	/// </summary>
	public float StrokeTime = 3.0f;

	public GameObject DolfinLeft = null;
	public GameObject DolfinRight = null;
	/// <summary>
	/// Both positions are local offsets, turned into world targets with this transform's
	/// TransformPoint.
	/// </summary>
	public Vector3 DolfinNearPos = Vector3.zero;
	public Vector3 DolfinTrickPos = Vector3.zero;

	public ItemComponent fishItem = null;
	public ItemComponent medicineItem = null;
	public ItemComponent bucketItem = null;
	public ItemComponent whistleItem = null;

	public Texture2D fishIcon = null;
	/// <summary>
	/// Indexed by NumUsesForFish - numUsesLeft - 1; with 5 uses, 4 left draws entry 0 and 1 left
	/// draws entry 3.
	/// </summary>
	public Texture2D[] fishBucketIcons = null;

	public int NumUsesForFish = 5;

	public Texture2D TrickButton = null;

	/// <summary>
	/// Successful tries on the lowest selectable trick before the next trick becomes the lowest
	/// selectable one.
	/// </summary>
	public int TriesPerTrick = 3;

	public AnimationClip trickFailedAnim = null;

	// "level script"
	private struct Dolfin
	{
		public readonly InteractionArea area;
		public readonly DolfinControl control;
		public readonly DolfinStats stats;
		public readonly bool isLeft;

		/// <summary>
		/// Fetches the three components once, so each array entry holds fixed references after
		/// Awake.
		/// </summary>
		public Dolfin(GameObject dolfin, bool isLeft)
		{
			this.area = dolfin.GetComponent<InteractionArea>();
			this.control = dolfin.GetComponent<DolfinControl>();
			this.stats = dolfin.GetComponent<DolfinStats>();
			this.isLeft = isLeft;
		}
	}
	/// <summary>
	/// Index 0 is the left dolphin and 1 the right; selectedDolfin, succesfulTricks and GameData's
	/// DolfinL/DolfinR use the same indices.
	/// </summary>
	private Dolfin[] dolfin = new Dolfin[2];
	public int debugKnowTricks = 0;
	/// <summary>
	/// -1 means no dolphin is selected, and then ActiveControl and ActiveStats return null.
	/// </summary>
	private int selectedDolfin = -1;
	/// <summary>
	/// Per-dolphin count of successful tries; with TriesPerTrick 3, a count of 7 gives lowest
	/// selectable trick 7/3 = 2 and try index 7 - 6 = 1.
	/// </summary>
	private int[] succesfulTricks = new int[2];
	private int selectedTrick = -1;
	private InteractionState interactionState = InteractionState.INVALID;
	private bool canCallDolfins = false;
	/// <summary>
	/// Recomputed every Update from each control's IsBusy; touch and move events are ignored while
	/// it is set.
	/// </summary>
	private bool dolfinsBusy = false;

	// inventory
	private PlayerInventory playerInventory = null;
	private ItemComponent foodItemInstance = null;
	private int numUsesLeft = 0;
	/// <summary>
	/// (-1, -1) means no food drag is in progress; this sentinel is checked before starting,
	/// continuing and drawing a drag.
	/// </summary>
	private Vector2 dragItemPos = Vector2.zero;
	/// <summary>
	/// Filled by GetSlotRect in CheckFoodItem and used by DrawGUI to place the remaining-uses
	/// label.
	/// </summary>
	private Rect foodItemInventoryRect = new Rect();
	private bool foodItemVisibleInInventory = false;

	// stroking
	private float strokeTime = 0.0f;

	// camera
	private Vector3 cameraTarget = Vector3.zero;
	
	// tricks
	private bool dolfinTricksUnlocked = false;
	private DolfinTricks dolfinTricks = null;
	/// <summary>
	/// Update reacts only when CurrentResult differs from this, so it is reset to NONE whenever
	/// trick selection starts.
	/// </summary>
	private DolfinTricks.Result lastResult = DolfinTricks.Result.NONE;

	// particles
	private ParticleSystem strokeParticles = null;

	// save system
	private Interaction defaultInteraction = null;

	/// <summary>
	/// The HUD element named "Donate", reused as the train button while this interaction is
	/// selected.
	/// </summary>
	private IElement btnTrain = null;

	/// <summary>
	/// The state starts as INVALID, so Update only keeps everything deselected until OnSelect runs.
	/// </summary>
	private void Awake()
	{
		dolfin[0] = new Dolfin(DolfinLeft, true);
		dolfin[1] = new Dolfin(DolfinRight, false);
		dolfinTricks = GetComponent<DolfinTricks>();
		lastResult = DolfinTricks.Result.NONE;
		if(null == strokeParticles)
		{
			strokeParticles = GetComponentInChildren<ParticleSystem>();
			strokeParticles.Stop();
		}

		defaultInteraction = this.GetComponent< Interaction >();

		interactionState = InteractionState.INVALID;
	}

	public override void OnSelect(GameData gameData, IMenu hud)
	{
		// The aim point sits one unit in front of the camera at selection time; LateUpdate blends
		// from it during tricks.
		cameraTarget = Camera.main.transform.position;
		cameraTarget += Camera.main.transform.forward;
		interactionState = InteractionState.NONE;
		selectedDolfin = -1;
		dolfinsBusy = false;

		// Calling is allowed by default; only a configured whistleItem makes it depend on the
		// inventory.
		canCallDolfins = true;
		playerInventory = null;
		foodItemInstance = null;
		numUsesLeft = 0;
		dragItemPos.Set(-1, -1);

		// update UI for shop
		btnTrain = hud["Donate"];
		if(dolfinTricksUnlocked)
			btnTrain.State = State.Enabled;
		else
			btnTrain.State = State.Hidden;

		// inventory
		InventoryComponent inventory = InventoryComponent.GetPlayerInventory();
		if(null != inventory)
		{
			playerInventory = inventory.GetComponent<PlayerInventory>();
			if(null != whistleItem)
				canCallDolfins = inventory.HasItem(whistleItem);
			// CheckFoodItem needs playerInventory to be set first, because it calls GetSlotRect on
			// it.
			CheckFoodItem();
			// Each selection starts a found food item at its full use count.
			if(null != foodItemInstance)
				numUsesLeft = NumUsesForFish;
			// Lets the inventory draw the partly used food as a bucket icon.
			playerInventory.OnRenderItemCallback = RenderItemCallback;
		}

		lastResult = DolfinTricks.Result.NONE;
	}

	/// <summary>
	/// Looks for fish first and checks medicine only when no fish instance is found. It records the
	/// slot rectangle and whether that slot is visible. It runs from OnSelect and from every Update
	/// while the state is NONE.
	/// </summary>
	private void CheckFoodItem()
	{
		InventoryComponent inventory = InventoryComponent.GetPlayerInventory();
		foodItemVisibleInInventory = false;
		foodItemInstance = null;
		if(null != fishItem)
		{
			int idx = inventory.FindItem(fishItem);
			if(idx != -1)
			{
				foodItemInstance = inventory.GetItem(idx);
				if(null != foodItemInstance)
				{
					foodItemVisibleInInventory = playerInventory.GetSlotRect(idx, out foodItemInventoryRect);
				}
			}
		}

		if(null == foodItemInstance && null != medicineItem)
		{
			int idx = inventory.FindItem(medicineItem);
			if(idx != -1)
			{
				foodItemInstance = inventory.GetItem(idx);
				if(null != foodItemInstance)
				{
					foodItemVisibleInInventory = playerInventory.GetSlotRect(idx, out foodItemInventoryRect);
				}
			}
		}
	}

	/// <summary>
	/// Resets both dolphins' stats and trick counts and locks training again.
	/// </summary>
	public override void OnNewGame()
	{
		base.OnNewGame();

		dolfinTricksUnlocked = false;
		foreach(Dolfin d in dolfin)
			d.stats.Reset();
		succesfulTricks[0] = 0;
		succesfulTricks[1] = 0;
	}

	/// <summary>
	/// Steps back one level: from a near dolphin to no selection, or from trick selection to the
	/// near dolphin, which swims back to DolfinNearPos.
	/// </summary>
	public override void OnContinue(GameData gameData)
	{
		if(InteractionState.DOLFIN_NEAR == interactionState)
		{
			OnSelectDolfin(-1);
			interactionState = InteractionState.NONE;
			if(dolfinTricksUnlocked)
				btnTrain.State = State.Enabled;
		}
		else if(InteractionState.SELECT_TRICK == interactionState)
		{
			ActiveControl.ChangeState(DolfinControl.State.IdleNear);
			ActiveControl.SetTargetPosition(transform.TransformPoint(DolfinNearPos));

			interactionState = InteractionState.DOLFIN_NEAR;
			if(dolfinTricksUnlocked)
			{
				// The button is highlighted only when the dolphin has saturation left to do
				// tricks.
				if(ActiveStats.CanDoTricks())
					btnTrain.State = State.Highlighted;
				else
					btnTrain.State = State.Enabled;
			}
		}
	}

	/// <summary>
	/// Setting INVALID makes the next Update deselect the dolphin and stop the particles.
	/// </summary>
	public override void OnDeselect(GameData gameData, IMenu hud)
	{
		interactionState = InteractionState.INVALID;
		if(null != playerInventory)
		{
			playerInventory.OnRenderItemCallback = null;
		}

		// A food item whose count is below NumUsesForFish has been partly used, so it is swapped
		// for the bucket; an untouched item is kept.
		if(null != foodItemInstance && numUsesLeft != NumUsesForFish)
			ExchangeFoodItem();

		if(null != dolfinTricks)
			dolfinTricks.SetActiveDolfin(null);

		if(null != QuestActor)
		{
			if(AreDolfinStatsBad())
				QuestActor.OnQuestEvent(QuestEvent.Type.DOLFIN_STATS_BAD, null, null);
			else
				QuestActor.OnQuestEvent(QuestEvent.Type.DOLFIN_STATS_GOOD, null, null);
		}

		// OnDeselect relies on btnTrain having been set by OnSelect.
		btnTrain.State = State.Hidden;
		btnTrain = null;
	}

	/// <summary>
	/// Returns true only when a press in NONE picks a dolphin. In DOLFIN_NEAR, a press starts a
	/// drag if the inventory item under it is the current food, and a release either feeds or stops
	/// stroking.
	/// </summary>
	public override bool OnTouchEvent(Vector2 pos, bool down)
	{
		if(dolfinsBusy)
			return false;

		switch(interactionState)
		{
			case InteractionState.NONE:
				if(true == down)
				{
					if(canCallDolfins)
						return PickDolfin(pos);
				}
				break;
			case InteractionState.DOLFIN_NEAR:
				// A press only starts a drag when none is in progress.
				if(true == down && dragItemPos.x == -1 && dragItemPos.y == -1)
				{
					ItemComponent item = playerInventory.PickItem(pos);
					if(null != item && item == foodItemInstance)
					{
						dragItemPos = pos;
					}
				}

				if(false == down)
				{
					if(dragItemPos.x != -1 && dragItemPos.y != -1)
						HandleFoodItem(pos, false);
					else
						HandleStroking(pos, false);
				}
				break;
			case InteractionState.DRAW_TRICK:
				dolfinTricks.OnTouchEvent(pos, down, selectedTrick);
				break;
		}
		return false;
	}

	/// <summary>
	/// Returns true whenever a dolphin is selected and not busy, whichever state handles the move.
	/// </summary>
	public override bool OnMoveEvent(Vector2 pos)
	{
		if( selectedDolfin == -1 || dolfinsBusy )
			return false;

		switch(interactionState)
		{
			case InteractionState.DOLFIN_NEAR:
				if(dragItemPos.x == -1 && dragItemPos.y == -1)
				{
					// The y flip used for ray picking is not applied to dragItemPos, which stays
					// in the coordinates that ShowDragItem draws with.
					pos.y = Screen.height - pos.y;
					// Stroking continues only while the pointer stays over the selected dolphin;
					// moving onto the other dolphin or the water stops it.
					if(GetPickedDolfin(pos) == selectedDolfin)
						HandleStroking(pos, true);
					else
						HandleStroking(pos, false);
				}
				else
				{
					HandleFoodItem(pos, true);
				}
				break;
			case InteractionState.DRAW_TRICK:
				dolfinTricks.OnMoveEvent(pos, selectedTrick);
				break;
		}

		return true;
	}
	public override void OnChangeDay()
	{
		for(int i = 0; i < dolfin.Length; i++)
		{
			dolfin[i].stats.OnChangeDay();
		}
	}

	/// <summary>
	/// True if either dolphin reports bad stats.
	/// </summary>
	public bool AreDolfinStatsBad()
	{
		for(int i = 0; i < dolfin.Length; i++)
		{
			if(dolfin[i].stats.HasBadStats())
				return true;
		}
		return false;
	}

	public void UnlockDolfinTricks()
	{
		dolfinTricksUnlocked = true;
	}

	/// <summary>
	/// Fills saturation to the maximum and snaps the bars so they do not animate up.
	/// </summary>
	public void SaturateDolfins()
	{
		for(int i = 0; i < dolfin.Length; i++)
		{
			dolfin[i].stats.SetValue(DolfinStats.Attribute.Saturation, DolfinStats.MAX_ATTRIBUTE_VALUE);
			dolfin[i].stats.DisableValueAnimations();
		}
	}

	/// <summary>
	/// While INVALID, this runs every frame, and OnSelectDolfin(-1) returns early once nothing is
	/// selected.
	/// </summary>
	private void Update()
	{
		if(InteractionState.INVALID == interactionState)
		{
			OnSelectDolfin(-1);
			interactionState = InteractionState.INVALID;	// deselecting the dolfin set NONE
			if(null != strokeParticles && strokeParticles.isPlaying)
				strokeParticles.Stop();
			return;
		}

		dolfinsBusy = false;
		for(int i = 0; i < dolfin.Length; i++)
		{
			if(dolfin[i].control.IsBusy())
				dolfinsBusy = true;
		}

		// SUCCESS moves on to playback and FAILED plays the fail reaction; other results only
		// update lastResult.
		if(InteractionState.DRAW_TRICK == interactionState)
		{
			DolfinTricks.Result result = dolfinTricks.CurrentResult;
			if(result != lastResult)
			{
				switch(result)
				{
					case DolfinTricks.Result.SUCCESS:
						interactionState = InteractionState.PLAYBACK_TRICK;
						break;
					case DolfinTricks.Result.FAILED:
						ShowFailedAnim();
						break;
				}
				lastResult = result;
			}
		}

		// Re-reading the inventory in NONE picks up a newly gained fish or medicine; the count
		// refills only from 0, so a partial count is kept.
		if(InteractionState.NONE == interactionState)
		{
			CheckFoodItem();
			if(null != foodItemInstance && 0 == numUsesLeft)
				numUsesLeft = NumUsesForFish;
		}

		// The default interaction is enabled only while no dolphin is engaged.
		if(InteractionState.NONE == interactionState && false == defaultInteraction.enabled)
			defaultInteraction.enabled = true;
		else if(InteractionState.NONE != interactionState && true == defaultInteraction.enabled)
			defaultInteraction.enabled = false;
	}

	/// <summary>
	/// After a negative sound, the state returns to SELECT_TRICK, either when the custom animation
	/// finishes or at once if there is none.
	/// </summary>
	private void ShowFailedAnim()
	{
		SoundPlayer.Instance.OnSoundEvent(SoundPlayer.Type.NEGATIVE, null);
		if(trickFailedAnim)
		{
			ActiveControl.PlayCustomAnim(trickFailedAnim, OnFailAnimFinished);
		}
		else
		{
			OnFailAnimFinished();
		}
	}

	private void OnFailAnimFinished()
	{
		interactionState = InteractionState.SELECT_TRICK;
	}

	/// <summary>
	/// During a trick, the camera looks at a point between cameraTarget and the bone. With scale
	/// 0.8 and t 0.25, it uses 0.2 when the state is IdleNear and 0.6 otherwise. When t is outside
	/// 0..1, the full 0.8 is used.
	/// </summary>
	private void LateUpdate()
	{
		if(null != ActiveControl && ActiveControl.IsPlayingTrick() && null != ActiveControl.targetBone)
		{
			float scale = CameraLerpScale;

			float t = ActiveControl.GetTransitionValue();
			if(0.0f <= t && 1.0f >= t)
			{
				if(DolfinControl.State.IdleNear == ActiveControl.CurrentState)
					scale *= t;
				else
					scale *= ( 1.0f - t );
			}

			Vector3 target = Vector3.Lerp(cameraTarget, ActiveControl.targetBone.transform.position, scale);
			Camera.main.transform.LookAt(target);
		}
	}

	protected override void DrawGUI()
	{
		bool isDragging = false;
		if(null != defaultInteraction)
			isDragging = defaultInteraction.IsDragging;

		// Trick selection and drawing only happen while the active dolphin is idle.
		if(null != ActiveControl && false == ActiveControl.IsBusy())
		{
			switch(interactionState)
			{
				case InteractionState.DOLFIN_NEAR:
					if(dragItemPos.x != -1 && dragItemPos.y != -1)
					{
						ShowDragItem();
						isDragging = true;
					}
					break;
				case InteractionState.SELECT_TRICK:
					// Same split as succesfulTricks: with 3 tries per trick, a count of 4 offers
					// tricks from index 1 on, with one try already done.
					int minSelectableTrickIndex = succesfulTricks[selectedDolfin] / TriesPerTrick;
					int trickTryIndex = succesfulTricks[selectedDolfin] - (minSelectableTrickIndex * TriesPerTrick);
					// -1 means nothing was chosen this frame.
					selectedTrick = dolfinTricks.DrawTrickSelection(minSelectableTrickIndex, trickTryIndex);
					if(-1 != selectedTrick)
					{
						dolfinTricks.PrepareNextTrick();
						// A dolphin with no saturation still lets a trick be chosen but goes
						// straight to the fail reaction; the finish callback is hooked only when
						// it can perform.
						if(ActiveStats.CanDoTricks())
						{
							ActiveControl.OnTrickFinished = OnTrickFinished;
							interactionState = InteractionState.DRAW_TRICK;
						}
						else
						{
							ShowFailedAnim();
						}
					}
					break;
				case InteractionState.DRAW_TRICK:
					dolfinTricks.DrawTrickArrows(selectedTrick);
					break;
			}
		}

		// The uses label is hidden while dragging or training; the depth change is undone right
		// after the label is drawn.
		if(false == isDragging && false == IsTrickInteraction() && null != foodItemInstance && true == foodItemVisibleInInventory)
		{
			GUI.depth--;
			GUI.Label(foodItemInventoryRect, string.Format("{0}x", numUsesLeft));
			GUI.depth++;
		}

		ShowDolfinStats();
	}

	public override void OnGUIElementDraw(IElement element)
	{
		base.OnGUIElementDraw(element);
		
		// Only the train button gets the custom trick texture.
		if(element != btnTrain)
			return;
		
		DrawCustomButton(element, TrickButton);
	}

	/// <summary>
	/// Sends the active dolphin to the trick spot and opens trick selection, hiding the button
	/// until it is re-enabled on return.
	/// </summary>
	public override bool OnContextButtonClick(IElement element)
	{
		if(element != btnTrain)
			return false;

		ActiveControl.ChangeState(DolfinControl.State.IdleWater);
		ActiveControl.SetTargetPosition(transform.TransformPoint(DolfinTrickPos));

		interactionState = InteractionState.SELECT_TRICK;
		lastResult = DolfinTricks.Result.NONE;
		
		btnTrain.State = State.Hidden;
		return true;
	}

	/// <summary>
	/// Centers the fish icon on the drag point, doubled when the screen is wider than 1280; a 64x64
	/// icon at 1920 wide becomes 128x128 with x = pos.x - 64.
	/// </summary>
	private void ShowDragItem()
	{
		Rect rect = new Rect();
		rect.width = fishIcon.width;
		rect.height = fishIcon.height;
		if(Screen.width > 1280)
		{
			rect.width *= 2.0f;
			rect.height *= 2.0f;
		}
		rect.x = dragItemPos.x - rect.width * 0.5f;
		rect.y = dragItemPos.y - rect.height * 0.5f;
		GUI.DrawTexture(rect, fishIcon, ScaleMode.ScaleToFit);
	}

	/// <summary>
	/// Move events call this with down true, which makes the dolphin beg and follow the drag. A
	/// release feeds the dolphin only if the flipped point hits the selected one, then clears the
	/// drag sentinel.
	/// </summary>
	private void HandleFoodItem(Vector2 pos, bool down)
	{
		if(false == down)
		{
			pos.y = Screen.height - pos.y;
			int dolfin = GetPickedDolfin(pos);
			if(dolfin == selectedDolfin)
			{
				ActiveControl.ChangeState(DolfinControl.State.IdleNear);
				OnUseFoodItem();
			}
			else
			{
				ActiveControl.ChangeState(DolfinControl.State.IdleNear, true, 0.0f);
			}
			dragItemPos.x = -1;
			dragItemPos.y = -1;
			ActiveControl.ChangeState(DolfinControl.State.IdleNear);
		}
		else
		{
			dragItemPos = pos;
			ActiveControl.ChangeState(DolfinControl.State.Begging);
		}
	}

	/// <summary>
	/// Returning false tells the inventory that the bucket icon was drawn here; true leaves the
	/// normal drawing to it.
	/// </summary>
	private bool RenderItemCallback(ItemComponent item, ref Rect rect)
	{
		if(item == foodItemInstance && numUsesLeft < NumUsesForFish)
		{
			Texture2D icon = fishBucketIcons[NumUsesForFish - numUsesLeft - 1];
			GUI.DrawTexture(rect, icon);
			return false;
		}
		return true;
	}

	/// <summary>
	/// Applies the effects of fish or medicine; any other item returns false and uses nothing.
	/// After a successful feed, the train button is highlighted if it is enabled and the dolphin
	/// can now do tricks.
	/// </summary>
	private bool OnUseFoodItem()
	{
		if(ItemComponent.CompareItems(fishItem, foodItemInstance))
		{
			ActiveStats.ChangeValue(DolfinStats.Attribute.Saturation, GameConstants.Instance.DolfinSaturationFish);
			SendQuestEvent(QuestEvent.Type.DOLFIN_USE, fishItem, ActiveStats);
		}
		else if(ItemComponent.CompareItems(medicineItem, foodItemInstance))
		{
			GameConstants gc = GameConstants.Instance;
			ActiveStats.ChangeValue(DolfinStats.Attribute.Saturation, gc.DolfinSaturationMedicine);
			ActiveStats.ChangeValue(DolfinStats.Attribute.Health, gc.DolfinHealthMedicine);
			SendQuestEvent(QuestEvent.Type.DOLFIN_USE, medicineItem, ActiveStats);
		}
		else
		{
			return false;
		}

		// With 5 uses, the fifth feeding reaches 0 and swaps the food for the bucket.
		if(0 == --numUsesLeft)
			ExchangeFoodItem();

		SendQuestEvent(QuestEvent.Type.DOLFINS_FEED, null, null);

		if(null != btnTrain && btnTrain.State == State.Enabled && true == ActiveStats.CanDoTricks())
			btnTrain.State = State.Highlighted;

		return true;
	}

	/// <summary>
	/// Clears foodItemInstance even when no bucket is configured, so the item is no longer tracked
	/// here.
	/// </summary>
	private void ExchangeFoodItem()
	{
		if(null != foodItemInstance && null != bucketItem)
			playerInventory.ExchangeItem(foodItemInstance, bucketItem);
		foodItemInstance = null;
	}

	/// <summary>
	/// Stacks the left dolphin's bars from the top-left and the right dolphin's from the top-right,
	/// drawing the unselected one disabled. The right x comes from the first dolphin whose bar
	/// width gives a non-zero value.
	/// </summary>
	private void ShowDolfinStats()
	{
		Vector2 cursorL = Vector2.zero;
		Vector2 cursorR = Vector2.zero;
		for(int i = 0; i < dolfin.Length; i++)
		{
			GUI.enabled = (selectedDolfin == i);
			if(0.0f == cursorR.x)
				cursorR.x = Screen.width - dolfin[i].stats.GetSize().x;

			if(true == dolfin[i].isLeft)
				cursorL.y += dolfin[i].stats.RenderBars(cursorL);
			else
				cursorR.y += dolfin[i].stats.RenderBars(cursorR);
		}
		GUI.enabled = true;
	}
	private bool PickDolfin(Vector2 pos)
	{
		pos.y = Screen.height - pos.y;
		int picked = GetPickedDolfin(pos);
		if(-1 != picked)
		{
			OnSelectDolfin(picked);
			return true;
		}
		return false;
	}

	/// <summary>
	/// Picks the intersected area nearest the ray by squared distance, or returns -1; on equal
	/// distances the lower index wins because the comparison is strict.
	/// </summary>
	private int GetPickedDolfin(Vector2 pos)
	{
		Ray ray = Camera.main.ScreenPointToRay(pos);
		int picked = -1;
		float distanceSq = float.MaxValue;
		for(int i = 0; i < dolfin.Length; i++)
		{
			float currentDistanceSq;
			InteractionArea area = dolfin[i].area;
			if(area.IntersectRay(ray, out currentDistanceSq))
			{
				if(currentDistanceSq < distanceSq)
				{
					distanceSq = currentDistanceSq;
					picked = i;
				}
			}
		}

		return picked;
	}
	
	/// <summary>
	/// Default UI is hidden only while a trick is drawn, and the inventory during every trick
	/// state.
	/// </summary>
	public override bool HideDefaultUI
	{
		get	{ return (InteractionState.DRAW_TRICK == interactionState); }
	}
	
	public override bool HideInventory
	{
		get { return IsTrickInteraction(); }
	}

	public override bool DisableDefaultUI { get { return (null != ActiveControl && ActiveControl.IsBusy()); } }

	public override bool UseNextButton { get { return (-1 != selectedDolfin); } }

	public override bool DisableCameraControl
	{
		get { return (null != ActiveControl && ActiveControl.IsPlayingTrick()); }
	}

	private bool IsTrickInteraction()
	{
		return (InteractionState.SELECT_TRICK == interactionState ||
			InteractionState.DRAW_TRICK == interactionState ||
			InteractionState.PLAYBACK_TRICK == interactionState);
	}
	/// <summary>
	/// Selecting the index that is already selected does nothing. Otherwise the old dolphin returns
	/// to the water with its target reset, and a new one comes to DolfinNearPos and gets
	/// DOLFIN_NEAR, the button state and a whistle sound. Passing -1 only deselects.
	/// </summary>
	private void OnSelectDolfin(int index)
	{
		if(selectedDolfin == index)
			return;

		if(selectedDolfin != -1)
		{
			Debug.Log("Deselect Dolfin #"+selectedDolfin);
			ActiveControl.ChangeState(DolfinControl.State.IdleWater);
			ActiveControl.ResetTargetPosition();
			selectedDolfin = -1;
			interactionState = InteractionState.NONE;
		}

		selectedDolfin = index;

		if(selectedDolfin != -1)
		{
			Debug.Log("Select Dolfin #"+selectedDolfin);
			ActiveControl.ChangeState(DolfinControl.State.IdleNear);
			ActiveControl.SetTargetPosition(transform.TransformPoint(DolfinNearPos));
			if(null != dolfinTricks)
				dolfinTricks.SetActiveDolfin(ActiveControl);
			if(null != btnTrain && true == dolfinTricksUnlocked)
			{
				if(ActiveStats.CanDoTricks())
					btnTrain.State = State.Highlighted;
				else
					btnTrain.State = State.Enabled;
			}

			interactionState = InteractionState.DOLFIN_NEAR;

			SoundPlayer.Instance.OnSoundEvent(SoundPlayer.Type.WHISTLE, null);
		}
	}

	private DolfinControl ActiveControl
	{
		get { return (-1 != selectedDolfin) ? dolfin[selectedDolfin].control : null; }
	}

	private DolfinStats ActiveStats
	{
		get { return (-1 != selectedDolfin) ? dolfin[selectedDolfin].stats : null; }
	}

	/// <summary>
	/// The first active call from IdleNear starts the stroke and the particles at the head. Later
	/// calls add Time.deltaTime, and each full StrokeTime raises Mood and restarts the stroke
	/// animation; with StrokeTime 3, a sum of 3.02 leaves 0.02. An inactive call stops both.
	/// </summary>
	private void HandleStroking(Vector2 pos, bool active)
	{
		if(null == ActiveControl)
			return;

		if(true == active)
		{
			if(DolfinControl.State.IdleNear == ActiveControl.CurrentState)
			{
				ActiveControl.ChangeState(DolfinControl.State.Stroke);
				strokeTime = 0.0f;
				strokeParticles.transform.position = ActiveControl.HeadBone.position;
				strokeParticles.Play();
			}
			else
			{
				strokeTime += Time.deltaTime;
				if(strokeTime >= StrokeTime)
				{
					ActiveStats.ChangeValue(DolfinStats.Attribute.Mood, GameConstants.Instance.DolfinMoodStroke);
					strokeTime -= StrokeTime;
					ActiveControl.ChangeStateIgnoreCurrent(DolfinControl.State.Stroke, true);
				}
			}
		}
		else
		{
			if(strokeParticles.isPlaying)
				strokeParticles.Stop();
			if(DolfinControl.State.Stroke == ActiveControl.CurrentState)
				ActiveControl.ChangeState(DolfinControl.State.IdleNear);
		}
	}

	/// <summary>
	/// Counts progress only when the performed trick is at or above the lowest selectable one. With
	/// 3 tries and a count of 5, the lowest is 1 and the next is 6/3 = 2. If index 2 is valid, the
	/// count becomes 6, and because 2 &gt; 1, trick 1's animation may trigger the quest event. If
	/// the next index equals the list size, the count still grows, up to trickList.Count *
	/// TriesPerTrick.
	/// </summary>
	private void OnTrickFinished(AnimationClip clip)
	{
		ActiveControl.OnTrickFinished = null;

		GameConstants gc = GameConstants.Instance;
		ActiveStats.ChangeValue(DolfinStats.Attribute.Saturation, gc.DolfinSaturationTrick);
		ActiveStats.ChangeValue(DolfinStats.Attribute.Mood, gc.DolfinMoodTrick);

		int minSelectableTrickIndex = (succesfulTricks[selectedDolfin] / TriesPerTrick);
		if(selectedTrick >= minSelectableTrickIndex)
		{
			int nextMinSelectableTrickIndex = (succesfulTricks[selectedDolfin]+1) / TriesPerTrick;
			if(dolfinTricks.IsTrickIndexValid(nextMinSelectableTrickIndex))
			{
				succesfulTricks[selectedDolfin]++;
				if(nextMinSelectableTrickIndex > minSelectableTrickIndex)
				{
					AnimationClip anim = dolfinTricks.GetTrickAnim(minSelectableTrickIndex);
					if(true == KnowsTrick(anim))
					{
						SendQuestEvent(QuestEvent.Type.DOLFIN_TRICK, anim, null);
					}
				}
			}
			else
			{
				if(nextMinSelectableTrickIndex == dolfinTricks.trickList.Count)
				{
					succesfulTricks[selectedDolfin]++;
				}
			}
		}

		interactionState = InteractionState.SELECT_TRICK;
	}

	/// <summary>
	/// A dolphin knows trick i once count / TriesPerTrick reaches i + 1; with 3 tries, trick 0 is
	/// known at a count of 3. Returns true only when both dolphins know it.
	/// </summary>
	public bool KnowsTrick(AnimationClip animClip)
	{
		int numDolfinsKnowTrick = 0;
		if(null != animClip)
		{
			int trickIndex = dolfinTricks.GetTrickIndex(animClip);
			if(-1 != trickIndex)
			{
				++trickIndex;	// array is zero based, aborting array +1 to prevent bugs
				for(int i = 0; i < succesfulTricks.Length; i++)
				{
					int currentMinSelectableTrickIndex = (succesfulTricks[i] / TriesPerTrick);
					if(trickIndex <= currentMinSelectableTrickIndex)
						++numDolfinsKnowTrick;
				}
			}
		}
		return (numDolfinsKnowTrick == 2);
	}

	/// <summary>
	/// Writes the saved values in Attribute order through SetValue, so loaded values are clamped to
	/// 0..MAX_ATTRIBUTE_VALUE.
	/// </summary>
	public override void OnGameLoaded(GameData gameData)
	{
		base.OnGameLoaded(gameData);

		for(int i = 0; i < gameData.DolfinL.Length; i++)
		{
			dolfin[0].stats.SetValue(i, gameData.DolfinL[i]);
		}
		for(int i = 0; i < gameData.DolfinR.Length; i++)
		{
			dolfin[1].stats.SetValue(i, gameData.DolfinR[i]);
		}

		succesfulTricks = gameData.SuccesfulTricks;
		dolfinTricksUnlocked = gameData.DolfinTricksUnlocked;
	}

	/// <summary>
	/// Mirrors OnGameLoaded, reading values by index up to the length of the GameData arrays.
	/// </summary>
	public override void OnGameSave(GameData gameData)
	{
		base.OnGameSave(gameData);

		for(int i = 0; i < gameData.DolfinL.Length; i++)
		{
			gameData.DolfinL[i] = dolfin[0].stats.GetValue(i);
		}
		for(int i = 0; i < gameData.DolfinR.Length; i++)
		{
			gameData.DolfinR[i] = dolfin[1].stats.GetValue(i);
		}

		gameData.SuccesfulTricks = succesfulTricks;
		gameData.DolfinTricksUnlocked = dolfinTricksUnlocked;
	}

	private enum InteractionState
	{
		INVALID,		// easier to debug than "null"
		NONE,			// just raycasting
		/// <summary>
		/// A dolphin is selected and near: feeding and stroking happen here.
		/// </summary>
		DOLFIN_NEAR,
		SELECT_TRICK,
		DRAW_TRICK,
		/// <summary>
		/// Entered on a SUCCESS result and left when OnTrickFinished sets SELECT_TRICK.
		/// </summary>
		PLAYBACK_TRICK,
	};
}
