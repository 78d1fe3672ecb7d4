using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using App;
using App.Friends;
using CardsCore;
using Hud;
using Microsoft.Xna.Framework;
using Solitaire.Core;
using Xunit;
using Keys = Microsoft.Xna.Framework.Input.Keys;

namespace Solitaire.Tests
{
	/// <summary>
	/// The six variants this edition offers, each dealt from a seed through the GenClass that
	/// GameSession2 made, started as MenuController.StartNewGame starts a seeded game, and played with
	/// the pointer through GameSession2.UpdatePointer and HandleButton (press and release; a click is the quick
	/// move), undone with Ctrl+Z (MenuController.Undo). A won position is laid out one move before the end; the last move is played
	/// the same way, and the win must lock the board, record the play, score it and open the game-over screen.
	/// </summary>
	[Collection("Game")]
	public class RulesTests : IDisposable
	{
		readonly GameHost host;
		readonly GenClass rules;

		public RulesTests(GameHost host)
		{
			this.host = host;
			rules = host.Run(() => (GenClass)typeof(GameSession2).GetMethod("GetGameRules", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(host.Session, null));
		}

		GenClass.GameState Board { get { return rules.Board; } }

		// Back to the main menu the way a player leaves a game (Escape), and ALGP locked again.
		public void Dispose()
		{
			if (host.Run(() => host.Session.GetGameState() == GameSession2.GameState.Playing))
			{
				host.Key(VirtualKey.Escape);
				host.Frames(2);
			}
			if (host.Run(() => host.Session.GetGameState() == GameSession2.GameState.Playing || host.Session.GetWindows(false).GetScreen() != MainMenuScreen2.MainScreen))
				host.Run(() => { host.Session.GetDialogs().ReturnToMenu(MenuController.ReturnReason.Quit); });
			host.Run(() =>
			{
				if ((bool)host.Session.GetExtraData(false).AlgerianPatienceUnlocked)
				{
					host.Session.GetExtraData(false).AlgerianPatienceUnlocked = (Engine.BoolOneByte)false;
					rules.BuildGameList2();
				}
			});
			host.Frames(2);
		}

		// ---- starting and settling ----

		void Start(GenClass.GameCode code, uint seed)
		{
			for (int pass = 0; pass < 2; pass++)
			{
				host.Run(() =>
				{
					rules.BuildGameList2();
					int index = rules.FindGameIndex(code, false);
					Assert.True(index >= 0, code + " is not offered.");
					rules.SelectCode(index);
					host.Session.GetDialogs().StartNewGame(seed);
				});
				Settle();
				// The first play of a game offers the lesson (TutorialManager.TryStart after the deal);
				// a new deal of the same seed, as the player's Ctrl+N, plays it without.
				if (!host.Run(() => Tutorial().IsTutorialActive()))
					break;
			}
			Assert.Equal(code, host.Run(() => rules.GetCurrentGameCode()));
			Assert.False(host.Run(() => Tutorial().IsTutorialActive()));
		}

		TutorialManager Tutorial()
		{
			return (TutorialManager)typeof(GameSession2).GetField("tutorial", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(host.Session);
		}

		// Runs the card animations to their end, then a few frames so the rules' hold timer lapses. A win's
		// animation runs on under the game-over screen: the wait ends once that screen is open.
		void Settle()
		{
			host.Run(() =>
			{
				DateTime until = DateTime.Now.AddSeconds(30);
				while (host.Session.GetGestures().IsBusy() && DateTime.Now < until && !GameOverOpen())
					host.Session.GetGestures().Tick();
			});
			host.Frames(3);
			host.Run(() =>
			{
				DateTime until = DateTime.Now.AddSeconds(30);
				while (host.Session.GetGestures().IsBusy() && DateTime.Now < until && !GameOverOpen())
					host.Session.GetGestures().Tick();
			});
			host.Frames(2);
		}

		bool GameOverOpen() { return host.Session.GetWindows(false).IsOpen() && host.Session.GetWindows(false).GetScreen() == MainMenuScreen2.GameOverScreen; }

		// ---- the pointer ----

		// The window point that the program's own unprojection maps onto the table point p.
		Vector2 WindowPointOf(Vector3 p)
		{
			App.SpriteRenderer renderer = host.Launcher.SceneRenderer;
			Vector2 s = new Vector2(400, 300);
			for (int k = 0; k < 30; k++)
			{
				Vector3 w = default, wx = default, wy = default;
				renderer.UnprojectToWorld(s, p.Z, ref w);
				if (Math.Abs(w.X - p.X) < 1e-3f && Math.Abs(w.Y - p.Y) < 1e-3f)
					break;
				renderer.UnprojectToWorld(s + new Vector2(1, 0), p.Z, ref wx);
				renderer.UnprojectToWorld(s + new Vector2(0, 1), p.Z, ref wy);
				float a = wx.X - w.X, b = wy.X - w.X, c = wx.Y - w.Y, d = wy.Y - w.Y, det = a * d - b * c;
				float ex = p.X - w.X, ey = p.Y - w.Y;
				s += new Vector2((d * ex - b * ey) / det, (a * ey - c * ex) / det);
			}
			return s;
		}

		// Over the visible part of card i of the group (its top strip when a later card covers it),
		// or over the group's place when it is empty or i is -1.
		void PointAt(CardGroup g, int i)
		{
			Vector3 p;
			if (i < 0 || g.State.NumCards == 0)
				p = g.GetPos();
			else
			{
				p = g.GetCardAt(i).ComputeAbsolutePos();
				if (i + 1 < g.State.NumCards)
				{
					Vector3 next = g.GetCardAt(i + 1).ComputeAbsolutePos();
					float h = host.Session.GetCards().GetCardHeight();
					if (Math.Abs(next.Y - p.Y) < h)
						p.Y = (p.Y + next.Y) / 2 + h / 2 - Math.Abs(next.Y - p.Y) / 4;
				}
			}
			host.Session.UpdatePointer(WindowPointOf(p));
		}

		void Click(CardGroup g, int i = -2)
		{
			host.Run(() =>
			{
				PointAt(g, i == -2 ? g.State.NumCards - 1 : i);
				host.Session.HandleButton(0, true, false, false);
				host.Session.HandleButton(0, false, false, false);
			});
			Settle();
		}

		void Drag(CardGroup from, int i, CardGroup to)
		{
			host.Run(() =>
			{
				PointAt(from, i);
				host.Session.HandleButton(0, true, false, false);
			});
			host.Frames(1);
			host.Run(() =>
			{
				PointAt(to, to.State.NumCards - 1);
				host.Session.HandleButton(0, false, false, false);
			});
			Settle();
		}

		// Ctrl+Z undoes (MenuController.HandleCommand -> Undo, as the in-game Undo button), Ctrl+Shift+Z redoes.
		void Undo(bool redo = false)
		{
			var keys = redo ? new[] { Keys.LeftControl, Keys.LeftShift } : new[] { Keys.LeftControl };
			host.Run(() =>
			{
				MethodInfo onKey = typeof(AppGame).GetMethod("OnKey", BindingFlags.NonPublic | BindingFlags.Instance);
				foreach (Keys k in keys)
					onKey.Invoke(host.Launcher, new object[] { k, true, false });
			});
			host.Key(VirtualKey.KeyZ);
			host.Run(() =>
			{
				MethodInfo onKey = typeof(AppGame).GetMethod("OnKey", BindingFlags.NonPublic | BindingFlags.Instance);
				foreach (Keys k in keys)
					onKey.Invoke(host.Launcher, new object[] { k, false, false });
			});
			Settle();
		}

		// ---- the board ----

		IEnumerable<CardGroup> Groups(CardGroupCollection c)
		{
			for (int i = 0; i < c.GetCount(); i++)
				yield return c.GetGroup(i);
		}

		IEnumerable<CardGroup> AllGroups()
		{
			yield return Board.ruleSet;
			yield return Board.rules;
			foreach (CardGroupCollection c in new[] { Board.fans, Board.foundations, Board.reserves, Board.tableaus, Board.cells })
				foreach (CardGroup g in Groups(c))
					yield return g;
		}

		static List<Card> CardsOf(CardGroup g)
		{
			var list = new List<Card>();
			for (int i = 0; i < g.State.NumCards; i++)
				list.Add(g.GetCardAt(i));
			return list;
		}

		static string Show(CardGroup g) { return string.Join(" ", CardsOf(g).Select(c => c.ToString())); }

		string Position()
		{
			return host.Run(() =>
			{
				var sb = new StringBuilder();
				sb.Append("stock ").Append(Show(Board.ruleSet)).Append("\nwaste ").Append(Show(Board.rules)).Append('\n');
				foreach (var named in new[] { ("F", Board.foundations), ("R", Board.reserves), ("T", Board.tableaus), ("Fan", Board.fans), ("C", Board.cells) })
					for (int i = 0; i < named.Item2.GetCount(); i++)
						sb.Append(named.Item1).Append(i).Append(": ").Append(Show(named.Item2.GetGroup(i))).Append('\n');
				return sb.ToString();
			});
		}

		static int Rank(Card c) { return (int)c.Rank2; }

		// Lays a pile out for a won position: cards written as Card.ToString shows them ("Ks", "ah", "Td"), face up.
		void Lay(CardGroup g, params string[] cards)
		{
			g.ClearAllCards();
			foreach (string c in cards)
			{
				var rank = (Cards.Rank)("a23456789TJQK".IndexOf(char.ToUpperInvariant(c[0]) == 'A' ? 'a' : c[0]) + 1);
				var suit = (Cards.Suit)"hsdc".IndexOf(c[1]);
				Assert.True(g.AddNewCard(true, suit, rank, 0, true));
				g.GetCardAt(g.State.NumCards - 1).FaceUp2 = true;
			}
		}

		// Tri-Peaks one click from a win: one card left on the peaks, the others on the waste, the top one
		// next in rank to it.
		void LayOneCardFromATriPeaksWin()
		{
			var R = Board.reserves;
			Card left = R.GetGroup(0).GetCardAt(0);
			List<Card> played = CardsOf(Board.rules).Concat(Groups(Board.fans).Concat(Groups(R)).SelectMany(CardsOf)).Where(c => c != left).ToList();
			Card onTop = played.First(c => Math.Abs(Rank(c) - Rank(left)) == 1 || Math.Abs(Rank(c) - Rank(left)) == 12);
			foreach (CardGroup g in Groups(Board.fans).Concat(Groups(R)))
				Lay(g);
			Lay(R.GetGroup(0), left.ToString().Substring(0, 2));
			Lay(Board.rules, played.Where(c => c != onTop).Append(onTop).Select(c => c.ToString().Substring(0, 2)).ToArray());
			rules.BuildHitCandidates();
		}

		static string[] Run(char suit, int from, int to)
		{
			var list = new List<string>();
			for (int r = from; from >= to ? r >= to : r <= to; r += from >= to ? -1 : 1)
				list.Add("a23456789TJQK"[r - 1] + suit.ToString());
			return list.ToArray();
		}

		// ---- the win ----

		void AssertWon(string position)
		{
			host.Run(() =>
			{
				Assert.True(Board.isPaused, "The win was not detected.\n" + position);
				Assert.Equal(2, Board.vars.AddedToStats);
				int score = host.Session.GetUserOptions(false).GetCurrentGameOptions().GameScore;
				Assert.True(score > 0, "Won with no score.");
				Assert.Equal(score, FlagAccessors.RefValue1(host.Session.GetScoreboard().GetLastScore()));
				// The win sequence ends on the game-over screen.
				Assert.True(GameOverOpen(), "No game-over screen after the win.");
			});
		}

		// Gaps: the 52 cards in four rows of 13, aces taken out (to the reserve), leaving four gaps. A card
		// goes into a gap right of the card one lower in its suit, a two into a gap at a row's start.
		// Rows of two to king in suit win.
		[Fact]
		public void GapsDealsFourRowsWithoutAcesFillsAGapAfterItsPredecessorUndoesAndWinsOnSortedRows()
		{
			Start(GenClass.GameCode.GAPS, 4242u);
			string dealt = Position();
			var T = Board.tableaus;
			host.Run(() =>
			{
				Assert.Equal(52, T.GetCount());
				List<Card> laid = Groups(T).SelectMany(CardsOf).ToList();
				Assert.True(laid.Count == 48 && Groups(T).All(g => g.State.NumCards <= 1), dealt);
				Assert.All(laid, c => Assert.True(c.FaceUp2 && c.Rank2 != Cards.Rank.AceLow, dealt));
				Assert.Equal(new[] { "ac", "ad", "ah", "as" }, CardsOf(Board.reserves.GetGroup(0)).Select(c => c.ToString().Substring(0, 2)).OrderBy(x => x));
				Assert.Equal(52, AllGroups().SelectMany(CardsOf).Select(c => c.ToString().Substring(0, 2)).Distinct().Count());
			});

			// The card one higher than a gap's left neighbour, in its suit, goes into that gap.
			int gap = -1, from = -1;
			host.Run(() =>
			{
				for (int g = 0; g < 52 && from < 0; g++)
				{
					if (g % 13 == 0 || T.GetGroup(g).State.NumCards > 0 || T.GetGroup(g - 1).State.NumCards == 0)
						continue;
					Card left = T.GetGroup(g - 1).GetCardAt(0);
					for (int s = 0; s < 52; s++)
						if (T.GetGroup(s).State.NumCards == 1 && T.GetGroup(s).GetCardAt(0).Suit2 == left.Suit2 && Rank(T.GetGroup(s).GetCardAt(0)) == Rank(left) + 1)
						{ gap = g; from = s; }
				}
			});
			Assert.True(from >= 0, "No move in this deal.\n" + dealt);
			string card = host.Run(() => T.GetGroup(from).GetCardAt(0).ToString());
			Click(T.GetGroup(from));
			string after = Position();
			host.Run(() =>
			{
				Assert.True(T.GetGroup(gap).State.NumCards == 1 && T.GetGroup(gap).GetCardAt(0).ToString() == card, after);
				Assert.True(T.GetGroup(from).State.NumCards == 0, after);
			});

			// A card that fits no gap stays, clicked or dragged into a gap.
			int stuck = host.Run(() => Enumerable.Range(0, 52).First(s => T.GetGroup(s).State.NumCards == 1 && T.GetGroup(s).GetCardAt(0).Rank2 != Cards.Rank.Two
				&& !Enumerable.Range(0, 52).Any(g => g % 13 != 0 && T.GetGroup(g).State.NumCards == 0 && T.GetGroup(g - 1).State.NumCards == 1
					&& T.GetGroup(g - 1).GetCardAt(0).Suit2 == T.GetGroup(s).GetCardAt(0).Suit2 && Rank(T.GetGroup(g - 1).GetCardAt(0)) + 1 == Rank(T.GetGroup(s).GetCardAt(0)))));
			Click(T.GetGroup(stuck));
			Assert.Equal(after, Position());
			Drag(T.GetGroup(stuck), 0, T.GetGroup(from));
			Assert.Equal(after, Position());

			Undo();
			Assert.Equal(dealt, Position());
			Undo(redo: true);
			Assert.Equal(after, Position());
			Undo();
			Assert.Equal(dealt, Position());

			// Every row two to king in its suit but the first row's king, one place too far right.
			host.Run(() =>
			{
				string suits = "hsdc";
				for (int r = 0; r < 4; r++)
				{
					string[] row = Run(suits[r], 2, 13);
					for (int c = 0; c < 13; c++)
						Lay(T.GetGroup(r * 13 + c));
					for (int c = 0; c < 12; c++)
						if (r > 0 || c < 11)
							Lay(T.GetGroup(r * 13 + c), row[c]);
				}
				Lay(T.GetGroup(12), "Kh");
				rules.BuildHitCandidates();
			});
			string last = Position();
			Click(T.GetGroup(12));
			AssertWon(last + "\nafter:\n" + Position());
		}

		// Pyramid: 28 cards face up in a pyramid of seven rows, the last row playable (the reserves), 24 in
		// the stock and waste. Two uncovered cards totalling 13 are removed together, a king alone; the
		// stock turns its top card onto the waste. An empty pyramid wins.
		[Fact]
		public void PyramidDealsSevenRowsRemovesPairsOfThirteenAndKingsUndoesAndWinsOnAnEmptyPyramid()
		{
			Start(GenClass.GameCode.PYRA, 1u);
			string dealt = Position();
			var R = Board.reserves;
			host.Run(() =>
			{
				Assert.Equal(21, Groups(Board.fans).Sum(g => g.State.NumCards));
				Assert.True(R.GetCount() == 7 && Groups(R).All(g => g.State.NumCards == 1), dealt);
				Assert.Equal(24, Board.ruleSet.State.NumCards + Board.rules.State.NumCards);
				Assert.All(Groups(Board.fans).Concat(Groups(R)).SelectMany(CardsOf), c => Assert.True(c.FaceUp2, dealt));
				Assert.Equal(0, Board.foundations.GetGroup(0).State.NumCards);
				Assert.Equal(52, AllGroups().SelectMany(CardsOf).Select(c => c.ToString().Substring(0, 2)).Distinct().Count());
			});

			// Two playable cards of 13 go together; the rest of the pyramid stays.
			int a = -1, b = -1;
			host.Run(() =>
			{
				for (int i = 0; i < 7 && a < 0; i++)
					for (int j = 0; j < 7; j++)
						if (i != j && Rank(R.GetGroup(i).GetCardAt(0)) + Rank(R.GetGroup(j).GetCardAt(0)) == 13)
						{ a = i; b = j; break; }
			});
			Assert.True(a >= 0, "No pair in this deal.\n" + dealt);
			string pair = host.Run(() => Show(R.GetGroup(a)) + " " + Show(R.GetGroup(b)));
			Drag(R.GetGroup(a), 0, R.GetGroup(b));
			string after = Position();
			host.Run(() =>
			{
				Assert.True(R.GetCount() == 5 && Groups(R).All(g => g.State.NumCards == 1), after);
				Assert.Equal(2, Board.foundations.GetGroup(0).State.NumCards);
				Assert.DoesNotContain(pair.Substring(0, 2), Groups(R).Select(Show));
				Assert.Equal(21, Groups(Board.fans).Sum(g => g.State.NumCards));
			});

			// Two that do not make 13 stay.
			int c1 = host.Run(() => Enumerable.Range(0, 5).First(i => Enumerable.Range(0, 5).Any(j => j != i && Rank(R.GetGroup(i).GetCardAt(0)) + Rank(R.GetGroup(j).GetCardAt(0)) != 13 && R.GetGroup(i).GetCardAt(0).Rank2 != Cards.Rank.King)));
			int c2 = host.Run(() => Enumerable.Range(0, 5).First(j => j != c1 && Rank(R.GetGroup(c1).GetCardAt(0)) + Rank(R.GetGroup(j).GetCardAt(0)) != 13));
			Drag(R.GetGroup(c1), 0, R.GetGroup(c2));
			Assert.Equal(after, Position());

			// The stock turns its top card onto the waste.
			string top = host.Run(() => Board.ruleSet.GetTopCard(false).ToString());
			Click(Board.ruleSet);
			host.Run(() => Assert.Equal(top, Board.rules.GetTopCard(false).ToString()));

			Undo();
			Undo();
			Assert.Equal(dealt, Position());

			// All but a pair removed: the pair empties the pyramid.
			host.Run(() =>
			{
				foreach (CardGroup g in Groups(Board.fans).Concat(Groups(R)))
					Lay(g);
				Lay(R.GetGroup(0), "6h");
				Lay(R.GetGroup(1), "7c");
				Lay(Board.ruleSet);
				Lay(Board.rules);
				Lay(Board.foundations.GetGroup(0), Run('s', 1, 13).Concat(Run('d', 1, 13)).Concat(Run('c', 1, 6)).Concat(Run('c', 8, 13)).Concat(Run('h', 1, 5)).Concat(Run('h', 7, 13)).ToArray());
				rules.BuildHitCandidates();
			});
			string last = Position();
			Drag(R.GetGroup(0), 0, R.GetGroup(1));
			AssertWon(last + "\nafter:\n" + Position());
		}

		// F (GenClass.TryDrawStock) with a king on top of Pyramid's stock takes that king alone to the
		// foundation (GenClass.TryAutoMoveKing: place 400 is the stock), and the waste stays as it was.
		[Fact]
		public void PyramidKeyFTakesAKingOnTopOfTheStockToTheFoundation()
		{
			Start(GenClass.GameCode.PYRA, 1u);
			host.Run(() =>
			{
				Lay(Board.ruleSet, "5h", "Kc");
				Lay(Board.rules, "3d");
				rules.BuildHitCandidates();
			});
			var errors = new List<string>();
			Log2.LogHandler onLog = a => { if (a.Level >= Log2.LogLevel2.Error && a.Caller.Contains("TryAutoMoveKing")) lock (errors) errors.Add(a.Message); };
			Log2.Subscribe(onLog);
			try
			{
				host.Key(VirtualKey.KeyF);
				Settle();
			}
			finally { Log2.Unsubscribe(onLog); }
			string after = Position();
			host.Run(() => Assert.True(Show(Board.foundations.GetGroup(0)) == "Kc+" && Show(Board.ruleSet) == "5h+" && Show(Board.rules) == "3d+", after));
			Assert.Empty(errors);
		}

		// Tri-Peaks: three peaks of 28 cards, 18 face down under the 10 face-up cards of the last row, 23 in
		// the stock and one face up on the waste. An uncovered card one rank above or below the waste card
		// goes onto it (king and ace wrap); the stock turns a card onto the waste. Clearing the peaks wins.
		[Fact]
		public void TriPeaksDealsThreePeaksPlaysOneRankAboveOrBelowTheWasteUndoesAndWinsOnClearedPeaks()
		{
			Start(GenClass.GameCode.TRPE, 4242u);
			string dealt = Position();
			var R = Board.reserves;
			host.Run(() =>
			{
				List<Card> covered = Groups(Board.fans).SelectMany(CardsOf).ToList();
				Assert.True(covered.Count == 18 && covered.All(c => !c.FaceUp2), dealt);
				Assert.True(R.GetCount() == 10 && Groups(R).All(g => g.State.NumCards == 1 && g.GetCardAt(0).FaceUp2), dealt);
				Assert.True(Board.ruleSet.State.NumCards == 23 && CardsOf(Board.ruleSet).All(c => !c.FaceUp2), dealt);
				Assert.True(Board.rules.State.NumCards == 1 && Board.rules.GetCardAt(0).FaceUp2, dealt);
				Assert.Equal(52, AllGroups().SelectMany(CardsOf).Select(c => c.ToString().Substring(0, 2)).Distinct().Count());
			});

			Func<Card, Card, bool> next = (x, y) => Math.Abs(Rank(x) - Rank(y)) == 1 || Math.Abs(Rank(x) - Rank(y)) == 12;
			int play = host.Run(() => Enumerable.Range(0, 10).FirstOrDefault(i => next(R.GetGroup(i).GetCardAt(0), Board.rules.GetTopCard(false)), -1));
			Assert.True(play >= 0, "No play in this deal.\n" + dealt);
			string card = host.Run(() => Show(R.GetGroup(play)));
			Click(R.GetGroup(play));
			string after = Position();
			host.Run(() =>
			{
				Assert.True(Board.rules.GetTopCard(false).ToString() == card && Board.rules.State.NumCards == 2, after);
				Assert.Equal(9, Groups(R).Count(g => g.State.NumCards == 1));
			});

			// A card not next in rank to the waste card stays.
			int stuck = host.Run(() => Enumerable.Range(0, R.GetCount()).First(i => R.GetGroup(i).State.NumCards == 1 && !next(R.GetGroup(i).GetCardAt(0), Board.rules.GetTopCard(false))));
			Click(R.GetGroup(stuck));
			Assert.Equal(after, Position());

			string top = host.Run(() => Board.ruleSet.GetTopCard(false).ToString().Substring(0, 2));
			Click(Board.ruleSet);
			string turned = Position();
			host.Run(() => Assert.True(Board.rules.GetTopCard(false).ToString() == top + "+" && Board.ruleSet.State.NumCards == 22, turned));

			Undo();
			Undo();
			Assert.Equal(dealt, Position());

			// One card left on the peaks, the others on the waste, the top one next in rank to it.
			host.Run(LayOneCardFromATriPeaksWin);
			// The game timer rescores the board every tenth of a second of play; the winning move itself locks the board first.
			host.Frames(10);
			string last = Position();
			Click(R.GetGroup(0));
			AssertWon(last + "\nafter:\n" + Position());
		}

		// A game played to its end changes the numbers the statistics panel shows
		// (StatisticsScreen.ApplyData: PlayStats.LoadDayStats and GetPlayTotals for the game): a Tri-Peaks game of
		// ten stock draws (F) lost when a new deal is dealt, then a won one; and the next start's PlayStats reads
		// the same back from the player's file.
		[Fact]
		public void AFinishedGameChangesTheStatistics_AndTheNextStartReadsThemBack()
		{
			Func<PlayStats, (int Played, int Won)> totals = stats => host.Run(() =>
			{
				stats.Flush();
				stats.LoadDayStats();
				object[] args = { rules.variant, -1, 0, 0 };
				typeof(PlayStats).GetMethod("GetPlayTotals", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(stats, args);
				return ((int)args[2], (int)args[3]);
			});
			PlayStats live = host.Run(() => (PlayStats)typeof(GameSession2).GetMethod("GetStatsConverter", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(host.Session, null));
			Start(GenClass.GameCode.TRPE, 4242u);
			var before = totals(live);
			for (int i = 0; i < 10; i++)
			{
				host.Key(VirtualKey.KeyF);
				Settle();
			}
			Assert.Equal(13, host.Run(() => Board.ruleSet.State.NumCards));
			// A new deal (MenuController.StartNewGame, as Ctrl+N) leaves the game lost.
			Start(GenClass.GameCode.TRPE, 4242u);
			Assert.Equal((before.Played + 1, before.Won), totals(live));

			// One card left on the peaks, next in rank to the waste's top card: clicked, the game is won.
			var R = Board.reserves;
			host.Run(LayOneCardFromATriPeaksWin);
			host.Frames(10);
			string last = Position();
			Click(R.GetGroup(0));
			AssertWon(last + "\nafter:\n" + Position());
			Assert.Equal((before.Played + 2, before.Won + 1), totals(live));
			Assert.Equal(totals(live), totals(host.Run(() => new PlayStats(host.Session))));
		}

		// A won game that the time penalty left with no points, after a won game with a new high score: its
		// game-over screen (GameOverScreen.ApplyData) offers no submission left from the game before.
		[Fact]
		public void AWinWithNoPointsAfterAHighScoreOffersNoSubmissionOfTheGameBefore()
		{
			var errors = new List<string>();
			Log2.LogHandler onLog = a => { if (a.Level >= Log2.LogLevel2.Error && a.Caller.Contains("GameOverScreen::Update")) lock (errors) errors.Add(a.Caller + ": " + a.Message); };
			Log2.Subscribe(onLog);
			try
			{
				foreach (bool slow in new[] { false, true })
				{
					Start(GenClass.GameCode.TRPE, 4242u);
					var R = Board.reserves;
					host.Run(() =>
					{
						LayOneCardFromATriPeaksWin();
						if (slow)
						{
							host.Session.GetUserOptions(false).GetCurrentGameOptions().GameTimeDeciSecs = 10000000;
							host.Session.GetTimeTracker().Restore();
						}
					});
					host.Frames(10);
					Click(R.GetGroup(0));
					Assert.True(host.Run(() => GameOverOpen()), "No game-over screen after the win.");
					Assert.Equal(slow, host.Run(() => host.Session.GetUserOptions(false).GetCurrentGameOptions().GameScore) == 0);
					for (int i = 0; i < 400 && !host.Run(() => host.Session.GetTransitions().IsWhiteCanEnd()); i++)
						host.Frames(1);
					host.Frames(10);
					Assert.Equal(!slow, host.Run(() => host.Session.GetWindows(false).IsPopupOn()));
					host.Run(() =>
					{
						if (host.Session.GetWindows(false).IsPopupOn()) host.Session.GetWindows(false).EndPopup(global::Core.MessageWindowManager.PopupResult.None);
						host.Session.GetDialogs().ReturnToMenu(MenuController.ReturnReason.Quit);
					});
					host.Frames(2);
				}
			}
			finally { Log2.Unsubscribe(onLog); }
			Assert.Empty(errors);
		}

		// Twenty: two decks; the four aces and four kings start the eight foundations, twenty piles of one
		// card each. A pile's card goes up in suit onto an ace pile or down in suit onto a king pile, and
		// an emptied pile is filled from the stock. All 104 cards on the foundations win.
		[Fact]
		public void TwentyDealsAcesKingsAndTwentyPilesBuildsInSuitRefillsFromStockUndoesAndWins()
		{
			Start(GenClass.GameCode.TWEN, 4242u);
			string dealt = Position();
			var R = Board.reserves;
			var F = Board.foundations;
			host.Run(() =>
			{
				Assert.True(F.GetCount() == 8 && Groups(F).All(g => g.State.NumCards == 1), dealt);
				Assert.Equal(new[] { "ah", "as", "ad", "ac", "Kh", "Ks", "Kd", "Kc" }, Groups(F).Select(g => g.GetCardAt(0).ToString().Substring(0, 2)));
				Assert.True(R.GetCount() == 20 && Groups(R).All(g => g.State.NumCards == 1 && g.GetCardAt(0).FaceUp2), dealt);
				Assert.Equal(76, Board.ruleSet.State.NumCards);
				Assert.Equal(104, AllGroups().Sum(g => g.State.NumCards));
			});

			// A pile's card goes onto the foundation it continues, and the stock refills the pile.
			int from = -1, to = -1;
			host.Run(() =>
			{
				for (int i = 0; i < 20 && from < 0; i++)
					for (int f = 0; f < 8; f++)
					{
						Card x = R.GetGroup(i).GetCardAt(0), y = F.GetGroup(f).GetTopCard(false);
						if (x.Suit2 == y.Suit2 && Rank(x) == Rank(y) + (f < 4 ? 1 : -1))
						{ from = i; to = f; break; }
					}
			});
			Assert.True(from >= 0, "No play in this deal.\n" + dealt);
			string card = host.Run(() => Show(R.GetGroup(from)));
			string refill = host.Run(() => Board.ruleSet.GetTopCard(false).ToString().Substring(0, 2));
			Drag(R.GetGroup(from), 0, F.GetGroup(to));
			string after = Position();
			host.Run(() =>
			{
				Assert.True(F.GetGroup(to).State.NumCards == 2 && Show(F.GetGroup(to)).EndsWith(card), after);
				Assert.True(R.GetGroup(from).State.NumCards == 1 && R.GetGroup(from).GetCardAt(0).ToString() == refill + "+", after);
				Assert.Equal(75, Board.ruleSet.State.NumCards);
			});

			// A card onto a foundation it does not continue stays.
			int bad = host.Run(() => Enumerable.Range(0, 20).First(i => !(R.GetGroup(i).GetCardAt(0).Suit2 == F.GetGroup(0).GetTopCard(false).Suit2 && Rank(R.GetGroup(i).GetCardAt(0)) == Rank(F.GetGroup(0).GetTopCard(false)) + 1)));
			Drag(R.GetGroup(bad), 0, F.GetGroup(0));
			Assert.Equal(after, Position());

			Undo();
			Assert.Equal(dealt, Position());

			// All on the foundations but the king of hearts.
			host.Run(() =>
			{
				string suits = "hsdc";
				for (int f = 0; f < 8; f++)
					Lay(F.GetGroup(f), f < 4 ? Run(suits[f], 1, f == 0 ? 12 : 13) : Run(suits[f - 4], 13, 1));
				foreach (CardGroup g in Groups(R))
					Lay(g);
				Lay(R.GetGroup(0), "Kh");
				Lay(Board.ruleSet);
				rules.BuildHitCandidates();
			});
			string last = Position();
			Drag(R.GetGroup(0), 0, F.GetGroup(0));
			AssertWon(last + "\nafter:\n" + Position());
		}

		// Scorpion: seven columns of seven, the first four with three cards face down; three stock
		// cards. Build down in suit moving any face-up card with all above it; a column from king to
		// ace in one suit goes to a foundation; all four there wins.
		[Fact]
		public void ScorpionDealsSevenColumnsBuildsDownInSuitUndoesAndWinsOnFourSuits()
		{
			Start(GenClass.GameCode.SCOR, 777u);
			string dealt = Position();
			host.Run(() =>
			{
				Assert.Equal(7, Board.tableaus.GetCount());
				for (int t = 0; t < 7; t++)
				{
					List<Card> col = CardsOf(Board.tableaus.GetGroup(t));
					Assert.Equal(7, col.Count);
					for (int i = 0; i < 7; i++)
						Assert.True(col[i].FaceUp2 == (t >= 4 || i >= 3), "T" + t + " card " + i + " face\n" + dealt);
				}
				Assert.Equal(3, Board.ruleSet.State.NumCards);
				Assert.All(CardsOf(Board.ruleSet), c => Assert.False(c.FaceUp2));
				Assert.All(Groups(Board.foundations), f => Assert.Equal(0, f.State.NumCards));
				Assert.Equal(52, AllGroups().SelectMany(CardsOf).Select(c => c.ToString().Substring(0, 2)).Distinct().Count());
			});

			// A face-up card with the cards above it goes onto the top card one higher in its suit.
			var T = Board.tableaus;
			int from = -1, at = -1, to = -1;
			host.Run(() =>
			{
				for (int j = 0; j < 7 && from < 0; j++)
					for (int i = 0; i < 7 && from < 0; i++)
						for (int k = 0; k < T.GetGroup(i).State.NumCards - 1 && i != j; k++)
						{
							Card x = T.GetGroup(i).GetCardAt(k), y = T.GetGroup(j).GetTopCard(false);
							if (x.FaceUp2 && x.Suit2 == y.Suit2 && Rank(x) == Rank(y) - 1)
							{ from = i; at = k; to = j; break; }
						}
			});
			Assert.True(from >= 0, "No group move in this deal.\n" + dealt);
			int moved = host.Run(() => T.GetGroup(from).State.NumCards - at);
			Drag(T.GetGroup(from), at, T.GetGroup(to));
			string after = Position();
			host.Run(() =>
			{
				Assert.True(T.GetGroup(to).State.NumCards == 7 + moved, "The group was not moved.\n" + after);
				Assert.True(T.GetGroup(from).GetTopCard(false) == null || T.GetGroup(from).GetTopCard(false).FaceUp2, "The uncovered card stays face down.\n" + after);
			});

			// A top card onto a column whose top is not one higher in its suit stays.
			int bad = host.Run(() => Enumerable.Range(0, 7).First(i => i != to && T.GetGroup(i).State.NumCards > 0
				&& !(T.GetGroup(i).GetTopCard(false).Suit2 == T.GetGroup(to).GetTopCard(false).Suit2 && Rank(T.GetGroup(i).GetTopCard(false)) == Rank(T.GetGroup(to).GetTopCard(false)) - 1)));
			Drag(T.GetGroup(bad), host.Run(() => T.GetGroup(bad).State.NumCards - 1), T.GetGroup(to));
			Assert.Equal(after, Position());

			Undo();
			Assert.Equal(dealt, Position());

			// The stock deals its three cards face up onto the first three columns.
			List<Card> stock = host.Run(() => CardsOf(Board.ruleSet).Select(c => new Card(c, true)).ToList());
			Click(Board.ruleSet);
			string dealtOut = Position();
			host.Run(() =>
			{
				Assert.True(Board.ruleSet.State.NumCards == 0, dealtOut);
				for (int t = 0; t < 7; t++)
					Assert.True(T.GetGroup(t).State.NumCards == (t < 3 ? 8 : 7), dealtOut);
				var tops = Enumerable.Range(0, 3).Select(t => T.GetGroup(t).GetTopCard(false)).ToList();
				Assert.All(tops, c => Assert.True(c.FaceUp2, dealtOut));
				Assert.Equal(stock.Select(c => c.ToString().Substring(0, 2)).OrderBy(x => x), tops.Select(c => c.ToString().Substring(0, 2)).OrderBy(x => x));
			});

			// Three suits complete and the fourth one ace short: the ace completes it.
			host.Run(() =>
			{
				Lay(T.GetGroup(0), Run('s', 13, 2));
				Lay(T.GetGroup(1), Run('h', 13, 1));
				Lay(T.GetGroup(2), Run('d', 13, 1));
				Lay(T.GetGroup(3), Run('c', 13, 1));
				Lay(T.GetGroup(4), "as");
				Lay(T.GetGroup(5));
				Lay(T.GetGroup(6));
				Lay(Board.ruleSet);
				rules.BuildHitCandidates();
			});
			string last = Position();
			Drag(T.GetGroup(4), 0, T.GetGroup(0));
			AssertWon(last + "\nafter:\n" + Position());
		}

		// The blocked undo: at the undo level that forbids undoing a turned-up card (General options,
		// OptionsScreen.OnUndoLevelSelected sets Misc.UndoLevel), Ctrl+Z after a move that turned a card up
		// opens the popup (POPU) that says so, and the move stays. The level is put back as found.
		[Fact]
		public void UndoOfAMoveThatTurnedACardUpIsRefusedWithThePopupAtTheNoCheatUndoLevel()
		{
			Start(GenClass.GameCode.SCOR, 777u);
			var T = Board.tableaus;
			sbyte found = host.Run(() => host.Session.GetOptions(false).Misc.UndoLevel);
			try
			{
				host.Run(() =>
				{
					host.Session.GetOptions(false).Misc.UndoLevel = 1;
					for (int t = 0; t < 7; t++)
						Lay(T.GetGroup(t));
					Lay(T.GetGroup(0), "9c", "5h");
					T.GetGroup(0).GetCardAt(0).FaceUp2 = false;
					Lay(T.GetGroup(1), "6h");
					Lay(Board.ruleSet);
					rules.BuildHitCandidates();
					rules.PushUndoState(0, 0, 0); // the laid position is the undo base, as after a move
				});
				Drag(T.GetGroup(0), 1, T.GetGroup(1));
				string after = Position();
				host.Run(() => Assert.True(T.GetGroup(0).GetCardAt(0).FaceUp2 && Show(T.GetGroup(1)) == "6h+ 5h+", after));
				Undo();
				Assert.True(host.Run(() => host.Session.GetWindows(false).IsOpen() && host.Session.GetWindows(false).GetScreen() == MainMenuScreen2.PopupScreen), "No popup for the blocked undo.");
				Assert.Equal(after, Position());
				host.Click(host.Run(() => host.Session.GetScreens(false).GetPopupPanel().OkButton));
				Assert.False(host.Run(() => host.Session.GetWindows(false).IsOpen() && host.Session.GetWindows(false).GetScreen() == MainMenuScreen2.PopupScreen), "The popup stays after OK.");
				Assert.Equal(after, Position());
			}
			finally
			{
				host.Run(() => host.Session.GetOptions(false).Misc.UndoLevel = found);
			}
		}

		// Autoplay: key A (MenuController.ShowTextPopup -> GameScreen.TryChangeAutoplay) steps through the
		// levels Twenty offers; at level 3 a move is followed by GenClass2.TryAutoplay playing the reserve card
		// that now fits the foundation. The level found is put back at the end.
		[Fact]
		public void AutoplayKeyChangesTheLevelAndAutoplayThenPlaysTheNextCardToItsFoundation()
		{
			Start(GenClass.GameCode.TWEN, 4242u);
			Func<int> level = () => host.Run(() => (int)host.Session.GetUserOptions(false).GetCurrentGameOptions().GameOptions.AutoplayLevel);
			// The level is shown in a toast for a second; keys wait while it holds the message window open.
			Action keyA = () =>
			{
				host.Key(VirtualKey.KeyA);
				host.Run(() => { for (int i = 0; i < 600 && host.Session.GetWindows(false).IsOpen(); i++) host.Launcher.RunOneFrame(); });
			};
			int found = level();
			try
			{
				for (int i = 0; i < 4 && level() != 3; i++)
					keyA();
				Assert.Equal(3, level());
				var R = Board.reserves;
				var F = Board.foundations;
				host.Run(() =>
				{
					Lay(F.GetGroup(0), Run('h', 1, 5));
					foreach (CardGroup g in Groups(R))
						Lay(g);
					Lay(R.GetGroup(0), "6h");
					Lay(R.GetGroup(1), "7h");
					Lay(Board.ruleSet);
					rules.BuildHitCandidates();
				});
				string before = Position();
				Drag(R.GetGroup(0), 0, F.GetGroup(0));
				string after = Position();
				host.Run(() => Assert.True(Show(F.GetGroup(0)).EndsWith("6h+ 7h+") && R.GetGroup(1).State.NumCards == 0, before + "\nafter:\n" + after));
			}
			finally
			{
				host.Run(() => host.Session.GetUserOptions(false).GetCurrentGameOptions().GameOptions.AutoplayLevel = (sbyte)found);
			}
		}

		// In Twenty at autoplay level 2, the card that autoplay takes from a pile leaves it empty while
		// it moves; the stock refills each emptied pile once the move has ended (GenClass.DealToEmptyPile), and no
		// deal is started over the running move (no "Animation already On", "Not prepared" or callback overwritten).
		[Fact]
		public void TwentyAutoplayRefillsEachEmptiedPileAfterTheMoveWithoutErrors()
		{
			Start(GenClass.GameCode.TWEN, 4242u);
			int found = host.Run(() => (int)host.Session.GetUserOptions(false).GetCurrentGameOptions().GameOptions.AutoplayLevel);
			var errors = new List<string>();
			Log2.LogHandler onLog = a => { if (a.Level >= Log2.LogLevel2.Error) lock (errors) errors.Add(a.Message); };
			try
			{
				var R = Board.reserves;
				var F = Board.foundations;
				host.Run(() =>
				{
					host.Session.GetUserOptions(false).GetCurrentGameOptions().GameOptions.AutoplayLevel = 2;
					for (int f = 0; f < 4; f++)
						Lay(F.GetGroup(f), Run("hsdc"[f], 1, 5));
					foreach (CardGroup g in Groups(R))
						Lay(g, "Qs");
					Lay(R.GetGroup(0), "6h");
					Lay(R.GetGroup(1), "7h");
					Lay(Board.ruleSet, "2c", "3c", "4c");
					rules.BuildHitCandidates();
				});
				string before = Position();
				Log2.Subscribe(onLog);
				Drag(R.GetGroup(0), 0, F.GetGroup(0));
				Log2.Unsubscribe(onLog);
				string after = Position();
				host.Run(() => Assert.True(Show(F.GetGroup(0)).EndsWith("6h+ 7h+") && Show(R.GetGroup(0)) == "4c+" && Show(R.GetGroup(1)) == "3c+" && Show(Board.ruleSet) == "2c+", before + "\nafter:\n" + after));
				Assert.Empty(errors);
			}
			finally
			{
				Log2.Unsubscribe(onLog);
				host.Run(() => host.Session.GetUserOptions(false).GetCurrentGameOptions().GameOptions.AutoplayLevel = (sbyte)found);
			}
		}

		// The level key A sets is shown in a toast over the table (MessageWindowManager.DrawToasts):
		// the middle of the window drawn the frame after the key differs from the frame before it.
		[Fact]
		public void AutoplayKeyShowsItsMessageOverTheTable()
		{
			Start(GenClass.GameCode.TWEN, 4242u);
			Func<int> level = () => host.Run(() => (int)host.Session.GetUserOptions(false).GetCurrentGameOptions().GameOptions.AutoplayLevel);
			Func<Color[]> middle = () => host.Run(() =>
			{
				host.Launcher.RunOneFrame();
				var device = host.Launcher.GraphicsDevice;
				var pixels = new Color[200 * 20];
				device.GetBackBufferData(new Rectangle(device.Viewport.Width / 2 - 100, device.Viewport.Height / 2 - 10, 200, 20), pixels, 0, pixels.Length);
				return pixels;
			});
			int found = level();
			try
			{
				Color[] before = middle();
				host.Key(VirtualKey.KeyA);
				Color[] after = middle();
				Assert.NotEqual(found, level());
				Assert.False(before.SequenceEqual(after), "No message over the table.");
			}
			finally
			{
				host.Run(() =>
				{
					host.Session.GetUserOptions(false).GetCurrentGameOptions().GameOptions.AutoplayLevel = (sbyte)found;
					for (int i = 0; i < 600 && host.Session.GetWindows(false).IsOpen(); i++) host.Launcher.RunOneFrame();
				});
			}
		}

		// Algerian Patience: two decks; 36 cards in six reserves of six, twelve on the eight tableaus
		// (two on the middle four), 56 in the stock. A top card builds up or down in suit on a tableau
		// or goes to a foundation (four up from ace, four down from king); the stock deals twelve onto
		// the tableaus. All 104 cards on the foundations win.
		// ALGP is the Share reward: MainMenuScreen.ApplyData sets
		// ExtraData.AlgerianPatienceUnlocked once a recommendation was sent and two contacts are verified
		// with the codes the recommendation mail carried to them (RecommendScreen.OnCodeEntered). That mail
		// goes through the maker's web service (RecommendMailer.SendRecommendation), which can't be had
		// here, so after checking the lock holds the test sets the flag as ApplyData does; Dispose locks it again.
		[Fact]
		public void AlgerianPatienceIsLockedDealsReservesAndTableausBuildsInSuitDealsTheStockUndoesAndWins()
		{
			host.Run(() =>
			{
				rules.BuildGameList2();
				Assert.True(rules.FindGameIndex(GenClass.GameCode.ALGP, false) < 0, "ALGP is offered while locked.");
				host.Session.GetExtraData(false).AlgerianPatienceUnlocked = (Engine.BoolOneByte)true;
			});
			Start(GenClass.GameCode.ALGP, 4242u);
			string dealt = Position();
			var R = Board.reserves;
			var T = Board.tableaus;
			var F = Board.foundations;
			host.Run(() =>
			{
				Assert.True(R.GetCount() == 6 && Groups(R).All(g => g.State.NumCards == 6), dealt);
				Assert.True(T.GetCount() == 8 && Groups(T).Select(g => (int)g.State.NumCards).SequenceEqual(new[] { 1, 1, 2, 2, 2, 2, 1, 1 }), dealt);
				Assert.True(F.GetCount() == 8 && Groups(F).All(g => g.State.NumCards == 0), dealt);
				Assert.All(Groups(R).Concat(Groups(T)).SelectMany(CardsOf), c => Assert.True(c.FaceUp2, dealt));
				Assert.Equal(56, Board.ruleSet.State.NumCards);
				Assert.Equal(104, AllGroups().Sum(g => g.State.NumCards));
			});

			// A top card goes onto a tableau top one above or below it in suit, or an ace or king to a foundation.
			CardGroup from = null, to = null;
			host.Run(() =>
			{
				foreach (CardGroup s in Groups(R).Concat(Groups(T)).Where(g => g.State.NumCards > 0))
				{
					Card x = s.GetTopCard(false);
					to = Groups(T).FirstOrDefault(t => t != s && t.State.NumCards > 0 && t.GetTopCard(false).Suit2 == x.Suit2 && Math.Abs(Rank(t.GetTopCard(false)) - Rank(x)) == 1)
						?? (x.Rank2 == Cards.Rank.AceLow ? F.GetGroup(0) : x.Rank2 == Cards.Rank.King ? F.GetGroup(4) : null);
					if (to != null) { from = s; break; }
				}
			});
			Assert.True(from != null, "No play in this deal.\n" + dealt);
			int fromCount = host.Run(() => from.State.NumCards), toCount = host.Run(() => to.State.NumCards);
			string card = host.Run(() => from.GetTopCard(false).ToString());
			Drag(from, fromCount - 1, to);
			string after = Position();
			host.Run(() =>
			{
				Assert.True(to.State.NumCards == toCount + 1 && to.GetTopCard(false).ToString() == card, after);
				Assert.True(from.State.NumCards == fromCount - 1, after);
			});

			// A top card onto a tableau top that is not next to it in suit stays.
			CardGroup bad = null, onto = null;
			host.Run(() =>
			{
				foreach (CardGroup s in Groups(R).Where(g => g.State.NumCards > 0 && g.GetTopCard(false).Rank2 != Cards.Rank.AceLow && g.GetTopCard(false).Rank2 != Cards.Rank.King))
				{
					Card x = s.GetTopCard(false);
					onto = Groups(T).FirstOrDefault(t => t.State.NumCards > 0 && !(t.GetTopCard(false).Suit2 == x.Suit2 && Math.Abs(Rank(t.GetTopCard(false)) - Rank(x)) == 1));
					if (onto != null) { bad = s; break; }
				}
			});
			Drag(bad, host.Run(() => bad.State.NumCards - 1), onto);
			Assert.Equal(after, Position());

			// The stock deals twelve cards face up, one to each tableau and then one more to the first four.
			int[] before = host.Run(() => Groups(T).Select(g => (int)g.State.NumCards).ToArray());
			Click(Board.ruleSet);
			string dealtOut = Position();
			host.Run(() =>
			{
				Assert.True(Board.ruleSet.State.NumCards == 44, dealtOut);
				for (int t = 0; t < 8; t++)
					Assert.True(T.GetGroup(t).State.NumCards == before[t] + (t < 4 ? 2 : 1) && T.GetGroup(t).GetTopCard(false).FaceUp2, dealtOut);
			});

			Undo();
			Undo();
			Assert.Equal(dealt, Position());

			// All on the foundations but the king of hearts, which is a reserve's top card.
			host.Run(() =>
			{
				string suits = "hsdc";
				for (int f = 0; f < 8; f++)
					Lay(F.GetGroup(f), f < 4 ? Run(suits[f], 1, f == 0 ? 12 : 13) : Run(suits[f - 4], 13, 1));
				foreach (CardGroup g in Groups(R).Concat(Groups(T)))
					Lay(g);
				Lay(R.GetGroup(0), "Kh");
				Lay(Board.ruleSet);
				rules.BuildHitCandidates();
			});
			// The game timer rescores the board every tenth of a second of play; the winning move itself locks the board first.
			host.Frames(10);
			string last = Position();
			Drag(R.GetGroup(0), 0, F.GetGroup(0));
			AssertWon(last + "\nafter:\n" + Position());
		}
	}
}
