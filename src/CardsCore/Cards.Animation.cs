/*
 * Animates cards across four channels held in Animations, and sets up the deck and element folders
 * and the element lists. Each per-channel method moves its AnimatedCard slots through Status
 * values, starting at 0. Rotation works as progress from 0 to 1, raised each tick by frame time
 * times a rate times the clock's fixed step. UpdateCardPosition turns that progress into a pose:
 * the start (Scale/Destination) plus Rotation times the change (Origin/Extent). A landing card is
 * written into its target CardGroup, NotifyMove reports the start with true and the landing with
 * false, and StopAnimation ends the channel. Deck loading needs LoadDeckPaths to pass first, since
 * it sets IsSorted, which GetDeckGenPath and LoadElements check.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace CardsCore {
	public partial class Cards {
		/// <summary>
		/// Moves one launch at a time along a channel whose Turns must be 1. Height gathers a
		/// launch counter, and a slot starts only while Sequence is below its integer part. A
		/// second pass then moves every launched slot toward PreviousGroup. Example: a gain of 0.4
		/// per tick gives Height 0.4, 0.8, 1.2, so slot 0 starts on the third tick. This method
		/// sets IsDropped but never stops the channel after a normal landing.
		/// </summary>
		public void TickMoveAnimation(int animNum)
        {
            // Only channels 0 to 3 exist; every per-channel method repeats this guard and logs bad
            // numbers.
            if (animNum < 0 || animNum >= 4)
            {
                App.Log2.Error("Bad animation number " + animNum.ToString());
                return;
            }
            Cards.AnimationState state = this.Animations[animNum];
            // Any Turns value other than 1 is rejected, and the channel is stopped.
            if (state.Turns != 1)
            {
                App.Log2.Error("Only one card at a time supported");
                this.StopAnimation(animNum, true);
                return;
            }
            if (state.Sequence < state.CardCount())
            {
                // The gain is Alpha times the frame value times the fixed step; the integer part
                // of Height is how many slots may have started so far.
                state.Height += this.Alpha * this.FrameTime.GetValue() * this.Clock.FixedStepSeconds;
                // A large jump can start several slots in one tick; Height going from 0.9 to 2.3
                // with Sequence 0 starts slots 0 and 1.
                while (state.Sequence < (int)state.Height && state.Sequence < state.CardCount())
                {
                    Cards.AnimatedCard move = state.Slots[state.Sequence];
                    CardGroup fromGroup = move.Group;
                    CardGroup toGroup = move.PreviousGroup;
                    if (move == null || fromGroup == null || toGroup == null)
                    {
                        App.Log2.ReportInternalError((App.Log2.ModuleName)null);
                        return;
                    }
                    // Status 1 marks the slot in flight, IsFaceUp makes DrawAnimatedCard draw it,
                    // and Rotation 0 is the start; the start pose is read from CardRef.
                    move.Status = 1;
                    move.IsFaceUp = true;
                    move.Rotation = 0f;
                    move.Scale = move.CardRef.FixedPos2;
                    move.Destination = move.CardRef.Rot2;
                    // The source group is changed only when the card leaves for another group; a
                    // move within one group is written in place when it lands.
                    if (move.Group != move.PreviousGroup)
                    {
                        // StartFrame must index a card that exists in the source group, or the
                        // channel stops.
                        if (move.StartFrame < 0 || (int)move.StartFrame >= fromGroup.GetNumCards())
                        {
                            App.Log2.Error("Bad from card");
                            this.StopAnimation(animNum, true);
                            return;
                        }
                        // A top card is dropped by lowering the group's count by one and
                        // refreshing. Any lower card is marked Hide2 rather than removed, which
                        // leaves the positions of the cards above it unchanged.
                        if (move.StartFrame == (short)(fromGroup.GetNumCards() - 1))
                        {
                            fromGroup.State.NumCards -= 1;
                            fromGroup.RefreshAndLayout(true);
                        }
                        else
                        {
                            Card card = fromGroup.GetCardSafe(move.StartFrame);
                            if (card == null)
                            {
                                App.Log2.Error("No fc.");
                                this.StopAnimation(animNum, true);
                                return;
                            }
                            card.Hide2 = true;
                        }
                    }
                    // Anchor and Pivot begin at the start pose. Origin and Extent hold end minus
                    // start, so Scale.X 10 and Tilt.X 50 give Origin.X 40 and Anchor.X 30 at
                    // Rotation 0.5.
                    move.Anchor = move.Scale;
                    move.Pivot = move.Destination;
                    move.Origin.X = move.Tilt.X - move.Scale.X;
                    move.Origin.Y = move.Tilt.Y - move.Scale.Y;
                    move.Origin.Z = move.Tilt.Z - move.Scale.Z;
                    move.Extent.X = move.Normal.X - move.Destination.X;
                    move.Extent.Y = move.Normal.Y - move.Destination.Y;
                    move.Extent.Z = move.Normal.Z - move.Destination.Z;
                    // Places the card at its start pose before its first draw, then reports the
                    // launch with true.
                    this.UpdateCardPosition(animNum, state.Sequence);
                    this.NotifyMove(move.SlotIndex, Cards.AnimationKind.Discard, move, true);
                    state.Sequence += 1;
                }
            }
            // Slots not yet launched have a Status other than 1 and are skipped by this pass.
            bool anyFinished = false;
            for (int i = 0; i < state.CardCount(); i++)
            {
                Cards.AnimatedCard move = state.Slots[i];
                CardGroup fromGroup = move.Group;
                CardGroup toGroup = move.PreviousGroup;
                if (move == null || fromGroup == null || toGroup == null)
                {
                    App.Log2.ReportInternalError((App.Log2.ModuleName)null);
                    this.StopAnimation(animNum, true);
                    return;
                }
                if (move.Status == 1)
                {
                    // Each slot moves at its own Alpha; Rotation reaching 1 means it has arrived.
                    move.Rotation += this.FrameTime.GetValue() * move.Alpha * this.Clock.FixedStepSeconds;
                    if (move.Rotation < 1f)
                    {
                        this.UpdateCardPosition(animNum, i);
                    }
                    else
                    {
                        // Clearing IsFaceUp stops DrawAnimatedCard from drawing the flying copy
                        // once the card lands.
                        move.IsFaceUp = false;
                        if (move.Group != move.PreviousGroup)
                        {
                            // An EndFrame of -1 skips this check. Otherwise the target count must
                            // equal EndFrame or EndFrame - 1, so EndFrame 5 accepts a count of 5
                            // or 4.
                            if (move.EndFrame != -1 && (short)toGroup.GetNumCards() != move.EndFrame && toGroup != fromGroup && (short)toGroup.GetNumCards() != move.EndFrame - 1)
                            {
                                App.Log2.Error("Unmatched to cards");
                                this.StopAnimation(animNum, true);
                                return;
                            }
                            // The target must have room under GetMaxCardsChecked before AddCard.
                            if (toGroup.GetNumCards() >= toGroup.GetMaxCardsChecked())
                            {
                                App.Log2.Error("Too many cards in to group");
                                this.StopAnimation(animNum, true);
                                return;
                            }
                            // The added card takes its face state from HeldCard, the stored end
                            // state.
                            move.CardRef.FaceUp2 = move.HeldCard.FaceUp2;
                            toGroup.AddCard(move.CardRef, false, true, true);
                        }
                        else
                        {
                            // Within one group no card is added; the card at EndFrame is
                            // overwritten with HeldCard's state.
                            Card toCard = toGroup.GetCardSafe(move.EndFrame);
                            if (toCard == null)
                            {
                                App.Log2.Error("Bad to num: " + move.EndFrame.ToString() + " (" + toGroup.GetNumCards().ToString() + ").");
                                this.StopAnimation(animNum, true);
                                return;
                            }
                            toCard.CopyFrom(in move.HeldCard, false, true, true);
                        }
                        this.NotifyMove(move.Slot, Cards.AnimationKind.Discard, move, false);
                        // Status 2 marks the slot as landed; later ticks skip it.
                        move.Status = 2;
                        anyFinished = true;
                    }
                }
            }
            // Completion is checked only on ticks where some slot landed.
            if (anyFinished)
            {
                bool allDone = true;
                for (int i = 0; i < state.CardCount(); i++)
                {
                    if (state.Slots[i].Status != 2)
                    {
                        allDone = false;
                        // Setting i to the count ends the scan at the first slot that has not
                        // landed.
                        i = state.CardCount();
                    }
                }
                if (allDone)
                {
                    // IsDropped is set only once every slot has Status 2.
                    state.IsDropped = true;
                }
            }
        }

		/// <summary>
		/// Reverses a batch with slot 0's PreviousGroup as the target. The first call sets up the
		/// whole batch. It records each start pose and removes each card from its source group. It
		/// then appends the cards to the target, lays the target out to learn the end poses, and
		/// takes the cards off again. Later calls move all slots together, and when slot 0's
		/// Rotation reaches 1 every card is added to the target.
		/// </summary>
		public void RunReverseAnimation(int animNum)
		{
			if (animNum < 0 || animNum >= 4)
			{
				App.Log2.Error("Bad animation number " + animNum.ToString());
				return;
			}
			Cards.AnimationState state = this.Animations[animNum];
			Cards.AnimatedCard first = state.Slots[0];
			if (state.CardCount() < 1)
			{
				App.Log2.Error("No Cards");
				this.StopAnimation(animNum, true);
				return;
			}
			CardGroup cardGroup = state.Slots[0].PreviousGroup;
			if (cardGroup == null)
			{
				App.Log2.ReportInternalError((App.Log2.ModuleName)null);
				this.StopAnimation(animNum, true);
				return;
			}
			// Slot 0 at Status 0 means setup has not run yet; setup sets every slot to 1.
			if (first.Status == 0)
			{
				for (int i = 0; i < state.CardCount(); i++)
				{
					Cards.AnimatedCard move = state.Slots[i];
					move.Status = 1;
					move.Rotation = 0f;
				}
				for (int i = 0; i < state.CardCount(); i++)
				{
					Cards.AnimatedCard move = state.Slots[i];
					move.Scale = move.CardRef.FixedPos2;
					move.Destination = move.CardRef.Rot2;
					move.Anchor = move.Scale;
					move.Pivot = move.Destination;
				}
				for (int i = 0; i < state.CardCount(); i++)
				{
					Cards.AnimatedCard move = state.Slots[i];
					// Each slot with a source group loses the card at its StartFrame there; slots
					// with a null Group skip this.
					if (move.Group != null)
					{
						move.Group.RemoveCardAt(move.StartFrame, true);
					}
				}
				// With Phase 1 the layout values are taken from the slots in order, otherwise in
				// reverse, which matches the order of the final adds below.
				for (int i = 0; i < state.CardCount(); i++)
				{
					cardGroup.AddCard(state.Slots[i].CardRef, false, true, true);
					Cards.AnimatedCard source;
					if (state.Phase == 1)
					{
						source = state.Slots[i];
					}
					else
					{
						source = state.Slots[state.CardCount() - i - 1];
					}
					// The card just appended is the group's last one. Copying rotation and gap
					// multipliers onto it lets ApplyLayout place it as it will finally sit.
					Card added = cardGroup.GetCardChecked(cardGroup.GetNumCards() - 1, false);
					if (added != null)
					{
						added.OrigRot2 = source.CardRef.OrigRot2;
						added.Rot2 = source.CardRef.Rot2;
						added.XGapMult2 = source.CardRef.XGapMult2;
						added.YGapMult2 = source.CardRef.YGapMult2;
					}
				}
				// This layout gives the temporary cards their end poses.
				cardGroup.ApplyLayout(0, false, 0f, 0f, 0f, 0f, false);
				for (int i = 0; i < state.CardCount(); i++)
				{
					Cards.AnimatedCard move = state.Slots[i];
					// Slot i reads the card i places below the last one. With 3 slots and a count
					// of 7, slot 0 reads index 6 and slot 2 reads index 4.
					move.Tilt = cardGroup.GetCardChecked(cardGroup.GetNumCards() - i - 1, true).FixedPos2;
					move.Normal = cardGroup.GetCardChecked(cardGroup.GetNumCards() - i - 1, true).Rot2;
				}
				// Takes the temporary cards off again, so the target holds them only after
				// landing.
				for (int i = 0; i < state.CardCount(); i++)
				{
					cardGroup.RemoveTopCard();
				}
				for (int i = 0; i < state.CardCount(); i++)
				{
					Cards.AnimatedCard move = state.Slots[i];
					move.Origin.X = move.Tilt.X - move.Scale.X;
					move.Origin.Y = move.Tilt.Y - move.Scale.Y;
					move.Origin.Z = move.Tilt.Z - move.Scale.Z;
					move.Extent.X = move.Normal.X - move.Destination.X;
					move.Extent.Y = move.Normal.Y - move.Destination.Y;
					move.Extent.Z = move.Normal.Z - move.Destination.Z;
					move.Status = 1;
					move.IsFaceUp = true;
					this.UpdateCardPosition(animNum, i);
				}
				// The whole batch sends one launch report, for slot 0.
				Cards.AnimatedCard startMove = state.Slots[0];
				this.NotifyMove(startMove.SlotIndex, Cards.AnimationKind.Discard, startMove, true);
				return;
			}
			// Every slot moves at its own Alpha, but only slot 0's Rotation decides when the batch
			// lands.
			for (int i = 0; i < state.CardCount(); i++)
			{
				Cards.AnimatedCard move = state.Slots[i];
				move.Rotation += this.FrameTime.GetValue() * move.Alpha * this.Clock.FixedStepSeconds;
			}
			if (first.Rotation < 1f)
			{
				for (int i = 0; i < state.CardCount(); i++)
				{
					this.UpdateCardPosition(animNum, i);
				}
				return;
			}
			// Only slot 0's IsFaceUp is cleared here.
			first.IsFaceUp = false;
			// Cards are added in slot order for Phase 1 and in reverse otherwise, matching the
			// order used in setup.
			for (int i = 0; i < state.CardCount(); i++)
			{
				Cards.AnimatedCard move;
				if (state.Phase == 1)
				{
					move = state.Slots[i];
				}
				else
				{
					move = state.Slots[state.CardCount() - i - 1];
				}
				// Restores the stored end pose and face state from HeldCard, and UpdateTransform
				// applies it before the card goes into the group.
				move.CardRef.FixedPos2 = move.HeldCard.FixedPos2;
				move.CardRef.OrigPos2 = move.HeldCard.OrigPos2;
				move.CardRef.FaceUp2 = move.HeldCard.FaceUp2;
				move.CardRef.OrigRot2 = move.HeldCard.OrigRot2;
				move.CardRef.Rot2 = move.HeldCard.Rot2;
				move.CardRef.UpdateTransform();
				cardGroup.AddCard(move.CardRef, true, true, true);
			}
			// Setting Sequence to the count marks the whole batch as handled.
			state.Sequence = state.CardCount();
			Cards.AnimatedCard endMove = state.Slots[0];
			this.NotifyMove(endMove.Slot, Cards.AnimationKind.Discard, endMove, false);
		}

		/// <summary>
		/// Flips or moves cards in place within their own group. Slot i + Sequence drives card i of
		/// its group, with Status going 0 for setup, 1 moving, 2 arrived and 3 written. The channel
		/// stops on the first tick where no slot set stillRunning, which only happens once every
		/// slot is at 3.
		/// </summary>
		public void TickFlipAnimation(int animNum)
        {
            if (animNum < 0 || animNum >= 4)
            {
                App.Log2.Error("Bad animation number " + animNum.ToString());
                return;
            }
            Cards.AnimationState state = this.Animations[animNum];
            int i;
            bool stillRunning = false;
            for (i = 0; i < state.CardCount(); i++)
            {
                Cards.AnimatedCard move = state.Slots[i + state.Sequence];
                CardGroup cardGroup = move.Group;
                if (move == null || cardGroup == null)
                {
                    App.Log2.ReportInternalError((App.Log2.ModuleName)null);
                    this.StopAnimation(animNum, true);
                    return;
                }
                if (cardGroup.GetNumCards() <= 0)
                {
                    App.Log2.Error("No cards in from group");
                    this.StopAnimation(animNum, true);
                    return;
                }
                // The start pose comes from CardRef and the end pose from HeldCard.
                if (move.Status == 0)
                {
                    move.Rotation = 0f;
                    move.Scale = move.CardRef.FixedPos2;
                    move.Destination = move.CardRef.Rot2;
                    move.Anchor = move.Scale;
                    move.Pivot = move.Destination;
                    move.Tilt = move.HeldCard.FixedPos2;
                    move.Normal = move.HeldCard.Rot2;
                    move.Origin.X = move.Tilt.X - move.Scale.X;
                    move.Origin.Y = move.Tilt.Y - move.Scale.Y;
                    move.Origin.Z = move.Tilt.Z - move.Scale.Z;
                    move.Extent.X = move.Normal.X - move.Destination.X;
                    move.Extent.Y = move.Normal.Y - move.Destination.Y;
                    move.Extent.Z = move.Normal.Z - move.Destination.Z;
                    move.Status = 1;
                    stillRunning = true;
                    this.UpdateCardPosition(animNum, i + state.Sequence);
                    // The group's own card gets the same pose, so it follows the animation.
                    Card card = cardGroup.GetCardChecked(i, true);
                    Vector3? pos = new Vector3?(move.Anchor);
                    Vector3? rot = new Vector3?(move.Pivot);
                    card.SetPlacement(in pos, in rot);
                    // When the face state changes, the card renders both sides while it turns.
                    if (move.HeldCard.FaceUp2 != move.CardRef.FaceUp2)
                    {
                        cardGroup.GetCardAt(i).RenderBothSides2 = true;
                    }
                    this.NotifyMove(move.SlotIndex, Cards.AnimationKind.Tableau, move, true);
                }
                else if (move.Status == 1)
                {
                    // This uses the channel-wide Radius as the rate, not the per-slot Alpha.
                    move.Rotation += this.FrameTime.GetValue() * state.Radius * this.Clock.FixedStepSeconds;
                    if (move.Rotation < 1f)
                    {
                        this.UpdateCardPosition(animNum, i + state.Sequence);
                        Card card = cardGroup.GetCardChecked(i, true);
                        Vector3? pos = new Vector3?(move.Anchor);
                        Vector3? rot = new Vector3?(move.Pivot);
                        card.SetPlacement(in pos, in rot);
                    }
                    else
                    {
                        // The card's final state is written on the next tick, and stillRunning
                        // stays true so the channel is not stopped before then.
                        move.Status = 2;
                    }
                    stillRunning = true;
                }
                else if (move.Status == 2)
                {
                    // Writes the final state, refreshes the layout and reports the end; a slot at
                    // Status 3 no longer keeps the channel alive.
                    cardGroup.GetCardChecked(i, true).CopyFrom(in move.HeldCard, false, true, true);
                    cardGroup.RefreshAndLayout(true);
                    move.Status = 3;
                    this.NotifyMove(move.Slot, Cards.AnimationKind.Tableau, move, false);
                }
            }
            if (!stillRunning)
            {
                // When IsAnimating is set, the first slot's group has its gaps applied again
                // before the channel stops.
                if (state.CardCount() > 0 && state.IsAnimating)
                {
                    CardGroup firstGroup = state.Slots[0].Group;
                    if (firstGroup != null)
                    {
                        firstGroup.ApplyGaps(0, state.Spacing, state.Padding, state.Margin, state.Inset, false);
                    }
                }
                this.StopAnimation(animNum, true);
            }
        }

		/// <summary>
		/// Handles exactly slots 0 and 1, whatever CardCount says. Each slot draws its group's card
		/// at StartFrame along the path, then copies its state onto the card at EndFrame. Status
		/// goes 0 for setup, 1 moving, 2 write, 3 done, and the channel stops on the first tick
		/// where both slots are at 3.
		/// </summary>
		public void RunDealAnimation(int animNum)
        {
            if (animNum < 0 || animNum >= 4)
            {
                App.Log2.Error("Bad animation number " + animNum.ToString());
                return;
            }
            Cards.AnimationState state = this.Animations[animNum];
            bool stillRunning = false;
            for (int i = 0; i < 2; i++)
            {
                Cards.AnimatedCard move = state.Slots[i];
                CardGroup cardGroup = state.Slots[i].Group;
                if (cardGroup == null)
                {
                    App.Log2.ReportInternalError((App.Log2.ModuleName)null);
                    this.StopAnimation(animNum, true);
                    return;
                }
                // fromCard is the card being moved; toCard receives the final state.
                Card fromCard = cardGroup.GetCardSafe(move.StartFrame);
                Card toCard = cardGroup.GetCardChecked((int)move.EndFrame, true);
                switch (move.Status)
                {
                    case 0:
                        {
                            move.Scale = move.CardRef.FixedPos2;
                            move.Tilt = move.HeldCard.FixedPos2;
                            move.Origin.X = move.Tilt.X - move.Scale.X;
                            move.Origin.Y = move.Tilt.Y - move.Scale.Y;
                            move.Origin.Z = move.Tilt.Z - move.Scale.Z;
                            move.Destination = move.CardRef.Rot2;
                            move.Normal = move.HeldCard.Rot2;
                            move.Extent.X = move.Normal.X - move.Destination.X;
                            move.Extent.Y = move.Normal.Y - move.Destination.Y;
                            move.Extent.Z = move.Normal.Z - move.Destination.Z;
                            move.Anchor = move.Scale;
                            move.Pivot = move.Destination;
                            move.Status = 1;
                            move.Rotation = 0f;
                            this.UpdateCardPosition(animNum, i);
                            Vector3? pos = new Vector3?(move.Anchor);
                            Vector3? rot = new Vector3?(move.Pivot);
                            fromCard.SetPlacement(in pos, in rot);
                            this.NotifyMove(move.SlotIndex, Cards.AnimationKind.Foundation, move, true);
                            stillRunning = true;
                            break;
                        }
                    case 1:
                        {
                            // The rate is the channel's Radius.
                            move.Rotation += this.FrameTime.GetValue() * state.Radius * this.Clock.FixedStepSeconds;
                            if (move.Rotation < 1f)
                            {
                                this.UpdateCardPosition(animNum, i);
                                Vector3? pos = new Vector3?(move.Anchor);
                                Vector3? rot = new Vector3?(move.Pivot);
                                fromCard.SetPlacement(in pos, in rot);
                            }
                            else
                            {
                                move.Status = 2;
                            }
                            stillRunning = true;
                            break;
                        }
                    case 2:
                        move.IsFaceUp = false;
                        // toCard takes CardRef's content, then HeldCard's positions and rotations;
                        // UpdateTransform applies them.
                        toCard.CopyFrom(in move.CardRef, false, true, true);
                        toCard.OrigPos2 = move.HeldCard.OrigPos2;
                        toCard.FixedPos2 = move.HeldCard.FixedPos2;
                        toCard.OrigRot2 = move.HeldCard.OrigRot2;
                        toCard.Rot2 = move.HeldCard.Rot2;
                        toCard.UpdateTransform();
                        this.NotifyMove(move.Slot, Cards.AnimationKind.Foundation, move, false);
                        move.Status = 3;
                        // stillRunning stays true on the tick of the write, so the stop comes on
                        // the next tick.
                        stillRunning = true;
                        break;
                }
            }
            if (!stillRunning)
            {
                this.StopAnimation(animNum, true);
            }
        }

		/// <summary>
		/// Moves every slot's card from Group to PreviousGroup at once, starting all of them on the
		/// first tick. After all have landed, it rotates the first EndFrame + 1 cards of slot 0's
		/// target by one place. Only slot 0 sends start and end reports.
		/// </summary>
		public void RunCollectAnimation(int animNum)
        {
            if (animNum < 0 || animNum >= 4)
            {
                App.Log2.Error("Bad animation number " + animNum.ToString());
                return;
            }
            Cards.AnimationState state = this.Animations[animNum];
            if (state.CardCount() < 1)
            {
                App.Log2.Error("No Cards");
                this.StopAnimation(animNum, true);
                return;
            }
            bool stillRunning = false;
            for (int i = 0; i < state.CardCount(); i++)
            {
                Cards.AnimatedCard move = state.Slots[i];
                CardGroup fromGroup = move.Group;
                CardGroup toGroup = move.PreviousGroup;
                if (fromGroup == null || toGroup == null)
                {
                    App.Log2.ReportInternalError((App.Log2.ModuleName)null);
                    this.StopAnimation(animNum, true);
                    return;
                }
                if (move.Status == 0)
                {
                    move.Status = 1;
                    move.Rotation = 0f;
                    // The source must still hold a card; on failure StopFirstAnimation is called,
                    // not this channel's stop.
                    if (fromGroup.GetNumCards() < 1)
                    {
                        App.Log2.Error("Not enough cards");
                        this.StopFirstAnimation(true);
                        return;
                    }
                    move.Scale = move.CardRef.FixedPos2;
                    move.Destination = move.CardRef.Rot2;
                    move.Anchor = move.Scale;
                    move.Pivot = move.Destination;
                    // Each slot takes one card off its source by lowering the count, and the
                    // layout is refreshed only while slot 0 is handled.
                    fromGroup.State.NumCards -= 1;
                    if (i == 0)
                    {
                        fromGroup.RefreshAndLayout(true);
                    }
                    move.Tilt = move.HeldCard.FixedPos2;
                    move.Normal = move.HeldCard.Rot2;
                    // Vector3 subtraction gives the same change as the per-part sums used
                    // elsewhere.
                    move.Origin = move.Tilt - move.Scale;
                    move.Extent = move.Normal - move.Destination;
                    move.Status = 1;
                    move.IsFaceUp = true;
                    this.UpdateCardPosition(animNum, i);
                    if (i == 0)
                    {
                        this.NotifyMove(move.SlotIndex, Cards.AnimationKind.Waste, move, true);
                    }
                    stillRunning = true;
                }
                else
                {
                    move.Rotation += this.FrameTime.GetValue() * move.Alpha * this.Clock.FixedStepSeconds;
                    if (move.Rotation < 1f)
                    {
                        this.UpdateCardPosition(animNum, i);
                        stillRunning = true;
                    }
                    else if (move.Rotation < 10000f)
                    {
                        move.Rotation = 10000f;
                        move.IsFaceUp = false;
                        move.CardRef.FaceUp2 = move.HeldCard.FaceUp2;
                        toGroup.AddCard(move.CardRef, false, false, false);
                        // The card is appended, then the new last card takes HeldCard's state
                        // through CopyCardState.
                        Cards.CopyCardState(toGroup.GetCardChecked(toGroup.GetNumCards() - 1, true), in move.HeldCard);
                        if (i == 0)
                        {
                            this.NotifyMove(move.Slot, Cards.AnimationKind.Waste, move, false);
                        }
                        stillRunning = true;
                    }
                }
            }
            if (!stillRunning)
            {
                Cards.AnimatedCard first = state.Slots[0];
                CardGroup targetGroup = first.PreviousGroup;
                // Card 0 is saved, cards 1 to EndFrame each move down one place, and the saved
                // card goes to EndFrame; with EndFrame 2, A B C D becomes B C A D.
                if (targetGroup != null && targetGroup.GetNumCards() > 0)
                {
                    // The copy is needed because index 0 is overwritten in the loop.
                    Card saved = new Card(targetGroup.GetCardAt(0), false);
                    for (int j = 1; j <= (int)first.EndFrame; j++)
                    {
                        Card previous = targetGroup.GetCardAt(j - 1);
                        Card current = targetGroup.GetCardAt(j);
                        previous.CopyFrom(in current, false, true, true);
                    }
                    targetGroup.GetCardSafe(first.EndFrame).CopyFrom(in saved, false, true, true);
                }
                this.StopAnimation(animNum, true);
            }
        }

		/// <summary>
		/// Calls DeselectHandler with the channel number, then Visitor on each slot. The slot is
		/// passed by ref, so the visitor can replace the entry in Slots.
		/// </summary>
		public void InvokeAnimationCallbacks(int animNum)
        {
            if (animNum < 0 || animNum >= 4)
            {
                App.Log2.Error("Bad animation number " + animNum.ToString());
                return;
            }
            Cards.AnimationState state = this.Animations[animNum];
            if (state.CardCount() < 1)
            {
                App.Log2.Error("No cards");
                this.StopAnimation(animNum, true);
                return;
            }
            if (state.DeselectHandler != null)
            {
                state.DeselectHandler(animNum);
            }
            if (state.Visitor != null)
            {
                for (int i = 0; i < state.CardCount(); i++)
                {
                    state.Visitor(i, ref state.Slots[i]);
                }
            }
        }

		/// <summary>
		/// Places one slot along its path with start + change × Rotation for Offset, Weight, Anchor
		/// X/Y and Pivot; Rotation 0 gives the start and 1 the end. Anchor.Z and Pivot.Y are then
		/// adjusted by kind and face change.
		/// </summary>
		public void UpdateCardPosition(int animNum, int moveNum)
        {
            if (animNum < 0 || animNum >= 4)
            {
                App.Log2.Error("Bad animation number " + animNum.ToString());
                return;
            }
            Cards.AnimationState state = this.Animations[animNum];
            Cards.AnimatedCard move = state.Slots[moveNum];
            move.Offset.X = move.Velocity.X * move.Rotation + move.Position.X;
            move.Offset.Y = move.Velocity.Y * move.Rotation + move.Position.Y;
            move.Offset.Z = move.Velocity.Z * move.Rotation + move.Position.Z;
            move.Weight = move.Elapsed * move.Rotation + move.Speed;
            move.Anchor.X = move.Origin.X * move.Rotation + move.Scale.X;
            move.Anchor.Y = move.Origin.Y * move.Rotation + move.Scale.Y;
            move.Pivot.X = move.Extent.X * move.Rotation + move.Destination.X;
            move.Pivot.Y = move.Extent.Y * move.Rotation + move.Destination.Y;
            move.Pivot.Z = move.Extent.Z * move.Rotation + move.Destination.Z;
            // A Tableau card whose face does not change moves in a straight line, with no arc or
            // turn.
            if (state.Kind == Cards.AnimationKind.Tableau && move.CardRef.FaceUp2 == move.HeldCard.FaceUp2)
            {
                move.Anchor.Z = move.Origin.Z * move.Rotation + move.Scale.Z;
                return;
            }
            // The arc height is the Z change plus ArcHeight and is added below through
            // sin(Rotation × π), which is 0 at both ends and greatest at 0.5.
            float lift = move.Origin.Z + this.ArcHeight;
            // With IsVisible set, only the error is logged; Z is still set below.
            if (state.IsVisible)
            {
                App.Log2.Error("Vert rotate not supported");
            }
            else
            {
                // Turning face up sweeps Pivot.Y from π to 0 when IsEnabled and from π to 2π
                // otherwise; a Tableau turn doubles the arc.
                if (!move.CardRef.FaceUp2 && move.HeldCard.FaceUp2)
                {
                    if (state.IsEnabled)
                    {
                        move.Pivot.Y = -move.Rotation * 3.1415927f + 3.1415927f;
                    }
                    else
                    {
                        move.Pivot.Y = move.Rotation * 3.1415927f + 3.1415927f;
                    }
                    if (state.Kind == Cards.AnimationKind.Tableau)
                    {
                        lift *= 2f;
                    }
                }
                else if (move.CardRef.FaceUp2 && !move.HeldCard.FaceUp2)
                {
                    // Turning face down sweeps Pivot.Y from 0 to π when IsEnabled, and from 0 to
                    // -π otherwise.
                    if (state.IsEnabled)
                    {
                        move.Pivot.Y = move.Rotation * 3.1415927f;
                    }
                    else
                    {
                        move.Pivot.Y = -move.Rotation * 3.1415927f;
                    }
                    if (state.Kind == Cards.AnimationKind.Tableau)
                    {
                        lift *= 2f;
                    }
                }
                else if (!move.CardRef.FaceUp2 || !move.HeldCard.FaceUp2)
                {
                    move.Pivot.Y += 3.1415927f;
                }
                // RotateType2 is set to 1 whenever this path runs, whatever the face states.
                move.TopCard.RotateType2 = 1;
            }
            // For Waste, slot 0 and any slot beyond slot 0's EndFrame arc at 0.2 of the height;
            // the others move straight. With a height of 10 at Rotation 0.5, the card rises 2
            // above the line.
            if (state.Kind == Cards.AnimationKind.Waste)
            {
                if (moveNum == 0)
                {
                    move.Anchor.Z = move.Scale.Z + move.Origin.Z * move.Rotation + (float)Math.Sin((double)(move.Rotation * 3.1415927f)) * lift * 0.2f;
                    return;
                }
                if (moveNum > (int)state.Slots[0].EndFrame)
                {
                    move.Anchor.Z = move.Scale.Z + move.Origin.Z * move.Rotation + (float)Math.Sin((double)(move.Rotation * 3.1415927f)) * lift * 0.2f;
                    return;
                }
                move.Anchor.Z = move.Scale.Z + move.Origin.Z * move.Rotation;
                return;
            }
            else
            {
                // Other kinds use the full height, so a height of 10 adds 10 at Rotation 0.5.
                move.Anchor.Z = move.Scale.Z + move.Origin.Z * move.Rotation + (float)Math.Sin((double)(move.Rotation * 3.1415927f)) * lift;
            }
        }

		/// <summary>
		/// Draws each of the four channels in turn.
		/// </summary>
		public void UpdateAllAnimations2()
		{
			for (int i = 0; i < 4; i++)
			{
				this.RunAnimation(i);
			}
		}

		/// <summary>
		/// Draws the cards in flight on one running channel; an idle channel draws nothing.
		/// </summary>
		public void RunAnimation(int animNum)
		{
			if (animNum < 0 || animNum >= 4)
			{
				App.Log2.Error("Bad animation number " + animNum.ToString());
				return;
			}
			Cards.AnimationState state = this.Animations[animNum];
			// A channel draws only while IsDirty is set and it has a Group to draw through.
			if (!state.IsDirty || state.Group == null)
			{
				return;
			}
			for (int i = 0; i < state.CardCount(); i++)
			{
				this.DrawAnimatedCard(state, in state.Slots[i]);
			}
		}

		/// <summary>
		/// Positions state.Group at Offset and Weight, then places TopCard at Anchor and Pivot. It
		/// uses the scaled form when Direction has a nonzero X or Y, and draws TopCard through that
		/// group. A slot with IsFaceUp cleared is skipped, which is how landed cards stop showing
		/// their flying copy.
		/// </summary>
		public void DrawAnimatedCard(Cards.AnimationState state, in Cards.AnimatedCard move)
		{
			if (!move.IsFaceUp)
			{
				return;
			}
			state.Group.SetPositionAndAngle(in move.Offset, move.Weight);
			Vector3? pos;
			Vector3? rot;
			if (move.Direction.X != 0f || move.Direction.Y != 0f)
			{
				Card card = move.TopCard;
				pos = new Vector3?(move.Anchor);
				rot = new Vector3?(move.Pivot);
				Vector3? direction = new Vector3?(move.Direction);
				card.SetPlacementScaled(in pos, in rot, in direction);
			}
			else
			{
				Card card = move.TopCard;
				pos = new Vector3?(move.Anchor);
				rot = new Vector3?(move.Pivot);
				card.SetPlacement(in pos, in rot);
			}
			this.DrawCard(state.Group, 0, in move.TopCard);
		}

		/// <summary>
		/// A bad number logs an error and falls back to the result for all channels.
		/// HasAnyActiveAnimation passes only 0 to 3, so the two methods do not call each other
		/// without end.
		/// </summary>
		public bool IsAnimationActive(int animNum)
		{
			if (animNum < 0 || animNum >= 4)
			{
				App.Log2.Error("Bad animation number " + animNum.ToString());
				return this.HasAnyActiveAnimation();
			}
			return this.Animations[animNum].IsDirty;
		}

		public bool IsAnimating()
		{
			return this.HasAnyActiveAnimation();
		}

		/// <summary>
		/// True if any channel has IsDirty set.
		/// </summary>
		public bool HasAnyActiveAnimation()
		{
			for (int i = 0; i < 4; i++)
			{
				if (this.IsAnimationActive(i))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// True when the channel has a ChangeHandler; a bad number gives false.
		/// </summary>
		public bool HasAnimationCallback(int animNum)
		{
			if (animNum < 0 || animNum >= 4)
			{
				App.Log2.Error("Bad animation number " + animNum.ToString());
				return false;
			}
			return this.Animations[animNum].ChangeHandler != null;
		}

		public bool HasDefaultAnimationCallback()
		{
			return this.HasAnimationCallback(this.DefaultAnimation);
		}

		/// <summary>
		/// True when the channel has a DeselectHandler, the handler called by
		/// InvokeAnimationCallbacks.
		/// </summary>
		public bool HasAnimationEndHandler(int animNum)
		{
			if (animNum < 0 || animNum >= 4)
			{
				App.Log2.Error("Bad animation number " + animNum.ToString());
				return false;
			}
			return this.Animations[animNum].DeselectHandler != null;
		}

		public bool HasDefaultAnimationEndHandler()
		{
			return this.HasAnimationEndHandler(this.DefaultAnimation);
		}

		/// <summary>
		/// With keepExisting and a handler already set, this returns false and changes nothing;
		/// warnIfSet only adds a log line. Otherwise the handler is overwritten, with null clearing
		/// it, and true is returned.
		/// </summary>
		public bool SetAnimationCallback(int animNum, Cards.AnimationCallback callback, bool keepExisting, bool warnIfSet)
		{
			if (animNum < 0 || animNum >= 4)
			{
				App.Log2.Error("Bad animation number " + animNum.ToString());
				return false;
			}
			Cards.AnimationState state = this.Animations[animNum];
			if (state.ChangeHandler != null && keepExisting)
			{
				if (warnIfSet)
				{
					App.Log2.Error("Already set");
				}
				return false;
			}
			state.ChangeHandler = callback;
			return true;
		}

		public bool SetAnimationCallback(Cards.AnimationCallback callback, bool keepExisting, bool warnIfSet)
		{
			return this.SetAnimationCallback(this.DefaultAnimation, callback, keepExisting, warnIfSet);
		}

		/// <summary>
		/// Follows the same rules as SetAnimationCallback, but for DeselectHandler.
		/// </summary>
		public bool SetAnimationEndHandler(int animNum, Cards.AnimationEndHandler handler, bool keepExisting, bool warnIfSet)
		{
			if (animNum < 0 || animNum >= 4)
			{
				App.Log2.Error("Bad animation number " + animNum.ToString());
				return false;
			}
			Cards.AnimationState state = this.Animations[animNum];
			if (state.DeselectHandler != null && keepExisting)
			{
				if (warnIfSet)
				{
					App.Log2.Error("Already set");
				}
				return false;
			}
			state.DeselectHandler = handler;
			return true;
		}

		public bool SetAnimationEndHandler(Cards.AnimationEndHandler handler, bool keepExisting, bool warnIfSet)
		{
			return this.SetAnimationEndHandler(this.DefaultAnimation, handler, keepExisting, warnIfSet);
		}

		/// <summary>
		/// Clears paths and deck settings. IsSorted false makes GetDeckGenPath and LoadElements
		/// refuse until LoadDeckPaths succeeds again. Categories are not reset here.
		/// </summary>
		public void ResetState()
		{
			this.FourColumns = false;
			this.DeckIndex = -1;
			this.IsSorted = false;
			this.DecksPath = null;
			this.Caption = null;
			this.DeckDirName = null;
			this.ElementTypeIndex = (short)0;
			this.DeckCallback = null;
			this.ElementFilter = null;
			this.Layout = new Cards.CardStyle(true);
			this.Deck = default(Cards.DeckInfo);
			this.Decks.Clear();
			this.customDecks = null;
		}

		public void ClearDecks()
		{
			this.InitElementGroups();
			this.IsSorted = false;
			this.Decks.Clear();
			this.customDecks = null;
		}

		/// <summary>
		/// Sets up six empty categories; 4 and 5 start with one fixed entry, so files found later
		/// are added after it.
		/// </summary>
		private void InitElementGroups()
		{
			for (int i = 0; i < 6; i++)
			{
				this.Categories[i] = new Cards.Category();
			}
			this.Categories[4].Count = 1;
			this.Categories[4].Entries[0].Label = "Use Suits";
			this.Categories[5].Count = 1;
			this.Categories[5].Entries[0].Label = "None";
		}

		/// <summary>
		/// Checks and stores, in order, the settings path in DecksPath and the elements path in
		/// Caption, requires tcpath to be null, then sets the deck gen path. A failure returns
		/// early with the earlier paths already stored and IsSorted unchanged. On success the
		/// files, elements and standard decks are loaded.
		/// </summary>
		public bool LoadDeckPaths(string tipath, string segpath, string tcpath, string tDeckGenPath)
		{
			if (tipath == null || App.StringExtensions.IsNullOrEmpty(tipath))
			{
				App.Log2.Error("Invalid settings path");
				return false;
			}
			if (!Hud.DataFile.DirectoryExists(tipath, false))
			{
				App.Log2.Error("Settings path does not exist <" + tipath + ">");
				return false;
			}
			this.DecksPath = tipath;
			if (segpath == null || App.StringExtensions.IsNullOrEmpty(segpath))
			{
				App.Log2.Error("Invalid elements path");
				return false;
			}
			if (!Hud.DataFile.DirectoryExists(segpath, false))
			{
				App.Log2.Error("Elements path does not exist <" + segpath + ">");
				return false;
			}
			this.Caption = segpath;
			// Any non-null tcpath fails the call.
			if (tcpath != null)
			{
				App.Log2.Error("Custom decks path not implemented yet");
				return false;
			}
			if (!this.SetDeckGenPath(tDeckGenPath))
			{
				return false;
			}
			this.IsSorted = true;
			this.ImportDeckFiles();
			this.LoadElements();
			this.LoadStandardDecks();
			return true;
		}

		/// <summary>
		/// Makes sure the 2Cols and 4Cols subfolders exist under the base path, using DeckDirName
		/// to build each path. It then leaves DeckDirName as the base plus the folder picked by
		/// FourColumns; with FourColumns false, base D gives D/2Cols.
		/// </summary>
		public bool SetDeckGenPath(string tDeckGenPath)
		{
			if (tDeckGenPath == null || App.StringExtensions.IsNullOrEmpty(tDeckGenPath))
			{
				App.Log2.Error("Invalid deck gen path");
				return false;
			}
			if (!Hud.DataFile.DirectoryExists(tDeckGenPath, false))
			{
				App.Log2.Error("Deck gen path does not exist <" + tDeckGenPath + ">");
				return false;
			}
			this.DeckDirName = tDeckGenPath;
			if (!Hud.DataFile.DirectoryExists(this.DeckDirName, false))
			{
				Hud.DataFile.CreateDirectory(this.DeckDirName, true);
			}
			this.DeckDirName += "/2Cols";
			if (!Hud.DataFile.DirectoryExists(this.DeckDirName, false))
			{
				Hud.DataFile.CreateDirectory(this.DeckDirName, true);
			}
			this.DeckDirName = tDeckGenPath;
			this.DeckDirName += "/4Cols";
			if (!Hud.DataFile.DirectoryExists(this.DeckDirName, false))
			{
				Hud.DataFile.CreateDirectory(this.DeckDirName, true);
			}
			this.DeckDirName = tDeckGenPath;
			// The result follows FourColumns at the time of this call; changing FourColumns later
			// does not update DeckDirName.
			if (this.FourColumns)
			{
				this.DeckDirName += "/4Cols";
			}
			else
			{
				this.DeckDirName += "/2Cols";
			}
			return true;
		}

		public string GetDeckGenPath()
		{
			// Returns an empty string until LoadDeckPaths has succeeded.
			if (!this.IsSorted)
			{
				App.Log2.Error("Decks paths not setup");
				return "";
			}
			return this.DeckDirName;
		}

		/// <summary>
		/// Fills the six categories from the folder Caption + "/Element " + label, one folder per
		/// type. ElementTypeIndex is shared state: IsElementFile reads it during listing, so it
		/// must hold the current type before OpenDir2. Each label is the file name without its
		/// suffix and 4-character extension, type 5 may be filtered by ElementFilter, and each
		/// category is sorted afterwards.
		/// </summary>
		public bool LoadElements()
		{
			this.InitElementGroups();
			if (!this.IsSorted)
			{
				App.Log2.Error("Decks paths not setup");
				return false;
			}
			if (!Hud.DataFile.DirectoryExists(this.Caption, false))
			{
				App.Log2.Error("Elements path does not exist");
				return false;
			}
			this.ElementTypeIndex = 0;
			while (this.ElementTypeIndex < 6)
			{
				Cards.Category category = this.Categories[(int)this.ElementTypeIndex];
				string folder = this.Caption + "/Element " + this.OptionLabels[(int)this.ElementTypeIndex];
				if (!Hud.DataFile.DirectoryExists(folder, false))
				{
					App.Log2.Error("Element paths does not exist <" + folder + ">");
					return false;
				}
				Hud.DirectoryLister lister = new Hud.DirectoryLister();
				if (!lister.OpenDir2(folder, new Hud.DirectoryLister.EntryFilter(this.IsElementFile), true))
				{
					return false;
				}
				if (!lister.PrepareToGetFilenames())
				{
					lister.CloseDir();
					return false;
				}
				string entry = null;
				do
				{
					entry = lister.GetNextFilename();
					// Adding stops at MaxElementsPerType, but the listing is read until an empty
					// name ends the loop.
					if (App.StringExtensions.IsNotNullOrEmpty(entry) && category.Count < MaxElementsPerType)
					{
						int nameLength = entry.Length;
						int suffixLength = this.OptionSuffixes[(int)this.ElementTypeIndex].Length;
						// The label must be at least one character and shorter than GridSize. With
						// a 2-character suffix, a 10-character name gives a 4-character label.
						if (nameLength > suffixLength + 4 && nameLength < GridSize + suffixLength + 4)
						{
							category.Entries[(int)category.Count].Label = entry.Substring(0, nameLength - suffixLength - 4);
							Cards.DeckKind kind = this.GetDeckKind(category.Entries[(int)category.Count].Label);
							// The label is written into slot Count before it is accepted; a
							// rejected label is overwritten by the next file because Count does
							// not move.
							if (this.ElementTypeIndex != 5 || this.ElementFilter == null)
							{
								category.Count += 1;
							}
							else if (this.ElementFilter(category.Entries[(int)category.Count].Label, kind))
							{
								category.Count += 1;
							}
						}
					}
				}
				while (App.StringExtensions.IsNotNullOrEmpty(entry));
				lister.EndGetFilenames();
				lister.CloseDir();
				// Any type with no entries fails the whole load; types 4 and 5 start at 1, so only
				// types 0 to 3 can fail here.
				if (category.Count <= 0)
				{
					App.Log2.Error("No standard elements found for type <" + this.OptionSuffixes[(int)this.ElementTypeIndex] + ">");
					return false;
				}
				for (ushort i = 0; i < category.Count; i += 1)
				{
					// Every entry gets its type as Id, which CompareElements reads.
					category.Entries[(int)i].Id = this.ElementTypeIndex;
				}
				Cards.DeckSlot[] slots = new Cards.DeckSlot[(int)category.Count];
				for (ushort i = 0; i < category.Count; i += 1)
				{
					slots[(int)i] = new Cards.DeckSlot();
				}
				for (ushort i = 0; i < category.Count; i += 1)
				{
					slots[(int)i].CopyFrom(category.Entries[(int)i]);
				}
				// Entries are copied into a DeckSlot array, sorted there, and copied back.
				Array.Sort<Cards.DeckSlot>(slots, new Comparison<Cards.DeckSlot>(this.CompareElements));
				for (ushort i = 0; i < category.Count; i += 1)
				{
					category.Entries[(int)i].CopyFrom(slots[(int)i]);
				}
				this.ElementTypeIndex += 1;
			}
			return true;
		}

		/// <summary>
		/// Accepts names ending in .xnb, .jpg, .tga or .png, ignoring case, where the text just
		/// before the extension begins with the current type's suffix and the name does not start
		/// with Print. With suffix _b, card_b.png is accepted.
		/// </summary>
		public bool IsElementFile(int fnum, string fn, string fip) {
			if (fn == null) {
				return false;
			}
			// Five characters is the least that leaves one character before a 4-character
			// extension.
			if (fn.Length < 5) {
				return false;
			}
			string lext = fn.Substring(fn.Length - 4);
			if (!lext.Equals(".xnb", StringComparison.OrdinalIgnoreCase) && !lext.Equals(".jpg", StringComparison.OrdinalIgnoreCase) && !lext.Equals(".tga", StringComparison.OrdinalIgnoreCase) && !lext.Equals(".png", StringComparison.OrdinalIgnoreCase)) {
				return false;
			}
			int suffixLength = this.OptionSuffixes[(int) this.ElementTypeIndex].Length;
			if (fn.Length < suffixLength + 4) {
				return false;
			}
			lext = fn.Substring(fn.Length - 4 - suffixLength);
			if (!lext.StartsWith(this.OptionSuffixes[(int) this.ElementTypeIndex], StringComparison.OrdinalIgnoreCase)) {
				return false;
			}
			if (fn.StartsWith("Print", StringComparison.OrdinalIgnoreCase)) {
				return false;
			}

			return true;
		}

		/// <summary>
		/// Null labels sort last. Per type, read from es1.Id, one fixed label sorts first, and for
		/// types 2 and 3 any label starting with "Type " does. Everything else falls back to
		/// CompareTo on the labels.
		/// </summary>
		private int CompareElements(Cards.DeckSlot es1, Cards.DeckSlot es2) {
			if (es1.Label == null && es2.Label == null) {
				return 0;
			}
			if (es1.Label == null) {
				return 1;
			}
			if (es2.Label == null) {
				return -1;
			}
			switch (es1.Id) {
				case (short) 0:
					if (es1.Label.Equals("Normal") && !es2.Label.Equals("Normal")) {
						return -1;
					}
					if (!es1.Label.Equals("Normal") && es2.Label.Equals("Normal")) {
						return 1;
					}
					break;
				case (short) 1:
					if (es1.Label.Equals("Plain") && !es2.Label.Equals("Plain")) {
						return -1;
					}
					if (!es1.Label.Equals("Plain") && es2.Label.Equals("Plain")) {
						return 1;
					}
					break;
				case (short) 2:
				case (short) 3:
					if (es1.Label.StartsWith("Type ") && !es2.Label.StartsWith("Type ")) {
						return -1;
					}
					if (!es1.Label.StartsWith("Type ") && es2.Label.StartsWith("Type ")) {
						return 1;
					}
					break;
				case (short) 4:
					if (es1.Label.Equals("Use Suits") && !es2.Label.Equals("Use Suits")) {
						return -1;
					}
					if (!es1.Label.Equals("Use Suits") && es2.Label.Equals("Use Suits")) {
						return 1;
					}
					break;
				case (short) 5:
					if (es1.Label.Equals("None") && !es2.Label.Equals("None")) {
						return -1;
					}
					if (!es1.Label.Equals("None") && es2.Label.Equals("None")) {
						return 1;
					}
					break;
				default:
					break;
			}
			return es1.Label.CompareTo(es2.Label);
		}

		/// <summary>
		/// Accepts names of five or more characters ending in .dat, ignoring case.
		/// </summary>
		private bool IsDataFile(int fnum, string fn, string fip)
		{
			if (fn == null)
			{
				return false;
			}
			int nameLength = fn.Length;
			if (nameLength < 5)
			{
				return false;
			}
			if (!fn.Substring(nameLength - 4).Equals(".dat", StringComparison.OrdinalIgnoreCase))
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Refuses once Decks holds HandLimit entries, or when fip + "/" + fn is not an existing
		/// folder.
		/// </summary>
		public bool CanAddDeck(int fnum, string fn, string fip)
		{
			if (this.Decks.Count >= HandLimit)
			{
				return false;
			}
			if (!Hud.DataFile.DirectoryExists(fip + "/" + fn, false))
			{
				return false;
			}
			return true;
		}
	}
}
