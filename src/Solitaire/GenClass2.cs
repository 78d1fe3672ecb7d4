/*
 * Autoplays cards onto the foundations and keeps a snapshot-based undo/redo history for the board
 * in `Board`. `TryAutoplay` scans the source piles in a fixed order and hands the first eligible
 * card to `TryPlaceOnFoundation`, which either starts one animated move or defers while cards are
 * animating. Each queued move or flip registers a `MoveCallback`, so autoplay continues one card
 * per pass rather than in a loop. `PushUndoState` flattens every group into a `GenUndoDetails`
 * through `CaptureUndoDetails`, and `UndoOrRedo` rebuilds a `GameState` from one with
 * `RestoreUndoState` and copies it into `Board`. `undoHistory` and `currentUndoIndex` are shared
 * by all undo members; an index of -1 means there is no snapshot yet.
 */
using System;
using CardsCore;
using Microsoft.Xna.Framework;

namespace Solitaire
{
	namespace Core
	{
		public partial class GenClass
		{
			/// <summary>
			/// Makes at most one autoplay move per call, and stops at the first pile that yields a
			/// placement or a deferral. The parameters only match the `MoveCallback` signature and
			/// are not read. A queued move carries `stackedQuickplayCB` with it, which is how the
			/// next pass gets triggered.
			/// </summary>
			public bool TryAutoplay(int whereFrom, int whereNum, sbyte rowCol)
			{
				// Reads the current game's options; the autoplay level stored here drives every
				// branch below.
				Hud.UserOptionsManager.GameOptions gOpts = gameHost.GetUserOptions(false).GetCurrentGameOptions().GameOptions;
				short highest;
				Cards.Suit cSuit = Cards.Suit.Unset;
				Cards.Rank cRank = Cards.Rank.Unset;
				// By default the continuation is this method itself. When
				// `AutoplayContext.moveCallback4` is set, it replaces this method and receives
				// every queued move and flip.
				MoveCallback stackedQuickplayCB = new MoveCallback(TryAutoplay);

				// Nothing is moved while the board is paused.
				if (Board.isPaused)
					return false;
				if (AutoplayContext.moveCallback4 != null)
					stackedQuickplayCB = AutoplayContext.moveCallback4;
				// A face-down top card on a tableau or fan is flipped first, and this pass ends.
				// The flip carries the callback, so placement resumes after the flip.
				if (!EnsureTableausFaceUp(stackedQuickplayCB))
					return false;
				if (!EnsureFansFaceUp(stackedQuickplayCB))
					return false;
				// When `AllGroupsFilled` reports true, the board is locked and no placement is
				// attempted.
				if (AllGroupsFilled())
				{
					LockBoard();
					return false;
				}

				// `info.SuitFlags` is indexed by autoplay level and tells which levels this
				// variant supports.
				FullGameInfo info = games[variant];
				bool bad = false;

				// Levels outside 0..3 are logged and treated as bad. The value is zeroed here so
				// that the `SuitFlags` lookup below stays in range.
				if (gOpts.AutoplayLevel < 0 || gOpts.AutoplayLevel >= 4)
				{
					App.Log2.Error("Bad autoplay level " + gOpts.AutoplayLevel.ToString() + ".");
					bad = true;
					gOpts.AutoplayLevel = 0;
				}
				// A nonzero level that the variant does not support is also bad.
				if (gOpts.AutoplayLevel != 0 && !info.SuitFlags[gOpts.AutoplayLevel])
				{
					App.Log2.Error("Bad autoplay setting " + gOpts.AutoplayLevel.ToString() + ".");
					bad = true;
				}
				// Falls back to the lowest supported level from 1 to 3, or to 0 when none is
				// supported. For example, flags {_, false, true, true} pick level 2.
				if (bad)
				{
					gOpts.AutoplayLevel = 0;
					if (info.SuitFlags[1])
						gOpts.AutoplayLevel = 1;
					else if (info.SuitFlags[2])
						gOpts.AutoplayLevel = 2;
					else if (info.SuitFlags[3])
						gOpts.AutoplayLevel = 3;
				}
				// Level 0 disables autoplay.
				if (gOpts.AutoplayLevel == 0)
				{
					return false;
				}

				// At level 3, `highest` is -2. `TryPlaceOnFoundation` then skips its rank limit,
				// because that limit applies only when `highest >= 0`. Lower levels allow only
				// ranks one or two above the lowest foundation top.
				if (gOpts.AutoplayLevel == 3)
					highest = -2;
				else
					highest = ComputeFoundationTarget();

				// Level 2 and above checks cells first. A cell's card is read at index 0, while
				// other piles use the top card.
				if (gOpts.AutoplayLevel >= 2)
				{
					for (int i = 0; i < Board.cells.GetCount(); ++i)
					{
						if (Board.cells.GetGroup(i).State.NumCards > 0)
						{
							// Each source passes its group tag to `TryPlaceOnFoundation`: 100 for
							// cells, 200 for tableaus, 300 for fans, 400 for the deck, 500 for the
							// waste and 600 for reserves. These are the same bases that
							// `CaptureUndoDetails` uses, and they select which gesture performs
							// the move.
							GetCardFace(Board.cells.GetGroup(i).GetCardAt(0), Board.vars.AcesHigh, out cSuit, out cRank);
							if (TryPlaceOnFoundation(100, cSuit, cRank, highest, i, 0, stackedQuickplayCB))
								return false;
						}
					}
				}
				// Level 1 and above covers the tableau tops and then the fan tops.
				if (gOpts.AutoplayLevel >= 1)
				{
					if (TryAutoplayTableaus(highest, 0, stackedQuickplayCB))
						return false;
					for (int i = 0; i < Board.fans.GetCount(); ++i)
					{
						CardsCore.CardGroup fan = Board.fans.GetGroup(i);
						if (fan.State.NumCards > 0)
						{
							GetCardFace(fan.GetCardAt(fan.State.NumCards - 1), Board.vars.AcesHigh, out cSuit, out cRank);
							if (TryPlaceOnFoundation(300, cSuit, cRank, highest, i, 0, stackedQuickplayCB))
								return false;
						}
					}
				}
				// Level 2 and above also tries the waste top, then a face-up deck top, then the
				// reserves.
				if (gOpts.AutoplayLevel >= 2)
				{
					if (Board.vars.ShowWaste && TryAutoplayWaste(highest, 0, stackedQuickplayCB))
						return false;
					if (Board.vars.ShowDeck && Board.vars.ShowDeck && Board.ruleSet.State.NumCards > 0 && Board.ruleSet.GetCardAt(Board.ruleSet.State.NumCards - 1).FaceUp2)
					{
						DeckPile deck = Board.ruleSet;
						GetCardFace(deck.GetCardAt(deck.State.NumCards - 1), Board.vars.AcesHigh, out cSuit, out cRank);
						if (TryPlaceOnFoundation(400, cSuit, cRank, highest, 0, 0, stackedQuickplayCB))
							return false;
					}
					// Reserves are the last source, so this pass returns here whatever
					// `TryAutoplayReserves` reports.
					if (Board.vars.ShowReserve > 0)
					{
						TryAutoplayReserves(highest, 0, stackedQuickplayCB);
						return false;
					}
				}
				return false;
			}

			/// <summary>
			/// Returns the rank value below which every foundation has already built.
			/// `TryPlaceOnFoundation` uses it to limit autoplay to ranks just above it. The value
			/// starts at `FoundationRank + ColumnCount2`, and each nonempty foundation lowers it to
			/// its top rank when that rank is smaller.
			/// </summary>
			public short ComputeFoundationTarget()
			{
				short highest;
				short bottom;
				short highestBeforeNextRank;

				// Sets the floor used when an empty foundation's "one below the base rank" would
				// fall under the lowest rank. The floor and its cut-off depend on whether aces
				// rank high.
				if (Board.vars.AcesHigh)
				{
					bottom = CallbackCode;
					highestBeforeNextRank = 2;
				}
				else
				{
					bottom = KingRank;
					highestBeforeNextRank = 1;
				}
				// Start value, used when there are no foundations.
				highest = (short)((short)Board.vars.FoundationRank + ColumnCount2);
				for (short i = 0; i < Board.foundations.GetCount(); i++)
				{
					CardsCore.CardGroup cGrp = Board.foundations.GetGroup(i);
					if (cGrp.State.NumCards > 0)
					{
						Cards.Suit cSuit;
						Cards.Rank cRank;
						GetCardFace(cGrp.GetCardAt(cGrp.State.NumCards - 1), Board.vars.AcesHigh, out cSuit, out cRank);
						// A top rank below the base rank means the foundation has wrapped past the
						// king. `KingRank` is added so that it still compares as higher. For
						// example, with a base of 11 a top rank of 2 counts as 2 + `KingRank`.
						if ((int)cRank < (int)Board.vars.FoundationRank)
							cRank = (Cards.Rank)((int)cRank + KingRank);
						// Keeps the minimum. For example, foundation tops 4 and 6 give 4.
						if ((short)cRank < highest)
							highest = (short)cRank;
					}
					else
					{
						// An empty foundation sets the target to one below the base rank. If that
						// falls under the cut-off, it wraps to `bottom`.
						highest = (short)((short)Board.vars.FoundationRank - 1);
						if (highest < highestBeforeNextRank)
							highest = bottom;
					}
				}
				return highest;
			}

			/// <summary>
			/// Offers each nonempty tableau's top card to `TryPlaceOnFoundation` with tag 200 and
			/// the tableau index. It returns true on the first move or deferral.
			/// </summary>
			public bool TryAutoplayTableaus(short highest, sbyte blank, MoveCallback stackedQuickplayCB)
			{
				for (int i = 0; i < Board.tableaus.GetCount(); ++i)
				{
					CardsCore.CardGroup cell = Board.tableaus.GetGroup(i);
					if (cell.State.NumCards > 0)
					{
						Cards.Suit cSuit;
						Cards.Rank cRank;
						GetCardFace(cell.GetCardAt(cell.State.NumCards - 1), Board.vars.AcesHigh, out cSuit, out cRank);
						if (TryPlaceOnFoundation(200, cSuit, cRank, highest, i, blank, stackedQuickplayCB))
							return true;
					}
				}
				return false;
			}

			/// <summary>
			/// Same scan over reserves with tag 600. It skips a reserve whose top card is face
			/// down.
			/// </summary>
			public bool TryAutoplayReserves(short highest, sbyte blank, MoveCallback stackedQuickplayCB)
			{
				for (int i = 0; i < Board.reserves.GetCount(); ++i)
				{
					CardsCore.CardGroup cells = Board.reserves.GetGroup(i);
					if (cells.State.NumCards > 0 && cells.GetCardAt(cells.State.NumCards - 1).FaceUp2)
					{
						Cards.Suit cSuit;
						Cards.Rank cRank;
						GetCardFace(cells.GetCardAt(cells.State.NumCards - 1), Board.vars.AcesHigh, out cSuit, out cRank);
						if (TryPlaceOnFoundation(600, cSuit, cRank, highest, i, blank, stackedQuickplayCB))
							return true;
					}
				}
				return false;
			}

			/// <summary>
			/// Offers the waste top, when it is shown and face up, with tag 500. `whereFrom` is 0
			/// because there is a single waste pile.
			/// </summary>
			public bool TryAutoplayWaste(short highest, sbyte blank, MoveCallback stackedQuickplayCB)
			{
				if (Board.vars.ShowWaste && Board.rules.State.NumCards > 0 && Board.rules.GetCardAt(Board.rules.State.NumCards - 1).FaceUp2)
				{
					WastePile cGrp = Board.rules;
					Cards.Suit cSuit;
					Cards.Rank cRank;
					GetCardFace(cGrp.GetCardAt(cGrp.State.NumCards - 1), Board.vars.AcesHigh, out cSuit, out cRank);
					TryPlaceOnFoundation(500, cSuit, cRank, highest, 0, 0, stackedQuickplayCB);
					return false;
				}
				return false;
			}

			/// <summary>
			/// Finds the first foundation that accepts the given card and starts the matching
			/// animated move. It returns true when a move started, when the move was only probed
			/// (`blank &gt; 0`), or when the call was deferred behind a running animation. It
			/// returns false when nothing accepts the card. `whereId` is the source tag and
			/// `whereFrom` is the index within that source.
			/// </summary>
			public bool TryPlaceOnFoundation(int whereId, Cards.Suit suit, Cards.Rank rank, short highest, int whereFrom, sbyte blank, MoveCallback stackedQuickplayCB)
			{
				Hud.UserOptionsManager.GameOptions gOpts = gameHost.GetUserOptions(false).GetCurrentGameOptions().GameOptions;
				float stepTime = 0.3f;

				// While cards are animating, no move is made; the callback is attached so that
				// autoplay runs again later. The completion slot is used if it is free, otherwise
				// the foundation slot. If both are taken, the deferral is logged and fails.
				if (cardFactory.IsAnimating())
				{
					if (!cardFactory.HasDefaultAnimationCallback())
					{
						gameHost.GetGestures().SetCompletionCallback(stackedQuickplayCB);
					}
					else if (!cardFactory.HasDefaultAnimationEndHandler())
					{
						gameHost.GetGestures().SetFoundationCallback(stackedQuickplayCB);
					}
					else
					{
						App.Log2.Error("Could not set autoplay callback");
						return false;
					}
					return true;
				}

				// A nonpositive tag or a negative suit or rank is rejected.
				if (whereId <= 0 || (int)suit < 0 || (int)rank < 0)
					return false;
				// Below level 3, only the next two ranks above `highest` may go up. For example,
				// with `highest` 4, only ranks 5 and 6 pass.
				if (gOpts.AutoplayLevel < 3 && highest >= 0)
				{
					Cards.Rank fnext = (Cards.Rank)(highest + 1);
					Cards.Rank fnext2 = (Cards.Rank)(highest + 2);
					// Ranks past the top value wrap by subtracting `KingRank`, so that a target
					// just below the top still admits the lowest ranks. The top value is
					// `CallbackCode` when aces rank high and `KingRank` otherwise.
					if (Board.vars.AcesHigh)
					{
						if ((int)fnext > CallbackCode)
							fnext = (Cards.Rank)((int)fnext - KingRank);
						if ((int)fnext2 > CallbackCode)
							fnext2 = (Cards.Rank)((int)fnext2 - KingRank);
					}
					else
					{
						if ((int)fnext > KingRank)
							fnext = (Cards.Rank)((int)fnext - KingRank);
						if ((int)fnext2 > KingRank)
							fnext2 = (Cards.Rank)((int)fnext2 - KingRank);
					}
					if (rank != fnext && rank != fnext2)
						return false;
				}
				// Foundations are tried in index order, and the first that accepts the card gets
				// it.
				for (int i = 0; i < Board.foundations.GetCount(); ++i)
				{
					CardsCore.CardGroup fan = Board.foundations.GetGroup(i);
					bool bl = false;
					// A foundation holding `KingRank` cards or more is passed over, and so is an
					// empty one unless the empty-foundation branch below accepts the card.
					if (fan.State.NumCards > 0 && fan.State.NumCards < KingRank)
					{
						Cards.Rank newRank;
						Cards.Rank newHighRank;
						Cards.Suit ps;
						Cards.Rank pr;
						GetCardFace(fan.GetCardAt(fan.State.NumCards - 1), Board.vars.AcesHigh, out ps, out pr);
						// `newRank` is the rank the foundation top must show to build upward,
						// wrapped below the lowest rank.
						newRank = (Cards.Rank)((int)rank - 1);
						if (Board.vars.AcesHigh && (int)newRank < 2)
							newRank = Cards.Rank.AceHigh;
						if (!Board.vars.AcesHigh && (int)newRank < 1)
							newRank = Cards.Rank.King;
						// `newHighRank` is the rank the top must show to build downward, wrapped
						// above the top rank.
						newHighRank = (Cards.Rank)((int)rank + 1);
						if (Board.vars.AcesHigh && (int)newHighRank > CallbackCode)
							newHighRank = Cards.Rank.Two;
						if (!Board.vars.AcesHigh && (int)newHighRank > KingRank)
							newHighRank = Cards.Rank.AceLow;
						// The drop rule selects the match: `AlternateFoundationRule` needs rank
						// only, `FoundationBase` needs rank and suit, and `ColumnCount2` needs
						// rank and opposite colour. `KingRank` builds up by suit on foundations
						// 0..3 and down by suit on the rest, and `CallbackCode` defers to
						// `actionHandler1`.
						if (Board.vars.SelDropRule.FoundationRule == AlternateFoundationRule)
						{
							if (pr == newRank)
								bl = true;
						}
						else if (Board.vars.SelDropRule.FoundationRule == FoundationBase)
						{
							if (pr == newRank && ps == suit)
								bl = true;
						}
						else if (Board.vars.SelDropRule.FoundationRule == ColumnCount2)
						{
							if (pr == newRank && !IsSameColour(ps, suit))
								bl = true;
						}
						else if (Board.vars.SelDropRule.FoundationRule == KingRank)
						{
							if (i < 4) // first four foundations
							{
								if (pr == newRank && ps == suit)
									bl = true;
							}
							else
							{
								if (pr == newHighRank && ps == suit)
									bl = true;
							}
						}
						else if (Board.vars.SelDropRule.FoundationRule == CallbackCode && AutoplayContext.actionHandler1 != null)
						{
							// The handler receives the foundation tag (`FoundationBase` + index)
							// and the source tag plus index. For example, tableau 3 gives 203.
							bl = AutoplayContext.actionHandler1((short)(FoundationBase + i), (short)(whereId + whereFrom), true, suit, rank, blank);
						}
					}
					else if (fan.State.NumCards < KingRank)
					{
						// Under the `KingRank` rule, foundations 0..3 open with an ace and the
						// others open with a king.
						if (Board.vars.SelDropRule.FoundationRule == KingRank)
						{
							int len = 0;
							// `len` is the first index of the four-foundation block to check for
							// the same suit.
							if (i < 4 && rank == Cards.Rank.AceLow)
							{
								bl = true;
								len = 0;
							}
							if (i >= 4 && rank == Cards.Rank.King)
							{
								bl = true;
								len = 4;
							}
							// An empty foundation is refused if another foundation in the same
							// block already starts with this suit, so each suit appears only once
							// per block.
							if (bl)
							{
								for (int j = len; j < len + 4; j++)
								{
									if (j != i && Board.foundations.GetGroup(j).GetNumCards() > 0 && Board.foundations.GetGroup(j).GetCardAt(0).Suit2 == suit)
										bl = false;
								}
							}
						}
						else if (rank == Board.vars.FoundationRank)
						{
							// Under other rules, an empty foundation takes only the variant's base
							// rank.
							bl = true;
						}
					}
					// With `blank > 0`, the check is a probe: it reports that a move is possible
					// without starting one.
					if (bl && blank > 0)
						return true;
					if (!bl)
						continue;

					// Each tag starts its own gesture, a one-card move over 0.3 seconds from
					// `whereFrom` to foundation `i`. The callback is then attached so that
					// autoplay continues after the move.
					if (whereId == 100)
					{
						gameHost.GetGestures().MoveReserveToTableau(1, whereFrom, i, stepTime);
						gameHost.GetGestures().SetCompletionCallback(stackedQuickplayCB);
					}
					else if (whereId == 200)
					{
						gameHost.GetGestures().MoveWasteToTableau(1, whereFrom, i, stepTime, true);
						gameHost.GetGestures().SetCompletionCallback(stackedQuickplayCB);
					}
					else if (whereId == 300)
					{
						gameHost.GetGestures().MoveTableauToColumn(1, whereFrom, i, stepTime, default(bool?));
						gameHost.GetGestures().SetCompletionCallback(stackedQuickplayCB);
					}
					else if (whereId == 500)
					{
						gameHost.GetGestures().MoveStockToReserve(1, i, stepTime);
						gameHost.GetGestures().SetCompletionCallback(stackedQuickplayCB);
					}
					else if (whereId == 400)
					{
						gameHost.GetGestures().MoveWasteToTableauStack(1, i, stepTime);
						gameHost.GetGestures().SetCompletionCallback(stackedQuickplayCB);
					}
					else if (whereId == 600)
					{
						gameHost.GetGestures().MoveReserveToColumn(1, whereFrom, i, stepTime);
						gameHost.GetGestures().SetCompletionCallback(stackedQuickplayCB);
					}
					return true;
				}
				return false;
			}

			/// <summary>
			/// Flips the first tableau whose top card is face down, attaches the callback, and
			/// returns false. It returns true only when no tableau needed a flip.
			/// </summary>
			public bool EnsureTableausFaceUp(MoveCallback stackedQuickplayCB)
			{
				for (int i = 0; i < Board.tableaus.GetCount(); ++i)
				{
					CardsCore.CardGroup cells = Board.tableaus.GetGroup(i);
					if (cells.State.NumCards > 0 && !cells.GetTopCard(true).FaceUp2)
					{
						gameHost.GetGestures().FlipTableauCard(i, 0.5f, false);
						gameHost.GetGestures().SetCompletionCallback(stackedQuickplayCB);
						return false;
					}
				}
				return true;
			}

			/// <summary>
			/// Same check for fans; the flip itself is done through `FlipStockCard`.
			/// </summary>
			public bool EnsureFansFaceUp(MoveCallback stackedQuickplayCB)
			{
				for (int i = 0; i < Board.fans.GetCount(); ++i)
				{
					CardsCore.CardGroup fans = Board.fans.GetGroup(i);
					if (fans.State.NumCards > 0 && !fans.GetTopCard(true).FaceUp2)
					{
						gameHost.GetGestures().FlipStockCard(i, 0.5f, false);
						gameHost.GetGestures().SetCompletionCallback(stackedQuickplayCB);
						return false;
					}
				}
				return true;
			}

			/// <summary>
			/// Same check for reserves, reading the last card directly instead of through
			/// `GetTopCard`.
			/// </summary>
			public bool EnsureReservesFaceUp(MoveCallback stackedQuickplayCB)
			{
				for (int i = 0; i < Board.reserves.GetCount(); ++i)
				{
					CardsCore.CardGroup cells = Board.reserves.GetGroup(i);
					if (cells.State.NumCards > 0 && !cells.GetCardAt(cells.State.NumCards - 1).FaceUp2)
					{
						gameHost.GetGestures().FlipReserveCard(i, 0.5f, false);
						gameHost.GetGestures().SetCompletionCallback(stackedQuickplayCB);
						return false;
					}
				}
				return true;
			}

			/// <summary>
			/// The game counts as won when the foundations together hold at least `TotalCards`
			/// cards. A win locks the board.
			/// </summary>
			public bool IsGameWon(sbyte x, bool y, sbyte blank)
			{
				int count = 0;

				for (int i = 0; i < Board.foundations.GetCount(); ++i)
				{
					count += Board.foundations.GetGroup(i).State.NumCards;
				}
				// Uses `>=` rather than equality, so a count above `TotalCards` also counts as a
				// win.
				if (count >= Board.vars.TotalCards)
				{
					LockBoard();
					return true;
				}
				return false;
			}

			/// <summary>
			/// Adapts `IsGameWon` to the `(int, int, sbyte)` callback shape; `y` becomes true when
			/// positive.
			/// </summary>
			public bool CheckGameWon(int x, int y, sbyte blank)
			{
				return IsGameWon((sbyte)x, y > 0, blank);
			}

			/// <summary>
			/// Empties the history. -1 marks that no snapshot is current.
			/// </summary>
			public void ResetUndoHistory()
			{
				undoHistory.Clear();
				currentUndoIndex = -1;
			}

			/// <summary>
			/// Same effect as `ResetUndoHistory`.
			/// </summary>
			public void ClearUndoHistory()
			{
				undoHistory.Clear();
				currentUndoIndex = -1;
			}

			/// <summary>
			/// Records a snapshot with `blank` 0, then refreshes `GetDlcFriendsPanel`.
			/// </summary>
			public void RestartGame3()
			{
				PushUndoState(0, 0, 0);
				gameHost.GetScreens(false).GetDlcFriendsPanel().Update();
			}

			/// <summary>
			/// Appends a snapshot of `Board` after the current index and drops any redo entries
			/// beyond it. Its return value is false on every path, so it can serve as a
			/// `MoveCallback` without claiming a move.
			/// </summary>
			public bool PushUndoState(int x, int y, sbyte blank)
			{
				// No snapshot is taken while cards are held in the selection.
				if (Board.selection.cardGroup.State.NumCards > 0)
					return false;
				// While gestures are busy, the snapshot is deferred by re-registering this method
				// as a callback. If a callback is already held, the foundation slot is used
				// instead, unless a callback is already awaited.
				if (gameHost.GetGestures().IsBusy())
				{
					if (gameHost.GetGestures().HasCallback())
					{
						if (gameHost.GetGestures().IsAwaitingCallback())
							return false;
						gameHost.GetGestures().SetFoundationCallback(new MoveCallback(PushUndoState));
						return false;
					}
					gameHost.GetGestures().SetCompletionCallback(new MoveCallback(PushUndoState));
					return false;
				}
				// Clamps any index below -1 back to the empty marker.
				if (currentUndoIndex < -1)
					currentUndoIndex = -1;
				IsDirty();
				GenUndoDetails newUndo;
				// Skips the snapshot when every group has the same card count as the current
				// snapshot. Only counts are compared, so a change that keeps all counts equal is
				// not recorded.
				if (currentUndoIndex >= 0 && currentUndoIndex < undoHistory.Count)
				{
					GameState state = Board;
					GenUndoDetails lastUndo = undoHistory[currentUndoIndex];
					bool same = true;
					// Deck and waste counts and group totals are checked first. This way the
					// per-index loops below never read past the stored arrays.
					if (state.ruleSet.State.NumCards != lastUndo.Deck.NumCards)
						same = false;
					if (same && state.rules.State.NumCards != lastUndo.Waste.NumCards)
						same = false;
					if (same && lastUndo.Cells.Length != state.cells.GetCount())
						same = false;
					if (same && lastUndo.Fans.Length != state.fans.GetCount())
						same = false;
					if (same && lastUndo.Tableaus.Length != state.tableaus.GetCount())
						same = false;
					if (same && lastUndo.Foundations.Length != state.foundations.GetCount())
						same = false;
					if (same && lastUndo.Reserves.Length != state.reserves.GetCount())
						same = false;
					if (same)
					{
						// Setting `i` to 10000 ends the loop at the first mismatch.
						for (int i = 0; i < state.cells.GetCount(); i++)
						{
							if (state.cells.GetGroup(i).State.NumCards != lastUndo.Cells[i].NumCards)
							{
								same = false;
								i = 10000;
							}
						}
					}
					if (same)
					{
						for (int i = 0; i < state.fans.GetCount(); i++)
						{
							if (state.fans.GetGroup(i).State.NumCards != lastUndo.Fans[i].NumCards)
							{
								same = false;
								i = 10000;
							}
						}
					}
					if (same)
					{
						for (int i = 0; i < state.tableaus.GetCount(); i++)
						{
							if (state.tableaus.GetGroup(i).State.NumCards != lastUndo.Tableaus[i].NumCards)
							{
								same = false;
								i = 10000;
							}
						}
					}
					if (same)
					{
						for (int i = 0; i < state.foundations.GetCount(); i++)
						{
							if (state.foundations.GetGroup(i).State.NumCards != lastUndo.Foundations[i].NumCards)
							{
								same = false;
								i = 10000;
							}
						}
					}
					if (same)
					{
						for (int i = 0; i < state.reserves.GetCount(); i++)
						{
							if (state.reserves.GetGroup(i).State.NumCards != lastUndo.Reserves[i].NumCards)
							{
								same = false;
								i = 10000;
							}
						}
					}
					if (same)
						return false;
				}
				// A capture failure leaves history untouched.
				newUndo = CaptureUndoDetails();
				if (newUndo == null)
					return false;
				// Compares face-up counts with the current snapshot. Any increase marks the new
				// snapshot as having revealed a card, which `CanUndo` uses to restrict undo.
				if (currentUndoIndex >= 0)
				{
					int nuCount = 0;
					for (int i = 0; i < undoHistory[currentUndoIndex].Cards.Length; i++)
					{
						if (undoHistory[currentUndoIndex].Cards[i].FaceUp)
							nuCount++;
					}
					int nCount = 0;
					for (int i = 0; i < newUndo.Cards.Length; i++)
					{
						if (newUndo.Cards[i].FaceUp)
							nCount++;
					}
					if (nCount > nuCount)
					{
						newUndo.ThisUndoHasNewFaceUp = true;
						// Counts reveals for graphics only on a fresh move (`blank` 0) at the tip
						// of the history.
						if (blank == 0 && currentUndoIndex == undoHistory.Count - 1)
						{
							int usfc = 0;
							int uscc = 0;
							int nsfc = 0;
							int nsdc = 0;

							for (int i = 0; i < undoHistory[currentUndoIndex].Cards.Length; i++)
							{
								GenUndoCard usc2 = undoHistory[currentUndoIndex].Cards[i];
								// Tags 200..251 are tableau cards. Face-down and face-up tableau
								// cards are counted separately before and after the move.
								if (usc2.GroupWhere >= 200 && usc2.GroupWhere < 252)
								{
									if (!usc2.FaceUp)
										usfc++;
									else
										uscc++;
								}
							}
							for (int i = 0; i < newUndo.Cards.Length; i++)
							{
								GenUndoCard uc = newUndo.Cards[i];
								if (uc.GroupWhere >= 200 && uc.GroupWhere < 252)
								{
									if (!uc.FaceUp)
										nsfc++;
									else
										nsdc++;
								}
							}
							int extraUncover = 0;
							// A reveal counts only if the tableau total is unchanged and the
							// face-up count grew. For example, 10 down/5 up before and 9 down/6 up
							// after gives 1 revealed card. A card that also left the tableaus
							// breaks the equal-total check and counts nothing.
							if (nsdc > uscc && usfc + uscc == nsfc + nsdc)
								extraUncover = nsdc - uscc;
							if (extraUncover > 0)
								gameHost.GetGraphics().AddCardsRevealed(extraUncover);
						}
					}
				}
				// When `NumPlays` equals `FoundationBase` at the history tip, the game start is
				// reported with the current game code.
				if (blank == 0 && currentUndoIndex == undoHistory.Count - 1 && Board.vars.NumPlays == FoundationBase)
					gameHost.GetGraphics().RecordGameStarted(GetCurrentGameCode());
				// Drops redo entries beyond the current index, so a new move discards the redo
				// branch.
				while (undoHistory.Count > currentUndoIndex + 1)
				{
					undoHistory.RemoveAt(undoHistory.Count - 1);
				}
				undoHistory.Add(newUndo);
				currentUndoIndex = undoHistory.Count - 1;
				// Each stored snapshot advances `NumPlays`.
				Board.vars.NumPlays++;
				return false;
			}

			public void Undo()
			{
				UndoOrRedo(true);
			}

			public void Redo()
			{
				UndoOrRedo(false);
			}

			/// <summary>
			/// Moves the index one step, rebuilds that snapshot, and copies it into `Board`.
			/// Card-loader settings and the display are then refreshed.
			/// </summary>
			public void UndoOrRedo(bool undo)
			{
				// Keeps values that a restore may change. Rank and deck type are compared
				// afterwards to decide on a reload, and `AddedToStats` is put back so that undo
				// cannot revert it.
				Cards.Rank oldRank = Board.vars.FoundationRank;
				sbyte oldDeckType = Board.vars.DeckSpaceType;
				sbyte oldPlayed = Board.vars.AddedToStats;

				ResetCandidates();

				if (undo)
				{
					bool playedUndo;
					// `playedUndo` reports whether the undone snapshot had revealed a card.
					if (!CanUndo(out playedUndo))
						return;
					// The index moves first, and it is restored if rebuilding fails, so history
					// and board stay in step.
					currentUndoIndex--;
					GameState newState = RestoreUndoState(currentUndoIndex);
					if (newState == null)
					{
						currentUndoIndex++;
						return;
					}
					CopyState(Board, in newState, true, true);
					PersistLayout(Board);
					ClearState(newState);
					// An undo of a revealing move is counted in `UndoNumCheats`; any other undo is
					// counted in `UndoNumNormals`.
					if (playedUndo)
						Board.vars.UndoNumCheats++;
					else
						Board.vars.UndoNumNormals++;
				}
				else
				{
					if (!CanRedo())
						return;
					currentUndoIndex++;
					GameState newState = RestoreUndoState(currentUndoIndex);
					if (newState == null)
					{
						currentUndoIndex--;
						return;
					}
					CopyState(Board, in newState, true, true);
					PersistLayout(Board);
					ClearState(newState);
				}
				// Phones and tablets get their layout reapplied after a restore.
				if (App.PlatformDetector.IsPhoneOrTablet())
					ReapplyLayout(false);
				// The card loader is reconfigured only when the restored rank or deck type differs
				// from before.
				if (Board.vars.FoundationRank != oldRank)
					gameHost.GetCardLoader().ApplyRank((short)Board.vars.FoundationRank);
				if (Board.vars.DeckSpaceType != oldDeckType)
					gameHost.GetCardLoader().SetDeckSpaceType(Board.vars.DeckSpaceType);
				ApplyCardAlignment();
				RefreshCardLayout(true);
				UpdateRuleHighlights(false);
				// The stats flag is restored after the state copy overwrote it.
				Board.vars.AddedToStats = oldPlayed;
				gameHost.GetScoreboard().RecalculateScore();
				gameHost.GetScreens(false).GetDlcFriendsPanel().Update();
				TryClearSelection(false);
				BuildHitCandidates();
			}

			/// <summary>
			/// Undo needs an index above 0, because snapshot 0 is the earliest state. It is refused
			/// while gestures are busy, while a transition is ready or the game is paused, and for
			/// the `CanfieldIndex` variant.
			/// </summary>
			public bool CanUndo(out bool newFaceDown)
			{
				newFaceDown = false;

				if (gameHost.GetGestures().IsBusy())
					return false;
				if (gameHost.GetTransitions().IsWhiteReady() || Board.isPaused)
					return false;
				if (variant == CanfieldIndex)
					return false;
				if (currentUndoIndex > 0 && undoHistory.Count > 0)
				{
					if (currentUndoIndex >= undoHistory.Count)
					{
						App.Log2.Error("Bad cur undo value: " + currentUndoIndex.ToString());
						return false;
					}
					// `UndoLevel` 0 blocks undo.
					if (gameHost.GetOptions(false).Misc.UndoLevel == 0) // no undo allowed
						return false;
					// `UndoLevel` 2 allows any undo but flags undoing a revealing move, which the
					// caller counts as a cheat.
					if (gameHost.GetOptions(false).Misc.UndoLevel == 2)
					{
						if (undoHistory[currentUndoIndex].ThisUndoHasNewFaceUp)
							newFaceDown = true;
						return true;
					}
					// At other levels, a snapshot that revealed a card cannot be undone.
					if (undoHistory[currentUndoIndex].ThisUndoHasNewFaceUp)
					{
						if (undoHistory[currentUndoIndex].ThisUndoHasNewFaceUp)
							newFaceDown = true;
						return false;
					}
					return true;
				}
				return false;
			}

			/// <summary>
			/// Redo is possible while a later snapshot exists, subject to the same busy and pause
			/// checks as undo.
			/// </summary>
			public bool CanRedo()
			{
				if (gameHost.GetGestures().IsBusy())
					return false;
				if (gameHost.GetTransitions().IsWhiteReady() || Board.isPaused)
					return false;
				// For example, with 5 snapshots and index 3, a redo to index 4 is possible.
				if (currentUndoIndex < undoHistory.Count - 1)
					return true;
				return false;
			}

			/// <summary>
			/// Flattens the whole board into one card array, tagging each card with its group and
			/// position. It returns null if any group fails to capture.
			/// </summary>
			public GenUndoDetails CaptureUndoDetails()
			{
				int numCards = 0;

				// Sizes the array first. `CountGroupCards` counts an empty group with capacity as
				// one card, to match what `CaptureGroup` writes.
				numCards += CountGroupCards(Board.ruleSet);
				numCards += CountGroupCards(Board.rules);
				for (short i = 0; i < Board.reserves.GetCount(); ++i)
				{
					numCards += CountGroupCards(Board.reserves.GetGroup(i));
				}
				for (short i = 0; i < Board.foundations.GetCount(); ++i)
				{
					numCards += CountGroupCards(Board.foundations.GetGroup(i));
				}
				for (short i = 0; i < Board.tableaus.GetCount(); ++i)
				{
					numCards += CountGroupCards(Board.tableaus.GetGroup(i));
				}
				for (short i = 0; i < Board.fans.GetCount(); ++i)
				{
					numCards += CountGroupCards(Board.fans.GetGroup(i));
				}
				for (short i = 0; i < Board.cells.GetCount(); ++i)
				{
					numCards += CountGroupCards(Board.cells.GetGroup(i));
				}
				// The group counts recorded here are what `RestoreUndoState` uses to resize the
				// rebuilt state.
				GenUndoDetails newUndo = new GenUndoDetails
				{
					NumFoundations = (short)Board.foundations.GetCount(),
					NumTableaus = (short)Board.tableaus.GetCount(),
					NumFans = (short)Board.fans.GetCount(),
					NumReserves = (short)Board.reserves.GetCount(),
					NumCells = (short)Board.cells.GetCount(),
					Cards = new GenUndoCard[numCards]
				};
				// `count` is the shared write position in `Cards`, and every `CaptureGroup` call
				// advances it.
				int count = 0;
				// Capture order is deck, waste, reserves, foundations, tableaus, fans, cells.
				// Group tags are 400, 500, 600+i, `FoundationBase`+i, 200+i, 300+i and 100+i.
				if (!CaptureGroup(newUndo, Board.ruleSet, 400, ref count, out newUndo.Deck))
					return null;
				if (!CaptureGroup(newUndo, Board.rules, 500, ref count, out newUndo.Waste))
					return null;
				newUndo.Reserves = new GenUndoCardGroup[Board.reserves.GetCount()];
				newUndo.Foundations = new GenUndoCardGroup[Board.foundations.GetCount()];
				newUndo.Tableaus = new GenUndoCardGroup[Board.tableaus.GetCount()];
				newUndo.Fans = new GenUndoCardGroup[Board.fans.GetCount()];
				newUndo.Cells = new GenUndoCardGroup[Board.cells.GetCount()];
				for (short i = 0; i < Board.reserves.GetCount(); ++i)
				{
					if (!CaptureGroup(newUndo, Board.reserves.GetGroup(i), (short)(600 + i), ref count, out newUndo.Reserves[i]))
						return null;
				}
				for (short i = 0; i < Board.foundations.GetCount(); ++i)
				{
					if (!CaptureGroup(newUndo, Board.foundations.GetGroup(i), (short)(FoundationBase + i), ref count, out newUndo.Foundations[i]))
						return null;
				}
				for (short i = 0; i < Board.tableaus.GetCount(); ++i)
				{
					if (!CaptureGroup(newUndo, Board.tableaus.GetGroup(i), (short)(200 + i), ref count, out newUndo.Tableaus[i]))
						return null;
				}
				for (short i = 0; i < Board.fans.GetCount(); ++i)
				{
					if (!CaptureGroup(newUndo, Board.fans.GetGroup(i), (short)(300 + i), ref count, out newUndo.Fans[i]))
						return null;
				}
				for (short i = 0; i < Board.cells.GetCount(); ++i)
				{
					if (!CaptureGroup(newUndo, Board.cells.GetGroup(i), (short)(100 + i), ref count, out newUndo.Cells[i]))
						return null;
				}
				// A total that differs from the sized array is reported as an internal error, but
				// the snapshot is still returned.
				if (count != numCards)
					App.Log2.ReportInternalError((App.Log2.ModuleName)null);
				// `CVar1` travels with the snapshot and is put back on restore.
				newUndo.CVar1 = Board.vars.CVar1;
				return newUndo;
			}

			/// <summary>
			/// A null group counts as 0 cards. An empty group whose `MaxCards` is positive counts
			/// as 1, for the card slot that `CaptureGroup` reads at index 0.
			/// </summary>
			private short CountGroupCards(CardsCore.CardGroup group)
			{
				if (group == null)
					return 0;
				if (group.State.NumCards == 0 && group.State.MaxCards > 0)
					return 1;
				return group.State.NumCards;
			}

			/// <summary>
			/// Writes one group's header into `ucg` and its cards into `ud.Cards` from `ucsCount`
			/// on. Card order is kept as `GroupPos`. It fails on a null group, a bad count, a
			/// missing card or a write past the array.
			/// </summary>
			public bool CaptureGroup(GenUndoDetails ud, CardsCore.CardGroup group, short where, ref int ucsCount, out GenUndoCardGroup ucg)
			{
				ucg = default(GenUndoCardGroup);
				if (group == null)
				{
					App.Log2.ReportIncorrectParameters((App.Log2.ModuleName)null);
					return false;
				}
				// Counts outside 0..`TotalCards` are rejected before any card is read.
				if (group.State.NumCards < 0 || group.State.NumCards > Board.vars.TotalCards)
				{
					App.Log2.Error("Bad num cards num " + group.State.NumCards.ToString());
					return false;
				}
				ucg.MaxCards = group.State.MaxCards;
				ucg.NumCards = group.State.NumCards;
				ucg.Pos = (Engine.SerializableVector3)group.State.Pos;
				// Empty groups with capacity write one card from index 0, so `RestoreCard` has a
				// slot to fill.
				int numCards = CountGroupCards(group);
				if (numCards == 0 && group.State.MaxCards > 0)
					numCards = 1;
				for (short i = 0; i < numCards; ++i)
				{
					// A null from `GetCardChecked` ends the capture with failure.
					CardsCore.Card c = group.GetCardChecked(i, true);
					if (c == null)
					{
						App.Log2.Error("No card " + i.ToString());
						return false;
					}
					try
					{
						// Writing past the end of `ud.Cards` raises an exception, which is logged
						// here and turns into a false result.
						ud.Cards[ucsCount] = new GenUndoCard { Suit = (sbyte)c.Suit2, Rank = (sbyte)c.Rank2, FaceUp = c.FaceUp2, Pos = (Engine.SerializableVector3)c.FixedPos2, GroupWhere = where, GroupPos = i };
					}
					catch (Exception ex)
					{
						App.Log2.LogException(ex, null);
						return false;
					}
					ucsCount++;
				}
				return true;
			}

			/// <summary>
			/// Builds a separate `GameState` from snapshot `choice`. It returns null on a bad index
			/// or when any group or card fails to restore or validate. `Board` is only read here;
			/// the caller copies the result in.
			/// </summary>
			public GameState RestoreUndoState(int choice)
			{
				if (choice < 0 || choice >= undoHistory.Count)
				{
					App.Log2.Info("Bad undo num: " + choice.ToString());
					return null;
				}
				GenUndoDetails details = undoHistory[choice];
				GameState state = new GameState(cardFactory);
				// The new state starts as a copy of `Board` and is then detached, before every
				// group is resized and overwritten from the snapshot.
				CopyState(state, in Board, false, true);
				DetachState(state);

				// Group counts come from the snapshot, so a snapshot with a different layout
				// resizes the state to match.
				state.reserves.SetCount(details.NumReserves);
				state.foundations.SetCount(details.NumFoundations);
				state.tableaus.SetCount(details.NumTableaus);
				state.fans.SetCount(details.NumFans);
				state.cells.SetCount(details.NumCells);
				// Group headers are restored before cards, so that each card's `GroupPos` can be
				// checked against the restored count.
				if (!RestoreGroupState(details, state.ruleSet, in details.Deck, 400))
					return null;
				if (!RestoreGroupState(details, state.rules, in details.Waste, 500))
					return null;
				for (int i = 0; i < state.reserves.GetCount(); ++i)
				{
					if (!RestoreGroupState(details, state.reserves.GetGroup(i), in details.Reserves[i], 600 + i))
						return null;
				}
				for (int i = 0; i < state.foundations.GetCount(); ++i)
				{
					if (!RestoreGroupState(details, state.foundations.GetGroup(i), in details.Foundations[i], FoundationBase + i))
						return null;
				}
				for (int i = 0; i < state.tableaus.GetCount(); ++i)
				{
					if (!RestoreGroupState(details, state.tableaus.GetGroup(i), in details.Tableaus[i], 200 + i))
						return null;
				}
				for (int i = 0; i < state.fans.GetCount(); ++i)
				{
					if (!RestoreGroupState(details, state.fans.GetGroup(i), in details.Fans[i], 300 + i))
						return null;
				}
				for (int i = 0; i < state.cells.GetCount(); ++i)
				{
					if (!RestoreGroupState(details, state.cells.GetGroup(i), in details.Cells[i], 100 + i))
						return null;
				}
				// Each card is routed by its tag range: reserves 600..627, foundations
				// `FoundationBase` up to 21, tableaus 200..251, fans 300..363 and cells 100..110.
				// Any other tag aborts the restore.
				for (int i = 0; i < details.Cards.Length; ++i)
				{
					GenUndoCard ugc = details.Cards[i];
					// For example, tag 203 goes to tableau 3.
					if (ugc.GroupWhere == 400)
					{
						if (!RestoreCard(state.ruleSet, in ugc))
							return null;
					}
					else if (ugc.GroupWhere == 500)
					{
						if (!RestoreCard(state.rules, in ugc))
							return null;
					}
					else if (ugc.GroupWhere >= 600 && ugc.GroupWhere < 628)
					{
						if (!RestoreCard(state.reserves.GetGroup(ugc.GroupWhere - 600), in ugc))
							return null;
					}
					else if (ugc.GroupWhere >= FoundationBase && ugc.GroupWhere < 22)
					{
						if (!RestoreCard(state.foundations.GetGroup(ugc.GroupWhere - FoundationBase), in ugc))
							return null;
					}
					else if (ugc.GroupWhere >= 200 && ugc.GroupWhere < 252)
					{
						if (!RestoreCard(state.tableaus.GetGroup(ugc.GroupWhere - 200), in ugc))
							return null;
					}
					else if (ugc.GroupWhere >= 300 && ugc.GroupWhere < 364)
					{
						if (!RestoreCard(state.fans.GetGroup(ugc.GroupWhere - 300), in ugc))
							return null;
					}
					else if (ugc.GroupWhere >= 100 && ugc.GroupWhere < 111)
					{
						if (!RestoreCard(state.cells.GetGroup(ugc.GroupWhere - 100), in ugc))
							return null;
					}
					else
					{
						App.Log2.Error("Invalid groupWhere " + ugc.GroupWhere.ToString());
						return null;
					}
				}
				// Every group and the dealt card list are validated before the state is handed
				// back.
				if (!ValidateGroup(state.ruleSet, true))
					return null;
				if (!ValidateGroup(state.rules, true))
					return null;
				for (int i = 0; i < state.reserves.GetCount(); ++i)
				{
					if (!ValidateGroup(state.reserves.GetGroup(i), true))
						return null;
				}
				for (int i = 0; i < state.foundations.GetCount(); ++i)
				{
					if (!ValidateGroup(state.foundations.GetGroup(i), true))
						return null;
				}
				for (int i = 0; i < state.tableaus.GetCount(); ++i)
				{
					if (!ValidateGroup(state.tableaus.GetGroup(i), true))
						return null;
				}
				for (int i = 0; i < state.fans.GetCount(); ++i)
				{
					if (!ValidateGroup(state.fans.GetGroup(i), true))
						return null;
				}
				for (int i = 0; i < state.cells.GetCount(); ++i)
				{
					if (!ValidateGroup(state.cells.GetGroup(i), true))
						return null;
				}
				// `deal.Cards` is checked by `ValidateFacedGroup` with `false`; a failure returns
				// null.
				if (!ValidateFacedGroup(state.deal.Cards, false))
					return null;
				state.vars.CVar1 = details.CVar1;
				return state;
			}

			/// <summary>
			/// Copies one stored card into its slot in a group and updates its transform and
			/// texture. The group must already hold enough cards, since the slot is overwritten and
			/// not added.
			/// </summary>
			public bool RestoreCard(CardsCore.CardGroup group, in GenUndoCard uc)
			{
				if (group == null)
				{
					App.Log2.ReportIncorrectParameters((App.Log2.ModuleName)null);
					return false;
				}
				// `GroupPos` must lie within 0..`NumCards`-1. The one exception is position 0 in
				// an empty group, which matches the single entry written for an empty group with
				// capacity.
				if (uc.GroupPos < 0 || uc.GroupPos >= group.State.NumCards)
				{
					if (uc.GroupPos != 0 || group.State.NumCards != 0)
					{
						App.Log2.Error("Invalid group _pos [" + uc.GroupPos.ToString() + ", " + group.State.NumCards.ToString() + "]");
						return false;
					}
				}
				CardsCore.Card c = group.GetCardChecked(uc.GroupPos, true);
				c.Suit2 = (Cards.Suit)uc.Suit;
				c.Rank2 = (Cards.Rank)uc.Rank;
				c.FaceUp2 = uc.FaceUp;
				c.FixedPos2 = (Vector3)uc.Pos;
				// The transform and face texture are refreshed after the fields change, so the
				// card is drawn in its restored position and face.
				c.UpdateTransform();
				c.UpdateFaceTexNum();
				return true;
			}
		}
	}
}
