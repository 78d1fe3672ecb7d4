/*
 * Hosts a set of registered option sub-screens, each an entry of labels plus optional callbacks,
 * and shows one of them at a time. The selected sub-screen is not cached here: its id lives in the
 * options object returned by the OptionsOptions delegate. GetCurrentSubScreen re-reads that id
 * whenever Update, Dispatch, HandleEvent or NavigateBack needs the entry whose handlers get the
 * call. With a phone active, the screen switches between a list of generated "_OPT_" buttons and
 * one opened sub-screen; otherwise TypeButton picks the entry and ApplySelectedType rebuilds the
 * controls chained after it. After each rebuild, RefreshBackground moves and resizes the
 * background panel around the option controls that are shown, and the hybrid mode code switches
 * the phone or tablet layout mode.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using App;
using App.Friends;
using Core;
using Engine;

namespace Screens
{
    public class OptionsScreen2 : DeckGenerator.OptionsScreen
    {
        /// <summary>
        /// Invoked on each lookup rather than stored. Every read or write of the selected
        /// sub-screen id or the hybrid mode goes to whatever options object it returns at that
        /// moment.
        /// </summary>
        public delegate SplashScreen2.Options OptionsProvider();

        /// <summary>
        /// Text with an optional table name. ToString resolves it through LanguageManager when a
        /// table is given and returns Text unchanged when it is not.
        /// </summary>
        public class LocalizedText
        {
            public string Text;
            public string Table;

            public LocalizedText()
            {
            }

            public LocalizedText(string text, string table)
            {
                Text = text;
                Table = table;
            }

            public override string ToString()
            {
                if (StringExtensions.IsNotNullOrEmpty(Table))
                {
                    // Text serves as the lookup key within Table. If the fetch yields null, the ?.
                    // makes the result null rather than falling back to Text.
                    return LanguageManager.FetchTextOrDefault(Table, Text, false)?.GetKey();
                }
                return Text;
            }
        }

        /// <summary>
        /// One sub-screen: an id, two labels and optional callbacks. The host calls OnLayout to
        /// build its controls, OnActivated after layout, OnButtonPress from Dispatch, OnSelected
        /// from Update, OnInput from HandleEvent and OnClosing from NavigateBack.
        /// </summary>
        public class SubScreenEntry
        {
            public SubScreenEntry()
            {
            }

            /// <summary>
            /// Copy constructor used by AddSubScreen. Both labels are rebuilt as new LocalizedText
            /// objects, so later edits to the caller's label objects do not reach the registered
            /// entry. The delegates are copied by reference, and the source must be non-null
            /// because it is dereferenced directly.
            /// </summary>
            public SubScreenEntry(SubScreenEntry subscreen)
            {
                if (subscreen.Label != null)
                {
                    Label = new LocalizedText(subscreen.Label.Text, subscreen.Label.Table);
                }
                else
                {
                    Label = null;
                }
                if (subscreen.SecondaryLabel != null)
                {
                    SecondaryLabel = new LocalizedText(subscreen.SecondaryLabel.Text, subscreen.SecondaryLabel.Table);
                }
                else
                {
                    SecondaryLabel = null;
                }
                Id = subscreen.Id;
                OnLayout = subscreen.OnLayout;
                OnActivated = subscreen.OnActivated;
                OnButtonPress = subscreen.OnButtonPress;
                OnSelected = subscreen.OnSelected;
                OnInput = subscreen.OnInput;
                OnClosing = subscreen.OnClosing;
            }

            /// <summary>
            /// Used in log messages; an unset id prints a placeholder instead of calling ToString
            /// on it.
            /// </summary>
            public override string ToString()
            {
                if (!Id.IsSet())
                {
                    return "(No Id)";
                }
                return Id.ToString();
            }

            /// <summary>
            /// Dereferences Label with no check, so GetSubScreenText and ApplySelectedType test
            /// Label for null before calling this.
            /// </summary>
            public string GetLabel()
            {
                return Label.ToString();
            }

            public string GetSecondaryLabel()
            {
                return SecondaryLabel.ToString();
            }

            public ScreenId Id;
            public LocalizedText Label;
            public LocalizedText SecondaryLabel;
            /// <summary>
            /// Receives the screen layout and the target window: MainWindow in OpenSubScreen,
            /// TypeButton's controller in ApplySelectedType. Its bool result is discarded at every
            /// call shown here.
            /// </summary>
            public LayoutBuilder OnLayout;
            public ActivateHandler OnActivated;
            public ButtonPressHandler OnButtonPress;
            public SelectHandler OnSelected;
            public InputEventHandler OnInput;
            public CloseHandler OnClosing;
        }

        public delegate void ActivateHandler(object o);
        public delegate void SelectHandler();
        public delegate void CloseAction();
        /// <summary>
        /// allowOverride is passed through from NavigateBack. The handler's allow result only stops
        /// navigation when allowOverride is true.
        /// </summary>
        public delegate void CloseHandler(bool allowOverride, out bool allow);
        public delegate bool OverlayModeCheck();
        public delegate void InputEventHandler(ScreenView view);
        public delegate bool LayoutBuilder(AppGame.Layout layout, Window window);
        /// <summary>
        /// Returning true marks the press as handled. False lets Dispatch run its final hide-button
        /// check.
        /// </summary>
        public delegate bool ButtonPressHandler(Control button, Control.ControlEvent controlEvent);
        public delegate bool CloseGuard();

        public delegate bool HybridModeCheck();

        private OptionsProvider OptionsOptions;
        private OverlayModeCheck IsOverlayMode;
        private HybridModeCheck IsHybridModeOn;
        private CloseGuard ExitGuard;
        private CloseAction CloseCallback;
        /// <summary>
        /// Splash screen supplying Settings (saved on exit), ModuleConfig (checked in ApplyData)
        /// and LoadingScreen (flag images).
        /// </summary>
        private SplashScreen2 Options;
        private UserMenu OptionsUsage;
        private GamePadController GamePad;
        private bool IsFreecell;
        /// <summary>
        /// Name of the background control last chosen by RefreshBackground. AddDesktopButtons
        /// reuses it to hit-test taps outside that control.
        /// </summary>
        private string BgName;
        /// <summary>
        /// True only after ApplyData has turned the extra button into a language flag. Dispatch
        /// then treats a press on the extra button as a request to open the language selector.
        /// </summary>
        private bool IsAlertOn;
        /// <summary>
        /// Marks the list buttons generated with a phone active. ShowSubScreenList uses it to find
        /// and delete old ones, and Dispatch strips it to recover the ScreenId text.
        /// </summary>
        private readonly string SubScreenPrefix = "_OPT_";
        /// <summary>
        /// Registration order defines the index used by TypeButton: entry n of TypeButton is
        /// SubScreens[n], and SubScreens[0] is the fallback selection.
        /// </summary>
        private List<SubScreenEntry> SubScreens = new List<SubScreenEntry>();

        /// <summary>
        /// Only stores collaborators and delegates; all layout work happens later, in ApplyData.
        /// </summary>
        public OptionsScreen2(MessageWindowManager S, ScreenHost SF, SplashScreen2 o1, OptionsMenu o2, UserMenu o3, GamePadController gamePad, bool isFreecell, OptionsProvider optionsOptions, OverlayModeCheck isOverlayMode, HybridModeCheck isHybridModeOn,
            CloseAction closeCallback, CloseGuard exitGuard)
            : base(S, SF)
        {
            Options = o1;
            OptionsUsage = o3;
            GamePad = gamePad;
            IsFreecell = isFreecell;
            OptionsOptions = optionsOptions;
            ExitGuard = exitGuard;
            IsOverlayMode = isOverlayMode;
            IsHybridModeOn = isHybridModeOn;
            CloseCallback = closeCallback;
        }

        /// <summary>
        /// Rejects a null entry, an id failing ValidateSet(true) and a duplicate id by logging and
        /// returning, never by throwing. A copy is stored, so the caller may reuse or change its
        /// entry afterwards.
        /// </summary>
        public void AddSubScreen(SubScreenEntry entry)
        {
            if (entry == null ||
                !entry.Id.ValidateSet(true))
            {
                Log2.ReportIncorrectParameters(null);
                return;
            }
            foreach (SubScreenEntry existing in SubScreens)
            {
                if (existing.Id == entry.Id)
                {
                    Log2.Error("Screen " + existing.Id.ToString() + " already exists.");
                    return;
                }
            }
            SubScreens.Add(new SubScreenEntry(entry));
        }

        /// <summary>
        /// Resolves the stored id to a registered entry and may rewrite that id. Example: with a
        /// phone inactive, entries [A, B] and stored id Z, it logs, stores A and returns A. With a
        /// phone active, the same case clears the id and returns null, which the rest of the class
        /// reads as "the list is showing".
        /// </summary>
        private SubScreenEntry GetCurrentSubScreen()
        {
            if (OptionsOptions == null)
            {
                Log2.ReportNotSetup(null);
                return null;
            }
            SplashScreen2.Options options = OptionsOptions();
            if (options == null)
            {
                Log2.Error("No options");
                return null;
            }
            if (SubScreens.Count == 0)
            {
                Log2.ReportDoesNotExist(null);
                return null;
            }

            // With a phone active, an unset id is the normal state while the list is shown, so
            // null is returned without any log entry.
            if (PlatformDetector.IsPhoneActive() &&
                !options.OptionsSubScreenId.IsSet())
            {
                return null;
            }
            SubScreenEntry pers = FindSubScreen(options.OptionsSubScreenId);

            // With a phone inactive, an unset id also ends here: IndexOfSubScreen logs incorrect
            // parameters and returns -1, and the first entry is chosen.
            if (pers == null)
            {
                Log2.Error("Bad sub screen id: " + options.OptionsSubScreenId.ToString());
                if (PlatformDetector.IsPhoneActive())
                {
                    options.OptionsSubScreenId = ScreenId.NotSet;
                    return null;
                }
                options.OptionsSubScreenId = SubScreens[0].Id;
                return SubScreens[0];
            }
            return pers;
        }

        // Get the selected subscreen. This might not be valid.
        public ScreenId GetActiveSubScreenId()
        {
            // Because this goes through GetCurrentSubScreen, the call can change the stored id as
            // a side effect, falling back to the first entry or clearing the id.
            SubScreenEntry tmp = GetCurrentSubScreen();
            if (tmp == null)
            {
                return ScreenId.NotSet;
            }
            return tmp.Id;
        }

        /// <summary>
        /// Bounds-checked access by TypeButton index; an index outside 0..Count-1 is logged and
        /// gives null.
        /// </summary>
        private SubScreenEntry GetSubScreenAt(int n)
        {
            if (n < 0 ||
                n >= SubScreens.Count)
            {
                Log2.Error("Bad num: " + n.ToString());
                return null;
            }
            return SubScreens[n];
        }

        /// <summary>
        /// Thin wrapper that turns the -1 from IndexOfSubScreen into null.
        /// </summary>
        private SubScreenEntry FindSubScreen(ScreenId id)
        {
            int loc = IndexOfSubScreen(id);

            if (loc < 0)
            {
                return null;
            }
            return SubScreens[loc];
        }

        /// <summary>
        /// Linear search by id equality. An unset id and an unknown id both give -1 but are logged
        /// differently.
        /// </summary>
        private int IndexOfSubScreen(ScreenId id)
        {
            if (!id.IsSet())
            {
                Log2.ReportIncorrectParameters(null);
                return -1;
            }
            for (int ll = 0; ll < SubScreens.Count; ++ll)
            {
                if (SubScreens[ll].Id == id)
                {
                    return ll;
                }
            }

            Log2.Error("Subscreen not found: " + id.ToString());

            return -1;
        }

        // Set the subscreen id.
        public bool ShowSubScreen(ScreenId id)
        {
            if (!id.IsSet())
            {
                Log2.ReportIncorrectParameters(null);
                return false;
            }
            // The index found here is also the entry's position in TypeButton, which is why it is
            // kept and not just the entry.
            int ind = -1;
            for (int ll = 0; ll < SubScreens.Count; ++ll)
            {
                if (SubScreens[ll].Id == id)
                {
                    ind = ll;
                    break;
                }
            }

            if (ind < 0)
            {
                Log2.Error("Sub screen " + id.ToString() + " not found.");
                return false;
            }

            // The id is stored before the TypeButton check. If the method then returns false, the
            // options already hold the new id.
            SplashScreen2.Options options = OptionsOptions?.Invoke();
            if (options != null)
            {
                options.OptionsSubScreenId = id;
            }

            if (TypeButton == null)
            {
                Log2.ReportInternalError(null);
                return false;
            }

            TypeButton.SelectEntry(ind, 1);

            return true;
        }

        /// <summary>
        /// Sets up the view from the current options. With a phone active, it drops a stored id
        /// that no longer matches any entry, then shows either the list or the stored sub-screen.
        /// Otherwise it selects the stored entry on TypeButton and builds it. It then adjusts the
        /// mode panel, the extra button, fixed bounds and the background.
        /// </summary>
        public override void ApplyData(object obj)
        {
            if (OptionsOptions == null)
            {
                Log2.ReportNotSetup(null);
                return;
            }
            SplashScreen2.Options options = OptionsOptions();
            if (options == null)
            {
                Log2.Error("No options");
                return;
            }

            if (PlatformDetector.IsPhoneActive())
            {
                // Clearing a stale id here makes the following check show the list instead of
                // opening a sub-screen that no longer exists.
                if (options.OptionsSubScreenId.IsSet() &&
                    FindSubScreen(options.OptionsSubScreenId) == null)
                {
                    options.OptionsSubScreenId.Clear();
                }
                if (!options.OptionsSubScreenId.IsSet())
                {
                    ShowSubScreenList();
                }
                else
                {
                    OpenSubScreen(options.OptionsSubScreenId);
                }
            }
            else if (TypeButton != null)
            {
                // An unset id defaults to the first entry. A stored id that no longer matches
                // anything also falls back to index 0 below, with both the index and the stored id
                // reset.
                if (!options.OptionsSubScreenId.IsSet())
                {
                    options.OptionsSubScreenId = SubScreens[0].Id;
                }
                int f = IndexOfSubScreen(options.OptionsSubScreenId);

                if (f < 0)
                {
                    f = 0;
                    options.OptionsSubScreenId = SubScreens[0].Id;
                }

                // TypeButton pulls each entry's text by index through GetSubScreenText, so its
                // entry count must equal SubScreens.Count.
                TypeButton.SetCallback(SubScreens.Count, new MessageWindowManager.AutoplayCallback(GetSubScreenText));

                TypeButton.SelectEntry(f, 0);

                // A null source keeps ApplySelectedType from calling NavigateBack, so no OnClosing
                // runs and no settings are saved during the initial build.
                ApplySelectedType(null);
            }
            else
            {
                Log2.ReportNotSetup(null);
            }
            LayoutOptionsPanel(null, HybridModeButton, HybridModeInfoButton, MainWindow, options, IsHybridModeOn);

            // Reset on every ApplyData, then set again only when the extra button really becomes a
            // flag below.
            IsAlertOn = false;

            if (MainWindow != null &&
                MainWindow.GetExtraButton()?.IsShown() == true)
            {
                Control opt = MainWindow.GetExtraButton();
                // The extra button is expected to carry empty text or "LANG", and a user menu must
                // exist for the language selector. Any other text is logged and the button is left
                // alone.
                if ((StringExtensions.IsNullOrEmpty(opt.GetText()) || StringExtensions.EqualsNullSafe(opt.GetText(), "LANG")) &&
                    OptionsUsage != null)
                {
                    // When ModuleConfig.SecondaryCentered is set and more than one language
                    // exists, the button text is blanked and the current language's flag is drawn
                    // instead.
                    if (Options.ModuleConfig.SecondaryCentered && LanguageManager.GetLanguageCount() > 1)
                    {
                        MainWindow.Options.ExtraButtonText = "";
                        IsAlertOn = true;
                        ApplyBackgroundTexture(opt, Options, false, 0f);
                    }
                    else
                    {
                        opt.UpdateLayout();
                    }
                }
                else
                {
                    Log2.Error("Unexpected text in extra button: " + opt.GetText());
                }
            }

            // Outside overlay mode TypeButton gets fixed bounds. On a phone or tablet, y moves up
            // 10 and height grows 10, so the bottom edge stays put (Y-10 + H+10 = Y+H) while the
            // width becomes 620 at x 10. Otherwise it is 520 wide at x 60, with y and height
            // unchanged.
            if (IsOverlayMode == null ||
                !IsOverlayMode())
            {
                if (TypeBackground != null)
                {
                    TypeBackground.UpdateLayout();
                }
                if (TypeButton != null)
                {
                    Dimension dim = TypeButton.GetBounds();
                    if (PlatformDetector.IsPhoneOrTablet())
                    {
                        TypeButton.SetBounds(10f, dim.Y - 10f, 620f, dim.H + 10f);
                    }
                    else
                    {
                        TypeButton.SetBounds(60f, dim.Y, 520f, dim.H);
                    }
                }
                if (PlatformDetector.IsPhoneOrTablet() &&
                    MainWindow != null &&
                    MainWindow.IsShown())
                {
                    // On a phone or tablet, window activation goes to AddDesktopButtons, which
                    // closes the screen when a tap lands below the background control.
                    MainWindow.SetActivateHandler(new Window.ActivateCallback(AddDesktopButtons));
                }
            }

            // The drag filter is only installed when TypeButton is shown and belongs to
            // MainWindow, since it is set on MainWindow.
            if (TypeButton?.IsShown() == true &&
                TypeButton.Controller == MainWindow)
            {
                MainWindow.SetDragHandler(new Window.ButtonDragFilter(CanDragButton));
            }

            // Runs last so the background is fitted around controls that already have their final
            // positions.
            RefreshBackground(null);
        }

        /// <summary>
        /// Builds the sub-screen list shown with a phone active. Buttons copy FirstOptionButton's
        /// position and size and are stacked downward from it on its canvas. Each button's label
        /// encodes the entry id so that Dispatch can open the entry.
        /// </summary>
        private bool ShowSubScreenList()
        {
            if (MainWindow == null || FirstOptionButton == null)
            {
                Log2.ReportNotSetup(null);
                return false;
            }

            MainWindow.UseDefaultBackground();
            MainWindow.SetTitle("Options_OptionsTitle");
            MainWindow.MaximiseWindow();

            Page tmp = FirstOptionButton.Canvas;

            // After a removal, ll is set to -1 so the ++ restarts the scan at 0, because removing
            // shifts later indices. Example: [_OPT_A, X, _OPT_B] removes _OPT_A, rescans, removes
            // _OPT_B at index 1, rescans and finishes after X.
            for (int ll = 0; ll < tmp.ButtonCount(); ++ll)
            {
                if (tmp.Buttons[ll].Label.StartsWith(SubScreenPrefix))
                {
                    tmp.RemoveButton(tmp.Buttons[ll]);
                    ll = -1;
                }
            }

            Dimension dim = FirstOptionButton.GetBounds();
            float gap = 5f;
            float y = dim.Top;

            // Each entry's button takes FirstOptionButton's x, width and height, starting at its
            // top and stepping by height plus a 5 gap. Example: top 100 and height 40 place
            // buttons at 100, 145 and 190. The visible text is the secondary label.
            foreach (SubScreenEntry pers in SubScreens)
            {
                Control button = tmp.AddControl(SubScreenPrefix + pers.Id.ToString(), Control.ControlKind.Button, FirstOptionButton.textureNameA, pers.GetSecondaryLabel(),
                    dim.X, y, dim.W, dim.H);
                button.CopyFrom(FirstOptionButton);
                if (PlatformDetector.IsPhoneOrTablet() &&
                    Config.IsLargeButtons())
                {
                    button.SetPressed(true);
                }
                y += FirstOptionButton.GetHeight() + gap;
            }

            HybridModeButton?.SetPartSize(10f);
            HybridModeInfoButton?.SetPartSize(10f);
            FirstOptionButton.UpdateLayout();
            // Recomputed after the buttons are added so the window can scroll to the last one.
            MainWindow.UpdateScrollRange();
            return true;
        }

        /// <summary>
        /// Opens one sub-screen with a phone active. An unknown id returns false before the window
        /// is touched. The first group is cleared and OnLayout fills MainWindow; storing the id
        /// then makes GetCurrentSubScreen route later events to this entry. OnActivated runs after
        /// layout, and the scroll range is updated last.
        /// </summary>
        private bool OpenSubScreen(ScreenId id)
        {
            SubScreenEntry pers = FindSubScreen(id);
            if (pers == null)
            {
                return false;
            }
            if (MainWindow == null)
            {
                Log2.ReportNotSetup(null);
                return false;
            }

            MainWindow.MaximiseWidth();
            MainWindow.UseDefaultBackground();
            MainWindow.GetFirstGroup().ClearButtons();

            pers.OnLayout?.Invoke(Screen.GetLayout(), MainWindow);

            SplashScreen2.Options options = OptionsOptions?.Invoke();
            if (options != null)
            {
                options.OptionsSubScreenId = pers.Id;
            }

            MainWindow.SetIconName(pers.GetSecondaryLabel());
            pers.OnActivated?.Invoke(null);
            MainWindow.UpdateScrollRange();
            return true;
        }

        /// <summary>
        /// Static helper with two roles. With hybrid mode on and a phone or tablet active, it fills
        /// the mode choice and selects Phone as 0, TabletLQ as 1 or TabletHD as 2, and returns
        /// without resizing. Otherwise it lays out the buttons and fits the window height to the
        /// lowest shown button.
        /// </summary>
        public static void LayoutOptionsPanel(Control extraButton, Control modeButton, Control infoButton, Window window, SplashScreen2.Options options, HybridModeCheck isHybridModeOn)
        {
            if (modeButton == null)
            {
                return;
            }
            if (options == null)
            {
                Log2.ReportIncorrectParameters(null);
                return;
            }

            if (isHybridModeOn != null &&
                isHybridModeOn() &&
                PlatformDetector.IsPhoneOrTablet())
            {
                modeButton.SetLocalizedItems(3, "Options_ViewModeList");

                // Detect is resolved once and written back into the options, so later calls select
                // from the concrete mode.
                if (options.HybridMode == PlatformDetector.HybridMode.Detect)
                {
                    options.HybridMode = PlatformDetector.DetectHybridMode();
                    Log2.Info("Detected mode: " + options.HybridMode.ToString());
                }

                if (options.HybridMode == PlatformDetector.HybridMode.TabletHD)
                {
                    modeButton.Select(2);
                    return;
                }
                if (options.HybridMode == PlatformDetector.HybridMode.TabletLQ)
                {
                    modeButton.Select(1);
                    return;
                }
                if (options.HybridMode == PlatformDetector.HybridMode.Phone)
                {
                    modeButton.Select(0);
                    return;
                }
                // Any other mode is logged and replaced by Phone in the options, keeping the
                // stored value and the selected choice in step.
                Log2.Error("Unsupported mode: " + options.HybridMode.ToString());
                options.HybridMode = PlatformDetector.HybridMode.Phone;
                modeButton.Select(0);
                return;
            }
            else if (isHybridModeOn != null &&
                isHybridModeOn() &&
                !PlatformDetector.IsPhoneOrTablet())
            {
                Log2.Error("Only supported for mobile devices.");
            }

            // Equivalent to "window is null or modeButton is shown".
            if ((window != null &&
                modeButton.IsShown()) ||
                window == null)
            {
                modeButton.UpdateLayout();
                infoButton?.UpdateLayout();
                extraButton?.UpdateLayout();

                if (window != null)
                {
                    // Bottom of the lowest shown button across all groups. DefaultIfEmpty gives 0
                    // when none is shown, so the height becomes 20.
                    float hei = window.Groups.SelectMany(page => page.Buttons).Where(button => button.IsShown()).Select(button => button.GetBottom()).DefaultIfEmpty(0f).Max();

                    Dimension posSiz = window.GetBounds();
                    // Example: window Y 100 and lowest bottom 300 give H 320 and bottom 420, which
                    // is kept. A lowest bottom of 400 gives bottom 520, over 480, so H is cut to
                    // 480 - 100 = 380.
                    posSiz.H = hei + 20f;
                    if (posSiz.Bottom > 480f)
                    {
                        posSiz.H = 480f - posSiz.Y;
                    }

                    window.SetBounds(posSiz);
                }
            }
        }

        /// <summary>
        /// Inverse of the mapping in LayoutOptionsPanel: choice 2 is TabletHD, 1 is TabletLQ and
        /// anything else is Phone. Without an options object oldmode stays null, so
        /// ChangeHybridMode cannot skip the change as unchanged.
        /// </summary>
        public void ReadHybridModeFromButton(Control button)
        {
            SplashScreen2.Options options = OptionsOptions?.Invoke();

            PlatformDetector.HybridMode? oldmode = null;
            if (options != null)
            {
                oldmode = options.HybridMode;
            }

            sbyte id = button.GetChoiceSByte();

            PlatformDetector.HybridMode newmode;
            if (id == 2)
            {
                newmode = PlatformDetector.HybridMode.TabletHD;
            }
            else if (id == 1)
            {
                newmode = PlatformDetector.HybridMode.TabletLQ;
            }
            else
            {
                newmode = PlatformDetector.HybridMode.Phone;
            }

            ChangeHybridMode(oldmode, newmode);
        }

        /// <summary>
        /// Draws the current language's flag on a button. doReset restores the default texture
        /// first, and a flag code with no index clears the image and stops. Otherwise the flag
        /// texture, its coordinates and a size computed from the button's extent are applied, with
        /// the picture placed at 50, 50.
        /// </summary>
        public static void ApplyBackgroundTexture(Control button, SplashScreen2 splash, bool doReset = false, float delay = 0f)
        {
            if (splash == null ||
                button == null)
            {
                Log2.ReportIncorrectParameters(null);
                return;
            }
            if (doReset)
            {
                button.SetDefaultTexture();
            }

            int id = splash.LoadingScreen.GetIndexByCode(LanguageManager.GetCurrentFlagCode(), false);
            if (id < 0)
            {
                button.ClearImage();
                return;
            }

            Size size = button.GetBounds().Extent;

            TexCoords texCoords;
            splash.LoadingScreen.GetFlagTexCoords(id, out texCoords);

            Size size2;
            float num;
            splash.LoadingScreen.ComputeFlagSize(size, true, out size2, out num);
            button.SetImage(splash.LoadingScreen.GetFlagTexture(), 0);
            button.SetTexCoords(texCoords);
            button.SetPictureBounds(50.0f, 50f, size2.W, size2.H);
        }

        /// <summary>
        /// Text callback for TypeButton: "?" for an index outside SubScreens, null for an entry
        /// with no label, and otherwise the resolved label.
        /// </summary>
        public string GetSubScreenText(int index, Control button)
        {
            SubScreenEntry pers = GetSubScreenAt(index);
            if (pers == null)
            {
                return "?";
            }

            if (pers.Label == null)
            {
                return null;
            }

            return pers.GetLabel();
        }

        /// <summary>
        /// Picks the background control and fits it; nothing is done with a phone active or without
        /// MainWindow. A shown "Bg" control wins and is remembered. Otherwise the passed control is
        /// used, then the remembered BgName, which defaults to "TypeBg".
        /// </summary>
        public void RefreshBackground(Control localFromScrap)
        {
            if (MainWindow == null)
            {
                return;
            }

            if (PlatformDetector.IsPhoneActive())
            {
                return;
            }

            Control bg =
                MainWindow.FindButton("Bg", false);
            if (bg != null &&
                bg.IsShown())
            {
                localFromScrap = bg;
                BgName = "Bg";
            }

            if (StringExtensions.IsNullOrEmpty(BgName))
            {
                BgName = "TypeBg";
            }

            // Remembering the chosen control's label lets later calls and AddDesktopButtons find
            // the same control by name.
            if (localFromScrap != null)
            {
                BgName = localFromScrap.Label;
            }

            if (localFromScrap == null)
            {
                localFromScrap =
                    MainWindow.FindButton(BgName, false);
            }

            // TypeButton is required because both layout helpers position the background relative
            // to it.
            if (localFromScrap == null ||
                TypeButton == null)
            {
                Log2.ReportInternalError(null);
                return;
            }

            if (PlatformDetector.IsTabletActive())
            {
                LayoutTabletBackground(localFromScrap);
            }
            else
            {
                LayoutDesktopBackground(localFromScrap);
            }
        }

        /// <summary>
        /// Moves the controls chained after TypeButton below it, then works on the controls chained
        /// after the background. It pulls them up to sit 15 below the background's top, shrinks the
        /// background to 15 below the lowest one and marks the panel as empty when none is shown.
        /// </summary>
        private void LayoutDesktopBackground(Control background)
        {
            if (IsOverlayMode != null &&
               IsOverlayMode())
            {
                Dimension dim = TypeButton.GetBounds();

                float oldBH = background.GetTop();
                // Shift that moves the chain from its position relative to the background top to
                // below TypeButton. Example: TypeButton Y 10 and H 50 with background top 40 give
                // 10 + 50 - 40 + 2 + 8 = 30.
                float targetY = dim.Y + dim.H - oldBH + 2f;

                targetY += 8;

                for (Control temp = TypeButton.GetNextItemLink(); temp != null; temp = temp.GetNextItemLink())
                {
                    Dimension tmp = temp.GetBounds();
                    tmp.Y += targetY;
                    temp.SetPosition(tmp.X, tmp.Y);
                }

                if (TypeBackground != null)
                {
                    TypeBackground.UpdateLayout();
                }
            }
            else
            {
                TypeButton.UpdateLayout();
                if (TypeBackground != null)
                {
                    TypeBackground.UpdateLayout();
                }
                if (TypeButton.GetWindow() != null)
                {
                    TypeButton.GetWindow().ResetScroll();
                }

                // TypeButton is fitted to its content and pinned at y 3 before the shift is
                // measured. Example: Y 3 and H 60 with background Y 50 give a shift of 3 + 60 - 50
                // + 5 = 18.
                TypeButton.FitWidthAndHeight();
                Dimension popBg = TypeButton.GetBounds();
                popBg.Y = 3f;
                TypeButton.SetBounds(popBg);
                Dimension typeArea = TypeButton.GetBounds();
                Dimension backgroundArea = background.GetBounds();
                float targetW = typeArea.Y + typeArea.H - backgroundArea.Y;

                targetW += 5;

                for (Control temp = TypeButton.GetNextItemLink(); temp != null; temp = temp.GetNextItemLink())
                {
                    Dimension tmp = temp.GetBounds();
                    tmp.Y += targetW;
                    temp.SetPosition(tmp.X, tmp.Y);
                }
            }

            if (background != null && background.IsShown() && background.GetNextItemLink() != null)
            {
                // 480 acts as the "nothing found" value. If no chained control is shown above 480,
                // minBV stays 480 and nothing moves.
                float minBV = 480f;
                for (Control temp = background.GetNextItemLink(); temp != null; temp = temp.GetNextItemLink())
                {
                    if (temp.IsShown())
                    {
                        Dimension tmp = temp.GetBounds();
                        if (tmp.Y < minBV)
                        {
                            minBV = tmp.Y;
                        }
                    }
                }

                if (minBV != 480f)
                {
                    // Example: background top 100 and topmost shown control at 140 give top 40,
                    // then 25, so the controls move up 25 and the first one sits at 115, 15 below
                    // the background top. A control already at or above the top is not moved.
                    float top = minBV - background.GetTop();
                    if (top > 0f)
                    {
                        top -= 15;

                        for (Control temp = background.GetNextItemLink(); temp != null; temp = temp.GetNextItemLink())
                        {
                            Dimension tmp = temp.GetBounds();
                            tmp.Y -= top;
                            temp.SetBounds(tmp);
                        }
                    }
                }
            }

            if (background != null && background.IsShown() && background.GetNextItemLink() != null)
            {
                float maxBV = 0f;
                for (Control temp = background.GetNextItemLink(); temp != null; temp = temp.GetNextItemLink())
                {
                    if (temp.IsShown())
                    {
                        Dimension tmp = temp.GetBounds();
                        float fff = tmp.Y + tmp.H;
                        if (fff > maxBV)
                        {
                            maxBV = fff;
                        }
                    }
                }

                // maxBV of 0 means no shown control. Resizing only happens when the lowest bottom
                // is under 465. Example: background Y 100 and lowest bottom 300 give H 300 - 100 +
                // 15 = 215.
                if (maxBV > 0f &&
                    maxBV < 465f)
                {
                    Dimension tmp = background.GetBounds();
                    tmp.H = maxBV - tmp.Y + 15f;
                    background.SetBounds(tmp);
                }
            }

            if (background != null &&
                background.IsShown())
            {
                bool ontb = false;
                // Records whether any control chained after the background is shown; if none is,
                // the background becomes a 40-high half-transparent notice.
                for (Control temp = background.GetNextItemLink(); temp != null; temp = temp.GetNextItemLink())
                {
                    if (temp.IsShown())
                    {
                        ontb = true;
                    }
                }

                if (!ontb)
                {
                    Dimension emptyArea = background.GetBounds();
                    emptyArea.H = 40f;
                    background.SetBounds(emptyArea);
                    background.SetText("No Options Available");
                    background.SetTintAlpha2(0.5f);
                }
            }
        }

        /// <summary>
        /// Tablet layout. TypeBackground is pinned at y 1 and TypeButton at y 3, with the
        /// background placed 8 below TypeButton. The shown controls after the background are moved
        /// so the topmost sits 10 below its top. The background is then sized to the lowest
        /// control, and TypeBackground to the background, each with a 10 margin and capped at a
        /// bottom of 480.
        /// </summary>
        private void LayoutTabletBackground(Control background)
        {
            if (MainWindow == null)
            {
                return;
            }
            if (TypeBackground == null)
            {
                Log2.Error("No options bg button");
                return;
            }

            float backgroundLeft = TypeBackground.GetLeft();

            TypeBackground.SetPosition(backgroundLeft, 1f);

            float typeLeft = TypeButton.GetLeft();

            TypeButton.SetPosition(typeLeft, 3f);

            float panelLeft = background.GetLeft();

            Dimension vn = TypeButton.GetBounds();
            background.SetPosition(panelLeft, vn.Y + vn.H + 8f);

            float minY = 0f;
            float maxY = 0f;
            bool firstV = false;

            Control optionsButton = null;

            // The first shown control seeds both extremes. optionsButton then follows whichever
            // shown control has the greatest bottom, so it ends as the lowest one.
            for (Control temp = background.GetNextItemLink(); temp != null; temp = temp.GetNextItemLink())
            {
                if (temp.IsShown())
                {
                    Dimension tmp = temp.GetBounds();
                    float mmm = tmp.Y + tmp.H;
                    if (!firstV)
                    {
                        minY = tmp.Y;
                        maxY = mmm;
                        firstV = true;
                        optionsButton = temp;
                    }
                    else
                    {
                        if (tmp.Y < minY)
                        {
                            minY = tmp.Y;
                        }

                        if (mmm > maxY)
                        {
                            maxY = mmm;
                            optionsButton = temp;
                        }
                    }
                }
            }

            // With no shown control the positions set above stay, but neither height is changed.
            if (!firstV)
            {
                return;
            }

            // Example: background top 70 and topmost control at 200 give 70 + 10 - 200 = -130,
            // moving every shown control up 130. Hidden controls keep their positions.
            float targetY = background.GetTop() + 10 - minY;

            for (Control temp = background.GetNextItemLink(); temp != null; temp = temp.GetNextItemLink())
            {
                if (temp.IsShown())
                {
                    Dimension tmp = temp.GetBounds();
                    temp.SetPosition(tmp.X, tmp.Y + targetY);
                }
            }

            if (optionsButton != null)
            {
                Dimension tmp = background.GetBounds();
                float bottom = optionsButton.GetBottom() + 10f;
                if (bottom > 480f)
                {
                    bottom = 480f;
                }
                tmp.H = bottom - tmp.Y;
                background.SetBounds(tmp);
            }

            Dimension tmp2 = TypeBackground.GetBounds();
            float bottom2 = background.GetBottom() + 10f;
            if (bottom2 > 480f)
            {
                bottom2 = 480f;
            }
            tmp2.H = bottom2 - tmp2.Y;
            TypeBackground.SetBounds(tmp2);
        }

        /// <summary>
        /// Forwards to the current entry's OnSelected. Resolving the entry can log errors or
        /// rewrite the stored id on each call.
        /// </summary>
        public override void Update()
        {
            SubScreenEntry pers = GetCurrentSubScreen();
            if (pers == null)
            {
                return;
            }
            pers.OnSelected?.Invoke();
        }

        /// <summary>
        /// Checks run in order: a TypeButton change rebuilds the entry; a hide button goes back;
        /// the extra button opens the language selector only when IsAlertOn is set; the hybrid mode
        /// buttons are next. Only then does the current entry's OnButtonPress get the press, or,
        /// with a phone active and the list showing, a prefixed button opens its entry.
        /// </summary>
        public override bool Dispatch(Control button, Control.ControlEvent subaction)
        {
            if (button == null)
            {
                return false;
            }
            if (button == TypeButton)
            {
                ApplySelectedType(subaction);
                return true;
            }

            if (button.GetWindow() != null &&
                button.GetWindow().IsHideButton(button))
            {
                NavigateBack(true, true);
                return true;
            }
            if (MainWindow != null &&
                MainWindow.IsHideButton(button))
            {
                NavigateBack(true, true);
                return true;
            }
            if (MainWindow != null &&
                    MainWindow.IsExtraButton(button))
            {
                if (IsAlertOn)
                {
                    CloseScreen(true, false);
                }
                else
                {
                    Log2.ReportNotSupported(null);
                }
                return true;
            }

            if (IsHybridModeOn != null &&
                IsHybridModeOn())
            {
                if (button == HybridModeButton)
                {
                    ReadHybridModeFromButton(HybridModeButton);
                    return true;
                }
                if (button == HybridModeInfoButton)
                {
                    ShowModeInfo();
                    return true;
                }
            }

            bool handled = false;

            SubScreenEntry pers = GetCurrentSubScreen();
            if (pers != null &&
                pers.OnButtonPress != null)
            {
                // The entry's answer becomes the return value. A true result also skips the final
                // hide-button check.
                handled = pers.OnButtonPress(button, subaction);
            }
            else if (pers == null &&
                PlatformDetector.IsPhoneActive() &&
                button.Label.StartsWith(SubScreenPrefix))
            {
                if (IsAlertOn)
                {
                    MainWindow?.GetExtraButton()?.UpdateLayout();
                }

                // Example: label "_OPT_Sound" gives id text "Sound", the same text
                // ShowSubScreenList wrote from the entry's id.
                string idText = button.Label.Substring(SubScreenPrefix.Length);
                ScreenId screen = new ScreenId(idText);
                OpenSubScreen(screen);
            }

            if (!handled &&
                button.GetWindow() != null &&
                button.GetWindow().IsHideButton(button))
            {
                NavigateBack(true, true);
                return true;
            }

            return handled;
        }

        /// <summary>
        /// Activation handler for MainWindow on a phone or tablet. A tap outside the remembered
        /// background control and below its top edge navigates back and reports the event as
        /// consumed.
        /// </summary>
        public bool AddDesktopButtons(Window window)
        {
            if (PlatformDetector.IsPhoneOrTablet() &&
                StringExtensions.IsNotNullOrEmpty(BgName) &&
                window != null &&
                window == MainWindow)
            {
                Control tryB =
                    window.FindButton(BgName, false);
                if (tryB != null &&
                    tryB.IsShown())
                {
                    if (!Screen.IsMouseOver(tryB.Bounds2, null) &&
                    Screen.MouseLocal.Y > tryB.Bounds2.Y)
                    {
                        NavigateBack(true, true);
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// A non-null source means the user changed the selection, so NavigateBack(false, false)
        /// first runs the outgoing entry's OnClosing, which cannot veto here. With a phone inactive
        /// it then saves settings and stops, because lerp is false. The new entry's controls are
        /// then built.
        /// </summary>
        public void ApplySelectedType(Control.ControlEvent source)
        {
            if (source != null)
            {
                NavigateBack(false, false);
            }

            if (TypeButton == null)
            {
                Log2.Error("No type choice button");
                return;
            }

            if (OptionsOptions == null)
            {
                Log2.ReportNotSetup(null);
                return;
            }
            SplashScreen2.Options options = OptionsOptions();
            if (options == null)
            {
                Log2.Error("No options");
                return;
            }

            // The selection index maps straight into SubScreens. An out-of-range index stores
            // NotSet, and with a phone inactive GetCurrentSubScreen then falls back to the first
            // entry.
            int index = TypeButton.GetSelection();
            if (index >= 0 && index < SubScreens.Count)
            {
                options.OptionsSubScreenId = SubScreens[index].Id;
            }
            else
            {
                options.OptionsSubScreenId = ScreenId.NotSet;
            }

            // Flush buttons.
            Window moddy = TypeButton.Controller;
            if (moddy == null)
            {
                return;
            }

            Control temp = null;
            // Each pass rereads the control now following TypeButton and removes it from the
            // controller's first group, until nothing follows TypeButton.
            do
            {
                temp = TypeButton.GetNextItemLink();

                if (temp != null && moddy.GetFirstGroup() != null)
                {
                    moddy.GetFirstGroup().RemoveButton(temp);
                }
            }
            while (temp != null);

            SubScreenEntry pers = GetCurrentSubScreen();
            if (pers == null)
            {
                return;
            }

            // Both branches run layout before activation. Off phones and tablets, the window icon
            // name also takes the secondary label, else the label, else an empty string.
            if (PlatformDetector.IsPhoneOrTablet())
            {
                pers.OnLayout?.Invoke(Screen.GetLayout(), moddy);
                pers.OnActivated?.Invoke(null);
            }
            else
            {
                pers.OnLayout?.Invoke(Screen.GetLayout(), moddy);
                pers.OnActivated?.Invoke(null);
                if (MainWindow != null &&
                    MainWindow.IsShown())
                {
                    if (pers.SecondaryLabel != null)
                    {
                        MainWindow.SetIconName(pers.GetSecondaryLabel());
                    }
                    else if (pers.Label != null)
                    {
                        MainWindow.SetIconName(pers.GetLabel());
                    }
                    else
                    {
                        MainWindow.SetIconName("");
                    }
                }
            }
            // The background is refitted only after the new controls exist, then the screen is
            // refreshed.
            RefreshBackground(null);

            Screen.Refresh();
        }

        /// <summary>
        /// Does nothing when the mode is unchanged. Otherwise it shows a busy message and reapplies
        /// orientation and the canvas. A tablet mode then leaves the options screen through
        /// ExitOptions, while Phone goes back through GoBack, before everything is reloaded.
        /// </summary>
        public void ChangeHybridMode(PlatformDetector.HybridMode? oldMode, PlatformDetector.HybridMode newMode)
        {
            if (oldMode.HasValue &&
                oldMode.Value == newMode)
            {
                return;
            }

            Screen.ShowBusy(null, "Changing mode...");

            SplashScreen2.Options options = OptionsOptions?.Invoke();
            if (options != null)
            {
                options.HybridMode = newMode;
            }
            // The mode is stored and set between ReleaseAll and LoadAll so that layouts
            // and textures reload for the new mode within one change.
            Config.ReleaseAll();

            PlatformDetector.SetHybridMode(newMode);

            Config.ReapplyOrientation();
            Config.ReloadCanvas();

            if (newMode == PlatformDetector.HybridMode.TabletHD ||
                newMode == PlatformDetector.HybridMode.TabletLQ)
            {
                ExitOptions();
            }
            else
            {
                GoBack();
            }

            Config.LoadAll();
        }

        // Alert of Mode things.
        public void ShowModeInfo()
        {
            // A smaller message scale is set before the message is shown, and only when a phone is
            // active.
            if (PlatformDetector.IsPhoneActive())
            {
                Screen.SetMessageScale(0.8f);
            }
            Screen.ShowMessage(LanguageManager.FetchText("Options_ViewModeInfoMsg").ToString());
        }

        /// <summary>
        /// Opens the language selector on the user panel. OnLanguageSelectorClosed runs once it
        /// closes. ApplyData only sets IsAlertOn when OptionsUsage exists, so the extra button
        /// reaches this with a user menu present.
        /// </summary>
        public void CloseScreen(bool animate = true, bool useLoc = false)
        {
            OptionsUsage.GetUserPanel().ShowLanguageSelector(animate, useLoc, new UserSelectionScreen.VoidCallback(OnLanguageSelectorClosed));
        }

        /// <summary>
        /// Forwards input to the current entry's OnInput; nothing happens while no entry is
        /// resolved.
        /// </summary>
        public override void HandleEvent(ScreenView tip)
        {
            SubScreenEntry pers = GetCurrentSubScreen();
            if (pers == null)
            {
                return;
            }
            pers.OnInput?.Invoke(tip);
        }

        /// <summary>
        /// The current entry's OnClosing runs first and can veto only when allowOveride is true.
        /// With a phone active inside a sub-screen, the stored id is cleared and the layout and
        /// data are reapplied, so ApplyData shows the list again; settings are not saved and the
        /// screen stays. Otherwise window state and settings are saved, and with lerp the screen is
        /// left unless ExitGuard returns true.
        /// </summary>
        public void NavigateBack(bool lerp, bool allowOveride)
        {
            SubScreenEntry pers = GetCurrentSubScreen();

            if (pers != null &&
                pers.OnClosing != null)
            {
                bool allow;
                pers.OnClosing(allowOveride, out allow);

                if (allowOveride &&
                    !allow)
                {
                    return;
                }
            }

            if (PlatformDetector.IsPhoneActive() &&
                pers != null)
            {
                SplashScreen2.Options options = OptionsOptions.Invoke();
                if (options != null)
                {
                    options.OptionsSubScreenId = ScreenId.NotSet;
                }
                MainWindow.GetFirstGroup().ClearButtons();
                ApplyLayout(Screen.GetLayout(), MainWindow);
                ApplyData(null);
                return;
            }

            if (Options != null &&
                    Options.Settings != null)
            {
                Options.Settings.CaptureWindowState();
                Options.Settings.SaveSettings(false);
            }

            if (!lerp)
            {
                return;
            }

            if (ExitGuard == null ||
                !ExitGuard())
            {
                Screen.GoBack();
            }
        }

        /// <summary>
        /// Passes allowOveride false, so the current entry's closing handler is told but cannot
        /// stop the navigation.
        /// </summary>
        public void GoBack()
        {
            NavigateBack(true, false);
        }

        /// <summary>
        /// Leaves the options screen directly, skipping OnClosing and the return to the phone list.
        /// When hybrid mode is off it logs, but still saves the settings and leaves.
        /// </summary>
        public void ExitOptions()
        {
            if (IsHybridModeOn == null ||
                !IsHybridModeOn())
            {
                Log2.Error("Should not be called.");
            }

            if (Options != null &&
                Options.Settings != null)
            {
                Options.Settings.CaptureWindowState();
                Options.Settings.SaveSettings(false);
            }

            if (ExitGuard == null ||
                !ExitGuard())
            {
                Screen.GoBack();
            }
        }

        /// <summary>
        /// Refuses a drag onto TypeButton when sub is nonzero; every other drag is allowed.
        /// </summary>
        private bool CanDragButton(Control initiator, sbyte sub, sbyte here, Control target)
        {
            if (target == TypeButton &&
                sub != 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Runs after the language selector closes: the owner's close callback first, then focus is
        /// restored to the screen.
        /// </summary>
        private void OnLanguageSelectorClosed()
        {
            CloseCallback?.Invoke();
            Screen?.RestoreFocus();
        }
    }
}
