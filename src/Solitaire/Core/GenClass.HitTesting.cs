/*
 * Maps pointer and direction input to places on the solitaire board. Each place is coded as a base
 * plus a pile index: 100 cells, 200 tableaus, 300 fans, 400 deck, 500 waste, 600 reserves, and
 * FoundationBase for foundations. BuildHitCandidates precomputes pickable cards into
 * HitCandidates, which FindHoveredCard and the touch path of FindHitAtPointer search, while
 * RefreshPendingCandidates fills DragLinks with drop targets while cards are held.
 * ResolvePointerAt turns the cursor into board coordinates at a pile's depth and subtracts
 * GrabOffsetX/Y, which the hit tests record when nothing is held. SetSelection snapshots the
 * source group that CompleteDrop later reloads, and TryMoveSelection steps the focus between cards
 * and groups using FindMoveTarget costs.
 */
using System.Linq;
using App;

namespace Solitaire.Core
{
  public partial class GenClass
  {
    /// <summary>
    /// Returns the place code and card index under the pointer; when nothing is hit it returns
    /// false with place 0 and cardIndex -1. Piles are tested in a fixed order and each match
    /// overwrites the previous one, so later groups win: foundations and then fans override
    /// tableaus, cells, reserves, waste and deck. Within one pile a higher card index overrides a
    /// lower one. areaSearch widens tableau matching to the whole column area when no card was hit.
    /// </summary>
    public bool FindHitAtPointer(out short place, out short cardIndex, bool areaSearch)
        {
	      short hitPlace = -1;
	      place = 0;
	      cardIndex = -1;
		// On phones and tablets, unless areaSearch is set or the variant is SpecialGameBIndex, the
		// hit comes from the precomputed HitCandidates, which also accept near misses; if no
		// candidate is hovered, the geometric scan below runs instead.
		if((PlatformDetector.IsPhoneOrTablet() && !areaSearch) && this.variant != this.SpecialGameBIndex)
	    	{
			if(this.FindHoveredCard())
			{
				GenClass.CardLocation2 hit = this.HitCandidates[this.HoveredIndex];
				// The candidate stores base and index separately, so tableau 3 gives 200 + 3 =
				// 203.
				place = (short)(hit.group + hit.index);
				cardIndex = hit.cardIndex;
				if (this.Board.selection.cardGroup.State.NumCards == 0)//Also adjust direct-drag, if space not already held
				{
					// A card's FixedPos2 is relative to its group, so the group position is added
					// to get its board position; the offset is the pointer minus that position.
					if (hit.cardGroup != null)
					{
						this.GrabOffsetX = (this.PointerPosition.X - (hit.cardGroup.State.Pos.X + hit.card.FixedPos2.X));
						this.GrabOffsetY = (this.PointerPosition.Y - (hit.cardGroup.State.Pos.Y + hit.card.FixedPos2.Y));
					}
					else
					{
						this.GrabOffsetX = (this.PointerPosition.X - hit.card.FixedPos2.X);
						this.GrabOffsetY = (this.PointerPosition.Y - hit.card.FixedPos2.Y);
					}
				}
				return true;
			}
		}
		if(this.Board.vars.ShowDeck)
		{
			GenClass.DeckPile deck = this.Board.ruleSet;
			{
				float x;
				float y;
				// Resolving at Z plus StackHeight unprojects the pointer at the pile's top depth
				// rather than its base.
				this.ResolvePointerAt(out x, out y, deck.State.Pos.Z + deck.State.StackHeight);
				if(this.IsPointInPile(x, y, null, deck.State.Pos.X, deck.State.Pos.Y))
				{
					if (this.Board.selection.cardGroup.State.NumCards == 0)//Also adjust direct-drag, if space not already held
					{
						this.GrabOffsetX = (x - deck.State.Pos.X);
						this.GrabOffsetY = (y - deck.State.Pos.Y);
					}
					hitPlace = 400;
					// An empty deck yields cardIndex -1 with place 400, marking a hit on the empty
					// space.
					cardIndex = (short)(deck.GetNumCards() - 1);
				}
			}
		}
		if(this.Board.vars.ShowWaste)
		{
			GenClass.WastePile waste = this.Board.rules;
			{
				float x;
				float y;
				this.ResolvePointerAt(out x, out y, waste.State.Pos.Z + waste.State.StackHeight);
				if(this.IsPointInPile(x, y, null, waste.State.Pos.X, waste.State.Pos.Y))
				{
					if (this.Board.selection.cardGroup.State.NumCards == 0)//Also adjust direct-drag, if space not already held
					{
						this.GrabOffsetX = (x - waste.State.Pos.X);
						this.GrabOffsetY = (y - waste.State.Pos.Y);
					}
					hitPlace = 500;
					cardIndex = (short)(waste.GetNumCards() - 1);
				}
			}
		}
		// Reserve cards are tested one by one. With ReservePileOnly every card shares the pile
		// position and any hit reports the top card; otherwise GetPileCoordinate gives each card's
		// X (horizontal) or Y (vertical) position along the row.
		if(this.Board.vars.ShowReserve > 0)
		{
			for(short reserveIndex = 0; reserveIndex < this.Board.reserves.GetCount(); reserveIndex += 1)
			{
				CardsCore.CardGroup reserve = this.Board.reserves.GetGroup((int)reserveIndex);
				{
					float x;
					float y;
					this.ResolvePointerAt(out x, out y, reserve.State.Pos.Z + reserve.State.StackHeight);
					for(short cardNum = 0; cardNum < reserve.State.NumCards; cardNum += 1)
					{
						float coordinate = this.GetPileCoordinate((int)reserveIndex, (int)cardNum);
						float cardX;
						float cardY;
						if(this.Board.vars.ReservePileOnly)
						{
							cardX = reserve.State.Pos.X;
							cardY = reserve.State.Pos.Y;
						}
						else
						{
							if(this.Board.vars.ReserveVertical)
							{
								cardX = reserve.State.Pos.X;
								cardY = coordinate;
							}
							else
							{
								cardX = coordinate;
								cardY = reserve.State.Pos.Y;
							}
						}
						if(this.IsPointInPile(x, y, null, cardX, cardY))
						{
							if (this.Board.selection.cardGroup.State.NumCards == 0)//Also adjust direct-drag, if space not already held
							{
								this.GrabOffsetX = (x - cardX);
								this.GrabOffsetY = (y - cardY);
							}
							hitPlace = (short)(600 + reserveIndex);
							if(this.Board.vars.ReservePileOnly)
							{
								cardIndex = (short)(reserve.State.NumCards - 1);
							}
							else
							{
								cardIndex = cardNum;
							}
						}
					}
				}
			}
			// When no card was hit so far, deck and waste included, a looser area test picks the
			// reserve itself with cardIndex -1. Vertical reserves bound y only by Pos.Y +
			// HalfCardHeight, so their area has no limit in the other direction; horizontal
			// reserves likewise have no upper bound on x.
			if(hitPlace < 0)
			{
				for(short reserveIndex = 0; reserveIndex < this.Board.reserves.GetCount(); reserveIndex += 1)
				{
					CardsCore.CardGroup reserve = this.Board.reserves.GetGroup((int)reserveIndex);
					bool inArea = false;
					float x;
					float y;
					// Uses the pile's base Z without StackHeight, unlike the card tests above.
					this.ResolvePointerAt(out x, out y, reserve.State.Pos.Z);
					if(this.Board.vars.ReservePileOnly)
					{
						if(x > reserve.State.Pos.X - this.gameHost.DeckFactory.HalfCardWidth && x < reserve.State.Pos.X + this.gameHost.DeckFactory.HalfCardWidth && y > reserve.State.Pos.Y - this.gameHost.DeckFactory.HalfCardHeight && y < reserve.State.Pos.Y + this.gameHost.DeckFactory.HalfCardHeight)
						{
							inArea = true;
						}
					}
					else
					{
						if(this.Board.vars.ReserveVertical)
						{
							if(x > reserve.State.Pos.X - this.gameHost.DeckFactory.HalfCardWidth && x < reserve.State.Pos.X + this.gameHost.DeckFactory.HalfCardWidth && y < reserve.State.Pos.Y + this.gameHost.DeckFactory.HalfCardHeight)
							{
								inArea = true;
							}
						}
						else
						{
							if(x > reserve.State.Pos.X - this.gameHost.DeckFactory.HalfCardWidth && y > reserve.State.Pos.Y - this.gameHost.DeckFactory.HalfCardHeight && y < reserve.State.Pos.Y + this.gameHost.DeckFactory.HalfCardHeight)
							{
								inArea = true;
							}
						}
					}
					if(inArea)
					{
						if (this.Board.selection.cardGroup.State.NumCards == 0)//Also adjust direct-drag, if space not already held
						{
							this.GrabOffsetX = (x - reserve.State.Pos.X);
							this.GrabOffsetY = (y - reserve.State.Pos.Y);
						}
						hitPlace = (short)(600 + reserveIndex);
						cardIndex = -1;
					}
				}
			}
		}
		// Cells are matched against their base position only, and a hit reports the top card, or
		// -1 when the cell is empty.
		for(short cellIndex = 0; cellIndex < this.Board.cells.GetCount(); cellIndex += 1)
		{
			CardsCore.CardGroup cell = this.Board.cells.GetGroup((int)cellIndex);
			{
				float x;
				float y;
				this.ResolvePointerAt(out x, out y, cell.State.Pos.Z);
				if(this.IsPointInPile(x, y, null, cell.State.Pos.X, cell.State.Pos.Y))
				{
					if (this.Board.selection.cardGroup.State.NumCards == 0)//Also adjust direct-drag, if space not already held
					{
						this.GrabOffsetX = (x - cell.State.Pos.X);
						this.GrabOffsetY = (y - cell.State.Pos.Y);
					}
					hitPlace = (short)(100 + cellIndex);
					cardIndex = (short)(cell.GetNumCards() - 1);
				}
			}
		}
		for(short tableauIndex = 0; tableauIndex < this.Board.tableaus.GetCount(); tableauIndex += 1)
		{
			CardsCore.CardGroup tableau = this.Board.tableaus.GetGroup((int)tableauIndex);
			{
				float x;
				float y;
				this.ResolvePointerAt(out x, out y, tableau.State.Pos.Z);
				// When the tableau is stacked and a selection takes the entire stack, only card
				// 0's position is tested and the hit always reports index 0.
				if(tableau.State.Align == CardsCore.CardGroup.AlignType.Stacked && this.Board.vars.SelectionSelectsEntireTableauStack)
				{
					if(tableau.State.NumCards > 0 && this.IsPointInPile(x, y, tableau, tableau.GetCardAt(0).FixedPos2.X, tableau.GetCardAt(0).FixedPos2.Y))
					{
						if (this.Board.selection.cardGroup.State.NumCards == 0)//Also adjust direct-drag, if space not already held
						{
							this.GrabOffsetX = (x - (tableau.State.Pos.X + tableau.GetCardAt(0).FixedPos2.X));
							this.GrabOffsetY = (y - (tableau.State.Pos.Y + tableau.GetCardAt(0).FixedPos2.Y));
						}
						hitPlace = (short)(200 + tableauIndex);
						cardIndex = 0;
					}
				}
				else
				{
					// Cards are tested from 0 upward without stopping, so where cards overlap, the
					// highest-index card under the pointer wins.
					for(short cardNum = 0; cardNum < tableau.State.NumCards; cardNum += 1)
					{
						if(this.IsPointInPile(x, y, tableau, tableau.GetCardSafe(cardNum).FixedPos2.X, tableau.GetCardSafe(cardNum).FixedPos2.Y))
						{
							if (this.Board.selection.cardGroup.State.NumCards == 0)//Also adjust direct-drag, if space not already held
							{
								this.GrabOffsetX = (x - (tableau.State.Pos.X + tableau.GetCardSafe(cardNum).FixedPos2.X));
								this.GrabOffsetY = (y - (tableau.State.Pos.Y + tableau.GetCardSafe(cardNum).FixedPos2.Y));
							}
							hitPlace = (short)(200 + tableauIndex);
							cardIndex = cardNum;
						}
					}
				}
			}
		}
		// The column-area fallback runs only when nothing else matched and either areaSearch is
		// set or the variant is SpecialGameBIndex; stacked tableaus are skipped.
		if(hitPlace < 0)
		{
			if(areaSearch || this.variant == this.SpecialGameBIndex)
			{
				// The area spans from HalfCardHeight beyond Pos.Y to maxHeight + HalfCardHeight on
				// the other side. With Pos.Y 0, HalfCardHeight 50 and no positive
				// TableauMaxHeight, y must lie between -1050 and 50.
				float maxHeight = 1000f;
				if(this.Board.vars.TableauMaxHeight > 0f)
				{
					maxHeight = this.Board.vars.TableauMaxHeight;
				}
				for(short tableauIndex = 0; tableauIndex < this.Board.tableaus.GetCount(); tableauIndex += 1)
				{
					CardsCore.CardGroup tableau = this.Board.tableaus.GetGroup((int)tableauIndex);
					if(tableau.State.Align != CardsCore.CardGroup.AlignType.Stacked)
					{
						float x;
						float y;
						this.ResolvePointerAt(out x, out y, tableau.State.Pos.Z);
						if(x > tableau.State.Pos.X - this.gameHost.DeckFactory.HalfCardWidth && x < tableau.State.Pos.X + this.gameHost.DeckFactory.HalfCardWidth && y < tableau.State.Pos.Y + this.gameHost.DeckFactory.HalfCardHeight && y > tableau.State.Pos.Y - maxHeight - this.gameHost.DeckFactory.HalfCardHeight)
						{
							if (this.Board.selection.cardGroup.State.NumCards == 0)//Also adjust direct-drag, if space not already held
							{
								this.GrabOffsetX = (x - tableau.State.Pos.X);
								this.GrabOffsetY = (y - tableau.State.Pos.Y);
							}
							hitPlace = (short)(200 + tableauIndex);
							cardIndex = -1;
						}
					}
				}
			}
		}
		// Foundation hits come after all the checks above and overwrite any earlier match.
		for(int foundationIndex = 0; foundationIndex < this.Board.foundations.GetCount(); foundationIndex++)
		{
			CardsCore.CardGroup foundation = this.Board.foundations.GetGroup(foundationIndex);
			{
				float x;
				float y;
				this.ResolvePointerAt(out x, out y, foundation.State.Pos.Z + foundation.State.StackHeight);
				if(this.IsPointInPile(x, y, null, foundation.State.Pos.X, foundation.State.Pos.Y))
				{
					if (this.Board.selection.cardGroup.State.NumCards == 0)//Also adjust direct-drag, if space not already held
					{
						this.GrabOffsetX = (x - foundation.State.Pos.X);
						this.GrabOffsetY = (y - foundation.State.Pos.Y);
					}
					hitPlace = (short)(FoundationBase + foundationIndex);
					cardIndex = (short)(foundation.GetNumCards() - 1);
				}
			}
		}
		// DontSelectFans disables both card and area hits on fans.
		if(!this.Board.vars.DontSelectFans)
		{
			for(int fanIndex = 0; fanIndex < this.Board.fans.GetCount(); fanIndex++)
			{
				CardsCore.CardGroup fan = this.Board.fans.GetGroup(fanIndex);
				{
					float x;
					float y;
					this.ResolvePointerAt(out x, out y, fan.State.Pos.Z);
					for(short cardNum = 0; cardNum < fan.State.NumCards; cardNum += 1)
					{
						if(this.IsPointInPile(x, y, fan, fan.GetCardSafe(cardNum).FixedPos2.X, fan.GetCardSafe(cardNum).FixedPos2.Y))
						{
							if (this.Board.selection.cardGroup.State.NumCards == 0)//Also adjust direct-drag, if space not already held
							{
								this.GrabOffsetX = (x - (fan.State.Pos.X + fan.GetCardSafe(cardNum).FixedPos2.X));
								this.GrabOffsetY = (y - (fan.State.Pos.Y + fan.GetCardSafe(cardNum).FixedPos2.Y));
							}
							hitPlace = (short)(300 + fanIndex);
							cardIndex = cardNum;
						}
					}
					// hitPlace is shared across all loops, so once any pile or earlier fan has
					// matched, the area fallback is skipped for the remaining fans.
					if(hitPlace < 0 && !this.Board.vars.DontSelectFanAreas)
					{
						// The card at ColumnCount2 sets how far right the fan's area reaches. If
						// the next fan is on the same row and the area would reach it, rightEdge
						// is pulled back to nextFan.X - CardWidth, so the area ends at nextFan.X -
						// CardWidth + HalfCardWidth.
						CardsCore.Card card = fan.GetCardChecked(ColumnCount2, true);
						if(card != null)
						{
							float rightEdge = card.FixedPos2.X + fan.State.Pos.X;
							this.ResolvePointerAt(out x, out y, fan.State.Pos.Z);
							if(fanIndex < this.Board.fans.GetCount() - 1)
							{
								CardsCore.CardGroup nextFan = this.Board.fans.GetGroup(fanIndex + 1);
								if(nextFan.State.Pos.Y == fan.State.Pos.Y && rightEdge + this.gameHost.DeckFactory.HalfCardWidth >= nextFan.State.Pos.X - this.gameHost.DeckFactory.HalfCardWidth)
								{
									rightEdge = nextFan.State.Pos.X - this.gameHost.DeckFactory.CardWidth;
								}
							}
							if(x > fan.State.Pos.X - this.gameHost.DeckFactory.HalfCardWidth && x < rightEdge + this.gameHost.DeckFactory.HalfCardWidth && y > fan.State.Pos.Y - this.gameHost.DeckFactory.HalfCardHeight && y < fan.State.Pos.Y + this.gameHost.DeckFactory.HalfCardHeight)
							{
								if (this.Board.selection.cardGroup.State.NumCards == 0)//Also adjust direct-drag, if space not already held
								{
									this.GrabOffsetX = (x - fan.State.Pos.X);
									this.GrabOffsetY = (y - fan.State.Pos.Y);
								}
								hitPlace = (short)(300 + fanIndex);
								cardIndex = -1;
							}
						}
					}
				}
			}
		}
		// The touch path returns earlier; here place is set only on a hit and stays 0 otherwise.
		if(hitPlace < 0)
		{
			return false;
		}
		place = hitPlace;
		return true;
	}

	/// <summary>
	/// Picks which HitCandidates entry the pointer is over and stores it in HoveredIndex. An exact
	/// hit is tried first and the first match is taken; because AddHitCandidate adds each group's
	/// cards top first, the top card of an overlapping run wins. Without an exact hit, the nearest
	/// candidate within reach is chosen. With checkOnly it only answers whether any candidate
	/// qualifies, leaves HoveredIndex untouched, and returns false when none does.
	/// </summary>
	public bool FindHoveredCard(bool checkOnly = false)
        {
	      if(!checkOnly)
	    {
			this.HoveredIndex = -1;
		}
		for(int candidateIndex = 0; candidateIndex < this.HitCandidates.Count; candidateIndex += 1)
		{
			GenClass.CardLocation2 candidate = this.HitCandidates[candidateIndex];
			float pointerX = this.PointerPosition.X;
			float pointerY = this.PointerPosition.Y;
			// Stacked groups are resolved at their top depth; other candidates use the raw pointer
			// position.
			if(candidate.cardGroup != null && candidate.cardGroup.State.Align == CardsCore.CardGroup.AlignType.Stacked)
			{
				this.ResolvePointerAt(out pointerX, out pointerY, candidate.cardGroup.State.Pos.Z + candidate.cardGroup.State.StackHeight);
			}
			if(candidate.card != null && this.IsPointInPile(pointerX, pointerY, candidate.cardGroup, candidate.card.FixedPos2.X, candidate.card.FixedPos2.Y))
			{
				if(checkOnly)
				{
					return true;
				}
				this.HoveredIndex = candidateIndex;
				// Setting the counter to Count ends the loop at the first exact match.
				candidateIndex = this.HitCandidates.Count;
			}
		}
		if(checkOnly || this.HoveredIndex < 0)
		{
			// Distances are squared, which is enough for comparing them. The first candidate
			// within reach is taken whatever its distance, because HoveredIndex is still -1; later
			// ones replace it only when strictly closer.
			float bestDistance = 0f;
			for(int nearIndex = 0; nearIndex < this.HitCandidates.Count; nearIndex += 1)
			{
				GenClass.CardLocation2 near = this.HitCandidates[nearIndex];
				if(near.card != null && near.cardGroup != null)
				{
					float cardX = near.card.FixedPos2.X + near.cardGroup.State.Pos.X;
					float cardY = near.card.FixedPos2.Y + near.cardGroup.State.Pos.Y;
					float dx = cardX - this.PointerPosition.X;
					float dy = cardY - this.PointerPosition.Y;
					float distance = dx * dx + dy * dy;
					if(checkOnly || this.HoveredIndex < 0 || distance < bestDistance)
					{
						// Reach is a multiple of the half card size. With HalfCardWidth 40, a card
						// counts within 68 units horizontally, or 56 when its group is fanned.
						float reachX = 1.7f;
						float reachY = 1.7f;
						if(near.cardGroup.IsFannedAlign())
						{
							reachX = 1.4f;
						}
						if(near.cardGroup.IsVerticalAlign())
						{
							reachY = 1.4f;
						}
						if(MathUtil.Abs(dx) < this.gameHost.DeckFactory.HalfCardWidth * reachX && MathUtil.Abs(dy) < this.gameHost.DeckFactory.HalfCardHeight * reachY)
						{
							if(checkOnly)
							{
								return true;
							}
							this.HoveredIndex = nearIndex;
							bestDistance = distance;
						}
					}
				}
			}
		}
		return !checkOnly && (this.HoveredIndex >= 0);
	}

	/// <summary>
	/// Converts the pointer to board coordinates at the given depth. In bypass mode or while a
	/// tutorial plays, the screen position is used as is. While PreviewingMove it returns
	/// DeckPosition and ignores both the pointer and the grab offset. Otherwise the cursor is
	/// unprojected at depth, through the pause menu's game viewport on phones and tablets. Whenever
	/// cards are held the grab offset is subtracted, so the result is the held card's position
	/// rather than the pointer's.
	/// </summary>
	public void ResolvePointerAt(out float worldX, out float worldY, float depth)
        {
		Microsoft.Xna.Framework.Vector3 point = Microsoft.Xna.Framework.Vector3.Zero;
		if(this.bypassProjection || this.gameHost.GetTutorial().IsPlaying())
		{
			worldX = this.PointerPosition.X;
			worldY = this.PointerPosition.Y;
			if (this.Board.selection.HasCards())
			{
				worldX -= this.GrabOffsetX;
				worldY -= this.GrabOffsetY;
			}
			return;
		}
		if(this.PreviewingMove)
		{
			worldX = this.DeckPosition.X;
			worldY = this.DeckPosition.Y;
			return;
		}
		point.Z = depth;
		if(PlatformDetector.IsPhoneOrTablet())
		{
			SpriteRenderer renderer = this.boardView.SceneRenderer;
			Microsoft.Xna.Framework.Graphics.Viewport? viewport = new Microsoft.Xna.Framework.Graphics.Viewport?(this.gameHost.GetPauseMenu().gameViewport);
			renderer.UnprojectWithOptionalViewport(viewport, this.cursorPosition, depth, ref point);
		}
		else
		{
			this.boardView.SceneRenderer.UnprojectToWorld(this.cursorPosition, depth, ref point);
		}
		if (this.Board.selection.HasCards())
		{
			point.X -= this.GrabOffsetX;
			point.Y -= this.GrabOffsetY;
		}
		worldX = point.X;
		worldY = point.Y;
	}

	/// <summary>
	/// Reports true only while Board.isDealing is set and the selection holds cards.
	/// </summary>
	public bool HasActiveSelection()
        {
		if(!this.Board.isDealing)
		{
			return false;
		}
		if (this.Board.selection.HasCards())
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Records the group cards are being taken from. An existing selection is logged but does not
	/// stop the call. A null group is reported and clears SelectedCompact, SelectedGroup and
	/// PreSelectionCounts. Otherwise the group's state is copied into SelectedCompact, which is
	/// created once and then reused, and CompleteDrop later reloads the group from it.
	/// </summary>
	public void SetSelection(CardsCore.CardGroup group)
        {
		if(this.Board.selection.cardGroup.GetNumCards() > 0)
		{
			Log2.Error("Selection already present.");
		}
		if (group == null)
		{
			Log2.ReportIncorrectParameters(null);
			this.SelectedCompact = null;
			this.SelectedGroup = null;
			this.PreSelectionCounts = null;
			return;
		}
		if(this.SelectedCompact == null)
		{
			this.SelectedCompact = new CardsCore.CardGroup.Compact();
		}
		group.FillCompact(ref this.SelectedCompact, false);
		// Tableau counts are saved only when the autoplay pickup callback is IsValidDropTarget.
		// Otherwise they are cleared to null.
		if(this.AutoplayContext.pickupCallback == new GenClass.PickupCallback(this.IsValidDropTarget))
		{
			// One count per tableau, indexed like Board.tableaus, taken while the selection is
			// being recorded.
			this.PreSelectionCounts = new int[this.Board.tableaus.GetCount()];
			for(int tableauIndex = 0; tableauIndex < this.Board.tableaus.GetCount(); tableauIndex++)
			{
				this.PreSelectionCounts[tableauIndex] = this.Board.tableaus.GetGroup(tableauIndex).State.NumCards;
			}
		}
		else
		{
			this.PreSelectionCounts = null;
		}
		this.SelectedGroup = group;
	}

	/// <summary>
	/// Rebuilds DragLinks with drop targets for the held cards; with nothing held it only clears
	/// the list and the drag flags. Every pile is probed through AddPendingCandidate, which skips
	/// the source pile. For all but the three listed variants the source pile is then force-added
	/// without a DropSelection probe. Each AddPendingCandidate call overwrites ClickTarget, so it
	/// is restored at the end.
	/// </summary>
	public void RefreshPendingCandidates()
        {
		this.ResetCandidates();
        if (this.Board.selection.cardGroup.State.NumCards <= 0)
		{
			return;
		}
		short savedTarget = this.ClickTarget;
		for(short i = 0; i < this.Board.foundations.GetCount(); i += 1)
		{
			this.AddPendingCandidate(this.Board.foundations.GetGroup((int)i), FoundationBase, (short)i, false);
		}
		for(short i = 0; i < this.Board.cells.GetCount(); i += 1)
		{
			this.AddPendingCandidate(this.Board.cells.GetGroup((int)i), 100, (short)i, false);
		}
		for(short i = 0; i < this.Board.reserves.GetCount(); i += 1)
		{
			this.AddPendingCandidate(this.Board.reserves.GetGroup((int)i), 600, (short)i, false);
		}
		for(short i = 0; i < this.Board.tableaus.GetCount(); i += 1)
		{
			this.AddPendingCandidate(this.Board.tableaus.GetGroup((int)i), 200, (short)i, false);
		}
		for(short i = 0; i < this.Board.fans.GetCount(); i += 1)
		{
			this.AddPendingCandidate(this.Board.fans.GetGroup((int)i), (short)300, (short)i, false);
		}
		this.AddPendingCandidate(this.Board.ruleSet, (short)400, (short)0, false);
		this.AddPendingCandidate(this.Board.rules, (short)500, (short)0, false);
		if(this.variant != this.AustralianPatienceIndex && this.variant != this.AlternateGameNum && this.variant != this.RainbowIndex)
		{
			// Each range maps fromWhere back to its pile; with 8 tableaus, 203 lies in 200..207
			// and gives tableau 3.
			if(this.Board.selection.fromWhere >= FoundationBase && this.Board.selection.fromWhere < FoundationBase + this.Board.foundations.GetCount())
			{
				this.AddPendingCandidate(this.Board.foundations.GetGroup(this.Board.selection.fromWhere - FoundationBase), FoundationBase, (short)(this.Board.selection.fromWhere - FoundationBase), true);
			}
			if(this.Board.selection.fromWhere >= 100 && this.Board.selection.fromWhere < 100 + this.Board.cells.GetCount())
			{
				this.AddPendingCandidate(this.Board.cells.GetGroup(this.Board.selection.fromWhere - 100), 100, (short)(this.Board.selection.fromWhere - 100), true);
			}
			if(this.Board.selection.fromWhere >= 200 && this.Board.selection.fromWhere < 200 + this.Board.tableaus.GetCount())
			{
				this.AddPendingCandidate(this.Board.tableaus.GetGroup(this.Board.selection.fromWhere - 200), 200, (short)(this.Board.selection.fromWhere - 200), true);
			}
			if(this.Board.selection.fromWhere >= 300 && this.Board.selection.fromWhere < 300 + this.Board.fans.GetCount())
			{
				this.AddPendingCandidate(this.Board.fans.GetGroup(this.Board.selection.fromWhere - 300), (short)300, (short)(this.Board.selection.fromWhere - 300), true);
			}
			if(this.Board.selection.fromWhere >= 600 && this.Board.selection.fromWhere < 600 + this.Board.reserves.GetCount())
			{
				this.AddPendingCandidate(this.Board.reserves.GetGroup(this.Board.selection.fromWhere - 600), 600, (short)(this.Board.selection.fromWhere - 600), true);
			}
			if(this.Board.selection.fromWhere == 400)
			{
				this.AddPendingCandidate(this.Board.ruleSet, (short)400, (short)0, true);
			}
			if(this.Board.selection.fromWhere == 500)
			{
				this.AddPendingCandidate(this.Board.rules, (short)500, (short)0, true);
			}
		}
		this.ClickTarget = savedTarget;
	}

	/// <summary>
	/// Empties DragLinks, resets ActiveDragIndex and clears drag flags on every group, deck and
	/// waste included. CompleteDrop, CancelDrag and RefreshPendingCandidates call it first.
	/// </summary>
	public void ResetCandidates()
        {
		this.DragLinks.Clear();
		this.ActiveDragIndex = -1;
		for(int i = 0; i < this.Board.foundations.GetCount(); i++)
		{
			this.Board.foundations.GetGroup(i).ClearDragFlags();
		}
		for(int j = 0; j < this.Board.cells.GetCount(); j++)
		{
			this.Board.cells.GetGroup(j).ClearDragFlags();
		}
		for(int k = 0; k < this.Board.tableaus.GetCount(); k++)
		{
			this.Board.tableaus.GetGroup(k).ClearDragFlags();
		}
		for(int l = 0; l < this.Board.fans.GetCount(); l++)
		{
			this.Board.fans.GetGroup(l).ClearDragFlags();
		}
		for(int m = 0; m < this.Board.reserves.GetCount(); m++)
		{
			this.Board.reserves.GetGroup(m).ClearDragFlags();
		}
		this.Board.ruleSet.ClearDragFlags();
		this.Board.rules.ClearDragFlags();
	}

	/// <summary>
	/// Does nothing while ActionLock is 2. Otherwise it empties the selection group. When
	/// SelectedGroup was set, it reloads that group from the snapshot SetSelection took and
	/// reassigns its space before clearing the reference. RestoreDragState runs on both paths.
	/// </summary>
	public void CompleteDrop()
        {
		if((int)this.ActionLock == 2)
		{
			return;
		}
		this.ResetCandidates();
        this.Board.selection.cardGroup.ClearAllCards();
		if(this.SelectedGroup == null)
		{
			this.RestoreDragState();
			return;
		}
		this.SelectedGroup.LoadCompact(this.SelectedCompact);
		this.gameHost.GetCardLoader().AssignGroupSpace(this.SelectedGroup, false);
		this.RestoreDragState();
		this.SelectedGroup = null;
	}

	/// <summary>
	/// Also ignored while ActionLock is 2. Unlike CompleteDrop it leaves the selection group and
	/// the source group as they are. It then rebuilds HitCandidates, which BuildHitCandidates skips
	/// while cards are still held.
	/// </summary>
	public void CancelDrag()
        {
		if((int)this.ActionLock == 2)
		{
			return;
		}
		this.ResetCandidates();
		this.SelectedGroup = null;
		this.BuildHitCandidates();
	}

	/// <summary>
	/// Adds one drop target to DragLinks. Null groups and groups that cannot hold cards are
	/// skipped. Without force, the source pile (ClickTarget equal to fromWhere) is skipped, and
	/// other piles need a nonzero DropSelection result for this place. force bypasses both checks.
	/// ClickTarget is left set to place + index for the caller to restore.
	/// </summary>
	public void AddPendingCandidate(CardsCore.CardGroup group, short place, short index, bool force)
        {
	      if(group == null)
	    {
			return;
		}
		if(group.GetMaxCardsChecked() <= 0)
		{
			return;
		}
		this.ClickTarget = (short)(place + index);
		if(!force && this.ClickTarget == this.Board.selection.fromWhere)
		{
			return;
		}
		if(force || this.DropSelection(0, false, 1, (int)place, false) != 0)
		{
			GenClass.CardLocation2 candidate = new GenClass.CardLocation2();
			candidate.group = place;
			candidate.index = index;
			candidate.cardGroup = group;
			// isCard marks the candidate as the pile the selection came from.
			if(this.ClickTarget == this.Board.selection.fromWhere)
			{
				candidate.isCard = true;
			}
			else
			{
				candidate.isCard = false;
			}
			// A non-empty group points at its top card; an empty one is a space whose card comes
			// from GetCardChecked(0, true) and may be null.
			if(group.State.NumCards > 0)
			{
				candidate.isSpace = false;
				candidate.cardIndex = (short)(group.State.NumCards - 1);
				candidate.card = candidate.cardGroup.GetCardSafe(candidate.cardIndex);
			}
			else
			{
				candidate.isSpace = true;
				candidate.cardIndex = 0;
				candidate.card = candidate.cardGroup.GetCardChecked(0, true);
			}
			if(candidate.card != null)
			{
				// An ownerless card is logged and attached to cardFactory; a card reporting a
				// different group is only logged.
				if(!candidate.card.HasOwner())
				{
					Log2.Error("Card not setup.");
					candidate.card.SetOwner(this.cardFactory);
				}
				if(candidate.card.GetGroup() != candidate.cardGroup)
				{
					Log2.Error("Card not ok.");
				}
			}
			this.DragLinks.Add(candidate);
		}
	}

	/// <summary>
	/// Refills HitCandidates with every card that can be picked up now, then asks the HUD to
	/// rebuild its moves. While cards are held it returns right after resetting HoveredIndex and
	/// leaves the old list in place. AddHitCandidate uses ClickTarget and DragTargetPlace as
	/// scratch, so both are saved here and restored afterwards.
	/// </summary>
	public void BuildHitCandidates()
        {
		this.HoveredIndex = -1;
		if (this.Board.selection.HasCards())
		{
			return;
		}
		short savedTarget = this.ClickTarget;
		short savedDragPlace = this.DragTargetPlace;
        HitCandidates.Clear();
		for(short i = 0; i < this.Board.foundations.GetCount(); i += 1)
		{
			this.AddHitCandidate(this.Board.foundations.GetGroup((int)i), FoundationBase, (short)i);
		}
		for(short i = 0; i < this.Board.cells.GetCount(); i += 1)
		{
			this.AddHitCandidate(this.Board.cells.GetGroup((int)i), 100, (short)i);
		}
		// Reserves are added from last to first, so the highest-index reserve comes first in the
		// list and wins FindHoveredCard's first-match pass where reserves overlap.
		for(short i = (short)(this.Board.reserves.GetCount() - 1); i >= 0; i -= 1)
		{
			this.AddHitCandidate(this.Board.reserves.GetGroup((int)i), 600, (short)i);
		}
		for(short i = 0; i < this.Board.tableaus.GetCount(); i += 1)
		{
			this.AddHitCandidate(this.Board.tableaus.GetGroup((int)i), 200, (short)i);
		}
		for(short i = 0; i < this.Board.fans.GetCount(); i += 1)
		{
			this.AddHitCandidate(this.Board.fans.GetGroup((int)i), (short)300, (short)i);
		}
		this.AddHitCandidate(this.Board.ruleSet, (short)400, (short)0);
		this.AddHitCandidate(this.Board.rules, (short)500, (short)0);
		this.ClickTarget = savedTarget;
		this.DragTargetPlace = savedDragPlace;
		this.gameHost.GetHud().BuildMoves();
	}

	/// <summary>
	/// Adds the candidates for one group. ClickTarget and DragTargetPlace are set before each
	/// TryPickUpSelection probe, and an entry is added for each index where the probe succeeds.
	/// Cards are probed from the top down, so each group's entries appear top first, and stacked
	/// groups probe only their top card. An empty group probes index 0 and, if that succeeds, adds
	/// a space entry whose card comes from GetCardAt(0).
	/// </summary>
	public void AddHitCandidate(CardsCore.CardGroup group, short place, short index)
        {
		if(group == null)
	    {
			return;
		}
		if(group.GetMaxCardsChecked() <= 0)
		{
			return;
		}
		this.ClickTarget = (short)(place + index);
		if(group.State.NumCards > 0)
		{
			short topIndex = (short)(group.State.NumCards - 1);
			short lowestIndex = 0;
			if(place == 200 && group.State.Align == CardsCore.CardGroup.AlignType.Stacked && this.Board.vars.SelectionSelectsEntireTableauStack)
			{
				lowestIndex = topIndex;
			}
			if(group.State.Align == CardsCore.CardGroup.AlignType.Stacked)
			{
				lowestIndex = (short)(group.State.NumCards - 1);
				if(lowestIndex < 0)
				{
					lowestIndex = 0;
				}
			}
			for(short cardNum = topIndex; cardNum >= lowestIndex; cardNum -= 1)
			{
				this.DragTargetPlace = cardNum;
				if(this.TryPickUpSelection(0, true, 1, place))
				{
					GenClass.CardLocation2 candidate = new GenClass.CardLocation2();
					candidate.group = place;
					candidate.index = index;
					candidate.cardGroup = group;
					candidate.isSpace = false;
					candidate.cardIndex = cardNum;
					candidate.card = group.GetCardSafe(cardNum);
					this.HitCandidates.Add(candidate);
				}
			}
			return;
		}
		this.DragTargetPlace = 0;
		if(this.TryPickUpSelection(0, true, 1, place))
		{
			GenClass.CardLocation2 spaceCandidate = new GenClass.CardLocation2();
			spaceCandidate.group = place;
			spaceCandidate.index = index;
			spaceCandidate.cardGroup = group;
			spaceCandidate.isSpace = true;
			spaceCandidate.cardIndex = 0;
			spaceCandidate.card = group.GetCardAt(0);
			this.HitCandidates.Add(spaceCandidate);
		}
	}

	/// <summary>
	/// Moves the focus in response to direction input, or places it when none is found. In order,
	/// it tries a step to the neighbouring card in the same group, then a jump to the adjacent
	/// group in the same row (or column for vertical reserves), and otherwise the lowest-cost
	/// target from FindMoveTarget. Each move goes through PositionCard and, when showPrompt is set,
	/// ShowPrompt.
	/// </summary>
	public void TryMoveSelection(sbyte dx, sbyte dy, bool jumpToTop = false, bool showPrompt = true)
        {
		if(this.variant == this.ReserveModeCells && this.Board.vars.CVar1 == 1)
		{
			this.cvarActive = true;
			this.cvarLocked = true;
		}
		else
		{
			this.cvarActive = false;
			this.cvarLocked = false;
		}
		// The current position is looked up under the pointer, first for the current pick or drop
		// mode and then with any group kind. If both fail, the overall lowest-cost slot is focused
		// directly with no step.
		GenClass.CardLocation current = this.FindMoveTarget(null, 0, 0, true, false);
		if(current == null)
		{
			current = this.FindMoveTarget(null, 0, 0, true, true);
		}
		if(current == null)
		{
			current = this.FindMoveTarget(null, 0, 0, false, false);
			if(current == null)
			{
				return;
			}
			this.PositionCard(current.Pile, current.Place2, current.GroupIndex, current.Group, (int)current.CardIndex, null, false);
			if(showPrompt)
			{
				this.ShowPrompt();
			}
			return;
		}
		else
		{
			if(current.Pile != null)
			{
				if(current.GroupIndex < 0 || current.GroupIndex >= current.Pile.GetCount() || current.Group == null)
				{
					Log2.ReportInternalError(null);
					return;
				}
			}
			// With no direction and jumpToTop, the focus spans from the current card to the top of
			// its group.
			if(dx == 0 && dy == 0 && jumpToTop)
			{
				this.PositionCard(current.Pile, current.Place2, current.GroupIndex, current.Group, (int)current.CardIndex, new int?(current.Group.GetNumCards() - 1), jumpToTop);
				return;
			}
			this.angleCheck = true;
			if(this.variant == this.ZoneReserveLock && current.Place2 == FoundationBase)
			{
				this.angleCheck = false;
			}
			// Steps within a group happen only when nothing is held. VertFromTop groups step with
			// dy and other groups with dx, so at most one applies. The lower index always goes
			// first to CanMoveBetween: at index 3 with dy -1, the target is 2 and the check is
			// CanMoveBetween(place, group, 2, 3).
			if((dx != 0 || dy != 0) && this.Board.selection.IsEmpty() && current != null && current.Group != null && (int)current.CardIndex >= 0)
			{
				bool canStep = false;
				short targetIndex = current.CardIndex;
				sbyte step = 0;
				if(dy != 0 && current.Group.GetAlign() == CardsCore.CardGroup.AlignType.VertFromTop && ((dy < 0 && current.CardIndex > 0) || (dy > 0 && current.CardIndex < current.Group.GetNumCards() - 1)))
				{
					step = dy;
				}
				if(dx != 0 && current.Group.GetAlign() != CardsCore.CardGroup.AlignType.VertFromTop && ((dx < 0 && current.CardIndex > 0) || (dx > 0 && current.CardIndex < current.Group.GetNumCards() - 1)))
				{
					step = dx;
				}
				if(step != 0)
				{
					targetIndex = (short)(current.CardIndex + step);
					if(step < 0)
					{
						if(this.CanMoveBetween(current.Place2, current.Group, targetIndex, current.CardIndex))
						{
							canStep = true;
						}
					}
					else
					{
						if(this.CanMoveBetween(current.Place2, current.Group, current.CardIndex, targetIndex))
						{
							canStep = true;
						}
					}
				}
				if(canStep)
				{
					this.PositionCard(current.Pile, current.Place2, current.GroupIndex, current.Group, (int)targetIndex, new int?(current.Group.GetNumCards() - 1), false);
					if(showPrompt)
					{
						this.ShowPrompt();
					}
					return;
				}
			}
			// A group counts as adjacent only when it is on the same row, lies in the pressed
			// direction, and is less than 1.6 card widths away. With CardWidth 100, a group 120 to
			// the right qualifies and one 170 away does not. Reserves are excluded here; they use
			// the vertical rule below when ReserveVertical is set.
			if(dx != 0 && current.Pile != null && current.Place2 != 600)
			{
				bool adjacent = false;
				if((dx < 0 && current.GroupIndex > 0) || (dx > 0 && current.GroupIndex < current.Pile.GetCount() - 1))
				{
					CardsCore.CardGroup fromGroup = current.Pile.GetGroup((int)current.GroupIndex);
					CardsCore.CardGroup toGroup = current.Pile.GetGroup(current.GroupIndex + dx);
					float gap = toGroup.GetPosX() - fromGroup.GetPosX();
					if(fromGroup.GetPosY() == toGroup.GetPosY() && ((dx < 0 && gap < 0f) || (dx > 0 && gap > 0f)) && MathUtil.Abs(gap) < this.layout.CardWidth * 1.6f)
					{
						adjacent = true;
					}
				}
				if(adjacent)
				{
					short nextGroupIndex = (short)(current.GroupIndex + dx);
					CardsCore.CardGroup nextGroup = current.Pile.GetGroup((int)nextGroupIndex);
					short topIndex = (short)(nextGroup.GetNumCards() - 1);
					short startIndex = this.GetPickupStart(current.Place2, nextGroup, topIndex);
					this.PositionCard(current.Pile, current.Place2, nextGroupIndex, nextGroup, (int)startIndex, new int?((int)topIndex), false);
					if(showPrompt)
					{
						this.ShowPrompt();
					}
					return;
				}
			}
			// The Y gap is negated, so dy 1 needs the next reserve at a smaller Y. Going from Y
			// 300 to 180 gives a gap of 120, which qualifies when it is under 1.6 card heights.
			if(dy != 0 && current.Pile != null && current.Place2 == 600 && this.Board.vars.ReserveVertical)
			{
				bool adjacent = false;
				if((dy < 0 && current.GroupIndex > 0) || (dy > 0 && current.GroupIndex < current.Pile.GetCount() - 1))
				{
					CardsCore.CardGroup fromGroup = current.Pile.GetGroup((int)current.GroupIndex);
					CardsCore.CardGroup toGroup = current.Pile.GetGroup(current.GroupIndex + dy);
					float gap = -(toGroup.GetPosY() - fromGroup.GetPosY());
					if(fromGroup.GetPosX() == toGroup.GetPosX() && ((dy < 0 && gap < 0f) || (dy > 0 && gap > 0f)) && MathUtil.Abs(gap) < this.layout.CardHeight * 1.6f)
					{
						adjacent = true;
					}
				}
				if(adjacent)
				{
					short nextGroupIndex = (short)(current.GroupIndex + dy);
					CardsCore.CardGroup nextGroup = current.Pile.GetGroup((int)nextGroupIndex);
					short topIndex = (short)(nextGroup.GetNumCards() - 1);
					short startIndex = this.GetPickupStart(current.Place2, nextGroup, topIndex);
					this.PositionCard(current.Pile, current.Place2, nextGroupIndex, nextGroup, (int)startIndex, new int?((int)topIndex), false);
					if(showPrompt)
					{
						this.ShowPrompt();
					}
					return;
				}
			}
			// Otherwise the cheapest group in the pressed direction is chosen and focused from its
			// pickup start to its top.
			GenClass.CardLocation target = this.FindMoveTarget(current, dx, dy, false, false);
			if(target == null)
			{
				return;
			}
			int cardIndex = this.GetPickupStart(target.Place2, target.Group, target.CardIndex);
			this.PositionCard(target.Pile, target.Place2, target.GroupIndex, target.Group, cardIndex, new int?(target.Group.GetNumCards() - 1), false);
			if(showPrompt)
			{
				this.ShowPrompt();
			}
			return;
		}
	}

	/// <summary>
	/// Finds the cheapest card or empty group among the layout slots for the current mode: Drop
	/// while cards are held, Pickup otherwise, and Normal when alternate is set. When moving, the
	/// starting group is skipped, as are groups on the same row for vertical moves and the same
	/// column for horizontal ones. Only a strictly lower cost replaces the best, so on ties the
	/// earlier slot and the higher card index win. Null means no slot qualified.
	/// </summary>
	private GenClass.CardLocation FindMoveTarget(GenClass.CardLocation from = null, sbyte dx = 0, sbyte dy = 0, bool underPointer = false, bool alternate = false)
        {
		float? bestCost = null;
		GenClass.GroupKind kind;
		if(!alternate)
		{
			if (this.Board.selection.HasCards())
			{
				kind = GenClass.GroupKind.Drop;
			}
			else
			{
				kind = GenClass.GroupKind.Pickup;
			}
		}
		else
		{
			kind = GenClass.GroupKind.Normal;
		}
		GenClass.CardHit[] hits = this.GetLayoutSlots(kind);
		if(hits == null)
		{
			Log2.ReportInternalError(null);
			return null;
		}
		if(hits.Length == 0)
		{
			Log2.Error("No groups.");
			return null;
		}
		GenClass.CardLocation best = null;
		foreach(GenClass.CardHit hit in hits)
		{
			if(from == null || (from.Group != hit.cardGroup || (dx == 0 && dy == 0)))
			{
				bool eligible = true;
				if(from != null && from.Group != null)
				{
					if(dy != 0 && hit.cardGroup.GetPosY() == from.Group.GetPosY())
					{
						eligible = false;
					}
					if(eligible && dx != 0 && hit.cardGroup.GetPosX() == from.Group.GetPosX())
					{
						eligible = false;
					}
				}
				if(eligible)
				{
					if(hit.cardGroup.HasCards())
					{
						int lowestIndex = 0;
						// VertFromTop groups offer only their top card unless the search is under
						// the pointer, where any of their cards may be hit.
						if(!underPointer && hit.cardGroup.GetAlign() == CardsCore.CardGroup.AlignType.VertFromTop)
						{
							lowestIndex = hit.cardGroup.GetNumCards() - 1;
						}
						for(int j = hit.cardGroup.GetNumCards() - 1; j >= lowestIndex; j--)
						{
							CardsCore.Card card = hit.cardGroup.GetCardAt(j);
							float? cost = this.GetCardMoveCost(hit, card, j, dx, dy);
							// A null cost excludes the card. Under the pointer, the card must also
							// contain the pointer, and once the best so far is a showing card,
							// cards that are not showing are skipped.
							if(cost == null || (bestCost != null && !(cost < bestCost)) || (underPointer && !card.HitTestPoint(this.PointerPosition.X, this.PointerPosition.Y)) || (underPointer && best != null && best.Card != null && best.Card.IsShowing() && !card.IsShowing()))
							{
								continue;
							}
							best = new GenClass.CardLocation(hit.fromIndex, hit.pile, hit.cardGroup, hit.toIndex, (short)j);
							bestCost = new float?(cost.Value);
						}
					}
					else
					{
						// Empty groups are costed as a whole and reported with card index -1;
						// under the pointer, their area must contain the pointer.
						float? groupCost = this.GetGroupMoveCost(hit.cardGroup, dx, dy);
						if(groupCost == null || (bestCost != null && !(groupCost < bestCost)))
						{
							continue;
						}
						float areaX;
						float areaY;
						if(underPointer && !hit.cardGroup.HitTestArea(this.PointerPosition.X, this.PointerPosition.Y, 0f, 0f, out areaX, out areaY, false))
						{
							continue;
						}
						best = new GenClass.CardLocation(hit.fromIndex, hit.pile, hit.cardGroup, hit.toIndex, -1);
						bestCost = new float?(groupCost.Value);
					}
				}
			}
		}
		return best;
	}
  }
}
