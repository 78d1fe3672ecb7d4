/*
 * Configures several solitaire games on the shared GenClass and supplies the callbacks that run
 * their rules. Each Setup method sizes the deck through SetUpDeck, registers deal-setup, pre-deal,
 * drop and auto-play callbacks, writes pickup and drop selection rules, and positions the
 * tableaus, fans, foundations, reserve and the Board.ruleSet pile. Many callbacks start a gesture
 * animation and then pass a method to SetCompletionCallback, so the same check runs again once the
 * animation ends, until no move is left. The methods share Board (its piles, the deal's Place
 * table and vars.CVar1) and the variant field. Place codes follow the ClickTarget arithmetic used
 * here: 200 plus an index selects a tableau and 300 plus an index selects a fan.
 */
using System.Collections.Generic;
using CardsCore;

namespace Solitaire.Core
{
	public partial class GenClass
	{
		/// <summary>
		/// Sets up a 104-card game whose dealt cards are laid face down on 26 tableaus for the
		/// half-deck variant or 52 tableaus otherwise. The deal, drop and auto-play callbacks
		/// registered here are ShuffleAndRedeal2, TryPlaceSingleCard and
		/// TryCollectTwoExposedFromInt.
		/// </summary>
		public void SetupDoubleDeck() {
			// Held by ref so the rule assignments below write straight into Board.vars.
			ref GenClass.SelectionRule prule = ref Board.vars.SelPickupRule;
			ref GenClass.SelectionRule drule = ref Board.vars.SelDropRule;

			SetCardScale(GetCardScale(), GetCardScaleFallback());

			ClearDealHooks();

			if (variant == HalfDeckGameNum) {
				SetUpDeck(104, 26, GenClass.DealType.None, 1.0f);
			} else {
				SetUpDeck(104, 52, GenClass.DealType.None, 1.5f);
			}

			SetDealSetupCallback(this.ShuffleAndRedeal2);
			SetDropCallback(TryPlaceSingleCard);
			SetAutoPlayCallback(TryCollectTwoExposedFromInt);

			prule.TableauRule = 8;
			drule.TableauRule = 0;

			float x, y, xd, yd;

			if (this.variant == HalfDeckGameNum) {
				x = -GetScaledX(0);
				y = (Geometry.PileRowY - GetScaledY(0));
				xd = GetScaledX(1);
				yd = GetScaledY(1);

			} else {
				x = -GetScaledX(0);
				y = (Geometry.PileRowY - GetScaledY(0));
				xd = GetScaledX(1);
				yd = GetScaledY(1);

			}

			Board.vars.TableauShowSpaces = true;
			if (variant == HalfDeckGameNum) {
				LayoutTableaus(26, x, y, xd, false, (short)1);
			} else {
				LayoutTableaus(52, x, y, xd, false, (short)1);
			}

			float _x = x;
			float _y = y;

			// Places piles left to right and starts a lower row after chosen indices. Full deck,
			// wide screen, alternate mode: breaks after 7, 15, 23, 31, 39 and 47 give six rows of
			// 8, and the last four piles start two steps in. Replay mode breaks after 10, 21, 32
			// and 43, giving rows of 11 and a last row of 8 that starts 1.5 steps in. Narrow
			// screens break after 8, 17, 26, 35 and 44, giving rows of 9 and a last row of 7 that
			// starts one step in.
			for (int cn = 0; cn < Board.tableaus.GetCount(); cn++)
			{
				CardsCore.CardGroup cards = Board.tableaus.GetGroup(cn);
				cards.State.Pos.X = _x;
				cards.State.Pos.Y = _y;

				_x += xd;
				if (variant == HalfDeckGameNum)
				{
					// In the half-deck layout, the row that follows pile 5 or pile ColumnCount2
					// starts half a step left of x. Any other break returns to x.
					if (cn == 5 || cn == 12 || cn == FanSpaceCode)
					{
						if (cn == 5 || cn == ColumnCount2)
							_x = x - (xd / 2f);
						else
							_x = x;

						_y -= yd;
					}
				}
				else
				{
					if (IsWideScreen() && variant == FullDeckGameNum)
					{
						if (IsAlternateMode() && (cn == 7 || cn == 15 || cn == 23 || cn == 31 || cn == 39 || cn == 47)
							|| (IsReplayMode() && (cn == 10 || cn == 21 || cn == 32 || cn == 43)))
						{
							_x = x;

							if (IsAlternateMode() && cn == 47)
								_x += (xd * 2f);
							if (IsReplayMode() && cn == 43)
								_x += xd * 1.5f;

							_y -= yd;
						}
					}
					else
					{
						if (!IsWideScreen() && variant == this.FullDeckGameNum)
						{
							if (cn == 8 || cn == 17 || cn == 26 || cn == 35 || cn == 44) 
							{
								_x = x;

								if (cn == 44)
									_x += (xd);

								_y -= yd;
							}
						}
						
					}
				}

				cards.State.Align = CardsCore.CardGroup.AlignType.Stacked;
				cards.ApplyLayout(0, false, 0f, 0f, 0f, 0f, false);
			}

			// The tableaus are centered before the deck is placed, so the deck coordinates below
			// are read from the centered piles.
			List<CardsCore.CardGroup> acardspiles = new List<CardsCore.CardGroup>();
			for (int cn = 0; cn < Board.tableaus.GetCount(); cn++)
			{
				acardspiles.Add(Board.tableaus.GetGroup(cn));
			}

			CenterGroups(acardspiles, true, true, true);

			if (IsWideScreen())
			{
				if (variant == HalfDeckGameNum)
				{
					LayoutDeck(x - GetScaledX(2), y + GetScaledY(2), 2, false);
				}
				else
				{
					// On wide screens the full deck sits under pile 0's column, on the row of pile
					// 51.
					LayoutDeck(Board.tableaus.GetGroup(0).State.Pos.X, Board.tableaus.GetGroup(51).State.Pos.Y, 2, false);
				}
			}
			else
			{
				if (variant == HalfDeckGameNum)
				{
					LayoutDeck(x - layout.CardWidth * 1.1f, y + layout.CardHeight * 0.5f, 2, false);
				}
				else
				{
					// On narrow screens the deck sits at pile 44's X and pile 45's Y, beside the
					// shorter last row.
					LayoutDeck(Board.tableaus.GetGroup(44).State.Pos.X, Board.tableaus.GetGroup(45).State.Pos.Y, 2, false);
				}
			}
			SetReserveOptions(1, false, false, true, false);
			// The single reserve is put at the position LayoutDeck gave Board.ruleSet.
			LayoutSingleReserve(Board.ruleSet.State.Pos.X, Board.ruleSet.State.Pos.Y);
			ShowPileSpaces();
		}

		/// <summary>
		/// Rewrites the dealt faces so that every face occurs on exactly two dealt cards, then
		/// shuffles those faces and checks the pairs. It returns false, and the deal does not go
		/// ahead, when dealing is off, when there are too few cards or when either check fails.
		/// </summary>
		public bool ShuffleAndRedeal2(int param1, int param2, sbyte firstTouch)
		{
			GenClass.Deal my_deal = Board.deal;
			GenClass.DeckPile cards = Board.ruleSet;
			if (!Board.isDealing || my_deal.Cards.Length <= 0)
			{
				return false;
			}

			if (cards.State.NumCards < my_deal.Cards.Length)
				return false;

			// Holds the ruleSet index of the first card of each distinct suit and rank. numflags
			// counts how many entries are filled.
			int[] flags = new int[104];
			int numflags = 0;
			for (int i2 = 0; i2 < cards.State.NumCards; i2++)
			{
				CardsCore.Card c2 = cards.GetCardAt(i2);

				bool ok = true;

				// Check to see if already exists
				for (int i3 = 0; i3 < numflags; i3++)
				{
					CardsCore.Card c3 = cards.GetCardAt(flags[i3]);
					if (c2.Suit2 == c3.Suit2 && c2.Rank2 == c3.Rank2)
					{
						ok = false;
						// Setting i3 to numflags ends the inner scan once a duplicate is found.
						i3 = numflags;
					}
				}

				if (ok)
				{
					flags[numflags] = i2;
					numflags++;
				}
			}

			// Each of the 52 faces must be found, otherwise no pair table can be built.
			if (numflags != 52)
			{
				App.Log2.ReportInternalError(null);
				return false;
			}

			// The first half of the dealt slots and the second half get the same faces. With 52
			// dealt cards, sh is 26, so slots 0 and 26 both get face 0.
			int sh = my_deal.Cards.Length / 2;

			// The distinct faces are copied first, because the writes below may reach the slots
			// they were taken from.
			CardsCore.Cards.Suit[] faceSuits = new CardsCore.Cards.Suit[numflags];
			CardsCore.Cards.Rank[] faceRanks = new CardsCore.Cards.Rank[numflags];
			for (int f = 0; f < numflags; f++)
			{
				faceSuits[f] = cards.GetCardAt(flags[f]).Suit2;
				faceRanks[f] = cards.GetCardAt(flags[f]).Rank2;
			}

			for (int i = 0; i < my_deal.Cards.Length; i++)
			{
				// Deal card i goes face down to tableau i.
				my_deal.Place[i] = 200 + i;
				my_deal.Cards.GetCard(i).FaceUp = false;

				// Slots are written from index 103 downward. For example, i = 30 with sh = 26
				// writes face 4, the same face as i = 4.
				int fi = (i < sh) ? i : i - sh;
				cards.GetCardAt(103 - i).SetFace(faceSuits[fi], faceRanks[fi]);
			}

			// Shuffle the cards about
			for (int i = 0; i < 104; i++)
			{
				// Runs 104 random swaps between two different dealt slots. Only faces move, so
				// each face is still on exactly two slots.
				short pos1 = (short)(global::Core.RandomHelper.NextUInt() % my_deal.Cards.Length);
				short pos2;
				do
				{
					pos2 = (short)(global::Core.RandomHelper.NextUInt() % my_deal.Cards.Length);
				} while (pos2 == pos1);

				CardsCore.Cards.Suit s1 = cards.GetCardAt(103 - pos1).Suit2;
				CardsCore.Cards.Rank r1 = cards.GetCardAt(103 - pos1).Rank2;

				CardsCore.Cards.Suit s2 = cards.GetCardAt(103 - pos2).Suit2;
				CardsCore.Cards.Rank r2 = cards.GetCardAt(103 - pos2).Rank2;

				cards.GetCardAt(103 - pos1).SetFace(s2, r2);
				cards.GetCardAt(103 - pos2).SetFace(s1, r1);
			}

			// Counts matches for each dealt slot, stopping at 2. A slot passes only if exactly one
			// other slot has the same suit and rank.
			for (int i = 0; i < my_deal.Cards.Length; i++)
			{
				sbyte filled = 0;
				for (int j = 0; j < my_deal.Cards.Length; j++)
				{
					if (j != i)
					{
						if (filled == 0)
						{
							if (CardsCore.Cards.IsSameRankSuit(cards.GetCardAt(103 - i), cards.GetCardAt(103 - j)))
							{
								filled = 1;
							}
						}
						else if (filled == 1)
						{
							if (CardsCore.Cards.IsSameRankSuit(cards.GetCardAt(103 - i), cards.GetCardAt(103 - j)))
							{
								filled = 2;
							}
						}
					}
				}

				if (filled != 1)
				{
					App.Log2.Error("Internal Error 2");
					return false;
				}
			}

			return true;
		}

		public bool TryPlaceSingleCard(sbyte place, bool active, sbyte task)
		{
			// An exposed pile is a tableau holding a single face-up card.
			int exposedCount = 0;
			for (int i = 0; i < Board.tableaus.GetCount(); i++)
			{
				if (Board.tableaus.GetGroup(i).State.NumCards == 1 && Board.tableaus.GetGroup(i).GetCardAt(0).FaceUp2)
				{
					exposedCount++;
				}
			}

			// Once a pair is showing, further clicks are refused until the auto-play callback
			// deals with the pair.
			if (exposedCount > 1)
			{
				return false;
			}

			// Does nothing while a pickup is in progress or when the call is not active.
			if (this.GetPickupCount(task) > 0 || !active)
				return false;

			// Click targets below 200 or beyond the last tableau are not tableau clicks and are
			// rejected.
			int pileIndex = this.ClickTarget - 200;
			if (pileIndex < 0 || pileIndex >= Board.tableaus.GetCount() || this.DragTargetPlace < 0)
				return false;

			if (Board.tableaus.GetGroup(pileIndex).State.NumCards != 1)
				return false;

			// With no pile exposed, a single-card pile must be face down, so it can be flipped
			// without checking.
			if (exposedCount == 0)
			{
				this.gameHost.GetGestures().FlipTableauCard(pileIndex, 0.3f, false);
				return true;
			}
			else
			{
				if (Board.tableaus.GetGroup(pileIndex).GetCardAt(0).FaceUp2)
				{
					return false;
				}
				this.gameHost.GetGestures().FlipTableauCard(pileIndex, 0.3f, false);
				return true;
			}
		}

		public bool TryCollectTwoExposed(sbyte place, bool active, sbyte task)
		{
			// Empties Board.ruleSet before each check by zeroing its count and resetting its
			// capacity.
			if (Board.ruleSet.State.NumCards > 0)
			{
				Board.ruleSet.State.NumCards = 0;
				Board.ruleSet.ResetMaxCards();
			}

			int exposedCount = 0;

			for (int i = 0; i < Board.tableaus.GetCount(); i++)
			{
				if (Board.tableaus.GetGroup(i).State.NumCards == 1 && Board.tableaus.GetGroup(i).GetCardAt(0).FaceUp2)
				{
					exposedCount++;
				}
			}
			// Acts only when exactly two cards are exposed. With none, one or more than two, it
			// returns false.
			if (exposedCount > 2)
			{
				return false;
			}

			if (exposedCount == 2)
			{
				CardsCore.Card card = null;
				CardsCore.Card card2 = null;

				for (int i = 0; i < Board.tableaus.GetCount(); i++)
				{
					if (Board.tableaus.GetGroup(i).State.NumCards == 1 && Board.tableaus.GetGroup(i).GetCardAt(0).FaceUp2)
					{
						if (card == null)
							card = Board.tableaus.GetGroup(i).GetCardAt(0);
						else card2 = Board.tableaus.GetGroup(i).GetCardAt(0);
					}
				}

				// The casts to object make this an identity comparison, so two separate cards with
				// equal faces still pass.
				if (card == null || card2 == null || (object)card == (object)card2)
				{
					App.Log2.ReportInternalError(null);
					return false;
				}

				// A matching pair is removed through TryRecycleOrMove. A non-matching pair is
				// turned back through TryMoveExposedCards.
				if (CardsCore.Cards.IsSameRankSuit(card, card2))
				{
					return this.TryRecycleOrMove(place, active, task);
				}
				else
				{
					return this.TryMoveExposedCards(place, active, task);
				}
			}

			return false;
		}

		/// <summary>
		/// Adapts the integer callback signature: j above zero means active, and i is narrowed to
		/// sbyte.
		/// </summary>
		public bool TryCollectTwoExposedFromInt(int i, int j, sbyte b)
		{
			return this.TryCollectTwoExposed((sbyte)i, (j > 0), b);
		}

		public bool TryMoveExposedCardsFromInt(int i, int j, sbyte b)
		{
			return this.TryMoveExposedCards((sbyte)i, (j > 0), b);
		}

		/// <summary>
		/// Turns exposed cards face down one at a time. Each flip registers this method again as
		/// the completion callback, and the chain stops when no card is exposed, which returns
		/// false. For unmatched cards on piles 3 and 9, the first call pauses and flips pile 3, the
		/// next call flips pile 9 without pausing, and the third call returns false.
		/// </summary>
		public bool TryMoveExposedCards(sbyte place, bool active, sbyte task)
		{
			int exposedCount = 0;
			int firstPile = -1;
			for (int i = 0; i < Board.tableaus.GetCount(); i++)
			{
				if (Board.tableaus.GetGroup(i).State.NumCards == 1 && Board.tableaus.GetGroup(i).GetCardAt(0).FaceUp2)
				{
					if (firstPile < 0)
					{
						firstPile = i;
					}
					exposedCount++;
				}
			}

			if (exposedCount == 0)
			{
				return false;
			}

			// While both cards are still showing, the board is redrawn and held for one second so
			// the pair can be seen before it changes.
			if (exposedCount == 2)
			{
				this.boardView.RunDrawPasses();
				App.DesktopHelper.BusyWait(1.0);
			}

			this.gameHost.GetGestures().FlipTableauCard(firstPile, 0.3f, true);
			this.gameHost.GetGestures().SetCompletionCallback(this.TryMoveExposedCardsFromInt);

			return true;
		}

		public bool TryRecycleOrMove(sbyte place, bool active, sbyte task)
		{
			// hasCards records whether any tableau still holds a card, whatever its face.
			bool hasCards = false;
			int exposedCount = 0;
			int firstPile = -1;
			for (int i = 0; i < Board.tableaus.GetCount(); i++)
			{
				if (Board.tableaus.GetGroup(i).State.NumCards == 1 && Board.tableaus.GetGroup(i).GetCardAt(0).FaceUp2)
				{
					if (firstPile < 0)
					{
						firstPile = i;
					}
					exposedCount++;
				}
				if (Board.tableaus.GetGroup(i).State.NumCards > 0)
				{
					hasCards = true;
				}
			}

			// When every tableau is empty, the board is locked. After the last pair is moved, the
			// chained call that follows lands here.
			if (!hasCards)
			{
				this.LockBoard();
				return true;
			}

			if (exposedCount == 0)
			{
				return false;
			}

			if (exposedCount == 2)
			{
				this.boardView.RunDrawPasses();
				App.DesktopHelper.BusyWait(1.0);
			}

			// Moves the first exposed card with MoveWasteToReserve and chains back here so the
			// second card of the pair follows.
			this.gameHost.GetGestures().MoveWasteToReserve(1, firstPile, 0, 0.3f, true);
			this.gameHost.GetGestures().SetCompletionCallback(this.TryRecycleOrMoveFromInt);

			return true;
		}

		public bool TryRecycleOrMoveFromInt(int i, int j, sbyte b)
		{
			return this.TryRecycleOrMove((sbyte)i, (j > 0), b);
		}

		/// <summary>
		/// Fifty points per card in the first reserve, so 10 cards give 500.
		/// </summary>
		public int CalculateHomeBonus()
		{
			return Board.reserves.GetGroup(0).State.NumCards * 50;
		}

		/// <summary>
		/// Sets up a 52-card game with 25 face-up cards dealt onto a 5 by 5 grid of tableaus. The
		/// deck is placed right of the top row and the reserve left of the bottom row.
		/// </summary>
		public void SetupFiveColumns()
		{
			ref GenClass.SelectionRule prule = ref Board.vars.SelPickupRule;
			ref GenClass.SelectionRule drule = ref Board.vars.SelDropRule;

			SetCardScale(GetCardScaleOrDefault(), GetCardScaleValue());

			ClearDealHooks();

			SetUpDeck(52, 25, GenClass.DealType.AllCardsFaceUp, 1.0f);

			SetDealSetupCallback(this.DealTableauForward);
			SetDropCallback(TryMoveFromTableau);
			SetAutoPlayCallback(TryCompleteGameFromInt);

			prule.TableauRule = 8;
			drule.TableauRule = 0;

			// The grid starts four card widths left of center. CenterGroups later shifts it
			// together with the deck and the reserve.
			float x = -layout.CardWidth * 4f;
			float y = Geometry.PileRowY;
			float xd = GetScaledX(0);
			float yd = GetScaledY(0);

			Board.vars.TableauShowSpaces = true;
			LayoutTableaus(25, x, y, xd, false, (short)2);

			float _x = x;
			float _y = y;

			for (int cn = 0; cn < Board.tableaus.GetCount(); cn++)
			{
				CardsCore.CardGroup cards = Board.tableaus.GetGroup(cn);
				cards.State.Pos.X = _x;
				cards.State.Pos.Y = _y;

				_x += xd;
				// After every fifth pile (indices 4, 9, 14, 19), the next row starts back at x,
				// one step lower.
				if (cn % 5 == 4)
				{
					_x = x;
					_y -= yd;
				}

				cards.State.Align = CardsCore.CardGroup.AlignType.Stacked;
				cards.ApplyLayout(0, false, 0f, 0f, 0f, 0f, false);
			}

			LayoutDeck(Board.tableaus.GetGroup(4).State.Pos.X + GetScaledX(1), Board.tableaus.GetGroup(0).State.Pos.Y, 1, false);

			SetReserveOptions(1, false, false, true, false);
			// The reserve is placed on pile 24's row, which is the last row of the grid.
			LayoutSingleReserve(Board.tableaus.GetGroup(0).State.Pos.X - GetScaledX(1),
				Board.tableaus.GetGroup(24).State.Pos.Y);

			List<CardsCore.CardGroup> acardspiles = new List<CardsCore.CardGroup>();
			for (int cn = 0; cn < Board.tableaus.GetCount(); cn++)
			{
				acardspiles.Add(Board.tableaus.GetGroup(cn));
			}
			// The deck and reserve are centered with the grid so their positions relative to it
			// stay the same.
			acardspiles.Add(Board.ruleSet);
			acardspiles.Add(Board.reserves.GetGroup(0));

			CenterGroups(acardspiles, true, true, true);

			Board.vars.CVar1 = 1;

			UpdateRuleHighlights(true);

			ShowPileSpaces();
		}

		public bool TryMoveFromTableau(sbyte place, bool active, sbyte task)
		{
			// A pickup attempt on the tableaus comes first. The drop checks below run only when
			// nothing was picked up.
			if (this.TryPickUpSelection(place, active, task, 200))
			{
				return true;
			}

			int pileIndex = this.ClickTarget - 200;

			GenClass.AutoPlayState storeab = Board.selection;
			// Drop checks apply only when exactly one card is held and the click is on a tableau.
			if (this.GetPickupCount(task) == 1 && pileIndex >= 0 && pileIndex < Board.tableaus.GetCount())
			{
				CardsCore.CardGroup cards1 = Board.tableaus.GetGroup(pileIndex);

				if (cards1.State.NumCards < 1) {
					return false;
				}

				// Dropping back onto the pile the card came from is refused.
				if (this.ClickTarget == storeab.fromWhere)
				{
					return false;
				}

				// Is it valid for drop?
				Cards.Suit suit;
				Cards.Rank rank;
				GetCardFace(cards1.GetCardAt(cards1.State.NumCards - 1), false, out suit, out rank);

				Cards.Suit suit2;
				Cards.Rank rank2;
				TryGetCardFace(0, out suit2, out rank2, new bool?(false), task);

				// Only the ranks have to match; suits are ignored.
				if (rank != rank2)
					return false;

				// These tables give index % 5 and index / 5, the column and row of each of the 25
				// piles.
				int[] xindexes = new int[] { 0, 1, 2, 3, 4, 0, 1, 2, 3, 4, 0, 1, 2, 3, 4, 0, 1, 2, 3, 4, 0, 1, 2, 3, 4 };
				int[] yindexes = new int[] { 0, 0, 0, 0, 0, 1, 1, 1, 1, 1, 2, 2, 2, 2, 2, 3, 3, 3, 3, 3, 4, 4, 4, 4, 4 };

				int xindex = xindexes[pileIndex];
				int yindex = yindexes[pileIndex];

				int xindex2 = xindexes[storeab.fromWhere - 200];
				int yindex2 = yindexes[storeab.fromWhere - 200];

				// Neighbours are the piles next to the source in the same row, the same column or
				// diagonally. For example, pile 7 (column 2, row 1) reaches pile 13 (column 3, row
				// 2) but not pile 9 (column 4, row 1).
				bool adjacent = false;
				if (yindex2 == yindex)
				{
					if (xindex == (xindex2 - 1) || xindex == (xindex2 + 1))
					{
						adjacent = true;
					}
				}

				if (xindex2 == xindex)
				{
					if (yindex == (yindex2 - 1) || yindex == (yindex2 + 1))
					{
						adjacent = true;
					}
				}

				if (xindex == (xindex2 - 1) || xindex == (xindex2 + 1))
				{
					if (yindex == (yindex2 - 1) || yindex == (yindex2 + 1))
					{
						adjacent = true;
					}
				}

				// Don't allow to drop non adjacent cards
				if (!adjacent)
					return false;

				// Once the drop succeeds and task is 0, the pair on the target pile is moved with
				// MoveWasteToReserve and TryCompleteGame runs when the animation ends. This branch
				// returns true even when the drop itself does not happen.
				if (DropSelection((int)place, active, task, 200, false) > 0 && task == 0)
				{
					Board.vars.CVar1 = 1;
					UpdateRuleHighlights(false);

					this.gameHost.GetGestures().MoveWasteToReserve(2, pileIndex, 0, 0.5f, false);
					this.gameHost.GetGestures().SetCompletionCallback(this.TryCompleteGameFromInt);
				}

				return true;
			}

			// With no pickup and no drop, TryFillEmptyPile runs only if CanStartFoundationRun
			// allows it.
			return this.CanStartFoundationRun(place, active, task) && this.TryFillEmptyPile(place, active, task);
		}

		public bool TryFillEmptyPile(sbyte place, bool active, sbyte task)
		{
			sbyte found = 0;
			int fromPile = -1;
			int toPile = -1;

			// In ClassicVariant, cards are compacted toward lower indices before the ruleSet pile
			// is used to fill gaps.
			if (this.variant == ClassicVariant)
			{
				for (int i = 0; i < Board.tableaus.GetCount(); i++)
				{
					// Looks for the first single-card pile whose left neighbour is empty. Its card
					// goes to the lowest empty pile before it. For example, with piles 0 and 2
					// empty and pile 3 holding one card, the card moves to pile 0.
					if (Board.tableaus.GetGroup(i).State.NumCards == 1 && i > 0 && Board.tableaus.GetGroup(i - 1).State.NumCards == 0)
					{
						found = 1;
						fromPile = i;
						toPile = i - 1;
						for (int j = 0; j < i; j++)
						{
							if (Board.tableaus.GetGroup(j).State.NumCards == 0)
							{
								toPile = j;
								j = i;
							}
						}
						// Setting i past the end stops the scan after the first match.
						i = Board.tableaus.GetCount();
					}
				}
			}
			if (found > 0)
			{
				// When task is nonzero, the move is reported as possible but not started.
				if (task == 0)
				{
					this.gameHost.GetGestures().MoveTableauSwap(1, fromPile, toPile, 1.5f);
					this.gameHost.GetGestures().SetCompletionCallback(this.TryFillEmptyPileFromInt);
				}
				return true;
			}

			// Fills the first empty tableau from Board.ruleSet, then chains back to look for the
			// next gap.
			if (Board.ruleSet.State.NumCards > 0)
			{
				for (int k = 0; k < Board.tableaus.GetCount(); k++)
				{
					if (Board.tableaus.GetGroup(k).State.NumCards == 0)
					{
						if (task == 0)
						{
							this.gameHost.GetGestures().MoveWasteFanOut(1, k, 0, 0.5f);
							this.gameHost.GetGestures().SetCompletionCallback(this.TryFillEmptyPileFromInt);
						}
						return true;
					}
				}
			}

			if (task != 0)
			{
				return false;
			}

			// CVar1 is 1 while the ruleSet pile still holds cards and 0 once it is empty.
			// UpdateRuleHighlights runs after it is set.
			if (Board.ruleSet.State.NumCards > 0)
			{
				Board.vars.CVar1 = 1;
			}
			else
			{
				Board.vars.CVar1 = 0;
			}

			UpdateRuleHighlights(false);

			return this.TryCompleteGame(place, active, task);
		}

		public bool TryFillEmptyPileFromInt(int i, int j, sbyte b)
		{
			return this.TryFillEmptyPile((sbyte)i, (j > 0), b);
		}

		public bool TryCompleteGame(sbyte place, bool active, sbyte task)
		{
			// The game counts as won when all 52 cards are in the first reserve.
			if (Board.reserves.GetGroup(0).State.NumCards == 52)
			{
				this.LockBoard();
				return true;
			}
			return false;
		}

		public bool TryCompleteGameFromInt(int i, int j, sbyte b)
		{
			return this.TryCompleteGame((sbyte)i, (j > 0), b);
		}

		public int CalculateFoundationScore()
		{
			// Ten points per card in the first reserve.
			return Board.reserves.GetGroup(0).State.NumCards * 10;
		}

		/// <summary>
		/// Sets up a 104-card game: 72 cards are dealt, 8 to places 10 to 17 and 64 to fans on an 8
		/// by 8 grid, and the rest stay in the deck. CVar1 is 1 for the easy variant and 2 for the
		/// hard one, and it limits how often TryMoveFromFanOrDeck can deal again.
		/// </summary>
		public void SetupEightByEight()
		{
			ref GenClass.SelectionRule prule = ref Board.vars.SelPickupRule;
			ref GenClass.SelectionRule drule = ref Board.vars.SelDropRule;

			SetCardScale(GetCardScaleOrDefault(), GetCardScaleValue());

			ClearDealHooks();

			SetUpDeck(104, 72, GenClass.DealType.AllCardsFaceUp, 1.0f);

			SetDealSetupCallback(this.DealTableauForward);
			SetPreDealCallback(this.ShuffleSuitPairs);
			SetDropCallback(this.TryMoveFromFanOrDeck);
			SetAutoPlayHandler(this.IsValidPlacement);
			SetAutoPlayCallback(this.CheckGameWon);

			prule.FanRule = 21;
			prule.DeckRule = 16;
			prule.WasteRule = 8;
			prule.FoundationRule = 8;

			drule.FoundationRule = (short)KingRank;
			drule.WasteRule = 4;
			drule.WasteSpaceRule = FanSpaceCode;
			drule.FanRule = 16;
			drule.DeckRule = 16;

			// Wide screens in replay mode get two columns of four foundations, with 4 to 7 placed
			// 1.2 card widths right of 0 to 3. Other screens get one row with an extra gap of 0.2
			// card width before foundation 4.
			if (IsWideScreen() && IsReplayMode() == true)
			{
				LayoutFoundations(8, (short)KingRank, GetScaledX(0), GetScaledY(0), 0f, layout.CardHeight * GetXValue(1), 1, 1, CardsCore.Cards.Rank.Unset);
				for (int i = 4; i < 8; i++)
				{
					Board.foundations.GetGroup(i).State.Pos.X = Board.foundations.GetGroup(i - 4).State.Pos.X + (layout.CardWidth * 1.2f);
					Board.foundations.GetGroup(i).State.Pos.Y = Board.foundations.GetGroup(i - 4).State.Pos.Y;
				}
			}
			else
			{
				LayoutFoundations(8, (short)KingRank, GetScaledX(0), GetScaledY(0), GetScaledX(1), 0f, (sbyte)1, (sbyte)1, CardsCore.Cards.Rank.Unset);
				for (int i = 4; i < 8; i++)
				{
					Board.foundations.GetGroup(i).State.Pos.X += layout.CardWidth * 0.2f;
				}
			}

			LayoutFans(64, 0f, 0f, layout.CardWidth * 0.2f, 0, true, (short)1);
			Board.vars.DontSelectFanAreas = true;

			// Fan i * 8 + j sits in row i and column j, and each row is lower than the one before
			// it. Cells where the row and column are both even or both odd are turned 90 degrees,
			// which gives a checkerboard of orientations.
			for (int i = 0; i < 8; i++)
			{
				for (int j = 0; j < 8; j++)
				{
					CardsCore.CardGroup cardGroup = Board.fans.GetGroup(i * 8 + j);
					cardGroup.State.Pos.X = layout.CardWidth * GetXValue(2) + j * GetScaledX(3);
					cardGroup.State.Pos.Y = GetScaledY(1) - i * GetScaledY(2);

					if (i % 2 == 0)
					{
						if (j % 2 == 0)
						{
							cardGroup.SetAngleDegrees(90.0f);
						}
						else
						{
							cardGroup.SetAngleDegrees(0.0f);
						}
					}
					else
					{
						if (j % 2 == 0)
						{
							cardGroup.SetAngleDegrees(0.0f);
						}
						else
						{
							cardGroup.SetAngleDegrees(90.0f);
						}
					}
				}
			}

			LayoutWaste(GetScaledX(4), -GetScaledY(3), 1, true);

			LayoutDeck(GetScaledX(5), -GetScaledY(4), 1, false);

			if (this.variant == EasyVariant)
			{
				Board.vars.CVar1 = 1;
			}
			else if (this.variant == HardVariant)
			{
				Board.vars.CVar1 = 2;
			}
			else
			{
				App.Log2.ReportInternalError(null);
			}

			UpdateRuleHighlights(true);
			Board.vars.QuickMoveCheckType = 3;
			ShowPileSpaces();
		}

		public bool ShuffleSuitPairs(int param1, int param2, sbyte b)
		{
			// Works only on a 104-card ruleSet pile; any other count is logged and rejected.
			if (this.Board.ruleSet.GetNumCards() != 104)
			{
				App.Log2.Error("Invalid num cards");
				return false;
			}

			bool redo_flag = true;
			int num_loops = 0;

			while (redo_flag)
			{
				// For each of the eight slots (the ace of each suit, then the king of each suit
				// with 4 added), acei picks at random whether the first or second copy counts.
				uint[] acei = new uint[8];

				// Bias
				for (int i = 0; i < 8; i++)
				{
					acei[i] = global::Core.RandomHelper.NextUInt() % 2;
				}

				uint[] counts = new uint[8];

				for (int i = 0; i < 8; i++)
				{
					counts[i] = 0;
				}

				redo_flag = false;
				for (int i = 0; i < 104; i++)
				{
					CardsCore.Card card = Board.ruleSet.GetCardAt(i);

					short slot = -1;

					if (card.Rank2 == Cards.Rank.AceLow)
					{
						slot = (short)card.Suit2;
					}
					else if (card.Rank2 == Cards.Rank.King)
					{
						slot = (short)((short)card.Suit2 + 4);
					}
					if (slot >= 0)
					{
						// The chosen copy is swapped into ruleSet position 103 - slot. A swap can
						// move another ace or king to a different place, so the pass repeats until
						// one pass makes no swap.
						if (acei[(int)slot] == counts[(int)slot])
						{
							CardsCore.Card card2 = Board.ruleSet.GetCardAt(103 - (int)slot);
							Cards.Suit suit = card.Suit2;
							Cards.Rank rank = card.Rank2;
							if (suit != card2.Suit2 || rank != card2.Rank2)
							{
								card.SetFace(card2.Suit2, card2.Rank2);
								card2.SetFace(suit, rank);
								redo_flag = true;
							}
						}
						counts[(int)slot]++;
					}
				}

				num_loops++;
			}

			// The first eight deal cards go to places 10 to 17, and the other 64 go to fans 300 to
			// 363 in order.
			for (int k = 0; k < 8; k++)
			{
				this.Board.deal.Place[k] = 10 + k;
			}
			for (int l = 8; l < 72; l++)
			{
				this.Board.deal.Place[l] = 300 + l - 8;
			}

			return true;
		}

		public bool IsValidPlacement(short n, bool b, Cards.Suit suit, Cards.Rank rank, Cards.Suit? suit2, Cards.Rank? rank2, sbyte task)
		{
			// Only fan places are accepted, with 300 plus the fan index.
			if (n < 300 || n >= 300 + Board.fans.GetCount())
				return false;

			if (suit2 != null || rank2 != null)
				return false;

			// When b is true, any fan place is accepted before the check for free sides.
			if (b)
				return true;

			int index = (int)(n - 300);

			if (index < 0 || index >= 64)
				return false;

			// Same row and column as the grid in SetupEightByEight: index 10 is row 1, column 2.
			int xindex = index % 8;
			int yindex = index / 8;

			// horizontal marks the cells turned 90 degrees in SetupEightByEight.
			bool horizontal = false;
			if (yindex % 2 == 0)
			{
				if (xindex % 2 == 0)
				{
					horizontal = true;
				}
			}
			else if (xindex % 2 != 0)
			{
				horizontal = true;
			}
			bool open = false;
			// A turned card is free when it is in the first or last column or when the fan to its
			// left or right is empty. A card that is not turned needs the top or bottom row or an
			// empty fan above or below. For example, index 10 is free if fan 2 or fan 18 is empty.
			if (horizontal)
			{
				if (xindex <= 0 || xindex >= 7)
				{
					open = true;
				}
				if (index > 0 && this.Board.fans.GetGroup(index - 1).GetNumCards() == 0)
				{
					open = true;
				}
				if (index < 63 && this.Board.fans.GetGroup(index + 1).GetNumCards() == 0)
				{
					open = true;
				}
			}
			else
			{
				if (yindex == 0 || yindex == 7)
				{
					open = true;
				}
				if (index >= 8 && this.Board.fans.GetGroup(index - 8).GetNumCards() == 0)
				{
					open = true;
				}
				if (index <= 55 && this.Board.fans.GetGroup(index + 8).GetNumCards() == 0)
				{
					open = true;
				}
			}
			if (!open)
			{
				return false;
			}

			return true;
		}

		public bool TryMoveFromFanOrDeck(sbyte place, bool active, sbyte task)
		{
			// Order of attempts: pick up from fans, from place 500 and from the foundations, then
			// drop on the foundations and on place 500.
			if (this.TryPickUpSelection(place, active, task, (short)300))
			{
				return true;
			}
			if (this.TryPickUpSelection(place, active, task, (short)500))
			{
				return true;
			}
			if (this.TryPickUpSelection(place, active, task, (short)GenClass.FoundationBase))
			{
				return true;
			}
			if (this.DropSelection((int)place, active, task, GenClass.FoundationBase, false) > 0)
			{
				return true;
			}
			if (this.DropSelection((int)place, active, task, 500, false) > 0)
			{
				return true;
			}
			
			if (!this.CanStartFoundationRun(place, active, task))
				return false;


			// With the ruleSet pile empty, a new deal starts only while CVar1 is above zero, and
			// each deal lowers CVar1 by one. The method returns true even when no deal is left.
			if (Board.ruleSet.State.NumCards <= 0)
			{
				if (Board.vars.CVar1 > 0)
				{
					Board.vars.CVar1--;
					UpdateRuleHighlights(true);
					this.StartDealAnimation();
				}
				return true;
			}
			else
			{
				// Otherwise one card is drawn, and CheckGameWon runs when the animation ends.
				this.gameHost.GetGestures().DrawCards(1, 0.5f);
				this.gameHost.GetGestures().SetCompletionCallback(this.CheckGameWon);
			}

			return true;
		}

		/// <summary>
		/// True for the easy and hard variants only.
		/// </summary>
		public bool IsStandardVariant()
		{
			if (this.variant == this.EasyVariant)
			{
				return true;
			}
			else if (this.variant == this.HardVariant)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Sets up a 52-card game with 49 cards dealt to 7 tableaus, plus 4 foundations and a
		/// waste. In ChallengeVariant an empty tableau takes the CellCount rule, with
		/// TableauSpaceRank set to KingRank.
		/// </summary>
		public void SetupFoundations()
		{
			ref GenClass.SelectionRule prule = ref Board.vars.SelPickupRule;
			ref GenClass.SelectionRule drule = ref Board.vars.SelDropRule;

			ClearDealHooks();

			SetCardScale(GetCardScaleOrDefault(), GetCardScaleValue());

			ClearDealHooks();

			SetUpDeck(52, 49, GenClass.DealType.None, 1.0f);

			prule.FoundationRule = 8;
			prule.TableauRule = 0;
			prule.WasteRule = 0;

			drule.FoundationRule = (short)GenClass.FoundationBase;
			drule.TableauRule = 1;
			if (this.variant == ChallengeVariant)
			{
				drule.TableauSpaceRule = (short)CellCount;
				Board.vars.TableauSpaceRank = (int)KingRank;
			}
			else
			{
				drule.TableauSpaceRule = 0;
			}
			drule.WasteRule = 16;

			SetDealSetupCallback(this.ArrangeCardPositions);
			SetDropCallback(this.ShuffleAndRedeal);
			SetAutoPlayCallback(TryAutoplay);
			
			Board.vars.TableauShowSpaces = true;

			LayoutFoundations(4, (short)KingRank, Geometry.SecondLeftColumnX, Geometry.PileRowY, Geometry.GapXLarge, 0f, (sbyte)0, (sbyte)1, CardsCore.Cards.Rank.AceLow);

			LayoutTableaus(7, 0f, Geometry.PileRowBelowY, Geometry.GapXLarge * 2f, true);

			// The deck mirrors foundation 0 across X = 0, and the waste is placed one card width
			// plus a gap to its left.
			LayoutDeck(-Board.foundations.GetGroup(0).State.Pos.X, Board.foundations.GetGroup(0).State.Pos.Y, (sbyte)1, false);

			LayoutWaste(Board.ruleSet.State.Pos.X - layout.CardWidth - Geometry.GapXMedium, Board.foundations.GetGroup(0).State.Pos.Y, (sbyte)1, true, default(short?), (bool?)true);

			Board.ruleSet.State.RotateReverse = true;

			for (int i = 0; i < this.Board.tableaus.GetCount(); i++)
			{
				this.Board.tableaus.GetGroup(i).State.RotateReverse = true;
			}

			UpdateRuleHighlights(true);
			ShowPileSpaces();
		}

		/// <summary>
		/// Sends deal card row * 7 + col to tableau col, so each of the 7 tableaus gets 7 cards.
		/// Columns 0 to 2 are all face up. In column c from 3 on, only rows c and later are face
		/// up: column 5 has 5 cards face down and 2 face up.
		/// </summary>
		public bool ArrangeCardPositions(int i, int j, sbyte b)
		{
			GenClass.Deal my_deal = Board.deal;

			for (int row = 0; row < 7; row++)
			{
				for (int col = 0; col < 7; col++)
				{
					int index = row * 7 + col;
					my_deal.Place[index] = 200 + col;
				
					if (col <= 2)
					{
						my_deal.Cards.GetCard(index).FaceUp = true;
					}
					else if (row >= col)
					{
						my_deal.Cards.GetCard(index).FaceUp = true;
					}
					else
					{
						my_deal.Cards.GetCard(index).FaceUp = false;
					}
				}
			}

			return true;
		}

		/// <summary>
		/// Tries clicks on the tableaus and foundations, then a pickup from place 500. After that
		/// it deals again when the ruleSet pile is empty, or otherwise queues TryAutoplay 0.6
		/// seconds later.
		/// </summary>
		public bool ShuffleAndRedeal(sbyte place, bool active, sbyte task)
		{
			if (this.TryHandleClick(place, active, task, (short)200))
			{
				return true;
			}
			if (this.TryHandleClick(place, active, task, (short)GenClass.FoundationBase))
			{
				return true;
			}
			if (this.TryPickUpSelection(place, active, task, (short)500))
			{
				return true;
			}
			if (!this.CanStartFoundationRun(place, active, task))
				return false;

			if (this.Board.ruleSet.State.NumCards <= 0)
			{
				this.StartDealAnimation();

				return true;
			}

			this.QueueCallback(1, this.TryAutoplay, 0.6f);
			
			return true;
		}

		/// <summary>
		/// Sets up a 52-card game with CellCount cards dealt and 4 foundations drawn horizontally
		/// from the left. Before the deal, the foundation rank is taken from ruleSet card 35.
		/// TryDealRemainder then spreads the dealt cards over 4 fans and puts the last one on a
		/// foundation.
		/// </summary>
		public void SetupFourStacks()
		{
			ref GenClass.SelectionRule prule = ref Board.vars.SelPickupRule;
			ref GenClass.SelectionRule drule = ref Board.vars.SelDropRule;

			SetCardScale(GetCardScaleOrDefault(), GetCardScaleValue());

			ClearDealHooks();

			SetUpDeck(52, (short)CellCount, GenClass.DealType.AllCardsFaceUp, 1.0f);

			prule.FoundationRule = 16;
			prule.FanRule = 8;
			prule.WasteRule = 0;

			drule.FoundationRule = (short)CallbackCode;
			SetActionHandler(this.CanDropOnTableau);
			drule.FanRule = 16;
			drule.WasteRule = 16;

			this.SetDealSetupCallback(this.TryDealRemainder);
			this.SetPreDealCallback(this.RevealFixedCard);
			SetDropCallback(this.TryCollectTwoExposedFromInt);
			this.SetAutoPlayCallback(this.TryAutoplay);

			LayoutFoundations(4, (short)KingRank, GetScaledX(0), GetScaledY(2), 0f, GetScaledY(0), 1, 1, Cards.Rank.Zero);
			for (int i = 0; i < 4; i++)
			{
				Board.foundations.GetGroup(i).State.Align = CardsCore.CardGroup.AlignType.HorzFromLeft;
				Board.foundations.GetGroup(i).ApplyGaps((short)KingRank, 0f, this.FanOffset2, 0f, this.FanOffset2, false);
			}

			LayoutFans(4, GetScaledX(1), GetScaledY(2), GetScaledY(0), (sbyte)2, false, (short)4);

			Board.vars.DontSelectFanAreas = true;

			// Both branches place the deck in the same spot. The alternate wide layout puts the
			// waste 1.2 card widths to the right of the deck, and the other layout puts it below,
			// with Y mirrored.
			if (this.IsWideScreen() && this.IsAlternateMode())
			{
				LayoutDeck(GetScaledX(2), layout.CardHeight * (0.5f + GetYValue(1)), 1, false);

				// Waste fan
				LayoutWaste(this.Board.ruleSet.State.Pos.X + layout.CardWidth * 1.2f, Board.ruleSet.State.Pos.Y, 1, true, default(short?), true);
			}
			else
			{
				LayoutDeck(GetScaledX(2), layout.CardHeight * (0.5f + GetYValue(1)), 1, false);

				// Waste fan
				LayoutWaste(Board.ruleSet.State.Pos.X, -(layout.CardHeight * (0.5f + GetYValue(1))), 1, true, default(short?), true);
			}

			UpdateRuleHighlights(true);
			ShowPileSpaces();
		}

		/// <summary>
		/// Sets the foundation rank from the card at ruleSet index 35.
		/// </summary>
		public bool RevealFixedCard(int i, int j, sbyte b)
		{
			this.SetFoundationRank(this.Board.ruleSet.GetCardAt(35).Rank2);
			return true;
		}

		/// <summary>
		/// Deals all cards but the last round-robin over the fans: with 4 fans, cards 0 to 7 go to
		/// fans 0, 1, 2, 3, 0, 1, 2, 3. The last card goes face up to FoundationBase.
		/// </summary>
		public bool TryDealRemainder(int i, int j, sbyte b)
		{
			GenClass.Deal engineFreeForm = this.Board.deal;
			int fanIndex = 0;

			if (!this.Board.isDealing || engineFreeForm.Cards.Length <= 0)
			{
				return false;
			}

			if (this.Board.ruleSet.State.NumCards < engineFreeForm.Cards.Length)
				return false;

			for (int k = 0; k < engineFreeForm.Cards.Length; k++)
			{
				if (k < engineFreeForm.Cards.Length - 1)
				{
					engineFreeForm.Place[k] = 300 + fanIndex;
					// In LowVariant, the first ColumnCount2 cards are dealt face down and the rest
					// face up.
					if (this.variant == this.LowVariant)
					{
						if (k >= GenClass.ColumnCount2)
						{
							engineFreeForm.Cards.GetCard(k).FaceUp = true;
						}
						else
						{
							engineFreeForm.Cards.GetCard(k).FaceUp = false;
						}
					}
					else
					{
						engineFreeForm.Cards.GetCard(k).FaceUp = true;
					}
					fanIndex++;
					if (fanIndex >= this.Board.fans.GetCount())
					{
						fanIndex = 0;
					}
				}
				else
				{
					engineFreeForm.Place[k] = GenClass.FoundationBase;
					engineFreeForm.Cards.GetCard(k).FaceUp = true;
				}
			}
			return true;
		}

		/// <summary>
		/// Drop callback for SetupFourStacks. It tries a drop on the foundations first, then
		/// pickups from the fans and from place 500.
		/// </summary>
		public bool TryCollectTwoExposedFromInt(sbyte place, bool active, sbyte task)
		{
			if (this.DropSelection((int)place, active, task, GenClass.FoundationBase, false) > 0)
			{
				return true;
			}
			if (this.TryPickUpSelection(place, active, task, (short)300))
			{
				return true;
			}
			if (this.TryPickUpSelection(place, active, task, (short)500))
			{
				return true;
			}
			// Once pickups and drops are exhausted, TryAutoplay is queued while the ruleSet pile
			// has cards, and a new deal starts when it is empty.
			if (this.CanStartFoundationRun(place, active, task))
			{
				if (this.Board.ruleSet.State.NumCards > 0)
				{
					this.QueueCallback(1, this.TryAutoplay, 0.6f);
					return true;
				}
				else
				{
					this.StartDealAnimation();
					return true;
				}
			}
			return false;
		}
	}
}
