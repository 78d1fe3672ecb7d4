/*
 * Sets up several solitaire games inside the partial GenClass and supplies the callbacks that run
 * them. Each deal-setup method sizes the deck, writes pickup and drop rule codes into Board.vars,
 * registers deal, drop, pickup and autoplay callbacks, and lays out the piles. The registered deal
 * callbacks later fill Board.deal.Place with target codes: 200 + index for a tableau and
 * FoundationBase + index for a foundation. Drop callbacks try handlers in a fixed priority order.
 * Autoplay and completion callbacks re-register themselves on gestures until a win check calls
 * LockBoard. The field variant picks branches throughout, and Board.vars.CVar1 is a per-game
 * counter whose meaning differs by game.
 */
using CardsCore;
using Core;
using Hud;
using App;


namespace Solitaire.Core
{
	public partial class GenClass
	{
		/// <summary>
		/// When the deck holds exactly two cards, it adds two extra tableau groups, fills them and
		/// starts a fan-out gesture, then returns false. With any other deck count it returns the
		/// result of the FinishGame win check.
		/// </summary>
		public bool DealAllCellsDealType(int gX, int gY, sbyte gZ)
		{
			if (Board.ruleSet.State.NumCards == 2)
			{
				Board.tableaus.SetCount(7);
				for (int ha = 5; ha < 7; ha++)
				{
					CardsCore.CardGroup cardGroup = Board.tableaus.GetGroup(ha);
					// Group 5 takes the X of column 0 and group 6 the X of column 1, because ha -
					// 5 maps 5→0 and 6→1.
					cardGroup.State.Pos.X = Board.tableaus.GetGroup(ha - 5).State.Pos.X;
					// Both new groups sit three card heights from row 0, in the Y direction set by
					// the coordinate system.
					cardGroup.State.Pos.Y = Board.tableaus.GetGroup(0).State.Pos.Y - layout.CardHeight * 3f;
					cardGroup.State.Pos.Z = Board.tableaus.GetGroup(0).State.Pos.Z;
					string text = "Tab" + ha.ToString();
					// 200 + ha gives these groups place codes 205 and 206, matching the 200 +
					// index tableau scheme used by the deal callbacks.
					cardGroup.FillGroupChecked(gameHost.GetCards(), text, 2, 0, 1, 0, 0f, 0f, 0f, 1, CardsCore.CardGroup.AlignType.VertFromTop, 0, 0f, DragShadowX, 0f, DragShadowY, 0, 200 + ha, 0);
				}
				gameHost.GetGestures().MoveWasteFanOut(2, 5, (short)1, 0.5f);
				return false;
			}
			return FinishGame(0, 0, gZ);
		}

		/// <summary>
		/// Win check that ignores its arguments. It locks the board only once reserve group 0 holds
		/// at least 52 cards.
		/// </summary>
		public bool FinishGame(int hb, int hc, sbyte hd)
		{
			if (Board.reserves.GetGroup(0).State.NumCards < 52)
			{
				return false;
			}
			LockBoard();
			return true;
		}

		/// <summary>
		/// Shared setup for the 104-card variants, also reused by AcesUpDeal and AcesUp2ADeal.
		/// Variant comparisons pick rule codes, the deal callback, the column option and layout
		/// offsets.
		/// </summary>
		public void MasterDealBase()
		{
			// These ref locals alias the fields in Board.vars, so every assignment below changes
			// the live board rules, not a copy.
			ref GenClass.SelectionRule selPickupRule = ref Board.vars.SelPickupRule;
			ref GenClass.SelectionRule selDropRule = ref Board.vars.SelDropRule;
			SetCardScale(GetCardScaleOrDefault(), GetCardScaleValue());
			ClearDealHooks();
			SetUpDeck(104, 40, GenClass.DealType.AllCardsFaceUp, 1f);
			selPickupRule.FoundationRule = 0;
			// Pickup TableauRule is 1 for VariantFreeCellLike. It is 8 for the stack, spider-pair,
			// double-tableau and cells-run variants, and 0 for every other variant.
			if (variant == VariantFreeCellLike)
			{
				selPickupRule.TableauRule = 1;
			}
			else if (variant == VariantTableauStack)
			{
				selPickupRule.TableauRule = 8;
			}
			else if (variant == VariantSpiderPair)
			{
				selPickupRule.TableauRule = 8;
			}
			else if (variant == VariantDoubleTableau)
			{
				selPickupRule.TableauRule = 8;
			}
			else if (variant == VariantCellsRun)
			{
				selPickupRule.TableauRule = 8;
			}
			else
			{
				selPickupRule.TableauRule = 0;
			}
			selPickupRule.WasteRule = 0;
			selDropRule.FoundationRule = FoundationBase;
			// Only these two variants reset TableauSpaceRule to 0. The others set TableauRule 2
			// and leave TableauSpaceRule at whatever value it already had.
			if (variant == VariantDoubleTableau || variant == VariantFreeCellLike)
			{
				selDropRule.TableauRule = 1;
				selDropRule.TableauSpaceRule = 0;
			}
			else
			{
				selDropRule.TableauRule = 2;
			}
			Board.vars.TableauShowSpaces = true;

			// VariantFreeCellLike uses a round-robin deal that turns the first BlockCardTotal
			// cards face down. Every other variant uses DealTableauForward.
			if (variant == VariantFreeCellLike)
			{
				SetDealSetupCallback(new GenClass.MoveCallback(PutGameInDoubleSpiderReconstructionMode));
			}
			else
			{
				SetDealSetupCallback(new GenClass.MoveCallback(DealTableauForward));
			}

			SetDropCallback(new GenClass.DropCallback(MasterDealSelection));
			SetAutoPlayCallback(new GenClass.MoveCallback(TryAutoplay));
			// col stays null for any variant not listed, and it is passed as the last
			// LayoutTableaus argument. VariantCellsRun passes AceOnlySpaceCode instead of
			// CellCount.
			short? col = null;
			if (variant == VariantFreeCellLike)
			{
				col = CellCount;
			}
			else if (variant == VariantTableauStack)
			{
				col = CellCount;
			}
			else if (variant == FortyThievesAltIndex)
			{
				col = CellCount;
			}
			else if (variant == VariantDoubleTableau)
			{
				col = CellCount;
			}
			else if (variant == VariantCellsRun)
			{
				col = AceOnlySpaceCode;
			}
			// The tableau count passed to LayoutTableaus is 8 for VariantCellsRun and
			// FoundationBase for the rest.
			short num = FoundationBase;
			if (variant == VariantCellsRun)
			{
				num = 8;
			}
			float num2;
			if (variant == VariantCellsRun)
			{
				num2 = Geometry.PileRowBelowY - GetScaledY(2);
			}
			else
			{
				num2 = Geometry.PileRowBelowY;
			}
			LayoutTableaus(num, 0f, num2, layout.CardWidth * 0.04f, true, col);
			float num3;
			if (variant == VariantCellsRun)
			{
				num3 = Board.tableaus.GetGroup(0).State.Pos.X - GetScaledX(0);
			}
			else
			{
				num3 = Board.tableaus.GetGroup(0).State.Pos.X;
			}
			LayoutFoundations(8, KingRank, num3, Geometry.PileRowY + GetScaledY(0), layout.CardWidth * 0.01f, 0f, 0, 1, CardsCore.Cards.Rank.AceLow);
			float num4;
			float num5;
			// The deck is positioned from tableau 7 for VariantCellsRun and from tableau 9
			// otherwise, so the else branch needs LayoutTableaus to have created at least ten
			// groups.
			if (variant == VariantCellsRun)
			{
				num4 = Board.tableaus.GetGroup(7).State.Pos.X + GetScaledX(0);
				num5 = Board.foundations.GetGroup(0).State.Pos.Y - GetScaledY(1);
			}
			else
			{
				num4 = Board.tableaus.GetGroup(9).State.Pos.X;
				num5 = Board.foundations.GetGroup(0).State.Pos.Y;
			}
			LayoutDeck(num4, num5, 1, false);
			Board.ruleSet.State.RotateReverse = true;

			if (variant == VariantCellsRun)
			{
				// Setting CVar1 to 1 gives VariantCellsRun one extra deal. MasterDealSelection
				// spends it when a stock click arrives with an empty deck.
				Board.vars.CVar1 = 1;
				Board.vars.QuickCheckFoundationsFirst = true;
			}
			if (variant == VariantFreeCellLike || variant == VariantCellsRun)
			{
				UpdateRuleHighlights(true);
			}
			// The waste is placed 1.05 card widths from the deck's X, so this must run after
			// LayoutDeck has set Board.ruleSet's position.
			LayoutWaste(Board.ruleSet.State.Pos.X - layout.CardWidth * 1.05f, num5, 1, true, null, true);
			ShowPileSpaces();
		}

		/// <summary>
		/// Click router for the MasterDealBase games. It tries, in order: section 200, the
		/// foundation section, pickup from section 500, and then a stock click. Every case reached
		/// after the stock check returns true, so the click is consumed even when nothing moves.
		/// </summary>
		public bool MasterDealSelection(sbyte gX, bool gY, sbyte gZ)
		{
			if (TryHandleClick(gX, gY, gZ, 200))
			{
				return true;
			}
			if (TryHandleClick(gX, gY, gZ, FoundationBase))
			{
				return true;
			}
			if (TryPickUpSelection(gX, gY, gZ, 500))
			{
				return true;
			}
			if (CanStartFoundationRun(gX, gY, gZ))
			{
				// With the deck empty, only VariantCellsRun can act. While CVar1 is above zero, it
				// decrements CVar1, refreshes highlights and runs StartDealAnimation again. For
				// example, CVar1 = 1 allows one redeal and then stops.
				if (Board.ruleSet.State.NumCards <= 0)
				{
					if (variant == VariantCellsRun)
					{
						if (Board.vars.CVar1 <= 0)
						{
							return true;
						}
						Board.vars.CVar1--;
						UpdateRuleHighlights(true);
						StartDealAnimation();
						return true;
					}
					return true;
				}
				// With cards still in the deck, TryAutoplay is queued to run after 0.7 rather than
				// immediately.
				QueueCallback(1, new GenClass.MoveCallback(TryAutoplay), 0.7f);
				return true;
			}
			return false;
		}

		/// <summary>
		/// Deal callback that spreads cards round-robin over the tableaus. It returns false unless
		/// a deal is in progress and the deck holds at least as many cards as the deal. For
		/// example, with 10 tableaus card 0 goes to 200, card 9 to 209 and card 10 back to 200.
		/// Cards with index below BlockCardTotal are face down and all later cards are face up.
		/// </summary>
		public bool PutGameInDoubleSpiderReconstructionMode(int gX, int gY, sbyte gZ)
		{
			int num = 0;
			GenClass.Deal deal = Board.deal;
			if (!Board.isDealing || deal.Cards.Length <= 0)
			{
				return false;
			}
			if (Board.ruleSet.State.NumCards < deal.Cards.Length)
			{
				return false;
			}
			int i;
			for (i = 0; i < deal.Cards.Length; i++)
			{
				deal.Place[i] = 200 + num;
				if (i < BlockCardTotal)
				{
					deal.Cards.GetCard(i).FaceUp = false;
				}
				else
				{
					deal.Cards.GetCard(i).FaceUp = true;
				}
				num++;
				if (num >= Board.tableaus.GetCount())
				{
					num = 0;
				}
			}
			return true;
		}

		public void AcesUpDeal()
		{
			MasterDealBase();
		}

		/// <summary>
		/// Reuses MasterDealBase and then rebuilds the tableaus as two rows. It lays out 7 columns,
		/// saves them, lays out 6 columns at another Y, and grows the set to KingRank groups. The 6
		/// are copied into slots 7–12 and the saved 7 restored to slots 0–6, so SetCount(KingRank)
		/// must yield at least 13 groups.
		/// </summary>
		public void AcesUp2ADeal()
		{
			MasterDealBase();
			SetUpDeck(104, 39, GenClass.DealType.AllCardsFaceUp, 1f);
			LayoutTableaus(7, 0f, Geometry.PileRowBelowY + GetScaledY(1), layout.CardWidth * 0.1f, true, 16);
			// These copies are needed because the second LayoutTableaus call overwrites groups 0–5
			// with the second row's positions.
			CardsCore.CardGroup[] array = new CardsCore.CardGroup[7];
			for (int i = 0; i < 7; i++)
			{
				array[i] = new CardsCore.CardGroup(cardFactory, null);
			}
			for (int i = 0; i < 7; i++)
			{
				array[i].Copy(Board.tableaus.GetGroup(i), true, true, true, true);
			}
			LayoutTableaus(6, 0f, Geometry.PileRowBelowY - GetScaledY(2), layout.CardWidth * 0.1f, true, 16);
			Board.tableaus.SetCount(KingRank);
			for (int i = 0; i < 6; i++)
			{
				Board.tableaus.GetGroup(i + 7).Copy(Board.tableaus.GetGroup(i), true, true, true, true);
			}
			for (int i = 0; i < 7; i++)
			{
				Board.tableaus.GetGroup(i).Copy(array[i], true, true, true, true);
			}
			// Groups 0–6 get a render Y limit tied to group 8's Y plus 0.1 card height, which
			// links the first row to the second row. Groups 7 and above have the limit turned off.
			for (int i = 0; i < KingRank; i++)
			{
				CardsCore.CardGroup cardGroup = Board.tableaus.GetGroup(i);
				if (i < 7)
				{
					cardGroup.SetMaxRenderYLimit(true, Board.tableaus.GetGroup(8).State.Pos.Y + layout.CardHeight * 0.1f);
				}
				else
				{
					cardGroup.SetMaxRenderYLimit(false, 0f);
				}
			}
			// In wide-screen alternate mode, every foundation and both Board.ruleSet and
			// Board.rules are shifted by scaled offsets. Each one is re-laid out after its move so
			// the cards follow the new position.
			if (IsWideScreen() && IsAlternateMode())
			{
				for (int i = 0; i < Board.foundations.GetCount(); i++)
				{
					Board.foundations.GetGroup(i).State.Pos.X += GetScaledX(0);
					Board.foundations.GetGroup(i).RefreshAndLayout(false);
				}
				Board.ruleSet.State.Pos.X += GetScaledX(1);
				Board.ruleSet.State.Pos.Y += GetScaledY(3);
				Board.ruleSet.RefreshAndLayout(false);
				Board.rules.State.Pos.X += GetScaledX(1);
				Board.rules.State.Pos.Y += GetScaledY(3);
				Board.rules.RefreshAndLayout(false);
			}
			UpdateRuleHighlights(true);
			ShowPileSpaces();
		}

		/// <summary>
		/// One-deck, four-column game with aces high and no autoplay. A single foundation holds up
		/// to 52 cards and is placed beside tableau 0, with the deck beside tableau 3. Clicks go
		/// through AcesUpCheckMovesCheck.
		/// </summary>
		public void AcesUp3ADeal()
		{
			ref GenClass.SelectionRule selPickupRule = ref Board.vars.SelPickupRule;
			ref GenClass.SelectionRule selDropRule = ref Board.vars.SelDropRule;
			SetCardScale(GetCardScaleOrDefault(), GetCardScaleValue());
			ClearDealHooks();
			SetUpDeck(52, 4, GenClass.DealType.AllCardsFaceUp, 1f);
			selPickupRule.TableauRule = 8;
			selPickupRule.FoundationRule = 16;
			selDropRule.TableauRule = DropAnchorPile;
			selDropRule.FoundationRule = 16;
			Board.vars.TableauShowSpaces = true;
			Board.vars.AcesHigh = true;
			SetDealSetupCallback(new GenClass.MoveCallback(DealTableauForward));
			SetDropCallback(new GenClass.DropCallback(AcesUpCheckMovesCheck));
			SetAutoPlayCallback((GenClass.MoveCallback)null);
			LayoutTableaus(4, 0f, Geometry.SecondRowY, GetScaledX(0), true, KingRank);
			LayoutFoundations(1, 52, Board.tableaus.GetGroup(0).State.Pos.X - GetScaledX(1), Geometry.PileRowY, 0f, 0f, 0, 1, CardsCore.Cards.Rank.Zero);
			LayoutDeck(Board.tableaus.GetGroup(3).State.Pos.X + GetScaledX(1), Geometry.PileRowY, 2, false);
			ShowPileSpaces();
		}

		/// <summary>
		/// Click router for AcesUp3ADeal. It first tries a pickup from the tableau, then a stock
		/// click, then a single uncut card. A card dropped on a different pile gets a normal
		/// tableau drop. A card clicked in place is sent to the foundation if another column shows
		/// a higher card of its suit, or else to the first other empty column. Both moves end by
		/// chaining AcesUpFinishGame.
		/// </summary>
		public bool AcesUpCheckMovesCheck(sbyte okNum, bool iscut, sbyte whereto)
		{
			int num;
			CardsCore.Cards.Suit st;
			CardsCore.Cards.Rank rk;
			GenClass.AutoPlayState selection = Board.selection;
			if (TryPickUpSelection(okNum, iscut, whereto, 200))
			{
				return true;
			}
			if (CanStartFoundationRun(okNum, iscut, whereto))
			{
				if (Board.ruleSet.State.NumCards > 0)
				{
					gameHost.GetGestures().MoveWasteFanOut(4, 0, (short)1, 0.5f);
					gameHost.GetGestures().SetCompletionCallback((GenClass.MoveCallback)null);
				}
				return true;
			}
			// Cut selections and selections of more than one card are refused here.
			if (GetPickupCount(whereto) != 1 || iscut)
			{
				return false;
			}
			// When the selection's source differs from the click target, the click is treated as a
			// move to another tableau.
			if (ClickTarget != selection.fromWhere)
			{
				if (DropSelection(okNum, iscut, whereto, 200, false) > 0)
				{
					return true;
				}
				return false;
			}
			int num2 = ClickTarget - 200;
			if (num2 < 0 || num2 >= Board.tableaus.GetCount())
			{
				return false;
			}
			CardsCore.CardGroup cardGroup = Board.tableaus.GetGroup(num2);
			bool flag;
			// The picked-up card's suit and rank are read into st and rk for the comparison below.
			this.TryGetCardFace(0, out st, out rk, true, whereto);
			flag = false;
			for (num = 0; num < Board.tableaus.GetCount(); num++)
			{
				if (num != num2)
				{
					CardsCore.CardGroup cardGroup2 = Board.tableaus.GetGroup(num);
					if (cardGroup2.State.NumCards > 0)
					{
						CardsCore.Cards.Suit suit;
						CardsCore.Cards.Rank rank;
						// Only the top card of each other non-empty column counts, read with aces
						// high. For example, picking up the 5 of hearts while another column shows
						// the 9 of hearts sets flag.
						this.GetCardFace(cardGroup2.GetCardAt(cardGroup2.State.NumCards - 1), true, out suit, out rank);
						if (suit == st && rank > rk)
						{
							flag = true;
						}
					}
				}
			}
			if (!flag)
			{
				for (num = 0; num < Board.tableaus.GetCount(); num++)
				{
					if (num != num2 && Board.tableaus.GetGroup(num).GetNumCards() == 0)
					{
						// While ActionLock is positive the click is swallowed with true, and
						// nothing moves.
						if (ActionLock > 0)
						{
							return true;
						}
						CompleteDrop();
						gameHost.GetGestures().MoveTableauSwap(1, num2, num, 0.5f);
						gameHost.GetGestures().SetSkipCount(2);
						gameHost.GetGestures().SetCompletionCallback(new GenClass.MoveCallback(AcesUpFinishGame));
						return true;
					}
				}
				return false;
			}
			if (ActionLock > 0)
			{
				return true;
			}
			CompleteDrop();
			gameHost.GetGestures().MoveWasteToTableau(1, num2, 0, 0.5f, false);
			gameHost.GetGestures().SetSkipCount(2);
			gameHost.GetGestures().SetCompletionCallback(new GenClass.MoveCallback(AcesUpFinishGame));
			return true;
		}

		/// <summary>
		/// Completion callback that ends an Aces Up game. With exactly 52 cards on foundation 0 it
		/// locks the board and returns true. At 48 or more, it moves the first non-empty column's
		/// card and re-registers itself. Cards therefore keep moving one per gesture until 52 is
		/// reached or every tableau is empty.
		/// </summary>
		public bool AcesUpFinishGame(int gX, int gY, sbyte gZ)
		{
			if (Board.foundations.GetCount() <= 0)
			{
				Log2.Error("No foundations.");
				return false;
			}
			if (Board.foundations.GetGroup(0).State.NumCards == 52)
			{
				LockBoard();
				return true;
			}
			if (Board.foundations.GetGroup(0).State.NumCards >= 48)
			{
				for (int num = 0; num < Board.tableaus.GetCount(); num++)
				{
					if (Board.tableaus.GetGroup(num).State.NumCards > 0)
					{
						gameHost.GetGestures().MoveWasteToTableau(1, num, 0, 0.1f, true);
						gameHost.GetGestures().SetCompletionCallback(new GenClass.MoveCallback(AcesUpFinishGame));
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// One-deck, seven-column game with a single foundation that holds up to 52 cards and wraps
		/// ranks. The foundation sits over tableau 2 at three card heights from the tableau row,
		/// and the deck sits over tableau 4. A pre-deal callback puts the final dealt card on the
		/// foundation.
		/// </summary>
		public void DoubleFlourish()
		{
			ref GenClass.SelectionRule selPickupRule = ref Board.vars.SelPickupRule;
			ref GenClass.SelectionRule selDropRule = ref Board.vars.SelDropRule;
			SetCardScale(GetCardScaleOrDefault(), GetCardScaleValue());
			ClearDealHooks();
			SetUpDeck(52, 36, GenClass.DealType.AllCardsFaceUp, 1f);
			SetDealSetupCallback(new GenClass.MoveCallback(DealTableauForward));
			SetPreDealCallback(new GenClass.MoveCallback(PlaceLastCardOnFoundation));
			this.SetDropCallback(new GenClass.DropCallback(DoubleFlourishSelection));
			SetAutoPlayCallback(new GenClass.MoveCallback(CheckGameWon));
			selPickupRule.TableauRule = 8;
			selDropRule.FoundationRule = 7;
			LayoutTableaus(7, 0f, Geometry.PileRowY + GetScaledY(0), layout.CardWidth * 0.2f, true, 5);
			LayoutFoundations(1, 52, Board.tableaus.GetGroup(2).State.Pos.X, Board.tableaus.GetGroup(0).State.Pos.Y - layout.CardHeight * 3f, 0f, 0f, (sbyte)0, (sbyte)0, CardsCore.Cards.Rank.Zero);
			Board.vars.RankWrapped = true;
			LayoutDeck(Board.tableaus.GetGroup(4).State.Pos.X, Board.foundations.GetGroup(0).State.Pos.Y, (sbyte)2, false);
			Board.ruleSet.State.RotateReverse = true;
			Board.vars.QuickMoveCheckType = 1;
			ShowPileSpaces();
		}

		/// <summary>
		/// Only the last Place entry is changed, so every other card keeps the target the deal
		/// setup gave it.
		/// </summary>
		public bool PlaceLastCardOnFoundation(int gX, int gY, sbyte gZ)
		{
			Board.deal.Place[Board.deal.Cards.Length - 1] = FoundationBase;
			return true;
		}

		/// <summary>
		/// Tries a tableau pickup, then a foundation drop, then a stock click. The stock click
		/// moves a card from the waste onto tableau stack 0 and then runs CheckGameWon. A stock
		/// click with an empty deck is consumed without a move.
		/// </summary>
		public bool DoubleFlourishSelection(sbyte okNum, bool iscut, sbyte whereto)
		{
			if (this.TryPickUpSelection(okNum, iscut, whereto, 200))
			{
				return true;
			}
			if (this.DropSelection(okNum, iscut, whereto, FoundationBase, false) > 0)
			{
				return true;
			}
			if (CanStartFoundationRun(okNum, iscut, whereto))
			{
				if (Board.ruleSet.State.NumCards <= 0)
				{
					return true;
				}
				gameHost.GetGestures().MoveWasteToTableauStack(1, 0, 0.5f);
				gameHost.GetGestures().SetCompletionCallback(new GenClass.MoveCallback(CheckGameWon));
				return true;
			}
			return false;
		}

		/// <summary>
		/// Two-deck game with eight foundations and eight tableaus. The deck is removed after the
		/// deal, and placement during the deal is decided by TwilightSagaInit.
		/// </summary>
		public void TwilightSagaDeal()
		{
			ref GenClass.SelectionRule selPickupRule = ref Board.vars.SelPickupRule;
			ref GenClass.SelectionRule selDropRule = ref Board.vars.SelDropRule;

			SetCardScale(GetCardScaleOrDefault(), GetCardScaleValue());
			ClearDealHooks();
			SetUpDeck(104, 104, GenClass.DealType.AllCardsFaceUp, 1f);
			selPickupRule.TableauRule = 8;
			selDropRule.FoundationRule = AlternateFoundationRule;
			selDropRule.TableauRule = 7;
			selDropRule.TableauSpaceRule = 0;
			SetDealSetupCallback(new GenClass.MoveCallback(TwilightSagaInit));
			SetDropCallback(new GenClass.DropCallback(TwilightSagaMoveCheck));
			SetAutoPlayCallback(new GenClass.MoveCallback(TryAutoplay));

			LayoutFoundations(8, KingRank, 0f, Geometry.PileRowY, layout.CardWidth * 0.1f, 0f, 1, 1, CardsCore.Cards.Rank.AceLow);
			Board.vars.TableauShowSpaces = true;
			LayoutTableaus(8, 0f, Geometry.PileRowBelowY, layout.CardWidth * 0.1f, true, null);
			LayoutDeck(Board.foundations.GetGroup(0).State.Pos.X, Geometry.SecondBottomRowY, 2, false);

			Board.vars.RemoveDeckAfterDeal = true;
			ShowPileSpaces();
		}

		/// <summary>
		/// Deal callback that places each card as it is dealt. array keeps the last rank recorded
		/// for each of the 8 foundations, starting at Zero. It returns false unless a deal is in
		/// progress and the deck holds every card of the deal.
		/// </summary>
		public bool TwilightSagaInit(int gX, int gY, sbyte gZ)
		{
			GenClass.Deal deal = Board.deal;
			int num;
			int num2;
			int num3;
			CardsCore.Cards.Rank[] array = new CardsCore.Cards.Rank[8];
			
			if (!Board.isDealing || deal.Cards.Length <= 0)
			{
				return false;
			}
			if (Board.ruleSet.State.NumCards < deal.Cards.Length)
			{
				return false;
			}
			for (num2 = 0; num2 < 8; num2++)
			{
				array[num2] = CardsCore.Cards.Rank.Zero;
			}
			num = 0;
			num2 = 0;
			// Card num2 is read from deck position 103 - num2, so the walk runs from the deck's
			// last position to its first. This count of 104 must match the deck size set in
			// TwilightSagaDeal.
			for (; num2 < 104; num2++)
			{
				deal.Cards.GetCard(num2).FaceUp = true;
				this.GetCardFace(Board.ruleSet.GetCardAt(103 - num2), Board.vars.AcesHigh, out CardsCore.Cards.Suit st, out CardsCore.Cards.Rank rk);
				// An ace goes to the first foundation whose recorded rank is still 0. Setting num3
				// to 8 ends the search after the first match.
				if (rk == CardsCore.Cards.Rank.AceLow)
				{
					for (num3 = 0; num3 < 8; num3++)
					{
						if (array[num3] == 0)
						{
							deal.Place[num2] = FoundationBase + num3;
							array[num3] = CardsCore.Cards.Rank.AceLow;
							num3 = 8;
						}
					}
				}
				else if (rk == array[num] + 1)
				{
					deal.Place[num2] = FoundationBase + num;
					array[num] = rk;
				}
				else
				{
					deal.Place[num2] = 200 + num;
				}
				// The column index cycles 0–7 for every card, including cards sent to a
				// foundation.
				num++;
				
				if (num >= 8)
				{
					num = 0;
				}
			}
			return true;
		}

		/// <summary>
		/// Handles tableau clicks first and then foundation drops. Any other click returns false.
		/// </summary>
		public bool TwilightSagaMoveCheck(sbyte okNum, bool iscut, sbyte whereto)
		{
			if (this.TryHandleClick(okNum, iscut, whereto, 200))
			{
				return true;
			}
			if (this.DropSelection(okNum, iscut, whereto, FoundationBase, false) > 0)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Setup shared by IdleMode and VariantPyramid, which differ only in dealt-card count and
		/// the post-deal callback. CVar1 = 0 starts the phase sequence used by
		/// EasthavenCheckMovesCheck, EasthavenInitCheck_R and RelaxedEasthavenInit.
		/// </summary>
		public void Spider1SuitDeal()
		{
			ref GenClass.SelectionRule selPickupRule = ref Board.vars.SelPickupRule;
			ref GenClass.SelectionRule selDropRule = ref Board.vars.SelDropRule;
			SetCardScale(GetCardScaleOrDefault(), GetCardScaleValue());
			ClearDealHooks();
			if (variant == IdleMode)
			{
				SetUpDeck(104, DropAnchorPile, GenClass.DealType.AllCardsFaceUp, 1f);
			}
			else if (variant == VariantPyramid)
			{
				SetUpDeck(104, BlockCardTotal, GenClass.DealType.AllCardsFaceUp, 1f);
			}
			selPickupRule.TableauRule = 8;
			selPickupRule.WasteRule = 0;
			selPickupRule.ReserveRule = 8;
			selDropRule.FoundationRule = ColumnCount2;
			selDropRule.TableauRule = 1;
			selDropRule.TableauSpaceRule = FanSpaceCode;
			selDropRule.WasteRule = 16;
			selDropRule.ReserveRule = 16;
			SetDealSetupCallback(new GenClass.MoveCallback(EasthavenInit));
			SetDropCallback(new GenClass.DropCallback(EasthavenCheckMovesCheck));
			SetAutoPlayCallback(new GenClass.MoveCallback(RelaxedEasthavenInit));

			if (variant == VariantPyramid)
			{
				SetPostDealCallback(new GenClass.MoveCallback(EasthavenInitCheck_R));
			}
			LayoutFoundations(8, KingRank, 0f, Geometry.PileRowBelowY, GetScaledX(0), 0f, 1, 1, CardsCore.Cards.Rank.Zero);
			float num;
			// The tableau row is offset by 1.2 card heights on wide screens and by 1.5 card
			// heights otherwise.
			if (IsWideScreen())
			{
				num = 1.2f;
			}
			else
			{
				num = 1.5f;
			}
			Board.vars.TableauShowSpaces = true;
			LayoutTableaus(9, 0f, Geometry.PileRowBelowY - layout.CardHeight * num, GetScaledX(1), true, null);
			LayoutDeck(Board.foundations.GetGroup(7).State.Pos.X, Geometry.PileRowY, 2, false);
			Board.ruleSet.State.RotateReverse = true;
			LayoutWaste(Board.foundations.GetGroup(6).State.Pos.X - GetScaledX(2), Geometry.PileRowY, 1, true, null, true);
			SetReserveOptions(1, false, true, false, false);
			LayoutSingleReserve(Board.foundations.GetGroup(0).State.Pos.X, Geometry.PileRowY, ColumnCount2);
			SetFoundationRank(CardsCore.Cards.Rank.Zero);
			Board.vars.QuickCheckFoundationsFirst = true;
			Board.vars.CVar1 = 0;

			ShowPileSpaces();
		}

		/// <summary>
		/// Deal callback in which the first num2 cards go to section 600 and each later card num
		/// goes to tableau 200 + num − num2. For example, card num2 lands on 200 and card num2 + 1
		/// on 201. num2 stays 0 for any other variant, so all cards then go to tableaus. Every path
		/// returns false.
		/// </summary>
		public bool EasthavenInit(int gX, int gY, sbyte gZ)
		{
			int num;
			GenClass.Deal deal = Board.deal;
			int num2 = 0;
			if (!Board.isDealing || deal.Cards.Length <= 0)
			{
				return false;
			}
			if (Board.ruleSet.State.NumCards < deal.Cards.Length)
			{
				return false;
			}
			if (variant == IdleMode)
			{
				num2 = AlternateFoundationRule;
			}
			else if (variant == VariantPyramid)
			{
				num2 = FoundationBase;
			}
			for (num = 0; num < deal.Cards.Length; num++)
			{
				if (num < num2)
				{
					deal.Place[num] = 600;
				}
				else
				{
					deal.Place[num] = 200 + num - num2;
				}
				deal.Cards.GetCard(num).FaceUp = true;
			}
			// For VariantPyramid the last card is redirected to the foundation section.
			if (variant == VariantPyramid)
			{
				deal.Place[deal.Cards.Length - 1] = FoundationBase;
			}
			return false;
		}

		/// <summary>
		/// In phase 0 (CVar1 == 0) the player must click one of tableaus 0–3 that holds exactly one
		/// card. Its rank becomes the foundation base rank, a waste-to-tableau move starts with
		/// EasthavenInitCheck_R as completion, and the phase moves to 1. From then on clicks use
		/// the normal priority chain.
		/// </summary>
		public bool EasthavenCheckMovesCheck(sbyte okNum, bool isCut, sbyte whereto)
		{
			if (Board.vars.CVar1 == 0)
			{
				int num = ClickTarget - 200;

				if (num < 0 || num >= 4)
				{
					return false;
				}
				if (Board.tableaus.GetGroup(num).State.NumCards != 1)
				{
					Log2.Error("Should only be one card in tableau");
					return false;
				}
				SetFoundationRank(GetRank(Board.tableaus.GetGroup(num).GetCardAt(0), false));
				gameHost.GetGestures().MoveWasteToTableau(1, num, 0, 0.5f, true);
				gameHost.GetGestures().SetCompletionCallback(new GenClass.MoveCallback(EasthavenInitCheck_R));
				Board.vars.CVar1 = 1;
				return true;
			}

			if (TryHandleClick(okNum, isCut, whereto, 200))
			{
				return true;
			}
			if (TryHandleClick(okNum, isCut, whereto, FoundationBase))
			{
				return true;
			}
			if (TryPickUpSelection(okNum, isCut, whereto, 500))
			{
				return true;
			}
			if (TryPickUpSelection(okNum, isCut, whereto, 600))
			{
				return true;
			}
			if (CanStartFoundationRun(okNum, isCut, whereto))
			{
				if (Board.ruleSet.State.NumCards <= 0)
				{
					return true;
				}
				// A stock click with cards left queues RelaxedEasthavenInit after 0.6 and does not
				// deal directly.
				QueueCallback(1, new GenClass.MoveCallback(RelaxedEasthavenInit), 0.6f);
				return true;
			}
			return false;
		}

		/// <summary>
		/// VariantPyramid takes the base rank from foundation 0's first card, enters phase 2 and
		/// runs autoplay. Otherwise it counts the empty tableaus, reports that count through
		/// SetDealStatus, and deals that many face-up cards to them in index order. For example, if
		/// tableaus 2 and 5 are empty, card 0 goes to 202 and card 1 to 205.
		/// </summary>
		public bool EasthavenInitCheck_R(int gX, int gY, sbyte gZ)
		{
			GenClass.Deal deal = Board.deal;
			if (variant == VariantPyramid)
			{
				SetFoundationRank(GetRank(Board.foundations.GetGroup(0).GetCardAt(0), false));
				Board.vars.CVar1 = 2;
				RelaxedEasthavenInit(gX, gY, gZ);
				return false;
			}
			short num = 0;
			for (short num2 = 0; num2 < Board.tableaus.GetCount(); num2 += 1)
			{
				if (Board.tableaus.GetGroup(num2).State.NumCards == 0)
				{
					num += 1;
				}
			}
			SetDealStatus(num);
			num = 0;
			for (int i = 0; i < Board.tableaus.GetCount(); i++)
			{
				if (Board.tableaus.GetGroup(i).State.NumCards == 0)
				{
					deal.Cards.GetCard(num).FaceUp = true;
					deal.Place[num] = 200 + i;
					num += 1;
				}
			}
			gameHost.GetGestures().Deal(false);
			gameHost.GetGestures().SetCompletionCallback((GenClass.MoveCallback)null);
			Board.vars.CVar1 = 2;
			return false;
		}

		/// <summary>
		/// Autoplay that only runs from phase 2. It fills the first empty tableau found with one
		/// card per call and chains itself as the completion, so empties refill one at a time.
		/// IdleMode draws from Board.rules before Board.ruleSet, and VariantPyramid draws in the
		/// reverse order.
		/// </summary>
		public bool RelaxedEasthavenInit(int gX, int gY, sbyte gZ)
		{
			UserOptionsManager.GameOptions gameOptions = gameHost.GetUserOptions(false).GetCurrentGameOptions().GameOptions;
			if (Board.vars.CVar1 < 2) return false;
			for (short num = 0; num < Board.tableaus.GetCount(); num++)
			{
				if (Board.tableaus.GetGroup(num).State.NumCards == 0)
				{
					if (variant == IdleMode)
					{
						if (Board.rules.State.NumCards > 0) {
							gameHost.GetGestures().MoveStockToColumn(1, num, 0.3f);
							gameHost.GetGestures().SetCompletionCallback(new GenClass.MoveCallback(RelaxedEasthavenInit));
							return false;
						}
						if (Board.ruleSet.State.NumCards > 0) {
							gameHost.GetGestures().MoveWasteFanOut(1, num, (short)0, 0.3f);
							gameHost.GetGestures().SetCompletionCallback(new GenClass.MoveCallback(RelaxedEasthavenInit));
							return false;
						}
					}
					else if (variant == VariantPyramid)
					{
						if (Board.ruleSet.State.NumCards > 0)
						{
							gameHost.GetGestures().MoveWasteFanOut(1, num, (short)0, 0.3f);
							gameHost.GetGestures().SetCompletionCallback(new GenClass.MoveCallback(RelaxedEasthavenInit));
							return false;
						}
						if (Board.rules.State.NumCards > 0)
						{
							gameHost.GetGestures().MoveStockToColumn(1, num, 0.3f);
							gameHost.GetGestures().SetCompletionCallback(new GenClass.MoveCallback(RelaxedEasthavenInit));
							return false;
						}
					}
				}
			}
			// After the fills, AllGroupsFilled decides the win. Without a win, autoplay level 0
			// stops here. Otherwise reserves are tried before tableaus, each re-entering this
			// method when its move completes.
			if (AllGroupsFilled())
			{
				LockBoard();
				return true;
			}
			if (gameOptions.AutoplayLevel == 0)
			{
				return false;
			}
			if (this.TryAutoplayReserves(-1, 1, new GenClass.MoveCallback(RelaxedEasthavenInit)))
			{
				return false;
			}
			this.TryAutoplayTableaus(-1, 0, new GenClass.MoveCallback(RelaxedEasthavenInit));
			return false;
		}

		/// <summary>
		/// Four-foundation setup for three variants. SpecialGameBIndex gets 8 tableaus, and the
		/// other variants get 4. SetUpDeck is only called for these three variants. The deck is
		/// removed after the deal, and MyLittleSecretInit then moves every deck card into the
		/// waste.
		/// </summary>
		public void MyLittleSecret()
		{
			ref GenClass.SelectionRule selPickupRule = ref Board.vars.SelPickupRule;
			ref GenClass.SelectionRule selDropRule = ref Board.vars.SelDropRule;
			SetCardScale(GetCardScaleOrDefault(), GetCardScaleValue());
			ClearDealHooks();
			if (variant == VariantAcesUp)
			{
				SetUpDeck(52, 0, GenClass.DealType.AllCardsFaceUp, 1f);
			}
			else if (variant == VariantFortyThieves)
			{
				SetUpDeck(52, 4, GenClass.DealType.AllCardsFaceUp, 1f);
			}
			else if (variant == SpecialGameBIndex)
			{
				SetUpDeck(52, 0, GenClass.DealType.AllCardsFaceUp, 1f);
			}
			Board.vars.RemoveDeckAfterDeal = true;
			selPickupRule.FoundationRule = 16;
			selPickupRule.TableauRule = 8;
			if (variant == VariantAcesUp)
			{
				selDropRule.FoundationRule = AlternateFoundationRule;
			}
			else if (variant == VariantFortyThieves)
			{
				selDropRule.FoundationRule = CallbackCode;
			}
			else if (variant == SpecialGameBIndex)
			{
				selDropRule.FoundationRule = FoundationBase;
			}
			selDropRule.TableauRule = 0;
			selDropRule.TableauSpaceRule = 0;
			selDropRule.WasteRule = 16;
			// Only VariantFortyThieves adds drop TableauRule 21, the
			// DoubleSpiderOneSuitCheckFreecell autoplay handler and the MLSFoundationCheck action
			// handler.
			if (variant == VariantFortyThieves)
			{
				selDropRule.TableauRule = 21;
				SetAutoPlayHandler(new GenClass.AutoPlayCallback(DoubleSpiderOneSuitCheckFreecell));
			}
			if (variant == SpecialGameBIndex)
			{
				selDropRule.TableauRule = 16;
				selDropRule.TableauRule = 16;
			}
			SetDealSetupCallback((GenClass.MoveCallback)null);
			SetPostDealCallback(new GenClass.MoveCallback(MyLittleSecretInit));

			if (variant == SpecialGameBIndex)
			{
				SetDropCallback(new GenClass.DropCallback(HandleStockClick));
			}
			else
			{
				SetDropCallback(new GenClass.DropCallback(MyLittleSecretSelection));
			}

			SetPickupCallback(new GenClass.PickupCallback(MLSFoundationTo));
			if (variant == SpecialGameBIndex)
			{
				SetAutoPlayCallback(new GenClass.MoveCallback(ContinueAutoMoveAces));
			}
			else
			{
				SetAutoPlayCallback(new GenClass.MoveCallback(TryAutoplay));
			}
			if (variant == VariantFortyThieves)
			{
				SetActionHandler(new GenClass.ActionHandler(MLSFoundationCheck));
			}

			LayoutFoundations(4, KingRank, 0f, Geometry.PileRowY, GetScaledX(0), 0f, 1, 1, CardsCore.Cards.Rank.AceLow);
			Board.vars.TableauShowSpaces = true;

			if (variant == SpecialGameBIndex)
			{
				LayoutTableaus(8, 0f, Geometry.PileRowBelowY, GetScaledX(0), true, null);
			}
			else
			{
				LayoutTableaus(4, 0f, Geometry.PileRowBelowY, GetScaledX(0), true, null);
			}
			// SpecialGameBIndex places the deck over tableau 1 and the waste over tableau 0. The
			// other variants place both 1.5 card widths past the last tableau, the deck at the
			// pile row and the waste one row below.
			if (variant == SpecialGameBIndex)
			{
				LayoutDeck(Board.tableaus.GetGroup(1).State.Pos.X, Geometry.PileRowY, 2, false);
				LayoutWaste(Board.tableaus.GetGroup(0).State.Pos.X, Geometry.PileRowY, 2, false, null, null);
			}
			else
			{
				LayoutDeck(Board.tableaus.GetGroup(Board.tableaus.GetCount() - 1).State.Pos.X + layout.CardWidth * 1.5f, Geometry.PileRowY, 2, false);
				LayoutWaste(Board.tableaus.GetGroup(Board.tableaus.GetCount() - 1).State.Pos.X + layout.CardWidth * 1.5f, Geometry.PileRowBelowY, 2, false, null, null);
			}
			Board.vars.QuickCheckFoundationsFirst = true;
			ShowPileSpaces();
		}

		/// <summary>
		/// Post-deal step that copies every deck card's face into the waste face up, in the same
		/// order, and then empties the deck. It does nothing while not dealing or when the deck is
		/// empty.
		/// </summary>
		public bool MyLittleSecretInit(int gX, int gY, sbyte gZ)
		{
			int num;
			GenClass.DeckPile deck = Board.ruleSet;
			GenClass.WastePile waste = Board.rules;
			if (!Board.isDealing || deck.State.NumCards <= 0)
			{
				return false;
			}
			waste.SetNumCards(deck.State.NumCards);
			for (num = 0; num < deck.State.NumCards; num++)
			{
				waste.GetCardAt(num).SetFace(deck.GetCardAt(num).Suit2, deck.GetCardAt(num).Rank2);
				waste.GetCardAt(num).FaceUp2 = true;
			}
			waste.RefreshAndLayout(true);
			deck.State.NumCards = 0;
			deck.RefreshAndLayout(true);
			CleanupDealtDeck();
			// For VariantFortyThieves, four specific cards found in the waste seed foundations 0–3
			// in the order of the index values below. The ace must have suit value 0.
			if (variant == VariantFortyThieves)
			{
				num = 0;
				for (; num < waste.State.NumCards; num++)
				{
					if (num < waste.State.NumCards)
					{
						sbyte index = 0;
						CardsCore.Cards.Suit suit;
						CardsCore.Cards.Rank rank;
						this.GetCardFace(waste.GetCardAt(num), false, out suit, out rank);
						if (suit == 0 && rank == CardsCore.Cards.Rank.AceLow)
						{
							index = 1;
						}
						else if (suit == CardsCore.Cards.Suit.Spades && rank == CardsCore.Cards.Rank.Two)
						{
							index = 2;
						}
						else if (suit == CardsCore.Cards.Suit.Diamonds && rank == CardsCore.Cards.Rank.Three)
						{
							index = 3;
						}
						else if (suit == CardsCore.Cards.Suit.Clubs && rank == CardsCore.Cards.Rank.Four)
						{
							index = 4;
						}
						if (index > 0)
						{
							CardsCore.Card foundationCard = Board.foundations.GetGroup(index - 1).GetCardChecked(0, true);
							CardsCore.Card card = waste.GetCardAt(num);
							CardsCore.Cards.SyncCard(foundationCard, in card, false, false);
							Board.foundations.GetGroup(index - 1).SetNumCards(1);
							Board.foundations.GetGroup(index - 1).RefreshAndLayout(true);
							// A seed card is removed by copying the waste's last card into its
							// slot and shrinking the count by one. num-- makes the loop re-examine
							// the card that was swapped in.
							CardsCore.Card wasteCard = waste.GetCardAt(num);
							card = waste.GetCardAt(waste.State.NumCards - 1);
							CardsCore.Cards.SyncCard(wasteCard, in card, false, true);
							waste.SetNumCards((short)(waste.GetNumCards() - 1));
							waste.RefreshAndLayout(true);
							num--;
						}
					}
				}
			}
			// After the transfer, the optional AutoplayContext.moveCallback4 runs if one is set.
			AutoplayContext.moveCallback4?.Invoke(0, 0, gZ);
			return false;
		}

		/// <summary>
		/// Tries, in order: pickup from section 500, drop on the foundations, pickup from a
		/// tableau, and drop on a tableau.
		/// </summary>
		public bool MyLittleSecretSelection(sbyte okNum, bool iscut, sbyte whereto)
		{
			if (TryPickUpSelection(okNum, iscut, whereto, 500))
			{
				return true;
			}
			if (DropSelection(okNum, iscut, whereto, FoundationBase, false) > 0)
			{
				return true;
			}
			if (TryPickUpSelection(okNum, iscut, whereto, 200))
			{
				return true;
			}
			if (DropSelection(okNum, iscut, whereto, 200, false) > 0)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Refuses a move whose target is in section 200 unless the picked-up cards came from
		/// section 500. Every other combination is allowed.
		/// </summary>
		public bool MLSFoundationTo(short gZ, sbyte hb)
		{
			if (GetPlaceSection(gZ) == 200 && GetPlaceSection(GetPickupPlace(hb)) != 500)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Action check for VariantFortyThieves. It rejects and logs any call with hb false, a
		/// target outside the foundation range, or an empty foundation. Foundation k accepts only
		/// the rank k + 1 above its top card, so foundation 0 builds by ones and foundation 2 by
		/// threes. For example, top rank value 5 on foundation 1 requires value 7.
		/// </summary>
		public bool MLSFoundationCheck(short gZ, short ha, bool hb, CardsCore.Cards.Suit hc, CardsCore.Cards.Rank hd, sbyte he)
		{
			if (!hb || gZ < FoundationBase || gZ >= FoundationBase + Board.foundations.GetCount())
			{
				Log2.Error("Bad Call (" + gZ.ToString() + ", " + hb.ToString() + ", [" + hc.ToString() + ", " + hd.ToString() + "])");
				return false;
			}
			short num = (short)(gZ - FoundationBase);
			CardsCore.CardGroup cardGroup = Board.foundations.GetGroup((int)num);
			if (cardGroup.State.NumCards < 1)
			{
				Log2.Error("Empty Foundation [" + num.ToString() + "]");
				return false;
			}
			CardsCore.Cards.Rank rank = (CardsCore.Cards.Rank)((int)this.GetRank(cardGroup.GetCardAt(cardGroup.State.NumCards - 1), false) + num + 1);
			// Each subtraction wraps the sum back into 1..KingRank. Three subtractions cover any
			// sum up to four times KingRank.
			if ((int)rank > KingRank)
			{
				rank -= KingRank;
			}
			if ((int)rank > KingRank)
			{
				rank -= KingRank;
			}
			if ((int)rank > KingRank)
			{
				rank -= KingRank;
			}
			if (hd != rank)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Calls with hb false pass. Otherwise only a single-card pickup from section 500 passes.
		/// </summary>
		public bool DoubleSpiderOneSuitCheckFreecell(short gZ, bool hb, CardsCore.Cards.Suit hc, CardsCore.Cards.Rank hd, CardsCore.Cards.Suit? he, CardsCore.Cards.Rank? hf, sbyte hg)
		{
			if (!hb)
			{
				return true;
			}
			if (GetPickupCount(hg) != 1)
			{
				return false;
			}
			if (GetPickupPlace(hg) == 500)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// The popup result is ignored, and any close just closes the dispatcher's manager.
		/// </summary>
		private void OnPopupClosed(MessageWindowManager.PopupResult result)
		{
			eventDispatcher.CloseManager();
		}
	}
}
