/*
 * Shows one popup whose layout depends on two public flags set before ApplyData.
 * UndoCheatRequested shows a message with a show-again checkbox tied to an option.
 * RestartRequested swaps the OK button for three restart choices, and with neither flag set the
 * popup removes itself. Dispatch maps each button to ClearCheatFlags, which resets both flags and
 * leaves the popup, or to RestartGame, which does the same and then passes the chosen restart to
 * the session's screens.
 */
using E;
using Engine;
using App.Friends;
using App;

namespace Screens
{
    public class UndoCheatScreen : App.Friends.RestartPopupScreen
    {
        private Hud.GameSession2 session;

        /// <summary>
        /// Checked before RestartRequested in ApplyData, so if both are set the undo message wins.
        /// </summary>
        public bool UndoCheatRequested;

        public bool RestartRequested;

        public override void Update()
        {
        }

        public override void HandleEvent(Core.ScreenView view)
        {
        }

        public UndoCheatScreen(Hud.GameSession2 gameSession, Core.ScreenHost host) : base(host)
        {
            session = gameSession;
        }

        public override void ApplyData(object data = null)
        {
            // The three restart buttons start hidden in every layout and are shown only by the
            // restart branch.
            RestartCurrentButton?.Hide();
            RestartPreviousButton?.Hide();
            CancelButton?.Hide();
            if (UndoCheatRequested)
            {
                TitleText.SetTextKey("Popup_UndoCheatLevel");
                BodyText.SetTextObject(global::App.LanguageManager.FetchText("Popup_UndoCheatLevelMessage"));
                BodyText.SetShowText(true);
                // The checkbox shows the ShowUndoPopup option, and OnShowAgainChanged writes each
                // change back to it.
                ShowAgainButton.BindValue<bool>(session.GetOptions(false).Misc.ShowUndoPopup, new Core.Control.IndexChangedCallback(this.OnShowAgainChanged));
            }
            else
            {
                if (RestartRequested)
                {
                    // All three restart buttons are required; without them an internal error is
                    // reported and the popup is left with them hidden.
                    if (RestartCurrentButton == null || RestartPreviousButton == null || CancelButton == null)
                    {
                        global::App.Log2.ReportInternalError(null);
                        return;
                    }
                    // Line the three buttons up with OK's top and hide OK and the checkbox, so the
                    // buttons take over that row.
                    RestartCurrentButton.SetTop(OkButton.GetTop());
                    RestartPreviousButton.SetTop(OkButton.GetTop());
                    CancelButton.SetTop(OkButton.GetTop());
                    RestartCurrentButton.Show();
                    RestartPreviousButton.Show();
                    CancelButton.Show();
                    OkButton.Hide();
                    ShowAgainButton.Hide();
                    Dimension area = BodyText.GetBounds();
                    // offset is the space above the body text plus the space below it, and Y is
                    // set to title bottom plus half of that. With title bottom 100, body 120 to
                    // 200 and OK top 260, offset is 20 + 60 = 80 and Y becomes 140.
                    float offset = (area.Top - TitleText.GetBottom()) + (OkButton.GetTop() - area.Bottom);
                    area.Y = TitleText.GetBottom() + offset/2f;
                    BodyText.SetBounds(in area);
                    TitleText.SetTextObject(global::App.LanguageManager.FetchText("RestartGame_Title"));
                    // Joins the two restart messages with a blank line and appends the game number
                    // note after a space; a missing text adds nothing, since a null ?.ToString()
                    // concatenates as empty.
                    BodyText.SetTextNoLookup(global::App.LanguageManager.FetchText("RestartGame_Msg1")?.ToString() + "\n\n" + global::App.LanguageManager.FetchText("RestartGame_Msg2")?.ToString() + " " + global::App.LanguageManager.FetchText("Game_GameNumberNote")?.ToString());
                    BodyText.SetShowText(true);
                    CancelButton.SetDefault();
                }
                else
                {
                    // With no flag set there is nothing to show, so the popup is popped and the
                    // cursor menu reopened.
                    Screen.PopScreen((sbyte) - 1);
                    session.GetCursorHandler().OpenMenu(true);
                }
            }
        }

        public override bool Dispatch(Core.Control control, Core.Control.ControlEvent evt)
        {
            if ((object)control == (object)OkButton)
            {
                this.ClearCheatFlags();
                return true;
            }
            if ((object)control == (object)RestartCurrentButton)
            {
                this.RestartGame(true);
                return true;
            }
            if ((object)control == (object)RestartPreviousButton)
            {
                this.RestartGame(false);
                return true;
            }
            if ((object)control == (object)CancelButton)
            {
                this.ClearCheatFlags();
                return true;
            }
            return false;
        }

        public void ClearCheatFlags()
        {
            // Clearing both flags means a later ApplyData without new flags closes the popup at
            // once.
            RestartRequested = false;
            UndoCheatRequested = false;
            // Phones and tablets go to the in-game menu screen, while other platforms just pop
            // this popup; both then reopen the cursor menu.
            if (global::App.PlatformDetector.IsPhoneOrTablet())
            {
                Screen.OpenScreen(global::App.Friends.MainMenuScreen2.InGameMenuScreen, (object) null);
            }
            else
            {
                Screen.PopScreen((sbyte) - 1);
            }
            session.GetCursorHandler().OpenMenu(true);
        }

        private void RestartGame(bool current)
        {
            // Flags are cleared and the popup left before the restart is requested; current is
            // true for RestartCurrentButton and false for RestartPreviousButton.
            this.ClearCheatFlags();
            session.GetScreens(false).IsVisible().GetController(current);
        }

        private void OnShowAgainChanged(Core.Control control)
        {
            session.GetOptions(false).Misc.ShowUndoPopup = control.IsChecked();
        }
    }
}
