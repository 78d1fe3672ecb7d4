/*
 * Shows a panel with up to two centred text lines over a bordered backdrop, laid out on a
 * reference layout centred at (320, 240) and scaled by the viewport manager. The constructor hooks
 * resize, content-load, unload and draw handlers into the game, and it loads content at once when
 * the device is ready. LoadContent creates the sprite batch and calls RebuildBackdrop, which picks
 * a base scale and builds a five-quad backdrop before LayoutText measures the lines and places the
 * text and quads. Draw paints the backdrop and then the text, and a delayed close set by
 * DisposeAfter is carried out on the next Draw.
 */
using System;
using System.Threading;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Core
{
    public class TextLabel : IDisposable
    {
        /// <summary>
        /// Middle centres the block vertically; Top puts its top edge at 20, Bottom puts its bottom
        /// edge at 460, and Lower puts its bottom edge at 400, all in layout units.
        /// </summary>
        public enum VerticalAnchor { Middle, Top, Bottom, Lower }

        private App.AppGame game; //Interfaces
        private App.TextRenderer textFont; //Font
        private SpriteBatch spriteBatch;

        private Vector2 baseScale;
        private bool ignoreScaleFactor; //Ignore scale factor
        private bool scaleCorrection; //Scale correction ok
        private Color line1Colour, line2Colour, backgroundColour, borderColour;

        private QuadBatch backdrop;
        private float backgroundAlpha, scale; //BgAlpha, Scale
        private Vector2 line2Scale, line1Scale; //Font scales
        private VerticalAnchor anchor; //Position
        /// <summary>
        /// The text block area in unscaled layout units, without the margins; each LayoutText that
        /// finds text rewrites it.
        /// </summary>
        public Engine.Dimension Bounds; //Border area
        private bool visible; //Visible
        private string line1Text, line2Text; //Line 1, 2
        private Vector2 line1Position, line2Position; //Line 1, 2 position
        private Engine.Size line1Size, line2Size; //Internal line 1, 2
        private bool disposed;
        private Timer disposeTimer; //Delayed close
        /// <summary>
        /// Volatile because the timer thread sets it and Draw reads it.
        /// </summary>
        private volatile bool disposeRequested; //Delayed close due, handled on the game thread


        public TextLabel(App.AppGame appGame, App.TextRenderer font, string firstLine, string secondLine, VerticalAnchor position = VerticalAnchor.Middle, float textScale = 1)
        {
            game = appGame;
            textFont = font; if (textFont == null) { global::App.Log2.Error("No font."); }
            anchor = position;
            scale = textScale;

            backgroundAlpha = 0.75F;

            baseScale = new Vector2(1, 1);
            line2Scale = baseScale;
            line1Scale = baseScale;
            ignoreScaleFactor = false;
            scaleCorrection = true;

            // With backgroundAlpha at 0.75 this gives 0.95; the clamp only matters if the
            // background alpha is raised above 0.8. Multiplying an XNA Color by this value scales
            // all four channels.
            float alpha = backgroundAlpha + 0.2F; if (alpha > 1) { alpha = 1; }

            borderColour = global::App.ColourRGBExtensions.ToXnaColor(Engine.Colour.Black) * alpha;
            line1Colour = global::App.ColourRGBExtensions.ToXnaColor(Engine.Colour.White) * alpha;
            line2Colour = global::App.ColourRGBExtensions.ToXnaColor(Engine.Colour.Beige) * alpha;
            backgroundColour = global::App.ColourRGBExtensions.ToXnaColor(Engine.Colour.Gray2.Lighten(0.1F)) * alpha;

            // Handlers are registered before the first LoadContent, so a device that is not ready
            // yet can still reach this label through the content-load handler.
            game.AddResizeHandler(new global::App.AppGame.ResizeHandler(OnResize));
            game.AddContentLoadHandler(new global::App.AppGame.ContentLoadHandler(LoadContent));
            game.AddUnloadHandler(new global::App.AppGame.UnloadHandler(UnloadContent));
            game.AddDrawHandler(new global::App.AppGame.DrawHandler(Draw));

            line1Text = firstLine;
            line2Text = secondLine;

            if (textFont != null)
            {
                // Characters the font lacks are replaced once here, so measuring and drawing use
                // the same substituted text.
                if (textFont.HasSubstitutions(line1Text)) { line1Text = font.ReplaceMissingCharacters(line1Text); }
                if (textFont.HasSubstitutions(line2Text)) { line2Text = font.ReplaceMissingCharacters(line2Text); }
            }

            // When the device is not ready, content is left to the content-load handler registered
            // above, and Draw skips until a sprite batch exists.
            if (game.SceneRenderer != null && game.SceneRenderer.IsDeviceReady()) { LoadContent(); } else { global::App.Log2.Error("Graphics device is not ready."); }

            visible = true;
        }

        public void Dispose()
        {
            // Repeated calls do nothing.
            if (disposed) { return; }
            UnloadContent();
            if (game != null)
            {
                // New delegates over the same method and instance compare equal to those added in
                // the constructor, which is what lets them match for removal.
                game.RemoveResizeHandler(new global::App.AppGame.ResizeHandler(OnResize));
                game.RemoveContentLoadHandler(new global::App.AppGame.ContentLoadHandler(LoadContent));
                game.RemoveUnloadHandler(new global::App.AppGame.UnloadHandler(UnloadContent));
                game.RemoveDrawHandler(new global::App.AppGame.DrawHandler(Draw));
            }
            disposed = true;
        }
        public bool IsDisposed()
        {
            return disposed;
        }

        public void SetTextScale(float value) //Scale
        {
            scale = value;
            if (backdrop != null) { RebuildBackdrop(); }
        }

        public void Show() //Show
        {
            visible = true;
        }
        public void Hide() //Hide
        {
            visible = false;
        }

        public void DisposeAfter(double seconds) //Wait (seconds) and disposes then
        {
            if (disposed) { global::App.Log2.ReportDisposed(null); return; }

            // Creates a one-shot timer: the due time is in milliseconds (2.5 s becomes 2500), and
            // a period of -1 turns off repeating. The callback only raises a flag, and the
            // disposal itself waits for Draw.
            disposeTimer = new Timer(new TimerCallback(OnDisposeTimer), null, (int)(seconds * 1000), -1);
        }
        private void OnDisposeTimer(object state)
        {
            // Exchange hands the timer to a single caller, so it is disposed only once.
            Timer timer = Interlocked.Exchange(ref disposeTimer, null);
            if (timer != null) { timer.Dispose(); }
            disposeRequested = true;
        }

        private void OnResize()
        {
            // Only a label whose content is loaded is rebuilt; after UnloadContent, a resize
            // leaves it unloaded.
            if (backdrop != null)
            {
                backdrop = null;
                RebuildBackdrop();
            }
        }

        private bool LoadContent()
        {
            // After disposal nothing is created, and success is returned.
            if (disposed) { global::App.Log2.ReportDisposed(null); return true; } //Called after disposal
            try
            {
                spriteBatch = new SpriteBatch(game.GraphicsDevice);
            }
            catch (Exception ex) //System.InvalidOperationException if GFX not ready
            {
                global::App.Log2.LogException(ex, null);
                return false;
            }
            // Runs after the sprite batch exists and creates the backdrop that LayoutText needs.
            RebuildBackdrop();

            return true;
        }

        public void RebuildBackdrop()
        {
            // The base scale depends on the device class and is multiplied by the text scale. For
            // example, scale 1.5 on desktop gives 1.2, while tablets use 0.6 and other devices
            // 0.7.
            if (global::App.PlatformDetector.IsDesktopOrUnset()) //Desktop
            {
                baseScale = new Vector2(0.8F * scale, 0.8F * scale);
            }
            else if (global::App.PlatformDetector.IsTabletActive()) //Tablet
            {
                baseScale = new Vector2(0.6F * scale, 0.6F * scale);
            }
            else //Normal
            {
                baseScale = new Vector2(0.7F * scale, 0.7F * scale);
            }

            //Panel background

            backdrop = new QuadBatch(game, QuadBatch.VertexKind.PositionColor, 5, null);
            // Layout must follow creation of the five-quad batch, because LayoutText returns while
            // backdrop is null. The colours come next: quad 0 is the border and quads 1 to 4 are
            // the frame strips, all at backgroundAlpha.
            LayoutText();
            backdrop.SetQuadColourRgba(0, new Engine.ColourRGBA(global::App.XnaColourExtensions.ToColourRGB(borderColour), backgroundAlpha)); //Border
            backdrop.SetQuadColourRgba(1, new Engine.ColourRGBA(global::App.XnaColourExtensions.ToColourRGB(backgroundColour), backgroundAlpha)); //BG
            backdrop.SetQuadColourRgba(2, new Engine.ColourRGBA(global::App.XnaColourExtensions.ToColourRGB(backgroundColour), backgroundAlpha));
            backdrop.SetQuadColourRgba(3, new Engine.ColourRGBA(global::App.XnaColourExtensions.ToColourRGB(backgroundColour), backgroundAlpha));
            backdrop.SetQuadColourRgba(4, new Engine.ColourRGBA(global::App.XnaColourExtensions.ToColourRGB(backgroundColour), backgroundAlpha));
        }
        private void UnloadContent()
        {
            // Dropping both makes Draw and LayoutText skip until LoadContent runs again.
            backdrop = null;
            spriteBatch = null;
        }

        public void LayoutText()
        {
            if (disposed) { global::App.Log2.ReportDisposed(null); return; }
            if (backdrop == null) { return; }
            if (textFont == null) { return; }

            Vector2 innerSpace = new Vector2(2, 2); //Inner space
            Vector2 outerSpace = new Vector2(10, 10); //Outer space

            Vector2? measured1 = null, measured2 = null; //Final text sizes

            // The constructor sets ignoreScaleFactor to false and scaleCorrection to true, and
            // nothing shown changes them, so the else branch with point-scale correction is the
            // one taken.
            if (ignoreScaleFactor)
            {
                line2Scale = baseScale;
            }
            else
            {
                // Example: on desktop with scale 1, and scaleRatio and point scales of 1,
                // baseScale 0.8 gives line2Scale 0.24 and line1Scale 0.288.
                line2Scale = baseScale * 0.3F * game.ViewportManager.scaleRatio;
                if (scaleCorrection) { line2Scale.X *= game.ViewportManager.pointScaleX; line2Scale.Y *= game.ViewportManager.pointScaleY; }
                // Portrait phones and tablets widen the text by 4/3 horizontally and halve the
                // vertical outer margin to 5.
                if (global::App.PlatformDetector.IsPhoneOrTablet() && game.IsPortraitNow()) { line2Scale.X *= 1.3333334f; outerSpace.Y = 5; }
            }
            line1Scale = line2Scale * 1.2F;

            if (global::App.StringExtensions.IsNotNullOrEmpty(line1Text))
            {
                // The size in layout units is the font measure times the mouse scale and the
                // line's own scale; an empty or null line keeps a zero size.
                measured1 = textFont.MeasureString(line1Text) * game.ViewportManager.mouseScale * line1Scale; //Line 1 measure
            }
            if (global::App.StringExtensions.IsNotNullOrEmpty(line2Text))
            {
                measured2 = textFont.MeasureString(line2Text) * game.ViewportManager.mouseScale * line2Scale; //Line 2 measure
            }

            if (measured1 != null) { line1Size = new Engine.Size(measured1.Value.X, measured1.Value.Y); } else { line1Size = new Engine.Size(0, 0); }
            if (measured2 != null) { line2Size = new Engine.Size(measured2.Value.X, measured2.Value.Y); } else { line2Size = new Engine.Size(0, 0); }

            //Dimensions

            float maxWidth = Math.Max(line1Size.W, line2Size.W); //Max width
            // The gap between lines follows the smaller second-line scale, at 60 percent of the
            // font line height.
            float lineSpacing = textFont.GetLineHeight() * game.ViewportManager.mouseScale.Y * line2Scale.Y * 0.6F; //y-axis space between lines
            float totalHeight; //Total height
            // Each line's Y holds an offset inside the block until top is added below; a line that
            // is empty keeps its old Y but is not drawn.
            if (global::App.StringExtensions.IsNotNullOrEmpty(line1Text) && !global::App.StringExtensions.IsNotNullOrEmpty(line2Text))
            {
                line1Position.Y = 0;
                totalHeight = line1Size.H;
            }
            else if (global::App.StringExtensions.IsNotNullOrEmpty(line2Text) && !global::App.StringExtensions.IsNotNullOrEmpty(line1Text))
            {
                line2Position.Y = 0;
                totalHeight = line2Size.H;
            }
            else if (global::App.StringExtensions.IsNotNullOrEmpty(line2Text) && global::App.StringExtensions.IsNotNullOrEmpty(line1Text))
            {
                line1Position.Y = 0;
                line2Position.Y = line1Size.H + lineSpacing;
                totalHeight = line1Size.H + lineSpacing + line2Size.H;
            }
            else { return; }

            // When both lines are empty, the method returns above and leaves Bounds and the quads
            // from the previous layout. Example: a block height of 40 gives top 220 for Middle, 20
            // for Top, 420 for Bottom and 360 for Lower.
            float left = 320F - maxWidth / 2F; //Adjust for max width
            float top = 240F - totalHeight / 2F; //Adjust for max height
            if (anchor == VerticalAnchor.Top) //Screen adjust
            {
                top = 20;
            }
            else if (anchor == VerticalAnchor.Bottom)
            {
                top = 460 - totalHeight;
            }
            else if (anchor == VerticalAnchor.Lower)
            {
                top = 400 - totalHeight;
            }

            //Position determination

            line1Position.X = (320F - line1Size.W / 2F) * game.ViewportManager.scaleRatio.X;
            line1Position.Y = (line1Position.Y + top) * game.ViewportManager.scaleRatio.Y;

            // Each line is centred on x 320 by its own width, and its offset plus top is scaled to
            // screen coordinates; Bounds below stays unscaled.
            line2Position.X = (320F - line2Size.W / 2F) * game.ViewportManager.scaleRatio.X;
            line2Position.Y = (line2Position.Y + top) * game.ViewportManager.scaleRatio.Y;

            Bounds = new Engine.Dimension(left, top, maxWidth, totalHeight);

            //Frame

            float padX = innerSpace.X, padY = innerSpace.Y, frameX = Bounds.X - padX - outerSpace.X, frameY = Bounds.Y - padY - outerSpace.Y, frameWidth = Bounds.W + padX * 2 + outerSpace.X * 2, frameHeight = Bounds.H + padY * 2 + outerSpace.Y * 2;

            // Quad 0 covers the block plus outerSpace on every side, and the four strips form a
            // ring padX and padY thick just outside it. Example: Bounds (300, 220, 40, 40) gives
            // border (290, 210, 60, 60) and frame (288, 208, 64, 64), so top is (288, 208, 64, 2),
            // left (288, 210, 2, 60), bottom (288, 270, 64, 2) and right (350, 210, 2, 60).
            backdrop.SetQuadBounds(0, new Engine.Dimension(Bounds.X - outerSpace.X, Bounds.Y - outerSpace.Y, Bounds.W + outerSpace.X * 2, Bounds.H + outerSpace.Y * 2)); //Border
            backdrop.SetQuadBounds(1, new Engine.Dimension(frameX, frameY, frameWidth, padY)); //Top
            backdrop.SetQuadBounds(2, new Engine.Dimension(frameX, frameY + padY, padX, frameHeight - padY - padY)); //Left
            backdrop.SetQuadBounds(3, new Engine.Dimension(frameX, frameY + frameHeight - padY, frameWidth, padY)); //Bottom
            backdrop.SetQuadBounds(4, new Engine.Dimension(frameX + frameWidth - padX, frameY + padY, padX, frameHeight - padY - padY)); //Right
        }

        public void Draw()
        {
            if (disposed) { global::App.Log2.ReportDisposed(null); return; }
            // A pending delayed close is carried out here, on the thread that runs the draw
            // handlers, and nothing is drawn that frame.
            if (disposeRequested) { Dispose(); return; } //Delayed close runs on the game thread

            if (!visible) { return; }
            if (spriteBatch == null || spriteBatch.IsDisposed) { return; }
            if (textFont == null) { return; }


            // The backdrop is drawn in its own render scope before the text, so the text lands on
            // top of it.
            if (backdrop != null)
            {
                using (new global::App.SpriteRenderer.RenderScope(game.SceneRenderer, true, true, false)) //Begin
                {
                    backdrop.Draw();
                }
            }

            using (new global::App.SpriteRenderer.RenderScope(game.SceneRenderer, true, true, false)) //Begin
            {
                // Begin and End must stay paired inside the scope; both lines are drawn in one
                // deferred batch.
                spriteBatch.Begin(SpriteSortMode.Deferred, null, null, null, null);
                {
                    if (global::App.StringExtensions.IsNotNullOrEmpty(line1Text)) { textFont.DrawText(spriteBatch, line1Text, line1Position, line1Colour, line1Scale); }
                    if (global::App.StringExtensions.IsNotNullOrEmpty(line2Text)) { textFont.DrawText(spriteBatch, line2Text, line2Position, line2Colour, line2Scale); }
                }
                spriteBatch.End();
            }
        }
    }
}
