/*
 * Builds a fixed 640 by 480 window of camera sliders and buttons inside a desktop collection named
 * "CamerasAlt". Bind asks the window manager for its desktop and calls CreateAltCameraCollection,
 * which calls CreateAltMainWindow, which calls AddAltControls to fill the window's first group.
 * Each step stores what it creates in a public field and clears that field before it starts, so a
 * failed step leaves it null. The event, data and update overrides do nothing, so the panel only
 * lays out controls and leaves their values and clicks to other code.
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
	public class AltCameraPanel : ScreenElement {
		/// <summary>
		/// Host taken from Screen.Host; it is refreshed whenever SetController runs and is not
		/// reset by Initialize.
		/// </summary>
		public AppGame AltScreen;
		/// <summary>
		/// Collection made by CreateAltCameraCollection; null until that succeeds.
		/// </summary>
		public WindowGroup AltCameraList;
		public Window AltMainWindow;
		/// <summary>
		/// The control fields below are cleared and refilled on every AddAltControls call; any that
		/// could not be added stay null.
		/// </summary>
		public Control AltBackPanel;
		public Control AltCameraLabel;
		public Slider XPosField;
		public Control CenterXPosButton;
		public Slider YPosField;
		public Control CenterYPosButton;
		public Slider ZoomField;
		public Slider AngleField;
		public Slider AltFovField;
		public Control AltFovDefaultButton;
		public Slider AltAspectField;
		public Control AltAspectDefaultButton;
		public Control ControlsButton;
		public Control AltRenderBackground;
		/// <summary>
		/// Initialize runs first so that every field starts null before SetController fills Screen
		/// and AltScreen; the closing check sets AltScreen from whatever Screen holds once the
		/// optional controller step is done.
		/// </summary>
		public AltCameraPanel (MessageWindowManager mmr, ScreenHost _iifo) : base (mmr, _iifo) {
			this.AltScreen = null;
			this.Initialize ();
			if (_iifo != null) {
				this.SetController (_iifo);
			}
			if (Screen != null) {
				this.AltScreen = Screen.Host;
			}
		}

		/// <summary>
		/// Same steps as the other constructor, using the base constructor that takes only the
		/// host.
		/// </summary>
		public AltCameraPanel (ScreenHost _iifo) : base (_iifo) {
			this.AltScreen = null;
			this.Initialize ();
			if (_iifo != null) {
				this.SetController (_iifo);
			}
			if (Screen != null) {
				this.AltScreen = Screen.Host;
			}
		}

		/// <summary>
		/// Hides the base method rather than overriding it, so these steps run only when the call
		/// is made through this type. The base call comes first, then Screen is taken from the host
		/// and AltScreen from Screen.
		/// </summary>
		public new void SetController (ScreenHost _info) {
			Log2.Assert ((_info != null && _info.GetScreen () != null), "Failed to find app layout");
			base.SetController (_info);
			Screen = _info.GetScreen ();
			this.AltScreen = Screen.Host;
		}

		/// <summary>
		/// Attaches this panel to the host and then asks it to enter the given screen with this
		/// panel, returning the host's answer.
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
		/// Succeeds exactly when a collection can be built on the manager's own desktop.
		/// </summary>
		public override bool Bind (MessageWindowManager _m) {
			if (_m == null) {
				Log2.Error ("No mwinp");
				return false;
			}
			if (CreateAltCameraCollection (_m, _m.GetDesktop ()) == null) {
				return false;
			}
			return true;
		}

		/// <summary>
		/// Clearing AltCameraList up front means that on any early return it stays null rather than
		/// pointing at an older collection.
		/// </summary>
		public WindowGroup CreateAltCameraCollection (MessageWindowManager _mwinp, CollectionManager _desktop) {
			AltCameraList = null;

			if (_mwinp == null) {
				Log2.Error ("No mwinp");
				return null;
			}
			CollectionManager dw;
			// A desktop passed in wins; only when it is null does the manager's default desktop
			// get used, and a null default ends the call.
			if (_desktop != null) {
				dw = _desktop;
			} else {
				dw = _mwinp.GetDesktop ();
				if (dw == null) {
					Log2.Error ("Could not get default desktop");
					return null;
				}
			}
			WindowGroup ncoll = dw.AddCollection ("CamerasAlt");
			if (ncoll != null) {
				bool mixed = false;
				ncoll.SetLayout (_mwinp.GetLayout ());

				// Either branch builds the main window once: the Desktop layout takes the first
				// branch and any other layout falls through to the second. The window's result is
				// not checked, so the collection is stored and returned even when the window could
				// not be added.
				if (_mwinp.GetLayout () == AppGame.Layout.Desktop) {
					CreateAltMainWindow (ncoll);
					mixed = true;
				}

				if (!mixed) {
					CreateAltMainWindow (ncoll);
					mixed = true;
				}
			} else {
				Log2.Error ("Could not create collection 'CamerasAlt'");
				return null;
			}
			AltCameraList = ncoll;
			return ncoll;
		}

		/// <summary>
		/// Adds the controls to the given window once, whatever the layout, and returns true
		/// whenever the window is non-null, whether or not every control was added.
		/// </summary>
		public bool ApplyLayout (AppGame.Layout w, Window _fr) {
			if (_fr == null) {
				Log2.ReportDoesNotExist (default (Log2.ModuleName));
				return false;
			}
			bool mixed = false;
			if (w == AppGame.Layout.Desktop) {
				AddAltControls (_fr);
				mixed = true;
			}

			if (!mixed) {
				AddAltControls (_fr);
				mixed = true;
			}
			return mixed;
		}
		/// <summary>
		/// The options give an unmovable window at the origin, 640 by 480, with no title bar, hide
		/// button or extra button.
		/// </summary>
		public Window CreateAltMainWindow (WindowGroup _nc) {
			AltMainWindow = null;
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
			// Sets the group to the Desktop layout before adding the window, replacing the layout
			// CreateAltCameraCollection copied from the manager.
			_nc.SetLayout (AppGame.Layout.Desktop);
			AltMainWindow = _nc.AddWindow ("MainWin", in cw_parms);
			if (AltMainWindow == null) {
				Log2.Error ("Could not add window");
				return null;
			}
			AltMainWindow.SetColour (1.0f, 1.0f, 1.0f, 1.0f);
			AltMainWindow.SetScale (1.0f, 1.0f);
			AltMainWindow.SetAlignment (TextRenderer.HorizontalAlignment.Left);
			AltMainWindow.SetScrollRange (0f, 0f);
			// A failure to add controls is logged but does not stop the window from being returned
			// and set up with this panel as its popup menu.
			if (!AddAltControls (AltMainWindow)) {
				Log2.Error ("Could not add buttons to window");
			}
			AltMainWindow.SetPopupMenu (this);
			return AltMainWindow;
		}
		/// <summary>
		/// Each control goes into the window's first group; when one cannot be added, b becomes
		/// false but the remaining controls are still attempted.
		/// </summary>
		public bool AddAltControls (Window _w) {
			AltBackPanel = null;
			AltCameraLabel = null;
			XPosField = null;
			CenterXPosButton = null;
			YPosField = null;
			CenterYPosButton = null;
			ZoomField = null;
			AngleField = null;
			AltFovField = null;
			AltFovDefaultButton = null;
			AltAspectField = null;
			AltAspectDefaultButton = null;
			ControlsButton = null;
			AltRenderBackground = null;
			if (_w == null) {
				Log2.Error ("No window");
				return false;
			}
			// Starts true and only ever moves to false, so one missing control is enough to fail
			// the whole call.
			bool b = true;
			AltBackPanel = _w.GetFirstGroup ().AddControl ("Bg", Control.ControlKind.Text2, "Back1", " ",
				15, 125, 300, 230);
			if (AltBackPanel != null) {
				AltBackPanel.SetFont ("Main");
				AltBackPanel.SetColour (1f, 1f, 1f, 0.7f);
				AltBackPanel.SetScale (1f, 1f);
				AltBackPanel.SetAlignment (TextRenderer.HorizontalAlignment.Center);
			} else {
				b = false;
			}
			AltCameraLabel = _w.GetFirstGroup ().AddControl ("CameraText", Control.ControlKind.Text2, "MWIN_TEXBUT_NONE",
				"Camera", 20, 130, 78, 20);
			if (AltCameraLabel != null) {
				AltCameraLabel.SetAutoFit (true);
				AltCameraLabel.SetFont ("Main");
				AltCameraLabel.SetColour (1f, 1f, 1f, 0.75f);
				AltCameraLabel.SetScale (1.3f, 1.42f);
				AltCameraLabel.SetAlignment (TextRenderer.HorizontalAlignment.Left);
				AltCameraLabel.SetTextKey ("Cameras_CameraText");
			} else {
				b = false;
			}
			// Taking the numbers as x, y, width and height, the slider runs from 25 to 245 and its
			// Center button starts 10 further right at 255, on the same row at 165.
			XPosField = _w.GetFirstGroup ().AddSlider ("XPos", "MWIN_TEXBUT_DEFAULT", "X Position",
				25, 165, 220, 25);
			if (XPosField != null) {
				XPosField.SetFont ("Main");
				XPosField.SetColour (1f, 1f, 1f, 0.7f);
				XPosField.SetScale (0.9f, 0.9f);
				XPosField.SetAlignment (TextRenderer.HorizontalAlignment.Center);
			} else {
				b = false;
			}
			CenterXPosButton = _w.GetFirstGroup ().AddControl ("CenterXPos", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Center",
				255, 165, 50, 25);
			if (CenterXPosButton != null) {
				CenterXPosButton.SetFont ("Main");
				CenterXPosButton.SetColour (1f, 1f, 1f, 0.7f);
				CenterXPosButton.SetScale (0.9f, 0.9f);
				CenterXPosButton.SetAlignment (TextRenderer.HorizontalAlignment.Center);
				CenterXPosButton.SetTextKey ("Cameras_CenterFromX");
			} else {
				b = false;
			}
			YPosField = _w.GetFirstGroup ().AddSlider ("YPos", "MWIN_TEXBUT_DEFAULT", "Y Postion",
				25, 200, 220, 25);
			if (YPosField != null) {
				YPosField.SetFont ("Main");
				YPosField.SetColour (1f, 1f, 1f, 0.7f);
				YPosField.SetScale (0.9f, 0.9f);
				YPosField.SetAlignment (TextRenderer.HorizontalAlignment.Center);
			} else {
				b = false;
			}
			CenterYPosButton = _w.GetFirstGroup ().AddControl ("CenterYPos", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Center",
				255, 200, 50, 25);
			if (CenterYPosButton != null) {
				CenterYPosButton.SetFont ("Main");
				CenterYPosButton.SetColour (1f, 1f, 1f, 0.7f);
				CenterYPosButton.SetScale (0.9f, 0.9f);
				CenterYPosButton.SetAlignment (TextRenderer.HorizontalAlignment.Center);
				CenterYPosButton.SetTextKey ("Cameras_CenterFromX");
			} else {
				b = false;
			}
			ZoomField = _w.GetFirstGroup ().AddSlider ("Zoom", "MWIN_TEXBUT_DEFAULT", "Zoom",
				25, 235, 280, 25);
			if (ZoomField != null) {
				ZoomField.SetFont ("Main");
				ZoomField.SetColour (1f, 1f, 1f, 0.7f);
				ZoomField.SetScale (0.9f, 0.9f);
				ZoomField.SetAlignment (TextRenderer.HorizontalAlignment.Center);
			} else {
				b = false;
			}
			AngleField = _w.GetFirstGroup ().AddSlider ("Angle", "MWIN_TEXBUT_DEFAULT", "Angle",
				25, 270, 280, 25);
			if (AngleField != null) {
				AngleField.SetFont ("Main");
				AngleField.SetColour (1f, 1f, 1f, 0.7f);
				AngleField.SetScale (0.9f, 0.9f);
				AngleField.SetAlignment (TextRenderer.HorizontalAlignment.Center);
			} else {
				b = false;
			}
			// The field of view and aspect rows, and their Default buttons, give their text an
			// alpha of 0.3 while everything else keeps 0.7.
			AltFovField = _w.GetFirstGroup ().AddSlider ("Fov", "MWIN_TEXBUT_DEFAULT", "Field of View",
				25, 370, 210, 25);
			if (AltFovField != null) {
				AltFovField.SetFont ("Main");
				AltFovField.SetColour (1f, 1f, 1f, 0.7f);
				AltFovField.SetScale (0.9f, 0.9f);
				AltFovField.SetAlignment (TextRenderer.HorizontalAlignment.Center);
				AltFovField.SetTextKey ("Cameras_Fov");
				AltFovField.SetTextColour (1f, 1f, 1f, 0.3f);
			} else {
				b = false;
			}
			AltFovDefaultButton = _w.GetFirstGroup ().AddControl ("FovDefault", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Default",
				240, 370, 50, 25);
			if (AltFovDefaultButton != null) {
				AltFovDefaultButton.SetFont ("Main");
				AltFovDefaultButton.SetColour (1f, 1f, 1f, 0.7f);
				AltFovDefaultButton.SetScale (0.9f, 0.9f);
				AltFovDefaultButton.SetAlignment (TextRenderer.HorizontalAlignment.Center);
				AltFovDefaultButton.SetTextColour (1f, 1f, 1f, 0.3f);
			} else {
				b = false;
			}
			AltAspectField = _w.GetFirstGroup ().AddSlider ("Aspect", "MWIN_TEXBUT_DEFAULT", "Aspect",
				25, 400, 210, 25);
			if (AltAspectField != null) {
				AltAspectField.SetFont ("Main");
				AltAspectField.SetColour (1f, 1f, 1f, 0.7f);
				AltAspectField.SetScale (0.9f, 0.9f);
				AltAspectField.SetAlignment (TextRenderer.HorizontalAlignment.Center);
				AltAspectField.SetTextKey ("Cameras_Aspect");
				AltAspectField.SetTextColour (1f, 1f, 1f, 0.3f);
			} else {
				b = false;
			}
			AltAspectDefaultButton = _w.GetFirstGroup ().AddControl ("AspectDefault", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Default",
				240, 400, 50, 25);
			if (AltAspectDefaultButton != null) {
				AltAspectDefaultButton.SetFont ("Main");
				AltAspectDefaultButton.SetColour (1f, 1f, 1f, 0.7f);
				AltAspectDefaultButton.SetScale (0.9f, 0.9f);
				AltAspectDefaultButton.SetAlignment (TextRenderer.HorizontalAlignment.Center);
				AltAspectDefaultButton.SetTextColour (1f, 1f, 1f, 0.3f);
			} else {
				b = false;
			}
			ControlsButton = _w.GetFirstGroup ().AddControl ("Controls", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Controls",
				112, 320, 106, 25);
			if (ControlsButton != null) {
				ControlsButton.SetFont ("Main");
				ControlsButton.SetColour (1f, 1f, 1f, 0.7f);
				ControlsButton.SetScale (0.9f, 0.9f);
				ControlsButton.SetAlignment (TextRenderer.HorizontalAlignment.Center);
			} else {
				b = false;
			}
			// Right-hand panel beside the controls, reaching x 620 within the 640-wide window.
			AltRenderBackground = _w.GetFirstGroup ().AddControl ("RenderBg", Control.ControlKind.Text2, "Back3", "",
				330, 150, 290, 180);
			if (AltRenderBackground != null) {
				AltRenderBackground.SetFont ("Main");
				AltRenderBackground.SetColour (1f, 1f, 1f, 0.7f);
				AltRenderBackground.SetScale (1f, 1f);
				AltRenderBackground.SetAlignment (TextRenderer.HorizontalAlignment.Center);
			} else {
				b = false;
			}

			// Controls that were added before a failure stay in the window and in their fields.
			if (!b) {
				Log2.Error ("Could not add button(s) to window");
				return false;
			}
			return true;
		}

		/// <summary>
		/// Nulls every control field together with the collection and window, but leaves AltScreen
		/// alone.
		/// </summary>
		public override void Initialize () {
			AltCameraList = null;
			AltMainWindow = null;
			AltBackPanel = null;
			AltCameraLabel = null;
			XPosField = null;
			CenterXPosButton = null;
			YPosField = null;
			CenterYPosButton = null;
			ZoomField = null;
			AngleField = null;
			AltFovField = null;
			AltFovDefaultButton = null;
			AltAspectField = null;
			AltAspectDefaultButton = null;
			ControlsButton = null;
			AltRenderBackground = null;
		}
	}
}
