/*
 * Represents one character of a text line and turns the panel's tweens into a per-letter transform
 * and tint. TextLine supplies the letter's index, width and normalized centre. Animate clears last
 * frame's effects, then walks the panel's tweens from revealIndex to lastElementIndex. It weights
 * each tween by how far the tween's xValue is from this letter's phase, and from that sets colour,
 * alpha, rotation, scale and vertical offset. UpdateMatrix stacks those on the line's matrix. Draw
 * renders through the panel's secondaryContent or contentSource.
 */
using System;
using App;
using Hud;

namespace Core
{
	public class GlyphLetter
	{
		/// <summary>
		/// This is the letter's centre as a fraction of the line's total width, from 0 to 1, set by
		/// SetXOffset.
		/// </summary>
		internal float xPos;

		/// <summary>
		/// This is the world-space x relative to the line centre, which TextLine.LayoutLetters
		/// computes from xPos; UpdateMatrix reads this field, not xPos.
		/// </summary>
		internal float xPosition;

		private AppGame game;

		private TextLine line;

		private TextPanel panel;

		private char character;

		private LocalizedText text;

		private int index;

		private float centredIndex;

		private float phase;

		private float width;

		/// <summary>
		/// -99 means no alpha override; Animate resets it to that value each frame and Draw checks
		/// for it.
		/// </summary>
		private float alphaOverride;

		private bool colourSet;

		private Engine.ColourRGBA colour;

		private Engine.TexCoords texCoords;

		private Engine.Dimension rect;

		private bool offsetSet;

		private bool rotationSet;

		private bool scaleSet;

		private Microsoft.Xna.Framework.Vector3 offset;

		private Microsoft.Xna.Framework.Vector3 rotation;

		private Microsoft.Xna.Framework.Vector3 scale;

		private Microsoft.Xna.Framework.Matrix localMatrix;

		private Microsoft.Xna.Framework.Matrix worldMatrix;

		internal GlyphLetter(AppGame d, TextLine e, TextPanel f)
		{
			this.game = d;
			this.line = e;
			this.panel = f;
			this.character = '\0';
			this.text = new LocalizedText(null);
			this.index = -1;
			this.centredIndex = 0f;
			this.phase = 0f;
			this.width = 0f;
			this.xPos = 0f;
			this.alphaOverride = -99f;
			this.colourSet = false;
			this.colour = new Engine.ColourRGBA(1f, 1f, 1f, 1f);
			this.texCoords = new Engine.TexCoords(0f, 0f, 1f, 1f);
			this.rect = new Engine.Dimension(-0.5f, -0.5f, 1f, 1f);
			this.offset = new Microsoft.Xna.Framework.Vector3(0f, 0f, 0f);
			this.offsetSet = false;
			this.rotation = new Microsoft.Xna.Framework.Vector3(0f, 0f, 0f);
			this.rotationSet = false;
			this.scale = new Microsoft.Xna.Framework.Vector3(1f, 1f, 1f);
			this.scaleSet = false;
			this.UpdateMatrix();
		}

		public void Reparent(TextLine d, TextPanel e)
		{
			if (d == null || e == null || d.node != e)
			{
				Log2.ReportInternalError(null);
			}
			else
			{
				this.line = d;
				this.panel = e;
			}
		}

		/// <summary>
		/// Maps the index onto a 0 to 1 phase across the line. With 5 letters, letter 0 gives (0 -
		/// 2) / 4 = -0.5 and phase 0, and letter 4 gives phase 1. A single letter skips the divide
		/// and gets phase 0.5.
		/// </summary>
		public void SetIndex(int d, int e)
		{
			this.index = d;
			this.centredIndex = (float)d - (float)(e - 1) / 2f;
			if (e > 1)
			{
				this.centredIndex /= (float)(e - 1);
			}
			this.phase = this.centredIndex + 0.5f;
		}

		/// <summary>
		/// Builds a rectangle centred on the origin from the glyph width and the panel's content
		/// height, each scaled by the panel scale and the viewport point scale; only the
		/// secondaryContent path in Draw uses it.
		/// </summary>
		public void SetWidth(float d)
		{
			this.width = d;
			float num = this.panel.scaleVector.X * this.game.ViewportManager.pointScaleX * this.width;
			float num2 = this.panel.scaleVector.Y * this.game.ViewportManager.pointScaleY * this.panel.contentHeight;
			this.rect = new Engine.Dimension(-num / 2f, -num2 / 2f, num, num2);
		}

		public void SetXOffset(float d)
		{
			this.xPos = d;
		}

		public void SetTexCoords(float d, float e, float f, float g)
		{
			this.texCoords.Set(d, e, f, g);
		}

		public void SetCharacter(char d)
		{
			this.character = d;
			this.text.ChangeKey(d.ToString() ?? "");
		}

		/// <summary>
		/// The line and this letter must share one panel, otherwise this logs and keeps the old
		/// matrices. Scale and rotation are multiplied in front of the translation, so in XNA's
		/// row-vector order a vertex is scaled, rotated, moved along the line, then carried by the
		/// line's matrix.
		/// </summary>
		public void UpdateMatrix()
		{
			if (this.line.node != this.panel)
			{
				Log2.ReportInternalError(null);
			}
			else
			{
				if (this.offsetSet)
				{
					this.localMatrix = Microsoft.Xna.Framework.Matrix.CreateTranslation(this.xPosition + this.offset.X, this.offset.Y, this.offset.Z);
				}
				else
				{
					this.localMatrix = Microsoft.Xna.Framework.Matrix.CreateTranslation(this.xPosition, 0f, 0f);
				}
				if (this.rotationSet)
				{
					Microsoft.Xna.Framework.Matrix matrix = MatrixExtensions.CreateRotation(in this.rotation);
					this.localMatrix = Microsoft.Xna.Framework.Matrix.Multiply(matrix, this.localMatrix);
				}
				if (this.scaleSet)
				{
					Microsoft.Xna.Framework.Matrix matrix2 = Microsoft.Xna.Framework.Matrix.CreateScale(this.scale);
					this.localMatrix = Microsoft.Xna.Framework.Matrix.Multiply(matrix2, this.localMatrix);
				}
				this.worldMatrix = Microsoft.Xna.Framework.Matrix.Multiply(this.localMatrix, this.line.matrix);
			}
		}

		/// <summary>
		/// Last frame's effect flags are cleared first, so an effect lasts only while some tween
		/// keeps applying it. Clearing one still sets changed, so the matrix is rebuilt back to
		/// rest.
		/// </summary>
		public void Animate()
		{
			bool changed = false;
			if (this.offsetSet)
			{
				this.offsetSet = false;
				changed = true;
			}
			if (this.rotationSet)
			{
				this.rotationSet = false;
				changed = true;
			}
			if (this.scaleSet)
			{
				this.scaleSet = false;
				changed = true;
			}
			if (this.colourSet)
			{
				this.colourSet = false;
			}
			if (this.alphaOverride != -99f)
			{
				this.alphaOverride = -99f;
			}
			for (int i = this.panel.revealIndex; i <= this.panel.lastElementIndex; i++)
			{
				LetterTween tween = this.panel.elements[i];
				// The weight is triangular. A tween xValue of 0.3 gives a letter at phase 0.5 a
				// weight of 0.8, and a letter 1 or more away a weight of 0. An xPower of 2 then
				// turns 0.8 into 0.64.
				float weight = 1f - MathUtil.Abs(tween.xValue - this.phase);
				if (weight < 0f)
				{
					weight = 0f;
				}
				if (weight > 1f)
				{
					weight = 1f;
				}
				if (tween.xPower > 0f)
				{
					weight = (float)Math.Pow((double)weight, (double)tween.xPower);
				}
				// Tweens are visited in order, so for alpha, colour and each rotation, scale or
				// offset component the last tween that sets it wins; within one tween a gradient
				// overrides a fixed colour.
				if (tween.zValue != 0f)
				{
					this.alphaOverride = tween.zValue;
				}
				if (tween.colorSet)
				{
					this.colour.CopyFrom(in tween.colorOverride);
					this.colourSet = true;
				}
				if (tween.gradientSet)
				{
					this.colour.CopyFrom(in tween.gradientCurrent);
					this.colourSet = true;
				}
				if (tween.shakeSet)
				{
					float angle = 0f;
					if (tween.shakeUseAmp)
					{
						angle = weight * tween.shakeAmp + tween.shakeBase;
					}
					if (tween.shakeUseY)
					{
						float yWeight = 1f - MathUtil.Abs(tween.yValue - this.phase);
						angle += yWeight * tween.yScale + tween.yOffset;
					}
					if (tween.shakeScaled)
					{
						angle *= tween.shakeValue;
					}
					if (tween.shakeAxes.X)
					{
						this.rotation.X = angle;
					}
					if (tween.shakeAxes.Y)
					{
						this.rotation.Y = angle;
					}
					if (tween.shakeAxes.Z)
					{
						this.rotation.Z = angle;
					}
					this.rotationSet = true;
					changed = true;
				}
				if (tween.tiltSet)
				{
					// Scale starts from 1, so with no amplitude or y term the enabled axes get
					// exactly 1, or shakeValue when tiltScaled is set.
					float factor = 1f;
					if (tween.tiltUseAmp)
					{
						factor = weight * tween.tiltAmp + tween.tiltBase;
					}
					if (tween.tiltUseY)
					{
						float yWeight = 1f - MathUtil.Abs(tween.yValue - this.phase);
						factor *= yWeight * tween.yScale + tween.yOffset;
					}
					if (tween.tiltScaled)
					{
						factor *= tween.shakeValue;
					}
					if (tween.tiltAxes.X)
					{
						this.scale.X = factor;
					}
					if (tween.tiltAxes.Y)
					{
						this.scale.Y = factor;
					}
					if (tween.tiltAxes.Z)
					{
						this.scale.Z = factor;
					}
					this.scaleSet = true;
					changed = true;
				}
				if (tween.waveSet)
				{
					switch (tween.waveKind)
					{
					// Kinds shape the lift from weight: 0 is linear, 1 a quarter sine, 2 is
					// e^weight - 1 (about 1.72 times the amplitude at weight 1), and 3 is that
					// curve negated; all are measured in panel content heights.
					case 0:
						this.offset.Y = weight * this.panel.contentHeight * tween.waveAmp;
						break;
					case 1:
						this.offset.Y = (float)Math.Sin((double)(weight * 1.5707964f)) * this.panel.contentHeight * tween.waveAmp;
						break;
					case 2:
						this.offset.Y = ((float)Math.Exp((double)weight) - 1f) * this.panel.contentHeight * tween.waveAmp;
						break;
					case 3:
						this.offset.Y = (1f - (float)Math.Exp((double)weight)) * this.panel.contentHeight * tween.waveAmp;
						break;
					}
					this.offsetSet = true;
					changed = true;
				}
			}
			// Matrix is rebuilt only when shake, tilt or wave applied now or last frame, not for
			// colour or alpha alone.
			if (changed)
			{
				this.UpdateMatrix();
			}
		}

		public void Draw()
		{
			this.game.SceneRenderer.SetWorld(ref this.worldMatrix);
			if (this.panel.secondaryContent != null)
			{
				if (this.panel.hasShadow)
				{
					Log2.ReportNotImplemented(null);
				}
				if (this.alphaOverride != -99f)
				{
					if (this.colourSet)
					{
						this.panel.secondaryContent.SetTintRgba(this.colour.R, this.colour.G, this.colour.B, this.colour.A * this.alphaOverride);
					}
					else
					{
						this.panel.secondaryContent.SetTintRgba(this.panel.tint.R, this.panel.tint.G, this.panel.tint.B, this.panel.tint.A * this.alphaOverride);
					}
				}
				else if (this.colourSet)
				{
					this.panel.secondaryContent.SetTint(in this.colour);
				}
				this.panel.secondaryContent.SetTexCoords(in this.texCoords);
				this.panel.secondaryContent.SetScreenRect(in this.rect);
				this.panel.secondaryContent.Flush();
			}
			else if (this.panel.contentSource != null)
			{
				this.panel.contentSource.RefreshWorldMatrix();
				if (this.panel.hasShadow)
				{
					// The shadow uses the shadow colour, with its alpha scaled by the same factors
					// as the letter: shadow alpha 0.5, override 0.4 and colour alpha 1 give 0.2.
					float alpha = this.panel.shadowColour.A;
					if (this.alphaOverride != -99f)
					{
						if (this.colourSet)
						{
							alpha *= this.alphaOverride * this.colour.A;
						}
						else
						{
							alpha *= this.alphaOverride;
						}
					}
					else if (this.colourSet)
					{
						alpha *= this.colour.A;
					}
					this.panel.contentSource.SetTint(this.panel.shadowColour.R, this.panel.shadowColour.G, this.panel.shadowColour.B, alpha);
					this.panel.contentSource.DrawTextAligned(0f + this.panel.shadowOffset.X, 0f + this.panel.shadowOffset.Y, this.text, false);
					// When nothing below will set a tint, the panel tint is restored here so the
					// letter is not drawn in the shadow colour.
					if (!this.colourSet && this.alphaOverride == -99f)
					{
						this.panel.contentSource.SetTint(in this.panel.tint);
					}
				}
				if (this.alphaOverride != -99f)
				{
					if (this.colourSet)
					{
						this.panel.contentSource.SetTint(this.colour.R, this.colour.G, this.colour.B, this.colour.A * this.alphaOverride);
					}
					else
					{
						this.panel.contentSource.SetTint(this.panel.tint.R, this.panel.tint.G, this.panel.tint.B, this.panel.tint.A * this.alphaOverride);
					}
				}
				else if (this.colourSet)
				{
					this.panel.contentSource.SetTint(in this.colour);
				}
				this.panel.contentSource.DrawTextAligned(0f, 0f, this.text, false);
			}
		}
	}
}
