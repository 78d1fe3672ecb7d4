/*
 * Turns keyboard commands and menu requests into actions on the current GameSession2 and its stack
 * of message windows. HandleCommand filters a key through tutorial, platform, window and input
 * checks, then picks an action by the Ctrl and Shift state and calls one of the public methods.
 * Most panel openers share one pattern: they call NextState().GetController(false) on the
 * session's screens, pause the time tracker, then either show the panel on a fresh window stack or
 * open it in the stack already shown. ReturnToMenu decides whether the game counts as finished,
 * tears down play, tutorial and timers, and pushes the main menu screen.
 */
using System;


using App;
using App.Friends;
using Core;


namespace Hud
{
    /// <summary>
    /// Caches the session and its message window manager when constructed and uses both in every
    /// method.
    /// </summary>
    public class MenuController
    {
        /// <summary>
        /// Reasons passed to ReturnToMenu; each named value maps to finished or not finished there,
        /// and Unknown or any other value is logged as an error and treated as not finished.
        /// </summary>
        public enum ReturnReason : int
        {
            Unknown = 0,
            Finished = 1,
            Abandoned = 2,
            Reset = 3,
            RestartNormal = 4,
            Forfeit = 5,
            Quit = 6,
            Exit = 7,
            Lose = 8,
            NormalReturn = 9,
            Cancelled = 10,
            Retired = 11,
            Closed = 12,
        }


        #region Public Constants.

        public const VirtualKey DefaultCommand = VirtualKey.KeyR;

        #endregion Public Constants.



        #region Private variables.

        private GameSession2 game;
        private MessageWindowManager messageWindows;

        #endregion Private variables.



        #region Constructor and destructor.

        /// <summary>
        /// The window manager is fetched once here, so later methods use this same instance rather
        /// than fetching it again.
        /// </summary>
        public MenuController(
            GameSession2 session)
        {
            game = session;

            Log2.Assert(game != null, "No game.");

            messageWindows = game.GetWindows(false);

            Log2.Assert(messageWindows != null, "No mwin.");
        }

        #endregion Constructor and destructor.



        #region Public methods.

        /// <summary>
        /// Closes any open window stack first, so the requested screen becomes the only one pushed.
        /// </summary>
        public void ShowPanel(
            ScreenId screen)
        {
            if (messageWindows.IsOpen())
            {
                messageWindows.CloseManager();
            }

            messageWindows.PushScreen(screen, -1);
        }

        /// <summary>
        /// Process input buttons.
        /// </summary>
        /// <param name="key">Button</param>
        /// <returns>true if was a valid button and used</returns>
        public bool HandleCommand(VirtualKey key)
        {
            // While the tutorial plays, only Escape is handled, returning to the menu with Quit;
            // every other key is reported as unused.
            if (game.GetTutorial().IsPlaying())
            {
                if (key == VirtualKey.Escape)
                {
                    ReturnToMenu(MenuController.ReturnReason.Quit);
                    return true;
                }
                else
                {
                    return false;
                }
            }


            // Keyboard commands are never handled on phones and tablets.
            if (PlatformDetector.IsPhoneOrTablet())
            {
                return false;
            }

            // With windows open, keys are rejected until the transitions report IsWhiteReady.
            if (messageWindows.IsOpen())
            {
                if (!game.GetTransitions().IsWhiteReady())
                {
                    messageWindows.IsPopupOn();
                    return false;
                }
            }

            if (!game.GetInteraction().IsInputAllowed())
            {
                return false;
            }


            // Ctrl alone selects new game, undo and decks; digit keys 1 to 9 give decks 0 to 8 and
            // digit 0 gives deck 9.
            if (game.Game.IsCtrlHeld() && !game.Game.IsShiftHeld())
            {
                if (key == VirtualKey.KeyN) { StartNewGame(); return true; }
                else if (key == VirtualKey.KeyZ) { Undo(); return true; }
                else if (key == VirtualKey.Digit1) { SwitchDeck(0); return true; }
                else if (key == VirtualKey.Digit2) { SwitchDeck(1); return true; }
                else if (key == VirtualKey.Digit3) { SwitchDeck(2); return true; }
                else if (key == VirtualKey.Digit4) { SwitchDeck(3); return true; }
                else if (key == VirtualKey.Digit5) { SwitchDeck(4); return true; }
                else if (key == VirtualKey.Digit6) { SwitchDeck(5); return true; }
                else if (key == VirtualKey.Digit7) { SwitchDeck(6); return true; }
                else if (key == VirtualKey.Digit8) { SwitchDeck(7); return true; }
                else if (key == VirtualKey.Digit9) { SwitchDeck(8); return true; }
                else if (key == VirtualKey.Digit0) { SwitchDeck(9); return true; }
            }
            else if (game.Game.IsCtrlHeld() && game.Game.IsShiftHeld())
            {
                // Ctrl with Shift handles only Z, for redo; any other key falls through to return
                // false.
                if (key == VirtualKey.KeyZ) { Redo(); return true; }
            }
            else if (game.Game.IsShiftHeld())
            {
                if (key == VirtualKey.KeyD) { ChooseDeck(); return true; }
                else if (key == VirtualKey.KeyB) { ChooseSet(); return true; }
            }
            else
            {
                // With no modifier, digit keys give camera slots the same way as decks: 1 gives 0
                // and 0 gives 9.
                if (key == VirtualKey.KeyR) { OpenOptions(); return true; }
                else if (key == VirtualKey.Digit1) { SetSlot(0); return true; }
                else if (key == VirtualKey.Digit2) { SetSlot(1); return true; }
                else if (key == VirtualKey.Digit3) { SetSlot(2); return true; }
                else if (key == VirtualKey.Digit4) { SetSlot(3); return true; }
                else if (key == VirtualKey.Digit5) { SetSlot(4); return true; }
                else if (key == VirtualKey.Digit6) { SetSlot(5); return true; }
                else if (key == VirtualKey.Digit7) { SetSlot(6); return true; }
                else if (key == VirtualKey.Digit8) { SetSlot(7); return true; }
                else if (key == VirtualKey.Digit9) { SetSlot(8); return true; }
                else if (key == VirtualKey.Digit0) { SetSlot(9); return true; }
                else if (key == VirtualKey.KeyO) { OpenLoadMenu(); return true; }
                else if (key == VirtualKey.KeyP) { OpenPreferences(); return true; }
                else if (key == VirtualKey.KeyA) { ShowTextPopup(); return true; }
                else if (key == VirtualKey.KeyS) { OpenStatistics(); return true; }
                else if (key == VirtualKey.KeyW) { ToggleMouseButtons(); return true; }
                else if (key == VirtualKey.Tab) { game.GetGameRules().TryAutoMove2(); return true; }
                else if (key == VirtualKey.KeyF) { game.GetGameRules().TryDrawStock(); return true; }
                else if (key == VirtualKey.Escape) { ReturnToMenu(MenuController.ReturnReason.Exit); return true; }
            }


            return false;
        }

        /// <summary>
        /// When a seed is passed, user options are not saved and the new board is flagged as
        /// started from a seed.
        /// </summary>
        public void StartNewGame(
            uint? seed = null)
        {
            bool wasOpen = false;

            // On desktop an open top screen is popped and remembered, so the cursor menu can be
            // hidden after the deal.
            if (PlatformDetector.IsDesktopOrUnset())
            {
                if (messageWindows.IsOpen())
                {
                    messageWindows.PopScreen(-1);
                    wasOpen = true;
                }
            }


            if (!seed.HasValue)
            {
                game.GetUserOptions(false).SaveAll();
            }

            game.GetStatsConverter().RecordPlay(false, true, 0);

            game.GetTransitions().Cleanup(0);
            game.GetScreens(false).NextState().GetController(true);

            // Interaction is stopped before the new deal and resumed only after state, timer and
            // score are reset.
            game.GetInteraction().Stop();
            game.GetGameRules().NewGame(true, seed);

            game.SetGameState(GameSession2.GameState.Playing);

            game.GetTimeTracker().Start();

            game.GetScoreboard().ResetScore();

            game.GetInteraction().Resume();

            if (seed.HasValue)
            {
                game.GetGameRules().Board.vars.GameStartedWithSeed = true;
            }

            game.GetGestures().ResetDelay();

            if (PlatformDetector.IsDesktopOrUnset())
            {
                if (wasOpen)
                {
                    game.GetCursorHandler().HideMenu();
                }
            }
        }

        /// <summary>
        /// Does nothing while the board is paused or rules are locked.
        /// </summary>
        public void Undo()
        {
            if (game.GetGameRules().Board.isPaused) { return; }
            if (game.GetGameRules().IsLocked()) { return; }


            {
                // Only a blocked undo with undo level 1, the undo popup enabled, no window open
                // and a game in play shows the popup instead of undoing; every other case,
                // including CanUndo false without blocked, goes on to Undo.
                if (!game.GetGameRules().CanUndo(out bool blocked))
                {
                    if (blocked)
                    {
                        if (game.GetOptions(false).Misc.UndoLevel == 1)
                        {
                            if (game.GetOptions(false).Misc.ShowUndoPopup)
                            {
                                if (!messageWindows.IsOpen())
                                {
                                    if (game.GetGameState() == GameSession2.GameState.Playing)
                                    {
                                        // The flag is set on the popup panel before the popup
                                        // screen is pushed, so the panel knows the request came
                                        // from undo.
                                        game.GetScreens(false).GetPopupPanel().UndoCheatRequested = true;

                                        messageWindows.PushScreen(MainMenuScreen2.PopupScreen, -1);

                                        return;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            game.GetGameRules().Undo();
        }

        /// <summary>
        /// Same pause and lock guards as Undo, with no popup path.
        /// </summary>
        public void Redo()
        {
            if (game.GetGameRules().Board.isPaused) { return; }
            if (game.GetGameRules().IsLocked()) { return; }


            game.GetGameRules().Redo();
        }

        public void OpenDialog()
        {
            // Asks the helper to quit the game with exit code 0.
            DesktopHelper.QuitGame(game.GetGame(), 0, null);
        }

        /// <summary>
        /// Returns false only when a normal return or normal restart is refused; every other path
        /// returns true, including the early exit from the finish screen.
        /// </summary>
        public bool ReturnToMenu(
            MenuController.ReturnReason reason)
        {
            if (reason == MenuController.ReturnReason.NormalReturn || reason == MenuController.ReturnReason.RestartNormal)
            {
                if (!game.GetGameRules().IsNotInFullSet())
                {
                    Log2.NoteWarning("Not returning to menu as not a normal game.");
                    return false;
                }
            }

            bool finished = false;

            switch (reason)
            {
                case MenuController.ReturnReason.Finished:
                case MenuController.ReturnReason.Reset:
                case MenuController.ReturnReason.RestartNormal:
                case MenuController.ReturnReason.Exit:
                case MenuController.ReturnReason.Lose:
                case MenuController.ReturnReason.NormalReturn:
                    finished = true;
                    break;
                case MenuController.ReturnReason.Abandoned:
                case MenuController.ReturnReason.Forfeit:
                case MenuController.ReturnReason.Quit:
                case MenuController.ReturnReason.Cancelled:
                case MenuController.ReturnReason.Retired:
                case MenuController.ReturnReason.Closed:
                    finished = false;
                    break;
                default:
                    Log2.Error("Unknown return type " + reason.ToString() + ".");
                    finished = false;
                    break;
            }

            // A reason mapped to finished still counts as not finished when IsNotInFullSet is
            // false; for example Exit in that state skips CompleteTurn below.
            if (finished)
            {
                if (!game.GetGameRules().IsNotInFullSet())
                {
                    finished = false; // As was not result of a game being finished.
                }
            }


            if (!game.GetGame().IsMouseVisibleNow())
            {
                game.GetGame().ShowMouse();
            }

            if (PlatformDetector.SupportsFullscreen())
            {
                game.DisableCursorLock();
            }

            
            if (messageWindows.IsOpen())
            {
                // From the finish screen the finish panel handles the exit and the method returns
                // without the reset steps below.
                if (messageWindows.GetScreen() == MainMenuScreen2.FinishScreen)
                {
                    game.GetScreens(false).GetFinishPanel().Exit();
                    return true;
                }
                else if (messageWindows.GetScreen().IsSet())
                {
                    messageWindows.PopScreen(-1);
                }
                else
                {
                    messageWindows.CloseManager();
                }
            }





            // The start source is read once before ExitPlayer and reused for the Teardown and
            // videos checks further down; any value other than None cancels the finished result.
            RecordingPlayer.StartFrom startFrom = game.GetTutorial().GetStartFrom(false);
            if (startFrom != RecordingPlayer.StartFrom.None)
            {
                finished = false;
            }
            game.GetTutorial().ExitPlayer(false);

            if (PlatformDetector.IsPhoneOrTablet())
            {
                game.GetScreens(false).IsVisible().AnimateFocus(true, null, false);
            }

            game.GetInteraction().Stop();


            game.GetTimeTracker().RefreshTime(true);


            // A turn is completed only for a finished game, before the rules are reset.
            if (finished)
            {
                game.GetGameRules().CompleteTurn();
            }

            game.GetGameRules().ResetGame();

            game.GetGameRules().ClearDealHooks();

            game.GetTransitions().Cleanup(0);

            game.GetTimeTracker().Deactivate();

            game.SetGameState(GameSession2.GameState.MainMenu);

            if (startFrom != RecordingPlayer.StartFrom.None)
            {
                game.GetTutorial().Teardown();
            }




            // The main menu screen is pushed after the game state is MainMenu, and the videos
            // screen is opened on top only when the tutorial had started from the menu.
            messageWindows.PushScreen(MainMenuScreen2.MainScreen, -1);

            game.UpdateClearColour(false);


            if (startFrom == RecordingPlayer.StartFrom.Menu)
            {
                messageWindows.OpenScreen(MainMenuScreen2.VideosScreen);
            }


            return true;
        }

        /// <summary>
        /// Phones and tablets open the cursor menu; desktop shows the in-game menu panel, or logs
        /// an error if windows are already open.
        /// </summary>
        public void ToggleMenuWindow()
        {
            if (PlatformDetector.IsPhoneOrTablet())
            {
                game.GetCursorHandler().OpenMenu(true);
            }
            else
            {
                if (messageWindows.IsOpen())
                {
                    Log2.Error("Mwin already on");
                }
                else
                {
                    ShowPanel(MainMenuScreen2.InGameMenuScreen);
                }
            }
        }

        /// <summary>
        /// Slot 10 pauses timing and opens the camera panel; any other non-negative slot becomes
        /// the current camera view; negative slots do nothing; phones and tablets return at once.
        /// </summary>
        public void SetSlot(
            short slot)
        {
            #region Not available without keyboard for mobile.

            if (PlatformDetector.IsPhoneOrTablet())
            {
                return;
            }

            #endregion



            if (slot == 10)
            {
                game.GetScreens(false).NextState().GetController(false);
                game.GetTimeTracker().Pause();

                ShowPanel(OptionsMenu.CameraKey);

                // Both branches apply the camera view and update the camera after changing the
                // options.
                game.GetEffects()?.ApplyCameraView(-1);
                game.UpdateCamera(false);
            }
            else if (slot >= 0)
            {
                game.GetEffects().Options.Current = slot;

                game.GetEffects()?.ApplyCameraView(-1);
                game.UpdateCamera(false);
            }
        }

        /// <summary>
        /// Index 99 pauses timing and opens the profile panel instead of switching.
        /// </summary>
        public void SwitchDeck(
            short index)
        {
            game.GetScreens(false).NextState().GetController(false);


            if (index == 99)
            {
                game.GetTimeTracker().Pause();
                OpenProfile();

                return;
            }


            if (game.GetTrackerPanel() == null)
            {
                return;
            }


            // The wait message is shown before the bounds checks, so it also appears for an index
            // out of range.
            game.GetGame().ShowMessage("Please wait...", TextLabel.VerticalAnchor.Middle, 1);


            #region Mobile.

            // Mobile checks the index against the board entries list and desktop against
            // boardCount; for example index 9 with boardCount 5 changes nothing after the message.
            if (PlatformDetector.IsPhoneOrTablet())
            {
                if (game.GetTrackerPanel().boardEntries != null)
                {
                    if (index >= 0 && index < game.GetTrackerPanel().boardEntries.Count)
                    {
                        game.GetTrackerPanel().SetSelectedBoard(index);

                        game.GetScreens(false).GetOptionsMenu().GetBoardsPanel(false).RefreshBoards();
                    }
                }
            }

            #endregion







            #region Desktop.

            else if (PlatformDetector.IsDesktopOrUnset())
            {
                if (index >= 0 && index < game.GetTrackerPanel().boardCount)
                {
                    game.GetTrackerPanel().SetDesktopSet(index);

                    game.GetScreens(false).GetOptionsMenu().GetBoardsPanel(false).RefreshBoards();
                }
            }

            #endregion
        }

        /// <summary>
        /// On desktop this returns while the transitions report IsWhiteReady.
        /// </summary>
        public void OpenOptions()
        {
            if (PlatformDetector.IsDesktopOrUnset())
            {
                if (game.GetTransitions().IsWhiteReady())
                {
                    return;
                }
            }


            game.GetScreens(false).NextState().GetController(false);
            game.GetTimeTracker().Pause();


            // Opens the help screen, either on a fresh stack or inside the stack already shown.
            if (!messageWindows.IsOpen())
            {
                this.ShowPanel(MainMenuScreen2.HelpScreen);
            }
            else
            {
                messageWindows.OpenScreen(MainMenuScreen2.HelpScreen);
            }
        }

        /// <summary>
        /// Same guard and pattern as OpenOptions, for the scores screen.
        /// </summary>
        public void OpenStatistics()
        {
            if (PlatformDetector.IsDesktopOrUnset())
            {
                if (game.GetTransitions().IsWhiteReady())
                {
                    return;
                }
            }


            game.GetScreens(false).NextState().GetController(false);
            game.GetTimeTracker().Pause();


            if (!messageWindows.IsOpen())
            {
                this.ShowPanel(MainMenuScreen2.ScoresScreen);
            }
            else
            {
                messageWindows.OpenScreen(MainMenuScreen2.ScoresScreen);
            }
        }

        /// <summary>
        /// Opens the keys panel, with no platform or transition guard.
        /// </summary>
        public void OpenCredits()
        {
            game.GetScreens(false).NextState().GetController(false);
            game.GetTimeTracker().Pause();


            if (!messageWindows.IsOpen())
            {
                ShowPanel(OptionsMenu.KeysKey);
            }
            else
            {
                messageWindows.OpenScreen(OptionsMenu.KeysKey);
            }
        }

        public void OpenPreferences()
        {
            game.GetScreens(false).NextState().GetController(false);
            game.GetTimeTracker().Pause();


            // With windows already open, only phones and tablets act, by showing the quit option;
            // desktop does nothing more.
            if (!messageWindows.IsOpen())
            {
                this.ShowPanel(MainMenuScreen2.PauseScreen);
            }
            else
            {
                if (PlatformDetector.IsPhoneOrTablet()) // Mobile.
                {
                    game.GetScreens(false).IsVisible().ShowQuit();
                }
            }
        }

        /// <summary>
        /// Only for a user deck, and only in play with no window or popup up.
        /// </summary>
        public void ChooseDeck()
        {
            // A deck is looked up by the current desktop deck name; if none is found nothing
            // happens.
            CardsCore.Cards.DeckEntry deck = game.GetCards().FindDeck(game.GetDecksSettings().Options.CurDeckNameDesktop);

            if (deck != null)
            {
                if (deck.IsBuiltIn()) { return; }


                if (messageWindows.IsOpen() || messageWindows.IsPopupOn() || game.GetGameState() != GameSession2.GameState.Playing) { return; }


                game.GetScreens(false).NextState().GetController(false);
                game.GetTimeTracker().Pause();


                this.ShowPanel(DeckScreens.DeckGenTabId);
            }
        }

        /// <summary>
        /// Opens the set editor only on desktop, with no window or popup shown, a game in play and
        /// a tracker panel.
        /// </summary>
        public void ChooseSet()
        {
            #region Mobile.

            if (PlatformDetector.IsPhoneOrTablet()) { return; }

            #endregion




            #region Desktop.

            if (messageWindows.IsOpen() || messageWindows.IsPopupOn() || game.GetGameState() != GameSession2.GameState.Playing || game.GetTrackerPanel() == null)
            {
                return;
            }

            // The current set index must lie from 9 up to boardCount - 1; for example 12 with
            // boardCount 15 opens the editor and 3 returns.
            if (game.GetTrackerPanel().setOptions.CurSetDesktop < 9 || game.GetTrackerPanel().setOptions.CurSetDesktop >= game.GetTrackerPanel().boardCount)
            {
                return;
            }

            game.GetScreens(false).NextState().GetController(false);
            game.GetTimeTracker().Pause();

            this.ShowPanel(OptionsMenu.EditKey);

            #endregion
        }

        public void ShowTextPopup()
        {
            if (game.GetTransitions().IsWhiteReady())
            {
                return;
            }


            if (messageWindows.IsPopupOn() || game.GetGameState() != GameSession2.GameState.Playing) { return; }


            // The autoplay change gives back the text shown in the toast.
            game.GetScreens(false).CurrentState().TryChangeAutoplay(out string text);


            // A window manager opened here is closed again after the toast; one that was already
            // open is left open.
            bool wasOpen = false;
            if (messageWindows.IsOpen())
            {
                wasOpen = true;
            }
            else
            {
                messageWindows.Open(true);
            }


            messageWindows.ShowToast((string)null, text, 1.0, false);
            text = null;


            if (!wasOpen)
            {
                messageWindows.CloseManager();
            }
        }

        /// <summary>
        /// Only with no window or popup shown and a game in play, so the manager is always opened
        /// here and closed after the toast.
        /// </summary>
        public void ToggleMouseButtons()
        {
            if (game.GetTransitions().IsWhiteReady())
            {
                return;
            }

            if (messageWindows.IsOpen() || messageWindows.IsPopupOn() || game.GetGameState() != GameSession2.GameState.Playing) { return; }


            game.GetOptions(false).Misc.SwapMouseButtons = !game.GetOptions(false).Misc.SwapMouseButtons;


            messageWindows.Open(true);


            // The toast text comes from the option's new value.
            if (game.GetOptions(false).Misc.SwapMouseButtons)
            {
                messageWindows.ShowToast((LocalizedText)null, LanguageManager.FetchText("Game_MouseButtonsSwapped"), 1.0, false);
            }
            else
            {
                messageWindows.ShowToast((LocalizedText)null, LanguageManager.FetchText("Game_MouseButtonsNormal"), 1.0, false);
            }


            messageWindows.CloseManager();
        }

        /// <summary>
        /// Opens the lights panel only on desktop and only when no windows are shown, though timing
        /// is paused in either case.
        /// </summary>
        public void OpenRules()
        {
            #region Not available without keyboard for mobile.

            if (PlatformDetector.IsPhoneOrTablet())
            {
                return;
            }

            #endregion



            game.GetScreens(false).NextState().GetController(false);
            game.GetTimeTracker().Pause();


            #region MWin not on.

            if (!messageWindows.IsOpen())
            {
                this.ShowPanel(OptionsMenu.LightsKey);
            }

            #endregion
        }

        /// <summary>
        /// Opens the cards deck tab, either on a fresh stack or inside the one already shown.
        /// </summary>
        public void OpenShop()
        {
            game.GetScreens(false).NextState().GetController(false);
            game.GetTimeTracker().Pause();


            #region MWin not on.

            if (!messageWindows.IsOpen())
            {
                this.ShowPanel(DeckScreens.CardsDeckTabId);
            }

            #endregion



            #region MWin already on.

            else
            {
                messageWindows.OpenScreen(DeckScreens.CardsDeckTabId);
            }

            #endregion
        }

        /// <summary>
        /// On phones and tablets this returns while the transitions report IsWhiteReady; desktop
        /// has no such guard.
        /// </summary>
        public void OpenLoadMenu()
        {
            if (PlatformDetector.IsPhoneOrTablet())
            {
                if (game.GetTransitions().IsWhiteReady())
                {
                    return;
                }
            }


            game.GetScreens(false).NextState().GetController(false);
            game.GetTimeTracker().Pause();


            #region MWin not on.

            if (!messageWindows.IsOpen())
            {
                this.ShowPanel(OptionsMenu.OptionsKey);
            }

            #endregion



            #region MWin already on.

            else
            {
                messageWindows.OpenScreen(OptionsMenu.OptionsKey);
            }

            #endregion
        }

        /// <summary>
        /// Opens the settings panel only when no windows are shown, though timing is paused in
        /// either case.
        /// </summary>
        public void OpenProfile()
        {
            game.GetScreens(false).NextState().GetController(false);
            game.GetTimeTracker().Pause();


            #region MWin not on.

            if (!messageWindows.IsOpen())
            {
                this.ShowPanel(OptionsMenu.SettingsKey);
            }

            #endregion
        }

        /// <summary>
        /// Same pattern as OpenProfile, for the startup panel.
        /// </summary>
        public void OpenLeaderboard()
        {
            game.GetScreens(false).NextState().GetController(false);
            game.GetTimeTracker().Pause();


            #region MWin not on.

            if (!messageWindows.IsOpen())
            {
                this.ShowPanel(OptionsMenu.StartupKey);
            }

            #endregion
        }

        #endregion Public methods.
    }
}
