/*
 * Holds lighting settings: a colour preset that ApplyColourSet turns into a main colour, a choice
 * between directional and point light, and ambient and point light levels. Options resets itself
 * to defaults on construction, and Validate resets it again when the colour is black or the
 * intensity is below 0.1.
 */
using Xna = Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Engine;
using System;
using System.Reflection;
using App;

namespace App.Friends
{
    public static class LightingPresets
    {
        /// <summary>
        /// Custom returns early so a colour the caller already holds is kept. An unexpected value
        /// is logged and also leaves mainColour unchanged.
        /// </summary>
        public static void ApplyColourSet(ColourSet colourSet, ref ColourRGB mainColour)
        {
            switch (colourSet)
            {
                case ColourSet.White:
                    mainColour = Colour.White;
                    break;

                case ColourSet.Yellow:
                    mainColour = new ColourRGB(1f, 0.996f, 0.91f).Desaturate(0.95f);
                    break;

                case ColourSet.Blue:
                    mainColour = new ColourRGB(0.85f, 0.89f, 1f);
                    break;

                case ColourSet.Red:
                    mainColour = new ColourRGB(1f, 0.92f, 0.9f);
                    break;

                case ColourSet.Custom:
                    return;

                default:
                    Log2.Error("Unexpected setting " + colourSet.ToString());
                    break;
            }
        }

        [Obfuscation(ApplyToMembers = false)]
        public class Options
        {
            [Obfuscation]
            public System System;
            [Obfuscation]
            public ColourSet ColourSet;
            [Obfuscation]
            public ColourRGB MainColour;
            [Obfuscation]
            public float DirectionalAmbientLevel;
            [Obfuscation]
            public float PointAmbientLevel;
            [Obfuscation]
            public float PointIntensity;
            [Obfuscation]
            public float PointYPos;
            [Obfuscation]
            public float PointHeight;

            /// <summary>
            /// Filling every field here means a new Options always holds a usable colour, which
            /// Validate would otherwise reject as black.
            /// </summary>
            public Options()
            {
                ResetToDefaults();
            }

            public void ResetToDefaults()
            {
                System = System.Point;
                ColourSet = ColourSet.Yellow;
                DirectionalAmbientLevel = 0.2f;
                PointAmbientLevel = 0.6f;
                PointIntensity = 1.2f;
                PointYPos = 0;
                PointHeight = 30;
                // Runs last because it reads the ColourSet just assigned, so the default Yellow
                // produces the derived colour rather than a leftover one.
                ApplyColourSet(ColourSet, ref MainColour);
            }

            public void Validate()
            {
                // Either condition restores every field, not just the faulty one.
                if (MainColour.Equals(Colour.Black) || PointIntensity < 0.1f)
                {
                    Log2.Error("Light options are not ok.");
                    ResetToDefaults();
                }
            }

            public override string ToString()
            {
                // MainColour is left out, so the colour only shows through ColourSet unless that
                // is Custom.
                return "Sys: " + System.ToString() + ", Col: " + ColourSet.ToString() + ", DA: " + DirectionalAmbientLevel.ToString() + ", PA: " + PointAmbientLevel.ToString() + ", PI: " + PointIntensity.ToString() +
                    ", PY: " + PointYPos.ToString() + ", PH: " + PointHeight.ToString();
            }
        }

        [Obfuscation]
        public enum ColourSet
        {
            White,
            Yellow,
            Blue,
            Red,
            Custom
        }

        [Obfuscation]
        public enum System
        {
            Directional,
            Point
        }
    }
}
