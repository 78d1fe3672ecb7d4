/*
 * Chooses where a keyboard or controller selection goes and which pile a quick move should target,
 * and manages a score-reduction warning, move animations and end-of-turn saving. GetMoveCost and
 * its card and group wrappers score candidates by direction-filtered, angle-weighted squared
 * distance from PointerPosition. GetPickupStart and CanMoveBetween use the SelPickupRule settings
 * to decide how deep a pickup reaches. PositionCard moves the pointer onto a card and records the
 * outline range through SetSelection. FindQuickMoveTarget probes piles in priority order through
 * CheckMoveValid, which either runs a trial DropSelection or hands off to TryCommitMove;
 * TryCommitMove snapshots Board, runs TryPlayCard, restores Board and leaves lastSourcePlace and
 * ReserveState for AnimateMove.
 */
using System;

using App;
using Hud;
using Core;
using App.Friends;

using CardsCore;

using Microsoft.Xna.Framework;

using Solitaire;

namespace Solitaire.Core
{
    public partial class GenClass
    {
        /// <summary>
        /// Returns null when the position is on the wrong side of the pointer for the requested
        /// direction, otherwise a cost where lower is better. Example with angleCheck on: pointer
        /// (100,100), card (200,110), dirX 1, dirY 0. The angle rounds to 6 degrees, so weight is 1
        /// + 60/90 ≈ 1.667. The card counts as aligned when HalfCardHeight exceeds 10, giving a
        /// cost of 10100 × 1.667 ≈ 16833; unaligned it would be 20 times that.
        /// </summary>
        private Nullable<float> GetMoveCost(Vector3 position, sbyte dirX, sbyte dirY, float offsetX = 0f, float offsetY = 0f)
        {
            // Each nonzero direction sign rejects positions behind the pointer on that axis. dirX
            // < 0 keeps only X at or below the pointer's X, and dirY < 0 keeps only Y at or above
            // the pointer's Y. A zero sign leaves that axis unfiltered.
            if (dirX < 0 && position.X > PointerPosition.X)
            {
                return default(Nullable<float>);
            }
            if (dirX > 0 && position.X < PointerPosition.X)
            {
                return default(Nullable<float>);
            }
            if (dirY < 0 && position.Y < PointerPosition.Y)
            {
                return default(Nullable<float>);
            }
            if (dirY > 0 && position.Y > PointerPosition.Y)
            {
                return default(Nullable<float>);
            }
            // Deltas run from the candidate to the pointer. Both the angle weight and the
            // alignment test use them before any offset is applied.
            float deltaX = PointerPosition.X - position.X;
            float deltaY = PointerPosition.Y - position.Y;
            float weight = 1f;
            if (angleCheck)
            {
                // A zero deltaX skips the weighting and leaves weight at 1, which also avoids
                // dividing by zero.
                if (deltaX != 0f)
                {
                    // Math.Atan returns radians within ±π/2, and multiplying by 57.29578 converts
                    // to degrees. For finite deltas the rounded angle therefore stays within
                    // -90..90.
                    int angle = MathUtil.Round((float)Math.Atan(deltaY / deltaX) * 57.29578f);
                    if (angle >= -90 && angle <= 90)
                    {
                        int absAngle = MathUtil.Abs(angle);
                        // For horizontal moves the weight climbs from 1 at 0 degrees to 11 at 90
                        // degrees, penalising candidates far off the horizontal line. For vertical
                        // moves it runs the other way, from 11 at 0 degrees down to 1 at 90
                        // degrees.
                        if (dirX != 0)
                        {
                            weight = 1f + ((float)absAngle * 10f / 90f);
                        }
                        else
                        {
                            weight = 1f + ((90f - (float)absAngle) * 10f / 90f);
                        }
                    }
                    else
                    {
                        Log2.Error("Not expecting ang: " + angle.ToString());
                    }
                }
            }
            float distX = MathUtil.Abs(deltaX);
            float distY = MathUtil.Abs(deltaY);
            bool aligned = false;
            // A candidate counts as aligned when its offset across the move direction is under
            // half a card and smaller than its offset along the move. With angleCheck off nothing
            // is aligned, so every result carries the ×20 factor.
            if (angleCheck)
            {
                if (dirX != 0 && distY < layout.HalfCardHeight && distY < distX)
                {
                    aligned = true;
                }
                if (dirY != 0 && distX < layout.HalfCardWidth && distX < distY)
                {
                    aligned = true;
                }
            }
            // An offset moves only the point measured for distance; the side filter, weight and
            // alignment above were already computed from the unshifted position. An offset of
            // exactly 0 means no shift.
            if (offsetX != 0f)
            {
                distX = MathUtil.Abs(PointerPosition.X - (position.X + offsetX));
            }
            if (offsetY != 0f)
            {
                distY = MathUtil.Abs(PointerPosition.Y - (position.Y + offsetY));
            }
            float cost = (distX * distX) + (distY * distY);
            cost *= weight;
            if (!aligned)
            {
                // Unaligned candidates are multiplied by 20, so an aligned candidate wins unless
                // it is far more distant.
                return new float?(cost * 20f);
            }
            return new float?(cost);
        }

        /// <summary>
        /// Scores one card of a hit group. Covered cards in spread piles are measured at a point
        /// shifted onto their visible part rather than at the card position itself, and the shift
        /// chosen depends on the group kind and layout. A null card is reported and yields null.
        /// </summary>
        private Nullable<float> GetCardMoveCost(CardHit hit, Card card, int cardIndex, sbyte dirX = 0, sbyte dirY = 0)
        {
            if (card == null)
            {
                Log2.ReportIncorrectParameters((Log2.ModuleName)null);
                return default(Nullable<float>);
            }
            Vector3 position = card.ComputeAbsolutePos();
            // With cvarLocked, a non-top card in a group hit from index 300 is measured 0.8
            // half-widths lower in X and 0.8 half-heights higher in Y. The top card, at index
            // count − 1, falls through and uses its own position.
            if (cvarLocked && hit.fromIndex == 300 && hit.cardGroup != null && cardIndex < hit.cardGroup.GetNumCards() - 1)
            {
                return GetMoveCost(position, dirX, dirY, OffsetLeft(0f), OffsetRight(0f));
            }
            // In top-aligned vertical piles, each non-top card is measured 0.8 half-heights
            // further along Y.
            if (hit.cardGroup?.GetAlign() == CardGroup.AlignType.VertFromTop && cardIndex < hit.cardGroup.GetNumCards() - 1)
            {
                return GetMoveCost(position, dirX, dirY, 0f, OffsetRight(0f));
            }
            // Vertical reserve groups get the same Y shift for every card, the top card included.
            if (hit.fromIndex == 600 && Board.vars.ReserveVertical && hit.cardGroup != null)
            {
                return GetMoveCost(position, dirX, dirY, 0f, OffsetRight(0f));
            }
            return GetMoveCost(position, dirX, dirY, 0f, 0f);
        }

        /// <summary>
        /// Scores a whole group by its own position, with no offsets. A null group is reported and
        /// yields null.
        /// </summary>
        private Nullable<float> GetGroupMoveCost(CardGroup group, sbyte dirX = 0, sbyte dirY = 0)
        {
            if (group == null)
            {
                Log2.ReportIncorrectParameters((Log2.ModuleName)null);
                return default(Nullable<float>);
            }
            return GetMoveCost(group.GetPos(), dirX, dirY, 0f, 0f);
        }

        /// <summary>
        /// Returns the value minus 80% of half a card width, so OffsetLeft(0) gives -0.8 ×
        /// HalfCardWidth.
        /// </summary>
        private float OffsetLeft(float value)
        {
            return value - (layout.HalfCardWidth * 0.8f);
        }

        /// <summary>
        /// Returns the lowest index of the run to pick up from the group. The passed start is
        /// replaced only under the rules tested here. Example, tableau rule 1 with five cards:
        /// start begins at 4; the pairs (3,4) and (2,3) pass but (1,2) fails, so it returns 2. For
        /// an empty group under these rules, start becomes -1 and is returned unchanged.
        /// </summary>
        private short GetPickupStart(short groupType, CardGroup group, short start)
        {
            ref SelectionRule rule = ref Board.vars.SelPickupRule;
            int numCards = group.GetNumCards();
            if (groupType == 200 && (rule.TableauRule == 1 || rule.TableauRule == 2) || groupType == 600 && rule.ReserveRule == 2)
            {
                start = (short)(numCards - 1);
                // The downward walk compares each adjacent pair (index, index + 1), because start
                // drops by one after every passing check. Tableau rule 8 skips the walk even when
                // the reserve branch was taken.
                if (numCards > 1 && rule.TableauRule != 8)
                {
                    for (short index = (short)(start - 1); index >= 0; index--)
                    {
                        if (!CanMoveBetween(groupType, group, index, start))
                        {
                            break;
                        }
                        start--;
                    }
                }
            }
            else if (groupType == 200 && rule.TableauRule == 8 || (groupType == 300 && rule.FanRule == 8 || (groupType == 600 && rule.ReserveRule == 8)))
            {
                start = (short)(numCards - 1);
            }
            // A start that lands on a face-down card below a showing top card is pushed up to the
            // first card that isn't face down.
            if (start < (short)(numCards - 1) && group.GetCardSafe(start).IsFaceDown() && group.GetTopCard(true).IsShowing())
            {
                while (group.GetCardSafe(start).IsFaceDown())
                {
                    start++;
                }
            }
            return start;
        }

        /// <summary>
        /// Answers whether the card at lowerIndex may carry the card at upperIndex within one
        /// pickup. Any bad or equal index, null group or out-of-range index is reported and returns
        /// false. Stacked groups and face-down cards also return false.
        /// </summary>
        private bool CanMoveBetween(short groupType, CardGroup group, short lowerIndex, short upperIndex)
        {
            if (group == null || lowerIndex < 0 || upperIndex < 0 || lowerIndex == upperIndex)
            {
                Log2.ReportIncorrectParameters((Log2.ModuleName)null);
                return false;
            }
            int numCards = group.GetNumCards();
            if (lowerIndex >= numCards || upperIndex >= numCards)
            {
                Log2.ReportIncorrectParameters((Log2.ModuleName)null);
                return false;
            }
            if (group.GetAlign() == CardGroup.AlignType.Stacked)
            {
                return false;
            }
            ref SelectionRule rules = ref Board.vars.SelPickupRule;
            Card lowerCard = group.GetCardSafe(lowerIndex);
            Card upperCard = group.GetCardSafe(upperIndex);
            if (lowerCard.IsFaceDown() || upperCard.IsFaceDown())
            {
                return false;
            }
            short ruleValue;
            if (groupType == 200)
            {
                ruleValue = rules.TableauRule;
                // Tableau rules 0 and 9 allow any pair and rule 8 allows none. Rule 1 defers to
                // CanStackOnTableau and rule 2 to CanBuildFoundation, with the lower card first.
                // Any other value is logged and returns false.
                switch (ruleValue)
                {
                    case 0:
                        return true;
                    case 8:
                        return false;
                    case 1:
                        return CanStackOnTableau(lowerCard, upperCard);
                    case 2:
                        return CanBuildFoundation(lowerCard, upperCard);
                    case 9:
                        return true;
                    default:
                        Log2.Error("Tableau rule " + rules.TableauRule.ToString() + " not checked.");
                        return false;
                }
            }
            if (groupType == 300)
            {
                // For group type 300, cvarActive allows every pair. Otherwise only fan rule 8 is
                // handled, returning false; other values are logged.
                if (cvarActive)
                {
                    return true;
                }
                if (rules.FanRule == 8)
                {
                    return false;
                }
                Log2.Error("Fan rule " + rules.FanRule.ToString() + " not checked.");
                return false;
            }
            else
            {
                if (groupType == 600)
                {
                    // Reserve rule 2 defers to CanBuildFoundation and rule 8 returns false; any
                    // other reserve value is logged and returns false.
                    ruleValue = rules.ReserveRule;
                    if (ruleValue != 2)
                    {
                        if (ruleValue == 8)
                        {
                            return false;
                        }
                    }
                    else
                    {
                        return CanBuildFoundation(lowerCard, upperCard);
                    }
                    Log2.Error("Reserve rule " + rules.ReserveRule.ToString() + " not checked.");
                    return false;
                }
                Log2.Error("Group type " + groupType.ToString() + " not checked.");
                return false;
            }
        }

        /// <summary>
        /// Moves the on-screen pointer to a card, or to the group's position when cardIndex is
        /// negative, and then records the outline range. With no group at all it reports the call
        /// and leaves everything unchanged.
        /// </summary>
        private void PositionCard(CardGroupCollection groups, short groupType, short groupIndex, CardGroup group, int cardIndex, Nullable<int> endIndex, bool grab = false)
        {
            Card card = null;
            Vector3 position;
            if (cardIndex >= 0 && group != null)
            {
                card = group.GetCardAt(cardIndex);
                position = card.ComputeAbsolutePos();
            }
            else if (group != null)
            {
                position = group.GetPos();
            }
            else
            {
                Log2.ReportIncorrectParameters((Log2.ModuleName)null);
                return;
            }
            // With nothing held, the pointer is aimed at the visible strip of a covered card
            // rather than at its origin.
            if (Board.selection.IsEmpty())
            {
                if (group != null && group.State.Align != CardGroup.AlignType.Stacked && cardIndex >= 0 && cardIndex < group.GetNumCards() - 1)
                {
                    if (group.State.Align == CardGroup.AlignType.VertFromTop)
                    {
                        Card nextCard = group.GetCardAt(cardIndex + 1);
                        if (nextCard != null)
                        {
                            // Takes the midpoint of both cards' Y shifted by half a card height.
                            // Example: card Y 100, next card Y 130, half height 50 gives the
                            // midpoint of 180 and 150, which is 165.
                            position.Y = MathUtil.Midpoint(nextCard.ComputeAbsolutePos().Y + layout.HalfCardHeight, position.Y + layout.HalfCardHeight);
                        }
                    }
                    if (group.State.Align == CardGroup.AlignType.HorzSpreadFan1)
                    {
                        Card fanNextCard = group.GetCardAt(cardIndex + 1);
                        if (card != null && fanNextCard != null)
                        {
                            Vector2[] corners = card.GetCornerArray();
                            Vector2[] nextCorners = fanNextCard.GetCornerArray();
                            if (corners != null && nextCorners != null)
                            {
                                // Takes points 20% of the way from corner 0 toward corner 3 on
                                // this card and on the next card, then uses the point halfway
                                // between them.
                                Vector2 edge = MathUtil.Lerp(in corners[0], in corners[3], 0.2f);
                                Vector2 nextEdge = MathUtil.Lerp(in nextCorners[0], in nextCorners[3], 0.2f);
                                Vector2 middle = MathUtil.Lerp(in edge, in nextEdge, 0.5f);
                                Vector3Extensions.SetFromVector2(ref position, middle);
                            }
                        }
                    }
                }
                // A single-card vertical reserve is aimed between its card and the next reserve's
                // card when that reserve also holds one card. The last reserve instead adds 0.4
                // half-heights to Y.
                if (Board.vars.ReserveVertical && groupType == 600 && group != null && group.GetNumCards() == 1)
                {
                    if (groupIndex < Board.reserves.GetCount() - 1 && Board.reserves.GetGroup(groupIndex + 1).GetNumCards() == 1)
                    {
                        position.Y = MathUtil.Midpoint(Board.reserves.GetGroup(groupIndex + 1).GetCardAt(0).ComputeAbsolutePos().Y + layout.HalfCardHeight, position.Y + layout.HalfCardHeight);
                    }
                    else if (groupIndex == Board.reserves.GetCount() - 1)
                    {
                        position.Y += (layout.HalfCardHeight * 0.4f);
                    }
                }
            }
            else
            {
                // While grabbing, GrabOffsetY becomes a quarter of a card height, and the held
                // group is rearranged under the pointer minus the grab offsets, keeping its Z.
                if (grab)
                {
                    GrabOffsetY = layout.HalfCardHeight / 2f;
                    Board.selection.cardGroup.ArrangeAt(PointerPosition.X - GrabOffsetX, PointerPosition.Y - GrabOffsetY, Board.selection.cardGroup.State.Pos.Z);
                }
                else
                {
                    // When cards are already held, aiming at a covered card moves the pointer to
                    // the pile's top card instead.
                    if (card != null && cardIndex < group.GetNumCards() - 1)
                    {
                        position = group.GetTopCard(true).ComputeAbsolutePos();
                    }
                }
            }
            // The world position is projected with a reset world transform and written as the
            // scaled mouse position. Grabbing also stores that screen point in dragPosition.
            boardView.SceneRenderer.ResetWorldTransform();
            Vector2 screenPosition = boardView.SceneRenderer.ProjectToScreen(in position, false);
            boardView.ViewportManager.SetScaledMousePosition(in screenPosition);
            if (grab)
            {
                dragPosition = screenPosition;
            }
            SetSelection(group, cardIndex, endIndex);
        }

        private void ShowPrompt()
        {
            // Plays the sound at SoundManager.ControllerSoundIndex; nothing else happens here.
            gameHost.GetDisplayDriver().PlaySoundById(SoundManager.ControllerSoundIndex);
        }

        /// <summary>
        /// Counts calls inside a 10-second window and shows the warning once. The first call opens
        /// the window with a count of 0, and each later call within 10 seconds adds one. The fourth
        /// such call, the fifth overall, creates the label for 5 seconds. The window start isn't
        /// refreshed, so a call after 10 seconds restarts counting. Tutorials, the option being
        /// off, an existing label or a zero TimePenalty all stop it, and a zero penalty also clears
        /// the window.
        /// </summary>
        private void UpdateScoreWarning()
        {
            if (scoreWarning != null)
            {
                return;
            }
            if (gameHost.GetInteraction().IsTutorialActive())
            {
                return;
            }
            if (!gameHost.GetOptions(false).Misc.ShowScoreReductionWarning)
            {
                return;
            }
            if (gameHost.GetScoreboard().GetScoreRules().TimePenalty == 0)
            {
                warningStartTime = default(Nullable<DateTime>);
                return;
            }
            if (warningStartTime.HasValue && DateTime.Now - warningStartTime.Value < TimeSpan.FromSeconds(10.0))
            {
                warningCount++;
                if (warningCount >= 4)
                {
                    string message = LanguageManager.FetchTextOrDefault("Scores_ReductionWarning", "WARNING - SCORE REDUCTION!", false)?.GetKey();
                    scoreWarning = new TextLabel(boardView, gameHost.GetDisplay(), null, message, TextLabel.VerticalAnchor.Lower, 0.75f);
                    warningEndTime = new Nullable<DateTime>(DateTime.Now.AddSeconds(5.0));
                }
                return;
            }
            warningStartTime = new Nullable<DateTime>(DateTime.Now);
            warningCount = 0;
        }

        /// <summary>
        /// Hides the warning once its 5 seconds have passed or the board is paused. warningEndTime
        /// is always set alongside scoreWarning in UpdateScoreWarning.
        /// </summary>
        private void CheckScoreWarningExpiry()
        {
            if (scoreWarning == null)
            {
                return;
            }
            if (DateTime.Now >= warningEndTime.Value || Board.isPaused)
            {
                DismissScoreWarning();
            }
        }

        /// <summary>
        /// Judges a move to the pile described by the vars. The fast path simulates a drop of the
        /// current pickup; the slow path runs a full trial play through TryCommitMove. requireCards
        /// makes an empty target fail at once.
        /// </summary>
        public bool CheckMoveValid(bool fast, in FastMoveVars fastVars, in PileSnapshot slowVars, bool requireCards)
        {
            if (fast)
            {
                if (requireCards && fastVars.Group.State.NumCards == 0)
                {
                    return false;
                }
                SelectionPickedUpDetails pickedUp = Board.selection.pickedUp;
                if (pickedUp.FromPlace <= 0)
                {
                    Log2.Error("Picked up from place = " + pickedUp.FromPlace.ToString() + ".");
                    return false;
                }
                if (pickedUp.FromGroupSet <= 0 || pickedUp.NumCards < 1)
                {
                    Log2.Error("Pickup was not done");
                    return false;
                }
                // FillFastVars is given the section base as Start and the pile index as Count, so
                // their sum is the target's place code. A move back to the pile the cards came
                // from is rejected.
                if (fastVars.Start + fastVars.Count == pickedUp.FromPlace)
                {
                    return false;
                }
                if (fastVars.Group.GetNumCards() >= fastVars.Group.GetMaxCardsChecked())
                {
                    return false;
                }
                CardGroup sourceGroup = GetGroup(pickedUp.FromGroupSet, pickedUp.FromGroupNum);
                if (sourceGroup == null)
                {
                    return false;
                }
                // The source pile's count is lowered by the picked-up cards so the drop is judged
                // as if they were already lifted. ClickTarget is pointed at the target for the
                // call. Both values are restored before the result is read, and a DropSelection
                // result of 0 means the move is not valid.
                sourceGroup.State.NumCards -= pickedUp.NumCards;
                short savedClickTarget = ClickTarget;
                ClickTarget = (short)(fastVars.Start + fastVars.Count);
                sbyte dropResult = DropSelection(0, false, (sbyte)2, (int)fastVars.Start, false);
                ClickTarget = savedClickTarget;
                sourceGroup.State.NumCards += pickedUp.NumCards;
                if (dropResult == 0)
                {
                    return false;
                }
                return true;
            }
            // The slow snapshot stores the section base in Index and the pile index in Flags, so
            // TryCommitMove sees their sum as the place. The pointer is placed at the group's
            // right and bottom edges.
            return TryCommitMove(slowVars.Group, (int)slowVars.Index, (int)slowVars.Flags, slowVars.Group.GetRightEdge(), slowVars.Group.GetBottomEdge(), slowVars.Group, requireCards);
        }

        /// <summary>
        /// Performs a trial play and reports whether the target gained cards. Board and the
        /// pointer, click, drag and grab values are saved, the play is run, and everything is
        /// restored, so the trial itself leaves the board unchanged. Success clears ActionLock and
        /// calls CompleteDrop. lastSourcePlace and ReserveState keep the source place and selection
        /// for AnimateMove.
        /// </summary>
        public bool TryCommitMove(CardGroup group, int place, int offset, float x, float y, CardGroup targetGroup, bool requireCards)
        {
            if (Board.selection.cardGroup.State.NumCards == 0)
            {
                Log2.Error("No selection present.");
                return false;
            }
            // place + offset forms the target's place code; dropping onto the selection's own
            // origin is refused.
            if (place + offset == Board.selection.fromWhere)
            {
                return false;
            }
            int numBefore = targetGroup.GetNumCards();
            if (requireCards && numBefore == 0)
            {
                return false;
            }
            // Board is copied into SavedBoard before anything changes and copied back once the
            // target count has been read. Every saved field must be restored in that second block,
            // or the trial would leak into live state.
            CopyState(SavedBoard, in Board, true, true);
            short savedClickTarget = ClickTarget;
            short savedDragTarget = DragTargetPlace;
            float savedGrabX = GrabOffsetX;
            float savedGrabY = GrabOffsetY;
            float savedPointerZ = PointerOffsetZ;
            Vector3 savedPointer = PointerPosition;
            CopyReserveState(ReserveState, in Board.selection, true);
            lastSourcePlace = ClickTarget;
            PointerPosition.X = x;
            PointerPosition.Y = y;
            // Hover is ended, and projection bypassed, so TryPlayCard treats the raw
            // PointerPosition at (x, y) as the drop point.
            EndDragHover(true);
            bypassProjection = true;
            TryPlayCard((sbyte)0, false, true, false, false, null, false, false);
            short numAfter = targetGroup.GetNumCards();
            CopyState(Board, in SavedBoard, true, true);
            ClickTarget = savedClickTarget;
            DragTargetPlace = savedDragTarget;
            GrabOffsetX = savedGrabX;
            GrabOffsetY = savedGrabY;
            PointerOffsetZ = savedPointerZ;
            PointerPosition = savedPointer;
            bypassProjection = false;
            EndDragHover(true);
            if (numAfter == numBefore)
            {
                return false;
            }
            ActionLock = 0;
            CompleteDrop();
            return true;
        }

        /// <summary>
        /// Stores the outline group and range with outlineX never above outlineY. Without endIndex
        /// both equal index; index 5 with endIndex 2 gives X = 2 and Y = 5.
        /// </summary>
        private void SetSelection(CardGroup group, int index, Nullable<int> endIndex)
        {
            outlineGroup = group;
            if (!endIndex.HasValue)
            {
                outlineX = index;
                outlineY = index;
            }
            else if (index <= endIndex.Value)
            {
                outlineX = index;
                outlineY = endIndex.Value;
            }
            else
            {
                outlineX = endIndex.Value;
                outlineY = index;
            }
        }

        /// <summary>
        /// Refreshes the selection through a zero-direction TryMoveSelection unless holdDepth is
        /// above zero, in which case it does nothing.
        /// </summary>
        private void NotifyChanged(bool force = false)
        {
            if (holdDepth > 0)
            {
                return;
            }
            TryMoveSelection((sbyte)0, (sbyte)0, force, false);
        }

        /// <summary>
        /// Returns true whenever a selection exists, even if a positive holdDepth makes
        /// NotifyChanged do nothing.
        /// </summary>
        public bool TryClearSelection(bool force = false)
        {
            if (HasSelection())
            {
                NotifyChanged(force);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Saves the pointer, cursor and drag positions only while a selection exists.
        /// RestoreDragState puts them back once and then clears them.
        /// </summary>
        private void SaveDragState()
        {
            if (!HasSelection())
            {
                return;
            }
            savedAnchorPosition = new Nullable<Vector3>(PointerPosition);
            savedCursorPosition = new Nullable<Vector2>(cursorPosition);
            lastDragPosition = new Nullable<Vector2>(dragPosition);
        }

        private void RestoreDragState()
        {
            if (!HasSelection())
            {
                return;
            }
            // The anchor alone is tested; SaveDragState always sets the other two values together
            // with it.
            if (!savedAnchorPosition.HasValue)
            {
                return;
            }
            PointerPosition = savedAnchorPosition.Value;
            cursorPosition = savedCursorPosition.Value;
            dragPosition = lastDragPosition.Value;
            savedAnchorPosition = default(Nullable<Vector3>);
            savedCursorPosition = default(Nullable<Vector2>);
            lastDragPosition = default(Nullable<Vector2>);
        }

        /// <summary>
        /// Hides the label and clears the window, count and end time, so the next call to
        /// UpdateScoreWarning starts counting afresh.
        /// </summary>
        public void DismissScoreWarning()
        {
            if (scoreWarning == null)
            {
                return;
            }
            scoreWarning.Hide();
            scoreWarning = null;
            warningEndTime = default(Nullable<DateTime>);
            warningCount = 0;
            warningStartTime = default(Nullable<DateTime>);
        }

        /// <summary>
        /// Returns the value plus 80% of half a card height; the height is used here, not the
        /// width.
        /// </summary>
        private float OffsetRight(float value)
        {
            return value + (layout.HalfCardHeight * 0.8f);
        }

        /// <summary>
        /// Starts the gesture animation for a move to targetPlace. The source is the current pickup
        /// or lastSourcePlace, and the card count comes from the pickup or ReserveState. Nothing
        /// happens while gestures are busy, when the count is zero or less, or when source and
        /// target are the same. A place code is split into a section and an index by subtracting
        /// the section base, so with section 200 the place 203 gives index 3.
        /// </summary>
        public void AnimateMove(short targetPlace, bool fromPickup)
        {
            bool supported = true;
            short sourcePlace;
            if (fromPickup)
            {
                sourcePlace = GetPickupPlace((sbyte)1);
            }
            else
            {
                sourcePlace = lastSourcePlace;
            }
            short sourceType = GetPlaceSection(sourcePlace);
            short sourceIndex = (short)(sourcePlace - sourceType);
            short numCards;
            if (fromPickup)
            {
                numCards = GetPickupCount((sbyte)1);
            }
            else
            {
                numCards = ReserveState.cardGroup.State.NumCards;
            }
            float duration = 0.5f;
            if (gameHost.GetGestures().IsBusy())
            {
                return;
            }
            if (numCards <= 0)
            {
                Log2.Error("Invalid num cards " + numCards.ToString() + ".");
                return;
            }
            if (targetPlace == sourcePlace)
            {
                return;
            }
            short targetType = GetPlaceSection(targetPlace);
            short targetIndex = (short)(targetPlace - targetType);
            // The outer switch picks the source section and the inner switch the target section.
            // Some pairs animate only a single card, and any pair not listed is logged as
            // unsupported and gets no completion callback.
            switch (sourceType)
            {
                case 200:
                    switch (targetType)
                    {
                        case 200:
                            gameHost.GetGestures().MoveTableauSwap((int)numCards, (int)sourceIndex, (int)targetIndex, duration);
                            break;
                        case 10:
                            gameHost.GetGestures().MoveWasteToTableau((int)numCards, (int)sourceIndex, (int)targetIndex, duration, true);
                            break;
                        case 100:
                            if (numCards == 1)
                            {
                                gameHost.GetGestures().MoveStockToTableau((int)sourceIndex, (int)targetIndex, duration);
                            }
                            else
                            {
                                supported = false;
                            }
                            break;
                        case 500:
                            if (numCards == 1)
                            {
                                gameHost.GetGestures().MoveTableauToWaste((int)sourceIndex, duration);
                            }
                            else
                            {
                                supported = false;
                            }
                            break;
                        case 600:
                            gameHost.GetGestures().MoveWasteToReserve((int)numCards, (int)sourceIndex, (int)targetIndex, duration, true);
                            break;
                        default:
                            supported = false;
                            break;
                    }
                    break;
                case 300:
                    switch (targetType)
                    {
                        case 300:
                            gameHost.GetGestures().MoveStockSwap((int)numCards, (int)sourceIndex, (int)targetIndex, duration);
                            break;
                        case 10:
                            gameHost.GetGestures().MoveTableauToColumn((int)numCards, (int)sourceIndex, (int)targetIndex, duration, default(Nullable<bool>));
                            break;
                        case 100:
                            if (numCards == 1)
                            {
                                gameHost.GetGestures().MoveTableauToStock((int)sourceIndex, (int)targetIndex, duration);
                            }
                            else
                            {
                                supported = false;
                            }
                            break;
                        case 500:
                            if (numCards == 1)
                            {
                                gameHost.GetGestures().MoveStockToWaste((int)sourceIndex, duration);
                            }
                            else
                            {
                                supported = false;
                            }
                            break;
                        default:
                            supported = false;
                            break;
                    }
                    break;
                case 10:
                    switch (targetType)
                    {
                        case 200:
                            gameHost.GetGestures().MoveFoundationToTableau((int)numCards, (int)sourceIndex, (int)targetIndex, duration);
                            break;
                        case 300:
                            gameHost.GetGestures().MoveFoundationToReserve((int)numCards, (int)sourceIndex, (int)targetIndex, duration);
                            break;
                        case 600:
                            gameHost.GetGestures().MoveFoundationToReserveSlot((int)numCards, (int)sourceIndex, (int)targetIndex, duration);
                            break;
                        case 10:
                            gameHost.GetGestures().MoveFoundationToFoundation((int)numCards, (int)sourceIndex, (int)targetIndex, duration);
                            break;
                        default:
                            supported = false;
                            break;
                    }
                    break;
                case 100:
                    switch (targetType)
                    {
                        case 200:
                            gameHost.GetGestures().MoveReserveToFoundation((int)numCards, (int)sourceIndex, (int)targetIndex, duration);
                            break;
                        case 10:
                            gameHost.GetGestures().MoveReserveToTableau((int)numCards, (int)sourceIndex, (int)targetIndex, duration);
                            break;
                        case 100:
                            // Moves from section 100 to section 100 return without an animation or
                            // a callback.
                            return;
                        case 600:
                            gameHost.GetGestures().MoveTableauToFoundation((int)numCards, (int)sourceIndex, (int)targetIndex, duration);
                            break;
                        default:
                            supported = false;
                            break;
                    }
                    break;
                case 400:
                    switch (targetType)
                    {
                        case 200:
                            gameHost.GetGestures().MoveWasteFanOut((int)numCards, (int)targetIndex, (short)0, duration);
                            break;
                        case 10:
                            gameHost.GetGestures().MoveWasteToTableauStack((int)numCards, (int)targetIndex, duration);
                            break;
                        case 600:
                            if (Board.vars.ShowReserve > 0)
                            {
                                gameHost.GetGestures().MoveWasteToReserves((int)numCards, (int)targetIndex, 0, duration);
                            }
                            break;
                        default:
                            supported = false;
                            break;
                    }
                    break;
                case 500:
                    switch (targetType)
                    {
                        case 200:
                            gameHost.GetGestures().MoveStockToColumn((int)numCards, (int)targetIndex, duration);
                            break;
                        case 300:
                            gameHost.GetGestures().MoveStockToFoundationSlot((int)numCards, (int)targetIndex, duration);
                            break;
                        case 10:
                            gameHost.GetGestures().MoveStockToReserve((int)numCards, (int)targetIndex, duration);
                            break;
                        case 600:
                            if (Board.vars.ShowReserve > 0)
                            {
                                gameHost.GetGestures().MoveWasteToReserveStack((int)numCards, (int)targetIndex, duration);
                            }
                            break;
                        default:
                            supported = false;
                            break;
                    }
                    break;
                case 600:
                    switch (targetType)
                    {
                        case 200:
                            gameHost.GetGestures().MoveReserveToTableauStack((int)numCards, (int)sourceIndex, (int)targetIndex, duration, true);
                            break;
                        case 300:
                            gameHost.GetGestures().MoveReserveToBoard((int)numCards, (int)sourceIndex, (int)targetIndex, duration);
                            break;
                        case 10:
                            gameHost.GetGestures().MoveReserveToColumn((int)numCards, (int)sourceIndex, (int)targetIndex, duration);
                            break;
                        case 100:
                            gameHost.GetGestures().MoveReserveToFoundationSlot((int)numCards, (int)sourceIndex, (int)targetIndex, duration);
                            break;
                        case 600:
                            gameHost.GetGestures().MoveReserveToReserve((int)numCards, (int)sourceIndex, (int)targetIndex, duration);
                            break;
                        case 500:
                            gameHost.GetGestures().MoveReserveToStock((int)numCards, (int)sourceIndex, duration);
                            break;
                        default:
                            supported = false;
                            break;
                    }
                    break;
                default:
                    supported = false;
                    break;
            }
            if (!supported)
            {
                Log2.Error("animation not supported");
                return;
            }
            // The callback is attached whenever no unsupported pair was met, including the reserve
            // targets that start no animation because ShowReserve is 0.
            gameHost.GetGestures().SetCompletionCallback(AutoplayContext.moveCallback4);
        }

        public void ClearPendingAnimations()
        {
        }

        public void ClearSelectionGroup()
        {
            if (outlineGroup != null)
            {
                outlineGroup = null;
            }
        }

        /// <summary>
        /// A selection exists exactly when outlineGroup is set; ClearSelectionGroup and
        /// SetSelection are the only writers here.
        /// </summary>
        public bool HasSelection()
        {
            return outlineGroup != null;
        }

        /// <summary>
        /// Returns false for the two variant numbers held in CurdsAndWheyIndex and
        /// ExcludedGameNumHigh, and true for all others.
        /// </summary>
        public bool IsInPlayableRange()
        {
            if (variant == this.CurdsAndWheyIndex)
            {
                return false;
            }
            if (variant == this.ExcludedGameNumHigh)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Runs a fast quick-move search only when nothing is held in Board.selection; attempted
        /// reports whether the search ran. When no target is found, TryAutoMove(false) may count an
        /// unused move, and 0 is returned. Otherwise the target's place code is returned.
        /// </summary>
        public short TryQuickMove(short place, short groupNum, out bool attempted)
        {
            attempted = false;
            if (Board.selection.cardGroup.State.NumCards != 0)
            {
                return 0;
            }
            attempted = true;
            short target = FindQuickMoveTarget(true, place, groupNum, false);
            if (target <= 0)
            {
                TryAutoMove(false);
                return 0;
            }
            return target;
        }

        /// <summary>
        /// Returns false if the pickup place is 0 or less, equals 400, or holds no cards. Otherwise
        /// it counts one more unused move and feeds the score warning; no cards are moved here.
        /// </summary>
        public bool TryAutoMove(bool fromStart)
        {
            sbyte mode = (sbyte)(fromStart ? 0 : 1);
            if (GetPickupPlace(mode) <= 0)
            {
                return false;
            }
            if (GetPickupPlace(mode) == 400)
            {
                return false;
            }
            if (GetPickupCount(mode) <= 0)
            {
                return false;
            }
            Board.vars.NumUnusedMoves++;
            UpdateScoreWarning();
            return true;
        }

        /// <summary>
        /// Callers pass a section base such as 200 as start and the pile index as count, and
        /// CheckMoveValid adds the two to get a place code.
        /// </summary>
        public void FillFastVars(ref FastMoveVars vars, CardGroup group, short start, short count)
        {
            vars.Group = group;
            vars.Start = start;
            vars.Count = count;
        }

        public void FillSlowVars(ref PileSnapshot snapshot, CardGroup group, short index, short flags)
        {
            snapshot.Group = group;
            snapshot.Index = index;
            snapshot.Flags = flags;
        }

        /// <summary>
        /// Returns the place code of the first pile that accepts the current pickup, or 0 if none
        /// does. The fast path picks up at ClickTarget and probes with trial drops. The slow path
        /// picks up through TryPlayCard and probes with TryCommitMove, keeping ActionLock at 2
        /// while probing and resetting it to 0 on every exit after pickup.
        /// </summary>
        public short FindQuickMoveTarget(bool fast, short place, short groupNum, bool preview)
        {
            FastMoveVars fastVars = new FastMoveVars();
            PileSnapshot slowVars = new PileSnapshot();
            bool singleCard;
            if (fast)
            {
                if (!UpdateSelection(false))
                {
                    return 0;
                }
                if (!TryPickUpSelection((sbyte)0, true, (sbyte)1, GetPlaceSection(ClickTarget)))
                {
                    return 0;
                }
                singleCard = ((GetPickupCount((sbyte)1) == 1) ? true : false);
            }
            else
            {
                // ActionLock is 1 while the slow pickup runs; if nothing ends up held, it is reset
                // and the search stops.
                ActionLock = 1;
                TryPlayCard((sbyte)0, true, true, false, false, null, false, false);
                if (Board.selection.cardGroup.State.NumCards == 0)
                {
                    ActionLock = 0;
                    return 0;
                }
                ActionLock = 2;
                singleCard = ((Board.selection.cardGroup.State.NumCards == 1) ? true : false);
            }
            bool checkFoundations = true;
            bool checkTableaus = true;
            bool checkFans = true;
            bool checkCells = true;
            bool checkReserves = true;
            bool checkEmptyReserves = true;
            bool checkFilledReserves = true;
            bool checkWaste = true;
            // Filters from QuickMoveCheckType: 1 leaves only foundations, 2 leaves only waste, 3
            // drops fans, 4 skips empty reserves and 5 skips filled reserves. Any other value
            // checks everything.
            switch (Board.vars.QuickMoveCheckType)
            {
                case 1:
                    checkTableaus = false;
                    checkFans = false;
                    checkCells = false;
                    checkReserves = false;
                    checkWaste = false;
                    break;
                case 2:
                    checkFoundations = false;
                    checkTableaus = false;
                    checkFans = false;
                    checkCells = false;
                    checkReserves = false;
                    break;
                case 3:
                    checkFans = false;
                    break;
                case 4:
                    checkEmptyReserves = false;
                    break;
                case 5:
                    checkFilledReserves = false;
                    break;
            }
            // An explicit place of 200 or 500 is tried first. If that check fails, the search
            // falls through to the full ordered scan below.
            if (place >= 0)
            {
                if (place == 200)
                {
                    if (checkTableaus)
                    {
                        if (groupNum >= 0)
                        {
                            CardGroup tableau = Board.tableaus.GetGroup(groupNum);
                            if (fast)
                            {
                                FillFastVars(ref fastVars, tableau, 200, groupNum);
                            }
                            else
                            {
                                FillSlowVars(ref slowVars, tableau, 200, groupNum);
                            }
                            if (CheckMoveValid(fast, in fastVars, in slowVars, true))
                            {
                                if (!fast)
                                {
                                    ActionLock = 0;
                                }
                                return (short)(200 + groupNum);
                            }
                            // A failed explicit tableau check is a warning during tutorials and an
                            // error when no pickup callback is set; otherwise it isn't logged.
                            if (gameHost.GetTutorial().IsPlaying())
                            {
                                Log2.NoteWarning("GenClass::DoQuickMove: Quick move [" + fast + "] check not ok for tableau " + groupNum);
                            }
                            else if (AutoplayContext.pickupCallback == null)
                            {
                                Log2.Error("Quick move [" + fast + "] check not ok for tableau " + groupNum);
                            }
                        }
                        else
                        {
                            Log2.Error("Place tableau but num " + groupNum);
                        }
                    }
                    else
                    {
                        Log2.Error("Place tableau but cannot check tableaus");
                    }
                }
                else if (place == 500)
                {
                    if (checkWaste)
                    {
                        WastePile waste = Board.rules;
                        if (fast)
                        {
                            FillFastVars(ref fastVars, waste, 500, 0);
                        }
                        else
                        {
                            FillSlowVars(ref slowVars, waste, 500, 0);
                        }
                        if (CheckMoveValid(fast, in fastVars, in slowVars, false))
                        {
                            if (!fast)
                            {
                                ActionLock = 0;
                            }
                            return 500;
                        }
                    }
                    else
                    {
                        Log2.Error("Place waste but cannot check waste");
                    }
                }
                else
                {
                    Log2.Error("Unexpected place " + place);
                }
            }
            // Foundations take single cards only. They are tried here when
            // QuickCheckFoundationsFirst is set, and otherwise after fans.
            if (checkFoundations && singleCard && Board.vars.QuickCheckFoundationsFirst)
            {
                for (int index = 0; index < (int)Board.foundations.GetCount(); index++)
                {
                    CardGroup foundation = Board.foundations.GetGroup(index);
                    if (fast)
                    {
                        FillFastVars(ref fastVars, foundation, 10, (short)index);
                    }
                    else
                    {
                        FillSlowVars(ref slowVars, foundation, 10, (short)index);
                    }
                    if (CheckMoveValid(fast, in fastVars, in slowVars, false))
                    {
                        if (!fast)
                        {
                            ActionLock = 0;
                        }
                        return (short)(10 + index);
                    }
                }
            }
            // Tableaus are tried non-empty first, probed with requireCards, and only then empty,
            // so building on existing cards is preferred to filling a gap.
            if (checkTableaus)
            {
                for (int index = 0; index < (int)Board.tableaus.GetCount(); index++)
                {
                    CardGroup tableau = Board.tableaus.GetGroup(index);
                    if (tableau.GetNumCards() <= 0)
                    {
                        continue;
                    }
                    if (fast)
                    {
                        FillFastVars(ref fastVars, tableau, 200, (short)index);
                    }
                    else
                    {
                        FillSlowVars(ref slowVars, tableau, 200, (short)index);
                    }
                    if (!CheckMoveValid(fast, in fastVars, in slowVars, true))
                    {
                        continue;
                    }
                    if (!fast)
                    {
                        ActionLock = 0;
                    }
                    return (short)(200 + index);
                }
                for (int index = 0; index < (int)Board.tableaus.GetCount(); index++)
                {
                    CardGroup tableau = Board.tableaus.GetGroup(index);
                    if (tableau.GetNumCards() != 0)
                    {
                        continue;
                    }
                    if (fast)
                    {
                        FillFastVars(ref fastVars, tableau, 200, (short)index);
                    }
                    else
                    {
                        FillSlowVars(ref slowVars, tableau, 200, (short)index);
                    }
                    if (CheckMoveValid(fast, in fastVars, in slowVars, false))
                    {
                        if (!fast)
                        {
                            ActionLock = 0;
                        }
                        return (short)(200 + index);
                    }
                }
            }
            // Fans follow the same non-empty-then-empty order, but only single cards are tried.
            if (checkFans && singleCard)
            {
                for (int index = 0; index < (int)Board.fans.GetCount(); index++)
                {
                    CardGroup fan = Board.fans.GetGroup(index);
                    if (fan.GetNumCards() <= 0)
                    {
                        continue;
                    }
                    if (fast)
                    {
                        FillFastVars(ref fastVars, fan, 300, (short)index);
                    }
                    else
                    {
                        FillSlowVars(ref slowVars, fan, 300, (short)index);
                    }
                    if (!CheckMoveValid(fast, in fastVars, in slowVars, true))
                    {
                        continue;
                    }
                    if (!fast)
                    {
                        ActionLock = 0;
                    }
                    return (short)(300 + index);
                }
                for (int index = 0; index < (int)Board.fans.GetCount(); index++)
                {
                    CardGroup fan = Board.fans.GetGroup(index);
                    if (fan.GetNumCards() != 0)
                    {
                        continue;
                    }
                    if (fast)
                    {
                        FillFastVars(ref fastVars, fan, 300, (short)index);
                    }
                    else
                    {
                        FillSlowVars(ref slowVars, fan, 300, (short)index);
                    }
                    if (CheckMoveValid(fast, in fastVars, in slowVars, false))
                    {
                        if (!fast)
                        {
                            ActionLock = 0;
                        }
                        return (short)(300 + index);
                    }
                }
            }
            if (checkFoundations && singleCard && !Board.vars.QuickCheckFoundationsFirst)
            {
                for (int index = 0; index < (int)Board.foundations.GetCount(); index++)
                {
                    CardGroup foundation = Board.foundations.GetGroup(index);
                    if (fast)
                    {
                        FillFastVars(ref fastVars, foundation, 10, (short)index);
                    }
                    else
                    {
                        FillSlowVars(ref slowVars, foundation, 10, (short)index);
                    }
                    if (CheckMoveValid(fast, in fastVars, in slowVars, false))
                    {
                        if (!fast)
                        {
                            ActionLock = 0;
                        }
                        return (short)(10 + index);
                    }
                }
            }
            if (checkCells && singleCard)
            {
                for (int index = 0; index < (int)Board.cells.GetCount(); index++)
                {
                    CardGroup cell = Board.cells.GetGroup(index);
                    if (fast)
                    {
                        FillFastVars(ref fastVars, cell, 100, (short)index);
                    }
                    else
                    {
                        FillSlowVars(ref slowVars, cell, 100, (short)index);
                    }
                    if (CheckMoveValid(fast, in fastVars, in slowVars, false))
                    {
                        if (!fast)
                        {
                            ActionLock = 0;
                        }
                        return (short)(100 + index);
                    }
                }
            }
            // Reserves are considered only when ShowReserve is positive, with empty reserves tried
            // before filled ones.
            if (checkReserves && Board.vars.ShowReserve > 0)
            {
                if (checkEmptyReserves)
                {
                    for (int index = 0; index < (int)Board.reserves.GetCount(); index++)
                    {
                        CardGroup reserve = Board.reserves.GetGroup(index);
                        if (reserve.GetNumCards() != 0)
                        {
                            continue;
                        }
                        if (fast)
                        {
                            FillFastVars(ref fastVars, reserve, 600, (short)index);
                        }
                        else
                        {
                            FillSlowVars(ref slowVars, reserve, 600, (short)index);
                        }
                        if (reserve.State.NumCards == 0 && CheckMoveValid(fast, in fastVars, in slowVars, false))
                        {
                            if (!fast)
                            {
                                ActionLock = 0;
                            }
                            return (short)(600 + index);
                        }
                    }
                }
                if (checkFilledReserves)
                {
                    for (int index = 0; index < (int)Board.reserves.GetCount(); index++)
                    {
                        CardGroup reserve = Board.reserves.GetGroup(index);
                        if (fast)
                        {
                            FillFastVars(ref fastVars, reserve, 600, (short)index);
                        }
                        else
                        {
                            FillSlowVars(ref slowVars, reserve, 600, (short)index);
                        }
                        // Empty reserves are skipped before any probe, because the count test
                        // short-circuits the check.
                        if (reserve.State.NumCards <= 0 || !CheckMoveValid(fast, in fastVars, in slowVars, false))
                        {
                            continue;
                        }
                        if (!fast)
                        {
                            ActionLock = 0;
                        }
                        return (short)(600 + index);
                    }
                }
            }
            // The waste is a last resort for a single card, and only in ModeReverseDeal or a
            // standard variant.
            if (checkWaste && singleCard && (variant == ModeReverseDeal || IsStandardVariant()))
            {
                WastePile waste = Board.rules;
                if (fast)
                {
                    FillFastVars(ref fastVars, waste, 500, 0);
                }
                else
                {
                    FillSlowVars(ref slowVars, waste, 500, 0);
                }
                if (CheckMoveValid(fast, in fastVars, in slowVars, false))
                {
                    if (!fast)
                    {
                        ActionLock = 0;
                    }
                    return 500;
                }
            }
            // When the slow path finds no target, it releases the lock and completes the pending
            // drop.
            if (!fast)
            {
                ActionLock = 0;
                CompleteDrop();
            }
            return 0;
        }

        /// <summary>
        /// Finishes the turn. It validates the variant, completes the drop, then ticks gestures
        /// with auto moves suppressed until they finish, a transition becomes white-ready, or 6
        /// seconds pass. Animation still running after that is forced through ApplyUndoState(true).
        /// It then returns true after committing game files when saving would be premature;
        /// otherwise it writes the progress file and returns false if that write fails.
        /// </summary>
        public bool CompleteTurn()
        {
            if (variant < 0 || variant >= GameCount)
            {
                Log2.Error("Invalid cur game num " + variant.ToString());
                return false;
            }
            CompleteDrop();
            DateTime deadline = DateTime.Now.AddSeconds(6.0);
            int measure = boardView.BeginTimeMeasure();
            SuppressAutoMove = true;
            while (gameHost.GetGestures().IsBusy() && (!gameHost.GetTransitions().IsWhiteReady() && DateTime.Now < deadline))
            {
                gameHost.GetGestures().Tick();
                boardView.EndTimeMeasure(measure);
            }
            boardView.StopTimeMeasure(measure);
            if (gameHost.GetTransitions().IsWhiteReady())
            {
                gameHost.GetTransitions().Cleanup(0);
            }
            if (gameHost.GetGestures().IsBusy())
            {
                Log2.Error("Anim was not stopped");
                gameHost.GetGestures().ApplyUndoState(true);
            }
            SuppressAutoMove = false;
            // A busy animation, pause, ready transition, blocked input or a count of plays below 1
            // skips the progress save and only commits game files.
            if (gameHost.GetGestures().IsBusy() || Board.isPaused || gameHost.GetTransitions().IsWhiteReady() || !gameHost.GetInteraction().IsInputAllowed() || Board.vars.NumPlays < 1)
            {
                CommitGameFiles();
                return true;
            }
            GenFilePath path = GetFilePath(DealPhase.Progress, true);
            if (!WriteGameFile(path, Board, true))
            {
                Log2.Error("Could not save game");
                return false;
            }
            // Only desktop or unset platforms reload the current screen layout after a save.
            if (PlatformDetector.IsDesktopOrUnset())
            {
                gameHost.GetScreens(false).CurrentState().LoadLayout();
            }
            return true;
        }
    }
}
