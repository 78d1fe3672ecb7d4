namespace Hud
{
    public class GameTimer
    {
        #region Fields: Private

        // The owner of this timer.
        private GameSession2 game = null;

        // Whether or not the timer is currently used.
        private bool inUse = false;

        // Whether we are currently in a PAUSE block.
        private bool paused = false;

        // Whether the timer is held at zero.
        private bool held = false;

        // The reference start time, shifted by the accumulated pause time.
        private double startTime = 0.0;

        // Marks the time the pause block has been started.
        private double pauseStartTime = 0.0;

        // Whether we finished a game.
        private bool finished = false;

        // The time at which the game finished.
        private double finishTime = 0.0;

        // The actually displayed time string.
        private App.LocalizedText timeText = new App.LocalizedText("0:00");

        // The last displayed time, used to detect whether the text has to be updated.
        private double lastTime = 0;

        // Just a timeout to avoid too frequent calls.
        private double nextTickTime = 0.0;

        #endregion
        #region Methods: Internal

        // Constructor.
        //
        internal GameTimer(GameSession2 aa)
        {
            this.game = aa;
            App.Log2.Assert(this.game != null, "No game.");

            this.inUse = false;
            this.paused = false;
            this.held = false;
            this.startTime = 0.0;
            this.pauseStartTime = 0.0;
            this.finished = false;
            this.finishTime = 0.0;
            this.timeText = new App.LocalizedText("0:00");
            this.lastTime = 0.0;
            this.nextTickTime = 0.0;
        }

        #endregion
        #region Methods: Public

        // Start.
        //
        public void Start()
        {
            // Clears the stored time before the first refresh so the rules check and label start
            // from zero.
            this.game.GetUserOptions(false).GetCurrentGameOptions().GameTimeDeciSecs = 0;

            // Set score time to current time.
            this.startTime = this.game.GetGame().GameTime;
            this.paused = false;
            this.timeText.ChangeKey("");
            this.inUse = true;
            this.held = true;

            // Switched from NoGame mode to new game mode. Clear finished state.
            this.finished = false;

            // Update.
            this.RefreshTime(false);

            // Redraw scene.
            this.game.GetCards().ResetOutlineMode();

            // Release the timer.
            if (!this.game.GetGestures().IsBusy())
            {
                this.Stop();
            }

            // A new game has begun.
            this.CheckGameTimeRules("RNG");
        }

        // Flags a score problem when the game time is implausibly short for the number of plays.
        //
        public bool CheckGameTimeRules(string aa)
        {
            // Thresholds are in deciseconds: more than 4 plays in under 0.1 s, more than 8 in
            // under 1 s, or more than 30 in under 3 s marks the score. Returns false when flagged.
            // The argument only tags the log line.
            if (((this.game.GetGameRules().Board.vars.NumPlays > 4) && (this.game.GetUserOptions(false).GetCurrentGameOptions().GameTimeDeciSecs < 1)) || ((this.game.GetGameRules().Board.vars.NumPlays > 8) && (this.game.GetUserOptions(false).GetCurrentGameOptions().GameTimeDeciSecs < 10)) || ((this.game.GetGameRules().Board.vars.NumPlays > 30) && (this.game.GetUserOptions(false).GetCurrentGameOptions().GameTimeDeciSecs < 30)))
            {
                App.Log2.InfoRaw("GT> [" + aa + ", " + this.game.GetGameRules().Board.vars.NumPlays.ToString() + ", " + this.game.GetUserOptions(false).GetCurrentGameOptions().GameTimeDeciSecs.ToString());
                this.game.GetGameRules().Board.vars.ScoreProblem = true;
                return false;
            }
            return true;
        }

        // Whether the timer is held at zero.
        //
        public bool IsActive()
        {
            return this.held;
        }

        // Releases the held timer.
        //
        public void Stop()
        {
            this.held = false;

            // Redraw text.
            this.RefreshTime(false);
        }

        // Restore the timer from the stored game time.
        //
        public void Restore()
        {
            this.timeText.ChangeKey("");
            this.inUse = true;
            this.held = false;
            this.paused = false;

            // Switched from NoGame mode to new game mode. Clear finished state.
            this.finished = false;

            // Rebuilds the start so that now minus start equals the stored time, e.g. clock 500.0
            // s with 1234 deciseconds stored gives start 376.6 s. Pause time already spent is thus
            // carried in the start offset.
            this.startTime = this.game.GetGame().GameTime - ((this.game.GetUserOptions(false).GetCurrentGameOptions().GameTimeDeciSecs / 10.0));

            // Update.
            this.RefreshTime(true);
            this.game.GetCards().ResetOutlineMode();

            // Check the game time.
            this.CheckGameTimeRules("GBC");
        }

        // Pause.
        //
        public void Pause(bool aa = true)
        {
            // Forces the stored time up to date before any early return, so a finished or unused
            // timer still records its latest value.
            this.RefreshTime(true);

            // Is there already a finished state? Don't pause.
            if (this.finished)
            {
                return;
            }

            // Is the timer even in use?
            if (!this.inUse)
            {
                return;
            }

            // Already in pause position?
            if (this.paused)
            {
                return;
            }

            // Save the pause startTime.
            this.pauseStartTime = this.game.GetGame().GameTime;

            this.paused = true;

            // Redraw time.
            this.RefreshTime(false);

            // Passing false pauses the clock without showing the pause view.
            if (aa)
            {
                // Show pause view.
                this.game.GetCards().HideFaces();
            }

            // A game has been paused.
            this.CheckGameTimeRules("PG");
        }

        // Resume.
        //
        public void Resume()
        {
            // Is there already a finished state? Don't resume.
            if (this.finished)
            {
                return;
            }

            // Is the timer even in use?
            if (!this.inUse)
            {
                return;
            }

            // Not in pause position?
            if (!this.paused)
            {
                return;
            }

            // Pause length on the game clock; it is added to the start so paused time never counts
            // toward the elapsed time.
            double aa = (this.game.GetGame().GameTime - this.pauseStartTime);
            // A clock earlier than the pause start means time ran backwards, so the pause counts
            // as zero and the score is marked suspect.
            if (aa < 0)
            {
                aa = 0;
                this.game.GetGameRules().Board.vars.ScoreProblem = true;
            }

            // Add the pause time to the start time.
            this.startTime += aa;

            this.paused = false;

            // Redraw time.
            this.RefreshTime(false);

            // Redraw scene.
            this.game.GetCards().ResetOutlineMode();

            // A game has been resumed from pause.
            this.CheckGameTimeRules("RG");
        }

        // Whether the gameTimer is currently paused.
        //
        public bool IsPaused()
        {
            return this.paused;
        }

        // Finished. We have to finish the timer to prevent it from running.
        //
        public void Finish()
        {
            // Finishing twice would overwrite the finish time, so a second call is logged and
            // ignored.
            if (this.finished)
            {
                App.Log2.Error("Already called");
                return;
            }

            this.finishTime = this.game.GetGame().GameTime;
            this.finished = true;

            this.RefreshTime(true);
        }

        // Stop using the timer.
        //
        public void Deactivate()
        {
            this.inUse = false;
        }

        // Get the time label.
        //
        public App.LocalizedText GetTimeLabel()
        {
            if (!this.inUse)
            {
                return this.timeText;
            }

            // While paused the label is left as it was, since the elapsed time is not advancing.
            if (this.paused)
            {
                return this.timeText;
            }

            // Show new time (if changed).
            this.RefreshTime(false);

            return this.timeText;
        }

        // Tick.
        //
        public void Tick()
        {
            // Limits refreshes from ticks to about once per game-clock second.
            if (this.game.GetGame().GameTime < this.nextTickTime)
            {
                return;
            }

            // Show new time (if changed).
            this.RefreshTime(false);

            this.nextTickTime = (this.game.GetGame().GameTime + 1.0);
        }

        // Redraw.
        //
        public void RefreshTime(bool aa)
        {
            // An unused timer keeps its last label and stored time untouched.
            if (!this.inUse)
            {
                return;
            }

            // While paused the clock is read as at the pause start, so pause time never counts.
            double ac = (this.paused ? this.pauseStartTime : this.game.GetGame().GameTime);

            // While held, keep the start time at the current time.
            if (this.held)
            {
                // While held the start follows the clock, so the elapsed time stays at zero until
                // the timer is released.
                this.startTime = ac;
            }

            // Calculate the new time.
            double ab;

            if (this.finished)
            {
                // After finishing, the end is frozen at the finish time, so later refreshes keep
                // showing the same value.
                ab = this.finishTime - this.startTime;
            }
            else
            {
                ab = (ac - this.startTime);
            }

            // Only redraw if time has changed.
            if (!aa && App.MathUtil.Abs((ab - this.lastTime)) < 0.1)
            {
                return;
            }

            // A negative elapsed time is clamped to zero and flags the score, so a backwards clock
            // cannot yield a negative stored time.
            if (ab < 0)
            {
                App.Log2.Error("Time (" + ab.ToString() + ") < 0");
                this.game.GetGameRules().Board.vars.ScoreProblem = true;
                ab = 0;
            }

            // Stored in whole deciseconds, truncated: 83.47 s becomes 834.
            this.game.GetUserOptions(false).GetCurrentGameOptions().GameTimeDeciSecs = ((int)((ab * 10.0)));

            // The short format (no tenths) is always used for the live label.
            this.FormatTime(this.game.GetUserOptions(false).GetCurrentGameOptions().GameTimeDeciSecs, false);
            this.lastTime = ab;

            // Only phones and tablets get the extra label update; the scoreboard is redrawn on
            // every platform.
            if (App.PlatformDetector.IsPhoneOrTablet())
            {
                this.game.GetScreens(false).GetDlcFriendsPanel().ShowGameTime(this.timeText);
            }

            this.game.GetScoreboard().RecalculateScore();
        }

        // Convert a time integer (deciseconds) into a string.
        //
        public App.LocalizedText FormatTime(int aa, bool ab = true)
        {
            // Splits deciseconds into hours, minutes, seconds and tenths; 36000 per hour, 600 per
            // minute, 10 per second. For example 45678 becomes 1 h, 16 min, 7 s, 8 tenths.
            int ac = (aa / 36000);
            aa -= (ac * 36000);

            int ad = (aa / 600);
            aa -= (ad * 600);

            int ae = (aa / 10);
            aa -= (ae * 10);

            int af = aa;

            // Format 1 shows only hours and minutes, ignoring the long flag; 45678 shows as 1:16.
            if ((this.game.GetOptions(false).Misc.ShowTimeFormat == 1))
            {
                this.timeText.ChangeKey((ac.ToString() + (":" + ad.ToString("D2"))));
            }
            else if (ab)
            {
                // Long form, e.g. 1:16:07.8, or 16:07.8 under an hour.
                if ((ac > 0))
                {
                    this.timeText.ChangeKey((ac.ToString() + ((":" + ad.ToString("D2")) 
                                + ((":" + ae.ToString("D2")) 
                                + (("." + af.ToString()))))));
                }
                else
                {
                    this.timeText.ChangeKey((ad.ToString() + ((":" + ae.ToString("D2")) + (("." + af.ToString())))));
                }
            }
            else if ((ac > 0))
            {
                this.timeText.ChangeKey((ac.ToString() + ((":" + ad.ToString("D2")) + ((":" + ae.ToString("D2"))))));
            }
            else
            {
                this.timeText.ChangeKey((ad.ToString() + ((":" + ae.ToString("D2")))));
            }

            return this.timeText;
        }

        #endregion
    }
}
