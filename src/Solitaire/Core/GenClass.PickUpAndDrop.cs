/*
 * Moves cards between the board's piles in response to clicks and drags, deals cards to piles,
 * centres pile layouts and tests for full foundations. TryHandleClick tries a pickup on press and
 * a drop on release. A pickup picks a rule code by the clicked group set, measures the card range,
 * checks the run and, in mode 0, moves those cards into Board.selection and shrinks the source. A
 * drop checks the held cards, or in mode 2 the recorded pickup details, against the target's top
 * card or empty-space rule and appends them. A place is a group-set base plus an index, so tableau
 * 3 is 203 and foundation 0 is 10.
 */
using App;
using CardsCore;
using Microsoft.Xna.Framework;
using System;
using System.Collections.Generic;

namespace Solitaire.Core
{
	public partial class GenClass
	{
		/// <summary>
		/// Finds the bounding box of the groups' positions, widened by card offsets (group position
		/// plus FixedPos2) for non-stacked groups reached in the else branch. It then subtracts the
		/// box midpoint from every group position on the chosen axes, so the set ends up centred on
		/// the origin. Example: groups at X 100 and 300 give midX 200 and become -100 and 100. With
		/// relayout, each group recomputes its card layout after moving.
		/// </summary>
		public void CenterGroups(List<CardsCore.CardGroup> groups, bool centerX, bool centerY, bool relayout)
		{
			if (groups == null || groups.Count <= 0)
			{
				Log2.Error("No groups.");
				return;
			}
			float minX = 0f;
			float maxX = 0f;
			float minY = 0f;
			float maxY = 0f;
			for (int i = 0; i < groups.Count; i++)
			{
				// A null entry stops the method before the shift loop runs, so no group is moved.
				if (groups[i] == null)
				{
					Log2.Error("No group " + i + " (" + groups.Count + ").");
					return;
				}
				// Taken by ref so that the shift below writes into the group's own state rather
				// than a copy.
				ref CardsCore.CardGroup.Vars vars = ref groups[i].State;
				if (i == 0)
				{
					minX = vars.Pos.X;
					maxX = minX;
					minY = vars.Pos.Y;
					maxY = minY;
				}
				else
				{
					if (vars.Pos.X < minX)
						minX = vars.Pos.X;
					if (vars.Pos.X > maxX)
						maxX = vars.Pos.X;
					if (vars.Pos.Y < minY)
						minY = vars.Pos.Y;
					if (vars.Pos.Y > maxY)
						maxY = vars.Pos.Y;
					if (vars.Align != CardsCore.CardGroup.AlignType.Stacked)
					{
						for (int j = 0; j < vars.NumCards; j++)
						{
							CardsCore.Card card = groups[i].GetCardAt(j);
							if (card != null)
							{
								float cardX = vars.Pos.X + card.FixedPos2.X;
								float cardY = vars.Pos.Y + card.FixedPos2.Y;
							    if (cardX < minX)
									minX = cardX;
								if (cardX > maxX)
										maxX = cardX;
								if (cardY < minY)
									minY = cardY;
								if (cardY > maxY)
											maxY = cardY;
							}
						}
					}
				}
			}
			// Midpoint of the box; for minX 100 and maxX 300 this is 100 + 200 / 2 = 200.
			float midX = minX + (maxX - minX) / 2f;
			float midY = minY + (maxY - minY) / 2f;
			for (int k = 0; k < groups.Count; k++)
			{
				ref CardsCore.CardGroup.Vars groupVars = ref groups[k].State;
				if (centerX)
				{
					groupVars.Pos.X -= midX;
				}
				if (centerY)
				{
					groupVars.Pos.Y -= midY;
				}
				if (relayout)
				{
					groups[k].ApplyLayout(0, false, 0, 0, 0, 0, false);
				}
			}
		}
		/// <summary>
		/// The three wrappers ignore their arguments and only choose the deal direction and the
		/// face-up override.
		/// </summary>
		public bool DealTableauForward(int start, int end, sbyte option)
		{
			return DealTableau(false, false);
		}
		public bool DealTableauBackward(int start, int end, sbyte option)
		{
			return DealTableau(true, false);
		}
		public bool DealTableauBackwardAllFaceUp(int start, int end, sbyte option)
		{
			return DealTableau(true, true);
		}
		/// <summary>
		/// Writes a target place for each card of Board.deal into deal.Place and sets each card's
		/// face; it does not move any cards. Fails if no deal is in progress, the deal is empty, or
		/// the deck holds fewer cards than the deal. Returns true once every place is assigned.
		/// </summary>
		public bool DealTableau(bool backwards, bool allFaceUp)
		{
			int i;
			int startIndex = 0;
			int column = 0;
			int nextColumn = 1;
			Deal deal = Board.deal;
			DeckPile deck = Board.ruleSet;
			if (!Board.isDealing || deal.Cards.Length <= 0)
				return false;
			if (deck.State.NumCards < deal.Cards.Length)
				return false;
			// The first card goes face up to place 10 (foundation 0), and tableau dealing starts
			// from the second card.
			if (deal.FirstCardToFoundation)
			{
				deal.Place[0] = 10;
				deal.Cards.GetCard(0).FaceUp = true;
				startIndex = 1;
			}
			// Backward dealing starts at the last column; nextColumn is where the next Klondike
			// pass begins.
			if (backwards)
			{
				column = Board.tableaus.GetCount() - 1;
				nextColumn = Board.tableaus.GetCount() - 2;
			}
			for (i = startIndex; i < deal.Cards.Length; i++)
			{
				deal.Place[i] = (short)(200 + column);
				// The non-short-circuit | evaluates both sides; either one makes the card face up.
				if (deal.Type == DealType.AllCardsFaceUp | allFaceUp)
				{
					deal.Cards.GetCard(i).FaceUp = true;
				}
				else
				{
					deal.Cards.GetCard(i).FaceUp = false;
				}
				if (backwards)
				{
					column--;
					if (column < 0)
					{
						// Non-Klondike deals wrap to the last column and cycle over all columns.
						// Klondike instead restarts each pass one column further in, giving a
						// triangle: with 7 columns, backward passes cover 6..0, then 5..0, and so
						// on.
						if (deal.Type != DealType.Klondike)
						{
							column = Board.tableaus.GetCount() - 1;
						}
						else
						{
							column = nextColumn;
							nextColumn--;
						}
					}
				}
				else
				{
					column++;
					if (column >= Board.tableaus.GetCount())
					{
						// Forward Klondike example with 7 tableaus: cards 0-6 go to 200-206; the
						// wrap sets column to 1 and nextColumn to 2, so cards 7-12 go to 201-206,
						// then 202-206, and so on. That totals 7+6+5+4+3+2+1 = 28 cards.
						if (deal.Type != DealType.Klondike)
						{
							column = 0;
						}
						else
						{
							column = nextColumn;
							nextColumn++;
						}
					}
				}
			}
			return true;
		}
		/// <summary>
		/// Assigns the deal's cards to fans in turn, places 300 + fan. With 3 fans, cards 0-5 get
		/// 300, 301, 302, 300, 301, 302. The preconditions match DealTableau, and faces follow only
		/// the deal type.
		/// </summary>
		public bool DealRoundRobin(int start, int end, sbyte option)
		{
			int fan = 0;
			Deal deal = Board.deal;
			if (!Board.isDealing || deal.Cards.Length <= 0)
				return false;
			if (Board.ruleSet.State.NumCards < deal.Cards.Length)
				return false;
			for (int i = 0; i < deal.Cards.Length; i++)
			{
				deal.Place[i] = (short)(300 + fan);
				if (deal.Type == DealType.AllCardsFaceUp)
				{
					deal.Cards.GetCard(i).FaceUp = true;
				}
				else
				{
					deal.Cards.GetCard(i).FaceUp = false;
				}
				fan++;
				if (fan >= Board.fans.GetCount())
				{
					fan = 0;
				}
			}
			return true;
		}
		/// <summary>
		/// A press can only start a pickup and a release can only start a drop, because each path
		/// rejects the other pressed state. A drop result of 1 (refused, drag completed) or 2
		/// (dropped) counts as handled.
		/// </summary>
		public bool TryHandleClick(sbyte button, bool pressed, sbyte mode, short groupSet)
		{
			if (TryPickUpSelection(button, pressed, mode, groupSet))
			{
				return true;
			}
			if (DropSelection(button, pressed, mode, groupSet, false) > 0)
			{
				return true;
			}
			return false;
		}
		/// <summary>
		/// Starts dragging cards from the pile under ClickTarget. Mode 0 performs the pickup. Any
		/// other mode only records the range in Board.selection.pickedUp and returns whether the
		/// run obeys the pickup rule. In mode 0, an invalid run still returns true after recording
		/// the details, but nothing is moved.
		/// </summary>
		public bool TryPickUpSelection(sbyte button, bool pressed, sbyte mode, short groupSet)
		{
			if (IsLocked2)
				return false;
			ref SelectionRule rule = ref Board.vars.SelPickupRule;
			bool valid;
			int ruleCode;
			sbyte runType = (sbyte)-1;
			// The details are reset before the guards below, so a rejected call leaves them empty.
			// DropSelection's mode 2 then sees FromGroupSet 0 and refuses.
			Board.selection.pickedUp = new SelectionPickedUpDetails();
			ref SelectionPickedUpDetails details = ref Board.selection.pickedUp;
			// Nothing can be picked up while cards are already held or on a release.
			if (Board.selection.cardGroup.State.NumCards > 0 || !pressed)
				return false;
			if (ClickTarget < 0)
				return false;
			if (groupSet == 0)
				return false;
			switch (groupSet)
			{
				case 100:
					ruleCode = rule.CellRule;
					break;
				case 10:
					ruleCode = rule.FoundationRule;
					break;
				case 200:
					ruleCode = rule.TableauRule;
					break;
				case 300:
					ruleCode = rule.FanRule;
					break;
				case 400:
					ruleCode = rule.DeckRule;
					break;
				case 500:
					ruleCode = rule.WasteRule;
					break;
				case 600:
					ruleCode = rule.ReserveRule;
					break;
				default:
					Log2.Error("Selection pickup not implemented [" + groupSet + "]");
					return false;
			}
			// Rule code 16 forbids picking up from this kind of group.
			if (ruleCode == 16)
				return false;
			CardsCore.CardGroup group = null;
			CardsCore.Cards.Suit suit;
			CardsCore.Cards.Rank rank;
			CardsCore.CardGroup.AlignType align;
			AutoPlayState selection;
			if (groupSet == 200)
			{
				// Tableau, fan and reserve pickups take everything from the clicked card index
				// (DragTargetPlace) to the top. The tableau and fan versions refuse if that card
				// is face down.
				short tableauNum = (short)(ClickTarget - 200);
				if (tableauNum < 0 || tableauNum >= Board.tableaus.GetCount() || DragTargetPlace < 0)
					return false;
				details.FromGroupNum = tableauNum;
				group = Board.tableaus.GetGroup(tableauNum);
				details.StartIndex = DragTargetPlace;
				details.EndIndex = group.State.NumCards;
				details.NumCards = (short)(details.EndIndex - details.StartIndex);
				if (!group.IsValidIndex(details.StartIndex) || !group.GetCardSafe(details.StartIndex).FaceUp2)
					return false;
				// With this setting, clicking anywhere in a stacked tableau takes the whole pile
				// from index 0.
				if (Board.vars.SelectionSelectsEntireTableauStack && Board.tableaus.GetGroup(tableauNum).State.Align == CardsCore.CardGroup.AlignType.Stacked)
				{
					details.StartIndex = 0;
					details.NumCards = (short)(details.EndIndex - details.StartIndex);
				}
			}
			else if (groupSet == 300)
			{
				short fanNum = (short)(ClickTarget - 300);
				if (fanNum < 0 || fanNum >= Board.fans.GetCount() || DragTargetPlace < 0)
					return false;
				details.FromGroupNum = fanNum;
				group = Board.fans.GetGroup(fanNum);
				details.StartIndex = DragTargetPlace;
				details.EndIndex = group.State.NumCards;
				details.NumCards = (short)(details.EndIndex - details.StartIndex);
				if (!group.IsValidIndex(details.StartIndex) || !group.GetCardSafe(details.StartIndex).FaceUp2)
					return false;
			}
			else if (groupSet == 100)
			{
				short cellNum = (short)(ClickTarget - 100);
				if (cellNum < 0 || cellNum >= Board.cells.GetCount())
					return false;
				details.FromGroupNum = cellNum;
				group = Board.cells.GetGroup(cellNum);
				// A cell range is index 0 to 1, but NumCards is the cell's count. An empty cell
				// gives 0 and is rejected below.
				details.StartIndex = 0;
				details.EndIndex = 1;
				details.NumCards = group.State.NumCards;
			}
			else if (groupSet == 10)
			{
				short foundationNum = (short)(ClickTarget - 10);
				if (foundationNum < 0 || foundationNum >= Board.foundations.GetCount())
					return false;
				details.FromGroupNum = foundationNum;
				group = Board.foundations.GetGroup(foundationNum);
				if (group.State.NumCards < 1)
					return false;
				// Foundation, waste and deck pickups take only the top card.
				details.StartIndex = (short)(group.State.NumCards - 1);
				details.EndIndex = group.State.NumCards;
				details.NumCards = 1;
			}
			else if (groupSet == 500)
			{
				if (ClickTarget != 500)
					return false;
				details.FromGroupNum = 0;
				group = Board.rules;
				if (group.State.NumCards < 1)
					return false;
				details.StartIndex = (short)(group.State.NumCards - 1);
				details.EndIndex = group.State.NumCards;
				details.NumCards = 1;
			}
			else if (groupSet == 400)
			{
				if (ClickTarget != 400)
					return false;
				details.FromGroupNum = 0;
				group = Board.ruleSet;
				if (group.State.NumCards < 1)
					return false;
				details.StartIndex = (short)(group.State.NumCards - 1);
				details.EndIndex = group.State.NumCards;
				details.NumCards = 1;
			}
			else if (groupSet == 600)
			{
				short reserveNum = (short)(ClickTarget - 600);
				if (reserveNum < 0 || reserveNum >= Board.reserves.GetCount() || DragTargetPlace < 0)
					return false;
				details.FromGroupNum = reserveNum;
				group = Board.reserves.GetGroup(reserveNum);
				if (group.State.NumCards < 1)
					return false;
				details.StartIndex = DragTargetPlace;
				details.EndIndex = group.State.NumCards;
				details.NumCards = (short)(details.EndIndex - details.StartIndex);
			}
			if (group == null)
				return false;
			if (details.NumCards <= 0)
				return false;
			details.FromGroupSet = groupSet;
			// Rule 8 allows only single cards. A multi-card pickup is refused in query modes, and
			// in mode 0 the click is consumed without picking anything up.
			if (ruleCode == 8 && details.NumCards > 1)
			{
				if (mode != 0)
				{
					return false;
				}
				return true;
			}
			if (!group.IsValidIndex(details.StartIndex))
			{
				Log2.Error("First card in selection does not exist.");
				return false;
			}
			// suit and rank track the previous card of the run as the loop below walks up it.
			GetCardFace(group.GetCardSafe(details.StartIndex), Board.vars.AcesHigh, out suit, out rank);
			valid = true;
			// Rules 14 and 21 let external callbacks decide. Rule 21 is consulted here only for a
			// single card; longer runs are checked pair by pair in the loop.
			if (ruleCode == 14 && AutoplayContext.actionHandler1 != null)
			{
				valid = AutoplayContext.actionHandler1(ClickTarget, ClickTarget, false, suit, rank, mode);
			}
			if (ruleCode == 21 && details.NumCards == 1 && AutoplayContext.autoPlayCallback != null)
			{
				valid = AutoplayContext.autoPlayCallback(ClickTarget, false, suit, rank, null, null, mode);
			}
			// Each pair of neighbouring cards must satisfy the rule. A failure sets valid false
			// and jumps i to EndIndex to end the loop. Rule 1: IsPreviousRank and opposite colour.
			// Rule 2: IsPreviousRank and same suit. Rule 3: IsPreviousRank and same colour. Rule
			// 4: either rank step and same suit. Rule 5: IsPreviousRank and different suit. Rule
			// 6: IsPreviousRank alone. Rule 7: either rank step. Other codes skip the check.
			for (short i = (short)(details.StartIndex + 1); i < details.EndIndex; i++)
			{
				if (!group.IsValidIndex(i))
				{
					Log2.Error("Card " + i + " in selection does not exist.");
					return false;
				}
				CardsCore.Cards.Suit nextSuit;
				CardsCore.Cards.Rank nextRank;
				GetCardFace(group.GetCardSafe(i), Board.vars.AcesHigh, out nextSuit, out nextRank);
				if (ruleCode == 1)
				{
					if (IsPreviousRank(rank, nextRank) && !IsSameColour(suit, nextSuit))
					{
						suit = nextSuit;
						rank = nextRank;
					}
					else
					{
						valid = false;
						i = details.EndIndex;
					}
				}
				else if (ruleCode == 2)
				{
					if (IsPreviousRank(rank, nextRank) && suit == nextSuit)
					{
						suit = nextSuit;
						rank = nextRank;
					}
					else
					{
						valid = false;
						i = details.EndIndex;
					}
				}
				else if (ruleCode == 4)
				{
					if (IsPreviousRank(rank, nextRank) || IsNextRank(rank, nextRank))
					{
						if (suit == nextSuit)
						{
							suit = nextSuit;
							rank = nextRank;
							continue;
						}
					}
					valid = false;
					i = details.EndIndex;
				}
				else if (ruleCode == 3)
				{
					if (IsPreviousRank(rank, nextRank) && IsSameColour(suit, nextSuit))
					{
						suit = nextSuit;
						rank = nextRank;
					}
					else
					{
						valid = false;
						i = details.EndIndex;
					}
				}
				else if (ruleCode == 5)
				{
					if (IsPreviousRank(rank, nextRank) && suit != nextSuit)
					{
						suit = nextSuit;
						rank = nextRank;
					}
					else
					{
						valid = false;
						i = details.EndIndex;
					}
				}
				else if (ruleCode == 6)
				{
					if (IsPreviousRank(rank, nextRank))
					{
						suit = nextSuit;
						rank = nextRank;
					}
					else
					{
						valid = false;
						i = details.EndIndex;
					}
				}
				else if (ruleCode == 7)
				{
					if (IsNextRank(rank, nextRank) || IsPreviousRank(rank, nextRank))
					{
						suit = nextSuit;
						rank = nextRank;
					}
					else
					{
						valid = false;
						i = details.EndIndex;
					}
				}
				else if (ruleCode == 9)
				{
					// runType is fixed by the first pair: 0 for an IsPreviousRank same-suit run, 1
					// for equal ranks. Later pairs must keep the same kind. Example: 7, 7, 6 fails
					// at the third card, because runType is already 1.
					if (runType == -1 || runType == 0)
					{
						if (IsPreviousRank(rank, nextRank) && suit == nextSuit)
						{
							suit = nextSuit;
							rank = nextRank;
							runType = 0;
							continue;
						}
					}
					if (runType == -1 || runType == 1)
					{
						if (rank == nextRank)
						{
							suit = nextSuit;
							rank = nextRank;
							runType = 1;
							continue;
						}
					}
					valid = false;
					i = details.EndIndex;
				}
				else if (ruleCode == 21 && AutoplayContext.autoPlayCallback != null)
				{
					if (AutoplayContext.autoPlayCallback(ClickTarget, false, suit, rank, nextSuit, nextRank, mode))
					{
						suit = nextSuit;
						rank = nextRank;
					}
					else
					{
						valid = false;
						i = details.EndIndex;
					}
				}
			}
			// The snapshot of the picked cards is recorded even for invalid runs, so query modes
			// can report what would be taken.
			details.FromPlace = ClickTarget;
			details.TinyCards = new CardsCore.Card.Tiny[details.EndIndex - details.StartIndex];
			for (short cardIndex = details.StartIndex; cardIndex < details.EndIndex; cardIndex++)
			{
				details.TinyCards[cardIndex - details.StartIndex] = CardsCore.Cards.ToTiny(group.GetCardSafe(cardIndex));
			}
			if (mode != 0)
			{
				return valid;
			}
			if (!valid)
			{
				return true;
			}
			// Only a valid pickup in mode 0 reaches this point and actually moves cards.
			SetSelection(group);
			align = CardsCore.CardGroup.AlignType.VertFromTop;
			if (Board.vars.SelectionSelectsEntireTableauStack && ClickTarget >= 200 && ClickTarget < 200 + Board.tableaus.GetCount() && Board.tableaus.GetGroup(ClickTarget - 200).State.Align == CardsCore.CardGroup.AlignType.Stacked)
			{
				align = CardsCore.CardGroup.AlignType.Stacked;
			}
			selection = Board.selection;
			// The selection group is sized to NumCards and placed at the pointer minus the grab
			// offset, so the cards keep their position relative to the cursor.
			selection.cardGroup.FillGroup(cardFactory, "Sel", details.NumCards, details.NumCards, true, true, PointerPosition.X - GrabOffsetX, PointerPosition.Y - GrabOffsetY, PointerOffsetZ, true, align, 0, 0f, DragShadowX, 0f, DragShadowY, false, 801, 0);
			selection.fromWhere = ClickTarget;
			for (short cardIndex = details.StartIndex; cardIndex < details.EndIndex; cardIndex++)
			{
				Card target = selection.cardGroup.GetCardAt(cardIndex - details.StartIndex);
				Card source = group.GetCardSafe(cardIndex);
				// Each selected card is copied from the source and shown face up in the dragged
				// group.
				CardsCore.Cards.SyncCard(target, in source, false, true);
				selection.cardGroup.GetCardAt(cardIndex - details.StartIndex).FaceUp2 = true;
			}
			selection.cardGroup.RefreshAndLayout(true);
			// Dropping the count removes the top NumCards cards. For tableau, fan, reserve,
			// foundation, waste and deck the range ends at the group's count, so the selected
			// cards are exactly its top cards.
			group.State.NumCards = (short)(group.State.NumCards - details.NumCards);
			group.RefreshAndLayout(true);
			ValidateBoardState();
			RefreshPendingCandidates();
			return true;
		}
		/// <summary>
		/// Tries to put the held selection onto the group under ClickTarget. Returns 0 when not
		/// handled, or in query modes when the drop is illegal. In query modes 1 means the drop is
		/// allowed. In mode 0, 1 means the drop was refused and CompleteDrop ended the drag, and 2
		/// means the cards were added to the target. Mode 2 checks a drop using pickedUp details
		/// while nothing is held.
		/// </summary>
		public sbyte DropSelection(int button, bool pressed, sbyte mode, int groupSet, bool skipDragCheck = false)
		{
			if (pressed)
			{
				return 0;
			}
			if (groupSet == 0)
			{
				return 0;
			}
			if (mode != 2 && Board.selection.cardGroup.State.NumCards <= 0)
			{
				return 0;
			}
			if (mode == 2)
			{
				// Mode 2 needs a recorded pickup and an empty held group, because its card data
				// comes from the source pile.
				if (Board.selection.pickedUp.FromGroupSet <= 0 || Board.selection.pickedUp.NumCards <= 0)
				{
					return 0;
				}
				if (Board.selection.cardGroup.State.NumCards > 0)
				{
					Log2.Error("Selection should be empty.");
					return 0;
				}
			}
			CardsCore.CardGroup target;
			short ruleCode;
			int cardCount;
			CardsCore.Cards.Suit suit;
			CardsCore.Cards.Rank rank;
			short fromPlace;
			CardsCore.Cards.Suit topSuit;
			CardsCore.Cards.Rank topRank;
			bool isEmpty, canDrop;
			CardsCore.CardGroup tableau, fan, cell, foundation, reserve;
			WastePile waste;
			DeckPile deck;
			// For a real mouse drop, the target is taken from the active drag link (group base +
			// index). With no active link the drag is completed and the drop ignored. A nonzero
			// ActionLock, a playing tutorial or skipDragCheck keeps the incoming ClickTarget.
			if (mode == 0 && !skipDragCheck && ActionLock == 0 && !gameHost.GetTutorial().IsPlaying())
			{
				if (ActiveDragIndex >= 0)
				{
					CardLocation2 link = DragLinks[ActiveDragIndex];
					ClickTarget = (short)(link.group + link.index);
				}
				else
				{
					CompleteDrop();
					return 0;
				}
			}
			ref SelectionRule rule = ref Board.vars.SelDropRule;
			target = null;
			switch (groupSet)
			{
				case 100:
					ruleCode = rule.CellRule;
					break;
				case 10:
					ruleCode = rule.FoundationRule;
					break;
				case 200:
					ruleCode = rule.TableauRule;
					break;
				case 300:
					ruleCode = rule.FanRule;
					break;
				case 600:
					ruleCode = rule.ReserveRule;
					break;
				case 500:
					ruleCode = rule.WasteRule;
					break;
				case 400:
					ruleCode = rule.DeckRule;
					break;
				default:
					Log2.Error("Selection drop not implemented [" + groupSet + "]");
					return 0;
			}
			// Rule code 16 forbids dropping onto this kind of group.
			if (ruleCode == 16)
			{
				return 0;
			}
			if (mode != 2)
			{
				cardCount = Board.selection.cardGroup.State.NumCards;
				// The bottom card of the held run (index 0) is the one that must fit on the
				// target.
				GetCardFace(Board.selection.cardGroup.GetCardAt(0), Board.vars.AcesHigh, out suit, out rank);
				fromPlace = Board.selection.fromWhere;
			}
			else
			{
				cardCount = Board.selection.pickedUp.NumCards;
				// In mode 2 the card is read from the source pile at the recorded start index, and
				// AceLow is promoted to AceHigh when aces are high.
				CardsCore.CardGroup sourceGroup = GetGroup(Board.selection.pickedUp.FromGroupSet, Board.selection.pickedUp.FromGroupNum);
				if (sourceGroup == null)
				{
					return 0;
				}
				CardsCore.Card firstCard = sourceGroup.GetCardChecked(Board.selection.pickedUp.StartIndex, true);
				if (firstCard == null)
				{
					return 0;
				}
				suit = firstCard.Suit2;
				rank = firstCard.Rank2;
				if (rank == CardsCore.Cards.Rank.AceLow && Board.vars.AcesHigh)
				{
					rank = CardsCore.Cards.Rank.AceHigh;
				}
				fromPlace = Board.selection.pickedUp.FromPlace;
			}
			topSuit = CardsCore.Cards.Suit.Unset;
			topRank = CardsCore.Cards.Rank.Unset;
			isEmpty = false;
			canDrop = false;
			tableau = null;
			fan = null;
			cell = null;
			foundation = null;
			reserve = null;
			waste = null;
			deck = null;
			if (groupSet == 200)
			{
				int tableauNum = ClickTarget - 200;
				if (tableauNum < 0 || tableauNum >= Board.tableaus.GetCount())
				{
					return 0;
				}
				tableau = Board.tableaus.GetGroup(tableauNum);
				target = tableau;
				if (tableau.State.NumCards <= 0)
				{
					isEmpty = true;
				}
				else
				{
					GetCardFace(tableau.GetCardAt(tableau.State.NumCards - 1), Board.vars.AcesHigh, out topSuit, out topRank);
				}
			}
			else if (groupSet == 300)
			{
				int fanNum = ClickTarget - 300;
				if (fanNum < 0 || fanNum >= Board.fans.GetCount())
				{
					return 0;
				}
				fan = Board.fans.GetGroup(fanNum);
				target = fan;
				if (fan.State.NumCards <= 0)
				{
					isEmpty = true;
				}
				else
				{
					GetCardFace(fan.GetCardAt(fan.State.NumCards - 1), Board.vars.AcesHigh, out topSuit, out topRank);
				}
			}
			else if (groupSet == 100)
			{
				int cellNum = ClickTarget - 100;
				if (cellNum < 0 || cellNum >= Board.cells.GetCount())
				{
					return 0;
				}
				// Cells take exactly one card, and only into an empty cell.
				if (cardCount != 1)
				{
					if (mode != 0)
					{
						return 0;
					}
					CompleteDrop();
					return 1;
				}
				cell = Board.cells.GetGroup(cellNum);
				target = cell;
				if (cell.State.NumCards <= 0)
				{
					isEmpty = true;
				}
				else
				{
					if (mode != 0)
					{
						return 0;
					}
					CompleteDrop();
					return 1;
				}
			}
			else if (groupSet == 10)
			{
				int foundationNum = ClickTarget - 10;
				if (foundationNum < 0 || foundationNum >= Board.foundations.GetCount())
				{
					return 0;
				}
				// Foundations take single cards unless variant equals ActiveMode.
				if (cardCount != 1 && variant != ActiveMode)
				{
					if (mode != 0)
					{
						return 0;
					}
					CompleteDrop();
					return 1;
				}
				foundation = Board.foundations.GetGroup(foundationNum);
				target = foundation;
				if (foundation.State.NumCards <= 0)
				{
					isEmpty = true;
				}
				else
				{
					GetCardFace(foundation.GetCardAt(foundation.State.NumCards - 1), Board.vars.AcesHigh, out topSuit, out topRank);
				}
			}
			else if (groupSet == 600)
			{
				int reserveNum = ClickTarget - 600;
				if (reserveNum < 0 || reserveNum >= Board.reserves.GetCount())
				{
					return 0;
				}
				reserve = Board.reserves.GetGroup(reserveNum);
				target = reserve;
				// With ReserveMustBeEmpty an occupied reserve refuses every drop.
				if (Board.vars.ReserveMustBeEmpty && reserve.State.NumCards > 0)
				{
					if (mode != 0)
					{
						return 0;
					}
					CompleteDrop();
					return 1;
				}
				if (reserve.State.NumCards <= 0)
				{
					isEmpty = true;
				}
				else
				{
					GetCardFace(reserve.GetCardAt(reserve.State.NumCards - 1), Board.vars.AcesHigh, out topSuit, out topRank);
				}
			}
			else if (groupSet == 500)
			{
				if (ClickTarget != 500)
				{
					return 0;
				}
				waste = Board.rules;
				target = waste;
				if (waste.State.NumCards <= 0)
				{
					isEmpty = true;
				}
				else
				{
					GetCardFace(waste.GetCardAt(waste.State.NumCards - 1), Board.vars.AcesHigh, out topSuit, out topRank);
				}
			}
			else if (groupSet == 400)
			{
				if (ClickTarget != 400)
				{
					return 0;
				}
				deck = Board.ruleSet;
				target = deck;
				if (deck.State.NumCards <= 0)
				{
					isEmpty = true;
				}
				else
				{
					GetCardFace(deck.GetCardAt(deck.State.NumCards - 1), Board.vars.AcesHigh, out topSuit, out topRank);
				}
			}
			// A non-empty target whose top card reads as Unset is treated as not a target.
			if (topSuit == CardsCore.Cards.Suit.Unset && !isEmpty)
			{
				return 0;
			}
			if (isEmpty)
			{
				if (groupSet == 10)
				{
					// Empty foundation rules. 7 accepts anything, 10-12 need the foundation base
					// rank, and 14 asks the callback. Rule 13 splits foundations into two halves
					// of four.
					if (ruleCode == 7)
					{
						canDrop = true;
					}
					else if (ruleCode == 10 || ruleCode == 11 || ruleCode == 12)
					{
						if (rank != Board.vars.FoundationRank)
						{
							if (mode != 0)
							{
								return 0;
							}
							CompleteDrop();
							return 1;
						}
						canDrop = true;
					}
					else if (ruleCode == 14)
					{
						if (AutoplayContext.actionHandler1 != null)
						{
							canDrop = AutoplayContext.actionHandler1(ClickTarget, fromPlace, true, suit, rank, mode);
						}
					}
					else if (ruleCode == 13)
					{
						int foundationIndex = ClickTarget - 10;
						if (foundationIndex < 0 || foundationIndex >= Board.foundations.GetCount())
						{
							if (mode != 0)
							{
								return 0;
							}
							CompleteDrop();
							return 1;
						}
						// Rule 13: foundations 0-3 start with AceLow and 4 onwards with King. A
						// suit may start only once per half, so a second hearts ace onto
						// foundation 2 is refused if foundation 0 or 1 or 3 already starts with
						// hearts.
						if (foundationIndex < 4 && rank != CardsCore.Cards.Rank.AceLow)
						{
							if (mode != 0)
							{
								return 0;
							}
							CompleteDrop();
							return 1;
						}
						if (foundationIndex >= 4 && rank != CardsCore.Cards.Rank.King)
						{
							if (mode != 0)
							{
								return 0;
							}
							CompleteDrop();
							return 1;
						}
						canDrop = true;
						int firstIndex = 0;
						if (foundationIndex >= 4)
						{
							firstIndex = 4;
						}
						for (int i = firstIndex; i < firstIndex + 4; i++)
						{
							if (i != foundationIndex && Board.foundations.GetGroup(i).GetNumCards() > 0 && Board.foundations.GetGroup(i).GetCardAt(0).Suit2 == suit)
							{
								if (mode != 0)
								{
									return 0;
								}
								CompleteDrop();
								return 1;
							}
						}
					}
				}
				else if (groupSet == 200 || groupSet == 300)
				{
					// Empty tableau or fan space rules. 17: kings only. 18: the rank one below the
					// foundation base, with an ace base meaning King. 19: nothing. 8: single
					// cards. 20: tableau callback. Any other code: anything.
					if (groupSet == 200 && rule.TableauSpaceRule == 17 || groupSet == 300 && rule.FanSpaceRule == 17)
					{
						if (rank == CardsCore.Cards.Rank.King)
						{
							canDrop = true;
						}
					}
					else if (groupSet == 200 && rule.TableauSpaceRule == 18 || groupSet == 300 && rule.FanSpaceRule == 18)
					{
						CardsCore.Cards.Rank targetRank;
						if (Board.vars.FoundationRank == CardsCore.Cards.Rank.AceHigh || Board.vars.FoundationRank == CardsCore.Cards.Rank.AceLow)
						{
							targetRank = CardsCore.Cards.Rank.King;
						}
						else
						{
							// The rank whose enum value is one below FoundationRank. An AceHigh
							// moving card is compared as AceLow.
							targetRank = (CardsCore.Cards.Rank)((int)Board.vars.FoundationRank - 1);
						}
						CardsCore.Cards.Rank cardRank = rank;
						if (cardRank == CardsCore.Cards.Rank.AceHigh)
						{
							cardRank = CardsCore.Cards.Rank.AceLow;
						}
						if (cardRank == targetRank)
						{
							canDrop = true;
						}
					}
					else if ((groupSet != 200 || rule.TableauSpaceRule != 19) && (groupSet != 300 || rule.FanSpaceRule != 19))
					{
						if (groupSet == 200 && rule.TableauSpaceRule == 8 || groupSet == 300 && rule.FanSpaceRule == 8)
						{
							if (cardCount == 1)
							{
								canDrop = true;
							}
						}
						else if (groupSet == 200 && rule.TableauSpaceRule == 20)
						{
							if (AutoplayContext.actionHandler2 != null)
							{
								canDrop = AutoplayContext.actionHandler2(ClickTarget, fromPlace, true, suit, rank, mode);
							}
							else
							{
								canDrop = false;
							}
						}
						else
						{
							canDrop = true;
						}
					}
				}
				else if (groupSet == 600)
				{
					canDrop = true;
				}
				else if (groupSet == 500)
				{
					if (rule.WasteSpaceRule != 19)
					{
						canDrop = true;
					}
				}
				else if (groupSet == 400)
				{
					canDrop = true;
				}
				else if (ruleCode == 15)
				{
					canDrop = true;
				}
				else if (ruleCode == 0)
				{
					canDrop = true;
				}
				else if (ruleCode == 8 && cardCount == 1)
				{
					canDrop = true;
				}
			}
			else if (ruleCode == 1 || ruleCode == 2 || ruleCode == 4 || ruleCode == 3 || ruleCode == 5 || ruleCode == 6 || ruleCode == 7 || ruleCode == 9)
			{
				if (MatchesSelectionRule(ruleCode, topRank, topSuit, rank, suit, true))
				{
					canDrop = true;
				}
			}
			else if (ruleCode == 10 || ruleCode == 11 || ruleCode == 12 || ruleCode == 13 || ruleCode == 14)
			{
				// Foundation-building rules. 10: IsNextRank and same suit. 12: IsNextRank and
				// different colour. 11: falls to the final branch, IsNextRank of any suit. 13: the
				// first four foundations go by IsNextRank and the rest by IsPreviousRank, both
				// same suit.
				if (ruleCode == 10)
				{
					if (IsNextRank(topRank, rank) && suit == topSuit)
					{
						canDrop = true;
					}
				}
				else if (ruleCode == 12)
				{
					if (IsNextRank(topRank, rank) && !IsSameColour(suit, topSuit))
					{
						canDrop = true;
					}
				}
				else if (ruleCode == 13)
				{
					if (ClickTarget - 10 < 4)
					{
						if (IsNextRank(topRank, rank) && suit == topSuit)
						{
							canDrop = true;
						}
					}
					else if (IsPreviousRank(topRank, rank) && suit == topSuit)
					{
						canDrop = true;
					}
				}
				else if (ruleCode == 14)
				{
					if (AutoplayContext.actionHandler1 != null)
					{
						canDrop = AutoplayContext.actionHandler1(ClickTarget, fromPlace, true, suit, rank, mode);
					}
				}
				else if (IsNextRank(topRank, rank))
				{
					canDrop = true;
				}
			}
			else if (ruleCode == 21)
			{
				if (AutoplayContext.autoPlayCallback != null && AutoplayContext.autoPlayCallback(ClickTarget, true, topSuit, topRank, suit, rank, mode))
				{
					canDrop = true;
				}
			}
			else if (ruleCode == 0)
			{
				canDrop = true;
			}
			// In this variant, cards picked up from place 600 (reserve 0) may not go onto any
			// tableau.
			if (variant == IdleMode && ClickTarget >= 200 && ClickTarget < 200 + Board.tableaus.GetCount() && fromPlace == 600)
			{
				canDrop = false;
			}
			// A drop that would exceed the target's capacity is refused. A capacity of zero or
			// less is logged and the drop allowed.
			if (canDrop && target != null && target.GetNumCards() + cardCount > target.GetMaxCardsChecked())
			{
				if (target.GetMaxCardsChecked() > 0)
				{
					canDrop = false;
				}
				else
				{
					Log2.Error("Group's (" + target.GetGroupName() + ") max cards num is " + target.GetMaxCardsChecked() + ", allowing drop.");
				}
			}
			// The pickup callback can veto an otherwise legal drop; in mode 0 that ends the drag
			// like any refusal.
			if (canDrop && AutoplayContext.pickupCallback != null && !AutoplayContext.pickupCallback(ClickTarget, mode))
			{
				if (mode != 0)
				{
					return 0;
				}
				CompleteDrop();
				return 1;
			}
			if (canDrop)
			{
				if (mode != 0)
				{
					return 1;
				}
				AutoPlayState selection = Board.selection;
				// Cards are appended in held order, so the bottom of the run lands directly on the
				// target's old top card.
				if (groupSet == 200 && tableau != null)
				{
					for (int i = 0; i < selection.cardGroup.State.NumCards; i++)
					{
						tableau.AddCard(selection.cardGroup.GetCardAt(i), false, true, true);
					}
				}
				else if (groupSet == 300 && fan != null)
				{
					for (int i = 0; i < selection.cardGroup.State.NumCards; i++)
					{
						fan.AddCard(selection.cardGroup.GetCardAt(i), false, true, true);
					}
				}
				else if (groupSet == 100 && cell != null)
				{
					for (int i = 0; i < selection.cardGroup.State.NumCards; i++)
					{
						cell.AddCard(selection.cardGroup.GetCardAt(i), false, true, true);
					}
				}
				else if (groupSet == 10 && foundation != null)
				{
					// A foundation already at capacity ends the drag without moving cards but
					// still returns 1.
					if (foundation.State.NumCards >= foundation.GetMaxCardsChecked())
					{
						CompleteDrop();
						return 1;
					}
					for (int i = 0; i < selection.cardGroup.State.NumCards; i++)
					{
						foundation.AddCard(selection.cardGroup.GetCardAt(i), false, true, true);
					}
				}
				else if (groupSet == 600 && reserve != null)
				{
					for (int i = 0; i < selection.cardGroup.State.NumCards; i++)
					{
						reserve.AddCard(selection.cardGroup.GetCardAt(i), false, true, true);
					}
				}
				else if (groupSet == 500 && waste != null)
				{
					for (int i = 0; i < selection.cardGroup.State.NumCards; i++)
					{
						waste.AddCard(selection.cardGroup.GetCardAt(i), false, true, true);
					}
				}
				else if (groupSet == 400 && deck != null)
				{
					for (int i = 0; i < selection.cardGroup.State.NumCards; i++)
					{
						deck.AddCard(selection.cardGroup.GetCardAt(i), false, true, true);
					}
				}
				// The held group is emptied before validation so the moved cards are not counted
				// in two places.
				selection.cardGroup.State.NumCards = 0;
				ValidateBoardState();
				CancelDrag();
				return 2;
			}
			if (mode != 0)
			{
				return 0;
			}
			CompleteDrop();
			return 1;
		}
		/// <summary>
		/// Tests one card against a target's top card for sequence rules 0-9. 9 accepts an
		/// IsPreviousRank same-suit card or an equal rank, because &amp;&amp; binds before ||.
		/// Other codes return false, logging only when logUnsupported is set.
		/// </summary>
		public bool MatchesSelectionRule(short rule, CardsCore.Cards.Rank topRank, CardsCore.Cards.Suit topSuit, CardsCore.Cards.Rank rank, CardsCore.Cards.Suit suit, bool logUnsupported = true)
		{
			switch (rule)
			{
				case 1:
					if (IsPreviousRank(topRank, rank) && !IsSameColour(topSuit, suit))
					{
						return true;
					}
					break;
				case 2:
					if (IsPreviousRank(topRank, rank) && topSuit == suit)
					{
						return true;
					}
					break;
				case 4:
					if (IsPreviousRank(topRank, rank) || IsNextRank(topRank, rank))
					{
						if (topSuit == suit)
						{
							return true;
						}
					}
					break;
				case 3:
					if (IsPreviousRank(topRank, rank) && IsSameColour(topSuit, suit))
					{
						return true;
					}
					break;
				case 5:
					if (IsPreviousRank(topRank, rank) && topSuit != suit)
					{
						return true;
					}
					break;
				case 6:
					if (IsPreviousRank(topRank, rank))
					{
						return true;
					}
					break;
				case 7:
					if (IsPreviousRank(topRank, rank) || IsNextRank(topRank, rank))
					{
						return true;
					}
					break;
				case 9:
					if (IsPreviousRank(topRank, rank) && topSuit == suit || topRank == rank)
					{
						return true;
					}
					break;
				case 0:
					return true;
				default:
					if (logUnsupported)
					{
						Log2.Error("Not supported for rule: " + rule);
					}
					break;
			}
			return false;
		}
		/// <summary>
		/// Uses the cards' raw Rank2 and Suit2 rather than GetCardFace. Null cards are reported and
		/// count as no match.
		/// </summary>
		public bool MatchesSelectionRuleForCards(short rule, CardsCore.Card topCard, CardsCore.Card card, bool logUnsupported = true)
		{
			if (topCard == null || card == null)
			{
				Log2.ReportIncorrectParameters(null);
				return false;
			}
			return MatchesSelectionRule(rule, topCard.Rank2, topCard.Suit2, card.Rank2, card.Suit2, logUnsupported);
		}
		/// <summary>
		/// True when every foundation holds exactly its capacity, using 13 when the capacity is
		/// below 1. With no foundations, the result is true.
		/// </summary>
		public bool AllGroupsFilled()
		{
			bool allFilled = true;
			for (int i = 0; i < Board.foundations.GetCount(); i++)
			{
				CardsCore.CardGroup group = Board.foundations.GetGroup(i);
				int required;
				if (group.GetMaxCardsChecked() < 1)
				{
					required = 13;
				}
				else
				{
					required = group.GetMaxCardsChecked();
				}
				if (group.State.NumCards != required)
				{
					allFilled = false;
				}
			}
			return allFilled;
		}
	}
}
