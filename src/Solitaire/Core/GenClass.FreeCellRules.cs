/*
 * Sets up and runs two families of solitaire layouts on the shared Board: a 104-card wheel game
 * with sixteen tableaus on an arc and eight foundations, and 52-card games built from tableaus,
 * cells and foundations. Each setup registers deal, pickup, drop and autoplay callbacks. The deal
 * callbacks fill Board.deal.Place with place codes, 100 + n for cells and 200 + n for tableaus,
 * and the move code uses the same codes. In the wheel game a click on target 400 gathers the
 * index-0 card of every tableau holding two or more cards into Board.ruleSet and tags each with
 * its pile in UserData2. ReturnPickedCards later sends those cards back by their tags and hands
 * over to TryAutoplay, while Board.vars.CVar1 limits how many gathers remain. Selection helpers
 * read card faces from the picked-up record when pickedUp > 0 and from the live selection
 * otherwise.
 */
using System;
using App;
using CardsCore;

namespace Solitaire.Core
{
    public partial class GenClass
    {
        public bool TryAutoComplete(int first, int second, sbyte mode)
        {
            // A non-negative first entry in UnsetSlots hands the whole step to TryAutoFoundation
            // and reports true; every later path in this method reports false.
            if (UnsetSlots[0] >= 0)
            {
                TryAutoFoundation(first, second, mode);
                return true;
            }

            // Completion test: each of fans 0 to 11 needs at least four cards, all face up and all
            // with numeric rank pile + 1, so fan 0 may hold only rank 1 and fan 11 only rank 12. A
            // short fan or a single stray card clears the flag, and the loops keep scanning rather
            // than stopping early.
            bool complete = true;
            int kingCount;
            int kingPile;
            for (int pile = 0; pile < 12; pile++)
            {
                CardGroup group = Board.fans.GetGroup(pile);
                if (group.GetNumCards() >= 4)
                {
                    for (int index = 0; index < group.GetNumCards(); index++)
                    {
                        if (group.GetCardAt(index).IsFaceDown() || (int)group.GetCardAt(index).GetRank() != pile + 1)
                        {
                            complete = false;
                        }
                    }
                }
                else
                {
                    complete = false;
                }
            }

            // A finished board is locked, and no further automatic moves are tried.
            if (complete)
            {
                LockBoard();
                return false;
            }

            // Counts face-up kings over fans 0 to 12, fan 12 included. kingPile remembers the last
            // fan other than 12 that shows a king, and stays -1 when every counted king is in fan
            // 12.
            kingCount = 0;
            kingPile = -1;
            for (int pile = 0; pile < 13; pile++)
            {
                CardGroup group = Board.fans.GetGroup(pile);
                for (int index = 0; index < group.GetNumCards(); index++)
                {
                    if (group.GetCardAt(index).GetRank() == Cards.Rank.King && group.GetCardAt(index).IsShowing())
                    {
                        if (pile != 12)
                        {
                            kingPile = pile;
                        }

                        kingCount++;
                    }
                }
            }

            // With exactly four kings showing, one that is still outside fan 12 is swapped toward
            // fan 12 with 0.2 as the timing argument. If all four already sit there,
            // OnFrameIdle(true) runs instead. Any other king count does nothing.
            if (kingCount == 4)
            {
                if (kingPile >= 0)
                {
                    gameHost.GetGestures().MoveStockSwap(1, kingPile, 12, 0.2f);
                    return false;
                }

                OnFrameIdle(true);
                return false;
            }

            return false;
        }

        /// <summary>
        /// Awards 100 points for each of fans 0 to 11 whose first four cards are face up and all
        /// have numeric rank pile + 1. Unlike TryAutoComplete, cards beyond index 3 are ignored.
        /// Example: if only fans 2 and 5 qualify the result is 200, and the maximum is 1200.
        /// </summary>
        public int ComputeStackBonus()
        {
            int bonus = 0;
            for (int pile = 0; pile < 12; pile++)
            {
                CardGroup group = Board.fans.GetGroup(pile);
                if (group.GetNumCards() >= 4)
                {
                    bool complete = true;
                    for (int index = 0; index < 4; index++)
                    {
                        if (group.GetCardAt(index).IsFaceDown() || (int)group.GetCardAt(index).GetRank() != pile + 1)
                        {
                            complete = false;
                        }
                    }

                    if (complete)
                    {
                        bonus += 100;
                    }
                }
            }

            return bonus;
        }

        /// <summary>
        /// Maps a clock-style slot to an angle in radians by splitting 6.2831855 (2π) into twelve
        /// steps, so slot 3 gives π/2 and slot 12 gives 2π.
        /// </summary>
        private float ComputeSlotAngle(int slot)
        {
            // One wrap in each direction brings -11..24 into 1..12, so 14 becomes 2 and 0 becomes
            // 12. Values further out stay outside that range.
            if (slot > 12)
            {
                slot = slot - 12;
            }

            if (slot < 1)
            {
                slot = slot + 12;
            }

            float angle = ((float)slot * 6.2831855f) / 12f;
            // Slots 1 and 7 lose angleStep and slots 5 and 11 gain it. Slots 2 and 8 lose
            // angleOffset and slots 4 and 10 gain it. Slots 3, 6, 9 and 12 keep their evenly
            // spaced angle.
            if (slot == 1 || slot == 7)
            {
                angle = angle - angleStep;
            }
            else if (slot == 5 || slot == 11)
            {
                angle = angle + angleStep;
            }
            else if (slot == 2 || slot == 8)
            {
                angle = angle - angleOffset;
            }
            else if (slot == 4 || slot == 10)
            {
                angle = angle + angleOffset;
            }

            return angle;
        }

        /// <summary>
        /// Builds the 104-card wheel layout: face-up cards, eight foundations in two rows of four,
        /// sixteen tableaus on an arc, and the deck. The callbacks registered here make
        /// PlaceAcesAndKings, TryMoveToFoundation and ContinuePickup drive the deal, drops and
        /// autoplay.
        /// </summary>
        public void SetUpWheelGame()
        {
            // pickupRule and dropRule are refs, so the rule assignments below write straight into
            // Board.vars.
            ref SelectionRule pickupRule = ref Board.vars.SelPickupRule;
            ref SelectionRule dropRule = ref Board.vars.SelDropRule;
            SetCardScale(GetCardScaleOrDefault(), GetCardScaleValue());
            ClearDealHooks();

            Board.vars.RankWrapped = true;
            SetUpDeck((short)104, (short)104, DealType.AllCardsFaceUp, 1f);

            SetDealSetupCallback(new MoveCallback(PlaceAcesAndKings));
            SetDropCallback(new DropCallback(TryMoveToFoundation));
            SetAutoPlayCallback(new MoveCallback(ContinuePickup));
            pickupRule.TableauRule = 8;
            pickupRule.FoundationRule = 8;
            dropRule.TableauRule = 4;
            dropRule.TableauSpaceRule = 19;
            dropRule.FoundationRule = 13;

            LayoutFoundations((short)8, (short)13, GetScaledX(0), -GetScaledY(0), GetScaledX(1), 0f, (sbyte)0, (sbyte)2, Cards.Rank.AceLow);

            // LayoutFoundations places all eight foundations. Foundations 4 to 7 are then moved
            // under foundations 0 to 3: they share the same X and sit one card height plus a
            // GetYValue(1) fraction lower. Each moved foundation is laid out again so its cards
            // follow.
            for (int index = 4; index < 8; index++)
            {
                Board.foundations.GetGroup(index).State.Pos.X = Board.foundations.GetGroup(index - 4).State.Pos.X;
                Board.foundations.GetGroup(index).State.Pos.Y = Board.foundations.GetGroup(index - 4).State.Pos.Y - layout.CardHeight * (1f + GetYValue(1));
                Board.foundations.GetGroup(index).LayoutCards();
            }

            gameHost.GetCardLoader().ApplyRankToSpace(Cards.Rank.AceLow, (short)10);
            gameHost.GetCardLoader().ApplyRankToSpace(Cards.Rank.King, (short)11);

            LayoutTableaus((short)16, 0f, 0f, 0.1f, true, null);

            // The sixteen tableaus are spread over a 240-degree arc. index * 240 / 15 - 120 runs
            // from -120 degrees for tableau 0 to +120 for tableau 15 in 16-degree steps, and
            // 0.017453292 converts degrees to radians. Sine drives X and cosine drives Y, so
            // tableaus near the middle index get the largest cosine term.
            for (int index = 0; index < 16; index++)
            {
                CardGroup tableau = Board.tableaus.GetGroup(index);
                float angle = ((float)index * 240f / 15f - 120f) * (0.017453292f);
                tableau.State.Pos.X = (float)(Math.Sin(angle) * layout.CardWidth * GetXValue(2) + layout.CardWidth * GetXValue(3));
                tableau.State.Pos.Y = (float)(Math.Cos(angle) * GetScaledY(2) + layout.CardHeight * 0.5f - GetScaledY(3));
                tableau.AlignCards(CardGroup.AlignType.Stacked, 0, 0f, 0f, 0f, 0f);
            }

            LayoutDeck(GetScaledX(4), -GetScaledY(4), 1, false);
            Board.vars.QuickCheckFoundationsFirst = true;
            // CVar1 = 3 is the number of gathers TryMoveToFoundation will still perform. Each
            // gather decrements it, and UpdateRuleHighlights reads it.
            Board.vars.CVar1 = 3;

            UpdateRuleHighlights(true);
            ShowPileSpaces();
        }

        /// <summary>
        /// Deal setup callback for the wheel game. It gives every deal slot a destination code in
        /// deal.Place and turns every card face up.
        /// </summary>
        public bool PlaceAcesAndKings(int first, int second, sbyte mode)
        {
            GenClass.Deal deal = Board.deal;
            int nextPile = 0;
            // The deal must be running, non-empty and no larger than the ruleSet pile; otherwise
            // an internal error is reported and the deal is refused.
            if (!Board.isDealing || deal.Cards.Length <= 0 ||
                Board.ruleSet.State.NumCards < deal.Cards.Length)
            {
                Log2.ReportInternalError(null);
                return false;
            }

            // These flags are indexed by suit value. They let only the first ace and the first
            // king of each suit go to their fixed places, and later copies fall through to the
            // tableaus.
            bool[] acePlaced = new bool[4];
            bool[] kingPlaced = new bool[4];
            for (int index = 0; index < deal.Cards.Length; index++)
            {
                Cards.Suit suit;
                Cards.Rank rank;
                // Deal slot index reads ruleSet card Length - index - 1, so slot 0 takes the last
                // card of the pile and the pile is consumed from its end.
                GetCardFace(Board.ruleSet.GetCardAt(deal.Cards.Length - index - 1), Board.vars.AcesHigh, out suit, out rank);
                if (rank == Cards.Rank.AceLow && !acePlaced[(int)suit])
                {
                    deal.Place[index] = (short)(FoundationBase + (int)suit);
                    deal.Cards.GetCard(index).FaceUp = true;
                    acePlaced[(int)suit] = true;
                }
                else if (rank == Cards.Rank.King && !kingPlaced[(int)suit])
                {
                    // The first king of each suit is given place 14 + suit, a range apart from the
                    // FoundationBase + suit places used for aces.
                    deal.Place[index] = (short)(14 + (int)suit);
                    deal.Cards.GetCard(index).FaceUp = true;
                    kingPlaced[(int)suit] = true;
                }
                else
                {
                    // Every other card is dealt round-robin to places 200 + n. Example: 104 cards
                    // minus four aces and four kings leaves 96, which is six per tableau across
                    // the sixteen wheel tableaus.
                    deal.Place[index] = (short)(200 + nextPile);
                    deal.Cards.GetCard(index).FaceUp = true;
                    nextPile++;
                    if (nextPile >= Board.tableaus.GetCount())
                    {
                        nextPile = 0;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Drop callback for the wheel game. A click is offered first to the tableaus (200) and
        /// then to the foundations. The gather below runs only when neither handles the click and
        /// CanStartFoundationRun passes.
        /// </summary>
        public bool TryMoveToFoundation(sbyte mode, bool flag, sbyte pickedUp)
        {
            if (TryHandleClick(mode, flag, pickedUp, (short)200))
            {
                return true;
            }

            if (TryHandleClick(mode, flag, pickedUp, (short)FoundationBase))
            {
                return true;
            }

            if (CanStartFoundationRun(mode, flag, pickedUp))
            {
                // With no gathers left, the click is swallowed: true is returned and nothing
                // moves.
                if (Board.vars.CVar1 <= 0)
                {
                    return true;
                }

                // The counter is spent before any card moves, and the highlights are refreshed at
                // once from the new value.
                Board.vars.CVar1--;
                UpdateRuleHighlights(true);
                if (pickedUp > 0)
                {
                    Log2.ReportInternalError(null);
                }

                // This runs in two passes. Pass 0 only counts tableaus holding at least two cards,
                // because PrepareAnimation at the start of pass 1 needs that count before any card
                // is added. Pass 1 then queues the card at index 0 of each such tableau for a move
                // into Board.ruleSet.
                int moveCount = 0;
                for (int pass = 0; pass < 2; pass++)
                {
                    if (pass == 1 && moveCount > 0)
                    {
                        gameHost.GetCards().PrepareAnimation(moveCount, 1, 0.5f, (Cards.AnimationCallback)null);
                    }

                    for (int pile = 0; pile < Board.tableaus.GetCount(); pile++)
                    {
                        CardGroup tableau = Board.tableaus.GetGroup(pile);
                        if (tableau.GetNumCards() >= 2)
                        {
                            if (pass == 0)
                            {
                                moveCount++;
                            }
                            else
                            {
                                Card bottom = tableau.GetCardAt(0);
                                if (bottom.GetUserData2() != 0)
                                {
                                    Log2.NoteWarning("UD1 = " + bottom.GetUserData2().ToString());
                                }

                                // The source pile is stored on the card as 100 + pile in
                                // UserData2, and ReturnPickedCards decodes it to send the card
                                // back. A non-zero value already there only raises a warning and
                                // is then overwritten.
                                bottom.SetUserData2(100 + pile);
                                gameHost.GetCards().AddCardToAnimation(tableau, 0, (CardGroup)Board.ruleSet, -1, false, false);
                            }
                        }
                    }

                    // If anything was queued, the batch is finished and ReturnPickedCards runs on
                    // completion. If no tableau qualified, the counter is still spent but no
                    // animation starts.
                    if (pass == 1 && moveCount > 0)
                    {
                        gameHost.GetCards().FinishAddingCards(true);
                        gameHost.GetGestures().SetCompletionCallback(new MoveCallback(ReturnPickedCards));
                    }
                }
            }

            // A gather, or a click that triggers no action, reports false.
            return false;
        }

        /// <summary>
        /// Completion step of a gather: sends every card in Board.ruleSet back to the tableau
        /// recorded in its UserData2, then chains into ContinuePickup. An empty ruleSet is reported
        /// as an internal error.
        /// </summary>
        public bool ReturnPickedCards(int first, int second, sbyte mode)
        {
            if (Board.ruleSet.GetNumCards() <= 0)
            {
                Log2.ReportInternalError(null);
                return false;
            }

            // All tags are checked before any animation is prepared. A single out-of-range pile
            // (tag - 100 outside 0 to tableau count - 1) therefore aborts with no card moved and
            // every tag left as it was.
            for (int index = 0; index < Board.ruleSet.GetNumCards(); index++)
            {
                Card card = Board.ruleSet.GetCardAt(index);
                int pile = -1;
                if (card != null)
                {
                    pile = card.GetUserData2() - 100;
                }

                if (pile < 0 || pile >= Board.tableaus.GetCount())
                {
                    Log2.Error("Bad UD2 in card " + index.ToString() + ": " + card.GetUserData2().ToString());
                    return false;
                }
            }

            gameHost.GetCards().PrepareAnimation((int)Board.ruleSet.GetNumCards(), 1, 0.5f, (Cards.AnimationCallback)null);
            // Cards are added from the highest index down. Each tag is reset to 0 before its move,
            // so the non-zero warning in a later gather stays quiet for these cards.
            for (int index = Board.ruleSet.GetNumCards() - 1; index >= 0; index--)
            {
                Card card = Board.ruleSet.GetCardAt(index);
                int pile = -1;
                if (card != null)
                {
                    pile = card.GetUserData2() - 100;
                }

                if (pile >= 0 && pile < Board.tableaus.GetCount())
                {
                    card.SetUserData2(0);
                    gameHost.GetCards().AddCardToAnimation((CardGroup)Board.ruleSet, index, Board.tableaus.GetGroup(pile), -1, true, false);
                }
                else
                {
                    Log2.ReportInternalError(null);
                    return false;
                }
            }

            gameHost.GetCards().FinishAddingCards(true);
            // Once the return animation completes, ContinuePickup runs TryAutoplay.
            gameHost.GetGestures().SetCompletionCallback(new MoveCallback(ContinuePickup));
            return true;
        }

        /// <summary>
        /// Forwards to TryAutoplay so the same routine can serve as both the autoplay callback and
        /// a gesture completion callback.
        /// </summary>
        public bool ContinuePickup(int first, int second, sbyte mode)
        {
            return TryAutoplay(first, second, mode);
        }

        /// <summary>
        /// Returns the place the selection came from: the picked-up record when pickedUp &gt; 0,
        /// otherwise the current selection's fromWhere.
        /// </summary>
        public short GetPickupPlace(sbyte pickedUp)
        {
            if (pickedUp > 0)
            {
                return Board.selection.pickedUp.FromPlace;
            }
            else
            {
                return Board.selection.fromWhere;
            }
        }

        /// <summary>
        /// Returns the number of selected cards, read from the same two sources as GetPickupPlace.
        /// CanStartFoundationRun and IsValidDropTarget treat zero or less as nothing selected.
        /// </summary>
        public short GetPickupCount(sbyte pickedUp)
        {
            if (pickedUp > 0)
            {
                return Board.selection.pickedUp.NumCards;
            }
            else
            {
                return Board.selection.cardGroup.State.NumCards;
            }
        }

        /// <summary>
        /// Reads the suit and rank of one selected card, either from the compact TinyCards of the
        /// picked-up record or from the selection's card group. A null acesHigh falls back to
        /// Board.vars.AcesHigh, and when aces are high AceLow is reported as AceHigh.
        /// </summary>
        public bool TryGetCardFace(int index, out Cards.Suit suit, out Cards.Rank rank, bool? acesHigh, sbyte pickedUp)
        {
            if (!acesHigh.HasValue)
            {
                acesHigh = Board.vars.AcesHigh;
            }

            if (pickedUp > 0)
            {
                // An out-of-range index logs an error and returns false with both outputs Unset,
                // so callers must check the result before using the values.
                if (index < 0 || index >= Board.selection.pickedUp.NumCards)
                {
                    Log2.Error("No picked up card " + index.ToString() + " (num: " + Board.selection.pickedUp.NumCards.ToString() + ").");
                    suit = Cards.Suit.Unset;
                    rank = Cards.Rank.Unset;
                    return false;
                }

                suit = (Cards.Suit)Board.selection.pickedUp.TinyCards[index].Suit;
                rank = (Cards.Rank)Board.selection.pickedUp.TinyCards[index].Rank;
                if (rank == Cards.Rank.AceLow && acesHigh.Value)
                {
                    rank = Cards.Rank.AceHigh;
                }

                return true;
            }
            else
            {
                // On this branch a missing card shows up as a null from GetCardAt rather than
                // through an explicit bounds test.
                Card card = Board.selection.cardGroup.GetCardAt(index);
                if (card == null)
                {
                    Log2.Error("No card " + index.ToString() + " (num: " + Board.selection.cardGroup.GetNumCards().ToString() + ").");
                    suit = Cards.Suit.Unset;
                    rank = Cards.Rank.Unset;
                    return false;
                }

                suit = card.Suit2;
                rank = card.Rank2;
                if (rank == Cards.Rank.AceLow && acesHigh.Value)
                {
                    rank = Cards.Rank.AceHigh;
                }

                return true;
            }
        }

        /// <summary>
        /// Does the same lookup as TryGetCardFace but narrows the results to sbyte, returning -1
        /// for both values on failure instead of Unset.
        /// </summary>
        public bool TryGetCardFaceTiny(int index, out sbyte suit, out sbyte rank, bool? acesHigh, sbyte pickedUp)
        {
            Cards.Suit cardSuit;
            Cards.Rank cardRank;
            if (!TryGetCardFace(index, out cardSuit, out cardRank, acesHigh, pickedUp))
            {
                suit = -1;
                rank = -1;
                return false;
            }

            suit = (sbyte)cardSuit;
            rank = (sbyte)cardRank;
            return true;
        }

        /// <summary>
        /// Returns the raw suit of one selected card, with -1 for a bad index.
        /// </summary>
        public sbyte GetCardSuit(int index, sbyte pickedUp)
        {
            if (pickedUp > 0)
            {
                if (index < 0 || index >= Board.selection.pickedUp.NumCards)
                {
                    Log2.Error("No picked up card " + index.ToString() + " (num: " + Board.selection.pickedUp.NumCards.ToString() + ").");
                    return -1;
                }

                return Board.selection.pickedUp.TinyCards[index].Suit;
            }
            else
            {
                Card card = Board.selection.cardGroup.GetCardAt(index);
                if (card == null)
                {
                    Log2.Error("No card " + index.ToString() + " (num: " + Board.selection.cardGroup.GetNumCards().ToString() + ").");
                    return -1;
                }

                return (sbyte)card.Suit2;
            }
        }

        /// <summary>
        /// Returns the raw rank of one selected card, with -1 for a bad index. Unlike
        /// TryGetCardFace, AceLow is never promoted to AceHigh here.
        /// </summary>
        public sbyte GetCardRank(int index, sbyte pickedUp)
        {
            if (pickedUp > 0)
            {
                if (index < 0 || index >= Board.selection.pickedUp.NumCards)
                {
                    Log2.Error("No picked up card " + index.ToString() + " (num: " + Board.selection.pickedUp.NumCards.ToString() + ").");
                    return -1;
                }

                return Board.selection.pickedUp.TinyCards[index].Rank;
            }
            else
            {
                Card card = Board.selection.cardGroup.GetCardAt(index);
                if (card == null)
                {
                    Log2.Error("No card " + index.ToString() + " (num: " + Board.selection.cardGroup.GetNumCards().ToString() + ").");
                    return -1;
                }

                return (sbyte)card.Rank2;
            }
        }

        /// <summary>
        /// Returns true only when nothing is selected, flag is false and the click target is 400,
        /// which TryMoveToFoundation treats as a gather request. The single | evaluates
        /// GetPickupCount even when flag is already true.
        /// </summary>
        public bool CanStartFoundationRun(sbyte mode, bool flag, sbyte pickedUp)
        {
            if (GetPickupCount(pickedUp) > 0 | flag)
            {
                return false;
            }

            if (ClickTarget != 400)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Same test as CanStartFoundationRun, but for click target 500.
        /// </summary>
        public bool CanStartReserveRun(sbyte mode, bool flag, sbyte pickedUp)
        {
            if (GetPickupCount(pickedUp) > 0 | flag)
            {
                return false;
            }

            if (ClickTarget != 500)
            {
                return false;
            }

            return true;
        }

        public void StartDealAnimation()
        {
            // Moves as many cards as Board.rules currently holds from waste to stock, with 0.3 as
            // the timing argument.
            gameHost.GetGestures().MoveWasteToStockCount((int)Board.rules.State.NumCards, true, 0.3f);
        }

        /// <summary>
        /// Draws up to count cards from Board.ruleSet and runs callback when the draw finishes. An
        /// empty pile calls callback at once with zeros, when one is given, and draws nothing. A
        /// short pile is clamped: count 3 with 2 cards left draws 2.
        /// </summary>
        public void QueueCallback(int count, MoveCallback callback, float delay)
        {
            DeckPile deck = Board.ruleSet;
            if (deck.State.NumCards <= 0)
            {
                if (callback != null)
                {
                    callback(0, 0, 0);
                }

                return;
            }

            if (deck.State.NumCards < count)
            {
                count = deck.State.NumCards;
            }

            gameHost.GetGestures().DrawCards(count, delay);
            gameHost.GetGestures().SetCompletionCallback(callback);
        }

        /// <summary>
        /// Takes the numeric rank of the last card in Board.ruleSet and, through SetDealStatus,
        /// resizes Board.deal.Cards to that many entries. It always returns true.
        /// </summary>
        public bool MoveTopCardToFoundation(int first, int second, sbyte mode)
        {
            SetDealStatus((short)Board.ruleSet.GetCardAt(Board.ruleSet.State.NumCards - 1).Rank2);
            return true;
        }

        /// <summary>
        /// Chooses the deck space type for the current variant. The first group of variants always
        /// gets 1 and the second group always gets 2. The third group gets 1 while CVar1 is
        /// positive and 2 once CVar1 is 0 or below. Variants in none of the groups keep their
        /// previous type, and a CVar1 of -1 skips the update unless force is true.
        /// </summary>
        public void UpdateRuleHighlights(bool force)
        {
            if (-1 == Board.vars.CVar1 && !force)
            {
                return;
            }

            if (variant == FortyThievesIndex || variant == VariantWheelAlt || variant == ChallengeVariant || variant == TableauModeHalfColumns ||
                variant == VariantWheelSpread || variant == VariantWheelGrid || variant == DefaultGameNum || variant == VariantWheelLock ||
                variant == VariantWheelCycle || variant == LowVariant || variant == VariantWheelSolo || variant == AcesUpIndex ||
                variant == VariantWasteFan)
            {
                gameHost.GetCardLoader().SetDeckSpaceType((sbyte)1);
            }
            else if (variant == VariantCornerOne || variant == VariantCellsOpen || variant == VariantCornerTwo || variant == ModeGamma ||
                variant == KlondikeIndex || variant == VariantSpiderRun || variant == VariantSpiderBuild || variant == VariantSpiderLock ||
                variant == VariantFreeCellLike || variant == VariantSpiderGrid || variant == ModeReverseDeal || variant == VariantSpiderPair ||
                variant == VariantSpiderTriple)
            {
                gameHost.GetCardLoader().SetDeckSpaceType((sbyte)2);
            }
            else if (variant == VariantWheelDeal || IsStandardVariant() || variant == VariantTableauBuild || variant == VariantCellsRun ||
                variant == FreeCellIndex || variant == KlondikeVariantB || variant == KlondikeVariantA || variant == ReserveModeWaste ||
                variant == ReserveModeRuns || variant == ModeEta || variant == ReserveModeCells || variant == ClassicVariant ||
                variant == TableauModeColumns || IsReserveMode() || variant == PyramidVariant || variant == ModeZeta)
            {
                if (Board.vars.CVar1 > 0)
                {
                    gameHost.GetCardLoader().SetDeckSpaceType((sbyte)1);
                }
                else
                {
                    gameHost.GetCardLoader().SetDeckSpaceType((sbyte)2);
                }
            }
        }

        /// <summary>
        /// The status value is used directly as the new length of the deal card list.
        /// </summary>
        public void SetDealStatus(short status)
        {
            Board.deal.Cards.Resize(status);
        }

        /// <summary>
        /// Applies fixed spread settings to the group and then checks its alignment. False means
        /// the group was null or is not aligned as HorzSpreadFan1; in the second case the spread
        /// settings have already been applied.
        /// </summary>
        public bool ArrangeGroupFan(CardGroup group)
        {
            if (group == null)
            {
                Log2.ReportIncorrectParameters(null);
                return false;
            }

            group.SetSpreadParams(2f, 0.5f, true);
            if (group.GetAlign() != CardGroup.AlignType.HorzSpreadFan1)
            {
                Log2.ReportNotSetup(null);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Builds the single-deck cells-and-tableau layout. Variant checks choose the pickup and
        /// drop rules, the deal callback, per-tableau card caps and one of three layouts.
        /// Foundations and tableaus are laid out before cells and the deck, because those later
        /// positions are copied from tableau and foundation coordinates.
        /// </summary>
        public void SetUpTableauGame()
        {
            ref SelectionRule pickupRule = ref Board.vars.SelPickupRule;
            ref SelectionRule dropRule = ref Board.vars.SelDropRule;
            SetCardScale(GetCardScaleOrDefault(), GetCardScaleValue());
            ClearDealHooks();

            SetUpDeck((short)52, (short)52, DealType.AllCardsFaceUp, 1f);
            Board.vars.RemoveDeckAfterDeal = true;
            pickupRule.CellRule = 0;
            pickupRule.FoundationRule = 0;
            // CellsBuild, CellsSpace and CellsFan use tableau rule 2 and every other variant uses
            // 1. The drop rule then copies whichever value was chosen.
            if (variant == VariantCellsBuild || variant == VariantCellsSpace || variant == VariantCellsFan)
            {
                pickupRule.TableauRule = 2;
            }
            else
            {
                pickupRule.TableauRule = 1;
            }

            dropRule.CellRule = 0;
            dropRule.FoundationRule = 10;
            dropRule.TableauRule = pickupRule.TableauRule;
            // Only CellsSpace and CellsFan set a rule for empty tableaus, together with
            // TableauSpaceRank 13.
            if (variant == VariantCellsSpace || variant == VariantCellsFan)
            {
                dropRule.TableauSpaceRule = 17;
                Board.vars.TableauSpaceRank = 13;
            }

            // Deal callback: CellsSpace uses DealWheelCards, CellsFan uses DealBonusCards, and all
            // others use DealTableauForward.
            if (variant == VariantCellsSpace)
            {
                SetDealSetupCallback(new MoveCallback(DealWheelCards));
            }
            else if (variant == VariantCellsFan)
            {
                SetDealSetupCallback(new MoveCallback(DealBonusCards));
            }
            else
            {
                SetDealSetupCallback(new MoveCallback(DealTableauForward));
            }

            SetPickupCallback(new PickupCallback(IsValidDropTarget));
            SetDropCallback(new DropCallback(CanDropOnTableau));
            SetAutoPlayCallback(new MoveCallback(TryAutoplay));
            Board.vars.TableauShowSpaces = true;

            // maxCards stays null for variants without a cap and is passed on to LayoutTableaus.
            // The capped variants are the same five that IsFoundationLayout reports.
            short? maxCards;
            maxCards = null;
            if (variant == VariantTableauFoundation)
            {
                maxCards = (short)20;
            }
            else if (variant == VariantTableauGrid)
            {
                maxCards = (short)20;
            }
            else if (variant == VariantCellsBuild)
            {
                maxCards = (short)18;
            }
            else if (variant == VariantCellsSpace)
            {
                maxCards = (short)19;
            }
            else if (variant == VariantCellsFan)
            {
                maxCards = (short)18;
            }

            // CellsSpace puts the foundations in a column at RightColumnX with eight tableaus.
            // CellsFan uses ten tableaus one row below a foundation row. All other variants use a
            // foundation row and eight tableaus.
            if (variant == VariantCellsSpace)
            {
                LayoutFoundations((short)4, (short)13, Geometry.RightColumnX, 0f, 0f, Geometry.FanStepY, (sbyte)1, (sbyte)1, Cards.Rank.AceLow);
                LayoutTableaus((short)8, -layout.CardWidth * 0.6f, Geometry.PileRowY, layout.CardWidth * 0.07f, true, maxCards);
            }
            else if (variant == VariantCellsFan)
            {
                LayoutFoundations((short)4, (short)13, 0f, Geometry.PileRowY, layout.CardWidth * 0.1f, 0f, (sbyte)1, (sbyte)1, Cards.Rank.AceLow);
                LayoutTableaus((short)10, 0f, Geometry.PileRowY - layout.CardHeight * 1.2f, layout.CardWidth * 0.04f, true, maxCards);
            }
            else
            {
                // Foundation spaces are shown only in a full-featured build, and then only for
                // TableauFoundation and CellsBuild.
                bool showSpaces = false;
                if (IsFullFeatured())
                {
                    if (variant == VariantTableauFoundation || variant == VariantCellsBuild)
                    {
                        showSpaces = true;
                    }
                }

                LayoutFoundationRow(Cards.Rank.AceLow, GetXValue(1) * layout.CardWidth, showSpaces);
                LayoutTableaus((short)8, 0f, Geometry.PileRowBelowY, GetScaledX(0), true, maxCards);
            }

            if (variant == VariantTableauFoundation || variant == VariantCellsBuild)
            {
                bool fullFeatured = false;
                if (IsFullFeatured())
                {
                    fullFeatured = true;
                }

                LayoutCells(GetXValue(1) * layout.CardWidth, fullFeatured);
            }
            else if (variant == VariantCellsSpace)
            {
                // CellsSpace gets eight cells, each placed under the tableau with the same index
                // on SecondBottomRowY, with place ids 100 + index.
                Board.cells.SetCount(8);

                for (int index = 0; index < 8; index++)
                {
                    CardGroup cell = Board.cells.GetGroup(index);
                    cell.SetNumCards((short)0);
                    cell.State.Pos.X = Board.tableaus.GetGroup(index).State.Pos.X;
                    cell.State.Pos.Y = Geometry.SecondBottomRowY;
                    cell.State.Pos.Z = DepthZ;
                    cell.FillGroupChecked(gameHost.GetCards(), "Cell", 1, 0, 1, 1, cell.State.Pos.X, cell.State.Pos.Y, cell.State.Pos.Z, 1, CardGroup.AlignType.Stacked, 0, 0f, 0f, 0f, 0f,
                         (sbyte)0, 100 + index, 0);
                    cell.State.RenderSpaceIfEmpty = true;
                }

                // Tableau rendering is capped at the cell row's Y plus 0.2 card height, so long
                // columns stop there.
                for (int index = 0; index < Board.tableaus.GetCount(); index++)
                {
                    Board.tableaus.GetGroup(index).SetMaxRenderY(Board.cells.GetGroup(0).State.Pos.Y + layout.CardHeight * 0.2f);
                }
            }
            else if (variant == VariantCellsFan)
            {
                LayoutCells(-1f, false);
                // CellsFan sets cells 2 and 3 to the negated X of cells 1 and 0, mirroring them
                // about X = 0. It then swaps X between each foundation and the cell with the same
                // index and lays both out again.
                for (int index = 2; index < 4; index++)
                {
                    CardGroup cell = Board.cells.GetGroup(index);
                    if (index == 2)
                    {
                        cell.State.Pos.X = -Board.cells.GetGroup(1).State.Pos.X;
                    }

                    if (index == 3)
                    {
                        cell.State.Pos.X = -Board.cells.GetGroup(0).State.Pos.X;
                    }

                    cell.ApplyLayout(0, false, 0f, 0f, 0f, 0f, false);
                }

                for (int index = 0; index < 4; index++)
                {
                    CardGroup foundation = Board.foundations.GetGroup(index);
                    CardGroup cell = Board.cells.GetGroup(index);
                    float foundationX = foundation.State.Pos.X;
                    foundation.State.Pos.X = cell.State.Pos.X;
                    cell.State.Pos.X = foundationX;
                    foundation.ApplyLayout(0, false, 0f, 0f, 0f, 0f, false);
                    cell.ApplyLayout(0, false, 0f, 0f, 0f, 0f, false);
                }
            }
            else
            {
                // The default layout has three cells in a row starting at tableau 0's X, spaced
                // 1.1 card widths apart, with place ids 100 to 102.
                Board.cells.SetCount(3);

                for (int index = 0; index < 3; index++)
                {
                    CardGroup cell = Board.cells.GetGroup(index);
                    cell.SetNumCards((short)0);
                    cell.State.Pos.X = Board.tableaus.GetGroup(0).State.Pos.X + layout.CardWidth * 1.1f * index;
                    cell.State.Pos.Y = Geometry.PileRowY;
                    cell.State.Pos.Z = DepthZ;
                    cell.FillGroupChecked(gameHost.GetCards(), "Cell", 1, 0, 1, 1, cell.State.Pos.X, cell.State.Pos.Y, cell.State.Pos.Z, 1, CardGroup.AlignType.Stacked, 0, 0f, 0f, 0f, 0f,
                         (sbyte)0, 100 + index, 0);
                    cell.State.RenderSpaceIfEmpty = true;
                }
            }

            // The deck lines up with foundation 3 horizontally. In CellsSpace it also shares the
            // cell row's Y.
            if (variant == VariantCellsSpace)
            {
                LayoutDeck(Board.foundations.GetGroup(3).State.Pos.X, Board.cells.GetGroup(0).State.Pos.Y, 2, false);
            }
            else
            {
                LayoutDeck(Board.foundations.GetGroup(3).State.Pos.X, -layout.CardHeight * 2.1f, 2, false);
            }

            ShowPileSpaces();
        }

        /// <summary>
        /// Pickup callback. It decides whether the current selection may move when the target
        /// section is the tableaus (200); every other section is accepted here.
        /// </summary>
        public bool IsValidDropTarget(short place, sbyte pickedUp)
        {
            if (GetPlaceSection(place) != 200)
            {
                return true;
            }

            int count = GetPickupCount(pickedUp);
            if (count <= 0)
            {
                return false;
            }

            int[] pileCounts;
            int targetPile, maxMovable, sourcePile;
            // In KlondikeFive and KlondikeEight a selection of one suit is always allowed. The
            // loop ends early by setting index to count at the first card that differs or cannot
            // be read.
            if (variant == ModeKlondikeFive || variant == ModeKlondikeEight)
            {
                Cards.Suit firstSuit;
                Cards.Rank firstRank;
                if (TryGetCardFace(0, out firstSuit, out firstRank, false, pickedUp))
                {
                    bool sameSuit = true;
                    for (int index = 1; index < count; index++)
                    {
                        Cards.Suit suit;
                        Cards.Rank rank;
                        if (!TryGetCardFace(index, out suit, out rank, false, pickedUp) || suit != firstSuit)
                        {
                            sameSuit = false;
                            index = count;
                        }
                    }

                    if (sameSuit)
                    {
                        return true;
                    }
                }
            }

            // Tableau sizes come from live counts for a picked-up selection, otherwise from the
            // PreSelectionCounts snapshot, which must exist and match the tableau count.
            if (pickedUp > 0)
            {
                pileCounts = new int[Board.tableaus.GetCount()];

                for (int index = 0; index < Board.tableaus.GetCount(); index++)
                {
                    pileCounts[index] = Board.tableaus.GetGroup(index).State.NumCards;
                }
            }
            else
            {
                if (PreSelectionCounts == null)
                {
                    Log2.Error("Pre selection not setup.");
                    return false;
                }

                if (PreSelectionCounts.Length != Board.tableaus.GetCount())
                {
                    Log2.Error("Pre selection size not ok.");
                    return false;
                }

                pileCounts = PreSelectionCounts;
            }

            targetPile = ClickTarget - 200;
            if (targetPile < 0 || targetPile >= Board.tableaus.GetCount())
            {
                return false;
            }

            Board.tableaus.GetGroup(targetPile);

            // Move limit = (empty cells + 1), doubled once for every empty tableau other than the
            // target and the source. Example: 2 empty cells and one other empty tableau give (2 +
            // 1) * 2 = 6.
            maxMovable = 0;
            for (int index = 0; index < Board.cells.GetCount(); index++)
            {
                if (Board.cells.GetGroup(index).State.NumCards == 0)
                {
                    maxMovable++;
                }
            }

            maxMovable = maxMovable + 1;
            // The source pile is derived from the pickup place so that a column left empty by the
            // pickup itself does not count as a free column.
            sourcePile = GetPickupPlace(pickedUp) - 200;
            for (int index = 0; index < Board.tableaus.GetCount(); index++)
            {
                if (index != targetPile)
                {
                    if (pileCounts[index] == 0 && index != sourcePile)
                    {
                        maxMovable = maxMovable * 2;
                    }
                }
            }

            count = GetPickupCount(pickedUp);
            // For the two Klondike variants, each adjacent same-suit pair lowers the counted size
            // by one. Example: suits S S S H H contain three such pairs, so 5 cards count as 2.
            if (variant == ModeKlondikeFive || variant == ModeKlondikeEight)
            {
                if (count > 1)
                {
                    int sameSuitPairs = 0;
                    for (int index = 1; index < count; index++)
                    {
                        Cards.Suit previousSuit, suit;
                        Cards.Rank previousRank, rank;
                        if (TryGetCardFace(index - 1, out previousSuit, out previousRank, false, pickedUp) &&
                            TryGetCardFace(index, out suit, out rank, false, pickedUp))
                        {
                            if (previousSuit == suit)
                            {
                                sameSuitPairs++;
                            }
                        }
                    }

                    count = count - sameSuitPairs;
                }
            }

            // The move is accepted only when the counted size does not exceed the limit.
            if (count > maxMovable)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Drop callback for the tableau games. The click is offered to cells (100), foundations
        /// and tableaus (200) in that order, and the first handler that accepts it ends the search.
        /// </summary>
        public bool CanDropOnTableau(sbyte mode, bool flag, sbyte pickedUp)
        {
            if (TryHandleClick(mode, flag, pickedUp, (short)100))
            {
                return true;
            }

            if (TryHandleClick(mode, flag, pickedUp, (short)FoundationBase))
            {
                return true;
            }

            if (TryHandleClick(mode, flag, pickedUp, (short)200))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Each of these four entry points rebuilds the entire layout and rule set through
        /// SetUpTableauGame.
        /// </summary>
        public void RestartGame()
        {
            SetUpTableauGame();
        }

        public void RestartWithTableau()
        {
            SetUpTableauGame();
        }

        public void ReloadGame()
        {
            SetUpTableauGame();
        }

        public void ResetDeal()
        {
            SetUpTableauGame();
        }

        /// <summary>
        /// Deal setup for CellsSpace. The last four deal slots go to cells 100 to 103, all others
        /// go round-robin to the tableaus, and every card is turned face up. Example: 52 slots over
        /// 8 tableaus gives 48 cards, six per tableau, and then cells 0 to 3 get one card each.
        /// </summary>
        public bool DealWheelCards(int first, int second, sbyte mode)
        {
            int index;
            int nextPile = 0;
            int nextCell = 0;

            GenClass.Deal deal = Board.deal;
            DeckPile deck = Board.ruleSet;

            // A deal that is not running, is empty or is larger than the ruleSet pile is refused
            // without logging.
            if (!Board.isDealing || deal.Cards.Length <= 0)
            {
                return false;
            }

            if (deck.State.NumCards < deal.Cards.Length)
            {
                return false;
            }

            for (index = 0; index < deal.Cards.Length; index++)
            {
                if (index >= deal.Cards.Length - 4)
                {
                    deal.Place[index] = (short)(100 + nextCell);
                    nextCell++;
                }
                else
                {
                    deal.Place[index] = (short)(200 + nextPile);
                    nextPile++;
                    if (nextPile >= Board.tableaus.GetCount())
                    {
                        nextPile = 0;
                    }
                }

                deal.Cards.GetCard(index).FaceUp = true;
            }

            return true;
        }

        /// <summary>
        /// Deal setup for CellsFan. Slots 50 and 51 go to places 100 and 103, since (index - 50) *
        /// 3 gives 0 or 3, and the rest go round-robin to the tableaus. Example: 52 slots over 10
        /// tableaus leaves 50 cards, five per tableau. A deal of 50 or fewer slots fills no cell.
        /// </summary>
        public bool DealBonusCards(int first, int second, sbyte mode)
        {
            int index;
            int nextPile = 0;

            GenClass.Deal deal = Board.deal;
            DeckPile deck = Board.ruleSet;

            if (!Board.isDealing || deal.Cards.Length <= 0)
            {
                return false;
            }

            if (deck.State.NumCards < deal.Cards.Length)
            {
                return false;
            }

            for (index = 0; index < deal.Cards.Length; index++)
            {
                if (index == 50 || index == 51)
                {
                    deal.Place[index] = (short)(100 + (index - 50) * 3);
                }
                else
                {
                    deal.Place[index] = (short)(200 + nextPile);
                    nextPile++;
                    if (nextPile >= Board.tableaus.GetCount())
                    {
                        nextPile = 0;
                    }
                }

                deal.Cards.GetCard(index).FaceUp = true;
            }

            return true;
        }

        /// <summary>
        /// Returns true for exactly the five variants that get a maxCards cap in SetUpTableauGame.
        /// </summary>
        public bool IsFoundationLayout()
        {
            if (variant == VariantTableauFoundation)
            {
                return true;
            }

            if (variant == VariantTableauGrid)
            {
                return true;
            }

            if (variant == VariantCellsBuild)
            {
                return true;
            }

            if (variant == VariantCellsSpace)
            {
                return true;
            }

            if (variant == VariantCellsFan)
            {
                return true;
            }

            return false;
        }
    }
}
