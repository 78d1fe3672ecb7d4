/*
 * Drives card animations and their side effects for a solitaire board held by a GameSession2. Most
 * move methods check pile indexes and card counts, queue an animation on the session's Cards
 * object, then call BindCardEvents to install sound pickers and stamp effectTimestamp. Deal and
 * the run and fan-out methods build multi-card animations by hand with PrepareAnimation,
 * AddCardToAnimation and FinishAddingCards, tracking target slots in local copies of pile sizes.
 * Tick paces animation updates and can hold them back through waitFrames and waitUntil, while
 * OnCardMoved picks the sound or sparkle for a finished move and consumes skipCount first.
 * Callbacks and handlers are attached to the first animation, Animations[0], and Abort and Reset
 * tear that state down.
 */
using System;
using App;
using CardsCore;
using Microsoft.Xna.Framework;
using Solitaire.Core;

namespace Hud
{
	public class SolitaireController
	{
		/// <summary>
		/// Source of the rules object, scoreboard, tutorial, options and display driver; those
		/// services are fetched from it on each call rather than kept in fields.
		/// </summary>
		private GameSession2 session;
		private GenClass gen;
		/// <summary>
		/// Board taken from gen.Board at construction; its pile collections (tableaus, fans,
		/// reserves, cells, foundations, the rules waste pile and the ruleSet deck pile) are the
		/// sources and targets of every move method.
		/// </summary>
		private GenClass.GameState state;
		/// <summary>
		/// Animator cached at construction; the move methods use it directly, while the control
		/// methods reach the animator through session.GetCards().
		/// </summary>
		private Cards cards;

		/// <summary>
		/// When false, OnCardMoved returns at once, so no move sound or sparkle is produced.
		/// </summary>
		private bool enabled;

		/// <summary>
		/// Multiplier applied only by the moves that pass speed * speedFactor; with the
		/// constructor's 1.3, a requested speed of 0.5 becomes 0.65.
		/// </summary>
		private float speedFactor;

		/// <summary>
		/// Number of further Tick calls that each push waitUntil forward instead of updating;
		/// ResetDelay sets it to 3.
		/// </summary>
		private short waitFrames;

		/// <summary>
		/// Deadline before which Tick skips animation updates; null means Tick is not waiting on a
		/// time.
		/// </summary>
		private DateTime? waitUntil;

		/// <summary>
		/// Number of upcoming card-move events whose sound is suppressed; OnCardMoved and
		/// ConsumeSkip count it down.
		/// </summary>
		private int skipCount;

		private GenClass.MoveCallback completionCallback;
		private GenClass.MoveCallback foundationCallback;

		/// <summary>
		/// While true, ProcessEffects wraps the second animation pass in a camera view switch;
		/// Abort sets it back to false.
		/// </summary>
		public bool hasPendingEffects;

		/// <summary>
		/// Game time of the last BindCardEvents or BindCardEventsPair call; null after ClearState,
		/// which is what HasState reports.
		/// </summary>
		private double? effectTimestamp;

		public void Enable()
		{
			enabled = true;
		}

		public void Disable()
		{
			enabled = false;
		}

		/// <summary>
		/// Each Log2.Assert reports a missing session, rules object or animator. The controller
		/// starts enabled, with a 1.3 speed factor, no wait, no skipped sounds and no callbacks.
		/// </summary>
		internal SolitaireController(GameSession2 gameSession)
		{
			session = gameSession;
			Log2.Assert(session != null, "No game.");
			gen = gameSession.GetGameRules();
			Log2.Assert(gen != null, "No gen.");
			state = gen.Board;
			cards = gameSession.GetCards();
			Log2.Assert(cards != null, "No cards.");
			hasPendingEffects = false;
			enabled = true;
			speedFactor = 1.3f;
			waitFrames = 0;
			waitUntil = null;
			skipCount = 0;
			completionCallback = null;
			foundationCallback = null;
		}

		/// <summary>
		/// Undo first hands the end handler back to the play handler, then that handler is replaced
		/// by Abort before ClearAllAnimations runs, so Abort is the end handler in place while
		/// animations are cleared. skipCount is zeroed so the next moves play their sounds.
		/// </summary>
		public void Reset()
		{
			this.Undo();
			session.GetCards().SetEndHandlerCurrent(new Cards.AnimationEndHandler(Abort));
			this.Finish();
			skipCount = 0;
		}

		/// <summary>
		/// GetPlayHandler(true) serves only as a presence check; with no play handler nothing
		/// changes. Otherwise its moves are reset and its OnAnimationEnd becomes the current end
		/// handler.
		/// </summary>
		public void Undo()
		{
			if (session.GetPlayHandler(true) == null)
			{
				return;
			}

			session.GetPlayHandler(false).ResetMoves();

			session.GetCards().SetEndHandlerCurrent(session.GetPlayHandler(false).OnAnimationEnd);
		}

		/// <summary>
		/// Ignored while any animation is still running. Clearing the completion callback still
		/// leaves InvokeCompletionCallback installed, so later changes keep rescoring. Afterwards
		/// gen is no longer busy, pending effects are dropped, and score and hit candidates are
		/// rebuilt from the board.
		/// </summary>
		public void Abort(int animation)
		{
			if (session.GetCards().IsAnimating())
			{
				return;
			}
			SetCompletionCallback(null);
			SetFoundationCallback(null);
			gen.SetBusy(false);
			this.hasPendingEffects = false;
			session.GetScoreboard().RecalculateScore();
			gen.BuildHitCandidates();
		}

		/// <summary>
		/// The board is validated before the first animation is stopped, then score and hit
		/// candidates are rebuilt. The flag is inverted on the way in: keepFirst true passes false
		/// to StopFirstAnimation.
		/// </summary>
		public void ApplyUndoState(bool keepFirst)
		{
			gen.ValidateBoardState();
			session.GetCards().StopFirstAnimation(!keepFirst);
			session.GetScoreboard().RecalculateScore();
			gen.BuildHitCandidates();
		}

		public void Finish()
		{
			session.GetCards().ClearAllAnimations();
		}

		/// <summary>
		/// Tutorial playback always advances, even while animation updates are held back. Trace
		/// after ResetDelay: the next three calls each set the deadline to now plus 0.2 s and count
		/// waitFrames 3, 2, 1, 0; later calls return until that last deadline passes, then clear it
		/// and update animations and transitions again.
		/// </summary>
		public void Tick()
		{
			session.GetTutorial().AdvancePlayback(true);
			// Either a pending frame count or a deadline means this call may be held back.
			bool flag = this.waitUntil.HasValue || this.waitFrames != 0;
			if (flag)
			{
				bool flag2 = this.waitFrames > 0;
				if (flag2)
				{
					// Each counted frame pushes the deadline forward, so the wait ends 0.2 s after
					// the last counted frame, not after the first.
					this.waitUntil = new DateTime?(DateTime.Now.AddSeconds(0.2));
					this.waitFrames -= 1;
					return;
				}
				bool flag3 = !this.waitUntil.HasValue || DateTime.Now < this.waitUntil.Value;
				if (flag3)
				{
					return;
				}
				// Cleared so the next Tick updates straight away without another time check.
				this.waitUntil = null;
			}
			session.GetCards().UpdateAllAnimations();
			session.GetTransitions().Update();
		}

		/// <summary>
		/// The tutorial overlay is drawn before the second animation pass. With pending effects the
		/// camera view is switched to 11 before that pass and set back with -1 after it, so the
		/// change covers only UpdateAllAnimations2.
		/// </summary>
		public void ProcessEffects()
		{
			session.GetTutorial().DrawFinalOverlay();
			if (hasPendingEffects)
			{
				session.GetEffects().ApplyCameraView(11, null);
			}
			session.GetCards().UpdateAllAnimations2();
			if (hasPendingEffects)
			{
				session.GetEffects().ApplyCameraView(-1, null);
			}
		}

		public bool IsBusy()
		{
			return session.GetCards().IsAnimating();
		}

		/// <summary>
		/// DealMode is written only by Deal, from its flipOnFinish argument, so this is true only
		/// while an animation is running and the first animation was set up as a deal with
		/// flipOnFinish.
		/// </summary>
		public bool HasDealInProgress()
		{
			return session.GetCards().IsAnimating() && session.GetCards().Animations[0].DealMode != 0;
		}

		/// <summary>
		/// The score is recalculated even when no callback is set. When one is set it is called
		/// with three zeros and the score is recalculated again, so the result reflects whatever
		/// the callback changed.
		/// </summary>
		public void InvokeCompletionCallback(int animation)
		{
			session.GetScoreboard().RecalculateScore();
			if (completionCallback == null)
			{
				return;
			}
			completionCallback(0, 0, 0);
			session.GetScoreboard().RecalculateScore();
		}

		/// <summary>
		/// Both paths leave InvokeCompletionCallback as the ChangeHandler of the first animation;
		/// passing null only forgets the stored callback, so rescoring on change continues.
		/// Replacing an installed handler logs through Log2.Error but still goes ahead.
		/// </summary>
		public void SetCompletionCallback(GenClass.MoveCallback callback)
		{
			if (callback == null)
			{
				completionCallback = null;
				session.GetCards().Animations[0].ChangeHandler = new Cards.AnimationCallback(this.InvokeCompletionCallback);
				return;
			}
			if (session.GetCards().Animations[0].ChangeHandler != null)
			{
				Log2.Error("Callback already specified - overwriting");
			}
			completionCallback = callback;
			session.GetCards().Animations[0].ChangeHandler = new Cards.AnimationCallback(this.InvokeCompletionCallback);
		}

		/// <summary>
		/// Unlike the completion callback, clearing removes the DeselectHandler entirely, so
		/// nothing runs on deselect after a null call.
		/// </summary>
		public void SetFoundationCallback(GenClass.MoveCallback callback)
		{
			if (callback == null)
			{
				foundationCallback = null;
				session.GetCards().Animations[0].DeselectHandler = null;
				return;
			}
			if (session.GetCards().Animations[0].DeselectHandler != null)
			{
				Log2.Error("Callback already specified - overwriting");
			}
			foundationCallback = callback;
			session.GetCards().Animations[0].DeselectHandler = new Cards.AnimationEndHandler(this.InvokeFoundationCallback);
		}

		/// <summary>
		/// Does nothing when the callback has been cleared; otherwise calls it with three zeros.
		/// </summary>
		private void InvokeFoundationCallback(int animation)
		{
			foundationCallback?.Invoke(0, 0, 0);
		}

		/// <summary>
		/// The answer comes entirely from the animator: whether its default animation end handler
		/// is in place.
		/// </summary>
		public bool IsAwaitingCallback()
		{
			return session.GetCards().HasDefaultAnimationEndHandler();
		}

		/// <summary>
		/// Animates the queued deal from the deck pile onto the board. Pile counts are advanced
		/// while the animation is built, so each queued card gets the next free slot, and the board
		/// saved in BackupState beforehand is copied back afterwards to undo those count changes.
		/// Returns early, without binding events, when no deal is active, the deal is empty, or the
		/// animator refuses to prepare or finish.
		/// </summary>
		public void Deal(bool flipOnFinish)
		{
			GenClass.DeckPile deck;
			GenClass.Deal deal;
			int index;
			float speed;

			// Base speed is 0.25 on phones and tablets and 0.35 elsewhere.
			if (PlatformDetector.IsPhoneOrTablet())
			{
				speed = 0.25f;
			}
			else
			{
				speed = 0.35f;
			}

			if (!state.isDealing)
			{
				return;
			}
			// A Speed of zero leaves the base speed as is; otherwise it scales it, e.g. 0.35 × 2 =
			// 0.7 on desktop.
			if (state.deal.Speed != 0f)
			{
				speed *= state.deal.Speed;
			}

			deal = state.deal;
			deck = state.ruleSet;
			if (deal.Cards.Length <= 0)
			{
				return;
			}

			// The board is saved before the loop below changes deck and pile counts; the copy at
			// the end of the method restores it.
			gen.CopyState(gen.BackupState, in gen.Board, true, true);

			// Failing here returns before any count is changed, so the backup needs no restore.
			if (!cards.PrepareAnimation(deal.Cards.Length, 1, speed, null))
			{
				return;
			}

			for (index = 0; index < deal.Cards.Length; index++)
			{
				// Always the current top of the deck, since each placed card lowers the deck count
				// by one.
				int from = deck.State.NumCards - 1;
				bool faceUp = deal.Cards.GetCard(index).FaceUp;
				// Place codes are tested in this order: 200+ tableau, 300+ fan, 600+ reserve, 100+
				// cell, 500 waste, 10+ foundation. For example 203 sends the card to tableau 3 and
				// 12 to foundation 2. An unknown code is logged and skipped without lowering the
				// deck count, so the next card is taken from the same top index.
				if (deal.Place[index] >= 200 && deal.Place[index] < 200 + state.tableaus.GetCount())
				{
					CardGroup cardGroup = state.tableaus.GetGroup(deal.Place[index] - 200);
					// The post-increment hands this card the target's current count as its slot
					// and reserves the next slot for a later card in the same deal.
					cards.AddCardToAnimation(deck, from, cardGroup, cardGroup.State.NumCards++, faceUp, false);
					deck.State.NumCards -= 1;
				}
				else if (deal.Place[index] >= 300 && deal.Place[index] < 300 + state.fans.GetCount())
				{
					CardGroup cardGroup2 = state.fans.GetGroup(deal.Place[index] - 300);
					cards.AddCardToAnimation(deck, from, cardGroup2, cardGroup2.State.NumCards++, faceUp, false);
					deck.State.NumCards -= 1;
				}
				else if (deal.Place[index] >= 600 && deal.Place[index] < 600 + state.reserves.GetCount())
				{
					CardGroup cardGroup3 = state.reserves.GetGroup(deal.Place[index] - 600);
					cards.AddCardToAnimation(deck, from, cardGroup3, cardGroup3.State.NumCards++, faceUp, false);
					deck.State.NumCards -= 1;
				}
				else if (deal.Place[index] >= 100 && deal.Place[index] < 100 + state.cells.GetCount())
				{
					CardGroup cardGroup4 = state.cells.GetGroup(deal.Place[index] - 100);
					cards.AddCardToAnimation(deck, from, cardGroup4, cardGroup4.State.NumCards++, faceUp, false);
					deck.State.NumCards -= 1;
				}
				else if (deal.Place[index] == 500)
				{
					GenClass.WastePile waste = state.rules;
					cards.AddCardToAnimation(deck, from, waste, waste.State.NumCards++, faceUp, false);
					deck.State.NumCards -= 1;
				}
				else if (deal.Place[index] >= 10 && deal.Place[index] < 10 + state.foundations.GetCount())
				{
					CardGroup cardGroup5 = state.foundations.GetGroup(deal.Place[index] - 10);
					cards.AddCardToAnimation(deck, from, cardGroup5, cardGroup5.State.NumCards++, faceUp, false);
					deck.State.NumCards -= 1;
				}
				else
				{
					Log2.Error("Unknown deal place: " + deal.Place[index].ToString());
				}
			}
			// For each tableau, the last queued card whose PreviousGroup is that tableau is turned
			// face up; in LastCardsFaceUp deals that slot is also drawn at half alpha.
			if (deal.Type == GenClass.DealType.LastCardsFaceUp || deal.Type == GenClass.DealType.Klondike)
			{
				for (index = 0; index < state.tableaus.GetCount(); index++)
				{
					int found = -1;
					// The scan does not stop at a match, so the highest matching slot index wins.
					for (int k = 0; k < session.GetCards().Animations[0].CardCount(); k++)
					{
						bool flag4 = session.GetCards().Animations[0].Slots[k].PreviousGroup == state.tableaus.GetGroup(index);
						if (flag4)
						{
							found = k;
						}
					}
					bool flag5 = found >= 0;
					if (flag5)
					{
						session.GetCards().Animations[0].Slots[found].HeldCard.FaceUp2 = true;
						bool flag6 = deal.Type == GenClass.DealType.LastCardsFaceUp;
						if (flag6)
						{
							session.GetCards().Animations[0].Slots[found].Alpha = 0.5f;
						}
					}
				}
			}
			// Restores the board counts saved before the loop, undoing the increments made while
			// queuing.
			gen.CopyState(gen.Board, in gen.BackupState, true, true);
			if (!cards.FinishAddingCards(true))
			{
				return;
			}
			this.BindCardEvents(true);
			// 1 when flipOnFinish is set, otherwise 0; HasDealInProgress reads this value.
			session.GetCards().Animations[0].DealMode = (flipOnFinish ? 1 : 0);
		}

		/// <summary>
		/// Moves count cards from the deck pile (ruleSet) to the waste pile (rules). They take the
		/// facing of the waste's card 0, or face up when the waste is empty. A deck holding fewer
		/// than count cards logs an error and moves nothing.
		/// </summary>
		public void DrawCards(int count, float speed)
		{
			GenClass.DeckPile deck = state.ruleSet;
			if (deck.State.NumCards < count)
			{
				Log2.Error("Not enough cards in deck");
				return;
			}
			bool faceUp;
			if (state.rules.GetNumCards() > 0)
			{
				faceUp = state.rules.GetCardAt(0).IsFaceUp();
			}
			else
			{
				faceUp = true;
			}
			cards.MoveCardsBunch(count, 1, 0, deck, state.rules, faceUp, speed, null, false);
			this.BindCardEvents(false);
		}

		/// <summary>
		/// Moves count cards from tableau from to foundation to. The checks require both indexes in
		/// range and at least count cards in the tableau.
		/// </summary>
		public void MoveWasteToTableau(int count, int from, int to, float speed, bool faceUp = true)
		{
			if (from < 0 || from >= this.state.tableaus.GetCount() || to < 0 || to >= this.state.foundations.GetCount() || this.state.tableaus.GetGroup(from).State.NumCards < count)
			{
				Log2.Error("Parameter Error");
				return;
			}
			// A run of exactly 13 cards uses StartMoveCards at a fixed speed of 0.2, ignoring the
			// speed argument, and starts at index NumCards - 13; a tableau of 20 cards starts at
			// index 7.
			if (count == 13)
			{
				this.cards.StartMoveCards(count, 1, true, 1, this.state.tableaus.GetGroup(from), this.state.foundations.GetGroup(to), this.state.tableaus.GetGroup(from).State.NumCards - count, faceUp, 0.2f, null, false);
			}
			else
			{
				this.cards.MoveCardsBunch(count, 1, 0, this.state.tableaus.GetGroup(from), this.state.foundations.GetGroup(to), faceUp, speed * this.speedFactor, null, false);
			}
			this.BindCardEvents(false);
		}

		/// <summary>
		/// Moves one card from tableau from to cell to; the tableau must hold at least one card.
		/// </summary>
		public void MoveStockToTableau(int from, int to, float speed)
		{
			if (from < 0 || from >= this.state.tableaus.GetCount() || to < 0 || to >= this.state.cells.GetCount() || this.state.tableaus.GetGroup(from).State.NumCards < 1)
			{
				Log2.Error("Parameter Error");
				return;
			}
			this.cards.MoveCardsBunch(1, 1, 0, this.state.tableaus.GetGroup(from), this.state.cells.GetGroup(to), true, speed, null, false);
			this.BindCardEvents(false);
		}

		/// <summary>
		/// Moves one card from tableau from onto the waste pile (rules).
		/// </summary>
		public void MoveTableauToWaste(int from, float speed)
		{
			if (from < 0 || from >= this.state.tableaus.GetCount() || this.state.tableaus.GetGroup(from).State.NumCards < 1)
			{
				Log2.Error("Parameter Error");
				return;
			}
			this.cards.MoveCardsBunch(1, 1, 0, this.state.tableaus.GetGroup(from), this.state.rules, true, speed, null, false);
			this.BindCardEvents(false);
		}

		/// <summary>
		/// Moves count cards from tableau from to reserve to. When together is set, all count cards
		/// travel in one step instead of one per step.
		/// </summary>
		public void MoveWasteToReserve(int count, int from, int to, float speed, bool together)
		{
			int perStep;
			if (from < 0 || from >= this.state.tableaus.GetCount() || to < 0 || to >= this.state.reserves.GetCount() || this.state.tableaus.GetGroup(from).State.NumCards < count)
			{
				Log2.Error("Parameter Error");
				return;
			}
			perStep = 1;
			if (together)
			{
				perStep = count;
			}
			this.cards.MoveCardsBunch(count, perStep, 0, this.state.tableaus.GetGroup(from), this.state.reserves.GetGroup(to), true, speed, null, false);
			this.BindCardEvents(false);
		}

		/// <summary>
		/// Moves count cards from fan from to foundation to at speed times speedFactor. The
		/// nullable faceUp is passed through unchanged, and null is its default.
		/// </summary>
		public void MoveTableauToColumn(int count, int from, int to, float speed, bool? faceUp = null)
		{
			if (from < 0 || from >= this.state.fans.GetCount() || to < 0 || to >= this.state.foundations.GetCount() || this.state.fans.GetGroup(from).State.NumCards < count)
			{
				Log2.Error("Parameter Error");
				return;
			}
			this.cards.MoveCardsBunch(count, 1, 0, this.state.fans.GetGroup(from), this.state.foundations.GetGroup(to), faceUp, speed * this.speedFactor, null, false);
			this.BindCardEvents(false);
		}

		/// <summary>
		/// Moves one card from fan from to cell to, passing null for the facing.
		/// </summary>
		public void MoveTableauToStock(int from, int to, float speed)
		{
			if (from < 0 || from >= this.state.fans.GetCount() || to < 0 || to >= this.state.cells.GetCount() || this.state.fans.GetGroup(from).State.NumCards < 1)
			{
				Log2.Error("Parameter Error");
				return;
			}
			this.cards.MoveCardsBunch(1, 1, 0, this.state.fans.GetGroup(from), this.state.cells.GetGroup(to), null, speed, null, false);
			this.BindCardEvents(false);
		}

		/// <summary>
		/// Moves one card from fan from onto the waste pile (rules), passing null for the facing.
		/// </summary>
		public void MoveStockToWaste(int from, float speed)
		{
			if (from < 0 || from >= this.state.fans.GetCount() || this.state.fans.GetGroup(from).State.NumCards < 1)
			{
				Log2.Error("Parameter Error");
				return;
			}
			this.cards.MoveCardsBunch(1, 1, 0, this.state.fans.GetGroup(from), this.state.rules, null, speed, null, false);
			this.BindCardEvents(false);
		}

		/// <summary>
		/// Moves count cards from cell from to foundation to at speed times speedFactor.
		/// </summary>
		public void MoveReserveToTableau(int count, int from, int to, float speed)
		{
			if (from < 0 || from >= this.state.cells.GetCount() || to < 0 || to >= this.state.foundations.GetCount() || this.state.cells.GetGroup(from).State.NumCards < count)
			{
				Log2.Error("Parameter Error");
				return;
			}
			this.cards.MoveCardsBunch(count, 1, 0, this.state.cells.GetGroup(from), this.state.foundations.GetGroup(to), null, speed * this.speedFactor, null, false);
			this.BindCardEvents(false);
		}

		/// <summary>
		/// Moves count cards from cell from to tableau to.
		/// </summary>
		public void MoveReserveToFoundation(int count, int from, int to, float speed)
		{
			if (from < 0 || from >= this.state.cells.GetCount() || to < 0 || to >= this.state.tableaus.GetCount() || this.state.cells.GetGroup(from).State.NumCards < count)
			{
				Log2.Error("Parameter Error");
				return;
			}
			this.cards.MoveCardsBunch(count, 1, 0, this.state.cells.GetGroup(from), this.state.tableaus.GetGroup(to), null, speed, null, false);
			this.BindCardEvents(false);
		}

		/// <summary>
		/// Deals count cards from cells onto tableaus one at a time. Local copies of pile sizes
		/// give each card its source and target index without touching the board. matchIndex sends
		/// each card to the tableau with its cell's index and needs equal cell and tableau counts.
		/// cycleTarget moves the target on by one after each card, wrapping to 0, and skipEmpty
		/// moves the source on to the next cell that still has cards in the copy.
		/// </summary>
		public void MoveTableauRun(int count, int from, int to, bool skipEmpty, bool cycleTarget, bool matchIndex, float speed)
		{
			if (from < 0 || from >= this.state.cells.GetCount() || to < 0 || to >= this.state.tableaus.GetCount() || (matchIndex && this.state.cells.GetCount() != this.state.tableaus.GetCount()))
			{
				Log2.Error("Parameter Error");
				return;
			}
			// Snapshots of pile sizes: cellSizes counts down as cards are queued and sizes counts
			// up, because the board itself is not changed while queuing.
			int[] sizes = new int[this.state.tableaus.GetCount()];
			int[] cellSizes = new int[this.state.cells.GetCount()];
			for (int i = 0; i < this.state.cells.GetCount(); i++)
			{
				cellSizes[i] = this.state.cells.GetGroup(i).State.NumCards;
			}
			for (int i = 0; i < this.state.tableaus.GetCount(); i++)
			{
				sizes[i] = this.state.tableaus.GetGroup(i).State.NumCards;
			}
			this.cards.PrepareAnimation(count, 1, speed, null);
			for (int n = 0; n < count; n++)
			{
				if (matchIndex)
				{
					to = from;
				}
				CardGroup source = this.state.cells.GetGroup(from);
				CardGroup target = this.state.tableaus.GetGroup(to);
				// The source index is the top of the current cell's copy, which drops by one per
				// queued card.
				this.cards.AddCardToAnimation(source, --cellSizes[from], target, sizes[to]++, true, false);
				if (cycleTarget)
				{
					to++;
					if (to >= this.state.tableaus.GetCount())
					{
						to = 0;
					}
				}
				if (skipEmpty)
				{
					// The search stops at the next cell whose copy still holds cards, or after
					// cells.GetCount()+1 steps when none does. Example with cells [2,0,1] and from
					// 0: after the first card the copy is [1,0,1], and cell 1 is skipped so from
					// becomes 2; after the next card from returns to 0.
					int tries = 0;
					do
					{
						from++;
						if (from >= this.state.cells.GetCount())
						{
							from = 0;
						}
						tries++;
					}
					while (cellSizes[from] == 0 && tries <= this.state.cells.GetCount());
				}
			}
			this.cards.FinishAddingCards(true);
			this.BindCardEvents(false);
		}

		/// <summary>
		/// Moves count cards from cell from to reserve to.
		/// </summary>
		public void MoveTableauToFoundation(int count, int from, int to, float speed)
		{
			if (from < 0 || from >= this.state.cells.GetCount() || to < 0 || to >= this.state.reserves.GetCount() || this.state.cells.GetGroup(from).State.NumCards < count)
			{
				Log2.Error("Parameter Error");
				return;
			}
			this.cards.MoveCardsBunch(count, 1, 0, this.state.cells.GetGroup(from), this.state.reserves.GetGroup(to), null, speed, null, false);
			this.BindCardEvents(false);
		}

		/// <summary>
		/// Moves count cards from foundation from to tableau to.
		/// </summary>
		public void MoveFoundationToTableau(int count, int from, int to, float speed)
		{
			if (from < 0 || from >= this.state.foundations.GetCount() || to < 0 || to >= this.state.tableaus.GetCount() || this.state.foundations.GetGroup(from).State.NumCards < count)
			{
				Log2.Error("Parameter Error");
				return;
			}
			this.cards.MoveCardsBunch(count, 1, 0, this.state.foundations.GetGroup(from), this.state.tableaus.GetGroup(to), null, speed, null, false);
			this.BindCardEvents(false);
		}

		/// <summary>
		/// Moves count cards from foundation from to fan to.
		/// </summary>
		public void MoveFoundationToReserve(int count, int from, int to, float speed)
		{
			if (from < 0 || from >= this.state.foundations.GetCount() || to < 0 || to >= this.state.fans.GetCount() || this.state.foundations.GetGroup(from).State.NumCards < count)
			{
				Log2.Error("Parameter Error");
				return;
			}
			this.cards.MoveCardsBunch(count, 1, 0, this.state.foundations.GetGroup(from), this.state.fans.GetGroup(to), null, speed, null, false);
			this.BindCardEvents(false);
		}

		/// <summary>
		/// Moves count cards from foundation from to reserve to.
		/// </summary>
		public void MoveFoundationToReserveSlot(int count, int from, int to, float speed)
		{
			if (from < 0 || from >= this.state.foundations.GetCount() || to < 0 || to >= this.state.reserves.GetCount() || this.state.foundations.GetGroup(from).State.NumCards < count)
			{
				Log2.Error("Parameter Error");
				return;
			}
			this.cards.MoveCardsBunch(count, 1, 0, this.state.foundations.GetGroup(from), this.state.reserves.GetGroup(to), null, speed, null, false);
			this.BindCardEvents(false);
		}

		/// <summary>
		/// Moves count cards between two foundations; the checks do not reject from equal to to.
		/// </summary>
		public void MoveFoundationToFoundation(int count, int from, int to, float speed)
		{
			if (from < 0 || from >= this.state.foundations.GetCount() || to < 0 || to >= this.state.foundations.GetCount() || this.state.foundations.GetGroup(from).State.NumCards < count)
			{
				Log2.Error("Parameter Error");
				return;
			}
			this.cards.MoveCardsBunch(count, 1, 0, this.state.foundations.GetGroup(from), this.state.foundations.GetGroup(to), null, speed, null, false);
			this.BindCardEvents(false);
		}

		/// <summary>
		/// Moves count cards from the waste pile (rules) to foundation to at speed times
		/// speedFactor.
		/// </summary>
		public void MoveStockToReserve(int count, int to, float speed)
		{
			if (to < 0 || to >= this.state.foundations.GetCount() || this.state.rules.State.NumCards < count)
			{
				Log2.Error("Parameter Error");
				return;
			}
			this.cards.MoveCardsBunch(count, 1, 0, this.state.rules, this.state.foundations.GetGroup(to), null, speed * this.speedFactor, null, false);
			this.BindCardEvents(false);
		}

		/// <summary>
		/// Moves count cards from the waste pile (rules) to reserve to.
		/// </summary>
		public void MoveWasteToReserveStack(int count, int to, float speed)
		{
			if (to < 0 || to >= this.state.reserves.GetCount() || this.state.rules.State.NumCards < count)
			{
				Log2.Error("Parameter Error");
				return;
			}
			this.cards.MoveCardsBunch(count, 1, 0, this.state.rules, this.state.reserves.GetGroup(to), null, speed, null, false);
			this.BindCardEvents(false);
		}

		/// <summary>
		/// Moves count cards from the deck pile (ruleSet) face up to foundation to at speed times
		/// speedFactor.
		/// </summary>
		public void MoveWasteToTableauStack(int count, int to, float speed)
		{
			if (to < 0 || to >= this.state.foundations.GetCount() || this.state.ruleSet.State.NumCards < count)
			{
				Log2.Error("Parameter Error");
				return;
			}
			this.cards.MoveCardsBunch(count, 1, 0, this.state.ruleSet, this.state.foundations.GetGroup(to), true, speed * this.speedFactor, null, false);
			this.BindCardEvents(false);
		}

		/// <summary>
		/// Spreads up to count deck cards over tableaus starting at to. An empty deck returns
		/// without logging, and count is clamped to the deck size. Spread 0 puts every card on one
		/// tableau, 1 moves on after each card, and k moves on after every k-th card. With spread
		/// 3, to 0 and 7 cards, cards 0–2 go to tableau 0, 3–5 to tableau 1 and 6 to tableau 2,
		/// wrapping past the last tableau to 0.
		/// </summary>
		public void MoveWasteFanOut(int count, int to, short spread, float speed)
		{
			GenClass.DeckPile deck = this.state.ruleSet;
			if (deck.State.NumCards < 1)
			{
				return;
			}
			if (count > deck.State.NumCards)
			{
				count = deck.State.NumCards;
			}
			if (to < 0 || to >= this.state.tableaus.GetCount() || this.state.ruleSet.State.NumCards < count)
			{
				Log2.Error("Parameter Error");
				return;
			}
			int[] sizes = new int[this.state.tableaus.GetCount()];
			for (int i = 0; i < this.state.tableaus.GetCount(); i++)
			{
				sizes[i] = this.state.tableaus.GetGroup(i).State.NumCards;
			}
			this.cards.PrepareAnimation(count, 1, speed, null);
			for (int n = 0; n < count; n++)
			{
				// The deck is not shrunk while queuing, so card n is taken n places below the top.
				this.cards.AddCardToAnimation(this.state.ruleSet, this.state.ruleSet.State.NumCards - 1 - n, this.state.tableaus.GetGroup(to), sizes[to]++, true, false);
				if (spread == 0)
				{
					continue;
				}
				// For spread k above 1, the target advances only when n is the last card of a
				// group of k (n % k == k - 1).
				if (spread != 1 && n % spread != spread - 1)
				{
					continue;
				}
				to++;
				if (to >= this.state.tableaus.GetCount())
				{
					to = 0;
				}
			}
			this.cards.FinishAddingCards(true);
			this.BindCardEvents(false);
		}

		/// <summary>
		/// Like MoveWasteFanOut, but targets fans and either keeps one fan (cycleTarget false) or
		/// moves on to the next fan after every card, wrapping to 0.
		/// </summary>
		public void MoveWasteRun(int count, int to, bool cycleTarget, float speed)
		{
			GenClass.DeckPile deck = this.state.ruleSet;
			if (deck.State.NumCards < 1)
			{
				return;
			}
			if (count > deck.State.NumCards)
			{
				count = deck.State.NumCards;
			}
			if (to < 0 || to >= this.state.fans.GetCount() || this.state.ruleSet.State.NumCards < count)
			{
				Log2.Error("Parameter Error");
				return;
			}
			int[] sizes = new int[this.state.fans.GetCount()];
			for (int i = 0; i < this.state.fans.GetCount(); i++)
			{
				sizes[i] = this.state.fans.GetGroup(i).State.NumCards;
			}
			this.cards.PrepareAnimation(count, 1, speed, null);
			for (int n = 0; n < count; n++)
			{
				this.cards.AddCardToAnimation(this.state.ruleSet, this.state.ruleSet.State.NumCards - 1 - n, this.state.fans.GetGroup(to), sizes[to]++, true, false);
				if (cycleTarget)
				{
					to++;
					if (to >= this.state.fans.GetCount())
					{
						to = 0;
					}
				}
			}
			this.cards.FinishAddingCards(true);
			this.BindCardEvents(false);
		}

		/// <summary>
		/// Spreads up to count deck cards over reserves with the same spread rule as
		/// MoveWasteFanOut. An empty deck returns silently, and only the reserve index is checked
		/// after count is clamped.
		/// </summary>
		public void MoveWasteToReserves(int count, int to, int spread, float speed)
		{
			GenClass.DeckPile deck = this.state.ruleSet;
			if (deck.State.NumCards <= 0)
			{
				return;
			}
			if (count > this.state.ruleSet.State.NumCards)
			{
				count = deck.State.NumCards;
			}
			if (to < 0 || to >= this.state.reserves.GetCount())
			{
				Log2.Error("Parameter Error");
				return;
			}
			int[] sizes = new int[this.state.reserves.GetCount()];
			for (int i = 0; i < this.state.reserves.GetCount(); i++)
			{
				sizes[i] = this.state.reserves.GetGroup(i).State.NumCards;
			}
			this.cards.PrepareAnimation(count, 1, speed, null);
			for (int n = 0; n < count; n++)
			{
				this.cards.AddCardToAnimation(this.state.ruleSet, this.state.ruleSet.State.NumCards - 1 - n, this.state.reserves.GetGroup(to), sizes[to]++, true, false);
				if (spread == 0)
				{
					continue;
				}
				if (spread != 1 && n % spread != spread - 1)
				{
					continue;
				}
				to++;
				if (to >= this.state.reserves.GetCount())
				{
					to = 0;
				}
			}
			this.cards.FinishAddingCards(true);
			this.BindCardEvents(false);
		}

		/// <summary>
		/// Deals up to count deck cards onto cells starting at to, moving on to the next cell after
		/// each card when cycleTarget is set and wrapping to 0.
		/// </summary>
		public void MoveWasteToFoundationRun(int count, int to, bool cycleTarget, float speed)
		{
			GenClass.DeckPile deck = this.state.ruleSet;
			if (deck.State.NumCards < 1)
			{
				return;
			}
			if (count > deck.State.NumCards)
			{
				count = deck.State.NumCards;
			}
			if (to < 0 || to >= this.state.cells.GetCount() || this.state.ruleSet.State.NumCards < count)
			{
				Log2.Error("Parameter Error");
				return;
			}
			int[] sizes = new int[this.state.cells.GetCount()];
			for (int i = 0; i < this.state.cells.GetCount(); i++)
			{
				sizes[i] = this.state.cells.GetGroup(i).State.NumCards;
			}
			this.cards.PrepareAnimation(count, 1, speed, null);
			for (int n = 0; n < count; n++)
			{
				this.cards.AddCardToAnimation(this.state.ruleSet, this.state.ruleSet.State.NumCards - 1 - n, this.state.cells.GetGroup(to), sizes[to]++, true, false);
				if (cycleTarget)
				{
					to++;
					if (to >= this.state.cells.GetCount())
					{
						to = 0;
					}
				}
			}
			this.cards.FinishAddingCards(true);
			this.BindCardEvents(false);
		}

		/// <summary>
		/// Moves count cards from reserve from face up to foundation to at speed times speedFactor.
		/// </summary>
		public void MoveReserveToColumn(int count, int from, int to, float speed)
		{
			CardGroup reserve = this.state.reserves.GetGroup(from);
			if (from < 0 || from >= this.state.reserves.GetCount() || to < 0 || to >= this.state.foundations.GetCount() || reserve.State.NumCards < count)
			{
				Log2.Error("Parameter Error");
				return;
			}
			this.cards.MoveCardsBunch(count, 1, 0, this.state.reserves.GetGroup(from), this.state.foundations.GetGroup(to), true, speed * this.speedFactor, null, false);
			this.BindCardEvents(false);
		}

		/// <summary>
		/// Moves count cards from reserve from to tableau to, all in one step when together is set.
		/// </summary>
		public void MoveReserveToTableauStack(int count, int from, int to, float speed, bool together)
		{
			CardGroup reserve = this.state.reserves.GetGroup(from);
			if (from < 0 || from >= this.state.reserves.GetCount() || to < 0 || to >= this.state.tableaus.GetCount() || reserve.State.NumCards < count)
			{
				Log2.Error("Parameter Error");
				return;
			}
			int perStep = 1;
			if (together)
			{
				perStep = count;
			}
			this.cards.MoveCardsBunch(count, perStep, 0, this.state.reserves.GetGroup(from), this.state.tableaus.GetGroup(to), null, speed, null, false);
			this.BindCardEvents(false);
		}

		/// <summary>
		/// Moves count cards from reserve from face up to fan to.
		/// </summary>
		public void MoveReserveToBoard(int count, int from, int to, float speed)
		{
			CardGroup reserve = this.state.reserves.GetGroup(from);
			if (from < 0 || from >= this.state.reserves.GetCount() || to < 0 || to >= this.state.fans.GetCount() || reserve.State.NumCards < count)
			{
				Log2.Error("Parameter Error");
				return;
			}
			this.cards.MoveCardsBunch(count, 1, 0, this.state.reserves.GetGroup(from), this.state.fans.GetGroup(to), true, speed, null, false);
			this.BindCardEvents(false);
		}

		/// <summary>
		/// Moves count cards from reserve from face up to cell to.
		/// </summary>
		public void MoveReserveToFoundationSlot(int count, int from, int to, float speed)
		{
			CardGroup reserve = this.state.reserves.GetGroup(from);
			if (from < 0 || from >= this.state.reserves.GetCount() || to < 0 || to >= this.state.cells.GetCount() || reserve.State.NumCards < count)
			{
				Log2.Error("Parameter Error");
				return;
			}
			this.cards.MoveCardsBunch(count, 1, 0, this.state.reserves.GetGroup(from), this.state.cells.GetGroup(to), true, speed, null, false);
			this.BindCardEvents(false);
		}

		/// <summary>
		/// Identical indexes are rejected first with their own message; after that it moves count
		/// cards face up from reserve from to reserve to.
		/// </summary>
		public void MoveReserveToReserve(int count, int from, int to, float speed)
		{
			if (from == to)
			{
				Log2.Error("Reserves are the same: " + from.ToString());
				return;
			}
			CardGroup reserve = this.state.reserves.GetGroup(from);
			if (from < 0 || from >= this.state.reserves.GetCount() || to < 0 || to >= this.state.reserves.GetCount() || reserve.State.NumCards < count)
			{
				Log2.Error("Parameter Error");
				return;
			}
			this.cards.MoveCardsBunch(count, 1, 0, this.state.reserves.GetGroup(from), this.state.reserves.GetGroup(to), true, speed, null, false);
			this.BindCardEvents(false);
		}

		/// <summary>
		/// Moves count cards from reserve from face up onto the waste pile (rules).
		/// </summary>
		public void MoveReserveToStock(int count, int from, float speed)
		{
			CardGroup reserve = this.state.reserves.GetGroup(from);
			if (from < 0 || from >= this.state.reserves.GetCount() || reserve.State.NumCards < count)
			{
				Log2.Error("Parameter Error");
				return;
			}
			this.cards.MoveCardsBunch(count, 1, 0, this.state.reserves.GetGroup(from), this.state.rules, true, speed, null, false);
			this.BindCardEvents(false);
		}

		/// <summary>
		/// Moves count cards from the waste pile (rules) face up to tableau to.
		/// </summary>
		public void MoveStockToColumn(int count, int to, float speed)
		{
			if (to < 0 || to >= this.state.tableaus.GetCount() || this.state.rules.State.NumCards < count)
			{
				Log2.Error("Parameter Error");
				return;
			}
			this.cards.MoveCardsBunch(count, 1, 0, this.state.rules, this.state.tableaus.GetGroup(to), true, speed, null, false);
			this.BindCardEvents(false);
		}

		/// <summary>
		/// Moves count cards from the waste pile (rules) face up to fan to.
		/// </summary>
		public void MoveStockToFoundationSlot(int count, int to, float speed)
		{
			if (to < 0 || to >= this.state.fans.GetCount() || this.state.rules.State.NumCards < count)
			{
				Log2.Error("Parameter Error");
				return;
			}
			this.cards.MoveCardsBunch(count, 1, 0, this.state.rules, this.state.fans.GetGroup(to), true, speed, null, false);
			this.BindCardEvents(false);
		}

		/// <summary>
		/// Moves count cards from the waste pile (rules) back onto the deck pile (ruleSet), taking
		/// the deck card 0's facing, all in one step when together is set.
		/// </summary>
		public void MoveWasteToStockCount(int count, bool together, float speed)
		{
			if (this.state.rules.State.NumCards < count)
			{
				Log2.Error("Parameter Error");
				return;
			}
			int perStep = 1;
			if (together)
			{
				perStep = count;
			}
			sbyte flip = 1;
			// The flip argument is 0 when the waste's card 0 and the deck's card 0 already face
			// the same way, and 1 when they differ.
			if (this.state.rules.GetCardAt(0).FaceUp2 == this.state.ruleSet.GetCardChecked(0, true).FaceUp2)
			{
				flip = 0;
			}
			this.cards.MoveCardsBunch(count, perStep, flip, this.state.rules, this.state.ruleSet, this.state.ruleSet.GetCardChecked(0, true).FaceUp2, speed, null, false);
			this.BindCardEvents(false);
		}

		/// <summary>
		/// Moves count cards between tableaus with count as the per-step size, so the whole run
		/// travels in a single step.
		/// </summary>
		public void MoveTableauSwap(int count, int from, int to, float speed)
		{
			if (from < 0 || from >= this.state.tableaus.GetCount() || to < 0 || to >= this.state.tableaus.GetCount() || this.state.tableaus.GetGroup(from).State.NumCards < count)
			{
				Log2.Error("Parameter Error");
				return;
			}
			this.cards.MoveCardsBunch(count, count, 0, this.state.tableaus.GetGroup(from), this.state.tableaus.GetGroup(to), true, speed, null, false);
			this.BindCardEvents(false);
		}

		/// <summary>
		/// Moves count cards face up between fans, one card per step.
		/// </summary>
		public void MoveStockSwap(int count, int from, int to, float speed)
		{
			if (from < 0 || from >= this.state.fans.GetCount() || to < 0 || to >= this.state.fans.GetCount() || this.state.fans.GetGroup(from).State.NumCards < count)
			{
				Log2.Error("Parameter Error");
				return;
			}
			this.cards.MoveCardsBunch(count, 1, 0, this.state.fans.GetGroup(from), this.state.fans.GetGroup(to), true, speed, null, false);
			this.BindCardEvents(false);
		}

		/// <summary>
		/// Source and target are the same tableau, so the card only changes facing: face up unless
		/// faceDown is set. The tableau must hold at least one card.
		/// </summary>
		public void FlipTableauCard(int index, float speed, bool faceDown)
		{
			if (index < 0 || index >= this.state.tableaus.GetCount() || this.state.tableaus.GetGroup(index).State.NumCards < 1)
			{
				Log2.Error("Parameter Error");
				return;
			}
			this.cards.MoveCards(this.state.tableaus.GetGroup(index), this.state.tableaus.GetGroup(index), !faceDown, speed, null, false);
			this.BindCardEvents(false);
		}

		/// <summary>
		/// Same as FlipTableauCard, for fan index.
		/// </summary>
		public void FlipStockCard(int index, float speed, bool faceDown)
		{
			if (index < 0 || index >= this.state.fans.GetCount() || this.state.fans.GetGroup(index).State.NumCards < 1)
			{
				Log2.Error("Parameter Error");
				return;
			}
			this.cards.MoveCards(this.state.fans.GetGroup(index), this.state.fans.GetGroup(index), !faceDown, speed, null, false);
			this.BindCardEvents(false);
		}

		/// <summary>
		/// Same as FlipTableauCard, for reserve index.
		/// </summary>
		public void FlipReserveCard(int index, float speed, bool faceDown)
		{
			if (index < 0 || index >= this.state.reserves.GetCount() || this.state.reserves.GetGroup(index).State.NumCards < 1)
			{
				Log2.Error("Parameter Error");
				return;
			}
			this.cards.MoveCards(this.state.reserves.GetGroup(index), this.state.reserves.GetGroup(index), !faceDown, speed, null, false);
			this.BindCardEvents(false);
		}

		/// <summary>
		/// Swaps the cards at positions from and to within one group, with no range check here.
		/// </summary>
		public void MoveGroup(CardGroup group, short from, short to, float speed)
		{
			this.cards.SwapCardsAnimated(group, from, to, speed, null, false);
			this.BindCardEvents(false);
		}

		/// <summary>
		/// Gathers cards back into the deck pile, choosing the source by variant. The deck capacity
		/// is first forced to vars.TotalCards. Clock and Stonewall are refused as an internal
		/// error. The listed variant groups gather reserve 0, all tableaus, or the whole waste
		/// pile, and every other variant gathers all foundations. The first argument is not read.
		/// </summary>
		public void MoveAllCards(int unused, float speed)
		{
			if (gen.Board.ruleSet.GetMaxCardsChecked() != gen.Board.vars.TotalCards)
			{
				gen.Board.ruleSet.SetMaxCards(gen.Board.vars.TotalCards);
			}
			if (!this.CanMove())
			{
				Log2.ReportInternalError(null);
				return;
			}
			// These variants gather only reserve 0, at four times the speed.
			if (gen.variant == gen.ExcludedGameNumHigh || gen.variant == gen.HalfDeckGameNum || gen.variant == gen.FullDeckGameNum || gen.variant == gen.ClassicVariant)
			{
				this.MoveReserveToWaste(0, speed * 4f);
				return;
			}
			if (gen.variant == gen.FreeCellIndex || gen.variant == gen.BaseDealCount || gen.variant == gen.CurdsAndWheyAltIndex || gen.variant == gen.ModeKlondikeFive || gen.variant == gen.ModeKlondikeEight || gen.variant == gen.RainbowIndex || gen.variant == gen.AustralianPatienceIndex)
			{
				// These variants gather every tableau at half the speed.
				this.MoveAllToStock(speed / 2f);
				return;
			}
			if (gen.variant == gen.ModeReverseDeal)
			{
				this.MoveStockToWasteAll(speed * 4f);
				return;
			}
			MoveAllToWaste(speed);
		}

		/// <summary>
		/// False only for the ClockIndex and StonewallIndex variants.
		/// </summary>
		public bool CanMove()
		{
			if (gen.variant == gen.ClockIndex || gen.variant == gen.StonewallIndex)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Moves every foundation card into the deck pile. Each foundation is emptied from its top
		/// down, and the cards are stacked above the deck's current count in order. Foundations of
		/// 2 and 3 cards give total 5 and fill deck slots NumCards to NumCards+4. All of them take
		/// the facing of the deck's card 0.
		/// </summary>
		public void MoveAllToWaste(float speed)
		{
			int total = 0;
			int added;
			for (int i = 0; i < this.state.foundations.GetCount(); i++)
			{
				total += this.state.foundations.GetGroup(i).State.NumCards;
			}
			// With no foundation cards the method logs and returns before preparing an animation.
			if (total == 0)
			{
				Log2.Error("No cards to move.");
				return;
			}
			// The deck capacity grows to at least total so the incoming cards fit.
			if (this.state.ruleSet.GetMaxCardsChecked() < total)
			{
				this.state.ruleSet.SetMaxCards((short)total);
			}
			this.cards.PrepareAnimation(total, 1, speed, null);
			added = 0;
			for (int g = 0; g < this.state.foundations.GetCount(); g++)
			{
				CardGroup group = this.state.foundations.GetGroup(g);
				for (int n = 0; n < group.State.NumCards; n++)
				{
					this.cards.AddCardToAnimation(group, group.State.NumCards - 1 - n, this.state.ruleSet, this.state.ruleSet.State.NumCards + added, this.state.ruleSet.GetCardChecked(0, true).FaceUp2, false);
					added++;
				}
			}
			this.cards.FinishAddingCards(true);
			this.BindCardEvents(false);
		}

		/// <summary>
		/// Same gathering as MoveAllToWaste, but from all tableaus, with no empty check and no
		/// capacity change.
		/// </summary>
		public void MoveAllToStock(float speed)
		{
			int total = 0;
			int added;
			for (int i = 0; i < this.state.tableaus.GetCount(); i++)
			{
				total += this.state.tableaus.GetGroup(i).State.NumCards;
			}
			this.cards.PrepareAnimation(total, 1, speed, null);
			added = 0;
			for (int g = 0; g < this.state.tableaus.GetCount(); g++)
			{
				CardGroup group = this.state.tableaus.GetGroup(g);
				for (int n = 0; n < group.State.NumCards; n++)
				{
					this.cards.AddCardToAnimation(group, group.State.NumCards - 1 - n, this.state.ruleSet, this.state.ruleSet.State.NumCards + added, this.state.ruleSet.GetCardChecked(0, true).FaceUp2, false);
					added++;
				}
			}
			this.cards.FinishAddingCards(true);
			this.BindCardEvents(false);
		}

		/// <summary>
		/// Same gathering as MoveAllToWaste, but from all fans, growing the deck capacity when
		/// needed and with no empty check.
		/// </summary>
		public void MoveAllToStockFromStock(float speed)
		{
			int total = 0;
			int added;
			for (int i = 0; i < this.state.fans.GetCount(); i++)
			{
				total += this.state.fans.GetGroup(i).State.NumCards;
			}
			if (this.state.ruleSet.GetMaxCardsChecked() < total)
			{
				this.state.ruleSet.SetMaxCards((short)total);
			}
			this.cards.PrepareAnimation(total, 1, speed, null);
			added = 0;
			for (int g = 0; g < this.state.fans.GetCount(); g++)
			{
				CardGroup group = this.state.fans.GetGroup(g);
				for (int n = 0; n < group.State.NumCards; n++)
				{
					this.cards.AddCardToAnimation(group, group.State.NumCards - 1 - n, this.state.ruleSet, this.state.ruleSet.State.NumCards + added, this.state.ruleSet.GetCardChecked(0, true).FaceUp2, false);
					added++;
				}
			}
			this.cards.FinishAddingCards(true);
			this.BindCardEvents(false);
		}

		/// <summary>
		/// Moves every card of reserve from onto the deck pile at the deck card 0's facing, growing
		/// the deck capacity to that count first.
		/// </summary>
		public void MoveReserveToWaste(int from, float speed)
		{
			CardGroup reserve = this.state.reserves.GetGroup(from);
			if (from < 0 || from >= this.state.reserves.GetCount())
			{
				Log2.Error("Parameter Error");
				return;
			}
			if (this.state.ruleSet.GetMaxCardsChecked() < reserve.State.NumCards)
			{
				this.state.ruleSet.SetMaxCards(reserve.State.NumCards);
			}
			this.cards.MoveCardsBunch(reserve.State.NumCards, 1, 0, reserve, this.state.ruleSet, this.state.ruleSet.GetCardChecked(0, true).FaceUp2, speed, null, false);
			this.BindCardEvents(false);
		}

		/// <summary>
		/// Moves the whole waste pile (rules) onto the deck pile at the deck card 0's facing,
		/// growing the deck capacity first.
		/// </summary>
		public void MoveStockToWasteAll(float speed)
		{
			GenClass.WastePile waste = this.state.rules;
			if (this.state.ruleSet.GetMaxCardsChecked() < waste.State.NumCards)
			{
				this.state.ruleSet.SetMaxCards(waste.State.NumCards);
			}
			this.cards.MoveCardsBunch(waste.State.NumCards, 1, 0, waste, this.state.ruleSet, this.state.ruleSet.GetCardChecked(0, true).FaceUp2, speed, null, false);
			this.BindCardEvents(false);
		}

		/// <summary>
		/// Installs the two per-card pickers, which return sound ids. Dealing uses move sounds
		/// first and deal sounds second; other moves use pickup sounds first and drop sounds
		/// second. Every call also stamps effectTimestamp.
		/// </summary>
		public void BindCardEvents(bool dealing)
		{
			if (dealing)
			{
				cards.SetCardComparers(new Cards.CardComparer(this.GetMoveDelayFromCard), new Cards.CardComparer(GetDealDelayFromCard));
			}
			else
			{
				cards.SetCardComparers(new Cards.CardComparer(this.GetFoundationDelayFromCard), new Cards.CardComparer(this.GetMoveDelayFromCard));
			}
			this.MarkEffectTime();
		}

		/// <summary>
		/// Installs pickup sounds as the first picker and drop sounds as the second, each only when
		/// its flag is set and null otherwise, then stamps effectTimestamp.
		/// </summary>
		public void BindCardEventsPair(bool first, bool second)
		{
			if (first & second)
			{
				cards.SetCardComparers(new Cards.CardComparer(this.GetFoundationDelayFromCard), new Cards.CardComparer(this.GetMoveDelayFromCard));
			}
			else if (first)
			{
				cards.SetCardComparers(new Cards.CardComparer(this.GetFoundationDelayFromCard), null);
			}
			else if (second)
			{
				cards.SetCardComparers(null, new Cards.CardComparer(this.GetMoveDelayFromCard));
			}
			else
			{
				cards.SetCardComparers(null, null);
			}
			this.MarkEffectTime();
		}

		private void MarkEffectTime()
		{
			effectTimestamp = session.Game.GameTime;
		}

		public void ClearState()
		{
			effectTimestamp = null;
		}

		public bool HasState()
		{
			return effectTimestamp.HasValue;
		}

		/// <summary>
		/// Returns DealSoundStart plus an offset from ObjectCopier.RandomInt(DealSoundCount), so
		/// each call may pick a different deal sound.
		/// </summary>
		public int GetDealDelay()
		{
			int offset = ObjectCopier.RandomInt(SoundManager.DealSoundCount);
			return SoundManager.DealSoundStart + offset;
		}

		/// <summary>
		/// Matches the Cards.CardComparer shape; the card and index are ignored.
		/// </summary>
		public int GetDealDelayFromCard(in Cards.AnimatedCard card, int index)
		{
			return this.GetDealDelay();
		}

		/// <summary>
		/// Returns PickupSoundStart plus an offset from ObjectCopier.RandomInt(PickupSoundCount).
		/// </summary>
		public int GetFoundationDelay()
		{
			int offset = ObjectCopier.RandomInt(SoundManager.PickupSoundCount);
			return SoundManager.PickupSoundStart + offset;
		}

		public int GetFoundationDelayFromCard(in Cards.AnimatedCard card, int index)
		{
			return this.GetFoundationDelay();
		}

		/// <summary>
		/// Returns DropSoundStart plus an offset from ObjectCopier.RandomInt(DropSoundCount).
		/// </summary>
		public int GetMoveDelay()
		{
			int offset = ObjectCopier.RandomInt(SoundManager.DropSoundCount);
			return SoundManager.DropSoundStart + offset;
		}

		public int GetMoveDelayFromCard(in Cards.AnimatedCard card, int index)
		{
			return this.GetMoveDelay();
		}

		/// <summary>
		/// SetCompletionCallback(null) also installs a handler, so this is true after any call to
		/// it.
		/// </summary>
		public bool HasCallback()
		{
			return session.GetCards().Animations[0].ChangeHandler != null;
		}

		/// <summary>
		/// Plays feedback for one finished card move. It returns early when disabled, with a null
		/// card or negative sound id, or when the card has no group or a negative frame. Unflipped
		/// moves in two variants only consume a skip or play soundId. A card whose PreviousGroup is
		/// a foundation and whose Group is not gets foundation feedback. All other moves consume a
		/// skip, play a turn sound for an in-place flip, stay silent for an in-place move, or play
		/// soundId.
		/// </summary>
		public void OnCardMoved(int soundId, Cards.AnimationKind kind, Cards.AnimatedCard card, bool flipped)
		{
			if (!enabled)
			{
				return;
			}
			if (card == null || soundId < 0)
			{
				Log2.ReportInternalError(null);
				return;
			}
			if (card.Group == null || card.StartFrame < 0 || card.EndFrame < 0)
			{
				Log2.Error("Invalid groups or cards. [" + card.StartFrame.ToString() + ", " + card.EndFrame.ToString() + "]");
				return;
			}
			if (!flipped)
			{
				// In these variants no foundation or sparkle handling runs for unflipped moves.
				if (gen.variant == gen.CurdsAndWheyIndex || gen.variant == gen.SpidersCrossingBaseIndex)
				{
					if (skipCount > 0)
					{
						skipCount--;
						return;
					}
					session.GetDisplayDriver().PlaySoundById(soundId);
					return;
				}
				// True only when PreviousGroup is one of the foundations and the loop below finds
				// that Group is none of them.
				bool toFoundation = false;
				for (int i = 0; i < state.foundations.GetCount(); i++)
				{
					if (card.PreviousGroup != null && card.PreviousGroup == state.foundations.GetGroup(i))
					{
						toFoundation = true;
					}
				}
				if (toFoundation)
				{
					for (int i = 0; i < state.foundations.GetCount(); i++)
					{
						if (card.Group == state.foundations.GetGroup(i))
						{
							toFoundation = false;
						}
					}
				}
				if (toFoundation)
				{
					// A pending skip silences only the sound here; the sparkle below is still
					// decided by the options.
					if (skipCount <= 0)
					{
						// FoundationEffects 2 or 3 plays a sound by the card's rank, and any other
						// value plays soundId; values 1 and 3 enable the sparkle below, so 3 gives
						// both.
						if (session.GetOptions(false).Misc.FoundationEffects == 2 || session.GetOptions(false).Misc.FoundationEffects == 3)
						{
							session.GetDisplayDriver().PlayRankSound(card.CardRef.Rank2);
						}
						else
						{
							session.GetDisplayDriver().PlaySoundById(soundId);
						}
					}
					else
					{
						skipCount--;
					}
					if (session.GetOptions(false).Misc.FoundationEffects == 1 || session.GetOptions(false).Misc.FoundationEffects == 3)
					{
						float scale = 1.4f;
						// The sparkle is 1.4 times the card size; a 100×150 card gives 140×210.
						Vector3 size = new Vector3(session.DeckFactory.CardWidth * scale, session.DeckFactory.CardHeight * scale, 1f);
						Vector3? effectSize = size;
						if (card.PreviousGroup != null)
						{
							// Placed at the previous group's position offset by the card's
							// FixedPos2.
							Vector3 position = new Vector3(card.PreviousGroup.State.Pos.X + card.HeldCard.FixedPos2.X, card.PreviousGroup.State.Pos.Y + card.HeldCard.FixedPos2.Y, card.PreviousGroup.State.Pos.Z + card.HeldCard.FixedPos2.Z);
							CardSparkleEffect sparkle = session.GetSoundManager();
							sparkle.Spawn(in position, in effectSize);
							return;
						}
						CardSparkleEffect sparkleAtCard = session.GetSoundManager();
						sparkleAtCard.Spawn(in card.HeldCard.FixedPos2, in effectSize);
					}
					return;
				}
			}
			if (skipCount > 0)
			{
				skipCount--;
				return;
			}
			// A card that stayed in its group with equal start and end frames only flipped or did
			// not move; it sounds a random turn sound if flipped and nothing otherwise.
			if (card.Group == card.PreviousGroup && card.StartFrame == card.EndFrame)
			{
				if (flipped)
				{
					session.GetDisplayDriver().PlaySoundById(SoundManager.TurnSoundStart + ObjectCopier.RandomInt(SoundManager.TurnSoundCount));
				}
				return;
			}
			session.GetDisplayDriver().PlaySoundById(soundId);
		}

		public void SetSkipCount(int count)
		{
			skipCount = count;
		}

		/// <summary>
		/// Reports whether a skip is pending; only a true consume uses one up, so a false consume
		/// lets a caller check without using one.
		/// </summary>
		public bool ConsumeSkip(bool consume)
		{
			if (skipCount > 0)
			{
				if (consume)
				{
					skipCount--;
				}
				return true;
			}
			return false;
		}

		/// <summary>
		/// Makes the next three Tick calls push the 0.2 s wait deadline before animation updates
		/// resume.
		/// </summary>
		public void ResetDelay()
		{
			waitFrames = 3;
		}
	}
}
