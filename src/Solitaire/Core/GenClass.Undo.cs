/*
 * Copies the undo history and current undo position into and out of a save-file record, and checks
 * or restores card groups after a load. Saving wraps each history entry in a new GenUndoDetails.
 * Loading replaces the history with the saved entries, but only when more than one entry was
 * saved. The group checks log an error and empty a group that holds an invalid card.
 */
namespace Solitaire.Core
{
	public partial class GenClass
	{
		private void SaveUndoData(GenSaveFileUndoData bw)
		{
			if (bw == null)
			{
				App.Log2.ReportIncorrectParameters(null);
				return;
			}
			bw.UndoList = new GenUndoDetails[undoHistory.Count];
			for (int bx = 0; bx < undoHistory.Count; bx++)
			{
				bw.UndoList[bx] = new GenUndoDetails(undoHistory[bx]);
			}
			bw.CurrentUndo = currentUndoIndex;
		}

		private void LoadUndoData(GenSaveFileUndoData bw)
		{
			if (bw == null)
			{
				App.Log2.ReportIncorrectParameters(null);
				return;
			}

			if (bw.UndoList == null)
			{
				App.Log2.Error("No undo list.");
				return;
			}
			if (bw.UndoList.Length == 0)
			{
				App.Log2.Error("Empty undo list.");
				return;
			}
			// A single saved entry returns here, so the existing history and undo index stay as
			// they were.
			if (bw.UndoList.Length == 1)
			{
				return;
			}

			undoHistory = new System.Collections.Generic.List<GenUndoDetails>();

			foreach(GenUndoDetails detials in bw.UndoList)
			{
				undoHistory.Add(detials);
			}

			currentUndoIndex = bw.CurrentUndo;
		}

		public bool ValidateGroup(CardsCore.CardGroup bw, bool bx)
		{
			if (bw == null)
			{
				App.Log2.Error("No group");
				return false;
			}
			// The count must lie between zero and the group's checked maximum before any card is
			// read.
			if (bw.State.NumCards < 0 || bw.State.NumCards > bw.GetMaxCardsChecked())
			{
				App.Log2.Error("Invalid num cards " + bw.State.NumCards.ToString());
				return false;
			}
			if (bx)
			{
				// With bx set, the first card with a negative suit or rank, or a fixed Z at or
				// below -100, empties the group, lays it out again and fails the check.
				for (int by = 0; by < bw.State.NumCards; by++)
				{
					if (bw.GetCardAt(by).Suit2 < 0 || bw.GetCardAt(by).Rank2 < 0 || (double)bw.GetCardAt(by).FixedPos2.Z <= -100.0)
					{
						App.Log2.Error("Invalid card " + by.ToString());
						bw.State.NumCards = 0;
						bw.RefreshAndLayout(true);
						return false;
					}
				}
			}
			bw.RefreshAndLayout(true);
			bw.LayoutCards();
			return true;
		}

		public bool ValidateFacedGroup(CardsCore.CardFacedBasicGroup bw, bool bx)
		{
			if (bw == null)
			{
				App.Log2.Error("No group");
				return false;
			}
			if (bx)
			{
				for (int by = 0; by < bw.Length; by++)
				{
					if (bw.GetCard(by).Suit < 0 || bw.GetCard(by).Rank < 0)
					{
						App.Log2.Error("Invalid card " + by.ToString());
						bw.Clear();
						return false;
					}
				}
			}
			return true;
		}

		public bool RestoreGroupState(GenUndoDetails bw, CardsCore.CardGroup bx, in GenUndoCardGroup u, int by)
		{
			if (bx == null)
			{
				App.Log2.ReportIncorrectParameters(null);
				return false;
			}
			// The saved maximum, count and position go into the state first; a positive MaxCards
			// then goes through SetMaxCards, otherwise the counters are reset.
			bx.State.MaxCards = u.MaxCards;
			bx.State.NumCards = u.NumCards;
			bx.State.Pos = (Microsoft.Xna.Framework.Vector3)u.Pos;
			if (u.MaxCards > 0)
			{
				bx.SetMaxCards(u.MaxCards);
			}
			else
			{
				bx.ResetCounters();
			}
			return true;
		}

		public bool IsDirty()
		{
			// Always reports the game as unchanged.
			return false;
		}

	}
}
