/*
 * Game-flow, layout and rule helpers for the partial GenClass. They cover starting deals, drawing
 * from the stock, sending a pointed-at top card to a foundation, card tilt and rotation from the
 * options, lighting, end-of-game handling, and rank and suit comparisons. Almost every method
 * reads or changes the shared Board and reaches the rest of the program through gameHost.
 * FindNextTarget is the common walker over all piles in a fixed order: RebuildLayoutSlots caches
 * its results for three filters, and AutoCompleteGroups and ArrangeTableau refresh groups in bulk.
 * TryAutoMove2 tries moves against the live Board and restores it from SavedBoard before animating
 * one, and CompleteGame reaches PlayWinSequence either directly or as a gesture completion
 * callback.
 */
using CardsCore;
using Engine;
using Microsoft.Xna.Framework;
using App;
using App.Friends;
using Hud;

namespace Solitaire.Core
{
    public partial class GenClass
    {
        #region Deal and load game code...

        /// <summary>
        /// Re-fetches the card of every HitCandidates and DragLinks entry from its own group at its
        /// stored index, then asks the HUD to refresh its card references. Entries whose card is
        /// already null are skipped, so only locations that held a card are re-pointed.
        /// </summary>
        public void RelinkPiles()
        {
            for (int i = 0; i < HitCandidates.Count; i++)
            {
                CardLocation2 location = HitCandidates[i];
                if (location.card != null)
                {
                    // A location is valid only with a group and an index in 0 to
                    // GetMaxCardsChecked() - 1. For example, with a maximum of 52, index 52 fails
                    // and the entry is cleared.
                    if (location.cardGroup != null && location.cardIndex >= 0 && location.cardIndex < location.cardGroup.GetMaxCardsChecked())
                        location.card = location.cardGroup.GetCardChecked(location.cardIndex, true);
                    else
                    {
                        // An invalid entry is logged with its position in the list and its card
                        // set to null, so later code sees no card rather than a stale one.
                        Log2.Error("PC error [" + i.ToString() + "]");
                        location.card = null;
                    }
                }
            }
            // Same re-linking for the drag list, logged under a separate prefix so the two lists
            // can be told apart in the log.
            for (int i = 0; i < DragLinks.Count; i++)
            {
                CardLocation2 location = DragLinks[i];
                if (location.card != null)
                {
                    if (location.cardGroup != null && location.cardIndex >= 0 && location.cardIndex < location.cardGroup.GetMaxCardsChecked())
                        location.card = location.cardGroup.GetCardChecked(location.cardIndex, true);
                    else
                    {
                        Log2.Error("DC error [" + i.ToString() + "]");
                        location.card = null;
                    }
                }
            }
            // Runs after both lists are re-linked, so the HUD reads the updated locations.
            gameHost.GetHud().RefreshCardReferences();
        }

        /// <summary>
        /// Switches to the game variant given by code, updates the window title if a viewport
        /// manager exists, and then starts a game through BeginGame with GameCode.UNSET.
        /// </summary>
        public void SelectCode(int code)
        {
            variant = code;
            if (boardView.ViewportManager != null)
            {
                // The title is the localized title, " - ", and the current game name.
                // GetCurrentGameName is read after variant is set, so it reflects the new variant.
                string title = global::Hud.GameInfo.LocalizedTitle() + " - " + GetCurrentGameName();
                boardView.SetWindowTitle(title);
            }
            // The variant is stored before BeginGame runs, so the new game is built for the
            // selected variant.
            BeginGame(GameCode.UNSET, true);
        }

        /// <summary>
        /// Rebuilds the game from scratch in a fixed order: set up the games, shuffle if asked,
        /// drop undo history, restart, then rebuild the hit candidates and reset the selection
        /// state.
        /// </summary>
        public void NewGame(bool shuffle, uint? seed)
        {
            InitializeGames(true);
            // The seed is passed straight through when shuffling. When shuffle is false the seed
            // is ignored and the deck keeps its current order.
            if (shuffle)
                ShuffleDeck(true, seed);
            ClearUndoHistory();
            RestartGame3();
            // Hit candidates are rebuilt only after RestartGame3, so they refer to the restarted
            // piles.
            BuildHitCandidates();
            ResetCandidates();
            ClearSelectionGroup();
            // Cleared last, together with the selection, so no drag survives into the new deal.
            ActiveDragIndex = -1;
        }

        /// <summary>
        /// Tries to play the stock once and reports whether the deck's card count changed. It
        /// returns false without acting while a screen is open, gestures are busy, the board is
        /// paused, cards are selected, ActionLock is nonzero, or the tutorial is playing.
        /// </summary>
        public bool TryDrawStock()
        {
            if (eventDispatcher.IsOpen()) return false;
            // Only whilst the game is playing.
            if (gameHost.GetGameState() != GameSession2.GameState.Playing) return false;
            if (gameHost.GetGestures().IsBusy()) return false;
            if (Board.isPaused) return false;
            if (Board.selection.HasCards()) return false;
            if (ActionLock != 0) return false;
            if (gameHost.GetTutorial().IsPlaying()) return false;
            // PreviewingMove stays true for both TryPlayCard calls and is cleared right after
            // them. DeckPosition records the deck's position first.
            PreviewingMove = true;
            DeckPosition = Board.ruleSet.State.Pos;
            // The deck count is taken before playing, so the result can be judged by comparing it
            // afterwards.
            short numCards = Board.ruleSet.State.NumCards;
            TryPlayCard(1, true, false, false, false, null, false, false);
            TryPlayCard(1, false, false, false, false, null, false, false);
            PreviewingMove = false;
            // Success means the deck count differs, for example 24 before and 23 after. A call
            // that changes other state but leaves the deck count alone still returns false.
            if (numCards != Board.ruleSet.State.NumCards) return true;
            return false;
        }

        /// <summary>
        /// Finds the card under the pointer and, if it is the face-up top card of its pile, tries
        /// each foundation in turn. On the first foundation that grows, it restores the saved
        /// board, starts the matching gesture animation, and returns true.
        /// </summary>
        public bool TryAutoMove2()
        {
            // An open screen blocks the move unless that screen is the in-game menu. The other
            // guards match TryDrawStock.
            if (eventDispatcher.IsOpen() && eventDispatcher.GetScreen() != MainMenuScreen2.InGameMenuScreen) return false;
            if (gameHost.GetGameState() != GameSession2.GameState.Playing) return false;
            if (gameHost.GetGestures().IsBusy()) return false;
            if (Board.isPaused) return false;
            if (Board.selection.HasCards()) return false;
            if (ActionLock != 0) return false;
            if (gameHost.GetTutorial().IsPlaying()) return false;
            // There is nothing to do without foundations, and the CurdsAndWheyIndex variant is
            // excluded outright.
            if (Board.foundations.GetCount() <= 0) return false;
            if (variant == CurdsAndWheyIndex) return false;
            short hitPlace;
            short nCardPos;
            // hitPlace is a place code and nCardPos a card position within that place. The method
            // stops if the pointer is over nothing.
            if (!FindHitAtPointer(out hitPlace, out nCardPos, false))
                return false;
            int tableauIndex = -1;
            int fanIndex = -1;
            int reserveIndex = -1;
            int cellIndex = -1;
            int foundationIndex = -1;
            // Place codes are a base plus a group index, the same ones FindNextTarget hands out.
            // For example, hitPlace 203 with seven tableaus gives tableauIndex 3. At most one of
            // the indexes becomes non-negative.
            if (hitPlace >= 200 && hitPlace < 200 + Board.tableaus.GetCount())
                tableauIndex = hitPlace - 200;
            if (hitPlace >= 300 && hitPlace < 300 + Board.fans.GetCount())
                fanIndex = hitPlace - 300;
            if (hitPlace >= 600 && hitPlace < 600 + Board.reserves.GetCount())
                reserveIndex = hitPlace - 600;
            if (hitPlace >= 100 && hitPlace < 100 + Board.cells.GetCount())
                cellIndex = hitPlace - 100;
            if (hitPlace >= FoundationBase && hitPlace < FoundationBase + Board.foundations.GetCount())
                foundationIndex = hitPlace - FoundationBase;
            // Codes 400 and 500 carry no index; they are the codes FindNextTarget gives the deck
            // and the waste. Any other unmatched code ends the attempt.
            if (tableauIndex < 0 && fanIndex < 0 && reserveIndex < 0 && cellIndex < 0 && foundationIndex < 0 && hitPlace != 400 && hitPlace != 500)
                return false;
            if (nCardPos < 0)
                return false;
            // Set up...
            WastePile waste = Board.rules;
            DeckPile deck = Board.ruleSet;
            int pileCount = -1;
            // For the chosen pile, pileCount is its card count and the card at nCardPos must be
            // face up.
            if (tableauIndex >= 0)
            {
                CardsCore.CardGroup grp = Board.tableaus.GetGroup(tableauIndex);
                pileCount = grp.State.NumCards;
                if (!grp.GetCardSafe(nCardPos).FaceUp2)
                    return false;
            }
            else if (fanIndex >= 0)
            {
                CardsCore.CardGroup grp = Board.fans.GetGroup(fanIndex);
                pileCount = grp.State.NumCards;
                if (!grp.GetCardSafe(nCardPos).FaceUp2)
                    return false;
            }
            else if (reserveIndex >= 0)
            {
                CardsCore.CardGroup grp = Board.reserves.GetGroup(reserveIndex);
                pileCount = grp.State.NumCards;
                if (!grp.GetCardSafe(nCardPos).FaceUp2)
                    return false;
            }
            else if (cellIndex >= 0)
            {
                // Cells and foundations always test position 0. Combined with the top-card check
                // below, such a pile qualifies only when it holds exactly one card.
                nCardPos = 0;
                CardsCore.CardGroup grp = Board.cells.GetGroup(cellIndex);
                pileCount = grp.State.NumCards;
                if (!grp.GetCardSafe(nCardPos).FaceUp2)
                    return false;
            }
            else if (foundationIndex >= 0)
            {
                nCardPos = 0;
                CardsCore.CardGroup grp = Board.foundations.GetGroup(foundationIndex);
                pileCount = grp.State.NumCards;
                if (!grp.GetCardSafe(nCardPos).FaceUp2)
                    return false;
            }
            else if (hitPlace == 400)
            {
                // Deck and waste ignore the pointer position and use their top card, NumCards - 1.
                nCardPos = (short)(deck.State.NumCards - 1);
                pileCount = deck.State.NumCards;
                if (!deck.GetCardSafe(nCardPos).FaceUp2)
                    return false;
            }
            else if (hitPlace == 500)
            {
                nCardPos = (short)(waste.State.NumCards - 1);
                pileCount = waste.State.NumCards;
                if (!waste.GetCardSafe(nCardPos).FaceUp2)
                    return false;
            }
            // Only the top card may move. For example, a five-card tableau accepts only nCardPos
            // 4.
            if (pileCount < 1)
                return false;
            if (nCardPos != pileCount - 1)
                return false;
            // Snapshot of the board, restored when a foundation takes the card so the trial
            // changes are discarded.
            CopyState(SavedBoard, in Board, true, true);
            // The base code of the source kind, passed to the selection calls so they know where
            // the card is taken from.
            short fromPlace;
            if (tableauIndex >= 0) fromPlace = 200;
            else if (fanIndex >= 0) fromPlace = 300;
            else if (reserveIndex >= 0) fromPlace = 600;
            else if (cellIndex >= 0) fromPlace = 100;
            else if (foundationIndex >= 0) fromPlace = (short)FoundationBase;
            else if (hitPlace == 400) fromPlace = 400;
            else if (hitPlace == 500) fromPlace = 500;
            else fromPlace = -1;
            // Tries foundations in index order. The first one that actually grows wins, so with
            // two acceptable foundations the lower index is used.
            for (short dg = 0; dg < Board.foundations.GetCount(); dg++)
            {
                CardsCore.CardGroup dealing = Board.foundations.GetGroup(dg);
                // Each attempt refreshes and then rebuilds the selection from the source. Any
                // failure here ends the whole method with false, not just this foundation.
                if (!UpdateSelection(false))
                    return false;
                if (fromPlace < 0)
                    return false;
                // Two pick-up calls are made for each foundation, with the third argument 1 and
                // then 0. Both must succeed.
                if (!TryPickUpSelection(0, true, 1, fromPlace))
                    return false;
                if (!TryPickUpSelection(0, true, 0, fromPlace))
                    return false;
                // ClickTarget names the foundation being tried as FoundationBase + dg.
                // DragTargetPlace is cleared so the drop is handled as a click, not a drag.
                ClickTarget = (short)(FoundationBase + dg);
                DragTargetPlace = -1;
                // The card count before dropping. Growth past it is the proof that this foundation
                // accepted the card.
                int count = dealing.State.NumCards;
                if (DropSelection(0, false, 1, FoundationBase, true) != 0)
                {
                    if (DropSelection(0, false, 0, FoundationBase, true) != 0)
                    {
                        // Both drop calls returned nonzero and the foundation gained a card, for
                        // example from 3 to 4.
                        if (dealing.State.NumCards > count)
                        {
                            // The board is restored first, so only the gesture started below acts
                            // on the live board. The gesture call depends on the source kind, with
                            // a count of 1, the source index where one exists, the target
                            // foundation dg, and a speed factor of 1.
                            CopyState(Board, in SavedBoard, true, true);
                            if (tableauIndex >= 0) gameHost.GetGestures().MoveWasteToTableau(1, tableauIndex, dg, 1f, true);
                            else if (fanIndex >= 0) gameHost.GetGestures().MoveTableauToColumn(1, fanIndex, dg, 1f, null);
                            else if (reserveIndex >= 0) gameHost.GetGestures().MoveReserveToColumn(1, reserveIndex, dg, 1f);
                            else if (cellIndex >= 0) gameHost.GetGestures().MoveReserveToTableau(1, cellIndex, dg, 1f);
                            else if (foundationIndex >= 0) gameHost.GetGestures().MoveFoundationToFoundation(1, foundationIndex, dg, 1f);
                            else if (hitPlace == 400) gameHost.GetGestures().MoveWasteToTableauStack(1, dg, 1f);
                            else if (hitPlace == 500) gameHost.GetGestures().MoveStockToReserve(1, dg, 1f);
                            return true;
                        }
                        // A drop that leaves the count unchanged is undone before the next
                        // foundation is tried.
                        CopyState(Board, in SavedBoard, true, true);
                    }
                    else
                        CompleteDrop();
                }
                else
                    CompleteDrop();
            }
            // No foundation accepted the card.
            return false;
        }

        /// <summary>
        /// Walks every group in FindNextTarget order, including the selection group when it holds
        /// cards, and calls RefreshAndLayout on each. It stops when the walker returns null.
        /// </summary>
        public void AutoCompleteGroups()
        {
            CardsCore.CardGroup current = FindNextTarget(null, true);
            while (current != null)
            {
                current.RefreshAndLayout(true);
                current = FindNextTarget(current, true);
            }
        }

        /// <summary>
        /// Sets the maximum render height a on every tableau up to capacity, then lays out again
        /// only the tableaus in use (GetCount). Unused slots therefore keep the height for when
        /// they become active.
        /// </summary>
        public void ArrangeTableau(float a)
        {
            for (int i = 0; i < Board.tableaus.GetCapacity(); i++)
            {
                Board.tableaus.GetGroup(i).SetMaxRenderH(a);
            }
            for (int i = 0; i < Board.tableaus.GetCount(); i++)
            {
                Board.tableaus.GetGroup(i).RefreshAndLayout(true);
            }
        }

        #endregion

        #region Card layout

        /// <summary>
        /// Returns one screen coordinate of a reserve pile or one of its cards: Y when
        /// ReserveVertical is set, X otherwise. With ReservePileOnly, every card reports the pile's
        /// own position.
        /// </summary>
        public float GetPileCoordinate(int nIndex, int nSubIndex)
        {
            CardsCore.CardGroup cell = Board.reserves.GetGroup(nIndex);
            if (Board.vars.ReservePileOnly)
            {
                if (Board.vars.ReserveVertical)
                    return cell.State.Pos.Y;
                else
                    return cell.State.Pos.X;
            }
            else
            {
                if (Board.vars.ReserveVertical)
                {
                    // Sub-index 0 or below, or an empty pile, gives the pile origin. Otherwise the
                    // card's FixedPos2 offset is added; for example, a pile at Y 100 whose card 2
                    // has offset Y 30 gives 130.
                    if (nSubIndex <= 0)
                        return cell.State.Pos.Y;
                    else if (cell.State.NumCards < 1)
                        return cell.State.Pos.Y;
                    else
                        return cell.State.Pos.Y + cell.GetCardAt(nSubIndex).FixedPos2.Y;
                }
                else
                {
                    if (nSubIndex <= 0)
                        return cell.State.Pos.X;
                    else if (cell.State.NumCards < 1)
                        return cell.State.Pos.X;
                    else
                        return cell.State.Pos.X + cell.GetCardAt(nSubIndex).FixedPos2.X;
                }
            }
        }

        /// <summary>
        /// Runs only while Board.isDealing is set. It sets the card factory's rotation from the
        /// CardAlign option, then redoes the full card layout.
        /// </summary>
        public void ApplyCardAlignment()
        {
            if (!Board.isDealing) return;
            float dx = 1.8f;
            float dy = 1.4f;
            float dz = 3.0f;
            // The base offsets (1.8, 1.4, 3.0) are multiplied by 0, 1, 2 or 3 for CardAlign 0, 1,
            // 2 and anything higher. For example, CardAlign 2 gives (3.6, 2.8, 6.0).
            if (gameHost.GetOptions(false).Misc.CardAlign == 0)
                cardFactory.SetRotation(0, 0, 0);
            else if (gameHost.GetOptions(false).Misc.CardAlign == 1)
                cardFactory.SetRotation(dx, dy, dz);
            else if (gameHost.GetOptions(false).Misc.CardAlign == 2)
                cardFactory.SetRotation(dx * 2, dy * 2, dz * 2);
            else
                cardFactory.SetRotation(dx * 3, dy * 3, dz * 3);
            // updateSpacing is false here, so the random adjustments and layout below also run.
            RefreshCardLayout(updateSpacing: false);
        }

        /// <summary>
        /// Sets the card factory tilt from the CardSpacing option (0, 0.1, 0.2, or 0.3 for values
        /// of 3 and above). Unless updateSpacing is true, it then refreshes every card's random
        /// adjustment and lays out every group.
        /// </summary>
        public void RefreshCardLayout(bool updateSpacing)
        {
            if (gameHost.GetOptions(false).Misc.CardSpacing == 0)
                cardFactory.SetTilt(0, 0);
            else if (gameHost.GetOptions(false).Misc.CardSpacing == 1)
                cardFactory.SetTilt(0.1f, 0.1f);
            else if (gameHost.GetOptions(false).Misc.CardSpacing == 2)
                cardFactory.SetTilt(0.2f, 0.2f);
            else
                cardFactory.SetTilt(0.3f, 0.3f);
            // With updateSpacing true, only the tilt changes; cards are neither re-randomized nor
            // laid out again.
            if (updateSpacing)
                return;
            // Card refresh happens only while Board.isDealing is set.
            if (!Board.isDealing) return;
            // Loops run to GetCapacity and GetMaxCardsChecked rather than the counts in use, so
            // every slot of every group is refreshed, including empty ones.
            for (int i = 0; i < Board.ruleSet.GetMaxCardsChecked(); i++)
                Board.ruleSet.GetCardChecked(i, true).UpdateRandomAdjust();
            for (int i = 0; i < Board.rules.GetMaxCardsChecked(); i++)
                Board.rules.GetCardChecked(i, true).UpdateRandomAdjust();
            for (int i = 0; i < Board.foundations.GetCapacity(); i++)
            {
                for (int j = 0; j < Board.foundations.GetGroup(i).GetMaxCardsChecked(); j++)
                    Board.foundations.GetGroup(i).GetCardChecked(j, true).UpdateRandomAdjust();
            }
            for (int i = 0; i < Board.cells.GetCapacity(); i++)
            {
                for (int j = 0; j < Board.cells.GetGroup(i).GetMaxCardsChecked(); j++)
                    Board.cells.GetGroup(i).GetCardChecked(j, true).UpdateRandomAdjust();
            }
            for (int i = 0; i < Board.tableaus.GetCapacity(); i++)
            {
                for (int j = 0; j < Board.tableaus.GetGroup(i).GetMaxCardsChecked(); j++)
                    Board.tableaus.GetGroup(i).GetCardChecked(j, true).UpdateRandomAdjust();
            }
            for (int i = 0; i < Board.fans.GetCapacity(); i++)
            {
                for (int j = 0; j < Board.fans.GetGroup(i).GetMaxCardsChecked(); j++)
                    Board.fans.GetGroup(i).GetCardChecked(j, true).UpdateRandomAdjust();
            }
            for (int i = 0; i < Board.reserves.GetCapacity(); i++)
            {
                for (int j = 0; j < Board.reserves.GetGroup(i).GetMaxCardsChecked(); j++)
                    Board.reserves.GetGroup(i).GetCardChecked(j, true).UpdateRandomAdjust();
            }
            // Layout runs only after every random adjustment is updated, so positions use the new
            // values. It covers deck, waste, then each group kind up to capacity.
            Board.ruleSet.LayoutCards();
            Board.rules.LayoutCards();
            for (int i = 0; i < Board.foundations.GetCapacity(); i++)
                Board.foundations.GetGroup(i).LayoutCards();
            for (int i = 0; i < Board.cells.GetCapacity(); i++)
                Board.cells.GetGroup(i).LayoutCards();
            for (int i = 0; i < Board.tableaus.GetCapacity(); i++)
                Board.tableaus.GetGroup(i).LayoutCards();
            for (int i = 0; i < Board.fans.GetCapacity(); i++)
                Board.fans.GetGroup(i).LayoutCards();
            for (int i = 0; i < Board.reserves.GetCapacity(); i++)
                Board.reserves.GetGroup(i).LayoutCards();
        }

        #endregion

        #region Routines for finding groups

        /// <summary>
        /// Rebuilds the three cached target lists when the board's shape or selection rules differ
        /// from layoutSnapshot, or when nothing is cached yet. It returns true only when a rebuild
        /// happened.
        /// </summary>
        public bool RebuildLayoutSlots()
        {
            bool change = false;
            // The change check compares group counts, the reserve group count kept for saving,
            // deck capacity, ShowDeck, and both selection rules. The first difference is enough.
            if (primarySlots != null)
            {
                if (Board.reserves.GetCount() != layoutSnapshot.ReserveCount) change = true;
                else if (Board.vars.ReservesNumGroupsForSave != layoutSnapshot.vars.ReservesNumGroupsForSave) change = true;
                else if (Board.foundations.GetCount() != layoutSnapshot.FoundationCount) change = true;
                else if (Board.tableaus.GetCount() != layoutSnapshot.TableauCount) change = true;
                else if (Board.fans.GetCount() != layoutSnapshot.FanCount) change = true;
                else if (Board.cells.GetCount() != layoutSnapshot.CellCount) change = true;
                else if (Board.ruleSet.State.MaxCards != layoutSnapshot.DeckMaxCards) change = true;
                else if (Board.vars.ShowDeck != layoutSnapshot.vars.ShowDeck) change = true;
                else if (!Board.vars.SelPickupRule.IsSameAs(layoutSnapshot.vars.SelPickupRule)) change = true;
                else if (!Board.vars.SelDropRule.IsSameAs(layoutSnapshot.vars.SelDropRule)) change = true;
            }
            else change = true;
            // With nothing changed, the cached arrays stay as they are.
            if (!change) return false;
            // Record...
            layoutSnapshot.ReserveCount = Board.reserves.GetCount();
            layoutSnapshot.FoundationCount = Board.foundations.GetCount();
            layoutSnapshot.TableauCount = Board.tableaus.GetCount();
            layoutSnapshot.FanCount = Board.fans.GetCount();
            layoutSnapshot.CellCount = Board.cells.GetCount();
            layoutSnapshot.DeckMaxCards = Board.ruleSet.State.MaxCards;
            // The snapshot is taken before the lists are built, so the next call compares against
            // this layout.
            layoutSnapshot.vars = Board.vars;
            int a = 0, b = 0, c = 0;
            // Two passes: pass 0 only counts targets into a, b and c, and pass 1 allocates arrays
            // of exactly those sizes and fills them. Both passes must walk the same targets in the
            // same order, or pass 1 would index past the arrays.
            for (int mode = 0; mode < 2; mode++)
            {
                if (mode == 1)
                {
                    // Counters are reset after allocation so pass 1 reuses them as fill positions.
                    primarySlots = new CardHit[a];
                    secondarySlots = new CardHit[b];
                    tertiarySlots = new CardHit[c];
                    a = b = c = 0;
                }
                // interp 0 walks without filters into primarySlots, interp 1 with the pick-up
                // filter into secondarySlots, and interp 2 with the drop filter into
                // tertiarySlots.
                for (int interp = 0; interp < 3; interp++)
                {
                    CardsCore.CardGroup current = null;
                    bool after = false;
                    bool pickUp = false;
                    bool drop = false;
                    if (interp == 1)
                        pickUp = true;
                    else if (interp == 2)
                        drop = true;
                    // after stays false, so the selection group is never included. Each hit stores
                    // its collection, group, and the place code and index as fromIndex and
                    // toIndex.
                    while ((current = FindNextTarget(current, after, pickUp, drop, out short z, out short y, out CardGroupCollection scanto)) != null)
                    {
                        if (mode == 1)
                        {
                            switch (interp)
                            {
                                case 0:
                                    primarySlots[a] = new CardHit()
                                    { pile = scanto, cardGroup = current, fromIndex = z, toIndex = y };
                                    break;
                                case 1:
                                    secondarySlots[b] = new CardHit()
                                    { pile = scanto, cardGroup = current, fromIndex = z, toIndex = y };
                                    break;
                                case 2:
                                    tertiarySlots[c] = new CardHit()
                                    { pile = scanto, cardGroup = current, fromIndex = z, toIndex = y };
                                    break;
                            }
                        }
                        // Counting runs in both passes. In pass 1 the counter advances after the
                        // store, so it names the next free slot.
                        switch (interp)
                        {
                            case 0: a++; break;
                            case 1: b++; break;
                            case 2: c++; break;
                        }
                    }
                }
            }
            // Reached only after a rebuild.
            return true;
        }

        /// <summary>
        /// Returns the cached list for the requested kind, rebuilding it first if the board has
        /// changed since the last build.
        /// </summary>
        private CardHit[] GetLayoutSlots(GroupKind ii)
        {
            RebuildLayoutSlots();
            switch (ii)
            {
                case GroupKind.Normal: return primarySlots;
                case GroupKind.Pickup: return secondarySlots;
                case GroupKind.Drop: return tertiarySlots;
            }
            // A kind outside the three handled values is reported as an internal error and gives
            // null.
            Log2.ReportInternalError();
            return null;
        }

        /// <summary>
        /// Iterator over selectable groups in a fixed order: deck, waste, cells, foundations, fans,
        /// tableaus, reserves, and finally the selection group when after is set. Passing null
        /// returns the first eligible group and passing a returned group gives the next. hx gets
        /// the place code, hy the index, and scanto the collection, which stays null for deck,
        /// waste and the selection.
        /// </summary>
        public CardsCore.CardGroup FindNextTarget(CardsCore.CardGroup afterThis, bool after, bool checkPickup, bool checkDrop, out short hx, out short hy, out CardGroupCollection scanto)
        {
            hx = -1;
            hy = -1;
            scanto = null;
            // pass turns true once afterThis is seen; the next eligible group is then returned. If
            // afterThis is skipped by the filters, pass never turns true and the result is null.
            bool pass = afterThis == null;
            // With either filter on, the deck counts only if it can hold cards.
            bool mod = checkPickup || checkDrop;
            if (Board.vars.ShowDeck)
            {
                if (!mod || Board.ruleSet.GetMaxCardsChecked() > 0)
                {
                    // Under the drop filter, a deck or waste whose drop rule is 16 stays eligible
                    // only when the selection came from that same place, code 400 or 500.
                    if (!checkDrop || Board.vars.SelDropRule.DeckRule != 16 || Board.selection.fromWhere == 400)
                    {
                        if (pass)
                        {
                            hx = 400;
                            hy = 0;
                            return Board.ruleSet;
                        }
                        else if (afterThis == Board.ruleSet)
                            pass = true;
                    }
                }
            }
            if (Board.vars.ShowWaste)
            {
                // A pile kind is left out when the active filter's rule for it equals 16. The same
                // test repeats for each kind below.
                if (!checkPickup || Board.vars.SelPickupRule.WasteRule != 16)
                {
                    if (!checkDrop || Board.vars.SelDropRule.WasteRule != 16 || Board.selection.fromWhere == 500)
                    {
                        if (pass)
                        {
                            hx = 500;
                            hy = 0;
                            return Board.rules;
                        }
                        else if (afterThis == Board.rules)
                            pass = true;
                    }
                }
            }
            // Cells and the kinds after them yield one entry per group in index order, with hy as
            // the group index.
            if (Board.cells.GetCount() > 0)
            {
                if (!checkPickup || Board.vars.SelPickupRule.CellRule != 16)
                {
                    if (!checkDrop || Board.vars.SelDropRule.CellRule != 16)
                    {
                        for (short i = 0; i < Board.cells.GetCount(); i++)
                        {
                            if (pass)
                            {
                                hx = 100;
                                hy = i;
                                scanto = Board.cells;
                                return Board.cells.GetGroup(i);
                            }
                            else if (afterThis == Board.cells.GetGroup(i))
                                pass = true;
                        }
                    }
                }
            }
            // Foundations are also skipped entirely when DontSelectFoundations is set.
            if (Board.foundations.GetCount() > 0 && !Board.vars.DontSelectFoundations)
            {
                if (!checkPickup || Board.vars.SelPickupRule.FoundationRule != 16)
                {
                    if (!checkDrop || Board.vars.SelDropRule.FoundationRule != 16)
                    {
                        for (short i = 0; i < Board.foundations.GetCount(); i++)
                        {
                            if (pass)
                            {
                                hx = FoundationBase;
                                hy = i;
                                scanto = Board.foundations;
                                return Board.foundations.GetGroup(i);
                            }
                            else if (afterThis == Board.foundations.GetGroup(i))
                                pass = true;
                        }
                    }
                }
            }
            if (Board.fans.GetCount() > 0)
            {
                if (!checkPickup || Board.vars.SelPickupRule.FanRule != 16)
                {
                    if (!checkDrop || Board.vars.SelDropRule.FanRule != 16)
                    {
                        for (short i = 0; i < Board.fans.GetCount(); i++)
                        {
                            if (pass)
                            {
                                hx = 300;
                                hy = i;
                                scanto = Board.fans;
                                return Board.fans.GetGroup(i);
                            }
                            else if (afterThis == Board.fans.GetGroup(i))
                                pass = true;
                        }
                    }
                }
            }
            if (Board.tableaus.GetCount() > 0)
            {
                if (!checkPickup || Board.vars.SelPickupRule.TableauRule != 16)
                {
                    if (!checkDrop || Board.vars.SelDropRule.TableauRule != 16)
                    {
                        for (short i = 0; i < Board.tableaus.GetCount(); i++)
                        {
                            if (pass)
                            {
                                hx = 200;
                                hy = i;
                                scanto = Board.tableaus;
                                return Board.tableaus.GetGroup(i);
                            }
                            else if (afterThis == Board.tableaus.GetGroup(i))
                                pass = true;
                        }
                    }
                }
            }
            // Reserves join the walk only when ShowReserve is exactly 1.
            if (Board.vars.ShowReserve == 1 && Board.reserves.GetCount() > 0)
            {
                if (!checkPickup || Board.vars.SelPickupRule.ReserveRule != 16)
                {
                    if (!checkDrop || Board.vars.SelDropRule.ReserveRule != 16)
                    {
                        for (short i = 0; i < Board.reserves.GetCount(); i++)
                        {
                            if (pass)
                            {
                                hx = 600;
                                hy = i;
                                scanto = Board.reserves;
                                return Board.reserves.GetGroup(i);
                            }
                            else if (afterThis == Board.reserves.GetGroup(i))
                                pass = true;
                        }
                    }
                }
            }
            // The selection group comes last, with code 801, and only when cards are held. It is
            // never offered unfiltered walks that pass after as false.
            if (after && Board.selection.HasCards())
            {
                if (pass)
                {
                    hx = 801;
                    hy = 0;
                    return Board.selection.cardGroup;
                }
            }
            // The end of the walk, or an afterThis that was not found.
            return null;
        }

        /// <summary>
        /// Unfiltered form that discards the place code, index and collection outputs.
        /// </summary>
        public CardsCore.CardGroup FindNextTarget(CardsCore.CardGroup afterThis, bool after)
        {
            return FindNextTarget(afterThis, after, false, false, out short _, out short _, out CardGroupCollection _);
        }

        #endregion

        #region Routines for safety checking and debugging

        /// <summary>
        /// Checks that group counts are within fixed limits and that every pile's card count lies
        /// between 0 and its maximum. It logs a numeric code and returns false on any violation.
        /// </summary>
        public bool ValidateBoardState()
        {
            int error = 0;
            // Each failing check overwrites error, so the last failing check decides the logged
            // code.
            if (Board.foundations.GetCount() > ColumnCount2 || Board.foundations.GetCount() < 0) error = 1;
            if (Board.cells.GetCount() > AlternateFoundationRule || Board.cells.GetCount() < 0) error = 2;
            if (Board.tableaus.GetCount() > 52 || Board.tableaus.GetCount() < 0) error = 3;
            if (Board.fans.GetCount() > 64 || Board.fans.GetCount() < 0) error = 4;
            if (Board.reserves.GetCount() > 28 || Board.reserves.GetCount() < 0) error = 5;
            // Per-group card counts are checked only if every group count passed, so GetGroup is
            // never called with a count outside its limit.
            if (error == 0)
            {
                for (int i = 0; i < Board.foundations.GetCount(); i++)
                    if (Board.foundations.GetGroup(i).State.NumCards > Board.foundations.GetGroup(i).GetMaxCardsChecked() || Board.foundations.GetGroup(i).State.NumCards < 0) error = 6;
                for (int i = 0; i < Board.cells.GetCount(); i++)
                    if (Board.cells.GetGroup(i).State.NumCards > Board.cells.GetGroup(i).GetMaxCardsChecked() || Board.cells.GetGroup(i).State.NumCards < 0) error = 7;
                for (int i = 0; i < Board.tableaus.GetCount(); i++)
                    if (Board.tableaus.GetGroup(i).State.NumCards > Board.tableaus.GetGroup(i).GetMaxCardsChecked() || Board.tableaus.GetGroup(i).State.NumCards < 0) error = 8;
                for (int i = 0; i < Board.fans.GetCount(); i++)
                    if (Board.fans.GetGroup(i).State.NumCards > Board.fans.GetGroup(i).GetMaxCardsChecked() || Board.fans.GetGroup(i).State.NumCards < 0) error = 9;
                for (int i = 0; i < Board.reserves.GetCount(); i++)
                    if (Board.reserves.GetGroup(i).State.NumCards > Board.reserves.GetGroup(i).GetMaxCardsChecked() || Board.reserves.GetGroup(i).State.NumCards < 0) error = FoundationBase;
            }
            // Deck, waste and selection checks run whether or not the earlier checks failed, and
            // their codes override any earlier ones.
            if (Board.ruleSet.State.NumCards > Board.ruleSet.GetMaxCardsChecked() || Board.ruleSet.State.NumCards < 0) error = AlternateFoundationRule;
            if (Board.rules.State.NumCards > Board.rules.GetMaxCardsChecked() || Board.rules.State.NumCards < 0) error = ColumnCount2;
            if (Board.selection.cardGroup.State.NumCards > Board.selection.cardGroup.GetMaxCardsChecked() || Board.selection.cardGroup.State.NumCards < 0) error = CallbackCode;
            // Any nonzero code means failure. Only the code is logged, not which group caused it.
            if (error != 0)
            {
                Log2.Error("Error " + error.ToString());
                return false;
            }
            return true;
        }

        #endregion

        #region Methods for game over

        /// <summary>
        /// Pauses the board once. While pauseLatched is set, further calls do nothing, and nothing
        /// happens during the tutorial.
        /// </summary>
        public void LockBoard()
        {
            if (gameHost.GetTutorial().IsPlaying())
                return;
            if (pauseLatched)
                return;
            Board.isPaused = true;
            pauseLatched = true;
        }

        /// <summary>
        /// Ends a won game: pauses, dismisses the score warning, and stops the timer. Only when
        /// ShouldAutoPlay is true does it record the play and save files; otherwise it stops there.
        /// </summary>
        public void CompleteGame()
        {
            if (gameHost.GetTutorial().IsPlaying())
                return;
            Board.isPaused = true;
            DismissScoreWarning();
            gameHost.GetTimeTracker().Stop();
            // Stats and file saving happen before the tutorial check below, so they are done even
            // when the tutorial is active.
            if (ShouldAutoPlay())
            {
                gameHost.GetStatsConverter().RecordPlay(true, false, 0);
                CommitGameFiles();
            }
            else
                return;
            // An active tutorial skips the music and the win animation.
            if (gameHost.GetInteraction().IsTutorialActive())
                return;
            gameHost.GetDisplayDriver().StartGameMusic();
            // With the GameOverMoveCards option and gestures able to move, all cards are animated
            // first, and PlayWinSequence runs as the completion callback. The foundation callback
            // is cleared so only that callback fires.
            if (gameHost.GetOptions(false).Misc.GameOverMoveCards && gameHost.GetGestures().CanMove())
            {
                gameHost.GetGestures().MoveAllCards(3, 0.75f);
                gameHost.GetGestures().SetCompletionCallback(new MoveCallback(PlayWinSequence));
                gameHost.GetGestures().SetFoundationCallback(null);
                return;
            }
            // Without the card animation, the win sequence starts at once. If gestures cannot
            // move, neither path runs.
            if (gameHost.GetGestures().CanMove())
                PlayWinSequence(0, 0, 0);
        }

        /// <summary>
        /// Starts the win animation and shows the game-over screen on desktop. It has the
        /// MoveCallback shape so it can be passed as a gesture callback, and its arguments are not
        /// read.
        /// </summary>
        public bool PlayWinSequence(int j, int dec, sbyte what)
        {
            // While SetBusy(true) is in effect, nothing happens and false is returned.
            if (SuppressAutoMove)
                return false;
            gameHost.GetSoundManager().ClearEffects();
            gameHost.GetTransitions().StartWinAnim(0.5f);
            // Both gesture callbacks are cleared so the sequence is not triggered a second time.
            gameHost.GetGestures().SetCompletionCallback(null);
            gameHost.GetGestures().SetFoundationCallback(null);
            // With no screen open, the game-over screen is pushed; with one already open, it is
            // opened on top of it.
            if (PlatformDetector.IsDesktopOrUnset())
            {
                if (!eventDispatcher.IsOpen())
                    eventDispatcher.PushScreen(MainMenuScreen2.GameOverScreen, -1);
                else
                    eventDispatcher.OpenScreen(MainMenuScreen2.GameOverScreen, null);
            }
            return true;
        }

        public void OnFrameIdle(bool i)
        {
        }

        /// <summary>
        /// Marks the board busy while animations are drained: automatic moves and the win sequence
        /// are held back until it is cleared again.
        /// </summary>
        public void SetBusy(bool busy)
        {
            SuppressAutoMove = busy;
        }

        /// <summary>
        /// Reports whether the board is paused. If Board.isDealing is not set, it reports an
        /// internal error and answers true, so callers treat that state as locked.
        /// </summary>
        public bool IsLocked()
        {
            if (!Board.isDealing)
            {
                Log2.ReportInternalError(); return true;
            }
            return Board.isPaused;
        }

        /// <summary>
        /// Sets up scene lighting. Phones and tablets get fixed values; other platforms use the
        /// light options, with System 0 selecting directional lighting and any other value a single
        /// point light.
        /// </summary>
        public void ConfigureLighting()
        {
            if (PlatformDetector.IsPhoneOrTablet())
            {
                boardView.SceneRenderer.SetAmbientIntensity(0.3f);
                boardView.SceneRenderer.UseDefaultLighting();
                boardView.SceneRenderer.SetDiffuseColour(Engine.Colour.White);
                // The light direction depends on the layout: (100, -100, 150) when fans outnumber
                // tableaus, (50, 50, 100) otherwise. The same rule applies in the directional
                // branch below.
                if (Board.fans.GetCount() > Board.tableaus.GetCount())
                    boardView.SceneRenderer.SetLightDirection(new Vector3(100, -100, 150));
                else
                    boardView.SceneRenderer.SetLightDirection(new Vector3(50, 50, 100));
            }
            else
            {
                // The options are accessed through a ref, so the fields below are read directly
                // from the stored light options.
                ref var lightOptions = ref gameHost.GetOptions(false).LightOptions;
                // Directional mode takes the ambient level and colour from the options but uses
                // the same directions as phones and tablets.
                if (lightOptions.System == 0)
                {
                    boardView.SceneRenderer.SetAmbientIntensity(lightOptions.DirectionalAmbientLevel);
                    boardView.SceneRenderer.UseDefaultLighting();
                    boardView.SceneRenderer.SetDiffuseColour(lightOptions.MainColour);
                    if (Board.fans.GetCount() > Board.tableaus.GetCount())
                        boardView.SceneRenderer.SetLightDirection(new Vector3(100, -100, 150));
                    else
                        boardView.SceneRenderer.SetLightDirection(new Vector3(50, 50, 100));
                }
                else
                {
                    // Point mode uses its own ambient level and lights through point light 0 at
                    // (0, PointYPos, PointHeight) with range 400.
                    boardView.SceneRenderer.SetAmbientIntensity(lightOptions.PointAmbientLevel);
                    boardView.SceneRenderer.UseAmbientLighting();
                    boardView.SceneRenderer.ConfigurePointLight(
                    0, // index
                    lightOptions.MainColour,
                    Colour.Black,
                    new Vector3(0, lightOptions.PointYPos, lightOptions.PointHeight),
                    400.0f, // range
                    lightOptions.PointIntensity, // intensity
                    1.0f, // ratio
                    0.0f, // power
                    0.0f  // power (after)
                    );
                }
            }
        }

        #endregion

        #region Card comparisons

        /// <summary>
        /// Gives the suit and rank of a card, with aces high or low according to
        /// Board.vars.AcesHigh. A null card is logged and both outputs are Unset.
        /// </summary>
        public void GetCardFace(CardsCore.Card a, out CardsCore.Cards.Suit iii, out CardsCore.Cards.Rank j)
        {
            if (a == null) { Log2.Error("No card."); iii = CardsCore.Cards.Suit.Unset; j = CardsCore.Cards.Rank.Unset; return; }
            iii = GetSuit(a);
            j = GetRank(a, Board.vars.AcesHigh);
        }

        /// <summary>
        /// Same as above, but the caller passes the aces-high flag instead of the board setting.
        /// </summary>
        public void GetCardFace(CardsCore.Card a, bool iii, out CardsCore.Cards.Suit j, out CardsCore.Cards.Rank k)
        {
            if (a == null) { Log2.Error("No card."); j = CardsCore.Cards.Suit.Unset; k = CardsCore.Cards.Rank.Unset; return; }
            j = GetSuit(a);
            k = GetRank(a, iii);
        }

        /// <summary>
        /// Numeric form of GetCardFace: the enum values cast to short. A null card gives the short
        /// values of Unset.
        /// </summary>
        public void GetCardFaceValues(CardsCore.Card a, bool iii, out short j, out short k)
        {
            CardsCore.Cards.Suit ii;
            CardsCore.Cards.Rank jj;
            GetCardFace(a, iii, out ii, out jj);
            j = (short)ii;
            k = (short)jj;
        }

        /// <summary>
        /// No null check here, unlike GetRank.
        /// </summary>
        public CardsCore.Cards.Suit GetSuit(CardsCore.Card a)
        {
            return a.Suit2;
        }

        /// <summary>
        /// Returns the card's rank, turning AceLow into AceHigh when the flag is set. A null card
        /// gives Rank.Zero rather than an error.
        /// </summary>
        public CardsCore.Cards.Rank GetRank(CardsCore.Card a, bool iii)
        {
            if (a == null)
                return CardsCore.Cards.Rank.Zero;
            if (a.Rank2 == CardsCore.Cards.Rank.AceLow && iii)
                return CardsCore.Cards.Rank.AceHigh;
            return a.Rank2;
        }

        /// <summary>
        /// True only when both suits are red (Hearts or Diamonds) or both are black (Spades or
        /// Clubs). Any other suit, such as Unset, always gives false, even when it matches itself.
        /// </summary>
        public bool IsSameColour(CardsCore.Cards.Suit a, CardsCore.Cards.Suit iii)
        {
            if (a == CardsCore.Cards.Suit.Hearts || a == CardsCore.Cards.Suit.Diamonds)
                if (iii == CardsCore.Cards.Suit.Hearts || iii == CardsCore.Cards.Suit.Diamonds)
                    return true;
            if (a == CardsCore.Cards.Suit.Spades || a == CardsCore.Cards.Suit.Clubs)
                if (iii == CardsCore.Cards.Suit.Spades || iii == CardsCore.Cards.Suit.Clubs)
                    return true;
            return false;
        }

        /// <summary>
        /// True when iii is the rank directly below a. The base rank is FoundationRank when set,
        /// else AceLow; without RankWrapped nothing lies below the base, so IsPreviousRank(AceLow,
        /// x) is false.
        /// </summary>
        public bool IsPreviousRank(CardsCore.Cards.Rank a, CardsCore.Cards.Rank iii)
        {
            CardsCore.Cards.Rank j;
            if (Board.vars.FoundationRank > 0)
                j = Board.vars.FoundationRank;
            else
                j = CardsCore.Cards.Rank.AceLow;
            if (!Board.vars.RankWrapped && a == j) return false;
            // The candidate is a's enum value minus one. With aces high a result equal to AceLow
            // is replaced by AceHigh; otherwise a result equal to Zero wraps to King.
            CardsCore.Cards.Rank k = (CardsCore.Cards.Rank)((int)a - 1);
            if (Board.vars.AcesHigh)
            {
                if (k == CardsCore.Cards.Rank.AceLow)
                    k = CardsCore.Cards.Rank.AceHigh;
            }
            else if (k == CardsCore.Cards.Rank.Zero)
                k = CardsCore.Cards.Rank.King;
            if (iii == k) return true;
            return false;
        }

        /// <summary>
        /// True when iii is the rank directly above a. Without RankWrapped, the base rank
        /// (FoundationRank, or AceLow if unset) can never be the next rank.
        /// </summary>
        public bool IsNextRank(CardsCore.Cards.Rank a, CardsCore.Cards.Rank iii)
        {
            CardsCore.Cards.Rank j;
            if (Board.vars.FoundationRank > 0)
                j = Board.vars.FoundationRank;
            else
                j = CardsCore.Cards.Rank.AceLow;
            if (!Board.vars.RankWrapped && iii == j) return false;
            // The candidate is a's enum value plus one. With aces high, one past AceHigh wraps to
            // Two; otherwise a result equal to AceHigh becomes AceLow.
            CardsCore.Cards.Rank k = (CardsCore.Cards.Rank)((int)a + 1);
            if (Board.vars.AcesHigh)
            {
                if (k == CardsCore.Cards.Rank.AceHigh + 1)
                    k = CardsCore.Cards.Rank.Two;
            }
            else if (k == CardsCore.Cards.Rank.AceHigh)
                k = CardsCore.Cards.Rank.AceLow;
            if (iii == k) return true;
            return false;
        }

        /// <summary>
        /// True when iii is one step above or below a, under the same base-rank, wrapping and ace
        /// rules.
        /// </summary>
        public bool IsAdjacentRank(CardsCore.Cards.Rank a, CardsCore.Cards.Rank iii)
        {
            if (IsNextRank(a, iii)) return true;
            if (IsPreviousRank(a, iii)) return true;
            return false;
        }

        /// <summary>
        /// True when card iii may go onto card a in a tableau: both face up, opposite colours, and
        /// iii one rank below a. A null argument is reported as incorrect parameters and gives
        /// false.
        /// </summary>
        public bool CanStackOnTableau(CardsCore.Card a, CardsCore.Card iii)
        {
            if (a == null || iii == null)
            {
                Log2.ReportIncorrectParameters();
                return false;
            }
            if (!a.FaceUp2 || !iii.FaceUp2)
                return false;
            if (IsSameColour(a.Suit2, iii.Suit2))
                return false;
            if (!IsPreviousRank(a.Rank2, iii.Rank2))
                return false;
            return true;
        }

        /// <summary>
        /// Same checks as CanStackOnTableau, except the suits must be equal instead of different
        /// colours; iii must still be one rank below a.
        /// </summary>
        public bool CanBuildFoundation(CardsCore.Card a, CardsCore.Card iii)
        {
            if (a == null || iii == null)
            {
                Log2.ReportIncorrectParameters();
                return false;
            }
            if (!a.FaceUp2 || !iii.FaceUp2)
                return false;
            if (a.Suit2 != iii.Suit2)
                return false;
            if (!IsPreviousRank(a.Rank2, iii.Rank2))
                return false;
            return true;
        }

        #endregion
    }
}
