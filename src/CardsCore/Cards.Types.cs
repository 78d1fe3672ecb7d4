/*
 * Declares the types shared across the Cards class: enums for ranks, suits, card spaces, file and
 * path kinds and deck styles, plain data holders for card styles and animation slots, delegate
 * signatures, and DeckEntry, which locates and checks a deck's folder and settings file. Most
 * types only carry data; the logic sits in CardStyle.GetSuitValue, the AnimationState constructor,
 * DeckEntry and CardTexCoord. DeckEntry's checks run as a chain: Validate rejects built-in decks,
 * gets the folder from GetDeckPath and confirms it exists, and only then calls CheckSettings,
 * which relies on GetSettingsPath with existence checking on. CardTexCoord turns pairs of enum
 * values into texture coordinates through named constants.
 */
using TT = System.Reflection.ObfuscationAttribute;

namespace CardsCore
{
    public partial class Cards
    {
        #region Card and Other Space Types
        [TT]
        public enum CardSpaceType
        {
            /// <summary>
            /// None sits at -1 so that Blank is 0 and Ace through King take 1 to 13, matching their
            /// pip values; Custom1 and Custom2 follow as 14 and 15.
            /// </summary>
            None = -1,

            Blank,

            Ace,
            Two,
            Three,
            Four,
            Five,
            Six,
            Seven,
            Eight,
            Nine,
            Ten,
            Jack,
            Queen,
            King,

            Custom1,
            Custom2,
        }
        #endregion

        #region Card Ranks
        [TT]
        public enum Rank
        {
            /// <summary>
            /// Unset is -1 so it can never collide with a real rank.
            /// </summary>
            Unset = -1,

            Zero = 0,

            /// <summary>
            /// AceLow is 1, so numbered ranks equal their pip count (Two = 2 up to Ten = 10). The
            /// unnumbered members keep counting: Jack 11, Queen 12, King 13, and AceHigh 14, one
            /// above King, so an ace compares higher than a king when AceHigh is used.
            /// </summary>
            AceLow = 1,
            Two = 2,
            Three = 3,
            Four = 4,
            Five,
            Six,
            Seven,
            Eight,
            Nine,
            Ten,
            Jack,
            Queen,
            King,

            AceHigh,
        }
        #endregion

        #region Card Style
        public partial struct CardStyle
        {
            /// <summary>
            /// The argument is not read; the body only assigns fixed defaults. For example, Bounds
            /// gets width 0.5 and height 0.742 at origin (0, 0), and CardSize starts at 1 by 1. A
            /// style made with default(CardStyle) skips all of this and leaves every field zeroed.
            /// </summary>
            public CardStyle(bool unused)
            {
                Alpha = 0f;
                IsVisible = false;
                ColourPrimary = Engine.Colour.White;
                Bounds = new Engine.Dimension(0f, 0f, 0.5f, 0.742f);
                Layer = 0;
                Index = 0;
                Rotation = 1f;
                FaceIndex = 0;
                HeightDimension = new Engine.Dimension(BorderWidthSmall, BorderWidthSmall, 1f, 1f);
                Flags = 0;
                Priority = 0;
                HeartsValue = 0f;
                OffsetY = 0f;
                DiamondsValue = 0f;
                ClubsValue = 0f;
                Bounds2 = default(Engine.Size);
                ColourSecondary = new Engine.ColourRGB(1f, 0.3f, 0.2f);
                ColourTertiary = new Engine.ColourRGB(0.23f, 0.45f, 0.16f);
                ColourHighlight = new Engine.ColourRGB(BorderWidthSmall, 0.13f, 0.13f);
                BlueColour = new Engine.ColourRGB(0.2f, 0.24f, 0.43f);
                IsEnabled = false;
                Count = 0;
                BorderIndex = 1;
                Inset = new Engine.Dimension(BorderWidthSmall, 0.05f, 1f, 1f);
                BorderPriority = 0;
                Angle = 0f;
                BackStyle = DeckStyle.Standard;
                CardSize = new Engine.Size(1f, 1f);
                FaceBounds = new Engine.Dimension(0f, 0f, 0.85f, 1f);
                GlowLayer = 2;
                ExtentDimension = new Engine.Dimension(0.16f, 0.15f, 1f, 1f);
            }

            /// <summary>
            /// Each of the four suits maps to one field through the checks below; Spades reads
            /// OffsetY. Any other value, Unset (-1) included, falls through, logs an error with the
            /// suit's name and returns 0, so callers get a number rather than an exception.
            /// </summary>
            public float GetSuitValue(Suit suit)
            {
                if (suit == Suit.Hearts) return HeartsValue;
                if (suit == Suit.Spades) return OffsetY;
                if (suit == Suit.Diamonds) return DiamondsValue;
                if (suit == Suit.Clubs) return ClubsValue;

                global::App.Log2.Error("Bad suit: " + suit.ToString());
                return 0f;
            }
        }

        /// <summary>
        /// Plain data holder. Payload is created with each new instance, so it is non-null until a
        /// caller assigns something else.
        /// </summary>
        public class CardElement
        {
            public string Title;
            public int Ordinal;
            public int Rank3;
            public bool IsLocked;
            public sbyte Level;
            public global::Core.TgaImage Payload = new global::Core.TgaImage();
        }
        #endregion

        #region Animation Types
        public enum AnimationKind
        {
            /// <summary>
            /// Explicit values 0 to 5 keep each kind's number fixed if members are reordered.
            /// </summary>
            Deck = 0,
            Discard = 1,
            Tableau = 2,
            Foundation = 3,
            Waste = 4,
            Stock = 5,
        }

        /// <summary>
        /// Mutable per-card animation record with public fields and no behaviour. A new instance
        /// starts with null card and group references, zero vectors and numbers, and false flags,
        /// so callers must fill it in before use.
        /// </summary>
        public class AnimatedCard
        {
            public CardGroup Group;
            public CardGroup PreviousGroup;

            public Microsoft.Xna.Framework.Vector3 Position;
            public Microsoft.Xna.Framework.Vector3 TargetPosition;
            public Microsoft.Xna.Framework.Vector3 Velocity;

            public float Speed;
            public float Delay;
            public float Elapsed;
            public Microsoft.Xna.Framework.Vector3 Offset;
            public float Weight;

            public short StartFrame, EndFrame;

            public Card CardRef;
            public Card HeldCard;
            public Card TopCard;

            public sbyte Status;
            public float Rotation;

            public Microsoft.Xna.Framework.Vector3 Scale;
            public Microsoft.Xna.Framework.Vector3 Tilt;
            public Microsoft.Xna.Framework.Vector3 Origin;
            public Microsoft.Xna.Framework.Vector3 Destination;
            public Microsoft.Xna.Framework.Vector3 Normal;
            public Microsoft.Xna.Framework.Vector3 Extent;

            public bool IsFaceUp;

            public float Alpha;
            public Microsoft.Xna.Framework.Vector3 Anchor;
            public Microsoft.Xna.Framework.Vector3 Pivot;
            public Microsoft.Xna.Framework.Vector3 Direction;

            public int SlotIndex;
            public int Slot;
            public float StartX;
            public float StartY;
            public float EndX;
            public float EndY;
            public float MinX;
            public float MinY;
            public float MaxX;
            public float MaxY;
            public float ScaleX;
            public float ScaleY;

            public sbyte Layer;
            public sbyte Depth;
            public sbyte Priority;
            public sbyte Order;

            public double Timestamp;
        }

        /// <summary>
        /// One animation channel: a fixed array of AnimatedCard slots plus layout values and
        /// callbacks. The constructor decides the slot count once.
        /// </summary>
        public class AnimationState
        {
            private int cardCount;
            public bool IsDirty;
            public AnimationKind Kind;
            public AnimatedCard[] Slots;
            public CardGroup Group;
            public bool IsVisible;
            public bool IsEnabled;
            public float X2;
            public float Y2;
            public int Sequence;
            public float Height;
            public int Turns;
            public bool IsHidden;
            public sbyte Phase;
            public bool IsSelected;
            public bool IsDropped;
            public bool IsLocked;
            public float Radius;
            public AnimationCallback ChangeHandler;
            public AnimationEndHandler SelectHandler;
            public AnimationEndHandler DeselectHandler;
            public CardInitializer Visitor;
            public int Gap;
            public bool IsAnimating;
            public float Spacing;
            public float Padding;
            public float Margin;
            public float Inset;
            /// <summary>
            /// Nonzero while this channel runs a deal whose cards are to be turned over when it ends.
            /// </summary>
            public int DealMode;

            public int CardCount()
            {
                return this.cardCount;
            }

            /// <summary>
            /// Every slot is filled with its own new AnimatedCard, so code that walks Slots never
            /// meets a null entry unless one is assigned later. A count of 0 gives an empty array;
            /// a negative count makes the array allocation throw before any field is set.
            /// </summary>
            public AnimationState(int count)
            {
                this.Slots = new AnimatedCard[count];
                for (int i = 0; i < count; i++)
                {
                    this.Slots[i] = new AnimatedCard();
                }

                // CardCount() is fixed at construction; replacing Slots later does not update it.
                this.cardCount = count;
            }
        }
        #endregion

        #region XFile Types
        /// <summary>
        /// Maps an XFileType to a string.
        /// </summary>
        public delegate string PaddingInfo(XFileType which);

        [TT]
        public enum XFileType
        {
            /// <summary>
            /// DeckSide is 0 and the rest count up: CardFace 1, CardBack 2, CardSpace 3, LetterNone
            /// 4, LetterA 5, then Letter2 through LetterK take 6 to 17.
            /// </summary>
            DeckSide = 0,
            CardFace,
            CardBack,
            CardSpace,

            LetterNone,
            LetterA,
            Letter2,
            Letter3,
            Letter4,
            Letter5,
            Letter6,
            Letter7,
            Letter8,
            Letter9,
            LetterT,
            LetterJ,
            LetterQ,
            LetterK,
        };
        #endregion

        #region Card Suits
        [TT]
        public enum Suit
        {
            /// <summary>
            /// Unset is -1 so that the four real suits fill 0 to 3 and can index a four-element
            /// array directly.
            /// </summary>
            Unset = -1,

            // An incrementing index.
            Hearts = 0,
            Spades = 1,
            Diamonds = 2,
            Clubs = 3,
        }
        #endregion

        #region Card Suit Colours
        [TT]
        public enum SuitColour
        {
            /// <summary>
            /// As with Suit, Unset is -1 and the two colours take 0 and 1.
            /// </summary>
            Unset = -1,

            // An incrementing index.
            Red = 0,
            Black = 1,
        }
        #endregion

        #region Texture Filename Types
        [TT]
        public enum TextureFilenameType
        {
            /// <summary>
            /// No explicit values, so CardBack is 0 through CardOutline 5.
            /// </summary>
            CardBack,
            FallbackCardBack,
            CardShadow,
            DeckSide,
            CardSpaces,
            CardOutline,
        }
        #endregion

        #region Path Types
        /// <summary>
        /// Maps a PathType to a string.
        /// </summary>
        public delegate string PathResolver(PathType which);

        /// <summary>
        /// Resolves a texture filename for the given option; fromContent selects between two
        /// sources that this signature does not spell out further.
        /// </summary>
        public delegate string TextureNameResolver(
            global::App.AppGame game,
            Cards cards,
            TextureFilenameType option,
            bool fromContent);

        [TT]
        public enum PathType
        {
            /// <summary>
            /// DeckSideXfile is 0 up to LettersPics 6, in declaration order.
            /// </summary>
            DeckSideXfile,
            CardFaceXfile,
            CardBackXfile,
            CardSpaceXfile,

            CardFacePics,
            CardSpacePic,
            LettersPics
        };
        #endregion

        #region Deck Data
        /// <summary>
        /// Plain value type of layout numbers; default(DeckInfo) sets every field to zero and Wrap
        /// to false.
        /// </summary>
        public struct DeckInfo
        {
            public short Top;
            public short Bottom;
            public short Start;
            public short End;

            public float Scale;
            public float Ratio;
            public float Width;
            public float Height;

            public short OffsetX;
            public short OffsetY;
            public short PadX;
            public short PadY;
            public short StepX;
            public short StepY;
            public short GapX;
            public short GapY;
            public short ShiftX;
            public short ShiftY;
            public short Spread;

            public sbyte Mode;
            public bool Wrap;
        }

        /// <summary>
        /// Explicit values 0, 1 and 2.
        /// </summary>
        public enum DeckKind
        {
            Default = 0,
            ReadOnly = 1,
            ReadWrite = 2,
        }
        #endregion

        #region Delegates
        public delegate void AnimationEndHandler(int index);
        public delegate void AnimationCallback(int index);
        public delegate void CompleteHandler(uint count);
        public delegate void BorderStyle(
            int count,
            bool withReveal,
            bool sameSuitsOnly);
        /// <summary>
        /// Returns a bool and reports a second result through the out parameter changed, which an
        /// implementation must assign before returning.
        /// </summary>
        public delegate bool DeckChangeHandler(string deckName, DeckKind kind, out bool changed);
        public delegate bool ElementFilterHandler(string settingsFilePath, DeckKind which);
        public delegate void Animator(CardGroup group);
        public delegate void CardHandler(Card card);
        public delegate void CardAction(Card card);
        public delegate void IndexHandler(int index);
        public delegate void CardSlotChanged(int index, AnimationKind kind, AnimatedCard card, bool done);
        /// <summary>
        /// The slot is passed by ref, so the callee may replace the AnimatedCard reference itself,
        /// not only change its fields.
        /// </summary>
        public delegate void CardInitializer(int index, ref AnimatedCard card);
        /// <summary>
        /// The in modifier stops the callee from reassigning the reference, but the AnimatedCard it
        /// points to is a class and can still be mutated.
        /// </summary>
        public delegate int CardComparer(in AnimatedCard card, int index);
        public delegate void CardGroupAction(int index, AnimationState state);
        #endregion

        #region Deck Styles
        public enum DeckStyle
        {
            /// <summary>
            /// None2 is 0, so a zeroed DeckStyle reads as None2; CardStyle's constructor picks
            /// Standard (1) instead.
            /// </summary>
            None2 = 0,
            Standard = 1,
            Alternate = 2,
            Classic = 3,
            Modern = 4,
            Plain = 5,
            Custom = 6,
        }
        #endregion

        #region Settings Related Types
        /// <summary>
        /// Orders deck entries by name, ordinal and ignoring case.
        /// </summary>
        public class DeckNameComparer : System.Collections.Generic.IComparer<DeckEntry>
        {
            /// <summary>
            /// Shared instance; the comparer holds no state, so one object serves every sort.
            /// </summary>
            public static readonly DeckNameComparer Instance = new DeckNameComparer();

            /// <summary>
            /// The null-conditional reads let null entries through: a null entry or null name sorts
            /// before any non-null name, and two nulls compare equal. Example: "red" and "Red" give
            /// 0, and "Ace" sorts before "blue" even though 'b' is lowercase.
            /// </summary>
            public int Compare(DeckEntry a, DeckEntry b)
            {
                return string.Compare(a?.DeckName, b?.DeckName, System.StringComparison.OrdinalIgnoreCase);
            }
        }

        public class DeckEntry
        {
            public string DeckName;
            private bool isBuiltIn;
            private string basePath;
            private bool isReadOnly;

            public DeckEntry(
                string name,
                bool builtIn,
                string folder,
                bool readOnly)
            {
                // The folder is resolved once here and kept in basePath; later path calls reuse
                // that value rather than resolving again.
                DeckName = name;
                isBuiltIn = builtIn;
                basePath = global::App.DesktopHelper.ResolvePath(folder);
                isReadOnly = readOnly;
            }

            /// <summary>
            /// Succeeds only for a deck that is not a built-in deck, has a non-empty deck path, and
            /// whose folder exists. The settings file is opened only when checkRead or checkWrite
            /// is set.
            /// </summary>
            public bool Validate(bool checkRead, bool checkWrite)
            {
                // IsUserDeck is the inverse of isBuiltIn, so this rejects built-in decks, as the
                // logged text "Not a user deck." says.
                if (!this.IsUserDeck())
                {
                    global::App.Log2.Error("Not a user deck.");
                    return false;
                }

                // At this point the deck is known to be a user deck, so GetDeckPath will not log
                // its own "Not a user deck." error.
                string path = this.GetDeckPath();
                if (global::App.StringExtensions.IsNullOrEmpty(path))
                {
                    global::App.Log2.Error("No deck location.");
                    return false;
                }

                // Called before the directory test, so that test runs after the recent-documents
                // data is loaded.
                global::App.DesktopHelper.EnsureRecentDocsLoaded();
                if (!global::Hud.DataFile.DirectoryExists(path, true))
                {
                    return false;
                }

                // Skipped when both flags are false, so a plain Validate(false, false) touches
                // only the folder and never the settings file.
                if ((checkRead || checkWrite) && !this.CheckSettings(checkRead, checkWrite))
                {
                    return false;
                }

                return true;
            }

            /// <summary>
            /// Called only from Validate after the built-in and folder checks. The settings file is
            /// always opened for reading here, even when only checkWrite is set.
            /// </summary>
            private bool CheckSettings(bool checkRead, bool checkWrite)
            {
                // Passing true makes GetSettingsPath return null when the file is missing, which
                // is checked next. The null folder is only used for built-in decks, and Validate has
                // already excluded those.
                string file = this.GetSettingsPath(null, true);
                if (file == null)
                {
                    return false;
                }

                // Opening and closing at once proves the file can be read without reading its
                // contents.
                global::Hud.DataFile dataFile = new global::Hud.DataFile();
                if (!dataFile.OpenForTextRead(file, true))
                {
                    return false;
                }
                dataFile.Close();

                if (checkWrite)
                {
                    // The write test targets a sibling file, "<settings path>.tmp", so the real
                    // settings file is never overwritten. Example: "/decks/Red/Settings.dat" gives
                    // "/decks/Red/Settings.dat.tmp".
                    file += ".tmp";
                    if (!global::Hud.DataFile.WriteAllBytes(file, new byte[] { 1, 2, 3, 4 }))
                    {
                        return false;
                    }
                    // The result of the delete is not checked; success of the write alone decides
                    // the outcome.
                    global::Hud.DataFile.DeleteFile(file, true);
                }

                return true;
            }

            /// <summary>
            /// Set only by the constructor and never changed, so a deck keeps its kind for the
            /// object's lifetime.
            /// </summary>
            public bool IsBuiltIn()
            {
                return isBuiltIn;
            }

            /// <summary>
            /// Always the opposite of IsBuiltIn.
            /// </summary>
            public bool IsUserDeck()
            {
                return !isBuiltIn;
            }

            /// <summary>
            /// Returns the readOnly flag passed to the constructor.
            /// </summary>
            public bool IsShared()
            {
                return isReadOnly;
            }

            /// <summary>
            /// Returns null for built-in decks, which keep settings in a caller-supplied folder rather
            /// than under basePath. Example: basePath "/decks" and name "Red" give "/decks/Red".
            /// </summary>
            public string GetDeckPath()
            {
                // Built-in decks have no folder of their own, so this logs and returns null;
                // callers must handle the null.
                if (isBuiltIn)
                {
                    global::App.Log2.Error("Not a user deck.");
                    return null;
                }

                return basePath + "/" + DeckName;
            }

            /// <summary>
            /// For a built-in deck the file is "&lt;folder&gt;/&lt;DeckName&gt;.dat"; otherwise it is
            /// "Settings.dat" inside the deck folder. With checkExists false the path comes back
            /// unchecked, even if the file is absent.
            /// </summary>
            public string GetSettingsPath(
                string folder,
                bool checkExists)
            {
                string file;

                // A null folder for a built-in deck still yields a path, "/<DeckName>.dat", so callers
                // must pass a folder for built-in decks.
                if (isBuiltIn)
                {
                    // Example: folder "/data" and name "Red" give "/data/Red.dat".
                    file = folder + "/" + DeckName + ".dat";
                }
                else
                {
                    // Example: basePath "/decks" and name "Red" give "/decks/Red/Settings.dat".
                    file = this.GetDeckPath() + "/Settings.dat";
                }

                // Without the existence check no file-system call is made at all.
                if (checkExists == false) return file;

                // A missing file only produces a warning, not an error, which names the deck and
                // whether it is built in (Y or N); the null return is the caller's signal.
                if (global::Hud.DataFile.FileExists(file, false) == false)
                {
                    global::App.Log2.WarnRaw("Settings file does not exist for deck: " +
                        DeckName + " (D:" + global::App.BoolExtensions.ToYN(isBuiltIn) + ")");
                    return null;
                }

                return file;
            }
        }
        #endregion

        #region Xml Support Types
        /// <summary>
        /// Small id and label pair used inside Category.
        /// </summary>
        private class DeckSlot
        {
            public short Id;
            public string Label;

            /// <summary>
            /// Copies both fields by value; passing null throws a NullReferenceException on the
            /// first read.
            /// </summary>
            public void CopyFrom(DeckSlot other)
            {
                Id = other.Id;
                Label = other.Label;
            }
        }

        /// <summary>
        /// Fixed-capacity list of DeckSlot entries; Count starts at 0 and is not tied to the array
        /// length.
        /// </summary>
        private class Category
        {
            public short Count;
            public DeckSlot[] Entries;

            /// <summary>
            /// All MaxElementsPerType slots are created up front, so entries can be filled in place
            /// by index without null checks.
            /// </summary>
            public Category()
            {
                Entries = new DeckSlot[MaxElementsPerType];

                for (int i = 0; i < MaxElementsPerType; i++)
                {
                    Entries[i] = new DeckSlot();
                }
            }
        }
        #endregion

        #region Misc Support Types
        /// <summary>
        /// One texture coordinate pair with a direction flag.
        /// </summary>
        private struct CardTexCoord
        {
            public float U2;
            public float V2;
            public bool IsPositive;

            /// <summary>
            /// The column picks U2 and the row picks V2, each from its own named constant. A value
            /// outside either switch reports an internal error and leaves that coordinate at 0
            /// while the other is still set. Example: Ace2, Frame0 and sign 1 give U2 = SmallInset,
            /// V2 = TextInset and IsPositive true.
            /// </summary>
            public CardTexCoord(CardBase column, CardFace2 row, sbyte sign)
            {
                // Both fields are zeroed first so each has a value even when its switch reaches
                // the default branch.
                U2 = 0;
                V2 = 0;

                switch (column)
                {
                    case CardBase.Ace2: U2 = SmallInset; break;
                    case CardBase.Two2: U2 = HalfScale; break;
                    case CardBase.Three2: U2 = LargeInset; break;
                    case CardBase.Four2: U2 = SmallOffset; break;
                    case CardBase.Five2: U2 = MidScale; break;
                    case CardBase.Six2: U2 = HalfScaleAlt; break;
                    case CardBase.Seven2: U2 = InverseMidScale; break;
                    case CardBase.Eight2: U2 = InverseSmallOffset; break;
                    case CardBase.Nine2: U2 = BaseInset; break;
                    case CardBase.Ten2: U2 = FirstStep; break;
                    case CardBase.Jack2: U2 = SecondStep; break;
                    case CardBase.Queen2: U2 = InverseSecondStep; break;
                    case CardBase.King3: U2 = InverseFirstStep; break;
                    case CardBase.Joker: U2 = InverseBaseInset; break;
                    case CardBase.Blank2: U2 = LeftStepOne; break;
                    case CardBase.Custom12: U2 = LeftStepTwo; break;
                    case CardBase.Custom22: U2 = InverseLeftStepTwo; break;
                    case CardBase.Custom3: U2 = InverseLeftStepOne; break;
                    default: global::App.Log2.ReportInternalError(null); break;
                }

                switch (row)
                {
                    case CardFace2.Frame0: V2 = TextInset; break;
                    case CardFace2.Frame1: V2 = TextHalf; break;
                    case CardFace2.Frame2: V2 = TextHalfPlus; break;
                    case CardFace2.Frame3: V2 = InverseTextInset; break;
                    case CardFace2.Frame4: V2 = TextBase; break;
                    case CardFace2.Frame5: V2 = TextMid; break;
                    case CardFace2.Frame6: V2 = TextHalfAlt; break;
                    case CardFace2.Frame7: V2 = InverseTextMid; break;
                    case CardFace2.Frame8: V2 = InverseTextBase; break;
                    case CardFace2.Frame9: V2 = TextStart; break;
                    case CardFace2.Frame10: V2 = TextStepOne; break;
                    case CardFace2.Frame11: V2 = TextStepTwo; break;
                    case CardFace2.Frame12: V2 = InverseTextStepTwo; break;
                    case CardFace2.Frame13: V2 = InverseTextStepOne; break;
                    case CardFace2.Frame14: V2 = InverseTextStart; break;
                    case CardFace2.Frame15: V2 = RankStepOne; break;
                    case CardFace2.Frame16: V2 = RankStepTwo; break;
                    case CardFace2.Frame17: V2 = InverseRankStepTwo; break;
                    case CardFace2.Frame18: V2 = InverseRankStepOne; break;
                    default: global::App.Log2.ReportInternalError(null); break;
                }

                // Only a strictly positive sign counts; 0 and negative values both give false.
                IsPositive = sign > 0;
            }

            /// <summary>
            /// Takes the coordinates directly, with the same sign rule as the enum-based
            /// constructor.
            /// </summary>
            public CardTexCoord(float x, float y, sbyte sign)
            {
                U2 = x;
                V2 = y;
                IsPositive = sign > 0;
            }
        }

        /// <summary>
        /// Holder for an array of coordinates; the array starts null until assigned.
        /// </summary>
        private class CardTexCoordSet
        {
            public CardTexCoord[] Coords;
        }

        /// <summary>
        /// No explicit values, so Ace2 is 0 through Custom3 17: eighteen columns, each with its own
        /// case in CardTexCoord.
        /// </summary>
        private enum CardBase
        {
            Ace2,
            Two2,
            Three2,
            Four2,
            Five2,
            Six2,
            Seven2,
            Eight2,
            Nine2,
            Ten2,
            Jack2,
            Queen2,
            King3,
            Joker,
            Blank2,
            Custom12,
            Custom22,
            Custom3,
        }

        /// <summary>
        /// Frame0 to Frame18 take 0 to 18: nineteen rows, each with its own case in CardTexCoord.
        /// </summary>
        private enum CardFace2
        {
            Frame0,
            Frame1,
            Frame2,
            Frame3,
            Frame4,
            Frame5,
            Frame6,
            Frame7,
            Frame8,
            Frame9,
            Frame10,
            Frame11,
            Frame12,
            Frame13,
            Frame14,
            Frame15,
            Frame16,
            Frame17,
            Frame18,
        }
        #endregion
    }
}
