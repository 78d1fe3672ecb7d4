/*
 * Runs one file-picker session at a time on top of a message window manager. OpenFile opens the
 * manager if it is closed, builds a window collection through CollectionHandler, wires a
 * FileDialog to that collection's controls and turns off the manager's input while the dialog is
 * shown. The dialog reports user actions to a static handler, which hands them to the controller
 * instance and on to the caller's callback. After Cancel or Accept, Close restores the saved input
 * state and drops the dialog.
 */
namespace App.Friends
{
	public class FileDialogController
	{
		#region Delegates
		public delegate void CompletionCallback(FileDialog sender, FileDialog.DialogAction reason);
		#endregion
		private App.AppGame coreRef = null;
		private Core.MessageWindowManager inpRef = null;
		/// <summary>
		/// True only when OpenFile opened the manager itself, so ReleaseWindows closes only a
		/// manager this controller opened.
		/// </summary>
		private bool inpClean = false;
		private bool usingFiles = false;
		private FileDialog gfile = null;
		private Core.WindowGroup fileCol = null;
		/// <summary>
		/// Saved input state: -1 means nothing is saved, 0 means input was off and 1 means it was
		/// on. Close restores it only when the value is 0 or 1.
		/// </summary>
		private sbyte oldAskSId = -1;
		private FileDialogController.CompletionCallback outsideCB = null;
		private FileDialogController.CollectionHandler popup = null;
		public string GetFileName()
		{
			if (gfile == null)
			{
				App.Log2.Error("No get file");
				return null;
			}
			return gfile.GetSelectedPath();
		}
		public string GetFileTitle()
		{
			if (gfile == null)
			{
				App.Log2.Error("No get file");
				return null;
			}
			return System.IO.Path.GetFileName(gfile.GetSelectedPath());
		}
		public FileDialogController(App.AppGame ecore)
		{
			coreRef = ecore;
			inpRef = null;
			popup = null;
			this.Reset(true);
			return;
		}
		private void Reset(bool afIn)
		{
			usingFiles = false;
			inpClean = false;
			fileCol = null;
			outsideCB = null;
			oldAskSId = -1;
			if (afIn)
			{
				gfile = null;
			}
			return;
		}
		public bool OpenFile(Core.MessageWindowManager minp, string iname, string ibase, bool xmlPub, bool multi, FileDialogController.CompletionCallback inCB, string[] lfilters)
		{
			if (minp == null)
			{
				App.Log2.Error("No mwinp");
				return false;
			}
			inpRef = minp;
			// Tears down any earlier session first, so a second OpenFile replaces the first one
			// instead of stacking windows.
			this.Close();
			if (!(inpRef.IsOpen()))
			{
				inpRef.Open(true);
				inpClean = true;
			}
			else
			{
				inpClean = false;
			}
			usingFiles = true;
			popup = null;
			popup = new FileDialogController.CollectionHandler(inpRef, null);
			fileCol = popup.CreateFileCollection(inpRef, inpRef.GetDesktop());
			if (fileCol == null)
			{
				App.Log2.Error("Could not add collection");
				this.Close();
				return false;
			}
			fileCol.name = "GetFileWin";
			if (!(this.CreateDialog()))
			{
				return false;
			}
			// If the controls cannot be connected, everything is closed, including a manager that
			// was opened above.
			if (!(gfile.SetupButtons2(popup.TitleLabel, popup.DirectoryLabel, popup.DrivesList, popup.FilesList, popup.OkButton, popup.CancelButton, popup.PreviewPanel, null)))
			{
				this.Close();
				return false;
			}
			outsideCB = inCB;
			gfile.SetTitle(iname);
			gfile.SetStartDir(ibase);
			gfile.SetShowDirectories(xmlPub);
			gfile.SetFolderMode(multi);
			// The controller is passed as user data so the static OnDialogAction can send the
			// dialog's actions back to this instance.
			gfile.SetUserData(this);
			gfile.SetDialogActionHandler(new FileDialog.DialogActionHandler(FileDialogController.OnDialogAction));
			gfile.SetExtensions(lfilters);
			if (!(gfile.Show()))
			{
				this.Close();
				return false;
			}
			// Input state is saved only after Show succeeds, so earlier failures leave oldAskSId
			// at -1 and Close leaves input unchanged.
			oldAskSId = (sbyte)((inpRef.IsInputEnabled())?1:0);
			inpRef.SetInputEnabled(false);
			var firstWindow = fileCol.GetFirstWindow();
			if (firstWindow != null)
			{
				firstWindow.Focus();
			}
			return true;
		}
		public bool IsActive()
		{
			return usingFiles;
		}
		public bool IsBusy()
		{
			if (!(usingFiles) || gfile == null)
			{
				return false;
			}
			// During a session, the result is whatever the dialog's preview update returns.
			// Outside a session it is false.
			return gfile.UpdatePreview();
		}
		public void Close()
		{
			this.ReleaseWindows();
			if (inpRef != null && oldAskSId >= 0)
			{
				inpRef.SetInputEnabled((oldAskSId == 0)?(false):(true));
			}
			oldAskSId = -1;
			this.DestroyDialog();
			this.Reset(false);
			return;
		}
		private void ReleaseWindows()
		{
			// The flags cleared below make later calls skip this block, such as the second call
			// that Close makes after HandleDialogAction.
			if (usingFiles)
			{
				if (inpRef != null && inpRef.IsOpen())
				{
					if (fileCol != null)
					{
						inpRef.GetDesktop().RemoveCollection("GetFileWin");
						fileCol = null;
					}
					if (inpClean)
					{
						inpRef.CloseManager();
					}
					inpRef.Refresh();
				}
				fileCol = null;
				inpClean = false;
				usingFiles = false;
			}
			popup = null;
			return;
		}
		private static void OnDialogAction(FileDialog.DialogAction reason, object user)
		{
			if (user == null)
			{
				App.Log2.Error("No user data set");
				return;
			}
			(user as FileDialogController).HandleDialogAction(reason);
			return;
		}
		private void HandleDialogAction(FileDialog.DialogAction reason)
		{
			switch (reason)
			{
				case FileDialog.DialogAction.Cancel:
				{
					// Windows are released before the callback, but gfile stays set until Close,
					// so the callback can still read the selected path.
					this.ReleaseWindows();
					if (outsideCB != null)
					{
						outsideCB(gfile, FileDialog.DialogAction.Cancel);
					}
					this.Close();
					break;
				}
				case FileDialog.DialogAction.Open:
				{
					// Open only notifies the caller. The dialog stays shown and no state changes.
					if (outsideCB != null)
					{
						outsideCB(gfile, FileDialog.DialogAction.Open);
					}
					break;
				}
				case FileDialog.DialogAction.Accept:
				{
					this.ReleaseWindows();
					if (outsideCB != null)
					{
						outsideCB(gfile, FileDialog.DialogAction.Accept);
					}
					this.Close();
					break;
				}
			}
			return;
		}
		private bool CreateDialog()
		{
			this.DestroyDialog();
			gfile = new FileDialog(coreRef);
			return true;
		}
		private void DestroyDialog()
		{
			if (gfile != null)
			{
				gfile.Close();
				gfile = null;
			}
			return;
		}
		/// <summary>
		/// Provides the collection and controls that OpenFile uses. Its event overrides do nothing,
		/// and Dispatch returns false.
		/// </summary>
		private class CollectionHandler : DeckGenerator.FileDialogWindow
		{

			public CollectionHandler(Core.MessageWindowManager prnt, Core.ScreenHost aguard):base(prnt, aguard)
			{
				return;
			}
			~CollectionHandler()
			{
				return;
			}
			public override void HandleEvent(Core.ScreenView rsp)
			{
				return;
			}
			public override void ApplyData(object sender)
			{
				return;
			}
			public override void Update()
			{
				return;
			}
			public override bool Dispatch(Core.Control aobj, Core.Control.ControlEvent aact)
			{
				return false;
			}
		}
	}
}
