using E;
using Engine;
using App.Friends;
using App;

namespace Screens
{
    public class UndoCheatScreen : App.Friends.RestartPopupScreen
    {
        private Hud.GameSession2 session;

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
            RestartCurrentButton?.ap();
            RestartPreviousButton?.ap();
            CancelButton?.ap();
            if (UndoCheatRequested)
            {
                TitleText.C("Popup_UndoCheatLevel");
                BodyText.A(global::App.LanguageManager.FetchText("Popup_UndoCheatLevelMessage"));
                BodyText.e(true);
                // The checkbox is bound to the saved ShowUndoPopup setting and writes changes back
                // through OnShowAgainChanged.
                ShowAgainButton.A<bool>(session.GetOptions(false).Misc.ShowUndoPopup, new Core.Control.IndexChangedCallback(this.OnShowAgainChanged));
            }
            else
            {
                if (RestartRequested)
                {
                    // The restart layout needs all three restart buttons; if any is missing, an
                    // internal error is logged and the popup is left unconfigured.
                    if (RestartCurrentButton == null || RestartPreviousButton == null || CancelButton == null)
                    {
                        global::App.Log2.ReportInternalError(null);
                        return;
                    }
                    // The three restart buttons are aligned with OkButton's position, and then OK
                    // and the checkbox are hidden.
                    RestartCurrentButton.C(OkButton.V());
                    RestartPreviousButton.C(OkButton.V());
                    CancelButton.C(OkButton.V());
                    RestartCurrentButton.L();
                    RestartPreviousButton.L();
                    CancelButton.L();
                    OkButton.ap();
                    ShowAgainButton.ap();
                    Dimension area = BodyText.t();
                    // Body text is centred vertically between title and buttons. Example: title at
                    // 100, body from 140 to 300, OK at 360 gives offset (140-100)+(360-300)=100,
                    // so the body Y becomes 150.
                    float offset = (area.Top - TitleText.X()) + (OkButton.V() - area.Bottom);
                    area.Y = TitleText.X() + offset/2f;
                    BodyText.a(in area);
                    TitleText.A(global::App.LanguageManager.FetchText("RestartGame_Title"));
                    BodyText.B(global::App.LanguageManager.FetchText("RestartGame_Msg1")?.ToString() + "\n\n" + global::App.LanguageManager.FetchText("RestartGame_Msg2")?.ToString() + " " + global::App.LanguageManager.FetchText("Game_GameNumberNote")?.ToString());
                    BodyText.e(true);
                    CancelButton.aR();
                }
                else
                {
                    // With neither flag set there is nothing to show, so the popup closes straight
                    // away.
                    Screen.ReplaceState((sbyte) - 1);
                    session.GetCursorHandler().a(true);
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

        /// <summary>
        /// Both flags are cleared before leaving, so the next open starts with no stale mode.
        /// Phones and tablets go back to the in-game menu; other platforms just pop this state.
        /// </summary>
        public void ClearCheatFlags()
        {
            RestartRequested = false;
            UndoCheatRequested = false;
            if (global::App.PlatformDetector.IsPhoneOrTablet())
            {
                Screen.Show(global::App.Friends.MainMenuScreen2.InGameMenuScreen, (object) null);
            }
            else
            {
                Screen.ReplaceState((sbyte) - 1);
            }
            session.GetCursorHandler().a(true);
        }

        private void RestartGame(bool current)
        {
            // The popup is closed first, then the current deal (true) or the previous deal (false)
            // is restarted.
            this.ClearCheatFlags();
            session.GetScreens(false).h().A(current);
        }

        private void OnShowAgainChanged(Core.Control control)
        {
            session.GetOptions(false).Misc.ShowUndoPopup = control.Bm();
        }
    }
}
