/*
 * Drives an on-screen playback panel for the session's tutorial. Its buttons pause and resume the
 * tutorial, restart it, step its speed level up or down and set whether it repeats, while a fade
 * level tints the chain of controls starting at ControlsBackground. ApplyData syncs the controls
 * from the tutorial's state and arms a six-second idle timer. Update, run each fixed step, then
 * fades the controls out while the pointer is idle and back in when it moves, hiding or showing
 * the mouse on desktop. Button presses arrive through Dispatch, which routes them to the helper
 * methods.
 */
using E;
using System;
using Engine;
using App.Friends;

namespace Screens
{
    public class MusicPlayerScreen : App.Friends.PlayerScreen
    {
        public const float DefaultVolume = 0.75f;

        /// <summary>
        /// Source of the tutorial these buttons drive, the game's fixed step and the dialogs used
        /// to leave the screen.
        /// </summary>
        private Hud.GameSession2 session;

        /// <summary>
        /// Current alpha applied to the controls, kept between 0 (fully faded) and 0.75 by the
        /// clamps in Update.
        /// </summary>
        private float fadeLevel;

        /// <summary>
        /// Time after which idle fading may begin; null means no fade is pending, which sends
        /// Update down the fade-in path.
        /// </summary>
        private DateTime? fadeStartTime;

        private const double FadeDelaySeconds = 6;

        /// <summary>
        /// Alpha lost per second of fixed-step time while fading out, so a full 0.75 reaches 0
        /// after about 2.25 seconds of steps.
        /// </summary>
        private const float FadeOutRate = 0.333f;

        private const float FadeInRate = 2;

        public MusicPlayerScreen(Hud.GameSession2 gameSession, Core.ScreenHost host) : base(host)
        {
            session = gameSession;
            fadeLevel = DefaultVolume;
            return;
        }

        public override void ApplyData(object data)
        {
            // Sync the loop checkbox from the tutorial's repeat state so it matches before the
            // user touches it.
            LoopButton.SetChecked2(session.GetTutorial().IsRepeating(), false);
            SpeedLabel.ClearImage();
            // A null event makes both helpers only refresh the play/pause label and the speed
            // buttons' enabled state from the tutorial, without changing the tutorial itself.
            this.TogglePlayPause((Core.Control.ControlEvent) null, 0, 0);
            this.ChangeTrack((Core.Control.ControlEvent) null, 0, 0);
            if ((object)Controls2Background != null)
            {
                // Controls2Background heads a linked chain, and every control in that chain is
                // hidden.
                for (Core.Control control = Controls2Background; control != null; control = control.GetNextItemLink())
                {
                    control.Hide();
                }
            }
            // Arm the idle timer six seconds out and start fully visible, so the controls show on
            // entry and fade only if the pointer then stays idle.
            fadeStartTime = new DateTime?(DateTime.Now.AddSeconds(6));
            fadeLevel = DefaultVolume;
            this.ApplyVolume();
            // Only on phones and tablets in portrait with a vertical scale other than 1,
            // DoneButton is fitted inside the title's screen bounds; with scale 2 its top becomes
            // title Y + 12 and its height title H - 20.
            if (global::App.PlatformDetector.IsPhoneOrTablet() && Theme.IsPortraitNow() && Theme.ViewportManager.pointScaleY != 1f)
            {
                Dimension titleArea = TitleLabel.GetScreenBounds();
                DoneButton.SetTop(titleArea.Y + 6f*Theme.ViewportManager.pointScaleY);
                DoneButton.SetHeight(titleArea.H - 10f*Theme.ViewportManager.pointScaleY);
            }
            // Point the tutorial at the title and view area, then hide the view area.
            session.GetTutorial().SetDisplayTarget(TitleLabel, ViewArea, 0f, 0f);
            ViewArea.Hide();
            DoneButton.AttachToParent();
            return;
        }

        public override void Update()
        {
            // Fade-out path needs a positive level, an armed timer that has expired and no pointer
            // activity. Once the level hits 0 neither branch runs until the pointer becomes
            // active, so the controls stay hidden.
            if (fadeLevel > 0f && fadeStartTime.HasValue && DateTime.Now >= fadeStartTime && !Screen.IsPointerActive())
            {
                if (ControlsBackground != null)
                {
                    // On desktop a mouse resting over the controls holds the fade; the timer stays
                    // expired, so fading resumes as soon as the mouse leaves. Phones and tablets
                    // skip this test.
                    if (global::App.PlatformDetector.IsPhoneOrTablet() || !Screen.IsMouseOver(in ControlsBackground.Bounds2, default(Dimension?)))
                    {
                        fadeLevel = fadeLevel - FadeOutRate*session.GetGame().FixedStepSeconds;
                        if (fadeLevel < 0f)
                        {
                            fadeLevel = 0f;
                        }
                        this.ApplyVolume();
                        // Hide the desktop mouse while fading so it disappears together with the
                        // controls.
                        if (global::App.PlatformDetector.IsDesktopOrUnset() && ((global::App.AppGame) session.GetGame()).IsMouseVisibleNow())
                        {
                            ((global::App.AppGame) session.GetGame()).HideMouse();
                        }
                    }
                }
            }
            else if (!fadeStartTime.HasValue || Screen.IsPointerActive())
            {
                // Fade-in path runs when the timer was cleared or the pointer is active. The level
                // rises 2 per second of step time, from 0 to 0.75 in 0.375 seconds. Only once it
                // is full is the timer rearmed six seconds ahead, so continued activity keeps
                // pushing the fade back.
                if (fadeLevel < 0.75f)
                {
                    fadeLevel = fadeLevel + 2f*session.GetGame().FixedStepSeconds;
                    if (fadeLevel > 0.75f)
                    {
                        fadeLevel = 0.75f;
                    }
                    this.ApplyVolume();
                }
                else
                {
                    fadeStartTime = new DateTime?(DateTime.Now.AddSeconds(6));
                }
                // The desktop mouse is shown again whenever the fade-in path runs.
                if (global::App.PlatformDetector.IsDesktopOrUnset() && !((global::App.AppGame) session.GetGame()).IsMouseVisibleNow())
                {
                    ((global::App.AppGame) session.GetGame()).ShowMouse();
                }
            }
            return;
        }

        public override bool Dispatch(Core.Control control, Core.Control.ControlEvent evt)
        {
            // Each recognised button is handled and reported as consumed with true; any other
            // control returns false so it can be handled elsewhere.
            if ((object)control == (object)PlayButton)
            {
                this.TogglePlayPause(evt, 0, 0);
            }
            else
            {
                if ((object)control == (object)RestartButton)
                {
                    this.StopPlayback();
                }
                else
                {
                    if ((object)control == (object)SlowerButton)
                    {
                        this.ChangeTrack(evt, -1, 0);
                    }
                    else
                    {
                        if ((object)control == (object)FasterButton)
                        {
                            this.ChangeTrack(evt, 1, 0);
                        }
                        else
                        {
                            if ((object)control == (object)LoopButton)
                            {
                                // Copies the loop checkbox's new state into the tutorial's repeat
                                // setting.
                                this.PlaySelectedTrack();
                            }
                            else
                            {
                                // DoneButton leaves the screen through ShowMusicMenu.
                                if ((object)control != (object)DoneButton)
                                {
                                    return false;
                                }
                                this.ShowMusicMenu();
                            }
                        }
                    }
                }
            }
            return true;
        }

        public void ApplyVolume()
        {
            if (ControlsBackground == null)
            {
                return;
            }
            // Walk the chain from ControlsBackground. Hidden controls are skipped and keep their
            // old alpha, so a control shown later picks up the level only at the next call.
            for (Core.Control control = ControlsBackground; control != null; control = control.GetNextItemLink())
            {
                if (!control.IsShown())
                {
                    continue;
                }
                control.SetTintAlpha2(fadeLevel);
            }
            return;
        }

        public override void HandleEvent(Core.ScreenView view)
        {
        }

        /// <summary>
        /// Clearing the timer sends Update down the fade-in path on its next call, which restores
        /// full visibility and then rearms the timer.
        /// </summary>
        public void ResetFadeTimer()
        {
            fadeStartTime = default(DateTime?);
            return;
        }

        public void TogglePlayPause(Core.Control.ControlEvent evt, int step, int extra)
        {
            // Only a real button event toggles the pause; a null event just refreshes the label.
            // The label offers the opposite action: the play text while paused, the pause text
            // while running.
            if (evt != null)
            {
                session.GetTutorial().TogglePause();
            }
            if (PlayButton != null)
            {
                if (session.GetTutorial().IsPaused())
                {
                    PlayButton.SetTextKey("Misc_MediaPlay");
                }
                else
                {
                    PlayButton.SetTextKey("Misc_MediaPause");
                }
            }
            return;
        }

        public void StopPlayback()
        {
            // Restart the tutorial, then refresh the label and speed buttons so they reflect its
            // state after the restart.
            session.GetTutorial().RestartPlayback();
            this.TogglePlayPause((Core.Control.ControlEvent) null, 0, 0);
            this.ChangeTrack((Core.Control.ControlEvent) null, 0, 0);
            return;
        }

        public void ChangeTrack(Core.Control.ControlEvent evt, int step, int extra)
        {
            // step is the signed change in speed level (-1 from SlowerButton, +1 from
            // FasterButton), cast to sbyte; a null event only refreshes the buttons.
            if (evt != null)
            {
                session.GetTutorial().ChangeSpeedBy((sbyte) step);
            }
            if (SlowerButton != null)
            {
                // Slower is disabled at level 1 and Faster at the tutorial's maximum; for example,
                // with a maximum of 4, level 4 leaves only Slower enabled.
                SlowerButton.SetEnabled(session.GetTutorial().GetSpeedLevel() > 1);
            }
            if (FasterButton != null)
            {
                FasterButton.SetEnabled(session.GetTutorial().GetSpeedLevel() < session.GetTutorial().GetMaxSpeedLevel());
            }
            return;
        }

        public void PlaySelectedTrack()
        {
            if (LoopButton == null)
            {
                return;
            }
            session.GetTutorial().SetRepeat(LoopButton.IsChecked());
            return;
        }

        public void ResetVolume()
        {
            // Drops the controls to fully transparent at once; if the timer is armed and the
            // pointer stays idle, Update keeps them there.
            fadeLevel = 0f;
            this.ApplyVolume();
            return;
        }

        public void ShowMusicMenu()
        {
            // Leaves the screen by returning to the menu with the Quit reason.
            session.GetDialogs().ReturnToMenu(global::Hud.MenuController.ReturnReason.Quit);
            return;
        }

        public void OnHidden()
        {
        }
    }
}
