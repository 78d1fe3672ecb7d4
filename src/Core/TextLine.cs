/*
 * Represents one line of a panel's text. SetText builds a GlyphLetter per character and measures
 * each width from the panel's contentSource, or uses 1 per letter with secondaryContent. It then
 * stores each letter's centre as a fraction of the line, and LayoutLetters turns those fractions
 * into x positions. UpdateTransform places the line below the panel position by its index and
 * pushes the new matrix to every letter. AnimateLetters and DrawLetters forward the per-frame
 * work.
 */
using System;
using System.Collections.Generic;
using App;
using Hud;

namespace Core
{
	public class TextLine
	{
		internal TextPanel node;

		internal Microsoft.Xna.Framework.Matrix matrix;

		private AppGame game;

		private int lineIndex;

		private string text;

		private int letterCount;

		private float centreIndex;

		private float totalWidth;

		private float averageWidth;

		private float extraSpacing;

		private float padding;

		private List<GlyphLetter> letters;

		private bool offsetSet;

		private bool rotationSet;

		private bool scaleSet;

		private Microsoft.Xna.Framework.Vector3 offset;

		private Microsoft.Xna.Framework.Vector3 rotation;

		private Microsoft.Xna.Framework.Vector3 scale;

		internal TextLine(AppGame e, TextPanel f, int g)
		{
			this.game = e;
			this.node = f;
			this.lineIndex = g;
			this.letters = new List<GlyphLetter>();
			this.Reset();
		}

		~TextLine()
		{
			this.Dispose();
		}

		/// <summary>
		/// Letters keep their own line and panel, so each is reparented to keep UpdateMatrix's
		/// same-panel check passing.
		/// </summary>
		public void SetNode(TextPanel e)
		{
			this.node = e;
			for (int i = 0; i < this.letterCount; i++)
			{
				this.letters[i].Reparent(this, e);
			}
		}

		public void Reset()
		{
			this.letterCount = 0;
			this.centreIndex = 0f;
			this.totalWidth = 0f;
			this.averageWidth = 0f;
			this.extraSpacing = 0f;
			this.padding = 0f;
			this.offset = Microsoft.Xna.Framework.Vector3.Zero;
			this.offsetSet = false;
			this.rotation = Microsoft.Xna.Framework.Vector3.Zero;
			this.rotationSet = false;
			this.scale = new Microsoft.Xna.Framework.Vector3(1f, 1f, 1f);
			this.scaleSet = false;
			this.UpdateTransform();
		}

		public bool HasText()
		{
			return !StringExtensions.IsNullOrEmpty(this.text);
		}

		/// <summary>
		/// A spacing or padding of 0 keeps the stored value, which lets Refresh pass the stored
		/// values back in. Null or empty text leaves no letters and returns true.
		/// </summary>
		public bool SetText(string e, float f, float g)
		{
			this.text = null;
			this.letters.Clear();
			this.letterCount = 0;
			if (f != 0f)
			{
				this.extraSpacing = f;
			}
			if (g != 0f)
			{
				this.padding = g;
			}
			if (e == null || StringExtensions.IsNullOrEmpty(e))
			{
				return true;
			}
			this.text = e;
			if (this.text.Length == 0)
			{
				return false;
			}
			this.letterCount = this.text.Length;
			this.centreIndex = ((float)this.letterCount - 1f) / 2f;
			int spaceCount = 0;
			for (int i = 0; i < this.letterCount; i++)
			{
				GlyphLetter letter = new GlyphLetter(this.game, this, this.node);
				letter.SetIndex(i, this.letterCount);
				letter.SetCharacter(e[i]);
				this.letters.Add(letter);
				for (int j = 0; j < this.letters.Count; j++)
				{
					this.letters[j].Reparent(this, this.node);
				}
				if (e[i] == ' ')
				{
					spaceCount++;
				}
			}
			if (this.node.contentSource != null || this.node.secondaryContent != null)
			{
				this.totalWidth = 0f;
				this.averageWidth = 1f;
				if (this.node.contentSource != null)
				{
					this.node.contentSource.SetScale(1f, 1f);
				}
				float spaceExtra = 0f;
				// Extra spacing is shared across the spaces: 3 units over 2 spaces adds 1.5 to
				// each space.
				if (this.extraSpacing > 0f && spaceCount > 0)
				{
					spaceExtra = this.extraSpacing / (float)spaceCount;
				}
				for (int k = 0; k < this.letterCount; k++)
				{
					float letterWidth;
					if (this.node.contentSource != null)
					{
						letterWidth = this.node.contentSource.GetCharWidth(e[k]);
					}
					else
					{
						letterWidth = 1f;
					}
					if (spaceExtra > 0f && e[k] == ' ')
					{
						letterWidth += spaceExtra;
					}
					this.totalWidth += letterWidth;
				}
				// A total of zero would divide by zero in the centre fractions below, so it is
				// forced to a small positive width.
				if (this.totalWidth <= 0f)
				{
					Log2.ReportInternalError(null);
					this.totalWidth = 0.01f;
				}
				this.totalWidth += this.padding;
				// Padding is added once to the total and used as the starting position, so letters
				// start that far from the left edge. Without padding, widths 2 and 2 give a total
				// of 4 and centres at 0.25 and 0.75.
				float position = this.padding;
				for (int l = 0; l < this.letterCount; l++)
				{
					float letterWidth;
					if (this.node.contentSource != null)
					{
						letterWidth = this.node.contentSource.GetCharWidth(e[l]);
					}
					else
					{
						letterWidth = 1f;
					}
					// The drawn rectangle uses the plain glyph width; the space extra only widens
					// the letter's slot.
					this.letters[l].SetWidth(letterWidth);
					if (spaceExtra > 0f && e[l] == ' ')
					{
						letterWidth += spaceExtra;
					}
					this.letters[l].SetXOffset((position + letterWidth / 2f) / this.totalWidth);
					position += letterWidth;
				}
			}
			else
			{
				Log2.NoteWarning("Should set the font or texture first");
			}
			if (this.letterCount > 0)
			{
				this.averageWidth = this.totalWidth / (float)this.letterCount;
			}
			else
			{
				Log2.ReportInternalError(null);
				this.averageWidth = 1f;
			}
			this.LayoutLetters();
			return true;
		}

		public bool Refresh()
		{
			return this.SetText(this.text, this.extraSpacing, this.padding);
		}

		public void LayoutLetters()
		{
			for (int i = 0; i < this.letterCount; i++)
			{
				GlyphLetter letter = this.letters[i];
				// Letter count times averageWidth is the total width, so a fraction of 0.5 lands
				// on the line centre. With a total of 4 and unit scales, fractions 0.25 and 0.75
				// give -1 and +1.
				letter.xPosition = (-0.5f + letter.xPos) * (float)this.letterCount * this.averageWidth * this.node.uniformScale * this.node.scaleVector.X * this.game.ViewportManager.pointScaleX;
				letter.UpdateMatrix();
			}
		}

		public void UpdateTransform()
		{
			float lineOffset = -((float)this.lineIndex * this.node.contentHeight * this.node.zoom * this.node.scaleVector.Y);
			if (this.offsetSet)
			{
				this.matrix = Microsoft.Xna.Framework.Matrix.CreateTranslation(this.node.position.X + this.offset.X, this.node.position.Y + this.offset.Y + lineOffset, this.node.position.Z + this.offset.Z);
			}
			else
			{
				this.matrix = Microsoft.Xna.Framework.Matrix.CreateTranslation(this.node.position.X, this.node.position.Y + lineOffset, this.node.position.Z);
			}
			if (this.rotationSet)
			{
				Microsoft.Xna.Framework.Matrix rotationMatrix = MatrixExtensions.CreateRotation(in this.rotation);
				this.matrix = Microsoft.Xna.Framework.Matrix.Multiply(rotationMatrix, this.matrix);
			}
			if (this.scaleSet)
			{
				Microsoft.Xna.Framework.Matrix scaleMatrix = Microsoft.Xna.Framework.Matrix.CreateScale(this.scale);
				this.matrix = Microsoft.Xna.Framework.Matrix.Multiply(scaleMatrix, this.matrix);
			}
			// Each letter's world matrix is built on this matrix, so the letters are rebuilt
			// whenever it changes.
			for (int i = 0; i < this.letterCount; i++)
			{
				this.letters[i].UpdateMatrix();
			}
		}

		/// <summary>
		/// An out-of-range index logs an error and returns null instead of throwing.
		/// </summary>
		public GlyphLetter GetLetter(int e)
		{
			GlyphLetter result;
			if (this.letterCount == 0 || e < 0 || e >= this.letters.Count)
			{
				Log2.Error("Bad letter num " + e.ToString() + ".");
				result = null;
			}
			else
			{
				result = this.letters[e];
			}
			return result;
		}

		/// <summary>
		/// Returns false when the line has no letters, so callers can tell nothing was animated.
		/// </summary>
		public bool AnimateLetters()
		{
			bool result;
			if (this.letterCount == 0)
			{
				result = false;
			}
			else
			{
				for (int i = 0; i < this.letterCount; i++)
				{
					this.letters[i].Animate();
				}
				result = true;
			}
			return result;
		}

		public void DrawLetters()
		{
			if (this.letterCount != 0)
			{
				for (int i = 0; i < this.letterCount; i++)
				{
					this.letters[i].Draw();
				}
			}
		}

		public void Dispose()
		{
			this.letters.Clear();
			this.text = null;
			this.letterCount = 0;
			this.Reset();
		}
	}
}
