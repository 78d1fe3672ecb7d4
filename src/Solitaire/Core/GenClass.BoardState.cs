/*
 * Keeps the solitaire engine's board state in memory: it clears, detaches and copies GameState
 * objects between the live Board and the other states, and checks that the board still holds every
 * card it should. CopyState can first wipe the destination with ClearState. It then copies the
 * scalar fields and each card group and pile collection, optionally asking the card loader to
 * assign layout space, and finally relinks piles when the target is Board. ValidateCardCounts
 * checks card totals and per-card counts against the deck size in Board.vars, and ValidateOrQuit
 * ends the game when that check fails. The nested types hold game metadata, card locations, deals,
 * and protobuf save and undo records.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using ProtoBuf;
using App;
using Hud;

namespace Solitaire.Core
{
#pragma warning disable IDE1006 // Naming Styles

	public partial class GenClass
	{
		private static int[] UnsetSlots = new int[] { -1, -1, -1 };

		/// <summary>
		/// Reports whether the current variant's game entry can be played. It checks the variant
		/// index, then that the entry exists, then that it has a file name, logging the first
		/// failure and returning false. Only when all three pass does it return the entry's own
		/// IsReady flag.
		/// </summary>
		public bool IsCurrentGameReady()
		{
			if (variant < 0 || variant > GameCount) {
				Log2.Error("Invalid game num " + variant + " (" + GameCount + ")");
				return false;
			}
			if (games[variant] == null) {
				Log2.Error("Games are not setup.");
				return false;
			}
			if (StringExtensions.IsNullOrEmpty(games[variant].FileName)) {
				Log2.Error("Filename not setup for game num " + variant + " (" + GameCount + ")");
				return false;
			}
			return games[variant].IsReady;
		}

		/// <summary>
		/// Returns how many reserve groups a save should cover, using ti when it is given and the
		/// live Board otherwise. A positive ReservesNumGroupsForSave is clamped between the current
		/// group count and the collection's capacity, and reaching either bound reports an internal
		/// error. For example, with count 3 and capacity 8, a saved value of 5 returns 5, a value
		/// of 2 returns 3 and a value of 10 returns 8. A value of zero or less falls back to the
		/// current count.
		/// </summary>
		public int ClampReservedGroups(GameState ti = null)
		{
			if (ti != null) {
				if (ti.vars.ReservesNumGroupsForSave > 0) {
					if (ti.vars.ReservesNumGroupsForSave < ti.reserves.GetCount()) {
						Log2.ReportInternalError(null);
						return ti.reserves.GetCount();
					}
					if (ti.vars.ReservesNumGroupsForSave > ti.reserves.GetCapacity()) {
						Log2.ReportInternalError(null);
						return ti.reserves.GetCapacity();
					}
					return ti.vars.ReservesNumGroupsForSave;
				}
				return ti.reserves.GetCount();
			}
			//
			if (Board.vars.ReservesNumGroupsForSave > 0) {
				if (Board.vars.ReservesNumGroupsForSave < Board.reserves.GetCount()) {
					Log2.ReportInternalError(null);
					return Board.reserves.GetCount();
				}
				if (Board.vars.ReservesNumGroupsForSave > Board.reserves.GetCapacity()) {
					Log2.ReportInternalError(null);
					return Board.reserves.GetCapacity();
				}
				return Board.vars.ReservesNumGroupsForSave;
			}
			return Board.reserves.GetCount();
		}

		/// <summary>
		/// Returns a state to empty. The rule groups are emptied, every pile collection and the
		/// deal are reset, the picked-up selection is dropped, and the timing, flags and vars go
		/// back to defaults. A null state is logged and ignored.
		/// </summary>
		public void ClearState(GameState ti)
		{
			if (ti == null) {
				Log2.Error("Invalid parameter.");
				return;
			}
			ti.ruleSet.ClearGroup(true);
			ti.rules.ClearGroup(true);
			//
			ti.reserves.Reset();
			ti.foundations.Reset();
			ti.tableaus.Reset();
			ti.fans.Reset();
			ti.cells.Reset();
			//
			ti.deal.Reset();
			ti.selection.ClearPickedUp();
			//
			ti.animationTime = 0f;
			ti.isDealing = false;
			ti.isPaused = false;
			ti.vars = default(GenVars);
		}

		/// <summary>
		/// Unlike ClearState, this leaves pile structure and vars alone. It resets the rule group
		/// counters, refreshes the groups in every pile collection, empties only the deal's card
		/// list and resets the selection group's counters.
		/// </summary>
		public void DetachState(GameState ti)
		{
			if (ti == null) {
				Log2.Error("Invalid parameter.");
				return;
			}
			ti.ruleSet.ResetCounters();
			ti.rules.ResetCounters();
			//
			ti.reserves.RefreshGroups();
			ti.foundations.RefreshGroups();
			ti.tableaus.RefreshGroups();
			ti.fans.RefreshGroups();
			ti.cells.RefreshGroups();
			//
			ti.deal.Cards.Clear();
			ti.selection.cardGroup.ResetCounters();
		}

		/// <summary>
		/// Copies src into dest: the scalar fields, both rule groups, the five pile collections,
		/// the selection and the deal. With doClear set, dest is cleared first, so nothing from its
		/// earlier contents survives into the copy. With ca set, each copied group gets layout
		/// space from the card loader. Returns false only when either state is null.
		/// </summary>
		public bool CopyState(GameState dest, in GameState src, bool ca = true, bool doClear = true)
		{
			if (src == null || dest == null) {
				Log2.ReportIncorrectParameters(null);
				return false;
			}
			//
			if (doClear) {
				ClearState(dest);
			}
			//
			dest.animationTime = src.animationTime;
			dest.isDealing = src.isDealing;
			dest.isPaused = src.isPaused;
			dest.vars = src.vars;
			//
			bool isFromInit = true;
			if (ClampReservedGroups() > 0) {
				isFromInit = false;
			}
			//
			CardsCore.CardGroup srcGroup = src.ruleSet;
			CopyGroup(dest.ruleSet, in srcGroup, ca);
			srcGroup = src.rules;
			CopyGroup(dest.rules, in srcGroup, ca);
			//
			CopyPileCards(dest.reserves, in src.reserves, isFromInit, ca);
			CopyPileCards(dest.foundations, in src.foundations, true, ca);
			CopyPileCards(dest.tableaus, in src.tableaus, true, ca);
			CopyPileCards(dest.fans, in src.fans, true, ca);
			CopyPileCards(dest.cells, in src.cells, true, ca);
			//
			CopyReserveState(dest.selection, in src.selection, ca);
			CopyDeal(dest.deal, in src.deal);
			// The cast to object forces a reference comparison, so piles are relinked only when
			// the copy target is the live Board object itself.
			if ((object)dest == (object)Board) {
				RelinkPiles();
			}
			return true;
		}

		/// <summary>
		/// Copies only the timing, flag and vars fields. Card groups and piles in ti are left as
		/// they were.
		/// </summary>
		public bool CopyBasicState(GameState ti, GameState oi)
		{
			if (oi == null || ti == null) {
				Log2.ReportIncorrectParameters(null);
				return false;
			}
			//
			ti.animationTime = oi.animationTime;
			ti.isDealing = oi.isDealing;
			ti.isPaused = oi.isPaused;
			ti.vars = oi.vars;
			return true;
		}

		/// <summary>
		/// Copies one pile collection with CopyFrom, passing popCalc through. When ca is set, it
		/// then walks dest's groups and requests layout space for each one. This runs after the
		/// copy so it acts on the groups as they were copied.
		/// </summary>
		public void CopyPileCards(CardGroupCollection dest, in CardGroupCollection src, bool popCalc, bool ca)
		{
			if (dest == null || src == null) {
				Log2.ReportIncorrectParameters(null);
				return;
			}
			dest.CopyFrom(src, popCalc, true, true, true, true);
			if (ca) {
				foreach (CardsCore.CardGroup group in dest.groups) {
					gameHost.GetCardLoader().AssignGroupSpace(group, false);
				}
			}
		}

		/// <summary>
		/// Copies one card group in place and, when ca is set, requests layout space for it from
		/// the card loader.
		/// </summary>
		public void CopyGroup(CardsCore.CardGroup dest, in CardsCore.CardGroup src, bool ca)
		{
			if (dest == null || src == null) {
				Log2.ReportIncorrectParameters(null);
				return;
			}
			dest.Copy(src, true, true, true, true);
			if (ca) {
				gameHost.GetCardLoader().AssignGroupSpace(dest, false);
			}
		}

		/// <summary>
		/// Copies the selection's origin, its picked-up data and its card group. When ca is set,
		/// the copied group is given layout space like the piles are.
		/// </summary>
		public void CopyReserveState(AutoPlayState dest, in AutoPlayState src, bool ca)
		{
			if (dest == null || src == null) {
				Log2.ReportIncorrectParameters(null);
				return;
			}
			dest.fromWhere = src.fromWhere;
			dest.pickedUp.CopyFrom(src.pickedUp);
			dest.cardGroup.Copy(src.cardGroup, true, true, true, true);
			if (ca) {
				gameHost.GetCardLoader().AssignGroupSpace(dest.cardGroup, false);
			}
		}

		public void CopyDeal(Deal dest, in Deal src)
		{
			if (dest == null || src == null) {
				Log2.ReportIncorrectParameters(null);
				return;
			}
			dest.CopyFrom(src);
		}

		/// <summary>
		/// Runs ValidateCardCounts and returns its result unless the check failed and question is
		/// true. In that case it returns to the menu, exits the running game, shows the player a
		/// message and returns false. The message is queued after the exit, so the player sees it
		/// outside the game.
		/// </summary>
		public bool ValidateOrQuit(string tli, bool question = false)
		{
			bool ret = ValidateCardCounts(tli);
			if (ret || !question) {
				return ret;
			}
			gameHost.GetDialogs().ReturnToMenu(MenuController.ReturnReason.Closed);
			gameHost.GetGame().Exit();
			eventDispatcher.ShowMessage("SORRY!", "Due to an internal problem (cards missing) your game had to be quit.\n\nPlease start a new game.");
			return false;
		}

		/// <summary>
		/// Checks that the live board holds the right cards. It requires Board.isDealing to be set
		/// and ValidateBoardState to pass. TotalCards must be 52, 104 or 156, which sets expCount
		/// to 1, 2 or 3. The sum of cards across all groups must equal TotalCards or the
		/// per-variant default. When the deal holds no cards, every one of the 52 card identities
		/// must then appear exactly expCount times. Each failure is logged with the tli tag.
		/// </summary>
		public bool ValidateCardCounts(string tli)
		{
			if (!Board.isDealing) {
				Log2.Error("No init.");
				return false;
			}

			int expCount;
			int i, j;
			sbyte k;
			byte[] cc = new byte[52];

			if (!ValidateBoardState()) {
				Log2.Error("[" + tli + "] Not Ok");
				return false;
			}
			if (Board.vars.TotalCards == 52) {
				expCount = 1;
			} else if (Board.vars.TotalCards == 104) {
				expCount = 2;
			} else if (Board.vars.TotalCards == 156) {
				expCount = 3;
			} else {
				Log2.Error("[" + tli + "] Total Cards: " + Board.vars.TotalCards);
				return false;
			}
			//
			int countCards = 0;
			countCards += Board.ruleSet.State.NumCards;
			countCards += Board.rules.State.NumCards;
			countCards += Board.selection.cardGroup.State.NumCards;
			//
			for (i = 0; i < Board.cells.GetCount(); i++) {
				countCards += Board.cells.GetGroup(i).State.NumCards;
			}
			for (i = 0; i < Board.fans.GetCount(); i++) {
				countCards += Board.fans.GetGroup(i).State.NumCards;
			}
			for (i = 0; i < Board.tableaus.GetCount(); i++) {
				countCards += Board.tableaus.GetGroup(i).State.NumCards;
			}
			for (i = 0; i < Board.foundations.GetCount(); i++) {
				countCards += Board.foundations.GetGroup(i).State.NumCards;
			}
			for (i = 0; i < Board.reserves.GetCount(); i++) {
				countCards += Board.reserves.GetGroup(i).State.NumCards;
			}
			//
			int defNumCards = Board.vars.TotalCards;
			if (variant == HalfDeckGameNum) {
				defNumCards = 26;
			}
			if (variant == FullDeckGameNum) {
				defNumCards = 52;
			}
			//
			if (countCards != Board.vars.TotalCards && countCards != defNumCards) {
				Log2.Error("[" + tli + "] Total Cards Present " + countCards + " != " + defNumCards + ".");
				return false;
			}
			//
			// Now make sure each card appears the expected number of times
			//
			if (Board.deal.Cards.Length == 0) {
				for (i = 0; i < 52; i++) {
					cc[i] = 0;
				}
				for (j = 0; j < Board.ruleSet.State.NumCards; j++) {
					// Each card maps to slot suitIndex * KingRank + rankIndex - 1, so each suit
					// takes a run of KingRank slots and ranks are 1-based. This relies on the
					// product of suits and KingRank fitting within the 52-entry array.
					cc[Board.ruleSet.GetCardAt(j).GetSuitIndex() * KingRank + Board.ruleSet.GetCardAt(j).GetRankIndex() - 1]++;
				}
				for (j = 0; j < Board.rules.State.NumCards; j++) {
					cc[Board.rules.GetCardAt(j).GetSuitIndex() * KingRank + Board.rules.GetCardAt(j).GetRankIndex() - 1]++;
				}
				for (j = 0; j < Board.selection.cardGroup.State.NumCards; j++) {
					cc[Board.selection.cardGroup.GetCardAt(j).GetSuitIndex() * KingRank + Board.selection.cardGroup.GetCardAt(j).GetRankIndex() - 1]++;
				}
				for (i = 0; i < Board.cells.GetCount(); i++) {
					for (j = 0; j < Board.cells.GetGroup(i).State.NumCards; j++) {
						cc[Board.cells.GetGroup(i).GetCardAt(j).GetSuitIndex() * KingRank + Board.cells.GetGroup(i).GetCardAt(j).GetRankIndex() - 1]++;
					}
				}
				for (i = 0; i < Board.fans.GetCount(); i++) {
					for (j = 0; j < Board.fans.GetGroup(i).State.NumCards; j++) {
						cc[Board.fans.GetGroup(i).GetCardAt(j).GetSuitIndex() * KingRank + Board.fans.GetGroup(i).GetCardAt(j).GetRankIndex() - 1]++;
					}
				}
				for (i = 0; i < Board.tableaus.GetCount(); i++) {
					for (j = 0; j < Board.tableaus.GetGroup(i).State.NumCards; j++) {
						cc[Board.tableaus.GetGroup(i).GetCardAt(j).GetSuitIndex() * KingRank + Board.tableaus.GetGroup(i).GetCardAt(j).GetRankIndex() - 1]++;
					}
				}
				for (i = 0; i < Board.foundations.GetCount(); i++) {
					for (j = 0; j < Board.foundations.GetGroup(i).State.NumCards; j++) {
						cc[Board.foundations.GetGroup(i).GetCardAt(j).GetSuitIndex() * KingRank + Board.foundations.GetGroup(i).GetCardAt(j).GetRankIndex() - 1]++;
					}
				}
				for (i = 0; i < Board.reserves.GetCount(); i++) {
					for (j = 0; j < Board.reserves.GetGroup(i).State.NumCards; j++) {
						cc[Board.reserves.GetGroup(i).GetCardAt(j).GetSuitIndex() * KingRank + Board.reserves.GetGroup(i).GetCardAt(j).GetRankIndex() - 1]++;
					}
				}
				// k becomes 1 once any card count is wrong. The loop keeps going so every bad slot
				// is logged before the method returns false.
				k = 0;
				for (i = 0; i < 52; i++) {
					if (cc[i] != expCount) {
						var leeway =
							variant == HalfDeckGameNum ||
							variant == FullDeckGameNum;
						var exempt =
							variant == ExemptGame1 ||
							variant == ExemptGame2 ||
							variant == ExemptGame3 ||
							variant == ExemptGame4 ||
							variant == ExemptGame5 ||
							variant == CrazyQueensIndex;
						// The half- and full-deck variants ignore cards that are absent
						// altogether, but still reject a card that appears with the wrong non-zero
						// count.
						if (leeway && cc[i] == 0) {
							continue;
						}
						// For exempt variants a wrong count is neither logged nor counted as a
						// failure, so they always pass this stage.
						if (!exempt) {
							Log2.Error("[" + tli + "] Card " + i + ": " + cc[i]);
							k = 1;
						}
					}
				}
				if (k != 0) {
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Turns a numeric place code into readable text. The base code of each band names the
		/// area, and codes just above it add a number. For example, 203 on a board with at least
		/// four tableaus gives "Tableau 3". With pos 4 the result is "Tableau 3:4". Codes 400, 500
		/// and 600 give "Deck", "Waste" and "Reserve". Numbered codes are accepted only below base
		/// plus the current group count. Any other code gives "Unknown (code)".
		/// </summary>
		public string GetPlaceName(int loc, int pos = -1)
		{
			string r = null;
			if (loc == FoundationBase) {
				r = "Foundation";
			} else if (loc > FoundationBase && loc < FoundationBase + Board.foundations.GetCount()) {
				r = "Foundation " + (loc - FoundationBase);
			} else if (loc == 100) {
				r = "Cell";
			} else if (loc > 100 && loc < 100 + Board.cells.GetCount()) {
				r = "Cell " + (loc - 100);
			} else if (loc == 200) {
				r = "Tableau";
			} else if (loc > 200 && loc < 200 + Board.tableaus.GetCount()) {
				r = "Tableau " + (loc - 200);
			} else if (loc == 300) {
				r = "Fan";
			} else if (loc > 300 && loc < 300 + Board.fans.GetCount()) {
				r = "Fan " + (loc - 300);
			} else if (loc == 400) {
				r = "Deck";
			} else if (loc == 500) {
				r = "Waste";
			} else if (loc == 600) {
				r = "Reserve";
			} else if (loc > 600 && loc < 600 + Board.reserves.GetCount()) {
				r = "Reserve " + (loc - 600);
			}
			if (StringExtensions.IsNullOrEmpty(r)) {
				r = "Unknown (" + loc + ")";
			}
			if (pos >= 0) {
				r = r + ":" + pos;
			}
			return r;
		}

		/// <summary>
		/// Same formatting for the GenPlace enum. A null place gives "Unset", and an enum value
		/// that is not listed gives "Unknown (...)". A non-negative pos is added after a colon.
		/// </summary>
		public string FormatPlace(GenPlace? loc, int pos = -1)
		{
			string r;
			if (!loc.HasValue) {
				r = "Unset";
			} else {
				switch (loc.Value) {
				case GenPlace.Foundation:
					r = "Foundation";
					break;
				case GenPlace.Cell:
					r = "Cell";
					break;
				case GenPlace.Tableau:
					r = "Tableau";
					break;
				case GenPlace.Fan:
					r = "Fan";
					break;
				case GenPlace.Deck:
					r = "Deck";
					break;
				case GenPlace.Waste:
					r = "Waste";
					break;
				case GenPlace.Reserve:
					r = "Reserve";
					break;
				default:
					r = "Unknown (" + loc + ")";
					break;
				}
			}
			if (pos >= 0) {
				r = r + ":" + pos;
			}
			return r;
		}

		/// <summary>
		/// Clears the live, backup and saved boards and the reserve selection group, marks that no
		/// variant is selected by setting it to -1, then calls Nothing and clears the move history.
		/// </summary>
		public void ResetAllStates()
		{
			ClearState(Board);
			ClearState(BackupState);
			ClearState(SavedBoard);
			ReserveState.cardGroup.ClearGroup(true);
			variant = -1;
			Nothing();
			ClearMoveHistory();
		}

		/// <summary>
		/// A stored ongoing game matches only when both its game code and its shuffle seed equal
		/// the current game's.
		/// </summary>
		private bool GameStillAvailable(OngoingGame ongoingInfo)
		{
			return ongoingInfo.GameCode == GetCurrentGameCode() && ongoingInfo.GameSeed == Board.vars.ShuffleSeed;
		}

		private class DealRowPattern
		{
			public byte[] Bytes;
		}

		private class DealLayoutTable
		{
			public DealRowPattern[] Blobs;
		}

		[Obfuscation]
		public class OngoingGames
		{
			public float					Version;
			public List<GenClass.OngoingGame>	Games;
		}

		[Obfuscation]
		public class OngoingGame
		{
			public GenClass.GameCode	GameCode;
			public uint						GameSeed;
		}

		public class RuleEntry
		{
			public string Name;
			public int Index;
			public string Label;
			public string[] Tags;

			/// <summary>
			/// Tags starts as an empty array, so an entry built here never has a null Tags field.
			/// </summary>
			public RuleEntry(string name, int index, string label)
			{
				Name = name;
				Index = index;
				Label = label;
				Tags = new string[0];
			}
		}

		public class GameInfo
		{
			public string Title;
			public string Path;
			public List<RuleEntry> Entries = new List<RuleEntry>();
		}

		public class FullGameInfo
		{
			public FullGameInfo() { }
			/// <summary>
			/// Builds a game description from flat arguments. Each sbyte flag becomes true only
			/// when it is greater than zero, so 0 and negative values both mean false. Rule0 to
			/// Rule9 fill Rules slots 0 to 9. Rule10 to Rule15 go to the slots indexed by the named
			/// constants FoundationBase, AlternateFoundationRule, ColumnCount2, KingRank,
			/// CallbackCode and DropAnchorPile.
			/// </summary>
			public FullGameInfo(
				string FileName, GameCode Code, StartAction Variant, short ReserveCount, short FoundationCount,
				short TableauCount, short FanCount, sbyte SuitFlag0, sbyte SuitFlag1, sbyte SuitFlag2, sbyte SuitFlag3,
				sbyte RandomDeal, sbyte IsReady,
				short Rule0 = 0, short Rule1 = 0, short Rule2 = 0, short Rule3 = 0,
				short Rule4 = 0, short Rule5 = 0, short Rule6 = 0, short Rule7 = 0,
				short Rule8 = 0, short Rule9 = 0, short Rule10 = 0, short Rule11 = 0,
				short Rule12 = 0, short Rule13 = 0, short Rule14 = 0, short Rule15 = 0)
			{
				this.FileName = FileName;
				this.Code = Code;
				this.Variant = Variant;
				this.ReserveCount = ReserveCount;
				this.FoundationCount = FoundationCount;
				this.TableauCount = TableauCount;
				this.FanCount = FanCount;
				SuitFlags[0] = SuitFlag0 > 0;
				SuitFlags[1] = SuitFlag1 > 0;
				SuitFlags[2] = SuitFlag2 > 0;
				SuitFlags[3] = SuitFlag3 > 0;
				this.RandomDeal = RandomDeal > 0;
				this.IsReady = IsReady > 0;
				Rules[0] = Rule0;
				Rules[1] = Rule1;
				Rules[2] = Rule2;
				Rules[3] = Rule3;
				Rules[4] = Rule4;
				Rules[5] = Rule5;
				Rules[6] = Rule6;
				Rules[7] = Rule7;
				Rules[8] = Rule8;
				Rules[9] = Rule9;
				Rules[FoundationBase] = Rule10;
				Rules[AlternateFoundationRule] = Rule11;
				Rules[ColumnCount2] = Rule12;
				Rules[KingRank] = Rule13;
				Rules[CallbackCode] = Rule14;
				Rules[DropAnchorPile] = Rule15;
			}
			public string FileName;
			public GameCode Code;
			public StartAction Variant;
			public short ReserveCount;
			public short FoundationCount;
			public short TableauCount;
			public short FanCount;
			public bool RandomDeal;
			public bool IsReady;
			public bool[] SuitFlags = new bool[4];
			public short[] Rules = new short[16];
			/// <summary>
			/// After the member-wise copy, it rebuilds SuitFlags and Rules as new arrays filled
			/// element by element. This way the instance never ends up holding gg's array objects.
			/// A null array in gg is replaced by a zeroed default of 4 flags or 16 rules.
			/// </summary>
			internal void CopyFrom(in FullGameInfo gg)
			{
				ObjectCopier.CopyMembersFrom<FullGameInfo>(this, gg);
				if (gg.SuitFlags != null) {
					SuitFlags = new bool[gg.SuitFlags.Length];
					for (int i = 0; i < gg.SuitFlags.Length; i++) {
						SuitFlags[i] = gg.SuitFlags[i];
					}
				} else {
					SuitFlags = new bool[4];
				}
				if (gg.Rules != null) {
					Rules = new short[gg.Rules.Length];
					for (int i = 0; i < gg.Rules.Length; i++) {
						Rules[i] = gg.Rules[i];
					}
				} else {
					Rules = new short[16];
				}
			}
		}

		private class CardLocation
		{
			public short Place2;
			public CardGroupCollection Pile;
			public CardsCore.CardGroup Group;
			public short GroupIndex;
			public short CardIndex;
			public CardsCore.Card Card;
			/// <summary>
			/// Records where a card sits and checks each part in order. A group index outside the
			/// pile clears the pile, the group and the index. A group that is not the same object
			/// as the pile's group at that index clears them too. A card index with no group, or
			/// one at or past the group's card count, becomes -1. Card is fetched only when a valid
			/// card index remains, and stays null otherwise.
			/// </summary>
			public CardLocation(short place, CardGroupCollection pile, CardsCore.CardGroup group, short groupIndex, short cardIndex)
			{
				Place2 = place;
				Pile = pile;
				Group = group;
				GroupIndex = groupIndex;
				CardIndex = cardIndex;
				if (Pile != null) {
					if (GroupIndex < 0 || GroupIndex >= Pile.GetCount()) {
						Log2.Error(string.Format("Bad group num {0}.", GroupIndex));
						Pile = null;
						Group = null;
						GroupIndex = -1;
					}
				}
				if (Pile != null && (object)Group != (object)Pile.GetGroup(GroupIndex)) {
					Log2.Error("Bad group.");
					Pile = null;
					Group = null;
					GroupIndex = -1;
				}
				if (Group == null && CardIndex >= 0) {
					Log2.Error("No group.");
					CardIndex = -1;
				}
				if (Group != null && CardIndex >= 0 && CardIndex >= Group.GetNumCards()) {
					Log2.Error(string.Format("Bad card num {0}.", CardIndex));
					CardIndex = -1;
				}
				if (CardIndex >= 0) {
					Card = Group.GetCardSafe(CardIndex);
				}
			}
			/// <summary>
			/// Prints place, group index and card index, then the group, and adds the card only
			/// when one was resolved.
			/// </summary>
			public override string ToString()
			{
				if (Card != null) {
					return string.Format("{0}:{1}:{2} {3}:{4}", Place2, GroupIndex, CardIndex, Group, Card);
				} else {
					return string.Format("{0}:{1}:{2} {3}", Place2, GroupIndex, CardIndex, Group);
				}
			}
		}

		public class FastMoveVars
		{
			public CardsCore.CardGroup Group;
			public short Start;
			public short Count;
		}

		public class PileSnapshot
		{
			public CardsCore.CardGroup Group;
			public short Index;
			public short Flags;
		}

		/// <summary>
		/// Top-level save record. Its protobuf field numbers must stay fixed, or saves written
		/// earlier will no longer load their fields correctly.
		/// </summary>
		[ProtoContract]
		[Obfuscation]
		private class GenSaveFileData
		{
			[ProtoMember(1)]
			public float FileVersion;

			[ProtoMember(2)]
			public GenClass.GenCompact GenCompact;

			[ProtoMember(3)]
			public GenClass.GenSaveFileUndoData UndoData;
		}

		[ProtoContract]
		[Obfuscation(ApplyToMembers = false)]
		public class GenSaveFileUndoData
		{
			[Obfuscation]
			[ProtoMember(1)]
			public GenClass.GenUndoDetails[] UndoList;

			[Obfuscation]
			[ProtoMember(2)]
			public int CurrentUndo;

			/// <summary>
			/// Deep-copies the undo list, building each entry with the GenUndoDetails copy
			/// constructor so no entry is shared with src. A null list stays null, and CurrentUndo
			/// is copied as is.
			/// </summary>
			public void CopyFrom(GenSaveFileUndoData src)
			{
				if (src.UndoList != null) {
					UndoList = new GenClass.GenUndoDetails[src.UndoList.Length];
					for (int i = 0; i < UndoList.Length; i++) {
						UndoList[i] = new GenClass.GenUndoDetails(src.UndoList[i]);
					}
				} else {
					UndoList = null;
				}
				CurrentUndo = src.CurrentUndo;
			}
		}

		public class GenFilePath
		{
			public string Tag;
			public string Text;

			public override string ToString()
			{
				if (StringExtensions.IsNotNullOrEmpty(Tag)) {
					return "[" + Tag + "]" + Text;
				}
				return Text;
			}
		}

		/// <summary>
		/// One card's saved undo data: suit, rank, facing, position and the group and position it
		/// belongs to. It is serialized with protobuf field numbers 1 to 6.
		/// </summary>
		[ProtoContract]
		[Obfuscation(ApplyToMembers = false)]
		public struct GenUndoCard
		{
			[Obfuscation]
			[ProtoMember(1)]
			public sbyte Suit;

			[Obfuscation]
			[ProtoMember(2)]
			public sbyte Rank;

			[Obfuscation]
			[ProtoMember(3)]
			public bool FaceUp;

			[Obfuscation]
			[ProtoMember(4)]
			public Engine.SerializableVector3 Pos;

			[Obfuscation]
			[ProtoMember(5)]
			public short GroupWhere;

			[Obfuscation]
			[ProtoMember(6)]
			public short GroupPos;

			public GenUndoCard(GenClass.GenUndoCard src)
			{
				Suit = src.Suit;
				Rank = src.Rank;
				FaceUp = src.FaceUp;
				Pos = src.Pos;
				GroupWhere = src.GroupWhere;
				GroupPos = src.GroupPos;
			}
		}

		/// <summary>
		/// Saved size and position of one card group in an undo step.
		/// </summary>
		[ProtoContract]
		[Obfuscation(ApplyToMembers = false)]
		public struct GenUndoCardGroup
		{
			[Obfuscation]
			[ProtoMember(1)]
			public short MaxCards;

			[Obfuscation]
			[ProtoMember(2)]
			public short NumCards;

			[Obfuscation]
			[ProtoMember(3)]
			public Engine.SerializableVector3 Pos;

			public GenUndoCardGroup(GenClass.GenUndoCardGroup src) {
				MaxCards = src.MaxCards;
				NumCards = src.NumCards;
				Pos = src.Pos;
			}
		}

		[ProtoContract]
		[Obfuscation(ApplyToMembers = false)]
		public class GenUndoDetails
		{

			public GenUndoDetails() {}


			/// <summary>
			/// Copy constructor that rebuilds every group array and the card array entry by entry.
			/// A null array in src is skipped, so this instance keeps the empty array from its
			/// field initializer, which runs before the constructor body. The copy therefore ends
			/// up with an empty array rather than null.
			/// </summary>
			public GenUndoDetails(GenClass.GenUndoDetails src)
			{
				NumFoundations = src.NumFoundations;
				NumTableaus = src.NumTableaus;
				NumFans = src.NumFans;
				NumReserves = src.NumReserves;
				NumCells = src.NumCells;
				Deck = new GenClass.GenUndoCardGroup(src.Deck);
				Waste = new GenClass.GenUndoCardGroup(src.Waste);
				if (src.Reserves != null) {
					Reserves = new GenClass.GenUndoCardGroup[src.Reserves.Length];
					for (int i = 0; i < Reserves.Length; i++) {
						Reserves[i] = new GenClass.GenUndoCardGroup(src.Reserves[i]);
					}
				}
				if (src.Foundations != null) {
					Foundations = new GenClass.GenUndoCardGroup[src.Foundations.Length];
					for (int i = 0; i < Foundations.Length; i++) {
						Foundations[i] = new GenClass.GenUndoCardGroup(src.Foundations[i]);
					}
				}
				if (src.Tableaus != null) {
					Tableaus = new GenClass.GenUndoCardGroup[src.Tableaus.Length];
					for (int i = 0; i < Tableaus.Length; i++) {
						Tableaus[i] = new GenClass.GenUndoCardGroup(src.Tableaus[i]);
					}
				}
				if (src.Fans != null) {
					Fans = new GenClass.GenUndoCardGroup[src.Fans.Length];
					for (int i = 0; i < Fans.Length; i++) {
						Fans[i] = new GenClass.GenUndoCardGroup(src.Fans[i]);
					}
				}
				if (src.Cells != null) {
					Cells = new GenClass.GenUndoCardGroup[src.Cells.Length];
					for (int i = 0; i < Cells.Length; i++) {
						Cells[i] = new GenClass.GenUndoCardGroup(src.Cells[i]);
					}
				}
				NumPlays = src.NumPlays;
				ThisUndoHasNewFaceUp = src.ThisUndoHasNewFaceUp;
				if (src.Cards != null) {
					Cards = new GenClass.GenUndoCard[src.Cards.Length];
					for (int i = 0; i < Cards.Length; i++) {
						Cards[i] = new GenClass.GenUndoCard(src.Cards[i]);
					}
				}
				CVar1 = src.CVar1;
			}

			[Obfuscation]
			[ProtoMember(1)]
			public short NumFoundations;

			[Obfuscation]
			[ProtoMember(2)]
			public short NumTableaus;

			[Obfuscation]
			[ProtoMember(3)]
			public short NumFans;

			[Obfuscation]
			[ProtoMember(4)]
			public short NumReserves;

			[Obfuscation]
			[ProtoMember(5)]
			public short NumCells;

			[Obfuscation]
			[ProtoMember(6)]
			public GenClass.GenUndoCardGroup Deck;

			[Obfuscation]
			[ProtoMember(7)]
			public GenClass.GenUndoCardGroup Waste;

			[Obfuscation]
			[ProtoMember(8)]
			public GenClass.GenUndoCardGroup[] Reserves = new GenClass.GenUndoCardGroup[0];

			[Obfuscation]
			[ProtoMember(9)]
			public GenClass.GenUndoCardGroup[] Foundations = new GenClass.GenUndoCardGroup[0];

			[Obfuscation]
			[ProtoMember(10)]
			public GenClass.GenUndoCardGroup[] Tableaus = new GenClass.GenUndoCardGroup[0];

			[Obfuscation]
			[ProtoMember(11)]
			public GenClass.GenUndoCardGroup[] Fans = new GenClass.GenUndoCardGroup[0];

			[Obfuscation]
			[ProtoMember(12)]
			public GenClass.GenUndoCardGroup[] Cells = new GenClass.GenUndoCardGroup[0];

			[Obfuscation]
			[ProtoMember(13)]
			public int NumPlays;

			[Obfuscation]
			[ProtoMember(14)]
			public bool ThisUndoHasNewFaceUp;

			[Obfuscation]
			[ProtoMember(15)]
			public GenClass.GenUndoCard[] Cards = new GenClass.GenUndoCard[0];

			[Obfuscation]
			[ProtoMember(16)]
			public sbyte CVar1;
		}

		public class DeckPile : CardsCore.CardGroup
		{
			public DeckPile() : base((CardsCore.Cards)null, (string)null) { }
			public DeckPile(CardsCore.Cards cd) : base(cd, (string)null) { }
			public DeckPile(CardsCore.Cards cd, CardsCore.CardGroup.Compact ci) : base(cd, in ci, (string)null) { }
		}

		public class WastePile : CardsCore.CardGroup
		{
			public WastePile() : base((CardsCore.Cards)null, (string)null) { }
			public WastePile(CardsCore.Cards cd) : base(cd, (string)null) { }
			public WastePile(CardsCore.Cards cd, CardsCore.CardGroup.Compact ci) : base(cd, in ci, (string)null) { }
		}

		/// <summary>
		/// Describes a pending deal: target places, the cards still to deal, the deal type, whether
		/// the first card goes to a foundation, and the speed. The two plain constructors create an
		/// empty card group and a Place array of 156 zeros, the largest TotalCards that
		/// ValidateCardCounts accepts.
		/// </summary>
		[ProtoContract]
		[Obfuscation(ApplyToMembers = false)]
		public class Deal
		{
			[Obfuscation]
			[ProtoMember(1)]
			public int[] Place;

			[Obfuscation]
			[ProtoMember(2)]
			public CardsCore.CardFacedBasicGroup Cards;

			[Obfuscation]
			[ProtoMember(3)]
			public DealType Type;

			[Obfuscation]
			[ProtoMember(4)]
			public bool FirstCardToFoundation;

			[Obfuscation]
			[ProtoMember(5)]
			public float Speed;

			public Deal(CardsCore.Cards cs)
			{
				Cards = new CardsCore.CardFacedBasicGroup(0);
				Place = new int[156];
			}

			public Deal()
			{
				Cards = new CardsCore.CardFacedBasicGroup(0);
				Place = new int[156];
			}

			/// <summary>
			/// Copy constructor that allocates its own Place and card group. If src is null, or has
			/// an empty Place or null Cards, it logs and returns with Place and Cards still null.
			/// </summary>
			public Deal(GenClass.Deal src)
			{
				if (src == null) {
					Log2.ReportIncorrectParameters(null);
					return;
				}
				if (src.Place.Length == 0 || src.Cards == null) {
					Log2.ReportNotSetup(null);
					return;
				}
				Place = new int[src.Place.Length];
				for (int i = 0; i < src.Place.Length; i++) {
					Place[i] = src.Place[i];
				}
				Cards = new CardsCore.CardFacedBasicGroup(src.Cards);
				Type = src.Type;
				FirstCardToFoundation = src.FirstCardToFoundation;
				Speed = src.Speed;
			}

			/// <summary>
			/// Copies src into this deal, reusing the Place array when the lengths match and
			/// copying the cards into the existing group. A null or unset src is logged and leaves
			/// this deal unchanged.
			/// </summary>
			public void CopyFrom(GenClass.Deal src)
			{
				if (src == null) {
					Log2.ReportIncorrectParameters(null);
					return;
				}
				if (src.Place.Length == 0 || src.Cards == null) {
					Log2.ReportNotSetup(null);
					return;
				}
				if (src.Place.Length != Place.Length) {
					Place = new int[src.Place.Length];
				}
				for (int i = 0; i < src.Place.Length; i++) {
					Place[i] = src.Place[i];
				}
				Cards.CopyFrom(src.Cards);
				Type = src.Type;
				FirstCardToFoundation = src.FirstCardToFoundation;
				Speed = src.Speed;
			}

			/// <summary>
			/// Empties the card group and swaps in a new Place array of 156 zeros, whatever length
			/// Place had before.
			/// </summary>
			public void Reset()
			{
				Cards.Clear();
				Place = new int[156];
			}
		}
	}

#pragma warning restore IDE1006 // Naming Styles

}
