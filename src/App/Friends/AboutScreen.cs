/*
 * Builds and holds an about screen: one window group containing one titled window that is filled
 * with labels, buttons, a framed details area and a dialogue box. It has five fixed arrangements,
 * chosen by the manager's layout value. Bind or CreateAboutPage starts a build by adding an
 * "About" collection to a desktop and picking the matching Create*Window method. That method makes
 * the window and calls its Add*Buttons partner to fill it. Each build step nulls its public fields
 * before storing what it made, so the fields describe the most recent build. A host must be
 * attached through a constructor or SetController before Show enters the screen; the data, update
 * and event hooks do nothing, and Dispatch returns false for every control.
 */
using System;
namespace App.Friends {
/// <summary>
/// Every Add*Buttons call reassigns all control fields, so a reference copied out of one of them
/// refers to the build that was current when it was read.
/// </summary>
public class AboutScreen : Core.ScreenElement {
/// <summary>
/// Host object of the current screen, taken from Screen.Host; it stays null until a screen is
/// known, and Initialize does not clear it.
/// </summary>
public App.AppGame Display;
/// <summary>
/// Group returned by the last CreateAboutPage call. It is reset to null when that call starts, so
/// it stays null if the call fails, but it is still set when the group was made and the window
/// inside it failed.
/// </summary>
public Core.WindowGroup AboutPage;
/// <summary>
/// Window made by whichever Create*Window ran last; it is left null when AddWindow fails.
/// </summary>
public Core.Window MainWindow;
/// <summary>
/// Visible only in the desktop arrangement; the other four Add*Buttons methods hide it right after
/// creating it.
/// </summary>
public Core.Control FrameBackground;
public Core.Control TitleLabel;
public Core.Control VersionLabel;
public Core.Control CopyrightLabel;
public Core.Control InfoBox;
public Core.Control ExtraInfoLabel;
public Core.Control ExtraDetailsLabel;
public Core.Control SendUserButton;
public Core.Control GetUserButton;
public Core.Control WhatsNewButton;
public Core.Control HomePageButton;
public Core.Control LogButton;
public Core.Control ForumsButton;
/// <summary>
/// Hidden after creation in the desktop and both tablet arrangements; left visible in both phone
/// arrangements.
/// </summary>
public Core.Control PlayPhoneButton;
public Core.Control ExtraActionButton;
/// <summary>
/// Drawn with the Back2 texture. DetailsPanel is added after it with the same rectangle, except in
/// the desktop arrangement, where the panel is inset by 2 on each side.
/// </summary>
public Core.Control DetailsBackground;
/// <summary>
/// Created through AddDialogueBox rather than AddControl, then given the same font, colour, scale
/// and alignment calls as the plain controls.
/// </summary>
public DeckGenerator.DialogueBox DetailsPanel;
/// <summary>
/// Initialize runs first so every field starts null, and the host is attached only when one is
/// given. Display is filled from Screen only if Screen is non-null at that point, so with a null
/// host and no screen it stays null.
/// </summary>
public AboutScreen(Core.MessageWindowManager d, Core.ScreenHost e) : base(d, e) {
Display = null;
this.Initialize();
// SetController asserts that the host has a screen, so this guard only skips a null host, not a
// host without a screen.
if (e != null) {
this.SetController(e);
}
// Reads Screen whether or not SetController ran above, so Display matches any screen already known
// to the element.
if (Screen != null) {
Display = Screen.Host;
}
}
/// <summary>
/// Same order as the two-argument constructor: clear fields, attach the host if present, then copy
/// the screen's host into Display.
/// </summary>
public AboutScreen(Core.ScreenHost d) : base(d) {
Display = null;
this.Initialize();
if (d != null) {
this.SetController(d);
}
if (Screen != null) {
Display = Screen.Host;
}
}
/// <summary>
/// Asserts that the host and its screen exist, lets the base class attach the host, and then caches
/// the screen and its Host in Screen and Display. Show and both constructors route through here, so
/// these two fields always come from the host passed last.
/// </summary>
public void SetController(Core.ScreenHost d) {
global::App.Log2.Assert(d != null && d.GetScreen() != null, "");
base.SetController(d);
Screen = d.GetScreen();
Display = Screen.Host;
}
/// <summary>
/// Attaches the given host first, so Screen and Display are current before the host sees this
/// element. It then asks the host to enter screen e with this element and returns TryEnter's result
/// unchanged.
/// </summary>
public bool Show(Core.ScreenHost d, App.ScreenId e) {
global::App.Log2.Assert(d != null, "");
this.SetController(d);
return d.TryEnter(e, (Core.ScreenElement)(this));
}
/// <summary>
/// Data handed to the screen is ignored.
/// </summary>
public override void ApplyData(object d) {
}
/// <summary>
/// Per-frame update does nothing for this screen.
/// </summary>
public override void Update() {
}
/// <summary>
/// View events are ignored.
/// </summary>
public override void HandleEvent(Core.ScreenView d) {
}
/// <summary>
/// Every control event is reported as unhandled by returning false.
/// </summary>
public override bool Dispatch(Core.Control d, Core.Control.ControlEvent e) {
return  false;
}
/// <summary>
/// Builds the page on the manager's own desktop. Returns false when the manager is null or
/// CreateAboutPage returns null. A group whose window failed to build still counts as success,
/// because CreateAboutPage returns the group in that case.
/// </summary>
public override bool Bind(Core.MessageWindowManager d) {
if (d == null) {
global::App.Log2.Error("No mwinp");
return  false;
}
if (this.CreateAboutPage(d, d.GetDesktop()) == null) {
return  false;
}
return  true;
}
/// <summary>
/// Adds an "About" collection to the chosen collection manager and fills it with the window for the
/// manager's layout, falling back to the desktop window for an unknown value. It returns the group
/// or null, and mirrors that result in AboutPage.
/// </summary>
public Core.WindowGroup CreateAboutPage(Core.MessageWindowManager d, Core.CollectionManager e) {
// Cleared first so that every early return below leaves AboutPage null.
AboutPage = null;
if (d == null) {
global::App.Log2.Error("No mwinp");
return  null;
}
// The passed manager e takes priority. Otherwise the window manager's desktop is used, and a null
// desktop ends the build with null.
Core.CollectionManager f;
if (e != null) {
f = e;
} else {
f = d.GetDesktop();
if (f == null) {
global::App.Log2.Error("Could not get default desktop");
return  null;
}
}
// The group's layout is set to the manager's value before any window is added to it.
Core.WindowGroup g = f.AddCollection("About");
if (g!=null) {
bool h = false;
g.SetLayout(d.GetLayout());
// Each check calls GetLayout again. The flag h records whether any of the five known values
// matched, so that the fallback below runs only when none did.
if (d.GetLayout()==global::App.AppGame.Layout.Desktop) {
this.CreateDesktopWindow(g);
h = true;
}
if (d.GetLayout()==global::App.AppGame.Layout.PhonePortrait) {
this.CreatePhonePortraitWindow(g);
h = true;
}
if (d.GetLayout()==global::App.AppGame.Layout.PhoneLandscape) {
this.CreatePhoneLandscapeWindow(g);
h = true;
}
if (d.GetLayout()==global::App.AppGame.Layout.TabletPortrait) {
this.CreateTabletPortraitWindow(g);
h = true;
}
if (d.GetLayout()==global::App.AppGame.Layout.TabletLandscape) {
this.CreateTabletLandscapeWindow(g);
h = true;
}
// Fallback for a layout value outside the five: the desktop window is built. CreateDesktopWindow
// then sets the group's layout to Desktop, replacing the unknown value set above.
if (!h) {
this.CreateDesktopWindow(g);
h = true;
}
} else {
global::App.Log2.Error("Could not create collection 'About'");
return  null;
}
// Reached whether or not the chosen Create*Window returned a window, since its return value is not
// checked here.
AboutPage = g;
return  g;
}
/// <summary>
/// Fills an existing window e with the controls of layout d. It uses the same matching and desktop
/// fallback as CreateAboutPage but creates no window and changes no group layout. It returns false
/// only for a null window. Once e is non-null, f ends true whatever the Add*Buttons call returned,
/// so control failures show only in the log.
/// </summary>
public bool ArrangeForLayout(App.AppGame.Layout d, Core.Window e) {
if (e == null) {
// Reports the missing window through Log2 with a null argument and returns before any control
// field is touched.
global::App.Log2.ReportDoesNotExist(null);
return  false;
}
bool f = false;
if (d==global::App.AppGame.Layout.Desktop) {
this.AddDesktopButtons(e);
f = true;
}
if (d==global::App.AppGame.Layout.PhonePortrait) {
this.AddPhonePortraitButtons(e);
f = true;
}
if (d==global::App.AppGame.Layout.PhoneLandscape) {
this.AddPhoneLandscapeButtons(e);
f = true;
}
if (d==global::App.AppGame.Layout.TabletPortrait) {
this.AddTabletPortraitButtons(e);
f = true;
}
if (d==global::App.AppGame.Layout.TabletLandscape) {
this.AddTabletLandscapeButtons(e);
f = true;
}
// Layout values other than the five get the desktop controls, the same as in CreateAboutPage.
if (!f) {
this.AddDesktopButtons(e);
f = true;
}
return  f;
}
/// <summary>
/// Adds window MainWin to group d with the desktop options, styles it, fills it with
/// AddDesktopButtons and passes this element to SetPopupMenu. It returns null only when AddWindow
/// fails. A failed fill is logged, but the window is still returned and still gets the popup menu
/// call.
/// </summary>
public Core.Window CreateDesktopWindow(Core.WindowGroup d) {
MainWindow = null;
// The window spans x 0 to 640 and starts at y 30 with height 450, so its bottom edge is at 480.
// The other four layouts change only Y and Height and keep that sum at 480 (50+430, 55+425,
// 35+445, 40+440). Dragging is off and a hide button keyed to Common_ButtonGoBack is shown. This
// variant is the only one whose hide texture is MWIN_TEXBUT_NONE.
Core.Window.WindowOptions e = new Core.Window.WindowOptions{Placement = global::Core.Window.WindowPlacement.Default, X = 0f, Y = 30f, Width = 640f, Height = 450f, DragMode = global::Core.Window.DragMode.None, HasTitleBar = true, HasExtraButton = false, HasHideButton = true, BackgroundTexture = "MWIN_TEXBUT_DEFAULT", BorderTexture = "MWIN_TEXBUT_DEFAULT", ExtraTexture = null, HideTexture = "MWIN_TEXBUT_NONE", Font = "Main", Title = "About", HideButtonText = "Back", ExtraButtonText = null, TitleKey = "About_Title", HideButtonToken = "Common_ButtonGoBack", ExtraButtonToken = null};
// Sets the group layout before the window is added. When CreateAboutPage falls back to this
// method, this replaces the unknown layout value.
d.SetLayout(global::App.AppGame.Layout.Desktop);
MainWindow = d.AddWindow("MainWin", e);
if (MainWindow == null) {
global::App.Log2.Error("Could not add window");
return  null;
}
MainWindow.SetColour(1f, 1f, 1f, 0.7f);
MainWindow.SetScale(1f, 1f);
MainWindow.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
MainWindow.SetScrollRange(0f, 0f);
// The window is kept even if its controls fail; only the log records it.
if (this.AddDesktopButtons(MainWindow)==false) {
global::App.Log2.Error("Could not add buttons to window");
}
MainWindow.SetPopupMenu(((Core.ScreenElement)(this)));
return  MainWindow;
}
/// <summary>
/// Clears all 17 control fields, then adds each control to the window's first group in a fixed
/// order, configuring each one only when AddControl returned non-null. A failed control turns e
/// false, but the remaining controls are still attempted. A partial set can therefore be left in
/// the fields, with nulls where creation failed. One log entry and a false return report this at
/// the end.
/// </summary>
public bool AddDesktopButtons(Core.Window d) {
FrameBackground = null;
TitleLabel = null;
VersionLabel = null;
CopyrightLabel = null;
InfoBox = null;
ExtraInfoLabel = null;
ExtraDetailsLabel = null;
SendUserButton = null;
GetUserButton = null;
WhatsNewButton = null;
HomePageButton = null;
LogButton = null;
ForumsButton = null;
PlayPhoneButton = null;
ExtraActionButton = null;
DetailsBackground = null;
DetailsPanel = null;
// Checked after the fields are cleared, so a null window leaves every control field null.
if (d == null) {
global::App.Log2.Error("No window");
return  false;
}
bool e = true;
// The first and third numbers serve as left edge and width, so the frame is centred on 320, half
// the 640-wide window: 160 + 320/2 = 320. Most centre-column controls here follow the same rule,
// for example Title 165 + 310/2 = 320 and Version 231.25 + 177.5/2 = 320.
FrameBackground = d.GetFirstGroup().AddControl("Frame1", global::Core.Control.ControlKind.Text2, "Back1", "", 160f, 5f, 320f, 392.1f);
if (FrameBackground!=null) {
FrameBackground.SetFont("Main");
FrameBackground.SetColour(1f, 1f, 1f, 0.7f);
FrameBackground.SetScale(1f, 1f);
FrameBackground.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
} else {
e = false;
}
// The title uses the NONE texture, a 1.6 by 1.74 scale and alpha 0.8 in every layout. No text key
// is set for it, so only its literal text is supplied.
TitleLabel = d.GetFirstGroup().AddControl("Title", global::Core.Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "SOLITAIRE 3D", 165f, 10f, 310f, 25f);
if (TitleLabel!=null) {
TitleLabel.SetFont("Main");
TitleLabel.SetColour(1f, 1f, 1f, 0.8f);
TitleLabel.SetScale(1.6f, 1.74f);
TitleLabel.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
} else {
e = false;
}
// The literal text is paired with the Startup_Version key, and every layout sets that same key.
VersionLabel = d.GetFirstGroup().AddControl("Version", global::Core.Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Version", 231.25f, 45f, 177.5f, 17f);
if (VersionLabel!=null) {
VersionLabel.SetFont("Main");
VersionLabel.SetColour(1f, 1f, 1f, 0.7f);
VersionLabel.SetScale(0.9f, 0.9f);
VersionLabel.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
VersionLabel.SetTextKey("Startup_Version");
} else {
e = false;
}
// No text key is set for this label in any layout, so it shows the literal string given here.
// 177.5 + 285/2 = 320.
CopyrightLabel = d.GetFirstGroup().AddControl("Copyright", global::Core.Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "(c) 2021 TelriLia.com", 177.5f, 375f, 285f, 15f);
if (CopyrightLabel!=null) {
CopyrightLabel.SetFont("Main");
CopyrightLabel.SetColour(1f, 1f, 1f, 0.7f);
CopyrightLabel.SetScale(0.9f, 0.9f);
CopyrightLabel.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
} else {
e = false;
}
// The Back2 box covers y 300 to 360, behind the two Extra labels at y 310 and 330 and the
// ExtraAction button at y 310.
InfoBox = d.GetFirstGroup().AddControl("BoxExtra", global::Core.Control.ControlKind.Text2, "Back2", "", 177.5f, 300f, 285f, 60f);
if (InfoBox!=null) {
InfoBox.SetFont("Main");
InfoBox.SetColour(1f, 1f, 1f, 0.7f);
InfoBox.SetScale(1f, 1f);
InfoBox.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
} else {
e = false;
}
// Gets a separate text colour with alpha of about 0.55, dimmer than the 0.7 control colour. Each
// layout uses its own alpha somewhere between 0.5 and 0.6.
ExtraInfoLabel = d.GetFirstGroup().AddControl("Extra1", global::Core.Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "extra info", 233.75f, 310f, 172.5f, 18f);
if (ExtraInfoLabel!=null) {
ExtraInfoLabel.SetFont("Main");
ExtraInfoLabel.SetColour(1f, 1f, 1f, 0.7f);
ExtraInfoLabel.SetScale(0.9f, 0.9f);
ExtraInfoLabel.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
ExtraInfoLabel.SetTextKey("About_Extra1");
ExtraInfoLabel.SetTextColour(1f, 1f, 1f, 0.546521f);
} else {
e = false;
}
ExtraDetailsLabel = d.GetFirstGroup().AddControl("Extra2", global::Core.Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Extra Info Details", 233.75f, 330f, 172.5f, 25f);
if (ExtraDetailsLabel!=null) {
ExtraDetailsLabel.SetFont("Main");
ExtraDetailsLabel.SetColour(1f, 1f, 1f, 0.7f);
ExtraDetailsLabel.SetScale(1f, 1f);
ExtraDetailsLabel.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
} else {
e = false;
}
// SendUser, GetUser and PlayPhone form a column at x 580, stepping 30 down from y 5 (5, 35, 65).
// Each is 25 high, leaving 5 between them, and PlayPhone is hidden in this layout.
SendUserButton = d.GetFirstGroup().AddControl("SendUser", global::Core.Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Send User", 580f, 5f, 55f, 25f);
if (SendUserButton!=null) {
SendUserButton.SetFont("Main");
SendUserButton.SetColour(1f, 1f, 1f, 0.7f);
SendUserButton.SetScale(0.75f, 0.9f);
SendUserButton.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
} else {
e = false;
}
GetUserButton = d.GetFirstGroup().AddControl("GetUser", global::Core.Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Get User", 580f, 35f, 55f, 25f);
if (GetUserButton!=null) {
GetUserButton.SetFont("Main");
GetUserButton.SetColour(1f, 1f, 1f, 0.7f);
GetUserButton.SetScale(0.75f, 0.9f);
GetUserButton.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
} else {
e = false;
}
// Bottom row at y 415: WhatsNew, HomePage, Forums and Logs start at 125, 225, 325 and 425, each 90
// wide. The row therefore runs from 125 to 515 and centres on 320. Logs is created before Forums
// but sits to its right.
WhatsNewButton = d.GetFirstGroup().AddControl("WhatsNew", global::Core.Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "What's New?", 125f, 415f, 90f, 25f);
if (WhatsNewButton!=null) {
WhatsNewButton.SetFont("Main");
WhatsNewButton.SetColour(1f, 1f, 1f, 0.7f);
WhatsNewButton.SetScale(1f, 1f);
WhatsNewButton.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
WhatsNewButton.SetTextKey("About_WhatsNew");
} else {
e = false;
}
HomePageButton = d.GetFirstGroup().AddControl("HomePage", global::Core.Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Home Page", 225f, 415f, 90f, 25f);
if (HomePageButton!=null) {
HomePageButton.SetFont("Main");
HomePageButton.SetColour(1f, 1f, 1f, 0.7f);
HomePageButton.SetScale(1f, 1f);
HomePageButton.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
HomePageButton.SetTextKey("Startup_HomePage");
} else {
e = false;
}
LogButton = d.GetFirstGroup().AddControl("Log", global::Core.Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Logs", 425f, 415f, 90f, 25f);
if (LogButton!=null) {
LogButton.SetFont("Main");
LogButton.SetColour(1f, 1f, 1f, 0.7f);
LogButton.SetScale(1f, 1f);
LogButton.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
LogButton.SetTextKey("About_Log");
} else {
e = false;
}
ForumsButton = d.GetFirstGroup().AddControl("Forums", global::Core.Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Forums", 325f, 415f, 90f, 25f);
if (ForumsButton!=null) {
ForumsButton.SetFont("Main");
ForumsButton.SetColour(1f, 1f, 1f, 0.7f);
ForumsButton.SetScale(1f, 1f);
ForumsButton.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
ForumsButton.SetTextKey("About_Forums");
} else {
e = false;
}
PlayPhoneButton = d.GetFirstGroup().AddControl("PlayPhone", global::Core.Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "PlayPhone", 580f, 65f, 55f, 25f);
if (PlayPhoneButton!=null) {
PlayPhoneButton.SetFont("Main");
PlayPhoneButton.SetColour(1f, 1f, 1f, 0.7f);
PlayPhoneButton.SetScale(0.75f, 0.9f);
PlayPhoneButton.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
PlayPhoneButton.Hide();
} else {
e = false;
}
// The only auto-fit control in this layout. It runs from 408 to 458, inside the info box that ends
// at 462.5.
ExtraActionButton = d.GetFirstGroup().AddControl("ExtraAction", global::Core.Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Info.", 408f, 310f, 50f, 20f);
if (ExtraActionButton!=null) {
ExtraActionButton.SetAutoFit(true);
ExtraActionButton.SetFont("Main");
ExtraActionButton.SetColour(1f, 1f, 1f, 0.7f);
ExtraActionButton.SetScale(1f, 1f);
ExtraActionButton.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
ExtraActionButton.SetTextKey("Common_InfoShort");
} else {
e = false;
}
// Background and dialogue box form the details area. The box is inset by 2 on each side: 177.5 + 2
// = 179.5, 285 - 4 = 281, and 211.89 - 4 = 207.89.
DetailsBackground = d.GetFirstGroup().AddControl("DetailsBack", global::Core.Control.ControlKind.Text2, "Back2", "", 177.5f, 75.97f, 285f, 211.89f);
if (DetailsBackground!=null) {
DetailsBackground.SetFont("Main");
DetailsBackground.SetColour(1f, 1f, 1f, 0.7f);
DetailsBackground.SetScale(1f, 1f);
DetailsBackground.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
} else {
e = false;
}
// AddDialogueBox takes a name, the string Black and four numbers, but no control kind and no
// literal text.
DetailsPanel = d.GetFirstGroup().AddDialogueBox("Details", "Black", 179.5f, 77.97f, 281f, 207.89f);
if (DetailsPanel!=null) {
DetailsPanel.SetFont("Main");
DetailsPanel.SetColour(1f, 1f, 1f, 0.7f);
DetailsPanel.SetScale(0.9f, 0.9f);
((Core.Control)(DetailsPanel)).SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
} else {
e = false;
}
// The single failure log and the false return come only after every control has been tried.
if (e==false) {
global::App.Log2.Error("Could not add button(s) to window");
return  false;
}
return  true;
}
/// <summary>
/// Same sequence as CreateDesktopWindow, using the phone-portrait options (Y 50, height 430,
/// default hide texture) and AddPhonePortraitButtons. A failed fill is still only logged.
/// </summary>
public Core.Window CreatePhonePortraitWindow(Core.WindowGroup d) {
MainWindow = null;
Core.Window.WindowOptions e = new Core.Window.WindowOptions{Placement = global::Core.Window.WindowPlacement.Default, X = 0f, Y = 50f, Width = 640f, Height = 430f, DragMode = global::Core.Window.DragMode.None, HasTitleBar = true, HasExtraButton = false, HasHideButton = true, BackgroundTexture = "MWIN_TEXBUT_DEFAULT", BorderTexture = "MWIN_TEXBUT_DEFAULT", ExtraTexture = null, HideTexture = "MWIN_TEXBUT_DEFAULT", Font = "Main", Title = "About", HideButtonText = "Back", ExtraButtonText = null, TitleKey = "About_Title", HideButtonToken = "Common_ButtonGoBack", ExtraButtonToken = null};
d.SetLayout(global::App.AppGame.Layout.PhonePortrait);
MainWindow = d.AddWindow("MainWin", e);
if (MainWindow == null) {
global::App.Log2.Error("Could not add window");
return  null;
}
MainWindow.SetColour(1f, 1f, 1f, 0.7f);
MainWindow.SetScale(1f, 1f);
MainWindow.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
MainWindow.SetScrollRange(0f, 0f);
if (this.AddPhonePortraitButtons(MainWindow)==false) {
global::App.Log2.Error("Could not add buttons to window");
}
MainWindow.SetPopupMenu(((Core.ScreenElement)(this)));
return  MainWindow;
}
/// <summary>
/// Clears and rebuilds the same 17 controls as AddDesktopButtons, using phone-portrait rectangles,
/// with the same failure handling.
/// </summary>
public bool AddPhonePortraitButtons(Core.Window d) {
FrameBackground = null;
TitleLabel = null;
VersionLabel = null;
CopyrightLabel = null;
InfoBox = null;
ExtraInfoLabel = null;
ExtraDetailsLabel = null;
SendUserButton = null;
GetUserButton = null;
WhatsNewButton = null;
HomePageButton = null;
LogButton = null;
ForumsButton = null;
PlayPhoneButton = null;
ExtraActionButton = null;
DetailsBackground = null;
DetailsPanel = null;
// As in every Add*Buttons method, a null window returns false with all control fields already
// cleared.
if (d == null) {
global::App.Log2.Error("No window");
return  false;
}
bool e = true;
// The frame here is fully opaque and scaled 2.2 by 1.5, but it is hidden straight away.
FrameBackground = d.GetFirstGroup().AddControl("Frame1", global::Core.Control.ControlKind.Text2, "Back1", "", 20f, 25f, 70f, 35f);
if (FrameBackground!=null) {
FrameBackground.SetFont("Main");
FrameBackground.SetColour(1f, 1f, 1f, 1f);
FrameBackground.SetScale(2.2f, 1.5f);
FrameBackground.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
FrameBackground.Hide();
} else {
e = false;
}
// 55 + 530/2 = 320, so it is centred like the desktop title but much wider.
TitleLabel = d.GetFirstGroup().AddControl("Title", global::Core.Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "SOLITAIRE 3D", 55f, 10f, 530f, 35f);
if (TitleLabel!=null) {
TitleLabel.SetFont("Main");
TitleLabel.SetColour(1f, 1f, 1f, 0.8f);
TitleLabel.SetScale(1.6f, 1.74f);
TitleLabel.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
} else {
e = false;
}
VersionLabel = d.GetFirstGroup().AddControl("Version", global::Core.Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Version", 190.01f, 55f, 259.99f, 28.91f);
if (VersionLabel!=null) {
VersionLabel.SetFont("Main");
VersionLabel.SetColour(1f, 1f, 1f, 0.7f);
VersionLabel.SetScale(0.9f, 0.9f);
VersionLabel.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
VersionLabel.SetTextKey("Startup_Version");
} else {
e = false;
}
CopyrightLabel = d.GetFirstGroup().AddControl("Copyright", global::Core.Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "(c) 2021 TelriLia.com", 110.75f, 335f, 418.5f, 25f);
if (CopyrightLabel!=null) {
CopyrightLabel.SetFont("Main");
CopyrightLabel.SetColour(1f, 1f, 1f, 0.7f);
CopyrightLabel.SetScale(0.9f, 0.9f);
CopyrightLabel.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
} else {
e = false;
}
// Runs from 25 to 620, the same span as the details area above it. The Extra2 label inside it
// spans 30 to 615.
InfoBox = d.GetFirstGroup().AddControl("BoxExtra", global::Core.Control.ControlKind.Text2, "Back2", "", 25f, 190f, 595f, 90f);
if (InfoBox!=null) {
InfoBox.SetFont("Main");
InfoBox.SetColour(1f, 1f, 1f, 0.7f);
InfoBox.SetScale(1f, 1f);
InfoBox.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
} else {
e = false;
}
ExtraInfoLabel = d.GetFirstGroup().AddControl("Extra1", global::Core.Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "extra info", 182.5f, 195f, 275f, 18f);
if (ExtraInfoLabel!=null) {
ExtraInfoLabel.SetFont("Main");
ExtraInfoLabel.SetColour(1f, 1f, 1f, 0.7f);
ExtraInfoLabel.SetScale(0.9f, 0.9f);
ExtraInfoLabel.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
ExtraInfoLabel.SetTextKey("About_Extra1");
ExtraInfoLabel.SetTextColour(1f, 1f, 1f, 0.5008106f);
} else {
e = false;
}
ExtraDetailsLabel = d.GetFirstGroup().AddControl("Extra2", global::Core.Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Extra Info Details", 30f, 245f, 585f, 25f);
if (ExtraDetailsLabel!=null) {
ExtraDetailsLabel.SetFont("Main");
ExtraDetailsLabel.SetColour(1f, 1f, 1f, 0.7f);
ExtraDetailsLabel.SetScale(1f, 1f);
ExtraDetailsLabel.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
} else {
e = false;
}
// SendUser and GetUser sit in a row at y 295, with PlayPhone to their left at 100. With widths of
// 140, the row covers 100 to 537.5, and PlayPhone stays visible.
SendUserButton = d.GetFirstGroup().AddControl("SendUser", global::Core.Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Send User", 250f, 295f, 140f, 25f);
if (SendUserButton!=null) {
SendUserButton.SetFont("Main");
SendUserButton.SetColour(1f, 1f, 1f, 0.7f);
SendUserButton.SetScale(0.75f, 0.9f);
SendUserButton.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
} else {
e = false;
}
GetUserButton = d.GetFirstGroup().AddControl("GetUser", global::Core.Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Get User", 397.5f, 295f, 140f, 25f);
if (GetUserButton!=null) {
GetUserButton.SetFont("Main");
GetUserButton.SetColour(1f, 1f, 1f, 0.7f);
GetUserButton.SetScale(0.75f, 0.9f);
GetUserButton.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
} else {
e = false;
}
// Bottom row at y 375, ordered left to right HomePage 10, Forums 180, WhatsNew 340 and Logs 510,
// unlike the desktop order. All four are auto-fit, with widths 160, 145, 160 and 120.
WhatsNewButton = d.GetFirstGroup().AddControl("WhatsNew", global::Core.Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "What's New?", 340f, 375f, 160f, 45f);
if (WhatsNewButton!=null) {
WhatsNewButton.SetAutoFit(true);
WhatsNewButton.SetFont("Main");
WhatsNewButton.SetColour(1f, 1f, 1f, 0.7f);
WhatsNewButton.SetScale(0.75f, 0.9f);
WhatsNewButton.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
WhatsNewButton.SetTextKey("About_WhatsNew");
} else {
e = false;
}
HomePageButton = d.GetFirstGroup().AddControl("HomePage", global::Core.Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Home Page", 10f, 375f, 160f, 45f);
if (HomePageButton!=null) {
HomePageButton.SetAutoFit(true);
HomePageButton.SetFont("Main");
HomePageButton.SetColour(1f, 1f, 1f, 0.7f);
HomePageButton.SetScale(0.75f, 0.9f);
HomePageButton.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
HomePageButton.SetTextKey("Startup_HomePage");
} else {
e = false;
}
LogButton = d.GetFirstGroup().AddControl("Log", global::Core.Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Logs", 510f, 375f, 120f, 45f);
if (LogButton!=null) {
LogButton.SetAutoFit(true);
LogButton.SetFont("Main");
LogButton.SetColour(1f, 1f, 1f, 0.7f);
LogButton.SetScale(0.75f, 0.9f);
LogButton.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
LogButton.SetTextKey("About_Log");
} else {
e = false;
}
ForumsButton = d.GetFirstGroup().AddControl("Forums", global::Core.Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Forums", 180f, 375f, 145f, 45f);
if (ForumsButton!=null) {
ForumsButton.SetAutoFit(true);
ForumsButton.SetFont("Main");
ForumsButton.SetColour(1f, 1f, 1f, 0.7f);
ForumsButton.SetScale(0.75f, 0.9f);
ForumsButton.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
ForumsButton.SetTextKey("About_Forums");
} else {
e = false;
}
PlayPhoneButton = d.GetFirstGroup().AddControl("PlayPhone", global::Core.Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "PlayPhone", 100f, 295f, 140f, 25f);
if (PlayPhoneButton!=null) {
PlayPhoneButton.SetFont("Main");
PlayPhoneButton.SetColour(1f, 1f, 1f, 0.7f);
PlayPhoneButton.SetScale(0.75f, 0.9f);
PlayPhoneButton.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
} else {
e = false;
}
// Sits at the right end of the info box, from 470 to 615.
ExtraActionButton = d.GetFirstGroup().AddControl("ExtraAction", global::Core.Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Info.", 470f, 195f, 145f, 45f);
if (ExtraActionButton!=null) {
ExtraActionButton.SetAutoFit(true);
ExtraActionButton.SetFont("Main");
ExtraActionButton.SetColour(1f, 1f, 1f, 0.7f);
ExtraActionButton.SetScale(1f, 1f);
ExtraActionButton.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
ExtraActionButton.SetTextKey("Common_InfoShort");
} else {
e = false;
}
DetailsBackground = d.GetFirstGroup().AddControl("DetailsBack", global::Core.Control.ControlKind.Text2, "Back2", "", 25f, 95.97f, 595f, 87.67f);
if (DetailsBackground!=null) {
DetailsBackground.SetFont("Main");
DetailsBackground.SetColour(1f, 1f, 1f, 0.7f);
DetailsBackground.SetScale(1f, 1f);
DetailsBackground.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
} else {
e = false;
}
DetailsPanel = d.GetFirstGroup().AddDialogueBox("Details", "Black", 25f, 95.97f, 595f, 87.67f);
if (DetailsPanel!=null) {
DetailsPanel.SetFont("Main");
DetailsPanel.SetColour(1f, 1f, 1f, 0.7f);
DetailsPanel.SetScale(0.9f, 0.9f);
((Core.Control)(DetailsPanel)).SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
} else {
e = false;
}
// As in the desktop method, any failed control yields one log entry and false only at the end.
if (e==false) {
global::App.Log2.Error("Could not add button(s) to window");
return  false;
}
return  true;
}
/// <summary>
/// Same sequence as CreateDesktopWindow, using Y 55 and height 425, the default hide texture, and
/// AddPhoneLandscapeButtons.
/// </summary>
public Core.Window CreatePhoneLandscapeWindow(Core.WindowGroup d) {
MainWindow = null;
Core.Window.WindowOptions e = new Core.Window.WindowOptions{Placement = global::Core.Window.WindowPlacement.Default, X = 0f, Y = 55f, Width = 640f, Height = 425f, DragMode = global::Core.Window.DragMode.None, HasTitleBar = true, HasExtraButton = false, HasHideButton = true, BackgroundTexture = "MWIN_TEXBUT_DEFAULT", BorderTexture = "MWIN_TEXBUT_DEFAULT", ExtraTexture = null, HideTexture = "MWIN_TEXBUT_DEFAULT", Font = "Main", Title = "About", HideButtonText = "Back", ExtraButtonText = null, TitleKey = "About_Title", HideButtonToken = "Common_ButtonGoBack", ExtraButtonToken = null};
d.SetLayout(global::App.AppGame.Layout.PhoneLandscape);
MainWindow = d.AddWindow("MainWin", e);
if (MainWindow == null) {
global::App.Log2.Error("Could not add window");
return  null;
}
MainWindow.SetColour(1f, 1f, 1f, 0.7f);
MainWindow.SetScale(1f, 1f);
MainWindow.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
MainWindow.SetScrollRange(0f, 0f);
if (this.AddPhoneLandscapeButtons(MainWindow)==false) {
global::App.Log2.Error("Could not add buttons to window");
}
MainWindow.SetPopupMenu(((Core.ScreenElement)(this)));
return  MainWindow;
}
/// <summary>
/// Clears and rebuilds the 17 controls using phone-landscape rectangles. Failure handling matches
/// the other Add*Buttons methods.
/// </summary>
public bool AddPhoneLandscapeButtons(Core.Window d) {
FrameBackground = null;
TitleLabel = null;
VersionLabel = null;
CopyrightLabel = null;
InfoBox = null;
ExtraInfoLabel = null;
ExtraDetailsLabel = null;
SendUserButton = null;
GetUserButton = null;
WhatsNewButton = null;
HomePageButton = null;
LogButton = null;
ForumsButton = null;
PlayPhoneButton = null;
ExtraActionButton = null;
DetailsBackground = null;
DetailsPanel = null;
if (d == null) {
global::App.Log2.Error("No window");
return  false;
}
bool e = true;
// Created and styled so that the field is filled, then hidden immediately.
FrameBackground = d.GetFirstGroup().AddControl("Frame1", global::Core.Control.ControlKind.Text2, "Back1", "", 10f, 35f, 68.35f, 55f);
if (FrameBackground!=null) {
FrameBackground.SetFont("Main");
FrameBackground.SetColour(1f, 1f, 1f, 0.7f);
FrameBackground.SetScale(1f, 1f);
FrameBackground.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
FrameBackground.Hide();
} else {
e = false;
}
// 112.5 + 415/2 = 320.
TitleLabel = d.GetFirstGroup().AddControl("Title", global::Core.Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "SOLITAIRE 3D", 112.5f, 10f, 415f, 45f);
if (TitleLabel!=null) {
TitleLabel.SetFont("Main");
TitleLabel.SetColour(1f, 1f, 1f, 0.8f);
TitleLabel.SetScale(1.6f, 1.74f);
TitleLabel.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
} else {
e = false;
}
VersionLabel = d.GetFirstGroup().AddControl("Version", global::Core.Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Version", 247.5f, 60f, 145f, 28.91f);
if (VersionLabel!=null) {
VersionLabel.SetFont("Main");
VersionLabel.SetColour(1f, 1f, 1f, 0.7f);
VersionLabel.SetScale(0.9f, 0.9f);
VersionLabel.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
VersionLabel.SetTextKey("Startup_Version");
} else {
e = false;
}
CopyrightLabel = d.GetFirstGroup().AddControl("Copyright", global::Core.Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "(c) 2021 TelriLia.com", 135f, 325f, 370f, 34.79f);
if (CopyrightLabel!=null) {
CopyrightLabel.SetFont("Main");
CopyrightLabel.SetColour(1f, 1f, 1f, 0.7f);
CopyrightLabel.SetScale(0.9f, 0.9f);
CopyrightLabel.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
} else {
e = false;
}
// The info box runs from 100 to 540 and covers y 200 to 310. It holds Extra1 and ExtraAction at y
// 205 and Extra2 at y 265.
InfoBox = d.GetFirstGroup().AddControl("BoxExtra", global::Core.Control.ControlKind.Text2, "Back2", "", 100f, 200f, 440f, 110f);
if (InfoBox!=null) {
InfoBox.SetFont("Main");
InfoBox.SetColour(1f, 1f, 1f, 0.7f);
InfoBox.SetScale(1f, 1f);
InfoBox.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
} else {
e = false;
}
ExtraInfoLabel = d.GetFirstGroup().AddControl("Extra1", global::Core.Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "extra info", 250f, 205f, 140f, 26.55f);
if (ExtraInfoLabel!=null) {
ExtraInfoLabel.SetFont("Main");
ExtraInfoLabel.SetColour(1f, 1f, 1f, 0.7f);
ExtraInfoLabel.SetScale(0.9f, 0.9f);
ExtraInfoLabel.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
ExtraInfoLabel.SetTextKey("About_Extra1");
ExtraInfoLabel.SetTextColour(1f, 1f, 1f, 0.5922363f);
} else {
e = false;
}
ExtraDetailsLabel = d.GetFirstGroup().AddControl("Extra2", global::Core.Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Extra Info Details", 100f, 265f, 440f, 25f);
if (ExtraDetailsLabel!=null) {
ExtraDetailsLabel.SetFont("Main");
ExtraDetailsLabel.SetColour(1f, 1f, 1f, 0.7f);
ExtraDetailsLabel.SetScale(1f, 1f);
ExtraDetailsLabel.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
} else {
e = false;
}
// Right-hand column at x 540, width 90, ending at 630. It steps 40 down from y 10 (10, 50, 90)
// with height 35, leaving 5 between buttons, and PlayPhone stays visible.
SendUserButton = d.GetFirstGroup().AddControl("SendUser", global::Core.Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Send User", 540f, 10f, 90f, 35f);
if (SendUserButton!=null) {
SendUserButton.SetFont("Main");
SendUserButton.SetColour(1f, 1f, 1f, 0.7f);
SendUserButton.SetScale(0.75f, 0.9f);
SendUserButton.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
} else {
e = false;
}
GetUserButton = d.GetFirstGroup().AddControl("GetUser", global::Core.Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Get User", 540f, 50f, 90f, 35f);
if (GetUserButton!=null) {
GetUserButton.SetFont("Main");
GetUserButton.SetColour(1f, 1f, 1f, 0.7f);
GetUserButton.SetScale(0.75f, 0.9f);
GetUserButton.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
} else {
e = false;
}
// Bottom row at y 370, width 120, with left edges 10, 176.67, 343.33 and 510. Each step is 166.67,
// leaving about 46.67 between buttons and 10 at each end (510 + 120 = 630). None of these buttons
// are auto-fit here.
WhatsNewButton = d.GetFirstGroup().AddControl("WhatsNew", global::Core.Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "What's New?", 10f, 370f, 120f, 45f);
if (WhatsNewButton!=null) {
WhatsNewButton.SetFont("Main");
WhatsNewButton.SetColour(1f, 1f, 1f, 0.7f);
WhatsNewButton.SetScale(0.75f, 0.9f);
WhatsNewButton.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
WhatsNewButton.SetTextKey("About_WhatsNew");
} else {
e = false;
}
HomePageButton = d.GetFirstGroup().AddControl("HomePage", global::Core.Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Home Page", 176.67f, 370f, 120f, 45f);
if (HomePageButton!=null) {
HomePageButton.SetFont("Main");
HomePageButton.SetColour(1f, 1f, 1f, 0.7f);
HomePageButton.SetScale(0.75f, 0.9f);
HomePageButton.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
HomePageButton.SetTextKey("Startup_HomePage");
} else {
e = false;
}
LogButton = d.GetFirstGroup().AddControl("Log", global::Core.Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Logs", 510f, 370f, 120f, 45f);
if (LogButton!=null) {
LogButton.SetFont("Main");
LogButton.SetColour(1f, 1f, 1f, 0.7f);
LogButton.SetScale(0.75f, 0.9f);
LogButton.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
LogButton.SetTextKey("About_Log");
} else {
e = false;
}
ForumsButton = d.GetFirstGroup().AddControl("Forums", global::Core.Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Forums", 343.33f, 370f, 120f, 45f);
if (ForumsButton!=null) {
ForumsButton.SetFont("Main");
ForumsButton.SetColour(1f, 1f, 1f, 0.7f);
ForumsButton.SetScale(0.75f, 0.9f);
ForumsButton.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
ForumsButton.SetTextKey("About_Forums");
} else {
e = false;
}
PlayPhoneButton = d.GetFirstGroup().AddControl("PlayPhone", global::Core.Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "PlayPhone", 540f, 90f, 90f, 35f);
if (PlayPhoneButton!=null) {
PlayPhoneButton.SetFont("Main");
PlayPhoneButton.SetColour(1f, 1f, 1f, 0.7f);
PlayPhoneButton.SetScale(0.75f, 0.9f);
PlayPhoneButton.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
} else {
e = false;
}
// Runs from 400 to 538, just inside the info box's right end at 540.
ExtraActionButton = d.GetFirstGroup().AddControl("ExtraAction", global::Core.Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Info.", 400f, 205f, 138f, 50f);
if (ExtraActionButton!=null) {
ExtraActionButton.SetAutoFit(true);
ExtraActionButton.SetFont("Main");
ExtraActionButton.SetColour(1f, 1f, 1f, 0.7f);
ExtraActionButton.SetScale(1f, 1f);
ExtraActionButton.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
ExtraActionButton.SetTextKey("Common_InfoShort");
} else {
e = false;
}
// Background and dialogue box share the rectangle 113.7, 95.97, 412.61, 100. Its centre is 113.7 +
// 412.61/2 ≈ 320.
DetailsBackground = d.GetFirstGroup().AddControl("DetailsBack", global::Core.Control.ControlKind.Text2, "Back2", "", 113.7f, 95.97f, 412.61f, 100f);
if (DetailsBackground!=null) {
DetailsBackground.SetFont("Main");
DetailsBackground.SetColour(1f, 1f, 1f, 0.7f);
DetailsBackground.SetScale(1f, 1f);
DetailsBackground.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
} else {
e = false;
}
DetailsPanel = d.GetFirstGroup().AddDialogueBox("Details", "Black", 113.7f, 95.97f, 412.61f, 100f);
if (DetailsPanel!=null) {
DetailsPanel.SetFont("Main");
DetailsPanel.SetColour(1f, 1f, 1f, 0.7f);
DetailsPanel.SetScale(0.9f, 0.9f);
((Core.Control)(DetailsPanel)).SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
} else {
e = false;
}
// Reached after all 17 attempts; false is returned if any of them produced null.
if (e==false) {
global::App.Log2.Error("Could not add button(s) to window");
return  false;
}
return  true;
}
/// <summary>
/// Same sequence as CreateDesktopWindow, using Y 35 and height 445, the default hide texture, and
/// AddTabletPortraitButtons.
/// </summary>
public Core.Window CreateTabletPortraitWindow(Core.WindowGroup d) {
MainWindow = null;
Core.Window.WindowOptions e = new Core.Window.WindowOptions{Placement = global::Core.Window.WindowPlacement.Default, X = 0f, Y = 35f, Width = 640f, Height = 445f, DragMode = global::Core.Window.DragMode.None, HasTitleBar = true, HasExtraButton = false, HasHideButton = true, BackgroundTexture = "MWIN_TEXBUT_DEFAULT", BorderTexture = "MWIN_TEXBUT_DEFAULT", ExtraTexture = null, HideTexture = "MWIN_TEXBUT_DEFAULT", Font = "Main", Title = "About", HideButtonText = "Back", ExtraButtonText = null, TitleKey = "About_Title", HideButtonToken = "Common_ButtonGoBack", ExtraButtonToken = null};
d.SetLayout(global::App.AppGame.Layout.TabletPortrait);
MainWindow = d.AddWindow("MainWin", e);
if (MainWindow == null) {
global::App.Log2.Error("Could not add window");
return  null;
}
MainWindow.SetColour(1f, 1f, 1f, 0.7f);
MainWindow.SetScale(1f, 1f);
MainWindow.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
MainWindow.SetScrollRange(0f, 0f);
if (this.AddTabletPortraitButtons(MainWindow)==false) {
global::App.Log2.Error("Could not add buttons to window");
}
MainWindow.SetPopupMenu(((Core.ScreenElement)(this)));
return  MainWindow;
}
/// <summary>
/// Clears and rebuilds the 17 controls using tablet-portrait rectangles. Failure handling matches
/// the other Add*Buttons methods.
/// </summary>
public bool AddTabletPortraitButtons(Core.Window d) {
FrameBackground = null;
TitleLabel = null;
VersionLabel = null;
CopyrightLabel = null;
InfoBox = null;
ExtraInfoLabel = null;
ExtraDetailsLabel = null;
SendUserButton = null;
GetUserButton = null;
WhatsNewButton = null;
HomePageButton = null;
LogButton = null;
ForumsButton = null;
PlayPhoneButton = null;
ExtraActionButton = null;
DetailsBackground = null;
DetailsPanel = null;
if (d == null) {
global::App.Log2.Error("No window");
return  false;
}
bool e = true;
// Hidden right after creation, as in both phone layouts.
FrameBackground = d.GetFirstGroup().AddControl("Frame1", global::Core.Control.ControlKind.Text2, "Back1", "", 15f, 10f, 70f, 31.25f);
if (FrameBackground!=null) {
FrameBackground.SetFont("Main");
FrameBackground.SetColour(1f, 1f, 1f, 0.7f);
FrameBackground.SetScale(1f, 1f);
FrameBackground.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
FrameBackground.Hide();
} else {
e = false;
}
// 133.75 + 372.5/2 = 320.
TitleLabel = d.GetFirstGroup().AddControl("Title", global::Core.Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "SOLITAIRE 3D", 133.75f, 5f, 372.5f, 25f);
if (TitleLabel!=null) {
TitleLabel.SetFont("Main");
TitleLabel.SetColour(1f, 1f, 1f, 0.8f);
TitleLabel.SetScale(1.6f, 1.74f);
TitleLabel.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
} else {
e = false;
}
// Only 11 high here, compared with 17 to 28.91 in the other layouts.
VersionLabel = d.GetFirstGroup().AddControl("Version", global::Core.Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Version", 248f, 45f, 145f, 11f);
if (VersionLabel!=null) {
VersionLabel.SetFont("Main");
VersionLabel.SetColour(1f, 1f, 1f, 0.7f);
VersionLabel.SetScale(0.9f, 0.9f);
VersionLabel.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
VersionLabel.SetTextKey("Startup_Version");
} else {
e = false;
}
CopyrightLabel = d.GetFirstGroup().AddControl("Copyright", global::Core.Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "(c) 2021 TelriLia.com", 130.65f, 375f, 375f, 20f);
if (CopyrightLabel!=null) {
CopyrightLabel.SetFont("Main");
CopyrightLabel.SetColour(1f, 1f, 1f, 0.7f);
CopyrightLabel.SetScale(0.9f, 0.9f);
CopyrightLabel.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
} else {
e = false;
}
// The info box runs from 60 to 580 and covers y 270 to 330. It shares the left edge and width of
// the details area above it.
InfoBox = d.GetFirstGroup().AddControl("BoxExtra", global::Core.Control.ControlKind.Text2, "Back2", "", 60f, 270f, 520f, 60f);
if (InfoBox!=null) {
InfoBox.SetFont("Main");
InfoBox.SetColour(1f, 1f, 1f, 0.7f);
InfoBox.SetScale(1f, 1f);
InfoBox.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
} else {
e = false;
}
ExtraInfoLabel = d.GetFirstGroup().AddControl("Extra1", global::Core.Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "extra info", 198.75f, 275f, 242.5f, 15f);
if (ExtraInfoLabel!=null) {
ExtraInfoLabel.SetFont("Main");
ExtraInfoLabel.SetColour(1f, 1f, 1f, 0.7f);
ExtraInfoLabel.SetScale(0.9f, 0.9f);
ExtraInfoLabel.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
ExtraInfoLabel.SetTextKey("About_Extra1");
ExtraInfoLabel.SetTextColour(1f, 1f, 1f, 0.5580932f);
} else {
e = false;
}
ExtraDetailsLabel = d.GetFirstGroup().AddControl("Extra2", global::Core.Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Extra Info Details", 95f, 305f, 450f, 20f);
if (ExtraDetailsLabel!=null) {
ExtraDetailsLabel.SetFont("Main");
ExtraDetailsLabel.SetColour(1f, 1f, 1f, 0.7f);
ExtraDetailsLabel.SetScale(1f, 1f);
ExtraDetailsLabel.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
} else {
e = false;
}
// SendUser at y 10 and GetUser at y 35 share x 520 and height 20. PlayPhone, added later at y 25
// in the same column, is hidden after creation.
SendUserButton = d.GetFirstGroup().AddControl("SendUser", global::Core.Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Send User", 520f, 10f, 105f, 20f);
if (SendUserButton!=null) {
SendUserButton.SetFont("Main");
SendUserButton.SetColour(1f, 1f, 1f, 0.7f);
SendUserButton.SetScale(0.75f, 0.9f);
SendUserButton.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
} else {
e = false;
}
GetUserButton = d.GetFirstGroup().AddControl("GetUser", global::Core.Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Get User", 520f, 35f, 105f, 20f);
if (GetUserButton!=null) {
GetUserButton.SetFont("Main");
GetUserButton.SetColour(1f, 1f, 1f, 0.7f);
GetUserButton.SetScale(0.75f, 0.9f);
GetUserButton.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
} else {
e = false;
}
// Bottom row at y 410, height 30, with left edges 15, 176.67, 343.33 and 505 and width 120. The
// row runs from 15 to 625, leaving 15 at each side, and all four buttons are auto-fit.
WhatsNewButton = d.GetFirstGroup().AddControl("WhatsNew", global::Core.Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "What's New?", 15f, 410f, 120f, 30f);
if (WhatsNewButton!=null) {
WhatsNewButton.SetAutoFit(true);
WhatsNewButton.SetFont("Main");
WhatsNewButton.SetColour(1f, 1f, 1f, 0.7f);
WhatsNewButton.SetScale(0.75f, 0.9f);
WhatsNewButton.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
WhatsNewButton.SetTextKey("About_WhatsNew");
} else {
e = false;
}
HomePageButton = d.GetFirstGroup().AddControl("HomePage", global::Core.Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Home Page", 176.67f, 410f, 120f, 30f);
if (HomePageButton!=null) {
HomePageButton.SetAutoFit(true);
HomePageButton.SetFont("Main");
HomePageButton.SetColour(1f, 1f, 1f, 0.7f);
HomePageButton.SetScale(0.75f, 0.9f);
HomePageButton.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
HomePageButton.SetTextKey("Startup_HomePage");
} else {
e = false;
}
LogButton = d.GetFirstGroup().AddControl("Log", global::Core.Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Logs", 505f, 410f, 120f, 30f);
if (LogButton!=null) {
LogButton.SetAutoFit(true);
LogButton.SetFont("Main");
LogButton.SetColour(1f, 1f, 1f, 0.7f);
LogButton.SetScale(0.75f, 0.9f);
LogButton.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
LogButton.SetTextKey("About_Log");
} else {
e = false;
}
ForumsButton = d.GetFirstGroup().AddControl("Forums", global::Core.Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Forums", 343.33f, 410f, 120f, 30f);
if (ForumsButton!=null) {
ForumsButton.SetAutoFit(true);
ForumsButton.SetFont("Main");
ForumsButton.SetColour(1f, 1f, 1f, 0.7f);
ForumsButton.SetScale(0.75f, 0.9f);
ForumsButton.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
ForumsButton.SetTextKey("About_Forums");
} else {
e = false;
}
PlayPhoneButton = d.GetFirstGroup().AddControl("PlayPhone", global::Core.Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "PlayPhone", 520f, 25f, 105f, 20f);
if (PlayPhoneButton!=null) {
PlayPhoneButton.SetFont("Main");
PlayPhoneButton.SetColour(1f, 1f, 1f, 0.7f);
PlayPhoneButton.SetScale(0.75f, 0.9f);
PlayPhoneButton.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
PlayPhoneButton.Hide();
} else {
e = false;
}
// Runs from 465 to 572.5, inside the info box that ends at 580.
ExtraActionButton = d.GetFirstGroup().AddControl("ExtraAction", global::Core.Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Info.", 465f, 275f, 107.5f, 30f);
if (ExtraActionButton!=null) {
ExtraActionButton.SetAutoFit(true);
ExtraActionButton.SetFont("Main");
ExtraActionButton.SetColour(1f, 1f, 1f, 0.7f);
ExtraActionButton.SetScale(1f, 1f);
ExtraActionButton.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
ExtraActionButton.SetTextKey("Common_InfoShort");
} else {
e = false;
}
// Background and dialogue box share the rectangle 60, 65.97, 520, 200, centred at 60 + 520/2 =
// 320.
DetailsBackground = d.GetFirstGroup().AddControl("DetailsBack", global::Core.Control.ControlKind.Text2, "Back2", "", 60f, 65.97f, 520f, 200f);
if (DetailsBackground!=null) {
DetailsBackground.SetFont("Main");
DetailsBackground.SetColour(1f, 1f, 1f, 0.7f);
DetailsBackground.SetScale(1f, 1f);
DetailsBackground.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
} else {
e = false;
}
DetailsPanel = d.GetFirstGroup().AddDialogueBox("Details", "Black", 60f, 65.97f, 520f, 200f);
if (DetailsPanel!=null) {
DetailsPanel.SetFont("Main");
DetailsPanel.SetColour(1f, 1f, 1f, 0.7f);
DetailsPanel.SetScale(0.9f, 0.9f);
((Core.Control)(DetailsPanel)).SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
} else {
e = false;
}
// Same end-of-method check as the other layouts.
if (e==false) {
global::App.Log2.Error("Could not add button(s) to window");
return  false;
}
return  true;
}
/// <summary>
/// Same sequence as CreateDesktopWindow, using Y 40 and height 440, the default hide texture, and
/// AddTabletLandscapeButtons.
/// </summary>
public Core.Window CreateTabletLandscapeWindow(Core.WindowGroup d) {
MainWindow = null;
Core.Window.WindowOptions e = new Core.Window.WindowOptions{Placement = global::Core.Window.WindowPlacement.Default, X = 0f, Y = 40f, Width = 640f, Height = 440f, DragMode = global::Core.Window.DragMode.None, HasTitleBar = true, HasExtraButton = false, HasHideButton = true, BackgroundTexture = "MWIN_TEXBUT_DEFAULT", BorderTexture = "MWIN_TEXBUT_DEFAULT", ExtraTexture = null, HideTexture = "MWIN_TEXBUT_DEFAULT", Font = "Main", Title = "About", HideButtonText = "Back", ExtraButtonText = null, TitleKey = "About_Title", HideButtonToken = "Common_ButtonGoBack", ExtraButtonToken = null};
d.SetLayout(global::App.AppGame.Layout.TabletLandscape);
MainWindow = d.AddWindow("MainWin", e);
if (MainWindow == null) {
global::App.Log2.Error("Could not add window");
return  null;
}
MainWindow.SetColour(1f, 1f, 1f, 0.7f);
MainWindow.SetScale(1f, 1f);
MainWindow.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
MainWindow.SetScrollRange(0f, 0f);
if (this.AddTabletLandscapeButtons(MainWindow)==false) {
global::App.Log2.Error("Could not add buttons to window");
}
MainWindow.SetPopupMenu(((Core.ScreenElement)(this)));
return  MainWindow;
}
/// <summary>
/// Clears and rebuilds the 17 controls using tablet-landscape rectangles. Failure handling matches
/// the other Add*Buttons methods.
/// </summary>
public bool AddTabletLandscapeButtons(Core.Window d) {
FrameBackground = null;
TitleLabel = null;
VersionLabel = null;
CopyrightLabel = null;
InfoBox = null;
ExtraInfoLabel = null;
ExtraDetailsLabel = null;
SendUserButton = null;
GetUserButton = null;
WhatsNewButton = null;
HomePageButton = null;
LogButton = null;
ForumsButton = null;
PlayPhoneButton = null;
ExtraActionButton = null;
DetailsBackground = null;
DetailsPanel = null;
if (d == null) {
global::App.Log2.Error("No window");
return  false;
}
bool e = true;
// A 50 by 50 frame that is hidden straight away.
FrameBackground = d.GetFirstGroup().AddControl("Frame1", global::Core.Control.ControlKind.Text2, "Back1", "", 15f, 15f, 50f, 50f);
if (FrameBackground!=null) {
FrameBackground.SetFont("Main");
FrameBackground.SetColour(1f, 1f, 1f, 0.7f);
FrameBackground.SetScale(1f, 1f);
FrameBackground.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
FrameBackground.Hide();
} else {
e = false;
}
// 145 + 350/2 = 320.
TitleLabel = d.GetFirstGroup().AddControl("Title", global::Core.Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "SOLITAIRE 3D", 145f, 10f, 350f, 30f);
if (TitleLabel!=null) {
TitleLabel.SetFont("Main");
TitleLabel.SetColour(1f, 1f, 1f, 0.8f);
TitleLabel.SetScale(1.6f, 1.74f);
TitleLabel.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
} else {
e = false;
}
// The only layout that gives the version label its own text colour, using the same alpha as the
// Extra1 label below.
VersionLabel = d.GetFirstGroup().AddControl("Version", global::Core.Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Version", 207.5f, 55f, 225f, 20f);
if (VersionLabel!=null) {
VersionLabel.SetFont("Main");
VersionLabel.SetColour(1f, 1f, 1f, 0.7f);
VersionLabel.SetScale(0.9f, 0.9f);
VersionLabel.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
VersionLabel.SetTextKey("Startup_Version");
VersionLabel.SetTextColour(1f, 1f, 1f, 0.503999f);
} else {
e = false;
}
CopyrightLabel = d.GetFirstGroup().AddControl("Copyright", global::Core.Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "(c) 2021 TelriLia.com", 125.5f, 360f, 385f, 20f);
if (CopyrightLabel!=null) {
CopyrightLabel.SetFont("Main");
CopyrightLabel.SetColour(1f, 1f, 1f, 0.7f);
CopyrightLabel.SetScale(0.9f, 0.9f);
CopyrightLabel.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
} else {
e = false;
}
// 107.35 + 425/2 = 319.85. The box covers y 270 to 340 and holds Extra1 at 275 and Extra2 at 310.
InfoBox = d.GetFirstGroup().AddControl("BoxExtra", global::Core.Control.ControlKind.Text2, "Back2", "", 107.35f, 270f, 425f, 70f);
if (InfoBox!=null) {
InfoBox.SetFont("Main");
InfoBox.SetColour(1f, 1f, 1f, 0.7f);
InfoBox.SetScale(1f, 1f);
InfoBox.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
} else {
e = false;
}
ExtraInfoLabel = d.GetFirstGroup().AddControl("Extra1", global::Core.Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "extra info", 179.64f, 275f, 280f, 14.13f);
if (ExtraInfoLabel!=null) {
ExtraInfoLabel.SetFont("Main");
ExtraInfoLabel.SetColour(1f, 1f, 1f, 0.7f);
ExtraInfoLabel.SetScale(0.9f, 0.9f);
ExtraInfoLabel.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
ExtraInfoLabel.SetTextKey("About_Extra1");
ExtraInfoLabel.SetTextColour(1f, 1f, 1f, 0.503999f);
} else {
e = false;
}
ExtraDetailsLabel = d.GetFirstGroup().AddControl("Extra2", global::Core.Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Extra Info Details", 120f, 310f, 400f, 25f);
if (ExtraDetailsLabel!=null) {
ExtraDetailsLabel.SetFont("Main");
ExtraDetailsLabel.SetColour(1f, 1f, 1f, 0.7f);
ExtraDetailsLabel.SetScale(1f, 1f);
ExtraDetailsLabel.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
} else {
e = false;
}
// Column at x 550, width 80, with SendUser at y 10 and GetUser at y 45. PlayPhone is added at 555,
// 45 and hidden.
SendUserButton = d.GetFirstGroup().AddControl("SendUser", global::Core.Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Send User", 550f, 10f, 80f, 30f);
if (SendUserButton!=null) {
SendUserButton.SetFont("Main");
SendUserButton.SetColour(1f, 1f, 1f, 0.7f);
SendUserButton.SetScale(0.75f, 0.9f);
SendUserButton.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
} else {
e = false;
}
GetUserButton = d.GetFirstGroup().AddControl("GetUser", global::Core.Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Get User", 550f, 45f, 80f, 30f);
if (GetUserButton!=null) {
GetUserButton.SetFont("Main");
GetUserButton.SetColour(1f, 1f, 1f, 0.7f);
GetUserButton.SetScale(0.75f, 0.9f);
GetUserButton.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
} else {
e = false;
}
// Bottom row at y 395, height 35, with left edges 10, 175, 345 and 510. The row runs from 10 to
// 630, and all four buttons are auto-fit.
WhatsNewButton = d.GetFirstGroup().AddControl("WhatsNew", global::Core.Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "What's New?", 10f, 395f, 120f, 35f);
if (WhatsNewButton!=null) {
WhatsNewButton.SetAutoFit(true);
WhatsNewButton.SetFont("Main");
WhatsNewButton.SetColour(1f, 1f, 1f, 0.7f);
WhatsNewButton.SetScale(0.75f, 0.9f);
WhatsNewButton.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
WhatsNewButton.SetTextKey("About_WhatsNew");
} else {
e = false;
}
HomePageButton = d.GetFirstGroup().AddControl("HomePage", global::Core.Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Home Page", 175f, 395f, 120f, 35f);
if (HomePageButton!=null) {
HomePageButton.SetAutoFit(true);
HomePageButton.SetFont("Main");
HomePageButton.SetColour(1f, 1f, 1f, 0.7f);
HomePageButton.SetScale(0.75f, 0.9f);
HomePageButton.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
HomePageButton.SetTextKey("Startup_HomePage");
} else {
e = false;
}
LogButton = d.GetFirstGroup().AddControl("Log", global::Core.Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Logs", 510f, 395f, 120f, 35f);
if (LogButton!=null) {
LogButton.SetAutoFit(true);
LogButton.SetFont("Main");
LogButton.SetColour(1f, 1f, 1f, 0.7f);
LogButton.SetScale(0.75f, 0.9f);
LogButton.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
LogButton.SetTextKey("About_Log");
} else {
e = false;
}
ForumsButton = d.GetFirstGroup().AddControl("Forums", global::Core.Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Forums", 345f, 395f, 120f, 35f);
if (ForumsButton!=null) {
ForumsButton.SetAutoFit(true);
ForumsButton.SetFont("Main");
ForumsButton.SetColour(1f, 1f, 1f, 0.7f);
ForumsButton.SetScale(0.75f, 0.9f);
ForumsButton.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
ForumsButton.SetTextKey("About_Forums");
} else {
e = false;
}
PlayPhoneButton = d.GetFirstGroup().AddControl("PlayPhone", global::Core.Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "PlayPhone", 555f, 45f, 80f, 30f);
if (PlayPhoneButton!=null) {
PlayPhoneButton.SetFont("Main");
PlayPhoneButton.SetColour(1f, 1f, 1f, 0.7f);
PlayPhoneButton.SetScale(0.75f, 0.9f);
PlayPhoneButton.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
PlayPhoneButton.Hide();
} else {
e = false;
}
// The only layout in which ExtraAction is not auto-fit. It runs from 445 to 529, inside the info
// box that ends at 532.35.
ExtraActionButton = d.GetFirstGroup().AddControl("ExtraAction", global::Core.Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Info.", 445f, 275f, 84f, 33f);
if (ExtraActionButton!=null) {
ExtraActionButton.SetFont("Main");
ExtraActionButton.SetColour(1f, 1f, 1f, 0.7f);
ExtraActionButton.SetScale(1f, 1f);
ExtraActionButton.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
ExtraActionButton.SetTextKey("Common_InfoShort");
} else {
e = false;
}
// Background and dialogue box share the rectangle 107.35, 85.97, 425, 180, which has the same left
// edge and width as the info box.
DetailsBackground = d.GetFirstGroup().AddControl("DetailsBack", global::Core.Control.ControlKind.Text2, "Back2", "", 107.35f, 85.97f, 425f, 180f);
if (DetailsBackground!=null) {
DetailsBackground.SetFont("Main");
DetailsBackground.SetColour(1f, 1f, 1f, 0.7f);
DetailsBackground.SetScale(1f, 1f);
DetailsBackground.SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
} else {
e = false;
}
DetailsPanel = d.GetFirstGroup().AddDialogueBox("Details", "Black", 107.35f, 85.97f, 425f, 180f);
if (DetailsPanel!=null) {
DetailsPanel.SetFont("Main");
DetailsPanel.SetColour(1f, 1f, 1f, 0.7f);
DetailsPanel.SetScale(0.9f, 0.9f);
((Core.Control)(DetailsPanel)).SetAlignment(global::App.TextRenderer.HorizontalAlignment.Center);
} else {
e = false;
}
// Reached after every control attempt; one log entry covers any number of failures.
if (e==false) {
global::App.Log2.Error("Could not add button(s) to window");
return  false;
}
return  true;
}
/// <summary>
/// Nulls the page, the window and all 17 control fields, but leaves Display. The constructors call
/// it before a host is attached. It only drops this element's references and calls nothing on any
/// group or window.
/// </summary>
public override void Initialize() {
AboutPage = null;
MainWindow = null;
FrameBackground = null;
TitleLabel = null;
VersionLabel = null;
CopyrightLabel = null;
InfoBox = null;
ExtraInfoLabel = null;
ExtraDetailsLabel = null;
SendUserButton = null;
GetUserButton = null;
WhatsNewButton = null;
HomePageButton = null;
LogButton = null;
ForumsButton = null;
PlayPhoneButton = null;
ExtraActionButton = null;
DetailsBackground = null;
DetailsPanel = null;
}
}
}
