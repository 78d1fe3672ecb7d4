/*
 * Drives the boards options page, where the user picks, creates, edits and deletes board sets and
 * chooses background images, with a live preview. Each operation fetches the board manager again
 * through the provider delegate, so any method returns early if there is no manager. Behaviour
 * splits on PlatformDetector.IsPhoneOrTablet: phone and tablet work on boardEntries, the selected
 * board and a custom photo, while desktop works on board sets where the first nine indices are
 * default boards and the total is capped at 50. ApplyData prepares the window and controls,
 * Dispatch routes button clicks, and HandleEvent reports the drawing area to areaChangedHandler.
 * RefreshBoards is the shared refresh that rebuilds textures and the preview and then notifies the
 * handlers.
 */
namespace Screens
{
	public class BoardsScreen : DeckGenerator.BoardOptionsScreen
	{
		private App.Friends.SplashScreen2								modules;
		private App.Friends.OptionsMenu									optionsMenu;
		private App.GamePadController									gamePad;
		private bool													isStartup;
		/// <summary>
		/// Only SetRefreshHandler sets this; the constructor leaves it null, and RefreshBoards
		/// invokes it with ?. so null is allowed.
		/// </summary>
		private BoardsScreen.RefreshHandler								refreshHandler;
		private BoardsScreen.PageChangedHandler							pageChangedHandler;
		/// <summary>
		/// Mirrors the ViewButton check state, set by OnPreviewReady. HandleEvent keeps the full
		/// 640x480 area while it is true and clears it once the button is unchecked. ApplyData also
		/// resets it.
		/// </summary>
		private bool													viewActive;
		/// <summary>
		/// A 256x256 texture created lazily by GetController for colour backgrounds, repainted with
		/// the board colour in UpdatePreviewImage and released by DisposePreview.
		/// </summary>
		private Core.ManagedTexture										colourTexture;
		/// <summary>
		/// Filled in by the text prompt opened in ShowCreateBoardDialog and read back in
		/// OnCreateConfirmed. A fresh holder is made for each prompt.
		/// </summary>
		private Engine.StringHolder										newBoardName;
		/// <summary>
		/// Set by each SelectBackgroundImage call. When it is non-null, ApplyBackgroundImage uses
		/// the smaller card-back size limits and passes the image to it instead of saving a board
		/// background.
		/// </summary>
		private BoardsScreen.ImageCallback								imageCallback;
		private BoardsScreen.BoardSetProvider							boardSetProvider;
		private BoardsScreen.BusyChangedHandler							busyChangedHandler;
		private App.Friends.OptionsMenu.AreaChangedHandler				areaChangedHandler;
		/// <summary>
		/// CanUpdateBackground treats a null delegate as true. HandleEvent also lets a null
		/// delegate pass.
		/// </summary>
		private OptionsScreen2.OverlayModeCheck							overlayModeCheck;
		/// <summary>
		/// When this returns true, ExitOptions stays on the screen instead of going back.
		/// </summary>
		private OptionsScreen2.CloseGuard								closeGuard;

		public bool IsBusy()
		{
			return false;
		}

		public void SetRefreshHandler(BoardsScreen.RefreshHandler p0)
		{
			this.refreshHandler = p0;
		}

		/// <summary>
		/// Only modules and optionsMenu are asserted. Every other delegate may be null: handlers
		/// are invoked with ?., overlayModeCheck and closeGuard count as passing when null, and a
		/// null boardSetProvider is reported by GetBoardManager.
		/// </summary>
		public BoardsScreen(Core.ScreenHost host, App.Friends.SplashScreen2 modules, App.Friends.OptionsMenu optionsMenu, App.GamePadController gamePad, bool isStartup, BoardsScreen.BoardSetProvider boardSetProvider, BoardsScreen.BusyChangedHandler busyChangedHandler, BoardsScreen.PageChangedHandler pageChangedHandler, App.Friends.OptionsMenu.AreaChangedHandler areaChangedHandler, OptionsScreen2.OverlayModeCheck overlayModeCheck, OptionsScreen2.CloseGuard closeGuard)
		: base(host)
		{
			this.modules = modules;
			App.Log2.Assert((this.modules != null), "No modules");

			this.optionsMenu = optionsMenu;
			App.Log2.Assert((this.optionsMenu != null), "No module screens");

			this.gamePad = gamePad;

			this.isStartup = isStartup;

			this.boardSetProvider = boardSetProvider;
			this.pageChangedHandler = pageChangedHandler;
			this.areaChangedHandler = areaChangedHandler;
			this.busyChangedHandler = busyChangedHandler;

			this.overlayModeCheck = overlayModeCheck;
			this.closeGuard = closeGuard;
		}

		public void SetBoardSetProvider(BoardsScreen.BoardSetProvider p0)
		{
			this.boardSetProvider = p0;
		}

		/// <summary>
		/// Runs the setup in a fixed order: find the main window, reload the boards on desktop,
		/// clamp and rebuild the list, fill the texture-quality control, then set up the preview or
		/// hide it. With no board manager, nothing is set up.
		/// </summary>
		public override void ApplyData(object p0)
		{
			App.Friends.BoardManager curSetDesktopData = this.GetBoardManager();
			if (curSetDesktopData == null)
				return;

			// The main window comes from whichever button exists, and BackgroundButton is
			// preferred. Without either button the method stops at the null check below.
			if (this.BackgroundButton != null)
				this.MainWindow = this.BackgroundButton.GetWindow();

			else if (this.SetButton != null)
				this.MainWindow = this.SetButton.GetWindow();

			else
				App.Log2.Error("Buttons do not exist.");

			if (this.MainWindow == null)
			{
				App.Log2.Error("No main window");
				return;
			}

			if (App.PlatformDetector.IsPhoneOrTablet())
				this.MainWindow.UseNoBackground();

			// Desktop reloads the boards first, so ClampBoardIndex and RebuildBoardList read a
			// current boardCount.
			if (!App.PlatformDetector.IsPhoneOrTablet())
				curSetDesktopData.RefreshBoards();

			this.ClampBoardIndex();
			this.RebuildBoardList();

			if (this.TexQualButton != null)
			{
				if (this.modules.Settings != null)
				{
					// Loads four localized entries and selects the saved quality. Later changes go
					// through OnTexQualityChanged into the settings.
					this.TexQualButton.SetLocalizedItems(4, "Boards_TexQualList");
					this.TexQualButton.SetValueWithCallback<sbyte>(this.modules.Settings.Resolution.BoardTexQuality, new Core.Control.IndexChangedCallback(this.OnTexQualityChanged), false);
				}

				else
				{
					// With no settings object there is nowhere to store the quality, so the label
					// and the control are both hidden.
					this.TexQualLabel.Hide();
					this.TexQualButton.Hide();
				}
			}

			if (this.CanUpdateBackground())
			{
				if (App.PlatformDetector.IsTabletActive() && this.IsInBoardsOptions() && this.optionsMenu.GetOptionsPage(false).TypeBackground != null)
					this.optionsMenu.GetOptionsPage(false).TypeBackground.Hide();

				// Called before UpdatePreviewImage so the boards are refreshed and, for a colour
				// background, colourTexture exists for the preview to paint.
				this.GetController(true);

				this.UpdatePreviewImage();
			}

			else if (this.RenderBgButton != null && this.BackgroundButton != null)
			{
				// When overlay mode rules out a live preview, the render button still takes the
				// background button's bounds but is hidden.
				Engine.Dimension size = this.BackgroundButton.GetBounds();
				this.RenderBgButton.SetBounds(size);
				this.RenderBgButton.Hide();
			}

			if (this.ViewButton != null)
				this.ViewButton.SetAutoFit(true);

			this.viewActive = false;

			if (App.PlatformDetector.IsPhoneOrTablet())
				this.AdjustMobileLayout();

			if (this.BackgroundButton != null)
				this.optionsMenu.GetOptionsPage(false).RefreshBackground(this.BackgroundButton);

			if (this.CanUpdateBackground())
				this.OnShown();

			this.SetButton?.CenterOnSelection();
		}

		/// <summary>
		/// Acts only on a phone with a mobile profile. It maximises the set list's window, widens
		/// the photo and view buttons with 5-unit padding, and moves the set list's bottom to 20
		/// units above the photo button's top.
		/// </summary>
		private void AdjustMobileLayout()
		{
			if (App.PlatformDetector.IsPhoneOrTablet() == false)
				return;

			if (this.CurrentProfile.IsMobile() == false)
				return;

			if (App.PlatformDetector.IsPhoneActive() == false)
				return;

			Core.Window parentForm = this.SetButton?.Controller;
			if (parentForm == null)
			{
				App.Log2.ReportInternalError(null);
				return;
			}

			parentForm.MaximiseWindow();

			this.GetPhotoButton?.FitWidth();
			this.ViewButton?.FitWidth();
			this.GetPhotoButton?.SetPaddingAll(5f);
			this.ViewButton?.SetPaddingAll(5f);

			if (this.GetPhotoButton != null)
				this.SetButton?.MoveToBottom(this.GetPhotoButton.GetTop() - 20f);
		}

		/// <summary>
		/// Asks the provider each time, so a caller always works on the manager the provider
		/// returns now. A missing provider is reported as not set up, and a null result is logged
		/// as "No sets"; both return null.
		/// </summary>
		private App.Friends.BoardManager GetBoardManager()
		{
			if (this.boardSetProvider == null)
			{
				App.Log2.ReportNotSetup(null);
				return null;
			}

			App.Friends.BoardManager curSetDesktop = this.boardSetProvider();
			if (curSetDesktop == null)
			{
				App.Log2.Error("No sets");
				return null;
			}

			return curSetDesktop;
		}

		private bool CanUpdateBackground()
		{
			if ((this.overlayModeCheck == null) || (this.overlayModeCheck() == true))
				return true;

			return false;
		}

		/// <summary>
		/// True only when the screen stack is visible, the current screen is the options screen,
		/// and the options page's active sub-screen is the settings option.
		/// </summary>
		private bool IsInBoardsOptions()
		{
			if ((this.Screen != null) &&
				(this.Screen.GetScreens().IsVisible()) &&
				(this.Screen.GetScreen() == App.Friends.OptionsMenu.OptionsKey) &&
				(this.optionsMenu != null) &&
				(this.optionsMenu.GetOptionsPage(false) != null) &&
				(this.optionsMenu.GetOptionsPage(false).GetActiveSubScreenId() == App.Friends.OptionsMenu.SettingsOptionKey))
				return true;

			return false;
		}

		/// <summary>
		/// The BoardSetCommands object captures the manager at this moment, and the selection
		/// callbacks later write the index into that captured manager. Mobile lists boardEntries
		/// and the selected board; desktop lists boardCount sets and the desktop set. SetButton
		/// must exist here.
		/// </summary>
		public void RebuildBoardList()
		{
			BoardsScreen.BoardSetCommands row = new BoardsScreen.BoardSetCommands();

			row.boardManager = this.GetBoardManager();
			if (row.boardManager == null)
				return;

			if (App.PlatformDetector.IsPhoneOrTablet())
			{
				this.SetButton.SetItems(row.boardManager.boardEntries.Count, -1, new Core.MessageWindowManager.AutoplayCallback(this.GetBoardLabel));
				this.SetButton.SetSelectionWithCallback<short>(row.boardManager.GetSelectedBoard(), new Core.Control.IndexChangedCallback(row.SetBoardIndex));
			}

			else
			{
				this.SetButton.SetItems(row.boardManager.boardCount, -1, new Core.MessageWindowManager.AutoplayCallback(this.GetBoardLabel));
				this.SetButton.SetSelectionWithCallback<short>(row.boardManager.GetDesktopSet(), new Core.Control.IndexChangedCallback(row.SetBoardSetIndex));
			}

			this.SetButton.UpdateLayout();

			this.SetButton.ScrollIntoView(null);
		}

		/// <summary>
		/// On mobile, an index outside boardEntries returns "???". On desktop, indices 0 to 8 use
		/// the default-board token with a 1-based number (index 0 formats "Boards_DefaultBoardN"
		/// with "1") and fall back to boardNames when that text is empty. Index 9 and above read
		/// boardNames directly.
		/// </summary>
		private string GetBoardLabel(int p0, Core.Control p1 = null)
		{
			App.Friends.BoardManager curSetDesktop = this.GetBoardManager();
			if (curSetDesktop == null)
				return "";

			if (App.PlatformDetector.IsPhoneOrTablet())
			{
				if ((p0 < 0) ||
					(p0 >= curSetDesktop.boardEntries.Count))
					return "???";

				return curSetDesktop.GetBoardName(p0);
			}

			string customOrDefaultName = null;

			if (p0 < 9)
				customOrDefaultName = App.LanguageManager.FormatToken("Boards_DefaultBoardN", (p0 + 1).ToString());

			if (App.StringExtensions.IsNotNullOrEmpty(customOrDefaultName))
				return customOrDefaultName;

			return curSetDesktop.boardNames[p0];
		}

		/// <summary>
		/// Returns true on every path; the call is made for its side effects. On desktop in the
		/// boards options, it reloads the boards when p0 is true and, for background type 0,
		/// creates colourTexture once, filled grey. UpdatePreviewImage passes false to skip the
		/// reload.
		/// </summary>
		public bool GetController(bool p0 = true)
		{
			App.Friends.BoardManager curSetDesktop = this.GetBoardManager();
			if (curSetDesktop == null)
				return true;

			if (App.PlatformDetector.IsPhoneOrTablet())
				return true;

			if (this.IsInBoardsOptions())
			{
				if (p0 == true)
					curSetDesktop.RefreshBoards();

				if (curSetDesktop.GetCurrentBackground().BackgroundType != 0)
					return true;

				if (this.colourTexture == null)
				{
					this.colourTexture = new Core.ManagedTexture(this.CurrentProfile, null, false);

					int textureWidth = 256;
					int textureHeight = 256;
					this.colourTexture.CreateTexture(ref textureWidth, ref textureHeight, false, null);

					this.colourTexture.DrawRectColored(0f, 0f, -1f, -1f, new Engine.ColourRGBA(0.5f, 0.5f, 0.5f, 1.0f));
				}
			}

			return true;
		}

		/// <summary>
		/// Setting the field to null lets a later GetController create the texture again.
		/// </summary>
		public void DisposePreview()
		{
			if (this.colourTexture != null)
			{
				this.colourTexture.ReleaseTexture();
				this.colourTexture = null;
			}
		}

		/// <summary>
		/// On desktop it decides the button states from the current set index: below 9 (a default
		/// set) Delete and Edit are disabled, otherwise enabled, and Create stays enabled while
		/// boardCount is under 50. An out-of-range index is treated locally as 0, which disables
		/// Delete and Edit; the manager's stored set is not changed.
		/// </summary>
		public void ClampBoardIndex()
		{
			App.Friends.BoardManager curSetDesktop = this.GetBoardManager();
			if (curSetDesktop == null)
				return;

			// This count is read before the RefreshBoards call on the desktop path; the Create
			// check further down reads boardCount after that refresh.
			int setCount = curSetDesktop.boardCount;
			if (App.PlatformDetector.IsPhoneOrTablet())
			{
				short currentIndex = curSetDesktop.GetSelectedBoard();
				if ((currentIndex < 0) || (currentIndex >= curSetDesktop.boardEntries.Count))
				{
					currentIndex = 0;
					return;
				}
			}

			else
			{
				short currentIndex = curSetDesktop.GetDesktopSet();
				if ((currentIndex < 0) || (currentIndex >= setCount))
				{
					currentIndex = 0;
				}

				curSetDesktop.RefreshBoards();

				if (currentIndex < 9)
				{
					if (this.DeleteButton != null)
						this.DeleteButton.Disable();
					if (this.EditButton != null)
						this.EditButton.Disable();
				}

				else
				{
					if (this.DeleteButton != null)
						this.DeleteButton.Enable();
					if (this.EditButton != null)
						this.EditButton.Enable();
				}

				if (this.CreateButton != null)
					this.CreateButton.SetEnabled((curSetDesktop.boardCount < 50));
			}
		}

		public void OnShown()
		{
		}

		/// <summary>
		/// The same three-part test appears in Dispatch and HandleEvent: while it holds, the
		/// options menu's edit panel receives the updates, clicks and view events in place of this
		/// screen.
		/// </summary>
		public override void Update()
		{
			if ((this.EditButton == null) && (this.optionsMenu.GetEditPanel(false) != null) && (this.optionsMenu.GetEditPanel(false).WhichValue != null))
			{
				this.optionsMenu.GetEditPanel(false).Update();
			}
		}

		/// <summary>
		/// Returns true when the control was one of this screen's buttons, so callers can tell
		/// whether the event was handled. The get-photo button clears the custom photo and opens
		/// the file picker; the view button toggles the full-area preview.
		/// </summary>
		public override bool Dispatch(Core.Control p0, Core.Control.ControlEvent p1)
		{
			if ((this.EditButton == null) && (this.optionsMenu.GetEditPanel(false) != null) && (this.optionsMenu.GetEditPanel(false).WhichValue != null))
				return ((Core.ScreenElement)this.optionsMenu.GetEditPanel(false)).Dispatch(p0, p1);

			if (p0 == this.SetButton)
				this.ResetCustomPhoto();

			else if (p0 == this.TexQualButton)
				this.ReloadTextureQuality();

			else if (p0 == this.TexQualInfoButton)
				this.ShowTextureQualityInfo();

			else if (p0 == this.CreateButton)
				this.ShowCreateBoardDialog();

			else if (p0 == this.EditButton)
				this.SelectBoardSet();

			else if (p0 == this.DeleteButton)
				this.ShowDeleteBoardDialog();

			else if (p0 == this.GetPhotoButton)
				this.ClearCustomBackground();

			else if (p0 == this.ViewButton)
				this.OnPreviewReady(p0);

			else if (this.MainWindow != null && p0 == this.MainWindow.GetHideButton())
			{
				this.ExitOptions(true);
			}

			else
				return false;

			return true;
		}

		/// <summary>
		/// Runs once for each view pass and reports the drawing area for that pass. Nothing happens
		/// while the renderer's device is not ready.
		/// </summary>
		public override void HandleEvent(Core.ScreenView p0)
		{
			if (this.CurrentProfile.SceneRenderer.IsDeviceReady() == false)
				return;

			if ((this.EditButton == null) && (this.optionsMenu.GetEditPanel(false) != null) && (this.optionsMenu.GetEditPanel(false).WhichValue != null))
			{
				((Core.ScreenElement)this.optionsMenu.GetEditPanel(false)).HandleEvent(p0);
				return;
			}

			if (App.PlatformDetector.IsPhoneOrTablet())
			{
				// On mobile, while the preview is active, only the foreground pass reports the
				// full 640x480 area. Otherwise the background pass reports the main window's
				// bounds.
				if (this.viewActive == true)
				{
					if (p0 != Core.ScreenView.Foreground)
						return;

					this.areaChangedHandler?.Invoke(new Engine.Dimension(0f, 0f, 640f, 480f), true);

					if ((this.ViewButton == null) || !this.ViewButton.IsChecked())
						this.viewActive = false;

					return;
				}

				if (p0 != Core.ScreenView.Background)
					return;

				if (this.MainWindow == null)
					return;

				this.areaChangedHandler?.Invoke(this.MainWindow.ScreenBounds, true);
				return;
			}

			if (p0 != Core.ScreenView.Foreground)
				return;

			// On desktop, the area is the render button's screen bounds inset by 10. It is
			// reported only when that button is in view and overlay mode allows it.
			if ((this.RenderBgButton == null) || this.RenderBgButton.IsOutOfView())
				return;

			if ((this.overlayModeCheck != null) && (this.overlayModeCheck() == false))
				return;

			this.areaChangedHandler?.Invoke(App.DimensionExtensions.Inset(this.RenderBgButton.GetScreenBounds(), 10f), true);

			if (this.viewActive == true)
			{
				if (App.PlatformDetector.IsPhoneOrTablet())
				{
					this.CurrentProfile.SceneRenderer.TryEndSpriteBatch();
					this.CurrentProfile.SceneRenderer.FlushEffect();
					this.areaChangedHandler?.Invoke(new Engine.Dimension(0f, 0f, 640f, 480f), true);
					this.CurrentProfile.SceneRenderer.UseDefaultViewport();
					this.CurrentProfile.SceneRenderer.TryBeginSpriteBatch();
				}

				else
				{
					App.Log2.ReportNotVerified(null);
					this.areaChangedHandler?.Invoke(new Engine.Dimension(0f, 0f, 640f, 480f), true);
				}

				if ((this.ViewButton == null) || !this.ViewButton.IsChecked())
					this.viewActive = false;
			}
		}

		/// <summary>
		/// Mobile only. Returns whether editing may start: the controller must be visible and the
		/// app must be on the settings screen (phone) or on the settings sub-screen of the options
		/// page (tablet). When p0 is false, it also resets the viewport, clears the screen and
		/// draws the board.
		/// </summary>
		public bool TryStartEdit(bool p0)
		{
			if (App.PlatformDetector.IsPhoneOrTablet() == false)
			{
				App.Log2.Error("Should not be called.");
				return false;
			}

			if (this.boardSetProvider == null)
			{
				App.Log2.ReportNotSetup(null);
				return false;
			}

			if ((this.Controller == null) || !this.Controller.IsVisible())
				return false;

			if (App.PlatformDetector.IsPhoneActive())
			{
				if (this.Screen.GetScreen() != App.Friends.OptionsMenu.SettingsKey)
					return false;
			}

			else if (App.PlatformDetector.IsTabletActive())
			{
				if ((this.Screen.GetScreen() != App.Friends.OptionsMenu.OptionsKey) ||
					(this.optionsMenu.GetOptionsPage(false) == null) ||
					(this.optionsMenu.GetOptionsPage(false).GetActiveSubScreenId() != App.Friends.OptionsMenu.SettingsOptionKey))
					return false;
			}

			else
			{
				if ((this.Screen.GetScreen() != App.Friends.OptionsMenu.OptionsKey) ||
					(this.optionsMenu.GetOptionsPage(false) == null) ||
					(this.optionsMenu.GetOptionsPage(false).GetActiveSubScreenId() != App.Friends.OptionsMenu.SettingsOptionKey))
					return false;
			}

			if ((p0 == false) && (this.CurrentProfile.SceneRenderer != null))
			{
				this.CurrentProfile.SceneRenderer.ResetViewportToDefault();
				this.CurrentProfile.SceneRenderer.ClearScreen();

				this.boardSetProvider().DrawBoard();
			}

			return true;
		}

		/// <summary>
		/// On mobile, picking a board from the list drops the custom photo so the chosen board is
		/// shown. On every platform it then updates the button states and refreshes.
		/// </summary>
		public void ResetCustomPhoto()
		{
			if (App.PlatformDetector.IsPhoneOrTablet())
			{
				App.Friends.BoardManager curSetDesktop = this.GetBoardManager();
				if (curSetDesktop != null)
					curSetDesktop.setOptions.UsingCustomPhoto = false;
			}

			this.ClampBoardIndex();
			this.RefreshBoards();
		}

		/// <summary>
		/// Pushes the stored quality setting into the manager before refreshing, so the textures
		/// are rebuilt at that quality.
		/// </summary>
		public void ReloadTextureQuality()
		{
			App.Friends.BoardManager curSetDesktop = this.GetBoardManager();
			if (curSetDesktop == null)
				return;

			if (this.modules.Settings == null)
				return;

			curSetDesktop.SetQuality(this.modules.Settings.Resolution.BoardTexQuality);

			this.RefreshBoards();
		}

		public void ShowTextureQualityInfo()
		{
			this.Screen.ShowMessage(App.LanguageManager.FetchText("Boards_TexQualText").GetKey(), App.LanguageManager.FetchText("Boards_TexQualTextMessage").GetKey());
		}

		/// <summary>
		/// Desktop only. It reloads the boards so the 50-board limit is checked against a current
		/// count, then opens a name prompt whose answer goes to OnCreateConfirmed.
		/// </summary>
		public void ShowCreateBoardDialog()
		{
			App.Friends.BoardManager curSetDesktop = this.GetBoardManager();
			if (curSetDesktop == null)
				return;

			if (App.PlatformDetector.IsPhoneOrTablet())
			{
				App.Log2.Error("Should not be called.");
				return;
			}

			curSetDesktop.RefreshBoards();

			if (curSetDesktop.boardCount >= 50)
			{
				this.Screen.ShowMessage(App.LanguageManager.FetchText("Boards_CreateNew"), App.LanguageManager.FetchText("Boards_NoMoreBoards"));
				return;
			}

			this.newBoardName = new Engine.StringHolder("");

			this.Screen.SetInputMode(Core.Control.ControlKind2.None, false, true);
			this.Screen.AskText(App.LanguageManager.FetchText("Boards_CreateNew")?.GetKey(), App.LanguageManager.FetchText("Boards_EnterName")?.GetKey(), this.newBoardName, this.OnCreateConfirmed, null, null, null, null);
		}

		/// <summary>
		/// Validates the typed name and creates the board, then switches to it. The name is trimmed
		/// of spaces and tabs only, so "  Beach\t" becomes "Beach". A status of -1 means the name
		/// is taken, below -1 means the file could not be created, 0 means a general error; any
		/// other value proceeds.
		/// </summary>
		public void OnCreateConfirmed(Core.MessageWindowManager.PopupResult p0)
		{
			App.Friends.BoardManager curSetDesktop = this.GetBoardManager();
			if (curSetDesktop == null)
				return;

			if (App.PlatformDetector.IsPhoneOrTablet())
			{
				App.Log2.Error("Should not be called.");
				return;
			}

			if (p0 != Core.MessageWindowManager.PopupResult.Confirmed)
				return;

			curSetDesktop.RefreshBoards();

			if ((this.newBoardName == null) ||
				(App.StringExtensions.IsNullOrEmpty(this.newBoardName.GetValue())))
			{
				this.Screen.ShowMessage((string)null, "Invalid new board name");
				return;
			}

			string trimmedText = this.newBoardName.GetValue().Trim(new char[] { ' ', '\t' });
			if (App.StringExtensions.IsNullOrEmpty(trimmedText))
			{
				this.Screen.ShowMessage((string)null, "Empty board name");
				return;
			}

			sbyte status = curSetDesktop.GetBoardStatus(trimmedText);

			if (status == (sbyte)-1)
			{
				this.Screen.ShowMessage((string)null, "This board already exists.\n\nChoose another name.");
				return;
			}

			if (status < -1)
			{
				this.Screen.ShowMessage(App.LanguageManager.FetchTextOrDefault("Common_Error", "Error", false)?.GetKey(), "Could not create new board file.\n\nSee log file for more details");
				return;
			}

			if (status == 0)
			{
				this.Screen.ShowMessage((string)null, "Error creating new board.\n\nSee log file for more details.");
				return;
			}

			// Reloads after creation so FindBoardIndex can see the new board.
			curSetDesktop.RefreshBoards();

			// Switch to new board.

			// Save this so that we can reset it if an error is encountered.
			short prevSetDesktop = curSetDesktop.setOptions.CurSetDesktop;

			// The new index is kept only if it is a user set within range, that is at least 9 and
			// below boardCount. For example, a result of 4 (a default slot) restores the saved
			// previous index.
			curSetDesktop.setOptions.CurSetDesktop = curSetDesktop.FindBoardIndex(trimmedText);

			if ((curSetDesktop.setOptions.CurSetDesktop >= 9) &&
				(curSetDesktop.setOptions.CurSetDesktop < curSetDesktop.boardCount))
			{
				this.RefreshBoards();

				// Marks the desktop choice and opens the editor for the new set right away.
				curSetDesktop.setOptions.WhichDesktop = (sbyte)1;
				this.SelectBoardSet();

				return;
			}

			curSetDesktop.setOptions.CurSetDesktop = prevSetDesktop;
		}

		/// <summary>
		/// Desktop only. It acts only when the current set is a user set from 9 to 49. Without
		/// overlay mode it opens a separate edit screen. Otherwise it moves every child of the
		/// options page's TypeButton into that window's first group until PopChild returns null. It
		/// then reinitializes this screen and has the edit panel build its buttons in that window.
		/// </summary>
		public void SelectBoardSet()
		{
			if (App.PlatformDetector.IsPhoneOrTablet())
			{
				App.Log2.Error("Should not be called.");
				return;
			}

			if ((this.GetBoardManager() == null) || (this.GetBoardManager().setOptions.CurSetDesktop < 9) || (this.GetBoardManager().setOptions.CurSetDesktop >= 50))
				return;

			// Board textures go back to the full 640x480 rect before the editor takes over.
			this.ClearBoardBounds();

			if (this.CanUpdateBackground() == false)
			{
				this.Screen.OpenScreen(App.Friends.OptionsMenu.EditKey, null);
				return;
			}

			if ((this.optionsMenu == null) || (this.optionsMenu.GetOptionsPage(false) == null))
			{
				App.Log2.ReportNotSetup(null);
				return;
			}

			if (!this.IsInBoardsOptions())
			{
				App.Log2.Error("Not in options screen.");
				return;
			}

			Core.Control panel = this.optionsMenu.GetOptionsPage(false).TypeButton;
			if ((panel != null) && (panel.GetWindow() != null))
			{
				Core.Window fromFrame = panel.GetWindow();
				Core.Control control = null;
				do
				{
					control = panel.PopChild();
					if (control != null)
						fromFrame.GetFirstGroup().Add(control);
				} while (control != null);

				((Core.ScreenElement)this).Initialize();
				TableEditScreen toScreen = this.optionsMenu.GetEditPanel(false);
				toScreen.CreateButtons(fromFrame);
				((Core.ScreenElement)toScreen).ApplyData((object)null);
			}
		}

		/// <summary>
		/// Desktop only. It reloads first so the index check uses current data; default sets and
		/// indices of 50 or more cannot be deleted.
		/// </summary>
		public void ShowDeleteBoardDialog()
		{
			if (App.PlatformDetector.IsPhoneOrTablet())
			{
				App.Log2.Error("Should not be called.");
				return;
			}

			App.Friends.BoardManager curSetDesktop = this.GetBoardManager();
			if (curSetDesktop == null)
				return;

			curSetDesktop.RefreshBoards();
			if ((curSetDesktop.setOptions.CurSetDesktop < 9) ||
				(curSetDesktop.setOptions.CurSetDesktop >= 50))
				return;

			this.Screen.ShowQuestion((string)null, App.LanguageManager.FetchText("Boards_DeleteThisBoardSet")?.GetKey(), this.OnDeleteConfirmed);
		}

		/// <summary>
		/// The order matters: reload, delete, rebuild the list so it no longer shows the removed
		/// set, update the button states for the new index, then rebuild the textures.
		/// </summary>
		public void OnDeleteConfirmed(Core.MessageWindowManager.PopupResult p0)
		{
			if (App.PlatformDetector.IsPhoneOrTablet())
			{
				App.Log2.Error("Should not be called.");
				return;
			}

			if (p0 != Core.MessageWindowManager.PopupResult.Confirmed)
				return;

			App.Friends.BoardManager curSetDesktop = this.GetBoardManager();
			if (curSetDesktop == null)
				return;

			curSetDesktop.RefreshBoards();
			curSetDesktop.DeleteCurrentBoard();

			this.RebuildBoardList();
			this.ClampBoardIndex();
			this.RefreshBoards();
		}

		/// <summary>
		/// A null control leaves viewActive as it is.
		/// </summary>
		public void OnPreviewReady(Core.Control p0)
		{
			if (p0 == null)
				return;

			this.viewActive = p0.IsChecked();
		}

		/// <summary>
		/// Drops the custom photo and refreshes before opening the picker. It passes no callback,
		/// so the picked file is treated as a board background.
		/// </summary>
		public void ClearCustomBackground()
		{
			App.Friends.BoardManager curSetDesktop = this.GetBoardManager();
			if (curSetDesktop == null)
				return;

			if (curSetDesktop.setOptions.UsingCustomPhoto == true)
			{
				curSetDesktop.setOptions.UsingCustomPhoto = false;
				this.RefreshBoards();
			}

			this.SelectBackgroundImage(null);
		}

		/// <summary>
		/// The callback decides the mode: null picks a background image, non-null picks a card
		/// back. Only SupportedExtensions are offered. The result reports only whether a file was
		/// picked; ApplyBackgroundImage's own result is not passed on.
		/// </summary>
		public bool SelectBackgroundImage(BoardsScreen.ImageCallback p0 = null)
		{
			if (this.GetBoardManager() == null)
				return false;

			this.imageCallback = p0;

			string selTitle = "Select a card back image";
			if (p0 == null)
				selTitle = "Select a background image";

			string imageFilename = App.DesktopHelper.PickFileOfTypes(this.CurrentProfile, out _, null, selTitle + ":", Core.ManagedTexture.SupportedExtensions);
			if (App.StringExtensions.IsNotNullOrEmpty(imageFilename) == false)
				return false;

			this.ApplyBackgroundImage(imageFilename, null);
			return true;
		}

		/// <summary>
		/// Only proceeds on phone or tablet. When p0 is a non-empty path, the file is loaded and
		/// any supplied p1 is replaced; otherwise p1 must be given. This method releases the image
		/// on every path after loading.
		/// </summary>
		public bool ApplyBackgroundImage(string p0, Core.TgaImage p1 = null)
		{
			App.Friends.BoardManager curSetDesktop = this.GetBoardManager();
			if (curSetDesktop == null)
				return false;

			if (App.PlatformDetector.IsPhoneOrTablet() == false)
			{
				App.Log2.ReportInternalError(null);
				return false;
			}

			// The busy message goes up here, and every return path below takes it down.
			this.Screen.ShowBusy((string)null, "Working...");

			// Card backs are capped at 512, or 256 on a non-HD tablet. Backgrounds are capped at
			// 2048, or 1024 on a non-HD tablet.
			int boardMaxTexSize;
			if (this.imageCallback != null)
			{
				if (App.PlatformDetector.IsTabletHDActive())
				{
					boardMaxTexSize = 512;
				}

				else if (App.PlatformDetector.IsTabletActive())
				{
					boardMaxTexSize = 256;
				}

				else
				{
					boardMaxTexSize = 512;
				}
			}

			else if (App.PlatformDetector.IsTabletHDActive())
			{
				boardMaxTexSize = 2048;
			}

			else if (App.PlatformDetector.IsTabletActive())
			{
				boardMaxTexSize = 1024;
			}

			else
			{
				boardMaxTexSize = 2048;
			}

			// Non-Mac release builds raise the cap by half, so 2048 becomes 3072 and 256 becomes
			// 384.
			if (App.PlatformDetector.IsMac() == false && App.PlatformDetector.IsDebugBuild() == false)
				boardMaxTexSize = boardMaxTexSize + (boardMaxTexSize / 2);

			if (App.StringExtensions.IsNotNullOrEmpty(p0))
			{
				var img = new Core.ManagedTexture(this.CurrentProfile, null, false);

				if (img.LoadImage(p0, true, Core.ManagedTexture.TextureAlphaMode.None) == false)
				{
					this.Screen.EndPopup();
					return false;
				}

				p1 = new Core.TgaImage();

				if (p1.DrawTexture(img) == false)
				{
					this.Screen.EndPopup();
					return false;
				}

				img = null;
			}

			else if (p1 == null)
			{
				App.Log2.ReportIncorrectParameters(null);
				this.Screen.EndPopup();
				return false;
			}

			// Each pass downsamples into a temporary image and copies the result back, repeating
			// until both sides are within the cap. Each failure path releases what it holds and
			// closes the busy popup.
			while ((p1.Width > boardMaxTexSize) || (p1.Height > boardMaxTexSize))
			{
				Core.TgaImage tempImage = new Core.TgaImage();
				if (tempImage.Downsample(p1, true) == false)
				{
					p1.Release();
					this.Screen.EndPopup();
					return false;
				}

				p1.Release();

				if (p1.CopyFrom(tempImage, true) == false)
				{
					tempImage.Release();
					this.Screen.EndPopup();
					return false;
				}

				tempImage.Release();
			}

			if (this.imageCallback != null)
			{
				// The image is released as soon as the callback returns, so the callback must copy
				// whatever it keeps.
				this.imageCallback.Invoke(p1);
				p1.Release();
				this.Screen.EndPopup();
				return true;
			}

			// A background is saved to SelectedBoard.tga in the app data folder, then the
			// custom-photo flag is set and the boards are refreshed so the saved file is used.
			if (p1.Save(this.CurrentProfile.GetAppDataFolder(true) + "/SelectedBoard.tga") == false)
			{
				p1.Release();
				this.Screen.EndPopup();
				return false;
			}

			p1.Release();

			curSetDesktop.setOptions.UsingCustomPhoto = true;
			this.RefreshBoards();

			this.Screen.EndPopup();
			return true;
		}

		/// <summary>
		/// Always allows leaving. It resets the board bounds but passes false, so it does not
		/// navigate.
		/// </summary>
		public void TryLeave(bool p0, out bool p1)
		{
			p1 = true;
			this.ExitOptions(false);
		}

		/// <summary>
		/// Navigation happens only when p0 is true and closeGuard is absent or returns false.
		/// </summary>
		public void ExitOptions(bool p0)
		{
			this.ClearBoardBounds();

			if (p0 == true)
			{
				if ((this.closeGuard == null) ||
				    (this.closeGuard() == false))
				{
					this.Screen.GoBack();
				}
			}
		}

		/// <summary>
		/// The background and table textures are reset to the full 640x480 rect, and the mobile
		/// texture has its geometry rebuilt. Each is touched only when it exists and holds a
		/// texture.
		/// </summary>
		public void ClearBoardBounds()
		{
			App.Friends.BoardManager curSetDesktop = this.GetBoardManager();
			if (curSetDesktop == null)
				return;

			if ((curSetDesktop.backgroundTexture != null) &&
				(curSetDesktop.backgroundTexture.HasTexture()))
			{
				curSetDesktop.backgroundTexture.SetRect(0f, 0f, 640f, 480f);
			}

			if ((curSetDesktop.tableTexture != null) &&
				(curSetDesktop.tableTexture.HasTexture()))
			{
				curSetDesktop.tableTexture.SetRect(0f, 0f, 640f, 480f);
			}

			if ((curSetDesktop.mobileTexture != null) &&
				(curSetDesktop.mobileTexture.HasTexture()))
			{
				curSetDesktop.UpdateBoardGeometry();
			}
		}

		/// <summary>
		/// A fixed sequence: show a wait message, reload on desktop, clear the busy state, rebuild
		/// the background texture and preview, build the board texture, then notify the refresh and
		/// page handlers.
		/// </summary>
		public void RefreshBoards()
		{
			App.Friends.BoardManager curSetDesktop = this.GetBoardManager();
			if (curSetDesktop == null)
				return;

			this.CurrentProfile.ShowMessage("Please wait...", Core.TextLabel.VerticalAnchor.Bottom, 1f);

			if (!App.PlatformDetector.IsPhoneOrTablet())
				curSetDesktop.RefreshBoards();

			this.busyChangedHandler?.Invoke(false);

			this.ReloadBoardData();

			curSetDesktop.CreateBoardTexture();

			this.refreshHandler?.Invoke();

			this.pageChangedHandler?.Invoke(false);
		}

		/// <summary>
		/// Updates only while the boards settings are on screen. Mobile shows mobileTexture in the
		/// render button when it is shown. Desktop falls back to the edit panel's render
		/// background, shows the colour texture for background type 0, and shows backgroundTexture
		/// otherwise.
		/// </summary>
		public void UpdatePreviewImage()
		{
			if ((this.Screen == null) ||
				(this.Screen.IsOpen() == false) ||
				(this.Screen.GetScreens().IsVisible() == false))
				return;

			if (App.PlatformDetector.IsPhoneActive())
			{
				if (this.Screen.GetScreen() != App.Friends.OptionsMenu.SettingsKey)
					return;
			}

			else
			{
				if ((this.Screen.GetScreen() != App.Friends.OptionsMenu.OptionsKey) ||
					(this.optionsMenu.GetOptionsPage(false).GetActiveSubScreenId() != App.Friends.OptionsMenu.SettingsOptionKey))
					return;
			}

			App.Friends.BoardManager curSetDesktop = this.GetBoardManager();
			if (curSetDesktop == null)
				return;

			Core.Control background = this.RenderBgButton;
			if (App.PlatformDetector.IsPhoneOrTablet())
			{
				if ((background == null) || (background.IsShown() == false))
					return;

				background.SetImage(curSetDesktop.mobileTexture, 0);
				return;
			}

			if (background == null)
				background = this.optionsMenu.GetEditPanel(false).RenderBackground;

			if (background == null)
				return;

			if (curSetDesktop.currentBackground.BackgroundType == 0)
			{
				// Force the color texture to be created.
				if (this.colourTexture == null)
					this.GetController(false);

				if (this.colourTexture != null)
				{
					this.colourTexture.SetTintRgba(1f, 1f, 1f, 1f);
					// The texture is repainted with the board's first colour at full alpha each
					// time, so colour changes appear in the preview.
					this.colourTexture.DrawRectColored(0f, 0f, -1f, -1f, new Engine.ColourRGBA(curSetDesktop.currentBackground.BackgroundColour1, 1f));

					if (this.colourTexture.HasTexture() == true)
					{
						background.SetImage(this.colourTexture, 0);
						return;
					}

					background.ClearImage();
					return;
				}

				background.ClearImage();
				return;
			}

			background.SetImage(curSetDesktop.backgroundTexture, 0);
		}

		public void ReloadBoardData()
		{
			App.Friends.BoardManager curSetDesktop = this.GetBoardManager();
			if (curSetDesktop == null)
				return;

			// The background texture is rebuilt before the preview is refreshed, so the preview
			// shows the new texture.
			curSetDesktop.CreateBackgroundTexture();
			this.UpdatePreviewImage();
		}

		/// <summary>
		/// Only records the choice in the settings. The textures are rebuilt when Dispatch routes
		/// the same control to ReloadTextureQuality.
		/// </summary>
		private void OnTexQualityChanged(Core.Control p0)
		{
			this.modules.Settings.Resolution.BoardTexQuality = (sbyte)p0.GetSelection();
		}

		/// <summary>
		/// Carries the manager captured in RebuildBoardList into the list's selection callbacks,
		/// which store the chosen index as a short.
		/// </summary>
		private sealed class BoardSetCommands
		{
			public App.Friends.BoardManager boardManager;
			public BoardSetCommands()
			{
			}
			internal void SetBoardIndex(Core.Control panel)
			{
				this.boardManager.SetSelectedBoard((short)panel.GetSelectedIndex());
			}
			internal void SetBoardSetIndex(Core.Control panel)
			{
				this.boardManager.SetDesktopSet((short)panel.GetSelectedIndex());
			}
		}

		public delegate App.Friends.BoardManager BoardSetProvider();

		public delegate void RefreshHandler();

		public delegate void ImageCallback(Core.TgaImage p0);

		public delegate void BusyChangedHandler(bool p0);

		public delegate void PageChangedHandler(bool p0);
	}
}
