/*
 * Runs the end-of-game window. ApplyData fills the score line and option labels, hides the Bg
 * panel and decides whether the finished score beats the best score of some range. On each tick,
 * Update offers that score for submission in a question popup, steps the popup's dim fade, and
 * fades the Bg panel in or out. StartFadeOut shows the panel once the mouse has moved, and
 * CheckGameOverAction runs the after-game action chosen in the options. Every button, whether
 * clicked through Dispatch or triggered from code, goes through HandleButton, which gets a
 * negative index when a label should only be refreshed; dialogState and panelShown, shared by all
 * these methods, gate the popup and panel logic.
 */
using System;
using Core;
using App;
using Engine;
using App.Friends;

namespace Screens
	{
	public class GameOverScreen : App.Friends.GameOverWindow
		{
		#region Subcomponents

		/// <summary>
		/// Session that supplies options, scores, screens and dialogs; set once by the constructor.
		/// </summary>
		Hud.GameSession2
		game;

		#endregion

		#region Non-persistent object state

		bool							// Panel shown.
		panelShown;

		double							// Time the panel was shown.
		panelShownAt;

		float							// Relative opacity of popup panel - 0f to 1f.
		panelOpacity;

		bool							// A new high score should be offered for submission.
		submitHighScore;

		App.Friends.HighScores.Range	// Range of the new high score.
		highScoreRange;

		/// <summary>
		/// Update only starts the submission popup while this is 0; HandleButton and GetController
		/// reset it to 0, and OnConfirmResult sets 10, which stops the fade stepping.
		/// </summary>
		int								// 0 idle; 1 to 4 dialog fade stages; 10 done.
		dialogState;

		/// <summary>
		/// Rises by DialogFadeRate per second of fixed step in stages 1 and 2 and falls by 1 per
		/// second in stage 4; the popup dim is this value capped at 0.75.
		/// </summary>
		float							// Timer of the dialog fade stages.
		dialogTimer;

		/// <summary>
		/// Reference point for StartFadeOut: the panel only appears once the pointer is at least 10
		/// units away from here.
		/// </summary>
		Microsoft.Xna.Framework.Vector2	// Mouse position when the panel was last reset.
		mouseStart;

		/// <summary>
		/// Game time recorded when a new game is started from this screen or when GetController is
		/// asked to set it; null until then.
		/// </summary>
		public double? PausedAt;

		const double					// How long the panel stays shown.
		PanelShowTime = 5.0d;

		const float						// Speed of popup opacity change.
		FadeSpeed = 2.0f;

		const float						// Rate of the dialog fade timer.
		DialogFadeRate = 0.25f;

		#endregion

		public override void
		HandleEvent
		(
		Core.ScreenView view
		)
			{
			}

		public
		GameOverScreen
		(
		Hud.GameSession2 session,
		Core.ScreenHost host
		) : base( host )
			{
			this.game = session;

			// Default until ApplyData picks the first range that the new score beats.
			highScoreRange = App.Friends.HighScores.Range.All;
			}

		public override void
		ApplyData
		(
		object data
		)
			{
			// Base class method not called. Items added before content loaded.

			if( game.GetResolution().SoundOn == false )
				{
				// Text1 is the music toggle handled in HandleButton, so it is disabled when sound
				// is off.
				Text1.Disable();
				}

			// Builds "<score title>: <score>   <time title>: <time>" from localized titles; a
			// missing title adds nothing because ?. yields null and null concatenates as empty.
			ScoreText.SetTextNoLookup( App.LanguageManager.FetchText("Scores_ScoreTitle")?.GetKey()+": "+game.GetUserOptions(false).GetCurrentGameOptions().GameScore+"   "+App.LanguageManager.FetchText("Scores_TimeTitle")?.GetKey()+": "+game.GetTimeTracker().FormatTime( game.GetUserOptions(false).GetCurrentGameOptions().GameTimeDeciSecs, true ) );

			MainButton.AttachToParent();

			// A negative index makes HandleButton only refresh the text of Text1 and Text2,
			// without toggling their settings.
			HandleButton( new Core.Control.ControlEvent { Owner = Text1 }, -1, -1 );
			HandleButton( new Core.Control.ControlEvent { Owner = Text2 }, -1, -1 );

			panelShown = false;

			panelShownAt = _unused.GameTime;

			panelOpacity = 0;

			// Hidden after the HandleButton calls above, because each of them shows the mouse.
			_unused.HideMouse();

			// mouseStart is only tracked on desktop; elsewhere StartFadeOut skips the movement
			// check.
			if( App.PlatformDetector.IsDesktopOrUnset() )
				mouseStart = _unused.ViewportManager.GetMousePosition();

			// Bg heads a linked chain of controls; each one gets the panel opacity, here 0, so the
			// panel starts invisible.
			for( Core.Control control=Bg; control!=null; control=control.GetNextItemLink() )
				control.SetTintAlpha2( panelOpacity );

			submitHighScore = false;

			// Only a positive score is considered, and only if the scoreboard's last entry matches
			// this game's score.
			if( game.GetUserOptions(false).GetCurrentGameOptions().GameScore > 0 )
				{
				App.Friends.HighScores.ScoreEntry	// Score for last game played.
				lastScore = game.GetScoreboard().GetLastScore(true);

				if( lastScore != null && Hud.FlagAccessors.RefValue1( lastScore ) == game.GetUserOptions(false).GetCurrentGameOptions().GameScore )
					{
					highScoreRange = App.Friends.HighScores.Range.All;
					// Scans the ranges in index order; the submitHighScore guard keeps the first
					// range whose best is missing or lower. For example, if range 0 holds a better
					// score and range 1 is empty, highScoreRange becomes range 1.
					for( int rangeIndex=0; rangeIndex<game.GetScoreboard().GetScoreTable().RangeCount; rangeIndex++ )
						{
						App.Friends.HighScores.ScoreEntry rangeScore = game.GetScoreboard().GetBestScoreInRange( (App.Friends.HighScores.Range)rangeIndex );
						if( rangeScore == null ||
							!game.GetScoreboard().AreScoresEqual( rangeScore, lastScore, true ) )
							{
							if( submitHighScore == false &&
								( ( rangeScore == null ) ||
								Hud.FlagAccessors.RefValue1( lastScore ) > Hud.FlagAccessors.RefValue1( rangeScore ) ) )
								{
								submitHighScore = true;
								highScoreRange = (App.Friends.HighScores.Range)rangeIndex;
								}
							}
						else
							{
							// Logged when the range's best entry is reported equal to the last
							// score itself, and that range is not offered.
							App.Log2.Error( "Last game score returned." );
							}
						}
					}
				else
					{
					App.Log2.ReportInternalError( (App.Log2.ModuleName)null );
					}
				}
			}

		public override void
		Update
		(
		)
			{
			// Text1 is null until content is loaded, and nothing is updated before then.
			if( Text1 == null )
				return;

			// Respond to ticks by checking dialog and popup states.

			// Submit high score if necessary.
			if( submitHighScore && dialogState == 0 && game.GetTransitions().IsWhiteCanEnd() && Screen.IsPopupOn() == false )
				{
				// The last score is read again and rechecked against the current game's score
				// before it is offered.
				App.Friends.HighScores.ScoreEntry	// Score for last game played.
				lastScore = game.GetScoreboard().GetLastScore(true);

				if( lastScore != null && Hud.FlagAccessors.RefValue1( lastScore ) == game.GetUserOptions(false).GetCurrentGameOptions().GameScore )
					{
					string	message;

					// Fills the message with the lower-case range name, indexed by the range's
					// integer value, the score and the game name.
					message = App.LanguageManager.FormatTokenWithArgs( "GameOver_NewHighScoreSubmit", App.Friends.HighScores.PeriodNamesLower[(int)highScoreRange], Hud.FlagAccessors.RefValue1( lastScore ).ToString(), game.GetGameRules().GetCurrentGameName() );
					if( App.StringExtensions.IsNotNullOrEmpty( message ) == true )
						{
						_unused.ShowMouse();
						Screen.SetPopupReady();
						Screen.ShowQuestion( (string)null, message, new Core.MessageWindowManager.PopupCallback( OnConfirmResult ) );
						Screen.GetDesktop().StartFade();

						dialogTimer = 0;
						}

					// Set even when the message is empty, so the offer is tried only once; the
					// fade stages below only run while a popup is on.
					dialogState = 1;
					}
				else
					{
					App.Log2.ReportInternalError( (App.Log2.ModuleName)null );
					}
				}

			if( Screen.IsPopupOn() )
				{
				// Fade the dialog in, hold it, then fade it out.
				if( dialogState >= 1 && dialogState < 10 )
					{
					const float
					holdLevel = 0.75f;	// Level at which the dialog fade is held.

					// Stages 1 and 2 share the fade-in. With DialogFadeRate 0.25 the timer reaches
					// 0.75 (stage 2) after 3 seconds of fixed steps, and 2 after 8 seconds, which
					// ends the hold.
					if( dialogState == 1 || dialogState == 2 )
						{
						dialogTimer += DialogFadeRate * _unused.FixedStepSeconds;

						if( dialogTimer >= holdLevel )
							{
							dialogState = 2;
							}

						if( dialogTimer >= 2 )
							{
							dialogState = 3;
							}
						}
					else if( dialogState == 3 )
						{
						// The timer drops back to the hold level so the fade-out starts from the
						// dim actually shown, not from 2.
						dialogTimer = holdLevel;

						dialogState = 4;
						}
					else if( dialogState == 4 )
						{
						// At 1 per second, the fade-out from 0.75 takes 0.75 seconds.
						dialogTimer -= 1.0f * _unused.FixedStepSeconds;

						if( dialogTimer <= 0 )
							{
							dialogState = 10;

							Screen.EndPopup();

							// The mouse is hidden and window input re-enabled only when the panel
							// isn't shown; either way Update returns, skipping the panel logic for
							// this tick.
							if( panelShown == false )
								{
								_unused.HideMouse();

								Core.Window window = Window;
								if( window == null )
									return;

								window.EnableInput();
								}

							return;
							}
						}

					// The dim never goes above 0.75, even while the timer runs on to 2.
					if( dialogTimer >= holdLevel )
						{
						Screen.SetPopupDim( holdLevel );
						}
					else
						{
						Screen.SetPopupDim( dialogTimer );
						}
					}

				// While any popup is on, the panel timer and fades are frozen.
				return;
				}

			// Hide the panel once it has been shown long enough.
			if( panelShown && _unused.GameTime >= panelShownAt + PanelShowTime )
				{
				// After PanelShowTime (5) seconds the panel starts fading out; mouseStart is
				// reset, so StartFadeOut again needs fresh movement.
				panelShown = false;

				_unused.HideMouse();

				if( App.PlatformDetector.IsDesktopOrUnset() )
					mouseStart = _unused.ViewportManager.GetMousePosition();

				Window?.EnableInput();
				}

			// Fade the panel in.
			bool	bf = false;

			// At 2 opacity per second a full fade takes 0.5 seconds; window input is disabled once
			// the panel is half opaque.
			if( panelShown && panelOpacity < 1 )
				{
				panelOpacity += _unused.FixedStepSeconds * 2;
				if( panelOpacity > 1 )
					panelOpacity = 1;
				if( panelOpacity >= 0.5f )
					Window?.DisableInput();

				bf = true;
				}

			// Or fade it out.
			if( panelShown == false && panelOpacity > 0 )
				{
				panelOpacity -= _unused.FixedStepSeconds * 2;
				if( panelOpacity < 0 )
					panelOpacity = 0;

				bf = true;
				}

			// Tint is pushed to the Bg chain only on ticks where the opacity changed.
			if( bf )
				{
				for( Core.Control control=Bg; control!=null; control=control.GetNextItemLink() )
					control.SetTintAlpha2( panelOpacity );
				}
			}

		public override bool
		Dispatch
		(
		Core.Control control,
		Core.Control.ControlEvent controlEvent
		)
			{
			// Clicks pass index 0, so Text1 and Text2 toggle their settings instead of only
			// refreshing.
			return HandleButton( controlEvent, 0, 0 );
			}

		public void
		OnConfirmResult
		(
		Core.MessageWindowManager.PopupResult result
		)
			{
			// Ends the fade stepping whatever the answer; only a confirmation goes on to submit.
			dialogState = 10;

			if( result != Core.MessageWindowManager.PopupResult.Confirmed )
				return;

			HandleButton( new Core.Control.ControlEvent { Owner = SubmitButton }, -1, -1 );
			}

		public void
		StartFadeOut
		(
		)
			{
			if( Screen.IsPopupOn() )
				{
				// If dialog is active, out of game popup not required.
				return;
				}

			if( App.PlatformDetector.IsDesktopOrUnset() )
				{
				Microsoft.Xna.Framework.Vector2	mousePosition = _unused.ViewportManager.GetMousePosition();

				// Distance from mouseStart: a move of (6, 8) gives 10, which is enough to show the
				// panel, while (3, 4) gives 5 and is ignored.
				float	dx = mouseStart.X - mousePosition.X;
				float	dy = mouseStart.Y - mousePosition.Y;

				// If the mouse hasn't moved much, do nothing.
				if( (float)Math.Sqrt( dx*dx + dy*dy ) < 10f )
					return;
				}

			// Calling this again while the panel is shown restarts its 5-second display time.
			panelShown = true;
			panelShownAt = _unused.GameTime;

			_unused.ShowMouse();
			}

		public void
		CheckGameOverAction
		(
		)
			{
			if( Screen.IsPopupOn() )
				{
				// If dialog is active, out of game popup not required.
				return;
				}

			if( Bg == null )
				return;

			Engine.Dimension	bounds = Bg.GetScreenBounds();

			// The action is skipped when the pointer's Y is at least the top Y of Bg minus 5.
			if( game.GetScreenPointer().Y >= bounds.Y-5 )
				{
				return;
				}

			// GameOverWhatToDo selects 0 main menu, 1 new game or 2 scores; any other value does
			// nothing.
			if( game.GetOptions(false).Misc.GameOverWhatToDo == 0 )
				HandleButton( new Core.Control.ControlEvent { Owner = MainButton }, -1, -1 );
			else if( game.GetOptions(false).Misc.GameOverWhatToDo == 1 )
				HandleButton( new Core.Control.ControlEvent { Owner = NewButton }, -1, -1 );
			else if( game.GetOptions(false).Misc.GameOverWhatToDo == 2 )
				HandleButton( new Core.Control.ControlEvent { Owner = ScoresButton }, -1, -1 );
			}

		public bool
		HandleButton
		(
		Core.Control.ControlEvent controlEvent,
		int index,
		int extra
		)
			{
			// Every call shows the mouse, including label refreshes.
			_unused.ShowMouse();

			// Process click.

			if( controlEvent.Owner == Text1 )
				{
				// A negative index only refreshes the label; otherwise music is toggled, then
				// stopped or started at once.
				if( index >= 0 )
					{
					// Toggles on off, off on.

					game.GetOptions(false).Sounds.GameMusicOn = !game.GetOptions(false).Sounds.GameMusicOn;

					// Applies game music setting
					if( game.GetOptions(false).Sounds.GameMusicOn == false )
						{
						game.GetDisplayDriver().StopMusic(false);
						}
					else
						{
						game.GetDisplayDriver().StartGameMusic();
						}
					}

				// Common_OffOnList entry 1 is shown when music is on, entry 0 when it is off.
				Text1.SetTextNoLookup( App.LanguageManager.FetchText("GameOver_Music")?.GetKey() + ": " + App.LanguageManager.GetSubText( "Common_OffOnList", game.GetOptions(false).Sounds.GameMusicOn ? 1 : 0 )?.GetKey() );
				}
			else if( controlEvent.Owner == Text2 )
				{
				if( index >= 0 )
					{
					// Cycles 0, 1, 2, then back to 0.
					game.GetOptions(false).Misc.GameOverShowText++;

					if( game.GetOptions(false).Misc.GameOverShowText >= 3 )
						game.GetOptions(false).Misc.GameOverShowText = 0;
					}

				Text2.SetTextNoLookup( App.LanguageManager.FetchText("GameOver_Text")?.GetKey() + ": " + App.LanguageManager.GetSubText("GameOver_TextList", game.GetOptions(false).Misc.GameOverShowText )?.GetKey() );
				}
			else if( controlEvent.Owner == SubmitButton )
				{
				// Returns to the menu, selects tab 3 of the start screen, saves and closes, then
				// leaves the scores view.
				dialogState = 0;

				game.GetDialogs().ReturnToMenu( Hud.MenuController.ReturnReason.Abandoned );

				game.GetScreens(false).Start().SetTabIndex( 3 );

				game.SaveAndClose( false, false );

				game.GetScreens(false).GetStatsPanel().ExitScores();
				}
			else if( controlEvent.Owner == NewButton )
				{
				// Records the time before the new game is started.
				PausedAt = _unused.GameTime;

				dialogState = 0;

				game.GetDialogs().StartNewGame( null );
				}
			else if( controlEvent.Owner == ScoresButton )
				{
				dialogState = 0;

				game.GetDialogs().ReturnToMenu( Hud.MenuController.ReturnReason.Abandoned );

				game.GetScreens(false).Start().SetTabIndex( 3 );
				}
			else if( controlEvent.Owner == MainButton )
				{
				dialogState = 0;

				game.GetDialogs().ReturnToMenu( Hud.MenuController.ReturnReason.Abandoned );
				}
			else
				{
				// An unknown owner is reported as not handled.
				return false;
				}

			return true;
			}

		public void
		GetController
		(
		bool setPausedAt
		)
			{
			// Clearing dialogState lets Update start the submission popup again while
			// submitHighScore is still set.
			if( setPausedAt )
				{
				PausedAt = _unused.GameTime;
				}

			dialogState = 0;

			if( _unused.ViewportManager != null )
				_unused.ShowMouse();
			}
		}
	}
