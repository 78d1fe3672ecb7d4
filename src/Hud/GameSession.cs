/*
 * Drives one particle effect. ConfigureDeal fills a shared settings object from a card count, a
 * life scale and an optional texture. StartDeal then builds a ParticleEmitter sized from the same
 * card count, and UpdateDeal advances an accumulated life each fixed step, rebuilding the emitter
 * through Restart whenever Emit returns zero. Draw renders the emitter at a fixed table offset or
 * with a reset world transform, inside optional frame bracketing. ConfigureDeal must run before
 * StartDeal for its values to apply, and after Release both fail with a log because the settings
 * are gone.
 */
using Engine;
using App;
using App.Friends;
using Core;

namespace Hud
{
	public class GameSession
	{
		// Variables
		private GameLauncher launcher;                              // Game.

		private ParticleEmitter emitter;                            // System.
		/// <summary>
		/// The same object is reused by every StartDeal call, including restarts, so values set by
		/// ConfigureDeal carry over into each rebuilt emitter.
		/// </summary>
		private ParticleEmitter.EmitterSettings settings;           // System initial state.

		/// <summary>
		/// Translation applied in Draw when is3dRequire is true.
		/// </summary>
		private Microsoft.Xna.Framework.Vector3 tableCentre;        // Position of table centre.

		/// <summary>
		/// Time in seconds passed to Emit; StartDeal sets it to 0.1 when it emits the first burst.
		/// </summary>
		private float life;                                         // System life.

		/// <summary>
		/// Stored by ConfigureDeal and read by StartDeal to size the emitter; zero or negative
		/// selects the default of 50 particles.
		/// </summary>
		private int cards;                                          // Number of cards.

		// Constructor
		public GameSession( GameLauncher game )
		{
			launcher = game;
			emitter = null;
			settings = new ParticleEmitter.EmitterSettings();

			tableCentre = new Microsoft.Xna.Framework.Vector3( 0.23538f, 0.344663f, 0.319444f );

			life = 0;
			cards = 0;
		}

		// Destructor
		~GameSession()
		{
			// Only clears the references, so any later ConfigureDeal or StartDeal on this instance
			// finds settings null and returns false.
			Release();
		}

		// Is the system created and running.
		public bool IsPlaying()
		{
			if( ( emitter != null ) && ( emitter.IsCreated() == true ) )
				return true;
			return false;
		}

		// Get the system.
		public ParticleEmitter GetTable()
		{
			// Logs the problem but still returns null, so callers must check the result.
			if( emitter == null )
				Log2.ReportNotSetup( null );
			return emitter;
		}

		// Get the system settings.
		public ParticleEmitter.EmitterSettings GetDealSettings()
		{
			if( settings == null )
				Log2.ReportNotSetup( null );
			return settings;
		}

		// Destroy
		public void Release()
		{
			emitter = null;
			settings = null;
		}

		// Initialise.
		public bool ConfigureDeal( int cardCount, float scale, ManagedTexture bitmapSet )
		{
			if( settings == null )											{ Log2.ReportNotSetup( null ); return false; }

			// Check parameters.
			cards = cardCount;

			// Assign Bitmaps.
			if( ( bitmapSet != null ) && ( bitmapSet.HasTexture() == true ) )
				settings.Texture = bitmapSet;
			else
				settings.Texture = null;

			// Generic.
			settings.EmitMode = 1;
			if( cardCount > 0 )
			{
				// Half the card count with integer division, never below 1: 52 cards gives 2600 /
				// 100 = 26, while 1 card gives 0 and is raised to 1.
				settings.ActiveEmitRate = ( 50 * cardCount ) / 100;
				if( settings.ActiveEmitRate < 1 )
					settings.ActiveEmitRate = 1;
				settings.IdleEmitRate = 0;
			}
			else
			{
				settings.ActiveEmitRate = 50;
				settings.IdleEmitRate = 0;
			}

			// Life.
			if( scale > 0 )
			{
				// Lifetime scales linearly, so scale 2 gives 2.829688; a zero or negative scale
				// keeps the unscaled value.
				settings.LifeMin = 1.414844f * scale;
				settings.LifeMax = 1.414844f * scale;
			}
			else
			{
				settings.LifeMin = 1.414844f;
				settings.LifeMax = 1.414844f;
			}
			settings.SortByDepth = true;
			settings.StartActive = false;
			settings.BlendMode = 0;

			// Special set up.
			settings.DepthTest = false;
			settings.UseFlatQuads = false;

			settings.EmitRate = 16;

			// Alpha and size.
			settings.EmitInterval = 0.0f;
			settings.StartAlpha = 0.0f;
			settings.EndAlpha = 0.536458f;
			settings.StartSize = 0.229167f;
			settings.EndSize = 0.677083f;
			settings.SpreadShape = 3;

			// Spread.
			settings.SpreadFactor = 1.287117f;
			settings.SpreadMin = -0.5f;
			settings.SpreadMax = 0.5f;
			settings.LaunchAngle = 360.0f;

			// Speed.
			settings.SpeedScale = 2.5625f;
			settings.UseAttractor = true;

			// Attractor.
			settings.AttractMin = -0.958549f;
			settings.AttractMax = -0.502591f;
			settings.AttractAxes = new Engine.BVector3d( true, true, true );

			// Colours.
			settings.StartColourA = new Engine.ColourRGB( 0.293388f, 0.289256f, 0.293388f );
			settings.EndColourA = new Engine.ColourRGB( 0.0f, 0.0f, 0.0f );
			settings.StartColourB = new Engine.ColourRGB( 0.115702f, 0.115702f, 0.115702f );
			settings.EndColourB = new Engine.ColourRGB( 0.0f, 0.0f, 0.0f );

			settings.RandomStartColour = true;
			settings.RandomEndColour = false;

			settings.Origin = new Microsoft.Xna.Framework.Vector3( 0.0f, 0.0f, 0.0f );

			// Velocity.
			settings.VelocityRange.X.Min = 0.0f;		settings.VelocityRange.X.Max = 0.0f;
			settings.VelocityRange.Y.Min = 0.0f;		settings.VelocityRange.Y.Max = 0.0f;
			settings.VelocityRange.Z.Min = 0.0f;		settings.VelocityRange.Z.Max = 0.0f;
			// Position.
			settings.PositionRange.X.Min = 0.0f;		settings.PositionRange.X.Max = 0.0f;
			settings.PositionRange.Y.Min = 0.0f;		settings.PositionRange.Y.Max = 0.0f;
			settings.PositionRange.Z.Min = 0.0f;		settings.PositionRange.Z.Max = 0.0f;
			// Rotation.
			settings.RotationRange.X.Min = 0.0f;		settings.RotationRange.X.Max = 0.0f;
			settings.RotationRange.Y.Min = 0.0f;		settings.RotationRange.Y.Max = 0.0f;
			settings.RotationRange.Z.Min = 0.0f;		settings.RotationRange.Z.Max = 0.0f;
			// Spin.
			settings.SpinRange.X.Min = 0.0f;		settings.SpinRange.X.Max = 0.0f;
			settings.SpinRange.Y.Min = 0.0f;		settings.SpinRange.Y.Max = 0.0f;
			// Spin and orbit vary only about Z, in a range symmetric around zero; every X and Y
			// range here is pinned to zero.
			settings.SpinRange.Z.Min = -6.283185f; settings.SpinRange.Z.Max = 6.283185f;
			// Orbit.
			settings.OrbitRange.X.Min = 0.0f;		settings.OrbitRange.X.Max = 0.0f;
			settings.OrbitRange.Y.Min = 0.0f;		settings.OrbitRange.Y.Max = 0.0f;
			settings.OrbitRange.Z.Min = -6.283185f; settings.OrbitRange.Z.Max = 6.283185f;
			// Wobble.
			settings.WobbleModes = new sbyte[3];
			settings.WobbleSpeedRange.X.Min = 3.930636f;
			settings.WobbleSpeedRange.Y.Min = 3.98844f;
			settings.WobbleSpeedRange.Z.Min = 3.930636f;
			settings.WobbleAmplitudeRange.X.Min = 1.763006f;
			settings.WobbleAmplitudeRange.Y.Min = 1.676301f;
			settings.WobbleAmplitudeRange.Z.Min = 1.589595f;

			return true;
		}

		// Create System.
		public bool StartDeal( bool initialise_old_table, bool create_new_game )
		{
			if( settings == null )											{ Log2.ReportNotSetup( null ); return false; }

			// A second start is refused unless create_new_game is true, which is how Restart
			// replaces a running emitter.
			if( ( emitter != null ) && ( create_new_game == false ) )									{ Log2.Error( "System already created" ); return false; }

			// Create system
			emitter = null;
			// The new emitter replaces the old one without calling Reset on it.
			emitter = new ParticleEmitter( launcher );

			if( cards > 0 )
			{
				// Number of particles needed.
				int noCards = ( 50 * cards ) / 100;
				if( noCards < 1 )
					noCards = 1;

				if( emitter.Create( noCards, settings, true ) == false )					{ return false; }
			}
			else
			{
				if( emitter.Create( 50, settings, true ) == false )						{ return false; }
			}

			// Start the system running.
			if( initialise_old_table == true )
			{
				emitter.Emit( 0.1f, 1 );
				// Life restarts at the time just emitted; when initialise_old_table is false, life
				// keeps its previous value.
				life = 0.1f;
			}

			return true;
		}

		// Restart System.
		public void Restart()
		{
			// Rebuilds the emitter from the current settings and card count; the result is
			// ignored, so a failed create goes unreported here.
			StartDeal( true, true );
		}

		// Update System.
		public void UpdateDeal( bool look_to_next_game )
		{
			// Each call adds one fixed step to life; when Emit at that time returns zero, Restart
			// builds a fresh emitter and life starts again at 0.1.
			if( ( emitter == null ) || ( emitter.IsCreated() == false ) )				{ Log2.ReportNotSetup( null ); return; }

			// Increment System life.
			life += launcher.FixedStepSeconds;

			// Restart when the system has finished.
			if( emitter.Emit( life, 0 ) == 0 )
				Restart();
		}

		// Draw System.
		public void Draw( bool allow3dDraw, bool beginDraw, bool endDraw, bool is3dRequire )
		{
			if( ( emitter == null ) || ( emitter.IsCreated() == false ) )				{ Log2.ReportNotSetup( null ); return; }

			if( beginDraw == true )
				launcher.SceneRenderer.PrepareFrame( true );

			if( allow3dDraw == true )
			{
				launcher.SceneRenderer.PushTransform();
				if( is3dRequire == true )
					launcher.SceneRenderer.SetTranslationVector( tableCentre );
				else
					launcher.SceneRenderer.ResetWorldTransform();
			}

			// Draw system.
			emitter.Render();

			// The frame is finished only when endDraw asks for it, so one begin and one end can
			// enclose several systems. The transform pushed for allow3dDraw is popped below.
			if( endDraw == true )
				launcher.SceneRenderer.FinishFrame();

			if( allow3dDraw == true )
				launcher.SceneRenderer.PopTransform();
		}

		// Reset the system.
		public void Finish()
		{
			if( emitter == null )															{ Log2.ReportNotSetup( null ); return; }
			// Resets the existing emitter in place; the emitter and life are kept, so UpdateDeal
			// goes on using them.
			emitter.Reset( true );
		}
	}
}
