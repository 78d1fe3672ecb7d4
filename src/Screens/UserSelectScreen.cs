/*
 * Lists the saved users found in the app data "Users" folder and lets the player load or delete
 * one. RefreshUsers rebuilds the users list from ".usn" entries. Before that, it passes each
 * ".usr" file without a matching ".usn" to userManager.userCreate and restarts the scan after a
 * successful conversion. ApplyData binds the list to PanelControl and enables the panel and
 * buttons only when at least one user exists. The panel's selected index maps straight into the
 * list, which the lookup, label and draw methods all read. A failed load can offer a reset, which
 * deletes the user, opens the new-user screen and creates the user again under the same name.
 */
using System;
using System.Collections.Generic;

using Hud;
using Core;
using DeckGenerator;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Engine;
using App;
using App.Friends;

namespace Screens {
	public class UserSelectScreen : LoadPlayerScreen {
		private SplashScreen2		modules;
		private UserManager		userManager;
		private UserMenu		userMenu;
		/// <summary>
		/// Entries in directory order. They are rebuilt by RefreshUsers and indexed by the panel's
		/// selection.
		/// </summary>
		private List<UserEntry>	users;

		public UserSelectScreen(MessageWindowManager manager, ScreenHost host, UserMenu menu) : base(manager, host) {
			Log2.Assert(menu != null, "No user screens");
			userMenu = menu;
			modules = menu.GetModules();
			userManager = modules.GameModule;
			users = new List<UserEntry>();
		}		
		/// <summary>
		/// The finalizer only empties the list.
		/// </summary>
		~UserSelectScreen() {
			ClearUsers();
		}		

		public override void ApplyData(object data) {
			BackButton.AttachToParent();

			this.RefreshUsers();
			PanelControl.SetItems(GetUserCount(), 7, new MessageWindowManager.AutoplayCallback(this.GetUserLabel));				
			PanelControl.SetRenderer(new Control.DrawCallback(this.DrawUserItem));
			PanelControl.SetEnabled((GetUserCount() >= 1));
			LoadButton.SetEnabled((GetUserCount() >= 1));
			SettingsButton.SetEnabled((GetUserCount() >= 1));
			DeleteButton.SetEnabled((GetUserCount() >= 1));							
			// The settings button is hidden here even though it was just enabled.
			SettingsButton.Hide();

			userMenu.GetUserPanel().RefreshBackdrops();
			userMenu.GetUserPanel().ApplyScreenLayout(TitleImage, false);			

			if (modules.ModuleConfig.ShowSecondary) {
				modules.LoadingScreen.CanShow();
			}

			LoadProgressText.Hide();
		}

		public override void Update() {
		}

		public override void HandleEvent(ScreenView view) {
		}

		public override bool Dispatch(Control control, Control.ControlEvent e) {
			// The panel and settings events go to OnBackPressed and OnCancel, whose bodies are
			// empty here, so those events are reported as handled with no further effect.
			if (e.Owner == PanelControl) {
				this.OnBackPressed();
			}
			else if (e.Owner == SettingsButton) {
				this.OnCancel();
			}
			else if (e.Owner == DeleteButton) {
				this.DeleteSelectedUser();
			}
			else if (e.Owner == LoadButton) {
				this.LoadSelectedUser();
			}
			else if (e.Owner == BackButton) {
				this.ShowHelp();
			}
			else {
				return false;
			}
			return true;
		}

		/// <summary>populate the userslist with any existing user files</summary>
		public void RefreshUsers() {
			// Clearing first keeps the recursive restart below from adding the same entries twice.
			users.Clear();

			// get the path where all player savegames are located
			string path = Config.GetAppDataSubFolder("Users", false);
			// A missing folder leaves the list empty.
			if (!DataFile.DirectoryExists(path, false)) {
				return;
			}

			// loop through every file in that directory for each player file
			DirectoryLister fileEnumerator = new DirectoryLister();
			if (fileEnumerator.OpenDir2(path, new DirectoryLister.EntryFilter(this.IsUserFile), true)) {
				if (fileEnumerator.PrepareToGetFilenames()) {
					string filename = null;
					do {
						filename = fileEnumerator.GetNextFilename();
						// Names of four characters or fewer, and names starting with "_ST_", are
						// skipped.
						if (StringExtensions.IsNotNullOrEmpty(filename) && filename.Length > 4 && !filename.StartsWith("_ST_")) {						
							if (filename.EndsWith(".usr")) {
								// The matching ".usn" path is derived from the ".usr" name, for
								// example "Ann.usr" gives path + "/Ann.usn".
								string source = path + "/" + filename.Substring(0, filename.Length - ".usr".Length) + ".usn";
								// After a successful conversion the enumerator is closed and the
								// scan starts again from scratch, so the new ".usn" file is
								// listed.
								if (!DataFile.FileExists(source, false) && userManager.userCreate != null && userManager.userCreate(Config, modules, userManager, userManager.encryptor, (path + "/") + filename, source)) {
									fileEnumerator.EndGetFilenames();
									fileEnumerator.CloseDir();
									this.RefreshUsers();
									return;
								}
							}
							else {
								// The filter admits only ".usn" and ".usr", so this branch gets
								// ".usn" files; "Ann.usn" becomes the name "Ann".
								UserEntry user = new UserEntry() {
									Name = filename.Substring(0, filename.Length - ".usn".Length)
								};
								bool flag, flag2;
								User user2;
								// FileName comes from LoadUser. The entry is kept when the load
								// succeeds or when flag is set.
								bool isValid = userManager.LoadUser(user.Name, null, true, out user.FileName, out flag, out flag2, out user2);
								if (isValid | flag) {
									users.Add(user);
								}
							}
						}
					} while (filename != null && StringExtensions.IsNotNullOrEmpty(filename));

					// done recursing local directory
					fileEnumerator.EndGetFilenames();
				}

				// done recursing local directory
				fileEnumerator.CloseDir();
			}
		}

		private bool IsUserFile(int index, string fileName, string path) {
			// The suffix match is exact and case-sensitive; names under five characters, such as
			// ".usn" alone, are rejected.
			if (fileName.Length < 5) {
				return false;
			}
			if (fileName.Substring(fileName.Length - 4).Equals(".usn")) {
				return true;
			}
			if (fileName.Substring(fileName.Length - 4).Equals(".usr")) {
				return true;
			}
			return false;
		}

		/// <summary>number of players</summary>
		public int GetUserCount() {
			return users.Count;
		}

		/// <summary>get player at index i</summary>
		public string GetUserName(int index) {
			// An out-of-range index, including -1 for no selection, is reported and returns null.
			if (index < 0 || index >= users.Count) {
				Log2.ReportIncorrectParameters(null);
				return null;
			}
			return users[index].Name;
		}

		/// <summary>get player at index i</summary>
		public string GetUserDisplayName(int index) {
			if (index < 0 || index >= users.Count) {
				Log2.ReportIncorrectParameters(null);
				return null;
			}
			return users[index].Name;
		}

		/// <summary>Get ISO 2-letter country code string for user i</summary>
		public string GetUserFileName(int index) {
			if (index < 0 || index >= users.Count) {
				Log2.ReportIncorrectParameters(null);
				return null;
			}
			// DrawUserItem passes this value to GetIndexByCode.
			return users[index].FileName;
		}

		private string GetUserLabel(int index, Control control) {
			if (index < 0 || index >= users.Count) {
				// Out-of-range rows show "??" instead of reporting an error.
				return "??";
			}
			return users[index].Name;
		}

		public void OnBackPressed() {
		}

		public void OnCancel() {
		}

		public void DeleteSelectedUser() {
			// Nothing is asked unless the selection is in range and has a non-empty name.
			int num = PanelControl.GetSelectedIndex();
			if (num < 0 || num >= this.GetUserCount()) {
				return;
			}
			string name = this.GetSelectedUserName();
			if (StringExtensions.IsNullOrEmpty(name)) {
				return;
			}
			Screen.ShowQuestion(LanguageManager.FetchTextOrDefault("UserLoad_Delete", "Delete Player", false).ToString() + " '" + name + "'", LanguageManager.FetchTextOrDefault("UserLoad_Confirm", "Are you sure you want to delete this player?", false).ToString(), new MessageWindowManager.PopupCallback(this.OnDeleteConfirmed));
		}

		public void OnDeleteConfirmed(MessageWindowManager.PopupResult result) {
			if (result != MessageWindowManager.PopupResult.Confirmed) {
				return;
			}
			// A confirmed delete runs with flag false.
			this.GetController(false);
		}

		/// <remarks>Deletes the selected user</remarks>
		public void GetController(bool flag) {
			// The notifier sees the name before deletion. Re-running ApplyData afterwards rescans
			// the disk and resets the list and the buttons' enabled state.
			userMenu.notifier?.Invoke(this.GetSelectedUserName(), flag);
			userManager.DeleteUser(this.GetSelectedUserName(), flag);
			((ScreenElement)this).ApplyData(null);
		}

		/// <returns>Gets the name of the currently selected player, or null if none.</returns>
		public string GetSelectedUserName() {
			return this.GetUserName(PanelControl.GetSelectedIndex());
		}

		public void LoadSelectedUser() {
			if (PanelControl == null) {
				return;
			}
			if (PlatformDetector.IsPhoneOrTablet() && LoadProgressText != null) {
				LoadProgressText.Hide();
			}
			// Redraws once with the load button's texture swapped and the back and delete buttons
			// hidden; a null prompt leaves the button text unchanged.
			UserCreateScreen.RefreshControls(Config, LoadButton, BackButton, DeleteButton, null);
			// If the load fails with flag set, a Reset/Delete/Cancel choice is shown; a failure
			// without flag just returns.
			if (!userManager.LoadUser(this.GetSelectedUserName(), null, false, out string text, out bool flag, out bool flag2, out User user)) {
				if (flag) {
					Screen.SetButtonCaptions("Reset", "Delete", "Cancel");
					Screen.ShowChoice("Unable to load player.", "It is possible that this player file is not compatible with the version of the program.\n\nDo you want to reset this player (all settings will be reset, but statistics etc. may be recoverable), or completely delete this player?", new MessageWindowManager.PopupCallback(this.OnLoadConfirmed));
				}
				return;
			}
			modules.Settings.SetLastUser(this.GetSelectedUserName(), false, false);
			userMenu.InvokeCallback(user, false, false);
		}

		public void OnLoadConfirmed(MessageWindowManager.PopupResult result) {
			// The name is captured before GetController, because its ApplyData rebuilds the list
			// and the selected index may then point at another user. The user is deleted with flag
			// true and created again by name on the new-user screen.
			if (result == MessageWindowManager.PopupResult.Confirmed) {
				if (StringExtensions.IsNullOrEmpty(this.GetSelectedUserName())) {
					Log2.ReportInternalError(null);
					return;
				}
				string text = this.GetSelectedUserName();
				this.GetController(true);
				Screen.OpenScreen(UserMenu.NewKey, null);
				userMenu.GetNewPanel().TryCreateUser(text);
				text = null;
				return;
			}
			else if (result == MessageWindowManager.PopupResult.No) {
				this.GetController(false);
				return;
			}
		}

		internal void DrawUserItem(Control control, in Dimension area, TextureButtonManager.ButtonState2 state, int index) {
			string text = this.GetUserFileName(index);
			// A user with an empty file name gets no flag.
			if (StringExtensions.IsNullOrEmpty(text)) {
				return;
			}
			modules.LoadingScreen.DrawFlagInsideRight(modules.LoadingScreen.GetIndexByCode(text, true), in area, false);
		}

		public void ShowHelp() {
			Screen.GoBack();
		}

		public bool TryGetLastUser(out bool autoLoad, out string fileName) {
			autoLoad = false;
			fileName = null;
			this.RefreshUsers();
			this.GetUserCount();
			// Returns false when no last user is stored or it fails to load. Otherwise fileName
			// comes from LoadUser and autoLoad from the AlwaysLoadLastUser setting.
			if (StringExtensions.IsNullOrEmpty(modules.Settings.Resolution.LastUserLoaded)) {
				return false;
			}
			if (!userManager.LoadUser(modules.Settings.Resolution.LastUserLoaded, null, true, out fileName, out bool flag, out bool flag2, out User user)) {
				return false;
			}
			autoLoad = modules.Settings.Resolution.AlwaysLoadLastUser;
			return true;
		}

		/// <summary>Returns true if the player has already saved at least one user.</summary>
		public bool HasUsers() {
			if (this.CountUsers() > 0) {
				return true;
			}
			return false;
		}

		/// <summary>number of players</summary>
		public int CountUsers() {
			// Each call rescans the folder, so HasUsers and CountUsers reflect the current files
			// on disk.
			this.RefreshUsers();
			return this.GetUserCount();
		}

		/// <summary>release memory</summary>
		public void ClearUsers() {
			users.Clear();
		}

		/// <summary>
		/// Holds the name used for display and lookups, and the FileName returned by LoadUser.
		/// </summary>
		private class UserEntry {
			public string Name;
			public string FileName;
		}
	}
}
