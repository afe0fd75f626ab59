using System;
using UnityEngine;
using News;

public class NewsGUI : MonoBehaviour
{
	public Rect rectBtnStart {get; private set;}
	public Rect rectCounterStart {get; private set;}
	public Rect rectBtnStartFacebook {get; private set;}
	public static GuiState state {get; private set;}
	public static NewsGUI instance {get; private set;}

	public GUIStyle styleBtnStart;
	public GUIStyle styleCounterStart;
	public GUIStyle styleBtnStartFacebook;
	public GUIStyle styleBtnBack;
	public GUIStyle styleBtnFacebook;
	public Texture2D texBG;
	public Texture2D texBannerEmpty;

	public GUIStyle styleBtnLink;

	public float bgAlpha = 0.7f;				// alpha of news background & lock alpha
	public float fadeTime = 0.6f;				// time in seconds for news fade in
	public float dampingFactor = 1f;			// how fast does drag x/y movement go to 0 (multiplied with fixedDeltaTime)
	public float sensitivity = 1.8f;
	public float smooth = 0.8f;

    private int clickedIndex = -1;
    private int fingerIndexNews = -1;
	private NewsGUI.ClickTarget clickTarget;

	private float scrolling;
	private Rect rectBtnExit;
	private Rect rectBtnFacebookNews;
	private Rect rectBannerEmpty = new Rect(0, 0, 768, 256);
	private Rect rectBG;

    private float speed = 0;
    private float alpha = 0;
    private float delta = 0;
    private float damping = 0;

	private string textBtnStd;
	private string textBtnParental;

	public String urlFbApp;
	public String urlFbBrowser;

	private static ParentalPopup parentalPopup;

    #region mono methods

	// Use this for initialization
	public void Awake () {
		instance = this;
		parentalPopup = GetComponent(typeof(ParentalPopup)) as ParentalPopup;
		alpha = 0;
        state = GuiState.off;
		speed = fadeTime > 0 ? 1f / fadeTime : 1;
		InitGUI();
	}

	public void Start () {
		rectBG = new Rect(-1, -1, GuiScaling.realWidth + 2, GuiScaling.realHeight + 2);
		rectBtnExit = new Rect(GuiScaling.scaledWidth - styleBtnBack.fixedWidth - styleBtnBack.margin.right, styleBtnBack.margin.top, styleBtnBack.fixedWidth, styleBtnBack.fixedHeight);
		rectBtnFacebookNews = new Rect(GuiScaling.scaledWidth - styleBtnFacebook.fixedWidth - styleBtnFacebook.margin.right, GuiScaling.scaledHeight - styleBtnFacebook.fixedHeight - styleBtnFacebook.margin.bottom, styleBtnFacebook.fixedWidth, styleBtnFacebook.fixedHeight);
	}

	#region Finger gestures
	
	void OnEnable()
	{	
		FingerGestures.OnFingerDragBegin += OnDragBegin;
		FingerGestures.OnFingerDragMove += OnDragMove;
		FingerGestures.OnFingerDragEnd += OnDragEnd;
	}
	
	void OnDisable()
	{	
		FingerGestures.OnFingerDragBegin -= OnDragBegin;
		FingerGestures.OnFingerDragMove -= OnDragMove;
		FingerGestures.OnFingerDragEnd -= OnDragEnd;
	}

	// Called when a finger has just begun to move
	public void OnDragBegin(int _fingerIndex, Vector2 _fingerPos, Vector2 _startPos)
	{
		if (fingerIndexNews < 0) {
			fingerIndexNews = _fingerIndex;
		}
	}
	
	// Called repeatedly while the a finger is dragging
	public void OnDragMove(int _fingerIndex, Vector2 _fingerPos, Vector2 _delta)
	{
		if (_fingerIndex != fingerIndexNews || state != GuiState.news)
			return;
		delta = delta * 0.5f - _delta.y / GuiScaling.factor * 0.5f;
		damping = 1;
	}

	// Called when the finger has stopped dragging
	public void OnDragEnd(int _fingerIndex, Vector2 _fingerPos)
	{
		if (fingerIndexNews == _fingerIndex) {
			fingerIndexNews = -1;
		}
	}

	#endregion

	void FixedUpdate() {
        if ((state == GuiState.news || state == GuiState.popup) && alpha < 1)
            {
				alpha = Mathf.Min(1f, alpha + Time.fixedDeltaTime * speed);
			} else if (state != GuiState.news && state != GuiState.popup && alpha > 0) {
				alpha = Mathf.Max(0, alpha - Time.fixedDeltaTime * speed);
			}

        if (state == GuiState.news)
            {
				float height = (256f + styleBtnLink.margin.top + styleBtnLink.margin.bottom) * NewsSystem.entries.Count + (styleBtnLink.margin.top + styleBtnLink.margin.bottom);
				if (height < GuiScaling.scaledHeight) {
					scrolling = (GuiScaling.scaledHeight - height) * 0.5f;
				} else {
					scrolling = Mathf.Clamp(scrolling + delta * damping, -(height - GuiScaling.scaledHeight), 0);
				}
				if (Mathf.Abs(delta / GuiScaling.factor) < 1) {
					delta = 0;
				} else if (fingerIndexNews == -1) {
					damping = Mathf.Clamp01(damping - Time.fixedDeltaTime * dampingFactor);
				}
			}
	}
    #endregion
    #region on gui

    void OnGUI()
    {
		if(alpha > 0){
			GUI.depth = 0; // drawn in foreground
			Color temp = GUI.color;
			GUI.color = new Color(0, 0, 0, alpha * bgAlpha);
			GUI.DrawTexture(rectBG, texBG);
			GUI.color = temp;
		}

        switch (state)
        {
            case GuiState.news:
                if(alpha < 1)
                    return;

                GuiScaling.SetScaling(true);
				float x = (GuiScaling.scaledWidth - 768) * 0.5f + styleBtnLink.margin.left;
				string text = string.Empty;
				Rect rect;
				for (int i = 0; i < NewsSystem.entries.Count; i++)
				{
					GUI.BeginGroup(new Rect(x, scrolling + (256 * i) + styleBtnLink.margin.bottom * (i + 1), 768, 256));
					if (NewsSystem.entries[i].banner.texture.texture != null)
					{
						styleBtnLink.normal.background = NewsSystem.entries[i].banner.texture.texture;
						styleBtnLink.fixedWidth = NewsSystem.entries[i].banner.rect.width; 
						styleBtnLink.fixedHeight = NewsSystem.entries[i].banner.rect.height;
						text = string.Empty;
						rect = NewsSystem.entries[i].banner.rect;
					} 
					else
					{
						styleBtnLink.normal.background = texBannerEmpty;
						styleBtnLink.fixedWidth = 768;
						styleBtnLink.fixedHeight = 256;
						text = NewsSystem.entries[i].appid;
						rect = rectBannerEmpty;
					}
					if (GUI.Button(rect, text, styleBtnLink) && fingerIndexNews < 0)
					{
						Application.OpenURL(NewsSystem.entries[i].link);
						if (NewsSystem.callbackClick != null)
						{
							NewsSystem.callbackClick();
						}
					}
					GUI.EndGroup();
				}
				GUI.depth = 0;
                if (GUI.Button (rectBtnExit, string.Empty, styleBtnBack)) {
					SetState(GuiState.start);
					if (NewsSystem.callbackClick != null) {
						NewsSystem.callbackClick();
					}
				}
				if (GUI.Button (rectBtnFacebookNews, string.Empty, styleBtnFacebook)) {
					ShowFacebook();
					if (NewsSystem.callbackClick != null) {
						NewsSystem.callbackClick();
					}
				}
                break;
            //----------
            case GuiState.start:
                GuiScaling.SetScaling(true);

                if (GUI.Button(rectBtnStart, NewsSystem.parentalMode ? textBtnParental : textBtnStd, styleBtnStart)) {
					clickTarget = ClickTarget.news;
					if (NewsSystem.callbackRequest != null) {
						NewsSystem.callbackRequest();
					} else {
						OnGetFocus();
					}
                }
                if (NewsSystem.numNewNews > 0)
                {
                    GUI.Label(rectCounterStart, NewsSystem.numNewNews.ToString(), styleCounterStart);
                }
                if (!NewsSystem.parentalMode && GUI.Button(rectBtnStartFacebook, string.Empty, styleBtnStartFacebook)) {
					clickTarget = ClickTarget.facebook;
					if (NewsSystem.callbackRequest != null) {
						NewsSystem.callbackRequest();
					} else {
						OnGetFocus();
					}
                }

                GuiScaling.SetScaling(false);
                break;
		//----------
        // parental question
        case GuiState.popup:
            parentalPopup.Draw();
            break;
		//----------
        // off or undefined
        case GuiState.off:
        default:
            break;
        }
    }
    #endregion
	#region public methods

	// Auswertung der Klicks ausserhalb OnGUI da diese Methode auf Mobile-Geraeten und PC funktioniert

	// Called by either the click callback, or when we don't have a callback set
    public static void OnGetFocus() {
        switch (instance.clickTarget) {
            case ClickTarget.link:
                Application.OpenURL(NewsSystem.entries[instance.clickedIndex].link);
                if (NewsSystem.callbackClick != null)
                {
                    NewsSystem.callbackClick();
                }
                FlurryHandler.LogEvent("NewsClicked");
                break;
            case ClickTarget.facebook:
                ShowFacebook();
                if (NewsSystem.callbackClick != null)
                {
                    NewsSystem.callbackClick();
                }
                break;
            case ClickTarget.news:
                if (NewsSystem.parentalMode)
                {
                    SetState(GuiState.popup);
                }
                else
                {
                    SetState(GuiState.news);
                }
                break;
        }
    }

	public static void DrawStartButtons () {

	}

	public static void SetState(GuiState _state) {
		state = _state;
		if (state == GuiState.news) {
			NewsSystem.OnNewsShown();
			FlurryHandler.LogEvent("ShowNews");
			if (instance.alpha == 0) {
				instance.alpha = 0.0001f;
			}
        } else if (state == GuiState.popup) {
			FlurryHandler.LogEvent("ParentalPopup");
            parentalPopup.enabled = true;
        } else if (state == GuiState.off) {
			instance.alpha = 0;	// disabled below, FixedUpdate can't fade it out
        }
        instance.enabled = state != GuiState.off;
		if (NewsSystem.callbackLock != null) {
			NewsSystem.callbackLock(state == GuiState.news || state == GuiState.popup);
		} else {
			Debug.Log("NewsSystem: no callbackLock set");
		}
    }

	public static bool NewsVisible() {
		return state == GuiState.news && instance.alpha > 0;
	}

	public static void ShowFacebook() {
		#if UNITY_IPHONE
		Debug.Log("iphone or ipad: open iosloca facebook link to official facebook app (" + instance.urlFbApp + ")");
		if (Device.Instance.IsDevice()) {
			Application.OpenURL(instance.urlFbApp);
		}
		else {
			Debug.LogWarning("iphone or ipad: editor: not loading GoFb.iosloca.fb in app on every device. Link in Browser");
			Application.OpenURL(instance.urlFbBrowser);
		}
		#else
		Debug.Log("loading facebook link directly in browser on android");
		Application.OpenURL(instance.urlFbBrowser);
		#endif
		FlurryHandler.LogEvent("FacebookButton");
	}
	#endregion
	#region static methods

	private void InitGUI() {
		rectBtnStart = new Rect((GuiScaling.scaledWidth - styleBtnStart.fixedWidth) * 0.5f, GuiScaling.scaledHeight - styleBtnStart.fixedHeight, styleBtnStart.fixedWidth, styleBtnStart.fixedHeight);
		rectCounterStart = new Rect(rectBtnStart.x + styleCounterStart.margin.left, rectBtnStart.y + styleCounterStart.margin.top, styleCounterStart.fixedWidth, styleCounterStart.fixedHeight);
		rectBtnStartFacebook = new Rect(GuiScaling.scaledWidth - styleBtnStartFacebook.fixedWidth - styleBtnStartFacebook.margin.right, styleBtnStartFacebook.margin.top, styleBtnStartFacebook.fixedWidth, styleBtnStartFacebook.fixedHeight);
    }
	
	public static void OnCloseParentalPopup(GuiState _state)
    {
		parentalPopup.enabled = false;
		SetState(_state);
    }

	public static void Setup(string _buttonTextStd, string _buttonTextParental, string _parentalPopupText, string _parentalPopupButtonText) {
		instance.textBtnStd = _buttonTextStd;
		instance.textBtnParental = _buttonTextParental;
		if (parentalPopup != null) {
			parentalPopup.SetTexts(_parentalPopupText, _parentalPopupButtonText);
		}
	}

	#endregion
	private enum ClickTarget {
        undef,
        link,
        close,
        facebook,
		news
    }
}
