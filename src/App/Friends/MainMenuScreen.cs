/*
 * Builds a main menu screen as one 640 by 480 window of controls inside a window group named
 * "Main", with five hand-placed layouts: desktop, phone portrait, phone landscape, tablet portrait
 * and tablet landscape. Bind or BuildWindowGroup read the layout from the message window manager,
 * create the group and call the matching Create*Window method. That method adds the window and
 * then calls the matching Add*Buttons method, which fills the control fields. ApplyLayout reruns
 * only the button step on a window it is given. A host with a screen must go through SetController
 * before TryAttachView enters a screen, and the control fields hold whatever the last Add*Buttons
 * call left in them.
 */
using System;

using App;
using static App.TextRenderer;

using Core;

namespace App.Friends
{
    // Main menu screen, with layouts for desktop, phone and tablet
    public class MainMenuScreen : ScreenElement
    {
        /// <summary>
        /// Layout source, copied from Screen.Host whenever a controller is set. It stays null when
        /// no host with a screen was supplied. Initialize does not clear it, so both constructors
        /// set it to null themselves before anything else.
        /// </summary>
        public AppGame LayoutInfo;

        /// <summary>
        /// The "Main" group made by the last BuildWindowGroup call. It is set to null at the start
        /// of every build, so after a failed build it is null rather than pointing at an older
        /// group.
        /// </summary>
        public WindowGroup MainCollection;
        /// <summary>
        /// The "MainWin" window made by the last Create*Window call, or null if AddWindow failed
        /// there. ApplyLayout never sets it and works only on the window passed to it.
        /// </summary>
        public Window MainWindow;

        /// <summary>
        /// The control fields below are filled by the Add*Buttons methods. Each of those methods
        /// clears only the fields its own layout uses and then tries to create all of them. Fields
        /// that belong only to other layouts keep whatever they held before, and a control whose
        /// AddControl call failed is left null.
        /// </summary>
        public Control TextPicture;
        /// <summary>
        /// Filled only by the desktop layout: a Text2 panel behind the games column, spanning 5 to
        /// 205 across and 60 to 435 down.
        /// </summary>
        public Control GameSelBackground;
        /// <summary>
        /// A List control, not a Button, in every layout. Its rectangle grows from 190 by 320 on
        /// desktop to about 297 by 374 on tablet portrait.
        /// </summary>
        public Control GamesButton;
        /// <summary>
        /// A second List control in every layout, placed across part of the games list. On desktop
        /// it runs from 120 to 190 across, inside the 10 to 200 games column.
        /// </summary>
        public Control GamesFavsButton;
        /// <summary>
        /// A button named "Reg1" with the text key "Main_Reg1" in every layout. It always sits at
        /// the bottom of the games column.
        /// </summary>
        public Control MoreSolitairesButton;
        /// <summary>
        /// BonusBackground, BonusNoteLabel, BonusMarker and BonusInfoButton form one cluster in
        /// every layout. It consists of a "Black" strip, a left-aligned note on the strip, a "*"
        /// marker just above the strip's left end and a "?" button at the strip's right end.
        /// </summary>
        public Control BonusBackground;
        public Control BonusNoteLabel;
        public Control BonusMarker;
        public Control BonusInfoButton;
        /// <summary>
        /// A "+" button placed to the right of TabButton in every layout. On desktop the tab ends
        /// at 172 and this button spans 180 to 200.
        /// </summary>
        public Control FavsAddRemoveButton;
        /// <summary>
        /// An Input2 control labelled "Tab" in every layout, despite the Button in the field name.
        /// </summary>
        public Control TabButton;
        /// <summary>
        /// Filled by the desktop and both phone layouts. The tablet layouts neither clear nor fill
        /// it.
        /// </summary>
        public Control GameBackground;
        /// <summary>
        /// Filled only by the desktop layout. It is a Button-kind control with literal text and no
        /// text key.
        /// </summary>
        public Control DemoTimeLabel;
        /// <summary>
        /// A Text2 control that shows a literal game name and has no text key. Desktop gives it
        /// scale 1.6 and left alignment with no texture, while the other layouts put it on the
        /// Back1 texture and centre it.
        /// </summary>
        public Control GameTitleLabel;
        /// <summary>
        /// GameDivider and CompeteButton are filled only by the desktop layout.
        /// </summary>
        public Control GameDivider;
        public Control CompeteButton;
        /// <summary>
        /// Filled by the desktop and both tablet layouts. The phone layouts leave it untouched.
        /// </summary>
        public Control ChallengeButton;
        /// <summary>
        /// Filled only by the desktop layout.
        /// </summary>
        public Control OcmButton;
        /// <summary>
        /// A "D" button in every layout. Its size ranges from 25 by 9 on desktop to 45 by 30 on
        /// phone portrait.
        /// </summary>
        public Control DebugButton;
        /// <summary>
        /// TypeButtonsBackground and TypeButton are filled only by the desktop layout.
        /// TypeBackground on the next line is filled by every layout.
        /// </summary>
        public Control TypeButtonsBackground;
        public Control TypeBackground;
        public Control TypeButton;
        /// <summary>
        /// ConsoleMenuBackground and ConsoleMenuButton are filled only by the desktop layout.
        /// </summary>
        public Control ConsoleMenuBackground;
        public Control ConsoleMenuButton;
        /// <summary>
        /// NewGameButton, ContinueGameButton and QuitGameButton are filled by every layout. They
        /// always use the text keys "Main_NewGame", "Main_ContinueGame" and "Main_EndGame".
        /// </summary>
        public Control NewGameButton;
        public Control ContinueGameButton;
        public Control QuitGameButton;
        /// <summary>
        /// Filled only by the desktop layout.
        /// </summary>
        public Control BottomDivider;
        /// <summary>
        /// Filled by every layout. The phone layouts give it empty text, no text key and Overlay1,
        /// while desktop and tablet give it the "Main_Options" key.
        /// </summary>
        public Control OptionsButton;
        /// <summary>
        /// VideosButton through AboutButton are filled by the desktop and both tablet layouts. The
        /// phone layouts neither clear nor fill them.
        /// </summary>
        public Control VideosButton;
        public Control AwardsButton;
        public Control ShareButton;
        public Control TipsButton;
        public Control DlcButton;
        public Control OtherGamesButton;
        public Control PlayerChangeButton;
        public Control AboutButton;
        /// <summary>
        /// Filled only by the desktop layout.
        /// </summary>
        public Control ExitButton;
        /// <summary>
        /// Filled only by the two phone layouts, as the header strip.
        /// </summary>
        public Control ButtonsBackground;
        /// <summary>
        /// Filled only by the two phone layouts. It has Overlay0 and no text.
        /// </summary>
        public Control MobileMenuButton;
        /// <summary>
        /// Filled only by the two tablet layouts. It is created with the Button kind and the Back1
        /// texture, and frames the games list.
        /// </summary>
        public Control GamesBackground;

        // Constructor
        public MainMenuScreen(MessageWindowManager d, ScreenHost e)
            : base(d, e)
        {
            // Cleared here because Initialize leaves this field alone.
            LayoutInfo = null;

            // Initialize runs before SetController, so the control fields, MainWindow and
            // MainCollection all start null. Running it later would not undo anything
            // SetController sets.
            Initialize();

            // With a null host no controller is set, and Screen keeps whatever the base
            // constructor left in it.
            if(e != null)
            {
                SetController(e);
            }

            // After a successful SetController this repeats the same assignment. It is the only
            // step that can fill LayoutInfo when no host was given, and then only if Screen is
            // already non-null.
            if(Screen != null)
            {
                LayoutInfo = Screen.Host;
            }
        }

        public MainMenuScreen(ScreenHost d)
            : base(d)
        {
            // Same order as the first constructor: clear LayoutInfo, Initialize, then
            // SetController only for a non-null host. The only difference is that no message
            // window manager reaches the base class.
            LayoutInfo = null;

            Initialize();

            if(d != null)
            {
                SetController(d);
            }

            // Runs even after SetController, so LayoutInfo always ends up reflecting Screen as it
            // stands at the end of construction.
            if(Screen != null)
            {
                LayoutInfo = Screen.Host;
            }
        }

        public void SetController(ScreenHost d)
        {
            // Both the host and its screen must exist, because the lines below read d.GetScreen()
            // and then Screen.Host.
            Log2.Assert(d != null && d.GetScreen() != null,"");

            // The base class receives the host first. Screen is then replaced by the host's
            // screen, and LayoutInfo is read from that new Screen, so these three steps have to
            // stay in this order.
            base.SetController(d);
            Screen = d.GetScreen();

            LayoutInfo = Screen.Host;
        }

        public bool TryAttachView(ScreenHost d,ScreenId e)
        {
            // Only the host is checked here. SetController then also asserts that the host has a
            // screen.
            Log2.Assert(d != null,"");

            // The controller is set before entering, so Screen and LayoutInfo are current when the
            // host receives this element.
            SetController(d);

            // The result is whatever the host's TryEnter reports for screen e with this element.
            // This method adds no check of its own.
            return d.TryEnter(e,this);
        }

        public override void ApplyData(Object d)
        {
        }

        public override void Update()
        {
        }

        public override void HandleEvent(ScreenView d)
        {
        }

        public override bool Dispatch(Control d,Control.ControlEvent e)
        {
            // Returns false for every control and every event, without looking at either argument.
            return false;
        }

        // Add to an MWIN
        public override bool Bind(MessageWindowManager d)
        {
            // A null manager stops here. Otherwise the manager's desktop is passed as the
            // collection manager, and a null desktop is handled inside BuildWindowGroup, which
            // tries GetDesktop once more and then fails.
            if(d == null)
            {
                Log2.Error("No mwinp");

                return false;
            }

            // A null group covers every failure in BuildWindowGroup: a null manager, no desktop,
            // or AddCollection returning null. The group itself is not returned from here but
            // remains in MainCollection.
            if(BuildWindowGroup(d,d.GetDesktop()) == null)
            {
                return false;
            }

            // True means only that the group exists. It is still returned when the window or its
            // controls could not be created, because BuildWindowGroup does not check what the
            // Create*Window call returns.
            return true;
        }

        public WindowGroup BuildWindowGroup(MessageWindowManager d,CollectionManager e)
        {
            // Cleared first so that every early return below leaves MainCollection null.
            MainCollection = null;

            if(d == null)
            {
                Log2.Error("No mwinp");
                return null;
            }

            CollectionManager f;

            // An explicit collection manager takes priority. Otherwise the manager's desktop is
            // used, which is the same object Bind passes in.
            if(e != null)
            {
                f = e;
            }
            else
            {
                // Use default
                f = d.GetDesktop();

                if(f == null)
                {
                    Log2.Error("Could not get default desktop");
                    return null;
                }
            }

            // The group is always named "Main". Its window is later added under the name
            // "MainWin".
            WindowGroup g = f.AddCollection("Main");

            if(g != null)
            {
                Boolean h = false;

                // The group first takes the manager's layout. Each Create*Window method then sets
                // it again to the constant of the layout it builds; this only changes the value
                // when the desktop fallback below runs for a layout not tested here.
                g.SetLayout(d.GetLayout());

                // Each layout test is a separate if rather than an else-if, and h records that a
                // window was built. The manager's layout is read again for every test.
                if(d.GetLayout() == AppGame.Layout.Desktop)
                {
                    CreateDesktopWindow(g);
                    h = true;
                }

                if(d.GetLayout() == AppGame.Layout.PhonePortrait)
                {
                    CreatePhonePortraitWindow(g);
                    h = true;
                }

                if(d.GetLayout() == AppGame.Layout.PhoneLandscape)
                {
                    CreatePhoneLandscapeWindow(g);
                    h = true;
                }

                if(d.GetLayout() == AppGame.Layout.TabletPortrait)
                {
                    CreateTabletPortraitWindow(g);
                    h = true;
                }

                if(d.GetLayout() == AppGame.Layout.TabletLandscape)
                {
                    CreateTabletLandscapeWindow(g);
                    h = true;
                }

                if(!h && d.GetLayout() == AppGame.Layout.TabletPortrait)
                {
                    CreatePhonePortraitWindow(g);
                    h = true;
                }

                if(!h && d.GetLayout() == AppGame.Layout.TabletLandscape)
                {
                    CreatePhoneLandscapeWindow(g);
                    h = true;
                }

                // Any layout value other than the five tested above gets the desktop window. For
                // example, an unlisted value first goes unchanged to g.SetLayout, then
                // CreateDesktopWindow overwrites the group's layout with Desktop.
                if(!h)
                {
                    CreateDesktopWindow(g);
                    h = true;
                }
            }
            else
            {
                // The only failure that comes after the collection manager was found.
                // MainCollection stays null.
                Log2.Error("Could not create collection 'Main'");

                return null;
            }
            
            // Reached only with a non-null group, so MainCollection is null exactly when this
            // method returns null.
            MainCollection = g;

            return g;
        }

        public bool ApplyLayout(AppGame.Layout d,Window e)
        {
            // Adds the control set of layout d to window e, without creating a window or changing
            // any group's layout. A null window is reported through ReportDoesNotExist and gives
            // false.
            if(e == null)
            {
                Log2.ReportDoesNotExist((Log2.ModuleName)null);

                return false;
            }

            // h records only that a branch ran. Because the fallback below runs whenever nothing
            // else did, any non-null window returns true, whatever the chosen Add*Buttons method
            // reported.
            Boolean h = false;
            
            // Dispatches the same way as BuildWindowGroup: each of the five layouts calls its own
            // Add*Buttons method with separate ifs.
            if(d == AppGame.Layout.Desktop)
            {
                AddDesktopButtons(e);
                h = true;
            }

            if(d == AppGame.Layout.PhonePortrait)
            {
                AddPhonePortraitButtons(e);
                h = true;
            }

            if(d == AppGame.Layout.PhoneLandscape)
            {
                AddPhoneLandscapeButtons(e);
                h = true;
            }

            if(d == AppGame.Layout.TabletPortrait)
            {
                AddTabletPortraitButtons(e);
                h = true;
            }

            if(d == AppGame.Layout.TabletLandscape)
            {
                AddTabletLandscapeButtons(e);
                h = true;
            }

            if(!h && d == AppGame.Layout.TabletPortrait)
            {
                AddPhonePortraitButtons(e);
                h = true;
            }

            if(!h && d == AppGame.Layout.TabletLandscape)
            {
                AddPhoneLandscapeButtons(e);
                h = true;
            }

            // Layout values outside the five named ones get the desktop controls, matching the
            // fallback in BuildWindowGroup.
            if(!h)
            {
                AddDesktopButtons(e);
                h = true;
            }

            return h;
        }

        public Window CreateDesktopWindow(WindowGroup d)
        {
            // Builds the desktop window in group d and fills it. It is cleared first so that a
            // failed AddWindow leaves MainWindow null.
            MainWindow = null;

            // A fixed 640 by 480 window at the origin, with no dragging, no title bar and no hide
            // or extra button. All five Create*Window methods use identical options, so the
            // layouts differ only in their controls.
            Window.WindowOptions e = new Window.WindowOptions
                {Placement = Window.WindowPlacement.Default,
                X = 0f,
                Y = 0f,
                Width = 640f,
                Height = 480f,
                DragMode = Window.DragMode.None,
                HasTitleBar = false,
                HasHideButton = false,
                HasExtraButton = false,
                BackgroundTexture = "MWIN_TEXBUT_NONE",
                TitleKey = null,
                Title = null,
                BorderTexture = "MWIN_TEXBUT_NONE",
                Font = "MWIN_FONT_DEFAULT",
                HideButtonText = null,
                HideButtonToken = null,
                ExtraButtonText = null,
                ExtraButtonToken = null,
                HideTexture = null,
                ExtraTexture = null};

            // The group is tagged Desktop before the window is added to it.
            d.SetLayout(AppGame.Layout.Desktop);

            // The window is always named "MainWin". A null result is the only case in which this
            // method returns null.
            MainWindow = d.AddWindow("MainWin",e);

            if(MainWindow == null)
            {
                Log2.Error("Could not add window");

                return null;
            }

            // White at full alpha, unscaled and left-aligned. A scroll range of zero in both
            // arguments follows.
            MainWindow.SetColour(1f,1f,1f,1f);
            MainWindow.SetScale(1f,1f);
            MainWindow.SetAlignment(HorizontalAlignment.Left);
            MainWindow.SetScrollRange(0f,0f);

            // A failure to add the controls is logged, but the window is still kept and returned.
            // Callers cannot tell a partly filled window from a full one by the return value.
            if(!AddDesktopButtons(MainWindow))
            {
                Log2.Error("Could not add buttons to window");
            }

            // This screen is handed to the window as its popup menu, after all the controls have
            // been added.
            MainWindow.SetPopupMenu(this);

            return MainWindow;
        }

        public Boolean AddDesktopButtons(Window d)
        {
            // Every desktop field is cleared before the window check, so a null window leaves them
            // all null and returns false. Fields used only by the phone or tablet layouts are not
            // touched.
            TextPicture = null;
            GameSelBackground = null;
            GamesButton = null;
            GamesFavsButton = null;
            MoreSolitairesButton = null;
            BonusBackground = null;
            BonusNoteLabel = null;
            BonusMarker = null;
            BonusInfoButton = null;
            FavsAddRemoveButton = null;
            TabButton = null;
            GameBackground = null;
            DemoTimeLabel = null;
            GameTitleLabel = null;
            GameDivider = null;
            CompeteButton = null;
            ChallengeButton = null;
            OcmButton = null;
            DebugButton = null;
            TypeButtonsBackground = null;
            TypeBackground = null;
            TypeButton = null;
            ConsoleMenuBackground = null;
            ConsoleMenuButton = null;
            NewGameButton = null;
            ContinueGameButton = null;
            QuitGameButton = null;
            BottomDivider = null;
            OptionsButton = null;
            VideosButton = null;
            AwardsButton = null;
            ShareButton = null;
            TipsButton = null;
            DlcButton = null;
            OtherGamesButton = null;
            PlayerChangeButton = null;
            AboutButton = null;
            ExitButton = null;

            if(d == null)
            {
                Log2.Error("No window");

                return false;
            }
            
            // e stays true only if every AddControl call below returns a control. A failure only
            // clears it; the remaining controls are still attempted and a single error is logged
            // at the end.
            Boolean e = true;
            
            // Local names for the four control kinds: f for buttons, g for Text2 labels and
            // backgrounds, h for lists and i for Input2 fields.
            Control.ControlKind f = Control.ControlKind.Button;
            Control.ControlKind g = Control.ControlKind.Text2;
            Control.ControlKind h = Control.ControlKind.List;
            Control.ControlKind i = Control.ControlKind.Input2;

            // Each AddControl call takes a name, a kind, a texture, literal text and four numbers.
            // The numbers fit the 640 by 480 window as left, top, width and height. Here the Back1
            // picture with no text spans 10 to 200 across and 4 to 54 down, at the head of the
            // left column.
            TextPicture = d.GetFirstGroup().AddControl("SolTextPic",f,"Back1","",10f,4f,190f,50f);

            // Every control gets the same four style calls: font "Main", a white colour with alpha
            // 0.8 or 0.7, a scale and a horizontal alignment. Some controls then add a text key,
            // an auto-fit, an overlay or a text colour.
            if(TextPicture != null)
            {
                TextPicture.SetFont("Main");
                TextPicture.SetColour(1f,1f,1f,0.8f);
                TextPicture.SetScale(1f,1f);
                TextPicture.SetAlignment(HorizontalAlignment.Center);
            }
            else
            {
                e = false;
            }

            // This panel's area, 5 to 205 across and 60 to 435 down, holds the tab input, the
            // lists and the bonus cluster.
            GameSelBackground = d.GetFirstGroup().AddControl("GameSelBg",g,"MWIN_TEXBUT_NONE","",5f,60f,200f,375f);
            
            if(GameSelBackground != null)
            {
                GameSelBackground.SetFont("Main");
                GameSelBackground.SetColour(1f,1f,1f,0.8f);
                GameSelBackground.SetScale(1f,1f);
                GameSelBackground.SetAlignment(HorizontalAlignment.Center);
            }
            else
            {
                e = false;
            }

            // The games list spans 105 to 425 down. It is the only control in the file that calls
            // UpdateLayout, and it calls it before styling.
            GamesButton = d.GetFirstGroup().AddControl("Games",h,"MWIN_TEXBUT_DEFAULT","",10f,105f,190f,320f);
            
            if(GamesButton != null)
            {
                GamesButton.UpdateLayout();
                GamesButton.SetFont("Main");
                GamesButton.SetColour(1f,1f,1f,0.8f);
                GamesButton.SetScale(1f,1f);
                GamesButton.SetAlignment(HorizontalAlignment.Center);
            }
            else
            {
                e = false;
            }

            // This list starts at 80, above the games list, and ends at 180, inside it.
            GamesFavsButton = d.GetFirstGroup().AddControl("GamesFavs",h,"MWIN_TEXBUT_DEFAULT","",120f,80f,70f,100f);
            
            if(GamesFavsButton != null)
            {
                GamesFavsButton.SetFont("Main");
                GamesFavsButton.SetColour(1f,1f,1f,0.8f);
                GamesFavsButton.SetScale(1f,1f);
                GamesFavsButton.SetAlignment(HorizontalAlignment.Center);
            }
            else
            {
                e = false;
            }

            // Its bottom edge at 400 + 25 = 425 equals the bottom of the games list at 105 + 320.
            // The literal text is followed by the "Main_Reg1" key.
            MoreSolitairesButton = d.GetFirstGroup().AddControl("Reg1",f,"MWIN_TEXBUT_DEFAULT","More Solitaires",10f,400f,190f,25f);
            
            if(MoreSolitairesButton != null)
            {
                MoreSolitairesButton.SetFont("Main");
                MoreSolitairesButton.SetColour(1f,1f,1f,0.8f);
                MoreSolitairesButton.SetScale(1f,1f);
                MoreSolitairesButton.SetAlignment(HorizontalAlignment.Center);
                MoreSolitairesButton.SetTextKey("Main_Reg1");
            }
            else
            {
                e = false;
            }

            // The bonus strip spans 10 to 200 across and 345 to 375 down, inside the lower part of
            // the games list.
            BonusBackground = d.GetFirstGroup().AddControl("BonusBg",g,"Black","",10f,345f,190f,30f);
            
            if(BonusBackground != null)
            {
                BonusBackground.SetFont("Main");
                BonusBackground.SetColour(1f,1f,1f,0.8f);
                BonusBackground.SetScale(1f,1f);
                BonusBackground.SetAlignment(HorizontalAlignment.Center);
            }
            else
            {
                e = false;
            }

            // The note runs from 15 to 170, leaving room for the "?" button that starts at 175.
            // Its alpha is 0.7 and its scale 0.9.
            BonusNoteLabel = d.GetFirstGroup().AddControl("BonusNote",g,"MWIN_TEXBUT_NONE","* Weekly Bonus Solitaire",15f,350f,155f,21f);
            
            if(BonusNoteLabel != null)
            {
                BonusNoteLabel.SetFont("Main");
                BonusNoteLabel.SetColour(1f,1f,1f,0.7f);
                BonusNoteLabel.SetScale(0.9f,0.9f);
                BonusNoteLabel.SetAlignment(HorizontalAlignment.Left);
            }
            else
            {
                e = false;
            }

            // The marker spans 315 to 345 down, ending where the bonus strip begins. It is scaled
            // 1.6 in both directions.
            BonusMarker = d.GetFirstGroup().AddControl("BonusMarker",g,"Black","*",7f,315f,20f,30f);
            
            if(BonusMarker != null)
            {
                BonusMarker.SetFont("Main");
                BonusMarker.SetColour(1f,1f,1f,0.8f);
                BonusMarker.SetScale(1.6f,1.6f);
                BonusMarker.SetAlignment(HorizontalAlignment.Center);
            }
            else
            {
                e = false;
            }

            // Spans 175 to 195 across, inside the strip's right end at 200.
            BonusInfoButton = d.GetFirstGroup().AddControl("BonusInfo",f,"MWIN_TEXBUT_DEFAULT","?",175f,350f,20f,21f);
            
            if(BonusInfoButton != null)
            {
                BonusInfoButton.SetFont("Main");
                BonusInfoButton.SetColour(1f,1f,1f,0.7f);
                BonusInfoButton.SetScale(0.9f,0.9f);
                BonusInfoButton.SetAlignment(HorizontalAlignment.Center);
            }
            else
            {
                e = false;
            }

            // Spans 180 to 200 across, to the right of the tab input, which ends at 10 + 162 =
            // 172.
            FavsAddRemoveButton = d.GetFirstGroup().AddControl("FavsAddDel",f,"MWIN_TEXBUT_DEFAULT","+",180f,67f,20f,27f);
            
            if(FavsAddRemoveButton != null)
            {
                FavsAddRemoveButton.SetFont("Main");
                FavsAddRemoveButton.SetColour(1f,1f,1f,0.7f);
                FavsAddRemoveButton.SetScale(0.9f,0.9f);
                FavsAddRemoveButton.SetAlignment(HorizontalAlignment.Center);
            }
            else
            {
                e = false;
            }

            // An Input2 control labelled "Tab", spanning 10 to 172 across and 65 to 95 down, just
            // above the games list.
            TabButton = d.GetFirstGroup().AddControl("Tab",i,"MWIN_TEXBUT_DEFAULT","Tab",10f,65f,162f,30f);

            if(TabButton != null)
            {
                TabButton.SetFont("Main");
                TabButton.SetColour(1f,1f,1f,0.8f);
                TabButton.SetScale(1f,1f);
                TabButton.SetAlignment(HorizontalAlignment.Center);
            }
            else
            {
                e = false;
            }

            // The right-hand panel, spanning 205 to 635 across and 2 to 435 down. The game title,
            // the type controls and the New, Continue and End row all sit inside it.
            GameBackground = d.GetFirstGroup().AddControl("GameBg",g,"MWIN_TEXBUT_NONE","",205f,2f,430f,433f);
            
            if(GameBackground != null)
            {
                GameBackground.SetFont("Main");
                GameBackground.SetColour(1f,1f,1f,0.8f);
                GameBackground.SetScale(1f,1f);
                GameBackground.SetAlignment(HorizontalAlignment.Center);
            }
            else
            {
                e = false;
            }

            // Spans 460 to 630 across, the same span as the New, Continue and End row above it. It
            // shows literal text with no text key, at scale 0.8.
            DemoTimeLabel = d.GetFirstGroup().AddControl("DemoTime",f,"MWIN_TEXBUT_DEFAULT","Demo Minutes Play Remaining: 1",460f,44f,170f,15f);
            
            if(DemoTimeLabel != null)
            {
                DemoTimeLabel.SetFont("Main");
                DemoTimeLabel.SetColour(1f,1f,1f,0.7f);
                DemoTimeLabel.SetScale(0.8f,0.8f);
                DemoTimeLabel.SetAlignment(HorizontalAlignment.Center);
            }
            else
            {
                e = false;
            }

            // Literal "Klondike" with no text key, left-aligned at 210 and scaled 1.6. It spans 11
            // to 41 down.
            GameTitleLabel = d.GetFirstGroup().AddControl("GameTitle",g,"MWIN_TEXBUT_NONE","Klondike",210f,11f,230f,30f);
            
            if(GameTitleLabel != null)
            {
                GameTitleLabel.SetFont("Main");
                GameTitleLabel.SetColour(1f,1f,1f,0.8f);
                GameTitleLabel.SetScale(1.6f,1.6f);
                GameTitleLabel.SetAlignment(HorizontalAlignment.Left);
            }
            else
            {
                e = false;
            }

            // A "HorzLine" strip 4 high at 54, running from 214 to 631 across, just under the top
            // row of buttons, which ends at 45.
            GameDivider = d.GetFirstGroup().AddControl("GameDiv",g,"HorzLine","",214f,54f,417f,4f);
            
            if(GameDivider != null)
            {
                GameDivider.SetFont("Main");
                GameDivider.SetColour(1f,1f,1f,0.8f);
                GameDivider.SetScale(1f,1f);
                GameDivider.SetAlignment(HorizontalAlignment.Center);
            }
            else
            {
                e = false;
            }

            // The first button in the top row, spanning 385 to 450. The gap of 10 before New at
            // 460 matches the gaps between New, Continue and End.
            CompeteButton = d.GetFirstGroup().AddControl("Compete",f,"MWIN_TEXBUT_DEFAULT","Compete",385f,10f,65f,35f);

            if(CompeteButton != null)
            {
                CompeteButton.SetFont("Main");
                CompeteButton.SetColour(1f,1f,1f,0.8f);
                CompeteButton.SetScale(1f,1f);
                CompeteButton.SetAlignment(HorizontalAlignment.Center);
            }
            else
            {
                e = false;
            }
            
            // Challenge (465 to 535) and OCM (545 to 590) share row 425. Both turn on auto-fit,
            // and both set a text colour with a lower alpha in addition to the control colour.
            ChallengeButton = d.GetFirstGroup().AddControl("Challenge",f,"MWIN_TEXBUT_DEFAULT","Challenge",465f,425f,70f,20f);
            
            if(ChallengeButton != null)
            {
                ChallengeButton.SetAutoFit(true);
                ChallengeButton.SetFont("Main");
                ChallengeButton.SetColour(1f,1f,1f,0.7f);
                ChallengeButton.SetScale(0.9f,0.9f);
                ChallengeButton.SetAlignment(HorizontalAlignment.Center);
                ChallengeButton.SetTextColour(1f,1f,1f,0.2990479f);
            }
            else
            {
                e = false;
            }

            OcmButton = d.GetFirstGroup().AddControl("OCM",f,"MWIN_TEXBUT_DEFAULT","OCM",545f,425f,45f,20f);
            
            if(OcmButton != null)
            {
                OcmButton.SetAutoFit(true);
                OcmButton.SetFont("Main");
                OcmButton.SetColour(1f,1f,1f,0.7f);
                OcmButton.SetScale(0.9f,0.9f);
                OcmButton.SetAlignment(HorizontalAlignment.Center);
                OcmButton.SetTextColour(1f,1f,1f,0.2990479f);
            }
            else
            {
                e = false;
            }

            // A small 25 by 9 "D" button at 215,6, inside the top edge of the title area. It sets
            // its own text colour alpha.
            DebugButton = d.GetFirstGroup().AddControl("Debug",f,"MWIN_TEXBUT_DEFAULT","D",215f,6f,25f,9f);

            if(DebugButton != null)
            {
                DebugButton.SetFont("Main");
                DebugButton.SetColour(1f,1f,1f,0.7f);
                DebugButton.SetScale(0.9f,0.9f);
                DebugButton.SetAlignment(HorizontalAlignment.Center);
                DebugButton.SetTextColour(1f,1f,1f,0.2972412f);
            }
            else
            {
                e = false;
            }

            // This Back2 strip and TypeButton below use exactly the same rectangle, 215,65 with
            // size 410 by 30.
            TypeButtonsBackground = d.GetFirstGroup().AddControl("TypeButtonsBg",g,"Back2","",215f,65f,410f,30f);
            
            if(TypeButtonsBackground != null)
            {
                TypeButtonsBackground.SetFont("Main");
                TypeButtonsBackground.SetColour(1f,1f,1f,0.8f);
                TypeButtonsBackground.SetScale(1f,1f);
                TypeButtonsBackground.SetAlignment(HorizontalAlignment.Center);
            }
            else
            {
                e = false;
            }

            // Spans 105 to 425 down, the same vertical span as the games list on the left.
            TypeBackground = d.GetFirstGroup().AddControl("TypeBg",g,"Back2","",215f,105f,410f,320f);
            
            if(TypeBackground != null)
            {
                TypeBackground.SetFont("Main");
                TypeBackground.SetColour(1f,1f,1f,0.8f);
                TypeBackground.SetScale(1f,1f);
                TypeBackground.SetAlignment(HorizontalAlignment.Center);
            }
            else
            {
                e = false;
            }

            // An Input2 control with empty text that fills the whole TypeButtonsBackground
            // rectangle.
            TypeButton = d.GetFirstGroup().AddControl("Type",i,"MWIN_TEXBUT_DEFAULT","",215f,65f,410f,30f);
            
            if(TypeButton != null)
            {
                TypeButton.SetFont("Main");
                TypeButton.SetColour(1f,1f,1f,0.8f);
                TypeButton.SetScale(1f,1f);
                TypeButton.SetAlignment(HorizontalAlignment.Center);
            }
            else
            {
                e = false;
            }

            // A Back2 strip spanning 115 to 145 down, across the top of TypeBackground.
            ConsoleMenuBackground = d.GetFirstGroup().AddControl("ConsoleMenuButtonsBg",g,"Back2","",215f,115f,410f,30f);
            
            if(ConsoleMenuBackground != null)
            {
                ConsoleMenuBackground.SetFont("Main");
                ConsoleMenuBackground.SetColour(1f,1f,1f,0.8f);
                ConsoleMenuBackground.SetScale(1f,1f);
                ConsoleMenuBackground.SetAlignment(HorizontalAlignment.Center);
            }
            else
            {
                e = false;
            }

            // Spans 528 to 620 across and 118 to 143 down, so it sits 5 inside the strip's right
            // edge at 625 and within its height. It uses the "Common_ButtonMenu" key.
            ConsoleMenuButton = d.GetFirstGroup().AddControl("ConsoleMenu",f,"MWIN_TEXBUT_DEFAULT","Menu",528f,118f,92f,25f);
                    
            if(ConsoleMenuButton != null)
            {
                ConsoleMenuButton.SetFont("Main");
                ConsoleMenuButton.SetColour(1f,1f,1f,0.8f);
                ConsoleMenuButton.SetScale(1f,1f);
                ConsoleMenuButton.SetAlignment(HorizontalAlignment.Center);
                ConsoleMenuButton.SetTextKey("Common_ButtonMenu");
            }
            else
            {
                e = false;
            }

            // The New, Continue and End row spans 460 to 510, 520 to 585 and 595 to 630. Each gap
            // is 10, and the row ends 5 inside the game panel's right edge at 635.
            NewGameButton = d.GetFirstGroup().AddControl("NewGame",f,"MWIN_TEXBUT_DEFAULT","New",460f,10f,50f,35f);
                    
            if(NewGameButton != null)
            {
                NewGameButton.SetFont("Main");
                NewGameButton.SetColour(1f,1f,1f,0.8f);
                NewGameButton.SetScale(1f,1f);
                NewGameButton.SetAlignment(HorizontalAlignment.Center);
                NewGameButton.SetTextKey("Main_NewGame");
            }
            else
            {
                e = false;
            }

            ContinueGameButton = d.GetFirstGroup().AddControl("ContinueGame",f,"MWIN_TEXBUT_DEFAULT","Continue",520f,10f,65f,35f);
                            
            if(ContinueGameButton != null)
            {
                ContinueGameButton.SetFont("Main");
                ContinueGameButton.SetColour(1f,1f,1f,0.8f);
                ContinueGameButton.SetScale(1f,1f);
                ContinueGameButton.SetAlignment(HorizontalAlignment.Center);
                ContinueGameButton.SetTextKey("Main_ContinueGame");
            }
            else
            {
                e = false;
            }

            QuitGameButton = d.GetFirstGroup().AddControl("QuitGame",f,"MWIN_TEXBUT_DEFAULT","End",595f,10f,35f,35f);
                        
            if(QuitGameButton != null)
            {
                QuitGameButton.SetFont("Main");
                QuitGameButton.SetColour(1f,1f,1f,0.8f);
                QuitGameButton.SetScale(1f,1f);
                QuitGameButton.SetAlignment(HorizontalAlignment.Center);
                QuitGameButton.SetTextKey("Main_EndGame");
            }
            else
            {
                e = false;
            }

            // A 4-high "HorzLine" from 5 to 635 at 434, between the panels above and the bottom
            // button row at 447.
            BottomDivider = d.GetFirstGroup().AddControl("BottomDiv",g,"HorzLine","",5f,434f,630f,4f);
                    
            if(BottomDivider != null)
            {
                BottomDivider.SetFont("Main");
                BottomDivider.SetColour(1f,1f,1f,0.8f);
                BottomDivider.SetScale(1f,1f);
                BottomDivider.SetAlignment(HorizontalAlignment.Center);
            }
            else
            {
                e = false;
            }

            // The bottom row holds ten buttons from 5 to 635. Their widths add up to 530, which
            // leaves 100 split into nine gaps of 11.11. For example, Videos starts at 5 + 60 +
            // 11.11 = 76.11, and Exit ends at 590 + 45 = 635.
            OptionsButton = d.GetFirstGroup().AddControl("Options",f,"MWIN_TEXBUT_DEFAULT","Options",5f,447f,60f,27f);

            if(OptionsButton != null)
            {
                OptionsButton.SetFont("Main");
                OptionsButton.SetColour(1f,1f,1f,0.7f);
                OptionsButton.SetScale(0.9f,0.9f);
                OptionsButton.SetAlignment(HorizontalAlignment.Center);
                OptionsButton.SetTextKey("Main_Options");
            }
            else
            {
                e = false;
            }
            
            VideosButton = d.GetFirstGroup().AddControl("Videos",f,"MWIN_TEXBUT_DEFAULT","Videos",76.11f,447f,45f,27f);

            if(VideosButton != null)
            {
                VideosButton.SetFont("Main");
                VideosButton.SetColour(1f,1f,1f,0.7f);
                VideosButton.SetScale(0.9f,0.9f);
                VideosButton.SetAlignment(HorizontalAlignment.Center);
                VideosButton.SetTextKey("Main_Videos");
            }
            else
            {
                e = false;
            }

            // Uses the "Awards_Title" key, and AboutButton below uses "About_Title". The other
            // bottom-row buttons use keys that begin with "Main_".
            AwardsButton = d.GetFirstGroup().AddControl("Awards",f,"MWIN_TEXBUT_DEFAULT","Awards",132.22f,447f,55f,27f);

            if(AwardsButton != null)
            {
                AwardsButton.SetFont("Main");
                AwardsButton.SetColour(1f,1f,1f,0.7f);
                AwardsButton.SetScale(0.9f,0.9f);
                AwardsButton.SetAlignment(HorizontalAlignment.Center);
                AwardsButton.SetTextKey("Awards_Title");
            }
            else
            {
                e = false;
            }
            
            ShareButton = d.GetFirstGroup().AddControl("Share",f,"MWIN_TEXBUT_DEFAULT","Share",198.33f,447f,50f,27f);

            if(ShareButton != null)
            {
                ShareButton.SetFont("Main");
                ShareButton.SetColour(1f,1f,1f,0.7f);
                ShareButton.SetScale(0.9f,0.9f);
                ShareButton.SetAlignment(HorizontalAlignment.Center);
                ShareButton.SetTextKey("Main_Share");
            }
            else
            {
                e = false;
            }

            TipsButton = d.GetFirstGroup().AddControl("Tips",f,"MWIN_TEXBUT_DEFAULT","Tips",259.44f,447f,40f,27f);            

            if(TipsButton != null)
            {
                TipsButton.SetFont("Main");
                TipsButton.SetColour(1f,1f,1f,0.7f);
                TipsButton.SetScale(0.9f,0.9f);
                TipsButton.SetAlignment(HorizontalAlignment.Center);
                TipsButton.SetTextKey("Main_Tips");
            }
            else
            {
                e = false;
            }

            DlcButton = d.GetFirstGroup().AddControl("Dlc",f,"MWIN_TEXBUT_DEFAULT","DLC",310.56f,447f,30f,27f);            

            if(DlcButton != null)
            {
                DlcButton.SetFont("Main");
                DlcButton.SetColour(1f,1f,1f,0.7f);
                DlcButton.SetScale(0.9f,0.9f);
                DlcButton.SetAlignment(HorizontalAlignment.Center);
                DlcButton.SetTextKey("Main_DLC");
            }
            else
            {
                e = false;
            }

            OtherGamesButton = d.GetFirstGroup().AddControl("OtherGames",f,"MWIN_TEXBUT_DEFAULT","Other Games",351.67f,447f,70f,27f);

            if(OtherGamesButton != null)
            {
                OtherGamesButton.SetFont("Main");
                OtherGamesButton.SetColour(1f,1f,1f,0.7f);
                OtherGamesButton.SetScale(0.9f,0.9f);
                OtherGamesButton.SetAlignment(HorizontalAlignment.Center);
                OtherGamesButton.SetTextKey("Main_OtherGames");
            }
            else
            {
                e = false;
            }
            
            // The literal "Player: Unset" with no text key, and the widest button in the row at
            // 85.
            PlayerChangeButton = d.GetFirstGroup().AddControl("PlayerChange",f,"MWIN_TEXBUT_DEFAULT","Player: Unset",432.78f,447f,85f,27f);

            if(PlayerChangeButton != null)
            {
                PlayerChangeButton.SetFont("Main");
                PlayerChangeButton.SetColour(1f,1f,1f,0.7f);
                PlayerChangeButton.SetScale(0.9f,0.9f);
                PlayerChangeButton.SetAlignment(HorizontalAlignment.Center);
            }
            else
            {
                e = false;
            }
            
            AboutButton = d.GetFirstGroup().AddControl("About",f,"MWIN_TEXBUT_DEFAULT","About",528.89f,447f,50f,27f);

            if(AboutButton != null)
            {
                AboutButton.SetFont("Main");
                AboutButton.SetColour(1f,1f,1f,0.7f);
                AboutButton.SetScale(0.9f,0.9f);
                AboutButton.SetAlignment(HorizontalAlignment.Center);
                AboutButton.SetTextKey("About_Title");
            }
            else
            {
                e = false;
            }

            // Exit is the last button in the row and appears only in the desktop layout.
            ExitButton = d.GetFirstGroup().AddControl("Exit",f,"MWIN_TEXBUT_DEFAULT","Exit",590f,447f,45f,27f);

            if(ExitButton != null)
            {
                ExitButton.SetFont("Main");
                ExitButton.SetColour(1f,1f,1f,0.7f);
                ExitButton.SetScale(0.9f,0.9f);
                ExitButton.SetAlignment(HorizontalAlignment.Center);
                ExitButton.SetTextKey("Main_Exit");
            }
            else
            {
                e = false;
            }

            // One error covers any number of failed controls. The controls that were created stay
            // in the window and in their fields.
            if(!e)
            {
                Log2.Error("Could not add button(s) to window");

                return false;
            }

            return true;
        }

        public Window CreatePhonePortraitWindow(WindowGroup d)
        {
            // Same sequence as CreateDesktopWindow, but the group is tagged PhonePortrait and the
            // window is filled by AddPhonePortraitButtons. It returns null only when AddWindow
            // fails.
            MainWindow = null;

            Window.WindowOptions e = new Window.WindowOptions
                {Placement = Window.WindowPlacement.Default,
                X = 0f,
                Y = 0f,
                Width = 640f,
                Height = 480f,
                DragMode = Window.DragMode.None,
                HasTitleBar = false,
                HasHideButton = false,
                HasExtraButton = false,
                BackgroundTexture = "MWIN_TEXBUT_NONE",
                TitleKey = null,
                Title = null,
                BorderTexture = "MWIN_TEXBUT_NONE",
                Font = "MWIN_FONT_DEFAULT",
                HideButtonText = null,
                HideButtonToken = null,
                ExtraButtonText = null,
                ExtraButtonToken = null,
                HideTexture = null,
                ExtraTexture = null};

            // The group is tagged before the window is added, as in the other Create*Window
            // methods.
            d.SetLayout(AppGame.Layout.PhonePortrait);

            MainWindow = d.AddWindow("MainWin",e);

            if(MainWindow == null)
            {
                Log2.Error("Could not add window");

                return null;
            }

            MainWindow.SetColour(1f,1f,1f,1f);
            MainWindow.SetScale(1f,1f);
            MainWindow.SetAlignment(HorizontalAlignment.Left);
            MainWindow.SetScrollRange(0f,0f);

            // As on desktop, a failure to add controls is logged and the window is still returned.
            if(!AddPhonePortraitButtons(MainWindow))
            {
                Log2.Error("Could not add buttons to window");
            }

            MainWindow.SetPopupMenu(this);

            return MainWindow;
        }

        public Boolean AddPhonePortraitButtons(Window d)
        {
            // The phone portrait layout has a header strip with overlay buttons at both ends, the
            // games column on the left, and a game panel on the right with New, Continue and End
            // stacked. Only these fields are cleared, so desktop-only and tablet-only fields keep
            // their previous values.
            ButtonsBackground = null;
            TextPicture = null;
            GameBackground = null;
            GameTitleLabel = null;
            DebugButton = null;
            FavsAddRemoveButton = null;
            TabButton = null;
            GamesButton = null;
            GamesFavsButton = null;
            TypeBackground = null;
            BonusBackground = null;
            BonusNoteLabel = null;
            BonusInfoButton = null;
            BonusMarker = null;
            NewGameButton = null;
            ContinueGameButton = null;
            QuitGameButton = null;
            MobileMenuButton = null;
            OptionsButton = null;
            MoreSolitairesButton = null;

            if(d == null)
            {
                Log2.Error("No window");

                return false;
            }
            
            // Same failure handling as the desktop method: every control is attempted and one
            // error is logged at the end.
            Boolean e = true;
            
            Control.ControlKind f = Control.ControlKind.Button;
            Control.ControlKind g = Control.ControlKind.Text2;
            Control.ControlKind h = Control.ControlKind.List;
            Control.ControlKind i = Control.ControlKind.Input2;

            // The header strip spans 2 to 638 across and 2 to 54 down. GameBackground starts at
            // 55, just below it.
            ButtonsBackground = d.GetFirstGroup().AddControl("ButtonsBg",g,"Back3","",2f,2f,636f,52f);
            
            if(ButtonsBackground != null)
            {
                ButtonsBackground.SetFont("Main");
                ButtonsBackground.SetColour(1f,1f,1f,0.8f);
                ButtonsBackground.SetScale(1f,1f);
                ButtonsBackground.SetAlignment(HorizontalAlignment.Center);
            }
            else
            {
                e = false;
            }

            // Centred across the window: 105 to 535 has its midpoint at 320.
            TextPicture = d.GetFirstGroup().AddControl("SolTextPic",f,"Back1","",105f,5f,430f,41.13f);

            if(TextPicture != null)
            {
                TextPicture.SetFont("Main");
                TextPicture.SetColour(1f,1f,1f,0.8f);
                TextPicture.SetScale(1f,1f);
                TextPicture.SetAlignment(HorizontalAlignment.Center);
            }
            else
            {
                e = false;
            }
            
            // The lower panel spans 55 to 480 down and holds everything below the header.
            GameBackground = d.GetFirstGroup().AddControl("GameBg",g,"Back3","",2f,55f,636f,425f);
            
            if(GameBackground != null)
            {
                GameBackground.SetFont("Main");
                GameBackground.SetColour(1f,1f,1f,0.8f);
                GameBackground.SetScale(1f,1f);
                GameBackground.SetAlignment(HorizontalAlignment.Center);
            }
            else
            {
                e = false;
            }

            // Uppercase "KLONDIKE" on Back1, spanning 381 to 624 across and 60 to 110 down.
            // TypeBackground starts at 110, where this ends.
            GameTitleLabel = d.GetFirstGroup().AddControl("GameTitle",g,"Back1","KLONDIKE",381f,60f,243f,50f);
            
            if(GameTitleLabel != null)
            {
                GameTitleLabel.SetFont("Main");
                GameTitleLabel.SetColour(1f,1f,1f,0.7f);
                GameTitleLabel.SetScale(0.9f,0.9f);
                GameTitleLabel.SetAlignment(HorizontalAlignment.Center);
            }
            else
            {
                e = false;
            }
            
            // Sits at 110 to 155 inside the header. It is scaled 0.75 across and 0.9 down, and
            // sets its own text colour alpha.
            DebugButton = d.GetFirstGroup().AddControl("Debug",f,"MWIN_TEXBUT_DEFAULT","D",110f,10f,45f,30f);

            if(DebugButton != null)
            {
                DebugButton.SetFont("Main");
                DebugButton.SetColour(1f,1f,1f,0.7f);
                DebugButton.SetScale(0.75f,0.9f);
                DebugButton.SetAlignment(HorizontalAlignment.Center);
                DebugButton.SetTextColour(1f,1f,1f,0.3047925f);
            }
            else
            {
                e = false;
            }

            // The "+" spans 315 to 360, right of the tab input, which ends at 303.
            FavsAddRemoveButton = d.GetFirstGroup().AddControl("FavsAddDel",f,"MWIN_TEXBUT_DEFAULT","+",315f,64f,45f,37f);
            
            if(FavsAddRemoveButton != null)
            {
                FavsAddRemoveButton.SetFont("Main");
                FavsAddRemoveButton.SetColour(1f,1f,1f,0.7f);
                FavsAddRemoveButton.SetScale(0.9f,0.9f);
                FavsAddRemoveButton.SetAlignment(HorizontalAlignment.Center);
            }
            else
            {
                e = false;
            }

            TabButton = d.GetFirstGroup().AddControl("Tab",i,"MWIN_TEXBUT_DEFAULT","Tab",10f,60f,293f,45f);

            if(TabButton != null)
            {
                TabButton.SetFont("Main");
                TabButton.SetColour(1f,1f,1f,0.8f);
                TabButton.SetScale(1f,1f);
                TabButton.SetAlignment(HorizontalAlignment.Center);
            }
            else
            {
                e = false;
            }

            // The games list spans 10 to 360 across and 110 to 470 down. The phone layouts align
            // it left instead of centring it as desktop does.
            GamesButton = d.GetFirstGroup().AddControl("Games",h,"MWIN_TEXBUT_DEFAULT","",10f,110f,350f,360f);
            
            if(GamesButton != null)
            {
                GamesButton.SetFont("Main");
                GamesButton.SetColour(1f,1f,1f,0.8f);
                GamesButton.SetScale(1f,1f);
                GamesButton.SetAlignment(HorizontalAlignment.Left);
            }
            else
            {
                e = false;
            }

            // The favourites list spans 175 to 290 across and 210 to 315 down, inside the games
            // list.
            GamesFavsButton = d.GetFirstGroup().AddControl("GamesFavs",h,"MWIN_TEXBUT_DEFAULT","",175f,210f,115f,105f);
            
            if(GamesFavsButton != null)
            {
                GamesFavsButton.SetFont("Main");
                GamesFavsButton.SetColour(1f,1f,1f,0.8f);
                GamesFavsButton.SetScale(1f,1f);
                GamesFavsButton.SetAlignment(HorizontalAlignment.Left);
            }
            else
            {
                e = false;
            }

            // Uses the "Back1NoHead" texture, starting right under the title at 110 and running
            // 243 wide to match it.
            TypeBackground = d.GetFirstGroup().AddControl("TypeBg",g,"Back1NoHead","",381f,110f,243f,363f);
            
            if(TypeBackground != null)
            {
                TypeBackground.SetFont("Main");
                TypeBackground.SetColour(1f,1f,1f,0.8f);
                TypeBackground.SetScale(1f,1f);
                TypeBackground.SetAlignment(HorizontalAlignment.Center);
            }
            else
            {
                e = false;
            }

            // The bonus strip spans 15 to 355 across and 375 to 415 down. The marker at 350 to 375
            // sits directly above it.
            BonusBackground = d.GetFirstGroup().AddControl("BonusBg",g,"Black","",15f,375f,340f,40f);
            
            if(BonusBackground != null)
            {
                BonusBackground.SetFont("Main");
                BonusBackground.SetColour(1f,1f,1f,0.8f);
                BonusBackground.SetScale(1f,1f);
                BonusBackground.SetAlignment(HorizontalAlignment.Center);
            }
            else
            {
                e = false;
            }

            // The note is full white at scale 1 here, unlike the 0.7 alpha and 0.9 scale in the
            // other layouts.
            BonusNoteLabel = d.GetFirstGroup().AddControl("BonusNote",g,"MWIN_TEXBUT_NONE","* Weekly Bonus Solitaire",15f,380f,283f,30f);
            
            if(BonusNoteLabel != null)
            {
                BonusNoteLabel.SetFont("Main");
                BonusNoteLabel.SetColour(1f,1f,1f,0.8f);
                BonusNoteLabel.SetScale(1f,1f);
                BonusNoteLabel.SetAlignment(HorizontalAlignment.Left);
            }
            else
            {
                e = false;
            }

            BonusInfoButton = d.GetFirstGroup().AddControl("BonusInfo",f,"MWIN_TEXBUT_DEFAULT","?",309f,380f,40f,30f);
            
            if(BonusInfoButton != null)
            {
                BonusInfoButton.SetFont("Main");
                BonusInfoButton.SetColour(1f,1f,1f,0.7f);
                BonusInfoButton.SetScale(0.9f,0.9f);
                BonusInfoButton.SetAlignment(HorizontalAlignment.Center);
            }
            else
            {
                e = false;
            }
            
            BonusMarker = d.GetFirstGroup().AddControl("BonusMarker",g,"Black","*",15f,350f,30f,25f);
            
            if(BonusMarker != null)
            {
                BonusMarker.SetFont("Main");
                BonusMarker.SetColour(1f,1f,1f,0.8f);
                BonusMarker.SetScale(1f,1f);
                BonusMarker.SetAlignment(HorizontalAlignment.Center);
            }
            else
            {
                e = false;
            }

            // New, Continue and End are stacked at 364, 404 and 443. All three run from 395 to
            // 610, so they are centred in TypeBackground: 395 + 107.5 and 381 + 121.5 both give
            // 502.5.
            NewGameButton = d.GetFirstGroup().AddControl("NewGame",f,"MWIN_TEXBUT_DEFAULT","New",395f,364f,215f,35f);
                    
            if(NewGameButton != null)
            {
                NewGameButton.SetFont("Main");
                NewGameButton.SetColour(1f,1f,1f,0.7f);
                NewGameButton.SetScale(0.9f,0.9f);
                NewGameButton.SetAlignment(HorizontalAlignment.Center);
                NewGameButton.SetTextKey("Main_NewGame");
            }
            else
            {
                e = false;
            }

            ContinueGameButton = d.GetFirstGroup().AddControl("ContinueGame",f,"MWIN_TEXBUT_DEFAULT","Continue",395f,404f,215f,35f);
                            
            if(ContinueGameButton != null)
            {
                ContinueGameButton.SetFont("Main");
                ContinueGameButton.SetColour(1f,1f,1f,0.7f);
                ContinueGameButton.SetScale(0.9f,0.9f);
                ContinueGameButton.SetAlignment(HorizontalAlignment.Center);
                ContinueGameButton.SetTextKey("Main_ContinueGame");
            }
            else
            {
                e = false;
            }

            // End is only 20 high, against 35 for New and Continue, and ends at 463.
            QuitGameButton = d.GetFirstGroup().AddControl("QuitGame",f,"MWIN_TEXBUT_DEFAULT","End",395f,443f,215f,20f);
                        
            if(QuitGameButton != null)
            {
                QuitGameButton.SetFont("Main");
                QuitGameButton.SetColour(1f,1f,1f,0.7f);
                QuitGameButton.SetScale(0.9f,0.9f);
                QuitGameButton.SetAlignment(HorizontalAlignment.Center);
                QuitGameButton.SetTextKey("Main_EndGame");
            }
            else
            {
                e = false;
            }
                        
            // A textless button showing Overlay0 at 15 to 90. The Options button below mirrors it
            // at 550 to 625, 15 from the right edge.
            MobileMenuButton = d.GetFirstGroup().AddControl("MobileMenu",f,"MWIN_TEXBUT_DEFAULT","",15f,10f,75f,35f);
                                    
            if(MobileMenuButton != null)
            {
                MobileMenuButton.SetOverlay(TextureButtonManager.Overlay.Overlay0);
                MobileMenuButton.SetFont("Main");
                MobileMenuButton.SetColour(1f,1f,1f,0.7f);
                MobileMenuButton.SetScale(0.9f,0.9f);
                MobileMenuButton.SetAlignment(HorizontalAlignment.Center);
            }
            else
            {
                e = false;
            }

            // Overlay1, empty text and no text key, unlike the "Main_Options" button of the
            // desktop and tablet layouts.
            OptionsButton = d.GetFirstGroup().AddControl("Options",f,"MWIN_TEXBUT_DEFAULT","",550f,10f,75f,35f);
                                                
            if(OptionsButton != null)
            {
                OptionsButton.SetOverlay(TextureButtonManager.Overlay.Overlay1);
                OptionsButton.SetFont("Main");
                OptionsButton.SetColour(1f,1f,1f,0.7f);
                OptionsButton.SetScale(0.9f,0.9f);
                OptionsButton.SetAlignment(HorizontalAlignment.Center);
            }
            else
            {
                e = false;
            }

            // Spans 20 to 350 across and 425 to 465 down, under the bonus strip.
            MoreSolitairesButton = d.GetFirstGroup().AddControl("Reg1",f,"MWIN_TEXBUT_DEFAULT","More Solitaires",20f,425f,330f,40f);
            
            if(MoreSolitairesButton != null)
            {
                MoreSolitairesButton.SetFont("Main");
                MoreSolitairesButton.SetColour(1f,1f,1f,0.7f);
                MoreSolitairesButton.SetScale(0.9f,0.9f);
                MoreSolitairesButton.SetAlignment(HorizontalAlignment.Center);
                MoreSolitairesButton.SetTextKey("Main_Reg1");
            }
            else
            {
                e = false;
            }

            if(!e)
            {
                Log2.Error("Could not add button(s) to window");

                return false;
            }

            return true;
        }

        public Window CreatePhoneLandscapeWindow(WindowGroup d)
        {
            // Same sequence as the other Create*Window methods, tagged PhoneLandscape and filled
            // by AddPhoneLandscapeButtons.
            MainWindow = null;

            Window.WindowOptions e = new Window.WindowOptions
                {Placement = Window.WindowPlacement.Default,
                X = 0f,
                Y = 0f,
                Width = 640f,
                Height = 480f,
                DragMode = Window.DragMode.None,
                HasTitleBar = false,
                HasHideButton = false,
                HasExtraButton = false,
                BackgroundTexture = "MWIN_TEXBUT_NONE",
                TitleKey = null,
                Title = null,
                BorderTexture = "MWIN_TEXBUT_NONE",
                Font = "MWIN_FONT_DEFAULT",
                HideButtonText = null,
                HideButtonToken = null,
                ExtraButtonText = null,
                ExtraButtonToken = null,
                HideTexture = null,
                ExtraTexture = null};

            d.SetLayout(AppGame.Layout.PhoneLandscape);

            MainWindow = d.AddWindow("MainWin",e);

            if(MainWindow == null)
            {
                Log2.Error("Could not add window");

                return null;
            }

            MainWindow.SetColour(1f,1f,1f,1f);
            MainWindow.SetScale(1f,1f);
            MainWindow.SetAlignment(HorizontalAlignment.Left);
            MainWindow.SetScrollRange(0f,0f);

            if(!AddPhoneLandscapeButtons(MainWindow))
            {
                Log2.Error("Could not add buttons to window");
            }

            MainWindow.SetPopupMenu(this);

            return MainWindow;
        }

        public Boolean AddPhoneLandscapeButtons(Window d)
        {
            // Clears the same 20 fields as the phone portrait method. The controls differ only in
            // placement, in a few style values, in auto-fit on New, Continue and End, and in the
            // pressed state of End.
            ButtonsBackground = null;
            TextPicture = null;
            GameBackground = null;
            GameTitleLabel = null;
            DebugButton = null;
            FavsAddRemoveButton = null;
            TabButton = null;
            GamesButton = null;
            GamesFavsButton = null;
            BonusBackground = null;
            BonusNoteLabel = null;
            BonusInfoButton = null;
            BonusMarker = null;
            TypeBackground = null;
            NewGameButton = null;
            ContinueGameButton = null;
            QuitGameButton = null;
            MobileMenuButton = null;
            OptionsButton = null;
            MoreSolitairesButton = null;

            if(d == null)
            {
                Log2.Error("No window");

                return false;
            }
            
            Boolean e = true;
            
            Control.ControlKind f = Control.ControlKind.Button;
            Control.ControlKind g = Control.ControlKind.Text2;
            Control.ControlKind h = Control.ControlKind.List;
            Control.ControlKind i = Control.ControlKind.Input2;

            // A taller header strip than in portrait: 5 to 635 across and 5 to 80 down.
            // GameBackground starts at 85.
            ButtonsBackground = d.GetFirstGroup().AddControl("ButtonsBg",g,"Back3","",5f,5f,630f,75f);
            
            if(ButtonsBackground != null)
            {
                ButtonsBackground.SetFont("Main");
                ButtonsBackground.SetColour(1f,1f,1f,0.8f);
                ButtonsBackground.SetScale(1f,1f);
                ButtonsBackground.SetAlignment(HorizontalAlignment.Center);
            }
            else
            {
                e = false;
            }

            // Centred across the window: 160 to 480 has its midpoint at 320. It is 67.07 high,
            // inside the header.
            TextPicture = d.GetFirstGroup().AddControl("SolTextPic",f,"Back1","",160f,10f,320f,67.07f);

            if(TextPicture != null)
            {
                TextPicture.SetFont("Main");
                TextPicture.SetColour(1f,1f,1f,0.8f);
                TextPicture.SetScale(1f,1f);
                TextPicture.SetAlignment(HorizontalAlignment.Center);
            }
            else
            {
                e = false;
            }
            
            GameBackground = d.GetFirstGroup().AddControl("GameBg",g,"Back3","",5f,85f,630f,390f);
            
            if(GameBackground != null)
            {
                GameBackground.SetFont("Main");
                GameBackground.SetColour(1f,1f,1f,0.8f);
                GameBackground.SetScale(1f,1f);
                GameBackground.SetAlignment(HorizontalAlignment.Center);
            }
            else
            {
                e = false;
            }

            // The title spans 331 to 624 across and 95 to 143 down. TypeBackground starts at 145.
            GameTitleLabel = d.GetFirstGroup().AddControl("GameTitle",g,"Back1","KLONDIKE",331f,95f,293f,48f);
            
            if(GameTitleLabel != null)
            {
                GameTitleLabel.SetFont("Main");
                GameTitleLabel.SetColour(1f,1f,1f,0.8f);
                GameTitleLabel.SetScale(1f,1f);
                GameTitleLabel.SetAlignment(HorizontalAlignment.Center);
            }
            else
            {
                e = false;
            }
            
            // A 41 by 40 button at 110,20 inside the header, scaled 0.75 by 0.9.
            DebugButton = d.GetFirstGroup().AddControl("Debug",f,"MWIN_TEXBUT_DEFAULT","D",110f,20f,41f,40f);

            if(DebugButton != null)
            {
                DebugButton.SetFont("Main");
                DebugButton.SetColour(1f,1f,1f,0.7f);
                DebugButton.SetScale(0.75f,0.9f);
                DebugButton.SetAlignment(HorizontalAlignment.Center);
                DebugButton.SetTextColour(1f,1f,1f,0.301875f);
            }
            else
            {
                e = false;
            }

            // The "+" spans 270 to 310, right of the tab input, which ends at 15 + 245 = 260.
            FavsAddRemoveButton = d.GetFirstGroup().AddControl("FavsAddDel",f,"MWIN_TEXBUT_DEFAULT","+",270f,98f,40f,45.4f);
            
            if(FavsAddRemoveButton != null)
            {
                FavsAddRemoveButton.SetFont("Main");
                FavsAddRemoveButton.SetColour(1f,1f,1f,0.7f);
                FavsAddRemoveButton.SetScale(0.9f,0.9f);
                FavsAddRemoveButton.SetAlignment(HorizontalAlignment.Center);
            }
            else
            {
                e = false;
            }

            TabButton = d.GetFirstGroup().AddControl("Tab",i,"MWIN_TEXBUT_DEFAULT","Tab",15f,95f,245f,50.4f);

            if(TabButton != null)
            {
                TabButton.SetFont("Main");
                TabButton.SetColour(1f,1f,1f,0.8f);
                TabButton.SetScale(1f,1f);
                TabButton.SetAlignment(HorizontalAlignment.Center);
            }
            else
            {
                e = false;
            }

            // The games list spans 15 to 310 across and 150 to 465 down.
            GamesButton = d.GetFirstGroup().AddControl("Games",h,"MWIN_TEXBUT_DEFAULT","",15f,150f,295f,315f);
            
            if(GamesButton != null)
            {
                GamesButton.SetFont("Main");
                GamesButton.SetColour(1f,1f,1f,0.8f);
                GamesButton.SetScale(1f,1f);
                GamesButton.SetAlignment(HorizontalAlignment.Left);
            }
            else
            {
                e = false;
            }

            GamesFavsButton = d.GetFirstGroup().AddControl("GamesFavs",h,"MWIN_TEXBUT_DEFAULT","",135f,165f,135f,160f);
            
            if(GamesFavsButton != null)
            {
                GamesFavsButton.SetFont("Main");
                GamesFavsButton.SetColour(1f,1f,1f,0.8f);
                GamesFavsButton.SetScale(1f,1f);
                GamesFavsButton.SetAlignment(HorizontalAlignment.Left);
            }
            else
            {
                e = false;
            }

            // The bonus strip spans 11 to 306 across and 370 to 425 down. The marker at 327 to 352
            // sits above its left end with a small gap.
            BonusBackground = d.GetFirstGroup().AddControl("BonusBg",g,"Black","",11f,370f,295f,55f);
            
            if(BonusBackground != null)
            {
                BonusBackground.SetFont("Main");
                BonusBackground.SetColour(1f,1f,1f,0.8f);
                BonusBackground.SetScale(1f,1f);
                BonusBackground.SetAlignment(HorizontalAlignment.Center);
            }
            else
            {
                e = false;
            }

            BonusNoteLabel = d.GetFirstGroup().AddControl("BonusNote",g,"MWIN_TEXBUT_NONE","* Weekly Bonus Solitaire",16f,380f,215f,30f);
            
            if(BonusNoteLabel != null)
            {
                BonusNoteLabel.SetFont("Main");
                BonusNoteLabel.SetColour(1f,1f,1f,0.7f);
                BonusNoteLabel.SetScale(0.9f,0.9f);
                BonusNoteLabel.SetAlignment(HorizontalAlignment.Left);
            }
            else
            {
                e = false;
            }

            BonusInfoButton = d.GetFirstGroup().AddControl("BonusInfo",f,"MWIN_TEXBUT_DEFAULT","?",256f,380f,40f,35f);
            
            if(BonusInfoButton != null)
            {
                BonusInfoButton.SetFont("Main");
                BonusInfoButton.SetColour(1f,1f,1f,0.7f);
                BonusInfoButton.SetScale(0.9f,0.9f);
                BonusInfoButton.SetAlignment(HorizontalAlignment.Center);
            }
            else
            {
                e = false;
            }
            
            BonusMarker = d.GetFirstGroup().AddControl("BonusMarker",g,"Black","*",10f,327f,20f,25f);
            
            if(BonusMarker != null)
            {
                BonusMarker.SetFont("Main");
                BonusMarker.SetColour(1f,1f,1f,0.8f);
                BonusMarker.SetScale(1f,1f);
                BonusMarker.SetAlignment(HorizontalAlignment.Center);
            }
            else
            {
                e = false;
            }
            
            // The Back1NoHead panel spans 331 to 624 across and 145 to 469 down, under the title.
            TypeBackground = d.GetFirstGroup().AddControl("TypeBg",g,"Back1NoHead","",331f,145f,293f,324f);
            
            if(TypeBackground != null)
            {
                TypeBackground.SetFont("Main");
                TypeBackground.SetColour(1f,1f,1f,0.8f);
                TypeBackground.SetScale(1f,1f);
                TypeBackground.SetAlignment(HorizontalAlignment.Center);
            }
            else
            {
                e = false;
            }

            // New, Continue and End sit side by side at 339 to 429, 439.5 to 546.5 and 557 to 617,
            // with gaps of 10.5. All three turn on auto-fit.
            NewGameButton = d.GetFirstGroup().AddControl("NewGame",f,"MWIN_TEXBUT_DEFAULT","New",339f,405f,90f,50f);
                    
            if(NewGameButton != null)
            {
                NewGameButton.SetAutoFit(true);
                NewGameButton.SetFont("Main");
                NewGameButton.SetColour(1f,1f,1f,0.8f);
                NewGameButton.SetScale(1f,1f);
                NewGameButton.SetAlignment(HorizontalAlignment.Center);
                NewGameButton.SetTextKey("Main_NewGame");
            }
            else
            {
                e = false;
            }

            ContinueGameButton = d.GetFirstGroup().AddControl("ContinueGame",f,"MWIN_TEXBUT_DEFAULT","Continue",439.5f,405f,107f,50f);
                            
            if(ContinueGameButton != null)
            {
                ContinueGameButton.SetAutoFit(true);
                ContinueGameButton.SetFont("Main");
                ContinueGameButton.SetColour(1f,1f,1f,0.8f);
                ContinueGameButton.SetScale(1f,1f);
                ContinueGameButton.SetAlignment(HorizontalAlignment.Center);
                ContinueGameButton.SetTextKey("Main_ContinueGame");
            }
            else
            {
                e = false;
            }

            QuitGameButton = d.GetFirstGroup().AddControl("QuitGame",f,"MWIN_TEXBUT_DEFAULT","End",557f,405f,60f,50f);
                        
            if(QuitGameButton != null)
            {
                // End is set as pressed; no other control in the file makes this call.
                QuitGameButton.SetPressed(true);
                QuitGameButton.SetAutoFit(true);
                QuitGameButton.SetFont("Main");
                QuitGameButton.SetColour(1f,1f,1f,0.8f);
                QuitGameButton.SetScale(1f,1f);
                QuitGameButton.SetAlignment(HorizontalAlignment.Center);
                QuitGameButton.SetTextKey("Main_EndGame");
            }
            else
            {
                e = false;
            }
                        
            // The menu overlay button spans 20 to 70 and Options spans 570 to 620, each 20 from an
            // edge. Both run 17.24 to 67.24 down, inside the 5 to 80 header.
            MobileMenuButton = d.GetFirstGroup().AddControl("MobileMenu",f,"MWIN_TEXBUT_DEFAULT","",20f,17.24f,50f,50f);
                                    
            if(MobileMenuButton != null)
            {
                MobileMenuButton.SetOverlay(TextureButtonManager.Overlay.Overlay0);
                MobileMenuButton.SetFont("Main");
                MobileMenuButton.SetColour(1f,1f,1f,0.7f);
                MobileMenuButton.SetScale(0.9f,0.9f);
                MobileMenuButton.SetAlignment(HorizontalAlignment.Center);
            }
            else
            {
                e = false;
            }

            OptionsButton = d.GetFirstGroup().AddControl("Options",f,"MWIN_TEXBUT_DEFAULT","",570f,17.24f,50f,50f);
                                                
            if(OptionsButton != null)
            {
                OptionsButton.SetOverlay(TextureButtonManager.Overlay.Overlay1);
                OptionsButton.SetFont("Main");
                OptionsButton.SetColour(1f,1f,1f,0.7f);
                OptionsButton.SetScale(0.9f,0.9f);
                OptionsButton.SetAlignment(HorizontalAlignment.Center);
            }
            else
            {
                e = false;
            }

            // Spans 20 to 305 across and 420 to 465 down, under the bonus strip.
            MoreSolitairesButton = d.GetFirstGroup().AddControl("Reg1",f,"MWIN_TEXBUT_DEFAULT","More Solitaires",20f,420f,285f,45f);
            
            if(MoreSolitairesButton != null)
            {
                MoreSolitairesButton.SetFont("Main");
                MoreSolitairesButton.SetColour(1f,1f,1f,0.8f);
                MoreSolitairesButton.SetScale(1f,1f);
                MoreSolitairesButton.SetAlignment(HorizontalAlignment.Center);
                MoreSolitairesButton.SetTextKey("Main_Reg1");
            }
            else
            {
                e = false;
            }

            if(!e)
            {
                Log2.Error("Could not add button(s) to window");

                return false;
            }

            return true;
        }

        public Window CreateTabletPortraitWindow(WindowGroup d)
        {
            // Same sequence as the other Create*Window methods, tagged TabletPortrait and filled
            // by AddTabletPortraitButtons.
            MainWindow = null;

            Window.WindowOptions e = new Window.WindowOptions
                {Placement = Window.WindowPlacement.Default,
                X = 0f,
                Y = 0f,
                Width = 640f,
                Height = 480f,
                DragMode = Window.DragMode.None,
                HasTitleBar = false,
                HasHideButton = false,
                HasExtraButton = false,
                BackgroundTexture = "MWIN_TEXBUT_NONE",
                TitleKey = null,
                Title = null,
                BorderTexture = "MWIN_TEXBUT_NONE",
                Font = "MWIN_FONT_DEFAULT",
                HideButtonText = null,
                HideButtonToken = null,
                ExtraButtonText = null,
                ExtraButtonToken = null,
                HideTexture = null,
                ExtraTexture = null};

            d.SetLayout(AppGame.Layout.TabletPortrait);

            MainWindow = d.AddWindow("MainWin",e);

            if(MainWindow == null)
            {
                Log2.Error("Could not add window");

                return null;
            }

            MainWindow.SetColour(1f,1f,1f,1f);
            MainWindow.SetScale(1f,1f);
            MainWindow.SetAlignment(HorizontalAlignment.Left);
            MainWindow.SetScrollRange(0f,0f);

            if(!AddTabletPortraitButtons(MainWindow))
            {
                Log2.Error("Could not add buttons to window");
            }

            MainWindow.SetPopupMenu(this);

            return MainWindow;
        }

        public Boolean AddTabletPortraitButtons(Window d)
        {
            // The tablet portrait layout has no header strip and no GameBackground. It has a top
            // row of Other Games, the title picture, Challenge and Change Player; the games list
            // in a GamesBackground frame on the left; a type panel with New, Continue and End on
            // the right; and secondary buttons in two rows at the bottom right.
            TextPicture = null;
            GameTitleLabel = null;
            DebugButton = null;
            FavsAddRemoveButton = null;
            TabButton = null;
            GamesBackground = null;
            GamesButton = null;
            GamesFavsButton = null;
            BonusBackground = null;
            BonusNoteLabel = null;
            BonusInfoButton = null;
            BonusMarker = null;
            TypeBackground = null;
            NewGameButton = null;
            ContinueGameButton = null;
            QuitGameButton = null;
            MoreSolitairesButton = null;
            ShareButton = null;
            OptionsButton = null;
            ChallengeButton = null;
            OtherGamesButton = null;
            VideosButton = null;
            AwardsButton = null;
            TipsButton = null;
            DlcButton = null;
            PlayerChangeButton = null;
            AboutButton = null;

            if(d == null)
            {
                Log2.Error("No window");

                return false;
            }
            
            Boolean e = true;
            
            Control.ControlKind f = Control.ControlKind.Button;
            Control.ControlKind g = Control.ControlKind.Text2;
            Control.ControlKind h = Control.ControlKind.List;
            Control.ControlKind i = Control.ControlKind.Input2;

            // Centred across the window: 144.98 to 495.03 has its midpoint at about 320.
            TextPicture = d.GetFirstGroup().AddControl("SolTextPic",f,"Back1","",144.98f,6.24f,350.05f,43.13f);

            if(TextPicture != null)
            {
                TextPicture.SetFont("Main");
                TextPicture.SetColour(1f,1f,1f,0.8f);
                TextPicture.SetScale(1f,1f);
                TextPicture.SetAlignment(HorizontalAlignment.Center);
            }
            else
            {
                e = false;
            }

            // The title spans 330 to 635 across, matching the width of TypeBackground below, and
            // 57 to 92 down.
            GameTitleLabel = d.GetFirstGroup().AddControl("GameTitle",g,"Back1","KLONDIKE",330f,57f,305f,35f);
            
            if(GameTitleLabel != null)
            {
                GameTitleLabel.SetFont("Main");
                GameTitleLabel.SetColour(1f,1f,1f,0.8f);
                GameTitleLabel.SetScale(1f,1f);
                GameTitleLabel.SetAlignment(HorizontalAlignment.Center);
            }
            else
            {
                e = false;
            }
            
            // A 43 by 25 "D" at 140, just left of the title picture's start at 144.98. It is
            // scaled 0.75 by 0.9.
            DebugButton = d.GetFirstGroup().AddControl("Debug",f,"MWIN_TEXBUT_DEFAULT","D",140f,15.24f,43f,25f);

            if(DebugButton != null)
            {
                DebugButton.SetFont("Main");
                DebugButton.SetColour(1f,1f,1f,0.7f);
                DebugButton.SetScale(0.75f,0.9f);
                DebugButton.SetAlignment(HorizontalAlignment.Center);
            }
            else
            {
                e = false;
            }

            // The "+" spans 272.09 to 317.09, ending at the same right edge as GamesBackground.
            FavsAddRemoveButton = d.GetFirstGroup().AddControl("FavsAddDel",f,"MWIN_TEXBUT_DEFAULT","+",272.09f,58.6f,45f,27.27f);
            
            if(FavsAddRemoveButton != null)
            {
                FavsAddRemoveButton.SetFont("Main");
                FavsAddRemoveButton.SetColour(1f,1f,1f,0.7f);
                FavsAddRemoveButton.SetScale(0.9f,0.9f);
                FavsAddRemoveButton.SetAlignment(HorizontalAlignment.Center);
            }
            else
            {
                e = false;
            }

            TabButton = d.GetFirstGroup().AddControl("Tab",i,"MWIN_TEXBUT_DEFAULT","Tab",4f,56.6f,255f,30.27f);

            if(TabButton != null)
            {
                TabButton.SetFont("Main");
                TabButton.SetColour(1f,1f,1f,0.8f);
                TabButton.SetScale(1f,1f);
                TabButton.SetAlignment(HorizontalAlignment.Center);
            }
            else
            {
                e = false;
            }

            // The Back1 frame spans 4 to 317.09 across and 95.15 to 477.82 down. The games list
            // sits inside it with an 8 margin on the left and right: 4 + 8 = 12 and 317.09 - 8 =
            // 309.09.
            GamesBackground = d.GetFirstGroup().AddControl("GamesBg",f,"Back1","",4f,95.15f,313.09f,382.67f);
            
            if(GamesBackground != null)
            {
                GamesBackground.SetFont("Main");
                GamesBackground.SetColour(1f,1f,1f,0.8f);
                GamesBackground.SetScale(1f,1f);
                GamesBackground.SetAlignment(HorizontalAlignment.Center);
            }
            else
            {
                e = false;
            }

            GamesButton = d.GetFirstGroup().AddControl("Games",h,"MWIN_TEXBUT_DEFAULT","",12f,98.73f,297.09f,374.14f);
            
            if(GamesButton != null)
            {
                GamesButton.SetFont("Main");
                GamesButton.SetColour(1f,1f,1f,0.8f);
                GamesButton.SetScale(1f,1f);
                GamesButton.SetAlignment(HorizontalAlignment.Left);
            }
            else
            {
                e = false;
            }

            // The favourites list spans 246.19 to 391.19 across, so it extends past the frame's
            // right edge into the type panel area.
            GamesFavsButton = d.GetFirstGroup().AddControl("GamesFavs",h,"MWIN_TEXBUT_DEFAULT","",246.19f,240.48f,145f,140f);
            
            if(GamesFavsButton != null)
            {
                GamesFavsButton.SetFont("Main");
                GamesFavsButton.SetColour(1f,1f,1f,0.8f);
                GamesFavsButton.SetScale(1f,1f);
                GamesFavsButton.SetAlignment(HorizontalAlignment.Left);
            }
            else
            {
                e = false;
            }

            // The bonus strip spans 15 to 306.09 across, the same width as MoreSolitairesButton
            // below. It runs 405 to 440 down, and the marker at 385 to 405 sits directly above it.
            BonusBackground = d.GetFirstGroup().AddControl("BonusBg",g,"Black","",15f,405f,291.09f,35f);
            
            if(BonusBackground != null)
            {
                BonusBackground.SetFont("Main");
                BonusBackground.SetColour(1f,1f,1f,0.8f);
                BonusBackground.SetScale(1f,1f);
                BonusBackground.SetAlignment(HorizontalAlignment.Center);
            }
            else
            {
                e = false;
            }

            BonusNoteLabel = d.GetFirstGroup().AddControl("BonusNote",g,"MWIN_TEXBUT_NONE","* Weekly Bonus Solitaire",21f,410f,230f,25f);
            
            if(BonusNoteLabel != null)
            {
                BonusNoteLabel.SetFont("Main");
                BonusNoteLabel.SetColour(1f,1f,1f,0.7f);
                BonusNoteLabel.SetScale(0.9f,0.9f);
                BonusNoteLabel.SetAlignment(HorizontalAlignment.Left);
            }
            else
            {
                e = false;
            }

            BonusInfoButton = d.GetFirstGroup().AddControl("BonusInfo",f,"MWIN_TEXBUT_DEFAULT","?",256f,410f,40f,25f);
            
            if(BonusInfoButton != null)
            {
                BonusInfoButton.SetFont("Main");
                BonusInfoButton.SetColour(1f,1f,1f,0.7f);
                BonusInfoButton.SetScale(0.9f,0.9f);
                BonusInfoButton.SetAlignment(HorizontalAlignment.Center);
            }
            else
            {
                e = false;
            }
            
            BonusMarker = d.GetFirstGroup().AddControl("BonusMarker",g,"Black","*",11f,385f,25f,20f);
            
            if(BonusMarker != null)
            {
                BonusMarker.SetFont("Main");
                BonusMarker.SetColour(1f,1f,1f,0.8f);
                BonusMarker.SetScale(1f,1f);
                BonusMarker.SetAlignment(HorizontalAlignment.Center);
            }
            else
            {
                e = false;
            }
            
            // The type panel spans 330 to 635 across and 95 to 395 down.
            TypeBackground = d.GetFirstGroup().AddControl("TypeBg",g,"Back1","",330f,95f,305f,300f);
            
            if(TypeBackground != null)
            {
                TypeBackground.SetFont("Main");
                TypeBackground.SetColour(1f,1f,1f,0.8f);
                TypeBackground.SetScale(1f,1f);
                TypeBackground.SetAlignment(HorizontalAlignment.Center);
            }
            else
            {
                e = false;
            }

            // New and Continue run 385 to 580, and End runs 410 to 555. All three are centred on
            // 482.5, the middle of TypeBackground at 330 + 152.5.
            NewGameButton = d.GetFirstGroup().AddControl("NewGame",f,"MWIN_TEXBUT_DEFAULT","New",385f,295f,195f,25f);
                    
            if(NewGameButton != null)
            {
                NewGameButton.SetFont("Main");
                NewGameButton.SetColour(1f,1f,1f,0.8f);
                NewGameButton.SetScale(1f,1f);
                NewGameButton.SetAlignment(HorizontalAlignment.Center);
                NewGameButton.SetTextKey("Main_NewGame");
            }
            else
            {
                e = false;
            }

            ContinueGameButton = d.GetFirstGroup().AddControl("ContinueGame",f,"MWIN_TEXBUT_DEFAULT","Continue",385f,330f,195f,25f);
                            
            if(ContinueGameButton != null)
            {
                ContinueGameButton.SetFont("Main");
                ContinueGameButton.SetColour(1f,1f,1f,0.8f);
                ContinueGameButton.SetScale(1f,1f);
                ContinueGameButton.SetAlignment(HorizontalAlignment.Center);
                ContinueGameButton.SetTextKey("Main_ContinueGame");
            }
            else
            {
                e = false;
            }

            QuitGameButton = d.GetFirstGroup().AddControl("QuitGame",f,"MWIN_TEXBUT_DEFAULT","End",410f,365f,145f,20f);
                        
            if(QuitGameButton != null)
            {
                QuitGameButton.SetFont("Main");
                QuitGameButton.SetColour(1f,1f,1f,0.8f);
                QuitGameButton.SetScale(1f,1f);
                QuitGameButton.SetAlignment(HorizontalAlignment.Center);
                QuitGameButton.SetTextKey("Main_EndGame");
            }
            else
            {
                e = false;
            }

            // Spans 15 to 306.09 across and 446 to 471 down, at the foot of the games column.
            MoreSolitairesButton = d.GetFirstGroup().AddControl("Reg1",f,"MWIN_TEXBUT_DEFAULT","More Solitaires",15f,446f,291.09f,25f);
            
            if(MoreSolitairesButton != null)
            {
                MoreSolitairesButton.SetFont("Main");
                MoreSolitairesButton.SetColour(1f,1f,1f,0.8f);
                MoreSolitairesButton.SetScale(1f,1f);
                MoreSolitairesButton.SetAlignment(HorizontalAlignment.Center);
                MoreSolitairesButton.SetTextKey("Main_Reg1");
            }
            else
            {
                e = false;
            }
            
            // The lowest row is Share, Tips, DLC and About, from 330 to 635. Their widths add up
            // to 280, which leaves 25 split into three gaps of 8.33. For example, Tips starts at
            // 330 + 70 + 8.33 = 408.33.
            ShareButton = d.GetFirstGroup().AddControl("Share",f,"MWIN_TEXBUT_DEFAULT","Share",330f,445f,70f,25f);

            if(ShareButton != null)
            {
                ShareButton.SetFont("Main");
                ShareButton.SetColour(1f,1f,1f,0.7f);
                ShareButton.SetScale(0.9f,0.9f);
                ShareButton.SetAlignment(HorizontalAlignment.Center);
                ShareButton.SetTextKey("Main_Share");
            }
            else
            {
                e = false;
            }

            // Options spans 535 to 635 in the row at 410, with Videos at 330 to 420 and Awards at
            // 432.5 to 522.5. The gaps there are 12.5.
            OptionsButton = d.GetFirstGroup().AddControl("Options",f,"MWIN_TEXBUT_DEFAULT","Options",535f,410f,100f,25f);
                                                
            if(OptionsButton != null)
            {
                OptionsButton.SetFont("Main");
                OptionsButton.SetColour(1f,1f,1f,0.7f);
                OptionsButton.SetScale(0.9f,0.9f);
                OptionsButton.SetAlignment(HorizontalAlignment.Center);
                OptionsButton.SetTextKey("Main_Options");
            }
            else
            {
                e = false;
            }

            // The top row: Other Games at 6 to 133.45, Challenge at 392 to 502 and Change Player
            // at 507 to 634.45. The two outer buttons share the width 127.45 and sit about 6 from
            // each edge.
            ChallengeButton = d.GetFirstGroup().AddControl("Challenge",f,"MWIN_TEXBUT_DEFAULT","Challenge",392f,15.24f,110f,25f);
            
            if(ChallengeButton != null)
            {
                ChallengeButton.SetFont("Main");
                ChallengeButton.SetColour(1f,1f,1f,0.7f);
                ChallengeButton.SetScale(0.9f,0.9f);
                ChallengeButton.SetAlignment(HorizontalAlignment.Center);
            }
            else
            {
                e = false;
            }

            OtherGamesButton = d.GetFirstGroup().AddControl("OtherGames",f,"MWIN_TEXBUT_DEFAULT","Other Games",6f,15.24f,127.45f,25f);

            if(OtherGamesButton != null)
            {
                OtherGamesButton.SetFont("Main");
                OtherGamesButton.SetColour(1f,1f,1f,0.8f);
                OtherGamesButton.SetScale(1f,1f);
                OtherGamesButton.SetAlignment(HorizontalAlignment.Center);
                OtherGamesButton.SetTextKey("Main_OtherGames");
            }
            else
            {
                e = false;
            }
            
            VideosButton = d.GetFirstGroup().AddControl("Videos",f,"MWIN_TEXBUT_DEFAULT","Videos",330f,410f,90f,25f);

            if(VideosButton != null)
            {
                VideosButton.SetFont("Main");
                VideosButton.SetColour(1f,1f,1f,0.7f);
                VideosButton.SetScale(0.9f,0.9f);
                VideosButton.SetAlignment(HorizontalAlignment.Center);
                VideosButton.SetTextKey("Main_Videos");
            }
            else
            {
                e = false;
            }

            AwardsButton = d.GetFirstGroup().AddControl("Awards",f,"MWIN_TEXBUT_DEFAULT","Awards",432.5f,410f,90f,25f);

            if(AwardsButton != null)
            {
                AwardsButton.SetFont("Main");
                AwardsButton.SetColour(1f,1f,1f,0.7f);
                AwardsButton.SetScale(0.9f,0.9f);
                AwardsButton.SetAlignment(HorizontalAlignment.Center);
                AwardsButton.SetTextKey("Awards_Title");
            }
            else
            {
                e = false;
            }

            TipsButton = d.GetFirstGroup().AddControl("Tips",f,"MWIN_TEXBUT_DEFAULT","Tips",408.33f,445f,60f,25f);

            if(TipsButton != null)
            {
                TipsButton.SetFont("Main");
                TipsButton.SetColour(1f,1f,1f,0.7f);
                TipsButton.SetScale(0.9f,0.9f);
                TipsButton.SetAlignment(HorizontalAlignment.Center);
                TipsButton.SetTextKey("Main_Tips");
            }
            else
            {
                e = false;
            }

            DlcButton = d.GetFirstGroup().AddControl("Dlc",f,"MWIN_TEXBUT_DEFAULT","DLC",476.67f,445f,60f,25f);

            if(DlcButton != null)
            {
                DlcButton.SetFont("Main");
                DlcButton.SetColour(1f,1f,1f,0.7f);
                DlcButton.SetScale(0.9f,0.9f);
                DlcButton.SetAlignment(HorizontalAlignment.Center);
                DlcButton.SetTextKey("Main_DLC");
            }
            else
            {
                e = false;
            }

            // The literal is "Change Player" here, while desktop shows "Player: Unset". Neither
            // layout sets a text key on it.
            PlayerChangeButton = d.GetFirstGroup().AddControl("PlayerChange",f,"MWIN_TEXBUT_DEFAULT","Change Player",507f,15.24f,127.45f,25f);

            if(PlayerChangeButton != null)
            {
                PlayerChangeButton.SetFont("Main");
                PlayerChangeButton.SetColour(1f,1f,1f,0.8f);
                PlayerChangeButton.SetScale(1f,1f);
                PlayerChangeButton.SetAlignment(HorizontalAlignment.Center);
            }
            else
            {
                e = false;
            }
            
            AboutButton = d.GetFirstGroup().AddControl("About",f,"MWIN_TEXBUT_DEFAULT","About",545f,445f,90f,25f);

            if(AboutButton != null)
            {
                AboutButton.SetFont("Main");
                AboutButton.SetColour(1f,1f,1f,0.7f);
                AboutButton.SetScale(0.9f,0.9f);
                AboutButton.SetAlignment(HorizontalAlignment.Center);
                AboutButton.SetTextKey("About_Title");
            }
            else
            {
                e = false;
            }

            if(!e)
            {
                Log2.Error("Could not add button(s) to window");

                return false;
            }

            return true;
        }

        public Window CreateTabletLandscapeWindow(WindowGroup d)
        {
            // Same sequence as the other Create*Window methods, tagged TabletLandscape and filled
            // by AddTabletLandscapeButtons.
            MainWindow = null;

            Window.WindowOptions e = new Window.WindowOptions
            {
                Placement = Window.WindowPlacement.Default,
                X = 0f,
                Y = 0f,
                Width = 640f,
                Height = 480f,
                DragMode = Window.DragMode.None,
                HasTitleBar = false,
                HasHideButton = false,
                HasExtraButton = false,
                BackgroundTexture = "MWIN_TEXBUT_NONE",
                TitleKey = null,
                Title = null,
                BorderTexture = "MWIN_TEXBUT_NONE",
                Font = "MWIN_FONT_DEFAULT",
                HideButtonText = null,
                HideButtonToken = null,
                ExtraButtonText = null,
                ExtraButtonToken = null,
                HideTexture = null,
                ExtraTexture = null
            };

            d.SetLayout(AppGame.Layout.TabletLandscape);

            MainWindow = d.AddWindow("MainWin", e);

            if (MainWindow == null)
            {
                Log2.Error("Could not add window");

                return null;
            }

            MainWindow.SetColour(1f, 1f, 1f, 1f);
            MainWindow.SetScale(1f, 1f);
            MainWindow.SetAlignment(HorizontalAlignment.Left);
            MainWindow.SetScrollRange(0f, 0f);

            if (!AddTabletLandscapeButtons(MainWindow))
            {
                Log2.Error("Could not add buttons to window");
            }

            MainWindow.SetPopupMenu(this);

            return MainWindow;
        }

        public Boolean AddTabletLandscapeButtons(Window d)
        {
            // Clears the same 27 fields as the tablet portrait method and refills them with
            // landscape positions. Auto-fit is on for Debug, Challenge, Other Games and Change
            // Player.
            TextPicture = null;
            GameTitleLabel = null;
            DebugButton = null;
            FavsAddRemoveButton = null;
            TabButton = null;
            GamesBackground = null;
            GamesButton = null;
            GamesFavsButton = null;
            BonusBackground = null;
            BonusNoteLabel = null;
            BonusInfoButton = null;
            BonusMarker = null;
            TypeBackground = null;
            NewGameButton = null;
            ContinueGameButton = null;
            QuitGameButton = null;
            ShareButton = null;
            DlcButton = null;
            OptionsButton = null;
            ChallengeButton = null;
            OtherGamesButton = null;
            VideosButton = null;
            AwardsButton = null;
            TipsButton = null;
            PlayerChangeButton = null;
            MoreSolitairesButton = null;
            AboutButton = null;

            if (d == null)
            {
                Log2.Error("No window");

                return false;
            }

            Boolean e = true;

            Control.ControlKind f = Control.ControlKind.Button;
            Control.ControlKind g = Control.ControlKind.Text2;
            Control.ControlKind h = Control.ControlKind.List;
            Control.ControlKind i = Control.ControlKind.Input2;

            // Centred across the window: 187.5 to 452.5 has its midpoint at 320.
            TextPicture = d.GetFirstGroup().AddControl("SolTextPic",f, "Back1","", 187.5f, 6f, 265f, 53f);

            if (TextPicture != null)
            {
                TextPicture.SetFont("Main");
                TextPicture.SetColour(1f, 1f, 1f, 0.8f);
                TextPicture.SetScale(1f, 1f);
                TextPicture.SetAlignment(HorizontalAlignment.Center);
            }
            else
            {
                e = false;
            }

            // The title spans 313.55 to 620 across, and TypeBackground below uses the same left
            // edge and width.
            GameTitleLabel = d.GetFirstGroup().AddControl("GameTitle",g, "Back1","KLONDIKE", 313.55f, 69.6f, 306.45f, 50f);

            if (GameTitleLabel != null)
            {
                GameTitleLabel.SetFont("Main");
                GameTitleLabel.SetColour(1f, 1f, 1f, 0.8f);
                GameTitleLabel.SetScale(1f, 1f);
                GameTitleLabel.SetAlignment(HorizontalAlignment.Center);
            }
            else
            {
                e = false;
            }

            // The "D" spans 185 to 226 in the top row and turns on auto-fit before styling.
            DebugButton = d.GetFirstGroup().AddControl("Debug",f, "MWIN_TEXBUT_DEFAULT","D", 185f, 15f, 41f, 35f);

            if (DebugButton != null)
            {
                DebugButton.SetAutoFit(true);
                DebugButton.SetFont("Main");
                DebugButton.SetColour(1f, 1f, 1f, 0.7f);
                DebugButton.SetScale(0.75f, 0.9f);                
                DebugButton.SetAlignment(HorizontalAlignment.Center);
            }
            else
            {
                e = false;
            }

            FavsAddRemoveButton = d.GetFirstGroup().AddControl("FavsAddDel",f, "MWIN_TEXBUT_DEFAULT","+", 239f, 71.6f, 40f, 37.14f);

            if (FavsAddRemoveButton != null)
            {
                FavsAddRemoveButton.SetFont("Main");
                FavsAddRemoveButton.SetColour(1f, 1f, 1f, 0.7f);
                FavsAddRemoveButton.SetScale(0.9f, 0.9f);
                FavsAddRemoveButton.SetAlignment(HorizontalAlignment.Center);
            }
            else
            {
                e = false;
            }

            // The tab input spans 21 to 231, and the "+" above spans 239 to 279, ending at the
            // frame's right edge.
            TabButton = d.GetFirstGroup().AddControl("Tab", i ,"MWIN_TEXBUT_DEFAULT","Tab", 21f, 69.6f, 210f, 40.14f);

            if (TabButton != null)
            {
                TabButton.SetFont("Main");
                TabButton.SetColour(1f, 1f, 1f, 0.8f);
                TabButton.SetScale(1f, 1f);
                TabButton.SetAlignment(HorizontalAlignment.Center);
            }
            else
            {
                e = false;
            }

            // The Back1 frame spans 21 to 279 across and 116.53 to 475 down. The games list inside
            // it is inset by 4 on every side: 25 to 275 across and 120.53 to 471 down.
            GamesBackground = d.GetFirstGroup().AddControl("GamesBg",f, "Back1","", 21f, 116.53f, 258f, 358.47f);

            if (GamesBackground != null)
            {
                GamesBackground.SetFont("Main");
                GamesBackground.SetColour(1f, 1f, 1f, 0.8f);
                GamesBackground.SetScale(1f, 1f);
                GamesBackground.SetAlignment(HorizontalAlignment.Center);
            }
            else
            {
                e = false;
            }

            GamesButton = d.GetFirstGroup().AddControl("Games",h, "MWIN_TEXBUT_DEFAULT","", 25f, 120.53f, 250f, 350.47f);

            if (GamesButton != null)
            {
                GamesButton.SetFont("Main");
                GamesButton.SetColour(1f, 1f, 1f, 0.8f);
                GamesButton.SetScale(1f, 1f);
                GamesButton.SetAlignment(HorizontalAlignment.Left);
            }
            else
            {
                e = false;
            }

            GamesFavsButton = d.GetFirstGroup().AddControl("GamesFavs",h, "MWIN_TEXBUT_DEFAULT","", 229.71f, 156.32f, 135f, 165f);

            if (GamesFavsButton != null)
            {
                GamesFavsButton.SetFont("Main");
                GamesFavsButton.SetColour(1f, 1f, 1f, 0.8f);
                GamesFavsButton.SetScale(1f, 1f);
                GamesFavsButton.SetAlignment(HorizontalAlignment.Left);
            }
            else
            {
                e = false;
            }

            // The bonus strip spans 25 to 275 across, matching the list width. The marker at 350
            // to 380 sits directly above it.
            BonusBackground = d.GetFirstGroup().AddControl("BonusBg",g, "Black","", 25f, 380f, 250f, 40f);

            if (BonusBackground != null)
            {
                BonusBackground.SetFont("Main");
                BonusBackground.SetColour(1f, 1f, 1f, 0.8f);
                BonusBackground.SetScale(1f, 1f);
                BonusBackground.SetAlignment(HorizontalAlignment.Center);
            }
            else
            {
                e = false;
            }

            BonusNoteLabel = d.GetFirstGroup().AddControl("BonusNote",g, "MWIN_TEXBUT_NONE","* Weekly Bonus Solitaire", 35f, 385f, 205f, 30f);

            if (BonusNoteLabel != null)
            {
                BonusNoteLabel.SetFont("Main");
                BonusNoteLabel.SetColour(1f, 1f, 1f, 0.7f);
                BonusNoteLabel.SetScale(0.9f, 0.9f);
                BonusNoteLabel.SetAlignment(HorizontalAlignment.Left);
            }
            else
            {
                e = false;
            }

            BonusInfoButton = d.GetFirstGroup().AddControl("BonusInfo",f, "MWIN_TEXBUT_DEFAULT","?", 245f, 385f, 25f, 30f);

            if (BonusInfoButton != null)
            {
                BonusInfoButton.SetFont("Main");
                BonusInfoButton.SetColour(1f, 1f, 1f, 0.7f);
                BonusInfoButton.SetScale(0.9f, 0.9f);
                BonusInfoButton.SetAlignment(HorizontalAlignment.Center);
            }
            else
            {
                e = false;
            }

            BonusMarker = d.GetFirstGroup().AddControl("BonusMarker",g, "Black","*", 20f, 350f, 25f, 30f);

            if (BonusMarker != null)
            {
                BonusMarker.SetFont("Main");
                BonusMarker.SetColour(1f, 1f, 1f, 0.8f);
                BonusMarker.SetScale(1f, 1f);
                BonusMarker.SetAlignment(HorizontalAlignment.Center);
            }
            else
            {
                e = false;
            }

            // The type panel spans 313.55 to 620 across and 123.5 to 369.11 down. The New,
            // Continue and End row at 320 to 359.7 is inside it.
            TypeBackground = d.GetFirstGroup().AddControl("TypeBg",g, "Back1","", 313.55f, 123.5f, 306.45f, 245.61f);

            if (TypeBackground != null)
            {
                TypeBackground.SetFont("Main");
                TypeBackground.SetColour(1f, 1f, 1f, 0.8f);
                TypeBackground.SetScale(1f, 1f);
                TypeBackground.SetAlignment(HorizontalAlignment.Center);
            }
            else
            {
                e = false;
            }

            // New, Continue and End run 322.72 to 410.4, 423.93 to 534.94 and 548.48 to 611, with
            // gaps of about 13.5.
            NewGameButton = d.GetFirstGroup().AddControl("NewGame",f, "MWIN_TEXBUT_DEFAULT","New", 322.72f, 320f, 87.68f, 39.7f);

            if (NewGameButton != null)
            {
                NewGameButton.SetFont("Main");
                NewGameButton.SetColour(1f, 1f, 1f, 0.8f);
                NewGameButton.SetScale(1f, 1f);
                NewGameButton.SetAlignment(HorizontalAlignment.Center);
                NewGameButton.SetTextKey("Main_NewGame");
            }
            else
            {
                e = false;
            }

            ContinueGameButton = d.GetFirstGroup().AddControl("ContinueGame",f, "MWIN_TEXBUT_DEFAULT","Continue", 423.93f, 320f, 111.01f, 39.7f);

            if (ContinueGameButton != null)
            {
                ContinueGameButton.SetFont("Main");
                ContinueGameButton.SetColour(1f, 1f, 1f, 0.8f);
                ContinueGameButton.SetScale(1f, 1f);
                ContinueGameButton.SetAlignment(HorizontalAlignment.Center);
                ContinueGameButton.SetTextKey("Main_ContinueGame");
            }
            else
            {
                e = false;
            }

            QuitGameButton = d.GetFirstGroup().AddControl("QuitGame",f, "MWIN_TEXBUT_DEFAULT","End", 548.48f, 320f, 62.52f, 39.7f);

            if (QuitGameButton != null)
            {
                QuitGameButton.SetFont("Main");
                QuitGameButton.SetColour(1f, 1f, 1f, 0.8f);
                QuitGameButton.SetScale(1f, 1f);
                QuitGameButton.SetAlignment(HorizontalAlignment.Center);
                QuitGameButton.SetTextKey("Main_EndGame");
            }
            else
            {
                e = false;
            }

            // Share, Tips, DLC and About run from 312 to 620. Their widths add up to 288, which
            // leaves 20 split into three gaps of 6.67. They are added out of their left-to-right
            // order.
            ShareButton = d.GetFirstGroup().AddControl("Share",f,"MWIN_TEXBUT_DEFAULT","Share",312f,432f,88f,40f);

            if(ShareButton != null)
            {
                ShareButton.SetFont("Main");
                ShareButton.SetColour(1f,1f,1f,0.7f);
                ShareButton.SetScale(0.9f,0.9f);
                ShareButton.SetAlignment(HorizontalAlignment.Center);
                ShareButton.SetTextKey("Main_Share");
            }
            else
            {
                e = false;
            }

            DlcButton = d.GetFirstGroup().AddControl("Dlc",f, "MWIN_TEXBUT_DEFAULT","DLC", 468.33f, 432f, 55f, 41f);

            if (DlcButton != null)
            {
                DlcButton.SetFont("Main");
                DlcButton.SetColour(1f, 1f, 1f, 0.7f);
                DlcButton.SetScale(0.9f, 0.9f);
                DlcButton.SetAlignment(HorizontalAlignment.Center);
                DlcButton.SetTextKey("Main_DLC");
            }
            else
            {
                e = false;
            }

            // Options spans 520 to 620 in the row at 380, with Videos at 312 to 402 and Awards at
            // 411 to 511. The gaps there are 9.
            OptionsButton = d.GetFirstGroup().AddControl("Options",f, "MWIN_TEXBUT_DEFAULT","Options", 520f, 380f, 100f, 40f);

            if (OptionsButton != null)
            {
                OptionsButton.SetFont("Main");
                OptionsButton.SetColour(1f, 1f, 1f, 0.7f);
                OptionsButton.SetScale(0.9f, 0.9f);
                OptionsButton.SetAlignment(HorizontalAlignment.Center);
                OptionsButton.SetTextKey("Main_Options");
            }
            else
            {
                e = false;
            }

            // The top row: Other Games at 20 to 175, Challenge at 365 to 455 and Change Player at
            // 465 to 620. The outer two are 155 wide and 20 from each edge.
            ChallengeButton = d.GetFirstGroup().AddControl("Challenge",f, "MWIN_TEXBUT_DEFAULT","Challenge", 365f, 15f, 90f, 35f);

            if (ChallengeButton != null)
            {
                ChallengeButton.SetAutoFit(true);
                ChallengeButton.SetFont("Main");
                ChallengeButton.SetColour(1f, 1f, 1f, 0.7f);
                ChallengeButton.SetScale(0.9f, 0.9f);
                ChallengeButton.SetAlignment(HorizontalAlignment.Center);
            }
            else
            {
                e = false;
            }

            OtherGamesButton = d.GetFirstGroup().AddControl("OtherGames",f, "MWIN_TEXBUT_DEFAULT","Other Games", 20f, 15f, 155f, 35f);

            if (OtherGamesButton != null)
            {
                OtherGamesButton.SetAutoFit(true);
                OtherGamesButton.SetFont("Main");
                OtherGamesButton.SetColour(1f, 1f, 1f, 0.7f);
                OtherGamesButton.SetScale(0.9f, 0.9f);
                OtherGamesButton.SetAlignment(HorizontalAlignment.Center);
                OtherGamesButton.SetTextKey("Main_OtherGames");
            }
            else
            {
                e = false;
            }

            VideosButton = d.GetFirstGroup().AddControl("Videos",f, "MWIN_TEXBUT_DEFAULT","Videos", 312f, 380f, 90f, 40f);

            if (VideosButton != null)
            {
                VideosButton.SetFont("Main");
                VideosButton.SetColour(1f, 1f, 1f, 0.7f);
                VideosButton.SetScale(0.9f, 0.9f);
                VideosButton.SetAlignment(HorizontalAlignment.Center);
                VideosButton.SetTextKey("Main_Videos");
            }
            else
            {
                e = false;
            }

            AwardsButton = d.GetFirstGroup().AddControl("Awards",f, "MWIN_TEXBUT_DEFAULT","Awards", 411f, 380f, 100f, 40f);

            if (AwardsButton != null)
            {
                AwardsButton.SetFont("Main");
                AwardsButton.SetColour(1f, 1f, 1f, 0.7f);
                AwardsButton.SetScale(0.9f, 0.9f);
                AwardsButton.SetAlignment(HorizontalAlignment.Center);
                AwardsButton.SetTextKey("Awards_Title");
            }
            else
            {
                e = false;
            }

            TipsButton = d.GetFirstGroup().AddControl("Tips",f, "MWIN_TEXBUT_DEFAULT","Tips", 406.67f, 432f, 55f, 41f);

            if (TipsButton != null)
            {
                TipsButton.SetFont("Main");
                TipsButton.SetColour(1f, 1f, 1f, 0.7f);
                TipsButton.SetScale(0.9f, 0.9f);
                TipsButton.SetAlignment(HorizontalAlignment.Center);
                TipsButton.SetTextKey("Main_Tips");
            }
            else
            {
                e = false;
            }
            
            PlayerChangeButton = d.GetFirstGroup().AddControl("PlayerChange",f, "MWIN_TEXBUT_DEFAULT","Change Player", 465f, 15f, 155f, 35f);

            if (PlayerChangeButton != null)
            {
                PlayerChangeButton.SetAutoFit(true);
                PlayerChangeButton.SetFont("Main");
                PlayerChangeButton.SetColour(1f, 1f, 1f, 0.7f);
                PlayerChangeButton.SetScale(0.9f, 0.9f);
                PlayerChangeButton.SetAlignment(HorizontalAlignment.Center);
            }
            else
            {
                e = false;
            }

            // Spans 25 to 275, the same width as the games list and the bonus strip above it.
            MoreSolitairesButton = d.GetFirstGroup().AddControl("Reg1",f, "MWIN_TEXBUT_DEFAULT","More Solitaires", 25f, 428.88f, 250f, 40f);

            if (MoreSolitairesButton != null)
            {
                MoreSolitairesButton.SetFont("Main");
                MoreSolitairesButton.SetColour(1f, 1f, 1f, 0.8f);
                MoreSolitairesButton.SetScale(1f, 1f);
                MoreSolitairesButton.SetAlignment(HorizontalAlignment.Center);
                MoreSolitairesButton.SetTextKey("Main_Reg1");
            }
            else
            {
                e = false;
            }
            
            AboutButton = d.GetFirstGroup().AddControl("About",f, "MWIN_TEXBUT_DEFAULT","About", 530f, 432f, 90f, 40f);

            if (AboutButton != null)
            {
                AboutButton.SetFont("Main");
                AboutButton.SetColour(1f, 1f, 1f, 0.7f);
                AboutButton.SetScale(0.9f, 0.9f);
                AboutButton.SetAlignment(HorizontalAlignment.Center);
                AboutButton.SetTextKey("About_Title");
            }
            else
            {
                e = false;
            }

            if (!e)
            {
                Log2.Error("Could not add button(s) to window");

                return false;
            }

            return true;
        }

        /// <summary>
        /// Clears MainCollection, MainWindow and every control field, covering the fields of all
        /// five layouts. LayoutInfo is not cleared here. The constructors call this before
        /// SetController, so the host-derived state set there survives.
        /// </summary>
        public override void Initialize()
        {
            MainCollection = null;
            MainWindow = null;
            TextPicture = null;
            GameSelBackground = null;
            GamesButton = null;
            GamesFavsButton = null;
            MoreSolitairesButton = null;
            BonusBackground = null;
            BonusNoteLabel = null;
            BonusMarker = null;
            BonusInfoButton = null;
            FavsAddRemoveButton = null;
            TabButton = null;
            GameBackground = null;
            DemoTimeLabel = null;
            GameTitleLabel = null;
            GameDivider = null;
            CompeteButton = null;
            ChallengeButton = null;
            OcmButton = null;
            DebugButton = null;
            TypeButtonsBackground = null;
            TypeBackground = null;
            TypeButton = null;
            ConsoleMenuBackground = null;
            ConsoleMenuButton = null;
            NewGameButton = null;
            ContinueGameButton = null;
            QuitGameButton = null;
            BottomDivider = null;
            OptionsButton = null;
            VideosButton = null;
            AwardsButton = null;
            ShareButton = null;
            TipsButton = null;
            DlcButton = null;
            OtherGamesButton = null;
            PlayerChangeButton = null;
            AboutButton = null;
            ExitButton = null;
            ButtonsBackground = null;
            MobileMenuButton = null;
            GamesBackground = null;
        }
    }
}
