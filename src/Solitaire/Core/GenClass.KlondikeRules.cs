/*
 * Configures the deal, selection rules, callbacks and pile positions for a family of variants
 * chosen by the shared variant field, and provides the click, drop, deal and autoplay handlers
 * those setups register. SetupVariantLayout, SetupPyramidLayout and BuildStandardLayout each reset
 * card scale and deal hooks, call SetUpDeck, write the Board.vars selection rules and register
 * callbacks before positioning piles, so later layout calls can read positions that earlier ones
 * set. The 5x5 reserve grid scores every row and column as a poker hand through AssignCardLabels
 * and ScoreHand, and PlayDealAnimation draws the resulting fanLabelsA/fanLabelsB text. The
 * triangle-of-fans setup sends dealt cards through TryCollectReserveCards and moves lone kings
 * with TryAutoMoveKing. Handlers identify piles by place codes that match how groups are filled:
 * reserves 600 plus index, fans 300 plus index, tableaus 200 plus index.
 */
using App;
using CardsCore;
using Engine;
using System;
using Rank = CardsCore.Cards.Rank;
using Suit = CardsCore.Cards.Suit;

namespace Solitaire.Core
{
	public partial class GenClass
	{
		public void SetupVariantLayout()
		{
			// The rules are taken by ref, so every assignment below writes straight into
			// Board.vars rather than into a copy.
			ref SelectionRule selPickupRule = ref Board.vars.SelPickupRule;
			ref SelectionRule selDropRule = ref Board.vars.SelDropRule;
			SetCardScale(GetCardScaleOrDefault(), GetCardScaleValue());
			ClearDealHooks();
			// The first argument is the deck size, so 104 and 156 give two- and three-deck games;
			// every other branch uses one 52-card deck.
			if (variant == VariantWheelSpread)
			{
				SetUpDeck(104, 45, DealType.Klondike, 1f);
			}
			else if (variant == VariantWheelGrid)
			{
				SetUpDeck(156, 91, DealType.Klondike, 1f);
			}
			else if (variant == ExtraVariantE)
			{
				SetUpDeck(52, 21, DealType.LastCardsFaceUp, 1f);
			}
			else if (variant == ExtraVariantD)
			{
				SetUpDeck(104, 24, DealType.LastCardsFaceUp, 1f);
			}
			else if (variant == ExtraVariantL)
			{
				SetUpDeck(156, 36, DealType.LastCardsFaceUp, 1f);
			}
			else if (variant == VariantWheelDeal)
			{
				SetUpDeck(52, 18, DealType.LastCardsFaceUp, 1f);
			}
			else if (variant == VariantSpiderTriple)
			{
				SetUpDeck(52, 30, DealType.LastCardsFaceUp, 1f);
			}
			else if (IsAllFaceUpVariant())
			{
				SetUpDeck(52, 28, DealType.AllCardsFaceUp, 1f);
			}
			else
			{
				SetUpDeck(52, 28, DealType.Klondike, 1f);
			}
			// flag records whether the layout has a waste pile; the three ExtraVariant E/D/L games
			// have none and deal from the stock straight onto the tableaus in TryDealFromStock.
			bool flag = true;
			if (variant == ExtraVariantE || variant == ExtraVariantD || variant == ExtraVariantL)
			{
				flag = false;
			}
			selPickupRule.FoundationRule = 0;
			if (variant == VariantSpiderGrid)
			{
				selPickupRule.TableauRule = 5;
			}
			else if (IsAllFaceUpVariant())
			{
				selPickupRule.TableauRule = 0;
			}
			else
			{
				selPickupRule.TableauRule = 1;
			}
			// The waste pickup rule is written only when a waste exists, while the waste drop rule
			// further down is written for every variant.
			if (flag)
			{
				selPickupRule.WasteRule = 0;
			}
			selDropRule.FoundationRule = 10;
			if (variant == VariantSpiderGrid)
			{
				selDropRule.TableauRule = 5;
			}
			else if (IsAllFaceUpVariant())
			{
				selDropRule.TableauRule = 2;
			}
			else
			{
				selDropRule.TableauRule = 1;
			}
			// A variant in neither list leaves TableauSpaceRule and TableauSpaceRank holding
			// whatever value they already had.
			if (variant == VariantSpiderGrid || variant == VariantWheelLock || variant == ExtraVariantE || variant == ExtraVariantD || variant == ExtraVariantL || variant == VariantWheelDeal || variant == VariantSpiderTriple)
			{
				selDropRule.TableauSpaceRule = FanSpaceCode;
			}
			else if (variant == DefaultGameNum || variant == VariantSpiderBuild || variant == VariantWheelCycle || variant == VariantWheelSpread || variant == VariantWheelGrid || IsAllFaceUpVariant())
			{
				selDropRule.TableauSpaceRule = CellCount;
				Board.vars.TableauSpaceRank = 13;
			}
			selDropRule.WasteRule = 16;
			SetDealSetupCallback(new MoveCallback(DealTableauForward));
			SetDropCallback(new DropCallback(TryDealFromStock));
			SetAutoPlayCallback(new MoveCallback(TryAutoplay));
			Board.vars.TableauShowSpaces = true;
			Board.vars.QuickCheckFoundationsFirst = true;
			// Variants not listed below keep null, which is passed to LayoutTableaus unchanged.
			short? sPaceFlags = null;
			if (IsBasicVariant(false))
			{
				sPaceFlags = 20;
			}
			else if (variant == VariantSpiderGrid)
			{
				sPaceFlags = 20;
			}
			else if (variant == VariantWheelDeal)
			{
				sPaceFlags = 16;
			}
			else if (variant == VariantSpiderTriple)
			{
				sPaceFlags = 16;
			}
			else if (variant == VariantWheelSpread)
			{
				sPaceFlags = 22;
			}
			else if (variant == VariantWheelGrid)
			{
				sPaceFlags = 22;
			}
			// Multi-deck and wide-tableau variants use a single row of 8 or 12 foundations; num is
			// the tableau count (9 by default, 8 for D, 13 for Grid, 12 for L).
			if (variant == VariantWheelSpread || variant == VariantWheelGrid || variant == ExtraVariantD || variant == ExtraVariantL)
			{
				short num = 9;
				if (variant == ExtraVariantD)
				{
					num = 8;
				}
				if (variant == VariantWheelGrid)
				{
					num = 13;
				}
				if (variant == ExtraVariantL)
				{
					num = 12;
				}
				short reverseTableaus = 8;
				if (variant == VariantWheelGrid || variant == ExtraVariantL)
				{
					reverseTableaus = 12;
				}
				// On wide screens the row runs from the negative side and the deck sits right of
				// the last foundation, with the waste to its left; the narrow branch mirrors this.
				// LayoutDeck must follow LayoutFoundations and LayoutWaste must follow LayoutDeck,
				// since each reads the position the previous call set.
				if (IsWideScreen())
				{
					LayoutFoundations(reverseTableaus, 13, -GetScaledX(0), Geometry.PileRowY, GetScaledX(1), 0f, 1, 1, Rank.AceLow);
					LayoutTableaus(num, 0f, Geometry.PileRowBelowY, GetScaledX(2), true, sPaceFlags);
					LayoutDeck(Board.foundations.GetGroup(reverseTableaus - 1).State.Pos.X + GetScaledX(3), Geometry.PileRowY, 1, false);
					if (flag)
					{
						LayoutWaste(Board.ruleSet.State.Pos.X - GetScaledX(4), Geometry.PileRowY, 1, true, null, true);
					}
					// RotateReverse is set on the deck and on every tableau only in the
					// wide-screen branches; the narrow branches leave it untouched.
					Board.ruleSet.State.RotateReverse = true;
					for (int i = 0; i < Board.tableaus.GetCount(); i++)
					{
						Board.tableaus.GetGroup(i).State.RotateReverse = true;
					}
				}
				else
				{
					LayoutFoundations(reverseTableaus, 13, GetScaledX(0), Geometry.PileRowY, GetScaledX(1), 0f, 1, 1, Rank.AceLow);
					LayoutTableaus(num, 0f, Geometry.PileRowBelowY, GetScaledX(2), true, sPaceFlags);
					LayoutDeck(Board.foundations.GetGroup(0).State.Pos.X - GetScaledX(3), Geometry.PileRowY, 1, false);
					if (flag)
					{
						LayoutWaste(Board.ruleSet.State.Pos.X + GetScaledX(4), Geometry.PileRowY, 1, true, null, true);
					}
				}
			}
			else
			{
				// Tableau count for the single-row-of-four layouts: 6 for WheelDeal, 10 for
				// SpiderTriple, otherwise 7.
				short num2;
				if (variant == VariantWheelDeal)
				{
					num2 = 6;
				}
				else
				{
					if (variant == VariantSpiderTriple)
					{
						num2 = 10;
					}
					else
					{
						num2 = 7;
					}
				}
				if (IsWideScreen())
				{
					LayoutFoundations(4, 13, Geometry.LeftColumnX, Geometry.PileRowY, Geometry.GapXMedium, 0f, 0, 1, Rank.AceLow);
					LayoutTableaus(num2, 0f, Geometry.PileRowBelowY, Geometry.GapXLarge, true, sPaceFlags);
					// The deck is placed at the mirror image of foundation 0's x, on the
					// foundation row.
					LayoutDeck(-Board.foundations.GetGroup(0).State.Pos.X, Board.foundations.GetGroup(0).State.Pos.Y, 1, false);
					if (flag)
					{
						LayoutWaste(Board.ruleSet.State.Pos.X - layout.CardWidth - Geometry.GapXMedium, Board.foundations.GetGroup(0).State.Pos.Y, 1, true, null, true);
					}
					Board.ruleSet.State.RotateReverse = true;
					for (int j = 0; j < Board.tableaus.GetCount(); j++)
					{
						Board.tableaus.GetGroup(j).State.RotateReverse = true;
					}
				}
				else
				{
					// In the narrow layout the deck and waste mirror foundations 3 and 2, so
					// LayoutFoundationRow has to run first.
					LayoutFoundationRow(Rank.AceLow, -1f, false);
					LayoutTableaus(num2, 0f, Geometry.PileRowBelowY, layout.CardWidth * 0.08f, true, sPaceFlags);
					LayoutDeck(-Board.foundations.GetGroup(3).State.Pos.X, Board.foundations.GetGroup(0).State.Pos.Y, 1, false);
					if (flag)
					{
						LayoutWaste(-Board.foundations.GetGroup(2).State.Pos.X, Board.foundations.GetGroup(0).State.Pos.Y, 1, true, null, true);
					}
				}
			}
			// Without a waste the waste is hidden and the empty deck spot is not drawn.
			if (!flag)
			{
				Board.vars.ShowWaste = false;
				Board.ruleSet.State.RenderSpaceIfEmpty = false;
			}
			if (variant == VariantWheelDeal)
			{
				// CVar1 is the number of stock recycles left for WheelDeal; TryDealFromStock
				// decrements it when the stock is empty and stops recycling once it reaches 0, so
				// this allows one.
				Board.vars.CVar1 = 1;
			}
			UpdateRuleHighlights(true);
			ShowPileSpaces();
		}

		/// <summary>
		/// Click handler registered by SetupVariantLayout. Each earlier handler that accepts the
		/// click ends processing; the variant-specific stock action runs only once
		/// CanStartFoundationRun allows it. A true result means the click was consumed, even when
		/// no cards moved.
		/// </summary>
		public bool TryDealFromStock(sbyte selection, bool released, sbyte stage)
		{
			if (TryHandleClick(selection, released, stage, 200))
			{
				return true;
			}
			if (TryHandleClick(selection, released, stage, 10))
			{
				return true;
			}
			if (TryPickUpSelection(selection, released, stage, 500))
			{
				return true;
			}
			if (!CanStartFoundationRun(selection, released, stage))
			{
				return false;
			}
			// Waste-less variants deal one card per tableau: with 9 tableaus and 5 cards left, num
			// becomes 5 and only 5 cards fly out, after which TryAutoplay runs.
			if (variant == ExtraVariantE || variant == ExtraVariantD || variant == ExtraVariantL)
			{
				if (Board.ruleSet.State.NumCards <= 0)
				{
					return false;
				}
				int num = Board.tableaus.GetCount();
				if (num > Board.ruleSet.State.NumCards)
				{
					num = Board.ruleSet.State.NumCards;
				}
				gameHost.GetGestures().MoveWasteFanOut(num, 0, 1, 0.3f);
				gameHost.GetGestures().SetCompletionCallback(new MoveCallback(TryAutoplay));
				return true;
			}
			// Empty stock: these four variants consume the click and do nothing, WheelDeal spends
			// one of its CVar1 recycles, and every other variant starts the deal animation.
			if (Board.ruleSet.State.NumCards <= 0)
			{
				if (variant == VariantSpiderGrid)
				{
					return true;
				}
				if (variant == VariantSpiderBuild)
				{
					return true;
				}
				if (variant == VariantSpiderTriple)
				{
					return true;
				}
				if (variant == VariantCellsOpen)
				{
					return true;
				}
				if (variant == VariantWheelDeal)
				{
					if (Board.vars.CVar1 <= 0)
					{
						return true;
					}
					Board.vars.CVar1--;
					UpdateRuleHighlights(true);
				}
				StartDealAnimation();
				return true;
			}
			// With cards left in the stock, the method only schedules TryAutoplay after 0.6
			// seconds; the first argument passed is 3 for the listed variants and 1 for the rest.
			if (variant == DefaultGameNum || variant == VariantWheelLock || variant == VariantWheelSpread || variant == VariantWheelGrid)
			{
				QueueCallback(3, new MoveCallback(TryAutoplay), 0.6f);
			}
			else
			{
				QueueCallback(1, new MoveCallback(TryAutoplay), 0.6f);
			}
			return true;
		}

		/// <summary>
		/// This method and the nine after it only rebuild the whole variant layout, so every one of
		/// them gets exactly the rules and positions SetupVariantLayout sets.
		/// </summary>
		public void RestartGame2()
		{
			SetupVariantLayout();
		}

		public void StartNewGame()
		{
			SetupVariantLayout();
		}

		public void ReloadLayout()
		{
			SetupVariantLayout();
		}

		public void ResetBoard()
		{
			SetupVariantLayout();
		}

		public void RebuildLayout()
		{
			SetupVariantLayout();
		}

		public void RedealBoard()
		{
			SetupVariantLayout();
		}

		public void ReshuffleDeck()
		{
			SetupVariantLayout();
		}

		public void ResetGame2()
		{
			SetupVariantLayout();
		}

		public void NewDeal()
		{
			SetupVariantLayout();
		}

		public void StartVariant()
		{
			SetupVariantLayout();
		}

		/// <summary>
		/// Four variants always count as basic; includeGrid adds WheelSpread and WheelGrid.
		/// SetupVariantLayout calls it with false.
		/// </summary>
		public bool IsBasicVariant(bool includeGrid = false)
		{
			if (variant == DefaultGameNum)
			{
				return true;
			}
			if (variant == VariantWheelLock)
			{
				return true;
			}
			if (variant == VariantSpiderBuild)
			{
				return true;
			}
			if (variant == VariantWheelCycle)
			{
				return true;
			}
			if (includeGrid)
			{
				if (variant == VariantWheelSpread)
				{
					return true;
				}
				if (variant == VariantWheelGrid)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// A negative argument means use the current variant; if the current variant is also
		/// negative an internal error is reported and false is returned.
		/// </summary>
		public bool IsAllFaceUpVariant(int variantIndex = -1)
		{
			if (variantIndex < 0)
			{
				variantIndex = variant;
			}
			if (variantIndex < 0)
			{
				Log2.ReportInternalError(null);
				return false;
			}
			if (variantIndex == VariantCellsOpen)
			{
				return true;
			}
			if (variantIndex == FortyThievesIndex)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Returns true for the union of the basic and all-face-up sets plus the variants listed
		/// individually, and false for any other variant.
		/// </summary>
		public bool HasSpecialRules()
		{
			if (IsBasicVariant(false))
			{
				return true;
			}
			if (IsAllFaceUpVariant())
			{
				return true;
			}
			if (variant == VariantWheelSpread)
			{
				return true;
			}
			if (variant == VariantWheelGrid)
			{
				return true;
			}
			if (variant == ExtraVariantE)
			{
				return true;
			}
			if (variant == ExtraVariantD)
			{
				return true;
			}
			if (variant == ExtraVariantL)
			{
				return true;
			}
			if (variant == VariantWheelDeal)
			{
				return true;
			}
			if (variant == VariantSpiderTriple)
			{
				return true;
			}
			if (variant == VariantSpiderGrid)
			{
				return true;
			}
			if (variant == ColumnCount)
			{
				return true;
			}
			if (variant == ExtraVariantA)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Sets up a 5x5 grid of single-card reserve cells filled from a face-up stock, with no
		/// tableau deal (the dealt count is 0). Cell positions feed the label coordinates that
		/// PlayDealAnimation uses, so the grid must be placed before columnX, rowY and the stack
		/// origin are computed.
		/// </summary>
		public void SetupPyramidLayout()
		{
			ref SelectionRule selPickupRule = ref Board.vars.SelPickupRule;
			ref SelectionRule selDropRule = ref Board.vars.SelDropRule;
			SetCardScale(GetCardScaleOrDefault(), GetCardScaleValue());
			ClearDealHooks();
			SetUpDeck(52, 0, DealType.AllCardsFaceUp, 1f);
			SetDropCallback(new DropCallback(CanMoveToFoundation));
			SetAutoPlayCallback(new MoveCallback(CheckWinOnDeal));
			SetPickupCallback(new PickupCallback(IsTableauSlotEmpty));
			selPickupRule.DeckRule = 0;
			// Reserve pickup is enabled only for ClockIndex; CanMoveToFoundation has a matching
			// ClockIndex-only pickup attempt from the reserves.
			if (variant == ClockIndex)
			{
				selPickupRule.ReserveRule = 0;
			}
			selDropRule.ReserveRule = 0;
			Board.vars.AcesHigh = true;
			SetReserveOptions(1, false, true, true, false);
			LayoutReserves(25, 0f, 0f, layout.CardWidth * 0.1f, 0f, false, 1);
			// Reserve index is j*5+i, so j is the row and i the column. x = CardWidth*1.1*(i-2.5)
			// + 0.5*CardWidth, giving -2.25 widths for i = 0; the y factor runs from 1.5 at j = 0
			// down to -2.5 at j = 4.
			for (int i = 0; i < 5; i++)
			{
				for (int j = 0; j < 5; j++)
				{
					CardGroup cardGroup = Board.reserves.GetGroup(j * 5 + i);
					cardGroup.State.Pos.X = layout.CardWidth * 1.1f * (i - 2.5f) + layout.CardWidth * 0.5f;
					cardGroup.State.Pos.Y = GetScaledY(0) * (4 - j - 2.5f) + GetScaledY(1);
					cardGroup.ApplyLayout(0, false, 0f, 0f, 0f, 0f, false);
				}
			}
			// The stock sits right of the last cell of row 0 (reserve 4), at the height of row 2
			// (reserve 10).
			LayoutDeck(Board.reserves.GetGroup(4).State.Pos.X + layout.CardWidth * 1.3f, Board.reserves.GetGroup(10).State.Pos.Y, 1, true);
			// The row labels go left of column 0 and the column labels go past reserve 24, the
			// last cell of the grid.
			stackOriginX = Board.reserves.GetGroup(0).State.Pos.X - GetScaledX(1);
			stackOriginY = Board.reserves.GetGroup(24).State.Pos.Y - GetScaledY(3);
			for (int k = 0; k < 5; k++)
			{
				columnX[k] = Board.reserves.GetGroup(k).State.Pos.X;
			}
			for (int l = 0; l < 5; l++)
			{
				// rowY holds each row's first cell y minus an offset; PlayDealAnimation draws at
				// -rowY, so a change of sign here has to be matched there.
				rowY[l] = Board.reserves.GetGroup(l * 5).State.Pos.Y - GetScaledY(4);
			}
			AssignCardLabels();
			ShowPileSpaces();
		}

		/// <summary>
		/// Drop handler for the grid. It refuses everything while paused, then tries a pickup from
		/// place 400, a ClockIndex-only pickup from the reserves, a drop on the reserves and a drop
		/// on place 10, stopping at the first that succeeds.
		/// </summary>
		public bool CanMoveToFoundation(sbyte selection, bool released, sbyte stage)
		{
			if (Board.isPaused)
			{
				return false;
			}
			if (TryPickUpSelection(selection, released, stage, 400))
			{
				return true;
			}
			if (variant == ClockIndex && TryPickUpSelection(selection, released, stage, 600))
			{
				return true;
			}
			if (DropSelection(selection, released, stage, 600, false) > 0)
			{
				return true;
			}
			if (DropSelection(selection, released, stage, 10, false) > 0)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Pickup callback: for a reserve place code (600 to 600 plus reserve count minus 1) it
		/// allows the pickup only if that cell is empty, and for any other place it always allows
		/// it.
		/// </summary>
		public bool IsTableauSlotEmpty(short place, sbyte selection)
		{
			if (place >= 600 && place < 600 + Board.reserves.GetCount())
			{
				if (Board.reserves.GetGroup(place - 600).State.NumCards == 0)
				{
					return true;
				}
				return false;
			}
			return true;
		}

		/// <summary>
		/// Autoplay callback. It refreshes the labels after every move. With 52 cards and 25 cells,
		/// 27 left in the stock means every cell is filled, so the score is recorded and the board
		/// locked unless the tutorial is playing. It returns false on every path.
		/// </summary>
		public bool CheckWinOnDeal(int first, int second, sbyte stage)
		{
			AssignCardLabels();
			if (Board.ruleSet.State.NumCards == 27)
			{
				if (!gameHost.GetTutorial().IsPlaying())
				{
					gameHost.GetScoreboard().RecordGameScore();
					LockBoard();
				}
				return false;
			}
			return false;
		}

		/// <summary>
		/// Scores the five rows (cells 0-4, 5-9 and so on) into fanLabelsB and the five columns
		/// (0,5,10,15,20 and so on) into fanLabelsA, and returns the sum of all ten hand scores.
		/// </summary>
		public int AssignCardLabels()
		{
			int num = 0;
			int num2 = 0;
			num2 = ScoreHand(0, 1, 2, 3, 4);
			fanLabelsB[0] = new LocalizedText(num2.ToString());
			num += num2;
			num2 = ScoreHand(5, 6, 7, 8, 9);
			fanLabelsB[1] = new LocalizedText(num2.ToString());
			num += num2;
			num2 = ScoreHand(10, 11, 12, 13, 14);
			fanLabelsB[2] = new LocalizedText(num2.ToString());
			num += num2;
			num2 = ScoreHand(15, 16, 17, 18, 19);
			fanLabelsB[3] = new LocalizedText(num2.ToString());
			num += num2;
			num2 = ScoreHand(20, 21, 22, 23, 24);
			fanLabelsB[4] = new LocalizedText(num2.ToString());
			num += num2;
			num2 = ScoreHand(0, 5, 10, 15, 20);
			fanLabelsA[0] = new LocalizedText(num2.ToString());
			num += num2;
			num2 = ScoreHand(1, 6, 11, 16, 21);
			fanLabelsA[1] = new LocalizedText(num2.ToString());
			num += num2;
			num2 = ScoreHand(2, 7, 12, 17, 22);
			fanLabelsA[2] = new LocalizedText(num2.ToString());
			num += num2;
			num2 = ScoreHand(3, 8, 13, 18, 23);
			fanLabelsA[3] = new LocalizedText(num2.ToString());
			num += num2;
			num2 = ScoreHand(4, 9, 14, 19, 24);
			fanLabelsA[4] = new LocalizedText(num2.ToString());
			// The last column's score was not yet added to num, so it is added here; the total
			// therefore counts each of the ten hands once.
			return num + num2;
		}

		/// <summary>
		/// Orders by rank first and suit second, using the enum integer values.
		/// </summary>
		private int CompareRankSuit(RankSuitPair first, RankSuitPair second)
		{
			if (first.rank != second.rank)
			{
				return (int)first.rank - (int)second.rank;
			}
			return (int)first.suit - (int)second.suit;
		}

		/// <summary>
		/// Scores five reserve cells as a poker hand. The cards are copied into the shared
		/// handCards field and sorted in place, so it is not safe to run this for two hands at
		/// once. An empty cell becomes Unset rank and suit and can never complete a flush or a
		/// pair.
		/// </summary>
		public int ScoreHand(int first, int second, int third, int fourth, int fifth)
		{
			int[] array = new int[]
			{
				first,
				second,
				third,
				fourth,
				fifth
			};
			for (int i = 0; i < 5; i++)
			{
				if (Board.reserves.GetGroup(array[i]).State.NumCards == 1)
				{
					handCards[i].suit = Board.reserves.GetGroup(array[i]).GetCardAt(0).Suit2;
					handCards[i].rank = Board.reserves.GetGroup(array[i]).GetCardAt(0).Rank2;
					// Aces are promoted to AceHigh so that they sort last; the royal check and the
					// ace-to-five checks both expect the ace at index 4.
					if (handCards[i].rank == Rank.AceLow)
					{
						handCards[i].rank = Rank.AceHigh;
					}
				}
				else
				{
					handCards[i].suit = Suit.Unset;
					handCards[i].rank = Rank.Unset;
				}
			}
			Array.Sort<RankSuitPair>(handCards, new Comparison<RankSuitPair>(CompareRankSuit));
			// Royal flush scores 100. It needs sorted ranks Ten through AceHigh, all of one suit,
			// and the first card not empty.
			if (handCards[0].rank == Rank.Ten && handCards[1].rank == Rank.Jack && handCards[2].rank == Rank.Queen && handCards[3].rank == Rank.King && handCards[4].rank == Rank.AceHigh && handCards[0].suit != Suit.Unset && handCards[1].suit == handCards[0].suit && handCards[2].suit == handCards[0].suit && handCards[3].suit == handCards[0].suit && handCards[4].suit == handCards[0].suit)
			{
				return 100;
			}
			// A straight flush is five consecutive ranks by IsNextRank in one suit; the
			// ace-to-five version, with the ace sorted last, is tested separately and scores the
			// same 75.
			if (IsNextRank(handCards[0].rank, handCards[1].rank) && IsNextRank(handCards[1].rank, handCards[2].rank) && IsNextRank(handCards[2].rank, handCards[3].rank) && IsNextRank(handCards[3].rank, handCards[4].rank) && handCards[0].suit != Suit.Unset && handCards[1].suit == handCards[0].suit && handCards[2].suit == handCards[0].suit && handCards[3].suit == handCards[0].suit && handCards[4].suit == handCards[0].suit)
			{
				return 75;
			}
			if (handCards[4].rank == Rank.AceHigh && handCards[0].rank == Rank.Two && handCards[1].rank == Rank.Three && handCards[2].rank == Rank.Four && handCards[3].rank == Rank.Five && handCards[0].suit != Suit.Unset && handCards[1].suit == handCards[0].suit && handCards[2].suit == handCards[0].suit && handCards[3].suit == handCards[0].suit && handCards[4].suit == handCards[0].suit)
			{
				return 75;
			}
			// num counts every pair of cards with equal, non-Unset rank, so four of a kind gives
			// 6, a full house 3+1 = 4, three of a kind 3, two pair 2 and one pair 1. For example,
			// 7 7 7 K K gives 4 and scores 25.
			int num = 0;
			if (handCards[4].rank != Rank.Unset && handCards[4].rank == handCards[3].rank)
			{
				num++;
			}
			if (handCards[4].rank != Rank.Unset && handCards[4].rank == handCards[2].rank)
			{
				num++;
			}
			if (handCards[4].rank != Rank.Unset && handCards[4].rank == handCards[1].rank)
			{
				num++;
			}
			if (handCards[4].rank != Rank.Unset && handCards[4].rank == handCards[0].rank)
			{
				num++;
			}
			if (handCards[3].rank != Rank.Unset && handCards[3].rank == handCards[2].rank)
			{
				num++;
			}
			if (handCards[3].rank != Rank.Unset && handCards[3].rank == handCards[1].rank)
			{
				num++;
			}
			if (handCards[3].rank != Rank.Unset && handCards[3].rank == handCards[0].rank)
			{
				num++;
			}
			if (handCards[2].rank != Rank.Unset && handCards[2].rank == handCards[1].rank)
			{
				num++;
			}
			if (handCards[2].rank != Rank.Unset && handCards[2].rank == handCards[0].rank)
			{
				num++;
			}
			if (handCards[1].rank != Rank.Unset && handCards[1].rank == handCards[0].rank)
			{
				num++;
			}
			if (num == 6)
			{
				return 50;
			}
			if (num == 4)
			{
				return 25;
			}
			// The flush test comes after four of a kind and the full house, so those keep their
			// higher scores, and before the straight and three-of-a-kind tests.
			if (handCards[0].suit != Suit.Unset && handCards[1].suit == handCards[0].suit && handCards[2].suit == handCards[0].suit && handCards[3].suit == handCards[0].suit && handCards[4].suit == handCards[0].suit)
			{
				return 20;
			}
			if (IsNextRank(handCards[0].rank, handCards[1].rank) && IsNextRank(handCards[1].rank, handCards[2].rank) && IsNextRank(handCards[2].rank, handCards[3].rank) && IsNextRank(handCards[3].rank, handCards[4].rank))
			{
				return 15;
			}
			if (handCards[4].rank == Rank.AceHigh && handCards[0].rank == Rank.Two && handCards[1].rank == Rank.Three && handCards[2].rank == Rank.Four && handCards[3].rank == Rank.Five)
			{
				return 15;
			}
			if (num == 3)
			{
				return 10;
			}
			if (num == 2)
			{
				return 5;
			}
			if (num == 1)
			{
				return 2;
			}
			return 0;
		}

		/// <summary>
		/// Draws the row and column scores, and the overall score while paused, as an overlay. The
		/// matrix push and pop use the same platform check and BeginPureDrawing is paired with
		/// EndDrawing, so an early return between them would leave those states unbalanced.
		/// </summary>
		public void PlayDealAnimation()
		{
			gameHost.GetDisplay().SetScale(GetXValue(0), GetYValue(2));
			if (PlatformDetector.IsDesktopOrUnset())
			{
				boardView.SceneRenderer.PushMatrices();
			}
			float num = gameHost.GetScreens(false).PeekState().GetOverallBrightness();
			// The label tint is 80% of the current screen brightness, so the labels dim along with
			// the screen.
			float num2 = 0.8f * num;
			boardView.SceneRenderer.FlushEffect();
			gameHost.GetDisplay().BeginPureDrawing();
			for (int i = 0; i < 5; i++)
			{
				// A black, offset copy of each label is drawn first as a shadow and the tinted
				// label on top; the shadow is skipped only when the screen is wide and the
				// tutorial is playing.
				if (!IsWideScreen() || !gameHost.GetTutorial().IsPlaying())
				{
					gameHost.GetDisplay().SetTint(0f, 0f, 0f, 0.9f);
					gameHost.GetDisplay().DrawTextAligned(columnX[i] + GetXValue(2), stackOriginY + GetYValue(5), fanLabelsA[i], false);
				}
				TextRenderer display = gameHost.GetDisplay();
				ColourRGBA colour = new ColourRGBA(num2, num2, num2, 0.9f);
				display.SetTint(in colour);
				gameHost.GetDisplay().DrawTextAligned(columnX[i], stackOriginY, fanLabelsA[i], false);
			}
			for (int j = 0; j < 5; j++)
			{
				if (!IsWideScreen() || !gameHost.GetTutorial().IsPlaying())
				{
					gameHost.GetDisplay().SetTint(0f, 0f, 0f, 0.9f);
					gameHost.GetDisplay().DrawTextAligned(stackOriginX + GetXValue(2), -rowY[j] + GetYValue(5), fanLabelsB[j], false);
				}
				gameHost.GetDisplay().SetTint(num2, num2, num2, 0.9f);
				gameHost.GetDisplay().DrawTextAligned(stackOriginX, -rowY[j], fanLabelsB[j], false);
			}
			// While paused the score text is drawn with three colour channels that oscillate
			// independently; each SineOscillate result is scaled by 0.5 and shifted by 0.5, so a
			// value in -1..1 maps to 0..1 before brightness is applied.
			if (Board.isPaused)
			{
				gameHost.GetDisplay().SetScale(GetXValue(4), GetYValue(7));
				float num8 = DesktopHelper.SineOscillate(ref smoothState[0], smoothTargets[0] * boardView.FixedStepSeconds, out bool leftTime) * 0.5f + 0.5f;
				float num9 = DesktopHelper.SineOscillate(ref smoothState[1], smoothTargets[1] * boardView.FixedStepSeconds, out bool leftTime2) * 0.5f + 0.5f;
				float num10 = DesktopHelper.SineOscillate(ref smoothState[2], smoothTargets[2] * boardView.FixedStepSeconds, out bool leftTime3) * 0.5f + 0.5f;
				float xPos = stackOriginX - GetScaledX(3);
				float yPos = -rowY[2] + GetScaledY(6);
				gameHost.GetDisplay().SetTint(0f, 0f, 0f, 0.5f);
				gameHost.GetDisplay().DrawTextAligned(xPos + GetXValue(2), yPos + GetYValue(5), gameHost.GetScoreboard().GetScoreText(), false);
				gameHost.GetDisplay().SetTint(num8 * num, num9 * num, num10 * num, 0.5f);
				gameHost.GetDisplay().DrawTextAligned(xPos, yPos, gameHost.GetScoreboard().GetScoreText(), false);
			}
			gameHost.GetDisplay().EndDrawing();
			if (PlatformDetector.IsDesktopOrUnset())
			{
				boardView.SceneRenderer.PopMatrices();
			}
		}

		/// <summary>
		/// Lays out 28 two-card fans, either as a triangle of rows or, for ModeReverseDeal, in a
		/// four-row pattern. It sets up reserve and foundation groups and registers the deal, drop
		/// and autoplay callbacks, then runs TryGatherSingles once.
		/// </summary>
		public void BuildStandardLayout()
		{
			ref SelectionRule selPickupRule = ref Board.vars.SelPickupRule;
			ref SelectionRule selDropRule = ref Board.vars.SelDropRule;
			SetCardScale(GetCardScaleOrDefault(), GetCardScaleValue());
			float num = GetScaledY(0);
			float xIsOffset = GetScaledY(1);
			// num2 is the y of the top fan row, six row steps above num, so the seventh and lowest
			// row of the triangle lands on num.
			float num2 = num + xIsOffset * 6f;
			float cardW = layout.CardWidth * GetXValue(0);
			float yIsCorner = layout.CardWidth * GetXValue(1);
			ClearDealHooks();
			if (variant == AlternateGameNum)
			{
				SetUpDeck(52, 52, DealType.None, 1f);
			}
			else if (variant == AcesUpIndex)
			{
				SetUpDeck(52, 28, DealType.None, 1f);
			}
			else if (variant == ModeReverseDeal)
			{
				SetUpDeck(52, 29, DealType.None, 1f);
			}
			else
			{
				SetUpDeck(52, 29, DealType.None, 1f);
			}
			SetDealSetupCallback(new MoveCallback(TryCollectReserveCards));
			SetDropCallback(new DropCallback(TryAutoMove));
			SetAutoPlayCallback(new MoveCallback(TryGatherSingles));
			selPickupRule.ReserveRule = 8;
			selPickupRule.WasteRule = 8;
			selPickupRule.FanRule = 16;
			if (variant == ModeCellPile)
			{
				selPickupRule.DeckRule = 8;
			}
			if (variant == AlternateGameNum)
			{
				selPickupRule.TableauRule = 8;
			}
			if (variant == ModeReverseDeal)
			{
				selPickupRule.WasteRule = 16;
				selPickupRule.TableauRule = 8;
			}
			selDropRule.ReserveRule = 21;
			selDropRule.FoundationRule = 16;
			selDropRule.FanRule = 16;
			if (variant != ModeReservePile)
			{
				selDropRule.DeckRule = 21;
			}
			if (variant == ModeReverseDeal)
			{
				selDropRule.ReserveRule = 16;
				selDropRule.WasteRule = 7;
				selDropRule.DeckRule = 16;
				selDropRule.TableauRule = 16;
			}
			else
			{
				if (variant != AlternateGameNum)
				{
					selDropRule.WasteRule = 21;
				}
				if (variant == AlternateGameNum)
				{
					selDropRule.TableauRule = 21;
				}
				SetAutoPlayHandler(new AutoPlayCallback(CanPairCards));
			}
			// ModeReverseDeal and the default variant get no deck here; ModeReverseDeal places its
			// deck later, next to its fan pattern.
			if (variant == ModeCellPile)
			{
				LayoutDeck(cardW, num2, 1, true);
			}
			else if (variant == ModeReservePile)
			{
				LayoutDeck(cardW, num2, 1, false);
			}
			else if (variant == AcesUpIndex)
			{
				LayoutDeck(cardW, num2, 1, false);
			}
			else if (variant == AlternateGameNum)
			{
				LayoutDeck(cardW, num2, 1, false);
			}
			if (variant != AlternateGameNum)
			{
				LayoutWaste(cardW - layout.CardWidth * 1.2f, num2, 1, true, null, null);
			}
			if (variant != ModeReservePile)
			{
				Board.ruleSet.State.RotateReverse = true;
			}
			float num4;
			short num3 = 28;
			Board.reserves.SetCount(num3);
			// 28 reserve groups are filled with place codes 600 to 627, and the count is then
			// reset to 0 while the save count stays at 28.
			for (short i = 0; i < num3; i++)
			{
				Board.reserves.GetGroup(i).FillGroupChecked(gameHost.GetCards(), "Res", 3, 0, 1, 1, 0f, 0f, 0f, 1, CardGroup.AlignType.Stacked, 0, 0f, 0f, 0f, 0f, 0, 600 + i, 0);
			}
			Board.reserves.SetCount(0);
			Board.vars.ReservesNumGroupsForSave = num3;
			Board.fans.SetCount(num3);
			Board.vars.DontSelectFans = true;
			Board.vars.ReservePileOnly = true;
			Board.vars.ShowReserve = 1;
			// Only the non-reverse modes get the single stacked foundation at -cardW on the top
			// row; ModeReverseDeal sets up no foundation here.
			if (variant == ModeReverseDeal)
			{
				Board.vars.QuickMoveCheckType = 2;
			}
			else
			{
				Board.foundations.SetCount(1);
				Board.vars.FoundationShowSpaces = 1;
				Board.foundations.GetGroup(0).FillGroupChecked(gameHost.GetCards(), "Fnd", 52, 0, 1, 1, -cardW, num2, DepthZ, 1, CardGroup.AlignType.Stacked, 0, 0f, 0f, 0f, 0f, 0, 10, 0);
				Board.foundations.GetGroup(0).State.RenderSpaceIfEmpty = true;
				SetFoundationRank(Rank.Zero);
				SetFoundationSpaces(-1, false);
				Board.vars.QuickMoveCheckType = 3;
				Board.vars.DontSelectFoundations = true;
			}
			short num5 = 0;
			num4 = num2;
			short num6 = 1;
			if (variant == ModeReverseDeal)
			{
				// array gives each fan's column in half-card steps and array2 its row; x =
				// yIsCorner*(value-9), so 9 is centred and 3 lies 6 steps left. The rows hold 3,
				// 6, 9 and 10 fans, 28 in total.
				float[] array = new float[]
				{
					3f,
					9f,
					15f,
					2f,
					4f,
					8f,
					10f,
					14f,
					16f,
					1f,
					3f,
					5f,
					7f,
					9f,
					11f,
					13f,
					15f,
					17f,
					0f,
					2f,
					4f,
					6f,
					8f,
					10f,
					12f,
					14f,
					16f,
					18f
				};
				float[] array2 = new float[]
				{
					0f,
					0f,
					0f,
					1f,
					1f,
					1f,
					1f,
					1f,
					1f,
					2f,
					2f,
					2f,
					2f,
					2f,
					2f,
					2f,
					2f,
					2f,
					3f,
					3f,
					3f,
					3f,
					3f,
					3f,
					3f,
					3f,
					3f,
					3f
				};
				for (int j = 0; j < 28; j++)
				{
					CardGroup cardGroup = Board.fans.GetGroup(j);
					cardGroup.State.Pos.X = yIsCorner * (array[j] - 9f);
					cardGroup.State.Pos.Y = num2 - array2[j] * xIsOffset;
					cardGroup.State.Pos.Z = DepthZ;
					cardGroup.FillGroupChecked(gameHost.GetCards(), "Fan " + j.ToString(), 2, 0, 1, 1, cardGroup.State.Pos.X, cardGroup.State.Pos.Y, cardGroup.State.Pos.Z, 1, CardGroup.AlignType.Stacked, 0, 0f, DragShadowX, 0f, DragShadowY, 0, 300 + j, 0);
					cardGroup.State.RenderSpaceIfEmpty = false;
				}
				LayoutDeck(yIsCorner * -GetXValue(2), GetScaledY(2), 1, false);
				LayoutWaste(yIsCorner * GetXValue(2), GetScaledY(2), 1, true, null, null);
				Board.vars.RankWrapped = true;
			}
			else
			{
				// Triangle layout: row n holds n fans for n = 1 to 7, and 1+2+...+7 = 28 fills
				// every fan. x = yIsCorner*(k - n/2 + 1/2) centres each row, so a row of three
				// sits at -1, 0 and +1 steps; y drops by one step per row.
				while (num5 < 28)
				{
					for (short num7 = 0; num7 < num6; num7++)
					{
						CardGroup cardGroup2 = Board.fans.GetGroup(num5 + num7);
						cardGroup2.State.Pos.X = -(-yIsCorner * num7 + num6 / 2f * yIsCorner - yIsCorner / 2f);
						cardGroup2.State.Pos.Y = num4;
						cardGroup2.State.Pos.Z = DepthZ;
						cardGroup2.FillGroupChecked(gameHost.GetCards(), "Fan " + (num5 + num7).ToString(), 2, 0, 1, 1, cardGroup2.State.Pos.X, cardGroup2.State.Pos.Y, cardGroup2.State.Pos.Z, 1, CardGroup.AlignType.Stacked, 0, 0f, DragShadowX, 0f, DragShadowY, 0, 300 + num5 + num7, 0);
						cardGroup2.State.RenderSpaceIfEmpty = false;
					}
					num5 += num6;
					num6++;
					num4 -= xIsOffset;
				}
			}
			if (variant == AlternateGameNum)
			{
				Board.ruleSet.State.RenderSpaceIfEmpty = false;
				Board.vars.RemoveDeckAfterDeal = true;
				// AlternateGameNum adds 8 tableaus, 1.2 card heights below fan 27, the last fan
				// laid out.
				LayoutTableaus(8, 0f, Board.fans.GetGroup(27).State.Pos.Y - layout.CardHeight * 1.2f, Geometry.GapXLarge, true, 4);
			}
			if (IsReserveMode())
			{
				Board.vars.CVar1 = 2;
			}
			UpdateRuleHighlights(true);
			TryGatherSingles(0, 0, 0);
			ShowPileSpaces();
		}

		/// <summary>
		/// Deal-setup callback that sets where each dealt card goes. It acts only while dealing,
		/// with a non-empty deal and a deck holding at least as many cards as the deal.
		/// </summary>
		public bool TryCollectReserveCards(int first, int second, sbyte stage)
		{
			Deal deal = Board.deal;
			if (!Board.isDealing || deal.Cards.Length <= 0)
			{
				return false;
			}
			if (Board.ruleSet.State.NumCards < deal.Cards.Length)
			{
				return false;
			}
			int num;
			int tableauIndex = 0;
			for (num = 0; num < deal.Cards.Length; num++)
			{
				// The first 28 cards go one to each fan. For AlternateGameNum the rest are dealt
				// round-robin over the tableaus: with 8 tableaus card 28 goes to 200, card 35 to
				// 207 and card 36 wraps back to 200. All other variants send the rest to place
				// 500.
				if (num < 28)
				{
					deal.Place[num] = 300 + num;
				}
				else if (variant == AlternateGameNum)
				{
					deal.Place[num] = 200 + tableauIndex;
					tableauIndex++;
					if (tableauIndex >= Board.tableaus.GetCount())
					{
						tableauIndex = 0;
					}
				}
				else
				{
					deal.Place[num] = 500;
				}
				if (variant == ModeReverseDeal)
				{
					// In ModeReverseDeal cards 0-17 go face down; in its layout those are the fans
					// of rows 0-2 (3+6+9 = 18), leaving the 10 fans of row 3 face up.
					if (num < 18)
					{
						deal.Cards.GetCard(num).FaceUp = false;
					}
					else
					{
						deal.Cards.GetCard(num).FaceUp = true;
					}
				}
				else
				{
					deal.Cards.GetCard(num).FaceUp = true;
				}
			}
			return true;
		}

		/// <summary>
		/// Moves a lone king from its source when the drop is released. It returns true on every
		/// path, so the result does not tell whether a move happened.
		/// </summary>
		public bool TryAutoMoveKing(sbyte selection)
		{
			if (variant == ModeReverseDeal)
			{
				return true;
			}
			int num = -1;
			int num2 = -1;
			bool flag = false;
			bool flag2 = false;
			bool flag3 = false;
			bool flag4 = false;
			if (GetPickupCount(selection) != 1)
			{
				return true;
			}
			Suit suit;
			Rank rank;
			TryGetCardFace(0, out suit, out rank, false, selection);
			if (rank != Rank.King)
			{
				return true;
			}
			// The source is worked out from the pickup place: 500 and 400 directly, a tableau for
			// AlternateGameNum (200 plus index), otherwise a reserve (600 plus index). Any other
			// place ends the method with nothing moved.
			if (GetPickupPlace(selection) == 500)
			{
				flag2 = true;
			}
			else if (GetPickupPlace(selection) == 400)
			{
				flag3 = true;
			}
			else
			{
				if (variant == AlternateGameNum)
				{
					num2 = GetPickupPlace(selection) - 200;
					if (num2 >= 0 && num2 < Board.tableaus.GetCount())
					{
						flag4 = true;
					}
				}
				if (!flag4)
				{
					num = GetPickupPlace(selection) - 600;
					if (num >= 0 && num < Board.reserves.GetCount())
					{
						flag = true;
					}
					else
					{
						return true;
					}
				}
			}
			if (variant == AcesUpIndex & flag3)
			{
				return true;
			}
			// Only selection values of 0 or below go on to move the card.
			if (selection > 0)
			{
				return true;
			}
			// The drop is completed before the gesture starts, and TryGatherSingles runs once the
			// animated move finishes.
			CompleteDrop();
			if (flag)
			{
				gameHost.GetGestures().MoveReserveToColumn(1, num, 0, 0.5f);
			}
			else if (flag4)
			{
				gameHost.GetGestures().MoveWasteToTableau(1, num2, 0, 0.5f, true);
			}
			else if (flag2)
			{
				gameHost.GetGestures().MoveStockToReserve(1, 0, 0.5f);
			}
			else if (flag3)
			{
				gameHost.GetGestures().MoveWasteToTableauStack(1, 0, 0.5f);
			}
			gameHost.GetGestures().SetCompletionCallback(new MoveCallback(TryGatherSingles));
			return true;
		}
	}
}
