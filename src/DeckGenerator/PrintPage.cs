/*
 * Going by its labels, this builds a fixed 640 by 450 window for the print settings of a card deck
 * (card background, image size, blur) and a button that creates the files. Bind is the entry
 * point: CreatePrintCollection adds a "Print" collection to a desktop, CreateWindow adds one
 * window to it, and AddButtons fills that window's first group with the controls. The collection,
 * the window and every control are kept in public fields, which Initialize and AddButtons reset to
 * null before they rebuild. The event hooks are empty and Dispatch handles no event, so the page
 * only builds its layout.
 */
namespace DeckGenerator
{
	public class PrintPage : Core.ScreenElement
	{
		/// <summary>
		/// Host of the bound screen, copied in SetController; stays null when the page is built
		/// without a host.
		/// </summary>
		public App.AppGame Display;
public Core.WindowGroup PrintCollection;
public Core.Window Window;
public Core.Control Background;
public Core.Control InfoLabel;
public Core.Control CardShapeLabel;
public Core.Control CardShapeInput;
public Core.Control CardShapeHelp;
public Core.Control ImagesSizeLabel;
public Core.Control ImagesSizeInput;
public Core.Control ImagesSizeHelp;
public Core.Control BlurCardsLabel;
public Core.Control BlurCardsInput;
public Core.Control BlurHelp;
public Core.Control CreateFilesButton;
public Core.Control NoteLabel;
		/// <summary>
		/// Initialize runs first so every field starts null. SetController is skipped for a null
		/// host, and Display is then read from the base class's Screen only if that is already set.
		/// </summary>
		public PrintPage(Core.MessageWindowManager manager, Core.ScreenHost host) : base(manager, host)
		{
Display = null;
this.Initialize();
if(host != null) 
{
this.SetController(host);
}
if(Screen != null) 
{
Display = Screen.Host;
}
		}
		
		/// <summary>
		/// Same sequence as the other constructor; only the base constructor differs.
		/// </summary>
		public PrintPage(Core.ScreenHost host) : base(host)
		{
Display = null;
this.Initialize();
if(host != null) 
{
this.SetController(host);
}
if(Screen != null) 
{
Display = Screen.Host;
}
		}
		
		/// <summary>
		/// Screen.Host is read right after the assert, so the assert's condition is what keeps a
		/// null host or screen from failing here. Each call replaces Screen and Display.
		/// </summary>
		public void SetController(Core.ScreenHost host)
		{
App.Log2.Assert(host != null && host.GetScreen() != null,"");
base.SetController(host);
Screen = host.GetScreen();
Display = Screen.Host;
		}
		
		/// <summary>
		/// Binds to the host before TryEnter so Display is current when the page is entered; the
		/// result is TryEnter's answer.
		/// </summary>
		public bool Show(Core.ScreenHost host, App.ScreenId id)
		{
App.Log2.Assert(host != null,"");
this.SetController(host);
return host.TryEnter(id, this);
		}
		
		public override void ApplyData(object data)
		{
		}
		
		public override void Update()
		{
		}
		
		public override void HandleEvent(Core.ScreenView view)
		{
		}
		
		/// <summary>
		/// Returns false for every control and event, so no event is reported as handled by this
		/// page.
		/// </summary>
		public override bool Dispatch(Core.Control control, Core.Control.ControlEvent controlEvent)
		{
return false;
		}
		
		/// <summary>
		/// Succeeds only when the collection was created. A null manager is logged and fails before
		/// any collection is added.
		/// </summary>
		public override bool Bind(Core.MessageWindowManager manager)
		{
if(manager == null) 
{
App.Log2.Error("No mwinp");
return false;
}
if(this.CreatePrintCollection(manager, manager.GetDesktop()) == null) 
{
return false;
}
return true;
		}
		
		/// <summary>
		/// PrintCollection is cleared first and assigned only once a group exists, so a failed call
		/// leaves it null. A non-null desktop argument is used in preference to the manager's own
		/// desktop.
		/// </summary>
		public Core.WindowGroup CreatePrintCollection(Core.MessageWindowManager manager, Core.CollectionManager desktop)
		{
PrintCollection = null;
if(manager == null) 
{
App.Log2.Error("No mwinp");
return null;
}
Core.CollectionManager collections;
if(desktop != null) 
{
collections = desktop;
} else {
collections = manager.GetDesktop();
if(collections == null) 
{
App.Log2.Error("Could not get default desktop");
return null;
}
}
Core.WindowGroup group;
group = collections.AddCollection("Print");
if(group != null) 
{
bool done;
done = false;
// The group takes the manager's layout, but both branches call CreateWindow, so the window is
// built the same way for any layout. CreateWindow's result is not checked, so a group without a
// window is still returned.
group.SetLayout(manager.GetLayout());
if(manager.GetLayout() == App.AppGame.Layout.Desktop) 
{
this.CreateWindow(group);
done = true;
}
if(!done) 
{
this.CreateWindow(group);
done = true;
}
} else {
App.Log2.Error("Could not create collection 'Print'");
return null;
}
PrintCollection = group;
return group;
		}
		
		/// <summary>
		/// Both branches set done, so any non-null window yields true; the result of AddButtons is
		/// not passed on.
		/// </summary>
		public bool ApplyLayout(App.AppGame.Layout layout, Core.Window window)
		{
if(window == null) 
{
App.Log2.ReportDoesNotExist(null);
return false;
}
bool done;
done = false;
if(layout == App.AppGame.Layout.Desktop) 
{
this.AddButtons(window);
done = true;
}
if(!done) 
{
this.AddButtons(window);
done = true;
}
return done;
		}
		
		/// <summary>
		/// The options fix the window at 0,30, size 640 by 450, with no dragging and a single hide
		/// button labelled Back. Window is cleared first so a failed add leaves it null.
		/// </summary>
		public Core.Window CreateWindow(Core.WindowGroup group)
		{
Window = null;
Core.Window.WindowOptions options;
options = new Core.Window.WindowOptions()
			{
Placement = Core.Window.WindowPlacement.Default,
X = 0f,
Y = 30f,
Width = 640f,
Height = 450f,
DragMode = Core.Window.DragMode.None,
HasTitleBar = true,
HasExtraButton = false,
HasHideButton = true,
BackgroundTexture = "MWIN_TEXBUT_DEFAULT",
HideTexture = "MWIN_TEXBUT_DEFAULT",
ExtraTexture = null,
BorderTexture = "MWIN_TEXBUT_NONE",
Font = "Main",
Title = "Print Card Deck",
HideButtonText = "Back",
ExtraButtonText = null,
TitleKey = "Print_Title",
HideButtonToken = "Common_ButtonGoBack",
ExtraButtonToken = null,
};
// This sets the group to Desktop whatever layout CreatePrintCollection copied from the manager.
group.SetLayout(App.AppGame.Layout.Desktop);
Window = group.AddWindow("MainWin", options);
if(Window == null) 
{
App.Log2.Error("Could not add window");
return null;
}
Window.SetColour(1f, 1f, 1f, 0.7f);
Window.SetScale(1f, 1f);
Window.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
Window.SetScrollRange(0f, 0f);
// A failed AddButtons is only logged. The window is still returned and handed to SetPopupMenu with
// this page.
if(!this.AddButtons(Window)) 
{
App.Log2.Error("Could not add buttons to window");
}
Window.SetPopupMenu(this);
return Window;
		}
		
		/// <summary>
		/// Every control field is cleared first, so after a partial failure only the controls that
		/// were created are non-null. A failing control sets ok to false, but the later ones are
		/// still added. The result is false if any control is missing.
		/// </summary>
		public bool AddButtons(Core.Window window)
		{
Background = null;
InfoLabel = null;
CardShapeLabel = null;
CardShapeInput = null;
CardShapeHelp = null;
ImagesSizeLabel = null;
ImagesSizeInput = null;
ImagesSizeHelp = null;
BlurCardsLabel = null;
BlurCardsInput = null;
BlurHelp = null;
CreateFilesButton = null;
NoteLabel = null;
if(window == null) 
{
App.Log2.Error("No window");
return false;
}
bool ok;
ok = true;
// The background spans x 86 to 551 (86 + 465). Its centre, 318.5, sits near the window's midpoint
// of 320.
Background = window.GetFirstGroup().AddControl("Bg", Core.Control.ControlKind.Button, "Back1", "", 86f, 5f, 465f, 311f);
if(Background != null) 
{
Background.SetFont("Main");
Background.SetColour(1f, 1f, 1f, 0.7f);
Background.SetScale(1f, 1f);
Background.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
} else {
ok = false;
}
InfoLabel = window.GetFirstGroup().AddControl("Info", Core.Control.ControlKind.Text2, "Back4", "Pressing the \"Print\" button below will create a number of picture files.", 94f, 10f, 449f, 155f);
if(InfoLabel != null) 
{
InfoLabel.SetFont("Main");
InfoLabel.SetColour(1f, 1f, 1f, 0.7f);
InfoLabel.SetScale(0.9f, 0.9f);
InfoLabel.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
} else {
ok = false;
}
CardShapeLabel = window.GetFirstGroup().AddControl("CardShapeText", Core.Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Cards Background", 101.22f, 175f, 135f, 21f);
if(CardShapeLabel != null) 
{
CardShapeLabel.SetFont("Main");
CardShapeLabel.SetColour(1f, 1f, 1f, 0.7f);
CardShapeLabel.SetScale(1f, 1f);
CardShapeLabel.SetAlignment(App.TextRenderer.HorizontalAlignment.Right);
// The labels and the create button get a text key besides their literal text; the inputs, help
// buttons, info text and background get none.
CardShapeLabel.SetTextKey("Print_CardShapeText");
} else {
ok = false;
}
CardShapeInput = window.GetFirstGroup().AddControl("CardShape", Core.Control.ControlKind.Dropdown, "MWIN_TEXBUT_DEFAULT", "Row 1", 240f, 175f, 215f, 21f);
if(CardShapeInput != null) 
{
CardShapeInput.SetFont("Main");
CardShapeInput.SetColour(1f, 1f, 1f, 0.7f);
CardShapeInput.SetScale(1f, 1f);
CardShapeInput.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
} else {
ok = false;
}
CardShapeHelp = window.GetFirstGroup().AddControl("CardShapeInfo", Core.Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "?", 463f, 175f, 23.02f, 21f);
if(CardShapeHelp != null) 
{
CardShapeHelp.SetFont("Main");
CardShapeHelp.SetColour(1f, 1f, 1f, 0.7f);
CardShapeHelp.SetScale(1f, 1f);
CardShapeHelp.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
} else {
ok = false;
}
ImagesSizeLabel = window.GetFirstGroup().AddControl("ImagesSizeText", Core.Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Images Size", 101.22f, 200f, 135f, 21f);
if(ImagesSizeLabel != null) 
{
ImagesSizeLabel.SetFont("Main");
ImagesSizeLabel.SetColour(1f, 1f, 1f, 0.7f);
ImagesSizeLabel.SetScale(1f, 1f);
ImagesSizeLabel.SetAlignment(App.TextRenderer.HorizontalAlignment.Right);
ImagesSizeLabel.SetTextKey("Print_ImagesSizeText");
} else {
ok = false;
}
ImagesSizeInput = window.GetFirstGroup().AddControl("ImagesSize", Core.Control.ControlKind.Input2, "MWIN_TEXBUT_DEFAULT", "", 240f, 200f, 215f, 21f);
if(ImagesSizeInput != null) 
{
ImagesSizeInput.SetFont("Main");
ImagesSizeInput.SetColour(1f, 1f, 1f, 0.7f);
ImagesSizeInput.SetScale(1f, 1f);
ImagesSizeInput.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
} else {
ok = false;
}
ImagesSizeHelp = window.GetFirstGroup().AddControl("ImagesSizeInfo", Core.Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "?", 463f, 200f, 23.02f, 21f);
if(ImagesSizeHelp != null) 
{
ImagesSizeHelp.SetFont("Main");
ImagesSizeHelp.SetColour(1f, 1f, 1f, 0.7f);
ImagesSizeHelp.SetScale(1f, 1f);
ImagesSizeHelp.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
} else {
ok = false;
}
BlurCardsLabel = window.GetFirstGroup().AddControl("BlurCardsText", Core.Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Apply Blur to Cards", 101.22f, 225f, 135f, 21f);
if(BlurCardsLabel != null) 
{
BlurCardsLabel.SetFont("Main");
BlurCardsLabel.SetColour(1f, 1f, 1f, 0.7f);
BlurCardsLabel.SetScale(1f, 1f);
BlurCardsLabel.SetAlignment(App.TextRenderer.HorizontalAlignment.Right);
BlurCardsLabel.SetTextKey("Print_BlurCardsText");
} else {
ok = false;
}
BlurCardsInput = window.GetFirstGroup().AddControl("BlurCards", Core.Control.ControlKind.Input2, "MWIN_TEXBUT_DEFAULT", "Prev", 240f, 225f, 215f, 21f);
if(BlurCardsInput != null) 
{
BlurCardsInput.SetFont("Main");
BlurCardsInput.SetColour(1f, 1f, 1f, 0.7f);
BlurCardsInput.SetScale(1f, 1f);
BlurCardsInput.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
} else {
ok = false;
}
BlurHelp = window.GetFirstGroup().AddControl("BlurInfo", Core.Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "?", 463f, 225f, 23.02f, 21f);
if(BlurHelp != null) 
{
BlurHelp.SetFont("Main");
BlurHelp.SetColour(1f, 1f, 1f, 0.7f);
BlurHelp.SetScale(1f, 1f);
BlurHelp.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
} else {
ok = false;
}
// 226.5 + 187 / 2 = 320, which centres the button in the 640-wide window.
CreateFilesButton = window.GetFirstGroup().AddControl("CreateFiles", Core.Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Create Files for Printing", 226.5f, 255f, 187f, 28f);
if(CreateFilesButton != null) 
{
CreateFilesButton.SetFont("Main");
CreateFilesButton.SetColour(1f, 1f, 1f, 0.7f);
CreateFilesButton.SetScale(1f, 1f);
CreateFilesButton.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
CreateFilesButton.SetTextKey("Print_CreateFiles");
} else {
ok = false;
}
NoteLabel = window.GetFirstGroup().AddControl("Note1", Core.Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Note: The file creation process can take some time.", 89f, 290f, 465f, 18f);
if(NoteLabel != null) 
{
NoteLabel.SetFont("Main");
NoteLabel.SetColour(1f, 1f, 1f, 0.7f);
NoteLabel.SetScale(1f, 1f);
NoteLabel.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
NoteLabel.SetTextKey("Print_Note1");
} else {
ok = false;
}
// One error covers every failed control; which control failed shows only as a null field.
if(!ok) 
{
App.Log2.Error("Could not add button(s) to window");
return false;
}
return true;
		}
		
		/// <summary>
		/// Resets the collection, window and control references but not Display, which the
		/// constructors set separately.
		/// </summary>
		public override void Initialize()
		{
PrintCollection = null;
Window = null;
Background = null;
InfoLabel = null;
CardShapeLabel = null;
CardShapeInput = null;
CardShapeHelp = null;
ImagesSizeLabel = null;
ImagesSizeInput = null;
ImagesSizeHelp = null;
BlurCardsLabel = null;
BlurCardsInput = null;
BlurHelp = null;
CreateFilesButton = null;
NoteLabel = null;
		}
		
	}
}
