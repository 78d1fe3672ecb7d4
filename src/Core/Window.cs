/*
 * Manages one window owned by a MessageWindowManager: its rectangle in layout units (Bounds) and
 * after host scaling (ScreenBounds), a title bar with optional hide and extra buttons, background
 * and border textures, scroll bars, and one or more pages of Controls. Geometry changes run from
 * SetBounds to SetPosition to RecalculateLayout, which places the title buttons through
 * LayoutButtons and rebuilds the scroll bars through UpdateScrollBars and UpdateScroll.
 * UpdateScroll writes ContentOffset, which the title buttons subtract to keep their place in the
 * title bar. The host feeds input through HandleInput for hover and window dragging, HandleMouse
 * for clicks, HandleKey and HandleMessage for keys and directional moves, and HandleMouseWheel and
 * HandleScrollEvent for scrolling. Directional moves choose a target with FindNeighbour, and
 * FocusButton then sets the desktop mouse position onto it.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using App;
using Hud;
using Engine;
using DeckGenerator;

namespace Core
{
    public class Window
    {
        /// <summary>
        /// The constructor compares WindowOptions.X and Y with this value and, when they are equal,
        /// centres the window on that axis within the slot's screen size.
        /// </summary>
        public const float UnsetValue = -9999f;
        public const float UnsetSentinel = -9999f;
        public const int DefaultSpacing = 3;
        public const int DefaultPadding = 3;

        /// <summary>
        /// Supplies textures, fonts, slot layouts, desktop scale factors and mouse state; the
        /// constructor asserts it is set, and most methods dereference it without a further check.
        /// </summary>
        internal MessageWindowManager Host;

        /// <summary>
        /// Copied from the options in the constructor and changed only by SetPlacement, which also
        /// asks the container to recompute focus.
        /// </summary>
        private WindowPlacement placement;
        /// <summary>
        /// Set as the last step of the constructor; until then Draw returns at once and HandleMouse
        /// ignores events.
        /// </summary>
        private bool isCreated;

        /// <summary>
        /// Index into Host.Slots, Host.SlotSizes and Container.windowsByLayout, so it selects this
        /// window's layout metrics, screen size and list of sibling windows.
        /// </summary>
        private AppGame.Layout layout;
        /// <summary>
        /// Title-bar hide button, created lazily by LayoutButtons on the first page and set back to
        /// null when Options.HasHideButton is off or there are no pages.
        /// </summary>
        private Control hideButton;
        /// <summary>
        /// Title-bar extra button, placed on the side opposite the hide button by LayoutButtons and
        /// dropped under the same conditions.
        /// </summary>
        private Control extraButton;
        /// <summary>
        /// 0, 1 or 2, set by SetScaleLevel; LayoutButtons shrinks the extra button to 0.8 of its
        /// size for 1 and to 0.6 for 2.
        /// </summary>
        private int extraButtonScaleLevel;

        /// <summary>
        /// Set by HandleMouse when the left button goes down over the title button, cleared on
        /// release or when HandleInput sees the pointer leave it; while set, Draw forces that
        /// button's Pressed state.
        /// </summary>
        private bool hidePressed;
        private bool extraPressed;
        /// <summary>
        /// Set by Focus and cleared by Blur; Draw uses the Hover texture state for the title bar
        /// and the background while it is true.
        /// </summary>
        internal bool IsFocused;
        private bool isShown;
        /// <summary>
        /// Language token index of the title key, or -1 without a key; Draw shows the token text
        /// when it is 0 or more and TitleText otherwise.
        /// </summary>
        private int titleTokenIndex;
        /// <summary>
        /// True from a left press that starts a window drag in HandleMouse until the next left
        /// release; HandleInput moves the window while it is set.
        /// </summary>
        internal bool IsDragging;
        /// <summary>
        /// Mouse position and ScreenBounds position captured when a drag starts; HandleInput places
        /// the window at the start position plus the total mouse movement, so each frame's position
        /// does not depend on the frames before it.
        /// </summary>
        private float dragMouseX;
        private float dragMouseY;
        private float dragStartX;
        private float dragStartY;
        /// <summary>
        /// True while a custom background set through SetCustomTexture is active; with it false,
        /// LoadCustomTextures only releases textures.
        /// </summary>
        private bool hasCustomTexture;

        /// <summary>
        /// Four per-state texture layouts indexed by ButtonState2 value; every loop over it visits
        /// slots 0 to 3.
        /// </summary>
        private MessageWindowManager.ButtonLayoutSet customTextures;
        /// <summary>
        /// Last handler HandleKey consults, after Escape, Enter, Tab and the hovered control;
        /// returning true consumes the key.
        /// </summary>
        private KeyPressHandler keyHandler;

        /// <summary>
        /// Caller data; GetTag asserts that it is set unless allowNull is true.
        /// </summary>
        private object tag;
        private bool autoClose = true;
        /// <summary>
        /// Attached to the hide button as its controller callback just before HandleMouse activates
        /// it on release; secondaryAction does the same for the extra button.
        /// </summary>
        private Control.ControllerAction primaryAction;
        private Control.ControllerAction secondaryAction;
        /// <summary>
        /// Called by HandleMouse for a left press on the window body that reaches no control and
        /// starts no drag; its result becomes HandleMouse's result.
        /// </summary>
        private ActivateCallback activateHandler;
        /// <summary>
        /// Gets the first look at every message in HandleMessage; returning true ends all further
        /// handling.
        /// </summary>
        internal MessageFilter MessageHandler;

        /// <summary>
        /// ClosePopupMenu clears only hasPopupMenu, so the reference stays but GetPopupMenu returns
        /// null until SetPopupMenu is called again.
        /// </summary>
        private ScreenElement popupMenu;
        private bool hasPopupMenu;

        /// <summary>
        /// Created by SetScrollRange on phones and tablets when a range is positive and dropped
        /// when the ranges are cleared; it drives touch swiping of the scroll positions.
        /// </summary>
        private SwipeAnimator swipeAnimator;
        /// <summary>
        /// Records that the current touch was taken as a swipe, so HandleScrollEvent can replay a
        /// press when that touch ends.
        /// </summary>
        private bool isSwiping;

        /// <summary>
        /// Starts true in the constructor; after StopAnimation, UpdateAnimation reports completion
        /// at once.
        /// </summary>
        private bool isAnimating;
        /// <summary>
        /// Control currently fading in, with its opacity progress from 0 to 1 advanced by
        /// UpdateAnimation.
        /// </summary>
        private Control animatedButton;
        private float animationProgress;

        /// <summary>
        /// Two entries, 0 for the horizontal axis and 1 for the vertical; ResetScrollStates
        /// replaces both with new objects.
        /// </summary>
        internal ScrollState[] ScrollStates;
        /// <summary>
        /// Minus the scroll position of the axis last passed to UpdateScroll; that method zeroes
        /// the other component, so only one axis is offset at a time.
        /// </summary>
        internal Microsoft.Xna.Framework.Vector2 ContentOffset;
        /// <summary>
        /// Computed in RecalculateLayout from Bounds: top when Bounds.Y equals the unscaled title
        /// bar height, bottom when Bounds.Y plus Bounds.H equals 480; SetPosition snaps
        /// ScreenBounds using them.
        /// </summary>
        private bool isDockedTop;
        private bool isDockedBottom;

        /// <summary>
        /// Returned by ToString and used in error messages; HandleMouse returns false for a press
        /// on the controls when it is null or empty.
        /// </summary>
        public string Name;
        public WindowGroup Container;
        /// <summary>
        /// Pages of controls; the constructor adds one page, and the title buttons are created on
        /// Groups[0].
        /// </summary>
        public List<Page> Groups;
        /// <summary>
        /// This window's own options object, filled from the caller's in the constructor and
        /// changed afterwards by the setters.
        /// </summary>
        public WindowOptions Options;
        /// <summary>
        /// Position and size in layout units; ScreenBounds is the same rectangle after host
        /// scaling, or an exact copy when UsesScaling is false.
        /// </summary>
        public Dimension Bounds;
        public Dimension ScreenBounds;
        /// <summary>
        /// Relative to ScreenBounds; with a title bar it spans the full width at Y equal to minus
        /// the title bar height, so it lies directly above the content.
        /// </summary>
        public Dimension TitleBounds;
        /// <summary>
        /// The part of TitleBounds left for the title text after space is reserved for the title
        /// buttons.
        /// </summary>
        public Dimension ClientBounds;
        /// <summary>
        /// Content area relative to ScreenBounds, always from 0,0 to the screen width and height.
        /// </summary>
        public Dimension InnerBounds;
        /// <summary>
        /// Worked out by UpdateScaling; when false, ScreenBounds equals Bounds and the title height
        /// and font scale skip the desktop factors.
        /// </summary>
        public bool UsesScaling;
        /// <summary>
        /// Escape activates it through TryEscape; setting it through SetFocusedButton also pins the
        /// window in its container.
        /// </summary>
        public Control FocusedButton;
        /// <summary>
        /// Enter activates it through TryConfirm.
        /// </summary>
        public Control PressedButton;
        public Control ActiveButton;
        /// <summary>
        /// -1 selects the standard font and -2 no font, which stops the title text from being
        /// drawn; any other value is a slot from Host.Fonts.
        /// </summary>
        public int FontId;
        /// <summary>
        /// Holds the border texture index written by SetBorder and its helpers; Draw draws the
        /// title bar with it, and UseNoBorder stores -1.
        /// </summary>
        public int TitleFontIndex;
        public LocalizedText TitleText;
        /// <summary>
        /// Texture indexes from Host.Textures for the hide button, the extra button and the
        /// background, -1 when set to none; a BackgroundTextureIndex below 0 makes Draw paint no
        /// background.
        /// </summary>
        public int HideTextureIndex;
        public int ExtraTextureIndex;
        public int BackgroundTextureIndex;
        public int FrameTextureIndex;
        public int BorderTextureIndex;
        public int ShadowTextureIndex;
        /// <summary>
        /// Base colour; it tints the title buttons' backgrounds and the title font, multiplied per
        /// channel by OverrideColour when HasTint is on.
        /// </summary>
        public ColourRGBA Tint;
        /// <summary>
        /// Multiplies the title buttons' scale and the title font scale.
        /// </summary>
        public Microsoft.Xna.Framework.Vector2 Scale;
        public TextRenderer.HorizontalAlignment Alignment;
        /// <summary>
        /// When true, OverrideColour is passed to every texture Draw paints and multiplies the
        /// title font tint; when false, textures get no colour and GetOverrideColour reports white.
        /// </summary>
        public bool HasTint;
        public ColourRGBA OverrideColour;
        /// <summary>
        /// True while a scroll range is positive; Draw, HandleScrollEvent and ScrollByWheel leave
        /// scroll bars alone while it is false.
        /// </summary>
        public bool HasScrollbars;
        public bool IsEnabled;
        public bool AutoRefresh;
        /// <summary>
        /// Set by LockInput; HandleMessage then stops directional navigation and stops passing
        /// messages to the hovered control.
        /// </summary>
        public bool IsLocked;
        /// <summary>
        /// Asked by MoveFocus before focus moves; returning false cancels the move.
        /// </summary>
        private ButtonDragFilter dragFilter;
        /// <summary>
        /// Message kind and hovered control at the last press HandleMessage saw; a release of the
        /// same kind over a different control is swallowed.
        /// </summary>
        private MessageWindowManager.InputKind lastInputKind;
        private Control lastInputButton;

        /// <summary>
        /// Recalculates layout at once, so TitleBounds, ClientBounds, the title buttons and the
        /// scroll bars follow the new setting.
        /// </summary>
        public void SetHasTitleBar(bool hasTitleBar = true)
        {
            Options.HasTitleBar = hasTitleBar;
            this.RecalculateLayout(false);
        }

        public bool HasTitleBar()
        {
            return Options.HasTitleBar;
        }

        /// <summary>
        /// Returns the key held by TitleText, or null.
        /// </summary>
        public string GetTitleText()
        {
            return LocalizedTextExtensions.GetKeyOrNull(TitleText);
        }

        /// <summary>
        /// Tests only the title key; a literal title from SetIconName or Options.Title does not
        /// count.
        /// </summary>
        public bool HasTitle()
        {
            return !string.IsNullOrEmpty(Options.TitleKey);
        }

        public string GetTitle()
        {
            return Options.TitleKey;
        }

        public void StopAnimation()
        {
            isAnimating = false;
        }

        internal bool IsFocusedNow()
        {
            return IsFocused;
        }

        internal bool IsShown()
        {
            return isShown;
        }

        internal bool IsHidden()
        {
            return isShown == false;
        }

        internal WindowGroup GetContainer()
        {
            return Container;
        }

        internal WindowGroup GetParent()
        {
            return Container;
        }

        internal Control GetHideButton()
        {
            return hideButton;
        }

        /// <summary>
        /// False when there is no hide button; otherwise the button's own IsActive4 flag.
        /// </summary>
        internal bool IsHideButtonEnabled()
        {
            if (hideButton == null)
            {
                return false;
            }

            return hideButton.IsActive4;
        }

        /// <summary>
        /// Null when there is no hide button.
        /// </summary>
        internal string GetHideButtonText()
        {
            if (hideButton != null)
            {
                return hideButton.GetFirstText();
            }

            return null;
        }

        internal Control GetExtraButton()
        {
            return extraButton;
        }

        internal bool IsExtraButtonEnabled()
        {
            if (extraButton == null)
            {
                return false;
            }

            return extraButton.IsActive4;
        }

        internal string GetExtraButtonText()
        {
            if (extraButton != null)
            {
                return extraButton.GetFirstText();
            }

            return null;
        }

        /// <summary>
        /// Compares references, so another control with the same label does not match; false when
        /// there is no hide button.
        /// </summary>
        internal bool IsHideButton(Control button)
        {
            if (hideButton != null && (object)button == (object)hideButton)
            {
                return true;
            }

            return false;
        }

        internal bool IsExtraButton(Control button)
        {
            if (extraButton != null && (object)button == (object)extraButton)
            {
                return true;
            }

            return false;
        }

        internal bool IsFocusedButton(Control button)
        {
            if (FocusedButton != null && (object)button == (object)FocusedButton)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Read on the next left press in HandleMouse; a drag already under way is not affected.
        /// </summary>
        internal void SetDragMode(DragMode mode)
        {
            Options.DragMode = mode;
        }

        internal void ClearFocusedButton()
        {
            FocusedButton = null;
        }

        internal void ClearPressedButton()
        {
            PressedButton = null;
        }

        internal void ClearActiveButton()
        {
            ActiveButton = null;
        }

        internal void DisableInput()
        {
            IsEnabled = false;
        }

        internal void EnableInput()
        {
            IsEnabled = true;
        }

        /// <summary>
        /// HandleMessage checks IsLocked to stop navigation and stop passing messages to controls.
        /// </summary>
        public void LockInput()
        {
            IsLocked = true;
        }

        /// <summary>
        /// A list popup with autoClose set closes itself when an entry is picked. It is set by
        /// default.
        /// </summary>
        public void SetAutoClose(bool autoClose)
        {
            this.autoClose = autoClose;
        }

        public bool IsAutoClose()
        {
            return autoClose;
        }

        internal void SetTag(object value)
        {
            tag = value;
        }

        /// <summary>
        /// Asserts through Log2 that a tag is set unless allowNull is true, but returns the field
        /// either way.
        /// </summary>
        internal object GetTag(bool allowNull = false)
        {
            Log2.Assert(allowNull == true || tag != null, "");
            return tag;
        }

        /// <summary>
        /// The setter goes through SetBounds, so the width is raised to at least 1, the title-bar
        /// rule on Y applies, and ScreenBounds and every control are recomputed.
        /// </summary>
        public float Width
        {
            get
            {
                return Bounds.W;
            }
            set
            {
                this.SetBounds(new Dimension(Bounds.X, Bounds.Y, value, Bounds.H));
            }
        }

        public float Height
        {
            get
            {
                return Bounds.H;
            }
            set
            {
                this.SetBounds(new Dimension(Bounds.X, Bounds.Y, Bounds.W, value));
            }
        }

        /// <summary>
        /// Write-only; a value becomes the literal title and clears the title key through
        /// SetIconName.
        /// </summary>
        public string Icon
        {
            set
            {
                this.SetIconName(value);
            }
        }

        public override string ToString()
        {
            return Name;
        }

        /// <summary>
        /// Reports and returns false when the host or its textures are missing; otherwise resolves
        /// the standard button to its id and returns SetBackground's result.
        /// </summary>
        public bool SetStandardBackground(TextureButtonManager.StandardButton button)
        {
            if (Host == null || Host.Textures == null)
            {
                Log2.ReportNotSetup(null);
                return false;
            }

            return this.SetBackground(Host.Textures.GetStandardButtonId(button));
        }

        /// <summary>
        /// Scroll bar state for one axis. Position runs from 0 to that axis's ScrollRanges entry,
        /// ThumbScale is the visible fraction, TrackRange is how far the thumb can travel on
        /// screen, and PageDirection holds -1, 0 or 1 for a page step applied on release.
        /// </summary>
        public class ScrollState
        {
            public Microsoft.Xna.Framework.Vector2 ThumbScale;
            public Microsoft.Xna.Framework.Vector2 TrackRange;
            public Dimension TrackBounds;
            public Dimension ThumbBounds;
            public bool IsDragging;
            public sbyte PageDirection;
            public float DragStartPosition;
            public float DragStartMouse;
            public float Position;
        }

        /// <summary>
        /// Creation settings. X and Y equal to UnsetValue centre the window, negative Width or
        /// Height become 100, and the hide and extra buttons are switched off without a title bar.
        /// Title is literal text, TitleKey a language token.
        /// </summary>
        public class WindowOptions
        {
            public WindowPlacement Placement;
            public float X;
            public float Y;
            public float Width;
            public float Height;
            public DragMode DragMode;
            public bool HasHideButton;
            public bool HasExtraButton;
            public bool HasTitleBar;
            public string Title;
            public string BorderTexture;
            public string BackgroundTexture;
            public string Font;
            public TextRenderer.HorizontalAlignment Alignment;
            public ColourRGBA? Colour;
            public string HideButtonText;
            public string HideTexture;
            public string ExtraButtonText;
            public string ExtraTexture;
            public string TitleKey;
            public string HideButtonToken;
            public string ExtraButtonToken;
        }

        /// <summary>
        /// A target for directional navigation: a control, plus an entry index for enabled Input2
        /// controls whose entries are reached one at a time.
        /// </summary>
        private class NavigationTarget
        {
            public Control Target;
            public int? Index;

            public NavigationTarget(Control target)
            {
                Target = target;
            }

            public NavigationTarget(Control target, int? index)
            {
                Target = target;
                Index = index;
            }

            /// <summary>
            /// Gives the label alone, or the label and index joined by an underscore, such as
            /// "Ok_2".
            /// </summary>
            public override string ToString()
            {
                if (Target == null)
                {
                    return "(No Button)";
                }

                if (!Index.HasValue)
                {
                    return Target.Label;
                }

                return Target.Label + "_" + Index.ToString();
            }
        }

        /// <summary>
        /// Returning true consumes the key.
        /// </summary>
        public delegate bool KeyPressHandler(VirtualKey key, Window window);

        public delegate bool ActivateCallback(Window window);

        /// <summary>
        /// Values are explicit, with TitleBar as 1 and WholeWindow as 2.
        /// </summary>
        public enum DragMode : int
        {
            None = 0,
            WholeWindow = 2,
            TitleBar = 1
        }

        public enum WindowPlacement : int
        {
            Default = 0,
            Floating = 1,
            Docked = 2
        }

        /// <summary>
        /// Returning true consumes the message.
        /// </summary>
        public delegate bool MessageFilter(Window window, MessageWindowManager.InputEvent message);

        /// <summary>
        /// Receives the origin control, the step direction and the proposed target; returning false
        /// cancels the focus move.
        /// </summary>
        public delegate bool ButtonDragFilter(Control from, sbyte dx, sbyte dy, Control to);

        /// <summary>
        /// Scrollable distance beyond the visible area, index 0 horizontal and 1 vertical; 0 means
        /// that axis does not scroll.
        /// </summary>
        public float[] ScrollRanges = new float[2];

        public Window(MessageWindowManager manager, string name, WindowGroup container, AppGame.Layout windowLayout, WindowOptions options)
        {
            // Asserts the manager, but the following lines use it without a null check.
            Log2.Assert(manager != null, "No mwin");

            Host = manager;
            layout = windowLayout;

            // Pages exist before ResetScrollStates runs, because UpdateScroll walks them.
            Groups = new List<Page>();
            Groups.Add(new Page(manager, this));

            // ResetScrollStates fills both entries and calls UpdateScroll on each axis, which
            // touches Groups and the title buttons, both of which are ready or null here.
            ScrollStates = new ScrollState[2];
            ResetScrollStates();

            customTextures = new MessageWindowManager.ButtonLayoutSet();
            AutoRefresh = true;
            // Animation starts on; UpdateAnimation keeps running until StopAnimation.
            isAnimating = true;

            Name = name;
            // Container is set before UpdateScaling, which reads its visibility.
            Container = container;
            placement = options.Placement;

            // UsesScaling is settled before any bounds are set, because SetBounds and SetPosition
            // pick scaled or plain ScreenBounds from it.
            UpdateScaling();

            float screenWidth, screenHeight;
            // Screen size comes from Host.SlotSizes for this layout, so layout must already be
            // stored.
            this.GetScreenSize(out screenWidth, out screenHeight, false);

            // Only negative sizes take the default of 100; a zero size passes and SetBounds raises
            // it to 1. These defaults are written into the caller's options object.
            if (options.Width < 0)
            {
                options.Width = 100;
            }

            if (options.Height < 0)
            {
                options.Height = 100;
            }

            // Centres horizontally: a screen width of 800 and a width of 200 give X = 400 - 100 =
            // 300.
            if (options.X == UnsetValue)
            {
                options.X = (screenWidth / 2) - (options.Width / 2);
            }

            // Same for Y: a screen height of 600 and a height of 100 give Y = 300 - 50 = 250.
            if (options.Y == UnsetValue)
            {
                options.Y = (screenHeight / 2) - (options.Height / 2);
            }

            // Later setters change this instance, not the caller's object.
            Options = new WindowOptions();
            ObjectCopier.CopyMembersFrom<WindowOptions>(Options, options);

            // The hide button lives in the title bar, so it is switched off with an error when
            // there is no title bar.
            if (Options.HasHideButton == true && Options.HasTitleBar == false)
            {
                Log2.Error("Hide button but no Title bar");
                Options.HasHideButton = false;
            }

            if (Options.HasExtraButton == true && Options.HasExtraButton == false)
            {
                Log2.Error("HasExtraButton is " + Options.HasExtraButton.ToString() + " - setting to false.");
                Options.HasExtraButton = false;
                Options.ExtraButtonText = null;
            }

            // The extra button has the same requirement and is switched off the same way.
            if (Options.HasExtraButton == true && Options.HasTitleBar == false)
            {
                Log2.Error("Extra button but no Title bar");
                Options.HasExtraButton = false;
            }

            // A literal title becomes TitleText; SetTitle then resolves TitleKey, and Draw prefers
            // that token's text when its index is 0 or more.
            if (StringExtensions.IsNotNullOrEmpty(Options.Title) == true)
            {
                TitleText = new LocalizedText(Options.Title);
            }

            // Title, textures, font, colour, scale and alignment are set before SetBounds, because
            // SetBounds ends in LayoutButtons, which builds the title buttons from Options.Font,
            // the texture names, Tint and Scale.
            SetTitle(Options.TitleKey);
            this.SetBorder(Options.BorderTexture);
            this.SetBackground(Options.BackgroundTexture);
            // store is false, so Options.Font keeps the value copied from the caller.
            this.SetFont(Options.Font, false);
            // A null colour gives default(ColourRGBA) as the tint.
            this.SetColour(Options.Colour.GetValueOrDefault());
            this.SetScale(new Microsoft.Xna.Framework.Vector2(1, 1));
            this.SetAlignment(Options.Alignment);

            // No override colour at the start.
            HasTint = false;
            OverrideColour.Reset();

            // First full layout: size clamps, screen bounds, title and scroll layout, title
            // buttons and control bounds.
            this.SetBounds(Options.X, Options.Y, Options.Width, Options.Height);

            IsFocused = false;
            isShown = true;
            // Set last, so Draw and HandleMouse stay inert until every step above has run.
            isCreated = true;
        }

        /// <summary>
        /// Runs when the garbage collector finalises the window; releases the custom textures and
        /// has each page dispose its buttons.
        /// </summary>
        ~Window()
        {
            DisposeGroups();
        }

        /// <summary>
        /// Scaling is on by default, follows the container's visibility when there is a container,
        /// and is always off when the host disables scaling; a hidden container therefore gives
        /// false even with host scaling enabled.
        /// </summary>
        internal void UpdateScaling()
        {
            UsesScaling = true;

            if (Container != null)
            {
                UsesScaling = Container.GetVisible();
            }

            if (Host != null && Host.IsScalingEnabled() == false)
            {
                UsesScaling = false;
            }
        }

        /// <summary>
        /// Host.Desktop.fitX when scaling, otherwise 1.
        /// </summary>
        internal float GetScaleX()
        {
            if (UsesScaling == false)
            {
                return 1;
            }

            return Host.Desktop.fitX;
        }

        /// <summary>
        /// Host.Desktop.pointScaleY when scaling, otherwise 1.
        /// </summary>
        internal float GetScaleY()
        {
            if (UsesScaling == false)
            {
                return 1;
            }

            return Host.Desktop.pointScaleY;
        }

        internal void OnRefresh()
        {
        }

        /// <summary>
        /// Drops any custom textures first, then points the background at a standard button.
        /// Without host textures it returns after the release, leaving Options and the index as
        /// they were.
        /// </summary>
        internal void UseDefaultBackground()
        {
            ReleaseCustomTextures();
            hasCustomTexture = false;

            if (Host == null || Host.Textures == null)
            {
                return;
            }

            Options.BackgroundTexture = "MWIN_TEXBUT_DEFAULT";
            BackgroundTextureIndex = Host.Textures.GetStandardButtonIndex(TextureButtonManager.StandardButton.StandardButton0);
        }

        /// <summary>
        /// An index of -1 makes Draw skip the background.
        /// </summary>
        internal void UseNoBackground()
        {
            ReleaseCustomTextures();
            hasCustomTexture = false;

            Options.BackgroundTexture = "MWIN_TEXBUT_NONE";
            BackgroundTextureIndex = -1;
        }

        /// <summary>
        /// The two sentinel names switch to the default or to no background; any other name is
        /// looked up in Host.Textures. Returns false when textures are missing or a non-empty name
        /// is not found; in the second case BackgroundTextureIndex already holds the negative
        /// result, so Draw shows no background while Options keeps the old name.
        /// </summary>
        internal bool SetBackground(string textureName)
        {
            if (StringExtensions.EqualsNullSafe(textureName, "MWIN_TEXBUT_DEFAULT"))
            {
                UseDefaultBackground();
            }
            else if (StringExtensions.EqualsNullSafe(textureName, "MWIN_TEXBUT_NONE"))
            {
                UseNoBackground();
            }
            else
            {
                if (Host == null || Host.Textures == null)
                {
                    return false;
                }

                BackgroundTextureIndex = Host.Textures.FindButtonIndex(textureName);

                if (StringExtensions.IsNotNullOrEmpty(textureName) && BackgroundTextureIndex < 0)
                {
                    return false;
                }

                // Only the stored name is updated here; the index was set above.
                if (textureName != Options.BackgroundTexture)
                {
                    Options.BackgroundTexture = textureName;
                }
            }

            return true;
        }

        /// <summary>
        /// Unlike UseDefaultBackground, the name is recorded before the textures check, so it
        /// changes even when no index can be looked up.
        /// </summary>
        internal void UseDefaultBorder()
        {
            Options.BorderTexture = "MWIN_TEXBUT_DEFAULT";

            if (Host == null || Host.Textures == null)
            {
                return;
            }

            // The border index is kept in TitleFontIndex, which Draw uses for the title bar.
            TitleFontIndex = Host.Textures.GetStandardButtonIndex(TextureButtonManager.StandardButton.StandardButton1);
        }

        internal void UseNoBorder()
        {
            Options.BorderTexture = "MWIN_TEXBUT_NONE";
            TitleFontIndex = -1;
        }

        /// <summary>
        /// Same rules as SetBackground, writing TitleFontIndex and Options.BorderTexture; an
        /// unknown non-empty name returns false after TitleFontIndex has been overwritten.
        /// </summary>
        internal bool SetBorder(string textureName)
        {
            if (StringExtensions.EqualsNullSafe(textureName, "MWIN_TEXBUT_DEFAULT"))
            {
                UseDefaultBorder();
            }
            else if (StringExtensions.EqualsNullSafe(textureName, "MWIN_TEXBUT_NONE"))
            {
                UseNoBorder();
            }
            else
            {
                if (Host == null || Host.Textures == null)
                {
                    return false;
                }

                TitleFontIndex = Host.Textures.FindButtonIndex(textureName);

                if (StringExtensions.IsNotNullOrEmpty(textureName) && TitleFontIndex < 0)
                {
                    return false;
                }

                if (textureName != Options.BorderTexture)
                {
                    Options.BorderTexture = textureName;
                }
            }

            return true;
        }

        /// <summary>
        /// Does nothing without host textures. Phones use a different standard button from other
        /// platforms, and an existing hide button takes the new texture at once.
        /// </summary>
        internal void UseDefaultHideTexture()
        {
            if (Host == null || Host.Textures == null)
            {
                return;
            }

            Options.HideTexture = "MWIN_TEXBUT_DEFAULT";

            TextureButtonManager.StandardButton button = TextureButtonManager.StandardButton.StandardButton27;
            if (PlatformDetector.IsPhoneActive())
            {
                button = TextureButtonManager.StandardButton.StandardButton2;
            }

            HideTextureIndex = Host.Textures.GetStandardButtonIndex(button);

            if (hideButton != null)
            {
                hideButton.SetPrimaryTexture(Host.Textures.GetStandardButtonId(button));
            }
        }

        /// <summary>
        /// Sets the name and index to none and removes the texture from an existing hide button.
        /// </summary>
        internal void ClearHideTexture()
        {
            Options.HideTexture = "MWIN_TEXBUT_NONE";
            HideTextureIndex = -1;

            if (hideButton != null)
            {
                hideButton.SetNoneTexture();
            }
        }

        /// <summary>
        /// Sentinel names go to the helpers; any other name must resolve in Host.Textures. Unlike
        /// SetBackground, Options.HideTexture is written after every successful lookup, and an
        /// existing hide button takes the name directly.
        /// </summary>
        internal bool SetHideTexture(string textureName)
        {
            if (StringExtensions.EqualsNullSafe(textureName, "MWIN_TEXBUT_DEFAULT"))
            {
                UseDefaultHideTexture();
            }
            else if (StringExtensions.EqualsNullSafe(textureName, "MWIN_TEXBUT_NONE"))
            {
                ClearHideTexture();
            }
            else
            {
                if (Host == null || Host.Textures == null)
                {
                    return false;
                }

                HideTextureIndex = Host.Textures.FindButtonIndex(textureName);

                if (StringExtensions.IsNotNullOrEmpty(textureName) && HideTextureIndex < 0)
                {
                    return false;
                }

                Options.HideTexture = textureName;

                if (hideButton != null)
                {
                    hideButton.SetPrimaryTexture(textureName);
                }
            }

            return true;
        }

        /// <summary>
        /// Like UseDefaultHideTexture, but with the same standard button on every platform.
        /// </summary>
        internal void UseDefaultExtraTexture()
        {
            if (Host == null || Host.Textures == null)
            {
                return;
            }

            Options.ExtraTexture = "MWIN_TEXBUT_DEFAULT";
            ExtraTextureIndex = Host.Textures.GetStandardButtonIndex(TextureButtonManager.StandardButton.StandardButton27);

            if (extraButton != null)
            {
                extraButton.SetPrimaryTexture(Host.Textures.GetStandardButtonId(TextureButtonManager.StandardButton.StandardButton27));
            }
        }

        internal void ClearExtraTexture()
        {
            Options.ExtraTexture = "MWIN_TEXBUT_NONE";
            ExtraTextureIndex = -1;

            if (extraButton != null)
            {
                extraButton.SetNoneTexture();
            }
        }

        /// <summary>
        /// Same rules as SetHideTexture, applied to the extra button.
        /// </summary>
        internal bool SetExtraTexture(string textureName)
        {
            if (StringExtensions.EqualsNullSafe(textureName, "MWIN_TEXBUT_DEFAULT"))
            {
                UseDefaultExtraTexture();
            }
            else if (StringExtensions.EqualsNullSafe(textureName, "MWIN_TEXBUT_NONE"))
            {
                ClearExtraTexture();
            }
            else
            {
                if (Host == null || Host.Textures == null)
                {
                    return false;
                }

                ExtraTextureIndex = Host.Textures.FindButtonIndex(textureName);

                if (StringExtensions.IsNotNullOrEmpty(textureName) && ExtraTextureIndex < 0)
                {
                    return false;
                }

                Options.ExtraTexture = textureName;

                if (extraButton != null)
                {
                    extraButton.SetPrimaryTexture(textureName);
                }
            }

            return true;
        }

        /// <summary>
        /// Clears the token because RefreshExtraButtonText prefers a token over literal text; an
        /// existing extra button is updated at once.
        /// </summary>
        internal void SetExtraText(string text)
        {
            Options.ExtraButtonText = text;
            Options.ExtraButtonToken = null;

            if (extraButton != null)
            {
                RefreshExtraButtonText();
            }
        }

        /// <summary>
        /// Accepts only 0 to 2; other values are reported and ignored. LayoutButtons is asked to
        /// rebuild the extra button so the new size applies.
        /// </summary>
        public void SetScaleLevel(int level = 1)
        {
            if (level < 0 || level > 2)
            {
                Log2.ReportCode(Log2.ErrorCode.IncorrectParameters);
                return;
            }

            extraButtonScaleLevel = level;
            this.LayoutButtons(false, true, true);
        }

        /// <summary>
        /// Replaces the background with a texture loaded from a file for one button state. The
        /// standard background is set to none and all loaded custom textures released first; an
        /// empty file name stops there and returns true, leaving no background. Other states keep
        /// earlier file names, since the release clears only textures, so LoadCustomTextures loads
        /// them again as well.
        /// </summary>
        internal bool SetCustomTexture(TextureButtonManager.ButtonState2 state,
                                       string fileName,
                                       bool loadFlag,
                                       ManagedTexture.TextureAlphaMode alphaMode,
                                       byte sliceMode,
                                       float u0,
                                       float v0,
                                       float u1,
                                       float v1,
                                       float red,
                                       float green,
                                       float blue,
                                       float alpha)
        {
            hasCustomTexture = false;
            BackgroundTextureIndex = -1;
            Options.BackgroundTexture = "MWIN_TEXBUT_NONE";

            ReleaseCustomTextures();

            if (string.IsNullOrEmpty(fileName))
            {
                return true;
            }

            // Unset is treated as Normal.
            if (state == TextureButtonManager.ButtonState2.Unset)
            {
                state = TextureButtonManager.ButtonState2.Normal;
            }

            // Only this state's layout is filled; the others are left untouched.
            MessageWindowManager.ButtonLayout stateLayout = customTextures.States[(int)state];

            stateLayout.FileName = fileName;
            stateLayout.LoadFlag = loadFlag;
            stateLayout.AlphaMode = alphaMode;
            stateLayout.SliceMode = sliceMode;
            stateLayout.U0 = u0;
            stateLayout.V0 = v0;
            stateLayout.U1 = u1;
            stateLayout.V1 = v1;
            stateLayout.Red = red;
            stateLayout.Green = green;
            stateLayout.Blue = blue;
            stateLayout.Alpha = alpha;

            // The flag is raised before loading, because LoadCustomTextures releases everything
            // and returns when it is false.
            hasCustomTexture = true;

            // On failure every custom texture is released and the flag cleared, so the window ends
            // with no background at all.
            if (LoadCustomTextures() == false)
            {
                ReleaseCustomTextures();
                hasCustomTexture = false;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Uses a white colour multiplier, 1,1,1,1, for the Unset state, which becomes Normal.
        /// </summary>
        internal bool SetCustomTexture(string fileName,
                                       bool loadFlag,
                                       ManagedTexture.TextureAlphaMode alphaMode,
                                       byte sliceMode,
                                       float u0,
                                       float v0,
                                       float u1,
                                       float v1)
        {
            return this.SetCustomTexture(TextureButtonManager.ButtonState2.Unset, fileName, loadFlag, alphaMode, sliceMode, u0, v0, u1, v1, 1, 1, 1, 1);
        }

        /// <summary>
        /// Whole texture, UV 0,0 to 1,1.
        /// </summary>
        internal bool SetCustomTexture(string fileName, bool loadFlag, ManagedTexture.TextureAlphaMode alphaMode, byte sliceMode)
        {
            return this.SetCustomTexture(fileName, loadFlag, alphaMode, sliceMode, 0, 0, 1, 1);
        }

        /// <summary>
        /// No load flag, no alpha mode, slice mode 0 and the whole texture.
        /// </summary>
        internal bool SetCustomTexture(string fileName)
        {
            return this.SetCustomTexture(fileName, false, ManagedTexture.TextureAlphaMode.None, 0, 0, 0, 1, 1);
        }

        /// <summary>
        /// Uses an existing texture for one state instead of a file. FileName is cleared, so
        /// LoadCustomTextures neither reloads nor pre-releases it, but ReleaseCustomTextures calls
        /// ReleaseTexture on it the next time custom textures are replaced, cleared or disposed.
        /// </summary>
        internal bool SetCustomTexture(TextureButtonManager.ButtonState2 state,
                                       ManagedTexture texture,
                                       bool loadFlag,
                                       ManagedTexture.TextureAlphaMode alphaMode,
                                       byte sliceMode,
                                       float u0,
                                       float v0,
                                       float u1,
                                       float v1,
                                       float red,
                                       float green,
                                       float blue,
                                       float alpha)
        {
            hasCustomTexture = false;
            BackgroundTextureIndex = -1;
            Options.BackgroundTexture = "MWIN_TEXBUT_NONE";

            ReleaseCustomTextures();

            if (state == TextureButtonManager.ButtonState2.Unset)
            {
                state = TextureButtonManager.ButtonState2.Normal;
            }

            MessageWindowManager.ButtonLayout stateLayout = customTextures.States[(int)state];

            stateLayout.FileName = null;
            stateLayout.Texture = texture;
            stateLayout.LoadFlag = loadFlag;
            stateLayout.AlphaMode = alphaMode;
            stateLayout.SliceMode = sliceMode;
            stateLayout.U0 = u0;
            stateLayout.V0 = v0;
            stateLayout.U1 = u1;
            stateLayout.V1 = v1;

            // IsFullTexture is set only for the exact rectangle 0,0 to 1,1.
            if (u0 == 0 && v0 == 0 && u1 == 1 && v1 == 1)
            {
                stateLayout.IsFullTexture = true;
            }
            else
            {
                stateLayout.IsFullTexture = false;
            }

            stateLayout.Red = red;
            stateLayout.Green = green;
            stateLayout.Blue = blue;
            stateLayout.Alpha = alpha;

            hasCustomTexture = true;

            // The loader still runs so that other states with file names are loaded; a failure
            // releases the supplied texture as well.
            if (LoadCustomTextures() == false)
            {
                ReleaseCustomTextures();
                hasCustomTexture = false;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Defaults as for the file version, with a white multiplier.
        /// </summary>
        internal bool SetCustomTexture(ManagedTexture texture)
        {
            return this.SetCustomTexture(TextureButtonManager.ButtonState2.Unset, texture, false, ManagedTexture.TextureAlphaMode.None, 0, 0, 0, 1, 1, 1, 1, 1, 1);
        }

        /// <summary>
        /// File name in state slot 0, or null when no custom texture is active or that slot holds a
        /// supplied texture.
        /// </summary>
        internal string GetCustomTexture()
        {
            if (hasCustomTexture == false)
            {
                return null;
            }

            return customTextures.States[0].FileName;
        }

        private bool LoadCustomTextures()
        {
            // Loading always starts by releasing textures loaded from a file. A texture supplied
            // directly without a file name is kept, since it cannot be reloaded.
            for (int stateIndex = 0; stateIndex < 4; ++stateIndex)
            {
                if (string.IsNullOrEmpty(customTextures.States[stateIndex].FileName) == false && customTextures.States[stateIndex].Texture != null)
                {
                    customTextures.States[stateIndex].Texture.ReleaseTexture();
                    customTextures.States[stateIndex].Texture = null;
                }
            }

            // With the flag off, every texture goes, supplied ones included.
            if (hasCustomTexture == false)
            {
                ReleaseCustomTextures();
                return true;
            }

            // Each state with a file name is loaded, creating its ManagedTexture on first use;
            // states without a name are left as they are.
            for (int stateIndex = 0; stateIndex < 4; ++stateIndex)
            {
                MessageWindowManager.ButtonLayout stateLayout = customTextures.States[stateIndex];

                if (string.IsNullOrEmpty(stateLayout.FileName))
                {
                    continue;
                }

                if (stateLayout.Texture == null)
                {
                    stateLayout.Texture = new ManagedTexture(Host.Host, "Window - Custom", false);
                }

                // The first failure clears the flag, drops that slot's texture and returns false
                // at once; later states are not attempted.
                if (stateLayout.Texture.LoadImage(stateLayout.FileName, stateLayout.LoadFlag, stateLayout.AlphaMode) == false)
                {
                    Log2.Error("Could not load custom texture state " + stateIndex.ToString() + "<" + stateLayout.FileName + ">");
                    hasCustomTexture = false;
                    stateLayout.Texture = null;
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Calls ReleaseTexture on every slot's texture and nulls it, whether loaded from a file or
        /// supplied; file names and the other slot settings remain.
        /// </summary>
        private void ReleaseCustomTextures()
        {
            for (int stateIndex = 0; stateIndex < 4; ++stateIndex)
            {
                if (customTextures.States[stateIndex].Texture != null)
                {
                    customTextures.States[stateIndex].Texture.ReleaseTexture();
                    customTextures.States[stateIndex].Texture = null;
                }
            }
        }

        /// <summary>
        /// Reloads the custom textures and asks each page whether it is ready. Every page is
        /// checked even after a failure, and the result is false if any step failed.
        /// </summary>
        internal bool ValidateGroups()
        {
            bool isValid = true;

            if (LoadCustomTextures() == false)
            {
                isValid = false;
            }

            foreach (Page page in Groups)
            {
                if (page.AllReady() == false)
                {
                    isValid = false;
                }
            }

            return isValid;
        }

        /// <summary>
        /// Used by the finaliser; releases custom textures and has every page dispose its buttons,
        /// while the pages stay in Groups.
        /// </summary>
        internal void DisposeGroups()
        {
            ReleaseCustomTextures();

            foreach (Page page in Groups)
            {
                page.DisposeButtons();
            }
        }

        internal AppGame.Layout GetLayout()
        {
            return layout;
        }

        /// <summary>
        /// Layout metrics for this window's layout slot.
        /// </summary>
        private MessageWindowManager.WindowLayout GetWindowLayout()
        {
            return Host.Slots[(int)layout];
        }

        internal WindowPlacement GetPlacement()
        {
            return placement;
        }

        /// <summary>
        /// Activates a control through the host as an Ok press. The control must belong to this
        /// window, judged by its Controller reference, and the window must be in a container, or an
        /// error is logged. A hidden control fails with an optional error, a disabled one fails
        /// silently, and otherwise Host.PressButton's result is returned.
        /// </summary>
        internal bool ActivateButton(Control button, bool reportErrors = true)
        {
            if (button == null || button.Controller == null || (object)button.Controller != (object)this || Container == null)
            {
                Log2.Error("Invalid button");
                return false;
            }

            if (button.IsShown() == false)
            {
                if (reportErrors == true)
                {
                    Log2.Error("Button is not shown: " + button.Label);
                }
                return false;
            }

            if (button.IsEnabled() == false)
            {
                return false;
            }

            return Host.PressButton(button.Controller.Container.name, button.Controller.Name, button.Label, MessageWindowManager.ButtonIdKind.Ok);
        }

        /// <summary>
        /// Returns the hovered control of the first shown page, in list order, that has one. Within
        /// a page the loop keeps the last hovered control it meets, so a later control wins when
        /// several report hover; with focusableOnly, controls that cannot take focus are passed
        /// over.
        /// </summary>
        internal Control GetHoveredButton(bool focusableOnly = false)
        {
            if (isShown == false)
            {
                return null;
            }

            if (Groups.Count == 0)
            {
                return null;
            }

            foreach (Page page in Groups)
            {
                if (page.IsShown() == true)
                {
                    Control hovered = null;

                    foreach (Control button in page.Buttons)
                    {
                        if (button.IsHovered() == false)
                        {
                            continue;
                        }

                        if (focusableOnly == true && button.CanFocus() == false)
                        {
                            continue;
                        }

                        hovered = button;
                    }

                    if (hovered != null)
                    {
                        return hovered;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Also asks the container to recompute focus.
        /// </summary>
        public void SetPlacement(WindowPlacement newPlacement)
        {
            placement = newPlacement;

            if (Container != null)
            {
                Container.RefreshFocus();
            }
        }

        /// <summary>
        /// Showing only sets the flag and refreshes focus in the container; hiding goes through
        /// Hide.
        /// </summary>
        public void SetShown(bool shown = true)
        {
            if (shown == false)
            {
                Hide();
                return;
            }

            isShown = true;

            if (Container != null)
            {
                Container.RefreshFocus();
            }
        }

        /// <summary>
        /// Blurs first, so a hidden window is never left focused, then asks the container to
        /// recompute focus.
        /// </summary>
        public void Hide()
        {
            Blur();
            isShown = false;

            if (Container != null)
            {
                Container.RefreshFocus();
            }
        }

        /// <summary>
        /// The two sentinel names map to -1 and -2; other names are looked up in Host.Fonts. Always
        /// returns true. With store, the name is also kept in Options.Font, which LayoutButtons
        /// passes to the title buttons.
        /// </summary>
        internal bool SetFont(string fontName, bool store = false)
        {
            if (StringExtensions.EqualsNullSafe(fontName, "MWIN_FONT_DEFAULT"))
            {
                FontId = -1;
            }
            else if (StringExtensions.EqualsNullSafe(fontName, "MWIN_FONT_NONE"))
            {
                FontId = -2;
            }
            else
            {
                FontId = Host.Fonts.FindSlotIndex(fontName, true);
            }

            if (store == true)
            {
                Options.Font = fontName;
            }

            return true;
        }

        public void SetKeyHandler(KeyPressHandler handler)
        {
            keyHandler = handler;
        }

        public void SetActivateHandler(ActivateCallback handler)
        {
            activateHandler = handler;
        }

        public void SetMessageHandler(MessageFilter handler)
        {
            MessageHandler = handler;
        }

        public void SetDragHandler(ButtonDragFilter handler)
        {
            dragFilter = handler;
        }

        /// <summary>
        /// Also raises hasPopupMenu, so a menu closed with ClosePopupMenu becomes available again.
        /// </summary>
        internal void SetPopupMenu(ScreenElement menu)
        {
            popupMenu = menu;
            hasPopupMenu = true;
        }

        /// <summary>
        /// With assertExists, asserts that a menu is set and open, but still returns null when it
        /// is closed.
        /// </summary>
        internal ScreenElement GetPopupMenu(bool assertExists = false)
        {
            if (assertExists == true)
            {
                Log2.Assert(popupMenu != null && hasPopupMenu == true, "");
            }

            if (hasPopupMenu == false)
            {
                return null;
            }

            return popupMenu;
        }

        public void ClosePopupMenu()
        {
            hasPopupMenu = false;
        }

        /// <summary>
        /// Centres the window in the container's active area. The vertical term subtracts the title
        /// bar height so that title bar and content are centred together: area centre Y 300, height
        /// 200 and title 20 give Y = 300 - 90 = 210, with the title from 190 to 210 and the content
        /// to 410, around 300.
        /// </summary>
        public void CenterOnParent()
        {
            if (Container == null)
            {
                Log2.ReportNotSetup(null);
                return;
            }

            Dimension area = Container.activeArea;

            float titleOffset = GetTitleBarOffset();

            this.SetPosition(area.CenterX - (Bounds.W / 2), area.CenterY - ((Bounds.H - titleOffset) / 2));
        }

        /// <summary>
        /// Moves all shown controls of shown pages together so that their combined bounding box is
        /// centred in the window on the chosen axes. Control bounds are relative to the window, so
        /// the box is first moved into window space by adding Bounds.X and Bounds.Y.
        /// </summary>
        internal void AlignButtons(bool horizontal, bool vertical)
        {
            if (Groups.Count == 0)
            {
                return;
            }

            float minX = 0;
            float minY = 0;
            float maxX = 0;
            float maxY = 0;

            bool found = false;

            foreach (Page page in Groups)
            {
                if (page.IsShown() == false)
                {
                    continue;
                }

                foreach (Control button in page.Buttons)
                {
                    if (button.IsShown() == false)
                    {
                        continue;
                    }

                    // The first shown control seeds the box; later ones only widen it.
                    if (found == false)
                    {
                        minX = button.Bounds.X;
                        maxX = button.Bounds.X + button.Bounds.W;

                        minY = button.Bounds.Y;
                        maxY = button.Bounds.Y + button.Bounds.H;
                    }
                    else
                    {
                        if (button.Bounds.X < minX)
                        {
                            minX = button.Bounds.X;
                        }

                        if (button.Bounds.X + button.Bounds.W > maxX)
                        {
                            maxX = button.Bounds.X + button.Bounds.W;
                        }

                        if (button.Bounds.Y < minY)
                        {
                            minY = button.Bounds.Y;
                        }

                        if (button.Bounds.Y + button.Bounds.H > maxY)
                        {
                            maxY = button.Bounds.Y + button.Bounds.H;
                        }
                    }

                    found = true;
                }
            }

            // With no shown control there is nothing to move.
            if (found == false)
            {
                return;
            }

            float shiftX, shiftY;
            float centerX, centerY;

            shiftX = 0;
            shiftY = 0;

            minX += Bounds.X;
            minY += Bounds.Y;

            maxX += Bounds.X;
            maxY += Bounds.Y;

            centerX = Bounds.X + (Bounds.W / 2);
            centerY = Bounds.Y + (Bounds.H / 2);

            // shiftX is how far the box's left edge sits right of where it should start. Window X
            // 100 and width 400 give centre 300; controls from 10 to 110 give a box from 110 to
            // 210 and width 100, so the wanted left is 250, the shift is -140, and each X rises by
            // 140, landing the box at 250 to 350.
            if (horizontal == true)
            {
                float width = maxX - minX;

                shiftX = centerX - (width / 2);
                shiftX = minX - shiftX;
            }

            if (vertical == true)
            {
                float height = maxY - minY;

                shiftY = centerY - (height / 2);
                shiftY = minY - shiftY;
            }

            foreach (Page page in Groups)
            {
                if (page.IsShown() == false)
                {
                    continue;
                }

                foreach (Control button in page.Buttons)
                {
                    if (button.IsShown() == false)
                    {
                        continue;
                    }

                    if (horizontal == true)
                    {
                        button.Bounds.X -= shiftX;
                    }

                    if (vertical == true)
                    {
                        button.Bounds.Y -= shiftY;
                    }

                    // SetBounds receives the control's own edited bounds so that the control
                    // applies the new position.
                    button.SetBounds(button.Bounds);
                }
            }
        }

        /// <summary>
        /// Centres the given controls as a group, skipping null and hidden entries. Unlike
        /// AlignButtons, the target centre moves up by half the title bar height when there is a
        /// title bar, and offset is added to both shifts, which moves the group left and up by that
        /// amount.
        /// </summary>
        internal void ArrangeButtons(List<Control> buttons, bool horizontal, bool vertical, float offset = 0)
        {
            if (buttons == null || buttons.Count == 0)
            {
                Log2.Error("No buttons");
                return;
            }

            float minX = 0;
            float minY = 0;
            float maxX = 0;
            float maxY = 0;

            bool found = false;

            foreach (Control button in buttons)
            {
                if (button == null || button.IsShown() == false)
                {
                    continue;
                }

                if (found == false)
                {
                    minX = button.Bounds.X;
                    maxX = button.Bounds.X + button.Bounds.W;

                    minY = button.Bounds.Y;
                    maxY = button.Bounds.Y + button.Bounds.H;
                }
                else
                {
                    if (button.Bounds.X < minX)
                    {
                        minX = button.Bounds.X;
                    }

                    if (button.Bounds.X + button.Bounds.W > maxX)
                    {
                        maxX = button.Bounds.X + button.Bounds.W;
                    }

                    if (button.Bounds.Y < minY)
                    {
                        minY = button.Bounds.Y;
                    }

                    if (button.Bounds.Y + button.Bounds.H > maxY)
                    {
                        maxY = button.Bounds.Y + button.Bounds.H;
                    }
                }

                found = true;
            }

            if (found == false)
            {
                return;
            }

            float shiftX, shiftY;
            float centerX, centerY;

            shiftX = 0;
            shiftY = 0;

            minX += Bounds.X;
            minY += Bounds.Y;

            maxX += Bounds.X;
            maxY += Bounds.Y;

            centerX = Bounds.X + (Bounds.W / 2);
            centerY = Bounds.Y + (Bounds.H / 2);

            if (Options.HasTitleBar == true)
            {
                GetWindowLayout();

                centerY -= GetTitleBarHeight() / 2;
            }

            if (horizontal == true)
            {
                float width = maxX - minX;

                shiftX = centerX - (width / 2);
                shiftX = minX - shiftX;
                // As the shift is subtracted later, an offset of 10 moves every control 10 further
                // left.
                shiftX += offset;
            }

            if (vertical == true)
            {
                float height = maxY - minY;

                shiftY = centerY - (height / 2);
                shiftY = minY - shiftY;
                shiftY += offset;
            }

            foreach (Control button in buttons)
            {
                if (button == null || button.IsShown() == false)
                {
                    continue;
                }

                if (horizontal == true)
                {
                    button.Bounds.X -= shiftX;
                }

                if (vertical == true)
                {
                    button.Bounds.Y -= shiftY;
                }

                button.SetBounds(button.Bounds);
            }
        }

        /// <summary>
        /// Copies the array into a list; an empty array reaches the list overload, which logs "No
        /// buttons".
        /// </summary>
        internal void ArrangeButtons(Control[] buttons, bool horizontal, bool vertical)
        {
            if (buttons == null)
            {
                return;
            }

            List<Control> list = new List<Control>();

            foreach (Control button in buttons)
            {
                list.Add(button);
            }

            this.ArrangeButtons(list, horizontal, vertical, 0);
        }

        /// <summary>
        /// Makes the gaps between consecutive shown controls equal in page order, keeping the first
        /// control in place. The first pass sums each gap from the previous control's right and
        /// bottom edges to this control's left and top edges, in window space through
        /// Controller.Bounds; the second pass places each later control that average gap after the
        /// previous one.
        /// </summary>
        internal void SpaceButtonsEvenly(bool horizontal, bool vertical)
        {
            int count = 0;
            float gapX = 0;
            float gapY = 0;

            float lastRight = -1;
            float lastBottom = -1;

            foreach (Page page in Groups)
            {
                if (page.IsShown() == false)
                {
                    continue;
                }

                foreach (Control button in page.Buttons)
                {
                    if (button.IsShown() == false || button.Controller == null)
                    {
                        continue;
                    }

                    if (lastRight >= 0)
                    {
                        gapX += button.Bounds.X + button.Controller.Bounds.X - lastRight;
                        gapY += button.Bounds.Y + button.Controller.Bounds.Y - lastBottom;
                    }

                    lastRight = button.Bounds.X + button.Controller.Bounds.X + button.Bounds.W;
                    lastBottom = button.Bounds.Y + button.Controller.Bounds.Y + button.Bounds.H;

                    count++;
                }
            }

            // Two controls or fewer leave nothing to even out.
            if (count <= 2)
            {
                return;
            }

            // Controls at X 0 to 50, 60 to 110 and 130 to 180 have gaps 10 and 20, average 15; the
            // second moves to 65 and the third to 65 + 50 + 15 = 130, so the total span stays the
            // same.
            gapX = gapX / (count - 1);
            gapY = gapY / (count - 1);

            lastRight = -1;

            foreach (Page page in Groups)
            {
                if (page.IsShown() == false)
                {
                    continue;
                }

                foreach (Control button in page.Buttons)
                {
                    if (button.IsShown() == false || button.Controller == null)
                    {
                        continue;
                    }

                    if (lastRight >= 0)
                    {
                        if (horizontal == true)
                        {
                            button.Bounds.X = lastRight + gapX - button.Controller.Bounds.X;
                        }

                        if (vertical == true)
                        {
                            button.Bounds.Y = lastBottom + gapY - button.Controller.Bounds.Y;
                        }

                        // UpdateLayout applies the edited bounds.
                        button.UpdateLayout();
                    }

                    lastRight = button.Bounds.X + button.Controller.Bounds.X + button.Bounds.W;
                    lastBottom = button.Bounds.Y + button.Controller.Bounds.Y + button.Bounds.H;
                }
            }
        }

        /// <summary>
        /// The same evening out for a given list, in its order; hidden controls and those without a
        /// controller are skipped.
        /// </summary>
        public void SpaceButtons(List<Control> buttons, bool horizontal, bool vertical)
        {
            if (buttons == null || buttons.Count == 0)
            {
                Log2.Error("No buttons");
                return;
            }

            int count = 0;
            float gapX = 0;
            float gapY = 0;

            float lastRight = -1;
            float lastBottom = -1;

            foreach (Control button in buttons)
            {
                if (button.IsShown() == false || button.Controller == null)
                {
                    continue;
                }

                if (lastRight >= 0)
                {
                    gapX += button.Bounds.X + button.Controller.Bounds.X - lastRight;
                    gapY += button.Bounds.Y + button.Controller.Bounds.Y - lastBottom;
                }

                lastRight = button.Bounds.X + button.Controller.Bounds.X + button.Bounds.W;
                lastBottom = button.Bounds.Y + button.Controller.Bounds.Y + button.Bounds.H;

                count++;
            }

            if (count <= 2)
            {
                return;
            }

            gapX = gapX / (count - 1);
            gapY = gapY / (count - 1);

            lastRight = -1;

            foreach (Control button in buttons)
            {
                if (button.IsShown() == false || button.Controller == null)
                {
                    continue;
                }

                if (lastRight >= 0)
                {
                    if (horizontal == true)
                    {
                        button.Bounds.X = lastRight + gapX - button.Controller.Bounds.X;
                    }

                    if (vertical == true)
                    {
                        button.Bounds.Y = lastBottom + gapY - button.Controller.Bounds.Y;
                    }

                    button.UpdateLayout();
                }

                lastRight = button.Bounds.X + button.Controller.Bounds.X + button.Bounds.W;
                lastBottom = button.Bounds.Y + button.Controller.Bounds.Y + button.Bounds.H;
            }
        }

        /// <summary>
        /// Copies the array into a list; an empty array logs "No buttons" in the list overload.
        /// </summary>
        internal void SpaceButtons(Control[] buttons, bool horizontal, bool vertical)
        {
            if (buttons == null)
            {
                return;
            }

            List<Control> list = new List<Control>();

            foreach (Control button in buttons)
            {
                list.Add(button);
            }

            this.SpaceButtons(list, horizontal, vertical);
        }

        /// <summary>
        /// Largest right edge from GetRight over shown controls of every page, hidden pages
        /// included; 0 when there are none, and a value of 0 is treated as not yet set.
        /// </summary>
        public float GetMaxButtonX()
        {
            float maxX = 0;

            foreach (Page page in Groups)
            {
                foreach (Control button in page.Buttons)
                {
                    if (button.IsShown() == false)
                    {
                        continue;
                    }

                    if (maxX == 0)
                    {
                        maxX = button.GetRight();
                    }
                    else
                    {
                        float right = button.GetRight();

                        if (right > maxX)
                        {
                            maxX = right;
                        }
                    }
                }
            }

            return maxX;
        }

        /// <summary>
        /// Stacks rows of a label above a main control, with an optional extra control beside the
        /// main one, across the desktop width. Vertical sizes follow Host.GetUiScale and the side
        /// width Host.GetButtonScale, while the 20 margins stay fixed. When the rows reach the
        /// bottom, a second pass narrows them to leave room for a vertical scroll bar.
        /// </summary>
        public void LayoutButtonRows(List<ButtonRow> rows)
        {
            if (rows == null)
            {
                Log2.ReportIncorrectParameters(null);
                return;
            }

            if (Host == null)
            {
                Log2.ReportNotSetup(null);
                return;
            }

            MessageWindowManager.WindowLayout slot = Host.GetSlot();
            if (slot == null)
            {
                return;
            }

            // At UI scale 1 with a slot row height of 40, the first label starts at 15, its main
            // control at 15 + 20 + 2 = 37, and the next row at 37 + 40 + 15 = 92.
            float startY = 15 * Host.GetUiScale();
            float labelGap = 2 * Host.GetUiScale();

            float rowGap = 15 * Host.GetUiScale();
            float labelHeight = 20 * Host.GetUiScale();
            float rowHeight = slot.RowHeight * Host.GetUiScale();

            float margin = 20;
            float sideGap = 20;

            float sideWidth = slot.SideButtonWidth * Host.GetButtonScale();
            float scrollWidth = slot.ScrollBarWidth;

            float y = startY;

            foreach (ButtonRow row in rows)
            {
                // A row is laid out only with a shown label, a main control that is shown or
                // absent, and IsEnabled; ButtonRow's constructors set IsEnabled from
                // PlatformDetector.IsPhoneActive.
                bool isLaidOut = row.Label != null &&
                                 row.Label.IsShown() == true &&
                                 (row.Main == null || row.Main.IsShown() == true) &&
                                 row.IsEnabled == true;

                if (isLaidOut == false)
                {
                    // A skipped row that still has something shown is reported; a row with all
                    // three parts null acts as a spacer of 1.5 row gaps.
                    if ((row.Label != null && row.Label.IsShown() == true) ||
                        (row.Main != null && row.Main.IsShown() == true) ||
                        (row.Extra != null && row.Extra.IsShown() == true))
                    {
                        Log2.ReportNotImplemented(null);
                    }
                    else if (row.Label == null && row.Main == null && row.Extra == null)
                    {
                        y += rowGap * 1.5f;
                    }

                    continue;
                }

                // Controls fit their width before their bounds are overwritten below.
                row.Label.FitWidth(false);

                if (row.Main != null)
                {
                    row.Main.FitWidth(false);
                }

                if (row.Extra != null)
                {
                    row.Extra.FitWidth(false);
                }

                Dimension labelBounds = row.Label.GetBounds();

                labelBounds.Y = y;
                labelBounds.H = labelHeight;

                labelBounds.X = margin;
                // The label width leaves room for the scroll bar from the start; the main control
                // does so only in the second pass.
                labelBounds.W = Host.Desktop.CurrentSize().W - margin - margin - scrollWidth;

                row.Label.SetBounds(labelBounds);

                row.Label.SetAlignment(TextRenderer.HorizontalAlignment.Left);

                y = y + labelHeight + labelGap;

                float right = labelBounds.Right;

                if (row.Main != null)
                {
                    Dimension mainBounds = row.Main.GetBounds();

                    mainBounds.Y = y;
                    mainBounds.H = rowHeight;

                    mainBounds.X = margin;
                    mainBounds.W = Host.Desktop.CurrentSize().W - margin - margin;

                    // With a shown extra control, the main control gives up the side gap and side
                    // width on its right.
                    if (row.Extra != null && row.Extra.IsShown() == true)
                    {
                        mainBounds.W -= (sideGap + sideWidth);
                    }

                    row.Main.SetBounds(mainBounds);

                    right = mainBounds.Right;
                }

                if (row.Extra != null && row.Extra.IsShown() == true)
                {
                    Dimension extraBounds = row.Extra.GetBounds();

                    extraBounds.Y = y;
                    extraBounds.H = rowHeight;

                    // The extra control starts one side gap after the main control's right edge,
                    // or after the label's when there is no main control.
                    extraBounds.X = right + sideGap;
                    extraBounds.W = sideWidth;

                    row.Extra.SetBounds(extraBounds);
                }

                y = y + rowHeight + rowGap;
            }

            // Rows that end above the desktop height less the title offset need no scroll bar
            // room.
            if (y < Host.Desktop.CurrentSize().H - GetTitleBarOffset())
            {
                return;
            }

            // Every shown main control loses the scroll bar width, and a shown extra control moves
            // left by the same amount to stay beside it.
            foreach (ButtonRow row in rows)
            {
                if (row.Main == null || row.Main.IsShown() == false)
                {
                    continue;
                }

                if (row.Extra == null || row.Extra.IsShown() == false)
                {
                    Dimension mainOnlyBounds = row.Main.GetBounds();

                    mainOnlyBounds.W -= scrollWidth;

                    row.Main.SetBounds(mainOnlyBounds);

                    continue;
                }

                Dimension mainBounds = row.Main.GetBounds();

                mainBounds.W -= scrollWidth;
                row.Main.SetBounds(mainBounds);

                Dimension extraBounds = row.Extra.GetBounds();

                extraBounds.X -= scrollWidth;
                row.Extra.SetBounds(extraBounds);
            }
        }

        /// <summary>
        /// Keeps X and moves the window so its bottom sits margin above the bottom of the parent's
        /// active area, or of the viewport when the parent has none: area bottom 600, margin 10 and
        /// height 100 give Y 490.
        /// </summary>
        public void AlignToBottom(float margin = 0)
        {
            if (Container == null || Host == null || Host.Host == null || Host.Host.ViewportManager == null)
            {
                Log2.ReportNotSetup(null);
                return;
            }

            Dimension area;
            if (GetParent().hasActiveArea == true)
            {
                area = GetParent().activeArea;
            }
            else
            {
                area = new Dimension(0, 0, Host.Host.ViewportManager.CurrentSize().W, Host.Host.ViewportManager.CurrentSize().H);
            }

            this.SetPosition(Bounds.X, area.Bottom - margin - Bounds.H);
        }

        /// <summary>
        /// IsEnabled starts from PlatformDetector.IsPhoneActive in every constructor, so on other
        /// platforms LayoutButtonRows skips a row until a caller sets it.
        /// </summary>
        public class ButtonRow
        {
            public Control Label;
            public Control Main;
            public Control Extra;
            public bool IsEnabled;

            public ButtonRow(Control label, Control main)
            {
                Label = label;
                Main = main;
                Extra = null;
                IsEnabled = PlatformDetector.IsPhoneActive();
            }

            public ButtonRow()
            {
                Label = null;
                Main = null;
                Extra = null;
                IsEnabled = PlatformDetector.IsPhoneActive();
            }

            public ButtonRow(Control label, Control main, Control extra)
            {
                Label = label;
                Main = main;
                Extra = extra;
                IsEnabled = PlatformDetector.IsPhoneActive();
            }
        }

        /// <summary>
        /// Finds the neighbour in direction dx, dy, lets dragFilter veto it, and focuses it through
        /// FocusButton with the entry index. False when there is no neighbour or the move is
        /// vetoed.
        /// </summary>
        private bool MoveFocus(Control origin,
                               sbyte dx,
                               sbyte dy)
        {
            NavigationTarget target = this.FindNeighbour(origin,
                                                         dx,
                                                         dy);

            if (target == null)
            {
                return false;
            }

            if (dragFilter != null)
            {
                if (!dragFilter(origin,
                                dx,
                                dy,
                                target.Target))
                {
                    return false;
                }
            }

            this.FocusButton(target.Target,
                             target.Index);

            return true;
        }

        /// <summary>
        /// An enabled Input2 control adds one target per entry so navigation can stop on each; any
        /// other control adds one target.
        /// </summary>
        private void AddCandidates(List<NavigationTarget> candidates, Control button)
        {
            if (candidates == null || button == null)
            {
                Log2.ReportIncorrectParameters(null);
                return;
            }

            if (button.IsEnabled() == true && button.Kind == Control.ControlKind.Input2)
            {
                for (int i = 0; i < button.GetEntryCount(); ++i)
                {
                    candidates.Add(new NavigationTarget(button,
                                                        i));
                }

                return;
            }

            candidates.Add(new NavigationTarget(button));
        }

        /// <summary>
        /// Picks the best control in direction dx, dy from origin. Candidates are the shown,
        /// enabled title buttons and the focusable controls of shown pages, origin excluded, and
        /// only those whose centre lies past origin's edge in that direction remain. The nearest
        /// aligned candidate wins; failing that, a weighted distance decides.
        /// </summary>
        private NavigationTarget FindNeighbour(Control origin,
                                               sbyte dx,
                                               sbyte dy)
        {
            if (dx == 0 && dy == 0)
            {
                Log2.ReportIncorrectParameters(null);
                return null;
            }

            // With no origin, a hovered and enabled hide button, then extra button, serves as
            // origin.
            if (origin == null)
            {
                if (hideButton != null &&
                    hideButton.IsShown() == true &&
                    hideButton.IsHovered() == true &&
                    hideButton.IsEnabled() == true)
                {
                    origin = hideButton;
                }
            }

            if (origin == null)
            {
                if (extraButton != null &&
                    extraButton.IsShown() == true &&
                    extraButton.IsHovered() == true &&
                    extraButton.IsEnabled() == true)
                {
                    origin = extraButton;
                }
            }

            Dimension originBounds;

            if (origin != null)
            {
                // When origin is the host's highlighted control, movement starts from the
                // highlighted entry's bounds rather than the whole control.
                if ((object)origin == (object)Host.GetHighlightedControl())
                {
                    originBounds = origin.GetBoundsForIndex(Host.GetHighlightedIndex());
                }
                else
                {
                    originBounds = origin.GetBounds();
                }
            }
            else
            {
                // Still no origin: a zero-size rectangle at the mouse position, and only the
                // weighted pass below runs.
                originBounds = new Dimension(Host.MousePosition.X, Host.MousePosition.Y, 0, 0);
            }

            List<NavigationTarget> candidates = new List<NavigationTarget>();

            if (hideButton != null && hideButton.IsShown() == true && hideButton.IsEnabled() == true &&
                (object)hideButton != (object)origin)
            {
                candidates.Add(new NavigationTarget(hideButton));
            }

            if (extraButton != null && extraButton.IsShown() == true && extraButton.IsEnabled() == true &&
                (object)extraButton != (object)origin)
            {
                candidates.Add(new NavigationTarget(extraButton));
            }

            // Pages and controls are gathered from last to first; since ties keep the first
            // candidate found, later controls win ties.
            for (int pageIndex = Groups.Count - 1; pageIndex >= 0; --pageIndex)
            {
                Page page = Groups[pageIndex];

                if (page.IsShown() == false || page.Buttons.Count <= 0)
                {
                    continue;
                }

                for (int buttonIndex = page.Buttons.Count - 1; buttonIndex >= 0; --buttonIndex)
                {
                    Control button = page.Buttons[buttonIndex];

                    if ((object)button == (object)origin)
                    {
                        continue;
                    }

                    if (button.CanFocus() == false)
                    {
                        continue;
                    }

                    this.AddCandidates(candidates,
                                       button);
                }
            }

            List<NavigationTarget> ahead = new List<NavigationTarget>();

            foreach (NavigationTarget candidate in candidates)
            {
                Dimension bounds = candidate.Target.GetBoundsForIndex(candidate.Index);

                bool
                    isAhead = false;

                // Only one branch applies per candidate, so with both dx and dy set, being ahead
                // on either axis is enough.
                if (dx < 0 &&
                    bounds.CenterX <= originBounds.Left)
                {
                    isAhead = true;
                }
                else if (dx > 0 &&
                         bounds.CenterX >= originBounds.Right)
                {
                    isAhead = true;
                }
                else if (dy < 0 &&
                         bounds.CenterY <= originBounds.Top)
                {
                    isAhead = true;
                }
                else if (dy > 0 &&
                         bounds.CenterY >= originBounds.Bottom)
                {
                    isAhead = true;
                }

                if (isAhead == true)
                {
                    ahead.Add(candidate);
                }
            }

            // First pass, only with an origin: a candidate is aligned when its centre falls within
            // origin's span on the cross axis, or origin's centre within its span. Alignment uses
            // origin's whole bounds, while the distance uses originBounds, which may be a single
            // entry.
            float? bestDistance = null;
            NavigationTarget best = null;

            if (origin != null)
            {
                Dimension originArea = origin.GetBounds();

                foreach (NavigationTarget candidate in ahead)
                {
                    Dimension bounds = candidate.Target.GetBoundsForIndex(candidate.Index);

                    bool isAligned = false;

                    if (dx != 0)
                    {
                        if (bounds.CenterY >= originArea.Top && bounds.CenterY < originArea.Bottom)
                        {
                            isAligned = true;
                        }
                        else if (originArea.CenterY >= bounds.Top && originArea.CenterY < bounds.Bottom)
                        {
                            isAligned = true;
                        }
                    }

                    if (dy != 0)
                    {
                        if (bounds.CenterX >= originArea.Left && bounds.CenterX < originArea.Right)
                        {
                            isAligned = true;
                        }
                        else if (originArea.CenterX >= bounds.Left && originArea.CenterX < bounds.Right)
                        {
                            isAligned = true;
                        }
                    }

                    if (isAligned == true)
                    {
                        float distance = MathUtil.Distance(bounds.CenterX,
                                                           bounds.CenterY,
                                                           originBounds.CenterX,
                                                           originBounds.CenterY);

                        if (bestDistance.HasValue == false ||
                            distance < bestDistance)
                        {
                            bestDistance = distance;
                            best = candidate;
                        }
                    }
                }

                if (best != null)
                {
                    return best;
                }
            }

            // Second pass over every candidate ahead: the cross-axis distance is multiplied by 100
            // before squaring, so staying in line outweighs being close. Moving right, a candidate
            // 200 ahead and level scores 40000, one 50 ahead and 10 off scores 2500 + 1000000, so
            // the first wins.
            bestDistance = null;
            best = null;

            foreach (NavigationTarget candidate in ahead)
            {
                Dimension bounds = candidate.Target.GetBoundsForIndex(candidate.Index);

                float distanceX = MathUtil.Abs(bounds.CenterX - originBounds.CenterX);
                if (dy != 0)
                {
                    distanceX *= 100;
                }

                float distanceY = MathUtil.Abs(bounds.CenterY - originBounds.CenterY);
                if (dx != 0)
                {
                    distanceY *= 100;
                }

                float distance = (distanceX * distanceX) + (distanceY * distanceY);

                if (bestDistance.HasValue == true && distance >= bestDistance)
                {
                    continue;
                }

                bestDistance = distance;
                best = candidate;
            }

            return best;
        }

        #region Background

        /// <summary>
        /// Sets the base tint; it reaches the title font on the next draw and the title buttons on
        /// the next layout.
        /// </summary>
        public void SetColour(float red,
                              float green,
                              float blue,
                              float alpha)
        {
            Tint.R = red;
            Tint.G = green;
            Tint.B = blue;
            Tint.A = alpha;
        }

        public void SetColour(ColourRGBA colour)
        {
            Tint.CopyFrom(colour);
        }

        public void SetScale(Microsoft.Xna.Framework.Vector2 scale)
        {
            Scale = scale;
        }

        public void SetScale(float scaleX,
                             float scaleY)
        {
            Scale = new Microsoft.Xna.Framework.Vector2(scaleX,
                                                        scaleY);
        }

        public void SetAlignment(TextRenderer.HorizontalAlignment alignment)
        {
            Alignment = alignment;
        }

        /// <summary>
        /// Null switches the override off but keeps the stored colour.
        /// </summary>
        public void SetOverrideColour(ColourRGBA? colour)
        {
            if (colour == null)
            {
                HasTint = false;
            }
            else
            {
                HasTint = true;
                OverrideColour.CopyFrom(colour.Value);
            }
        }

        /// <summary>
        /// Always switches the override on.
        /// </summary>
        public void SetOverrideColour(float red,
                                      float green,
                                      float blue,
                                      float alpha)
        {
            HasTint = true;
            OverrideColour.Set(red,
                               green,
                               blue,
                               alpha);
        }

        /// <summary>
        /// Null switches the override off and resets red, green and blue to 1, keeping alpha; a
        /// value is copied and switches the override on.
        /// </summary>
        public void SetOverrideColour(ColourRGB? colour)
        {
            if (colour == null)
            {
                HasTint = false;
                OverrideColour.R = 1;
                OverrideColour.G = 1;
                OverrideColour.B = 1;
            }
            else
            {
                HasTint = true;
                OverrideColour.CopyFrom(colour.Value);
            }
        }

        /// <summary>
        /// Alpha 1 with no override active keeps it off; any other alpha, or any alpha with the
        /// override on, is stored and switches the override on with whatever red, green and blue
        /// were last stored.
        /// </summary>
        public void SetOverrideAlpha(float alpha)
        {
            if (alpha == 1 && HasTint == false)
            {
                OverrideColour.A = 1;
                HasTint = false;
            }
            else
            {
                HasTint = true;
                OverrideColour.A = alpha;
            }
        }

        /// <summary>
        /// White when there is no override; otherwise a new ColourRGBA built from the stored one.
        /// </summary>
        public ColourRGBA GetOverrideColour()
        {
            if (HasTint == false)
            {
                return new ColourRGBA(1,
                                      1,
                                      1,
                                      1);
            }
            else
            {
                return new ColourRGBA(OverrideColour);
            }
        }

        /// <summary>
        /// 1 when there is no override.
        /// </summary>
        public float GetOverrideAlpha()
        {
            if (HasTint == false)
            {
                return 1;
            }
            else
            {
                return OverrideColour.A;
            }
        }

        #endregion

        #region Position

        /// <summary>
        /// Sets size and position and refreshes everything that depends on them. Width and height
        /// below 1 become 1. With a title bar, Y below the title bar height is raised to it, since
        /// the title bar is drawn above Y: with a height of 24, Y 10 becomes 24.
        /// </summary>
        internal void SetBounds(float x,
                                float y,
                                float width,
                                float height)
        {
            if (width < 1)
            {
                width = 1;
            }

            GetWindowLayout();

            if (Options.HasTitleBar == true && y < GetTitleBarHeight())
            {
                y = GetTitleBarHeight();
            }

            if (height < 1)
            {
                height = 1;
            }

            float screenWidth, screenHeight;
            GetScreenSize(out screenWidth,
                          out screenHeight,
                          false);

            // Size is stored before SetPosition, because the host's position scaling takes the
            // width and height.
            Bounds.W = width;
            Bounds.H = height;

            // Screen size uses fitX and fitY when scaling: width 200 with fitX 1.5 gives 300.
            if (UsesScaling == true)
            {
                ScreenBounds.W = Bounds.W * Host.Desktop.fitX;
                ScreenBounds.H = Bounds.H * Host.Desktop.fitY;
            }
            else
            {
                ScreenBounds.W = Bounds.W;
                ScreenBounds.H = Bounds.H;
            }

            this.SetPosition(x,
                             y);

            // Each control re-applies its own bounds so its placement follows the window.
            foreach (Page page in Groups)
            {
                foreach (Control button in page.Buttons)
                {
                    button.SetBounds(button.Bounds.X,
                                     button.Bounds.Y,
                                     button.Bounds.W,
                                     button.Bounds.H);
                }
            }
        }

        /// <summary>
        /// Stores the layout position, derives the screen position and rebuilds layout. Layout runs
        /// twice: the first call also refreshes the docked flags, then ScreenBounds may be snapped
        /// and the pages refreshed, and the second call rebuilds the title and scroll bars from the
        /// final values.
        /// </summary>
        internal void SetPosition(float x,
                                  float y)
        {
            Bounds.X = x;
            Bounds.Y = y;

            // ScalePositionX and ScalePositionY take the size as well as the position.
            if (UsesScaling == true)
            {
                ScreenBounds.X = Host.ScalePositionX(Bounds.X,
                                                     Bounds.W);
                ScreenBounds.Y = Host.ScalePositionY(Bounds.Y,
                                                     Bounds.H);
            }
            else
            {
                ScreenBounds.X = Bounds.X;
                ScreenBounds.Y = Bounds.Y;
            }

            this.RecalculateLayout(false);

            // A window docked at the top is snapped back to the title bar height on screen; one
            // docked at both ends also gets a screen height of 480 minus that Y.
            if (Options.HasTitleBar == true && isDockedTop == true && ScreenBounds.Y != GetTitleBarHeight())
            {
                if (isDockedBottom == true)
                {
                    ScreenBounds.Y = GetTitleBarHeight();
                    ScreenBounds.H = 480 - ScreenBounds.Y;
                }
                else
                {
                    ScreenBounds.Y = GetTitleBarHeight();
                }
            }

            foreach (Page page in Groups)
            {
                page.RefreshAll();
            }

            this.RecalculateLayout(false);
        }

        internal void SetPosition(Microsoft.Xna.Framework.Vector2 position)
        {
            this.SetPosition(position.X,
                             position.Y);
        }

        /// <summary>
        /// Public entry; the float overload applies the clamps.
        /// </summary>
        public void SetBounds(Dimension bounds)
        {
            this.SetBounds(bounds.X,
                           bounds.Y,
                           bounds.W,
                           bounds.H);
        }

        /// <summary>
        /// Keeps the position and changes the size through SetBounds.
        /// </summary>
        public void SetSize(Engine.Size size)
        {
            this.SetBounds(Bounds.X,
                           Bounds.Y,
                           size.W,
                           size.H);
        }

        public void SetSize(ISize size)
        {
            this.SetBounds(Bounds.X,
                           Bounds.Y,
                           size.W,
                           size.H);
        }

        /// <summary>
        /// Runs SetPosition with unchanged values, so ScreenBounds and layout are derived again
        /// from the current host scale factors.
        /// </summary>
        internal void RefreshPosition()
        {
            this.SetPosition(Bounds.X,
                             Bounds.Y);
        }

        internal void GetBoundsValues(out float x,
                                      out float y,
                                      out float width,
                                      out float height)
        {
            x = Bounds.X;
            y = Bounds.Y;

            width = Bounds.W;
            height = Bounds.H;
        }

        /// <summary>
        /// Both return a new Dimension built from Bounds, so edits to the result do not change the
        /// window.
        /// </summary>
        internal void CopyBounds(out Dimension bounds)
        {
            bounds = new Dimension(Bounds);
        }

        internal Dimension GetBounds()
        {
            return new Dimension(Bounds);
        }

        /// <summary>
        /// Setting Left or Top moves the window through SetPosition, without SetBounds's size and
        /// title-bar clamps.
        /// </summary>
        public float Left
        {
            get
            {
                return Bounds.X;
            }
            set
            {
                this.SetPosition(value,
                                 Bounds.Y);
            }
        }

        public float Top
        {
            get
            {
                return Bounds.Y;
            }
            set
            {
                this.SetPosition(Bounds.X,
                                 value);
            }
        }

        /// <summary>
        /// The setters go through SetSize and SetBounds, so sizes below 1 become 1.
        /// </summary>
        public float SizeWidth
        {
            get
            {
                return Bounds.W;
            }
            set
            {
                this.SetSize(new Engine.Size(value,
                                             Bounds.H));
            }
        }

        public float SizeHeight
        {
            get
            {
                return Bounds.H;
            }
            set
            {
                this.SetSize(new Engine.Size(Bounds.W,
                                             value));
            }
        }

        public float PosX
        {
            get
            {
                return Left;
            }
            set
            {
                Left = value;
            }
        }

        public float PosY
        {
            get
            {
                return Top;
            }
            set
            {
                Top = value;
            }
        }

        /// <summary>
        /// Setting Right keeps the width and moves Left: Right 500 with width 200 gives Left 300.
        /// </summary>
        public float Right
        {
            get
            {
                return Left + SizeWidth;
            }
            set
            {
                Left = value - SizeWidth;
            }
        }

        public float Bottom
        {
            get
            {
                return Top + SizeHeight;
            }
            set
            {
                Top = value - SizeHeight;
            }
        }

        /// <summary>
        /// Setting CenterX keeps the width: CenterX 400 with width 200 gives Left 300.
        /// </summary>
        public float CenterX
        {
            get
            {
                return Left + (SizeWidth / 2);
            }
            set
            {
                Left = value - (SizeWidth / 2);
            }
        }

        public float CenterY
        {
            get
            {
                return Top + (SizeHeight / 2);
            }
            set
            {
                Top = value - (SizeHeight / 2);
            }
        }

        /// <summary>
        /// Values of ScreenBounds, the scaled rectangle.
        /// </summary>
        internal void GetScreenBoundsValues(out float x,
                                            out float y,
                                            out float width,
                                            out float height)
        {
            x = ScreenBounds.X;
            y = ScreenBounds.Y;

            width = ScreenBounds.W;
            height = ScreenBounds.H;
        }

        internal void CopyScreenBounds(out Dimension bounds)
        {
            bounds = new Dimension(ScreenBounds);
        }

        internal Dimension GetScreenBounds()
        {
            return new Dimension(ScreenBounds);
        }

        /// <summary>
        /// Size of this window's layout slot from Host.SlotSizes.
        /// </summary>
        internal void GetScreenSize(out float width,
                                    out float height,
                                    bool unused = true)
        {
            width = Host.SlotSizes[(int)layout].X;
            height = Host.SlotSizes[(int)layout].Y;
        }

        internal Microsoft.Xna.Framework.Vector2 GetContentOffset()
        {
            return ContentOffset;
        }

        public bool IsTitleBarEnabled()
        {
            return Options.HasTitleBar;
        }

        /// <summary>
        /// The slot's title bar height, multiplied by pointScaleY when scaling is on: 20 at a
        /// factor of 1.5 gives 30.
        /// </summary>
        public float GetTitleBarHeight()
        {
            if (UsesScaling == false || Host.Desktop.pointScaleY == 1)
            {
                return GetWindowLayout().TitleBarHeight;
            }

            return GetWindowLayout().TitleBarHeight * Host.Desktop.pointScaleY;
        }

        /// <summary>
        /// 0 without a title bar.
        /// </summary>
        public float GetTitleBarOffset()
        {
            if (Options.HasTitleBar == false)
            {
                return 0;
            }

            return GetTitleBarHeight();
        }

        /// <summary>
        /// Keeps layout Bounds inside the viewport. Left and top are fixed first and right and
        /// bottom after, so a window wider than the viewport ends with its right edge on the
        /// viewport edge: width 900 in 800 gives X -100. Returns true only when it moved, applying
        /// the change through SetBounds, whose title-bar rule can still raise Y.
        /// </summary>
        public bool ClampToScreen()
        {
            bool moved = false;

            Dimension bounds;
            this.CopyBounds(out bounds);

            if (bounds.X < 0)
            {
                bounds.X = 0;
                moved = true;
            }

            if (bounds.Y < 0)
            {
                bounds.Y = 0;
                moved = true;
            }

            if (bounds.X + bounds.W > Host.Host.ViewportManager.CurrentSize().W)
            {
                bounds.X = Host.Host.ViewportManager.CurrentSize().W - bounds.W;
                moved = true;
            }

            if (bounds.Y + bounds.H > Host.Host.ViewportManager.CurrentSize().H)
            {
                bounds.Y = Host.Host.ViewportManager.CurrentSize().H - bounds.H;
                moved = true;
            }

            if (moved == false)
            {
                return false;
            }

            this.SetBounds(bounds);

            return true;
        }

        /// <summary>
        /// Re-applies the current bounds, recomputing screen bounds, layout and every control.
        /// </summary>
        public void ResetBounds()
        {
            this.SetBounds(GetBounds());
        }

        #endregion

        /// <summary>
        /// Derives TitleBounds, ClientBounds and InnerBounds from ScreenBounds, updates the docked
        /// flags, places the title buttons unless skipButtons is set, and rebuilds the scroll bars.
        /// </summary>
        internal void RecalculateLayout(bool skipButtons = false)
        {
            if (Options.HasTitleBar == false)
            {
                TitleBounds.SetZero();
                ClientBounds.SetZero();

                InnerBounds.Set(0,
                                0,
                                ScreenBounds.W,
                                ScreenBounds.H);

                UpdateScrollBars();

                return;
            }

            MessageWindowManager.WindowLayout windowLayout = GetWindowLayout();
            // A title bar height of zero or less switches the title bar off and repeats once; the
            // repeat takes the branch above, so the recursion ends there.
            if (GetTitleBarHeight() <= 0)
            {
                Log2.Error("Title bar height not set.");
                Options.HasTitleBar = false;
                this.RecalculateLayout(skipButtons);
                return;
            }

            // Compared with the unscaled slot height, not with GetTitleBarHeight.
            isDockedTop = Bounds.Y == GetWindowLayout().TitleBarHeight;

            isDockedBottom = Bounds.Y + Bounds.H == 480;

            // The title bar spans the window width at Y equal to minus its height, directly above
            // the content.
            TitleBounds.Set(0,
                            -GetTitleBarHeight(),
                            ScreenBounds.W,
                            GetTitleBarHeight());
            ClientBounds.CopyFrom(TitleBounds);

            // Each title button takes its width plus its margin. The hide button sits on the right
            // and the extra button on the left when TitleButtonsRight is set, and the reverse
            // otherwise.
            if (Options.HasHideButton == true || Options.HasExtraButton == true)
            {
                float buttonSpace = windowLayout.TitleButtonSize.X + windowLayout.TitleButtonMargin.X;

                switch (Alignment)
                {
                    // Left-aligned text: when the left slot has no button, only the right side is
                    // reserved, otherwise both. With a space of 30 and width 300 that gives X 0
                    // and W 270, or X 30 and W 240.
                    case TextRenderer.HorizontalAlignment.Left:
                        if (Options.HasExtraButton == false && windowLayout.TitleButtonsRight == true || Options.HasHideButton == false && windowLayout.TitleButtonsRight == false)
                        {
                            ClientBounds.W = ClientBounds.W - buttonSpace;
                        }
                        else
                        {
                            ClientBounds.W = ClientBounds.W - (buttonSpace * 2);
                            ClientBounds.X = ClientBounds.X + buttonSpace;
                        }

                        break;

                    // Right-aligned text: when the right slot is empty, only the left side is
                    // reserved, X 30 and W 270 in the same example; otherwise both sides.
                    case TextRenderer.HorizontalAlignment.Right:
                        if (Options.HasExtraButton == false && windowLayout.TitleButtonsRight == false || Options.HasHideButton == false && windowLayout.TitleButtonsRight == true)
                        {
                            ClientBounds.W = ClientBounds.W - buttonSpace;
                            ClientBounds.X = ClientBounds.X + buttonSpace;
                        }
                        else
                        {
                            ClientBounds.W = ClientBounds.W - (buttonSpace * 2);
                            ClientBounds.X = ClientBounds.X + buttonSpace;
                        }

                        break;

                    // Centred text always reserves both sides so it stays centred.
                    default:
                        ClientBounds.W = ClientBounds.W - (buttonSpace * 2);
                        ClientBounds.X = ClientBounds.X + buttonSpace;
                        break;
                }
            }

            InnerBounds.Set(0,
                            0,
                            ScreenBounds.W,
                            ScreenBounds.H);

            // skipButtons lets a caller avoid rebuilding the title buttons.
            if (skipButtons == false)
            {
                this.LayoutButtons(false,
                                   false,
                                   true);
            }

            UpdateScrollBars();
        }

        /// <summary>
        /// Places, and creates when missing, the hide and extra title buttons on the first page, in
        /// coordinates relative to the window where negative Y is the title bar. recreateHide and
        /// recreateExtra discard existing buttons so new ones are built.
        /// </summary>
        internal void LayoutButtons(bool recreateHide,
                                    bool recreateExtra,
                                    bool refresh)
        {
            // Without either option, or without pages, both buttons are dropped.
            if ((Options.HasHideButton == false && Options.HasExtraButton == false) || Groups.Count <= 0)
            {
                hideButton = null;
                extraButton = null;
                return;
            }

            if (Options.HasHideButton == false)
            {
                hideButton = null;
            }

            if (Options.HasExtraButton == false)
            {
                extraButton = null;
            }

            MessageWindowManager.WindowLayout windowLayout = GetWindowLayout();

            float hideX, buttonY;
            float buttonWidth = windowLayout.TitleButtonSize.X;
            float buttonHeight, extraX;
            // With TitleButtonsRight the hide button goes at the right edge less the margin and
            // the extra button at the left margin; otherwise they swap sides.
            if (windowLayout.TitleButtonsRight == true)
            {
                hideX = Bounds.W - windowLayout.TitleButtonMargin.X - buttonWidth;
                extraX = windowLayout.TitleButtonMargin.X;
            }
            else
            {
                hideX = windowLayout.TitleButtonMargin.X;
                extraX = Bounds.W - windowLayout.TitleButtonMargin.X - buttonWidth;
            }

            buttonHeight = windowLayout.TitleButtonSize.Y;
            // The height is capped to leave at least 2 on each side inside the title bar.
            if (buttonHeight >= GetTitleBarHeight() - 4)
            {
                buttonHeight = GetTitleBarHeight() - 4;
            }

            // Centres the button vertically in the title bar above the content, plus the margin:
            // title 30, button 20 and margin 0 give -15 - 10 = -25, so it spans -25 to -5.
            buttonY = (-GetTitleBarHeight() / 2) + (-buttonHeight / 2) + windowLayout.TitleButtonMargin.Y;

            if (recreateHide == true && hideButton != null)
            {
                hideButton = null;
            }

            if (recreateExtra == true && extraButton != null)
            {
                extraButton = null;
            }

            if (Options.HasHideButton == true)
            {
                if (hideButton == null)
                {
                    // With no texture name yet, the default is chosen first so the new control is
                    // built with a name.
                    if (string.IsNullOrEmpty(Options.HideTexture) == true)
                    {
                        UseDefaultHideTexture();
                    }

                    hideButton = new Control(Host, "STD_HIDE", Groups[0], Control.ControlKind.Button, Options.HideTexture, null, hideX, buttonY, buttonWidth, buttonHeight);
                    // Runs after creation so the index is looked up and the texture applied to the
                    // new button.
                    this.SetHideTexture(Options.HideTexture);
                }
            }

            if (Options.HasExtraButton == true)
            {
                if (extraButton == null)
                {
                    if (string.IsNullOrEmpty(Options.ExtraTexture) == true)
                    {
                        UseDefaultExtraTexture();
                    }

                    extraButton = new Control(Host, "STD_EXTRA", Groups[0], Control.ControlKind.Button, Options.ExtraTexture, null, extraX, buttonY, buttonWidth, buttonHeight);
                    this.SetExtraTexture(Options.ExtraTexture);
                }
            }

            if (hideButton != null)
            {
                // The same minus ContentOffset.Y that UpdateScroll applies whenever the vertical
                // scroll position changes.
                hideButton.SetBounds(hideX, buttonY - ContentOffset.Y, buttonWidth, buttonHeight);

                hideButton.SetFont(Options.Font);
                hideButton.SetBackground(Tint);

                // Scaled to 0.9 of the window scale on phones and tablets and 0.8 elsewhere.
                float hideScale;

                if (PlatformDetector.IsPhoneOrTablet())
                {
                    hideScale = 0.9f;
                }
                else
                {
                    hideScale = 0.8f;
                }

                hideButton.SetScale(Scale.X * hideScale, Scale.Y * hideScale);

                // A token whose SetTextKey fails falls back to the literal text, or to no text.
                if (StringExtensions.IsNotNullOrEmpty(Options.HideButtonToken) == true)
                {
                    if (hideButton.SetTextKey(Options.HideButtonToken) == false)
                    {
                        if (StringExtensions.IsNotNullOrEmpty(Options.HideButtonText) == true)
                        {
                            hideButton.SetText(Options.HideButtonText);
                        }
                        else
                        {
                            hideButton.ClearText();
                        }
                    }
                }
                else
                {
                    if (StringExtensions.IsNotNullOrEmpty(Options.HideButtonText) == true)
                    {
                        hideButton.SetText(Options.HideButtonText);
                    }
                    else
                    {
                        hideButton.ClearText();
                    }
                }
            }

            if (extraButton == null)
            {
                return;
            }

            float extraScale;

            if (PlatformDetector.IsPhoneOrTablet())
            {
                extraScale = 0.9f;
            }
            else
            {
                extraScale = 0.8f;
            }

            // Levels 1 and 2 multiply both the text scale and the size by 0.8 or 0.6.
            float sizeFactor = 1;
            if (extraButtonScaleLevel == 1)
            {
                extraScale *= 0.8f;
                sizeFactor *= 0.8f;
            }
            else if (extraButtonScaleLevel == 2)
            {
                extraScale *= 0.6f;
                sizeFactor *= 0.6f;
            }

            if (sizeFactor == 1)
            {
                extraButton.SetBounds(extraX, buttonY - ContentOffset.Y, buttonWidth, buttonHeight);
            }
            else
            {
                // A smaller button keeps its vertical centre and sits against the right end of its
                // normal slot, one margin further in: width 30 and height 20 at level 1 give 24 by
                // 16.
                float right = extraX + buttonWidth;
                float middleY = buttonY - ContentOffset.Y + (buttonHeight / 2);
                float scaledWidth = buttonWidth * sizeFactor;
                float scaledHeight = buttonHeight * sizeFactor;

                extraButton.SetBounds(right - scaledWidth - windowLayout.TitleButtonMargin.X, middleY - (scaledHeight / 2), scaledWidth, scaledHeight);
            }

            extraButton.SetFont(Options.Font);
            extraButton.SetBackground(Tint);

            extraButton.SetScale(Scale.X * extraScale, Scale.Y * extraScale);

            RefreshExtraButtonText();
        }

        /// <summary>
        /// Token first, else literal text, else no text; the result of SetTextKey is not checked
        /// here.
        /// </summary>
        private void RefreshExtraButtonText()
        {
            if (extraButton == null)
            {
                Log2.ReportDoesNotExist(null);
                return;
            }

            if (StringExtensions.IsNotNullOrEmpty(Options.ExtraButtonToken) == true)
            {
                extraButton.SetTextKey(Options.ExtraButtonToken);
                return;
            }

            if (StringExtensions.IsNotNullOrEmpty(Options.ExtraButtonText) == true)
            {
                extraButton.SetText(Options.ExtraButtonText);
                return;
            }

            extraButton.ClearText();
        }

        internal void SetPrimaryAction(Control.ControllerAction action)
        {
            primaryAction = action;
        }

        internal void SetSecondaryAction(Control.ControllerAction action)
        {
            secondaryAction = action;
        }

        /// <summary>
        /// Any change rebuilds both title buttons.
        /// </summary>
        internal void SetHideButton(bool enabled = true)
        {
            if (enabled == false)
            {
                this.DisableHideButton();
                return;
            }

            Options.HasHideButton = true;
            this.LayoutButtons(true, true, true);
        }

        internal void DisableHideButton()
        {
            Options.HasHideButton = false;
            this.LayoutButtons(true, true, true);
        }

        internal void SetExtraButton(bool enabled = true)
        {
            if (enabled == false)
            {
                DisableExtraButton();
                return;
            }

            Options.HasExtraButton = true;
            this.LayoutButtons(true, true, true);
        }

        internal void DisableExtraButton()
        {
            Options.HasExtraButton = false;
            this.LayoutButtons(true, true, true);
        }

        /// <summary>
        /// Stores AutoRefresh and refreshes every page.
        /// </summary>
        internal void SetLayoutReady(bool autoRefresh)
        {
            AutoRefresh = autoRefresh;

            foreach (Page page in Groups)
            {
                page.RefreshAll();
            }
        }

        /// <summary>
        /// Sets a literal title and clears the key and token, so Draw shows this text.
        /// </summary>
        internal void SetIconName(string text)
        {
            Options.Title = text;
            Options.TitleKey = null;

            titleTokenIndex = -1;
            TitleText = new LocalizedText(text);
        }

        /// <summary>
        /// An empty token clears the key; otherwise the key is stored and its index taken from
        /// LanguageManager. TitleText is kept, and Draw shows it while the index is below 0.
        /// </summary>
        internal void SetTitle(string token)
        {
            if (string.IsNullOrEmpty(token))
            {
                Options.TitleKey = null;
                titleTokenIndex = -1;
            }
            else
            {
                Options.TitleKey = token;

                if (!string.IsNullOrEmpty(token))
                {
                    titleTokenIndex = LanguageManager.GetTokenIndex(Options.TitleKey);
                }
                else
                {
                    titleTokenIndex = -1;
                }
            }
        }

        /// <summary>
        /// Re-resolves the title token index, updates the title buttons' layout and has every page
        /// update its controls.
        /// </summary>
        internal void RefreshButtons()
        {
            if (StringExtensions.IsNotNullOrEmpty(Options.TitleKey) == true)
            {
                SetTitle(Options.TitleKey);
            }

            if (hideButton != null)
            {
                hideButton.UpdateLayout();
            }

            if (extraButton != null)
            {
                extraButton.UpdateLayout();
            }

            foreach (Page page in Groups)
            {
                page.UpdateAll();
            }
        }

        /// <summary>
        /// On phones and tablets, in an orientation other than the enum's default value and
        /// LandscapeLeft, multiplies each control's horizontal scale by viewport height over width
        /// and its vertical scale by width over height: 600 by 1000 gives 0.6 and about 1.67. Each
        /// call applies the factors again on top of the current scale.
        /// </summary>
        internal void ApplyAspectRatio()
        {
            if (PlatformDetector.IsPhoneOrTablet() == false)
            {
                return;
            }

            if (Host.Host.GetBaseOrientation() == default(AppGame.ScreenOrientation) || Host.Host.GetBaseOrientation() == AppGame.ScreenOrientation.LandscapeLeft)
            {
                return;
            }

            foreach (Page page in Groups)
            {
                foreach (Control button in page.Buttons)
                {
                    float scaleX, scaleY;

                    button.GetScale(out scaleX,
                                    out scaleY);

                    scaleX = (scaleX * Host.Host.ViewportManager.CurrentSize().H) / Host.Host.ViewportManager.CurrentSize().W;
                    scaleY = (scaleY * Host.Host.ViewportManager.CurrentSize().W) / Host.Host.ViewportManager.CurrentSize().H;

                    button.SetScale(scaleX,
                                    scaleY);
                }
            }
        }

        /// <summary>
        /// Fills a 640 by 480 layout area starting at the title bar height.
        /// </summary>
        public void MaximiseWindow()
        {
            this.SetBounds(new
                               Dimension(0,
                                         GetTitleBarHeight(),
                                         640,
                                         480 - GetTitleBarHeight()));
        }

        /// <summary>
        /// Keeps X and the width and stretches the window from the title bar height down to 480.
        /// </summary>
        public void MaximiseWidth()
        {
            this.SetBounds(new
                               Dimension(GetBounds().X,
                                         GetTitleBarHeight(),
                                         GetBounds().W,
                                         480 - GetTitleBarHeight()));
        }

        /// <summary>
        /// The next UpdateAnimation starts again from the first control.
        /// </summary>
        internal void ResetAnimation()
        {
            animatedButton = null;
            animationProgress = 0;
        }

        /// <summary>
        /// Fades controls in one after another; returns true once the sequence ends or animation is
        /// off. Progress grows by half the host's fixed step per call, so each control takes two
        /// seconds of steps when called once per step: 120 calls at 1/60 s. A finished control is
        /// set back to opacity 0 before the next starts.
        /// </summary>
        internal bool UpdateAnimation()
        {
            if (isAnimating == false)
            {
                return true;
            }

            // With no current control, the next one is chosen on this call.
            if (animatedButton == null)
            {
                animationProgress = 1;
            }

            animationProgress = animationProgress + (0.5f * Host.Host.FixedStepSeconds);

            if (animationProgress >= 1)
            {
                if (animatedButton != null)
                {
                    animatedButton.SetOpacity(0);
                }

                if (animatedButton == null)
                {
                    animatedButton = GetFirstGroup().FirstButton();
                }
                else
                {
                    animatedButton = animatedButton.GetNextItemLink();
                }

                // Skips controls that are not animated, shown, enabled or focusable, following
                // GetNextItemLink.
                while (animatedButton != null &&
                       (animatedButton.IsAnimated == false || animatedButton.IsShown() == false || animatedButton.IsEnabled() == false || animatedButton.CanFocus() == false))
                {
                    animatedButton = animatedButton.GetNextItemLink();
                }

                // At the end animatedButton is null, so a later call begins again from the first
                // control until StopAnimation.
                if (animatedButton == null)
                {
                    return true;
                }

                animationProgress = 0;
            }

            if (animatedButton != null)
            {
                animatedButton.SetOpacity(animationProgress);
            }

            return false;
        }

        /// <summary>
        /// Lets the title buttons process input, then on phones and tablets copies swipe offsets
        /// into the scroll positions, and finally runs TryClickAll on every page. True when a
        /// scroll position changed, a swipe is still moving, or a page reported a click.
        /// </summary>
        internal bool HandleScrollInput()
        {
            if (isShown == false)
            {
                return false;
            }

            hideButton?.ProcessInput();
            extraButton?.ProcessInput();

            if (swipeAnimator != null && swipeAnimator.IsEnabled() == true && PlatformDetector.IsPhoneOrTablet() == true)
            {
                for (int axis = 0; axis < 2; ++axis)
                {
                    if (swipeAnimator.IsAxisEnabled(axis) == false)
                    {
                        continue;
                    }

                    float offset;

                    if (axis == 0)
                    {
                        offset = swipeAnimator.GetOffsetX();
                    }
                    else
                    {
                        offset = swipeAnimator.GetOffsetY();
                    }

                    // Only the first axis whose offset changed is applied per call.
                    if (offset == ScrollStates[axis].Position)
                    {
                        continue;
                    }

                    ScrollStates[axis].Position = offset;

                    // syncAnimator is false because the value has just come from the animator.
                    this.UpdateScroll(axis,
                                      false);

                    swipeAnimator.Update();

                    return true;
                }

                if (swipeAnimator.Update() == true)
                {
                    return true;
                }
            }

            // Every page is processed; the flag only records whether any reported true.
            bool anyClicked = false;
            foreach (Page page in Groups)
            {
                if (page.TryClickAll() == true && anyClicked == false)
                {
                    anyClicked = true;
                }
            }

            return anyClicked;
        }

        internal void UpdateButtons()
        {
            if (isShown == false)
            {
                return;
            }

            foreach (Page page in Groups)
            {
                page.ProcessClicks();
            }
        }

        #region Draw

        /// <summary>
        /// Paints the title bar, title text and title buttons, then the background and scroll bars,
        /// and has each page prepare its controls. Returns true in every case, including the early
        /// exits.
        /// </summary>
        internal bool Draw()
        {
            if (isCreated == false)
            {
                return true;
            }

            if (Container == null)
            {
                return true;
            }

            if (Host == null || Host.Textures == null)
            {
                return true;
            }

            if (isShown == false)
            {
                return true;
            }

            MessageWindowManager.WindowLayout windowLayout = GetWindowLayout();

            TextureButtonManager.ButtonState2 state;
            // A focused window draws with the Hover texture state.
            if (IsFocused == false)
            {
                state = TextureButtonManager.ButtonState2.Normal;
            }
            else
            {
                state = TextureButtonManager.ButtonState2.Hover;
            }

            ColourRGBA? colour;
            colour = null;

            if (HasTint == true)
            {
                colour = OverrideColour;
            }

            if (Options.HasTitleBar == true)
            {
                Host.Textures.DrawButtonAt(TitleFontIndex, state, ScreenBounds.X + TitleBounds.X, ScreenBounds.Y + TitleBounds.Y, TitleBounds.W, TitleBounds.H, colour);

                // Title text needs literal text or a resolved token, and a font other than none.
                if (LocalizedTextExtensions.IsNotBlank(TitleText) == true || titleTokenIndex >= 0)
                {
                    if (FontId != -2)
                    {
                        PrepareTitleFont();
                        Host.DrawTitleText(FontId, Alignment, windowLayout.TitleVerticalAlignment, ScreenBounds.X + ClientBounds.X, ScreenBounds.Y + ClientBounds.Y, ClientBounds.W, ClientBounds.H, null, titleTokenIndex >= 0 ? LanguageManager.GetTokenText(titleTokenIndex) : TitleText, IsFocused, true, true);
                    }
                }

                if (hideButton != null && hideButton.IsShown() == true)
                {
                    // Pressed is forced only for this draw and cleared right after, so the
                    // button's own state returns.
                    if (hidePressed == true)
                    {
                        hideButton.SetForcedState(TextureButtonManager.ButtonState2.Pressed);
                    }

                    hideButton.DrawFrame();
                    if (hidePressed == true)
                    {
                        hideButton.SetForcedState(null);
                    }
                }

                if (extraButton != null && extraButton.IsShown() == true)
                {
                    if (extraPressed == true)
                    {
                        extraButton.SetForcedState(TextureButtonManager.ButtonState2.Pressed);
                    }

                    extraButton.DrawFrame();
                    if (extraPressed == true)
                    {
                        extraButton.SetForcedState(null);
                    }
                }
            }

            if (BackgroundTextureIndex >= 0)
            {
                // The background leaves room for a scroll bar; with both ranges positive, only the
                // vertical bar's width is taken off.
                if (ScrollRanges[1] > 0)
                {
                    Host.Textures.DrawButtonAt(BackgroundTextureIndex, state, ScreenBounds.X, ScreenBounds.Y, ScreenBounds.W - windowLayout.ScrollBarWidth, ScreenBounds.H, colour);
                }
                else if (ScrollRanges[0] > 0)
                {
                    Host.Textures.DrawButtonAt(BackgroundTextureIndex, state, ScreenBounds.X, ScreenBounds.Y, ScreenBounds.W, ScreenBounds.H - windowLayout.ScrollBarHeight, colour);
                }
                else
                {
                    Host.Textures.DrawButton(BackgroundTextureIndex, state, ScreenBounds, colour);
                }
            }

            // Track and thumb for each scrolling axis use standard button textures in the Normal
            // state.
            if (HasScrollbars == true)
            {
                if (ScrollRanges[0] > 0)
                {
                    Host.Textures.DrawButton(Host.Textures.GetStandardButtonIndex(TextureButtonManager.StandardButton.StandardButton10), TextureButtonManager.ButtonState2.Normal, ScrollStates[0].TrackBounds, colour);
                    Host.Textures.DrawButton(Host.Textures.GetStandardButtonIndex(TextureButtonManager.StandardButton.StandardButton9), TextureButtonManager.ButtonState2.Normal, ScrollStates[0].ThumbBounds, colour);
                }

                if (ScrollRanges[1] > 0)
                {
                    Host.Textures.DrawButton(Host.Textures.GetStandardButtonIndex(TextureButtonManager.StandardButton.StandardButton12), TextureButtonManager.ButtonState2.Normal, ScrollStates[1].TrackBounds, colour);
                    Host.Textures.DrawButton(Host.Textures.GetStandardButtonIndex(TextureButtonManager.StandardButton.StandardButton11), TextureButtonManager.ButtonState2.Normal, ScrollStates[1].ThumbBounds, colour);
                }
            }

            foreach (Page page in Groups)
            {
                page.PrepareAll();
            }

            return true;
        }

        /// <summary>
        /// Sets the title font's scale and tint before the title is drawn. No font does nothing,
        /// and -1 picks the standard font. With the override on, Tint is multiplied by
        /// OverrideColour per channel: 0.5 by 0.8 gives 0.4.
        /// </summary>
        private void PrepareTitleFont()
        {
            if (FontId < -1)
            {
                return;
            }

            TextRenderer font;

            if (FontId == -1)
            {
                font = Host.Fonts.GetStandardGraphics(true);
            }
            else
            {
                font = Host.Fonts.GetFontGraphics(FontId);
            }

            if (font == null)
            {
                return;
            }

            MessageWindowManager.WindowLayout windowLayout = GetWindowLayout();

            this.ApplyFontScale(font, windowLayout.TitleFontScale, Scale);

            if (HasTint == true)
            {
                font.SetTint(Tint.R * OverrideColour.R,
                             Tint.G * OverrideColour.G,
                             Tint.B * OverrideColour.B,
                             Tint.A * OverrideColour.A);
            }
            else
            {
                font.SetTint(Tint);
            }

            // The title buttons are laid out again on every call.
            this.LayoutButtons(false, false, true);
        }

        /// <summary>
        /// With scaling the factors go through ScaleRelative, without it through SetScale.
        /// </summary>
        public void ApplyFontScale(TextRenderer font, float scaleX, float scaleY)
        {
            if (font == null)
            {
                return;
            }

            if (UsesScaling == true)
            {
                font.ScaleRelative(scaleX, scaleY);
            }
            else
            {
                font.SetScale(scaleX, scaleY);
            }
        }

        public void ApplyFontScale(TextRenderer font, in Microsoft.Xna.Framework.Vector2 v)
        {
            if (font == null)
            {
                return;
            }

            if (UsesScaling == true)
            {
                font.ScaleRelative(v);
            }
            else
            {
                font.SetScale(v);
            }
        }

        /// <summary>
        /// scaleMult applies only when both its components are positive; (2, 0) is ignored and the
        /// plain factors are used.
        /// </summary>
        public void ApplyFontScale(TextRenderer font,
                                   in Microsoft.Xna.Framework.Vector2 scaleMult,
                                   float scaleX,
                                   float scaleY)
        {
            if (font == null)
            {
                return;
            }

            if (scaleMult.X > 0 && scaleMult.Y > 0)
            {
                this.ApplyFontScale(font,
                                    scaleX * scaleMult.X,
                                    scaleY * scaleMult.Y);
            }
            else
            {
                this.ApplyFontScale(font,
                                    scaleX,
                                    scaleY);
            }
        }

        public void ApplyFontScale(TextRenderer font,
                                   in Microsoft.Xna.Framework.Vector2 scaleMult,
                                   in Microsoft.Xna.Framework.Vector2 v)
        {
            if (font == null)
            {
                return;
            }

            if (scaleMult.X > 0 && scaleMult.Y > 0)
            {
                this.ApplyFontScale(font,
                                    v.X * scaleMult.X,
                                    v.Y * scaleMult.Y);
            }
            else
            {
                this.ApplyFontScale(font,
                                    v);
            }
        }

        #endregion

        #region Groups

        public int GetGroupCount()
        {
            return Groups.Count;
        }

        /// <summary>
        /// Logs and returns null for an index out of range.
        /// </summary>
        private Page GetGroup(int index)
        {
            if (index < 0 || index >= Groups.Count)
            {
                Log2.Error("Group " + index.ToString() + " not found.");
                return null;
            }

            return Groups[index];
        }

        /// <summary>
        /// New pages go to the end, so HandleInput, HandleMessage and the other scans from the last
        /// page try them first.
        /// </summary>
        internal Page AddGroup()
        {
            Page page = new Page(Host,
                                 this);

            Groups.Add(page);

            return page;
        }

        /// <summary>
        /// Logs and returns null when there are no pages.
        /// </summary>
        public Page GetFirstGroup()
        {
            if (Groups.Count < 1)
            {
                Log2.Error("No groups.");
                return null;
            }

            return Groups[0];
        }

        /// <summary>
        /// Has every page clear its controls, then empties Groups; afterwards LayoutButtons drops
        /// the title buttons and GetFirstGroup returns null.
        /// </summary>
        internal void ClearGroups()
        {
            foreach (Page page in Groups)
            {
                page.ClearButtons();
            }

            Groups.Clear();
        }

        /// <summary>
        /// Previous window with the same layout in the container's list; null at the start or when
        /// this window is not found.
        /// </summary>
        public Window GetPreviousWindow()
        {
            int index = GetIndex();

            if (index < 0)
            {
                return null;
            }

            if (index == 0)
            {
                return null;
            }

            return Container.windowsByLayout[(int)layout][index - 1];
        }

        /// <summary>
        /// Next window with the same layout; null at the end or when this window is not found.
        /// </summary>
        public Window GetNextWindow()
        {
            int index = GetIndex();

            if (index < 0)
            {
                return null;
            }

            if (index >= Container.windowsByLayout[(int)layout].Count - 1)
            {
                return null;
            }

            return Container.windowsByLayout[(int)layout][index + 1];
        }

        /// <summary>
        /// Position in the container's list by reference; -1 with an error without a container or
        /// when missing.
        /// </summary>
        public int GetIndex()
        {
            if (Container == null)
            {
                Log2.Error("No parent.");
                return -1;
            }

            for (int index = 0; index < Container.windowsByLayout[(int)layout].Count; ++index)
            {
                if ((object)Container.windowsByLayout[(int)layout][index] == (object)this)
                {
                    return index;
                }
            }

            Log2.Error("Could not find ourself in collection.");
            return -1;
        }

        #endregion

        /// <summary>
        /// Runs HandleInput at once so hover state is current after focusing.
        /// </summary>
        internal void Focus()
        {
            IsFocused = true;

            ProcessInput();
        }

        internal void Blur()
        {
            IsFocused = false;
        }

        internal void ProcessInput()
        {
            this.HandleInput();
        }

        #region Focus

        /// <summary>
        /// Also pins this window in its container.
        /// </summary>
        internal void SetFocusedButton(Control button)
        {
            FocusedButton = button;

            if (Container != null)
            {
                Container.SetPinnedWindow(this);
            }
        }

        internal Control GetFocusedButton()
        {
            return FocusedButton;
        }

        internal void SetPressedButton(Control button)
        {
            PressedButton = button;
        }

        internal Control GetPressedButton()
        {
            return PressedButton;
        }

        internal void SetActiveButton(Control button)
        {
            ActiveButton = button;
        }

        internal Control GetActiveButton()
        {
            return ActiveButton;
        }

        #endregion

        /// <summary>
        /// Finds a control by label: hide button, extra button and FocusedButton first, then every
        /// page in order, the first match winning. An empty id or no match returns null, with an
        /// error when reportMissing is true.
        /// </summary>
        internal Control FindButton(string id, bool reportMissing)
        {
            if (StringExtensions.IsNullOrEmpty(id))
            {
                if (reportMissing == true)
                {
                    Log2.Error("No Button ID");
                }

                return null;
            }

            if (hideButton != null && id.Equals(hideButton.Label))
            {
                return hideButton;
            }

            if (extraButton != null && id.Equals(extraButton.Label))
            {
                return extraButton;
            }

            if (FocusedButton != null && id.Equals(FocusedButton.Label))
            {
                return FocusedButton;
            }

            foreach (Page page in Groups)
            {
                foreach (Control button in page.Buttons)
                {
                    if (StringExtensions.EqualsNullSafe(button.Label, id))
                    {
                        return button;
                    }
                }
            }

            if (reportMissing == true)
            {
                string containerName;

                if (Container != null)
                {
                    containerName = Container.name;
                }
                else
                {
                    containerName = "none";
                }

                Log2.Error("Button " + id + " not found in window <" + Name + "> of collection <" + containerName + ">");
            }

            return null;
        }

        /// <summary>
        /// Always reports a missing control.
        /// </summary>
        internal Control GetButton(string id)
        {
            return this.FindButton(id, true);
        }

        /// <summary>
        /// Attaches a click handler with two integer arguments; null when the control is missing.
        /// </summary>
        private Control ConfigureButton(string id, Control.ControlHandler handler, int first, int second)
        {
            Control button = GetButton(id);

            if (button == null)
            {
                return null;
            }

            button.SetClickHandler(handler, first, second, false);

            return button;
        }

        /// <summary>
        /// Reports when there are no pages.
        /// </summary>
        internal void SetFirstGroupText(string text)
        {
            if (Groups.Count == 0)
            {
                Log2.ReportNotSetup(null);
                return;
            }

            Groups[0].NotifyAll(text);
        }

        /// <summary>
        /// Asks the host whether the mouse is over the window with its title bar: ScreenBounds is
        /// grown upward by the title bar height for the test and restored afterwards. Y 100, H 200
        /// and title 30 test 70 to 300.
        /// </summary>
        internal bool IsOnScreen()
        {
            if (Host == null)
            {
                return false;
            }

            if (Options.HasTitleBar == false)
            {
                return Host.IsMouseOver(ScreenBounds,
                                        null);
            }

            GetWindowLayout();

            ScreenBounds.Y -= GetTitleBarHeight();
            ScreenBounds.H += GetTitleBarHeight();

            bool isOver = Host.IsMouseOver(ScreenBounds,
                                           null);

            ScreenBounds.Y += GetTitleBarHeight();
            ScreenBounds.H -= GetTitleBarHeight();

            return isOver;
        }

        /// <summary>
        /// True only when the hovered control is dragging.
        /// </summary>
        internal bool HasEnabledButton()
        {
            Control hovered = GetHoveredButton(false);

            if (hovered == null)
            {
                return false;
            }

            return hovered.IsDragging();
        }

        /// <summary>
        /// Per-frame pointer tracking. Moves a dragged window, hands focus movement to a dragging
        /// control, updates hover on the title buttons and on the topmost control under the mouse,
        /// and lets the hovered control try to move focus. True while a window drag is under way or
        /// when focus movement was handed on.
        /// </summary>
        internal bool HandleInput()
        {
            if (Host == null)
            {
                Log2.ReportNotSetup(null);
                return false;
            }

            if (isShown == false)
            {
                return false;
            }

            float screenWidth, screenHeight;
            this.GetScreenSize(out screenWidth,
                               out screenHeight,
                               false);

            GetWindowLayout();

            if (IsDragging == true)
            {
                float deltaX = Host.MouseLocal.X - dragMouseX;
                float deltaY = Host.MouseLocal.Y - dragMouseY;

                // Right and bottom are clamped to the slot's screen size first, then left and top
                // to 0, then Y to below the title bar. Start X 100, mouse moved 50 and width 200
                // on a 320 screen: 150 + 200 exceeds 320, so X becomes 320 - 200 = 120.
                float newX = dragStartX + deltaX;
                float newY = dragStartY + deltaY;

                if (newX + ScreenBounds.W > screenWidth)
                {
                    deltaX = screenWidth - dragStartX - ScreenBounds.W;
                    newX = dragStartX + deltaX;
                }

                if (newY + ScreenBounds.H > screenHeight)
                {
                    deltaY = screenHeight - dragStartY - ScreenBounds.H;
                    newY = dragStartY + deltaY;
                }

                if (newX < 0)
                {
                    deltaX = -dragStartX;
                    newX = 0;
                }

                if (newY < 0)
                {
                    deltaY = -dragStartY;
                    newY = 0;
                }

                if (Options.HasTitleBar == true && newY < GetTitleBarHeight())
                {
                    deltaY = GetTitleBarHeight() - dragStartY;
                    newY = GetTitleBarHeight();
                }

                // A window larger than the screen fails this test and is not moved.
                if (newX >= 0 && newX + ScreenBounds.W <= screenWidth && newY >= 0 && newY + ScreenBounds.H <= screenHeight)
                {
                    // Bounds follows by the same move in layout units (SetPosition's scaling
                    // undone), so a later SetBounds or SetPosition keeps the dragged place.
                    Bounds.X += (newX - ScreenBounds.X) / (UsesScaling == true ? Host.Desktop.pointScaleX : 1);
                    Bounds.Y += (newY - ScreenBounds.Y) / (UsesScaling == true ? Host.Desktop.pointScaleY : 1);
                    ScreenBounds.X = newX;
                    ScreenBounds.Y = newY;

                    foreach (Page page in Groups)
                    {
                        page.RefreshAll();
                    }

                    this.RecalculateLayout(false);
                }

                // Consumed while dragging even when the position did not change.
                return true;
            }

            // A dragging control keeps control of focus movement.
            if (GetHoveredButton(false) != null && GetHoveredButton(false).IsDragging() == true)
            {
                GetHoveredButton(false).TryMoveFocus();

                return true;
            }

            // Press and Release are called on the title button as the pointer is over it or leaves
            // it, with a redraw asked for on entering. Leaving also clears the pressed flag, so a
            // press that slides off is not activated on release.
            if (hideButton != null && hideButton.IsShown() == true && hideButton.IsEnabled() == true)
            {
                if (Host.IsMouseOver(hideButton.Bounds2, null))
                {
                    if (hideButton.IsHovered() == false)
                    {
                        Host.SetRedraw(MessageWindowManager.RedrawMode.Invalidate);
                    }

                    hideButton.Press();
                }
                else
                {
                    if (hideButton.IsHovered() == true)
                    {
                        hideButton.Release();
                        hidePressed = false;
                    }
                }
            }

            if (extraButton != null && extraButton.IsShown() == true && extraButton.IsEnabled() == true)
            {
                if (Host.IsMouseOver(extraButton.Bounds2,
                                     null))
                {
                    if (extraButton.IsHovered() == false)
                    {
                        Host.SetRedraw(MessageWindowManager.RedrawMode.Invalidate);
                    }

                    extraButton.Press();
                }
                else
                {
                    if (extraButton.IsHovered() == true)
                    {
                        extraButton.Release();
                        extraPressed = false;
                    }
                }
            }

            bool enteredButton = false;
            bool foundUnderMouse = false;

            if (Groups.Count > 0)
            {
                // From the last page and last control, so the topmost is tested first; once one
                // control is under the mouse, every other counts as not over and is released if
                // hovered.
                for (int pageIndex = Groups.Count - 1; pageIndex >= 0; --pageIndex)
                {
                    Page page = Groups[pageIndex];

                    if (page.IsShown() == false || page.Buttons.Count <= 0)
                    {
                        continue;
                    }

                    for (int buttonIndex = page.Buttons.Count - 1; buttonIndex >= 0; --buttonIndex)
                    {
                        Control button = page.Buttons[buttonIndex];

                        bool isOver = false;

                        if (foundUnderMouse == false && button.IsShown() == true)
                        {
                            isOver = Host.IsMouseOver(button.Bounds2, null);

                            if (isOver == true)
                            {
                                foundUnderMouse = true;
                            }
                        }

                        if (isOver == true && button.IsHovered() == false && button.IsShown() == true)
                        {
                            button.Press();

                            // A redraw is requested on entering an enabled focusable control,
                            // except on phones and tablets.
                            if (PlatformDetector.IsPhoneOrTablet() == false && button.IsEnabled() == true && button.CanFocus() == true &&
                                Host != null)
                            {
                                Host.SetRedraw(MessageWindowManager.RedrawMode.Invalidate);
                            }

                            enteredButton = true;
                        }
                        else if (isOver == false && button.IsHovered() == true)
                        {
                            button.Release();
                        }

                        // HoverNotified is cleared once a control is no longer hovered.
                        if (button.IsHovered() == false && button.HoverNotified == true)
                        {
                            button.HoverNotified = false;
                        }
                    }
                }
            }

            // With no newly entered control, the already hovered control, if any, gets to move
            // focus and the call reports true.
            if (enteredButton == false)
            {
                Control hovered = GetHoveredButton(false);

                if (hovered != null)
                {
                    hovered.TryMoveFocus();
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Handles a mouse button event. In order: the end of a window drag, scroll bars and
        /// swipes, the title buttons, the hovered control on release, a dragging control, the
        /// topmost control under the mouse, then a window drag or the activate handler. True means
        /// consumed.
        /// </summary>
        internal bool HandleMouse(sbyte button,
                                  bool pressed,
                                  byte clicks,
                                  bool isTouch,
                                  sbyte source = 0)
        {
            if (Host == null)
            {
                Log2.ReportNotSetup(null);
                return false;
            }

            if (isShown == false)
            {
                return false;
            }

            // While dragging every event is consumed; only a left release ends the drag.
            if (IsDragging == true)
            {
                if (button == 0 && pressed == false)
                {
                    IsDragging = false;
                }

                return true;
            }

            // HandleScrollEvent ignores events whose source is not 0.
            if (this.HandleScrollEvent(button,
                                       pressed,
                                       clicks,
                                       isTouch,
                                       source) == true)
            {
                return true;
            }

            if (Host == null || isCreated == false || Container == null)
            {
                return false;
            }

            // Index 0 is the hide button and 1 the extra button.
            for (int index = 0; index < 2; ++index)
            {
                Control titleButton;

                if (index == 0)
                {
                    titleButton = hideButton;
                }
                else
                {
                    titleButton = extraButton;
                }

                if (titleButton == null)
                {
                    continue;
                }

                if (titleButton.IsShown() == false)
                {
                    continue;
                }

                // Entering an enabled title button ends text editing in the hovered control.
                if (Host.IsMouseOver(titleButton.Bounds2, null))
                {
                    if (titleButton.IsEnabled() == true && titleButton.IsHovered() == false)
                    {
                        if (GetHoveredButton(false) != null && GetHoveredButton(false).IsEditing() == true)
                        {
                            GetHoveredButton(false).EndEdit(0);
                        }
                    }

                    // Other mouse buttons over a title button are consumed without effect.
                    if (button != 0)
                    {
                        return true;
                    }

                    // A left press only marks the button; activation waits for the release.
                    if (pressed == true)
                    {
                        if (index == 0)
                        {
                            hidePressed = true;
                        }
                        else
                        {
                            extraPressed = true;
                        }

                        return true;
                    }

                    // A release clears both flags and activates only while the button is still
                    // hovered and enabled.
                    hidePressed = false;
                    extraPressed = false;
                    if (titleButton.IsHovered() == true && titleButton.IsEnabled() == true && Host != null)
                    {
                        string groupName = "";
                        if (Container != null)
                        {
                            groupName = Container.name;
                        }

                        string containerName;

                        if (Container == null)
                        {
                            containerName = "";
                        }
                        else
                        {
                            containerName = Container.name;
                        }

                        bool handled = false;

                        // The hide button runs primaryAction and the extra button secondaryAction
                        // through ActivateButton; without an action, an open popup menu gets the
                        // event.
                        if (index == 0 && primaryAction != null)
                        {
                            titleButton.SetControllerCallback(primaryAction);
                            this.ActivateButton(titleButton,
                                                true);
                            handled = true;
                        }
                        else if (index == 1 && secondaryAction != null)
                        {
                            titleButton.SetControllerCallback(secondaryAction);
                            this.ActivateButton(titleButton,
                                                true);
                            handled = true;
                        }
                        else
                        {
                            if (GetPopupMenu(false) != null)
                            {
                                Control.ControlEvent controlEvent = titleButton.CreateEventArgs();

                                if (GetPopupMenu(true).Dispatch(titleButton,
                                                                controlEvent) == true)
                                {
                                    handled = true;
                                }
                            }
                        }

                        // Redraw mode None after a handled press.
                        if (handled && Host != null)
                        {
                            Host.SetRedraw(MessageWindowManager.RedrawMode.None);
                        }

                        // The host is told of the window event when it is open, whether or not
                        // anything handled it.
                        if (Host != null && Host.IsOpen() == true)
                        {
                            Host.RaiseWindowEvent(containerName,
                                                  groupName,
                                                  false);
                        }
                    }

                    return true;
                }
            }

            // A release goes to the hovered control only; its result is returned, and false does
            // not fall through.
            if (pressed == false)
            {
                Control hovered = GetHoveredButton(false);

                if (hovered != null)
                {
                    if (hovered.HandleAction(button,
                                            pressed,
                                            clicks,
                                            isTouch) == true)
                    {
                        return true;
                    }

                    return false;
                }
            }

            // A press while the hovered control is dragging goes to that control.
            if (GetHoveredButton(false) != null && GetHoveredButton(false).IsDragging() == true)
            {
                return (GetHoveredButton(false).HandleAction(button,
                                                            pressed,
                                                            clicks,
                                                            isTouch));
            }

            if (Groups.Count > 0)
            {
                // The topmost shown control under the mouse gets the press; dragging controls
                // passed over on the way end their edit.
                for (int pageIndex = Groups.Count - 1; pageIndex >= 0; --pageIndex)
                {
                    Page page = Groups[pageIndex];

                    if (page.IsShown() == false || page.ButtonCount() <= 0)
                    {
                        continue;
                    }

                    for (int buttonIndex = page.Buttons.Count - 1; buttonIndex >= 0; --buttonIndex)
                    {
                        Control control = page.Buttons[buttonIndex];

                        // Stops with false when the window has no name.
                        if (Host == null || StringExtensions.IsNullOrEmpty(Name) == true)
                        {
                            return false;
                        }

                        if (Host.IsMouseOver(control.Bounds2,
                                             null) == true && control.IsShown() == true)
                        {
                            return control.HandleAction(button,
                                                       pressed,
                                                       clicks,
                                                       isTouch);
                        }

                        if (control.IsDragging() == true)
                        {
                            control.EndEdit(0);
                        }
                    }
                }
            }

            // Only the left button can start a drag or trigger the activate handler.
            if (button != 0)
            {
                return false;
            }

            if (pressed == true)
            {
                // WholeWindow drags from anywhere; TitleBar needs the pointer over ClientBounds,
                // the title text area, offset by ScreenBounds.
                if (Options.DragMode != DragMode.None)
                {
                    bool startDrag = false;

                    if (Options.DragMode == DragMode.WholeWindow)
                    {
                        startDrag = true;
                    }
                    else
                    {
                        if (Options.DragMode == DragMode.TitleBar && Options.HasTitleBar == true)
                        {
                            if (Host.IsMouseOver(ClientBounds,
                                                 ScreenBounds) == true)
                            {
                                startDrag = true;
                            }
                        }
                    }

                    if (startDrag == true)
                    {
                        // The starting positions are kept for HandleInput, which moves the window
                        // relative to them.
                        IsDragging = true;
                        dragMouseX = Host.MouseLocal.X;
                        dragMouseY = Host.MouseLocal.Y;
                        dragStartX = ScreenBounds.X;
                        dragStartY = ScreenBounds.Y;
                        return true;
                    }
                }

                if (activateHandler != null)
                {
                    return (activateHandler(this));
                }
            }

            return false;
        }

        /// <summary>
        /// Cancels the hovered control's press and stops both scroll thumb drags and any pending
        /// page steps.
        /// </summary>
        internal void ResetScroll()
        {
            if (GetHoveredButton(false) != null)
            {
                GetHoveredButton(false).CancelPress();
            }

            for (int axis = 0; axis < 2; ++axis)
            {
                ScrollStates[axis].IsDragging = false;
                ScrollStates[axis].PageDirection = 0;
            }
        }

        /// <summary>
        /// The topmost hovered control gets the wheel and its result is returned even when false;
        /// otherwise the window scrolls vertically.
        /// </summary>
        internal bool HandleMouseWheel(float delta)
        {
            if (isShown == false)
            {
                return false;
            }

            if (Groups.Count == 0)
            {
                return false;
            }

            for (int pageIndex = Groups.Count - 1; pageIndex >= 0; --pageIndex)
            {
                Page page = Groups[pageIndex];

                if (page.IsShown() == false || page.Buttons.Count <= 0)
                {
                    continue;
                }

                for (int buttonIndex = page.Buttons.Count - 1; buttonIndex >= 0; --buttonIndex)
                {
                    Control button = page.Buttons[buttonIndex];
                    if (button.IsHovered() == true)
                    {
                        return (button.HandleScroll(delta));
                    }
                }
            }

            return ScrollByWheel(delta);
        }

        /// <summary>
        /// Escape and Enter try the focused and pressed controls, Tab moves focus within a page,
        /// and otherwise the hovered control and then keyHandler get the key.
        /// </summary>
        internal bool HandleKey(VirtualKey key)
        {
            if (isShown == false)
            {
                return false;
            }

            if (key == VirtualKey.Escape && TryEscape(false))
            {
                return true;
            }

            if (key == VirtualKey.Enter && TryConfirm())
            {
                return true;
            }

            // Tab without Alt cycles through focusable controls of the hovered control's page, or
            // of the first page when nothing is hovered; Shift reverses the direction.
            if (key == VirtualKey.Tab && Host.Host.IsAnyAltHeld() == false)
            {
                Control hovered = GetHoveredButton(false);
                Page page;

                if (hovered != null)
                {
                    page = hovered.GetGroup();
                }
                else
                {
                    page = Groups[0];
                }

                if (page == null)
                {
                    return true;
                }

                // -1 when nothing is hovered, so a forward Tab searches from the first control.
                int currentIndex = -1;

                if (hovered != null)
                {
                    for (int index = 0; index < page.Buttons.Count; ++index)
                    {
                        if ((object)hovered == (object)page.Buttons[index])
                        {
                            currentIndex = index;
                            break;
                        }
                    }
                }

                Control next = null;

                if (Host.Host.IsShiftHeld() == false)
                {
                    // Forward from the last control moves nothing but still consumes the key; the
                    // wrap-around loop is reached only when no later control can take focus.
                    if (currentIndex >= page.Buttons.Count - 1)
                    {
                        return true;
                    }

                    for (int index = currentIndex + 1; index < page.Buttons.Count; ++index)
                    {
                        if (page.Buttons[index].CanFocus())
                        {
                            next = page.Buttons[index];
                            break;
                        }
                    }

                    if (next == null)
                    {
                        for (int index = 0; index < currentIndex; ++index)
                        {
                            if (page.Buttons[index].CanFocus())
                            {
                                next = page.Buttons[index];
                                break;
                            }
                        }
                    }
                }
                else
                {
                    // Backward from the first control, or with nothing hovered, moves nothing but
                    // consumes the key.
                    if (currentIndex <= 0)
                    {
                        return true;
                    }

                    for (int index = currentIndex - 1; index >= 0; --index)
                    {
                        if (page.Buttons[index].CanFocus())
                        {
                            next = page.Buttons[index];
                            break;
                        }
                    }

                    if (next == null)
                    {
                        for (int index = page.Buttons.Count - 1; index > currentIndex; --index)
                        {
                            if (page.Buttons[index].CanFocus())
                            {
                                next = page.Buttons[index];
                                break;
                            }
                        }
                    }
                }

                // False only when no focusable control was found.
                if (next != null)
                {
                    this.FocusButton(next, null);
                    return true;
                }

                return false;
            }

            // Otherwise the topmost hovered control of this host gets the key through
            // HandleCommand while the host is open.
            for (int pageIndex = Groups.Count - 1; pageIndex >= 0; --pageIndex)
            {
                Page page = Groups[pageIndex];

                if (page.IsShown() == false || page.Buttons.Count <= 0)
                {
                    continue;
                }

                for (int buttonIndex = page.Buttons.Count - 1; buttonIndex >= 0; --buttonIndex)
                {
                    Control button = page.Buttons[buttonIndex];

                    if (button != null && (object)button.Host == (object)Host && Host != null && Host.IsOpen() == true && button.IsHovered() == true && button.HandleCommand(key) == true)
                    {
                        return true;
                    }
                }
            }

            if (keyHandler != null && keyHandler(key, this) == true)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Escape activates FocusedButton, or else the hide button, when it is shown and enabled,
        /// the host is not busy and the hovered control has no list open. With checkOnly it only
        /// reports whether that would happen.
        /// </summary>
        private bool TryEscape(bool checkOnly = false)
        {
            if (FocusedButton != null && FocusedButton.IsShown() == true && FocusedButton.IsEnabled() == true && Host.IsBusy() == false)
            {
                if (GetHoveredButton(false) == null || GetHoveredButton(false).IsListOpen() == false)
                {
                    if (checkOnly == false)
                    {
                        this.ActivateButton(FocusedButton, true);
                    }

                    return true;
                }
            }

            if (hideButton != null && hideButton.IsShown() == true && hideButton.IsEnabled() == true && Host.IsBusy() == false)
            {
                if (GetHoveredButton(false) == null || GetHoveredButton(false).IsListOpen() == false)
                {
                    if (checkOnly == false)
                    {
                        this.ActivateButton(hideButton, true);
                    }

                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Enter activates PressedButton when it is shown and enabled, no modifier is held, the
        /// host is not busy and the hovered control has no list open.
        /// </summary>
        private bool TryConfirm()
        {
            if (PressedButton != null && PressedButton.IsShown() == true && PressedButton.IsEnabled() == true && Host.Host.IsAnyModifierHeld() == false && Host.IsBusy() == false)
            {
                if (GetHoveredButton(false) == null || GetHoveredButton(false).IsListOpen() == false)
                {
                    this.ActivateButton(PressedButton, true);
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Gives focus by setting the desktop mouse position onto the control, which hover tracking
        /// then picks up. Editing in the hovered control ends first, and nothing moves when the
        /// host is closed or has no desktop.
        /// </summary>
        public void FocusButton(Control button, int? index = null)
        {
            if (GetHoveredButton(false) != null && GetHoveredButton(false).IsEditing() == true)
            {
                GetHoveredButton(false).EndEdit(0);
            }

            if (Host == null || Host.IsOpen() == false || Host.Desktop == null)
            {
                return;
            }

            // With an index, an Input2 control is pointed at the centre of that entry, its X and
            // width from GetPartBounds; a List control selects the index and is pointed at that
            // item, or at its own centre when the item has no bounds.
            if (index.HasValue)
            {
                if (button.Kind == Control.ControlKind.Input2)
                {
                    Dimension optionBounds = button.Bounds2;
                    float optionX, optionWidth;

                    button.GetPartBounds(index.Value, out optionX, out optionWidth);

                    optionBounds.X = optionX;
                    optionBounds.W = optionWidth;

                    Host.Desktop.SetScaledMousePosition(optionBounds.Center);
                    return;
                }

                if (button.Kind == Control.ControlKind.List)
                {
                    button.SelectIndex(index.Value);

                    Dimension? itemBounds = button.GetItemBounds(index.Value);

                    if (itemBounds.HasValue)
                    {
                        Host.Desktop.SetScaledMousePosition(itemBounds.Value.Center);
                        return;
                    }

                    Host.Desktop.SetScaledMousePosition(button.Bounds2.Center);
                    return;
                }

                // Other kinds with an index are reported and then handled as if no index had been
                // given.
                Log2.ReportNeedsUpdating(null);
            }

            // List and Table controls are pointed midway between their top and a bottom value from
            // GetVisibleBottom or, for a TableView, GetViewWidth: top 100 and bottom 300 give Y
            // 200. Other controls get their centre.
            float? visibleBottom = null;

            if (button.Kind == Control.ControlKind.List)
            {
                visibleBottom = button.GetVisibleBottom();
            }

            if (button.Kind == Control.ControlKind.Table)
            {
                visibleBottom = ((object)button as TableView)?.GetViewWidth();
            }

            if (visibleBottom.HasValue == false)
            {
                Host.Desktop.SetScaledMousePosition(button.Bounds2.Center);
                return;
            }

            Host.Desktop.SetMouseCoords(button.Bounds2.CenterX, button.Bounds2.Top + (visibleBottom.Value - button.Bounds2.Top) / 2);
        }

        /// <summary>
        /// Hands the key to the topmost hovered control of this host and returns its result; false
        /// when there is none.
        /// </summary>
        internal bool ForwardKey(VirtualKey key)
        {
            if (isShown == false)
            {
                return false;
            }

            if (Groups.Count == 0)
            {
                return false;
            }

            for (int pageIndex = Groups.Count - 1; pageIndex >= 0; --pageIndex)
            {
                Page page = Groups[pageIndex];

                if (page.IsShown() == false || page.Buttons.Count <= 0)
                {
                    continue;
                }

                for (int buttonIndex = page.Buttons.Count - 1; buttonIndex >= 0; --buttonIndex)
                {
                    Control button = page.Buttons[buttonIndex];

                    if ((object)button.Host == (object)Host && Host != null && Host.IsOpen() == true && button.IsHovered() == true)
                    {
                        return button.HandleOtherKey(key);
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Handles directional and action messages. MessageHandler goes first, then the release
        /// guard, the hovered control's Filter and the navigation rules; whatever is left goes to
        /// the hovered control.
        /// </summary>
        internal bool HandleMessage(MessageWindowManager.InputEvent message)
        {
            if (isShown == false)
            {
                return false;
            }

            if (MessageHandler != null && MessageHandler(this, message) == true)
            {
                return true;
            }

            Control hovered = GetHoveredButton(true);

            // A release of the same kind as the last press, with a different control now hovered,
            // is swallowed: a press on A that moved focus to B does not then act on B.
            if (message.Kind == lastInputKind && (object)hovered != (object)lastInputButton && message.Pressed == false)
            {
                lastInputButton = null;
                return true;
            }

            // Presses record their kind and hovered control for that test.
            if (message.Pressed == true)
            {
                lastInputKind = message.Kind;
                lastInputButton = hovered;
            }

            // The hovered control's Filter can consume the message.
            if (hovered != null)
            {
                bool? handled = hovered.Filter?.Invoke(hovered, message);

                if (handled == true)
                {
                    return true;
                }
            }

            bool canNavigate = true;

            if (hovered != null)
            {
                bool isVerticalMove = message.Kind == MessageWindowManager.InputKind.Escape || message.Kind == MessageWindowManager.InputKind.Back;

                // Under sub-navigation, a selectable List lets Escape leave only from entry 0 and
                // Back only from the last entry, MinWidth - 1, and only while an item is
                // highlighted and the message is unhandled; a focus-enabled Table does the same
                // with its row count. Scroll and Zoom still navigate, and any other hovered
                // control blocks navigation.
                if (Host.IsSubNavigationActive() == true)
                {
                    if (hovered.Kind == Control.ControlKind.List && hovered.CanSelect() == true)
                    {
                        if (isVerticalMove == true)
                        {
                            if (hovered.Items.IsHighlighted == true && message.Handled == false)
                            {
                                if ((Host.ActiveButtonFrame > 0 || message.Kind != MessageWindowManager.InputKind.Escape) &&
                                    (Host.ActiveButtonFrame < hovered.Items.MinWidth - 1 || message.Kind != MessageWindowManager.InputKind.Back))
                                {
                                    canNavigate = false;
                                }
                            }
                            else
                            {
                                canNavigate = false;
                            }
                        }
                    }
                    else if (hovered.Kind == Control.ControlKind.Table && ((TableView)(object)hovered).GetFocusEnabled() == true)
                    {
                        TableView table = (TableView)(object)hovered;

                        if (isVerticalMove == true)
                        {
                            if (table.focusRequested == true && message.Handled == false)
                            {
                                if ((Host.ActiveButtonFrame > 0 || message.Kind != MessageWindowManager.InputKind.Escape) &&
                                    (Host.ActiveButtonFrame < table.GetRowCount() - 1 || message.Kind != MessageWindowManager.InputKind.Back))
                                {
                                    canNavigate = false;
                                }
                            }
                            else
                            {
                                canNavigate = false;
                            }
                        }
                    }
                    else
                    {
                        canNavigate = false;
                    }
                }
                else if ((hovered.Kind == Control.ControlKind.Field && hovered.IsEditing() == true) ||
                         (hovered.Kind == Control.ControlKind.Dropdown && hovered.IsListOpen() == true) ||
                         (hovered.Kind == Control.ControlKind.Slider && (message.Kind == MessageWindowManager.InputKind.Scroll || message.Kind == MessageWindowManager.InputKind.Zoom)))
                {
                    // Outside sub-navigation, navigation stops while a field is editing, a
                    // dropdown list is open, or a slider receives Scroll or Zoom; IsLocked stops
                    // it as well.
                    canNavigate = false;
                }
                else if (IsLocked == true)
                {
                    canNavigate = false;
                }
            }

            switch (message.Kind)
            {
                // Kind None over the hovered hide button activates it on release; the press is
                // consumed too.
                case MessageWindowManager.InputKind.None:
                    if (hideButton != null && hideButton.IsHovered() == true)
                    {
                        if (message.Pressed == false)
                        {
                            hideButton.Activate(null);
                        }

                        return true;
                    }

                    break;

                // Tap over the hovered extra button activates it on release; the press is consumed
                // too.
                case MessageWindowManager.InputKind.Tap:
                    if (extraButton != null && extraButton.IsHovered() == true)
                    {
                        if (message.Pressed == false)
                        {
                            extraButton.Activate(null);
                        }

                        return true;
                    }

                    break;

                // DragEnd runs TryEscape on release when sub-navigation is off and an escape
                // target exists.
                case MessageWindowManager.InputKind.DragEnd:
                    if (Host.IsSubNavigationActive() == false && TryEscape(true) == true)
                    {
                        if (message.Pressed == false)
                        {
                            TryEscape(false);
                        }

                        return true;
                    }

                    break;

                // Scroll steps to the previous entry of a highlighted Input2 control, or else
                // moves focus left; releases are consumed.
                case MessageWindowManager.InputKind.Scroll:
                    if (canNavigate == true)
                    {
                        if (message.Pressed == true)
                        {
                            bool stepped = false;

                            if (hovered != null && hovered.Kind == Control.ControlKind.Input2 && hovered.IsEnabled() == true && (object)Host.GetHighlightedControl() == (object)hovered)
                            {
                                int? highlighted = Host.GetHighlightedIndex();

                                if (highlighted.HasValue && highlighted.Value > 0)
                                {
                                    Host.SetHighlightedIndex(highlighted.Value - 1);
                                    Host.SetRedraw(MessageWindowManager.RedrawMode.Invalidate);
                                    stepped = true;
                                }
                            }

                            if (stepped == false)
                            {
                                this.MoveFocus(hovered, -1, 0);
                            }
                        }

                        return true;
                    }

                    break;

                // Zoom steps to the next entry, up to the last, or else moves focus right.
                case MessageWindowManager.InputKind.Zoom:
                    if (canNavigate == true)
                    {
                        if (message.Pressed == true)
                        {
                            bool stepped = false;

                            if (hovered != null && hovered.Kind == Control.ControlKind.Input2 && hovered.IsEnabled() == true && (object)Host.GetHighlightedControl() == (object)hovered)
                            {
                                int? highlighted = Host.GetHighlightedIndex();

                                if (highlighted.HasValue && highlighted.Value < hovered.GetEntryCount() - 1)
                                {
                                    Host.SetHighlightedIndex(highlighted.Value + 1);
                                    Host.SetRedraw(MessageWindowManager.RedrawMode.Invalidate);
                                    stepped = true;
                                }
                            }

                            if (stepped == false)
                            {
                                this.MoveFocus(hovered, 1, 0);
                            }
                        }

                        return true;
                    }

                    break;

                // Escape moves focus up.
                case MessageWindowManager.InputKind.Escape:
                    if (canNavigate == true)
                    {
                        if (message.Pressed == true)
                        {
                            this.MoveFocus(hovered, 0, -1);
                        }

                        return true;
                    }

                    break;

                // Back moves focus down.
                case MessageWindowManager.InputKind.Back:
                    if (canNavigate == true)
                    {
                        if (message.Pressed == true)
                        {
                            this.MoveFocus(hovered, 0, 1);
                        }

                        return true;
                    }

                    break;
            }

            if (Groups.Count == 0)
            {
                return false;
            }

            // A locked window passes nothing further on.
            if (IsLocked == true)
            {
                return false;
            }

            // The topmost hovered control of this host gets the message.
            for (int pageIndex = Groups.Count - 1; pageIndex >= 0; --pageIndex)
            {
                Page page = Groups[pageIndex];

                if (page.IsShown() == false || page.Buttons.Count <= 0)
                {
                    continue;
                }

                for (int buttonIndex = page.Buttons.Count - 1; buttonIndex >= 0; --buttonIndex)
                {
                    Control button = page.Buttons[buttonIndex];

                    if ((object)button.Host == (object)Host && Host != null && Host.IsOpen() == true && button.IsHovered() == true)
                    {
                        return button.HandleInput(message);
                    }
                }
            }

            return false;
        }

        #region scrolling

        /// <summary>
        /// Handles left-button events with source 0 on the scroll bars, then touch swipes on phones
        /// and tablets. A press on a thumb starts a drag and a press on the track beside it arms a
        /// page step; a release ends the drag or applies the step. True when consumed.
        /// </summary>
        public bool HandleScrollEvent(sbyte button,
                                      bool pressed,
                                      byte clicks,
                                      bool isTouch,
                                      sbyte source)
        {
            if (HasScrollbars == false)
            {
                return false;
            }

            if (source != 0)
            {
                return false;
            }

            if (button != 0)
            {
                return false;
            }

            bool handled = false;

            for (int axis = 0; axis < 2; ++axis)
            {
                if (ScrollRanges[axis] <= 0)
                {
                    continue;
                }

                if (pressed == false)
                {
                    if (ScrollStates[axis].IsDragging == true)
                    {
                        ScrollStates[axis].IsDragging = false;
                        ScrollStates[axis].PageDirection = 0;

                        handled = true;
                    }
                    else
                    {
                        if (ScrollStates[axis].PageDirection != 0)
                        {
                            if (axis == 0)
                            {
                                // A page step moves by the visible size: height 300, position 100
                                // and direction 1 give 400, which UpdateScroll then clamps to the
                                // range.
                                ScrollStates[axis].Position += ScreenBounds.W * ScrollStates[axis].PageDirection;
                            }
                            else
                            {
                                ScrollStates[axis].Position += ScreenBounds.H * ScrollStates[axis].PageDirection;
                            }

                            this.UpdateScroll(axis,
                                              true);

                            ScrollStates[axis].PageDirection = 0;
                            handled = true;
                        }
                    }
                }
                else
                {
                    if (Host.IsMouseOver(ScrollStates[axis].ThumbBounds, null) == true)
                    {
                        ScrollStates[axis].DragStartPosition = ScrollStates[axis].Position;
                        if (axis == 0)
                        {
                            ScrollStates[axis].DragStartMouse = Host.MouseLocal.X;
                        }
                        else
                        {
                            ScrollStates[axis].DragStartMouse = Host.MouseLocal.Y;
                        }

                        ScrollStates[axis].IsDragging = true;
                        handled = true;
                    }
                    else
                    {
                        // A press on the track within the thumb's span arms nothing but is still
                        // consumed.
                        if (Host.IsMouseOver(ScrollStates[axis].TrackBounds, null) == true)
                        {
                            if (axis == 0)
                            {
                                if (Host.MouseLocal.X < ScrollStates[axis].ThumbBounds.X)
                                {
                                    ScrollStates[axis].PageDirection = -1;
                                }
                                else if (Host.MouseLocal.X > ScrollStates[axis].ThumbBounds.X + ScrollStates[axis].ThumbBounds.W)
                                {
                                    ScrollStates[axis].PageDirection = 1;
                                }
                            }
                            else
                            {
                                if (Host.MouseLocal.Y < ScrollStates[axis].ThumbBounds.Y)
                                {
                                    ScrollStates[axis].PageDirection = -1;
                                }
                                else if (Host.MouseLocal.Y > ScrollStates[axis].ThumbBounds.Y + ScrollStates[axis].ThumbBounds.H)
                                {
                                    ScrollStates[axis].PageDirection = 1;
                                }
                            }

                            handled = true;
                        }
                    }
                }
            }

            if (handled == true)
            {
                return true;
            }

            if (swipeAnimator != null && PlatformDetector.IsPhoneOrTablet() == true)
            {
                // Swiping is skipped over a slider thumb, or over a table or text box whose own
                // scroll bar is active on that axis.
                for (sbyte axis = 0; axis < 2; ++axis)
                {
                    if (swipeAnimator.IsAxisEnabled(axis) == false)
                    {
                        continue;
                    }

                    bool canSwipe = true;

                    Control hovered = GetHoveredButton(false);
                    if (hovered != null && hovered.Kind == Control.ControlKind.Slider && ((Slider)(object)hovered).IsMouseOverThumb() == true)
                    {
                        canSwipe = false;
                    }
                    else if (hovered != null && hovered.Kind == Control.ControlKind.Table && ((TableView)(object)hovered).IsScrollBarActive(axis) == true)
                    {
                        canSwipe = false;
                    }
                    else if (hovered != null && hovered.Kind == Control.ControlKind.TextBox && ((MultiLineTextBox)(object)hovered).IsScrollBarActive(axis) == true)
                    {
                        canSwipe = false;
                    }

                    if (canSwipe == true && swipeAnimator.ProcessTouch(button,
                                                                      pressed,
                                                                      Host.MouseLocal,
                                                                      false,
                                                                      false,
                                                                      isTouch) == true)
                    {
                        isSwiping = true;
                        return true;
                    }

                    // A press not taken as a swipe clears the flag; a release ending a swipe runs
                    // HandleInput, replays a left press with source 99, which this method ignores,
                    // and reports false.
                    if (pressed == true)
                    {
                        isSwiping = false;
                    }
                    else
                    {
                        if (isSwiping == true)
                        {
                            isSwiping = false;
                            this.HandleInput();
                            this.HandleMouse(button,
                                             true,
                                             0,
                                             isTouch,
                                             99);
                            return false;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Scrolls vertically by 2% of the range per unit of delta, negative delta moving down:
        /// range 500 and delta -1 add 10. Ignored while the vertical thumb is dragged or there is
        /// no vertical range.
        /// </summary>
        public bool ScrollByWheel(float delta)
        {
            if (HasScrollbars == false)
            {
                return false;
            }

            if (ScrollStates[1].IsDragging == true)
            {
                return false;
            }

            if (ScrollRanges[1] > 0)
            {
                ScrollStates[1].Position += ScrollRanges[1] * -delta * 0.02f;
                this.UpdateScroll(1,
                                  false);

                return true;
            }

            return false;
        }

        private Microsoft.Xna.Framework.Vector2 GetScrollRange()
        {
            return new Microsoft.Xna.Framework.Vector2(ScrollRanges[0],
                                                       ScrollRanges[1]);
        }

        /// <summary>
        /// Measures the first page's controls against a 640 by 480 area and sets each range to the
        /// overflow plus 10: a bottom edge of 600 gives a vertical range of 130. Without a first
        /// page the ranges are cleared.
        /// </summary>
        public void UpdateScrollRange()
        {
            if (GetFirstGroup() == null)
            {
                this.SetScrollRange(0,
                                    0);

                return;
            }

            float maxRight = 0;
            float maxBottom = 0;

            foreach (Control button in GetFirstGroup().Buttons)
            {
                if (button.Bounds2.Right > maxRight)
                {
                    maxRight = button.Bounds2.Right;
                }

                if (button.Bounds2.Bottom > maxBottom)
                {
                    maxBottom = button.Bounds2.Bottom;
                }
            }

            if (maxRight > 640 && maxBottom > 480)
            {
                this.SetScrollRange(maxRight - 640 + 10,
                                    maxBottom - 480 + 10);
            }
            else
            {
                this.SetScrollRange(maxRight > 640 ? maxRight - 640 + 10 : 0,
                                    maxBottom > 480 ? maxBottom - 480 + 10 : 0);
            }
        }

        public bool HasVerticalScroll()
        {
            if (ScrollRanges[1] > 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Negative ranges, a missing host, or both ranges 0 clear scrolling: ranges zeroed, scroll
        /// bars off, swipe animator dropped and scroll states reset. Otherwise the ranges are
        /// stored and, on phones and tablets, the swipe animator configured; layout is rebuilt at
        /// the end except on the early exit.
        /// </summary>
        internal void SetScrollRange(float rangeX, float rangeY)
        {
            if (Host == null || rangeX < 0 || rangeY < 0)
            {
                ScrollRanges[0] = 0;
                ScrollRanges[1] = 0;

                HasScrollbars = false;

                if (swipeAnimator != null)
                {
                    swipeAnimator.Disable();
                    swipeAnimator = null;
                }

                this.ResetScrollStates();

                return;
            }

            if (rangeX < 0)
            {
                rangeX = 0;
            }

            if (rangeY < 0)
            {
                rangeY = 0;
            }

            if (rangeX > 0 || rangeY > 0)
            {
                ScrollRanges[0] = rangeX;
                ScrollRanges[1] = rangeY;

                HasScrollbars = true;

                // ScreenBounds is shrunk by the bar thickness only while configuring, so the swipe
                // area leaves out the scroll bar, and is restored right after.
                if (PlatformDetector.IsPhoneOrTablet() == true)
                {
                    if (rangeX > 0)
                    {
                        MessageWindowManager.WindowLayout windowLayout = GetWindowLayout();

                        ScreenBounds.H = ScreenBounds.H - windowLayout.ScrollBarHeight;

                        if (swipeAnimator == null)
                        {
                            swipeAnimator = new SwipeAnimator(Host.Host);
                        }

                        swipeAnimator.Configure(ScreenBounds,
                                                true,
                                                true,
                                                ScrollStates[0].Position,
                                                0,
                                                ScrollRanges[0],
                                                ScreenBounds.W,
                                                0,
                                                true,
                                                false,
                                                0,
                                                0,
                                                0,
                                                0,
                                                0,
                                                false,
                                                1);

                        ScreenBounds.H = ScreenBounds.H + windowLayout.ScrollBarHeight;
                    }

                    if (rangeY > 0)
                    {
                        MessageWindowManager.WindowLayout windowLayout = GetWindowLayout();

                        ScreenBounds.W = ScreenBounds.W - windowLayout.ScrollBarWidth;

                        if (swipeAnimator == null)
                        {
                            swipeAnimator = new SwipeAnimator(Host.Host);
                        }

                        swipeAnimator.Configure(ScreenBounds,
                                                true,
                                                false,
                                                0,
                                                0,
                                                0,
                                                0,
                                                0,
                                                false,
                                                true,
                                                ScrollStates[1].Position,
                                                0,
                                                ScrollRanges[1],
                                                ScreenBounds.H,
                                                0,
                                                true,
                                                1);

                        ScreenBounds.W = ScreenBounds.W + windowLayout.ScrollBarWidth;
                    }
                }
            }
            else
            {
                ScrollRanges[0] = 0;
                ScrollRanges[1] = 0;

                HasScrollbars = false;

                if (swipeAnimator != null)
                {
                    swipeAnimator.Disable();
                    swipeAnimator = null;
                }

                this.ResetScrollStates();
            }

            this.RecalculateLayout(false);
        }

        /// <summary>
        /// New states with a thumb scale of 1, a zero content offset, and UpdateScroll on both axes
        /// so positions clamp and the title buttons return to their place.
        /// </summary>
        private void ResetScrollStates()
        {
            for (int axis = 0; axis < 2; ++axis)
            {
                ScrollStates[axis] = new ScrollState();
                ScrollStates[axis].ThumbScale = new Microsoft.Xna.Framework.Vector2(1,
                                                                                    1);
            }

            ContentOffset = new Microsoft.Xna.Framework.Vector2(0,
                                                                0);

            this.UpdateScroll(0,
                              true);
            this.UpdateScroll(1,
                              true);
        }

        /// <summary>
        /// UpdateScroll clamps the position and syncs the swipe animator.
        /// </summary>
        public void ScrollToEnd()
        {
            ScrollStates[1].Position = ScrollRanges[1];

            this.UpdateScroll(1,
                              true);
        }

        private void UpdateScrollBars()
        {
            // Scroll state is reset only when there are no scroll bars. Otherwise positions are
            // kept and clamped to the ranges as the bars are rebuilt.
            if (HasScrollbars == false)
            {
                this.ResetScrollStates();
            }

            if (Host == null)
            {
                return;
            }

            if (HasScrollbars == false)
            {
                return;
            }

            MessageWindowManager.WindowLayout windowLayout = GetWindowLayout();

            // Horizontal track along the bottom, full width. The thumb takes the visible fraction:
            // width 300 and range 100 give 0.75, a thumb 225 wide with 75 of travel, centred
            // vertically in the track.
            if (ScrollRanges[0] > 0)
            {
                ScrollStates[0].TrackBounds.Set(ScreenBounds.X,
                                                ScreenBounds.Y + ScreenBounds.H - windowLayout.ScrollBarHeight,
                                                ScreenBounds.W,
                                                windowLayout.ScrollBarHeight);

                if (ScreenBounds.W + ScrollRanges[0] > 0)
                {
                    ScrollStates[0].ThumbScale.X = ScreenBounds.W / (ScreenBounds.W + ScrollRanges[0]);
                }
                else
                {
                    ScrollStates[0].ThumbScale.X = 1;
                }

                float thumbWidth = ScreenBounds.W * ScrollStates[0].ThumbScale.X;
                ScrollStates[0].TrackRange.X = ScreenBounds.W - thumbWidth;

                float thumbY = ScrollStates[0].TrackBounds.Y + (ScrollStates[0].TrackBounds.H / 2) - (windowLayout.ScrollThumbHeight / 2);

                ScrollStates[0].ThumbBounds.Set(ScreenBounds.X,
                                                thumbY,
                                                thumbWidth,
                                                windowLayout.ScrollThumbHeight);

                this.UpdateScroll(0,
                                  true);
            }

            // Vertical track on the right, full height even when a horizontal bar is present; the
            // thumb is centred horizontally in the track.
            if (ScrollRanges[1] > 0)
            {
                float trackHeight = ScreenBounds.H;

                ScrollStates[1].TrackBounds.Set(ScreenBounds.X + ScreenBounds.W - windowLayout.ScrollBarWidth,
                                                ScreenBounds.Y,
                                                windowLayout.ScrollBarWidth,
                                                trackHeight);

                if (trackHeight + ScrollRanges[1] > 0)
                {
                    ScrollStates[1].ThumbScale.Y = trackHeight / (trackHeight + ScrollRanges[1]);
                }
                else
                {
                    ScrollStates[1].ThumbScale.Y = 1;
                }

                float thumbHeight = trackHeight * ScrollStates[1].ThumbScale.Y;
                ScrollStates[1].TrackRange.Y = trackHeight - thumbHeight;

                float thumbX = ScrollStates[1].TrackBounds.X + (ScrollStates[1].TrackBounds.W / 2) - (windowLayout.ScrollThumbWidth / 2);

                ScrollStates[1].ThumbBounds.Set(thumbX,
                                                ScreenBounds.Y,
                                                windowLayout.ScrollThumbWidth,
                                                thumbHeight);

                this.UpdateScroll(1,
                                  true);
            }
        }

        /// <summary>
        /// Clamps one axis's position to between 0 and its range, syncs the swipe animator when
        /// asked, moves the thumb in proportion and writes ContentOffset, then refreshes the pages
        /// and the title buttons.
        /// </summary>
        private void UpdateScroll(int axis, bool syncAnimator)
        {
            if (axis == 0)
            {
                // Only the axis being updated is offset; the other component is zeroed.
                ContentOffset.Y = 0;

                if (ScrollStates[axis].Position < 0)
                {
                    ScrollStates[axis].Position = 0;
                }

                if (ScrollStates[axis].Position > ScrollRanges[axis])
                {
                    ScrollStates[axis].Position = ScrollRanges[axis];
                }

                if (syncAnimator == true)
                {
                    if (swipeAnimator != null)
                    {
                        if (swipeAnimator.IsAxisEnabled(axis) == true)
                        {
                            if (PlatformDetector.IsPhoneOrTablet() == true)
                            {
                                if (swipeAnimator.GetOffsetX() != ScrollStates[axis].Position)
                                {
                                    swipeAnimator.SetValueX(ScrollStates[axis].Position);
                                }
                            }
                        }
                    }
                }

                if (ScrollRanges[axis] > 0)
                {
                    // Thumb offset is position times travel over range: range 100, travel 75 and
                    // position 40 give 30.
                    ScrollStates[axis].ThumbBounds.X = ScreenBounds.X + ((ScrollStates[axis].Position * ScrollStates[axis].TrackRange.X) / ScrollRanges[axis]);
                }

                ContentOffset.X = -ScrollStates[axis].Position;
            }
            else if (axis == 1)
            {
                ContentOffset.X = 0;

                if (ScrollStates[axis].Position < 0)
                {
                    ScrollStates[axis].Position = 0;
                }

                if (ScrollStates[axis].Position > ScrollRanges[axis])
                {
                    ScrollStates[axis].Position = ScrollRanges[axis];
                }

                if (syncAnimator == true)
                {
                    if (swipeAnimator != null)
                    {
                        if (swipeAnimator.IsAxisEnabled(axis) == true)
                        {
                            if (PlatformDetector.IsPhoneOrTablet() == true)
                            {
                                if (swipeAnimator.GetOffsetY() != ScrollStates[axis].Position)
                                {
                                    swipeAnimator.SetValueY(ScrollStates[axis].Position);
                                }
                            }
                        }
                    }
                }

                if (ScrollRanges[axis] > 0)
                {
                    ScrollStates[axis].ThumbBounds.Y = ScreenBounds.Y + ((ScrollStates[axis].Position * ScrollStates[axis].TrackRange.Y) / ScrollRanges[axis]);
                }

                ContentOffset.Y = -ScrollStates[axis].Position;
            }

            foreach (Page page in Groups)
            {
                page.RefreshAll();
            }

            // Title buttons are centred again in the title bar and shifted by minus
            // ContentOffset.Y, the same rule LayoutButtons uses.
            if (hideButton != null)
            {
                Dimension
                    hideBounds = hideButton.GetBounds();

                MessageWindowManager.WindowLayout windowLayout = GetWindowLayout();
                float
                    hideY = (-GetTitleBarHeight() / 2) + (-hideBounds.H / 2) + windowLayout.TitleButtonMargin.Y;
                hideButton.SetBounds(hideBounds.X,
                                     hideY - ContentOffset.Y,
                                     hideBounds.W,
                                     hideBounds.H);
            }

            if (extraButton != null)
            {
                Dimension extraBounds = extraButton.GetBounds();

                MessageWindowManager.WindowLayout windowLayout = GetWindowLayout();
                float
                    extraY = (-GetTitleBarHeight() / 2) + (-extraBounds.H / 2) + windowLayout.TitleButtonMargin.Y;
                extraButton.SetBounds(extraBounds.X,
                                      extraY - ContentOffset.Y,
                                      extraBounds.W,
                                      extraBounds.H);
            }
        }

        /// <summary>
        /// Passes touch drags to the swipe animator, or else moves the dragged scroll thumb. True
        /// when a drag was handled.
        /// </summary>
        internal bool HandleScrollDrag()
        {
            for (int axis = 0; axis < 2; ++axis)
            {
                if (ScrollStates[axis].IsDragging == false && swipeAnimator != null && swipeAnimator.IsAxisEnabled(axis) == true &&
                    PlatformDetector.IsPhoneOrTablet() == true && swipeAnimator.ProcessDrag(Host.MouseLocal, 0) == true)
                {
                    return true;
                }
            }

            // Without a thumb drag there is nothing more to do.
            if (ScrollStates[0].IsDragging == false && ScrollStates[1].IsDragging == false)
            {
                return false;
            }

            // Drags stop when the scroll bars are gone.
            if (HasScrollbars == false)
            {
                ScrollStates[0].IsDragging = false;
                ScrollStates[1].IsDragging = false;

                return false;
            }

            // Mouse travel maps to content by range over track travel: 15 along a track of 75 with
            // range 100 moves 20. The horizontal axis is checked first.
            if (ScrollRanges[0] > 0)
            {
                float delta = Host.MouseLocal.X - ScrollStates[0].DragStartMouse;

                if (ScrollStates[0].TrackRange.X > 0)
                {
                    ScrollStates[0].Position = ScrollStates[0].DragStartPosition + ((delta * ScrollRanges[0]) / ScrollStates[0].TrackRange.X);
                }

                this.UpdateScroll(0,
                                  true);

                return true;
            }

            if (ScrollRanges[1] > 0)
            {
                float delta = Host.MouseLocal.Y - ScrollStates[1].DragStartMouse;

                if (ScrollStates[1].TrackRange.Y > 0)
                {
                    ScrollStates[1].Position = ScrollStates[1].DragStartPosition + ((delta * ScrollRanges[1]) / ScrollStates[1].TrackRange.Y);
                }

                this.UpdateScroll(1,
                                  true);

                return true;
            }

            return false;
        }

        #endregion
    }
}
