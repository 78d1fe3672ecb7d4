/*
 * Draws controller button icons from one atlas image split into a 4 by 4 grid of cells. The
 * constructor builds a table that maps each GamePadController.GamePadAction value, used as an
 * array index, to the texture coordinates of one cell. Show must load the atlas before Render or
 * DrawButton have an image to draw, and Hide releases it. DrawButton and FinishDraw attach and
 * detach the atlas on a caller-owned Control, while Render draws directly through the shared
 * sprite.
 */
using Core;

namespace App
{
    public class ControllerButtonRenderer
    {
        /// <summary>
        /// The path is fixed once per process from PlatformDetector.AssetsFolder, so every Show
        /// loads the same atlas image.
        /// </summary>
        private static readonly string ButtonsImagePath = PlatformDetector.AssetsFolder + "/Common/Controllers/XboxButtons.png";

        private AppGame game;
        /// <summary>
        /// Null until Show succeeds, and null again after Hide or a failed load; Render skips
        /// drawing while it is null.
        /// </summary>
        private ManagedTexture sprite;
        /// <summary>
        /// Indexed by the integer value of a GamePadAction, so the array size of 22 bounds which
        /// actions can be looked up; a larger value throws IndexOutOfRangeException in GetTexCoords
        /// and Render.
        /// </summary>
        private Engine.TexCoords[] texCoords;

        public ControllerButtonRenderer(AppGame owner)
        {
            game = owner;
            init();
        }

        private void init()
        {
            // Each group below fills one row of the atlas in quarters: the cell in column c and
            // row r spans c/4 to (c+1)/4 across and r/4 to (r+1)/4 down.
            texCoords = new Engine.TexCoords[22];
            texCoords[2] = new Engine.TexCoords(0 / 4f, 0 / 4f, 1 / 4f, 1 / 4f);
            texCoords[3] = new Engine.TexCoords(1 / 4f, 0 / 4f, 2 / 4f, 1 / 4f);
            texCoords[4] = new Engine.TexCoords(2 / 4f, 0 / 4f, 3 / 4f, 1 / 4f);
            texCoords[5] = new Engine.TexCoords(3 / 4f, 0 / 4f, 4 / 4f, 1 / 4f);

            texCoords[6] = new Engine.TexCoords(0 / 4f, 1 / 4f, 1 / 4f, 2 / 4f);
            texCoords[8] = new Engine.TexCoords(1 / 4f, 1 / 4f, 2 / 4f, 2 / 4f);
            // Indices 8 and 7 are filled out of order, so neighbouring cells in this row go to
            // actions that are not consecutive; the same holds for 18 to 21 in the next row.
            texCoords[7] = new Engine.TexCoords(2 / 4f, 1 / 4f, 3 / 4f, 2 / 4f);
            texCoords[9] = new Engine.TexCoords(3 / 4f, 1 / 4f, 4 / 4f, 2 / 4f);

            texCoords[20] = new Engine.TexCoords(0 / 4f, 2 / 4f, 1 / 4f, 3 / 4f);
            texCoords[21] = new Engine.TexCoords(1 / 4f, 2 / 4f, 2 / 4f, 3 / 4f);
            texCoords[18] = new Engine.TexCoords(2 / 4f, 2 / 4f, 3 / 4f, 3 / 4f);
            texCoords[19] = new Engine.TexCoords(3 / 4f, 2 / 4f, 4 / 4f, 3 / 4f);

            texCoords[10] = new Engine.TexCoords(0 / 4f, 3 / 4f, 1 / 4f, 4 / 4f);
            texCoords[11] = new Engine.TexCoords(1 / 4f, 3 / 4f, 2 / 4f, 4 / 4f);
            texCoords[12] = new Engine.TexCoords(2 / 4f, 3 / 4f, 3 / 4f, 4 / 4f);
            texCoords[13] = new Engine.TexCoords(3 / 4f, 3 / 4f, 4 / 4f, 4 / 4f);

            // Actions 14 and 15 reuse the cell of 18, and 16 and 17 reuse the cell of 19, so
            // several actions share one icon; the copies are taken before the inset loop, so each
            // entry is inset once.
            texCoords[14] = new Engine.TexCoords(texCoords[18]);
            texCoords[15] = new Engine.TexCoords(texCoords[18]);

            texCoords[16] = new Engine.TexCoords(texCoords[19]);
            texCoords[17] = new Engine.TexCoords(texCoords[19]);

            // Shrinks every entry by 0.03 on each side, which keeps the sampled area away from the
            // edges of neighbouring cells; for example the cell 0.25 to 0.5 becomes 0.28 to 0.47.
            for (int i = 0; i < texCoords.Length; i++)
            {
                texCoords[i].TU1 += 0.03f;
                texCoords[i].TV1 += 0.03f;

                texCoords[i].TU2 -= 0.03f;
                texCoords[i].TV2 -= 0.03f;
            }
        }

        public bool Show()
        {
            // The texture object is created once and kept across Show calls; each call loads the
            // image into it again.
            if (sprite == null)
                sprite = new ManagedTexture(game, null, false);
            
            if (sprite.LoadImage(ButtonsImagePath, true, ManagedTexture.TextureAlphaMode.RequireAlpha) == false)
            {
                // Dropping the object on failure means the next Show starts with a fresh
                // ManagedTexture, and Render and GetSprite see null instead of an unloaded
                // texture.
                sprite = null;
                return false;
            }

            return true;
        }

        public void Hide()
        {
            if (sprite != null)
            {
                sprite.ReleaseTexture();
                sprite = null;
            }
        }

        public ManagedTexture GetSprite()
        {
            return sprite;
        }

        public Engine.TexCoords GetTexCoords(GamePadController.GamePadAction button)
        {
            // The table is filled by the constructor, so this branch only guards against its
            // absence and returns default coordinates after reporting it.
            if (texCoords == null)
            {
                Log2.ReportNotSetup(null);
                return default(Engine.TexCoords);
            }

            return texCoords[(int)button];
        }

        public void Render(GamePadController.GamePadAction button, in Engine.Dimension area)
        {
            if (texCoords == null)
            {
                Log2.ReportNotSetup(null);
                return;
            }

            // Drawing needs both the scene renderer and a loaded atlas; if either is absent Render
            // does nothing and reports nothing.
            if (game.SceneRenderer == null)
                return;
            
            if (sprite == null)
                return;

            // Coordinates are set first, then the target area, and Flush draws with both settings.
            sprite.SetTexCoords(in texCoords[(int)button]);
            sprite.SetDimension(in area);
            sprite.Flush();
        }
            
        /// <summary>
        /// Leaves the icon attached to pSprite until FinishDraw clears it; if Show has not loaded
        /// the atlas, the image passed to SetImage is null.
        /// </summary>
        public void DrawButton(Control pSprite, GamePadController.GamePadAction button, ButtonPosition alignment, float pAlpha)
        {
            if (pSprite == null)
            {
                Log2.ReportIncorrectParameters(null);
                return;
            }
                
            pSprite.SetImage(sprite, (sbyte)0);
            var texCoords = GetTexCoords(button);
            pSprite.SetTexCoords(in texCoords);
            // The icon is 17 units tall and its width is scaled by the viewport's fitX; for
            // example fitX 1.5 gives a width of 25.5 while the height stays 17.
            var displayDimension = 17 * game.ViewportManager.fitX;
            // Left, Middle and Right use x 6, 56 and 94 at y 50; the Top variants use the same x
            // values at y 24; the Hidden variants use x -6 and 106 at y 50.
            switch (alignment)
            {
                case ButtonPosition.Left:
                    pSprite.SetPictureBounds(6, 50, displayDimension, 17);
                    break;
                case ButtonPosition.Right:
                    pSprite.SetPictureBounds(94, 50, displayDimension, 17);
                    break;
                case ButtonPosition.Middle:
                    pSprite.SetPictureBounds(56, 50, displayDimension, 17);
                    break;
                case ButtonPosition.TopLeft:
                    pSprite.SetPictureBounds(6, 24, displayDimension, 17);
                    break;
                case ButtonPosition.TopRight:
                    pSprite.SetPictureBounds(94, 24, displayDimension, 17);
                    break;
                case ButtonPosition.TopMiddle:
                    pSprite.SetPictureBounds(56, 24, displayDimension, 17);
                    break;
                case ButtonPosition.HiddenLeft:
                    pSprite.SetPictureBounds(-6, 50, displayDimension, 17);
                    break;
                case ButtonPosition.HiddenRight:
                    pSprite.SetPictureBounds(106, 50, displayDimension, 17);
                    break;
                // An unknown position is only logged; the image, coordinates and alpha are still
                // applied, and the bounds stay as they were.
                default:
                    Log2.Error("Not supported: " + alignment.ToString());
                    break;
            }

            pSprite.SetPictureAlpha(pAlpha);
        }

        /// <summary>
        /// Detaches the atlas image that DrawButton attached to the control.
        /// </summary>
        public void FinishDraw(Control pSprite)
        {
            if (pSprite == null)
            {
                Log2.ReportIncorrectParameters(null);
                return;
            }
            pSprite.ClearImage();
        }

        public enum ButtonPosition
        {
            Left,
            Right,
            Middle,
            TopLeft,
            TopRight,
            TopMiddle,
            HiddenLeft,
            HiddenRight
        }
    }
}
