/*
 * Builds several solitaire board layouts and supplies the callbacks that deal, pick up, drop and
 * autoplay cards on them. Each Build...Layout method calls SetUpDeck, registers deal-setup, drop
 * and autoplay callbacks (and in two cases a pickup callback), writes pickup and drop selection
 * rules into Board.vars, positions foundations, fans, tableaus, deck or reserve, and ends with
 * ShowPileSpaces. Deal callbacks fill Board.deal.Place with place codes for each dealt card:
 * FoundationBase plus an index for foundations, 200 plus an index for tableaus, and 300 plus an
 * index for fans. Gesture-driven steps pass themselves or a follow-up method to
 * SetCompletionCallback, so each check runs again only after its move has finished.
 * Board.vars.CVar1 is a shared counter that the layouts set, the drop, redeal and recycle methods
 * lower, and UpdateRuleHighlights shows after each change.
 */
using System;
using App;
using CardsCore;
using Core;

namespace Solitaire.Core
{
    public partial class GenClass
    {
        /// <summary>
        /// Deal-setup callback that assigns fixed places: card 0 goes to FoundationBase, cards 1 to
        /// 4 go to places 200 to 203, and every later card goes to place 600, all turned face up.
        /// For a 7-card deal the places are FoundationBase, 200, 201, 202, 203, 600, 600. It
        /// returns false without touching the deal when no deal is running, when the deal is empty,
        /// or when the rule-set deck holds fewer cards than the deal.
        /// </summary>
        public bool CanDealInitial(Int32 first, Int32 second, SByte slot)
        {
            GenClass.Deal deal = Board.deal;
            if (!Board.isDealing) return false;
            if (deal.Cards.Length <= 0) return false;
            // The deal draws its cards from Board.ruleSet, so a deal longer than the cards left
            // there is rejected before any place is written.
            if (Board.ruleSet.State.NumCards < deal.Cards.Length) return false;
            for (Int32 fa = 0; fa < deal.Cards.Length; fa++)
            {
                if (fa == 0)
                    deal.Place[fa] = FoundationBase;
                else if (fa < 5)
                    deal.Place[fa] = (Int16)(200 + (fa - 1));
                else
                    deal.Place[fa] = 600;
                deal.Cards.GetCard(fa).FaceUp = true;
            }
            return true;
        }

        /// <summary>
        /// Autoplay-style callback that keeps filling empty tableaus from reserve 0. While the
        /// reserve has cards and some tableau is empty, it starts a reserve-to-tableau gesture and
        /// returns false. It also registers itself as the completion callback, so after each move
        /// it checks again. Once the reserve is empty or no tableau is empty, it hands over to
        /// TryAutoplay and returns that result.
        /// </summary>
        public bool CanDealWhenNoEmptyPile(Int32 first, Int32 second, SByte slot)
        {
            if (Board.reserves.GetGroup((Int32)0).State.NumCards > 0)
            {
                // Tableaus are scanned in index order, so the lowest-numbered empty tableau is
                // filled first, and only one move is started per call.
                for (Int32 i = 0; i < Board.tableaus.GetCount(); i++)
                {
                    if (Board.tableaus.GetGroup(i).State.NumCards == 0)
                    {
                        gameHost.GetGestures().MoveReserveToTableauStack(1, 0, i, 0.2f, false);
                        gameHost.GetGestures().SetCompletionCallback(new MoveCallback(CanDealWhenNoEmptyPile));
                        return false;
                    }
                }
            }

            return TryAutoplay(first, second, slot);
        }

        /// <summary>
        /// Sets up the reserve-mode board. It configures the deck and callbacks, sets the pickup
        /// and drop selection rules per variant, and lays out foundations. It then places the fans
        /// in a grid centred between the pile row and the bottom row, positions the deck, and sets
        /// CVar1 or RemoveDeckAfterDeal. Restart, Reset and Reload all rebuild the board by calling
        /// this method.
        /// </summary>
        public void BuildLayout()
        {
            // Taken by ref, so the FanRule assignment below writes straight into
            // Board.vars.SelPickupRule and does not change a local copy.
            ref GenClass.SelectionRule selectionRule = ref Board.vars.SelPickupRule;
            SetCardScale(GetCardScaleOrDefault(), GetCardScaleValue());
            ClearDealHooks();
            // The waste mode sets up a larger deck (104 and 62, scale 1.5) than the other modes
            // (52 and 52, scale 1.0). Later in this method it also gets eight foundations instead
            // of four.
            if (variant == ReserveModeWaste)
            {
                SetUpDeck((Int16)104, (Int16)62, DealType.None, 1.5f);
            }
            else
            {
                SetUpDeck((Int16)52, (Int16)52, DealType.None, 1.0f);
            }
            SetDealSetupCallback(new MoveCallback(DistributeCards));
            SetDropCallback(new DropCallback(HandleDrop));
            SetPickupCallback(new PickupCallback(CanPickUp2));
            // TryAutoplay is registered for every mode here. The waste branch below replaces it
            // with CanDealWithStockCheck, so that branch must run after this line.
            SetAutoPlayCallback(new MoveCallback(TryAutoplay));

            selectionRule.FanRule = 8;

            ref GenClass.SelectionRule selectionRule2 = ref Board.vars.SelDropRule;
            selectionRule2.FoundationRule = FoundationBase;
            // The drop rule for fans depends on the variant: 2 for runs and cells, 7 for deck, 2
            // with CellCount as the space rule for fan, and 4 for waste. Any other variant keeps
            // whatever FanRule and FanSpaceRule were already stored.
            if (variant == ReserveModeRuns || variant == ReserveModeCells)
            {
                selectionRule2.FanRule = 2;
                selectionRule2.FanSpaceRule = FanSpaceCode;
            }
            else if (variant == ReserveModeDeck)
            {
                selectionRule2.FanRule = 7;
                selectionRule2.FanSpaceRule = FanSpaceCode;
            }
            else if (variant == ReserveModeFan)
            {
                selectionRule2.FanRule = 2;
                selectionRule2.FanSpaceRule = CellCount;
                // Only the fan mode sets FanSpaceRank, and it sets it to King.
                Board.vars.FanSpaceRank = CardsCore.Cards.Rank.King;
            }
            else if (variant == ReserveModeWaste)
            {
                selectionRule2.FanRule = 4;
                selectionRule2.FanSpaceRule = FanSpaceCode;
                // Replaces the TryAutoplay callback registered above. CanDealWithStockCheck still
                // calls TryAutoplay first and then adds its own refill step.
                SetAutoPlayCallback(new MoveCallback(CanDealWithStockCheck));
            }
            if (variant == ReserveModeWaste)
            {
                LayoutFoundations((Int16)8, (Int16)KingRank, 0f, Geometry.PileRowY, GetScaledX(0), 0f, (SByte)1, (SByte)1, CardsCore.Cards.Rank.AceLow);
            }
            else
            {
                LayoutFoundations((Int16)4, (Int16)KingRank, 0f, Geometry.PileRowY, GetScaledX(0), 0f, (SByte)1, (SByte)1, CardsCore.Cards.Rank.AceLow);
            }
            Board.vars.DontSelectFanAreas = true;
            float cardOffsetY;
            float offsetX;
            // grp is passed, together with 32, to ClampCardCount to size each fan's card group. It
            // is 16 for runs, fan and cells, 3 for deck, and stays null for the waste mode.
            Nullable<Int16> grp;
            grp = null;
            if (variant == ReserveModeRuns)
            {
                grp = 16;
            }
            else if (variant == ReserveModeFan)
            {
                grp = 16;
            }
            else if (variant == ReserveModeCells)
            {
                grp = 16;
            }
            else if (variant == ReserveModeDeck)
            {
                grp = 3;
            }
            // The fan count is set before the grid loop, which skips any grid slot whose index is
            // not below this count.
            Board.fans.SetCount(AceOnlySpaceCode);

            Int32 cols, fancols;
            // Four columns of five rows, or five columns of four rows in the deck mode. offsetX is
            // the centre X of column 0, so that the whole row of columns is centred on 0. For
            // example, with 4 columns of width w and gap g, the total width is 4w + 3g, and
            // offsetX = -(4w + 3g)/2 + w/2.
            if (variant == ReserveModeRuns || variant == ReserveModeFan || variant == ReserveModeWaste || variant == ReserveModeCells)
            {
                cols = 4;
                fancols = 5;
                cardOffsetY = FanOffset2 * GetXValue(1);
                offsetX = -(((cols * layout.CardWidth) + ((cols - 1) * cardOffsetY)) / 2) + (layout.CardWidth / 2);
            }
            else if (variant == ReserveModeDeck)
            {
                cols = 5;
                fancols = 4;
                cardOffsetY = FanOffset2 * GetXValue(1);
                offsetX = -(((cols * layout.CardWidth) + ((cols - 1) * cardOffsetY)) / 2) + (layout.CardWidth / 2);
            }
            else
            {
                // For a variant outside these branches an internal error is reported and cols
                // becomes 0, so the loop below places no fans.
                Log2.ReportInternalError((Log2.ModuleName)null);
                cols = 0;
                fancols = 0;
                cardOffsetY = 0;
                offsetX = 0;
            }

            for (Int32 col = 0; col < cols; col++)
            {
                // l is the midpoint between the space above the pile row and the bottom row. fanH
                // is the height of fancols rows plus their gaps. y therefore starts at the centre
                // of the first row, so the block of rows is centred on l.
                Single yOfTopFan = Geometry.PileRowY - layout.CardHeight * (1 + GetYValue(1));
                Single toY = Geometry.BottomRowY;
                Single l = yOfTopFan + ((toY - yOfTopFan) / 2);
                Single fanH = fancols * layout.CardHeight + (fancols - 1) * GetScaledY(0);
                float y = l + (fanH / 2) - layout.HalfCardHeight;

                for (Int32 row = 0; row < fancols; row++)
                {
                    // Fans are numbered across each row first. With 4 columns, the fan at column
                    // 1, row 1 is index 1 + 1*4 = 5.
                    Int32 fanIndex = col + row * cols;
                    if (fanIndex < Board.fans.GetCount())
                    {
                        CardGroup fan = Board.fans.GetGroup(fanIndex);
                        fan.State.Pos.X = offsetX;
                        if (col > 0)
                        {
                            // Each column after the first moves right by one card width plus one
                            // gap. For example, column 2 sits at offsetX + 2w + 2g.
                            fan.State.Pos.X += col * layout.CardWidth + col * cardOffsetY;
                        }
                        fan.State.Pos.Y = y;
                        fan.State.Pos.Z = DepthZ;
                        // Each fan gets place code 300 + fanIndex. HandleDrop, CanPickUp2 and
                        // DistributeCards use this code to map places back to fans.
                        fan.FillGroupChecked(gameHost.GetCards(), "Fan", (Int32)ClampCardCount((Int16)32, grp), 0, (SByte)1, (SByte)1, fan.State.Pos.X, fan.State.Pos.Y, fan.State.Pos.Z, (SByte)1, CardsCore.CardGroup.AlignType.HorzSpreadFan1, 0, 0, FanOffset2, 0, FanOffset2, (SByte)0, 300 + fanIndex, 0);
                        if (variant == ReserveModeFan)
                        {
                            fan.State.RenderSpaceIfEmpty = true;
                        }
                        else
                        {
                            fan.State.RenderSpaceIfEmpty = false;
                        }
                        ArrangeGroupFan(fan);
                    }
                    // The next row sits one card height plus the scaled gap below the current one,
                    // whether or not a fan was placed in this slot.
                    y -= layout.CardHeight + GetScaledY(0);
                }
            }

            if (variant == ReserveModeRuns || variant == ReserveModeCells)
            {
                LayoutDeck(offsetX, Geometry.PileRowY, (SByte)1, false);
            }
            else if (variant == ReserveModeWaste)
            {
                // The waste deck takes its X from fan DropAnchorPile and its Y from fan CellCount.
                // Those fans must already have been positioned by the loop above.
                LayoutDeck(this.Board.fans.GetGroup(DropAnchorPile).State.Pos.X, this.Board.fans.GetGroup(CellCount).State.Pos.Y, (SByte)1, false);
            }
            else if (variant == ReserveModeDeck || variant == ReserveModeFan)
            {
                LayoutDeck(offsetX, Geometry.PileRowY, (SByte)2, false);
            }

            // CVar1 starts at 2 for runs and waste and at 4 for cells, and UpdateRuleHighlights
            // shows it at once. The fan and deck modes keep no counter and remove the deck after
            // the deal.
            if (variant == ReserveModeRuns || variant == ReserveModeWaste)
            {
                Board.vars.CVar1 = (Int32)2;
                UpdateRuleHighlights(true);
                Board.vars.QuickCheckFoundationsFirst = true;
            }
            else if (variant == ReserveModeCells)
            {
                Board.vars.CVar1 = 4;
                UpdateRuleHighlights(true);
            }
            else
            {
                Board.vars.RemoveDeckAfterDeal = true;
            }

            ShowPileSpaces();
        }


        /// <summary>
        /// Drop callback for the reserve modes. In cells mode, CVar1 values of 2 and 1 trigger
        /// special stock and fan handling first. Otherwise it tries, in order, a pickup from fans,
        /// a drop on fans, and a drop on foundations. For runs, waste, or cells with CVar1 above 2,
        /// a click that starts a foundation run can also gather the cards back into the stock and
        /// trigger ShuffleAndRedeal. It returns true when the event was handled.
        /// </summary>
        public bool HandleDrop(SByte source, bool released, SByte slot)
        {

            if (variant == ReserveModeCells)
            {
                // With CVar1 at 2, a click that starts a foundation run with slot 0 calls
                // DrawFromStock. Only when that returns true is CVar1 lowered to 1. Otherwise
                // control falls through to the general pickup and drop handling below.
                if (Board.vars.CVar1 == 2)
                {
                    if (CanStartFoundationRun(source, released, slot))
                    {
                        if (slot == 0)
                        {
                            if (DrawFromStock())
                            {
                                Board.vars.CVar1--;
                                UpdateRuleHighlights(true);
                                return true;
                            }
                        }
                    }
                }
                else if (Board.vars.CVar1 == 1)
                {
                    if (CanStartFoundationRun(source, released, slot))
                    {
                        if (slot == 0)
                            DrawFromStock();
                        return true;
                    }

                    if (released)
                    {
                        if (slot == 0)
                        {
                            ref GenClass.SelectionRule selectionRule = ref Board.vars.SelPickupRule;
                            // The fan pickup rule is set to 0 for this one pickup attempt. Every
                            // path after it puts the rule back to 8, the value BuildLayout sets,
                            // so that later pickups use the normal rule.
                            selectionRule.FanRule = 0;
                            if (TryPickUpSelection(source, released, slot, 300))
                            {
                                // A selection of one card or none is simply put back, followed by
                                // the stock prompt. CVar1 is not lowered in that case.
                                if (Board.selection.cardGroup.GetNumCards() <= 1)
                                {
                                    CompleteDrop();
                                    selectionRule.FanRule = 8;
                                    DrawFromStock();
                                    return true;
                                }
                                // The first selected card's suit and rank are copied before
                                // CompleteDrop runs. They are then used to locate that card in the
                                // clicked fan.
                                CardsCore.Card card = new CardsCore.Card(Board.selection.cardGroup.GetCardAt(0), false);
                                CompleteDrop();
                                selectionRule.FanRule = 8;
                                // ClickTarget uses the 300-based fan place codes. An out-of-range
                                // result reports an internal error but still returns true, so the
                                // event counts as handled.
                                Int32 fan = ClickTarget - 300;
                                if (fan < 0 || fan >= Board.fans.GetCount())
                                {
                                    Log2.ReportInternalError((Log2.ModuleName)null);
                                    return true;
                                }
                                CardGroup cardGroup = Board.fans.GetGroup(fan);
                                short pos = cardGroup.FindCardIndex(card.Suit2, card.Rank2);
                                // If the card is not found in that fan, nothing is moved and CVar1
                                // stays unchanged.
                                if (pos < 0)
                                {
                                    return true;
                                }
                                // The card is removed from its position and added again as a new
                                // face-up card with the same suit and rank. The fan is then relaid
                                // out, and CVar1 drops to 0.
                                cardGroup.RemoveCardAt(pos, true);
                                cardGroup.AddNewCard(true, card.Suit2, card.Rank2, 0, false);
                                cardGroup.LayoutCards();
                                Board.vars.CVar1--;
                                UpdateRuleHighlights(true);
                                return true;
                            }
                            selectionRule.FanRule = 8;
                        }
                    }
                    return false;
                }
            }


            if (TryPickUpSelection(source, released, slot, 300))
            {
                return true;
            }
            if (variant == ReserveModeRuns || variant == ReserveModeFan || variant == ReserveModeWaste || variant == ReserveModeCells)
            {
                // Both variant groups try the same drop onto fan places 300. Foundations are tried
                // only when that drop moved no cards.
                if (DropSelection(source, released, slot, 300, false) > 0)
                {
                    return true;
                }
            }
            else if (variant == ReserveModeDeck)
            {
                if (DropSelection(source, released, slot, 300, false) > 0)
                {
                    return true;
                }
            }
            if (DropSelection(source, released, slot, FoundationBase, false) > 0)
            {
                return true;
            }


            // A redeal is possible only in runs and waste mode, or in cells mode while CVar1 is
            // above 2. When CVar1 has reached 0 or less, the click is handled but nothing is
            // redealt.
            if (variant == ReserveModeRuns || variant == ReserveModeWaste || (variant == ReserveModeCells && Board.vars.CVar1 > 2))
            {
                if (!CanStartFoundationRun(source, released, slot))
                {
                    return false;
                }
                if (Board.vars.CVar1 <= 0)
                {
                    return true;
                }
                // Gathers the cards back into the stock with a gesture. ShuffleAndRedeal runs when
                // that gesture completes, and it lowers CVar1.
                gameHost.GetGestures().MoveAllToStockFromStock(4.0f);
                gameHost.GetGestures().SetCompletionCallback(new MoveCallback(ShuffleAndRedeal));
            }
            return false;
        }

        /// <summary>
        /// Pickup callback. Only the deck mode restricts pickups: a fan place (section 300) is
        /// allowed only when its fan holds fewer than 3 cards. A fan index out of range is refused,
        /// and every other place and mode is allowed.
        /// </summary>
        public bool CanPickUp2(Int16 place, SByte slot)
        {

            if (variant == ReserveModeDeck)
            {
                if (GetPlaceSection(place) == 300)
                {
                    // can only release on a fan that has space
                    Int32 fan = place - 300;
                    if (fan >= 0 && fan < Board.fans.GetCount())
                    {
                        if (Board.fans.GetGroup(fan).State.NumCards < 3)
                        {
                            return true;
                        }
                    }
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Shows the "Game_SelectDrawCard" text when the window manager is closed or busy, and
        /// returns true in that case. It opens the manager first if needed and closes it again
        /// afterwards, so the manager's open state stays as it was. The message lasts 2 seconds, or
        /// 3 when GameSpeed is 0. When the manager is already open and idle, nothing happens and it
        /// returns false.
        /// </summary>
        private bool DrawFromStock()
        {
            if (!gameHost.GetWindows(false).IsOpen() || !gameHost.GetWindows(false).IsIdle())
            {
                Boolean flag = false;
                if (!gameHost.GetWindows(false).IsOpen())
                {
                    gameHost.GetWindows(false).Open(true);
                    flag = true;
                }
                Double num = 2.0;
                if (gameHost.GetOptions(false).GameSpeed == 0)
                {
                    num = 3.0;
                }
                gameHost.GetWindows(false).ShowMessage((string)null, LanguageManager.FetchText("Game_SelectDrawCard")?.GetKey(), num, false);
                if (flag)
                {
                    gameHost.GetWindows(false).CloseManager();
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Completion callback after cards are gathered back into the stock. It reseeds the random
        /// helper with Board.vars.ShuffleSeed and draws CVar1*7 + 25 values in total, keeping the
        /// last one. For CVar1 = 2 that is the 39th value. The same seed and counter therefore
        /// always give the same shuffle, while each remaining redeal gets a different one. It then
        /// shuffles with that value, lowers CVar1 and refreshes the highlights. It returns false
        /// without shuffling when the deck is empty.
        /// </summary>
        public bool ShuffleAndRedeal(Int32 first, Int32 second, SByte slot)
        {

            if (Board.ruleSet.State.NumCards <= 0)
            {
                return false;
            }
            SetDealStatus(Board.ruleSet.State.NumCards);
            RandomHelper.ReseedWith(Board.vars.ShuffleSeed);
            uint value = RandomHelper.NextUInt();
            // fa runs from 0 to CVar1*7 + 23 inclusive, which is CVar1*7 + 24 draws, on top of the
            // one draw made before the loop.
            for (Int32 fa = 0; fa <= Board.vars.CVar1 * 7 + 23; fa++)
            {
                value = RandomHelper.NextUInt();
            }
            ShuffleDeck(false, new uint?(value));
            Board.vars.CVar1--;
            UpdateRuleHighlights(true);
            return true;
        }

        /// <summary>
        /// Deal-setup callback for BuildLayout. It assigns every dealt card a fan place (300 +
        /// index), face up, and in waste mode sends aces to foundations. Waste, runs and cells put
        /// three cards on a fan before moving to the next. The other modes deal one card per fan in
        /// turn. In deck mode the last fan is skipped until card 50, so with a 52-card deal card 51
        /// lands alone on the last fan.
        /// </summary>
        public bool DistributeCards(Int32 first, Int32 second, SByte slot)
        {
            GenClass.Deal deal = Board.deal;
            GenClass.DeckPile deck = Board.ruleSet;
            Int32 i;
            Int32 fanIndex = 0;
            Int32 foundationIndex = 0;
            if (!Board.isDealing)
            {
                return false;
            }
            if (deal.Cards.Length <= 0)
            {
                return false;
            }
            if (Board.ruleSet.State.NumCards < deal.Cards.Length)
            {
                return false;
            }
            if (variant == ReserveModeWaste)
            {
                Int32 nonAceCount = 0;
                Int32 dealCount = -1;
                // Counts non-ace cards from the top of the deck downwards. dealCount is set to i +
                // 1 whenever the running count equals 54, so the deal ends at the 54th non-ace and
                // also takes any aces that directly follow it. For example, if 3 aces lie above
                // the 54th non-ace and 1 ace directly follows it, dealCount is 58.
                for (i = 0; i < deck.State.NumCards; i++)
                {
                    if (deck.GetCardAt(deck.State.NumCards - i - 1).Rank2 != CardsCore.Cards.Rank.AceLow)
                    {
                        nonAceCount++;
                    }
                    if (nonAceCount == 54)
                    {
                        dealCount = i + 1;
                    }
                }
                if (dealCount > 0)
                {
                    deal.Cards.Resize(dealCount);
                }
                else
                {
                    // With fewer than 54 non-aces the whole deck is dealt.
                    deal.Cards.Resize(deck.State.NumCards);
                }
                // Finds the first empty foundation. Setting i to 8 ends the loop. If none is
                // empty, foundationIndex stays 0.
                for (i = 0; i < 8; i++)
                {
                    if (Board.foundations.GetGroup(i).State.NumCards == 0)
                    {
                        foundationIndex = i;
                        i = 8;
                    }
                }
            }
            var stackCount = 0;
            for (i = 0; i < deal.Cards.Length; i++)
            {
                var flag = true;
                // Deal index i matches deck position NumCards - i - 1, so the deal walks down from
                // the top card. This is the same order used in the counting loop above.
                if (variant == ReserveModeWaste && deck.GetCardAt(deck.State.NumCards - i - 1).Rank2 == CardsCore.Cards.Rank.AceLow)
                {
                    // Consecutive aces go to consecutive foundations, starting at the first empty
                    // one found above.
                    deal.Place[i] = (Int16)(FoundationBase + foundationIndex);
                    deal.Cards.GetCard(i).FaceUp = true;
                    foundationIndex++;
                    flag = false;
                }
                if (flag)
                {
                    deal.Place[i] = (Int16)(300 + fanIndex);
                    deal.Cards.GetCard(i).FaceUp = true;
                    if (variant == ReserveModeWaste || variant == ReserveModeRuns || variant == ReserveModeCells)
                    {
                        // lay out in columns of 3
                        stackCount++;
                        // stackCount counts cards on the current fan. On the third card it resets
                        // and moves to the next fan, wrapping to fan 0 after the last one.
                        if (stackCount >= 3)
                        {
                            stackCount = 0;
                            fanIndex++;
                            if (fanIndex >= Board.fans.GetCount())
                            {
                                fanIndex = 0;
                            }
                        }
                    }
                    else
                    {
                        fanIndex++;
                        if (fanIndex >= Board.fans.GetCount())
                        {
                            fanIndex = 0;
                        }
                    }
                }
                // After card 50 the index jumps to the last fan. At any other time, reaching the
                // last fan wraps back to 0, which keeps the last fan empty until then.
                if (variant == ReserveModeDeck)
                {
                    if (i == 50)
                    {
                        fanIndex = Board.fans.GetCount() - 1;
                    }
                    else if (fanIndex == Board.fans.GetCount() - 1)
                    {
                        fanIndex = 0;
                    }
                }
            }
            return true;
        }

        public void Restart()
        {
            BuildLayout();
        }

        public void Reset()
        {
            BuildLayout();
        }

        public void Reload()
        {
            BuildLayout();
        }

        /// <summary>
        /// Autoplay callback for the waste mode. It first runs TryAutoplay. Then, unless the board
        /// is paused, a gesture is busy, or the stock is empty, it looks for the first empty fan,
        /// starts a MoveWasteRun of 3 onto it, and returns false. It registers itself as the
        /// completion callback, so it repeats after each move until no fan is empty, and then
        /// returns the autoplay result.
        /// </summary>
        public bool CanDealWithStockCheck(Int32 first, Int32 second, SByte slot)
        {

            var result = TryAutoplay(first, second, slot);
            if (Board.isPaused || gameHost.GetGestures().IsBusy())
                return result;
            if (Board.ruleSet.State.NumCards <= 0)
                return result;
            for (Int32 i = 0; i < Board.fans.GetCount(); i++)
            {
                if (Board.fans.GetGroup(i).State.NumCards == 0)
                {
                    gameHost.GetGestures().MoveWasteRun(3, i, false, 0.5f);
                    gameHost.GetGestures().SetCompletionCallback(new MoveCallback(CanDealWithStockCheck));
                    return false;
                }
            }
            return result;
        }

        /// <summary>
        /// Returns true only when variant equals one of the eight constants tested here, and false
        /// for every other value.
        /// </summary>
        public bool IsSupportedMode()
        {
            if (variant == ReserveModeRuns)
                return true;
            if (variant == ReserveModeFan)
                return true;
            if (variant == ReserveModeCells)
                return true;
            if (variant == ReserveModeDeck)
                return true;
            if (variant == ModeAlpha)
                return true;
            if (variant == ModeBeta)
                return true;
            if (variant == ModeGamma)
                return true;
            if (variant == ModeDelta)
                return true;
            return false;
        }

        /// <summary>
        /// Sets up the board used with DealFaceUpByRank and TryDropSingle: a 52-card deck, 8 fans
        /// and 4 foundations. The foundations form a middle column at X = 0. Fans 0 to 3 sit to
        /// their left and fans 4 to 7 to their right, each row sharing one Y. The deck is removed
        /// after the deal.
        /// </summary>
        public void BuildFreeCellLayout()
        {
            ref GenClass.SelectionRule selectionRule = ref Board.vars.SelPickupRule;
            SetCardScale(GetCardScaleOrDefault(), GetCardScaleValue());
            Single num = layout.CardHeight;
            ClearDealHooks();

            SetUpDeck((Int16)52, (Int16)52, DealType.None, 1.0f);
            SetDealSetupCallback(new MoveCallback(DealFaceUpByRank));
            SetDropCallback(new DropCallback(TryDropSingle));
            SetAutoPlayCallback(new MoveCallback(TryAutoplay));
            Board.vars.RemoveDeckAfterDeal = true;

            selectionRule.FoundationRule = 0;
            selectionRule.FanRule = 8;
            ref GenClass.SelectionRule selectionRule2 = ref Board.vars.SelDropRule;
            selectionRule2.FoundationRule = FoundationBase;
            selectionRule2.FanRule = 6;
            selectionRule2.FanSpaceRule = 0;
            // The deck is placed three card heights below the origin.
            LayoutDeck(0, -layout.CardHeight * 3, (SByte)2, false);
            Board.fans.SetCount(8);
            Board.foundations.SetCount(4);
            Board.vars.FoundationShowSpaces = 1;
            SetFoundationRank(CardsCore.Cards.Rank.AceLow);
            SetFoundationSpaces(-1, true);
            for (Int32 i = 0; i < 4; i++)
            {
                CardsCore.CardGroup cardGroup = Board.foundations.GetGroup(i);
                // Row Y is CardHeight * (i - 2) * GetYValue(0) + GetScaledY(1). For row 0 that is
                // -2 * CardHeight * GetYValue(0) + GetScaledY(1), and each following row adds one
                // card height times GetYValue(0).
                Single num2 = num * (i - 2) * GetYValue(0) + GetScaledY(1);
                cardGroup.State.Pos.X = 0;
                cardGroup.State.Pos.Y = num2;
                cardGroup.State.Pos.Z = DepthZ;
                for (Int32 j = 0; j < 2; j++)
                {
                    // j selects the side and i the row, so fan j*4 + i gets place code 300 + j*4 +
                    // i. For example, the right-hand fan on row 2 is fan 6.
                    CardsCore.CardGroup cardGroup2 = Board.fans.GetGroup(j * 4 + i);
                    if (j == 0)
                    {
                        cardGroup2.State.Pos.X = -GetScaledX(0);
                    }
                    else
                    {
                        cardGroup2.State.Pos.X = GetScaledX(0);
                    }
                    cardGroup2.State.Pos.Y = num2;
                    cardGroup2.State.Pos.Z = DepthZ;
                    cardGroup2.FillGroupChecked(gameHost.GetCards(), "Fan", FanSpaceCode, 0, (SByte)1, (SByte)1, cardGroup2.State.Pos.X, cardGroup2.State.Pos.Y, cardGroup2.State.Pos.Z, (SByte)1, CardsCore.CardGroup.AlignType.HorzSpreadFan1, 0, 0, FanOffset2, 0, FanOffset2, (SByte)0, 300 + (j * 4 + i), 0);
                    cardGroup2.State.RenderSpaceIfEmpty = true;
                    ArrangeGroupFan(cardGroup2);
                }
                // The foundation is filled after both of its row's fans, with place code
                // FoundationBase + i.
                cardGroup.FillGroupChecked(gameHost.GetCards(), "Fnd", KingRank, 0, (SByte)1, (SByte)1, cardGroup.State.Pos.X, cardGroup.State.Pos.Y, cardGroup.State.Pos.Z, (SByte)1, CardsCore.CardGroup.AlignType.Stacked, 0, 0, 0, 0, 0, (SByte)0, FoundationBase + i, 0);
            }
            ShowPileSpaces();
        }

        /// <summary>
        /// Drop callback for BuildFreeCellLayout. It tries a click on fan places (300) first, then
        /// on foundations. It returns true either way, so every event counts as handled whatever
        /// the foundation attempt returns.
        /// </summary>
        public bool TryDropSingle(SByte source, bool released, SByte slot)
        {

            if (TryHandleClick(source, released, slot, 300))
            {
                return true;
            }
            TryHandleClick(source, released, slot, FoundationBase);
            return true;
        }

        /// <summary>
        /// Deal-setup callback for BuildFreeCellLayout. Each ace goes to the foundation numbered
        /// FoundationBase plus the suit's integer value. All other cards go round the 8 fans in
        /// turn, so the first three non-aces land on 300, 301 and 302. Every card is face up. The
        /// guards are the same as in the other deal callbacks: dealing must be active, and the deal
        /// must be non-empty and no longer than the deck.
        /// </summary>
        public bool DealFaceUpByRank(Int32 first, Int32 second, SByte slot)
        {
            GenClass.Deal deal = Board.deal;
            if (!Board.isDealing)
            {
                return false;
            }
            if (deal.Cards.Length <= 0)
            {
                return false;
            }
            if (Board.ruleSet.State.NumCards < deal.Cards.Length)
            {
                return false;
            }
            Int32 fanIndex = 0;
            for (Int32 i = 0; i < deal.Cards.Length; i++)
            {
                CardsCore.Cards.Suit suit;
                CardsCore.Cards.Rank rank;
                // The card is read at deal.Cards.Length - i - 1 of the rule-set deck, with
                // Board.vars.AcesHigh passed to GetCardFace.
                GetCardFace(Board.ruleSet.GetCardAt(deal.Cards.Length - i - 1), Board.vars.AcesHigh, out suit, out rank);
                if (rank == CardsCore.Cards.Rank.AceLow)
                {
                    deal.Place[i] = (Int16)(FoundationBase + (Int32)suit);
                }
                else
                {
                    deal.Place[i] = (Int16)(300 + fanIndex);
                    fanIndex++;
                    if (fanIndex >= 8)
                    {
                        fanIndex = 0;
                    }
                }
                deal.Cards.GetCard(i).FaceUp = true;
            }
            return true;
        }

        /// <summary>
        /// Sets up the tableau modes. It picks the pickup and drop rules per variant and places
        /// four foundations in a vertical column. Tableaus go in two rows, whose sizes come from
        /// array: 7 and 6 by default, 5 and 5 for SuitRows, and 6 and 6 for Columns and
        /// HalfColumns. The column modes keep the deck with CVar1 = 2 for recycling. The other
        /// modes remove the deck after the deal.
        /// </summary>
        public void BuildTableauLayout()
        {
            ref GenClass.SelectionRule selectionRule = ref Board.vars.SelPickupRule;
            ref GenClass.SelectionRule selectionRule2 = ref Board.vars.SelDropRule;
            if (variant == TableauModeSingle)
            {
                SetCardScale(GetCardScaleOrDefault(), GetCardScaleValue());
            }
            else if (variant == TableauModeRun)
            {
                SetCardScale(GetCardScaleOrDefault(), GetCardScaleValue());
            }
            else if (variant == TableauModeSuitRows)
            {
                SetCardScale(GetCardScaleOrDefault(), GetCardScaleValue());
            }
            else if (variant == TableauModeColumns)
            {
                SetCardScale(GetCardScaleOrDefault(), GetCardScaleValue());
            }
            else if (variant == TableauModeHalfColumns)
            {
                SetCardScale(GetCardScaleOrDefault(), GetCardScaleValue());
            }
            else
            {
                // An unrecognised variant is logged and drawn at scale 1, and the rest of the
                // setup still runs.
                Log2.Error("Unexpected game: " + variant.ToString());
                SetCardScale(1f, 1f);
            }
            ClearDealHooks();

            SetUpDeck((Int16)52, (Int16)52, DealType.None, 1.0f);
            SetDealSetupCallback(new MoveCallback(DealTableauFromStock));
            SetPostDealCallback(new MoveCallback(CheckKingsOnTop));
            SetDropCallback(new DropCallback(TryDropToReserve));
            SetAutoPlayCallback(new MoveCallback(TryAutoplay));

            selectionRule.FoundationRule = 0;
            selectionRule.TableauRule = 8;
            if (variant == TableauModeColumns)
            {
                // Only the Columns mode uses tableau pickup rule 2. Every other mode keeps 8.
                selectionRule.TableauRule = 2;
            }
            selectionRule2.FoundationRule = FoundationBase;
            if (variant == TableauModeRun)
            {
                selectionRule2.TableauRule = 6;
                selectionRule2.TableauSpaceRule = FanSpaceCode;
            }
            else if (variant == TableauModeSingle)
            {
                selectionRule2.TableauRule = 1;
                selectionRule2.TableauSpaceRule = 0;
            }
            else if (variant == TableauModeSuitRows)
            {
                selectionRule2.TableauRule = 6;
                selectionRule2.TableauSpaceRule = FanSpaceCode;
            }
            else if (variant == TableauModeColumns || variant == TableauModeHalfColumns)
            {
                selectionRule2.TableauRule = 2;
                selectionRule2.TableauSpaceRule = FanSpaceCode;
            }
            Nullable<Int16> grp;
            grp = null;
            if (variant == TableauModeSingle)
            {
                grp = (Int16)CellCount;
            }
            else if (variant == TableauModeRun)
            {
                grp = (Int16)CellCount;
            }
            else if (variant == TableauModeSuitRows)
            {
                grp = (Int16)AceOnlySpaceCode;
            }
            else if (variant == TableauModeColumns)
            {
                grp = (Int16)CellCount;
            }
            else if (variant == TableauModeHalfColumns)
            {
                grp = (Int16)CellCount;
            }
            // array[0] is the number of tableaus in the first row and array[1] the number in the
            // second. Their sum is the tableau count.
            Int32[] array = new Int32[]
            {
                7,
                6
            };
            if (variant == TableauModeSuitRows)
            {
                array[0] = 5;
                array[1] = 5;
            }
            if (variant == TableauModeColumns || variant == TableauModeHalfColumns)
            {
                array[0] = 6;
                array[1] = 6;
            }
            Board.tableaus.SetCount((Int32)(Int16)(array[0] + array[1]));
            Board.foundations.SetCount(4);
            SetFoundationRank(CardsCore.Cards.Rank.AceLow);
            Board.vars.FoundationShowSpaces = 1;
            SetFoundationSpaces(-1, true);
            // Foundations are positioned before the tableaus, because the non-column modes take
            // the tableau row Y values from foundations 0 and 2.
            for (Int32 i = 0; i < 4; i++)
            {
                CardsCore.CardGroup cardGroup = Board.foundations.GetGroup(i);
                cardGroup.State.Pos.X = GetScaledX(0);
                if (variant == TableauModeColumns || variant == TableauModeHalfColumns)
                {
                    cardGroup.State.Pos.Y = -GetScaledY(0) - layout.CardHeight * i * GetYValue(1);
                }
                else
                {
                    cardGroup.State.Pos.Y = Geometry.PileRowY - layout.CardHeight * i * GetYValue(1);
                }
                cardGroup.State.Pos.Z = DepthZ;
                cardGroup.FillGroupChecked(gameHost.GetCards(), "Fnd", KingRank, 0, (SByte)1, (SByte)1, cardGroup.State.Pos.X, cardGroup.State.Pos.Y, cardGroup.State.Pos.Z, (SByte)1, CardsCore.CardGroup.AlignType.Stacked, 0, 0, 0, 0, 0, (SByte)0, FoundationBase + i, 0);
                cardGroup.State.RenderSpaceIfEmpty = true;
            }
            Board.vars.TableauShowSpaces = false;
            // The loop runs from the last tableau down. That way the second-row piles (index at
            // least array[0]) are positioned before the first-row piles, which read tableau
            // array[0]'s Y for their render limit.
            for (Int32 i = Board.tableaus.GetCount() - 1; i >= 0; i--)
            {
                CardsCore.CardGroup cardGroup = Board.tableaus.GetGroup(i);
                if (i >= array[0])
                {
                    // The second row is centred on its own count. With the default 7 and 6, the
                    // offset is i - 10, so tableau 7 sits at -3 and tableau 12 at +2, times
                    // GetScaledX(1), shifted by -GetScaledX(2).
                    cardGroup.State.Pos.X = (i - (array[0] + (array[1] / 2f))) * GetScaledX(1) - GetScaledX(2);
                    if (variant == TableauModeColumns || variant == TableauModeHalfColumns)
                    {
                        cardGroup.State.Pos.Y = -GetScaledY(3);
                    }
                    else
                    {
                        cardGroup.State.Pos.Y = Board.foundations.GetGroup(2).State.Pos.Y;
                    }
                    cardGroup.SetMaxRenderYLimit(false, 0);
                }
                else
                {
                    // The first row is centred the same way using i - array[0]/2. With 7 piles,
                    // tableau 0 sits at -3.5 and tableau 6 at +2.5, times GetScaledX(1), minus
                    // GetScaledX(2).
                    cardGroup.State.Pos.X = (i - (array[0] / 2f)) * GetScaledX(1) - GetScaledX(2);
                    if (variant == TableauModeColumns || variant == TableauModeHalfColumns)
                    {
                        cardGroup.State.Pos.Y = -GetScaledY(2);
                    }
                    else
                    {
                        cardGroup.State.Pos.Y = Board.foundations.GetGroup(0).State.Pos.Y;
                    }
                    if (array[1] > 0)
                    {
                        // First-row piles are limited in rendered height to a tenth of a card
                        // height beyond the second row's Y, so their cards stop near that row.
                        cardGroup.SetMaxRenderYLimit(true, Board.tableaus.GetGroup(array[0]).State.Pos.Y + layout.CardHeight * 0.1f);
                    }
                }
                cardGroup.State.Pos.Z = this.DepthZ;
                String name = "Tab" + i.ToString();
                // Each tableau gets place code 200 + i and the name "Tab" plus its index. Its
                // capacity comes from ClampCardCount with 156 and grp.
                cardGroup.FillGroupChecked(gameHost.GetCards(), name, (Int32)ClampCardCount((Int16)156, grp), 0, (SByte)1, (SByte)1, cardGroup.State.Pos.X, cardGroup.State.Pos.Y, cardGroup.State.Pos.Z, (SByte)1, CardsCore.CardGroup.AlignType.VertFromTop, 0, 0, this.DragShadowX, 0, this.DragShadowY, (SByte)0, 200 + i, 0);
                if (variant == TableauModeRun)
                {
                    cardGroup.State.RenderSpaceIfEmpty = false;
                }
                else if (variant == TableauModeSuitRows)
                {
                    cardGroup.State.RenderSpaceIfEmpty = false;
                }
                else if (variant == TableauModeColumns)
                {
                    cardGroup.State.RenderSpaceIfEmpty = false;
                }
                else if (variant == TableauModeHalfColumns)
                {
                    cardGroup.State.RenderSpaceIfEmpty = false;
                }
                else
                {
                    cardGroup.State.RenderSpaceIfEmpty = true;
                }
            }
            if (variant == TableauModeColumns || variant == TableauModeHalfColumns)
            {
                // In the column modes the deck stays on the board, under the foundation column,
                // and serves as the recycle target. TryRecycleWaste checks ClickTarget 400 for it.
                LayoutDeck(Board.foundations.GetGroup(0).State.Pos.X, -GetScaledY(4), (SByte)1, true);
                Board.vars.CVar1 = 2;
                UpdateRuleHighlights(true);
            }
            else
            {
                LayoutDeck(0, -GetScaledY(0), (SByte)2, (Boolean)false);
                Board.vars.RemoveDeckAfterDeal = true;
            }
            ShowPileSpaces();
        }

        /// <summary>
        /// Deal-setup callback for the tableau modes, also called directly by RecycleStock. It
        /// reads cards from the top of the rule-set deck downward. In the Run, Columns and
        /// HalfColumns modes every ace goes to its suit's foundation, while SuitRows sends only the
        /// first two aces there. The Columns, HalfColumns, Zeta, Eta and Epsilon modes deal four
        /// non-foundation cards to each tableau. All other cases deal one card per tableau in turn,
        /// wrapping at the tableau count.
        /// </summary>
        public bool DealTableauFromStock(Int32 first, Int32 second, SByte slot)
        {
            GenClass.Deal deal = Board.deal;
            if (!Board.isDealing)
            {
                return false;
            }
            if (deal.Cards.Length <= 0)
            {
                return false;
            }
            if (Board.ruleSet.State.NumCards < deal.Cards.Length)
            {
                return false;
            }
            Int32 tableauIndex = 0;
            var aceCount = 0;
            for (Int32 i = 0; i < deal.Cards.Length; i++)
            {
                CardsCore.Cards.Suit suit;
                CardsCore.Cards.Rank rank;
                GetCardFace(Board.ruleSet.GetCardAt(Board.ruleSet.State.NumCards - i - 1), Board.vars.AcesHigh, out suit, out rank);
                if ((variant == TableauModeRun || variant == TableauModeColumns || variant == TableauModeHalfColumns) && rank == CardsCore.Cards.Rank.AceLow)
                {
                    deal.Place[i] = (Int16)(FoundationBase + (Int32)suit);
                    aceCount++;
                }
                else if (variant == TableauModeSuitRows && rank == CardsCore.Cards.Rank.AceLow && aceCount < 2)
                {
                    deal.Place[i] = (Int16)(FoundationBase + (Int32)suit);
                    aceCount++;
                }
                else if (variant == TableauModeColumns || variant == TableauModeHalfColumns || variant == ModeZeta || variant == ModeEta || variant == ModeEpsilon)
                {
                    deal.Place[i] = (Int16)(200 + tableauIndex);
                    // Aces sent to foundations are subtracted, so each tableau gets four
                    // non-foundation cards. For example, with an ace at i = 2, cards 0, 1, 3 and 4
                    // go to tableau 0, since i - aceCount is 0, 1, 2 and 3, and card 4 then
                    // advances the index.
                    if ((i - aceCount) % 4 == 3)
                    {
                        tableauIndex++;
                    }
                    if (tableauIndex >= Board.tableaus.GetCount())
                    {
                        tableauIndex = 0;
                    }
                }
                else
                {
                    deal.Place[i] = (Int16)(200 + tableauIndex);
                    tableauIndex++;
                    if (tableauIndex >= Board.tableaus.GetCount())
                    {
                        tableauIndex = 0;
                    }
                }
                deal.Cards.GetCard(i).FaceUp = true;
            }
            return true;
        }

        /// <summary>
        /// Post-deal callback. In the Run, SuitRows, Columns and HalfColumns modes, it moves kings
        /// toward index 0 of each tableau, one step per gesture. For positions 0 to 2, whenever the
        /// card there is not a king, it moves the first king found deeper in the pile up by one
        /// place, registers itself to run again, and returns. When no such move remains, it calls
        /// TryAutoplay. It always returns false.
        /// </summary>
        public bool CheckKingsOnTop(Int32 first, Int32 second, SByte slot)
        {
            if (variant != TableauModeRun && variant != TableauModeSuitRows && variant != TableauModeColumns && variant != TableauModeHalfColumns)
            {
                TryAutoplay(0, 0, (SByte)0);
                return false;
            }
            for (Int16 pileIndex = 0; pileIndex < Board.tableaus.GetCount(); pileIndex++)
            {
                CardsCore.CardGroup cardGroup = Board.tableaus.GetGroup((Int32)pileIndex);
                for (Int16 pos = 1; pos < 4; pos += 1)
                {
                    CardsCore.Cards.Suit suit;
                    CardsCore.Cards.Rank rank;
                    GetCardFace(cardGroup.GetCardAt(pos - 1), false, out suit, out rank);
                    if (rank != CardsCore.Cards.Rank.King)
                    {
                        for (Int16 kingPos = pos; kingPos < cardGroup.State.NumCards; kingPos += 1)
                        {
                            CardsCore.Cards.Suit suit2;
                            CardsCore.Cards.Rank rank2;
                            GetCardFace(cardGroup.GetCardSafe(kingPos), false, out suit2, out rank2);
                            if (rank2 == CardsCore.Cards.Rank.King)
                            {
                                // Moves are started only when slot is 0. With any other slot the
                                // condition is logged and the search carries on without moving.
                                if (slot == 0)
                                {
                                    gameHost.GetGestures().MoveGroup(cardGroup, kingPos, (Int16)(kingPos - 1), 1f);
                                    gameHost.GetGestures().SetCompletionCallback(new MoveCallback(CheckKingsOnTop));
                                    return false;
                                }
                                Log2.Error("Check only should not be set.");
                            }
                        }
                    }
                }
            }
            TryAutoplay(0, 0, (SByte)0);
            return false;
        }

        /// <summary>
        /// Drop callback for the tableau modes. It tries tableau places (200), then foundations,
        /// and in the Columns and HalfColumns modes finally a click on the deck to recycle the
        /// tableaus.
        /// </summary>
        public bool TryDropToReserve(SByte source, bool released, SByte slot)
        {

            if (TryHandleClick(source, released, slot, 200))
            {
                return true;
            }
            if (TryHandleClick(source, released, slot, FoundationBase))
            {
                return true;
            }
            if (variant == TableauModeColumns || variant == TableauModeHalfColumns)
            {
                if (TryRecycleWaste(source, released, slot))
                {
                    return true;
                }
            }
            return false;
        }

        public void RebuildTableau()
        {
            BuildTableauLayout();
        }

        public void ReplayTableau()
        {
            BuildTableauLayout();
        }

        public void ReloadTableau()
        {
            BuildTableauLayout();
        }

        /// <summary>
        /// Gathers every tableau card back into the rule-set deck with one animation. It only does
        /// this when nothing is picked up, the event is not a release, and the click is on place
        /// 400. In Columns mode with CVar1 at 0 or below, the click is handled and nothing moves.
        /// RecycleStock runs when the animation completes and redeals. This method returns false
        /// even after starting the recycle.
        /// </summary>
        public bool TryRecycleWaste(SByte source, bool released, SByte slot)
        {
            // The non-short-circuit | evaluates GetPickupCount even when released is true.
            if (GetPickupCount(slot) > 0 | released)
            {
                return false;
            }
            if (this.ClickTarget == 400)
            {
                if (variant == TableauModeColumns)
                {
                    if (Board.vars.CVar1 <= 0)
                    {
                        return true;
                    }
                }
                var cardCount = 0;
                Int32 deckPos = Board.ruleSet.State.NumCards;
                // Two passes over the same piles: pass 0 only counts the cards, and pass 1 adds
                // them. PrepareAnimation receives the full count, so the total must be known
                // before the first card is added.
                for (int j = 0; j < 2; j += 1)
                {
                    if (j == 1 && cardCount > 0)
                    {
                        gameHost.GetCards().PrepareAnimation(cardCount, 1, 3.5f, (CardsCore.Cards.AnimationCallback)null);
                    }
                    for (Int32 k = Board.tableaus.GetCount() - 1; k >= 0; k--)
                    {
                        CardsCore.CardGroup cardGroup = Board.tableaus.GetGroup(k);
                        if (cardGroup.GetNumCards() > 0)
                        {
                            for (Int32 l = cardGroup.GetNumCards() - 1; l >= 0; l--)
                            {
                                if (j == 0)
                                {
                                    cardCount++;
                                }
                                else
                                {
                                    // Cards are added from the last tableau to the first, and from
                                    // each pile's last card to its first, at rising deck
                                    // positions. The final card added, card 0 of tableau 0, ends
                                    // at the highest position, which DealTableauFromStock reads
                                    // first on the redeal.
                                    gameHost.GetCards().AddCardToAnimation(cardGroup, l, (CardsCore.CardGroup)Board.ruleSet, deckPos++, new bool?(false), false);
                                }
                            }
                        }
                    }
                    if (j == 1 && cardCount > 0)
                    {
                        gameHost.GetCards().FinishAddingCards(true);
                        gameHost.GetGestures().SetCompletionCallback(new MoveCallback(RecycleStock));
                        gameHost.GetGestures().BindCardEvents(false);
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Completion callback after a recycle. In Columns, Zeta and Eta mode it lowers CVar1,
        /// never below 0, and refreshes the highlights. It sizes the deal to the whole deck, or in
        /// Zeta and Eta to four cards per tableau capped at the deck size: for example, 12 tableaus
        /// give 48. It then deals through DealTableauFromStock, unbinds card events, and clears the
        /// completion callback so it does not fire again. An empty deck reports an internal error
        /// and returns false.
        /// </summary>
        public bool RecycleStock(Int32 first, Int32 second, SByte slot)
        {
            GenClass.DeckPile deck = this.Board.ruleSet;
            if (deck.State.NumCards <= 0)
            {
                Log2.ReportInternalError((Log2.ModuleName)null);
                return false;
            }
            if (variant == TableauModeColumns || variant == ModeZeta || variant == ModeEta)
            {
                if (this.Board.vars.CVar1 > 0)
                {
                    this.Board.vars.CVar1--;
                }
                UpdateRuleHighlights(true);
            }
            Int32 cardCount = this.Board.ruleSet.State.NumCards;
            if (variant == ModeZeta || variant == ModeEta)
            {
                cardCount = this.Board.tableaus.GetCount() * 4;
                if (cardCount > this.Board.ruleSet.State.NumCards)
                {
                    cardCount = this.Board.ruleSet.State.NumCards;
                }
            }
            this.Board.deal.Cards.Resize(cardCount);
            this.DealTableauFromStock(0, 0, slot);
            this.gameHost.GetGestures().BindCardEvents(false);
            this.gameHost.GetGestures().SetCompletionCallback((MoveCallback)null);
            return true;
        }

        public void InitTableau()
        {
            this.BuildTableauLayout();
        }

        /// <summary>
        /// Sets up the five-tableau reserve board. The deck has 52 cards, second argument 5, and
        /// all cards face up. Callbacks are DealTableauForward, TryMoveFromReserve,
        /// DealAllCellsDealType and IsAdjacentPileMove. The tableaus go on the pile row, the deck
        /// to the right of tableau 4, and a single reserve to the left of tableau 0 on the bottom
        /// row. The tableaus are laid out first, because the deck and reserve positions are derived
        /// from them.
        /// </summary>
        public void BuildReserveLayout2()
        {
            ref GenClass.SelectionRule selectionRule = ref Board.vars.SelPickupRule;
            ref GenClass.SelectionRule selectionRule2 = ref Board.vars.SelDropRule;
            this.SetCardScale(this.GetCardScaleOrDefault(), this.GetCardScaleValue());
            this.ClearDealHooks();

            SetUpDeck((Int16)52, (Int16)5, DealType.AllCardsFaceUp, 1f);
            SetDealSetupCallback(new MoveCallback(DealTableauForward));
            SetDropCallback(new DropCallback(TryMoveFromReserve));
            SetAutoPlayCallback(new MoveCallback(DealAllCellsDealType));
            selectionRule.TableauRule = 8;
            selectionRule.ReserveRule = 16;
            selectionRule2.TableauRule = 21;
            selectionRule2.ReserveRule = 16;
            this.SetPickupCallback(new PickupCallback(IsAdjacentPileMove));
            this.Board.vars.TableauShrinkVertically = true;
            this.Board.vars.TableauShowSpaces = false;
            LayoutTableaus((Int16)5, 0f, this.Geometry.PileRowY, GetScaledX(0), true, new Int16?((Int16)ColumnCount2));
            LayoutDeck(this.Board.tableaus.GetGroup(4).State.Pos.X + GetScaledX(1), this.Geometry.PileRowY, (SByte)2, false);
            // The only difference between the two SetReserveOptions calls is the fourth argument,
            // which is true on a wide screen.
            if (IsWideScreen())
            {
                SetReserveOptions((SByte)1, false, false, true, false);
            }
            else
            {
                SetReserveOptions((SByte)1, false, false, false, false);
            }
            LayoutSingleReserve(this.Board.tableaus.GetGroup(0).State.Pos.X - GetScaledX(1), this.Geometry.BottomRowY, default(Nullable<Int16>));
            ShowPileSpaces();
        }

        /// <summary>
        /// Drop callback for BuildReserveLayout2. A successful tableau pickup is passed to
        /// TryAutoMove. A click that starts a foundation run fans out cards from the waste and then
        /// calls DealAllCellsDealType. A single picked card dropped on another non-empty tableau
        /// whose last card's rank adds up with it to KingRank is dropped, and two cards go from the
        /// waste to the reserve.
        /// </summary>
        public bool TryMoveFromReserve(SByte source, bool released, SByte slot)
        {
            Int32 fanIndex;
            if (this.TryPickUpSelection(source, released, slot, 200))
            {
                this.TryAutoMove(slot);
                return true;
            }
            if (CanStartFoundationRun(source, released, slot))
            {
                Int32 numCards = Board.ruleSet.State.NumCards;
                // The fan-out count is capped at 5. With 7 or more cards it is 5, with 3 to 6 it
                // is two fewer (4 gives 2), and with 2 or fewer nothing is fanned and the event is
                // not handled.
                if (numCards >= 7)
                {
                    numCards = 5;
                }
                else if (numCards > 2)
                {
                    numCards -= 2;
                }
                else
                {
                    return false;
                }
                gameHost.GetGestures().MoveWasteFanOut(numCards, 0, (Int16)1, 0.8f);
                gameHost.GetGestures().SetCompletionCallback(new MoveCallback(DealAllCellsDealType));
                return true;
            }
            fanIndex = this.ClickTarget - 200;
            if (this.GetPickupCount(slot) == 1 && fanIndex >= 0 && fanIndex < this.Board.tableaus.GetCount())
            {
                CardGroup cardGroup = this.Board.tableaus.GetGroup(fanIndex);
                if (cardGroup.State.NumCards >= 1)
                {
                    // Dropping back on the pile the card came from is refused.
                    if (this.ClickTarget == this.GetPickupPlace(slot))
                    {
                        return false;
                    }
                    CardsCore.Cards.Suit suit;
                    CardsCore.Cards.Rank rank;
                    this.GetCardFace(cardGroup.GetCardAt(cardGroup.State.NumCards - 1), false, out suit, out rank);
                    CardsCore.Cards.Suit suit2;
                    CardsCore.Cards.Rank rank2;
                    this.TryGetCardFace(0, out suit2, out rank2, default(Nullable<Boolean>), slot);
                    if ((Int32)rank + (Int32)rank2 != KingRank)
                    {
                        return false;
                    }
                    // Returns false even when the pair was dropped and the move to the reserve was
                    // started.
                    if (this.DropSelection(source, released, slot, 200, false) > 0)
                    {
                        gameHost.GetGestures().MoveWasteToReserve(2, fanIndex, 0, 0.5f, false);
                        gameHost.GetGestures().SetCompletionCallback(new MoveCallback(DealAllCellsDealType));
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Scores 50 points per card in reserve 0, so 3 reserve cards score 150.
        /// </summary>
        public Int32 ComputeScore()
        {
            return Board.reserves.GetGroup(0).State.NumCards * 50;
        }

        /// <summary>
        /// Handles a single picked card whose rank equals KingRank and that came from a tableau
        /// (pickup place 200 plus a valid index). With slot above 0 it only reports that the move
        /// is possible. With slot 0 it completes the drop, moves one card from the waste to the
        /// reserve, and registers DealAllCellsDealType to run afterwards. It returns false for any
        /// other selection.
        /// </summary>
        public bool TryAutoMove(SByte slot)
        {

            if (this.GetPickupCount(slot) != 1)
            {
                return false;
            }
            if (this.GetCardRank((Int32)0, slot) != KingRank)
            {
                return false;
            }
            Int32 foundationIndex = this.GetPickupPlace(slot) - 200;
            if (foundationIndex < 0 || foundationIndex >= this.Board.tableaus.GetCount())
            {
                return false;
            }
            if (slot > 0)
            {
                return true;
            }
            this.CompleteDrop();
            this.gameHost.GetGestures().MoveWasteToReserve(1, foundationIndex, 0, 0.5f, false);
            this.gameHost.GetGestures().SetCompletionCallback(new MoveCallback(this.DealAllCellsDealType));
            return true;
        }
    }
}
