/*
 * Sets up several solitaire games on one shared Board. Each Build...Layout method chooses the deck
 * and deal type, writes the pickup and drop selection rules, registers the callbacks for dealing,
 * dropping, autoplay and sometimes pickup, and then places the piles, often measured from piles
 * placed earlier in the same method. The callbacks run later, during dealing and play. Deal
 * callbacks fill Board.deal.Place with one target per dealt card: 200 plus a tableau index, 600
 * plus a reserve index, or FoundationBase plus an offset. All members share Board and variant, so
 * a game's build method must run before its callbacks can be used.
 */
using System.Collections.Generic;

namespace Solitaire.Core
{
	public partial class GenClass
	{
        /// <summary>
        /// Configures the 52-card game, whose three variants differ in rules, deal callback and
        /// pile counts. LeftTableau and DoubleDeal get six tableaus and 16 reserves, and
        /// RightTableau gets seven tableaus and 13 reserves. These reserve counts equal the cards
        /// left once the tableaus are dealt: 52 − 36 = 16, and 52 − 4 aces − 35 = 13.
        /// </summary>
        public void BuildFirstLayout()
        {
			// Both rules are ref locals, so the assignments below write straight into Board.vars.
			ref GenClass.SelectionRule selectionRule = ref this.Board.vars.SelPickupRule;
			ref GenClass.SelectionRule selectionRule2 = ref this.Board.vars.SelDropRule;
			this.SetCardScale(this.GetCardScaleOrDefault(), this.GetCardScaleValue());
			this.ClearDealHooks();
			this.SetUpDeck(52, 52, GenClass.DealType.AllCardsFaceUp, 1f);
			this.Board.vars.RemoveDeckAfterDeal = true;
			selectionRule.FoundationRule = 8;
			// A variant that matches none of these branches keeps whatever TableauRule value
			// Board.vars already held.
			if (this.variant == this.VariantLeftTableau || this.variant == this.VariantRightTableau)
			{
				selectionRule.TableauRule = 8;
			}
			if (this.variant == this.VariantDoubleDeal)
			{
				selectionRule.TableauRule = 1;
			}
			selectionRule.ReserveRule = 0;
			selectionRule2.FoundationRule = GenClass.FoundationBase;
			if (this.variant == this.VariantLeftTableau || this.variant == this.VariantRightTableau)
			{
				selectionRule2.TableauRule = 6;
			}
			if (this.variant == this.VariantDoubleDeal)
			{
				selectionRule2.TableauRule = 1;
			}
			selectionRule2.TableauSpaceRule = 0;
			selectionRule2.ReserveRule = 16;
			// Each variant registers one deal callback. RightTableau uses DealAcesFirst, which
			// sends the aces to the foundations, while the other two share DealTableauStack, which
			// tells them apart by variant.
			if (this.variant == this.VariantLeftTableau)
			{
				this.SetDealSetupCallback(new GenClass.MoveCallback(this.DealTableauStack));
			}
			if (this.variant == this.VariantRightTableau)
			{
				this.SetDealSetupCallback(new GenClass.MoveCallback(this.DealAcesFirst));
			}
			if (this.variant == this.VariantDoubleDeal)
			{
				this.SetDealSetupCallback(new GenClass.MoveCallback(this.DealTableauStack));
			}
			this.SetDropCallback(new GenClass.DropCallback(this.CanDropToTarget));
			this.SetAutoPlayCallback(new GenClass.MoveCallback(this.CollapseEmptyPiles));
			this.LayoutFoundationRow(CardsCore.Cards.Rank.AceLow, -1f, false);
			// For any other variant maxCards stays null, and LayoutTableaus receives null.
			short? maxCards = null;
			if (this.variant == this.VariantLeftTableau)
			{
				maxCards = new short?(19);
			}
			else if (this.variant == this.VariantRightTableau)
			{
				maxCards = new short?(18);
			}
			else if (this.variant == this.VariantDoubleDeal)
			{
				maxCards = new short?(19);
			}
			this.Board.vars.TableauShowSpaces = true;
			if (this.variant == this.VariantLeftTableau || this.variant == this.VariantDoubleDeal)
			{
				this.LayoutTableaus(6, this.GetScaledX(0), this.Geometry.PileRowBelowY, this.GetScaledX(1), true, maxCards);
			}
			if (this.variant == this.VariantRightTableau)
			{
				this.LayoutTableaus(7, this.GetScaledX(0), this.Geometry.PileRowBelowY, this.GetScaledX(1), true, maxCards);
			}
			float num;
			// On wide screens the reserve column uses the shared left column. Otherwise it takes
			// the negated X of foundation 3, mirroring that foundation across X = 0, so
			// LayoutFoundationRow must run before this.
			if (this.IsWideScreen())
			{
				num = this.Geometry.LeftColumnX;
			}
			else
			{
				num = -this.Board.foundations.GetGroup(3).State.Pos.X;
			}
			this.SetReserveOptions(1, false, false, true, false);
			this.Board.vars.ReserveVertical = true;
			if (this.variant == this.VariantLeftTableau || this.variant == this.VariantDoubleDeal)
			{
				this.LayoutReserves(16, num, this.Geometry.PileRowY, 0f, -this.GetScaledY(0), false, new short?(1));
			}
			if (this.variant == this.VariantRightTableau)
			{
				this.LayoutReserves(13, num, this.Geometry.PileRowY, 0f, -this.GetScaledY(0), false, new short?(1));
			}
			// The deck takes tableau 0's X and foundation 0's Y, so both rows must be placed
			// first.
			this.LayoutDeck(this.Board.tableaus.GetGroup(0).State.Pos.X, this.Board.foundations.GetGroup(0).State.Pos.Y, 2, false);
			this.ShowPileSpaces();
        }
        /// <summary>
        /// Deal callback for LeftTableau and DoubleDeal. The first 36 cards go round-robin over the
        /// tableaus, row by row, and each later card gets its own reserve (600, 601, ...). It
        /// returns false without dealing when no deal is running, the deal is empty, or the deck
        /// pile holds fewer cards than the deal.
        /// </summary>
        public bool DealTableauStack(int group, int index, sbyte mode)
        {
			GenClass.Deal deal = this.Board.deal;
			// num is the tableau for the next card, num2 is the next reserve and num3 is the
			// number of completed rows.
			int num = 0;
			int num2 = 0;
			int num3 = 0;
			if (!this.Board.isDealing || deal.Cards.Length <= 0)
			{
				return false;
			}
			if (this.Board.ruleSet.State.NumCards < deal.Cards.Length)
			{
				return false;
			}
			for (int i = 0; i < deal.Cards.Length; i++)
			{
				// With six tableaus, 36 is six rows of six cards, and the remaining 16 of 52 cards
				// fill the 16 reserves.
				if (i < 36)
				{
					deal.Place[i] = 200 + num;
					if (this.variant == this.VariantLeftTableau)
					{
						deal.Cards.GetCard(i).FaceUp = true;
					}
					// DoubleDeal alternates by row: even rows (num3 / 2 * 2 == num3) are face down
					// and odd rows face up, so with six rows the last card on each tableau is face
					// up. LeftTableau turns every card face up, and other variants leave the flag
					// unchanged.
					if (this.variant == this.VariantDoubleDeal)
					{
						if (num3 / 2 * 2 == num3)
						{
							deal.Cards.GetCard(i).FaceUp = false;
						}
						else
						{
							deal.Cards.GetCard(i).FaceUp = true;
						}
					}
					num++;
					if (num >= this.Board.tableaus.GetCount())
					{
						num3++;
						num = 0;
					}
				}
				else
				{
					deal.Place[i] = 600 + num2;
					deal.Cards.GetCard(i).FaceUp = true;
					num2++;
				}
			}
			return true;
        }
        /// <summary>
        /// Drop callback for the first game. It tries foundations, then tableaus, then pickup from
        /// reserves, and stops at the first success, so a move that a foundation and a tableau both
        /// accept goes to the foundation.
        /// </summary>
        public bool CanDropToTarget(sbyte place, bool flag, sbyte mode)
        {
			if (this.TryHandleClick(place, flag, mode, GenClass.FoundationBase))
			{
				return true;
			}
			if (this.TryHandleClick(place, flag, mode, 200))
			{
				return true;
			}
			if (this.TryPickUpSelection(place, flag, mode, 600))
			{
				return true;
			}
			return false;
        }
        /// <summary>
        /// Autoplay callback for the first game. It closes gaps in the reserve row by sliding later
        /// reserves down one slot and reducing the reserve count, repeating until every reserve
        /// left holds a card, then runs normal autoplay. Example: card counts [1, 0, 1, 1] become
        /// [1, 1, 1], and the count drops from 4 to 3.
        /// </summary>
        public bool CollapseEmptyPiles(int group, int index, sbyte mode)
        {
			bool flag;
			do
			{
				flag = false;
				int num = 0;
				for (int i = 0; i < this.Board.reserves.GetCount(); i++)
				{
					if (this.Board.reserves.GetGroup(i).State.NumCards > 0)
					{
						num++;
					}
				}
				if (num < this.Board.reserves.GetCount())
				{
					// The loop keeps overwriting num2, so it ends on the last empty reserve.
					// Removing one gap per pass, from the back, still clears them all.
					int num2 = -1;
					for (int j = 0; j < this.Board.reserves.GetCount(); j++)
					{
						if (this.Board.reserves.GetGroup(j).State.NumCards == 0)
						{
							num2 = j;
						}
					}
					if (num2 >= 0)
					{
						for (int k = num2 + 1; k < this.Board.reserves.GetCount(); k++)
						{
							// Only card 0 is swapped and the count copied, so the shift relies on
							// each reserve holding at most one card. After each step the gap has
							// moved from k − 1 to k.
							CardsCore.Cards.SwapCards(this.Board.reserves.GetGroup(k - 1).GetCardChecked(0, true), this.Board.reserves.GetGroup(k).GetCardChecked(0, true), false);
							this.Board.reserves.GetGroup(k - 1).State.NumCards = this.Board.reserves.GetGroup(k).State.NumCards;
							this.Board.reserves.GetGroup(k - 1).RefreshAndLayout(true);
							this.Board.reserves.GetGroup(k - 1).AssignCards(this.gameHost.GetCards());
							this.Board.reserves.GetGroup(k).RefreshAndLayout(true);
							this.Board.reserves.GetGroup(k).AssignCards(this.gameHost.GetCards());
						}
						// The gap has now reached the last reserve, so reducing the count drops
						// it, and that group, now past the count, is cleared.
						this.Board.reserves.SetCount(this.Board.reserves.GetCount() - 1);
						this.Board.reserves.GetGroup(this.Board.reserves.GetCount()).ClearAllCards();
						flag = true;
					}
					else
					{
						global::App.Log2.Error("Interal error (no gap)");
					}
				}
			}
			while (flag);
			return this.TryAutoplay(group, index, mode);
        }
        public void RestartCardLayout()
        {
			this.BuildFirstLayout();
        }
        /// <summary>
        /// Deal callback for RightTableau. Each ace goes face up to the next foundation in the
        /// order met, not by suit. The first 35 other cards go round-robin over the seven tableaus,
        /// five each, and the remaining 13 go to reserves 600 upward.
        /// </summary>
        public bool DealAcesFirst(int group, int index, sbyte mode)
        {
			GenClass.Deal deal = this.Board.deal;
			GenClass.DeckPile deckPile = this.Board.ruleSet;
			int num = 0;
			int num2 = 0;
			int num3 = 0;
			int num4 = 0;
			if (!this.Board.isDealing || deal.Cards.Length <= 0)
			{
				return false;
			}
			if (this.Board.ruleSet.State.NumCards < deal.Cards.Length)
			{
				return false;
			}
			for (int i = 0; i < deal.Cards.Length; i++)
			{
				// The rank is read from deck position NumCards − 1 − i, so deal slot 0 is matched
				// with the deck's last card.
				if (deckPile.GetCardAt(deckPile.State.NumCards - 1 - i).Rank2 == CardsCore.Cards.Rank.AceLow)
				{
					deal.Place[i] = GenClass.FoundationBase + num4;
					deal.Cards.GetCard(i).FaceUp = true;
					num4++;
				}
				else if (num3 < 35)
				{
					deal.Place[i] = 200 + num;
					deal.Cards.GetCard(i).FaceUp = true;
					num++;
					if (num >= this.Board.tableaus.GetCount())
					{
						num = 0;
					}
					num3++;
				}
				else
				{
					deal.Place[i] = 600 + num2;
					deal.Cards.GetCard(i).FaceUp = true;
					num2++;
				}
			}
			return true;
        }
        public void ResetCardLayout()
        {
			this.BuildFirstLayout();
        }
        /// <summary>
        /// Configures the 104-card game. Eight foundations are arranged as two columns of four, the
        /// deal places one ace and one king per suit on them, and a five-by-four grid of reserves
        /// is refilled through DealToEmptyPile after autoplay.
        /// </summary>
        public void BuildSecondLayout()
        {
			ref GenClass.SelectionRule selectionRule = ref this.Board.vars.SelPickupRule;
			ref GenClass.SelectionRule selectionRule2 = ref this.Board.vars.SelDropRule;
			this.SetCardScale(this.GetCardScaleOrDefault(), this.GetCardScaleValue());
			this.ClearDealHooks();
			this.SetUpDeck(104, 28, GenClass.DealType.AllCardsFaceUp, 1f);
			this.SetDealSetupCallback(new GenClass.MoveCallback(this.DealAceAndKingPiles));
			this.SetDropCallback(new GenClass.DropCallback(this.CanDropToPile));
			this.SetAutoPlayCallback(new GenClass.MoveCallback(this.DealToEmptyPile));
			this.SetPickupCallback(new GenClass.PickupCallback(this.IsEmptyReserveSlot));
			selectionRule.ReserveRule = 8;
			selectionRule2.ReserveRule = 0;
			selectionRule2.FoundationRule = 13;
			this.LayoutFoundations(8, GenClass.KingRank, this.GetScaledX(0), this.Geometry.PileRowBelowY + this.GetScaledY(0), 0f, this.layout.CardHeight * 0.2f, 0, 1, CardsCore.Cards.Rank.Zero);
			this.SetFoundationSpaces(-1, true);
			// Foundations 4–7 go one scaled step right of foundations 0–3 at the same Y, so
			// foundation n + 4 sits beside foundation n. This matches DealAceAndKingPiles sending
			// a suit's king to FoundationBase + suit + 4.
			for (int i = 4; i < 8; i++)
			{
				this.Board.foundations.GetGroup(i).State.Pos.X = this.Board.foundations.GetGroup(i - 4).State.Pos.X + this.GetScaledX(1);
				this.Board.foundations.GetGroup(i).State.Pos.Y = this.Board.foundations.GetGroup(i - 4).State.Pos.Y;
			}
			this.SetReserveOptions(1, false, true, true, false);
			this.LayoutReserves(GenClass.BlockCardTotal, 0f, 0f, this.GetScaledX(2), 0f, false, new short?(5));
			// Reserve k * 5 + j goes in column j of row k, and row k takes foundation k's Y. The X
			// factor (j − 2.5) runs from −2.5 for column 0 to 1.5 for column 4, in units of
			// CardWidth × (1 + GetXValue(2)), and the whole grid is then shifted by GetScaledX(3).
			for (int j = 0; j < 5; j++)
			{
				for (int k = 0; k < 4; k++)
				{
					CardsCore.CardGroup cardGroup = this.Board.reserves.GetGroup(k * 5 + j);
					cardGroup.State.Pos.X = this.layout.CardWidth * (1f + this.GetXValue(2)) * ((float)j - 2.5f) - this.GetScaledX(3);
					cardGroup.State.Pos.Y = this.Board.foundations.GetGroup(k).State.Pos.Y;
				}
			}
			// The deck is placed from reserve 0's X and from the Y of reserve 5, the first reserve
			// of the second row, so the grid must be placed first.
			this.LayoutDeck(this.Board.reserves.GetGroup(0).State.Pos.X - this.GetScaledX(4), this.Board.reserves.GetGroup(5).State.Pos.Y - this.GetScaledY(1), 2, false);
			this.Board.vars.QuickMoveCheckType = 4;
			this.ShowPileSpaces();
        }
        /// <summary>
        /// Deal callback for the second game. It reorders the deck so that its last eight cards are
        /// one ace and one king of each suit. It then deals those eight to the foundations and
        /// gives every other dealt card its own reserve, and it logs an error when the counts
        /// differ from what it expects.
        /// </summary>
        public bool DealAceAndKingPiles(int group, int index, sbyte mode)
        {
			GenClass.Deal deal = this.Board.deal;
			GenClass.DeckPile deckPile = this.Board.ruleSet;
			int num = 0;
			sbyte[] array = new sbyte[4];
			sbyte[] array2 = new sbyte[4];
			if (!this.Board.isDealing || deal.Cards.Length <= 0)
			{
				return false;
			}
			if (this.Board.ruleSet.State.NumCards < deal.Cards.Length)
			{
				return false;
			}
			// First pass: this clears aces and kings out of the last eight positions. num2 climbs
			// from the bottom of the deck past aces and kings already moved there, and any ace or
			// king found at NumCards − 1 − i is swapped down to num2. Without this pass, the
			// second scan, which starts at the ninth card from the end, would not see them and
			// could swap them out of the last eight.
			int num2 = 0;
			for (int i = 0; i < 8; i++)
			{
				int num3 = deckPile.State.NumCards - 1;
				CardsCore.Cards.Rank rank;
				do
				{
					CardsCore.Cards.Suit suit;
					this.GetCardFace(deckPile.GetCardAt(num2), this.Board.vars.AcesHigh, out suit, out rank);
					if (rank == CardsCore.Cards.Rank.AceLow || rank == CardsCore.Cards.Rank.King)
					{
						num2++;
					}
				}
				while (rank == CardsCore.Cards.Rank.AceLow || rank == CardsCore.Cards.Rank.King);
				CardsCore.Cards.Suit suit2;
				CardsCore.Cards.Rank rank2;
				this.GetCardFace(deckPile.GetCardAt(num3 - i), this.Board.vars.AcesHigh, out suit2, out rank2);
				if (rank2 == CardsCore.Cards.Rank.AceLow || rank2 == CardsCore.Cards.Rank.King)
				{
					CardsCore.Cards.SwapCards(deckPile.GetCardAt(num2), deckPile.GetCardAt(num3 - i), false);
					num2++;
				}
			}
			// Second pass: the scan runs from the ninth card from the end toward the bottom, and
			// the first ace and first king of each suit are swapped into the end slots num4 − num2
			// in turn. array and array2 mark by suit index what has already been placed, so a
			// second ace of the same suit stays where it is.
			num2 = 0;
			for (int j = 8; j < deckPile.State.NumCards; j++)
			{
				int num4 = deckPile.State.NumCards - 1;
				CardsCore.Cards.Suit suit3;
				CardsCore.Cards.Rank rank3;
				this.GetCardFace(deckPile.GetCardAt(num4 - j), this.Board.vars.AcesHigh, out suit3, out rank3);
				if ((rank3 == CardsCore.Cards.Rank.AceLow && array[(int)suit3] == 0) || (rank3 == CardsCore.Cards.Rank.King && array2[(int)suit3] == 0))
				{
					CardsCore.Cards.SwapCards(deckPile.GetCardAt(num4 - num2), deckPile.GetCardAt(num4 - j), false);
					num2++;
					if (rank3 == CardsCore.Cards.Rank.AceLow)
					{
						array[(int)suit3] = 1;
					}
					if (rank3 == CardsCore.Cards.Rank.King)
					{
						array2[(int)suit3] = 1;
					}
				}
			}
			// With four suit slots, a complete pass moves exactly eight cards. Any other count
			// means some ace or king was not found.
			if (num2 != 8)
			{
				global::App.Log2.ReportInternalError(null);
			}
			// Deal slot k is matched with deck position NumCards − 1 − k, so slots 0–7 are the
			// cards just placed. Example: an ace of suit 1 goes to FoundationBase + 1, and a king
			// of suit 1 goes to FoundationBase + 5.
			for (int k = 0; k < deal.Cards.Length; k++)
			{
				CardsCore.Cards.Suit suit4;
				CardsCore.Cards.Rank rank4;
				this.GetCardFace(deckPile.GetCardAt(deckPile.State.NumCards - 1 - k), this.Board.vars.AcesHigh, out suit4, out rank4);
				if (k < 8 && rank4 == CardsCore.Cards.Rank.AceLow)
				{
					deal.Place[k] = GenClass.FoundationBase + (int)suit4;
				}
				else if (k < 8 && rank4 == CardsCore.Cards.Rank.King)
				{
					deal.Place[k] = GenClass.FoundationBase + (int)suit4 + 4;
				}
				else
				{
					deal.Place[k] = 600 + num;
					num++;
				}
				deal.Cards.GetCard(k).FaceUp = true;
			}
			// Every other card took a reserve of its own, so num is compared with BlockCardTotal,
			// the reserve count given to LayoutReserves.
			if (num != GenClass.BlockCardTotal)
			{
				global::App.Log2.Error("Internal Error [2]");
			}
			return true;
        }
        /// <summary>
        /// Drop callback for the second game. It tries pickup from a reserve, then a drop on a
        /// reserve, then a drop on a foundation. If none of these succeeds but
        /// CanStartFoundationRun holds and the deck has cards, it starts a waste-to-reserves move
        /// with no completion callback and still returns false.
        /// </summary>
        public bool CanDropToPile(sbyte place, bool flag, sbyte mode)
        {
			if (this.TryPickUpSelection(place, flag, mode, 600))
			{
				return true;
			}
			if (this.DropSelection(place, flag, mode, 600, false) > 0)
			{
				return true;
			}
			if (this.DropSelection(place, flag, mode, GenClass.FoundationBase, false) > 0)
			{
				return true;
			}
			if (this.CanStartFoundationRun(place, flag, mode) && this.Board.ruleSet.State.NumCards > 0)
			{
				this.gameHost.GetGestures().MoveWasteToReserves(20, 0, 1, 0.7f);
				this.gameHost.GetGestures().SetCompletionCallback(null);
				return false;
			}
			return false;
        }
        /// <summary>
        /// Any place outside 600 to 600 + count − 1 returns true. Inside that range, the result is
        /// true only if that reserve is empty. Example with 20 reserves: 605 depends on reserve 5,
        /// while 620 is always true.
        /// </summary>
        public bool IsEmptyReserveSlot(short place, sbyte mode)
        {
			if (place >= 600 && place < 600 + this.Board.reserves.GetCount())
			{
				if (this.Board.reserves.GetGroup(place - 600).State.NumCards == 0)
				{
					return true;
				}
				return false;
			}
			return true;
        }
        /// <summary>
        /// Autoplay callback for the second game. If normal autoplay moves a card, its result is
        /// returned. Otherwise, while the deck has cards, the first empty reserve gets a card from
        /// the waste, with this method set as that move's completion callback, so the method runs
        /// again after each refill. The chain stops at autoplay, a busy gesture queue, an empty
        /// deck or a full reserve row.
        /// </summary>
        public bool DealToEmptyPile(int group, int index, sbyte mode)
        {
			if (this.TryAutoplay(group, index, mode))
			{
				return true;
			}
			if (this.Board.ruleSet.State.NumCards > 0)
			{
				for (int i = 0; i < this.Board.reserves.GetCount(); i++)
				{
					if (this.Board.reserves.GetGroup(i).State.NumCards == 0)
					{
						// A move that autoplay has just started has this method queued after it
						// (its completion callback), so the deal waits for that call.
						if (this.gameHost.GetGestures().IsBusy())
						{
							return false;
						}
						this.gameHost.GetGestures().MoveWasteToReserves(1, i, 0, 0.7f);
						this.gameHost.GetGestures().SetCompletionCallback(new GenClass.MoveCallback(this.DealToEmptyPile));
						return false;
					}
				}
			}
			return false;
        }
        /// <summary>
        /// Configures the 104-card fan game: 26 fans in staggered rows, eight foundations, and a
        /// row of eight cells at the deck's height.
        /// </summary>
        public void BuildFanLayout()
        {
			ref GenClass.SelectionRule selectionRule = ref this.Board.vars.SelPickupRule;
			ref GenClass.SelectionRule selectionRule2 = ref this.Board.vars.SelDropRule;
			this.SetCardScale(this.GetCardScale(), this.GetCardScaleFallback());
			this.ClearDealHooks();
			this.SetUpDeck(104, 104, GenClass.DealType.AllCardsFaceUp, 1.5f);
			this.SetDealSetupCallback(new GenClass.MoveCallback(this.DealRoundRobin));
			this.SetDropCallback(new GenClass.DropCallback(this.CanDropOnFan));
			this.SetAutoPlayCallback(new GenClass.MoveCallback(this.TryAutoplay));
			this.Board.vars.RemoveDeckAfterDeal = true;
			selectionRule.FanRule = 8;
			selectionRule.CellRule = 8;
			selectionRule2.FoundationRule = 13;
			selectionRule2.CellRule = 8;
			selectionRule2.FanRule = 16;
			this.LayoutFoundations(8, GenClass.KingRank, 0f, this.Geometry.PileRowY, this.GetScaledX(0), 0f, 1, 2, CardsCore.Cards.Rank.AceLow);
			this.gameHost.GetCardLoader().ApplyRankToSpace(CardsCore.Cards.Rank.King, 11);
			this.Board.fans.SetCount(26);
			this.Board.vars.DontSelectFanAreas = true;
			int num = 0;
			// The default grid has 5 rows of 7 slots with flag set. A wide screen in alternate
			// mode gives 6 rows of 5 slots with flag clear. Slot skipping and the limit of 26 fans
			// yield rows of 6, 7, 7 and 6 fans by default, and 5, 4, 4, 4, 4 and 5 in the
			// alternate grid.
			int num2 = 5;
			int num3 = 7;
			bool flag = true;
			if (this.IsWideScreen() && this.IsAlternateMode())
			{
				num2 = 6;
				num3 = 5;
				flag = false;
			}
			for (int i = 0; i < num2; i++)
			{
				for (int j = 0; j < num3; j++)
				{
					if (num < this.Board.fans.GetCount())
					{
						CardsCore.CardGroup cardGroup = this.Board.fans.GetGroup(num);
						cardGroup.State.Pos.X = -this.GetScaledX(1);
						// These rows have fewer fans than the full rows and are shifted right by
						// GetScaledX(2).
						if (flag && (i == 0 || i == 3))
						{
							cardGroup.State.Pos.X += this.GetScaledX(2);
						}
						if (!flag && i >= 1 && i <= 4)
						{
							cardGroup.State.Pos.X += this.GetScaledX(2);
						}
						cardGroup.State.Pos.X += (float)j * this.layout.CardWidth + (float)j * this.GetScaledX(3);
						// The four-fan rows of the alternate grid also spread an extra half card
						// width per column, for example 1.5 widths at column 3.
						if (!flag && i >= 1 && i <= 4)
						{
							cardGroup.State.Pos.X += (float)j * this.layout.CardWidth * 0.5f;
						}
						cardGroup.State.Pos.Y = -((float)i * this.GetScaledY(0));
						cardGroup.State.Pos.Z = this.DepthZ;
						// Fan places are 300 + index, the base that CanDropOnFan picks up from.
						cardGroup.FillGroupChecked(this.gameHost.GetCards(), "Fan " + num, 4, 0, 1, 1, cardGroup.State.Pos.X, cardGroup.State.Pos.Y, cardGroup.State.Pos.Z, 1, CardsCore.CardGroup.AlignType.HorzFromLeft, 0, 0f, this.FanOffset2, 0f, this.FanOffset2, 0, 300 + num, 0);
						cardGroup.State.RenderSpaceIfEmpty = false;
						cardGroup.SetMaxRenderW(this.GetScaledX(4));
					}
					// num advances for every slot visited, even past the fan count, so fan indices
					// follow grid order.
					num++;
					// This extra increment drops the last column. In default row 0, j reaches 7
					// after j = 5, which ends the row at six fans.
					if (flag && i == 0 && j == num3 - 2)
					{
						j++;
					}
					if (!flag && i >= 1 && i <= 4 && j == num3 - 2)
					{
						j++;
					}
				}
			}
			List<CardsCore.CardGroup> list = new List<CardsCore.CardGroup>();
			for (int k = 0; k < this.Board.fans.GetCount(); k++)
			{
				list.Add(this.Board.fans.GetGroup(k));
			}
			this.CenterGroups(list, false, true, true);
			// The deck is placed left of fan 6, the first fan of default row 1, after centring.
			// The cells then take the deck's Y, so the deck must be placed before them.
			this.LayoutDeck(this.Board.fans.GetGroup(6).State.Pos.X - this.GetScaledX(5), this.Geometry.PileRowBelowY, 2, false);
			this.LayoutCellRow(8, 0f, this.Board.ruleSet.State.Pos.Y, this.GetScaledX(6), 0f, true);
			this.ShowPileSpaces();
        }
        /// <summary>
        /// Drop callback for the fan game. It tries pickup from fans (300), then pickup from base
        /// 100, then a drop on a foundation, then a drop on base 100, and stops at the first
        /// success.
        /// </summary>
        public bool CanDropOnFan(sbyte place, bool flag, sbyte mode)
        {
			if (this.TryPickUpSelection(place, flag, mode, 300))
			{
				return true;
			}
			if (this.TryPickUpSelection(place, flag, mode, 100))
			{
				return true;
			}
			if (this.DropSelection(place, flag, mode, GenClass.FoundationBase, false) > 0)
			{
				return true;
			}
			if (this.DropSelection(place, flag, mode, 100, false) > 0)
			{
				return true;
			}
			return false;
        }
        public void BuildTwelvePileLayout()
        {
			ref GenClass.SelectionRule selectionRule = ref this.Board.vars.SelPickupRule;
			ref GenClass.SelectionRule selectionRule2 = ref this.Board.vars.SelDropRule;
			this.SetCardScale(this.GetCardScaleOrDefault(), this.GetCardScaleValue());
			this.ClearDealHooks();
			this.SetUpDeck(52, 52, GenClass.DealType.None, 1f);
			this.SetDealSetupCallback(new GenClass.MoveCallback(this.DealFaceUpCards));
			this.SetDropCallback(new GenClass.DropCallback(this.CanDropOnStack));
			this.SetAutoPlayCallback(new GenClass.MoveCallback(this.TryAutoplay));
			selectionRule.FoundationRule = 0;
			selectionRule.TableauRule = 1;
			selectionRule2.FoundationRule = GenClass.FoundationBase;
			selectionRule2.TableauRule = 1;
			selectionRule2.TableauSpaceRule = 8;
			this.LayoutDeck(0f, -this.layout.CardHeight * 2.2f, 2, false);
			this.Board.tableaus.SetCount(GenClass.ColumnCount2);
			this.LayoutFoundations(4, GenClass.KingRank, this.GetScaledX(0), this.GetScaledY(0), 0f, this.GetScaledY(1), 1, 1, CardsCore.Cards.Rank.AceLow);
			this.Board.vars.TableauShowSpaces = true;
			this.LayoutTableaus(GenClass.ColumnCount2, -this.GetScaledX(1), this.Geometry.PileRowY, this.GetScaledX(2), false, new short?(17));
			// Tableaus from index 6 onward take the X of the tableau six places before them and
			// sit on PileRowBelowY, forming a second row.
			for (int i = 6; i < GenClass.ColumnCount2; i++)
			{
				this.Board.tableaus.GetGroup(i).State.Pos.X = this.Board.tableaus.GetGroup(i - 6).State.Pos.X;
				this.Board.tableaus.GetGroup(i).State.Pos.Y = this.Geometry.PileRowBelowY;
				this.Board.tableaus.GetGroup(i).ApplyLayout(0, false, 0f, 0f, 0f, 0f, false);
			}
			// Only the first eleven tableaus are handled here. Tableaus 0–5 get a render Y limit
			// at tableau 8's Y plus a tenth of a card height, which needs the second-row Y set
			// just above. The limit is turned off for the rest.
			for (int j = 0; j < 11; j++)
			{
				CardsCore.CardGroup cardGroup = this.Board.tableaus.GetGroup(j);
				if (j < 6)
				{
					cardGroup.SetMaxRenderYLimit(true, this.Board.tableaus.GetGroup(8).State.Pos.Y + this.layout.CardHeight * 0.1f);
				}
				else
				{
					cardGroup.SetMaxRenderYLimit(false, 0f);
				}
				cardGroup.ApplyLayout(0, false, 0f, 0f, 0f, 0f, false);
			}
			this.ShowPileSpaces();
        }
        public bool CanDropOnStack(sbyte place, bool flag, sbyte mode)
        {
			if (this.TryHandleClick(place, flag, mode, 200))
			{
				return true;
			}
			if (this.TryHandleClick(place, flag, mode, GenClass.FoundationBase))
			{
				return true;
			}
			return false;
        }
        /// <summary>
        /// Deal callback for BuildTwelvePileLayout. Aces go face up to FoundationBase + suit. Other
        /// cards go round-robin over the tableaus, num counts completed rounds, even rounds are
        /// face down and odd rounds face up. With 12 tableaus, the 48 non-aces make four rounds, so
        /// round 3 ends each pile face up.
        /// </summary>
        public bool DealFaceUpCards(int group, int index, sbyte mode)
        {
			GenClass.Deal deal = this.Board.deal;
			int num = 0;
			int num2 = 0;
			if (!this.Board.isDealing || deal.Cards.Length <= 0)
			{
				return false;
			}
			if (this.Board.ruleSet.State.NumCards < deal.Cards.Length)
			{
				return false;
			}
			for (int i = 0; i < deal.Cards.Length; i++)
			{
				CardsCore.Cards.Suit suit;
				CardsCore.Cards.Rank rank;
				// Deal slot i is matched with ruleSet position deal.Cards.Length − 1 − i. The
				// check above ensures the deck has at least that many cards.
				this.GetCardFace(this.Board.ruleSet.GetCardAt(deal.Cards.Length - i - 1), this.Board.vars.AcesHigh, out suit, out rank);
				if (rank == CardsCore.Cards.Rank.AceLow)
				{
					deal.Place[i] = GenClass.FoundationBase + (int)suit;
					deal.Cards.GetCard(i).FaceUp = true;
				}
				else
				{
					deal.Place[i] = 200 + num2;
					if (num / 2 * 2 == num)
					{
						deal.Cards.GetCard(i).FaceUp = false;
					}
					else
					{
						deal.Cards.GetCard(i).FaceUp = true;
					}
					num2++;
					if (num2 >= this.Board.tableaus.GetCount())
					{
						num++;
						num2 = 0;
					}
				}
			}
			return true;
        }
        /// <summary>
        /// Configures a 52-card game with 52 tableaus. AustralianPatienceIndex lays them as a
        /// serpentine of tilted rows beside the deck. RainbowIndex lays them as a rectangular path
        /// ending at the deck. Other variants keep the positions from LayoutTableaus.
        /// IsAdjacentPileMove is registered at the end for every variant.
        /// </summary>
        public void BuildPyramidLayout()
        {
			ref GenClass.SelectionRule selectionRule = ref this.Board.vars.SelPickupRule;
			ref GenClass.SelectionRule selectionRule2 = ref this.Board.vars.SelDropRule;
			this.SetCardScale(this.GetCardScale(), this.GetCardScaleFallback());
			this.ClearDealHooks();
			this.SetUpDeck(52, 52, GenClass.DealType.AllCardsFaceUp, 1.5f);
			this.SetDealSetupCallback(new GenClass.MoveCallback(this.DealTableauForward));
			this.SetDropCallback(new GenClass.DropCallback(this.CanDropOnPyramid));
			this.SetAutoPlayCallback(new GenClass.MoveCallback(this.TryAutoplay));
			this.Board.vars.RemoveDeckAfterDeal = true;
			selectionRule.TableauRule = 0;
			selectionRule2.TableauRule = 0;
			float num = this.Geometry.LeftColumnX;
			float num2 = this.Geometry.PileRowY;
			this.Board.vars.TableauShowSpaces = false;
			this.LayoutTableaus(52, num, num2, this.layout.CardWidth * 0.1f, false, new short?(2));
			this.Board.vars.SelectionSelectsEntireTableauStack = true;
			float num3 = 1f;
			float num4 = num2;
			// X steps by GetScaledX(0) in direction num3. After tableaus 7, 16, 25, 34 and 43 ((i
			// + 2) % 9 == 0), the direction flips and the row Y drops by GetScaledY(0). The next
			// tableau (8, 17, ...) forms the turn: one step past the row end and halfway between
			// the two rows.
			if (this.variant == this.AustralianPatienceIndex)
			{
				this.LayoutDeck(num, num2, 2, false);
				float num5 = this.GetScaledX(0);
				float num6 = this.GetScaledY(0);
				float num7 = this.Board.ruleSet.State.Pos.X + num5;
				bool flag = false;
				for (int i = 0; i < 52; i++)
				{
					CardsCore.CardGroup cardGroup = this.Board.tableaus.GetGroup(i);
					cardGroup.State.Pos.X = num7;
					cardGroup.State.Pos.Y = num4;
					if (flag)
					{
						cardGroup.State.Pos.Y += num6 * 0.5f;
						flag = false;
					}
					num7 += num5 * num3;
					if ((i + 2) % 9 == 0)
					{
						num3 = -num3;
						num4 -= num6;
						flag = true;
					}
					cardGroup.State.Align = CardsCore.CardGroup.AlignType.Stacked;
					cardGroup.ApplyLayout(0, false, 0f, 0f, 0f, 0f, false);
				}
				// Each run between turns is tilted, with Y going from num11 toward num12 in num10
				// + 1 equal steps. Example: tableaus 0–7 use 8 steps, so tableau 7 reaches 7/8 of
				// the way. In the last run, 45–51 with num10 = 5, tableau 51 lands on num12, which
				// is its own Y. Turn tableaus keep their Y.
				for (int j = 0; j < 6; j++)
				{
					int num8;
					int num9;
					int num10;
					if (j == 0)
					{
						num8 = 0;
						num9 = 8;
						num10 = 7;
					}
					else if (j == 1)
					{
						num8 = 9;
						num9 = 17;
						num10 = 7;
					}
					else if (j == 2)
					{
						num8 = 18;
						num9 = 26;
						num10 = 7;
					}
					else if (j == 3)
					{
						num8 = 27;
						num9 = 35;
						num10 = 7;
					}
					else if (j == 4)
					{
						num8 = 36;
						num9 = 44;
						num10 = 7;
					}
					else
					{
						num8 = 45;
						num9 = 52;
						num10 = 5;
					}
					float num11;
					if (num8 == 0)
					{
						num11 = this.Board.tableaus.GetGroup(0).State.Pos.Y;
					}
					else
					{
						num11 = this.Board.tableaus.GetGroup(num8 - 1).State.Pos.Y - this.layout.CardHeight * 0.5f;
					}
					float num12;
					if (num9 == 52)
					{
						num12 = this.Board.tableaus.GetGroup(51).State.Pos.Y;
					}
					else
					{
						num12 = this.Board.tableaus.GetGroup(num9).State.Pos.Y + this.layout.CardHeight * 0.5f;
					}
					float num13 = num12 - num11;
					for (int k = num8; k < num9; k++)
					{
						CardsCore.CardGroup cardGroup2 = this.Board.tableaus.GetGroup(k);
						cardGroup2.State.Pos.Y = num11 + num13 / ((float)num10 + 1f) * (float)(k - num8);
						cardGroup2.ApplyLayout(0, false, 0f, 0f, 0f, 0f, false);
					}
				}
				// The five turn tableaus are nudged in X by −, +, −, +, − 0.03 card widths.
				for (int l = 0; l < 5; l++)
				{
					int[] array = new int[]
					{
						8,
						17,
						26,
						35,
						44
					};
					int[] array2 = new int[]
					{
						-1,
						1,
						-1,
						1,
						-1
					};
					CardsCore.CardGroup cardGroup3 = this.Board.tableaus.GetGroup(array[l]);
					cardGroup3.State.Pos.X += (float)array2[l] * this.layout.CardWidth * 0.03f;
					cardGroup3.ApplyLayout(0, false, 0f, 0f, 0f, 0f, false);
				}
				// The deck and tableaus 0–51 are centred as one block, so the deck keeps its place
				// next to the path.
				List<CardsCore.CardGroup> list = new List<CardsCore.CardGroup>
				{
					this.Board.ruleSet
				};
				for (int m = 1; m < 53; m++)
				{
					list.Add(this.Board.tableaus.GetGroup(m - 1));
				}
				this.CenterGroups(list, true, true, true);
			}
			else if (this.variant == this.RainbowIndex)
			{
				float num14 = this.GetScaledX(0);
				float num15 = 0f;
				float num16 = this.GetScaledY(0);
				float num17 = num;
				num17 += this.layout.CardWidth * 0.1f;
				num4 += this.layout.CardHeight * 0.1f;
				// The path starts along +X. After tableaus 8 and 36 it turns to −Y, after 15 and
				// 40 to −X, after 24 and 45 to +Y, and after 29 and 47 back to +X. The step is
				// taken before the turn, so tableau 9 is still one X step beyond 8. From tableaus
				// 25 and 31 on, Y gains an extra quarter card height.
				for (int n = 0; n < 52; n++)
				{
					CardsCore.CardGroup cardGroup4 = this.Board.tableaus.GetGroup(n);
					if (n == 25)
					{
						num4 += this.layout.CardHeight * 0.25f;
					}
					if (n == 31)
					{
						num4 += this.layout.CardHeight * 0.25f;
					}
					cardGroup4.State.Pos.X = num17;
					cardGroup4.State.Pos.Y = num4;
					num17 += num14 * num3;
					num4 += num16 * num15;
					if (n == 8 || n == 36)
					{
						num3 = 0f;
						num15 = -1f;
					}
					else if (n == 15 || n == 40)
					{
						num15 = 0f;
						num3 = -1f;
					}
					else if (n == 24 || n == 45)
					{
						num3 = 0f;
						num15 = 1f;
					}
					else if (n == 29 || n == 47)
					{
						num15 = 0f;
						num3 = 1f;
					}
					cardGroup4.State.Align = CardsCore.CardGroup.AlignType.Stacked;
					cardGroup4.ApplyLayout(0, false, 0f, 0f, 0f, 0f, false);
				}
				List<CardsCore.CardGroup> list2 = new List<CardsCore.CardGroup>();
				for (int num18 = 0; num18 < this.Board.tableaus.GetCount(); num18++)
				{
					list2.Add(this.Board.tableaus.GetGroup(num18));
				}
				this.CenterGroups(list2, true, true, true);
				this.LayoutDeck(this.Board.tableaus.GetGroup(51).State.Pos.X, this.Board.tableaus.GetGroup(51).State.Pos.Y, 2, false);
			}
			this.SetPickupCallback(new GenClass.PickupCallback(this.IsAdjacentPileMove));
			this.ShowPileSpaces();
        }
        public bool CanDropOnPyramid(sbyte place, bool flag, sbyte mode)
        {
			if (this.TryPickUpSelection(place, flag, mode, 400))
			{
				return true;
			}
			if (this.TryHandleClick(place, flag, mode, 200))
			{
				return true;
			}
			return false;
        }
        /// <summary>
        /// Pickup check. Target and source must both be tableaus whose indices differ by 1 or 3
        /// either way, at least one card must be picked up, and the target's top card must share
        /// the suit or the rank of the last picked card. Example: tableau 10 to 7 can pass, tableau
        /// 10 to 8 never does.
        /// </summary>
        public bool IsAdjacentPileMove(short place, sbyte mode)
        {
			GenClass.AutoPlayState selection = this.Board.selection;
			int num = place - 200;
			int num2 = selection.fromWhere - 200;
			if (num < 0 || num >= this.Board.tableaus.GetCount())
			{
				return false;
			}
			if (num2 < 0 || num2 >= this.Board.tableaus.GetCount())
			{
				return false;
			}
			if (num2 - num != 1 && num2 - num != 3 && num - num2 != 1 && num - num2 != 3)
			{
				return false;
			}
			if (this.GetPickupCount(mode) < 1)
			{
				return false;
			}
			CardsCore.CardGroup cardGroup = this.Board.tableaus.GetGroup(num);
			CardsCore.Card card = cardGroup.GetCardAt(cardGroup.State.NumCards - 1);
			CardsCore.Cards.Suit suit;
			CardsCore.Cards.Rank rank;
			this.TryGetCardFace(this.GetPickupCount(mode) - 1, out suit, out rank, null, mode);
			if (card.Suit2 != suit && card.Rank2 != rank)
			{
				return false;
			}
			return true;
        }
        /// <summary>
        /// Returns ten for each tableau below 52; for example, 40 tableaus give 10 × 12 = 120.
        /// </summary>
        public int CountCardsPlaced()
        {
			return 10 * (52 - this.Board.tableaus.GetCount());
        }
        public void RebuildPyramidLayout()
        {
			this.BuildPyramidLayout();
        }
        /// <summary>
        /// Configures the 104-card waste game: eight foundations in a row, seven tableaus, and a
        /// deck with a waste pile beside it. VariantCornerOne, VariantCornerTwo and all other
        /// variants get different tableau rules.
        /// </summary>
        public void BuildWasteLayout()
        {
			ref GenClass.SelectionRule selectionRule = ref this.Board.vars.SelPickupRule;
			ref GenClass.SelectionRule selectionRule2 = ref this.Board.vars.SelDropRule;
			this.SetCardScale(this.GetCardScaleOrDefault(), this.GetCardScaleValue());
			this.ClearDealHooks();
			this.SetUpDeck(104, 49, GenClass.DealType.None, 1f);
			selectionRule.FoundationRule = 0;
			if (this.variant == this.VariantCornerOne)
			{
				selectionRule.TableauRule = 1;
			}
			else if (this.variant == this.VariantCornerTwo)
			{
				selectionRule.TableauRule = 6;
			}
			else
			{
				selectionRule.TableauRule = 2;
			}
			selectionRule.WasteRule = 0;
			selectionRule2.FoundationRule = GenClass.FoundationBase;
			if (this.variant == this.VariantCornerOne)
			{
				selectionRule2.TableauRule = 1;
			}
			else if (this.variant == this.VariantCornerTwo)
			{
				selectionRule2.TableauRule = 6;
			}
			else
			{
				selectionRule2.TableauRule = 2;
			}
			selectionRule2.TableauSpaceRule = 0;
			selectionRule2.WasteRule = 16;
			this.SetDealSetupCallback(new GenClass.MoveCallback(this.DealStackedTableau));
			this.SetDropCallback(new GenClass.DropCallback(this.CanDropOnTableau2));
			this.SetAutoPlayCallback(new GenClass.MoveCallback(this.TryAutoplay));
			this.Board.vars.TableauShowSpaces = true;
			this.LayoutFoundations(8, GenClass.KingRank, 0f, this.Geometry.PileRowY, this.layout.CardWidth * 0.1f, 0f, 1, 1, CardsCore.Cards.Rank.AceLow);
			// array[0] is the tableau row's distance from foundation 0's Y in card heights, and
			// array[1] is the deck's distance from the tableau row. Wide screens use 1.2 and 0,
			// other screens 1.5 and 0.3.
			float[] array = new float[2];
			if (this.IsWideScreen())
			{
				array[0] = 1.2f;
				array[1] = 0f;
			}
			else
			{
				array[0] = 1.5f;
				array[1] = 0.3f;
			}
			this.LayoutTableaus(7, -this.layout.CardWidth * 0.5f, this.Board.foundations.GetGroup(0).State.Pos.Y - this.layout.CardHeight * array[0], this.layout.CardWidth * 0.1f, true, new short?(20));
			// The deck needs tableau 6's position and the waste needs the deck's position, so the
			// order foundations, tableaus, deck, waste is required.
			this.LayoutDeck(this.Board.tableaus.GetGroup(6).State.Pos.X + this.layout.CardWidth * 1.3f, this.Board.tableaus.GetGroup(0).State.Pos.Y - this.layout.CardHeight * array[1], 1, false);
			this.LayoutWaste(this.Board.ruleSet.State.Pos.X, this.Board.ruleSet.State.Pos.Y - this.layout.CardHeight * 1.2f, 1, true, default(short?), new bool?(true));
			this.UpdateRuleHighlights(true);
			this.ShowPileSpaces();
        }
        /// <summary>
        /// Deal callback for the waste game, dealing round-robin over the tableaus. Even rounds are
        /// face up and odd rounds face down. With 7 tableaus and 49 dealt cards, round 6 (cards
        /// 42–48) is face up and tops each pile.
        /// </summary>
        public bool DealStackedTableau(int group, int index, sbyte mode)
        {
			int num = 0;
			GenClass.Deal deal = this.Board.deal;
			GenClass.DeckPile deckPile = this.Board.ruleSet;
			if (!this.Board.isDealing || deal.Cards.Length <= 0)
			{
				return false;
			}
			if (this.Board.tableaus.GetCount() < 0)
			{
				return false;
			}
			if (deckPile.State.NumCards < deal.Cards.Length)
			{
				return false;
			}
			for (int i = 0; i < deal.Cards.Length; i++)
			{
				deal.Place[i] = 200 + num;
				// / and % apply left to right before the subtraction, giving 1 − ((i / count) %
				// 2).
				deal.Cards.GetCard(i).FaceUp = (1 - i / this.Board.tableaus.GetCount() % 2 > 0);
				num++;
				if (num >= this.Board.tableaus.GetCount())
				{
					num = 0;
				}
			}
			return true;
        }
        /// <summary>
        /// Drop callback for the waste game: tableau, then foundation, then pickup from base 500.
        /// If CanStartFoundationRun allows, a non-empty deck queues TryAutoplay and returns true.
        /// An empty deck starts the deal animation only in VariantWasteFan and returns false
        /// otherwise.
        /// </summary>
        public bool CanDropOnTableau2(sbyte place, bool flag, sbyte mode)
        {
			if (this.TryHandleClick(place, flag, mode, 200))
			{
				return true;
			}
			if (this.TryHandleClick(place, flag, mode, GenClass.FoundationBase))
			{
				return true;
			}
			if (this.TryPickUpSelection(place, flag, mode, 500))
			{
				return true;
			}
			if (!this.CanStartFoundationRun(place, flag, mode))
			{
				return false;
			}
			if (this.Board.ruleSet.State.NumCards <= 0)
			{
				if (this.variant == this.VariantWasteFan)
				{
					this.StartDealAnimation();
					return true;
				}
				return false;
			}
			else
			{
				this.QueueCallback(1, new GenClass.MoveCallback(this.TryAutoplay), 0.6f);
				return true;
			}
		}
    }
}
