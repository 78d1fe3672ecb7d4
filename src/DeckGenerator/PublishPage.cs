/*
 * Going by its labels, this builds a fixed 640 by 450 window for sending a card deck. It holds a
 * name field, a country dropdown, two agreement inputs, a status text and a Send button. Bind adds
 * a "Publish" collection to a desktop, CreateWindow adds one window to it, and AddButtons places
 * the controls in that window's first group. The collection, the window and the controls are held
 * in public fields, which Initialize and AddButtons clear before building. The event hooks are
 * empty and Dispatch handles nothing, so only the layout is produced.
 */
namespace DeckGenerator
{
	public class PublishPage : Core.ScreenElement
	{
		/// <summary>
		/// Host of the bound screen, copied by SetController; null when the page has no host.
		/// </summary>
		public App.AppGame Screen4;
public Core.WindowGroup PublishCollection;
public Core.Window Window;
public Core.Control Background;
public Core.Control NameLabel;
public Core.Control NameInput;
public Core.Control CountryLabel;
public Core.Control CountryInput;
public Core.Control CopyLabel;
public Core.Control CopyInput;
public Core.Control AllowLabel;
public Core.Control AllowInput;
public Core.Control StatusLabel;
public Core.Control SendButton;
		/// <summary>
		/// Initialize clears the fields before SetController fills Screen4. Without a host, Screen4
		/// is read from the base class's Screen only if that is already set.
		/// </summary>
		public PublishPage(Core.MessageWindowManager manager, Core.ScreenHost host) : base(manager, host)
		{
Screen4 = null;
this.Initialize();
if(host != null) 
{
this.SetController(host);
}
if(Screen != null) 
{
Screen4 = Screen.Host;
}
		}
		
		public PublishPage(Core.ScreenHost host) : base(host)
		{
Screen4 = null;
this.Initialize();
if(host != null) 
{
this.SetController(host);
}
if(Screen != null) 
{
Screen4 = Screen.Host;
}
		}
		
		/// <summary>
		/// The assert guards the Screen.Host read that follows. Each call rebinds Screen and
		/// Screen4.
		/// </summary>
		public void SetController(Core.ScreenHost host)
		{
App.Log2.Assert(host != null && host.GetScreen() != null,"");
base.SetController(host);
Screen = host.GetScreen();
Screen4 = Screen.Host;
		}
		
		/// <summary>
		/// Binding happens before TryEnter so Screen4 matches the host entering this page.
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
		/// No control event is handled here; false is returned for all of them.
		/// </summary>
		public override bool Dispatch(Core.Control control, Core.Control.ControlEvent controlEvent)
		{
return false;
		}
		
		/// <summary>
		/// Fails with a log entry for a null manager, otherwise reports whether the collection was
		/// built.
		/// </summary>
		public override bool Bind(Core.MessageWindowManager manager)
		{
if(manager == null) 
{
App.Log2.Error("No mwinp");
return false;
}
if(this.CreatePublishCollection(manager, manager.GetDesktop()) == null) 
{
return false;
}
return true;
		}
		
		/// <summary>
		/// PublishCollection stays null unless a group is created. The desktop argument takes
		/// precedence, and the manager's desktop is the fallback.
		/// </summary>
		public Core.WindowGroup CreatePublishCollection(Core.MessageWindowManager manager, Core.CollectionManager desktop)
		{
PublishCollection = null;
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
group = collections.AddCollection("Publish");
if(group != null) 
{
bool done;
done = false;
// Both layout branches call CreateWindow with the same group, and its result is not checked before
// the group is returned.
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
App.Log2.Error("Could not create collection 'Publish'");
return null;
}
PublishCollection = group;
return group;
		}
		
		/// <summary>
		/// Returns true for any non-null window whatever AddButtons reports, because both branches
		/// set done.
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
		/// Same window geometry as the print page: 640 by 450 at 0,30, not draggable, with a Back
		/// hide button only.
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
Title = "Send your card deck to TelriLia",
HideButtonText = "Back",
ExtraButtonText = null,
TitleKey = "Publish_Title",
HideButtonToken = "Common_ButtonGoBack",
ExtraButtonToken = null,
};
// This overrides the layout that CreatePublishCollection copied from the manager.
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
// Failure here is only logged; the window is still returned and gets this page as its popup menu.
if(!this.AddButtons(Window)) 
{
App.Log2.Error("Could not add buttons to window");
}
Window.SetPopupMenu(this);
return Window;
		}
		
		/// <summary>
		/// The controls are cleared first, so any that fail to add stay null. The later ones are
		/// still attempted, and a single missing control makes the result false.
		/// </summary>
		public bool AddButtons(Core.Window window)
		{
Background = null;
NameLabel = null;
NameInput = null;
CountryLabel = null;
CountryInput = null;
CopyLabel = null;
CopyInput = null;
AllowLabel = null;
AllowInput = null;
StatusLabel = null;
SendButton = null;
if(window == null) 
{
App.Log2.Error("No window");
return false;
}
bool ok;
ok = true;
// The background runs from 134.45 to 505.55, centred at 134.45 + 371.1 / 2 = 320.
Background = window.GetFirstGroup().AddControl("Bg", Core.Control.ControlKind.Button, "Back1", "", 134.45f, 5f, 371.1f, 305f);
if(Background != null) 
{
Background.SetFont("Main");
Background.SetColour(1f, 1f, 1f, 0.7f);
Background.SetScale(1f, 1f);
Background.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
} else {
ok = false;
}
// The name and country rows pair a right-aligned label (about 190 to 290, drawn at 0.9 scale) with
// an input from 294.55 to 449.64.
NameLabel = window.GetFirstGroup().AddControl("NameText", Core.Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Your Name", 190.36f, 25f, 99.96f, 20f);
if(NameLabel != null) 
{
NameLabel.SetEnabled(true);
NameLabel.SetFont("Main");
NameLabel.SetColour(1f, 1f, 1f, 0.7f);
NameLabel.SetScale(0.9f, 0.9f);
NameLabel.SetAlignment(App.TextRenderer.HorizontalAlignment.Right);
NameLabel.SetTextKey("Publish_NameText");
} else {
ok = false;
}
NameInput = window.GetFirstGroup().AddControl("Name", Core.Control.ControlKind.Field, "MWIN_TEXBUT_DEFAULT", "Unset", 294.55f, 25f, 155.09f, 20f);
if(NameInput != null) 
{
NameInput.SetEnabled(true);
NameInput.SetFont("Main");
NameInput.SetColour(1f, 1f, 1f, 0.7f);
NameInput.SetScale(1f, 1f);
NameInput.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
} else {
ok = false;
}
CountryLabel = window.GetFirstGroup().AddControl("CountryText", Core.Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Your Country", 191.3f, 55f, 99.96f, 20f);
if(CountryLabel != null) 
{
CountryLabel.SetEnabled(true);
CountryLabel.SetFont("Main");
CountryLabel.SetColour(1f, 1f, 1f, 0.7f);
CountryLabel.SetScale(0.9f, 0.9f);
CountryLabel.SetAlignment(App.TextRenderer.HorizontalAlignment.Right);
CountryLabel.SetTextKey("Publish_CountryText");
} else {
ok = false;
}
CountryInput = window.GetFirstGroup().AddControl("Country", Core.Control.ControlKind.Dropdown, "MWIN_TEXBUT_DEFAULT", "Row 1", 294.55f, 55f, 155.09f, 20f);
if(CountryInput != null) 
{
CountryInput.SetEnabled(true);
CountryInput.SetFont("Main");
CountryInput.SetColour(1f, 1f, 1f, 0.7f);
CountryInput.SetScale(1f, 1f);
CountryInput.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
} else {
ok = false;
}
// The agreement texts span 141.46 to 498.54, centred on 320. Each input below one is centred there
// too: 271.88 + 96.24 / 2 = 320.
CopyLabel = window.GetFirstGroup().AddControl("CopyText", Core.Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "I Agree that this deck does not contain any copyright images:", 141.46f, 100f, 357.08f, 20f);
if(CopyLabel != null) 
{
CopyLabel.SetEnabled(true);
CopyLabel.SetFont("Main");
CopyLabel.SetColour(1f, 1f, 1f, 0.7f);
CopyLabel.SetScale(0.9f, 0.9f);
CopyLabel.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
CopyLabel.SetTextKey("Publish_CopyText");
} else {
ok = false;
}
CopyInput = window.GetFirstGroup().AddControl("Copy", Core.Control.ControlKind.Input2, "MWIN_TEXBUT_DEFAULT", "", 271.88f, 125f, 96.24f, 20f);
if(CopyInput != null) 
{
CopyInput.SetEnabled(true);
CopyInput.SetFont("Main");
CopyInput.SetColour(1f, 1f, 1f, 0.7f);
CopyInput.SetScale(1f, 1f);
CopyInput.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
} else {
ok = false;
}
AllowLabel = window.GetFirstGroup().AddControl("AllowText", Core.Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "I allow TelriLia to modify and/or distribute my deck:", 141.46f, 160f, 357.08f, 20f);
if(AllowLabel != null) 
{
AllowLabel.SetEnabled(true);
AllowLabel.SetFont("Main");
AllowLabel.SetColour(1f, 1f, 1f, 0.7f);
AllowLabel.SetScale(0.9f, 0.9f);
AllowLabel.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
AllowLabel.SetTextKey("Publish_AllowText");
} else {
ok = false;
}
AllowInput = window.GetFirstGroup().AddControl("Allow", Core.Control.ControlKind.Input2, "MWIN_TEXBUT_DEFAULT", "", 271.88f, 185f, 96.24f, 20f);
if(AllowInput != null) 
{
AllowInput.SetEnabled(true);
AllowInput.SetFont("Main");
AllowInput.SetColour(1f, 1f, 1f, 0.7f);
AllowInput.SetScale(1f, 1f);
AllowInput.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
} else {
ok = false;
}
// The status text uses the "Black" texture and starts as "Unset". It gets no text key and no
// SetEnabled call, unlike the labels above.
StatusLabel = window.GetFirstGroup().AddControl("Status", Core.Control.ControlKind.Text2, "Black", "Unset", 143.91f, 225f, 352.17f, 25f);
if(StatusLabel != null) 
{
StatusLabel.SetFont("Main");
StatusLabel.SetColour(1f, 1f, 1f, 0.7f);
StatusLabel.SetScale(1f, 1f);
StatusLabel.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
} else {
ok = false;
}
// 276 + 88 / 2 = 320, so Send sits centred under the status line.
SendButton = window.GetFirstGroup().AddControl("Send", Core.Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Send", 276f, 265f, 88f, 30f);
if(SendButton != null) 
{
SendButton.SetFont("Main");
SendButton.SetColour(1f, 1f, 1f, 0.7f);
SendButton.SetScale(1f, 1f);
SendButton.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
SendButton.SetTextKey("Publish_Send");
} else {
ok = false;
}
if(!ok) 
{
App.Log2.Error("Could not add button(s) to window");
return false;
}
return true;
		}
		
		/// <summary>
		/// Clears the collection, window and control references; Screen4 is left to the
		/// constructors.
		/// </summary>
		public override void Initialize()
		{
PublishCollection = null;
Window = null;
Background = null;
NameLabel = null;
NameInput = null;
CountryLabel = null;
CountryInput = null;
CopyLabel = null;
CopyInput = null;
AllowLabel = null;
AllowInput = null;
StatusLabel = null;
SendButton = null;
		}
		
	}
}
