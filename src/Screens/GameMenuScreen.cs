/*
 * Drives the in-game menu: ApplyData binds the button board, refreshes undo and redo enablement
 * and lays out the right-side buttons, and Dispatch routes each button press to one action method.
 * Most actions first require input to be allowed, then call AnimateFocus and a dialog or game call
 * on the session object, and most then clear the mtVeryBad flag. On phones and tablets
 * AnimateFocus records the pressed button's screen rectangle and sets that flag, and
 * UpdateTransition then renders the game host texture into that rectangle each frame until the
 * flag is cleared. New-game requests store a seed in newGameSeed and pass through TryNewGame,
 * which may ask for confirmation before OnNewGameConfirmed starts the game.
 */
namespace Screens
{
    public class GameMenuScreen : global::App.Friends.InGameMenu
    {

        //  Attrs
        private readonly Hud.GameSession2 main;
        /// <summary>
        /// When true, UpdateTransition renders the game host into mtOldSpacer. Only AnimateFocus
        /// sets it, on phones and tablets and only for a non-null control; AnimateFocus's own start
        /// and most action methods reset it.
        /// </summary>
        private bool mtVeryBad;
        /// <summary>
        /// Screen rectangle of the last control passed to AnimateFocus on phones and tablets,
        /// shrunk vertically; the area the mtVeryBad draw covers.
        /// </summary>
        private Engine.Dimension mtOldSpacer;
        /// <summary>
        /// Scale vector captured from UndoButton on the first desktop ApplyData; Vector2.Zero means
        /// nothing is captured yet. ArrangeButtons multiplies it by the viewport point scale for
        /// every control linked after BackFrame.
        /// </summary>
        private Microsoft.Xna.Framework.Vector2 growCores;
        //
        private Engine.Dimension origPosMenuButtons;
        /// <summary>
        /// Together with origPosMenuButtons, the original BackFrame and UndoButton bounds, captured
        /// at the same moment as growCores; ArrangeButtons derives the frame's right edge and the
        /// button insets from them.
        /// </summary>
        private Engine.Dimension origPosSpacer;
        /// <summary>
        /// Seed for the next StartNewGame: null after ClearSeed, otherwise the current board's
        /// shuffle seed or the last saved seed chosen in GetController.
        /// </summary>
        private uint? newGameSeed;
        /// <summary>
        /// Container of MainButton's window, set by ApplyData and set to null by
        /// ClearPanelSelection; ResetBoardPositions does nothing while it is null.
        /// </summary>
        public Core.WindowGroup activeBoard;

        //  Override methods
        public override void Update()
        {
        }
        public override void HandleEvent(Core.ScreenView modifierType)
        {
        }


        //  System methods
        public GameMenuScreen(Hud.GameSession2 main, Core.ScreenHost navigator) : base(navigator)
        {
            this.main = main;

            this.activeBoard = null;

            //  Init Attrs
            this.mtVeryBad = false;
            // Zero marks the desktop layout values as not yet captured; ApplyData checks this
            // before capturing.
            this.growCores = Microsoft.Xna.Framework.Vector2.Zero;

            this.origPosMenuButtons = new Engine.Dimension();
        }

        //  Work methods
        public override void ApplyData(object sender = null)
        {
            //  Setup statbar
            if ((global::App.PlatformDetector.IsPhoneOrTablet() && !(this.Screen.GetDesktop().ContainsCollection("Statbar"))))
            {
                // On phones and tablets the status bar panel is bound to this screen only when the
                // desktop has no Statbar collection.
                this.main.GetScreens(false).GetDlcFriendsPanel().Bind(this.Screen);
            }

            // The board is the container of MainButton's window, and the first window in it gets
            // the selection.
            this.activeBoard = this.MainButton.GetWindow().Container;
            this.activeBoard.SelectFirstWindow();

            this.RefreshToggles();

            // Enabled only when the interaction layer can prompt a tutorial; the null-conditional
            // call skips layouts that have no tutorial button.
            this.TutorialButton?.SetEnabled(this.main.GetInteraction().CanPrompt(true));

            // Captured only on desktop, only when UndoButton and BackFrame exist, and only while
            // growCores is still zero, so later calls keep measuring from the first values rather
            // than from bounds ArrangeButtons has already moved.
            if (global::App.PlatformDetector.IsDesktopOrUnset() && (this.UndoButton != null) && (this.BackFrame != null) && growCores == Microsoft.Xna.Framework.Vector2.Zero)
            {
                growCores = this.UndoButton.GetScaleVector();
                origPosMenuButtons = this.UndoButton.GetBounds();
                origPosSpacer = this.BackFrame.GetBounds();
            }

            //  Rt Side
            this.ArrangeButtons();

            this.main.GetCursorHandler().OpenMenu(true);
        }
        /// <summary>
        /// Phones and tablets refresh the status bar panel and reapply its data only when it has an
        /// active stat bar. Elsewhere BackFrame is resized to the cursor handler's button width
        /// with its right edge held at the captured spacer Right, and every control linked after it
        /// gets the same left and right insets as originally.
        /// </summary>
        private void ArrangeButtons()
        {
            //  Rt Side
            if (global::App.PlatformDetector.IsPhoneOrTablet())
            {
                this.main.GetScreens(false).GetDlcFriendsPanel().Refresh();
                if (this.main.GetScreens(false).GetDlcFriendsPanel().ActiveStatBar != null)
                {
                    ((Core.ScreenElement)this.main.GetScreens(false).GetDlcFriendsPanel()).ApplyData(null);
                }
            }
            else
            {
                if ((this.MainWindow != null) && (this.UndoButton != null) && (this.BackFrame != null))
                {
                    var newWi = this.main.GetCursorHandler().GetButtonWidth();
                    // New left edge of the frame, chosen so the captured right edge stays where it
                    // was.
                    var deltaW = (origPosSpacer.Right - newWi);
                    // Left inset of the buttons inside the frame, and on the next line the right
                    // inset.
                    var deltaXb = (origPosMenuButtons.Left - origPosSpacer.Left);
                    var deltaXe = (origPosSpacer.Right - origPosMenuButtons.Right);

                    this.BackFrame.SetBounds(new Engine.Dimension(deltaW, this.BackFrame.GetTop(), newWi, this.BackFrame.GetHeight()));

                    // Example: spacer Left 100 and Right 300, buttons Left 110 and Right 290, new
                    // width 150: the frame gets x 150 and width 150, the buttons x 160 and width
                    // 130.
                    newWi = (newWi - ((deltaXb + deltaXe)));
                    deltaW = (deltaW + deltaXb);
                    // Walks the link chain from the control after BackFrame until a null link;
                    // each control keeps its own top and height.
                    for (var q = this.BackFrame.GetNextItemLink(); q != null; q = q.GetNextItemLink())
                    {
                        q.SetScale((this.growCores.X * this.Theme.ViewportManager.pointScaleX), (this.growCores.Y * this.Theme.ViewportManager.pointScaleY));
                        q.SetBounds(new Engine.Dimension(deltaW, q.GetTop(), newWi, q.GetHeight()));
                    }
                }
            }
        }
        /// <summary>
        /// Shrinks BackFrame so it ends the same distance below MainButton as it did below
        /// ExitButton, then hides ExitButton; nothing changes unless MainWindow, MainButton,
        /// ExitButton and BackFrame all exist and ExitButton is shown.
        /// </summary>
        public void RefreshGlossaryLayout()
        {
            if ((((this.MainWindow != null) && (this.MainButton != null)) && (this.ExitButton != null)))
            {
                if ((this.BackFrame != null) && this.ExitButton.IsShown())
                {
                    var cvt = this.BackFrame.GetBounds();
                    // Example: frame bottom 500 and ExitButton bottom 480 give 20; with MainButton
                    // bottom 400, SetHeightValue2 receives 420.
                    var ccvt = (cvt.Bottom - this.ExitButton.GetBottom());
                    this.BackFrame.SetHeightValue2((this.MainButton.GetBottom() + ccvt));
                    this.ExitButton.Hide();
                }
            }
        }
        public void ResetDragLayout()
        {
            if (MainWindow == null)
            {
                return;
            }
            if (this.MainButton == null)
            {
                return;
            }
            // Puts focus on MainButton, passing null for the optional int.
            this.MainWindow.FocusButton(this.MainButton, default(int?));
        }
        public void RefreshDragState()
        {
            // Layout is reapplied only once InGameCollection exists.
            if ((this.InGameCollection == null))
            {
                return;
            }
            this.ArrangeButtons();
        }
        /// <summary>
        /// Compares the sender by reference against each button and returns true when it matched
        /// one, false so the caller can handle other controls. UndoButton goes to RestartGame,
        /// which calls the dialogs' Undo; RedoButton goes to UndoMove, which calls Redo; NewButton
        /// goes to ClearSeed and RestartButton to ConfirmNewGame.
        /// </summary>
        public override bool Dispatch(Core.Control sender, Core.Control.ControlEvent data)
        {
            if ((sender == this.MainButton))
            {
                this.ReturnToMenus();
            }
            else if ((sender == this.UndoButton))
            {
                this.RestartGame();
            }
            else if ((sender == this.RedoButton))
            {
                this.UndoMove();
            }
            else if ((sender == this.AutoplayButton))
            {
                this.HintMove();
            }
            else if ((sender == this.NewButton))
            {
                this.ClearSeed();
            }
            else if ((sender == this.RestartButton))
            {
                this.ConfirmNewGame();
            }
            else if ((sender == this.OptionsButton))
            {
                this.ShowOptions();
            }
            else if ((sender == this.RulesButton))
            {
                this.ShowStatistics();
            }
            else if ((sender == this.TutorialButton))
            {
                this.ShowHelp();
            }
            else if ((sender == this.ScoresButton))
            {
                this.ShowAbout();
            }
            else if ((sender == this.PauseButton))
            {
                this.ShowQuit();
            }
            else if ((sender == this.ExitButton))
            {
                this.CloseMenu();
            }
            else
            {
                return false;
            }
            return true;
        }


        public void ResetBoardPositions()
        {
            if (this.activeBoard == null)
            {
                return;
            }
            // First window of the board within the current layout; without one there is nothing to
            // place.
            var board = this.activeBoard.GetFirstWindowIn(this.Screen.GetLayout());
            if (board == null)
            {
                return;
            }
            var bounds = board.GetBounds();
            // The board takes the pause menu's top and bar height, keeping its X and width.
            bounds.Y = this.main.GetPauseMenu().GetMenuTopY();
            bounds.H = this.main.GetPauseMenu().GetMenuBarHeight();
            board.SetBounds(bounds);
            // Each button in the board's first group gets top 0, the bar height and the Black
            // texture; the walk ends at a null link.
            for (Core.Control item = board.GetFirstGroup().FirstButton(); item != null; item = item.GetNextItemLink())
            {
                bounds = item.GetBounds();
                bounds.Y = 0f;
                bounds.H = this.main.GetPauseMenu().GetMenuBarHeight();
                item.SetPrimaryTexture("Black");
                item.SetBounds(bounds);
            }
            // Selection is taken again after the bounds change.
            this.activeBoard.SelectFirstWindow();
        }
        public void RefreshToggles()
        {
            // Toggles are left as they are while a gesture is in progress.
            if (this.main.GetGestures().IsBusy())
            {
                return;
            }
            bool canUndo, hasHistory;
            canUndo = this.main.GetGameRules().CanUndo(out hasHistory);
            // Undo stays enabled when undo is refused but history exists, the undo level option is
            // 1 and the undo popup option is on.
            if (!canUndo && hasHistory && this.main.GetOptions(false).Misc.UndoLevel == 1 && this.main.GetOptions(false).Misc.ShowUndoPopup)
            {
                canUndo = true;
            }
            bool canRedo = this.main.GetGameRules().CanRedo();
            if (this.UndoButton != null)
            {
                this.UndoButton.SetEnabled(canUndo);
            }
            if (this.RedoButton != null)
            {
                this.RedoButton.SetEnabled(canRedo);
            }
        }
        public void ReturnToMenus()
        {
            if (!this.main.GetInteraction().IsInputAllowed())
            {
                return;
            }
            // The returning message is shown only when no popup is already up; its text key is
            // null when the lookup returns nothing.
            if (!this.Screen.IsPopupOn())
            {
                this.Screen.ShowMessage(null, global::App.LanguageManager.FetchText("Misc_ReturningToMenus")?.GetKey());
            }
            // Focus runs before the return, with poster true and no frame wait.
            this.AnimateFocus(true, this.MainButton, false);
            this.main.GetDialogs().ReturnToMenu(Hud.MenuController.ReturnReason.Finished);
            this.mtVeryBad = false;
        }
        public void RestartGame()
        {
            if (!this.main.GetInteraction().IsInputAllowed())
            {
                return;
            }

            // On phones and tablets UndoButton is highlighted with the frame wait before the undo;
            // RefreshToggles afterwards reflects the changed history.
            if (global::App.PlatformDetector.IsPhoneOrTablet())
            {
                this.AnimateFocus(false, this.UndoButton, true);
            }
            this.main.GetDialogs().Undo();
            this.RefreshToggles();
            if (global::App.PlatformDetector.IsPhoneOrTablet())
            {
                // Only phones and tablets call ExtendHideTimer here, with -1.
                this.main.GetPauseMenu().ExtendHideTimer(-1);
            }

            this.mtVeryBad = false;
        }
        public void UndoMove()
        {
            if (!this.main.GetInteraction().IsInputAllowed())
            {
                return;
            }

            // Same sequence as RestartGame but with RedoButton and the dialogs' Redo.
            if (global::App.PlatformDetector.IsPhoneOrTablet())
            {
                this.AnimateFocus(false, this.RedoButton, true);
            }
            this.main.GetDialogs().Redo();
            this.RefreshToggles();
            if (global::App.PlatformDetector.IsPhoneOrTablet())
            {
                this.main.GetPauseMenu().ExtendHideTimer(-1);
            }

            this.mtVeryBad = false;
        }
        public void HintMove()
        {
            if (!this.main.GetInteraction().IsInputAllowed())
            {
                return;
            }

            // The AutoplayButton is highlighted before the text popup opens; poster false on
            // phones and tablets skips the panel refresh and selection clearing.
            this.AnimateFocus(false, this.AutoplayButton, true);
            this.main.GetDialogs().ShowTextPopup();
            this.mtVeryBad = false;
        }
        public void ClearSeed()
        {
            // A null seed reaches StartNewGame unchanged, and phone confirmation is not skipped.
            this.newGameSeed = null;
            this.TryNewGame(false);
        }
        public void ConfirmNewGame()
        {
            if (!this.main.GetInteraction().IsInputAllowed())
            {
                return;
            }
            // Only games where ShouldAutoPlay holds may restart.
            if (!this.main.GetGameRules().ShouldAutoPlay())
            {
                return;
            }
            this.main.GetGameRules().DismissScoreWarning();
            // An open screen already showing a popup leaves the request alone.
            if (this.Screen.IsOpen() && this.Screen.IsPopupOn())
            {
                return;
            }
            // On phones and tablets the menu screen must be open; otherwise an internal error is
            // logged and no popup screen is shown.
            if (global::App.PlatformDetector.IsPhoneOrTablet() && !this.Screen.IsOpen())
            {
                global::App.Log2.ReportInternalError(null);
                return;
            }
            // The flag is set before the popup screen is shown; that screen is pushed when the
            // menu screen is closed and opened in place when it is open.
            this.main.GetScreens(false).GetPopupPanel().RestartRequested = true;
            if (!this.Screen.IsOpen())
            {
                this.Screen.PushScreen(global::App.Friends.MainMenuScreen2.PopupScreen, -1);
                return;
            }
            this.Screen.OpenScreen(global::App.Friends.MainMenuScreen2.PopupScreen, null);
        }
        /// <summary>
        /// Replay reuses the current board's shuffle seed, otherwise the last game seed from user
        /// options is used; in both cases confirmation is skipped.
        /// </summary>
        public void GetController(bool replay)
        {
            if (replay)
            {
                this.newGameSeed = this.main.GetGameRules().Board.vars.ShuffleSeed;
            }
            else
            {
                this.newGameSeed = this.main.GetUserOptions(false).GetOptions().LastGameSeedNumber;
            }
            this.TryNewGame(true);
        }
        /// <summary>
        /// Requires input allowed and ShouldAutoPlay. When the screen is closed or a popup is up
        /// the game starts at once; on phones it asks first unless ShouldHideMenu or skipConfirm
        /// holds; other platforms start directly.
        /// </summary>
        private void TryNewGame(bool skipConfirm = false)
        {
            if (!this.main.GetInteraction().IsInputAllowed())
            {
                return;
            }

            if (!this.main.GetGameRules().ShouldAutoPlay())
            {
                return;
            }

            if (!this.Screen.IsOpen() || this.Screen.IsPopupOn())
            {
                this.OnNewGameConfirmed(Core.MessageWindowManager.PopupResult.Confirmed);
                return;
            }

            if (global::App.PlatformDetector.IsPhoneActive())
            {
                if (this.main.ShouldHideMenu() || skipConfirm)
                {
                    this.OnNewGameConfirmed(Core.MessageWindowManager.PopupResult.Confirmed);
                    return;
                }
                this.AnimateFocus(true, this.NewButton, true);
                // PauseScreen is pushed under the question; OnNewGameConfirmed recognises it by
                // that screen and resets the debug panel's game state whatever the answer.
                this.Screen.PushScreen(global::App.Friends.MainMenuScreen2.PauseScreen, -1);
                this.mtVeryBad = false;
                this.Screen.ShowQuestion(global::App.LanguageManager.FetchText("Misc_EndGame")?.GetKey(), global::App.LanguageManager.FetchText("Misc_EndGameMsg")?.GetKey(), this.OnNewGameConfirmed);
                return;
            }

            this.OnNewGameConfirmed(Core.MessageWindowManager.PopupResult.Confirmed);
        }
        private void OnNewGameConfirmed(Core.MessageWindowManager.PopupResult result)
        {
            // Runs for both answers, so the pushed PauseScreen state is reset before a declined
            // result returns.
            if (this.Screen.GetScreen() == global::App.Friends.MainMenuScreen2.PauseScreen)
            {
                this.main.GetScreens(false).GetDebugPanel().ResetGameState();
            }

            if (result != Core.MessageWindowManager.PopupResult.Confirmed)
            {
                return;
            }

            // Phones and tablets wait frames only when ShouldHideMenu holds; on desktop
            // AnimateFocus ignores the navigate argument.
            if (global::App.PlatformDetector.IsPhoneOrTablet())
            {
                this.AnimateFocus(false, this.NewButton, this.main.ShouldHideMenu());
            }
            else
            {
                this.AnimateFocus(false, this.NewButton, false);
            }
            this.main.GetDialogs().StartNewGame(this.newGameSeed);
            this.mtVeryBad = false;
            // The new-game path passes 1 to ExtendHideTimer, the undo and redo paths pass -1 and
            // CloseHelp passes 0.
            this.main.GetPauseMenu().ExtendHideTimer(1);
        }
        public void ShowOptions()
        {
            if (!this.main.GetInteraction().IsInputAllowed())
            {
                return;
            }

            this.AnimateFocus(true, this.OptionsButton, true);
            // OptionsButton opens the load menu.
            this.main.GetDialogs().OpenLoadMenu();
            this.mtVeryBad = false;
        }
        public void ShowStatistics()
        {
            if (!this.main.GetInteraction().IsInputAllowed())
            {
                return;
            }

            this.AnimateFocus(true, this.RulesButton, true);
            // RulesButton opens the options dialog.
            this.main.GetDialogs().OpenOptions();
            this.mtVeryBad = false;
        }
        public void ShowHelp()
        {
            if (!this.main.GetInteraction().IsInputAllowed())
            {
                return;
            }

            this.AnimateFocus(true, this.TutorialButton, true);
            // Options are opened first, then the flow helper starts the tutorial.
            this.main.GetDialogs().OpenOptions();
            this.main.GetScreens(false).ResetFlow().OpenTutorial();
            this.mtVeryBad = false;
        }
        public void ShowAbout()
        {
            if (!this.main.GetInteraction().IsInputAllowed())
            {
                return;
            }

            this.AnimateFocus(true, this.ScoresButton, true);
            // ScoresButton opens statistics.
            this.main.GetDialogs().OpenStatistics();
            this.mtVeryBad = false;
        }
        public void ShowQuit()
        {
            if (!this.main.GetInteraction().IsInputAllowed())
            {
                return;
            }

            this.AnimateFocus(true, this.PauseButton, true);
            // PauseButton pushes the pause screen over the menu.
            this.Screen.PushScreen(global::App.Friends.MainMenuScreen2.PauseScreen, -1);
            this.mtVeryBad = false;
        }
        public void CloseMenu()
        {
            this.HideMenu();
            // Focus state is cleared before the desktop helper is asked to quit with argument 0.
            global::App.DesktopHelper.QuitGame(this.Theme, 0, null);
        }
        public void HideMenu()
        {
            // With no control, mtVeryBad stays false and no frames are waited.
            this.AnimateFocus(false, default(Core.Control), true);
        }
        /// <summary>
        /// Highlights a control before an action. On phones and tablets it stops interaction
        /// outside tutorial games, stores the control's shrunk rectangle and sets mtVeryBad,
        /// optionally presents frames, and with poster true refreshes the status bar panel. It ends
        /// by clearing the board selection and resetting the help index, which phones and tablets
        /// skip when poster is false.
        /// </summary>
        public void AnimateFocus(bool poster, Core.Control thing, bool navigate)
        {
            // Any score warning is dismissed on every platform.
            this.main.GetGameRules().DismissScoreWarning();

            if (global::App.PlatformDetector.IsPhoneOrTablet())
            {
                this.mtVeryBad = false;
                if (!this.main.GetGameRules().Board.vars.TutorialGame)
                {
                    this.main.GetInteraction().Stop();
                }
                if ((thing != null))
                {
                    // Inset vertically by 2 at top and bottom on tablets and by 4 on phones; for
                    // example Y 100 and H 40 become Y 104 and H 32 on a phone.
                    this.mtOldSpacer = thing.GetScreenBounds();
                    if ((global::App.PlatformDetector.IsTabletActive()))
                    {
                        this.mtOldSpacer.Y += 2;
                        this.mtOldSpacer.H -= 4;
                    }
                    else
                    {
                        this.mtOldSpacer.Y += 4;
                        this.mtOldSpacer.H -= 8;
                    }
                    this.mtVeryBad = true;

                    if ((true == navigate))
                    {
                        // Two frames are drawn and presented, then a 0.06 second busy wait, so the
                        // highlighted rectangle is on screen before the caller continues.
                        for (int i = 0; i < 2; i++)
                        {
                            this.main.DrawFrame();
                            this.Theme.PresentBuffers();
                        }

                        global::App.DesktopHelper.BusyWait(0.06f);
                    }
                }

                // On phones and tablets poster false returns here, skipping the panel refresh,
                // ClearPanelSelection and the help index reset; desktop always reaches them.
                if (!poster)
                {
                    return;
                }
                this.main.GetScreens(false).GetDlcFriendsPanel().Refresh();
            }

            this.ClearPanelSelection();
            this.main.GetScreens(false).ResetFlow().ResetHelpIndex();
        }

        public void ClearPanelSelection()
        {
            // Dropping the board makes ResetBoardPositions a no-op until ApplyData sets it again.
            this.activeBoard = null;
            if ((this.Theme.SceneRenderer != null))
            {
                this.Theme.SceneRenderer.ResetViewportToDefault();
            }
        }
        /// <summary>
        /// Per-frame overlay pass; nothing is drawn until the game host exists and has a texture.
        /// </summary>
        public void UpdateTransition(float tva)
        {
            if (((this.main.GameHost == null) || (false == this.main.GameHost.HasTexture())))
            {
                return;
            }

            // Above 0.4, each enabled undo and redo button gets the inverse-blend highlight.
            if ((tva > 0.4f))
            {
                if (((true == (this.UndoButton != null)) && (false == (this.UndoButton.IsDisabled()))))
                {
                    this.DrawButtonHighlight(this.UndoButton);
                }

                if (((true == (this.RedoButton != null)) && (false == (this.RedoButton.IsDisabled()))))
                {
                    this.DrawButtonHighlight(this.RedoButton);
                }
            }

            // Draws the host texture over the rectangle saved by AnimateFocus with the
            // opaque-source alpha blend, then restores the blend mode.
            if ((this.mtVeryBad))
            {
                this.Theme.SceneRenderer.SetBlendMode(global::App.SpriteRenderer.BlendMode.AlphaOpaqueSource);
                this.main.GameHost.SetDimension(this.mtOldSpacer);
                this.Theme.SceneRenderer.BeginSpriteBatch(false);
                this.main.GameHost.Render();
                this.Theme.SceneRenderer.EndSpriteBatch();
                this.Theme.SceneRenderer.ResetBlendMode();
            }
        }
        /// <summary>
        /// Sizes the host to the control's screen bounds and renders it in its own sprite batch
        /// with the inverse blend, resetting the blend mode afterwards.
        /// </summary>
        private void DrawButtonHighlight(Core.Control wig)
        {
            this.Theme.SceneRenderer.SetBlendMode(global::App.SpriteRenderer.BlendMode.OneInverseBlend);
            ref var refc = ref wig.GetScreenBoundsRef();
            this.main.GameHost.SetDimension(refc);
            this.Theme.SceneRenderer.BeginSpriteBatch(false);
            this.main.GameHost.Render();
            this.Theme.SceneRenderer.EndSpriteBatch();
            this.Theme.SceneRenderer.ResetBlendMode();
        }
    }
}
