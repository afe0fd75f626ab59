using UnityEngine;

/// <summary>
/// This is a base class for all mini games. It call the following methods:
/// - <c>OnInit()</c> after starting the game
/// - <c>OnUpdate()</c> each frame
/// - <c>OnDeinit()</c> when the game is done
/// - <c>OnDrawGUI()</c> each frame in GUI
/// Include <c>IsDone()</c> to test whether when the game is complete. This
/// is called after <c>Update()</c>.
/// 
/// Games are added as components to Quest triggers. When they are done,
/// a quest event is triggered.
/// </summary>
[RequireComponent(typeof(QuestActor))]
public abstract class MiniGame : MonoBehaviour
{
	public bool HideUI = true;
	public float BackgroundFade = 0.8f;
	
	private InteractionControl interactionControl;
    private QuestActor questActor;
    private Rect backgroundRect;
	
	// Use this for initialization
	void Start()
	{
		interactionControl = (InteractionControl)FindObjectOfType(typeof(InteractionControl));
		if (null != interactionControl)
		{
			interactionControl.Freeze = true;
			interactionControl.HideUI = HideUI;
		}

        questActor = GetComponent<QuestActor>();
        OnInit();
    }
	
	// Update is called once per frame
	void Update()
	{
		OnUpdate();
		if (IsDone())
		{
            questActor.OnQuestEvent(QuestEvent.Type.MINI_GAME, this);
			if (null != interactionControl)
			{
				interactionControl.Freeze = false;
				interactionControl.HideUI = false;
			}
            OnDeinit();
            Object.DestroyObject(gameObject);
		}
	}
	
	// Update GUI
	void OnGUI()
	{
		// draw black overlay
		CinemaBars.RenderFullscreenQuad(BackgroundFade);
		
		// GUI skin
		GUI.skin = GameLogic.GlobalSkin;
		
		OnDrawGUI();
	}

    /// <summary>
    /// Called once after creating the object - implement this for instantiating
    /// resources in the mini game.
    /// </summary>
    protected abstract void OnInit();

    /// <summary>
    /// Called once before the mini game is destroyed - implement this to free resources
    /// or to start cleaning animations.
    /// </summary>
    protected abstract void OnDeinit();

    /// <summary>
    /// Called every frame
    /// </summary>
    protected abstract void OnUpdate();

	/// <summary>
	/// Implement this methods to do the graphical rendering of you mini game.
	/// </summary>
	protected abstract void OnDrawGUI();

    /// <summary>
    /// This method is called after <c>OnUpdate()</c>. If this returns <c>true</c>, 
    /// the quest event is triggered and the quest continues.
    /// </summary>
    /// <returns><c>true</c> if the mini game is completed and the quest continues</returns>
    protected abstract bool IsDone();
}
