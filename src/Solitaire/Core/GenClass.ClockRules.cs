/*
 * Sets up five solitaire variants as GenClass members: a single-foundation fan game, a two-row
 * tableau game, a reserve game, a foundation-ring game and a rank-sorting fan game. Each Build
 * method sets card scale, deck, selection rules and pile positions, then registers the deal, drop,
 * autoplay, pickup and post-deal callbacks that the engine calls later. Piles are named by place
 * codes: 200+i for tableau i, 300+i for fan i, 600+i for reserve i, FoundationBase+i for
 * foundation i, and 500 as a pickup place. In the rank-sorting game, UnsetSlots holds a pending
 * move (target fan, suit, rank) that SelectPile or TryPickUpFan sets and TryAutoFoundation
 * consumes; -1 in slot 0 means none is pending.
 */
namespace Solitaire.Core {
	using System;
	using CardsCore;
	using Hud;
	using App;
	using App.Friends;
	using Engine;
	
	public partial class GenClass {
		
		/// <summary>
		/// Despite its name, this tests a foundation target: toWhere minus FoundationBase gives the
		/// foundation index. An out-of-range index or a missing card logs an internal error and
		/// refuses. An empty foundation takes only Board.vars.FoundationRank. A non-empty one needs
		/// the suit of its bottom card. Foundation 0 then takes any rank, and any other foundation
		/// takes a rank only if the previous foundation holds a card of that rank. Example: a five
		/// of the right suit may go on foundation 2 only if foundation 1 already contains some
		/// five.
		/// </summary>
		public bool CanDropOnTableau(short toWhere, short fromWhere, bool hasCard, CardsCore.Cards.Suit suit, CardsCore.Cards.Rank rank, sbyte pointer) {
			int foundationIndex = toWhere - FoundationBase;
			if (foundationIndex < 0 || foundationIndex >= Board.foundations.GetCount()) {
				Log2.ReportInternalError(null);
				return false;
			}
			if (!hasCard) {
				Log2.ReportInternalError(null);
				return false;
			}
			CardsCore.CardGroup foundation = Board.foundations.GetGroup(foundationIndex);
			if (foundation.GetNumCards() == 0) {
				if (rank != Board.vars.FoundationRank) {
					return false;
				}
				return true;
			}
			// The bottom card, at index 0, fixes the suit of the whole pile.
			if (suit != foundation.GetCardAt(0).GetSuit()) {
				return false;
			}
			if (foundationIndex == 0) {
				return true;
			}
			CardsCore.CardGroup previous = Board.foundations.GetGroup(foundationIndex - 1);
			// Scans every card of the previous foundation, not just its top card.
			for (int i = 0; i < previous.GetNumCards(); i++) {
				if (previous.GetCardAt(i).GetRank() == rank) {
					return true;
				}
			}
			return false;
		}
		
		/// <summary>
		/// Builds the fan game that has a single foundation. A 52-card deck is dealt face up into
		/// ColumnCount2 fans set out in a grid, and the game is won when foundation 0 holds all 52
		/// cards. CanPairMove decides autoplay moves, DealToFans places the deal, TrySelectFan
		/// handles clicks and IsFanComplete checks for the win.
		/// </summary>
		public void BuildFanLayout2() {
			// Ref locals make the rule assignments below write straight into Board.vars instead of
			// into a local copy.
			ref SelectionRule pickupRule = ref this.Board.vars.SelPickupRule;
			ref SelectionRule dropRule = ref this.Board.vars.SelDropRule;
			this.SetCardScale(this.GetCardScaleOrDefault(), this.GetCardScaleValue());
			this.ClearDealHooks();
			this.SetUpDeck(((short)(52)), ((short)(52)), GenClass.DealType.AllCardsFaceUp, 1F);
			Board.vars.QuickMoveCheckType = ((sbyte)(3));
			pickupRule.FoundationRule = ((byte)(16));
			pickupRule.FanRule = ((byte)(8));
			dropRule.FoundationRule = ((byte)(16));
			dropRule.FanRule = ((byte)(21));
			dropRule.FanSpaceRule = FanSpaceCode;
			this.SetAutoPlayHandler(new AutoPlayCallback(this.CanPairMove));
			this.SetDealSetupCallback(new MoveCallback(this.DealToFans));
			this.SetDropCallback(new DropCallback(TrySelectFan));
			this.SetAutoPlayCallback(new MoveCallback(this.IsFanComplete));
			this.LayoutFoundations(((short)(1)), ((short)(52)), this.GetScaledX(0), this.GetScaledY(0), 0F, 0F, ((sbyte)(1)), ((sbyte)(0)), CardsCore.Cards.Rank.Zero);
			this.SetFoundationSpaces(0, false);
			// Only one foundation exists here, so all 52 cards are aligned horizontally from the
			// left within that one pile.
			this.Board.foundations.GetGroup(0).AlignCards(CardsCore.CardGroup.AlignType.HorzFromLeft, ((short)(52)), 0F, 0F, 0F, FanOffset2*0.3F);
			this.Board.vars.RemoveDeckAfterDeal = true;
			this.Board.vars.DontSelectFanAreas = true;
			this.Board.fans.SetCount(ColumnCount2);
			// Grid with four columns by default, or two columns on a wide screen in alternate
			// mode. Example: with four columns, fan 5 lands in column 1, row 1.
			int columns = 4;
			if ((this.IsWideScreen() && this.IsAlternateMode())) {
				columns = 2;
			}
			float maxWidth;
			for (int i = 0; (i < this.Board.fans.GetCount()); i = (i + 1)) {
				CardsCore.CardGroup fan = this.Board.fans.GetGroup(i);
				int column = (i % columns);
				int row = (i / columns);
				fan.State.Pos.X = (this.GetScaledX(1) + (column*this.GetScaledX(2)));
				// Y decreases with each row, so later rows sit lower on the board.
				fan.State.Pos.Y = (this.GetScaledY(1) - (row*this.GetScaledY(2)));
				fan.State.Pos.Z = DepthZ;
				// Each fan gets place code 300+i, which DealToFans, TrySelectFan and CanPairMove
				// use to find it, and room for six cards.
				fan.FillGroupChecked(this.gameHost.GetCards(), ("Fan " + i.ToString()), 6, 0, ((sbyte)(1)), ((sbyte)(1)), fan.State.Pos.X, fan.State.Pos.Y, fan.State.Pos.Z, ((sbyte)(1)), CardsCore.CardGroup.AlignType.HorzFromLeft, 0, 0F, FanOffset, 0F, FanOffset, ((sbyte)(0)), (300 + i), 0);
				fan.State.RenderSpaceIfEmpty = false;
			}
			// Render width is the horizontal gap between fan 0 and fan 1, minus an eighth of a
			// card, so a fanned pile stops short of its neighbour. This reads fan 1, so at least
			// two fans must exist.
			maxWidth = (((this.Board.fans.GetGroup(1).GetPosX() - this.Board.fans.GetGroup(0).GetPosX()) 
						- (this.layout.CardWidth / 8F)));
			for (int i = 0; (i < this.Board.fans.GetCount()); i = (i + 1)) {
				this.Board.fans.GetGroup(i).SetMaxRenderW(maxWidth);
			}
			this.ShowPileSpaces();
		}
		
		/// <summary>
		/// Deal-setup callback. It only acts while dealing, with a non-empty deal and at least as
		/// many cards in Board.ruleSet as the deal holds; otherwise it returns false. Cards go
		/// round-robin to places 300, 301, …, wrapping back to fan 0, and all are face up. Example:
		/// with n fans, card n goes back to place 300.
		/// </summary>
		public bool DealToFans(int value1, int value2, sbyte pointer) {
			GenClass.Deal deal = this.Board.deal;
			int fan = 0;
			if ((this.Board.isDealing && (deal.Cards.Length > 0))) {
				if ((this.Board.ruleSet.State.NumCards < deal.Cards.Length)) {
					return false;
				}
				for (int i = 0; (i < deal.Cards.Length); i = (i + 1)) {
					deal.Place[i] = (300 + fan);
					deal.Cards.GetCard(i).FaceUp = true;
					fan = (fan + 1);
					if ((fan >= this.Board.fans.GetCount())) {
						fan = 0;
					}
				}
				return true;
			}
			return false;
		}
		
		/// <summary>
		/// Drop callback. First it tries a pickup from the fan places. Otherwise it tries a drop,
		/// and any positive DropSelection result counts as handled.
		/// </summary>
		public bool TrySelectFan(sbyte button, bool pickingUp, sbyte pointer) {
			if (this.TryPickUpSelection(button, pickingUp, pointer, ((short)(300)))) {
				return true;
			}
			sbyte result = this.DropSelection(button, pickingUp, pointer, 300, false);
			if ((result > 0)) {
				// Result 2 on pointer 0 starts a gesture that moves cards to the clicked fan, and
				// the gesture's completion runs IsFanComplete to check for the win. A ClickTarget
				// outside the fan range logs an error and returns false.
				if (((result == 2) 
							&& (pointer == 0))) {
					short fan = (short)(this.ClickTarget - 300);
					if (((fan < 0) 
								|| (fan >= this.Board.fans.GetCount()))) {
						Log2.Error(("Selection not a fan (" 
										+ ClickTarget + ")."));
						return false;
					}
					this.gameHost.GetGestures().MoveTableauToColumn(2, fan, 0, 0.5F, new bool?(false));
					this.gameHost.GetGestures().SetCompletionCallback(new MoveCallback(this.IsFanComplete));
				}
				return true;
			}
			return false;
		}
		
		/// <summary>
		/// Autoplay handler for the fan game. A move qualifies only when source and target are both
		/// fan places in 300..300+count-1, both cards are known, the target fan is not empty, the
		/// two ranks add up to CallbackCode and the fans differ. Bad places are logged as errors; a
		/// missing other card is reported as bad parameters.
		/// </summary>
		public bool CanPairMove(short toWhere, bool hasCard, CardsCore.Cards.Suit suit, CardsCore.Cards.Rank rank, CardsCore.Cards.Suit? otherSuit, CardsCore.Cards.Rank? otherRank, sbyte pointer) {
			if (!hasCard) {
				return false;
			}
			int fromWhere = this.GetPickupPlace(pointer);
			if (((fromWhere < 300) 
						|| (fromWhere >= (300 + this.Board.fans.GetCount())))) {
				Log2.Error(("Bad fromWhere " + fromWhere.ToString() + "."));
				return false;
			}
			if (((toWhere < 300) 
						|| (toWhere >= (300 + this.Board.fans.GetCount())))) {
				Log2.Error(("Bad toWhere " + toWhere.ToString() + "."));
				return false;
			}
			if (!((otherSuit.HasValue && otherRank.HasValue))) {
				Log2.ReportIncorrectParameters(null);
				return false;
			}
			this.Board.fans.GetGroup((fromWhere - 300));
			if ((this.Board.fans.GetGroup((toWhere - 300)).GetNumCards() == 0)) {
				return false;
			}
			// Ranks are compared as their underlying numeric values, so a pair matches when those
			// values sum exactly to CallbackCode.
			if ((((short)(rank)) 
						+ ((short)(otherRank.Value)))
						!= CallbackCode) {
				return false;
			}
			if ((toWhere == fromWhere)) {
				return false;
			}
			return true;
		}
		
		/// <summary>
		/// Completion and autoplay callback. With all 52 cards on foundation 0 it locks the board
		/// and reports true; otherwise it returns false.
		/// </summary>
		public bool IsFanComplete(int value1, int value2, sbyte pointer) {
			if ((this.Board.foundations.GetGroup(0).GetNumCards() == 52)) {
				this.LockBoard();
				return true;
			}
			return false;
		}
		
		/// <summary>
		/// Builds a two-deck game with eight foundations, tableaus in two rows, a deck and a waste.
		/// Foundations 0-3 start with an Ace and 4-7 with a King, as TryWasteMove's placement check
		/// and the space images show. DealToTableau deals, TryWasteMove handles clicks,
		/// CanDropOnReserve decides autoplay moves, and TryDrawStock keeps empty tableaus filled
		/// after each move.
		/// </summary>
		public void BuildTableauLayout2() {
			ref SelectionRule pickupRule = ref this.Board.vars.SelPickupRule;
			ref SelectionRule dropRule = ref this.Board.vars.SelDropRule;
			this.SetCardScale(this.GetCardScaleOrDefault(), this.GetCardScaleValue());
			this.ClearDealHooks();
			this.SetUpDeck(((short)(104)), ((short)(BlockCardTotal)), GenClass.DealType.AllCardsFaceUp, 1F);
			this.SetDealSetupCallback(new MoveCallback(this.DealToTableau));
			this.SetDropCallback(new DropCallback(TryWasteMove));
			this.SetAutoPlayCallback(new MoveCallback(this.TryDrawStock));
			this.SetAutoPlayHandler(new AutoPlayCallback(this.CanDropOnReserve));
			pickupRule.TableauRule = ((byte)(8));
			pickupRule.WasteRule = ((byte)(8));
			dropRule.TableauRule = ((byte)(21));
			dropRule.TableauSpaceRule = FanSpaceCode;
			dropRule.WasteRule = ((byte)(16));
			dropRule.FoundationRule = KingRank;
			this.LayoutFoundations(((short)(8)), KingRank, this.GetScaledX(0), (Geometry.PileRowY 
							- this.GetScaledY(0)), 0F, this.GetScaledY(1), ((sbyte)(0)), ((sbyte)(2)), CardsCore.Cards.Rank.AceLow);
			// Foundations 4-7 sit one card width plus a GetXValue(1) gap to the right of
			// foundations 0-3, on the same rows, giving two columns of four.
			for (int i = 4; (i < 8); i = (i + 1)) {
				this.Board.foundations.GetGroup(i).State.Pos.X = (this.Board.foundations.GetGroup((i - 4)).State.Pos.X + (this.layout.CardWidth
								* (1F + this.GetXValue(1))));
				this.Board.foundations.GetGroup(i).State.Pos.Y = this.Board.foundations.GetGroup((i - 4)).State.Pos.Y;
				this.Board.foundations.GetGroup(i).LayoutCards();
			}
			// Space images show an Ace on the FoundationBase space and a King on the
			// AlternateFoundationRule space.
			this.gameHost.GetCardLoader().ApplyRankToSpace(CardsCore.Cards.Rank.AceLow, FoundationBase);
			this.gameHost.GetCardLoader().ApplyRankToSpace(CardsCore.Cards.Rank.King, AlternateFoundationRule);
			this.LayoutTableaus(BlockCardTotal, this.GetScaledX(2), (Geometry.PileRowY 
							- this.GetScaledY(2)), this.GetScaledX(3), true, new short?());
			// Tableau i is placed one card height plus a GetYValue(3) gap below tableau i -
			// FoundationBase. That upper pile's drawing is then bounded at 0.6 card heights above
			// the lower pile's position, so its fanned cards stop short of the lower row.
			for (int i = FoundationBase; (i < BlockCardTotal); i = (i + 1)) {
				this.Board.tableaus.GetGroup(i).State.Pos.X = this.Board.tableaus.GetGroup((i - FoundationBase)).State.Pos.X;
				this.Board.tableaus.GetGroup(i).State.Pos.Y = (this.Board.tableaus.GetGroup((i - FoundationBase)).State.Pos.Y - (this.layout.CardHeight
								* (1F + this.GetYValue(3))));
				this.Board.tableaus.GetGroup(i).LayoutCards();
				this.Board.tableaus.GetGroup((i - FoundationBase)).SetMaxRenderY((this.Board.tableaus.GetGroup(i).State.Pos.Y + (this.layout.CardHeight * 0.6F)));
				this.Board.tableaus.GetGroup((i - FoundationBase)).LayoutCards();
			}
			this.LayoutDeck(this.GetScaledX(4), -this.GetScaledY(4), ((sbyte)(2)), false);
			this.LayoutWaste(this.GetScaledX(5), -this.GetScaledY(5), ((sbyte)(2)), false, new short?(), new bool?());
			this.Board.vars.QuickMoveCheckType = ((sbyte)(1));
			this.ShowPileSpaces();
		}
		
		/// <summary>
		/// Deal-setup callback that sends every dealt card face up to place 200 + i % tableau
		/// count. Example: with 10 tableaus, card 12 goes to place 202. With no tableaus it logs an
		/// internal error and returns false. Unlike the other deal callbacks, it does not check
		/// isDealing or the deck size.
		/// </summary>
		public bool DealToTableau(int value1, int value2, sbyte pointer) {
			GenClass.Deal deal = this.Board.deal;
			if ((this.Board.tableaus.GetCount() <= 0)) {
				Log2.ReportInternalError(null);
				return false;
			}
			for (int i = 0; (i 
						< deal.Cards.Length); i = (i + 1)) {
				deal.Place[i] = (200 + (i % this.Board.tableaus.GetCount()));
				deal.Cards.GetCard(i).FaceUp = true;
			}
			return true;
		}
		
		/// <summary>
		/// Drop callback. In order it tries a click on a tableau, a pickup from place 500 and a
		/// drop onto a foundation. If none of these applies and pointer 0 is released with nothing
		/// picked up, the click is treated as a request to play the top card of Board.rules.
		/// </summary>
		public bool TryWasteMove(sbyte button, bool pickingUp, sbyte pointer) {
			if (this.TryHandleClick(button, pickingUp, pointer, ((short)(200)))) {
				return true;
			}
			if (this.TryPickUpSelection(button, pickingUp, pointer, ((short)(500)))) {
				return true;
			}
			if ((this.DropSelection(button, pickingUp, pointer, FoundationBase, false) > 0)) {
				return true;
			}
			if (((pickingUp == false) 
						&& ((pointer == 0) 
						&& (this.Board.selection.pickedUp.NumCards == 0)))) {
				// With no drag target, clicking a tableau moves one card there by gesture.
				// TryDrawStock is chained as the completion so the supply keeps refilling.
				if ((this.DragTargetPlace < 0)) {
					int tableau = (this.ClickTarget - 200);
					if (((tableau >= 0) 
								&& (tableau 
								< this.Board.tableaus.GetCount()))) {
						this.CompleteDrop();
						this.gameHost.GetGestures().MoveStockToColumn(1, tableau, 0.4F);
						this.gameHost.GetGestures().SetCompletionCallback(new MoveCallback(this.TryDrawStock));
						return true;
					}
				}
				int foundation = (this.ClickTarget - FoundationBase);
				if (((foundation >= 0) 
							&& (foundation < this.Board.foundations.GetCount()))) {
					CardsCore.Card card = this.Board.rules.GetTopCard(true);
					if ((card != null)) {
						CardsCore.Card top = this.Board.foundations.GetGroup(foundation).GetTopCard(true);
						bool canPlace = false;
						if ((top != null)) {
							// Foundations 0-3 build up and 4-7 build down, in suit. Example: a
							// seven of clubs goes on foundation 2 if its top is the six of clubs,
							// or on foundation 5 if its top is the eight of clubs.
							if ((((card.GetSuit() == top.GetSuit()) 
										&& (((foundation < 4) 
										&& ((int)(card.GetRank()) 
										== ((int)(top.GetRank()) 
										+ 1))) || ((foundation >= 4) 
										&& ((int)(card.GetRank()) 
										== ((int)(top.GetRank()) - 1))))))) {
								canPlace = true;
							}
						}
						else {
							// An empty foundation takes an Ace in the lower half or a King in the
							// upper half. The placement is refused if another foundation in the
							// same half already starts with that suit, so each half holds at most
							// one pile per suit.
							if (((foundation < 4) 
										&& (card.GetRank() == CardsCore.Cards.Rank.AceLow)) 
										|| ((foundation >= 4) 
										&& (card.GetRank() == CardsCore.Cards.Rank.King))) {
								canPlace = true;
								int start = 0;
								if ((foundation >= 4)) {
									start = 4;
								}
								for (int i = start; (i 
											< (start + 4)); i = (i + 1)) {
									if (((i != foundation) 
												&& ((this.Board.foundations.GetGroup(i).State.NumCards > 0) 
												&& (this.Board.foundations.GetGroup(i).GetCardAt(0).Suit2 
												== card.GetSuit())))) {
										canPlace = false;
									}
								}
							}
						}
						if (canPlace) {
							this.CompleteDrop();
							this.gameHost.GetGestures().MoveStockToReserve(1, foundation, 0.4F);
							this.gameHost.GetGestures().SetCompletionCallback(new MoveCallback(this.TryDrawStock));
							return true;
						}
					}
				}
			}
			return false;
		}
		
		/// <summary>
		/// Autoplay handler. Despite its name, it accepts only tableau targets, places
		/// 200..200+count-1, and only cards picked up from place 500. A bad target is logged as an
		/// error.
		/// </summary>
		public bool CanDropOnReserve(short toWhere, bool hasCard, CardsCore.Cards.Suit suit, CardsCore.Cards.Rank rank, CardsCore.Cards.Suit? otherSuit, CardsCore.Cards.Rank? otherRank, sbyte pointer) {
			if (!hasCard) {
				return false;
			}
			if (((toWhere < 200) 
						|| (toWhere >= (200 + this.Board.tableaus.GetCount())))) {
				Log2.Error(("Bad toWhere " + toWhere.ToString() + "."));
				return false;
			}
			if ((this.GetPickupPlace(pointer) != 500)) {
				return false;
			}
			return true;
		}
		
		/// <summary>
		/// Self-chaining refill routine. If Board.ruleSet has cards and Board.rules is empty, it
		/// draws one card. Otherwise, if Board.rules has a card and a tableau is empty, it moves
		/// that card to the first empty tableau. Each gesture re-registers this method as its
		/// completion and returns false, so one call repeats until neither step applies. Only then
		/// does it hand over to TryAutoplay.
		/// </summary>
		public bool TryDrawStock(int value1, int value2, sbyte pointer) {
			if (((this.Board.ruleSet.State.NumCards > 0) 
						&& (this.Board.rules.State.NumCards == 0))) {
				this.gameHost.GetGestures().DrawCards(1, 0.4F);
				this.gameHost.GetGestures().SetCompletionCallback(new MoveCallback(this.TryDrawStock));
				return false;
			}
			if ((this.Board.rules.State.NumCards > 0)) {
				for (int i = 0; (i 
							< this.Board.tableaus.GetCount()); i = (i + 1)) {
					if ((this.Board.tableaus.GetGroup(i).State.NumCards == 0)) {
						this.gameHost.GetGestures().MoveStockToColumn(1, i, 0.4F);
						this.gameHost.GetGestures().SetCompletionCallback(new MoveCallback(this.TryDrawStock));
						return false;
					}
				}
			}
			return this.TryAutoplay(value1, value2, pointer);
		}
		
		/// <summary>
		/// Builds a two-deck game with six reserves, eight tableaus and eight foundations,
		/// Ace-based 0-3 and King-based 4-7. The layout branches on CanContinue() or wide-screen
		/// alternate mode, which lowers the reserve and tableau rows and puts all foundations on
		/// one row. Otherwise the foundations form two columns beside tableau 7. DealReserve deals,
		/// TryFoundationDrop handles clicks and TryAutoplay runs autoplay.
		/// </summary>
		public void BuildReserveLayout() {
			ref SelectionRule pickupRule = ref this.Board.vars.SelPickupRule;
			ref SelectionRule dropRule = ref this.Board.vars.SelDropRule;
			this.SetCardScale(this.GetCardScaleOrDefault(), this.GetCardScaleValue());
			this.ClearDealHooks();
			this.SetUpDeck(((short)(104)), ((short)(48)), GenClass.DealType.AllCardsFaceUp, 0.6F);
			this.SetDealSetupCallback(new MoveCallback(this.DealReserve));
			this.SetDropCallback(new DropCallback(TryFoundationDrop));
			this.SetAutoPlayCallback(new MoveCallback(this.TryAutoplay));
			pickupRule.FoundationRule = ((byte)(8));
			pickupRule.TableauRule = ((byte)(8));
			pickupRule.ReserveRule = ((byte)(8));
			dropRule.FoundationRule = KingRank;
			dropRule.TableauRule = ((byte)(4));
			dropRule.ReserveRule = ((byte)(16));
			this.SetReserveOptions(((sbyte)(1)), false, true, true, false);
			if ((this.CanContinue() 
						|| (this.IsWideScreen() && this.IsAlternateMode()))) {
				this.LayoutReserves(((short)(6)), this.GetScaledX(3), this.Geometry.PileRowBelowY, this.GetScaledX(4), 0F, true, new short?(((short)(DropAnchorPile))));
			}
			else {
				this.LayoutReserves(((short)(6)), this.GetScaledX(3), this.Geometry.PileRowY, this.GetScaledX(4), 0F, true, new short?(((short)(DropAnchorPile))));
			}
			if ((this.CanContinue() 
						|| (this.IsWideScreen() && this.IsAlternateMode()))) {
				this.LayoutTableaus(((short)(8)), 0F, (this.Geometry.PileRowBelowY - this.GetScaledYOffset(1, 1F)), this.GetScaledX(4), true, new short?(((short)(55))));
			}
			else {
				this.LayoutTableaus(((short)(8)), 0F, this.Geometry.PileRowBelowY, this.GetScaledX(4), true, new short?(((short)(55))));
			}
			this.Board.vars.TableauShowSpaces = true;
			if ((this.CanContinue() 
						|| (this.IsWideScreen() && this.IsAlternateMode()))) {
				this.LayoutFoundations(((short)(8)), KingRank, this.GetScaledX(0), this.Geometry.PileRowY, this.GetScaledX(1), 0F, ((sbyte)(1)), ((sbyte)(2)), CardsCore.Cards.Rank.AceLow);
				// Single-row layout: the left four foundations shift further left and the right
				// four further right by GetScaledX(2), leaving a gap in the middle.
				for (int i = 0; (i < 8); i = (i + 1)) {
					if ((i < 4)) {
						this.Board.foundations.GetGroup(i).State.Pos.X = (this.Board.foundations.GetGroup(i).State.Pos.X 
									- this.GetScaledX(2));
					}
					else {
						this.Board.foundations.GetGroup(i).State.Pos.X = (this.Board.foundations.GetGroup(i).State.Pos.X + this.GetScaledX(2));
					}
					this.Board.foundations.GetGroup(i).LayoutCards();
				}
			}
			else {
				this.LayoutFoundations(((short)(8)), KingRank, (this.Board.tableaus.GetGroup(7).State.Pos.X + this.GetScaledXOffset(0, 1F)), (this.Geometry.PileRowY 
								+ this.GetScaledY(0)), 0F, (this.layout.CardHeight * 0.2F), ((sbyte)(0)), ((sbyte)(2)), CardsCore.Cards.Rank.AceLow);
				this.SetFoundationSpaces(-1, true);
				// Column layout: foundations 4-7 sit one scaled offset to the right of 0-3, on the
				// same rows.
				for (int i = 4; (i < 8); i = (i + 1)) {
					this.Board.foundations.GetGroup(i).State.Pos.X = (this.Board.foundations.GetGroup((i - 4)).State.Pos.X + this.GetScaledXOffset(1, 1F));
					this.Board.foundations.GetGroup(i).State.Pos.Y = this.Board.foundations.GetGroup((i - 4)).State.Pos.Y;
					this.Board.foundations.GetGroup(i).LayoutCards();
				}
			}
			this.gameHost.GetCardLoader().ApplyRankToSpace(CardsCore.Cards.Rank.AceLow, FoundationBase);
			this.gameHost.GetCardLoader().ApplyRankToSpace(CardsCore.Cards.Rank.King, AlternateFoundationRule);
			this.SetFoundationSpaces(-1, true);
			this.Board.vars.QuickCheckFoundationsFirst = true;
			if ((this.CanContinue() 
						|| (this.IsWideScreen() && this.IsAlternateMode()))) {
				// The deck goes to the left of tableau 0, level with reserve 0. Only the
				// horizontal offset call differs between the two modes.
				this.LayoutDeck((this.Board.tableaus.GetGroup(0).State.Pos.X - this.GetScaledX(5)), this.Board.reserves.GetGroup(0).State.Pos.Y, ((sbyte)(2)), false);
			}
			else {
				this.LayoutDeck((this.Board.tableaus.GetGroup(0).State.Pos.X - this.GetScaledXOffset(5, 1F)), this.Board.reserves.GetGroup(0).State.Pos.Y, ((sbyte)(2)), false);
			}
			this.ShowPileSpaces();
		}
		
		/// <summary>
		/// Deal-setup callback. It runs only while dealing, with a non-empty deal and enough cards
		/// in Board.ruleSet; otherwise it returns false. The first ColumnCount2 cards go to
		/// tableaus, and the rest go round-robin to reserves at places 600+, wrapping to 0. Every
		/// card is face up.
		/// </summary>
		public bool DealReserve(int value1, int value2, sbyte pointer) {
			GenClass.Deal deal = this.Board.deal;
			if (((this.Board.isDealing 
						&& (deal.Cards.Length > 0)) 
						&& (this.Board.ruleSet.State.NumCards >= deal.Cards.Length))) {
				int tableau = 0;
				int reserve;
				for (int i = 0; (i < ColumnCount2); i = (i + 1)) {
					deal.Place[i] = (200 + tableau);
					deal.Cards.GetCard(i).FaceUp = true;
					// After the last tableau the index wraps to 2, not 0, so tableaus 0 and 1 get
					// only one card from this loop. Example: with the 8 tableaus laid out above
					// and 12 cards, the places run 0-7 and then 2, 3, 4, 5.
					tableau = (tableau + 1);
					if ((tableau >= this.Board.tableaus.GetCount())) {
						tableau = 2;
					}
				}
				reserve = 0;
				for (int i = ColumnCount2; (i < deal.Cards.Length); i = (i + 1)) {
					deal.Place[i] = (600 + reserve);
					deal.Cards.GetCard(i).FaceUp = true;
					reserve = (reserve + 1);
					if ((reserve >= this.Board.reserves.GetCount())) {
						reserve = 0;
					}
				}
				return true;
			}
			return false;
		}
		
		/// <summary>
		/// Drop callback. In order it tries a pickup from the reserves, a click on a tableau and a
		/// click on a foundation. If CanStartFoundationRun agrees, it fans out cards by gesture
		/// with no completion callback. That is ColumnCount2 cards when at least that many remain
		/// in Board.ruleSet, otherwise all of them when 8 or fewer remain. Any other count fans out
		/// nothing. The method returns false even after starting a gesture.
		/// </summary>
		public bool TryFoundationDrop(sbyte button, bool pickingUp, sbyte pointer) {
			if (this.TryPickUpSelection(button, pickingUp, pointer, ((short)(600)))) {
				return true;
			}
			if (this.TryHandleClick(button, pickingUp, pointer, ((short)(200)))) {
				return true;
			}
			if (this.TryHandleClick(button, pickingUp, pointer, ((short)(FoundationBase)))) {
				return true;
			}
			if (this.CanStartFoundationRun(button, pickingUp, pointer)) {
				if ((this.Board.ruleSet.State.NumCards >= ColumnCount2)) {
					this.gameHost.GetGestures().MoveWasteFanOut(ColumnCount2, 0, 1, 0.3F);
					this.gameHost.GetGestures().SetCompletionCallback(((MoveCallback)(null)));
					return false;
				}
				if ((this.Board.ruleSet.State.NumCards <= 8)) {
					this.gameHost.GetGestures().MoveWasteFanOut(this.Board.ruleSet.State.NumCards, 0, ((short)(1)), 0.1F);
					this.gameHost.GetGestures().SetCompletionCallback(((MoveCallback)(null)));
					return false;
				}
			}
			return false;
		}
		
		/// <summary>
		/// Builds a 52-card game whose ColumnCount2 foundations lie on an ellipse, with eight
		/// tableaus and a deck that is removed after the deal. DealBySuitRank seeds twelve chosen
		/// cards onto foundations and sends the rest to tableaus. TryWasteDrop handles clicks and
		/// TryAutoplay runs autoplay.
		/// </summary>
		public void BuildFoundationLayout() {
			ref SelectionRule pickupRule = ref this.Board.vars.SelPickupRule;
			ref SelectionRule dropRule = ref this.Board.vars.SelDropRule;
			this.SetCardScale(this.GetCardScaleOrDefault(), this.GetCardScaleValue());
			this.ClearDealHooks();
			this.SetUpDeck(((short)(52)), ((short)(52)), GenClass.DealType.AllCardsFaceUp, 1.2F);
			this.SetDealSetupCallback(new MoveCallback(this.DealBySuitRank));
			this.SetDropCallback(new DropCallback(TryWasteDrop));
			this.SetAutoPlayCallback(new MoveCallback(this.TryAutoplay));
			pickupRule.TableauRule = ((byte)(8));
			dropRule.FoundationRule = FoundationBase;
			dropRule.TableauRule = ((byte)(6));
			dropRule.TableauSpaceRule = 0;
			if ((this.IsWideScreen() && this.IsAlternateMode())) {
				this.gameHost.GetCardLoader().Relayout(this.GetLayout());
			}
			this.Board.foundations.SetCount(ColumnCount2);
			this.Board.vars.FoundationShowSpaces = 1;
			int index = 0;
			for (; (index < ColumnCount2); index = (index + 1)) {
				CardsCore.CardGroup foundation = this.Board.foundations.GetGroup(index);
				// Each slot's angle comes from ComputeSlotAngle. Sin drives X, scaled by card
				// width times GetXValue(0), and cos drives Y, scaled by GetScaledY(0). Half-card
				// offsets and GetScaledX(1)/GetScaledY(1) shift the ring into place.
				float angle = this.ComputeSlotAngle(index);
				foundation.State.Pos.X = (float)((Math.Sin(angle) 
							* this.layout.CardWidth * this.GetXValue(0)) 
							- (this.layout.CardWidth * 0.5F) 
							+ GetScaledX(1));
				foundation.State.Pos.Y = (float)((Math.Cos(angle) 
							* this.GetScaledY(0)) 
							+ (this.layout.CardHeight * 0.5F) 
							+ GetScaledY(1));
				foundation.State.Pos.Z = DepthZ;
				int maxCards;
				// Foundations 1 to 4 hold up to five cards; all others hold up to four.
				if (((index >= 1) 
							&& (index <= 4))) {
					maxCards = 5;
				}
				else {
					maxCards = 4;
				}
				foundation.FillGroupChecked(this.gameHost.GetCards(), ("Fnd " + index.ToString()), maxCards, 0, ((sbyte)(1)), ((sbyte)(1)), foundation.State.Pos.X, foundation.State.Pos.Y, foundation.State.Pos.Z, ((sbyte)(1)), CardsCore.CardGroup.AlignType.Stacked, 0, 0F, 0F, 0F, 0F, ((sbyte)(0)), (FoundationBase + index), 0);
			}
			if ((this.IsWideScreen() && this.IsAlternateMode())) {
				// Finds the largest foundation Y, then calls UpdateTransform on each foundation
				// whose Y differs from BottomRowY minus that value.
				float highest = 0F;
				index = 0;
				float limit;
				for (; (index < ColumnCount2); index = (index + 1)) {
					CardsCore.CardGroup foundation = this.Board.foundations.GetGroup(index);
					if ((foundation.State.Pos.Y > highest)) {
						highest = foundation.State.Pos.Y;
					}
				}
				limit = (this.Geometry.BottomRowY - highest);
				index = 0;
				for (; (index < ColumnCount2); index = (index + 1)) {
					CardsCore.CardGroup foundation = this.Board.foundations.GetGroup(index);
					if ((foundation.State.Pos.Y != limit)) {
						foundation.UpdateTransform();
					}
				}
			}
			this.SetFoundationSpaces(-1, true);
			this.SetFoundationRank(CardsCore.Cards.Rank.Zero);
			this.Board.vars.TableauShowSpaces = true;
			if ((this.IsWideScreen() && this.IsAlternateMode())) {
				this.LayoutTableaus(((short)(8)), 0F, this.GetScaledY(2), (this.layout.CardWidth * 0.1F), true, new short?());
			}
			else {
				this.LayoutTableaus(((short)(8)), -this.GetScaledX(2), this.Geometry.PileRowY, (this.layout.CardWidth * 0.1F), false, new short?());
				// Normal mode: tableaus 4-7 take the X of tableaus 0-3 and sit at -GetScaledY(2).
				// ArrangeTableau then receives the vertical gap between the two rows.
				index = 4;
				for (; (index < 8); index = (index + 1)) {
					CardsCore.CardGroup lower = this.Board.tableaus.GetGroup(index);
					CardsCore.CardGroup upper = this.Board.tableaus.GetGroup((index - 4));
					lower.State.Pos.X = upper.State.Pos.X;
					lower.State.Pos.Y = -this.GetScaledY(2);
				}
				this.ArrangeTableau((this.Board.tableaus.GetGroup(0).State.Pos.Y 
							- this.Board.tableaus.GetGroup(4).State.Pos.Y));
			}
			this.LayoutDeck(this.Board.foundations.GetGroup(0).State.Pos.X, this.Board.foundations.GetGroup(3).State.Pos.Y, ((sbyte)(2)), false);
			this.Board.vars.RemoveDeckAfterDeal = true;
			this.ShowPileSpaces();
		}
		
		/// <summary>
		/// Deal-setup callback. It returns false unless dealing with a non-empty deal and enough
		/// cards in Board.ruleSet. It sets rank wrapping and foundation-first quick checks, then
		/// gives each dealt card its place and turns it face up.
		/// </summary>
		public bool DealBySuitRank(int value1, int value2, sbyte pointer) {
			int i;
			int tableau = 0;
			GenClass.Deal deal = this.Board.deal;
			GenClass.DeckPile deck = this.Board.ruleSet;
			if ((!this.Board.isDealing 
						|| (deal.Cards.Length <= 0))) {
				return false;
			}
			if ((this.Board.ruleSet.GetNumCards() 
						< deal.Cards.Length)) {
				return false;
			}
			this.Board.vars.RankWrapped = true;
			this.Board.vars.QuickCheckFoundationsFirst = true;
			for (i = 0; (i < deal.Cards.Length); i = (i + 1)) {
				int foundation = -1;
				CardsCore.Cards.Suit suit;
				CardsCore.Cards.Rank rank;
				// The face of deal card i is read from the deck position counted from its end:
				// deal card 0 uses the deck's last card, card 1 the one before, and so on.
				this.GetCardFace(deck.GetCardAt(((deck.GetNumCards() - i) 
										- 1)), this.Board.vars.AcesHigh, out suit, out rank);
				// Twelve fixed suit-rank pairs go to foundations 0-11. Example: the nine of hearts
				// gets FoundationBase+0, and the king of hearts FoundationBase+4. The three chains
				// are separate, but no card matches more than one pair, so at most one target is
				// set.
				if (((suit == CardsCore.Cards.Suit.Hearts) 
							&& (rank == CardsCore.Cards.Rank.Nine))) {
					foundation = 0;
				}
				else if (((suit == CardsCore.Cards.Suit.Spades) 
							&& (rank == CardsCore.Cards.Rank.Ten))) {
					foundation = 1;
				}
				else if (((suit == CardsCore.Cards.Suit.Diamonds) 
							&& (rank == CardsCore.Cards.Rank.Jack))) {
					foundation = 2;
				}
				else if (((suit == CardsCore.Cards.Suit.Clubs) 
							&& (rank == CardsCore.Cards.Rank.Queen))) {
					foundation = 3;
				}
				if (((suit == CardsCore.Cards.Suit.Hearts) 
							&& (rank == CardsCore.Cards.Rank.King))) {
					foundation = 4;
				}
				else if (((suit == CardsCore.Cards.Suit.Spades) 
							&& (rank == CardsCore.Cards.Rank.Two))) {
					foundation = 5;
				}
				else if (((suit == CardsCore.Cards.Suit.Diamonds) 
							&& (rank == CardsCore.Cards.Rank.Three))) {
					foundation = 6;
				}
				else if (((suit == CardsCore.Cards.Suit.Clubs) 
							&& (rank == CardsCore.Cards.Rank.Four))) {
					foundation = 7;
				}
				if (((suit == CardsCore.Cards.Suit.Hearts) 
							&& (rank == CardsCore.Cards.Rank.Five))) {
					foundation = 8;
				}
				else if (((suit == CardsCore.Cards.Suit.Spades) 
							&& (rank == CardsCore.Cards.Rank.Six))) {
					foundation = 9;
				}
				else if (((suit == CardsCore.Cards.Suit.Diamonds) 
							&& (rank == CardsCore.Cards.Rank.Seven))) {
					foundation = 10;
				}
				else if (((suit == CardsCore.Cards.Suit.Clubs) 
							&& (rank == CardsCore.Cards.Rank.Eight))) {
					foundation = 11;
				}
				if ((foundation >= 0)) {
					deal.Place[i] = (FoundationBase + foundation);
					deal.Cards.GetCard(i).FaceUp = true;
				}
				else {
					// Every other card goes round-robin to tableau places 200+, wrapping to 0.
					deal.Place[i] = (200 + tableau);
					deal.Cards.GetCard(i).FaceUp = true;
					tableau = (tableau + 1);
					if ((tableau >= this.Board.tableaus.GetCount())) {
						tableau = 0;
					}
				}
			}
			return true;
		}
		
		/// <summary>
		/// Drop callback: a click on a tableau first, otherwise a drop onto a foundation.
		/// </summary>
		public bool TryWasteDrop(sbyte button, bool pickingUp, sbyte pointer) {
			if (this.TryHandleClick(button, pickingUp, pointer, ((short)(200)))) {
				return true;
			}
			if ((this.DropSelection(button, pickingUp, pointer, FoundationBase, false) > 0)) {
				return true;
			}
			return false;
		}
		
		/// <summary>
		/// Builds the rank-sorting fan game with KingRank fans, where fan k collects four cards
		/// whose rank value is k+1. DealFans deals, TryPickUpFan handles clicks, IsRunStart vets
		/// drops, ClearPendingMove runs after the deal, and SelectPile with TryAutoFoundation sends
		/// a fan's top card to its home fan.
		/// </summary>
		public void BuildFanGame() {
			this.SetCardScale(this.GetCardScaleOrDefault(), this.GetCardScaleValue());
			this.ClearDealHooks();
			this.SetUpDeck(((short)(52)), ((short)(52)), GenClass.DealType.None, 1F);
			this.SetDealSetupCallback(new MoveCallback(this.DealFans));
			this.SetDropCallback(new DropCallback(TryPickUpFan));
			this.SetPostDealCallback(new MoveCallback(this.ClearPendingMove));
			this.SetAutoPlayCallback(new MoveCallback(this.TryAutoComplete));
			this.Board.vars.SelPickupRule.FanRule = ((byte)(8));
			this.SetPickupCallback(new PickupCallback(this.IsRunStart));
			this.Board.fans.SetCount(KingRank);
			this.Board.vars.FanMaxWidth = layout.CardWidth;
			for (int index = 0; (index < KingRank); index = (index + 1)) {
				CardsCore.CardGroup fan = this.Board.fans.GetGroup(index);
				// The first ColumnCount2 fans sit on an ellipse, using slot angles shifted by one.
				// The remaining fans take fan ColumnCount2's X and fan 2's Y.
				if ((index < ColumnCount2)) {
					float angle = this.ComputeSlotAngle((index + 1));
					fan.State.Pos.X = (((float)(Math.Sin(angle)) 
								* (this.layout.CardWidth * this.GetXValue(0))) 
								- (this.layout.CardWidth * 0.5F));
					fan.State.Pos.Y = (((float)(Math.Cos(angle)) 
								* this.GetScaledY(0)) 
								+ (this.layout.CardHeight * 0.5F));
				}
				else {
					fan.State.Pos.X = this.Board.fans.GetGroup(ColumnCount2).State.Pos.X;
					fan.State.Pos.Y = this.Board.fans.GetGroup(2).State.Pos.Y;
				}
				fan.State.Pos.Z = DepthZ;
				fan.FillGroupChecked(this.gameHost.GetCards(), ("Fan " + index.ToString()), KingRank, 0, ((sbyte)(1)), ((sbyte)(1)), fan.State.Pos.X, fan.State.Pos.Y, fan.State.Pos.Z, ((sbyte)(1)), CardsCore.CardGroup.AlignType.HorzFromLeft, 0, 0F, FanOffset2, 0F, FanOffset2, ((sbyte)(0)), (300 + index), 0);
				fan.SetMaxRenderW((this.layout.CardWidth * 1.4F));
			}
			System.Collections.Generic.List<CardsCore.CardGroup> groups = new System.Collections.Generic.List<CardsCore.CardGroup>();
			// Four placeholder cards are added to each fan so CenterGroups can measure the filled
			// groups. They are then cleared before the deal.
			for (int index = 0; (index < KingRank); index = (index + 1)) {
				for (int i = 0; (i < 4); i = (i + 1)) {
					this.Board.fans.GetGroup(index).AddNewCard(false, CardsCore.Cards.Suit.Hearts, CardsCore.Cards.Rank.Two, ((sbyte)(0)), true);
				}
				groups.Add(this.Board.fans.GetGroup(index));
			}
			this.CenterGroups(groups, true, true, true);
			for (int index = 0; (index < KingRank); index = (index + 1)) {
				this.Board.fans.GetGroup(index).ClearAllCards();
			}
			// Fan ColumnCount2 is then moved to fan AlternateFoundationRule's X and laid out
			// again. The deck is placed at that X and fan 2's Y.
			this.Board.fans.GetGroup(ColumnCount2).State.Pos.X = this.Board.fans.GetGroup(AlternateFoundationRule).State.Pos.X;
			this.Board.fans.GetGroup(ColumnCount2).ApplyLayout(((short)(0)), false, 0F, 0F, 0F, 0F, false);
			this.LayoutDeck(this.Board.fans.GetGroup(ColumnCount2).State.Pos.X, this.Board.fans.GetGroup(2).State.Pos.Y, ((sbyte)(2)), false);
			this.Board.vars.RemoveDeckAfterDeal = true;
			this.ShowPileSpaces();
			// No pending move exists at the start.
			UnsetSlots[0] = -1;
		}
		
		/// <summary>
		/// Deal-setup callback with the same dealing and deck-size guard as the others. Cards go
		/// round-robin to fans 300+. Every card is face down except the last one dealt, and any
		/// pending move is cleared.
		/// </summary>
		public bool DealFans(int value1, int value2, sbyte pointer) {
			GenClass.Deal deal = this.Board.deal;
			if (((this.Board.isDealing 
						&& (deal.Cards.Length > 0)) 
						&& (this.Board.ruleSet.GetNumCards() 
						>= deal.Cards.Length))) {
				int fan = 0;
				for (int i = 0; (i 
							< deal.Cards.Length); i = (i + 1)) {
					deal.Place[i] = (300 + fan);
					if ((i < (deal.Cards.Length - 1))) {
						deal.Cards.GetCard(i).FaceUp = false;
					}
					else {
						deal.Cards.GetCard(i).FaceUp = true;
					}
					fan = (fan + 1);
					if ((fan >= this.Board.fans.GetCount())) {
						fan = 0;
					}
				}
				UnsetSlots[0] = -1;
				return true;
			}
			return false;
		}
		
		/// <summary>
		/// Completion callback for SelectPile's gesture. It finds the card stored in UnsetSlots[1]
		/// and [2] in the fan named by UnsetSlots[0]. The loop keeps the last match. A bad fan
		/// index or a missing card logs an error and returns false.
		/// </summary>
		public bool TryAutoFoundation(int value1, int value2, sbyte pointer) {
			if (((UnsetSlots[0] < 0) 
						|| (UnsetSlots[0] 
						>= this.Board.fans.GetCount()))) {
				Log2.Error("Interal Error 1");
				return false;
			}
			CardsCore.CardGroup fan = this.Board.fans.GetGroup(UnsetSlots[0]);
			short found = -1;
			for (short i = 0; (i < fan.GetNumCards()); i++) {
				if (fan.GetCardSafe(i).IsCard(((CardsCore.Cards.Suit)(UnsetSlots[1])), ((CardsCore.Cards.Rank)(UnsetSlots[2])))) {
					found = i;
				}
			}
			if ((found < 0)) {
				Log2.Error("Interal Error 1");
				return false;
			}
			// If the card is above the bottom, it moves one position down while gestures are
			// disabled. Tick runs the gesture to completion on the spot, with autoplay switched
			// off meanwhile, and the method then calls itself again. Example: a card found at
			// index 3 moves to 2, then 1, then 0.
			if ((found > 0)) {
				this.gameHost.GetGestures().Disable();
				this.gameHost.GetGestures().MoveGroup(fan, found, ((short)((found - 1))), 10F);
				this.SetAutoPlayCallback(((MoveCallback)(null)));
				while (this.gameHost.GetGestures().IsBusy()) {
					this.gameHost.GetGestures().Tick();
				}
				this.SetAutoPlayCallback(new MoveCallback(this.TryAutoComplete));
				this.TryAutoFoundation(value1, value2, pointer);
				this.gameHost.GetGestures().Enable();
				return true;
			}
			// With the card at the bottom, a face-down top card is flipped and the pending move
			// cleared. Otherwise UnsetSlots[0] stays set.
			if (fan.GetTopCard(true).IsFaceDown()) {
				this.gameHost.GetGestures().FlipStockCard(UnsetSlots[0], 1F, false);
				UnsetSlots[0] = -1;
			}
			return true;
		}
		
		/// <summary>
		/// Sends the top card of a fan to the fan matching its rank. The target is the rank value
		/// minus 1, or 0 for either ace; example: a rank value of 7 targets fan 6. It records
		/// target, suit and rank in UnsetSlots and then starts a swap gesture whose completion is
		/// TryAutoFoundation. A bad index or an empty fan logs an error and does nothing.
		/// </summary>
		public void SelectPile(int fanIndex) {
			if (((fanIndex < 0) 
						|| (fanIndex >= this.Board.fans.GetCount()))) {
				Log2.Error("Interal Error 1");
				return;
			}
			CardsCore.CardGroup fan = this.Board.fans.GetGroup(fanIndex);
			if ((fan.GetNumCards() < 1)) {
				Log2.Error("Interal Error 2");
				return;
			}
			CardsCore.Card top = fan.GetTopCard(true);
			int target = 0;
			if ((top.Rank2 != CardsCore.Cards.Rank.AceLow) && (top.Rank2 != CardsCore.Cards.Rank.AceHigh)) {
				target = ((int)(top.Rank2) - 1);
			}
			UnsetSlots[0] = target;
			UnsetSlots[1] = ((int)(top.Suit2));
			UnsetSlots[2] = ((int)(top.Rank2));
			this.gameHost.GetGestures().MoveStockSwap(1, fanIndex, target, 1F);
			this.gameHost.GetGestures().SetCompletionCallback(new MoveCallback(this.TryAutoFoundation));
		}
		
		/// <summary>
		/// Post-deal callback that clears any pending move.
		/// </summary>
		public bool ClearPendingMove(int value1, int value2, sbyte pointer) {
			UnsetSlots[0] = -1;
			return true;
		}
		
		/// <summary>
		/// Pickup callback for drops: a card may drop on a fan only when exactly one card is held
		/// and its rank value equals the fan index plus 1. This matches the target rule in
		/// SelectPile and TryPickUpFan.
		/// </summary>
		public bool IsRunStart(short toWhere, sbyte pointer) {
			int fan = (toWhere - 300);
			if (((fan < 0) 
						|| (fan >= KingRank))) {
				return false;
			}
			if ((this.GetPickupCount(pointer) != 1)) {
				return false;
			}
			if ((this.GetCardRank((this.GetPickupCount(pointer) - 1), pointer) != (fan + 1))) {
				return false;
			}
			return true;
		}
		
		/// <summary>
		/// Drop callback. It clears the pending move on every call and handles only button 0 on a
		/// fan place. A pickup is refused from an empty fan, or from a fan that is complete:
		/// exactly four face-up cards, all with rank value fanIndex+1. Otherwise it defers to
		/// TryPickUpSelection.
		/// </summary>
		public bool TryPickUpFan(sbyte button, bool pickingUp, sbyte pointer) {
			UnsetSlots[0] = -1;
			if ((button != 0)) {
				return false;
			}
			int fanIndex = (ClickTarget - 300);
			if (((fanIndex < 0) 
						|| (fanIndex >= KingRank))) {
				return false;
			}
			CardsCore.CardGroup fan = this.Board.fans.GetGroup(fanIndex);
			if (pickingUp) {
				if ((fan.GetNumCards() < 1)) {
					return false;
				}
				if ((fan.GetNumCards() == 4)) {
					bool complete = true;
					for (int i = 0; (i < fan.GetNumCards()); i = (i + 1)) {
						if (fan.GetCardAt(i).IsFaceDown()) {
							complete = false;
						}
						if (((int)(fan.GetCardAt(i).GetRank()) != (fanIndex + 1))) {
							complete = false;
						}
					}
					if (complete) {
						return false;
					}
				}
				return this.TryPickUpSelection(button, pickingUp, pointer, ((short)(300)));
			}
			// Dropping: the last held card's rank chooses the target fan, as in SelectPile. Only
			// that fan accepts the drop. The DropSelection result is not checked, and the move is
			// recorded in UnsetSlots before returning true.
			if ((this.GetPickupCount(pointer) < 1)) {
				return false;
			}
			int target = 0;
			CardsCore.Cards.Suit suit;
			CardsCore.Cards.Rank rank;
			this.TryGetCardFace((this.GetPickupCount(pointer) - 1), out suit, out rank, ((bool?)(null)), pointer);
			switch (rank) {
				case CardsCore.Cards.Rank.AceLow:
					break;
				case CardsCore.Cards.Rank.AceHigh:
					break;
				default:
					target = (((int)(rank)) - 1);
					break;
			}
			if ((fanIndex != target)) {
				return false;
			}
			this.DropSelection(button, pickingUp, pointer, 300, false);
			UnsetSlots[0] = target;
			UnsetSlots[1] = ((int)(suit));
			UnsetSlots[2] = ((int)(rank));
			return true;
		}
	}
}
