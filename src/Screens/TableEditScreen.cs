/*
 * Edits the look of the current board with a live preview: either its desktop background
 * (WhichDesktop 0) or its table. PopulateControls gets the BoardManager from the provider delegate
 * and binds each control to a SettingsBinder, whose callbacks write control values straight into
 * the current background settings. Dispatch routes control events to handlers that repopulate the
 * controls, redraw the preview or update geometry. The choosingBackground and choosingTexture
 * flags carry which file field to fill from ChooseImage through to RefreshImagePreview.
 * CloseEditor applies the board and leaves the editor.
 */
using App;
using App.Friends;
using DeckGenerator;
using Core;
using Engine;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Screens
{
	public class TableEditScreen : EditBoardScreen
	{
		/// <summary>
		/// True while ApplyData fills the controls, so handlers that check it skip the redraws and
		/// repopulation that the filling would otherwise trigger.
		/// </summary>
		private bool populating;
		/// <summary>
		/// Set by ChooseImage to say which file name the picked image goes to. SetImagePath and
		/// RefreshImagePreview read both flags, and RefreshImagePreview clears them.
		/// </summary>
		private bool choosingBackground;
		private bool choosingTexture;
		private OptionsMenu optionsMenu;
		private OptionsScreen2.OverlayModeCheck overlayModeCheck;
		private BoardsScreen.BoardSetProvider boardSetProvider;
		private BoardsScreen.PageChangedHandler pageChangedHandler;
		private BoardsScreen.BusyChangedHandler busyChangedHandler;

		private string[] shapeNames = new string[]
		{
			"1", "2", "3", "4", "5", "6", "7", "8", "9", "10", "11", "12", "13", "14", "15"
		};

		private OptionsMenu.AreaChangedHandler areaChangedHandler;
		private OptionsScreen2.CloseGuard closeGuard;
		private bool showPlayAreaSize;

		public bool CanNavigateBack()
		{
			return true;
		}

		public TableEditScreen(ScreenHost host, OptionsMenu menu, OptionsScreen2.OverlayModeCheck overlayCheck, BoardsScreen.BoardSetProvider setProvider, BoardsScreen.PageChangedHandler pageChanged, BoardsScreen.BusyChangedHandler busyChanged, OptionsMenu.AreaChangedHandler areaChanged, OptionsScreen2.CloseGuard guard, bool playAreaSize)
			: base(host)
		{
			optionsMenu = menu;
			Log2.Assert(optionsMenu != null, "No module screens");
			overlayModeCheck = overlayCheck;
			boardSetProvider = setProvider;
			pageChangedHandler = pageChanged;
			busyChangedHandler = busyChanged;
			areaChangedHandler = areaChanged;
			closeGuard = guard;
			showPlayAreaSize = playAreaSize;
		}

		/// <summary>
		/// Logs and returns null when the delegate is missing or yields null. Every caller here
		/// stops on null.
		/// </summary>
		private BoardManager GetBoardManager()
		{
			if (boardSetProvider == null)
			{
				Log2.ReportNotSetup(null);
				return null;
			}
			BoardManager boards = boardSetProvider.Invoke();
			if (boards == null)
			{
				Log2.Error("No sets");
				return null;
			}
			return boards;
		}

		/// <summary>
		/// A missing check counts as overlay mode, so only a check that returns false selects the
		/// non-overlay path.
		/// </summary>
		private bool IsOverlayMode()
		{
			if (overlayModeCheck == null || overlayModeCheck.Invoke())
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Refreshes the boards and fills the controls with populating set. In overlay mode the
		/// boards panel then drives the preview. Otherwise the render background is sized to the
		/// back panel, hidden, and the busy handler is told false.
		/// </summary>
		public override void ApplyData(object data)
		{
			BoardManager boards = this.GetBoardManager();
			if (boards == null)
			{
				return;
			}
			if (optionsMenu == null)
			{
				return;
			}
			MainWindow = WhichValue.GetWindow();
			populating = true;
			boards.RefreshBoards();
			this.PopulateControls();
			optionsMenu.GetBoardsPanel(false).RenderBgButton = null;
			if (this.IsOverlayMode())
			{
				optionsMenu.GetBoardsPanel(false).GetController(true);
				optionsMenu.GetBoardsPanel(false).UpdatePreviewImage();
			}
			else
			{
				Dimension bounds = BackPanel.GetBounds();
				RenderBackground.SetBoundsFrom(in bounds);
				RenderBackground.Hide();
				if (busyChangedHandler != null)
				{
					busyChangedHandler.Invoke(false);
				}
			}
			if (CloseButton != null)
			{
				CloseButton.Focus();
			}
			populating = false;
		}

		/// <summary>
		/// A fresh binder is built on each call, so its callbacks capture the background that is
		/// current at that moment; a later repopulate rebinds them to whatever is current then.
		/// </summary>
		public void PopulateControls()
		{
			SettingsBinder binder = new SettingsBinder();
			binder.Settings = this.GetBoardManager();
			if (binder.Settings == null)
			{
				return;
			}
			// An out-of-range current set, such as -1 or a value equal to boardCount, falls back
			// to set 0 before anything reads it.
			if (binder.Settings.setOptions.CurSetDesktop < 0 || binder.Settings.setOptions.CurSetDesktop >= binder.Settings.boardCount)
			{
				binder.Settings.setOptions.CurSetDesktop = 0;
			}
			WhichValue.SetLocalizedItems(2, "EditBoard_WhichList");
			WhichValue.SetValueWithCallback<sbyte>((sbyte)binder.Settings.setOptions.WhichDesktop, binder.BindDesktopIndex, false);
			binder.Board = binder.Settings.GetCurrentBackground();
			// The label is set only when the index is also inside boardNames, which is checked
			// separately from boardCount.
			if (binder.Settings.setOptions.CurSetDesktop >= 0 && binder.Settings.setOptions.CurSetDesktop < binder.Settings.boardNames.Length)
			{
				WhichLabel.SetText("\"" + binder.Settings.boardNames[binder.Settings.setOptions.CurSetDesktop] + "\" Board");
			}
			ShapeValue.SetStrings(12, shapeNames);
			ShapeValue.SetValueWithCallback<short>(binder.Board.TableShape, binder.BindBoardIndex, false);
			GradientValue.SetLocalizedItems(8, "EditBoard_GradientList");
			Textures.SetItemCount(31, GetItemLabel);
			Textures.Enable();
			GradientValue.Enable();
			Colour1Value.Enable();
			Colour2Value.Enable();
			Dimension fileBounds = FileName.GetBounds();
			Dimension shapeBounds = ShapeValue.GetBounds();
			// Puts the texture list where the file name field sits, aligned horizontally with the
			// shape selector, so the two can swap in the same spot.
			Textures.SetBounds(shapeBounds.X, fileBounds.Y, shapeBounds.W, fileBounds.H);
			XTilingValue.SetLocalizedItems(5, "EditBoard_TilingList");
			YTilingValue.SetLocalizedItems(5, "EditBoard_TilingList");
			if (!showPlayAreaSize)
			{
				PlayingAreaSizeLabel.Hide();
				PlayingAreaWidth.Hide();
				PlayingAreaHeight.Hide();
				PlayingAreaSizeInfo.Hide();
			}
			// Desktop background branch: shape and lighting are fixed, and the branch returns
			// early so none of the table setup below runs.
			if (binder.Settings.setOptions.WhichDesktop == 0)
			{
				ShapeValue.Disable();
				TypeValue.SetLocalizedItems(3, "EditBoard_BgTypeList");
				TypeValue.SetValueWithCallback<short>(binder.Board.BackgroundType, binder.BindBackgroundType, false);
				LitValue.Disable();
				LitValue.SetLocalizedItems(2, "Common_NoYesList");
				LitValue.SelectIndex(0);
				Textures.SelectItem(binder.Settings.GetBackgroundIndex(binder.Board.BackgroundTextureName), false);
				SetPathLabel(FileName, binder.Board.BackgroundFileName);
				Colour1Value.SetValue(binder.Board.BackgroundColour1, binder.BindBackgroundColour);
				Colour2Value.SetValue(binder.Board.BackgroundColour2, binder.BindGradientColour);
				GradientValue.SetValueWithCallback<short>(binder.Board.BackgroundGradientType, binder.BindGradientMode, false);
				// Background type 0 leaves only the first colour editable. Type 1 shows the
				// built-in texture list. Any higher type shows the file name and the browse button
				// instead.
				if (binder.Board.BackgroundType == 0)
				{
					Textures.Disable();
					GradientValue.Disable();
					Colour2Value.Disable();
					BrowseButton.Hide();
					FileName.Hide();
					Textures.Show();
				}
				else if (binder.Board.BackgroundType == 1)
				{
					FileLabel.SetTextKey("EditBoard_File");
					BrowseButton.Hide();
					FileName.Hide();
					Textures.Show();
				}
				else
				{
					FileLabel.SetTextKey("EditBoard_File");
					BrowseButton.Show();
					FileName.Show();
					Textures.Hide();
				}
				// For types above 0, the first colour is editable only when a gradient type is
				// set, and the second only for gradient types above 1.
				if (binder.Board.BackgroundType > 0)
				{
					((Control)Colour1Value).SetEnabled(binder.Board.BackgroundGradientType != 0);
					((Control)Colour2Value).SetEnabled(binder.Board.BackgroundGradientType > 1);
				}
				if (binder.Board.BackgroundType > 0)
				{
					XTilingValue.SetValueWithCallback<short>(binder.Board.BackgroundTilingX, binder.BindTileCountX, false);
					YTilingValue.SetValueWithCallback<short>(binder.Board.BackgroundTilingY, binder.BindTileCountY, false);
				}
				XTilingValue.SetEnabled(binder.Board.BackgroundType > 0);
				YTilingValue.SetEnabled(binder.Board.BackgroundType > 0);
				ExtraWidth.Disable();
				ExtraHeight.Disable();
				ExtraSizeInfo.Disable();
				if (showPlayAreaSize)
				{
					PlayingAreaWidth.Disable();
					PlayingAreaHeight.Disable();
					PlayingAreaSizeInfo.Disable();
				}
				return;
			}
			TypeValue.SetLocalizedItems(3, "EditBoard_TableTypeList");
			TypeValue.SetValueWithCallback<short>(binder.Board.TableType, binder.BindTableType, false);
			LitValue.Enable();
			LitValue.SetLocalizedItems(2, "Common_NoYesList");
			LitValue.SetValueWithCallback(binder.Board.TableLit, binder.BindTiling, false);
			Textures.SelectItem(binder.Settings.GetBackgroundIndex(binder.Board.TableTextureName), false);
			SetPathLabel(FileName, binder.Board.TableFileName);
			Colour1Value.SetValue(binder.Board.TableColour1, binder.BindTableColour);
			Colour2Value.SetValue(binder.Board.TableColour2, binder.BindTableSecondColour);
			GradientValue.SetValueWithCallback<short>(binder.Board.TableGradientType, binder.BindTableMode, false);
			// Gradient type 0 disables both table colours, and type 1 disables only the second.
			if (binder.Board.TableGradientType == 0)
			{
				Colour1Value.Disable();
				Colour2Value.Disable();
			}
			else if (binder.Board.TableGradientType == 1)
			{
				Colour2Value.Disable();
			}
			// Table type 2 uses an image file and type 1 a built-in texture. Any other type
			// disables shape, texture, gradient and colour editing.
			if (binder.Board.TableType == 2)
			{
				ShapeValue.Enable();
				FileLabel.SetTextKey("EditBoard_File");
				BrowseButton.Show();
				FileName.Show();
				Textures.Hide();
			}
			else if (binder.Board.TableType == 1)
			{
				ShapeValue.Enable();
				FileLabel.SetTextKey("EditBoard_Texture");
				BrowseButton.Hide();
				FileName.Hide();
				Textures.Show();
			}
			else
			{
				ShapeValue.Disable();
				BrowseButton.Hide();
				FileName.Hide();
				Textures.Show();
				Textures.Disable();
				GradientValue.Disable();
				Colour1Value.Disable();
				Colour2Value.Disable();
			}
			// Tiling, extra size and play area controls are enabled only when the board has a
			// table.
			if (binder.Board.HasTable())
			{
				XTilingValue.SetValueWithCallback<short>(binder.Board.TableTilingX, binder.BindTileScaleX, false);
				YTilingValue.SetValueWithCallback<short>(binder.Board.TableTilingY, binder.BindTileScaleY, false);
			}
			XTilingValue.SetEnabled(binder.Board.HasTable());
			YTilingValue.SetEnabled(binder.Board.HasTable());
			((Control)ExtraWidth).SetEnabled(binder.Board.HasTable());
			ExtraWidth.SetRange(0, 3, 0.01f, 0.001f);
			ExtraWidth.SetValueWithCallback(binder.Board.TableExtraWidth, binder.BindOpacity, false);
			((Control)ExtraHeight).SetEnabled(binder.Board.HasTable());
			ExtraHeight.SetRange(0, 3, 0.01f, 0.001f);
			ExtraHeight.SetValueWithCallback(binder.Board.TableExtraHeight, binder.BindScale, false);
			ExtraSizeInfo.SetEnabled(binder.Board.HasTable());
			if (showPlayAreaSize)
			{
				// A stored play area size outside 0.4 to 1.5 is reset to 1 before the slider shows
				// it, so 0 or 2 becomes 1, although the slider range itself starts at 0.3.
				if (binder.Board.PlayingAreaWidth < 0.4f || binder.Board.PlayingAreaWidth > 1.5f)
				{
					binder.Board.PlayingAreaWidth = 1;
				}
				if (binder.Board.PlayingAreaHeight < 0.4f || binder.Board.PlayingAreaHeight > 1.5f)
				{
					binder.Board.PlayingAreaHeight = 1;
				}
				((Control)PlayingAreaWidth).SetEnabled(binder.Board.HasTable());
				PlayingAreaWidth.SetRange(0.3f, 1.5f, 0.01f, 0.001f);
				PlayingAreaWidth.SetValue(binder.Board.PlayingAreaWidth, false);
				((Control)PlayingAreaHeight).SetEnabled(binder.Board.HasTable());
				PlayingAreaHeight.SetRange(0.3f, 1.5f, 0.01f, 0.001f);
				PlayingAreaHeight.SetValue(binder.Board.PlayingAreaHeight, false);
				PlayingAreaSizeInfo.SetEnabled(binder.Board.HasTable());
			}
		}

		/// <summary>
		/// For the desktop background, the boards panel reloads its data; for the table, the board
		/// texture is rebuilt.
		/// </summary>
		private void RedrawPreview()
		{
			BoardManager boards = this.GetBoardManager();
			if (boards == null)
			{
				return;
			}
			if (boards.setOptions.WhichDesktop == 0)
			{
				optionsMenu.GetBoardsPanel(false).ReloadBoardData();
				return;
			}
			boards.CreateBoardTexture();
		}

		/// <summary>
		/// Gives the texture list its labels. Returns null when there is no manager or option
		/// array, or when the index is negative, 31 or more, or past the array.
		/// </summary>
		public string GetItemLabel(int index, Control control)
		{
			BoardManager boards = this.GetBoardManager();
			if (boards == null)
			{
				return null;
			}
			if (boards.backgroundOptions == null)
			{
				return null;
			}
			if (index < 0 || index >= 31 || index >= boards.backgroundOptions.Length)
			{
				return null;
			}
			return boards.backgroundOptions[index].DisplayName;
		}

		public override void Update()
		{
		}

		/// <summary>
		/// Reports the render background's screen bounds, inset by 10, to the area handler. This
		/// happens only in the foreground, while the render background is in view, when overlay
		/// mode is not ruled out and a handler exists.
		/// </summary>
		public override void HandleEvent(ScreenView view)
		{
			if (view != ScreenView.Foreground)
			{
				return;
			}
			if (RenderBackground == null || RenderBackground.IsOutOfView())
			{
				return;
			}
			if (overlayModeCheck != null && !overlayModeCheck.Invoke())
			{
				return;
			}
			OptionsMenu.AreaChangedHandler handler = areaChangedHandler;
			if (handler == null)
			{
				return;
			}
			var area = DimensionExtensions.Inset(RenderBackground.GetScreenBounds(), 10f);
			handler.Invoke(in area, true);
		}

		/// <summary>
		/// A null control or a hidden main window is logged and returns false. Otherwise each known
		/// control goes to its handler and true is returned. Both extra size sliders share
		/// CommitSlider, both play area sliders share SetPlayAreaScale, and the close and hide
		/// buttons both go to CloseEditor.
		/// </summary>
		public override bool Dispatch(Control control, Control.ControlEvent e)
		{
			if (control == null)
			{
				Log2.ReportIncorrectParameters((Log2.ModuleName)null);
				return false;
			}
			if (MainWindow == null || !MainWindow.IsShown())
			{
				Log2.ReportInternalError((Log2.ModuleName)null);
				return false;
			}
			if (control == WhichValue)
			{
				ResetSettings();
			}
			else if (control == TypeValue)
			{
				ApplyAndClose();
			}
			else if (control == ShapeValue)
			{
				CancelEdits();
			}
			else if (control == Textures)
			{
				this.ApplyTileSelection(e);
			}
			else if (control == GradientValue)
			{
				SaveBoard();
			}
			else if (control == BrowseButton)
			{
				ChooseImage();
			}
			else if (control == Colour1Value)
			{
				OnSelectionChanged(e);
			}
			else if (control == Colour2Value)
			{
				OnSelectionConfirmed(e);
			}
			else if (control == XTilingValue)
			{
				RevertChanges();
			}
			else if (control == YTilingValue)
			{
				OnCancel();
			}
			else if (control == ExtraWidth)
			{
				this.CommitSlider((Slider)control, e);
			}
			else if (control == ExtraHeight)
			{
				this.CommitSlider((Slider)control, e);
			}
			else if (control == ExtraSizeInfo)
			{
				ShowTableSizeHelp();
			}
			else if (control == PlayingAreaWidth)
			{
				this.SetPlayAreaScale((Slider)control, e);
			}
			else if (control == PlayingAreaHeight)
			{
				this.SetPlayAreaScale((Slider)control, e);
			}
			else if (control == PlayingAreaSizeInfo)
			{
				ShowPlayAreaHelp();
			}
			else if (control == CloseButton)
			{
				CloseEditor(e);
			}
			else if (control == MainWindow.GetHideButton())
			{
				CloseEditor(e);
			}
			else
			{
				return false;
			}
			return true;
		}

		public void ResetSettings()
		{
			this.PopulateControls();
		}

		public void CancelEdits()
		{
			BoardManager boards = this.GetBoardManager();
			if (boards == null)
			{
				return;
			}
			boards.CreateBoardTexture();
		}

		/// <summary>
		/// Repopulates so the shown controls follow the newly chosen type, tells the busy handler
		/// false, then redraws.
		/// </summary>
		public void ApplyAndClose()
		{
			if (this.GetBoardManager() == null)
			{
				return;
			}
			this.PopulateControls();
			if (busyChangedHandler != null)
			{
				busyChangedHandler.Invoke(false);
			}
			RedrawPreview();
		}

		/// <summary>
		/// Records whether the picked image is for the desktop background or the table before
		/// opening the dialog.
		/// </summary>
		public void ChooseImage()
		{
			BoardManager boards = this.GetBoardManager();
			if (boards == null)
			{
				return;
			}
			if (boards.setOptions.WhichDesktop == 0)
			{
				choosingBackground = true;
				this.BrowseForImage(LanguageManager.FetchText("EditBoard_ChooseBg")?.GetKey(), boards.setOptions.ImageSearchPath);
				return;
			}
			choosingTexture = true;
			this.BrowseForImage(LanguageManager.FetchText("EditBoard_ChooseTex")?.GetKey(), boards.setOptions.ImageSearchPath);
		}

		/// <summary>
		/// Skips events with Source 0. Otherwise copies the selected texture name into the
		/// background or table texture field, then redraws.
		/// </summary>
		public void ApplyTileSelection(Control.ControlEvent e)
		{
			BoardManager boards = this.GetBoardManager();
			if (boards == null)
			{
				return;
			}
			if (e.Source == 0)
			{
				return;
			}
			var background = boards.GetCurrentBackground();
			if (boards.setOptions.WhichDesktop == 0)
			{
				background.BackgroundTextureName = Textures.GetSelectedText2();
			}
			else
			{
				background.TableTextureName = Textures.GetSelectedText2();
			}
			RedrawPreview();
		}

		public void SaveBoard()
		{
			if (this.GetBoardManager() == null)
			{
				return;
			}
			this.PopulateControls();
			RedrawPreview();
		}

		/// <summary>
		/// Does nothing while populating. Otherwise it tells the busy handler false, and redraws
		/// only once the event is no longer in progress, so a drag does not rebuild the preview at
		/// each step.
		/// </summary>
		public void OnSelectionChanged(Control.ControlEvent e)
		{
			if (populating)
			{
				return;
			}
			if (busyChangedHandler != null)
			{
				busyChangedHandler.Invoke(false);
			}
			if (e.InProgress)
			{
				return;
			}
			RedrawPreview();
		}

		public void OnSelectionConfirmed(Control.ControlEvent e)
		{
			this.OnSelectionChanged(e);
		}

		public void RevertChanges()
		{
			if (this.GetBoardManager() == null)
			{
				return;
			}
			if (populating)
			{
				return;
			}
			this.PopulateControls();
			RedrawPreview();
		}

		public void OnCancel()
		{
			RevertChanges();
		}

		/// <summary>
		/// The binder callbacks have already written the slider value, so this only asks the
		/// manager to recompute board geometry.
		/// </summary>
		public void CommitSlider(Slider slider, Control.ControlEvent e)
		{
			BoardManager boards = this.GetBoardManager();
			if (boards == null)
			{
				return;
			}
			boards.UpdateBoardGeometry();
		}

		public void ShowTableSizeHelp()
		{
			Screen.ShowMessage("This allows you to increase the table size so that it can cover the entire screen.\n\nThis does not affect the layouts of the game.");
		}

		/// <summary>
		/// Writes the slider value into the current play area width or height, then passes the
		/// event's Finished flag to the page handler. Any other slider is reported as an internal
		/// error.
		/// </summary>
		public void SetPlayAreaScale(Slider slider, Control.ControlEvent e)
		{
			BoardManager boards = this.GetBoardManager();
			if (boards == null)
			{
				return;
			}
			if (slider == PlayingAreaWidth)
			{
				boards.currentBackground.PlayingAreaWidth = slider.GetFloatValue();
			}
			else if (slider == PlayingAreaHeight)
			{
				boards.currentBackground.PlayingAreaHeight = slider.GetFloatValue();
			}
			else
			{
				Log2.ReportInternalError(null);
			}
			if(pageChangedHandler != null) pageChangedHandler.Invoke(e.Finished);
		}

		public void ShowPlayAreaHelp()
		{
			Screen.ShowMessage("This settings controls the size of the play area within the table.");
		}

		/// <summary>
		/// A play area size below 0.4 is stored as 0 before the board is applied, so 0.35 is saved
		/// as 0. The screen then drops the render background, clears the panel's board bounds and
		/// reinitialises. With no event, it stops there. Otherwise a shown options page takes over;
		/// if none is shown, the close guard decides, and the screen goes back when the guard is
		/// absent or returns false.
		/// </summary>
		public void CloseEditor(Control.ControlEvent e)
		{
			BoardManager boards = this.GetBoardManager();
			if (boards == null)
			{
				return;
			}
			if (boards.GetCurrentBackground().PlayingAreaWidth < 0.4f)
			{
				boards.GetCurrentBackground().PlayingAreaWidth = 0;
			}
			if (boards.GetCurrentBackground().PlayingAreaHeight < 0.4f)
			{
				boards.GetCurrentBackground().PlayingAreaHeight = 0;
			}
			boards.ApplyCurrentBoard();
			RenderBackground = null;
			optionsMenu.GetBoardsPanel(false).ClearBoardBounds();
			this.Initialize();
			if (e == null)
			{
				return;
			}
			if (optionsMenu != null && optionsMenu.GetOptionsPage(false) != null && optionsMenu.GetOptionsPage(false).MainWindow != null && optionsMenu.GetOptionsPage(false).MainWindow.IsShown())
			{
				optionsMenu.GetOptionsPage(false).ApplySelectedType(null);
			}
			else
			{
				if (closeGuard == null || !closeGuard.Invoke())
				{
					Screen.GoBack();
				}
			}
		}

		/// <summary>
		/// Picks a file among the supported texture extensions. An empty result leaves everything
		/// unchanged; otherwise the path is stored and the preview refreshed.
		/// </summary>
		public void BrowseForImage(string title, string searchPath)
		{
			string path;
			bool cancelled;
			path = DesktopHelper.PickFileOfTypes(Desktop, out cancelled, null, "Select an Image:", ManagedTexture.SupportedExtensions);
			if (StringExtensions.IsNullOrEmpty(path))
			{
				return;
			}
			this.SetImagePath(path);
			RefreshImagePreview();
		}

		/// <summary>
		/// Stores the path in the field or fields the choosing flags select, then applies the
		/// board. Returns false when there is no manager or the path is empty.
		/// </summary>
		public bool SetImagePath(string path)
		{
			BoardManager boards = this.GetBoardManager();
			if (boards == null)
			{
				return false;
			}
			if (StringExtensions.IsNullOrEmpty(path))
			{
				Log2.ReportIncorrectParameters((Log2.ModuleName)null);
				return false;
			}

			var background = boards.GetCurrentBackground();
			if (choosingBackground)
			{
				background.BackgroundFileName = path;
			}
			if (choosingTexture)
			{
				background.TableFileName = path;
			}
			boards.ApplyCurrentBoard();
			return true;
		}

		public void RefreshImagePreview()
		{
			BoardManager boards = this.GetBoardManager();
			if (boards == null)
			{
				return;
			}
			if (this.IsOverlayMode())
			{
				// The flags are saved and restored around SelectBoardSet, so the path label and
				// the reset below still know which field was chosen.
				bool wasChoosingBackground = choosingBackground;
				bool wasChoosingTexture = choosingTexture;
				optionsMenu.GetBoardsPanel(false).SelectBoardSet();
				choosingBackground = wasChoosingBackground;
				choosingTexture = wasChoosingTexture;
			}
			var background = boards.GetCurrentBackground();
			if (choosingBackground)
			{
				this.SetPathLabel(FileName, background.BackgroundFileName);
			}
			if (choosingTexture)
			{
				this.SetPathLabel(FileName, background.TableFileName);
			}
			RedrawPreview();
			choosingBackground = false;
			choosingTexture = false;
		}

		/// <summary>
		/// Shortens a path for the label. Paths of up to 14 characters show whole. Longer ones show
		/// the text after the last slash or backslash when that tail is short enough, and otherwise
		/// "..." plus the last 14 characters. For C:\img\wood.png (15 characters, last separator at
		/// 6), 15 - 6 = 9 fits, giving "wood.png".
		/// </summary>
		public void SetPathLabel(Control label, string path)
		{
			if (label == null)
			{
				return;
			}
			if (StringExtensions.IsNullOrEmpty(path))
			{
				label.ClearText();
				return;
			}
			string text = "";
			int index;
			int length = path.Length;
			if (length <= 14)
			{
				text = path;
			}
			else
			{
				int lastSeparator = 0;
				for (index = 0; index < length; index++)
				{
					if (path[index] == '\\' || path[index] == '/')
					{
						lastSeparator = index;
					}
				}
				if (length - lastSeparator <= 15)
				{
					text = path.Substring(lastSeparator + 1);
				}
				else
				{
					text = "..." + path.Substring(length - 14);
				}
			}
			label.SetTextNoLookup(text);
		}

		/// <summary>
		/// Holds the manager and the background captured by PopulateControls. Each Bind method is a
		/// control callback that copies one control's selection, flag, colour or slider value into
		/// the matching field of that background, or of setOptions.
		/// </summary>
		private sealed class SettingsBinder
		{
			public BoardManager Settings;
			public BoardManager.BackgroundSettings Board;
			public SettingsBinder()
			{
			}
			internal void BindDesktopIndex(Control control)
			{
				this.Settings.setOptions.WhichDesktop = (sbyte)control.GetSelection();
			}
			internal void BindBoardIndex(Control control)
			{
				this.Board.TableShape = (short)control.GetSelection();
			}
			internal void BindBackgroundType(Control control)
			{
				this.Board.BackgroundType = (short)control.GetSelection();
			}
			internal void BindBackgroundColour(HsvColourPicker picker)
			{
				picker.CopyColour(out this.Board.BackgroundColour1);
			}
			internal void BindGradientColour(HsvColourPicker picker)
			{
				picker.CopyColour(out this.Board.BackgroundColour2);
			}
			internal void BindGradientMode(Control control)
			{
				this.Board.BackgroundGradientType = (short)control.GetSelection();
			}
			internal void BindTileCountX(Control control)
			{
				this.Board.BackgroundTilingX = (short)control.GetSelection();
			}
			internal void BindTileCountY(Control control)
			{
				this.Board.BackgroundTilingY = (short)control.GetSelection();
			}
			internal void BindTableType(Control control)
			{
				this.Board.TableType = (short)control.GetSelection();
			}
			internal void BindTiling(Control control)
			{
				this.Board.TableLit = control.GetBool();
			}
			internal void BindTableColour(HsvColourPicker picker)
			{
				picker.CopyColour(out this.Board.TableColour1);
			}
			internal void BindTableSecondColour(HsvColourPicker picker)
			{
				picker.CopyColour(out this.Board.TableColour2);
			}
			internal void BindTableMode(Control control)
			{
				this.Board.TableGradientType = (short)control.GetSelection();
			}
			internal void BindTileScaleX(Control control)
			{
				this.Board.TableTilingX = (short)control.GetSelection();
			}
			internal void BindTileScaleY(Control control)
			{
				this.Board.TableTilingY = (short)control.GetSelection();
			}
			/// <summary>
			/// Writes the table's extra width; PopulateControls binds it to the ExtraWidth slider.
			/// </summary>
			internal void BindOpacity(Slider slider)
			{
				this.Board.TableExtraWidth = slider.GetFloatValue();
			}
			/// <summary>
			/// Writes the table's extra height; PopulateControls binds it to the ExtraHeight
			/// slider.
			/// </summary>
			internal void BindScale(Slider slider)
			{
				this.Board.TableExtraHeight = slider.GetFloatValue();
			}
		}
	}
}
