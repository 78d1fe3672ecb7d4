using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using App;
using Hud;
using Engine;

namespace Core
{
    /// <summary>
    /// The window manager: holds the desktop of window groups, the layouts, textures, fonts and
    /// renderer the controls draw with, routes input to the controls, runs the popups, messages
    /// and toasts, and moves between screens through the ScreenHost it is given.
    /// </summary>
    public partial class MessageWindowManager
    {
        private AppGame game;
        private CollectionManager desktop;
        private ScreenHost host;
        private HighlightPainter painter;
        private bool isOpen;
        private bool isActive;
        private bool inputEnabled = true;
        private bool gamePadMode;
        private RedrawMode pendingRedraw;
        private Vector2? pointerOverride;
        private Control highlightedControl;
        private int? highlightedIndex;
        private bool captureActive;
        private bool activeFrameSet;
        private sbyte lastButton = -1;
        private double lastButtonTime;
        private SelectionChangedHandler selectionChanged;
        private Control lastFocusedControl;

        /// <summary>The textures of the skin; every control draws its background with them.</summary>
        public TextureButtonManager Textures;
        public FontManager Fonts;
        public WindowSettings Settings;
        /// <summary>Measurements for each AppGame.Layout, indexed by the layout.</summary>
        public WindowLayout[] Slots;
        /// <summary>Logical screen size of each AppGame.Layout.</summary>
        public Vector2[] SlotSizes;
        /// <summary>Pointer position in the coordinates the control bounds use.</summary>
        public Vector2 MouseLocal;
        public Vector2 MousePosition;
        /// <summary>The active row of the captured list control.</summary>
        public int ActiveButtonFrame;
        /// <summary>Bounds of the active row of the captured list control.</summary>
        public Dimension ActiveFrame;
        /// <summary>
        /// True while the game pad drives the windows: there is no keyboard, so text is edited in a
        /// popup.
        /// </summary>
        public bool Processing
        {
            get { return gamePadMode; }
        }
        /// <summary>The window group the popups live in (null while no popup is shown).</summary>
        public WindowGroup PopupCollection;

        public MessageWindowManager(AppGame game)
        {
            Log2.Assert(game != null, "No game");
            this.game = game;
            desktop = new CollectionManager(this);
            painter = new HighlightPainter(this);
            Textures = new TextureButtonManager(game, this);
            Fonts = new FontManager(game, this);
            Settings = new WindowSettings();
            Slots = new WindowLayout[LayoutCount];
            SlotSizes = new Vector2[LayoutCount];
            ResetLayouts();
            ResetPopupOptions();
        }

        /// <summary>The program the manager runs in.</summary>
        public AppGame Host
        {
            get { return game; }
        }

        /// <summary>Screen scaling of the program window.</summary>
        public ScreenScaler Desktop
        {
            get { return game.ViewportManager; }
        }

        public SpriteRenderer Renderer
        {
            get { return game.SceneRenderer; }
        }

        /// <summary>The window groups on screen.</summary>
        public CollectionManager DesktopRoot
        {
            get { return desktop; }
        }

        public HighlightPainter Hotkeys
        {
            get { return painter; }
        }

        public CollectionManager GetDesktop()
        {
            return desktop;
        }

        public SpriteRenderer GetRenderer()
        {
            return game.SceneRenderer;
        }

        public TextureButtonManager GetTextures()
        {
            return Textures;
        }

        public FontManager GetFonts()
        {
            return Fonts;
        }

        //
        // Opening and closing.
        //

        /// <summary>
        /// Opens the manager: loads the textures and fonts if needed. With captureInput false the
        /// windows are drawn but the game keeps the pointer and keys.
        /// </summary>
        public bool Open(bool captureInput)
        {
            closeWhenToastsDone = false;
            if (isOpen)
            {
                inputEnabled = captureInput;
                return true;
            }
            if (!Textures.AreTexturesLoaded() && !Textures.LoadTextures())
            {
                Log2.Error("Could not load window textures");
                return false;
            }
            if (!Fonts.ValidateFonts())
            {
                Log2.Error("Could not load window fonts");
                return false;
            }
            isOpen = true;
            inputEnabled = captureInput;
            UpdatePointer(game.GetScaledMousePosition());
            SetRedraw(RedrawMode.Invalidate);
            return true;
        }

        /// <summary>
        /// Closes the manager: the popup is discarded and every window group removed. While a toast
        /// is still showing, the close waits until it has gone.
        /// </summary>
        public void CloseManager()
        {
            if (!isOpen)
            {
                return;
            }
            if (toasts.Count > 0 && !IsPopupOn())
            {
                closeWhenToastsDone = true;
                return;
            }
            closeWhenToastsDone = false;
            DiscardPopup();
            desktop.ClearCollections();
            ReleaseCapture(false);
            isOpen = false;
            SetRedraw(RedrawMode.Redraw);
        }

        public bool IsOpen()
        {
            return isOpen;
        }

        /// <summary>True when the manager is open with no popup and no captured control.</summary>
        public bool IsIdle()
        {
            return isOpen && !IsPopupOn() && !captureActive;
        }

        /// <summary>
        /// Marks the manager as the one the program shows (the main menus are up).
        /// </summary>
        public void SetActive(bool active)
        {
            isActive = active;
            if (active)
            {
                game.ApplyFrameRate();
            }
        }

        public bool IsActive()
        {
            return isActive;
        }

        public bool LoadTextures()
        {
            if (!Textures.LoadTextures())
            {
                return false;
            }
            return desktop.UpdateAll();
        }

        public void UnloadTextures()
        {
            desktop.Reset();
            Textures.UnloadTextures();
            Fonts.ReleaseGraphics();
        }

        /// <summary>
        /// Whether input goes to the windows at all; turned off while a system dialog owns it.
        /// </summary>
        public bool IsInputEnabled()
        {
            return inputEnabled;
        }

        public void SetInputEnabled(bool enabled)
        {
            inputEnabled = enabled;
        }

        /// <summary>
        /// The look of the windows and buttons the manager builds itself (popups): window, button
        /// and title textures, button and title fonts, the button colour and text scale, the
        /// highlight colour and scale, and the caption alignment.
        /// </summary>
        public void SetButtonDefaults(string windowTexture, string buttonTexture, string buttonFont, string titleTexture, string titleFont, ColourRGBA buttonColour, Vector2 buttonTextScale, ColourRGBA highlightColour, Vector2 highlightTextScale, TextRenderer.HorizontalAlignment alignment)
        {
            Settings.DefaultWindowTexture = windowTexture;
            Settings.DefaultButtonTexture = buttonTexture;
            Settings.DefaultButtonFont = buttonFont;
            Settings.DefaultTitleTexture = titleTexture;
            Settings.DefaultTitleFont = titleFont;
            Settings.ButtonColour = buttonColour;
            Settings.ButtonTextScale = buttonTextScale;
            Settings.HighlightColour = highlightColour;
            Settings.HighlightTextScale = highlightTextScale;
            Settings.ButtonAlignment = alignment;
        }

        //
        // Menu sound.
        //

        private MusicPlayer menuSound;

        /// <summary>Plays the menu sound on player at volume, looped if asked.</summary>
        public void PlayMenuSound(MusicPlayer player, float volume, bool loop)
        {
            if (menuSound != null && menuSound != player && menuSound.IsPlaying())
            {
                menuSound.Stop();
            }
            menuSound = player;
            if (player == null)
            {
                return;
            }
            player.SetVolume(volume);
            if (player.HasSong() && !player.IsPlaying())
            {
                player.Play(loop);
            }
        }

        public bool IsMenuSoundPlaying()
        {
            return menuSound != null && menuSound.IsPlaying();
        }

        public void SetMenuSoundVolume(float volume)
        {
            if (menuSound != null)
            {
                menuSound.SetVolume(volume);
            }
        }

        public void StopMenuSound()
        {
            if (menuSound != null && menuSound.IsPlaying())
            {
                menuSound.Stop();
            }
        }

        //
        // Layout.
        //

        /// <summary>
        /// Puts the default measurements into every layout slot: the desktop set, smaller on phones
        /// and larger on tablets.
        /// </summary>
        public void ResetLayouts()
        {
            WindowLayout basic = new WindowLayout();
            for (int i = 0; i < LayoutCount; i++)
            {
                AppGame.Layout layout = (AppGame.Layout)i;
                float scale = 1f;
                if (layout == AppGame.Layout.PhonePortrait || layout == AppGame.Layout.PhoneLandscape)
                {
                    scale = 0.75f;
                }
                else if (layout == AppGame.Layout.TabletPortrait || layout == AppGame.Layout.TabletLandscape)
                {
                    scale = 1.5f;
                }
                Slots[i] = basic.Scaled(scale);
                if (layout == AppGame.Layout.Desktop)
                {
                    SlotSizes[i] = new Vector2(640f, 480f);
                }
                else
                {
                    SlotSizes[i] = new Vector2(game.GetLogicalWidth(layout), game.GetLogicalHeight(layout));
                }
            }
        }

        /// <summary>The layout the windows are built for now.</summary>
        public AppGame.Layout GetLayout()
        {
            return game.GetLayout(AppGame.Layout.Unset);
        }

        /// <summary>The measurements of the current layout.</summary>
        public WindowLayout GetSlot()
        {
            return Slots[(int)GetLayout()];
        }

        public float GetUiScale()
        {
            return Settings.UiScale;
        }

        public float GetButtonScale()
        {
            return Settings.ButtonScale;
        }

        /// <summary>Horizontal scale of the screen against the layout size.</summary>
        public float GetScaleX()
        {
            ScreenScaler scaler = Desktop;
            return scaler != null ? scaler.fitX : 1f;
        }

        public bool IsScalingEnabled()
        {
            return Settings.ScaleWindows;
        }

        /// <summary>
        /// Screen X of something at layout X x that is width wide; the centre keeps its place when
        /// the size is scaled.
        /// </summary>
        public float ScalePositionX(float x, float width)
        {
            ScreenScaler scaler = Desktop;
            if (scaler == null)
            {
                return x;
            }
            return (x + width / 2f) * scaler.pointScaleX - width * scaler.fitX / 2f;
        }

        public float ScalePositionY(float y, float height)
        {
            ScreenScaler scaler = Desktop;
            if (scaler == null)
            {
                return y;
            }
            return y * scaler.pointScaleY;
        }

        /// <summary>
        /// Lays every window out again for the current layout and screen size.
        /// </summary>
        public void RefreshLayout()
        {
            foreach (WindowGroup group in desktop.Collections.ToList())
            {
                group.SetVisible(group.GetVisible());
                group.RefreshWindows();
                group.RefreshFocus();
            }
            SetRedraw(RedrawMode.Invalidate);
        }

        /// <summary>
        /// Lays out the windows again and picks the focus again after windows were built or
        /// changed. A popup its caller moved (the main menu's Menu list under its button) is kept
        /// on the screen.
        /// </summary>
        public void Refresh()
        {
            if (IsPopupOn())
            {
                popupWindow.ClampToScreen();
            }
            foreach (WindowGroup group in desktop.Collections.ToList())
            {
                group.RefreshFocus();
            }
            desktop.RefreshCollections();
            SetRedraw(RedrawMode.Redraw);
        }

        //
        // Redrawing.
        //

        /// <summary>
        /// Asks for the screen to be drawn again. Invalidate also lays the windows out again before
        /// the next draw; None drops a pending request.
        /// </summary>
        public void SetRedraw(RedrawMode mode)
        {
            if (mode == RedrawMode.None)
            {
                pendingRedraw = RedrawMode.None;
                return;
            }
            if (mode > pendingRedraw)
            {
                pendingRedraw = mode;
            }
            game.ApplyFrameRate();
        }

        /// <summary>A control changed how it looks.</summary>
        public void RequestRedraw()
        {
            SetRedraw(RedrawMode.Redraw);
        }

        /// <summary>
        /// Draws every window group, the popup last. On desktop ProcessWindows draws the groups before
        /// the screens' Foreground pass (previews drawn over their windows) and GameSession2 the popup after it.
        /// </summary>
        public void Draw(bool groups = true, bool popup = true)
        {
            if (!isOpen || Renderer == null)
            {
                return;
            }
            if (pendingRedraw == RedrawMode.Invalidate)
            {
                foreach (WindowGroup group in desktop.Collections.ToList())
                {
                    group.RefreshWindows();
                }
            }
            // Windows are drawn in the 2D frame (no camera, lighting or depth), as GameSession2.DrawFrame
            // prepares it; pictures' quads need it, and a frame already prepared by the caller is kept.
            bool prepared = Renderer.TryPrepare(true);
            bool began = Renderer.TryBeginSpriteBatch();
            if (groups)
            {
                desktop.Refresh();
            }
            if (popup)
            {
                desktop.UpdatePopup();
            }
            if (began)
            {
                Renderer.EndSpriteBatch();
            }
            if (prepared)
            {
                Renderer.FinishFrame();
            }
            if (popup)
            {
                DrawToasts();
            }
            pendingRedraw = RedrawMode.None;
        }

        /// <summary>Whether a hovered control may pulse.</summary>
        public bool IsPulseEnabled()
        {
            return Settings.AnimateHover && !gamePadMode;
        }

        /// <summary>Whether controls clip their drawing to their bounds.</summary>
        public bool IsClippingEnabled()
        {
            return Settings.ClipControls;
        }

        /// <summary>
        /// Draws text in a box: horizontally by alignment, centred vertically, inset by padding on
        /// the left and right. Text of an unfocused window is faded by Settings.InactiveAlpha; with
        /// clipText or a clip area the drawing is cropped.
        /// </summary>
        public void DrawText(int fontId, TextRenderer.HorizontalAlignment alignment, float padding, float x, float y, float width, float height, Dimension? clip, LocalizedText text, bool focused, bool prepare, bool clipText)
        {
            DrawTextAligned(fontId, alignment, TextRenderer.VerticalAlignment.Middle, padding, x, y, width, height, clip, text, focused, prepare, clipText);
        }

        public void DrawText(int fontId, TextRenderer.HorizontalAlignment alignment, float padding, in Dimension bounds, in Dimension? clip, LocalizedText text, bool focused, bool prepare, bool clipText)
        {
            DrawTextAligned(fontId, alignment, TextRenderer.VerticalAlignment.Middle, padding, bounds.X, bounds.Y, bounds.W, bounds.H, clip, text, focused, prepare, clipText);
        }

        /// <summary>Like DrawText, with the text at the top of the box.</summary>
        public void DrawTextTop(int fontId, TextRenderer.HorizontalAlignment alignment, float padding, float x, float y, float width, float height, Dimension? clip, LocalizedText text, bool focused, bool prepare, bool clipText)
        {
            // LayoutText centres each line half a line below the last, from y: Middle keeps the
            // first line at the top (Top would drop it half a line, below a table's row).
            DrawTextAligned(fontId, alignment, TextRenderer.VerticalAlignment.Middle, padding, x, y, width, height, clip, text, focused, prepare, clipText);
        }

        /// <summary>Draws a window title, placed vertically as the layout says.</summary>
        public void DrawTitleText(int fontId, TextRenderer.HorizontalAlignment alignment, TextRenderer.VerticalAlignment verticalAlignment, float x, float y, float width, float height, Dimension? clip, LocalizedText text, bool focused, bool prepare, bool clipText)
        {
            DrawTextAligned(fontId, alignment, verticalAlignment, GetSlot().TextPadding, x, y, width, height, clip, text, focused, prepare, clipText);
        }

        /// <summary>Draws text with its own tint (line numbers and the like).</summary>
        public void DrawText(int fontId, TextRenderer.HorizontalAlignment alignment, TextRenderer.VerticalAlignment verticalAlignment, float x, float y, float width, float height, Dimension? clip, LocalizedText text, ColourRGBA colour, bool prepare, bool clipText)
        {
            TextRenderer font = Fonts.GetFontGraphics(fontId);
            if (font == null)
            {
                return;
            }
            ColourRGBA old = font.GetTint();
            font.SetTint(in colour);
            DrawTextAligned(fontId, alignment, verticalAlignment, 0f, x, y, width, height, clip, text, true, prepare, clipText);
            font.SetTint(in old);
        }

        private void DrawTextAligned(int fontId, TextRenderer.HorizontalAlignment alignment, TextRenderer.VerticalAlignment verticalAlignment, float padding, float x, float y, float width, float height, Dimension? clip, LocalizedText text, bool focused, bool prepare, bool clipText)
        {
            if (text == null || Renderer == null)
            {
                return;
            }
            TextRenderer font = Fonts.GetFontGraphics(fontId);
            if (font == null)
            {
                return;
            }

            ColourRGBA oldTint = font.GetTint();
            if (!focused)
            {
                font.SetTint(oldTint.R, oldTint.G, oldTint.B, oldTint.A * Settings.InactiveAlpha);
            }
            Vector2 oldScale = font.GetScale();
            TextStyle style = Settings.TextStyles.Count > 0 ? Settings.TextStyles[0] : null;
            if (style != null && (style.Width != 1f || style.Height != 1f))
            {
                font.SetScale(oldScale.X * style.Width, oldScale.Y * style.Height);
            }

            bool cropWasActive = Renderer.IsCropActive();
            bool cropped = false;
            if (clip.HasValue)
            {
                Renderer.SetCropDimension(clip.Value);
                Renderer.EnableCrop();
                cropped = true;
            }
            else if (clipText)
            {
                Renderer.SetCropDimension(new Dimension(x, y, width, height));
                Renderer.EnableCrop();
                cropped = true;
            }

            // As TextRenderer.DrawTextAligned's prepare: the font's drawing is begun here unless it is
            // already on; callers that pass false (tables, text boxes) begin and end it themselves.
            bool began = false;
            if (prepare)
            {
                font.BeginDrawingChecked2(1, out began);
            }
            // LayoutText draws each line at x by the alignment, so x is the box's left edge, centre or
            // right edge, as DialogueBox passes it.
            float anchor = alignment == TextRenderer.HorizontalAlignment.Center ? x + width / 2 : alignment == TextRenderer.HorizontalAlignment.Right ? x + width - padding : x + padding;
            // A box with room for one line only (a caption, a field) keeps its text on that line,
            // centred in the box and cut at it if too long: wrapped, the rest would fall below the
            // box and not be drawn, and from the top a line taller than the box loses its bottom.
            float lineHeight = font.GetLineHeightScaled(true, true);
            if (height < lineHeight * 2f)
            {
                font.LayoutText(anchor, y + (height - lineHeight) / 2, float.MaxValue, height, alignment, verticalAlignment, text, true, 0);
            }
            else
            {
                font.LayoutText(anchor, y, width - padding - padding, height, alignment, verticalAlignment, text, true, 0);
            }
            if (began)
            {
                font.EndDrawing();
            }

            if (cropped && !cropWasActive)
            {
                Renderer.DisableCrop();
            }
            font.SetScale(oldScale.X, oldScale.Y);
            font.SetTint(in oldTint);
        }

        //
        // Pointer and areas.
        //

        private void UpdatePointer(Vector2 position)
        {
            if (pointerOverride.HasValue)
            {
                position = pointerOverride.Value;
            }
            if (position != MousePosition)
            {
                lastPointerMoveTime = game.GameTime;
            }
            MousePosition = position;
            MouseLocal = position;
        }

        /// <summary>
        /// Puts the pointer the controls see at position until it is cleared with null (used when
        /// the cursor is moved onto a control by the keyboard).
        /// </summary>
        public void SetPointerOverride(Vector2? position)
        {
            pointerOverride = position;
            UpdatePointer(position.HasValue ? position.Value : game.GetScaledMousePosition());
        }

        /// <summary>
        /// True when the pointer is inside area and, if given, inside clip as well.
        /// </summary>
        public bool IsMouseOver(in Dimension area, Dimension? clip = null)
        {
            if (!Contains(in area, MousePosition))
            {
                return false;
            }
            if (clip.HasValue)
            {
                Dimension clipArea = clip.Value;
                return Contains(in clipArea, MousePosition);
            }
            return true;
        }

        private static bool Contains(in Dimension area, Vector2 point)
        {
            return point.X >= area.X && point.Y >= area.Y && point.X < area.X + area.W && point.Y < area.Y + area.H;
        }

        /// <summary>True while a pointer button is held down over the windows.</summary>
        public bool IsDragging2()
        {
            return lastButton >= 0 && buttonHeld;
        }

        private bool buttonHeld;
        private double lastPointerMoveTime = double.MinValue;

        /// <summary>
        /// True while the user works the pointer: a button is held, or it moved within the last
        /// second.
        /// </summary>
        public bool IsPointerActive()
        {
            return buttonHeld || game.GameTime - lastPointerMoveTime < PointerActiveSeconds;
        }

        private const double PointerActiveSeconds = 1.0;

        /// <summary>True while the last input came from a game pad rather than the mouse.</summary>
        public bool IsUsingGamePad()
        {
            return gamePadMode;
        }

        //
        // Highlight and capture (keyboard and pad navigation through list options).
        //

        /// <summary>
        /// Marks control as the highlighted one, with index its highlighted option (null for the
        /// whole control).
        /// </summary>
        public void SetHighlightedControl(Control control, int? index)
        {
            if ((object)highlightedControl != (object)control)
            {
                Control previous = highlightedControl;
                highlightedControl = control;
                activeFrameSet = false;
                selectionChanged?.Invoke(control, previous, false);
            }
            highlightedIndex = index;
            SetRedraw(RedrawMode.Redraw);
        }

        public Control GetHighlightedControl()
        {
            return highlightedControl;
        }

        public int? GetHighlightedIndex()
        {
            if (captureActive)
            {
                return ActiveButtonFrame;
            }
            return highlightedIndex;
        }

        public void SetHighlightedIndex(int index)
        {
            highlightedIndex = index;
            if (captureActive)
            {
                ActiveButtonFrame = index;
            }
            SetRedraw(RedrawMode.Redraw);
        }

        /// <summary>
        /// The highlighted control takes all pad input (an open list). With moveToHighlight the
        /// active row starts at the highlighted option.
        /// </summary>
        public void CaptureHighlighted(bool moveToHighlight)
        {
            if (highlightedControl == null)
            {
                Log2.Error("Nothing to capture.");
                return;
            }
            captureActive = true;
            if (moveToHighlight && highlightedIndex.HasValue)
            {
                ActiveButtonFrame = highlightedIndex.Value;
            }
            SetRedraw(RedrawMode.Redraw);
        }

        public bool IsCaptureActive()
        {
            return captureActive;
        }

        /// <summary>
        /// Ends the capture. Without keepHighlight the control stops being highlighted too.
        /// </summary>
        public void ReleaseCapture(bool keepHighlight)
        {
            captureActive = false;
            activeFrameSet = false;
            if (!keepHighlight)
            {
                Control previous = highlightedControl;
                highlightedControl = null;
                highlightedIndex = null;
                if (previous != null)
                {
                    selectionChanged?.Invoke(null, previous, false);
                }
            }
            SetRedraw(RedrawMode.Redraw);
        }

        /// <summary>
        /// Pad filter (Control.SetFilter) for controls at the left edge of a screen: a move to the
        /// left is used up, so the focus stays where it is.
        /// </summary>
        public static bool StopMoveLeft(Control control, InputEvent input)
        {
            return input.Kind == InputKind.Scroll;
        }

        /// <summary>
        /// Pad filter for controls at the right edge of a screen: a move to the right is used up.
        /// </summary>
        public static bool StopMoveRight(Control control, InputEvent input)
        {
            return input.Kind == InputKind.Zoom;
        }

        /// <summary>
        /// Grows area by padX and padY on every side and makes it the frame drawn around the active
        /// row.
        /// </summary>
        public void SetActiveFrame(ref Dimension area, float padX, float padY)
        {
            area.X -= padX;
            area.Y -= padY;
            area.W += padX + padX;
            area.H += padY + padY;
            activeFrameSet = true;
            SetRedraw(RedrawMode.Redraw);
        }

        /// <summary>
        /// Called with the newly highlighted control and the one before it whenever the highlight
        /// moves. Null removes the handler.
        /// </summary>
        public void SetSelectionChangedHandler(SelectionChangedHandler handler)
        {
            selectionChanged = handler;
        }

        /// <summary>
        /// Gives the keyboard focus to the default control of the top window: the focused one if
        /// there is one, else the first shown and enabled control.
        /// </summary>
        public void AutoFocus()
        {
            Window window = desktop.GetTopPage();
            if (window == null)
            {
                WindowGroup top = desktop.GetTopCollection();
                if (top == null)
                {
                    return;
                }
                top.FocusTopWindow();
                window = desktop.GetTopPage();
                if (window == null)
                {
                    return;
                }
            }
            Control target = window.GetFocusedButton();
            if (target == null)
            {
                foreach (Page page in window.Groups)
                {
                    foreach (Control control in page.Buttons)
                    {
                        if (control.IsShown() && control.IsEnabled() && control.IsFocusable())
                        {
                            target = control;
                            break;
                        }
                    }
                    if (target != null)
                    {
                        break;
                    }
                }
            }
            if (target != null)
            {
                window.FocusButton(target, null);
                lastFocusedControl = target;
            }
        }

        /// <summary>
        /// Gives the focus back to the control that had it when AutoFocus last ran, if it is still
        /// on screen.
        /// </summary>
        public void RestoreFocus()
        {
            if (lastFocusedControl == null || !lastFocusedControl.IsShown())
            {
                AutoFocus();
                return;
            }
            Window window = lastFocusedControl.GetWindow();
            if (window != null)
            {
                window.FocusButton(lastFocusedControl, null);
            }
        }

        /// <summary>True while the windows are busy with a popup or a capture, so escape and enter stay with it.</summary>
        public bool IsBusy()
        {
            return captureActive || (IsPopupOn() && popupKind == PopupKind.Busy);
        }

        /// <summary>True while a captured list takes the up and down moves.</summary>
        public bool IsSubNavigationActive()
        {
            return captureActive;
        }

        /// <summary>Whether the windows of each group are shown in turn (attract mode).</summary>
        public bool IsAutoCycling()
        {
            return autoCycling;
        }

        private bool autoCycling;

        /// <summary>
        /// Presses a control found by its ids as the given button would.
        /// </summary>
        public bool PressButton(string groupId, string windowId, string controlId, ButtonIdKind kind)
        {
            Control control = FindButton(groupId, windowId, controlId, true);
            if (control == null)
            {
                Log2.Error("No control " + groupId + "/" + windowId + "/" + controlId);
                return false;
            }
            if (kind == ButtonIdKind.Cancel)
            {
                return false;
            }
            return control.Activate(null);
        }

        /// <summary>
        /// A window told the manager that one of its title buttons was used: the popup owning it
        /// is answered, other windows only get a redraw.
        /// </summary>
        public void RaiseWindowEvent(string groupId, string windowId, bool extraButton)
        {
            if (PopupCollection != null && groupId == PopupCollection.name && popupWindow != null && popupWindow.Name == windowId)
            {
                EndPopup(extraButton ? PopupResult.No : PopupResult.None);
                return;
            }
            SetRedraw(RedrawMode.Redraw);
        }

        //
        // Input.
        //

        /// <summary>
        /// Passes one pointer or key event to the windows. Returns true if they used it.
        /// </summary>
        public bool HandleInput(in UnitStatus.UnitState e)
        {
            if (!isOpen)
            {
                return false;
            }
            switch (e.Mode)
            {
                case UnitStatus.UnitStateKind.Position:
                    gamePadMode = false;
                    // A move only places the pointer: the windows update hover and drags from it
                    // each frame. Its coordinates are no stick values for HandleDrag.
                    UpdatePointer(ToLocal(e.Position));
                    return false;

                case UnitStatus.UnitStateKind.Complete:
                {
                    gamePadMode = false;
                    UpdatePointer(ToLocal(e.Position));
                    if (!inputEnabled)
                    {
                        return false;
                    }
                    byte clicks = 1;
                    if (e.IsDocked)
                    {
                        if (e.Bearing == lastButton && game.GameTime - lastButtonTime < DoubleClickSeconds)
                        {
                            clicks = 2;
                        }
                        lastButton = e.Bearing;
                        lastButtonTime = game.GameTime;
                        // A press off a text field being edited ends the edit, and the control under
                        // the pointer takes the hover, so the press reaches it.
                        Control editing = desktop.FocusedControl;
                        if (editing != null && editing.IsEditing() && !IsMouseOver(editing.GetScreenBounds()))
                        {
                            editing.EndEdit(0);
                            desktop.TryHandleBack();
                        }
                    }
                    buttonHeld = e.IsDocked;
                    bool used = desktop.HandleKey(e.Bearing, e.IsDocked, clicks, false);
                    if (!e.IsDocked && captureActive && highlightedControl == null)
                    {
                        captureActive = false;
                    }
                    if (used)
                    {
                        SetRedraw(RedrawMode.Redraw);
                    }
                    return used || IsPopupOn();
                }

                case UnitStatus.UnitStateKind.Speed:
                    if (!inputEnabled)
                    {
                        return false;
                    }
                    return desktop.HandleAxis(e.Speed);

                case UnitStatus.UnitStateKind.Recorded:
                    if (!inputEnabled)
                    {
                        return false;
                    }
                    if (desktop.HandlePointer(e.Keyring))
                    {
                        SetRedraw(RedrawMode.Redraw);
                        return true;
                    }
                    return IsPopupOn();

                case UnitStatus.UnitStateKind.Keyed:
                    if (!inputEnabled)
                    {
                        return false;
                    }
                    return desktop.HandleGesture(e.Keyring) || IsPopupOn();
            }
            return false;
        }

        private const double DoubleClickSeconds = 0.4;

        private Vector2 ToLocal(Vector2 windowPoint)
        {
            ScreenScaler scaler = Desktop;
            if (scaler == null)
            {
                return windowPoint;
            }
            return new Vector2(windowPoint.X * scaler.inverseScale.X, windowPoint.Y * scaler.inverseScale.Y);
        }

        /// <summary>
        /// Passes one game pad input to the windows.
        /// </summary>
        public bool SendInput(InputEvent e)
        {
            if (!isOpen || !inputEnabled)
            {
                return false;
            }
            gamePadMode = true;
            bool used = desktop.HandleCommand(e);
            if (used)
            {
                SetRedraw(RedrawMode.Redraw);
            }
            return used;
        }

        /// <summary>
        /// Lets the current screen update (once per game update, never from a draw; not while a popup's
        /// text field takes the keys, which the screen's key shortcuts would act on), then moves the
        /// pointer with the left stick and scrolls with the right one.
        /// </summary>
        public void UpdateGamePad(Vector2 leftStick, Vector2 rightStick, float sensitivity)
        {
            if (isOpen && host != null && popupInput == null)
            {
                host.Update();
            }
            if (!isOpen || !inputEnabled)
            {
                return;
            }
            float step = game.FixedStepSeconds * 60f;
            if (leftStick.LengthSquared() > StickDeadZone * StickDeadZone)
            {
                Vector2 raw = game.GetRawMousePosition();
                float speed = PointerSpeed * sensitivity * step;
                Desktop.SetMouseCoords(raw.X + leftStick.X * speed, raw.Y - leftStick.Y * speed);
                UpdatePointer(game.GetScaledMousePosition());
                gamePadMode = true;
            }
            if (Math.Abs(rightStick.Y) > StickDeadZone)
            {
                desktop.HandleAxis(rightStick.Y * sensitivity * step * 0.25f);
            }
        }

        private const float StickDeadZone = 0.2f;
        private const float PointerSpeed = 8f;

        /// <summary>
        /// Per-frame input work: picks the focused window from the pointer and lets it update its
        /// hover and held controls.
        /// </summary>
        public void ProcessInput()
        {
            if (!isOpen)
            {
                return;
            }
            if (!pointerOverride.HasValue && !gamePadMode)
            {
                UpdatePointer(game.GetScaledMousePosition());
            }
            if (inputEnabled)
            {
                desktop.TryHandleBack();
            }
        }

        /// <summary>
        /// Per-frame window work: window animations and scrolling, then the windows are drawn (on
        /// desktop the popup is drawn after the screens' Foreground pass).
        /// </summary>
        public void ProcessWindows()
        {
            if (!isOpen)
            {
                return;
            }
            if (desktop.TickCollections())
            {
                SetRedraw(RedrawMode.Redraw);
            }
            Draw(true, PlatformDetector.IsPhoneOrTablet());
        }
    }
}
