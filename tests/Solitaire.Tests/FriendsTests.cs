using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using App;
using App.Friends;
using Core;
using Hud;
using Solitaire.Core;
using Xunit;

namespace Solitaire.Tests
{
	/// <summary>
	/// App/Friends and the jobs on it: the settings file, the players (uUSR, uNEW, uLOD),
	/// the local high-score table, Share (RECM) and the contacts (CONL, CONN).
	/// </summary>
	[Collection("Game")]
	public class FriendsTests
	{
		readonly GameHost host;

		public FriendsTests(GameHost host) { this.host = host; }

		MainMenuScreen2 Menus => (MainMenuScreen2)host.Session.GetScreens(false);
		ScreenHost Flow => host.Session.GetScreens(false);
		MessageWindowManager Windows => host.Session.GetWindows(false);
		UserMenu Users => host.Session.GetScreens(false).GetCountryScores();

		void Until(Func<bool> done, string what)
		{
			for (int i = 0; i < 300 && !host.Run(done); i++) host.Frames(1);
			Assert.True(host.Run(done), what + " (at " + host.CurrentScreen() + ")");
		}

		// Leaves the shared program at MAIN with "tester" loaded, whatever a failed test left.
		void BackToMain()
		{
			host.Run(() =>
			{
				if (Windows.IsPopupOn()) Windows.EndPopup(MessageWindowManager.PopupResult.None);
				if (host.Session.GetUser(true) == null || !host.Session.GetUser(true).IsLoaded || host.Session.GetUser(true).GetName() != GameHost.PlayerName)
				{
					if (Flow.CurrentState() != UserMenu.LoadKey) Windows.OpenScreen(UserMenu.LoadKey, null);
				}
			});
			host.Frames(1);
			if (host.CurrentScreen() == UserMenu.LoadKey)
				LoadPlayer(GameHost.PlayerName);
			host.Run(() =>
			{
				if (Windows.IsPopupOn()) Windows.EndPopup(MessageWindowManager.PopupResult.None);
				if (Flow.CurrentState() == MainMenuScreen2.MainScreen && Windows.IsOpen()) return;
				if (Flow.IsActive() && Windows.IsOpen()) Flow.Show(MainMenuScreen2.MainScreen, null);
				else Windows.PushScreen(MainMenuScreen2.MainScreen, -1);
			});
			host.Frames(1);
		}

		// On the desktop MAIN keeps its buttons in the console menu (MainMenuScreen.ShowMoreMenu): the menu
		// opened with its button and the entry of the given button pressed.
		void PressInMenu(Func<Control> button)
		{
			host.Click(host.Run(() => Menus.Start().ConsoleMenuButton));
			Until(() => Windows.IsPopupOn(), "console menu");
			host.Click(host.Run(() =>
			{
				var entries = (System.Collections.Generic.List<Control>)typeof(MessageWindowManager).GetField("popupButtons", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Windows);
				return entries.Single(e => e.GetFirstText() == button().GetFirstText());
			}));
		}

		// MAIN's "Player: name" entry: the player is put away and the player screen (uUSR) opens.
		void ChangePlayer()
		{
			PressInMenu(() => Menus.Start().PlayerChangeButton);
			Until(() => Flow.CurrentState() == UserMenu.UserKey && !Windows.IsPopupOn(), "uUSR after Player");
		}

		int PlayerRow(string name) => host.Run(() =>
		{
			Screens.UserSelectScreen load = Users.GetLoadPanel();
			for (int i = 0; i < load.GetUserCount(); i++)
				if (load.GetUserName(i) == name) return i;
			return -1;
		});

		// On uLOD: the player picked in the list, then Load.
		void LoadPlayer(string name)
		{
			int row = PlayerRow(name);
			Assert.True(row >= 0, name + " is not listed");
			host.Run(() => Users.GetLoadPanel().PanelControl.Select(row));
			host.Click(host.Run(() => Users.GetLoadPanel().LoadButton));
			Until(() => Flow.CurrentState() != UserMenu.LoadKey || Windows.IsPopupOn(), "Load leaves uLOD");
		}

		string UserFile(string name) => host.Run(() => host.Session.GetModules().GameModule.GetUserFilePath(name, null, false, false));

		[Fact]
		public void SettingsSavedByTheProgramAreReadBackAtTheNextStart_AndAnotherVersionIsRefused()
		{
			host.AtMain();
			host.Run(() =>
			{
				SettingsManager settings = host.Session.GetSettings(false);
				bool music = settings.Resolution.MusicOn;
				sbyte quality = settings.Resolution.CardTexQuality;
				try
				{
					settings.Resolution.MusicOn = !music;
					settings.Resolution.CardTexQuality = (sbyte)(quality == 1 ? 2 : 1);
					Assert.True(settings.SaveSettings(false));

					// The next start: a new manager for the same module reads the file (GameLauncher.InitialiseSettings).
					var next = new SettingsManager(host.Launcher, host.Session.GetModules(), host.Launcher.Session, null);
					next.SetModuleInfo(settings.GetModuleInfo());
					Assert.True(next.LoadSettings());
					Assert.Equal(!music, next.Resolution.MusicOn);
					Assert.Equal((sbyte)(quality == 1 ? 2 : 1), next.Resolution.CardTexQuality);
					Assert.Equal(GameHost.PlayerName, next.Resolution.LastUserLoaded);
					Assert.Equal(settings.Resolution.WW, next.Resolution.WW);
					Assert.False(next.Resolution.ProgramExitedOk);

					string folder = host.Launcher.GetAppDataFolder(false);
					float version = settings.GetModuleInfo().SetupVersion;
					Assert.NotNull(SettingsManager.ReadSettingsFile(folder, host.Launcher.Session, version));
					Assert.Null(SettingsManager.ReadSettingsFile(folder, host.Launcher.Session, version + 1f));
					Assert.Null(SettingsManager.ReadSettingsFile(folder, new Encryptor("OtherKey-4567", true), version));
				}
				finally
				{
					settings.Resolution.MusicOn = music;
					settings.Resolution.CardTexQuality = quality;
					settings.SaveSettings(false);
				}
			});
		}

		// The player's options file is read back as saved; one of another version is deleted and the
		// defaults used, as UserOptionsManager.LoadSolOptions says.
		[Fact]
		public void PlayerOptionsAreReadBack_AndAFileOfAnotherVersionIsDeletedForTheDefaults()
		{
			host.AtMain();
			host.Run(() =>
			{
				UserOptionsManager user = host.Session.GetUserOptions();
				string file = (string)typeof(UserOptionsManager).GetMethod("GetOptionsFullFilename", BindingFlags.NonPublic | BindingFlags.Instance)
					.Invoke(user, new object[] { UserOptionsManager.UserFileKind.Options, false });
				Assert.True(user.SaveAll());
				string saved = File.ReadAllText(file);
				try
				{
					user.GetOptions().Misc.ShowDeckNumCards = false;
					Assert.True(user.SaveAll());
					Assert.True(user.LoadAll(false, false));
					Assert.False(user.GetOptions().Misc.ShowDeckNumCards);

					File.WriteAllText(file, Regex.Replace(File.ReadAllText(file), "\"FileVersion\":\\s*7(\\.0)?", "\"FileVersion\": 6.0"));
					Assert.False(user.LoadAll(false, false));
					Assert.False(File.Exists(file));
					Assert.True(user.GetOptions().Misc.ShowDeckNumCards);
				}
				finally
				{
					File.WriteAllText(file, saved);
					user.LoadAll(false, false);
				}
			});
		}

		// Player -> uUSR -> New (uNEW: name, Continue) -> MAIN as the new player; Player -> Load (uLOD)
		// lists both; a player file that no longer loads is offered Reset, remade under its name and loaded;
		// Delete removes it; Load brings "tester" back.
		[Fact]
		public void APlayerIsCreatedListedLoadedResetAndDeletedThroughThePlayerScreens()
		{
			const string name = "friend";
			host.AtMain();
			// uNEW's Continue and uLOD's Load restyle their button while they work
			// (UserCreateScreen.RefreshControls) and then put its own texture back, without an error.
			var restyled = new System.Collections.Generic.List<string>();
			Log2.LogHandler onLog = a => { if (a.Level >= Log2.LogLevel2.Error && a.Caller.Contains("RefreshControls")) lock (restyled) restyled.Add(a.Caller + ": " + a.Message); };
			Log2.Subscribe(onLog);
			try
			{
				ChangePlayer();
				// The language flag's list has a row for every language.
				host.Click(host.Run(() => Users.GetUserPanel().LanguageFlagButton));
				host.Run(() =>
				{
					Assert.True(Windows.IsPopupOn());
					Control list = Windows.GetPopupList();
					Assert.True(list.GetBounds().H >= LanguageManager.GetLanguageCount() * Windows.GetSlot().ButtonHeight,
						"language list " + list.GetBounds().H + " high for " + LanguageManager.GetLanguageCount());
					Windows.EndPopup(MessageWindowManager.PopupResult.None);
				});
				host.Frames(1);

				host.Click(host.Run(() => Users.GetUserPanel().NewButton));
				Until(() => Flow.CurrentState() == UserMenu.NewKey, "uNEW");
				host.Click(host.Run(() => Users.GetNewPanel().NameButton));
				Until(() => Windows.IsPopupOn(), "name prompt");
				for (int i = 0; i < 24; i++) host.Key(VirtualKey.Backspace);
				foreach (char c in name) host.Key((VirtualKey)char.ToUpperInvariant(c));
				host.Key(VirtualKey.Enter);
				if (host.Run(() => Windows.IsPopupOn())) host.Click(host.Run(() => Windows.GetFirstPopupButton()));
				host.Frames(10);
				host.Click(host.Run(() => Users.GetNewPanel().ContinueButton));
				Until(() => Flow.CurrentState() == MainMenuScreen2.MainScreen, "MAIN after Continue");
				host.PickCountryIfAsked();
				host.AtMain();
				Assert.Equal(name, host.Run(() => host.Session.GetUser(false).GetName()));
				Assert.True(File.Exists(UserFile(name)));
				Assert.Equal(name, host.Run(() => host.Session.GetSettings(false).Resolution.LastUserLoaded));

				ChangePlayer();
				host.Click(host.Run(() => Users.GetUserPanel().LoadButton));
				Until(() => Flow.CurrentState() == UserMenu.LoadKey, "uLOD");
				Assert.True(PlayerRow(name) >= 0 && PlayerRow(GameHost.PlayerName) >= 0);
				// The list under the pointer draws the players' rows only: no empty row asks for a player's file.
				host.Run(() =>
				{
					Engine.Dimension b = Users.GetLoadPanel().PanelControl.GetScreenBounds();
					typeof(AppGame).GetMethod("OnMouseMove", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(host.Launcher,
						new object[] { (b.X + b.W / 2) / host.Launcher.ViewportManager.inverseScale.X, (b.Y + b.H - 4) / host.Launcher.ViewportManager.inverseScale.Y });
				});
				var logged = new System.Collections.Generic.List<string>();
				Log2.LogHandler onDraw = a => { lock (logged) logged.Add(a.Caller); };
				Log2.Subscribe(onDraw);
				try { host.Frames(3); } finally { Log2.Unsubscribe(onDraw); }
				Assert.DoesNotContain(logged, c => c.Contains("DrawUserItem"));

				// The file spoilt: listed still; Load offers Reset / Delete / Cancel; Reset remakes the player under
				// its name (uNEW's TryCreateUser) and loads it.
				File.WriteAllText(UserFile(name), "not a player");
				host.Run(() => Users.GetLoadPanel().ApplyData(null));
				LoadPlayer(name);
				Assert.True(host.Run(() => Windows.IsPopupOn()), "no Reset/Delete offer");
				host.Click(host.Run(() => Windows.GetFirstPopupButton()));
				Until(() => Flow.CurrentState() == MainMenuScreen2.MainScreen, "MAIN after Reset");
				host.AtMain();
				Assert.Equal(name, host.Run(() => host.Session.GetUser(false).GetName()));

				ChangePlayer();
				host.Click(host.Run(() => Users.GetUserPanel().LoadButton));
				Until(() => Flow.CurrentState() == UserMenu.LoadKey, "uLOD");
				int row = PlayerRow(name);
				host.Run(() => Users.GetLoadPanel().PanelControl.Select(row));
				host.Click(host.Run(() => Users.GetLoadPanel().DeleteButton));
				Until(() => Windows.IsPopupOn(), "delete question");
				host.Click(host.Run(() => Windows.GetFirstPopupButton()));
				host.Frames(1);
				Assert.Equal(-1, PlayerRow(name));
				Assert.False(File.Exists(UserFile(name)));

				LoadPlayer(GameHost.PlayerName);
				Until(() => Flow.CurrentState() == MainMenuScreen2.MainScreen, "MAIN after Load");
				Assert.Equal(GameHost.PlayerName, host.Run(() => host.Session.GetUser(false).GetName()));
				Assert.Equal(GameHost.PlayerName, host.Run(() => host.Session.GetSettings(false).Resolution.LastUserLoaded));
			}
			finally
			{
				Log2.Unsubscribe(onLog);
				BackToMain();
				host.Run(() => { if (host.Session.GetModules().GameModule.UserFileExists(name)) host.Session.GetModules().GameModule.DeleteUser(name, false); });
			}
			Assert.Equal(GameHost.PlayerName, host.Run(() => host.Session.GetUser(false).GetName()));
			Assert.Empty(restyled);
		}

		// The country list's first row (Afghanistan, index 0) is a country that Continue takes, with no
		// "Please select a country first".
		[Fact]
		public void TheCountryListsFirstRowIsTakenByContinue()
		{
			host.AtMain();
			string country = host.Run(() => host.Session.GetUser(false).CountryCode);
			try
			{
				host.Run(() => Windows.OpenScreen(CountryFlagMap.CountryTag, null));
				Until(() => Flow.CurrentState() == CountryFlagMap.CountryTag, "mCTY");
				host.Run(() => Users.GetAccessPanel().CountryList.Select(0, 0, 0));
				host.Click(host.Run(() => Users.GetAccessPanel().ContinueButton));
				host.Frames(2);
				Assert.False(host.Run(() => Windows.IsPopupOn()), "Continue on the first row asks for a country.");
				Assert.NotEqual(CountryFlagMap.CountryTag, host.CurrentScreen());
				Assert.Equal("AF", host.Run(() => Users.GetAccessPanel().SelectedCountry));
			}
			finally
			{
				host.Run(() => host.Session.GetUser(false).CountryCode = country);
				BackToMain();
			}
		}

		// A won game's score (ScoreKeeper.RecordGameScore, as PlayStats records a win) goes into the
		// variant's local table, best first, and the scores screen (SCOR) reads it back from the file.
		[Fact]
		public void AWonGamesScoreTakesItsPlaceInTheLocalTable()
		{
			KeepingTheScores((keeper, path) =>
			{
				host.Run(() =>
				{
					var game = host.Session.GetUserOptions(false).GetCurrentGameOptions();
					foreach (int score in new[] { 700, 1900, 1200 })
					{
						game.GameScore = score;
						game.GameTimeDeciSecs = 1500;
						keeper.RecordGameScore();
					}
					Assert.NotNull(keeper.GetLastScore());
					Assert.Equal(1200, FlagAccessors.RefValue1(keeper.GetLastScore()));
					// The local list, as the screen's Which selector saves it (a new player starts on World).
					host.Session.GetOptions(false).Scores.Which = UserOptionsManager.ScoresWhich.Local;
					Windows.OpenScreen(MainMenuScreen2.ScoresScreen, null);
				});
				host.Frames(2);
				Assert.Equal(MainMenuScreen2.ScoresScreen, host.CurrentScreen());
				host.Run(() =>
				{
					var mine = keeper.periodScores.Where(s => s.UserName == GameHost.PlayerName && FlagAccessors.RefValue2(s) == 1500).ToList();
					Assert.Equal(new[] { 1900, 1200, 700 }, mine.Select(s => FlagAccessors.RefValue1(s)).ToArray());
					Assert.True(keeper.ScoreIndex >= 0);
					Assert.Equal(1200, FlagAccessors.RefValue1(keeper.periodScores[keeper.ScoreIndex]));
					int column = (int)typeof(Screens.ScoresMenu).GetField("_colScore", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Menus.GetStatsPanel());
					Assert.Equal("1900", Menus.GetStatsPanel().GetCellText(keeper.periodScores.IndexOf(mine[0]), column));
				});
				// The best score is drawn in its cell of the table shown, right-aligned (within the row's lines).
				Engine.Dimension best = host.Run(() =>
				{
					int column = (int)typeof(Screens.ScoresMenu).GetField("_colScore", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Menus.GetStatsPanel());
					int row = keeper.periodScores.FindIndex(s => s.UserName == GameHost.PlayerName && FlagAccessors.RefValue1(s) == 1900);
					Assert.True(Menus.GetStatsPanel().ScoresList.GetCellBounds2(row, column, out Engine.Dimension d));
					return new Engine.Dimension(d.X + d.W / 2, d.Y + d.H / 4, d.W / 2, d.H / 2);
				});
				Assert.True(host.Lit(best)[0] > 0, "The best score is not drawn.");
			});
		}

		// A won game's score recorded (as PlayStats records a win), from a deal number or a random deal,
		// the local table opened on SCOR and its Submit pressed. Returns the score file as it was before Submit.
		byte[] SubmitWonGame(ScoreKeeper keeper, string path, bool dealNumber)
		{
			host.Run(() =>
			{
				Rules.Board.vars.GameStartedWithSeed = dealNumber;
				var game = host.Session.GetUserOptions(false).GetCurrentGameOptions();
				game.GameScore = 150000;
				game.GameTimeDeciSecs = 1700;
				keeper.RecordGameScore();
				host.Session.GetOptions(false).Scores.Which = UserOptionsManager.ScoresWhich.Local;
				Windows.OpenScreen(MainMenuScreen2.ScoresScreen, null);
			});
			host.Frames(2);
			byte[] before = host.Run(() => File.ReadAllBytes(path));
			host.Click(host.Run(() => Menus.GetStatsPanel().SubmitButton));
			Until(() => Windows.IsPopupOn(), "message after Submit");
			return before;
		}

		GenClass Rules => (GenClass)typeof(GameSession2).GetMethod("GetGameRules", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(host.Session, null);

		bool HoldsTheScore(ScoreKeeper keeper) => host.Run(() =>
		{
			keeper.LoadLocalScores();
			return keeper.localScores.Any(s => s.UserName == GameHost.PlayerName && FlagAccessors.RefValue1(s) == 150000 && FlagAccessors.RefValue2(s) == 1700);
		});

		void KeepingTheScores(Action<ScoreKeeper, string> check)
		{
			host.AtMain();
			ScoreKeeper keeper = host.Run(() => host.Session.GetScoreboard());
			string path = host.Run(() => keeper.GetScoreFilePath(true, false));
			byte[] saved = File.Exists(path) ? File.ReadAllBytes(path) : null;
			var game = host.Run(() => host.Session.GetUserOptions(false).GetCurrentGameOptions());
			int oldScore = game.GameScore, oldTime = game.GameTimeDeciSecs;
			var which = host.Run(() => host.Session.GetOptions(false).Scores.Which);
			try
			{
				check(keeper, path);
			}
			finally
			{
				host.Run(() =>
				{
					Rules.Board.vars.GameStartedWithSeed = false;
					game.GameScore = oldScore;
					game.GameTimeDeciSecs = oldTime;
					if (saved != null) File.WriteAllBytes(path, saved); else File.Delete(path);
					keeper.LoadLocalScores();
					keeper.ScoreIndex = -1;
					host.Session.GetOptions(false).Scores.Which = which;
				});
				BackToMain();
			}
		}

		// Submit for a deal-number game tells that such games are not sent; its one button closes the
		// message and the score stays in the file (it was removed: the button ran ScoreKeeper.OnGameEvent).
		[Fact]
		public void ClosingTheDealNumberSubmitMessageKeepsTheScore()
		{
			KeepingTheScores((keeper, path) =>
			{
				byte[] before = SubmitWonGame(keeper, path, true);
				Assert.Equal(LanguageManager.FetchText("Score_InternetGameNumberMessage").GetKey(), host.Run(() => Windows.GetPopupText().GetText()));
				host.Click(host.Run(() => Windows.GetFirstPopupButton()));
				Until(() => !Windows.IsPopupOn(), "the message closes");
				Assert.Equal(before, host.Run(() => File.ReadAllBytes(path)));
				Assert.True(HoldsTheScore(keeper), "The deal-number score was removed.");
			});
		}

		// Submit for a random deal goes to HighScores.SubmitScore, whose server (a .example address) can't
		// be reached: the failure is shown with its title as the title, its message as the text and an OK button.
		[Fact]
		public void SubmitOfARandomDealShowsTheFailureWithItsTitleAndText()
		{
			KeepingTheScores((keeper, path) =>
			{
				SubmitWonGame(keeper, path, false);
				Assert.Equal(LanguageManager.FetchTextOrDefault("Common_Error", "Error", false).GetKey(), host.Run(() => Windows.GetPopupWindow().GetTitleText()));
				Assert.StartsWith("Problem encountered", host.Run(() => Windows.GetPopupText().GetText()));
				Assert.Equal(LanguageManager.FetchTextOrDefault("Common_ButtonOk", "OK", false).GetKey(), host.Run(() => Windows.GetFirstPopupButton().GetFirstText()));
				host.Click(host.Run(() => Windows.GetFirstPopupButton()));
				Until(() => !Windows.IsPopupOn(), "the message closes");
				Assert.True(HoldsTheScore(keeper), "The score is not in the local table.");
			});
		}

		// The messages HighScores.SubmitScore hands the submission callback (ScoreKeeper.OnSubmitProgress)
		// as a score is sent: "Submitting..." without buttons, then the answer with its title and text, which
		// closes by itself after the seconds to show that come with it (a score submitted).
		[Fact]
		public void SubmissionMessagesShowAsHandedAndATimedOneClosesByItself()
		{
			host.AtMain();
			var callback = (HighScores.MessageCallback)Delegate.CreateDelegate(typeof(HighScores.MessageCallback), host.Run(() => host.Session.GetScoreboard()), "OnSubmitProgress");
			try
			{
				host.Run(() => Assert.True(callback(true, false, null, null) && callback(false, true, null, "Submitting your score...")));
				Assert.Equal("Submitting your score...", host.Run(() => Windows.GetPopupText().GetText()));
				Assert.Null(host.Run(() => Windows.GetFirstPopupButton()));
				host.Run(() => Assert.True(callback(false, false, "Congratulations!", "Your score was submitted successfully!", 3)));
				Assert.Equal("Your score was submitted successfully!", host.Run(() => Windows.GetPopupText().GetText()));
				Assert.Equal("Congratulations!", host.Run(() => Windows.GetPopupWindow().GetTitleText()));
				DateTime until = DateTime.Now.AddSeconds(2);
				while (DateTime.Now < until) host.Frames(1);
				Assert.True(host.Run(() => Windows.IsPopupOn()), "The message closed too soon.");
				Until(() => !Windows.IsPopupOn(), "the message closes after 3 seconds");
			}
			finally { BackToMain(); }
		}

		// Jobs 22 and 23: Share -> the unlock question -> RECM; Add contact -> CONN, and the list's New -> CONN again;
		// the two contacts saved are listed and drawn on CONL and on RECM with their Recommend and Verify buttons.
		// Recommend goes to RecommendMailer, whose server (a .example address) can't be reached here, so the screen
		// says so; Verify asks for the friend's code. One contact removed with "-" stays removed for the next start
		// (Contacts.dat read anew); the other one too, then Back returns to MAIN.
		[Fact]
		public void ShareOpensRecommend_TwoContactsAreAddedListedAndRemoved()
		{
			host.AtMain();
			try
			{
				PressInMenu(() => Menus.Start().ShareButton);
				Until(() => Windows.IsPopupOn(), "unlock question");
				host.Click(host.Run(() => Windows.GetFirstPopupButton()));
				Until(() => Flow.CurrentState() == RecommendController.RecommendScreenId, "RECM");
				var recommend = host.Run(() => (Screens.RecommendScreen)typeof(RecommendController).GetField("recommendScreen", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Menus.GetToolbarPanel()));
				var list = host.Run(() => (Screens.ContactsListScreen)typeof(ContactsNavigator).GetField("m_listScreen", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Menus.GetMessagePanel()));
				Assert.Equal(0, host.Run(() => Contacts(recommend).Count()));

				foreach (var (first, last, email) in new[] { ("Ann", "Lee", "ann@example.com"), ("Bo", "Ng", "bo@example.com") })
				{
					host.Click(host.Run(() => first == "Ann" ? recommend.AddContactButton : list.AddButton));
					Until(() => Flow.CurrentState() == ContactsNavigator.ContactsEditRequest, "CONN");
					var edit = host.Run(() => (Screens.ContactEditScreen)typeof(ContactsNavigator).GetField("m_editScreen", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Menus.GetMessagePanel()));
					// The names are typed into plain fields (EnableAutoCapitalise), not the masked kind that
					// Control draws as '*' (SetFlagY).
					Assert.False(host.Run(() => Masked(edit.FirstNameField) || Masked(edit.LastNameField)), "The name fields are masked.");
					// The fields as typed (an address's '@' has no key of its own here).
					host.Run(() => { edit.FirstNameField.SetText(first, false); edit.LastNameField.SetText(last, false); edit.EmailField.SetText(email, false); });
					host.Click(host.Run(() => edit.OkButton));
					Until(() => Flow.CurrentState() != ContactsNavigator.ContactsEditRequest, "OK leaves CONN");
					host.Frames(2);
					Assert.Equal(ContactsNavigator.ContactsListRequest, host.CurrentScreen());
				}
				// Back on the list (CONL), both contacts listed and drawn; Back (Escape) returns to RECM.
				Assert.Equal(2, host.Run(() => list.ContactsList.GetRowCount()));
				Assert.Contains("Bo", host.Run(() => list.ContactsList.GetCellText(1, 0).GetKey()));
				Assert.All(host.Lit(Cells(list.ContactsList, 2, 0)), lit => Assert.True(lit > 0, "A contact is not drawn on CONL."));
				host.Key(VirtualKey.Escape);
				Until(() => Flow.CurrentState() == RecommendController.RecommendScreenId, "RECM after Back");
				Assert.Equal(2, host.Run(() => recommend.ContactsList.GetRowCount()));
				Assert.Equal("bo@example.com", host.Run(() => Contacts(recommend).GetContact(1).Email));
				Engine.Dimension[] buttons = host.Run(() => new[] { "recommendButtons", "verifyButtons" }.SelectMany(f => Buttons(recommend, f)).Select(b => b.GetScreenBounds()).ToArray());
				Assert.All(host.Lit(Cells(recommend.ContactsList, 2, 1).Concat(buttons).ToArray()),
					lit => Assert.True(lit > 0, "A contact or its Recommend or Verify button is not drawn on RECM."));

				host.Click(host.Run(() => Buttons(recommend, "recommendButtons")[0]));
				Until(() => Windows.IsPopupOn(), "send result");
				Assert.Contains("problem", host.Run(() => Windows.GetPopupText().GetText()));
				Assert.False(RecommendMailer.WasSent());
				host.Run(() => Windows.EndPopup(MessageWindowManager.PopupResult.None));
				host.Frames(1);
				host.Click(host.Run(() => Buttons(recommend, "verifyButtons")[0]));
				Until(() => Windows.IsPopupOn(), "code question");
				Assert.Contains("code", host.Run(() => Windows.GetPopupText().GetText()));
				host.Run(() => Windows.EndPopup(MessageWindowManager.PopupResult.None));
				host.Frames(1);

				// "-" on the last row, answered Yes, each time: Ann is left first, also for the next start.
				foreach (string left in new[] { "ann@example.com", null })
				{
					host.Click(host.Run(() => Buttons(recommend, "deleteButtons")[Contacts(recommend).Count() - 1]));
					Until(() => Windows.IsPopupOn(), "remove question");
					host.Click(host.Run(() => Windows.GetFirstPopupButton()));
					host.Frames(1);
					host.Run(() =>
					{
						ContactManager next = new ContactManager(host.Launcher, host.Launcher.Session);
						Assert.Equal(left == null ? 0 : 1, Contacts(recommend).Count());
						Assert.Equal(left == null ? 0 : 1, next.Count());
						if (left != null) Assert.Equal(left, next.GetContact(0).Email);
					});
				}

				host.Key(VirtualKey.Escape);
				host.Frames(2);
				Assert.Equal(MainMenuScreen2.MainScreen, host.CurrentScreen());
			}
			finally { BackToMain(); }
		}

		// The file panel's list (FileDialog) under a root with no standard folder below it starts at the root
		// (SetStartDir(null) called itself without end); a root cleared with null is no root (it was read).
		[Fact]
		public void FileDialogUnderARootWithoutStandardFoldersStartsAtIt_AndAClearedRootIsNone()
		{
			string root = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "fd-root-" + Guid.NewGuid().ToString("N"))).FullName;
			try
			{
				host.Run(() =>
				{
					var dialog = new FileDialog(host.Launcher);
					Assert.True(dialog.SetRootDir(root));
					dialog.SetStartDir(null);
					Assert.Equal(root, dialog.GetCurrentDir());
					Assert.True(dialog.SetRootDir(null));
					dialog.SetStartDir(host.Home);
					Assert.Equal(host.Home, dialog.GetCurrentDir());
				});
			}
			finally { Directory.Delete(root); }
		}

		// A dialog rooted in Documents/Decks whose start dir is gone falls back to Documents, shorter than its
		// root: the path shows the whole dir and the folder is listed (it threw).
		[Fact]
		public void FileDialogFallingBackAboveItsRootListsThatFolder()
		{
			string documents = Path.Combine(host.Home, "Documents"), root = Path.Combine(documents, "Decks");
			Directory.CreateDirectory(Path.Combine(root, "Old"));
			try
			{
				host.Run(() =>
				{
					var dialog = new FileDialog(host.Launcher);
					Control path = new Control(Windows, "Path", null, Control.ControlKind.Button, "MWIN_TEXBUT_NONE", "", 0, 0, 200, 20);
					Control files = new Control(Windows, "Files", null, Control.ControlKind.List, "MWIN_TEXBUT_NONE", "", 0, 0, 200, 100);
					files.Arrange();
					typeof(FileDialog).GetField("pathButton", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(dialog, path);
					typeof(FileDialog).GetField("filesButton", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(dialog, files);
					dialog.SetRootDir(root);
					dialog.SetStartDir(Path.Combine(root, "Old"));
					Directory.Delete(Path.Combine(root, "Old"));
					dialog.Reload();
					Assert.Equal(documents, dialog.GetCurrentDir());
					Assert.Equal(documents, path.GetText());
				});
			}
			finally { Directory.Delete(root, true); }
		}

		// Two contacts with the same name and different addresses are both there when the saved list is read again.
		[Fact]
		public void ContactsWithTheSameNameAreBothKeptForTheNextStart()
		{
			int[] counts = host.Run(() =>
			{
				ContactManager contacts = new ContactManager(host.Launcher, host.Launcher.Session);
				int start = contacts.Count();
				contacts.AddContact("Ann", "Lee", "ann@example.com", false, false, out _);
				contacts.AddContact("Ann", "Lee", "ann.lee@example.com", false, true, out _);
				int read = new ContactManager(host.Launcher, host.Launcher.Session).Count();
				while (contacts.Count() > start) contacts.RemoveContact(contacts.Count() - 1);
				return new[] { start + 2, read };
			});
			Assert.Equal(counts[0], counts[1]);
		}

		// Where rows 0 to count-1 of a table draw the given column (screen units).
		Engine.Dimension[] Cells(DeckGenerator.TableView table, int count, int column) => host.Run(() =>
			Enumerable.Range(0, count).Select(row => { table.GetCellBounds2(row, column, out Engine.Dimension d); return d; }).ToArray());

		// The text state's flag that Control's drawing reads to draw a field's text as '*'.
		static bool Masked(Control field)
		{
			object state = typeof(Control).GetField("state", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(field);
			return (bool)state.GetType().GetField("IsMouseDown").GetValue(state);
		}

		static ContactManager Contacts(Screens.RecommendScreen screen) =>
			(ContactManager)typeof(Screens.RecommendScreen).GetField("contacts", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(screen);

		static Control[] Buttons(Screens.RecommendScreen screen, string field) =>
			(Control[])typeof(Screens.RecommendScreen).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(screen);
	}
}
