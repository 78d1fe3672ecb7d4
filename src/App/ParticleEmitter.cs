/*
 * Runs a CPU particle system whose particles sit in a fixed array of slots, each drawn as one
 * quad. Create copies the settings, allocates the slots and marks them dead with Age set to
 * NoTarget. It also builds the quad batch if the device is ready; otherwise CreateQuadList must
 * run before drawing. Each frame, Emit advances the shared wobble phases, ages and moves live
 * particles through UpdateParticle, and fills dead slots with particles from CreateParticle
 * according to rate, interval and the carried fraction. Render sets the render state, writes each
 * live particle into the quad at the same index, draws, and restores the state.
 */
using System;
using Microsoft.Xna.Framework;
using Engine;
using Core;


namespace App
{
	public class ParticleEmitter
	{
		/// <summary>
		/// These limits clamp a new particle's lifetime, size and speed scale in CreateParticle.
		/// </summary>
		public const float MinDuration = 0.001f; // Min Particle Life (seconds).
		public const float MaxDuration = 10000; // Max Particle Life (seconds).
		public const float MinSize = 0.0001f; // Min Particle Size.
		public const float MaxSize = 10000; // Max Particle Size.
		public const float MinMagnitude = 0.001f; // Min Velocity (units/sec).
		public const float MaxMagnitude = 10000; // Max Velocity (units/sec).
		public const int StateIdle = 0;
		public const int StateRunning = 1;
		public const int StateStopped = 2;
		/// <summary>
		/// A slot whose Age is at or below this value is free. Emit and _CopyGeometry treat Age
		/// greater than NoTarget as alive, and UpdateParticle writes it when a particle expires.
		/// </summary>
		public const float NoTarget = -1; // Indicate particle is dead.
		int numParticles; // Num Particles.
		EmitterSettings settings;
		Particle[] particles;
        /// <summary>
        /// Set by Create and cleared by ResetState; the particle, emit and render methods refuse to
        /// work while it is false.
        /// </summary>
        bool created; // Initialized flag.
        /// <summary>
        /// When true, Emit moves the whole target count into emitRemainder and spawns nothing that
        /// pass.
        /// </summary>
        bool triggerMode;
        /// <summary>
        /// Counts the particles still alive after the update pass in emit modes 1 and 2; a zero
        /// count makes Emit return 0.
        /// </summary>
        uint numEmitted; // Num live particles this frame.
        /// <summary>
        /// Written only when Emit is called with outside equal to 0, so delta in other calls spans
        /// back to the last such call.
        /// </summary>
        float lastUpdateTime; // Last Time Emission Updated.
        /// <summary>
        /// Time of the last spawn pass. Zero means there has been none, which lets the first pass
        /// skip the EmitInterval check.
        /// </summary>
        float lastBurstTime; // Last Time burst emission was triggered.
        /// <summary>
        /// Keeps the fractional part of the spawn count between passes, so a rate below one
        /// particle per pass still emits over time.
        /// </summary>
        float emitRemainder; // Remaining partial emit count.
        float lifeRandomness; // Randomness factor for life.
        float[] colourRandomness = new float[3]; // Randomness factor for each colour channel.
        float alphaRandomness; // Randomness factor for alpha.
        float sizeRandomness; // Randomness factor for size.
        /// <summary>
        /// Holds the origin as of the previous spawn; CreateParticle spreads new particles along
        /// the path from here to the current Origin.
        /// </summary>
        Vector3 lastPosition; // Last Position if applicable.
        float speedRandomness; // Randomness factor for velocity.
        /// <summary>
        /// Scratch values that UpdateParticle reuses in its attractor step.
        /// </summary>
        Vector3 attractPoint;
        Vector3 attractDirection;
        /// <summary>
        /// Limits the missing-spread-points error to three log lines; ResetState does not clear it.
        /// </summary>
        int spreadWarningCount;
        AppGame game;
        /// <summary>
        /// Holds one quad per particle slot, indexed the same way as particles.
        /// </summary>
        QuadBatch quads;

		public bool IsCreated()
		{
			if (created) return true;			
			return false;
		}

		public EmitterSettings GetSettings()
		{
			return settings;
		}

		public Vector3 GetLastPosition()
		{
			return lastPosition; // Return last position used in update.
		}

		public int GetMaxParticles()
		{
			return numParticles;
		}

		public Particle[] GetParticles(bool throwError = false)
		{
            // The assertion fails only when particles is null and throwError is false.
            Log2.Assert(throwError || particles != null, "ParticleSystem.GetParticles");
            return particles;
		}

		/// <summary>
		/// Builds a fresh particle from the settings. upto_percent is the frame delta passed by
		/// Emit and must be positive. On bad state it logs and returns a default Particle.
		/// </summary>
		public Particle CreateParticle(float upto_percent) // [0-1]
		{
			if (!created || particles == null) 
			{
				Log2.Error("Bad Parent");
				return new Particle();
			}
			if (settings.SpreadFactor <= 0)
			{
				Log2.Error("Parent spread factor <= 0");
				return new Particle();
			}
			if (upto_percent <= 0)
			{	
				Log2.Error("time counter<= 0");
				return new Particle();
			}
			Vector3 vel_diff;
			float curveTime, curveRate, delta;
			Particle cur;
			cur = new Particle();
			cur.Age = 0;

			// The sample is stored on settings.LifeSample before use, so that field always holds
			// the most recent draw.
			settings.LifeSample = DesktopHelper.RandomRangeFloat(settings.LifeMin, settings.LifeMax, false);
			cur.Lifetime = settings.LifeSample + DesktopHelper.RandomFloat(lifeRandomness, false);
			// The clamp keeps the lifetime at or above MinDuration, which matters because the
			// colour, alpha and size rates below divide by it.
			DesktopHelper.ClampFloat(ref cur.Lifetime, MinDuration, MaxDuration);
			if (cur.Lifetime <= 0) cur.Lifetime = 0.01f;

			// Acceleration is sampled from VelocityRange and LaunchSpeed from PositionRange. Each
			// is zero when its Has flag, set by RefreshVectorFlags, is false.
			if (settings.HasVelocityRange)
			cur.Acceleration = MathUtil.SampleRanges(settings.VelocityRange);
			else
			cur.Acceleration = Vector3.Zero;

			if (settings.HasPositionRange)
			cur.LaunchSpeed = MathUtil.SampleRanges(settings.PositionRange);
			else
			cur.LaunchSpeed = Vector3.Zero;

			if (settings.HasRotationRange)
			cur.Rotation = MathUtil.SampleRanges(settings.RotationRange);
			else
			cur.Rotation = Vector3.Zero;

			if (settings.HasSpinRange)
			cur.Spin = MathUtil.SampleRanges(settings.SpinRange);
			else
			cur.Spin = Vector3.Zero;

			if (settings.HasOrbitRange)
			cur.Orbit = MathUtil.SampleRanges(settings.OrbitRange);
			else
			cur.Orbit = Vector3.Zero;

			// Each RGB channel starts either at StartColourA plus jitter, or at a random value
			// between StartColourA and StartColourB, with the two ends ordered low to high first.
			for (int i = 0; i < 3; ++i)
			{
				if (!settings.RandomStartColour) 
				cur.Colour.Set(i, settings.StartColourA.Get(i) + DesktopHelper.RandomFloat(colourRandomness[i], false));
				else
				{
					float high;
					if (settings.StartColourA.Get(i) < settings.StartColourB.Get(i))
						high = DesktopHelper.RandomRangeFloat(settings.StartColourA.Get(i), settings.StartColourB.Get(i), false);
					else
						high = DesktopHelper.RandomRangeFloat(settings.StartColourB.Get(i), settings.StartColourA.Get(i), false);
					cur.Colour.Set(i, high + DesktopHelper.RandomFloat(colourRandomness[i], false));
				}
			}
			// Alpha is forced to 1 before Clamp; the alpha actually shown is driven by AlphaValue
			// or AlphaTimer.
			cur.Colour.A = 1.0f; 
			cur.RenderColour.Reset();
			cur.Colour.Clamp();
			// The rates take each channel to its end colour exactly at Lifetime. For example, a
			// start of 0.2, an end of 1.0 and a lifetime of 2 give 0.4 per second.
			for (int i = 0; i < 3; ++i)
			{
				if (!settings.RandomEndColour) 
				cur.ColourRate.Set(i, (settings.EndColourA.Get(i) - cur.Colour.Get(i)) / cur.Lifetime);
				else
				{
					float high;
					if (settings.EndColourA.Get(i) < settings.EndColourB.Get(i))
						high = DesktopHelper.RandomRangeFloat(settings.EndColourA.Get(i), settings.EndColourB.Get(i), false);
					else
						high = DesktopHelper.RandomRangeFloat(settings.EndColourB.Get(i), settings.EndColourA.Get(i), false);
					cur.ColourRate.Set(i, (high - cur.Colour.Get(i)) / cur.Lifetime);
				}
			}
				
			cur.AlphaValue = settings.StartAlpha + DesktopHelper.RandomFloat(alphaRandomness, false);
			DesktopHelper.ClampFloat(ref cur.AlphaValue, 0.0f, 1.0f);
			// Alpha and size use the same linear scheme as colour: (end − start) / Lifetime.
			cur.AlphaRate = (settings.EndAlpha-cur.AlphaValue)/cur.Lifetime;

			cur.Size = settings.StartSize + DesktopHelper.RandomFloat(sizeRandomness, false);
			DesktopHelper.ClampFloat(ref cur.Size, MinSize, MaxSize);
			cur.SizeRate = (settings.EndSize-cur.Size)/cur.Lifetime;
			// The offset from lastPosition is (Origin − lastPosition) × RandomFloat(upto_percent)
			// / upto_percent, drawn separately on each axis. For example, with an origin that
			// moved 10 on X, a delta of 0.5 and a draw of 0.25, the particle starts at X + 5.
			vel_diff.X = (settings.Origin.X - lastPosition.X) / upto_percent;
			vel_diff.Y = (settings.Origin.Y - lastPosition.Y) / upto_percent;
			vel_diff.Z = (settings.Origin.Z - lastPosition.Z) / upto_percent;
			cur.Position.X = lastPosition.X + vel_diff.X*DesktopHelper.RandomFloat(upto_percent, false);
			cur.Position.Y = lastPosition.Y + vel_diff.Y*DesktopHelper.RandomFloat(upto_percent, false);
			cur.Position.Z = lastPosition.Z + vel_diff.Z*DesktopHelper.RandomFloat(upto_percent, false);
	
			// The shape offsets are divided by SpreadFactor, which the check above keeps above
			// zero. Shape 0 adds an independent offset per axis. Shape values with no branch below
			// add no offset.
			if (settings.SpreadShape == 0) 
			{ // between min offset and radius.
				cur.Position.X += DesktopHelper.RandomRangeFloat(settings.SpreadMin, settings.SpreadMax, false) / settings.SpreadFactor;
				cur.Position.Y += DesktopHelper.RandomRangeFloat(settings.SpreadMin, settings.SpreadMax, false) / settings.SpreadFactor;
				cur.Position.Z += DesktopHelper.RandomRangeFloat(settings.SpreadMin, settings.SpreadMax, false) / settings.SpreadFactor;
			}
			else if (settings.SpreadShape == 1 || settings.SpreadShape == 2)
			{ // circle.
				// Circles lie in the XY plane. Shape 1 picks a random radius up to the SpreadMax −
				// SpreadMin width, and shape 2 keeps that full width as a fixed radius.
				float cur_off = (settings.SpreadMax - settings.SpreadMin) / settings.SpreadFactor;
				float radians = DesktopHelper.RandomFloat(MathHelper.TwoPi, false); // Random Angle.
				if(settings.SpreadShape == 1)cur_off = DesktopHelper.RandomFloat(cur_off, false); // Add randomness to offset.
				cur.Position.X += (float)Math.Cos(radians) * cur_off;
				cur.Position.Y += (float)Math.Sin(radians) * cur_off;
			}
			else if (settings.SpreadShape == 3)
			{ // square.
				// A square picks one of its four edges, then a random point along that edge.
				int side = Hud.ObjectCopier.RandomInt(4); // Random side.
				if (side == 0)
				{
					cur.Position.X += settings.SpreadMin/settings.SpreadFactor;
					cur.Position.Y += DesktopHelper.RandomRangeFloat(settings.SpreadMin, settings.SpreadMax, false)/settings.SpreadFactor;
				}
				else if (side == 1)
				{
					cur.Position.X += settings.SpreadMax/settings.SpreadFactor;
					cur.Position.Y += DesktopHelper.RandomRangeFloat(settings.SpreadMin, settings.SpreadMax, false)/settings.SpreadFactor;
				}
				else if (side == 2)
				{
					cur.Position.X += DesktopHelper.RandomRangeFloat(settings.SpreadMin, settings.SpreadMax, false)/settings.SpreadFactor;
					cur.Position.Y += settings.SpreadMin/settings.SpreadFactor;
				}
				else
				{
					cur.Position.X += DesktopHelper.RandomRangeFloat(settings.SpreadMin, settings.SpreadMax, false)/settings.SpreadFactor;
					cur.Position.Y += settings.SpreadMax/settings.SpreadFactor;
				}
			}
			else if (settings.SpreadShape == 4)
			{ // X axis.
				cur.Position.X += DesktopHelper.RandomRangeFloat(settings.SpreadMin, settings.SpreadMax, true)/settings.SpreadFactor;
			}
			else if (settings.SpreadShape == 5)
			{ // Y axis.
				cur.Position.Y += DesktopHelper.RandomRangeFloat(settings.SpreadMin, settings.SpreadMax, true)/settings.SpreadFactor;
			}
			else if (settings.SpreadShape == 6)
			{ // XZ plane square.
				cur.Position.X += DesktopHelper.RandomRangeFloat(settings.SpreadMin, settings.SpreadMax, true)/settings.SpreadFactor;
				cur.Position.Z += DesktopHelper.RandomRangeFloat(settings.SpreadMin, settings.SpreadMax, true)/settings.SpreadFactor;
			}
			else if (settings.SpreadShape == 7)
			{ // YZ plane square.
				cur.Position.Y += DesktopHelper.RandomRangeFloat(settings.SpreadMin, settings.SpreadMax, true)/settings.SpreadFactor;
				cur.Position.Z += DesktopHelper.RandomRangeFloat(settings.SpreadMin, settings.SpreadMax, true)/settings.SpreadFactor;
			}
			else if (settings.SpreadShape == 8)
			{ // shape.
				// Shape 8 needs at least two points and a nonzero bounding box, because of the
				// divisions below; SetSpreadEntries supplies these.
				if (settings.SpreadPoints != null && settings.SpreadPoints.Length > 1 && settings.SpreadWidth > 0 && settings.SpreadHeight > 0)
				{
					int sel = Hud.ObjectCopier.RandomInt(settings.SpreadPoints.Length);
					// The point is normalised into its bounding box and then mapped into
					// [SpreadMin, SpreadMax]. For example, X=15 with SpreadMinX 10, width 20,
					// SpreadMin 0 and SpreadMax 4 gives 0.25 × 4 = 1, before SpreadFactor.
					float nx = settings.SpreadPoints[sel].X - settings.SpreadMinX;
					nx /= settings.SpreadWidth;
					float ny = settings.SpreadPoints[sel].Y - settings.SpreadMinY;
					ny /= settings.SpreadHeight;
					float vdist = settings.SpreadMax - settings.SpreadMin;
					cur.Position.X += (nx * vdist + settings.SpreadMin) / settings.SpreadFactor;
					cur.Position.Y += (ny * vdist + settings.SpreadMin) / settings.SpreadFactor;
				}
				else if (spreadWarningCount < 3)
				{
					Log2.Error("No spread entries");
					spreadWarningCount++;
				}
			}

			// Because lastPosition moves to Origin here, only the first particle created in one
			// Emit pass spreads along the path; later ones get a zero vel_diff.
			lastPosition.X = settings.Origin.X;
			lastPosition.Y = settings.Origin.Y;
			lastPosition.Z = settings.Origin.Z;
			// curveTime is a random roll around X, and curveRate a random cone angle up to
			// LaunchAngle degrees. With LaunchAngle 0 the velocity points along X only, scaled by
			// LaunchSpeed.X.
			curveTime = DesktopHelper.RandomFloat(MathHelper.TwoPi, false);
			curveRate = DesktopHelper.RandomFloat(settings.LaunchAngle, false) * MathHelper.Pi/180;
			cur.Velocity.X = (float)(Math.Cos(curveRate) * cur.LaunchSpeed.X);
			cur.Velocity.Y = (float)(Math.Sin(curveRate) * Math.Cos(curveTime) * cur.LaunchSpeed.Y);
			cur.Velocity.Z = (float)(Math.Sin(curveRate) * Math.Sin(curveTime) * cur.LaunchSpeed.Z);
			// Scale if applicable.
			delta = settings.SpeedScale + DesktopHelper.RandomFloat(speedRandomness, false);
			DesktopHelper.ClampFloat(ref delta, MinMagnitude, MaxMagnitude);
			cur.Velocity.X *= delta;
			cur.Velocity.Y *= delta;
			cur.Velocity.Z *= delta;
			// Each particle draws its own attractor strength between AttractMin and AttractMax.
			cur.AttractStrength = DesktopHelper.RandomRangeFloat(settings.AttractMin, settings.AttractMax, false);
			
			// Wobble moves the spawn position only once, using the phase Emit keeps on settings.
			// Modes 1, 2 and 3 use sin, cos and tan, mode 4 uses sin², and mode 5 uses −sin². The
			// result is scaled by the amplitude range's Max.
			if (settings.HasWobble) // perpendicular rotation.
			{
				for(int i=0; i<3; ++i)
				{
					if(settings.WobbleModes[i] > 0)
					{
						float compRot = 0;
						switch(settings.WobbleModes[i])
						{
						case 1: 
						case 4:
						case 5:
							compRot = (float)Math.Sin(settings.WobblePhases[i]);
							// we apply sin to the 'sine'
							if(settings.WobbleModes[i] >= 4)
							{
								compRot *= compRot;
								if(settings.WobbleModes[i] == 5) compRot = -compRot;
							}
							break;
						case 2: 
							compRot = (float)Math.Cos(settings.WobblePhases[i]);
							break;
						case 3:
							compRot = (float)Math.Tan(settings.WobblePhases[i]);
							break;
						}
						compRot *= settings.WobbleAmplitudeRange.GetComponent(i).Max;
						switch(i)
						{
						case 0: cur.Position.X += compRot; break;
						case 1: cur.Position.Y += compRot; break;
						case 2: cur.Position.Z += compRot; break;
						}
					}
				}
			}

			// IsTimedAlpha selects the alpha ramp in UpdateParticle and starts from StartActive.
			cur.IsTimedAlpha = (Engine.BoolOneByte)settings.StartActive;
			cur.AlphaTimer = 0;
			return cur;
		}

		/// <summary>
		/// Advances one particle by elapsedtime. It returns false and frees the slot once Age
		/// reaches Lifetime. Position moves with the old velocity before acceleration updates the
		/// velocity.
		/// </summary>
		public bool UpdateParticle(ref Particle cur, float elapsedtime)
		{
			if (!created || particles == null) 
			{
				Log2.Error("Bad Parent");
				return false;
			}
			cur.Age += elapsedtime;
			if (cur.Age >= cur.Lifetime)
			{
				// Particle time is done. 
				cur.Age = NoTarget;
				return false;
			}
			cur.PreviousPosition = cur.Position;
			cur.Position.X += cur.Velocity.X * elapsedtime;
			cur.Position.Y += cur.Velocity.Y * elapsedtime;
			cur.Position.Z += cur.Velocity.Z * elapsedtime;
			cur.Velocity.X += cur.Acceleration.X * elapsedtime;
			cur.Velocity.Y += cur.Acceleration.Y * elapsedtime;
			cur.Velocity.Z += cur.Acceleration.Z * elapsedtime;
			if (settings.UseAttractor) 
			{ // Radial:
				// The attractor pulls toward Origin on the enabled axes only, with a unit
				// direction times strength times elapsed time.
				attractPoint.X = settings.Origin.X;
				attractPoint.Y = settings.Origin.Y;
				attractPoint.Z = settings.Origin.Z;
				if (settings.AttractAxes.X) attractDirection.X = attractPoint.X - cur.Position.X;
				else attractDirection.X = 0;
				if (settings.AttractAxes.Y) attractDirection.Y = attractPoint.Y - cur.Position.Y;
				else attractDirection.Y = 0;
				if (settings.AttractAxes.Z) attractDirection.Z = attractPoint.Z - cur.Position.Z;
				else attractDirection.Z = 0;
				attractDirection.Normalize();
				cur.Velocity.X += attractDirection.X * cur.AttractStrength * elapsedtime;
				cur.Velocity.Y += attractDirection.Y * cur.AttractStrength * elapsedtime;
				cur.Velocity.Z += attractDirection.Z * cur.AttractStrength * elapsedtime;
			}
			// Rotation turns the position itself about the coordinate origin, not the emitter
			// origin, by yaw, pitch and roll rates times elapsed time.
			if (settings.HasRotationRange)
			{ // Dir.
				Matrix A = Matrix.CreateFromYawPitchRoll(cur.Rotation.X * elapsedtime, cur.Rotation.Y * elapsedtime, cur.Rotation.Z * elapsedtime);
				cur.Position = Vector3.Transform(cur.Position, A);
			}

			// Spin turns the velocity vector instead of the position.
			if (settings.HasSpinRange)
			{ // Velocity.
				Matrix A = Matrix.CreateFromYawPitchRoll(cur.Spin.X * elapsedtime, cur.Spin.Y * elapsedtime, cur.Spin.Z * elapsedtime);
				cur.Velocity = Vector3.Transform(cur.Velocity, A);
			}

			cur.Colour.R += cur.ColourRate.R * elapsedtime;
			cur.Colour.G += cur.ColourRate.G * elapsedtime;
			cur.Colour.B += cur.ColourRate.B * elapsedtime;
			cur.Size += cur.SizeRate * elapsedtime;

			// In timed mode alpha equals AlphaTimer, which rises one unit per second. Once it
			// reaches StartAlpha, the particle switches to a linear fade toward EndAlpha over its
			// remaining life. For example, StartAlpha 0.5 hands over after 0.5 seconds.
			if((bool)cur.IsTimedAlpha)
			{
				cur.AlphaTimer += elapsedtime;
				if(cur.AlphaTimer >= settings.StartAlpha)
				{
					cur.IsTimedAlpha = (Engine.BoolOneByte)false;
					cur.AlphaValue = cur.AlphaTimer;
					if (cur.Lifetime > cur.Age) cur.AlphaRate = (settings.EndAlpha - cur.AlphaValue)/(cur.Lifetime - cur.Age);
				}
				cur.Colour.A = cur.AlphaTimer;
				cur.RenderColour.A = cur.AlphaTimer;
			}
			else
			{
				cur.AlphaValue += cur.AlphaRate * elapsedtime;
				cur.Colour.A = cur.AlphaValue;
				cur.RenderColour.A = cur.AlphaValue;
			}

			cur.Colour.Clamp();
			return true;
		}

        public ParticleEmitter(AppGame game) // Constructor.
        {
            this.game = game;
            ResetState();
        }
        /// <summary>
        /// Returns the emitter to the uncreated state with fresh settings. quads and
        /// spreadWarningCount are left as they are; Reset handles quads.
        /// </summary>
        public void ResetState()
        {
            particles = null;
            numParticles = 0;
            settings = new EmitterSettings();
            particles = null;
            created = false;
            triggerMode = false;
            numEmitted = 0;
            lastUpdateTime = 0;
            lastBurstTime = 0;
            emitRemainder = 0;
            lifeRandomness = 0;
            for (int i = 0; i < 3; ++i)
                colourRandomness[i] = 0;
            alphaRandomness = 0;
            sizeRandomness = 0;
            lastPosition = Vector3.Zero;
            speedRandomness = 0;
            attractPoint = Vector3.Zero;
            attractDirection = Vector3.Zero;
        }

        /// <summary>
        /// Fails on null settings, a count of zero or less, or an emitter that already exists
        /// unless force_clean_create is set, in which case Reset(true) releases the old quads
        /// first. The settings are copied, so later edits to parms do not reach this emitter.
        /// </summary>
        public bool Create(int numparticles, EmitterSettings parms, bool force_clean_create)
        {
            if (parms == null)
            {
                Log2.Error("No parms");
                return false;
            }
            if (numparticles <= 0)
            {
                Log2.Error("Bad num max particles [" + numparticles + "]"); 
                return false;
            }
            if (created && !force_clean_create)
            {
                Log2.Error("System already created");
                return false; 
            }
            // Assume we are overwriting the old system. Continue with create.
            if (created) Reset(true);
            // Recreate the params structure.
            settings = new EmitterSettings();
            settings.CopyFrom(parms);
            numParticles = numparticles;
            // Starting lastPosition at Origin means the first spawn has no path spread.
            lastPosition = parms.Origin;
            particles = new Particle[numparticles];
            // created must be set before ClearParticleSlots and RefreshVectorFlags, since both
            // return early without it.
            created = true;
            ClearParticleSlots();
            RefreshVectorFlags();
            // Without a ready device no quad batch is built here, and _CopyGeometry will report
            // that it is not set up until CreateQuadList is called.
            if (game.SceneRenderer != null && game.SceneRenderer.IsDeviceReady())
            {
                CreateQuadList();
            }
            return true;
        }

        /// <summary>
        /// Puts a default particle in every slot and marks each one dead, so Emit can fill them.
        /// </summary>
        public bool ClearParticleSlots()
        {
            if (!created || particles == null)
            {
                Log2.ReportNotSetup(null);
                return false;
            }
            for (int i = 0; i < numParticles; ++i)
            {
                particles[i] = new Particle();
                particles[i].Age = NoTarget; // Turns off particle.
            }
            return true;
        }

        /// <summary>
        /// Call this again after editing the ranges or wobble modes of the object GetSettings
        /// returns. Any nonzero mode, negative included, sets HasWobble, while CreateParticle acts
        /// only on positive modes.
        /// </summary>
        public void RefreshVectorFlags()
        {
            if (!created)
                return;
            // Each Has* flag is taken from HasValidRange on the matching range.
            settings.HasVelocityRange = MathUtil.HasValidRange(settings.VelocityRange);
            settings.HasPositionRange = MathUtil.HasValidRange(settings.PositionRange);
            settings.HasRotationRange = MathUtil.HasValidRange(settings.RotationRange);
            settings.HasOrbitRange = MathUtil.HasValidRange(settings.OrbitRange);
            settings.HasSpinRange = MathUtil.HasValidRange(settings.SpinRange);
            if (settings.WobbleModes[0] != 0 || settings.WobbleModes[1] != 0 || settings.WobbleModes[2] != 0) settings.HasWobble = true;
            else settings.HasWobble = false;
        }

		/// <summary>
		/// Drops the particle array. With release_quads the quad buffers are freed; otherwise the
		/// reference is dropped and an error is logged if a batch still existed.
		/// </summary>
		public void Reset(bool release_quads)
		{
			if (!created && particles != null)
				Log2.Error("Particles exist, but not created");
			particles = null;
			if(release_quads) ReleaseQuadList();
			else
			{ 
				if(quads != null)
				{
					Log2.Error("Quad list was not released.");
					quads = null;
				}
			}
			ResetState();
		}

        // Params MUST be set in order to initialize quad list.
        public bool CreateQuadList() 
        {
            if (numParticles <= 0)
            {
                Log2.ReportNotSetup(null);
                return false;
            }
            if (quads != null)
            {
                Log2.Error("Quad list already exists.");
                ReleaseQuadList();
            }
            // Make sure the short max is not exceeded.
            if (numParticles > 32767)
            {
                Log2.Error("Too many particles. Reducing...");
                numParticles = 32767;
            }
            quads = new QuadBatch(game, QuadBatch.VertexKind.PositionColorTexture, (short)numParticles, null); // Create dynamic list.
            return true;
        }

        public void ReleaseQuadList()
        {
            if (quads != null)
            {
                quads.ReleaseBuffers();
                quads = null;
            }
        }

        // Emits based off elapsed time. time_val is TOTAL TIME.
        public sbyte Emit(float time_val, sbyte outside)
		{
			if (!created || particles == null) return -1;
			int i;
			uint j;
			float delta; // time passed for update.
			float target_emit_count;

			if(outside != 0) target_emit_count = settings.ActiveEmitRate; else target_emit_count = settings.IdleEmitRate;

			delta = time_val - lastUpdateTime;

			// Update Rotation
			for(i=0; i<3; ++i)
			{
				// Phases grow by the speed range's Max times delta and wrap back into [0, 2π].
				if(settings.WobbleModes[i] > 0)
				{
					settings.WobblePhases[i] += settings.WobbleSpeedRange.GetComponent(i).Max * delta;
					if(settings.WobblePhases[i] > MathHelper.TwoPi)
						settings.WobblePhases[i] -= MathHelper.TwoPi;
					else if(settings.WobblePhases[i] < 0)
						settings.WobblePhases[i] += MathHelper.TwoPi;
				}
			}
			// Only calls with outside equal to 0 advance lastUpdateTime and update live particles.
			// Other values, such as 2, spawn only in modes 0 and 2.
			if(outside == 0)
			{
				lastUpdateTime = time_val;
				if (settings.EmitMode == 1 || settings.EmitMode == 2)
				{ // Constant.
					numEmitted = 0;
					// Update continous particles.
					for (i = 0; i < numParticles; ++i)
					{
						if (particles[i].Age > NoTarget && UpdateParticle(ref particles[i], delta))
							++numEmitted;
					}
					if (numEmitted == 0) return 0; // Done.
				}
			}
			if (outside == 1 || settings.EmitMode == 0 || settings.EmitMode == 2) // Timed or Const.
			{			
				// For example, with an interval of 0.5 and the last burst at 2.0, a call at 2.3
				// returns 1 without spawning.
				if (lastBurstTime > 0 && time_val - lastBurstTime < settings.EmitInterval) 
				{ // Trigger-not yet
					return 1;
				}
				lastBurstTime = time_val;
				// The base rate is added on every burst. For example, a base of 0, EmitRate 30,
				// delta 0.05 and a remainder of 0.4 give 1.9, so one particle is spawned and 0.9
				// is carried.
				target_emit_count += settings.EmitRate * delta + emitRemainder;
				// See max count target.
				if (target_emit_count > numParticles) 
				    target_emit_count = numParticles;
				// Take care of partial particles.
				j = (uint)target_emit_count;
				if(triggerMode == false) // Not trigger mode.
				    emitRemainder = target_emit_count - j;
				else
				{
					emitRemainder = target_emit_count;
					j = 0;
				}
				// Emit new particles.
				if (j < 1) 
				{
					lastPosition.X = settings.Origin.X;
					lastPosition.Y = settings.Origin.Y;
					lastPosition.Z = settings.Origin.Z;
					return 1; // Done.
				}
				// Dead slots are filled in index order. If fewer are free than j, the rest are
				// dropped rather than carried.
				for (i = 0; i < numParticles; ++i)
				{ // Find dead particles and create a new particle.
					if (j == 0) break;
					if (particles[i].Age <= NoTarget)
					{
						// delta must be positive here, because CreateParticle rejects zero or
						// negative values.
						particles[i] = CreateParticle(delta);
						--j;
					}
				}	
				
			}
			return 1; // Done.
		}

		/// <summary>
		/// Returns false before any drawing if the device is not ready or the emitter is not
		/// created. Depth is turned off unless flat quads are used, lighting is turned off, and
		/// flip culling follows DepthTest; each is restored after the batch, and depth and lighting
		/// come back on only if they were on before.
		/// </summary>
		public bool Render() 
		{			
			if (game.SceneRenderer == null || game.SceneRenderer.IsDeviceReady() == false) return false;
			if (!created || particles == null) return false;
			bool oldbackmethod=false, oldzbuff=false;
			if(!settings.UseFlatQuads)
			{
				oldbackmethod = game.SceneRenderer.TryDisableDepth();
			}
			oldzbuff = game.SceneRenderer.TryDisableLighting();
			bool oldblend = game.SceneRenderer.IsFlipCulling();
			if(settings.DepthTest != oldblend) game.SceneRenderer.SetFlipCulling(settings.DepthTest);

			// BlendMode values 0 to 5 map to the renderer blend modes below; any other value is
			// logged and the current blend mode is kept.
			switch (settings.BlendMode)
			{
				case 0: game.SceneRenderer.SetBlendMode(SpriteRenderer.BlendMode.DestinationAlphaBlend); break;
				case 1: game.SceneRenderer.SetBlendMode(SpriteRenderer.BlendMode.SourceAlphaDestination); break;
				case 2: game.SceneRenderer.SetBlendMode(SpriteRenderer.BlendMode.SourceAlphaFade); break;
				case 3: game.SceneRenderer.SetBlendMode(SpriteRenderer.BlendMode.OneInverseBlend); break;
				case 4: game.SceneRenderer.SetBlendMode(SpriteRenderer.BlendMode.AlphaBlend); break;
				case 5: game.SceneRenderer.SetBlendMode(SpriteRenderer.BlendMode.InverseSourceAlphaBlend); break;
				default: Log2.Error("Unsupported blend type: " + settings.BlendMode.ToString()); break;
			}

			game.SceneRenderer.BeginSpriteBatch(false);
			_CopyGeometry();
			game.SceneRenderer.EndSpriteBatch();
			if (settings.DepthTest != oldblend) game.SceneRenderer.SetFlipCulling(oldblend);
			// Blending is switched off afterwards rather than returned to its earlier mode.
			game.SceneRenderer.DisableBlend();
			if(!settings.UseFlatQuads)
			{
				if(oldbackmethod)game.SceneRenderer.EnableDepthState();
			}
			if(oldzbuff) game.SceneRenderer.EnableLighting();
			return true;
		}

		/// <summary>
		/// Writes the particles into the quad batch and draws it. Only live slots get new corners
		/// and colours, while alpha is refreshed for every slot.
		/// </summary>
		void _CopyGeometry()
		{
			if (quads == null)
			{
				Log2.ReportNotSetup(null);
				return;
			}

			// The texture is swapped only when the reference differs, and cleared when the
			// settings have none.
			if(settings.Texture != null)
			{
				if( !object.ReferenceEquals(quads.GetTexture(), settings.Texture) )
				{
					quads.SetTexture(settings.Texture);
				}
			}
			else
			{
				if(quads.GetTexture() != null) quads.SetTexture((ManagedTexture)null);
			}

			Engine.TexCoords t_coords = new Engine.TexCoords(0,0,1,1);
			for(int i=0; i<numParticles; ++i)
			{
				ref Particle single = ref particles[i];
				float half_scale = single.Size/2.0f; 
				if((bool)single.IsTimedAlpha) // Is up.
				{
					single.Colour.A = single.AlphaTimer;
					single.RenderColour.A = single.AlphaTimer;
				}
				else 
				{				
					single.Colour.A = single.AlphaValue;
					single.RenderColour.A = single.AlphaValue;
				}
				if (single.Age > NoTarget)
				{ // Is alive.
					// The two branches differ only in which Y corner is passed first, which flips
					// the quad vertically.
					if(settings.UseFlatQuads)
					{
						quads.SetQuadCoords(i, ManagedTexture.CornerVertex.Origin, single.Position.X - half_scale, single.Position.Y - half_scale, single.Position.Z, 
									    single.Position.X + half_scale, single.Position.Y + half_scale, single.Position.Z);
						quads.SetQuadTexCoords(i, t_coords); // not really needed unless matrix is used.
					}
					else
					{
						quads.SetQuadCoords(i, ManagedTexture.CornerVertex.Origin, single.Position.X - half_scale, single.Position.Y + half_scale, single.Position.Z, 
									    single.Position.X + half_scale, single.Position.Y - half_scale, single.Position.Z);
						quads.SetQuadTexCoords(i, t_coords); // not really needed unless matrix is used.
					}
					// Orbit turns each corner about the particle centre by Orbit times Age, and
					// only corners the batch reports as changed are rotated.
					if(settings.HasOrbitRange)
					{
						Matrix R;
						R = Hud.MatrixExtensions.CreateRotationXYZ(single.Orbit.X * single.Age, single.Orbit.Y * single.Age, single.Orbit.Z * single.Age);
						// Need to move to origin. Rotate. Then move back.
						for(int k=0; k<4; k++)
						{
							bool changed;
							ref Vector3 posn = ref quads.GetVertexPositionRef(i,k, out changed);
							if(changed)
							{
								posn -= single.Position; // Centre about origin.
								posn = Vector3.Transform(posn, R);
								posn += single.Position; // Move back.
							}
						}
					}
					// Add current colour. This is for some alpha overide, etc. Might be useful.
					if(settings.BlendMode == 1) // DestColour. Requires a different vertex colour.
					    quads.SetQuadColor(i, new Color(single.Colour.R * single.Colour.A, single.Colour.G * single.Colour.A, single.Colour.B * single.Colour.A, single.Colour.A));
					else 
					{
						if (settings.SortByDepth) quads.SetQuadColourRgba(i, single.Colour);
						else quads.SetQuadColourRgba(i, single.RenderColour);
					}
				}
			}
			quads.Draw();
		}//end func.

		/// <summary>
		/// Copies the perimeter points and stores their bounding box for spread shape 8. Null or
		/// empty input clears SpreadPoints. For example, points (2,3) and (8,7) give MinX 2, width
		/// 6, MinY 3 and height 4.
		/// </summary>
		public static void SetSpreadEntries(EmitterSettings param, Engine.IVector2d[] try_shape_vertex_perimeter)
		{
			if(param == null) return;
			if(try_shape_vertex_perimeter == null || try_shape_vertex_perimeter.Length == 0)
			{
				param.SpreadPoints = null;
				return; //Done.
			}
			param.SpreadPoints = new Engine.IVector2d[try_shape_vertex_perimeter.Length];
			Array.Copy(try_shape_vertex_perimeter, param.SpreadPoints, try_shape_vertex_perimeter.Length);
			// Calc new extents while we are here.
			int min_x=10000, max_x=-10000, min_y=10000, max_y=-10000;
			for(int i=0; i<param.SpreadPoints.Length; ++i)
			{
				if(param.SpreadPoints[i].X < min_x) min_x = param.SpreadPoints[i].X;
				if(param.SpreadPoints[i].X > max_x) max_x = param.SpreadPoints[i].X;
				if(param.SpreadPoints[i].Y < min_y) min_y = param.SpreadPoints[i].Y;
				if(param.SpreadPoints[i].Y > max_y) max_y = param.SpreadPoints[i].Y;
			}
			param.SpreadMinX = min_x;
			param.SpreadWidth = max_x - min_x;
			param.SpreadMinY = min_y;
			param.SpreadHeight = max_y - min_y;
		}

		/// <summary>
		/// Holds the emitter's configuration; Create keeps its own copy made with CopyFrom.
		/// </summary>
		public class EmitterSettings
		{
			/// <summary>
			/// Both rates are base counts added to each spawn pass, not per-second rates.
			/// </summary>
			public int ActiveEmitRate; // Particles to emit when triggered from outside.
			public int IdleEmitRate; // Particles to emit otherwise.
			/// <summary>
			/// From Emit: modes 1 and 2 update live particles, and modes 0 and 2 spawn on every
			/// call, while mode 1 spawns only when outside is 1.
			/// </summary>
			public sbyte EmitMode; // 0=Timed 1=Constant 2=Both.
			public ManagedTexture Texture; // Image resource or null.
			public bool SortByDepth;
			public bool StartActive;
			public sbyte BlendMode; // Blend type.
			// Emit intervals.
			public uint EmitRate; // Emit quads/sec.
			/// <summary>
			/// Minimum seconds between spawn passes; the first pass is exempt.
			/// </summary>
			public float EmitInterval; // Fixed interval rate (seconds).
			// Particle initial life.
			public float LifeMin;
			public float LifeMax;
			public float LifeSample;
			// Velocity
			public float SpeedScale;
			public bool UseAttractor;
			public Engine.BVector3d AttractAxes;
			public float AttractMin;
			public float AttractMax;
			// Colour.
			public Engine.ColourRGB StartColourA;
			public Engine.ColourRGB EndColourA;
			public Engine.ColourRGB StartColourB;
			public Engine.ColourRGB EndColourB;
			public bool RandomStartColour;
			public bool RandomEndColour;
			/// <summary>
			/// StartAlpha is also the handover time for the timed alpha ramp in UpdateParticle.
			/// </summary>
			public float StartAlpha;
			public float EndAlpha;
			public float StartSize;
			public float EndSize;
			// Emit shape.
			public sbyte SpreadShape; // 0=center_point, 1=circle, 2=small_circle, 3=square
			/// <summary>
			/// Divides every spread offset and must be above zero, or CreateParticle refuses to
			/// spawn.
			/// </summary>
			public float SpreadFactor;
			public float SpreadMin; // offset.
			public float SpreadMax; // radius.
			public float LaunchAngle; // degree rand.
			// Emit point.
			public Vector3 Origin; // Start point.
			public bool HasPositionRange;
			public MathUtil.Range3 PositionRange;
			public bool HasVelocityRange;
			public MathUtil.Range3 VelocityRange;
			public bool HasRotationRange;
			public MathUtil.Range3 RotationRange;
			public bool HasOrbitRange;
			public MathUtil.Range3 OrbitRange;
			public bool HasSpinRange;
			public MathUtil.Range3 SpinRange;
			public bool HasWobble;
			public MathUtil.Range3 WobbleSpeedRange;
			public MathUtil.Range3 WobbleAmplitudeRange;
			public bool UseFlatQuads;
			/// <summary>
			/// Render passes this to SetFlipCulling while drawing.
			/// </summary>
			public bool DepthTest;
			public Engine.IVector2d[] SpreadPoints; // Shape point emitter.
			public int SpreadMinX; // lowest x.
			public int SpreadWidth; // Extent of x.
			public int SpreadMinY; // lowest y.
			public int SpreadHeight; // Extent of y.
			/// <summary>
			/// After the member copy, the wobble and spread arrays are rebuilt as new arrays, so
			/// this object does not share them with o. o's wobble arrays need at least three
			/// entries.
			/// </summary>
			public void CopyFrom(EmitterSettings o)
			{
				Hud.ObjectCopier.CopyMembersFrom<EmitterSettings>(this, o);
				WobbleModes = new sbyte[3];
				for (int i = 0; i < 3; ++i)
					WobbleModes[i] = o.WobbleModes[i];
				WobblePhases = new float[3];
				for (int i = 0; i < 3; ++i)
					WobblePhases[i] = o.WobblePhases[i];
				SpreadPoints = null;
				if (o.SpreadPoints != null)
				{
					SpreadPoints = new Engine.IVector2d[o.SpreadPoints.Length];
					for (int i = 0; i < o.SpreadPoints.Length; ++i)
						SpreadPoints[i] = new Engine.IVector2d(o.SpreadPoints[i]);
				}
			}
			/// <summary>
			/// CreateParticle reads the values 1 to 5 as wobble functions; zero turns an axis off.
			/// </summary>
			public sbyte[] WobbleModes = new sbyte[3]; // Axis Mask 0=off, 1 or greater use an on axis.
			/// <summary>
			/// Emit advances these on the settings, so every particle spawned in the same pass sees
			/// the same phases.
			/// </summary>
			public float[] WobblePhases = new float[3]; // Radians.
			public EmitterSettings()
			{
			}
		} // End Params Structure.

		/// <summary>
		/// A value type, so UpdateParticle takes it by ref and _CopyGeometry uses a ref local to
		/// write changes back into the array.
		/// </summary>
		public struct Particle
		{
			public Vector3 PreviousPosition; // past position.
			public Vector3 Position; // position.
			public Vector3 Velocity; // velocity.
			public Vector3 Acceleration;
			public Vector3 LaunchSpeed;
			public Engine.ColourRGBA Colour; // Colour.
			public Engine.ColourRGBA RenderColour;
			public Engine.ColourRGBA ColourRate; // Colour change.
			public Engine.BoolOneByte IsTimedAlpha;
			public float AlphaTimer;
			public float AlphaValue;
			public float AlphaRate;
			public float Size;
			public float SizeRate;
			public float Age; // Age.
			public float Lifetime; // Life.
			public float AttractStrength; // Radial speed.
			public Vector3 Rotation; // Rotation velocity.
			public Vector3 Spin; // Velocity velocity.
			public Vector3 Orbit;
		}
    } // End class.
}
