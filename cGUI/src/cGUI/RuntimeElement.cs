/*
 * Wraps one menu element definition at runtime, tying it to its parent wrapper and the root menu.
 * The constructor builds a dotted full name by walking up the parent chain. CreateLayout must run
 * before drawing: it drops the cached style, builds the GUIContent (localized in play mode), and
 * has the definition compute the screen rectangle inside the parent's rectangle. Each frame, one
 * of the OnDraw overloads sets GUI.enabled from this element's state and the parent's state, then
 * draws the element or hands drawing to a render delegate. Click and draw callbacks run only while
 * playing, and state changes are kept for a single poll.
 */
using System;
using UnityEngine;

namespace cGUI
{
    internal class RuntimeElement : IElement
    {
        /// <summary>
        /// Callbacks attach only when the definition passed to AssignCallback equals this one.
        /// </summary>
        private cGUIElement element;
        private RuntimeElement parent;
        private cGUIMenu root;

        /// <summary>
        /// Filled in by CalculateScreenRect during CreateLayout and left at its default until then.
        /// </summary>
        private Rect screenRect;
        /// <summary>
        /// Stays null until CreateLayout or SetText first builds it, which is what HasContent
        /// reports.
        /// </summary>
        private GUIContent runtimeContent;
        private string fullname;
        /// <summary>
        /// A null value means the style has not been resolved yet; the GUIStyle property fills it
        /// lazily.
        /// </summary>
        private GUIStyle guiStyle;

        private State state = State.Normal;
        /// <summary>
        /// Set only by the State setter and cleared whenever PollStateChanged is read.
        /// </summary>
        private bool stateChanged = false;

        /// <summary>
        /// If this callback returns true, the click is consumed and OnDraw reports no click.
        /// </summary>
        private Click CBClick;
        private Draw CBDraw;


        //-----------------------------------------------
        // ctor 
        //-----------------------------------------------
        public RuntimeElement(cGUIMenu root, cGUIElement element, RuntimeElement parent)
        {
            this.element = element;
            this.parent = parent;
            this.root = root;

            guiStyle = null;
            // Taking the initial state leaves stateChanged false, so the starting value is never
            // polled as a change.
            state = this.element.initialState;

            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            // The name is built recursively from the root down, so "Main", then "Options", then
            // "Sound" gives "Main.Options.Sound".
            CreateFullname(sb);

            fullname =sb.ToString();
        }


        //-----------------------------------------------
        // HasContent
        //-----------------------------------------------
        public bool HasContent
        {
            get
            {
                return (null != runtimeContent);
            }
        }


        //-----------------------------------------------
        // Parent
        //-----------------------------------------------
        public RuntimeElement Parent
        {
            get
            {
                return parent;
            }
        }


        //-----------------------------------------------
        // GUIElement
        //-----------------------------------------------
        public cGUIElement GUIElement
        {
            get
            {
                return element;
            }
        }


        //-----------------------------------------------
        // PollStateChanged
        //-----------------------------------------------
        public bool PollStateChanged
        {
            get
            {
                // Reading clears the flag, so a second read returns false until State is set to a
                // different value.
                bool val = stateChanged;

                stateChanged = false;

                return val;
            }
        }


        //-----------------------------------------------
        // AssignCallback
        //-----------------------------------------------
        public bool AssignCallback(cGUIElement element, Draw cbDraw)
        {
            // On a mismatch it returns false and leaves the existing callback untouched.
            if (this.element == element)
            {
                CBDraw = cbDraw;
                return true;
            }

            return false;
        }


        //-----------------------------------------------
        // AssignCallback
        //-----------------------------------------------
        public bool AssignCallback(cGUIElement element, Click cbClick)
        {
            if (this.element == element)
            {
                CBClick = cbClick;
                return true;
            }
            return false;
        }


        //-----------------------------------------------
        // ClearCallbacks
        //-----------------------------------------------
        public void ClearCallbacks()
        {
            // Both callbacks are dropped at once, so later draws and clicks run no user code.
            CBDraw = null;
            CBClick = null;
        }


        //-----------------------------------------------
        // CreateFullname
        //-----------------------------------------------
        private void CreateFullname(System.Text.StringBuilder sb)
        {
            // A root element contributes only its own name; otherwise the parent's path is written
            // first and joined with a dot.
            if (null == parent)
            {
                sb.Append(element.name);
            }
            else
            {
                parent.CreateFullname(sb);
                sb.Append(".");
                sb.Append(element.name);
            }
        }


        //-----------------------------------------------
        // CreateLayout
        //-----------------------------------------------
        public void CreateLayout(Rect parentRect, bool refreshRuntimeContent)
        {
            // Clear cached values
            guiStyle = null;

            // create/update content
            if (refreshRuntimeContent || (null == runtimeContent))
            {
                // Content is rebuilt when forced or missing, and a rebuild replaces any text set
                // earlier through SetText.
                InitRuntimeContent();
            }

            // Reading GUIStyle here resolves and caches the style, so the rectangle is measured
            // with the same style that drawing will use.
            element.CalculateScreenRect(ref screenRect, parentRect, GUIStyle, runtimeContent);
        }


        //-----------------------------------------------
        // OnDraw
        //-----------------------------------------------
        public bool OnDraw(State parentState)
        {
            // check if hidden
            if (state == State.Hidden)
            {
                // A hidden element draws nothing, runs no callbacks and leaves GUI.enabled as the
                // previous element set it.
                return false;
            }

            // GUI.enabled is global, so it is set on every visible element; only the direct
            // parentState passed in is checked for Disabled.
            if ((state == State.Disabled) || (parentState == State.Disabled))
            {
                GUI.enabled = false;
            }
            else
            {
                GUI.enabled = true;
            }

            bool clicked = false;

            // Any type other than Box or Button is drawn as a label.
            switch (element.type)
            {
                case Type.Label:
                default:
                    GUI.Label(screenRect, runtimeContent, GUIStyle);
                    break;
                case Type.Box:
                    GUI.Box(screenRect, runtimeContent, GUIStyle);
                    break;
                case Type.Button:
                    bool pressed = GUI.Button(screenRect, runtimeContent, GUIStyle);
                    if (pressed)
                    {
                        clicked = pressed;
                        // Outside play mode a press is still reported as a click, just with no
                        // callback.
                        if (Application.isPlaying && (null != CBClick))
                        {
                            if (CBClick(this))
                            {
                                clicked = false;
                            }
                        }
                    }
                    break;
            }

            // The draw callback runs after drawing, even when the element is disabled, but never
            // when it is hidden.
            if (Application.isPlaying && (null != CBDraw))
            {
                CBDraw(this);
            }

            return clicked;
        }


        //-----------------------------------------------
        // OnDraw
        //-----------------------------------------------
        public bool OnDraw(State parentState, cGUISystem.RenderGUIElement renderCallback)
        {

            // Here the draw callback runs before the hidden check, so it also fires for hidden
            // elements and can change State before this frame's check.
            if (Application.isPlaying && (null != CBDraw))
            {
                CBDraw(this);
            }

            // check if hidden
            if (state == State.Hidden)
            {
                return false;
            }

            if ((state == State.Disabled) || (parentState == State.Disabled))
            {
                GUI.enabled = false;
            }
            else
            {
                GUI.enabled = true;
            }

            bool clicked = false;

            // The delegate does the drawing for every type and decides whether a click happened,
            // so any type can report a click.
            if (renderCallback(element.type, screenRect, runtimeContent, GUIStyle))
            {
                clicked = true;
                if (Application.isPlaying && (null != CBClick))
                {
                    if (CBClick(this))
                    {
                        clicked = false;
                    }
                }
            }

            return clicked;
        }


        //-----------------------------------------------
        // Init
        //-----------------------------------------------
        private void InitRuntimeContent()
        {
            runtimeContent = new GUIContent();

            // In play mode the text is set only when the localization hook exists and returns a
            // non-empty string for the key; otherwise the text is left unset.
            if (Application.isPlaying)
            {
                if ((null != element.text) && (element.text.Length > 0))
                {
                    string val = null;
                    if (null != cGUISystem.GetLocalizedText)
                    {
                        val = cGUISystem.GetLocalizedText(element.text);
                    }

                    if ((null != val) && (val.Length > 0))
                    {
                        runtimeContent.text = val;
                    }
                }
            }
            else
            {
                // In edit mode the raw text from the definition is shown without any lookup.
                runtimeContent.text = element.text;
            }

            // The image is copied in both modes.
            runtimeContent.image = element.image;
        }


        //-----------------------------------------------
        // GUIStyle
        //-----------------------------------------------
        private GUIStyle GUIStyle
        {
            get
            {
                // assign default
                if (null == guiStyle)
                {
                    // A named style is looked up in the current skin only when a non-empty style
                    // name is given.
                    if ((null != element.style) && (element.style.Length > 0))
                    {
                        guiStyle = GUI.skin.GetStyle(element.style);
                    }

                    // A lookup that yields null or an unnamed style falls back to the skin's
                    // default style for the element type.
                    if ((null == guiStyle) || (guiStyle.name.Length == 0))
                    {
                        switch (element.type)
                        {
                            case Type.Label:
                            default:
                                guiStyle = GUI.skin.label;
                                break;
                            case Type.Box:
                                guiStyle = GUI.skin.box;
                                break;
                            case Type.Button:
                                guiStyle = GUI.skin.button;
                                break;
                        }
                    }
                }

                return guiStyle;
            }
        }


        //-----------------------------------------------
        // Name
        //-----------------------------------------------
        public string Name
        {
            get
            {
                return fullname;
            }
        }


        //-----------------------------------------------
        // State
        //-----------------------------------------------
        public State State
        {
            get
            {
                return state;
            }
            set
            {
                // Assigning the current value again keeps any earlier change that has not yet
                // been polled.
                stateChanged |= (state != value);
                state = value;
            }
        }


        //-----------------------------------------------
        // Text
        //-----------------------------------------------
        public string Text
        {
            set
            {
                SetText(value);
                // The text bypasses localization and is written straight into the content, and
                // then the root menu is invalidated with false.
                root.Invalidate(false);
            }
        }


        //-----------------------------------------------
        // Rect
        //-----------------------------------------------
        public Rect Rect
        {
            get
            {
                return screenRect;
            }
        }


        //-----------------------------------------------
        // Style
        //-----------------------------------------------
        public GUIStyle Style
        {
            get
            {
                return GUIStyle;
            }
        }


        //-----------------------------------------------
        // SetText
        //-----------------------------------------------
        private void SetText(string text)
        {

            // Content is created first if needed, which also copies the image; the text from that
            // step is then overwritten.
            if (null == runtimeContent)
            {
                InitRuntimeContent();
            }

            runtimeContent.text = text;
        }


        //-----------------------------------------------
        // ToString
        //-----------------------------------------------
        public override string ToString()
        {
            // Pairs the dotted full name with the base object's string form.
            return string.Format("{0} ({1})", fullname, base.ToString());
        }
    }
}
