/*
 * Builds the controls of a statistics screen: a won/lost pie block with counts, percentages and a
 * total, and a won-history graph with two mode buttons and a reset button. Construction nulls
 * every control field, then binds to a ScreenHost and takes CurrentLayout from that host's screen.
 * Bind or BuildStats creates a collection named "Stats" on a desktop and picks one of five
 * layout-specific Create*Window methods from the manager's layout. Each of those adds a 640-wide
 * window named "MainWin" and fills it through its matching Add*Controls method, while BuildLayout
 * runs only that control-adding step on a window the caller already has. All builders write into
 * the same public fields, so after any build those fields point at the controls of the most recent
 * one.
 */
using System;
using App;
using Core;

namespace DeckGenerator
{
    /// <summary>
    /// A ScreenElement whose public fields are the handles of the controls it lays out. Its
    /// overrides for data, update and events have empty bodies, and Dispatch returns a constant, so
    /// what this type contributes is building windows and controls. No code here reads game results
    /// or changes a control's text after creation.
    /// </summary>
    public class StatisticsScreen : ScreenElement
    {
        /// <summary>
        /// Host of the bound screen, typed AppGame. SetController and both constructors assign it
        /// from Screen.Host. It stays null when Screen is still null at the end of construction.
        /// Initialize does not reset it, so it survives a re-initialisation.
        /// </summary>
        public AppGame CurrentLayout;
        /// <summary>
        /// Collection made by the last successful BuildStats. BuildStats clears it before doing
        /// anything else, so it is null after any failed call, including one that fails only
        /// because no desktop or collection could be obtained.
        /// </summary>
        public WindowGroup StatsGroup;
        /// <summary>
        /// Window made by the most recent Create*Window call, whatever layout it was for. Each
        /// creator nulls it before calling AddWindow, so a failed add leaves it null. BuildLayout
        /// never touches it, even though it adds controls to a window.
        /// </summary>
        public Window MainWindow;
        /// <summary>
        /// Translucent backing panel created only by AddDesktopControls, at (215, 105) with size
        /// 410 × 320. It therefore spans x 215–625 and y 105–425 inside the 640 × 480 desktop
        /// window. The phone and tablet builders neither create nor clear it, so after switching
        /// layouts it can still hold a control from an earlier desktop build.
        /// </summary>
        public Control BackgroundPanel;
        /// <summary>
        /// Every builder creates this field and the ones down to TotalCount, and reassigns them on
        /// each build. Together they form the pie block: a heading, a dark backing panel, the pie
        /// control, two colour swatches, a label, count and percentage for each of won and lost,
        /// then a divider and a total row.
        /// </summary>
        public Control WonLostLabel;
        public Control PieBackground;
        /// <summary>
        /// The only control made with ControlKind.PieChart; its empty text and the
        /// "MWIN_TEXBUT_NONE" texture are the same in every layout.
        /// </summary>
        public Control WonLostPieChart;
        /// <summary>
        /// The won and lost swatches are small Text2 controls with empty text, placed to the left
        /// of the Won and Lost labels in every layout.
        /// </summary>
        public Control WonColorSwatch;
        public Control LostColorSwatch;
        public Control WonLabel;
        /// <summary>
        /// The count and percentage fields are created with literal digits and get no text key,
        /// unlike the labels beside them.
        /// </summary>
        public Control WonCount;
        public Control WonPercent;
        public Control LostLabel;
        public Control LostCount;
        public Control LostPercent;
        public Control WinLostDivider;
        /// <summary>
        /// Total row: a label carrying the Stats_TotalText key and a number control, placed just
        /// under WinLostDivider.
        /// </summary>
        public Control TotalLabel;
        public Control TotalCount;
        /// <summary>
        /// Input2 control under the pie panel. It spans the panel's width in the desktop and
        /// landscape layouts and is wider in the portrait ones.
        /// </summary>
        public Control PieSetBox;
        /// <summary>
        /// Heading of the graph block. Its literal text is "Percentage Won History" and it carries
        /// the key Stats_WonLostHistoryText in every layout.
        /// </summary>
        public Control WonLostHistoryLabel;
        public Control GraphBackground;
        /// <summary>
        /// The only field typed GraphControl. It is created with AddGraph, which takes a name, a
        /// texture and a rectangle, instead of AddControl with a kind and text.
        /// </summary>
        public GraphControl GraphWidget;
        public Control GraphSetBox;
        /// <summary>
        /// Created by every builder. The desktop one stays visible. The phone and tablet builders
        /// hide it right after creating it, and their windows already get a header button labelled
        /// "Reset" through the window options.
        /// </summary>
        public Control ResetButton;
        /// <summary>
        /// The two "NOT ENOUGH DATA" labels are created visible, overlapping the pie and graph
        /// areas. No code in this class hides or shows them afterwards.
        /// </summary>
        public Control PieNoDataLabel;
        public Control GraphNoDataLabel;
        /// <summary>
        /// Graph mode buttons labelled "% Won" and "Times", with keys Stats_GraphPercs and
        /// Stats_GraphTimes. Every builder places them to the right of, or above, the graph panel.
        /// </summary>
        public Control GraphPercentButton;
        public Control GraphTimesButton;
        /// <summary>
        /// TitleLabel, Background and DoneButton are created only by the phone and tablet builders.
        /// Within each layout they share one rectangle, and they are hidden immediately.
        /// AddDesktopControls neither sets nor clears them.
        /// </summary>
        public Control TitleLabel;
        public Control Background;
        public Control DoneButton;

        /// <summary>
        /// Base construction runs first. The handles are then nulled before SetController, so
        /// binding never sees stale control references. SetController is skipped for a null host,
        /// and CurrentLayout is then read from whatever Screen the base holds; it stays null if
        /// that is null too.
        /// </summary>
        public StatisticsScreen(MessageWindowManager mwinp_in, ScreenHost game_in) : base(mwinp_in, game_in)
        {
            // Reset separately because Initialize leaves CurrentLayout alone.
            CurrentLayout = null;
            // Calls this class's override, which nulls the other 30 reference fields, from
            // StatsGroup and MainWindow to DoneButton.
            this.Initialize();
            // A null host is tolerated here and just skips binding. Attach and SetController, by
            // contrast, assert that the host is non-null.
            if (game_in != null)
                this.SetController(game_in);
            // When a host was given, this repeats the assignment SetController has just made. When
            // none was, this is the only place a non-null Screen from the base can still feed
            // CurrentLayout.
            if (Screen != null)
                CurrentLayout = Screen.Host;
        }

        /// <summary>
        /// Same steps as the other constructor, except that the base is built from the host alone,
        /// without a MessageWindowManager.
        /// </summary>
        public StatisticsScreen(ScreenHost game_in) : base(game_in)
        {
            CurrentLayout = null;
            this.Initialize();
            if (game_in != null)
                this.SetController(game_in);
            if (Screen != null)
                CurrentLayout = Screen.Host;
        }

        // Functions
        public new void SetController(ScreenHost game_in)
        {
            // Declared with new, so it hides rather than overrides the base method. A call made
            // through a ScreenElement-typed reference reaches only base.SetController, and Screen
            // and CurrentLayout are not updated then. The assert requires both the host and its
            // screen to exist.
            Log2.Assert(game_in != null && game_in.GetScreen() != null, "");

            // Base binding runs first; the screen is then fetched from the host and stored in the
            // base's Screen member.
            base.SetController(game_in);

            // The next statement dereferences Screen, so GetScreen must return non-null here. The
            // assert above is the only check, and a null screen reaching that statement raises a
            // NullReferenceException.
            Screen = game_in.GetScreen();
            CurrentLayout = Screen.Host;

        }

        /// <summary>
        /// Binds to the host, then asks it to enter the screen identified by delegate_in with this
        /// element, returning whatever TryEnter reports. SetController runs first so that Screen
        /// and CurrentLayout are already set when the host enters the screen. No windows or
        /// controls are built here; Bind or BuildStats does that.
        /// </summary>
        public bool Attach(ScreenHost game_in, ScreenId delegate_in)
        {
            Log2.Assert(game_in != null, "");
            
            this.SetController(game_in);

            // Passes this element itself as the screen to enter; nothing is built or checked
            // between binding and entering.
            return game_in.TryEnter(delegate_in, this);
        }

        /// <summary>
        /// Empty body: state_in is never read, and no count, percentage or graph control is changed
        /// when data is applied.
        /// </summary>
        public override void ApplyData(object state_in)
        {
        }

        /// <summary>
        /// Empty body, so per-update calls change nothing on this screen.
        /// </summary>
        public override void Update()
        {
        }

        /// <summary>
        /// Empty body; mnui_in is not read.
        /// </summary>
        public override void HandleEvent(ScreenView mnui_in)
        {
        }

        /// <summary>
        /// Returns false for every control and event pair without inspecting either. This includes
        /// presses on ResetButton, the graph buttons and the hidden Done button.
        /// </summary>
        public override bool Dispatch(Control but_in, Control.ControlEvent evt_in)
        {
            return false;
        }

        /// <summary>
        /// Builds the whole screen against the manager's own desktop and reduces the result to a
        /// bool. On success StatsGroup holds the new collection and MainWindow the new window. A
        /// null manager is logged and fails before anything is created.
        /// </summary>
        public override bool Bind(MessageWindowManager mwinp_in)
        {
            if (mwinp_in == null)
            {
                Log2.Error("No mwinp");
                return false;
            }

            // GetDesktop may return null. BuildStats then calls GetDesktop once more itself, logs
            // its own error and returns null, so a null desktop still ends as false here.
            if (BuildStats(mwinp_in, mwinp_in.GetDesktop()) == null)
                return false;

            return true;
        }

        /// <summary>
        /// Creates the "Stats" collection and one layout-specific window in it, then returns the
        /// collection, also stored in StatsGroup, or null. A non-null desktop_in is used instead of
        /// the manager's desktop. Success depends only on the desktop and the collection. The
        /// Create*Window result is not examined, so a window that failed to add, which the creator
        /// logs, still yields a non-null return.
        /// </summary>
        public WindowGroup BuildStats(MessageWindowManager mwinp_in, CollectionManager desktop_in)
        {
            // Cleared first so that every early return below leaves StatsGroup null.
            StatsGroup = null;

            // Sanity
            if (mwinp_in == null)
            {
                Log2.Error("No mwinp");
                return null;
            }

            // Desktop
            CollectionManager desktop;
            // An explicit desktop wins. Only when desktop_in is null is the manager asked, and a
            // null answer there aborts before any collection is made.
            if (desktop_in != null)
                desktop = desktop_in;
            else
            {
                desktop = mwinp_in.GetDesktop();
                if (desktop == null)
                {
                    Log2.Error("Could not get default desktop");
                    return null;
                }
            }

            // Collection
            WindowGroup collection = desktop.AddCollection("Stats");
            // AddCollection's result alone decides between the building path and the error branch
            // at the end.
            if (collection != null)
            {
                // Records whether a creator has run, so that the tests further down act only when
                // none of the five exact matches did.
                bool did_one = false;

                // Check
                collection.SetLayout(mwinp_in.GetLayout());

                // Desktop layout?
                if (mwinp_in.GetLayout() == AppGame.Layout.Desktop)
                {
                    // CreateDesktopWindow sets the collection's layout to Desktop itself, the same
                    // value just applied from the manager.
                    CreateDesktopWindow(collection);
                    did_one = true;
                }

                // Phone portrait layout?
                if (mwinp_in.GetLayout() == AppGame.Layout.PhonePortrait)
                {
                    // Each of the five layout values matches exactly one of these tests, so for a
                    // given GetLayout result one creator runs. For example, PhonePortrait fails
                    // the desktop test, runs CreatePhonePortraitWindow here and sets did_one.
                    // Every later test then fails, either because the layout differs or because
                    // did_one is true.
                    CreatePhonePortraitWindow(collection);
                    did_one = true;
                }

                // Phone landscape layout?
                if (mwinp_in.GetLayout() == AppGame.Layout.PhoneLandscape)
                {
                    // The phone landscape window has the same header options as phone portrait but
                    // sits at y 55 with height 425.
                    CreatePhoneLandscapeWindow(collection);
                    did_one = true;
                }

                // Tablet portrait layout?
                if (mwinp_in.GetLayout() == AppGame.Layout.TabletPortrait)
                {
                    // Tablet portrait has its own creator and controls, which place the content
                    // lower than phone portrait does.
                    CreateTabletPortraitWindow(collection);
                    did_one = true;
                }

                // Tablet landscape layout?
                if (mwinp_in.GetLayout() == AppGame.Layout.TabletLandscape)
                {
                    // Tablet landscape gets its own window at y 40 with height 440, whose bottom
                    // edge is again at 480.
                    CreateTabletLandscapeWindow(collection);
                    did_one = true;
                }

                // Alternatives
                if (!did_one && mwinp_in.GetLayout() == AppGame.Layout.TabletPortrait)
                {
                    CreatePhonePortraitWindow(collection);
                    did_one = true;
                }

                if (!did_one && mwinp_in.GetLayout() == AppGame.Layout.TabletLandscape)
                {
                    CreatePhoneLandscapeWindow(collection);
                    did_one = true;
                }

                if(!did_one)
                {
                    // Runs for any layout value outside the five tested above. CreateDesktopWindow
                    // then sets the collection's layout to Desktop, replacing the manager's layout
                    // applied earlier, so the collection records the layout that was actually
                    // built.
                    CreateDesktopWindow(collection);
                    did_one = true;
                }
            }
            else
            {
                // Nothing was created, so StatsGroup stays null from the reset at the top.
                Log2.Error("Could not create collection 'Stats'");
                return null;
            }

            // Ok
            StatsGroup = collection;
            // Reached only with a non-null collection, after exactly one creator has been called
            // on it.
            return collection;
        }

        /// <summary>
        /// Adds the controls for layout_in to an existing window. It creates no window or
        /// collection and touches neither MainWindow nor StatsGroup. It returns false only for a
        /// null window: the trailing desktop branch makes sure some Add*Controls method runs, so
        /// set is true in every other case. A false result from that method, meaning some controls
        /// are missing, is not passed on. The control fields end up pointing into window_in.
        /// </summary>
        public bool BuildLayout(AppGame.Layout layout_in, Window window_in)
        {
            if (window_in == null)
            {
                // A null window is reported through ReportDoesNotExist with a null argument, not
                // through Log2.Error as the other null checks in this class are.
                Log2.ReportDoesNotExist(null);
                return false;
            }

            // Layout-modal edits
            bool set = false;

            // Desktop layout?
            if (layout_in == AppGame.Layout.Desktop)
            {
                // Selection works as in BuildStats, one exact match per layout value, but calls
                // the Add*Controls methods directly on window_in.
                AddDesktopControls(window_in);
                set = true;
            }

            // Phone portrait layout?
            if (layout_in == AppGame.Layout.PhonePortrait)
            {
                AddPhonePortraitControls(window_in);
                set = true;
            }

            // Phone landscape layout?
            if (layout_in == AppGame.Layout.PhoneLandscape)
            {
                AddPhoneLandscapeControls(window_in);
                set = true;
            }

            // Tablet portrait layout?
            if (layout_in == AppGame.Layout.TabletPortrait)
            {
                AddTabletPortraitControls(window_in);
                set = true;
            }

            // Tablet landscape layout?
            if (layout_in == AppGame.Layout.TabletLandscape)
            {
                AddTabletLandscapeControls(window_in);
                set = true;
            }

            // Alternatives
            if (!set && layout_in == AppGame.Layout.TabletPortrait)
            {
                AddPhonePortraitControls(window_in);
                set = true;
            }

            if (!set && layout_in == AppGame.Layout.TabletLandscape)
            {
                AddPhoneLandscapeControls(window_in);
                set = true;
            }

            if (!set)
            {
                // Any layout value outside the five gets the same controls CreateDesktopWindow
                // adds, with coordinates laid out for its 640 × 480 window.
                AddDesktopControls(window_in);
                set = true;
            }

            // Always true here, since the final branch sets it whenever nothing earlier did.
            return set;
        }

        // Desktop
        public Window CreateDesktopWindow(WindowGroup collection_in)
        {
            // Builds the desktop window, which has no title bar, hide button or extra button, and
            // then its controls. It returns the window, or null only when AddWindow fails.
            // collection_in is dereferenced without a check, so it must be non-null. MainWindow is
            // cleared first so a failed add leaves it null.
            MainWindow = null;

            // Populate startup info
            Window.WindowOptions start_info = new Window.WindowOptions
            {
                Placement = Window.WindowPlacement.Default,
                X = 0.0F,
                Y = 0.0F,
                Width = 640.0F,
                Height = 480.0F,
                DragMode = Window.DragMode.None,
                HasTitleBar = false,
                HasHideButton = false,
                HasExtraButton = false,
                BackgroundTexture = "MWIN_TEXBUT_NONE",
                HideTexture = null,
                ExtraTexture = null,
                BorderTexture = "MWIN_TEXBUT_NONE",
                Font = "MWIN_FONT_DEFAULT",
                Title = null,
                HideButtonText = null,
                ExtraButtonText = null,
                TitleKey = null,
                HideButtonToken = null,
                ExtraButtonToken = null
            };
            
            // Set layout
            collection_in.SetLayout(AppGame.Layout.Desktop);

            // Add main window
            MainWindow = collection_in.AddWindow("MainWin", in start_info);

            // Sanity
            if (MainWindow == null)
            {
                // Returning here skips AddDesktopControls. The control fields therefore keep
                // whatever the previous build left in them, since only the Add*Controls methods
                // clear them.
                Log2.Error("Could not add window");
                return null;
            }

            // Set depth, position, size & colour
            MainWindow.SetColour(1.0F, 1.0F, 1.0F, 1.0F);
            // The colour set just above is fully opaque white; the phone and tablet windows use
            // alpha 0.8.
            MainWindow.SetScale(1.0F, 1.0F);
            // Left alignment differs from the centred alignment of the phone and tablet windows.
            MainWindow.SetAlignment(TextRenderer.HorizontalAlignment.Left);
            // Both scroll limits are zero, as for every window this class creates.
            MainWindow.SetScrollRange(0.0F, 0.0F);

            // Add buttons & text
            if (!AddDesktopControls(MainWindow))
            {
                // A partial failure is logged but not fatal. The window is still linked back and
                // returned with whichever controls were created, and the missing ones' fields are
                // null.
                Log2.Error("Could not add buttons to window");
            }

            // Give window link back to this
            MainWindow.SetPopupMenu(this);

            return MainWindow;
        }

        // Desktop
        public bool AddDesktopControls(Window window_in)
        {
            // Clears the 25 fields this method fills, so a control that fails to be created ends
            // up null rather than still pointing at one from an earlier build. TitleLabel,
            // Background and DoneButton are not among them and keep their previous values.
            BackgroundPanel = null; WonLostLabel = null; PieBackground = null; WonLostPieChart = null; WonColorSwatch = null; LostColorSwatch = null; WonLabel = null;
            WonCount = null; WonPercent = null; LostLabel = null; LostCount = null; LostPercent = null; WinLostDivider = null; TotalLabel = null; TotalCount = null;
            PieSetBox = null; WonLostHistoryLabel = null; GraphBackground = null; GraphWidget = null; GraphSetBox = null; ResetButton = null; PieNoDataLabel = null;
            GraphNoDataLabel = null; GraphPercentButton = null; GraphTimesButton = null;

            // Sanity
            if (window_in == null)
            {
                // A null window fails before any control is added, but after the fields above are
                // already cleared.
                Log2.Error("No window");
                return false;
            }

            // Add all buttons & text
            bool error = false;

            // Temp background
            BackgroundPanel = window_in.GetFirstGroup().AddControl("TempBg", Control.ControlKind.Text2, "Back2", "", (float)215.0F, (float)105.0F, (float)410.0F, (float)320.0F);
            // Every control here follows one pattern: AddControl(name, kind, texture, text, x, y,
            // width, height) on the window's first group, then font, colour, scale and alignment
            // if the control exists. A null result only sets error, so the remaining controls are
            // still attempted and one failure is reported at the end. GetFirstGroup is called for
            // each control and its result is not checked.
            if (BackgroundPanel != null)
            {
                BackgroundPanel.SetFont("Main");
                BackgroundPanel.SetColour(1.0F, 1.0F, 1.0F, 0.8F);
                BackgroundPanel.SetScale(1.0F, 1.0F);
                BackgroundPanel.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            }
            else
                error = true;

            // Won/Lost text
            WonLostLabel = window_in.GetFirstGroup().AddControl("WonLostText", Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Games Won / Lost", 228.56F, 112.0F, 303.0F, 23.0F);
            // Heading at x 228.56, the left edge shared by the pie and graph panels, and
            // left-aligned to match. It runs from y 112 to 135 (112 + 23), ending exactly where
            // the pie panel begins.
            if (WonLostLabel != null)
            {
                WonLostLabel.SetFont("Main");
                WonLostLabel.SetColour(1.0F, 1.0F, 1.0F, 0.8F);
                WonLostLabel.SetScale(1.0F, 1.0F);
                WonLostLabel.SetAlignment(TextRenderer.HorizontalAlignment.Left);
                WonLostLabel.SetTextKey("Stats_WonLostText");
            }
            else
                error = true;

            // Pie background
            PieBackground = window_in.GetFirstGroup().AddControl("PieBg", Control.ControlKind.Text2, "Black", "", (float)228.56F, (float)135.0F, (float)382.4F, (float)86.0F);
            // Dark panel that uses the Black texture. Its right edge is 228.56 + 382.4 = 610.96.
            // The pie set box, graph background and graph set box reuse exactly this x and width,
            // so the four stack as one column.
            if (PieBackground != null)
            {
                PieBackground.SetFont("Main");
                PieBackground.SetColour(1.0F, 1.0F, 1.0F, 0.8F);
                PieBackground.SetScale(1.0F, 1.0F);
                PieBackground.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            }
            else
                error = true;

            // Win/Loss pie
            WonLostPieChart = window_in.GetFirstGroup().AddControl("WonLostPie", Control.ControlKind.PieChart, "MWIN_TEXBUT_NONE", "", (float)288.0F, (float)149.0F, (float)61.0F, (float)58.0F);
            // The 61 × 58 pie at (288, 149) covers y 149–207, inside the panel's y range of
            // 135–221.
            if (WonLostPieChart != null)
            {
                WonLostPieChart.SetFont("Main");
                WonLostPieChart.SetColour(1.0F, 1.0F, 1.0F, 0.8F);
                WonLostPieChart.SetScale(1.0F, 1.0F);
                WonLostPieChart.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            }
            else
                error = true;

            // Won colour box
            WonColorSwatch = window_in.GetFirstGroup().AddControl("WonCol", Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "", (float)375.0F, (float)150.0F, (float)21.0F, (float)15.0F);
            // The swatches sit one above the other at x 375, at y 150 and 167, each 15 high, which
            // leaves 2 units between them. Both have empty text.
            if (WonColorSwatch != null)
            {
                WonColorSwatch.SetFont("Main");
                WonColorSwatch.SetColour(1.0F, 1.0F, 1.0F, 0.8F);
                WonColorSwatch.SetScale(1.0F, 1.0F);
                WonColorSwatch.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            }
            else
                error = true;

            // Lost colour box
            LostColorSwatch = window_in.GetFirstGroup().AddControl("LostCol", Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "", (float)375.0F, (float)167.0F, (float)21.0F, (float)15.0F);
            // The lost swatch is aligned with the Lost row at y 168, 1 unit above it.
            if (LostColorSwatch != null)
            {
                LostColorSwatch.SetFont("Main");
                LostColorSwatch.SetColour(1.0F, 1.0F, 1.0F, 0.8F);
                LostColorSwatch.SetScale(1.0F, 1.0F);
                LostColorSwatch.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            }
            else
                error = true;

            // Won text
            WonLabel = window_in.GetFirstGroup().AddControl("WonText", Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Won:", (float)370.0F, (float)150.0F, (float)75.0F, (float)15.0F);
            // Won row at y 150: the label starts at x 370 and is 75 wide, the count starts at 443
            // and the percentage at 498. The label carries a text key, while the count and
            // percentage carry none.
            if (WonLabel != null)
            {
                WonLabel.SetFont("Main");
                WonLabel.SetColour(1.0F, 1.0F, 1.0F, 0.8F);
                WonLabel.SetScale(1.0F, 1.0F);
                WonLabel.SetAlignment(TextRenderer.HorizontalAlignment.Center);
                WonLabel.SetTextKey("Stats_WonText");
            }
            else
                error = true;

            // Won number
            WonCount = window_in.GetFirstGroup().AddControl("WonNum", Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "22", (float)443.0F, (float)150.0F, (float)47.0F, (float)15.0F);
            // The literal texts of the count and percentage controls agree with each other: 22 won
            // + 11 lost = 33 total, and 22/33 ≈ 66.7% and 11/33 ≈ 33.3% round to the "(67%)" and
            // "(33%)" shown.
            if (WonCount != null)
            {
                WonCount.SetFont("Main");
                WonCount.SetColour(1.0F, 1.0F, 1.0F, 0.8F);
                WonCount.SetScale(1.0F, 1.0F);
                WonCount.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            }
            else
                error = true;

            // Won percentage
            WonPercent = window_in.GetFirstGroup().AddControl("WonPerc", Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "(67%)", (float)498.0F, (float)150.0F, (float)55.0F, (float)15.0F);
            if (WonPercent != null)
            {
                WonPercent.SetFont("Main");
                WonPercent.SetColour(1.0F, 1.0F, 1.0F, 0.8F);
                WonPercent.SetScale(1.0F, 1.0F);
                WonPercent.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            }
            else
                error = true;

            // Lost text
            LostLabel = window_in.GetFirstGroup().AddControl("LostText", Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Lost:", (float)370.0F, (float)168.0F, (float)75.0F, (float)15.0F);
            // Lost row at y 168, 18 below the won row, with the same x positions and widths.
            if (LostLabel != null)
            {
                LostLabel.SetFont("Main");
                LostLabel.SetColour(1.0F, 1.0F, 1.0F, 0.8F);
                LostLabel.SetScale(1.0F, 1.0F);
                LostLabel.SetAlignment(TextRenderer.HorizontalAlignment.Center);
                LostLabel.SetTextKey("Stats_LostText");
            }
            else
                error = true;

            // Lost number
            LostCount = window_in.GetFirstGroup().AddControl("LostNum", Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "11", (float)443.0F, (float)168.0F, (float)47.0F, (float)15.0F);
            if (LostCount != null)
            {
                LostCount.SetFont("Main");
                LostCount.SetColour(1.0F, 1.0F, 1.0F, 0.8F);
                LostCount.SetScale(1.0F, 1.0F);
                LostCount.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            }
            else
                error = true;

            // Lost percentage
            LostPercent = window_in.GetFirstGroup().AddControl("LostPerc", Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "(33%)", (float)498.0F, (float)168.0F, (float)55.0F, (float)15.0F);
            if (LostPercent != null)
            {
                LostPercent.SetFont("Main");
                LostPercent.SetColour(1.0F, 1.0F, 1.0F, 0.8F);
                LostPercent.SetScale(1.0F, 1.0F);
                LostPercent.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            }
            else
                error = true;

            // Win lost divider
            WinLostDivider = window_in.GetFirstGroup().AddControl("WinLostDiv", Control.ControlKind.Text2, "Back2", "", (float)376.0F, (float)186.0F, (float)117.0F, (float)2.0F);
            // A strip 2 units high at y 186, under the lost row, which ends at 168 + 15 = 183. It
            // uses the Back2 texture like the background panel.
            if (WinLostDivider != null)
            {
                WinLostDivider.SetFont("Main");
                WinLostDivider.SetColour(1.0F, 1.0F, 1.0F, 0.8F);
                WinLostDivider.SetScale(1.0F, 1.0F);
                WinLostDivider.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            }
            else
                error = true;

            // Total text
            TotalLabel = window_in.GetFirstGroup().AddControl("TotalText", Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Total:", (float)399.0F, (float)192.0F, (float)47.0F, (float)15.0F);
            // Total row at y 192, 4 units below the divider's bottom at 188. Its label starts at x
            // 399, not 370, and is only 47 wide.
            if (TotalLabel != null)
            {
                TotalLabel.SetFont("Main");
                TotalLabel.SetColour(1.0F, 1.0F, 1.0F, 0.8F);
                TotalLabel.SetScale(1.0F, 1.0F);
                TotalLabel.SetAlignment(TextRenderer.HorizontalAlignment.Center);
                TotalLabel.SetTextKey("Stats_TotalText");
            }
            else
                error = true;

            // Total number
            TotalCount = window_in.GetFirstGroup().AddControl("TotalNum", Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "33", (float)443.0F, (float)192.0F, (float)47.0F, (float)15.0F);
            if (TotalCount != null)
            {
                TotalCount.SetFont("Main");
                TotalCount.SetColour(1.0F, 1.0F, 1.0F, 0.8F);
                TotalCount.SetScale(1.0F, 1.0F);
                TotalCount.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            }
            else
                error = true;

            // Pie stats button
            PieSetBox = window_in.GetFirstGroup().AddControl("PieSet", Control.ControlKind.Input2, "MWIN_TEXBUT_DEFAULT", "", (float)228.56F, (float)221.0F, (float)382.4F, (float)21.0F);
            // Input2 kind. It starts at y 221, exactly where the pie panel ends (135 + 86), so the
            // two read as one block. Scale 0.9 and alpha 0.7 match the other interactive controls
            // in this layout, while labels use 1.0 and 0.8.
            if (PieSetBox != null)
            {
                PieSetBox.SetFont("Main");
                PieSetBox.SetColour(1.0F, 1.0F, 1.0F, 0.7F);
                PieSetBox.SetScale(0.9F, 0.9F);
                PieSetBox.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            }
            else
                error = true;

            // Wins/losses graph history text
            WonLostHistoryLabel = window_in.GetFirstGroup().AddControl("WonLostHistoryText", Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Percentage Won History", (float)228.56F, (float)266.0F, (float)260.0F, (float)23.0F);
            // Graph heading at y 266, 24 below the pie set box's bottom (221 + 21 = 242). It ends
            // at 289, where the graph panel starts.
            if (WonLostHistoryLabel != null)
            {
                WonLostHistoryLabel.SetFont("Main");
                WonLostHistoryLabel.SetColour(1.0F, 1.0F, 1.0F, 0.8F);
                WonLostHistoryLabel.SetScale(1.0F, 1.0F);
                WonLostHistoryLabel.SetAlignment(TextRenderer.HorizontalAlignment.Left);
                WonLostHistoryLabel.SetTextKey("Stats_WonLostHistoryText");
            }
            else
                error = true;

            // Graph background
            GraphBackground = window_in.GetFirstGroup().AddControl("GraphBg", Control.ControlKind.Text2, "Black", "", (float)228.56F, (float)289.0F, (float)382.4F, (float)103.0F);
            // Runs from y 289 to 392 (289 + 103). The graph set box below starts at 392, abutting
            // it as the pie pair does.
            if (GraphBackground != null)
            {
                GraphBackground.SetFont("Main");
                GraphBackground.SetColour(1.0F, 1.0F, 1.0F, 0.8F);
                GraphBackground.SetScale(1.0F, 1.0F);
                GraphBackground.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            }
            else
                error = true;

            // Graph
            GraphWidget = window_in.GetFirstGroup().AddGraph("Graph", "MWIN_TEXBUT_NONE", 288.96F, 300.0F, 282.02F, 63.0F);
            // The graph spans x 288.96–570.98 (288.96 + 282.02) and y 300–363, inside its panel.
            if (GraphWidget != null)
            {
                GraphWidget.SetFont("Main");
                GraphWidget.SetColour(1.0F, 1.0F, 1.0F, 0.7F);
                GraphWidget.SetScale(0.9F, 0.9F);
                GraphWidget.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            }
            else
                error = true;

            // Graph stats button
            GraphSetBox = window_in.GetFirstGroup().AddControl("GraphSet", Control.ControlKind.Input2, "MWIN_TEXBUT_DEFAULT", "", (float)228.56F, (float)392.0F, (float)382.4F, (float)21.0F);
            // Same kind, texture, width and settings as the pie set box; its bottom is at 392 + 21
            // = 413.
            if (GraphSetBox != null)
            {
                GraphSetBox.SetFont("Main");
                GraphSetBox.SetColour(1.0F, 1.0F, 1.0F, 0.7F);
                GraphSetBox.SetScale(0.9F, 0.9F);
                GraphSetBox.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            }
            else
                error = true;

            // Reset button
            ResetButton = window_in.GetFirstGroup().AddControl("Reset", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Reset", (float)565.96F, (float)113.87F, (float)45.0F, (float)19.0F);
            // Its right edge, 565.96 + 45 = 610.96, lines up with the panels' right edge, and it
            // sits at y 113.87 beside the heading. Scale 0.75 × 0.9 shrinks the text more
            // horizontally than vertically, as on the two graph buttons.
            if (ResetButton != null)
            {
                ResetButton.SetFont("Main");
                ResetButton.SetColour(1.0F, 1.0F, 1.0F, 0.7F);
                ResetButton.SetScale(0.75F, 0.9F);
                ResetButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
                ResetButton.SetTextKey("Stats_Reset");
            }
            else
                error = true;

            // Pie no data text
            PieNoDataLabel = window_in.GetFirstGroup().AddControl("PieNoDataText", Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "NOT ENOUGH DATA", (float)356.78F, (float)165.8F, (float)126.0F, (float)25.0F);
            // Covers x 356.78–482.78 and y 165.8–190.8, over the pie block.
            if (PieNoDataLabel != null)
            {
                PieNoDataLabel.SetFont("Main");
                PieNoDataLabel.SetColour(1.0F, 1.0F, 1.0F, 0.8F);
                PieNoDataLabel.SetScale(1.0F, 1.0F);
                PieNoDataLabel.SetAlignment(TextRenderer.HorizontalAlignment.Center);
                PieNoDataLabel.SetTextKey("Stats_PieNoDataText");
            }
            else
                error = true;

            // Graph no data text
            GraphNoDataLabel = window_in.GetFirstGroup().AddControl("GraphNoDataText", Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "NOT ENOUGH DATA", (float)356.73F, (float)329.46F, (float)126.0F, (float)21.0F);
            // Covers y 329.46–350.46, inside the graph panel's 289–392. It uses the key
            // Stats_GraphNoDataText; the phone and tablet builders give their graph message
            // Stats_PieNoDataText instead.
            if (GraphNoDataLabel != null)
            {
                GraphNoDataLabel.SetFont("Main");
                GraphNoDataLabel.SetColour(1.0F, 1.0F, 1.0F, 0.8F);
                GraphNoDataLabel.SetScale(1.0F, 1.0F);
                GraphNoDataLabel.SetAlignment(TextRenderer.HorizontalAlignment.Center);
                GraphNoDataLabel.SetTextKey("Stats_GraphNoDataText");
            }
            else
                error = true;

            // Graph Percs
            GraphPercentButton = window_in.GetFirstGroup().AddControl("GraphPercs", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "% Won", (float)495.0F, (float)267.0F, (float)50.0F, (float)19.0F);
            // Ends at 495 + 50 = 545. The Times button starts at 560.96 and ends at 610.96, the
            // panels' right edge, which leaves a gap of 15.96 between the two.
            if (GraphPercentButton != null)
            {
                GraphPercentButton.SetFont("Main");
                GraphPercentButton.SetColour(1.0F, 1.0F, 1.0F, 0.7F);
                GraphPercentButton.SetScale(0.75F, 0.9F);
                GraphPercentButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
                GraphPercentButton.SetTextKey("Stats_GraphPercs");
            }
            else
                error = true;

            // Graph times
            GraphTimesButton = window_in.GetFirstGroup().AddControl("GraphTimes", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Times", (float)560.96F, (float)267.0F, (float)50.0F, (float)19.0F);
            // Same size, texture and scaling as the percentage button; only the name, text, key
            // and x differ.
            if (GraphTimesButton != null)
            {
                GraphTimesButton.SetFont("Main");
                GraphTimesButton.SetColour(1.0F, 1.0F, 1.0F, 0.7F);
                GraphTimesButton.SetScale(0.75F, 0.9F);
                GraphTimesButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
                GraphTimesButton.SetTextKey("Stats_GraphTimes");
            }
            else
                error = true;

            // Return success
            if (error)
            {
                // One message covers any number of missing controls.
                Log2.Error("Could not add button(s) to window");
                return false;
            }

            return true;
        }

        // Phone portrait
        public Window CreatePhonePortraitWindow(WindowGroup collection_in)
        {
            // Unlike the desktop creator, this window has a title bar, hide and extra buttons,
            // default textures and the "Main" font. It sits at y 50 with height 430, so it ends at
            // 480 like the desktop window. The title and the two header button labels ("Back",
            // "Reset") come from these options, each with its key.
            MainWindow = null;

            // Populate startup info
            Window.WindowOptions start_info = new Window.WindowOptions
            {
                Placement = Window.WindowPlacement.Default,
                X = 0.0F,
                Y = 50.0F,
                Width = 640.0F,
                Height = 430.0F,
                DragMode = Window.DragMode.None,
                HasTitleBar = true,
                HasHideButton = true,
                HasExtraButton = true,
                BackgroundTexture = "MWIN_TEXBUT_DEFAULT",
                HideTexture = "MWIN_TEXBUT_DEFAULT",
                ExtraTexture = "MWIN_TEXBUT_DEFAULT",
                BorderTexture = "MWIN_TEXBUT_DEFAULT",
                Font = "Main",
                Title = "%1 Statistics",
                HideButtonText = "Back",
                ExtraButtonText = "Reset",
                TitleKey = "Stats_GamesStatistics",
                HideButtonToken = "Common_ButtonGoBack",
                ExtraButtonToken = "Stats_Reset"
            };
            
            // Set layout
            collection_in.SetLayout(AppGame.Layout.PhonePortrait);

            // Add main window
            MainWindow = collection_in.AddWindow("MainWin", in start_info);

            // Sanity
            if (MainWindow == null)
            {
                // Fails before any control is added, so the control fields keep their previous
                // values.
                Log2.Error("Could not add window");
                return null;
            }

            // Set depth, position, size & colour
            MainWindow.SetColour(1.0F, 1.0F, 1.0F, 0.8F);
            // The colour set just above has alpha 0.8, against the desktop window's opaque white,
            // and content is centred rather than left-aligned.
            MainWindow.SetScale(1.0F, 1.0F);
            MainWindow.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            MainWindow.SetScrollRange(0.0F, 0.0F);

            // Add buttons & text
            if (!AddPhonePortraitControls(MainWindow))
            {
                // Not fatal: the window is linked and returned even if some controls are missing.
                Log2.Error("Could not add buttons to window");
            }

            // Give window link back to this
            MainWindow.SetPopupMenu(this);

            return MainWindow;
        }

        // Phone portrait
        public bool AddPhonePortraitControls(Window window_in)
        {
            // Clears the 27 fields this builder fills. BackgroundPanel, which only the desktop
            // builder creates, is left as it was.
            TitleLabel = null; Background = null; WonLostLabel = null; PieBackground = null; WonLostPieChart = null; WonColorSwatch = null; LostColorSwatch = null;
            WonLabel = null; WonCount = null; WonPercent = null; LostLabel = null; LostCount = null; LostPercent = null; WinLostDivider = null; TotalLabel = null;
            TotalCount = null; PieSetBox = null; WonLostHistoryLabel = null; GraphBackground = null; GraphWidget = null; GraphSetBox = null; PieNoDataLabel = null;
            GraphNoDataLabel = null; GraphPercentButton = null; GraphTimesButton = null; ResetButton = null; DoneButton = null;

            // Sanity
            if (window_in == null)
            {
                // Returns after the fields have been cleared, so a null window leaves all 27 null.
                Log2.Error("No window");
                return false;
            }

            // Add all buttons & text
            bool error = false;

            // Title text
            TitleLabel = window_in.GetFirstGroup().AddControl("TitleText", Control.ControlKind.Button, "Back1", "Statistics", (float)20.0F, (float)15.0F , (float)199.92F, (float)36.19F);
            // Button kind with the text "Statistics" at scale 1.3, hidden as soon as it is
            // configured. It shares the rectangle (20, 15), 199.92 × 36.19, with Background and
            // DoneButton, and all three are hidden.
            if (TitleLabel != null)
            {
                TitleLabel.SetFont("Main");
                TitleLabel.SetColour(1.0F, 1.0F, 1.0F, 0.8F);
                TitleLabel.SetScale(1.3F, 1.3F);
                TitleLabel.SetAlignment(TextRenderer.HorizontalAlignment.Center);
                TitleLabel.Hide();
            }
            else
                error = true;

            // Window
            Background = window_in.GetFirstGroup().AddControl("Bg", Control.ControlKind.Button, "Back1", "", (float)20.0F, (float)15.0F, (float)199.92F, (float)36.19F);
            // Button kind with the Back1 texture and empty text, on the same rectangle as the
            // title; hidden as well.
            if (Background != null)
            {
                Background.SetFont("Main");
                Background.SetColour(1.0F, 1.0F, 1.0F, 0.8F);
                Background.SetScale(1.0F, 1.0F);
                Background.SetAlignment(TextRenderer.HorizontalAlignment.Center);
                Background.Hide();
            }
            else
                error = true;

            // Won/Lost text
            WonLostLabel = window_in.GetFirstGroup().AddControl("WonLostText", Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Games Won / Lost", (float)67.14F, (float)18.0F, (float)505.71F, (float)20.0F);
            // In this layout the controls left visible use alpha 0.7, and all of them use scale
            // 0.9 except the graph widget at 0.7. The desktop builder uses 0.8 and 1.0 for its
            // labels.
            if (WonLostLabel != null)
            {
                WonLostLabel.SetFont("Main");
                WonLostLabel.SetColour(1.0F, 1.0F, 1.0F, 0.7F);
                WonLostLabel.SetScale(0.9F, 0.9F);
                WonLostLabel.SetAlignment(TextRenderer.HorizontalAlignment.Center);
                WonLostLabel.SetTextKey("Stats_WonLostText");
            }
            else
                error = true;

            // Pie background
            PieBackground = window_in.GetFirstGroup().AddControl("PieBg", Control.ControlKind.Text2, "Black", "", (float)35.0F, (float)40.0F, (float)570.0F, (float)107.27F);
            // Spans x 35–605 (35 + 570), centred on the 640-wide window since 35 + 285 = 320. It
            // runs from y 40 to 147.27, and the heading above ends at 38 (18 + 20).
            if (PieBackground != null)
            {
                PieBackground.SetFont("Main");
                PieBackground.SetColour(1.0F, 1.0F, 1.0F, 0.7F);
                PieBackground.SetScale(0.9F, 0.9F);
                PieBackground.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            }
            else
                error = true;

            // Win/Loss pie
            WonLostPieChart = window_in.GetFirstGroup().AddControl("WonLostPie", Control.ControlKind.PieChart, "MWIN_TEXBUT_NONE", "", (float)45.0F, (float)50.0F, (float)160.0F, (float)89.0F);
            // At 160 × 89 this pie is much larger than the desktop one and fills most of the
            // panel's height (y 50–139).
            if (WonLostPieChart != null)
            {
                WonLostPieChart.SetFont("Main");
                WonLostPieChart.SetColour(1.0F, 1.0F, 1.0F, 0.7F);
                WonLostPieChart.SetScale(0.9F, 0.9F);
                WonLostPieChart.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            }
            else
                error = true;

            // Won colour box
            WonColorSwatch = window_in.GetFirstGroup().AddControl("WonCol", Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "", (float)209.67F, (float)55.0F, (float)27.33F, (float)23.0F);
            // Swatches at y 55 and 80, both x 209.67 and 27.33 wide.
            if (WonColorSwatch != null)
            {
                WonColorSwatch.SetFont("Main");
                WonColorSwatch.SetColour(1.0F, 1.0F, 1.0F, 0.7F);
                WonColorSwatch.SetScale(0.9F, 0.9F);
                WonColorSwatch.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            }
            else
                error = true;

            // Lost colour box
            LostColorSwatch = window_in.GetFirstGroup().AddControl("LostCol", Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "", (float)209.67F, (float)80.0F, (float)27.33F, (float)23.0F);
            if (LostColorSwatch != null)
            {
                LostColorSwatch.SetFont("Main");
                LostColorSwatch.SetColour(1.0F, 1.0F, 1.0F, 0.7F);
                LostColorSwatch.SetScale(0.9F, 0.9F);
                LostColorSwatch.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            }
            else
                error = true;

            // Won text
            WonLabel = window_in.GetFirstGroup().AddControl("WonText", Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Won:", (float)233.04F, (float)55.0F, (float)94.96F, (float)23.0F);
            // The Won, Lost and Total labels are right-aligned in a box ending at 233.04 + 94.96 =
            // 328. That leaves an 11-unit gap before the counts at x 339, so the text sits close
            // to its number.
            if (WonLabel != null)
            {
                WonLabel.SetFont("Main");
                WonLabel.SetColour(1.0F, 1.0F, 1.0F, 0.7F);
                WonLabel.SetScale(0.9F, 0.9F);
                WonLabel.SetAlignment(TextRenderer.HorizontalAlignment.Right);
                WonLabel.SetTextKey("Stats_WonText");
            }
            else
                error = true;

            // Won number
            WonCount = window_in.GetFirstGroup().AddControl("WonNum", Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "22", (float)339.0F, (float)55.0F, (float)76.0F, (float)23.0F);
            // Counts are 76 wide at x 339; the percentages start at 425, 10 units after each count
            // ends at 415.
            if (WonCount != null)
            {
                WonCount.SetFont("Main");
                WonCount.SetColour(1.0F, 1.0F, 1.0F, 0.7F);
                WonCount.SetScale(0.9F, 0.9F);
                WonCount.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            }
            else
                error = true;

            // Won percentage
            WonPercent = window_in.GetFirstGroup().AddControl("WonPerc", Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "(67%)", (float)425.0F, (float)55.0F, (float)94.0F, (float)23.0F);
            if (WonPercent != null)
            {
                WonPercent.SetFont("Main");
                WonPercent.SetColour(1.0F, 1.0F, 1.0F, 0.7F);
                WonPercent.SetScale(0.9F, 0.9F);
                WonPercent.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            }
            else
                error = true;

            // Lost text
            LostLabel = window_in.GetFirstGroup().AddControl("LostText", Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Lost:", (float)233.04F, (float)85.0F, (float)94.96F, (float)23.0F);
            // Lost row at y 85, 30 below the won row.
            if (LostLabel != null)
            {
                LostLabel.SetFont("Main");
                LostLabel.SetColour(1.0F, 1.0F, 1.0F, 0.7F);
                LostLabel.SetScale(0.9F, 0.9F);
                LostLabel.SetAlignment(TextRenderer.HorizontalAlignment.Right);
                LostLabel.SetTextKey("Stats_LostText");
            }
            else
                error = true;

            // Lost number
            LostCount = window_in.GetFirstGroup().AddControl("LostNum", Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "11", (float)339.0F, (float)85.0F, (float)76.0F, (float)23.0F);
            if (LostCount != null)
            {
                LostCount.SetFont("Main");
                LostCount.SetColour(1.0F, 1.0F, 1.0F, 0.7F);
                LostCount.SetScale(0.9F, 0.9F);
                LostCount.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            }
            else
                error = true;

            // Lost percentage
            LostPercent = window_in.GetFirstGroup().AddControl("LostPerc", Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "(33%)", (float)425.0F, (float)85.0F, (float)94.0F, (float)23.0F);
            if (LostPercent != null)
            {
                LostPercent.SetFont("Main");
                LostPercent.SetColour(1.0F, 1.0F, 1.0F, 0.7F);
                LostPercent.SetScale(0.9F, 0.9F);
                LostPercent.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            }
            else
                error = true;

            // Win lost divider
            WinLostDivider = window_in.GetFirstGroup().AddControl("WinLostDiv", Control.ControlKind.Text2, "Back2", "", (float)241.0F, (float)110.0F, (float)296.0F, (float)5.0F);
            // Five units high at y 110, so it ends at 115, exactly where the Total row starts.
            if (WinLostDivider != null)
            {
                WinLostDivider.SetFont("Main");
                WinLostDivider.SetColour(1.0F, 1.0F, 1.0F, 0.7F);
                WinLostDivider.SetScale(0.9F, 0.9F);
                WinLostDivider.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            }
            else
                error = true;

            // Total text
            TotalLabel = window_in.GetFirstGroup().AddControl("TotalText", Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Total:", (float)233.04F, (float)115.0F, (float)94.96F, (float)23.0F);
            if (TotalLabel != null)
            {
                TotalLabel.SetFont("Main");
                TotalLabel.SetColour(1.0F, 1.0F, 1.0F, 0.7F);
                TotalLabel.SetScale(0.9F, 0.9F);
                TotalLabel.SetAlignment(TextRenderer.HorizontalAlignment.Right);
                TotalLabel.SetTextKey("Stats_TotalText");
            }
            else
                error = true;

            // Total number
            TotalCount = window_in.GetFirstGroup().AddControl("TotalNum", Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "33", (float)339.0F, (float)115.0F, (float)76.0F, (float)23.0F);
            if (TotalCount != null)
            {
                TotalCount.SetFont("Main");
                TotalCount.SetColour(1.0F, 1.0F, 1.0F, 0.7F);
                TotalCount.SetScale(0.9F, 0.9F);
                TotalCount.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            }
            else
                error = true;

            // Pie stats button
            PieSetBox = window_in.GetFirstGroup().AddControl("PieSet", Control.ControlKind.Input2, "MWIN_TEXBUT_DEFAULT", "", (float)20.0F, (float)150.0F, (float)600.0F, (float)45.0F);
            // Spans x 20–620, wider than the pie panel above it. It starts at y 150, 2.73 below
            // the panel's bottom (40 + 107.27 = 147.27). Auto-fit is enabled on it, as on the
            // graph set box and both graph buttons in this layout.
            if (PieSetBox != null)
            {
                PieSetBox.SetAutoFit(true);
                PieSetBox.SetFont("Main");
                PieSetBox.SetColour(1.0F, 1.0F, 1.0F, 0.7F);
                PieSetBox.SetScale(0.9F, 0.9F);
                PieSetBox.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            }
            else
                error = true;

            // Wins/losses graph history text
            WonLostHistoryLabel = window_in.GetFirstGroup().AddControl("WonLostHistoryText", Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Percentage Won History", (float)66.14F, (float)213.0F, (float)505.71F, (float)20.0F);
            // Heading from y 213 to 233, just above the graph panel at 235. Its x of 66.14 is 1
            // less than the 67.14 the landscape and tablet headings use.
            if (WonLostHistoryLabel != null)
            {
                WonLostHistoryLabel.SetFont("Main");
                WonLostHistoryLabel.SetColour(1.0F, 1.0F, 1.0F, 0.7F);
                WonLostHistoryLabel.SetScale(0.9F, 0.9F);
                WonLostHistoryLabel.SetAlignment(TextRenderer.HorizontalAlignment.Center);
                WonLostHistoryLabel.SetTextKey("Stats_WonLostHistoryText");
            }
            else
                error = true;

            // Graph background
            GraphBackground = window_in.GetFirstGroup().AddControl("GraphBg", Control.ControlKind.Text2, "Black", "", (float)15.0F, (float)235.0F, (float)500.0F, (float)120.0F);
            // Graph panel from x 15 to 515 and y 235 to 355, which leaves the strip x 520–625 for
            // the two graph buttons.
            if (GraphBackground != null)
            {
                GraphBackground.SetFont("Main");
                GraphBackground.SetColour(1.0F, 1.0F, 1.0F, 0.7F);
                GraphBackground.SetScale(0.9F, 0.9F);
                GraphBackground.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            }
            else
                error = true;

            // Graph
            GraphWidget = window_in.GetFirstGroup().AddGraph("Graph", "MWIN_TEXBUT_NONE", 109.0F, 249.0F, 343.0F, 96.0F);
            // Graph at x 109–452 and y 249–345, at scale 0.7, the only visible control here below
            // 0.9.
            if (GraphWidget != null)
            {
                GraphWidget.SetFont("Main");
                GraphWidget.SetColour(1.0F, 1.0F, 1.0F, 0.7F);
                GraphWidget.SetScale(0.7F, 0.7F);
                GraphWidget.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            }
            else
                error = true;

            // Graph stats button
            GraphSetBox = window_in.GetFirstGroup().AddControl("GraphSet", Control.ControlKind.Input2, "MWIN_TEXBUT_DEFAULT", "", (float)20.0F, (float)360.0F, (float)600.0F, (float)45.0F);
            // Spans y 360–405, ending 25 above the window's 430 height.
            if (GraphSetBox != null)
            {
                GraphSetBox.SetAutoFit(true);
                GraphSetBox.SetFont("Main");
                GraphSetBox.SetColour(1.0F, 1.0F, 1.0F, 0.7F);
                GraphSetBox.SetScale(0.9F, 0.9F);
                GraphSetBox.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            }
            else
                error = true;

            // Pie no data text
            PieNoDataLabel = window_in.GetFirstGroup().AddControl("PieNoDataText", Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "NOT ENOUGH DATA", (float)180.08F, (float)227.0F - 147.0F, (float)279.85F, (float)28.0F);
            // Its y is written as 227 − 147 = 80, which places it inside the pie panel
            // (40–147.27). The x of 180.08 plus half of 279.85 gives ≈ 320, centring it on the
            // window.
            if (PieNoDataLabel != null)
            {
                PieNoDataLabel.SetFont("Main");
                PieNoDataLabel.SetColour(1.0F, 1.0F, 1.0F, 0.7F);
                PieNoDataLabel.SetScale(0.9F, 0.9F);
                PieNoDataLabel.SetAlignment(TextRenderer.HorizontalAlignment.Center);
                PieNoDataLabel.SetTextKey("Stats_PieNoDataText");
            }
            else
                error = true;

            // Graph no data text
            GraphNoDataLabel = window_in.GetFirstGroup().AddControl("GraphNoDataText", Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "NOT ENOUGH DATA", (float)115.0F, (float)380.0F - 100.0F, (float)300.0F, (float)28.0F);
            // y = 380 − 100 = 280, inside the graph panel's 235–355. The key set on it is
            // Stats_PieNoDataText, the same as the pie message; the literal text is identical as
            // well.
            if (GraphNoDataLabel != null)
            {
                GraphNoDataLabel.SetFont("Main");
                GraphNoDataLabel.SetColour(1.0F, 1.0F, 1.0F, 0.7F);
                GraphNoDataLabel.SetScale(0.9F, 0.9F);
                GraphNoDataLabel.SetAlignment(TextRenderer.HorizontalAlignment.Center);
                GraphNoDataLabel.SetTextKey("Stats_PieNoDataText");
            }
            else
                error = true;

            // Graph Percs
            GraphPercentButton = window_in.GetFirstGroup().AddControl("GraphPercs", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "% Won", (float)520.0F, (float)235.0F, (float)105.0F, (float)45.0F);
            // Stacked to the right of the graph panel: x 520 to 625, this one at y 235–280 and
            // Times at 285–330.
            if (GraphPercentButton != null)
            {
                GraphPercentButton.SetAutoFit(true);
                GraphPercentButton.SetFont("Main");
                GraphPercentButton.SetColour(1.0F, 1.0F, 1.0F, 0.7F);
                GraphPercentButton.SetScale(0.9F, 0.9F);
                GraphPercentButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
                GraphPercentButton.SetTextKey("Stats_GraphPercs");
            }
            else
                error = true;

            // Graph times
            GraphTimesButton = window_in.GetFirstGroup().AddControl("GraphTimes", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Times", (float)520.0F, (float)285.0F, (float)105.0F, (float)45.0F);
            // Same auto-fit, colour and scale as the percentage button, 50 units lower.
            if (GraphTimesButton != null)
            {
                GraphTimesButton.SetAutoFit(true);
                GraphTimesButton.SetFont("Main");
                GraphTimesButton.SetColour(1.0F, 1.0F, 1.0F, 0.7F);
                GraphTimesButton.SetScale(0.9F, 0.9F);
                GraphTimesButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
                GraphTimesButton.SetTextKey("Stats_GraphTimes");
            }
            else
                error = true;

            // Reset button
            ResetButton = window_in.GetFirstGroup().AddControl("Reset", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Reset", (float)525.0F, (float)15.0F, (float)101.36F, (float)35.66F);
            // Placed at the top right, x 525–626.36, and hidden right after setup; no pressed
            // state or text colour is set on it in this layout.
            if (ResetButton != null)
            {
                ResetButton.SetFont("Main");
                ResetButton.SetColour(1.0F, 1.0F, 1.0F, 0.7F);
                ResetButton.SetScale(0.9F, 0.9F);
                ResetButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
                ResetButton.Hide();
            }
            else
                error = true;

            // Done button
            DoneButton = window_in.GetFirstGroup().AddControl("Done", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Ok", (float)20.0F, (float)15.0F, (float)199.92F, (float)36.19F);
            // Labelled "Ok", on the same rectangle as the hidden title and background, and hidden
            // too.
            if (DoneButton != null)
            {
                DoneButton.SetFont("Main");
                DoneButton.SetColour(1.0F, 1.0F, 1.0F, 0.8F);
                DoneButton.SetScale(1.0F, 1.0F);
                DoneButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
                DoneButton.Hide();
            }
            else
                error = true;

            // Return success
            if (error)
            {
                // Missing controls leave their fields null; the caller only logs this.
                Log2.Error("Could not add button(s) to window");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Same window options as the phone portrait creator except position: y 55 and height 425,
        /// again ending at 480. It sets the collection's layout to PhoneLandscape and fills the
        /// window with AddPhoneLandscapeControls. A failed AddWindow returns null with MainWindow
        /// left null.
        /// </summary>
        public Window CreatePhoneLandscapeWindow(WindowGroup collection_in)
        {
            MainWindow = null;

            // Populate startup info
            Window.WindowOptions start_info = new Window.WindowOptions
            {
                Placement = Window.WindowPlacement.Default,
                X = 0.0F,
                Y = 55.0F,
                Width = 640.0F,
                Height = 425.0F,
                DragMode = Window.DragMode.None,
                HasTitleBar = true,
                HasHideButton = true,
                HasExtraButton = true,
                BackgroundTexture = "MWIN_TEXBUT_DEFAULT",
                HideTexture = "MWIN_TEXBUT_DEFAULT",
                ExtraTexture = "MWIN_TEXBUT_DEFAULT",
                BorderTexture = "MWIN_TEXBUT_DEFAULT",
                Font = "Main",
                Title = "%1 Statistics",
                HideButtonText = "Back",
                ExtraButtonText = "Reset",
                TitleKey = "Stats_GamesStatistics",
                HideButtonToken = "Common_ButtonGoBack",
                ExtraButtonToken = "Stats_Reset"
            };
            
            // Set layout
            collection_in.SetLayout(AppGame.Layout.PhoneLandscape);

            // Add main window
            MainWindow = collection_in.AddWindow("MainWin", in start_info);

            // Sanity
            if (MainWindow == null)
            {
                // No controls are added on this path, so the control fields keep their earlier
                // values.
                Log2.Error("Could not add window");
                return null;
            }

            // Set depth, position, size & colour
            MainWindow.SetColour(1.0F, 1.0F, 1.0F, 0.8F);
            // Like the other header windows: alpha 0.8, centred, with zero scroll range.
            MainWindow.SetScale(1.0F, 1.0F);
            MainWindow.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            MainWindow.SetScrollRange(0.0F, 0.0F);

            // Add buttons & text
            if (!AddPhoneLandscapeControls(MainWindow))
            {
                // Partial failure is logged but the window is still returned.
                Log2.Error("Could not add buttons to window");
            }

            // Give window link back to this
            MainWindow.SetPopupMenu(this);

            return MainWindow;
        }

        // Phone landscape
        public bool AddPhoneLandscapeControls(Window window_in)
        {
            // Clears the same 27 fields and creates the same set of controls as the portrait
            // builder. The differences are geometry and a few settings: content is centred in a
            // column from x 67.14 to 572.85, the set boxes and graph buttons have no auto-fit, and
            // the hidden Reset control is set pressed with its own text colour.
            TitleLabel = null; Background = null; WonLostLabel = null; PieBackground = null; WonLostPieChart = null; WonColorSwatch = null; LostColorSwatch = null;
            WonLabel = null; WonCount = null; WonPercent = null; LostLabel = null; LostCount = null; LostPercent = null; WinLostDivider = null; TotalLabel = null;
            TotalCount = null; PieSetBox = null; WonLostHistoryLabel = null; GraphBackground = null; GraphWidget = null; GraphSetBox = null; PieNoDataLabel = null;
            GraphNoDataLabel = null; GraphPercentButton = null; GraphTimesButton = null; ResetButton = null; DoneButton = null;

            // Sanity
            if (window_in == null)
            {
                // Fails after clearing, leaving every handle this builder owns null.
                Log2.Error("No window");
                return false;
            }

            // Add all buttons & text
            bool error = false;

            // Title text
            TitleLabel = window_in.GetFirstGroup().AddControl("TitleText", Control.ControlKind.Button, "Back1", "Statistics", (float)10.0F, (float)10.0F, (float)100.49F, (float)45.79F);
            // Title, background and done controls share the rectangle (10, 10), 100.49 × 45.79,
            // and are hidden.
            if (TitleLabel != null)
            {
                TitleLabel.SetFont("Main");
                TitleLabel.SetColour(1.0F, 1.0F, 1.0F, 0.8F);
                TitleLabel.SetScale(1.3F, 1.3F);
                TitleLabel.SetAlignment(TextRenderer.HorizontalAlignment.Center);
                TitleLabel.Hide();
            }
            else
                error = true;

            // Window
            Background = window_in.GetFirstGroup().AddControl("Bg", Control.ControlKind.Button, "Back1", "", (float)10.0F, (float)10.0F, (float)100.49F, (float)45.79F);
            if (Background != null)
            {
                Background.SetFont("Main");
                Background.SetColour(1.0F, 1.0F, 1.0F, 0.8F);
                Background.SetScale(1.0F, 1.0F);
                Background.SetAlignment(TextRenderer.HorizontalAlignment.Center);
                Background.Hide();
            }
            else
                error = true;

            // Won/Lost text
            WonLostLabel = window_in.GetFirstGroup().AddControl("WonLostText", Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Games Won / Lost", (float)67.14F, (float)9.0F, (float)505.71F, (float)30.0F);
            // 67.14 + 505.71 / 2 = 319.995, so this heading, the two panels and the two set boxes,
            // which share this x and width, are centred on the 640-wide window. The heading spans
            // y 9–39, just above the pie panel at 40.
            if (WonLostLabel != null)
            {
                WonLostLabel.SetFont("Main");
                WonLostLabel.SetColour(1.0F, 1.0F, 1.0F, 0.7F);
                WonLostLabel.SetScale(0.9F, 0.9F);
                WonLostLabel.SetAlignment(TextRenderer.HorizontalAlignment.Center);
                WonLostLabel.SetTextKey("Stats_WonLostText");
            }
            else
                error = true;

            // Pie background
            PieBackground = window_in.GetFirstGroup().AddControl("PieBg", Control.ControlKind.Text2, "Black", "", (float)67.14F, (float)40.0F, (float)505.71F, (float)107.27F);
            // Same y range as in portrait, 40–147.27, but confined to the centred column.
            if (PieBackground != null)
            {
                PieBackground.SetFont("Main");
                PieBackground.SetColour(1.0F, 1.0F, 1.0F, 0.7F);
                PieBackground.SetScale(0.9F, 0.9F);
                PieBackground.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            }
            else
                error = true;

            // Win/Loss pie
            WonLostPieChart = window_in.GetFirstGroup().AddControl("WonLostPie", Control.ControlKind.PieChart, "MWIN_TEXBUT_NONE", "", (float)128.0F, (float)50.0F, (float)75.0F, (float)89.0F);
            // A narrower pie than in portrait: 75 × 89 at x 128, inside the column that starts at
            // 67.14.
            if (WonLostPieChart != null)
            {
                WonLostPieChart.SetFont("Main");
                WonLostPieChart.SetColour(1.0F, 1.0F, 1.0F, 0.7F);
                WonLostPieChart.SetScale(0.9F, 0.9F);
                WonLostPieChart.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            }
            else
                error = true;

            // Won colour box
            WonColorSwatch = window_in.GetFirstGroup().AddControl("WonCol", Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "", (float)209.67F, (float)55.0F, (float)27.33F, (float)23.0F);
            // The swatch, label, count, percentage, divider and total geometry matches the
            // portrait builder exactly, so the rows sit at y 55, 85 and 115.
            if (WonColorSwatch != null)
            {
                WonColorSwatch.SetFont("Main");
                WonColorSwatch.SetColour(1.0F, 1.0F, 1.0F, 0.7F);
                WonColorSwatch.SetScale(0.9F, 0.9F);
                WonColorSwatch.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            }
            else
                error = true;

            // Lost colour box
            LostColorSwatch = window_in.GetFirstGroup().AddControl("LostCol", Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "", (float)209.67F, (float)80.0F, (float)27.33F, (float)23.0F);
            if (LostColorSwatch != null)
            {
                LostColorSwatch.SetFont("Main");
                LostColorSwatch.SetColour(1.0F, 1.0F, 1.0F, 0.7F);
                LostColorSwatch.SetScale(0.9F, 0.9F);
                LostColorSwatch.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            }
            else
                error = true;

            // Won text
            WonLabel = window_in.GetFirstGroup().AddControl("WonText", Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Won:", (float)233.04F, (float)55.0F, (float)94.96F, (float)23.0F);
            if (WonLabel != null)
            {
                WonLabel.SetFont("Main");
                WonLabel.SetColour(1.0F, 1.0F, 1.0F, 0.7F);
                WonLabel.SetScale(0.9F, 0.9F);
                WonLabel.SetAlignment(TextRenderer.HorizontalAlignment.Right);
                WonLabel.SetTextKey("Stats_WonText");
            }
            else
                error = true;

            // Won number
            WonCount = window_in.GetFirstGroup().AddControl("WonNum", Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "22", (float)339.0F, (float)55.0F, (float)76.0F, (float)23.0F);
            if (WonCount != null)
            {
                WonCount.SetFont("Main");
                WonCount.SetColour(1.0F, 1.0F, 1.0F, 0.7F);
                WonCount.SetScale(0.9F, 0.9F);
                WonCount.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            }
            else
                error = true;

            // Won percentage
            WonPercent = window_in.GetFirstGroup().AddControl("WonPerc", Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "(67%)", (float)425.0F, (float)55.0F, (float)94.0F, (float)23.0F);
            if (WonPercent != null)
            {
                WonPercent.SetFont("Main");
                WonPercent.SetColour(1.0F, 1.0F, 1.0F, 0.7F);
                WonPercent.SetScale(0.9F, 0.9F);
                WonPercent.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            }
            else
                error = true;

            // Lost text
            LostLabel = window_in.GetFirstGroup().AddControl("LostText", Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Lost:", (float)233.04F, (float)85.0F, (float)94.96F, (float)23.0F);
            if (LostLabel != null)
            {
                LostLabel.SetFont("Main");
                LostLabel.SetColour(1.0F, 1.0F, 1.0F, 0.7F);
                LostLabel.SetScale(0.9F, 0.9F);
                LostLabel.SetAlignment(TextRenderer.HorizontalAlignment.Right);
                LostLabel.SetTextKey("Stats_LostText");
            }
            else
                error = true;

            // Lost number
            LostCount = window_in.GetFirstGroup().AddControl("LostNum", Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "11", (float)339.0F, (float)85.0F, (float)76.0F, (float)23.0F);
            if (LostCount != null)
            {
                LostCount.SetFont("Main");
                LostCount.SetColour(1.0F, 1.0F, 1.0F, 0.7F);
                LostCount.SetScale(0.9F, 0.9F);
                LostCount.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            }
            else
                error = true;

            // Lost percentage
            LostPercent = window_in.GetFirstGroup().AddControl("LostPerc", Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "(33%)", (float)425.0F, (float)85.0F, (float)94.0F, (float)23.0F);
            if (LostPercent != null)
            {
                LostPercent.SetFont("Main");
                LostPercent.SetColour(1.0F, 1.0F, 1.0F, 0.7F);
                LostPercent.SetScale(0.9F, 0.9F);
                LostPercent.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            }
            else
                error = true;

            // Win lost divider
            WinLostDivider = window_in.GetFirstGroup().AddControl("WinLostDiv", Control.ControlKind.Text2, "Back2", "", (float)241.0F, (float)110.0F, (float)296.0F, (float)5.0F);
            // Ends at 115 (110 + 5), where the Total row starts.
            if (WinLostDivider != null)
            {
                WinLostDivider.SetFont("Main");
                WinLostDivider.SetColour(1.0F, 1.0F, 1.0F, 0.7F);
                WinLostDivider.SetScale(0.9F, 0.9F);
                WinLostDivider.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            }
            else
                error = true;

            // Total text
            TotalLabel = window_in.GetFirstGroup().AddControl("TotalText", Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Total:", (float)233.04F, (float)115.0F, (float)94.96F, (float)23.0F);
            if (TotalLabel != null)
            {
                TotalLabel.SetFont("Main");
                TotalLabel.SetColour(1.0F, 1.0F, 1.0F, 0.7F);
                TotalLabel.SetScale(0.9F, 0.9F);
                TotalLabel.SetAlignment(TextRenderer.HorizontalAlignment.Right);
                TotalLabel.SetTextKey("Stats_TotalText");
            }
            else
                error = true;

            // Total number
            TotalCount = window_in.GetFirstGroup().AddControl("TotalNum", Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "33", (float)339.0F, (float)115.0F, (float)76.0F, (float)23.0F);
            if (TotalCount != null)
            {
                TotalCount.SetFont("Main");
                TotalCount.SetColour(1.0F, 1.0F, 1.0F, 0.7F);
                TotalCount.SetScale(0.9F, 0.9F);
                TotalCount.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            }
            else
                error = true;

            // Pie stats button
            PieSetBox = window_in.GetFirstGroup().AddControl("PieSet", Control.ControlKind.Input2, "MWIN_TEXBUT_DEFAULT", "", (float)67.14F, (float)150.0F, (float)505.71F, (float)45.0F);
            // Same column as the panel, y 150–195, with no auto-fit, unlike the portrait builder.
            if (PieSetBox != null)
            {
                PieSetBox.SetFont("Main");
                PieSetBox.SetColour(1.0F, 1.0F, 1.0F, 0.7F);
                PieSetBox.SetScale(0.9F, 0.9F);
                PieSetBox.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            }
            else
                error = true;

            // Wins/losses graph history text
            WonLostHistoryLabel = window_in.GetFirstGroup().AddControl("WonLostHistoryText", Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Percentage Won History", (float)67.14F, (float)214.0F, (float)505.71F, (float)30.0F);
            // Heading from y 214 to 244, 1 unit above the graph panel.
            if (WonLostHistoryLabel != null)
            {
                WonLostHistoryLabel.SetFont("Main");
                WonLostHistoryLabel.SetColour(1.0F, 1.0F, 1.0F, 0.7F);
                WonLostHistoryLabel.SetScale(0.9F, 0.9F);
                WonLostHistoryLabel.SetAlignment(TextRenderer.HorizontalAlignment.Center);
                WonLostHistoryLabel.SetTextKey("Stats_WonLostHistoryText");
            }
            else
                error = true;

            // Graph background
            GraphBackground = window_in.GetFirstGroup().AddControl("GraphBg", Control.ControlKind.Text2, "Black", "", (float)67.14F, (float)245.0F, (float)505.71F, (float)115.0F);
            // Runs from y 245 to 360 and is scaled 0.7, while the pie panel in this layout uses
            // 0.9.
            if (GraphBackground != null)
            {
                GraphBackground.SetFont("Main");
                GraphBackground.SetColour(1.0F, 1.0F, 1.0F, 0.7F);
                GraphBackground.SetScale(0.7F, 0.7F);
                GraphBackground.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            }
            else
                error = true;

            // Graph
            GraphWidget = window_in.GetFirstGroup().AddGraph("Graph", "MWIN_TEXBUT_NONE", 133.0F, 261.0F, 391.0F, 84.0F);
            // Graph at x 133–524 and y 261–345, at scale 0.7.
            if (GraphWidget != null)
            {
                GraphWidget.SetFont("Main");
                GraphWidget.SetColour(1.0F, 1.0F, 1.0F, 0.7F);
                GraphWidget.SetScale(0.7F, 0.7F);
                GraphWidget.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            }
            else
                error = true;

            // Graph stats button
            GraphSetBox = window_in.GetFirstGroup().AddControl("GraphSet", Control.ControlKind.Input2, "MWIN_TEXBUT_DEFAULT", "", (float)67.14F, (float)360.0F, (float)505.71F, (float)45.0F);
            // Starts at y 360, where the panel ends (245 + 115), and reaches 405 within the
            // 425-high window.
            if (GraphSetBox != null)
            {
                GraphSetBox.SetFont("Main");
                GraphSetBox.SetColour(1.0F, 1.0F, 1.0F, 0.7F);
                GraphSetBox.SetScale(0.9F, 0.9F);
                GraphSetBox.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            }
            else
                error = true;

            // Pie no data text
            PieNoDataLabel = window_in.GetFirstGroup().AddControl("PieNoDataText", Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "NOT ENOUGH DATA", (float)180.08F, (float)227.0F - 147.0F, (float)279.85F, (float)28.0F);
            // Same position as in portrait: y 227 − 147 = 80, centred at x ≈ 320.
            if (PieNoDataLabel != null)
            {
                PieNoDataLabel.SetFont("Main");
                PieNoDataLabel.SetColour(1.0F, 1.0F, 1.0F, 0.7F);
                PieNoDataLabel.SetScale(0.9F, 0.9F);
                PieNoDataLabel.SetAlignment(TextRenderer.HorizontalAlignment.Center);
                PieNoDataLabel.SetTextKey("Stats_PieNoDataText");
            }
            else
                error = true;

            // Graph no data text
            GraphNoDataLabel = window_in.GetFirstGroup().AddControl("GraphNoDataText", Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "NOT ENOUGH DATA", (float)180.08F, (float)290.0F, (float)279.85F, (float)28.0F);
            // y 290 is given directly and lies inside the graph panel's 245–360. The key is again
            // Stats_PieNoDataText.
            if (GraphNoDataLabel != null)
            {
                GraphNoDataLabel.SetFont("Main");
                GraphNoDataLabel.SetColour(1.0F, 1.0F, 1.0F, 0.7F);
                GraphNoDataLabel.SetScale(0.9F, 0.9F);
                GraphNoDataLabel.SetAlignment(TextRenderer.HorizontalAlignment.Center);
                GraphNoDataLabel.SetTextKey("Stats_PieNoDataText");
            }
            else
                error = true;

            // Graph Percs
            GraphPercentButton = window_in.GetFirstGroup().AddControl("GraphPercs", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "% Won", (float)575.0F, (float)245.0F, (float)55.0F, (float)45.0F);
            // The buttons sit at x 575–630, 2.15 right of the column's edge at 572.85, at y
            // 245–290 for this one and 295–340 for Times.
            if (GraphPercentButton != null)
            {
                GraphPercentButton.SetFont("Main");
                GraphPercentButton.SetColour(1.0F, 1.0F, 1.0F, 0.7F);
                GraphPercentButton.SetScale(0.9F, 0.9F);
                GraphPercentButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
                GraphPercentButton.SetTextKey("Stats_GraphPercs");
            }
            else
                error = true;

            // Graph times
            GraphTimesButton = window_in.GetFirstGroup().AddControl("GraphTimes", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Times", (float)575.0F, (float)295.0F, (float)55.0F, (float)45.0F);
            // Same 55 × 45 size and settings as the percentage button.
            if (GraphTimesButton != null)
            {
                GraphTimesButton.SetFont("Main");
                GraphTimesButton.SetColour(1.0F, 1.0F, 1.0F, 0.7F);
                GraphTimesButton.SetScale(0.9F, 0.9F);
                GraphTimesButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
                GraphTimesButton.SetTextKey("Stats_GraphTimes");
            }
            else
                error = true;

            // Reset button
            ResetButton = window_in.GetFirstGroup().AddControl("Reset", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Reset", (float)15.0F, (float)15.0F, (float)60.0F, (float)45.79F);
            // SetPressed and SetTextColour are applied before Hide, so the hidden control carries
            // both. The desktop and phone portrait Reset controls get neither.
            if (ResetButton != null)
            {
                ResetButton.SetPressed(true);
                ResetButton.SetFont("Main");
                ResetButton.SetColour(1.0F, 1.0F, 1.0F, 0.7F);
                ResetButton.SetScale(0.9F, 0.9F);
                ResetButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
                ResetButton.SetTextColour((float)1.0F, (float)1.0F, (float)1.0F, (float)0.6981787F);
                ResetButton.Hide();
            }
            else
                error = true;

            // Done button
            DoneButton = window_in.GetFirstGroup().AddControl("Done", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Ok", (float)10.0F, (float)10.0F, (float)100.49F, (float)45.79F);
            // Shares the rectangle of the hidden title and background and is hidden the same way.
            if (DoneButton != null)
            {
                DoneButton.SetFont("Main");
                DoneButton.SetColour(1.0F, 1.0F, 1.0F, 0.8F);
                DoneButton.SetScale(1.0F, 1.0F);
                DoneButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
                DoneButton.Hide();
            }
            else
                error = true;

            // Return success
            if (error)
            {
                // Reported once for however many controls failed.
                Log2.Error("Could not add button(s) to window");
                return false;
            }

            return true;
        }

        // Tablet portrait
        public Window CreateTabletPortraitWindow(WindowGroup collection_in)
        {
            // Tablet portrait window at y 35 with height 445, ending at 480. Its header options
            // match the phone windows. It sets the collection's layout to TabletPortrait and uses
            // AddTabletPortraitControls.
            MainWindow = null;

            // Populate startup info
            Window.WindowOptions start_info = new Window.WindowOptions
            {
                Placement = Window.WindowPlacement.Default,
                X = 0.0F,
                Y = 35.0F,
                Width = 640.0F,
                Height = 445.0F,
                DragMode = Window.DragMode.None,
                HasTitleBar = true,
                HasHideButton = true,
                HasExtraButton = true,
                BackgroundTexture = "MWIN_TEXBUT_DEFAULT",
                HideTexture = "MWIN_TEXBUT_DEFAULT",
                ExtraTexture = "MWIN_TEXBUT_DEFAULT",
                BorderTexture = "MWIN_TEXBUT_DEFAULT",
                Font = "Main",
                Title = "%1 Statistics",
                HideButtonText = "Back",
                ExtraButtonText = "Reset",
                TitleKey = "Stats_GamesStatistics",
                HideButtonToken = "Common_ButtonGoBack",
                ExtraButtonToken = "Stats_Reset"
            };
            
            // Set layout
            collection_in.SetLayout(AppGame.Layout.TabletPortrait);

            // Add main window
            MainWindow = collection_in.AddWindow("MainWin", in start_info);

            // Sanity
            if (MainWindow == null)
            {
                // No controls are added when the window cannot be created.
                Log2.Error("Could not add window");
                return null;
            }

            // Set depth, position, size & colour
            MainWindow.SetColour(1.0F, 1.0F, 1.0F, 0.8F);
            // Window settings match the other header windows.
            MainWindow.SetScale(1.0F, 1.0F);
            MainWindow.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            MainWindow.SetScrollRange(0.0F, 0.0F);

            // Add buttons & text
            if (!AddTabletPortraitControls(MainWindow))
            {
                // Logged only; the window is still returned and linked.
                Log2.Error("Could not add buttons to window");
            }

            // Give window link back to this
            MainWindow.SetPopupMenu(this);

            return MainWindow;
        }

        // Tablet portrait
        public bool AddTabletPortraitControls(Window window_in)
        {
            // Tablet portrait has its own geometry. The title area is at (15, 5), 120 × 30.3, and
            // content sits 15 lower than in phone portrait: the pie panel starts at y 55 instead
            // of 40, and the rows are at 70, 100 and 130 instead of 55, 85 and 115.
            TitleLabel = null; Background = null; WonLostLabel = null; PieBackground = null; WonLostPieChart = null; WonColorSwatch = null; LostColorSwatch = null;
            WonLabel = null; WonCount = null; WonPercent = null; LostLabel = null; LostCount = null; LostPercent = null; WinLostDivider = null; TotalLabel = null;
            TotalCount = null; PieSetBox = null; WonLostHistoryLabel = null; GraphBackground = null; GraphWidget = null; GraphSetBox = null; PieNoDataLabel = null;
            GraphNoDataLabel = null; GraphPercentButton = null; GraphTimesButton = null; ResetButton = null; DoneButton = null;

            // Sanity
            if (window_in == null)
            {
                Log2.Error("No window");
                // The 27 fields are already null when this returns.
                return false;
            }

            // Add all buttons & text
            bool error = false;

            // No section comment marks it, but this is the hidden "Statistics" title. It is a
            // Button kind at scale 1.3 on the rectangle shared with Background and DoneButton.
            TitleLabel = window_in.GetFirstGroup().AddControl("TitleText", Control.ControlKind.Button, "Back1", "Statistics", (float)15.0F, (float)5.0F, (float)120.0F, (float)30.3F);
            if (TitleLabel != null)
            {
                TitleLabel.SetFont("Main");
                TitleLabel.SetColour(1.0F, 1.0F, 1.0F, 0.8F);
                TitleLabel.SetScale(1.3F, 1.3F);
                TitleLabel.SetAlignment(TextRenderer.HorizontalAlignment.Center);
                TitleLabel.Hide();
            }
            else
                error = true;

            // Window
            Background = window_in.GetFirstGroup().AddControl("Bg", Control.ControlKind.Button, "Back1", "", (float)15.0F, (float)5.0F, (float)120.0F, (float)30.3F);
            // Hidden background on the same rectangle as the title.
            if (Background != null)
            {
                Background.SetFont("Main");
                Background.SetColour(1.0F, 1.0F, 1.0F, 0.8F);
                Background.SetScale(1.0F, 1.0F);
                Background.SetAlignment(TextRenderer.HorizontalAlignment.Center);
                Background.Hide();
            }
            else
                error = true;

            // Won/Lost text
            WonLostLabel = window_in.GetFirstGroup().AddControl("WonLostText", Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Games Won / Lost", (float)67.14F, (float)38.0F, (float)505.71F, (float)15.0F);
            // Heading from y 38 to 53, just above the pie panel at 55.
            if (WonLostLabel != null)
            {
                WonLostLabel.SetFont("Main");
                WonLostLabel.SetColour(1.0F, 1.0F, 1.0F, 0.7F);
                WonLostLabel.SetScale(0.9F, 0.9F);
                WonLostLabel.SetAlignment(TextRenderer.HorizontalAlignment.Center);
                WonLostLabel.SetTextKey("Stats_WonLostText");
            }
            else
                error = true;

            // Pie background
            PieBackground = window_in.GetFirstGroup().AddControl("PieBg", Control.ControlKind.Text2, "Black", "", (float)47.5F, (float)55.0F, (float)545.0F, (float)107.27F);
            // Spans x 47.5–592.5 (47.5 + 545), centred since 47.5 + 272.5 = 320, and y 55–162.27.
            if (PieBackground != null)
            {
                PieBackground.SetFont("Main");
                PieBackground.SetColour(1.0F, 1.0F, 1.0F, 0.7F);
                PieBackground.SetScale(0.9F, 0.9F);
                PieBackground.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            }
            else
                error = true;

            // Win/Loss pie
            WonLostPieChart = window_in.GetFirstGroup().AddControl("WonLostPie", Control.ControlKind.PieChart, "MWIN_TEXBUT_NONE", "", (float)55.0F, (float)65.0F, (float)140.0F, (float)89.0F);
            // A 140 × 89 pie at (55, 65), within the panel.
            if (WonLostPieChart != null)
            {
                WonLostPieChart.SetFont("Main");
                WonLostPieChart.SetColour(1.0F, 1.0F, 1.0F, 0.7F);
                WonLostPieChart.SetScale(0.9F, 0.9F);
                WonLostPieChart.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            }
            else
                error = true;

            // Won colour box
            WonColorSwatch = window_in.GetFirstGroup().AddControl("WonCol", Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "", (float)209.67F, (float)70.0F, (float)27.33F, (float)23.0F);
            // Swatches at y 70 and 95, 15 lower than the phone layouts.
            if (WonColorSwatch != null)
            {
                WonColorSwatch.SetFont("Main");
                WonColorSwatch.SetColour(1.0F, 1.0F, 1.0F, 0.7F);
                WonColorSwatch.SetScale(0.9F, 0.9F);
                WonColorSwatch.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            }
            else
                error = true;

            // Lost colour box
            LostColorSwatch = window_in.GetFirstGroup().AddControl("LostCol", Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "", (float)209.67F, (float)95.0F, (float)27.33F, (float)23.0F);
            if (LostColorSwatch != null)
            {
                LostColorSwatch.SetFont("Main");
                LostColorSwatch.SetColour(1.0F, 1.0F, 1.0F, 0.7F);
                LostColorSwatch.SetScale(0.9F, 0.9F);
                LostColorSwatch.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            }
            else
                error = true;

            // Won text
            WonLabel = window_in.GetFirstGroup().AddControl("WonText", Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Won:", (float)233.04F, (float)70.0F, (float)94.96F, (float)23.0F);
            // The right-aligned label box again ends at 328, leaving 11 units before the count at
            // 339.
            if (WonLabel != null)
            {
                WonLabel.SetFont("Main");
                WonLabel.SetColour(1.0F, 1.0F, 1.0F, 0.7F);
                WonLabel.SetScale(0.9F, 0.9F);
                WonLabel.SetAlignment(TextRenderer.HorizontalAlignment.Right);
                WonLabel.SetTextKey("Stats_WonText");
            }
            else
                error = true;

            // Won number
            WonCount = window_in.GetFirstGroup().AddControl("WonNum", Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "22", (float)339.0F, (float)70.0F, (float)76.0F, (float)23.0F);
            if (WonCount != null)
            {
                WonCount.SetFont("Main");
                WonCount.SetColour(1.0F, 1.0F, 1.0F, 0.7F);
                WonCount.SetScale(0.9F, 0.9F);
                WonCount.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            }
            else
                error = true;

            // Won percentage
            WonPercent = window_in.GetFirstGroup().AddControl("WonPerc", Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "(67%)", (float)425.0F, (float)70.0F, (float)94.0F, (float)23.0F);
            if (WonPercent != null)
            {
                WonPercent.SetFont("Main");
                WonPercent.SetColour(1.0F, 1.0F, 1.0F, 0.7F);
                WonPercent.SetScale(0.9F, 0.9F);
                WonPercent.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            }
            else
                error = true;

            // Lost text
            LostLabel = window_in.GetFirstGroup().AddControl("LostText", Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Lost:", (float)233.04F, (float)100.0F, (float)94.96F, (float)23.0F);
            if (LostLabel != null)
            {
                LostLabel.SetFont("Main");
                LostLabel.SetColour(1.0F, 1.0F, 1.0F, 0.7F);
                LostLabel.SetScale(0.9F, 0.9F);
                LostLabel.SetAlignment(TextRenderer.HorizontalAlignment.Right);
                LostLabel.SetTextKey("Stats_LostText");
            }
            else
                error = true;

            // Lost number
            LostCount = window_in.GetFirstGroup().AddControl("LostNum", Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "11", (float)339.0F, (float)100.0F, (float)76.0F, (float)23.0F);
            if (LostCount != null)
            {
                LostCount.SetFont("Main");
                LostCount.SetColour(1.0F, 1.0F, 1.0F, 0.7F);
                LostCount.SetScale(0.9F, 0.9F);
                LostCount.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            }
            else
                error = true;

            // Lost percentage
            LostPercent = window_in.GetFirstGroup().AddControl("LostPerc", Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "(33%)", (float)425.0F, (float)100.0F, (float)94.0F, (float)23.0F);
            if (LostPercent != null)
            {
                LostPercent.SetFont("Main");
                LostPercent.SetColour(1.0F, 1.0F, 1.0F, 0.7F);
                LostPercent.SetScale(0.9F, 0.9F);
                LostPercent.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            }
            else
                error = true;

            // Win lost divider
            WinLostDivider = window_in.GetFirstGroup().AddControl("WinLostDiv", Control.ControlKind.Text2, "Back2", "", (float)241.0F, (float)125.0F, (float)296.0F, (float)5.0F);
            // Ends at 130 (125 + 5), where the Total row begins.
            if (WinLostDivider != null)
            {
                WinLostDivider.SetFont("Main");
                WinLostDivider.SetColour(1.0F, 1.0F, 1.0F, 0.7F);
                WinLostDivider.SetScale(0.9F, 0.9F);
                WinLostDivider.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            }
            else
                error = true;

            // Total text
            TotalLabel = window_in.GetFirstGroup().AddControl("TotalText", Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Total:", (float)233.04F, (float)130.0F, (float)94.96F, (float)23.0F);
            if (TotalLabel != null)
            {
                TotalLabel.SetFont("Main");
                TotalLabel.SetColour(1.0F, 1.0F, 1.0F, 0.7F);
                TotalLabel.SetScale(0.9F, 0.9F);
                TotalLabel.SetAlignment(TextRenderer.HorizontalAlignment.Right);
                TotalLabel.SetTextKey("Stats_TotalText");
            }
            else
                error = true;

            // Total number
            TotalCount = window_in.GetFirstGroup().AddControl("TotalNum", Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "33", (float)339.0F, (float)130.0F, (float)76.0F, (float)23.0F);
            if (TotalCount != null)
            {
                TotalCount.SetFont("Main");
                TotalCount.SetColour(1.0F, 1.0F, 1.0F, 0.7F);
                TotalCount.SetScale(0.9F, 0.9F);
                TotalCount.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            }
            else
                error = true;

            // Pie stats button
            PieSetBox = window_in.GetFirstGroup().AddControl("PieSet", Control.ControlKind.Input2, "MWIN_TEXBUT_DEFAULT", "", (float)15.0F, (float)165.0F, (float)610.0F, (float)30.0F);
            // Spans x 15–625 (15 + 610) and y 165–195, 2.73 below the panel's bottom at 162.27,
            // with auto-fit enabled.
            if (PieSetBox != null)
            {
                PieSetBox.SetAutoFit(true);
                PieSetBox.SetFont("Main");
                PieSetBox.SetColour(1.0F, 1.0F, 1.0F, 0.7F);
                PieSetBox.SetScale(0.9F, 0.9F);
                PieSetBox.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            }
            else
                error = true;

            // Wins/losses graph history text
            WonLostHistoryLabel = window_in.GetFirstGroup().AddControl("WonLostHistoryText", Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Percentage Won History", (float)67.14F, (float)233.0F, (float)505.71F, (float)15.0F);
            // Heading from y 233 to 248, 2 units above the graph panel.
            if (WonLostHistoryLabel != null)
            {
                WonLostHistoryLabel.SetFont("Main");
                WonLostHistoryLabel.SetColour(1.0F, 1.0F, 1.0F, 0.7F);
                WonLostHistoryLabel.SetScale(0.9F, 0.9F);
                WonLostHistoryLabel.SetAlignment(TextRenderer.HorizontalAlignment.Center);
                WonLostHistoryLabel.SetTextKey("Stats_WonLostHistoryText");
            }
            else
                error = true;

            // Graph background
            GraphBackground = window_in.GetFirstGroup().AddControl("GraphBg", Control.ControlKind.Text2, "Black", "", (float)20.0F, (float)250.0F, (float)503.34F, (float)121.93F);
            // Graph panel from x 20 to 523.34 and y 250 to 371.93. The graph buttons start just
            // past its right edge.
            if (GraphBackground != null)
            {
                GraphBackground.SetFont("Main");
                GraphBackground.SetColour(1.0F, 1.0F, 1.0F, 0.7F);
                GraphBackground.SetScale(0.9F, 0.9F);
                GraphBackground.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            }
            else
                error = true;

            // Graph
            GraphWidget = window_in.GetFirstGroup().AddGraph("Graph", "MWIN_TEXBUT_NONE", 103.76F, 270.0F, 360.66F, 94.07F);
            // Graph at x 103.76–464.42 and y 270–364.07, at scale 0.9, unlike the 0.7 used in the
            // phone layouts.
            if (GraphWidget != null)
            {
                GraphWidget.SetFont("Main");
                GraphWidget.SetColour(1.0F, 1.0F, 1.0F, 0.7F);
                GraphWidget.SetScale(0.9F, 0.9F);
                GraphWidget.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            }
            else
                error = true;

            // Graph stats button
            GraphSetBox = window_in.GetFirstGroup().AddControl("GraphSet", Control.ControlKind.Input2, "MWIN_TEXBUT_DEFAULT", "", (float)15.0F, (float)375.0F, (float)610.0F, (float)30.0F);
            // Spans y 375–405, 3.07 below the graph panel's bottom.
            if (GraphSetBox != null)
            {
                GraphSetBox.SetAutoFit(true);
                GraphSetBox.SetFont("Main");
                GraphSetBox.SetColour(1.0F, 1.0F, 1.0F, 0.7F);
                GraphSetBox.SetScale(0.9F, 0.9F);
                GraphSetBox.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            }
            else
                error = true;

            // Pie no data text
            PieNoDataLabel = window_in.GetFirstGroup().AddControl("PieNoDataText", Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "NOT ENOUGH DATA", (float)180.08F, (float)242.0F - 147.0F, (float)279.85F, (float)28.0F);
            // y = 242 − 147 = 95, inside the pie panel's 55–162.27.
            if (PieNoDataLabel != null)
            {
                PieNoDataLabel.SetFont("Main");
                PieNoDataLabel.SetColour(1.0F, 1.0F, 1.0F, 0.7F);
                PieNoDataLabel.SetScale(0.9F, 0.9F);
                PieNoDataLabel.SetAlignment(TextRenderer.HorizontalAlignment.Center);
                PieNoDataLabel.SetTextKey("Stats_PieNoDataText");
            }
            else
                error = true;

            // Graph no data text
            GraphNoDataLabel = window_in.GetFirstGroup().AddControl("GraphNoDataText", Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "NOT ENOUGH DATA", (float)135.58F, (float)400.0F - 105.0F, (float)279.85F, (float)28.0F);
            // y = 400 − 105 = 295, inside the graph panel. The key is Stats_PieNoDataText, as in
            // the phone builders.
            if (GraphNoDataLabel != null)
            {
                GraphNoDataLabel.SetFont("Main");
                GraphNoDataLabel.SetColour(1.0F, 1.0F, 1.0F, 0.7F);
                GraphNoDataLabel.SetScale(0.9F, 0.9F);
                GraphNoDataLabel.SetAlignment(TextRenderer.HorizontalAlignment.Center);
                GraphNoDataLabel.SetTextKey("Stats_PieNoDataText");
            }
            else
                error = true;

            // Graph Percs
            GraphPercentButton = window_in.GetFirstGroup().AddControl("GraphPercs", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "% Won", (float)528.23F, (float)250.0F, (float)96.77F, (float)30.0F);
            // Right edge 528.23 + 96.77 = 625. The Times button below ends at 527.23 + 97.77 = 625
            // as well, matching the set boxes' right edge of 15 + 610.
            if (GraphPercentButton != null)
            {
                GraphPercentButton.SetAutoFit(true);
                GraphPercentButton.SetFont("Main");
                GraphPercentButton.SetColour(1.0F, 1.0F, 1.0F, 0.7F);
                GraphPercentButton.SetScale(0.9F, 0.9F);
                GraphPercentButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
                GraphPercentButton.SetTextKey("Stats_GraphPercs");
            }
            else
                error = true;

            // Graph times
            GraphTimesButton = window_in.GetFirstGroup().AddControl("GraphTimes", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Times", (float)527.23F, (float)285.0F, (float)97.77F, (float)30.0F);
            // Spans y 285–315, 5 below the percentage button's bottom at 280.
            if (GraphTimesButton != null)
            {
                GraphTimesButton.SetAutoFit(true);
                GraphTimesButton.SetFont("Main");
                GraphTimesButton.SetColour(1.0F, 1.0F, 1.0F, 0.7F);
                GraphTimesButton.SetScale(0.9F, 0.9F);
                GraphTimesButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
                GraphTimesButton.SetTextKey("Stats_GraphTimes");
            }
            else
                error = true;

            // Reset button
            ResetButton = window_in.GetFirstGroup().AddControl("Reset", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Reset", (float)550.0F, (float)5.0F, (float)80.0F, (float)30.3F);
            // Gets its own text colour but, unlike the phone landscape and tablet landscape
            // builders, no pressed state before being hidden.
            if (ResetButton != null)
            {
                ResetButton.SetFont("Main");
                ResetButton.SetColour(1.0F, 1.0F, 1.0F, 0.7F);
                ResetButton.SetScale(0.9F, 0.9F);
                ResetButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
                ResetButton.SetTextColour((float)1.0F, (float)1.0F, (float)1.0F, (float)0.6911963F);
                ResetButton.Hide();
            }
            else
                error = true;

            // Done button
            DoneButton = window_in.GetFirstGroup().AddControl("Done", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Ok", (float)15.0F, (float)5.0F, (float)120.0F, (float)30.3F);
            // Hidden "Ok" button on the shared title rectangle.
            if (DoneButton != null)
            {
                DoneButton.SetFont("Main");
                DoneButton.SetColour(1.0F, 1.0F, 1.0F, 0.8F);
                DoneButton.SetScale(1.0F, 1.0F);
                DoneButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
                DoneButton.Hide();
            }
            else
                error = true;

            // Return success
            if (error)
            {
                // Missing controls leave their fields null.
                Log2.Error("Could not add button(s) to window");
                return false;
            }

            return true;
        }

        // Tablet landscape
        public Window CreateTabletLandscapeWindow(WindowGroup collection_in)
        {
            // Tablet landscape window at y 40 with height 440, ending at 480. It sets the
            // collection's layout to TabletLandscape and fills the window with
            // AddTabletLandscapeControls.
            MainWindow = null;

            // Populate startup info
            Window.WindowOptions start_info = new Window.WindowOptions
            {
                Placement = Window.WindowPlacement.Default,
                X = 0.0F,
                Y = 40.0F,
                Width = 640.0F,
                Height = 440.0F,
                DragMode = Window.DragMode.None,
                HasTitleBar = true,
                HasHideButton = true,
                HasExtraButton = true,
                BackgroundTexture = "MWIN_TEXBUT_DEFAULT",
                HideTexture = "MWIN_TEXBUT_DEFAULT",
                ExtraTexture = "MWIN_TEXBUT_DEFAULT",
                BorderTexture = "MWIN_TEXBUT_DEFAULT",
                Font = "Main",
                Title = "%1 Statistics",
                HideButtonText = "Back",
                ExtraButtonText = "Reset",
                TitleKey = "Stats_GamesStatistics",
                HideButtonToken = "Common_ButtonGoBack",
                ExtraButtonToken = "Stats_Reset"
            };
            
            // Set layout
            collection_in.SetLayout(AppGame.Layout.TabletLandscape);

            // Add main window
            MainWindow = collection_in.AddWindow("MainWin", in start_info);

            // Sanity
            if (MainWindow == null)
            {
                // No controls are added when AddWindow fails.
                Log2.Error("Could not add window");
                return null;
            }

            // Set depth, position, size & colour
            MainWindow.SetColour(1.0F, 1.0F, 1.0F, 0.8F);
            // Same appearance settings as the other header windows.
            MainWindow.SetScale(1.0F, 1.0F);
            MainWindow.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            MainWindow.SetScrollRange(0.0F, 0.0F);

            // Add buttons & text
            if (!AddTabletLandscapeControls(MainWindow))
            {
                // Logged only; the partially filled window is still returned.
                Log2.Error("Could not add buttons to window");
            }

            // Give window link back to this
            MainWindow.SetPopupMenu(this);

            return MainWindow;
        }

        // Tablet landscape
        public bool AddTabletLandscapeControls(Window window_in)
        {
            // Uses the centred 67.14–572.85 column like phone landscape, with its blocks 5–10
            // units lower. Auto-fit is applied to the hidden title, background, Reset and Done
            // controls and to both set boxes, but not to the graph buttons.
            TitleLabel = null; Background = null; WonLostLabel = null; PieBackground = null; WonLostPieChart = null; WonColorSwatch = null; LostColorSwatch = null;
            WonLabel = null; WonCount = null; WonPercent = null; LostLabel = null; LostCount = null; LostPercent = null; WinLostDivider = null; TotalLabel = null;
            TotalCount = null; PieSetBox = null; WonLostHistoryLabel = null; GraphBackground = null; GraphWidget = null; GraphSetBox = null; PieNoDataLabel = null;
            GraphNoDataLabel = null; GraphPercentButton = null; GraphTimesButton = null; ResetButton = null; DoneButton = null;

            // Sanity
            if (window_in == null)
            {
                Log2.Error("No window");
                // All 27 handles are null after this early return.
                return false;
            }

            // Add all buttons & text
            bool error = false;

            // Hidden title at (10, 5), 80 × 35, with auto-fit, the only title control in this
            // class that enables it.
            TitleLabel = window_in.GetFirstGroup().AddControl("TitleText", Control.ControlKind.Button, "Back1", "Statistics", (float)10.0F, (float)5.0F, (float)80.0F, (float)35.0F);
            if (TitleLabel != null)
            {
                TitleLabel.SetAutoFit(true);
                TitleLabel.SetFont("Main");
                TitleLabel.SetColour(1.0F, 1.0F, 1.0F, 0.8F);
                TitleLabel.SetScale(1.3F, 1.3F);
                TitleLabel.SetAlignment(TextRenderer.HorizontalAlignment.Center);
                TitleLabel.Hide();
            }
            else
                error = true;

            // Window
            Background = window_in.GetFirstGroup().AddControl("Bg", Control.ControlKind.Button, "Back1", "", (float)10.0F, (float)5.0F, (float)80.0F, (float)35.0F);
            if (Background != null)
            {
                Background.SetAutoFit(true);
                Background.SetFont("Main");
                Background.SetColour(1.0F, 1.0F, 1.0F, 0.8F);
                Background.SetScale(1.0F, 1.0F);
                Background.SetAlignment(TextRenderer.HorizontalAlignment.Center);
                Background.Hide();
            }
            else
                error = true;

            // Won/Lost text
            WonLostLabel = window_in.GetFirstGroup().AddControl("WonLostText", Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Games Won / Lost", (float)67.14F, (float)26.0F, (float)505.71F, (float)23.0F);
            // Heading from y 26 to 49, just above the pie panel at 50.
            if (WonLostLabel != null)
            {
                WonLostLabel.SetFont("Main");
                WonLostLabel.SetColour(1.0F, 1.0F, 1.0F, 0.7F);
                WonLostLabel.SetScale(0.9F, 0.9F);
                WonLostLabel.SetAlignment(TextRenderer.HorizontalAlignment.Center);
                WonLostLabel.SetTextKey("Stats_WonLostText");
            }
            else
                error = true;

            // Pie background
            PieBackground = window_in.GetFirstGroup().AddControl("PieBg", Control.ControlKind.Text2, "Black", "", (float)67.14F, (float)50.0F, (float)505.71F, (float)107.27F);
            // Pie panel from y 50 to 157.27 in the centred column.
            if (PieBackground != null)
            {
                PieBackground.SetFont("Main");
                PieBackground.SetColour(1.0F, 1.0F, 1.0F, 0.7F);
                PieBackground.SetScale(0.9F, 0.9F);
                PieBackground.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            }
            else
                error = true;

            // Win/Loss pie
            WonLostPieChart = window_in.GetFirstGroup().AddControl("WonLostPie", Control.ControlKind.PieChart, "MWIN_TEXBUT_NONE", "", (float)128.0F, (float)60.0F, (float)75.0F, (float)89.0F);
            // Same 75 × 89 pie as in phone landscape, 10 lower at y 60.
            if (WonLostPieChart != null)
            {
                WonLostPieChart.SetFont("Main");
                WonLostPieChart.SetColour(1.0F, 1.0F, 1.0F, 0.7F);
                WonLostPieChart.SetScale(0.9F, 0.9F);
                WonLostPieChart.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            }
            else
                error = true;

            // Won colour box
            WonColorSwatch = window_in.GetFirstGroup().AddControl("WonCol", Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "", (float)209.67F, (float)65.0F, (float)27.33F, (float)23.0F);
            // Swatches at y 65 and 90.
            if (WonColorSwatch != null)
            {
                WonColorSwatch.SetFont("Main");
                WonColorSwatch.SetColour(1.0F, 1.0F, 1.0F, 0.7F);
                WonColorSwatch.SetScale(0.9F, 0.9F);
                WonColorSwatch.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            }
            else
                error = true;

            // Lost colour box
            LostColorSwatch = window_in.GetFirstGroup().AddControl("LostCol", Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "", (float)209.67F, (float)90.0F, (float)27.33F, (float)23.0F);
            if (LostColorSwatch != null)
            {
                LostColorSwatch.SetFont("Main");
                LostColorSwatch.SetColour(1.0F, 1.0F, 1.0F, 0.7F);
                LostColorSwatch.SetScale(0.9F, 0.9F);
                LostColorSwatch.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            }
            else
                error = true;

            // Won text
            WonLabel = window_in.GetFirstGroup().AddControl("WonText", Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Won:", (float)233.04F, (float)65.0F, (float)94.96F, (float)23.0F);
            // Rows at y 65, 95 and 125; the label box again ends at 328.
            if (WonLabel != null)
            {
                WonLabel.SetFont("Main");
                WonLabel.SetColour(1.0F, 1.0F, 1.0F, 0.7F);
                WonLabel.SetScale(0.9F, 0.9F);
                WonLabel.SetAlignment(TextRenderer.HorizontalAlignment.Right);
                WonLabel.SetTextKey("Stats_WonText");
            }
            else
                error = true;

            // Won number
            WonCount = window_in.GetFirstGroup().AddControl("WonNum", Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "22", (float)339.0F, (float)65.0F, (float)76.0F, (float)23.0F);
            if (WonCount != null)
            {
                WonCount.SetFont("Main");
                WonCount.SetColour(1.0F, 1.0F, 1.0F, 0.7F);
                WonCount.SetScale(0.9F, 0.9F);
                WonCount.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            }
            else
                error = true;

            // Won percentage
            WonPercent = window_in.GetFirstGroup().AddControl("WonPerc", Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "(67%)", (float)425.0F, (float)65.0F, (float)94.0F, (float)23.0F);
            if (WonPercent != null)
            {
                WonPercent.SetFont("Main");
                WonPercent.SetColour(1.0F, 1.0F, 1.0F, 0.7F);
                WonPercent.SetScale(0.9F, 0.9F);
                WonPercent.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            }
            else
                error = true;

            // Lost text
            LostLabel = window_in.GetFirstGroup().AddControl("LostText", Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Lost:", (float)233.04F, (float)95.0F, (float)94.96F, (float)23.0F);
            if (LostLabel != null)
            {
                LostLabel.SetFont("Main");
                LostLabel.SetColour(1.0F, 1.0F, 1.0F, 0.7F);
                LostLabel.SetScale(0.9F, 0.9F);
                LostLabel.SetAlignment(TextRenderer.HorizontalAlignment.Right);
                LostLabel.SetTextKey("Stats_LostText");
            }
            else
                error = true;

            // Lost number
            LostCount = window_in.GetFirstGroup().AddControl("LostNum", Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "11", (float)339.0F, (float)95.0F, (float)76.0F, (float)23.0F);
            if (LostCount != null)
            {
                LostCount.SetFont("Main");
                LostCount.SetColour(1.0F, 1.0F, 1.0F, 0.7F);
                LostCount.SetScale(0.9F, 0.9F);
                LostCount.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            }
            else
                error = true;

            // Lost percentage
            LostPercent = window_in.GetFirstGroup().AddControl("LostPerc", Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "(33%)", (float)425.0F, (float)95.0F, (float)94.0F, (float)23.0F);
            if (LostPercent != null)
            {
                LostPercent.SetFont("Main");
                LostPercent.SetColour(1.0F, 1.0F, 1.0F, 0.7F);
                LostPercent.SetScale(0.9F, 0.9F);
                LostPercent.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            }
            else
                error = true;

            // Win lost divider
            WinLostDivider = window_in.GetFirstGroup().AddControl("WinLostDiv", Control.ControlKind.Text2, "Back2", "", (float)241.0F, (float)120.0F, (float)296.0F, (float)5.0F);
            // Ends at 125 (120 + 5), where the Total row begins.
            if (WinLostDivider != null)
            {
                WinLostDivider.SetFont("Main");
                WinLostDivider.SetColour(1.0F, 1.0F, 1.0F, 0.7F);
                WinLostDivider.SetScale(0.9F, 0.9F);
                WinLostDivider.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            }
            else
                error = true;

            // Total text
            TotalLabel = window_in.GetFirstGroup().AddControl("TotalText", Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Total:", (float)233.04F, (float)125.0F, (float)94.96F, (float)23.0F);
            if (TotalLabel != null)
            {
                TotalLabel.SetFont("Main");
                TotalLabel.SetColour(1.0F, 1.0F, 1.0F, 0.7F);
                TotalLabel.SetScale(0.9F, 0.9F);
                TotalLabel.SetAlignment(TextRenderer.HorizontalAlignment.Right);
                TotalLabel.SetTextKey("Stats_TotalText");
            }
            else
                error = true;

            // Total number
            TotalCount = window_in.GetFirstGroup().AddControl("TotalNum", Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "33", (float)339.0F, (float)125.0F, (float)76.0F, (float)23.0F);
            if (TotalCount != null)
            {
                TotalCount.SetFont("Main");
                TotalCount.SetColour(1.0F, 1.0F, 1.0F, 0.7F);
                TotalCount.SetScale(0.9F, 0.9F);
                TotalCount.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            }
            else
                error = true;

            // Pie stats button
            PieSetBox = window_in.GetFirstGroup().AddControl("PieSet", Control.ControlKind.Input2, "MWIN_TEXBUT_DEFAULT", "", (float)67.14F, (float)160.0F, (float)505.71F, (float)35.0F);
            // Spans y 160–195, 2.73 below the panel's bottom, with auto-fit.
            if (PieSetBox != null)
            {
                PieSetBox.SetAutoFit(true);
                PieSetBox.SetFont("Main");
                PieSetBox.SetColour(1.0F, 1.0F, 1.0F, 0.7F);
                PieSetBox.SetScale(0.9F, 0.9F);
                PieSetBox.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            }
            else
                error = true;

            // Wins/losses graph history text
            WonLostHistoryLabel = window_in.GetFirstGroup().AddControl("WonLostHistoryText", Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Percentage Won History", (float)67.14F, (float)225.0F, (float)505.71F, (float)23.0F);
            // Heading from y 225 to 248, 2 above the graph panel.
            if (WonLostHistoryLabel != null)
            {
                WonLostHistoryLabel.SetFont("Main");
                WonLostHistoryLabel.SetColour(1.0F, 1.0F, 1.0F, 0.7F);
                WonLostHistoryLabel.SetScale(0.9F, 0.9F);
                WonLostHistoryLabel.SetAlignment(TextRenderer.HorizontalAlignment.Center);
                WonLostHistoryLabel.SetTextKey("Stats_WonLostHistoryText");
            }
            else
                error = true;

            // Graph background
            GraphBackground = window_in.GetFirstGroup().AddControl("GraphBg", Control.ControlKind.Text2, "Black", "", (float)67.14F, (float)250.0F, (float)505.71F, (float)115.0F);
            // Graph panel from y 250 to 365, at scale 0.9.
            if (GraphBackground != null)
            {
                GraphBackground.SetFont("Main");
                GraphBackground.SetColour(1.0F, 1.0F, 1.0F, 0.7F);
                GraphBackground.SetScale(0.9F, 0.9F);
                GraphBackground.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            }
            else
                error = true;

            // Graph
            GraphWidget = window_in.GetFirstGroup().AddGraph("Graph", "MWIN_TEXBUT_NONE", 148.38F, 270.0F, 370.62F, 79.0F);
            // Graph at x 148.38–519 (148.38 + 370.62) and y 270–349.
            if (GraphWidget != null)
            {
                GraphWidget.SetFont("Main");
                GraphWidget.SetColour(1.0F, 1.0F, 1.0F, 0.7F);
                GraphWidget.SetScale(0.9F, 0.9F);
                GraphWidget.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            }
            else
                error = true;

            // Graph stats button
            GraphSetBox = window_in.GetFirstGroup().AddControl("GraphSet", Control.ControlKind.Input2, "MWIN_TEXBUT_DEFAULT", "", (float)67.14F, (float)365.0F, (float)505.71F, (float)35.0F);
            // Starts at y 365, where the panel ends (250 + 115), and reaches 400.
            if (GraphSetBox != null)
            {
                GraphSetBox.SetAutoFit(true);
                GraphSetBox.SetFont("Main");
                GraphSetBox.SetColour(1.0F, 1.0F, 1.0F, 0.7F);
                GraphSetBox.SetScale(0.9F, 0.9F);
                GraphSetBox.SetAlignment(TextRenderer.HorizontalAlignment.Center);
            }
            else
                error = true;

            // Pie no data text
            PieNoDataLabel = window_in.GetFirstGroup().AddControl("PieNoDataText", Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "NOT ENOUGH DATA", (float)180.08F, (float)235.0F - 145.0F, (float)279.85F, (float)28.0F);
            // y = 235 − 145 = 90, inside the pie panel's 50–157.27.
            if (PieNoDataLabel != null)
            {
                PieNoDataLabel.SetFont("Main");
                PieNoDataLabel.SetColour(1.0F, 1.0F, 1.0F, 0.7F);
                PieNoDataLabel.SetScale(0.9F, 0.9F);
                PieNoDataLabel.SetAlignment(TextRenderer.HorizontalAlignment.Center);
                PieNoDataLabel.SetTextKey("Stats_PieNoDataText");
            }
            else
                error = true;

            // Graph no data text
            GraphNoDataLabel = window_in.GetFirstGroup().AddControl("GraphNoDataText", Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "NOT ENOUGH DATA", (float)180.08F, (float)295.0F, (float)279.85F, (float)28.0F);
            // y 295 inside the graph panel. The key is Stats_PieNoDataText.
            if (GraphNoDataLabel != null)
            {
                GraphNoDataLabel.SetFont("Main");
                GraphNoDataLabel.SetColour(1.0F, 1.0F, 1.0F, 0.7F);
                GraphNoDataLabel.SetScale(0.9F, 0.9F);
                GraphNoDataLabel.SetAlignment(TextRenderer.HorizontalAlignment.Center);
                GraphNoDataLabel.SetTextKey("Stats_PieNoDataText");
            }
            else
                error = true;

            // Graph Percs
            GraphPercentButton = window_in.GetFirstGroup().AddControl("GraphPercs", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "% Won", (float)575.0F, (float)250.0F, (float)58.0F, (float)35.55F);
            // Buttons at x 575–633, right of the column's edge, at y 250–285.55 for this one and
            // 290–325.55 for Times; neither has auto-fit.
            if (GraphPercentButton != null)
            {
                GraphPercentButton.SetFont("Main");
                GraphPercentButton.SetColour(1.0F, 1.0F, 1.0F, 0.7F);
                GraphPercentButton.SetScale(0.9F, 0.9F);
                GraphPercentButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
                GraphPercentButton.SetTextKey("Stats_GraphPercs");
            }
            else
                error = true;

            // Graph times
            GraphTimesButton = window_in.GetFirstGroup().AddControl("GraphTimes", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Times", (float)575.0F, (float)290.0F, (float)58.0F, (float)35.55F);
            if (GraphTimesButton != null)
            {
                GraphTimesButton.SetFont("Main");
                GraphTimesButton.SetColour(1.0F, 1.0F, 1.0F, 0.7F);
                GraphTimesButton.SetScale(0.9F, 0.9F);
                GraphTimesButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
                GraphTimesButton.SetTextKey("Stats_GraphTimes");
            }
            else
                error = true;

            // Reset button
            ResetButton = window_in.GetFirstGroup().AddControl("Reset", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Reset", (float)570.0F, (float)5.0F, (float)60.0F, (float)35.0F);
            // The hidden Reset control gets a pressed state, auto-fit and its own text colour
            // before Hide, the most settings any builder gives it.
            if (ResetButton != null)
            {
                ResetButton.SetPressed(true);
                ResetButton.SetAutoFit(true);
                ResetButton.SetFont("Main");
                ResetButton.SetColour(1.0F, 1.0F, 1.0F, 0.7F);
                ResetButton.SetScale(0.9F, 0.9F);
                ResetButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
                ResetButton.SetTextColour((float)1.0F, (float)1.0F, (float)1.0F, (float)0.6969263F);
                ResetButton.Hide();
            }
            else
                error = true;

            // Done button
            DoneButton = window_in.GetFirstGroup().AddControl("Done", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Ok", (float)10.0F, (float)5.0F, (float)80.0F, (float)35.0F);
            // Hidden "Ok" button with auto-fit on the shared title rectangle.
            if (DoneButton != null)
            {
                DoneButton.SetAutoFit(true);
                DoneButton.SetFont("Main");
                DoneButton.SetColour(1.0F, 1.0F, 1.0F, 0.8F);
                DoneButton.SetScale(1.0F, 1.0F);
                DoneButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
                DoneButton.Hide();
            }
            else
                error = true;

            // Return success
            if (error)
            {
                // Any missing control makes this return false after all the others were attempted.
                Log2.Error("Could not add button(s) to window");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Nulls every field except CurrentLayout: StatsGroup, MainWindow and all 28 control
        /// handles. It only drops references and calls nothing on controls or windows. The
        /// constructors call it before binding. Unlike the builders' own clears, it covers both the
        /// desktop-only BackgroundPanel and the phone- and tablet-only TitleLabel, Background and
        /// DoneButton.
        /// </summary>
        public override void Initialize()
        {
            StatsGroup = null; MainWindow = null; BackgroundPanel = null; WonLostLabel = null; PieBackground = null; WonLostPieChart = null; WonColorSwatch = null;
            LostColorSwatch = null; WonLabel = null; WonCount = null; WonPercent = null; LostLabel = null; LostCount = null; LostPercent = null; WinLostDivider = null;
            TotalLabel = null; TotalCount = null; PieSetBox = null; WonLostHistoryLabel = null; GraphBackground = null; GraphWidget = null; GraphSetBox = null;
            ResetButton = null; PieNoDataLabel = null; GraphNoDataLabel = null; GraphPercentButton = null; GraphTimesButton = null; TitleLabel = null; Background = null;
            DoneButton = null;
        }
    }
}
