/*
 * Shows a pause overlay for the session. Opening it pauses the session's time tracker, attaches a
 * single dismiss control and installs a key filter. Pressing that control, or the P key while the
 * pause screen is shown, runs ResetGameState, which resets the screen flow, closes help and, on
 * phones and tablets, starts a menu transition.
 */
using E;
using Engine;

namespace Screens
{
    public class SessionMenuScreen : App.Friends.PauseScreen
    {
        private Hud.GameSession2 session;

        public override void HandleEvent(Core.ScreenView view)
        {
        }

        public SessionMenuScreen(Hud.GameSession2 gameSession, Core.ScreenHost host) : base(host)
        {
            session = gameSession;
        }

        public override void ApplyData(object data)
        {
            session.GetTimeTracker().Pause(true);
            // Android uses PauseBox as its dismiss control when PauseBox exists; other platforms,
            // or Android without it, use DoneButton.
            if (global::App.PlatformDetector.IsAndroid() && PauseBox != null)
            {
                PauseBox.AttachToParent();
            }
            else if (DoneButton != null)
            {
                DoneButton.AttachToParent();
            }
            // Route key input through HandleKey so the P key can also dismiss the overlay.
            PauseCollection.SetInputFilter(new Core.WindowGroup.InputFilterHandler(this.HandleKey), true);
        }

        public override bool Dispatch(Core.Control control, Core.Control.ControlEvent evt)
        {
            if ((object)control == (object)DoneButton)
            {
                this.ResetGameState();
            }
            else if ((object)control == (object)PauseBox)
            {
                this.ResetGameState();
            }
            else
            {
                return false;
            }
            return true;
        }

        public override void Update()
        {
        }

        public void ResetGameState()
        {
            session.GetScreens(false).ResetFlow().CloseHelp();
            if (global::App.PlatformDetector.IsPhoneOrTablet())
            {
                session.GetPauseMenu().BeginMenuTransition((sbyte) 2);
            }
        }

        private bool HandleKey(global::App.VirtualKey key)
        {
            // P acts only while the pause screen is shown; returning true marks the key as
            // handled.
            if (key == global::App.VirtualKey.KeyP && Screen.IsScreenShown(global::App.Friends.MainMenuScreen2.PauseScreen, false))
            {
                this.ResetGameState();
                return true;
            }
            return false;
        }
    }
}
