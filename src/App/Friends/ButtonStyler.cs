/*
 * Sets the message-window manager's font drawing settings and default button appearance according
 * to the platform and, on phones and tablets, the current orientation. ApplyDefaults writes the
 * text settings and then calls ApplyButtonStyle. ApplyButtonStyle is public, so it can also be
 * called on its own to reapply only the button defaults.
 */
using Microsoft.Xna.Framework;

using Engine;

using App;
using Core;

namespace App.Friends
{
    /// <summary>
    /// Provides functions regarding menus.
    /// </summary>
    public static class ButtonStyler
    {
        /// <summary>
        /// Applies the default text settings and button style for the current platform.
        /// </summary>
        /// <param name="game">The game data.</param>
        /// <param name="manager">The menu manager.</param>
        public static void ApplyDefaults(AppGame game, MessageWindowManager manager)
        {
            // Both arguments are required; if either is null the call logs and returns, so no text
            // settings and no button style are applied.
            if (null == game || null == manager)
            {
                Log2.ReportIncorrectParameters(null);
                return;
            }

            // Fonts
            manager.Settings.DrawUsingEffect = false;
            manager.Settings.NightAlphaThreshold = 0.3f;

            // Phone or tablet
            if (PlatformDetector.IsPhoneOrTablet())
            {
                // The phone/tablet branch and the other-platform branch assign the same letter
                // spacing and position-offset values.
                manager.Settings.LetterSpacing = 1;
                manager.Settings.UsePositionOffset = true;
            }
                // Other (Windows, Mac)
            else
            {
                manager.Settings.LetterSpacing = 1;
                manager.Settings.UsePositionOffset = true;
            }

            // The button style is applied last, after the text settings; ApplyButtonStyle checks
            // its arguments again itself.
            ApplyButtonStyle(game, manager);
        }

        /// <summary>
        /// Sets the default button style based on the device type and orientation.
        /// </summary>
        /// <param name="game">The game data.</param>
        /// <param name="manager">The menu manager.</param>
        public static void ApplyButtonStyle(AppGame game, MessageWindowManager manager)
        {
            // Same null rule as ApplyDefaults: nothing on the manager changes when either argument
            // is null.
            if (null == game || null == manager)
            {
                Log2.ReportIncorrectParameters(null);
                return;
            }

            // Phone or tablet
            if (PlatformDetector.IsPhoneOrTablet())
            {
                // Tablet
                if (PlatformDetector.IsTabletActive())
                {
                    // Every case passes the same texture and font names and centre alignment; only
                    // the two colours' alpha and the two scales differ. On a tablet, portrait uses
                    // scale 1 and landscape uses 0.9, with alphas 0.7 and 0.8 in both.
                    if (game.IsPortraitNow())
                    {
                        manager.SetButtonDefaults("MWIN_TEXBUT_DEFAULT", "MWIN_TEXBUT_DEFAULT", "Main", "MWIN_TEXBUT_DEFAULT", "Main",
                            new ColourRGBA(1f, 1f, 1f, 0.7f), new Vector2(1f, 1f),
                            new ColourRGBA(1f, 1f, 1f, 0.8f), new Vector2(1f, 1f),
                            TextRenderer.HorizontalAlignment.Center);
                        return;
                    }
                    manager.SetButtonDefaults("MWIN_TEXBUT_DEFAULT", "MWIN_TEXBUT_DEFAULT", "Main", "MWIN_TEXBUT_DEFAULT", "Main",
                        new ColourRGBA(1f, 1f, 1f, 0.7f), new Vector2(0.9f, 0.9f),
                        new ColourRGBA(1f, 1f, 1f, 0.8f), new Vector2(0.9f, 0.9f),
                        TextRenderer.HorizontalAlignment.Center);
                    return;
                }

                // Phone
                if (game.IsPortraitNow())
                {
                    // On a phone, portrait uses scale 1 and landscape uses 1.1. The second colour
                    // is fully opaque (alpha 1) in both orientations.
                    manager.SetButtonDefaults("MWIN_TEXBUT_DEFAULT", "MWIN_TEXBUT_DEFAULT", "Main", "MWIN_TEXBUT_DEFAULT", "Main",
                        new ColourRGBA(1f, 1f, 1f, 0.7f), new Vector2(1f, 1f),
                        new ColourRGBA(1f, 1f, 1f, 1f), new Vector2(1f, 1f),
                        TextRenderer.HorizontalAlignment.Center);
                    return;
                }
                manager.SetButtonDefaults("MWIN_TEXBUT_DEFAULT", "MWIN_TEXBUT_DEFAULT", "Main", "MWIN_TEXBUT_DEFAULT", "Main",
                    new ColourRGBA(1f, 1f, 1f, 0.7f), new Vector2(1.1f, 1.1f),
                    new ColourRGBA(1f, 1f, 1f, 1f), new Vector2(1.1f, 1.1f),
                    TextRenderer.HorizontalAlignment.Center);
                // Only phones and tablets return here. Every other platform falls through to the
                // desktop defaults below: alphas 0.8 and 0.8, first scale 1 and second scale 1.1.
                return;
            }

            // Other (Windows, Mac)
            manager.SetButtonDefaults("MWIN_TEXBUT_DEFAULT", "MWIN_TEXBUT_DEFAULT", "Main", "MWIN_TEXBUT_DEFAULT", "Main",
                new ColourRGBA(1f, 1f, 1f, 0.8f), new Vector2(1f, 1f),
                new ColourRGBA(1f, 1f, 1f, 0.8f), new Vector2(1.1f, 1.1f),
                TextRenderer.HorizontalAlignment.Center);
        }
    }
}
