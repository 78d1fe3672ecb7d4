using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Engine;

namespace Core
{
    // One complete 3d text message.
    public class TextPanel
    {
        private App.AppGame game;
        /// <summary>
        /// Source of glyph drawing and line height; HasContent, Show and Hide all require it to be
        /// set.
        /// </summary>
        internal App.TextRenderer contentSource;
        /// <summary>
        /// Optional second content source; when set, ApplyTransform tints it with the panel tint as
        /// well.
        /// </summary>
        internal ManagedTexture secondaryContent;
        private App.Friends.MotionTracker motion;

        /// <summary>
        /// Scaled line height read from the renderer in SetContent; 0 until a renderer is set.
        /// </summary>
        internal float contentHeight;
        /// <summary>
        /// Starts at 1; SetZoom changes it and updates only the line transforms, not the letter
        /// layout.
        /// </summary>
        internal float zoom;

        private List<TextLine> lines;

        /// <summary>
        /// True only while lines holds text from a successful SetText or SetSingleLine; cleared by
        /// Reset and by any line that fails to take its text.
        /// </summary>
        private bool hasLines;
        private bool isVisible;
        /// <summary>
        /// Set by a successful Show and cleared by Hide, so Show and Hide must be called in pairs
        /// and ApplyTransform only between them.
        /// </summary>
        private bool isDrawing;

        /// <summary>
        /// Per-axis scale pushed into the renderer on every ApplyTransform; SetShadow also
        /// multiplies its offset by it at the moment of the call.
        /// </summary>
        internal Vector2 scaleVector;
        internal float uniformScale;
        internal ColourRGBA tint;
        internal Vector2 shadowOffset;
        /// <summary>
        /// The shadow stays off until SetShadow; Reset restores a dark grey at ShadowAlpha with
        /// offset (-2, -2).
        /// </summary>
        internal bool hasShadow;
        internal ColourRGBA shadowColour;
        internal Vector3 position;
        /// <summary>
        /// Animation elements in play order; UpdateElements runs them from revealIndex forward.
        /// </summary>
        internal List<LetterTween> elements;
        /// <summary>
        /// Index of the first element not yet finished; every element before it is done and is no
        /// longer updated.
        /// </summary>
        internal int revealIndex;
        /// <summary>
        /// Index of the furthest element reached by UpdateElements or last added by AddElement; -1
        /// when there are none.
        /// </summary>
        internal int lastElementIndex;

        public const float ShadowAlpha = 0.8f;
        public const float BaseScale = 0.7f;
        public const float DimAlpha = 0.6f;

        /// <summary>
        /// Both a renderer and at least one line are needed; either alone gives false.
        /// </summary>
        public bool HasContent()
        {
            if (contentSource == null || hasLines == false)
            {
                return false;
            }
            return true;
        }

        public void SetVisible(bool visible = true)
        {
            isVisible = visible;
        }

        public App.Friends.MotionTracker GetAnimator()
        {
            return motion;
        }

        /// <summary>
        /// Returns a reference to the field itself, so writes through it take effect at once but
        /// skip RefreshLines; call RefreshLines afterwards to move the lines.
        /// </summary>
        public ref Vector3 GetPositionRef()
        {
            return ref position;
        }

        public TextPanel(App.AppGame appGame)
        {
            game = appGame;

            // The tracker and both lists are created before Reset, because Reset clears the lists
            // and configures the tracker.
            motion = new App.Friends.MotionTracker(game);
            elements = new List<LetterTween>();
            lines = new List<TextLine>();

            this.Reset();
        }

        ~TextPanel()
        {
            Release();
        }

        public void Reset()
        {
            // Both content sources are dropped, so HasContent stays false until SetContent is
            // called again.
            contentSource = null;
            secondaryContent = null;

            contentHeight = 0f;
            zoom = 1f;

            lines.Clear();
            hasLines = false;

            elements.Clear();
            revealIndex = 0;
            lastElementIndex = -1;

            isVisible = false;
            isDrawing = false;
            scaleVector = new Vector2(1f, 1f);

            tint = new ColourRGBA(1f, 1f, 1f, 1f);
            hasShadow = false;
            shadowColour = new ColourRGBA(0.1f, 0.1f, 0.1f, ShadowAlpha);
            shadowOffset = new Vector2(-2f, -2f);

            // The tracker returns to fixed defaults, with its target at the origin.
            position = Vector3.Zero;
            motion.SetOffset(0.01f, 1000f);
            motion.SetZoom(1f);
            motion.SetPosition(0f, -0.01f, 100f);
            motion.SetTarget(0f, 0f, 0f);
        }

        /// <summary>
        /// A null renderer is logged and rejected, leaving any previous renderer in place.
        /// Otherwise the line height is measured once here, and each existing line is refreshed
        /// against the new source.
        /// </summary>
        public bool SetContent(App.TextRenderer renderer)
        {
            if (renderer == null)
            {
                App.Log2.ReportIncorrectParameters(null);
                return false;
            }
            contentSource = renderer;

            contentHeight = contentSource.GetLineHeightScaled(false, true);
            for (int h = 0; h < lines.Count; h++)
            {
                lines[h].Refresh();
            }
            return true;
        }

        /// <summary>
        /// Stores the scale and re-lays out the letters of every existing line; lines created later
        /// by SetText start from the stored values.
        /// </summary>
        public void SetScale(float scaleX, float scaleY, float uniform = 1f)
        {
            scaleVector = new Vector2(scaleX, scaleY);
            uniformScale = uniform;

            for (int h = 0; h < lines.Count; h++)
            {
                lines[h].LayoutLetters();
            }
        }

        public void SetScaleVector(in Vector2 scale, float uniform = 1f)
        {
            SetScale(scale.X, scale.Y, uniform);
        }

        /// <summary>
        /// Same pattern as SetContent: null is logged and rejected, and otherwise every existing
        /// line is refreshed.
        /// </summary>
        public bool SetSecondaryContent(ManagedTexture texture)
        {
            if (texture == null)
            {
                App.Log2.ReportIncorrectParameters(null);
                return false;
            }
            secondaryContent = texture;
            for (int h = 0; h < lines.Count; h++)
            {
                lines[h].Refresh();
            }
            return true;
        }

        /// <summary>
        /// Only the line transforms are recomputed; letter layout is left as it was.
        /// </summary>
        public void SetZoom(float value)
        {
            zoom = value;
            for (int h = 0; h < lines.Count; h++)
            {
                lines[h].UpdateTransform();
            }
        }

        /// <summary>
        /// Alpha is kept as it is; only the colour channels change.
        /// </summary>
        public void SetTint(float red, float green, float blue)
        {
            tint.Set(red, green, blue, tint.A);
        }

        public void SetTintRgb(ColourRGB colour)
        {
            tint.Set(colour, tint.A);
        }

        public bool SetText(string text, bool measure = false)
        {
            // Lines are cleared before validation, so even a rejected call leaves the panel empty
            // and HasContent false.
            lines.Clear();
            hasLines = false;

            if (text == null || App.StringExtensions.IsNullOrEmpty(text) == true)
            {
                App.Log2.ReportIncorrectParameters(null);
                return false;
            }

            // Splitting keeps empty entries: "A\n\nB" gives three lines with an empty middle one,
            // and a trailing newline adds an empty last line.
            string[] textLines = text.Split('\n', StringSplitOptions.None);
            if (textLines == null || textLines.Length == 0)
            {
                App.Log2.Error("No lines.");
                return false;
            }

            List<float> widths = new List<float>();
            List<int> lengths = new List<int>();
            float maxWidth = 0f;
            int maxLength = 0;
            // With measure set and a renderer present, every line is measured at unit scale, and
            // the widest width and the longest character count are found.
            if (contentSource != null & measure == true)
            {
                contentSource.SetScale(1f, 1f);
                for (int i = 0; i < textLines.Length; i++)
                {
                    widths.Add(contentSource.MeasureTextWidth(textLines[i], true));
                    lengths.Add(textLines[i].Length);
                }
                for (int i = 0; i < widths.Count; i++)
                {
                    if (widths[i] > maxWidth)
                    {
                        maxWidth = widths[i];
                    }
                }
                for (int i = 0; i < lengths.Count; i++)
                {
                    if (lengths[i] > maxLength)
                    {
                        maxLength = lengths[i];
                    }
                }
            }

            // One TextLine is created per split entry, constructed with its index h and given
            // offset (0, 0).
            for (int h = 0; h < textLines.Length; h++)
            {
                lines.Add(new TextLine(game, this, h));

                // Every pass re-attaches all lines created so far to this panel, not just the new
                // one.
                for (int i = 0; i < lines.Count; i++)
                {
                    lines[i].SetNode(this);
                }

                int last = lines.Count - 1;
                hasLines = true;
                float offsetX = 0f;
                float offsetY = 0f;
                if (contentSource != null & measure == true)
                {
                    App.Log2.ReportNotImplemented(null);
                }
                // The first line that fails to take its text discards every line, so the panel
                // never keeps a partial message.
                if (lines[last].SetText(textLines[h], offsetX, offsetY) == false)
                {
                    lines.Clear();
                    hasLines = false;
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// No splitting happens here: the whole string, newlines included, goes into one line at x
        /// offset 1. hasLines is set before the line's SetText and cleared again if that fails.
        /// </summary>
        public bool SetSingleLine(string text)
        {
            lines.Clear();

            TextLine line = new TextLine(game, this, 0);
            lines.Add(line);
            hasLines = true;
            if (lines[0].SetText(text, 1f, 0f) == false)
            {
                lines.Clear();
                hasLines = false;
                return false;
            }
            return true;
        }

        public void SetPosition(float x, float y, float z = 0f)
        {
            position = new Vector3(x, y, z);
            this.RefreshLines();
        }

        /// <summary>
        /// A zero delta leaves its axis untouched; the lines are refreshed even when all three
        /// deltas are zero.
        /// </summary>
        public void MovePosition(float dx, float dy, float dz)
        {
            if (dx != 0f)
            {
                position.X += dx;
            }
            if (dy != 0f)
            {
                position.Y += dy;
            }
            if (dz != 0f)
            {
                position.Z += dz;
            }
            this.RefreshLines();
        }

        /// <summary>
        /// Recomputes every line's transform; this is needed after any change to position,
        /// including writes made through GetPositionRef.
        /// </summary>
        public void RefreshLines()
        {
            for (int h = 0; h < lines.Count; h++)
            {
                lines[h].UpdateTransform();
            }
        }

        /// <summary>
        /// Turns the shadow on. X is scaled by the current X scale; Y is scaled by the Y scale and
        /// divided by the viewport's X scale ratio. Offsets (-0.6, -0.8) with scale (1, 1) and
        /// ratio 2 give (-0.6, -0.4). A later SetScale does not rescale the offset, so call
        /// SetShadow after setting the scale.
        /// </summary>
        public void SetShadow(float red, float green, float blue, float alpha, float offsetX, float offsetY)
        {
            hasShadow = true;
            Hud.Vector2Extensions.Set(ref shadowOffset, offsetX * scaleVector.X, offsetY * scaleVector.Y / game.ViewportManager.scaleRatio.X);

            shadowColour = new ColourRGBA(red, green, blue, alpha);
        }

        public void SetDefaultShadow(float red = 0f, float green = 0f, float blue = 0f, float alpha = 0.7f, float offsetX = -0.6f, float offsetY = -0.8f)
        {
            SetShadow(red, green, blue, alpha, offsetX, offsetY);
        }

        /// <summary>
        /// Logs and returns null when there are no lines or the index is outside 0..Count-1.
        /// </summary>
        public TextLine GetLine(int index)
        {
            if (hasLines == false || index < 0 || index >= lines.Count)
            {
                App.Log2.Error("Bad line num " + index.ToString() + ".");
                return null;
            }
            return lines[index];
        }

        /// <summary>
        /// Appends a new element at the end of the sequence and marks it as the latest; it plays
        /// only once UpdateElements reaches it.
        /// </summary>
        public LetterTween AddElement()
        {
            LetterTween element = new LetterTween(game, this);
            elements.Add(element);
            lastElementIndex = elements.Count - 1;
            return element;
        }

        /// <summary>
        /// A timing element: it is finished at once, then given zero times and the requested delay.
        /// </summary>
        public LetterTween AddOffsetElement(double delay)
        {
            LetterTween element = this.AddElement();
            if (element == null)
            {
                return null;
            }
            element.Finish();
            element.SetTimes(0.0, 0.0, delay);
            return element;
        }

        /// <summary>
        /// Every component of the move is multiplied by factor: (2, 0, -4) with factor 0.5 gives
        /// (1, 0, -2). AddScaledElement does the same from a vector passed by reference.
        /// </summary>
        public LetterTween AddMovedElement(float x, float y, float z, float factor)
        {
            LetterTween element = this.AddElement();
            if (element == null)
            {
                return null;
            }
            element.SetMove(x * factor, y * factor, z * factor);
            return element;
        }

        public LetterTween AddScaledElement(ref Vector3 offset, float factor)
        {
            LetterTween element = this.AddElement();
            if (element == null)
            {
                return null;
            }
            element.SetMove(offset.X * factor, offset.Y * factor, offset.Z * factor);
            return element;
        }

        /// <summary>
        /// smooth selects SmoothRamp instead of Linear. AddFadeOut differs only in passing the
        /// negated amount and a final argument of 1 instead of 0.
        /// </summary>
        public LetterTween AddFadeIn(float amount = 1f, bool smooth = false)
        {
            LetterTween element = this.AddElement();
            if (element == null)
            {
                return null;
            }
            App.DesktopHelper.Animator.AnimatorMode mode;
            if (smooth == true)
            {
                mode = App.DesktopHelper.Animator.AnimatorMode.SmoothRamp;
            }
            else
            {
                mode = App.DesktopHelper.Animator.AnimatorMode.Linear;
            }
            element.SetZCurve(mode, amount, 1f, 0f);
            return element;
        }

        public LetterTween AddFadeOut(float amount = 1f, bool smooth = false)
        {
            LetterTween element = this.AddElement();
            if (element == null)
            {
                return null;
            }
            App.DesktopHelper.Animator.AnimatorMode mode;
            if (smooth == true)
            {
                mode = App.DesktopHelper.Animator.AnimatorMode.SmoothRamp;
            }
            else
            {
                mode = App.DesktopHelper.Animator.AnimatorMode.Linear;
            }
            element.SetZCurve(mode, -amount, 1f, 1f);
            return element;
        }

        public LetterTween AddColourElement(ColourRGBA colour)
        {
            LetterTween element = this.AddElement();
            if (element == null)
            {
                return null;
            }
            element.SetColor(colour);
            return element;
        }

        public LetterTween AddColourTween(ColourRGBA fromColour, ColourRGBA toColour, double delay, double duration, float power)
        {
            LetterTween element = this.AddElement();
            if (element == null)
            {
                return null;
            }
            element.SetGradient(fromColour, toColour, delay, duration, power);
            return element;
        }

        /// <summary>
        /// amount scales the X curve, and strength scales only the tilt amount, 0.4 at strength 1.
        /// </summary>
        public LetterTween AddBounceIn(float amount = 1f, float strength = 1f)
        {
            LetterTween element = this.AddElement();
            if (element == null)
            {
                return null;
            }
            App.DesktopHelper.Animator.AnimatorMode mode = App.DesktopHelper.Animator.AnimatorMode.SmoothRamp;
            element.SetXCurve(mode, 1f * amount, 2f, -0.5f, 10f);
            element.SetShake(0.2f, 0.9f, 0.1f);
            element.SetTiltAxes(true, true, true, true, 0.4f * strength, 1f, false, false);
            return element;
        }

        /// <summary>
        /// Shake amplitudes grow with strength: 16 and 8 at strength 1, 32 and 16 at strength 2.
        /// </summary>
        public LetterTween AddBounceOut(float amount = 1f, float strength = 1f)
        {
            LetterTween element = this.AddElement();
            if (element == null)
            {
                return null;
            }
            App.DesktopHelper.Animator.AnimatorMode mode = App.DesktopHelper.Animator.AnimatorMode.SmoothRamp;
            element.SetXCurve(mode, -0.5f * amount, 1f, 0f, 0f);
            element.SetShake(0.2f, 1f, 0.1f);
            element.SetShakeAxes(false, true, false, true, 16f * strength, 8f * strength, false, true);
            return element;
        }

        /// <summary>
        /// A bounce-out whose shake moves from the Y axis to the X axis.
        /// </summary>
        public LetterTween AddFlashElement(float amount = 1f, float strength = 1f)
        {
            LetterTween element = this.AddBounceOut(amount, strength);
            if (element == null)
            {
                return null;
            }
            element.shakeAxes.Y = false;
            element.shakeAxes.X = true;
            return element;
        }

        /// <summary>
        /// style 0 to 3 picks X-curve parameters. Any other value leaves the X curve untouched, but
        /// the wave is set either way.
        /// </summary>
        public LetterTween AddSlideElement(sbyte style, sbyte wave, float amount = 1f, float strength = 1f)
        {
            LetterTween element = this.AddElement();
            if (element == null)
            {
                return null;
            }
            if (style == 0)
            {
                element.SetXCurve(App.DesktopHelper.Animator.AnimatorMode.SmoothRamp, amount, 2.6f, -0.8f, 3f);
            }
            else if (style == 1)
            {
                element.SetXCurve(App.DesktopHelper.Animator.AnimatorMode.SmoothRamp, amount, 3f, -1.0f, 1f);
            }
            else if (style == 2)
            {
                element.SetXCurve(App.DesktopHelper.Animator.AnimatorMode.SmoothRamp, amount, 2.6f, -0.8f, 3f);
            }
            else if (style == 3)
            {
                element.SetXCurve(App.DesktopHelper.Animator.AnimatorMode.SmoothRamp, amount, 3.02f, -1.01f, 1f);
            }
            element.SetWave(wave, strength);
            return element;
        }

        /// <summary>
        /// Drops the sequence and resets both indices to their empty values; the lines and their
        /// text stay.
        /// </summary>
        public void ClearElements()
        {
            elements.Clear();
            revealIndex = 0;
            lastElementIndex = -1;
        }

        /// <summary>
        /// Returns false and updates nothing, not even the tracker, while there are no lines.
        /// </summary>
        public bool UpdateElements()
        {
            if (hasLines == false)
            {
                return false;
            }
            motion.Update();

            // The walk starts at the first unfinished element. It stops at the first enabled
            // element whose predecessor is still running, and that element and everything after it
            // wait. Disabled elements are not held back by their predecessor and run alongside it.
            for (int h = revealIndex; h < elements.Count; h++)
            {
                // With A running and B enabled, h=0 updates A. At h=1, B is enabled and A is
                // unfinished, so lastElementIndex becomes 0 and the loop stops; B and anything
                // after it wait.
                if (h > 0 && elements[h].IsEnabled() == true && elements[h - 1].IsFinished() == false)
                {
                    lastElementIndex = h - 1;
                    break;
                }
                else
                {
                    if (lastElementIndex < h)
                    {
                        lastElementIndex = h;
                    }
                }

                elements[h].Update();
                // revealIndex moves only past the front element, but it can advance several times
                // in one call. If A finishes now, revealIndex becomes 1, and B, reached next,
                // starts in this same frame.
                if (h == revealIndex && elements[h].IsFinished() == true)
                {
                    revealIndex++;
                }
            }

            // Letters are animated on every call, even when no element is running.
            for (int i = 0; i < lines.Count; i++)
            {
                lines[i].AnimateLetters();
            }

            return true;
        }

        /// <summary>
        /// True with no lines or no elements. Otherwise only the last element decides, so a
        /// finished last element counts as done even if earlier ones are not.
        /// </summary>
        public bool IsFinished()
        {
            if (hasLines == false)
            {
                return true;
            }
            if (elements.Count <= 0)
            {
                return true;
            }
            if (elements[elements.Count - 1].IsFinished() == true)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// A second Show before Hide is logged but returns true without reapplying anything. A
        /// renderer and a successful motion.Apply are required, and isDrawing is set only after
        /// drawing has begun.
        /// </summary>
        public bool Show()
        {
            if (isDrawing == true)
            {
                App.Log2.ReportAlreadySetup(null);
                return true;
            }
            if (contentSource == null)
            {
                return false;
            }

            if (motion.Apply() == false)
            {
                return false;
            }

            game.SceneRenderer.ResetWorldTransform();

            contentSource.BeginPureDrawing();

            isDrawing = true;
            return true;
        }

        /// <summary>
        /// Valid only between Show and Hide. Scale and tint are pushed into the content sources on
        /// every call, before each line draws its letters.
        /// </summary>
        public bool ApplyTransform()
        {
            if ((contentSource == null & secondaryContent == null) || hasLines == false)
            {
                return false;
            }
            if (isDrawing == false)
            {
                App.Log2.ReportNotSetup(null);
                return false;
            }
            if (game.SceneRenderer == null)
            {
                App.Log2.ReportInternalError(null);
                return false;
            }

            if (contentSource != null)
            {
                contentSource.ScaleRelative(in scaleVector);
                contentSource.SetTint(in tint);
            }
            if (secondaryContent != null)
            {
                secondaryContent.SetTint(in tint);
            }
            for (int h = 0; h < lines.Count; h++)
            {
                lines[h].DrawLetters();
            }
            return true;
        }

        /// <summary>
        /// If the scene renderer is gone, only the drawing flag is cleared. Otherwise drawing ends,
        /// the world transform is reset, and motion.Restore undoes the motion.Apply made by Show.
        /// </summary>
        public void Hide()
        {
            if (game.SceneRenderer == null)
            {
                if (isDrawing == true)
                {
                    App.Log2.ReportInternalError(null);
                    isDrawing = false;
                }
                return;
            }

            if (isDrawing == false || contentSource == null)
            {
                App.Log2.ReportNotSetup(null);
                return;
            }

            contentSource.EndDrawing();
            game.SceneRenderer.ResetWorldTransform();

            motion.Restore();

            isDrawing = false;
        }

        /// <summary>
        /// The result of ApplyTransform is ignored, so true only means Show succeeded; Hide always
        /// follows a successful Show.
        /// </summary>
        public bool Present()
        {
            if (Show() == false)
            {
                return false;
            }

            ApplyTransform();
            Hide();

            return true;
        }

        /// <summary>
        /// Requires HasContent. Transforms are recomputed, the lines refreshed, and the transforms
        /// recomputed again after the refresh.
        /// </summary>
        public void Replay()
        {
            // Update the text message semi-state.
            if (this.HasContent() == false)
            {
                App.Log2.ReportNotSetup(null);
                return;
            }

            this.RefreshLines();
            for (int h = 0; h < lines.Count; h++)
            {
                lines[h].Refresh();
            }
            this.RefreshLines();
        }

        /// <summary>
        /// Same as Reset; the finalizer also runs it.
        /// </summary>
        public void Release()
        {
            this.Reset();
        }
    }
}
