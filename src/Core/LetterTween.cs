/*
 * Drives one timed text effect for a panel through three states: running, after an optional delay,
 * then fading, then finished. Each Update advances the x, y and z animators, a shake oscillation,
 * panel movement and a random colour gradient, using GameTime for timers and FixedStepSeconds for
 * per-step rates. The setters decide which effects are on. GlyphLetter.Animate reads the internal
 * fields each frame to shape every letter. Timer end times use 0 to mean not yet armed.
 */
using App;

namespace Core
{
	public class LetterTween
	{
		private AppGame game;

		private TextPanel node;

		private bool started;

		/// <summary>
		/// 0 is running (including the delay), 1 is fading, and 2 is finished; IsFinished tests for
		/// 2.
		/// </summary>
		private sbyte state;

		private double delay;

		/// <summary>
		/// Each end time is armed to GameTime plus its duration on the first Update that needs it,
		/// and is set back to 0 when reached.
		/// </summary>
		private double delayEnd;

		private double hold;

		private double holdEnd;

		private double fade;

		private double fadeEnd;

		private bool restart;

		private DesktopHelper.Animator xAnimator;

		internal float xScale;

		internal float xOffset;

		internal float xPower;

		internal float xValue;

		private bool xDone;

		private DesktopHelper.Animator yAnimator;

		internal float yScale;

		internal float yOffset;

		internal float yValue;

		private bool yDone;

		private bool finishRequested;

		private Microsoft.Xna.Framework.Vector3 moveVelocity;

		private bool moveSet;

		private DesktopHelper.Animator zAnimator;

		private float zScale;

		private float zOffset;

		internal float zValue;

		internal bool colorSet;

		internal Engine.ColourRGBA colorOverride;

		internal bool gradientSet;

		internal Engine.ColourRGBA gradientStart;

		internal Engine.ColourRGBA gradientEnd;

		internal Engine.ColourRGBA gradientMid;

		/// <summary>
		/// Letters get this colour while a gradient is on; Update moves it toward gradientMid.
		/// </summary>
		internal Engine.ColourRGBA gradientCurrent;

		private double gradientMinDelay;

		private double gradientMaxDelay;

		private double gradientNextTime;

		private float gradientSpeed;

		private bool oscillationSet;

		private float oscillationBase;

		private float oscillationRange;

		private float oscillationSpeed;

		internal float shakeValue;

		internal float shakePhase;

		internal bool shakeSet;

		internal Engine.BVector3d shakeAxes;

		internal float shakeAmp;

		internal float shakeBase;

		internal bool shakeUseAmp;

		internal bool shakeUseY;

		internal bool shakeScaled;

		internal bool tiltSet;

		internal Engine.BVector3d tiltAxes;

		internal bool tiltUseAmp;

		internal float tiltAmp;

		internal float tiltBase;

		internal bool tiltUseY;

		internal bool tiltScaled;

		internal float waveAmp;

		internal bool waveSet;

		internal sbyte waveKind;

		/// <summary>
		/// This is stored and returned by IsEnabled, but Update does not read it.
		/// </summary>
		private bool enabled;

		public void SetNode(TextPanel d)
		{
			this.node = d;
		}

		public float GetYValue()
		{
			return this.yValue;
		}

		public float GetShakeValue()
		{
			return this.shakeValue;
		}

		public void SetEnabled(bool d = true)
		{
			this.enabled = d;
		}

		public bool IsEnabled()
		{
			return this.enabled;
		}

		public void SetDelay(double d)
		{
			this.delay = d;
			this.delayEnd = 0.0;
		}

		public void SetHold(double d)
		{
			this.hold = d;
			this.holdEnd = 0.0;
		}

		public void SetFade(double d)
		{
			this.fade = d;
			this.fadeEnd = 0.0;
		}

		public void SetRestart(bool d = true)
		{
			this.restart = d;
		}

		public bool IsFinished()
		{
			return this.state == 2;
		}

		/// <summary>
		/// SetColor and SetGradient switch their flags on, so those flags are cleared straight
		/// after; the other effects start off through zero amounts or false axes.
		/// </summary>
		internal LetterTween(AppGame d, TextPanel e)
		{
			this.game = d;
			this.node = e;
			this.SetXCurve(DesktopHelper.Animator.AnimatorMode.Linear, 0f, 1f, 0f, 0f);
			this.SetYCurve(DesktopHelper.Animator.AnimatorMode.Linear, 0f, 0f, 0f);
			this.finishRequested = false;
			this.SetMove(0f, 0f, 0f);
			this.SetZCurve(DesktopHelper.Animator.AnimatorMode.Linear, 0f, 0f, 0f);
			this.SetColor(new Engine.ColourRGBA(1f, 1f, 1f, 1f));
			this.colorSet = false;
			this.SetGradient(new Engine.ColourRGBA(1f, 1f, 1f, 1f), new Engine.ColourRGBA(1f, 1f, 1f, 1f), 0.0, 0.0, 0f);
			this.gradientSet = false;
			this.SetShake(0f, 0f, 0f);
			this.SetShakeAxes(false, false, false, false, 0f, 0f, false, false);
			this.SetTiltAxes(false, false, false, false, 0f, 0f, false, false);
			this.SetWave((sbyte)0, 0f);
			this.SetEnabled(false);
			this.SetTimes(0.0, 0.0, 0.0);
			this.SetRestart(false);
			this.shakeValue = 0f;
			this.shakePhase = 0f;
			this.started = false;
			this.state = 0;
		}

		public void SetTimes(double d, double e, double f)
		{
			this.SetDelay(d);
			this.SetHold(e);
			this.SetFade(f);
		}

		/// <summary>
		/// xValue is filled at once from the new animator's value times xScale plus xOffset, so
		/// letters have a value before the first Update. An xPower of 0 leaves the weight unshaped.
		/// </summary>
		public void SetXCurve(DesktopHelper.Animator.AnimatorMode d, float e = 1f, float f = 1f, float g = 0f, float h = 0f)
		{
			this.xScale = f;
			this.xOffset = g;
			this.xAnimator = new DesktopHelper.Animator(this.game, d, e);
			this.xValue = this.xAnimator.Value;
			this.xValue *= this.xScale;
			this.xValue += this.xOffset;
			this.xPower = h;
			this.xDone = false;
		}

		public void SetYCurve(DesktopHelper.Animator.AnimatorMode d, float e, float f, float g)
		{
			this.yAnimator = new DesktopHelper.Animator(this.game, d, e);
			this.yValue = this.xAnimator.Value;
			this.yScale = f;
			this.yOffset = g;
			this.yDone = false;
		}

		public void Finish()
		{
			this.finishRequested = true;
		}

		public void SetMove(float d, float e, float f)
		{
			this.moveVelocity = new Microsoft.Xna.Framework.Vector3(d, e, f);
			if (d != 0f || e != 0f || f != 0f)
			{
				this.moveSet = true;
			}
			else
			{
				this.moveSet = false;
			}
		}

		public void SetZCurve(DesktopHelper.Animator.AnimatorMode d, float e, float f, float g)
		{
			this.zAnimator = new DesktopHelper.Animator(this.game, d, e);
			this.zValue = this.xAnimator.Value;
			this.zScale = f;
			this.zOffset = g;
		}

		public void SetColor(Engine.ColourRGBA d)
		{
			this.colorOverride = d;
			this.colorSet = true;
		}

		public void SetGradient(Engine.ColourRGBA d, Engine.ColourRGBA e, double f, double g, float h)
		{
			this.gradientStart = d;
			this.gradientEnd = e;
			this.gradientCurrent = d;
			this.gradientMid = d;
			this.gradientMinDelay = f;
			this.gradientMaxDelay = g;
			this.gradientSpeed = h;
			this.gradientNextTime = 0.0;
			this.gradientSet = true;
		}

		/// <summary>
		/// Takes speed, range and base. shakeValue starts at the base and stays there while speed
		/// is 0, because only a nonzero speed turns on the oscillation in Update.
		/// </summary>
		public void SetShake(float d, float e, float f)
		{
			this.oscillationSpeed = d;
			this.oscillationRange = e;
			this.oscillationBase = f;
			this.shakeValue = f;
			if (d != 0f)
			{
				this.oscillationSet = true;
			}
			else
			{
				this.oscillationSet = false;
			}
		}

		/// <summary>
		/// Shake is on only when at least one axis is enabled; the other arguments decide how
		/// GlyphLetter.Animate builds the angle.
		/// </summary>
		public void SetShakeAxes(bool d, bool e, bool f, bool g, float h, float i, bool j, bool k)
		{
			this.shakeAxes = new Engine.BVector3d(d, e, f);
			this.shakeUseAmp = g;
			this.shakeAmp = h;
			this.shakeBase = i;
			this.shakeUseY = j;
			this.shakeScaled = k;
			if (d || e || f)
			{
				this.shakeSet = true;
			}
			else
			{
				this.shakeSet = false;
			}
		}

		public void SetTiltAxes(bool d, bool e, bool f, bool g, float h, float i, bool j, bool k)
		{
			this.tiltAxes = new Engine.BVector3d(d, e, f);
			this.tiltUseAmp = g;
			this.tiltAmp = h;
			this.tiltBase = i;
			this.tiltUseY = j;
			this.tiltScaled = k;
			if (d || e || f)
			{
				this.tiltSet = true;
			}
			else
			{
				this.tiltSet = false;
			}
		}

		/// <summary>
		/// An amplitude of 0 turns the wave off; the kind picks the curve in GlyphLetter.Animate.
		/// </summary>
		public void SetWave(sbyte d, float e)
		{
			this.waveKind = d;
			this.waveAmp = e;
			if (e != 0f)
			{
				this.waveSet = true;
			}
			else
			{
				this.waveSet = false;
			}
		}

		public void Update()
		{
			if (this.state != 0)
			{
				// With fade 0 the state goes straight to 2. With restart set, the same call then
				// returns to 0 with all timers and started cleared, so the delay runs again.
				if (this.state == 1)
				{
					if (this.fade > 0.0)
					{
						if (this.fadeEnd == 0.0)
						{
							this.fadeEnd = this.game.GameTime + this.fade;
						}
						if (this.game.GameTime >= this.fadeEnd)
						{
							this.fadeEnd = 0.0;
							this.state = 2;
						}
					}
					else
					{
						this.state = 2;
					}
				}
				if (this.state == 2 && this.restart)
				{
					this.delayEnd = 0.0;
					this.holdEnd = 0.0;
					this.fadeEnd = 0.0;
					this.started = false;
					this.state = 0;
				}
			}
			else
			{
				if (!this.started)
				{
					if (this.delay > 0.0)
					{
						if (this.delayEnd == 0.0)
						{
							this.delayEnd = this.game.GameTime + this.delay;
						}
						if (this.game.GameTime >= this.delayEnd)
						{
							this.delayEnd = 0.0;
							this.started = true;
						}
						else
						{
							return;
						}
					}
					else
					{
						this.started = true;
					}
				}
				// After the hold time, fading starts only when the x and y animators are unset
				// (mode 0) or done; otherwise updates run on past the hold.
				if (this.hold > 0.0)
				{
					if (this.holdEnd == 0.0)
					{
						this.holdEnd = this.game.GameTime + this.hold;
					}
					if (this.game.GameTime >= this.holdEnd)
					{
						if (((int)this.xAnimator.Mode == 0 || this.xDone) && ((int)this.yAnimator.Mode == 0 || this.yDone))
						{
							this.holdEnd = 0.0;
							this.state = 1;
							return;
						}
					}
				}
				if (this.moveSet)
				{
					// Movement is per fixed step: a velocity of 2 with a 1/60 second step moves
					// the panel about 0.033 units per Update, then the panel refreshes its lines.
					ref Microsoft.Xna.Framework.Vector3 position = ref this.node.GetPositionRef();
					if (this.moveVelocity.X != 0f)
					{
						position.X += this.game.FixedStepSeconds * this.moveVelocity.X;
					}
					if (this.moveVelocity.Y != 0f)
					{
						position.Y += this.game.FixedStepSeconds * this.moveVelocity.Y;
					}
					if (this.moveVelocity.Z != 0f)
					{
						position.Z += this.game.FixedStepSeconds * this.moveVelocity.Z;
					}
					this.node.RefreshLines();
				}
				// A finish request starts the fade, but the rest of this update still runs.
				if (this.finishRequested)
				{
					this.state = 1;
				}
				if (this.oscillationSet)
				{
					// shakeValue swings around oscillationBase by oscillationRange, its phase
					// advancing by speed times the step.
					this.shakeValue = DesktopHelper.InvertedSineWave(ref this.shakePhase, this.game.FixedStepSeconds * this.oscillationSpeed, out _) * this.oscillationRange + this.oscillationBase;
				}
				if (this.xAnimator != null && (int)this.xAnimator.Mode != 0)
				{
					this.xValue = this.xAnimator.Advance(out this.xDone) * this.xScale + this.xOffset;
				}
				if (this.yAnimator != null && (int)this.yAnimator.Mode != 0)
				{
					this.yValue = this.yAnimator.Advance(out this.yDone);
				}
				if (this.zAnimator != null && (int)this.zAnimator.Mode != 0)
				{
					bool zDone;
					this.zValue = this.zAnimator.Advance(out zDone) * this.zScale + this.zOffset;
					// The z curve ending starts the fade, and a falling z curve at or below 0 also
					// forces a fully transparent colour.
					if (zDone)
					{
						this.state = 1;
					}
					if (this.zAnimator.Speed < 0f && this.zValue <= 0f)
					{
						this.colorSet = true;
						this.colorOverride = new Engine.ColourRGBA(0f, 0f, 0f, 0f);
						this.state = 1;
					}
				}
				if (this.gradientSet)
				{
					// Once the current colour reaches its target, a random wait between the min
					// and max delays is armed; after it, a new target is picked at a random point
					// between the start and end colours.
					bool reached = DesktopHelper.MoveTowardsColour(ref this.gradientCurrent, this.gradientMid, this.gradientSpeed * this.game.FixedStepSeconds, out _);
					if (reached)
					{
						if (this.gradientNextTime == 0.0)
						{
							this.gradientNextTime = this.game.GameTime + DesktopHelper.RandomRangeDouble(this.gradientMinDelay, this.gradientMaxDelay, false);
						}
						if (this.game.GameTime >= this.gradientNextTime)
						{
							this.gradientNextTime = 0.0;
							float amount = DesktopHelper.RandomRangeFloat(0f, 1f, false);
							this.gradientMid = MathUtil.Lerp(in this.gradientStart, in this.gradientEnd, amount);
						}
					}
				}
			}
		}
	}
}
