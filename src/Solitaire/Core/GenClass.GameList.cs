/*
 * Builds the game catalogue for GenClass as two parallel lists. gameInfos gets, for each variant,
 * a display title, an objective key and ordered rule entries; each entry holds a title key, a
 * count, a placement key and rule-text tags. fullGameList gets, for each variant, a row with a
 * compact name, a GameCode, a setup delegate, four pile counts, six sbyte flags and a list of
 * trailing ids. Both lists receive the same 125 variants in the same order, from Accordion at
 * position 0 to Yukon at position 124, so one position names the same variant in both.
 * FillFullGameList appends the rows first and then calls BuildGameList when gameInfos is still
 * empty. Each builder appends only onto an empty list, and BuildGameList reports failure when its
 * final count differs from MaxFullGameCount.
 */
using System;
using System.Collections.Generic;
using App;

namespace Solitaire.Core
{
    public partial class GenClass
    {
        #region BuildGameList
        /// <summary>
        /// Appends every variant to gameInfos in a fixed order: one GameInfo per variant, holding a
        /// title, an objective key and its rule entries. Returns true only when the build runs on
        /// an empty list and ends with exactly MaxFullGameCount variants. Each entry in a variant
        /// takes a title key, a count and a placement key, and the variant's rule-text keys go in
        /// Tags.
        /// </summary>
        private bool BuildGameList()
        {
            // Any existing content counts as already built, so nothing is appended and no variant
            // can be listed twice. The build only starts from an empty list.
            if (gameInfos.Count != 0)
            {
                // Reports the repeated setup before giving up, so the false return is not silent.
                Log2.ReportAlreadySetup(null);
                // The list is left as it is, so a caller that gets false here still has the
                // earlier catalogue.
                return false;
            }
            // Accordion
            GameInfo info = new GameInfo();
            // Path is the objective key and several variants share it. For example,
            // "Obj_MoveAllCardsToFoundations" covers most games, so the key alone does not
            // identify a variant.
            info.Path = "Obj_FormOnePileFromAllCardsInTableau";
            // Title is a plain display string, not a lookup key, and it is the only field that
            // tells the variants apart.
            info.Title = "Accordion";
            {
                // A new list for each variant, so no two GameInfo objects share rule entries.
                List<RuleEntry> entries = new List<RuleEntry>();
                {
                    // A count of 0 goes with titles that take no number. Titles in the
                    // RuleTitle_N... form carry a real count, such as 4 foundation piles.
                    RuleEntry entry = new RuleEntry("RuleTitle_Tableau", 0, "RulePlace_Center");
                    // Tags holds rule-text keys, shown in the order given here.
                    entry.Tags = new String[] { "Rule_AccordianTableau" };
                    entries.Add(entry);
                }
                // Entries are attached only after the list is complete, so the order of the Add
                // calls is the display order.
                info.Entries = entries;
            }
            // The local info is replaced before the next variant is filled, so this object is not
            // changed again after it is added.
            gameInfos.Add(info);
            // Aces Up
            info = new GameInfo();
            // Aces Up is the only variant under Obj_AcesUp. Its three entries run foundation,
            // tableau, stock. The single-foundation title passes count 0 because the number is
            // already part of the key, while the tableau passes 4. The stock tag
            // Rule_ClickDeal1CardEachTab appears again only in Giant, so editing that text changes
            // both games' rule screens.
            info.Path = "Obj_AcesUp";
            info.Title = "Aces Up";
            {
                List<RuleEntry> entries = new List<RuleEntry>();
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_1FoundationPile", 0, "RulePlace_TopLeft");
                    entry.Tags = new String[] { "Rule_AcesUpFoundation" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_NTableauCols", 4, "RulePlace_TopCenter");
                    entry.Tags = new String[] { "Rule_AcesUpTableaus" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_Stock", 0, "RulePlace_TopRight");
                    entry.Tags = new String[] { "Rule_ClickDeal1CardEachTab" };
                    entries.Add(entry);
                }
                info.Entries = entries;
            }
            gameInfos.Add(info);
            #region Agnes
            // Agnes Bernauer
            info = new GameInfo();
            // Agnes Bernauer and Agnes Sorel share this objective key and a four-entry frame: 4
            // top-right foundations, 7 center columns, a top-left stock, then 7 reserve piles
            // placed above the tableau. The reserve is placed above the tableau but comes last in
            // the list, so on the rule screen it shows after the stock. The two variants differ
            // only in their tableau tag lists.
            info.Path = "Obj_MoveAllCardsToFoundations";
            info.Title = "Agnes Bernauer";
            {
                List<RuleEntry> entries = new List<RuleEntry>();
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_NFoundationPiles", 4, "RulePlace_TopRight");
                    // A variant can combine several rule keys in one entry. Here the foundation
                    // base rank is set by the deal, and building wraps round.
                    entry.Tags = new String[] { "Rule_DealSetFndRank", "Rule_BuildUpInSuitFromRankWrapUntil13" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_NTableauCols", 7, "RulePlace_Center");
                    // Agnes Bernauer's space tag, Rule_SpacesFilledWithRankLowerFndBase, is used
                    // again only by Penguin. Agnes Sorel swaps Rule_BuildDownAltCol for
                    // Rule_BuildDownSameCol and this space tag for Rule_SpacesNotFilled, keeping
                    // the move tag in the middle.
                    entry.Tags = new String[] { "Rule_BuildDownAltCol", "Rule_MoveOneCardOrGroupTab", "Rule_SpacesFilledWithRankLowerFndBase" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_Stock", 0, "RulePlace_TopLeft");
                    entry.Tags = new String[] { "Rule_ClickToDeal1CardEachReservePile" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_NReservePiles", 7, "RulePlace_AboveTableau");
                    entry.Tags = new String[] { "Rule_TopAvailPlayTabOrFnd" };
                    entries.Add(entry);
                }
                info.Entries = entries;
            }
            gameInfos.Add(info);
            // Agnes Sorel
            info = new GameInfo();
            // Apart from the tableau tags below, every entry, count and placement in Agnes Sorel
            // is a copy of Agnes Bernauer's. A change to one of the shared entries must be made in
            // both blocks, because each variant builds its own list and nothing is shared between
            // them.
            info.Path = "Obj_MoveAllCardsToFoundations";
            info.Title = "Agnes Sorel";
            {
                List<RuleEntry> entries = new List<RuleEntry>();
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_NFoundationPiles", 4, "RulePlace_TopRight");
                    entry.Tags = new String[] { "Rule_DealSetFndRank", "Rule_BuildUpInSuitFromRankWrapUntil13" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_NTableauCols", 7, "RulePlace_Center");
                    entry.Tags = new String[] { "Rule_BuildDownSameCol", "Rule_MoveOneCardOrGroupTab", "Rule_SpacesNotFilled" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_Stock", 0, "RulePlace_TopLeft");
                    entry.Tags = new String[] { "Rule_ClickToDeal1CardEachReservePile" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_NReservePiles", 7, "RulePlace_AboveTableau");
                    entry.Tags = new String[] { "Rule_TopAvailPlayTabOrFnd" };
                    entries.Add(entry);
                }
                info.Entries = entries;
            }
            gameInfos.Add(info);
            #endregion Agnes
            // Algerian Patience
            info = new GameInfo();
            // Algerian Patience lists eight foundations at the top, six reserve piles in the
            // center, eight tableau columns at the bottom and the stock on the left.
            // Rule_TwentyFnd is shared by Algerian Patience, Colorado, Crazy Quilt, Crazy Quilt
            // (Easier), Cresent and Twenty, so editing its text reaches all six.
            // Rule_ClickDealAlgerianPatience is used only here.
            info.Path = "Obj_MoveAllCardsToFoundations";
            info.Title = "Algerian Patience";
            {
                List<RuleEntry> entries = new List<RuleEntry>();
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_NFoundationPiles", 8, "RulePlace_Top");
                    entry.Tags = new String[] { "Rule_TwentyFnd" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_NReservePiles", 6, "RulePlace_Center");
                    entry.Tags = new String[] { "Rule_TopAvailPlayTabOrFnd" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_NTableauCols", 8, "RulePlace_Bottom");
                    entry.Tags = new String[] { "Rule_BuildUpOrDownInSuit", "Rule_OneCardOnlyMoved", "Rule_SpacesFilledWithAnyCard" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_Stock", 0, "RulePlace_Left");
                    entry.Tags = new String[] { "Rule_ClickDealAlgerianPatience" };
                    entries.Add(entry);
                }
                info.Entries = entries;
            }
            gameInfos.Add(info);
            // Alternations
            info = new GameInfo();
            // Alternations and Breakwater have the same four-entry frame: eight top foundations,
            // seven center columns, a stock on the right and a waste below it. The only difference
            // between their entries is the build tag, Rule_BuildDownAltCol here against
            // Rule_BuildDownAnySuit in Breakwater. The move and space tags,
            // Rule_MoveOneCardOrGroupTab and Rule_SpacesFilledWithAnyCardOrGroup, are the same in
            // both.
            info.Path = "Obj_MoveAllCardsToFoundations";
            info.Title = "Alternations";
            {
                List<RuleEntry> entries = new List<RuleEntry>();
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_NFoundationPiles", 8, "RulePlace_Top");
                    entry.Tags = new String[] { "Rule_BuildUpInSuitFromAceToKing" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_NTableauCols", 7, "RulePlace_Center");
                    entry.Tags = new String[] { "Rule_BuildDownAltCol", "Rule_MoveOneCardOrGroupTab", "Rule_SpacesFilledWithAnyCardOrGroup" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_Stock", 0, "RulePlace_Right");
                    entry.Tags = new String[] { "Rule_ClickToDeal1CardToWaste" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_Waste", 0, "RulePlace_BelowStock");
                    entry.Tags = new String[] { "Rule_TopAvailPlayTabOrFnd" };
                    entries.Add(entry);
                }
                info.Entries = entries;
            }
            gameInfos.Add(info);
            #region Australian
            // Australian Patience
            info = new GameInfo();
            // Australian Patience and its easier form share four top-right foundations, seven
            // center columns, a top-left stock and a waste beside it. The first two entries, tags
            // and placements included, are the same as Russian Solitaire's two entries. Russian
            // Solitaire has no stock or waste entry at all.
            info.Path = "Obj_MoveAllCardsToFoundations";
            info.Title = "Australian Patience";
            {
                List<RuleEntry> entries = new List<RuleEntry>();
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_NFoundationPiles", 4, "RulePlace_TopRight");
                    entry.Tags = new String[] { "Rule_BuildUpInSuitFromAceToKing" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_NTableauCols", 7, "RulePlace_Center");
                    entry.Tags = new String[] { "Rule_BuildDownInSuit", "Rule_MoveAnyGroupToOtherTab", "Rule_SpacesFilledWithKingOrKingGroup" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_Stock", 0, "RulePlace_TopLeft");
                    entry.Tags = new String[] { "Rule_ClickToDeal1CardToWaste" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_Waste", 0, "RulePlace_BesideStock");
                    entry.Tags = new String[] { "Rule_TopAvailPlayTabOrFnd" };
                    entries.Add(entry);
                }
                info.Entries = entries;
            }
            gameInfos.Add(info);
            // Australian Patience (Easier)
            info = new GameInfo();
            // Only the stock tags separate this variant from the standard one. Their fullGameList
            // rows are identical apart from name and GameCode, so the extra redeal is recorded
            // only in these catalogue tags.
            info.Path = "Obj_MoveAllCardsToFoundations";
            info.Title = "Australian Patience (Easier)";
            {
                List<RuleEntry> entries = new List<RuleEntry>();
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_NFoundationPiles", 4, "RulePlace_TopRight");
                    entry.Tags = new String[] { "Rule_BuildUpInSuitFromAceToKing" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_NTableauCols", 7, "RulePlace_Center");
                    entry.Tags = new String[] { "Rule_BuildDownInSuit", "Rule_MoveAnyGroupToOtherTab", "Rule_SpacesFilledWithKingOrKingGroup" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_Stock", 0, "RulePlace_TopLeft");
                    // The easier form differs from the standard one only here: it adds a
                    // waste-to-stock redeal that can be done any number of times.
                    entry.Tags = new String[] { "Rule_ClickToDeal1CardToWaste", "Rule_ClickEmptyMoveWasteToStock", "Rule_CanBeDoneUnlimtedTimes" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_Waste", 0, "RulePlace_BesideStock");
                    entry.Tags = new String[] { "Rule_TopAvailPlayTabOrFnd" };
                    entries.Add(entry);
                }
                info.Entries = entries;
            }
            gameInfos.Add(info);
            #endregion Australian
            #region Baker
            // Baker's Dozen
            info = new GameInfo();
            // Baker's Dozen has no stock, waste or cells, only four foundations on the right and a
            // tableau counted by KingRank. Rule_AfterDealKingsBottomTab appears in Baker's Dozen,
            // Cruel, Good Measure and Perseverance. Good Measure has the same tags and placements
            // and differs only in taking its count from FoundationBase.
            info.Path = "Obj_MoveAllCardsToFoundations";
            info.Title = "Baker's Dozen";
            {
                List<RuleEntry> entries = new List<RuleEntry>();
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_NFoundationPiles", 4, "RulePlace_Right");
                    entry.Tags = new String[] { "Rule_BuildUpInSuitFromAceToKing" };
                    entries.Add(entry);
                }
                {
                    // The count comes from the named constant KingRank rather than a literal, so
                    // it changes if that constant changes.
                    RuleEntry entry = new RuleEntry("RuleTitle_NTableauCols", KingRank, "RulePlace_Center");
                    entry.Tags = new String[] { "Rule_BuildDownAnySuit", "Rule_TopAvailPlay", "Rule_SpacesNotFilled", "Rule_AfterDealKingsBottomTab" };
                    entries.Add(entry);
                }
                info.Entries = entries;
            }
            gameInfos.Add(info);
            // Baker's Game
            info = new GameInfo();
            // Baker's Game uses the FreeCell frame of four top-right foundations, four top-left
            // cells and eight center columns, then adds two notes. It differs from FreeCell in the
            // build tag, Rule_BuildDownInSuit against Rule_BuildDownAltCol, and in the second
            // note, Rule_BakersGameNote. With two notes it numbers their titles Note1 and Note2;
            // FreeCell's single note uses RuleTitle_Note.
            info.Path = "Obj_MoveAllCardsToFoundations";
            info.Title = "Baker's Game";
            {
                List<RuleEntry> entries = new List<RuleEntry>();
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_NFoundationPiles", 4, "RulePlace_TopRight");
                    entry.Tags = new String[] { "Rule_BuildUpInSuitFromAceToKing" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_NCells", 4, "RulePlace_TopLeft");
                    entry.Tags = new String[] { "Rule_EachCellCanHoldOneCard" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_NTableauCols", 8, "RulePlace_Center");
                    entry.Tags = new String[] { "Rule_BuildDownInSuit", "Rule_GroupsInSeqCanMoveIfFreeCells", "Rule_SpacesFilledWithAnyCardOrGroup" };
                    entries.Add(entry);
                }
                {
                    // Note entries use an empty placement because they describe no pile on the
                    // table.
                    RuleEntry entry = new RuleEntry("RuleTitle_Note1", 0, "");
                    entry.Tags = new String[] { "Rule_NoteMoveGroupIsShortcutSeeTabRule" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_Note2", 0, "");
                    entry.Tags = new String[] { "Rule_BakersGameNote" };
                    entries.Add(entry);
                }
                info.Entries = entries;
            }
            gameInfos.Add(info);
            #endregion Baker
            // Baroness
            info = new GameInfo();
            // Baroness uses Obj_PairAllCardsRankAddsTo13, which it shares with Giza, Pyramid A,
            // Pyramid B and Tut's Tomb. Its pile entries are five top piles titled
            // RuleTitle_NPiles and a top-right stock, followed by three notes. It is the only
            // variant with a RuleTitle_Note3 entry, and the first note's key,
            // Rule_PairIsRanksAddTo13AndKing, is shared with the other four pairing variants.
            info.Path = "Obj_PairAllCardsRankAddsTo13";
            info.Title = "Baroness";
            {
                List<RuleEntry> entries = new List<RuleEntry>();
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_NPiles", 5, "RulePlace_Top");
                    entry.Tags = new String[] { "Rule_TopEachPileAvail" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_Stock", 0, "RulePlace_TopRight");
                    entry.Tags = new String[] { "Rule_ClickDealOneCardFaceUpEachPile" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_Note1", 0, "");
                    entry.Tags = new String[] { "Rule_PairIsRanksAddTo13AndKing" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_Note2", 0, "");
                    entry.Tags = new String[] { "Rule_BaronessNote2" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_Note3", 0, "");
                    entry.Tags = new String[] { "Rule_BaronessNote3" };
                    entries.Add(entry);
                }
                info.Entries = entries;
            }
            gameInfos.Add(info);
            // Beleaguered Castle
            info = new GameInfo();
            // Beleaguered Castle puts four foundations in the center and eight fan rows on the
            // sides. RuleTitle_NFanRows appears only here; RulePlace_Sides also places Cresent's
            // tableau and the cells of Cicely, La Nivernaise and Tournament. Its fan rows build
            // with Rule_BuildDownAnySuit and fill spaces with any card.
            info.Path = "Obj_MoveAllCardsToFoundations";
            info.Title = "Beleaguered Castle";
            {
                List<RuleEntry> entries = new List<RuleEntry>();
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_NFoundationPiles", 4, "RulePlace_Center");
                    entry.Tags = new String[] { "Rule_BuildUpInSuitFromAceToKing" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_NFanRows", 8, "RulePlace_Sides");
                    entry.Tags = new String[] { "Rule_BuildDownAnySuit", "Rule_TopAvailPlay", "Rule_SpacesFilledWithAnyCard" };
                    entries.Add(entry);
                }
                info.Entries = entries;
            }
            gameInfos.Add(info);
            // Black Hole
            info = new GameInfo();
            // Black Hole's wrap note is its first entry, so the rule screen shows it before the
            // hole. Black Hole, Blondes And Brunettes, Grandfather's Clock and Queen of Italy all
            // list their wrap note first, while Cresent and Tri-Peaks list it last. The author
            // entry uses the same author key as Curds and Whey and Penguin. Both Black Hole entry
            // keys for the hole are used only here.
            info.Path = "Obj_BlackHole";
            info.Title = "Black Hole";
            {
                List<RuleEntry> entries = new List<RuleEntry>();
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_Note", 0, "");
                    entry.Tags = new String[] { "Rule_CardsAreWrapped" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_BlackHole", 0, "RulePlace_Center");
                    entry.Tags = new String[] { "Rule_AlwaysStartWithAceSpades", "Rule_BuildUpOrDownAnySuit" };
                    entries.Add(entry);
                }
                {
                    // The fan count comes from CellCount, so it follows that constant's value.
                    RuleEntry entry = new RuleEntry("RuleTitle_NFans", CellCount, "RulePlace_AroundBlackHole");
                    entry.Tags = new String[] { "Rule_BlackHoleFan" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_Author", 0, "");
                    entry.Tags = new String[] { "Rule_InventedByDavidParlett" };
                    entries.Add(entry);
                }
                info.Entries = entries;
            }
            gameInfos.Add(info);
            // BlindAlleys
            info = new GameInfo();
            // BlindAlleys keeps its title without a space, unlike the other multi-word titles. The
            // frame is four top-right foundations, six center columns, a top-left stock and a
            // waste beside it. The stock's three tags, ending with Rule_CanBeDoneOnlyOneTime, are
            // the same three that Crazy Quilt, Forty and Eight, Gargantua and Steps list.
            info.Path = "Obj_MoveAllCardsToFoundations";
            info.Title = "BlindAlleys";
            {
                List<RuleEntry> entries = new List<RuleEntry>();
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_NFoundationPiles", 4, "RulePlace_TopRight");
                    entry.Tags = new String[] { "Rule_BuildUpInSuitFromAceToKing" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_NTableauCols", 6, "RulePlace_Center");
                    entry.Tags = new String[] { "Rule_BuildDownAltCol", "Rule_MoveOneOrGroupToTabOrSpace", "Rule_SpacesFilledWithAnyCardOrGroup" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_Stock", 0, "RulePlace_TopLeft");
                    entry.Tags = new String[] { "Rule_ClickTurn1ToWaste", "Rule_ClickEmptyMoveWasteToStock", "Rule_CanBeDoneOnlyOneTime" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_Waste", 0, "RulePlace_BesideStock");
                    entry.Tags = new String[] { "Rule_TopAvailPlayTabOrFnd" };
                    entries.Add(entry);
                }
                info.Entries = entries;
            }
            gameInfos.Add(info);
            // Blondes And Brunettes
            info = new GameInfo();
            // Blondes And Brunettes and Queen of Italy share a wrap note first, eight center
            // foundations that build with Rule_BuildUpAltCol, nine bottom columns, a reserve, a
            // stock and a waste. Blondes adds Rule_DealSetFndRank after the build tag, fills
            // spaces with Rule_SpacesFilledFromStockOrWasteIfStockEmpty, and puts its reserve top
            // left and its stock top right, the opposite corners from Queen of Italy.
            info.Path = "Obj_MoveAllCardsToFoundations";
            info.Title = "Blondes And Brunettes";
            {
                List<RuleEntry> entries = new List<RuleEntry>();
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_Note", 0, "");
                    entry.Tags = new String[] { "Rule_CardsAreWrapped" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_NFoundationPiles", 8, "RulePlace_Center");
                    entry.Tags = new String[] { "Rule_BuildUpAltCol", "Rule_DealSetFndRank" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_NTableauCols", 9, "RulePlace_Bottom");
                    entry.Tags = new String[] { "Rule_BuildDownAltCol", "Rule_TopAvailPlayTabOrFnd", "Rule_SpacesFilledFromStockOrWasteIfStockEmpty" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_Reserve", 0, "RulePlace_TopLeft");
                    entry.Tags = new String[] { "Rule_TopAvailPlayFnd" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_Stock", 0, "RulePlace_TopRight");
                    entry.Tags = new String[] { "Rule_ClickTurn1ToWaste" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_Waste", 0, "RulePlace_BesideStock");
                    entry.Tags = new String[] { "Rule_TopAvailPlayTabOrFnd" };
                    entries.Add(entry);
                }
                info.Entries = entries;
            }
            gameInfos.Add(info);
            // Breakwater
            info = new GameInfo();
            // Breakwater places its stock on the right and the waste below it. Alternations,
            // Coleopter, Interchange, Osmosis, Peek and Unlimited also use RulePlace_BelowStock
            // for the waste, while the Klondike-style entries put it beside the stock.
            info.Path = "Obj_MoveAllCardsToFoundations";
            info.Title = "Breakwater";
            {
                List<RuleEntry> entries = new List<RuleEntry>();
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_NFoundationPiles", 8, "RulePlace_Top");
                    entry.Tags = new String[] { "Rule_BuildUpInSuitFromAceToKing" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_NTableauCols", 7, "RulePlace_Center");
                    entry.Tags = new String[] { "Rule_BuildDownAnySuit", "Rule_MoveOneCardOrGroupTab", "Rule_SpacesFilledWithAnyCardOrGroup" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_Stock", 0, "RulePlace_Right");
                    entry.Tags = new String[] { "Rule_ClickToDeal1CardToWaste" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_Waste", 0, "RulePlace_BelowStock");
                    entry.Tags = new String[] { "Rule_TopAvailPlayTabOrFnd" };
                    entries.Add(entry);
                }
                info.Entries = entries;
            }
            gameInfos.Add(info);
            // Brigade
            info = new GameInfo();
            // Brigade, Flower Garden and Stonewall each add one reserve column whose tag,
            // Rule_EachCardIncBotAvailPlayFndTab, appears in no other variant. Brigade places that
            // column on the left and has seven columns that build with Rule_BuildDownAnySuit and
            // move with Rule_OneCardOnlyMoved.
            info.Path = "Obj_MoveAllCardsToFoundations";
            info.Title = "Brigade";
            {
                List<RuleEntry> entries = new List<RuleEntry>();
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_NFoundationPiles", 4, "RulePlace_TopRight");
                    entry.Tags = new String[] { "Rule_BuildUpInSuitFromAceToKing" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_NTableauCols", 7, "RulePlace_Center");
                    entry.Tags = new String[] { "Rule_BuildDownAnySuit", "Rule_OneCardOnlyMoved", "Rule_SpacesFilledWithAnyCard" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_ReserveCol", 0, "RulePlace_Left");
                    entry.Tags = new String[] { "Rule_EachCardIncBotAvailPlayFndTab" };
                    entries.Add(entry);
                }
                info.Entries = entries;
            }
            gameInfos.Add(info);
            // Bristol
            info = new GameInfo();
            // Bristol has four top foundations built with Rule_BuildUpAnySuitFromAceToKing, a key
            // also used by Kings and Sir Tommy. Its eight center fans leave spaces empty, a
            // bottom-left stock uses Rule_ClickTurn1CardTo3ResPiles, found only here, and three
            // bottom reserve piles close the list.
            info.Path = "Obj_MoveAllCardsToFoundations";
            info.Title = "Bristol";
            {
                List<RuleEntry> entries = new List<RuleEntry>();
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_NFoundationPiles", 4, "RulePlace_Top");
                    entry.Tags = new String[] { "Rule_BuildUpAnySuitFromAceToKing" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_NFans", 8, "RulePlace_Center");
                    entry.Tags = new String[] { "Rule_BuildDownAnySuit", "Rule_OneCardAvailPlayFanFnd", "Rule_SpacesNotFilled" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_Stock", 0, "RulePlace_BottomLeft");
                    entry.Tags = new String[] { "Rule_ClickTurn1CardTo3ResPiles" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_NReservePiles", 3, "RulePlace_Bottom");
                    entry.Tags = new String[] { "Rule_TopAvailPlayFndFan" };
                    entries.Add(entry);
                }
                info.Entries = entries;
            }
            gameInfos.Add(info);
            #region Buffalo
            // Buffalo Bill
            info = new GameInfo();
            // Buffalo Bill lists eight top foundations, 26 center fans and eight bottom cells.
            // Rule_BuildLeftFourAKRightFourKA is shared with Cicely, La Nivernaise and Tournament,
            // and Rule_NoBuilding with La Nivernaise and Tournament. The cell tag
            // Rule_EachCellCanHoldOneCardAvailPlayFnd is used only here.
            info.Path = "Obj_MoveAllCardsToFoundations";
            info.Title = "Buffalo Bill";
            {
                List<RuleEntry> entries = new List<RuleEntry>();
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_NFoundationPiles", 8, "RulePlace_Top");
                    entry.Tags = new String[] { "Rule_BuildLeftFourAKRightFourKA" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_NFans", 26, "RulePlace_Center");
                    entry.Tags = new String[] { "Rule_NoBuilding", "Rule_OneCardAvailPlayCellFnd" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_NCells", 8, "RulePlace_Bottom");
                    entry.Tags = new String[] { "Rule_EachCellCanHoldOneCardAvailPlayFnd" };
                    entries.Add(entry);
                }
                info.Entries = entries;
            }
            gameInfos.Add(info);
            #endregion Buffalo
            #region Calculation
            // Calculation
            info = new GameInfo();
            // Calculation and Sir Tommy both list four top foundations, four center columns and a
            // stock on the right tagged Rule_TopAvailPlayTabOrFnd. Calculation's foundation entry
            // adds Rule_Calculation after Rule_BuildUpAnySuit, and its tableau uses
            // Rule_BuildAnyOrderOrSuit with Rule_TopAvailPlayFnd.
            info.Path = "Obj_MoveAllCardsToFoundations";
            info.Title = "Calculation";
            {
                List<RuleEntry> entries = new List<RuleEntry>();
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_NFoundationPiles", 4, "RulePlace_Top");
                    entry.Tags = new String[] { "Rule_BuildUpAnySuit", "Rule_Calculation" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_NTableauCols", 4, "RulePlace_Center");
                    entry.Tags = new String[] { "Rule_BuildAnyOrderOrSuit", "Rule_TopAvailPlayFnd" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_Stock", 0, "RulePlace_Right");
                    entry.Tags = new String[] { "Rule_TopAvailPlayTabOrFnd" };
                    entries.Add(entry);
                }
                info.Entries = entries;
            }
            gameInfos.Add(info);
            #endregion Calculation
            #region Canfield
            // Canfield
            info = new GameInfo();
            // Canfield lists foundation, stock, waste, reserve, tableau and note, so its reserve
            // shows before its tableau. The foundation pair Rule_DealSetFndRank and
            // Rule_BuildUpInSuitFromRankWrapUntil13 is the same pair that Agnes Bernauer, Agnes
            // Sorel and New York use. The stock's three tags match Klondike's.
            info.Path = "Obj_MoveAllCardsToFoundations";
            info.Title = "Canfield";
            {
                List<RuleEntry> entries = new List<RuleEntry>();
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_NFoundationPiles", 4, "RulePlace_TopLeft");
                    entry.Tags = new String[] { "Rule_DealSetFndRank", "Rule_BuildUpInSuitFromRankWrapUntil13" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_Stock", 0, "RulePlace_TopRight");
                    entry.Tags = new String[] { "Rule_ClickTurn3ToWaste", "Rule_ClickEmptyMoveWasteToStock", "Rule_CanBeDoneUnlimtedTimes" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_Waste", 0, "RulePlace_BesideStock");
                    entry.Tags = new String[] { "Rule_TopAvailPlayTabOrFnd" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_Reserve", 0, "RulePlace_BottomRight");
                    entry.Tags = new String[] { "Rule_TopAvailPlayTabOrFnd" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_NTableauCols", 4, "RulePlace_BottomLeft");
                    entry.Tags = new String[] { "Rule_BuildDownAltCol", "Rule_MoveOneCardOrGroupTab" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_Note", 0, "");
                    entry.Tags = new String[] { "Rule_CanfieldNote" };
                    entries.Add(entry);
                }
                info.Entries = entries;
            }
            gameInfos.Add(info);
            #endregion Canfield
            #region Castles
            // Castles in Spain
            info = new GameInfo();
            // Castles in Spain has the two-entry frame of Baker's Dozen: four right-hand
            // foundations and a KingRank tableau. It builds with Rule_BuildDownAltCol and fills
            // spaces with any card, and it has no Rule_AfterDealKingsBottomTab tag. The matching
            // rows carry their own literal tableau counts, so changing KingRank changes only these
            // catalogue counts.
            info.Path = "Obj_MoveAllCardsToFoundations";
            info.Title = "Castles in Spain";
            {
                List<RuleEntry> entries = new List<RuleEntry>();
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_NFoundationPiles", 4, "RulePlace_Right");
                    entry.Tags = new String[] { "Rule_BuildUpInSuitFromAceToKing" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_NTableauCols", KingRank, "RulePlace_Center");
                    entry.Tags = new String[] { "Rule_BuildDownAltCol", "Rule_TopAvailPlay", "Rule_SpacesFilledWithAnyCard" };
                    entries.Add(entry);
                }
                info.Entries = entries;
            }
            gameInfos.Add(info);
            #endregion Castles
            // Chinese Solitaire
            info = new GameInfo();
            // Chinese Solitaire's move tag, Rule_MoveGroupAnySeq, is otherwise used by Double
            // Scorpion, the four Scorpion forms, Three Blind Mice and Wasp. Its stock tags match
            // Klondike's except that this one starts with Rule_ClickTurn1ToWaste where Klondike's
            // starts with Rule_ClickTurn3ToWaste. Its foundations sit top left and its stock top
            // right, the reverse of Klondike.
            info.Path = "Obj_MoveAllCardsToFoundations";
            info.Title = "Chinese Solitaire";
            {
                List<RuleEntry> entries = new List<RuleEntry>();
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_NFoundationPiles", 4, "RulePlace_TopLeft");
                    entry.Tags = new String[] { "Rule_BuildUpInSuitFromAceToKing" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_NTableauCols", 7, "RulePlace_Center");
                    entry.Tags = new String[] { "Rule_BuildDownAltCol", "Rule_MoveGroupAnySeq", "Rule_SpacesFilledWithKingOrKingGroup" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_Stock", 0, "RulePlace_TopRight");
                    entry.Tags = new String[] { "Rule_ClickTurn1ToWaste", "Rule_ClickEmptyMoveWasteToStock", "Rule_CanBeDoneUnlimtedTimes" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_Waste", 0, "RulePlace_BesideStock");
                    entry.Tags = new String[] { "Rule_TopAvailPlayTabOrFnd" };
                    entries.Add(entry);
                }
                info.Entries = entries;
            }
            gameInfos.Add(info);
            // Chinese Solitaire (Easier)
            info = new GameInfo();
            // The two Chinese Solitaire rows are identical apart from name and GameCode, CHS2, so
            // the space rule in this entry is the only data that tells the two apart.
            info.Path = "Obj_MoveAllCardsToFoundations";
            info.Title = "Chinese Solitaire (Easier)";
            {
                List<RuleEntry> entries = new List<RuleEntry>();
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_NFoundationPiles", 4, "RulePlace_TopLeft");
                    entry.Tags = new String[] { "Rule_BuildUpInSuitFromAceToKing" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_NTableauCols", 7, "RulePlace_Center");
                    // The easier form differs only in the space rule: spaces take any card or
                    // group instead of kings only.
                    entry.Tags = new String[] { "Rule_BuildDownAltCol", "Rule_MoveGroupAnySeq", "Rule_SpacesFilledWithAnyCardOrGroup" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_Stock", 0, "RulePlace_TopRight");
                    entry.Tags = new String[] { "Rule_ClickTurn1ToWaste", "Rule_ClickEmptyMoveWasteToStock", "Rule_CanBeDoneUnlimtedTimes" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_Waste", 0, "RulePlace_BesideStock");
                    entry.Tags = new String[] { "Rule_TopAvailPlayTabOrFnd" };
                    entries.Add(entry);
                }
                info.Entries = entries;
            }
            gameInfos.Add(info);
            // Cicely
            info = new GameInfo();
            // Cicely, La Nivernaise and Tournament share eight top foundations tagged
            // Rule_BuildLeftFourAKRightFourKA, eight side cells, Rule_SpacesTournament in the
            // tableau and Rule_TournamentNote as the last entry. Cicely alone has eight columns
            // that build with Rule_BuildUpOrDownInSuit, cells tagged Rule_OneCardAvailPlayTabFnd,
            // and a stock with Rule_ClickToDeal4CardsEachTab and no redeal tags. Its stock
            // placement is empty, as is Tournament's.
            info.Path = "Obj_MoveAllCardsToFoundations";
            info.Title = "Cicely";
            {
                List<RuleEntry> entries = new List<RuleEntry>();
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_NFoundationPiles", 8, "RulePlace_Top");
                    entry.Tags = new String[] { "Rule_BuildLeftFourAKRightFourKA", "Rule_TopAvailPlay" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_NTableauCols", 8, "RulePlace_Center");
                    entry.Tags = new String[] { "Rule_BuildUpOrDownInSuit", "Rule_OneCardAvailPlayCellFnd", "Rule_SpacesTournament" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_NCells", 8, "RulePlace_Sides");
                    entry.Tags = new String[] { "Rule_EachCellCanHoldOneCard", "Rule_OneCardAvailPlayTabFnd" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_Stock", 0, "");
                    entry.Tags = new String[] { "Rule_ClickToDeal4CardsEachTab" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_Note", 0, "");
                    entry.Tags = new String[] { "Rule_TournamentNote" };
                    entries.Add(entry);
                }
                info.Entries = entries;
            }
            gameInfos.Add(info);
            // Clock
            info = new GameInfo();
            // Clock is the only variant under Obj_Clock. It has a single entry, as do Curds and
            // Whey (Easier) and Simple Simon. Its Rule_Clock tag is used only here.
            info.Path = "Obj_Clock";
            info.Title = "Clock";
            {
                List<RuleEntry> entries = new List<RuleEntry>();
                {
                    // This entry uses a placement-style key in the title slot, with count 0 and no
                    // placement.
                    RuleEntry entry = new RuleEntry("RulePlace_TheClock", 0, "");
                    entry.Tags = new String[] { "Rule_Clock" };
                    entries.Add(entry);
                }
                info.Entries = entries;
            }
            gameInfos.Add(info);
            // Coleopter
            info = new GameInfo();
            // Coleopter adds Rule_FndFilledOnlyFromTabUnderFnd to its eight foundations, the only
            // use of that key. Its tableau builds with Rule_BuildDownAnySuit but moves with
            // Rule_HoweverOnlyGroupInSuitMovedTogether, the move tag most Spider entries use. Its
            // waste, below a top-left stock, plays only through Rule_TopAvailPlayTab.
            info.Path = "Obj_MoveAllCardsToFoundations";
            info.Title = "Coleopter";
            {
                List<RuleEntry> entries = new List<RuleEntry>();
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_NFoundationPiles", 8, "RulePlace_Top");
                    entry.Tags = new String[] { "Rule_BuildUpInSuitFromAceToKing", "Rule_FndFilledOnlyFromTabUnderFnd" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_NTableauCols", 8, "RulePlace_Center");
                    entry.Tags = new String[] { "Rule_BuildDownAnySuit", "Rule_HoweverOnlyGroupInSuitMovedTogether", "Rule_SpacesFilledWithAnyCardOrGroup" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_Stock", 0, "RulePlace_TopLeft");
                    entry.Tags = new String[] { "Rule_ClickTurn1ToWaste" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_Waste", 0, "RulePlace_BelowStock");
                    entry.Tags = new String[] { "Rule_TopAvailPlayTab" };
                    entries.Add(entry);
                }
                info.Entries = entries;
            }
            gameInfos.Add(info);
            // Colorado
            info = new GameInfo();
            // Colorado's foundation entry carries Rule_TapToMoveCardFromTheStock, and its tableau
            // carries Rule_ColoradoTableau; neither appears in any other variant.
            // Rule_SpacesFilledAutoFromStock is shared with Twenty. The stock sits bottom right
            // and plays with Rule_TopAvailPlayTabOrFnd, and there is no waste entry.
            info.Path = "Obj_MoveAllCardsToFoundations";
            info.Title = "Colorado";
            {
                List<RuleEntry> entries = new List<RuleEntry>();
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_NFoundationPiles", 8, "RulePlace_Right");
                    entry.Tags = new String[] { "Rule_TwentyFnd", "Rule_TapToMoveCardFromTheStock" };
                    entries.Add(entry);
                }
                {
                    // The tableau count comes from BlockCardTotal, and the placement is empty.
                    RuleEntry entry = new RuleEntry("RuleTitle_NTableauCols", BlockCardTotal, "");
                    entry.Tags = new String[] { "Rule_ColoradoTableau", "Rule_SpacesFilledAutoFromStock" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_Stock", 0, "RulePlace_BottomRight");
                    entry.Tags = new String[] { "Rule_TopAvailPlayTabOrFnd" };
                    entries.Add(entry);
                }
                info.Entries = entries;
            }
            gameInfos.Add(info);
            // Crazy Quilt
            info = new GameInfo();
            // Crazy Quilt and its easier form are the only variants with RuleTitle_Quilt and
            // Rule_Quilt. Their waste sits top right and plays only through Rule_TopAvailPlayFnd,
            // the waste tag also used by Osmosis and Peek. The stock on the right differs between
            // the two forms in its last tag only.
            info.Path = "Obj_MoveAllCardsToFoundations";
            info.Title = "Crazy Quilt";
            {
                List<RuleEntry> entries = new List<RuleEntry>();
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_NFoundationPiles", 8, "RulePlace_Top");
                    entry.Tags = new String[] { "Rule_TwentyFnd" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_Quilt", 0, "RulePlace_Center");
                    entry.Tags = new String[] { "Rule_Quilt" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_Stock", 0, "RulePlace_Right");
                    entry.Tags = new String[] { "Rule_ClickTurn1ToWaste", "Rule_ClickEmptyMoveWasteToStock", "Rule_CanBeDoneOnlyOneTime" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_Waste", 0, "RulePlace_TopRight");
                    entry.Tags = new String[] { "Rule_TopAvailPlayFnd" };
                    entries.Add(entry);
                }
                info.Entries = entries;
            }
            gameInfos.Add(info);
            // Crazy Quilt (Easier)
            info = new GameInfo();
            // The two Crazy Quilt rows have identical counts, flags, delegate and ids, so the
            // redeal limit in the stock tags is the only data that tells these two variants apart.
            info.Path = "Obj_MoveAllCardsToFoundations";
            info.Title = "Crazy Quilt (Easier)";
            {
                List<RuleEntry> entries = new List<RuleEntry>();
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_NFoundationPiles", 8, "RulePlace_Top");
                    entry.Tags = new String[] { "Rule_TwentyFnd" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_Quilt", 0, "RulePlace_Center");
                    entry.Tags = new String[] { "Rule_Quilt" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_Stock", 0, "RulePlace_Right");
                    // The easier form differs only in the redeal limit: two times instead of one.
                    entry.Tags = new String[] { "Rule_ClickTurn1ToWaste", "Rule_ClickEmptyMoveWasteToStock", "Rule_CanBeDoneOnlyTwoTimes" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_Waste", 0, "RulePlace_TopRight");
                    entry.Tags = new String[] { "Rule_TopAvailPlayFnd" };
                    entries.Add(entry);
                }
                info.Entries = entries;
            }
            gameInfos.Add(info);
            #region Cres
            // Cresent
            info = new GameInfo();
            // Cresent places eight foundations in the center and the BlockCardTotal tableau on the
            // sides, with a bottom stock. Rule_CresentStock is paired with
            // Rule_CanBeDoneThreeTimes, the limit tag that Gaps and Harp also use. Its wrap note
            // is the last entry, as in Tri-Peaks.
            info.Path = "Obj_MoveAllCardsToFoundations";
            info.Title = "Cresent";
            {
                List<RuleEntry> entries = new List<RuleEntry>();
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_NFoundationPiles", 8, "RulePlace_Center");
                    entry.Tags = new String[] { "Rule_TwentyFnd" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_NTableauCols", BlockCardTotal, "RulePlace_Sides");
                    entry.Tags = new String[] { "Rule_BuildUpOrDownInSuit", "Rule_TopAvailPlayTabOrFnd", "Rule_SpacesNotFilled" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_Stock", 0, "RulePlace_Bottom");
                    entry.Tags = new String[] { "Rule_CresentStock", "Rule_CanBeDoneThreeTimes" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_Note", 0, "");
                    entry.Tags = new String[] { "Rule_CardsAreWrapped" };
                    entries.Add(entry);
                }
                // The Add below still belongs to this variant even though it sits after the
                // region's end marker.
                info.Entries = entries;
            }
            #endregion Cres
            gameInfos.Add(info);
            #region Cruel
            // Cruel
            info = new GameInfo();
            // Cruel has no stock. Its redeal entry reuses Rule_PerseveranceRedeal without a limit
            // tag, while Perseverance adds Rule_CanBeDoneOnlyTwoTimes. Compared with
            // Perseverance's tableau, Cruel drops Rule_MoveGroupDownInSuit and adds
            // Rule_TopAvailPlayTab, keeping the build, space and after-deal tags.
            info.Path = "Obj_MoveAllCardsToFoundations";
            info.Title = "Cruel";
            {
                List<RuleEntry> entries = new List<RuleEntry>();
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_NFoundationPiles", 4, "RulePlace_Right");
                    entry.Tags = new String[] { "Rule_BuildUpInSuitFromAceToKing" };
                    entries.Add(entry);
                }
                {
                    // The count comes from ColumnCount2, which Perseverance, Martha, Spider Triple
                    // Deck and the Triple games also use.
                    RuleEntry entry = new RuleEntry("RuleTitle_NTableauCols", ColumnCount2, "RulePlace_Center");
                    entry.Tags = new String[] { "Rule_BuildDownInSuit", "Rule_SpacesNotFilled", "Rule_TopAvailPlayTab", "Rule_AfterDealKingsBottomTab" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_Redeal", 0, "RulePlace_TopRight");
                    entry.Tags = new String[] { "Rule_PerseveranceRedeal" };
                    entries.Add(entry);
                }
                info.Entries = entries;
            }
            gameInfos.Add(info);
            #endregion Cruel
            #region Curds
            // Curds and Whey
            info = new GameInfo();
            // Curds and Whey uses Obj_8SetsOf13DownInSuitWithinTableau, shared only with its
            // easier form. It has no foundation entry, and the whole layout is one tableau entry
            // with an empty placement. Rule_BuitDownInSuitOrOfSameRank and
            // Rule_MoveGroupDownInSuitOrSameRank appear only in the two Curds and Whey entries, so
            // a lookup must use these keys exactly as written.
            info.Path = "Obj_8SetsOf13DownInSuitWithinTableau";
            info.Title = "Curds and Whey";
            {
                List<RuleEntry> entries = new List<RuleEntry>();
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_NTableauCols", KingRank, "");
                    entry.Tags = new String[] { "Rule_BuitDownInSuitOrOfSameRank", "Rule_MoveGroupDownInSuitOrSameRank", "Rule_SpacesFilledWithKingOrKingGroup" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_Author", 0, "");
                    entry.Tags = new String[] { "Rule_InventedByDavidParlett" };
                    entries.Add(entry);
                }
                info.Entries = entries;
            }
            gameInfos.Add(info);
            // Curds and Whey (Easier)
            info = new GameInfo();
            // The easier form also changes the space tag from kings only to any card or group.
            info.Path = "Obj_8SetsOf13DownInSuitWithinTableau";
            info.Title = "Curds and Whey (Easier)";
            {
                List<RuleEntry> entries = new List<RuleEntry>();
                {
                    // The easier form uses FoundationBase for its count, where the standard form
                    // uses KingRank, and it drops the author entry.
                    RuleEntry entry = new RuleEntry("RuleTitle_NTableauCols", FoundationBase, "");
                    entry.Tags = new String[] { "Rule_BuitDownInSuitOrOfSameRank", "Rule_MoveGroupDownInSuitOrSameRank", "Rule_SpacesFilledWithAnyCardOrGroup" };
                    entries.Add(entry);
                }
                info.Entries = entries;
            }
            gameInfos.Add(info);
            #endregion Curds
            // Double Easthaven
            info = new GameInfo();
            // Double Easthaven has eight top foundations, nine columns and a top-left stock tagged
            // Rule_ClickDeal1CardFaceUpEachTab, with no waste. It moves with
            // Rule_MoveOneCardOrGroupTab, as Triple Easthaven does, while Easthaven moves with
            // Rule_MoveOneOrGroupToTabOrSpace. Triple Easthaven's tags and placements are the same
            // as this entry's.
            info.Path = "Obj_MoveAllCardsToFoundations";
            info.Title = "Double Easthaven";
            {
                List<RuleEntry> entries = new List<RuleEntry>();
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_NFoundationPiles", 8, "RulePlace_Top");
                    entry.Tags = new String[] { "Rule_BuildUpInSuitFromAceToKing" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_NTableauCols", 9, "RulePlace_Center");
                    entry.Tags = new String[] { "Rule_BuildDownAltCol", "Rule_MoveOneCardOrGroupTab", "Rule_SpacesFilledWithAnyCardOrGroup" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_Stock", 0, "RulePlace_TopLeft");
                    entry.Tags = new String[] { "Rule_ClickDeal1CardFaceUpEachTab" };
                    entries.Add(entry);
                }
                info.Entries = entries;
            }
            gameInfos.Add(info);
            // Double Klondike
            info = new GameInfo();
            // Double Klondike keeps Klondike's stock and waste tags but has eight top foundations
            // and nine columns. Its tableau moves with Rule_MoveOneCardOrGroupTab where Klondike
            // uses Rule_MoveOneOrGroupToTabOrSpace. Gargantua's entries are the same except for
            // the stock.
            info.Path = "Obj_MoveAllCardsToFoundations";
            info.Title = "Double Klondike";
            {
                List<RuleEntry> entries = new List<RuleEntry>();
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_NFoundationPiles", 8, "RulePlace_Top");
                    entry.Tags = new String[] { "Rule_BuildUpInSuitFromAceToKing" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_NTableauCols", 9, "RulePlace_Center");
                    entry.Tags = new String[] { "Rule_BuildDownAltCol", "Rule_MoveOneCardOrGroupTab", "Rule_SpacesFilledWithKingOrKingGroup" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_Stock", 0, "RulePlace_TopLeft");
                    entry.Tags = new String[] { "Rule_ClickTurn3ToWaste", "Rule_ClickEmptyMoveWasteToStock", "Rule_CanBeDoneUnlimtedTimes" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_Waste", 0, "RulePlace_BesideStock");
                    entry.Tags = new String[] { "Rule_TopAvailPlayTabOrFnd" };
                    entries.Add(entry);
                }
                info.Entries = entries;
            }
            gameInfos.Add(info);
            // Double Scorpion
            info = new GameInfo();
            // Double Scorpion and its easier form have one FoundationBase tableau entry and a
            // note, with no reserve, and both use Obj_8SetsOf13DownInSuit.
            // Rule_NoteFullSuitNoCoverAutoRemove is their note, as in the Scorpion forms, Three
            // Blind Mice and Wasp. The Spider, Spiderette and Crossing entries use
            // Rule_NoteFullSuitAutoRemove.
            info.Path = "Obj_8SetsOf13DownInSuit";
            info.Title = "Double Scorpion";
            {
                List<RuleEntry> entries = new List<RuleEntry>();
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_NTableauCols", FoundationBase, "RulePlace_Center");
                    entry.Tags = new String[] { "Rule_BuildDownInSuit", "Rule_MoveGroupAnySeq", "Rule_SpacesFilledWithKingOrKingGroup" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_Note", 0, "");
                    entry.Tags = new String[] { "Rule_NoteFullSuitNoCoverAutoRemove" };
                    entries.Add(entry);
                }
                info.Entries = entries;
            }
            gameInfos.Add(info);
            // Double Scorpion (Easier)
            info = new GameInfo();
            // The easier form changes only the space tag, to any card or group.
            info.Path = "Obj_8SetsOf13DownInSuit";
            info.Title = "Double Scorpion (Easier)";
            {
                List<RuleEntry> entries = new List<RuleEntry>();
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_NTableauCols", FoundationBase, "RulePlace_Center");
                    entry.Tags = new String[] { "Rule_BuildDownInSuit", "Rule_MoveGroupAnySeq", "Rule_SpacesFilledWithAnyCardOrGroup" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_Note", 0, "");
                    entry.Tags = new String[] { "Rule_NoteFullSuitNoCoverAutoRemove" };
                    entries.Add(entry);
                }
                info.Entries = entries;
            }
            gameInfos.Add(info);
            // Double Yukon
            info = new GameInfo();
            // Double Yukon, like Yukon and Russian Solitaire, lists only foundation and tableau
            // entries. Its tableau count comes from FoundationBase, where Yukon passes a literal
            // 7, and it has eight top foundations where Yukon has four at the top right. The
            // tableau tags are the same in both Yukon variants.
            info.Path = "Obj_MoveAllCardsToFoundations";
            info.Title = "Double Yukon";
            {
                List<RuleEntry> entries = new List<RuleEntry>();
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_NFoundationPiles", 8, "RulePlace_Top");
                    entry.Tags = new String[] { "Rule_BuildUpInSuitFromAceToKing" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_NTableauCols", FoundationBase, "RulePlace_Center");
                    entry.Tags = new String[] { "Rule_BuildDownAltCol", "Rule_MoveAnyGroupToOtherTab", "Rule_SpacesFilledWithKingOrKingGroup" };
                    entries.Add(entry);
                }
                info.Entries = entries;
            }
            gameInfos.Add(info);
            // Easthaven
            info = new GameInfo();
            // Easthaven has four top-right foundations, seven columns and a top-left stock with no
            // waste. Its tableau tags match Westcliff's, which adds a waste and uses a different
            // stock tag.
            info.Path = "Obj_MoveAllCardsToFoundations";
            info.Title = "Easthaven";
            {
                List<RuleEntry> entries = new List<RuleEntry>();
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_NFoundationPiles", 4, "RulePlace_TopRight");
                    entry.Tags = new String[] { "Rule_BuildUpInSuitFromAceToKing" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_NTableauCols", 7, "RulePlace_Center");
                    entry.Tags = new String[] { "Rule_BuildDownAltCol", "Rule_MoveOneOrGroupToTabOrSpace", "Rule_SpacesFilledWithAnyCardOrGroup" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_Stock", 0, "RulePlace_TopLeft");
                    entry.Tags = new String[] { "Rule_ClickDeal1CardFaceUpEachTab" };
                    entries.Add(entry);
                }
                info.Entries = entries;
            }
            gameInfos.Add(info);
            // Eight Off
            info = new GameInfo();
            // Eight Off follows the FreeCell frame but places eight cells at the bottom and four
            // foundations on the right, builds with Rule_BuildDownInSuit and fills spaces with
            // Rule_SpacesFilledWithKingOrKingGroup. Rule_GroupsInSeqCanMoveIfFreeCells and the
            // shortcut note key are shared by Baker's Game, Eight Off, FreeCell, SeaTowers and
            // ThreeCell.
            info.Path = "Obj_MoveAllCardsToFoundations";
            info.Title = "Eight Off";
            {
                List<RuleEntry> entries = new List<RuleEntry>();
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_NFoundationPiles", 4, "RulePlace_Right");
                    entry.Tags = new String[] { "Rule_BuildUpInSuitFromAceToKing" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_NCells", 8, "RulePlace_Bottom");
                    entry.Tags = new String[] { "Rule_EachCellCanHoldOneCard" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_NTableauCols", 8, "RulePlace_Center");
                    entry.Tags = new String[] { "Rule_BuildDownInSuit", "Rule_GroupsInSeqCanMoveIfFreeCells", "Rule_SpacesFilledWithKingOrKingGroup" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_Note", 0, "");
                    entry.Tags = new String[] { "Rule_NoteMoveGroupIsShortcutSeeTabRule" };
                    entries.Add(entry);
                }
                info.Entries = entries;
            }
            gameInfos.Add(info);
            // Fan
            info = new GameInfo();
            // Fan, Intelligence, La Belle Lucie, Shamrocks and Three Shuffles and a Draw all count
            // their fans with AceOnlySpaceCode. Fan has no stock or redeal entry, and its space
            // tag Rule_SpacesFilledByKings is used only here. The fan entry has an empty
            // placement, as do those of Intelligence, La Belle Lucie and Three Shuffles.
            info.Path = "Obj_MoveAllCardsToFoundations";
            info.Title = "Fan";
            {
                List<RuleEntry> entries = new List<RuleEntry>();
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_NFoundationPiles", 4, "RulePlace_Top");
                    entry.Tags = new String[] { "Rule_BuildUpInSuitFromAceToKing" };
                    entries.Add(entry);
                }
                {
                    // The fan count comes from AceOnlySpaceCode, which Intelligence, La Belle
                    // Lucie, Shamrocks and Three Shuffles also pass.
                    RuleEntry entry = new RuleEntry("RuleTitle_NFans", AceOnlySpaceCode, "");
                    entry.Tags = new String[] { "Rule_BuildDownInSuit", "Rule_TopAvailPlay", "Rule_OneCardAvailPlayFanFnd", "Rule_SpacesFilledByKings" };
                    entries.Add(entry);
                }
                info.Entries = entries;
            }
            gameInfos.Add(info);
            // Flower Garden
            info = new GameInfo();
            // Flower Garden places its columns at RulePlace_TheGarden and its reserve at
            // RulePlace_TheBouquet, keys no other variant uses. It has six columns, where Brigade
            // and Stonewall have seven, and like Brigade it moves with Rule_OneCardOnlyMoved.
            info.Path = "Obj_MoveAllCardsToFoundations";
            info.Title = "Flower Garden";
            {
                List<RuleEntry> entries = new List<RuleEntry>();
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_NFoundationPiles", 4, "RulePlace_TopRight");
                    entry.Tags = new String[] { "Rule_BuildUpInSuitFromAceToKing" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_NTableauCols", 6, "RulePlace_TheGarden");
                    entry.Tags = new String[] { "Rule_BuildDownAnySuit", "Rule_OneCardOnlyMoved", "Rule_SpacesFilledWithAnyCard" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_ReserveCol", 0, "RulePlace_TheBouquet");
                    entry.Tags = new String[] { "Rule_EachCardIncBotAvailPlayFndTab" };
                    entries.Add(entry);
                }
                info.Entries = entries;
            }
            gameInfos.Add(info);
            // Forty and Eight
            info = new GameInfo();
            // Forty and Eight has the eight top-right foundations and the tableau tags of Forty
            // Thieves, but passes a literal 8 columns instead of FoundationBase. Its stock adds
            // Rule_ClickEmptyMoveWasteToStock and Rule_CanBeDoneOnlyOneTime after the turn tag
            // that Forty Thieves uses alone.
            info.Path = "Obj_MoveAllCardsToFoundations";
            info.Title = "Forty and Eight";
            {
                List<RuleEntry> entries = new List<RuleEntry>();
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_NFoundationPiles", 8, "RulePlace_TopRight");
                    entry.Tags = new String[] { "Rule_BuildUpInSuitFromAceToKing" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_NTableauCols", 8, "RulePlace_Center");
                    entry.Tags = new String[] { "Rule_BuildDownInSuit", "Rule_OneCardOnlyMoved", "Rule_SpacesFilledWithAnyCard" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_Stock", 0, "RulePlace_TopLeft");
                    entry.Tags = new String[] { "Rule_ClickTurn1ToWaste", "Rule_ClickEmptyMoveWasteToStock", "Rule_CanBeDoneOnlyOneTime" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_Waste", 0, "RulePlace_BesideStock");
                    entry.Tags = new String[] { "Rule_TopAvailPlayTabOrFnd" };
                    entries.Add(entry);
                }
                info.Entries = entries;
            }
            gameInfos.Add(info);
            // Forty Thieves
            info = new GameInfo();
            // Forty Thieves, Number Ten and Streets share their foundation, stock and waste
            // entries and take their column counts from FoundationBase. Forty Thieves builds with
            // Rule_BuildDownInSuit, while Number Ten and Streets use Rule_BuildDownAltCol. Waning
            // Moon has the same entries as Forty Thieves except for a KingRank column count.
            info.Path = "Obj_MoveAllCardsToFoundations";
            info.Title = "Forty Thieves";
            {
                List<RuleEntry> entries = new List<RuleEntry>();
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_NFoundationPiles", 8, "RulePlace_TopRight");
                    entry.Tags = new String[] { "Rule_BuildUpInSuitFromAceToKing" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_NTableauCols", FoundationBase, "RulePlace_Center");
                    entry.Tags = new String[] { "Rule_BuildDownInSuit", "Rule_OneCardOnlyMoved", "Rule_SpacesFilledWithAnyCard" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_Stock", 0, "RulePlace_TopLeft");
                    entry.Tags = new String[] { "Rule_ClickTurn1ToWaste" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_Waste", 0, "RulePlace_BesideStock");
                    entry.Tags = new String[] { "Rule_TopAvailPlayTabOrFnd" };
                    entries.Add(entry);
                }
                info.Entries = entries;
            }
            gameInfos.Add(info);
            // Forty Thieves (Easier)
            info = new GameInfo();
            // The easier row is a copy of the Forty Thieves row apart from name and GameCode,
            // FOTE, so the dropped move rule is recorded only in this tag list.
            info.Path = "Obj_MoveAllCardsToFoundations";
            info.Title = "Forty Thieves (Easier)";
            {
                List<RuleEntry> entries = new List<RuleEntry>();
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_NFoundationPiles", 8, "RulePlace_TopRight");
                    entry.Tags = new String[] { "Rule_BuildUpInSuitFromAceToKing" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_NTableauCols", FoundationBase, "RulePlace_Center");
                    // The easier form drops the one-card-only move rule. Everything else matches
                    // Forty Thieves.
                    entry.Tags = new String[] { "Rule_BuildDownInSuit", "Rule_SpacesFilledWithAnyCard" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_Stock", 0, "RulePlace_TopLeft");
                    entry.Tags = new String[] { "Rule_ClickTurn1ToWaste" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_Waste", 0, "RulePlace_BesideStock");
                    entry.Tags = new String[] { "Rule_TopAvailPlayTabOrFnd" };
                    entries.Add(entry);
                }
                info.Entries = entries;
            }
            gameInfos.Add(info);
            // Fourteen Out
            info = new GameInfo();
            // Fourteen Out is the only variant under Obj_PairAllCardsRankAddsTo14 and has no pile
            // entries, only two notes. Its second note, Rule_NoteCardsPairedByCombining, is shared
            // with Giza, Pyramid A, Pyramid B and Tut's Tomb.
            info.Path = "Obj_PairAllCardsRankAddsTo14";
            info.Title = "Fourteen Out";
            {
                List<RuleEntry> entries = new List<RuleEntry>();
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_Note1", 0, "");
                    entry.Tags = new String[] { "Rule_PairIsRanksAddTo14" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_Note2", 0, "");
                    entry.Tags = new String[] { "Rule_NoteCardsPairedByCombining" };
                    entries.Add(entry);
                }
                info.Entries = entries;
            }
            gameInfos.Add(info);
            // FreeCell
            info = new GameInfo();
            // Measured against FreeCell, ThreeCell has three cells, Baker's Game builds in suit,
            // Eight Off has eight bottom cells and builds in suit, and SeaTowers puts its
            // foundations top center and splits its four cells across both top corners. FreeCell
            // and ThreeCell are the two of the five that fill spaces with any card or group, and
            // the only two that build with Rule_BuildDownAltCol.
            info.Path = "Obj_MoveAllCardsToFoundations";
            info.Title = "FreeCell";
            {
                List<RuleEntry> entries = new List<RuleEntry>();
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_NFoundationPiles", 4, "RulePlace_TopRight");
                    entry.Tags = new String[] { "Rule_BuildUpInSuitFromAceToKing" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_NCells", 4, "RulePlace_TopLeft");
                    entry.Tags = new String[] { "Rule_EachCellCanHoldOneCard" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_NTableauCols", 8, "RulePlace_Center");
                    entry.Tags = new String[] { "Rule_BuildDownAltCol", "Rule_GroupsInSeqCanMoveIfFreeCells", "Rule_SpacesFilledWithAnyCardOrGroup" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_Note", 0, "");
                    entry.Tags = new String[] { "Rule_NoteMoveGroupIsShortcutSeeTabRule" };
                    entries.Add(entry);
                }
                info.Entries = entries;
            }
            gameInfos.Add(info);
            // Gaps
            info = new GameInfo();
            // Gaps is the only variant under Obj_Gaps. It lists a center tableau tagged
            // Rule_GapsTableau and a top-left redeal limited by Rule_CanBeDoneThreeTimes, and has
            // no foundation entry.
            info.Path = "Obj_Gaps";
            info.Title = "Gaps";
            {
                List<RuleEntry> entries = new List<RuleEntry>();
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_Tableau", 0, "RulePlace_Center");
                    entry.Tags = new String[] { "Rule_GapsTableau" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_Redeal", 0, "RulePlace_TopLeft");
                    entry.Tags = new String[] { "Rule_GapsRedeal", "Rule_CanBeDoneThreeTimes" };
                    entries.Add(entry);
                }
                info.Entries = entries;
            }
            gameInfos.Add(info);
            // Gargantua
            info = new GameInfo();
            // Gargantua's foundation and tableau entries match Double Klondike's. Its stock
            // differs: it sits top right, starts with Rule_ClickTurn1ToWaste and allows one redeal
            // through Rule_CanBeDoneOnlyOneTime.
            info.Path = "Obj_MoveAllCardsToFoundations";
            info.Title = "Gargantua";
            {
                List<RuleEntry> entries = new List<RuleEntry>();
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_NFoundationPiles", 8, "RulePlace_Top");
                    entry.Tags = new String[] { "Rule_BuildUpInSuitFromAceToKing" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_NTableauCols", 9, "RulePlace_Center");
                    entry.Tags = new String[] { "Rule_BuildDownAltCol", "Rule_MoveOneCardOrGroupTab", "Rule_SpacesFilledWithKingOrKingGroup" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_Stock", 0, "RulePlace_TopRight");
                    entry.Tags = new String[] { "Rule_ClickTurn1ToWaste", "Rule_ClickEmptyMoveWasteToStock", "Rule_CanBeDoneOnlyOneTime" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_Waste", 0, "RulePlace_BesideStock");
                    entry.Tags = new String[] { "Rule_TopAvailPlayTabOrFnd" };
                    entries.Add(entry);
                }
                info.Entries = entries;
            }
            gameInfos.Add(info);
            // Giant
            info = new GameInfo();
            // Giant adds Rule_GiantFnd to its foundation entry, the only use of that key. Its
            // stock deals with Rule_ClickDeal1CardEachTab, as Aces Up's does, and it has no waste
            // entry. The tableau tags are the ones Alternations and Double Easthaven use.
            info.Path = "Obj_MoveAllCardsToFoundations";
            info.Title = "Giant";
            {
                List<RuleEntry> entries = new List<RuleEntry>();
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_NFoundationPiles", 8, "RulePlace_Top");
                    entry.Tags = new String[] { "Rule_BuildUpInSuitFromAceToKing", "Rule_GiantFnd" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_NTableauCols", 8, "RulePlace_Center");
                    entry.Tags = new String[] { "Rule_BuildDownAltCol", "Rule_MoveOneCardOrGroupTab", "Rule_SpacesFilledWithAnyCardOrGroup" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_Stock", 0, "RulePlace_TopLeft");
                    entry.Tags = new String[] { "Rule_ClickDeal1CardEachTab" };
                    entries.Add(entry);
                }
                info.Entries = entries;
            }
            gameInfos.Add(info);
            // Giza
            info = new GameInfo();
            // Giza lists its pyramid with an empty placement and count 0, then a bottom tableau
            // whose tag Rule_PyramidTopCardPlayable is also the waste tag of both Pyramids and
            // Tut's Tomb. It has no stock, and its author entry uses Rule_GizaAuthor.
            info.Path = "Obj_PairAllCardsRankAddsTo13";
            info.Title = "Giza";
            {
                List<RuleEntry> entries = new List<RuleEntry>();
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_Pyramid", 0, "");
                    entry.Tags = new String[] { "Rule_Pyramid" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_Tableau", 0, "RulePlace_Bottom");
                    entry.Tags = new String[] { "Rule_PyramidTopCardPlayable" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_Note1", 0, "");
                    entry.Tags = new String[] { "Rule_PairIsRanksAddTo13AndKing" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_Note2", 0, "");
                    entry.Tags = new String[] { "Rule_NoteCardsPairedByCombining" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_Author", 0, "");
                    entry.Tags = new String[] { "Rule_GizaAuthor" };
                    entries.Add(entry);
                }
                info.Entries = entries;
            }
            gameInfos.Add(info);
            #region Golf
            // Golf
            info = new GameInfo();
            // Golf and Tri-Peaks are the only variants under Obj_MoveAllCardsToFoundation, the
            // singular key, which is a separate string from the plural one the other foundation
            // games use. Both have one foundation and a bottom-left stock tagged
            // Rule_ClickTurn1CardToFndPile. Golf puts Rule_CardsAreWrapped in the foundation entry
            // instead of a separate note.
            info.Path = "Obj_MoveAllCardsToFoundation";
            info.Title = "Golf";
            {
                List<RuleEntry> entries = new List<RuleEntry>();
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_1FoundationPile", 0, "RulePlace_Bottom");
                    entry.Tags = new String[] { "Rule_BuildUpOrDownAnySuit", "Rule_CardsAreWrapped" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_NTableauCols", 7, "RulePlace_Top");
                    entry.Tags = new String[] { "Rule_GolfTab" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_Stock", 0, "RulePlace_BottomLeft");
                    entry.Tags = new String[] { "Rule_ClickTurn1CardToFndPile" };
                    entries.Add(entry);
                }
                info.Entries = entries;
            }
            gameInfos.Add(info);
            #endregion Golf
            // Good Measure
            info = new GameInfo();
            // Good Measure's foundation and tableau tags and placements are identical to Baker's
            // Dozen's. Only the count source differs: FoundationBase here, KingRank there.
            info.Path = "Obj_MoveAllCardsToFoundations";
            info.Title = "Good Measure";
            {
                List<RuleEntry> entries = new List<RuleEntry>();
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_NFoundationPiles", 4, "RulePlace_Right");
                    entry.Tags = new String[] { "Rule_BuildUpInSuitFromAceToKing" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_NTableauCols", FoundationBase, "RulePlace_Center");
                    entry.Tags = new String[] { "Rule_BuildDownAnySuit", "Rule_TopAvailPlay", "Rule_SpacesNotFilled", "Rule_AfterDealKingsBottomTab" };
                    entries.Add(entry);
                }
                info.Entries = entries;
            }
            gameInfos.Add(info);
            // Grandfather's Clock
            info = new GameInfo();
            // Grandfather's Clock places its foundations at RulePlace_TheClock and takes their
            // count from ColumnCount2, as Triple Easthaven and Triple Klondike do. Rule_GClock and
            // Rule_MoveOneWithinTabOrToFnd appear only here. Its eight columns sit on the left.
            info.Path = "Obj_MoveAllCardsToFoundations";
            info.Title = "Grandfather's Clock";
            {
                List<RuleEntry> entries = new List<RuleEntry>();
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_Note", 0, "");
                    entry.Tags = new String[] { "Rule_CardsAreWrapped" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_NFoundationPiles", ColumnCount2, "RulePlace_TheClock");
                    entry.Tags = new String[] { "Rule_GClock" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_NTableauCols", 8, "RulePlace_Left");
                    entry.Tags = new String[] { "Rule_BuildDownAnySuit", "Rule_MoveOneWithinTabOrToFnd", "Rule_SpacesFilledWithAnyCard" };
                    entries.Add(entry);
                }
                info.Entries = entries;
            }
            gameInfos.Add(info);
            // Harp
            info = new GameInfo();
            // Harp is the only variant with Rule_MoveOneOrKingGroupToSpace. Tags display in list
            // order, so here the space rule shows before the move rule. Its stock allows three
            // passes through Rule_CanBeDoneThreeTimes.
            info.Path = "Obj_MoveAllCardsToFoundations";
            info.Title = "Harp";
            {
                List<RuleEntry> entries = new List<RuleEntry>();
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_NFoundationPiles", 8, "RulePlace_Top");
                    entry.Tags = new String[] { "Rule_BuildUpInSuitFromAceToKing" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_NTableauCols", 9, "RulePlace_Center");
                    entry.Tags = new String[] { "Rule_BuildDownAltCol", "Rule_SpacesFilledWithKingOrKingGroup", "Rule_MoveOneOrKingGroupToSpace" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_Stock", 0, "RulePlace_TopRight");
                    entry.Tags = new String[] { "Rule_ClickTurn1ToWaste", "Rule_ClickEmptyMoveWasteToStock", "Rule_CanBeDoneThreeTimes" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_Waste", 0, "RulePlace_BesideStock");
                    entry.Tags = new String[] { "Rule_TopAvailPlayTabOrFnd" };
                    entries.Add(entry);
                }
                info.Entries = entries;
            }
            gameInfos.Add(info);
            // Intelligence
            info = new GameInfo();
            // Among the AceOnlySpaceCode fan variants, only Intelligence has eight foundations and
            // a stock; its bottom-right stock pairs Rule_IntelligenceStock with
            // Rule_CanBeDoneOnlyTwoTimes. Its fans build with Rule_BuildUpOrDownInSuit and refill
            // through Rule_SpacesFilledAutoWith3StockCards, a key used only here.
            info.Path = "Obj_MoveAllCardsToFoundations";
            info.Title = "Intelligence";
            {
                List<RuleEntry> entries = new List<RuleEntry>();
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_NFoundationPiles", 8, "RulePlace_Top");
                    entry.Tags = new String[] { "Rule_BuildUpInSuitFromAceToKing" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_NFans", AceOnlySpaceCode, "");
                    entry.Tags = new String[] { "Rule_BuildUpOrDownInSuit", "Rule_TopAvailPlay", "Rule_OneCardAvailPlayFanFnd", "Rule_SpacesFilledAutoWith3StockCards" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_Stock", 0, "RulePlace_BottomRight");
                    entry.Tags = new String[] { "Rule_IntelligenceStock", "Rule_CanBeDoneOnlyTwoTimes" };
                    entries.Add(entry);
                }
                info.Entries = entries;
            }
            gameInfos.Add(info);
            // Interchange
            info = new GameInfo();
            // Interchange has the frame of Alternations, but it builds with Rule_BuildDownInSuit
            // and puts the stock on the left instead of the right. Unlimited's foundation and
            // tableau entries are the same as these.
            info.Path = "Obj_MoveAllCardsToFoundations";
            info.Title = "Interchange";
            {
                List<RuleEntry> entries = new List<RuleEntry>();
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_NFoundationPiles", 8, "RulePlace_Top");
                    entry.Tags = new String[] { "Rule_BuildUpInSuitFromAceToKing" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_NTableauCols", 7, "RulePlace_Center");
                    entry.Tags = new String[] { "Rule_BuildDownInSuit", "Rule_MoveOneCardOrGroupTab", "Rule_SpacesFilledWithAnyCardOrGroup" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_Stock", 0, "RulePlace_Left");
                    entry.Tags = new String[] { "Rule_ClickToDeal1CardToWaste" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_Waste", 0, "RulePlace_BelowStock");
                    entry.Tags = new String[] { "Rule_TopAvailPlayTabOrFnd" };
                    entries.Add(entry);
                }
                info.Entries = entries;
            }
            gameInfos.Add(info);
            #region Kings
            // Kings
            info = new GameInfo();
            // Kings has eight top foundations built with Rule_BuildUpAnySuitFromAceToKing and
            // eight columns tagged Rule_BuildUpOrDownAnySuit, followed by Rule_KingsNote as its
            // only note. It has no stock or waste entry.
            info.Path = "Obj_MoveAllCardsToFoundations";
            info.Title = "Kings";
            {
                List<RuleEntry> entries = new List<RuleEntry>();
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_NFoundationPiles", 8, "RulePlace_Top");
                    entry.Tags = new String[] { "Rule_BuildUpAnySuitFromAceToKing" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_NTableauCols", 8, "RulePlace_Center");
                    entry.Tags = new String[] { "Rule_BuildUpOrDownAnySuit", "Rule_TopAvailPlayTabOrFnd", "Rule_SpacesFilledWithAnyCard" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_Note", 0, "");
                    entry.Tags = new String[] { "Rule_KingsNote" };
                    entries.Add(entry);
                }
                info.Entries = entries;
            }
            gameInfos.Add(info);
            #endregion Kings
            // Kingsdown Eights
            info = new GameInfo();
            // Kingsdown Eights places its columns top left and adds eight bottom-left reserve
            // columns, the only use of RuleTitle_NReserveCols. Its bottom-right stock deals with
            // Rule_ClickToDeal4CardsEachReserve, also used only here.
            info.Path = "Obj_MoveAllCardsToFoundations";
            info.Title = "Kingsdown Eights";
            {
                List<RuleEntry> entries = new List<RuleEntry>();
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_NFoundationPiles", 8, "RulePlace_TopRight");
                    entry.Tags = new String[] { "Rule_BuildUpInSuitFromAceToKing" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_NTableauCols", 8, "RulePlace_TopLeft");
                    entry.Tags = new String[] { "Rule_BuildDownAltCol", "Rule_TopAvailPlayTabOrFnd", "Rule_SpacesFilledWithAnyCard" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_NReserveCols", 8, "RulePlace_BottomLeft");
                    entry.Tags = new String[] { "Rule_OneCardAvailPlayTabFnd" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_Stock", 0, "RulePlace_BottomRight");
                    entry.Tags = new String[] { "Rule_ClickToDeal4CardsEachReserve" };
                    entries.Add(entry);
                }
                info.Entries = entries;
            }
            gameInfos.Add(info);
            // Klondike
            info = new GameInfo();
            // Klondike's frame of four top-right foundations, seven columns, a top-left stock and
            // a waste beside it is shared by Las Vegas Solitaire, Thumb and Pouch and Westcliff.
            // These variants differ in their tableau and stock tags. For example, Las Vegas uses
            // Rule_ClickTurn1ToWaste alone, where Klondike adds two redeal tags to
            // Rule_ClickTurn3ToWaste.
            info.Path = "Obj_MoveAllCardsToFoundations";
            info.Title = "Klondike";
            {
                List<RuleEntry> entries = new List<RuleEntry>();
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_NFoundationPiles", 4, "RulePlace_TopRight");
                    entry.Tags = new String[] { "Rule_BuildUpInSuitFromAceToKing" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_NTableauCols", 7, "RulePlace_Center");
                    entry.Tags = new String[] { "Rule_BuildDownAltCol", "Rule_MoveOneOrGroupToTabOrSpace", "Rule_SpacesFilledWithKingOrKingGroup" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_Stock", 0, "RulePlace_TopLeft");
                    entry.Tags = new String[] { "Rule_ClickTurn3ToWaste", "Rule_ClickEmptyMoveWasteToStock", "Rule_CanBeDoneUnlimtedTimes" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_Waste", 0, "RulePlace_BesideStock");
                    entry.Tags = new String[] { "Rule_TopAvailPlayTabOrFnd" };
                    entries.Add(entry);
                }
                info.Entries = entries;
            }
            gameInfos.Add(info);
            // Klondike (Easier)
            info = new GameInfo();
            // The two Klondike rows share SetupVariantLayout, counts 0, 4, 7, 0 and ids 1, 3, 5,
            // 6, 8, 11, so the space tag here is the only data that separates them.
            info.Path = "Obj_MoveAllCardsToFoundations";
            info.Title = "Klondike (Easier)";
            {
                List<RuleEntry> entries = new List<RuleEntry>();
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_NFoundationPiles", 4, "RulePlace_TopRight");
                    entry.Tags = new String[] { "Rule_BuildUpInSuitFromAceToKing" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_NTableauCols", 7, "RulePlace_Center");
                    // The easier form differs only in the space rule.
                    entry.Tags = new String[] { "Rule_BuildDownAltCol", "Rule_MoveOneOrGroupToTabOrSpace", "Rule_SpacesFilledWithAnyCardOrGroup" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_Stock", 0, "RulePlace_TopLeft");
                    entry.Tags = new String[] { "Rule_ClickTurn3ToWaste", "Rule_ClickEmptyMoveWasteToStock", "Rule_CanBeDoneUnlimtedTimes" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_Waste", 0, "RulePlace_BesideStock");
                    entry.Tags = new String[] { "Rule_TopAvailPlayTabOrFnd" };
                    entries.Add(entry);
                }
                info.Entries = entries;
            }
            gameInfos.Add(info);
            // La Belle Lucie
            info = new GameInfo();
            // La Belle Lucie and Three Shuffles and a Draw have identical foundation and fan
            // entries, and both redeal with Rule_LucieRedeal and Rule_CanBeDoneOnlyTwoTimes. Three
            // Shuffles adds Rule_ShufflesRedealExtra as a third redeal tag.
            info.Path = "Obj_MoveAllCardsToFoundations";
            info.Title = "La Belle Lucie";
            {
                List<RuleEntry> entries = new List<RuleEntry>();
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_NFoundationPiles", 4, "RulePlace_Top");
                    entry.Tags = new String[] { "Rule_BuildUpInSuitFromAceToKing" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_NFans", AceOnlySpaceCode, "");
                    entry.Tags = new String[] { "Rule_BuildDownInSuit", "Rule_TopAvailPlay", "Rule_OneCardAvailPlayFanFnd", "Rule_SpacesNotFilled" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_Redeal", 0, "RulePlace_TopLeft");
                    entry.Tags = new String[] { "Rule_LucieRedeal", "Rule_CanBeDoneOnlyTwoTimes" };
                    entries.Add(entry);
                }
                info.Entries = entries;
            }
            gameInfos.Add(info);
            #region La
            // La Nivernaise
            info = new GameInfo();
            // La Nivernaise has the same entries as Tournament with two exceptions. Its stock sits
            // top center, and its six piles are titled RuleTitle_NTableauPiles where Tournament's
            // use RuleTitle_NTableauCols.
            info.Path = "Obj_MoveAllCardsToFoundations";
            info.Title = "La Nivernaise";
            {
                List<RuleEntry> entries = new List<RuleEntry>();
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_NFoundationPiles", 8, "RulePlace_Top");
                    entry.Tags = new String[] { "Rule_BuildLeftFourAKRightFourKA", "Rule_TopAvailPlay" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_NTableauPiles", 6, "RulePlace_Center");
                    entry.Tags = new String[] { "Rule_NoBuilding", "Rule_OneCardAvailPlayCellFnd", "Rule_SpacesTournament" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_NCells", 8, "RulePlace_Sides");
                    entry.Tags = new String[] { "Rule_EachCellCanHoldOneCard", "Rule_OneCardAvailPlayFnd" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_Stock", 0, "RulePlace_TopCenter");
                    entry.Tags = new String[] { "Rule_ClickToDeal4CardsEachTab", "Rule_PerseveranceRedeal", "Rule_CanBeDoneOnlyTwoTimes" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_Note", 0, "");
                    entry.Tags = new String[] { "Rule_TournamentNote" };
                    entries.Add(entry);
                }
                info.Entries = entries;
            }
            gameInfos.Add(info);
            #endregion La
            // Las Vegas Solitaire
            info = new GameInfo();
            // Las Vegas Solitaire's stock has no redeal tags, so it ends after
            // Rule_ClickTurn1ToWaste. Its tableau matches Klondike's except for the move tag,
            // Rule_MoveOneCardOrGroupTab.
            info.Path = "Obj_MoveAllCardsToFoundations";
            info.Title = "Las Vegas Solitaire";
            {
                List<RuleEntry> entries = new List<RuleEntry>();
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_NFoundationPiles", 4, "RulePlace_TopRight");
                    entry.Tags = new String[] { "Rule_BuildUpInSuitFromAceToKing" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_NTableauCols", 7, "RulePlace_Center");
                    entry.Tags = new String[] { "Rule_BuildDownAltCol", "Rule_MoveOneCardOrGroupTab", "Rule_SpacesFilledWithKingOrKingGroup" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_Stock", 0, "RulePlace_TopLeft");
                    entry.Tags = new String[] { "Rule_ClickTurn1ToWaste" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_Waste", 0, "RulePlace_BesideStock");
                    entry.Tags = new String[] { "Rule_TopAvailPlayTabOrFnd" };
                    entries.Add(entry);
                }
                info.Entries = entries;
            }
            gameInfos.Add(info);
            // Las Vegas Solitaire (Easier)
            info = new GameInfo();
            // The two Las Vegas rows are identical apart from name and GameCode, LAV2 here.
            info.Path = "Obj_MoveAllCardsToFoundations";
            info.Title = "Las Vegas Solitaire (Easier)";
            {
                List<RuleEntry> entries = new List<RuleEntry>();
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_NFoundationPiles", 4, "RulePlace_TopRight");
                    entry.Tags = new String[] { "Rule_BuildUpInSuitFromAceToKing" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_NTableauCols", 7, "RulePlace_Center");
                    entry.Tags = new String[] { "Rule_BuildDownAltCol", "Rule_MoveOneCardOrGroupTab", "Rule_SpacesFilledWithKingOrKingGroup" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_Stock", 0, "RulePlace_TopLeft");
                    // The easier form differs only in adding an unlimited redeal of waste to
                    // stock.
                    entry.Tags = new String[] { "Rule_ClickTurn1ToWaste", "Rule_ClickEmptyMoveWasteToStock", "Rule_CanBeDoneUnlimtedTimes" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_Waste", 0, "RulePlace_BesideStock");
                    entry.Tags = new String[] { "Rule_TopAvailPlayTabOrFnd" };
                    entries.Add(entry);
                }
                info.Entries = entries;
            }
            gameInfos.Add(info);
            // Martha
            info = new GameInfo();
            // Martha lists only four right-hand foundations and a ColumnCount2 tableau. Its space
            // tag, Rule_SpacesFilledWithAnyOneCard, is used only here, and the tableau has no move
            // tag.
            info.Path = "Obj_MoveAllCardsToFoundations";
            info.Title = "Martha";
            {
                List<RuleEntry> entries = new List<RuleEntry>();
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_NFoundationPiles", 4, "RulePlace_Right");
                    entry.Tags = new String[] { "Rule_BuildUpInSuitFromAceToKing" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_NTableauCols", ColumnCount2, "RulePlace_Center");
                    entry.Tags = new String[] { "Rule_BuildDownAltCol", "Rule_SpacesFilledWithAnyOneCard" };
                    entries.Add(entry);
                }
                info.Entries = entries;
            }
            gameInfos.Add(info);
            // Memory
            info = new GameInfo();
            // Memory and Memory 2 are the only variants under Obj_Memory. Both place their cards
            // in the center with Rule_Memory and differ in the count and the note key.
            info.Path = "Obj_Memory";
            info.Title = "Memory";
            {
                List<RuleEntry> entries = new List<RuleEntry>();
                {
                    // Memory and Memory 2 share one objective and differ in card count, 26 against
                    // 52, and in their note key.
                    RuleEntry entry = new RuleEntry("RuleTitle_NCards", 26, "RulePlace_Center");
                    entry.Tags = new String[] { "Rule_Memory" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_Note", 0, "");
                    entry.Tags = new String[] { "Rule_MemoryNote" };
                    entries.Add(entry);
                }
                info.Entries = entries;
            }
            gameInfos.Add(info);
            // Memory 2
            info = new GameInfo();
            info.Path = "Obj_Memory";
            info.Title = "Memory 2";
            {
                List<RuleEntry> entries = new List<RuleEntry>();
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_NCards", 52, "RulePlace_Center");
                    entry.Tags = new String[] { "Rule_Memory" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_Note", 0, "");
                    entry.Tags = new String[] { "Rule_Memory2Note" };
                    entries.Add(entry);
                }
                info.Entries = entries;
            }
            gameInfos.Add(info);
            // Miss Milligan
            info = new GameInfo();
            // Miss Milligan has a top-left stock tagged Rule_ClickDeal1CardFaceUpEachTab and a
            // reserve below it tagged Rule_MissMReserve, used only here. Its tableau lists build
            // and space tags but no move tag.
            info.Path = "Obj_MoveAllCardsToFoundations";
            info.Title = "Miss Milligan";
            {
                List<RuleEntry> entries = new List<RuleEntry>();
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_NFoundationPiles", 8, "RulePlace_Top");
                    entry.Tags = new String[] { "Rule_BuildUpInSuitFromAceToKing" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_NTableauCols", 8, "RulePlace_Center");
                    entry.Tags = new String[] { "Rule_BuildDownAltCol", "Rule_SpacesFilledWithKingOrKingGroup" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_Stock", 0, "RulePlace_TopLeft");
                    entry.Tags = new String[] { "Rule_ClickDeal1CardFaceUpEachTab" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_Reserve", 0, "RulePlace_BelowStock");
                    entry.Tags = new String[] { "Rule_MissMReserve" };
                    entries.Add(entry);
                }
                info.Entries = entries;
            }
            gameInfos.Add(info);
            // Monte Carlo
            info = new GameInfo();
            // Monte Carlo is the only variant under Obj_MonteCarlo. Both of its tag keys,
            // Rule_MonteCarloTab and Rule_MonteCarloStock, are used only here.
            info.Path = "Obj_MonteCarlo";
            info.Title = "Monte Carlo";
            {
                List<RuleEntry> entries = new List<RuleEntry>();
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_Tableau", 0, "RulePlace_Center");
                    entry.Tags = new String[] { "Rule_MonteCarloTab" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_Stock", 0, "RulePlace_TopLeft");
                    entry.Tags = new String[] { "Rule_MonteCarloStock" };
                    entries.Add(entry);
                }
                info.Entries = entries;
            }
            gameInfos.Add(info);
            // New York
            info = new GameInfo();
            // New York is the only variant with the stock tag Rule_TopAvailPlayTabResFnd and the
            // space tag Rule_SpacesFilledFromStockOrReservePile. Its tableau has an empty
            // placement, and three reserve piles on the left come last.
            info.Path = "Obj_MoveAllCardsToFoundations";
            info.Title = "New York";
            {
                List<RuleEntry> entries = new List<RuleEntry>();
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_NFoundationPiles", 8, "RulePlace_Top");
                    entry.Tags = new String[] { "Rule_DealSetFndRank", "Rule_BuildUpInSuitFromRankWrapUntil13" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_NTableauCols", 8, "");
                    entry.Tags = new String[] { "Rule_BuildDownAltCol", "Rule_OneCardAvailPlayTabFnd", "Rule_SpacesFilledFromStockOrReservePile" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_Stock", 0, "RulePlace_TopLeft");
                    entry.Tags = new String[] { "Rule_TopAvailPlayTabResFnd" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_NReservePiles", 3, "RulePlace_Left");
                    entry.Tags = new String[] { "Rule_TopAvailPlayTabOrFnd" };
                    entries.Add(entry);
                }
                info.Entries = entries;
            }
            gameInfos.Add(info);
            // Number Ten
            info = new GameInfo();
            // Number Ten and Forty Thieves (Easier) carry no move tag in their tableau entries, so
            // only build and space rules show for those columns.
            info.Path = "Obj_MoveAllCardsToFoundations";
            info.Title = "Number Ten";
            {
                List<RuleEntry> entries = new List<RuleEntry>();
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_NFoundationPiles", 8, "RulePlace_TopRight");
                    entry.Tags = new String[] { "Rule_BuildUpInSuitFromAceToKing" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_NTableauCols", FoundationBase, "RulePlace_Center");
                    entry.Tags = new String[] { "Rule_BuildDownAltCol", "Rule_SpacesFilledWithAnyCard" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_Stock", 0, "RulePlace_TopLeft");
                    entry.Tags = new String[] { "Rule_ClickTurn1ToWaste" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_Waste", 0, "RulePlace_BesideStock");
                    entry.Tags = new String[] { "Rule_TopAvailPlayTabOrFnd" };
                    entries.Add(entry);
                }
                info.Entries = entries;
            }
            gameInfos.Add(info);
            // Osmosis
            info = new GameInfo();
            // Osmosis builds through Rule_OsmosisFnd, its four left-hand fans play only to
            // foundations, and its right-hand stock redeals with Rule_CanBeDoneUnlimtedTimes. Its
            // waste, below the stock, also plays only to foundations.
            info.Path = "Obj_MoveAllCardsToFoundations";
            info.Title = "Osmosis";
            {
                List<RuleEntry> entries = new List<RuleEntry>();
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_NFoundationPiles", 4, "RulePlace_Center");
                    entry.Tags = new String[] { "Rule_OsmosisFnd" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_NFans", 4, "RulePlace_Left");
                    entry.Tags = new String[] { "Rule_TopAvailPlayFnd" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_Stock", 0, "RulePlace_Right");
                    entry.Tags = new String[] { "Rule_ClickTurn1ToWaste", "Rule_ClickEmptyMoveWasteToStock", "Rule_CanBeDoneUnlimtedTimes" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_Waste", 0, "RulePlace_BelowStock");
                    entry.Tags = new String[] { "Rule_TopAvailPlayFnd" };
                    entries.Add(entry);
                }
                info.Entries = entries;
            }
            gameInfos.Add(info);
            // Peek
            info = new GameInfo();
            // The two rows for Peek and Osmosis also match apart from name and GameCode, PEEK
            // here.
            info.Path = "Obj_MoveAllCardsToFoundations";
            info.Title = "Peek";
            {
                List<RuleEntry> entries = new List<RuleEntry>();
                {
                    // Peek's entries match Osmosis, so only the title separates them.
                    RuleEntry entry = new RuleEntry("RuleTitle_NFoundationPiles", 4, "RulePlace_Center");
                    entry.Tags = new String[] { "Rule_OsmosisFnd" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_NFans", 4, "RulePlace_Left");
                    entry.Tags = new String[] { "Rule_TopAvailPlayFnd" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_Stock", 0, "RulePlace_Right");
                    entry.Tags = new String[] { "Rule_ClickTurn1ToWaste", "Rule_ClickEmptyMoveWasteToStock", "Rule_CanBeDoneUnlimtedTimes" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_Waste", 0, "RulePlace_BelowStock");
                    entry.Tags = new String[] { "Rule_TopAvailPlayFnd" };
                    entries.Add(entry);
                }
                info.Entries = entries;
            }
            gameInfos.Add(info);
            // Penguin
            info = new GameInfo();
            // Penguin places seven cells at RulePlace_TheFlipper and seven columns at
            // RulePlace_BelowCells, keys used only here. Its foundation tag, Rule_PenguinFnd, is
            // also its own. The author entry is last.
            info.Path = "Obj_MoveAllCardsToFoundations";
            info.Title = "Penguin";
            {
                List<RuleEntry> entries = new List<RuleEntry>();
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_NFoundationPiles", 4, "RulePlace_Right");
                    entry.Tags = new String[] { "Rule_PenguinFnd" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_NCells", 7, "RulePlace_TheFlipper");
                    entry.Tags = new String[] { "Rule_EachCellCanHoldOneCard" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_NTableauCols", 7, "RulePlace_BelowCells");
                    entry.Tags = new String[] { "Rule_BuildDownInSuit", "Rule_SpacesFilledWithRankLowerFndBase" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_Author", 0, "");
                    entry.Tags = new String[] { "Rule_InventedByDavidParlett" };
                    entries.Add(entry);
                }
                info.Entries = entries;
            }
            gameInfos.Add(info);
            // Perseverance
            info = new GameInfo();
            // Cruel, Martha, Perseverance and Spider Triple Deck count their columns with
            // ColumnCount2. Among these four, only Perseverance adds Rule_MoveGroupDownInSuit to
            // that entry, and its redeal is limited by Rule_CanBeDoneOnlyTwoTimes.
            info.Path = "Obj_MoveAllCardsToFoundations";
            info.Title = "Perseverance";
            {
                List<RuleEntry> entries = new List<RuleEntry>();
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_NFoundationPiles", 4, "RulePlace_Right");
                    entry.Tags = new String[] { "Rule_BuildUpInSuitFromAceToKing" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_NTableauCols", ColumnCount2, "RulePlace_Center");
                    entry.Tags = new String[] { "Rule_BuildDownInSuit", "Rule_MoveGroupDownInSuit", "Rule_SpacesNotFilled", "Rule_AfterDealKingsBottomTab" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_Redeal", 0, "RulePlace_TopRight");
                    entry.Tags = new String[] { "Rule_PerseveranceRedeal", "Rule_CanBeDoneOnlyTwoTimes" };
                    entries.Add(entry);
                }
                info.Entries = entries;
            }
            gameInfos.Add(info);
            #region Poker
            // Poker Shuffle
            info = new GameInfo();
            // Poker Shuffle and Poker Square are the only variants under Obj_HighScore. They share
            // the stock and the RuleTitle_PokerHandsScoring entry and differ only in the 25-pile
            // tableau tag.
            info.Path = "Obj_HighScore";
            info.Title = "Poker Shuffle";
            {
                List<RuleEntry> entries = new List<RuleEntry>();
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_NTableauPiles", 25, "RulePlace_Center");
                    entry.Tags = new String[] { "Rule_PokerShuffleTab" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_Stock", 0, "RulePlace_Right");
                    entry.Tags = new String[] { "Rule_PokerStock" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_PokerHandsScoring", 0, "");
                    entry.Tags = new String[] { "Rule_PokerHands" };
                    entries.Add(entry);
                }
                info.Entries = entries;
            }
            gameInfos.Add(info);
            // Poker Square
            info = new GameInfo();
            info.Path = "Obj_HighScore";
            info.Title = "Poker Square";
            {
                List<RuleEntry> entries = new List<RuleEntry>();
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_NTableauPiles", 25, "RulePlace_Center");
                    entry.Tags = new String[] { "Rule_PokerSquareTab" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_Stock", 0, "RulePlace_Right");
                    entry.Tags = new String[] { "Rule_PokerStock" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_PokerHandsScoring", 0, "");
                    entry.Tags = new String[] { "Rule_PokerHands" };
                    entries.Add(entry);
                }
                info.Entries = entries;
            }
            gameInfos.Add(info);
            #endregion Poker
            #region Pyramids
            // Pyramid A
            info = new GameInfo();
            // Pyramid A and Pyramid B differ only in the stock entry, where Pyramid A lists
            // Rule_PyramidTopCardPlayable before the turn and limit tags. Both list the pyramid
            // first with an empty placement, then stock, waste and two notes.
            info.Path = "Obj_PairAllCardsRankAddsTo13";
            info.Title = "Pyramid A";
            {
                List<RuleEntry> entries = new List<RuleEntry>();
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_Pyramid", 0, "");
                    entry.Tags = new String[] { "Rule_Pyramid" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_Stock", 0, "RulePlace_TopLeft");
                    entry.Tags = new String[] { "Rule_PyramidTopCardPlayable", "Rule_PyramidStockTurn", "Rule_CanBeDoneOnlyTwoTimes" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_Waste", 0, "RulePlace_BesideStock");
                    entry.Tags = new String[] { "Rule_PyramidTopCardPlayable" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_Note1", 0, "");
                    entry.Tags = new String[] { "Rule_PairIsRanksAddTo13AndKing" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_Note2", 0, "");
                    entry.Tags = new String[] { "Rule_NoteCardsPairedByCombining" };
                    entries.Add(entry);
                }
                info.Entries = entries;
            }
            gameInfos.Add(info);
            // Pyramid B
            info = new GameInfo();
            info.Path = "Obj_PairAllCardsRankAddsTo13";
            info.Title = "Pyramid B";
            {
                List<RuleEntry> entries = new List<RuleEntry>();
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_Pyramid", 0, "");
                    entry.Tags = new String[] { "Rule_Pyramid" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_Stock", 0, "RulePlace_TopLeft");
                    entry.Tags = new String[] { "Rule_PyramidStockTurn", "Rule_CanBeDoneOnlyTwoTimes" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_Waste", 0, "RulePlace_BesideStock");
                    entry.Tags = new String[] { "Rule_PyramidTopCardPlayable" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_Note1", 0, "");
                    entry.Tags = new String[] { "Rule_PairIsRanksAddTo13AndKing" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_Note2", 0, "");
                    entry.Tags = new String[] { "Rule_NoteCardsPairedByCombining" };
                    entries.Add(entry);
                }
                info.Entries = entries;
            }
            gameInfos.Add(info);
            #endregion Pyramids
            // Queen of Italy
            info = new GameInfo();
            // Queen of Italy adds Rule_QueenItalyFnd and Rule_QueenItalyTab, used only here, and
            // refills spaces with Rule_SpacesFilledAutoFromWasteOrStockIfNoWaste. Its reserve sits
            // top right and its stock top left, the opposite corners from Blondes And Brunettes.
            info.Path = "Obj_MoveAllCardsToFoundations";
            info.Title = "Queen of Italy";
            {
                List<RuleEntry> entries = new List<RuleEntry>();
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_Note", 0, "");
                    entry.Tags = new String[] { "Rule_CardsAreWrapped" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_NFoundationPiles", 8, "RulePlace_Center");
                    entry.Tags = new String[] { "Rule_BuildUpAltCol", "Rule_QueenItalyFnd" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_NTableauCols", 9, "RulePlace_Bottom");
                    entry.Tags = new String[] { "Rule_BuildDownAltCol", "Rule_QueenItalyTab", "Rule_TopAvailPlayTabOrFnd", "Rule_SpacesFilledAutoFromWasteOrStockIfNoWaste" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_Reserve", 0, "RulePlace_TopRight");
                    entry.Tags = new String[] { "Rule_TopAvailPlayFnd" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_Stock", 0, "RulePlace_TopLeft");
                    entry.Tags = new String[] { "Rule_ClickTurn1ToWaste" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_Waste", 0, "RulePlace_BesideStock");
                    entry.Tags = new String[] { "Rule_TopAvailPlayTabOrFnd" };
                    entries.Add(entry);
                }
                info.Entries = entries;
            }
            gameInfos.Add(info);
            // Rouge et Noir
            info = new GameInfo();
            // Rouge et Noir has its own foundation and note tags, Rule_RougeNoirFnd and
            // Rule_RougeNoirNote. It takes a FoundationBase column count and has the stock tag
            // that the Easthaven variants use.
            info.Path = "Obj_MoveAllCardsToFoundations";
            info.Title = "Rouge et Noir";
            {
                List<RuleEntry> entries = new List<RuleEntry>();
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_NFoundationPiles", 8, "RulePlace_Top");
                    entry.Tags = new String[] { "Rule_RougeNoirFnd" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_NTableauCols", FoundationBase, "RulePlace_Center");
                    entry.Tags = new String[] { "Rule_BuildDownAltCol", "Rule_MoveOneCardOrGroupTab", "Rule_SpacesFilledWithKingOrKingGroup" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_Stock", 0, "RulePlace_TopLeft");
                    entry.Tags = new String[] { "Rule_ClickDeal1CardFaceUpEachTab" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_Note", 0, "");
                    entry.Tags = new String[] { "Rule_RougeNoirNote" };
                    entries.Add(entry);
                }
                info.Entries = entries;
            }
            gameInfos.Add(info);
            // Russian Solitaire
            info = new GameInfo();
            // Russian Solitaire's two entries are the same as the first two of Australian
            // Patience, placements included. It has no stock or waste entry.
            info.Path = "Obj_MoveAllCardsToFoundations";
            info.Title = "Russian Solitaire";
            {
                List<RuleEntry> entries = new List<RuleEntry>();
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_NFoundationPiles", 4, "RulePlace_TopRight");
                    entry.Tags = new String[] { "Rule_BuildUpInSuitFromAceToKing" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_NTableauCols", 7, "RulePlace_Center");
                    entry.Tags = new String[] { "Rule_BuildDownInSuit", "Rule_MoveAnyGroupToOtherTab", "Rule_SpacesFilledWithKingOrKingGroup" };
                    entries.Add(entry);
                }
                info.Entries = entries;
            }
            gameInfos.Add(info);
            #region Scorpions
            // Scorpion
            info = new GameInfo();
            // Scorpion, Scorpion II, both easier forms and Wasp share a top-left reserve tagged
            // Rule_ScorpionRes with Rule_CanBeDoneOnlyOneTime, plus the no-cover note. Three Blind
            // Mice has the same entries as Scorpion but swaps in Rule_ThreeBlindMiceRes.
            info.Path = "Obj_4SetsOf13DownInSuit";
            info.Title = "Scorpion";
            {
                List<RuleEntry> entries = new List<RuleEntry>();
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_NTableauCols", 7, "RulePlace_Center");
                    entry.Tags = new String[] { "Rule_BuildDownInSuit", "Rule_MoveGroupAnySeq", "Rule_SpacesFilledWithKingOrKingGroup" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_Reserve", 0, "RulePlace_TopLeft");
                    entry.Tags = new String[] { "Rule_ScorpionRes", "Rule_CanBeDoneOnlyOneTime" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_Note", 0, "");
                    entry.Tags = new String[] { "Rule_NoteFullSuitNoCoverAutoRemove" };
                    entries.Add(entry);
                }
                info.Entries = entries;
            }
            gameInfos.Add(info);
            // Scorpion (Easier)
            info = new GameInfo();
            info.Path = "Obj_4SetsOf13DownInSuit";
            info.Title = "Scorpion (Easier)";
            {
                List<RuleEntry> entries = new List<RuleEntry>();
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_NTableauCols", 7, "RulePlace_Center");
                    // The easier Scorpion forms differ from their base forms only in the space
                    // rule.
                    entry.Tags = new String[] { "Rule_BuildDownInSuit", "Rule_MoveGroupAnySeq", "Rule_SpacesFilledWithAnyCardOrGroup" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_Reserve", 0, "RulePlace_TopLeft");
                    entry.Tags = new String[] { "Rule_ScorpionRes", "Rule_CanBeDoneOnlyOneTime" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_Note", 0, "");
                    entry.Tags = new String[] { "Rule_NoteFullSuitNoCoverAutoRemove" };
                    entries.Add(entry);
                }
                info.Entries = entries;
            }
            gameInfos.Add(info);
            // Scorpion II
            info = new GameInfo();
            info.Path = "Obj_4SetsOf13DownInSuit";
            info.Title = "Scorpion II";
            {
                List<RuleEntry> entries = new List<RuleEntry>();
                {
                    // Scorpion II's entries match Scorpion's.
                    RuleEntry entry = new RuleEntry("RuleTitle_NTableauCols", 7, "RulePlace_Center");
                    entry.Tags = new String[] { "Rule_BuildDownInSuit", "Rule_MoveGroupAnySeq", "Rule_SpacesFilledWithKingOrKingGroup" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_Reserve", 0, "RulePlace_TopLeft");
                    entry.Tags = new String[] { "Rule_ScorpionRes", "Rule_CanBeDoneOnlyOneTime" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_Note", 0, "");
                    entry.Tags = new String[] { "Rule_NoteFullSuitNoCoverAutoRemove" };
                    entries.Add(entry);
                }
                info.Entries = entries;
            }
            gameInfos.Add(info);
            // Scorpion II (Easier)
            info = new GameInfo();
            // Scorpion II (Easier) has the same entries as Scorpion (Easier) and as Wasp.
            info.Path = "Obj_4SetsOf13DownInSuit";
            info.Title = "Scorpion II (Easier)";
            {
                List<RuleEntry> entries = new List<RuleEntry>();
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_NTableauCols", 7, "RulePlace_Center");
                    entry.Tags = new String[] { "Rule_BuildDownInSuit", "Rule_MoveGroupAnySeq", "Rule_SpacesFilledWithAnyCardOrGroup" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_Reserve", 0, "RulePlace_TopLeft");
                    entry.Tags = new String[] { "Rule_ScorpionRes", "Rule_CanBeDoneOnlyOneTime" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_Note", 0, "");
                    entry.Tags = new String[] { "Rule_NoteFullSuitNoCoverAutoRemove" };
                    entries.Add(entry);
                }
                info.Entries = entries;
            }
            gameInfos.Add(info);
            #endregion Scorpions
            #region SeaTowers
            // SeaTowers
            info = new GameInfo();
            // SeaTowers puts four foundations top center and splits its four cells with
            // RulePlace_2TopLeft2TopRight, a key used only here. Its FoundationBase tableau has an
            // empty placement.
            info.Path = "Obj_MoveAllCardsToFoundations";
            info.Title = "SeaTowers";
            {
                List<RuleEntry> entries = new List<RuleEntry>();
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_NFoundationPiles", 4, "RulePlace_TopCenter");
                    entry.Tags = new String[] { "Rule_BuildUpInSuitFromAceToKing" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_NCells", 4, "RulePlace_2TopLeft2TopRight");
                    entry.Tags = new String[] { "Rule_EachCellCanHoldOneCard" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_NTableauCols", FoundationBase, "");
                    entry.Tags = new String[] { "Rule_BuildDownInSuit", "Rule_GroupsInSeqCanMoveIfFreeCells", "Rule_SpacesFilledWithKingOrKingGroup" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_Note", 0, "");
                    entry.Tags = new String[] { "Rule_NoteMoveGroupIsShortcutSeeTabRule" };
                    entries.Add(entry);
                }
                info.Entries = entries;
            }
            #endregion SeaTowers
            // This Add is outside the region markers but still adds SeaTowers.
            gameInfos.Add(info);
            #region Sham
            // Shamrocks
            info = new GameInfo();
            // Shamrocks is the only AceOnlySpaceCode fan entry with a placement,
            // RulePlace_BelowFoundation, and the only one with Rule_NoMoreThan3CardsPerFan. It has
            // no stock or redeal entry.
            info.Path = "Obj_MoveAllCardsToFoundations";
            info.Title = "Shamrocks";
            {
                List<RuleEntry> entries = new List<RuleEntry>();
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_NFoundationPiles", 4, "RulePlace_Top");
                    entry.Tags = new String[] { "Rule_BuildUpInSuitFromAceToKing" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_NFans", AceOnlySpaceCode, "RulePlace_BelowFoundation");
                    entry.Tags = new String[] { "Rule_BuildUpOrDownAnySuit", "Rule_NoMoreThan3CardsPerFan", "Rule_OneCardAvailPlayFanFnd", "Rule_SpacesNotFilled" };
                    entries.Add(entry);
                }
                info.Entries = entries;
            }
            #endregion Sham
            // This Add is outside the region markers but still adds Shamrocks.
            gameInfos.Add(info);
            #region Simon
            // Simon Jester
            info = new GameInfo();
            // Simon Jester and Simple Simon share their four tableau tags, including
            // Rule_GroupsDownNotInSuitCanMoveIfSinglyPossible, which only these two use. Simon
            // Jester is the only variant that uses CallbackCode, and it adds an author entry with
            // Rule_SimonJesterAuthor.
            info.Path = "Obj_8SetsOf13DownInSuit";
            info.Title = "Simon Jester";
            {
                List<RuleEntry> entries = new List<RuleEntry>();
                {
                    // The count comes from CallbackCode.
                    RuleEntry entry = new RuleEntry("RuleTitle_NTableauCols", CallbackCode, "RulePlace_Center");
                    entry.Tags = new String[] { "Rule_BuildDownAnySuit", "Rule_GroupInSuitMovedTogether", "Rule_GroupsDownNotInSuitCanMoveIfSinglyPossible", "Rule_SpacesFilledWithAnyCardOrGroup" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_Author", 0, "");
                    entry.Tags = new String[] { "Rule_SimonJesterAuthor" };
                    entries.Add(entry);
                }
                info.Entries = entries;
            }
            gameInfos.Add(info);
            // Simple Simon
            info = new GameInfo();
            // Simple Simon is the one Simon variant under Obj_4SetsOf13DownInSuit; Simon Jester
            // uses the 8-set key.
            info.Path = "Obj_4SetsOf13DownInSuit";
            info.Title = "Simple Simon";
            {
                List<RuleEntry> entries = new List<RuleEntry>();
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_NTableauCols", FoundationBase, "RulePlace_Center");
                    entry.Tags = new String[] { "Rule_BuildDownAnySuit", "Rule_GroupInSuitMovedTogether", "Rule_GroupsDownNotInSuitCanMoveIfSinglyPossible", "Rule_SpacesFilledWithAnyCardOrGroup" };
                    entries.Add(entry);
                }
                info.Entries = entries;
            }
            gameInfos.Add(info);
            #endregion Simon
            // Sir Tommy
            info = new GameInfo();
            // Sir Tommy's tableau carries a single tag, RuleSirTommyFnd. Any lookup must use that
            // key exactly as written.
            info.Path = "Obj_MoveAllCardsToFoundations";
            info.Title = "Sir Tommy";
            {
                List<RuleEntry> entries = new List<RuleEntry>();
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_NFoundationPiles", 4, "RulePlace_Top");
                    entry.Tags = new String[] { "Rule_BuildUpAnySuitFromAceToKing" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_NTableauCols", 4, "RulePlace_Center");
                    entry.Tags = new String[] { "RuleSirTommyFnd" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_Stock", 0, "RulePlace_Right");
                    entry.Tags = new String[] { "Rule_TopAvailPlayTabOrFnd" };
                    entries.Add(entry);
                }
                info.Entries = entries;
            }
            gameInfos.Add(info);
            // Spider
            info = new GameInfo();
            // Spider, Spider 3 Suits and Spider 2 Suits have identical tableau and stock entries.
            // Spider has one note titled RuleTitle_Note, while the suit forms add a Note1 entry
            // with their own key before the shared auto-remove note in Note2.
            // Rule_EachTabMustHaveOneCard appears only in the four Spider entries.
            info.Path = "Obj_8SetsOf13DownInSuit";
            info.Title = "Spider";
            {
                List<RuleEntry> entries = new List<RuleEntry>();
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_NTableauCols", FoundationBase, "RulePlace_Center");
                    entry.Tags = new String[] { "Rule_BuildDownAnySuit", "Rule_HoweverOnlyGroupInSuitMovedTogether", "Rule_SpacesFilledWithAnyCardOrGroup", "Rule_TopCardInEachTabIsFaceUp" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_Stock", 0, "RulePlace_TopRight");
                    entry.Tags = new String[] { "Rule_ClickDeal1CardFaceUpEachTab", "Rule_EachTabMustHaveOneCard" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_Note", 0, "");
                    entry.Tags = new String[] { "Rule_NoteFullSuitAutoRemove" };
                    entries.Add(entry);
                }
                info.Entries = entries;
            }
            gameInfos.Add(info);
            // Spider 3 Suits
            info = new GameInfo();
            info.Path = "Obj_8SetsOf13DownInSuit";
            info.Title = "Spider 3 Suits";
            {
                List<RuleEntry> entries = new List<RuleEntry>();
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_NTableauCols", FoundationBase, "RulePlace_Center");
                    entry.Tags = new String[] { "Rule_BuildDownAnySuit", "Rule_HoweverOnlyGroupInSuitMovedTogether", "Rule_SpacesFilledWithAnyCardOrGroup", "Rule_TopCardInEachTabIsFaceUp" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_Stock", 0, "RulePlace_TopRight");
                    entry.Tags = new String[] { "Rule_ClickDeal1CardFaceUpEachTab", "Rule_EachTabMustHaveOneCard" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_Note1", 0, "");
                    entry.Tags = new String[] { "Rule_Spider3SuitsNote" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_Note2", 0, "");
                    entry.Tags = new String[] { "Rule_NoteFullSuitAutoRemove" };
                    entries.Add(entry);
                }
                info.Entries = entries;
            }
            gameInfos.Add(info);
            // Spider 2 Suits
            info = new GameInfo();
            info.Path = "Obj_8SetsOf13DownInSuit";
            info.Title = "Spider 2 Suits";
            {
                List<RuleEntry> entries = new List<RuleEntry>();
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_NTableauCols", FoundationBase, "RulePlace_Center");
                    entry.Tags = new String[] { "Rule_BuildDownAnySuit", "Rule_HoweverOnlyGroupInSuitMovedTogether", "Rule_SpacesFilledWithAnyCardOrGroup", "Rule_TopCardInEachTabIsFaceUp" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_Stock", 0, "RulePlace_TopRight");
                    entry.Tags = new String[] { "Rule_ClickDeal1CardFaceUpEachTab", "Rule_EachTabMustHaveOneCard" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_Note1", 0, "");
                    entry.Tags = new String[] { "Rule_Spider2SuitsNote" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_Note2", 0, "");
                    entry.Tags = new String[] { "Rule_NoteFullSuitAutoRemove" };
                    entries.Add(entry);
                }
                info.Entries = entries;
            }
            gameInfos.Add(info);
            // Spider 1 Suit
            info = new GameInfo();
            // Spider 1 Suit is the only Spider form that builds with Rule_BuildDownInSuit and
            // moves with Rule_MoveGroupDownInSuit. The other three use Rule_BuildDownAnySuit with
            // Rule_HoweverOnlyGroupInSuitMovedTogether.
            info.Path = "Obj_8SetsOf13DownInSuit";
            info.Title = "Spider 1 Suit";
            {
                List<RuleEntry> entries = new List<RuleEntry>();
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_NTableauCols", FoundationBase, "RulePlace_Center");
                    entry.Tags = new String[] { "Rule_BuildDownInSuit", "Rule_MoveGroupDownInSuit", "Rule_SpacesFilledWithAnyCardOrGroup", "Rule_TopCardInEachTabIsFaceUp" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_Stock", 0, "RulePlace_TopRight");
                    entry.Tags = new String[] { "Rule_ClickDeal1CardFaceUpEachTab", "Rule_EachTabMustHaveOneCard" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_Note1", 0, "");
                    entry.Tags = new String[] { "Rule_Spider1SuitNote" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_Note2", 0, "");
                    entry.Tags = new String[] { "Rule_NoteFullSuitAutoRemove" };
                    entries.Add(entry);
                }
                info.Entries = entries;
            }
            gameInfos.Add(info);
            // Spider Trap
            info = new GameInfo();
            // Unlike the other Spider titles, Spider Trap uses Obj_MoveAllCardsToFoundations. It
            // lists four foundations, five columns, a stock, one cell titled RuleTitle_Cell and a
            // reserve tagged Rule_SpiderTrapRes, with an author entry last. RuleTitle_Cell and
            // Rule_ThisCellCanHoldOneCard appear only here.
            info.Path = "Obj_MoveAllCardsToFoundations";
            info.Title = "Spider Trap";
            {
                List<RuleEntry> entries = new List<RuleEntry>();
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_NFoundationPiles", 4, "RulePlace_TopRight");
                    entry.Tags = new String[] { "Rule_BuildUpInSuitFromAceToKing" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_NTableauCols", 5, "RulePlace_Center");
                    entry.Tags = new String[] { "Rule_BuildDownAnySuit", "Rule_HoweverOnlyGroupInSuitMovedTogether", "Rule_SpacesFilledWithAnyCardOrGroup" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_Stock", 0, "RulePlace_TopLeft");
                    entry.Tags = new String[] { "Rule_ClickDeal1CardFaceUpEachTab" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_Cell", 0, "RulePlace_Left");
                    entry.Tags = new String[] { "Rule_ThisCellCanHoldOneCard" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_Reserve", 0, "RulePlace_Right");
                    entry.Tags = new String[] { "Rule_SpiderTrapRes" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_Author", 0, "");
                    entry.Tags = new String[] { "Rule_InventedByAlexSample" };
                    entries.Add(entry);
                }
                info.Entries = entries;
            }
            gameInfos.Add(info);
            // Spider Triple Deck
            info = new GameInfo();
            // Spider Triple Deck, under Obj_12SetsOf13DownInSuit, puts its stock bottom left.
            // Unlike the four Spider forms, it has no Rule_EachTabMustHaveOneCard tag.
            info.Path = "Obj_12SetsOf13DownInSuit";
            info.Title = "Spider Triple Deck";
            {
                List<RuleEntry> entries = new List<RuleEntry>();
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_NTableauCols", ColumnCount2, "RulePlace_Center");
                    entry.Tags = new String[] { "Rule_BuildDownAnySuit", "Rule_HoweverOnlyGroupInSuitMovedTogether", "Rule_SpacesFilledWithAnyCardOrGroup", "Rule_TopCardInEachTabIsFaceUp" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_Stock", 0, "RulePlace_BottomLeft");
                    entry.Tags = new String[] { "Rule_ClickDeal1CardFaceUpEachTab" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_Note", 0, "");
                    entry.Tags = new String[] { "Rule_NoteFullSuitAutoRemove" };
                    entries.Add(entry);
                }
                info.Entries = entries;
            }
            gameInfos.Add(info);
            // Spiderette
            info = new GameInfo();
            // The four Spiderette forms share seven top columns, a top-left stock and the
            // auto-remove note. The suit forms put the shared note first as Note1 and their own
            // note second, which is the reverse of the order in the Spider suit forms.
            info.Path = "Obj_4SetsOf13DownInSuit";
            info.Title = "Spiderette";
            {
                List<RuleEntry> entries = new List<RuleEntry>();
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_NTableauCols", 7, "RulePlace_Top");
                    entry.Tags = new String[] { "Rule_BuildDownAnySuit", "Rule_HoweverOnlyGroupInSuitMovedTogether", "Rule_SpacesFilledWithAnyCardOrGroup", "Rule_TopCardInEachTabIsFaceUp" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_Stock", 0, "RulePlace_TopLeft");
                    entry.Tags = new String[] { "Rule_ClickDeal1CardFaceUpEachTab" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_Note", 0, "");
                    entry.Tags = new String[] { "Rule_NoteFullSuitAutoRemove" };
                    entries.Add(entry);
                }
                info.Entries = entries;
            }
            gameInfos.Add(info);
            // Spiderette 3 Suits
            info = new GameInfo();
            // Spiderette 3 Suits repeats the Spiderette entries and adds Rule_Spiderette3SuitsNote
            // as Note2.
            info.Path = "Obj_4SetsOf13DownInSuit";
            info.Title = "Spiderette 3 Suits";
            {
                List<RuleEntry> entries = new List<RuleEntry>();
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_NTableauCols", 7, "RulePlace_Top");
                    entry.Tags = new String[] { "Rule_BuildDownAnySuit", "Rule_HoweverOnlyGroupInSuitMovedTogether", "Rule_SpacesFilledWithAnyCardOrGroup", "Rule_TopCardInEachTabIsFaceUp" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_Stock", 0, "RulePlace_TopLeft");
                    entry.Tags = new String[] { "Rule_ClickDeal1CardFaceUpEachTab" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_Note1", 0, "");
                    entry.Tags = new String[] { "Rule_NoteFullSuitAutoRemove" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_Note2", 0, "");
                    entry.Tags = new String[] { "Rule_Spiderette3SuitsNote" };
                    entries.Add(entry);
                }
                info.Entries = entries;
            }
            gameInfos.Add(info);
            // Spiderette 2 Suits
            info = new GameInfo();
            info.Path = "Obj_4SetsOf13DownInSuit";
            info.Title = "Spiderette 2 Suits";
            {
                List<RuleEntry> entries = new List<RuleEntry>();
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_NTableauCols", 7, "RulePlace_Top");
                    entry.Tags = new String[] { "Rule_BuildDownAnySuit", "Rule_HoweverOnlyGroupInSuitMovedTogether", "Rule_SpacesFilledWithAnyCardOrGroup", "Rule_TopCardInEachTabIsFaceUp" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_Stock", 0, "RulePlace_TopLeft");
                    entry.Tags = new String[] { "Rule_ClickDeal1CardFaceUpEachTab" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_Note1", 0, "");
                    entry.Tags = new String[] { "Rule_NoteFullSuitAutoRemove" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_Note2", 0, "");
                    entry.Tags = new String[] { "Rule_Spiderette2SuitsNote" };
                    entries.Add(entry);
                }
                info.Entries = entries;
            }
            gameInfos.Add(info);
            // Spiderette 1 Suit
            info = new GameInfo();
            info.Path = "Obj_4SetsOf13DownInSuit";
            info.Title = "Spiderette 1 Suit";
            {
                List<RuleEntry> entries = new List<RuleEntry>();
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_NTableauCols", 7, "RulePlace_Top");
                    entry.Tags = new String[] { "Rule_BuildDownAnySuit", "Rule_HoweverOnlyGroupInSuitMovedTogether", "Rule_SpacesFilledWithAnyCardOrGroup", "Rule_TopCardInEachTabIsFaceUp" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_Stock", 0, "RulePlace_TopLeft");
                    entry.Tags = new String[] { "Rule_ClickDeal1CardFaceUpEachTab" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_Note1", 0, "");
                    entry.Tags = new String[] { "Rule_NoteFullSuitAutoRemove" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_Note2", 0, "");
                    entry.Tags = new String[] { "Rule_Spiderette1SuitNote" };
                    entries.Add(entry);
                }
                info.Entries = entries;
            }
            gameInfos.Add(info);
            // Spider's Crossing
            info = new GameInfo();
            // Spider's Crossing has nine columns and nine top cells. Rule_SpidersCrossingStock and
            // Rule_SpidersCrossingCells are shared only with its triple-deck form. Its author key
            // sits in a Note2 entry rather than under RuleTitle_Author.
            info.Path = "Obj_8SetsOf13DownInSuit";
            info.Title = "Spider's Crossing";
            {
                List<RuleEntry> entries = new List<RuleEntry>();
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_NTableauCols", 9, "RulePlace_Center");
                    entry.Tags = new String[] { "Rule_BuildDownAnySuit", "Rule_HoweverOnlyGroupInSuitMovedTogether", "Rule_SpacesFilledWithAnyCardOrGroup", "Rule_TopCardInEachTabIsFaceUp" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_Stock", 0, "RulePlace_TopLeft");
                    entry.Tags = new String[] { "Rule_SpidersCrossingStock" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_NCells", 9, "RulePlace_Top");
                    entry.Tags = new String[] { "Rule_SpidersCrossingCells" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_Note1", 0, "");
                    entry.Tags = new String[] { "Rule_NoteFullSuitAutoRemove" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_Note2", 0, "");
                    entry.Tags = new String[] { "Rule_SpidersCrossingAuthor" };
                    entries.Add(entry);
                }
                info.Entries = entries;
            }
            gameInfos.Add(info);
            // Spider's Crossing Triple Deck
            info = new GameInfo();
            info.Path = "Obj_12SetsOf13DownInSuit";
            info.Title = "Spider's Crossing Triple Deck";
            {
                List<RuleEntry> entries = new List<RuleEntry>();
                {
                    // Both the tableau and the cell counts come from AlternateFoundationRule, so
                    // the two stay equal.
                    RuleEntry entry = new RuleEntry("RuleTitle_NTableauCols", AlternateFoundationRule, "RulePlace_Center");
                    entry.Tags = new String[] { "Rule_BuildDownAnySuit", "Rule_HoweverOnlyGroupInSuitMovedTogether", "Rule_SpacesFilledWithAnyCardOrGroup", "Rule_TopCardInEachTabIsFaceUp" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_Stock", 0, "RulePlace_TopLeft");
                    entry.Tags = new String[] { "Rule_SpidersCrossingStock" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_NCells", AlternateFoundationRule, "RulePlace_Top");
                    entry.Tags = new String[] { "Rule_SpidersCrossingCells" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_Note1", 0, "");
                    entry.Tags = new String[] { "Rule_NoteFullSuitAutoRemove" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_Note2", 0, "");
                    entry.Tags = new String[] { "Rule_SpidersCrossingAuthor" };
                    entries.Add(entry);
                }
                info.Entries = entries;
            }
            gameInfos.Add(info);
            // Spiral
            info = new GameInfo();
            // Spiral reuses Accordion's objective, its tableau title and placement, and its
            // Rule_AccordianTableau tag, then adds one note carrying Rule_SpiralAuthor.
            info.Path = "Obj_FormOnePileFromAllCardsInTableau";
            info.Title = "Spiral";
            {
                List<RuleEntry> entries = new List<RuleEntry>();
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_Tableau", 0, "RulePlace_Center");
                    entry.Tags = new String[] { "Rule_AccordianTableau" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_Note", 0, "");
                    entry.Tags = new String[] { "Rule_SpiralAuthor" };
                    entries.Add(entry);
                }
                info.Entries = entries;
            }
            gameInfos.Add(info);
            // Steps
            info = new GameInfo();
            // Steps and Stonewall share a tableau with only build and move tags and no space tag.
            // Steps adds eight top foundations and a top-right stock that allows one redeal.
            info.Path = "Obj_MoveAllCardsToFoundations";
            info.Title = "Steps";
            {
                List<RuleEntry> entries = new List<RuleEntry>();
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_NFoundationPiles", 8, "RulePlace_Top");
                    entry.Tags = new String[] { "Rule_BuildUpInSuitFromAceToKing" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_NTableauCols", 7, "RulePlace_Center");
                    entry.Tags = new String[] { "Rule_BuildDownAltCol", "Rule_MoveOneOrGroupToTabOrSpace" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_Stock", 0, "RulePlace_TopRight");
                    entry.Tags = new String[] { "Rule_ClickTurn1ToWaste", "Rule_ClickEmptyMoveWasteToStock", "Rule_CanBeDoneOnlyOneTime" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_Waste", 0, "RulePlace_BesideStock");
                    entry.Tags = new String[] { "Rule_TopAvailPlayTabOrFnd" };
                    entries.Add(entry);
                }
                info.Entries = entries;
            }
            gameInfos.Add(info);
            // Stonewall
            info = new GameInfo();
            // Stonewall combines Brigade's frame of four top-right foundations, seven columns and
            // a left reserve column with the Steps tableau tags.
            info.Path = "Obj_MoveAllCardsToFoundations";
            info.Title = "Stonewall";
            {
                List<RuleEntry> entries = new List<RuleEntry>();
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_NFoundationPiles", 4, "RulePlace_TopRight");
                    entry.Tags = new String[] { "Rule_BuildUpInSuitFromAceToKing" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_NTableauCols", 7, "RulePlace_Center");
                    entry.Tags = new String[] { "Rule_BuildDownAltCol", "Rule_MoveOneOrGroupToTabOrSpace" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_ReserveCol", 0, "RulePlace_Left");
                    entry.Tags = new String[] { "Rule_EachCardIncBotAvailPlayFndTab" };
                    entries.Add(entry);
                }
                info.Entries = entries;
            }
            gameInfos.Add(info);
            // Strategy
            info = new GameInfo();
            // Strategy's foundation adds Rule_StrategyFnd, its tableau has only Rule_StrategyTab,
            // and its left-hand stock plays through Rule_TopAvailPlayTab. Rule_StrategyNote closes
            // the list.
            info.Path = "Obj_MoveAllCardsToFoundations";
            info.Title = "Strategy";
            {
                List<RuleEntry> entries = new List<RuleEntry>();
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_NFoundationPiles", 4, "RulePlace_Top");
                    entry.Tags = new String[] { "Rule_BuildUpInSuitFromAceToKing", "Rule_StrategyFnd" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_NTableauCols", 8, "RulePlace_Center");
                    entry.Tags = new String[] { "Rule_StrategyTab" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_Stock", 0, "RulePlace_Left");
                    entry.Tags = new String[] { "Rule_TopAvailPlayTab" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_Note", 0, "");
                    entry.Tags = new String[] { "Rule_StrategyNote" };
                    entries.Add(entry);
                }
                info.Entries = entries;
            }
            gameInfos.Add(info);
            // Streets
            info = new GameInfo();
            // Streets differs from Number Ten only by the Rule_OneCardOnlyMoved tag in the
            // tableau.
            info.Path = "Obj_MoveAllCardsToFoundations";
            info.Title = "Streets";
            {
                List<RuleEntry> entries = new List<RuleEntry>();
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_NFoundationPiles", 8, "RulePlace_TopRight");
                    entry.Tags = new String[] { "Rule_BuildUpInSuitFromAceToKing" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_NTableauCols", FoundationBase, "RulePlace_Center");
                    entry.Tags = new String[] { "Rule_BuildDownAltCol", "Rule_OneCardOnlyMoved", "Rule_SpacesFilledWithAnyCard" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_Stock", 0, "RulePlace_TopLeft");
                    entry.Tags = new String[] { "Rule_ClickTurn1ToWaste" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_Waste", 0, "RulePlace_BesideStock");
                    entry.Tags = new String[] { "Rule_TopAvailPlayTabOrFnd" };
                    entries.Add(entry);
                }
                info.Entries = entries;
            }
            gameInfos.Add(info);
            // Three Blind Mice
            info = new GameInfo();
            // Three Blind Mice matches Scorpion in every entry except the reserve tag,
            // Rule_ThreeBlindMiceRes, which appears only here.
            info.Path = "Obj_4SetsOf13DownInSuit";
            info.Title = "Three Blind Mice";
            {
                List<RuleEntry> entries = new List<RuleEntry>();
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_NTableauCols", 7, "RulePlace_Center");
                    entry.Tags = new String[] { "Rule_BuildDownInSuit", "Rule_MoveGroupAnySeq", "Rule_SpacesFilledWithKingOrKingGroup" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_Reserve", 0, "RulePlace_TopLeft");
                    entry.Tags = new String[] { "Rule_ThreeBlindMiceRes", "Rule_CanBeDoneOnlyOneTime" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_Note", 0, "");
                    entry.Tags = new String[] { "Rule_NoteFullSuitNoCoverAutoRemove" };
                    entries.Add(entry);
                }
                info.Entries = entries;
            }
            gameInfos.Add(info);
            // ThreeCell
            info = new GameInfo();
            // ThreeCell keeps FreeCell's tags but has three cells and an empty tableau placement.
            // Its note entry carries two tags, the shared shortcut note followed by
            // Rule_ThreecellNote.
            info.Path = "Obj_MoveAllCardsToFoundations";
            info.Title = "ThreeCell";
            {
                List<RuleEntry> entries = new List<RuleEntry>();
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_NFoundationPiles", 4, "RulePlace_TopRight");
                    entry.Tags = new String[] { "Rule_BuildUpInSuitFromAceToKing" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_NCells", 3, "RulePlace_TopLeft");
                    entry.Tags = new String[] { "Rule_EachCellCanHoldOneCard" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_NTableauCols", 8, "");
                    entry.Tags = new String[] { "Rule_BuildDownAltCol", "Rule_GroupsInSeqCanMoveIfFreeCells", "Rule_SpacesFilledWithAnyCardOrGroup" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_Note", 0, "");
                    entry.Tags = new String[] { "Rule_NoteMoveGroupIsShortcutSeeTabRule", "Rule_ThreecellNote" };
                    entries.Add(entry);
                }
                info.Entries = entries;
            }
            gameInfos.Add(info);
            // Three Shuffles And A Draw
            info = new GameInfo();
            // This is the only redeal entry with three tags; Rule_ShufflesRedealExtra follows the
            // two that La Belle Lucie also lists.
            info.Path = "Obj_MoveAllCardsToFoundations";
            info.Title = "Three Shuffles and a Draw";
            {
                List<RuleEntry> entries = new List<RuleEntry>();
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_NFoundationPiles", 4, "RulePlace_Top");
                    entry.Tags = new String[] { "Rule_BuildUpInSuitFromAceToKing" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_NFans", AceOnlySpaceCode, "");
                    entry.Tags = new String[] { "Rule_BuildDownInSuit", "Rule_TopAvailPlay", "Rule_OneCardAvailPlayFanFnd", "Rule_SpacesNotFilled" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_Redeal", 0, "RulePlace_TopLeft");
                    entry.Tags = new String[] { "Rule_LucieRedeal", "Rule_CanBeDoneOnlyTwoTimes", "Rule_ShufflesRedealExtra" };
                    entries.Add(entry);
                }
                info.Entries = entries;
            }
            gameInfos.Add(info);
            // Thumb and Pouch
            info = new GameInfo();
            // Thumb and Pouch is the only variant that builds with Rule_BuildDownDiffSuit. Its
            // other entries match Westcliff's, except that its tableau has no space tag.
            info.Path = "Obj_MoveAllCardsToFoundations";
            info.Title = "Thumb and Pouch";
            {
                List<RuleEntry> entries = new List<RuleEntry>();
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_NFoundationPiles", 4, "RulePlace_TopRight");
                    entry.Tags = new String[] { "Rule_BuildUpInSuitFromAceToKing" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_NTableauCols", 7, "RulePlace_Center");
                    entry.Tags = new String[] { "Rule_BuildDownDiffSuit", "Rule_MoveOneOrGroupToTabOrSpace" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_Stock", 0, "RulePlace_TopLeft");
                    entry.Tags = new String[] { "Rule_ClickTurn1ToWaste" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_Waste", 0, "RulePlace_BesideStock");
                    entry.Tags = new String[] { "Rule_TopAvailPlayTabOrFnd" };
                    entries.Add(entry);
                }
                info.Entries = entries;
            }
            gameInfos.Add(info);
            // Tournament
            info = new GameInfo();
            // Tournament and Cicely leave the stock placement empty. In this group only La
            // Nivernaise gives the stock a position.
            info.Path = "Obj_MoveAllCardsToFoundations";
            info.Title = "Tournament";
            {
                List<RuleEntry> entries = new List<RuleEntry>();
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_NFoundationPiles", 8, "RulePlace_Top");
                    entry.Tags = new String[] { "Rule_BuildLeftFourAKRightFourKA", "Rule_TopAvailPlay" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_NTableauCols", 6, "RulePlace_Center");
                    entry.Tags = new String[] { "Rule_NoBuilding", "Rule_OneCardAvailPlayCellFnd", "Rule_SpacesTournament" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_NCells", 8, "RulePlace_Sides");
                    entry.Tags = new String[] { "Rule_EachCellCanHoldOneCard", "Rule_OneCardAvailPlayFnd" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_Stock", 0, "");
                    entry.Tags = new String[] { "Rule_ClickToDeal4CardsEachTab", "Rule_PerseveranceRedeal", "Rule_CanBeDoneOnlyTwoTimes" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_Note", 0, "");
                    entry.Tags = new String[] { "Rule_TournamentNote" };
                    entries.Add(entry);
                }
                info.Entries = entries;
            }
            gameInfos.Add(info);
            // Tri Peaks
            info = new GameInfo();
            // This display title is Tri-Peaks Solitaire. RuleTitle_TriPeaks and Rule_TriPeaks are
            // used only here, and the wrap note comes last.
            info.Path = "Obj_MoveAllCardsToFoundation";
            info.Title = "Tri-Peaks Solitaire";
            {
                List<RuleEntry> entries = new List<RuleEntry>();
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_1FoundationPile", 0, "RulePlace_BottomRight");
                    entry.Tags = new String[] { "Rule_BuildUpOrDownAnySuit" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_TriPeaks", 0, "RulePlace_Top");
                    entry.Tags = new String[] { "Rule_TriPeaks" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_Stock", 0, "RulePlace_BottomLeft");
                    entry.Tags = new String[] { "Rule_ClickTurn1CardToFndPile" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_Note", 0, "");
                    entry.Tags = new String[] { "Rule_CardsAreWrapped" };
                    entries.Add(entry);
                }
                info.Entries = entries;
            }
            gameInfos.Add(info);
            #region Triple
            // Triple Easthaven
            info = new GameInfo();
            // Triple Easthaven takes both its foundation and column counts from ColumnCount2, so
            // those two counts always change together. Its tags and placements match Double
            // Easthaven's.
            info.Path = "Obj_MoveAllCardsToFoundations";
            info.Title = "Triple Easthaven";
            {
                List<RuleEntry> entries = new List<RuleEntry>();
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_NFoundationPiles", ColumnCount2, "RulePlace_Top");
                    entry.Tags = new String[] { "Rule_BuildUpInSuitFromAceToKing" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_NTableauCols", ColumnCount2, "RulePlace_Center");
                    entry.Tags = new String[] { "Rule_BuildDownAltCol", "Rule_MoveOneCardOrGroupTab", "Rule_SpacesFilledWithAnyCardOrGroup" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_Stock", 0, "RulePlace_TopLeft");
                    entry.Tags = new String[] { "Rule_ClickDeal1CardFaceUpEachTab" };
                    entries.Add(entry);
                }
                info.Entries = entries;
            }
            gameInfos.Add(info);
            // Triple Klondike
            info = new GameInfo();
            // Triple Klondike takes its foundations from ColumnCount2 and its columns from
            // KingRank, so the two counts follow different constants. Its other entries match
            // Double Klondike's.
            info.Path = "Obj_MoveAllCardsToFoundations";
            info.Title = "Triple Klondike";
            {
                List<RuleEntry> entries = new List<RuleEntry>();
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_NFoundationPiles", ColumnCount2, "RulePlace_Top");
                    entry.Tags = new String[] { "Rule_BuildUpInSuitFromAceToKing" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_NTableauCols", KingRank, "RulePlace_Center");
                    entry.Tags = new String[] { "Rule_BuildDownAltCol", "Rule_MoveOneCardOrGroupTab", "Rule_SpacesFilledWithKingOrKingGroup" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_Stock", 0, "RulePlace_TopLeft");
                    entry.Tags = new String[] { "Rule_ClickTurn3ToWaste", "Rule_ClickEmptyMoveWasteToStock", "Rule_CanBeDoneUnlimtedTimes" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_Waste", 0, "RulePlace_BesideStock");
                    entry.Tags = new String[] { "Rule_TopAvailPlayTabOrFnd" };
                    entries.Add(entry);
                }
                info.Entries = entries;
            }
            gameInfos.Add(info);
            #endregion Triple
            // Tut's Tomb
            info = new GameInfo();
            // Tut's Tomb has the layout of Pyramid A and B, but its stock uses Rule_TutsTombStock
            // with Rule_CanBeDoneUnlimtedTimes instead of Rule_PyramidStockTurn with two passes.
            info.Path = "Obj_PairAllCardsRankAddsTo13";
            info.Title = "Tut's Tomb";
            {
                List<RuleEntry> entries = new List<RuleEntry>();
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_Pyramid", 0, "");
                    entry.Tags = new String[] { "Rule_Pyramid" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_Stock", 0, "RulePlace_TopLeft");
                    entry.Tags = new String[] { "Rule_TutsTombStock", "Rule_CanBeDoneUnlimtedTimes" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_Waste", 0, "RulePlace_BesideStock");
                    entry.Tags = new String[] { "Rule_PyramidTopCardPlayable" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_Note1", 0, "");
                    entry.Tags = new String[] { "Rule_PairIsRanksAddTo13AndKing" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_Note2", 0, "");
                    entry.Tags = new String[] { "Rule_NoteCardsPairedByCombining" };
                    entries.Add(entry);
                }
                info.Entries = entries;
            }
            gameInfos.Add(info);
            #region Twenty
            // Twenty
            info = new GameInfo();
            // Twenty's foundations sit on the right, and its tableau, titled
            // RuleTitle_NTableauPiles with a BlockCardTotal count, holds Rule_TwentyTab.
            // Rule_ClickDeal1CardEachTabPile on its left stock is used only here.
            info.Path = "Obj_MoveAllCardsToFoundations";
            info.Title = "Twenty";
            {
                List<RuleEntry> entries = new List<RuleEntry>();
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_NFoundationPiles", 8, "RulePlace_Right");
                    entry.Tags = new String[] { "Rule_TwentyFnd" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_NTableauPiles", BlockCardTotal, "RulePlace_Center");
                    entry.Tags = new String[] { "Rule_TopAvailPlayFnd", "Rule_SpacesFilledAutoFromStock", "Rule_TwentyTab" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_Stock", 0, "RulePlace_Left");
                    entry.Tags = new String[] { "Rule_ClickDeal1CardEachTabPile" };
                    entries.Add(entry);
                }
                info.Entries = entries;
            }
            #endregion Twenty
            // This Add is outside the region markers but still adds Twenty.
            gameInfos.Add(info);
            #region Unlimited
            // Unlimited
            info = new GameInfo();
            // Unlimited has Interchange's foundation and tableau entries, with the stock moved to
            // the right. The stock deals with Rule_ClickToDeal1CardToWaste and redeals with
            // Rule_CanBeDoneUnlimtedTimes.
            info.Path = "Obj_MoveAllCardsToFoundations";
            info.Title = "Unlimited";
            {
                List<RuleEntry> entries = new List<RuleEntry>();
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_NFoundationPiles", 8, "RulePlace_Top");
                    entry.Tags = new String[] { "Rule_BuildUpInSuitFromAceToKing" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_NTableauCols", 7, "RulePlace_Center");
                    entry.Tags = new String[] { "Rule_BuildDownInSuit", "Rule_MoveOneCardOrGroupTab", "Rule_SpacesFilledWithAnyCardOrGroup" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_Stock", 0, "RulePlace_Right");
                    entry.Tags = new String[] { "Rule_ClickToDeal1CardToWaste", "Rule_ClickEmptyMoveWasteToStock", "Rule_CanBeDoneUnlimtedTimes" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_Waste", 0, "RulePlace_BelowStock");
                    entry.Tags = new String[] { "Rule_TopAvailPlayTabOrFnd" };
                    entries.Add(entry);
                }
                info.Entries = entries;
            }
            gameInfos.Add(info);
            #endregion Unlimited
            // Waning Moon
            info = new GameInfo();
            // Waning Moon counts its columns with KingRank and otherwise matches Forty Thieves
            // entry for entry.
            info.Path = "Obj_MoveAllCardsToFoundations";
            info.Title = "Waning Moon";
            {
                List<RuleEntry> entries = new List<RuleEntry>();
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_NFoundationPiles", 8, "RulePlace_TopRight");
                    entry.Tags = new String[] { "Rule_BuildUpInSuitFromAceToKing" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_NTableauCols", KingRank, "RulePlace_Center");
                    entry.Tags = new String[] { "Rule_BuildDownInSuit", "Rule_OneCardOnlyMoved", "Rule_SpacesFilledWithAnyCard" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_Stock", 0, "RulePlace_TopLeft");
                    entry.Tags = new String[] { "Rule_ClickTurn1ToWaste" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_Waste", 0, "RulePlace_BesideStock");
                    entry.Tags = new String[] { "Rule_TopAvailPlayTabOrFnd" };
                    entries.Add(entry);
                }
                info.Entries = entries;
            }
            gameInfos.Add(info);
            // Wasp
            info = new GameInfo();
            // Wasp's entries are the same as those of Scorpion (Easier).
            info.Path = "Obj_4SetsOf13DownInSuit";
            info.Title = "Wasp";
            {
                List<RuleEntry> entries = new List<RuleEntry>();
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_NTableauCols", 7, "RulePlace_Center");
                    entry.Tags = new String[] { "Rule_BuildDownInSuit", "Rule_MoveGroupAnySeq", "Rule_SpacesFilledWithAnyCardOrGroup" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_Reserve", 0, "RulePlace_TopLeft");
                    entry.Tags = new String[] { "Rule_ScorpionRes", "Rule_CanBeDoneOnlyOneTime" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_Note", 0, "");
                    entry.Tags = new String[] { "Rule_NoteFullSuitNoCoverAutoRemove" };
                    entries.Add(entry);
                }
                info.Entries = entries;
            }
            gameInfos.Add(info);
            // Westcliff
            info = new GameInfo();
            // Westcliff shares Easthaven's foundation and tableau entries but adds a waste, and
            // its stock uses Rule_ClickTurn1ToWaste with no redeal.
            info.Path = "Obj_MoveAllCardsToFoundations";
            info.Title = "Westcliff";
            {
                List<RuleEntry> entries = new List<RuleEntry>();
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_NFoundationPiles", 4, "RulePlace_TopRight");
                    entry.Tags = new String[] { "Rule_BuildUpInSuitFromAceToKing" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_NTableauCols", 7, "RulePlace_Center");
                    entry.Tags = new String[] { "Rule_BuildDownAltCol", "Rule_MoveOneOrGroupToTabOrSpace", "Rule_SpacesFilledWithAnyCardOrGroup" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_Stock", 0, "RulePlace_TopLeft");
                    entry.Tags = new String[] { "Rule_ClickTurn1ToWaste" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_Waste", 0, "RulePlace_BesideStock");
                    entry.Tags = new String[] { "Rule_TopAvailPlayTabOrFnd" };
                    entries.Add(entry);
                }
                info.Entries = entries;
            }
            gameInfos.Add(info);
            // Yukon
            info = new GameInfo();
            // Yukon is the last variant, at position 124. It shares Double Yukon's tableau tags,
            // with a literal 7 columns and four top-right foundations.
            info.Path = "Obj_MoveAllCardsToFoundations";
            info.Title = "Yukon";
            {
                List<RuleEntry> entries = new List<RuleEntry>();
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_NFoundationPiles", 4, "RulePlace_TopRight");
                    entry.Tags = new String[] { "Rule_BuildUpInSuitFromAceToKing" };
                    entries.Add(entry);
                }
                {
                    RuleEntry entry = new RuleEntry("RuleTitle_NTableauCols", 7, "RulePlace_Center");
                    entry.Tags = new String[] { "Rule_BuildDownAltCol", "Rule_MoveAnyGroupToOtherTab", "Rule_SpacesFilledWithKingOrKingGroup" };
                    entries.Add(entry);
                }
                info.Entries = entries;
            }
            gameInfos.Add(info);
            // The total must equal MaxFullGameCount, so adding or removing a variant means
            // changing that constant as well. For example, 95 variants against a constant of 96
            // fails.
            if (gameInfos.Count != MaxFullGameCount)
            {
                // The message gives both numbers, for example "Count is 95 not 96.".
                Log2.Error("Count is " + gameInfos.Count.ToString() + " not " + MaxFullGameCount.ToString() + ".");
                // The entries added so far are not removed. A later call then fails at the first
                // check instead of rebuilding the list.
                return false;
            }
            // On this path gameInfos holds every variant above in the same order as the
            // fullGameList rows, so each position lines up with the same variant in both lists.
            return true;
        }

        /// <summary>
        /// Fills fullGameList with one row per GameCode, in GameCode order, and builds the matching
        /// catalogue (gameInfos) with BuildGameList, so a full-list index finds both the row and its
        /// title and rules. Each row gives the file name (the English title without spaces or
        /// punctuation), the code, the routine that sets the variant up, the reserve, foundation,
        /// tableau and fan counts, the four autoplay flags (set where the variant's autoplay goes
        /// through TryAutoplay), RandomDeal and IsReady, then the glossary terms its rules use (ids into
        /// HelpScreen.rulesAr, from the pile titles and build rules of its BuildGameList entry). Does
        /// nothing while the list is filled.
        /// </summary>
        private void FillFullGameList()
        {
            // Only fullGameList is checked here. gameInfos is handled by the separate step at the
            // end of the method.
            if (fullGameList.Count != 0)
            {
                // Returning here stops the rows from being appended twice. A second copy would put
                // every variant at two positions and break the pairing with gameInfos. It also
                // skips the catalogue step, so if rows exist while gameInfos is empty, gameInfos
                // stays empty after this call.
                return;
            }
            // Accordion's row is position 0, matching gameInfos position 0. All four pile counts
            // are 0, all six flags are 1, and there is one trailing id, 3. Spiral's row at
            // position 105 has the same delegate and values.
            fullGameList.Add(new FullGameInfo("Accordion", GameCode.ACCO, new StartAction(BuildPyramidLayout), 0, 0, 0, 0, (sbyte)1, (sbyte)1, (sbyte)1, (sbyte)1, (sbyte)1, (sbyte)1, 3));
            // The AcesUp row has the first four flags at 0 and ids 1, 3, 5. It is the only row
            // that uses AcesUp3ADeal. Its counts 0, 1, 4, 0 match the single foundation and four
            // columns in the catalogue.
            fullGameList.Add(new FullGameInfo("AcesUp", GameCode.ACUP, new StartAction(AcesUp3ADeal), 0, 1, 4, 0, (sbyte)0, (sbyte)0, (sbyte)0, (sbyte)0, (sbyte)1, (sbyte)1, 1, 3, 5));
            // The two Agnes rows both use SetUpReserveDeal with counts 7, 4, 7, 0, matching the
            // seven reserve piles, four foundations and seven columns in the catalogue. They
            // differ only in the last id, 11 here against 13.
            fullGameList.Add(new FullGameInfo("AgnesBernauer", GameCode.AGBE, new StartAction(SetUpReserveDeal), 7, 4, 7, 0, (sbyte)1, (sbyte)1, (sbyte)1, (sbyte)1, (sbyte)1, (sbyte)1, 1, 3, 5, 7, 8, 11));
            fullGameList.Add(new FullGameInfo("AgnesSorel", GameCode.AGSO, new StartAction(SetUpReserveDeal), 7, 4, 7, 0, (sbyte)1, (sbyte)1, (sbyte)1, (sbyte)1, (sbyte)1, (sbyte)1, 1, 3, 5, 7, 8, 13));
            // Algerian Patience is the only row that uses BuildReserveLayout; Baroness uses the
            // separate BuildReserveLayout2. Counts 6, 8, 8, 0 match the six reserve piles, eight
            // foundations and eight columns.
            fullGameList.Add(new FullGameInfo("AlgerianPatience", GameCode.ALGP, new StartAction(BuildReserveLayout), 6, 8, 8, 0, (sbyte)1, (sbyte)1, (sbyte)1, (sbyte)1, (sbyte)1, (sbyte)1, 1, 3, 5, 7, 18));
            // Alternations and Breakwater both use BuildWasteLayout with counts 0, 8, 7, 0 and
            // differ only in the last id, 11 here against 16.
            fullGameList.Add(new FullGameInfo("Alternations", GameCode.ALTE, new StartAction(BuildWasteLayout), 0, 8, 7, 0, (sbyte)1, (sbyte)1, (sbyte)1, (sbyte)1, (sbyte)1, (sbyte)1, 1, 3, 5, 6, 8, 11));
            // SetupVariantLayout starts 14 rows: both Australian rows, BlindAlleys, the three
            // Easthaven rows, Double Klondike, both Klondike rows, both Las Vegas rows, Thumb and
            // Pouch, Triple Klondike and Westcliff.
            fullGameList.Add(new FullGameInfo("AustralianPatience", GameCode.AUSP, new StartAction(SetupVariantLayout), 0, 4, 7, 0, (sbyte)1, (sbyte)1, (sbyte)1, (sbyte)1, (sbyte)1, (sbyte)1, 1, 3, 5, 6, 8, 12));
            fullGameList.Add(new FullGameInfo("AustralianPatienceEasier", GameCode.AUS2, new StartAction(SetupVariantLayout), 0, 4, 7, 0, (sbyte)1, (sbyte)1, (sbyte)1, (sbyte)1, (sbyte)1, (sbyte)1, 1, 3, 5, 6, 8, 12));
            // BuildTableauLayout starts Baker's Dozen, Castles in Spain, Cruel, Good Measure and
            // Perseverance. All five pass 4 foundations and no reserve or fan.
            fullGameList.Add(new FullGameInfo("BakersDozen", GameCode.BADO, new StartAction(BuildTableauLayout), 0, 4, 13, 0, (sbyte)1, (sbyte)1, (sbyte)1, (sbyte)1, (sbyte)1, (sbyte)1, 1, 3, 8, 16));
            // SetUpTableauGame starts Baker's Game, Eight Off, FreeCell, SeaTowers and ThreeCell.
            // All five share ids 1, 2, 3, 8 and end with either 11 or 12.
            fullGameList.Add(new FullGameInfo("BakersGame", GameCode.BAGA, new StartAction(SetUpTableauGame), 0, 4, 8, 0, (sbyte)1, (sbyte)1, (sbyte)1, (sbyte)1, (sbyte)1, (sbyte)1, 1, 2, 3, 8, 12));
            // Baroness has a single trailing id, 5, and five tableau piles, matching its five-pile
            // catalogue entry. Its first four flags are 0.
            fullGameList.Add(new FullGameInfo("Baroness", GameCode.BARO, new StartAction(BuildReserveLayout2), 0, 0, 5, 0, (sbyte)0, (sbyte)0, (sbyte)0, (sbyte)0, (sbyte)1, (sbyte)1, 5));
            // Beleaguered Castle is the only row that uses BuildFreeCellLayout. It passes 0
            // tableau and 8 fan, matching the fan-row entry in the catalogue.
            fullGameList.Add(new FullGameInfo("BeleagueredCastle", GameCode.BECA, new StartAction(BuildFreeCellLayout), 0, 4, 0, 8, (sbyte)1, (sbyte)1, (sbyte)1, (sbyte)1, (sbyte)1, (sbyte)1, 1, 4, 8, 16));
            // BlackHole is the only row that uses BuildFanLayout2; Buffalo Bill uses
            // BuildFanLayout. It passes 17 fans, and its id list, 4, 17, is the only one that does
            // not start with 1, 2, 3 or 5.
            fullGameList.Add(new FullGameInfo("BlackHole", GameCode.BLHO, new StartAction(BuildFanLayout2), 0, 0, 0, 17, (sbyte)0, (sbyte)0, (sbyte)0, (sbyte)0, (sbyte)1, (sbyte)1, 4, 17));
            fullGameList.Add(new FullGameInfo("BlindAlleys", GameCode.BLAL, new StartAction(SetupVariantLayout), 0, 4, 6, 0, (sbyte)1, (sbyte)1, (sbyte)1, (sbyte)1, (sbyte)1, (sbyte)1, 1, 3, 5, 6, 8, 11));
            // Blondes And Brunettes and Queen of Italy both use Spider1SuitDeal with counts 1, 8,
            // 9, 0, the first four flags at 0, and the same ids 1, 3, 5, 6, 7, 10, 11.
            fullGameList.Add(new FullGameInfo("BlondesAndBrunettes", GameCode.BLBR, new StartAction(Spider1SuitDeal), 1, 8, 9, 0, (sbyte)0, (sbyte)0, (sbyte)0, (sbyte)0, (sbyte)1, (sbyte)1, 1, 3, 5, 6, 7, 10, 11));
            fullGameList.Add(new FullGameInfo("Breakwater", GameCode.BRKW, new StartAction(BuildWasteLayout), 0, 8, 7, 0, (sbyte)1, (sbyte)1, (sbyte)1, (sbyte)1, (sbyte)1, (sbyte)1, 1, 3, 5, 6, 8, 16));
            // Brigade, Flower Garden and Stonewall all use BuildFirstLayout with a reserve count
            // of 1, one for each variant's reserve column.
            fullGameList.Add(new FullGameInfo("Brigade", GameCode.BRIG, new StartAction(BuildFirstLayout), 1, 4, 7, 0, (sbyte)1, (sbyte)1, (sbyte)1, (sbyte)1, (sbyte)1, (sbyte)1, 1, 3, 7, 8, 16));
            // Bristol is the only row that uses DealBakersGame. It passes 3 reserve, 4
            // foundations, 0 tableau and 8 fans.
            fullGameList.Add(new FullGameInfo("Bristol", GameCode.BRIS, new StartAction(DealBakersGame), 3, 4, 0, 8, (sbyte)1, (sbyte)1, (sbyte)1, (sbyte)1, (sbyte)1, (sbyte)1, 1, 4, 5, 7, 15, 16));
            // Buffalo Bill passes 26 fans and 8 foundations, the same numbers as its catalogue
            // entries.
            fullGameList.Add(new FullGameInfo("BuffaloBill", GameCode.BUBI, new StartAction(BuildFanLayout), 0, 8, 0, 26, (sbyte)1, (sbyte)1, (sbyte)1, (sbyte)1, (sbyte)1, (sbyte)1, 1, 2, 4, 8, 12));
            // Calculation, Sir Tommy and Strategy all use MyLittleSecret with 4 foundations.
            // Calculation's ids, 1, 3, 5, 15, 17, extend Sir Tommy's by 17.
            fullGameList.Add(new FullGameInfo("Calculation", GameCode.CALC, new StartAction(MyLittleSecret), 0, 4, 4, 0, (sbyte)1, (sbyte)1, (sbyte)1, (sbyte)1, (sbyte)1, (sbyte)1, 1, 3, 5, 15, 17));
            // Canfield is the only row that uses SetUpTripleDeal. Its first four flags are 0,
            // while most four-foundation stock games here have them at 1.
            fullGameList.Add(new FullGameInfo("Canfield", GameCode.CANF, new StartAction(SetUpTripleDeal), 1, 4, 4, 0, (sbyte)0, (sbyte)0, (sbyte)0, (sbyte)0, (sbyte)1, (sbyte)1, 1, 3, 5, 6, 7, 8, 11));
            fullGameList.Add(new FullGameInfo("CastlesinSpain", GameCode.CAIS, new StartAction(BuildTableauLayout), 0, 4, 13, 0, (sbyte)1, (sbyte)1, (sbyte)1, (sbyte)1, (sbyte)1, (sbyte)1, 1, 3, 8, 11));
            // SetupFoundations starts only the two Chinese Solitaire rows, which are identical
            // apart from name and GameCode.
            fullGameList.Add(new FullGameInfo("ChineseSolitaire", GameCode.CHSO, new StartAction(SetupFoundations), 0, 4, 7, 0, (sbyte)1, (sbyte)1, (sbyte)1, (sbyte)1, (sbyte)1, (sbyte)1, 1, 3, 5, 6, 8, 11));
            fullGameList.Add(new FullGameInfo("ChineseSolitaireEasier", GameCode.CHS2, new StartAction(SetupFoundations), 0, 4, 7, 0, (sbyte)1, (sbyte)1, (sbyte)1, (sbyte)1, (sbyte)1, (sbyte)1, 1, 3, 5, 6, 8, 11));
            // SetUpVariantLayout starts Cicely, La Nivernaise and Tournament. It is a different
            // method from SetupVariantLayout because C# names are case-sensitive. Cicely passes 8
            // columns and adds id 18 to the ids 1, 2, 3, 5, 8, 12 shared by the other two.
            fullGameList.Add(new FullGameInfo("Cicely", GameCode.CICY, new StartAction(SetUpVariantLayout), 0, 8, 8, 0, (sbyte)1, (sbyte)1, (sbyte)1, (sbyte)1, (sbyte)1, (sbyte)1, 1, 2, 3, 5, 8, 12, 18));
            // Clock is the only row that uses BuildFanGame. Its row ends after the flags, as the
            // Fourteen Out and both Memory rows do, so the constructor must take the trailing ids
            // as an optional list.
            fullGameList.Add(new FullGameInfo("Clock", GameCode.CLOC, new StartAction(BuildFanGame), 0, 0, 0, 0, (sbyte)0, (sbyte)0, (sbyte)0, (sbyte)0, (sbyte)1, (sbyte)1));
            // Coleopter is the only row that uses SetUpPyramidDeal, with 8 foundations and 8
            // columns.
            fullGameList.Add(new FullGameInfo("Coleopter", GameCode.COLE, new StartAction(SetUpPyramidDeal), 0, 8, 8, 0, (sbyte)1, (sbyte)1, (sbyte)1, (sbyte)1, (sbyte)1, (sbyte)1, 1, 3, 5, 6, 8, 16));
            // Colorado is the only row that uses BuildTableauLayout2. It passes 20 tableau and 8
            // foundations and has ids 1, 3, 5.
            fullGameList.Add(new FullGameInfo("Colorado", GameCode.COLR, new StartAction(BuildTableauLayout2), 0, 8, 20, 0, (sbyte)1, (sbyte)1, (sbyte)1, (sbyte)1, (sbyte)1, (sbyte)1, 1, 3, 5));
            // SetupEightByEight starts both Crazy Quilt rows, which pass 8 foundations, no tableau
            // and the first four flags at 0.
            fullGameList.Add(new FullGameInfo("CrazyQuilt", GameCode.CRQU, new StartAction(SetupEightByEight), 0, 8, 0, 0, (sbyte)0, (sbyte)0, (sbyte)0, (sbyte)0, (sbyte)1, (sbyte)1, 1, 5, 6));
            fullGameList.Add(new FullGameInfo("CrazyQuiltEasier", GameCode.CRQ3, new StartAction(SetupEightByEight), 0, 8, 0, 0, (sbyte)0, (sbyte)0, (sbyte)0, (sbyte)0, (sbyte)1, (sbyte)1, 1, 5, 6));
            // Cresent is the only row that uses SetUpWheelGame. It passes 8 foundations and 20
            // tableau, and its last id is 18.
            fullGameList.Add(new FullGameInfo("Cresent", GameCode.CRES, new StartAction(SetUpWheelGame), 0, 8, 20, 0, (sbyte)1, (sbyte)1, (sbyte)1, (sbyte)1, (sbyte)1, (sbyte)1, 1, 3, 5, 18));
            fullGameList.Add(new FullGameInfo("Cruel", GameCode.CRUL, new StartAction(BuildTableauLayout), 0, 4, 12, 0, (sbyte)1, (sbyte)1, (sbyte)1, (sbyte)1, (sbyte)1, (sbyte)1, 1, 3, 8, 12));
            // DealTwoDecksLayout starts both Curds and Whey rows. They pass 13 and 10 columns and
            // share ids 3 and 12.
            fullGameList.Add(new FullGameInfo("CurdsandWhey", GameCode.CUWH, new StartAction(DealTwoDecksLayout), 0, 0, 13, 0, (sbyte)0, (sbyte)0, (sbyte)0, (sbyte)0, (sbyte)1, (sbyte)1, 3, 12));
            fullGameList.Add(new FullGameInfo("CurdsandWheyEasier", GameCode.CUW2, new StartAction(DealTwoDecksLayout), 0, 0, 10, 0, (sbyte)0, (sbyte)0, (sbyte)0, (sbyte)0, (sbyte)1, (sbyte)1, 3, 12));
            fullGameList.Add(new FullGameInfo("DoubleEasthaven", GameCode.DEHN, new StartAction(SetupVariantLayout), 0, 8, 9, 0, (sbyte)1, (sbyte)1, (sbyte)1, (sbyte)1, (sbyte)1, (sbyte)1, 1, 3, 5, 8, 11));
            fullGameList.Add(new FullGameInfo("DoubleKlondike", GameCode.DOKL, new StartAction(SetupVariantLayout), 0, 8, 9, 0, (sbyte)1, (sbyte)1, (sbyte)1, (sbyte)1, (sbyte)1, (sbyte)1, 1, 3, 5, 6, 8, 11));
            // LayoutAlternate starts both Double Scorpion rows, the four Scorpion rows, Three
            // Blind Mice and Wasp. All eight have the first four flags at 0 and end with id 12.
            fullGameList.Add(new FullGameInfo("DoubleScorpion", GameCode.DSCR, new StartAction(LayoutAlternate), 0, 0, 10, 0, (sbyte)0, (sbyte)0, (sbyte)0, (sbyte)0, (sbyte)1, (sbyte)1, 3, 12));
            fullGameList.Add(new FullGameInfo("DoubleScorpionEasier", GameCode.DSC2, new StartAction(LayoutAlternate), 0, 0, 10, 0, (sbyte)0, (sbyte)0, (sbyte)0, (sbyte)0, (sbyte)1, (sbyte)1, 3, 12));
            // SetUpWasteDeal starts Double Yukon, Russian Solitaire and Yukon. All three end their
            // ids with 8, then 11 or 12.
            fullGameList.Add(new FullGameInfo("DoubleYukon", GameCode.DOYU, new StartAction(SetUpWasteDeal), 0, 8, 10, 0, (sbyte)1, (sbyte)1, (sbyte)1, (sbyte)1, (sbyte)1, (sbyte)1, 1, 3, 8, 11));
            // The three Easthaven rows share SetupVariantLayout and ids 1, 3, 5, 8, 11. Only the
            // counts differ: 4 and 7 here, 8 and 9 for Double, 12 and 12 for Triple.
            fullGameList.Add(new FullGameInfo("Easthaven", GameCode.EHVN, new StartAction(SetupVariantLayout), 0, 4, 7, 0, (sbyte)1, (sbyte)1, (sbyte)1, (sbyte)1, (sbyte)1, (sbyte)1, 1, 3, 5, 8, 11));
            fullGameList.Add(new FullGameInfo("EightOff", GameCode.EIOF, new StartAction(SetUpTableauGame), 0, 4, 8, 0, (sbyte)1, (sbyte)1, (sbyte)1, (sbyte)1, (sbyte)1, (sbyte)1, 1, 2, 3, 8, 12));
            // BuildLayout starts Fan, Intelligence, La Belle Lucie, Shamrocks and Three Shuffles
            // and a Draw. Each passes a literal 18 fans, independent of the AceOnlySpaceCode count
            // in the catalogue.
            fullGameList.Add(new FullGameInfo("Fan", GameCode.FANN, new StartAction(BuildLayout), 0, 4, 0, 18, (sbyte)1, (sbyte)1, (sbyte)1, (sbyte)1, (sbyte)1, (sbyte)1, 1, 4, 8, 12));
            fullGameList.Add(new FullGameInfo("FlowerGarden", GameCode.FLGA, new StartAction(BuildFirstLayout), 1, 4, 6, 0, (sbyte)1, (sbyte)1, (sbyte)1, (sbyte)1, (sbyte)1, (sbyte)1, 1, 3, 7, 8, 16));
            // MasterDealBase starts Forty and Eight, Forty Thieves, Forty Thieves (Easier), Number
            // Ten and Streets. Forty and Eight passes 8 columns and the others pass 10.
            fullGameList.Add(new FullGameInfo("FortyandEight", GameCode.FOR8, new StartAction(MasterDealBase), 0, 8, 8, 0, (sbyte)1, (sbyte)1, (sbyte)1, (sbyte)1, (sbyte)1, (sbyte)1, 1, 3, 5, 6, 8, 12));
            fullGameList.Add(new FullGameInfo("FortyThieves", GameCode.FOTH, new StartAction(MasterDealBase), 0, 8, 10, 0, (sbyte)1, (sbyte)1, (sbyte)1, (sbyte)1, (sbyte)1, (sbyte)1, 1, 3, 5, 6, 8, 12));
            fullGameList.Add(new FullGameInfo("FortyThievesEasier", GameCode.FOTE, new StartAction(MasterDealBase), 0, 8, 10, 0, (sbyte)1, (sbyte)1, (sbyte)1, (sbyte)1, (sbyte)1, (sbyte)1, 1, 3, 5, 6, 8, 12));
            // Fourteen Out is the only row that uses DealPyramidLayout. It has zero pile counts
            // and no ids, yet all six flags are 1.
            fullGameList.Add(new FullGameInfo("FourteenOut", GameCode.FRTO, new StartAction(DealPyramidLayout), 0, 0, 0, 0, (sbyte)1, (sbyte)1, (sbyte)1, (sbyte)1, (sbyte)1, (sbyte)1));
            fullGameList.Add(new FullGameInfo("FreeCell", GameCode.FRCE, new StartAction(SetUpTableauGame), 0, 4, 8, 0, (sbyte)1, (sbyte)1, (sbyte)1, (sbyte)1, (sbyte)1, (sbyte)1, 1, 2, 3, 8, 11));
            // Gaps is the only row that uses DealSpiderLayout. It passes reserve 1 and tableau 52,
            // the largest pile count in any row.
            fullGameList.Add(new FullGameInfo("Gaps", GameCode.GAPS, new StartAction(DealSpiderLayout), 1, 0, 52, 0, (sbyte)0, (sbyte)0, (sbyte)0, (sbyte)0, (sbyte)1, (sbyte)1, 3));
            // SetUpKlondikeDeal starts Gargantua, Harp, Interchange, Steps and Unlimited, all with
            // 8 foundations.
            fullGameList.Add(new FullGameInfo("Gargantua", GameCode.GARG, new StartAction(SetUpKlondikeDeal), 0, 8, 9, 0, (sbyte)1, (sbyte)1, (sbyte)1, (sbyte)1, (sbyte)1, (sbyte)1, 1, 3, 5, 6, 8, 11));
            // Giant is the only row that uses DealBeleaguered, with 8 foundations and 8 columns.
            fullGameList.Add(new FullGameInfo("Giant", GameCode.GIAN, new StartAction(DealBeleaguered), 0, 8, 8, 0, (sbyte)1, (sbyte)1, (sbyte)1, (sbyte)1, (sbyte)1, (sbyte)1, 1, 3, 5, 8, 11));
            // BuildStandardLayout starts Giza, Pyramid A, Pyramid B, Tri-Peaks and Tut's Tomb, all
            // with the first four flags at 0.
            fullGameList.Add(new FullGameInfo("Giza", GameCode.GIZA, new StartAction(BuildStandardLayout), 0, 0, 0, 0, (sbyte)0, (sbyte)0, (sbyte)0, (sbyte)0, (sbyte)1, (sbyte)1, 3));
            // Golf is the only row that uses DoubleFlourish, with 1 foundation and 7 columns.
            fullGameList.Add(new FullGameInfo("Golf", GameCode.GOLF, new StartAction(DoubleFlourish), 0, 1, 7, 0, (sbyte)0, (sbyte)0, (sbyte)0, (sbyte)0, (sbyte)1, (sbyte)1, 1, 3, 5, 17));
            fullGameList.Add(new FullGameInfo("GoodMeasure", GameCode.GDMS, new StartAction(BuildTableauLayout), 0, 4, 10, 0, (sbyte)1, (sbyte)1, (sbyte)1, (sbyte)1, (sbyte)1, (sbyte)1, 1, 3, 8, 16));
            // Grandfather's Clock is the only row that uses BuildFoundationLayout. It passes 12
            // foundations and 8 columns.
            fullGameList.Add(new FullGameInfo("GrandfathersClock", GameCode.GRCL, new StartAction(BuildFoundationLayout), 0, 12, 8, 0, (sbyte)1, (sbyte)1, (sbyte)1, (sbyte)1, (sbyte)1, (sbyte)1, 1, 3, 16));
            fullGameList.Add(new FullGameInfo("Harp", GameCode.HARP, new StartAction(SetUpKlondikeDeal), 0, 8, 9, 0, (sbyte)1, (sbyte)1, (sbyte)1, (sbyte)1, (sbyte)1, (sbyte)1, 1, 3, 5, 6, 8, 11));
            fullGameList.Add(new FullGameInfo("Intelligence", GameCode.INTE, new StartAction(BuildLayout), 0, 8, 0, 18, (sbyte)1, (sbyte)1, (sbyte)1, (sbyte)1, (sbyte)1, (sbyte)1, 1, 4, 5, 8, 18));
            fullGameList.Add(new FullGameInfo("Interchange", GameCode.INCH, new StartAction(SetUpKlondikeDeal), 0, 8, 7, 0, (sbyte)1, (sbyte)1, (sbyte)1, (sbyte)1, (sbyte)1, (sbyte)1, 1, 3, 5, 6, 8, 12));
            // Kings is the only row that uses TwilightSagaDeal. Its ids are 1, 3, 15, 17.
            fullGameList.Add(new FullGameInfo("Kings", GameCode.KING, new StartAction(TwilightSagaDeal), 0, 8, 8, 0, (sbyte)1, (sbyte)1, (sbyte)1, (sbyte)1, (sbyte)1, (sbyte)1, 1, 3, 15, 17));
            // Kingsdown Eights is the only row that uses SetUpSingleStackLayout, and it passes 8
            // for reserve, foundation and tableau.
            fullGameList.Add(new FullGameInfo("KingsdownEights", GameCode.KDN8, new StartAction(SetUpSingleStackLayout), 8, 8, 8, 0, (sbyte)1, (sbyte)1, (sbyte)1, (sbyte)1, (sbyte)1, (sbyte)1, 1, 3, 5, 7, 8, 11));
            fullGameList.Add(new FullGameInfo("Klondike", GameCode.KLON, new StartAction(SetupVariantLayout), 0, 4, 7, 0, (sbyte)1, (sbyte)1, (sbyte)1, (sbyte)1, (sbyte)1, (sbyte)1, 1, 3, 5, 6, 8, 11));
            fullGameList.Add(new FullGameInfo("KlondikeEasier", GameCode.KLO2, new StartAction(SetupVariantLayout), 0, 4, 7, 0, (sbyte)1, (sbyte)1, (sbyte)1, (sbyte)1, (sbyte)1, (sbyte)1, 1, 3, 5, 6, 8, 11));
            // La Belle Lucie, Three Shuffles and a Draw and Fan share the ids 1, 4, 8, 12.
            fullGameList.Add(new FullGameInfo("LaBelleLucie", GameCode.LBLU, new StartAction(BuildLayout), 0, 4, 0, 18, (sbyte)1, (sbyte)1, (sbyte)1, (sbyte)1, (sbyte)1, (sbyte)1, 1, 4, 8, 12));
            fullGameList.Add(new FullGameInfo("LaNivernaise", GameCode.LNIV, new StartAction(SetUpVariantLayout), 0, 8, 6, 0, (sbyte)1, (sbyte)1, (sbyte)1, (sbyte)1, (sbyte)1, (sbyte)1, 1, 2, 3, 5, 8, 12));
            fullGameList.Add(new FullGameInfo("LasVegasSolitaire", GameCode.LAVE, new StartAction(SetupVariantLayout), 0, 4, 7, 0, (sbyte)1, (sbyte)1, (sbyte)1, (sbyte)1, (sbyte)1, (sbyte)1, 1, 3, 5, 6, 8, 11));
            fullGameList.Add(new FullGameInfo("LasVegasSolitaireEasier", GameCode.LAV2, new StartAction(SetupVariantLayout), 0, 4, 7, 0, (sbyte)1, (sbyte)1, (sbyte)1, (sbyte)1, (sbyte)1, (sbyte)1, 1, 3, 5, 6, 8, 11));
            // Martha is the only row that uses BuildTwelvePileLayout, with 4 foundations and 12
            // columns.
            fullGameList.Add(new FullGameInfo("Martha", GameCode.MART, new StartAction(BuildTwelvePileLayout), 0, 4, 12, 0, (sbyte)1, (sbyte)1, (sbyte)1, (sbyte)1, (sbyte)1, (sbyte)1, 1, 3, 8, 11));
            // SetupDoubleDeck starts both Memory rows. They have zero pile counts, the first four
            // flags at 0 and no ids.
            fullGameList.Add(new FullGameInfo("Memory", GameCode.MEMO, new StartAction(SetupDoubleDeck), 0, 0, 0, 0, (sbyte)0, (sbyte)0, (sbyte)0, (sbyte)0, (sbyte)1, (sbyte)1));
            fullGameList.Add(new FullGameInfo("Memory2", GameCode.MEM2, new StartAction(SetupDoubleDeck), 0, 0, 0, 0, (sbyte)0, (sbyte)0, (sbyte)0, (sbyte)0, (sbyte)1, (sbyte)1));
            // Miss Milligan is the only row that uses SetUpFlipDeal. It passes 1 reserve, 8
            // foundations and 8 columns.
            fullGameList.Add(new FullGameInfo("MissMilligan", GameCode.MIMI, new StartAction(SetUpFlipDeal), 1, 8, 8, 0, (sbyte)1, (sbyte)1, (sbyte)1, (sbyte)1, (sbyte)1, (sbyte)1, 1, 3, 5, 7, 8, 11));
            // Monte Carlo is the only row that uses SetupFiveColumns. All pile counts are zero and
            // the ids are 3, 5.
            fullGameList.Add(new FullGameInfo("MonteCarlo", GameCode.MOCA, new StartAction(SetupFiveColumns), 0, 0, 0, 0, (sbyte)0, (sbyte)0, (sbyte)0, (sbyte)0, (sbyte)1, (sbyte)1, 3, 5));
            // New York is the only row that uses DealYukonLayout. It passes 3 reserve, 8
            // foundations and 8 columns, matching its three reserve piles.
            fullGameList.Add(new FullGameInfo("NewYork", GameCode.NEYO, new StartAction(DealYukonLayout), 3, 8, 8, 0, (sbyte)1, (sbyte)1, (sbyte)1, (sbyte)1, (sbyte)1, (sbyte)1, 1, 3, 5, 7, 8, 11));
            fullGameList.Add(new FullGameInfo("NumberTen", GameCode.NUTE, new StartAction(MasterDealBase), 0, 8, 10, 0, (sbyte)1, (sbyte)1, (sbyte)1, (sbyte)1, (sbyte)1, (sbyte)1, 1, 3, 5, 6, 8, 11));
            // SetupFourStacks starts only Osmosis and Peek, whose rows are identical apart from
            // name and GameCode.
            fullGameList.Add(new FullGameInfo("Osmosis", GameCode.OSMO, new StartAction(SetupFourStacks), 0, 4, 0, 4, (sbyte)1, (sbyte)1, (sbyte)1, (sbyte)1, (sbyte)1, (sbyte)1, 1, 4, 5, 6));
            fullGameList.Add(new FullGameInfo("Peek", GameCode.PEEK, new StartAction(SetupFourStacks), 0, 4, 0, 4, (sbyte)1, (sbyte)1, (sbyte)1, (sbyte)1, (sbyte)1, (sbyte)1, 1, 4, 5, 6));
            // Penguin is the only row that uses DealCanfieldLayout, with 4 foundations and 7
            // columns.
            fullGameList.Add(new FullGameInfo("Penguin", GameCode.PENG, new StartAction(DealCanfieldLayout), 0, 4, 7, 0, (sbyte)1, (sbyte)1, (sbyte)1, (sbyte)1, (sbyte)1, (sbyte)1, 1, 2, 3, 12));
            fullGameList.Add(new FullGameInfo("Perseverance", GameCode.PERS, new StartAction(BuildTableauLayout), 0, 4, 12, 0, (sbyte)1, (sbyte)1, (sbyte)1, (sbyte)1, (sbyte)1, (sbyte)1, 1, 3, 8, 12));
            // SetupPyramidLayout starts both Poker rows. They pass 25 tableau, matching their
            // 25-pile entries, and share ids 3 and 5.
            fullGameList.Add(new FullGameInfo("PokerShuffle", GameCode.POSH, new StartAction(SetupPyramidLayout), 0, 0, 25, 0, (sbyte)0, (sbyte)0, (sbyte)0, (sbyte)0, (sbyte)1, (sbyte)1, 3, 5));
            fullGameList.Add(new FullGameInfo("PokerSquare", GameCode.POSQ, new StartAction(SetupPyramidLayout), 0, 0, 25, 0, (sbyte)0, (sbyte)0, (sbyte)0, (sbyte)0, (sbyte)1, (sbyte)1, 3, 5));
            // Pyramid A passes 28 fans where Pyramid B passes 0; Tri-Peaks also passes 28. Both
            // Pyramid rows have ids 5 and 6.
            fullGameList.Add(new FullGameInfo("PyramidA", GameCode.PYRA, new StartAction(BuildStandardLayout), 0, 0, 0, 28, (sbyte)0, (sbyte)0, (sbyte)0, (sbyte)0, (sbyte)1, (sbyte)1, 5, 6));
            fullGameList.Add(new FullGameInfo("PyramidB", GameCode.PYRB, new StartAction(BuildStandardLayout), 0, 0, 0, 0, (sbyte)0, (sbyte)0, (sbyte)0, (sbyte)0, (sbyte)1, (sbyte)1, 5, 6));
            fullGameList.Add(new FullGameInfo("QueenofItaly", GameCode.QOIT, new StartAction(Spider1SuitDeal), 1, 8, 9, 0, (sbyte)0, (sbyte)0, (sbyte)0, (sbyte)0, (sbyte)1, (sbyte)1, 1, 3, 5, 6, 7, 10, 11));
            // Rouge et Noir is the only row that uses SetUpSpiderDeal. It passes 8 foundations and
            // 10 columns with the first four flags at 0.
            fullGameList.Add(new FullGameInfo("RougeetNoir", GameCode.RENO, new StartAction(SetUpSpiderDeal), 0, 8, 10, 0, (sbyte)0, (sbyte)0, (sbyte)0, (sbyte)0, (sbyte)1, (sbyte)1, 1, 3, 5, 11));
            fullGameList.Add(new FullGameInfo("RussianSolitaire", GameCode.RUSO, new StartAction(SetUpWasteDeal), 0, 4, 7, 0, (sbyte)1, (sbyte)1, (sbyte)1, (sbyte)1, (sbyte)1, (sbyte)1, 1, 3, 8, 12));
            fullGameList.Add(new FullGameInfo("Scorpion", GameCode.SCOR, new StartAction(LayoutAlternate), 0, 4, 7, 0, (sbyte)0, (sbyte)0, (sbyte)0, (sbyte)0, (sbyte)1, (sbyte)1, 3, 7, 12));
            fullGameList.Add(new FullGameInfo("ScorpionEasier", GameCode.SCR2, new StartAction(LayoutAlternate), 1, 0, 7, 0, (sbyte)0, (sbyte)0, (sbyte)0, (sbyte)0, (sbyte)1, (sbyte)1, 3, 7, 12));
            fullGameList.Add(new FullGameInfo("ScorpionII", GameCode.SCII, new StartAction(LayoutAlternate), 1, 0, 7, 0, (sbyte)0, (sbyte)0, (sbyte)0, (sbyte)0, (sbyte)1, (sbyte)1, 3, 7, 12));
            fullGameList.Add(new FullGameInfo("ScorpionIIEasier", GameCode.SCI2, new StartAction(LayoutAlternate), 1, 0, 7, 0, (sbyte)0, (sbyte)0, (sbyte)0, (sbyte)0, (sbyte)1, (sbyte)1, 3, 7, 12));
            fullGameList.Add(new FullGameInfo("SeaTowers", GameCode.SEAT, new StartAction(SetUpTableauGame), 0, 4, 10, 0, (sbyte)1, (sbyte)1, (sbyte)1, (sbyte)1, (sbyte)1, (sbyte)1, 1, 2, 3, 8, 12));
            // Shamrocks ends its ids with 17, where the other BuildLayout rows end with 12 or 18.
            fullGameList.Add(new FullGameInfo("Shamrocks", GameCode.SHAM, new StartAction(BuildLayout), 0, 4, 0, 18, (sbyte)1, (sbyte)1, (sbyte)1, (sbyte)1, (sbyte)1, (sbyte)1, 1, 4, 8, 17));
            // DealLayout starts 11 rows: both Simon rows, the four Spider rows, Spider Triple Deck
            // and the four Spiderette rows. Simon Jester passes 14 columns and Simple Simon 10.
            fullGameList.Add(new FullGameInfo("SimonJester", GameCode.SIMJ, new StartAction(DealLayout), 0, 0, 14, 0, (sbyte)0, (sbyte)0, (sbyte)0, (sbyte)0, (sbyte)1, (sbyte)1, 3, 16));
            fullGameList.Add(new FullGameInfo("SimpleSimon", GameCode.SIMO, new StartAction(DealLayout), 0, 0, 10, 0, (sbyte)0, (sbyte)0, (sbyte)0, (sbyte)0, (sbyte)1, (sbyte)1, 3, 16));
            fullGameList.Add(new FullGameInfo("SirTommy", GameCode.SIRT, new StartAction(MyLittleSecret), 0, 4, 4, 0, (sbyte)1, (sbyte)1, (sbyte)1, (sbyte)1, (sbyte)1, (sbyte)1, 1, 3, 5, 15));
            fullGameList.Add(new FullGameInfo("Spider", GameCode.SPID, new StartAction(DealLayout), 0, 0, 10, 0, (sbyte)0, (sbyte)0, (sbyte)0, (sbyte)0, (sbyte)1, (sbyte)1, 3, 5, 16));
            fullGameList.Add(new FullGameInfo("Spider3Suits", GameCode.SP3S, new StartAction(DealLayout), 0, 0, 10, 0, (sbyte)0, (sbyte)0, (sbyte)0, (sbyte)0, (sbyte)1, (sbyte)1, 3, 5, 16));
            fullGameList.Add(new FullGameInfo("Spider2Suits", GameCode.SP2S, new StartAction(DealLayout), 0, 0, 10, 0, (sbyte)0, (sbyte)0, (sbyte)0, (sbyte)0, (sbyte)1, (sbyte)1, 3, 5, 16));
            // Spider 1 Suit ends its ids with 12, where the other three Spider rows end with 16.
            fullGameList.Add(new FullGameInfo("Spider1Suit", GameCode.SP1S, new StartAction(DealLayout), 0, 0, 10, 0, (sbyte)0, (sbyte)0, (sbyte)0, (sbyte)0, (sbyte)1, (sbyte)1, 3, 5, 12));
            // Spider Trap is the only row that uses StartNewGameLayout. It passes 1 reserve, 4
            // foundations and 5 columns, and has the first four flags at 1.
            fullGameList.Add(new FullGameInfo("SpiderTrap", GameCode.SPTR, new StartAction(StartNewGameLayout), 1, 4, 5, 0, (sbyte)1, (sbyte)1, (sbyte)1, (sbyte)1, (sbyte)1, (sbyte)1, 1, 2, 3, 5, 7, 8, 16));
            fullGameList.Add(new FullGameInfo("SpiderTripleDeck", GameCode.SPTD, new StartAction(DealLayout), 0, 0, 12, 0, (sbyte)0, (sbyte)0, (sbyte)0, (sbyte)0, (sbyte)1, (sbyte)1, 3, 5, 16));
            fullGameList.Add(new FullGameInfo("Spiderette", GameCode.SPTT, new StartAction(DealLayout), 0, 0, 7, 0, (sbyte)0, (sbyte)0, (sbyte)0, (sbyte)0, (sbyte)1, (sbyte)1, 3, 5, 16));
            fullGameList.Add(new FullGameInfo("Spiderette3Suits", GameCode.SPT3, new StartAction(DealLayout), 0, 0, 7, 0, (sbyte)0, (sbyte)0, (sbyte)0, (sbyte)0, (sbyte)1, (sbyte)1, 3, 5, 16));
            fullGameList.Add(new FullGameInfo("Spiderette2Suits", GameCode.SPT2, new StartAction(DealLayout), 0, 0, 7, 0, (sbyte)0, (sbyte)0, (sbyte)0, (sbyte)0, (sbyte)1, (sbyte)1, 3, 5, 16));
            fullGameList.Add(new FullGameInfo("Spiderette1Suit", GameCode.SPT1, new StartAction(DealLayout), 0, 0, 7, 0, (sbyte)0, (sbyte)0, (sbyte)0, (sbyte)0, (sbyte)1, (sbyte)1, 3, 5, 16));
            // LayoutCellVariant starts only the two Crossing rows. They pass 9 and 11 columns and
            // share ids 2, 3, 5, 16.
            fullGameList.Add(new FullGameInfo("SpidersCrossing", GameCode.SPCO, new StartAction(LayoutCellVariant), 0, 0, 9, 0, (sbyte)0, (sbyte)0, (sbyte)0, (sbyte)0, (sbyte)1, (sbyte)1, 2, 3, 5, 16));
            fullGameList.Add(new FullGameInfo("SpidersCrossingTripleDeck", GameCode.SCTD, new StartAction(LayoutCellVariant), 0, 0, 11, 0, (sbyte)0, (sbyte)0, (sbyte)0, (sbyte)0, (sbyte)1, (sbyte)1, 2, 3, 5, 16));
            // Spiral is position 105, and its values match Accordion's row at position 0.
            fullGameList.Add(new FullGameInfo("Spiral", GameCode.SPIR, new StartAction(BuildPyramidLayout), 0, 0, 0, 0, (sbyte)1, (sbyte)1, (sbyte)1, (sbyte)1, (sbyte)1, (sbyte)1, 3));
            fullGameList.Add(new FullGameInfo("Steps", GameCode.STEP, new StartAction(SetUpKlondikeDeal), 0, 8, 7, 0, (sbyte)1, (sbyte)1, (sbyte)1, (sbyte)1, (sbyte)1, (sbyte)1, 1, 3, 5, 6, 8, 11));
            fullGameList.Add(new FullGameInfo("Stonewall", GameCode.STON, new StartAction(BuildFirstLayout), 1, 4, 7, 0, (sbyte)1, (sbyte)1, (sbyte)1, (sbyte)1, (sbyte)1, (sbyte)1, 1, 3, 7, 8, 11));
            // Strategy passes 8 columns, and its ids, 1, 3, 5, 8, are the only MyLittleSecret list
            // without 15.
            fullGameList.Add(new FullGameInfo("Strategy", GameCode.STRA, new StartAction(MyLittleSecret), 0, 4, 8, 0, (sbyte)1, (sbyte)1, (sbyte)1, (sbyte)1, (sbyte)1, (sbyte)1, 1, 3, 5, 8));
            fullGameList.Add(new FullGameInfo("Streets", GameCode.STRE, new StartAction(MasterDealBase), 0, 8, 10, 0, (sbyte)1, (sbyte)1, (sbyte)1, (sbyte)1, (sbyte)1, (sbyte)1, 1, 3, 5, 6, 8, 11));
            fullGameList.Add(new FullGameInfo("ThreeBlindMice", GameCode.TBMI, new StartAction(LayoutAlternate), 1, 0, 7, 0, (sbyte)0, (sbyte)0, (sbyte)0, (sbyte)0, (sbyte)1, (sbyte)1, 3, 7, 12));
            fullGameList.Add(new FullGameInfo("ThreeCell", GameCode.THCE, new StartAction(SetUpTableauGame), 0, 4, 8, 0, (sbyte)1, (sbyte)1, (sbyte)1, (sbyte)1, (sbyte)1, (sbyte)1, 1, 2, 3, 8, 11));
            fullGameList.Add(new FullGameInfo("ThreeShufflesandaDraw", GameCode.TSAD, new StartAction(BuildLayout), 0, 4, 0, 18, (sbyte)1, (sbyte)1, (sbyte)1, (sbyte)1, (sbyte)1, (sbyte)1, 1, 4, 8, 12));
            // Thumb and Pouch's last id, 14, appears in no other row.
            fullGameList.Add(new FullGameInfo("ThumbandPouch", GameCode.TAPO, new StartAction(SetupVariantLayout), 0, 4, 7, 0, (sbyte)1, (sbyte)1, (sbyte)1, (sbyte)1, (sbyte)1, (sbyte)1, 1, 3, 5, 6, 8, 14));
            // Tournament's row is identical to La Nivernaise's apart from name and GameCode.
            fullGameList.Add(new FullGameInfo("Tournament", GameCode.TOUR, new StartAction(SetUpVariantLayout), 0, 8, 6, 0, (sbyte)1, (sbyte)1, (sbyte)1, (sbyte)1, (sbyte)1, (sbyte)1, 1, 2, 3, 5, 8, 12));
            fullGameList.Add(new FullGameInfo("TriPeaksSolitaire", GameCode.TRPE, new StartAction(BuildStandardLayout), 0, 1, 0, 28, (sbyte)0, (sbyte)0, (sbyte)0, (sbyte)0, (sbyte)1, (sbyte)1, 1, 5, 17));
            fullGameList.Add(new FullGameInfo("TripleEasthaven", GameCode.TEHN, new StartAction(SetupVariantLayout), 0, 12, 12, 0, (sbyte)1, (sbyte)1, (sbyte)1, (sbyte)1, (sbyte)1, (sbyte)1, 1, 3, 5, 8, 11));
            fullGameList.Add(new FullGameInfo("TripleKlondike", GameCode.TRKL, new StartAction(SetupVariantLayout), 0, 12, 13, 0, (sbyte)1, (sbyte)1, (sbyte)1, (sbyte)1, (sbyte)1, (sbyte)1, 1, 3, 5, 6, 8, 11));
            fullGameList.Add(new FullGameInfo("TutsTomb", GameCode.TUTO, new StartAction(BuildStandardLayout), 0, 0, 0, 0, (sbyte)0, (sbyte)0, (sbyte)0, (sbyte)0, (sbyte)1, (sbyte)1, 5, 6));
            // Twenty is the only row that uses BuildSecondLayout. Its first count is 20 and its
            // tableau count is 0.
            fullGameList.Add(new FullGameInfo("Twenty", GameCode.TWEN, new StartAction(BuildSecondLayout), 20, 8, 0, 0, (sbyte)1, (sbyte)1, (sbyte)1, (sbyte)1, (sbyte)1, (sbyte)1, 1, 3, 5));
            fullGameList.Add(new FullGameInfo("Unlimited", GameCode.UNLI, new StartAction(SetUpKlondikeDeal), 0, 8, 7, 0, (sbyte)1, (sbyte)1, (sbyte)1, (sbyte)1, (sbyte)1, (sbyte)1, 1, 3, 5, 6, 8, 12));
            // Waning Moon is the only row that uses AcesUp2ADeal. It passes 8 foundations and 13
            // columns.
            fullGameList.Add(new FullGameInfo("WaningMoon", GameCode.WAMO, new StartAction(AcesUp2ADeal), 0, 8, 13, 0, (sbyte)1, (sbyte)1, (sbyte)1, (sbyte)1, (sbyte)1, (sbyte)1, 1, 3, 5, 6, 8, 12));
            fullGameList.Add(new FullGameInfo("Wasp", GameCode.WASP, new StartAction(LayoutAlternate), 1, 0, 7, 0, (sbyte)0, (sbyte)0, (sbyte)0, (sbyte)0, (sbyte)1, (sbyte)1, 3, 7, 12));
            fullGameList.Add(new FullGameInfo("Westcliff", GameCode.WCLF, new StartAction(SetupVariantLayout), 0, 4, 7, 0, (sbyte)1, (sbyte)1, (sbyte)1, (sbyte)1, (sbyte)1, (sbyte)1, 1, 3, 5, 6, 8, 11));
            // Yukon is position 124, the last row, matching the last variant appended to
            // gameInfos.
            fullGameList.Add(new FullGameInfo("Yukon", GameCode.YUKO, new StartAction(SetUpWasteDeal), 0, 4, 7, 0, (sbyte)1, (sbyte)1, (sbyte)1, (sbyte)1, (sbyte)1, (sbyte)1, 1, 3, 8, 11));
            // Rows are appended before the catalogue. When this method starts with both lists
            // empty, both end with the same 125 variants in the same order.
            if (gameInfos.Count == 0)
            {
                // gameInfos is empty here, so BuildGameList passes its own guard and appends every
                // variant.
                BuildGameList();
            }
        }
        #endregion BuildGameList
    }
}
