using System;
using System.IO;
using System.Linq;
using System.Reflection;
using App;
using App.Friends;
using CardsCore;
using Core;
using Xunit;

namespace Solitaire.Tests
{
	/// <summary>
	/// Card decks: the Decks tab of the options (Screens.DeckEditorScreen),
	/// making, choosing, editing and deleting a deck through it and the generator (cDGN), print (cPRT)
	/// and publish (cPUB), the Card Decks lock, and the DLC code screen (DLCC).
	/// </summary>
	[Collection("Game")]
	public class DeckTests
	{
		readonly GameHost host;

		public DeckTests(GameHost host) { this.host = host; }

		MainMenuScreen2 Menus => (MainMenuScreen2)host.Session.GetScreens(false);
		ScreenHost Flow => host.Session.GetScreens(false);
		MessageWindowManager Windows => host.Session.GetWindows(false);
		Screens.OptionsScreen2 Page => Menus.GetOptionsMenu().GetOptionsPage();
		Screens.DeckEditorScreen Editor => Menus.GetDecksPanel().GetCardsScreen();
		DeckManager Decks => host.Session.GetDecksSettings();
		Cards CardSet => host.Session.GetCards();

		// The options tab that was open before a test chose the Decks tab, put back by Leave.
		ScreenId previousTab = ScreenId.NotSet;

		// Options (as MainMenuScreen.ShowOptions does), then its Decks tab chosen in the tab selector.
		void OpenDecksTab()
		{
			host.AtMain();
			host.Run(() => Windows.OpenScreen(OptionsMenu.OptionsKey, null));
			host.Frames(2);
			Assert.Equal(OptionsMenu.OptionsKey, host.CurrentScreen());
			previousTab = host.Run(() => Page.GetActiveSubScreenId());
			Assert.True(host.Run(() => Page.ShowSubScreen(DeckScreens.DecksOptionsId)));
			host.Frames(2);
			Assert.Equal(DeckScreens.DecksOptionsId, host.Run(() => Page.GetActiveSubScreenId()));
			// The editor's controls are laid in the options window and filled.
			Assert.True(host.Run(() => Editor.DeckButton != null && Editor.DeckButton.IsShown() && Editor.LoadButton.IsShown()));
			Assert.Same(host.Run(() => Page.MainWindow), host.Run(() => Editor.DeckButton.Controller));
		}

		// The set selector (Standard / My Decks) as a user picks an entry (mode 2, user input).
		void ChooseSet(int set)
		{
			host.Run(() => Editor.SetButton.SelectEntry(set, 2));
			host.Frames(1);
		}

		// A row of the deck list picked by its text, as a click on that row does (notify 1).
		void ChooseDeck(string name)
		{
			Assert.True(host.Run(() => Editor.DeckButton.SelectByText(Shown(name))), "no row " + name);
			host.Frames(1);
		}

		// The text a deck's row shows: the game's decks are named from the text table (on the game thread).
		string Shown(string deck) => CardSet.GetDeckName(CardSet.FindDeckIndex(deck) ?? -1, null, true);

		string[] ListedDecks() => host.Run(() =>
			Enumerable.Range(0, Editor.DeckButton.GetItemCount()).Select(i => Editor.DeckButton.GetText2(i)).ToArray());

		// Back to MAIN whatever a test left, with the options tab that was open before.
		void Leave()
		{
			host.Run(() =>
			{
				if (Windows.IsPopupOn()) Windows.EndPopup(MessageWindowManager.PopupResult.None);
				for (int i = 0; i < 4 && Flow.CurrentState() != MainMenuScreen2.MainScreen; i++) Windows.GoBack();
				if (previousTab.IsSet()) ((SplashScreen2.Options)typeof(Hud.GameSession2).GetMethod("GetModuleOptions", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(host.Session, null)).OptionsSubScreenId = previousTab;
				if (Flow.CurrentState() != MainMenuScreen2.MainScreen || !Windows.IsOpen()) Windows.PushScreen(MainMenuScreen2.MainScreen, -1);
			});
			host.Frames(1);
		}

		[Fact]
		public void NewDeckIsMadeInTheGenerator_ChosenAndLoaded_EditedAndDeleted()
		{
			const string name = "DECKTEST";
			string folder = null;
			try
			{
				OpenDecksTab();
				const string standard = DeckManager.DefaultDeckName;

				// Create New Deck: the name is asked, the deck's folder is filled from the empty
				// element template and the generator opens on it.
				host.Click(host.Run(() => Editor.NewButton));
				Assert.True(host.Run(() => Windows.IsPopupOn()));
				foreach (char c in name) host.Key((VirtualKey)c);
				host.Key(VirtualKey.Enter);
				if (host.Run(() => Windows.IsPopupOn()))
					host.Click(host.Run(() => Windows.GetFirstPopupButton()));
				host.Frames(3);
				string made = host.Run(() => Decks.Options.CurDeckNameDesktop);
				Assert.Equal(name, made, ignoreCase: true);
				folder = host.Run(() => CardSet.GetSubFolderPath(made, false, true));
				Assert.True(File.Exists(Path.Combine(folder, "Settings.dat")));
				Assert.True(host.Run(() => CardSet.FindDeck(made).IsUserDeck()));
				Assert.Equal(DeckScreens.DeckGenTabId, host.CurrentScreen());
				// The generator has drawn the new deck's cards.
				string drawn = host.Run(() => CardSet.GetDeckGenPath() + "/" + Decks.GetDeckPath());
				Assert.True(Directory.Exists(drawn) && Directory.GetFiles(drawn, "*.tga").Length > 0);
				// A pips row (the new deck has main pips, so their size rows are usable) takes a click and draws
				// its text at the scale of the generator's other rows; Esc leaves through the generator's close,
				// which saves the change to the deck's Settings.dat.
				Window gen = host.Run(() => Menus.GetDecksPanel().deckScreen.MainWindow);
				Control width = host.Run(() => gen.GetFirstGroup().Buttons.Single(c => c.Label == "MainPipW"));
				float before = host.Run(() => CardSet.Layout.CardSize.W);
				host.Click(width);
				Assert.True(host.Run(() => CardSet.Layout.CardSize.W) > before);
				Microsoft.Xna.Framework.Vector2 TextScale(Control c) => host.Run(() => { typeof(Control).GetMethod("PrepareFrame", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(c, null); return c.GetFrame().GetScale(); });
				Assert.Equal(TextScale(host.Run(() => Menus.GetDecksPanel().deckScreen.EditSetValue)), TextScale(width));
				// The base edit set previews its cards; the base colour, enabled and set to black on its picker,
				// is drawn on them.
				Control Row(string label) => host.Run(() => gen.GetFirstGroup().Buttons.Single(c => c.Label == label));
				Control useBase = Row("UseBaseCol");
				var baseColour = (DeckGenerator.HsvColourPicker)Row("BaseCol");
				host.Run(() => Menus.GetDecksPanel().deckScreen.EditSetValue.SelectEntry(2, 2));
				host.Frames(1);
				Engine.Dimension card = host.Run(() => Menus.GetDecksPanel().deckScreen.CardPic1.GetScreenBounds());
				Func<Microsoft.Xna.Framework.Color[], int> brightness = pixels => pixels.Sum(c => c.R + c.G + c.B) / pixels.Length;
				int white = host.Shot(brightness, card)[0];
				host.Run(() => useBase.SelectEntry(1, 2));
				host.Run(() => baseColour.SetColour(Engine.Colour.Black, true));
				host.Frames(1);
				Assert.True(host.Shot(brightness, card)[0] < white, "The previewed card is not drawn in the deck's new base colour.");
				// The Suits page (edit set 3) draws colour pickers; the window is still drawn on the frames after it
				// (a part left of the card previews, with no control on it: the window's grey).
				host.Run(() => Menus.GetDecksPanel().deckScreen.EditSetValue.SelectEntry(3, 2));
				host.Frames(2);
				int ground = host.Shot(brightness, new Engine.Dimension(5, 330, 100, 130))[0];
				Assert.True(ground > 90, "The generator window is not drawn on the Suits page (brightness " + ground + ").");
				host.Key(VirtualKey.Escape);
				for (int i = 0; i < 20 && host.CurrentScreen() != OptionsMenu.OptionsKey; i++) host.Frames(1);
				Assert.Equal(OptionsMenu.OptionsKey, host.CurrentScreen());
				string settings = File.ReadAllText(Path.Combine(folder, "Settings.dat"));
				Assert.Contains("MCG_MAIN_PIP_W: " + (before + 0.1f).ToString("0.0", System.Globalization.CultureInfo.InvariantCulture), settings);
				Assert.Contains("MCG_BASE_COL: 0.00000 0.00000 0.00000", settings);

				// The tab opens on My Decks with the new deck; the standard deck is chosen and loaded.
				Assert.Contains(made, ListedDecks());
				ChooseSet(0);
				Assert.DoesNotContain(made, ListedDecks());
				ChooseDeck(standard);
				Assert.False(host.Run(() => Editor.EditButton.IsEnabled() || Editor.DeleteButton.IsEnabled()));
				host.Click(host.Run(() => Editor.LoadButton));
				Assert.Equal(standard, host.Run(() => Decks.Options.CurDeckNameDesktop));
				Assert.Equal(standard, host.Run(() => Decks.Options.LastLoadedDeckNameDesktop));

				// The user deck chosen again and loaded onto the cards in play.
				ChooseSet(1);
				ChooseDeck(made);
				Assert.True(host.Run(() => Editor.LoadButton.IsEnabled() && Editor.EditButton.IsEnabled() && Editor.DeleteButton.IsEnabled()));
				host.Click(host.Run(() => Editor.LoadButton));
				Assert.Equal(made, host.Run(() => Decks.Options.LastLoadedDeckNameDesktop));

				// Edit opens the generator on it.
				host.Click(host.Run(() => Editor.EditButton));
				host.Frames(2);
				Assert.Equal(DeckScreens.DeckGenTabId, host.CurrentScreen());
				Assert.Equal(made, host.Run(() => Decks.Options.CurDeckNameDesktop));
				host.Run(() => Windows.GoBack());
				host.Frames(2);
				Assert.Equal(OptionsMenu.OptionsKey, host.CurrentScreen());

				// Delete asks, then removes the folder; the cards fall back to the default deck.
				ChooseDeck(made);
				host.Click(host.Run(() => Editor.DeleteButton));
				Assert.True(host.Run(() => Windows.IsPopupOn()));
				host.Click(host.Run(() => Windows.GetFirstPopupButton()));
				host.Frames(2);
				Assert.False(Directory.Exists(folder));
				Assert.False(host.Run(() => CardSet.HasDeck(made, false)));
				Assert.DoesNotContain(made, ListedDecks());
				Assert.Equal(DeckManager.DefaultDeckName, host.Run(() => Decks.Options.CurDeckNameDesktop));
				Assert.Equal(DeckManager.DefaultDeckName, host.Run(() => Decks.Options.LastLoadedDeckNameDesktop));
			}
			finally
			{
				if (folder != null && Directory.Exists(folder)) Directory.Delete(folder, true);
				Leave();
			}
		}

		// In a game (New Game with Shift+Ctrl held), a back pressed on the Decks tab is drawn onto the deck
		// in play: its back image (ba.tga) is made again.
		[Fact]
		public void ACardBackChosenInAGameIsDrawnOntoTheDeck()
		{
			short back = 0;
			try
			{
				host.AtMain();
				void Hold(bool down) { foreach (var key in new[] { Microsoft.Xna.Framework.Input.Keys.LeftShift, Microsoft.Xna.Framework.Input.Keys.LeftControl }) host.Run(() => typeof(AppGame).GetMethod("OnKey", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(host.Launcher, new object[] { key, down, false })); }
				Hold(true);
				host.Click(host.Run(() => Menus.GamePanel.NewGameButton));
				Hold(false);
				Assert.Equal(Hud.GameSession2.GameState.Playing, host.Run(() => host.Session.GetGameState()));
				host.Run(() => Windows.OpenScreen(OptionsMenu.OptionsKey, null));
				host.Frames(2);
				Assert.True(host.Run(() => Page.ShowSubScreen(DeckScreens.DecksOptionsId)));
				host.Frames(2);
				back = host.Run(() => Decks.Options.CurBackDesktop);
				string file = host.Run(() => CardSet.GetDeckFolder()) + "/ba.tga";
				byte[] before = File.ReadAllBytes(file);
				host.Click(host.Run(() => back == 7 ? Editor.Card1Button : Editor.Card8Button));
				Assert.NotEqual(back, host.Run(() => Decks.Options.CurBackDesktop));
				Assert.NotEqual(before, File.ReadAllBytes(file));
			}
			finally
			{
				host.Run(() => Editor.SelectCardBack(back));
				host.Run(() => host.Session.GetDialogs().ReturnToMenu(Hud.MenuController.ReturnReason.Quit));
				Leave();
			}
		}

		[Fact]
		public void CardDecksPackDeckStaysLockedWithoutTheDlc()
		{
			const string locked = "Belgian 2";
			try
			{
				OpenDecksTab();
				Assert.False(host.Run(() => host.Session.HasDecksDlc()));
				Assert.Equal(Cards.DeckKind.ReadWrite, host.Run(() => CardSet.GetDeckKind(locked)));
				string inUse = host.Run(() => Decks.Options.CurDeckNameDesktop);
				string loaded = host.Run(() => Decks.Options.LastLoadedDeckNameDesktop);

				// Listed with the game's decks, but CanUseDeck marked it not owned.
				ChooseSet(0);
				Assert.Contains(host.Run(() => Shown(locked)), ListedDecks());
				Assert.False(host.Run(() => CardSet.FindDeck(locked).IsShared()));
				ChooseDeck(locked);
				Assert.False(host.Run(() => Editor.LoadButton.IsEnabled() || Editor.EditButton.IsEnabled() || Editor.DeleteButton.IsEnabled()));
				Assert.True(host.Run(() => Editor.UnlockButton.IsShown()));

				// Load does nothing for it.
				host.Click(host.Run(() => Editor.LoadButton));
				Assert.Equal(OptionsMenu.OptionsKey, host.CurrentScreen());
				Assert.Equal(inUse, host.Run(() => Decks.Options.CurDeckNameDesktop));
				Assert.Equal(loaded, host.Run(() => Decks.Options.LastLoadedDeckNameDesktop));

				// Unlock leads to the Card Decks offer, and nothing is unlocked on the way.
				host.Click(host.Run(() => Editor.UnlockButton));
				host.Frames(2);
				Assert.Equal(MainMenuScreen2.DlcOffersScreen, host.CurrentScreen());
				Assert.False(host.Run(() => host.Session.HasDecksDlc()));
				Assert.Equal(inUse, host.Run(() => Decks.Options.CurDeckNameDesktop));
				Assert.Equal(loaded, host.Run(() => Decks.Options.LastLoadedDeckNameDesktop));

				// Reloading the decks (as the code screen does) keeps it locked.
				host.Run(() => host.Session.ReloadDecks());
				Assert.False(host.Run(() => CardSet.FindDeck(locked).IsShared()));
			}
			finally { Leave(); }
		}

		[Fact]
		public void PrintAndPublishOpenFromTheDecksTab_AndPublishKeepsTheChosenCountry()
		{
			try
			{
				OpenDecksTab();
				host.Click(host.Run(() => Editor.PrintButton));
				host.Frames(2);
				Assert.Equal(DeckScreens.PrintTabId, host.CurrentScreen());
				host.Run(() => Windows.GoBack());
				host.Frames(2);
				Assert.Equal(OptionsMenu.OptionsKey, host.CurrentScreen());

				host.Click(host.Run(() => Editor.UploadButton));
				host.Frames(2);
				Assert.Equal(DeckScreens.PublishTabId, host.CurrentScreen());
				// The country list as a user picks a row: the chosen country is stored.
				Screens.PublishDeckScreen publish = host.Run(() => Menus.GetDecksPanel().GetPublishScreen());
				int count = host.Run(() => publish.CountryInput.GetListCount());
				Assert.True(count > 2);
				int row = host.Run(() => publish.CountryInput.GetSelectedIndex3()) == 1 ? 2 : 1;
				host.Run(() => publish.CountryInput.SelectItem(row, true));
				Assert.Equal(host.Run(() => host.Session.GetModules().LoadingScreen.GetCountryCode(row)), host.Run(() => Decks.Options.PublishCountryCode));
			}
			finally { Leave(); }
		}

		[Fact]
		public void DlcCodeScreenRefusesAMadeUpCode_AndNothingUnlocks()
		{
			try
			{
				host.AtMain();
				Assert.False(host.Run(() => host.Session.HasDecksDlc()));
				Control dlc = host.Run(() => Menus.Start().DlcButton);
				if (host.Run(() => dlc != null && dlc.IsShown())) host.Click(dlc);
				else host.Run(() => Screens.MainMenuScreen.DismissDlcButton(host.Session)); // the DLC button's handler
				host.Frames(2);
				Assert.Equal(MainMenuScreen2.DlcOffersScreen, host.CurrentScreen());
				// Enter Code is the touch button (hidden here): its handler.
				host.Run(() => Menus.GetDlcOffersPanel().ShowInfo());
				host.Frames(2);
				Assert.Equal(MainMenuScreen2.DlcCodeScreen, host.CurrentScreen());

				Screens.CodeEntryScreen code = host.Run(() => Menus.GetDlcCodePanel());
				void Type(Control box, string text)
				{
					host.Click(box);
					foreach (char c in text) host.Key((VirtualKey)c);
					host.Key(VirtualKey.Enter);
				}
				string Shown() => host.Run(() => ((Control)typeof(MessageWindowManager).GetField("popupText", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Windows)).GetText());
				// Activate on fields never typed into, also after Back cleared them: the code's own refusal.
				for (int open = 0; open < 2; open++)
				{
					host.Click(host.Run(() => code.RedeemButton));
					Assert.Contains("first name", Shown());
					host.Run(() => { Windows.EndPopup(MessageWindowManager.PopupResult.None); code.ResetAndClose(); Menus.GetDlcOffersPanel().ShowInfo(); });
					host.Frames(2);
				}
				Type(host.Run(() => code.FirstNameBox), "ANN");
				Type(host.Run(() => code.LastNameBox), "LEE");
				Type(host.Run(() => code.CodeBox), "ABCDEFGHJKLMNPQRSTUV");
				host.Click(host.Run(() => code.RedeemButton));
				host.Frames(1);
				// Refused with an error, still on the code screen, nothing unlocked.
				Assert.True(host.Run(() => Windows.IsPopupOn()));
				Control shown = host.Run(() => (Control)typeof(MessageWindowManager).GetField("popupText", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Windows));
				Assert.Contains("not ok", host.Run(() => shown.GetText()));
				Assert.Equal(MainMenuScreen2.DlcCodeScreen, host.CurrentScreen());
				Assert.False(host.Run(() => host.Session.HasDecksDlc()));
				Assert.False(host.Run(() => (bool)host.Session.GetExtraData(false).HasDecksDLC));
				Assert.False(host.Run(() => CardSet.FindDeck("Belgian 2").IsShared()));
			}
			finally { Leave(); }
		}
	}
}
