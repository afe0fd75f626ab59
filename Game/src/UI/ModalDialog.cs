/*
 * Shows a single centered modal prompt with one button per Result value, up to the count given by
 * the dialog type. Show creates the one static instance, and Instance exposes it. Some other
 * caller draws it each GUI pass through Draw. The first Draw measures the text and buttons to lay
 * out the box. Clicking a button clears the instance and reports the chosen Result and the
 * caller's userData through the callback.
 */
using cGUI;

using UnityEngine;

namespace UI
{
    public class ModalDialog
    {
        // dialog background fade
        const float BackgroundAlpha = 0.3f;

        // spacing between buttons
        const float ButtonOffset = 8f;


        /// <summary>
        /// Receives the clicked button's Result together with the userData given to Show.
        /// </summary>
        public delegate void OnDialogResult(Result result, int userData);
        //--------------------------------------------
        public enum Result
        {
            /// <summary>
            /// Values double as button indices: button i shows the localized text keyed by the name
            /// of Result i.
            /// </summary>
            Yes = 0,
            No,
            Cancel
        }

        // dialog kinds, each value is its number of buttons
        public enum Type { YesNo = 2 }

        // singleton stuff
        private static ModalDialog instance;

        /// <summary>
        /// Layout needs GUI.skin measurements, so it is deferred to the first Draw.
        /// </summary>
        private bool initialized;

        private string text;
        private int numButtons;
        private OnDialogResult callback;
        private int userData;
        private Rect dialogRect;
        private Rect textRect;
        private Rect btnRect;

        ModalDialog(string text, int numButtons, OnDialogResult callback, int userData)
        {
            this.text = text;
            this.numButtons = numButtons;
            this.callback = callback;
            this.userData = userData;
            this.initialized = false;
        }

        public static void Show(string text, Type type,
                                OnDialogResult callback, int userData)
        {
            // While a dialog is pending, further requests are dropped, not queued.
            if (instance != null)
                return;

            instance = new ModalDialog(text, (int)type, callback, userData);
        }

        public static void ShowDefault(OnDialogResult callback, int userData = 0)
        {
            // Yes/No prompt using the text localized under the "Sure" key.
            ModalDialog.Show(LocaMgr.GetLocaText("Sure"), Type.YesNo, callback, userData);
        }

        public static ModalDialog Instance
        {
            get { return instance; }
        }

        void Initialize()
        {
            Vector2 size;

            // calculate size of the text
            size = GUI.skin.label.CalcSize(new GUIContent(text));
            textRect = new Rect(0f, 0f, size.x, size.y);

            // calculate size of the buttons
            btnRect = new Rect();
            Vector2 btnMax = Vector2.zero;
            // All buttons share the size of the widest and tallest localized label.
            for (int i = 0; i < numButtons; ++i)
            {
                Result r = (Result)i;
                GUIContent content = new GUIContent(LocaMgr.GetLocaText(r.ToString()));
                size = GUI.skin.button.CalcSize(content);
                btnMax.x = Mathf.Max(btnMax.x, size.x);
                btnMax.y = Mathf.Max(btnMax.y, size.y);
            }
            btnRect.width = btnMax.x + GUI.skin.button.border.horizontal;
            btnRect.height = btnMax.y + GUI.skin.button.border.vertical;

            // calculate size of the dialog
            float totalButtonWidth = numButtons * btnRect.width + 
                (numButtons - 1) * ButtonOffset;
            float border = GUI.skin.box.border.horizontal;
            dialogRect = new Rect(0f, 0f, 0f, 0f);
            // The box border pads both sides; vertically it pads top, bottom and the gap between
            // text and buttons.
            dialogRect.width = Mathf.Max(textRect.width, totalButtonWidth) + 2 * border;
            dialogRect.height = textRect.height + btnRect.height + 3f * border;
            dialogRect.x = 0.5f * (Screen.width - dialogRect.width);
            dialogRect.y = 0.5f * (Screen.height - dialogRect.height);

            // set position of text rect
            textRect.x = 0.5f * (dialogRect.width - textRect.width);
            textRect.x += dialogRect.x;
            textRect.y += dialogRect.y + border;

            // set position of the buttons
            btnRect.x = 0.5f * (dialogRect.width - totalButtonWidth);
            btnRect.x += dialogRect.x;
            btnRect.y = dialogRect.yMax - border - btnRect.height;

            this.initialized = true;
        }

        public void Draw()
        {
            if (!this.initialized)
                Initialize();

            CinemaBars.RenderFullscreenQuad(BackgroundAlpha);

            // draw the box
            GUI.Box(dialogRect, string.Empty);

            // draw the text
            GUI.Label(textRect, text);

            // draw the buttons
            Rect rect = btnRect;
            for (int i = 0; i < numButtons; ++i)
            {
                Result r = (Result)i;
                if (GUI.Button(rect, LocaMgr.GetLocaText(r.ToString())))
                {
                    // Cleared before the callback so the callback can open a new dialog without
                    // being ignored by Show.
                    instance = null;
                    if (callback != null)
                        callback(r, userData);
                    // Stops the loop so only one result is reported.
                    break;
                }
                rect.x += rect.width + ButtonOffset;
            }
        }
    }
}
