using System.Collections.Generic;
using App;
using App.Friends;
using CardsCore;
using Core;
using Engine;
using Hud;

namespace Screens
{
	/// <summary>
	/// The behaviour half of the Decks screen (cDEK, and the "Decks" tab of the options page): the
	/// deck set and deck lists, loading a deck onto the cards in play, making, editing and deleting
	/// user decks through the deck generator (cDGN), print (cPRT) and publish (cPUB), the card
	/// back, the four-colours and texture quality settings, and Unlock for decks of the Card Decks
	/// pack. The controls come from DeckGenerator.DeckWindowScreen.
	/// </summary>
	public class DeckEditorScreen : DeckGenerator.DeckWindowScreen
	{
		/// <summary>
		/// Called with a deck the player may not use yet (a Card Decks pack deck without the DLC);
		/// the session answers with its DLC offer.
		/// </summary>
		public delegate void DeckChangedHandler(string name, Cards.DeckKind kind);

		/// <summary>
		/// Deck set of the Set selector that holds the decks the player made or added (0 holds the
		/// game's own decks).
		/// </summary>
		private const sbyte UserDecksSet = 1;

		/// <summary>
		/// The image types a deck element can have (see Cards.ElementExists), so a user back is
		/// stored as a path without its extension.
		/// </summary>
		private static readonly string[] BackImageExtensions = new string[] { "png", "tga", "jpg", "bmp", "gif" };

		private SplashScreen2 modules;
		private OptionsMenu optionsMenu;
		private GamePadController gamePad;
		private bool isEnabled;
		private DeckScreens.CardsProvider cardsProvider;
		private DeckScreens.DeckProvider decksProvider;
		private DeckScreens.LoadCardsProvider loadCardsProvider;
		private bool showFourColsLock;
		private bool showTexQuality;
		private string fourColsLockMessage;
		private DeckChangedHandler deckChangedHandler;

		/// <summary>
		/// Deck indices of the chosen set, in list order.
		/// </summary>
		private List<short> setDecks = new List<short>();
		/// <summary>
		/// The deck highlighted in the list. It becomes the deck in use only through Load, so a
		/// locked deck is never put in use.
		/// </summary>
		private string selectedDeckName;
		private StringHolder newDeckName;

		/// <summary>
		/// Card back buttons Card1 to Card32 show back 0 to 31; the "+" buttons Card21Edit to
		/// Card32Edit belong to backs 20 to 31.
		/// </summary>
		private Control[] cardButtons;
		private Control[] editButtons;
		private ManagedTexture[] backTextures = new ManagedTexture[DeckManager.ExtraSlotCount];
		private int markedBack = -1;

		public DeckEditorScreen(ScreenHost host, SplashScreen2 modules, OptionsMenu optionsMenu, GamePadController gamePad, bool isEnabled, DeckScreens.CardsProvider cardsProvider, DeckScreens.DeckProvider decksProvider, DeckScreens.LoadCardsProvider loadCardsProvider, bool showFourColsLock, bool showTexQuality, string fourColsLockMessage, DeckChangedHandler deckChangedHandler)
			: base(host)
		{
			this.modules = modules;
			Log2.Assert(this.modules != null, "No modules");
			this.optionsMenu = optionsMenu;
			Log2.Assert(this.optionsMenu != null, "No module screens");
			this.gamePad = gamePad;
			this.isEnabled = isEnabled;
			this.cardsProvider = cardsProvider;
			this.decksProvider = decksProvider;
			this.loadCardsProvider = loadCardsProvider;
			this.showFourColsLock = showFourColsLock;
			this.showTexQuality = showTexQuality;
			this.fourColsLockMessage = fourColsLockMessage;
			this.deckChangedHandler = deckChangedHandler;
		}

		private Cards GetCards()
		{
			if (cardsProvider == null)
			{
				Log2.ReportNotSetup(null);
				return null;
			}
			Cards cards = cardsProvider();
			if (cards == null)
			{
				Log2.Error("No cards.");
				return null;
			}
			return cards;
		}

		private DeckManager GetDeckManager()
		{
			if (decksProvider == null)
			{
				Log2.ReportNotSetup(null);
				return null;
			}
			DeckManager decks = decksProvider();
			if (decks == null)
			{
				Log2.Error("No decks.");
				return null;
			}
			return decks;
		}

		private CardRenderer GetCardRenderer()
		{
			if (loadCardsProvider == null)
			{
				Log2.ReportNotSetup(null);
				return null;
			}
			CardRenderer loadCards = loadCardsProvider();
			if (loadCards == null)
			{
				Log2.Error("No loadCards.");
				return null;
			}
			return loadCards;
		}

		private SettingsManager GetSettings()
		{
			if (modules == null || modules.Settings == null)
			{
				Log2.Error("No Resolution.");
				return null;
			}
			return modules.Settings;
		}

		/// <summary>
		/// The options page's layout builder for the Decks tab: adds this screen's controls to the
		/// page's window.
		/// </summary>
		public bool LayoutOptions(AppGame.Layout layout, Window window)
		{
			return ArrangeForLayout(layout, window);
		}

		/// <summary>
		/// Fills the controls each time the screen or the Decks tab opens. The list opens on the set
		/// chosen last, with the deck in use highlighted when it is in that set.
		/// </summary>
		public override void ApplyData(object data)
		{
			if (DeckButton != null)
				MainWindow = DeckButton.GetWindow();
			if (MainWindow == null)
			{
				Log2.Error("No main window");
				return;
			}

			if (PlatformDetector.IsPhoneOrTablet())
			{
				Log2.Error("Should not be called.");
				return;
			}

			Cards cards = GetCards();
			DeckManager decks = GetDeckManager();
			if (cards == null || decks == null)
				return;

			selectedDeckName = decks.Options.CurDeckNameDesktop;

			SetButton.SetStrings(2, new string[]
			{
				LanguageManager.FetchTextOrDefault("Decks_SetStandard", "Standard Decks", false)?.GetKey(),
				LanguageManager.FetchTextOrDefault("Decks_SetUser", "My Decks", false)?.GetKey()
			});
			SetButton.SetValueWithCallback<sbyte>(decks.Options.DeckControlMenuCurrentSet, new Control.IndexChangedCallback(OnDeckSetChanged), false);

			if (showFourColsLock)
			{
				FourColsLockButton.SetLocalizedItems(2, "Common_NoYesList");
				FourColsLockButton.SetValueWithCallback<bool>(decks.Options.LockFourCols, new Control.IndexChangedCallback(OnFourColsLockChanged), false);
			}
			else
			{
				FourColsLockLabel.Hide();
				FourColsLockButton.Hide();
				FourColsLockInfoButton.Hide();
			}

			SettingsManager settings = GetSettings();
			if (showTexQuality && settings != null)
			{
				TexQualityButton.SetLocalizedItems(4, "Decks_TexQualList");
				TexQualityButton.SetValueWithCallback<sbyte>(settings.Resolution.CardTexQuality, new Control.IndexChangedCallback(OnTexQualityChanged), false);
			}
			else
			{
				TexQualityLabel.Hide();
				TexQualityButton.Hide();
				TexQualityInfoButton.Hide();
			}

			cardButtons = new Control[]
			{
				Card1Button, Card2Button, Card3Button, Card4Button, Card5Button, Card6Button, Card7Button, Card8Button,
				Card9Button, Card10Button, Card11Button, Card12Button, Card13Button, Card14Button, Card15Button, Card16Button,
				Card17Button, Card18Button, Card19Button, Card20Button, Card21Button, Card22Button, Card23Button, Card24Button,
				Card25Button, Card26Button, Card27Button, Card28Button, Card29Button, Card30Button, Card31Button, Card32Button
			};
			editButtons = new Control[]
			{
				Card21EditButton, Card22EditButton, Card23EditButton, Card24EditButton, Card25EditButton, Card26EditButton,
				Card27EditButton, Card28EditButton, Card29EditButton, Card30EditButton, Card31EditButton, Card32EditButton
			};
			markedBack = -1;

			RefreshDeckView();

			if (BackgroundPanel != null && Screen.GetScreen() == OptionsMenu.OptionsKey && optionsMenu.GetOptionsPage(true) != null)
				optionsMenu.GetOptionsPage(true).RefreshBackground(BackgroundPanel);

			DeckButton.ScrollIntoView(null);
		}

		/// <summary>
		/// Reloads the deck list, keeping the highlighted deck when it still exists, and redraws
		/// the lists, the buttons and the card backs.
		/// </summary>
		public bool RefreshDeckView()
		{
			Cards cards = GetCards();
			DeckManager decks = GetDeckManager();
			if (cards == null || decks == null)
				return false;
			if (DeckButton == null)
				return false;

			decks.ResetCards();
			if (!cards.HasDeck(selectedDeckName, false))
				selectedDeckName = decks.Options.CurDeckNameDesktop;

			RebuildDeckList();
			RefreshButtons();
			LoadCardBackImages();
			EditCardBack();
			return true;
		}

		/// <summary>
		/// A deck the player made or added: IsUserDeck() is true for these (the deck generator and
		/// DeckManager.ValidateUserDeck test it the same way).
		/// </summary>
		private static bool IsUserDeck(Cards.DeckEntry deck)
		{
			return deck.IsUserDeck();
		}

		/// <summary>
		/// IsShared() holds what CanUseDeck answered for the deck when the list was loaded: false for
		/// a Card Decks pack deck without the DLC.
		/// </summary>
		private static bool IsLocked(Cards.DeckEntry deck)
		{
			return !deck.IsShared();
		}

		private Cards.DeckEntry GetSelectedDeck()
		{
			Cards cards = GetCards();
			if (cards == null || !cards.HasDeck(selectedDeckName, false))
				return null;
			return cards.FindDeck(selectedDeckName);
		}

		private sbyte GetTexQuality()
		{
			SettingsManager settings = GetSettings();
			if (settings == null)
				return 0;
			return settings.Resolution.CardTexQuality;
		}

		public void RebuildDeckList()
		{
			Cards cards = GetCards();
			DeckManager decks = GetDeckManager();
			if (cards == null || decks == null)
				return;

			setDecks.Clear();
			short selectedRow = -1;
			for (short i = 0; i < cards.GetDeckCount(); i++)
			{
				Cards.DeckEntry deck = cards.GetDeck(i);
				bool inUserSet = IsUserDeck(deck);
				if (inUserSet != (decks.Options.DeckControlMenuCurrentSet == UserDecksSet))
					continue;
				if (StringExtensions.EqualsNullSafe(deck.DeckName, selectedDeckName))
					selectedRow = (short)setDecks.Count;
				setDecks.Add(i);
			}
			// A deck outside the chosen set is not highlighted, so the buttons act on none.
			if (selectedRow < 0)
				selectedDeckName = null;

			DeckButton.SetItems(setDecks.Count, -1, new MessageWindowManager.AutoplayCallback(GetDeckLabel));
			DeckButton.SetSelectionWithCallback<short>(selectedRow, new Control.IndexChangedCallback(OnDeckChosen));
			DeckButton.UpdateLayout();
		}

		private string GetDeckLabel(int row, Control list)
		{
			Cards cards = GetCards();
			if (cards == null || row < 0 || row >= setDecks.Count)
				return "???";
			return cards.GetDeckName(setDecks[row], null, true);
		}

		private void OnDeckChosen(Control list)
		{
			Cards cards = GetCards();
			int row = list.GetSelectedIndex();
			if (cards == null || row < 0 || row >= setDecks.Count)
				return;
			selectedDeckName = cards.GetDeck(setDecks[row]).DeckName;
			RefreshButtons();
		}

		private void OnDeckSetChanged(Control set)
		{
			DeckManager decks = GetDeckManager();
			if (decks == null)
				return;
			decks.Options.DeckControlMenuCurrentSet = (sbyte)set.GetSelection();
		}

		private void OnFourColsLockChanged(Control button)
		{
			DeckManager decks = GetDeckManager();
			if (decks == null)
				return;
			decks.Options.LockFourCols = button.GetBool();
		}

		private void OnTexQualityChanged(Control button)
		{
			SettingsManager settings = GetSettings();
			if (settings == null)
				return;
			settings.Resolution.CardTexQuality = (sbyte)button.GetSelection();
		}

		/// <summary>
		/// Load, Edit, Delete and Unlock follow the highlighted deck: a locked deck can only be
		/// unlocked, and only the player's own decks can be edited or deleted.
		/// </summary>
		public void RefreshButtons()
		{
			Cards.DeckEntry deck = GetSelectedDeck();
			bool locked = deck != null && IsLocked(deck);
			bool userDeck = deck != null && IsUserDeck(deck);

			LoadButton.SetEnabled(deck != null && !locked);
			EditButton.SetEnabled(userDeck);
			DeleteButton.SetEnabled(userDeck);
			if (locked)
				UnlockButton.Show();
			else
				UnlockButton.Hide();
		}

		/// <summary>
		/// Per-frame work of the Decks tab: keeps the selection frame (CardSel) around the back in
		/// use, which the deck generator and the card back buttons can change.
		/// </summary>
		public void EditCardBack()
		{
			DeckManager decks = GetDeckManager();
			if (decks == null || cardButtons == null || CardSelectButton == null)
				return;
			int back = decks.Options.CurBackDesktop;
			if (back == markedBack)
				return;
			markedBack = back;
			if (back < 0 || back >= cardButtons.Length || cardButtons[back] == null)
			{
				CardSelectButton.Hide();
				return;
			}
			Dimension card = cardButtons[back].GetBounds();
			Dimension frame = CardSelectButton.GetBounds();
			frame.X = card.X + (card.W - frame.W) * 0.5f;
			frame.Y = card.Y + (card.H - frame.H) * 0.5f;
			CardSelectButton.SetBounds(frame);
			CardSelectButton.Show();
		}

		public override void Update()
		{
			EditCardBack();
		}

		public override bool Dispatch(Control button, Control.ControlEvent controlEvent)
		{
			if (button == null)
				return false;

			if (button == SetButton)
			{
				RebuildDeckList();
				RefreshButtons();
			}
			else if (button == DeckButton)
				RefreshButtons();
			else if (button == LoadButton)
				LoadSelectedDeck();
			else if (button == NewButton)
				ShowCreateDeckDialog();
			else if (button == EditButton)
				EditSelectedDeck();
			else if (button == DeleteButton)
				ShowDeleteDeckDialog();
			else if (button == PrintButton)
				Screen.OpenScreen(DeckScreens.PrintTabId, null);
			else if (button == UploadButton)
				Screen.OpenScreen(DeckScreens.PublishTabId, null);
			else if (button == UnlockButton)
				ShowUnlockOffer();
			else if (button == FourColsLockButton)
				ApplyFourColsLock();
			else if (button == FourColsLockInfoButton)
				Screen.ShowMessage(LanguageManager.FetchText("Decks_Lock4ColsText")?.GetKey(), fourColsLockMessage);
			else if (button == TexQualityButton)
				ApplyTextureQuality();
			else if (button == TexQualityInfoButton)
				Screen.ShowMessage(LanguageManager.FetchText("Decks_TexQualText")?.GetKey(), LanguageManager.FetchText("Decks_TexQualTextMessage")?.GetKey());
			else if (button == MoreButton)
				AddCardBack();
			else if (cardButtons != null && System.Array.IndexOf(cardButtons, button) >= 0)
				SelectCardBack(System.Array.IndexOf(cardButtons, button));
			else if (editButtons != null && System.Array.IndexOf(editButtons, button) >= 0)
				ChooseUserCardBack(System.Array.IndexOf(editButtons, button) + DeckManager.ExtraSlotCount - editButtons.Length);
			else if (MainWindow != null && button == MainWindow.GetHideButton() && Screen.GetScreen() == DeckScreens.CardsDeckTabId)
			{
				ClearCardImages();
				Screen.GoBack();
			}
			else
				return false;

			return true;
		}

		/// <summary>
		/// Puts the highlighted deck in use and regenerates the cards in play with it. A locked deck
		/// is not loaded; the player is offered the Card Decks pack instead.
		/// </summary>
		public void LoadSelectedDeck()
		{
			Cards cards = GetCards();
			DeckManager decks = GetDeckManager();
			Cards.DeckEntry deck = GetSelectedDeck();
			if (cards == null || decks == null || deck == null)
				return;
			if (IsLocked(deck))
			{
				ShowUnlockOffer();
				return;
			}

			short? index = cards.FindDeckIndex(deck.DeckName);
			if (!index.HasValue)
				return;
			decks.SelectDeck(index.Value);
			decks.ApplyDeckChange((sbyte)1, true, GetTexQuality(), Screen);
			RefreshButtons();
		}

		/// <summary>
		/// Hands the highlighted deck to the session, which shows the Card Decks offer (DLCO).
		/// </summary>
		public void ShowUnlockOffer()
		{
			Cards cards = GetCards();
			Cards.DeckEntry deck = GetSelectedDeck();
			if (cards == null || deck == null)
				return;
			deckChangedHandler?.Invoke(deck.DeckName, cards.GetDeckKind(deck.DeckName));
		}

		public void ShowCreateDeckDialog()
		{
			newDeckName = new StringHolder("");
			Screen.SetInputMode(Control.ControlKind2.None, false, true);
			Screen.AskText(LanguageManager.FetchText("Decks_New")?.GetKey(), LanguageManager.FetchTextOrDefault("Decks_EnterName", "Enter a name for the new deck:", false)?.GetKey(), newDeckName, OnCreateConfirmed, null, null, null, null);
		}

		/// <summary>
		/// Makes the new deck's folder from the empty element template, puts the deck in use and
		/// opens it in the deck generator.
		/// </summary>
		public void OnCreateConfirmed(MessageWindowManager.PopupResult result)
		{
			if (result != MessageWindowManager.PopupResult.Confirmed)
				return;
			Cards cards = GetCards();
			DeckManager decks = GetDeckManager();
			if (cards == null || decks == null)
				return;

			string name = (newDeckName == null) ? null : newDeckName.GetValue();
			if (name != null)
				name = name.Trim(new char[] { ' ', '\t' });
			if (StringExtensions.IsNullOrEmpty(name))
			{
				Screen.ShowMessage((string)null, "Empty deck name");
				return;
			}

			sbyte status = decks.InstallDeck(name, null);
			if (status == (sbyte)-1)
			{
				Screen.ShowMessage((string)null, "This deck already exists.\n\nChoose another name.");
				return;
			}
			if (status != (sbyte)1)
			{
				Screen.ShowMessage(LanguageManager.FetchTextOrDefault("Common_Error", "Error", false)?.GetKey(), "Could not create new deck.\n\nSee log file for more details.");
				return;
			}

			decks.ResetCards();
			if (!cards.HasDeck(name, true))
				return;
			decks.SelectDeck(cards.FindDeckIndex(name).Value);
			selectedDeckName = name;
			decks.Options.DeckControlMenuCurrentSet = UserDecksSet;
			Screen.OpenScreen(DeckScreens.DeckGenTabId, null);
		}

		/// <summary>
		/// Puts the highlighted user deck in use and opens it in the deck generator.
		/// </summary>
		public void EditSelectedDeck()
		{
			Cards cards = GetCards();
			DeckManager decks = GetDeckManager();
			Cards.DeckEntry deck = GetSelectedDeck();
			if (cards == null || decks == null || deck == null || !IsUserDeck(deck))
				return;
			decks.SelectDeck(cards.FindDeckIndex(deck.DeckName).Value);
			Screen.OpenScreen(DeckScreens.DeckGenTabId, null);
		}

		public void ShowDeleteDeckDialog()
		{
			Cards.DeckEntry deck = GetSelectedDeck();
			if (deck == null || !IsUserDeck(deck))
				return;
			Screen.ShowQuestion((string)null, LanguageManager.FetchTextOrDefault("Decks_DeleteThisDeck", "Delete this deck?", false)?.GetKey(), OnDeleteConfirmed);
		}

		/// <summary>
		/// Deletes the highlighted user deck's folder. The deck in use stays, unless it was the one
		/// deleted: then DeckManager falls back to its default deck and the cards in play get it.
		/// </summary>
		public void OnDeleteConfirmed(MessageWindowManager.PopupResult result)
		{
			if (result != MessageWindowManager.PopupResult.Confirmed)
				return;
			Cards cards = GetCards();
			DeckManager decks = GetDeckManager();
			Cards.DeckEntry deck = GetSelectedDeck();
			if (cards == null || decks == null || deck == null || !IsUserDeck(deck))
				return;

			string inUse = decks.Options.CurDeckNameDesktop;
			decks.SelectDeck(cards.FindDeckIndex(deck.DeckName).Value);
			string deletedFolder;
			if (!decks.ValidateUserDeck(out deletedFolder))
				Screen.ShowMessage(LanguageManager.FetchTextOrDefault("Common_Error", "Error", false)?.GetKey(), "Could not delete the deck.\n\nSee log file for more details.");
			if (!StringExtensions.EqualsNullSafe(inUse, deck.DeckName) && cards.HasDeck(inUse, false))
				decks.Options.CurDeckNameDesktop = inUse;

			decks.ApplyDeckChange((sbyte)0, true, GetTexQuality(), Screen);
			selectedDeckName = decks.Options.CurDeckNameDesktop;
			RefreshDeckView();
		}

		public void ApplyFourColsLock()
		{
			DeckManager decks = GetDeckManager();
			if (decks == null)
				return;
			decks.ApplyDeckChange((sbyte)1, true, GetTexQuality(), Screen);
		}

		public void ApplyTextureQuality()
		{
			DeckManager decks = GetDeckManager();
			if (decks == null)
				return;
			decks.ApplyDeckChange((sbyte)0, true, GetTexQuality(), Screen);
		}

		private static bool IsUserBack(int back)
		{
			return back >= DeckManager.UserBackStartIndex && back < DeckManager.UserBackStartIndex + DeckManager.UserBackCount;
		}

		/// <summary>
		/// The image file of back n: a built-in back from the card backs folder, or the image the
		/// player chose for a user back. Null when there is none.
		/// </summary>
		private string GetCardBackFile(int back)
		{
			Cards cards = GetCards();
			DeckManager decks = GetDeckManager();
			if (cards == null || decks == null)
				return null;

			string file;
			if (back >= 0 && back < decks.GetBackCount())
				file = CardRenderer.CardBacksPath + "/" + (cards.HasCompleteHandler() ? decks.DarkBackNames[back] : decks.BackNames[back]);
			else if (IsUserBack(back))
				file = decks.Options.UserCardBacksDesktop[back - DeckManager.UserBackStartIndex];
			else
				return null;
			if (StringExtensions.IsNullOrEmpty(file))
				return null;

			foreach (string extension in BackImageExtensions)
			{
				if (DataFile.FileExists(file + "." + extension, false))
					return file + "." + extension;
			}
			return null;
		}

		/// <summary>
		/// Shows each back on its button. Built-in backs past GetBackCount() have no button; user
		/// backs without an image keep an empty button, which asks for one when pressed.
		/// </summary>
		public void LoadCardBackImages()
		{
			DeckManager decks = GetDeckManager();
			if (decks == null || cardButtons == null)
				return;

			for (int i = 0; i < cardButtons.Length; i++)
			{
				Control button = cardButtons[i];
				if (button == null)
					continue;
				if (backTextures[i] != null)
					backTextures[i].ReleaseTexture();

				if (i >= decks.GetBackCount() && !IsUserBack(i))
				{
					button.ClearImage();
					button.Hide();
					continue;
				}

				button.Show();
				string file = GetCardBackFile(i);
				if (file == null)
				{
					button.ClearImage();
					continue;
				}
				if (backTextures[i] == null)
					backTextures[i] = new ManagedTexture(DeviceInfo, null, false);
				if (backTextures[i].LoadImage(file, false, ManagedTexture.TextureAlphaMode.None))
					button.SetImage(backTextures[i], 0);
				else
					button.ClearImage();
			}

			// Each "+" button sits under its user back.
			for (int k = 0; k < editButtons.Length; k++)
			{
				Control edit = editButtons[k];
				int back = k + DeckManager.ExtraSlotCount - editButtons.Length;
				if (edit == null)
					continue;
				if (!IsUserBack(back) || cardButtons[back] == null)
				{
					edit.Hide();
					continue;
				}
				Dimension card = cardButtons[back].GetBounds();
				Dimension bounds = edit.GetBounds();
				bounds.X = card.X + (card.W - bounds.W) * 0.5f;
				edit.SetBounds(bounds);
				edit.Show();
			}
		}

		/// <summary>
		/// Puts back n in use; the deck is regenerated with it. A user back with no image asks for
		/// one first.
		/// </summary>
		public void SelectCardBack(int back)
		{
			DeckManager decks = GetDeckManager();
			if (decks == null)
				return;
			if (IsUserBack(back) && GetCardBackFile(back) == null)
			{
				ChooseUserCardBack(back);
				return;
			}
			decks.Options.CurBackDesktop = (short)back;
			GetCards().MarkDirty();
			decks.ApplyDeckChange((sbyte)2, true, GetTexQuality(), Screen);
			EditCardBack();
		}

		/// <summary>
		/// "More...": an image for the first user back that has none, or else for the user back in
		/// use, or else for the first user back.
		/// </summary>
		public void AddCardBack()
		{
			DeckManager decks = GetDeckManager();
			if (decks == null)
				return;
			for (int back = DeckManager.UserBackStartIndex; back < DeckManager.UserBackStartIndex + DeckManager.UserBackCount; back++)
			{
				if (GetCardBackFile(back) == null)
				{
					ChooseUserCardBack(back);
					return;
				}
			}
			if (IsUserBack(decks.Options.CurBackDesktop))
				ChooseUserCardBack(decks.Options.CurBackDesktop);
			else
				ChooseUserCardBack(DeckManager.UserBackStartIndex);
		}

		/// <summary>
		/// Asks for an image file and copies it into the profile data folder as the image of user
		/// back n ("UserCardBack1" to "UserCardBack10"), then puts that back in use.
		/// </summary>
		public void ChooseUserCardBack(int back)
		{
			DeckManager decks = GetDeckManager();
			if (decks == null || !IsUserBack(back))
				return;

			bool canceled;
			string picked = DesktopHelper.PickFileOfTypes(DeviceInfo, out canceled, decks.Options.DeckControImageSearchPath, "Select a card back image:", ManagedTexture.SupportedExtensions);
			if (StringExtensions.IsNullOrEmpty(picked))
				return;
			decks.Options.DeckControImageSearchPath = PathUtil.GetDirectoryName(picked);

			string extension = PathUtil.GetExtension(picked, true);
			extension = (extension == null) ? null : extension.ToLowerInvariant();
			if (extension == "jpeg")
				extension = "jpg";
			if (System.Array.IndexOf(BackImageExtensions, extension) < 0)
			{
				Screen.ShowMessage((string)null, "This image type cannot be used for a card back.");
				return;
			}

			int slot = back - DeckManager.UserBackStartIndex;
			string file = DeviceInfo.GetAppDataFolder(true) + "/UserCardBack" + (slot + 1).ToString();
			// Older copies with another extension would be found first, so they go.
			foreach (string old in BackImageExtensions)
				DataFile.DeleteFileIfExists(file + "." + old, false);
			if (!DataFile.CopyFile(picked, file + "." + extension, false))
			{
				Screen.ShowMessage(LanguageManager.FetchTextOrDefault("Common_Error", "Error", false)?.GetKey(), "Could not copy the image.\n\nSee log file for more details.");
				return;
			}

			decks.Options.UserCardBacksDesktop[slot] = file;
			LoadCardBackImages();
			decks.Options.CurBackDesktop = (short)back;
			GetCards().MarkDirty();
			decks.ApplyDeckChange((sbyte)2, true, GetTexQuality(), Screen);
			EditCardBack();
		}

		/// <summary>
		/// Releases the card back images; they are loaded again when the screen opens.
		/// </summary>
		public void ClearCardImages()
		{
			for (int i = 0; i < backTextures.Length; i++)
			{
				if (backTextures[i] == null)
					continue;
				if (cardButtons != null && cardButtons[i] != null)
					cardButtons[i].ClearImage();
				backTextures[i].ReleaseTexture();
			}
			markedBack = -1;
		}

		/// <summary>
		/// The options page's close handler for the Decks tab. Closing is never refused.
		/// </summary>
		public void CloseDeckEditor(bool allowOverride, out bool allow)
		{
			allow = true;
			ClearCardImages();
		}

		public override void Initialize()
		{
			ClearCardImages();
			cardButtons = null;
			editButtons = null;
			base.Initialize();
		}
	}
}
