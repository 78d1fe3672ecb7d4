/*
 * Declares the nested data types that GenClass uses: rule and selection records, game-state
 * containers, layout and hit-test holders, enums and callback delegates. Types marked
 * ProtoContract are serialized with protobuf-net, each field under its ProtoMember tag, and those
 * tags must stay fixed for existing saved data to read back. Runtime objects pair with compact
 * saved forms. AutoPlayState builds itself from a SelectionCompact and produces one through
 * ToCompact, and GenCompact holds the same kinds of piles as GameState, as CardGroup.Compact
 * values, along with GenVars, the deal and the selection. Copies between the two sides go through
 * SelectionPickedUpDetails' copy constructor, so a snapshot never shares its details object with
 * the live selection.
 */
using System.Reflection;
using App;
using CardsCore;
using Hud;
using Microsoft.Xna.Framework;
using ProtoBuf;

namespace Solitaire.Core
{
    public partial class GenClass
    {
        #region Simple Structs

        /// <summary>
        /// Holds one short rule code per board area. GenVars keeps two of these, SelPickupRule and
        /// SelDropRule.
        /// </summary>
        [ProtoContract]
        [Obfuscation]
        public struct SelectionRule
        {
            [ProtoMember(1)]
            public short CellRule;
            [ProtoMember(2)]
            public short FoundationRule;
            [ProtoMember(3)]
            public short TableauRule;
            [ProtoMember(4)]
            public short TableauSpaceRule;
            [ProtoMember(5)]
            public short FanRule;
            [ProtoMember(6)]
            public short FanSpaceRule;
            [ProtoMember(7)]
            public short DeckRule;
            [ProtoMember(8)]
            public short WasteRule;
            [ProtoMember(9)]
            public short WasteSpaceRule;
            [ProtoMember(10)]
            public short ReserveRule;
            /// <summary>
            /// Compares all ten fields in turn and stops at the first difference. A field added to
            /// the struct must also be added here, or two rules that differ only in that field will
            /// compare as equal. Because the argument is passed with in, the struct is read without
            /// being copied.
            /// </summary>
            public bool IsSameAs(in SelectionRule sr)
            {
                if (CellRule != sr.CellRule) { return false; }
                if (FoundationRule != sr.FoundationRule) { return false; }
                if (TableauRule != sr.TableauRule) { return false; }
                if (TableauSpaceRule != sr.TableauSpaceRule) { return false; }
                if (FanRule != sr.FanRule) { return false; }
                if (FanSpaceRule != sr.FanSpaceRule) { return false; }
                if (DeckRule != sr.DeckRule) { return false; }
                if (WasteRule != sr.WasteRule) { return false; }
                if (WasteSpaceRule != sr.WasteSpaceRule) { return false; }
                if (ReserveRule != sr.ReserveRule) { return false; }
                return true;
            }
        }

        /// <summary>
        /// Records where a picked-up run of cards came from (place, group set and number, start and
        /// end index, count) and holds the cards as Card.Tiny values.
        /// </summary>
        [ProtoContract]
        [Obfuscation(ApplyToMembers = false)]
        public class SelectionPickedUpDetails
        {
            [ProtoMember(1)]
            [Obfuscation]
            public short FromPlace;
            [ProtoMember(2)]
            [Obfuscation]
            public short FromGroupSet;
            [ProtoMember(3)]
            [Obfuscation]
            public short FromGroupNum;
            [ProtoMember(4)]
            [Obfuscation]
            public short StartIndex;
            [ProtoMember(5)]
            [Obfuscation]
            public short EndIndex;
            [ProtoMember(6)]
            [Obfuscation]
            public short NumCards;
            [ProtoMember(7)]
            [Obfuscation]
            public Card.Tiny[] TinyCards;
            public SelectionPickedUpDetails() { }
            /// <summary>
            /// A null source is reported and leaves the new object at its defaults. A source with
            /// cards gets a new array of the same length, filled with copies made by Card.Tiny's
            /// copy constructor. A source without cards leaves TinyCards null.
            /// </summary>
            public SelectionPickedUpDetails(SelectionPickedUpDetails source)
            {
                if (source == null) { Log2.ReportIncorrectParameters(null); return; }
                FromPlace = source.FromPlace;
                FromGroupSet = source.FromGroupSet;
                FromGroupNum = source.FromGroupNum;
                StartIndex = source.StartIndex;
                EndIndex = source.EndIndex;
                NumCards = source.NumCards;
                if (source.TinyCards != null)
                {
                    if (TinyCards == null || TinyCards.Length != source.TinyCards.Length)
                    { TinyCards = new Card.Tiny[source.TinyCards.Length]; }
                    for (int i = 0; i < source.TinyCards.Length; i++)
                    { TinyCards[i] = new Card.Tiny(source.TinyCards[i]); }
                }
            }
            /// <summary>
            /// Performs the same copy onto an existing object. It returns false and changes nothing
            /// for a null source, and it reuses the current array when the lengths match (3 cards
            /// into a 3-slot array). When the source has no cards it sets TinyCards to null, so no
            /// earlier cards remain.
            /// </summary>
            public bool CopyFrom(SelectionPickedUpDetails source)
            {
                if (source == null) { Log2.ReportIncorrectParameters(null); return false; }
                FromPlace = source.FromPlace;
                FromGroupSet = source.FromGroupSet;
                FromGroupNum = source.FromGroupNum;
                StartIndex = source.StartIndex;
                EndIndex = source.EndIndex;
                NumCards = source.NumCards;
                if (source.TinyCards != null)
                {
                    if (TinyCards == null || TinyCards.Length != source.TinyCards.Length)
                    { TinyCards = new Card.Tiny[source.TinyCards.Length]; }
                    for (int i = 0; i < source.TinyCards.Length; i++)
                    { TinyCards[i] = new Card.Tiny(source.TinyCards[i]); }
                }
                else
                {
                    TinyCards = null;
                }
                return true;
            }
        }

        #endregion

        #region Big Structs

        /// <summary>
        /// Holds the live selection: the cards being held, where they came from and the pickup
        /// details. It has no ProtoContract; it is saved through ToCompact and restored through the
        /// constructor that takes a SelectionCompact.
        /// </summary>
        public class AutoPlayState
        {
            public CardsCore.CardGroup cardGroup;
            public short fromWhere;
            public SelectionPickedUpDetails pickedUp;
            public AutoPlayState(Cards cards) { cardGroup = new CardsCore.CardGroup(cards); pickedUp = new SelectionPickedUpDetails(); }
            public AutoPlayState(Cards cards, SelectionCompact selection)
            {
                // The group is rebuilt from its compact form and the pickup details are copied, so
                // the new state shares no details object with the snapshot.
                cardGroup = new CardsCore.CardGroup(cards, in selection.CardGroupCompact); fromWhere = selection.FromWhere;
                pickedUp = new SelectionPickedUpDetails(selection.PickedUp);
            }
            /// <summary>
            /// HasCards returns true when the group has cards, and IsEmpty returns true when it has
            /// none.
            /// </summary>
            public bool HasCards() { return cardGroup.HasCards(); }
            public bool IsEmpty() { return cardGroup.IsEmpty(); }
            /// <summary>
            /// Empties the group and gives pickedUp a new blank object instead of clearing the old
            /// one, so anything still holding the old object keeps its values.
            /// </summary>
            public void ClearPickedUp() { cardGroup.ClearGroup(true); pickedUp = new SelectionPickedUpDetails(); }
            public SelectionCompact ToCompact()
            {
                var r = new SelectionCompact();
                r.CardGroupCompact = cardGroup.ToCompact(true);
                r.FromWhere = fromWhere;
                // The details are copied rather than shared, so later changes to the live
                // selection don't alter the returned snapshot.
                r.PickedUp = new SelectionPickedUpDetails(pickedUp);
                return r;
            }
        }

        /// <summary>
        /// The saved form of AutoPlayState, under tags 1 to 3.
        /// </summary>
        [ProtoContract]
        [Obfuscation]
        public class SelectionCompact
        {
            [ProtoMember(1)]
            public CardsCore.CardGroup.Compact CardGroupCompact;
            [ProtoMember(2)]
            public short FromWhere;
            [ProtoMember(3)]
            public SelectionPickedUpDetails PickedUp;
            public SelectionCompact() { }
        }

        #endregion

        #region Groups

        /// <summary>
        /// Runtime board: one CardGroupCollection per area, the DeckPile in ruleSet and the
        /// WastePile in rules, the deal and the current selection, plus animation, dealing and
        /// pause flags. The constructor creates every reference member from the same Cards
        /// instance, so none of them is null once it returns; vars stays a default GenVars.
        /// </summary>
        public class GameState
        {
            public float animationTime;
            public bool isDealing;
            public bool isPaused;
            public GenVars vars;
            public DeckPile ruleSet;
            public WastePile rules;
            public CardGroupCollection reserves;
            public CardGroupCollection foundations;
            public CardGroupCollection tableaus;
            public CardGroupCollection fans;
            public CardGroupCollection cells;
            public Deal deal;
            public AutoPlayState selection;
            public GameState(Cards cards)
            {
                reserves = new CardGroupCollection(28, cards);
                tableaus = new CardGroupCollection(52, cards);
                foundations = new CardGroupCollection(ColumnCount2, cards);
                fans = new CardGroupCollection(64, cards);
                // Foundations and cells take their counts from ColumnCount2 and
                // AlternateFoundationRule, while the other collections are given literal counts.
                cells = new CardGroupCollection(AlternateFoundationRule, cards);
                ruleSet = new DeckPile(cards);
                rules = new WastePile(cards);
                deal = new Deal(cards);
                selection = new AutoPlayState(cards);
            }
        }

        /// <summary>
        /// Save record for a whole game. The deck and the waste are single compact groups, while
        /// reserves, foundations, tableaus, fans and cells are arrays of them. ReservesNumGroups is
        /// stored as its own field, apart from the length of the Reserves array. Tags 1 to 14 must
        /// keep their numbers for existing saves to load.
        /// </summary>
        [ProtoContract]
        [Obfuscation]
        public class GenCompact
        {
            [ProtoMember(1)]
            public float FileVersion;
            [ProtoMember(2)]
            public bool InitOk;
            [ProtoMember(3)]
            public bool GameOver;
            [ProtoMember(4)]
            public GenVars Vars;
            [ProtoMember(5)]
            public int ReservesNumGroups;
            [ProtoMember(6)]
            public CardsCore.CardGroup.Compact Deck;
            [ProtoMember(7)]
            public CardsCore.CardGroup.Compact Waste;
            [ProtoMember(8)]
            public CardsCore.CardGroup.Compact[] Reserves;
            [ProtoMember(9)]
            public CardsCore.CardGroup.Compact[] Foundations;
            [ProtoMember(10)]
            public CardsCore.CardGroup.Compact[] Tableaus;
            [ProtoMember(11)]
            public CardsCore.CardGroup.Compact[] Fans;
            [ProtoMember(12)]
            public CardsCore.CardGroup.Compact[] Cells;
            [ProtoMember(13)]
            public Deal Deal;
            [ProtoMember(14)]
            public SelectionCompact Selection;
            public GenCompact() { }
        }

        /// <summary>
        /// Holds the nine callbacks of an autoplay pass, of five delegate types declared below. All
        /// of them start null until assigned.
        /// </summary>
        public class AutoplayContext2
        {
            public MoveCallback moveCallback1;
            public MoveCallback moveCallback2;
            public MoveCallback moveCallback3;
            public DropCallback dropCallback;
            public MoveCallback moveCallback4;
            public ActionHandler actionHandler1;
            public ActionHandler actionHandler2;
            public AutoPlayCallback autoPlayCallback;
            public PickupCallback pickupCallback;
            public AutoplayContext2() { }
        }

        public class CardLocation2
        {
            public short group;
            public short index;
            public bool isSpace;
            public bool isCard;
            public short cardIndex;
            public CardsCore.CardGroup cardGroup;
            public Card card;
            /// <summary>
            /// Example: group 2, index 3, cardIndex 5, no card and isSpace true give "2:3 C5
            /// (space)". When a card is set, its own text is added in parentheses before the space
            /// marker.
            /// </summary>
            public override string ToString()
            {
                string cardText = card != null ? string.Format(" ({0})", card) : "";
                string spaceText = isSpace ? " (space)" : "";
                return string.Format("{0}:{1} C{2}{3}{4}", group, index, cardIndex, cardText, spaceText);
            }
            public CardLocation2() { }
        }

        /// <summary>
        /// A plain holder of board positions and steps. Nothing here computes them, so the
        /// relations given in the field notes hold only as long as the code that fills them keeps
        /// them.
        /// </summary>
        public class BoardGeometry
        {
            /// <summary>Y of the top row of piles.</summary>
            public float TopRowY;
            /// <summary>Y of the row one step below the top row.</summary>
            public float SecondRowY;
            /// <summary>Y of the bottom row (the top row mirrored).</summary>
            public float BottomRowY;
            /// <summary>Y of the row one step above the bottom row.</summary>
            public float SecondBottomRowY;
            /// <summary>X of the leftmost column.</summary>
            public float LeftColumnX;
            /// <summary>X of the column one step right of the leftmost.</summary>
            public float SecondLeftColumnX;
            /// <summary>Y of the usual foundation row (the second row).</summary>
            public float PileRowY;
            /// <summary>Y of the row under PileRowY, usually the tableaus.</summary>
            public float PileRowBelowY;
            /// <summary>Y of piles on the top row (the same as TopRowY).</summary>
            public float TopPileY;
            /// <summary>Y of the row under TopPileY.</summary>
            public float TopPileBelowY;
            /// <summary>Vertical step between fanned cards.</summary>
            public float FanStepY;
            /// <summary>Two thirds of FanStepY.</summary>
            public float FanStepYMedium;
            /// <summary>One third of FanStepY.</summary>
            public float FanStepYSmall;
            /// <summary>1.5% of a card width.</summary>
            public float GapXSmall;
            /// <summary>3% of a card width.</summary>
            public float GapXMedium;
            /// <summary>6% of a card width.</summary>
            public float GapXLarge;
            /// <summary>X of the rightmost column (LeftColumnX mirrored).</summary>
            public float RightColumnX;
            /// <summary>X of the column one step left of the rightmost.</summary>
            public float SecondRightColumnX;
            /// <summary>Midway between TopRowY and SecondRowY.</summary>
            public float TopRowsMidY;
            /// <summary>Midway between BottomRowY and SecondBottomRowY.</summary>
            public float BottomRowsMidY;
            /// <summary>Midway between LeftColumnX and SecondLeftColumnX.</summary>
            public float LeftColumnsMidX;
            /// <summary>Midway between RightColumnX and SecondRightColumnX.</summary>
            public float RightColumnsMidX;
            /// <summary>Midway between the top and bottom rows.</summary>
            public float CenterY;
            /// <summary>CenterY less the top margin's distance to SecondRowY.</summary>
            public float CenterLowY;
            public BoardGeometry() { }
        }

        private class CardHit
        {
            public CardGroupCollection pile;
            public CardsCore.CardGroup cardGroup;
            public short fromIndex;
            public short toIndex;
            public override string ToString()
            {
                // Example: pile and group print through their own ToString, followed by "4:7" for
                // fromIndex 4 and toIndex 7.
                return string.Format("{0} {1} {2}:{3}", pile, cardGroup, fromIndex, toIndex);
            }
            public CardHit() { }
        }

        /// <summary>
        /// A bare rank and suit pair; as a struct, it is copied on assignment.
        /// </summary>
        private struct RankSuitPair
        {
            public Cards.Rank rank;
            public Cards.Suit suit;
        }

        #endregion

        #region Enums and Vars

        /// <summary>
        /// Each value is written out, and None is 0, so a zeroed field reads as None.
        /// </summary>
        [Obfuscation]
        public enum DealType : int
        {
            None = 0,
            AllCardsFaceUp = 1,
            LastCardsFaceUp = 2,
            Klondike = 3,
        }

        public enum PlaceKind : int
        {
            GameCodes = 0,
            GameString = 1,
            GameCardTypes = 2,
            CardPointTypes = 3,
            Kind4 = 4,
            Kind5 = 5,
            Kind6 = 6,
        }

        /// <summary>
        /// A default instance has zero elapsed time, stage 0, a zero position, and both flags
        /// false.
        /// </summary>
        public struct AnimationState
        {
            public double elapsed;
            public Vector2 position;
            public sbyte stage;
            public bool isActive;
            public bool isDone;
        }

        /// <summary>
        /// One name per game, numbered 0 to 125 without gaps, and UNSET is 0 so a zeroed field
        /// reads as no game. Because every number is written out, adding a name does not renumber
        /// the others, and a stored number keeps its meaning only while these assignments stay
        /// unchanged.
        /// </summary>
        [Obfuscation]
        public enum GameCode : int
        {
            UNSET = 0,
            ACCO = 1,
            ACUP = 2,
            AGBE = 3,
            AGSO = 4,
            ALGP = 5,
            ALTE = 6,
            AUSP = 7,
            AUS2 = 8,
            BADO = 9,
            BAGA = 10,
            BARO = 11,
            BECA = 12,
            BLHO = 13,
            BLAL = 14,
            BLBR = 15,
            BRKW = 16,
            BRIG = 17,
            BRIS = 18,
            BUBI = 19,
            CALC = 20,
            CANF = 21,
            CAIS = 22,
            CHSO = 23,
            CHS2 = 24,
            CICY = 25,
            CLOC = 26,
            COLE = 27,
            COLR = 28,
            CRQU = 29,
            CRQ3 = 30,
            CRES = 31,
            CRUL = 32,
            CUWH = 33,
            CUW2 = 34,
            DEHN = 35,
            DOKL = 36,
            DSCR = 37,
            DSC2 = 38,
            DOYU = 39,
            EHVN = 40,
            EIOF = 41,
            FANN = 42,
            FLGA = 43,
            FOR8 = 44,
            FOTH = 45,
            FOTE = 46,
            FRTO = 47,
            FRCE = 48,
            GAPS = 49,
            GARG = 50,
            GIAN = 51,
            GIZA = 52,
            GOLF = 53,
            GDMS = 54,
            GRCL = 55,
            HARP = 56,
            INTE = 57,
            INCH = 58,
            KING = 59,
            KDN8 = 60,
            KLON = 61,
            KLO2 = 62,
            LBLU = 63,
            LNIV = 64,
            LAVE = 65,
            LAV2 = 66,
            MART = 67,
            MEMO = 68,
            MEM2 = 69,
            MIMI = 70,
            MOCA = 71,
            NEYO = 72,
            NUTE = 73,
            OSMO = 74,
            PEEK = 75,
            PENG = 76,
            PERS = 77,
            POSH = 78,
            POSQ = 79,
            PYRA = 80,
            PYRB = 81,
            QOIT = 82,
            RENO = 83,
            RUSO = 84,
            SCOR = 85,
            SCR2 = 86,
            SCII = 87,
            SCI2 = 88,
            SEAT = 89,
            SHAM = 90,
            SIMJ = 91,
            SIMO = 92,
            SIRT = 93,
            SPID = 94,
            SP3S = 95,
            SP2S = 96,
            SP1S = 97,
            SPTR = 98,
            SPTD = 99,
            SPTT = 100,
            SPT3 = 101,
            SPT2 = 102,
            SPT1 = 103,
            SPCO = 104,
            SCTD = 105,
            SPIR = 106,
            STEP = 107,
            STON = 108,
            STRA = 109,
            STRE = 110,
            TBMI = 111,
            THCE = 112,
            TSAD = 113,
            TAPO = 114,
            TOUR = 115,
            TRPE = 116,
            TEHN = 117,
            TRKL = 118,
            TUTO = 119,
            TWEN = 120,
            UNLI = 121,
            WAMO = 122,
            WASP = 123,
            WCLF = 124,
            YUKO = 125,
        }

        /// <summary>
        /// The values are not consecutive: None is 0, Foundation is 10, Cell to Reserve run from
        /// 100 to 600 in steps of 100, and Selection is 801. Code must compare against these exact
        /// values; they are not indexes from 0 upward.
        /// </summary>
        [Obfuscation]
        public enum GenPlace : int
        {
            None = 0,
            Foundation = 10,
            Cell = 100,
            Tableau = 200,
            Fan = 300,
            Deck = 400,
            Waste = 500,
            Reserve = 600,
            Selection = 801,
        }

        /// <summary>
        /// Per-game settings and counters, saved under tags 1 to 45. As a struct it is copied on
        /// assignment, including its two nested SelectionRule values, so a GenVars stored in
        /// GameState.vars or DealState.vars is a separate copy, and changing one copy leaves the
        /// others as they were.
        /// </summary>
        [ProtoContract]
        [Obfuscation]
        public struct GenVars
        {
            [ProtoMember(1)]
            public uint ShuffleSeed;
            [ProtoMember(2)]
            public bool AcesHigh;
            [ProtoMember(3)]
            public int ReservesMaxGroups;
            [ProtoMember(4)]
            public int FoundationsMaxGroups;
            [ProtoMember(5)]
            public int TableausMaxGroups;
            [ProtoMember(6)]
            public int FansMaxGroups;
            [ProtoMember(7)]
            public int CellsMaxGroups;
            [ProtoMember(8)]
            public short TotalCards;
            [ProtoMember(9)]
            public short NumDealtOrig;
            /// <summary>
            /// Both rules are SelectionRule values, and IsSameAs compares any two of them field by
            /// field.
            /// </summary>
            [ProtoMember(10)]
            public SelectionRule SelPickupRule;
            [ProtoMember(11)]
            public SelectionRule SelDropRule;
            [ProtoMember(12)]
            public bool RankWrapped;
            [ProtoMember(13)]
            public bool ShowDeck;
            [ProtoMember(14)]
            public bool ShowWaste;
            [ProtoMember(15)]
            public sbyte ShowReserve;
            [ProtoMember(16)]
            public bool TableauShowSpaces;
            [ProtoMember(17)]
            public bool TableauShrinkVertically;
            [ProtoMember(18)]
            public float TableauMaxHeight;
            [ProtoMember(19)]
            public float FanMaxWidth;
            [ProtoMember(20)]
            public sbyte FoundationShowSpaces;
            [ProtoMember(21)]
            public Cards.Rank FoundationRank;
            [ProtoMember(22)]
            public sbyte TableauSpaceRank;
            [ProtoMember(23)]
            public Cards.Rank FanSpaceRank;
            [ProtoMember(24)]
            public sbyte DeckSpaceType;
            [ProtoMember(25)]
            public bool ReserveMustBeEmpty;
            [ProtoMember(26)]
            public bool ReserveVertical;
            [ProtoMember(27)]
            public bool ReserveShowSpaces;
            [ProtoMember(28)]
            public bool ReservePileOnly;
            [ProtoMember(29)]
            public int ReservesNumGroupsForSave;
            [ProtoMember(30)]
            public bool DontSelectFans;
            [ProtoMember(31)]
            public bool DontSelectFanAreas;
            [ProtoMember(32)]
            public bool QuickCheckFoundationsFirst;
            [ProtoMember(33)]
            public bool SelectionSelectsEntireTableauStack;
            [ProtoMember(34)]
            public bool RemoveDeckAfterDeal;
            [ProtoMember(35)]
            public int NumPlays;
            [ProtoMember(36)]
            public sbyte AddedToStats;
            [ProtoMember(37)]
            public int UndoNumCheats;
            [ProtoMember(38)]
            public int UndoNumNormals;
            [ProtoMember(39)]
            public int NumUnusedMoves;
            [ProtoMember(40)]
            public sbyte CVar1;
            [ProtoMember(41)]
            public bool GameStartedWithSeed;
            [ProtoMember(42)]
            public sbyte QuickMoveCheckType;
            [ProtoMember(43)]
            public bool TutorialGame;
            [ProtoMember(44)]
            public bool ScoreProblem;
            [ProtoMember(45)]
            public bool DontSelectFoundations;
        }

        /// <summary>
        /// Explicit values 0 to 3, so Layout is the default of a zeroed field.
        /// </summary>
        public enum DealPhase : int
        {
            Layout = 0,
            ContentLayout = 1,
            Progress = 2,
            Motion = 3,
        }

        /// <summary>
        /// All of the delegates in this region return bool except StartAction, and every one except
        /// StartAction takes an sbyte option as its last parameter.
        /// </summary>
        public delegate bool MoveCallback(int first, int second, sbyte option);
        public delegate bool ActionHandler(short groupSet, short groupNum, bool faceUp, Cards.Suit suit, Cards.Rank rank, sbyte option);
        public delegate bool PickupCallback(short groupSet, sbyte option);

        /// <summary>
        /// Private record of per-area group counts, a maximum deck size and its own GenVars copy.
        /// </summary>
        private struct DealState
        {
            public int ReserveCount;
            public int FoundationCount;
            public int TableauCount;
            public int FanCount;
            public int CellCount;
            public short DeckMaxCards;
            public GenVars vars;
        }

        public delegate void StartAction();
        public delegate bool DropCallback(sbyte place, bool flag, sbyte option);
        /// <summary>
        /// The nullable otherSuit and otherRank let a caller pass a second card or leave it out.
        /// </summary>
        public delegate bool AutoPlayCallback(short groupSet, bool faceUp, Cards.Suit suit, Cards.Rank rank, Cards.Suit? otherSuit, Cards.Rank? otherRank, sbyte option);

        /// <summary>
        /// Private kind of group; Normal is 0 and so is the default.
        /// </summary>
        private enum GroupKind : int
        {
            Normal = 0,
            Pickup = 1,
            Drop = 2,
        }

        #endregion
    }
}
