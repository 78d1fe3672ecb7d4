/*
 * Collects a new user's name and country, checks the name, and creates the user. ApplyData fills
 * the name and country buttons each time the screen is entered, and on the first pass it can
 * prefill the name and open the name prompt. Confirming the prompt starts a frame countdown in
 * waitingToCreate, and Update then trims and checks the name. Continue and TryCreateUser only set
 * pendingResult. The next Update consumes it by calling CreateUser, which records the new user as
 * the last one and hands it to the user menu.
 */
using System;

using Hud;
using Core;
using DeckGenerator;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Engine;
using App;
using App.Friends;

namespace Screens {
	public class UserCreateScreen : UserNewScreen {
		/// <summary>
		/// Holds a creation request until the next Update consumes it; null means none is waiting.
		/// </summary>
		public bool? 	pendingResult;	
		private SplashScreen2	m_modules;
		private UserMenu		m_userMenu;
		private string 	m_countryCode;
		private string 	m_userName;

		/// <summary>
		/// Set after the first ApplyData, so later entries keep the current name and skip the
		/// prefill and the automatic prompt.
		/// </summary>
		private bool	m_created;
		private int 	m_flagIndex;		
		
		/// <summary>
		/// Frame countdown set to 5 when the prompt is confirmed. Update decrements it while it is
		/// above 1 and validates when it reaches 1, so validation runs on the fifth Update after
		/// confirmation.
		/// </summary>
		private sbyte	waitingToCreate;
		private bool	m_firstEnter = true;
		/// <summary>
		/// Shared with AskText: ShowNameInput seeds it with the current name, and OnNameInputClosed
		/// reads the edited text back.
		/// </summary>
		private StringHolder m_nameInUse = new StringHolder(null);
		
		public UserCreateScreen(MessageWindowManager manager, ScreenHost host, UserMenu menu) : base(manager, host) {
			Log2.Assert(menu != null, "No user screens");
			m_userMenu = menu;
			m_modules = menu.GetModules();
			m_userName = null;
			m_created = false;
			m_flagIndex = -1;
			waitingToCreate = 0;
		}

		public override void ApplyData(object data) {
			BackButton.AttachToParent();
			// An empty selection from the access panel falls back to the local country code.
			m_countryCode = m_userMenu.GetAccessPanel().SelectedCountry;
			NameButton.SetTextNoLookup(m_userName);
			if (StringExtensions.IsNullOrEmpty(m_countryCode)) {
				m_countryCode = m_modules.LoadingScreen.GetLocalCountryCode();
			}
			CountryButton.SetTextNoLookup(m_modules.LoadingScreen.GetNameByCode(m_countryCode));
			// Cached for DrawItem, which draws this flag on the country button.
			m_flagIndex = m_modules.LoadingScreen.GetIndexByCode(m_countryCode, true);
			CountryButton.SetDrawCallback(new Control.DrawHandler(this.DrawItem), 0);
			m_userMenu.GetUserPanel().RefreshBackdrops();
			m_userMenu.GetUserPanel().ApplyScreenLayout(TitlePicture, false);
			if (m_modules.ModuleConfig.ShowSecondary) {
				m_modules.LoadingScreen.CanShow();
			}
			// Without the secondary module the country controls are hidden, each one guarded
			// against null.
			if (!m_modules.ModuleConfig.ShowSecondary) {
				if (CountryButton != null) {
					CountryButton.Hide();
				}
				if (CountryTextLabel != null) {
					CountryTextLabel.Hide();
				}
			}
			if (!m_created) {
				if (m_firstEnter) {
					string text = DesktopHelper.CurrentUserName();
					// The desktop account name is offered only when it is non-empty and no user
					// file with that name exists.
					if (StringExtensions.IsNotNullOrEmpty(text) && !m_modules.GameModule.UserFileExists(text)) {
						m_userName = text;
						NameButton.SetTextNoLookup(m_userName);
					}
					m_firstEnter = false;
				}
				if (StringExtensions.IsNullOrEmpty(m_userName)) {
					this.ShowNameInput();
				}
				m_created = true;
			}
		}

		public override void Update() {
			// A pending creation takes the whole frame, so creation and name validation never run
			// in the same Update.
			if (pendingResult.HasValue) {
				this.CreateUser(pendingResult.Value);
				pendingResult = null;
				return;
			}
			if (waitingToCreate == 0) {
				return;
			}
			else if (waitingToCreate > 1) {
				waitingToCreate--;
				return;
			}
			waitingToCreate = 0;
			float duration = 2f;
			// strip trailing space
			if (StringExtensions.IsNotNullOrEmpty(m_userName) && m_userName.EndsWith(" ")) {
				m_userName = m_userName.TrimEnd(' ');
			}

			// validate player name
			if (!UserManager.IsValidUserName(m_userName, 20, Screen6.Canvas, out bool flag, false)) {
				if (flag) {
					Screen.ShowToast((LocalizedText)null, LanguageManager.FetchTextOrDefault("UserNew_NameTooLong", "Invalid user name", false), duration, false);
				}
				else {
					Screen.ShowToast((LocalizedText)null, LanguageManager.FetchTextOrDefault("UserNew_InvalidPlayerName", "Invalid user name", false), duration, false);
				}
				m_userName = "";
				NameButton.SetTextNoLookup(m_userName);
				return;
			}

			// check for players of same name stuff
			if (m_modules.GameModule.UserFileExists(m_userName)) {
				// AlreadyExists
				Screen.ShowToast((LocalizedText)null, LanguageManager.FetchTextOrDefault("UserNew_ThatPlayerAlreadyExists", "That user already exists", false), duration, false);
				m_userName = "";
				NameButton.SetTextNoLookup(m_userName);
				return;
			}

			// otherwise it's valid
			NameButton.SetTextNoLookup(m_userName);
		}

		public override void HandleEvent(ScreenView view) {
		}

		public override bool Dispatch(Control control, Control.ControlEvent e) {
			if (e.Owner == NameButton) {
				this.ShowNameInput();
			}
			else if (e.Owner == CountryButton) {
				this.OnCancel();
			}
			else if (e.Owner == ContinueButton) {
				this.GetController(false);
			}
			else if (e.Owner == BackButton) {
				this.CloseDialog();
			}
			else {
				return false;
			}
			return true;
		}

		/// <summary>
		/// On phone or tablet, clipping ends before the flag is drawn after the label; elsewhere
		/// the flag is drawn inside the button's right side.
		/// </summary>
		public void DrawItem(Control control, in Dimension area, TextureButtonManager.ButtonState2 state, int index) {
			if (PlatformDetector.IsPhoneOrTablet())
			{
				control.EndClip();
				m_modules.LoadingScreen.DrawFlagAfterLabel(m_flagIndex, in area, false);
			}
			else
			{
				m_modules.LoadingScreen.DrawFlagInsideRight(m_flagIndex, in area, false);
			}
		}

		public void ShowNameInput() {
			m_nameInUse.SetValue(m_userName);
			Screen.SetInputMode(Control.ControlKind2.None, false, true);
			Screen.AskText((string)null, LanguageManager.FetchTextOrDefault("UserNew_EnterAPlayerName", "Enter name:", false).ToString(), m_nameInUse, new MessageWindowManager.PopupCallback(this.OnNameInputClosed), null, new MessageWindowManager.TextValidator(this.IsNameValid), null, null);
		}

		private bool IsNameValid(string name) {
			// Only the validity result is used; the too-long flag is discarded.
			return UserManager.IsValidUserName(name, 20, Screen6.Canvas, out bool _, true);
		}

		/// <summary>Handles events on the name validation window (entered a name?).</summary>
		public void OnNameInputClosed(MessageWindowManager.PopupResult result) {
			// if name is valid, update stored text
			if (result == MessageWindowManager.PopupResult.Confirmed) {
				// Confirmation starts the validation countdown; cancelling restores the button to
				// the previous name.
				m_userName = (m_nameInUse.GetValue() as string);
				waitingToCreate = 5;
			}
			else {
				if (NameButton != null) {
					NameButton.SetTextNoLookup(m_userName);
				}
			}
		}

		/// <summary>
		/// Returns false only for a null name. Otherwise it closes any open popup and queues
		/// creation with confirmed false, which the next Update carries out.
		/// </summary>
		public bool TryCreateUser(string name) {
			if (name == null) {
				Log2.ReportIncorrectParameters(null);
				return false;
			}
			m_userName = name;
			if (NameButton != null) {
				NameButton.SetTextNoLookup(m_userName);
			}
			if (Screen.IsPopupOn()) {
				Screen.EndPopup();
			}
			this.GetController(false);
			return true;
		}

		public void OnCancel() {
			if (m_userMenu != null) {
				// The selection handler is cleared before the country screen opens.
				m_userMenu.GetAccessPanel().SetSelectionHandler(null);
			}
			Screen.OpenScreen(CountryFlagMap.CountryTag, null);
		}

		public void GetController(bool confirmed) {
			pendingResult = confirmed;
		}

		private void CreateUser(bool confirmed) {
			// The name is checked again because TryCreateUser sets it without going through
			// Update's checks; failures here show a message window, not a toast.
			if (!UserManager.IsValidUserName(m_userName, 20, Screen6.Canvas, out bool flag, false)) {
				if (flag) {
					Screen.ShowMessage(null, LanguageManager.FetchTextOrDefault("UserNew_NameTooLong", "Invalid Player Name", false).ToString());
				}
				else {
					Screen.ShowMessage(null, LanguageManager.FetchTextOrDefault("UserNew_InvalidPlayerName", "Invalid Player Name", false).ToString());
				}
				return;
			}

			// The screen is redrawn once with the name on the continue button and the back button
			// hidden while the user is being created.
			RefreshControls(Screen6, ContinueButton, BackButton, null, m_userName);

			// create a user with the specified (temporary) name
			User user = m_modules.GameModule.CreateUser(m_userName, null, m_countryCode);
			if (user == null) {
				// already exists
				return;
			}

			// The new user is stored as the last user before the menu callback; if InvokeCallback
			// returns false, Finish is not called.
			m_modules.Settings.SetLastUser(user.GetName(), false, false);

			// load the data for new user
			if (!m_userMenu.InvokeCallback(user, true, confirmed)) {
				return;
			}

			// immediately inform that we've created a new user
			if (m_userMenu.userManager != null) {
				m_userMenu.userManager.Finish();
			}
		}

		/// <summary>
		/// Changes the controls for one draw pass and then restores them. It sets the prompt text
		/// when one is given and the "Back2" texture on back2, and hides the other two controls if
		/// they are shown. After RunDrawPasses it puts back the original texture, restores the text
		/// only when a prompt was set, and shows again only the controls it hid.
		/// </summary>
		public static void RefreshControls(AppGame menuParams, Control back2, Control profanity, Control name, string prompt) {
			string key = back2.GetFirstText();
			string key2 = back2.PrimaryTextureName();

			if (prompt != null) {
				UserSelectionScreen.SetLoadingLabel(back2, prompt);
			}
			back2.SetPrimaryTexture("Back2");
			bool flag = false;
			bool flag2 = false;
			if (profanity != null && profanity.IsShown()) {
				profanity.Hide();
				flag = true;
			}
			if (name != null && name.IsShown()) {
				name.Hide();
				flag2 = true;
			}
			menuParams.RunDrawPasses();
			if (prompt != null) {
				back2.SetTextNoLookup(key);
			}
			back2.SetPrimaryTexture(key2);
			if (flag) {
				profanity.Show();
			}
			if (flag2) {
				name.Show();
			}
		}

		public void CloseDialog() {
			Screen.GoBack();
		}
	}
}
