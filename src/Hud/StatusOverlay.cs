using Engine;
using App;
using App.Friends;
using Core;

namespace Hud
{
	// Class that draws the game timer, score, clock and battery.
	public class StatusOverlay
	{
		// Constant private variables
		private const float DesktopButtonHeight = 20;
		private const float DesktopLeft = 0.0f;
		private const float DesktopTop = 0.0f;
		private const float DesktopTextScaleY = 1.0f;
		private const float DesktopTextScaleX = 0.9f;
		private const float MobileButtonWidth = 100.0f;
		private const float MobileButtonHeight = 40.0f;
		private const float MobileLeft = 0.0f;
		private const float MobileTop = 0.0f;
		private const float MobileTextScaleX = 1.8f;
		private const float MobileTextScaleY = 2.0f;
		/// <summary>
		/// Desktop sizes are in the fixed 640 by 480 layout space used in Layout. Only the width is
		/// multiplied by the viewport factor.
		/// </summary>
		private const float DesktopButtonWidth = 70;
		private static readonly Engine.ColourRGB DesktopTextColour = new Engine.ColourRGB( 0.7f, 0.6f, 0.4f );
		private static readonly Engine.ColourRGB MobileTextColour = new Engine.ColourRGB( 0.7f, 0.65f, 0.5f );

		// Box colour, its alpha follows the score/time blend.
		private Engine.ColourRGBA boxColour = new Engine.ColourRGBA( 1.0f, 1.0f, 1.0f, 0.0f );

		// Variables
		private GameLauncher game;                      // Reference back to Game.
		/// <summary>
		/// Assumed to stay the same for the overlay's lifetime. Game and all settings lookups are
		/// read through it.
		/// </summary>
		private GameSession2 session;                   // Reference back to the session. Must not change!.

		private float opacity;                          // Current opacity.
		private bool fadeRequested;                     // Request to hide the menu.
		/// <summary>
		/// Zero means no timer is running. Update and HideMenu both test against and reset to 0.
		/// </summary>
		private double fadeStart;                       // Time of the hide request.
		private bool menuVisible;                       // Request for the menu to display.

		private LocalizedText menuCaption;              // Menu button string.
		private LocalizedText clockText;                // Clock text.
		private LocalizedText titleCaption;             // Title string shown instead of the score.

		private float buttonHeight;                     // Height of box in pixels.
		private float buttonWidth;                      // Width of box in pixels.

		private float clockX;                           // X position of timer.
		private float clockCentreX;                     // X centre of timer.

		private float scoreX;                           // X position of score.
		private float scoreCentreX;                     // X centre of score.

		private float scoreBoxWidth;                    // Width of score box.
		private float scoreBoxX;                        // X position of score box.
		private float scoreBoxCentreX;                  // X centre of the score box.

		private float clockY;                           // Y position of top box.
		private float clockCentreY;                     // Y centre of top box.

		private float scoreY;                           // Y position of bottom box.
		private float scoreCentreY;                     // Y centre of bottom box.

		private bool blinking;                          // Flag on the battery level blink.
		private float blinkTimer;                       // Timer for blink

		private Microsoft.Xna.Framework.Vector2 textScale;      // Text scale.

		private Engine.ColourRGB textColour;            // Colour of text.

		private double nextBatteryRefresh;              // Time of next battery refresh.

		/// <summary>
		/// Null until the first clock read, which forces the first call to GetClockLabel to build
		/// the text.
		/// </summary>
		private System.Nullable<double> lastClockUpdate;	// Time of last clock update.

		// Constructor.
		public StatusOverlay( GameSession2 user )
		{
			// Members.
			session = user;
			Log2.Assert( session != null, "No game." );

			// The game reference is taken once here and never refreshed.
			game = user.GetGame();
			Log2.Assert( game != null, "No program." );
			textColour = Colour.White;
			textScale = Microsoft.Xna.Framework.Vector2.Zero;
		}

		// Load.
		public void Initialize()
		{
			LoadCaptions();

			// Build layout.
			Layout();
		}

		// Load captions.
		public void LoadCaptions()
		{
			menuCaption = null;
			titleCaption = null;
			menuCaption = LanguageManager.FetchText( "Common_ButtonMenuCaps" );
			titleCaption = LanguageManager.FetchText( "Tutorial_ButtonTitleShortCaps" );
		}

		// Re-build layout, setting defaults
		public void Layout()
		{
			// Both branches compute layout in a 640 by 480 space. Score and score box are anchored
			// to the right edge, and the score row to the bottom edge.
			if( PlatformDetector.IsPhoneOrTablet() == true )
			{
				// Device scale.
				buttonWidth = MobileButtonWidth * game.ViewportManager.fitX;
				buttonHeight = MobileButtonHeight;

				// Left	TL.
				clockX = MobileLeft;
				clockY = MobileTop;

				// Text scale.
				textScale.X = MobileTextScaleX * game.ViewportManager.pointScaleX;
				textScale.Y = MobileTextScaleY * game.ViewportManager.pointScaleY;

				textColour = MobileTextColour;
			}
			else
			{
				// Device scale.
				buttonWidth = DesktopButtonWidth * game.ViewportManager.fitX;
				buttonHeight = DesktopButtonHeight;

				// Left	TL.
				clockX = DesktopLeft;
				clockY = DesktopTop;

				// Text scale.
				textScale.X = DesktopTextScaleX * game.ViewportManager.pointScaleX;
				textScale.Y = DesktopTextScaleY * game.ViewportManager.pointScaleY;

				textColour = DesktopTextColour;
			}

			// Right	TR.
			scoreX = 640 - buttonWidth;

			// Centre.
			clockCentreX = clockX + ( buttonWidth / 2.0f );
			scoreCentreX = scoreX + ( buttonWidth / 2.0f );

			// Score box.
			scoreBoxWidth = buttonWidth * 1.5f;
			// The box is 1.5 times the button width. At a width of 70 it is 105 wide, starts at
			// 535 and centres at 587.5.
			scoreBoxX = 640 - scoreBoxWidth;								// Right	TR.
			scoreBoxCentreX = scoreBoxX + ( scoreBoxWidth / 2.0f );		// Centre.

			// Add centres.
			clockCentreY = clockY + ( buttonHeight / 2.0f );

			// Down.
			scoreY = 480 - buttonHeight;
			// With a desktop height of 20, the score row sits at 460 with its centre at 470. On
			// mobile the height is 40, giving a row at 440 and a centre at 460.
			scoreCentreY = scoreY + ( buttonHeight / 2.0f );
		}

		// Get width of box.
		public float GetButtonWidth()
		{
			return buttonWidth;
		}

		// Close the menu.
		public void CloseMenu( bool playsounds = true )
		{
			game.SceneRenderer.ResetWorldTransform();

			if( playsounds == true )
			{
				session.GetTrackerPanel()?.DrawBoard();
			}
		}

		// Menu closed.
		public void OnClosed()
		{
		}

		// Draw.
		public void DrawStatus()
		{
			if( PlatformDetector.IsPhoneOrTablet() == true )
			{
				// Keep the clock text up to date.
				GetClockLabel();
			}
			else
			{
				// Quit drawing if no new icons to show.
				if( session.GetTutorial().IsPlaying() )
					return;

				// Nothing is drawn when no item is enabled and the menu button has fully faded.
				if( ( session.GetOptions( false ).Misc.ShowScore == false ) && ( session.GetOptions( false ).Misc.ShowTime == false ) && ( session.GetOptions( false ).Misc.ShowClock == false ) && ( opacity <= 0 ) )
					return;

				// Decide what to draw
				sbyte show = 1;
				if( session.GetOptions( false ).Misc.ShowScore == false )
					show = 2;
				else if( session.GetOptions( false ).Misc.ShowTime == false )
					show = 0;

				// Start.
				bool beginDraw = game.SceneRenderer.TryBeginFrame( true );

				// Draw popup boxes.
				if( session.GetOptions( false ).Misc.ScoreTimeBlend < 1.0f )
					game.SceneRenderer.ResetBlendMode();

				// Time clock.
				if( session.GetOptions( false ).Misc.ShowTime == true )
				{
					session.ScoreBackground.SetRect( clockX, scoreY, buttonWidth, buttonHeight );
					session.ScoreBackground.DrawTinted( in boxColour );
				}

				// Score.
				if( session.GetOptions( false ).Misc.ShowScore == true )
				{
					if( session.GetOptions( false ).Misc.ShowScore == true )
					{
						session.ScoreBackground.SetRect( scoreX, scoreY, buttonWidth, buttonHeight );
						session.ScoreBackground.DrawTinted( in boxColour );
					}
					else
					{
						session.ScoreBackground.SetRect( scoreBoxX, scoreY, scoreBoxWidth, buttonHeight );
						session.ScoreBackground.DrawTinted( in boxColour );

						session.ScoreBackground.SetRect( scoreBoxX, scoreY - buttonHeight, scoreBoxWidth, buttonHeight );
						session.ScoreBackground.DrawTinted( in boxColour );
					}
				}

				// Wall clock.
				if( session.GetOptions( false ).Misc.ShowClock == true )
				{
					if( show == 0 )
						session.ScoreBackground.SetRect( clockX, scoreY, buttonWidth, buttonHeight );
					else if( show == 1)
						session.ScoreBackground.SetRect( clockX, clockY, buttonWidth, buttonHeight );
					else if(show == 2)
						session.ScoreBackground.SetRect( scoreX, scoreY, buttonWidth, buttonHeight );
					session.ScoreBackground.DrawTinted( in boxColour );
				}

				// Add battery box.
				BatteryIndicator indicator = session.GetPromotions();
				BatteryIndicator.BatteryState battery = indicator?.GetState();
				if( ( indicator != null ) && ( battery != null ) && ( battery.IsPresent == true ) && ( battery.ChargePercent != null ) && ( session.GetOptions( false ).Misc.BatteryShowType != 5 ) )
				{
					// Type 3 always shows the battery, and type 5 never does, since it is excluded
					// above. Other types show it only on AC power, and only while the charge is at
					// or under the throb percentage, or type 0, type 2 at 25 or less, or type 1 at
					// 50 or less.
					if( ( session.GetOptions( false ).Misc.BatteryShowType == 3 ) || ( ( battery.OnAcPower == true ) && ( ( ( battery.ChargePercent.Value >= 0 ) && ( battery.ChargePercent.Value <= session.GetOptions( false ).Misc.BatteryThrobPerc ) ) || ( ( session.GetOptions( false ).Misc.BatteryShowType == 0 ) || ( ( session.GetOptions( false ).Misc.BatteryShowType == 2 ) && ( battery.ChargePercent.Value <= 25 ) ) || ( ( session.GetOptions( false ).Misc.BatteryShowType == 1 ) && ( battery.ChargePercent.Value <= 50 ) ) ) ) ) )
					{
						// Set blink to semi-transparent.
						if( ( battery.OnAcPower == true ) && ( battery.ChargePercent.Value >= 0 ) && ( battery.ChargePercent.Value <= session.GetOptions( false ).Misc.BatteryThrobPerc ) )
						{
							// While throbbing, alpha follows a sine driven by blinkTimer. On
							// leaving that state, alpha is set once back to BatteryTrans as a
							// fraction, for example 80 gives 0.8.
							indicator.SetAlpha( DesktopHelper.SineOscillateSimple( ref blinkTimer, game.FixedStepSeconds ) );
							blinking = true;
						}
						// Set blink back to solid.
						else if( blinking == true )
						{
							indicator.SetAlpha( session.GetOptions( false ).Misc.BatteryTrans / 100.0f );
							blinking = false;
						}

						// Draw battery box.
						indicator.Draw( true );
					}
				}

				if( session.GetOptions( false ).Misc.ScoreTimeBlend < 1.0f )
					game.SceneRenderer.DisableBlend();

				// Add text.
				session.GetDisplay().SetScale( textScale );
				// Text alpha uses ScoreTimeBlend so text fades together with the boxes.
				session.GetDisplay().SetTint( textColour.R, textColour.G, textColour.B, session.GetOptions( false ).Misc.ScoreTimeBlend );

				session.GetDisplay().BeginDrawingDefault((sbyte)1);

				// Add time.
				if( session.GetOptions( false ).Misc.ShowTime == true )
					session.GetDisplay().DrawTextAligned( clockCentreX, scoreCentreY, session.GetTimeTracker().GetTimeLabel(), false );

				// Add score.
				if( session.GetOptions( false ).Misc.ShowScore == true )
				{
					if( session.GetInteraction().IsTutorialActive() == false )
					{
						if( session.GetOptions( false ).Misc.ShowScore == true )
						{
							session.GetDisplay().DrawTextAligned( scoreCentreX, scoreCentreY, session.GetScoreboard().GetScoreText(), false );
						}
					}
					else
					{
						if( titleCaption != null )
							session.GetDisplay().DrawTextAligned (scoreCentreX, scoreCentreY, titleCaption, false);
					}
				}
				// Add current time.
				if ((session.GetOptions(false).Misc.ShowClock == true) && (session.GetTutorial().IsPlaying() == false))
				{
					if (show == 0)
						session.GetDisplay().DrawTextAligned (clockCentreX, scoreCentreY, GetClockLabel(), false);
					else if( show == 1)
						session.GetDisplay().DrawTextAligned(clockCentreX, clockCentreY, GetClockLabel(), false);
					else if(show == 2)
						session.GetDisplay().DrawTextAligned(scoreCentreX, scoreCentreY, GetClockLabel(), false);
				}
				session.GetDisplay().EndDrawing();

				// Draw menu button.
				DrawMenuButton();

				// Stop.
				if( beginDraw == true )
					game.SceneRenderer.FinishFrame();
			}
		}

		// Menu button box.
		public void DrawMenuButton()
		{
			if( PlatformDetector.IsPhoneOrTablet() == false )
			{
				// Stop displaying if opacity is zero.
				if( opacity == 0 )
					return;

				// Quit drawing if no new icons to show.
				if( session.GetTutorial().IsPlaying() )
					return;

				// Start.
				bool beginDraw = game.SceneRenderer.TryBeginFrame( true );

				// Draw popup boxes.
				game.SceneRenderer.ResetBlendMode();

				session.ScoreBackground.SetRect( scoreX, 0, buttonWidth, buttonHeight );
				// At full opacity the shared box colour is used, and its alpha already equals the
				// blend.
				if( opacity != 1)
				{
					// Set alpha.
					session.ScoreBackground.DrawTinted (new Engine.ColourRGBA (1.0f, 1.0f, 1.0f, opacity * session.GetOptions(false).Misc.ScoreTimeBlend));
				}
				else
				{
					session.ScoreBackground.DrawTinted (in boxColour);
				}

				game.SceneRenderer.DisableBlend();

				// Add text.
				session.GetDisplay().BeginDrawingDefault((sbyte)1);
				session.GetDisplay().SetScale( textScale );
				session.GetDisplay().SetTint( textColour.R, textColour.G, textColour.B, opacity * session.GetOptions( false ).Misc.ScoreTimeBlend );

				if( menuCaption != null )
					session.GetDisplay().DrawTextAligned( scoreCentreX, clockCentreY, menuCaption, false );

				session.GetDisplay().EndDrawing();

				// Stop.
				if( beginDraw == true )
					game.SceneRenderer.FinishFrame();
			}
		}

		// Public function to display a title banner.
		public void DrawTitle( float text_height, float h_scale, sbyte show_type )
		{
			// Start.
			bool beginDraw = game.SceneRenderer.TryBeginFrame( true );

			// Construct a new centred box.
			float height = 480 - text_height;

			// The banner fills from text_height down to 480. With text_height 400, height is 80
			// and mid is 440.
			float mid = text_height + ( height / 2.0f );

			game.SceneRenderer.ResetBlendMode();

			if( show_type == 0 )
				session.ScoreBackground.SetTintRgba( 1.0f, 1.0f, 1.0f, 0.2f );
			else
				session.ScoreBackground.SetTintRgba( 1.0f, 1.0f, 1.0f, 0.4f );

			session.ScoreBackground.DrawThreeSlice( new Engine.Dimension( 0, text_height, 640, height ), 15.0f, 0.25f, true, true );

			game.SceneRenderer.DisableBlend();

			// Add text.
			session.GetDisplay().SetScale( textScale.X * h_scale, textScale.Y * h_scale );

			session.GetDisplay().BeginDrawingDefault((sbyte)1);
			if( show_type == 0 )
			{
				session.GetDisplay().SetTint( textColour.R, textColour.G, textColour.B, 0.35f );
				// Time and score sit at the centres of the left and right halves of 640, and the
				// rules text sits at the midpoint of 320.
				session.GetDisplay().DrawTextAligned( 160, mid, session.GetTimeTracker().GetTimeLabel(), false );
				session.GetDisplay().DrawTextAligned( 480, mid, session.GetScoreboard().GetScoreText(), false );
				session.GetDisplay().SetTint( textColour.R, textColour.G, textColour.B, 0.7f );
				session.GetDisplay().DrawTextAligned( 10, mid, TextRenderer.HorizontalAlignment.Left, TextRenderer.VerticalAlignment.Middle, new LocalizedText( "Solitaire 3D" ), false );
				session.GetDisplay().DrawTextAligned( 320, mid, new LocalizedText( session.GetGameRules().GetCurrentGameName() ), false );
				session.GetDisplay().DrawTextAligned( 630, mid, TextRenderer.HorizontalAlignment.Right, TextRenderer.VerticalAlignment.Middle, new LocalizedText( "TelriLia.com" ), false );
			}
			else
			{
				session.GetDisplay().SetTint( textColour.R, textColour.G, textColour.B, 1.0f );
				session.GetDisplay().DrawTextAligned( 10, mid, TextRenderer.HorizontalAlignment.Left, TextRenderer.VerticalAlignment.Middle, new LocalizedText( "For Macs, PCs, iPhones, iPads & Android" ), false );
				session.GetDisplay().DrawTextAligned( 630, mid, TextRenderer.HorizontalAlignment.Right, TextRenderer.VerticalAlignment.Middle, new LocalizedText( "TelriLia.com" ), false );
			}

			session.GetDisplay().EndDrawing();

			// Stop.
			if( beginDraw == true )
				game.SceneRenderer.FinishFrame();
		}

		// Get the current wall clock text.
		public LocalizedText GetClockLabel()
		{
			// Return current string if we are less than a minute.
			if( ( lastClockUpdate != null ) && ( game.GameTime - lastClockUpdate.Value < 60.0 ) )
			{
				return clockText;
			}

			// Get time.
			TimeOfDay now = TimeOfDay.Now();

			// Step to 12 hour clock.
			if( now.Hour > 12 )
			{
				now.Hour -= 12;
			}
			else if( now.Hour == 0 )
			{
				now.Hour = 12;
			}

			if( clockText == null )
			{
				clockText = new LocalizedText( "" );
			}
			// Minutes are always two digits, so 9:05 rather than 9:5.
			clockText.ChangeKey( now.Hour.ToString() + ":" + now.Minute.ToString( "D2" ) );

			// This is now, so save it.
			lastClockUpdate = game.GameTime;

			// On phones and tablets the text is also pushed into the session display, since
			// DrawStatus only calls this method there.
			if( PlatformDetector.IsPhoneOrTablet() == true )
				session.GetScreens( false ).GetDlcFriendsPanel().ShowClockLabel( clockText );

			return clockText;
		}

		// Turn menu on.
		public void OpenMenu(bool fadeIn)
		{
			if( PlatformDetector.IsPhoneOrTablet() == true )
			{
				return;
			}

			// If menu button was pressed recently then do nothing.
			if( session.GetScreens( false ).NextState().PausedAt != null )
			{
				// Ignores opening within half a second of the last menu press. This stops the
				// press that closed the menu from reopening it.
				double period = game.GameTime - session.GetScreens( false ).NextState().PausedAt.Value;
				if( period < 0.5 )
				{
					return;
				}
			}

			// Make visible.
			menuVisible = true;

			// Fading in starts at full opacity straight away. Otherwise Update ramps opacity up,
			// and the auto hide is armed.
			if( fadeIn == true )
				opacity = 1.0f;

			// Request auto hide.
			fadeRequested = !fadeIn;
			fadeStart = game.GameTime;
		}

		// Turn menu off.
		public void HideMenu()
		{
			if (PlatformDetector.IsPhoneOrTablet () == true) {
				return;
			}

			// The button stays visible unless HideMenuButton is enabled.
			if (session.GetOptions (false).Misc.HideMenuButton == false) {
				return;
			}

			// Enable fade out.
			menuVisible = false;
			fadeStart = 0;
			fadeRequested = false;
		}

		// Return true if the menu is visible.
		public bool IsMenuVisible()
		{
			return menuVisible;
		}

		// Refresh battery on next update.
		public void ResetBatteryTimer()
		{
			// Zero is always at or before the game time, so the next Update refreshes the battery.
			nextBatteryRefresh = 0;
		}

		// Update.
		public bool Update( bool callingTap )
		{
			if( session.GetUser( true ) == null )
			{
				return false;
			}

			// Refresh battery life.
			if( ( session.GetPromotions() != null ) && ( session.GetOptions( false ).Misc.BatteryShowType != 5 ) && ( game.GameTime >= nextBatteryRefresh ) )
			{
				session.GetPromotions().Refresh();
				// Refreshes at most once every 5 seconds of game time.
				nextBatteryRefresh = game.GameTime + 5;
			}

			if( PlatformDetector.IsPhoneOrTablet() == true )
				return false;

			// Keep sync'ing opacity.
			if( boxColour.A != session.GetOptions( false ).Misc.ScoreTimeBlend )
			{
				boxColour.A = session.GetOptions( false ).Misc.ScoreTimeBlend;
			}

			bool changed = false;
			if( ( menuVisible == true ) && ( callingTap == false ) && ( session.GetGameState() == GameSession2.GameState.Playing ) && ( session.GetTutorial().IsPlaying() == false ) )
			{
				// Fade in.
				if( opacity < 1.0f )
				{
					// Fading in takes half a second and fading out about 3 seconds, at 2 and 0.333
					// per second.
					opacity += 2.0f * game.FixedStepSeconds;
					if( opacity > 1.0f ) opacity = 1.0f;
					changed = true;
				}

				// Check for auto hide.
				if( fadeRequested == true )
				{
					if( fadeStart == 0.0 )
					{
						fadeStart = game.GameTime;
					}

					// Unpress menu button after 1/2 second.
					if( game.GameTime - fadeStart > 0.5 )
					{
						// Releases the menu button half a second after a request. fadeStart
						// becomes 0, so the hide check below fires at once when HideMenuButton is
						// enabled.
						session.GetDialogs().ToggleMenuWindow();
						fadeStart = 0.0;
						fadeRequested = false;
						changed = true;
					}
				}

				// Hide menu mode.
				if( ( session.GetOptions( false ).Misc.HideMenuButton == true ) && ( game.GameTime > fadeStart + 1.0 ) )
				{
					HideMenu();
				}
			}
			else if( callingTap == false )
			{
				fadeStart = 0;

				// Fade out.
				if( opacity > 0 )
				{
					opacity -= 0.333f * game.FixedStepSeconds;
					if( opacity < 0 ) opacity = 0;
					fadeStart = 0;
					fadeRequested = false;
					changed = true;
				}
			}

			// True when opacity or the button state changed this step, so the caller knows to
			// redraw.
			return changed;
		}
	}
}
