/*
 * Builds the options panels, creating each one only when its flag is set, and on phones and
 * tablets it always leaves out table editing and controllers. Validate must run after the
 * constructor. It registers each created panel with the shared ScreenHost under a fixed ScreenId.
 * It then calls RegisterSubScreens, which adds the startup, camera, lights, boards, controllers,
 * keys and display panels as entries on the options page. Several panels share the same optional
 * handlers, such as closeGuard, overlayModeCheck and areaChanged. Each getter asserts that its
 * panel exists unless allowNull is passed.
 */
using App;using Core;using Engine;using Screens;
namespace App.Friends{
/// <summary>The master controller for the Options module.</summary>
public class OptionsMenu
	{
	/// <summary>
	/// Handed to the camera, play camera, lighting, boards and table edit panels; the area is
	/// passed by read-only reference.
	/// </summary>
	public delegate void AreaChangedHandler(in Dimension area,bool changed);
	/// <summary>
	/// Its constructor ignores the host it is given. Validate never registers it and the options
	/// page gets no entry for it, so it exists only to be returned by GetPlaceholderPanel.
	/// </summary>
	public class PlaceholderPanel{public PlaceholderPanel(ScreenHost screens){}}
/// <summary>
/// Required; the constructor asserts it is non-null.
/// </summary>
private AppGame game;
/// <summary>
/// Given to the options, display, boards and startup panels, and asserted non-null at construction.
/// </summary>
private SplashScreen2 splash;
/// <summary>
/// Asserted non-null; the panels receive the same windows argument directly rather than this field.
/// </summary>
private MessageWindowManager messageWindows;
/// <summary>
/// Every panel receives this host, and Validate registers the panels with it.
/// </summary>
private ScreenHost screens;
/// <summary>The options controller.</summary>
private OptionsScreen2 optionsScreen;
/// <summary>The camera settings controller.</summary>
private CameraSettingsPanel cameraPanel;
/// <summary>The play camera settings controller.</summary>
private PlayCameraPanel playCameraPanel;
/// <summary>The display settings controller.</summary>
private DisplayScreen displayScreen;
/// <summary>The lights options controller.</summary>
private LightingScreen lightingScreen;
/// <summary>The change boards screen options controller.</summary>
private BoardsScreen boardsScreen;
/// <summary>The board editing screen controller.</summary>
private TableEditScreen tableEditScreen;
/// <summary>The log screen controller.</summary>
private LogScreen logScreen;
/// <summary>The keys screen options controller.</summary>
private KeyHelpScreen keyHelpScreen;
/// <summary>The controller settings screen.</summary>
private ControllerSettingsPanel controllerPanel;
/// <summary>The startup options screen controller.</summary>
private StartupOptionsScreen startupScreen;
/// <summary>The placeholder panel.</summary>
private PlaceholderPanel placeholderPanel;
/// <summary>The options controller provides the View.</summary>
public OptionsScreen2 GetOptionsPage(bool allowNull=false){Log2.Assert(allowNull||optionsScreen!=null,"");return optionsScreen;}
/// <summary>The camera settings controller provides the View.</summary>
public CameraSettingsPanel GetCameraPanel(bool allowNull=false){Log2.Assert(allowNull||cameraPanel!=null,"");return cameraPanel;}
/// <summary>The play camera controller provides the View.</summary>
public PlayCameraPanel GetCameraLivePanel(bool allowNull=false){Log2.Assert(allowNull||playCameraPanel!=null,"");return playCameraPanel;}
/// <summary>The display controller provides the View.</summary>
public DisplayScreen GetSystemPanel(bool allowNull=false){Log2.Assert(allowNull||displayScreen!=null,"");return displayScreen;}
/// <summary>The system lights controller provides the View.</summary>
public LightingScreen GetLightsPanel(bool allowNull=false){Log2.Assert(allowNull||lightingScreen!=null,"");return lightingScreen;}
/// <summary>The boards selector controller provides the View.</summary>
public BoardsScreen GetBoardsPanel(bool allowNull=false){Log2.Assert(allowNull||boardsScreen!=null,"");return boardsScreen;}
/// <summary>The board editing controller provides the View.</summary>
public TableEditScreen GetEditPanel(bool allowNull=false){Log2.Assert(allowNull||tableEditScreen!=null,"");return tableEditScreen;}
/// <summary>The log display controller provides the View.</summary>
public LogScreen GetLogPanel(bool allowNull=false){Log2.Assert(allowNull||logScreen!=null,"");return logScreen;}
/// <summary>The keys display controller provides the View.</summary>
public KeyHelpScreen GetKeysPanel(bool allowNull=false){Log2.Assert(allowNull||keyHelpScreen!=null,"");return keyHelpScreen;}
/// <summary>The controller settings controller provides the View.</summary>
public ControllerSettingsPanel GetControllersPanel(bool allowNull=false){Log2.Assert(allowNull||controllerPanel!=null,"");return controllerPanel;}
/// <summary>The startup options controller provides the View.</summary>
public StartupOptionsScreen GetStartupPanel(bool allowNull=false){Log2.Assert(allowNull||startupScreen!=null,"");return startupScreen;}
/// <summary>The placeholder panel provides the View.</summary>
public OptionsMenu.PlaceholderPanel GetPlaceholderPanel(bool allowNull=false){Log2.Assert(allowNull||placeholderPanel!=null,"");return placeholderPanel;}
/// <summary>Constructor.</summary>
public OptionsMenu(AppGame game,SplashScreen2 splash,ScreenHost screens,MessageWindowManager windows,UserMenu users,BoardManager boardManager,GamePadController gamePad,bool useOptions=true,bool useCameras=true,bool usePlayCameras=false,bool useDisplay=true,bool useLights=true,bool useBoards=true,bool useTableEdit=true,bool useStartup=true,bool useLog=true,bool useKeyHelp=true,bool useControllers=true,bool usePlaceholder=true,bool tableEditOption=true,bool sharedOption=true,OptionsScreen2.OptionsProvider optionsProvider=null,OptionsScreen2.OverlayModeCheck overlayModeCheck=null,OptionsScreen2.HybridModeCheck hybridModeCheck=null,OptionsScreen2.CloseAction closeAction=null,OptionsScreen2.CloseGuard closeGuard=null,BoardsScreen.BusyChangedHandler busyChanged=null,OptionsMenu.AreaChangedHandler areaChanged=null,CameraSettingsPanel.CameraSettingProvider cameraSettingProvider=null,CameraSettingsPanel.SettingsChangedHandler cameraSettingsChanged=null,LightingScreen.OptionsProvider lightsProvider=null,LightingScreen.ChangedAction lightsChanged=null,BoardsScreen.BoardSetProvider boardSetProvider=null,BoardsScreen.PageChangedHandler pageChanged=null,KeyHelpScreen.EntriesProvider keyEntriesProvider=null,KeyHelpScreen.BackAction keyBackAction=null){this.game=game;Log2.Assert(this.game!=null,"No program");this.splash=splash;Log2.Assert(this.splash!=null,"No modules");this.screens=screens;Log2.Assert(this.screens!=null,"No screens");messageWindows=windows;Log2.Assert(messageWindows!=null,"No mwin");
// Runs before any panel is built and overrides the caller's flags, so on phones and tablets those
// two fields stay null. GetEditPanel and GetControllersPanel then assert unless allowNull is true,
// and Validate skips both.
if(PlatformDetector.IsPhoneOrTablet()){useTableEdit=false;useControllers=false;}
// Receives this controller and the shared provider and guard delegates; RegisterSubScreens cannot
// add any entries without it.
if(useOptions)optionsScreen=new OptionsScreen2(windows,screens,this.splash,this,users,gamePad,sharedOption,optionsProvider,overlayModeCheck,hybridModeCheck,closeAction,closeGuard);
// With the defaults this is the camera panel that gets built, because useCameras defaults to true
// and usePlayCameras to false.
if(useCameras)cameraPanel=new CameraSettingsPanel(windows,screens,cameraSettingProvider,cameraSettingsChanged,areaChanged,overlayModeCheck,closeGuard);
// Takes the same providers and handlers as cameraPanel and differs only in its type.
if(usePlayCameras)playCameraPanel=new PlayCameraPanel(windows,screens,cameraSettingProvider,cameraSettingsChanged,areaChanged,overlayModeCheck,closeGuard);
// Needs only the host and the splash modules, and none of the shared handlers.
if(useDisplay)displayScreen=new DisplayScreen(screens,this.splash);
if(useLights)lightingScreen=new LightingScreen(windows,screens,lightsProvider,lightsChanged,areaChanged,overlayModeCheck,closeGuard);
// Receives this controller, and the same boardSetProvider, pageChanged and busyChanged that table
// editing receives.
if(useBoards)boardsScreen=new BoardsScreen(screens,splash,this,gamePad,sharedOption,boardSetProvider,busyChanged,pageChanged,areaChanged,overlayModeCheck,closeGuard);
// tableEditOption reaches only this panel.
if(useTableEdit)tableEditScreen=new TableEditScreen(screens,this,overlayModeCheck,boardSetProvider,pageChanged,busyChanged,areaChanged,closeGuard,tableEditOption);
// Only closeGuard is passed from the optional handlers.
if(useStartup)startupScreen=new StartupOptionsScreen(screens,this.splash,closeGuard);
// Needs only the host; it is registered but gets no options page entry.
if(useLog)logScreen=new LogScreen(screens);
// Its provider and back action are separate from the options page close action.
if(useKeyHelp)keyHelpScreen=new KeyHelpScreen(screens,gamePad,sharedOption,keyEntriesProvider,keyBackAction,closeGuard);
// Shares the gamepad with the options, boards and key panels.
if(useControllers)controllerPanel=new ControllerSettingsPanel(screens,gamePad,closeGuard);
// Built after the others and not registered anywhere in this class.
if(usePlaceholder)placeholderPanel=new PlaceholderPanel(screens);
}
/// <summary>Registers each screen and fills the options page.</summary>
public bool Validate(){bool ok=true;
// Every registration is attempted even after an earlier one fails; any failure clears ok, so the
// result is true only if all present panels entered.
if(optionsScreen!=null&&!screens.TryEnter(OptionsKey,optionsScreen))ok=false;
if(cameraPanel!=null&&!screens.TryEnter(CameraKey,cameraPanel))ok=false;
// Registers under the same CameraKey as cameraPanel.
if(playCameraPanel!=null&&!screens.TryEnter(CameraKey,playCameraPanel))ok=false;
if(displayScreen!=null&&!screens.TryEnter(SystemKey,displayScreen))ok=false;
if(lightingScreen!=null&&!screens.TryEnter(LightsKey,lightingScreen))ok=false;
// The boards panel uses SettingsKey, not a boards-specific key.
if(boardsScreen!=null&&!screens.TryEnter(SettingsKey,boardsScreen))ok=false;
if(tableEditScreen!=null&&!screens.TryEnter(EditKey,tableEditScreen))ok=false;
if(startupScreen!=null&&!screens.TryEnter(StartupKey,startupScreen))ok=false;
if(logScreen!=null&&!screens.TryEnter(LogKey,logScreen))ok=false;
if(keyHelpScreen!=null&&!screens.TryEnter(KeysKey,keyHelpScreen))ok=false;
if(controllerPanel!=null&&!screens.TryEnter(ControllersKey,controllerPanel))ok=false;
// Runs whatever the registration results were, and its outcome does not change the value returned.
RegisterSubScreens();
return ok;}
/// <summary>Adds the sub screens to the options page.</summary>
private void RegisterSubScreens(){if(GetOptionsPage()==null){Log2.ReportNotSetup(null);return;}
// Each entry binds six panel methods as callbacks for layout, activation, selection, input, button
// press and closing. The closing method differs by panel, here AcceptDialog.
if(startupScreen!=null)GetOptionsPage().AddSubScreen(new OptionsScreen2.SubScreenEntry(){Id=StartupOptionKey,Label=new OptionsScreen2.LocalizedText("Startup","Options_StartupTitleShort"),SecondaryLabel=new OptionsScreen2.LocalizedText("Startup Options","Options_StartupTitle"),OnLayout=startupScreen.ApplyLayout,OnActivated=startupScreen.ApplyData,OnSelected=startupScreen.Update,OnInput=startupScreen.HandleEvent,OnButtonPress=startupScreen.Dispatch,OnClosing=startupScreen.AcceptDialog});
// CameraOptionKey is shared with the play camera entry below.
if(cameraPanel!=null)GetOptionsPage().AddSubScreen(new OptionsScreen2.SubScreenEntry(){Id=CameraOptionKey,Label=new OptionsScreen2.LocalizedText("Cameras","Options_CamerasTitleShort"),SecondaryLabel=new OptionsScreen2.LocalizedText("Cameras","Options_CamerasTitle"),OnLayout=cameraPanel.ApplyLayout,OnActivated=cameraPanel.ApplyData,OnSelected=cameraPanel.Update,OnInput=cameraPanel.HandleEvent,OnButtonPress=cameraPanel.Dispatch,OnClosing=cameraPanel.TryAccept});
if(playCameraPanel!=null)GetOptionsPage().AddSubScreen(new OptionsScreen2.SubScreenEntry(){Id=CameraOptionKey,Label=new OptionsScreen2.LocalizedText("Cameras","Options_CamerasTitleShort"),SecondaryLabel=new OptionsScreen2.LocalizedText("Cameras","Options_CamerasTitle"),OnLayout=playCameraPanel.ApplyLayout,OnActivated=playCameraPanel.ApplyData,OnSelected=playCameraPanel.Update,OnInput=playCameraPanel.HandleEvent,OnButtonPress=playCameraPanel.Dispatch,OnClosing=playCameraPanel.TryAccept});
if(lightingScreen!=null)GetOptionsPage().AddSubScreen(new OptionsScreen2.SubScreenEntry(){Id=LightsOptionKey,Label=new OptionsScreen2.LocalizedText("Lights","Options_LightsTitleShort"),SecondaryLabel=new OptionsScreen2.LocalizedText("Lights","Options_LightsTitle"),OnLayout=lightingScreen.ApplyLayout,OnActivated=lightingScreen.ApplyData,OnSelected=lightingScreen.Update,OnInput=lightingScreen.HandleEvent,OnButtonPress=lightingScreen.Dispatch,OnClosing=lightingScreen.Confirm});
// The labels depend on the platform: phones and tablets show "Backgrounds", other platforms show
// "Boards". Layout uses BuildLayout and closing uses TryLeave.
if(boardsScreen!=null)GetOptionsPage().AddSubScreen(new OptionsScreen2.SubScreenEntry(){Id=SettingsOptionKey,Label=PlatformDetector.IsPhoneOrTablet()?new OptionsScreen2.LocalizedText("Backgrounds","Options_BackgroundsTitleShort"):new OptionsScreen2.LocalizedText("Boards","Options_BoardsTitleShort"),SecondaryLabel=PlatformDetector.IsPhoneOrTablet()?new OptionsScreen2.LocalizedText("Backgrounds","Options_BackgroundsTitle"):new OptionsScreen2.LocalizedText("Boards","Options_BoardsTitle"),OnLayout=boardsScreen.BuildLayout,OnActivated=boardsScreen.ApplyData,OnSelected=boardsScreen.Update,OnInput=boardsScreen.HandleEvent,OnButtonPress=boardsScreen.Dispatch,OnClosing=boardsScreen.TryLeave});
// Never added on phones and tablets, since the constructor leaves controllerPanel null there.
if(controllerPanel!=null)GetOptionsPage().AddSubScreen(new OptionsScreen2.SubScreenEntry(){Id=ControllersOptionKey,Label=new OptionsScreen2.LocalizedText("Controllers","Options_ControlsTitleShort"),SecondaryLabel=new OptionsScreen2.LocalizedText("Controllers","Options_ControlsTitle"),OnLayout=controllerPanel.ApplyLayout,OnActivated=controllerPanel.ApplyData,OnSelected=controllerPanel.Update,OnInput=controllerPanel.HandleEvent,OnButtonPress=controllerPanel.Dispatch,OnClosing=controllerPanel.TryAccept});
if(keyHelpScreen!=null)GetOptionsPage().AddSubScreen(new OptionsScreen2.SubScreenEntry(){Id=KeysOptionKey,Label=new OptionsScreen2.LocalizedText("Controls","Options_KeysTitleShort"),SecondaryLabel=new OptionsScreen2.LocalizedText("Controls","Options_KeysTitle"),OnLayout=keyHelpScreen.ApplyLayout,OnActivated=keyHelpScreen.ApplyData,OnSelected=keyHelpScreen.Update,OnInput=keyHelpScreen.HandleEvent,OnButtonPress=keyHelpScreen.Dispatch,OnClosing=keyHelpScreen.Confirm});
// The display entry is added last; its long label is "System Setup".
if(displayScreen!=null)GetOptionsPage().AddSubScreen(new OptionsScreen2.SubScreenEntry(){Id=SystemOptionKey,Label=new OptionsScreen2.LocalizedText("System","Options_SystemTitleShort"),SecondaryLabel=new OptionsScreen2.LocalizedText("System Setup","Options_SystemTitle"),OnLayout=displayScreen.ApplyLayout,OnActivated=displayScreen.ApplyData,OnSelected=displayScreen.Update,OnInput=displayScreen.HandleEvent,OnButtonPress=displayScreen.Dispatch,OnClosing=displayScreen.AcceptDialog});
}
/// <summary>Allow each to free tempory resources.</summary>
public void Release(){((ScreenElement)optionsScreen)?.Initialize();
cameraPanel?.Initialize();
playCameraPanel?.Initialize();
displayScreen?.Initialize();
((ScreenElement)lightingScreen)?.Initialize();
((ScreenElement)boardsScreen)?.Initialize();
// tableEditScreen and controllerPanel are null on phones and tablets, so these calls are skipped
// there.
tableEditScreen?.Initialize();
startupScreen?.Initialize();
logScreen?.Initialize();
((ScreenElement)keyHelpScreen)?.Initialize();
controllerPanel?.Initialize();
}
/// <summary>
/// Always reports ready.
/// </summary>
public bool IsReady(){return true;}
/// <summary>
/// Does no per-frame work.
/// </summary>
public void Tick()
	{
	}
/// <summary>
/// Keys under which Validate registers the panels with the ScreenHost.
/// </summary>
public static readonly ScreenId OptionsKey=new ScreenId("mOPT");
public static readonly ScreenId CameraKey=new ScreenId("mCAM");
public static readonly ScreenId SystemKey=new ScreenId("mSYS");
public static readonly ScreenId LightsKey=new ScreenId("mLIG");
public static readonly ScreenId SettingsKey=new ScreenId("mSET");
public static readonly ScreenId EditKey=new ScreenId("mSED");
public static readonly ScreenId StartupKey=new ScreenId("mSTR");
public static readonly ScreenId LogKey=new ScreenId("mLOG");
public static readonly ScreenId KeysKey=new ScreenId("mKEY");
public static readonly ScreenId ControllersKey=new ScreenId("mCON");
/// <summary>
/// Not referenced by any method in this class.
/// </summary>
public static readonly ScreenId FetchKey=new ScreenId("mFET");
/// <summary>
/// Entry ids used on the options page, separate from the host keys above.
/// </summary>
public static readonly ScreenId CameraOptionKey=new ScreenId("CAMo");
public static readonly ScreenId SystemOptionKey=new ScreenId("SYSo");
public static readonly ScreenId LightsOptionKey=new ScreenId("LIGo");
public static readonly ScreenId SettingsOptionKey=new ScreenId("SETo");
public static readonly ScreenId StartupOptionKey=new ScreenId("STRo");
public static readonly ScreenId KeysOptionKey=new ScreenId("KEYo");
public static readonly ScreenId ControllersOptionKey=new ScreenId("CONo");
}
}
