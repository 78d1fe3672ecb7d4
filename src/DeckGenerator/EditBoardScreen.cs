using App;
using Core;

namespace DeckGenerator
{
	public class EditBoardScreen : ScreenElement
	{
		public AppGame Desktop;
		public WindowGroup EditSets;
		public Window MainWindow;
		public Control BackPanel;
		public Control WhichLabel;
		public Control WhichValue;
		public Control CloseButton;
		public Control TypeLabel;
		public Control TypeValue;
		public Control ShapeLabel;
		public Control ShapeValue;
		public Control FileLabel;
		public Control FileName;
		public Control Textures;
		public Control LitLabel;
		public Control LitValue;
		public Control GradientLabel;
		public Control GradientValue;
		public Control BrowseButton;
		public Control Colour1Label;
		public HsvColourPicker Colour1Value;
		public Control Colour2Label;
		public HsvColourPicker Colour2Value;
		public Control XTilingLabel;
		public Control XTilingValue;
		public Control YTilingLabel;
		public Control YTilingValue;
		public Control ExtraSizeLabel;
		public Slider ExtraWidth;
		public Slider ExtraHeight;
		public Control ExtraSizeInfo;
		public Control RenderBackground;
		public Control PlayingAreaSizeLabel;
		public Slider PlayingAreaWidth;
		public Slider PlayingAreaHeight;
		public Control PlayingAreaSizeInfo;
		/// <summary>
		/// Initialize runs first, so every control field starts null before the controller is
		/// attached. Desktop is taken from Screen only when Screen is set.
		/// </summary>
		public EditBoardScreen(MessageWindowManager Manager, ScreenHost JSONObject) : base(Manager, JSONObject)
		{
			Desktop = null;
			this.Initialize();
			if (JSONObject != null)
			{
				this.SetController(JSONObject);
			}
			if (Screen != null)
			{
				Desktop = Screen.Host;
			}
		}
		/// <summary>
		/// Same order as the other constructor: fields are cleared, then the controller is attached
		/// when given, then Desktop is copied from Screen.
		/// </summary>
		public EditBoardScreen(ScreenHost JSONObject) : base(JSONObject)
		{
			Desktop = null;
			this.Initialize();
			if (JSONObject != null)
			{
				this.SetController(JSONObject);
			}
			if (Screen != null)
			{
				Desktop = Screen.Host;
			}
		}
		/// <summary>
		/// The host must not be null and must have a screen. Screen has to be assigned before
		/// Desktop, which is read from Screen.Host.
		/// </summary>
		public void SetController(ScreenHost JSONObject)
		{
			Log2.Assert(JSONObject != null && JSONObject.GetScreen() != null, "");
			base.SetController(JSONObject);
			Screen = JSONObject.GetScreen();
			Desktop = Screen.Host;
		}
		/// <summary>
		/// The controller is attached before TryEnter, so Screen and Desktop are already set when
		/// the screen is entered. The result is the result of TryEnter.
		/// </summary>
		public bool ShowWindow(ScreenHost JSONObject, ScreenId Layout)
		{
			Log2.Assert(JSONObject != null, "");
			this.SetController(JSONObject);
			return JSONObject.TryEnter(Layout, this);
		}
		/// <summary>
		/// This screen applies no data and does no per-frame work. The next three overrides are
		/// empty as well.
		/// </summary>
		public override void ApplyData(object Params)
		{
		}
		public override void Update()
		{
		}
		public override void HandleEvent(ScreenView MW)
		{
		}
		/// <summary>
		/// Always returns false, so no control event is taken as handled by this screen.
		/// </summary>
		public override bool Dispatch(Control Btn, Control.ControlEvent Type)
		{
			return false;
		}
		/// <summary>
		/// Fails when there is no manager or the group cannot be created. Both cases are logged,
		/// and the second is logged inside CreateSetsCollection.
		/// </summary>
		public override bool Bind(MessageWindowManager Manager)
		{
			if (Manager == null)
			{
				Log2.Error("No mwinp");
				return false;
			}
			if (this.CreateSetsCollection(Manager, Manager.GetDesktop()) == null)
			{
				return false;
			}
			return true;
		}
		/// <summary>
		/// Adds the "SetsEdit" group to DT, or to the manager's desktop when DT is null. EditSets
		/// is cleared first and set only on success, so after a failed call it reads null.
		/// </summary>
		public WindowGroup CreateSetsCollection(MessageWindowManager Manager, CollectionManager DT)
		{
			EditSets = null;
			if (Manager == null)
			{
				Log2.Error("No mwinp");
				return null;
			}
			CollectionManager desktop;
			if (DT != null)
			{
				desktop = DT;
			}
			else
			{
				desktop = Manager.GetDesktop();
				if (desktop == null)
				{
					Log2.Error("Could not get default desktop");
					return null;
				}
			}
			WindowGroup collection = desktop.AddCollection("SetsEdit");
			if (collection != null)
			{
				bool flag = false;
				// The Phone layout and every other layout build the same main window. The flag
				// only ensures exactly one of the two calls runs.
				collection.SetLayout(Manager.B());
				if (Manager.B() == AppGame.Layout.Phone)
				{
					this.CreateMainWindow(collection);
					flag = true;
				}
				if (!flag)
				{
					this.CreateMainWindow(collection);
					flag = true;
				}
			}
			else
			{
				Log2.Error("Could not create collection 'SetsEdit'");
				return null;
			}
			EditSets = collection;
			return collection;
		}
		/// <summary>
		/// Adds the controls to MW for the given layout. The result is true whenever MW is not
		/// null, even when CreateButtons reports that some controls failed.
		/// </summary>
		public bool ShowLayout(AppGame.Layout Layout, Window MW)
		{
			if (MW == null)
			{
				Log2.ReportDoesNotExist((Log2.ModuleName)null);
				return false;
			}
			bool flag = false;
			if (Layout == AppGame.Layout.Phone)
			{
				this.CreateButtons(MW);
				flag = true;
			}
			if (!flag)
			{
				this.CreateButtons(MW);
				flag = true;
			}
			return flag;
		}
		/// <summary>
		/// Builds the 640 by 480 main window inside the given group and fills it with the editor
		/// controls. Even when adding the controls fails, the window is still returned; only a
		/// failure to add the window itself gives null, with MainWindow left null.
		/// </summary>
		public Window CreateMainWindow(WindowGroup BC)
		{
			MainWindow = null;
			Window.WindowOptions settings = new Window.WindowOptions()
			{
				Placement = Window.WindowPlacement.Default, 
				X = 0f, 
				Y = 0f, 
				Width = 640f, 
				Height = 480f, 
				DragMode = Window.DragMode.None, 
				HasHideButton = false, 
				HasExtraButton = false, 
				HasTitleBar = false, 
				BorderTexture = "MWIN_TEXBUT_NONE", 
				HideTexture = null, 
				ExtraTexture = null, 
				BackgroundTexture = "MWIN_TEXBUT_NONE", 
				FontName = "MWIN_FONT_DEFAULT", 
				IconName = null, 
				HideButtonText = null, 
				ExtraButtonText = null, 
				TitleToken = null, 
				HideButtonToken = null, 
				ExtraButtonToken = null
			};
			// This replaces whatever layout CreateSetsCollection set on the same group, so the
			// group always ends up with the Desktop layout, whichever layout was asked for.
			BC.SetLayout(AppGame.Layout.Desktop);
			MainWindow = BC.AddWindow("MainWin", settings);
			if (MainWindow == null)
			{
				Log2.Error("Could not add window");
				return null;
			}
			MainWindow.SetColour(1f, 1f, 1f, 1f);
			MainWindow.SetScale(1f, 1f);
			MainWindow.SetAlignment(TextRenderer.HorizontalAlignment.Left);
			MainWindow.SetScrollRange(0f, 0f);
			// A failed control is only logged here. The window is kept, with the missing controls
			// left null, so callers must null-check each control field.
			if (!this.CreateButtons(MainWindow))
			{
				Log2.Error("Could not add buttons to window");
			}
			// Runs after the controls are added, so it also runs when some of them could not be
			// created.
			MainWindow.SetPopupMenu(this);
			return MainWindow;
		}
		/// <summary>
		/// Rebuilds every control on MW. All fields are nulled first, so a control that fails to be
		/// created reads as null rather than as one from an earlier window. Creation carries on
		/// after a failure, so every control is attempted, and the result is false if any one of
		/// them failed.
		/// </summary>
		public bool CreateButtons(Window MW)
		{
			BackPanel = null;
			WhichLabel = null;
			WhichValue = null;
			CloseButton = null;
			TypeLabel = null;
			TypeValue = null;
			ShapeLabel = null;
			ShapeValue = null;
			FileLabel = null;
			FileName = null;
			Textures = null;
			LitLabel = null;
			LitValue = null;
			GradientLabel = null;
			GradientValue = null;
			BrowseButton = null;
			Colour1Label = null;
			Colour1Value = null;
			Colour2Label = null;
			Colour2Value = null;
			XTilingLabel = null;
			XTilingValue = null;
			YTilingLabel = null;
			YTilingValue = null;
			ExtraSizeLabel = null;
			ExtraWidth = null;
			ExtraHeight = null;
			ExtraSizeInfo = null;
			RenderBackground = null;
			PlayingAreaSizeLabel = null;
			PlayingAreaWidth = null;
			PlayingAreaHeight = null;
			PlayingAreaSizeInfo = null;
			if (MW == null)
			{
				Log2.Error("No window");
				return false;
			}
			bool flag = true;
			// The left panel spans x 20 to 310 and y 105 to 425 (290 by 320). Every left-side
			// control sits inside it. For example, the last row at y 400 with height 15 ends at
			// 415, 10 short of the panel's bottom.
			BackPanel = MW.GetFirstGroup().A("Bg", Control.ControlKind.Text2, "Back1", "", 20f, 105f, 290f, 320f);
			if (BackPanel != null)
			{
				BackPanel.a("Main");
				BackPanel.B(1f, 1f, 1f, 0.7f);
				BackPanel.B(1f, 1f);
				BackPanel.A(TextRenderer.HorizontalAlignment.Center);
			}
			else
			{
				flag = false;
			}
			WhichLabel = MW.GetFirstGroup().A("WhichText", Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Edit Part", 56.27f, 110f, 212.45f, 20f);
			if (WhichLabel != null)
			{
				WhichLabel.E(true);
				WhichLabel.a("Main");
				WhichLabel.B(1f, 1f, 1f, 0.7f);
				WhichLabel.B(1f, 1f);
				WhichLabel.A(TextRenderer.HorizontalAlignment.Center);
				WhichLabel.C("EditBoard_WhichText");
			}
			else
			{
				flag = false;
			}
			WhichValue = MW.GetFirstGroup().A("Which", Control.ControlKind.Input2, "MWIN_TEXBUT_DEFAULT", "", 25f, 135f, 275f, 20f);
			if (WhichValue != null)
			{
				WhichValue.E(true);
				WhichValue.a("Main");
				WhichValue.B(1f, 1f, 1f, 0.7f);
				WhichValue.B(1f, 1f);
				WhichValue.A(TextRenderer.HorizontalAlignment.Center);
			}
			else
			{
				flag = false;
			}
			// The close button runs from x 285 to 310 (285 + 25), so its right edge lines up with
			// the panel's right edge at 310.
			CloseButton = MW.GetFirstGroup().A("Close", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "X", 285f, 105f, 25f, 20f);
			if (CloseButton != null)
			{
				CloseButton.E(true);
				CloseButton.a("Main");
				CloseButton.B(1f, 1f, 1f, 0.7f);
				CloseButton.B(1f, 1f);
				CloseButton.A(TextRenderer.HorizontalAlignment.Center);
			}
			else
			{
				flag = false;
			}
			// Label and field rows share one grid. Labels span x 25 to 95 (width 70) and align
			// right, and fields span x 100 to 300 (width 200). Rows step down by 20 (170, 190,
			// 210, ...), which leaves 5 between 15-high rows.
			TypeLabel = MW.GetFirstGroup().A("TypeText", Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Type", 25f, 170f, 70f, 15f);
			if (TypeLabel != null)
			{
				TypeLabel.a("Main");
				TypeLabel.B(1f, 1f, 1f, 0.7f);
				TypeLabel.B(0.75f, 0.9f);
				TypeLabel.A(TextRenderer.HorizontalAlignment.Right);
				TypeLabel.C("EditBoard_TypeText");
			}
			else
			{
				flag = false;
			}
			TypeValue = MW.GetFirstGroup().A("SeType", Control.ControlKind.Input2, "MWIN_TEXBUT_DEFAULT", "", 100f, 170f, 200f, 15f);
			if (TypeValue != null)
			{
				TypeValue.a("Main");
				TypeValue.B(1f, 1f, 1f, 0.7f);
				TypeValue.B(0.75f, 0.9f);
				TypeValue.A(TextRenderer.HorizontalAlignment.Center);
			}
			else
			{
				flag = false;
			}
			ShapeLabel = MW.GetFirstGroup().A("ShapeText", Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Shape", 25f, 190f, 70f, 15f);
			if (ShapeLabel != null)
			{
				ShapeLabel.a("Main");
				ShapeLabel.B(1f, 1f, 1f, 0.7f);
				ShapeLabel.B(0.75f, 0.9f);
				ShapeLabel.A(TextRenderer.HorizontalAlignment.Right);
				ShapeLabel.C("EditBoard_ShapeText");
			}
			else
			{
				flag = false;
			}
			ShapeValue = MW.GetFirstGroup().A("Shape", Control.ControlKind.Input2, "MWIN_TEXBUT_DEFAULT", "", 100f, 190f, 200f, 15f);
			if (ShapeValue != null)
			{
				ShapeValue.a("Main");
				ShapeValue.B(1f, 1f, 1f, 0.7f);
				ShapeValue.B(0.75f, 0.9f);
				ShapeValue.A(TextRenderer.HorizontalAlignment.Center);
			}
			else
			{
				flag = false;
			}
			FileLabel = MW.GetFirstGroup().A("FileText", Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "File", 25f, 210f, 70f, 15f);
			if (FileLabel != null)
			{
				FileLabel.a("Main");
				FileLabel.B(1f, 1f, 1f, 0.7f);
				FileLabel.B(0.75f, 0.9f);
				FileLabel.A(TextRenderer.HorizontalAlignment.Right);
				FileLabel.C("EditBoard_FileText");
			}
			else
			{
				flag = false;
			}
			// The file name button spans x 100 to 235 and the Browse button x 245 to 300, both on
			// row y 210. The Textures dropdown below covers the full 100 to 300 span on that same
			// row, so these controls overlap.
			FileName = MW.GetFirstGroup().A("Filename", Control.ControlKind.Button, "Black2", "", 100f, 210f, 135f, 15f);
			if (FileName != null)
			{
				FileName.a("Main");
				FileName.B(1f, 1f, 1f, 0.7f);
				FileName.B(0.75f, 0.9f);
				FileName.A(TextRenderer.HorizontalAlignment.Center);
			}
			else
			{
				flag = false;
			}
			Textures = MW.GetFirstGroup().A("Textures", Control.ControlKind.Dropdown, "MWIN_TEXBUT_DEFAULT", "Row 1", 100f, 210f, 200f, 15f);
			if (Textures != null)
			{
				Textures.a("Main");
				Textures.B(1f, 1f, 1f, 0.7f);
				Textures.B(0.75f, 0.9f);
				Textures.A(TextRenderer.HorizontalAlignment.Center);
			}
			else
			{
				flag = false;
			}
			LitLabel = MW.GetFirstGroup().A("LitText", Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Lighting", 25f, 230f, 70f, 15f);
			if (LitLabel != null)
			{
				LitLabel.a("Main");
				LitLabel.B(1f, 1f, 1f, 0.7f);
				LitLabel.B(0.75f, 0.9f);
				LitLabel.A(TextRenderer.HorizontalAlignment.Right);
				LitLabel.C("Lights_Title");
			}
			else
			{
				flag = false;
			}
			LitValue = MW.GetFirstGroup().A("Lit", Control.ControlKind.Input2, "MWIN_TEXBUT_DEFAULT", "", 100f, 230f, 200f, 15f);
			if (LitValue != null)
			{
				LitValue.a("Main");
				LitValue.B(1f, 1f, 1f, 0.7f);
				LitValue.B(0.75f, 0.9f);
				LitValue.A(TextRenderer.HorizontalAlignment.Center);
			}
			else
			{
				flag = false;
			}
			GradientLabel = MW.GetFirstGroup().A("GradientText", Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Gradient", 25f, 250f, 70f, 15f);
			if (GradientLabel != null)
			{
				GradientLabel.a("Main");
				GradientLabel.B(1f, 1f, 1f, 0.7f);
				GradientLabel.B(0.75f, 0.9f);
				GradientLabel.A(TextRenderer.HorizontalAlignment.Right);
				GradientLabel.C("EditBoard_GradientText");
			}
			else
			{
				flag = false;
			}
			GradientValue = MW.GetFirstGroup().A("Gradient", Control.ControlKind.Input2, "MWIN_TEXBUT_DEFAULT", "", 100f, 250f, 200f, 15f);
			if (GradientValue != null)
			{
				GradientValue.a("Main");
				GradientValue.B(1f, 1f, 1f, 0.7f);
				GradientValue.B(0.75f, 0.9f);
				GradientValue.A(TextRenderer.HorizontalAlignment.Center);
			}
			else
			{
				flag = false;
			}
			BrowseButton = MW.GetFirstGroup().A("Browse", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Browse...", 245f, 210f, 55f, 15f);
			if (BrowseButton != null)
			{
				BrowseButton.a("Main");
				BrowseButton.B(1f, 1f, 1f, 0.7f);
				BrowseButton.B(0.75f, 0.9f);
				BrowseButton.A(TextRenderer.HorizontalAlignment.Center);
				BrowseButton.C("EditBoard_Browse");
			}
			else
			{
				flag = false;
			}
			// The colour rows are 30 high, so they step by 35 (270, then 305), and the tiling rows
			// start at 340 = 305 + 30 + 5.
			Colour1Label = MW.GetFirstGroup().A("Colour1Text", Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Colour 1", 25f, 270f, 70f, 30f);
			if (Colour1Label != null)
			{
				Colour1Label.a("Main");
				Colour1Label.B(1f, 1f, 1f, 0.7f);
				Colour1Label.B(0.75f, 0.9f);
				Colour1Label.A(TextRenderer.HorizontalAlignment.Right);
				Colour1Label.C("EditBoard_Colour1Text");
			}
			else
			{
				flag = false;
			}
			Colour1Value = MW.GetFirstGroup().b("Colour1", "MWIN_TEXBUT_DEFAULT", " ", 100f, 270f, 200f, 30f);
			if (Colour1Value != null)
			{
				Colour1Value.a("Main");
				Colour1Value.B(1f, 1f, 1f, 0.7f);
				Colour1Value.B(0.75f, 0.9f);
				Colour1Value.A(TextRenderer.HorizontalAlignment.Center);
			}
			else
			{
				flag = false;
			}
			Colour2Label = MW.GetFirstGroup().A("Colour2Text", Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Colour 2", 25f, 305f, 70f, 30f);
			if (Colour2Label != null)
			{
				Colour2Label.a("Main");
				Colour2Label.B(1f, 1f, 1f, 0.7f);
				Colour2Label.B(0.75f, 0.9f);
				Colour2Label.A(TextRenderer.HorizontalAlignment.Right);
				Colour2Label.C("EditBoard_Colour2Text");
			}
			else
			{
				flag = false;
			}
			Colour2Value = MW.GetFirstGroup().b("Colour2", "MWIN_TEXBUT_DEFAULT", " ", 100f, 305f, 200f, 30f);
			if (Colour2Value != null)
			{
				Colour2Value.a("Main");
				Colour2Value.B(1f, 1f, 1f, 0.7f);
				Colour2Value.B(0.75f, 0.9f);
				Colour2Value.A(TextRenderer.HorizontalAlignment.Center);
			}
			else
			{
				flag = false;
			}
			XTilingLabel = MW.GetFirstGroup().A("XTilingText", Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Horz. Tiling", 25f, 340f, 70f, 15f);
			if (XTilingLabel != null)
			{
				XTilingLabel.a("Main");
				XTilingLabel.B(1f, 1f, 1f, 0.7f);
				XTilingLabel.B(0.75f, 0.9f);
				XTilingLabel.A(TextRenderer.HorizontalAlignment.Right);
				XTilingLabel.C("EditBoard_XTilingText");
			}
			else
			{
				flag = false;
			}
			XTilingValue = MW.GetFirstGroup().A("XTiling", Control.ControlKind.Input2, "MWIN_TEXBUT_DEFAULT", "", 100f, 340f, 200f, 15f);
			if (XTilingValue != null)
			{
				XTilingValue.a("Main");
				XTilingValue.B(1f, 1f, 1f, 0.7f);
				XTilingValue.B(0.75f, 0.9f);
				XTilingValue.A(TextRenderer.HorizontalAlignment.Center);
			}
			else
			{
				flag = false;
			}
			YTilingLabel = MW.GetFirstGroup().A("YTilingText", Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Vert. Tiling", 25f, 360f, 70f, 15f);
			if (YTilingLabel != null)
			{
				YTilingLabel.a("Main");
				YTilingLabel.B(1f, 1f, 1f, 0.7f);
				YTilingLabel.B(0.75f, 0.9f);
				YTilingLabel.A(TextRenderer.HorizontalAlignment.Right);
				YTilingLabel.C("EditBoard_YTilingText");
			}
			else
			{
				flag = false;
			}
			YTilingValue = MW.GetFirstGroup().A("YTiling", Control.ControlKind.Input2, "MWIN_TEXBUT_DEFAULT", "", 100f, 360f, 200f, 15f);
			if (YTilingValue != null)
			{
				YTilingValue.a("Main");
				YTilingValue.B(1f, 1f, 1f, 0.7f);
				YTilingValue.B(0.75f, 0.9f);
				YTilingValue.A(TextRenderer.HorizontalAlignment.Center);
			}
			else
			{
				flag = false;
			}
			ExtraSizeLabel = MW.GetFirstGroup().A("ExtraSizeText", Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Extra Size", 25f, 380f, 70f, 15f);
			if (ExtraSizeLabel != null)
			{
				ExtraSizeLabel.a("Main");
				ExtraSizeLabel.B(1f, 1f, 1f, 0.7f);
				ExtraSizeLabel.B(0.75f, 0.9f);
				ExtraSizeLabel.A(TextRenderer.HorizontalAlignment.Right);
				ExtraSizeLabel.C("EditBoard_ExtraSizeText");
			}
			else
			{
				flag = false;
			}
			// The size rows split the 200-wide field into two 85-wide sliders at x 100 and 190 (a
			// 5 gap) and a 15-wide "?" button at 285. That button ends at 300, the same right edge
			// as the full-width fields.
			ExtraWidth = MW.GetFirstGroup().A("ExtraWidth", "MWIN_TEXBUT_DEFAULT", "", 100f, 380f, 85f, 15f);
			if (ExtraWidth != null)
			{
				ExtraWidth.a("Main");
				ExtraWidth.B(1f, 1f, 1f, 0.7f);
				ExtraWidth.B(0.75f, 0.9f);
				ExtraWidth.A(TextRenderer.HorizontalAlignment.Center);
			}
			else
			{
				flag = false;
			}
			ExtraHeight = MW.GetFirstGroup().A("ExtraHeight", "MWIN_TEXBUT_DEFAULT", "", 190f, 380f, 85f, 15f);
			if (ExtraHeight != null)
			{
				ExtraHeight.a("Main");
				ExtraHeight.B(1f, 1f, 1f, 0.7f);
				ExtraHeight.B(0.75f, 0.9f);
				ExtraHeight.A(TextRenderer.HorizontalAlignment.Center);
			}
			else
			{
				flag = false;
			}
			ExtraSizeInfo = MW.GetFirstGroup().A("ExtraSizeInfo", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "?", 285f, 380f, 15f, 15f);
			if (ExtraSizeInfo != null)
			{
				ExtraSizeInfo.a("Main");
				ExtraSizeInfo.B(1f, 1f, 1f, 0.7f);
				ExtraSizeInfo.B(1f, 1f);
				ExtraSizeInfo.A(TextRenderer.HorizontalAlignment.Center);
			}
			else
			{
				flag = false;
			}
			// The preview area sits to the right of the panel, from x 330 to 620 and y 105 to 375.
			// This leaves 20 to the window's 640 width, matching the panel's 20 left margin.
			RenderBackground = MW.GetFirstGroup().A("RenderBg", Control.ControlKind.Text2, "Back3", "", 330f, 105f, 290f, 270f);
			if (RenderBackground != null)
			{
				RenderBackground.a("Main");
				RenderBackground.B(1f, 1f, 1f, 0.7f);
				RenderBackground.B(1f, 1f);
				RenderBackground.A(TextRenderer.HorizontalAlignment.Center);
			}
			else
			{
				flag = false;
			}
			PlayingAreaSizeLabel = MW.GetFirstGroup().A("PlayingAreaSizeText", Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Playing Area", 25f, 400f, 70f, 15f);
			if (PlayingAreaSizeLabel != null)
			{
				PlayingAreaSizeLabel.a("Main");
				PlayingAreaSizeLabel.B(1f, 1f, 1f, 0.7f);
				PlayingAreaSizeLabel.B(0.75f, 0.9f);
				PlayingAreaSizeLabel.A(TextRenderer.HorizontalAlignment.Right);
				PlayingAreaSizeLabel.C("EditBoard_PlayingAreaSizeText");
			}
			else
			{
				flag = false;
			}
			PlayingAreaWidth = MW.GetFirstGroup().A("PlayingAreaWidth", "MWIN_TEXBUT_DEFAULT", "", 100f, 400f, 85f, 15f);
			if (PlayingAreaWidth != null)
			{
				PlayingAreaWidth.a("Main");
				PlayingAreaWidth.B(1f, 1f, 1f, 0.7f);
				PlayingAreaWidth.B(0.75f, 0.9f);
				PlayingAreaWidth.A(TextRenderer.HorizontalAlignment.Center);
			}
			else
			{
				flag = false;
			}
			PlayingAreaHeight = MW.GetFirstGroup().A("PlayingAreaHeight", "MWIN_TEXBUT_DEFAULT", "", 190f, 400f, 85f, 15f);
			if (PlayingAreaHeight != null)
			{
				PlayingAreaHeight.a("Main");
				PlayingAreaHeight.B(1f, 1f, 1f, 0.7f);
				PlayingAreaHeight.B(0.75f, 0.9f);
				PlayingAreaHeight.A(TextRenderer.HorizontalAlignment.Center);
			}
			else
			{
				flag = false;
			}
			PlayingAreaSizeInfo = MW.GetFirstGroup().A("PlayingAreaSizeInfo", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "?", 285f, 400f, 15f, 15f);
			if (PlayingAreaSizeInfo != null)
			{
				PlayingAreaSizeInfo.a("Main");
				PlayingAreaSizeInfo.B(1f, 1f, 1f, 0.7f);
				PlayingAreaSizeInfo.B(1f, 1f);
				PlayingAreaSizeInfo.A(TextRenderer.HorizontalAlignment.Center);
			}
			else
			{
				flag = false;
			}
			if (!flag)
			{
				Log2.Error("Could not add button(s) to window");
				return false;
			}
			return true;
		}
		/// <summary>
		/// Clears EditSets, MainWindow and every control field. CreateButtons clears only the
		/// control fields, and CreateSetsCollection clears only EditSets.
		/// </summary>
		public override void Initialize()
		{
			EditSets = null;
			MainWindow = null;
			BackPanel = null;
			WhichLabel = null;
			WhichValue = null;
			CloseButton = null;
			TypeLabel = null;
			TypeValue = null;
			ShapeLabel = null;
			ShapeValue = null;
			FileLabel = null;
			FileName = null;
			Textures = null;
			LitLabel = null;
			LitValue = null;
			GradientLabel = null;
			GradientValue = null;
			BrowseButton = null;
			Colour1Label = null;
			Colour1Value = null;
			Colour2Label = null;
			Colour2Value = null;
			XTilingLabel = null;
			XTilingValue = null;
			YTilingLabel = null;
			YTilingValue = null;
			ExtraSizeLabel = null;
			ExtraWidth = null;
			ExtraHeight = null;
			ExtraSizeInfo = null;
			RenderBackground = null;
			PlayingAreaSizeLabel = null;
			PlayingAreaWidth = null;
			PlayingAreaHeight = null;
			PlayingAreaSizeInfo = null;
		}
	}
}
