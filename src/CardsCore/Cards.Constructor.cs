/*
 * Builds a Cards object in one pass. It first creates fixed-size arrays and fills lookup tables of
 * card texture placements, deck names and option labels. It then allocates every texture slot
 * against the AppGame it was given. The six placement tables share one shape: fourteen sets each,
 * the same length as RankCounts and RankOffsetsY. Nothing is read from disk here; the textures are
 * only constructed and the sprite sheet is only named. Reset and Update run last, after every
 * array, texture and model in the constructor has been created.
 */
using App;
using Core;
using Engine;
using System.Collections.Generic;

namespace CardsCore
{
    public partial class Cards
    {
        /// <summary>
        /// Four slots, the same count as PlayerTricks, PlayerPoints and Animations. The constructor
        /// sizes this array but stores no element in it.
        /// </summary>
        internal AnimationEndHandler[] Hands;
        /// <summary>
        /// Four entries each. As with any new C# int array, every slot starts at zero.
        /// </summary>
        internal int[] PlayerTricks;
        internal int[] PlayerPoints;
        /// <summary>
        /// Fourteen entries each, matching the fourteen sets in every placement table. An index
        /// that is valid for one is valid for the other. Both arrays start filled with zeros.
        /// </summary>
        internal int[] RankCounts;
        internal int[] RankOffsetsY;
        /// <summary>
        /// Created by the same CardStyle(true) call as Layout but as a separate object, so changing
        /// one leaves the other as it is.
        /// </summary>
        internal CardStyle ActiveStyle;
        /// <summary>
        /// Four image slots each, left unset; this constructor loads no image into them.
        /// </summary>
        internal TgaImage[] SuitImages;
        internal TgaImage[] RankImages;
        /// <summary>
        /// Eleven slots, sized here and left unset.
        /// </summary>
        internal CardElement[] Elements;
        /// <summary>
        /// Public and not readonly, so outside code can replace the whole array. The constructor
        /// fills all four slots near its end, after the textures are created.
        /// </summary>
        public AnimationState[] Animations;
        /// <summary>
        /// Readonly, so each key is fixed once the constructor finishes. Each key is built from its
        /// own four-character string.
        /// </summary>
        public readonly ScreenId PrimaryKey;
        public readonly ScreenId SecondaryKey;
        public readonly ScreenId TertiaryKey;
        /// <summary>
        /// Readonly only stops the field from pointing at another array; callers can still
        /// overwrite single names inside it.
        /// </summary>
        public readonly string[] SpecialDeckNames;
        /// <summary>
        /// Eight names kept in alphabetical order, as the two names in SpecialDeckNames are.
        /// </summary>
        public readonly string[] AlternateDeckNames;
        /// <summary>
        /// Public and writable, unlike ActiveStyle. It starts as its own CardStyle(true) instance.
        /// </summary>
        public CardStyle Layout;
        /// <summary>
        /// Six slots, one per entry of OptionLabels. Not readonly, so the array itself can be
        /// swapped later.
        /// </summary>
        private Category[] Categories;
        /// <summary>
        /// Parallel to OptionSuffixes by index: both hold six strings, and slot n of one belongs
        /// with slot n of the other.
        /// </summary>
        private readonly string[] OptionLabels;
        private readonly string[] OptionSuffixes;
        /// <summary>
        /// Fourteen placement sets each. Set 0 and sets 11 to 13 are empty in every table; the
        /// constructor shows how the other sets are laid out.
        /// </summary>
        private readonly CardTexCoordSet[] PipLayoutDefault;
        private readonly CardTexCoordSet[] BaseLayouts;
        private readonly CardTexCoordSet[] PipLayoutAlt1;
        private readonly CardTexCoordSet[] PipLayoutAlt3;
        private readonly CardTexCoordSet[] PipLayoutAlt4;
        private readonly CardTexCoordSet[] CourtLayouts;
        /// <summary>
        /// Single sets of two corners given as plain numbers, not as CardBase and CardFace2 values.
        /// </summary>
        private readonly CardTexCoordSet FullFrame;
        private readonly CardTexCoordSet BottomIndexLayout;
        private readonly CardTexCoordSet CenterFrame;
        /// <summary>
        /// Holds only a file name. The constructor stores it but reads nothing from it.
        /// </summary>
        private string SpriteSheetPath;
        /// <summary>
        /// Sixteen cells that together cover a four-by-four grid in steps of 0.25.
        /// </summary>
        private readonly TexCoords[] CardSpaceCoords;
        /// <summary>
        /// Expects a non-null AppGame. It becomes Clock and is handed to every texture and to the
        /// model built here.
        /// </summary>
        public Cards(AppGame al)
        {
            // These sizes must agree with the loops that walk the arrays. The Animations loop near
            // the end counts to the literal 4, not to Animations.Length, so resizing that array
            // means changing the loop too.
            Hands = new AnimationEndHandler[4];
            PlayerTricks = new int[4];
            PlayerPoints = new int[4];
            // Both rank arrays cover indices 0 to 13.
            RankCounts = new int[14];
            RankOffsetsY = new int[14];
            ActiveStyle = new CardStyle(true);
            SuitImages = new TgaImage[4];
            RankImages = new TgaImage[4];
            Elements = new CardElement[11];
            // Each ScreenId is created once here and, being readonly, cannot be swapped
            // afterwards.
            PrimaryKey = new ScreenId("cEDK");
            SecondaryKey = new ScreenId("cCDK");
            TertiaryKey = new ScreenId("cEBK");
            Animations = new AnimationState[4];
            // Both deck-name lists are in alphabetical order; add new names in place to keep that
            // order.
            SpecialDeckNames = new string[] { "French Sea", "Ukrainian" };
            AlternateDeckNames = new string[] { "Belgian 2", "Cats 2", "Celtic", "Circus", "Dondorf 2", "French Wine", "German", "Lithuanian" };
            Layout = new CardStyle(true);
            // Six category slots, matching the six labels and suffixes on the next lines. The
            // slots stay unset here.
            Categories = new Category[6];
            // Labels and suffixes pair by position, but not always as plural and singular: slot 4
            // pairs Aces with " Aces", and slot 5 pairs Courts with " Jacks".
            OptionLabels = new string[] { "Shapes", "Bases", "Suits", "Ranks", "Aces", "Courts" };
            // Every suffix starts with a space, unlike the labels.
            OptionSuffixes = new string[] { " Shape", " Base", " Suits", " Ranks", " Aces", " Jacks" };
            // In this table, set n holds exactly n placements for n from 1 to 10; for example, set
            // 3 lists Two2 at Frame0, Two2 at Frame1 and Two2 at Frame3. Each placement pairs a
            // CardBase with a CardFace2 and a flag of 0 or 1. Within every set, the placements
            // flagged 0 come before those flagged 1.
            PipLayoutDefault = new CardTexCoordSet[] { new CardTexCoordSet { Coords = new CardTexCoord[0] }, new CardTexCoordSet { Coords = new CardTexCoord[] { new CardTexCoord(CardBase.Two2, CardFace2.Frame1, 0) } }, new CardTexCoordSet { Coords = new CardTexCoord[] { new CardTexCoord(CardBase.Two2, CardFace2.Frame0, 0), new CardTexCoord(CardBase.Two2, CardFace2.Frame3, 1) } }, new CardTexCoordSet { Coords = new CardTexCoord[] { new CardTexCoord(CardBase.Two2, CardFace2.Frame0, 0), new CardTexCoord(CardBase.Two2, CardFace2.Frame1, 0), new CardTexCoord(CardBase.Two2, CardFace2.Frame3, 1) } }, new CardTexCoordSet { Coords = new CardTexCoord[] { new CardTexCoord(CardBase.Ace2, CardFace2.Frame0, 0), new CardTexCoord(CardBase.Three2, CardFace2.Frame0, 0), new CardTexCoord(CardBase.Ace2, CardFace2.Frame3, 1), new CardTexCoord(CardBase.Three2, CardFace2.Frame3, 1) } }, new CardTexCoordSet { Coords = new CardTexCoord[] { new CardTexCoord(CardBase.Ace2, CardFace2.Frame0, 0), new CardTexCoord(CardBase.Three2, CardFace2.Frame0, 0), new CardTexCoord(CardBase.Two2, CardFace2.Frame1, 0), new CardTexCoord(CardBase.Ace2, CardFace2.Frame3, 1), new CardTexCoord(CardBase.Three2, CardFace2.Frame3, 1) } }, new CardTexCoordSet { Coords = new CardTexCoord[] { new CardTexCoord(CardBase.Ace2, CardFace2.Frame0, 0), new CardTexCoord(CardBase.Three2, CardFace2.Frame0, 0), new CardTexCoord(CardBase.Ace2, CardFace2.Frame1, 0), new CardTexCoord(CardBase.Three2, CardFace2.Frame1, 0), new CardTexCoord(CardBase.Ace2, CardFace2.Frame3, 1), new CardTexCoord(CardBase.Three2, CardFace2.Frame3, 1) } }, new CardTexCoordSet { Coords = new CardTexCoord[] { new CardTexCoord(CardBase.Ace2, CardFace2.Frame4, 0), new CardTexCoord(CardBase.Three2, CardFace2.Frame4, 0), new CardTexCoord(CardBase.Two2, CardFace2.Frame5, 0), new CardTexCoord(CardBase.Ace2, CardFace2.Frame6, 0), new CardTexCoord(CardBase.Three2, CardFace2.Frame6, 0), new CardTexCoord(CardBase.Ace2, CardFace2.Frame8, 1), new CardTexCoord(CardBase.Three2, CardFace2.Frame8, 1) } }, new CardTexCoordSet { Coords = new CardTexCoord[] { new CardTexCoord(CardBase.Ace2, CardFace2.Frame4, 0), new CardTexCoord(CardBase.Three2, CardFace2.Frame4, 0), new CardTexCoord(CardBase.Two2, CardFace2.Frame5, 0), new CardTexCoord(CardBase.Ace2, CardFace2.Frame6, 0), new CardTexCoord(CardBase.Three2, CardFace2.Frame6, 0), new CardTexCoord(CardBase.Two2, CardFace2.Frame7, 1), new CardTexCoord(CardBase.Ace2, CardFace2.Frame8, 1), new CardTexCoord(CardBase.Three2, CardFace2.Frame8, 1) } }, new CardTexCoordSet { Coords = new CardTexCoord[] { new CardTexCoord(CardBase.Ace2, CardFace2.Frame9, 0), new CardTexCoord(CardBase.Three2, CardFace2.Frame9, 0), new CardTexCoord(CardBase.Ace2, CardFace2.Frame11, 0), new CardTexCoord(CardBase.Three2, CardFace2.Frame11, 0), new CardTexCoord(CardBase.Two2, CardFace2.Frame1, 0), new CardTexCoord(CardBase.Ace2, CardFace2.Frame12, 1), new CardTexCoord(CardBase.Three2, CardFace2.Frame12, 1), new CardTexCoord(CardBase.Ace2, CardFace2.Frame14, 1), new CardTexCoord(CardBase.Three2, CardFace2.Frame14, 1) } }, new CardTexCoordSet { Coords = new CardTexCoord[] { new CardTexCoord(CardBase.Ace2, CardFace2.Frame9, 0), new CardTexCoord(CardBase.Three2, CardFace2.Frame9, 0), new CardTexCoord(CardBase.Two2, CardFace2.Frame10, 0), new CardTexCoord(CardBase.Ace2, CardFace2.Frame11, 0), new CardTexCoord(CardBase.Three2, CardFace2.Frame11, 0), new CardTexCoord(CardBase.Ace2, CardFace2.Frame12, 1), new CardTexCoord(CardBase.Three2, CardFace2.Frame12, 1), new CardTexCoord(CardBase.Two2, CardFace2.Frame13, 1), new CardTexCoord(CardBase.Ace2, CardFace2.Frame14, 1), new CardTexCoord(CardBase.Three2, CardFace2.Frame14, 1) } }, new CardTexCoordSet { Coords = new CardTexCoord[0] }, new CardTexCoordSet { Coords = new CardTexCoord[0] }, new CardTexCoordSet { Coords = new CardTexCoord[0] } };
            // Sets 7 to 10 list the same placements as sets 7 to 10 of PipLayoutDefault, and set 5
            // matches set 5 of PipLayoutAlt3. Every set is still a new object, so editing one
            // table leaves the others unchanged. Set n again holds n placements for n from 1 to
            // 10.
            BaseLayouts = new CardTexCoordSet[] { new CardTexCoordSet { Coords = new CardTexCoord[0] }, new CardTexCoordSet { Coords = new CardTexCoord[] { new CardTexCoord(CardBase.Two2, CardFace2.Frame1, 0) } }, new CardTexCoordSet { Coords = new CardTexCoord[] { new CardTexCoord(CardBase.Two2, CardFace2.Frame5, 0), new CardTexCoord(CardBase.Two2, CardFace2.Frame7, 1) } }, new CardTexCoordSet { Coords = new CardTexCoord[] { new CardTexCoord(CardBase.Two2, CardFace2.Frame15, 0), new CardTexCoord(CardBase.Two2, CardFace2.Frame1, 0), new CardTexCoord(CardBase.Two2, CardFace2.Frame18, 1) } }, new CardTexCoordSet { Coords = new CardTexCoord[] { new CardTexCoord(CardBase.Blank2, CardFace2.Frame5, 0), new CardTexCoord(CardBase.Custom3, CardFace2.Frame5, 0), new CardTexCoord(CardBase.Blank2, CardFace2.Frame7, 1), new CardTexCoord(CardBase.Custom3, CardFace2.Frame7, 1) } }, new CardTexCoordSet { Coords = new CardTexCoord[] { new CardTexCoord(CardBase.Blank2, CardFace2.Frame15, 0), new CardTexCoord(CardBase.Custom3, CardFace2.Frame15, 0), new CardTexCoord(CardBase.Two2, CardFace2.Frame1, 0), new CardTexCoord(CardBase.Blank2, CardFace2.Frame18, 1), new CardTexCoord(CardBase.Custom3, CardFace2.Frame18, 1) } }, new CardTexCoordSet { Coords = new CardTexCoord[] { new CardTexCoord(CardBase.Custom12, CardFace2.Frame0, 0), new CardTexCoord(CardBase.Custom3, CardFace2.Frame0, 0), new CardTexCoord(CardBase.Custom12, CardFace2.Frame1, 0), new CardTexCoord(CardBase.Custom3, CardFace2.Frame1, 0), new CardTexCoord(CardBase.Custom12, CardFace2.Frame3, 1), new CardTexCoord(CardBase.Custom3, CardFace2.Frame3, 1) } }, new CardTexCoordSet { Coords = new CardTexCoord[] { new CardTexCoord(CardBase.Ace2, CardFace2.Frame4, 0), new CardTexCoord(CardBase.Three2, CardFace2.Frame4, 0), new CardTexCoord(CardBase.Two2, CardFace2.Frame5, 0), new CardTexCoord(CardBase.Ace2, CardFace2.Frame6, 0), new CardTexCoord(CardBase.Three2, CardFace2.Frame6, 0), new CardTexCoord(CardBase.Ace2, CardFace2.Frame8, 1), new CardTexCoord(CardBase.Three2, CardFace2.Frame8, 1) } }, new CardTexCoordSet { Coords = new CardTexCoord[] { new CardTexCoord(CardBase.Ace2, CardFace2.Frame4, 0), new CardTexCoord(CardBase.Three2, CardFace2.Frame4, 0), new CardTexCoord(CardBase.Two2, CardFace2.Frame5, 0), new CardTexCoord(CardBase.Ace2, CardFace2.Frame6, 0), new CardTexCoord(CardBase.Three2, CardFace2.Frame6, 0), new CardTexCoord(CardBase.Two2, CardFace2.Frame7, 1), new CardTexCoord(CardBase.Ace2, CardFace2.Frame8, 1), new CardTexCoord(CardBase.Three2, CardFace2.Frame8, 1) } }, new CardTexCoordSet { Coords = new CardTexCoord[] { new CardTexCoord(CardBase.Ace2, CardFace2.Frame9, 0), new CardTexCoord(CardBase.Three2, CardFace2.Frame9, 0), new CardTexCoord(CardBase.Ace2, CardFace2.Frame11, 0), new CardTexCoord(CardBase.Three2, CardFace2.Frame11, 0), new CardTexCoord(CardBase.Two2, CardFace2.Frame1, 0), new CardTexCoord(CardBase.Ace2, CardFace2.Frame12, 1), new CardTexCoord(CardBase.Three2, CardFace2.Frame12, 1), new CardTexCoord(CardBase.Ace2, CardFace2.Frame14, 1), new CardTexCoord(CardBase.Three2, CardFace2.Frame14, 1) } }, new CardTexCoordSet { Coords = new CardTexCoord[] { new CardTexCoord(CardBase.Ace2, CardFace2.Frame9, 0), new CardTexCoord(CardBase.Three2, CardFace2.Frame9, 0), new CardTexCoord(CardBase.Two2, CardFace2.Frame10, 0), new CardTexCoord(CardBase.Ace2, CardFace2.Frame11, 0), new CardTexCoord(CardBase.Three2, CardFace2.Frame11, 0), new CardTexCoord(CardBase.Ace2, CardFace2.Frame12, 1), new CardTexCoord(CardBase.Three2, CardFace2.Frame12, 1), new CardTexCoord(CardBase.Two2, CardFace2.Frame13, 1), new CardTexCoord(CardBase.Ace2, CardFace2.Frame14, 1), new CardTexCoord(CardBase.Three2, CardFace2.Frame14, 1) } }, new CardTexCoordSet { Coords = new CardTexCoord[0] }, new CardTexCoordSet { Coords = new CardTexCoord[0] }, new CardTexCoordSet { Coords = new CardTexCoord[0] } };
            // Sets 7 to 10 match those of PipLayoutAlt3, and sets 7 and 8 also match
            // PipLayoutAlt4. The lower sets differ: set 2 here uses Ace2 and Three2 at Frame1,
            // both flagged 0, where PipLayoutDefault uses Two2 at Frame0 and Frame3.
            PipLayoutAlt1 = new CardTexCoordSet[] { new CardTexCoordSet { Coords = new CardTexCoord[0] }, new CardTexCoordSet { Coords = new CardTexCoord[] { new CardTexCoord(CardBase.Two2, CardFace2.Frame1, 0) } }, new CardTexCoordSet { Coords = new CardTexCoord[] { new CardTexCoord(CardBase.Ace2, CardFace2.Frame1, 0), new CardTexCoord(CardBase.Three2, CardFace2.Frame1, 0) } }, new CardTexCoordSet { Coords = new CardTexCoord[] { new CardTexCoord(CardBase.Ace2, CardFace2.Frame1, 0), new CardTexCoord(CardBase.Two2, CardFace2.Frame1, 0), new CardTexCoord(CardBase.Three2, CardFace2.Frame1, 0) } }, new CardTexCoordSet { Coords = new CardTexCoord[] { new CardTexCoord(CardBase.Ace2, CardFace2.Frame0, 0), new CardTexCoord(CardBase.Three2, CardFace2.Frame0, 0), new CardTexCoord(CardBase.Ace2, CardFace2.Frame3, 1), new CardTexCoord(CardBase.Three2, CardFace2.Frame3, 1) } }, new CardTexCoordSet { Coords = new CardTexCoord[] { new CardTexCoord(CardBase.Ace2, CardFace2.Frame0, 0), new CardTexCoord(CardBase.Three2, CardFace2.Frame0, 0), new CardTexCoord(CardBase.Two2, CardFace2.Frame1, 0), new CardTexCoord(CardBase.Ace2, CardFace2.Frame3, 1), new CardTexCoord(CardBase.Three2, CardFace2.Frame3, 1) } }, new CardTexCoordSet { Coords = new CardTexCoord[] { new CardTexCoord(CardBase.Ace2, CardFace2.Frame0, 0), new CardTexCoord(CardBase.Two2, CardFace2.Frame0, 0), new CardTexCoord(CardBase.Three2, CardFace2.Frame0, 0), new CardTexCoord(CardBase.Ace2, CardFace2.Frame3, 1), new CardTexCoord(CardBase.Two2, CardFace2.Frame3, 1), new CardTexCoord(CardBase.Three2, CardFace2.Frame3, 1) } }, new CardTexCoordSet { Coords = new CardTexCoord[] { new CardTexCoord(CardBase.Four2, CardFace2.Frame0, 0), new CardTexCoord(CardBase.Two2, CardFace2.Frame0, 0), new CardTexCoord(CardBase.Eight2, CardFace2.Frame0, 0), new CardTexCoord(CardBase.Five2, CardFace2.Frame1, 0), new CardTexCoord(CardBase.Four2, CardFace2.Frame3, 1), new CardTexCoord(CardBase.Two2, CardFace2.Frame3, 1), new CardTexCoord(CardBase.Eight2, CardFace2.Frame3, 1) } }, new CardTexCoordSet { Coords = new CardTexCoord[] { new CardTexCoord(CardBase.Four2, CardFace2.Frame0, 0), new CardTexCoord(CardBase.Two2, CardFace2.Frame0, 0), new CardTexCoord(CardBase.Eight2, CardFace2.Frame0, 0), new CardTexCoord(CardBase.Five2, CardFace2.Frame1, 0), new CardTexCoord(CardBase.Seven2, CardFace2.Frame1, 0), new CardTexCoord(CardBase.Four2, CardFace2.Frame3, 1), new CardTexCoord(CardBase.Two2, CardFace2.Frame3, 1), new CardTexCoord(CardBase.Eight2, CardFace2.Frame3, 1) } }, new CardTexCoordSet { Coords = new CardTexCoord[] { new CardTexCoord(CardBase.Nine2, CardFace2.Frame0, 0), new CardTexCoord(CardBase.Jack2, CardFace2.Frame0, 0), new CardTexCoord(CardBase.Queen2, CardFace2.Frame0, 0), new CardTexCoord(CardBase.Joker, CardFace2.Frame0, 0), new CardTexCoord(CardBase.Two2, CardFace2.Frame1, 0), new CardTexCoord(CardBase.Nine2, CardFace2.Frame3, 1), new CardTexCoord(CardBase.Jack2, CardFace2.Frame3, 1), new CardTexCoord(CardBase.Queen2, CardFace2.Frame3, 1), new CardTexCoord(CardBase.Joker, CardFace2.Frame3, 1) } }, new CardTexCoordSet { Coords = new CardTexCoord[] { new CardTexCoord(CardBase.Nine2, CardFace2.Frame0, 0), new CardTexCoord(CardBase.Jack2, CardFace2.Frame0, 0), new CardTexCoord(CardBase.Queen2, CardFace2.Frame0, 0), new CardTexCoord(CardBase.Joker, CardFace2.Frame0, 0), new CardTexCoord(CardBase.Ten2, CardFace2.Frame1, 0), new CardTexCoord(CardBase.King3, CardFace2.Frame1, 0), new CardTexCoord(CardBase.Nine2, CardFace2.Frame3, 1), new CardTexCoord(CardBase.Jack2, CardFace2.Frame3, 1), new CardTexCoord(CardBase.Queen2, CardFace2.Frame3, 1), new CardTexCoord(CardBase.Joker, CardFace2.Frame3, 1) } }, new CardTexCoordSet { Coords = new CardTexCoord[0] }, new CardTexCoordSet { Coords = new CardTexCoord[0] }, new CardTexCoordSet { Coords = new CardTexCoord[0] } };
            // Sets 5 and 6 match sets 5 and 6 of PipLayoutAlt4. Set 2 pairs Five2 and Seven2 at
            // Frame1, both flagged 0. Set n holds n placements for n from 1 to 10.
            PipLayoutAlt3 = new CardTexCoordSet[] { new CardTexCoordSet { Coords = new CardTexCoord[0] }, new CardTexCoordSet { Coords = new CardTexCoord[] { new CardTexCoord(CardBase.Two2, CardFace2.Frame1, 0) } }, new CardTexCoordSet { Coords = new CardTexCoord[] { new CardTexCoord(CardBase.Five2, CardFace2.Frame1, 0), new CardTexCoord(CardBase.Seven2, CardFace2.Frame1, 0) } }, new CardTexCoordSet { Coords = new CardTexCoord[] { new CardTexCoord(CardBase.Blank2, CardFace2.Frame1, 0), new CardTexCoord(CardBase.Two2, CardFace2.Frame1, 0), new CardTexCoord(CardBase.Custom3, CardFace2.Frame1, 0) } }, new CardTexCoordSet { Coords = new CardTexCoord[] { new CardTexCoord(CardBase.Five2, CardFace2.Frame15, 0), new CardTexCoord(CardBase.Seven2, CardFace2.Frame15, 0), new CardTexCoord(CardBase.Five2, CardFace2.Frame18, 1), new CardTexCoord(CardBase.Seven2, CardFace2.Frame18, 1) } }, new CardTexCoordSet { Coords = new CardTexCoord[] { new CardTexCoord(CardBase.Blank2, CardFace2.Frame15, 0), new CardTexCoord(CardBase.Custom3, CardFace2.Frame15, 0), new CardTexCoord(CardBase.Two2, CardFace2.Frame1, 0), new CardTexCoord(CardBase.Blank2, CardFace2.Frame18, 1), new CardTexCoord(CardBase.Custom3, CardFace2.Frame18, 1) } }, new CardTexCoordSet { Coords = new CardTexCoord[] { new CardTexCoord(CardBase.Blank2, CardFace2.Frame15, 0), new CardTexCoord(CardBase.Two2, CardFace2.Frame15, 0), new CardTexCoord(CardBase.Custom3, CardFace2.Frame15, 0), new CardTexCoord(CardBase.Blank2, CardFace2.Frame18, 1), new CardTexCoord(CardBase.Two2, CardFace2.Frame18, 1), new CardTexCoord(CardBase.Custom3, CardFace2.Frame18, 1) } }, new CardTexCoordSet { Coords = new CardTexCoord[] { new CardTexCoord(CardBase.Four2, CardFace2.Frame0, 0), new CardTexCoord(CardBase.Two2, CardFace2.Frame0, 0), new CardTexCoord(CardBase.Eight2, CardFace2.Frame0, 0), new CardTexCoord(CardBase.Five2, CardFace2.Frame1, 0), new CardTexCoord(CardBase.Four2, CardFace2.Frame3, 1), new CardTexCoord(CardBase.Two2, CardFace2.Frame3, 1), new CardTexCoord(CardBase.Eight2, CardFace2.Frame3, 1) } }, new CardTexCoordSet { Coords = new CardTexCoord[] { new CardTexCoord(CardBase.Four2, CardFace2.Frame0, 0), new CardTexCoord(CardBase.Two2, CardFace2.Frame0, 0), new CardTexCoord(CardBase.Eight2, CardFace2.Frame0, 0), new CardTexCoord(CardBase.Five2, CardFace2.Frame1, 0), new CardTexCoord(CardBase.Seven2, CardFace2.Frame1, 0), new CardTexCoord(CardBase.Four2, CardFace2.Frame3, 1), new CardTexCoord(CardBase.Two2, CardFace2.Frame3, 1), new CardTexCoord(CardBase.Eight2, CardFace2.Frame3, 1) } }, new CardTexCoordSet { Coords = new CardTexCoord[] { new CardTexCoord(CardBase.Nine2, CardFace2.Frame0, 0), new CardTexCoord(CardBase.Jack2, CardFace2.Frame0, 0), new CardTexCoord(CardBase.Queen2, CardFace2.Frame0, 0), new CardTexCoord(CardBase.Joker, CardFace2.Frame0, 0), new CardTexCoord(CardBase.Two2, CardFace2.Frame1, 0), new CardTexCoord(CardBase.Nine2, CardFace2.Frame3, 1), new CardTexCoord(CardBase.Jack2, CardFace2.Frame3, 1), new CardTexCoord(CardBase.Queen2, CardFace2.Frame3, 1), new CardTexCoord(CardBase.Joker, CardFace2.Frame3, 1) } }, new CardTexCoordSet { Coords = new CardTexCoord[] { new CardTexCoord(CardBase.Nine2, CardFace2.Frame0, 0), new CardTexCoord(CardBase.Jack2, CardFace2.Frame0, 0), new CardTexCoord(CardBase.Queen2, CardFace2.Frame0, 0), new CardTexCoord(CardBase.Joker, CardFace2.Frame0, 0), new CardTexCoord(CardBase.Ten2, CardFace2.Frame1, 0), new CardTexCoord(CardBase.King3, CardFace2.Frame1, 0), new CardTexCoord(CardBase.Nine2, CardFace2.Frame3, 1), new CardTexCoord(CardBase.Jack2, CardFace2.Frame3, 1), new CardTexCoord(CardBase.Queen2, CardFace2.Frame3, 1), new CardTexCoord(CardBase.Joker, CardFace2.Frame3, 1) } }, new CardTexCoordSet { Coords = new CardTexCoord[0] }, new CardTexCoordSet { Coords = new CardTexCoord[0] }, new CardTexCoordSet { Coords = new CardTexCoord[0] } };
            // Set 3 splits its bases by flag: Two2 at Frame15 is flagged 0, then Five2 and Seven2
            // at Frame18 are flagged 1. Within this table, only sets 9 and 10 use Frame2.
            PipLayoutAlt4 = new CardTexCoordSet[] { new CardTexCoordSet { Coords = new CardTexCoord[0] }, new CardTexCoordSet { Coords = new CardTexCoord[] { new CardTexCoord(CardBase.Two2, CardFace2.Frame1, 0) } }, new CardTexCoordSet { Coords = new CardTexCoord[] { new CardTexCoord(CardBase.Two2, CardFace2.Frame15, 0), new CardTexCoord(CardBase.Two2, CardFace2.Frame18, 1) } }, new CardTexCoordSet { Coords = new CardTexCoord[] { new CardTexCoord(CardBase.Two2, CardFace2.Frame15, 0), new CardTexCoord(CardBase.Five2, CardFace2.Frame18, 1), new CardTexCoord(CardBase.Seven2, CardFace2.Frame18, 1) } }, new CardTexCoordSet { Coords = new CardTexCoord[] { new CardTexCoord(CardBase.Five2, CardFace2.Frame15, 0), new CardTexCoord(CardBase.Seven2, CardFace2.Frame15, 0), new CardTexCoord(CardBase.Five2, CardFace2.Frame18, 1), new CardTexCoord(CardBase.Seven2, CardFace2.Frame18, 1) } }, new CardTexCoordSet { Coords = new CardTexCoord[] { new CardTexCoord(CardBase.Blank2, CardFace2.Frame15, 0), new CardTexCoord(CardBase.Custom3, CardFace2.Frame15, 0), new CardTexCoord(CardBase.Two2, CardFace2.Frame1, 0), new CardTexCoord(CardBase.Blank2, CardFace2.Frame18, 1), new CardTexCoord(CardBase.Custom3, CardFace2.Frame18, 1) } }, new CardTexCoordSet { Coords = new CardTexCoord[] { new CardTexCoord(CardBase.Blank2, CardFace2.Frame15, 0), new CardTexCoord(CardBase.Two2, CardFace2.Frame15, 0), new CardTexCoord(CardBase.Custom3, CardFace2.Frame15, 0), new CardTexCoord(CardBase.Blank2, CardFace2.Frame18, 1), new CardTexCoord(CardBase.Two2, CardFace2.Frame18, 1), new CardTexCoord(CardBase.Custom3, CardFace2.Frame18, 1) } }, new CardTexCoordSet { Coords = new CardTexCoord[] { new CardTexCoord(CardBase.Four2, CardFace2.Frame0, 0), new CardTexCoord(CardBase.Two2, CardFace2.Frame0, 0), new CardTexCoord(CardBase.Eight2, CardFace2.Frame0, 0), new CardTexCoord(CardBase.Five2, CardFace2.Frame1, 0), new CardTexCoord(CardBase.Four2, CardFace2.Frame3, 1), new CardTexCoord(CardBase.Two2, CardFace2.Frame3, 1), new CardTexCoord(CardBase.Eight2, CardFace2.Frame3, 1) } }, new CardTexCoordSet { Coords = new CardTexCoord[] { new CardTexCoord(CardBase.Four2, CardFace2.Frame0, 0), new CardTexCoord(CardBase.Two2, CardFace2.Frame0, 0), new CardTexCoord(CardBase.Eight2, CardFace2.Frame0, 0), new CardTexCoord(CardBase.Five2, CardFace2.Frame1, 0), new CardTexCoord(CardBase.Seven2, CardFace2.Frame1, 0), new CardTexCoord(CardBase.Four2, CardFace2.Frame3, 1), new CardTexCoord(CardBase.Two2, CardFace2.Frame3, 1), new CardTexCoord(CardBase.Eight2, CardFace2.Frame3, 1) } }, new CardTexCoordSet { Coords = new CardTexCoord[] { new CardTexCoord(CardBase.Blank2, CardFace2.Frame0, 0), new CardTexCoord(CardBase.Two2, CardFace2.Frame0, 0), new CardTexCoord(CardBase.Custom3, CardFace2.Frame0, 0), new CardTexCoord(CardBase.Ace2, CardFace2.Frame2, 0), new CardTexCoord(CardBase.Jack2, CardFace2.Frame2, 0), new CardTexCoord(CardBase.Three2, CardFace2.Frame2, 0), new CardTexCoord(CardBase.Blank2, CardFace2.Frame3, 1), new CardTexCoord(CardBase.Two2, CardFace2.Frame3, 1), new CardTexCoord(CardBase.Custom3, CardFace2.Frame3, 1) } }, new CardTexCoordSet { Coords = new CardTexCoord[] { new CardTexCoord(CardBase.Blank2, CardFace2.Frame0, 0), new CardTexCoord(CardBase.Two2, CardFace2.Frame0, 0), new CardTexCoord(CardBase.Custom3, CardFace2.Frame0, 0), new CardTexCoord(CardBase.Ace2, CardFace2.Frame2, 0), new CardTexCoord(CardBase.Jack2, CardFace2.Frame2, 0), new CardTexCoord(CardBase.Queen2, CardFace2.Frame2, 0), new CardTexCoord(CardBase.Three2, CardFace2.Frame2, 0), new CardTexCoord(CardBase.Blank2, CardFace2.Frame3, 1), new CardTexCoord(CardBase.Two2, CardFace2.Frame3, 1), new CardTexCoord(CardBase.Custom3, CardFace2.Frame3, 1) } }, new CardTexCoordSet { Coords = new CardTexCoord[0] }, new CardTexCoordSet { Coords = new CardTexCoord[0] }, new CardTexCoordSet { Coords = new CardTexCoord[0] } };
            // Here the placement count does not follow the index. Sets 1 to 10 each hold the
            // single placement Two2 at Frame1, while set 0 and sets 11 to 13 are empty.
            CourtLayouts = new CardTexCoordSet[] { new CardTexCoordSet { Coords = new CardTexCoord[0] }, new CardTexCoordSet { Coords = new CardTexCoord[] { new CardTexCoord(CardBase.Two2, CardFace2.Frame1, 0) } }, new CardTexCoordSet { Coords = new CardTexCoord[] { new CardTexCoord(CardBase.Two2, CardFace2.Frame1, 0) } }, new CardTexCoordSet { Coords = new CardTexCoord[] { new CardTexCoord(CardBase.Two2, CardFace2.Frame1, 0) } }, new CardTexCoordSet { Coords = new CardTexCoord[] { new CardTexCoord(CardBase.Two2, CardFace2.Frame1, 0) } }, new CardTexCoordSet { Coords = new CardTexCoord[] { new CardTexCoord(CardBase.Two2, CardFace2.Frame1, 0) } }, new CardTexCoordSet { Coords = new CardTexCoord[] { new CardTexCoord(CardBase.Two2, CardFace2.Frame1, 0) } }, new CardTexCoordSet { Coords = new CardTexCoord[] { new CardTexCoord(CardBase.Two2, CardFace2.Frame1, 0) } }, new CardTexCoordSet { Coords = new CardTexCoord[] { new CardTexCoord(CardBase.Two2, CardFace2.Frame1, 0) } }, new CardTexCoordSet { Coords = new CardTexCoord[] { new CardTexCoord(CardBase.Two2, CardFace2.Frame1, 0) } }, new CardTexCoordSet { Coords = new CardTexCoord[] { new CardTexCoord(CardBase.Two2, CardFace2.Frame1, 0) } }, new CardTexCoordSet { Coords = new CardTexCoord[0] }, new CardTexCoordSet { Coords = new CardTexCoord[0] }, new CardTexCoordSet { Coords = new CardTexCoord[0] } };
            // Each of these three sets gives two corners, flagged 0 and 1, and both number pairs
            // are symmetric about 0.5. Here 0.1 and 0.9 sum to 1, as do 0.27 and 0.73, giving
            // spans of 0.8 and 0.46 centred on the middle.
            FullFrame = new CardTexCoordSet { Coords = new CardTexCoord[] { new CardTexCoord(0.1f, 0.27f, 0), new CardTexCoord(0.9f, 0.73f, 1) } };
            // Same centre with a larger second span: 0.12 to 0.88 gives 0.76, while the first span
            // stays at 0.8.
            BottomIndexLayout = new CardTexCoordSet { Coords = new CardTexCoord[] { new CardTexCoord(0.1f, 0.12f, 0), new CardTexCoord(0.9f, 0.88f, 1) } };
            // The narrowest of the three on the first pair, 0.28 to 0.72 for a span of 0.44. The
            // second pair runs 0.17 to 0.83, a span of 0.66.
            CenterFrame = new CardTexCoordSet { Coords = new CardTexCoord[] { new CardTexCoord(0.28f, 0.17f, 0), new CardTexCoord(0.72f, 0.83f, 1) } };
            // Stored as a bare file name with no folder; nothing is read from it here.
            SpriteSheetPath = "RanksAndSuits.tga";
            // In each entry, the third and fourth values are the first and second plus 0.25.
            // Entries 1 to 15 walk the grid row by row: entry 1 starts at 0,0 and entry 5 at
            // 0,0.25. Entry 0 starts at 0.25,0.75, which would fall between entries 13 and 14 in
            // row order. It is moved to the front instead, so entry 13 starts at 0,0.75 and entry
            // 14 at 0.5,0.75.
            CardSpaceCoords = new TexCoords[] { new TexCoords(0.25f, 0.75f, 0.5f, 1f), new TexCoords(0f, 0f, 0.25f, 0.25f), new TexCoords(0.25f, 0f, 0.5f, 0.25f), new TexCoords(0.5f, 0f, 0.75f, 0.25f), new TexCoords(0.75f, 0f, 1f, 0.25f), new TexCoords(0f, 0.25f, 0.25f, 0.5f), new TexCoords(0.25f, 0.25f, 0.5f, 0.5f), new TexCoords(0.5f, 0.25f, 0.75f, 0.5f), new TexCoords(0.75f, 0.25f, 1f, 0.5f), new TexCoords(0f, 0.5f, 0.25f, 0.75f), new TexCoords(0.25f, 0.5f, 0.5f, 0.75f), new TexCoords(0.5f, 0.5f, 0.75f, 0.75f), new TexCoords(0.75f, 0.5f, 1f, 0.75f), new TexCoords(0f, 0.75f, 0.25f, 1f), new TexCoords(0.5f, 0.75f, 0.75f, 1f), new TexCoords(0.75f, 0.75f, 1f, 1f) };
            // The check runs after the lookup tables are built but before al is stored or passed
            // on. A null AppGame is therefore reported before any texture is constructed around
            // it.
            Log2.Assert(al != null, "No program");
            // Every ManagedTexture and the XModel below receive Clock, so this assignment must
            // stay ahead of them.
            Clock = al;
            // Cells and SpriteCoords are both sized by SlotFiftySix, so they stay parallel by
            // index. Each fill loop runs to its array's Length, so every slot holds an object
            // after construction.
            Cells = new ManagedTexture[SlotFiftySix];
            for (var i = 0; i < Cells.Length; i++)
                Cells[i] = new ManagedTexture(Clock, null, false);
            // Sized by a separate constant, SlotSeventeen, and filled the same way as Cells.
            SuitTextures = new ManagedTexture[SlotSeventeen];
            for (var i = 0; i < SuitTextures.Length; i++)
                SuitTextures[i] = new ManagedTexture(Clock, null, false);
            // Every texture in the constructor is created with the same three arguments, Clock,
            // null and false, so they all start alike and none has content loaded here.
            Canvas = new ManagedTexture(Clock, null, false);
            AtlasTexture = new ManagedTexture(Clock, null, false);
            // One TexCoords per Cells slot, each made with the parameterless constructor.
            SpriteCoords = new TexCoords[SlotFiftySix];
            for (var i = 0; i < SpriteCoords.Length; i++)
                SpriteCoords[i] = new TexCoords();
            BackCard = new ManagedTexture(Clock, null, false);
            Shadow = new ManagedTexture(Clock, null, false);
            Highlight = new ManagedTexture(Clock, null, false);
            Frame = new ManagedTexture(Clock, null, false);
            Badge = new ManagedTexture(Clock, null, false);
            Icon = new ManagedTexture(Clock, null, false);
            // Starts as an empty list rather than null.
            Decks = new List<DeckEntry>();
            // Counts to the literal 4, which must equal the length Animations was given. Each slot
            // gets its own AnimationState(0) object.
            for (var i = 0; i < 4; i++)
                Animations[i] = new AnimationState(0);
            // Built against Clock, like the textures above.
            DeckSideModel = new XModel(Clock);
            // Reset and then Update run last, once every array, texture and model above exists.
            // Moving either call earlier would run it while some of these fields are still
            // unassigned.
            Reset();
            Update();
        }
    }
}
