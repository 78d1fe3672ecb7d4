/*
 * Draws one full-screen 640x480 colour quad whose alpha sets how strongly the screen is covered.
 * The setters keep alpha and tint combined in the quad colour. Draw temporarily ends the sprite
 * batch, lighting and prepared frame, draws the quad with the chosen blend mode, and then restores
 * each piece of renderer state it changed.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using App;

namespace Core
{
    public class ProgressBar
    {
        // Screen overlay which can be used to fade the current screen.

        private AppGame gameP;
        private bool onP;
        private float alpha;
        private QuadBatch rendererP;
        private Engine.ColourRGBA? colourP;
        private SpriteRenderer.BlendMode? blendingP;

        public ProgressBar(AppGame gameParam)
        {
            gameP = gameParam;

            rendererP = new QuadBatch(gameP, QuadBatch.VertexKind.PositionColor, 1, null);
            rendererP.SetQuadBounds(0, new Engine.Dimension(0.0f, 0.0f, 640.0f, 480.0f));

            // SetAlpha also switches the overlay on, so onP is cleared afterwards; nothing is
            // drawn until SetAlpha is called again.
            SetAlpha(1.0f);
            onP = false;
        }

        public void SetAlpha(float alphaParam)
        {
            // Clamps into [0, 1], so 1.4 becomes 1 and -0.2 becomes 0.
            if (alphaParam > 1.0f)
                alphaParam = 1.0f;
            if (alphaParam < 0.0f)
                alphaParam = 0.0f;
            alpha = alphaParam;
            onP = true;

            UpdateAlphaAndColour();
        }

        /// <summary>
        /// A null colour makes UpdateAlphaAndColour fall back to black.
        /// </summary>
        public void SetSceneId(Engine.ColourRGBA? colourPParam)
        {
            colourP = colourPParam;
            UpdateAlphaAndColour();
        }

        public void SetTintColour(Engine.ColourRGB colourParam)
        {
            colourP = new Engine.ColourRGBA(colourParam, 1.0f);
            UpdateAlphaAndColour();
        }

        public void SetTintWithAlpha(Engine.ColourRGB colourParam, float aParam)
        {
            colourP = new Engine.ColourRGBA(colourParam, aParam);
            UpdateAlphaAndColour();
        }

        /// <summary>
        /// Changes only the blend used by Draw and does not touch the quad; a null value makes Draw
        /// disable blending.
        /// </summary>
        public void SetSceneId(SpriteRenderer.BlendMode? blendingParam)
        {
            blendingP = blendingParam;
        }

        public void ResetSceneId()
        {
            blendingP = SpriteRenderer.BlendMode.DestinationAlphaBlend;
        }

        private void UpdateAlphaAndColour()
        {
            // The tint's own alpha is multiplied by the fade alpha: tint A 0.5 with alpha 0.4
            // gives 0.2.
            if (!colourP.HasValue)
                rendererP.SetQuadColourRgba(0, new Engine.ColourRGBA(0.0f, 0.0f, 0.0f, alpha));
            else
                rendererP.SetQuadColourRgba(0, new Engine.ColourRGBA(colourP.Value.R, colourP.Value.G, colourP.Value.B,
                                            colourP.Value.A * alpha));
        }

        public float GetAlpha()
        {
            return alpha;
        }

        public void Deactivate()
        {
            onP = false;
        }

        public bool IsActive()
        {
            return onP;
        }

        public void DrawInvertedFade(float factor)
        {
            // Only the alpha field is put back afterwards; the quad keeps the 1 - factor colour
            // and the overlay stays on, since SetAlpha switched it on. With factor 0.25 the quad
            // is drawn at alpha 0.75.
            float storedAlpha = alpha;

            SetAlpha(1.0f - factor);

            Draw();

            alpha = storedAlpha;
        }

        public void Draw()
        {
            if (!onP)
                return;

            if ((gameP.SceneRenderer == null) || (!gameP.SceneRenderer.IsDeviceReady()))
                return;

            // Each Try call reports whether that state was active, and the flags are used after
            // drawing to restore exactly that state in reverse order.
            bool storedSpriteBatch = gameP.SceneRenderer.TryEndSpriteBatch();
            bool storedLighting = gameP.SceneRenderer.TryDisableLighting();
            bool storedPrepared = gameP.SceneRenderer.TryPrepare(false);

            bool blendActive;
            SpriteRenderer.BlendMode blendMode;
            // Saves the current blend state so that RestoreBlendState can put it back after the
            // quad is drawn.
            gameP.SceneRenderer.GetBlendState(out blendActive, out blendMode);

            if (blendingP.HasValue)
                gameP.SceneRenderer.SetBlendMode(blendingP.Value);
            else
                gameP.SceneRenderer.DisableBlend();

            gameP.SceneRenderer.BeginSpriteBatch(false);

            rendererP.Draw();

            gameP.SceneRenderer.EndSpriteBatch();

            gameP.SceneRenderer.RestoreBlendState(blendActive, blendMode);

            if (storedPrepared)
                gameP.SceneRenderer.FinishFrame();

            if (storedLighting)
                gameP.SceneRenderer.EnableLighting();
            if (storedSpriteBatch)
                gameP.SceneRenderer.BeginSpriteBatch(false);
        }
    }
}
