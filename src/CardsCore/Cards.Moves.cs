/*
 * Holds the card size, tilt and rotation settings and runs card-move animations in four separate
 * animation slots, numbered 0 to 3. A caller picks a slot with SetActiveAnimation and then starts
 * a move with StartMoveCards (or one of its wrappers), MoveCardToPosition, SwapCardsAnimated,
 * StartCustomAnimation, or the PrepareAnimation, AddCardToAnimation and FinishAddingCards
 * sequence. Each builder fills a fresh AnimationState with one AnimatedCard per card, holding
 * copies of the source card and of the destination card. It then hands over to MovePrepared, which
 * works out start and target poses and marks the slot as running through IsDirty. UpdateAnimation
 * is called for each slot on every tick and branches on the state's Kind. StopAnimation empties
 * the slot and fires its change, deselect, end and border callbacks, and static helpers copy, swap
 * and compare Card objects and their Tiny form.
 */
using App;
using Core;
using Engine;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace CardsCore {
    public partial class Cards {
        /// <summary>
        /// Puts every setting back to its default and then rebuilds the four animation slots
        /// through InitAnimations. The padding of 0.5 on each axis is half the default CardSize of
        /// 1, which is the same half-size rule that SetCardSize applies.
        /// </summary>
        public void Reset() {
            IsReady = false;
            IsVisible = false;
            CardSize = new Vector3(1f);
            CardPadding = new Vector3(0.5f, 0.5f, 0.5f);
            Rotation = new Vector3(1f, 1f, 1f);
            IsLocked = false;
            TextureLoadFlags = ManagedTexture.TextureAlphaMode.Transparent;
            IsDirty2 = false;
            Animation = null;
            Painter = null;
            Viewport = null;
            IsDirty3 = false;
            Opacity = 0f;
            HasShadow = false;
            Depth = 0f;
            IsFlipped = false;
            IsHovered = false;
            Speed = 0f;
            Width = 0f;
            IsEnabled = false;
            IsDragging = false;
            IsFaceUp = false;
            Height2 = 0f;
            Elevation = 0f;
            Weight = 0f;
            InitAnimations();
            ResetState();
            ResetState2();
            ResetScales();
            ResetShadowDefaults();
        }
        ~Cards() {
        }
        /// <summary>
        /// Runs the four setup steps in this fixed order: Initialize, InitElements, ClearDecks,
        /// then ResetOutlineMode.
        /// </summary>
        public void Update() {
            Initialize();
            InitElements();
            ClearDecks();
            ResetOutlineMode();
        }
        public void Suspend() {
            IsVisible = true;
        }
        public void Resume() {
            IsVisible = false;
        }
        public void SetHighlighted(bool highlighted) {
            IsDirty2 = highlighted;
        }
        /// <summary>
        /// A value of zero or below leaves that axis unchanged, so a caller can change one axis by
        /// passing 0 for the others. The padding is always recomputed as half of the resulting
        /// size. For example, SetCardSize(2, 0, 0, ...) on the default size of 1 gives a CardSize
        /// of (2, 1, 1) and a CardPadding of (1, 0.5, 0.5). Textures are prepared again afterwards
        /// so that they match the new size.
        /// </summary>
        public void SetCardSize(float newX, float newY, float newZ, float scaleX, float scaleY, float scaleZ) {
            if (newX > 0f) {
                CardSize.X = newX;
            }
            if (newY > 0f) {
                CardSize.Y = newY;
            }
            if (newZ > 0f) {
                CardSize.Z = newZ;
            }
            if (scaleX > 0f) {
                Rotation.X = scaleX;
            }
            if (scaleY > 0f) {
                Rotation.Y = scaleY;
            }
            if (scaleZ > 0f) {
                Rotation.Z = scaleZ;
            }
            // Padding comes from the final CardSize, including any axis that was left unchanged,
            // not only from the new arguments.
            CardPadding.X = CardSize.X / 2f;
            CardPadding.Y = CardSize.Y / 2f;
            CardPadding.Z = CardSize.Z / 2f;
            PrepareAllTextures();
        }
        /// <summary>
        /// Each tilt value is accepted only when it lies strictly between 0 and 1. Any other value,
        /// 0 and 1 included, sets the stored value to zero and clears its flag, so passing 0 turns
        /// that tilt off.
        /// </summary>
        public void SetTilt(float tiltX, float tiltY) {
            if (tiltX > 0f && tiltX < 1f) {
                Width = tiltX;
                IsHovered = true;
            }
            else {
                Width = 0f;
                IsHovered = false;
            }
            if (tiltY > 0f && tiltY < 1f) {
                Speed = tiltY;
                IsFlipped = true;
            }
            else {
                Speed = 0f;
                IsFlipped = false;
            }
        }
        /// <summary>
        /// Takes angles in degrees and stores them in radians; 0.017453292 is pi/180. For example,
        /// angX = 90 stores about 1.5708 in Height2 and sets IsEnabled. An angle of zero or a
        /// negative angle clears both the value and its flag, so negative angles cannot be set.
        /// </summary>
        public void SetRotation(float angX, float angY, float angZ) {
            if (angX > 0f) {
                Height2 = angX * 0.017453292f;
                IsEnabled = true;
            }
            else {
                Height2 = 0f;
                IsEnabled = false;
            }
            if (angY > 0f) {
                Elevation = angY * 0.017453292f;
                IsDragging = true;
            }
            else {
                Elevation = 0f;
                IsDragging = false;
            }
            if (angZ > 0f) {
                Weight = angZ * 0.017453292f;
                IsFaceUp = true;
            }
            else {
                Weight = 0f;
                IsFaceUp = false;
            }
        }
        public void SetCardFilter(Animator filter) {
            Animation = filter;
        }
        public void SetGroupFilter(CardHandler filter) {
            Painter = filter;
        }
        /// <summary>
        /// The delay is stored only when the feature is enabled. Disabling it leaves the previous
        /// Opacity value in place.
        /// </summary>
        public void SetStartDelay(bool enabled, float delay) {
            IsDirty3 = enabled;
            if (enabled) {
                Opacity = delay;
            }
        }
        public void SetEndDelay(bool enabled, float delay) {
            HasShadow = enabled;
            if (enabled) {
                Depth = delay;
            }
        }
        /// <summary>
        /// Returns the y position of the top card in a stack, where each card after the first adds
        /// one card thickness, CardSize.Z. For example, with y = 1, 4 cards and CardSize.Z = 0.1,
        /// the result is 1 + 3 * 0.1 = 1.3. With fewer than 2 cards, y is returned unchanged.
        /// </summary>
        public float GetStackOffset(float y, int numCards) {
            if (numCards < 2) {
                return y;
            }
            return y + (numCards - 1) * CardSize.Z;
        }
        /// <summary>
        /// The stored viewport is later used by ScreenToWorld. Reset sets it back to null, and null
        /// means no explicit viewport is passed to the unproject call.
        /// </summary>
        public void SetViewport(Microsoft.Xna.Framework.Graphics.Viewport newWin) {
            Viewport = new Viewport?(newWin);
        }
        /// <summary>
        /// Converts a screen position at depth taz into world space. When no scene renderer exists,
        /// sp is still filled with (0, 0, taz), because an out parameter must be assigned, and the
        /// method returns false. Otherwise sp is preset to the same value and the renderer's result
        /// decides the return value.
        /// </summary>
        public bool ScreenToWorld(in Microsoft.Xna.Framework.Vector2 pos, float taz, out Vector3 sp) {
            if (Clock.SceneRenderer == null) {
                sp.X = 0f;
                sp.Y = 0f;
                sp.Z = taz;
                return false;
            }
            sp = new Vector3(0f, 0f, taz);
            if (!Clock.SceneRenderer.UnprojectWithOptionalViewport(in Viewport, in pos, taz, ref sp)) {
                return false;
            }
            return true;
        }
        public float GetCardWidth() {
            return CardSize.X;
        }
        public float GetCardHeight() {
            return CardSize.Y;
        }
        /// <summary>
        /// Copies source into destCard using the given face-up and full-picture choices. It returns
        /// false, and logs, when either card is null.
        /// </summary>
        public static bool SyncCard(Card destCard, in Card source, bool viewFaceUp, bool fullPic) {
            if (destCard == null || source == null) {
                Log2.ReportIncorrectParameters(null);
                return false;
            }
            destCard.CopyFrom(in source, false, viewFaceUp, fullPic);
            return true;
        }
        /// <summary>
        /// Swaps what two cards show. Both cards are copied first, because card1 is overwritten
        /// before card2 is written from the copy of card1. When viewFaceUp is false, each card then
        /// gets its own placement back from its copy (position, rotation and gap multipliers), so
        /// only the card content changes places and the layout stays put.
        /// </summary>
        public static bool SwapCards(Card card1, Card card2, bool viewFaceUp) {
            if (card1 == null || card2 == null) {
                Log2.ReportIncorrectParameters(null);
                return false;
            }
            Card cc1 = new Card(card1, false);
            Card cc2 = new Card(card2, false);
            card1.CopyFrom(in card2, false, true, true);
            card2.CopyFrom(in cc1, false, true, true);
            if (!viewFaceUp) {
                CopyCardState(card1, in cc1);
                CopyCardState(card2, in cc2);
            }
            return true;
        }
        /// <summary>
        /// Writes suit, rank and deck number into the given Tiny and always returns true; suit and
        /// rank are stored as signed bytes.
        /// </summary>
        public static bool SetTiny(Card.Tiny tiny, Suit suit, Rank rank, sbyte deckNum) {
            tiny.Suit = (sbyte)suit;
            tiny.Rank = (sbyte)rank;
            tiny.DeckNum = deckNum;
            return true;
        }
        /// <summary>
        /// A null card gives Suit -1, Rank -1 and DeckNum 0, which are the same values that
        /// ClearTiny writes.
        /// </summary>
        public static Card.Tiny ToTiny(Card card) {
            if (card == null) {
                Log2.Error("Invalid parameters.");
                return new Card.Tiny() { Suit = -1, Rank = -1, DeckNum = 0 };
            }
            return new Card.Tiny() { Suit = (sbyte)card.Suit2, Rank = (sbyte)card.Rank2, DeckNum = card.DeckNum2 };
        }
        /// <summary>
        /// Copies only the layout fields (original and fixed positions, rotations and gap
        /// multipliers) and then rebuilds the transform of toCard, so that the card is drawn at the
        /// copied place straight away.
        /// </summary>
        public static bool CopyCardState(Card toCard, in Card fromCard) {
            if (toCard == null || fromCard == null) {
                Log2.ReportIncorrectParameters(null);
                return false;
            }
            toCard.OrigPos2 = fromCard.OrigPos2;
            toCard.FixedPos2 = fromCard.FixedPos2;
            toCard.OrigRot2 = fromCard.OrigRot2;
            toCard.Rot2 = fromCard.Rot2;
            toCard.XGapMult2 = fromCard.XGapMult2;
            toCard.YGapMult2 = fromCard.YGapMult2;
            toCard.UpdateTransform();
            return true;
        }
        /// <summary>
        /// Ignores the deck number, so equal cards from two different decks count as the same.
        /// Neither argument is checked for null.
        /// </summary>
        public static bool IsSameRankSuit(Card card1, Card card2) {
            if (card1.Rank2 != card2.Rank2) {
                return false;
            }
            if (card1.Suit2 != card2.Suit2) {
                return false;
            }
            return true;
        }
        public static void ClearTiny(Card.Tiny tiny) {
            tiny.Suit = -1;
            tiny.Rank = -1;
            tiny.DeckNum = 0;
        }
        /// <summary>
        /// HasCompleteHandler reports whether this setter has been called. It does not check
        /// whether the handler passed in was null.
        /// </summary>
        public void SetCompleteHandler(CompleteHandler ending) {
            completeHandler = ending;
            hasCompleteHandler = true;
        }
        public bool HasCompleteHandler() {
            return hasCompleteHandler;
        }
        /// <summary>
        /// anNum is passed straight to the handler. With no handler set, the method logs and does
        /// nothing else.
        /// </summary>
        public void NotifyComplete(uint anNum) {
            if (completeHandler == null) {
                Log2.ReportDoesNotExist(null);
                return;
            }
            completeHandler(anNum);
        }
        /// <summary>
        /// Gives the four slots empty states, with indices 0 to 3 matching the range checks used
        /// throughout this class. It sets the speed scale to 1 with a FloatHolder that wraps it,
        /// clears all end handlers and callbacks, makes slot 0 the active slot, and sets the
        /// default speed and the queue delay to 3.
        /// </summary>
        public void InitAnimations() {
            for (int i = 0; i < 4; i++) {
                Animations[i] = new AnimationState(0);
            }
            Friction = 1f;
            FrameTime = new FloatHolder(Friction);
            for (int i2 = 0; i2 < 4; i2++) {
                Hands[i2] = null;
            }
            Motion = null;
            Cursor = null;
            DefaultAnimation = 0;
            Alpha = 3f;
            IsBusy = false;
            ArcHeight = 3f;
            Outline = null;
            Border = null;
        }
        public void SetQueueDelay(float delay) {
            ArcHeight = delay;
        }
        public void SetStartHandler(IndexHandler starting) {
            Motion = starting;
        }
        public void SetMoveHandler(CardSlotChanged animating) {
            Cursor = animating;
        }
        /// <summary>
        /// Slot tags are stored one higher than the caller's value (see SetAnimationLinks), and 0
        /// means no tag. So a forNum of zero or below fires nothing, and the handlers receive the
        /// original tag. For example, a stored 6 is reported as 5.
        /// </summary>
        public void NotifyMove(int forNum, AnimationKind anType, AnimatedCard anState, bool animating) {
            if (forNum <= 0) {
                return;
            }
            Motion?.Invoke(forNum - 1);
            Cursor?.Invoke(forNum - 1, anType, anState, animating);
        }
        public void SetSpeedScale(float anSpeed) {
            Friction = anSpeed;
            FrameTime = new FloatHolder(Friction);
        }
        /// <summary>
        /// Passing null goes back to a holder built from the current Friction, so FrameTime is
        /// never left null. AdvanceCards reads FrameTime on every tick as a speed multiplier.
        /// </summary>
        public void SetSpeedHolder(FloatHolder speedFunc) {
            if (speedFunc != null) {
                FrameTime = speedFunc;
                return;
            }
            FrameTime = new FloatHolder(Friction);
        }
        public float GetDefaultSpeed() {
            return Alpha;
        }
        public void SetDefaultSpeed(float speed) {
            Alpha = speed;
        }
        /// <summary>
        /// Selects which of the four slots the later Start, Move, Prepare and Set calls will fill
        /// or change. Values outside 0 to 3 are logged and ignored.
        /// </summary>
        public void SetActiveAnimation(int anim) {
            if (anim < 0 || anim >= 4) {
                Log2.Error("Bad animation number: " + anim);
                return;
            }
            DefaultAnimation = anim;
        }
        public void SetEndHandler(int anim, AnimationEndHandler ending) {
            if (anim < 0 || anim >= 4) {
                Log2.Error("Bad animation number " + anim);
                return;
            }
            Hands[anim] = ending;
        }
        public void SetEndHandlerCurrent(AnimationEndHandler ending) {
            SetEndHandler(DefaultAnimation, ending);
        }
        /// <summary>
        /// The flag is copied into each new animation's IsVisible by MovePrepared, so it affects
        /// only animations started after this call.
        /// </summary>
        public void SetVerifyTextures(bool verify) {
            Log2.Error("Check horz card textures correct");
            IsBusy = verify;
        }
        /// <summary>
        /// This acts only on the active slot and only while that slot is running (IsDirty). An idle
        /// slot is logged and left unchanged.
        /// </summary>
        public void SetAnimationPaused(bool paused) {
            Log2.Error("Check horz card textures correct");
            if (!Animations[DefaultAnimation].IsDirty) {
                Log2.Error("Animation not On");
                return;
            }
            Animations[DefaultAnimation].IsVisible = paused;
        }
        /// <summary>
        /// A fromCardNum of -1 means the cards are taken from the top (end) of the source group.
        /// </summary>
        public bool MoveCards(CardGroup from, CardGroup to, bool? viewFaceUp, float density, AnimationCallback moved, bool copy) {
            return MoveCardsAt(from, to, -1, viewFaceUp, density, moved, copy);
        }
        /// <summary>
        /// Moves one card at a time (numCards = 1 and animatedCards = 1) with no alternate
        /// ordering.
        /// </summary>
        public bool MoveCardsAt(CardGroup from, CardGroup to, int fromCardNum, bool? viewFaceUp, float density, AnimationCallback moved, bool copy) {
            return StartMoveCards(1, 1, false, 0, from, to, fromCardNum, viewFaceUp, density, moved, copy);
        }
        public bool MoveCardsBunch(int numCards, int animatedCards, sbyte alternator, CardGroup from, CardGroup to, bool? viewFaceUp, float density, AnimationCallback moved, bool copy) {
            return StartMoveCards(numCards, animatedCards, false, alternator, from, to, -1, viewFaceUp, density, moved, copy);
        }
        /// <summary>
        /// Builds a move of numCards cards from one group to another, or within the same group, in
        /// the active slot. Slot i takes source index fn and destination index tn. When fromCardNum
        /// is -1, the first slot takes the top card. For example, with 5 source cards, numCards 3
        /// and 2 destination cards, fn is 4, 3, 2 and tn is 2, 3, 4, or 4, 3, 2 when alternator is
        /// 2. The method fails, having done nothing, when the slot is busy or any check fails.
        /// </summary>
        public bool StartMoveCards(int numCards, int animatedCards, bool copyAsSameCard, sbyte alternator, CardGroup from, CardGroup to, int fromCardNum, bool? viewFaceUp, float density, AnimationCallback moved, bool copy) {
            if (Animations[DefaultAnimation].IsDirty) {
                Log2.Error("Animation already On");
                return false;
            }
            // A density of zero or below is refused because density becomes each card's per-tick
            // progress rate.
            if (numCards <= 0 || density <= 0f) {
                Log2.Error("Invalid num cards or Speed");
                return false;
            }
            if (from == null || from.GetNumCards() < numCards) {
                Log2.Error("Invalid from cards");
                return false;
            }
            if (to == null) {
                Log2.Error("Invalid \"to\" cards (1)");
                return false;
            }
            // The capacity check is skipped when both groups are the same, because moving within
            // one group does not change its card count.
            if (from != to && to.GetNumCards() + numCards > to.GetMaxCardsChecked()) {
                Log2.Error("Invalid \"to\" cards (2)");
                return false;
            }
            // This case is only logged; the move still goes ahead.
            if (fromCardNum >= 0 && animatedCards != 1 && !copyAsSameCard) {
                Log2.Error("Can only move a bunch of cards together from the end of a group");
            }
            if (copyAsSameCard) {
                Log2.WarnNeedsUpdating(null);
            }
            // Replaces whatever was in the slot with a fresh state holding numCards cards; this is
            // safe because a running slot was refused above.
            Animations[DefaultAnimation] = new AnimationState(numCards);
            Animations[DefaultAnimation].Turns = animatedCards;
            // When several cards animate together they must be the whole set. IsHidden then sends
            // the slot to RunReverseAnimation in UpdateAnimation, and Phase keeps the alternator.
            if (!copyAsSameCard && animatedCards > 1) {
                if (animatedCards != numCards) {
                    Log2.Error("Moving subset of cards not supported");
                    return false;
                }
                Animations[DefaultAnimation].IsHidden = true;
                Animations[DefaultAnimation].Phase = alternator;
            }
            else if (copyAsSameCard && from != to) {
                Animations[DefaultAnimation].IsSelected = true;
                Animations[DefaultAnimation].IsDropped = false;
            }
            for (int i = 0; i < numCards; i++) {
                AnimatedCard cardAnim = Animations[DefaultAnimation].Slots[i];
                int fn;
                int tn;
                if (from != to) {
                    if (fromCardNum < 0) {
                        fn = from.GetNumCards() - 1 - i;
                    }
                    else {
                        fn = fromCardNum + i;
                    }
                    // With alternator 1 the source order is reversed. For example, with 5 cards,
                    // numCards 3 and fromCardNum -1, fn becomes 2, 3, 4 instead of 4, 3, 2.
                    if (copyAsSameCard && alternator == 1) {
                        if (fromCardNum < 0) {
                            fn = from.GetNumCards() - 1 - (numCards - 1 - i);
                        }
                        else {
                            fn = fromCardNum + (numCards - 1 - i);
                        }
                    }
                    if (alternator == 2) {
                        tn = to.GetNumCards() + (numCards - 1 - i);
                    }
                    else {
                        tn = to.GetNumCards() + i;
                    }
                }
                else {
                    if (fromCardNum < 0) {
                        fn = from.GetNumCards() - 1 - i;
                    }
                    else {
                        fn = fromCardNum + i;
                    }
                    // Within one group each card's target index is counted from the top, so for
                    // fromCardNum -1 every card keeps its own index.
                    tn = from.GetNumCards() - 1 - i;
                }
                // The destination index is checked against capacity rather than the current count,
                // because targets may lie past the current end.
                if (fn < 0 || fn >= from.GetNumCards() || tn < 0 || tn >= to.GetMaxCardsChecked()) {
                    Log2.ReportInternalError(null);
                    return false;
                }
                // Copies of both cards are kept so that the animation holds its own card data and
                // does not share the group's card objects: CardRef and TopCard come from the
                // source card and HeldCard from the destination slot.
                Card ucc = from.GetCardAt(fn);
                Card dcc = to.GetCardChecked(tn, true);
                cardAnim.CardRef = new Card(ucc, false);
                cardAnim.HeldCard = new Card(dcc, false);
                if (copy && dcc != null) {
                    dcc.NotifyChanged();
                }
                cardAnim.StartFrame = (short)fn;
                cardAnim.EndFrame = (short)tn;
                // A null viewFaceUp keeps the source card's current face. Otherwise the arriving
                // card is forced face up or face down.
                if (viewFaceUp.HasValue) {
                    cardAnim.HeldCard.FaceUp2 = viewFaceUp.Value;
                }
                else {
                    cardAnim.HeldCard.FaceUp2 = ucc.FaceUp2;
                }
                // Group is the source and PreviousGroup is the destination. MovePrepared,
                // AdvanceCards and CommitAnimation all read them in that sense.
                cardAnim.Group = from;
                cardAnim.PreviousGroup = to;
                cardAnim.Alpha = density;
                cardAnim.TopCard = new Card(ucc, false);
                cardAnim.Status = 0;
            }
            // Discard is the kind that UpdateAnimation runs through the reverse, commit or
            // step-by-step branches. RotateReverse of the source group is passed on as IsEnabled.
            Animations[DefaultAnimation].Kind = AnimationKind.Discard;
            Animations[DefaultAnimation].IsEnabled = from.State.RotateReverse;
            return MovePrepared(density, moved);
        }
        /// <summary>
        /// Moves one card into another group at a given position and animates the cards already
        /// there sliding aside. The state has one slot per destination card plus slot 0 for the
        /// moving card. A fromCardNum of -1 means the top card, and a toCardNum of -1 means append
        /// at the end.
        /// </summary>
        public bool MoveCardToPosition(CardGroup from, int fromCardNum, CardGroup to, int toCardNum, bool? viewFaceUp, float density, AnimationCallback moved) {
            if (Animations[DefaultAnimation].IsDirty) {
                Log2.Error("Animation already On");
                return false;
            }
            if (density <= 0f) {
                Log2.Error("Invalid Speed");
                return false;
            }
            if (from == null || from.GetNumCards() < 1) {
                Log2.Error("Invalid from cards");
                return false;
            }
            if (to == null) {
                Log2.Error("Invalid \"to\" cards (1)");
                return false;
            }
            if (from == to) {
                Log2.Error("Groups must be different");
                return false;
            }
            // The destination must have room for one more card; toCardNum may equal the current
            // count, which appends.
            if (from != to && to.GetNumCards() + 1 > to.GetMaxCardsChecked()) {
                Log2.Error("Invalid \"to\" cards (2)");
                return false;
            }
            if (fromCardNum < 0) {
                fromCardNum = from.GetNumCards() - 1;
            }
            if (fromCardNum < 0 || fromCardNum >= from.GetNumCards()) {
                Log2.Error("Invalid from card num " + fromCardNum);
                return false;
            }
            if (toCardNum < 0) {
                toCardNum = to.GetNumCards();
            }
            if (toCardNum < 0 || toCardNum > to.GetNumCards() || toCardNum >= to.GetMaxCardsChecked()) {
                Log2.Error("Invalid to card pos " + toCardNum);
                return false;
            }
            // Turns covers every slot and IsHidden is set, so all cards move at once. Kind Waste
            // below sends updates to RunCollectAnimation.
            Animations[DefaultAnimation] = new AnimationState(to.GetNumCards() + 1);
            AnimationState ad = Animations[DefaultAnimation];
            ad.Turns = ad.CardCount();
            ad.IsHidden = true;
            ad.Phase = 0;
            AnimatedCard cardAnim2;
            Card ucc2;
            Card fcc2;
            // Slots 1 to n record where each existing destination card is now, before the group
            // changes.
            for (short j = 0; j < to.GetNumCards(); j = (short)(j + 1)) {
                AnimatedCard cardAnim = ad.Slots[j + 1];
                Card tcc2 = to.GetCardSafe(j);
                cardAnim.StartFrame = j;
                cardAnim.CardRef = new Card(tcc2, false);
                cardAnim.TopCard = new Card(tcc2, false);
                cardAnim.Group = to;
            }
            // The card is added to the destination for a moment and the group is laid out at its
            // larger size, only to read where every card will end up. The card is taken out again
            // further down.
            to.AddCard(from.GetCardAt(fromCardNum), false, false, true);
            to.ApplyLayout(to.GetNumCards(), false, 0f, 0f, 0f, 0f, false);
            // Cards before the insertion point keep their index, and the rest shift up by one. For
            // example, with 3 cards and toCardNum 1, the slots end at 0, 2, 3 and the moving card
            // ends at 1. HeldCard copies the laid-out card at each final index, so it carries the
            // target pose.
            for (short m = 0; m < to.GetNumCards() - 1; m = (short)(m + 1)) {
                AnimatedCard cardAnim = ad.Slots[m + 1];
                Card fcc = null;
                if (m < toCardNum) {
                    fcc = to.GetCardSafe(m);
                    cardAnim.EndFrame = m;
                }
                else {
                    fcc = to.GetCardAt(m + 1);
                    cardAnim.EndFrame = (short)(m + 1);
                }
                if (fcc != null) {
                    cardAnim.HeldCard = new Card(fcc, false);
                    if (viewFaceUp.HasValue) {
                        cardAnim.HeldCard.FaceUp2 = viewFaceUp.Value;
                    }
                    else {
                        cardAnim.HeldCard.FaceUp2 = to.GetCardSafe(cardAnim.EndFrame).FaceUp2;
                    }
                }
                cardAnim.PreviousGroup = to;
            }
            // Slot 0 is the moving card. Its HeldCard is the laid-out card at the insertion index,
            // read while the group is still enlarged.
            cardAnim2 = ad.Slots[0];
            ucc2 = from.GetCardAt(fromCardNum);
            fcc2 = to.GetCardAt(toCardNum);
            cardAnim2.CardRef = new Card(ucc2, false);
            cardAnim2.HeldCard = new Card(fcc2, false);
            cardAnim2.TopCard = new Card(ucc2, false);
            cardAnim2.StartFrame = (short)fromCardNum;
            cardAnim2.EndFrame = (short)toCardNum;
            if (viewFaceUp.HasValue) {
                cardAnim2.HeldCard.FaceUp2 = viewFaceUp.Value;
            }
            else {
                cardAnim2.HeldCard.FaceUp2 = ucc2.FaceUp2;
            }
            cardAnim2.Group = from;
            cardAnim2.PreviousGroup = to;
            // Removes the card that was added for the measurement and lays the destination out
            // again, so the group looks unchanged until the animation delivers the card.
            to.RemoveTopCard();
            to.ApplyLayout(to.GetNumCards(), false, 0f, 0f, 0f, 0f, false);
            // Every slot, including the existing destination cards, moves at the same rate.
            for (int n = 0; n < ad.CardCount(); n++) {
                cardAnim2 = ad.Slots[n];
                cardAnim2.Alpha = density;
                cardAnim2.Status = 0;
            }
            ad.Kind = AnimationKind.Waste;
            ad.IsEnabled = from.State.RotateReverse;
            return MovePrepared(density, moved);
        }
        public void SetCardMovingCurvePath(CardGroupAction curveFunc) {
            Outline = curveFunc;
        }
        /// <summary>
        /// Finishes any builder and starts the active slot. A speed of zero or below keeps the
        /// Radius already set, which FinishAddingCards relies on when it passes -1. Sequence and
        /// Height start again from zero.
        /// </summary>
        public bool MovePrepared(float speed, AnimationCallback norm) {
            AnimationState ad = Animations[DefaultAnimation];
            // The curve callback runs once, on this animation only, and is then cleared, so each
            // move needs its own SetCardMovingCurvePath call.
            if (Outline != null) {
                Outline(DefaultAnimation, ad);
                Outline = null;
            }
            if (norm != null) {
                ad.ChangeHandler = norm;
            }
            if (speed > 0f) {
                ad.Radius = speed;
            }
            ad.Sequence = 0;
            ad.Height = 0f;
            // Selected states are committed at once, before the start poses are computed below.
            ad.IsVisible = IsBusy;
            if (ad.IsSelected) {
                CommitAnimation(DefaultAnimation);
            }
            // Every started animation gets a new CardGroup bound to this Cards object, replacing
            // any earlier one.
            ad.Group = new CardGroup(this, null);
            for (int i = 0; i < ad.CardCount(); i++) {
                AnimatedCard cardAnim = ad.Slots[i];
                // A slot with both groups moves from the source group's pose and angle to the
                // destination's. A slot with only a source, as in SwapCardsAnimated, keeps that
                // group's pose at both ends. A slot with no group, as in StartCustomAnimation,
                // starts from the origin with no rotation.
                if (cardAnim.Group != null && cardAnim.PreviousGroup != null) {
                    cardAnim.Position = cardAnim.Group.State.Pos;
                    cardAnim.TargetPosition = cardAnim.PreviousGroup.State.Pos;
                    cardAnim.Speed = cardAnim.Group.State.Angle;
                    cardAnim.Delay = cardAnim.PreviousGroup.State.Angle;
                }
                else if (cardAnim.Group != null) {
                    cardAnim.Position = cardAnim.Group.State.Pos;
                    cardAnim.TargetPosition = cardAnim.Group.State.Pos;
                    cardAnim.Speed = cardAnim.Group.State.Angle;
                    cardAnim.Delay = cardAnim.Group.State.Angle;
                }
                else {
                    cardAnim.Position = Vector3.Zero;
                    cardAnim.TargetPosition = Vector3.Zero;
                    cardAnim.Speed = 0f;
                    cardAnim.Delay = 0f;
                }
                // Velocity is the whole displacement from start to target, not a change per tick.
                cardAnim.Velocity.X = cardAnim.TargetPosition.X - cardAnim.Position.X;
                cardAnim.Velocity.Y = cardAnim.TargetPosition.Y - cardAnim.Position.Y;
                cardAnim.Velocity.Z = cardAnim.TargetPosition.Z - cardAnim.Position.Z;
                // The angle change is kept within -pi to pi so that the card turns the short way.
                // For example, going from 3.0 to -3.0 gives -6.0; adding 2pi to the target makes
                // it about 3.283, so the change becomes about 0.283.
                cardAnim.Elapsed = cardAnim.Delay - cardAnim.Speed;
                if (cardAnim.Elapsed > MathHelper.Pi) {
                    cardAnim.Delay -= MathHelper.TwoPi;
                    cardAnim.Elapsed = cardAnim.Delay - cardAnim.Speed;
                }
                if (cardAnim.Elapsed < -MathHelper.Pi) {
                    cardAnim.Delay += MathHelper.TwoPi;
                    cardAnim.Elapsed = cardAnim.Delay - cardAnim.Speed;
                }
                cardAnim.Status = 0;
                cardAnim.Rotation = 0f;
                cardAnim.TopCard.RenderBothSides2 = true;
            }
            // Marks the slot as running, so other starts on this slot are refused until
            // StopAnimation or ClearAnimation. The border callback gets (slot, true, false) here,
            // while stopping or clearing passes (slot, false, true).
            ad.IsDirty = true;
            Border?.Invoke(DefaultAnimation, true, false);
            return true;
        }
        public void SetCardAnimationCurvePath(BorderStyle curveFunc) {
            Border = curveFunc;
        }
        /// <summary>
        /// First step of the manual build: it allocates numCards slots, sets the kind to Discard
        /// and stores density in Radius and norm as the change handler. AddCardToAnimation must
        /// then be called exactly numCards times before FinishAddingCards.
        /// </summary>
        public bool PrepareAnimation(int numCards, int animatedCards, float density, AnimationCallback norm) {
            if (Animations[DefaultAnimation].IsDirty) {
                Log2.Error("Animation already On");
                return false;
            }
            if (numCards <= 0) {
                Log2.Error("Invalid num cards: " + numCards);
                return false;
            }
            if (density <= 0f) {
                Log2.Error("Invalid Speed: " + density);
                return false;
            }
            Animations[DefaultAnimation] = new AnimationState(numCards);
            Animations[DefaultAnimation].Turns = animatedCards;
            // A group animation must cover every card. IsHidden then sends the slot to
            // RunReverseAnimation in UpdateAnimation.
            if (animatedCards > 1) {
                if (animatedCards != numCards) {
                    Log2.Error("Moving subset of cards not supported");
                    return false;
                }
                Animations[DefaultAnimation].IsHidden = true;
            }
            Animations[DefaultAnimation].Kind = AnimationKind.Discard;
            Animations[DefaultAnimation].Radius = density;
            Animations[DefaultAnimation].ChangeHandler = norm;
            return true;
        }
        /// <summary>
        /// Fills the next free slot, using Sequence as the fill position, with a move from
        /// from[fromCardNum] to to[toCardNum]. A toCardNum of -1 means there is no destination card
        /// to copy, so HeldCard is a new blank Card. Each card uses the Radius stored by
        /// PrepareAnimation as its rate.
        /// </summary>
        public bool AddCardToAnimation(CardGroup from, int fromCardNum, CardGroup to, int toCardNum, bool? viewFaceUp, bool copy) {
            if (Animations[DefaultAnimation].IsDirty || Animations[DefaultAnimation].Kind != AnimationKind.Discard) {
                Log2.Error("Not prepared");
                return false;
            }
            if (from == null || fromCardNum < 0 || fromCardNum >= from.GetNumCards()) {
                Log2.Error("Invalid from card");
                return false;
            }
            // The destination index may be anything below capacity, or -1 for no fixed target.
            if (to == null || toCardNum < -1 || toCardNum >= to.GetMaxCardsChecked()) {
                Log2.Error("Invalid \"to\" card");
                return false;
            }
            // Adding after all numCards slots are filled is refused here, before any slot is
            // written.
            if (Animations[DefaultAnimation].Sequence < 0 || Animations[DefaultAnimation].Sequence >= Animations[DefaultAnimation].CardCount()) {
                Log2.Error("Too many cards being added (" + Animations[DefaultAnimation].Sequence + ")");
                return false;
            }
            if (from == to) {
                Log2.Error("Same groups not supported.");
                return false;
            }
            AnimatedCard cardAnim = Animations[DefaultAnimation].Slots[Animations[DefaultAnimation].Sequence];
            Card fcc = from.GetCardAt(fromCardNum);
            Card tcc = null;
            if (toCardNum >= 0) {
                tcc = to.GetCardChecked(toCardNum, true);
            }
            cardAnim.CardRef = new Card(fcc, false);
            if (tcc != null) {
                cardAnim.HeldCard = new Card(tcc, false);
            }
            else {
                cardAnim.HeldCard = new Card();
            }
            if (copy) {
                cardAnim.HeldCard.NotifyChanged();
            }
            cardAnim.StartFrame = (short)fromCardNum;
            cardAnim.EndFrame = (short)toCardNum;
            if (viewFaceUp.HasValue) {
                cardAnim.HeldCard.FaceUp2 = viewFaceUp.Value;
            }
            else {
                cardAnim.HeldCard.FaceUp2 = fcc.FaceUp2;
            }
            cardAnim.Group = from;
            cardAnim.PreviousGroup = to;
            cardAnim.Alpha = Animations[DefaultAnimation].Radius;
            cardAnim.TopCard = new Card(fcc, false);
            cardAnim.Status = 0;
            // Moves the fill position forward. FinishAddingCards checks that it has reached the
            // slot count.
            Animations[DefaultAnimation].Sequence++;
            return true;
        }
        /// <summary>
        /// Ends the manual build. With starting set, the moves are applied to the groups now
        /// through CommitAnimation. Otherwise the cards travel step by step through AdvanceCards.
        /// Passing -1 and null to MovePrepared keeps the Radius and change handler set by
        /// PrepareAnimation.
        /// </summary>
        public bool FinishAddingCards(bool starting) {
            if (Animations[DefaultAnimation].IsDirty || Animations[DefaultAnimation].Kind != AnimationKind.Discard) {
                Log2.Error("Not prepared");
                return false;
            }
            // Fails when fewer cards were added than PrepareAnimation allowed for.
            if (Animations[DefaultAnimation].Sequence != Animations[DefaultAnimation].CardCount()) {
                Log2.Error("Incorrect number of cards added");
                return false;
            }
            if (starting) {
                Animations[DefaultAnimation].IsSelected = true;
                Animations[DefaultAnimation].IsDropped = false;
                CommitAnimation(DefaultAnimation);
            }
            else {
                Animations[DefaultAnimation].IsSelected = false;
            }
            // Manually built animations never take RotateReverse from a group.
            Animations[DefaultAnimation].IsEnabled = false;
            return MovePrepared(-1f, null);
        }
        /// <summary>
        /// Animates two cards in one group trading places: slot 0 goes from fromCardNum to
        /// toCardNum and slot 1 goes the other way, each holding a copy of the card at its target.
        /// Kind Foundation sends updates to RunDealAnimation, and Turns 2 moves both at once. A
        /// stacked group is refused.
        /// </summary>
        public bool SwapCardsAnimated(CardGroup from, short fromCardNum, short toCardNum, float density, AnimationCallback moved, bool copy) {
            if (Animations[DefaultAnimation].IsDirty) {
                Log2.Error("Animation already On");
                return false;
            }
            if (density <= 0f) {
                Log2.Error("Invalid Speed");
                return false;
            }
            if (from == null) {
                return false;
            }
            if (fromCardNum < 0 || toCardNum < 0 || fromCardNum >= from.GetNumCards() || toCardNum >= from.GetNumCards()) {
                Log2.Error("Invalid Parameters");
                return false;
            }
            if (from.State.Align == CardGroup.AlignType.Stacked) {
                Log2.Error("Not supported for that alignment");
                return false;
            }
            Animations[DefaultAnimation] = new AnimationState(2);
            Animations[DefaultAnimation].Slots[0].StartFrame = fromCardNum;
            Animations[DefaultAnimation].Slots[1].StartFrame = toCardNum;
            Animations[DefaultAnimation].Slots[0].EndFrame = toCardNum;
            Animations[DefaultAnimation].Slots[1].EndFrame = fromCardNum;
            Animations[DefaultAnimation].Slots[0].CardRef = new Card(from.GetCardSafe(fromCardNum), false);
            Animations[DefaultAnimation].Slots[1].CardRef = new Card(from.GetCardSafe(toCardNum), false);
            Animations[DefaultAnimation].Slots[0].HeldCard = new Card(from.GetCardSafe(toCardNum), false);
            Animations[DefaultAnimation].Slots[1].HeldCard = new Card(from.GetCardSafe(fromCardNum), false);
            if (copy) {
                Animations[DefaultAnimation].Slots[0].HeldCard.NotifyChanged();
                Animations[DefaultAnimation].Slots[1].HeldCard.NotifyChanged();
            }
            Animations[DefaultAnimation].Slots[0].Group = from;
            Animations[DefaultAnimation].Slots[1].Group = from;
            // With no destination group, MovePrepared uses the source group's pose for both start
            // and target.
            Animations[DefaultAnimation].Slots[0].PreviousGroup = null;
            Animations[DefaultAnimation].Slots[1].PreviousGroup = null;
            Animations[DefaultAnimation].Kind = AnimationKind.Foundation;
            Animations[DefaultAnimation].Turns = 2;
            Animations[DefaultAnimation].Slots[0].IsFaceUp = true;
            Animations[DefaultAnimation].Slots[1].IsFaceUp = true;
            Animations[DefaultAnimation].IsEnabled = from.State.RotateReverse;
            // Each slot gets a new Card built from this object as its display card, instead of a
            // copy of a group card.
            for (int i = 0; i < Animations[DefaultAnimation].Slots.Length; i++) {
                Animations[DefaultAnimation].Slots[i].TopCard = new Card(this);
            }
            return MovePrepared(density, moved);
        }
        /// <summary>
        /// Starts an animation whose cards are filled in by the caller rather than taken from
        /// groups. Kind Stock sends every update to InvokeAnimationCallbacks. backward is kept as
        /// the deselect handler that StopAnimation calls, and adjustCard is kept as the state's
        /// Visitor. forward and makeCard run only after the slot is running.
        /// </summary>
        public bool StartCustomAnimation(int numCards, float density, AnimationEndHandler forward, AnimationEndHandler backward, CardInitializer makeCard, CardInitializer adjustCard, AnimationCallback norm, bool autoReverse) {
            if (Animations[DefaultAnimation].IsDirty) {
                Log2.Error("Animation already On");
                return false;
            }
            if (density <= 0f) {
                Log2.Error("Invalid Speed");
                return false;
            }
            if (numCards <= 0) {
                Log2.Error("Invalid num cards " + numCards);
                return false;
            }
            Animations[DefaultAnimation] = new AnimationState(numCards) {
                Turns = numCards,
                DeselectHandler = backward,
                Visitor = adjustCard,
                Kind = AnimationKind.Stock,
                IsEnabled = false
            };
            for (int i = 0; i < Animations[DefaultAnimation].Slots.Length; i++) {
                Animations[DefaultAnimation].Slots[i].TopCard = new Card(this);
            }
            // MovePrepared runs first, so the slots have zeroed poses and are running before the
            // callbacks below fill them in.
            if (!MovePrepared(density, norm)) {
                return false;
            }
            if (forward != null) {
                forward.Invoke(DefaultAnimation);
            }
            // makeCard gets each slot by reference, so it can write into the stored slot directly.
            if (makeCard != null) {
                for (int n = 0; n < numCards; n++) {
                    makeCard.Invoke(n, ref Animations[DefaultAnimation].Slots[n]);
                }
            }
            return true;
        }
        /// <summary>
        /// Gives every slot the same start tag and end tag, stored one higher than given so that 0
        /// can mean none. For example, timerV2Tag 0 is stored as 1, and NotifyMove later reports 0.
        /// The slot must already be running, so this is called after a Start or Move call.
        /// </summary>
        public bool SetAnimationLinks(int timerV2Tag, int timerEndTag) {
            if (!Animations[DefaultAnimation].IsDirty) {
                Log2.Error("Animation not On");
                return false;
            }
            for (int i = 0; i < Animations[DefaultAnimation].CardCount(); i++) {
                if (timerV2Tag >= 0) {
                    Animations[DefaultAnimation].Slots[i].SlotIndex = timerV2Tag + 1;
                }
                else {
                    Animations[DefaultAnimation].Slots[i].SlotIndex = 0;
                }
                if (timerEndTag >= 0) {
                    Animations[DefaultAnimation].Slots[i].Slot = timerEndTag + 1;
                }
                else {
                    Animations[DefaultAnimation].Slots[i].Slot = 0;
                }
            }
            return true;
        }
        /// <summary>
        /// Like SetAnimationLinks, but each slot's start and end tags come from the given functions,
        /// called with the slot and its index (for example a random sound id per card). A null
        /// function clears that tag on every slot.
        /// </summary>
        public bool SetCardComparers(CardComparer startTag, CardComparer endTag) {
            if (!Animations[DefaultAnimation].IsDirty) {
                Log2.Error("Animation not On");
                return false;
            }
            for (int i = 0; i < Animations[DefaultAnimation].CardCount(); i++) {
                AnimatedCard slot = Animations[DefaultAnimation].Slots[i];
                // The results of the functions are stored one higher, so that 0 keeps meaning no
                // tag for NotifyMove.
                slot.SlotIndex = startTag != null ? startTag(in slot, i) + 1 : 0;
                slot.Slot = endTag != null ? endTag(in slot, i) + 1 : 0;
            }
            return true;
        }
        /// <summary>
        /// The handlers are read before the slot is replaced with an empty state, so the callbacks
        /// see the slot as idle and may start a new animation in it. The change and deselect
        /// handlers fire only when needEnded is set. The slot's end handler from Hands and the
        /// border callback always fire, in that order.
        /// </summary>
        public void StopAnimation(int anNum, bool needEnded) {
            if (anNum < 0 || anNum >= 4) {
                Log2.Error("Bad animation number " + anNum);
                return;
            }
            AnimationState ad = Animations[anNum];
            AnimationCallback bfunc = ad.ChangeHandler;
            AnimationEndHandler ofunc = ad.DeselectHandler;
            Animations[anNum] = new AnimationState(0);
            if (needEnded && bfunc != null) {
                bfunc.Invoke(anNum);
            }
            if (needEnded && ofunc != null) {
                ofunc.Invoke(anNum);
            }
            Hands[anNum]?.Invoke(anNum);
            Border?.Invoke(anNum, false, true);
        }
        /// <summary>
        /// Stops slot 0 whichever slot is currently active.
        /// </summary>
        public void StopFirstAnimation(bool needEnded) {
            StopAnimation(0, needEnded);
        }
        /// <summary>
        /// Unlike StopAnimation, this empties the slot without calling the change, deselect or end
        /// handlers; only the border callback fires.
        /// </summary>
        public void ClearAnimation(int anNum) {
            if (anNum < 0 || anNum >= 4) {
                Log2.Error("Bad animation number " + anNum);
                return;
            }
            Animations[anNum] = new AnimationState(0);
            Border?.Invoke(anNum, false, true);
        }
        public void ClearAllAnimations() {
            for (int i = 0; i < 4; i++) {
                ClearAnimation(i);
            }
        }
        /// <summary>
        /// Updates all four slots once each, in index order.
        /// </summary>
        public bool UpdateAllAnimations() {
            bool allDone = true;
            for (int i = 0; i < 4; i++) {
                if (!UpdateAnimation(i)) {
                    allDone = false;
                }
            }
            return allDone;
        }
        /// <summary>
        /// An idle slot counts as done. For a running slot, Kind picks the routine that moves it
        /// forward by one tick.
        /// </summary>
        public bool UpdateAnimation(int anNum) {
            if (anNum < 0 || anNum >= 4) {
                Log2.Error("Bad animation number " + anNum);
                return false;
            }
            AnimationState ad = Animations[anNum];
            if (!ad.IsDirty) {
                return true;
            }
            switch (ad.Kind) {
            case AnimationKind.Discard:
                // Group moves use RunReverseAnimation, committed moves use TickMoveAnimation, and
                // single cards in a queue step through AdvanceCards.
                if (ad.IsHidden) {
                    RunReverseAnimation(anNum);
                }
                else if (ad.IsSelected) {
                    TickMoveAnimation(anNum);
                }
                else {
                    AdvanceCards(anNum);
                }
                // A committed move ends once it is dropped. A queued move ends when Sequence has
                // passed every slot or no cards are animating.
                if ((ad.IsSelected && ad.IsDropped) || (!ad.IsSelected && (ad.Sequence >= ad.CardCount() || ad.Turns <= 0))) {
                    for (int j = 0; j < ad.CardCount(); j++) {
                        AnimatedCard cardAnim = ad.Slots[j];
                        if (cardAnim.Group != null) {
                            bool anyRemoved;
                            do {
                                anyRemoved = false;
                                CardGroup fcg = cardAnim.Group;
                                // Removes the cards that AdvanceCards hid because they left from
                                // the middle of a group. Setting k past the count leaves the for
                                // loop after one removal, since the indices have shifted, and the
                                // do-while then searches again until no hidden card is left.
                                for (short k = 0; k < fcg.GetNumCards(); k = (short)(k + 1)) {
                                    if (cardAnim.Group.GetCardSafe(k).Hide2) {
                                        fcg.RemoveCardAt(k, false);
                                        k = (short)(fcg.GetNumCards() + 1);
                                        anyRemoved = true;
                                    }
                                }
                            } while (anyRemoved);
                        }
                    }
                    // Ends the slot with needEnded true, so the change and deselect handlers fire
                    // once the groups have been cleaned up.
                    StopAnimation(anNum, true);
                    return true;
                }
                return true;
            case AnimationKind.Tableau:
                TickFlipAnimation(anNum);
                return true;
            case AnimationKind.Foundation:
                RunDealAnimation(anNum);
                return true;
            case AnimationKind.Waste:
                RunCollectAnimation(anNum);
                return true;
            case AnimationKind.Stock:
                InvokeAnimationCallbacks(anNum);
                return true;
            // An unknown kind is logged and the slot is stopped so that it cannot stay running.
            default:
                Log2.Error("Unknown anim type");
                StopAnimation(anNum, true);
                return true;
            }
        }
        /// <summary>
        /// Moves a queued Discard animation forward by one tick. Only the Turns slots starting at
        /// Sequence are looked at. Each card's Rotation is its progress from 0 to 1.
        /// </summary>
        public void AdvanceCards(int anNum) {
            if (anNum < 0 || anNum >= 4) {
                Log2.Error("Bad animation number " + anNum);
                return;
            }
            AnimationState ad = Animations[anNum];
            for (int i = 0; i < ad.Turns; i++) {
                if (i + ad.Sequence < ad.CardCount()) {
                    AnimatedCard cardAnim = ad.Slots[i + ad.Sequence];
                    CardGroup fromCards = cardAnim.Group;
                    CardGroup toCards = cardAnim.PreviousGroup;
                    if (fromCards == null || toCards == null) {
                        Log2.ReportInternalError(null);
                        StopAnimation(anNum, true);
                        return;
                    }
                    // Status 0 means the card has not started. It records the card's absolute
                    // start position and rotation, takes the card out of its source group, and
                    // computes the travel vector and the rotation change.
                    if (cardAnim.Status == 0) {
                        cardAnim.Status = 1;
                        cardAnim.Rotation = 0f;
                        if (cardAnim.StartFrame < 0 || cardAnim.StartFrame >= fromCards.GetNumCards()) {
                            Log2.Error("Bad from card");
                            StopAnimation(anNum, true);
                            return;
                        }
                        // Start pose is captured before the card leaves its group.
                        cardAnim.Scale = cardAnim.CardRef.ComputeAbsolutePos();
                        cardAnim.Destination = cardAnim.CardRef.Rot2;
                        // A top card is taken out by lowering the count and laying the group out
                        // again. A card in the middle is only hidden, because removing it would
                        // shift the indices still needed by the other slots; UpdateAnimation
                        // removes it when the animation ends.
                        if (cardAnim.StartFrame == fromCards.GetNumCards() - 1) {
                            fromCards.State.NumCards--;
                            fromCards.RefreshAndLayout(true);
                        }
                        else {
                            fromCards.GetCardSafe(cardAnim.StartFrame).Hide2 = true;
                        }
                        cardAnim.Anchor = cardAnim.Scale;
                        cardAnim.Pivot = cardAnim.Destination;
                        // The target is the fixed position of the destination card at EndFrame
                        // together with the rotation of the held card. An EndFrame of -1 targets
                        // the origin with no rotation.
                        if (cardAnim.EndFrame >= 0) {
                            cardAnim.Tilt = toCards.GetCardChecked(cardAnim.EndFrame, true).FixedPos2;
                            cardAnim.Normal = cardAnim.HeldCard.Rot2;
                        }
                        else if (cardAnim.EndFrame == -1) {
                            cardAnim.Tilt = Vector3.Zero;
                            cardAnim.Normal = Vector3.Zero;
                        }
                        else {
                            Log2.Error("Bad to num " + cardAnim.EndFrame + ".");
                            return;
                        }
                        cardAnim.Origin.X = cardAnim.Tilt.X - cardAnim.Scale.X;
                        cardAnim.Origin.Y = cardAnim.Tilt.Y - cardAnim.Scale.Y;
                        cardAnim.Origin.Z = cardAnim.Tilt.Z - cardAnim.Scale.Z;
                        cardAnim.Extent.X = cardAnim.Normal.X - cardAnim.Destination.X;
                        cardAnim.Extent.Y = cardAnim.Normal.Y - cardAnim.Destination.Y;
                        cardAnim.Extent.Z = cardAnim.Normal.Z - cardAnim.Destination.Z;
                        // Only the first card of the window starts moving (status 1). The others
                        // wait in status 2 until the card before them is far enough along.
                        if (i == 0) {
                            cardAnim.Status = 1;
                            cardAnim.IsFaceUp = true;
                        }
                        else {
                            cardAnim.Status = 2;
                            cardAnim.IsFaceUp = false;
                        }
                        UpdateCardPosition(anNum, i + ad.Sequence);
                        NotifyMove(cardAnim.SlotIndex, AnimationKind.Discard, cardAnim, true);
                        continue;
                    }
                    // Progress per tick is speed holder times the card's density times the fixed
                    // step. For example, 1 * 3 * (1/60) is 0.05 per tick, so the card arrives in
                    // 20 ticks.
                    if (cardAnim.Status == 1) {
                        cardAnim.Rotation += FrameTime.GetValue() * cardAnim.Alpha * Clock.FixedStepSeconds;
                    }
                    else if (ad.Slots[i + ad.Sequence - 1].Rotation > 1f / ad.Turns) {
                        cardAnim.Status = 1;
                        cardAnim.IsFaceUp = true;
                    }
                    if (cardAnim.Rotation < 1f) {
                        UpdateCardPosition(anNum, i + ad.Sequence);
                    }
                    else {
                        cardAnim.IsFaceUp = false;
                        // On arrival, the destination count must match the card's target index, or
                        // be one less than it, unless there is no target or both groups are the
                        // same. Otherwise the slot is stopped.
                        if (cardAnim.EndFrame != -1 && toCards.GetNumCards() != cardAnim.EndFrame && toCards != fromCards && toCards.GetNumCards() != cardAnim.EndFrame - 1) {
                            Log2.Error("Unmatched to cards");
                            StopAnimation(anNum, true);
                            return;
                        }
                        if (toCards.GetNumCards() >= toCards.GetMaxCardsChecked()) {
                            Log2.Error("Too many cards in to group");
                            StopAnimation(anNum, true);
                            return;
                        }
                        // The arriving card takes the face of the held card, and also its rotation
                        // when it had a fixed target, before it is added to the destination.
                        cardAnim.CardRef.FaceUp2 = cardAnim.HeldCard.FaceUp2;
                        if (cardAnim.EndFrame != -1) {
                            cardAnim.CardRef.Rot2 = cardAnim.HeldCard.Rot2;
                            cardAnim.CardRef.OrigRot2 = cardAnim.HeldCard.OrigRot2;
                        }
                        toCards.AddCard(cardAnim.CardRef, false, true, true);
                        // Only the window's first slot moves Sequence forward, which moves the
                        // window along by one card.
                        if (i == 0) {
                            ad.Sequence++;
                        }
                        // Fires the end tag, where starting a card fired the start tag
                        // (SlotIndex).
                        NotifyMove(cardAnim.Slot, AnimationKind.Discard, cardAnim, false);
                    }
                }
            }
        }
        /// <summary>
        /// Applies a committed move at once and works out each card's final pose. Every card is
        /// added to its destination group with the held face, the target position is read from the
        /// laid-out group, and the card's own face is restored afterwards. A second pass then
        /// removes those added cards again, so the groups stay unchanged while the target poses are
        /// known. Fails, possibly after some cards were added, when a slot's groups or indices do
        /// not match.
        /// </summary>
        public bool CommitAnimation(int anNum) {
            if (anNum < 0 || anNum >= 4) {
                Log2.Error("Bad animation number " + anNum);
                return false;
            }
            AnimationState ad = Animations[anNum];
            for (int i = 0; i < ad.CardCount(); i++) {
                AnimatedCard cardAnim = ad.Slots[i];
                CardGroup fcg = cardAnim.Group;
                CardGroup tcg = cardAnim.PreviousGroup;
                if (cardAnim == null || fcg == null || tcg == null) {
                    Log2.ReportInternalError(null);
                    return false;
                }
                // Cards going to another group must arrive in order: each destination count must
                // equal that slot's EndFrame when it is added.
                if (tcg != fcg) {
                    if (cardAnim.EndFrame >= 0 && tcg.GetNumCards() != cardAnim.EndFrame) {
                        Log2.Error("Unmatched to cards");
                        return false;
                    }
                    if (tcg.GetNumCards() >= tcg.GetMaxCardsChecked()) {
                        Log2.Error("Too many cards in to group");
                        return false;
                    }
                    // FaceUp2 is switched to the held face only around AddCard and the pose read,
                    // then put back, so the stored source card keeps its original face.
                    bool ov1 = cardAnim.CardRef.FaceUp2;
                    cardAnim.CardRef.FaceUp2 = cardAnim.HeldCard.FaceUp2;
                    tcg.AddCard(cardAnim.CardRef, false, true, true);
                    cardAnim.CardRef.FaceUp2 = ov1;
                    bool ov2 = cardAnim.CardRef.FaceUp2;
                    cardAnim.CardRef.FaceUp2 = cardAnim.HeldCard.FaceUp2;
                    if (cardAnim.EndFrame >= 0) {
                        cardAnim.Tilt = tcg.GetCardChecked(cardAnim.EndFrame, true).FixedPos2;
                        cardAnim.Normal = cardAnim.HeldCard.Rot2;
                    }
                    else {
                        cardAnim.Tilt = Vector3.Zero;
                        cardAnim.Normal = Vector3.Zero;
                    }
                    cardAnim.CardRef.FaceUp2 = ov2;
                }
                else {
                    // Within one group a card may keep only its own index, so its target is its
                    // current fixed position.
                    if (cardAnim.StartFrame != cardAnim.EndFrame) {
                        Log2.Error("Different cards in same group not supported.");
                        return false;
                    }
                    if (cardAnim.StartFrame < 0 || cardAnim.StartFrame >= fcg.GetNumCards()) {
                        Log2.Error("Bad card num: " + cardAnim.StartFrame + " (" + fcg.GetNumCards() + ")");
                        return false;
                    }
                    cardAnim.Tilt = fcg.GetCardChecked(cardAnim.EndFrame, true).FixedPos2;
                    cardAnim.Normal = cardAnim.HeldCard.Rot2;
                }
            }
            for (int j = 0; j < ad.CardCount(); j++) {
                AnimatedCard cardAnim2 = ad.Slots[j];
                CardGroup tcg2 = cardAnim2.PreviousGroup;
                if (cardAnim2 == null || tcg2 == null) {
                    Log2.Error("Internal Error 2");
                    return false;
                }
                // Removes one top card for each cross-group slot, undoing the additions made in
                // the first pass, and lays the group out again.
                if (cardAnim2.PreviousGroup != cardAnim2.Group) {
                    tcg2.RemoveTopCard();
                    tcg2.ApplyLayout(0, false, 0f, 0f, 0f, 0f, false);
                }
            }
            // All slots take slot 0's rate, so a committed group moves at one speed.
            for (int k = 1; k < ad.CardCount(); k++) {
                ad.Slots[k].Alpha = ad.Slots[0].Alpha;
            }
            return true;
        }
    }
}
