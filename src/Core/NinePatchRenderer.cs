/*
 * Loads one shared platform-icon texture and draws a cell of it for a platform code or a platform
 * character. Load creates or reloads the static texture and Unload releases it. Both draw methods
 * do nothing until Load has succeeded. The char overload converts its character to a code and
 * passes it to the code overload. The code overload picks a cell for the code or redirects some
 * codes to another code's cell, and both overloads share one counter that limits error logging.
 */
using Microsoft.Xna.Framework.Graphics;

namespace Core
{
    public static class NinePatchRenderer
    {
        private const string PlatformTexturePath = "Content/Common/Misc/Platform.xnb";
        /// <summary>
        /// Shared by every caller; it is null until the first Load, and null again after Unload
        /// releases a loaded texture.
        /// </summary>
        private static ManagedTexture platformTexture;
        /// <summary>
        /// Counts unsupported and unknown inputs across both overloads; the post-increment test
        /// lets only the first 20 be logged.
        /// </summary>
        private static int errorCount;

        public static bool Load(App.AppGame game)
        {
            if (platformTexture != null && platformTexture.HasTexture()) return true;

            // An instance left without a texture, for example by a failed earlier load, is
            // released and reused instead of replaced.
            if (platformTexture == null) { platformTexture = new ManagedTexture(game, null, false); } else { platformTexture.ReleaseTexture(); }
            // On failure the object is kept, so the next Load retries through the reuse branch
            // above.
            if (!platformTexture.LoadImage(PlatformTexturePath, true, ManagedTexture.TextureAlphaMode.RequireAlpha)) {
                App.Log2.Error("Could not create texture");
                return false;
            }
            return true;
        }
        public static void Unload()
        {
            // Only a loaded texture is released and dropped; an instance left by a failed load
            // stays for Load to reuse.
            if (platformTexture != null && platformTexture.HasTexture())
            {
                platformTexture.ReleaseTexture();
                platformTexture = null;
            }
        }

        public static void DrawPlatformIcon(App.PlatformDetector.PlatformCode platform, in Engine.Dimension dim, float alpha = 1)
        {
            // Drawing is skipped silently until Load has succeeded.
            if (platformTexture == null || !platformTexture.HasTexture()) { return; }
            // The dimension is set before the switch, so it is applied even for codes that end up
            // drawing nothing.
            platformTexture.SetDimension(dim);
            switch (platform)
            {
                // The first four arguments step in quarters with a 0.01 inset, which places the
                // codes on a 4-by-4 grid read row by row; the third row uses only two cells.
                case App.PlatformDetector.PlatformCode.Mac: platformTexture.DrawQuad(0.01f, 0.01f, 0.24f, 0.24f, 1, 1, 1, alpha, false); break;
                case App.PlatformDetector.PlatformCode.WindowsDesktop: platformTexture.DrawQuad(0.26f, 0.01f, 0.49f, 0.24f, 1, 1, 1, alpha, false); break;
                case App.PlatformDetector.PlatformCode.IPhone: platformTexture.DrawQuad(0.51f, 0.01f, 0.74f, 0.24f, 1, 1, 1, alpha, false); break;
                case App.PlatformDetector.PlatformCode.IPad: platformTexture.DrawQuad(0.76f, 0.01f, 0.99f, 0.24f, 1, 1, 1, alpha, false); break;
                case App.PlatformDetector.PlatformCode.Android: platformTexture.DrawQuad(0.01f, 0.26f, 0.24f, 0.49f, 1, 1, 1, alpha, false); break;
                case App.PlatformDetector.PlatformCode.Linux: platformTexture.DrawQuad(0.26f, 0.26f, 0.49f, 0.49f, 1, 1, 1, alpha, false); break;
                case App.PlatformDetector.PlatformCode.WindowsStore: platformTexture.DrawQuad(0.51f, 0.26f, 0.74f, 0.49f, 1, 1, 1, alpha, false); break;
                case App.PlatformDetector.PlatformCode.Xbox: platformTexture.DrawQuad(0.76f, 0.26f, 0.99f, 0.49f, 1, 1, 1, alpha, false); break;
                case App.PlatformDetector.PlatformCode.Raspberry: platformTexture.DrawQuad(0.01f, 0.51f, 0.24f, 0.74f, 1, 1, 1, alpha, false); break;
                case App.PlatformDetector.PlatformCode.BlackBerry: platformTexture.DrawQuad(0.26f, 0.51f, 0.49f, 0.74f, 1, 1, 1, alpha, false); break;
                case App.PlatformDetector.PlatformCode.Tizen: platformTexture.DrawQuad(0.01f, 0.76f, 0.24f, 0.99f, 1, 1, 1, alpha, false); break;
                case App.PlatformDetector.PlatformCode.Roku: platformTexture.DrawQuad(0.26f, 0.76f, 0.49f, 0.99f, 1, 1, 1, alpha, false); break;
                case App.PlatformDetector.PlatformCode.WebOS: platformTexture.DrawQuad(0.51f, 0.76f, 0.74f, 0.99f, 1, 1, 1, alpha, false); break;
                case App.PlatformDetector.PlatformCode.Vizio: platformTexture.DrawQuad(0.76f, 0.76f, 0.99f, 0.99f, 1, 1, 1, alpha, false); break;
                case App.PlatformDetector.PlatformCode.Unknown: return; //Invalid
                // These codes reuse another code's cell by recursing once with the same dimension
                // and alpha.
                case App.PlatformDetector.PlatformCode.MacAppStore: DrawPlatformIcon(App.PlatformDetector.PlatformCode.Mac, in dim, alpha); break;
                case App.PlatformDetector.PlatformCode.Switch: DrawPlatformIcon(App.PlatformDetector.PlatformCode.WindowsStore, in dim, alpha); break;
                case App.PlatformDetector.PlatformCode.Kindle: DrawPlatformIcon(App.PlatformDetector.PlatformCode.Android, in dim, alpha); break;
                case App.PlatformDetector.PlatformCode.BlackBerryOS: DrawPlatformIcon(App.PlatformDetector.PlatformCode.BlackBerry, in dim, alpha); break;
                default:
                    if (errorCount++ < 20) { App.Log2.Error("Unsupported: " + platform.ToString()); } return;
            }
            // After a partial alpha, the shared texture's tint is set back to opaque white so
            // later draws of platformTexture are not faded; Unknown and unsupported codes return
            // before reaching this.
            if (alpha != 1f) { platformTexture.SetTintRgba(1, 1, 1, 1); }
        }
        public static void DrawPlatformIcon(char character, in Engine.Dimension dim, float alpha = 1)
        {
            // A failed conversion yields Unknown, and it is logged here because the code overload
            // returns on Unknown without logging.
            App.PlatformDetector.PlatformCode platform = App.PlatformDetector.ToPlatformCode(character, false);
            if (platform == App.PlatformDetector.PlatformCode.Unknown)
            {
                if (errorCount++ < 20) { App.Log2.Error("Unknown char: " + character.ToString()); } return;
            }
            DrawPlatformIcon(platform, in dim, alpha);
        }
    }
}
