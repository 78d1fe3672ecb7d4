/*
 * Finds tutorial hints and shows them as arrows between cards. For the current variant, rule parts
 * are loaded from a JSON file or added from hard-coded lists into TutPlayMoves. Each part has a
 * source place, an optional target place, a priority, a scoring type and up to three text keys.
 * BuildMoves has CollectMoves scan the board for drags and clicks that fit a part, score them with
 * ScoreMove, keep the best and compute their arrow paths. UpdateAnimation fades the arrows and
 * cycles the shown move and text over game time, and DrawHighlight renders them.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Solitaire.Core;
using CardsCore;
using App;

using Microsoft.Xna.Framework;

using Engine;

namespace Hud
{
    public partial class TutorialPlayer
    {
        /// <summary>
        /// One cross-section of a curved arrow. BuildArrowPath first writes the centre point into
        /// Endpoints[0], then overwrites both entries with the two edge points offset along the
        /// path normal; DrawMove joins each section with the next into a textured quad.
        /// </summary>
        public class PathSegment
        {
            public Vector2[] Endpoints = new Vector2[2];
        }

        /// <summary>
        /// One candidate hint shown as an arrow. For a drag, the From fields hold the moved card
        /// and its group and the To fields the target. For a click built by AddClickMove, FromGroup
        /// and FromCard are null, the From indexes are -1 and the To fields describe the clicked
        /// group. Path is allocated with PathSegmentCount sections up front because BuildArrowPath
        /// writes up to index SegmentCount, which is capped at PathSegmentCount - 1, so index 29 is
        /// the last one written.
        /// </summary>
        public class PendingMove
        {
            public TutorialPlayer.TutPlayPart Part;
            public CardGroup FromGroup;
            public Card     FromCard;
            public int      FromStackIndex;
            public int       FromCardIndex;
            public CardGroup ToGroup;
            public Card      ToCard;
            public int        ToStackIndex;
            public int         ToCardIndex;
            /// <summary>
            /// Weight from ScoreMove; click moves start at 0 and are scored in the pruning loop at
            /// the end of CollectMoves.
            /// </summary>
            public float       Score;
            /// <summary>
            /// False when other cards lie on top of this one; BuildArrowPath then shifts the arrow
            /// start by a quarter card height in Y.
            /// </summary>
            public bool        IsTopCard;
            /// <summary>
            /// Straight-line distance in X and Y from start to end; a value of 0 or less makes
            /// DrawMove skip the move.
            /// </summary>
            public float       PathLength;
            /// <summary>
            /// 0 selects the straight three-part arrow in DrawMove; values above 1 select the
            /// curved arrow built from Path.
            /// </summary>
            public int         SegmentCount;
            public PathSegment[] Path;
            /// <summary>
            /// World matrix for the straight arrow, mapping the unit range -0.5..0.5 on X onto the
            /// line from start to end.
            /// </summary>
            public Matrix      Transform;

            public PendingMove()
            {
                Path = new PathSegment[TutorialPlayer.PathSegmentCount];
                for( int i=0; i<TutorialPlayer.PathSegmentCount; i++)
                {
                    Path[i] = new PathSegment();
                }
            }
        }

        /// <summary>
        /// Records whether any tableau is empty; TutPlayMovesOk computes it lazily. Null means not
        /// checked yet, and CollectMoves creates one per call, so the scan runs at most once per
        /// call however many parts ask.
        /// </summary>
        class EmptyTableauCache
        {
            public bool?   EmptyTableauFound;
        }

        /// <summary>
        /// The parts of one variant, in the order they were added. CollectMoves walks them in this
        /// order, which sets the order of Moves and so the arrow colours and which move's text is
        /// drawn when arrows are shown together.
        /// </summary>
        public class PlayPartSet
        {
            public List<TutorialPlayer.TutPlayPart> Parts2;
            public PlayPartSet()
            {
                Parts2 = new List<TutPlayPart>();
            }
        }

        /// <summary>
        /// Rules and weights that ScoreMove applies for one part. The match flags SameSuit,
        /// SameColour and SameRank share one scheme: 2 requires a match, -2 requires a mismatch, 1
        /// or -1 only add the weight times 20 when the match or mismatch holds, and 0 ignores the
        /// test. As a struct it is copied on assignment, so SetupPlayParts can change a local copy,
        /// pass it to AddPlayPart and change it back without touching the stored part.
        /// </summary>
        [System.Reflection.Obfuscation  ]
        public struct TutPlayPartType
        {
            public sbyte    OneOnly;
            public float    OneOnlyWeight;
            public sbyte    SameSuit;
            public float    SameSuitWeight;
            public sbyte    SameColour;
            public float    SameColourWeight;
            public sbyte    SameRank;
            public float    SameRankWeight;
            /// <summary>
            /// 1 requires Gen.IsNextRank to hold for the moved card and the target card, -1
            /// requires Gen.IsPreviousRank, and 3 accepts either. 2 and -2 require the same as 1
            /// and -1 and add extra weight from the target rank.
            /// </summary>
            public sbyte    RankHigher;
            /// <summary>
            /// When true, King and Ace count as neighbours both ways; ScoreMove logs an error if
            /// this differs from the board setting but still uses it.
            /// </summary>
            public bool     RanksAreWrapped;
            public float    RankHigherWeight;
            /// <summary>
            /// Above 0 the target must be empty. Below 0 it must hold a card, except that -2 also
            /// allows an empty target when the moved card has the rank the space or foundation
            /// requires (extraRank in ScoreMove).
            /// </summary>
            public sbyte    ToMustBeEmpty;
            public sbyte    ToCardNeedsRankDummy;
            /// <summary>
            /// When above 0 and the target is empty, the moved card's numeric rank must equal this
            /// value; KingToSpaceType uses 13.
            /// </summary>
            public sbyte    ToSpaceNeedsRank;
            /// <summary>
            /// Non-zero limits the source candidates in CollectMoves to the top card, before any
            /// variant-specific widening.
            /// </summary>
            public sbyte    AnyCardInGroup;
            /// <summary>
            /// Each adds 20 per unit. AwardShowNewCard pays when the card below the moved one is
            /// face down, and AwardSpaces pays when the moved card is its group's bottom card and
            /// lands on a card.
            /// </summary>
            public sbyte    AwardShowNewCard;
            public sbyte    AwardSpaces;
            /// <summary>
            /// Non-zero keeps the part out of the drag pass, and in the click pass it lets an empty
            /// deck receive an arrow.
            /// </summary>
            public sbyte    ClickOnEmptyDeck;
            /// <summary>
            /// Selects a variant-specific check in ScoreMove; variants without a branch there
            /// refuse every move of the part.
            /// </summary>
            public sbyte    CustomRule;
            public float    CustomRuleWeight;
            public float    ExtraWeight;
            /// <summary>
            /// TutPlayMovesOk compares these with Gen.GetCurrentGameCodeName. When set, the part
            /// applies only to the listed codes, and NotForGameCodes excludes its listed codes;
            /// null turns either filter off.
            /// </summary>
            public string[] OnlyForGameCodes;
            public string[] NotForGameCodes;
            /// <summary>
            /// When true, a click on the empty deck is shown only while GenData.vars.CVar1 is above
            /// 0.
            /// </summary>
            public bool     OnlyIfCVarPostitive;
            /// <summary>
            /// When true, CollectMoves may offer a card that already follows the card below it in
            /// sequence.
            /// </summary>
            public bool     InSequenceAlso;
            /// <summary>
            /// The part is skipped unless at least one tableau is empty.
            /// </summary>
            public bool     MustHaveEmptyTableau;
            /// <summary>
            /// When true, every card of the source group may be tried, not only the top card or the
            /// top face-up run.
            /// </summary>
            public bool     CheckAllFromCards;
            /// <summary>
            /// Lifts ScoreMove's refusal to move a group's bottom card onto an empty target.
            /// </summary>
            public bool     AllowMoveFromSpaceToSpace;
        
            /// <summary>
            /// Takes the flags in the order used by the preset fields below; ranksAreWrapped is an
            /// sbyte in which any value above 0 means true. The flags that are not parameters start
            /// false or null, and callers set them on a copy afterwards.
            /// </summary>
            public TutPlayPartType( sbyte oneOnly, float oneOnlyWeight, 
                   sbyte sameSuit, float sameSuitWeight, 
                   sbyte sameColour, float sameColourWeight,
                   sbyte sameRank, float sameRankWeight,
                   sbyte rankHigher, sbyte ranksAreWrapped, float rankHigherWeight,
                   sbyte toMustBeEmpty,sbyte toCardNeedsRankDummy, sbyte toSpaceNeedsRank,
                   sbyte anyCardInGroup, sbyte awardShowNewCard, sbyte awardSpaces, sbyte clickOnEmptyDeck , 
                   sbyte customRule, float customRuleWeight,
                   float extraWeight )
            {
                OneOnly           = oneOnly;       OneOnlyWeight     = oneOnlyWeight;
                SameSuit          = sameSuit;      SameSuitWeight    = sameSuitWeight;
                SameColour        = sameColour;    SameColourWeight  = sameColourWeight;
                SameRank          = sameRank;      SameRankWeight    = sameRankWeight;
                RankHigher        = rankHigher;    RanksAreWrapped   = (ranksAreWrapped > 0); RankHigherWeight  = rankHigherWeight;
                ToMustBeEmpty     = toMustBeEmpty; ToCardNeedsRankDummy = toCardNeedsRankDummy; ToSpaceNeedsRank = toSpaceNeedsRank;
                AnyCardInGroup    = anyCardInGroup;AwardShowNewCard = awardShowNewCard;  AwardSpaces       = awardSpaces; ClickOnEmptyDeck = clickOnEmptyDeck; 
                CustomRule        = customRule; CustomRuleWeight  = customRuleWeight;
                ExtraWeight       = extraWeight;
                OnlyIfCVarPostitive = false;
                InSequenceAlso    = false;
                MustHaveEmptyTableau = false;
                CheckAllFromCards = false;
                OnlyForGameCodes  = null;
                NotForGameCodes   = null;
                AllowMoveFromSpaceToSpace = false;
            }
        }

        /// <summary>
        /// One hint rule. A null or None ToWhere makes it a click part, handled by the second pass
        /// of CollectMoves; otherwise it is a drag from FromWhere to ToWhere. Texts holds up to
        /// three hint texts shown in turn, and Priority adds Priority times 100 to the score of
        /// every valid move.
        /// </summary>
        [System.Reflection.Obfuscation  ]
        public class TutPlayPart
        {
            public GenClass.GenPlace    FromWhere;
            public GenClass.GenPlace?   ToWhere;
            public LocalizedText[]      Texts = new LocalizedText[3];
            public sbyte                Priority;
            public TutPlayPartType      Type;
        }



        // Variables 
        public const int PathSegmentCount = 30;
        /// <summary>
        /// LoadTutorialFile rejects any file whose Version differs from this value.
        /// </summary>
        public const int ExpectedFileVersion = 700;
        /// <summary>
        /// Cap on Moves. Once it is reached, CollectMoves stops adding drag moves and
        /// BuildArrowPath leaves a move untouched.
        /// </summary>
        public const int MaxMoves = 52;

        /// <summary>
        /// Game supplies timing, rendering and input; Gen is its rule engine and GenData the board
        /// state from Gen.Board. The constructor takes both once.
        /// </summary>
        GameSession2          Game;
        GenClass              Gen;
        GenClass.GameState    GenData;

        /// <summary>
        /// One PlayPartSet per variant index, looked up by Gen.variant; Setup recreates them all.
        /// </summary>
        PlayPartSet[] TutPlayMoves;
        /// <summary>
        /// The current hints. CollectMoves and AddClickMove fill it, and BuildMoves and ResetMoves
        /// clear it.
        /// </summary>
        List<PendingMove> Moves = new List<PendingMove>();
        /// <summary>
        /// Index of the single arrow shown when arrows are not drawn together; UpdateAnimation
        /// advances it and wraps it to 0.
        /// </summary>
        int  MoveNum        = 0;
        /// <summary>
        /// Which of the current part's three Texts is shown, 0 to 2.
        /// </summary>
        int  ApplyTextNum   = 0;
        /// <summary>
        /// When true, every move's arrow is drawn at once in its own colour and moves are not
        /// cycled; otherwise one arrow is shown at a time.
        /// </summary>
        bool IsTutorialsWithArrowsTogether = false;
        /// <summary>
        /// Game time before which UpdateAnimation does not change the shown arrow.
        /// </summary>
        double   FramePause       = 0.0;
        /// <summary>
        /// Arrow fade level from 0 to 1, multiplied into the alpha in DrawMove.
        /// </summary>
        float ArrowTransparent = 0f;
        /// <summary>
        /// Fade state: 1 fading in, -1 fading out, 0 steady, 99 waiting for FramePause before
        /// fading in.
        /// </summary>
        sbyte ArrowTransparentDir = 0;
        double TextChangePause = 0.0;
        const double MOVE_PAUSE   = 1.0;
        /// <summary>
        /// Multiplied by the move-count speed factor to give the wait between fading out one arrow
        /// and fading in the next.
        /// </summary>
        const double MOVE_CHANGE_DELAY = 0.4;
        const double TOKEN_CHANGE_DELAY = 6.0;
        const double FADE_UP_DOWN_TIME = 8.0;
        const float ARROW_TRANSPARENT_MAX = 0.3f;
        const float ARROW_YELLOW_WEIGHT_MAX = 0.8f;
        const float ARROW_TRANSPARENT_START = 0.3f;
        const float ARROW_YELLOW_WEIGHT_START = 0.8f;
        const double ARROW_TRANSPARENT_PAUSE = 3.0;

        /// <summary>
        /// Preset part types, with arguments in constructor order. For example,
        /// OneSameSuitLowerOrSpaceType sets OneOnly 2 (top card only), SameSuit 2 (suit must
        /// match), RankHigher -1 (previous rank required) and ToMustBeEmpty -2 (a card is needed
        /// unless the target is a space and the moved card has the rank the space requires).
        /// </summary>
        TutPlayPartType AnyType                      = new TutPlayPartType( 0, 0f, 0, 0f, 0, 0f, 0, 0f, 0, 0, 0f, 0, 0, 0, 0, 0, 0, 0, 0, 0f, 1f );
        TutPlayPartType SameSuitLowerType            = new TutPlayPartType( 0, 0f, 2, 1f, 0, 0f, 0, 0f, -1, 0, 1f, -1, 0, 0, 0, 0, 0, 0, 0, 0f, 0f );
        TutPlayPartType SameSuitHigherType           = new TutPlayPartType( 0, 0f, 2, 1f, 0, 0f, 0, 0f, 1, 0, 1f, -1, 0, 0, 0, 0, 0, 0, 0, 0f, 0f );
        TutPlayPartType SameSuitHigherOrLowerType    = new TutPlayPartType( 0, 0f, 2, 1f, 0, 0f, 0, 0f, 3, 0, 1f, -1, 0, 0, 0, 0, 0, 0, 0, 0f, 0f );
        TutPlayPartType OneSameSuitLowerOrSpaceType  = new TutPlayPartType( 2, 1f, 2, 1f, 0, 0f, 0, 0f, -1, 0, 1f, -2, 0, 0, 0, 0, 0, 0, 0, 0f, 0f );
        TutPlayPartType OneSameSuitLowerType         = new TutPlayPartType( 2, 1f, 2, 1f, 0, 0f, 0, 0f, -1, 0, 1f, -1, 0, 0, 0, 0, 0, 0, 0, 0f, 0f );
        TutPlayPartType OneSameSuitHigherOrSpaceType = new TutPlayPartType( 2, 1f, 2, 1f, 0, 0f, 0, 0f, 1, 0, 1f, -2, 0, 0, 0, 0, 0, 0, 0, 0f, 0f );
        TutPlayPartType OneSameSuitHigherType        = new TutPlayPartType( 2, 1f, 2, 1f, 0, 0f, 0, 0f, 1, 0, 1f, -1, 0, 0, 0, 0, 0, 0, 0, 0f, 0f );
        TutPlayPartType HigherType                   = new TutPlayPartType( 0, 0f, 0, 0f, 0, 0f, 0, 0f, 1, 0, 1f, -1, 0, 0, 0, 0, 0, 0, 0, 0f, 0f );
        TutPlayPartType HigherPreferSuitType         = new TutPlayPartType( 0, 0f, 1, 4f, 0, 0f, 0, 0f, 1, 0, 8f, -1, 0, 0, 0, 0, 0, 0, 0, 0f, 0f );
        TutPlayPartType LowerType                    = new TutPlayPartType( 0, 0f, 0, 0f, 0, 0f, 0, 0f, -1, 0, 1f, -1, 0, 0, 0, 0, 0, 0, 0, 0f, 0f );
        TutPlayPartType OneHigherOrLowerWrappedType  = new TutPlayPartType( 2, 1f, 0, 0f, 0, 0f, 0, 0f, 3, 1, 1f, -1, 0, 0, 0, 0, 0, 0, 0, 0f, 0f );
        TutPlayPartType SameColourHigherType         = new TutPlayPartType( 0, 0f, 0, 0f, 2, 1f, 0, 0f, 1, 0, 1f, -1, 0, 0, 0, 0, 0, 0, 0, 0f, 0f );
        TutPlayPartType DiffColourHigherType         = new TutPlayPartType( 0, 0f, 0, 0f, -2, 1f, 0, 0f, 1, 0, 1f, -1, 0, 0, 0, 0, 0, 0, 0, 0f, 0f );
        TutPlayPartType DiffColourLowerType          = new TutPlayPartType( 0, 0f, 0, 0f, -2, 1f, 0, 0f, -1, 0, 1f, -1, 0, 0, 0, 0, 0, 0, 0, 0f, 0f );
        /// <summary>
        /// ExtraWeight 1 gives deck-click parts a non-zero score even at priority 0, since
        /// ScoreMove treats a zero total as a refusal.
        /// </summary>
        TutPlayPartType ClickEmptyDeckType           = new TutPlayPartType( 0, 0f, 0, 0f, 0, 0f, 0, 0f, 0, 0, 0f, 0, 0, 0, 0, 0, 0, 1, 0, 0f, 1f );
        TutPlayPartType KingToSpaceType              = new TutPlayPartType( 0, 0f, 0, 0f, 0, 0f, 0, 0f, 0, 0, 0f, 1, 0, 13, 0, 0, 0, 0, 0, 0f, 1f );
        TutPlayPartType ToSpaceType                  = new TutPlayPartType( 0, 0f, 0, 0f, 0, 0f, 0, 0f, 0, 0, 0f, 1, 0, 0, 0, 0, 0, 0, 0, 0f, 1f );
        TutPlayPartType OneToSpaceType               = new TutPlayPartType( 2, 1f, 0, 0f, 0, 0f, 0, 0f, 0, 0, 0f, 1, 0, 0, 0, 0, 0, 0, 0, 0f, 1f );
        /// <summary>
        /// CustomRuleWeight 1 is these parts' base score; ScoreMove adds it only when the variant's
        /// custom check passes.
        /// </summary>
        TutPlayPartType CustomRule1Type              = new TutPlayPartType( 0, 0f, 0, 0f, 0, 0f, 0, 0f, 0, 0, 0f, 0, 0, 0, 0, 0, 0, 0, 1, 1f, 0f );
        TutPlayPartType CustomRule2Type              = new TutPlayPartType( 0, 0f, 0, 0f, 0, 0f, 0, 0f, 0, 0, 0f, 0, 0, 0, 0, 0, 0, 0, 2, 1f, 0f );
        TutPlayPartType CustomRule3Type              = new TutPlayPartType( 0, 0f, 0, 0f, 0, 0f, 0, 0f, 0, 0, 0f, 0, 0, 0, 0, 0, 0, 0, 3, 1f, 0f );



    /// <summary>
    /// Requires a game with rules. Gen and GenData are taken once here, and Setup allocates the
    /// empty part sets.
    /// </summary>
    public TutorialPlayer( GameSession2 game )
    {
        Game = game;
        Log2.Assert( Game !=null, "No game." );
        Gen = game.GetGameRules();
        Log2.Assert( Gen != null, "No gen." );
        GenData = Gen.Board;
        Setup();
    }

    /// <summary>
    /// Replaces every part set with an empty one, discarding any parts added before. AddPlayPart
    /// and HasPlayParts index this array by Gen.variant after checking it against Gen.GameCount, so
    /// the length of 125 must stay at least that count.
    /// </summary>
    void Setup()
    {
        TutPlayMoves = new PlayPartSet[ 125 ];
        for( int i = 0; i<125; i++ )
        {
            TutPlayMoves[i] = new PlayPartSet();
        }
    }

    /// <summary>
    /// Checks the same cases as SetupPlayParts: true when the current game code maps to a tutorial
    /// file or the variant falls into one of the hard-coded groups. A negative variant means no
    /// game is set up.
    /// </summary>
    public bool HasTutorial()
    {
        // Is this game a tutorial?
        if( Gen.variant < 0 )
        {
            return false;
        }

        if( GetActual(Gen.GetCurrentGameCode()) != null )
        {
            return true;
        }

        if( Gen.IsAllFaceUpVariant( -1 ) )
        {
            return true;
        }

        if( Gen.variant == Gen.ModeBeta )
        {
            return true;
        }

        if( Gen.IsStandardVariant() )
        {
            return true;
        }

        if( Gen.variant == Gen.TableauModeHalfColumns )
        {
            return true;
        }

        if( Gen.variant == Gen.GolfIndex )
        {
            return true;
        }

        if( Gen.variant == Gen.FreeCellIndex )
        {
            return true;
        }

        if( Gen.variant == Gen.SpidersCrossingBaseIndex )
        {
            return true;
        }

        if( Gen.IsBasicVariant( true ) )
        {
            return true;
        }

        if( Gen.IsReserveMode() || Gen.variant == Gen.AcesUpIndex )
        {
            return true;
        }

        if( Gen.IsVariantAllowed( true, false, false ) )
        {
            return true;
        }

        if( Gen.IsSupportedVariant( -1 ) )
        {
            return true;
        }

        if( Gen.variant == Gen.ModeReverseDeal )
        {
            return true;
        }

        if( Gen.variant == Gen.ExtraVariantM )
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Maps the current game code to the code whose tutorial file is loaded, and several codes
    /// share one file; SPIR uses ACCO's, for example. Null means no file, so SetupPlayParts falls
    /// back to its hard-coded parts.
    /// </summary>
    GenClass.GameCode? GetActual(GenClass.GameCode gc)
    {

        switch( gc )
        {
            case GenClass.GameCode.ACCO:
                return GenClass.GameCode.ACCO;
            case GenClass.GameCode.SPIR:
                return GenClass.GameCode.ACCO;
            case GenClass.GameCode.AGBE:
                return GenClass.GameCode.AGBE;
            case GenClass.GameCode.AGSO:
                return GenClass.GameCode.AGBE;
            case GenClass.GameCode.ALTE:
                return GenClass.GameCode.ALTE;
            case GenClass.GameCode.BRKW:
                return GenClass.GameCode.ALTE;
            case GenClass.GameCode.INCH:
                return GenClass.GameCode.ALTE;

            case GenClass.GameCode.UNLI:
                return GenClass.GameCode.ALTE;

            case GenClass.GameCode.BADO:
                return GenClass.GameCode.BADO;

            case GenClass.GameCode.CAIS:
                return GenClass.GameCode.BADO;

            case GenClass.GameCode.FOTH:
                return GenClass.GameCode.FOTH;
            case GenClass.GameCode.FOTE:
                return GenClass.GameCode.FOTH;
            case GenClass.GameCode.GIZA:
                return GenClass.GameCode.GIZA;
            case GenClass.GameCode.LBLU:
                return GenClass.GameCode.LBLU;
            case GenClass.GameCode.MART:
                return GenClass.GameCode.MART;
            case GenClass.GameCode.MOCA:
                return GenClass.GameCode.MOCA;
            case GenClass.GameCode.NUTE:
                return GenClass.GameCode.NUTE;
        }

        return null;
    }

    public bool IsAvailable()
    {
        return true;

    }

    public void DoNothing( )
    {


    }

    public void BeginTutorial()
    {
        // Begin - set up moves if a tutorial game, etc.

        // Ensure clean
        SetupPlayParts();

        // Check tutorial game?
        if( !HasPlayParts() )
        {
            // Not a tutorial
            return;
        }

        // Setup moves
        BuildMoves();
    }

    /// <summary>
    /// Clears the moves and the part sets, then adds the parts for the current variant. The first
    /// matching branch adds its parts and returns, so order matters: a game code with a file beats
    /// every variant test, and IsStandardVariant is tested before FreeCellIndex and the rest.
    /// </summary>
    public void SetupPlayParts()
    {
        // SetupPlayParts - set up the play parts for the current tutorial game

        // Clear arrows
        ResetMoves();

        // Local copies of the presets. Because the type is a struct, the temporary flag changes
        // below stay in these locals, and each AddPlayPart call stores its own copy.
        TutPlayPartType anyType                   = AnyType;
        TutPlayPartType customRule1Type           = CustomRule1Type;
        TutPlayPartType sameSuitHigherType        = SameSuitHigherType;
        TutPlayPartType sameSuitHigherOrLowerType = SameSuitHigherOrLowerType;
        TutPlayPartType diffColourHigherType      = DiffColourHigherType;
        TutPlayPartType kingToSpaceType           = KingToSpaceType;

        // Resets to one-at-a-time arrows. Each branch that wants all arrows at once sets this to
        // true; the all-face-up and Golf branches leave it false.
        IsTutorialsWithArrowsTogether = false;

        // Game code set?
        if( Gen.variant < 0 )
        {
            Log2.Error("Game not setup");
            return;
        }

        // A mapped code loads its parts from the file and returns even if loading fails, which
        // leaves the variant with no parts.
        GenClass.GameCode? actual = GetActual(Gen.GetCurrentGameCode());
        if( actual != null )
        {
            LoadTutorialFile( actual.Value );
            return;
        }

        if( Gen.variant == Gen.ModeBeta )
        {
            AddPlayPart( "Tutorials_MatchCardsOneRankHigherLower", null, null, GenClass.GenPlace.Fan, GenClass.GenPlace.Foundation, 3, OneHigherOrLowerWrappedType );
            IsTutorialsWithArrowsTogether = true;
            return;
        }

        if( Gen.IsStandardVariant() )
        {
            // Each priority step adds 100 to the score, so these foundation parts (16 down to 13)
            // beat building on the waste (5) and the deck clicks (1 and 0) in CollectMoves'
            // pruning.
            AddPlayPart( "Tutorials_FirstFourFoundationsUpInSuit", null, null, GenClass.GenPlace.Fan, GenClass.GenPlace.Foundation, 16, OneSameSuitLowerOrSpaceType );
            AddPlayPart( "Tutorials_LastFourFoundationsDownInSuit", null, null, GenClass.GenPlace.Fan, GenClass.GenPlace.Foundation, 15, OneSameSuitHigherOrSpaceType );
            AddPlayPart( "Tutorials_FirstFourFoundationsUpInSuit", null, null, GenClass.GenPlace.Waste, GenClass.GenPlace.Foundation, 14, OneSameSuitLowerOrSpaceType );
            AddPlayPart( "Tutorials_LastFourFoundationsDownInSuit", null, null, GenClass.GenPlace.Waste, GenClass.GenPlace.Foundation, 13, OneSameSuitHigherOrSpaceType );
            AddPlayPart( "Rule_BuildUpOrDownInSuit", null, null, GenClass.GenPlace.Fan, GenClass.GenPlace.Waste, 5, OneSameSuitHigherType );
            AddPlayPart( "Rule_BuildUpOrDownInSuit", null, null, GenClass.GenPlace.Fan, GenClass.GenPlace.Waste, 5, OneSameSuitLowerType );
            AddPlayPart( "Tutorials_AdvanceDeck", null, null, GenClass.GenPlace.Deck, null, 1, anyType );
            AddPlayPart( "Tutorials_TurnOverDeck", null, null, GenClass.GenPlace.Deck, null, 0, ClickEmptyDeckType );
            IsTutorialsWithArrowsTogether = true;
            return;
        }

        if( Gen.variant == Gen.FreeCellIndex )
        {
            AddPlayPart( "Tutorials_GapsCardMoveA", null, null, GenClass.GenPlace.Tableau, GenClass.GenPlace.Tableau, 2, customRule1Type );
            // Phones get three hint keys where other platforms get two, so UpdateAnimation cycles
            // through more texts there.
            if( PlatformDetector.IsPhoneActive() )
            {
                AddPlayPart( "Tutorials_GapsCardMoveB1", "Tutorials_GapsCardMoveB2", "Tutorials_ClickToMoveCard", GenClass.GenPlace.Tableau, GenClass.GenPlace.Tableau, 1, CustomRule2Type );
            }
            else
            {
                AddPlayPart( "Tutorials_GapsCardMoveB", "Tutorials_ClickToMoveCard", null, GenClass.GenPlace.Tableau, GenClass.GenPlace.Tableau, 1, CustomRule2Type );
            }
            AddPlayPart( "Tutorials_GapsCardMoveC", null, null, GenClass.GenPlace.Tableau, GenClass.GenPlace.Tableau, 3, CustomRule3Type );
            AddPlayPart( "Tutorials_GapsRedeal", null, null, GenClass.GenPlace.Deck, null, 0, ClickEmptyDeckType );
            IsTutorialsWithArrowsTogether = true;
            return;
        }

        if( Gen.IsReserveMode() || Gen.variant == Gen.AcesUpIndex )
        {
            AddPlayPart( "Tutorials_CombineRanks13", null, null, GenClass.GenPlace.Reserve, GenClass.GenPlace.Reserve, 5, customRule1Type );
            AddPlayPart( "Tutorials_ClickToRemoveKing", null, null, GenClass.GenPlace.Reserve, null, 4, CustomRule2Type );
            // Only the cell-pile mode offers combining from the deck and removing from it; the
            // waste versions apply to every variant in this branch.
            if( Gen.variant == Gen.ModeCellPile )
            {
                AddPlayPart( "Tutorials_CombineRanks13", null, null, GenClass.GenPlace.Deck, GenClass.GenPlace.Reserve, 3, customRule1Type );
            }

            AddPlayPart( "Tutorials_CombineRanks13", null, null, GenClass.GenPlace.Waste, GenClass.GenPlace.Reserve, 3, customRule1Type );

            if( Gen.variant == Gen.ModeCellPile )
            {
                AddPlayPart( "Tutorials_ClickToRemoveKing", null, null, GenClass.GenPlace.Deck, null, 2, CustomRule2Type );
            }

            AddPlayPart( "Tutorials_ClickToRemoveKing", null, null, GenClass.GenPlace.Waste, null, 2, CustomRule2Type );
            AddPlayPart( "Tutorials_AdvanceDeck", null, null, GenClass.GenPlace.Deck, null, 1, anyType );
            AddPlayPart( "Tutorials_TurnOverDeck", null, null, GenClass.GenPlace.Deck, null, 0, ClickEmptyDeckType );
            IsTutorialsWithArrowsTogether = true;
            return;
        }

        if( Gen.IsVariantAllowed( true, false, false ) )
        {
            if( Gen.IsVariantAllowed(false, false, false ) )
            {
                // AnyCardInGroup is set for this one part and cleared again, so later uses of the
                // local copy are not affected.
                sameSuitHigherType.AnyCardInGroup = 1;
                AddPlayPart( "Tutorials_MoveToSameSuitUpHigher", null, null, GenClass.GenPlace.Tableau, GenClass.GenPlace.Tableau, 5, sameSuitHigherType );
                sameSuitHigherType.AnyCardInGroup = 0;
            }
            else
            {
                diffColourHigherType.AnyCardInGroup = 1;
                AddPlayPart( "Tutorials_MoveToDiffColourHigher", null, null, GenClass.GenPlace.Tableau, GenClass.GenPlace.Tableau, 5, diffColourHigherType );
                diffColourHigherType.AnyCardInGroup = 0;
            }

            // In these variants any card may fill a space, so the space part uses the any type
            // with an empty target required; the others use KingToSpaceType, which needs rank 13
            // on an empty target.
            if( Gen.variant == Gen.ModeNarrowTableau || Gen.variant == Gen.DropCount || Gen.variant == Gen.ModeSevenColumnsAlt || Gen.variant == Gen.ChineseSolitaireIndex  || Gen.variant == Gen.DoubleScorpionIndex )
            {
                anyType.ToMustBeEmpty = 1;
                anyType.AnyCardInGroup = 1;
                AddPlayPart( "Rule_SpacesFilledWithAnyCardOrGroup", null, null, GenClass.GenPlace.Tableau, GenClass.GenPlace.Tableau, 4, anyType );
                anyType.ToMustBeEmpty = 0;
                anyType.AnyCardInGroup = 0;
            }
            else
            {
                AddPlayPart( "Tutorials_MoveKingsToSpaces", null, null, GenClass.GenPlace.Tableau, GenClass.GenPlace.Tableau, 4, kingToSpaceType );
            }

            // The same test as above chooses between a deck deal click and a set of waste-based
            // parts.
            if( Gen.IsVariantAllowed(false,false,false)  )
            {
                AddPlayPart( "Tutorials_ClickDealCardsToTableau", null, null, GenClass.GenPlace.Deck, null, 3, anyType );
            }
            else
            {
                AddPlayPart( "Tutorials_MoveToDiffColourHigher", null, null, GenClass.GenPlace.Waste, GenClass.GenPlace.Tableau, 3, diffColourHigherType );
                if( Gen.variant == Gen.ChineseSolitaireIndex )
                {
                    AddPlayPart( "Rule_SpacesFilledWithAnyCardOrGroup", null, null, GenClass.GenPlace.Waste, GenClass.GenPlace.Tableau, 2, ToSpaceType );
                }
                else
                {
                    AddPlayPart( "Tutorials_MoveKingsToSpaces", null, null, GenClass.GenPlace.Waste, GenClass.GenPlace.Tableau, 2, kingToSpaceType );
                }

                AddPlayPart( "Tutorials_TurnOverDeck", null, null, GenClass.GenPlace.Deck, null, 2, ClickEmptyDeckType );
            }

            IsTutorialsWithArrowsTogether = true;
            return;
        }

        if( Gen.variant == Gen.ExtraVariantM )
        {
            AddPlayPart( "Tutorials_FirstFourFoundationsUpInSuit", "Tutorials_SpacesFilledAutoFromStock", null, GenClass.GenPlace.Reserve, GenClass.GenPlace.Foundation, 4, OneSameSuitLowerOrSpaceType );
            AddPlayPart( "Tutorials_LastFourFoundationsDownInSuit", "Tutorials_SpacesFilledAutoFromStock", null, GenClass.GenPlace.Reserve, GenClass.GenPlace.Foundation, 3, OneSameSuitHigherOrSpaceType );
            anyType.ToMustBeEmpty = 1;
            AddPlayPart( "Rule_SpacesFilledWithAnyCard", null, null, GenClass.GenPlace.Reserve, GenClass.GenPlace.Reserve, 2, anyType );
            anyType.ToMustBeEmpty = 0;
            AddPlayPart( "Rule_ClickDeal1CardEachTabPile", null, null, GenClass.GenPlace.Deck, null, 1, anyType );
            IsTutorialsWithArrowsTogether = true;
            return;
        }

        if( Gen.variant == Gen.ModeReverseDeal )
        {
            AddPlayPart( "Tutorials_MatchCardsOneRankHigherLower", null, null, GenClass.GenPlace.Reserve, GenClass.GenPlace.Waste, 3, OneHigherOrLowerWrappedType );
            AddPlayPart( "Tutorials_AdvanceDeck", null, null, GenClass.GenPlace.Deck, null, 1, anyType );
            IsTutorialsWithArrowsTogether = true;
            return;
        }

        if( Gen.variant == Gen.SpidersCrossingBaseIndex )
        {
            AddPlayPart( "Tutorials_MatchCardsOneRankHigherLower", null, null, GenClass.GenPlace.Tableau, GenClass.GenPlace.Foundation, 3, OneHigherOrLowerWrappedType );
            AddPlayPart( "Tutorials_AdvanceDeck", null, null, GenClass.GenPlace.Deck, null, 1, anyType );
            IsTutorialsWithArrowsTogether = true;
            return;
        }

        if( Gen.IsBasicVariant( true ) )
        {
            AddPlayPart( "Tutorials_MoveToDiffColourHigher", null, null, GenClass.GenPlace.Tableau, GenClass.GenPlace.Tableau, 7, diffColourHigherType );
            AddPlayPart( "Tutorials_MoveToDiffColourHigher", null, null, GenClass.GenPlace.Waste, GenClass.GenPlace.Tableau, 6, diffColourHigherType );
            if( Gen.variant == Gen.VariantWheelLock )
            {
                AddPlayPart( "Rule_SpacesFilledWithAnyCardOrGroup", null, null, GenClass.GenPlace.Tableau, GenClass.GenPlace.Tableau, 5, ToSpaceType );
                AddPlayPart( "Rule_SpacesFilledWithAnyCardOrGroup", null, null, GenClass.GenPlace.Waste, GenClass.GenPlace.Tableau, 4, ToSpaceType );
            }
            else
            {
                AddPlayPart( "Tutorials_MoveKingsToSpaces", null, null, GenClass.GenPlace.Waste, GenClass.GenPlace.Tableau, 5, kingToSpaceType );
                AddPlayPart( "Tutorials_MoveKingsToSpaces", null, null, GenClass.GenPlace.Tableau, GenClass.GenPlace.Tableau, 4, kingToSpaceType );
            }
            AddPlayPart( "Tutorials_FoundationsUpInSuit", null, null, GenClass.GenPlace.Waste, GenClass.GenPlace.Foundation, 3, OneSameSuitLowerOrSpaceType );
            AddPlayPart( "Tutorials_FoundationsUpInSuit", null, null, GenClass.GenPlace.Tableau, GenClass.GenPlace.Foundation, 2, OneSameSuitLowerOrSpaceType );
            AddPlayPart( "Tutorials_AdvanceDeck", null, null, GenClass.GenPlace.Deck, null, 1, anyType );
            if( Gen.variant != Gen.VariantSpiderBuild )
            {
                AddPlayPart( "Tutorials_TurnOverDeck", null, null, GenClass.GenPlace.Deck, null, 0, ClickEmptyDeckType );
            }
            IsTutorialsWithArrowsTogether = true;
            return;
        }


        // This branch does not set IsTutorialsWithArrowsTogether, so its moves are shown one at a
        // time; the deck turnover part is added only for FortyThievesIndex.
        if( Gen.IsAllFaceUpVariant( -1 ) )
        {
            sameSuitHigherType.AnyCardInGroup = 1;
            AddPlayPart( "Tutorials_BuildDownSuit", null, null, GenClass.GenPlace.Tableau, GenClass.GenPlace.Tableau, 7, sameSuitHigherType );
            sameSuitHigherType.AnyCardInGroup = 0;

            AddPlayPart( "Tutorials_BuildDownSuit", null, null, GenClass.GenPlace.Waste, GenClass.GenPlace.Tableau, 6, sameSuitHigherType );
            kingToSpaceType.AnyCardInGroup = 1;
            AddPlayPart( "Tutorials_MoveKingsToSpaces", null, null, GenClass.GenPlace.Waste, GenClass.GenPlace.Tableau, 5, kingToSpaceType );
            AddPlayPart( "Tutorials_MoveKingsToSpaces", null, null, GenClass.GenPlace.Tableau, GenClass.GenPlace.Tableau, 4, kingToSpaceType );
            kingToSpaceType.AnyCardInGroup = 0;
            AddPlayPart( "Tutorials_FoundationsUpInSuit", null, null, GenClass.GenPlace.Waste, GenClass.GenPlace.Foundation, 3, OneSameSuitLowerOrSpaceType );
            AddPlayPart( "Tutorials_FoundationsUpInSuit", null, null, GenClass.GenPlace.Tableau, GenClass.GenPlace.Foundation, 2, OneSameSuitLowerOrSpaceType );
            AddPlayPart( "Tutorials_AdvanceDeck", null, null, GenClass.GenPlace.Deck, null, 1, anyType );
            if( Gen.variant == Gen.FortyThievesIndex  )
            {
                AddPlayPart( "Tutorials_TurnOverDeck", null, null, GenClass.GenPlace.Deck, null, 0, ClickEmptyDeckType );
            }
            return;
        }

        if( Gen.variant == Gen.TableauModeHalfColumns )
        {

            // OneOnly 2 limits the source to the top card for this part only.
            sameSuitHigherType.OneOnly = 2;
            AddPlayPart( "Tutorials_BuildDownSuit", null, null, GenClass.GenPlace.Tableau, GenClass.GenPlace.Tableau, 4, sameSuitHigherType );
            sameSuitHigherType.OneOnly = 0;
            AddPlayPart( "Tutorials_FoundationsUpInSuit", null, null, GenClass.GenPlace.Tableau, GenClass.GenPlace.Foundation, 3, OneSameSuitLowerOrSpaceType );
            AddPlayPart( "Tutorials_ShuffleAndRedeal", null, null, GenClass.GenPlace.Deck, null, 0, ClickEmptyDeckType );
            IsTutorialsWithArrowsTogether = true;
            return;
        }

        if( Gen.variant == Gen.GolfIndex )
        {
            customRule1Type.OneOnly = 2;
            AddPlayPart( "Tutorials_CombineRanks14", null, null, GenClass.GenPlace.Fan, GenClass.GenPlace.Fan, 5, customRule1Type );
            customRule1Type.OneOnly = 0;
            return;
        }

        if( Gen.IsSupportedVariant( -1 ) )
        {
            AddPlayPart( "Tutorials_FirstFourFoundationsUpInSuit", null, null, GenClass.GenPlace.Reserve, GenClass.GenPlace.Foundation, 20, OneSameSuitLowerOrSpaceType );
            AddPlayPart( "Tutorials_LastFourFoundationsDownInSuit", null, null, GenClass.GenPlace.Reserve, GenClass.GenPlace.Foundation, 19, OneSameSuitHigherOrSpaceType );
            AddPlayPart( "Tutorials_FirstFourFoundationsUpInSuit", null, null, GenClass.GenPlace.Tableau, GenClass.GenPlace.Foundation, 15, OneSameSuitLowerOrSpaceType );
            AddPlayPart( "Tutorials_LastFourFoundationsDownInSuit", null, null, GenClass.GenPlace.Tableau, GenClass.GenPlace.Foundation, 14, OneSameSuitHigherOrSpaceType );
            if( Gen.variant == Gen.ModeEpsilon )
            {
                sameSuitHigherOrLowerType.OneOnly = 2;
                AddPlayPart( "Tutorials_MoveToSameSuitUpHigherOrLower", null, null, GenClass.GenPlace.Reserve, GenClass.GenPlace.Tableau, 10, sameSuitHigherOrLowerType );
                AddPlayPart( "Tutorials_MoveToSameSuitUpHigherOrLower", null, null, GenClass.GenPlace.Tableau, GenClass.GenPlace.Tableau, 6, sameSuitHigherOrLowerType );
                sameSuitHigherOrLowerType.OneOnly = 0;
            }
            // Epsilon mode raises the deal click from priority 1 to 3.
            sbyte dealPriority = 1;
            if( Gen.variant == Gen.ModeEpsilon )
            {
                dealPriority = 3;
            }
            AddPlayPart( "Tutorials_ClickDealCardsToTableau", null, null, GenClass.GenPlace.Deck, null, dealPriority, anyType );
            AddPlayPart( "Tutorials_MoveACardToASpace", null, null, GenClass.GenPlace.Tableau, GenClass.GenPlace.Reserve, 2, OneToSpaceType );
            IsTutorialsWithArrowsTogether = true;
            return;
        }
    }

    /// <summary>
    /// Returns a text key for a numbered hint token. Only ModeFoundationOne has any; unknown
    /// numbers and other variants give null, with an error logged when report is true.
    /// </summary>
    public string GetTokenText( int tokenNum, bool report )
    {
        // Text token for tokenNum in the current game
        if( Gen.variant < 0 )
        {
            Log2.Error("Game not setup");
            return null;
        }

        if( Gen.variant == Gen.ModeFoundationOne )
        {
            switch( tokenNum )
            {
                case 0:
                    return "Tutorials_MoveToSameSuitUpHigherWhenPossible";
                case 1:
                    return "Tutorials_MoveToUpHigher";
                case 2:
                    return "Tutorials_ClickDealCardsToTableau";
                case 7:
                    return "Tutorials_NoMorePlaysAvailable";
                case 8:
                    return "Tutorials_GameCompleted";
            }

            if( report )
            {
                Log2.Error("No text " + tokenNum.ToString() + " for current game");
            }
            return null;
        }

        if( report )
        {
            Log2.Error("No tokens for current game");
        }
        return null;
    }

    /// <summary>
    /// Builds a part for the current variant and appends it to that variant's set, so it must be
    /// called after Setup has run. Each non-null message key is looked up and kept as LocalizedText
    /// when the lookup gives a non-empty key; a null or unknown key leaves that text slot null.
    /// </summary>
    public void AddPlayPart( string msg1, string msg2, string msg3, GenClass.GenPlace from, GenClass.GenPlace? to, sbyte priority, TutPlayPartType tppt)
    {
        // Add a part to the current game
        int g;

        // With an invalid variant the error is reported and the part is dropped.
        g = Gen.variant;
        if( g< 0 || g>= Gen.GameCount )
        {
            Log2.ReportInternalError(null);
            return;
        }

        var ga = TutPlayMoves[g];
        if( ga == null || ga.Parts2 == null)
        {
            Log2.ReportInternalError(null);
            return;
        }

        TutorialPlayer.TutPlayPart tpp = new TutorialPlayer.TutPlayPart();
        for( int i = 0; i<3; i++ )
        {
            string msg;
            
            if( i == 0 )
            {
                msg = msg1;
            }
            else
            if( i == 1 )
            {
                msg = msg2;
            }
            else
            {
                msg = msg3;
            }

            tpp.Texts[i]   = null;
            string tok = null;
            if( msg != null )
            {
                // The null-conditional leaves tok null when the text is not found.
                tok = LanguageManager.FetchText( msg )?.GetKey();
            }

            if( tok != null && StringExtensions.IsNotNullOrEmpty(tok) )
            {
                tpp.Texts[i]   = new LocalizedText( tok );

                // On phones and tablets the first occurrence of the click word is swapped for the
                // tap word. If tok is prefix + txt1 + rest with txt1 found at index s, the new key
                // is prefix + txt2 + rest.
                if( PlatformDetector.IsPhoneOrTablet() )
                {
                    string txt1 = LanguageManager.FetchText( "Misc_ClickAction" )?.GetKey();
                    string txt2 = LanguageManager.FetchText( "Misc_TapAction" )?.GetKey();

                    if( StringExtensions.IsNotNullOrEmpty(txt1) && StringExtensions.IsNotNullOrEmpty(txt2) )
                    {
                        // A trailing space is added to both, so only a whole word followed by a
                        // space is matched and replaced.
                        txt1 += " ";
                        txt2 += " ";

                        int s = tok.IndexOf( txt1 );
                        if( s >= 0 )
                        {
                            // Need to do replacement
                            string t  = tok.Substring(0,s);
                            t        += txt2;
                            t        += tok.Substring(s+ txt1.Length);

                            tpp.Texts[i].ChangeKey( t );
                        }
                    }
                }
            }
        }
        tpp.FromWhere  = from;
        tpp.ToWhere    = to;
        tpp.Priority   = priority;
        tpp.Type       = tppt;

        ga.Parts2.Add( tpp ); 
    }

    /// <summary>
    /// True only while the tutorial is active and the current variant has at least one part; an
    /// out-of-range variant logs an error.
    /// </summary>
    public bool HasPlayParts()
    {
        // Are there play parts for the current game?
        if( Gen.variant < 0 || Gen.variant >= Gen.GameCount )
        {
            Log2.Error("Invalid game num " + Gen.variant.ToString());
            return false;
        }

        if( !Game.GetInteraction().IsTutorialActive() || TutPlayMoves[Gen.variant] == null )
        {
            return false;
        }

        if( TutPlayMoves[Gen.variant].Parts2 == null || TutPlayMoves[Gen.variant].Parts2.Count <= 0 )
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Rebuilds Moves from scratch. It stops with an empty list when Gen.HitCandidates is empty or
    /// the player holds a selection.
    /// </summary>
    public void BuildMoves()
    {
        // Build the list of moves to show for the current position
        if( !HasPlayParts() )
        {
            return;
        }

        Moves.Clear();
        MoveNum = 0;
        ApplyTextNum = 0;
        // Texts start changing 3 seconds after a rebuild.
        TextChangePause = Game.GetGame().GameTime + 3d;

        if( Gen.HitCandidates.Count == 0 )
        {
            return;
        }

        if( GenData.selection.cardGroup.State.NumCards != 0 )
        {
            return;
        }

        CollectMoves();

        // Fewer moves give a longer pause. speed = (53 - count) / 53, so 1 move gives about 0.98 s
        // and 40 moves about 0.25 s; with at most 52 moves it never reaches 0.
        double speed = (53 - Moves.Count) / 53d;
        FramePause = Game.GetGame().GameTime + 1d * speed;
        ArrowTransparent = 0f;
        ArrowTransparentDir = 1;

        // Keeps MoveNum a valid index. With no moves it ends at 0, and DrawHighlight reads it only
        // when Moves is not empty.
        if( MoveNum >= Moves.Count )
        {
            MoveNum = Moves.Count - 1;
        }
        if( MoveNum < 0 )
        {
            MoveNum = 0;
        }
    }

    /// <summary>
    /// Adds hints for the current variant in two passes: drag moves for parts with a target, then
    /// clicks for parts without one. It then prunes the new moves to those with the highest score.
    /// It returns false on an internal error, or when every new move scores 0, in which case all of
    /// them are removed.
    /// </summary>
    public bool CollectMoves()
    {
        // Add the best scoring moves of the play parts to Moves
        int startCount = Moves.Count;
        PlayPartSet partSet = TutPlayMoves[Gen.variant];
        if( partSet == null || partSet.Parts2 == null )
        {
            Log2.Error("TP not ok.");
            return false;
        }

        // One cache is shared by both passes, so the empty-tableau scan runs once.
        EmptyTableauCache cache = new EmptyTableauCache();

        for( int partNum = 0; partNum < partSet.Parts2.Count; partNum++ )
        {
            TutPlayPart part = partSet.Parts2[partNum];
            // Parts that click an empty deck are left to the second pass. Parts with no target
            // still reach the loops below but add nothing, because toCount stays 0.
            if( part.Type.ClickOnEmptyDeck != 0 || !TutPlayMovesOk( part, ref cache ) )
            {
                continue;
            }

            int fromCount = 0;
            CardGroupCollection fromGroups = null;
            CardGroup fromSingle = null;
            int toCount = 0;
            CardGroupCollection toGroups = null;
            CardGroup toSingle = null;

            // Picks the source groups, where the deck and the waste are single groups. Any other
            // place leaves fromCount at 0, so the part adds no drag moves.
            switch( part.FromWhere )
            {
                case GenClass.GenPlace.Tableau:
                    fromCount = GenData.tableaus.Count();
                    fromGroups = GenData.tableaus;
                    break;
                case GenClass.GenPlace.Fan:
                    fromCount = GenData.fans.Count();
                    fromGroups = GenData.fans;
                    break;
                case GenClass.GenPlace.Deck:
                    fromCount = 1;
                    fromSingle = GenData.ruleSet;
                    break;
                case GenClass.GenPlace.Waste:
                    fromCount = 1;
                    fromSingle = GenData.rules;
                    break;
                case GenClass.GenPlace.Cell:
                    fromCount = GenData.cells.Count();
                    fromGroups = GenData.cells;
                    break;
                case GenClass.GenPlace.Reserve:
                    fromCount = GenData.reserves.Count();
                    fromGroups = GenData.reserves;
                    break;
            }

            // Picks the target groups the same way; Cell and a null target are not handled here
            // and leave toCount at 0.
            if( part.ToWhere == GenClass.GenPlace.Foundation )
            {
                toCount = GenData.foundations.Count();
                toGroups = GenData.foundations;
            }
            else if( part.ToWhere == GenClass.GenPlace.Tableau )
            {
                toCount = GenData.tableaus.Count();
                toGroups = GenData.tableaus;
            }
            else if( part.ToWhere == GenClass.GenPlace.Fan )
            {
                toCount = GenData.fans.Count();
                toGroups = GenData.fans;
            }
            else if( part.ToWhere == GenClass.GenPlace.Reserve )
            {
                toCount = GenData.reserves.Count();
                toGroups = GenData.reserves;
            }
            else if( part.ToWhere == GenClass.GenPlace.Waste )
            {
                toCount = 1;
                toSingle = GenData.rules;
            }

            for( int stackIndex = 0; stackIndex < fromCount; stackIndex++ )
            {
                CardGroup fromGroup;
                if( fromSingle != null )
                {
                    fromGroup = fromSingle;
                }
                else if( fromGroups != null )
                {
                    fromGroup = fromGroups.GetGroup( stackIndex );
                }
                else
                {
                    Log2.ReportInternalError(null);
                    return false;
                }

                // By default only the top card, or the lowest card of the face-up run at the top,
                // is tried; CheckAllFromCards tries all cards. An empty group gives firstCard 0
                // and lastCard -1, so no card is tried.
                int firstCard = 0;
                int lastCard = fromGroup.State.NumCards - 1;
                if( !part.Type.CheckAllFromCards )
                {
                    if( fromGroup.State.Align == CardGroup.AlignType.Stacked || part.Type.OneOnly == 2 || part.Type.AnyCardInGroup != 0 )
                    {
                        // Only the top card
                        firstCard = Math.Max( fromGroup.State.NumCards - 1, 0 );
                    }
                    else if( fromGroup.State.NumCards > 0 )
                    {
                        // Only the first of the face up cards at the top
                        firstCard = fromGroup.State.NumCards - 1;
                        // Walks down from the top while cards are face up. With 5 cards where
                        // indexes 2 to 4 are face up, firstCard and lastCard both end at 2.
                        for( int c = fromGroup.State.NumCards - 1; c >= 0; c-- )
                        {
                            if( !fromGroup.GetCardAt( c ).FaceUp2 )
                            {
                                break;
                            }
                            firstCard = c;
                        }
                        lastCard = firstCard;
                    }
                }

                // These variants widen the range to the whole face-up run up to lastCard:
                // firstCard becomes one past the highest face-down card at or below it. With 6
                // cards, 0 to 2 face down and lastCard 5, cards 3 to 5 are tried.
                if( Gen.IsVariantAllowed( true, false, true ) || Gen.IsAllFaceUpVariant( -1 ) )
                {
                    if( fromGroup.State.Align != CardGroup.AlignType.Stacked )
                    {
                        firstCard = 0;
                        for( int c = 0; c <= lastCard; c++ )
                        {
                            if( !fromGroup.GetCardAt( c ).FaceUp2 )
                            {
                                firstCard = c + 1;
                            }
                        }
                    }
                }

                for( int cardIndex = firstCard; cardIndex <= lastCard; cardIndex++ )
                {
                    if( cardIndex < 0 || cardIndex >= fromGroup.State.NumCards )
                    {
                        continue;
                    }

                    // TryPickUpSelection reads the click target (place value plus stack index) and
                    // the card index from Gen. They are set for the query and restored right
                    // after, so the player's input state is unchanged.
                    short savedClickTarget = Gen.ClickTarget;
                    short savedDragPlace = Gen.DragTargetPlace;
                    Gen.ClickTarget = (short)( (int)part.FromWhere + stackIndex );
                    Gen.DragTargetPlace = (short)cardIndex;
                    bool canPickUp = Gen.TryPickUpSelection( 0, true, 1, (short)part.FromWhere );
                    Gen.ClickTarget = savedClickTarget;
                    Gen.DragTargetPlace = savedDragPlace;
                    if( !canPickUp )
                    {
                        continue;
                    }

                    Card fromCard = fromGroup.GetCardAt( cardIndex );
                    for( int toIndex = 0; toIndex < toCount; toIndex++ )
                    {
                        CardGroup toGroup;
                        if( toSingle != null )
                        {
                            toGroup = toSingle;
                        }
                        else if( toGroups != null )
                        {
                            toGroup = toGroups.GetGroup( toIndex );
                        }
                        else
                        {
                            Log2.ReportInternalError(null);
                            return false;
                        }

                        // A null card here is treated as an empty target below.
                        Card toCard = toGroup.GetTopCard( false );
                        bool ok = true;

                        // A group cannot be its own target when its cards are laid out vertically
                        // from the top or stacked.
                        if( fromGroup == toGroup && ( fromGroup.GetAlign() == CardGroup.AlignType.VertFromTop || fromGroup.GetAlign() == CardGroup.AlignType.Stacked ) )
                        {
                            ok = false;
                        }

                        // Within the same place, a face-up card that already follows the card
                        // below it under the game's drop rule is not offered, so a built sequence
                        // is not broken up. InSequenceAlso or OneOnly 2 lift this, and a FanRule
                        // of 21 skips the rule check for fans.
                        if( ok && !part.Type.InSequenceAlso && part.Type.OneOnly != 2 &&
                            part.FromWhere == part.ToWhere && cardIndex > 0 && fromCard != null && fromGroup.GetAlign() != CardGroup.AlignType.Stacked )
                        {
                            // Don't break up a sequence that is already built
                            Card below = fromGroup.GetCardAt( cardIndex - 1 );
                            if( below != null && below.FaceUp2 && fromCard.FaceUp2 )
                            {
                                bool inSequence = false;
                                if( part.FromWhere == GenClass.GenPlace.Tableau )
                                {
                                    inSequence = Gen.MatchesSelectionRuleForCards( Gen.Board.vars.SelDropRule.TableauRule, below, fromCard, true );
                                }
                                else if( part.FromWhere == GenClass.GenPlace.Fan )
                                {
                                    if( Gen.Board.vars.SelDropRule.FanRule != 21 )
                                    {
                                        inSequence = Gen.MatchesSelectionRuleForCards( Gen.Board.vars.SelDropRule.FanRule, below, fromCard, true );
                                    }
                                }
                                else
                                {
                                    Log2.Error("Not supported for FromWhere " + part.FromWhere.ToString() + ".");
                                }

                                if( inSequence )
                                {
                                    ok = false;
                                }
                            }

                            // These variants also keep in place a card lying on a same-suit card
                            // whose numeric rank is one higher.
                            if( ok && ( Gen.variant == Gen.ModeTwoDeckDeal || Gen.variant == Gen.DoubleScorpionIndex || Gen.variant == Gen.VariantTableauStack || Gen.variant == Gen.FortyThievesAltIndex ) )
                            {
                                if( below != null && below.GetSuit() == fromCard.GetSuit() && (int)below.GetRank() == (int)fromCard.GetRank() + 1 )
                                {
                                    ok = false;
                                }
                            }

                            // These variants keep a card lying on a different-colour card whose
                            // numeric rank is one higher.
                            if( ok && ( Gen.variant == Gen.ChallengeVariant || Gen.variant == Gen.ChineseSolitaireIndex ) )
                            {
                                if( below != null && below.GetColour() != fromCard.GetColour() && (int)below.GetRank() == (int)fromCard.GetRank() + 1 )
                                {
                                    ok = false;
                                }
                            }

                            // Epsilon keeps a card lying on a same-suit card one rank away in
                            // either direction.
                            if( ok && Gen.variant == Gen.ModeEpsilon && below != null && below.GetSuit() == fromCard.GetSuit() )
                            {
                                if( (int)below.GetRank() == (int)fromCard.GetRank() + 1 || (int)below.GetRank() == (int)fromCard.GetRank() - 1 )
                                {
                                    ok = false;
                                }
                            }
                        }

                        // In supported variants spaces fill in index order. A reserve is refused
                        // while any lower reserve is empty, and foundations fill in two blocks of
                        // four, so target 6 needs 4 and 5 filled while 0 and 4 are always allowed.
                        if( ok && Gen.IsSupportedVariant( -1 ) && toCard == null )
                        {
                            // Spaces are filled in order
                            if( part.ToWhere == GenClass.GenPlace.Reserve && toIndex > 0 )
                            {
                                for( int i = 0; i < toIndex; i++ )
                                {
                                    if( i < Gen.Board.reserves.Count() && Gen.Board.reserves.GetGroup( i ).GetNumCards() == 0 )
                                    {
                                        ok = false;
                                        break;
                                    }
                                }
                            }

                            if( part.ToWhere == GenClass.GenPlace.Foundation && ( ( toIndex > 0 && toIndex < 4 ) || ( toIndex > 4 && toIndex < 8 ) ) )
                            {
                                int first = toIndex >= 4 ? 4 : 0;
                                for( int i = first; i < toIndex; i++ )
                                {
                                    if( i < Gen.Board.foundations.Count() && Gen.Board.foundations.GetGroup( i ).GetNumCards() == 0 )
                                    {
                                        ok = false;
                                        break;
                                    }
                                }
                            }
                        }

                        // Also drops a move of a card onto itself.
                        if( !ok || fromCard == null || fromCard == toCard )
                        {
                            continue;
                        }

                        GenClass.GameState board = Gen.Board;
                        // For an occupied target, the game's drop callback is asked twice: first
                        // whether the card can be picked up (true), then whether it can be dropped
                        // on the target (false). The selection, click target and drag place are
                        // set for the query and restored afterwards.
                        if( toCard != null )
                        {
                            // Check that the game allows the pick up and drop
                            if( board.selection.IsEmpty() )
                            {
                                if( Gen.AutoplayContext.dropCallback != null )
                                {
                                    short savedSelection = board.selection.fromWhere;
                                    short savedTarget = Gen.ClickTarget;
                                    short savedPlace = Gen.DragTargetPlace;

                                    board.selection.fromWhere = (short)( (int)part.FromWhere + stackIndex );
                                    Gen.ClickTarget = board.selection.fromWhere;
                                    Gen.DragTargetPlace = (short)cardIndex;
                                    if( !Gen.AutoplayContext.dropCallback( 0, true, 2 ) )
                                    {
                                        ok = false;
                                    }

                                    if( ok )
                                    {
                                        // While the drop is tested, IsLocked2 is raised and the
                                        // source is cut to cardIndex cards, so the moved cards are
                                        // not counted in it; both are restored afterwards. Moving
                                        // index 3 from a 6-card pile tests with 3 cards left, then
                                        // sets 6 again.
                                        Gen.IsLocked2 = true;
                                        short numCards = fromGroup.GetNumCards();
                                        fromGroup.SetNumCards( (short)cardIndex );
                                        Gen.ClickTarget = (short)( (int)part.ToWhere.Value + toIndex );
                                        // The drop position is the target's top card.
                                        Gen.DragTargetPlace = (short)( toGroup.GetNumCards() - 1 );
                                        if( !Gen.AutoplayContext.dropCallback( 0, false, 2 ) )
                                        {
                                            ok = false;
                                        }
                                        fromGroup.SetNumCards( numCards );
                                        Gen.IsLocked2 = false;
                                    }

                                    board.selection.fromWhere = savedSelection;
                                    Gen.ClickTarget = savedTarget;
                                    Gen.DragTargetPlace = savedPlace;
                                }
                                else
                                {
                                    Log2.Error("No sel func set.");
                                }
                            }
                            else
                            {
                                // With a selection held, the drop test is skipped and ok stays as
                                // it was.
                                Log2.Error("Selection is not empty.");
                            }
                        }

                        float score = 0f;
                        if( ok )
                        {
                            score = ScoreMove( true, partNum, part, fromGroup, stackIndex, cardIndex, fromCard, toGroup, toIndex, toGroup.State.NumCards - 1, toCard );
                        }

                        // A zero score means ScoreMove refused the move.
                        if( score <= 0f || Moves.Count >= MaxMoves )
                        {
                            continue;
                        }

                        // Skip the reverse of a move already listed
                        bool duplicate = false;
                        // A move that exactly reverses one already listed is skipped, so when A
                        // onto B is present, B onto A does not get a second arrow.
                        foreach( PendingMove existing in Moves )
                        {
                            if( existing.FromGroup == toGroup && existing.FromCard == toCard && existing.ToGroup == fromGroup && existing.ToCard == fromCard )
                            {
                                duplicate = true;
                            }
                        }
                        if( duplicate )
                        {
                            continue;
                        }

                        PendingMove move = new PendingMove();
                        move.Part = part;
                        move.FromGroup = fromGroup;
                        move.FromCard = fromCard;
                        move.FromStackIndex = stackIndex;
                        move.FromCardIndex = cardIndex;
                        move.ToGroup = toGroup;
                        move.ToCard = toCard;
                        move.ToStackIndex = toIndex;
                        move.ToCardIndex = toGroup.State.NumCards - 1;
                        move.Score = score;
                        move.IsTopCard = cardIndex == fromGroup.State.NumCards - 1;

                        // The arrow ends on the target card, or on the group position for an empty
                        // target.
                        Vector3 startPos = fromCard.ComputeAbsolutePos();
                        if( toCard != null )
                        {
                            Vector3 endPos = toCard.ComputeAbsolutePos();
                            BuildArrowPath( in startPos, in endPos, ref move );
                        }
                        else
                        {
                            BuildArrowPath( in startPos, in toGroup.State.Pos, ref move );
                        }
                        Moves.Add( move );
                    }
                }
            }
        }

        // Second pass: parts without a target become clicks on one group.
        for( int partNum = 0; partNum < partSet.Parts2.Count; partNum++ )
        {
            // Clicks on a group
            TutPlayPart part = partSet.Parts2[partNum];
            if( part.ToWhere.HasValue && part.ToWhere != GenClass.GenPlace.None )
            {
                continue;
            }
            if( !TutPlayMovesOk( part, ref cache ) )
            {
                continue;
            }

            CardGroup group = null;
            int stackIndex = -1;
            // With a custom rule, a group is found only in special-rule mode, and only one whose
            // top card has rank King. It is the deck in cell-pile mode, the waste, the first
            // reserve with such a card, or the first such tableau in AlternateGameNum. All other
            // cases leave group null.
            if( part.Type.CustomRule != 0 )
            {
                if( Gen.IsSpecialRuleMode() )
                {
                    if( Gen.variant == Gen.ModeCellPile && part.FromWhere == GenClass.GenPlace.Deck )
                    {
                        group = GenData.ruleSet;
                        stackIndex = 0;
                        if( group.GetTopCard( false ) == null || group.GetTopCard( true ).Rank2 != Cards.Rank.King )
                        {
                            group = null;
                        }
                    }
                    else if( part.FromWhere == GenClass.GenPlace.Waste )
                    {
                        group = GenData.rules;
                        stackIndex = 0;
                        if( group.GetTopCard( false ) == null || group.GetTopCard( true ).Rank2 != Cards.Rank.King )
                        {
                            group = null;
                        }
                    }
                    else if( part.FromWhere == GenClass.GenPlace.Reserve )
                    {
                        bool found = false;
                        for( int i = 0; i < GenData.reserves.Count(); i++ )
                        {
                            group = GenData.reserves.GetGroup( i );
                            stackIndex = i;
                            if( group.GetTopCard( false ) != null && group.GetTopCard( true ).Rank2 == Cards.Rank.King )
                            {
                                found = true;
                                break;
                            }
                        }
                        if( !found )
                        {
                            group = null;
                        }
                    }
                    else if( Gen.variant == Gen.AlternateGameNum && part.FromWhere == GenClass.GenPlace.Tableau )
                    {
                        bool found = false;
                        for( int i = 0; i < GenData.tableaus.Count(); i++ )
                        {
                            group = GenData.tableaus.GetGroup( i );
                            stackIndex = i;
                            if( group.GetTopCard( false ) != null && group.GetTopCard( true ).Rank2 == Cards.Rank.King )
                            {
                                found = true;
                                break;
                            }
                        }
                        if( !found )
                        {
                            group = null;
                        }
                    }
                }
            }
            else if( part.FromWhere == GenClass.GenPlace.Deck )
            {
                // A plain deck part always clicks the deck.
                group = GenData.ruleSet;
                stackIndex = 0;
            }
            else
            {
                Log2.Error("Unexpected from where [" + part.FromWhere.ToString() + "]");
            }

            if( group == null )
            {
                continue;
            }

            // A non-empty group gets an arrow to its top card. An empty deck gets one only for a
            // ClickOnEmptyDeck part, and only when the checks below allow it.
            if( group.State.NumCards > 0 )
            {
                AddClickMove( part, group, stackIndex, group.GetTopCard( true ) );
            }
            else if( part.Type.ClickOnEmptyDeck != 0 && part.FromWhere == GenClass.GenPlace.Deck )
            {
                bool show = true;
                // In these variants nothing can be turned over when both the deck and the waste
                // are empty.
                if( Gen.IsBasicVariant( true ) || Gen.IsAllFaceUpVariant( -1 ) || Gen.IsStandardVariant() )
                {
                    if( GenData.ruleSet.GetNumCards() <= 0 && GenData.rules.GetNumCards() <= 0 )
                    {
                        show = false;
                    }
                }
                // These cases also need GenData.vars.CVar1 above 0.
                if( part.Type.OnlyIfCVarPostitive || Gen.IsReserveMode() || Gen.IsStandardVariant() || Gen.variant == Gen.FreeCellIndex || Gen.variant == Gen.GolfIndex )
                {
                    if( GenData.vars.CVar1 <= 0 )
                    {
                        show = false;
                    }
                }
                if( show )
                {
                    AddClickMove( part, group, stackIndex, group.GetTopCard( false ) );
                }
            }
        }

        // Keep only the best scoring of the new moves
        float best = -1f;
        // Pruning. Click moves still score 0 and are scored here. Each round finds the best score
        // among the new moves and removes the first one below it, repeating until nothing is
        // removed, so ties survive. A priority-5 drag scoring 540 and a priority-1 deck click
        // scoring 101 leave only the drag.
        if( Moves.Count - startCount > 0 )
        {
            bool removed;
            do
            {
                best = -99999f;
                for( int i = startCount; i < Moves.Count; i++ )
                {
                    PendingMove move = Moves[i];
                    if( move.Score == 0f )
                    {
                        move.Score = ScoreMove( true, i, move.Part, move.FromGroup, move.FromStackIndex, move.FromCardIndex, move.FromCard, move.ToGroup, move.ToStackIndex, move.ToCardIndex, move.ToCard );
                    }
                    if( move.Score >= best )
                    {
                        best = move.Score;
                    }
                }

                removed = false;
                for( int i = startCount; i < Moves.Count; i++ )
                {
                    if( Moves[i].Score < best )
                    {
                        Moves.RemoveAt( i );
                        removed = true;
                        break;
                    }
                }
            }
            while( removed );
        }

        // A best score of 0 means none of the new moves is valid, so all are removed. With no new
        // moves at all, best stays -1 and the method returns true.
        if( best == 0f )
        {
            while( Moves.Count > startCount )
            {
                Moves.RemoveAt( Moves.Count - 1 );
            }
            return false;
        }
        return true;
    }

    /// <summary>
    /// Builds a click hint for group; it is scored later in CollectMoves, since Score starts at 0.
    /// The arrow starts 0.3 card widths along X and 0.8 card heights back along Y from the group
    /// position, and ends on that position.
    /// </summary>
    void AddClickMove( TutPlayPart part, CardGroup group, int stackIndex, Card toCard )
    {
        // Add a move that is a click on group
        PendingMove move = new PendingMove();
        move.Part = part;
        move.FromGroup = null;
        move.FromCard = null;
        move.FromStackIndex = -1;
        move.FromCardIndex = -1;
        move.ToGroup = group;
        move.ToCard = toCard;
        move.ToStackIndex = stackIndex;
        // Index of the top card, or -1 for an empty group.
        move.ToCardIndex = group.State.NumCards - 1;
        move.Score = 0f;
        move.IsTopCard = true;

        Vector3 startPos = group.State.Pos;
        startPos.X += Game.GetDeckFactory().CardWidth * 0.3f;
        startPos.Y -= Game.GetDeckFactory().CardHeight * 0.8f;
        BuildArrowPath( in startPos, in group.State.Pos, ref move );
        Moves.Add( move );
    }

    /// <summary>
    /// Returns false when the part needs an empty tableau and none exists, when OnlyForGameCodes is
    /// set but lacks the current code name, or when NotForGameCodes contains it.
    /// </summary>
    bool TutPlayMovesOk( TutPlayPart tpp, ref EmptyTableauCache td )
    {
        // Return true if the part may be used now.

        if( tpp.Type.MustHaveEmptyTableau )
        {
            // The first caller in a CollectMoves run does the scan, and later callers reuse the
            // answer.
            if( td.EmptyTableauFound == null )
            {
                td.EmptyTableauFound = false;
                foreach( CardGroup t in Gen.Board.tableaus )
                {
                    if( t.IsEmpty() )
                    {
                        td.EmptyTableauFound = true;
                        break;
                    }
                }
            }

            if( td.EmptyTableauFound == false )
                return false;
        }

        if( tpp.Type.OnlyForGameCodes != null || tpp.Type.NotForGameCodes != null )
        {
            string gc = Gen.GetCurrentGameCodeName();
            if( tpp.Type.OnlyForGameCodes != null )
            {

                bool ok = false;
                foreach( string s in  tpp.Type.OnlyForGameCodes )
                {
                    if( StringExtensions.EqualsNullSafe( s, gc) )
                    {
                        ok = true;
                        break;
                    }
                }

                if( !ok )
                {
                    return false;
                }
            }

            if( tpp.Type.NotForGameCodes != null )
            {

                foreach( string s in  tpp.Type.NotForGameCodes )
                {
                    if( StringExtensions.EqualsNullSafe( s, gc) )
                    {
                        return false;
                    }
                }

            }
        }

        return true;
    }

    /// <summary>
    /// Returns a positive weight when the move fits the part, otherwise 0. Each check may clear ok,
    /// and the weight builds from matched preferences (weight times 20), Priority times 100,
    /// ExtraWeight and awards. For OneSameSuitLowerType at priority 5 with suit and rank matching,
    /// that is 20 + 20 + 500 = 540. action only gates the internal-error report and the
    /// bottom-card-to-space rule.
    /// </summary>
    public float ScoreMove( bool action, int mvNum, TutPlayPart tpp, 
              CardGroup fromGroup, int fromIndex, int fromSubIndex, Card fromCard,
              CardGroup toGroup, int toIndex, int toSubIndex, Card toCard
            )
    {
        // Return weight for the move from fromCard(at fromIndex in group fromGroup, 
        //     subindex fromIndex used for reserves/cells) 
        //     to toCard (at toIndex in group toGroup, 
        //        subindex toIndex used for reserves/cells
        //  where fromCard may be null or toCard may be null

        if( fromCard != null && fromGroup != null && fromGroup.State.NumCards <= 0 )
        {
            // An empty group has no card, so a leftover card reference is dropped; the target is
            // handled the same way.
            fromCard = null;
        }
        if( toCard   != null && toGroup   != null && toGroup.State.NumCards <= 0 )
        {
            toCard = null;
        }

        // A target group is always needed; clicks pass the clicked group as the target.
        if( tpp  == null || toGroup == null )
        {
            return 0.0f;
        }

        // A card moved onto itself scores 0; the internal error is reported only when action is
        // true.
        if( fromCard != null && toCard == fromCard )
        {
            if( action )
            {
                Log2.ReportInternalError(null);
            }
            return 0.0f;
        }
        // The card must sit at the given index of its group, otherwise the move is refused with an
        // error.
        if( fromCard != null )
        {
            if( fromGroup == null || fromCard != fromGroup.GetCardAt(fromSubIndex) )
            {
                Log2.Error("Invalid from card");
                return 0.0f;
            }
        }
        if( toCard != null )
        {
            if( toGroup == null || toCard != toGroup.GetCardAt(toSubIndex) )
            {
                Log2.Error("Invalid to card");
                return 0.0f;
            }
        }
        var ga   = tpp.Type;
        bool ok = true;
        float weight = 0f;

        // Cards
        if( ok && fromCard != null && toGroup != null && toGroup.State.NumCards >= toGroup.State.MaxCards )
            ok = false;
        // A full target was refused just before; here an empty target with ToSpaceNeedsRank above
        // 0 requires that numeric rank on the moved card.
        if( ok && fromCard != null && toCard == null && ga.ToSpaceNeedsRank > 0 && (int) fromCard.GetRank() != ga.ToSpaceNeedsRank  )
            ok = false;

        // Moving a group's bottom card onto an empty target is refused unless the card comes from
        // the waste or deck or goes to a foundation, and it is refused within the same place.
        // Custom rules and AllowMoveFromSpaceToSpace skip this check.
        if( action && ok && fromCard != null && toCard == null && fromSubIndex == 0 && ga.CustomRule == 0 && !tpp.Type.AllowMoveFromSpaceToSpace )
        {
            if( tpp.FromWhere != GenClass.GenPlace.Waste && tpp.FromWhere != GenClass.GenPlace.Deck  && tpp.ToWhere != GenClass.GenPlace.Foundation )
            {
                ok = false;
            }
            else
            if( tpp.FromWhere == tpp.ToWhere )
            {
                ok = false;
            }
        }
        // A stacked target only accepts the source group's top card.
        if( ok && fromCard != null && fromGroup != null && toGroup != null && toGroup.GetAlign() == CardGroup.AlignType.Stacked )
        {
            if( fromCard != fromGroup.GetTopCard(true) )
            {
                ok = false;
            }
        }
        int extraRank = 0;
        // For an empty target, the space rule of the target place decides. A rule value of 19
        // refuses the move; otherwise extraRank is the rank the space or foundation requires, and
        // 0 means any rank.
        if( ok && fromCard != null && toCard == null  )
        {
            short rule = 0;
            if( tpp.ToWhere == GenClass.GenPlace.Tableau )
            {
                rule = GenData.vars.SelDropRule.TableauSpaceRule;
            }
            else
            if( tpp.ToWhere == GenClass.GenPlace.Fan )
            {
                rule = GenData.vars.SelDropRule.FanSpaceRule;
            }

            if( rule == 19 )
            {
                ok = false;
            }
            else
            {
                if( tpp.ToWhere == GenClass.GenPlace.Tableau )
                {
                    extraRank = GenData.vars.TableauSpaceRank;
                }
                else
                if( tpp.ToWhere == GenClass.GenPlace.Fan )
                {
                    extraRank = (int) GenData.vars.FanSpaceRank;
                }
                else
                if( tpp.ToWhere == GenClass.GenPlace.Foundation )
                {
                    extraRank = (int) GenData.vars.FoundationRank;
                }
                // With FoundationRule 13, foundations 0 to 3 need rank 1 and refuse parts with
                // RankHigher above 0, and 4 to 7 need 13 and refuse parts with RankHigher below 0.
                // With exactly 8 foundations, a matching suit already on top in the same block of
                // four refuses the move; for target 5 that block is 4 to 7.
                if( tpp.ToWhere == GenClass.GenPlace.Foundation && GenData.vars.SelDropRule.FoundationRule == 13 )
                {
                    if( toIndex >= 0 && toIndex < 4 )
                    {
                        // X roads foundation
                        extraRank = 1;
                        if( tpp.Type.RankHigher > 0 )
                        {
                            ok = false;
                        }
                    }
                    else
                    if( toIndex >= 4 && toIndex < 8 )
                    {
                        extraRank = 13;
                        if( tpp.Type.RankHigher < 0 )
                        {
                            ok = false;
                        }
                    }

                    if( ok && GenData.foundations.Count() == 8 && fromCard != null && toIndex >= 0 && toIndex < 8 )  // X roads
                    {
                        int fp = 0;
                        if( toIndex >= 4 )
                        {
                            fp = 4;
                        }
                        for( int i = fp; i < fp+4; i++ )
                        {
                            if( GenData.foundations.GetGroup(i).GetNumCards() > 0 && GenData.foundations.GetGroup(i).GetTopCard(true).GetSuit() == fromCard.GetSuit() )
                            {
                                // Setting i to 8 ends the loop.
                                i = 8;
                                ok = false;
                            }
                        }
                    }
                }

                if( ok && extraRank != 0 )
                {
                    // -1 means one below FoundationRank, wrapping below 1 to 13: FoundationRank 1
                    // gives 0 and therefore 13.
                    if( extraRank == -1 )
                    {
                        extraRank = (int) GenData.vars.FoundationRank - 1;
                        if( extraRank < 1 )
                        {
                            extraRank = 13;
                        }
                    }
                    // The moved card must then have exactly that rank.
                    if( (int) fromCard.Rank2 != extraRank )
                    {
                        ok = false;
                    }
                }
            }
        }
        // The suit, colour and rank tests follow the flag scheme of TutPlayPartType: ±2 requires,
        // ±1 only prefers, and each hit adds its weight times 20.
        if( ok && fromCard != null && toCard != null && ga.SameSuit != 0 )
        {
            bool ss;
            if( toCard.Suit2 == fromCard.Suit2 )
            {
                ss = true;
            }
            else
            {
                ss = false;
            }

            if( ga.SameSuit == 2 && ss == false )
            {
                ok = false;
            }
            if( ga.SameSuit == -2 && ss == true )
            {
                ok = false;
            }

            if( ok )
            {
                if( ( ga.SameSuit > 0 && ss == true ) ||
                    ( ga.SameSuit < 0 && ss == false ) )
                {
                    weight += ga.SameSuitWeight * 20f;
                }
            }
        }
        if( ok && fromCard != null && toCard != null && ga.SameColour != 0 )
        {
            bool ss = Gen.IsSameColour(toCard.Suit2, fromCard.Suit2);
            if( ga.SameColour == 2 && ss == false )
            {
                ok = false;
            }
            if( ga.SameColour == -2 && ss == true )
            {
                ok = false;
            }

            if( ok )
            {
                if( ( ga.SameColour > 0 && ss == true ) ||
                    ( ga.SameColour < 0 && ss == false ) )
                {
                    weight += ga.SameColourWeight * 20f;
                }
            }
        }
        if( ok && fromCard != null && toCard != null && ga.SameRank != 0 )
        {
            bool ss;
            if( toCard.Rank2 == fromCard.Rank2 )
            {
                ss = true;
            }
            else
            {
                ss = false;
            }

            if( ga.SameRank == 2 && ss == false )
            {
                ok = false;
            }
            if( ga.SameRank == -2 && ss == true )
            {
                ok = false;
            }
            if( ok )
            {
                if( ( ga.SameRank > 0 && ss == true ) ||
                    ( ga.SameRank < 0 && ss == false ) )
                {
                    weight += ga.SameRankWeight * 20f;
                }
            }
        }

        // of is 1 when Gen.IsNextRank holds for the moved card and the target card, -1 when
        // Gen.IsPreviousRank holds, and 0 otherwise. With wrapped ranks, a King onto an Ace counts
        // as 1 and an Ace onto a King as -1.
        if( ok && fromCard != null && toCard != null && ga.RankHigher != 0 )
        {
            sbyte of = 0;
            if( Gen.IsNextRank(fromCard.Rank2, toCard.Rank2) )
            {    
                of = 1;
            }
            else if( Gen.IsPreviousRank(fromCard.Rank2, toCard.Rank2) )
            {    
                of = -1;
            }

            // A mismatch with the board's wrap setting is only logged; the part's own setting is
            // used.
            if( Gen.Board.vars.RankWrapped != ga.RanksAreWrapped )
            {
                Log2.Error("(Ranks wrapped problem)");
            }
            if( ga.RanksAreWrapped )
            {
                if( toCard.Rank2 == Cards.Rank.AceLow || toCard.Rank2 == Cards.Rank.AceHigh )
                {
                    if( fromCard.Rank2 == Cards.Rank.King )
                    {
                        of = 1;
                    }
                }
                if( fromCard.Rank2 == Cards.Rank.AceLow || fromCard.Rank2 == Cards.Rank.AceHigh )
                {
                    if( toCard.Rank2 == Cards.Rank.King )
                    {
                        of = -1;
                    }
                }
            }

            // 3 accepts either neighbour; any other non-zero value requires the direction given by
            // its sign.
            if( ga.RankHigher == 3 )
            {
                if( of != 1  && of != -1 )
                {
                    ok = false;
                }
            }
            else
            {
                if( ga.RankHigher > 0 && of != 1 )
                {
                    ok = false;
                }
                if( ga.RankHigher < 0 && of != -1 )
                {
                    ok = false;
                }
            }
            if( ok )
            {
                // In these variants the foundations are split: parts with RankHigher above 0 may
                // not target 0 to 3, and parts below 0 may not target 4 to 7.
                if( Gen.variant == Gen.ExtraVariantM ||
                    Gen.IsStandardVariant() ||
                    Gen.IsSupportedVariant( -1 )    )
                {
                    if( tpp.ToWhere == GenClass.GenPlace.Foundation )
                    {
                        if( ga.RankHigher > 0 && toIndex < 4 )
                        {
                            ok = false;
                        }
                        if( ga.RankHigher < 0 && toIndex >= 4 )
                        {
                            ok = false;
                        }
                    }
                }
            }

            if( ok )
            {
                if( ga.RankHigher == 3 )
                {
                    if( of != 0 )
                    {
                        weight += ga.RankHigherWeight * 20f;
                    }
                }
                else
                {
                    if( ga.RankHigher > 0 && of > 0 )
                    {
                        weight += ga.RankHigherWeight * 20f;
                    }
                    if( ga.RankHigher < 0 && of < 0 )
                    {
                        weight += ga.RankHigherWeight * 20f;
                    }
                }
                // 2 and -2 add rank-based weight: for a target rank value of 5, 2 adds 5 and -2
                // adds 14 - 5 = 9.
                if( ga.RankHigher == 2 && of > 0 )
                {
                    weight += (float) toCard.Rank2;
                }
                if( ga.RankHigher == -2 && of < 0 )
                {
                    weight += (float) (14 - (int) toCard.Rank2);
                }
            }
        }
        // With ToMustBeEmpty -2 and an empty target, the move passes only when the moved card has
        // extraRank; any other negative value refuses an empty target.
        if( ok && ga.ToMustBeEmpty != 0  )
        {
            if( ga.ToMustBeEmpty > 0 && toCard != null )
            {
                ok = false;
            }
            if( ga.ToMustBeEmpty < 0 && toCard == null )
            {
                if( ga.ToMustBeEmpty != -2 || (int) fromCard.Rank2 != extraRank  )
                {
                    ok = false;
                }
            }
        }
        // Custom rules depend on the variant. In special-rule mode, rule 1 needs pip values
        // summing to 13, and rule 2 needs a King moved onto an empty target or a click on a King
        // with no moved card. In Golf, rule 1 needs pips summing to 14. Variants without a branch
        // refuse the move.
        if( ok && ga.CustomRule != 0 )
        {
            float cw = 1f;
            if( Gen.IsSpecialRuleMode() )
            {
                if( ga.CustomRule == 1 )
                {
                    // 13
                    if ( fromCard == null || toCard == null || ((int) fromCard.GetPipValue() + (int) toCard.GetPipValue()) != 13  )
                        ok = false;
                }
                else
                if( ga.CustomRule == 2 )
                {
                    if( ( toCard != null || fromCard == null || fromCard.Rank2 != Cards.Rank.King ) &&
                        ( fromCard != null || toCard == null || toCard.Rank2 != Cards.Rank.King ) )
                        ok = false;
                }
                else
                    ok = false;
            }
            else
            if( Gen.variant == Gen.FreeCellIndex )
            {
                // Here custom rules cover only moves onto an empty tableau that
                // Gen.CanPlaceOnTableau allows.
                if( fromCard != null && toCard == null )
                {
                    if( !Gen.CanPlaceOnTableau( fromIndex, fromCard, toIndex, true ) )
                    {
                        ok = false;
                    }
                    if( ok && ga.CustomRule == 1 )
                    {
                        // Rule 1 places a card in a row of 13 slots starting at k = toIndex / 13 *
                        // 13. The target must be slot k + rank - 2, and every slot from k up to it
                        // must hold one same-suit card of rank slot - k + 2. A rank-5 card going
                        // into the row at 13 needs target 16, with ranks 2, 3 and 4 in slots 13 to
                        // 15. A source just after a lone King, or a suit-start target, is refused.
                        if( toIndex > 0 && !Gen.IsSuitStart( toIndex ) && fromCard != null )
                        {
                            CardGroup tgToB = GenData.tableaus.GetGroup( toIndex - 1 );
                            if( tgToB.State.NumCards != 1 )
                                ok = false;
                            if( ok && tgToB.GetCardAt(0).Suit2 != fromCard.Suit2 )
                                ok = false;
                            if( ok && (int) tgToB.GetCardAt(0).Rank2 != ( (int) fromCard.Rank2 - 1 ) )
                                ok = false;
                            int k = toIndex / 13 * 13;
                            if( toIndex != ( k + (int) fromCard.Rank2 - 2 ) )
                                ok = false;
                            for( int i = k; i < toIndex; i++ )
                            {
                                if( GenData.tableaus.GetGroup(i).State.NumCards != 1 ||
                                    GenData.tableaus.GetGroup(i).GetCardAt(0).Suit2 != fromCard.Suit2 ||
                                    (int) GenData.tableaus.GetGroup(i).GetCardAt(0).Rank2 != ( i - k + 2 ) )
                                {
                                    ok = false;
                                }
                            }
                            if( fromIndex > 0 && !Gen.IsSuitStart( fromIndex ) && GenData.tableaus.GetGroup(fromIndex - 1).State.NumCards == 1 && GenData.tableaus.GetGroup(fromIndex - 1).GetCardAt(0).Rank2 == Cards.Rank.King )
                                ok = false;
                        }
                        else
                            ok = false;
                    }

                    // Rule 2 accepts any card but a Two; rule 3 accepts only Twos.
                    if( ok && ga.CustomRule == 2 && fromCard.Rank2 == Cards.Rank.Two )
                        ok = false;
                    if( ok && ga.CustomRule == 3 && fromCard.Rank2 != Cards.Rank.Two )
                        ok = false;
                }
                else
                    ok = false;
            }
            else
            if( Gen.variant == Gen.GolfIndex )
            {
                if( ga.CustomRule == 1 )
                {
                    // 14
                    if( fromCard==null || toCard==null || ((int) fromCard.GetPipValue() + (int) toCard.GetPipValue())!=14 )
                        ok = false;
                }
                else
                    ok = false;
            }
            else
                ok = false;

            if( ok )
            {
                weight += ga.CustomRuleWeight * cw;
            }
        }
        // Each priority step is worth 100, more than a single 20-per-unit preference weight.
        if( ok && tpp.Priority != 0 )
        {
            weight += tpp.Priority * 100;
        }
        if( ok && ga.ExtraWeight != 0f )
        {
            weight += ga.ExtraWeight;
        }
        // AwardSpaces pays when the moved card is its group's bottom card and lands on a card,
        // which empties the source group.
        if( ok && toCard != null && ga.AwardSpaces != 0 && fromSubIndex == 0 )
        {
            weight += ga.AwardSpaces * 20;
        }
        // AwardShowNewCard pays when the card under the moved one is face down.
        if( ok && fromGroup != null && fromSubIndex > 0 && ga.AwardShowNewCard != 0 && !fromGroup.GetCardAt(fromSubIndex-1).FaceUp2 )
        {
            weight += ga.AwardShowNewCard * 20;
        }

        // A move that earned no weight is refused, so every part needs at least one non-zero
        // weight that applies.
        if( weight == 0f )
        {
            ok = false;
        }

        if( !ok )
        {
            weight = 0f;
        }
        return weight;
    }

    /// <summary>
    /// Advances by FixedStepSeconds of game time per call. The arrow fades in to 1, holds until
    /// FramePause, fades out to 0, and MoveNum then advances with wrap-around. After waiting
    /// MOVE_CHANGE_DELAY times speed in state 99, the next arrow fades in. Cycling needs more than
    /// one move and arrows not drawn together. Hint texts step every 3 seconds in either mode, and
    /// the end-of-tutorial message is raised once play is over.
    /// </summary>
    public void UpdateAnimation()
    {
        // Fade the arrows and step through moves and texts
        if( Moves.Count > 0 )
        {
            // More moves give a smaller speed, which makes fades faster and pauses shorter. With 1
            // move speed is 52/53, so fading in takes about a sixth of a second at 6 per second;
            // with 40 moves it is 13/53, about four times faster.
            double speed = (53 - Moves.Count) / 53d;
            // State 99 waits out the gap before the next arrow, then sets the hold time and starts
            // fading in.
            if( ArrowTransparentDir == 99 )
            {
                if( Game.GetGame().GameTime >= FramePause )
                {
                    FramePause = Game.GetGame().GameTime + 1d * speed;
                    ArrowTransparentDir = 1;
                }
            }
            else if( ArrowTransparentDir != 0 )
            {
                if( ArrowTransparentDir > 0 )
                {
                    ArrowTransparent += (float)( 6d * Game.GetGame().FixedStepSeconds / speed );
                    if( ArrowTransparent >= 1f )
                    {
                        ArrowTransparent = 1f;
                        ArrowTransparentDir = 0;
                    }
                }
                else
                {
                    ArrowTransparent -= (float)( 8d * Game.GetGame().FixedStepSeconds / speed );
                    if( ArrowTransparent <= 0f )
                    {
                        ArrowTransparent = 0f;
                        ArrowTransparentDir = 0;
                    }
                }
            }
            else if( !IsTutorialsWithArrowsTogether && Game.GetGame().GameTime >= FramePause && Moves.Count > 1 )
            {
                // Once the hold is over, the arrow first fades out, and the next move is taken
                // once it is fully faded.
                if( ArrowTransparent > 0f )
                {
                    ArrowTransparentDir = -1;
                }
                else
                {
                    // The next move wraps round to 0, and its texts restart from the first one.
                    MoveNum++;
                    if( MoveNum >= Moves.Count )
                    {
                        MoveNum = 0;
                    }
                    FramePause = Game.GetGame().GameTime + MOVE_CHANGE_DELAY * speed;
                    ApplyTextNum = 0;
                    TextChangePause = Game.GetGame().GameTime + 3d;
                    ArrowTransparentDir = 99;
                }
            }

            // Every 3 seconds the text index steps 0, 1, 2 and back to 0, falling back to 0 as
            // soon as the next text is blank; a part with only Texts[0] keeps showing it.
            if( Game.GetGame().GameTime >= TextChangePause && Moves[MoveNum].Part != null )
            {
                if( ApplyTextNum < 2 )
                {
                    ApplyTextNum++;
                    if( LocalizedTextExtensions.IsBlank( Moves[MoveNum].Part.Texts[ApplyTextNum] ) )
                    {
                        ApplyTextNum = 0;
                    }
                }
                else
                {
                    ApplyTextNum = 0;
                }
                TextChangePause = Game.GetGame().GameTime + 3d;
            }
        }

        // When the tutorial is finished, the player is idle and no hints remain, the state
        // switches to ChoosingOption and the play-over message is shown. The state change keeps
        // this from repeating on the next call.
        if( Game.GetInteraction().CurrentState == TutorialManager.TutorialState.Finished && !Game.GetGestures().IsBusy() &&
            GenData.selection.cardGroup.State.NumCards == 0 && Moves.Count == 0 )
        {
            Game.GetInteraction().CurrentState = TutorialManager.TutorialState.ChoosingOption;
            Game.GetInteraction().ShowMessage( LanguageManager.FetchText( "Tutorials_PlayOver" ), 1, 1, TutorialManager.MessageAlignment.Center, -1 );
        }
    }

    /// <summary>
    /// Switches the tutorial to ChoosingOption and shows the game-won message.
    /// </summary>
    public void ShowWonMessage()
    {
        Game.GetInteraction().CurrentState = TutorialManager.TutorialState.ChoosingOption;
        Game.GetInteraction().ShowMessage( LanguageManager.FetchText( "Tutorials_GameWon" ), 1, 1, TutorialManager.MessageAlignment.Center, -1 );
    }

    /// <summary>
    /// Draws nothing while a selection is held, gestures are busy, the board is paused or the time
    /// tracker is active or paused. The hint box is wider on phones and tablets, and on a phone in
    /// landscape it moves to 440 and grows to 40 tall. Either all arrows or only MoveNum's are
    /// drawn, followed by the text of the first drawn move; with no moves, the no-more-plays text
    /// is shown instead.
    /// </summary>
    public void DrawHighlight()
    {
        // Draw the arrows and the hint text
        if( !Game.GetInteraction().IsTutorialActive() || GenData.selection.cardGroup.State.NumCards != 0 || Game.GetGestures().IsBusy() ||
            GenData.isPaused || Game.GetTimeTracker().IsActive() || Game.GetTimeTracker().IsPaused() )
        {
            return;
        }

        Dimension box = new Dimension( 100f, 450f, 440f, 30f );
        float textOffset = 0f;
        if( PlatformDetector.IsPhoneOrTablet() )
        {
            box = new Dimension( 0f, 450f, 640f, 30f );
            textOffset = -2f;
            if( PlatformDetector.IsPhoneActive() && Game.GetGame().IsLandscapeNow() )
            {
                box.Y = 440f;
                box.H = 40f;
            }
        }

        if( Moves.Count > 0 )
        {
            if( MoveNum >= Moves.Count )
            {
                Log2.Error("Bad _curMove.");
                MoveNum = 0;
            }

            int first;
            int last;
            // In together mode every arrow is drawn, but the text comes from Moves[0].
            if( IsTutorialsWithArrowsTogether )
            {
                first = 0;
                last = Moves.Count - 1;
            }
            else
            {
                first = MoveNum;
                last = MoveNum;
            }

            // The blend mode is reset for the translucent arrows, and on desktop lighting is
            // switched off around them and then restored.
            Game.GetGame().SceneRenderer.ResetBlendMode();
            if( PlatformDetector.IsDesktopOrUnset() )
            {
                Game.GetGame().SceneRenderer.DisableLighting();
            }
            for( int i = first; i <= last; i++ )
            {
                DrawMove( i );
            }
            if( PlatformDetector.IsDesktopOrUnset() )
            {
                Game.GetGame().SceneRenderer.EnableLighting();
            }
            Game.GetGame().SceneRenderer.DisableBlend();

            if( first < 0 || first >= Moves.Count )
            {
                Log2.Error( string.Format( "Bad start value {0} ({1}).", first, Moves.Count ) );
                return;
            }

            PendingMove move = Moves[first];
            if( move.Part != null )
            {
                // TryBeginFrame reports whether it started a frame, and this method finishes the
                // frame only in that case.
                bool wasActive = Game.GetGame().SceneRenderer.TryBeginFrame( true );
                Game.GetGame().SceneRenderer.ResetBlendMode();
                Game.GetInteraction().DrawFrame( in box, 1f );
                Game.GetGame().SceneRenderer.DisableBlend();
                if( LocalizedTextExtensions.IsNotBlank( move.Part.Texts[ApplyTextNum] ) )
                {
                    DrawHintText( move.Part.Texts[ApplyTextNum], box, textOffset );
                }
                if( wasActive )
                {
                    Game.GetGame().SceneRenderer.FinishFrame();
                }
            }
        }
        else
        {
            bool wasActive = Game.GetGame().SceneRenderer.TryBeginFrame( true );
            Game.GetGame().SceneRenderer.ResetBlendMode();
            Game.GetInteraction().DrawFrame( in box, 1f );
            Game.GetGame().SceneRenderer.DisableBlend();
            DrawHintText( LanguageManager.FetchText( "Tutorials_NoMorePlaysAvailable" ), box, textOffset );
            if( wasActive )
            {
                Game.GetGame().SceneRenderer.FinishFrame();
            }
        }
    }

    /// <summary>
    /// Draws the text centred at x 320 and vertically at the middle of box plus textOffset, fitted
    /// to the box width less 10, at 0.8 opacity.
    /// </summary>
    void DrawHintText( LocalizedText text, Dimension box, float textOffset )
    {
        Game.GetDisplay().BeginDrawingDefault( (sbyte)1 );
        Game.GetDisplay().SetTint( 1f, 1f, 1f, 0.8f );
        Game.GetInteraction().PositionCursor( text, box.W - 10f );
        Game.GetDisplay().DrawTextAligned( 320f, box.Y + box.H / 2f + textOffset, text, false );
        Game.GetDisplay().EndDrawing();
    }

    /// <summary>
    /// Fills move.Transform for the straight arrow and, when the move is long and wide enough,
    /// move.Path for the curved one. Transform scales the unit range -0.5..0.5 on X by PathLength
    /// and Y by 3, shifts it by half the length so it spans 0..PathLength, rotates it to the
    /// start-to-end angle and moves it to the start.
    /// </summary>
    public void BuildArrowPath( in Vector3 startPos, in Vector3 endPos, ref PendingMove move )
    {
        // Work out the transform and the curved path of the arrow for move
        if( Moves.Count >= MaxMoves )
        {
            // Leaves the move untouched once MaxMoves is reached. CollectMoves checks the count
            // before each drag, so only click moves reach this case; such a move keeps PathLength
            // 0 and is not drawn.
            return;
        }
        if( move == null )
        {
            return;
        }

        Vector3 start = startPos;
        // For a card with others on top, the arrow start is shifted a quarter card height in Y.
        if( !move.IsTopCard )
        {
            start.Y += Game.GetDeckFactory().CardHeight / 4f;
        }

        Matrix rotation = Matrix.CreateRotationZ( MathUtil.AngleFromPoints( start.X, start.Y, endPos.X, endPos.Y ) );
        move.PathLength = MathUtil.Distance( start.X, start.Y, endPos.X, endPos.Y );
        // When start and end coincide there is no direction, so the move gets an identity
        // transform and no curve, and DrawMove skips it.
        if( move.PathLength <= 0f )
        {
            move.Transform = Matrix.Identity;
            Log2.Error("Start pos = end pos");
            move.SegmentCount = 0;
            return;
        }

        Matrix scale = Matrix.CreateTranslation( move.PathLength / 2f, 0f, 0f );
        scale = Matrix.Multiply( Matrix.CreateScale( move.PathLength, 3f, 1f ), scale );
        move.Transform = Matrix.CreateTranslation( start );
        move.Transform = Matrix.Multiply( rotation, move.Transform );
        move.Transform = Matrix.Multiply( scale, move.Transform );

        float step = 1f;
        // One segment per unit of length, capped at 29: a length of 100 gives 29 and a length of
        // 20 gives 20. Fewer than 7, or a horizontal gap under one card width, falls back to the
        // straight arrow.
        move.SegmentCount = (int)( move.PathLength / step );
        if( move.SegmentCount > PathSegmentCount - 1 )
        {
            move.SegmentCount = PathSegmentCount - 1;
        }
        if( move.SegmentCount < 7 || MathUtil.Abs( endPos.X - start.X ) < Game.GetDeckFactory().CardWidth )
        {
            move.SegmentCount = 0;
        }

        if( move.SegmentCount > 1 )
        {
            // Points 0 to SegmentCount are placed at t = i / (SegmentCount - 1), so point
            // SegmentCount - 1 is the end and the extra point past it only gives the last drawn
            // point its direction. Y is bent by 0.3 times the length times sin(pi t), which is
            // zero at both ends; a length of 100 bows 30 units at the middle.
            float divisions = move.SegmentCount - 1;
            float dx = endPos.X - start.X;
            float dy = endPos.Y - start.Y;
            for( int i = 0; i < move.SegmentCount + 1; i++ )
            {
                float t = i / divisions;
                float angle = i * MathHelper.Pi / divisions;
                float height = 0.3f * move.PathLength;
                float bend = step * height * (float)Math.Sin( angle );
                move.Path[i].Endpoints[0].X = dx * t + start.X;
                move.Path[i].Endpoints[0].Y = dy * t + start.Y + bend;
            }

            // Each centre point is then widened to two edge points at plus and minus halfWidth
            // along the normal of the step to the next point. Point i is read before it is
            // overwritten while point i + 1 is still unchanged, so the loop must run forward.
            float halfWidth = GetLineWidth( 1f );
            for( int i = 0; i < move.SegmentCount; i++ )
            {
                float x1 = move.Path[i].Endpoints[0].X;
                float y1 = move.Path[i].Endpoints[0].Y;
                float x2 = move.Path[i + 1].Endpoints[0].X;
                float y2 = move.Path[i + 1].Endpoints[0].Y;
                float normal = MathUtil.Angle( x2 - x1, y2 - y1 ) + MathHelper.PiOver2;
                move.Path[i].Endpoints[0].X = x1 + halfWidth * (float)Math.Cos( normal );
                move.Path[i].Endpoints[0].Y = y1 + halfWidth * (float)Math.Sin( normal );
                move.Path[i].Endpoints[1].X = x1 - halfWidth * (float)Math.Cos( normal );
                move.Path[i].Endpoints[1].Y = y1 - halfWidth * (float)Math.Sin( normal );
            }
        }
    }

    /// <summary>
    /// Line width by device: 2 on a phone in portrait and 3.4 in landscape, 1 on a tablet in
    /// portrait, 1.6 otherwise, times scale.
    /// </summary>
    float GetLineWidth( float scale = 1f )
    {
        float width;
        if( PlatformDetector.IsPhoneActive() )
        {
            width = Game.Game.IsPortraitNow() ? 2f : 3.4f;
        }
        else if( PlatformDetector.IsTabletActive() && Game.Game.IsPortraitNow() )
        {
            width = 1f;
        }
        else
        {
            width = 1.6f;
        }
        return width * scale;
    }

    /// <summary>
    /// Draws one arrow at alpha 0.3 times ArrowTransparent, cut to 0.225 when eight or more arrows
    /// are drawn together. In together mode, arrows are coloured by index from four colours in
    /// turn; otherwise they are white.
    /// </summary>
    public void DrawMove( int moveNum )
    {
        // Draw the arrow of a move
        if( moveNum < 0 || moveNum >= Moves.Count || Moves[moveNum].PathLength <= 0f )
        {
            return;
        }

        PendingMove move = Moves[moveNum];
        float alpha = 0.3f;
        if( IsTutorialsWithArrowsTogether && Moves.Count >= 8 )
        {
            alpha *= 0.75f;
        }

        ColourRGBA colour;
        if( IsTutorialsWithArrowsTogether )
        {
            ColourRGB[] colours = new ColourRGB[] { Colour.BlueA, Colour.YellowA, Colour.GreenA, Colour.WineA };
            colour = new ColourRGBA( in colours[moveNum % 4], 1f );
        }
        else
        {
            ColourRGB white = Colour.White;
            colour = new ColourRGBA( in white, 1f );
        }
        colour.A = ArrowTransparent * alpha;

        // Curved arrow: Path already holds absolute coordinates, so the world transform is reset.
        // Each pair of neighbouring points becomes a quad textured with the 0.125..0.25 band; the
        // first quad uses the 0..0.125 start band and the last the 0.25..0.5 tip band.
        if( move.SegmentCount > 1 )
        {
            // Curved arrow
            Microsoft.Xna.Framework.Color fill = ColourRGBAExtensions.ToXnaColor( colour );
            Game.GetGame().SceneRenderer.ResetWorldTransform();
            for( int i = 0; i < move.SegmentCount - 1; i++ )
            {
                global::Core.ManagedTexture.VertexData vertices = new global::Core.ManagedTexture.VertexData();
                vertices.Positions = new Vector3[]
                {
                    new Vector3( move.Path[i].Endpoints[0].X, move.Path[i].Endpoints[0].Y, 0f ),
                    new Vector3( move.Path[i].Endpoints[1].X, move.Path[i].Endpoints[1].Y, 0f ),
                    new Vector3( move.Path[i + 1].Endpoints[0].X, move.Path[i + 1].Endpoints[0].Y, 0f ),
                    new Vector3( move.Path[i + 1].Endpoints[1].X, move.Path[i + 1].Endpoints[1].Y, 0f )
                };
                vertices.TexCoordinates = new Vector2[]
                {
                    new Vector2( 0.125f, 0.5f ),
                    new Vector2( 0.125f, 0.75f ),
                    new Vector2( 0.25f, 0.5f ),
                    new Vector2( 0.25f, 0.75f )
                };
                vertices.FillColor = fill;

                if( i == 0 )
                {
                    // Start
                    vertices.TexCoordinates[0].X = 0f;
                    vertices.TexCoordinates[1].X = 0f;
                    vertices.TexCoordinates[2].X = 0.125f;
                    vertices.TexCoordinates[3].X = 0.125f;
                }
                else if( i == move.SegmentCount - 2 )
                {
                    // Tip
                    vertices.TexCoordinates[0].X = 0.25f;
                    vertices.TexCoordinates[1].X = 0.25f;
                    vertices.TexCoordinates[2].X = 0.5f;
                    vertices.TexCoordinates[3].X = 0.5f;
                }
                Game.GetInteraction().Renderer.SetVertexData( vertices );
            }
            return;
        }

        // Straight arrow in three parts
        float endLength = 3f;
        // Straight arrow: in Transform's unit space, a start piece and a tip piece are 3 units
        // long each and the middle takes the rest. For a length of 30 the parts are 0.1, 0.8 and
        // 0.1; below 6 units the middle is negative and is skipped.
        float tipLength = 3f;
        float middleLength = move.PathLength - endLength - endLength;
        float startPart = endLength / move.PathLength;
        float middlePart = middleLength / move.PathLength;
        float tipPart = tipLength / move.PathLength;
        float startX = -0.5f;
        float middleX = startX + startPart;
        float tipX = middleX + middlePart;

        Game.GetGame().SceneRenderer.SetWorld( ref move.Transform );
        Game.GetInteraction().Renderer.SetTint( in colour );
        // The rectangles are 0.625 of the line width tall, centred on the line.
        float height = GetLineWidth( 0.625f );
        float halfHeight = height / 2f;
        Game.GetInteraction().Renderer.SetNormalizedRect( startX, -halfHeight, startPart, height );
        Game.GetInteraction().Renderer.DrawRect( 0f, 0.5f, 0.125f, 0.75f, false );
        if( middlePart > 0f )
        {
            Game.GetInteraction().Renderer.SetNormalizedRect( middleX, -halfHeight, middlePart, height );
            Game.GetInteraction().Renderer.DrawRect( 0.125f, 0.5f, 0.25f, 0.75f, false );
        }
        Game.GetInteraction().Renderer.SetNormalizedRect( tipX, -halfHeight, tipPart, height );
        Game.GetInteraction().Renderer.DrawRect( 0.25f, 0.5f, 0.499f, 0.75f, false );
        Game.GetInteraction().Renderer.ResetTexCoordsPending();
    }

    /// <summary>
    /// Each move fetches its cards again from their groups by stored index, checked against the
    /// group's MaxCards; an index outside that range clears the card with an error. Move ends
    /// without a card, such as clicks or empty targets, are left as they are.
    /// </summary>
    public void RefreshCardReferences()
    {
        // Update Card refs to ensure not array refs

        if( !HasPlayParts() )
        {
            return;
        }

        for( int i = 0; i < Moves.Count; i++ )
        {

            PendingMove tpm = Moves[i];

            if( tpm.FromGroup != null && tpm.FromCard != null )
            {
                // From
                if( tpm.FromGroup != null && tpm.FromCardIndex >= 0 && tpm.FromCardIndex < tpm.FromGroup.State.MaxCards  )
                {
                    tpm.FromCard = tpm.FromGroup.GetCardChecked( tpm.FromCardIndex, true );
                }
                else
                {
                    Log2.Error("From card error [" + i.ToString() + "]");
                    tpm.FromCard = null;
                }
            }


            if( tpm.ToGroup != null && tpm.ToCard != null )
            {
                // To
                if( tpm.ToGroup != null && tpm.ToCardIndex >= 0 && tpm.ToCardIndex < tpm.ToGroup.State.MaxCards  )
                {
                    tpm.ToCard = tpm.ToGroup.GetCardChecked( tpm.ToCardIndex, true );
                }
                else
                {
                    Log2.Error("From card error [" + i.ToString() + "]");
                    tpm.ToCard = null;
                }
            }

        }
    }

    /// <summary>
    /// Also resets the part sets through Setup, so parts must be added again; SetupPlayParts does
    /// this right after.
    /// </summary>
    public void ResetMoves()
    {
        // Clear moves list

        Moves.Clear();
        MoveNum = 0;
        Setup();
    }

    public void OnAnimationEnd( int animation )
    {
        // A finished card animation leaves cards in new slots, so the moves take their cards again.
        RefreshCardReferences();
    }

    /// <summary>
    /// Reads the JSON file, checks its version and adds each part through AddPlayPart. A From or To
    /// name that fails to parse leaves the enum's default value. To always reaches AddPlayPart as a
    /// value, never null, so a file part is a click part only when it names None.
    /// </summary>
    bool LoadTutorialFile(GenClass.GameCode gc)
    {
        TutPlayFileData tutData = DataFile.ReadJson<TutPlayFileData>(Filename(gc), true);
        if( tutData == null)
        {
            Log2.Error("Could not load file: " + gc.ToString());
            return false;
        }
        if( tutData.Version != ExpectedFileVersion )
        {
            Log2.Error("Unexpected version " + tutData.Version.ToString() + " in file: " + gc.ToString());
            return false;
        }
        if( tutData.Parts == null )
        {
            Log2.Error("Bad data in file: " + gc.ToString());
            return false;
        }

        foreach (TutPlayFileData.PlayPartData ppd in tutData.Parts)
        {
            System.Enum.TryParse<GenClass.GenPlace>(ppd.From, out GenClass.GenPlace from);
            System.Enum.TryParse<GenClass.GenPlace>(ppd.To, out GenClass.GenPlace to);
            AddPlayPart(ppd.Token1, ppd.Token2, ppd.Token3, from, to, ppd.Priority, ppd.Details);
        }

        // Only the value 1 draws arrows together.
        IsTutorialsWithArrowsTogether = tutData.ArrowsTogether == 1;
        return true;
    }

    /// <summary>
    /// The path is the platform assets folder, then Solitaire/Tutorials, then the code's name with
    /// a .tut extension.
    /// </summary>
    string Filename(GenClass.GameCode gc)
    {
        // Filename for gc game resource file.
        return PlatformDetector.AssetsFolder + "/Solitaire/Tutorials/" + gc.ToString() + ".tut";
    }


}
}
