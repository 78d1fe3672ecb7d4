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
	/// App/Friends (issue 9) and the jobs on it: the settings file, the players (uUSR, uNEW, uLOD),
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

		// Issue 6: the player's options file is read back as saved; one of another version is deleted and the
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

		// Job 16: Player -> uUSR -> New (uNEW: name, Continue) -> MAIN as the new player; Player -> Load (uLOD)
		// lists both; a player file that no longer loads is offered Reset, remade under its name and loaded;
		// Delete removes it; Load brings "tester" back.
		[Fact]
		public void APlayerIsCreatedListedLoadedResetAndDeletedThroughThePlayerScreens()
		{
			const string name = "friend";
			host.AtMain();
			// Issue 17: uNEW's Continue and uLOD's Load restyle their button while they work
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
				host.AtMain();
				Assert.Equal(name, host.Run(() => host.Session.GetUser(false).GetName()));
				Assert.True(File.Exists(UserFile(name)));
				Assert.Equal(name, host.Run(() => host.Session.GetSettings(false).Resolution.LastUserLoaded));

				ChangePlayer();
				host.Click(host.Run(() => Users.GetUserPanel().LoadButton));
				Until(() => Flow.CurrentState() == UserMenu.LoadKey, "uLOD");
				Assert.True(PlayerRow(name) >= 0 && PlayerRow(GameHost.PlayerName) >= 0);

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

		// Job 12: a won game's score (ScoreKeeper.RecordGameScore, as PlayStats records a win) goes into the
		// variant's local table, best first, and the scores screen (SCOR) reads it back from the file.
		[Fact]
		public void AWonGamesScoreTakesItsPlaceInTheLocalTable()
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
				host.Run(() =>
				{
					foreach (int score in new[] { 700, 1900, 1200 })
					{
						game.GameScore = score;
						game.GameTimeDeciSecs = 1500;
						keeper.RecordGameScore();
					}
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
			}
			finally
			{
				host.Run(() =>
				{
					game.GameScore = oldScore;
					game.GameTimeDeciSecs = oldTime;
					if (saved != null) File.WriteAllBytes(path, saved); else File.Delete(path);
					keeper.ScoreIndex = -1;
					host.Session.GetOptions(false).Scores.Which = which;
				});
				BackToMain();
			}
		}

		// Jobs 22 and 23: Share -> the unlock question -> RECM; Add contact -> CONL -> CONN; the contact saved is
		// listed; Recommend goes to RecommendMailer, whose server (a .example address) can't be reached here, so
		// the screen says so; the contact removed, Back returns to MAIN.
		[Fact]
		public void ShareOpensRecommend_AContactIsAddedListedAndRemoved()
		{
			host.AtMain();
			try
			{
				PressInMenu(() => Menus.Start().ShareButton);
				Until(() => Windows.IsPopupOn(), "unlock question");
				host.Click(host.Run(() => Windows.GetFirstPopupButton()));
				Until(() => Flow.CurrentState() == RecommendController.RecommendScreenId, "RECM");
				var recommend = host.Run(() => (Screens.RecommendScreen)typeof(RecommendController).GetField("recommendScreen", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Menus.GetToolbarPanel()));
				Assert.Equal(0, host.Run(() => Contacts(recommend).Count()));

				host.Click(host.Run(() => recommend.AddContactButton));
				Until(() => Flow.CurrentState() == ContactsNavigator.ContactsEditRequest, "CONN");
				var edit = host.Run(() => (Screens.ContactEditScreen)typeof(ContactsNavigator).GetField("m_editScreen", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Menus.GetMessagePanel()));
				// Issue 17: the names are typed into plain fields (EnableAutoCapitalise), not the masked kind
				// that Control draws as '*' (SetFlagY).
				Assert.False(host.Run(() => Masked(edit.FirstNameField) || Masked(edit.LastNameField)), "The name fields are masked.");
				// The fields as typed (an address's '@' has no key of its own here).
				host.Run(() => { edit.FirstNameField.SetText("Ann", false); edit.LastNameField.SetText("Lee", false); edit.EmailField.SetText("ann@example.com", false); });
				host.Click(host.Run(() => edit.OkButton));
				Until(() => Flow.CurrentState() != ContactsNavigator.ContactsEditRequest, "OK leaves CONN");
				host.Frames(2);
				// Back on the list (CONL), the contact listed; Back (Escape) returns to RECM.
				Assert.Equal(ContactsNavigator.ContactsListRequest, host.CurrentScreen());
				host.Run(() =>
				{
					DeckGenerator.TableView list = ((Screens.ContactsListScreen)typeof(ContactsNavigator).GetField("m_listScreen", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Menus.GetMessagePanel())).ContactsList;
					Assert.Equal(1, list.GetRowCount());
					Assert.Contains("Ann", list.GetCellText(0, 0).GetKey());
				});
				host.Key(VirtualKey.Escape);
				Until(() => Flow.CurrentState() == RecommendController.RecommendScreenId, "RECM after Back");
				host.Run(() =>
				{
					Assert.Equal(1, Contacts(recommend).Count());
					Assert.Equal("ann@example.com", Contacts(recommend).GetContact(0).Email);
					Assert.Equal(1, recommend.ContactsList.GetRowCount());
					Assert.Equal(1, new ContactManager(host.Launcher, host.Launcher.Session).Count());
				});

				host.Click(host.Run(() => Buttons(recommend, "recommendButtons")[0]));
				Until(() => Windows.IsPopupOn(), "send result");
				Assert.Contains("problem", host.Run(() => Windows.GetPopupText().GetText()));
				Assert.False(RecommendMailer.WasSent());
				host.Run(() => Windows.EndPopup(MessageWindowManager.PopupResult.None));
				host.Frames(1);

				host.Click(host.Run(() => Buttons(recommend, "deleteButtons")[0]));
				Until(() => Windows.IsPopupOn(), "remove question");
				host.Click(host.Run(() => Windows.GetFirstPopupButton()));
				host.Frames(1);
				Assert.Equal(0, host.Run(() => Contacts(recommend).Count()));
				Assert.Equal(0, host.Run(() => new ContactManager(host.Launcher, host.Launcher.Session).Count()));

				host.Key(VirtualKey.Escape);
				host.Frames(2);
				Assert.Equal(MainMenuScreen2.MainScreen, host.CurrentScreen());
			}
			finally { BackToMain(); }
		}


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
