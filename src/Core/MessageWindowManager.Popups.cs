using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using App;
using Engine;

namespace Core
{
    public partial class MessageWindowManager
    {
        /// <summary>What the popup on screen is.</summary>
        private enum PopupKind
        {
            Message,
            Question,
            Choice,
            Busy,
            Input,
            List,
            Menu,
            TextPanel
        }

        /// <summary>A short message drawn over the windows until its time is up.</summary>
        private class Toast
        {
            public LocalizedText Title;
            public LocalizedText Text;
            public double Until;
            public bool Top;
        }

        public const string PopupGroupName = "MWIN_POPUP";
        public const string PopupWindowName = "MWIN_POPUP_WINDOW";
        private const float PopupMargin = 12f;
        private const float PopupDefaultWidth = 400f;
        private const float PopupButtonGap = 10f;

        private PopupKind popupKind;
        private Window popupWindow;
        private PopupCallback popupCallback;
        private Control popupText;
        private DeckGenerator.DialogueBox popupPanel;
        private Control popupInput;
        private Control popupList;
        private List<Control> popupButtons = new List<Control>();
        private StringHolder popupInputTarget;
        private TextValidator popupValidator;
        private int? popupMinLength;
        private IntHolder popupListTarget;
        private ChoiceCallback popupListChanged;
        private bool popupListConfirms;
        private bool popupInputRestoresFocus;
        private Control focusBeforePopup;
        private double popupCloseTime;
        private float popupDim = 0.5f;

        // Options for the next popup; ResetPopupOptions puts them back after each one.
        private string[] nextCaptions = new string[3];
        private float[] nextButtonWidths = new float[3];
        private Vector2? nextSize;
        private bool nextStartsUndimmed;
        private Control.ControlKind2? nextInputMode;
        private bool nextInputStartsEmpty;
        private bool nextInputRestoresFocus;

        // Options that stay until they are reset.
        private float messageScale = 1f;
        private float popupWidthScale = 1f;
        private int popupWidthSetting = -2;
        private int popupHeightSetting = -2;
        private int popupXSetting = -2;
        private int popupYSetting = -2;

        private List<Toast> toasts = new List<Toast>();
        private bool closeWhenToastsDone;

        private void ResetPopupOptions()
        {
            for (int i = 0; i < nextCaptions.Length; i++)
            {
                nextCaptions[i] = null;
                nextButtonWidths[i] = 0f;
            }
            nextSize = null;
            nextStartsUndimmed = false;
            nextInputMode = null;
            nextInputStartsEmpty = false;
            nextInputRestoresFocus = false;
        }

        //
        // Options for the next popup.
        //

        /// <summary>
        /// Captions for the buttons of the next popup, first to third. A null caption keeps the
        /// popup's own caption for that button.
        /// </summary>
        public void SetButtonCaptions(string first, string second = null, string third = null)
        {
            nextCaptions[0] = first;
            nextCaptions[1] = second;
            nextCaptions[2] = third;
        }

        /// <summary>Widths of the buttons of the next popup (0 keeps the automatic width).</summary>
        public void SetButtonWidths(float first, float second, float third)
        {
            nextButtonWidths[0] = first;
            nextButtonWidths[1] = second;
            nextButtonWidths[2] = third;
        }

        /// <summary>Size of the next popup only.</summary>
        public void SetNextPopupSize(float width, float height)
        {
            nextSize = new Vector2(width, height);
        }

        /// <summary>
        /// Size and place of every popup until changed: -1 keeps a value, -2 makes it automatic
        /// again (the size from the text, the place centred).
        /// </summary>
        public void SetPopupSize(int width, int height, int x, int y)
        {
            if (width != -1)
            {
                popupWidthSetting = width;
            }
            if (height != -1)
            {
                popupHeightSetting = height;
            }
            if (x != -1)
            {
                popupXSetting = x;
            }
            if (y != -1)
            {
                popupYSetting = y;
            }
        }

        /// <summary>Text scale of the popup messages until ResetScale.</summary>
        public void SetMessageScale(float scale)
        {
            messageScale = scale > 0f ? scale : 1f;
        }

        /// <summary>Popups are twice as wide until ResetScale (for long button captions).</summary>
        public void DoubleScale()
        {
            popupWidthScale = 2f;
        }

        public void ResetScale()
        {
            messageScale = 1f;
            popupWidthScale = 1f;
            for (int i = 0; i < nextButtonWidths.Length; i++)
            {
                nextButtonWidths[i] = 0f;
            }
        }

        /// <summary>
        /// How the next text input popup edits: the character filter, whether the field starts
        /// empty, and whether the focus goes back to the control that had it when it closes.
        /// </summary>
        public void SetInputMode(Control.ControlKind2 mode, bool startEmpty, bool restoreFocus)
        {
            nextInputMode = mode;
            nextInputStartsEmpty = startEmpty;
            nextInputRestoresFocus = restoreFocus;
        }

        /// <summary>The next popup starts without darkening the screen (SetPopupDim fades it in).</summary>
        public void SetPopupReady()
        {
            nextStartsUndimmed = true;
        }

        /// <summary>How dark the screen is behind the popup (0 to 1).</summary>
        public void SetPopupDim(float amount)
        {
            popupDim = amount;
            if (IsPopupOn())
            {
                desktop.StartFade(amount);
            }
        }

        //
        // The popup on screen.
        //

        public bool IsPopupOn()
        {
            return PopupCollection != null && popupWindow != null;
        }

        public Window GetPopupWindow()
        {
            return IsPopupOn() ? popupWindow : null;
        }

        public Window GetListWindow()
        {
            return IsPopupOn() && popupKind == PopupKind.List ? popupWindow : null;
        }

        /// <summary>The text control of the popup.</summary>
        public Control GetPopupText()
        {
            return IsPopupOn() ? popupText : null;
        }

        /// <summary>The scrolling text panel of a text panel popup.</summary>
        public DeckGenerator.DialogueBox GetPopupPanel()
        {
            return IsPopupOn() ? popupPanel : null;
        }

        /// <summary>The list of a list popup.</summary>
        public Control GetPopupList()
        {
            return IsPopupOn() ? popupList : null;
        }

        public Control GetFirstPopupButton()
        {
            return GetPopupButton(0);
        }

        public Control GetSecondPopupButton()
        {
            return GetPopupButton(1);
        }

        private Control GetPopupButton(int index)
        {
            if (!IsPopupOn() || index >= popupButtons.Count)
            {
                return null;
            }
            return popupButtons[index];
        }

        /// <summary>
        /// Closes the popup and tells its callback how (Confirmed, as if the first button was
        /// pressed, unless a result is given).
        /// </summary>
        public void EndPopup(PopupResult result = PopupResult.None)
        {
            if (!IsPopupOn())
            {
                return;
            }
            PopupCallback callback = popupCallback;
            if (result == PopupResult.Confirmed && !ApplyPopupInput())
            {
                return;
            }
            Control restore = popupInputRestoresFocus ? focusBeforePopup : null;
            DiscardPopup();
            if (restore != null && restore.IsShown())
            {
                Window window = restore.GetWindow();
                if (window != null)
                {
                    window.FocusButton(restore, null);
                }
            }
            callback?.Invoke(result);
        }

        /// <summary>Closes the popup as if its first button was pressed.</summary>
        public void ConfirmPopup()
        {
            EndPopup(PopupResult.Confirmed);
        }

        /// <summary>
        /// Removes the popup without telling anyone (the windows are going away).
        /// </summary>
        public void DiscardPopup()
        {
            if (PopupCollection != null)
            {
                desktop.RemoveCollection(PopupCollection.name);
            }
            PopupCollection = null;
            popupWindow = null;
            popupCallback = null;
            popupText = null;
            popupPanel = null;
            popupInput = null;
            popupList = null;
            popupButtons.Clear();
            popupInputTarget = null;
            popupValidator = null;
            popupMinLength = null;
            popupListTarget = null;
            popupListChanged = null;
            popupCloseTime = 0;
            desktop.StopFade();
            desktop.RefreshCollections();
            SetRedraw(RedrawMode.Redraw);
        }

        /// <summary>
        /// Copies the text of an input popup into its holder. False when the text is not valid,
        /// which keeps the popup open.
        /// </summary>
        private bool ApplyPopupInput()
        {
            if (popupKind != PopupKind.Input || popupInput == null)
            {
                return true;
            }
            string text = popupInput.GetText() ?? "";
            if (popupMinLength.HasValue && text.Length < popupMinLength.Value)
            {
                return false;
            }
            if (popupValidator != null && !popupValidator(text))
            {
                return false;
            }
            popupInputTarget?.SetValue(text);
            return true;
        }

        /// <summary>
        /// Builds the popup window: a floating window in its own group over the others, with the
        /// title, the text and room for the controls the kind needs below the text.
        /// </summary>
        private Window OpenPopup(PopupKind kind, LocalizedText title, LocalizedText text, PopupCallback callback, float contentHeight, float? width, float? height)
        {
            if (!isOpen)
            {
                Log2.Error("MWin is not on");
                return null;
            }
            if (IsPopupOn())
            {
                EndPopup(PopupResult.None);
            }
            focusBeforePopup = null;
            Window focused = desktop.GetTopPage();
            if (focused != null)
            {
                focusBeforePopup = focused.GetFocusedButton();
            }

            PopupCollection = desktop.AddCollection(PopupGroupName);
            if (PopupCollection == null)
            {
                return null;
            }
            PopupCollection.SetLayout(GetLayout());
            PopupCollection.SetDimOnModal(true);

            WindowLayout slot = GetSlot();
            Vector2 screen = SlotSizes[(int)GetLayout()];
            float w = PopupDefaultWidth * popupWidthScale;
            if (width.HasValue && width.Value > 0f)
            {
                w = width.Value;
            }
            else if (nextSize.HasValue)
            {
                w = nextSize.Value.X;
            }
            else if (popupWidthSetting > 0)
            {
                w = popupWidthSetting;
            }
            w = Math.Min(w, screen.X);

            float textWidth = w - PopupMargin * 2f;
            float textHeight = MeasurePopupText(text, textWidth);
            float titleHeight = LocalizedTextExtensions.IsNotBlank(title) ? slot.TitleBarHeight : 0f;
            float h = titleHeight + PopupMargin + textHeight + contentHeight + PopupMargin;
            if (height.HasValue && height.Value > 0f)
            {
                h = height.Value;
            }
            else if (nextSize.HasValue)
            {
                h = nextSize.Value.Y;
            }
            else if (popupHeightSetting > 0)
            {
                h = popupHeightSetting;
            }
            h = Math.Min(h, screen.Y);

            Window.WindowOptions options = new Window.WindowOptions();
            options.Placement = Window.WindowPlacement.Floating;
            options.Width = w;
            options.Height = h;
            options.X = popupXSetting >= 0 ? popupXSetting : Window.UnsetValue;
            options.Y = popupYSetting >= 0 ? popupYSetting : Window.UnsetValue;
            options.DragMode = Window.DragMode.None;
            options.HasTitleBar = titleHeight > 0f;
            options.Title = titleHeight > 0f ? title.ToString() : null;
            options.BackgroundTexture = Settings.DefaultWindowTexture;
            options.BorderTexture = Settings.DefaultTitleTexture;
            options.Font = Settings.DefaultTitleFont;
            options.Alignment = TextRenderer.HorizontalAlignment.Center;
            options.Colour = new ColourRGBA(1f, 1f, 1f, 1f);

            popupWindow = PopupCollection.AddWindow(PopupWindowName, in options);
            if (popupWindow == null)
            {
                DiscardPopup();
                return null;
            }
            popupKind = kind;
            popupCallback = callback;
            popupInputRestoresFocus = nextInputRestoresFocus;

            float top = PopupMargin;
            if (text != null)
            {
                popupText = popupWindow.GetFirstGroup().AddControl("MWIN_POPUP_TEXT", Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", text.ToString(), PopupMargin, top, textWidth, textHeight);
                if (popupText != null)
                {
                    popupText.SetWrapText(true);
                    popupText.SetScale(messageScale, messageScale);
                }
            }

            if (nextStartsUndimmed)
            {
                desktop.StartFade(0f);
            }
            else
            {
                desktop.StartFade(popupDim);
            }
            SetRedraw(RedrawMode.Invalidate);
            return popupWindow;
        }

        /// <summary>Top of the area below the popup text, in window units.</summary>
        private float PopupContentTop()
        {
            if (popupText == null)
            {
                return PopupMargin;
            }
            Dimension bounds = popupText.GetBounds();
            return bounds.Y + bounds.H + PopupMargin;
        }

        private float MeasurePopupText(LocalizedText text, float width)
        {
            WindowLayout slot = GetSlot();
            if (text == null)
            {
                return 0f;
            }
            TextRenderer font = Fonts.GetStandardGraphics(false);
            string content = text.ToString() ?? "";
            if (font == null)
            {
                return slot.ButtonHeight * Math.Max(1, content.Split('\n').Length);
            }
            // Laid out as the text control draws it: the popup's window fits its size and the
            // font to the screen, and the text wraps inside the control's padding.
            Vector2 oldScale = font.GetScale();
            font.ScaleRelative(messageScale, messageScale);
            font.LayoutText(0f, 0f, width * Desktop.fitX - slot.BorderWidth * 2f, float.MaxValue, TextRenderer.HorizontalAlignment.Left, TextRenderer.VerticalAlignment.Middle, text, false, 0, null, out _, out float textHeight, out _, out _);
            font.SetScale(oldScale.X, oldScale.Y);
            return Math.Max(slot.ButtonHeight, textHeight / Desktop.fitY);
        }

        /// <summary>
        /// Adds the row of buttons at the bottom of the popup; button i ends the popup with
        /// results[i]. Captions set with SetButtonCaptions replace the defaults.
        /// </summary>
        private void AddPopupButtons(string[] defaults, PopupResult[] results)
        {
            if (popupWindow == null)
            {
                return;
            }
            WindowLayout slot = GetSlot();
            float buttonHeight = slot.ButtonHeight;
            float y = popupWindow.Bounds.H - PopupMargin - buttonHeight;
            int count = defaults.Length;
            float[] widths = new float[count];
            float total = 0f;
            for (int i = 0; i < count; i++)
            {
                widths[i] = nextButtonWidths[i] > 0f ? nextButtonWidths[i] : Math.Min(slot.SideButtonWidth, (popupWindow.Bounds.W - PopupMargin * 2f - PopupButtonGap * (count - 1)) / count);
                total += widths[i];
            }
            total += PopupButtonGap * (count - 1);
            float x = (popupWindow.Bounds.W - total) / 2f;
            for (int i = 0; i < count; i++)
            {
                string caption = nextCaptions[i] ?? defaults[i];
                PopupResult result = results[i];
                Control button = popupWindow.GetFirstGroup().AddControl("MWIN_POPUP_BUTTON" + i, Control.ControlKind.Button, Settings.DefaultButtonTexture, caption, x, y, widths[i], buttonHeight,
                    new Control.SimpleHandler(() => EndPopup(result)));
                if (button != null)
                {
                    ApplyButtonDefaults(button);
                    popupButtons.Add(button);
                }
                x += widths[i] + PopupButtonGap;
            }
        }

        /// <summary>Gives a button the colour, text scale, alignment and font SetButtonDefaults chose.</summary>
        private void ApplyButtonDefaults(Control button)
        {
            ColourRGBA colour = Settings.ButtonColour;
            button.SetColour(colour.R, colour.G, colour.B, colour.A);
            button.SetScale(Settings.ButtonTextScale.X, Settings.ButtonTextScale.Y);
            button.SetAlignment(Settings.ButtonAlignment);
            if (Settings.DefaultButtonFont != null)
            {
                button.SetFont(Settings.DefaultButtonFont);
            }
        }

        private static string Caption(string key, string fallback)
        {
            LocalizedText text = LanguageManager.FetchTextOrDefault(key, fallback, false);
            return text != null ? text.ToString() : fallback;
        }

        private static LocalizedText ToText(string text)
        {
            return text == null ? null : new LocalizedText(text);
        }

        private void FinishPopup()
        {
            ResetPopupOptions();
            popupWindow.LayoutButtons(true, true, false);
            PopupCollection.RefreshFocus();
            AutoFocus();
        }

        //
        // Messages, questions and choices.
        //

        /// <summary>
        /// A message with one OK button. The callback gets Confirmed, or None when it is
        /// cancelled.
        /// </summary>
        public bool ShowMessage(LocalizedText title, LocalizedText text, PopupCallback callback = null)
        {
            if (OpenPopup(PopupKind.Message, title, text, callback, GetSlot().ButtonHeight + PopupMargin, null, null) == null)
            {
                ResetPopupOptions();
                return false;
            }
            AddPopupButtons(new string[] { Caption("Common_ButtonOk", "OK") }, new PopupResult[] { PopupResult.Confirmed });
            FinishPopup();
            return true;
        }

        public bool ShowMessage(string title, string text, PopupCallback callback = null)
        {
            return ShowMessage(ToText(title), ToText(text), callback);
        }

        public bool ShowMessage(string text)
        {
            return ShowMessage((LocalizedText)null, ToText(text), null);
        }

        public bool ShowMessage(LocalizedText text)
        {
            return ShowMessage((LocalizedText)null, text, null);
        }

        /// <summary>A message that goes away by itself after seconds (see ShowToast).</summary>
        public void ShowMessage(string text, double seconds, bool atTop)
        {
            ShowToast((LocalizedText)null, ToText(text), seconds, atTop);
        }

        public void ShowMessage(string title, string text, double seconds, bool atTop)
        {
            ShowToast(ToText(title), ToText(text), seconds, atTop);
        }

        public void ShowMessage(LocalizedText title, LocalizedText text, double seconds, bool atTop)
        {
            ShowToast(title, text, seconds, atTop);
        }

        /// <summary>A message titled as an error.</summary>
        public bool ShowError(LocalizedText title, LocalizedText text)
        {
            return ShowMessage(title ?? LanguageManager.FetchTextOrDefault("Common_Error", "Error", false), text, null);
        }

        public bool ShowError(string title, string text)
        {
            return ShowError(ToText(title), ToText(text));
        }

        public bool ShowError(string text)
        {
            return ShowError((LocalizedText)null, ToText(text));
        }

        public bool ShowError(LocalizedText text)
        {
            return ShowError((LocalizedText)null, text);
        }

        /// <summary>
        /// A question with Yes and No buttons: Confirmed for yes, None for no or when cancelled (the
        /// exit question quits on any other answer).
        /// </summary>
        public bool ShowQuestion(LocalizedText title, LocalizedText text, PopupCallback callback)
        {
            if (OpenPopup(PopupKind.Question, title, text, callback, GetSlot().ButtonHeight + PopupMargin, null, null) == null)
            {
                ResetPopupOptions();
                return false;
            }
            AddPopupButtons(new string[] { Caption("Common_ButtonYes", "Yes"), Caption("Common_ButtonNo", "No") },
                new PopupResult[] { PopupResult.Confirmed, PopupResult.None });
            FinishPopup();
            return true;
        }

        public bool ShowQuestion(string title, string text, PopupCallback callback)
        {
            return ShowQuestion(ToText(title), ToText(text), callback);
        }

        public bool ShowQuestion(string text)
        {
            return ShowQuestion((LocalizedText)null, ToText(text), null);
        }

        /// <summary>
        /// A choice between two answers and cancel: Confirmed for the first button, No for the
        /// second, None for cancel.
        /// </summary>
        public bool ShowChoice(LocalizedText title, LocalizedText text, PopupCallback callback)
        {
            if (OpenPopup(PopupKind.Choice, title, text, callback, GetSlot().ButtonHeight + PopupMargin, null, null) == null)
            {
                ResetPopupOptions();
                return false;
            }
            AddPopupButtons(new string[] { Caption("Common_ButtonYes", "Yes"), Caption("Common_ButtonNo", "No"), Caption("Common_ButtonCancel", "Cancel") },
                new PopupResult[] { PopupResult.Confirmed, PopupResult.No, PopupResult.None });
            FinishPopup();
            return true;
        }

        public bool ShowChoice(string title, string text, PopupCallback callback)
        {
            return ShowChoice(ToText(title), ToText(text), callback);
        }

        /// <summary>
        /// A message without buttons, for work in progress. It stays until EndPopup.
        /// </summary>
        public bool ShowBusy(LocalizedText title, LocalizedText text)
        {
            if (OpenPopup(PopupKind.Busy, title, text, null, 0f, null, null) == null)
            {
                ResetPopupOptions();
                return false;
            }
            FinishPopup();
            return true;
        }

        public bool ShowBusy(string title, string text)
        {
            return ShowBusy(ToText(title), ToText(text));
        }

        /// <summary>
        /// A progress message with one button that only closes it when a callback is given (the
        /// submission's message callback), or without buttons when there is none.
        /// </summary>
        public bool ShowProgress(string title, string text, App.Friends.HighScores.MessageCallback callback = null)
        {
            if (callback == null)
            {
                return ShowBusy(title, text);
            }
            if (OpenPopup(PopupKind.Busy, ToText(title), ToText(text), null, GetSlot().ButtonHeight + PopupMargin, null, null) == null)
            {
                ResetPopupOptions();
                return false;
            }
            AddPopupButtons(new string[] { Caption("Common_ButtonCancel", "Cancel") }, new PopupResult[] { PopupResult.Confirmed });
            FinishPopup();
            return true;
        }

        /// <summary>
        /// Shows a progress message with the title and the text, without buttons, in place of the
        /// popup on.
        /// </summary>
        public void SetText(string title, string text)
        {
            ShowBusy(title, text);
        }

        /// <summary>
        /// Shows the message that ends the work (the title, the text and an OK button) in place of
        /// the progress message.
        /// </summary>
        public void ShowOffline(string title, string text)
        {
            ShowMessage(title, text, null);
        }

        /// <summary>The popup on closes by itself after the seconds given.</summary>
        public void SetPercentDone(double seconds)
        {
            if (IsPopupOn())
            {
                popupCloseTime = game.GameTime + seconds;
            }
        }

        /// <summary>
        /// A scrolling text with its own texture: one OK button, or the button captions set
        /// before (two or three of them).
        /// </summary>
        public bool ShowTextPanel(string title, string heading, string text, string texture, float width, float height, sbyte scrollable, sbyte useCaptions, bool threeButtons, PopupCallback callback)
        {
            WindowLayout slot = GetSlot();
            float buttonsHeight = slot.ButtonHeight + PopupMargin;
            if (OpenPopup(PopupKind.TextPanel, ToText(title), ToText(heading), callback, 0f, width, height) == null)
            {
                ResetPopupOptions();
                return false;
            }
            float top = PopupContentTop();
            float panelHeight = popupWindow.Bounds.H - top - buttonsHeight - PopupMargin;
            popupPanel = popupWindow.GetFirstGroup().AddDialogueBox("MWIN_POPUP_PANEL", texture, PopupMargin, top, popupWindow.Bounds.W - PopupMargin * 2f, Math.Max(slot.ButtonHeight, panelHeight));
            if (popupPanel != null)
            {
                popupPanel.SetText(text ?? "");
                if (scrollable == 0)
                {
                    popupPanel.SetCentered(true);
                }
            }
            if (useCaptions > 0 && threeButtons)
            {
                AddPopupButtons(new string[] { Caption("Common_ButtonYes", "Yes"), Caption("Common_ButtonNo", "No"), Caption("Common_ButtonOk", "OK") },
                    new PopupResult[] { PopupResult.Confirmed, PopupResult.No, PopupResult.None });
            }
            else if (useCaptions > 0)
            {
                AddPopupButtons(new string[] { Caption("Common_ButtonYes", "Yes"), Caption("Common_ButtonOk", "OK") },
                    new PopupResult[] { PopupResult.Confirmed, PopupResult.None });
            }
            else
            {
                AddPopupButtons(new string[] { Caption("Common_ButtonOk", "OK") }, new PopupResult[] { PopupResult.Confirmed });
            }
            FinishPopup();
            return true;
        }

        //
        // Text input.
        //

        /// <summary>
        /// Asks for a line of text. OK copies the text into target when it is at least minLength
        /// long and validator accepts it; the callback gets Confirmed or None.
        /// </summary>
        public bool AskText(string title, string prompt, StringHolder target, PopupCallback callback, int? maxLength, TextValidator validator, Control.ControlKind2? mode, int? minLength)
        {
            WindowLayout slot = GetSlot();
            if (OpenPopup(PopupKind.Input, ToText(title), ToText(prompt), callback, slot.ButtonHeight * 2f + PopupMargin * 2f, null, null) == null)
            {
                ResetPopupOptions();
                return false;
            }
            popupInputTarget = target;
            popupValidator = validator;
            popupMinLength = minLength;
            float top = PopupContentTop();
            string start = (target == null || nextInputStartsEmpty) ? "" : (target.GetValue() ?? "");
            popupInput = popupWindow.GetFirstGroup().AddControl("MWIN_POPUP_INPUT", Control.ControlKind.Field, "MWIN_TEXBUT_DEFAULT", start,
                PopupMargin, top, popupWindow.Bounds.W - PopupMargin * 2f, slot.ButtonHeight);
            if (popupInput != null)
            {
                popupInput.SetMaxLength(maxLength);
                popupInput.SetOptionList(validator);
                Control.ControlKind2? filter = mode ?? nextInputMode;
                if (filter.HasValue)
                {
                    popupInput.SetTextMode(filter.Value);
                }
            }
            AddPopupButtons(new string[] { Caption("Common_ButtonOk", "OK"), Caption("Common_ButtonCancel", "Cancel") },
                new PopupResult[] { PopupResult.Confirmed, PopupResult.None });
            FinishPopup();
            if (popupInput != null)
            {
                popupWindow.FocusButton(popupInput, null);
                popupInput.BeginEdit(1);
            }
            return true;
        }

        //
        // Lists and menus.
        //

        /// <summary>
        /// A list of count entries, visibleRows at a time (-1 for as many as fit), their texts from
        /// itemText. Picking an entry stores its index in selection and calls changed; with
        /// confirmButton an OK button confirms, without it the pick itself confirms (unless the
        /// list window is set not to close); with canCancel a Cancel button cancels. The panel
        /// callback gets the list to style it. The height is the list's; the title, text and buttons
        /// are added to it.
        /// </summary>
        public bool ShowList(string title, string text, int count, int visibleRows, float width, float height, AutoplayCallback itemText, bool confirmButton, bool canCancel, IntHolder selection, ChoiceCallback changed, PanelCallback panel, PopupCallback callback)
        {
            WindowLayout slot = GetSlot();
            bool buttons = confirmButton || canCancel;
            if (OpenPopup(PopupKind.List, ToText(title), ToText(text), callback, height + (buttons ? slot.ButtonHeight + PopupMargin : 0f), width, null) == null)
            {
                ResetPopupOptions();
                return false;
            }
            popupListTarget = selection;
            popupListChanged = changed;
            popupListConfirms = confirmButton;
            float top = PopupContentTop();
            float bottom = popupWindow.Bounds.H - PopupMargin - (buttons ? slot.ButtonHeight + PopupMargin : 0f);
            popupList = popupWindow.GetFirstGroup().AddControl("MWIN_POPUP_LIST", Control.ControlKind.List, "MWIN_TEXBUT_DEFAULT", "",
                PopupMargin, top, popupWindow.Bounds.W - PopupMargin * 2f, Math.Max(slot.ButtonHeight, bottom - top));
            if (popupList != null)
            {
                popupList.SetItems(count, visibleRows, itemText);
                if (selection != null && selection.GetValue() >= 0 && selection.GetValue() < count)
                {
                    popupList.Select(selection.GetValue());
                }
                popupList.SetOnClick(new Control.IndexChangedCallback(OnPopupListPicked));
                panel?.Invoke(popupList);
            }
            if (confirmButton && canCancel)
            {
                AddPopupButtons(new string[] { Caption("Common_ButtonOk", "OK"), Caption("Common_ButtonCancel", "Cancel") },
                    new PopupResult[] { PopupResult.Confirmed, PopupResult.None });
            }
            else if (confirmButton)
            {
                AddPopupButtons(new string[] { Caption("Common_ButtonOk", "OK") }, new PopupResult[] { PopupResult.Confirmed });
            }
            else if (canCancel)
            {
                AddPopupButtons(new string[] { Caption("Common_ButtonCancel", "Cancel") }, new PopupResult[] { PopupResult.None });
            }
            FinishPopup();
            return true;
        }

        private void OnPopupListPicked(Control list)
        {
            int index = list.GetSelectedIndex();
            popupListTarget?.SetValue(index);
            Window window = popupWindow;
            popupListChanged?.Invoke(index);
            // Without an OK button a pick answers the list, unless its window was told to stay.
            if (!popupListConfirms && IsPopupOn() && popupWindow == window && window.IsAutoClose())
            {
                EndPopup(PopupResult.Confirmed);
            }
        }

        /// <summary>
        /// A menu of buttons, one per entry, each running its action. With closeOnSelect a press
        /// also closes the menu (Confirmed); with showCancel a Cancel button is added; horizontal
        /// puts the buttons in one row. The buttons are returned in order.
        /// </summary>
        public bool ShowMenu(string title, string text, List<ChoiceEntry> entries, float? width, bool closeOnSelect, bool showCancel, bool horizontal, PopupCallback callback, out Control[] buttons)
        {
            buttons = new Control[0];
            if (entries == null || entries.Count == 0)
            {
                Log2.ReportIncorrectParameters(null);
                return false;
            }
            WindowLayout slot = GetSlot();
            int count = entries.Count + (showCancel ? 1 : 0);
            float rowHeight = slot.ButtonHeight + PopupButtonGap;
            float contentHeight = horizontal ? rowHeight : rowHeight * count;
            float? menuWidth = width;
            if (!menuWidth.HasValue && horizontal)
            {
                menuWidth = Math.Min(SlotSizes[(int)GetLayout()].X, count * (slot.SideButtonWidth + PopupButtonGap) + PopupMargin * 2f);
            }
            if (OpenPopup(PopupKind.Menu, ToText(title), ToText(text), callback, contentHeight, menuWidth, null) == null)
            {
                ResetPopupOptions();
                return false;
            }
            List<Control> made = new List<Control>();
            float top = text != null ? PopupContentTop() : PopupMargin;
            float buttonWidth = horizontal ? slot.SideButtonWidth : popupWindow.Bounds.W - PopupMargin * 2f;
            Control focus = null;
            for (int i = 0; i < count; i++)
            {
                bool isCancel = i >= entries.Count;
                ChoiceEntry entry = isCancel ? null : entries[i];
                string caption = isCancel ? Caption("Common_ButtonCancel", "Cancel") : entry.Text;
                float x = horizontal ? PopupMargin + i * (slot.SideButtonWidth + PopupButtonGap) : PopupMargin;
                float y = horizontal ? top : top + i * rowHeight;
                Control.SimpleHandler action;
                if (isCancel)
                {
                    action = () => EndPopup(PopupResult.None);
                }
                else
                {
                    Window menu = popupWindow;
                    action = () =>
                    {
                        // The entry's action runs while its menu is still open (it may close it
                        // itself); the menu is closed after it unless another popup has replaced it.
                        entry.Action?.Invoke();
                        if (closeOnSelect && popupWindow == menu)
                        {
                            EndPopup(PopupResult.Confirmed);
                        }
                    };
                }
                Control button = popupWindow.GetFirstGroup().AddControl("MWIN_POPUP_ENTRY" + i, Control.ControlKind.Button, Settings.DefaultButtonTexture, caption ?? "", x, y, buttonWidth, slot.ButtonHeight, action);
                if (button != null)
                {
                    ApplyButtonDefaults(button);
                    made.Add(button);
                    popupButtons.Add(button);
                    if (entry != null && entry.IsDefault)
                    {
                        focus = button;
                    }
                }
            }
            buttons = made.ToArray();
            FinishPopup();
            if (focus != null)
            {
                popupWindow.FocusButton(focus, null);
            }
            return true;
        }

        public bool ShowMenu(List<ChoiceEntry> entries, bool closeOnSelect, out Control[] buttons)
        {
            return ShowMenu(null, null, entries, null, closeOnSelect, false, false, null, out buttons);
        }

        //
        // Toasts.
        //

        /// <summary>
        /// A message that goes away by itself after seconds. With atTop it shows at the top of the
        /// screen instead of the middle.
        /// </summary>
        public void ShowToast(LocalizedText title, LocalizedText text, double seconds, bool atTop)
        {
            if (text == null && title == null)
            {
                return;
            }
            Toast toast = new Toast();
            toast.Title = title;
            toast.Text = text;
            toast.Until = game.GameTime + Math.Max(0.1, seconds);
            toast.Top = atTop;
            toasts.Add(toast);
            SetRedraw(RedrawMode.Refresh);
        }

        public void ShowToast(string title, string text, double seconds, bool atTop)
        {
            ShowToast(ToText(title), ToText(text), seconds, atTop);
        }

        public void ShowToast(LocalizedText title, string text, double seconds, bool atTop)
        {
            ShowToast(title, ToText(text), seconds, atTop);
        }

        public void ShowToast(string text, double seconds, bool atTop)
        {
            ShowToast((LocalizedText)null, ToText(text), seconds, atTop);
        }

        /// <summary>
        /// Per-frame popup work: drops the toasts whose time is up, draws the others and finishes a
        /// close that was waiting for them.
        /// </summary>
        public void ProcessPopups()
        {
            if (toasts.Count > 0)
            {
                toasts.RemoveAll(t => t.Until <= game.GameTime);
                SetRedraw(RedrawMode.Refresh);
                if (isOpen)
                {
                    DrawToasts();
                }
            }
            if (popupCloseTime > 0 && game.GameTime >= popupCloseTime)
            {
                EndPopup(PopupResult.None);
            }
            if (closeWhenToastsDone && toasts.Count == 0)
            {
                closeWhenToastsDone = false;
                CloseManager();
            }
        }

        private void DrawToasts()
        {
            if (toasts.Count == 0 || Renderer == null)
            {
                return;
            }
            // As AwardTracker.DrawToasts draws its toasts: in a 2D frame of their own, the text
            // between BeginDrawing and EndDrawing. In the table's frame nothing was seen.
            SpriteRenderer.RenderScope scope = new SpriteRenderer.RenderScope(Renderer, true, true, true);
            WindowLayout slot = GetSlot();
            Vector2 screen = SlotSizes[(int)GetLayout()];
            ScreenScaler scaler = Desktop;
            float sx = scaler != null ? scaler.pointScaleX : 1f;
            float sy = scaler != null ? scaler.pointScaleY : 1f;
            float w = Math.Min(PopupDefaultWidth, screen.X) * sx;
            float y = 0f;
            foreach (Toast toast in toasts)
            {
                LocalizedText text = toast.Text ?? toast.Title;
                float h = (MeasurePopupText(text, w / sx - PopupMargin * 2f) + PopupMargin * 2f) * sy;
                float x = (screen.X * sx - w) / 2f;
                float top = toast.Top ? PopupMargin * sy + y : (screen.Y * sy - h) / 2f + y;
                int index = Textures.GetStandardButtonIndex(TextureButtonManager.StandardButton.StandardButton30);
                Textures.DrawButtonAt(index, TextureButtonManager.ButtonState2.Normal, x, top, w, h, null);
                Fonts.GetFontGraphics(-1).BeginDrawing(1);
                DrawText(-1, TextRenderer.HorizontalAlignment.Center, slot.TextPadding + PopupMargin, x, top, w, h, null, text, true, true, false);
                Fonts.GetFontGraphics(-1).EndDrawing();
                y += h + PopupMargin;
            }
            scope.Dispose();
        }
    }
}
