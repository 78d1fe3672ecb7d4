using System;
using System.Linq;
using System.Reflection;
using System.Text;
using App;
using App.Friends;
using CardsCore;
using Core;
using Engine;
using Hud;
using Solitaire.Core;
using Xunit;
using Keys = Microsoft.Xna.Framework.Input.Keys;

namespace Solitaire.Tests
{
	/// <summary>
	/// The main menu and in-game jobs through the program's own buttons and keys: the games list, New Game
	/// (with the first-play lesson), Continue, the type selector's side panels (deal number, rules,
	/// statistics, high scores), the in-game bar, and the Menu button's awards, tips and exit.
	/// New Game asks for Shift+Ctrl held in this build (ObjectCopier.UseByteArrays): the tests hold them.
	/// </summary>
	[Collection("Game")]
	public class PlayTests : IDisposable
	{
		const BindingFlags Hidden = BindingFlags.NonPublic | BindingFlags.Instance;
		readonly GameHost host;

		public PlayTests(GameHost host) { this.host = host; }

		MainMenuScreen2 Menus => (MainMenuScreen2)host.Session.GetScreens(false);
		Screens.MainMenuScreen Main => Menus.GamePanel;
		MessageWindowManager Windows => host.Session.GetWindows(false);
		GenClass Rules => (GenClass)typeof(GameSession2).GetMethod("GetGameRules", Hidden).Invoke(host.Session, null);
		TutorialManager Lesson => (TutorialManager)typeof(GameSession2).GetField("tutorial", Hidden).GetValue(host.Session);
		static T Field<T>(object o, string name) => (T)o.GetType().GetField(name, Hidden | BindingFlags.Public).GetValue(o);

		bool Playing() => host.Run(() => host.Session.GetGameState() == GameSession2.GameState.Playing);
		ScreenId Top() => host.Run(() => Windows.IsOpen() ? Windows.GetScreen() : default(ScreenId));
		bool PopupOn() => host.Run(() => Windows.IsPopupOn());

		// Back at MAIN with no popup, whatever a test left.
		public void Dispose()
		{
			Settle();
			if (Playing() && !PopupOn() && !host.Run(() => Lesson.IsTutorialActive()))
			{
				host.Key(VirtualKey.Escape);
				host.Frames(2);
			}
			host.Run(() =>
			{
				if (Lesson.IsTutorialActive()) Lesson.Stop();
				if (Windows.IsPopupOn()) Windows.EndPopup(MessageWindowManager.PopupResult.None);
				if (host.Session.GetGameState() == GameSession2.GameState.Playing) host.Session.GetDialogs().ReturnToMenu(MenuController.ReturnReason.Quit);
				if (Windows.IsPopupOn()) Windows.EndPopup(MessageWindowManager.PopupResult.None);
				if (!Windows.IsOpen() || Windows.GetScreen() != MainMenuScreen2.MainScreen) Windows.OpenScreen(MainMenuScreen2.MainScreen, null);
			});
			host.Frames(2);
		}

		// At MAIN with no popup and no game in play.
		void AtMain()
		{
			host.AtMain();
			Assert.False(Playing());
		}

		void Hold(Keys key, bool down)
		{
			host.Run(() => typeof(AppGame).GetMethod("OnKey", Hidden).Invoke(host.Launcher, new object[] { key, down, false }));
		}

		// The window's mouse handlers at a point in the 640x480 coordinates of GetScreenBounds.
		void ClickAt(float x, float y)
		{
			host.Run(() =>
			{
				Microsoft.Xna.Framework.Vector2 s = host.Launcher.ViewportManager.inverseScale;
				MethodInfo move = typeof(AppGame).GetMethod("OnMouseMove", Hidden), button = typeof(AppGame).GetMethod("OnMouseButton", Hidden);
				move.Invoke(host.Launcher, new object[] { x / s.X, y / s.Y });
				host.Launcher.RunOneFrame();
				button.Invoke(host.Launcher, new object[] { (byte)0, true, x / s.X, y / s.Y });
				host.Launcher.RunOneFrame();
				button.Invoke(host.Launcher, new object[] { (byte)0, false, x / s.X, y / s.Y });
				host.Launcher.RunOneFrame();
				host.Launcher.RunOneFrame();
			});
		}

		// Card animations run to their end (ticked, as RulesTests does), until the board stays the same for a few frames.
		void Settle()
		{
			string last = null;
			for (int n = 0; n < 100; n++)
			{
				host.Run(() =>
				{
					DateTime until = DateTime.Now.AddSeconds(30);
					while (host.Session.GetGestures().IsBusy() && DateTime.Now < until)
						host.Session.GetGestures().Tick();
				});
				host.Frames(5);
				string now = Position();
				if (now == last && !host.Run(() => host.Session.GetGestures().IsBusy()))
					return;
				last = now;
			}
		}

		// Row i of the games list, clicked where it shows.
		void ClickGame(int index)
		{
			Dimension b = default;
			int first = 0, rows = host.Run(() => { b = Main.GamesButton.GetScreenBounds(); Main.GamesButton.GetVisibleRange(out first, out int last); return Main.GamesButton.GetVisibleCount(); });
			ClickAt(b.X + b.W / 2, b.Y + (index - first + 0.5f) * b.H / rows);
			host.Frames(2);
		}

		// New Game as the developer build asks: Shift and Ctrl held while clicking.
		void NewGame()
		{
			Hold(Keys.LeftShift, true);
			Hold(Keys.LeftControl, true);
			host.Click(host.Run(() => Main.NewGameButton));
			host.Frames(2);
			Hold(Keys.LeftControl, false);
			Hold(Keys.LeftShift, false);
			Settle();
		}

		// The lesson's intro buttons are drawn by TutorialManager; a click on one of them.
		void ClickLessonButton(int i)
		{
			Dimension b = host.Run(() => Field<Dimension[]>(Lesson, "buttonBounds")[i]);
			ClickAt(b.X + b.W / 2, b.Y + b.H / 2);
			Settle();
		}

		void SkipLesson()
		{
			if (host.Run(() => Lesson.IsTutorialActive()))
				ClickLessonButton(1);
			Assert.False(host.Run(() => Lesson.IsTutorialActive()));
		}

		// The in-game bar opens with a click in the top right corner of the table.
		Screens.GameMenuScreen OpenBar()
		{
			ClickAt(630, 8);
			Assert.Equal(MainMenuScreen2.InGameMenuScreen, Top());
			return host.Run(() => Menus.GameOverPanel);
		}

		string Position()
		{
			return host.Run(() =>
			{
				GenClass.GameState board = Rules.Board;
				var sb = new StringBuilder();
				void Add(string name, CardGroup g)
				{
					sb.Append(name).Append(':');
					for (int i = 0; i < g.State.NumCards; i++) sb.Append(' ').Append(g.GetCardAt(i));
					sb.Append('\n');
				}
				Add("stock", board.ruleSet);
				Add("waste", board.rules);
				foreach (var (name, c) in new[] { ("F", board.foundations), ("R", board.reserves), ("T", board.tableaus), ("Fan", board.fans), ("C", board.cells) })
					for (int i = 0; i < c.GetCount(); i++) Add(name + i, c.GetGroup(i));
				return sb.ToString();
			});
		}

		void ChooseGame(GenClass.GameCode code)
		{
			int index = host.Run(() => Rules.FindGameIndex(code, false));
			Assert.True(index >= 0, code + " is not offered.");
			ClickGame(index);
			Assert.Equal(code, host.Run(() => Rules.GetCurrentGameCode()));
			Assert.Equal(code, host.Run(() => host.Session.GetOptions(false).Misc.GamesPanelGameCode));
		}

		// Jobs 1, 3 and 8: the menu row can be clicked, a game chosen in the list is dealt by New Game
		// (only with Shift+Ctrl held in this build), and its first play offers the lesson, once.
		[Fact]
		public void GameChosenInTheListIsDealtByNewGame_AndItsFirstPlayOffersTheLesson()
		{
			AtMain();
			Dimension[] row = host.Run(() => new[] { Main.NewGameButton, Main.ContinueGameButton, Main.QuitGameButton, Main.ConsoleMenuButton }.Select(c => c.GetScreenBounds()).ToArray());
			for (int i = 0; i < row.Length; i++)
			{
				Assert.True(row[i].W >= 20 && row[i].H >= 15 && row[i].X >= 0 && row[i].X + row[i].W <= 640 && row[i].Y >= 0 && row[i].Y + row[i].H <= 480, "Menu button " + i + " at " + row[i].X + "," + row[i].Y + " size " + row[i].W + "x" + row[i].H);
				Assert.True(i == 0 || row[i].X >= row[i - 1].X + row[i - 1].W, "Menu buttons overlap");
			}
			Dimension title = host.Run(() => Main.GameTitleLabel.GetScreenBounds());
			Assert.True(title.Y >= 0 && title.H >= 15 && title.Y + title.H <= row[0].Y, "The game title is at " + title.Y + " height " + title.H);

			GenClass.GameCode code = host.Run(() => Rules.GetCurrentGameCode()) == GenClass.GameCode.SCOR ? GenClass.GameCode.GAPS : GenClass.GameCode.SCOR;
			ChooseGame(code);

			// Without Shift+Ctrl this build refuses with a message.
			host.Click(host.Run(() => Main.NewGameButton));
			host.Frames(2);
			Assert.True(PopupOn(), "New Game without Shift+Ctrl shows no message.");
			Assert.False(Playing());
			host.Click(host.Run(() => Windows.GetFirstPopupButton()));
			Assert.False(PopupOn());

			// A first play of the game (its play count is what a new player has).
			host.Run(() => { host.Session.GetUserOptions(false).GetCurrentGameOptions().GameOptions.NumPlays = 0; });
			NewGame();
			Assert.True(Playing());
			Assert.Equal(code, host.Run(() => Rules.GetCurrentGameCode()));
			Assert.True(host.Run(() => Lesson.IsTutorialActive()), "The first play offers no lesson.");
			Assert.Equal(TutorialManager.TutorialState.Intro, host.Run(() => Lesson.CurrentState));
			ClickLessonButton(1);
			Assert.False(host.Run(() => Lesson.IsTutorialActive()));
			Assert.True(Playing());

			host.Key(VirtualKey.Escape);
			Settle();
			AtMain();
			NewGame();
			Assert.True(Playing());
			Assert.False(host.Run(() => Lesson.IsTutorialActive()), "The lesson is offered again.");
		}

		// A game's help (key R) shows a glossary button for each term its rules use (the game's
		// FullGameInfo.Rules), and each button opens its term. Scorpion's rules speak of the tableau, the
		// reserve and building down in suit.
		[Fact]
		public void HelpShowsTheGlossaryButtonsOfTheGamesTerms_AndEachOpensItsTerm()
		{
			AtMain();
			ChooseGame(GenClass.GameCode.SCOR);
			NewGame();
			SkipLesson();
			host.Key(VirtualKey.KeyR);
			Assert.Equal(MainMenuScreen2.HelpScreen, Top());
			Screens.HelpScreen help = host.Run(() => Menus.HelpPanel);
			Control[] buttons = host.Run(() => new[] { help.GlossaryButton1, help.GlossaryButton2, help.GlossaryButton3, help.GlossaryButton4 });
			Assert.Equal(new[] { true, true, true, false }, host.Run(() => buttons.Select(b => b.IsShown()).ToArray()));
			string[] terms = { "Tableau", "Reserve", "DownInSuit" };
			for (int i = 0; i < terms.Length; i++)
			{
				host.Click(buttons[i]);
				Assert.True(PopupOn(), "Glossary button " + i + " opens nothing.");
				Assert.Equal(LanguageManager.FetchText("Help_GlossaryText" + terms[i])?.GetKey(), host.Run(() => Windows.GetPopupText().GetFirstText()));
				host.Click(host.Run(() => Windows.GetFirstPopupButton()));
				Assert.False(PopupOn());
			}
			host.Key(VirtualKey.Escape);
			host.Frames(2);
		}

		// Help for an entry of the full game list (HelpScreen.SetHelpIndex, a full-list index) describes that
		// game in its rule sections, as in its title and objective, not the game chosen in the list.
		[Fact]
		public void HelpForAnEntryOfTheFullGameListShowsThatGamesRules()
		{
			AtMain();
			ChooseGame(GenClass.GameCode.GAPS);
			Screens.HelpScreen help = host.Run(() => Menus.HelpPanel);
			int scor = host.Run(() => Rules.GetFullGameCodeIndex(Rules.FindGameIndex(GenClass.GameCode.SCOR, false)));
			try
			{
				host.Run(() => { help.SetHelpIndex(scor); Windows.OpenScreen(MainMenuScreen2.HelpScreen, null); });
				host.Frames(2);
				string text = host.Run(() => Field<DeckGenerator.DialogueBox.DialogueState>(help.scriptWidget, "state").Text);
				Assert.Contains(host.Run(() => Rules.FormatGameString(GenClass.PlaceKind.GameCardTypes, scor, 0, false)), text);
				Assert.DoesNotContain(host.Run(() => Rules.GetGameString(GenClass.PlaceKind.GameCardTypes, -1, 0)), text);
			}
			finally { host.Run(() => help.ResetHelpIndex()); }
		}

		// The first Twenty game offers its lesson too (TutorialPlayer.HasTutorial), and its OK starts
		// Twenty's own steps (TutorialPlayer.SetupPlayParts): the lesson shows moves from the twenty piles.
		[Fact]
		public void FirstTwentyGameOffersItsLesson_AndOkShowsItsSteps()
		{
			AtMain();
			ChooseGame(GenClass.GameCode.TWEN);
			host.Run(() => { host.Session.GetUserOptions(false).GetCurrentGameOptions().GameOptions.NumPlays = 0; });
			NewGame();
			Assert.True(Playing());
			Assert.True(host.Run(() => Lesson.IsTutorialActive()), "The first Twenty game offers no lesson.");
			Assert.Equal(TutorialManager.TutorialState.Intro, host.Run(() => Lesson.CurrentState));
			ClickLessonButton(0);
			for (int i = 0; i < 300 && host.Run(() => Lesson.CurrentState) == TutorialManager.TutorialState.Waiting; i++)
				host.Frames(1);
			Assert.Equal(TutorialManager.TutorialState.Finished, host.Run(() => Lesson.CurrentState));
			Assert.True(host.Run(() => host.Session.GetPlayHandler(false).HasPlayParts()), "OK starts no steps of Twenty's lesson.");
			Assert.NotEmpty(host.Run(() => Field<System.Collections.IList>(host.Session.GetPlayHandler(false), "Moves")));
		}

		// A new deal of the game, one stock draw (key F), then Esc to the menu; the position left.
		string LeaveAGameAfterOneDraw(GenClass.GameCode code)
		{
			AtMain();
			ChooseGame(code);
			NewGame();
			SkipLesson();
			string dealt = Position();
			host.Key(VirtualKey.KeyF);
			Settle();
			string played = Position();
			Assert.NotEqual(dealt, played);
			host.Key(VirtualKey.Escape);
			Settle();
			return played;
		}

		// A game left for the menu after a few moves comes back with Continue.
		[Fact]
		public void ContinueBringsBackTheGameLeftForTheMenu()
		{
			string played = LeaveAGameAfterOneDraw(GenClass.GameCode.TRPE);
			AtMain();
			Assert.True(host.Run(() => Main.ContinueGameButton.IsShown()));
			host.Click(host.Run(() => Main.ContinueGameButton));
			Settle();
			Assert.True(Playing());
			Assert.Equal(GenClass.GameCode.TRPE, host.Run(() => Rules.GetCurrentGameCode()));
			Assert.Equal(played, Position());
		}

		// Across starts, the game left for the menu is saved when the program ends, and Continue in
		// the program started again reads it back.
		[Fact]
		public void ContinueAfterTheProgramIsStartedAgainBringsBackTheSavedGame()
		{
			string played = LeaveAGameAfterOneDraw(GenClass.GameCode.PYRA);
			host.Restart();
			AtMain();
			host.Click(host.Run(() => Main.ContinueGameButton));
			Settle();
			Assert.True(Playing());
			Assert.Equal(GenClass.GameCode.PYRA, host.Run(() => Rules.GetCurrentGameCode()));
			Assert.Equal(played, Position());
		}

		// Jobs 9 and 17: the in-game bar's new deal, restart, pause and main menu buttons, and the keys
		// Ctrl+N, P, R, Shift+B and Esc.
		[Fact]
		public void InGameBarAndKeys_NewDealRestartPauseHelpAndBackToMenu()
		{
			AtMain();
			ChooseGame(GenClass.GameCode.SCOR);
			NewGame();
			SkipLesson();
			string first = Position();

			host.Click(OpenBar().NewButton);
			Settle();
			string second = Position();
			Assert.NotEqual(first, second);
			host.Key(VirtualKey.KeyF);
			Settle();
			Assert.NotEqual(second, Position());

			// Restart asks first (POPU), then deals the same cards again.
			host.Click(OpenBar().RestartButton);
			Assert.Equal(MainMenuScreen2.PopupScreen, Top());
			host.Click(host.Run(() => Menus.PopupPanel.RestartCurrentButton));
			Settle();
			Assert.Equal(GenClass.GameCode.SCOR, host.Run(() => Rules.GetCurrentGameCode()));
			Assert.Equal(second, Position());

			host.Click(OpenBar().PauseButton);
			Assert.Equal(MainMenuScreen2.PauseScreen, Top());
			host.Click(host.Run(() => Menus.DebugPanel.DoneButton));
			Assert.NotEqual(MainMenuScreen2.PauseScreen, Top());

			Hold(Keys.LeftControl, true);
			host.Key(VirtualKey.KeyN);
			Hold(Keys.LeftControl, false);
			Settle();
			Assert.NotEqual(second, Position());
			Assert.True(Playing());

			host.Key(VirtualKey.KeyP);
			Assert.Equal(MainMenuScreen2.PauseScreen, Top());
			host.Key(VirtualKey.KeyP);
			Assert.NotEqual(MainMenuScreen2.PauseScreen, Top());

			host.Key(VirtualKey.KeyR);
			Assert.Equal(MainMenuScreen2.HelpScreen, Top());
			host.Key(VirtualKey.Escape);
			host.Frames(2);

			// Shift+B with no card set to edit (a new player's set is below 9) opens nothing, and the clock runs on.
			Hold(Keys.LeftShift, true);
			host.Key(VirtualKey.KeyB);
			Hold(Keys.LeftShift, false);
			Assert.False(host.Run(() => host.Session.GetTimeTracker().IsPaused()), "Shift+B paused the game with no panel shown.");

			host.Click(OpenBar().MainButton);
			Settle();
			if (PopupOn()) host.Click(host.Run(() => Windows.GetFirstPopupButton()));
			AtMain();
		}

		// P (pause) and Done in a game of more than 4 plays keep the game's time, and its score unmarked.
		[Fact]
		public void PauseKeepsTheGameTime_AndTheScoreUnmarked()
		{
			AtMain();
			ChooseGame(GenClass.GameCode.TRPE);
			NewGame();
			SkipLesson();
			for (int i = 0; i < 6; i++) { host.Key(VirtualKey.KeyF); Settle(); }
			System.Threading.Thread.Sleep(1000);
			host.Frames(2);
			host.Key(VirtualKey.KeyP);
			Assert.Equal(MainMenuScreen2.PauseScreen, Top());
			host.Click(host.Run(() => Menus.DebugPanel.DoneButton));
			Assert.True(host.Run(() => Rules.Board.vars.NumPlays) > 4);
			Assert.True(host.Run(() => host.Session.GetUserOptions(false).GetCurrentGameOptions().GameTimeDeciSecs) >= 10, "The pause set the game's time back to 0.");
			Assert.False(host.Run(() => Rules.Board.vars.ScoreProblem));
		}

		// Scene text (a game's scores drawn with the scene's matrices) with no scale set is sized as with a scale
		// just off 1: the window's size reaches it through those matrices only, not through the mouse's factor.
		// ResetScale after a scale sizes it so again.
		[Fact]
		public void SceneTextWithNoScaleIsSizedAsWithAScaleOfOne()
		{
			var sizes = host.Run(() =>
			{
				TextRenderer display = host.Session.GetDisplay();
				Microsoft.Xna.Framework.Vector2 kept = display.GetScale();
				Microsoft.Xna.Framework.Vector2 Pure(float scale) { display.SetScale(scale, scale); return Field<Microsoft.Xna.Framework.Vector2>(display, "pureScale"); }
				var all = (none: Pure(1f), near: Pure(1.001f), reset: Microsoft.Xna.Framework.Vector2.Zero);
				display.ResetScale();
				all.reset = Field<Microsoft.Xna.Framework.Vector2>(display, "pureScale");
				display.SetScale(kept.X, kept.Y);
				return all;
			});
			Assert.Equal(sizes.near.X, sizes.none.X * 1.001f, 3);
			Assert.Equal(sizes.near.Y, sizes.none.Y * 1.001f, 3);
			Assert.Equal(sizes.none, sizes.reset);
		}

		// Scene text in a dynamic font is placed before the scene's world matrix: under a half turn about Z,
		// text drawn right of the origin shows on its left.
		[Fact]
		public void SceneTextInADynamicFontIsPlacedBeforeTheWorldMatrix()
		{
			bool[] sides = host.Run(() =>
			{
				App.SpriteRenderer renderer = host.Launcher.SceneRenderer;
				var text = new TextRenderer(host.Launcher, new TextRenderer.FontSettings(PlatformDetector.AssetsFolder + "/Fonts/NotoSansCJK.ttf") { LoadType = TextRenderer.FontSourceKind.Dynamic, FontSize = 30 });
				text.LoadFont();
				var px = new Microsoft.Xna.Framework.Color[200 * 200];
				using (var target = new Microsoft.Xna.Framework.Graphics.RenderTarget2D(host.Launcher.GraphicsDevice, 200, 200))
				{
					host.Launcher.GraphicsDevice.SetRenderTarget(target);
					host.Launcher.GraphicsDevice.Clear(Microsoft.Xna.Framework.Color.Black);
					renderer.PushMatrices();
					var ortho = Microsoft.Xna.Framework.Matrix.CreateOrthographicOffCenter(-100, 100, -100, 100, -10, 10);
					renderer.SetView(ref ortho);
					renderer.ResetProjection();
					renderer.SetWorldByValue(Microsoft.Xna.Framework.Matrix.CreateRotationZ(MathF.PI));
					text.BeginPureDrawing();
					text.DrawTextAligned(50f, 0f, new LocalizedText("W"), false);
					text.EndDrawing();
					renderer.PopMatrices();
					host.Launcher.GraphicsDevice.SetRenderTarget(null);
					target.GetData(px);
				}
				return Enumerable.Range(0, px.Length).Where(i => px[i].R > 60).Select(i => i % 200 < 100).Distinct().ToArray();
			});
			Assert.Equal(new[] { true }, sides);
		}

		// A renderer made with a font whose scale is not 1 draws at that scale from the start.
		[Fact]
		public void TextMadeWithAScaledFontIsSizedByItsScale()
		{
			var pure = host.Run(() => Field<Microsoft.Xna.Framework.Vector2>(new TextRenderer(host.Launcher, new TextRenderer.FontSettings("") { Scale = new Microsoft.Xna.Framework.Vector2(2f, 3f) }), "pureScale"));
			Assert.Equal(new Microsoft.Xna.Framework.Vector2(2f, 3f), pure);
		}

		// SetRotationRadians, given degrees, turns the scene's world: 90 about Z takes the X axis onto Y.
		[Fact]
		public void SceneRotationTurnsTheWorldByItsAngles()
		{
			var x = host.Run(() =>
			{
				App.SpriteRenderer renderer = host.Launcher.SceneRenderer;
				Microsoft.Xna.Framework.Matrix kept = renderer.GetWorld();
				renderer.SetRotationRadians(0f, 0f, 90f);
				Microsoft.Xna.Framework.Vector3 turned = Microsoft.Xna.Framework.Vector3.Transform(Microsoft.Xna.Framework.Vector3.UnitX, renderer.GetWorld());
				renderer.SetWorld(ref kept);
				return turned;
			});
			Assert.Equal(0f, x.X, 4);
			Assert.Equal(1f, x.Y, 4);
			Assert.Equal(0f, x.Z, 4);
		}

		// The clear colour's components are read back as set, from 0 to 1.
		[Fact]
		public void ClearColourComponentsReadBackAsSet()
		{
			var (red, green, blue) = host.Run(() =>
			{
				App.SpriteRenderer renderer = host.Launcher.SceneRenderer;
				ColourRGB kept = renderer.GetClearColour();
				renderer.SetClearColour(0.2f, 0.4f, 0.6f);
				renderer.GetClearColourComponents(out float r, out float g, out float b);
				renderer.SetClearColour(in kept);
				return (r, g, b);
			});
			Assert.Equal(0.2f, red, 2);
			Assert.Equal(0.4f, green, 2);
			Assert.Equal(0.6f, blue, 2);
		}

		// A timed emitter spawns for the time since its last call: at 10 a second, calls at 1 s and 2 s
		// spawn 10 each.
		[Fact]
		public void TimedParticlesSpawnForTheTimeSinceTheLastCall()
		{
			int live = host.Run(() =>
			{
				var emitter = new ParticleEmitter(host.Launcher);
				emitter.Create(100, new ParticleEmitter.EmitterSettings { EmitMode = 0, EmitRate = 10, SpreadFactor = 1, LifeMin = 50, LifeMax = 50 }, false);
				emitter.Emit(1f, 0);
				emitter.Emit(2f, 0);
				int n = emitter.GetParticles().Count(p => p.Age > ParticleEmitter.NoTarget);
				emitter.Reset(true);
				return n;
			});
			Assert.Equal(20, live);
		}

		// The seconds of play that today's statistics hold for the game chosen.
		int DayTime() => host.Run(() =>
		{
			var stats = (PlayStats)typeof(GameSession2).GetMethod("GetStatsConverter", Hidden).Invoke(host.Session, null);
			stats.LoadDayStats();
			object[] args = { 0, 0, 0, 0, 0 };
			typeof(PlayStats).GetMethod("GetDayStats", Hidden).Invoke(stats, args);
			return (int)args[4];
		});

		// A Tri-Peaks game with 8 stock draws, then a wait of two seconds; its time in whole seconds.
		int PlayEightDraws()
		{
			AtMain();
			ChooseGame(GenClass.GameCode.TRPE);
			NewGame();
			SkipLesson();
			for (int i = 0; i < 8; i++) { host.Key(VirtualKey.KeyF); Settle(); }
			for (int i = 0; i < 2; i++) { System.Threading.Thread.Sleep(1000); host.Frames(1); }
			return host.Run(() => host.Session.GetUserOptions(false).GetCurrentGameOptions().GameTimeDeciSecs) / 10;
		}

		// A game of 8 plays left for a new deal (Ctrl+N) goes into today's statistics with its time in seconds.
		[Fact]
		public void NewDealRecordsTheGameLeftWithItsTimeInSeconds()
		{
			int secs = PlayEightDraws();
			int before = DayTime();
			Hold(Keys.LeftControl, true);
			host.Key(VirtualKey.KeyN);
			Hold(Keys.LeftControl, false);
			Settle();
			Assert.True(secs >= 1);
			Assert.InRange(DayTime() - before, secs, secs + 1);
		}

		// The options (O) pause the game. A new game speed chosen there ends a game of 8 plays (after a
		// question), and the game goes into today's statistics without the time spent in the options.
		[Fact]
		public void SpeedChangedInTheOptionsRecordsTheGameWithoutTheTimeSpentThere()
		{
			void ClickPart(Control control, int part)
			{
				float x = 0, w = 0;
				Dimension b = host.Run(() => { control.GetPartBounds(part, out x, out w); return control.GetScreenBounds(); });
				ClickAt(x + w / 2, b.Y + b.H / 2);
			}
			PlayEightDraws();
			host.Key(VirtualKey.KeyO);
			Assert.Equal(OptionsMenu.OptionsKey, Top());
			Control type = host.Run(() => Menus.GetOptionsMenu().GetOptionsPage(false).TypeButton);
			if (host.Run(() => type.GetSelection()) != 0)
				ClickPart(type, 0);
			int secs = host.Run(() => host.Session.GetUserOptions(false).GetCurrentGameOptions().GameTimeDeciSecs) / 10;
			int before = DayTime();
			sbyte speed = host.Run(() => host.Session.GetOptions(false).GameSpeed);
			for (int i = 0; i < 3; i++) { System.Threading.Thread.Sleep(1000); host.Frames(1); }
			try
			{
				ClickPart(host.Run(() => Menus.OptionsPanel.GameSpeedValue), 1 - speed);
				Assert.True(PopupOn(), "No question before the game ends.");
				host.Click(host.Run(() => Windows.GetFirstPopupButton()));
				Settle();
				Assert.NotEqual(speed, host.Run(() => host.Session.GetOptions(false).GameSpeed));
				Assert.Equal(secs, DayTime() - before);
			}
			finally { host.Run(() => { host.Session.GetOptions(false).GameSpeed = speed; }); }
		}

		// Jobs 5, 11, 12 and 17: the type selector puts the game (with its preview), rules, statistics or scores
		// panel into the main menu; the game panel's deal number deals that numbered deal. The deal-number
		// dialog is drawn over the preview (none of the cards' dark blue inside it), and a letter typed into
		// its field (O, the main menu's Options key, held on the keyboard) leaves the dialog open.
		[Fact]
		public void TypeSelectorShowsEachPanel_AndADealNumberDealsThatDeal()
		{
			AtMain();
			Control type = host.Run(() => Main.TypeButton);
			Func<Control>[] marks =
			{
				() => Menus.PausePanel.gameNumValue,
				() => Menus.HelpPanel.scriptWidget,
				() => Menus.ScorePanel.GraphSetBox,
				() => Menus.StatsPanel.ScoresList,
			};
			foreach (int t in new[] { 1, 2, 3, 0 })
			{
				float x = 0, w = 0;
				Dimension b = host.Run(() => { type.GetPartBounds(t, out x, out w); return type.GetScreenBounds(); });
				ClickAt(x + w / 2, b.Y + b.H / 2);
				Assert.Equal(t, (int)host.Run(() => host.Session.GetOptions(false).Menus.McType));
				host.Run(() =>
				{
					Control mark = marks[t]();
					Dimension area = Main.TypeBackground.GetScreenBounds(), m = mark.GetScreenBounds();
					Assert.True(mark.IsShown(), "Panel " + t + " is not shown.");
					Assert.True(m.X >= area.X && m.X + m.W <= area.X + area.W + 1 && m.Y >= area.Y - 1 && m.Y + m.H <= area.Y + area.H + 1, "Panel " + t + " lies outside its area.");
				});
			}
			// The game panel previews the chosen game's cards in its picture area.
			host.Frames(1);
			Assert.True(host.Lit(host.Run(() => Field<Control>(Menus.PausePanel, "renderBackground").GetScreenBounds()))[0] > 0, "The game's preview is not drawn.");

			string[] deals = new string[2];
			GenClass.GameCode code = host.Run(() => Rules.GetCurrentGameCode());
			for (int n = 0; n < 2; n++)
			{
				Assert.Equal(code, host.Run(() => host.Session.GetOptions(false).Misc.GamesPanelGameCode));
				host.Click(host.Run(() => Menus.PausePanel.gameNumValue));
				Assert.True(PopupOn());
				Assert.True(host.Shot(pixels => pixels.Count(c => c.B - c.R > 15), host.Run(() => (Dimension)typeof(Window).GetMethod("GetScreenBounds", Hidden).Invoke(Windows.GetPopupWindow(), null)))[0] == 0, "The preview is drawn over the deal-number dialog.");
				var keyboard = (System.Collections.Generic.List<Keys>)typeof(Microsoft.Xna.Framework.Input.Keyboard).GetField("_keys", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
				host.Run(() => keyboard.Add(Keys.O));
				host.Key(VirtualKey.KeyO);
				host.Run(() => keyboard.Remove(Keys.O));
				Assert.True(PopupOn(), "A letter typed into the deal number closed the dialog.");
				Assert.Equal(MainMenuScreen2.MainScreen, host.CurrentScreen());
				for (int i = 0; i < 12; i++) host.Key(VirtualKey.Backspace);
				foreach (char c in "4321") host.Key((VirtualKey)c);
				host.Key(VirtualKey.Enter);
				// The entry's OK (if Enter left it open), then the note on numbered deals.
				for (int i = 0; i < 2 && PopupOn(); i++) host.Click(host.Run(() => Windows.GetFirstPopupButton()));
				Settle();
				SkipLesson();
				Assert.True(Playing());
				Assert.Equal(code, host.Run(() => Rules.GetCurrentGameCode()));
				Assert.Equal(4321u, host.Run(() => Rules.Board.vars.ShuffleSeed));
				Assert.True(host.Run(() => Rules.Board.vars.GameStartedWithSeed));
				deals[n] = Position();
				host.Key(VirtualKey.Escape);
				Settle();
				AtMain();
			}
			Assert.Equal(deals[0], deals[1]);
		}

		Control MenuEntry(Control mainButton)
		{
			string text = host.Run(() => mainButton.GetFirstText());
			return host.Run(() => Field<System.Collections.Generic.List<Control>>(Windows, "popupButtons").First(c => c.GetFirstText() == text));
		}

		// Jobs 13, 25 and 26 from the Menu button: awards, a tip, and exit asked first ("No" keeps the
		// program running). Every entry of its list is on the screen, and the last, Go Back, closes it.
		[Fact]
		public void MenuButtonOpensAwardsTipsAndAnExitQuestion()
		{
			AtMain();
			host.Click(host.Run(() => Main.ConsoleMenuButton));
			Control[] entries = host.Run(() => Field<System.Collections.Generic.List<Control>>(Windows, "popupButtons").ToArray());
			Assert.All(host.Run(() => entries.Select(c => c.GetScreenBounds()).ToArray()), b => Assert.True(b.X >= 0 && b.Y >= 0 && b.X + b.W <= 640 && b.Y + b.H <= 480, "An entry of the Menu list is off the screen: " + b));
			host.Click(entries[^1]);
			Assert.False(PopupOn(), "Go Back leaves the Menu list open.");
			host.Click(host.Run(() => Main.ConsoleMenuButton));
			Assert.True(PopupOn());
			host.Click(MenuEntry(host.Run(() => Main.AwardsButton)));
			host.Frames(2);
			Assert.Equal(MainMenuScreen2.AwardsScreen, host.CurrentScreen());
			// The eight awards listed, and the name of every award shown drawn on its row.
			DeckGenerator.TableView awards = host.Run(() => Menus.AwardsPanel.tasksButton);
			Assert.Equal(8, host.Run(() => awards.GetRowCount()));
			Dimension[] names = host.Run(() => Enumerable.Range(0, awards.GetLastVisibleRow() + 1).Select(row => { awards.GetCellBounds2(row, 0, out Dimension d); return d; }).ToArray());
			Assert.True(names.Length >= 4);
			Assert.All(host.Lit(names), lit => Assert.True(lit > 0, "An award's row is not drawn."));
			// Back to MAIN as ScreenTests leaves a screen.
			host.Run(() => Windows.GoBack());
			host.Frames(2);
			AtMain();

			host.Click(host.Run(() => Main.ConsoleMenuButton));
			host.Click(MenuEntry(host.Run(() => Main.TipsButton)));
			host.Frames(2);
			Assert.True(PopupOn(), "No tip is shown.");
			string tip = host.Run(() => Windows.GetPopupText()?.GetFirstText());
			Assert.False(string.IsNullOrEmpty(tip));
			host.Run(() => Windows.EndPopup(MessageWindowManager.PopupResult.None));
			host.Frames(2);

			host.Click(host.Run(() => Main.ConsoleMenuButton));
			host.Click(MenuEntry(host.Run(() => Main.ExitButton)));
			host.Frames(2);
			Assert.True(PopupOn(), "Exit does not ask first.");
			// The first button is the exit caption; the second one answers no.
			Assert.Equal(host.Run(() => LanguageManager.FetchSubText("Main_ExitOrWindowedButtons", 0).ToString()), host.Run(() => Windows.GetFirstPopupButton().GetFirstText()));
			host.Click(host.Run(() => Windows.GetSecondPopupButton()));
			host.Frames(2);
			Assert.False(PopupOn());
			Assert.Equal(MainMenuScreen2.MainScreen, host.CurrentScreen());
			host.Frames(2);
			Assert.Equal(MainMenuScreen2.MainScreen, host.CurrentScreen());

			// Escape asks the same question (GameSession2.OnExitConfirmed quits on any answer but None).
			host.Key(VirtualKey.Escape);
			Assert.True(PopupOn(), "Escape does not ask first.");
			host.Click(host.Run(() => Windows.GetSecondPopupButton()));
			host.Frames(2);
			Assert.False(host.Ended, "No to the Escape exit question ends the program.");
			Assert.Equal(MainMenuScreen2.MainScreen, host.CurrentScreen());
		}

		// Exit answered Yes ends the program with exit code 0 (Program.Main returns it); it is then
		// started again for the tests that follow.
		[Fact]
		public void ExitAnsweredYesEndsTheProgram()
		{
			AtMain();
			host.Click(host.Run(() => Main.ConsoleMenuButton));
			host.Click(MenuEntry(host.Run(() => Main.ExitButton)));
			host.Frames(2);
			Assert.True(PopupOn(), "Exit does not ask first.");
			host.Click(host.Run(() => Windows.GetFirstPopupButton()));
			Assert.True(host.Ended, "Exit answered Yes leaves the program running.");
			Assert.Equal(0, AppGame.OptionalIndex);
			host.Restart();
			AtMain();
		}
	}
}
