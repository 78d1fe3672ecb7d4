/*
 * Builds a General options screen: a window of setting labels, value inputs and '?' buttons, in
 * one of five hand-placed arrangements chosen by the manager's layout. Bind passes the manager's
 * desktop to CreateGeneralGroup. That method adds a 'General' collection and calls the matching
 * Create*Window method, which configures a window and then calls its Add*Controls partner to place
 * the controls. Each control is kept in a public field. PopulateLayout runs only the Add*Controls
 * step, on a window the caller already has. The constructors null every field through Initialize
 * and then take Preferences from the controller's screen. Each layout sets only its own subset of
 * the control fields; fields it does not use are neither set nor cleared by it.
 */
namespace App.Friends
{
	/// <summary>
	/// Each control it creates goes into its own public field, so other code can reach a setting's
	/// label, value or '?' button once the window exists. Which fields are non-null depends on the
	/// layout that was last built.
	/// </summary>
	public class OptionsMenu2 : Core.ScreenElement
	{
		/// <summary>
		/// Holds the Host of the current Screen. It is refreshed whenever SetController runs and
		/// stays null if no screen is known at construction. Initialize leaves this field alone,
		/// which is why both constructors null it themselves.
		/// </summary>
		public App.AppGame Preferences;
		/// <summary>
		/// The 'General' collection from the last CreateGeneralGroup call. That call nulls the
		/// field at its start and sets it only once the collection exists, so the field is null
		/// after any early failure.
		/// </summary>
		public Core.WindowGroup GeneralGroup;
		/// <summary>
		/// The window built by the most recent Create*Window call, whatever its layout. Each of
		/// those methods nulls this field first, so it stays null when the group refuses to add the
		/// window.
		/// </summary>
		public Core.Window MainWindow;
		/// <summary>
		/// A backdrop panel drawn with the 'Back1' texture and empty text. Only the desktop and the
		/// two tablet layouts create it.
		/// </summary>
		public Core.Control Background;
		/// <summary>
		/// This pair is created only by the desktop layout. The same holds for the show-play-moves,
		/// swap-buttons, cursor-speed and end-game fields further down.
		/// </summary>
		public Core.Control InterfaceLabel;
		public Core.Control InterfaceValue;
		/// <summary>
		/// A setting uses up to three fields: a Label, a Value input or dropdown, and sometimes an
		/// Info button showing '?'. Game names, game speed and undo have all three in every layout.
		/// </summary>
		public Core.Control GameNamesLabel;
		public Core.Control GameNamesValue;
		public Core.Control GameNamesInfo;
		public Core.Control GameSpeedLabel;
		public Core.Control GameSpeedValue;
		public Core.Control GameSpeedInfo;
		public Core.Control UndoLabel;
		public Core.Control UndoValue;
		public Core.Control UndoInfo;
		/// <summary>
		/// Scores reduction has a label and a value but no '?' button in any layout. Its value is
		/// therefore drawn wider, reaching into the button column.
		/// </summary>
		public Core.Control ScoresReductionLabel;
		public Core.Control ScoresReductionValue;
		/// <summary>
		/// Every layout creates this label. On desktop and on the tablets the value is a Dropdown
		/// stored in FndEffectsValue. On the phone layouts an Input2 control is stored in
		/// FirstPanelEntry instead.
		/// </summary>
		public Core.Control FndEffectsLabel;
		public Core.Control FndEffectsValue;
		public Core.Control ShowPlayMovesLabel;
		public Core.Control ShowPlayMovesValue;
		public Core.Control SwapButtonsLabel;
		public Core.Control SwapButtonsValue;
		/// <summary>
		/// Cursor speed is the only desktop-only setting with a '?' button.
		/// </summary>
		public Core.Control CursorSpeedLabel;
		public Core.Control CursorSpeedValue;
		public Core.Control CursorSpeedInfo;
		public Core.Control DateFormatLabel;
		public Core.Control DateFormatValue;
		public Core.Control UpdateScoresLabel;
		public Core.Control UpdateScoresValue;
		public Core.Control AwardsPopupsLabel;
		public Core.Control AwardsPopupsValue;
		/// <summary>
		/// Holds a Button control with the text key 'Users_Device'. It is built on desktop and on
		/// both tablets, each time on the bottom row.
		/// </summary>
		public Core.Control DeviceLabel;
		/// <summary>
		/// The end-game title and its two rows below are created only by the desktop layout. They
		/// sit below the main settings.
		/// </summary>
		public Core.Control EndGameTitle;
		public Core.Control EndGameCardsLabel;
		public Core.Control EndGameCardsValue;
		public Core.Control EndGameAfterLabel;
		public Core.Control EndGameAfterValue;
		/// <summary>
		/// The rotation row is created by the phone and tablet layouts but not by desktop.
		/// </summary>
		public Core.Control RotationLabel;
		public Core.Control RotationValue;
		/// <summary>
		/// Set only by the two phone layouts. It holds the foundation-effects value control there.
		/// </summary>
		public Core.Control FirstPanelEntry;
		/// <summary>
		/// The hybrid mode label, value and '?' button are created only by the two tablet layouts.
		/// They share the bottom row with the Device button.
		/// </summary>
		public Core.Control HybridModeLabel;
		public Core.Control HybridModeValue;
		public Core.Control HybridModeInfo;
		/// <summary>
		/// Passes both the manager and the controller to the base constructor, then resets the
		/// fields. No window is built here; the controls appear only after Bind or
		/// CreateGeneralGroup runs.
		/// </summary>
		public OptionsMenu2 (Core.MessageWindowManager manager, Core.ScreenHost controller) : base (manager, controller)
		{
			// Initialize does not touch Preferences, so it is cleared here before anything can
			// read it.
			this.Preferences = null;
			this.Initialize ();
			// A null controller is allowed. SetController is then skipped, and Preferences is
			// filled below only if Screen is already non-null at that point.
			if (controller != null) {
				this.SetController (controller);
			}
			// Re-reads Host from Screen. When SetController has just run, this gives the same
			// value SetController stored.
			if (this.Screen != null) {
				this.Preferences = this.Screen.Host;
			}
		}

		/// <summary>
		/// Same steps as the constructor above, but no manager is given to the base; Bind or
		/// CreateGeneralGroup must receive one later.
		/// </summary>
		public OptionsMenu2 (Core.ScreenHost controller) : base (controller)
		{
			this.Preferences = null;
			this.Initialize ();
			if (controller != null) {
				this.SetController (controller);
			}
			if (this.Screen != null) {
				this.Preferences = this.Screen.Host;
			}
		}

		/// <summary>
		/// Expects a controller that already has a screen. base.SetController runs first; then the
		/// screen is fetched from the controller and cached in Screen, and its Host in Preferences.
		/// A later change to the controller's screen is not seen until this method is called again.
		/// </summary>
		public void SetController (Core.ScreenHost controller)
		{
			global::App.Log2.Assert (controller != null && controller.GetScreen () != null, "");
			base.SetController (controller);
			this.Screen = controller.GetScreen ();
			this.Preferences = this.Screen.Host;
		}

		/// <summary>
		/// Wires the controller before calling TryEnter, so Screen and Preferences are set by the
		/// time the host receives this element for screenId. It returns TryEnter's result unchanged
		/// and builds no windows itself.
		/// </summary>
		public bool BindWithOptions (Core.ScreenHost controller, App.ScreenId screenId)
		{
			global::App.Log2.Assert (controller != null, "");
			this.SetController (controller);
			bool result = controller.TryEnter (screenId, this);
			return result;
		}

		public override void ApplyData (object data)
		{
		}

		public override void Update ()
		{
		}

		public override void HandleEvent (Core.ScreenView view)
		{
		}

		public override bool Dispatch (Core.Control control, Core.Control.ControlEvent controlEvent)
		{
			return false;
		}

		/// <summary>
		/// Entry point that builds the window set. A null manager is logged and gives false.
		/// Otherwise true means the 'General' group exists. A failure while adding the window or
		/// its controls is logged further down and does not change this result.
		/// </summary>
		public override bool Bind (Core.MessageWindowManager manager)
		{
			if (manager == null) {
				global::App.Log2.Error ("No mwinp");
				return false;
			}
			// The desktop may come back null. CreateGeneralGroup then asks the manager again and
			// fails if it is still null.
			global::Core.CollectionManager desktop = manager.GetDesktop ();
			if (this.CreateGeneralGroup (manager, desktop) == null) {
				return false;
			}
			return true;
		}

		/// <summary>
		/// Returns the new 'General' group, or null. Null comes only from a missing manager, a
		/// missing desktop or a failed collection. When the window cannot be added, the group is
		/// still returned, because the Create*Window result is not checked here.
		/// </summary>
		public Core.WindowGroup CreateGeneralGroup (Core.MessageWindowManager manager, Core.CollectionManager collections)
		{
			// Cleared up front so that a failed call leaves no group from an earlier call in the
			// field.
			this.GeneralGroup = null;
			if (manager == null) {
				global::App.Log2.Error ("No mwinp");
				return null;
			}
			Core.CollectionManager desktop;
			// A collection manager supplied by the caller wins; the manager's own desktop is the
			// fallback.
			if (collections != null) {
				desktop = collections;
			} else {
				desktop = manager.GetDesktop ();
				if (desktop == null) {
					global::App.Log2.Error ("Could not get default desktop");
					return null;
				}
			}
			Core.WindowGroup group = desktop.AddCollection ("General");
			if (group != null) {
				bool created = false;
				// The group first takes the manager's layout. Each Create*Window method then sets
				// it again, to its own layout value, before adding its window.
				group.SetLayout (manager.GetLayout ());
				// The five checks are separate ifs, each calling GetLayout again, and only one can
				// match a given value. For example, PhoneLandscape reaches
				// CreatePhoneLandscapeWindow and sets created, and none of the other builders
				// runs.
				if (manager.GetLayout () == global::App.AppGame.Layout.Desktop) {
					this.CreateDesktopWindow (group);
					created = true;
				}
				if (manager.GetLayout () == global::App.AppGame.Layout.PhonePortrait) {
					this.CreatePhonePortraitWindow (group);
					created = true;
				}
				if (manager.GetLayout () == global::App.AppGame.Layout.PhoneLandscape) {
					this.CreatePhoneLandscapeWindow (group);
					created = true;
				}
				if (manager.GetLayout () == global::App.AppGame.Layout.TabletPortrait) {
					this.CreateTabletPortraitWindow (group);
					created = true;
				}
				if (manager.GetLayout () == global::App.AppGame.Layout.TabletLandscape) {
					this.CreateTabletLandscapeWindow (group);
					created = true;
				}
				if (!created && manager.GetLayout () == global::App.AppGame.Layout.TabletPortrait) {
					this.CreatePhonePortraitWindow (group);
					created = true;
				}
				if (!created && manager.GetLayout () == global::App.AppGame.Layout.TabletLandscape) {
					this.CreatePhoneLandscapeWindow (group);
					created = true;
				}
				// Any layout value outside the five handled above gets the desktop window.
				if (!created) {
					this.CreateDesktopWindow (group);
					created = true;
				}
			} else {
				global::App.Log2.Error ("Could not create collection 'General'");
				return null;
			}
			// Stored only on success, so GeneralGroup is null after every early return.
			this.GeneralGroup = group;
			return group;
		}

		/// <summary>
		/// Adds the controls for the chosen layout to a window the caller already owns. It creates
		/// no window and does not touch GeneralGroup or MainWindow. It returns false only for a
		/// null window. With a window it returns true even if the Add*Controls call reports
		/// failure; that call logs the failure itself.
		/// </summary>
		public bool PopulateLayout (App.AppGame.Layout layout, Core.Window window)
		{
			if (window == null) {
				global::App.Log2.ReportDoesNotExist (null);
				return false;
			}
			bool populated = false;
			// Same selection as in CreateGeneralGroup: at most one of the five tests matches. For
			// example, TabletPortrait runs only AddTabletPortraitControls.
			if (layout == global::App.AppGame.Layout.Desktop) {
				this.AddDesktopControls (window);
				populated = true;
			}
			if (layout == global::App.AppGame.Layout.PhonePortrait) {
				this.AddPhonePortraitControls (window);
				populated = true;
			}
			if (layout == global::App.AppGame.Layout.PhoneLandscape) {
				this.AddPhoneLandscapeControls (window);
				populated = true;
			}
			if (layout == global::App.AppGame.Layout.TabletPortrait) {
				this.AddTabletPortraitControls (window);
				populated = true;
			}
			if (layout == global::App.AppGame.Layout.TabletLandscape) {
				this.AddTabletLandscapeControls (window);
				populated = true;
			}
			if (!populated && layout == global::App.AppGame.Layout.TabletPortrait) {
				this.AddPhonePortraitControls (window);
				populated = true;
			}
			if (!populated && layout == global::App.AppGame.Layout.TabletLandscape) {
				this.AddPhoneLandscapeControls (window);
				populated = true;
			}
			// Layout values outside the five fall back to the desktop controls.
			if (!populated) {
				this.AddDesktopControls (window);
				populated = true;
			}
			return populated;
		}

		/// <summary>
		/// Builds a 640 by 480 window at the origin: no border texture, no title bar, no hide or
		/// extra button, and no dragging. It then fills the window with the desktop controls and
		/// returns it. It returns null only when the group refuses the window.
		/// </summary>
		public Core.Window CreateDesktopWindow (Core.WindowGroup group)
		{
			this.MainWindow = null;
			// Every option is set explicitly. The title, token, text and texture options that
			// belong to the absent title bar and buttons are all null.
			Core.Window.WindowOptions settings = new Core.Window.WindowOptions ();
			settings.Placement = Core.Window.WindowPlacement.Default;
			settings.X = 0f;
			settings.Y = 0f;
			settings.Width = 640f;
			settings.Height = 480f;
			settings.DragMode = Core.Window.DragMode.None;
			settings.HasHideButton = false;
			settings.HasExtraButton = false;
			settings.HasTitleBar = false;
			settings.BorderTexture = "MWIN_TEXBUT_NONE";
			settings.BackgroundTexture = "MWIN_TEXBUT_NONE";
			settings.Font = "MWIN_FONT_DEFAULT";
			settings.Title = null;
			settings.ExtraButtonToken = null;
			settings.HideButtonToken = null;
			settings.ExtraTexture = null;
			settings.HideTexture = null;
			settings.TitleKey = null;
			settings.ExtraButtonText = null;
			settings.HideButtonText = null;
			Core.Window.WindowOptions options = settings;
			// Sets the group to Desktop before AddWindow, replacing whatever CreateGeneralGroup
			// set. The window is therefore added under this layout even when it is reached through
			// the fallback for an unknown layout.
			group.SetLayout (App.AppGame.Layout.Desktop);
			this.MainWindow = group.AddWindow ("MainWin", options);
			// On failure MainWindow stays null, no controls are added and no popup menu is
			// registered.
			if (this.MainWindow == null) {
				global::App.Log2.Error ("Could not add window");
				return null;
			}
			// Full opacity and unit scale for the window itself; the desktop controls are each
			// given 0.8 alpha.
			this.MainWindow.SetColour (1f, 1f, 1f, 1f);
			this.MainWindow.SetScale (1f, 1f);
			this.MainWindow.SetAlignment (global::App.TextRenderer.HorizontalAlignment.Left);
			// A range of 0 to 0 gives no scroll travel. The lowest desktop element, the backdrop,
			// ends at y 427.5 (47.5 + 380), inside the 480 height.
			this.MainWindow.SetScrollRange (0f, 0f);
			// A failure among the controls is only logged. The window is still registered below
			// and returned.
			if (!this.AddDesktopControls (this.MainWindow)) {
				global::App.Log2.Error ("Could not add buttons to window");
			}
			// Registers this element with the window through SetPopupMenu once all controls exist;
			// every Create*Window method ends this way.
			this.MainWindow.SetPopupMenu (this);
			return this.MainWindow;
		}

		/// <summary>
		/// Creates the desktop arrangement and stores each control in its field. The fields this
		/// method sets are nulled first, so a failed AddControl leaves null rather than a control
		/// from an earlier build. Fields used only by other layouts, such as rotation and hybrid
		/// mode, are left as they are. Every control is attempted even after one fails. The method
		/// returns false, with a single log line, if any of them came back null.
		/// </summary>
		public bool AddDesktopControls (Core.Window window)
		{
			this.Background = null;
			this.InterfaceLabel = null;
			this.InterfaceValue = null;
			this.GameNamesLabel = null;
			this.GameNamesValue = null;
			this.GameNamesInfo = null;
			this.GameSpeedLabel = null;
			this.GameSpeedValue = null;
			this.GameSpeedInfo = null;
			this.UndoLabel = null;
			this.UndoValue = null;
			this.UndoInfo = null;
			this.ScoresReductionLabel = null;
			this.ScoresReductionValue = null;
			this.FndEffectsLabel = null;
			this.FndEffectsValue = null;
			this.ShowPlayMovesLabel = null;
			this.ShowPlayMovesValue = null;
			this.SwapButtonsLabel = null;
			this.SwapButtonsValue = null;
			this.CursorSpeedLabel = null;
			this.CursorSpeedValue = null;
			this.CursorSpeedInfo = null;
			this.DateFormatLabel = null;
			this.DateFormatValue = null;
			this.UpdateScoresLabel = null;
			this.UpdateScoresValue = null;
			this.AwardsPopupsLabel = null;
			this.AwardsPopupsValue = null;
			this.DeviceLabel = null;
			this.EndGameTitle = null;
			this.EndGameCardsLabel = null;
			this.EndGameCardsValue = null;
			this.EndGameAfterLabel = null;
			this.EndGameAfterValue = null;
			// A null window fails only after the fields above have been cleared.
			if (window == null) {
				global::App.Log2.Error ("No window");
				return false;
			}
			// ok only ever moves from true to false, so one missing control makes the whole call
			// return false.
			bool ok = true;
			// Each AddControl takes a name, a kind, a texture and default text, then four numbers
			// that place the control. Here the numbers span 50 to 590 across and 47.5 to 427.5
			// down, leaving 50 on each side of the 640-wide window.
			this.Background = window.GetFirstGroup ().AddControl ("Bg", global::Core.Control.ControlKind.Text2, "Back1", "", 50f, 47.5f, 540f, 380f);
			if (this.Background != null) {
				this.Background.SetFont ("Main");
				this.Background.SetColour (1f, 1f, 1f, 0.8f);
				this.Background.SetScale (1f, 1f);
				this.Background.SetAlignment (global::App.TextRenderer.HorizontalAlignment.Center);
			} else {
				ok = false;
			}
			// Rows start at y 55, sit 25 apart and are 20 tall. Labels are right-aligned so their
			// text meets the value column.
			this.InterfaceLabel = window.GetFirstGroup ().AddControl ("InterfaceText", global::Core.Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Interface", 105f, 55f, 180f, 20f);
			if (this.InterfaceLabel != null) {
				this.InterfaceLabel.SetAutoFit (true);
				this.InterfaceLabel.SetFont ("Main");
				this.InterfaceLabel.SetColour (1f, 1f, 1f, 0.8f);
				this.InterfaceLabel.SetScale (1f, 1f);
				this.InterfaceLabel.SetAlignment (global::App.TextRenderer.HorizontalAlignment.Right);
				this.InterfaceLabel.SetTextKey ("General_Interface");
			} else {
				ok = false;
			}
			// The value column starts at 290. This row has no '?' button, so its value spans 290
			// to 550.
			this.InterfaceValue = window.GetFirstGroup ().AddControl ("Interface", global::Core.Control.ControlKind.Input2, "MWIN_TEXBUT_DEFAULT", "", 290f, 55f, 260f, 20f);
			if (this.InterfaceValue != null) {
				this.InterfaceValue.SetAutoFit (true);
				this.InterfaceValue.SetFont ("Main");
				this.InterfaceValue.SetColour (1f, 1f, 1f, 0.8f);
				this.InterfaceValue.SetScale (1f, 1f);
				this.InterfaceValue.SetAlignment (global::App.TextRenderer.HorizontalAlignment.Center);
			} else {
				ok = false;
			}
			this.GameNamesLabel = window.GetFirstGroup ().AddControl ("GameNamesText", global::Core.Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Game Names", 105f, 80f, 180f, 20f);
			if (this.GameNamesLabel != null) {
				this.GameNamesLabel.SetAutoFit (true);
				this.GameNamesLabel.SetFont ("Main");
				this.GameNamesLabel.SetColour (1f, 1f, 1f, 0.8f);
				this.GameNamesLabel.SetScale (1f, 1f);
				this.GameNamesLabel.SetAlignment (global::App.TextRenderer.HorizontalAlignment.Right);
				this.GameNamesLabel.SetTextKey ("General_GameNames");
			} else {
				ok = false;
			}
			// A value beside a '?' button is 230 wide and ends at 520, leaving 10 before the
			// button column at 530.
			this.GameNamesValue = window.GetFirstGroup ().AddControl ("GameNames", global::Core.Control.ControlKind.Input2, "MWIN_TEXBUT_DEFAULT", "Game Speed", 290f, 80f, 230f, 20f);
			if (this.GameNamesValue != null) {
				this.GameNamesValue.SetAutoFit (true);
				this.GameNamesValue.SetFont ("Main");
				this.GameNamesValue.SetColour (1f, 1f, 1f, 0.8f);
				this.GameNamesValue.SetScale (1f, 1f);
				this.GameNamesValue.SetAlignment (global::App.TextRenderer.HorizontalAlignment.Center);
				this.GameNamesValue.SetTextKey ("General_GameSpeed");
			} else {
				ok = false;
			}
			// '?' buttons in this layout are 21 by 20, so they span 530 to 551.
			this.GameNamesInfo = window.GetFirstGroup ().AddControl ("GameNamesInfo", global::Core.Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "?", 530f, 80f, 21f, 20f);
			if (this.GameNamesInfo != null) {
				this.GameNamesInfo.SetAutoFit (true);
				this.GameNamesInfo.SetFont ("Main");
				this.GameNamesInfo.SetColour (1f, 1f, 1f, 0.8f);
				this.GameNamesInfo.SetScale (1f, 1f);
				this.GameNamesInfo.SetAlignment (global::App.TextRenderer.HorizontalAlignment.Center);
			} else {
				ok = false;
			}
			this.GameSpeedLabel = window.GetFirstGroup ().AddControl ("GameSpeedText", global::Core.Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Game Speed", 105f, 105f, 180f, 20f);
			if (this.GameSpeedLabel != null) {
				this.GameSpeedLabel.SetAutoFit (true);
				this.GameSpeedLabel.SetFont ("Main");
				this.GameSpeedLabel.SetColour (1f, 1f, 1f, 0.8f);
				this.GameSpeedLabel.SetScale (1f, 1f);
				this.GameSpeedLabel.SetAlignment (global::App.TextRenderer.HorizontalAlignment.Right);
				this.GameSpeedLabel.SetTextKey ("General_GameSpeed");
			} else {
				ok = false;
			}
			// Game speed repeats the names row's shape one row lower, at y 105: value 290 to 520
			// and button 530 to 551.
			this.GameSpeedValue = window.GetFirstGroup ().AddControl ("GameSpeed", global::Core.Control.ControlKind.Input2, "MWIN_TEXBUT_DEFAULT", "Game Speed", 290f, 105f, 230f, 20f);
			if (this.GameSpeedValue != null) {
				this.GameSpeedValue.SetAutoFit (true);
				this.GameSpeedValue.SetFont ("Main");
				this.GameSpeedValue.SetColour (1f, 1f, 1f, 0.8f);
				this.GameSpeedValue.SetScale (1f, 1f);
				this.GameSpeedValue.SetAlignment (global::App.TextRenderer.HorizontalAlignment.Center);
				this.GameSpeedValue.SetTextKey ("General_GameSpeed");
			} else {
				ok = false;
			}
			this.GameSpeedInfo = window.GetFirstGroup ().AddControl ("GameSpeedInfo", global::Core.Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "?", 530f, 105f, 21f, 20f);
			if (this.GameSpeedInfo != null) {
				this.GameSpeedInfo.SetAutoFit (true);
				this.GameSpeedInfo.SetFont ("Main");
				this.GameSpeedInfo.SetColour (1f, 1f, 1f, 0.8f);
				this.GameSpeedInfo.SetScale (1f, 1f);
				this.GameSpeedInfo.SetAlignment (global::App.TextRenderer.HorizontalAlignment.Center);
			} else {
				ok = false;
			}
			// From this row on, labels start at 60 and are 225 wide. They still end at 285, as the
			// 105 + 180 labels above do, keeping the 5-unit gap before the values at 290.
			this.UndoLabel = window.GetFirstGroup ().AddControl ("UndoText", global::Core.Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Undo Level", 60f, 130f, 225f, 20f);
			if (this.UndoLabel != null) {
				this.UndoLabel.SetAutoFit (true);
				this.UndoLabel.SetFont ("Main");
				this.UndoLabel.SetColour (1f, 1f, 1f, 0.8f);
				this.UndoLabel.SetScale (1f, 1f);
				this.UndoLabel.SetAlignment (global::App.TextRenderer.HorizontalAlignment.Right);
				this.UndoLabel.SetTextKey ("General_UndoText");
			} else {
				ok = false;
			}
			// Most desktop values start with a single space as default text. The value then relies
			// on later code to show the setting.
			this.UndoValue = window.GetFirstGroup ().AddControl ("Undo", global::Core.Control.ControlKind.Input2, "MWIN_TEXBUT_DEFAULT", " ", 290f, 130f, 230f, 20f);
			if (this.UndoValue != null) {
				this.UndoValue.SetAutoFit (true);
				this.UndoValue.SetFont ("Main");
				this.UndoValue.SetColour (1f, 1f, 1f, 0.8f);
				this.UndoValue.SetScale (1f, 1f);
				this.UndoValue.SetAlignment (global::App.TextRenderer.HorizontalAlignment.Center);
			} else {
				ok = false;
			}
			this.UndoInfo = window.GetFirstGroup ().AddControl ("UndoInfo", global::Core.Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "?", 530f, 130f, 21f, 20f);
			if (this.UndoInfo != null) {
				this.UndoInfo.SetAutoFit (true);
				this.UndoInfo.SetFont ("Main");
				this.UndoInfo.SetColour (1f, 1f, 1f, 0.8f);
				this.UndoInfo.SetScale (1f, 1f);
				this.UndoInfo.SetAlignment (global::App.TextRenderer.HorizontalAlignment.Center);
			} else {
				ok = false;
			}
			// Scores reduction is the first row without a '?' button; its label spans 60 to 285 at
			// y 155.
			this.ScoresReductionLabel = window.GetFirstGroup ().AddControl ("ScoresReductionText", global::Core.Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Scores Reduction Warning", 60f, 155f, 225f, 20f);
			if (this.ScoresReductionLabel != null) {
				this.ScoresReductionLabel.SetAutoFit (true);
				this.ScoresReductionLabel.SetFont ("Main");
				this.ScoresReductionLabel.SetColour (1f, 1f, 1f, 0.8f);
				this.ScoresReductionLabel.SetScale (1f, 1f);
				this.ScoresReductionLabel.SetAlignment (global::App.TextRenderer.HorizontalAlignment.Right);
				this.ScoresReductionLabel.SetTextKey ("General_ScoresReduction");
			} else {
				ok = false;
			}
			// Rows without a button give the value a width of 259, ending at 549, just short of
			// the button column's right edge at 551.
			this.ScoresReductionValue = window.GetFirstGroup ().AddControl ("ScoresReduction", global::Core.Control.ControlKind.Input2, "MWIN_TEXBUT_DEFAULT", " ", 290f, 155f, 259f, 20f);
			if (this.ScoresReductionValue != null) {
				this.ScoresReductionValue.SetAutoFit (true);
				this.ScoresReductionValue.SetFont ("Main");
				this.ScoresReductionValue.SetColour (1f, 1f, 1f, 0.8f);
				this.ScoresReductionValue.SetScale (1f, 1f);
				this.ScoresReductionValue.SetAlignment (global::App.TextRenderer.HorizontalAlignment.Center);
			} else {
				ok = false;
			}
			this.FndEffectsLabel = window.GetFirstGroup ().AddControl ("FndEffectsText", global::Core.Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Foundation Effects", 60f, 180f, 225f, 20f);
			if (this.FndEffectsLabel != null) {
				this.FndEffectsLabel.SetAutoFit (true);
				this.FndEffectsLabel.SetFont ("Main");
				this.FndEffectsLabel.SetColour (1f, 1f, 1f, 0.8f);
				this.FndEffectsLabel.SetScale (1f, 1f);
				this.FndEffectsLabel.SetAlignment (global::App.TextRenderer.HorizontalAlignment.Right);
				this.FndEffectsLabel.SetTextKey ("General_FndEffectsText");
			} else {
				ok = false;
			}
			// A Dropdown rather than an Input2, with default text 'Row 1'. EndGameAfterValue
			// further down is built the same way.
			this.FndEffectsValue = window.GetFirstGroup ().AddControl ("FndEffects", global::Core.Control.ControlKind.Dropdown, "MWIN_TEXBUT_DEFAULT", "Row 1", 290f, 180f, 259f, 20f);
			if (this.FndEffectsValue != null) {
				this.FndEffectsValue.SetAutoFit (true);
				this.FndEffectsValue.SetFont ("Main");
				this.FndEffectsValue.SetColour (1f, 1f, 1f, 0.8f);
				this.FndEffectsValue.SetScale (1f, 1f);
				this.FndEffectsValue.SetAlignment (global::App.TextRenderer.HorizontalAlignment.Center);
			} else {
				ok = false;
			}
			// The next four rows (play moves, swap buttons, cursor speed, date format) continue
			// the 25-unit step, at y 205, 230, 255 and 280.
			this.ShowPlayMovesLabel = window.GetFirstGroup ().AddControl ("ShowPlayMovesText", global::Core.Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Highlight Playable Moves", 60f, 205f, 225f, 20f);
			if (this.ShowPlayMovesLabel != null) {
				this.ShowPlayMovesLabel.SetAutoFit (true);
				this.ShowPlayMovesLabel.SetFont ("Main");
				this.ShowPlayMovesLabel.SetColour (1f, 1f, 1f, 0.8f);
				this.ShowPlayMovesLabel.SetScale (1f, 1f);
				this.ShowPlayMovesLabel.SetAlignment (global::App.TextRenderer.HorizontalAlignment.Right);
				this.ShowPlayMovesLabel.SetTextKey ("General_ShowPlayMovesText");
			} else {
				ok = false;
			}
			this.ShowPlayMovesValue = window.GetFirstGroup ().AddControl ("ShowPlayMoves", global::Core.Control.ControlKind.Input2, "MWIN_TEXBUT_DEFAULT", " ", 290f, 205f, 259f, 20f);
			if (this.ShowPlayMovesValue != null) {
				this.ShowPlayMovesValue.SetAutoFit (true);
				this.ShowPlayMovesValue.SetFont ("Main");
				this.ShowPlayMovesValue.SetColour (1f, 1f, 1f, 0.8f);
				this.ShowPlayMovesValue.SetScale (1f, 1f);
				this.ShowPlayMovesValue.SetAlignment (global::App.TextRenderer.HorizontalAlignment.Center);
			} else {
				ok = false;
			}
			this.SwapButtonsLabel = window.GetFirstGroup ().AddControl ("SwapButtonsText", global::Core.Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Swap mouse buttons", 60f, 230f, 225f, 20f);
			if (this.SwapButtonsLabel != null) {
				this.SwapButtonsLabel.SetAutoFit (true);
				this.SwapButtonsLabel.SetFont ("Main");
				this.SwapButtonsLabel.SetColour (1f, 1f, 1f, 0.8f);
				this.SwapButtonsLabel.SetScale (1f, 1f);
				this.SwapButtonsLabel.SetAlignment (global::App.TextRenderer.HorizontalAlignment.Right);
				this.SwapButtonsLabel.SetTextKey ("General_SwapButtonsText");
			} else {
				ok = false;
			}
			this.SwapButtonsValue = window.GetFirstGroup ().AddControl ("SwapButtons", global::Core.Control.ControlKind.Input2, "MWIN_TEXBUT_DEFAULT", " ", 290f, 230f, 259f, 20f);
			if (this.SwapButtonsValue != null) {
				this.SwapButtonsValue.SetAutoFit (true);
				this.SwapButtonsValue.SetFont ("Main");
				this.SwapButtonsValue.SetColour (1f, 1f, 1f, 0.8f);
				this.SwapButtonsValue.SetScale (1f, 1f);
				this.SwapButtonsValue.SetAlignment (global::App.TextRenderer.HorizontalAlignment.Center);
			} else {
				ok = false;
			}
			// Cursor speed is the only row from here down with a '?' button. Its value is
			// therefore 230 wide instead of 259.
			this.CursorSpeedLabel = window.GetFirstGroup ().AddControl ("CursorSpeedText", global::Core.Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Cursor Speed", 60f, 255f, 225f, 20f);
			if (this.CursorSpeedLabel != null) {
				this.CursorSpeedLabel.SetAutoFit (true);
				this.CursorSpeedLabel.SetFont ("Main");
				this.CursorSpeedLabel.SetColour (1f, 1f, 1f, 0.8f);
				this.CursorSpeedLabel.SetScale (1f, 1f);
				this.CursorSpeedLabel.SetAlignment (global::App.TextRenderer.HorizontalAlignment.Right);
				this.CursorSpeedLabel.SetTextKey ("General_CursorSpeedText");
			} else {
				ok = false;
			}
			this.CursorSpeedValue = window.GetFirstGroup ().AddControl ("CursorSpeed", global::Core.Control.ControlKind.Input2, "MWIN_TEXBUT_DEFAULT", " ", 290f, 255f, 230f, 20f);
			if (this.CursorSpeedValue != null) {
				this.CursorSpeedValue.SetAutoFit (true);
				this.CursorSpeedValue.SetFont ("Main");
				this.CursorSpeedValue.SetColour (1f, 1f, 1f, 0.8f);
				this.CursorSpeedValue.SetScale (1f, 1f);
				this.CursorSpeedValue.SetAlignment (global::App.TextRenderer.HorizontalAlignment.Center);
			} else {
				ok = false;
			}
			this.CursorSpeedInfo = window.GetFirstGroup ().AddControl ("CursorSpeedInfo", global::Core.Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "?", 530f, 255f, 21f, 20f);
			if (this.CursorSpeedInfo != null) {
				this.CursorSpeedInfo.SetAutoFit (true);
				this.CursorSpeedInfo.SetFont ("Main");
				this.CursorSpeedInfo.SetColour (1f, 1f, 1f, 0.8f);
				this.CursorSpeedInfo.SetScale (1f, 1f);
				this.CursorSpeedInfo.SetAlignment (global::App.TextRenderer.HorizontalAlignment.Center);
			} else {
				ok = false;
			}
			// Date format, update scores and awards popups follow at y 280, 305 and 330, each with
			// a 259-wide value and no button.
			this.DateFormatLabel = window.GetFirstGroup ().AddControl ("DateFormatText", global::Core.Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Date Format", 60f, 280f, 225f, 20f);
			if (this.DateFormatLabel != null) {
				this.DateFormatLabel.SetAutoFit (true);
				this.DateFormatLabel.SetFont ("Main");
				this.DateFormatLabel.SetColour (1f, 1f, 1f, 0.8f);
				this.DateFormatLabel.SetScale (1f, 1f);
				this.DateFormatLabel.SetAlignment (global::App.TextRenderer.HorizontalAlignment.Right);
				this.DateFormatLabel.SetTextKey ("General_DateFormatText");
			} else {
				ok = false;
			}
			this.DateFormatValue = window.GetFirstGroup ().AddControl ("DateFormat", global::Core.Control.ControlKind.Input2, "MWIN_TEXBUT_DEFAULT", " ", 290f, 280f, 259f, 20f);
			if (this.DateFormatValue != null) {
				this.DateFormatValue.SetAutoFit (true);
				this.DateFormatValue.SetFont ("Main");
				this.DateFormatValue.SetColour (1f, 1f, 1f, 0.8f);
				this.DateFormatValue.SetScale (1f, 1f);
				this.DateFormatValue.SetAlignment (global::App.TextRenderer.HorizontalAlignment.Center);
			} else {
				ok = false;
			}
			this.UpdateScoresLabel = window.GetFirstGroup ().AddControl ("UpdateScoresText", global::Core.Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Update World Scores", 60f, 305f, 225f, 20f);
			if (this.UpdateScoresLabel != null) {
				this.UpdateScoresLabel.SetAutoFit (true);
				this.UpdateScoresLabel.SetFont ("Main");
				this.UpdateScoresLabel.SetColour (1f, 1f, 1f, 0.8f);
				this.UpdateScoresLabel.SetScale (1f, 1f);
				this.UpdateScoresLabel.SetAlignment (global::App.TextRenderer.HorizontalAlignment.Right);
				this.UpdateScoresLabel.SetTextKey ("General_UpdateScores");
			} else {
				ok = false;
			}
			this.UpdateScoresValue = window.GetFirstGroup ().AddControl ("UpdateScores", global::Core.Control.ControlKind.Input2, "MWIN_TEXBUT_DEFAULT", " ", 290f, 305f, 259f, 20f);
			if (this.UpdateScoresValue != null) {
				this.UpdateScoresValue.SetAutoFit (true);
				this.UpdateScoresValue.SetFont ("Main");
				this.UpdateScoresValue.SetColour (1f, 1f, 1f, 0.8f);
				this.UpdateScoresValue.SetScale (1f, 1f);
				this.UpdateScoresValue.SetAlignment (global::App.TextRenderer.HorizontalAlignment.Center);
			} else {
				ok = false;
			}
			this.AwardsPopupsLabel = window.GetFirstGroup ().AddControl ("AwardsPopupsText", global::Core.Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Awards Popups", 60f, 330f, 225f, 20f);
			if (this.AwardsPopupsLabel != null) {
				this.AwardsPopupsLabel.SetAutoFit (true);
				this.AwardsPopupsLabel.SetFont ("Main");
				this.AwardsPopupsLabel.SetColour (1f, 1f, 1f, 0.8f);
				this.AwardsPopupsLabel.SetScale (1f, 1f);
				this.AwardsPopupsLabel.SetAlignment (global::App.TextRenderer.HorizontalAlignment.Right);
				this.AwardsPopupsLabel.SetTextKey ("Awards_Popups");
			} else {
				ok = false;
			}
			this.AwardsPopupsValue = window.GetFirstGroup ().AddControl ("AwardsPopups", global::Core.Control.ControlKind.Input2, "MWIN_TEXBUT_DEFAULT", " ", 290f, 330f, 259f, 20f);
			if (this.AwardsPopupsValue != null) {
				this.AwardsPopupsValue.SetAutoFit (true);
				this.AwardsPopupsValue.SetFont ("Main");
				this.AwardsPopupsValue.SetColour (1f, 1f, 1f, 0.8f);
				this.AwardsPopupsValue.SetScale (1f, 1f);
				this.AwardsPopupsValue.SetAlignment (global::App.TextRenderer.HorizontalAlignment.Center);
			} else {
				ok = false;
			}
			// Device is a Button that is set pressed at creation and has no auto-fit. At 60 by 30
			// it spans x 58 to 118 and y 390 to 420, to the left of the end-game rows, which start
			// at x 125.
			this.DeviceLabel = window.GetFirstGroup ().AddControl ("Device", global::Core.Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Device", 58f, 390f, 60f, 30f);
			if (this.DeviceLabel != null) {
				this.DeviceLabel.SetPressed (true);
				this.DeviceLabel.SetFont ("Main");
				this.DeviceLabel.SetColour (1f, 1f, 1f, 0.8f);
				this.DeviceLabel.SetScale (1f, 1f);
				this.DeviceLabel.SetAlignment (global::App.TextRenderer.HorizontalAlignment.Center);
				this.DeviceLabel.SetTextKey ("Users_Device");
			} else {
				ok = false;
			}
			// Title band for the end-game block at y 355: 414 wide, from 125 to 539, centred and
			// without auto-fit. The two rows below shift their columns right: labels 125 to 310,
			// values 315 to 548.
			this.EndGameTitle = window.GetFirstGroup ().AddControl ("EndGameText", global::Core.Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "END GAME OPTIONS", 125f, 355f, 414f, 19f);
			if (this.EndGameTitle != null) {
				this.EndGameTitle.SetFont ("Main");
				this.EndGameTitle.SetColour (1f, 1f, 1f, 0.8f);
				this.EndGameTitle.SetScale (1f, 1f);
				this.EndGameTitle.SetAlignment (global::App.TextRenderer.HorizontalAlignment.Center);
				this.EndGameTitle.SetTextKey ("General_EndGameText");
			} else {
				ok = false;
			}
			// Move-cards row at y 375. Its label is 185 wide, so it ends at 310, 5 before its
			// value.
			this.EndGameCardsLabel = window.GetFirstGroup ().AddControl ("EndGameCardsText", global::Core.Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Move Cards Sequence", 125f, 375f, 185f, 20f);
			if (this.EndGameCardsLabel != null) {
				this.EndGameCardsLabel.SetAutoFit (true);
				this.EndGameCardsLabel.SetFont ("Main");
				this.EndGameCardsLabel.SetColour (1f, 1f, 1f, 0.8f);
				this.EndGameCardsLabel.SetScale (1f, 1f);
				this.EndGameCardsLabel.SetAlignment (global::App.TextRenderer.HorizontalAlignment.Right);
				this.EndGameCardsLabel.SetTextKey ("General_EndGameCardsText");
			} else {
				ok = false;
			}
			this.EndGameCardsValue = window.GetFirstGroup ().AddControl ("EndGameCards", global::Core.Control.ControlKind.Input2, "MWIN_TEXBUT_DEFAULT", " ", 315f, 375f, 233f, 20f);
			if (this.EndGameCardsValue != null) {
				this.EndGameCardsValue.SetAutoFit (true);
				this.EndGameCardsValue.SetFont ("Main");
				this.EndGameCardsValue.SetColour (1f, 1f, 1f, 0.8f);
				this.EndGameCardsValue.SetScale (1f, 1f);
				this.EndGameCardsValue.SetAlignment (global::App.TextRenderer.HorizontalAlignment.Center);
			} else {
				ok = false;
			}
			// After-end-game row at y 400. Its 20-unit height ends at 420, level with the bottom
			// of the Device button.
			this.EndGameAfterLabel = window.GetFirstGroup ().AddControl ("EndGameAfterText", global::Core.Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "After End Game", 125f, 400f, 185f, 20f);
			if (this.EndGameAfterLabel != null) {
				this.EndGameAfterLabel.SetAutoFit (true);
				this.EndGameAfterLabel.SetFont ("Main");
				this.EndGameAfterLabel.SetColour (1f, 1f, 1f, 0.8f);
				this.EndGameAfterLabel.SetScale (1f, 1f);
				this.EndGameAfterLabel.SetAlignment (global::App.TextRenderer.HorizontalAlignment.Right);
				this.EndGameAfterLabel.SetTextKey ("General_EndGameAfterText");
			} else {
				ok = false;
			}
			this.EndGameAfterValue = window.GetFirstGroup ().AddControl ("EndGameAfter", global::Core.Control.ControlKind.Dropdown, "MWIN_TEXBUT_DEFAULT", "Row 1", 315f, 400f, 233f, 20f);
			if (this.EndGameAfterValue != null) {
				this.EndGameAfterValue.SetAutoFit (true);
				this.EndGameAfterValue.SetFont ("Main");
				this.EndGameAfterValue.SetColour (1f, 1f, 1f, 0.8f);
				this.EndGameAfterValue.SetScale (1f, 1f);
				this.EndGameAfterValue.SetAlignment (global::App.TextRenderer.HorizontalAlignment.Center);
			} else {
				ok = false;
			}
			// One error line covers any number of missing controls. Which ones failed shows in the
			// fields that are still null.
			if (!ok) {
				global::App.Log2.Error ("Could not add button(s) to window");
				return false;
			}
			return true;
		}

		/// <summary>
		/// Builds a 640 by 480 window placed 50 down, with a title bar keyed 'Options_MainTitle'
		/// and a hide button labelled 'Back' with the token 'Common_ButtonGoBack'. It then adds the
		/// phone portrait controls. It returns null only if the group refuses the window.
		/// </summary>
		public Core.Window CreatePhonePortraitWindow (Core.WindowGroup group)
		{
			this.MainWindow = null;
			Core.Window.WindowOptions settings = new Core.Window.WindowOptions ();
			settings.Placement = Core.Window.WindowPlacement.Default;
			settings.X = 0f;
			settings.Y = 50f;
			settings.Width = 640f;
			settings.Height = 480f;
			settings.DragMode = Core.Window.DragMode.None;
			settings.HasHideButton = true;
			settings.HasExtraButton = false;
			settings.HasTitleBar = true;
			settings.BorderTexture = "MWIN_TEXBUT_DEFAULT";
			settings.BackgroundTexture = "MWIN_TEXBUT_DEFAULT";
			settings.Font = "Main";
			settings.Title = "General Options";
			settings.HideButtonText = "Back";
			settings.ExtraButtonText = null;
			settings.TitleKey = "Options_MainTitle";
			settings.HideTexture = "MWIN_TEXBUT_DEFAULT";
			settings.ExtraTexture = null;
			settings.HideButtonToken = "Common_ButtonGoBack";
			settings.ExtraButtonToken = null;
			Core.Window.WindowOptions options = settings;
			// As in every Create*Window method, the group gets this method's layout value before
			// AddWindow is called.
			group.SetLayout (App.AppGame.Layout.PhonePortrait);
			this.MainWindow = group.AddWindow ("MainWin", options);
			if (this.MainWindow == null) {
				global::App.Log2.Error ("Could not add window");
				return null;
			}
			// Unlike the desktop and tablet windows, this window is drawn at 0.8 alpha and
			// centred.
			this.MainWindow.SetColour (1f, 1f, 1f, 0.8f);
			this.MainWindow.SetScale (1f, 1f);
			this.MainWindow.SetAlignment (global::App.TextRenderer.HorizontalAlignment.Center);
			// Content runs down to y 610 (the update-scores value at 565 plus 45), more than the
			// 480 window height. The scroll range allows 240 units of travel.
			this.MainWindow.SetScrollRange (0f, 240f);
			if (!this.AddPhonePortraitControls (this.MainWindow)) {
				global::App.Log2.Error ("Could not add buttons to window");
			}
			this.MainWindow.SetPopupMenu (this);
			return this.MainWindow;
		}

		/// <summary>
		/// Phone portrait arrangement. The first four rows are label and value pairs, three of them
		/// with a 65 by 45 '?' button at x 550. The rest stack a 19-tall, left-aligned label over a
		/// full-width value. Only the fields this method sets are nulled first; desktop-only and
		/// tablet-only fields, FndEffectsValue among them, keep whatever they held. Failure
		/// handling matches the desktop method.
		/// </summary>
		public bool AddPhonePortraitControls (Core.Window window)
		{
			this.RotationLabel = null;
			this.RotationValue = null;
			this.GameNamesLabel = null;
			this.GameNamesValue = null;
			this.GameNamesInfo = null;
			this.GameSpeedLabel = null;
			this.GameSpeedValue = null;
			this.GameSpeedInfo = null;
			this.UndoLabel = null;
			this.UndoValue = null;
			this.UndoInfo = null;
			this.FndEffectsLabel = null;
			this.FirstPanelEntry = null;
			this.DateFormatLabel = null;
			this.DateFormatValue = null;
			this.AwardsPopupsLabel = null;
			this.AwardsPopupsValue = null;
			this.UpdateScoresLabel = null;
			this.UpdateScoresValue = null;
			this.ScoresReductionLabel = null;
			this.ScoresReductionValue = null;
			if (window == null) {
				global::App.Log2.Error ("No window");
				return false;
			}
			bool ok = true;
			// Top row at y 15. The label spans 105 to 230 and the value 240 to 615, both 45 tall.
			// Labels here use 0.9 scale and 0.7 alpha.
			this.RotationLabel = window.GetFirstGroup ().AddControl ("RotationText", global::Core.Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Rotation", 105f, 15f, 125f, 45f);
			if (this.RotationLabel != null) {
				this.RotationLabel.SetAutoFit (true);
				this.RotationLabel.SetFont ("Main");
				this.RotationLabel.SetColour (1f, 1f, 1f, 0.7f);
				this.RotationLabel.SetScale (0.9f, 0.9f);
				this.RotationLabel.SetAlignment (global::App.TextRenderer.HorizontalAlignment.Right);
				this.RotationLabel.SetTextKey ("Tips_Title_Rotation_Mobile");
			} else {
				ok = false;
			}
			this.RotationValue = window.GetFirstGroup ().AddControl ("Rotation", global::Core.Control.ControlKind.Input2, "MWIN_TEXBUT_DEFAULT", " ", 240f, 15f, 375f, 45f);
			if (this.RotationValue != null) {
				this.RotationValue.SetAutoFit (true);
				this.RotationValue.SetFont ("Main");
				this.RotationValue.SetColour (1f, 1f, 1f, 0.7f);
				this.RotationValue.SetScale (0.9f, 0.9f);
				this.RotationValue.SetAlignment (global::App.TextRenderer.HorizontalAlignment.Center);
			} else {
				ok = false;
			}
			// The label column now starts at 15 with width 215, still ending at 230. Rows fall at
			// y 70, 125 and 185.
			this.GameNamesLabel = window.GetFirstGroup ().AddControl ("GameNamesText", global::Core.Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Game Names", 15f, 70f, 215f, 45f);
			if (this.GameNamesLabel != null) {
				this.GameNamesLabel.SetAutoFit (true);
				this.GameNamesLabel.SetFont ("Main");
				this.GameNamesLabel.SetColour (1f, 1f, 1f, 0.7f);
				this.GameNamesLabel.SetScale (0.9f, 0.9f);
				this.GameNamesLabel.SetAlignment (global::App.TextRenderer.HorizontalAlignment.Right);
				this.GameNamesLabel.SetTextKey ("General_GameNames");
			} else {
				ok = false;
			}
			// A value beside a '?' button runs 240 to 540, leaving 10 before the button at 550 to
			// 615.
			this.GameNamesValue = window.GetFirstGroup ().AddControl ("GameNames", global::Core.Control.ControlKind.Input2, "MWIN_TEXBUT_DEFAULT", "Game Speed", 240f, 70f, 300f, 45f);
			if (this.GameNamesValue != null) {
				this.GameNamesValue.SetAutoFit (true);
				this.GameNamesValue.SetFont ("Main");
				this.GameNamesValue.SetColour (1f, 1f, 1f, 0.8f);
				this.GameNamesValue.SetScale (1f, 1f);
				this.GameNamesValue.SetAlignment (global::App.TextRenderer.HorizontalAlignment.Center);
				this.GameNamesValue.SetTextKey ("General_GameSpeed");
			} else {
				ok = false;
			}
			this.GameNamesInfo = window.GetFirstGroup ().AddControl ("GameNamesInfo", global::Core.Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "?", 550f, 70f, 65f, 45f);
			if (this.GameNamesInfo != null) {
				this.GameNamesInfo.SetAutoFit (true);
				this.GameNamesInfo.SetFont ("Main");
				this.GameNamesInfo.SetColour (1f, 1f, 1f, 0.8f);
				this.GameNamesInfo.SetScale (1f, 1f);
				this.GameNamesInfo.SetAlignment (global::App.TextRenderer.HorizontalAlignment.Center);
			} else {
				ok = false;
			}
			// Game speed row at y 125, 55 below game names, with the same three columns.
			this.GameSpeedLabel = window.GetFirstGroup ().AddControl ("GameSpeedText", global::Core.Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Game Speed", 15f, 125f, 215f, 45f);
			if (this.GameSpeedLabel != null) {
				this.GameSpeedLabel.SetAutoFit (true);
				this.GameSpeedLabel.SetFont ("Main");
				this.GameSpeedLabel.SetColour (1f, 1f, 1f, 0.7f);
				this.GameSpeedLabel.SetScale (0.9f, 0.9f);
				this.GameSpeedLabel.SetAlignment (global::App.TextRenderer.HorizontalAlignment.Right);
				this.GameSpeedLabel.SetTextKey ("General_GameSpeed");
			} else {
				ok = false;
			}
			this.GameSpeedValue = window.GetFirstGroup ().AddControl ("GameSpeed", global::Core.Control.ControlKind.Input2, "MWIN_TEXBUT_DEFAULT", " ", 240f, 125f, 300f, 45f);
			if (this.GameSpeedValue != null) {
				this.GameSpeedValue.SetAutoFit (true);
				this.GameSpeedValue.SetFont ("Main");
				this.GameSpeedValue.SetColour (1f, 1f, 1f, 0.8f);
				this.GameSpeedValue.SetScale (1f, 1f);
				this.GameSpeedValue.SetAlignment (global::App.TextRenderer.HorizontalAlignment.Center);
			} else {
				ok = false;
			}
			this.GameSpeedInfo = window.GetFirstGroup ().AddControl ("GameSpeedInfo", global::Core.Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "?", 550f, 125f, 65f, 45f);
			if (this.GameSpeedInfo != null) {
				this.GameSpeedInfo.SetAutoFit (true);
				this.GameSpeedInfo.SetFont ("Main");
				this.GameSpeedInfo.SetColour (1f, 1f, 1f, 0.8f);
				this.GameSpeedInfo.SetScale (1f, 1f);
				this.GameSpeedInfo.SetAlignment (global::App.TextRenderer.HorizontalAlignment.Center);
			} else {
				ok = false;
			}
			// The undo row sits 60 below game speed, at 185, so it ends at 230.
			this.UndoLabel = window.GetFirstGroup ().AddControl ("UndoText", global::Core.Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Undo Level", 15f, 185f, 215f, 45f);
			if (this.UndoLabel != null) {
				this.UndoLabel.SetAutoFit (true);
				this.UndoLabel.SetFont ("Main");
				this.UndoLabel.SetColour (1f, 1f, 1f, 0.7f);
				this.UndoLabel.SetScale (0.9f, 0.9f);
				this.UndoLabel.SetAlignment (global::App.TextRenderer.HorizontalAlignment.Right);
				this.UndoLabel.SetTextKey ("General_UndoText");
			} else {
				ok = false;
			}
			this.UndoValue = window.GetFirstGroup ().AddControl ("Undo", global::Core.Control.ControlKind.Input2, "MWIN_TEXBUT_DEFAULT", " ", 240f, 185f, 300f, 45f);
			if (this.UndoValue != null) {
				this.UndoValue.SetAutoFit (true);
				this.UndoValue.SetFont ("Main");
				this.UndoValue.SetColour (1f, 1f, 1f, 0.7f);
				this.UndoValue.SetScale (0.9f, 0.9f);
				this.UndoValue.SetAlignment (global::App.TextRenderer.HorizontalAlignment.Center);
			} else {
				ok = false;
			}
			this.UndoInfo = window.GetFirstGroup ().AddControl ("UndoInfo", global::Core.Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "?", 550f, 185f, 65f, 45f);
			if (this.UndoInfo != null) {
				this.UndoInfo.SetAutoFit (true);
				this.UndoInfo.SetFont ("Main");
				this.UndoInfo.SetColour (1f, 1f, 1f, 0.7f);
				this.UndoInfo.SetScale (0.9f, 0.9f);
				this.UndoInfo.SetAlignment (global::App.TextRenderer.HorizontalAlignment.Center);
			} else {
				ok = false;
			}
			// Start of the stacked section. A 19-tall, left-aligned label without auto-fit sits 20
			// above its value: label at 320, value 340 to 385, next label at 395.
			this.FndEffectsLabel = window.GetFirstGroup ().AddControl ("FndEffectsText", global::Core.Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Foundation Effects", 20f, 320f, 395f, 19f);
			if (this.FndEffectsLabel != null) {
				this.FndEffectsLabel.SetFont ("Main");
				this.FndEffectsLabel.SetColour (1f, 1f, 1f, 0.7f);
				this.FndEffectsLabel.SetScale (0.9f, 0.9f);
				this.FndEffectsLabel.SetAlignment (global::App.TextRenderer.HorizontalAlignment.Left);
				this.FndEffectsLabel.SetTextKey ("General_FndEffectsText");
			} else {
				ok = false;
			}
			// The Input2 control is stored in FirstPanelEntry, though the control itself is named
			// 'FndEffects'. FndEffectsValue is not created in this layout.
			this.FirstPanelEntry = window.GetFirstGroup ().AddControl ("FndEffects", global::Core.Control.ControlKind.Input2, "MWIN_TEXBUT_DEFAULT", "First Panel Entry 1", 20f, 340f, 595f, 45f);
			if (this.FirstPanelEntry != null) {
				this.FirstPanelEntry.SetAutoFit (true);
				this.FirstPanelEntry.SetFont ("Main");
				this.FirstPanelEntry.SetColour (1f, 1f, 1f, 0.7f);
				this.FirstPanelEntry.SetScale (0.9f, 0.9f);
				this.FirstPanelEntry.SetAlignment (global::App.TextRenderer.HorizontalAlignment.Center);
			} else {
				ok = false;
			}
			// Date format uses the same stacked pair, at y 395 and 415, spanning 20 to 615.
			this.DateFormatLabel = window.GetFirstGroup ().AddControl ("DateFormatText", global::Core.Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Date Format", 20f, 395f, 395f, 19f);
			if (this.DateFormatLabel != null) {
				this.DateFormatLabel.SetFont ("Main");
				this.DateFormatLabel.SetColour (1f, 1f, 1f, 0.7f);
				this.DateFormatLabel.SetScale (0.9f, 0.9f);
				this.DateFormatLabel.SetAlignment (global::App.TextRenderer.HorizontalAlignment.Left);
				this.DateFormatLabel.SetTextKey ("General_DateFormatText");
			} else {
				ok = false;
			}
			this.DateFormatValue = window.GetFirstGroup ().AddControl ("DateFormat", global::Core.Control.ControlKind.Input2, "MWIN_TEXBUT_DEFAULT", " ", 20f, 415f, 595f, 45f);
			if (this.DateFormatValue != null) {
				this.DateFormatValue.SetAutoFit (true);
				this.DateFormatValue.SetFont ("Main");
				this.DateFormatValue.SetColour (1f, 1f, 1f, 0.7f);
				this.DateFormatValue.SetScale (0.9f, 0.9f);
				this.DateFormatValue.SetAlignment (global::App.TextRenderer.HorizontalAlignment.Center);
			} else {
				ok = false;
			}
			// The awards popups label and value keep full scale and 0.8 alpha, while the
			// neighbouring stacked controls use 0.9 and 0.7.
			this.AwardsPopupsLabel = window.GetFirstGroup ().AddControl ("AwardsPopupsText", global::Core.Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Awards Popups", 20f, 470f, 395f, 19f);
			if (this.AwardsPopupsLabel != null) {
				this.AwardsPopupsLabel.SetFont ("Main");
				this.AwardsPopupsLabel.SetColour (1f, 1f, 1f, 0.8f);
				this.AwardsPopupsLabel.SetScale (1f, 1f);
				this.AwardsPopupsLabel.SetAlignment (global::App.TextRenderer.HorizontalAlignment.Left);
				this.AwardsPopupsLabel.SetTextKey ("Awards_Popups");
			} else {
				ok = false;
			}
			this.AwardsPopupsValue = window.GetFirstGroup ().AddControl ("AwardsPopups", global::Core.Control.ControlKind.Input2, "MWIN_TEXBUT_DEFAULT", " ", 20f, 490f, 595f, 45f);
			if (this.AwardsPopupsValue != null) {
				this.AwardsPopupsValue.SetAutoFit (true);
				this.AwardsPopupsValue.SetFont ("Main");
				this.AwardsPopupsValue.SetColour (1f, 1f, 1f, 0.8f);
				this.AwardsPopupsValue.SetScale (1f, 1f);
				this.AwardsPopupsValue.SetAlignment (global::App.TextRenderer.HorizontalAlignment.Center);
			} else {
				ok = false;
			}
			// Update scores is the lowest stacked pair: label at 545, value 565 to 610, which is
			// where the scrolling content ends.
			this.UpdateScoresLabel = window.GetFirstGroup ().AddControl ("UpdateScoresText", global::Core.Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Update World Scores", 20f, 545f, 395f, 19f);
			if (this.UpdateScoresLabel != null) {
				this.UpdateScoresLabel.SetFont ("Main");
				this.UpdateScoresLabel.SetColour (1f, 1f, 1f, 0.7f);
				this.UpdateScoresLabel.SetScale (0.9f, 0.9f);
				this.UpdateScoresLabel.SetAlignment (global::App.TextRenderer.HorizontalAlignment.Left);
				this.UpdateScoresLabel.SetTextKey ("General_UpdateScores");
			} else {
				ok = false;
			}
			this.UpdateScoresValue = window.GetFirstGroup ().AddControl ("UpdateScores", global::Core.Control.ControlKind.Input2, "MWIN_TEXBUT_DEFAULT", " ", 20f, 565f, 595f, 45f);
			if (this.UpdateScoresValue != null) {
				this.UpdateScoresValue.SetAutoFit (true);
				this.UpdateScoresValue.SetFont ("Main");
				this.UpdateScoresValue.SetColour (1f, 1f, 1f, 0.7f);
				this.UpdateScoresValue.SetScale (0.9f, 0.9f);
				this.UpdateScoresValue.SetAlignment (global::App.TextRenderer.HorizontalAlignment.Center);
			} else {
				ok = false;
			}
			// Created last but placed at y 245.02, with its value at 265 to 310. It sits between
			// the undo row, which ends at 230, and the foundation-effects label at 320, so
			// creation order differs from on-screen order.
			this.ScoresReductionLabel = window.GetFirstGroup ().AddControl ("ScoresReductionText", global::Core.Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Scores Reduction Warning", 20f, 245.02f, 395f, 19f);
			if (this.ScoresReductionLabel != null) {
				this.ScoresReductionLabel.SetFont ("Main");
				this.ScoresReductionLabel.SetColour (1f, 1f, 1f, 0.7f);
				this.ScoresReductionLabel.SetScale (0.9f, 0.9f);
				this.ScoresReductionLabel.SetAlignment (global::App.TextRenderer.HorizontalAlignment.Left);
				this.ScoresReductionLabel.SetTextKey ("General_ScoresReduction");
			} else {
				ok = false;
			}
			this.ScoresReductionValue = window.GetFirstGroup ().AddControl ("ScoresReduction", global::Core.Control.ControlKind.Input2, "MWIN_TEXBUT_DEFAULT", " ", 20f, 265f, 595f, 45f);
			if (this.ScoresReductionValue != null) {
				this.ScoresReductionValue.SetAutoFit (true);
				this.ScoresReductionValue.SetFont ("Main");
				this.ScoresReductionValue.SetColour (1f, 1f, 1f, 0.7f);
				this.ScoresReductionValue.SetScale (0.9f, 0.9f);
				this.ScoresReductionValue.SetAlignment (global::App.TextRenderer.HorizontalAlignment.Center);
			} else {
				ok = false;
			}
			// A single log line and false if any control in this layout is missing.
			if (!ok) {
				global::App.Log2.Error ("Could not add button(s) to window");
				return false;
			}
			return true;
		}

		/// <summary>
		/// Same title bar and 'Back' hide button as the phone portrait window, but this window is
		/// placed 55 down and is 435 tall.
		/// </summary>
		public Core.Window CreatePhoneLandscapeWindow (Core.WindowGroup group)
		{
			this.MainWindow = null;
			Core.Window.WindowOptions settings = new Core.Window.WindowOptions ();
			settings.Placement = Core.Window.WindowPlacement.Default;
			settings.X = 0f;
			settings.Y = 55f;
			settings.Width = 640f;
			settings.Height = 435f;
			settings.DragMode = Core.Window.DragMode.None;
			settings.HasHideButton = true;
			settings.HasExtraButton = false;
			settings.HasTitleBar = true;
			settings.BorderTexture = "MWIN_TEXBUT_DEFAULT";
			settings.BackgroundTexture = "MWIN_TEXBUT_DEFAULT";
			settings.Font = "Main";
			settings.Title = "General Options";
			settings.HideButtonText = "Back";
			settings.ExtraButtonText = null;
			settings.TitleKey = "Options_MainTitle";
			settings.HideTexture = "MWIN_TEXBUT_DEFAULT";
			settings.ExtraTexture = null;
			settings.HideButtonToken = "Common_ButtonGoBack";
			settings.ExtraButtonToken = null;
			Core.Window.WindowOptions options = settings;
			// The layout set here decides the group's layout for this window, replacing the one
			// CreateGeneralGroup applied.
			group.SetLayout (App.AppGame.Layout.PhoneLandscape);
			this.MainWindow = group.AddWindow ("MainWin", options);
			if (this.MainWindow == null) {
				global::App.Log2.Error ("Could not add window");
				return null;
			}
			this.MainWindow.SetColour (1f, 1f, 1f, 0.8f);
			this.MainWindow.SetScale (1f, 1f);
			this.MainWindow.SetAlignment (global::App.TextRenderer.HorizontalAlignment.Center);
			// Rows run down to y 675 (the last at 610, 65 tall), beyond the 435 height. The scroll
			// range allows 260 units of travel.
			this.MainWindow.SetScrollRange (0f, 260f);
			if (!this.AddPhoneLandscapeControls (this.MainWindow)) {
				global::App.Log2.Error ("Could not add buttons to window");
			}
			this.MainWindow.SetPopupMenu (this);
			return this.MainWindow;
		}

		/// <summary>
		/// Phone landscape arrangement. Each setting is a single row: labels 5 to 260,
		/// right-aligned, and values from 265, each row 65 tall and 75 apart from y 10 to 610. No
		/// control here gets auto-fit, and the '?' buttons are set pressed at creation. Field
		/// clearing and failure handling follow the other Add*Controls methods.
		/// </summary>
		public bool AddPhoneLandscapeControls (Core.Window window)
		{
			this.RotationLabel = null;
			this.RotationValue = null;
			this.GameNamesLabel = null;
			this.GameNamesValue = null;
			this.GameNamesInfo = null;
			this.GameSpeedLabel = null;
			this.GameSpeedValue = null;
			this.GameSpeedInfo = null;
			this.UndoLabel = null;
			this.UndoValue = null;
			this.UndoInfo = null;
			this.ScoresReductionLabel = null;
			this.ScoresReductionValue = null;
			this.FndEffectsLabel = null;
			this.FirstPanelEntry = null;
			this.DateFormatLabel = null;
			this.DateFormatValue = null;
			this.AwardsPopupsLabel = null;
			this.AwardsPopupsValue = null;
			this.UpdateScoresLabel = null;
			this.UpdateScoresValue = null;
			if (window == null) {
				global::App.Log2.Error ("No window");
				return false;
			}
			bool ok = true;
			// Rotation row at y 10. The label is 255 wide, so it ends at 260, 5 before the value.
			this.RotationLabel = window.GetFirstGroup ().AddControl ("RotationText", global::Core.Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Rotation", 5f, 10f, 255f, 65f);
			if (this.RotationLabel != null) {
				this.RotationLabel.SetFont ("Main");
				this.RotationLabel.SetColour (1f, 1f, 1f, 0.7f);
				this.RotationLabel.SetScale (0.9f, 0.9f);
				this.RotationLabel.SetAlignment (global::App.TextRenderer.HorizontalAlignment.Right);
				this.RotationLabel.SetTextKey ("Tips_Title_Rotation_Mobile");
			} else {
				ok = false;
			}
			// Rows without a '?' button get values 350 wide, ending at 615.
			this.RotationValue = window.GetFirstGroup ().AddControl ("Rotation", global::Core.Control.ControlKind.Input2, "MWIN_TEXBUT_DEFAULT", " ", 265f, 10f, 350f, 65f);
			if (this.RotationValue != null) {
				this.RotationValue.SetFont ("Main");
				this.RotationValue.SetColour (1f, 1f, 1f, 0.7f);
				this.RotationValue.SetScale (0.9f, 0.9f);
				this.RotationValue.SetAlignment (global::App.TextRenderer.HorizontalAlignment.Center);
			} else {
				ok = false;
			}
			this.GameNamesLabel = window.GetFirstGroup ().AddControl ("GameNamesText", global::Core.Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Game Names", 5f, 85f, 255f, 65f);
			if (this.GameNamesLabel != null) {
				this.GameNamesLabel.SetFont ("Main");
				this.GameNamesLabel.SetColour (1f, 1f, 1f, 0.7f);
				this.GameNamesLabel.SetScale (0.9f, 0.9f);
				this.GameNamesLabel.SetAlignment (global::App.TextRenderer.HorizontalAlignment.Right);
				this.GameNamesLabel.SetTextKey ("General_GameNames");
			} else {
				ok = false;
			}
			// Values beside a '?' button are 275 wide and end at 540. The button spans 550 to 610.
			this.GameNamesValue = window.GetFirstGroup ().AddControl ("GameNames", global::Core.Control.ControlKind.Input2, "MWIN_TEXBUT_DEFAULT", "Game Speed", 265f, 85f, 275f, 65f);
			if (this.GameNamesValue != null) {
				this.GameNamesValue.SetFont ("Main");
				this.GameNamesValue.SetColour (1f, 1f, 1f, 0.8f);
				this.GameNamesValue.SetScale (1f, 1f);
				this.GameNamesValue.SetAlignment (global::App.TextRenderer.HorizontalAlignment.Center);
				this.GameNamesValue.SetTextKey ("General_GameSpeed");
			} else {
				ok = false;
			}
			// Set pressed instead of auto-fitted, as are the other two '?' buttons in this layout.
			this.GameNamesInfo = window.GetFirstGroup ().AddControl ("GameNamesInfo", global::Core.Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "?", 550f, 85f, 60f, 65f);
			if (this.GameNamesInfo != null) {
				this.GameNamesInfo.SetPressed (true);
				this.GameNamesInfo.SetFont ("Main");
				this.GameNamesInfo.SetColour (1f, 1f, 1f, 0.8f);
				this.GameNamesInfo.SetScale (1f, 1f);
				this.GameNamesInfo.SetAlignment (global::App.TextRenderer.HorizontalAlignment.Center);
			} else {
				ok = false;
			}
			// Game speed row at y 160, one 75-unit step below game names.
			this.GameSpeedLabel = window.GetFirstGroup ().AddControl ("GameSpeedText", global::Core.Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Game Speed", 5f, 160f, 255f, 65f);
			if (this.GameSpeedLabel != null) {
				this.GameSpeedLabel.SetFont ("Main");
				this.GameSpeedLabel.SetColour (1f, 1f, 1f, 0.7f);
				this.GameSpeedLabel.SetScale (0.9f, 0.9f);
				this.GameSpeedLabel.SetAlignment (global::App.TextRenderer.HorizontalAlignment.Right);
				this.GameSpeedLabel.SetTextKey ("General_GameSpeed");
			} else {
				ok = false;
			}
			this.GameSpeedValue = window.GetFirstGroup ().AddControl ("GameSpeed", global::Core.Control.ControlKind.Input2, "MWIN_TEXBUT_DEFAULT", " ", 265f, 160f, 275f, 65f);
			if (this.GameSpeedValue != null) {
				this.GameSpeedValue.SetFont ("Main");
				this.GameSpeedValue.SetColour (1f, 1f, 1f, 0.8f);
				this.GameSpeedValue.SetScale (1f, 1f);
				this.GameSpeedValue.SetAlignment (global::App.TextRenderer.HorizontalAlignment.Center);
			} else {
				ok = false;
			}
			this.GameSpeedInfo = window.GetFirstGroup ().AddControl ("GameSpeedInfo", global::Core.Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "?", 550f, 160f, 60f, 65f);
			if (this.GameSpeedInfo != null) {
				this.GameSpeedInfo.SetPressed (true);
				this.GameSpeedInfo.SetFont ("Main");
				this.GameSpeedInfo.SetColour (1f, 1f, 1f, 0.8f);
				this.GameSpeedInfo.SetScale (1f, 1f);
				this.GameSpeedInfo.SetAlignment (global::App.TextRenderer.HorizontalAlignment.Center);
			} else {
				ok = false;
			}
			// Undo row at y 235. Unlike the two rows above, its value takes the label's 0.9 scale
			// and 0.7 alpha.
			this.UndoLabel = window.GetFirstGroup ().AddControl ("UndoText", global::Core.Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Undo Level", 5f, 235f, 255f, 65f);
			if (this.UndoLabel != null) {
				this.UndoLabel.SetFont ("Main");
				this.UndoLabel.SetColour (1f, 1f, 1f, 0.7f);
				this.UndoLabel.SetScale (0.9f, 0.9f);
				this.UndoLabel.SetAlignment (global::App.TextRenderer.HorizontalAlignment.Right);
				this.UndoLabel.SetTextKey ("General_UndoText");
			} else {
				ok = false;
			}
			this.UndoValue = window.GetFirstGroup ().AddControl ("Undo", global::Core.Control.ControlKind.Input2, "MWIN_TEXBUT_DEFAULT", " ", 265f, 235f, 275f, 65f);
			if (this.UndoValue != null) {
				this.UndoValue.SetFont ("Main");
				this.UndoValue.SetColour (1f, 1f, 1f, 0.7f);
				this.UndoValue.SetScale (0.9f, 0.9f);
				this.UndoValue.SetAlignment (global::App.TextRenderer.HorizontalAlignment.Center);
			} else {
				ok = false;
			}
			this.UndoInfo = window.GetFirstGroup ().AddControl ("UndoInfo", global::Core.Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "?", 550f, 235f, 60f, 65f);
			if (this.UndoInfo != null) {
				this.UndoInfo.SetPressed (true);
				this.UndoInfo.SetFont ("Main");
				this.UndoInfo.SetColour (1f, 1f, 1f, 0.7f);
				this.UndoInfo.SetScale (0.9f, 0.9f);
				this.UndoInfo.SetAlignment (global::App.TextRenderer.HorizontalAlignment.Center);
			} else {
				ok = false;
			}
			// Scores reduction at y 310, with a 350-wide value and no button.
			this.ScoresReductionLabel = window.GetFirstGroup ().AddControl ("ScoresReductionText", global::Core.Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Scores Reduction Warning", 5f, 310f, 255f, 65f);
			if (this.ScoresReductionLabel != null) {
				this.ScoresReductionLabel.SetFont ("Main");
				this.ScoresReductionLabel.SetColour (1f, 1f, 1f, 0.7f);
				this.ScoresReductionLabel.SetScale (0.9f, 0.9f);
				this.ScoresReductionLabel.SetAlignment (global::App.TextRenderer.HorizontalAlignment.Right);
				this.ScoresReductionLabel.SetTextKey ("General_ScoresReduction");
			} else {
				ok = false;
			}
			this.ScoresReductionValue = window.GetFirstGroup ().AddControl ("ScoresReduction", global::Core.Control.ControlKind.Input2, "MWIN_TEXBUT_DEFAULT", " ", 265f, 310f, 350f, 65f);
			if (this.ScoresReductionValue != null) {
				this.ScoresReductionValue.SetFont ("Main");
				this.ScoresReductionValue.SetColour (1f, 1f, 1f, 0.7f);
				this.ScoresReductionValue.SetScale (0.9f, 0.9f);
				this.ScoresReductionValue.SetAlignment (global::App.TextRenderer.HorizontalAlignment.Center);
			} else {
				ok = false;
			}
			// Created before the date format row but placed lower, at y 460 against 385. On screen
			// the order is rotation, game names, game speed, undo, scores reduction, date format,
			// foundation effects, awards popups, update scores.
			this.FndEffectsLabel = window.GetFirstGroup ().AddControl ("FndEffectsText", global::Core.Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Foundation Effects", 5f, 460f, 255f, 65f);
			if (this.FndEffectsLabel != null) {
				this.FndEffectsLabel.SetFont ("Main");
				this.FndEffectsLabel.SetColour (1f, 1f, 1f, 0.7f);
				this.FndEffectsLabel.SetScale (0.9f, 0.9f);
				this.FndEffectsLabel.SetAlignment (global::App.TextRenderer.HorizontalAlignment.Right);
				this.FndEffectsLabel.SetTextKey ("General_FndEffectsText");
			} else {
				ok = false;
			}
			// Same pairing as in portrait: an Input2 named 'FndEffects' kept in FirstPanelEntry,
			// with FndEffectsValue left untouched.
			this.FirstPanelEntry = window.GetFirstGroup ().AddControl ("FndEffects", global::Core.Control.ControlKind.Input2, "MWIN_TEXBUT_DEFAULT", "First Panel Entry 1", 265f, 460f, 350f, 65f);
			if (this.FirstPanelEntry != null) {
				this.FirstPanelEntry.SetFont ("Main");
				this.FirstPanelEntry.SetColour (1f, 1f, 1f, 0.7f);
				this.FirstPanelEntry.SetScale (0.9f, 0.9f);
				this.FirstPanelEntry.SetAlignment (global::App.TextRenderer.HorizontalAlignment.Center);
			} else {
				ok = false;
			}
			this.DateFormatLabel = window.GetFirstGroup ().AddControl ("DateFormatText", global::Core.Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Date Format", 5f, 385f, 255f, 65f);
			if (this.DateFormatLabel != null) {
				this.DateFormatLabel.SetFont ("Main");
				this.DateFormatLabel.SetColour (1f, 1f, 1f, 0.7f);
				this.DateFormatLabel.SetScale (0.9f, 0.9f);
				this.DateFormatLabel.SetAlignment (global::App.TextRenderer.HorizontalAlignment.Right);
				this.DateFormatLabel.SetTextKey ("General_DateFormatText");
			} else {
				ok = false;
			}
			this.DateFormatValue = window.GetFirstGroup ().AddControl ("DateFormat", global::Core.Control.ControlKind.Input2, "MWIN_TEXBUT_DEFAULT", " ", 265f, 385f, 350f, 65f);
			if (this.DateFormatValue != null) {
				this.DateFormatValue.SetFont ("Main");
				this.DateFormatValue.SetColour (1f, 1f, 1f, 0.7f);
				this.DateFormatValue.SetScale (0.9f, 0.9f);
				this.DateFormatValue.SetAlignment (global::App.TextRenderer.HorizontalAlignment.Center);
			} else {
				ok = false;
			}
			// Awards popups at y 535. In this layout it uses the same 0.9 scale and 0.7 alpha as
			// the other labels.
			this.AwardsPopupsLabel = window.GetFirstGroup ().AddControl ("AwardsPopupsText", global::Core.Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Awards Popups", 5f, 535f, 255f, 65f);
			if (this.AwardsPopupsLabel != null) {
				this.AwardsPopupsLabel.SetFont ("Main");
				this.AwardsPopupsLabel.SetColour (1f, 1f, 1f, 0.7f);
				this.AwardsPopupsLabel.SetScale (0.9f, 0.9f);
				this.AwardsPopupsLabel.SetAlignment (global::App.TextRenderer.HorizontalAlignment.Right);
				this.AwardsPopupsLabel.SetTextKey ("Awards_Popups");
			} else {
				ok = false;
			}
			this.AwardsPopupsValue = window.GetFirstGroup ().AddControl ("AwardsPopups", global::Core.Control.ControlKind.Input2, "MWIN_TEXBUT_DEFAULT", " ", 265f, 535f, 350f, 65f);
			if (this.AwardsPopupsValue != null) {
				this.AwardsPopupsValue.SetFont ("Main");
				this.AwardsPopupsValue.SetColour (1f, 1f, 1f, 0.7f);
				this.AwardsPopupsValue.SetScale (0.9f, 0.9f);
				this.AwardsPopupsValue.SetAlignment (global::App.TextRenderer.HorizontalAlignment.Center);
			} else {
				ok = false;
			}
			// The last row, at y 610, sets the bottom of the scrollable content at 675.
			this.UpdateScoresLabel = window.GetFirstGroup ().AddControl ("UpdateScoresText", global::Core.Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Update World Scores", 5f, 610f, 255f, 65f);
			if (this.UpdateScoresLabel != null) {
				this.UpdateScoresLabel.SetFont ("Main");
				this.UpdateScoresLabel.SetColour (1f, 1f, 1f, 0.7f);
				this.UpdateScoresLabel.SetScale (0.9f, 0.9f);
				this.UpdateScoresLabel.SetAlignment (global::App.TextRenderer.HorizontalAlignment.Right);
				this.UpdateScoresLabel.SetTextKey ("General_UpdateScores");
			} else {
				ok = false;
			}
			this.UpdateScoresValue = window.GetFirstGroup ().AddControl ("UpdateScores", global::Core.Control.ControlKind.Input2, "MWIN_TEXBUT_DEFAULT", " ", 265f, 610f, 350f, 65f);
			if (this.UpdateScoresValue != null) {
				this.UpdateScoresValue.SetFont ("Main");
				this.UpdateScoresValue.SetColour (1f, 1f, 1f, 0.7f);
				this.UpdateScoresValue.SetScale (0.9f, 0.9f);
				this.UpdateScoresValue.SetAlignment (global::App.TextRenderer.HorizontalAlignment.Center);
			} else {
				ok = false;
			}
			// Any missing control yields one error line and false.
			if (!ok) {
				global::App.Log2.Error ("Could not add button(s) to window");
				return false;
			}
			return true;
		}

		/// <summary>
		/// Uses the same window options as the desktop window: borderless, 640 by 480 at the
		/// origin, no title bar or buttons. Only the layout value given to the group differs.
		/// </summary>
		public Core.Window CreateTabletPortraitWindow (Core.WindowGroup group)
		{
			this.MainWindow = null;
			Core.Window.WindowOptions settings = new Core.Window.WindowOptions ();
			settings.Placement = Core.Window.WindowPlacement.Default;
			settings.X = 0f;
			settings.Y = 0f;
			settings.Width = 640f;
			settings.Height = 480f;
			settings.DragMode = Core.Window.DragMode.None;
			settings.HasHideButton = false;
			settings.HasExtraButton = false;
			settings.HasTitleBar = false;
			settings.BorderTexture = "MWIN_TEXBUT_NONE";
			settings.BackgroundTexture = "MWIN_TEXBUT_NONE";
			settings.Font = "MWIN_FONT_DEFAULT";
			settings.Title = null;
			settings.ExtraButtonToken = null;
			settings.HideButtonToken = null;
			settings.ExtraTexture = null;
			settings.HideTexture = null;
			settings.TitleKey = null;
			settings.ExtraButtonText = null;
			settings.HideButtonText = null;
			Core.Window.WindowOptions options = settings;
			group.SetLayout (App.AppGame.Layout.TabletPortrait);
			this.MainWindow = group.AddWindow ("MainWin", options);
			if (this.MainWindow == null) {
				global::App.Log2.Error ("Could not add window");
				return null;
			}
			this.MainWindow.SetColour (1f, 1f, 1f, 1f);
			this.MainWindow.SetScale (1f, 1f);
			this.MainWindow.SetAlignment (global::App.TextRenderer.HorizontalAlignment.Left);
			// All tablet portrait content ends by y 450 (backdrop at 40 + 410), inside the 480
			// height, and the range gives no scroll travel.
			this.MainWindow.SetScrollRange (0f, 0f);
			if (!this.AddTabletPortraitControls (this.MainWindow)) {
				global::App.Log2.Error ("Could not add buttons to window");
			}
			this.MainWindow.SetPopupMenu (this);
			return this.MainWindow;
		}

		/// <summary>
		/// Tablet portrait arrangement on a backdrop. Rows are 30 tall and 40 apart from y 50 to
		/// 410, with a '?' column at x 545. The final row holds the Device button beside the hybrid
		/// mode setting. The method nulls exactly the fields it sets, including FndEffectsValue but
		/// not FirstPanelEntry, and reports failure like the other Add*Controls methods.
		/// </summary>
		public bool AddTabletPortraitControls (Core.Window window)
		{
			this.Background = null;
			this.RotationLabel = null;
			this.RotationValue = null;
			this.GameNamesLabel = null;
			this.GameNamesValue = null;
			this.GameNamesInfo = null;
			this.GameSpeedLabel = null;
			this.GameSpeedValue = null;
			this.GameSpeedInfo = null;
			this.UndoLabel = null;
			this.UndoValue = null;
			this.UndoInfo = null;
			this.ScoresReductionLabel = null;
			this.ScoresReductionValue = null;
			this.FndEffectsLabel = null;
			this.FndEffectsValue = null;
			this.DateFormatLabel = null;
			this.DateFormatValue = null;
			this.UpdateScoresLabel = null;
			this.UpdateScoresValue = null;
			this.AwardsPopupsLabel = null;
			this.AwardsPopupsValue = null;
			this.HybridModeLabel = null;
			this.HybridModeValue = null;
			this.HybridModeInfo = null;
			this.DeviceLabel = null;
			if (window == null) {
				global::App.Log2.Error ("No window");
				return false;
			}
			bool ok = true;
			// The backdrop spans 35 to 605 across and 40 to 450 down, leaving 35 on each side of
			// the 640 width.
			this.Background = window.GetFirstGroup ().AddControl ("Bg", global::Core.Control.ControlKind.Text2, "Back1", "", 35f, 40f, 570f, 410f);
			if (this.Background != null) {
				this.Background.SetFont ("Main");
				this.Background.SetColour (1f, 1f, 1f, 0.8f);
				this.Background.SetScale (1f, 1f);
				this.Background.SetAlignment (global::App.TextRenderer.HorizontalAlignment.Center);
			} else {
				ok = false;
			}
			// The rotation label is 85 wide from 120, ending at 205, like the labels below that
			// start at 50 with width 155. Values start at 215.
			this.RotationLabel = window.GetFirstGroup ().AddControl ("RotationText", global::Core.Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Rotation", 120f, 50f, 85f, 30f);
			if (this.RotationLabel != null) {
				this.RotationLabel.SetAutoFit (true);
				this.RotationLabel.SetFont ("Main");
				this.RotationLabel.SetColour (1f, 1f, 1f, 0.8f);
				this.RotationLabel.SetScale (1f, 1f);
				this.RotationLabel.SetAlignment (global::App.TextRenderer.HorizontalAlignment.Right);
				this.RotationLabel.SetTextKey ("Tips_Title_Rotation_Mobile");
			} else {
				ok = false;
			}
			// Rotation has no '?' button, so its value runs 215 to 595.
			this.RotationValue = window.GetFirstGroup ().AddControl ("Rotation", global::Core.Control.ControlKind.Input2, "MWIN_TEXBUT_DEFAULT", " ", 215f, 50f, 380f, 30f);
			if (this.RotationValue != null) {
				this.RotationValue.SetAutoFit (true);
				this.RotationValue.SetFont ("Main");
				this.RotationValue.SetColour (1f, 1f, 1f, 0.8f);
				this.RotationValue.SetScale (1f, 1f);
				this.RotationValue.SetAlignment (global::App.TextRenderer.HorizontalAlignment.Center);
			} else {
				ok = false;
			}
			this.GameNamesLabel = window.GetFirstGroup ().AddControl ("GameNamesText", global::Core.Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Game Names", 50f, 90f, 155f, 30f);
			if (this.GameNamesLabel != null) {
				this.GameNamesLabel.SetAutoFit (true);
				this.GameNamesLabel.SetFont ("Main");
				this.GameNamesLabel.SetColour (1f, 1f, 1f, 0.8f);
				this.GameNamesLabel.SetScale (1f, 1f);
				this.GameNamesLabel.SetAlignment (global::App.TextRenderer.HorizontalAlignment.Right);
				this.GameNamesLabel.SetTextKey ("General_GameNames");
			} else {
				ok = false;
			}
			// Values beside a '?' button span 215 to 535. The button takes 545 to 595.
			this.GameNamesValue = window.GetFirstGroup ().AddControl ("GameNames", global::Core.Control.ControlKind.Input2, "MWIN_TEXBUT_DEFAULT", "Game Speed", 215f, 90f, 320f, 30f);
			if (this.GameNamesValue != null) {
				this.GameNamesValue.SetAutoFit (true);
				this.GameNamesValue.SetFont ("Main");
				this.GameNamesValue.SetColour (1f, 1f, 1f, 0.8f);
				this.GameNamesValue.SetScale (1f, 1f);
				this.GameNamesValue.SetAlignment (global::App.TextRenderer.HorizontalAlignment.Center);
				this.GameNamesValue.SetTextKey ("General_GameSpeed");
			} else {
				ok = false;
			}
			this.GameNamesInfo = window.GetFirstGroup ().AddControl ("GameNamesInfo", global::Core.Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "?", 545f, 90f, 50f, 30f);
			if (this.GameNamesInfo != null) {
				this.GameNamesInfo.SetAutoFit (true);
				this.GameNamesInfo.SetFont ("Main");
				this.GameNamesInfo.SetColour (1f, 1f, 1f, 0.8f);
				this.GameNamesInfo.SetScale (1f, 1f);
				this.GameNamesInfo.SetAlignment (global::App.TextRenderer.HorizontalAlignment.Center);
			} else {
				ok = false;
			}
			// Game speed row at y 130, one 40-unit step below game names.
			this.GameSpeedLabel = window.GetFirstGroup ().AddControl ("GameSpeedText", global::Core.Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Game Speed", 50f, 130f, 155f, 30f);
			if (this.GameSpeedLabel != null) {
				this.GameSpeedLabel.SetAutoFit (true);
				this.GameSpeedLabel.SetFont ("Main");
				this.GameSpeedLabel.SetColour (1f, 1f, 1f, 0.8f);
				this.GameSpeedLabel.SetScale (1f, 1f);
				this.GameSpeedLabel.SetAlignment (global::App.TextRenderer.HorizontalAlignment.Right);
				this.GameSpeedLabel.SetTextKey ("General_GameSpeed");
			} else {
				ok = false;
			}
			this.GameSpeedValue = window.GetFirstGroup ().AddControl ("GameSpeed", global::Core.Control.ControlKind.Input2, "MWIN_TEXBUT_DEFAULT", " ", 215f, 130f, 320f, 30f);
			if (this.GameSpeedValue != null) {
				this.GameSpeedValue.SetAutoFit (true);
				this.GameSpeedValue.SetFont ("Main");
				this.GameSpeedValue.SetColour (1f, 1f, 1f, 0.8f);
				this.GameSpeedValue.SetScale (1f, 1f);
				this.GameSpeedValue.SetAlignment (global::App.TextRenderer.HorizontalAlignment.Center);
			} else {
				ok = false;
			}
			this.GameSpeedInfo = window.GetFirstGroup ().AddControl ("GameSpeedInfo", global::Core.Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "?", 545f, 130f, 50f, 30f);
			if (this.GameSpeedInfo != null) {
				this.GameSpeedInfo.SetAutoFit (true);
				this.GameSpeedInfo.SetFont ("Main");
				this.GameSpeedInfo.SetColour (1f, 1f, 1f, 0.8f);
				this.GameSpeedInfo.SetScale (1f, 1f);
				this.GameSpeedInfo.SetAlignment (global::App.TextRenderer.HorizontalAlignment.Center);
			} else {
				ok = false;
			}
			// Undo row at y 170, the last row that uses the 215 value column.
			this.UndoLabel = window.GetFirstGroup ().AddControl ("UndoText", global::Core.Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Undo Level", 50f, 170f, 155f, 30f);
			if (this.UndoLabel != null) {
				this.UndoLabel.SetAutoFit (true);
				this.UndoLabel.SetFont ("Main");
				this.UndoLabel.SetColour (1f, 1f, 1f, 0.8f);
				this.UndoLabel.SetScale (1f, 1f);
				this.UndoLabel.SetAlignment (global::App.TextRenderer.HorizontalAlignment.Right);
				this.UndoLabel.SetTextKey ("General_UndoText");
			} else {
				ok = false;
			}
			this.UndoValue = window.GetFirstGroup ().AddControl ("Undo", global::Core.Control.ControlKind.Input2, "MWIN_TEXBUT_DEFAULT", " ", 215f, 170f, 320f, 30f);
			if (this.UndoValue != null) {
				this.UndoValue.SetAutoFit (true);
				this.UndoValue.SetFont ("Main");
				this.UndoValue.SetColour (1f, 1f, 1f, 0.8f);
				this.UndoValue.SetScale (1f, 1f);
				this.UndoValue.SetAlignment (global::App.TextRenderer.HorizontalAlignment.Center);
			} else {
				ok = false;
			}
			this.UndoInfo = window.GetFirstGroup ().AddControl ("UndoInfo", global::Core.Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "?", 545f, 170f, 50f, 30f);
			if (this.UndoInfo != null) {
				this.UndoInfo.SetAutoFit (true);
				this.UndoInfo.SetFont ("Main");
				this.UndoInfo.SetColour (1f, 1f, 1f, 0.8f);
				this.UndoInfo.SetScale (1f, 1f);
				this.UndoInfo.SetAlignment (global::App.TextRenderer.HorizontalAlignment.Center);
			} else {
				ok = false;
			}
			// From the scores row down the columns shift: labels end at 285 (40 + 245 here, 50 +
			// 235 below) and values run 295 to 595. The scores reduction controls have no auto-fit
			// and use 0.9 scale and 0.7 alpha.
			this.ScoresReductionLabel = window.GetFirstGroup ().AddControl ("ScoresReductionText", global::Core.Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Scores Reduction Warning", 40f, 210f, 245f, 30f);
			if (this.ScoresReductionLabel != null) {
				this.ScoresReductionLabel.SetFont ("Main");
				this.ScoresReductionLabel.SetColour (1f, 1f, 1f, 0.7f);
				this.ScoresReductionLabel.SetScale (0.9f, 0.9f);
				this.ScoresReductionLabel.SetAlignment (global::App.TextRenderer.HorizontalAlignment.Right);
				this.ScoresReductionLabel.SetTextKey ("General_ScoresReduction");
			} else {
				ok = false;
			}
			this.ScoresReductionValue = window.GetFirstGroup ().AddControl ("ScoresReduction", global::Core.Control.ControlKind.Input2, "MWIN_TEXBUT_DEFAULT", " ", 295f, 210f, 300f, 30f);
			if (this.ScoresReductionValue != null) {
				this.ScoresReductionValue.SetFont ("Main");
				this.ScoresReductionValue.SetColour (1f, 1f, 1f, 0.7f);
				this.ScoresReductionValue.SetScale (0.9f, 0.9f);
				this.ScoresReductionValue.SetAlignment (global::App.TextRenderer.HorizontalAlignment.Center);
			} else {
				ok = false;
			}
			// Foundation effects at y 250, with a Dropdown value whose default text is 'Row 1'.
			this.FndEffectsLabel = window.GetFirstGroup ().AddControl ("FndEffectsText", global::Core.Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Foundation Effects", 50f, 250f, 235f, 30f);
			if (this.FndEffectsLabel != null) {
				this.FndEffectsLabel.SetAutoFit (true);
				this.FndEffectsLabel.SetFont ("Main");
				this.FndEffectsLabel.SetColour (1f, 1f, 1f, 0.8f);
				this.FndEffectsLabel.SetScale (1f, 1f);
				this.FndEffectsLabel.SetAlignment (global::App.TextRenderer.HorizontalAlignment.Right);
				this.FndEffectsLabel.SetTextKey ("General_FndEffectsText");
			} else {
				ok = false;
			}
			this.FndEffectsValue = window.GetFirstGroup ().AddControl ("FndEffects", global::Core.Control.ControlKind.Dropdown, "MWIN_TEXBUT_DEFAULT", "Row 1", 295f, 250f, 300f, 30f);
			if (this.FndEffectsValue != null) {
				this.FndEffectsValue.SetAutoFit (true);
				this.FndEffectsValue.SetFont ("Main");
				this.FndEffectsValue.SetColour (1f, 1f, 1f, 0.8f);
				this.FndEffectsValue.SetScale (1f, 1f);
				this.FndEffectsValue.SetAlignment (global::App.TextRenderer.HorizontalAlignment.Center);
			} else {
				ok = false;
			}
			// Date format is created before update scores and awards popups but placed below both,
			// at y 370 against 290 and 330.
			this.DateFormatLabel = window.GetFirstGroup ().AddControl ("DateFormatText", global::Core.Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Date Format", 50f, 370f, 235f, 30f);
			if (this.DateFormatLabel != null) {
				this.DateFormatLabel.SetAutoFit (true);
				this.DateFormatLabel.SetFont ("Main");
				this.DateFormatLabel.SetColour (1f, 1f, 1f, 0.8f);
				this.DateFormatLabel.SetScale (1f, 1f);
				this.DateFormatLabel.SetAlignment (global::App.TextRenderer.HorizontalAlignment.Right);
				this.DateFormatLabel.SetTextKey ("General_DateFormatText");
			} else {
				ok = false;
			}
			this.DateFormatValue = window.GetFirstGroup ().AddControl ("DateFormat", global::Core.Control.ControlKind.Input2, "MWIN_TEXBUT_DEFAULT", " ", 295f, 370f, 300f, 30f);
			if (this.DateFormatValue != null) {
				this.DateFormatValue.SetAutoFit (true);
				this.DateFormatValue.SetFont ("Main");
				this.DateFormatValue.SetColour (1f, 1f, 1f, 0.8f);
				this.DateFormatValue.SetScale (1f, 1f);
				this.DateFormatValue.SetAlignment (global::App.TextRenderer.HorizontalAlignment.Center);
			} else {
				ok = false;
			}
			// Update scores at y 290, directly below foundation effects.
			this.UpdateScoresLabel = window.GetFirstGroup ().AddControl ("UpdateScoresText", global::Core.Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Update World Scores", 50f, 290f, 235f, 30f);
			if (this.UpdateScoresLabel != null) {
				this.UpdateScoresLabel.SetAutoFit (true);
				this.UpdateScoresLabel.SetFont ("Main");
				this.UpdateScoresLabel.SetColour (1f, 1f, 1f, 0.8f);
				this.UpdateScoresLabel.SetScale (1f, 1f);
				this.UpdateScoresLabel.SetAlignment (global::App.TextRenderer.HorizontalAlignment.Right);
				this.UpdateScoresLabel.SetTextKey ("General_UpdateScores");
			} else {
				ok = false;
			}
			this.UpdateScoresValue = window.GetFirstGroup ().AddControl ("UpdateScores", global::Core.Control.ControlKind.Input2, "MWIN_TEXBUT_DEFAULT", " ", 295f, 290f, 300f, 30f);
			if (this.UpdateScoresValue != null) {
				this.UpdateScoresValue.SetAutoFit (true);
				this.UpdateScoresValue.SetFont ("Main");
				this.UpdateScoresValue.SetColour (1f, 1f, 1f, 0.8f);
				this.UpdateScoresValue.SetScale (1f, 1f);
				this.UpdateScoresValue.SetAlignment (global::App.TextRenderer.HorizontalAlignment.Center);
			} else {
				ok = false;
			}
			// Awards popups at y 330, between update scores and date format on screen.
			this.AwardsPopupsLabel = window.GetFirstGroup ().AddControl ("AwardsPopupsText", global::Core.Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Awards Popups", 50f, 330f, 235f, 30f);
			if (this.AwardsPopupsLabel != null) {
				this.AwardsPopupsLabel.SetAutoFit (true);
				this.AwardsPopupsLabel.SetFont ("Main");
				this.AwardsPopupsLabel.SetColour (1f, 1f, 1f, 0.8f);
				this.AwardsPopupsLabel.SetScale (1f, 1f);
				this.AwardsPopupsLabel.SetAlignment (global::App.TextRenderer.HorizontalAlignment.Right);
				this.AwardsPopupsLabel.SetTextKey ("Awards_Popups");
			} else {
				ok = false;
			}
			this.AwardsPopupsValue = window.GetFirstGroup ().AddControl ("AwardsPopups", global::Core.Control.ControlKind.Input2, "MWIN_TEXBUT_DEFAULT", " ", 295f, 330f, 300f, 30f);
			if (this.AwardsPopupsValue != null) {
				this.AwardsPopupsValue.SetAutoFit (true);
				this.AwardsPopupsValue.SetFont ("Main");
				this.AwardsPopupsValue.SetColour (1f, 1f, 1f, 0.8f);
				this.AwardsPopupsValue.SetScale (1f, 1f);
				this.AwardsPopupsValue.SetAlignment (global::App.TextRenderer.HorizontalAlignment.Center);
			} else {
				ok = false;
			}
			// The bottom row at y 410 is shared: the Device button spans 45 to 140, the hybrid
			// label 155 to 285, the value 295 to 535 and its '?' 545 to 595.
			this.HybridModeLabel = window.GetFirstGroup ().AddControl ("HybridModeText", global::Core.Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Mode", 155f, 410f, 130f, 30f);
			if (this.HybridModeLabel != null) {
				this.HybridModeLabel.SetAutoFit (true);
				this.HybridModeLabel.SetFont ("Main");
				this.HybridModeLabel.SetColour (1f, 1f, 1f, 0.8f);
				this.HybridModeLabel.SetScale (1f, 1f);
				this.HybridModeLabel.SetAlignment (global::App.TextRenderer.HorizontalAlignment.Right);
				this.HybridModeLabel.SetTextKey ("General_HybridMode");
			} else {
				ok = false;
			}
			// The hybrid value is 240 wide so it stops 10 before its '?' button.
			this.HybridModeValue = window.GetFirstGroup ().AddControl ("HybridMode", global::Core.Control.ControlKind.Input2, "MWIN_TEXBUT_DEFAULT", " ", 295f, 410f, 240f, 30f);
			if (this.HybridModeValue != null) {
				this.HybridModeValue.SetAutoFit (true);
				this.HybridModeValue.SetFont ("Main");
				this.HybridModeValue.SetColour (1f, 1f, 1f, 0.8f);
				this.HybridModeValue.SetScale (1f, 1f);
				this.HybridModeValue.SetAlignment (global::App.TextRenderer.HorizontalAlignment.Center);
			} else {
				ok = false;
			}
			this.HybridModeInfo = window.GetFirstGroup ().AddControl ("HybridModeInfo", global::Core.Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "?", 545f, 410f, 50f, 30f);
			if (this.HybridModeInfo != null) {
				this.HybridModeInfo.SetAutoFit (true);
				this.HybridModeInfo.SetFont ("Main");
				this.HybridModeInfo.SetColour (1f, 1f, 1f, 0.8f);
				this.HybridModeInfo.SetScale (1f, 1f);
				this.HybridModeInfo.SetAlignment (global::App.TextRenderer.HorizontalAlignment.Center);
			} else {
				ok = false;
			}
			// Here the Device button is auto-fitted and not set pressed, unlike the desktop one.
			this.DeviceLabel = window.GetFirstGroup ().AddControl ("Device", global::Core.Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Device", 45f, 410f, 95f, 30f);
			if (this.DeviceLabel != null) {
				this.DeviceLabel.SetAutoFit (true);
				this.DeviceLabel.SetFont ("Main");
				this.DeviceLabel.SetColour (1f, 1f, 1f, 0.8f);
				this.DeviceLabel.SetScale (1f, 1f);
				this.DeviceLabel.SetAlignment (global::App.TextRenderer.HorizontalAlignment.Center);
				this.DeviceLabel.SetTextKey ("Users_Device");
			} else {
				ok = false;
			}
			// One error line and false when any tablet portrait control is missing.
			if (!ok) {
				global::App.Log2.Error ("Could not add button(s) to window");
				return false;
			}
			return true;
		}

		/// <summary>
		/// Same window options as the tablet portrait window; only the layout value given to the
		/// group differs.
		/// </summary>
		public Core.Window CreateTabletLandscapeWindow (Core.WindowGroup group)
		{
			this.MainWindow = null;
			Core.Window.WindowOptions settings = new Core.Window.WindowOptions ();
			settings.Placement = Core.Window.WindowPlacement.Default;
			settings.X = 0f;
			settings.Y = 0f;
			settings.Width = 640f;
			settings.Height = 480f;
			settings.DragMode = Core.Window.DragMode.None;
			settings.HasHideButton = false;
			settings.HasExtraButton = false;
			settings.HasTitleBar = false;
			settings.BorderTexture = "MWIN_TEXBUT_NONE";
			settings.BackgroundTexture = "MWIN_TEXBUT_NONE";
			settings.Font = "MWIN_FONT_DEFAULT";
			settings.Title = null;
			settings.ExtraButtonToken = null;
			settings.HideButtonToken = null;
			settings.ExtraTexture = null;
			settings.HideTexture = null;
			settings.TitleKey = null;
			settings.ExtraButtonText = null;
			settings.HideButtonText = null;
			Core.Window.WindowOptions options = settings;
			group.SetLayout (App.AppGame.Layout.TabletLandscape);
			this.MainWindow = group.AddWindow ("MainWin", options);
			if (this.MainWindow == null) {
				global::App.Log2.Error ("Could not add window");
				return null;
			}
			// Like the tablet portrait window, this one gets colour (1, 1, 1, 1) and scale (1, 1)
			// before its controls are added.
			this.MainWindow.SetColour (1f, 1f, 1f, 1f);
			this.MainWindow.SetScale (1f, 1f);
			this.MainWindow.SetAlignment (global::App.TextRenderer.HorizontalAlignment.Left);
			// No scroll travel: the tablet landscape content ends at y 450, where the backdrop (35
			// + 415) ends.
			this.MainWindow.SetScrollRange (0f, 0f);
			if (!this.AddTabletLandscapeControls (this.MainWindow)) {
				global::App.Log2.Error ("Could not add buttons to window");
			}
			this.MainWindow.SetPopupMenu (this);
			return this.MainWindow;
		}

		/// <summary>
		/// Tablet landscape arrangement, with the same settings as tablet portrait in rows 35 tall
		/// and 40 apart, from y 45 to 405. Labels use 0.9 scale and 0.7 alpha, except awards
		/// popups. The game speed row is built before game names, although game names sits above
		/// it, at 85 against 125.
		/// </summary>
		public bool AddTabletLandscapeControls (Core.Window window)
		{
			this.Background = null;
			this.RotationLabel = null;
			this.RotationValue = null;
			this.GameSpeedLabel = null;
			this.GameSpeedValue = null;
			this.GameSpeedInfo = null;
			this.GameNamesLabel = null;
			this.GameNamesValue = null;
			this.GameNamesInfo = null;
			this.UndoLabel = null;
			this.UndoValue = null;
			this.UndoInfo = null;
			this.ScoresReductionLabel = null;
			this.ScoresReductionValue = null;
			this.FndEffectsLabel = null;
			this.FndEffectsValue = null;
			this.DateFormatLabel = null;
			this.DateFormatValue = null;
			this.UpdateScoresLabel = null;
			this.UpdateScoresValue = null;
			this.AwardsPopupsLabel = null;
			this.AwardsPopupsValue = null;
			this.HybridModeLabel = null;
			this.HybridModeValue = null;
			this.HybridModeInfo = null;
			this.DeviceLabel = null;
			if (window == null) {
				global::App.Log2.Error ("No window");
				return false;
			}
			bool ok = true;
			// The backdrop spans 40 to 600 across and 35 to 450 down, leaving 40 on each side.
			this.Background = window.GetFirstGroup ().AddControl ("Bg", global::Core.Control.ControlKind.Text2, "Back1", "", 40f, 35f, 560f, 415f);
			if (this.Background != null) {
				this.Background.SetFont ("Main");
				this.Background.SetColour (1f, 1f, 1f, 0.8f);
				this.Background.SetScale (1f, 1f);
				this.Background.SetAlignment (global::App.TextRenderer.HorizontalAlignment.Center);
			} else {
				ok = false;
			}
			// The rotation label spans 95 to 200 and its value 205 to 585. The setting rows below
			// use labels 45 to 200 and values from 205.
			this.RotationLabel = window.GetFirstGroup ().AddControl ("RotationText", global::Core.Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Rotation", 95f, 45f, 105f, 35f);
			if (this.RotationLabel != null) {
				this.RotationLabel.SetAutoFit (true);
				this.RotationLabel.SetFont ("Main");
				this.RotationLabel.SetColour (1f, 1f, 1f, 0.7f);
				this.RotationLabel.SetScale (0.9f, 0.9f);
				this.RotationLabel.SetAlignment (global::App.TextRenderer.HorizontalAlignment.Right);
				this.RotationLabel.SetTextKey ("Tips_Title_Rotation_Mobile");
			} else {
				ok = false;
			}
			this.RotationValue = window.GetFirstGroup ().AddControl ("Rotation", global::Core.Control.ControlKind.Input2, "MWIN_TEXBUT_DEFAULT", " ", 205f, 45f, 380f, 35f);
			if (this.RotationValue != null) {
				this.RotationValue.SetAutoFit (true);
				this.RotationValue.SetFont ("Main");
				this.RotationValue.SetColour (1f, 1f, 1f, 0.8f);
				this.RotationValue.SetScale (1f, 1f);
				this.RotationValue.SetAlignment (global::App.TextRenderer.HorizontalAlignment.Center);
			} else {
				ok = false;
			}
			// Game speed is placed at y 125 even though it is created first; game names takes 85.
			this.GameSpeedLabel = window.GetFirstGroup ().AddControl ("GameSpeedText", global::Core.Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Game Speed", 45f, 125f, 155f, 35f);
			if (this.GameSpeedLabel != null) {
				this.GameSpeedLabel.SetAutoFit (true);
				this.GameSpeedLabel.SetFont ("Main");
				this.GameSpeedLabel.SetColour (1f, 1f, 1f, 0.7f);
				this.GameSpeedLabel.SetScale (0.9f, 0.9f);
				this.GameSpeedLabel.SetAlignment (global::App.TextRenderer.HorizontalAlignment.Right);
				this.GameSpeedLabel.SetTextKey ("General_GameSpeed");
			} else {
				ok = false;
			}
			// Values beside a '?' button run 205 to 525. The button spans 535 to 585.
			this.GameSpeedValue = window.GetFirstGroup ().AddControl ("GameSpeed", global::Core.Control.ControlKind.Input2, "MWIN_TEXBUT_DEFAULT", " ", 205f, 125f, 320f, 35f);
			if (this.GameSpeedValue != null) {
				this.GameSpeedValue.SetAutoFit (true);
				this.GameSpeedValue.SetFont ("Main");
				this.GameSpeedValue.SetColour (1f, 1f, 1f, 0.8f);
				this.GameSpeedValue.SetScale (1f, 1f);
				this.GameSpeedValue.SetAlignment (global::App.TextRenderer.HorizontalAlignment.Center);
			} else {
				ok = false;
			}
			this.GameSpeedInfo = window.GetFirstGroup ().AddControl ("GameSpeedInfo", global::Core.Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "?", 535f, 125f, 50f, 35f);
			if (this.GameSpeedInfo != null) {
				this.GameSpeedInfo.SetAutoFit (true);
				this.GameSpeedInfo.SetFont ("Main");
				this.GameSpeedInfo.SetColour (1f, 1f, 1f, 0.8f);
				this.GameSpeedInfo.SetScale (1f, 1f);
				this.GameSpeedInfo.SetAlignment (global::App.TextRenderer.HorizontalAlignment.Center);
			} else {
				ok = false;
			}
			// The game names row at y 85 sits directly under rotation, whose row ends at 80.
			this.GameNamesLabel = window.GetFirstGroup ().AddControl ("GameNamesText", global::Core.Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Game Names", 45f, 85f, 155f, 35f);
			if (this.GameNamesLabel != null) {
				this.GameNamesLabel.SetAutoFit (true);
				this.GameNamesLabel.SetFont ("Main");
				this.GameNamesLabel.SetColour (1f, 1f, 1f, 0.7f);
				this.GameNamesLabel.SetScale (0.9f, 0.9f);
				this.GameNamesLabel.SetAlignment (global::App.TextRenderer.HorizontalAlignment.Right);
				this.GameNamesLabel.SetTextKey ("General_GameNames");
			} else {
				ok = false;
			}
			this.GameNamesValue = window.GetFirstGroup ().AddControl ("GameNames", global::Core.Control.ControlKind.Input2, "MWIN_TEXBUT_DEFAULT", "Game Speed", 205f, 85f, 320f, 35f);
			if (this.GameNamesValue != null) {
				this.GameNamesValue.SetAutoFit (true);
				this.GameNamesValue.SetFont ("Main");
				this.GameNamesValue.SetColour (1f, 1f, 1f, 0.8f);
				this.GameNamesValue.SetScale (1f, 1f);
				this.GameNamesValue.SetAlignment (global::App.TextRenderer.HorizontalAlignment.Center);
				this.GameNamesValue.SetTextKey ("General_GameSpeed");
			} else {
				ok = false;
			}
			this.GameNamesInfo = window.GetFirstGroup ().AddControl ("GameNamesInfo", global::Core.Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "?", 535f, 85f, 50f, 35f);
			if (this.GameNamesInfo != null) {
				this.GameNamesInfo.SetAutoFit (true);
				this.GameNamesInfo.SetFont ("Main");
				this.GameNamesInfo.SetColour (1f, 1f, 1f, 0.8f);
				this.GameNamesInfo.SetScale (1f, 1f);
				this.GameNamesInfo.SetAlignment (global::App.TextRenderer.HorizontalAlignment.Center);
			} else {
				ok = false;
			}
			// Undo at y 165, the last row using the 205 value column.
			this.UndoLabel = window.GetFirstGroup ().AddControl ("UndoText", global::Core.Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Undo Level", 45f, 165f, 155f, 35f);
			if (this.UndoLabel != null) {
				this.UndoLabel.SetAutoFit (true);
				this.UndoLabel.SetFont ("Main");
				this.UndoLabel.SetColour (1f, 1f, 1f, 0.7f);
				this.UndoLabel.SetScale (0.9f, 0.9f);
				this.UndoLabel.SetAlignment (global::App.TextRenderer.HorizontalAlignment.Right);
				this.UndoLabel.SetTextKey ("General_UndoText");
			} else {
				ok = false;
			}
			this.UndoValue = window.GetFirstGroup ().AddControl ("Undo", global::Core.Control.ControlKind.Input2, "MWIN_TEXBUT_DEFAULT", " ", 205f, 165f, 320f, 35f);
			if (this.UndoValue != null) {
				this.UndoValue.SetAutoFit (true);
				this.UndoValue.SetFont ("Main");
				this.UndoValue.SetColour (1f, 1f, 1f, 0.8f);
				this.UndoValue.SetScale (1f, 1f);
				this.UndoValue.SetAlignment (global::App.TextRenderer.HorizontalAlignment.Center);
			} else {
				ok = false;
			}
			this.UndoInfo = window.GetFirstGroup ().AddControl ("UndoInfo", global::Core.Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "?", 535f, 165f, 50f, 35f);
			if (this.UndoInfo != null) {
				this.UndoInfo.SetAutoFit (true);
				this.UndoInfo.SetFont ("Main");
				this.UndoInfo.SetColour (1f, 1f, 1f, 0.8f);
				this.UndoInfo.SetScale (1f, 1f);
				this.UndoInfo.SetAlignment (global::App.TextRenderer.HorizontalAlignment.Center);
			} else {
				ok = false;
			}
			// The lower rows move the columns: labels 45 to 280, values 285 to 585. Scores
			// reduction gets no auto-fit.
			this.ScoresReductionLabel = window.GetFirstGroup ().AddControl ("ScoresReductionText", global::Core.Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Scores Reduction Warning", 45f, 205f, 235f, 35f);
			if (this.ScoresReductionLabel != null) {
				this.ScoresReductionLabel.SetFont ("Main");
				this.ScoresReductionLabel.SetColour (1f, 1f, 1f, 0.7f);
				this.ScoresReductionLabel.SetScale (0.9f, 0.9f);
				this.ScoresReductionLabel.SetAlignment (global::App.TextRenderer.HorizontalAlignment.Right);
				this.ScoresReductionLabel.SetTextKey ("General_ScoresReduction");
			} else {
				ok = false;
			}
			this.ScoresReductionValue = window.GetFirstGroup ().AddControl ("ScoresReduction", global::Core.Control.ControlKind.Input2, "MWIN_TEXBUT_DEFAULT", " ", 285f, 205f, 300f, 35f);
			if (this.ScoresReductionValue != null) {
				this.ScoresReductionValue.SetFont ("Main");
				this.ScoresReductionValue.SetColour (1f, 1f, 1f, 0.7f);
				this.ScoresReductionValue.SetScale (0.9f, 0.9f);
				this.ScoresReductionValue.SetAlignment (global::App.TextRenderer.HorizontalAlignment.Center);
			} else {
				ok = false;
			}
			this.FndEffectsLabel = window.GetFirstGroup ().AddControl ("FndEffectsText", global::Core.Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Foundation Effects", 45f, 245f, 235f, 35f);
			if (this.FndEffectsLabel != null) {
				this.FndEffectsLabel.SetAutoFit (true);
				this.FndEffectsLabel.SetFont ("Main");
				this.FndEffectsLabel.SetColour (1f, 1f, 1f, 0.7f);
				this.FndEffectsLabel.SetScale (0.9f, 0.9f);
				this.FndEffectsLabel.SetAlignment (global::App.TextRenderer.HorizontalAlignment.Right);
				this.FndEffectsLabel.SetTextKey ("General_FndEffectsText");
			} else {
				ok = false;
			}
			// A Dropdown again, with default text 'Row 1', at y 245.
			this.FndEffectsValue = window.GetFirstGroup ().AddControl ("FndEffects", global::Core.Control.ControlKind.Dropdown, "MWIN_TEXBUT_DEFAULT", "Row 1", 285f, 245f, 300f, 35f);
			if (this.FndEffectsValue != null) {
				this.FndEffectsValue.SetAutoFit (true);
				this.FndEffectsValue.SetFont ("Main");
				this.FndEffectsValue.SetColour (1f, 1f, 1f, 0.8f);
				this.FndEffectsValue.SetScale (1f, 1f);
				this.FndEffectsValue.SetAlignment (global::App.TextRenderer.HorizontalAlignment.Center);
			} else {
				ok = false;
			}
			// Date format is the lowest of the stacked rows, at y 365, though it is created before
			// update scores (285) and awards popups (325).
			this.DateFormatLabel = window.GetFirstGroup ().AddControl ("DateFormatText", global::Core.Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Date Format", 45f, 365f, 235f, 35f);
			if (this.DateFormatLabel != null) {
				this.DateFormatLabel.SetAutoFit (true);
				this.DateFormatLabel.SetFont ("Main");
				this.DateFormatLabel.SetColour (1f, 1f, 1f, 0.7f);
				this.DateFormatLabel.SetScale (0.9f, 0.9f);
				this.DateFormatLabel.SetAlignment (global::App.TextRenderer.HorizontalAlignment.Right);
				this.DateFormatLabel.SetTextKey ("General_DateFormatText");
			} else {
				ok = false;
			}
			this.DateFormatValue = window.GetFirstGroup ().AddControl ("DateFormat", global::Core.Control.ControlKind.Input2, "MWIN_TEXBUT_DEFAULT", " ", 285f, 365f, 300f, 35f);
			if (this.DateFormatValue != null) {
				this.DateFormatValue.SetAutoFit (true);
				this.DateFormatValue.SetFont ("Main");
				this.DateFormatValue.SetColour (1f, 1f, 1f, 0.8f);
				this.DateFormatValue.SetScale (1f, 1f);
				this.DateFormatValue.SetAlignment (global::App.TextRenderer.HorizontalAlignment.Center);
			} else {
				ok = false;
			}
			this.UpdateScoresLabel = window.GetFirstGroup ().AddControl ("UpdateScoresText", global::Core.Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Update World Scores", 45f, 285f, 235f, 35f);
			if (this.UpdateScoresLabel != null) {
				this.UpdateScoresLabel.SetAutoFit (true);
				this.UpdateScoresLabel.SetFont ("Main");
				this.UpdateScoresLabel.SetColour (1f, 1f, 1f, 0.7f);
				this.UpdateScoresLabel.SetScale (0.9f, 0.9f);
				this.UpdateScoresLabel.SetAlignment (global::App.TextRenderer.HorizontalAlignment.Right);
				this.UpdateScoresLabel.SetTextKey ("General_UpdateScores");
			} else {
				ok = false;
			}
			this.UpdateScoresValue = window.GetFirstGroup ().AddControl ("UpdateScores", global::Core.Control.ControlKind.Input2, "MWIN_TEXBUT_DEFAULT", " ", 285f, 285f, 300f, 35f);
			if (this.UpdateScoresValue != null) {
				this.UpdateScoresValue.SetAutoFit (true);
				this.UpdateScoresValue.SetFont ("Main");
				this.UpdateScoresValue.SetColour (1f, 1f, 1f, 0.8f);
				this.UpdateScoresValue.SetScale (1f, 1f);
				this.UpdateScoresValue.SetAlignment (global::App.TextRenderer.HorizontalAlignment.Center);
			} else {
				ok = false;
			}
			// The awards popups label keeps full scale and 0.8 alpha, unlike the other labels in
			// this layout.
			this.AwardsPopupsLabel = window.GetFirstGroup ().AddControl ("AwardsPopupsText", global::Core.Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Awards Popups", 45f, 325f, 235f, 35f);
			if (this.AwardsPopupsLabel != null) {
				this.AwardsPopupsLabel.SetAutoFit (true);
				this.AwardsPopupsLabel.SetFont ("Main");
				this.AwardsPopupsLabel.SetColour (1f, 1f, 1f, 0.8f);
				this.AwardsPopupsLabel.SetScale (1f, 1f);
				this.AwardsPopupsLabel.SetAlignment (global::App.TextRenderer.HorizontalAlignment.Right);
				this.AwardsPopupsLabel.SetTextKey ("Awards_Popups");
			} else {
				ok = false;
			}
			this.AwardsPopupsValue = window.GetFirstGroup ().AddControl ("AwardsPopups", global::Core.Control.ControlKind.Input2, "MWIN_TEXBUT_DEFAULT", " ", 285f, 325f, 300f, 35f);
			if (this.AwardsPopupsValue != null) {
				this.AwardsPopupsValue.SetAutoFit (true);
				this.AwardsPopupsValue.SetFont ("Main");
				this.AwardsPopupsValue.SetColour (1f, 1f, 1f, 0.8f);
				this.AwardsPopupsValue.SetScale (1f, 1f);
				this.AwardsPopupsValue.SetAlignment (global::App.TextRenderer.HorizontalAlignment.Center);
			} else {
				ok = false;
			}
			// Bottom row at 405: Device 50 to 130, hybrid label 140 to 280, value 285 to 525, '?'
			// 535 to 585. Its bottom at 440 sits inside the backdrop's 450.
			this.HybridModeLabel = window.GetFirstGroup ().AddControl ("HybridModeText", global::Core.Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Mode", 140f, 405f, 140f, 35f);
			if (this.HybridModeLabel != null) {
				this.HybridModeLabel.SetAutoFit (true);
				this.HybridModeLabel.SetFont ("Main");
				this.HybridModeLabel.SetColour (1f, 1f, 1f, 0.7f);
				this.HybridModeLabel.SetScale (0.9f, 0.9f);
				this.HybridModeLabel.SetAlignment (global::App.TextRenderer.HorizontalAlignment.Right);
				this.HybridModeLabel.SetTextKey ("General_HybridMode");
			} else {
				ok = false;
			}
			this.HybridModeValue = window.GetFirstGroup ().AddControl ("HybridMode", global::Core.Control.ControlKind.Input2, "MWIN_TEXBUT_DEFAULT", " ", 285f, 405f, 240f, 35f);
			if (this.HybridModeValue != null) {
				this.HybridModeValue.SetAutoFit (true);
				this.HybridModeValue.SetFont ("Main");
				this.HybridModeValue.SetColour (1f, 1f, 1f, 0.8f);
				this.HybridModeValue.SetScale (1f, 1f);
				this.HybridModeValue.SetAlignment (global::App.TextRenderer.HorizontalAlignment.Center);
			} else {
				ok = false;
			}
			this.HybridModeInfo = window.GetFirstGroup ().AddControl ("HybridModeInfo", global::Core.Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "?", 535f, 405f, 50f, 35f);
			if (this.HybridModeInfo != null) {
				this.HybridModeInfo.SetAutoFit (true);
				this.HybridModeInfo.SetFont ("Main");
				this.HybridModeInfo.SetColour (1f, 1f, 1f, 0.8f);
				this.HybridModeInfo.SetScale (1f, 1f);
				this.HybridModeInfo.SetAlignment (global::App.TextRenderer.HorizontalAlignment.Center);
			} else {
				ok = false;
			}
			// The Device button is auto-fitted and not set pressed, as in the tablet portrait
			// layout.
			this.DeviceLabel = window.GetFirstGroup ().AddControl ("Device", global::Core.Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Device", 50f, 405f, 80f, 35f);
			if (this.DeviceLabel != null) {
				this.DeviceLabel.SetAutoFit (true);
				this.DeviceLabel.SetFont ("Main");
				this.DeviceLabel.SetColour (1f, 1f, 1f, 0.8f);
				this.DeviceLabel.SetScale (1f, 1f);
				this.DeviceLabel.SetAlignment (global::App.TextRenderer.HorizontalAlignment.Center);
				this.DeviceLabel.SetTextKey ("Users_Device");
			} else {
				ok = false;
			}
			// One error line and false if any tablet landscape control is missing.
			if (!ok) {
				global::App.Log2.Error ("Could not add button(s) to window");
				return false;
			}
			return true;
		}

		/// <summary>
		/// Nulls every field except Preferences: the controls of all five layouts plus GeneralGroup
		/// and MainWindow. Both constructors call it before wiring the controller. It only drops
		/// the references; nothing here removes a control already added to a window.
		/// </summary>
		public override void Initialize ()
		{
			this.GeneralGroup = null;
			this.MainWindow = null;
			this.Background = null;
			this.InterfaceLabel = null;
			this.InterfaceValue = null;
			this.GameNamesLabel = null;
			this.GameNamesValue = null;
			this.GameNamesInfo = null;
			this.GameSpeedLabel = null;
			this.GameSpeedValue = null;
			this.GameSpeedInfo = null;
			this.UndoLabel = null;
			this.UndoValue = null;
			this.UndoInfo = null;
			this.ScoresReductionLabel = null;
			this.ScoresReductionValue = null;
			this.FndEffectsLabel = null;
			this.FndEffectsValue = null;
			this.ShowPlayMovesLabel = null;
			this.ShowPlayMovesValue = null;
			this.SwapButtonsLabel = null;
			this.SwapButtonsValue = null;
			this.CursorSpeedLabel = null;
			this.CursorSpeedValue = null;
			this.CursorSpeedInfo = null;
			this.DateFormatLabel = null;
			this.DateFormatValue = null;
			this.UpdateScoresLabel = null;
			this.UpdateScoresValue = null;
			this.AwardsPopupsLabel = null;
			this.AwardsPopupsValue = null;
			this.DeviceLabel = null;
			this.EndGameTitle = null;
			this.EndGameCardsLabel = null;
			this.EndGameCardsValue = null;
			this.EndGameAfterLabel = null;
			this.EndGameAfterValue = null;
			this.RotationLabel = null;
			this.RotationValue = null;
			this.FirstPanelEntry = null;
			this.HybridModeLabel = null;
			this.HybridModeValue = null;
			this.HybridModeInfo = null;
		}
	}
}
