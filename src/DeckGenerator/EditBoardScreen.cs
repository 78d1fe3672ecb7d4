/*
 * Builds a fixed-layout board-editing screen out of window-toolkit controls: a collection named
 * "SetsEdit", one 640x480 window inside it, and a panel of labels, inputs, colour pickers and
 * sliders on that window. A screen host is attached through SetController, which also fills
 * Desktop from the host's screen. Bind creates the collection, then CreateMainWindow adds the
 * window, then CreateButtons fills it, and every control reference is kept in a public field. The
 * overridden event and update hooks do nothing, and Dispatch reports every control event as
 * unhandled, so this class only builds the widgets.
 */
using App;
using Core;

namespace DeckGenerator
{
	/// <summary>
	/// Screen element whose fields hold every widget it creates; each field stays null until the
	/// matching builder succeeds.
	/// </summary>
	public class EditBoardScreen : ScreenElement
	{
		/// <summary>
		/// Host taken from Screen.Host; null until a controller with a screen has been attached.
		/// </summary>
		public AppGame Desktop;
		/// <summary>
		/// Collection produced by CreateSetsCollection; reset to null at the start of that method,
		/// so it stays null when the build fails.
		/// </summary>
		public WindowGroup EditSets;
		/// <summary>
		/// Sole window of the collection, set by CreateMainWindow.
		/// </summary>
		public Window MainWindow;
		/// <summary>
		/// Every control field from here down is assigned by CreateButtons, is null if its own add
		/// call failed, and is cleared by Initialize.
		/// </summary>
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
		/// <summary>
		/// Colour pickers have their own type because they are made by AddColourPicker rather than
		/// AddControl.
		/// </summary>
		public HsvColourPicker Colour1Value;
		public Control Colour2Label;
		public HsvColourPicker Colour2Value;
		public Control XTilingLabel;
		public Control XTilingValue;
		public Control YTilingLabel;
		public Control YTilingValue;
		public Control ExtraSizeLabel;
		/// <summary>
		/// The two size rows use separate width and height sliders.
		/// </summary>
		public Slider ExtraWidth;
		public Slider ExtraHeight;
		public Control ExtraSizeInfo;
		public Control RenderBackground;
		public Control PlayingAreaSizeLabel;
		public Slider PlayingAreaWidth;
		public Slider PlayingAreaHeight;
		public Control PlayingAreaSizeInfo;
		/// <summary>
		/// Fields are nulled before the host is attached, so SetController and the Screen check
		/// below run on a cleared element; a null host skips attachment and leaves Desktop null
		/// unless Screen was already set.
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
		/// Same sequence as the other constructor, for callers without a message-window manager.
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
		/// Precondition: the host and its screen are both non-null, as the assert checks. The base
		/// class is updated first, then Screen and Desktop are refreshed from the host, so the two
		/// fields always match the last host attached.
		/// </summary>
		public void SetController(ScreenHost JSONObject)
		{
			Log2.Assert(JSONObject != null && JSONObject.GetScreen() != null, "");
			base.SetController(JSONObject);
			Screen = JSONObject.GetScreen();
			Desktop = Screen.Host;
		}
		/// <summary>
		/// Attaches the host, then asks it to enter the given screen id with this element; the
		/// return value is the host's TryEnter result.
		/// </summary>
		public bool ShowWindow(ScreenHost JSONObject, ScreenId Layout)
		{
			Log2.Assert(JSONObject != null, "");
			this.SetController(JSONObject);
			return JSONObject.TryEnter(Layout, this);
		}
		/// <summary>
		/// Incoming data is ignored; the widget values are never filled from it here.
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
		/// Returning false for every control and event type means no click or edit is consumed by
		/// this screen.
		/// </summary>
		public override bool Dispatch(Control Btn, Control.ControlEvent Type)
		{
			return false;
		}
		/// <summary>
		/// Succeeds only when a manager is given and the "SetsEdit" collection can be built on the
		/// manager's default desktop.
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
		/// Uses DT when it is given and otherwise falls back to the manager's desktop; either way a
		/// missing desktop or a failed AddCollection logs an error and returns null with EditSets
		/// still null.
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
			// Collection name "SetsEdit" is fixed, so each call asks the desktop to add a
			// collection under the same name.
			WindowGroup collection = desktop.AddCollection("SetsEdit");
			if (collection != null)
			{
				bool flag = false;
				// Layout is copied from the manager first, but CreateMainWindow then sets the
				// collection to Layout.Desktop, so after this method the collection carries the
				// desktop layout whatever the manager reported.
				collection.SetLayout(Manager.GetLayout());
				// Phone-portrait and every other layout call the same builder, so each layout gets
				// the same 640x480 window; the flag only stops the second call from running again.
				if (Manager.GetLayout() == AppGame.Layout.PhonePortrait)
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
			// The collection is stored and returned even if CreateMainWindow returned null, so a
			// non-null result here does not prove that MainWindow exists.
			EditSets = collection;
			return collection;
		}
		/// <summary>
		/// Returns false only for a null window. For any other window it builds the controls by the
		/// same path for every layout and returns true, whatever CreateButtons reports.
		/// </summary>
		public bool ShowLayout(AppGame.Layout Layout, Window MW)
		{
			if (MW == null)
			{
				Log2.ReportDoesNotExist((Log2.ModuleName)null);
				return false;
			}
			bool flag = false;
			if (Layout == AppGame.Layout.PhonePortrait)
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
		/// Creates a borderless, untitled, non-draggable window at (0,0) sized 640x480, which holds
		/// both panels built by CreateButtons: the left one ends at x=310 and the right one at
		/// x=620.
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
				Font = "MWIN_FONT_DEFAULT", 
				Title = null, 
				HideButtonText = null, 
				ExtraButtonText = null, 
				TitleKey = null, 
				HideButtonToken = null, 
				ExtraButtonToken = null
			};
			// Forces the collection to the desktop layout before adding the window, replacing the
			// layout chosen by the caller.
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
			// A scroll range of 0 to 0 gives the window no scrolling; every control fits within
			// its 640x480 area.
			MainWindow.SetScrollRange(0f, 0f);
			// A failed control build is only logged: the window is still registered and returned
			// with whichever controls were created.
			if (!this.CreateButtons(MainWindow))
			{
				Log2.Error("Could not add buttons to window");
			}
			// Registers this screen with the window through SetPopupMenu, after the controls
			// exist.
			MainWindow.SetPopupMenu(this);
			return MainWindow;
		}
		/// <summary>
		/// Every control field is cleared first, so a repeated or failed build never leaves
		/// references to controls from an earlier window. Each add that returns null clears the
		/// flag but the build goes on, so one missing control does not stop the others; the method
		/// returns false if any add failed.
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
			// Left panel at x 20, y 105, size 290x320, covering x 20 to 310 and y 105 to 425;
			// every form row below lies inside it.
			BackPanel = MW.GetFirstGroup().AddControl("Bg", Control.ControlKind.Text2, "Back1", "", 20f, 105f, 290f, 320f);
			if (BackPanel != null)
			{
				BackPanel.SetFont("Main");
				BackPanel.SetColour(1f, 1f, 1f, 0.7f);
				BackPanel.SetScale(1f, 1f);
				BackPanel.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
			{
				flag = false;
			}
			// Fractional x and width centre this header over the selector below: 56.27 + 212.45/2
			// = 162.495, against 25 + 275/2 = 162.5 for the selector.
			WhichLabel = MW.GetFirstGroup().AddControl("WhichText", Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Edit Part", 56.27f, 110f, 212.45f, 20f);
			if (WhichLabel != null)
			{
				WhichLabel.SetAutoFit(true);
				WhichLabel.SetFont("Main");
				WhichLabel.SetColour(1f, 1f, 1f, 0.7f);
				WhichLabel.SetScale(1f, 1f);
				WhichLabel.SetAlignment(TextRenderer.HorizontalAlignment.Center);
				// Labels get a text key besides their literal text; value controls below get none.
				WhichLabel.SetTextKey("EditBoard_WhichText");
			}
			else
			{
				flag = false;
			}
			WhichValue = MW.GetFirstGroup().AddControl("Which", Control.ControlKind.Input2, "MWIN_TEXBUT_DEFAULT", "", 25f, 135f, 275f, 20f);
			if (WhichValue != null)
			{
				WhichValue.SetAutoFit(true);
				WhichValue.SetFont("Main");
				WhichValue.SetColour(1f, 1f, 1f, 0.7f);
				WhichValue.SetScale(1f, 1f);
				WhichValue.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
			{
				flag = false;
			}
			// Close button at x 285 with width 25 ends at x 310, the left panel's right edge, and
			// sits at the panel's top y of 105, so it occupies the panel's top-right corner.
			CloseButton = MW.GetFirstGroup().AddControl("Close", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "X", 285f, 105f, 25f, 20f);
			if (CloseButton != null)
			{
				CloseButton.SetAutoFit(true);
				CloseButton.SetFont("Main");
				CloseButton.SetColour(1f, 1f, 1f, 0.7f);
				CloseButton.SetScale(1f, 1f);
				CloseButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
			{
				flag = false;
			}
			// Form rows from here on use one grid: right-aligned labels at x 25 to 95, value
			// fields at x 100 to 300, rows 20 units apart from y 170, with text scaled 0.75 wide
			// and 0.9 high.
			TypeLabel = MW.GetFirstGroup().AddControl("TypeText", Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Type", 25f, 170f, 70f, 15f);
			if (TypeLabel != null)
			{
				TypeLabel.SetFont("Main");
				TypeLabel.SetColour(1f, 1f, 1f, 0.7f);
				TypeLabel.SetScale(0.75f, 0.9f);
				TypeLabel.SetAlignment(TextRenderer.HorizontalAlignment.Right);
				TypeLabel.SetTextKey("EditBoard_TypeText");
			}
			else
			{
				flag = false;
			}
			TypeValue = MW.GetFirstGroup().AddControl("SeType", Control.ControlKind.Input2, "MWIN_TEXBUT_DEFAULT", "", 100f, 170f, 200f, 15f);
			if (TypeValue != null)
			{
				TypeValue.SetFont("Main");
				TypeValue.SetColour(1f, 1f, 1f, 0.7f);
				TypeValue.SetScale(0.75f, 0.9f);
				TypeValue.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
			{
				flag = false;
			}
			ShapeLabel = MW.GetFirstGroup().AddControl("ShapeText", Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Shape", 25f, 190f, 70f, 15f);
			if (ShapeLabel != null)
			{
				ShapeLabel.SetFont("Main");
				ShapeLabel.SetColour(1f, 1f, 1f, 0.7f);
				ShapeLabel.SetScale(0.75f, 0.9f);
				ShapeLabel.SetAlignment(TextRenderer.HorizontalAlignment.Right);
				ShapeLabel.SetTextKey("EditBoard_ShapeText");
			}
			else
			{
				flag = false;
			}
			ShapeValue = MW.GetFirstGroup().AddControl("Shape", Control.ControlKind.Input2, "MWIN_TEXBUT_DEFAULT", "", 100f, 190f, 200f, 15f);
			if (ShapeValue != null)
			{
				ShapeValue.SetFont("Main");
				ShapeValue.SetColour(1f, 1f, 1f, 0.7f);
				ShapeValue.SetScale(0.75f, 0.9f);
				ShapeValue.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
			{
				flag = false;
			}
			FileLabel = MW.GetFirstGroup().AddControl("FileText", Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "File", 25f, 210f, 70f, 15f);
			if (FileLabel != null)
			{
				FileLabel.SetFont("Main");
				FileLabel.SetColour(1f, 1f, 1f, 0.7f);
				FileLabel.SetScale(0.75f, 0.9f);
				FileLabel.SetAlignment(TextRenderer.HorizontalAlignment.Right);
				FileLabel.SetTextKey("EditBoard_FileText");
			}
			else
			{
				flag = false;
			}
			// File row at y 210: the name box spans x 100 to 235 and Browse spans x 245 to 300.
			FileName = MW.GetFirstGroup().AddControl("Filename", Control.ControlKind.Button, "Black2", "", 100f, 210f, 135f, 15f);
			if (FileName != null)
			{
				FileName.SetFont("Main");
				FileName.SetColour(1f, 1f, 1f, 0.7f);
				FileName.SetScale(0.75f, 0.9f);
				FileName.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
			{
				flag = false;
			}
			// Dropdown shares the y 210 row with the file name box and Browse button and spans
			// their whole x 100 to 300 range, so it is drawn over both.
			Textures = MW.GetFirstGroup().AddControl("Textures", Control.ControlKind.Dropdown, "MWIN_TEXBUT_DEFAULT", "Row 1", 100f, 210f, 200f, 15f);
			if (Textures != null)
			{
				Textures.SetFont("Main");
				Textures.SetColour(1f, 1f, 1f, 0.7f);
				Textures.SetScale(0.75f, 0.9f);
				Textures.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
			{
				flag = false;
			}
			LitLabel = MW.GetFirstGroup().AddControl("LitText", Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Lighting", 25f, 230f, 70f, 15f);
			if (LitLabel != null)
			{
				LitLabel.SetFont("Main");
				LitLabel.SetColour(1f, 1f, 1f, 0.7f);
				LitLabel.SetScale(0.75f, 0.9f);
				LitLabel.SetAlignment(TextRenderer.HorizontalAlignment.Right);
				// Uses the key "Lights_Title" instead of an "EditBoard_" key like the other
				// labels.
				LitLabel.SetTextKey("Lights_Title");
			}
			else
			{
				flag = false;
			}
			LitValue = MW.GetFirstGroup().AddControl("Lit", Control.ControlKind.Input2, "MWIN_TEXBUT_DEFAULT", "", 100f, 230f, 200f, 15f);
			if (LitValue != null)
			{
				LitValue.SetFont("Main");
				LitValue.SetColour(1f, 1f, 1f, 0.7f);
				LitValue.SetScale(0.75f, 0.9f);
				LitValue.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
			{
				flag = false;
			}
			GradientLabel = MW.GetFirstGroup().AddControl("GradientText", Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Gradient", 25f, 250f, 70f, 15f);
			if (GradientLabel != null)
			{
				GradientLabel.SetFont("Main");
				GradientLabel.SetColour(1f, 1f, 1f, 0.7f);
				GradientLabel.SetScale(0.75f, 0.9f);
				GradientLabel.SetAlignment(TextRenderer.HorizontalAlignment.Right);
				GradientLabel.SetTextKey("EditBoard_GradientText");
			}
			else
			{
				flag = false;
			}
			GradientValue = MW.GetFirstGroup().AddControl("Gradient", Control.ControlKind.Input2, "MWIN_TEXBUT_DEFAULT", "", 100f, 250f, 200f, 15f);
			if (GradientValue != null)
			{
				GradientValue.SetFont("Main");
				GradientValue.SetColour(1f, 1f, 1f, 0.7f);
				GradientValue.SetScale(0.75f, 0.9f);
				GradientValue.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
			{
				flag = false;
			}
			BrowseButton = MW.GetFirstGroup().AddControl("Browse", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Browse...", 245f, 210f, 55f, 15f);
			if (BrowseButton != null)
			{
				BrowseButton.SetFont("Main");
				BrowseButton.SetColour(1f, 1f, 1f, 0.7f);
				BrowseButton.SetScale(0.75f, 0.9f);
				BrowseButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
				BrowseButton.SetTextKey("EditBoard_Browse");
			}
			else
			{
				flag = false;
			}
			// Colour rows are 30 high instead of 15 and 35 apart (y 270 and 305), so the tiling
			// rows resume at y 340.
			Colour1Label = MW.GetFirstGroup().AddControl("Colour1Text", Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Colour 1", 25f, 270f, 70f, 30f);
			if (Colour1Label != null)
			{
				Colour1Label.SetFont("Main");
				Colour1Label.SetColour(1f, 1f, 1f, 0.7f);
				Colour1Label.SetScale(0.75f, 0.9f);
				Colour1Label.SetAlignment(TextRenderer.HorizontalAlignment.Right);
				Colour1Label.SetTextKey("EditBoard_Colour1Text");
			}
			else
			{
				flag = false;
			}
			// Picker text is a single space, unlike the empty text used for the input fields.
			Colour1Value = MW.GetFirstGroup().AddColourPicker("Colour1", "MWIN_TEXBUT_DEFAULT", " ", 100f, 270f, 200f, 30f);
			if (Colour1Value != null)
			{
				Colour1Value.SetFont("Main");
				Colour1Value.SetColour(1f, 1f, 1f, 0.7f);
				Colour1Value.SetScale(0.75f, 0.9f);
				Colour1Value.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
			{
				flag = false;
			}
			Colour2Label = MW.GetFirstGroup().AddControl("Colour2Text", Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Colour 2", 25f, 305f, 70f, 30f);
			if (Colour2Label != null)
			{
				Colour2Label.SetFont("Main");
				Colour2Label.SetColour(1f, 1f, 1f, 0.7f);
				Colour2Label.SetScale(0.75f, 0.9f);
				Colour2Label.SetAlignment(TextRenderer.HorizontalAlignment.Right);
				Colour2Label.SetTextKey("EditBoard_Colour2Text");
			}
			else
			{
				flag = false;
			}
			Colour2Value = MW.GetFirstGroup().AddColourPicker("Colour2", "MWIN_TEXBUT_DEFAULT", " ", 100f, 305f, 200f, 30f);
			if (Colour2Value != null)
			{
				Colour2Value.SetFont("Main");
				Colour2Value.SetColour(1f, 1f, 1f, 0.7f);
				Colour2Value.SetScale(0.75f, 0.9f);
				Colour2Value.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
			{
				flag = false;
			}
			XTilingLabel = MW.GetFirstGroup().AddControl("XTilingText", Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Horz. Tiling", 25f, 340f, 70f, 15f);
			if (XTilingLabel != null)
			{
				XTilingLabel.SetFont("Main");
				XTilingLabel.SetColour(1f, 1f, 1f, 0.7f);
				XTilingLabel.SetScale(0.75f, 0.9f);
				XTilingLabel.SetAlignment(TextRenderer.HorizontalAlignment.Right);
				XTilingLabel.SetTextKey("EditBoard_XTilingText");
			}
			else
			{
				flag = false;
			}
			XTilingValue = MW.GetFirstGroup().AddControl("XTiling", Control.ControlKind.Input2, "MWIN_TEXBUT_DEFAULT", "", 100f, 340f, 200f, 15f);
			if (XTilingValue != null)
			{
				XTilingValue.SetFont("Main");
				XTilingValue.SetColour(1f, 1f, 1f, 0.7f);
				XTilingValue.SetScale(0.75f, 0.9f);
				XTilingValue.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
			{
				flag = false;
			}
			YTilingLabel = MW.GetFirstGroup().AddControl("YTilingText", Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Vert. Tiling", 25f, 360f, 70f, 15f);
			if (YTilingLabel != null)
			{
				YTilingLabel.SetFont("Main");
				YTilingLabel.SetColour(1f, 1f, 1f, 0.7f);
				YTilingLabel.SetScale(0.75f, 0.9f);
				YTilingLabel.SetAlignment(TextRenderer.HorizontalAlignment.Right);
				YTilingLabel.SetTextKey("EditBoard_YTilingText");
			}
			else
			{
				flag = false;
			}
			YTilingValue = MW.GetFirstGroup().AddControl("YTiling", Control.ControlKind.Input2, "MWIN_TEXBUT_DEFAULT", "", 100f, 360f, 200f, 15f);
			if (YTilingValue != null)
			{
				YTilingValue.SetFont("Main");
				YTilingValue.SetColour(1f, 1f, 1f, 0.7f);
				YTilingValue.SetScale(0.75f, 0.9f);
				YTilingValue.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
			{
				flag = false;
			}
			ExtraSizeLabel = MW.GetFirstGroup().AddControl("ExtraSizeText", Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Extra Size", 25f, 380f, 70f, 15f);
			if (ExtraSizeLabel != null)
			{
				ExtraSizeLabel.SetFont("Main");
				ExtraSizeLabel.SetColour(1f, 1f, 1f, 0.7f);
				ExtraSizeLabel.SetScale(0.75f, 0.9f);
				ExtraSizeLabel.SetAlignment(TextRenderer.HorizontalAlignment.Right);
				ExtraSizeLabel.SetTextKey("EditBoard_ExtraSizeText");
			}
			else
			{
				flag = false;
			}
			// Size rows split the value column: width slider x 100 to 185, height slider x 190 to
			// 275, and a "?" button at x 285 to 300.
			ExtraWidth = MW.GetFirstGroup().AddSlider("ExtraWidth", "MWIN_TEXBUT_DEFAULT", "", 100f, 380f, 85f, 15f);
			if (ExtraWidth != null)
			{
				ExtraWidth.SetFont("Main");
				ExtraWidth.SetColour(1f, 1f, 1f, 0.7f);
				ExtraWidth.SetScale(0.75f, 0.9f);
				ExtraWidth.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
			{
				flag = false;
			}
			ExtraHeight = MW.GetFirstGroup().AddSlider("ExtraHeight", "MWIN_TEXBUT_DEFAULT", "", 190f, 380f, 85f, 15f);
			if (ExtraHeight != null)
			{
				ExtraHeight.SetFont("Main");
				ExtraHeight.SetColour(1f, 1f, 1f, 0.7f);
				ExtraHeight.SetScale(0.75f, 0.9f);
				ExtraHeight.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
			{
				flag = false;
			}
			ExtraSizeInfo = MW.GetFirstGroup().AddControl("ExtraSizeInfo", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "?", 285f, 380f, 15f, 15f);
			if (ExtraSizeInfo != null)
			{
				ExtraSizeInfo.SetFont("Main");
				ExtraSizeInfo.SetColour(1f, 1f, 1f, 0.7f);
				// "?" buttons keep full 1x1 scale, as the header controls do, while the form rows
				// use 0.75x0.9.
				ExtraSizeInfo.SetScale(1f, 1f);
				ExtraSizeInfo.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
			{
				flag = false;
			}
			// Right panel at x 330, y 105, size 290x270, spanning x 330 to 620 and y 105 to 375,
			// beside the form panel with a 20-unit gap.
			RenderBackground = MW.GetFirstGroup().AddControl("RenderBg", Control.ControlKind.Text2, "Back3", "", 330f, 105f, 290f, 270f);
			if (RenderBackground != null)
			{
				RenderBackground.SetFont("Main");
				RenderBackground.SetColour(1f, 1f, 1f, 0.7f);
				RenderBackground.SetScale(1f, 1f);
				RenderBackground.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
			{
				flag = false;
			}
			// Last form row, at y 400, is built after the right panel but uses the same column
			// grid as the extra-size row above it.
			PlayingAreaSizeLabel = MW.GetFirstGroup().AddControl("PlayingAreaSizeText", Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Playing Area", 25f, 400f, 70f, 15f);
			if (PlayingAreaSizeLabel != null)
			{
				PlayingAreaSizeLabel.SetFont("Main");
				PlayingAreaSizeLabel.SetColour(1f, 1f, 1f, 0.7f);
				PlayingAreaSizeLabel.SetScale(0.75f, 0.9f);
				PlayingAreaSizeLabel.SetAlignment(TextRenderer.HorizontalAlignment.Right);
				PlayingAreaSizeLabel.SetTextKey("EditBoard_PlayingAreaSizeText");
			}
			else
			{
				flag = false;
			}
			PlayingAreaWidth = MW.GetFirstGroup().AddSlider("PlayingAreaWidth", "MWIN_TEXBUT_DEFAULT", "", 100f, 400f, 85f, 15f);
			if (PlayingAreaWidth != null)
			{
				PlayingAreaWidth.SetFont("Main");
				PlayingAreaWidth.SetColour(1f, 1f, 1f, 0.7f);
				PlayingAreaWidth.SetScale(0.75f, 0.9f);
				PlayingAreaWidth.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
			{
				flag = false;
			}
			PlayingAreaHeight = MW.GetFirstGroup().AddSlider("PlayingAreaHeight", "MWIN_TEXBUT_DEFAULT", "", 190f, 400f, 85f, 15f);
			if (PlayingAreaHeight != null)
			{
				PlayingAreaHeight.SetFont("Main");
				PlayingAreaHeight.SetColour(1f, 1f, 1f, 0.7f);
				PlayingAreaHeight.SetScale(0.75f, 0.9f);
				PlayingAreaHeight.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
			{
				flag = false;
			}
			PlayingAreaSizeInfo = MW.GetFirstGroup().AddControl("PlayingAreaSizeInfo", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "?", 285f, 400f, 15f, 15f);
			if (PlayingAreaSizeInfo != null)
			{
				PlayingAreaSizeInfo.SetFont("Main");
				PlayingAreaSizeInfo.SetColour(1f, 1f, 1f, 0.7f);
				PlayingAreaSizeInfo.SetScale(1f, 1f);
				PlayingAreaSizeInfo.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
			{
				flag = false;
			}
			// A single error is logged for any number of failed adds; the individual failures show
			// as null fields.
			if (!flag)
			{
				Log2.Error("Could not add button(s) to window");
				return false;
			}
			return true;
		}
		/// <summary>
		/// Clears the collection, the window and every control, but leaves Desktop alone; the
		/// constructors call it before attaching a host.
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
