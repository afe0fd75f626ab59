/*
 * Runs an end-of-game sequence: a series of text screens, each of which can move the main camera,
 * optionally followed by a scrolling credits roll. Init starts at the first screen, and the caller
 * then calls DrawGUI on each GUI pass and OnNextScreen to advance. currentScreen drives
 * everything: indices inside creditScreens show outro text, the index equal to its length is the
 * credits roll, and isDone marks the end. InitCredits reads guiStyle, which DrawGUI assigns, so
 * DrawGUI must have run before OnNextScreen reaches the credits.
 */
using UnityEngine;

public class Outro : MonoBehaviour
{
    [System.Serializable]
    public class CreditScreen
    {
        /// <summary>
        /// Key passed to LocaMgr.GetLocaText to get the text shown on this screen.
        /// </summary>
        public string locaId;
        /// <summary>
        /// When set, the main camera copies this transform's position and rotation as the screen
        /// becomes current; null leaves the camera where it is.
        /// </summary>
        public Transform camera;
    }

    /// <summary>
    /// One row of the credits roll, pointing at a left/right pair in the credits array.
    /// </summary>
    private class CreditEntry
    {
        public int leftIndex;   // first index of entry in credits
        public int rightIndex;  // second index of entry in credits
        /// <summary>
        /// Top edge of the row in GUI coordinates; it shrinks every frame, so rows move up the
        /// screen.
        /// </summary>
        public float yposition; // position
    }

    public Texture2D nextButton;
    public Texture2D exitButton;
    public CreditScreen[] creditScreens;
    /// <summary>
    /// Only when true does stepping past the last outro screen start the credits instead of
    /// finishing.
    /// </summary>
    public bool showCredits;
    public float BackgroundFade = 0.6f;
    public float ScrollSpeed = 20f;
    public float Border = 32f;
    public float FadeHeight = 80f;



    /// <summary>
    /// -1 means inactive; 0 to creditScreens.Length-1 is an outro screen; creditScreens.Length is
    /// the credits roll.
    /// </summary>
    private int currentScreen;
    private GUIStyle guiStyle;
    private Rect textRect;
    private GUIContent guiContent;
    /// <summary>
    /// Set when new text is assigned, so the next draw measures it again before boxing it.
    /// </summary>
    private bool updateContent;
    private bool isDone;

    // credits
    private CreditEntry[] creditEntries;
    private float lineHeight;
    private Rect screenRect;
    /// <summary>
    /// Read in pairs: even index for the left column, odd index for the right. A null on one side
    /// makes the other side span both columns, and pairs of empty strings give blank rows.
    /// </summary>
    private static string[] credits = new string[]
    {
        "Renvefen Publishing GmbH", null,
        string.Empty, string.Empty,
        "Projektleitung", "Anton Berger",
        string.Empty, string.Empty,
        "Qualitätssicherung", "Lena Fischer",
        string.Empty, "Paul Wagner",
        string.Empty, "Nora Becker",
        string.Empty, "Felix Hoffmann",
        string.Empty, string.Empty,
        string.Empty, string.Empty,

        "Brinoza GmbH Studios", null,
        string.Empty, string.Empty,
        "Projekt Management", "Jan Schulz",
        string.Empty, string.Empty,

        "Programmierung", "Tobias Keller",
        string.Empty, "David Lang",
        string.Empty, "Simon Roth",
        string.Empty, string.Empty,

        "Leveldesign", "Julia Frank",
        string.Empty, "David Lang",
        string.Empty, string.Empty,

        "Gamedesign", "Jan Schulz",
        string.Empty, "Eva Brandt",
        string.Empty, string.Empty,

        "Charakter Design", "Igor Petrov",
        string.Empty, string.Empty,

        "3D Animationen", "Igor Petrov",
        string.Empty, string.Empty,

        "3D Modellierung", "Julia Frank",
        string.Empty, "Igor Petrov",
        string.Empty, "Boris Orlov",
        string.Empty, string.Empty,

        "Concept Art", "Eva Brandt",
        string.Empty, "Igor Petrov",
        string.Empty, string.Empty,

        "Qualitätssicherung", "Julia Frank",
        string.Empty, "Maria Vogel",
        string.Empty, "Lukas Stein",
        string.Empty, "Simon Roth",
        string.Empty, "David Lang",
        string.Empty, string.Empty,
    };

    void Awake()
    {
        // Keeps IsActive false until Init is called.
        currentScreen = -1;
    }

    public void Init()
    {
        Debug.Log("Started Outro");
        isDone = false;
        currentScreen = 0;

        foreach (Dialog dialog in FindObjectsOfType(typeof(Dialog)))
        {
            if (dialog.animation != null)
            {
				dialog.animation.Play("look_idle", PlayMode.StopAll);
            }
        }

        // Loads the first screen's text and camera, since Init sets currentScreen to 0 directly
        // rather than going through OnNextScreen.
        UpdateNextScreen();
    }

    public void Deinit()
    {
        // Dropping back to -1 makes IsActive false again.
        currentScreen = -1;
        guiContent = null;
    }

    public bool IsActive
    {
        get { return (currentScreen >= 0); }
    }

    public bool IsDone
    {
        get { return isDone; }
    }

    public bool DrawGUI(bool fading)
    {
        if (isDone)
            return true;

        // Fetched on first use because GUI.skin is only read during GUI drawing.
        if (guiStyle == null)
            guiStyle = GUI.skin.GetStyle("Credits");

        if (currentScreen < creditScreens.Length)
        {
            // show outro
            ShowOutro();
        }
        else
        {
            // show credits
            if (!ShowCredits())
            {
                isDone = true;
                return true;
            }
        }

        if (!fading)
        {
            Rect buttonRect = GameBehaviour.ExitButton;
            buttonRect.x = Screen.width - buttonRect.width;
            buttonRect.y = Screen.height - buttonRect.height;
            // Shows the next button up to the second-to-last screen; the last outro screen and the
            // credits show the exit button.
            Texture2D button = (currentScreen < (creditScreens.Length - 1)) ? nextButton : exitButton;

            // A click only reports true; advancing is left to the caller, apart from ending the
            // credits here.
            if (GUI.Button(buttonRect, button))
            {
                if (currentScreen >= creditScreens.Length)
                    isDone = true;

                return true;
            }
        }

        return false;
    }

    private void ShowOutro()
    {
        // Measures the text only once per new screen, not on every GUI pass.
        if (updateContent)
            DoTextLayout();

        GUI.Box(textRect, guiContent, guiStyle);
    }

    public void OnNextScreen()
    {
        ++currentScreen;
        if (currentScreen >= 0)
        {
            if (currentScreen < creditScreens.Length)
            {
                // update the texts
                UpdateNextScreen();
            }
            else
            {
                // end of story reached
                if (showCredits && (currentScreen == creditScreens.Length))
                {
                    // init credits screen
                    Vector2 size = new Vector2(0.75f * Screen.width, 0.8f * Screen.height);
                    // Centers a box covering 75% by 80% of the screen; on 1000 by 800 that gives a
                    // 750 by 640 box at (125, 80).
                    Vector2 pos = new Vector2(0.5f * (Screen.width - size.x), 0.5f * (Screen.height - size.y));
                    InitCredits(new Rect(pos.x, pos.y, size.x, size.y));
                }
                else
                {
                    isDone = true;
                }
            }
        }
    }

    private void UpdateNextScreen()
    {
        UpdateText();
        UpdateCamera();
    }

    private void UpdateText()
    {
        CreditScreen s = creditScreens[currentScreen];
        guiContent = new GUIContent(LocaMgr.GetLocaText(s.locaId));
        updateContent = true;
    }

    private void UpdateCamera()
    {
        if (creditScreens[currentScreen].camera != null)
        {
            Transform tr = creditScreens[currentScreen].camera;
            Camera.main.transform.position = tr.position;
            Camera.main.transform.rotation = tr.rotation;
        }
    }

    private void DoTextLayout()
    {
        // Width is 40% of the screen and the style gives the wrapped height. x centers the box in
        // the left half: on a 1000-wide screen, 0.5 * (500 - 400) = 50.
        Vector2 size = new Vector2(0.4f * Screen.width, 0);
        size.y = guiStyle.CalcHeight(guiContent, size.x);

        textRect = new Rect(0f, 0f, size.x, size.y);
        textRect.x = 0.5f * (0.5f * Screen.width - textRect.width);
        textRect.y = 0.5f * (Screen.height - textRect.height);

        updateContent = false;
    }

    private void InitCredits(Rect screenRect)
    {
        this.screenRect = screenRect;

        // create entries
        int numEntries = credits.Length / 2;
        creditEntries = new CreditEntry[numEntries];
        lineHeight = guiStyle.lineHeight;
        // The first row starts on the bottom visible line and each later row sits one lineHeight
        // lower, below the box, so they scroll in one after another.
        float yposition = this.screenRect.yMax - lineHeight;

        for (int i = 0; i < numEntries; ++i)
        {
            CreditEntry entry = new CreditEntry();
            entry.leftIndex = i * 2;
            entry.rightIndex = i * 2 + 1;
            entry.yposition = yposition;
            creditEntries[i] = entry;
            yposition += lineHeight;
        }
    }

    private void UpdateCredits()
    {
        for (int i = 0; i < creditEntries.Length; ++i)
        {
            // Frame-rate independent: rows rise ScrollSpeed pixels per second.
            creditEntries[i].yposition -= ScrollSpeed * Time.deltaTime;
        }
    }

    private bool ShowCredits()
    {
        UpdateCredits();
        CinemaBars.RenderFullscreenQuad(BackgroundFade);

        // calculate entry rects
        Rect entryRect = screenRect;
        // Border is removed from the left only and the rest is split into two columns; a 750-wide
        // box with Border 32 gives columns of 359 each. wideRect spans both.
        entryRect.x += Border;
        entryRect.width -= Border;
        entryRect.width *= 0.5f;
        entryRect.height = lineHeight;
        Rect rightRect = entryRect;
        rightRect.x += rightRect.width;
        Rect wideRect = entryRect;
        wideRect.width += rightRect.width;

        // calculate fade parameters
        float topHeight = screenRect.yMin;
        // Rows are drawn only between the box top and the last full line inside it; alpha ramps
        // over FadeHeight pixels at each edge.
        float bottomHeight = screenRect.yMax - lineHeight;
        float topFadeEnd = topHeight + FadeHeight;
        float bottomFadeStart = bottomHeight - FadeHeight;

        Color color = GUI.color;
        Color fadeColor = Color.white;
        bool hasValidEntries = false;

        for (int i = 0; i < creditEntries.Length; ++i)
        {
            CreditEntry entry = creditEntries[i];

            if ((entry.yposition < topHeight) ||
                (entry.yposition > bottomHeight))
                continue;

            // calculate fade alpha
            if (entry.yposition < topFadeEnd)
                fadeColor.a = 1f - (topFadeEnd - entry.yposition) / FadeHeight;
            else if (entry.yposition > bottomFadeStart)
                fadeColor.a = 1f - (entry.yposition - bottomFadeStart) / FadeHeight;
            else
                fadeColor.a = 1f;

            // update entry rect
            entryRect.y = entry.yposition;
            rightRect.y = entryRect.y;
            wideRect.y = rightRect.y;

            // draw entry
            GUI.color = fadeColor;
            // A null side lets the other text use the full width.
            if (credits[entry.leftIndex] == null)
            {
                GUI.Label(wideRect, credits[entry.rightIndex]);
            }
            else if (credits[entry.rightIndex] == null)
            {
                GUI.Label(wideRect, credits[entry.leftIndex]);
            }
            else
            {
                GUI.Label(entryRect, credits[entry.leftIndex]);
                GUI.Label(rightRect, credits[entry.rightIndex]);
            }

            hasValidEntries = true;
        }

        // Restores the tint so later GUI drawing is not faded.
        GUI.color = color;

        return hasValidEntries;
    }
}
