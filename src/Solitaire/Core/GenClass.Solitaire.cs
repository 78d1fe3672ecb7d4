/*
 * Sets up several solitaire layouts for GenClass and supplies the callbacks that run them. Each
 * SetUp…Deal method scales cards, clears earlier hooks, sizes the deck with SetUpDeck, writes
 * pickup and drop rule codes into Board.vars through ref locals, and registers deal, drop and
 * autoplay callbacks, sometimes with pickup or action ones. It then lays out piles, and later
 * piles take their positions from piles laid out earlier. When a deal runs, the deal-setup
 * callbacks fill Board.deal.Place and the face-up flags card by card. Drop callbacks try click and
 * pickup handlers in a fixed order and stop at the first one that accepts, while the variant field
 * steers rule and layout choices.
 */
using System;
using System.Collections.Generic;

using CardsCore;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Solitaire.Core
    {
    [System.Reflection.Obfuscation(ApplyToMembers = false)]
    public partial class GenClass
        {
        private float stackOriginX;
        private float stackOriginY;
        public int AustralianPatienceIndex;
        public int CurdsAndWheyIndex;
        public int ColumnCount;
        public int ExtraVariantA;
        public int ExtraVariantB;
        public int VariantCornerOne;
        public int VariantCellsOpen;
        public int FortyThievesIndex;
        public int TableauModeRun;
        public int VariantCellsBuild;
        public int ExcludedGameNumHigh;
        public int ModeAlpha;
        public int ModeBeta;
        public int VariantWheelDeal;
        public int VariantPyramid;
        public int VariantCornerTwo;
        public int VariantRightTableau;
        public int ModeGamma;
        public int ModeDelta;
        public int VariantFortyThieves;
        public int VariantWheelAlt;
        public int TableauModeSingle;
        public int ChallengeVariant;
        public int ChineseSolitaireIndex;
        public int ModeEpsilon;
        public int CanfieldIndex;
        public int KlondikeIndex;
        public int ExtraVariantC;
        public int EasyVariant;
        public int HardVariant;
        public int VariantTableauBuild;
        public int TableauModeHalfColumns;
        public int BaseDealCount;
        public int CurdsAndWheyAltIndex;
        public int ExtraVariantD;
        public int VariantWheelSpread;
        public int ModeTwoDeckDeal;
        public int DoubleScorpionIndex;
        public int DoubleDealVariant;
        public int ExtraVariantE;
        public int VariantCellsSpace;
        public int ReserveModeFan;
        public int VariantLeftTableau;
        public int GolfIndex;
        public int VariantCellsRun;
        public int VariantTableauStack;
        public int FortyThievesAltIndex;
        public int VariantTableauFoundation;
        public int FreeCellIndex;
        public int KlondikeVariantB;
        public int ExtraVariantF;
        public int AlternateGameNum;
        public int SpidersCrossingBaseIndex;
        public int TableauModeSuitRows;
        public int ZoneReserveLock;
        public int KlondikeVariantA;
        public int ReserveModeWaste;
        public int VariantSpiderRun;
        public int ExtraVariantG;
        public int ExtraVariantH;
        public int DefaultGameNum;
        public int VariantWheelLock;
        public int ReserveModeRuns;
        public int ModeEta;
        public int VariantSpiderBuild;
        public int VariantWheelCycle;
        public int ExtraVariantI;
        public int HalfDeckGameNum;
        public int FullDeckGameNum;
        public int ExtraVariantJ;
        public int ClassicVariant;
        public int VariantSpiderLock;
        public int VariantFreeCellLike;
        public int LowVariant;
        public int VariantWheelSolo;
        public int ExtraVariantK;
        public int TableauModeColumns;
        public int ClockIndex;
        public int StonewallIndex;
        public int ModeCellPile;
        public int ModeReservePile;
        public int IdleMode;
        public int ActiveMode;
        public int WasteVariant;
        public int ModeFourSuits;
        public int DropCount;
        public int ModeSevenColumns;
        public int ModeSevenColumnsAlt;
        public int VariantCellsFan;
        public int ReserveModeDeck;
        public int ModeKlondikeEight;
        public int ModeKlondikeFive;
        public int VariantAcesUp;
        public int ModeFoundationOne;
        public int ExemptGame1;
        public int ExemptGame2;
        public int ExemptGame3;
        public int ModeFinalPile;
        public int ModeLastCardsFaceUp;
        public int ForeCellIndex;
        public int ExemptGame4;
        public int ExemptGame5;
        public int CrazyQueensIndex;
        public int ModeSpecialA;
        public int ModeSpecialB;
        public int RainbowIndex;
        public int PyramidVariant;
        public int VariantDoubleDeal;
        public int SpecialGameBIndex;
        public int VariantDoubleTableau;
        public int ModeWideTableau;
        public int VariantTableauGrid;
        public int ReserveModeCells;
        public int VariantSpiderGrid;
        public int ModeZeta;
        public int ModeReverseDeal;
        public int ExtraVariantL;
        public int VariantWheelGrid;
        public int AcesUpIndex;
        public int ExtraVariantM;
        public int VariantWasteFan;
        public int VariantSpiderPair;
        public int ModeNarrowTableau;
        public int VariantSpiderTriple;
        public int ModeSpaceTableau;
        public const CardsCore.Cards.Suit SuitHearts = CardsCore.Cards.Suit.Hearts;
        public const CardsCore.Cards.Suit SuitSpades = CardsCore.Cards.Suit.Spades;
        public const CardsCore.Cards.Suit SuitDiamonds = CardsCore.Cards.Suit.Diamonds;
        public const CardsCore.Cards.Suit SuitClubs = CardsCore.Cards.Suit.Clubs;
        public const int MaxFullGameCount = 125;
        public const short MaxDeckCards = 156;
        public const short TwelveCount = 12;
        public const short ElevenCount = 11;
        public const short SingleDeckSize = 52;
        public const short MaxGroupCards = 64;
        public const short TriangleDealCards = 28;
        public const short MaxDealCards = 156;
        public const short ThirtyTwoCount = 32;
        public const short MaxStockCards = 156;
        public const short MaxWasteCards = 156;
        public const short MaxTableauCards = 156;
        public const short MaxFoundationCards = 156;
        /// <summary>
        /// Place codes give each pile a number: a section base plus the pile's index within that
        /// section. For example, PlaceTableau + 3 = 203 names the fourth tableau. CanPickUp maps a
        /// place back to its base through GetPlaceSection, and IsValidFoundationMove subtracts 200
        /// to recover a tableau index.
        /// </summary>
        public const short PlaceNone = 0;
        public const short PlaceFoundation = 10;
        public const short PlaceCell = 100;
        public const short PlaceTableau = 200;
        public const short PlaceFan = 300;
        public const short PlaceDeck = 400;
        public const short PlaceWaste = 500;
        public const short PlaceReserve = 600;
        public const short PlaceButton = 700;
        public const short PlaceButton1 = 701;
        public const short PlaceButton2 = 702;
        public const short PlaceOverflow = 801;
        public const int StepZero = 0;
        public const int StepOne = 1;
        public const int StepTwo = 2;
        public const int StepThree = 3;
        public const int StepFour = 4;
        public const int StepFive = 5;
        public const short CountZero = 0;
        public const short DefaultDrawCount = 1;
        public const short CountTwo = 2;
        public const short CountThree = 3;
        public const short CountFour = 4;
        public const short CountFive = 5;
        public const short CountSix = 6;
        public const short CountSeven = 7;
        public const short CountEight = 8;
        public const short CountNine = 9;
        public const short CountTen = 10;
        public const short CountEleven = 11;
        public const short CountTwelve = 12;
        public const short CountThirteen = 13;
        public const short CountFourteen = 14;
        public const short CountFifteen = 15;
        public const short CountSixteen = 16;
        public const short CountSeventeen = 17;
        public const short CountEighteen = 18;
        public const short CountNineteen = 19;
        public const short CountTwenty = 20;
        public const short CountTwentyOne = 21;
        public const sbyte NoSelection = -1;
        public const int DefaultFoundationCount = 8;
        public const int RuleCountFive = 5;
        public const int RuleCode0 = 0;
        public const int RuleCode1 = 1;
        public const int RuleCode2 = 2;
        public const int RuleCode3 = 3;
        public const int RuleCode4 = 4;
        public const int RuleCode5 = 5;
        public const int RuleCode6 = 6;
        public const int RuleCode7 = 7;
        public const int RuleCode8 = 8;
        public const int RuleCode9 = 9;
        /// <summary>
        /// Same value as PlaceFoundation. Foundation i has place FoundationBase + i, so eight
        /// foundations occupy places 10 through 17. Deal callbacks and drop handlers in this file
        /// use this constant rather than PlaceFoundation.
        /// </summary>
        public const int FoundationBase = 10;
        public const int AlternateFoundationRule = 11;
        public const int ColumnCount2 = 12;
        public const int KingRank = 13;
        /// <summary>
        /// Used as the foundation drop code in the spider and pyramid setups. Each of those setups
        /// also registers an action handler with SetActionHandler (IsValidSelection or
        /// IsValidFoundationMove).
        /// </summary>
        public const int CallbackCode = 14;
        public const int DropAnchorPile = 15;
        public const int RuleCode16 = 16;
        /// <summary>
        /// In this file this value is used only as a TableauSpaceRule code, not as a count of
        /// cells.
        /// </summary>
        public const int CellCount = 17;
        /// <summary>
        /// The two space codes (18 and 19) are chosen by variant in SetUpReserveDeal.
        /// </summary>
        public const int AceOnlySpaceCode = 18;
        public const int FanSpaceCode = 19;
        public const int ReserveRuleCode16 = 16;
        public const int ReserveCode0 = 0;
        public const int ReserveCode1 = 1;
        public const int ReserveCode2 = 2;
        public const int ReserveCode3 = 3;
        public const int ReserveCode4 = 4;
        public const int ReserveCode8 = 8;
        public const int PickupCode8 = 8;
        public const int PickupCode0 = 0;
        public const double DefaultPauseSeconds = 5d;
        public const int BlockCardTotal = 20;
        private float savedScale;
        private bool scaleSaved;
        private int lastGameIndex;
        private int lastVariant;
        private int pendingCount;
        private int pendingIndex;
        private int GamesLoaded;
        private int FullSetSavedIndex;
        private System.Nullable<bool> savedExtraGameUnlocked;
        private System.Nullable<bool> savedAlgerianPatienceUnlocked;
        private int missingTranslationCount;
        private System.Collections.Generic.Dictionary<string, string> englishNameCache;
        private int holdDepth;
        public CardsCore.CardGroup SelectedGroup;
        public CardsCore.CardGroup.Compact SelectedCompact;
        public int[] PreSelectionCounts;
        private const float DefaultSlack = 3f;
        private System.Nullable<double> holdStartTime;
        private bool isDragging;
        private bool angleCheck;
        private bool cvarActive;
        private bool cvarLocked;
        private System.Nullable<Microsoft.Xna.Framework.Vector2> savedCursorPosition;
        private System.Nullable<Microsoft.Xna.Framework.Vector3> savedAnchorPosition;
        private System.Nullable<Microsoft.Xna.Framework.Vector2> lastDragPosition;
        private CardsCore.CardGroup outlineGroup;
        private int outlineX;
        private int outlineY;
        private System.Nullable<System.DateTime> warningStartTime;
        private int warningCount;
        private global::Core.TextLabel scoreWarning;
        private System.Nullable<System.DateTime> warningEndTime;
        private string lastFileName;
        private float spacingWide;
        private float spacingNarrow;
        private float spacingDefault;
        public bool IsLocked2;
        private int currentUndoIndex;
        private global::App.Friends.GameLauncher boardView;
        private global::Hud.GameSession2 gameHost;
        private CardsCore.Cards cardFactory;
        private global::App.Friends.CardRenderer layout;
        private global::Core.MessageWindowManager eventDispatcher;
        private bool autoRefill;
        private bool bypassProjection;
        private bool layoutDirty;
        private bool moveMade;
        private sbyte dragDirection;
        private bool pauseLatched;
        private float remainingScroll;
        private float scrollLimit;
        private float accumulatedScroll;
        private bool dragStarted;
        private double pressTime;
        private int lastDeckCount;
        /// <summary>
        /// Compared against the index fields above by every setup and drop handler here to choose
        /// deck sizes, rule codes, pile counts and layout branches. The setups only read it and
        /// never change it.
        /// </summary>
        public int variant;
        /// <summary>
        /// Holds the live deal, the piles (foundations, tableaus, ruleSet used as the deck) and the
        /// rule variables that every setup and callback in this file reads or writes.
        /// </summary>
        public GameState Board;
        public GameState BackupState;
        public GameState SavedBoard;
        public AutoPlayState ReserveState;
        public short lastSourcePlace;
        public float FanOffset2;
        public float FanOffset;
        public float FanOffset3;
        public float DragShadowX;
        public float DragShadowY;
        public float ReserveSpacingY;
        public short ClickTarget;
        public short DragTargetPlace;
        public float GrabOffsetX;
        public float GrabOffsetY;
        public float PointerOffsetZ;
        public Microsoft.Xna.Framework.Vector3 PointerPosition;
        public float DepthZ;
        public sbyte ActionLock;
        public int HoveredIndex;
        public int ActiveDragIndex;
        public bool hasPendingMove;
        public bool PreviewingMove;
        public bool SuppressAutoMove;
        public float RightMargin;
        public float BottomMargin;
        public float CenterMargin;
        public float TopMargin;
        public float LeftMargin;
        public int GameCount;
        public int VisibleGameCount;
        private DealState layoutSnapshot;
        private CardHit[] primarySlots;
        private CardHit[] secondarySlots;
        private CardHit[] tertiarySlots;

        /// <summary>
        /// Configures a game that has foundations, seven tableaus and seven reserves. The cards are
        /// placed by DealTableauCards, which gives one card to the first foundation, 28 to the
        /// tableaus and the remainder to the reserves. With 36 cards that remainder is 29..35,
        /// exactly one card per reserve.
        /// </summary>
        public void SetUpReserveDeal()
            {
            // Ref locals, so the assignments below write straight into the rule fields held in
            // Board.vars instead of into local copies.
            ref var pickupRule = ref this.Board.vars.SelPickupRule;
            ref var dropRule = ref this.Board.vars.SelDropRule;

            this.SetCardScale(this.GetCardScaleOrDefault(), this.GetCardScaleValue());
            // Hooks are cleared before the Set…Callback calls below register this game's handlers,
            // so handlers from a previously set-up game do not carry over.
            this.ClearDealHooks();

            this.Board.vars.RankWrapped = true;
            this.SetUpDeck((short)52, (short)36, DealType.None, 0.6f);

            pickupRule.FoundationRule = 0;
            // Pickup and drop tableau codes are chosen by the same variant test. The ColumnCount
            // variant gets code 1 for both, and every other variant gets code 3 for both.
            if (this.variant == ColumnCount)
                pickupRule.TableauRule = 1;
            else
                pickupRule.TableauRule = 3;
            pickupRule.ReserveRule = 8;

            dropRule.FoundationRule = FoundationBase;
            if (this.variant == ColumnCount)
                dropRule.TableauRule = 1;
            else
                dropRule.TableauRule = 3;

            // The ColumnCount variant uses AceOnlySpaceCode (18) for empty tableau spaces, and
            // every other variant uses FanSpaceCode (19).
            if (this.variant == ColumnCount)
                dropRule.TableauSpaceRule = AceOnlySpaceCode;
            else
                dropRule.TableauSpaceRule = FanSpaceCode;
            dropRule.ReserveRule = 16;

            // Only the ColumnCount variant sets TableauSpaceRank, here to -1. Other variants keep
            // whatever value Board.vars already held.
            if (this.variant == ColumnCount)
                this.Board.vars.TableauSpaceRank = -1;

            // DealTableauCards assigns places to cards when a deal starts. MoveTopCardToFoundation
            // runs as the pre-deal step, TryDropAnywhere handles clicks and drops, and TryAutoplay
            // is the autoplay step.
            this.SetDealSetupCallback(new MoveCallback(this.DealTableauCards));
            this.SetPreDealCallback(new MoveCallback(this.MoveTopCardToFoundation));
            this.SetDropCallback(new DropCallback(this.TryDropAnywhere));
            this.SetAutoPlayCallback(new MoveCallback(this.TryAutoplay));

            // The same wide-screen-and-replay test is repeated for foundations, tableaus and deck.
            // All three must agree, because the tableau, reserve and deck positions below are read
            // from the foundations' positions.
            if (this.IsWideScreen() && this.IsReplayMode())
                this.LayoutFoundations((short)4, (short)KingRank, this.GetXValue(1) * this.layout.CardWidth, 0f, 0f, 1f, (sbyte)1, (sbyte)1, CardsCore.Cards.Rank.AceLow);
            else
                this.LayoutFoundationRow(CardsCore.Cards.Rank.AceLow, -1f, false);

            if (this.variant == ColumnCount)
                this.Board.vars.TableauShowSpaces = true;
            else
                this.Board.vars.TableauShowSpaces = false;

            // Reserve options are set after the tableaus and before the reserves are laid out. In
            // the default branch, both rows are placed relative to the first foundation's Y (minus
            // GetScaledY(0) for the tableaus and minus GetScaledY(1) for the reserves), so they
            // follow the foundation row.
            if (this.IsWideScreen() && this.IsReplayMode())
                {
                this.LayoutTableaus((short)7, 0f, this.Geometry.PileRowBelowY, this.GetScaledX(0), true, default(System.Nullable<short>));
                this.SetReserveOptions((sbyte)1, false, true, true, false);
                this.LayoutReserves((short)7, 0f, this.Geometry.PileRowY, this.GetScaledX(0), 0f, true, new System.Nullable<short>((short)4));
                }
            else
                {
                this.LayoutTableaus((short)7, 0f, this.Board.foundations.GetGroup(0).State.Pos.Y - this.GetScaledY(0), this.GetScaledX(0), true, default(System.Nullable<short>));
                this.SetReserveOptions((sbyte)1, false, true, true, false);
                this.LayoutReserves((short)7, 0f, this.Board.foundations.GetGroup(0).State.Pos.Y - this.GetScaledY(1), this.GetScaledX(0), 0f, true, new System.Nullable<short>((short)4));
                }

            // The deck X is the negated X of the fourth foundation, which puts it at the mirror
            // position across x = 0. Its Y follows the first tableau in the wide layout and the
            // first foundation otherwise. Both branches need the foundations to be laid out first.
            if (this.IsWideScreen() && this.IsReplayMode())
                {
                this.LayoutDeck(-this.Board.foundations.GetGroup(3).State.Pos.X, this.Board.tableaus.GetGroup(0).State.Pos.Y, (sbyte)2, false);
                }
            else
                {
                this.LayoutDeck(-this.Board.foundations.GetGroup(3).State.Pos.X, this.Board.foundations.GetGroup(0).State.Pos.Y, (sbyte)2, false);
                }

            // Called last so that every pile laid out above exists when the empty-pile spaces are
            // shown.
            this.ShowPileSpaces();
            }




        /// <summary>
        /// Writes a place for every card in Board.deal and turns all of them face up. It returns
        /// false, without writing anything, when no deal is in progress, the deal is empty, or the
        /// deck holds fewer cards than the deal.
        /// </summary>
        public bool DealTableauCards(int source, int target, sbyte count)
            {
            int index;
            int column = 0;
            int nextStart = 1;
            Deal deal = this.Board.deal;

            if (!this.Board.isDealing || deal.Cards.Length <= 0)
                return false;

            if (this.Board.ruleSet.State.NumCards < deal.Cards.Length)
                return false;

            // Card 0 goes face up to the first foundation (place FoundationBase).
            deal.Place[0] = FoundationBase;
            deal.Cards.GetCard(0).FaceUp = true;
            // Staircase fill of cards 1..28. When column passes the last tableau, it restarts at
            // nextStart, which moves one column right each round. With seven tableaus, cards 1–7
            // go to columns 0–6, cards 8–13 to columns 1–6, and so on until card 28 lands on
            // column 6. Tableau i therefore ends with i + 1 cards, 28 in all.
            for (index = 1; index < 29; index++)
                {
                deal.Place[index] = PlaceTableau + column;

                deal.Cards.GetCard(index).FaceUp = true;

                column++;
                if (column >= this.Board.tableaus.GetCount())
                    {
                    column = nextStart;
                    nextStart++;
                    }
                }

            // Cards 29 onward go to the reserves. Each gets its own place offset (PlaceReserve + index
            // - 29), so each reserve pile receives one card in deal order.
            for (index = 29; index < deal.Cards.Length; index++)
                {
                deal.Place[index] = PlaceReserve + index - 29;
                deal.Cards.GetCard(index).FaceUp = true;
                }

            return true;
            }





        /// <summary>
        /// Click handling is tried in a fixed order: tableau, then foundation, then reserve pickup.
        /// The first handler that accepts the input wins. Only when none accepts and a foundation
        /// run may start is the gesture queued.
        /// </summary>
        public bool TryDropAnywhere(sbyte source, bool isQuick, sbyte selection)
            {
            // A click on a tableau is tried first, then a click on a foundation. Picking up from
            // the reserves is tried only after both decline.
            if (this.TryHandleClick(source, isQuick, selection, PlaceTableau))
                return true;

            if (this.TryHandleClick(source, isQuick, selection, (short)FoundationBase))
                return true;

            if (this.TryPickUpSelection(source, isQuick, selection, PlaceReserve))
                return true;

            // When no handler accepted, the method returns false unless a foundation run may
            // start. In that case it starts the waste-to-reserves gesture and reports the input as
            // handled by returning true at once.
            if (!this.CanStartFoundationRun(source, isQuick, selection))
                return false;

            this.gameHost.GetGestures().MoveWasteToReserves(7, 0, 1, 0.5f);

            return true;
            }




        /// <summary>
        /// Shared by SetUpSimpleDeal and SetUpAltDeal. For KlondikeVariantA and KlondikeVariantB it
        /// deals 45 cards to nine tableaus, and for other variants 28 cards to seven tableaus. 45 =
        /// 9+8+…+1 and 28 = 7+6+…+1 match those column counts.
        /// </summary>
        public void SetUpKlondikeDeal()
            {
            ref var pickupRule = ref this.Board.vars.SelPickupRule;
            ref var dropRule = ref this.Board.vars.SelDropRule;

            this.SetCardScale(this.GetCardScaleOrDefault(), this.GetCardScaleValue());
            this.ClearDealHooks();

            if (this.variant == KlondikeVariantA || this.variant == KlondikeVariantB)
                this.SetUpDeck((short)104, (short)45, DealType.Klondike, 1f);
            else
                this.SetUpDeck((short)104, (short)28, DealType.Klondike, 1f);

            pickupRule.FoundationRule = 0;
            pickupRule.TableauRule = 1;
            pickupRule.WasteRule = 0;

            dropRule.FoundationRule = FoundationBase;
            dropRule.TableauRule = 1;
            // Only variants A and B get space rule CellCount (17) with TableauSpaceRank set to
            // KingRank (13). Other variants use space rule 0 and leave TableauSpaceRank unchanged.
            if (this.variant == KlondikeVariantA || this.variant == KlondikeVariantB)
                {
                dropRule.TableauSpaceRule = CellCount;
                this.Board.vars.TableauSpaceRank = KingRank;
                }
            else
                {
                dropRule.TableauSpaceRule = 0;
                }

            this.SetDealSetupCallback(new MoveCallback(this.DealTableauForward));
            this.SetDropCallback(new DropCallback(this.TryDropOnTableau));
            this.SetAutoPlayCallback(new MoveCallback(this.TryAutoplay));

            // Eight foundations are laid out first, because the deck and waste in the default
            // branch take their X and Y from foundations 0 and 1.
            this.LayoutFoundations((short)8, (short)KingRank, -this.GetScaledX(0), this.Geometry.PileRowY, 0f, 0f, (sbyte)1, (sbyte)1, CardsCore.Cards.Rank.AceLow);
            // Optional last argument for LayoutTableaus: 22 for variants A and B, BlockCardTotal
            // (20) for PyramidVariant, and null for every other variant.
            var p = new System.Nullable<short>();
            if (this.variant == KlondikeVariantA)
                p = new System.Nullable<short>((short)22);
            else if (this.variant == KlondikeVariantB)
                p = new System.Nullable<short>((short)22);
            else if (this.variant == PyramidVariant)
                p = new System.Nullable<short>((short)BlockCardTotal);

            this.Board.vars.TableauShowSpaces = true;

            // PyramidVariant on a wide screen in alternate mode puts the deck and waste on the
            // lower pile row, with the waste 1.2 card widths from the deck. The tableaus are
            // shifted 1.4 card heights from that row.
            if (this.variant == PyramidVariant && this.IsWideScreen() && this.IsAlternateMode())
                {
                this.LayoutDeck(this.GetXValue(2), this.Geometry.PileRowBelowY, (sbyte)1, false);
                this.LayoutWaste(this.GetXValue(2) - this.layout.CardWidth * 1.2f, this.Geometry.PileRowBelowY, (sbyte)1, true, default(System.Nullable<short>), default(System.Nullable<bool>));
                this.LayoutTableaus((short)7, 0f, this.Geometry.PileRowBelowY - this.layout.CardHeight * 1.4f, this.GetScaledX(1), true, p);
                }
            else
                {
                if (this.variant == KlondikeVariantA || this.variant == KlondikeVariantB)
                    this.LayoutTableaus((short)9, 0f, this.Geometry.PileRowBelowY, this.GetScaledX(1), true, p);
                else
                    this.LayoutTableaus((short)7, 0f, this.Geometry.PileRowBelowY, this.GetScaledX(1), true, p);

                // The deck and waste sit at the negated X of foundations 0 and 1, on the first
                // foundation's Y.
                this.LayoutDeck(-this.Board.foundations.GetGroup(0).State.Pos.X, this.Board.foundations.GetGroup(0).State.Pos.Y, (sbyte)1, false);
                this.LayoutWaste(-this.Board.foundations.GetGroup(1).State.Pos.X, this.Board.foundations.GetGroup(0).State.Pos.Y, (sbyte)1, true, default(System.Nullable<short>), new System.Nullable<bool>(true));
                }

            this.Board.ruleSet.State.RotateReverse = true;

            // CVar1 counts how many times an empty deck may be dealt again: 3 for KlondikeVariantA
            // and 1 for all other variants. TryDropOnTableau spends one each time it restarts the
            // deal. Once CVar1 reaches 0, clicks on the empty deck do nothing but still return
            // true.
            if (this.variant == KlondikeVariantA)
                this.Board.vars.CVar1 = 3; // Number of rotations
            else
                this.Board.vars.CVar1 = 1; // Number of rotations

            // Highlights are refreshed after CVar1 is set. TryDropOnTableau refreshes them again
            // each time it decrements CVar1.
            this.UpdateRuleHighlights(true);
            this.ShowPileSpaces();
            }




        /// <summary>
        /// Order of attempts: pick up from a tableau, drop the held selection on a tableau, click a
        /// foundation, pick up from the waste. If all of these decline and a foundation run may
        /// start, the method either restarts the empty deck or queues an autoplay step.
        /// </summary>
        public bool TryDropOnTableau(sbyte source, bool isQuick, sbyte selection)
            {
            if (this.TryPickUpSelection(source, isQuick, selection, PlaceTableau))
                {
                // In KlondikeVariantA, a pickup of more than one card is reported as declined
                // unless its first card has rank KingRank (13). Single cards and king-headed runs
                // return true.
                if (this.variant == KlondikeVariantA && this.GetPickupCount(selection) > 1 && this.Board.selection.pickedUp.TinyCards[0].Rank != KingRank)
                    return false;

                return true;
                }

            // DropSelection returns how many cards it placed. Any positive count counts as
            // handled.
            if (this.DropSelection((int)source, isQuick, selection, PlaceTableau, false) > 0)
                return true;

            if (this.TryHandleClick(source, isQuick, selection, (short)FoundationBase))
                return true;

            if (this.TryPickUpSelection(source, isQuick, selection, PlaceWaste))
                return true;

            if (!this.CanStartFoundationRun(source, isQuick, selection))
                return false;

            // Empty deck: restart the deal only while CVar1 is above zero, decrementing it and
            // refreshing highlights before StartDealAnimation. True is returned either way, so an
            // exhausted deck simply ignores the click.
            if (this.Board.ruleSet.State.NumCards <= 0)
                {
                if (this.Board.vars.CVar1 > 0)
                    {
                    this.Board.vars.CVar1--;

                    this.UpdateRuleHighlights(true);

                    this.StartDealAnimation();
                    }
                return true;
                }

            // When the deck still holds cards, TryAutoplay is queued through QueueCallback(1, …,
            // 0.6f) instead of being called directly.
            this.QueueCallback(1, new MoveCallback(this.TryAutoplay), 0.6f);

            return true;
            }




        /// <summary>
        /// Has no setup of its own: SetUpKlondikeDeal reads variant to choose deck size, tableau
        /// count and rules.
        /// </summary>
        public void SetUpSimpleDeal()
            {
            this.SetUpKlondikeDeal();
            }

        /// <summary>
        /// Same delegation as SetUpSimpleDeal: every difference comes from the variant tests inside
        /// SetUpKlondikeDeal.
        /// </summary>
        public void SetUpAltDeal()
            {
            this.SetUpKlondikeDeal();
            }




        /// <summary>
        /// Shared by SetUpAlternateDeal and SetUpDefaultDeal. DoubleDealVariant uses 104 cards,
        /// scale 2 and ten tableaus filled by RestoreLayoutAlt. Every other variant uses 52 cards
        /// and seven tableaus filled by RestoreLayout.
        /// </summary>
        public void SetUpWasteDeal()
            {
            ref var pickupRule = ref this.Board.vars.SelPickupRule;
            ref var dropRule = ref this.Board.vars.SelDropRule;

            this.SetCardScale(this.GetCardScaleOrDefault(), this.GetCardScaleValue());
            this.ClearDealHooks();

            if (this.variant == DoubleDealVariant)
                this.SetUpDeck((short)104, (short)104, DealType.Klondike, 2f);
            else
                this.SetUpDeck((short)52, (short)52, DealType.Klondike, 1f);

            // No waste rules are set here. Pickup uses code 0 for foundations and tableaus, and
            // the tableau drop code is 2 for WasteVariant and 1 otherwise.
            pickupRule.FoundationRule = 0;
            pickupRule.TableauRule = 0;

            dropRule.FoundationRule = FoundationBase;
            if (this.variant == WasteVariant)
                dropRule.TableauRule = 2;
            else
                dropRule.TableauRule = 1;
            // Empty tableaus use space rule CellCount with TableauSpaceRank set to KingRank in
            // every variant this method handles.
            dropRule.TableauSpaceRule = CellCount;
            this.Board.vars.TableauSpaceRank = KingRank;

            this.SetDropCallback(new DropCallback(this.TryDropOnFoundation));
            this.SetAutoPlayCallback(new MoveCallback(this.TryAutoplay));
            this.Board.vars.RemoveDeckAfterDeal = true;
            this.Board.vars.TableauShowSpaces = true;

            // Each branch pairs a deal callback with a matching tableau count. RestoreLayoutAlt
            // writes columns 0–9 and ten tableaus are laid out, while RestoreLayout writes columns
            // 0–6 and seven are laid out. Changing one side without the other would send cards to
            // tableaus that do not exist.
            if (this.variant == DoubleDealVariant)
                {
                this.SetDealSetupCallback(new MoveCallback(this.RestoreLayoutAlt));
                this.LayoutDeck(this.Geometry.SecondLeftColumnX, this.Geometry.TopPileY, (sbyte)2, false);
                this.LayoutFoundations((short)8, (short)KingRank, this.Geometry.SecondRightColumnX, this.Geometry.TopPileY, this.layout.CardWidth * 0.03f, 0f, (sbyte)2, (sbyte)1, CardsCore.Cards.Rank.AceLow);
                this.LayoutTableaus((short)10, 0f, this.Geometry.TopPileBelowY, this.layout.CardWidth * 0.02f, true, default(System.Nullable<short>));
                }
            else
                {
                this.SetDealSetupCallback(new MoveCallback(this.RestoreLayout));
                // The wide-replay layout anchors the foundations at RightColumnX and puts the deck
                // at the negated X of the fourth foundation, so the foundations must come first.
                // The default layout anchors the foundations at X 0 and the deck at
                // SecondLeftColumnX.
                if (this.IsWideScreen() && this.IsReplayMode())
                    {
                    this.LayoutFoundations((short)4, (short)KingRank, this.Geometry.RightColumnX, 0f, 0f, this.layout.CardHeight * 0.03f, (sbyte)1, (sbyte)1, CardsCore.Cards.Rank.AceLow);
                    this.LayoutTableaus((short)7, 0f, this.Geometry.PileRowY, this.GetScaledX(0), true, default(System.Nullable<short>));
                    this.LayoutDeck(-this.Board.foundations.GetGroup(3).State.Pos.X, this.Geometry.PileRowY, (sbyte)2, false);
                    }
                else
                    {
                    this.LayoutFoundations((short)4, (short)KingRank, 0f, this.Geometry.PileRowY, this.layout.CardWidth * 0.03f, 0f, (sbyte)1, (sbyte)1, CardsCore.Cards.Rank.AceLow);
                    this.LayoutTableaus((short)7, 0f, this.Geometry.PileRowBelowY, this.GetScaledX(0), true, default(System.Nullable<short>));
                    this.LayoutDeck(this.Geometry.SecondLeftColumnX, this.Geometry.PileRowY, (sbyte)2, false);
                    }
                }

            this.ShowPileSpaces();
            }


        /// <summary>
        /// Places cards using TableauGrid, 11 rows by 7 columns, read row by row. Each nonzero byte
        /// takes the next deal card for that column's tableau: byte 2 means face up, and any other
        /// nonzero value means face down. It has the same dealing and deck-size guards as
        /// DealTableauCards.
        /// </summary>
        public bool RestoreLayout(int source, int target, sbyte count)
            {
            int column, row, placed;
            Deal deal = this.Board.deal;

            if (!this.Board.isDealing || deal.Cards.Length <= 0)
                return false;

            if (this.Board.ruleSet.State.NumCards < deal.Cards.Length)
                return false;

            placed = 0;

            /* Tableau piles
             */
            for (row = 0; row < 11; row++)
                {
                // Row-major order matters: the deal card at index placed goes to the column of the
                // placed-th nonzero byte. The grid's nonzero count must therefore not exceed
                // deal.Cards.Length, since placed indexes both deal.Place and deal.Cards.
                for (column = 0; column < 7; column++)
                    {
                    if (this.TableauGrid.Blobs[row].Bytes[column] != 0)
                        {
                        deal.Place[placed] = PlaceTableau + column;

                        if (this.TableauGrid.Blobs[row].Bytes[column] == 2)
                            deal.Cards.GetCard(placed).FaceUp = true;
                        else
                            deal.Cards.GetCard(placed).FaceUp = false;

                        placed++;
                        }
                    }
                }

            return true;
            }



        /// <summary>
        /// Only tableau and foundation clicks are tried. The final return is true in every case, so
        /// input that neither handler accepts is still reported as handled.
        /// </summary>
        public bool TryDropOnFoundation(sbyte source, bool isQuick, sbyte selection)
            {
            if (this.TryHandleClick(source, isQuick, selection, PlaceTableau))
                return true;

            if (this.TryHandleClick(source, isQuick, selection, (short)FoundationBase))
                return true;

            return true;
            }





        /// <summary>
        /// Delegates to SetUpWasteDeal, where variant chooses between the two layouts.
        /// </summary>
        public void SetUpAlternateDeal()
            {
            this.SetUpWasteDeal();
            }



        /// <summary>
        /// Same as RestoreLayout, but reads ReserveGrid with 15 rows and 10 columns, to match the
        /// ten tableaus laid out for DoubleDealVariant.
        /// </summary>
        public bool RestoreLayoutAlt(int source, int target, sbyte count)
            {
            int column, row, placed;
            Deal deal = this.Board.deal;

            if (!this.Board.isDealing || deal.Cards.Length <= 0)
                return false;

            if (this.Board.ruleSet.State.NumCards < deal.Cards.Length)
                return false;

            placed = 0;

            /* Tableau piles
             */
            for (row = 0; row < 15; row++)
                {
                for (column = 0; column < 10; column++)
                    {
                    // Nonzero entries place the next card on tableau column, with 2 meaning face
                    // up. Cards are consumed in row-major order, exactly as in RestoreLayout.
                    if (this.ReserveGrid.Blobs[row].Bytes[column] != 0)
                        {
                        deal.Place[placed] = PlaceTableau + column;

                        if (this.ReserveGrid.Blobs[row].Bytes[column] == 2)
                            deal.Cards.GetCard(placed).FaceUp = true;
                        else
                            deal.Cards.GetCard(placed).FaceUp = false;

                        placed++;
                        }
                    }
                }

            return true;
            }





        /// <summary>
        /// Another entry point into SetUpWasteDeal. The result depends only on variant.
        /// </summary>
        public void SetUpDefaultDeal()
            {
            this.SetUpWasteDeal();
            }




        /// <summary>
        /// Deals 104 cards face up with eight tableaus, eight foundations and a single reserve.
        /// CanPickUp blocks the reserve until the deck is empty, and ValidateDrop, which forwards
        /// to TryAutoplay, serves as the autoplay step.
        /// </summary>
        public void SetUpFlipDeal()
            {
            ref var pickupRule = ref this.Board.vars.SelPickupRule;
            ref var dropRule = ref this.Board.vars.SelDropRule;

            this.SetCardScale(this.GetCardScaleOrDefault(), this.GetCardScaleValue());
            this.ClearDealHooks();

            this.SetUpDeck((short)104, (short)8, DealType.AllCardsFaceUp, 1f);

            this.SetDealSetupCallback(new MoveCallback(this.DealTableauForward));
            this.SetDropCallback(new DropCallback(this.TryDropOnReserve));
            this.SetPickupCallback(new PickupCallback(this.CanPickUp));
            this.SetAutoPlayCallback(new MoveCallback(this.ValidateDrop));

            pickupRule.TableauRule = 1;
            pickupRule.ReserveRule = 1;
            dropRule.TableauRule = 1;
            dropRule.TableauSpaceRule = CellCount;
            dropRule.ReserveRule = 1;
            dropRule.FoundationRule = FoundationBase;
            this.Board.vars.TableauSpaceRank = KingRank;
            this.Board.vars.TableauShowSpaces = true;

            // Tableaus and foundations share the same starting X and step, so the columns line up.
            // The deck must be laid out before LayoutSingleReserve, because the reserve takes its
            // X from Board.ruleSet's position.
            this.LayoutTableaus((short)8, -this.GetScaledX(0), this.Geometry.PileRowBelowY, this.GetScaledX(1), true, default(System.Nullable<short>));
            this.LayoutFoundations((short)8, (short)KingRank, -this.GetScaledX(0), this.Geometry.PileRowY, this.GetScaledX(1), 0f, (sbyte)1, (sbyte)1, CardsCore.Cards.Rank.AceLow);
            this.LayoutDeck(this.GetScaledX(2), this.Geometry.PileRowY, (sbyte)2, false);

            // Reserve options are applied before the reserve pile is created by
            // LayoutSingleReserve.
            this.SetReserveOptions((sbyte)1, true, true, false, true);
            this.LayoutSingleReserve(this.Board.ruleSet.State.Pos.X, this.Geometry.PileRowBelowY, new System.Nullable<short>((short)KingRank));

            this.ShowPileSpaces();
            }





        /// <summary>
        /// Order of attempts: tableau click, drop onto a foundation, reserve click. After that, if
        /// a foundation run may start and the deck still has cards, the waste fans out across every
        /// tableau.
        /// </summary>
        public bool TryDropOnReserve(sbyte source, bool isQuick, sbyte selection)
            {
            var deck = this.Board.ruleSet;

            if (this.TryHandleClick(source, isQuick, selection, PlaceTableau))
                return true;

            // The selection is dropped on foundations directly, with FoundationBase passed as the
            // target place. This differs from the other handlers, which route foundations through
            // TryHandleClick.
            if (this.DropSelection((int)source, isQuick, selection, FoundationBase, false) > 0)
                return true;

            if (this.TryHandleClick(source, isQuick, selection, PlaceReserve))
                return true;

            if (!this.CanStartFoundationRun(source, isQuick, selection))
                return false;

            // An empty deck ends the click with true and no gesture, so nothing further happens
            // once the stock runs out.
            if (deck.State.NumCards <= 0)
                return true;

            // The fan-out gesture receives the current tableau count. ValidateDrop is registered
            // as its completion callback right after the gesture starts.
            this.gameHost.GetGestures().MoveWasteFanOut(this.Board.tableaus.GetCount(), 0, (short)1, 0.5f);
            this.gameHost.GetGestures().SetCompletionCallback(new MoveCallback(this.ValidateDrop));

            return true;
            }






        public bool CanPickUp(short place, sbyte selection)
            {
            // Only the reserve piles are limited: they can be picked up only once the deck is empty. Every
            // other pile is always allowed.
            if (this.GetPlaceSection(place) != PlaceReserve)
                return true;

            if (this.Board.ruleSet.State.NumCards > 0)
                return false;

            return true;
            }





        /// <summary>
        /// Forwards unchanged to TryAutoplay. It is registered both as the flip game's autoplay
        /// step and as the fan-out gesture's completion callback.
        /// </summary>
        public bool ValidateDrop(int source, int target, sbyte count)
            {
            return this.TryAutoplay(source, target, count);
            }




        /// <summary>
        /// Deals 37 cards over ten tableaus through DealSpiderCards. Foundation drops use
        /// CallbackCode with IsValidSelection as the action handler, so the first four foundations
        /// build single cards upward and the other four accept thirteen-card king-headed runs.
        /// </summary>
        public void SetUpSpiderDeal()
            {
            ref var pickupRule = ref this.Board.vars.SelPickupRule;
            ref var dropRule = ref this.Board.vars.SelDropRule;

            this.SetCardScale(this.GetCardScaleOrDefault(), this.GetCardScaleValue());
            this.ClearDealHooks();

            this.SetUpDeck((short)104, (short)37, DealType.None, 1.5f);

            this.SetDealSetupCallback(new MoveCallback(this.DealSpiderCards));
            this.SetDropCallback(new DropCallback(this.TryPlaceOnStack));
            this.SetAutoPlayCallback(new MoveCallback(this.TryCompleteSequences));

            pickupRule.TableauRule = 1;

            dropRule.TableauRule = 1;
            dropRule.TableauSpaceRule = CellCount;
            dropRule.FoundationRule = CallbackCode;
            this.SetActionHandler(new ActionHandler(this.IsValidSelection));
            this.Board.vars.TableauSpaceRank = KingRank;
            this.Board.vars.TableauShowSpaces = true;

            // Eight foundations are laid out before the tableaus and deck. All three start from
            // GetScaledX values rather than from each other's positions.
            this.LayoutFoundations((short)8, (short)KingRank, this.GetScaledX(0), this.Geometry.PileRowY, this.GetScaledX(1), 0f, (sbyte)1, (sbyte)2, CardsCore.Cards.Rank.AceLow);
            this.LayoutTableaus((short)10, 0f, this.Geometry.PileRowBelowY, this.GetScaledX(1), true, default(System.Nullable<short>));
            this.LayoutDeck(-this.GetScaledX(2), this.Geometry.PileRowY, (sbyte)2, false);

            this.gameHost.GetCardLoader().ApplySpaceGroup((short)(-1), (short)11);

            this.ShowPileSpaces();
            }



        /// <summary>
        /// Assigns every deal card face down, then turns the last card of each column face up.
        /// Unlike the other deal callbacks, it has no dealing or deck-size guard.
        /// </summary>
        public bool DealSpiderCards(int source, int target, sbyte count)
            {
            int index;

            int column = 0;
            Deal deal = this.Board.deal;

            for (index = 0; index < deal.Cards.Length; index++)
                {
                deal.Place[index] = PlaceTableau + column;

                deal.Cards.GetCard(index).FaceUp = false;

                // Index 7 is the only card column 7 receives, and index 36 (7 + 29) is the last
                // card of column 0 when the deal holds 37 cards. Both are turned face up here.
                if (index == 7 || index == 7 + 29)
                    {
                    deal.Cards.GetCard(index).FaceUp = true;
                    }
                column++;

                // Column resets to 0 after indexes 8, 15, 21, 26, 30, 33 and 35, and each of those
                // cards is face up. Rows therefore shrink as 9, 7, 6, 5, 4, 3, 2, 1 cards. With 37
                // cards, column 0 gets 8, column 1 gets 7, down to one card each for columns 7 and
                // 8, and the tenth tableau gets none.
                switch (index)
                    {
                    case 8:
                    case 15:
                    case 21:
                    case 26:
                    case 30:
                    case 33:
                    case 35:
                        deal.Cards.GetCard(index).FaceUp = true;
                        column = 0;

                        break;
                    default:
                        break;
                    }
                }

            return true;
            }



        /// <summary>
        /// Ignores the suit and rank parameters and reads the first selected card through
        /// TryGetCardFace instead. Foundations 0–3 take one card at a time: 0–1 reject Spades and
        /// Clubs, 2–3 reject Hearts and Diamonds, an empty pile needs AceLow, and otherwise the
        /// rank must be one above the top card. Foundations 4–7 take only 13-card runs headed by a
        /// King, split by suit the same way at index 6.
        /// </summary>
        public bool IsValidSelection(short target, short from, bool valid, Cards.Suit suit, Cards.Rank rank, sbyte selection)
            {
            int index;
            CardGroup group;

            // Targets outside the foundation places, or calls with valid false, are logged through
            // Log2 and refused.
            if (target < FoundationBase || target >= FoundationBase + this.Board.foundations.GetCount() || !valid)
                { global::App.Log2.ReportDisposed(null); return false; }

            index = target - FoundationBase;

            group = this.Board.foundations.GetGroup(index);

            if (index < 4)
                {
                Cards.Suit pickedSuit;
                Cards.Rank pickedRank;

                if (this.GetPickupCount(selection) != 1)
                    return false;

                this.TryGetCardFace(0, out pickedSuit, out pickedRank, default(System.Nullable<bool>), selection);

                if (index < 2)
                    {
                    if (pickedSuit == Cards.Suit.Spades || pickedSuit == Cards.Suit.Clubs)
                        return false;
                    }
                if (index >= 2)
                    {
                    if (pickedSuit == Cards.Suit.Hearts || pickedSuit == Cards.Suit.Diamonds)
                        return false;
                    }

                // An empty single-card foundation accepts only AceLow. Otherwise the picked rank
                // must equal GetRank of the top card plus one; for example, a top 5 accepts only a
                // 6. Anything else falls through to the final false.
                if (group.State.NumCards == 0)
                    {
                    if (pickedRank == Cards.Rank.AceLow)
                        return true;

                    return false;
                    }

                if (pickedRank == this.GetRank(group.GetCardAt(group.State.NumCards - 1), false) + 1)
                    return true;
                }
            else
                {
                Cards.Suit pickedSuit;
                Cards.Rank pickedRank;

                // Any count other than exactly 13 is refused before the face is read.
                if (this.GetPickupCount(selection) != 13)
                    return false;

                this.TryGetCardFace(0, out pickedSuit, out pickedRank, default(System.Nullable<bool>), selection);

                if (pickedRank != Cards.Rank.King)
                    { global::App.Log2.Error("13 card sel not headed by a king"); return false; }

                if (index < 6)
                    {
                    if (pickedSuit == Cards.Suit.Spades || pickedSuit == Cards.Suit.Clubs)
                        return false;
                    }
                if (index >= 6)
                    {
                    if (pickedSuit == Cards.Suit.Hearts || pickedSuit == Cards.Suit.Diamonds)
                        return false;
                    }

                return true;
                }

            return false;
            }





        /// <summary>
        /// Deals 16 face-up cards: eight go to the foundations and eight, one each, to eight
        /// tableaus. Foundation drops go through IsValidFoundationMove, which allows a tableau card
        /// only onto the foundation with the same index.
        /// </summary>
        public void SetUpPyramidDeal()
            {
            ref var pickupRule = ref this.Board.vars.SelPickupRule;
            ref var dropRule = ref this.Board.vars.SelDropRule;

            this.SetCardScale(this.GetCardScaleOrDefault(), this.GetCardScaleValue());
            this.ClearDealHooks();

            this.SetUpDeck((short)104, (short)16, DealType.AllCardsFaceUp, 1f);

            this.SetDealSetupCallback(new MoveCallback(this.ShuffleAndPlace));
            this.SetDropCallback(new DropCallback(this.TryDropOnWaste));
            this.SetAutoPlayCallback(new MoveCallback(this.TryAutoplay));

            pickupRule.TableauRule = 2;
            pickupRule.FoundationRule = 16;
            pickupRule.WasteRule = 0;

            this.SetActionHandler(new ActionHandler(this.IsValidFoundationMove));
            dropRule.TableauRule = 6;
            dropRule.FoundationRule = CallbackCode;
            dropRule.WasteRule = 16;

            this.Board.vars.TableauShowSpaces = true;

            // Tableaus are laid out first because the foundations take their X from the first
            // tableau and the deck takes its X from the eighth tableau. The waste then takes its X
            // from the deck.
            this.LayoutTableaus((short)8, this.GetScaledX(0), this.Geometry.PileRowBelowY, this.GetScaledX(1), true, new System.Nullable<short>((short)KingRank));
            this.LayoutFoundations((short)8, (short)KingRank, this.Board.tableaus.GetGroup(0).State.Pos.X, this.Geometry.PileRowY, this.GetScaledX(2), 0f, (sbyte)0, (sbyte)1, CardsCore.Cards.Rank.AceLow);
            this.LayoutDeck(this.Board.tableaus.GetGroup(7).State.Pos.X + this.GetScaledX(3), this.Board.foundations.GetGroup(0).State.Pos.Y, (sbyte)1, false);
            this.LayoutWaste(this.Board.ruleSet.State.Pos.X, this.Geometry.PileRowBelowY, (sbyte)1, true, default(System.Nullable<short>), new System.Nullable<bool>(true));

            this.UpdateRuleHighlights(true);
            this.ShowPileSpaces();
            }




        /// <summary>
        /// Before placing cards, moves aces (AceLow) to the end of the deck, one per round for
        /// eight rounds. Each deal card then gets a place and is turned face up.
        /// </summary>
        public bool ShuffleAndPlace(int source, int target, sbyte count)
            {
            Deal deal = this.Board.deal;
            var deck = this.Board.ruleSet;

            if (!this.Board.isDealing || deal.Cards.Length <= 0)
                return false;

            if (this.Board.ruleSet.State.NumCards < deal.Cards.Length)
                return false;

            // Round r searches positions 0 to NumCards − r − 2 for an ace whose suit number is r %
            // 4, swaps it to position NumCards − r − 1, and ends the search by setting position
            // past the range. With 104 cards, round 0 fills position 103, round 1 fills 102, and
            // round 4 looks for suit 0 again to fill 99. Shrinking the range keeps moved aces from
            // being picked again. If no match is found, the round changes nothing.
            for (int round = 0; round < 8; round++)
                {
                for (var position = 0; position < deck.State.NumCards - round - 1; position++)
                    {
                    int suitIndex = round % 4;

                    if ((int)deck.GetCardAt(position).Suit2 == suitIndex && deck.GetCardAt(position).Rank2 == CardsCore.Cards.Rank.AceLow)
                        {
                        CardsCore.Cards.SwapCards(deck.GetCardAt(position), deck.GetCardAt(deck.State.NumCards - round - 1), true);
                        position = deck.State.NumCards;
                        }
                    }
                }

            // Place the cards into the deal.
            for (var position = 0; position < deal.Cards.Length; position++)
                {
                // The first eight deal cards go to foundations FoundationBase + 0..7, and the rest
                // to PlaceTableau + position − 8. With 16 cards, positions 8–15 map to tableaus
                // 0–7.
                if (position < 8)
                    deal.Place[position] = FoundationBase + position;
                else
                    deal.Place[position] = PlaceTableau + position - 8;

                deal.Cards.GetCard(position).FaceUp = true;
                }

            return true;
            }




        /// <summary>
        /// Same order as TryDropAnywhere, except that the pickup is tried from the waste. When a
        /// foundation run may start, TryAutoplay is queued instead of a gesture.
        /// </summary>
        public bool TryDropOnWaste(sbyte source, bool isQuick, sbyte selection)
            {
            if (this.TryHandleClick(source, isQuick, selection, PlaceTableau))
                return true;

            if (this.TryHandleClick(source, isQuick, selection, (short)FoundationBase))
                return true;

            if (this.TryPickUpSelection(source, isQuick, selection, PlaceWaste))
                return true;

            if (!this.CanStartFoundationRun(source, isQuick, selection))
                return false;

            this.QueueCallback(1, new MoveCallback(this.TryAutoplay), 0.6f);

            return true;
            }




        /// <summary>
        /// Unlike IsValidSelection, this takes the suit and rank from the parameters. For example,
        /// a single card from tableau place 203 may drop only on foundation 3 (place 13), and only
        /// if it matches that foundation's top suit and is one rank higher.
        /// </summary>
        public bool IsValidFoundationMove(short target, short from, bool valid, Cards.Suit suit, Cards.Rank rank, sbyte selection)
            {
            if (!valid || target < FoundationBase || target >= FoundationBase + this.Board.foundations.GetCount())
                { global::App.Log2.Error("Bad Call (" + target.ToString() + ", " + valid.ToString() + " [" + suit.ToString() + ", " + rank.ToString() + "])"); return false; }

            int index = target - FoundationBase;
            CardGroup group = this.Board.foundations.GetGroup(index);

            // The foundation must already hold a card to compare against. ShuffleAndPlace deals
            // one card to each of the eight foundations.
            if (group.State.NumCards < 1)
                { global::App.Log2.Error("Empty Foundation [" + index.ToString() + "]"); return false; }

            // If anything but a single card is selected, return unsuccessful drop
            if (this.GetPickupCount(selection) > 1)
                return false;

            // 'from pile' is a tableau pile (pile names are 200 + tableau index #)
            if (from < 200 || from >= 200 + this.Board.tableaus.GetCount())
                return false;

            // Target foundation pile must have same index as from tableau pile
            if (index != from - 200)
                return false;

            // Matching suits?
            if (group.GetCardAt(group.State.NumCards - 1).Suit2 != suit)
                return false;

            // Ranks in sequence?
            if ((int)group.GetCardAt(group.State.NumCards - 1).Rank2 != (int)rank - 1)
                return false;

            // No Problems it seems - allow foundation drop
            return true;
            }




        /// <summary>
        /// Deals 18 cards from a 52-card deck, with four foundations starting at Rank.Zero, four
        /// tableaus and one reserve. MoveTopCardToFoundation runs before the deal, and
        /// CanDealWhenNoEmptyPile is the autoplay step.
        /// </summary>
        public void SetUpTripleDeal()
            {
            ref var pickupRule = ref this.Board.vars.SelPickupRule;
            ref var dropRule = ref this.Board.vars.SelDropRule;

            this.SetCardScale(this.GetCardScaleOrDefault(), this.GetCardScaleValue());
            this.ClearDealHooks();

            this.SetUpDeck((short)52, (short)18, DealType.None, 1f);

            this.SetDealSetupCallback(new MoveCallback(this.CanDealInitial));
            this.SetPreDealCallback(new MoveCallback(this.MoveTopCardToFoundation));
            this.SetDropCallback(new DropCallback(this.TryDropOnStock));
            this.SetAutoPlayCallback(new MoveCallback(this.CanDealWhenNoEmptyPile));

            pickupRule.FoundationRule = 0;
            pickupRule.TableauRule = 1;
            pickupRule.WasteRule = 0;
            pickupRule.ReserveRule = 8;

            dropRule.FoundationRule = FoundationBase;
            dropRule.TableauRule = 1;
            dropRule.ReserveRule = 16;
            dropRule.WasteRule = 16;

            // Foundations and tableaus share the same X origin and step, GetXValue(0) and
            // GetXValue(1) card widths. This is the only setup here that passes false for the
            // tableaus' boolean argument.
            this.LayoutFoundations((short)4, (short)KingRank, this.GetXValue(0) * this.layout.CardWidth, this.Geometry.PileRowY, this.GetXValue(1) * this.layout.CardWidth, 0f, (sbyte)0, (sbyte)1, CardsCore.Cards.Rank.Zero);
            this.Board.vars.TableauShowSpaces = true;

            this.LayoutTableaus((short)4, this.GetXValue(0) * this.layout.CardWidth, this.Geometry.PileRowBelowY, this.GetXValue(1) * this.layout.CardWidth, false, default(System.Nullable<short>));
            this.LayoutDeck(this.GetXValue(2) * this.layout.CardWidth, this.Geometry.PileRowY, (sbyte)1, false);
            this.Board.ruleSet.State.RotateReverse = true;
            // The waste sits left of the deck by one card width plus a gap of GetXValue(1) card
            // widths. For example, with GetXValue(2) = 5 and GetXValue(1) = 0.2, it sits at 3.8
            // card widths.
            this.LayoutWaste(this.GetXValue(2) * this.layout.CardWidth - this.layout.CardWidth - this.GetXValue(1) * this.layout.CardWidth, this.Geometry.PileRowY, (sbyte)1, true, default(System.Nullable<short>), new System.Nullable<bool>(true));
            this.SetReserveOptions((sbyte)1, true, false, false, false);

            // The reserve shares the deck's X, one row lower.
            this.LayoutSingleReserve(this.GetXValue(2) * this.layout.CardWidth, this.Geometry.PileRowBelowY, new System.Nullable<short>((short)KingRank));

            this.UpdateRuleHighlights(true);
            this.ShowPileSpaces();
            }




        /// <summary>
        /// Order of attempts: tableau click, foundation click, waste pickup, reserve pickup. When
        /// all decline and a foundation run may start, an empty deck is always dealt again, with no
        /// counter unlike TryDropOnTableau. Otherwise TryAutoplay is queued with QueueCallback(3,
        /// …, 0.6f).
        /// </summary>
        public bool TryDropOnStock(sbyte source, bool isQuick, sbyte selection)
            {
            if (this.TryHandleClick(source, isQuick, selection, PlaceTableau))
                return true;

            if (this.TryHandleClick(source, isQuick, selection, (short)FoundationBase))
                return true;

            if (this.TryPickUpSelection(source, isQuick, selection, PlaceWaste))
                return true;

            if (this.TryPickUpSelection(source, isQuick, selection, PlaceReserve))
                return true;

            if (!this.CanStartFoundationRun(source, isQuick, selection))
                return false;

            if (this.Board.ruleSet.State.NumCards <= 0)
                {
                this.StartDealAnimation();
                return true;
                }

            this.QueueCallback(3, new MoveCallback(this.TryAutoplay), 0.6f);

            return true;
            }



        }
    }
