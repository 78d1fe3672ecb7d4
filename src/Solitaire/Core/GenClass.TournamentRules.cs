/*
 * Sets up several solitaire layouts, deals their cards, reacts to clicks and runs chained
 * automatic moves; it also keeps a saved list of unfinished games and draws the board. Each layout
 * method builds piles from positions laid out earlier in the same method. It registers a deal
 * callback, a drop handler and an autoplay callback. The deal callbacks fill Board.deal.Place with
 * a base code plus a pile index and set each card face up or down. Click handlers try helpers in a
 * fixed order and stop at the first that succeeds, while longer sequences start a gesture and
 * register the next method as its completion callback, so each step waits for the previous
 * animation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CardsCore;
using Hud;
using App;
using App.Friends;
using Microsoft.Xna.Framework;


namespace Solitaire.Core
{
    public partial class GenClass
    {
        /// <summary>
        /// Gives every card of the pending deal a place and facing. It returns false without
        /// changing anything when no deal is running, the deal is empty, or the deck holds fewer
        /// cards than the deal.
        /// </summary>
        public bool DealStandard(int Stock, int Foundations, sbyte click)
        {
            int index;
            int tableau = 0;
            Deal deal = Board.deal;
            DeckPile cards = Board.ruleSet;
            if (!Board.isDealing) return false;
            if (deal.Cards.Length <= 0) return false;
            if (cards.State.NumCards < deal.Cards.Length) return false;
            // All but the last cells-count cards go face down, round-robin, as code 200 plus a
            // counter that wraps at the tableau count. Example: with 52 cards, 4 cells and 7
            // tableaus, cards 0–47 cycle through 200..206, and card 7 goes back to 200.
            for (index = 0; index < deal.Cards.Length - Board.cells.GetCount(); index++)
            {
                deal.Place[index] = 200 + tableau;
                deal.Cards.GetCard(index).FaceUp = false;
                tableau++;
                if (tableau >= Board.tableaus.GetCount()) tableau = 0;
            }
            // The remaining cards go face up, one per cell, coded 100 plus their offset from the
            // first of them; in the example above, cards 48–51 get 100–103.
            for (index = deal.Cards.Length - Board.cells.GetCount(); index < deal.Cards.Length; index++)
            {
                deal.Place[index] = 100 + index - (deal.Cards.Length - Board.cells.GetCount());
                deal.Cards.GetCard(index).FaceUp = true;
            }
            return true;
        }
        /// <summary>
        /// Click handler that tries two helpers first. If CanStartFoundationRun then allows, it
        /// starts a chain: move the cell cards, then TryCollectWaste, then
        /// TryMoveKingToEmptyColumn, then TryRestockWaste, each started from the previous gesture's
        /// completion callback.
        /// </summary>
        public bool TryAutoMove2(sbyte Stock, bool area, sbyte click)
        {
            if (TryHandleClick(Stock, area, click, 200)) return true;
            if (TryPickUpSelection(Stock, area, click, 100)) return true;
            if (!CanStartFoundationRun(Stock, area, click)) return false;
            int count = -1;
            int total = 0;
            // total sums the cards across all cells; count ends as the index of the first
            // non-empty cell, or stays -1 when all cells are empty.
            for (int i = 0; i < Board.cells.GetCount(); i++)
            {
                if (Board.cells.GetGroup(i).State.NumCards > 0)
                {
                    total += Board.cells.GetGroup(i).State.NumCards;
                    if (count < 0) count = i;
                }
            }
            // With empty cells there is nothing to animate, so the chain jumps straight to
            // TryCollectWaste, but only if the deck still has cards; otherwise the click is not
            // handled.
            if (total <= 0)
            {
                if (Board.ruleSet.State.NumCards <= 0) return false;
                TryCollectWaste(0, 0, click);
                return true;
            }
            // The run of total cards starts at the first non-empty cell; TryCollectWaste runs only
            // when this gesture completes.
            gameHost.GetGestures().MoveTableauRun(total, count, count, true, true, true, 0.4f);
            gameHost.GetGestures().SetCompletionCallback(new MoveCallback(TryCollectWaste));
            return true;
        }
        /// <summary>
        /// Second chain step. With an empty deck it goes directly to the king search and returns
        /// that result. Otherwise it starts a waste-to-foundation gesture sized by the cell count
        /// and continues with TryMoveKingToEmptyColumn on completion.
        /// </summary>
        public bool TryCollectWaste(int Stock, int Foundations, sbyte click)
        {
            if (Board.ruleSet.State.NumCards <= 0) return TryMoveKingToEmptyColumn(Stock, Foundations, click);
            gameHost.GetGestures().MoveWasteToFoundationRun(Board.cells.GetCount(), 0, true, 0.5f);
            gameHost.GetGestures().SetCompletionCallback(new MoveCallback(TryMoveKingToEmptyColumn));
            return true;
        }
        /// <summary>
        /// Searches each tableau for a face-up run that starts at KingRank in the second face value
        /// and steps down by one, keeping the first face value, until it reaches 1; it then moves
        /// that run to the first empty foundation. EnsureTableausFaceUp runs first and gets this
        /// method as the callback to resume with. The method always returns false.
        /// </summary>
        public bool TryMoveKingToEmptyColumn(int Stock, int Foundations, sbyte click)
        {
            if (!EnsureTableausFaceUp(new MoveCallback(TryMoveKingToEmptyColumn))) return false;
            for (int i = 0; i < Board.tableaus.GetCount(); i++)
            {
                CardGroup tableau = Board.tableaus.GetGroup(i);
                // begin and start hold the first and second face values of the card that opened
                // the current run. current holds the second value of the run's latest card, or -1
                // while no run is open.
                short begin = -1;
                short start = -1;
                short current = -1;
                for (int j = 0; j < tableau.State.NumCards; j++)
                {
                    if (begin < 0)
                    {
                        if (tableau.GetCardAt(j).FaceUp2)
                        {
                            GetCardFaceValues(tableau.GetCardAt(j), false, out begin, out start);
                            // Only a card whose second value equals KingRank can open a run; any
                            // other face-up card is passed over while no run is open.
                            if (start == KingRank)
                            {
                                current = start;
                            }
                            else
                            {
                                begin = -1;
                                start = -1;
                            }
                        }
                    }
                    else
                    {
                        if (tableau.GetCardAt(j).FaceUp2)
                        {
                            short ib;
                            GetCardFaceValues(tableau.GetCardAt(j), false, out ib, out start);
                            // A run continues only with a card of the same first value whose
                            // second value is exactly one lower; a complete run leaves current at
                            // 1.
                            if (ib == begin && start == current - 1)
                            {
                                current = start;
                            }
                            else
                            {
                                begin = -1;
                                start = -1;
                                current = -1;
                                // The card that broke the run is examined again with no run open,
                                // so it can open a new run if it is itself a KingRank card.
                                j--;
                            }
                        }
                        else
                        {
                            // A face-down card inside a run closes it, and scanning continues past
                            // it.
                            begin = -1;
                            start = -1;
                            current = -1;
                        }
                    }
                }
                // current is 1 only if the run still open at the end of the column came all the
                // way down. A run that reached 1 and was then broken has been reset, so it does
                // not count.
                if (current == 1)
                {
                    int emptyFoundation = -1;
                    // Setting k to 1000 ends the loop, so emptyFoundation is the lowest-index
                    // empty foundation.
                    for (int k = 0; k < Board.foundations.GetCount(); k++)
                    {
                        if (Board.foundations.GetGroup(k).State.NumCards == 0)
                        {
                            emptyFoundation = k;
                            k = 1000;
                        }
                    }
                    // The move takes KingRank cards, so the column must hold at least that many.
                    // With no empty foundation, the search stops and reports an internal error.
                    if (emptyFoundation == -1 || tableau.State.NumCards < KingRank)
                    {
                        Log2.ReportInternalError(null);
                        return false;
                    }
                    // Only one run moves per pass; TryRestockWaste runs when this gesture ends and
                    // decides whether to search again.
                    gameHost.GetGestures().MoveWasteToTableau(KingRank, i, emptyFoundation, 0.6f, true);
                    gameHost.GetGestures().SetCompletionCallback(new MoveCallback(TryRestockWaste));
                    return false;
                }
                ValidateBoardState();
            }
            return false;
        }
        /// <summary>
        /// Final chain step. Once the last foundation holds any cards, the board is locked and true
        /// is returned. Otherwise another king search runs, which can loop back here through its
        /// completion callback.
        /// </summary>
        public bool TryRestockWaste(int n1, int n2, sbyte click)
        {
            if (Board.foundations.GetCount() > 0 && Board.foundations.GetGroup(Board.foundations.GetCount() - 1).State.NumCards > 0)
            {
                LockBoard();
                return true;
            }
            TryMoveKingToEmptyColumn(0, 0, click);
            return false;
        }
        /// <summary>
        /// Builds a 52-card layout with five tableaus, four foundations, a deck, one cell and one
        /// reserve, and registers its deal, drop, pickup and autoplay callbacks. The two rules are
        /// taken by ref, so the assignments below change Board.vars in place.
        /// </summary>
        public void StartNewGameLayout()
        {
            ref SelectionRule sr2 = ref Board.vars.SelPickupRule;
            ref SelectionRule sr = ref Board.vars.SelDropRule;

            #region Place fields

            SetCardScale(GetCardScaleOrDefault(), GetCardScaleValue());

            #endregion

            #region Create table

            ClearDealHooks();

            #endregion

            #region Setup stock, card appearance and custom methods

            // 25 cards are dealt with DealType.LastCardsFaceUp and placed by DealTableauForward.
            SetUpDeck(52, 25, DealType.LastCardsFaceUp, 1f);
            SetDealSetupCallback(new MoveCallback(DealTableauForward));
            SetDropCallback(new DropCallback(TryPlayCardAnywhere));
            SetPickupCallback(new PickupCallback(CanPlaceOnReserve));
            SetAutoPlayCallback(new MoveCallback(TryAutoplay));

            #endregion

            #region Setup move settings

            sr2.FoundationRule = 8;
            sr2.TableauRule = 2;
            sr2.CellRule = 8;
            sr2.ReserveRule = 2;

            sr.FoundationRule = FoundationBase;
            sr.TableauRule = 6;
            sr.TableauSpaceRule = 0;
            sr.CellRule = 8;
            sr.ReserveRule = 2;

            Board.vars.TableauShowSpaces = true;

            #endregion

            #region Create foundations

            // Tableaus are laid out first because later positions are measured from them:
            // foundations from tableau 3, deck and cell from tableau 0, and the reserve from
            // tableau 4. This count must therefore stay at five or more.
            LayoutTableaus(5, 0, Geometry.PileRowBelowY, GetScaledX(0), true, null);

            #endregion

            #region Create tableaux

            // The four foundations start one scaled step left of tableau 3's X, on the upper pile
            // row.
            LayoutFoundations(4, KingRank, Board.tableaus.GetGroup(3).State.Pos.X - GetScaledX(1),
                Geometry.PileRowY, GetScaledX(2), 0.0f, 0, 1, Cards.Rank.AceLow);

            #endregion

            #region Create waste and reserve

            float reserveX = GetScaledX(3);
            // The deck takes foundation 0's Y and the cell takes tableau 0's Y, both a scaled step
            // left of tableau 0; the reserve sits the same distance right of tableau 4.
            LayoutDeck(Board.tableaus.GetGroup(0).State.Pos.X - reserveX, Board.foundations.GetGroup(0).State.Pos.Y, 2, false);
            LayoutCellRow(1, Board.tableaus.GetGroup(0).State.Pos.X - reserveX, Board.tableaus.GetGroup(0).State.Pos.Y, 0.0f, 0.0f, false);
            SetReserveOptions(1, true, true, false, false);
            LayoutSingleReserve(Board.tableaus.GetGroup(4).State.Pos.X + reserveX, Board.tableaus.GetGroup(0).State.Pos.Y, 3);

            #endregion

            #region Create texts

            ShowPileSpaces();

            #endregion
        }
        /// <summary>
        /// Deals to codes 200–203 as stacks of 8, 6, 4 and 2 cards (indexes 0–7, 8–13, 14–17 and
        /// 18–19), all face down, then turns the last card of each stack face up. It returns false
        /// under the same three conditions as DealStandard.
        /// </summary>
        public bool DealEightStacksLayout(int Stock, int Foundations, sbyte click)
        {
            Deal deal = Board.deal;
            if (!Board.isDealing) return false;
            if (deal.Cards.Length <= 0) return false;
            if (Board.ruleSet.State.NumCards < deal.Cards.Length) return false;
            int i;
            for (i = 0; i < 8; i++)
            {
                deal.Place[i] = 200;
                deal.Cards.GetCard(i).FaceUp = false;
            }
            for (i = 8; i < 14; i++)
            {
                deal.Place[i] = 201;
                deal.Cards.GetCard(i).FaceUp = false;
            }
            for (i = 14; i < 18; i++)
            {
                deal.Place[i] = 202;
                deal.Cards.GetCard(i).FaceUp = false;
            }
            for (i = 18; i < 20; i++)
            {
                deal.Place[i] = 203;
                deal.Cards.GetCard(i).FaceUp = false;
            }
            // These are the last indexes of the four stacks and must change with the loop bounds
            // if the stack sizes change.
            deal.Cards.GetCard(7).FaceUp = true;
            deal.Cards.GetCard(13).FaceUp = true;
            deal.Cards.GetCard(17).FaceUp = true;
            deal.Cards.GetCard(19).FaceUp = true;
            return true;
        }
        /// <summary>
        /// Drop handler for the 52-card layout, trying the helpers in the order shown. If none
        /// succeeds, CanStartFoundationRun allows, and the deck has cards, it fans out five cards
        /// and then runs TryAutoplay.
        /// </summary>
        public bool TryPlayCardAnywhere(sbyte Stock, bool area, sbyte click)
        {
            if (TryHandleClick(Stock, area, click, 200)) return true;
            if (TryHandleClick(Stock, area, click, 100)) return true;
            if (TryPickUpSelection(Stock, area, click, 600)) return true;
            if (DropSelection(Stock, area, click, 600, false) > 0) return true;
            if (TryHandleClick(Stock, area, click, 10)) return true;
            if (CanStartFoundationRun(Stock, area, click))
            {
                if (Board.ruleSet.State.NumCards > 0)
                {
                    gameHost.GetGestures().MoveWasteFanOut(5, 0, 1, 0.5f);
                    gameHost.GetGestures().SetCompletionCallback(new MoveCallback(TryAutoplay));
                    return true;
                }
                else return false;
            }
            return false;
        }
        /// <summary>
        /// Pickup check. Anything outside section 600 may be picked up; for section 600, the picked
        /// cards plus those already in reserve 0 must not exceed 3. Example: with 2 cards in
        /// reserve 0, picking 1 gives 3 and is allowed, while picking 2 gives 4 and is refused.
        /// </summary>
        public bool CanPlaceOnReserve(short Template, sbyte Column)
        {
            if (GetPlaceSection(Template) != 600) return true;
            if (GetPickupCount(Column) + Board.reserves.GetGroup(0).State.NumCards <= 3) return true;
            return false;
        }
        public void ResetLayout()
        {
            SetUpVariantLayout();
        }
        /// <summary>
        /// Builds the 104-card layout used by ModeZeta, ModeEpsilon and ModeEta. It creates eight
        /// foundations in two groups, eight reserves mirrored about X = 0, a row of tableaus and
        /// the deck. ResetLayout and ReloadLayout2 both rebuild through this method.
        /// </summary>
        public void SetUpVariantLayout()
        {
            ref SelectionRule sr2 = ref Board.vars.SelPickupRule;
            ref SelectionRule sr = ref Board.vars.SelDropRule;

            #region Place fields

            SetCardScale(GetCardScaleOrDefault(), GetCardScaleValue());

            #endregion

            #region Create table

            ClearDealHooks();

            #endregion

            #region Setup stock

            // rows is the tableau count and columns the cards per tableau. The SetUpDeck count is
            // 8 * extra + rows * columns: 8 + 6 * 4 = 32 normally, and 8 + 8 * 4 = 40 in
            // ModeEpsilon. With DealFaceUpLayout, that is eight reserve cards plus four per
            // tableau.
            short rows = 6;
            short columns = 4;
            short extra = 1;
            if (variant == ModeEpsilon) rows = 8;
            SetUpDeck(104, (short)(8 * extra + rows * columns), DealType.AllCardsFaceUp, 0.5f);
            SetDealSetupCallback(new MoveCallback(DealFaceUpLayout));
            // After the deal, TryDealFromStock makes sure an AceLow or King shows on a reserve
            // top.
            SetPostDealCallback(new MoveCallback(TryDealFromStock));
            SetDropCallback(new DropCallback(TryDropOnTableau2));
            SetAutoPlayCallback(new MoveCallback(TryFillEmptyColumn));

            #endregion

            #region Setup move settings

            sr2.TableauRule = 8;
            sr2.ReserveRule = 8;

            // ModeEpsilon uses tableau drop rule 4; the other variants use 16.
            if (variant == ModeEpsilon) sr.TableauRule = 4;
            else sr.TableauRule = 16;

            sr.TableauSpaceRule = 19;
            sr.ReserveRule = 8;
            sr.FoundationRule = 13;

            #endregion

            #region Create foundations

            LayoutFoundations(8, KingRank, GetScaledX(0), Geometry.PileRowY, GetScaledX(1), 0.0f, 1, 2, Cards.Rank.AceLow);

            #endregion

            #region Create tableaux

            // The first four foundations move left and the last four move right by GetXValue(2)
            // card widths. LayoutCards runs afterwards so the cards follow their moved piles.
            float shift = GetXValue(2) * layout.CardWidth;

            for (int i = 0; i < 4; i++)
                Board.foundations.GetGroup(i).State.Pos.X -= shift;
            for (int i = 4; i < 8; i++)
                Board.foundations.GetGroup(i).State.Pos.X += shift;
            for (int i = 0; i < 8; i++)
                Board.foundations.GetGroup(i).LayoutCards();

            gameHost.GetCardLoader().ApplyRankToSpace(Cards.Rank.AceLow, 10);
            gameHost.GetCardLoader().ApplyRankToSpace(Cards.Rank.King, 11);

            // feb stays null except in ModeZeta and ModeEta, where LayoutTableaus gets 16 as its
            // last argument.
            short? feb = null;
            if (variant == ModeZeta || variant == ModeEta)
                feb = 16;

            LayoutTableaus(rows, 0, Geometry.PileRowBelowY, GetScaledX(3), true, feb);

            // In ModeEta, each tableau is re-aligned as a stacked pile.
            if (variant == ModeEta)
            {
                for (int i = 0; i < rows; i++)
                {
                    Board.tableaus.GetGroup(i).AlignCards(CardGroup.AlignType.Stacked, 52, 0.0f, 0.0f, 0.0f, 0.0f);
                }
            }

            SetReserveOptions(1, false, true, true, false);

            #endregion

            #region Create stock

            // Eight reserves are laid out at a negative X. Reserves 4–7 are then placed at the
            // mirror images of reserves 0–3 (X negated, same Y) and re-laid out so their cards
            // follow.
            LayoutReserves(8, -GetScaledX(4), Board.tableaus.GetGroup(0).State.Pos.Y, 0.0f, GetScaledY(0), false, 1);
            for (int i = 4; i < 8; i++)
            {
                Board.reserves.GetGroup(i).State.Pos.X = -Board.reserves.GetGroup(i - 4).State.Pos.X;
                Board.reserves.GetGroup(i).State.Pos.Y = Board.reserves.GetGroup(i - 4).State.Pos.Y;
                Board.reserves.GetGroup(i).LayoutCards();
            }
            sbyte foundations = 1;
            if (variant == ModeEpsilon) foundations = 2;
            LayoutDeck(-GetScaledX(5), Geometry.PileRowY, foundations, false);

            #endregion

            // Outside ModeEpsilon, CVar1 is set to 2; TryDropOnTableau2 checks CVar1 > 0 before
            // calling TryRecycleWaste when the deck is empty.
            if (variant != ModeEpsilon)
            {
                Board.vars.CVar1 = 2;
                UpdateRuleHighlights(true);
            }


            #region Create texts

            ShowPileSpaces();

            #endregion
        }
        /// <summary>
        /// The first eight cards go round-robin to the reserves (600 plus the index modulo the
        /// reserve count), and the rest go round-robin to the tableaus, all face up. Example: 32
        /// cards with 8 reserves and 6 tableaus give one card per reserve, then 24 cards at four
        /// per tableau. With no reserves, every card goes to the tableaus.
        /// </summary>
        public bool DealFaceUpLayout(int Stock, int Foundations, sbyte click)
        {
            Deal deal = Board.deal;

            int foundationIndex = 0;
            for (int i = 0; i < deal.Cards.Length; i++)
            {
                if (i < 8 && Board.reserves.GetCount() > 0)
                {
                    deal.Place[i] = 600 + i % Board.reserves.GetCount();
                    deal.Cards.GetCard(i).FaceUp = true;
                }
                else
                {
                    deal.Place[i] = 200 + foundationIndex;
                    deal.Cards.GetCard(i).FaceUp = true;
                    foundationIndex++;
                    if (foundationIndex >= Board.tableaus.GetCount())
                        foundationIndex = 0;
                }
            }
            return true;
        }
        /// <summary>
        /// Post-deal step. If no reserve shows an AceLow or King on top, the first such card found
        /// in the tableaus exchanges its data with reserve 0's first card; then moveCallback4 is
        /// invoked if set. A positive click, no running deal or an empty deck is reported as an
        /// internal error. The method always returns false.
        /// </summary>
        public bool TryDealFromStock(int Stock, int Foundations, sbyte click)
        {
            if (click > 0)
            {
                Log2.ReportInternalError(null);
                return false;
            }
            DeckPile cards = Board.ruleSet;
            if (!Board.isDealing || cards.State.NumCards <= 0)
            {
                Log2.ReportInternalError(null);
                return false;
            }
            bool found = false;
            for (int i = 0; i < Board.reserves.GetCount(); i++)
            {
                Card top = Board.reserves.GetGroup(i).GetTopCard(true);
                if (top != null)
                {
                    if ((top.GetRank() == Cards.Rank.AceLow || top.GetRank() == Cards.Rank.King))
                    {
                        found = true;
                        // Moving i past the count ends the search at the first qualifying reserve
                        // top.
                        i = Board.reserves.GetCount();
                    }
                }
            }
            if (!found)
            {
                for (int j = 0; j < Board.tableaus.GetCount(); j++)
                {
                    CardGroup tableau = Board.tableaus.GetGroup(j);
                    for (int l = 0; l < tableau.GetNumCards(); l++)
                    {
                        Card card = tableau.GetCardAt(l);
                        if (card != null)
                        {
                            if (card.GetRank() == Cards.Rank.AceLow || card.GetRank() == Cards.Rank.King)
                            {
                                Card reserveCard = Board.reserves.GetGroup(0).GetCardAt(0);
                                if (reserveCard != null)
                                {
                                    // Both cards are snapshotted before either is loaded, so the
                                    // second load still uses the first card's original data. The
                                    // two Card objects stay where they are and exchange their Tiny
                                    // data.
                                    Card.Tiny cardTiny = Cards.ToTiny(card);
                                    Card.Tiny reserveTiny = Cards.ToTiny(reserveCard);
                                    card.LoadTiny(in reserveTiny);
                                    reserveCard.LoadTiny(in cardTiny);
                                    // Both loop variables are pushed past their bounds so that
                                    // only one exchange happens; ReapplyLayout then lays the piles
                                    // out again.
                                    j = Board.tableaus.GetCount();
                                    l = tableau.GetNumCards();
                                    ReapplyLayout(false);
                                }
                            }
                        }
                    }
                }
            }

            AutoplayContext.moveCallback4?.Invoke(0, 0, click);

            return false;
        }
        /// <summary>
        /// Drop handler for the 104-card layout, where only ModeEpsilon lets a selection drop
        /// through code 200. When CanStartFoundationRun allows and the deck is empty, it returns
        /// true, except outside ModeEpsilon with CVar1 &gt; 0, where TryRecycleWaste decides. A
        /// non-empty deck deals cards out instead.
        /// </summary>
        public bool TryDropOnTableau2(sbyte Stock, bool area, sbyte click)
        {
            if (TryPickUpSelection(Stock, area, click, 200)) return true;
            if (variant == ModeEpsilon && DropSelection(Stock, area, click, 200, false) > 0) return true;
            if (TryHandleClick(Stock, area, click, 600)) return true;
            if (TryHandleClick(Stock, area, click, 10)) return true;
            if (CanStartFoundationRun(Stock, area, click))
            {
                if (Board.ruleSet.GetNumCards() <= 0)
                {
                    if (variant == ModeEpsilon)
                        return true;
                    else
                        if (Board.vars.CVar1 > 0)
                            return TryRecycleWaste(Stock, area, click);
                        else
                            return true;
                }
                // The deal gives up to four cards per tableau, capped by the deck size: 6 tableaus
                // allow 24, but a 10-card deck gives 10.
                int max = Board.tableaus.GetCount() * 4;
                if (Board.ruleSet.GetNumCards() < max) max = Board.ruleSet.GetNumCards();
                gameHost.GetGestures().MoveWasteFanOut(max, 0, 4, 0.1f);
                gameHost.GetGestures().SetCompletionCallback(AutoplayContext.moveCallback4);

                return true;
            }
            return false;
        }
        /// <summary>
        /// Autoplay callback. While the deck has cards, the first empty tableau gets up to four
        /// cards, moveCallback4 runs when the gesture ends, and false is returned. With no empty
        /// tableau or an empty deck, TryAutoplay decides.
        /// </summary>
        public bool TryFillEmptyColumn(int Stock, int Foundations, sbyte click)
        {
            if (Board.ruleSet.GetNumCards() > 0)
            {
                for (int i = 0; i < Board.tableaus.GetCount(); i++)
                {
                    if (Board.tableaus.GetGroup(i).GetNumCards() == 0)
                    {
                        int max = 4;
                        if (Board.ruleSet.GetNumCards() < max)
                            max = Board.ruleSet.GetNumCards();
                        gameHost.GetGestures().MoveWasteFanOut(max, i, 0, 0.3f);
                        gameHost.GetGestures().SetCompletionCallback(AutoplayContext.moveCallback4);
                        return false;
                    }
                }
            }
            return TryAutoplay(Stock, Foundations, click);
        }
        public void ReloadLayout2()
        {
            SetUpVariantLayout();
        }
        /// <summary>
        /// Tells whether the given variant, or the current one when gc is negative, is ModeZeta,
        /// ModeEpsilon or ModeEta. A value that is still negative is reported as an internal error.
        /// </summary>
        public bool IsSupportedVariant(int gc = -1)
        {
            if (gc < 0) gc = variant;
            if (gc < 0)
            {
                Log2.ReportInternalError(null);
                return false;
            }
            if (gc == ModeZeta) return true;
            if (gc == ModeEpsilon) return true;
            if (gc == ModeEta) return true;
            return false;
        }
        /// <summary>
        /// Builds a second 104-card layout: two columns of four foundations, eight tableaus and
        /// eight reserves, and the deck, with 40 cards dealt by DealTwoRowsLayout.
        /// </summary>
        public void SetUpSingleStackLayout()
        {
            ref SelectionRule sr2 = ref Board.vars.SelPickupRule;
            ref SelectionRule sr = ref Board.vars.SelDropRule;

            #region Place fields

            SetCardScale(GetCardScaleOrDefault(), GetCardScaleValue());

            #endregion

            #region Create table

            ClearDealHooks();

            #endregion

            #region Setup stock

            SetUpDeck(104, 40, DealType.AllCardsFaceUp, 0.5f);
            SetDealSetupCallback(new MoveCallback(DealTwoRowsLayout));
            SetDropCallback(new DropCallback(TryDropOnWaste2));
            SetAutoPlayCallback(new MoveCallback(TryAutoplay));

            #endregion

            #region Setup move settings

            sr2.TableauRule = 8;
            sr2.ReserveRule = 8;

            sr.TableauRule = 1;
            sr.TableauSpaceRule = 8;
            sr.ReserveRule = 16;
            sr.FoundationRule = 10;

            #endregion

            #region Create foundations

            LayoutFoundations(8, KingRank, GetScaledX(0), Geometry.PileRowY - GetScaledY(0),
                0.0f, GetScaledY(1), 0, 1, Cards.Rank.AceLow);

            // Foundations 4–7 keep the Y of foundations 0–3 and sit (1 + GetXValue(1)) card widths
            // to their right, giving two columns of four.
            for (int i = 4; i < 8; i++)
            {
                Board.foundations.GetGroup(i).State.Pos.X = Board.foundations.GetGroup(i - 4).State.Pos.X + layout.CardWidth
                    * (1.0f + GetXValue(1));
                Board.foundations.GetGroup(i).State.Pos.Y = Board.foundations.GetGroup(i - 4).State.Pos.Y;
                Board.foundations.GetGroup(i).LayoutCards();
            }

            gameHost.GetCardLoader().ApplyRankToSpace(Cards.Rank.AceLow, 10);

            Board.vars.TableauShowSpaces = true;

            #endregion

            #region Create tableaux

            LayoutTableaus(8, GetScaledX(2), Geometry.PileRowY - GetScaledY(2), GetScaledX(3), true, 14);
            SetReserveOptions(1, true, false, false, false);

            LayoutReserves(8, GetScaledX(2), -GetScaledY(3), GetScaledX(3), 0.0f, true, 13);

            // Each tableau's render limit is set 0.3 card heights past reserve 0's Y.
            for (int i = 0; i < 8; i++)
            {
                Board.tableaus.GetGroup(i).SetMaxRenderY(Board.reserves.GetGroup(0).State.Pos.Y + layout.CardHeight * 0.3f);
            }

            #endregion

            #region Create stock

            LayoutDeck(GetScaledX(4), -GetScaledY(4), 2, false);

            #endregion

            #region Create texts

            ShowPileSpaces();

            #endregion
        }
        /// <summary>
        /// Cards 0–7 go to the tableaus (200 plus the index modulo the tableau count), and the rest
        /// go to the reserves (600 plus the index modulo the reserve count), all face up. The count
        /// check comes first because either modulo would throw on zero. Example: with 40 cards and
        /// 8 reserves, card 8 goes to 600 and card 15 to 607, four cards per reserve.
        /// </summary>
        public bool DealTwoRowsLayout(int Stock, int Foundations, sbyte click)
        {
            Deal deal = Board.deal;

            if (Board.tableaus.GetCount() <= 0 || Board.reserves.GetCount() <= 0)
            {
                Log2.ReportInternalError(null);
                return false;
            }

            for (int i = 0; i < deal.Cards.Length; i++)
            {
                if (i < 8)
                {
                    deal.Place[i] = 200 + i % Board.tableaus.GetCount();
                    deal.Cards.GetCard(i).FaceUp = true;
                }
                else
                {
                    deal.Place[i] = 600 + i % Board.reserves.GetCount();
                    deal.Cards.GetCard(i).FaceUp = true;
                }
            }

            return true;
        }
        /// <summary>
        /// After the click, pickup and drop helpers, a foundation-run start deals up to four cards
        /// per reserve, capped by the deck, and runs moveCallback4 afterwards. An empty deck still
        /// returns true, so the click counts as handled.
        /// </summary>
        public bool TryDropOnWaste2(sbyte Stock, bool area, sbyte click)
        {
            if (TryHandleClick(Stock, area, click, 200)) return true;
            if (TryPickUpSelection(Stock, area, click, 600)) return true;
            if (DropSelection(Stock, area, click, 10, false) > 0) return true;
            if (CanStartFoundationRun(Stock, area, click))
            {
                if (Board.ruleSet.GetNumCards() <= 0) return true;
                int max = Board.reserves.GetCount() * 4;
                if (Board.ruleSet.GetNumCards() < max) max = Board.ruleSet.GetNumCards();
                gameHost.GetGestures().MoveWasteToReserves(max, 0, 4, 0.1f);
                gameHost.GetGestures().SetCompletionCallback(AutoplayContext.moveCallback4);
                return true;
            }
            return false;
        }

        /// <summary>
        /// S is passed through to GetAppDataFilePath: saving passes true and loading passes false.
        /// </summary>
        private string GetSaveFilePath(bool S = false)
        {
            return boardView.GetAppDataFilePath("SavedGames", "Summary.dat", S);
        }
        /// <summary>
        /// Returns the saved list of unfinished games, or null. A file that cannot be read, has a
        /// version other than 7.2f, or has no game list is deleted, so the next save starts a fresh
        /// list.
        /// </summary>
        private OngoingGames LoadOngoingGames()
        {
            string path = GetSaveFilePath(false);
            if (!DataFile.FileExists(path, false)) return null;

            OngoingGames games = boardView.Session.TryReadObjectFromFile<OngoingGames>(path, out bool ok);
            if (!ok || games == null)
            {
                DataFile.DeleteFile(path, true); return null;
            }
            if (games.Version != 7.2f)
            {
                Log2.ErrorRaw($"Bad version {games.Version} in file.");
                DataFile.DeleteFile(path, true); return null;
            }
            if (games.Games == null)
            {
                Log2.ReportInternalError(null);
                DataFile.DeleteFile(path, true); return null;
            }

            return games;
        }
        /// <summary>
        /// Appends the current game code and shuffle seed, starting a new 7.2f list when none
        /// loads, and saves it encrypted. Seeded games are never recorded. The same game can be
        /// appended more than once, and RemoveOngoingGame removes every copy.
        /// </summary>
        internal bool SaveOngoingGame()
        {
            if (Board.vars.GameStartedWithSeed) return false;
            OngoingGames games = LoadOngoingGames();
            if (games == null) games = new OngoingGames()
            { Version = 7.2f, Games = new List<OngoingGame>() };
            OngoingGame game = new OngoingGame()
            { GameCode = GetCurrentGameCode(), GameSeed = Board.vars.ShuffleSeed };
            games.Games.Add(game);
            if (!boardView.Session.SaveEncryptedObject(GetSaveFilePath(true), games)) return false;
            return true;
        }
        internal bool RemoveOngoingGame()
        {
            if (Board.vars.GameStartedWithSeed) return false;
            OngoingGames games = LoadOngoingGames();
            if (games == null)
            {
                Log2.Error("No data.");
                return false;
            }

            GameCode code = GetCurrentGameCode();

            int removed = 0;
            bool found;
            // Each removal shifts later entries down, so the scan restarts from index 0 after
            // every hit until a full pass finds nothing; two duplicate entries give removed = 2.
            do
            {
                found = false;
                for (int i = 0; i < games.Games.Count; i++)
                {
                    if (games.Games[i].GameCode == code
                        && games.Games[i].GameSeed == Board.vars.ShuffleSeed)
                    {
                        games.Games.RemoveAt(i);
                        removed++;
                        found = true;
                        break;
                    }
                }
            } while (found);
            // Nothing is written when no entry matched.
            if (removed == 0)
            {
                Log2.WarnRaw($"OG> None: {code}");
                return false;
            }

            if (!boardView.Session.SaveEncryptedObject(GetSaveFilePath(true), games)) return false;
            return true;
        }
        /// <summary>
        /// True when a saved entry exists that GameStillAvailable accepts; seeded games and a
        /// missing or invalid file give false.
        /// </summary>
        private bool HasOngoingGame()
        {
            if (Board.vars.GameStartedWithSeed) return false;
            OngoingGames games = LoadOngoingGames();
            if (games == null) return false;
            if (games.Games == null) return false;
            OngoingGame game = games.Games.Where((entry) => GameStillAvailable(entry)).FirstOrDefault();
            return game != null;
        }
        /// <summary>
        /// Draws in a fixed order: deck, deck count, waste, cells, foundations, fans, tableaus,
        /// reserves, then the selection last. Nothing is drawn while Board.isDealing is false.
        /// </summary>
        public void RenderBoard()
        {
            if (!Board.isDealing) return;
            if (Board.vars.ShowDeck)
            {
                cardFactory.DrawPile(Board.ruleSet);
                // The count appears only when enabled in the options, the deck has cards, and its
                // card 0 is not face up.
                if (gameHost.GetOptions(false).Misc.ShowDeckNumCards
                    && Board.ruleSet.State.NumCards > 0
                    && !Board.ruleSet.GetCardAt(0).FaceUp2)
                {
                    // The label is re-keyed only when the count differs from the cached
                    // lastDeckCount.
                    if (Board.ruleSet.State.NumCards != lastDeckCount)
                    {
                        deckCountLabel.ChangeKey(Board.ruleSet.State.NumCards.ToString());
                        lastDeckCount = Board.ruleSet.State.NumCards;
                    }
                    // The card batch is ended around DrawDeckCount, which draws through the
                    // display, and begun again for the piles that follow.
                    cardFactory.EndDraw();
                    DrawDeckCount(Board.ruleSet, deckCountLabel);
                    cardFactory.BeginDraw();
                }
            }
            if (Board.vars.ShowWaste)
            {
                cardFactory.DrawPile(Board.rules);
            }
            for (int i = 0; i < Board.cells.GetCount(); i++)
            {
                cardFactory.DrawPile(Board.cells.GetGroup(i));
            }
            for (int i = 0; i < Board.foundations.GetCount(); i++)
            {
                cardFactory.DrawPile(Board.foundations.GetGroup(i));
            }
            for (int i = 0; i < Board.fans.GetCount(); i++)
            {
                cardFactory.DrawPile(Board.fans.GetGroup(i));
            }
            for (int i = 0; i < Board.tableaus.GetCount(); i++)
            {
                cardFactory.DrawPile(Board.tableaus.GetGroup(i));
            }
            if (Board.vars.ShowReserve > 0)
            {
                for (int i = 0; i < Board.reserves.GetCount(); i++)
                {
                    cardFactory.DrawPile(Board.reserves.GetGroup(i));
                }
            }
            // On a phone or tablet during a scroll, the selection group is shifted by dragOffset
            // (with Y subtracted), drawn with DrawGroup, shifted back, and then drawn as a pile.
            // The shift must be undone before the pile draw so the stored position is unchanged.
            if (PlatformDetector.IsPhoneOrTablet() && accumulatedScroll > 0)
            {
                Board.selection.cardGroup.State.Pos.X += dragOffset.X;
                Board.selection.cardGroup.State.Pos.Y -= dragOffset.Y;
                Board.selection.cardGroup.UpdateTransform();
                cardFactory.DrawGroup(Board.selection.cardGroup);
                Board.selection.cardGroup.State.Pos.X -= dragOffset.X;
                Board.selection.cardGroup.State.Pos.Y += dragOffset.Y;
                Board.selection.cardGroup.UpdateTransform();
                cardFactory.DrawPile(Board.selection.cardGroup);
            }
            else
            {
                // Elsewhere, the group is drawn once shifted by +1.0 in X and -1.5 in Y and then
                // restored. On a phone or tablet without a scroll, only the pile draw happens.
                if (!PlatformDetector.IsPhoneOrTablet())
                {
                    Board.selection.cardGroup.State.Pos.X += 1.0f;
                    Board.selection.cardGroup.State.Pos.Y -= 1.5f;
                    Board.selection.cardGroup.UpdateTransform();
                    cardFactory.DrawGroup(Board.selection.cardGroup);
                    Board.selection.cardGroup.State.Pos.X -= 1.0f;
                    Board.selection.cardGroup.State.Pos.Y += 1.5f;
                    Board.selection.cardGroup.UpdateTransform();
                }
                cardFactory.DrawPile(Board.selection.cardGroup);
            }
            if (variant == StonewallIndex || variant == ClockIndex)
            {
                PlayDealAnimation();
            }
            // The outline glow is drawn only with an empty selection and no active hold; if
            // DrawGlow reports failure, an error is logged and ClearSelectionGroup is called.
            if (outlineGroup != null && Board.selection.IsEmpty() && !IsHoldActive()
                && !cardFactory.DrawGlow(outlineGroup, outlineX, outlineY))
            {
                Log2.Error("Could not render outline.");
                ClearSelectionGroup();
            }
        }
        /// <summary>
        /// Places the label at the group's last card (group position plus that card's FixedPos2),
        /// or at the group position when the group is empty, and draws it. Wide screens get one
        /// tinted label at alpha 0.7, scaled according to UsesIpadLayout and IsAlternateMode.
        /// Otherwise lighting is turned off while a black copy at alpha 0.9, offset by 0.14 and
        /// 0.16, is drawn under a white copy at alpha 0.7.
        /// </summary>
        private void DrawDeckCount(CardGroup group, LocalizedText label)
        {
            if (group.State.NumCards > 0)
            {
                boardView.SceneRenderer.SetTranslation(group.State.Pos.X + group.GetCardAt(group.State.NumCards - 1).FixedPos2.X,
                    group.State.Pos.Y + group.GetCardAt(group.State.NumCards - 1).FixedPos2.Y,
                    group.State.Pos.Z + group.GetCardAt(group.State.NumCards - 1).FixedPos2.Z);
            }
            else
            {
                boardView.SceneRenderer.SetTranslation(group.State.Pos.X,
                    group.State.Pos.Y,
                    group.State.Pos.Z);
            }
            if (IsWideScreen())
            {
                gameHost.GetDisplay().BeginPureDrawing();
                // k is the current screen's card brightness, used for all three colour channels so
                // the label matches the cards' brightness.
                float k = gameHost.GetScreens(false).PeekState().GetCardsBrightness();
                gameHost.GetDisplay().SetTint(k, k, k, 0.7f);
                if (UsesIpadLayout())
                {
                    if (IsAlternateMode())
                    {
                        gameHost.GetDisplay().SetScale(0.12f, 0.12f);
                    }
                    else
                    {
                        gameHost.GetDisplay().SetScale(0.2f, 0.2f);
                    }
                }
                else
                {
                    if (IsAlternateMode())
                    {
                        gameHost.GetDisplay().SetScale(0.11f, 0.12f);
                    }
                    else
                    {
                        gameHost.GetDisplay().SetScale(0.24f, 0.26f);
                    }
                }
                gameHost.GetDisplay().DrawTextAligned(0f, 0f, label, false);
                gameHost.GetDisplay().EndDrawing();
            }
            else
            {
                boardView.SceneRenderer.DisableLighting();
                gameHost.GetDisplay().BeginPureDrawing();
                gameHost.GetDisplay().SetScale(0.12f, 0.14f);
                gameHost.GetDisplay().SetTint(0, 0, 0, 0.9f);
                gameHost.GetDisplay().DrawTextAligned(0.14f, 0.16f, label, false);
                gameHost.GetDisplay().SetTint(1, 1, 1, 0.7f);
                gameHost.GetDisplay().DrawTextAligned(0f, 0f, label, false);
                gameHost.GetDisplay().EndDrawing();
                boardView.SceneRenderer.EnableLighting();
            }
        }
    }
}
