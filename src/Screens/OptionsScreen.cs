/*
 * Loads the game and module options into the option controls and writes each change back.
 * ApplyData gives each control its item list, selection and change callback; it also hides the
 * hybrid-mode row, places the device label and, on phones in portrait, lays the rows out through
 * ArrangeMobileRows. The private On...Selected callbacks store each new choice. Dispatch matches
 * other controls by reference and sends them to handlers with side effects, such as the game-speed
 * change, which may first ask to end the game and return to the menu. GetController, reached from
 * the hide button or from TryClose, stores the current language and, when applying, closes help.
 */
using System.Collections.Generic;

namespace Screens
{
	public class OptionsScreen : App.Friends.OptionsMenu2
		{
		#region Subcomponents

		/// <summary>
		/// Session whose options every control reads and writes; asserted non-null in the
		/// constructor.
		/// </summary>
		Hud.GameSession2
		game;

		#endregion

		#region Non-persistent object state

		/// <summary>
		/// Set once the game-speed message has been shown, from either the info button or a speed
		/// change, so later speed changes skip it while this instance lives.
		/// </summary>
		bool
		gameSpeedMessageShown;

		#endregion



		public override void
		Update
		()
			{
			}

		public override void
		HandleEvent
		(
		Core.ScreenView view
		)
			{
			}

		public
		OptionsScreen
		(
		Hud.GameSession2 session,
		Core.MessageWindowManager windows,
		Core.ScreenHost host
		) : base( windows, host )
			{
			this.game = session;
			App.Log2.Assert( game != null, "No game." );
			}

		public override void
		ApplyData
		(
		object data
		)
			{
			// Base class method not called. All menu items will be reloaded.

			// User interface
			if( InterfaceValue != null )
				{
				// Three entries: 0 when UseLegacyInterface is set, otherwise 2 if
				// HideInterfaceIcons is set and 1 if it isn't; OnLegacyInterfaceChanged applies
				// the reverse mapping.
				InterfaceValue.SetLocalizedItems( 3, "General_InterfaceList" );
				InterfaceValue.SetCycling( true );
				if(game.GetOptions(false).Misc.UseLegacyInterface == true)
					{
					InterfaceValue.SelectEntry( 0, (sbyte)0 );
					}
				else
					{
					if(game.GetOptions(false).Misc.HideInterfaceIcons == true)
						InterfaceValue.SelectEntry( 2, (sbyte)0 );
					else
						InterfaceValue.SelectEntry( 1, (sbyte)0 );
					}
				}

			// Language of game names
			if( GameNamesValue != null )
				{
				// In English there is nothing to choose, so the row holds a single entry and its
				// label, value and info are disabled.
				if( App.LanguageManager.IsEnglish() )
					{
					GameNamesValue.SetStrings( 1, new string[] { "English" } );
					GameNamesValue.SelectIndex( 0 );
					if( GameNamesLabel != null )
						GameNamesLabel.Disable();
					GameNamesValue.Disable();
					if( GameNamesInfo != null )
						GameNamesInfo.Disable();
					}
				else
					{
					// English is always offered as an option.
					GameNamesValue.SetStrings( 2, new string[] { App.LanguageManager.GetCurrentLanguageDisplayName(), App.LanguageManager.FetchTextOrDefault( "General_EnglishLanguage", "English", false )?.GetKey() } );
					GameNamesValue.SelectBool( game.GetOptions(false).Misc.ShowGameNamesInEnglish );
					}
				}

			// Game speed
			if( GameSpeedValue != null )
				{
				GameSpeedValue.SetLocalizedItems( 2, "General_GameSpeedList" );
				GameSpeedValue.SelectEntry( (int)game.GetOptions(false).GameSpeed, (sbyte)0 );
				// The speed can only be changed when the rules report IsNotInFullSet() as true.
				if(!game.GetGameRules().IsNotInFullSet())
					GameSpeedValue.Disable();
				}

			// Undo level
			if( UndoValue != null )
				{
				UndoValue.SetLocalizedItems( 3, "General_UndoLevelList" );
				// Each SetValueWithCallback row selects the stored value and registers the
				// callback that writes a new choice back; the private On...Selected methods at the
				// end are those callbacks.
				UndoValue.SetValueWithCallback<sbyte>( game.GetOptions(false).Misc.UndoLevel, new Core.Control.IndexChangedCallback( OnUndoLevelSelected ), false );
				}

			// Show score reduction warning
			if( ScoresReductionValue != null )
				{
				ScoresReductionValue.SetLocalizedItems( 2, "Common_OffOnList" );
				ScoresReductionValue.SetValueWithCallback<bool>( game.GetOptions(false).Misc.ShowScoreReductionWarning, new Core.Control.IndexChangedCallback( OnScoreReductionSelected ), false );
				}

			// Phones and tablets get the rotation row and desktops the playable-moves row; any
			// other platform gets neither.
			if(App.PlatformDetector.IsPhoneOrTablet())
				{
				// Rotation
				if( RotationValue != null )
					{
					RotationValue.SetLocalizedItems( 3, "General_RotationList" );
					RotationValue.SetValueWithCallback<App.Friends.SettingsManager.MobileRotationMode>( game.GetOptions(false).Misc.RotationSettingMobile, new Core.Control.IndexChangedCallback( OnRotationSelected ), false );
					}
				}
			else if( App.PlatformDetector.IsDesktopOrUnset() )
				{
				// Show playable moves
				if( ShowPlayMovesValue != null )
					{
					ShowPlayMovesValue.SetLocalizedItems( 2, "Common_NoYesList" );
					ShowPlayMovesValue.SetValueWithCallback<bool>( game.GetOptions(false).Misc.ShowPlayableMoves, new Core.Control.IndexChangedCallback( OnShowPlayMovesSelected ), false );
					}
				}

			// Foundation effects
			if( FndEffectsValue != null )
				{
				// Paired like the rows above, but through SetListToken and SetValue2, and its
				// callback reads GetSelectedSByte instead of GetChoiceSByte.
				FndEffectsValue.SetListToken( 4, "General_FndEffectsList" );
				FndEffectsValue.SetValue2<sbyte>( game.GetOptions(false).Misc.FoundationEffects, new Core.Control.IndexChangedCallback( OnFoundationEffectsSelected ), false );
				}

			if(App.PlatformDetector.IsPhoneOrTablet())
				{
				// Foundation effects
				if( FirstPanelEntry != null )
					{
					// On phones and tablets FirstPanelEntry also edits FoundationEffects, as a
					// cycling list with its own callback, so both controls write the same option.
					FirstPanelEntry.SetLocalizedItems( 4, "General_FndEffectsList" );
					FirstPanelEntry.SetCycling( true );
					FirstPanelEntry.SetValueWithCallback<sbyte>( game.GetOptions(false).Misc.FoundationEffects, new Core.Control.IndexChangedCallback( OnMobileFoundationEffectsSelected ), false );
					}
				}
			else
				{
				// Swap mouse buttons
				if( SwapButtonsValue != null )
					{
					SwapButtonsValue.SetLocalizedItems( 2, "Common_OffOnList" );
					SwapButtonsValue.SetValueWithCallback<bool>( game.GetOptions(false).Misc.SwapMouseButtons, new Core.Control.IndexChangedCallback( OnSwapButtonsSelected ), false );
					}

				// Cursor speed
				if( CursorSpeedValue != null )
					{
					CursorSpeedValue.SetCycling( true );
					CursorSpeedValue.SetLocalizedItems( 6, "General_CursorSpeedList" );
					CursorSpeedValue.SetValueWithCallback<sbyte>( game.GetOptions(false).Misc.CursorSpeed, new Core.Control.IndexChangedCallback( OnCursorSpeedSelected ), false );
					// Matches OnCursorSpeedChanged, which forces the speed to 0 on platforms
					// without fullscreen support; here the row and its info button are disabled.
					if(!App.PlatformDetector.SupportsFullscreen())
						{
						CursorSpeedValue.Disable();
						if(CursorSpeedInfo != null)
							CursorSpeedInfo.Disable();
						}
					}
				}

			// Date format
			if( DateFormatValue != null )
				{
				DateFormatValue.SetLocalizedItems( 2, "General_DateFormatList" );
				// DateFormat comes from the module options, not from Misc, and is passed as an
				// sbyte index.
				DateFormatValue.SetValueWithCallback<sbyte>( (sbyte)game.GetModuleOptions().DateFormat, new Core.Control.IndexChangedCallback( OnDateFormatSelected ), false );
				}

			// Update scores automatically
			if( UpdateScoresValue != null )
				{
				UpdateScoresValue.SetLocalizedItems( 2, "General_UpdateScoresList" );
				UpdateScoresValue.SetValueWithCallback<bool>( game.GetOptions(false).Scores.UpdateAutomatically, new Core.Control.IndexChangedCallback( OnUpdateScoresSelected ), false );
				}

			// Awards popups
			if( AwardsPopupsValue != null )
				{
				AwardsPopupsValue.SetLocalizedItems( 2, "Common_OffOnList" );
				AwardsPopupsValue.SetValueWithCallback<bool>( game.GetOptions(false).Misc.ShowAwardsPopups, new Core.Control.IndexChangedCallback( OnAwardsPopupsSelected ), false );
				}

			this.CanLeave();

			// End game - move cards
			if( EndGameCardsValue != null )
				{
				EndGameCardsValue.SetLocalizedItems( 2, "Common_OffOnList" );
				EndGameCardsValue.SetValueWithCallback<bool>( game.GetOptions(false).Misc.GameOverMoveCards, new Core.Control.IndexChangedCallback( OnEndGameCardsSelected ), false );
				}

			// End game - what to do next
			if( EndGameAfterValue != null )
				{
				EndGameAfterValue.SetListToken( 3, "GameOver_AfterEngGameList" );
				// Choice 0, 1 or 2 is what GameOverScreen.CheckGameOverAction maps to main menu,
				// new game or scores.
				EndGameAfterValue.SetValue2<sbyte>( game.GetOptions(false).Misc.GameOverWhatToDo, new Core.Control.IndexChangedCallback( OnEndGameAfterSelected ), false );
				}

			if( HybridModeValue != null )
				{
				// Checking IsShown makes the shrink happen only once: after the first pass the row
				// is hidden, so a reload leaves the background alone. For example, a 400-high
				// background and a 30-high row leave 370.
				if( HybridModeValue.IsShown() )
					{
					HybridModeValue.Hide();

					if( HybridModeLabel != null )
						HybridModeLabel.Hide();

					if( HybridModeInfo != null )
						HybridModeInfo.Hide();

					// Shrink the background by the height of the hybrid mode row.
					if( Background != null )
						{
						Engine.Dimension z = Background.GetBounds();
						z.H -= HybridModeValue.GetBounds().H;
						Background.SetBounds( z );
						}
					}
				}

			_ = game.GetOptions(false).Misc.PowerType;

			// Device
			if( DeviceLabel != null )
				{
				DeviceLabel.SetVisible( App.PlatformDetector.IsNotLegacyDevice() );
				// On an active tablet the label is pinned 5 units from the background's left edge
				// and 7 above its bottom: with background Y 100, H 370 and a 40-high label, Y =
				// 100 + 370 - 40 - 7 = 423.
				if( App.PlatformDetector.IsTabletActive() )
					{
					if( Background != null )
						{
						// Move the device button to the bottom of the background.
						Engine.Dimension w = DeviceLabel.GetBounds();
						Engine.Dimension x = Background.GetBounds();
						w.X = x.X + 5;
						w.Y = x.Y + x.H - w.H - 7;
						DeviceLabel.SetBounds( w );
						}
					}
				DeviceLabel.Hide();
				}

			// Layout for the mobile interface

			if(App.PlatformDetector.IsPhoneOrTablet())
				this.ArrangeMobileRows();
			}

		// Lays out the option rows for the mobile interface.
		//
		private void
		ArrangeMobileRows
		(
		)
			{
			// Only a phone in portrait is laid out here; tablets and landscape are left as they
			// are.
			if(!App.PlatformDetector.IsPhoneOrTablet())
				return;

			if( ! Preferences.IsPortraitNow() )
				return;

			if( App.PlatformDetector.IsTabletActive() )
				return;

			// Check for some unlikely scenarios
			if( ShowPlayMovesValue?.IsShown() ?? false )
				App.Log2.Error( "This function needs to be updated for ShowPlayMovesChoice." );
			if( SwapButtonsValue?.IsShown() ?? false )
				App.Log2.Error( "This function needs to be updated for SwapButtonsChoice." );
			if( CursorSpeedValue?.IsShown() ?? false )
				App.Log2.Error( "This function needs to be updated for CursorSpeedChoice." );
			if( DeviceLabel?.IsShown() ?? false )
				App.Log2.Error( "This function needs to be updated for DeviceButton." );
			if( EndGameCardsValue?.IsShown() ?? false )
				App.Log2.Error( "This function needs to be updated for EndGameCardsChoice." );
			if( EndGameAfterValue?.IsShown() ?? false )
				App.Log2.Error( "This function needs to be updated for EndGameAfterList." );
			if( HybridModeValue?.IsShown() ?? false )
				App.Log2.Error( "This function needs to be updated for HybridModeChoice." );

			// Only the rows listed here are laid out; the checks above log an error when a row
			// outside this list is visible, since it isn't part of the layout.
			System.Collections.Generic.List<Core.Window.ButtonRow>
			ds = new System.Collections.Generic.List<Core.Window.ButtonRow>();

			// Rows are passed in this order; the foundation-effects row uses FirstPanelEntry, the
			// mobile control, not FndEffectsValue.
			ds.Add( new Core.Window.ButtonRow( RotationLabel, RotationValue ) );
			ds.Add( new Core.Window.ButtonRow( GameNamesLabel, GameNamesValue, GameNamesInfo ) );
			ds.Add( new Core.Window.ButtonRow( GameSpeedLabel, GameSpeedValue, GameSpeedInfo ) );
			ds.Add( new Core.Window.ButtonRow( UndoLabel, UndoValue, UndoInfo ) );
			ds.Add( new Core.Window.ButtonRow( ScoresReductionLabel, ScoresReductionValue ) );
			ds.Add( new Core.Window.ButtonRow( FndEffectsLabel, FirstPanelEntry ) );
			ds.Add( new Core.Window.ButtonRow( DateFormatLabel, DateFormatValue ) );
			ds.Add( new Core.Window.ButtonRow( AwardsPopupsLabel, AwardsPopupsValue ) );
			ds.Add( new Core.Window.ButtonRow( UpdateScoresLabel, UpdateScoresValue ) );

			// The rotation label's controller window holds the rows and is maximised before
			// layout; without it, the layout is abandoned with an internal error report.
			Core.Window
			rowWindow = RotationLabel.Controller;
			if( rowWindow == null )
				{
				App.Log2.ReportInternalError( (App.Log2.ModuleName)null );
				return;
				}

			rowWindow.MaximiseWindow();
			rowWindow.LayoutButtonRows( ds );
			}

		public bool
		CanLeave
		(
		)
			{
			return true;
			}

		public void
		OnBack
		(
		)
			{
			}

		public override bool
		Dispatch
		(
		Core.Control control,
		Core.Control.ControlEvent controlEvent
		)
			{
			// Casting to object compares by reference, even if Control defines its own ==
			// operator.
			if( (object)control == (object)InterfaceValue )
				{
				OnLegacyInterfaceChanged();
				}
			else if( (object)control == (object)GameNamesValue )
				{
				OnGameNamesChanged();
				}
			else if( (object)control == (object)GameNamesInfo )
				{
				ShowGameNamesMessage();
				}
			else if( (object)control == (object)GameSpeedValue )
				{
				OnGameSpeedChanged();
				}
			else if( (object)control == (object)GameSpeedInfo )
				{
				ShowGameSpeedMessage();
				}
			else if( (object)control == (object)UndoValue )
				{
				OnUndoLevelChanged();
				}
			else if( (object)control == (object)UndoInfo )
				{
				ShowUndoMessage();
				}
			else if( (object)control == (object)CursorSpeedValue )
				{
				OnCursorSpeedChanged();
				}
			else if( (object)control == (object)CursorSpeedInfo )
				{
				ShowCursorSpeedInfo();
				}
			else if( (object)control == (object)RotationValue )
				{
				this.OnRotationChanged();
				}
			else if( (object)control == (object)UpdateScoresValue )
				{
				OnScoreUpdateChanged();
				}
			else if( MainWindow != null && MainWindow.IsHideButton( control ) )
				{
				// The hide button goes through GetController(true), which also stores the language
				// and closes help.
				this.GetController( true );
				}
			else
				{
				return false;
				}

			return true;
			}

		public void
		OnRotationChanged
		(
		)
			{
			}

		public void
		OnLegacyInterfaceChanged
		(
		)
			{
			// Reverses the ApplyData mapping: choice 2 stores legacy off with icons hidden, choice
			// 1 legacy off with icons shown, and choice 0 sets legacy while leaving
			// HideInterfaceIcons as it was.
			int	cy = InterfaceValue.GetSelection();
			if( cy == 0 )
				{
				game.GetOptions(false).Misc.UseLegacyInterface = true;
				}
			else
				{
				game.GetOptions(false).Misc.UseLegacyInterface = false;
				game.GetOptions(false).Misc.HideInterfaceIcons = ( cy == 2 );
				}
			}

		public void
		OnGameNamesChanged
		(
		)
			{
			// When rules are present, the current layout is applied again after the flag changes.
			game.GetOptions(false).Misc.ShowGameNamesInEnglish = GameNamesValue.GetBool();

			game.GetGameRules()?.ApplyCurrentLayout();
			}

		public void
		ShowGameNamesMessage
		(
		)
			{
			Screen.ShowMessage( App.LanguageManager.FormatToken( "General_GameNamesMsg", App.LanguageManager.GetCurrentLanguageDisplayName() ) );
			}

		public void
		OnGameSpeedChanged
		(
		)
			{
			// A speed change needs confirmation when no tutorial is running, HasMaxPlays holds and
			// the board isn't paused; otherwise it is confirmed straight away.
			if( game.GetInteraction().IsTutorialActive() == false && game.GetStatsConverter().HasMaxPlays() && game.GetGameRules().Board.isPaused == false )
				Screen.ShowQuestion( (string)null, App.LanguageManager.FetchText( "General_EndGameMsg" )?.GetKey(), new Core.MessageWindowManager.PopupCallback( OnGameSpeedConfirmed ) );
			else
				OnGameSpeedConfirmed( Core.MessageWindowManager.PopupResult.Confirmed );
			}

		public void
		OnGameSpeedConfirmed
		(
		Core.MessageWindowManager.PopupResult result
		)
			{
			if( result != Core.MessageWindowManager.PopupResult.Confirmed )
				{
				// A refused change puts the selector back on the stored speed.
				GameSpeedValue.SelectEntry( (int)game.GetOptions(false).GameSpeed, (sbyte)0 );
				return;
				}

			// Read before any return to the menu, so the chosen value is kept.
			sbyte	cy = GameSpeedValue.GetChoiceSByte();

			// The same condition as in OnGameSpeedChanged chooses between ending the game and a
			// plain update.
			if( game.GetInteraction().IsTutorialActive() == false && game.GetStatsConverter().HasMaxPlays() && game.GetGameRules().Board.isPaused == false )
				{
				// Outside the main menu the game must first return to the menu; if that fails, the
				// speed isn't stored.
				if( game.GetGameState() != Hud.GameSession2.GameState.MainMenu && game.GetDialogs().ReturnToMenu( Hud.MenuController.ReturnReason.Exit ) == false )
					{
					// Stop here if returning to the menu failed.
					return;
					}

				// The start screen's game is reset with -1 before the new speed is stored.
				game.GetScreens(false).Start().ResetGame( (sbyte)(-1) );

				game.GetOptions(false).GameSpeed = cy;

				if(!gameSpeedMessageShown)
					ShowGameSpeedMessage();
				}
			else
				{
				// Note the change of speed.

				game.GetOptions(false).GameSpeed = cy;

				// Without ending the game, the speed is stored and the gesture delay reset.
				game.GetGestures().ResetDelay();

				if(!gameSpeedMessageShown)
					ShowGameSpeedMessage();
				}
			}

		public void
		ShowGameSpeedMessage
		(
		)
			{
			Screen.ShowMessage( App.LanguageManager.FetchText("General_GameSpeedMsg") );
			gameSpeedMessageShown = true;
			}

		public void
		OnUndoLevelChanged
		(
		)
			{
			}

		public void
		ShowUndoMessage
		(
		)
			{
			Screen.ShowMessage( App.LanguageManager.FetchText("General_UndoMessageHeading"), App.LanguageManager.FetchText("General_UndoMessage") );
			}

		public void
		OnCursorSpeedChanged
		(
		)
			{
			// With fullscreen support the cursor lock is released and taken again; otherwise the
			// speed is forced back to 0, the selector follows and a not-available message is
			// shown.
			if( App.PlatformDetector.SupportsFullscreen() )
				{
				game.DisableCursorLock();
				game.EnableCursorLock();
				return;
				}
			else
				{
				game.GetOptions(false).Misc.CursorSpeed = 0;
				CursorSpeedValue.SelectEntry( 0, (sbyte)0 );
				Screen.ShowMessage( App.LanguageManager.FetchText("Common_Sorry"), App.LanguageManager.FetchText("Misc_FeatureUnavailableAppleSandbox") );
				}
			}

		public void
		ShowCursorSpeedInfo
		(
		)
			{
			Screen.ShowMessage( App.LanguageManager.FetchText("General_CursorSpeedInfo") );
			}

		public void
		RefreshLayout
		(
		Core.MessageWindowManager windows,
		Core.Control.ControlEvent controlEvent,
		int x,
		int y
		)
			{
			OnRefresh();
			}

		public void
		ShowPowerTypeMessage
		(
		)
			{
			Screen.ShowMessage( App.LanguageManager.FetchText("General_PowerTypeMessageHeading"), App.LanguageManager.FetchText("General_PowerTypeMessage") );
			}

		public void
		OnRefresh
		(
		)
			{
			}

		public void
		ShowPowerMessage
		(
		)
			{
			Screen.ShowMessage( App.LanguageManager.FetchText("General_PowerMessageHeading"), App.LanguageManager.FetchText("General_PowerTypeMessage") );
			}

		public void
		OnScoreUpdateChanged
		(
		)
			{
			if( !App.PlatformDetector.IsPhoneOrTablet() )
				return;

			_ = game.GetOptions(false).Scores.UpdateAutomatically;
			}

		public void
		TryClose
		(
		bool force,
		out bool canClose
		)
			{
			// Closing is never refused; the language is still stored, but help isn't closed
			// because apply is false.
			canClose = true;

			GetController( false );
			}

		public void
		GetController
		(
		bool apply
		)
			{
			// Only with more than one language, and only when the stored id differs from the
			// current one (compared null-safely), is the id saved and the captions reloaded.
			if( App.LanguageManager.GetLanguageCount() > 1 && !App.StringExtensions.EqualsNullSafe( game.GetOptions(false).Misc.Language, App.LanguageManager.GetCurrentLanguageId() ) )
				{
				game.GetOptions(false).Misc.Language = App.LanguageManager.GetCurrentLanguageId();
				game.GetCursorHandler().LoadCaptions();
				}

			if( apply == false )
				return;

			// Reached only when applying: OnBack runs, then help is closed through the reset flow.
			this.OnBack();

			game.GetScreens(false).ResetFlow().CloseHelp();
			}

		/// <summary>
		/// Each callback from here on copies the control's current choice into the matching option
		/// as soon as it changes.
		/// </summary>
		private void
		OnUndoLevelSelected
		(
		Core.Control control
		)
			{
			game.GetOptions(false).Misc.UndoLevel = control.GetChoiceSByte();
			}

		private void
		OnScoreReductionSelected
		(
		Core.Control control
		)
			{
			game.GetOptions(false).Misc.ShowScoreReductionWarning = control.GetBool();
			}

		private void
		OnRotationSelected
		(
		Core.Control control
		)
			{
			// The choice is cast straight to MobileRotationMode, so the 3 list entries must follow
			// the enum's order.
			game.GetOptions(false).Misc.RotationSettingMobile = (App.Friends.SettingsManager.MobileRotationMode)control.GetChoiceSByte();
			}

		private void
		OnShowPlayMovesSelected
		(
		Core.Control control
		)
			{
			game.GetOptions(false).Misc.ShowPlayableMoves = control.GetBool();
			}

		private void
		OnFoundationEffectsSelected
		(
		Core.Control control
		)
			{
			// Reads GetSelectedSByte to match the SetListToken and SetValue2 row, while the mobile
			// row's callback uses GetChoiceSByte.
			game.GetOptions(false).Misc.FoundationEffects = control.GetSelectedSByte();
			}

		private void
		OnMobileFoundationEffectsSelected
		(
		Core.Control control
		)
			{
			game.GetOptions(false).Misc.FoundationEffects = control.GetChoiceSByte();
			}

		private void
		OnSwapButtonsSelected
		(
		Core.Control control
		)
			{
			game.GetOptions(false).Misc.SwapMouseButtons = control.GetBool();
			}

		private void
		OnCursorSpeedSelected
		(
		Core.Control control
		)
			{
			game.GetOptions(false).Misc.CursorSpeed = control.GetChoiceSByte();
			}

		private void
		OnDateFormatSelected
		(
		Core.Control control
		)
			{
			// The choice index is cast straight to the DateFormat enum, so the list order must
			// match the enum order.
			game.GetModuleOptions().DateFormat = (App.Friends.SplashScreen2.DateFormat)control.GetChoiceSByte();
			}

		private void
		OnUpdateScoresSelected
		(
		Core.Control control
		)
			{
			game.GetOptions(false).Scores.UpdateAutomatically = control.GetBool();
			}

		private void
		OnAwardsPopupsSelected
		(
		Core.Control control
		)
			{
			game.GetOptions(false).Misc.ShowAwardsPopups = control.GetBool();
			}

		private void
		OnEndGameCardsSelected
		(
		Core.Control control
		)
			{
			game.GetOptions(false).Misc.GameOverMoveCards = control.GetBool();
			}

		private void
		OnEndGameAfterSelected
		(
		Core.Control control
		)
			{
			// The selected index is narrowed to sbyte before it is stored.
			game.GetOptions(false).Misc.GameOverWhatToDo = (sbyte)control.GetSelectedIndex3();
			}
		}
	}
