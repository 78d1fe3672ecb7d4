/*
 * Runs the solitaire win celebration. StartWinAnim picks one of eight card routines at random and
 * hands its init, move and Cleanup callbacks to the card animator. It then builds the
 * congratulations text and loads a scrolling, colour-tinted background. Each move routine keeps
 * its own sub-steps in the shared m_StageInitialPhase, which StartWinAnim resets to 0. Update must
 * run each frame to step the text panels and the fade sequence in m_FadePhase, which DrawWhite
 * reads to choose between the old board under a haze and the background with cards and text.
 * Cleanup sets m_CurrentStage back to -1, which turns Update and DrawWhite into no-ops, and
 * unloads the background.
 */
using System;
using Microsoft.Xna.Framework;
using Engine;
using App;
using App.Friends;
using Core;
using Solitaire.Core;

namespace Hud
{
	/// <summary>
	/// Most per-run fields are reset in StartWinAnim, not only in the constructor, so the random
	/// choices, fade state and text state start fresh on each call.
	/// </summary>
	public class WinCelebration
	{
		/// <summary>
		/// Supplies GameTime, FixedStepSeconds and the scene renderer, and is cast to AppGame for
		/// layout and mouse calls, so the launcher must be an AppGame at run time or those casts
		/// throw.
		/// </summary>
		GameLauncher m_GraphicsManager = null;
		
		GameSession2 m_Game;
		GenClass m_Gen;
		CardsCore.Cards m_Cards;
		SolitaireController m_Anim;
		/// <summary>
		/// Full-screen fade that DrawWhite draws while m_FadePhase is 0 or 1, with m_ProgressDraw
		/// as its amount.
		/// </summary>
		ProgressBar m_WhiteHaze;
		
		/// <summary>
		/// Sub-state of the running move routine; each stage gives its values its own meaning, and
		/// 0 always means the routine sets itself up on its next call.
		/// </summary>
		int m_StageInitialPhase;
		
		/// <summary>
		/// Stage 1 only: m_TravA holds the per-axis phase speeds of the floating motion,
		/// m_TravAADir their drift rates, and m_TravR the Y and Z spin rates.
		/// </summary>
		Vector3 m_TravA;
		Vector3 m_TravAADir;
		Vector3 m_TravR;
		Vector3 m_TravRADir;
		
		bool m_WhiteIsLoaded = false;
		
		ManagedTexture m_SquareImage = null;
		VertexBuffer m_Square = null;
		/// <summary>
		/// Index of the text panel being played, 0 or 1; -1 while the panels are unloaded, which
		/// stops Update from stepping them.
		/// </summary>
		sbyte m_SquareImageDrawOrder = -1;
		/// <summary>
		/// 0 fades the board out, 1 fades the background in, and 2 to 19 are 4-second steps after
		/// that, wrapping back to 2.
		/// </summary>
		sbyte m_FadePhase;
		
		/// <summary>
		/// Haze amount: it runs from 1 down to 0 in fade phase 0, then back up to 1 in phase 1.
		/// </summary>
		float m_ProgressDraw;
		float m_ProgressFade;
		
		/// <summary>
		/// -1 while idle; otherwise the routine chosen by StartWinAnim, which every drawing and
		/// update method checks first.
		/// </summary>
		int m_CurrentStage;
		/// <summary>
		/// Copied into each card's Alpha by SetStage0; only stage 0 reads it back, as a speed
		/// factor.
		/// </summary>
		float m_PhaseStart;
		
		/// <summary>
		/// When set, Cleanup asks the rules to reconfigure lighting and clears the flag.
		/// </summary>
		bool m_LightingChanged;
		/// <summary>
		/// Set by Update once the fade steps pass phase 5; with the GameOverShowText option at 2 it
		/// hides the text from then on.
		/// </summary>
		bool m_TextCycled;
		
		int m_TextStage;
		string m_CongratsText;
		string m_CongratsText2;
		/// <summary>
		/// Shrink factor of at most 1, computed by CalcWinText and applied to the second text
		/// panel.
		/// </summary>
		float m_CongratsTextWScale;
		const int Stage_WinAnim = 8;
		const float NumCardRotsOverall = 3;
		
		/// <summary>
		/// Stage 3 wheel state, reset with default() on the routine's first call.
		/// </summary>
		WheelState m_Wheel;
		/// <summary>
		/// Stage 4 timer: the time at which its current bounce period ends.
		/// </summary>
		double m_StageTime;
		/// <summary>
		/// Stage 5 uses the swing and wave tweens plus m_Sway; stage 6 uses the orbit tweens; stage
		/// 7 uses m_Shuffle and the snake tweens.
		/// </summary>
		TweenState m_SwingTween;
		TweenState m_WaveTween;
		SwayState m_Sway;
		TweenState m_OrbitTweenA;
		TweenState m_OrbitTweenB;
		ShuffleState m_Shuffle;
		TweenState m_SnakeTweenA;
		TweenState m_SnakeTweenB;
		/// <summary>
		/// Stage 7 wave phases; m_PrevWaveX holds the previous call's m_WaveX so a drop in it can
		/// be detected.
		/// </summary>
		float m_WaveX;
		float m_WaveY;
		float m_PrevWaveX;
		/// <summary>
		/// Time at which the current 4-second fade step began.
		/// </summary>
		double m_SecondOfStage;
		const float WinStage_TimePerStep = 1;
		
		/// <summary>
		/// Nine background colours; the three colour arrays below are sized by it.
		/// </summary>
		const int NumWhiteFadeUseColours = 9;
		/// <summary>
		/// Degrees to radians, π/180.
		/// </summary>
		const float DegToRad = 0.017453292f;
		
		/// <summary>
		/// Panel 0 shows the greeting and panel 1 the game-completed text; Update plays them one
		/// after the other.
		/// </summary>
		TextPanel[] m_TextTexture = new TextPanel[ 2 ];
		/// <summary>
		/// Current tint of each background colour, rewritten every frame by DrawWhite.
		/// </summary>
		ColourRGBA[] m_SquareColour = new ColourRGBA[ NumWhiteFadeUseColours ];
		/// <summary>
		/// Per-channel oscillator phase of each colour, advanced in place by DrawWhite.
		/// </summary>
		Vector3[] m_SquareltPhase = new Vector3[ NumWhiteFadeUseColours ];
		/// <summary>
		/// Per-channel oscillator speed, chosen in StartWinAnim.
		/// </summary>
		Vector3[] m_SquareSpeed = new Vector3[ NumWhiteFadeUseColours ];
		
		/// <summary>
		/// Multipliers shared by every stage 0 card: m_WhiteGlow scales orbit speed and m_WhiteFade
		/// scales spin; the step fields hold the sign of their drift.
		/// </summary>
		float m_WhiteGlow = 1;
		float m_WhiteFade = 1;
		float m_WhiteGlowStep = 1;
		float m_WhiteFadeStep = 1;
		
		/// <summary>
		/// Looks up the rules, cards and gesture objects from the session and asserts each exists;
		/// the texture and text panels are only created later, in LoadWhite.
		/// </summary>
		internal WinCelebration( GameSession2 game )
		{
			m_Game = game;
			
			Log2.Assert( m_Game != null, "No game." );
			
			m_Gen = game.GetGameRules();
			Log2.Assert( m_Gen != null, "No gen." );
			
			m_Cards = game.GetCards();
			Log2.Assert( m_Cards != null, "No cards." );
			
			m_Anim = game.GetGestures();
			Log2.Assert( m_Anim != null, "No anim." );
			
			m_GraphicsManager = m_Game.GetGame();
			
			m_WhiteHaze = new ProgressBar( m_GraphicsManager );
			
			m_SquareImage = null;
			m_Square = null;
			m_TextTexture[ 0 ] = null;
			m_TextTexture[ 1 ] = null;
			m_SquareImageDrawOrder = -1;
			
			m_StageInitialPhase = 0;
			
			m_TravA = new Vector3( 0, 0, 0 );
			m_TravAADir = new Vector3( 0, 0, 0 );
			m_TravR = new Vector3( 0, 0, 0 );
			m_TravRADir = new Vector3( 0, 0, 0 );
			m_WhiteIsLoaded = false;
			
			m_FadePhase = 0;
			m_ProgressDraw = 1;
			m_ProgressFade = 0;
			m_CurrentStage = -1;
			m_PhaseStart = 0;
			m_LightingChanged = false;
			
			// Colours start white until DrawWhite first writes them.
			for( int i = 0; i < NumWhiteFadeUseColours; i ++ ) this.m_SquareColour[ i ] = new ColourRGBA( 1, 1, 1, 1 );

			m_TextCycled = false;
			
			m_TextStage = -1;
			m_CongratsText = null;
			m_CongratsText2 = null;
			m_CongratsTextWScale = 1;
		}
		
		/// <summary>
		/// Starts a celebration. phaseStart reaches each card's Alpha and scales stage 0's speed.
		/// </summary>
		public void StartWinAnim( float phaseStart )
		{
			// Each colour channel gets a random start phase up to 2π and a speed drawn from 0.1 to
			// 0.3, so the nine tints drift out of step.
			for( int i = 0; i < NumWhiteFadeUseColours; i ++ )
			{
				m_SquareltPhase[ i ].X = DesktopHelper.RandomFloat( MathHelper.TwoPi, false );
				m_SquareltPhase[ i ].Y = DesktopHelper.RandomFloat( MathHelper.TwoPi, false );
				m_SquareltPhase[ i ].Z = DesktopHelper.RandomFloat( MathHelper.TwoPi, false );
				m_SquareSpeed[ i ].X = DesktopHelper.RandomRangeFloat( 0.1f, 0.3f, true );
				m_SquareSpeed[ i ].Y = DesktopHelper.RandomRangeFloat( 0.1f, 0.3f, true );
				m_SquareSpeed[ i ].Z = DesktopHelper.RandomRangeFloat( 0.1f, 0.3f, true );
			}
			
			// Resets the fade so Update begins by fading the board out.
			m_FadePhase = 0;
			m_ProgressDraw = 1;
			m_ProgressFade = 0;
			
			m_TextCycled = false;
			
			// Picks the routine; the final else below covers stage 7 and any other value.
			m_CurrentStage = ObjectCopier.RandomInt( Stage_WinAnim );
			m_PhaseStart = phaseStart;
			
			if( m_CurrentStage == 0 )
			{
				// Stage 0 passes per-card init and move callbacks, both taking a card by ref, in
				// different argument slots from the other stages. Those pass a move routine taking
				// only an int plus a per-card init. Every stage passes Cleanup.
				m_Game.GetCards().StartCustomAnimation( 52, phaseStart, null, null, SetStage0Init, SetStage0Move, Cleanup, true );
				m_Anim.hasPendingEffects = true;
			}
			else if( m_CurrentStage == 1 )
			{
				// Stage 1 does not set hasPendingEffects here; its move routine sets it once it
				// reaches sub-phase 2.
				m_Game.GetCards().StartCustomAnimation( 52, phaseStart, null, SetStage1Move, SetStage1Init, null, Cleanup, true );
			}
			else if( m_CurrentStage == 2 )
			{
				m_Game.GetCards().StartCustomAnimation( 52, phaseStart, null, SetStage2Move, SetStage2Init, null, Cleanup, true );
				m_Anim.hasPendingEffects = true;
			}
			else if( m_CurrentStage == 3 )
			{
				m_Game.GetCards().StartCustomAnimation( 52, phaseStart, null, SetStage3Move, SetStage3Init, null, Cleanup, true );
				m_Anim.hasPendingEffects = true;
			}
			else if( m_CurrentStage == 4 )
			{
				m_Game.GetCards().StartCustomAnimation( 52, phaseStart, null, SetStage4Move, SetStage4Init, null, Cleanup, true );
				m_Anim.hasPendingEffects = true;
			}
			else if( m_CurrentStage == 5 )
			{
				m_Game.GetCards().StartCustomAnimation( 52, phaseStart, null, SetStage5Move, SetStage5Init, null, Cleanup, true );
				m_Anim.hasPendingEffects = true;
			}
			else if( m_CurrentStage == 6 )
			{
				m_Game.GetCards().StartCustomAnimation( 52, phaseStart, null, SetStage6Move, SetStage6Init, null, Cleanup, true );
				m_Anim.hasPendingEffects = true;
			}
			else
			{
				m_Game.GetCards().StartCustomAnimation( 52, phaseStart, null, SetStage7Move, SetStage7Init, null, Cleanup, true );
				m_Anim.hasPendingEffects = true;
			}
			
			// Makes the chosen move routine run its own first-call setup.
			m_StageInitialPhase = 0;
			
			m_TextStage = LanguageManager.GetTokenIndex( "Game_Congratulations" );
			
			// Must come before LoadWhite, because SetupWhiteAssets reads the text and width scale
			// it computes.
			CalcWinText( false );
			
			// LoadWhite only loads when IsWhiteReady holds (cards animating and a stage set), so
			// it has to follow StartCustomAnimation and the stage assignment.
			LoadWhite();

			m_Game.SetWideClipRange( true );
		}
		
		/// <summary>
		/// Builds the uppercase result text and its width scale from the game name and the current
		/// layout.
		/// </summary>
		void CalcWinText( bool onlyInSwitch = false )
		{
			m_CongratsText2 = null;
			
			int use = -1;
			
			// use starts at -1, so it always takes the rules' variant here.
			if( use < 0 ) use = m_Gen.variant;
			
			m_CongratsText = LanguageManager.FormatToken( "Game_GameCompleted", m_Gen.GetGameName( use ) );
			
			// Character thresholds per layout, indexed by the layout value, which therefore must
			// be 0 to 4.
			int[] CharMax = { 50, 25, 35, 30, 40 };
			
			int[] CharLimits = { 35, 15, 25, 20, 30 };

			int CharMaxV = CharMax[ (int)( (AppGame)m_GraphicsManager ).GetLayout( AppGame.Layout.Unset ) ];
			int CharLimitV = CharLimits[ (int)( (AppGame)m_GraphicsManager ).GetLayout( AppGame.Layout.Unset ) ];

			int CharU;

			// Text at or past the layout's maximum is split: the game name becomes line one and
			// Game_GameCompleted2 line two, and the longer of the two lines is measured.
			if( m_CongratsText.Length >= CharMaxV )
			{
				m_CongratsText = m_Gen.GetGameName( use );
				m_CongratsText2 = LanguageManager.FetchText( "Game_GameCompleted2" ).GetKey();
				
				CharU = Math.Max( m_CongratsText.Length, m_CongratsText2.Length );
			}
			else
			{
				CharU = m_CongratsText.Length;
			}

			// Equals CharLimitV / max(CharU, CharLimitV). With layout 0 (limit 35), a 70-character
			// line gives 0.5 and a 20-character line gives 1; the scale never enlarges.
			m_CongratsTextWScale = 1.0f / ( (float)Math.Max( CharU, CharLimitV ) / (float)CharLimitV );

			Log2.DebugRaw( "L: " + CharU.ToString() + ", ML: " + CharLimitV.ToString() + " => TW: " + m_CongratsTextWScale.ToString() );
			
			// Uppercasing happens after measuring, so the lengths above are taken from the
			// mixed-case text.
			if( StringExtensions.IsNotNullOrEmpty( m_CongratsText ) )
				m_CongratsText = m_CongratsText.ToUpper();
			if( StringExtensions.IsNotNullOrEmpty( m_CongratsText2 ) )
				m_CongratsText2 = m_CongratsText2.ToUpper();
		}
		
		/// <summary>
		/// With onlyInSwitch false it creates two new panels and restarts at panel 0. With true, as
		/// Update does when the cycle wraps, it keeps the panels and re-applies content, scale,
		/// text and effects with a fresh random tint.
		/// </summary>
		public void SetupWhiteAssets( bool onlyInSwitch )
		{
			if( !onlyInSwitch )
			{
				m_SquareImageDrawOrder = 0;

				m_TextTexture[ 0 ] = new TextPanel( m_GraphicsManager );
				m_TextTexture[ 1 ] = new TextPanel( m_GraphicsManager );
			}
				
			// Base panel sizes per layout, indexed like the arrays in CalcWinText.
			Vector2[] TSizes = { new Vector2( 0.18f, 0.36f ), new Vector2( 0.33f, 0.25f ), new Vector2( 0.22f, 0.35f ), new Vector2( 0.30f, 0.28f ), new Vector2( 0.17f, 0.31f ) };

			int CurType = (int)( (AppGame)m_GraphicsManager ).GetLayout( AppGame.Layout.Unset );

			Vector2 TScale = new Vector2( 1, 1 );

			float Weight = 1.0f;
			
			for( int i = 0; i < 2; i ++ )
			{
				m_TextTexture[ i ].SetContent( m_Game.GetDisplay() );

				// Panel 1 is 1.1 times larger and then shrunk by m_CongratsTextWScale; in layout 1
				// with scale 0.5 its width becomes 0.33 × 1.1 × 0.5 ≈ 0.18.
				if( i == 0 ) m_TextTexture[ i ].SetScale( TSizes[ CurType ].X * TScale.X, TSizes[ CurType ].Y * TScale.Y, Weight );
				else m_TextTexture[ i ].SetScale( TSizes[ CurType ].X * 1.1f * m_CongratsTextWScale * TScale.X, TSizes[ CurType ].Y * 1.1f * m_CongratsTextWScale * TScale.Y, Weight );
				
				m_TextTexture[ i ].SetPosition( 0, 21, 0 );
			}
			
			m_TextTexture[ 0 ].SetSingleLine( LanguageManager.FetchText( "Game_Congratulations" )?.GetKey() );

			// One-line text goes through SetSingleLine; the split form is joined with a newline
			// and set with SetText.
			if( StringExtensions.IsNullOrEmpty( m_CongratsText2 ) )
				m_TextTexture[ 1 ].SetSingleLine( m_CongratsText );
			
			else
			{
				string buildString = "";
				buildString = m_CongratsText;
				buildString += "\n";
				buildString += m_CongratsText2;
				m_TextTexture[ 1 ].SetText( buildString, false );
			}
			
			float[] textColour = new float[ 3 ];
			// One random tint from 0.6 to 1 per channel, shared by both panels and dimmed by the
			// screen brightness on phone or tablet.
			for( int i = 0; i < 3; i ++ ) textColour[ i ] = DesktopHelper.RandomRangeFloat( 0.6f, 1, false );
			
			if( PlatformDetector.IsPhoneOrTablet() )
			{
				for( int i = 0; i < 3; i ++ ) textColour[ i ] *= m_Game.GetScreens( false ).PeekState().GetOverallBrightness();
			}
			
			// Both factors are 1, so the offset elements below get the numbers written in.
			double TravLabelA = 1;
			double TravLabelB = 1;
			
			TextPanel t;
			
			// Panel 0's effects: start transparent, fade in, tween from white to the tint, bounce
			// in, then fade out. Update moves to panel 1 once IsFinished reports true.
			t = m_TextTexture[ 0 ];
			t.ClearElements();
			t.AddColourElement( new ColourRGBA( Colour.White, 0 ) ).SetTimes( 0, 3d * TravLabelB, 0 );
			t.AddFadeIn( 0.2f, false ).SetEnabled( true );
			t.AddColourTween( new ColourRGBA( Colour.White, 1 ), new ColourRGBA( textColour[ 0 ], textColour[ 1 ], textColour[ 2 ], 1 ), 0.1f, 0.1f, 0.1f );
			t.AddBounceIn( 0.2f, 0.5f ).SetTimes( 0, 1, 0 );
			t.AddOffsetElement( ( 8 ) * TravLabelA );
			t.AddFadeOut( 0.5f, false ).SetEnabled( true );
			t.AddOffsetElement( ( 5 ) * TravLabelB ).SetEnabled( true );
			
			// Panel 1's effects: a white-to-tint tween, a fade in, two slide passes separated by
			// offsets, then a fade out.
			t = m_TextTexture[ 1 ];
			t.ClearElements();
			t.AddColourTween( new ColourRGBA( Colour.White, 1 ), new ColourRGBA( textColour[ 0 ], textColour[ 1 ], textColour[ 2 ], 1 ), 0.1f, 0.1f, 0.1f );
			t.AddFadeIn( 0.2f, false );
			t.AddOffsetElement( ( 3 ) * TravLabelB );
			LetterTween ttr = t.AddSlideElement( 0, 1, 0.7f, 0.2f );
			ttr.SetTimes( 0, 1, 0 );
			ttr.SetEnabled( true );
			t.AddOffsetElement( ( 6 ) * TravLabelA ).SetEnabled( true );
			ttr = t.AddSlideElement( 0, 1, 0.4f, 0.2f );
			ttr.SetTimes( 0, 1, 0 );
			ttr.SetEnabled( true );
			t.AddOffsetElement( ( 5 ) * TravLabelA );
			t.AddFadeOut( 0.5f, false ).SetEnabled( true );
			t.AddOffsetElement( ( 15 ) * TravLabelB ).SetEnabled( true );
		}
		
		/// <summary>
		/// Runs the full SetupWhiteAssets, creating new panels, without loading the background
		/// texture.
		/// </summary>
		public void SetupWhite()
		{
			SetupWhiteAssets( false );
		}
		
		/// <summary>
		/// Per-card init shared by all eight stages: puts the card at a fixed start point, face up,
		/// with its face chosen from its slot number.
		/// </summary>
		public void SetStage0( int num, ref CardsCore.Cards.AnimatedCard cd )
		{
			cd.Anchor.X = 0;
			cd.Anchor.Y = 80;
			cd.Anchor.Z = -100;
			
			cd.Pivot.X = 0;
			cd.Pivot.Y = 0;
			cd.Pivot.Z = 0;
			
			cd.IsFaceUp = true;
			// Alpha carries m_PhaseStart; SetStage0Move multiplies its time step by it.
			cd.Alpha = this.m_PhaseStart;
			
			// The card starts at the deck's card scale; stage 0 later eases Direction to 0.8.
			cd.Direction = m_Game.GetDeckFactory().CardScale;
			
			// Slot to face: slots 0–12 get suit 4, wrapped to 0, slots 13–25 suit 3, 26–38 suit 2,
			// 39–51 suit 1, with ranks 13 down to 1 within each group. Slot 14 gives suit 3, rank
			// 12.
			int CardS = 3 - ( num / 13 );
			CardS ++;
			
			if( CardS == 4 ) CardS = 0;
			int CardV = 14 - ( ( num % 13 ) + 1 );

			cd.TopCard.SetFaceFromIndex( CardS, CardV );

			cd.TopCard.FaceUp2 = true;
		}
		
		public void SetStage0Init( int num, ref CardsCore.Cards.AnimatedCard cd )
		{
			SetStage0( num, ref cd );
		}
		
		/// <summary>
		/// Per-card move for stage 0. Status walks each card through wait, lift, settle into orbit
		/// and free orbit, while the shared glow and fade values vary speed and spin.
		/// </summary>
		public void SetStage0Move( int num, ref CardsCore.Cards.AnimatedCard cd )
		{
			// Progress unit per call: Alpha × step × 3, so with Alpha 1 and a 1/60 s step it is
			// 0.05.
			float CTSDiff = cd.Alpha * m_GraphicsManager.FixedStepSeconds * 3;
			
			Vector3 SSize = new Vector3( 0.8f, 0.8f, 0.8f );
			float CardYValue = CardRenderer.CardBaseHeight * 0.5f * SSize.Y;
			
			// Status 0 picks the orbit. Perc uses num % 26, so the two halves of the deck share
			// starting angles and are told apart by the branches below.
			if( cd.Status == 0 )
			{
				float Perc = (float)( num % 26 ) / (float)m_Game.GetCards().Animations[ 0 ].CardCount();
				cd.Origin.X = 16;
				cd.Origin.Y = 16;
				cd.Origin.Z = Perc * 2.0f * MathHelper.TwoPi;
				
				cd.StartX = 0.8f;
				cd.StartY = 1.2f;
				
				cd.Scale.Z = CardYValue;
				
				cd.Tilt.Y = 0;
				cd.Tilt.Z = Perc * MathHelper.Pi * 4;
				
				// Slots below 26 get a mirrored orbit 1.5 times larger (-24, 24), a Y tilt turned
				// by π, and different orbit and spin speeds.
				if( num < 26 )
				{
					cd.Tilt.Y += MathHelper.Pi;
					
					cd.Origin.X = -cd.Origin.X * 1.5f;
					cd.Origin.Y = cd.Origin.Y * 1.5f;
					
					cd.StartX = 0.5f;
					cd.StartY = 2.5f;
				}
				// Slots below 13 also turn π about Z, wrapped back under 2π.
				if( num < 13 )
				{
					cd.Tilt.Z += MathHelper.Pi;

					if( cd.Tilt.Z > MathHelper.TwoPi )
					{
						cd.Tilt.Z -= MathHelper.TwoPi;
					}
				}
				
				cd.Status = 1;
			}
			else if( cd.Status == 1 )
			{
				// Status 1 waits until the previous slot reaches status 2, so cards launch one
				// after another; slot 0 needs no wait.
				if( num == 0 || m_Game.GetCards().Animations[ 0 ].Slots[ num - 1 ].Status >= 2 )
				{
					cd.Rotation += 3 * CTSDiff;
					
					// Slot 0 passes on its first call, before Rotation has grown.
					if( num == 0 || cd.Rotation >= 1 )
					{
						cd.Status = 2;
						cd.Rotation = 1;
						
						// Plays sound id slot − 1 if card sounds are on; slot 0 plays none.
						if( m_Game.GetOptions( false ).Sounds.CardSoundsOn && cd.Slot != 0 )
						{
							m_Game.GetDisplayDriver().PlaySoundById( cd.Slot - 1 );
						}
					}
				}
			}
			else if( cd.Status == 2 )
			{
				// Status 2 lifts the card: Scale.Z moves toward four times the card half-height by
				// the fraction Rotation − 1, and Anchor.Z follows it. At Rotation 2, Scale.Z goes
				// back to orbit height.
				cd.Scale.Z = ( ( CardYValue * 4 ) - cd.Scale.Z ) * ( cd.Rotation - 1 ) + cd.Scale.Z;
				
				cd.Anchor.Z = cd.Scale.Z;
				
				cd.Rotation += 4 * CTSDiff;
				
				if( cd.Rotation >= 2 )
				{
					cd.Scale.Z = CardYValue;
					cd.Status = 3;
				}
			}
			else if( cd.Status == 3 )
			{
				// Takes the shorter turn: 2π is subtracted from Pivot when that lands closer to
				// Tilt. Pivot 6 and Tilt 0.5 give |6 − 6.283 − 0.5| = 0.78 < 5.5, so Pivot becomes
				// about −0.28.
				if( MathUtil.Abs( cd.Pivot.X - MathHelper.TwoPi - cd.Tilt.X ) < MathUtil.Abs( cd.Pivot.X - cd.Tilt.X ) )
				{
					cd.Pivot.X -= MathHelper.TwoPi;
				}
				
				if( MathUtil.Abs( cd.Pivot.Y - MathHelper.TwoPi - cd.Tilt.Y ) < MathUtil.Abs( cd.Pivot.Y - cd.Tilt.Y ) )
				{
					cd.Pivot.Y -= MathHelper.TwoPi;
				}
				
				if( MathUtil.Abs( cd.Pivot.Z - MathHelper.TwoPi - cd.Tilt.Z ) < MathUtil.Abs( cd.Pivot.Z - cd.Tilt.Z ) )
				{
					cd.Pivot.Z -= MathHelper.TwoPi;
				}

				// Pulls Anchor toward the orbit position in Scale and Pivot toward Tilt by the
				// fraction Rotation − 2. That fraction starts near 0 and grows by 0.01 × CTSDiff
				// per call, so the pull strengthens until Rotation reaches 3 and status 4 begins.
				cd.Anchor.X = ( cd.Scale.X - cd.Anchor.X ) * ( cd.Rotation - 2 ) + cd.Anchor.X;
				cd.Anchor.Y = ( cd.Scale.Y - cd.Anchor.Y ) * ( cd.Rotation - 2 ) + cd.Anchor.Y;
				cd.Anchor.Z = ( cd.Scale.Z - cd.Anchor.Z ) * ( cd.Rotation - 2 ) + cd.Anchor.Z;
				
				cd.Pivot.X = ( cd.Tilt.X - cd.Pivot.X ) * ( cd.Rotation - 2 ) + cd.Pivot.X;
				cd.Pivot.Y = ( cd.Tilt.Y - cd.Pivot.Y ) * ( cd.Rotation - 2 ) + cd.Pivot.Y;
				cd.Pivot.Z = ( cd.Tilt.Z - cd.Pivot.Z ) * ( cd.Rotation - 2 ) + cd.Pivot.Z;
				
				cd.Rotation += 0.01f * CTSDiff;
				
				if( cd.Rotation >= 3 )
				{
					cd.Status = 4;
				}
				
				// Eases each Direction axis toward 0.8 by 1.1 × CTSDiff per call, clamped so it
				// never passes the target.
				if( cd.Direction.X < SSize.X )
				{
					cd.Direction.X += CTSDiff * 1.1f;
					if( cd.Direction.X > SSize.X ) cd.Direction.X = SSize.X;
				}
				else if( cd.Direction.X > SSize.X )
				{
					cd.Direction.X -= CTSDiff * 1.1f;
					if( cd.Direction.X < SSize.X ) cd.Direction.X = SSize.X;
				}
				
				if( cd.Direction.Y < SSize.Y )
				{
					cd.Direction.Y += CTSDiff * 1.1f;
					if( cd.Direction.Y > SSize.Y ) cd.Direction.Y = SSize.Y;
				}
				else if( cd.Direction.Y > SSize.Y )
				{
					cd.Direction.Y -= CTSDiff * 1.1f;
					if( cd.Direction.Y < SSize.Y ) cd.Direction.Y = SSize.Y;
				}
				
				if( cd.Direction.Z < SSize.Z )
				{
					cd.Direction.Z += CTSDiff * 1.1f;
					if( cd.Direction.Z > SSize.Z ) cd.Direction.Z = SSize.Z;
				}
				else if( cd.Direction.Z > SSize.Z )
				{
					cd.Direction.Z -= CTSDiff * 1.1f;
					if( cd.Direction.Z < SSize.Z ) cd.Direction.Z = SSize.Z;
				}
			}
			else
			{
				// Status 4 and above: same scale easing, with the card locked to its orbit
				// position and tilt.
				if( cd.Direction.X < SSize.X )
				{
					cd.Direction.X += CTSDiff * 1.1f;
					if( cd.Direction.X > SSize.X ) cd.Direction.X = SSize.X;
				}
				else if( cd.Direction.X > SSize.X )
				{
					cd.Direction.X -= CTSDiff * 1.1f;
					if( cd.Direction.X < SSize.X ) cd.Direction.X = SSize.X;
				}
				
				if( cd.Direction.Y < SSize.Y )
				{
					cd.Direction.Y += CTSDiff * 1.1f;
					if( cd.Direction.Y > SSize.Y ) cd.Direction.Y = SSize.Y;
				}
				else if( cd.Direction.Y > SSize.Y )
				{
					cd.Direction.Y -= CTSDiff * 1.1f;
					if( cd.Direction.Y < SSize.Y ) cd.Direction.Y = SSize.Y;
				}
				
				if( cd.Direction.Z < SSize.Z )
				{
					cd.Direction.Z += CTSDiff * 1.1f;
					if( cd.Direction.Z > SSize.Z ) cd.Direction.Z = SSize.Z;
				}
				else if( cd.Direction.Z > SSize.Z )
				{
					cd.Direction.Z -= CTSDiff * 1.1f;
					if( cd.Direction.Z < SSize.Z ) cd.Direction.Z = SSize.Z;
				}

				cd.Anchor = cd.Scale;
				cd.Pivot = cd.Tilt;
			}
			
			// Orbit position for the next call, from radius Origin.X/Y and angle Origin.Z; it is
			// written after the status steps, so statuses 3 and 4 use the previous call's
			// position.
			cd.Scale.X = cd.Origin.X * (float)Math.Sin( cd.Origin.Z );
			cd.Scale.Y = cd.Origin.Y * (float)Math.Cos( cd.Origin.Z );
			
			// m_WhiteGlow bounces between −10 and 10 and m_WhiteFade between 0.1 and 2. Both are
			// shared and stepped on every call of this method, and a negative glow runs the orbit
			// backwards.
			if( m_WhiteGlowStep > 0 && m_WhiteGlow > 10 )
			{
				m_WhiteGlowStep = -m_WhiteGlowStep;
			}
			else if( m_WhiteGlowStep < 0 && m_WhiteGlow < -10 )
			{
				m_WhiteGlowStep = -m_WhiteGlowStep;
			}
			
			if( m_WhiteFadeStep > 0 && m_WhiteFade > 2 )
			{
				m_WhiteFadeStep = -m_WhiteFadeStep;
			}
			else if( m_WhiteFadeStep < 0 && m_WhiteFade < 0.1f )
			{
				m_WhiteFadeStep = -m_WhiteFadeStep;
			}
			
			m_WhiteGlow += 0.02f * m_WhiteGlowStep * m_GraphicsManager.FixedStepSeconds;
			m_WhiteFade += 0.007f * m_WhiteFadeStep * m_GraphicsManager.FixedStepSeconds;

			// Orbit angle advances by StartX × 0.2 × CTSDiff × glow and is kept within [0, 2π).
			cd.Origin.Z += cd.StartX * 0.2f * CTSDiff * m_WhiteGlow;
			
			if( cd.Origin.Z >= MathHelper.TwoPi ) cd.Origin.Z -= MathHelper.TwoPi;
			else if( cd.Origin.Z < 0 ) cd.Origin.Z += MathHelper.TwoPi;
			
			// Spin about Y is StartY × 15 degrees per unit of CTSDiff, scaled by m_WhiteFade and
			// kept within [0, 2π).
			cd.Tilt.Y += cd.StartY * 15 * CTSDiff * m_WhiteFade * DegToRad;
			
			if( cd.Tilt.Y >= MathHelper.TwoPi )
			{
				cd.Tilt.Y -= MathHelper.TwoPi;
			}
			else if( cd.Tilt.Y < 0 ) cd.Tilt.Y += MathHelper.TwoPi;
		}

		/// <summary>
		/// Like every stage's init, only applies SetStage0; the stage's own layout happens in its
		/// move routine's first call.
		/// </summary>
		public void SetStage1Init( int num, ref CardsCore.Cards.AnimatedCard cd )
		{
			SetStage0( num, ref cd );
		}

		/// <summary>
		/// Stage 1 per-frame routine. Sub-phase 0 stacks the cards on the pile, 1 shrinks them
		/// away, 2 regrows them at the centre, and from 2 on each card's Status releases it from
		/// the stack and sets it floating.
		/// </summary>
		public void SetStage1Move( int num )
		{
			CardsCore.Cards.AnimationState d = m_Game.GetCards().Animations[ 0 ];
			
			// Cards per 52-card deck, at least 1: 104 cards give 2, and 40 give 0, raised to 1.
			int NumLeadEls = m_Gen.Board.vars.TotalCards / 52;
			if( NumLeadEls < 1 ) NumLeadEls = 1;

			if( m_StageInitialPhase == 0 )
			{
				// Random floating speeds and spin rates for this run.
				Vector3Extensions.Set( ref m_TravA, DesktopHelper.RandomRangeFloat( 0.2f, 2, true ), DesktopHelper.RandomRangeFloat( 0.2f, 2, true ), DesktopHelper.RandomRangeFloat( 2.5f, 4, true ) );
				Vector3Extensions.Set( ref m_TravAADir, DesktopHelper.RandomRangeFloat( 0.03f, 0.2f, true ), DesktopHelper.RandomRangeFloat( 0.03f, 0.2f, true ), DesktopHelper.RandomRangeFloat( 0.03f, 0.2f, true ) );
				Vector3Extensions.Set( ref m_TravR, 0, DesktopHelper.RandomRangeFloat( 30, 70, true ) * DegToRad, DesktopHelper.RandomRangeFloat( 90, 160, true ) * DegToRad );
				Vector3Extensions.Set( ref m_TravRADir, DesktopHelper.RandomRangeFloat( 4, 20, true ) * DegToRad, DesktopHelper.RandomRangeFloat( 4, 20, true ) * DegToRad, DesktopHelper.RandomRangeFloat( 4, 20, true ) * DegToRad );
				DesktopHelper.RandomRangeFloat( 15, 80, true );
				DesktopHelper.RandomRangeFloat( 30, 180, true );
				
				for( int i = 0; i < d.CardCount(); i ++ )
				{
					CardsCore.Cards.AnimatedCard cde = d.Slots[ i ];
					
					// Stacks every card at the pile position, raised by CardDepth × TotalCards.
					cde.Anchor.X = m_Gen.Board.ruleSet.State.Pos.X;
					cde.Anchor.Y = m_Gen.Board.ruleSet.State.Pos.Y;
					cde.Anchor.Z = m_Gen.Board.ruleSet.State.Pos.Z + m_Game.GetDeckFactory().CardDepth * m_Gen.Board.vars.TotalCards;

					// Starts each card's release timer.
					cde.Timestamp = m_GraphicsManager.GameTime;
				}
				
				m_StageInitialPhase = 1;
				// Returning here keeps the status loop from running on the setup call.
				return;
			}
			
			if( m_StageInitialPhase == 1 )
			{
				for( int i = 0; i < d.CardCount(); i ++ )
				{
					CardsCore.Cards.AnimatedCard cde = d.Slots[ i ];
					
					// Shrinks all cards by 1000 × step per call and clamps at 0; X reaching 0
					// moves on to sub-phase 2.
					cde.Direction.X -= 1000 * m_GraphicsManager.FixedStepSeconds;
					cde.Direction.Y -= 1000 * m_GraphicsManager.FixedStepSeconds;
					cde.Direction.Z -= 1000 * m_GraphicsManager.FixedStepSeconds;
					
					if( cde.Direction.X < 0 )
					{
						cde.Direction.X = 0;
						m_StageInitialPhase = 2;
					}
					
					if( cde.Direction.Y < 0 )
					{
						cde.Direction.Y = 0;
					}
					
					if( cde.Direction.Z < 0 )
					{
						cde.Direction.Z = 0;
					}
				}
				// The status loop does not run while shrinking.
				return;
			}
			
			if( m_StageInitialPhase == 2 )
			{
				for( int i = 0; i < d.CardCount(); i ++ )
				{
					CardsCore.Cards.AnimatedCard cde = d.Slots[ i ];
					
					// Regrows at 0.1 per second, so 0 to 1 takes 10 seconds; X reaching 1 ends
					// sub-phase 2. Meanwhile every anchor is held at the centre.
					cde.Direction.X += 0.1f * m_GraphicsManager.FixedStepSeconds;
					cde.Direction.Y += 0.1f * m_GraphicsManager.FixedStepSeconds;
					cde.Direction.Z += 0.1f * m_GraphicsManager.FixedStepSeconds;
					
					if( cde.Direction.X > 1 )
					{
						cde.Direction.X = 1;
						m_StageInitialPhase = 3;
					}
					
					if( cde.Direction.Y > 1 )
					{
						cde.Direction.Y = 1;
					}
					
					if( cde.Direction.Z > 1 )
					{
						cde.Direction.Z = 1;
					}
					
					cde.Anchor = new Vector3( 0, 0, m_Game.GetDeckFactory().HalfCardHeight );
				}
				
				// From sub-phase 2 on, both branches keep hasPendingEffects set.
				m_Anim.hasPendingEffects = true;
			}
			else
			{
				m_Anim.hasPendingEffects = true;
			}
			
			for( int i = 0; i < d.CardCount(); i ++ )
			{
				CardsCore.Cards.AnimatedCard cde = d.Slots[ i ];
				
				if( cde.Status == 0 )
				{
					// A card is released (52 − i) × 0.09 s after its timestamp: slot 51 after 0.09
					// s, slot 0 after 4.68 s. Releases are only checked from sub-phase 2, so the
					// first may come at once.
					if( m_GraphicsManager.GameTime > cde.Timestamp + ( 52 - i ) * 0.09 )
					{
						cde.Status = 1;
						
						cde.Timestamp = m_GraphicsManager.GameTime;

						// Lowers every slot below the released one to the height of i cards (×
						// NumLeadEls), so the stack visibly shrinks.
						for( int j = i - 1; j >= 0; j -- )
						{
							d.Slots[ j ].Anchor.Z = m_Gen.Board.ruleSet.State.Pos.Z + m_Game.GetDeckFactory().CardDepth * i * NumLeadEls;
						}
					}
				}
				else if( cde.Status == 1 )
				{
					cde.Status = 2;
					// Status 1 aims the card at the centre, half a card height up.
					cde.Tilt = new Vector3( 0, 0, m_Game.GetDeckFactory().HalfCardHeight );
				}
				else if( cde.Status == 2 )
				{
					// Status 2 closes a tenth of the remaining gap per call, not scaled by time
					// step; the card moves on once the X and Y steps drop under 0.2.
					float ToMoveXvar = cde.Tilt.X - cde.Anchor.X;
					float ToMoveYvar = cde.Tilt.Y - cde.Anchor.Y;
					float ToMoveZvar = cde.Tilt.Z - cde.Anchor.Z;
					ToMoveXvar /= 10;
					cde.Anchor.X += ToMoveXvar;
					ToMoveYvar /= 10;
					cde.Anchor.Y += ToMoveYvar;
					ToMoveZvar /= 10;
					cde.Anchor.Z += ToMoveZvar;
					
					if( MathUtil.Abs( ToMoveXvar ) < 0.2f && MathUtil.Abs( ToMoveYvar ) < 0.2f )
					{
						cde.Status = 3;
					}
				}
				else if( cde.Status == 3 )
				{
					// EndX starts at 3π/2, where the sine is −1, so Z starts at Scale.Z + 0 and
					// the bob begins without a jump. Scale keeps the centre point.
					cde.StartX = 0;
					cde.StartY = 0;
					cde.EndX = 4.712389f;
					cde.Status = 4;
					cde.Scale = cde.Anchor;
				}
				else if( cde.Status == 4 )
				{
					cde.StartX += m_TravA.X * m_GraphicsManager.FixedStepSeconds;
					cde.StartY += m_TravA.Y * m_GraphicsManager.FixedStepSeconds;
					cde.EndX += m_TravA.Z * m_GraphicsManager.FixedStepSeconds;

					// X swings up to half TopMargin and Y up to 0.525 LeftMargin either side of
					// the centre; Z bobs from 0 to 32 above it.
					cde.Anchor.X = (float)Math.Sin( cde.StartX ) * m_Gen.TopMargin * 0.5f + cde.Scale.X;
					cde.Anchor.Y = (float)Math.Sin( cde.StartY ) * m_Gen.LeftMargin * 0.525f + cde.Scale.Y;
					
					cde.Anchor.Z = (float)Math.Sin( cde.EndX ) * 16 + cde.Scale.Z + 16;

					cde.Pivot.Y += m_TravR.Y * m_GraphicsManager.FixedStepSeconds;
					cde.Pivot.Z += m_TravR.Z * m_GraphicsManager.FixedStepSeconds;
				}
			}
			
			// The speeds drift and reverse once past ±1.5 on X and Y or ±2 on Z.
			m_TravA.X += m_TravAADir.X * m_GraphicsManager.FixedStepSeconds;
			m_TravA.Y += m_TravAADir.Y * m_GraphicsManager.FixedStepSeconds;
			m_TravA.Z += m_TravAADir.Z * m_GraphicsManager.FixedStepSeconds;

			if( ( m_TravAADir.X > 0 && m_TravA.X > 1.5f ) || ( m_TravAADir.X < 0 && m_TravA.X < -1.5f ) )
			{
				m_TravAADir.X = -m_TravAADir.X;
			}
			
			if( ( m_TravAADir.Y > 0 && m_TravA.Y > 1.5f ) || ( m_TravAADir.Y < 0 && m_TravA.Y < -1.5f ) )
			{
				m_TravAADir.Y = -m_TravAADir.Y;
			}
			
			if( ( m_TravAADir.Z > 0 && m_TravA.Z > 2.0f ) || ( m_TravAADir.Z < 0 && m_TravA.Z < -2.0f ) )
			{
				m_TravAADir.Z = -m_TravAADir.Z;
			}
		}

		public void SetStage2Init( int num, ref CardsCore.Cards.AnimatedCard cd )
		{
			SetStage0( num, ref cd );
		}

		/// <summary>
		/// Stage 2 per-frame routine: cards fly toward the viewer through a 300-unit-deep tunnel,
		/// shrinking as Z falls, and wrap back to the far end.
		/// </summary>
		public void SetStage2Move( int num )
		{
			CardsCore.Cards.AnimationState d = m_Game.GetCards().Animations[ 0 ];
			
			for( int i = 0; i < d.CardCount(); i ++ )
			{
				CardsCore.Cards.AnimatedCard cde = d.Slots[ i ];
				
				if( cde.Status == 0 )
				{
					// Spreads the cards over Z from 150 to under 450, about 5.8 apart for 52
					// cards.
					cde.Anchor.Z = 150 + i * ( 300f / d.CardCount() );
					cde.Tilt = new Vector3( 0, 0, 0 );
					cde.Status = 1;
				}
				
				// This test is not an else-if, so a status-0 card is also set up fully in the same
				// pass.
				if( cde.Status == 1 )
				{
					cde.Anchor.X = DesktopHelper.RandomRangeFloat( m_Gen.RightMargin * 0.02f, m_Gen.RightMargin * 0.03f, true );
					cde.Anchor.Y = DesktopHelper.RandomRangeFloat( m_Gen.BottomMargin * 0.02f, m_Gen.BottomMargin * 0.03f, true );
					
					cde.StartX = DesktopHelper.RandomRangeFloat( 0, 30, true ) * DegToRad;
					cde.Pivot.Z = DesktopHelper.RandomFloat( 360, false ) * DegToRad;
					
					cde.Status = 2;
				}
				else if( cde.Status == 2 )
				{
					// Scale follows depth: Z 300 gives 0.9 and Z 150 gives 0.45.
					float DraggedScale = 0.9f * cde.Anchor.Z / 300;
					
					cde.Direction = new Vector3( DraggedScale, DraggedScale, DraggedScale );

					cde.Anchor.Z -= 10 * m_GraphicsManager.FixedStepSeconds;
					cde.Pivot.Z += cde.StartX * m_GraphicsManager.FixedStepSeconds;
					
					// Tilt.Z is 0 here, so a card reaching Z 0 jumps back 300. Slots stay in Z
					// order, so only slot 0 can arrive; it is re-randomised, and any other slot
					// arriving is reported as an internal error.
					if( cde.Anchor.Z <= cde.Tilt.Z )
					{
						cde.Anchor.Z += 300;
						
						if( i == 0 )
						{
							cde.Status = 1;
							
							// Copies slot 0, shifts every later slot down one, and puts the copy
							// last so slot order matches Z again; i = −1 then restarts the loop at
							// the new slot 0.
							CardsCore.Cards.AnimatedCard firstCard = new CardsCore.Cards.AnimatedCard();
							
							ObjectCopier.CopyMembersFrom( firstCard, d.Slots[ 0 ] );
							
							for( int j = 1; j < d.CardCount(); j ++ )
							{
								ObjectCopier.CopyMembersFrom( d.Slots[ j - 1 ], d.Slots[ j ] );
							}
							
							ObjectCopier.CopyMembersFrom( d.Slots[ d.CardCount() - 1 ], firstCard );
							
							i = -1;
						}
						else
						{
							Log2.ReportInternalError( null );
						}
					}
				}
			}
		}
		
		public void SetStage3Init( int num, ref CardsCore.Cards.AnimatedCard cd )
		{
			SetStage0( num, ref cd );
		}

		/// <summary>
		/// Stage 3 per-frame routine: the cards form a pulsing spiral wheel whose size, speed, card
		/// faces and flip side change at each sine cycle.
		/// </summary>
		public void SetStage3Move( int num )
		{
			CardsCore.Cards.AnimationState d = m_Game.GetCards().Animations[ 0 ];
			
			if( d.CardCount() < 1 ) return;
			
			bool wrapped;
			
			if( m_StageInitialPhase == 0 )
			{
				// default() clears all wheel values, including flip rotation and phase.
				m_Wheel = default( WheelState );
				
				for( int i = 0; i < d.CardCount(); i ++ )
				{
					CardsCore.Cards.AnimatedCard cde = d.Slots[ i ];
					
					cde.Anchor.X = 0;
					cde.Anchor.Y = 0;
					cde.Anchor.Z = 0;
					
					cde.Pivot.X = 0;
					
					m_Wheel.wheelRotation.X = 0;
					
					// StartX is (i + 1) / (count + 2): for 52 cards, 1/54 up to 52/54. It sets
					// each card's spot along the spiral.
					cde.StartX = (float)( i + 1 ) / (float)( d.CardCount() + 2 );
				}
				
				m_Anim.hasPendingEffects = true;
			}
			
			m_Wheel.wheelAngle += m_Wheel.wheelSpeed * m_GraphicsManager.FixedStepSeconds;
			
			// The wheel's size follows SineOscillate on wheelPhase, times the current range.
			m_Wheel.wheelScale = DesktopHelper.SineOscillate( ref m_Wheel.wheelPhase, m_Wheel.wheelTargetSpeed * m_GraphicsManager.FixedStepSeconds, out wrapped ) * m_Wheel.wheelRange;
			
			// On the first call, and whenever the phase passes 2π, a new cycle starts: new faces,
			// speeds and range, and the phase is wound back by 2π.
			if( m_StageInitialPhase == 0 || m_Wheel.wheelPhase >= MathHelper.TwoPi )
			{
				bool bySuit = ObjectCopier.RandomBool();
				
				for( int i = 0; i < d.CardCount(); i ++ )
				{
					CardsCore.Cards.AnimatedCard cde = d.Slots[ i ];
					
					// By suit uses SetStage0's mapping. Otherwise suits run 2, 3, 0, 1 repeatedly
					// with rank 13 − i/4, so slot 5 gets suit 3, rank 12.
					if( bySuit )
					{
						int suit = 3 - ( i / 13 );
						suit ++;
						
						if( suit == 4 ) suit = 0;
						
						int rank = 14 - ( ( i % 13 ) + 1 );

						cde.TopCard.SetFaceFromIndex( suit, rank );
					}
					else
					{
						int suit = ( i % 4 ) + 2;
						if( suit >= 4 ) suit -= 4;
						int rank = 13 - ( i / 4 );

						cde.TopCard.SetFaceFromIndex( suit, rank );
					}
				}
				
				if( m_Wheel.wheelPhase >= MathHelper.TwoPi ) m_Wheel.wheelPhase -= MathHelper.TwoPi;
				
				m_Wheel.wheelTargetSpeed = DesktopHelper.RandomRangeFloat( 0.1f, 0.2f, false );
				m_Wheel.wheelRange = DesktopHelper.RandomRangeFloat( 3.0f, 9.0f, false );
				
				m_Wheel.wheelScale = DesktopHelper.SineOscillateSimple( ref m_Wheel.wheelPhase, m_Wheel.wheelTargetSpeed * m_GraphicsManager.FixedStepSeconds ) * m_Wheel.wheelRange;
				
				m_Wheel.wheelSpeed = DesktopHelper.RandomRangeFloat( 0, 2, true ) * DegToRad;

				// The first cycle never flips; later ones get 1 − (RandomChance(2) ? 1 : 0), that
				// is 0 or 1.
				if( m_StageInitialPhase == 0 )
				{
					m_Wheel.wheelDirection = 0;
				}
				else
				{
					m_Wheel.wheelDirection = (sbyte)( 1 - ( ObjectCopier.RandomChance( 2 ) ? 1 : 0 ) );
				}
				
				m_StageInitialPhase = 1;
			}
			
			// Flip angle moves toward π at 0.34906584 rad (20°) per second while direction is set,
			// and back toward 0 when it is not.
			if( m_Wheel.wheelDirection != 0 && m_Wheel.wheelRotation.X < MathHelper.Pi )
			{
				m_Wheel.wheelRotation.X += 0.34906584f * m_GraphicsManager.FixedStepSeconds;
				
				if( m_Wheel.wheelRotation.X > MathHelper.Pi )
				{
					m_Wheel.wheelRotation.X = MathHelper.Pi;
				}
			}
			
			if( m_Wheel.wheelDirection == 0 && m_Wheel.wheelRotation.X > 0 )
			{
				m_Wheel.wheelRotation.X -= 0.34906584f * m_GraphicsManager.FixedStepSeconds;
				
				if( m_Wheel.wheelRotation.X < 0 )
				{
					m_Wheel.wheelRotation.X = 0;
				}
			}
			
			for( int i = 0; i < d.CardCount(); i ++ )
			{
				CardsCore.Cards.AnimatedCard cde = d.Slots[ i ];

				// Polar placement: radius is (margin − card size) × scale × 0.1 × (StartX + 0.5)
				// and angle is offset by StartX × 2π × scale, so later slots sit further out and
				// further round.
				cde.Anchor.X = (float)Math.Sin( m_Wheel.wheelAngle + cde.StartX * MathHelper.TwoPi * m_Wheel.wheelScale ) * ( m_Gen.TopMargin - m_Game.GetDeckFactory().CardWidth ) * m_Wheel.wheelScale * 0.1f * ( cde.StartX + 0.5f );

				cde.Anchor.Y = (float)Math.Cos( m_Wheel.wheelAngle + cde.StartX * MathHelper.TwoPi * m_Wheel.wheelScale ) * ( m_Gen.LeftMargin - m_Game.GetDeckFactory().CardHeight ) * m_Wheel.wheelScale * 0.1f * ( cde.StartX + 0.5f );
				
				// The Z turn along the spiral changes sign with the flip direction.
				if( m_Wheel.wheelDirection != 0 )
				{
					cde.Pivot.Z = m_Wheel.wheelRotation.Z + MathHelper.TwoPi * cde.StartX * m_Wheel.wheelScale;
				}
				else
				{
					cde.Pivot.Z = m_Wheel.wheelRotation.Z - MathHelper.TwoPi * cde.StartX * m_Wheel.wheelScale;
				}
				
				cde.Pivot.X = m_Wheel.wheelRotation.X;
			}
		}
		
		public void SetStage4Init( int num, ref CardsCore.Cards.AnimatedCard cd )
		{
			SetStage0( num, ref cd );
		}

		/// <summary>
		/// Stage 4 per-frame routine: cards bounce and spin inside the margins for a random period,
		/// then gather back at the centre, and the cycle repeats.
		/// </summary>
		public void SetStage4Move( int num )
		{
			CardsCore.Cards.AnimationState d = m_Game.GetCards().Animations[ 0 ];
			
			Vector3 zero = Vector3.Zero;
			
			if( m_StageInitialPhase == 0 )
			{
				for( int i = 0; i < d.CardCount(); i ++ )
				{
					CardsCore.Cards.AnimatedCard cde = d.Slots[ i ];
					
					cde.Anchor.X = 0;
					cde.Anchor.Y = 0;
					cde.Anchor.Z = 0;
					
					// StartX and StartY are bounce speeds; EndY and MinX are Z and Y spin rates in
					// degrees per second.
					cde.StartX = DesktopHelper.RandomRangeFloat( 2, 10, true );
					cde.StartY = DesktopHelper.RandomRangeFloat( 2, 10, true );
					cde.EndX = DesktopHelper.RandomRangeFloat( 2, 10, true );
					cde.EndY = DesktopHelper.RandomRangeFloat( 10, 100, true );
					cde.MinX = DesktopHelper.RandomRangeFloat( 10, 100, true );
				}
				
				m_Anim.hasPendingEffects = true;
				m_StageInitialPhase = 1;
				// Setting m_StageTime to now lets sub-phase 1 pass on the next call, which sets
				// the bounce to last 15 s plus RandomInt(30) s.
				m_StageTime = m_GraphicsManager.GameTime;
			}
			else if( m_StageInitialPhase == 1 )
			{
				if( m_GraphicsManager.GameTime >= m_StageTime )
				{
					m_StageInitialPhase = 2;
					m_StageTime = m_GraphicsManager.GameTime + 15 + ObjectCopier.RandomInt( 30 );
				}
			}
			else if( m_StageInitialPhase == 2 )
			{
				for( int i = d.CardCount() - 1; i >= 0; i -- )
				{
					CardsCore.Cards.AnimatedCard cde = d.Slots[ i ];
					
					// Each axis reverses its speed once past ±TopMargin (X) or ±LeftMargin (Y);
					// the Y and Z turns are wrapped by WrapToPi.
					cde.Anchor.X -= cde.StartX * m_GraphicsManager.FixedStepSeconds;
					cde.Anchor.Y -= cde.StartY * m_GraphicsManager.FixedStepSeconds;
					
					if( ( cde.Anchor.X > 0 && cde.Anchor.X >= m_Gen.TopMargin ) || ( cde.Anchor.X < 0 && cde.Anchor.X <= -m_Gen.TopMargin ) )
					{
						cde.StartX = -cde.StartX;
					}
					
					if( ( cde.Anchor.Y > 0 && cde.Anchor.Y >= m_Gen.LeftMargin ) || ( cde.Anchor.Y < 0 && cde.Anchor.Y <= -m_Gen.LeftMargin ) )
					{
						cde.StartY = -cde.StartY;
					}
					
					cde.Pivot.Z += cde.EndY * DegToRad * m_GraphicsManager.FixedStepSeconds;
					cde.Pivot.Y += cde.MinX * DegToRad * m_GraphicsManager.FixedStepSeconds;
					
					MathUtil.WrapToPi( ref cde.Pivot.Y );
					MathUtil.WrapToPi( ref cde.Pivot.Z );
				}
				
				if( m_GraphicsManager.GameTime >= m_StageTime )
				{
					m_StageInitialPhase = 3;
				}
			}
			else if( m_StageInitialPhase == 3 )
			{
				// Pulls every anchor to the centre at 15 units/s and every turn to zero at π/2
				// rad/s. Once MoveTowards3D reports all arrived, sub-phase 0 restarts with new
				// speeds.
				bool Completed = true;
				
				for( int i = d.CardCount() - 1; i >= 0; i -- )
				{
					CardsCore.Cards.AnimatedCard cde = d.Slots[ i ];
					
					float derW;
					
					if( !DesktopHelper.MoveTowards3D( ref cde.Anchor, in zero, 15 * m_GraphicsManager.FixedStepSeconds, out derW ) )
					{
						Completed = false;
					}
					if( !DesktopHelper.MoveTowards3D( ref cde.Pivot, in zero, MathHelper.PiOver2 * m_GraphicsManager.FixedStepSeconds, out derW ) )
					{
						Completed = false;
					}
				}
				
				if( Completed )
				{
					m_StageInitialPhase = 0;
				}
			}
		}
		
		public void SetStage5Init( int num, ref CardsCore.Cards.AnimatedCard cd )
		{
			SetStage0( num, ref cd );
		}

		/// <summary>
		/// Stage 5 per-frame routine. Sine oscillators and two staggered tweens drive a swaying,
		/// spinning deck that also swings cards round X and Y and tilts them about Z.
		/// </summary>
		public void SetStage5Move( int num )
		{
			CardsCore.Cards.AnimationState d = m_Game.GetCards().Animations[ 0 ];
			
			if( d.CardCount() < 1 ) return;
			
			if( m_StageInitialPhase == 0 )
			{
				m_Sway = default( SwayState );
				
				for( int i = 0; i < d.CardCount(); i ++ )
				{
					CardsCore.Cards.AnimatedCard cde = d.Slots[ i ];
					
					cde.Anchor.X = 0;
					cde.Anchor.Y = 0;
					cde.Anchor.Z = 0;
					
					cde.Tilt.X = 0;
					cde.Tilt.Y = 0;
					cde.Tilt.Z = 0;
					
					cde.Pivot.X = MathHelper.Pi;
					cde.Pivot.Y = 0;
					cde.Pivot.Z = 0;
					
					cde.Origin.X = MathHelper.Pi;
					cde.Origin.Y = 0;
					cde.Origin.Z = 0;
					
					// StartX is (count − 1 − i) / count: slot 0 gets the highest and the last slot
					// 0, so a tween sweep reaches the last slot first.
					cde.StartX = (float)( d.CardCount() - 1 - i ) / (float)d.CardCount();
				}
				
				// The tweens first become due after random waits of up to 2.5 s and 5 s.
				ResetTween( ref m_SwingTween, DesktopHelper.RandomDouble( 2.5, false ), 0 );
				ResetTween( ref m_WaveTween, DesktopHelper.RandomDouble( 5, false ), 0 );
				m_Anim.hasPendingEffects = true;
			}
			
			// At each half-turn of swingAngle, new rates and a motion pattern 0–3 are picked.
			// Pattern 4, which recentres, is forced when the first or last card's target is
			// outside the margins, or when RollChance(8) fails.
			if( m_StageInitialPhase == 0 || m_Sway.swingAngle >= MathHelper.Pi )
			{
				m_Sway.swingAngle -= MathHelper.Pi;
				m_Sway.swingTargetRate = DesktopHelper.RandomRangeFloat( 0.2f, 0.5f, false );
				m_Sway.spinTargetVelocity = DesktopHelper.RandomRangeFloat( 0.1f, 1, true ) * DegToRad;
				m_Sway.pattern = (sbyte)ObjectCopier.RandomInt( 4 );
				
				if( MathUtil.Abs( d.Slots[ 0 ].Tilt.X ) > m_Gen.TopMargin || MathUtil.Abs( d.Slots[ 0 ].Tilt.Y ) > m_Gen.LeftMargin || MathUtil.Abs( d.Slots[ d.CardCount() - 1 ].Tilt.X ) > m_Gen.TopMargin || MathUtil.Abs( d.Slots[ d.CardCount() - 1 ].Tilt.Y ) > m_Gen.LeftMargin || !DesktopHelper.RollChance( 8 ) )
				{
					m_Sway.pattern = 4;
					m_Sway.swingTargetRate = 0.4f;
				}
				
				m_Sway.swingRange = DesktopHelper.RandomRangeFloat( 0.003f, 0.006f, true );
				m_Sway.swingOffset += m_Sway.swingRange;
			}
			
			// The tilt oscillator likewise picks a new rate and limit each half-turn.
			if( m_StageInitialPhase == 0 || m_Sway.tiltAngle >= MathHelper.Pi )
			{
				m_Sway.tiltAngle -= MathHelper.Pi;
				m_Sway.tiltTargetRate = DesktopHelper.RandomRangeFloat( 0.03f, 0.5f, false );
				m_Sway.tiltLimit = DesktopHelper.RandomRangeFloat( 100, 1000, false );
			}
			
			// While the swing tween runs, each card's offset is clamp(progress − StartX, −1, 1).
			// Target 0 sweeps Origin.X over 180–360°, target 1 over 0–180°, and targets 2 and 3 do
			// the same on Origin.Y. Progress 0 with StartX 0.5 under target 0 gives 225°.
			if( IsTweenActive( in m_SwingTween ) )
			{
				AdvanceTween( ref m_SwingTween );
				
				for( int i = 0; i < d.CardCount(); i ++ )
				{
					CardsCore.Cards.AnimatedCard cde = d.Slots[ i ];
					
					float offset = GetTweenOffset( in m_SwingTween, cde.StartX );
					
					if( m_SwingTween.target == 0 )
					{
						cde.Origin.X = ( 270 + offset * 90 ) * DegToRad;
					}
					else if( m_SwingTween.target == 1 )
					{
						cde.Origin.X = ( 90 + offset * 90 ) * DegToRad;
					}
					else if( m_SwingTween.target == 2 )
					{
						cde.Origin.Y = ( 90 + offset * 90 ) * DegToRad;
					}
					else
					{
						cde.Origin.Y = ( 270 + offset * 90 ) * DegToRad;
					}
				}
				
				// Past 2.1, every card has reached +1 because StartX is under 1; the target moves
				// on (0–3 cyclic) and the next sweep waits up to 25 s.
				if( m_SwingTween.progress > 2.1f )
				{
					m_SwingTween.target ++;
					if( m_SwingTween.target >= 4 ) m_SwingTween.target = 0;
					
					ResetTween( ref m_SwingTween, DesktopHelper.RandomDouble( 25, false ), m_SwingTween.target );
				}
			}
			else if( IsTweenDue( in m_SwingTween ) )
			{
				// Starting at −2.1 keeps every card clamped at −1 at first; speed is 0.02–0.3
				// progress per second.
				StartTween( ref m_SwingTween, -2.1f, DesktopHelper.RandomRangeFloat( 0.02f, 0.3f, false ) );
			}
			
			// The wave tween works the same way from −2 to 2, cycling targets 0–1 with waits up to
			// 1 s.
			if( IsTweenActive( in m_WaveTween ) )
			{
				AdvanceTween( ref m_WaveTween );
				
				if( m_WaveTween.progress > 2 )
				{
					m_WaveTween.target ++;
					if( m_WaveTween.target >= 2 ) m_WaveTween.target = 0;
					
					ResetTween( ref m_WaveTween, DesktopHelper.RandomDouble( 1, false ), m_WaveTween.target );
				}
			}
			else if( IsTweenDue( in m_WaveTween ) )
			{
				StartTween( ref m_WaveTween, -2, DesktopHelper.RandomRangeFloat( 0.1f, 0.3f, false ) );
			}
			
			for( int i = 0; i < d.CardCount(); i ++ )
			{
				CardsCore.Cards.AnimatedCard cde = d.Slots[ i ];
				
				float offset = GetTweenOffset( in m_WaveTween, cde.StartX );
				
				// Z tilt is −cos(offset × π) × tiltOutput degrees; an idle tween gives offset −1,
				// so each card sits at +tiltOutput.
				cde.Origin.Z = -(float)Math.Cos( offset * MathHelper.Pi ) * m_Sway.tiltOutput * DegToRad;
			}
			
			if( m_StageInitialPhase == 0 )
			{
				m_StageInitialPhase = 1;
			}
			
			// swingRate and tiltRate come from the two sine angles. spinVelocity and swingRadius
			// close 0.17453292 × step of their gap per call, and tiltOutput steps 30 per second.
			m_Sway.swingRate = DesktopHelper.SineOscillateSimple( ref m_Sway.swingAngle, m_Sway.swingTargetRate * m_GraphicsManager.FixedStepSeconds ) * m_Sway.swingRange;
			m_Sway.tiltRate = DesktopHelper.SineOscillateSimple( ref m_Sway.tiltAngle, m_Sway.tiltTargetRate * m_GraphicsManager.FixedStepSeconds ) * m_Sway.tiltLimit;
			
			Approach( ref m_Sway.spinVelocity, m_Sway.spinTargetVelocity, 0.17453292f * m_GraphicsManager.FixedStepSeconds );
			Approach( ref m_Sway.swingRadius, m_Sway.swingRate, 0.17453292f * m_GraphicsManager.FixedStepSeconds );
			StepTowards( ref m_Sway.tiltOutput, m_Sway.tiltRate, 30 * m_GraphicsManager.FixedStepSeconds );
			
			m_Sway.spinAngle += m_Sway.spinVelocity * m_GraphicsManager.FixedStepSeconds;
			
			if( m_Sway.spinAngle < 0 ) m_Sway.spinAngle += MathHelper.TwoPi;
			if( m_Sway.spinAngle >= MathHelper.TwoPi ) m_Sway.spinAngle -= MathHelper.TwoPi;
			
			for( int i = 0; i < d.CardCount(); i ++ )
			{
				CardsCore.Cards.AnimatedCard cde = d.Slots[ i ];
				
				// Each card's angle is spinAngle + StartX × π; patterns 0–3 add different
				// sine/cosine mixes to the target Tilt.
				float angle = m_Sway.spinAngle + cde.StartX * MathHelper.Pi;
				float sinV = (float)Math.Sin( angle ) * m_Sway.swingRadius;
				float cosV = (float)Math.Cos( angle ) * m_Sway.swingRadius;
				float step = 100 * m_GraphicsManager.FixedStepSeconds;
				
				if( m_Sway.pattern == 0 )
				{
					cde.Tilt.X += sinV * m_Game.GetDeckFactory().CardWidth * step;
					cde.Tilt.Y += cosV * m_Game.GetDeckFactory().CardHeight * step;
				}
				else if( m_Sway.pattern == 1 )
				{
					cde.Tilt.X += cosV * m_Game.GetDeckFactory().CardWidth * step;
					cde.Tilt.Y += sinV * m_Game.GetDeckFactory().CardHeight * step;
				}
				else if( m_Sway.pattern == 2 )
				{
					cde.Tilt.X += sinV * cosV * 1000 * m_Game.GetDeckFactory().CardWidth * step;
					cde.Tilt.Y += cosV * m_Game.GetDeckFactory().CardHeight * step;
				}
				else if( m_Sway.pattern == 3 )
				{
					cde.Tilt.X += ( sinV + cosV ) * 0.5f * m_Game.GetDeckFactory().CardWidth * step;
					cde.Tilt.Y += cosV * m_Game.GetDeckFactory().CardHeight * step;
				}
				else if( m_Sway.pattern == 4 )
				{
					// Pattern 4 shrinks each target coordinate by step × its own size, a fixed
					// fraction per call toward 0.
					StepTowards( ref cde.Tilt.X, 0, 1 * m_GraphicsManager.FixedStepSeconds * MathUtil.Abs( cde.Tilt.X ) );
					StepTowards( ref cde.Tilt.Y, 0, 1 * m_GraphicsManager.FixedStepSeconds * MathUtil.Abs( cde.Tilt.Y ) );
				}
			}
			
			for( int i = 0; i < d.CardCount(); i ++ )
			{
				CardsCore.Cards.AnimatedCard cde = d.Slots[ i ];
				
				// Anchor closes 30% of its gap to Tilt per call, not scaled by time step; the turn
				// is copied directly.
				Approach( ref cde.Anchor, in cde.Tilt, 0.3f );
				cde.Pivot = cde.Origin;
			}
		}

		public void SetStage6Init( int num, ref CardsCore.Cards.AnimatedCard cd )
		{
			SetStage0( num, ref cd );
		}

		/// <summary>
		/// Stage 6 per-frame routine. Slots 12 and 51 wander as leaders; the other cards are pushed
		/// away from them and pulled toward the centre. Slots 12 and 51 must exist.
		/// </summary>
		public void SetStage6Move( int num )
		{
			CardsCore.Cards.AnimationState d = m_Game.GetCards().Animations[ 0 ];
			
			if( d.CardCount() < 1 ) return;
			
			if( m_StageInitialPhase == 0 )
			{
				for( int i = 0; i < d.CardCount(); i ++ )
				{
					CardsCore.Cards.AnimatedCard cde = d.Slots[ i ];
					
					cde.Anchor.X = 0;
					cde.Anchor.Y = 0;
					cde.Anchor.Z = 0;
					
					cde.Tilt.X = 0;
					cde.Tilt.Y = 0;
					cde.Tilt.Z = 0;
					
					cde.Pivot.X = 0;
					cde.Pivot.Y = 0;
					cde.Pivot.Z = 0;
					
					cde.Origin.X = 0;
					cde.Origin.Y = 0;
					cde.Origin.Z = 0;
					
					cde.StartX = DesktopHelper.RandomRangeFloat( 4, 10, true );
					cde.StartY = DesktopHelper.RandomRangeFloat( 4, 10, true );
					
					// EndX is i % 13 / 13 + 0.2 + |i − 26| × 0.2: slot 26 gets 0.2, slot 0 gets
					// 5.4 and slot 30 about 1.31. A larger value reacts more strongly.
					cde.EndX = i % 13 / 13f;
					cde.EndX = cde.EndX + ( 0.2f + MathUtil.Abs( i - 26 ) * 0.2f );
				}
				
				ResetTween( ref m_OrbitTweenA, DesktopHelper.RandomDouble( 2.5, false ), 0 );
				ResetTween( ref m_OrbitTweenB, DesktopHelper.RandomDouble( 5, false ), 0 );
				m_Anim.hasPendingEffects = true;
				m_StageInitialPhase = 1;
			}
			else if( m_StageInitialPhase == 1 )
			{
				for( int i = 0; i < d.CardCount(); i ++ )
				{
					CardsCore.Cards.AnimatedCard cde = d.Slots[ i ];
					
					// Leaders move at their own speed and, at each margin, get a new random speed
					// of 4–10 back the other way.
					if( i == 12 || i == 51 )
					{
						cde.Tilt.X += cde.StartX * m_GraphicsManager.FixedStepSeconds;
						cde.Tilt.Y += cde.StartY * m_GraphicsManager.FixedStepSeconds;
						
						if( cde.StartX > 0 && cde.Tilt.X > m_Gen.TopMargin )
						{
							cde.StartX = -DesktopHelper.RandomRangeFloat( 4, 10, false );
						}
						else if( cde.StartX < 0 && cde.Tilt.X < -m_Gen.TopMargin )
						{
							cde.StartX = DesktopHelper.RandomRangeFloat( 4, 10, false );
						}
						
						if( cde.StartY > 0 && cde.Tilt.Y > m_Gen.LeftMargin )
						{
							cde.StartY = -DesktopHelper.RandomRangeFloat( 4, 10, false );
						}
						else if( cde.StartY < 0 && cde.Tilt.Y < -m_Gen.LeftMargin )
						{
							cde.StartY = DesktopHelper.RandomRangeFloat( 4, 10, false );
						}
					}
					
					float[] XYDiff = new float[ 3 ];
					
					for( int i2 = 0; i2 < 3; i2 ++ )
					{
						float DiffXVar, DiffYVar, XYDiffW, ToMoveZVar, Weight;
						
						if( i2 < 2 )
						{
							int[] PIndex = { 12, 51 };
							CardsCore.Cards.AnimatedCard cde2 = d.Slots[ PIndex[ i2 ] ];
							// Closeness is LeftMargin minus the distance from the card's target to
							// the leader, clamped to 0 beyond LeftMargin; the clamped value is
							// what XYDiff keeps.
							DiffXVar = cde.Tilt.X - cde2.Anchor.X;
							DiffYVar = cde.Tilt.Y - cde2.Anchor.Y;
							
							Weight = 0.03f * cde.EndX;
							XYDiffW = (float)Math.Sqrt( DiffXVar * DiffXVar + DiffYVar * DiffYVar );
							XYDiffW = m_Gen.LeftMargin - XYDiffW;
							
							XYDiff[ i2 ] = XYDiffW;
							
							if( XYDiffW < 0 ) XYDiffW = 0;
							
							bool firstHalf = false;
							
							// Slots 0–12 and 26–38 feel slot 12 at 1% weight, and the rest feel
							// slot 51 at 1%, so each card reacts mainly to the other leader.
							if( i <= 12 || ( i > 25 && i <= 38 ) ) firstHalf = true;
							
							if( ( i2 == 0 && firstHalf ) || ( i2 == 1 && !firstHalf ) ) Weight *= 0.01f;
							if( i == 12 || i == 51 ) Weight *= 0.1f;
						}
						else
						{
							// The third pass uses the card's own position with a negative weight,
							// so the pull toward the centre grows with distance.
							DiffXVar = cde.Anchor.X;
							DiffYVar = cde.Anchor.Y;
							Weight = -0.0004f * cde.EndX;
							XYDiffW = (float)Math.Sqrt( DiffXVar * DiffXVar + DiffYVar * DiffYVar );
						}
						
						XYDiff[ i2 ] = XYDiffW;
						
						// Leaders get zero weight, so only their own speed moves them.
						if( i == 12 || i == 51 ) Weight = 0;
						
						// The move is offset × 22 × step × closeness × weight: with a positive
						// weight the card is pushed away from the leader, harder the closer it
						// gets.
						ToMoveZVar = 22 * m_GraphicsManager.FixedStepSeconds * XYDiffW;
						
						if( DiffXVar != 0 ) cde.Tilt.X += DiffXVar * ToMoveZVar * Weight;
						if( DiffYVar != 0 ) cde.Tilt.Y += DiffYVar * ToMoveZVar * Weight;
					}
					
					if( i != 12 && i != 51 )
					{
						float RotDiff = 0;
						
						float HighestXYDiff;
						
						// If the nearer leader's closeness exceeds 10, Origin.Z turns by 0.1 ×
						// closeness × 57.29578 per second, positive when slot 51 is the nearer or
						// equal one. Otherwise it returns to 0 at 1.7453293 rad/s.
						if( XYDiff[ 1 ] > XYDiff[ 0 ] ) HighestXYDiff = XYDiff[ 1 ];
						else HighestXYDiff = XYDiff[ 0 ];
						
						RotDiff = HighestXYDiff * 0.1f;
						
						if( HighestXYDiff > 10 )
						{
							if( HighestXYDiff == XYDiff[ 1 ] )
							{
								cde.Origin.Z += RotDiff * 57.29578f * m_GraphicsManager.FixedStepSeconds;
							}
							else
							{
								cde.Origin.Z -= RotDiff * 57.29578f * m_GraphicsManager.FixedStepSeconds;
							}
						}
						else
						{
							float TravV = 1.7453293f * m_GraphicsManager.FixedStepSeconds;
							if( cde.Origin.Z > 0 )
							{
								cde.Origin.Z -= TravV;
								if( cde.Origin.Z < 0 ) cde.Origin.Z = 0;
							}
							if( cde.Origin.Z < 0 )
							{
								cde.Origin.Z += TravV;
								if( cde.Origin.Z > 0 ) cde.Origin.Z = 0;
							}
						}
					}
					
					cde.Tilt.Z = 0;
				}
			}
			
			// Anchors close a step-sized fraction of their gap; turns follow far more slowly.
			for( int i = 0; i < d.CardCount(); i ++ )
			{
				CardsCore.Cards.AnimatedCard cde = d.Slots[ i ];
				
				Approach( ref cde.Anchor, in cde.Tilt, 1 * m_GraphicsManager.FixedStepSeconds );
				
				Approach( ref cde.Pivot, in cde.Origin, 0.0034906585f * m_GraphicsManager.FixedStepSeconds );
			}
		}

		public void SetStage7Init( int num, ref CardsCore.Cards.AnimatedCard cd )
		{
			SetStage0( num, ref cd );
		}

		/// <summary>
		/// Stage 7 per-frame routine: the last slot leads as a head and every other slot trails the
		/// slot after it, forming a snake. After a random number of turns the motion is
		/// re-randomised.
		/// </summary>
		public void SetStage7Move( int num )
		{
			CardsCore.Cards.AnimationState d = m_Game.GetCards().Animations[ 0 ];

			if( d.CardCount() < 1 ) return;
			
			if( m_StageInitialPhase == 0 || m_StageInitialPhase == 2 )
			{
				// New mode (0 bounce, 1 sine path) and a turn limit of 10–39. Sub-phase 2 comes
				// back here keeping positions and direction signs; only sub-phase 0 zeroes them.
				m_Shuffle = new ShuffleState() { shuffleMode = (sbyte)ObjectCopier.RandomInt( 2 ), shuffleSwaps = 0, shuffleLimit = ObjectCopier.RandomInt( 30 ) + 10 };
				
				for( int i = 0; i < d.CardCount(); i ++ )
				{
					CardsCore.Cards.AnimatedCard cde = d.Slots[ i ];
					
					if( m_StageInitialPhase == 0 )
					{
						cde.Anchor.X = 0;
						cde.Anchor.Y = 0;
						cde.Anchor.Z = 0;
						
						cde.Tilt.X = 0;
						cde.Tilt.Y = 0;
						cde.Tilt.Z = 0;
						
						cde.Pivot.X = 0;
						cde.Pivot.Y = 0;
						cde.Pivot.Z = 0;
						
						cde.Origin.X = 0;
						cde.Origin.Y = 0;
						cde.Origin.Z = 0;
						
						// RandomInt(2) × 2 − 1 gives −1 or +1.
						cde.Layer = (sbyte)( ( ObjectCopier.RandomInt( 2 ) * 2 ) - 1 );
						cde.Depth = (sbyte)( ( ObjectCopier.RandomInt( 2 ) * 2 ) - 1 );
						cde.Priority = (sbyte)( ( ObjectCopier.RandomInt( 2 ) * 2 ) - 1 );
						cde.Order = (sbyte)( ( ObjectCopier.RandomInt( 2 ) * 2 ) - 1 );
					}
					
					cde.StartX = DesktopHelper.RandomRangeFloat( 12, 30, false );
					cde.StartY = DesktopHelper.RandomRangeFloat( 10, 20, false );
					
					cde.EndX = DesktopHelper.RandomRangeFloat( 0.05f, 0.8f, false );
					cde.EndY = DesktopHelper.RandomRangeFloat( 0.02f, 0.5f, false );
					
					// Spacing factor used by the followers below.
					cde.ScaleX = 0.9f;
				}
				
				ResetTween( ref m_SnakeTweenA, DesktopHelper.RandomDouble( 2.5, false ), 0 );
				ResetTween( ref m_SnakeTweenB, DesktopHelper.RandomDouble( 5, false ), 0 );
				m_Anim.hasPendingEffects = true;
				m_StageInitialPhase = 1;
			}
			else if( m_StageInitialPhase == 1 )
			{
				for( int i = 0; i < d.CardCount(); i ++ )
				{
					CardsCore.Cards.AnimatedCard cde = d.Slots[ i ];
					
					if( i == d.CardCount() - 1 )
					{
						if( m_Shuffle.shuffleMode == 0 )
						{
							// Mode 0 bounces the head within ±RightMargin/2 on both axes. Each
							// bounce picks new spin signs (Priority −1 or 0, Order −1 to 1) and
							// counts one turn.
							cde.Tilt.X += cde.StartX * cde.Layer * m_GraphicsManager.FixedStepSeconds;
							
							if( ( cde.Layer > 0 && cde.Anchor.X > m_Gen.RightMargin / 2 ) || ( cde.Layer < 0 && cde.Anchor.X < -m_Gen.RightMargin / 2 ) )
							{
								cde.Layer = (sbyte)( -cde.Layer );
								
								cde.Priority = (sbyte)( ObjectCopier.RandomInt( 2 ) - 1 );
								cde.Order = (sbyte)( ObjectCopier.RandomInt( 3 ) - 1 );
								
								m_Shuffle.shuffleSwaps += 1;
							}
							
							cde.Tilt.Y += cde.StartY * cde.Depth * m_GraphicsManager.FixedStepSeconds;
							
							if( ( cde.Depth > 0 && cde.Anchor.Y > m_Gen.RightMargin / 2 ) || ( cde.Depth < 0 && cde.Anchor.Y < -m_Gen.RightMargin / 2 ) )
							{
								cde.Depth = (sbyte)( -cde.Depth );
								
								cde.Priority = (sbyte)( ObjectCopier.RandomInt( 2 ) - 1 );
								cde.Order = (sbyte)( ObjectCopier.RandomInt( 3 ) - 1 );
								
								m_Shuffle.shuffleSwaps += 1;
							}
						}
						else
						{
							// Mode 1 steers the head along sine paths spanning RightMargin and
							// BottomMargin, centred, and sets the anchor directly. Whenever
							// m_WaveX comes out lower than on the previous call, it re-picks spins
							// and counts four turns.
							cde.Tilt.X = DesktopHelper.SineOscillateSimple( ref m_WaveX, cde.EndX * m_GraphicsManager.FixedStepSeconds ) * m_Gen.RightMargin - m_Gen.RightMargin * 0.5f;
							
							cde.Anchor.X = cde.Tilt.X;
							
							cde.Tilt.Y = DesktopHelper.SineOscillateSimple( ref m_WaveY, cde.EndY * m_GraphicsManager.FixedStepSeconds ) * m_Gen.BottomMargin - m_Gen.BottomMargin * 0.5f;
							
							cde.Anchor.Y = cde.Tilt.Y;
							
							if( m_WaveX < m_PrevWaveX )
							{
								cde.Priority = (sbyte)( ObjectCopier.RandomInt( 2 ) - 1 );
								cde.Order = (sbyte)( ObjectCopier.RandomInt( 3 ) - 1 );
								
								m_Shuffle.shuffleSwaps += 4;
							}
							m_PrevWaveX = m_WaveX;
						}
						
						// Once turns exceed the limit, the next call re-randomises through
						// sub-phase 2.
						if( m_Shuffle.shuffleSwaps > m_Shuffle.shuffleLimit )
						{
							m_StageInitialPhase = 2;
						}
						
						// The head spins at 30° per second times Priority about X and times Order
						// about Z, kept within [0, 2π].
						cde.Pivot.X += 30 * cde.Priority * m_GraphicsManager.FixedStepSeconds * DegToRad;
						
						if( cde.Pivot.X > MathHelper.TwoPi ) cde.Pivot.X -= MathHelper.TwoPi;
						if( cde.Pivot.X < 0 ) cde.Pivot.X += MathHelper.TwoPi;
						
						cde.Pivot.Z += 30 * cde.Order * m_GraphicsManager.FixedStepSeconds * DegToRad;
						
						if( cde.Pivot.Z > MathHelper.TwoPi ) cde.Pivot.Z -= MathHelper.TwoPi;
						if( cde.Pivot.Z < 0 ) cde.Pivot.Z += MathHelper.TwoPi;
					}
					else
					{
						// Each follower aims at slot i + 1's position minus 0.9 × step × 0.1 of
						// the gap. At 1/60 s that is 0.0015 of the gap, so it aims almost onto the
						// card ahead.
						CardsCore.Cards.AnimatedCard cde2 = d.Slots[ i + 1 ];
						
						float diffX = cde2.Anchor.X - cde.Anchor.X;

						diffX *= cde.ScaleX;

						float targetX = cde2.Anchor.X - diffX * m_GraphicsManager.FixedStepSeconds * 0.1f;
						
						float diffY = cde2.Anchor.Y - cde.Anchor.Y;

						diffY *= cde.ScaleX;

						float targetY = cde2.Anchor.Y - diffY * m_GraphicsManager.FixedStepSeconds * 0.1f;
						
						cde.Tilt.X = targetX;
						cde.Tilt.Y = targetY;
						
						float diffRX = cde2.Pivot.X - cde.Pivot.X;

						diffRX *= cde.ScaleX;

						float targetRX = cde2.Pivot.X - diffRX * m_GraphicsManager.FixedStepSeconds * 0.1f;
						
						float diffRZ = cde2.Pivot.Z - cde.Pivot.Z;

						diffRZ *= cde.ScaleX;

						float targetRZ = cde2.Pivot.Z - diffRZ * m_GraphicsManager.FixedStepSeconds * 0.1f;
						
						cde.Origin.X = targetRX;
						cde.Origin.Z = targetRZ;
					}
				}
			}
			
			for( int i = 0; i < d.CardCount(); i ++ )
			{
				CardsCore.Cards.AnimatedCard cde = d.Slots[ i ];
				// Anchors close 10 × step of their gap. The head's turn is driven directly, so
				// only followers ease theirs.
				Approach( ref cde.Anchor, in cde.Tilt, 10 * m_GraphicsManager.FixedStepSeconds );
				
				if( i != d.CardCount() - 1 ) Approach( ref cde.Pivot, in cde.Origin, 5 * m_GraphicsManager.FixedStepSeconds );
			}
		}
		
		/// <summary>
		/// Per-frame state step; returns false and does nothing while no routine runs.
		/// </summary>
		public bool Update()
		{
			if( m_CurrentStage < 0 ) return false;
			
			if( m_SquareImageDrawOrder >= 0 && this.m_TextTexture[ m_SquareImageDrawOrder ] != null )
			{
				m_TextTexture[ m_SquareImageDrawOrder ].UpdateElements();
				
				// When the playing panel finishes, play moves to the other panel. Returning to 0
				// rebuilds both with a new tint, and the new panel is stepped in the same call.
				if( m_TextTexture[ m_SquareImageDrawOrder ].IsFinished() )
				{
					m_SquareImageDrawOrder ++;
					
					if( m_SquareImageDrawOrder >= 2 ) m_SquareImageDrawOrder = 0;
					
					if( m_SquareImageDrawOrder == 0 )
					{
						this.SetupWhiteAssets( true );
					}
					
					m_TextTexture[ m_SquareImageDrawOrder ].UpdateElements();
				}
			}
			
			if( m_FadePhase == 0 )
			{
				// Phase 0 drops the haze at 0.6 per second (about 1.67 s); the board is then laid
				// out and phase 1 raises it at 0.3 per second (about 3.33 s).
				m_ProgressDraw -= 0.6f * m_GraphicsManager.FixedStepSeconds;
				if( m_ProgressDraw <= 0 )
				{
					m_ProgressDraw = 0;
					m_FadePhase = 1;
					m_Game.GetCardLoader().LayoutBoard( 1, 1, AppGame.Layout.Unset );
				}
			}
			else if( m_FadePhase == 1 )
			{
				m_ProgressDraw += 0.3f * m_GraphicsManager.FixedStepSeconds;
				if( m_ProgressDraw >= 1 )
				{
					m_ProgressDraw = 1;
					m_FadePhase = 2;
					
					m_SecondOfStage = m_GraphicsManager.GameTime;
				}
			}
			else if( m_FadePhase >= 2 )
			{
				// From phase 2 the counter advances every 4 s, wrapping from 20 back to 2.
				if( m_GraphicsManager.GameTime > m_SecondOfStage + 4 )
				{
					m_SecondOfStage = m_GraphicsManager.GameTime;
					m_FadePhase ++;
					if( m_FadePhase >= 20 ) m_FadePhase = 2;
				}
				
				// Fraction of the current 4-second step. It is 0 only on the call that began the
				// step, which is when m_TextCycled gets set once past phase 5. Entering phase 2 at
				// time t, that first happens at t + 16 s, on reaching phase 6.
				m_ProgressFade = (float)( m_GraphicsManager.GameTime - m_SecondOfStage ) / 4;
				if( m_ProgressFade > 1 ) m_ProgressFade = 1;
				if( m_ProgressFade <= 0 )
				{
					if( m_FadePhase > 5 ) m_TextCycled = true;
					m_ProgressFade = 0;
				}
			}
			
			return true;
		}
		
		/// <summary>
		/// Loads the background once per run. If the image fails to load it returns, leaving
		/// m_Square null and the text panels uncreated, so DrawWhite draws nothing.
		/// </summary>
		public void LoadWhite()
		{
			if( m_WhiteIsLoaded ) return;
			if( !IsWhiteReady() ) return;
			
			m_SquareImage = new ManagedTexture( m_GraphicsManager, null, false );
			
			if( !m_SquareImage.LoadImage( "Content/Solitaire/Misc/Win.jpg", false, ManagedTexture.TextureAlphaMode.Auto ) )
			{
				Log2.Error( "Could not load <Content/Solitaire/Misc/Win.jpg>" );
				return;
			}
			
			m_SquareImage.SetRect( 0, 0, 640, 480 );
			
			// Eight entries are set up with starting UVs; DrawWhite overwrites their UVs and
			// colours every frame.
			m_Square = new VertexBuffer( m_GraphicsManager, VertexBuffer.VertexKind.PositionColorTexture, 9, m_SquareImage );
			m_Square.SetVertex( 0, -1, 0, 0, -1, 1, 0, 0, 1, 0 );
			m_Square.SetVertex( 1, -1, 0, 0, 0, 1, 0, 0, 0, 0 );
			m_Square.SetVertex( 2, 0, 0, 0, 0, 1, 0, 1, 1, 0 );
			m_Square.SetVertex( 3, 0, 0, 0, 1, 1, 0, 1, 0, 0 );
			m_Square.SetVertex( 4, -1, -1, 0, -1, 0, 0, 0, 0, 0 );
			m_Square.SetVertex( 5, -1, -1, 0, 0, 0, 0, 0, -1, 0 );
			m_Square.SetVertex( 6, 0, -1, 0, 0, 0, 0, 1, 0, 0 );
			m_Square.SetVertex( 7, 0, -1, 0, 1, 0, 0, 1, -1, 0 );
			m_Square.SetUV( 0, 0, 0, 0, 1, 1, 1 );
			m_Square.SetUV( 1, 0, 0, 1, 1, 1, 0 );
			m_Square.SetUV( 2, 0, 0, 0, 1, 1, 1 );
			m_Square.SetUV( 3, 0, 0, 1, 1, 1, 0 );
			m_Square.SetUV( 4, 0, 0, 0, 1, 1, 1 );
			m_Square.SetUV( 5, 0, 0, 1, 1, 1, 0 );
			m_Square.SetUV( 6, 0, 0, 0, 1, 1, 1 );
			m_Square.SetUV( 7, 0, 0, 1, 1, 1, 0 );
			
			// Creates the text panels and sets play to panel 0.
			SetupWhiteAssets( false );
			
			m_WhiteIsLoaded = true;
		}
		
		/// <summary>
		/// Releases the texture and drops the panels; draw order −1 stops Update stepping text.
		/// </summary>
		public void UnloadWhite()
		{
			if( !m_WhiteIsLoaded ) return;
			
			m_Square = null;
			
			if( m_SquareImage != null )
			{
				m_SquareImage.ReleaseTexture();
				m_SquareImage = null;
			}
			
			m_TextTexture[ 0 ] = null;
			m_TextTexture[ 1 ] = null;
			
			m_SquareImageDrawOrder = -1;
			
			m_WhiteIsLoaded = false;
		}
		
		/// <summary>
		/// Draws one frame: the old board under a fading haze in phase 0, and afterwards the
		/// scrolling tinted background, the animated cards and the text.
		/// </summary>
		public void DrawWhite()
		{
			if( m_CurrentStage < 0 ) return;
			if( this.m_Square == null ) return;
			
			// On phone or tablet, the status bar layer is drawn during the fade-out and the screen
			// is cleared afterwards.
			if( PlatformDetector.IsPhoneOrTablet() )
			{
				if( m_FadePhase == 0 )
				{
					m_Game.GetPauseMenu().DrawStatusBarLayer();
				}
				else
				{
					m_Game.GetPauseMenu().ClearScreen();
				}
			}

			// Scroll offsets advance 0.06 and 0.07 per second, wrap past 1, and the far edges sit
			// 3 units on. They are static, so the scroll carries over between celebrations.
			m_TravARA += m_TravARAX * 0.06f * m_GraphicsManager.FixedStepSeconds;

			m_TravAA += m_TravAAX * 0.07f * m_GraphicsManager.FixedStepSeconds;

			if( m_TravARA > 1 ) m_TravARA --;
			if( m_TravAA > 1 ) m_TravAA --;

			m_TravARB = m_TravARA + 3;
			m_TravAB = m_TravAA + 3;

			// On phone or tablet the scroll direction is mirrored. The mirrored edges are kept apart
			// from the shared scroll state, so the scroll goes on from frame to frame.
			float travAA = m_TravAA, travAB = m_TravAB, travARA = m_TravARA, travARB = m_TravARB;
			if( PlatformDetector.IsPhoneOrTablet() )
			{
				travAA = 1 - m_TravAA;
				travAB = 1 - m_TravAB;
				
				travARA = 1 - m_TravARA;
				travARB = 1 - m_TravARB;
			}
			
			// Each channel of the nine colours is sine × 0.5 + 0.2 of its own advancing phase,
			// dimmed on phone or tablet; the phases only advance while drawing.
			for( int i = 0; i < NumWhiteFadeUseColours; i ++ )
			{
				for( int j = 0; j < 3; j ++ )
				{
					float f;
					
					if( j == 0 ) f = DesktopHelper.SineOscillateSimple( ref this.m_SquareltPhase[ i ].X, m_GraphicsManager.FixedStepSeconds * this.m_SquareSpeed[ i ].X ) * 0.5f + 0.2f;
					else if( j == 1 ) f = DesktopHelper.SineOscillateSimple( ref this.m_SquareltPhase[ i ].Y, m_GraphicsManager.FixedStepSeconds * this.m_SquareSpeed[ i ].Y ) * 0.5f + 0.2f;
					else f = DesktopHelper.SineOscillateSimple( ref this.m_SquareltPhase[ i ].Z, m_GraphicsManager.FixedStepSeconds * this.m_SquareSpeed[ i ].Z ) * 0.5f + 0.2f;
					
					if( PlatformDetector.IsPhoneOrTablet() ) f *= m_Game.GetScreens( false ).PeekState().GetOverallBrightness();
					
					if( j == 0 ) this.m_SquareColour[ i ].R = f;
					else if( j == 1 ) this.m_SquareColour[ i ].G = f;
					else this.m_SquareColour[ i ].B = f;
				}
			}

			// From phase 1, all eight entries get the scrolled UVs, and each of their three
			// corners takes one of the nine colours. Neighbouring entries reuse indices (colour 8
			// appears in six of them), so the tints blend across.
			if( m_FadePhase >= 1 )
			{
				m_GraphicsManager.SceneRenderer.PrepareFrame( true );

				this.m_Square.SetUV( 0, travARA, travAA, travARA, travAB, travARB, travAB );
				this.m_Square.SetUV( 1, travARA, travAA, travARB, travAB, travARB, travAA );
				this.m_Square.SetUV( 2, travARA, travAA, travARA, travAB, travARB, travAB );
				this.m_Square.SetUV( 3, travARA, travAA, travARB, travAB, travARB, travAA );
				this.m_Square.SetUV( 4, travARA, travAA, travARA, travAB, travARB, travAB );
				this.m_Square.SetUV( 5, travARA, travAA, travARB, travAB, travARB, travAA );
				this.m_Square.SetUV( 6, travARA, travAA, travARA, travAB, travARB, travAB );
				this.m_Square.SetUV( 7, travARA, travAA, travARB, travAB, travARB, travAA );
				
				this.m_Square.SetRGB( 0, 0, in this.m_SquareColour[ 7 ] );
				this.m_Square.SetRGB( 0, 2, in this.m_SquareColour[ 0 ] );
				this.m_Square.SetRGB( 0, 1, in this.m_SquareColour[ 1 ] );

				this.m_Square.SetRGB( 1, 0, in this.m_SquareColour[ 7 ] );
				this.m_Square.SetRGB( 1, 2, in this.m_SquareColour[ 1 ] );
				this.m_Square.SetRGB( 1, 1, in this.m_SquareColour[ 8 ] );

				this.m_Square.SetRGB( 2, 0, in this.m_SquareColour[ 8 ] );
				this.m_Square.SetRGB( 2, 2, in this.m_SquareColour[ 1 ] );
				this.m_Square.SetRGB( 2, 1, in this.m_SquareColour[ 2 ] );

				this.m_Square.SetRGB( 3, 0, in this.m_SquareColour[ 8 ] );
				this.m_Square.SetRGB( 3, 2, in this.m_SquareColour[ 2 ] );
				this.m_Square.SetRGB( 3, 1, in this.m_SquareColour[ 3 ] );

				this.m_Square.SetRGB( 4, 0, in this.m_SquareColour[ 6 ] );
				this.m_Square.SetRGB( 4, 2, in this.m_SquareColour[ 7 ] );
				this.m_Square.SetRGB( 4, 1, in this.m_SquareColour[ 8 ] );

				this.m_Square.SetRGB( 5, 0, in this.m_SquareColour[ 6 ] );
				this.m_Square.SetRGB( 5, 2, in this.m_SquareColour[ 8 ] );
				this.m_Square.SetRGB( 5, 1, in this.m_SquareColour[ 5 ] );

				this.m_Square.SetRGB( 6, 0, in this.m_SquareColour[ 5 ] );
				this.m_Square.SetRGB( 6, 2, in this.m_SquareColour[ 8 ] );
				this.m_Square.SetRGB( 6, 1, in this.m_SquareColour[ 3 ] );

				this.m_Square.SetRGB( 7, 0, in this.m_SquareColour[ 5 ] );
				this.m_Square.SetRGB( 7, 2, in this.m_SquareColour[ 3 ] );
				this.m_Square.SetRGB( 7, 1, in this.m_SquareColour[ 4 ] );

				this.m_Square.Draw();
				m_GraphicsManager.SceneRenderer.FinishFrame();
			}

			// Phase 0 draws the board with the menu closed around it. On phone or tablet the pause
			// menu is drawn over it with its own projection, and the frame is finished only if
			// TryPrepare succeeded.
			if( m_FadePhase == 0 )
			{
				m_Game.GetCursorHandler().CloseMenu( true );
				m_Game.GetCards().BeginDraw();
				m_Gen.RenderBoard();
				m_Game.GetCards().EndDraw();
				m_Game.GetCursorHandler().OnClosed();

				if( PlatformDetector.IsPhoneOrTablet() )
				{
					bool br = m_GraphicsManager.SceneRenderer.TryPrepare( true );

					m_GraphicsManager.SceneRenderer.ResetProjection();

					m_Game.GetPauseMenu().DrawMenu();
					
					m_GraphicsManager.SceneRenderer.ApplyPerspective();
					
					if( br ) m_GraphicsManager.SceneRenderer.FinishFrame();
					
					m_GraphicsManager.SceneRenderer.ResetBlendMode();
				}
			}
			else
			{
				// Later phases draw the animated cards through the gesture effects.
				m_Game.GetCards().BeginDraw();
				m_Game.GetGestures().ProcessEffects();
				m_Game.GetCards().EndDraw();
			}
			
			// && binds tighter than ||, so text shows when the option is 1, or when it is 2 and
			// the text has not yet cycled.
			if( m_Game.GetOptions( false ).Misc.GameOverShowText == 1 || m_Game.GetOptions( false ).Misc.GameOverShowText == 2 && !m_TextCycled )
			{
				if( m_FadePhase >= 1 && m_SquareImageDrawOrder >= 0 )
				{
					if( this.m_TextTexture[ m_SquareImageDrawOrder ] != null )
					{
						this.m_TextTexture[ m_SquareImageDrawOrder ].Present();
					}
					
					m_Game.ApplyLighting( false );
				}
			}
			
			// The haze covers both the fade-out and the fade-in.
			if( m_FadePhase <= 1 )
			{
				m_WhiteHaze.DrawInvertedFade( m_ProgressDraw );
			}
		}

		/// <summary>
		/// True once cards are animating and a routine is set; LoadWhite waits for this.
		/// </summary>
		public bool IsWhiteReady()
		{
			if( m_Game.GetCards().IsAnimating() && m_CurrentStage >= 0 )
				return true;
			
			return false;
		}
		
		/// <summary>
		/// Also requires fade phase 2 or later, that is, the background fully faded in.
		/// </summary>
		public bool IsWhiteCanEnd()
		{
			if( m_Game.GetCards().IsAnimating() && m_CurrentStage >= 0 && m_FadePhase >= 2 )
				return true;
			
			return false;
		}

		/// <summary>
		/// True when the board is not dealing, or while still in fade phase 0.
		/// </summary>
		public bool GameOverAnimHasF()
		{
			if( !m_Gen.Board.isDealing )
				return true;
			
			if( m_FadePhase == 0 )
				return true;
			
			return false;
		}

		/// <summary>
		/// Performs n rounds of face swaps between slots; needs at least 2 cards.
		/// </summary>
		public void SetRandRan( int n )
		{
			CardsCore.Cards.AnimationState d = m_Game.GetCards().Animations[ 0 ];
			
			if( d.CardCount() < 2 ) return;

			for( int i = 0; i < n; i ++ )
			{
				int j;
				// NumShuffle is the count minus the random start. With 52 cards and start 40,
				// twelve swaps pair slots 40↔0 through 51↔11.
				int InitialStart = ObjectCopier.RandomInt( d.CardCount() - 1 );
				int NumShuffle = d.CardCount() - InitialStart;
				if( NumShuffle == 0 ) NumShuffle = 1;
				
				for( j = 0; j < NumShuffle; j ++ )
				{
					// Guard that reports an internal error and stops if a slot index would run
					// past the end.
					if( j + InitialStart >= d.CardCount() )
					{
						Log2.ReportInternalError( null );
						return;
					}

					CardsCore.Cards.SwapCards( d.Slots[ j + InitialStart ].TopCard, d.Slots[ j ].TopCard, false );
				}
			}
		}

		/// <summary>
		/// End callback given to StartCustomAnimation; it also stops a still-running animation
		/// itself.
		/// </summary>
		public void Cleanup( int prevStateOf )
		{
			if( m_Game.GetCards().IsAnimating() )
			{
				m_Game.GetCards().StopFirstAnimation( false );
			}
			
			m_Anim.hasPendingEffects = false;

			if( m_LightingChanged )
			{
				m_Gen.ConfigureLighting();
				m_LightingChanged = false;
			}

			// −1 makes Update return false and DrawWhite return at once.
			m_CurrentStage = -1;
			
			m_Game.GetDisplayDriver().StopMusic( false );
			
			UnloadWhite();
			
			m_Game.SetWideClipRange( false );
			
			( (AppGame)m_GraphicsManager ).ShowMouse();
		}

		/// <summary>
		/// Stops the tween and schedules it len seconds ahead. A null len stores 0, which
		/// IsTweenDue treats as never due.
		/// </summary>
		void ResetTween( ref TweenState tween, double? len, int target )
		{
			tween.active = false;
			tween.speed = 0;
			tween.progress = 0;
			
			tween.target = target;
			
			if( len.HasValue )
				tween.endTime = m_GraphicsManager.GameTime + len.Value;
			else tween.endTime = 0;
		}

		/// <summary>
		/// Due when active or past its end time; an end time of 0 is never due, even if active.
		/// </summary>
		bool IsTweenDue( in TweenState tween )
		{
			if( tween.endTime == 0 ) return false;
			if( tween.active ) return true;
			if( m_GraphicsManager.GameTime > tween.endTime ) return true;
			
			return false;
		}
		
		bool IsTweenActive( in TweenState tween )
		{
			if( tween.active ) return true;
			
			return false;
		}

		/// <summary>
		/// Starts a tween at progress start, advancing speed per second.
		/// </summary>
		void StartTween( ref TweenState tween, float start, float speed )
		{
			tween.progress = start;
			tween.speed = speed;
			tween.active = true;
		}

		/// <summary>
		/// Adds speed × step to progress, only while active.
		/// </summary>
		void AdvanceTween( ref TweenState tween )
		{
			if( !tween.active ) return;
			
			tween.progress += tween.speed * m_GraphicsManager.FixedStepSeconds;
		}
		
		/// <summary>
		/// −1 while inactive; otherwise progress − offset clamped to [−1, 1], so progress 0.3 with
		/// offset 0.5 gives −0.2.
		/// </summary>
		float GetTweenOffset( in TweenState tween, float offset )
		{
			if( !tween.active ) return -1;
			
			float res = tween.progress - offset;
			if( res < -1 ) res = -1;
			if( res > 1 ) res = 1;
			
			return res;
		}

		/// <summary>
		/// Moves l the fraction ls of its gap to ss: l 0, ss 10, ls 0.3 gives 3. ls 1 lands exactly
		/// and above 1 overshoots.
		/// </summary>
		void Approach( ref float l, float ss, float ls )
		{
			float kt = ss - l;
			kt *= ls;
			l = l + kt;
		}
		
		/// <summary>
		/// Moves v1 a fixed Scalar toward v2 without passing it: 0 toward 1 by 0.4 gives 0.4, and
		/// equal values stay.
		/// </summary>
		void StepTowards( ref float v1, float v2, float Scalar )
		{
			if( v1 < v2 )
			{
				v1 = v1 + Scalar;
				
				if( v1 > v2 )
				{
					v1 = v2;
				}
			}
			else if( v1 > v2 )
			{
				v1 = v1 - Scalar;
				
				if( v1 < v2 )
				{
					v1 = v2;
				}
			}
		}
		
		/// <summary>
		/// Vector form of Approach: each component closes the fraction Scalar of its gap.
		/// </summary>
		void Approach( ref Vector3 l, in Vector3 dest, float Scalar )
		{
			Vector3 ss = dest - l;
			ss *= Scalar;
			
			l = l + ss;
		}

		/// <summary>
		/// Background scroll state shared by all instances; the two …X fields scale the scroll
		/// rates.
		/// </summary>
		static float m_TravARA = 0;
		static float m_TravAA = 0;
		static float m_TravARB = 3;
		static float m_TravAB = 3;
		static float m_TravARAX = 1;
		static float m_TravAAX = 1;

		/// <summary>
		/// Delayed, staggered sweep used by the stage 5, 6 and 7 routines: progress runs while
		/// active and endTime schedules the next start.
		/// </summary>
		public struct TweenState
		{
			public bool active;
			public float progress;
			public float speed;
			/// <summary>
			/// 0 means no start is scheduled.
			/// </summary>
			public double endTime;
			public int target;
		}

		/// <summary>
		/// Oscillators and eased values behind stage 5's sway, tilt and spin.
		/// </summary>
		private struct SwayState
		{
			public float swingRadius;
			public float swingRate;
			public float swingAngle;
			public float swingTargetRate;
			public float swingRange;
			public float swingOffset;
			public float tiltOutput;
			public float tiltRate;
			public float tiltAngle;
			public float tiltTargetRate;
			public float tiltLimit;
			public float spinAngle;
			public float spinVelocity;
			public float spinTargetVelocity;
			/// <summary>
			/// 0–3 pick a motion mix; 4 pulls the cards back toward the centre.
			/// </summary>
			public sbyte pattern;
		}

		/// <summary>
		/// Stage 3 wheel rotation, pulse and flip state.
		/// </summary>
		private struct WheelState
		{
			public float wheelAngle;
			public float wheelSpeed;
			public Vector3 wheelRotation;
			public float wheelScale;
			public float wheelPhase;
			public float wheelTargetSpeed;
			public float wheelRange;
			/// <summary>
			/// 0 or 1; nonzero flips the cards toward π.
			/// </summary>
			public sbyte wheelDirection;
		}

		/// <summary>
		/// Stage 7 mode and turn counter; passing shuffleLimit re-randomises the snake.
		/// </summary>
		private struct ShuffleState
		{
			public sbyte shuffleMode;
			public int shuffleSwaps;
			public int shuffleLimit;
		}
	}
}
