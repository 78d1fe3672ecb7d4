using System;
using System.Collections.Generic;

namespace Core
{
    public class Page
    {
        private MessageWindowManager manager;
        private bool shown;
        private bool active;
        public Window Window;
        public List<Control> Buttons;

        /// <summary>
        /// Returns whether or not this window is visible.<para/>
        /// (null-safe)
        /// </summary>
        public bool IsShown()
        {
            return shown;
        }
        /// <summary>
        /// Returns whether or not this window is active.<para/>
        /// (null-safe)
        /// </summary>
        public bool IsActive()
        {
            return active;
        }
        /// <summary>
        /// Returns the window's parent window (null if it has none; the top window doesn't have a parent).
        /// </summary>
        public Window GetWindow()
        {
            return Window;
        }

        /*
         * Constructor & Deconstructor
         */

        public Page(MessageWindowManager manager, Window window)
        {
            this.manager = manager;
            Window = window;

            shown = true;
            active = true;

            Buttons = new List<Control>();
        }

        ~Page()
        {
            //Make sure there are no buttons when this is destructed.
            Buttons.Clear();

            // Buttons was cleared just above, so this loop always finds an empty list and calls
            // B() on nothing.
            DisposeButtons();
        }

        /// <summary>
        /// Returns whether or not all buttons are loaded (labels are loaded).
        /// </summary>
        internal bool AllReady()
        {
            bool ready = true;
            foreach (Control button in Buttons)
            {
                if (!button.CreateTextures())
                {
                    ready = false;
                }
            }
            return ready;
        }
        /// <summary>
        /// Sets all buttons' labels to load. (Set buttons' labels not loaded.) Does not load them right away.
        /// </summary>
        internal void DisposeButtons()
        {
            foreach (Control button in Buttons)
            {
                button.Teardown();
            }
        }

        /// <summary>
        /// Sets whether or not this window is visible.
        /// </summary>
        internal void SetShown(bool show)
        {
            if (!show)
            {
                Hide();
            }
            else
            {
                shown = true;
            }
        }
        /// <summary>
        /// Hides the window without deleting anything.
        /// </summary>
        internal void Hide()
        {
            shown = false;
        }

        /// <summary>
        /// Triggers all buttons. Forces them to trigger.
        /// </summary>
        internal void RefreshAll()
        {
            foreach (Control button in Buttons)
            {
                button.UpdateLayout();
            }
        }

        /// <summary>
        /// Mouse gained hover over this window. Perhaps also moved mouse or otherwise should be funneled to all buttons.
        /// </summary>
        internal void UpdateAll()
        {
            foreach (Control button in Buttons)
            {
                button.RefreshLookup();
            }
        }
        /// <summary>
        /// Returns whether or not any renderable buttons in this window were pressed.
        /// </summary>
        internal bool TryClickAll()
        {
            // Click, process and prepare passes all need the page to be active, attached to a
            // Window and shown; any one failing skips the whole page.
            if (!active || Window == null)
            {
                return false;
            }
            if (!shown)
            {
                return false;
            }
            bool pressed = false;
            foreach (Control button in Buttons)
            {
                // Every renderable button gets C() called, even after one has already reported a
                // press, so all of them see the click. The result only records whether at least
                // one returned true.
                if (button.IsAnimated && button.ProcessInput())
                {
                    if (!pressed)
                    {
                        pressed = true;
                    }
                }
            }
            return pressed;
        }
        /// <summary>
        /// Listens to buttons to see if they were pressed on release and does the proper actions.
        /// </summary>
        internal void ProcessClicks()
        {
            if (!active || Window == null)
            {
                return;
            }
            if (!shown)
            {
                return;
            }
            foreach (Control button in Buttons)
            {
                // Only buttons with vH set receive c(); the others are skipped without being
                // touched.
                if (button.IsAnimated)
                {
                    button.OnPress();
                }
            }
        }
        /// <summary>
        /// Updates all buttons.
        /// </summary>
        internal bool PrepareAll()
        {
            // The result is true on every path, including an inactive, detached or hidden page, so
            // a caller cannot tell whether any button was prepared from it.
            if (!active || Window == null)
            {
                return true;
            }
            if (!shown)
            {
                return true;
            }
            // All buttons run D() before any button runs BH(). Merging the two loops would let a
            // later button's D() happen after an earlier button's BH().
            foreach (Control button in Buttons)
            {
                button.Draw();
            }
            foreach (Control button in Buttons)
            {
                button.TryActivate();
            }
            return true;
        }

        /*
         * Public Button manipulating functions.
         */

        internal bool AddCaption(String name, Control.ControlKind kind, ref float y)
        {
            if (Window == null)
            {
                App.Log2.ReportNotSetup(null);
                return false;
            }
            // The result of FindButton is discarded and y is never changed here, even though it is
            // passed by ref. The call only matters for whatever FindButton does itself.
            Window.FindButton(name, false);
            return true;
        }

        /// <summary>
        /// Adds an incomplete generic (Control) button.<para/>
        /// This method initializes the shared data, but not object-specific (button-type-restricted) data.
        /// </summary>
        public Control AddControl(String name, Control.ControlKind kind, String label, String texture, float x, float y, float width, float height)
        {
            //Double safeguard (to anticipate newly added buttons):
            if (kind == Control.ControlKind.Slider || kind == Control.ControlKind.ScrollBar || kind == Control.ControlKind.ScrollBar2
                || kind == Control.ControlKind.Table || kind == Control.ControlKind.TextBox || kind == Control.ControlKind.Graph)
            {
                App.Log2.Error("Use individual class buttons instead");
            }

            // The return value is ignored, so a page without a Window still builds the control.
            // AddToList will then dereference the null Window when it calls ResetAnimation.
            AddCaption(name, kind, ref y);

            Control button = new Control(manager, name, this, kind, label, texture, x, y, width, height);
            AddToList(button);
            return button;
        }
        /// <summary>
        /// Adds an incomplete generic (Control) button.<para/>
        /// This overload adds NavigationLink data.
        /// </summary>
        public Control AddControl(String name, Control.ControlKind kind, String label, String texture, float x, float y, float width, float height, Control.ControlHandler handler, int first, int second)
        {
            Control button = AddControl(name, kind, label, texture, x, y, width, height);
            // The base overload never returns null, so this check does not trigger with the code
            // as it stands.
            if (button == null)
            {
                return null;
            }

            // The handler and the two ints are forwarded with a fixed false as the fourth
            // argument.
            button.SetClickHandler(handler, first, second, false);
            return button;
        }
        /// <summary>
        /// Adds an incomplete generic (Control) button.<para/>
        /// This overload adds Action data.
        /// </summary>
        public Control AddControl(String name, Control.ControlKind kind, String label, String texture, float x, float y, float width, float height, Control.SimpleHandler action)
        {
            Control button = AddControl(name, kind, label, texture, x, y, width, height);
            if (button == null)
            {
                return null;
            }

            button.SetSimpleCallback(action);
            return button;
        }
        /// <summary>
        /// Same as the first AddButton overload.
        /// </summary>
        public Control Add(String name, Control.ControlKind kind, String label, String texture, float x, float y, float width, float height) { return AddControl(name, kind, label, texture, x, y, width, height); }
        /// <summary>
        /// Adds an existing button, for example one taken from another control, to this window's list.
        /// </summary>
        public void Add(Control button)
        {
            AddToList(button);
        }

        /// <summary>
        /// Creates a slider.
        /// </summary>
        public DeckGenerator.Slider AddSlider(String name, String label, String text, float x, float y, float width, float height)
        {
            AddCaption(name, Control.ControlKind.Slider, ref y);

            DeckGenerator.Slider button = new DeckGenerator.Slider(manager, name, this, label, text, x, y, width, height);
            AddToList(button);
            return button;
        }
        /// <summary>
        /// Creates a scroll bar.
        /// </summary>
        public DeckGenerator.ScrollBar AddIconButton(String name, String label, String text, float x, float y, float width, float height)
        {
            AddCaption(name, Control.ControlKind.ScrollBar, ref y);

            DeckGenerator.ScrollBar button = new DeckGenerator.ScrollBar(manager, name, this, label, text, x, y, width, height);
            AddToList(button);
            return button;
        }
        /// <summary>
        /// Creates a second-style scroll bar.
        /// </summary>
        public DeckGenerator.ScrollBar2 AddGroupButton(String name, String label, String text, float x, float y, float width, float height)
        {
            AddCaption(name, Control.ControlKind.ScrollBar2, ref y);

            DeckGenerator.ScrollBar2 button = new DeckGenerator.ScrollBar2(manager, name, this, label, text, x, y, width, height);
            AddToList(button);
            return button;
        }
        /// <summary>
        /// Creates a colour picker.
        /// </summary>
        public DeckGenerator.HsvColourPicker AddColourPicker(String name, String label, String text, float x, float y, float width, float height)
        {
            AddCaption(name, Control.ControlKind.ColourPicker, ref y);

            DeckGenerator.HsvColourPicker button = new DeckGenerator.HsvColourPicker(manager, name, this, label, text, x, y, width, height);
            AddToList(button);
            return button;
        }
        /// <summary>
        /// Creates a table view.
        /// </summary>
        public DeckGenerator.TableView AddTable(String name, String label, float x, float y, float width, float height)
        {
            AddCaption(name, Control.ControlKind.Table, ref y);

            DeckGenerator.TableView button = new DeckGenerator.TableView(manager, name, this, label, x, y, width, height);
            AddToList(button);
            return button;
        }
        /// <summary>
        /// Creates a graph.
        /// </summary>
        public DeckGenerator.GraphControl AddGraph(String name, String label, float x, float y, float width, float height)
        {
            AddCaption(name, Control.ControlKind.Graph, ref y);

            DeckGenerator.GraphControl button = new DeckGenerator.GraphControl(manager, name, this, label, x, y, width, height);
            AddToList(button);
            return button;
        }
        /// <summary>
        /// Creates a dialogue box.
        /// </summary>
        public DeckGenerator.DialogueBox AddDialogueBox(String name, String label, float x, float y, float width, float height)
        {
            AddCaption(name, Control.ControlKind.Text, ref y);

            DeckGenerator.DialogueBox button = new DeckGenerator.DialogueBox(manager, name, this, label, x, y, width, height);
            AddToList(button);
            return button;
        }
        /// <summary>
        /// Creates an action button.
        /// </summary>
        public DeckGenerator.ActionButton AddFrameButton(String name, String label, String text, float x, float y, float width, float height)
        {
            AddCaption(name, Control.ControlKind.ActionButton, ref y);

            DeckGenerator.ActionButton button = new DeckGenerator.ActionButton(manager, name, this, label, text, x, y, width, height);
            AddToList(button);
            return button;
        }
        /// <summary>
        /// Creates a multi-line text box.
        /// </summary>
        public DeckGenerator.MultiLineTextBox AddPanelButton(String name, String label, float x, float y, float width, float height)
        {
            AddCaption(name, Control.ControlKind.TextBox, ref y);

            DeckGenerator.MultiLineTextBox button = new DeckGenerator.MultiLineTextBox(manager, name, this, label, x, y, width, height);
            AddToList(button);
            return button;
        }

        /*
         * Buttons
         */

        private void AddToList(Control button)
        {
            if (button == null)
            {
                App.Log2.Error("No button (no memory)");
                return;
            }
            Buttons.Add(button);
            // Every change to the list resets the Window's animation. This is done after Add, so
            // the reset sees the new button.
            Window.ResetAnimation();
        }
        internal void NotifyAll(String text)
        {
            // Null or empty text is reported as incorrect parameters, and no button is notified.
            if (App.StringExtensions.IsNullOrEmpty(text))
            {
                App.Log2.ReportCode(App.Log2.ErrorCode.IncorrectParameters);
                return;
            }
            foreach (Control button in Buttons)
            {
                button.SetTextNoLookup(text);
            }
        }
        /// <summary>
        /// Returns the window layout for this window's container, or else the manager's current one.
        /// </summary>
        internal MessageWindowManager.WindowLayout GetConfig()
        {
            if (manager == null)
            {
                // Without a manager a fresh default layout is returned instead of an entry from
                // Slots.
                return new MessageWindowManager.WindowLayout();
            }

            if (Window != null && Window.Container != null)
            {
                // The container's J() value is cast to int and used as an index into Slots. It
                // must be in range, or the indexer throws.
                return manager.Slots[(int)Window.Container.GetLayout()];
            }
            // This falls back to the manager's own current slot when the page has no Window or the
            // Window has no container.
            return manager.Slots[(int)manager.GetLayout()];
        }

        /// <summary>
        /// Deletes button from this window's list of buttons.
        /// </summary>
        internal bool RemoveButton(Control button)
        {
            if (button == null || Buttons.Count == 0 || Window == null)
            {
                return false;
            }

            try
            {
                // List.Remove returns false when the button is absent, and that result is ignored.
                // The method still returns true and resets the animation in that case.
                Buttons.Remove(button);
                Window.ResetAnimation();
                return true;
            }
            catch (Exception ex)
            {
                App.Log2.LogException(ex, null);
            }
            return false;
        }
        /// <summary>
        /// Deletes all buttons after this button from the window.<para/>
        /// (safe) Does not delete this button.
        /// </summary>
        internal bool RemoveButtonsAfter(Control button)
        {
            if (button == null || Buttons.Count == 0 || Window == null)
            {
                return false;
            }

            int index = -1;
            // Matching uses reference equality from ==, so only the exact same instance is found,
            // and the first occurrence wins.
            for (int i = 0; i < Buttons.Count; i++)
            {
                if (button == Buttons[i])
                {
                    index = i;
                    break;
                }
            }
            if (index < 0)
            {
                App.Log2.Error("Could not find button.");
                return false;
            }

            try
            {
                // When the button is last there is nothing to remove, so the animation is not
                // reset.
                if (index == Buttons.Count - 1)
                {
                    return true;
                }
                // The count keeps indices 0..index. For example, with 5 buttons and index 1,
                // RemoveRange(2, 3) drops indices 2, 3 and 4.
                Buttons.RemoveRange(index + 1, Buttons.Count - index - 1);
                Window.ResetAnimation();
                return true;
            }
            catch (Exception ex)
            {
                App.Log2.LogException(ex, null);
            }
            return false;
        }
        /// <summary>
        /// Deletes all buttons from the window.
        /// </summary>
        internal void ClearButtons()
        {
            Buttons.Clear();
            // Window is not checked for null here, unlike RemoveButton and RemoveButtonsAfter.
            Window.ResetAnimation();
        }

        /// <summary>
        /// Returns the Button count for this group.<para/>
        /// <para/>
        /// (Null safe)
        /// </summary>
        internal int ButtonCount()
        {
            return Buttons.Count;
        }
        /// <summary>
        /// Returns the first button in the group.<para/>
        /// Throws no exception if no buttons: Returns null.<para/>
        /// (Null safe.)
        /// </summary>
        internal Control FirstButton()
        {
            // An empty list is logged as an error and gives null, so callers must check for null
            // rather than catch an exception.
            if (Buttons.Count < 1)
            {
                App.Log2.Error("No buttons.");
                return null;
            }
            return Buttons[0];
        }
        /// <summary>
        /// Returns the last button in the group.<para/>
        /// Throws no exception if no buttons: Returns null.<para/>
        /// (Null safe.)
        /// </summary>
        internal Control LastButton()
        {
            if (Buttons.Count < 1)
            {
                App.Log2.Error("No buttons.");
                return null;
            }
            return Buttons[Buttons.Count - 1];
        }
        /// <summary>
        /// Returns the requested button in the group.<para/>
        /// Throws no exception if no buttons: Returns null.<para/>
        /// (Null safe.)
        /// </summary>
        internal Control GetButton(int index)
        {
            // Out-of-range indices, including negatives, are logged with the index and give null.
            if (index < 0 || index >= Buttons.Count)
            {
                App.Log2.Error("Button does not exist: " + index);
                return null;
            }
            return Buttons[index];
        }

        /*
         * Order of child windows.
         */

        /// <summary>
        /// Returns the window before this window inside the child window list. (previous window)<para/>
        /// <para/>
        /// This is used to determine which window is drawn above the others, if they overlap.<para/>
        /// <para/>
        /// (Null safe.)
        /// </summary>
        public Page GetPreviousSibling()
        {
            int index = IndexInParent();
            if (index < 0)
            {
                return null;
            }
            // The first page has no previous sibling. Index 0 returns null here, and an error is
            // not logged.
            if (index == 0)
            {
                return null;
            }
            return Window.Groups[index - 1];
        }
        /// <summary>
        /// Returns the window after this window inside the child window list. (next window)<para/>
        /// <para/>
        /// This is used to determine which window is drawn above the others, if they overlap.<para/>
        /// <para/>
        /// (Null safe.)
        /// </summary>
        public Page GetNextSibling()
        {
            int index = IndexInParent();
            if (index < 0)
            {
                return null;
            }
            // The last page, or a page in a Groups list of size one, has no next sibling.
            if (index >= Window.Groups.Count - 1)
            {
                return null;
            }
            return Window.Groups[index + 1];
        }
        /// <summary>
        /// Returns this window's index in its parent window's list of child windows.<para/>
        /// <para/>
        /// Logs an error and returns -1 if there is no parent or this window is not found within it.
        /// </summary>
        public int IndexInParent()
        {
            if (Window == null)
            {
                App.Log2.Error("No parent.");
                return -1;
            }
            // The search compares references and returns the first position where this page
            // appears in Window.Groups.
            for (int i = 0; i < Window.Groups.Count; i++)
            {
                if (Window.Groups[i] == this)
                {
                    return i;
                }
            }
            // -1 is the shared "not found" result. Both sibling lookups turn it into null.
            App.Log2.Error("Could not find ourself in window.");
            return -1;
        }
    }
}
