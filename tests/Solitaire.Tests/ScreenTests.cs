using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using App;
using App.Friends;
using Core;
using Xunit;

namespace Solitaire.Tests
{
	/// <summary>
	/// The screens: the registry MainMenuScreen2 fills through ScreenHost, and each
	/// registered screen opened and left through the program's own navigation.
	/// </summary>
	[Collection("Game")]
	public class ScreenTests
	{
		readonly GameHost host;

		public ScreenTests(GameHost host) { this.host = host; }

		MainMenuScreen2 Menus => (MainMenuScreen2)host.Session.GetScreens(false);
		ScreenHost Flow => host.Session.GetScreens(false);
		MessageWindowManager Windows => host.Session.GetWindows(false);

		// The flow's entries, in registration order (ScreenFlow keeps them private).
		static List<ScreenFlow.ScreenEntry> Registry(ScreenHost screens)
		{
			object flow = typeof(ScreenHost).GetField("flow", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(screens);
			return (List<ScreenFlow.ScreenEntry>)typeof(ScreenFlow).GetField("screensP", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(flow);
		}

		// Leaves the shared program at MAIN whatever a failed test left.
		void BackToMain()
		{
			host.Run(() =>
			{
				if (Windows.IsPopupOn()) Windows.EndPopup(MessageWindowManager.PopupResult.None);
				if (Flow.CurrentState() == MainMenuScreen2.MainScreen && Windows.IsOpen()) return;
				if (Flow.IsActive() && Windows.IsOpen()) Flow.Show(MainMenuScreen2.MainScreen, null);
				else Windows.PushScreen(MainMenuScreen2.MainScreen, -1);
			});
			host.Frames(1);
		}

		// Every screen MainMenuScreen2.IsReady registers, with UserMenu.ApplyAll, OptionsMenu.Validate,
		// DeckScreens.RegisterScreens, RecommendController.Show and ContactsNavigator.Show, in that order.
		static readonly (ScreenId Id, Type Class)[] Registered =
		{
			(MainMenuScreen2.IntroScreen, typeof(Screens.GameplayMenuScreen)),
			(MainMenuScreen2.MainScreen, typeof(Screens.MainMenuScreen)),
			(MainMenuScreen2.StatsScreen, typeof(Screens.StatisticsScreen)),
			(MainMenuScreen2.ScoresScreen, typeof(Screens.ScoresMenu)),
			(MainMenuScreen2.AwardsScreen, typeof(Screens.AwardsScreen)),
			(MainMenuScreen2.AboutScreen, typeof(DeckGenerator.MainScreen)),
			(MainMenuScreen2.HelpScreen, typeof(Screens.HelpScreen)),
			(MainMenuScreen2.GameOverScreen, typeof(Screens.GameOverScreen)),
			(MainMenuScreen2.InGameMenuScreen, typeof(Screens.GameMenuScreen)),
			(MainMenuScreen2.VideosScreen, typeof(Screens.VideosScreen)),
			(MainMenuScreen2.PlayerScreen, typeof(Screens.MusicPlayerScreen)),
			(MainMenuScreen2.PauseScreen, typeof(Screens.SessionMenuScreen)),
			(MainMenuScreen2.PopupScreen, typeof(Screens.UndoCheatScreen)),
			(MainMenuScreen2.DlcOffersScreen, typeof(Screens.PackShopScreen)),
			(MainMenuScreen2.DlcCodeScreen, typeof(Screens.CodeEntryScreen)),
			(MainMenuScreen2.FinishScreen, typeof(Screens.GameVideoScreen)),
			(MainMenuScreen2.FriendsScreen, typeof(Screens.NullPurchaseScreen)),
			(MainMenuScreen2.FriendsListScreen, typeof(Screens.FallbackScreen)),
			(MainMenuScreen2.GameAdsScreen, typeof(Screens.GameAdScreen)),
			(UserMenu.UserSelectKey, typeof(Screens.UserLoadScreen)),
			(UserMenu.UserKey, typeof(Screens.UserSelectionScreen)),
			(UserMenu.LoadKey, typeof(Screens.UserSelectScreen)),
			(UserMenu.NewKey, typeof(Screens.UserCreateScreen)),
			(CountryFlagMap.CountryTag, typeof(Screens.CountrySelectPanel)),
			(OptionsMenu.OptionsKey, typeof(Screens.OptionsScreen2)),
			(OptionsMenu.CameraKey, typeof(Screens.CameraSettingsPanel)),
			(OptionsMenu.SystemKey, typeof(Screens.DisplayScreen)),
			(OptionsMenu.LightsKey, typeof(Screens.LightingScreen)),
			(OptionsMenu.SettingsKey, typeof(Screens.BoardsScreen)),
			(OptionsMenu.EditKey, typeof(Screens.TableEditScreen)),
			(OptionsMenu.StartupKey, typeof(Screens.StartupOptionsScreen)),
			(OptionsMenu.LogKey, typeof(Screens.LogScreen)),
			(OptionsMenu.KeysKey, typeof(Screens.KeyHelpScreen)),
			(OptionsMenu.ControllersKey, typeof(Screens.ControllerSettingsPanel)),
			(DeckScreens.CardsDeckTabId, typeof(Screens.DeckEditorScreen)),
			(DeckScreens.DeckGenTabId, typeof(Screens.DeckGenScreen)),
			(DeckScreens.PrintTabId, typeof(Screens.PrintDeckScreen)),
			(DeckScreens.PublishTabId, typeof(Screens.PublishDeckScreen)),
			(RecommendController.RecommendScreenId, typeof(Screens.RecommendScreen)),
			(ContactsNavigator.ContactsListRequest, typeof(Screens.ContactsListScreen)),
			(ContactsNavigator.ContactsEditRequest, typeof(Screens.ContactEditScreen)),
		};

		[Fact]
		public void RegistryHoldsEveryScreenUnderItsId_AndRefusesASecondUse()
		{
			host.Run(() =>
			{
				MainMenuScreen2 screens = Menus;
				List<ScreenFlow.ScreenEntry> entries = Registry(screens);
				Assert.Equal(Registered.Select(r => r.Id.ToString()), entries.Select(e => e.Screen.ToString()));
				for (int i = 0; i < Registered.Length; i++)
				{
					Assert.IsType(Registered[i].Class, entries[i].Controller);
					Assert.Same(screens, entries[i].Controller.GetController());
				}
				ScreenElement Of(ScreenId id) => entries.Single(e => e.Screen == id).Controller;
				// The objects the registry's getters hand out are the ones registered.
				Assert.Same(screens.Start(), Of(MainMenuScreen2.MainScreen));
				Assert.Same(screens.GetStatsPanel(), Of(MainMenuScreen2.ScoresScreen));
				Assert.Same(screens.GetDebugPanel(), Of(MainMenuScreen2.PauseScreen));
				Assert.Same(screens.GetOptionsMenu().GetOptionsPage(), Of(OptionsMenu.OptionsKey));
				Assert.Same(screens.GetCountryScores().GetNewPanel(), Of(UserMenu.NewKey));
				Assert.Same(screens.GetDecksPanel().cardsScreen, Of(DeckScreens.CardsDeckTabId));

				// A used id is refused and the first registration stays.
				Assert.False(screens.TryEnter(MainMenuScreen2.MainScreen, screens.GetScreen()));
				Assert.Equal(Registered.Length, entries.Count);
				Assert.Same(screens.Start(), Of(MainMenuScreen2.MainScreen));
			});
		}

		// An id no screen is registered under is refused: nothing moves.
		[Fact]
		public void AnUnknownScreenIdIsRefused()
		{
			host.AtMain();
			host.Run(() => Windows.OpenScreen(new ScreenId("ZZZZ"), null));
			host.Frames(1);
			host.AtMain();
		}

		// Opens a screen from MAIN and back; what the program needs first is set up the way it does it.
		sealed class Opening
		{
			public Action<ScreenTests> Open;       // on the test thread; default: MessageWindowManager.OpenScreen(id)
			public ScreenId Expect;                // default: the id
			public Action<ScreenTests> After;      // on the game thread: undo what Open set
			public int Backs = 1;
			public string[] Allowed = new string[0]; // errors of this screen that are reported, not mended here
		}

		Screens.ContactsListScreen ContactsList() =>
			(Screens.ContactsListScreen)typeof(ContactsNavigator).GetField("m_listScreen", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Menus.GetMessagePanel());

		static readonly Dictionary<string, Opening> Special = new Dictionary<string, Opening>
		{
			// The undo/restart popup opens only for a request (GameMenuScreen sets RestartRequested).
			["POPU"] = new Opening { Open = t => t.host.Run(() => { t.Menus.GetPopupPanel().RestartRequested = true; t.Windows.OpenScreen(MainMenuScreen2.PopupScreen, null); }),
				After = t => t.Menus.GetPopupPanel().RestartRequested = false },
			// The pack shop shows the packs' pictures, which the data files lack.
			["DLCO"] = new Opening { Allowed = new[] { "ManagedTexture::LoadFromContent: [ Assets/Cards/DLC/" } },
			// The code screen is opened by the pack shop for its pack (its button is the touch one).
			["DLCC"] = new Opening { Open = t => { t.host.Run(() => t.Windows.OpenScreen(MainMenuScreen2.DlcOffersScreen, null)); t.host.Frames(1); t.host.Run(() => t.Menus.GetDlcOffersPanel().ShowInfo()); }, Backs = 2,
				Allowed = new[] { "ManagedTexture::LoadFromContent: [ Assets/Cards/DLC/" } },
			// The ads screen needs its carousel: the main menu's ShowGameAds hands it over.
			["GADS"] = new Opening { Open = t => t.host.Run(() => t.Menus.Start().ShowGameAds()) },
			// The new-contact screen is opened by the contacts list's Add button, with the list's store.
			["CONN"] = new Opening { Open = t => { t.host.Run(() => t.Windows.OpenScreen(ContactsNavigator.ContactsListRequest, null)); t.host.Frames(1); t.host.Click(t.host.Run(() => t.ContactsList().AddButton)); }, Backs = 2 },
			// The game-over screen shows the last game's score: with no game played it reports it.
			["GOVR"] = new Opening { Allowed = new[] { "Screens.GameOverScreen::ApplyData -> Hud.ScoreKeeper::GetLastScore: No last added score", "Screens.GameOverScreen::ApplyData: Internal error" } },
			// Placeholders in the first commit: they log "not implemented" and close at once.
			["FRND"] = new Opening { Expect = MainMenuScreen2.MainScreen, Backs = 0 },
			["FRLS"] = new Opening { Expect = MainMenuScreen2.MainScreen, Backs = 0 },
			// The deck generator edits a user deck only: with a built-in deck chosen it says so and goes back.
			["cDGN"] = new Opening { Expect = MainMenuScreen2.MainScreen, Backs = 0, Allowed = new[] { "DeckGenScreen::ApplyData: Deck 0 is not a user deck" } },
			// The first commit builds the log window with no border texture, which it reports.
			["mLOG"] = new Opening { Allowed = new[] { "Core.Window::SetBorder -> Core.TextureButtonManager::FindButtonIndex: Incorrect parameters" } },
			// The upgrade screen plays a sample; it leaves through its Done (Exit), which ends the replay.
			["FINF"] = new Opening { Backs = 0, After = t => t.Menus.GetFinishPanel().Exit() },
		};

		static string[] AllowedOn(ScreenId id) => Special.TryGetValue(id.ToString(), out Opening o) ? o.Allowed : new string[0];

		// Errors that come from data or surroundings this copy doesn't have (texts, art,
		// layouts, a locale country, system contacts), or that the first commit itself reports, on any
		// screen; those of one screen are in its Allowed. Of the texts only the System tab's FetchText("")
		// and the code screen's title, joined from the pack's name, looked up as a key (DLCC).
		static readonly string[] Expected =
		{
			"Token not found: :0", "Invalid token name", "Could not find token: DLC_CardDecksPackName %1 - Upgrades_EnterCode",
			"Content file not ok", "Invalid var num", "ParseGameCode: No game code", "Could not get local country pos",
			"Could not get a container id", "invalid pos : -1(Country",
			"NullPurchaseScreen::ApplyData: Not implemented",
			"FallbackScreen::ApplyData: Not implemented",
		};

		static bool EnteringMain(string stack) =>
			stack.Contains("Screens.MainMenuScreen.ApplyData") || stack.Contains("Screens.GameScreen.ApplyData");

		[Fact]
		public void EachRegisteredScreenOpensFromMainAndGoesBack()
		{
			var failures = new List<string>();
			var errors = new List<string>();
			Log2.LogHandler onLog = a =>
			{
				string text = a.Caller + ": " + a.Message;
				// Entering MAIN again (ABOU and the placeholders pass through it) is MAIN's own work, tested with it.
				if (a.Level >= Log2.LogLevel2.Error && !Expected.Any(text.Contains) && !EnteringMain(Environment.StackTrace))
					lock (errors) errors.Add(text);
			};
			host.AtMain();
			Log2.Subscribe(onLog);
			try
			{
				foreach (var (id, _) in Registered)
				{
					if (id == MainMenuScreen2.MainScreen)
						continue;
					Opening o = Special.TryGetValue(id.ToString(), out Opening found) ? found : new Opening();
					lock (errors) errors.Clear();
					string fault = null;
					try
					{
						if (o.Open != null) o.Open(this); else host.Run(() => Windows.OpenScreen(id, null));
						host.Frames(3);
					}
					catch (Exception x) { fault = x.GetType().Name + " " + x.Message + "\n" + x.StackTrace; }
					ScreenId now = host.CurrentScreen();
					List<string> logged;
					lock (errors) logged = errors.Distinct().Where(e => !o.Allowed.Any(e.Contains)).ToList();
					if (fault != null || now != (o.Expect.IsSet() ? o.Expect : id) || logged.Count > 0)
						failures.Add(id + ": at " + now + (fault != null ? "; threw " + fault : "") + string.Concat(logged.Select(e => "\n    " + e)));
					// Back to MAIN the way each screen leaves (GoBack), popups first.
					host.Run(() =>
					{
						if (Windows.IsPopupOn()) Windows.EndPopup(MessageWindowManager.PopupResult.None);
						for (int i = 0; i < o.Backs && Flow.CurrentState() != MainMenuScreen2.MainScreen; i++) Windows.GoBack();
						o.After?.Invoke(this);
					});
					host.Frames(1);
					if (host.CurrentScreen() != MainMenuScreen2.MainScreen || !host.Run(() => Windows.IsOpen() && !Windows.IsPopupOn()))
					{
						failures.Add(id + ": back at " + host.CurrentScreen() + ", not MAIN");
						BackToMain();
					}
				}
			}
			finally
			{
				Log2.Unsubscribe(onLog);
				BackToMain();
			}
			Assert.True(failures.Count == 0, string.Join("\n", failures));
		}

		// Errors the program logs while act runs, less those this copy's missing data causes.
		List<string> ErrorsDuring(Action act)
		{
			var errors = new List<string>();
			Log2.LogHandler onLog = a =>
			{
				string text = a.Caller + ": " + a.Message;
				if (a.Level >= Log2.LogLevel2.Error && !Expected.Any(text.Contains) && !EnteringMain(Environment.StackTrace))
					lock (errors) errors.Add(text);
			};
			Log2.Subscribe(onLog);
			try { act(); }
			finally { Log2.Unsubscribe(onLog); }
			lock (errors) return errors.Distinct().ToList();
		}

		// The window's mouse handlers (as GameHost.Click uses them) at a point of the screen bounds,
		// a frame after each; on the game thread.
		void MouseNow(string handler, float x, float y, params object[] before)
		{
			Microsoft.Xna.Framework.Vector2 s = host.Launcher.ViewportManager.inverseScale;
			typeof(AppGame).GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(host.Launcher, before.Concat(new object[] { x / s.X, y / s.Y }).ToArray());
			host.Launcher.RunOneFrame();
		}

		// A click in the middle of one entry of a choice control.
		void ClickPart(Control choice, int part)
		{
			host.Run(() =>
			{
				choice.GetPartBounds(part, out float x, out float w);
				Engine.Dimension b = choice.GetScreenBounds();
				MouseNow("OnMouseMove", x + w / 2, b.Y + b.H / 2);
				MouseNow("OnMouseButton", x + w / 2, b.Y + b.H / 2, (byte)0, true);
				MouseNow("OnMouseButton", x + w / 2, b.Y + b.H / 2, (byte)0, false);
			});
			host.Frames(2);
		}

		// On the desktop the main menu is in its console layout: its Menu button opens a menu of the
		// bottom-bar entries (ShowMoreMenu); the entry named as the given main-menu button is clicked.
		void ChooseFromMainMenu(Func<Screens.MainMenuScreen, Control> button)
		{
			host.Click(host.Run(() => Menus.Start().ConsoleMenuButton));
			Assert.True(host.Run(() => Windows.IsPopupOn()));
			host.Click(host.Run(() =>
			{
				string text = button(Menus.Start()).GetFirstText();
				return Windows.GetPopupWindow().GetFirstGroup().Buttons.Single(c => c.GetFirstText() == text);
			}));
			host.Frames(2);
		}

		static Control HideButton(Window window) =>
			(Control)typeof(Window).GetMethod("GetHideButton", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(window, null);

		// The options hub: the main menu's Options entry opens the options, a click on
		// each entry of the type list shows its tab in the program's order, and the options' own back
		// (their window's hide button) closes them to MAIN. On the way, the System tab's anti-aliasing
		// list must reach what it sets.
		[Fact]
		public void OptionsOpenFromMain_WalkEveryTab_AndCloseWithTheirOwnBack()
		{
			string[] tabs = { "GENo", "DISo", "SNDo", "STRo", "CAMo", "LIGo", "SETo", "CONo", "KEYo", "SYSo", "DEKo" };
			host.AtMain();
			try
			{
				List<string> errors = ErrorsDuring(() =>
				{
					ChooseFromMainMenu(m => m.OptionsButton);
					Assert.Equal(OptionsMenu.OptionsKey, host.CurrentScreen());
					Screens.OptionsScreen2 page = host.Run(() => Menus.GetOptionsMenu().GetOptionsPage());
					Assert.Equal(tabs.Length, host.Run(() => page.TypeButton.GetEntryCount()));
					for (int i = 0; i < tabs.Length; i++)
					{
						if (host.Run(() => page.TypeButton.GetSelection()) != i)
							ClickPart(page.TypeButton, i);
						Assert.Equal(i, host.Run(() => page.TypeButton.GetSelection()));
						Assert.Equal(tabs[i], host.Run(() => page.GetActiveSubScreenId()).ToString());
						Assert.Equal(OptionsMenu.OptionsKey, host.CurrentScreen());
						// Display: the card spacing picker lists spacing captions, not the alignment ones.
						if (tabs[i] == "DISo")
							Assert.Equal(host.Run(() => App.LanguageManager.GetTokenIndex("Display_CardSpacingList")), host.Run(() => Menus.DisplayPanel.SpacingValue.TextTableId));
						if (tabs[i] == "SYSo")
						{
							// System: another anti-aliasing entry picked from its list enables Change;
							// the first one picked again disables it.
							Screens.DisplayScreen system = host.Run(() => Menus.GetOptionsMenu().GetSystemPanel());
							int first = host.Run(() => system.AaButton.GetSelectedIndex3());
							Assert.False(host.Run(() => system.ChangeButton.IsEnabled()));
							foreach (var (key, enabled) in new[] { (VirtualKey.ArrowDown, true), (VirtualKey.ArrowUp, false) })
							{
								host.Click(host.Run(() => system.AaButton));
								host.Key(first == 0 ? key : key == VirtualKey.ArrowDown ? VirtualKey.ArrowUp : VirtualKey.ArrowDown);
								host.Key(VirtualKey.Enter);
								Assert.Equal(enabled, host.Run(() => system.ChangeButton.IsEnabled()));
							}
							Assert.Equal(first, host.Run(() => system.AaButton.GetSelectedIndex3()));
							// The window is windowed: the mode shows Windowed and the resolution is off. Opened
							// while full screen, Windowed picked and Change leave full screen.
							Assert.True(host.Run(() => system.ModeButton.GetBool() && !system.ResButton.IsEnabled()));
							var graphics = host.Run(() => (Microsoft.Xna.Framework.GraphicsDeviceManager)host.Launcher.Services.GetService(typeof(Microsoft.Xna.Framework.IGraphicsDeviceManager)));
							host.Run(() =>
							{
								try
								{
									graphics.IsFullScreen = true;
									system.ApplyData(null);
									Assert.False(system.ModeButton.GetBool() || system.ChangeButton.IsEnabled());
									system.ModeButton.SelectBool(true);
									system.OnModeChanged();
									Assert.True(system.ChangeButton.IsEnabled());
									system.ApplyDisplayMode();
									Assert.False(graphics.IsFullScreen);
								}
								finally { graphics.IsFullScreen = false; system.ApplyData(null); }
							});
						}
					}
					host.Click(host.Run(() => HideButton(page.MainWindow)));
					host.Frames(2);
				});
				Assert.Equal(MainMenuScreen2.MainScreen, host.CurrentScreen());
				Assert.True(host.Run(() => Windows.IsOpen() && !Windows.IsPopupOn()));
				Assert.Empty(errors);
			}
			finally { BackToMain(); }
		}

		// Jobs 14e-14g: Cameras, Lights and Boards draw the menu cards as a preview in a viewport of
		// their own (GameSession2.DrawMenuCards); the options window drawn after it must have the
		// whole window again, not be shrunk into the preview's viewport.
		[Fact]
		public void CamerasLightsAndBoardsPreviewsLeaveTheOptionsWindowTheFullViewport()
		{
			host.AtMain();
			try
			{
				ChooseFromMainMenu(m => m.OptionsButton);
				Screens.OptionsScreen2 page = host.Run(() => Menus.GetOptionsMenu().GetOptionsPage());
				foreach (var (tab, id) in new[] { (4, "CAMo"), (5, "LIGo"), (6, "SETo") })
				{
					ClickPart(page.TypeButton, tab);
					host.Frames(2);
					Assert.Equal(id, host.Run(() => page.GetActiveSubScreenId()).ToString());
					Assert.Equal(host.Run(() => host.Launcher.SceneRenderer.GetDefaultViewport().Bounds), host.Run(() => host.Launcher.GraphicsDevice.Viewport.Bounds));
				}
				host.Click(host.Run(() => HideButton(page.MainWindow)));
			}
			finally { BackToMain(); }
		}

		// The Boards tab's Create asks for a name. An empty one is refused with a message and
		// makes no board; a new one writes the board's file and opens the board editor (mSED) on it,
		// and once the editor is closed the board is listed and chosen.
		[Fact]
		public void BoardsCreateRefusesAnEmptyName_AndANamedBoardIsEditedSavedAndChosen()
		{
			const string name = "boardtest";
			host.AtMain();
			App.Friends.BoardManager set = host.Run(() => (App.Friends.BoardManager)typeof(Hud.GameSession2).GetMethod("GetTrackerPanel", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(host.Session, null));
			short chosen = host.Run(() => set.setOptions.CurSetDesktop);
			int count = host.Run(() => set.RefreshBoards());
			Screens.BoardsScreen boards = host.Run(() => Menus.GetOptionsMenu().GetBoardsPanel());
			Screens.TableEditScreen editor = host.Run(() => Menus.GetOptionsMenu().GetEditPanel());
			try
			{
				host.Run(() => Windows.OpenScreen(OptionsMenu.OptionsKey, null));
				host.Frames(2);
				Assert.True(host.Run(() => Menus.GetOptionsMenu().GetOptionsPage().ShowSubScreen(OptionsMenu.SettingsOptionKey)));
				host.Frames(2);
				host.Click(host.Run(() => boards.CreateButton));
				host.Click(host.Run(() => Windows.GetFirstPopupButton()));
				Assert.Contains("Invalid new board name", host.Run(() => Windows.GetPopupText().GetText()));
				Assert.Equal(count, host.Run(() => set.RefreshBoards()));
				host.Click(host.Run(() => Windows.GetFirstPopupButton()));

				host.Click(host.Run(() => boards.CreateButton));
				foreach (char c in name) host.Key((VirtualKey)char.ToUpperInvariant(c));
				host.Click(host.Run(() => Windows.GetFirstPopupButton()));
				host.Frames(2);
				Assert.Equal(count + 1, host.Run(() => set.boardCount));
				Assert.True(System.IO.File.Exists(host.Run(() => set.BuildBoardPath(name, true, 1))));
				Assert.Equal(host.Run(() => set.FindBoardIndex(name)), host.Run(() => set.setOptions.CurSetDesktop));
				Assert.True(host.Run(() => editor.WhichValue != null && editor.CloseButton.IsShown()));

				host.Click(host.Run(() => editor.CloseButton));
				host.Frames(2);
				Assert.Equal(OptionsMenu.SettingsOptionKey, host.Run(() => Menus.GetOptionsMenu().GetOptionsPage().GetActiveSubScreenId()));
				// Listed, and chosen in the list after another board, as a click on its row does.
				int index = host.Run(() => set.FindBoardIndex(name));
				Assert.Equal(name, host.Run(() => boards.SetButton.GetText2(index)));
				foreach (int row in new[] { 0, index })
				{
					Assert.True(host.Run(() => boards.SetButton.SelectByText(boards.SetButton.GetText2(row))));
					Assert.Equal(row, host.Run(() => set.setOptions.CurSetDesktop));
				}
			}
			finally
			{
				host.Run(() =>
				{
					if (set.FindBoardIndex(name) >= 0) { set.setOptions.CurSetDesktop = set.FindBoardIndex(name); set.DeleteCurrentBoard(); }
					set.setOptions.CurSetDesktop = chosen;
				});
				BackToMain();
			}
		}

		// Deleting the chosen custom board leaves the other custom board's file as it was.
		[Fact]
		public void DeletingACustomBoardLeavesTheOtherBoardsFileAlone()
		{
			string[] names = { "boardtesta", "boardtestb" };
			App.Friends.BoardManager set = host.Run(() => (App.Friends.BoardManager)typeof(Hud.GameSession2).GetMethod("GetTrackerPanel", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(host.Session, null));
			short chosen = host.Run(() => set.setOptions.CurSetDesktop);
			string kept = host.Run(() => set.BuildBoardPath(names[1], true, 1));
			try
			{
				host.Run(() => { foreach (string n in names) set.GetBoardStatus(n); set.RefreshBoards(); });
				string before = System.IO.File.ReadAllText(kept);
				host.Run(() =>
				{
					set.setOptions.CurSetDesktop = set.FindBoardIndex(names[0]);
					set.currentBackground.TableLit = !set.currentBackground.TableLit;
					set.DeleteCurrentBoard();
					set.currentBackground.TableLit = !set.currentBackground.TableLit;
				});
				Assert.Equal(before, System.IO.File.ReadAllText(kept));
			}
			finally
			{
				host.Run(() =>
				{
					foreach (string n in names)
						if (set.FindBoardIndex(n) >= 0) { set.setOptions.CurSetDesktop = set.FindBoardIndex(n); set.DeleteCurrentBoard(); }
					set.setOptions.CurSetDesktop = chosen;
				});
			}
		}

		// The options' Keys tab (KEYo, the ninth entry) lists the keys the program answers: each row
		// shown is drawn, its action (right-aligned) and its keys at the top of the row.
		[Fact]
		public void OptionsKeysTabDrawsEveryKeyOnItsRow()
		{
			host.AtMain();
			try
			{
				ChooseFromMainMenu(m => m.OptionsButton);
				Screens.OptionsScreen2 page = host.Run(() => Menus.GetOptionsMenu().GetOptionsPage());
				if (host.Run(() => page.TypeButton.GetSelection()) != 8)
					ClickPart(page.TypeButton, 8);
				Assert.Equal("KEYo", host.Run(() => page.GetActiveSubScreenId()).ToString());
				DeckGenerator.TableView keys = host.Run(() => Menus.GetOptionsMenu().GetKeysPanel().Mappings);
				Engine.Dimension[] cells = host.Run(() => Enumerable.Range(0, (keys.GetLastVisibleRow() + 1) * 2).Select(n =>
				{
					keys.GetCellBounds2(n / 2, n % 2 * 2, out Engine.Dimension d);
					return new Engine.Dimension(d.X, d.Y, d.W, d.H / 2);
				}).ToArray());
				Assert.True(cells.Length >= 24, "Fewer than 12 keys are listed.");
				int[] lit = host.Lit(cells);
				for (int n = 0; n < cells.Length; n++)
					Assert.True(lit[n] > 0, "Key row " + n / 2 + ", column " + n % 2 * 2 + " is not drawn.");
				host.Click(host.Run(() => HideButton(page.MainWindow)));
				host.Frames(2);
				Assert.Equal(MainMenuScreen2.MainScreen, host.CurrentScreen());
			}
			finally { BackToMain(); }
		}

		// Jobs 18, 20, 21 and 24: About (and from it the log screen), More Solitaires (the upgrade
		// screen), Other Games and Videos open from their main-menu entries, and each screen's own back
		// (the back key on its window, the upgrade screen's "Do later") returns to where it was opened from.
		// The upgrade screen plays the shipped sample, Other Games finds its pictures, and a shipped
		// recording plays through the videos' player bar.
		[Fact]
		public void AboutLogUpgradeOtherGamesAndVideosOpenFromMainAndGoBack()
		{
			host.AtMain();
			var failures = new List<string>();
			void Step(Action open, ScreenId opens, ScreenId backTo, Func<Control> backButton = null)
			{
				ScreenId at = ScreenId.NotSet, back = ScreenId.NotSet;
				List<string> errors = ErrorsDuring(() =>
				{
					try { open(); }
					catch (Exception x) { failures.Add(opens + ": " + x.GetType().Name + " " + x.Message + " at " + host.CurrentScreen()); }
					at = host.CurrentScreen();
					if (at == opens)
					{
						if (backButton != null) host.Click(host.Run(backButton)); else host.Key(VirtualKey.Escape);
						host.Frames(2);
						back = host.CurrentScreen();
					}
				});
				errors.RemoveAll(e => AllowedOn(opens).Any(e.Contains));
				if (at != opens || back != backTo || errors.Count > 0)
					failures.Add(opens + ": opened " + at + ", back at " + back + string.Concat(errors.Select(e => "\n    " + e)));
			}
			try
			{
				Step(() => ChooseFromMainMenu(m => m.AboutButton), MainMenuScreen2.AboutScreen, MainMenuScreen2.MainScreen);
				// The log screen is opened from About's Log button; its back returns to About.
				ChooseFromMainMenu(m => m.AboutButton);
				Step(() =>
				{
					host.Click(host.Run(() => Menus.Flush().LogButton));
					host.Frames(2);
					// Its list holds the log's lines.
					Assert.True(host.Run(() => Menus.GetOptionsMenu().GetLogPanel().LogTextBox.GetItemCount()) > 0);
				}, OptionsMenu.LogKey, MainMenuScreen2.AboutScreen);
				if (host.CurrentScreen() == MainMenuScreen2.AboutScreen)
				{
					host.Key(VirtualKey.Escape);
					host.Frames(2);
				}
				// More Solitaires is the button under the games list; the upgrade screen's back is its "Do later".
				Hud.RecordingPlayer player = host.Run(() => host.Session.GetTutorial());
				Step(() =>
				{
					host.Click(host.Run(() => Menus.Start().MoreSolitairesButton));
					host.Frames(2);
					Assert.True(host.Run(() => player.IsPlaying() && player.GetRecordingGameCode() == "ALGP"), "The upgrade screen plays no sample.");
					// Its title, its Do later and its game-list button (its key's one text) are drawn over the sample.
					Assert.All(host.Lit(host.Run(() => new[] { Menus.GetFinishPanel().TitleLabel, Menus.GetFinishPanel().DoneButton, Menus.GetFinishPanel().GameListButton }.Select(c => c.GetScreenBounds()).ToArray())),
						lit => Assert.True(lit > 0, "The upgrade screen is not drawn over its sample."));
					// Its arrows under the sample read "<" and ">".
					Assert.Equal(new[] { "<", ">" }, host.Run(() => new[] { Menus.GetFinishPanel().PrevGameButton.GetFirstText(), Menus.GetFinishPanel().NextGameButton.GetFirstText() }));
				}, MainMenuScreen2.FinishScreen, MainMenuScreen2.MainScreen, () => Menus.GetFinishPanel().DoneButton);
				var missing = new List<string>();
				Log2.LogHandler onPicture = a => { if (a.Level >= Log2.LogLevel2.Error && (a.Message.Contains("Assets/IGA") || a.Message == "No texture")) lock (missing) missing.Add(a.Message); };
				Log2.Subscribe(onPicture);
				try { Step(() => ChooseFromMainMenu(m => m.OtherGamesButton), MainMenuScreen2.GameAdsScreen, MainMenuScreen2.MainScreen); }
				finally { Log2.Unsubscribe(onPicture); }
				Assert.Empty(missing);
				Step(() => ChooseFromMainMenu(m => m.VideosButton), MainMenuScreen2.VideosScreen, MainMenuScreen2.MainScreen);
				// Each tab of the videos lists the recording shipped for it; the tutorial one plays in the
				// player bar (PLYR), whose buttons pause, change the speed, loop and restart the replay.
				ChooseFromMainMenu(m => m.VideosButton);
				Screens.VideosScreen videos = host.Run(() => Menus.VideoPanel);
				foreach (int tab in new[] { 1, 0 })
				{
					ClickPart(videos.TypeButton, tab);
					Assert.Equal((1, 1), host.Run(() => (host.Session.GetScreenMode().RecordCount(), videos.VideosButton.GetRowCount())));
				}
				host.Click(host.Run(() => videos.ViewButton));
				Assert.Equal(MainMenuScreen2.PlayerScreen, host.CurrentScreen());
				App.Friends.PlayerScreen bar = host.Run(() => Menus.PlayerPanel);
				// The bar is drawn over the replay: its title and its buttons.
				Assert.All(host.Lit(host.Run(() => new[] { bar.TitleLabel, bar.PlayButton, bar.RestartButton, bar.SlowerButton, bar.FasterButton, bar.DoneButton }.Select(c => c.GetScreenBounds()).ToArray())),
					lit => Assert.True(lit > 0, "The player bar is not drawn."));
				foreach (bool paused in new[] { true, false })
				{
					host.Click(host.Run(() => bar.PlayButton));
					Assert.Equal(paused, host.Run(() => player.IsPaused()));
				}
				host.Click(host.Run(() => bar.SlowerButton));
				Assert.Equal(1, host.Run(() => player.GetSpeedLevel()));
				for (int i = 0; i < 3; i++)
					host.Click(host.Run(() => bar.FasterButton));
				Assert.Equal(4, host.Run(() => player.GetSpeedLevel()));
				for (int i = 0; i < 600 && host.Run(() => player.GetPlayState()) == 1; i++)
					host.Frames(1);
				// The tri-peaks recording sends four cards and one stock card to the waste, over the
				// deck's side model.
				Assert.Equal(6, host.Run(() => ((Solitaire.Core.GenClass)typeof(Hud.GameSession2).GetMethod("GetGameRules", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(host.Session, null)).Board.rules.State.NumCards));
				Assert.NotNull(host.Run(() => host.Session.GetCards().GetDeckSide()));
				bool repeat = host.Run(() => player.IsRepeating());
				foreach (bool expected in new[] { !repeat, repeat })
				{
					host.Click(host.Run(() => bar.LoopButton));
					Assert.Equal(expected, host.Run(() => player.IsRepeating()));
				}
				host.Click(host.Run(() => bar.RestartButton));
				Assert.True(host.Run(() => player.GetPlayState() == 1 && player.GetCurrentStateIndex() < player.GetStateCount() - 1), "Restart did not start the replay again.");
				host.Click(host.Run(() => bar.DoneButton));
				Assert.Equal(MainMenuScreen2.VideosScreen, host.CurrentScreen());
				Assert.False(host.Run(() => player.IsPlaying()));
			}
			finally { BackToMain(); }
			Assert.True(failures.Count == 0, string.Join("\n", failures));
		}

		// More Solitaires' store link (GameVideoScreen.OpenStore -> OnlineLauncher.OpenBrowser) shows
		// "Opening browser..." while the browser takes the focus; when the program is activated again (MonoGame's
		// Activated event, AppGame.OnGameActivated) the message ends, and the screen's "Do later" goes back to MAIN.
		[Fact]
		public void AfterTheStoreLinkTheUpgradeScreenCanBeLeft()
		{
			host.AtMain();
			try
			{
				host.Click(host.Run(() => Menus.Start().MoreSolitairesButton));
				host.Frames(2);
				Assert.Equal(MainMenuScreen2.FinishScreen, host.CurrentScreen());
				host.Click(host.Run(() => Menus.GetFinishPanel().GetButton));
				Assert.True(host.Run(() => Windows.IsBusy()), "No busy message after the store link.");
				foreach (string focus in new[] { "OnGameDeactivated", "OnGameActivated" })
					host.Run(() => typeof(AppGame).GetMethod(focus, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(host.Launcher, new object[] { null, EventArgs.Empty }));
				host.Frames(1);
				Assert.False(host.Run(() => Windows.IsPopupOn()), "The busy message stays after the program is back.");
				host.Click(host.Run(() => Menus.GetFinishPanel().DoneButton));
				host.Frames(2);
				Assert.Equal(MainMenuScreen2.MainScreen, host.CurrentScreen());
			}
			finally { BackToMain(); }
		}

		// About -> Log lists the log's lines with multi-select on (LogScreen.ApplyData): a click selects a
		// row, a Shift+click the rows from it to the one clicked, and Copy Selected puts those lines on the clipboard.
		[Fact]
		public void LogRowsClickedAndShiftClickedAreCopiedByCopySelected()
		{
			host.AtMain();
			try
			{
				ChooseFromMainMenu(m => m.AboutButton);
				host.Click(host.Run(() => Menus.Flush().LogButton));
				host.Frames(2);
				Assert.Equal(OptionsMenu.LogKey, host.CurrentScreen());
				Screens.LogScreen log = host.Run(() => Menus.GetOptionsMenu().GetLogPanel());
				int first = 0, end = 0;
				Engine.Dimension b = host.Run(() => { log.LogTextBox.GetVisibleRange(out first, out end); return log.LogTextBox.GetScreenBounds(); });
				void ClickRow(int row)
				{
					float y = b.Y + (row - first + 0.5f) * b.H / (end - first);
					host.Run(() =>
					{
						MouseNow("OnMouseMove", b.X + b.W / 2, y);
						MouseNow("OnMouseButton", b.X + b.W / 2, y, (byte)0, true);
						MouseNow("OnMouseButton", b.X + b.W / 2, y, (byte)0, false);
					});
					host.Frames(2);
				}
				void Shift(bool down) => host.Run(() => typeof(AppGame).GetMethod("OnKey", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(host.Launcher, new object[] { Microsoft.Xna.Framework.Input.Keys.LeftShift, down, false }));
				int last = end - 1;
				ClickRow(last - 2);
				Assert.Equal(new[] { last - 2 }, host.Run(() => log.LogTextBox.GetCheckedIndices()));
				Shift(true);
				ClickRow(last);
				Shift(false);
				Assert.Equal(new[] { last - 2, last - 1, last }, host.Run(() => log.LogTextBox.GetCheckedIndices()));
				string[] lines = host.Run(() => new[] { log.GetEntryText(last - 2), log.GetEntryText(last - 1), log.GetEntryText(last) });
				host.Click(host.Run(() => log.CopySelectedButton));
				Assert.True(host.Run(() => Windows.IsPopupOn()));
				string copied = Clipboard.PasteText();
				Assert.StartsWith("Selected log entries", copied);
				Assert.EndsWith("\n\n" + string.Join("\n", lines) + "\n", copied);
				host.Click(host.Run(() => Windows.GetFirstPopupButton()));
			}
			finally { BackToMain(); }
		}

		// The upgrade screen's sample starts again when it ends (GameVideoScreen.Dismiss -> NextVideo,
		// whose RecordingPlayer.Teardown resets the view): the "Opening browser..." message that Get It showed
		// stays, and the upgrade screen stays open under it.
		[Fact]
		public void UpgradeScreenKeepsItsMessageWhenItsSampleStartsAgain()
		{
			host.AtMain();
			try
			{
				host.Click(host.Run(() => Menus.Start().MoreSolitairesButton));
				host.Frames(2);
				Assert.Equal(MainMenuScreen2.FinishScreen, host.CurrentScreen());
				Hud.RecordingPlayer player = host.Run(() => host.Session.GetTutorial());
				host.Click(host.Run(() => Menus.GetFinishPanel().GetButton));
				Assert.True(host.Run(() => Windows.IsBusy()), "No busy message after the store link.");
				bool restarted = false;
				for (int i = 0, last = 0; i < 300 && !restarted; i++)
				{
					host.Frames(10);
					int now = host.Run(() => player.GetCurrentStateIndex());
					restarted = now < last;
					last = now;
				}
				Assert.True(restarted, "The sample did not start again.");
				Assert.True(host.Run(() => Windows.IsBusy()), "The busy message ended when the sample started again.");
				Assert.Equal(MainMenuScreen2.FinishScreen, host.CurrentScreen());
				foreach (string focus in new[] { "OnGameDeactivated", "OnGameActivated" })
					host.Run(() => typeof(AppGame).GetMethod(focus, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(host.Launcher, new object[] { null, EventArgs.Empty }));
				host.Frames(1);
				host.Click(host.Run(() => Menus.GetFinishPanel().DoneButton));
				host.Frames(2);
				Assert.Equal(MainMenuScreen2.MainScreen, host.CurrentScreen());
			}
			finally { BackToMain(); }
		}

		// The glyphs' white cores in each area (text drawn at full white; the skins and what shows through
		// the popups are greyer).
		int[] White(params Engine.Dimension[] areas) => host.Shot(px => px.Count(c => c.R >= 235 && c.G >= 235 && c.B >= 235), areas);

		// The licence as the first start shows it (SettingsManager.ShowLicenseDialog) draws its title,
		// its whole text at the scale it asks for (every paragraph, down to the last line) and both button
		// captions whole ("I Do Not Accept" is not cut to "I Do Not").
		[Fact]
		public void TheLicenceShowsItsTitle_ItsWholeText_AndWholeCaptions()
		{
			host.AtMain();
			try
			{
				host.Run(() => host.Session.GetSettings(false).ShowLicenseDialog(Windows));
				host.Frames(2);
				var (text, content, title, accept, decline) = host.Run(() =>
				{
					Window popup = Windows.GetPopupWindow();
					Engine.Dimension bar = new Engine.Dimension(popup.ScreenBounds.X + popup.TitleBounds.X, popup.ScreenBounds.Y + popup.TitleBounds.Y, popup.TitleBounds.W, popup.TitleBounds.H);
					return (Windows.GetPopupText().GetScreenBounds(), Windows.GetPopupText().GetText(), bar,
						Windows.GetFirstPopupButton().GetScreenBounds(), Windows.GetSecondPopupButton().GetScreenBounds());
				});
				// The title is drawn, in the middle of its bar (a one-line box) rather than at its top.
				int[] bar = White(Enumerable.Range(0, (int)title.H).Select(i => new Engine.Dimension(title.X, title.Y + i, title.W, 1)).ToArray());
				Assert.True(bar.Any(r => r > 0), "The licence's title is not drawn.");
				int above = Array.FindIndex(bar, r => r > 0), below = bar.Length - 1 - Array.FindLastIndex(bar, r => r > 0);
				Assert.True(Math.Abs(above - below) <= 2, "The title is " + above + " below the bar's top and " + below + " above its bottom.");

				// Each row of the text's left part (the board is drawn over the popup's middle): the rows
				// with glyphs make the lines, and a gap taller than half a line is a blank line between
				// paragraphs. Every paragraph of the text is drawn, the last one too.
				int[] rows = White(Enumerable.Range(0, (int)text.H).Select(i => new Engine.Dimension(text.X, text.Y + i, text.W * 0.4f, 1)).ToArray());
				var runs = new List<(bool Ink, int Length)>();
				foreach (int row in rows.SkipWhile(r => r == 0).Reverse().SkipWhile(r => r == 0).Reverse())
					if (runs.Count > 0 && runs[^1].Ink == row > 0) runs[^1] = (row > 0, runs[^1].Length + 1); else runs.Add((row > 0, 1));
				int line = runs.Where(r => r.Ink).Max(r => r.Length);
				Assert.Equal(content.Split("\n\n").Length, 1 + runs.Count(r => !r.Ink && r.Length * 2 > line));

				// "I Do Not Accept" has nearly twice the letters of "I Accept".
				int[] captions = host.Lit(accept, decline);
				Assert.True(captions[1] > captions[0] * 3 / 2, "Captions drawn: " + captions[0] + " and " + captions[1]);
			}
			finally
			{
				// Anything but Accept quits the program.
				host.Run(() => Windows.EndPopup(MessageWindowManager.PopupResult.Confirmed));
				BackToMain();
			}
		}

		// Other Games (the main menu's ShowGameAds) shows each game's description in its text box.
		[Fact]
		public void OtherGamesShowTheDescriptionOfEachGame()
		{
			host.AtMain();
			try
			{
				host.Run(() => Menus.Start().ShowGameAds());
				host.Frames(2);
				Assert.Equal(MainMenuScreen2.GameAdsScreen, host.CurrentScreen());
				// The box less its scroll bar at the right.
				Engine.Dimension box = host.Run(() => Menus.GetGameAdsPanel().DescriptionBox.GetScreenBounds());
				Assert.True(White(new Engine.Dimension(box.X, box.Y, box.W * 0.8f, box.H))[0] > 0, "No description is drawn.");
			}
			finally { BackToMain(); }
		}

		// The contact editor's (CONN) auto-fit label and field draw their text at the window's layout
		// scale (Control.PrepareFrame), so a typed name keeps its glyphs: blank rows stay above and below it.
		[Fact]
		public void TheContactEditorDrawsItsLabelAndTypedNameWhole()
		{
			host.AtMain();
			try
			{
				host.Run(() => Windows.OpenScreen(ContactsNavigator.ContactsListRequest, null));
				host.Frames(1);
				host.Click(host.Run(() => ContactsList().AddButton));
				Assert.Equal(ContactsNavigator.ContactsEditRequest, host.CurrentScreen());
				var edit = host.Run(() => (Screens.ContactEditScreen)typeof(ContactsNavigator).GetField("m_editScreen", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Menus.GetMessagePanel()));
				host.Run(() => edit.LastNameField.SetText("Jones", false));
				host.Frames(1);
				foreach (Engine.Dimension b in host.Run(() => new[] { edit.LastNameLabel, edit.LastNameField }.Select(c => c.GetScreenBounds()).ToArray()))
				{
					int[] rows = host.LitOnce(Enumerable.Range(0, (int)b.H).Select(i => new Engine.Dimension(b.X + 2, b.Y + i, b.W - 4, 1)).ToArray());
					Assert.True(rows.Any(r => r > 0), "No text drawn.");
					Assert.True(rows[0] == 0 && rows[^1] == 0, "The text fills its box from top to bottom: " + string.Join(",", rows));
				}
			}
			finally { BackToMain(); }
		}
	}
}
