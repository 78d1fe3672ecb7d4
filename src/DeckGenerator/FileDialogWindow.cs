/*
 * Builds a fixed-size file-chooser window inside a "GetFile" window collection: a frame, title,
 * drive list, file list, directory label, preview panel, and OK and Cancel buttons. Construction
 * only clears the widget references and attaches the element to a ScreenHost. The widgets appear
 * when Bind, or a direct CreateFileCollection call, adds the collection, whose CreateWindow adds
 * the window and CreateControls fills it. Each created widget is kept in a public field, and any
 * widget that could not be added stays null.
 */
using System.Collections.Generic;
using Hud;
using Core;
using App;

namespace DeckGenerator
{
	/// <summary>
	/// Get file window.
	/// </summary>
	public class FileDialogWindow : ScreenElement
	{
		public AppGame Context;
		public WindowGroup FileCollection;
		public Window FileWindow;
		public ActionButton FrameControl;
		public Control TitleLabel;
		public Control DrivesList;
		public Control FilesList;
		public Control OkButton;
		public Control DirectoryLabel;
		public Control PreviewPanel;
		public Control CancelButton;

		public FileDialogWindow(MessageWindowManager manager, ScreenHost host) : base(manager, host)
		{
			this.Context = null;
			// Clearing the widget fields before SetController means no window exists until Bind is
			// called.
			this.Initialize();
			if (host != null)
			{
				this.SetController(host);
			}

			// With a host, this re-reads the Screen that SetController just set. With a null host,
			// Context comes from any Screen already set; otherwise it stays null.
			if (Screen != null)
			{
				this.Context = Screen.Host;
			}
		}

		public FileDialogWindow(ScreenHost host) : base(host)
		{
			this.Context = null;
			this.Initialize();
			if (host != null)
			{
				this.SetController(host);
			}

			if (Screen != null)
			{
				this.Context = Screen.Host;
			}
		}

		public void SetController(ScreenHost host)
		{
			// Both the host and its screen must exist. Context is taken from that screen's Host,
			// so it always follows the most recent controller.
			Log2.Assert(host != null && host.GetScreen() != null, "");
			base.SetController(host);
			this.Screen = host.GetScreen();
			this.Context = this.Screen.Host;
		}

		public bool TryBind(ScreenHost host, ScreenId id)
		{
			Log2.Assert(host != null, "");
			this.SetController(host);
			// The result is whatever TryEnter returns; the controller stays attached even when
			// entering fails.
			return host.TryEnter(id, this);
		}

		public override void ApplyData(object data)
		{
		}

		public override void Update()
		{
		}

		public override void HandleEvent(ScreenView view)
		{
		}

		public override bool Dispatch(Control control, Control.ControlEvent controlEvent)
		{
			return false;
		}

		public override bool Bind(MessageWindowManager manager)
		{
			if (manager == null)
			{
				Log2.Error("No mwinp");
				return false;
			}

			// The manager's desktop is passed as the target. Success means only that the
			// collection was created; widget failures inside it are just logged.
			if (this.CreateFileCollection(manager, manager.GetDesktop()) == null)
			{
				return false;
			}

			return true;
		}

		public WindowGroup CreateFileCollection(MessageWindowManager manager, CollectionManager collections)
		{
			// FileCollection is cleared first and set only at the end, so a failed call leaves it
			// null.
			this.FileCollection = null;
			if (manager == null)
			{
				Log2.Error("No mwinp");
				return null;
			}

			CollectionManager target;
			// A null collections argument falls back to the manager's desktop, and a missing
			// desktop fails the call.
			if (collections != null)
			{
				target = collections;
			}
			else
			{
				target = manager.GetDesktop();
				if (target == null)
				{
					Log2.Error("Could not get default desktop");
					return null;
				}
			}

			WindowGroup group = target.AddCollection("GetFile");
			if (group != null)
			{
				bool created = false;
				group.SetLayout(manager.GetLayout());
				// Whatever layout the manager reports, CreateWindow runs exactly once: the Desktop
				// branch sets created, which skips the second call.
				if (manager.GetLayout() == AppGame.Layout.Desktop)
				{
					this.CreateWindow(group);
					created = true;
				}
				if (!created)
				{
					this.CreateWindow(group);
					created = true;
				}
			}
			else
			{
				Log2.Error("Could not create collection 'GetFile'");
				return null;
			}

			this.FileCollection = group;
			return group;
		}

		public bool SetupLayout(AppGame.Layout layout, Window window)
		{
			if (window == null)
			{
				Log2.ReportDoesNotExist(null);
				return false;
			}

			// Any non-null window yields true; the result of CreateControls is not passed on.
			bool created = false;
			if (layout == AppGame.Layout.Desktop)
			{
				this.CreateControls(window);
				created = true;
			}
			if (!created)
			{
				this.CreateControls(window);
				created = true;
			}

			return created;
		}

		public Window CreateWindow(WindowGroup group)
		{
			this.FileWindow = null;
			
			// A 640 by 480 window at 0,0 with no title bar, buttons or dragging. The widget
			// coordinates in CreateControls are laid out for this size.
			Window.WindowOptions options = new Window.WindowOptions
			{
				Placement = Window.WindowPlacement.Default,
				X = 0f,
				Y = 0f,
				Width = 640f,
				Height = 480f,
				DragMode = Window.DragMode.None,
				HasTitleBar = false,
				HasHideButton = false,
				HasExtraButton = false,
				BackgroundTexture = "MWIN_TEXBUT_NONE",
				Title = null,
				TitleKey = null,
				BorderTexture = "MWIN_TEXBUT_NONE",

				Font = "MWIN_FONT_DEFAULT",
				HideTexture = null,
				ExtraTexture = null,
				ExtraButtonText = null,
				HideButtonText = null,
				HideButtonToken = null,
				ExtraButtonToken = null
			};

			// This sets the group to Desktop, replacing the manager layout that
			// CreateFileCollection applied just before.
			group.SetLayout(AppGame.Layout.Desktop);
			this.FileWindow = group.AddWindow("GetFile", options);
			if (this.FileWindow == null)
			{
				Log2.Error("Could not add window");
				return null;
			}

			this.FileWindow.SetColour(1f, 1f, 1f, 1f);
			this.FileWindow.SetScale(1f, 1f);
			this.FileWindow.SetAlignment(TextRenderer.HorizontalAlignment.Left);
			this.FileWindow.SetScrollRange(0f, 0f);
			// A widget failure is logged, but the window is still stored and returned.
			if (!this.CreateControls(this.FileWindow))
			{
				Log2.Error("Could not add buttons to window");
			}

			this.FileWindow.SetPopupMenu(this);
			return this.FileWindow;
		}

		public bool CreateControls(Window window)
		{
			// Every widget field is reset first. After a partial failure, the fields of missing
			// widgets are then null rather than left over from an earlier window.
			this.FrameControl = null;
			this.TitleLabel = null;
			this.DrivesList = null;
			this.FilesList = null;
			this.OkButton = null;
			this.DirectoryLabel = null;
			this.PreviewPanel = null;
			this.CancelButton = null;
			if (window == null)
			{
				Log2.Error("No window");
				return false;
			}

			// allAdded turns false on any missing widget, but the remaining widgets are still
			// added.
			bool allAdded = true;
			// The frame spans x 40..600 and y 30..450. That leaves 40-pixel side margins and
			// 30-pixel top and bottom margins in the 640 by 480 window.
			this.FrameControl = window.GetFirstGroup().AddFrameButton("Frame1", "MWIN_TEXBUT_DEFAULT", "", 40f, 30f, 560f, 420f);
			if (this.FrameControl != null)
			{
				this.FrameControl.SetFont("Main");
				this.FrameControl.SetColour(1f, 1f, 1f, 0.7f);
				this.FrameControl.SetScale(1f, 1f);
				this.FrameControl.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
			{
				allAdded = false;
			}
			
			this.TitleLabel = window.GetFirstGroup().AddControl("Title", Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Choose File", 170f, 40f, 300f, 20f);
			
			if (this.TitleLabel != null)
			{
				this.TitleLabel.SetAutoFit(true);
				this.TitleLabel.SetFont("Main");
				this.TitleLabel.SetColour(1f, 1f, 1f, 0.75f);
				this.TitleLabel.SetScale(1.3f, 1.42f);
				this.TitleLabel.SetAlignment(TextRenderer.HorizontalAlignment.Center);
				this.TitleLabel.SetTextKey("GetFile_Title");
			}
			else
			{
				allAdded = false;
			}
			
			// The drive list spans x 55..140 and the file list 145..450, with a 5-pixel gap
			// between them. The preview sits at 460..585, inside the frame's right edge at 600.
			this.DrivesList = window.GetFirstGroup().AddControl("Drives", Control.ControlKind.List, "MWIN_TEXBUT_DEFAULT", "", 55f, 105f, 85f, 295f);
			if (this.DrivesList != null)
			{
				this.DrivesList.SetFont("Main");
				this.DrivesList.SetColour(1f, 1f, 1f, 0.7f);
				this.DrivesList.SetScale(1f, 1f);
				this.DrivesList.SetAlignment(TextRenderer.HorizontalAlignment.Left);
			}
			else
			{
				allAdded = false;
			}
			this.FilesList = window.GetFirstGroup().AddControl("Files", Control.ControlKind.List, "MWIN_TEXBUT_DEFAULT", "", 145f, 105f, 305f, 295f);
			if (this.FilesList != null)
			{
				this.FilesList.SetFont("Main");
				this.FilesList.SetColour(1f, 1f, 1f, 0.7f);
				this.FilesList.SetScale(1f, 1f);
				this.FilesList.SetAlignment(TextRenderer.HorizontalAlignment.Left);
			}
			else
			{
				allAdded = false;
			}
			// OK spans x 235..305 and Cancel 335..405, so the 30-pixel gap between them is centred
			// on x 320, the window's middle. The title at 170..470 is centred the same way.
			this.OkButton = window.GetFirstGroup().AddControl("Ok", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "OK", 235f, 410f, 70f, 25f);
			if (this.OkButton != null)
			{
				this.OkButton.SetFont("Main");
				this.OkButton.SetColour(1f, 1f, 1f, 0.7f);
				this.OkButton.SetScale(1f, 1f);
				this.OkButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
				this.OkButton.SetTextKey("Common_ButtonOk");
			}
			else
			{
				allAdded = false;
			}
			this.DirectoryLabel = window.GetFirstGroup().AddControl("Dir", Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "unset", 55f, 75f, 400f, 25f);
			if (this.DirectoryLabel != null)
			{
				this.DirectoryLabel.SetFont("Main");
				this.DirectoryLabel.SetColour(1f, 1f, 1f, 0.7f);
				this.DirectoryLabel.SetScale(1f, 1f);
				this.DirectoryLabel.SetAlignment(TextRenderer.HorizontalAlignment.Left);
			}
			else
			{
				allAdded = false;
			}
			
			this.PreviewPanel = window.GetFirstGroup().AddControl("Preview", Control.ControlKind.Text2, "Black", "", 460f, 170f, 125f, 140f);
			if (this.PreviewPanel != null)
			{
				this.PreviewPanel.SetFont("Main");
				this.PreviewPanel.SetColour(1f, 1f, 1f, 0.7f);
				this.PreviewPanel.SetScale(1f, 1f);
				this.PreviewPanel.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
			{
				allAdded = false;
			}

			this.CancelButton = window.GetFirstGroup().AddControl("Cancel", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Cancel", 335f, 410f, 70f, 25f);
			if (this.CancelButton != null)
			{
				this.CancelButton.SetFont("Main");
				this.CancelButton.SetColour(1f, 1f, 1f, 0.7f);
				this.CancelButton.SetScale(1f, 1f);
				this.CancelButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
				this.CancelButton.SetTextKey("Popup_Cancel");
			}
			else
			{
				allAdded = false;
			}
			
			// The call fails if any widget is missing, but the widgets that were added stay in the
			// window.
			if (!allAdded)
			{
				Log2.Error("Could not add button(s) to window");
				return false;
			}
			
			return true;
		}

		public override void Initialize()
		{
			// The constructors call this before attaching a host, so a new dialog holds no
			// collection, window or widget references.
			this.FileCollection = null;
			this.FileWindow = null;
			this.FrameControl = null;
			this.TitleLabel = null;
			this.DrivesList = null;
			this.FilesList = null;
			this.OkButton = null;
			this.DirectoryLabel = null;
			this.PreviewPanel = null;
			this.CancelButton = null;
		}
	}
}
