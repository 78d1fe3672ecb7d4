/*
 * Builds and shows the rules help for either the current variant or an entry of the full game list
 * chosen with SetHelpIndex. ApplyData builds the rich text, sets title and button states and
 * installs a key filter; on desktop BuildHelpText also lays out up to 16 glossary buttons, one per
 * rule slot, and LayoutPanels fits the text panel between the content top and those buttons.
 * Dispatch turns a glossary button into a popup for its rule and the tutorial button into
 * OpenTutorial, while the done button, back buttons and the R key go through CloseHelp, which
 * navigates back and returns the session to Playing unless it leaves early.
 */
namespace Screens
{
    public class HelpScreen : global::App.Friends.HelpScreen
    {
        //	Attrs
        private Hud.GameSession2 main;
        //
        private Solitaire.Core.GenClass gen;
        //
        private int tutIndex = -1;
        /// <summary>
        /// Total vertical span of the glossary rows: one row height, plus row height and 2 for each
        /// wrap; used to grow the text widget and move the buttons.
        /// </summary>
        private int sepY;
        /// <summary>
        /// Number of rule slots up to and including the last nonzero one.
        /// </summary>
        private int tutListCellCount;
        /// <summary>
        /// Placeholder until BuildHelpText replaces it on each ApplyData.
        /// </summary>
        private string text = "\n<1<GAME OBJECTIVE\nThe object of the game is to do some things.\n\n<2<RULES1\nThis is a rule.";
        //
        private readonly string[] rulesAr = { "Help_GlossaryTitleList", "Help_GlossaryTextFoundation", "Help_GlossaryTextCell", "Help_GlossaryTextTableau", "Help_GlossaryTextFan", "Help_GlossaryTextStock", "Help_GlossaryTextWaste", "Help_GlossaryTextReserve",
                "Help_GlossaryTextUpInSuit", "Help_GlossaryTextUpBySameColour", "Help_GlossaryTextUpByAltColour", "Help_GlossaryTextDownByAltColour", "Help_GlossaryTextDownInSuit", "Help_GlossaryTextDownBySameColour", "Help_GlossaryTextDownByDifferentSuit", "Help_GlossaryTextUpAnySuit", "Help_GlossaryTextDownAnySuit", "Help_GlossaryTextUpOrDownAnySuit", "Help_GlossaryTextUpOrDownInSuit" };


        //  Constructor
        public HelpScreen(Hud.GameSession2 main, Core.MessageWindowManager game, Core.ScreenHost navigator) : base(game, navigator)
        {
            this.main = main;
            global::App.Log2.Assert(this.main != null, "No game.");
            // The game rules object is read once here; all help text and glossary lookups go
            // through it.
            this.gen = this.main.GetGameRules();
            global::App.Log2.Assert(this.gen != null, "No gen.");
        }

        //  Access
        public void SetHelpIndex(int value)
        {
            // Zero or more selects fullGameList[value] instead of the current variant; it takes
            // effect at the next BuildHelpText, which ApplyData runs.
            this.tutIndex = value;
        }

        /// <summary>
        /// Points the help back at the current variant, as CloseHelp does.
        /// </summary>
        public void ResetHelpIndex()
        {
            this.tutIndex = -1;
        }


        //  Work methods
        public override void ApplyData(object sender = null)
        {
            //  Backdrop
            this.scriptWidget.SetColour(Engine.Colour.White1, 1f);
            // Style slots 1 and 2 get their colours; BuildHelpText begins each heading with <1<.
            this.scriptWidget.SetStyle(1, Engine.Colour.YellowA1, 1f, 0f);
            this.scriptWidget.SetStyle(2, Engine.Colour.CobaltB1, 1f, 0f);

            //  set this.text
            this.BuildHelpText();
            //  Widgets
            this.scriptWidget.SetText(this.text);

            // The tutorial control is enabled only for the current variant's help and when
            // tutorials can be prompted; when its window has an extra button, that button is
            // enabled instead.
            if (this.tutorialButton != null)
            {
                var hasTutorials = this.main.GetInteraction().CanPrompt(true);
                if (this.tutorialButton.GetWindow().GetExtraButton() != null)
                {
                    this.tutorialButton.GetWindow().GetExtraButton().SetEnabled(tutIndex < 0 && hasTutorials);
                }
                else
                {
                    this.tutorialButton.SetEnabled(this.tutIndex < 0 && hasTutorials);
                }
            }

            // On the desktop main menu the background, title and done button are hidden;
            // everywhere else done gets focus and the title names the game.
            if ((!global::App.PlatformDetector.IsPhoneOrTablet() && (this.main.GetGameState() == Hud.GameSession2.GameState.MainMenu)))
            {
                this.backgroundWidget.Hide();
                this.titleWidget.Hide();
                this.doneButton.Hide();
            }
            else
            {
                this.doneButton.GetWindow().SetFocusedButton(this.doneButton);
                var game = this.tutIndex < 0 ? this.gen.GetCurrentGameName() : this.gen.GetFullGameName(tutIndex);
                // Phones in portrait show the bare game name; otherwise it is formatted into the
                // Help_RulesForGame text.
                var text = global::App.PlatformDetector.IsPhoneActive() && this.Profile.IsPortraitNow() ? game : global::App.LanguageManager.FormatToken("Help_RulesForGame", game);
                this.titleWidget.SetTextNoLookup(text);
                if (this.titleWidget.GetWindow() != null)
                {
                    this.titleWidget.GetWindow().SetIconName(text);
                }
                if (this.titleWidget.GetWindow() != null)
                {
                    this.titleWidget.GetWindow().AlignButtons(true, true);
                }
            }

            this.main.GetScreens(false).Start().InitializeMainMenu();

            // The key filter is added only when the help group exists.
            this.helpGroup?.SetInputFilter(this.FilterKey, true);
        }
        /// <summary>
        /// Puts the text panel and its background goDownY below the content top, pushes the
        /// glossary and tutorial buttons down so the last shown one ends goDownY above the content
        /// bottom, and ends the panel just above the first shown button; the text widget sits 4
        /// units inside its background at top and bottom.
        /// </summary>
        internal void LayoutPanels(Core.Control widgetContent, float goDownY)
        {
            var ct = widgetContent.GetBounds();
            this.scriptBackgroundWidget.SetTopEdge(ct.Y + goDownY);
            this.scriptWidget.SetTopEdge(ct.Y + goDownY + 4);
            Core.Control tbtn = null;
            // Finds the last shown button from GlossaryButton1 through GlossaryButton16 along the
            // link chain, stopping at the first hidden one.
            for (Core.Control c = this.GlossaryButton1; object.ReferenceEquals(c, this.GlossaryButton16.GetNextItemLink()) == false; c = c.GetNextItemLink())
            {
                if (c.IsShown() == false)
                {
                    break;
                }
                tbtn = c;
            }
            if (tbtn == null && this.tutorialButton != null)
            {
                tbtn = this.tutorialButton;
            }
            // Example: content bottom 600, goDownY 10 and last shown button bottom 500 give an
            // offset of 90; every glossary button, shown or hidden, and the tutorial button move
            // down by it.
            if (tbtn != null)
            {
                //  Move the glossary buttons and the tutorial button down to the bottom.
                var offRight = ct.Bottom - goDownY - tbtn.GetBottom();
                for (Core.Control c = this.GlossaryButton1; object.ReferenceEquals(c, this.GlossaryButton16.GetNextItemLink()) == false; c = c.GetNextItemLink())
                {
                    c.SetTop(c.GetTop() + offRight);
                }
                this.tutorialButton?.SetTop(this.tutorialButton.GetTop() + offRight);
            }

            // With GlossaryButton1 hidden the tutorial button sets the panel bottom; when neither
            // is shown the panel runs to the content bottom.
            Core.Control firstTutorial = this.GlossaryButton1;
            if (firstTutorial?.IsShown() != true)
            {
                firstTutorial = this.tutorialButton;
            }
            if (firstTutorial?.IsShown() == true)
            {
                this.scriptBackgroundWidget.SetBottomEdge(firstTutorial.GetTop() - goDownY);
                this.scriptWidget.SetBottomEdge(firstTutorial.GetTop() - goDownY - 4);
            }
            else
            {
                this.scriptBackgroundWidget.SetBottomEdge(ct.Bottom - goDownY);
                this.scriptWidget.SetBottomEdge(ct.Bottom - goDownY - 4);
            }
        }

        public override void Update()
        {
        }
        public override void HandleEvent(Core.ScreenView modifierType)
        {
        }
        /// <summary>
        /// Done and any back button close help, GlossaryButtonN opens entry N minus 1, and the
        /// tutorial button or a control whose IsParentsSecondary holds opens tutorials; any other
        /// sender returns false.
        /// </summary>
        public override bool Dispatch(Core.Control sender, Core.Control.ControlEvent data)
        {
            if ((sender == this.doneButton))
            {
                this.CloseHelp();
            }
            else if (((sender != null) && sender.IsBackButton()))
            {
                this.CloseHelp();
            }
            else if ((sender == this.GlossaryButton1))
            {
                this.ShowGlossaryEntry(0);
            }
            else if ((sender == this.GlossaryButton2))
            {
                this.ShowGlossaryEntry(1);
            }
            else if ((sender == this.GlossaryButton3))
            {
                this.ShowGlossaryEntry(2);
            }
            else if ((sender == this.GlossaryButton4))
            {
                this.ShowGlossaryEntry(3);
            }
            else if ((sender == this.GlossaryButton5))
            {
                this.ShowGlossaryEntry(4);
            }
            else if ((sender == this.GlossaryButton6))
            {
                this.ShowGlossaryEntry(5);
            }
            else if ((sender == this.GlossaryButton7))
            {
                this.ShowGlossaryEntry(6);
            }
            else if ((sender == this.GlossaryButton8))
            {
                this.ShowGlossaryEntry(7);
            }
            else if ((sender == this.GlossaryButton9))
            {
                this.ShowGlossaryEntry(8);
            }
            else if ((sender == this.GlossaryButton10))
            {
                this.ShowGlossaryEntry(9);
            }
            else if ((sender == this.GlossaryButton11))
            {
                this.ShowGlossaryEntry(10);
            }
            else if ((sender == this.GlossaryButton12))
            {
                this.ShowGlossaryEntry(11);
            }
            else if ((sender == this.GlossaryButton13))
            {
                this.ShowGlossaryEntry(12);
            }
            else if ((sender == this.GlossaryButton14))
            {
                this.ShowGlossaryEntry(13);
            }
            else if ((sender == this.GlossaryButton15))
            {
                this.ShowGlossaryEntry(14);
            }
            else if ((sender == this.GlossaryButton16))
            {
                this.ShowGlossaryEntry(15);
            }
            else if ((sender == this.tutorialButton))
            {
                this.OpenTutorial();
            }
            else if (((sender != null) && sender.IsParentsSecondary()))
            {
                this.OpenTutorial();
            }
            else
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Rebuilds the rich text from the chosen game, then on desktop sizes and wraps the
        /// glossary buttons into rows and, for a single row or none, grows the text widget and
        /// shifts the buttons by sepY.
        /// </summary>
        public void BuildHelpText()
        {
            Solitaire.Core.GenClass.FullGameInfo choice;
            //  Desc from Gen
            if (this.tutIndex < 0)
            {
                // Current variant's game info, else the list entry; ShowGlossaryEntry uses the
                // same choice.
                choice = this.gen.games[this.gen.variant];
            }
            else
            {
                choice = this.gen.fullGameList[this.tutIndex];
            }
            //  Generate text
            this.text = "";
            // Objective heading, followed by the description read by variant or by list index.
            this.text += "<1<";
            this.text += global::App.LanguageManager.FetchText("Help_Objective")?.ToString();
            this.text += "\n";
            if (this.tutIndex < 0)
            {
                this.text += this.gen.GetGameString(Solitaire.Core.GenClass.PlaceKind.GameString, this.gen.variant, 0);
            }
            else
            {
                this.text += this.gen.FormatGameString(Solitaire.Core.GenClass.PlaceKind.GameString, this.tutIndex, -1, false);
            }

            // Up to eight rule sections, read like the objective: by variant for the current
            // variant, from fullGameList by tutIndex for a list entry. A title that is null or
            // empty skips the whole section.
            for (int i = 0; i < 8; i++)
            {
                var head = this.tutIndex < 0 ? this.gen.GetGameString(Solitaire.Core.GenClass.PlaceKind.GameCardTypes, -1, i) : this.gen.FormatGameString(Solitaire.Core.GenClass.PlaceKind.GameCardTypes, this.tutIndex, i, false);
                if ((((head != null)) && (head.Length > 0)))
                {
                    this.text += "\n\n";
                    this.text += "<1<";
                    this.text += head;
                    this.text += "\n";
                    this.text += this.tutIndex < 0 ? this.gen.GetGameString(Solitaire.Core.GenClass.PlaceKind.CardPointTypes, -1, i) : this.gen.FormatGameString(Solitaire.Core.GenClass.PlaceKind.CardPointTypes, this.tutIndex, i, false);
                }
            }

            //  Set rules width
            if (!global::App.PlatformDetector.IsPhoneOrTablet())
            {
                // Only desktop lays out glossary buttons in rows.
                this.tutListCellCount = 0;
                //
                for (int i = 0; i < 16; i++)
                {
                    // Example: Rules 3, 0, 5 and then zeros give a count of 3; the zero in the
                    // middle still gets a button.
                    if (choice.Rules[i] != 0)
                    {
                        this.tutListCellCount = (i + 1);
                    }
                }
                var tsw = this.scriptWidget.GetLeft();
                var tsh = this.scriptWidget.GetWidth();
                var startRx = (int)tsw;
                var endRx = (int)(tsw + tsh);
                var leftX = startRx;
                // Right limit is the text widget's right edge, pulled back to 5 left of the
                // tutorial button when that is nearer.
                if (this.tutorialButton != null && this.tutorialButton.GetLeft() - 5f < endRx)
                {
                    endRx = (int)this.tutorialButton.GetLeft() - 5;
                }
                //
                var tlwr = this.GlossaryButton1.GetTop();
                var tlwh = this.GlossaryButton1.GetHeight();
                int tlwstt = (int)tlwr;
                var tlwed = tlwr + tlwh;
                int tlwed2 = (int)tlwed;
                // Row height is GlossaryButton1's truncated bottom minus its truncated top; sepY
                // starts at one row.
                var timxh = tlwed2 - tlwstt;
                this.sepY = timxh;
                // Cols counts rows and is 0 when there are no rules.
                var Cols = 1;
                if (tutListCellCount == 0)
                {
                    Cols = 0;
                }
                var bawPB = this.GlossaryButton1;
                if (bawPB == null)
                {
                    return;
                }
                // Example with startRx 100, endRx 400 and every text 120 wide: each button is 128
                // plus a 6 gap, so the first sits at 100, the second at 234, and the third, with
                // 368 plus 128 over 400, wraps to 100 on the next row.
                for (int i = 0; i < 16; i++)
                {
                    if (i < this.tutListCellCount)
                    {
                        var li = choice.Rules[i];
                        bawPB.SetText(global::App.LanguageManager.FetchSubText("Help_GlossaryTitleList", li)?.GetKey());
                        var rx = (int)bawPB.MeasureWidth();
                        //  Wrap to the next line
                        if ((leftX + rx + (8)) > endRx)
                        {
                            leftX = startRx;
                            //  Nextline ypos
                            tlwstt += (timxh + (2));
                            this.sepY += (timxh + (2));
                            Cols++;
                        }
                        var bx = leftX;
                        var by = tlwstt;
                        var bw = (rx + (8));
                        var bh = timxh;
                        bawPB.SetBounds(bx, by, bw, bh);
                        leftX += (rx + (8) + (6));
                    }
                    else
                    {
                        // Slots past the count are hidden.
                        bawPB.SetVisible(false);
                    }
                    //
                    bawPB = bawPB.GetNextItemLink();
                    // A chain shorter than 16 ends the method here, skipping the height adjustment
                    // below.
                    if (bawPB == null)
                    {
                        return;
                    }
                }

                //  Fix type of height alteration based on column count.
                //  1 col type
                if (Cols < 2)
                {
                    //  Get refs as comparative start values
                    var oldOw = this.scriptBackgroundWidget.GetBounds();
                    // One row or none: the text widget grows by sepY and the background keeps its
                    // original offsets from it.
                    var oldWfo = this.scriptWidget.GetBounds();
                    var deltaX = oldWfo.X - oldOw.X;
                    var deltaY = oldWfo.Y - oldOw.Y;
                    var deltaW = oldWfo.W - oldOw.W;
                    var deltaH = oldWfo.H - oldOw.H;
                    oldWfo.H += sepY;
                    //  Apply increase
                    this.scriptWidget.SetBounds(oldWfo);
                    //  Change position to maintain position with original ref
                    this.scriptBackgroundWidget.SetBounds(new Engine.Dimension(oldWfo.X - deltaX, oldWfo.Y - deltaY, oldWfo.W - deltaW, oldWfo.H - deltaH));
                    var leftmostArgh = this.GlossaryButton1;
                    if (leftmostArgh == null)
                    {
                        return;
                    }
                    //
                    for (int i = 0; i < this.tutListCellCount; i++)
                    {
                        var holdy = leftmostArgh.GetBounds();
                        holdy.Y += sepY;
                        if (Cols < 1)
                        {
                            holdy.Y += sepY;
                        }
                        leftmostArgh.SetBounds(holdy);
                        leftmostArgh.PlaceAbove(this.tutorialButton, 0f);
                        //
                        leftmostArgh = leftmostArgh.GetNextItemLink();
                        if (leftmostArgh == null)
                        {
                            return;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// pos is the button index 0 to 15 and picks a rule id from the game's Rules; the popup
        /// title is that id's entry in Help_GlossaryTitleList and the body its key in rulesAr,
        /// whose 19 entries start with the title list key, so ids must be 0 to 18.
        /// </summary>
        public void ShowGlossaryEntry(int pos)
        {
            Solitaire.Core.GenClass.FullGameInfo choice;
            //  Desc from Gen
            if (this.tutIndex < 0)
            {
                choice = this.gen.games[this.gen.variant];
            }
            else
            {
                choice = this.gen.fullGameList[this.tutIndex];
            }
            int ruleId = (choice.Rules[pos]);
            // The second size value is 400 for this message and set to -2 after it.
            this.Screen.SetPopupSize(-1, 400, -1, -1);
            this.Screen.ShowMessage(global::App.LanguageManager.FetchSubText("Help_GlossaryTitleList", ruleId), global::App.LanguageManager.FetchText(this.rulesAr[ruleId]));
            this.Screen.SetPopupSize(-1, -2, -1, -1);
        }

        /// <summary>
        /// Works only for the current variant's help. In a game that is not an auto-play game it
        /// only logs. When the HUD has no tutorial and a tutorial kind is set, it closes help,
        /// returns to the menu if in game, stopping if that fails, and starts the interaction;
        /// otherwise it marks the game as a tutorial game with pending trigger 2.
        /// </summary>
        public void OpenTutorial()
        {
            if ((this.tutIndex >= 0))
            {
                return;
            }
            if ((this.main.GetGameState() != Hud.GameSession2.GameState.MainMenu && !this.main.GetGameRules().ShouldAutoPlay()))
            {
                global::App.Log2.Error("Not going to tutorials as not normal game (state: " + this.main.GetGameState().ToString() + ").");
            }
            else if (((this.main.GetHud().HasTutorial() == false) && (this.main.GetInteraction().GetTutorialKind() != 0)))
            {
                this.CloseHelp();
                if ((this.main.GetGameState() != Hud.GameSession2.GameState.MainMenu && !this.main.GetDialogs().ReturnToMenu(Hud.MenuController.ReturnReason.RestartNormal)))
                {
                    return;
                }
                //  Tutorials
                this.main.GetInteraction().TryStart();
            }
            else
            {
                if (this.main.GetGameState() == Hud.GameSession2.GameState.MainMenu)
                {
                    // From the main menu a true SaveGame(true, true) resumes the saved game; false
                    // starts a new one.
                    if (this.gen.SaveGame(true, true))
                    {
                        this.main.GetScreens(false).Start().ResumeGame();
                    }
                    else
                    {
                        this.main.GetScreens(false).Start().StartGame(true);
                    }
                    this.gen.Board.vars.TutorialGame = true;
                    this.main.GetInteraction().SetPendingTrigger(2);
                }
                else
                {
                    this.CloseHelp();
                    this.gen.Board.vars.TutorialGame = true;
                    this.main.GetInteraction().SetPendingTrigger(2);
                }
            }
        }
        /// <summary>
        /// Early returns after GoBack leave the pointer, timer, hide timer and game state
        /// untouched; only the fall-through path resumes the timer and sets Playing.
        /// </summary>
        public void CloseHelp()
        {
            global::App.Log2.Assert(this.main != null, "No game");
            // A list entry is dropped so the next build shows the current variant.
            if ((this.tutIndex >= 0))
            {
                this.tutIndex = (-1);
            }
            if ((global::App.PlatformDetector.IsPhoneOrTablet() && this.main.GetWindows(false).GetScreen() == global::App.Friends.MainMenuScreen2.HelpScreen && this.main.GetGameState() == Hud.GameSession2.GameState.MainMenu))
            {
                this.main.GetWindows(false).GoBack();
                return;
            }
            if ((this.main.GetGameState() == Hud.GameSession2.GameState.MainMenu && ((Core.ScreenHost)this.main.GetScreens(false)).IsVisible()))
            {
                var src = ((Core.ScreenHost)this.main.GetScreens(false)).CurrentState();
                // When the main menu is visible and its current state is one of these screens,
                // GoBack is used instead of popping.
                if (src == global::App.Friends.MainMenuScreen2.AboutScreen || src == global::App.Friends.OptionsMenu.OptionsKey || src == global::App.Friends.MainMenuScreen2.PauseScreen || src == global::App.Friends.MainMenuScreen2.HelpScreen || src == global::App.Friends.OptionsMenu.StartupKey || src == global::App.Friends.OptionsMenu.KeysKey || src == global::App.Friends.MainMenuScreen2.FinishScreen || src == global::App.Friends.MainMenuScreen2.VideosScreen || src == global::App.Friends.DeckScreens.CardsDeckTabId || src == global::App.Friends.DeckScreens.DeckGenTabId || src == global::App.Friends.DeckScreens.PrintTabId || src == global::App.Friends.DeckScreens.PublishTabId || src == global::App.Friends.OptionsMenu.SettingsKey)
                {
                    this.main.GetWindows(false).GoBack();
                    return;
                }
            }
            if ((global::App.PlatformDetector.IsPhoneActive()))
            {
                var src = ((Core.ScreenHost)this.main.GetScreens(false)).CurrentState();
                // Phones also go back from the startup, settings and cards deck screens.
                if (src == global::App.Friends.OptionsMenu.StartupKey || src == global::App.Friends.OptionsMenu.SettingsKey || src == global::App.Friends.DeckScreens.CardsDeckTabId)
                {
                    this.main.GetWindows(false).GoBack();
                    return;
                }
            }

            if ((global::App.PlatformDetector.IsPhoneOrTablet()))
            {
                // On phones and tablets an open window stack pops the in-game menu when it is
                // current and opens it otherwise; desktop pops one screen.
                if (this.main.GetWindows(false).IsOpen())
                {
                    if (this.main.GetWindows(false).GetScreen() == global::App.Friends.MainMenuScreen2.InGameMenuScreen)
                    {
                        this.main.GetWindows(false).PopScreen(-1);
                    }
                    else
                    {
                        this.main.GetWindows(false).OpenScreen(global::App.Friends.MainMenuScreen2.InGameMenuScreen, null);
                    }
                }
            }
            else
            {
                this.main.GetScreens(false).Pop(1);
            }
            if ((global::App.PlatformDetector.IsPhoneOrTablet()))
            {
                this.main.GetScreens(false).IsVisible().RefreshToggles();
            }
            this.main.ClearPointer();
            this.main.GetTimeTracker().Resume();
            this.main.GetPauseMenu().ExtendHideTimer(0);
            this.main.SetGameState(Hud.GameSession2.GameState.Playing);
        }

        /// <summary>
        /// R closes help while the help screen is shown and returns true; any other key returns
        /// false.
        /// </summary>
        private bool FilterKey(global::App.VirtualKey value)
        {
            if ((global::App.VirtualKey.KeyR == (value) && this.Screen.IsScreenShown(global::App.Friends.MainMenuScreen2.HelpScreen, false)))
            {
                this.CloseHelp();
                return true;
            }
            else
            {
                return false;
            }
        }
    }
}
