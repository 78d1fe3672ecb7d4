/*
 * Builds and holds the control layout of an upgrade prompt screen: a title, a background panel,
 * "Get It!" and "Later" buttons, a game-list button, and a previous/next selector around a
 * current-game label. Bind or BuildCollection creates a "FullInfo" window group on a desktop and
 * picks one of five Create…Window methods by the parent manager's layout. Each of these adds a
 * 640x480 "MainWin" window and calls its matching Add…Controls method, which stores every control
 * it creates in the public fields. ApplyLayout reruns only the Add…Controls step on a window the
 * caller supplies. The constructors and SetController tie the screen to a ScreenHost and copy its
 * screen's Host into ActiveProfile, while the update and event overrides do nothing.
 */
using System.Collections.Generic;
using Core;
using App;

namespace App.Friends {
	/// <summary>
	/// Screen element whose fields point at the controls of the most recent layout built. Every
	/// build nulls these fields first, so a control that failed to build is left as null rather
	/// than as a reference from an earlier layout.
	/// </summary>
	public class UpgradeScreen : ScreenElement {
		/// <summary>
		/// Copied from Screen.Host each time SetController runs and at the end of both
		/// constructors. It stays null while Screen is null.
		/// </summary>
		public AppGame                 ActiveProfile;
		
		public Window                     MainWindow;
		/// <summary>
		/// Assigned only by the Add…Controls methods. Each field is null until its control is built
		/// and stays null if its AddControl call returned null.
		/// </summary>
		public Control                     Background, GetButton, PrevGameButton, GameListButton, TitleLabel, DoneButton, CurrentGameLabel, NextGameButton;
		/// <summary>
		/// The group BuildCollection creates under the name "FullInfo". It is reset to null at the
		/// start of every build, so it is non-null only after a build that created the group.
		/// </summary>
		public WindowGroup    FullInfoCollection;
		
		/// <summary>
		/// Clears all fields, binds to the host when one is given (which also sets ActiveProfile),
		/// and then reads ActiveProfile from Screen again. That second read is the only source of
		/// ActiveProfile when the host argument is null.
		/// </summary>
		public UpgradeScreen(MessageWindowManager inMWinParent, ScreenHost inMWinMgr) : base(inMWinParent, inMWinMgr) {
			ActiveProfile = null;
			
			// Clears the group, window and control references; nothing is built until Bind or
			// BuildCollection is called.
			Initialize();
			if(inMWinMgr != null) {
				SetController(inMWinMgr);
			}
			
			if(Screen != null) {
				ActiveProfile = Screen.Host;
			}
		}
		/// <summary>
		/// Follows the same sequence as the two-argument constructor, for construction without a
		/// MessageWindowManager parent.
		/// </summary>
		public UpgradeScreen(ScreenHost inMWinMgr) : base(inMWinMgr) {
			ActiveProfile = null;
			
			Initialize();
			if(inMWinMgr != null) {
				SetController(inMWinMgr);
			}
			
			if(Screen != null) {
				ActiveProfile = Screen.Host;
			}
		}
		
		
		/// <summary>
		/// Precondition, asserted with an empty message: the host and its screen are both non-null.
		/// Passes the host to the base, caches its screen in Screen, and then refreshes
		/// ActiveProfile from that screen. Calling it again with another host rebinds both values.
		/// </summary>
		public void SetController(ScreenHost inMWinMgr) {
			Log2.Assert(inMWinMgr != null && (inMWinMgr.GetScreen() != null), "");
			
			base.SetController(inMWinMgr);
			Screen = inMWinMgr.GetScreen();
			
			// Read from the freshly cached Screen, so ActiveProfile always follows the host most
			// recently passed in.
			ActiveProfile = Screen.Host;
		}
		/// <summary>
		/// Binds first so that Screen and ActiveProfile match the host, then asks that host to
		/// enter the given screen id with this element. The result is whatever TryEnter returns;
		/// this method builds no controls.
		/// </summary>
		public bool TryShow(ScreenHost inMWinMgr, ScreenId inScreenId) {
			Log2.Assert(inMWinMgr != null, "");
			
			SetController(inMWinMgr);
			
			return inMWinMgr.TryEnter(inScreenId, this);
		}
		
		/// <summary>
		/// Ignores any data passed in.
		/// </summary>
		public override void ApplyData(object inData) {
		}
		/// <summary>
		/// Does no per-frame work.
		/// </summary>
		public override void Update() {
		}
		
		/// <summary>
		/// Ignores button-press views.
		/// </summary>
		public override void HandleEvent(ScreenView inButtonPress) {
		}
		/// <summary>
		/// Returns false for every control and event.
		/// </summary>
		public override bool Dispatch(Control pBV, Control.ControlEvent inEvent) {
			return false;
		}

		/// <summary>
		/// Builds the layout on the parent's own desktop. Returns false with its own log when the
		/// parent is null, and returns false without a further log when BuildCollection fails,
		/// since every null return in BuildCollection is already logged.
		/// </summary>
		public override bool Bind(MessageWindowManager inNewDevice) {
			if(inNewDevice == null) {
				Log2.Error("No mwinp");
				return false;
			}
			// The desktop is passed explicitly. If it is null, BuildCollection asks the same
			// parent for its desktop again and logs when that also fails.
			if(BuildCollection(inNewDevice, inNewDevice.GetDesktop()) == null) {
				return false;
			}
			return true;
		}
		/// <summary>
		/// Creates the "FullInfo" group on inDesktop, or on the parent's desktop when inDesktop is
		/// null. It tags the group with the parent's layout and fills it with the matching window.
		/// The group is returned and stored in FullInfoCollection, or null is returned with a log.
		/// Window or control failures inside the Create… methods are only logged, so a non-null
		/// group may be returned without a complete window.
		/// </summary>
		public WindowGroup BuildCollection(MessageWindowManager inParentWinP, CollectionManager inDesktop) {
			// Cleared first, so that a failed build never leaves a group from an earlier build
			// referenced here.
			FullInfoCollection = null;
			
			if(inParentWinP == null) {
				Log2.Error("No mwinp");
				return null;
			}
			
			CollectionManager desktopTemp;
			// An explicit desktop takes precedence; only a null argument falls back to the
			// parent's default desktop, and that default must exist.
			if(inDesktop != null) {
				desktopTemp = inDesktop;
			} else {
				desktopTemp = inParentWinP.GetDesktop();
				if(desktopTemp == null) {
					Log2.Error("Could not get default desktop");
					return null;
				}
			}
			
			// A null result is the only failure path past this point; it is logged in the else
			// branch.
			WindowGroup newColl = desktopTemp.AddCollection("FullInfo");
			if(newColl != null) {
				// Records whether a window was made for the layout. It is true on every path once
				// the generic branch below has run.
				bool setupOk = false;
				// The group takes the parent's layout before the window is built. Each
				// Create…Window then sets the layout again to the one it builds for. That is the
				// same value in the five matched cases, and Desktop in the generic case.
				newColl.SetLayout(inParentWinP.GetLayout());
				// Each layout gets its own test, and at most one of these five matches. Example:
				// PhoneLandscape fails the Desktop and PhonePortrait tests, runs
				// CreatePhoneLandscapeWindow and sets setupOk.
				if(inParentWinP.GetLayout() == AppGame.Layout.Desktop) {
					CreateDesktopWindow(newColl);
					setupOk = true;
				}
				if(inParentWinP.GetLayout() == AppGame.Layout.PhonePortrait) {
					CreatePhonePortraitWindow(newColl);
					setupOk = true;
				}
				if(inParentWinP.GetLayout() == AppGame.Layout.PhoneLandscape) {
					CreatePhoneLandscapeWindow(newColl);
					setupOk = true;
				}
				if(inParentWinP.GetLayout() == AppGame.Layout.TabletPortrait) {
					CreateTabletPortraitWindow(newColl);
					setupOk = true;
				}
				if(inParentWinP.GetLayout() == AppGame.Layout.TabletLandscape) {
					CreateTabletLandscapeWindow(newColl);
					setupOk = true;
				}
				
				if(!setupOk && inParentWinP.GetLayout() == AppGame.Layout.TabletPortrait) {
					CreatePhonePortraitWindow(newColl);
					setupOk = true;
				}
				if(!setupOk && inParentWinP.GetLayout() == AppGame.Layout.TabletLandscape) {
					CreatePhoneLandscapeWindow(newColl);
					setupOk = true;
				}
				
				// Generic.
				if(!setupOk) {
					// Any layout value not tested above gets the desktop window.
					// CreateDesktopWindow retags the group as Desktop, replacing the value set
					// from the parent.
					CreateDesktopWindow(newColl);
					setupOk = true;
				}
			} else {
				Log2.Error("Could not create collection 'FullInfo'");
				return null;
			}
			
			// Reached only when the group exists. It is stored even if the window inside it was
			// not created.
			FullInfoCollection = newColl;
			return newColl;
		}
		/// <summary>
		/// Adds the controls for a layout to an existing window without creating a window or group.
		/// The choice works like BuildCollection's, but it is driven by the argument rather than by
		/// the parent. Returns false only when the window is null; otherwise it returns true,
		/// because the result of the Add… call is not checked.
		/// </summary>
		public bool ApplyLayout(AppGame.Layout inUiLayout, Window mainWin) {
			if(mainWin == null) {
				Log2.ReportDoesNotExist(null);
				return false;
			}
			
			bool setupOk = false;
			// Each Add… method nulls all eight control fields before adding. After this call the
			// fields refer only to the controls added to mainWin.
			if(inUiLayout == AppGame.Layout.Desktop) {
				AddDesktopControls(mainWin);
				setupOk = true;
			}
			if(inUiLayout == AppGame.Layout.PhonePortrait) {
				AddPhonePortraitControls(mainWin);
				setupOk = true;
			}
			if(inUiLayout == AppGame.Layout.PhoneLandscape) {
				AddPhoneLandscapeControls(mainWin);
				setupOk = true;
			}
			if(inUiLayout == AppGame.Layout.TabletPortrait) {
				AddTabletPortraitControls(mainWin);
				setupOk = true;
			}
			if(inUiLayout == AppGame.Layout.TabletLandscape) {
				AddTabletLandscapeControls(mainWin);
				setupOk = true;
			}
			
			if(!setupOk && inUiLayout == AppGame.Layout.TabletPortrait) {
				AddPhonePortraitControls(mainWin);
				setupOk = true;
			}
			if(!setupOk && inUiLayout == AppGame.Layout.TabletLandscape) {
				AddPhoneLandscapeControls(mainWin);
				setupOk = true;
			}
			
			// Generic.
			if(!setupOk) {
				// Any layout not tested above gets the desktop controls.
				AddDesktopControls(mainWin);
				setupOk = true;
			}
			
			return setupOk;
		}

		/// <summary>
		/// Resets MainWindow and tags the group as Desktop. It then adds a borderless 640x480
		/// window named "MainWin" at the origin, with no title bar, dragging, hide button or extra
		/// button, styles it, and fills it with the desktop controls. Returns null only when
		/// AddWindow fails. A control failure is logged, and the window is still returned and
		/// passed to SetPopupMenu.
		/// </summary>
		public Window CreateDesktopWindow(WindowGroup inColl) {
			MainWindow = null;
			// All five Create…Window methods build these same options; only the layout tag and the
			// controls added differ.
			Window.WindowOptions newMainWin = new Window.WindowOptions() {Placement = Window.WindowPlacement.Default, X = 0.0f, Y = 0.0f, Width = 640, Height = 480, DragMode = Window.DragMode.None, HasTitleBar = false, HasExtraButton = false, HasHideButton = false, BackgroundTexture = "MWIN_TEXBUT_NONE",
				Title = null, HideTexture = null,
				BorderTexture = "MWIN_TEXBUT_NONE", Font = "MWIN_FONT_DEFAULT", ExtraTexture = null,
				HideButtonText = null, ExtraButtonText = null, 
				TitleKey = null, HideButtonToken = null, ExtraButtonToken = null
			};
			inColl.SetLayout(AppGame.Layout.Desktop);
			// The options are passed with the in modifier, so AddWindow receives them by read-only
			// reference.
			MainWindow = inColl.AddWindow("MainWin", in newMainWin);
			if(MainWindow == null) {
				Log2.Error("Could not add window");
				return null;
			}
			MainWindow.SetColour(1.0f, 1.0f, 1.0f, 1.0f);
			MainWindow.SetScale(1.0f, 1.0f);
			MainWindow.SetAlignment(TextRenderer.HorizontalAlignment.Left);
			
			MainWindow.SetScrollRange(0.0f, 0.0f);
			
			// A failure here is only logged; the method goes on to register the window and return
			// it.
			if(!AddDesktopControls(MainWindow))
				Log2.Error("Could not add buttons to window");
			
			// Runs after the controls exist, passing this screen to the window.
			MainWindow.SetPopupMenu(this);
			return MainWindow;
		}
		/// <summary>
		/// Adds eight controls to the first group of the window within a 640x480 area: the title
		/// and background at the top, and a bottom row with the game-list button, the selector,
		/// "Get It!" and "Later". All fields are nulled first, and a null window returns false
		/// before anything is added. A failed control only clears result, so the later controls are
		/// still attempted and the method ends with one log.
		/// </summary>
		public bool AddDesktopControls(Window mainWin) {
			TitleLabel = null;
			Background = null;
			DoneButton = null;
			GetButton = null;
			
			CurrentGameLabel = null;
			PrevGameButton = null;
			NextGameButton = null;
			GameListButton = null;
			
			if(mainWin == null) {
				Log2.Error("No window");
				return false;
			}
			
			// Stays true only if every AddControl call returns non-null.
			bool result = true;
			
			
			// Header part.
			
			TitleLabel = mainWin.GetFirstGroup().AddControl("Title", Control.ControlKind.Button, "Back1",
					"Upgrade your game - Get Solitaire 3D!", 5.0f, 5.0f, 630, 35);
			// The title spans x 5 to 635 (5 + 630) and y 5 to 40, leaving a 5-unit margin on each
			// side of the 640-wide window.
			if(TitleLabel != null) {
				TitleLabel.SetText("Main");
				TitleLabel.SetColour(1.0f, 1.0f, 1.0f, 0.75f);
				TitleLabel.SetScale(1.3f, 1.42f);
				TitleLabel.SetAlignment(TextRenderer.HorizontalAlignment.Center);
				TitleLabel.SetTextKey("Upgrade_GetGame");
			} else {
				result = false;
			}
			
			Background = mainWin.GetFirstGroup().AddControl("Bg", Control.ControlKind.Button, "Back1",
					"", 5.0f, 50, 630, 385);
			// The background runs from y 50 to 435 (50 + 385), between the title, which ends at
			// 40, and the button row, which starts at 440.
			if(Background != null) {
				Background.SetText("Main");
				Background.SetColour(1.0f, 1.0f, 1.0f, 1.0f);
				Background.SetScale(1.8f, 2.3f);
				Background.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			} else {
				result = false;
			}
			
			
			// Buttons part.
			
			DoneButton = mainWin.GetFirstGroup().AddControl("Done", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT",
					"Later", 560, 445, 70, 25);
			// "Later" occupies x 560–630 and "Get It!" occupies 465–545, both at y 445–470 on the
			// right of the bottom row.
			if(DoneButton != null) {
				DoneButton.SetText("Main");
				DoneButton.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				DoneButton.SetScale(1.0f, 1.0f);
				DoneButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
				DoneButton.SetTextKey("Common_DoLater");
			} else {
				result = false;
			}
			
			GetButton = mainWin.GetFirstGroup().AddControl("Get", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT",
					"Get It!", 465, 445, 80, 25);
			if(GetButton != null) {
				GetButton.SetText("Main");
				GetButton.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				GetButton.SetScale(1.0f, 1.0f);
				GetButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
				GetButton.SetTextKey("Common_GetIt");
			} else {
				result = false;
			}
			
			
			CurrentGameLabel = mainWin.GetFirstGroup().AddControl("CurGameName", Control.ControlKind.Button, "Black",
					"Current Game", 225, 440, 190, 35);
			// The selector spans x 195–445 with no gaps: "<" at 195–225, this label at 225–415 and
			// ">" at 415–445, all at y 440–475.
			if(CurrentGameLabel != null) {
				CurrentGameLabel.SetFont("Main");
				CurrentGameLabel.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				CurrentGameLabel.SetScale(1.0f, 1.0f);
				CurrentGameLabel.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			} else {
				result = false;
			}
			PrevGameButton = mainWin.GetFirstGroup().AddControl("PrevGame", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT",
					"<", 195, 440, 30, 35);
			// Unlike in the phone layouts, the arrow buttons in this layout are left enabled.
			if(PrevGameButton != null) {
				PrevGameButton.SetFont("Main");
				PrevGameButton.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				PrevGameButton.SetScale(1.0f, 1.0f);
				PrevGameButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			} else {
				result = false;
			}
			NextGameButton = mainWin.GetFirstGroup().AddControl("NextGame", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT",
					">", 415, 440, 30, 35);
			if(NextGameButton != null) {
				NextGameButton.SetFont("Main");
				NextGameButton.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				NextGameButton.SetScale(1.0f, 1.0f);
				NextGameButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			} else {
				result = false;
			}
			
			GameListButton = mainWin.GetFirstGroup().AddControl("GameList", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT",
					"Full Solitaires List", 10, 445, 165, 25);
			// The game-list button occupies x 10–175, to the left of the selector.
			if(GameListButton != null) {
				GameListButton.SetText("Main");
				GameListButton.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				GameListButton.SetScale(1.0f, 1.0f);
				GameListButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
				GameListButton.SetTextKey("Upgrade_SolitairesGameList");
			} else {
				result = false;
			}
			
			// A single combined error covers any number of failed controls; the fields of the
			// failed controls remain null.
			if(!result) {
				Log2.Error("Could not add button(s) to window");
				return false;
			}
			return true;
		}

		/// <summary>
		/// Same steps as CreateDesktopWindow, except that the group is tagged PhonePortrait and the
		/// phone-portrait controls are added.
		/// </summary>
		public Window CreatePhonePortraitWindow(WindowGroup inColl) {
			MainWindow = null;
			Window.WindowOptions newMainWin = new Window.WindowOptions() {Placement = Window.WindowPlacement.Default, X = 0.0f, Y = 0.0f, Width = 640, Height = 480, DragMode = Window.DragMode.None, HasTitleBar = false, HasExtraButton = false, HasHideButton = false, BackgroundTexture = "MWIN_TEXBUT_NONE",
				Title = null, HideTexture = null,
				BorderTexture = "MWIN_TEXBUT_NONE", Font = "MWIN_FONT_DEFAULT", ExtraTexture = null,
				HideButtonText = null, ExtraButtonText = null, 
				TitleKey = null, HideButtonToken = null, ExtraButtonToken = null
			};
			inColl.SetLayout(AppGame.Layout.PhonePortrait);
			MainWindow = inColl.AddWindow("MainWin", in newMainWin);
			if(MainWindow == null) {
				Log2.Error("Could not add window");
				return null;
			}
			MainWindow.SetColour(1.0f, 1.0f, 1.0f, 1.0f);
			MainWindow.SetScale(1.0f, 1.0f);
			MainWindow.SetAlignment(TextRenderer.HorizontalAlignment.Left);
			
			MainWindow.SetScrollRange(0.0f, 0.0f);
			
			if(!AddPhonePortraitControls(MainWindow))
				Log2.Error("Could not add buttons to window");
			
			MainWindow.SetPopupMenu(this);
			return MainWindow;
		}
		/// <summary>
		/// Same eight controls on a tighter grid of 45-unit rows. Every control except the
		/// background gets auto-fit, and both arrows start disabled. The title fills y 0–45 and the
		/// background fills 45–480. The selector row sits at y 385–430. The bottom row at y 430–475
		/// holds "Get It!" at x 10–145, the list button at 160–480 and "Later" at 495–629.89.
		/// </summary>
		public bool AddPhonePortraitControls(Window mainWin) {
			TitleLabel = null;
			Background = null;
			DoneButton = null;
			GetButton = null;
			
			CurrentGameLabel = null;
			PrevGameButton = null;
			NextGameButton = null;
			GameListButton = null;
			
			if(mainWin == null) {
				Log2.Error("No window");
				return false;
			}
			
			bool result = true;
			
			
			// Header part.
			
			TitleLabel = mainWin.GetFirstGroup().AddControl("Title", Control.ControlKind.Button, "Back1",
					"Upgrade your game - Get Solitaire 3D!", 0.0f, 0.0f, 640, 45);
			if(TitleLabel != null) {
				TitleLabel.SetAutoFit(true);
				TitleLabel.SetText("Main");
				TitleLabel.SetColour(1.0f, 1.0f, 1.0f, 0.75f);
				TitleLabel.SetScale(1.3f, 1.42f);
				TitleLabel.SetAlignment(TextRenderer.HorizontalAlignment.Center);
				TitleLabel.SetTextKey("Upgrade_GetGame");
			} else {
				result = false;
			}
			
			Background = mainWin.GetFirstGroup().AddControl("Bg", Control.ControlKind.Button, "MWIN_TEXBUT_NONE",
					"", 0.0f, 45, 640, 435);
			// Unlike the desktop layout, the background here uses the "MWIN_TEXBUT_NONE" texture
			// name instead of "Back1", and it covers the whole area below the title.
			if(Background != null) {
				Background.SetText("Main");
				Background.SetColour(1.0f, 1.0f, 1.0f, 1.0f);
				Background.SetScale(1.8f, 2.3f);
				Background.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			} else {
				result = false;
			}
			
			
			// Buttons part.
			
			DoneButton = mainWin.GetFirstGroup().AddControl("Done", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT",
					"Later", 495, 430, 134.89f, 45);
			if(DoneButton != null) {
				DoneButton.SetAutoFit(true);
				DoneButton.SetText("Main");
				DoneButton.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				DoneButton.SetScale(1.0f, 1.0f);
				DoneButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
				DoneButton.SetTextKey("Common_DoLater");
			} else {
				result = false;
			}
			
			GetButton = mainWin.GetFirstGroup().AddControl("Get", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT",
					"Get It!", 10.0f, 430, 135, 45);
			if(GetButton != null) {
				GetButton.SetAutoFit(true);
				GetButton.SetText("Main");
				GetButton.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				GetButton.SetScale(1.0f, 1.0f);
				GetButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
				GetButton.SetTextKey("Common_GetIt");
			} else {
				result = false;
			}
			
			
			CurrentGameLabel = mainWin.GetFirstGroup().AddControl("CurGameName", Control.ControlKind.Button, "Black",
					"Current Game", 95, 385, 450, 45);
			// The selector has "<" at x 25–85, this label at 95–545 and ">" at 555–615, with a
			// 10-unit gap between neighbours.
			if(CurrentGameLabel != null) {
				CurrentGameLabel.SetAutoFit(true);
				CurrentGameLabel.SetText("Main");
				CurrentGameLabel.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				CurrentGameLabel.SetScale(1.0f, 1.0f);
				CurrentGameLabel.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			} else {
				result = false;
			}
			PrevGameButton = mainWin.GetFirstGroup().AddControl("PrevGame", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT",
					"<", 25, 385, 60, 45);
			if(PrevGameButton != null) {
				// Both arrows start disabled here, and no method in this class calls SetDisabled
				// with false.
				PrevGameButton.SetDisabled(true);
				PrevGameButton.SetAutoFit(true);
				PrevGameButton.SetText("Main");
				PrevGameButton.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				PrevGameButton.SetScale(1.0f, 1.0f);
				PrevGameButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			} else {
				result = false;
			}
			NextGameButton = mainWin.GetFirstGroup().AddControl("NextGame", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT",
					">", 555, 385, 60, 45);
			if(NextGameButton != null) {
				NextGameButton.SetDisabled(true);
				NextGameButton.SetAutoFit(true);
				NextGameButton.SetText("Main");
				NextGameButton.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				NextGameButton.SetScale(1.0f, 1.0f);
				NextGameButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			} else {
				result = false;
			}
			
			GameListButton = mainWin.GetFirstGroup().AddControl("GameList", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT",
					"Full Solitaires List", 160, 430, 320, 45);
			// At x 160–480 the list button is centred, since (640 − 320) / 2 = 160.
			if(GameListButton != null) {
				GameListButton.SetAutoFit(true);
				GameListButton.SetText("Main");
				GameListButton.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				GameListButton.SetScale(1.0f, 1.0f);
				GameListButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
				GameListButton.SetTextKey("Upgrade_SolitairesGameList");
			} else {
				result = false;
			}
			
			if(!result) {
				Log2.Error("Could not add button(s) to window");
				return false;
			}
			return true;
		}

		/// <summary>
		/// Same steps as CreateDesktopWindow, except that the group is tagged PhoneLandscape and
		/// the phone-landscape controls are added.
		/// </summary>
		public Window CreatePhoneLandscapeWindow(WindowGroup inColl) {
			MainWindow = null;
			Window.WindowOptions newMainWin = new Window.WindowOptions() {Placement = Window.WindowPlacement.Default, X = 0.0f, Y = 0.0f, Width = 640, Height = 480, DragMode = Window.DragMode.None, HasTitleBar = false, HasExtraButton = false, HasHideButton = false, BackgroundTexture = "MWIN_TEXBUT_NONE",
				Title = null, HideTexture = null,
				BorderTexture = "MWIN_TEXBUT_NONE", Font = "MWIN_FONT_DEFAULT", ExtraTexture = null,
				HideButtonText = null, ExtraButtonText = null, 
				TitleKey = null, HideButtonToken = null, ExtraButtonToken = null
			};
			inColl.SetLayout(AppGame.Layout.PhoneLandscape);
			MainWindow = inColl.AddWindow("MainWin", in newMainWin);
			if(MainWindow == null) {
				Log2.Error("Could not add window");
				return null;
			}
			MainWindow.SetColour(1.0f, 1.0f, 1.0f, 1.0f);
			MainWindow.SetScale(1.0f, 1.0f);
			MainWindow.SetAlignment(TextRenderer.HorizontalAlignment.Left);
			
			MainWindow.SetScrollRange(0.0f, 0.0f);
			
			if(!AddPhoneLandscapeControls(MainWindow))
				Log2.Error("Could not add buttons to window");
			
			MainWindow.SetPopupMenu(this);
			return MainWindow;
		}
		/// <summary>
		/// The title fills y 0–55 and the background fills 55–480. The bottom row at y 425–475
		/// holds "Get It!" at x 5–100, "&lt;" at 120–180, the label at 185–455, "&gt;" at 460–520
		/// and "Later" at 540–635. The list button sits above that row. Apart from the background,
		/// the title is the only control without auto-fit, and both arrows start disabled.
		/// </summary>
		public bool AddPhoneLandscapeControls(Window mainWin) {
			TitleLabel = null;
			Background = null;
			DoneButton = null;
			GetButton = null;
			
			CurrentGameLabel = null;
			PrevGameButton = null;
			NextGameButton = null;
			GameListButton = null;
			
			if(mainWin == null) {
				Log2.Error("No window");
				return false;
			}
			
			bool result = true;
			
			
			// Header part.
			
			TitleLabel = mainWin.GetFirstGroup().AddControl("Title", Control.ControlKind.Button, "Back1",
					"Upgrade your game - Get Solitaire 3D!", 0.0f, 0.0f, 640, 55);
			if(TitleLabel != null) {
				TitleLabel.SetText("Main");
				TitleLabel.SetColour(1.0f, 1.0f, 1.0f, 0.75f);
				TitleLabel.SetScale(1.3f, 1.42f);
				TitleLabel.SetAlignment(TextRenderer.HorizontalAlignment.Center);
				TitleLabel.SetTextKey("Upgrade_GetGame");
			} else {
				result = false;
			}
			
			Background = mainWin.GetFirstGroup().AddControl("Bg", Control.ControlKind.Button, "MWIN_TEXBUT_NONE",
					"", 0.0f, 55, 640, 425);
			if(Background != null) {
				Background.SetText("Main");
				Background.SetColour(1.0f, 1.0f, 1.0f, 1.0f);
				Background.SetScale(1.8f, 2.3f);
				Background.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			} else {
				result = false;
			}
			
			
			// Buttons part.
			
			DoneButton = mainWin.GetFirstGroup().AddControl("Done", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT",
					"Later", 540, 425, 95, 50);
			if(DoneButton != null) {
				DoneButton.SetAutoFit(true);
				DoneButton.SetText("Main");
				DoneButton.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				DoneButton.SetScale(1.0f, 1.0f);
				DoneButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
				DoneButton.SetTextKey("Common_DoLater");
			} else {
				result = false;
			}
			
			GetButton = mainWin.GetFirstGroup().AddControl("Get", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT",
					"Get It!", 5.0f, 425, 95, 50);
			if(GetButton != null) {
				GetButton.SetAutoFit(true);
				GetButton.SetText("Main");
				GetButton.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				GetButton.SetScale(1.0f, 1.0f);
				GetButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
				GetButton.SetTextKey("Common_GetIt");
			} else {
				result = false;
			}
			
			
			CurrentGameLabel = mainWin.GetFirstGroup().AddControl("CurGameName", Control.ControlKind.Button, "Black",
					"Current Game", 185, 425, 270, 50);
			if(CurrentGameLabel != null) {
				CurrentGameLabel.SetAutoFit(true);
				CurrentGameLabel.SetText("Main");
				CurrentGameLabel.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				CurrentGameLabel.SetScale(1.0f, 1.0f);
				CurrentGameLabel.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			} else {
				result = false;
			}
			PrevGameButton = mainWin.GetFirstGroup().AddControl("PrevGame", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT",
					"<", 120, 425, 60, 50);
			if(PrevGameButton != null) {
				PrevGameButton.SetDisabled(true);
				PrevGameButton.SetAutoFit(true);
				PrevGameButton.SetText("Main");
				PrevGameButton.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				PrevGameButton.SetScale(1.0f, 1.0f);
				PrevGameButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			} else {
				result = false;
			}
			NextGameButton = mainWin.GetFirstGroup().AddControl("NextGame", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT",
					">", 460, 425, 60, 50);
			if(NextGameButton != null) {
				NextGameButton.SetDisabled(true);
				NextGameButton.SetAutoFit(true);
				NextGameButton.SetText("Main");
				NextGameButton.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				NextGameButton.SetScale(1.0f, 1.0f);
				NextGameButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			} else {
				result = false;
			}
			
			GameListButton = mainWin.GetFirstGroup().AddControl("GameList", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT",
					"Full Solitaires List", 172.5f, 375, 295, 50);
			// The list button spans x 172.5–467.5 and y 375–425. It is centred, since (640 − 295)
			// / 2 = 172.5, and it ends exactly where the bottom row begins.
			if(GameListButton != null) {
				GameListButton.SetAutoFit(true);
				GameListButton.SetText("Main");
				GameListButton.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				GameListButton.SetScale(1.0f, 1.0f);
				GameListButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
				GameListButton.SetTextKey("Upgrade_SolitairesGameList");
			} else {
				result = false;
			}
			
			if(!result) {
				Log2.Error("Could not add button(s) to window");
				return false;
			}
			return true;
		}

		/// <summary>
		/// Same steps as CreateDesktopWindow, except that the group is tagged TabletPortrait and
		/// the tablet-portrait controls are added.
		/// </summary>
		public Window CreateTabletPortraitWindow(WindowGroup inColl) {
			MainWindow = null;
			Window.WindowOptions newMainWin = new Window.WindowOptions() {Placement = Window.WindowPlacement.Default, X = 0.0f, Y = 0.0f, Width = 640, Height = 480, DragMode = Window.DragMode.None, HasTitleBar = false, HasExtraButton = false, HasHideButton = false, BackgroundTexture = "MWIN_TEXBUT_NONE",
				Title = null, HideTexture = null,
				BorderTexture = "MWIN_TEXBUT_NONE", Font = "MWIN_FONT_DEFAULT", ExtraTexture = null,
				HideButtonText = null, ExtraButtonText = null, 
				TitleKey = null, HideButtonToken = null, ExtraButtonToken = null
			};
			inColl.SetLayout(AppGame.Layout.TabletPortrait);
			MainWindow = inColl.AddWindow("MainWin", in newMainWin);
			if(MainWindow == null) {
				Log2.Error("Could not add window");
				return null;
			}
			MainWindow.SetColour(1.0f, 1.0f, 1.0f, 1.0f);
			MainWindow.SetScale(1.0f, 1.0f);
			MainWindow.SetAlignment(TextRenderer.HorizontalAlignment.Left);
			
			MainWindow.SetScrollRange(0.0f, 0.0f);
			
			if(!AddTabletPortraitControls(MainWindow))
				Log2.Error("Could not add buttons to window");
			
			MainWindow.SetPopupMenu(this);
			return MainWindow;
		}
		/// <summary>
		/// The title and background share x 29.57 and width 580.85, ending at 610.42, which leaves
		/// margins of about 29.6 on each side. The background runs from y 64.89 to 427.32. The list
		/// button sits at y 391–421. The bottom row at y 437.91–467.91 holds "Get It!" at
		/// 29.57–149.46, "&lt;" at 180–210, the label at 205–435, "&gt;" at 430–460 and "Later" at
		/// 489.83–609.72. The arrows are left enabled.
		/// </summary>
		public bool AddTabletPortraitControls(Window mainWin) {
			TitleLabel = null;
			Background = null;
			DoneButton = null;
			GetButton = null;
			
			CurrentGameLabel = null;
			PrevGameButton = null;
			NextGameButton = null;
			GameListButton = null;
			
			if(mainWin == null) {
				Log2.Error("No window");
				return false;
			}
			
			bool result = true;
			
			
			// Header part.
			
			TitleLabel = mainWin.GetFirstGroup().AddControl("Title", Control.ControlKind.Button, "Back1",
					"Upgrade your game - Get Solitaire 3D!", 29.57f, 11.74f, 580.85f, 50);
			if(TitleLabel != null) {
				TitleLabel.SetText("Main");
				TitleLabel.SetColour(1.0f, 1.0f, 1.0f, 0.75f);
				TitleLabel.SetScale(1.3f, 1.42f);
				TitleLabel.SetAlignment(TextRenderer.HorizontalAlignment.Center);
				TitleLabel.SetTextKey("Upgrade_GetGame");
			} else {
				result = false;
			}
			
			Background = mainWin.GetFirstGroup().AddControl("Bg", Control.ControlKind.Button, "Back1",
					"", 29.57f, 64.89f, 580.85f, 362.43f);
			if(Background != null) {
				Background.SetText("Main");
				Background.SetColour(1.0f, 1.0f, 1.0f, 1.0f);
				Background.SetScale(1.8f, 2.3f);
				Background.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			} else {
				result = false;
			}
			
			
			// Buttons part.
			
			DoneButton = mainWin.GetFirstGroup().AddControl("Done", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT",
					"Later", 489.83f, 437.91f, 119.89f, 30);
			if(DoneButton != null) {
				DoneButton.SetAutoFit(true);
				DoneButton.SetText("Main");
				DoneButton.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				DoneButton.SetScale(1.0f, 1.0f);
				DoneButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
				DoneButton.SetTextKey("Common_DoLater");
			} else {
				result = false;
			}
			
			GetButton = mainWin.GetFirstGroup().AddControl("Get", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT",
					"Get It!", 29.57f, 437.91f, 119.89f, 30);
			if(GetButton != null) {
				GetButton.SetAutoFit(true);
				GetButton.SetText("Main");
				GetButton.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				GetButton.SetScale(1.0f, 1.0f);
				GetButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
				GetButton.SetTextKey("Common_GetIt");
			} else {
				result = false;
			}
			
			
			CurrentGameLabel = mainWin.GetFirstGroup().AddControl("CurGameName", Control.ControlKind.Button, "Black",
					"Current Game", 205, 437.91f, 230, 30);
			if(CurrentGameLabel != null) {
				CurrentGameLabel.SetAutoFit(true);
				CurrentGameLabel.SetText("Main");
				CurrentGameLabel.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				CurrentGameLabel.SetScale(1.0f, 1.0f);
				CurrentGameLabel.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			} else {
				result = false;
			}
			PrevGameButton = mainWin.GetFirstGroup().AddControl("PrevGame", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT",
					"<", 180, 437.91f, 30, 30);
			if(PrevGameButton != null) {
				PrevGameButton.SetAutoFit(true);
				PrevGameButton.SetText("Main");
				PrevGameButton.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				PrevGameButton.SetScale(1.0f, 1.0f);
				PrevGameButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			} else {
				result = false;
			}
			NextGameButton = mainWin.GetFirstGroup().AddControl("NextGame", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT",
					">", 430, 437.91f, 30, 30);
			if(NextGameButton != null) {
				NextGameButton.SetAutoFit(true);
				NextGameButton.SetText("Main");
				NextGameButton.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				NextGameButton.SetScale(1.0f, 1.0f);
				NextGameButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			} else {
				result = false;
			}
			
			GameListButton = mainWin.GetFirstGroup().AddControl("GameList", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT",
					"Full Solitaires List", 167.5f, 391, 305, 30);
			// At x 167.5–472.5 the list button is centred, since (640 − 305) / 2 = 167.5.
			if(GameListButton != null) {
				GameListButton.SetAutoFit(true);
				GameListButton.SetText("Main");
				GameListButton.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				GameListButton.SetScale(1.0f, 1.0f);
				GameListButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
				GameListButton.SetTextKey("Upgrade_SolitairesGameList");
			} else {
				result = false;
			}
			
			if(!result) {
				Log2.Error("Could not add button(s) to window");
				return false;
			}
			return true;
		}
		/// <summary>
		/// Same steps as CreateDesktopWindow, except that the group is tagged TabletLandscape and
		/// the tablet-landscape controls are added.
		/// </summary>
		public Window CreateTabletLandscapeWindow(WindowGroup inColl) {
			MainWindow = null;
			Window.WindowOptions newMainWin = new Window.WindowOptions() {Placement = Window.WindowPlacement.Default, X = 0.0f, Y = 0.0f, Width = 640, Height = 480, DragMode = Window.DragMode.None, HasTitleBar = false, HasExtraButton = false, HasHideButton = false, BackgroundTexture = "MWIN_TEXBUT_NONE",
				Title = null, HideTexture = null,
				BorderTexture = "MWIN_TEXBUT_NONE", Font = "MWIN_FONT_DEFAULT", ExtraTexture = null,
				HideButtonText = null, ExtraButtonText = null, 
				TitleKey = null, HideButtonToken = null, ExtraButtonToken = null
			};
			inColl.SetLayout(AppGame.Layout.TabletLandscape);
			MainWindow = inColl.AddWindow("MainWin", in newMainWin);
			if(MainWindow == null) {
				Log2.Error("Could not add window");
				return null;
			}
			MainWindow.SetColour(1.0f, 1.0f, 1.0f, 1.0f);
			MainWindow.SetScale(1.0f, 1.0f);
			MainWindow.SetAlignment(TextRenderer.HorizontalAlignment.Left);
			
			MainWindow.SetScrollRange(0.0f, 0.0f);
			
			if(!AddTabletLandscapeControls(MainWindow))
				Log2.Error("Could not add buttons to window");
			
			MainWindow.SetPopupMenu(this);
			return MainWindow;
		}
		/// <summary>
		/// Uses the same horizontal frame as tablet portrait, but the background is 12 units
		/// shorter (350.43 rather than 362.43), ending at y 415.32. "Later" (509.72–609.72) sits at
		/// y 422.72 and "Get It!" (29.57–129.57) at y 423.84, both 100 wide and 35 high. The
		/// selector keeps the tablet-portrait x positions but is lower, at y 440–475. The arrows
		/// are left enabled.
		/// </summary>
		public bool AddTabletLandscapeControls(Window mainWin) {
			TitleLabel = null;
			Background = null;
			DoneButton = null;
			GetButton = null;
			
			CurrentGameLabel = null;
			PrevGameButton = null;
			NextGameButton = null;
			GameListButton = null;
			
			if(mainWin == null) {
				Log2.Error("No window");
				return false;
			}
			
			bool result = true;
			
			
			// Header part.
			
			TitleLabel = mainWin.GetFirstGroup().AddControl("Title", Control.ControlKind.Button, "Back1",
					"Upgrade your game - Get Solitaire 3D!", 29.57f, 11.74f, 580.85f, 50);
			if(TitleLabel != null) {
				TitleLabel.SetText("Main");
				TitleLabel.SetColour(1.0f, 1.0f, 1.0f, 0.75f);
				TitleLabel.SetScale(1.3f, 1.42f);
				TitleLabel.SetAlignment(TextRenderer.HorizontalAlignment.Center);
				TitleLabel.SetTextKey("Upgrade_GetGame");
			} else {
				result = false;
			}
			
			Background = mainWin.GetFirstGroup().AddControl("Bg", Control.ControlKind.Button, "Back1",
					"", 29.57f, 64.89f, 580.85f, 350.43f);
			if(Background != null) {
				Background.SetText("Main");
				Background.SetColour(1.0f, 1.0f, 1.0f, 1.0f);
				Background.SetScale(1.8f, 2.3f);
				Background.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			} else {
				result = false;
			}
			
			
			// Buttons part.
			
			DoneButton = mainWin.GetFirstGroup().AddControl("Done", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT",
					"Later", 509.72f, 422.72f, 100, 35);
			if(DoneButton != null) {
				DoneButton.SetAutoFit(true);
				DoneButton.SetText("Main");
				DoneButton.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				DoneButton.SetScale(1.0f, 1.0f);
				DoneButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
				DoneButton.SetTextKey("Common_DoLater");
			} else {
				result = false;
			}
			
			GetButton = mainWin.GetFirstGroup().AddControl("Get", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT",
					"Get It!", 29.57f, 423.84f, 100, 35);
			if(GetButton != null) {
				GetButton.SetAutoFit(true);
				GetButton.SetText("Main");
				GetButton.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				GetButton.SetScale(1.0f, 1.0f);
				GetButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
				GetButton.SetTextKey("Common_GetIt");
			} else {
				result = false;
			}
			
			
			CurrentGameLabel = mainWin.GetFirstGroup().AddControl("CurGameName", Control.ControlKind.Button, "Black",
					"Current Game", 205, 440, 230, 35);
			if(CurrentGameLabel != null) {
				CurrentGameLabel.SetAutoFit(true);
				CurrentGameLabel.SetText("Main");
				CurrentGameLabel.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				CurrentGameLabel.SetScale(1.0f, 1.0f);
				CurrentGameLabel.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			} else {
				result = false;
			}
			PrevGameButton = mainWin.GetFirstGroup().AddControl("PrevGame", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT",
					"<", 180, 440, 30, 35);
			if(PrevGameButton != null) {
				PrevGameButton.SetAutoFit(true);
				PrevGameButton.SetText("Main");
				PrevGameButton.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				PrevGameButton.SetScale(1.0f, 1.0f);
				PrevGameButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			} else {
				result = false;
			}
			NextGameButton = mainWin.GetFirstGroup().AddControl("NextGame", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT",
					">", 430, 440, 30, 35);
			if(NextGameButton != null) {
				NextGameButton.SetAutoFit(true);
				NextGameButton.SetText("Main");
				NextGameButton.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				NextGameButton.SetScale(1.0f, 1.0f);
				NextGameButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			} else {
				result = false;
			}
			
			GameListButton = mainWin.GetFirstGroup().AddControl("GameList", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT",
					"Full Solitaires List", 215, 375, 210, 35);
			// The list button spans x 215–425 and y 375–410. It is centred, since (640 − 210) / 2
			// = 215.
			if(GameListButton != null) {
				GameListButton.SetAutoFit(true);
				GameListButton.SetText("Main");
				GameListButton.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				GameListButton.SetScale(1.0f, 1.0f);
				GameListButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
				GameListButton.SetTextKey("Upgrade_SolitairesGameList");
			} else {
				result = false;
			}
			
			if(!result) {
				Log2.Error("Could not add button(s) to window");
				return false;
			}
			return true;
		}
		
		/// <summary>
		/// Clears the collection, the window and all eight control references. It leaves
		/// ActiveProfile and Screen untouched, so calling it after binding keeps the link to the
		/// host.
		/// </summary>
		public override void Initialize() {
			FullInfoCollection = null;
			
			MainWindow = null;
			TitleLabel = null;
			Background = null;
			DoneButton = null;
			GetButton = null;
			CurrentGameLabel = null;
			PrevGameButton = null;
			NextGameButton = null;
			GameListButton = null;
		}
	}
}
