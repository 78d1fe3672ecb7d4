/*
 * Implements GenClass's rules and table setup for several solitaire variants, each branch chosen
 * by comparing `variant` with mode fields. In the pairing games, TryAutoMove checks that two ranks
 * sum to CountThirteen and drops the pair. Its completion callback, TryGatherSingles, packs the
 * one-card reserves, uncovers pyramid cards through IsPileRefillable and AppendPileGroup, and then
 * hands over to TryClearRemainder, which deals again or locks the board. In the sequence games,
 * the layout methods install TryPlaceOnStack as the drop callback and TryCompleteSequences as the
 * auto-play callback; TryCompleteSequences chains through TryFillEmptyPile. All of these read and
 * change the shared Board piles and vars, and address piles by numeric place codes such as 200
 * plus a tableau index and 600 plus a reserve index.
 */
using System;
using App;

namespace Solitaire.Core
{
	public partial class GenClass
	{
		/// <summary>
		/// Handles the automatic moves for games where cards are removed in pairs that add up to thirteen.
		/// </summary>
		/// <returns></returns>
		public bool TryAutoMove(sbyte passType, bool doPlay, sbyte fromDropBox)
		{
			// Each TryPickUpSelection probe tries a pickup from one place code, gated by variant.
			// The first one that succeeds ends the method through TryAutoMoveKing, so none of the
			// pairing checks below run.
			if (this.variant == this.ModeCellPile && this.TryPickUpSelection(passType, doPlay, fromDropBox, (short)400) == true)
			{
				return this.TryAutoMoveKing(fromDropBox);
			}
			// The 500 probe is skipped for AlternateGameNum and ModeReverseDeal, and the 200 probe
			// below runs only for AlternateGameNum. This keeps each variant to the places its
			// layout has.
			if (this.variant != this.AlternateGameNum && this.variant != this.ModeReverseDeal && this.TryPickUpSelection(passType, doPlay, fromDropBox, (short)500) == true)
			{
				return this.TryAutoMoveKing(fromDropBox);
			}
			// The 600 probe is not gated, so every variant tries a pickup from the reserves.
			if (this.TryPickUpSelection(passType, doPlay, fromDropBox, (short)600) == true)
			{
				return this.TryAutoMoveKing(fromDropBox);
			}
			if (this.variant == this.AlternateGameNum && this.TryPickUpSelection(passType, doPlay, fromDropBox, (short)200) == true)
			{
				return this.TryAutoMoveKing(fromDropBox);
			}
			// These hold ClickTarget minus a place base, giving an index into the reserves (base
			// 600) or the tableaus (base 200). For example, a ClickTarget of 602 gives reserve
			// index 2.
			int passContGrp;
			int passContGrp2;
			// One card is being dropped on place 400 in ModeCellPile. This branch always returns
			// true, even when the deck is empty and nothing happens.
			if (this.variant == this.ModeCellPile && this.GetPickupCount(fromDropBox) == 1 && this.ClickTarget == 400)
			{
				// The card was picked up from 400 and dropped back on 400. It is then taken as a
				// single finished play rather than a pair.
				if (this.GetPickupPlace(fromDropBox) == 400)
				{
					this.CompleteDrop();
					this.QueueCallback(1, (GenClass.MoveCallback)null, 1.2f);
					this.gameHost.GetGestures().BindCardEventsPair(false, true);
				}
				else if (this.Board.ruleSet.State.NumCards > 0)
				{
					// The pair partner is the top card of ruleSet, at index NumCards - 1. The
					// NumCards > 0 test above keeps that index from being -1.
					CardsCore.Cards.Suit suitVal;
					CardsCore.Cards.Rank rank1;
					this.GetCardFace(this.Board.ruleSet.GetCardAt(this.Board.ruleSet.State.NumCards - 1), false, out suitVal, out rank1);
					CardsCore.Cards.Suit suitVal2;
					CardsCore.Cards.Rank rank2;
					// Index 0 of the selection is the picked-up card. Its suit is read but not
					// used; only the two ranks matter.
					this.TryGetCardFace(0, out suitVal2, out rank2, new System.Nullable<bool>(false), fromDropBox);
					// The play is legal only when the two ranks sum exactly to CountThirteen. The
					// same check repeats for each kind of partner below.
					if ((int)rank1 + (int)rank2 != CountThirteen)
					{
						return false;
					}
					// DropSelection returns a count, and the animation is queued only when it is
					// positive. TryGatherSingles runs once that animation ends, so it sees the
					// board after the pair is gone.
					if (this.DropSelection((int)passType, doPlay, fromDropBox, 400, false) > 0)
					{
						this.gameHost.GetGestures().MoveWasteToTableauStack(2, 0, 0.5f);
						this.gameHost.GetGestures().SetCompletionCallback(new GenClass.MoveCallback(this.TryGatherSingles));
					}
				}
				return true;
			}
			// When a foundation run can start and the deck still holds cards, ModeReservePile
			// queues callback 1 and reports the click as handled.
			if (this.variant == this.ModeReservePile && this.CanStartFoundationRun(passType, doPlay, fromDropBox) == true && this.Board.ruleSet.GetNumCards() > 0)
			{
				this.QueueCallback(1, (GenClass.MoveCallback)null, 1.2f);
				return true;
			}
			// The reserve pairing step does not exist in ModeReverseDeal.
			if (this.variant != this.ModeReverseDeal)
			{
				passContGrp = this.ClickTarget - 600;
				// The range check on passContGrp stops a ClickTarget below 600, or past the last
				// reserve, from indexing a group that does not exist.
				if (this.GetPickupCount(fromDropBox) == 1 && passContGrp >= 0 && passContGrp < this.Board.reserves.GetCount())
				{
					CardsCore.CardGroup cardGroup2 = this.Board.reserves.GetGroup(passContGrp);
					// A reserve can pair only while it holds exactly one card; an empty or stacked
					// reserve refuses the drop.
					if (cardGroup2.State.NumCards != 1)
					{
						return false;
					}
					CardsCore.Cards.Suit suitVal;
					CardsCore.Cards.Rank rank1;
					this.GetCardFace(cardGroup2.GetCardAt(0), false, out suitVal, out rank1);
					CardsCore.Cards.Suit suitVal2;
					CardsCore.Cards.Rank rank2;
					this.TryGetCardFace(0, out suitVal2, out rank2, new System.Nullable<bool>(false), fromDropBox);
					if ((int)rank1 + (int)rank2 != CountThirteen)
					{
						return false;
					}
					// A nonzero fromDropBox only asks whether the pair is legal. The drop and its
					// animation happen only when fromDropBox is zero, and the same split is used
					// in the later branches.
					if (fromDropBox != 0)
					{
						return true;
					}
					if (this.DropSelection((int)passType, doPlay, fromDropBox, 600, false) > 0)
					{
						this.gameHost.GetGestures().MoveReserveToColumn(2, passContGrp, 0, 0.5f);
						this.gameHost.GetGestures().SetCompletionCallback(new GenClass.MoveCallback(this.TryGatherSingles));
					}
				}
			}
			// Place 500 is the WastePile in Board.rules. The pair partner is its top card.
			if (this.variant != this.AlternateGameNum && this.ClickTarget == 500 && this.GetPickupCount(fromDropBox) == 1)
			{
				GenClass.WastePile holdDeck = this.Board.rules;
				if (holdDeck.State.NumCards < 1)
				{
					return false;
				}
				// Dropping a card back onto the pile it came from is refused.
				if (this.GetPickupPlace(fromDropBox) == 500)
				{
					return false;
				}
				// ModeReverseDeal skips the rank-sum test here, so any single card dropped on 500
				// is accepted in that variant. It also gets no animation below.
				if (this.variant != this.ModeReverseDeal)
				{
					CardsCore.Cards.Suit suitVal;
					CardsCore.Cards.Rank rank1;
					this.GetCardFace(holdDeck.GetCardAt(holdDeck.State.NumCards - 1), false, out suitVal, out rank1);
					CardsCore.Cards.Suit suitVal2;
					CardsCore.Cards.Rank rank2;
					this.TryGetCardFace(0, out suitVal2, out rank2, new System.Nullable<bool>(false), fromDropBox);
					if ((int)rank1 + (int)rank2 != CountThirteen)
					{
						return false;
					}
				}
				if (fromDropBox != 0)
				{
					return true;
				}
				if (this.DropSelection((int)passType, doPlay, fromDropBox, 500, false) > 0 && this.variant != this.ModeReverseDeal)
				{
					this.gameHost.GetGestures().MoveStockToReserve(2, 0, 0.5f);
					this.gameHost.GetGestures().SetCompletionCallback(new GenClass.MoveCallback(this.TryGatherSingles));
				}
			}
			// For AlternateGameNum the partner is the top card of the tableau at index ClickTarget
			// - 200. For example, 203 gives tableau 3.
			passContGrp2 = this.ClickTarget - 200;
			if (this.variant == this.AlternateGameNum && this.GetPickupCount(fromDropBox) == 1 && passContGrp2 >= 0 && passContGrp2 < this.Board.tableaus.GetCount())
			{
				CardsCore.CardGroup ff = this.Board.tableaus.GetGroup(passContGrp2);
				// An empty tableau has no top card to pair with, so the drop fails.
				if (ff.State.NumCards < 1)
				{
					return false;
				}
				CardsCore.Cards.Suit suitVal;
				CardsCore.Cards.Rank rank1;
				this.GetCardFace(ff.GetCardAt(ff.State.NumCards - 1), false, out suitVal, out rank1);
				CardsCore.Cards.Suit suitVal2;
				CardsCore.Cards.Rank rank2;
				this.TryGetCardFace(0, out suitVal2, out rank2, new System.Nullable<bool>(false), fromDropBox);
				if ((int)rank1 + (int)rank2 != CountThirteen)
				{
					return false;
				}
				if (fromDropBox != 0)
				{
					return true;
				}
				if (this.DropSelection((int)passType, doPlay, fromDropBox, 200, false) > 0)
				{
					this.gameHost.GetGestures().MoveWasteToTableau(2, passContGrp2, 0, 0.5f, true);
					this.gameHost.GetGestures().SetCompletionCallback(new GenClass.MoveCallback(this.TryGatherSingles));
				}
			}
			// The && binds before the ||. So this block runs for AcesUpIndex, for ModeReverseDeal,
			// and for a reserve mode only while CVar1 is above zero.
			if (this.variant == this.AcesUpIndex || (this.IsReserveMode() && this.Board.vars.CVar1 > 0 || this.variant == this.ModeReverseDeal))
			{
				if (this.CanStartFoundationRun(passType, doPlay, fromDropBox) == false)
				{
					return false;
				}
				// An empty deck here starts a new deal. In reserve modes each such deal uses up
				// one CVar1, which is what later stops this block from running once CVar1 reaches
				// zero.
				if (this.Board.ruleSet.State.NumCards <= 0)
				{
					// ModeReverseDeal and check-only calls report true without redealing.
					if (this.variant != this.ModeReverseDeal && fromDropBox == 0)
					{
						if (this.IsReserveMode())
						{
							this.Board.vars.CVar1--;
						}
						this.UpdateRuleHighlights(true);
						this.StartDealAnimation();
					}
					return true;
				}
				// With cards still in the deck, AcesUpIndex queues callback 3 and ModeReverseDeal
				// queues callback 1. Both use a 0.9 second delay.
				if (this.variant == this.AcesUpIndex)
				{
					if (fromDropBox != 0)
					{
						return true;
					}
					this.QueueCallback(3, (GenClass.MoveCallback)null, 0.9f);
				}
				else if (this.variant == this.ModeReverseDeal)
				{
					if (fromDropBox != 0)
					{
						return true;
					}
					this.QueueCallback(1, (GenClass.MoveCallback)null, 0.9f);
					// Handled, as the draws above: ApplyMoveResult then puts the draw on the undo
					// history, which counts the play.
					return true;
				}
			}
			// No pairing rule applied to this drop.
			return false;
		}

		/// <summary>
		/// Returns true if the two cards add up to thirteen.
		/// </summary>
		/// <returns></returns>
		public bool CanPairCards(short pile, bool isFaceUp, CardsCore.Cards.Suit suit, CardsCore.Cards.Rank rank, System.Nullable<CardsCore.Cards.Suit> otherSuit, System.Nullable<CardsCore.Cards.Rank> otherRank, sbyte fromDropBox)
		{
			// A face-down card never pairs. pile, suit, otherSuit and fromDropBox do not affect
			// the result.
			if (!isFaceUp)
			{
				return false;
			}
			// Both parts of the other card must be given. A missing part is reported as bad
			// parameters and counts as no pair.
			if (!otherSuit.HasValue || !otherRank.HasValue)
			{
				Log2.ReportIncorrectParameters(null);
				return false;
			}
			// Only the ranks are added, so suits never matter. The target is CountThirteen.
			if ((int)rank + (int)otherRank.Value == CountThirteen)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Moves the single card of a fan pile into a new reserve group at the same position.
		/// </summary>
		/// <param name="foundPile"></param>
		public void AppendPileGroup(int foundPile)
		{
			// The group at index GetCount() is the first slot past the reserves in use. It is
			// filled here and becomes live only when the count is raised at the end.
			CardsCore.CardGroup card2 = this.Board.reserves.GetGroup(this.Board.reserves.GetCount());
			CardsCore.CardGroup cardStack = this.Board.fans.GetGroup(foundPile);
			// In these cases the index would go past the reserve limit (CountTen for
			// ModeReverseDeal, 7 otherwise) or name a fan that does not exist. The case is logged
			// with the reserve count and pile index.
			if (this.variant == this.ModeReverseDeal && this.Board.reserves.GetCount() >= CountTen || this.variant != this.ModeReverseDeal && this.Board.reserves.GetCount() >= 7 || foundPile < 0 || foundPile >= this.Board.fans.GetCount())
			{
				Log2.Error("Internal Error [" + this.Board.reserves.GetCount().ToString() + ", " + foundPile.ToString() + "]");
			}
			// The new reserve sits exactly at the fan pile's position. Its place code is 600 plus
			// its index, which is the code that TryAutoMove turns back into an index through
			// ClickTarget - 600.
			card2.FillGroup(this.gameHost.GetCards(), "PyrRes", (short)2, (short)0, true, true, cardStack.State.Pos.X, cardStack.State.Pos.Y, cardStack.State.Pos.Z, true, CardsCore.CardGroup.AlignType.Stacked, (short)0, 0f, 0f, 0f, 0f, false, (short)(600 + this.Board.reserves.GetCount()), (short)0);
			// The fan's card 0 is added twice. The count is then forced to 1, so the group holds
			// that one card.
			card2.AddCard(cardStack.GetCardAt(0), true, true, true);
			card2.AddCard(cardStack.GetCardAt(0), true, true, true);
			card2.State.NumCards = 1;
			// The card's fixed position is copied over axis by axis from the fan card, so it stays
			// where it was drawn before its transform is rebuilt.
			card2.GetCardAt(0).FixedPos2.X = cardStack.GetCardAt(0).FixedPos2.X;
			card2.GetCardAt(0).FixedPos2.Z = cardStack.GetCardAt(0).FixedPos2.Z;
			card2.GetCardAt(0).FixedPos2.Y = cardStack.GetCardAt(0).FixedPos2.Y;
			card2.GetCardAt(0).UpdateTransform();
			// After this the fan pile is empty. IsPileRefillable reads that as free, once no
			// one-card reserve is left at the same spot.
			cardStack.ClearAllCards();
			card2.RefreshAndLayout(true);
			cardStack.RefreshAndLayout(true);
			// Raising the count last makes the group filled above count as a reserve.
			this.Board.reserves.SetCount(this.Board.reserves.GetCount() + 1);
		}

		/// <summary>
		/// Returns true if the fan pile is no longer covered by a card.
		/// </summary>
		/// <param name="whichPile"></param>
		/// <returns></returns>
		public bool IsPileRefillable(int whichPile)
		{
			// A fan pile is uncovered only when its card has left both the fan and any reserve
			// placed over it by AppendPileGroup.
			CardsCore.CardGroup ff = this.Board.fans.GetGroup(whichPile);
			// One card still in the fan means it has not been moved yet.
			if (ff.State.NumCards == 1)
			{
				return false;
			}
			for (int fh = 0; fh < this.Board.reserves.GetCount(); fh++)
			{
				CardsCore.CardGroup i = this.Board.reserves.GetGroup(fh);
				// Positions are cut to int before comparing, so small float differences between a
				// reserve and its fan still match.
				if (i.State.NumCards == 1 && (int)i.State.Pos.X == (int)ff.State.Pos.X && (int)i.State.Pos.Y == (int)ff.State.Pos.Y)
				{
					return false;
				}
			}
			// No card remains at this fan's spot, so it no longer covers the piles that depend on
			// it.
			return true;
		}

		/// <summary>
		/// Packs the single-card reserve groups together, then moves every uncovered pyramid card into the reserves.
		/// </summary>
		/// <param name="initInd"></param>
		/// <param name="trashCount"></param>
		/// <param name="fromDropBox"></param>
		/// <returns></returns>
		public bool TryGatherSingles(int initInd, int trashCount, sbyte fromDropBox)
		{
			// num counts the one-card reserves found. curPile holds the fan chosen in each pass of
			// the uncover loop, with -1 meaning none.
			short num = 0;
			short curPile = -1;
			// The temporary groups let the kept reserves be copied out before their slots are
			// overwritten. Without them, packing in place could overwrite a group that has not
			// been read yet.
			CardsCore.CardGroup[] array = new CardsCore.CardGroup[this.Board.reserves.GetCount()];
			for (int i = 0; i < this.Board.reserves.GetCount(); i++)
			{
				array[i] = new CardsCore.CardGroup(this.cardFactory, null);
			}
			// Only reserves holding exactly one card are kept, in their old order. A reserve
			// emptied by a pair drops out of the list.
			for (short piles = 0; piles < this.Board.reserves.GetCount(); piles++)
			{
				if (this.Board.reserves.GetGroup((int)piles).State.NumCards == 1)
				{
					array[(int)num].Copy(this.Board.reserves.GetGroup((int)piles), true, true, true, true);
					num++;
				}
			}
			// More kept reserves than the limit (CountTen in ModeReverseDeal, 7 otherwise) is
			// logged, and the method stops before changing the board.
			if (this.variant == this.ModeReverseDeal && num > CountTen || this.variant != this.ModeReverseDeal && num > 7)
			{
				Log2.Error("Internal Error [" + num.ToString() + "]");
				return false;
			}
			// The kept groups are copied back into the first num slots, leaving no gaps.
			for (short piles = 0; piles < num; piles++)
			{
				this.Board.reserves.GetGroup((int)piles).Copy(array[(int)piles], true, true, true, true);
				this.Board.reserves.GetGroup((int)piles).RefreshAndLayout(true);
				for (int card = 0; card < this.Board.reserves.GetGroup((int)piles).State.NumCards; card++)
				{
					// Each card's Group is pointed at its new slot, because the copy moved it out
					// of its old one.
					this.Board.reserves.GetGroup((int)piles).GetCardAt(card).Group = this.Board.reserves.GetGroup((int)piles);
				}
			}
			// Cutting the count to num drops the stale slots past the packed ones.
			this.Board.reserves.SetCount((int)num);
			// Each pass moves at most one fan card into a reserve, because that move can uncover
			// another card. The loop ends when a full scan finds nothing to move.
			do
			{
				curPile = -1;
				// curPile is overwritten by each pile that qualifies, so the highest-index
				// qualifying fan is the one moved in this pass.
				for (short foundPile = 0; foundPile < this.Board.fans.GetCount(); foundPile++)
				{
					if (this.Board.fans.GetGroup((int)foundPile).State.NumCards == 1)
					{
						// A one-card fan can move only when the piles it depends on are
						// refillable. Which two piles those are depends on the variant's layout.
						if (this.variant == this.ModeReverseDeal)
						{
							// In ModeReverseDeal, piles from CountEighteen up depend on nothing.
							// Piles 9 to CountSeventeen depend on foundPile + 9 and foundPile +
							// CountTen. Piles 0 to 8 use fixed offsets; for example, pile 3 needs
							// 9 and 10, and pile 7 needs 15 and 16.
							if (foundPile >= CountEighteen || (foundPile >= 9 && foundPile <= CountSeventeen && this.IsPileRefillable(foundPile + 9) && this.IsPileRefillable(foundPile + CountTen)) || (foundPile >= 3 && foundPile <= 4 && this.IsPileRefillable(foundPile + 6) && this.IsPileRefillable(foundPile + 7)) || (foundPile >= 5 && foundPile <= 6 && this.IsPileRefillable(foundPile + 7) && this.IsPileRefillable(foundPile + 8)) || (foundPile >= 7 && foundPile <= 8 && this.IsPileRefillable(foundPile + 8) && this.IsPileRefillable(foundPile + 9)) || (foundPile == 0 && this.IsPileRefillable(3) && this.IsPileRefillable(4)) || (foundPile == 1 && this.IsPileRefillable(5) && this.IsPileRefillable(6)) || (foundPile == 2 && this.IsPileRefillable(7) && this.IsPileRefillable(8)))
							{
								curPile = foundPile;
							}
						}
						else if (foundPile >= 21 || (foundPile >= CountFifteen && foundPile < 21 && this.IsPileRefillable(foundPile + 6) && this.IsPileRefillable(foundPile + 7)) || (foundPile >= CountTen && foundPile < CountFifteen && this.IsPileRefillable(foundPile + 5) && this.IsPileRefillable(foundPile + 6)) || (foundPile >= 6 && foundPile < CountTen && this.IsPileRefillable(foundPile + 4) && this.IsPileRefillable(foundPile + 5)) || (foundPile >= 3 && foundPile < 6 && this.IsPileRefillable(foundPile + 3) && this.IsPileRefillable(foundPile + 4)) || (foundPile >= 1 && foundPile < 3 && this.IsPileRefillable(foundPile + 2) && this.IsPileRefillable(foundPile + 3)) || (foundPile >= 0 && foundPile < 1 && this.IsPileRefillable(foundPile + 1) && this.IsPileRefillable(foundPile + 2)))
						{
							// Other variants use triangle rows: 0 | 1–2 | 3–5 | 6–9 |
							// CountTen–CountFifteen-1 | CountFifteen–20 | 21 and up. A pile in row
							// k depends on foundPile + k and foundPile + k + 1. For example, pile
							// 4 is in row 3 and needs 7 and 8. Piles from 21 up depend on nothing.
							curPile = foundPile;
						}
					}
				}
				if (curPile >= 0)
				{
					this.AppendPileGroup((int)curPile);
				}
			}
			while (curPile >= 0);
			// ModeReverseDeal reserves may arrive face down. Each is flipped one at a time, and
			// TryGatherSingles runs again after every flip.
			if (this.variant == this.ModeReverseDeal)
			{
				for (short piles = 0; piles < this.Board.reserves.GetCount(); piles++)
				{
					if (!this.Board.reserves.GetGroup((int)piles).GetCardAt(0).IsFaceUp())
					{
						this.gameHost.GetGestures().FlipReserveCard((int)piles, 0.5f, false);
						this.gameHost.GetGestures().SetCompletionCallback(new GenClass.MoveCallback(this.TryGatherSingles));
						return true;
					}
				}
			}
			// With the reserves packed and uncovered, the board is checked for a cleared table.
			return this.TryClearRemainder(0, 0, fromDropBox);
		}

		/// <summary>
		/// Checks whether the reserves are empty and continues with the waste or ends the game.
		/// </summary>
		/// <param name="initInd"></param>
		/// <param name="trashCount"></param>
		/// <param name="fromDropBox"></param>
		/// <returns></returns>
		public bool TryClearRemainder(int initInd, int trashCount, sbyte fromDropBox)
		{
			// Any reserve still holding a card means play goes on, and false is returned.
			for (int pile = 0; pile < this.Board.reserves.GetCount(); pile++)
			{
				CardsCore.CardGroup ff = this.Board.reserves.GetGroup(pile);
				if (ff.State.NumCards > 0)
				{
					return false;
				}
			}
			// The reserves are empty. Outside ModeReverseDeal, any cards left in the WastePile
			// start a new deal.
			if (this.variant != this.ModeReverseDeal && this.Board.rules.State.NumCards > 0)
			{
				this.StartDealAnimation();
				return true;
			}
			// With fewer than 52 cards in ruleSet, the board is locked. Every path past the
			// reserve check returns true.
			if (this.Board.ruleSet.State.NumCards < 52)
			{
				this.LockBoard();
				return true;
			}
			return true;
		}

		/*************
		* New Games *
		*************/
		/// <summary>
		/// Is this one of the reserve based variants?
		/// </summary>
		/// <returns></returns>
		public bool IsReserveMode()
		{
			// Only ModeCellPile and ModeReservePile count as reserve modes.
			if (this.variant == this.ModeCellPile || this.variant == this.ModeReservePile)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Is this a variant with special rules?
		/// </summary>
		/// <returns></returns>
		public bool IsSpecialRuleMode()
		{
			// Special-rule variants are the two reserve modes plus AlternateGameNum and
			// AcesUpIndex.
			if (this.IsReserveMode() == true)
			{
				return true;
			}
			else if (this.variant == this.AlternateGameNum)
			{
				return true;
			}
			else if (this.variant == this.AcesUpIndex)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Rebuilds the standard layout from scratch, the same as ReplayDeal.
		/// </summary>
		public void RestartDeal()
		{
			this.BuildStandardLayout();
		}

		public void ReplayDeal()
		{
			this.BuildStandardLayout();
		}

		/// <summary>
		/// Gets the penalty for the cards left in the deck and waste.
		/// </summary>
		public int ComputeStockPenalty()
		{
			// Cards still in ruleSet and the WastePile are counted together. The first 24 are
			// free, and each card after that costs 50. For example, 30 cards give (30 - 24) * 50 =
			// 300.
			var cardLim = this.Board.ruleSet.State.NumCards + this.Board.rules.State.NumCards;
			if (cardLim < 24)
			{
				return 0;
			}
			return (cardLim - 24) * 50;
		}

		/// <summary>
		/// Sets up the deal and the table layout for the sequence building variants.
		/// </summary>
		public void DealLayout()
		{
			// The rules are ref locals, so the assignments below write straight into Board.vars
			// and not into copies.
			ref GenClass.SelectionRule pickupRule = ref this.Board.vars.SelPickupRule;
			ref GenClass.SelectionRule dropRule = ref this.Board.vars.SelDropRule;
			this.SetCardScale(this.GetCardScaleOrDefault(), this.GetCardScaleValue());
			this.ClearDealHooks();
			// Each variant chooses its deck size and deal type. A 156-card deck goes to
			// ModeLastCardsFaceUp, 104 to ModeKlondikeEight and the default, and 52 to the
			// tableau-set and ModeKlondikeFive variants.
			if (this.variant == this.ModeLastCardsFaceUp)
			{
				this.SetUpDeck((short)156, (short)54, GenClass.DealType.LastCardsFaceUp, 1f);
			}
			else if (this.IsTableauSetMode(this.variant))
			{
				this.SetUpDeck((short)52, (short)28, GenClass.DealType.Klondike, 1f);
			}
			else if (this.variant == this.ModeKlondikeFive)
			{
				this.SetUpDeck((short)52, (short)52, GenClass.DealType.Klondike, 1f);
			}
			else if (this.variant == this.ModeKlondikeEight)
			{
				this.SetUpDeck((short)104, (short)104, GenClass.DealType.Klondike, 1f);
			}
			else
			{
				this.SetUpDeck((short)104, (short)54, GenClass.DealType.LastCardsFaceUp, 1f);
			}
			// Only the two Klondike modes deal backward with all cards face up. Every other branch
			// deals forward.
			if (this.variant == this.ModeKlondikeFive || this.variant == this.ModeKlondikeEight)
			{
				this.SetDealSetupCallback(new GenClass.MoveCallback(this.DealTableauBackwardAllFaceUp));
			}
			else
			{
				this.SetDealSetupCallback(new GenClass.MoveCallback(this.DealTableauForward));
			}
			// Drops go through TryPlaceOnStack, and auto-play checks finished runs through
			// TryCompleteSequences.
			this.SetDropCallback(new GenClass.DropCallback(this.TryPlaceOnStack));
			this.SetAutoPlayCallback(new GenClass.MoveCallback(this.TryCompleteSequences));
			pickupRule.TableauRule = 2;
			dropRule.TableauRule = 6;
			dropRule.FoundationRule = 16;
			this.Board.vars.TableauShowSpaces = true;
			// curTot starts from Board.vars.TotalCards, and some variants replace it with a fixed
			// value. It is passed to LayoutTableaus.
			short curTot = this.Board.vars.TotalCards;
			if (this.IsFoundationMode(this.variant))
			{
				curTot = 78;
			}
			else if (this.variant == this.ModeLastCardsFaceUp)
			{
				curTot = 124;
			}
			else if (this.variant == this.ModeKlondikeFive)
			{
				curTot = 21;
			}
			else if (this.variant == this.ModeKlondikeEight)
			{
				curTot = 26;
			}
			// In this branch the piles are placed relative to each other, so the call order
			// matters.
			if (this.variant == this.ModeLastCardsFaceUp)
			{
				if (this.IsWideScreen() && this.IsReplayMode())
				{
					this.LayoutTableaus((short)CountTwelve, this.GetXValue(0), this.Geometry.TopRowY, this.GetScaledX(1), true, new System.Nullable<short>(curTot));
					this.LayoutFoundationsAt((short)CountTwelve, (short)CountThirteen, this.Geometry.LeftColumnsMidX, this.Geometry.PileRowY - this.layout.CardHeight * 1.1f, 0f, this.Geometry.SecondBottomRowY, false, (sbyte)0, CardsCore.Cards.Rank.Zero);
					// The deck takes foundation 0's X, so foundations must be laid out before it.
					this.LayoutDeck(this.Board.foundations.GetGroup(0).State.Pos.X, this.Geometry.PileRowY, (sbyte)2, false);
				}
				else
				{
					this.LayoutTableaus((short)CountTwelve, 0f, this.Geometry.TopRowY, this.GetScaledX(1), true, new System.Nullable<short>(curTot));
					this.LayoutDeck(this.Geometry.SecondRightColumnX, this.Geometry.BottomRowY, (sbyte)2, false);
					this.LayoutFoundationsAt((short)CountTwelve, (short)CountThirteen, this.Geometry.SecondRightColumnX + this.layout.CardWidth * 1.1f, this.Geometry.BottomRowY, this.Geometry.LeftColumnsMidX, 0f, true, (sbyte)0, CardsCore.Cards.Rank.Zero);
					// Each tableau is capped just below the deck's Y, which was placed by the
					// LayoutDeck call above.
					for (int foundPile = 0; foundPile < this.Board.tableaus.GetCount(); foundPile++)
					{
						this.Board.tableaus.GetGroup(foundPile).SetMaxRenderY(this.Board.ruleSet.State.Pos.Y + this.layout.CardHeight * 0.1f);
					}
				}
			}
			else if (this.IsTableauSetMode(this.variant))
			{
				// The deck, tableaus and foundations for the tableau-set variants.
				this.LayoutDeck(this.Geometry.SecondLeftColumnX, this.Geometry.PileRowY, (sbyte)1, false);
				this.LayoutTableaus((short)7, this.GetScaledX(0), this.Geometry.PileRowY, this.GetScaledX(1), true, new System.Nullable<short>(curTot));
				if (this.IsWideScreen() && this.IsReplayMode())
				{
					this.LayoutFoundationsAt((short)4, (short)CountThirteen, this.Geometry.SecondLeftColumnX, this.Geometry.PileRowY - this.layout.CardHeight * 1.1f, this.Geometry.SecondLeftColumnX, this.Geometry.BottomRowY, false, (sbyte)0, CardsCore.Cards.Rank.Zero);
				}
				else
				{
					this.LayoutFoundations((short)4, (short)CountThirteen, this.Geometry.SecondLeftColumnX, this.Geometry.BottomRowY, 0f, this.layout.CardHeight * 0.01f, (sbyte)2, (sbyte)0, CardsCore.Cards.Rank.Zero);
				}
				// An empty deck in these variants does not draw a placeholder space.
				this.Board.ruleSet.State.RenderSpaceIfEmpty = false;
			}
			else if (this.variant == this.ModeKlondikeFive || this.variant == this.ModeKlondikeEight)
			{
				// The Klondike modes use rule 6 for both pickup and drop, replacing the value 2
				// set above, and they install a pickup check.
				pickupRule.TableauRule = 6;
				dropRule.TableauRule = pickupRule.TableauRule;
				this.SetPickupCallback(new GenClass.PickupCallback(this.IsValidDropTarget));
				if (this.variant == this.ModeKlondikeFive)
				{
					this.LayoutTableaus((short)CountTen, 0f, this.Geometry.TopRowY, this.Geometry.GapXMedium, true, new System.Nullable<short>(curTot));
					this.LayoutDeck(this.Geometry.RightColumnX, this.Geometry.SecondBottomRowY, (sbyte)2, false);
				}
				else if (this.variant == this.ModeKlondikeEight)
				{
					this.LayoutTableaus((short)CountFourteen, 0f, this.Geometry.TopRowY, this.Geometry.GapXSmall, true, new System.Nullable<short>(curTot));
					this.LayoutDeck(this.Geometry.RightColumnX, this.Geometry.SecondBottomRowY, (sbyte)2, false);
				}
				// The deck is removed after the deal in these two modes.
				this.Board.vars.RemoveDeckAfterDeal = true;
			}
			else
			{
				// One foundation is laid out for every CountThirteen cards in the deck.
				short cardNum = (short)(this.Board.vars.TotalCards / CountThirteen);
				sbyte depth = 0;
				float tabX = 1.1f * this.layout.CardWidth;
				float tabY = 1.2f * this.layout.CardHeight;
				if (this.IsWideScreen())
				{
					if (this.IsAlternateMode() == true)
					{
						this.LayoutDeck(this.Geometry.LeftColumnX, this.Geometry.SecondRowY, (sbyte)2, false);
						// The foundations line up with the deck's Y, so the deck must be laid out
						// first.
						this.LayoutFoundationsAt(cardNum, (short)CountThirteen, this.Geometry.LeftColumnX + tabX, this.Board.ruleSet.State.Pos.Y, this.Geometry.RightColumnX, 0f, true, depth, CardsCore.Cards.Rank.Zero);
						this.LayoutTableaus((short)CountTen, 0f, this.Geometry.TopRowY, this.Geometry.GapXMedium, true, new System.Nullable<short>(curTot));
						// Each tableau is capped at BottomRowY so long columns stop short of the
						// bottom row.
						for (int foundPile = 0; foundPile < this.Board.tableaus.GetCount(); foundPile++)
						{
							this.Board.tableaus.GetGroup(foundPile).SetMaxRenderY(this.Geometry.BottomRowY);
						}
					}
					else
					{
						this.LayoutTableaus((short)CountTen, this.Geometry.LeftColumnX, this.Geometry.TopRowY, this.Geometry.GapXSmall, false, new System.Nullable<short>(curTot));
						this.LayoutDeck(this.Geometry.RightColumnX, this.Geometry.TopRowY, (sbyte)2, false);
						this.LayoutFoundationsAt(cardNum, (short)CountThirteen, this.Geometry.RightColumnX, this.Board.ruleSet.State.Pos.Y - tabY, 0f, this.Geometry.SecondBottomRowY, false, depth, CardsCore.Cards.Rank.Zero);
					}
				}
				else
				{
					this.LayoutTableaus((short)CountTen, this.Geometry.LeftColumnX, this.Geometry.TopRowY, this.Geometry.GapXSmall, false, new System.Nullable<short>(curTot));
					this.LayoutDeck(this.Geometry.RightColumnX, this.Geometry.TopRowY, (sbyte)2, false);
					this.LayoutFoundationsAt(cardNum, (short)CountThirteen, this.Geometry.RightColumnX, this.Board.ruleSet.State.Pos.Y - tabY, 0f, this.Geometry.SecondBottomRowY, false, depth, CardsCore.Cards.Rank.Zero);
				}
			}
			// Foundations cannot be picked up from in any of these layouts.
			this.Board.vars.DontSelectFoundations = true;
			this.ShowPileSpaces();
		}

		/// <summary>
		/// Handles a drop, and otherwise deals a new row of cards from the deck.
		/// </summary>
		/// <param name="passType"></param>
		/// <param name="doPlay"></param>
		/// <param name="fromDropBox"></param>
		public bool TryPlaceOnStack(sbyte passType, bool doPlay, sbyte fromDropBox)
		{
			// holdDeck is the main deck. An empty deck stops the deal step below.
			GenClass.DeckPile holdDeck = this.Board.ruleSet;
			// A normal drop aimed at the tableaus, base place 200, is tried first. The deal step
			// runs only when that drop fails.
			if (this.TryHandleClick(passType, doPlay, fromDropBox, (short)200) == true)
			{
				return true;
			}
			// ActiveMode also accepts a drop on place CountTen.
			if (this.variant == this.ActiveMode && this.DropSelection((int)passType, doPlay, fromDropBox, CountTen, false) > 0)
			{
				return true;
			}
			// The deal step needs CanStartFoundationRun to allow it and the deck to hold at least
			// one card.
			if (this.CanStartFoundationRun(passType, doPlay, fromDropBox) == false)
			{
				return false;
			}
			if (holdDeck.State.NumCards <= 0)
			{
				return false;
			}
			int num;
			// These variants deal one card to every tableau. All other variants deal 3 cards.
			if (this.IsFoundationMode(this.variant) || this.IsTableauSetMode(this.variant) || this.variant == this.ModeFinalPile || this.variant == this.ModeLastCardsFaceUp || this.variant == this.ActiveMode)
			{
				num = this.Board.tableaus.GetCount();
			}
			else
			{
				num = 3;
			}
			// When the fan-out animation ends, TryCompleteSequences looks for finished runs.
			this.gameHost.GetGestures().MoveWasteFanOut(num, 0, (short)1, 0.3f);
			this.gameHost.GetGestures().SetCompletionCallback(new GenClass.MoveCallback(this.TryCompleteSequences));
			return true;
		}

		/// <summary>
		/// Is it one of the foundation variants?
		/// </summary>
		/// <param name="a"></param>
		/// <returns></returns>
		public bool IsFoundationMode(int a)
		{
			// A negative argument means the current variant. If that is still negative, an
			// internal error is reported and the answer is false.
			if (a < 0)
			{
				a = this.variant;
			}
			if (a < 0)
			{
				Log2.ReportInternalError(null);
				return false;
			}
			// Four variants count as foundation modes.
			if (a == this.ModeFoundationOne)
			{
				return true;
			}
			if (a == this.ExemptGame1)
			{
				return true;
			}
			if (a == this.ExemptGame2)
			{
				return true;
			}
			if (a == this.ExemptGame3)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Is it one of the tableau set variants?
		/// </summary>
		/// <param name="b"></param>
		/// <returns></returns>
		public bool IsTableauSetMode(int b)
		{
			// This works like IsFoundationMode: a negative argument falls back to the current
			// variant, and four variants count as tableau-set modes.
			if (b < 0)
			{
				b = this.variant;
			}
			if (b < 0)
			{
				Log2.ReportInternalError(null);
				return false;
			}
			if (b == this.ForeCellIndex)
			{
				return true;
			}
			if (b == this.ExemptGame4)
			{
				return true;
			}
			if (b == this.ExemptGame5)
			{
				return true;
			}
			if (b == this.CrazyQueensIndex)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Returns true for the foundation and tableau-set groups and for six more named variants.
		/// </summary>
		public bool IsSpecialVariant()
		{
			if (this.IsFoundationMode(this.variant))
			{
				return true;
			}
			if (this.IsTableauSetMode(this.variant))
			{
				return true;
			}
			if (this.variant == this.ModeLastCardsFaceUp)
			{
				return true;
			}
			if (this.variant == this.ModeSpecialA)
			{
				return true;
			}
			if (this.variant == this.ModeSpecialB)
			{
				return true;
			}
			if (this.variant == this.ModeFinalPile)
			{
				return true;
			}
			if (this.variant == this.ModeKlondikeFive)
			{
				return true;
			}
			if (this.variant == this.ModeKlondikeEight)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Looks for finished runs from king down to ace and moves them off the table, ending the game when all are done.
		/// </summary>
		/// <param name="initInd"></param>
		/// <param name="trashCount"></param>
		/// <param name="fromDropBox"></param>
		/// <returns></returns>
		public bool TryCompleteSequences(int initInd, int trashCount, sbyte fromDropBox)
		{
			// EnsureTableausFaceUp gets this method as its callback. If it returns false, this
			// pass stops.
			if (this.EnsureTableausFaceUp(new GenClass.MoveCallback(this.TryCompleteSequences)) == false)
			{
				return false;
			}
			// ActiveMode is won when the first 8 foundations each hold exactly CountThirteen
			// cards. Otherwise the result is false.
			if (this.variant == this.ActiveMode)
			{
				bool allFull = true;
				for (int pile = 0; pile < 8; pile++)
				{
					if (this.Board.foundations.GetGroup(pile).State.NumCards != CountThirteen)
					{
						allFull = false;
					}
				}
				if (allFull)
				{
					this.LockBoard();
					return true;
				}
				return false;
			}
			// The Klondike modes are won when every tableau is either empty or holds one finished
			// run. ModeKlondikeFive needs exactly 4 such runs, and ModeKlondikeEight needs 8.
			if (this.variant == this.ModeKlondikeFive || this.variant == this.ModeKlondikeEight)
			{
				short doneCount = 0;
				for (int pile = 0; pile < this.Board.tableaus.GetCount(); pile++)
				{
					CardsCore.CardGroup cards = this.Board.tableaus.GetGroup(pile);
					// A run needs exactly CountThirteen cards, all of one suit, with the card at
					// index c having rank CountThirteen - c. So it runs from CountThirteen at the
					// bottom down to 1 on top.
					if (cards.GetNumCards() == CountThirteen)
					{
						bool inOrder = true;
						for (int card = 1; card < CountThirteen; card++)
						{
							if (cards.GetCardAt(card).GetSuitIndex() != cards.GetCardAt(card - 1).GetSuitIndex())
							{
								inOrder = false;
							}
						}
						for (int card = 0; card < CountThirteen; card++)
						{
							if ((int)cards.GetCardAt(card).GetRankIndex() != CountThirteen - card)
							{
								inOrder = false;
							}
						}
						if (inOrder)
						{
							doneCount++;
						}
						else
						{
							// Setting doneCount to -99 puts it far below any target. The later
							// increments, one per tableau, cannot bring it back to 4 or 8.
							doneCount = -99;
						}
					}
					else if (cards.GetNumCards() != 0)
					{
						doneCount = -99;
					}
				}
				if (this.variant == this.ModeKlondikeFive && doneCount == 4 || this.variant == this.ModeKlondikeEight && doneCount == 8)
				{
					this.LockBoard();
					return true;
				}
				return false;
			}
			// In the other variants, each tableau is scanned from bottom to top for a face-up
			// same-suit run that starts at rank CountThirteen and steps down by one.
			for (int pile = 0; pile < this.Board.tableaus.GetCount(); pile++)
			{
				CardsCore.CardGroup cards = this.Board.tableaus.GetGroup(pile);
				short suitVal = -1;
				short rankVal = -1;
				short lastRank = -1;
				for (int card = 0; card < cards.State.NumCards; card++)
				{
					// With no run open, only a face-up card of rank CountThirteen starts one. Any
					// other card is skipped.
					if (suitVal < 0)
					{
						if (cards.GetCardAt(card).IsFaceUp())
						{
							this.GetCardFaceValues(cards.GetCardAt(card), false, out suitVal, out rankVal);
							if (rankVal == CountThirteen)
							{
								lastRank = rankVal;
							}
							else
							{
								suitVal = -1;
								rankVal = -1;
							}
						}
					}
					else if (cards.GetCardAt(card).IsFaceUp())
					{
						short nextSuit;
						this.GetCardFaceValues(cards.GetCardAt(card), false, out nextSuit, out rankVal);
						// The next card must match the run's suit and be one rank lower.
						if (nextSuit == suitVal && rankVal == lastRank - 1)
						{
							lastRank = rankVal;
						}
						else
						{
							suitVal = -1;
							rankVal = -1;
							lastRank = -1;
							// When the run breaks, card is decreased so the same card is read
							// again as a possible new start. For example, in CountThirteen♠,
							// CountThirteen-1♠, CountThirteen♥, the ♥ card fails to extend the ♠
							// run but then starts a run of its own.
							card--;
						}
					}
					else
					{
						// A face-down card breaks any run that is open.
						suitVal = -1;
						rankVal = -1;
						lastRank = -1;
					}
				}
				// lastRank is 1 only when the scan ended inside a run that reached rank 1. That
				// means the top CountThirteen cards of the pile form a finished run.
				if (lastRank == 1)
				{
					int emptyPile = -1;
					// The first empty foundation is used. Setting found to 1000 ends the loop, so
					// foundations fill in index order.
					for (int found = 0; found < this.Board.foundations.GetCount(); found++)
					{
						if (this.Board.foundations.GetGroup(found).State.NumCards == 0)
						{
							emptyPile = found;
							found = 1000;
						}
					}
					// Not finding a free foundation, or having a pile shorter than a run, is
					// reported as an internal error.
					if (emptyPile == -1 || cards.State.NumCards < CountThirteen)
					{
						Log2.ReportInternalError(null);
						return false;
					}
					// CountThirteen cards move from this tableau to the free foundation. Only one
					// run is moved per call, and TryFillEmptyPile continues the search afterwards.
					this.gameHost.GetGestures().MoveWasteToTableau(CountThirteen, pile, emptyPile, 0.6f, true);
					this.gameHost.GetGestures().SetCompletionCallback(new GenClass.MoveCallback(this.TryFillEmptyPile));
					return false;
				}
				// Called after every tableau that had no finished run.
				this.ValidateBoardState();
			}
			return false;
		}

		/// <summary>
		/// Ends the game once the last foundation is filled, otherwise looks for the next finished run.
		/// </summary>
		/// <param name="initInd"></param>
		/// <param name="trashCount"></param>
		/// <param name="fromDropBox"></param>
		/// <returns></returns>
		public bool TryFillEmptyPile(int initInd, int trashCount, sbyte fromDropBox)
		{
			// Foundations fill from index 0 upward, so a card in the last foundation means all of
			// them are full and the game is won.
			if (this.Board.foundations.GetCount() > 0 && this.Board.foundations.GetGroup(this.Board.foundations.GetCount() - 1).State.NumCards > 0)
			{
				this.LockBoard();
				return true;
			}
			// Otherwise the search for another finished run starts again.
			this.TryCompleteSequences(0, 0, fromDropBox);
			return false;
		}

		/// <summary>
		/// Each of these three entry points runs DealLayout.
		/// </summary>
		public void StartNewGame2()
		{
			this.DealLayout();
		}

		public void BeginRound()
		{
			this.DealLayout();
		}

		public void ResumeDeal()
		{
			this.DealLayout();
		}

		/// <summary>
		/// Returns true if the current variant is allowed, optionally counting the extra groups of variants.
		/// </summary>
		/// <returns></returns>
		public bool IsVariantAllowed(bool first, bool second = false, bool third = false)
		{
			// Eight variants are always allowed, whatever flags are passed.
			if (this.variant == this.ModeTwoDeckDeal)
			{
				return true;
			}
			if (this.variant == this.DoubleScorpionIndex)
			{
				return true;
			}
			if (this.variant == this.ModeFourSuits)
			{
				return true;
			}
			if (this.variant == this.DropCount)
			{
				return true;
			}
			if (this.variant == this.ModeSevenColumns)
			{
				return true;
			}
			if (this.variant == this.ModeSevenColumnsAlt)
			{
				return true;
			}
			if (this.variant == this.ModeWideTableau)
			{
				return true;
			}
			if (this.variant == this.ModeNarrowTableau)
			{
				return true;
			}
			// first adds ChallengeVariant and ChineseSolitaireIndex, second adds two more
			// variants, and third adds FortyThievesAltIndex.
			if (first)
			{
				if (this.variant == this.ChallengeVariant)
				{
					return true;
				}
				if (this.variant == this.ChineseSolitaireIndex)
				{
					return true;
				}
			}
			if (second)
			{
				if (this.variant == this.ModeSpaceTableau)
				{
					return true;
				}
				if (this.variant == this.DoubleDealVariant)
				{
					return true;
				}
			}
			if (third && this.variant == this.FortyThievesAltIndex)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Sets up the deal and the table layout for the face-down tableau variants.
		/// </summary>
		public void LayoutAlternate()
		{
			// dropRule is a ref local, so its changes land in Board.vars.SelDropRule.
			ref GenClass.SelectionRule dropRule = ref this.Board.vars.SelDropRule;
			this.SetCardScale(this.GetCardScaleOrDefault(), this.GetCardScaleValue());
			this.ClearDealHooks();
			// The two-deck variants use 104 cards, and ModeWideTableau and the default use 52. The
			// second argument differs with each variant.
			if (this.variant == this.ModeTwoDeckDeal)
			{
				this.SetUpDeck((short)104, (short)104, GenClass.DealType.None, 1f);
			}
			else if (this.variant == this.DoubleScorpionIndex)
			{
				this.SetUpDeck((short)104, (short)104, GenClass.DealType.None, 1f);
			}
			else if (this.variant == this.ModeWideTableau)
			{
				this.SetUpDeck((short)52, (short)50, GenClass.DealType.None, 1f);
			}
			else
			{
				this.SetUpDeck((short)52, (short)49, GenClass.DealType.None, 1f);
			}
			// SetupFaceUpCards assigns places and face-up states to the dealt cards.
			this.SetDealSetupCallback(new GenClass.MoveCallback(this.SetupFaceUpCards));
			this.SetDropCallback(new GenClass.DropCallback(this.TryPlaceOnStack));
			this.SetAutoPlayCallback(new GenClass.MoveCallback(this.TryCompleteSequences));
			dropRule.TableauRule = 2;
			// These four variants use space rule 0. The rest use CountSeventeen and set
			// TableauSpaceRank to KingRank.
			if (this.variant == this.ModeNarrowTableau || this.variant == this.DropCount || this.variant == this.ModeSevenColumnsAlt || this.variant == this.DoubleScorpionIndex)
			{
				dropRule.TableauSpaceRule = 0;
			}
			else
			{
				dropRule.TableauSpaceRule = CountSeventeen;
				this.Board.vars.TableauSpaceRank = KingRank;
			}
			// Ten-column variants get CountTen tableaus, and all others get 7. SetupFaceUpCards
			// must deal to the same number of columns.
			short tableauCount;
			if (this.variant == this.ModeTwoDeckDeal)
			{
				tableauCount = CountTen;
			}
			else if (this.variant == this.DoubleScorpionIndex)
			{
				tableauCount = CountTen;
			}
			else if (this.variant == this.ModeWideTableau)
			{
				tableauCount = CountTen;
			}
			else
			{
				tableauCount = 7;
			}
			// Each branch below lays out foundations, then the deck, then the tableaus.
			this.Board.vars.TableauShowSpaces = true;
			if (this.variant == this.ModeWideTableau)
			{
				this.LayoutFoundations((short)4, (short)CountThirteen, this.Geometry.RightColumnsMidX + this.GetScaledX(0), this.Geometry.PileRowY + this.GetScaledY(0), this.GetScaledX(1), 0f, (sbyte)2, (sbyte)0, CardsCore.Cards.Rank.Zero);
				this.LayoutDeck(this.Geometry.SecondLeftColumnX + this.GetScaledX(2), this.Geometry.PileRowY + this.GetScaledY(1), (sbyte)2, false);
				this.LayoutTableaus(tableauCount, this.GetScaledX(3), this.Geometry.PileRowBelowY + this.GetScaledY(2), this.GetScaledX(4), true, default(System.Nullable<short>));
			}
			else if (this.variant == this.ModeTwoDeckDeal || this.variant == this.DoubleScorpionIndex)
			{
				this.Board.vars.RemoveDeckAfterDeal = true;
				this.LayoutFoundations((short)8, (short)CountThirteen, this.Geometry.RightColumnsMidX + this.GetScaledX(0), this.Geometry.PileRowY + this.GetScaledY(0), this.GetScaledX(1), 0f, (sbyte)2, (sbyte)0, CardsCore.Cards.Rank.Zero);
				this.LayoutDeck(this.Geometry.SecondLeftColumnX + this.GetScaledX(2), this.Geometry.PileRowY + this.GetScaledY(1), (sbyte)2, false);
				this.LayoutTableaus(tableauCount, this.GetScaledX(3), this.Geometry.PileRowBelowY + this.GetScaledY(2), this.GetScaledX(4), true, default(System.Nullable<short>));
			}
			else if (this.IsWideScreen())
			{
				if (this.IsAlternateMode())
				{
					this.LayoutFoundations((short)4, (short)CountThirteen, this.Geometry.RightColumnsMidX, this.Geometry.PileRowY, this.layout.CardWidth * 0.1f, 0f, (sbyte)2, (sbyte)0, CardsCore.Cards.Rank.Zero);
					this.LayoutDeck(this.Geometry.SecondLeftColumnX, this.Geometry.PileRowY, (sbyte)2, false);
					this.LayoutTableaus(tableauCount, 0f, this.Geometry.PileRowBelowY, this.layout.CardWidth * 0.12f, true, default(System.Nullable<short>));
				}
				else
				{
					this.LayoutFoundations((short)4, (short)CountThirteen, this.Geometry.RightColumnX, 0f, 0f, 0.1f * this.layout.CardHeight, (sbyte)1, (sbyte)0, CardsCore.Cards.Rank.Zero);
					this.LayoutDeck(this.Geometry.LeftColumnX, 0f, (sbyte)2, false);
					this.LayoutTableaus(tableauCount, 0f, this.Geometry.PileRowY, this.layout.CardWidth * 0.12f, true, default(System.Nullable<short>));
				}
			}
			else
			{
				// The foundations are laid out first because the deck reads their positions next.
				this.LayoutFoundationRow(CardsCore.Cards.Rank.Zero, -1f, false);
				// The deck is placed at the mirror of foundation 3's X, negated, on foundation 0's
				// row.
				this.LayoutDeck(-this.Board.foundations.GetGroup(3).State.Pos.X, this.Board.foundations.GetGroup(0).State.Pos.Y, (sbyte)2, false);
				this.LayoutTableaus(tableauCount, 0f, this.Geometry.PileRowBelowY, this.layout.CardWidth * 0.12f, true, default(System.Nullable<short>));
			}
			this.ShowPileSpaces();
		}

		/// <summary>
		/// Places the dealt cards on the tableaus and turns the covered ones face down.
		/// </summary>
		/// <param name="initInd"></param>
		/// <param name="trashCount"></param>
		/// <param name="fromDropBox"></param>
		/// <returns></returns>
		public bool SetupFaceUpCards(int initInd, int trashCount, sbyte fromDropBox)
		{
			// deal.Place gets one place code per dealt card, 200 plus its column, in row-major
			// order.
			GenClass.Deal deal = this.Board.deal;
			int row, col;
			// Five rows of CountTen columns. In the first three rows, the columns from 7 on are
			// dealt face down.
			if (this.variant == this.ModeWideTableau)
			{
				for (row = 0; row < 5; row++)
				{
					for (col = 0; col < CountTen; col++)
					{
						// The index is computed row by row, so consecutive cards go to consecutive
						// columns.
						int index = row * CountTen + col;
						deal.Place[index] = 200 + col;
						if (col >= 7 && row <= 2)
						{
							deal.Cards.GetCard(index).FaceUp = false;
						}
						else
						{
							deal.Cards.GetCard(index).FaceUp = true;
						}
					}
				}
			}
			else if (this.variant == this.ModeTwoDeckDeal || this.variant == this.DoubleScorpionIndex)
			{
				// Up to CountEleven rows of CountTen columns. Indexes from 104 on are skipped so
				// the grid never goes past the deck.
				for (row = 0; row < CountEleven; row++)
				{
					for (col = 0; col < CountTen; col++)
					{
						int index = row * CountTen + col;
						if (index < 104)
						{
							deal.Place[index] = 200 + col;
							// The first four rows of the first five columns are dealt face down.
							if (row < 4 && col < 5)
							{
								deal.Cards.GetCard(index).FaceUp = false;
							}
							else
							{
								deal.Cards.GetCard(index).FaceUp = true;
							}
						}
					}
				}
			}
			else
			{
				// A 7 by 7 grid fills 49 entries, the same 49 passed to SetUpDeck in
				// LayoutAlternate's default branch. For example, index 10 is row 1, column 3, so
				// its place is 203.
				for (row = 0; row < 7; row++)
				{
					for (col = 0; col < 7; col++)
					{
						int index = row * 7 + col;
						deal.Place[index] = 200 + col;
						// The seven-column variants hide a 3 by 3 block of cards. The others hide
						// the first 4 columns of the first 3 rows, so index 10 is face down here
						// but face up in the seven-column variants.
						if (this.variant == this.ModeSevenColumns || this.variant == this.ModeSevenColumnsAlt)
						{
							if (col < 3 && row < 3)
							{
								deal.Cards.GetCard(index).FaceUp = false;
							}
							else
							{
								deal.Cards.GetCard(index).FaceUp = true;
							}
						}
						else if (col < 4 && row < 3)
						{
							deal.Cards.GetCard(index).FaceUp = false;
						}
						else
						{
							deal.Cards.GetCard(index).FaceUp = true;
						}
					}
				}
			}
			// The deal setup always reports success.
			return true;
		}

		/// <summary>
		/// Sets up the deal and the table layout for the cell variants.
		/// </summary>
		public void LayoutCellVariant()
		{
			// The pickup and drop rules are ref locals into Board.vars. The cell rules are set
			// along with the tableau rules.
			ref GenClass.SelectionRule pickupRule = ref this.Board.vars.SelPickupRule;
			ref GenClass.SelectionRule dropRule = ref this.Board.vars.SelDropRule;
			this.SetCardScale(this.GetCardScaleOrDefault(), this.GetCardScaleValue());
			this.ClearDealHooks();
			// ModeSpecialB uses a 156-card deck, and the other cell variants use 104.
			if (this.variant == this.ModeSpecialB)
			{
				this.SetUpDeck((short)156, (short)79, GenClass.DealType.LastCardsFaceUp, 1f);
			}
			else
			{
				this.SetUpDeck((short)104, (short)68, GenClass.DealType.LastCardsFaceUp, 1f);
			}
			// These callbacks handle the deal setup, the drop and auto-play.
			this.SetDealSetupCallback(new GenClass.MoveCallback(this.DealStandard));
			this.SetDropCallback(new GenClass.DropCallback(this.TryAutoMove2));
			this.SetAutoPlayCallback(new GenClass.MoveCallback(this.TryMoveKingToEmptyColumn));
			pickupRule.TableauRule = 2;
			pickupRule.CellRule = 8;
			dropRule.TableauRule = 6;
			dropRule.CellRule = 16;
			this.Board.vars.TableauShowSpaces = true;
			// ModeSpecialB lays out CountEleven cells above CountEleven tableaus. It then places
			// the deck and its CountTwelve foundations.
			if (this.variant == this.ModeSpecialB)
			{
				this.LayoutCellRow((short)CountEleven, this.GetScaledX(0), this.Geometry.TopPileY, this.GetScaledX(1), 0f, true);
				this.LayoutTableaus((short)CountEleven, this.GetScaledX(0), this.Geometry.TopPileBelowY, this.GetScaledX(1), true, new System.Nullable<short>((short)114));
				if (this.IsWideScreen() && this.IsAlternateMode())
				{
					this.LayoutDeck(this.Geometry.SecondRightColumnX, this.Geometry.BottomRowY, (sbyte)1, false);
					this.LayoutFoundationsAt((short)CountTwelve, (short)CountThirteen, this.Geometry.SecondRightColumnX + this.layout.CardWidth * 1.2f, this.Geometry.BottomRowY, this.Geometry.LeftColumnsMidX, this.Geometry.BottomRowY, true, (sbyte)0, CardsCore.Cards.Rank.Zero);
					// Each tableau is capped just below BottomRowY so it stops short of the deck
					// and foundation row.
					for (int foundPile = 0; foundPile < this.Board.tableaus.GetCount(); foundPile++)
					{
						this.Board.tableaus.GetGroup(foundPile).SetMaxRenderY(this.Geometry.BottomRowY + this.layout.CardHeight * 0.1f);
					}
				}
				else
				{
					this.LayoutDeck(this.Geometry.SecondRightColumnX, this.Geometry.CenterY, (sbyte)1, false);
					this.LayoutFoundationsAt((short)CountTwelve, (short)CountThirteen, this.Board.ruleSet.State.Pos.X, this.Board.ruleSet.State.Pos.Y - this.layout.CardHeight * 1.2f, 0f, this.Geometry.SecondBottomRowY, false, (sbyte)0, CardsCore.Cards.Rank.Zero);
				}
			}
			else
			{
				// The deck is laid out first because the cell row takes its Y next.
				this.LayoutDeck(this.Geometry.LeftColumnX, this.Geometry.TopPileY, (sbyte)1, false);
				if (this.IsWideScreen())
				{
					// The cells start at ruleSet's Y, and the tableaus start at cell 0's X, so the
					// call order deck, cells, tableaus matters.
					this.LayoutCellRow((short)9, this.layout.CardWidth * 0.6f, this.Board.ruleSet.State.Pos.Y, this.layout.CardWidth * 0.06f, 0f, true);
					this.LayoutTableaus((short)9, this.Board.cells.GetGroup(0).State.Pos.X, this.Geometry.TopPileBelowY, this.layout.CardWidth * 0.059f, false, new System.Nullable<short>((short)78));
					this.LayoutFoundationsAt((short)8, (short)CountThirteen, this.Board.ruleSet.State.Pos.X, this.Board.ruleSet.State.Pos.Y - this.layout.CardHeight * 1.2f, 0f, this.Geometry.SecondBottomRowY, false, (sbyte)0, CardsCore.Cards.Rank.Zero);
				}
				else
				{
					this.LayoutCellRow((short)9, this.layout.CardWidth * 0.5f, this.Board.ruleSet.State.Pos.Y, this.layout.CardWidth * 0.02f, 0f, true);
					this.LayoutTableaus((short)9, this.Board.cells.GetGroup(0).State.Pos.X, this.Geometry.TopPileBelowY, this.layout.CardWidth * 0.019f, false, new System.Nullable<short>((short)78));
					this.LayoutFoundationsAt((short)8, (short)CountThirteen, this.Board.ruleSet.State.Pos.X, this.Board.ruleSet.State.Pos.Y - this.layout.CardHeight * 1.2f, 0f, this.Geometry.SecondBottomRowY, false, (sbyte)0, CardsCore.Cards.Rank.Zero);
				}
			}
			// As in DealLayout, foundations cannot be picked up from, and the pile spaces are
			// shown.
			this.Board.vars.DontSelectFoundations = true;
			this.ShowPileSpaces();
		}
	}
}
