/*
 * Builds a fixed 640 by 480 window of camera controls inside a desktop collection named "Cameras".
 * Bind takes the window manager's desktop and calls CreateCameraCollection, which calls
 * CreateMainWindow, which calls AddControls to add a text field, sliders and buttons to the
 * window's first group. Each step clears the public field it fills before starting, so a failed
 * step leaves that field null. The data, update, event and dispatch overrides do nothing, so other
 * code has to read and react to the controls held in the fields.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

using Core;
using App;

namespace DeckGenerator {
	public class CameraPanel : ScreenElement {
		/// <summary>
		/// Host taken from Screen.Host by SetController; Initialize leaves it untouched.
		/// </summary>
		public AppGame Screen2;
		/// <summary>
		/// Collection made by CreateCameraCollection, or null if that has not succeeded.
		/// </summary>
		public WindowGroup CameraList;
		public Window MainWindow;
		/// <summary>
		/// The control fields from here down are reset and refilled on every AddControls call; a
		/// control that could not be added stays null.
		/// </summary>
		public Control BackPanel;
		public Control CameraLabel;
		public Control CurrentText;
		public Control RestoreButton;
		public Slider FromXField;
		public Control CenterFromXButton;
		public Slider FromYField;
		public Slider FromZField;
		public Slider SideField;
		public Control CenterSideButton;
		public Slider DistanceField;
		public Slider HeightField;
		public Slider FovField;
		public Control FovDefaultButton;
		public Slider AspectField;
		public Control AspectDefaultButton;
		public Control RenderBackground;
		/// <summary>
		/// Fields are cleared by Initialize before SetController assigns Screen and Screen2; the
		/// last check copies Screen.Host whenever Screen is non-null after the optional controller
		/// step.
		/// </summary>
		public CameraPanel (MessageWindowManager mmr, ScreenHost _iifo) : base (mmr, _iifo) {
			this.Screen2 = null;
			this.Initialize ();
			if (_iifo != null) {
				this.SetController (_iifo);
			}
			if (Screen != null) {
				this.Screen2 = Screen.Host;
			}
		}

		/// <summary>
		/// Same steps as the other constructor, built on the base constructor that takes only the
		/// host.
		/// </summary>
		public CameraPanel (ScreenHost _iifo) : base (_iifo) {
			this.Screen2 = null;
			this.Initialize ();
			if (_iifo != null) {
				this.SetController (_iifo);
			}
			if (Screen != null) {
				this.Screen2 = Screen.Host;
			}
		}

		/// <summary>
		/// Hides the base method with new, so callers holding a base reference skip these steps.
		/// After the base call it sets Screen from the host and Screen2 from Screen.Host.
		/// </summary>
		public new void SetController (ScreenHost _info) {
			Log2.Assert ((_info != null && _info.GetScreen () != null), "Failed to find app layout");
			base.SetController (_info);
			Screen = _info.GetScreen ();
			this.Screen2 = Screen.Host;
		}

		/// <summary>
		/// Attaches this panel to the host, then returns whatever the host reports when asked to
		/// enter the given screen with this panel.
		/// </summary>
		public bool BindAndExecute (ScreenHost _m, ScreenId _vid) {
			Log2.Assert (_m != null, "Failed to find caller");
			this.SetController (_m);
			return _m.TryEnter (_vid, this);
		}

		public override void ApplyData (Object _passThisBack) {

		}

		public override void Update () {

		}

		public override void HandleEvent (ScreenView _m) {

		}

		/// <summary>
		/// Returns false for every control and event.
		/// </summary>
		public override bool Dispatch (Control _control, Control.ControlEvent _incoming) {
			return false;
		}

		/// <summary>
		/// True exactly when a collection could be built on the manager's own desktop.
		/// </summary>
		public override bool Bind (MessageWindowManager _m) {
			if (_m == null) {
				Log2.Error ("No mwinp");
				return false;
			}
			if (CreateCameraCollection (_m, _m.GetDesktop ()) == null) {
				return false;
			}
			return true;
		}

		/// <summary>
		/// CameraList is cleared first so that each early return leaves it null instead of holding
		/// an earlier collection.
		/// </summary>
		public WindowGroup CreateCameraCollection (MessageWindowManager _mwinp, CollectionManager _desktop) {
			CameraList = null;

			if (_mwinp == null) {
				Log2.Error ("No mwinp");
				return null;
			}
			CollectionManager dw;
			// A non-null desktop argument is used as given; otherwise the manager's default
			// desktop is fetched, and if that is null too the call fails.
			if (_desktop != null) {
				dw = _desktop;
			} else {
				dw = _mwinp.GetDesktop ();
				if (dw == null) {
					Log2.Error ("Could not get default desktop");
					return null;
				}
			}
			WindowGroup ncoll = dw.AddCollection ("Cameras");
			if (ncoll != null) {
				bool mixed = false;
				ncoll.SetLayout (_mwinp.GetLayout ());

				// The main window is created exactly once: the Desktop layout takes the first
				// branch and every other layout takes the second. Its result is not checked, so
				// CameraList is set even if the window could not be built.
				if (_mwinp.GetLayout () == AppGame.Layout.Desktop) {
					CreateMainWindow (ncoll);
					mixed = true;
				}

				if (!mixed) {
					CreateMainWindow (ncoll);
					mixed = true;
				}
			} else {
				Log2.Error ("Could not create collection 'Cameras'");
				return null;
			}
			CameraList = ncoll;
			return ncoll;
		}

		/// <summary>
		/// Adds controls once for any layout and returns true whenever the window is non-null,
		/// regardless of what AddControls reports.
		/// </summary>
		public bool ApplyLayout (AppGame.Layout w, Window _fr) {
			if (_fr == null) {
				Log2.ReportDoesNotExist (default (Log2.ModuleName));
				return false;
			}
			bool mixed = false;
			if (w == AppGame.Layout.Desktop) {
				AddControls (_fr);
				mixed = true;
			}

			if (!mixed) {
				AddControls (_fr);
				mixed = true;
			}
			return mixed;
		}
		/// <summary>
		/// The options ask for an undraggable 640 by 480 window at the origin with no title bar and
		/// no hide or extra button.
		/// </summary>
		public Window CreateMainWindow (WindowGroup _nc) {
			MainWindow = null;
			Window.WindowOptions cw_parms = new Window.WindowOptions () {
				Placement = Window.WindowPlacement.Default,
				X = 0f,
				Y = 0f,
				Width = 640f,
				Height = 480f,
				DragMode = Window.DragMode.None,
				HasTitleBar = false,
				HasExtraButton = false,

				HasHideButton = false,
				BackgroundTexture = "MWIN_TEXBUT_NONE",
				HideTexture = null,
				ExtraTexture = null,

				BorderTexture = "MWIN_TEXBUT_NONE",
				Font = "MWIN_FONT_DEFAULT",
				Title = null,
				HideButtonText = null,
				ExtraButtonText = null,
				TitleKey = null,
				HideButtonToken = null,
				ExtraButtonToken = null
			};
			// Set before the window is added, replacing the layout the collection was given from
			// the manager.
			_nc.SetLayout (AppGame.Layout.Desktop);
			MainWindow = _nc.AddWindow ("MainWin", in cw_parms);
			if (MainWindow == null) {
				Log2.Error ("Could not add window");
				return null;
			}
			MainWindow.SetColour (1.0f, 1.0f, 1.0f, 1.0f);
			MainWindow.SetScale (1.0f, 1.0f);
			MainWindow.SetAlignment (TextRenderer.HorizontalAlignment.Left);
			MainWindow.SetScrollRange (0f, 0f);
			// A failure here is only logged; the window is still given this panel as its popup
			// menu and returned.
			if (!AddControls (MainWindow)) {
				Log2.Error ("Could not add buttons to window");
			}
			MainWindow.SetPopupMenu (this);
			return MainWindow;
		}
		/// <summary>
		/// All controls go into the window's first group; when one cannot be added, b turns false
		/// and the rest are still attempted.
		/// </summary>
		public bool AddControls (Window _w) {
			BackPanel = null;
			CameraLabel = null;
			CurrentText = null;
			RestoreButton = null;
			FromXField = null;
			CenterFromXButton = null;
			FromYField = null;
			FromZField = null;
			SideField = null;
			CenterSideButton = null;
			DistanceField = null;
			HeightField = null;
			FovField = null;
			FovDefaultButton = null;
			AspectField = null;
			AspectDefaultButton = null;
			RenderBackground = null;
			if (_w == null) {
				Log2.Error ("No window");
				return false;
			}
			// Only ever changes from true to false, so any single missing control makes the call
			// return false.
			bool b = true;
			BackPanel = _w.GetFirstGroup ().AddControl ("Bg", Control.ControlKind.Text2, "Back1", " ",
				15, 105, 300, 305);
			if (BackPanel != null) {
				BackPanel.SetFont ("Main");
				BackPanel.SetColour (1f, 1f, 1f, 0.7f);
				BackPanel.SetScale (1f, 1f);
				BackPanel.SetAlignment (TextRenderer.HorizontalAlignment.Center);
			} else {
				b = false;
			}
			CameraLabel = _w.GetFirstGroup ().AddControl ("CameraText", Control.ControlKind.Text2, "MWIN_TEXBUT_NONE",
				"Camera", 20, 110, 78, 20);
			if (CameraLabel != null) {
				CameraLabel.SetAutoFit (true);
				CameraLabel.SetFont ("Main");
				CameraLabel.SetColour (1f, 1f, 1f, 0.75f);
				CameraLabel.SetScale (1.3f, 1.42f);
				CameraLabel.SetAlignment (TextRenderer.HorizontalAlignment.Left);
				CameraLabel.SetTextKey ("Cameras_CameraText");
			} else {
				b = false;
			}
			// The Input2 control, unlike the labels and buttons, starts with empty text.
			CurrentText = _w.GetFirstGroup ().AddControl ("Current", Control.ControlKind.Input2, "MWIN_TEXBUT_DEFAULT", "",
				25, 140, 280, 25);
			if (CurrentText != null) {
				CurrentText.SetFont ("Main");
				CurrentText.SetColour (1f, 1f, 1f, 0.7f);
				CurrentText.SetScale (1f, 1f);
				CurrentText.SetAlignment (TextRenderer.HorizontalAlignment.Center);
			} else {
				b = false;
			}
			// Sits on the label's row, its 25 height matching the other buttons, and starts at 240
			// like the other right-hand buttons.
			RestoreButton = _w.GetFirstGroup ().AddControl ("Restore", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Default",
				240, 110, 65, 25);
			if (RestoreButton != null) {
				RestoreButton.SetFont ("Main");
				RestoreButton.SetColour (1f, 1f, 1f, 0.7f);
				RestoreButton.SetScale (0.9f, 0.9f);
				RestoreButton.SetAlignment (TextRenderer.HorizontalAlignment.Center);
				RestoreButton.SetTextKey ("Cameras_Restore");
			} else {
				b = false;
			}
			// Reading the numbers as x, y, width and height, each slider spans 25 to 235 and its
			// button starts at 240 with width 65, ending at 305 inside the back panel's 15 to 315.
			FromXField = _w.GetFirstGroup ().AddSlider ("FromX", "MWIN_TEXBUT_DEFAULT", "Look From X",
				25, 185, 210, 25);
			if (FromXField != null) {
				FromXField.SetFont ("Main");
				FromXField.SetColour (1f, 1f, 1f, 0.7f);
				FromXField.SetScale (0.9f, 0.9f);
				FromXField.SetAlignment (TextRenderer.HorizontalAlignment.Center);
				FromXField.SetTextKey ("Cameras_FromX");
			} else {
				b = false;
			}
			CenterFromXButton = _w.GetFirstGroup ().AddControl ("CenterFromX", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Center",
				240, 185, 65, 25);
			if (CenterFromXButton != null) {
				CenterFromXButton.SetFont ("Main");
				CenterFromXButton.SetColour (1f, 1f, 1f, 0.7f);
				CenterFromXButton.SetScale (0.9f, 0.9f);
				CenterFromXButton.SetAlignment (TextRenderer.HorizontalAlignment.Center);
				CenterFromXButton.SetTextKey ("Cameras_CenterFromX");
			} else {
				b = false;
			}
			FromYField = _w.GetFirstGroup ().AddSlider ("FromY", "MWIN_TEXBUT_DEFAULT", "Look From Y",
				25, 215, 210, 25);
			if (FromYField != null) {
				FromYField.SetFont ("Main");
				FromYField.SetColour (1f, 1f, 1f, 0.7f);
				FromYField.SetScale (0.9f, 0.9f);
				FromYField.SetAlignment (TextRenderer.HorizontalAlignment.Center);
				FromYField.SetTextKey ("Cameras_FromY");
			} else {
				b = false;
			}
			FromZField = _w.GetFirstGroup ().AddSlider ("FromZ", "MWIN_TEXBUT_DEFAULT", "Look From Z",
				25, 245, 210, 25);
			if (FromZField != null) {
				FromZField.SetFont ("Main");
				FromZField.SetColour (1f, 1f, 1f, 0.7f);
				FromZField.SetScale (0.9f, 0.9f);
				FromZField.SetAlignment (TextRenderer.HorizontalAlignment.Center);
				FromZField.SetTextKey ("Cameras_FromZ");
			} else {
				b = false;
			}
			// Unlike the other rows, this slider and its Center button use fractional positions at
			// y 0, a scale of 1 and no text key.
			SideField = _w.GetFirstGroup ().AddSlider ("Side", "MWIN_TEXBUT_DEFAULT", "Side",
				318.45f, 0f, 91.51f, 25f);
			if (SideField != null) {
				SideField.SetFont ("Main");
				SideField.SetColour (1f, 1f, 1f, 0.7f);
				SideField.SetScale (1f, 1f);
				SideField.SetAlignment (TextRenderer.HorizontalAlignment.Center);
			} else {
				b = false;
			}
			CenterSideButton = _w.GetFirstGroup ().AddControl ("CenterSide", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Center",
				412.41f, 0F, 40.99f, 25f);
			if (CenterSideButton != null) {
				CenterSideButton.SetFont ("Main");
				CenterSideButton.SetColour (1f, 1f, 1f, 0.7f);
				CenterSideButton.SetScale (1f, 1f);
				CenterSideButton.SetAlignment (TextRenderer.HorizontalAlignment.Center);
			} else {
				b = false;
			}
			// Rows below step 30 apart from 185, except for a 35 gap from 245 to 280; the last row
			// at 375 ends at 400, inside the back panel, which runs from 105 to 410.
			DistanceField = _w.GetFirstGroup ().AddSlider ("Distance", "MWIN_TEXBUT_DEFAULT", "Distance",
				25, 280, 210, 25);
			if (DistanceField != null) {
				DistanceField.SetFont ("Main");
				DistanceField.SetColour (1f, 1f, 1f, 0.7f);
				DistanceField.SetScale (0.9f, 0.9f);
				DistanceField.SetAlignment (TextRenderer.HorizontalAlignment.Center);
				DistanceField.SetTextKey ("Cameras_Distance");
			} else {
				b = false;
			}
			HeightField = _w.GetFirstGroup ().AddSlider ("Height", "MWIN_TEXBUT_DEFAULT", "Height",
				25, 310, 210, 25);
			if (HeightField != null) {
				HeightField.SetFont ("Main");
				HeightField.SetColour (1f, 1f, 1f, 0.7f);
				HeightField.SetScale (0.9f, 0.9f);
				HeightField.SetAlignment (TextRenderer.HorizontalAlignment.Center);
				HeightField.SetTextKey ("Cameras_Height");
			} else {
				b = false;
			}
			FovField = _w.GetFirstGroup ().AddSlider ("Fov", "MWIN_TEXBUT_DEFAULT", "Field of View",
				25, 345, 210, 25);
			if (FovField != null) {
				FovField.SetFont ("Main");
				FovField.SetColour (1f, 1f, 1f, 0.7f);
				FovField.SetScale (0.9f, 0.9f);
				FovField.SetAlignment (TextRenderer.HorizontalAlignment.Center);
				FovField.SetTextKey ("Cameras_Fov");
			} else {
				b = false;
			}
			FovDefaultButton = _w.GetFirstGroup ().AddControl ("FovDefault", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Default",
				240, 345, 65, 25);
			if (FovDefaultButton != null) {
				FovDefaultButton.SetFont ("Main");
				FovDefaultButton.SetColour (1f, 1f, 1f, 0.7f);
				FovDefaultButton.SetScale (0.9f, 0.9f);
				FovDefaultButton.SetAlignment (TextRenderer.HorizontalAlignment.Center);
				FovDefaultButton.SetTextKey ("Cameras_FovDefault");
			} else {
				b = false;
			}
			AspectField = _w.GetFirstGroup ().AddSlider ("Aspect", "MWIN_TEXBUT_DEFAULT", "Aspect",
				25, 375, 210, 25);
			if (AspectField != null) {
				AspectField.SetFont ("Main");
				AspectField.SetColour (1f, 1f, 1f, 0.7f);
				AspectField.SetScale (0.9f, 0.9f);
				AspectField.SetAlignment (TextRenderer.HorizontalAlignment.Center);
				AspectField.SetTextKey ("Cameras_Aspect");
			} else {
				b = false;
			}
			AspectDefaultButton = _w.GetFirstGroup ().AddControl ("AspectDefault", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Default",
				240, 375, 65, 25);
			if (AspectDefaultButton != null) {
				AspectDefaultButton.SetFont ("Main");
				AspectDefaultButton.SetColour (1f, 1f, 1f, 0.7f);
				AspectDefaultButton.SetScale (0.9f, 0.9f);
				AspectDefaultButton.SetAlignment (TextRenderer.HorizontalAlignment.Center);
				AspectDefaultButton.SetTextKey ("Cameras_AspectDefault");
			} else {
				b = false;
			}
			// Right-hand panel from x 330 to 620 and y 105 to 375, level with the top of the back
			// panel.
			RenderBackground = _w.GetFirstGroup ().AddControl ("RenderBg", Control.ControlKind.Text2, "Back3", "",
				330, 105, 290, 270);
			if (RenderBackground != null) {
				RenderBackground.SetFont ("Main");
				RenderBackground.SetColour (1f, 1f, 1f, 0.7f);
				RenderBackground.SetScale (1f, 1f);
				RenderBackground.SetAlignment (TextRenderer.HorizontalAlignment.Center);
			} else {
				b = false;
			}

			// Controls added before a failure remain in the window and in their fields.
			if (!b) {
				Log2.Error ("Could not add button(s) to window");
				return false;
			}
			return true;
		}

		/// <summary>
		/// Clears every control field along with the collection and window, while Screen2 keeps its
		/// value.
		/// </summary>
		public override void Initialize () {
			CameraList = null;
			MainWindow = null;
			BackPanel = null;
			CameraLabel = null;
			CurrentText = null;
			RestoreButton = null;
			FromXField = null;
			CenterFromXButton = null;
			FromYField = null;
			FromZField = null;
			SideField = null;
			CenterSideButton = null;
			DistanceField = null;
			HeightField = null;
			FovField = null;
			FovDefaultButton = null;
			AspectField = null;
			AspectDefaultButton = null;
			RenderBackground = null;
		}
	}
}
