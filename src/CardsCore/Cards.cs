/*
 * Defines a partial class made of named integer, string and float constants and a large set of
 * fields, with four small methods that read or replace single fields. The integer and string
 * constants are public, while the phase constants and the float constants are private. Most fields
 * are internal, so any code in the same assembly can read and write them directly. The only logic
 * here is in the four methods: two return a field and two overwrite a handler field.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Engine;

namespace CardsCore
{
    [System.Reflection.ObfuscationAttribute(ApplyToMembers=false)]
    public partial class Cards
    {
        //Constants

        public const int SlotZero=0;
        /// <summary>
        /// Each Slot constant holds the integer its name spells, but the list is not in numeric
        /// order. The values 12 and 13 are held by MinDirLength and King2, which do not follow the
        /// Slot naming.
        /// </summary>
        public const int SlotOne=1;
        public const int SlotThree=3;
        public const int SlotFive=5;
        public const int SlotSeven=7;
        public const int SlotNine=9;
        public const int SlotEleven=11;
        public const int King2=13;
        public const int SlotFifteen=15;
        public const int SlotSeventeen=17;
        public const int SlotEight=8;
        public const int SlotTen=10;
        public const int MinDirLength=12;
        public const int SlotFourteen=14;
        public const int SlotSixteen=16;
        public const int SlotTwo=2;
        public const int SlotFour=4;
        public const int SlotSix=6;
        public const int SlotFiftySix=56;

        /// <summary>
        /// Every deck style name shares the "Desktop_" prefix. ImageExtension has no leading dot,
        /// so joining it to a file name needs a separating dot added.
        /// </summary>
        public const string DeckStyleDondorf2="Desktop_Dondorf2";
        public const string DeckStyleBelgian2="Desktop_Belgian2";
        public const string DeckStyleCeltic="Desktop_Celtic";
        public const string DeckStyleCircus="Desktop_Circus";
        public const string DeckStyleFrenchWine="Desktop_FrenchWine";
        public const string DeckStyleGerman="Desktop_German";
        public const string DeckStyleLithuanian="Desktop_Lithuanian";
        public const string DeckStyleCats2="Desktop_Cats2";
        public const string ImageExtension    ="jpg";

        /// <summary>
        /// The Pile values run from 0 to 11 with no gaps, and 16 sits apart from them. PileSixteen
        /// is listed first even though it is the largest.
        /// </summary>
        public const int PileSixteen=16;
        public const int PileZero=0;
        public const int PileOne=1;
        public const int PileTwo=2;
        public const int PileThree=3;
        public const int PileFour=4;
        public const int PileFive=5;
        public const int PileSix=6;
        public const int PileSeven=7;
        public const int PileEight=8;
        public const int PileNine=9;
        public const int PileTen=10;
        public const int PileEleven=11;

        public const int MaxStackDepth=4;
        public const int HandLimit=100;
        /// <summary>
        /// The phase values run from 0 to 6 with no gaps, one distinct integer per named phase.
        /// </summary>
        private const int PhaseIdle=0;
        private const int PhaseDealing=1;
        private const int PhaseWaiting=2;
        private const int PhaseCollecting=3;
        private const int PhaseFinished=4;
        private const int PhaseBlocked=5;
        private const int PhaseClosing=6;
        private const int MaxElementsPerType=50;
        private const int GridSize=32;

        /// <summary>
        /// The float constants come in pairs, either small and large or full and reduced. FadeStart
        /// (0.28) is larger than FadeEnd (0.17), so a value moving from start to end decreases.
        /// </summary>
        private const float BorderWidthSmall=0.1f;
        private const float BorderWidthLarge=0.27f;
        private const float ScaleFull=0.9f;
        private const float ScaleReduced=0.73f;
        private const float ShadowOffsetSmall=0.12f;
        private const float ShadowOffsetLarge=0.88f;
        private const float FadeStart=0.28f;
        private const float FadeEnd=0.17f;

        //Fields
        internal App.AppGame Clock;
        internal bool IsReady;
        internal bool IsVisible;
        internal Microsoft.Xna.Framework.Vector3 CardSize;
        internal Microsoft.Xna.Framework.Vector3 CardPadding;
        internal Microsoft.Xna.Framework.Vector3 Rotation;
        internal bool IsLocked;
        internal Core.ManagedTexture.TextureAlphaMode TextureLoadFlags;
        internal bool IsDirty2;
        internal Cards.Animator Animation;
        internal Cards.CardHandler Painter;
        /// <summary>
        /// Viewport is nullable, so reading Viewport.Value while it holds no value throws
        /// InvalidOperationException, and HasValue must be checked first.
        /// </summary>
        internal System.Nullable<Microsoft.Xna.Framework.Graphics.Viewport> Viewport;
        internal bool IsDirty3;
        internal float Opacity;
        internal bool HasShadow;
        internal float Depth;
        internal bool IsFlipped;
        internal bool IsHovered;
        internal float Speed;
        internal float Width;
        internal bool IsEnabled;
        internal float Height2;
        internal bool IsDragging;
        internal float Elevation;
        internal bool IsFaceUp;
        internal float Weight;
        internal float Friction;
        internal Engine.FloatHolder FrameTime;
        internal Cards.IndexHandler Motion;
        internal Cards.CardSlotChanged Cursor;
        internal int DefaultAnimation;
        internal float Alpha;
        internal bool IsBusy;
        internal float ArcHeight;
        internal Cards.CardGroupAction Outline;
        internal Cards.BorderStyle Border;
        internal bool FourColumns;
        internal int DeckIndex;
        internal bool IsSorted;
        internal string DecksPath;
        internal string Caption;
        internal string DeckDirName;
        internal short ElementTypeIndex;
        internal Cards.ElementFilterHandler ElementFilter;
        internal Cards.DeckChangeHandler DeckCallback;
        internal bool Initialised;
        internal bool IsLooping;
        internal bool CanSave;
        internal int StackSize;
        internal int Height;
        internal sbyte BlendMode;
        internal int ScaleOffset;
        internal bool IsDirty;
        internal sbyte Group;
        internal bool HasLayoutFile;
        internal int LayoutVariant;
        internal Core.ManagedTexture Canvas;
        internal Engine.ColourRGBA BaseColourTint;
        internal string PreviousPath;
        internal string Description;
        internal string DeckFolderPath;
        internal bool HasPicsFolder;
        internal float CardWidthScale;
        internal float CardHeightScale;
        internal float Bottom;
        internal float Right;
        internal Cards.PathResolver Anchor;
        internal Cards.PaddingInfo Padding;
        internal string Locale;
        internal Core.XModel DeckSideModel;
        /// <summary>
        /// Both texture arrays are null until something assigns them, so indexing them before that
        /// throws NullReferenceException.
        /// </summary>
        internal Core.ManagedTexture[] Cells;
        internal Core.ManagedTexture[] SuitTextures;
        internal bool IsPrimed;
        internal float Gravity;
        internal float Margin;
        internal float ShadowAlpha;
        internal byte ShadowOpacity;
        internal sbyte Level;
        internal Microsoft.Xna.Framework.Matrix BaseTransform;
        internal Cards.CardAction Controller;
        /// <summary>
        /// The public fields from here on can also be read and replaced from outside the assembly.
        /// </summary>
        public Cards.TextureNameResolver Hand;
        public Core.ManagedTexture AtlasTexture;
        public Engine.TexCoords[] SpriteCoords;
        public Core.ManagedTexture BackCard;
        public Core.ManagedTexture Shadow;
        public Core.ManagedTexture Highlight;
        public Core.ManagedTexture Frame;
        public Core.ManagedTexture Badge;
        public Core.ManagedTexture Icon;
        private bool hasCompleteHandler;
        private Cards.CompleteHandler completeHandler;
        public Cards.DeckInfo Deck;
        /// <summary>
        /// Decks and customDecks are null until assigned, so any Add or enumeration on them needs
        /// an assigned list.
        /// </summary>
        public System.Collections.Generic.List<Cards.DeckEntry> Decks;
        private System.Collections.Generic.List<Cards.DeckEntry> customDecks;
        private bool isRevealed;
        private App.DesktopHelper.SineWave PulseEffect;
        private Engine.ColourRGBA GlowColour;

        //Properties
        public App.AppGame GetLayout()
        {
            return Clock;
        }

        /// <summary>
        /// Returns CardSize, despite the method name. Vector3 is a struct, so the caller gets a
        /// copy, and changing it leaves the field untouched.
        /// </summary>
        public Microsoft.Xna.Framework.Vector3 GetPosition()
        {
            return CardSize;
        }

        /// <summary>
        /// Overwrites DeckCallback with the given handler, discarding any earlier one. Passing null
        /// clears the field.
        /// </summary>
        public void SetOption(Cards.DeckChangeHandler handler)
        {
            DeckCallback=handler;
        }
        /// <summary>
        /// Overwrites ElementFilter with the given handler, discarding any earlier one. Passing
        /// null clears the field.
        /// </summary>
        public void SetMode(Cards.ElementFilterHandler handler)
        {
            ElementFilter=handler;
        }
    }
}
