using App;using Core;using Screens;using System;
namespace App.Friends{
/// <summary>The manager of user accounts.</summary>
public class UserMenu
	{
	public delegate bool UserCallback(User user,bool load,bool save);
	public delegate void MessageHandler(String message,bool option);
private AppGame game;
private SplashScreen2 splash;
/// <summary>Screen manager.</summary>
private ScreenHost screens;
/// <summary>The user load screen.</summary>
public UserLoadScreen selectPanel;
/// <summary>The user selection screen.</summary>
public UserSelectionScreen userPanel;
/// <summary>The user select screen.</summary>
public UserSelectScreen loadPanel;
/// <summary>The user creation screen.</summary>
public UserCreateScreen newPanel;
/// <summary>The country selection panel.</summary>
public CountrySelectPanel accessPanel;
/// <summary>The splash screen.</summary>
public SplashScreen userManager;
private UserMenu.UserCallback userCallback;
internal UserMenu.MessageHandler notifier;
/// <summary>Exposes the modules.</summary>
public SplashScreen2 GetModules(){Log2.Assert(splash!=null,"");return splash;}
/// <summary>Exposes the user load view.</summary>
public UserLoadScreen GetSelectPanel(){Log2.Assert(selectPanel!=null,"");return selectPanel;}
/// <summary>Exposes the user selection View.</summary>
public UserSelectionScreen GetUserPanel(){Log2.Assert(userPanel!=null,"");return userPanel;}
/// <summary>Exposes the user select View.</summary>
public UserSelectScreen GetLoadPanel(){Log2.Assert(loadPanel!=null,"");return loadPanel;}
/// <summary>Exposes the user creation View.</summary>
public UserCreateScreen GetNewPanel(){Log2.Assert(newPanel!=null,"");return newPanel;}
/// <summary>Exposes the country selection view.</summary>
public CountrySelectPanel GetAccessPanel(){Log2.Assert(accessPanel!=null,"");return accessPanel;}
/// <summary>Constructor.</summary>
/// <param name="game">The game.</param>
/// <param name="splash">The modules.</param>
/// <param name="screens">The screen manager.</param>
/// <param name="windows">The message window manager.</param>
/// <param name="callback">The user callback.</param>
/// <param name="notifier">The message handler.</param>
public UserMenu(AppGame game,SplashScreen2 splash,ScreenHost screens,MessageWindowManager windows,UserMenu.UserCallback callback,UserMenu.MessageHandler notifier,String path,bool enabled)
	{
	this.game=game;
	this.splash=splash;
	// Only the screen host is asserted. A null splash fails later, when the country panel reads
	// its LoadingScreen.
	Log2.Assert(screens!=null,"No screens");this.screens=screens;
	userCallback=callback;
	this.notifier=notifier;
	// All four user panels are always built, unlike the options screens, so their getters assert
	// only if a field is cleared afterwards.
	selectPanel=new UserLoadScreen(windows,screens,this);
	userPanel=new UserSelectionScreen(windows,screens,this);
	loadPanel=new UserSelectScreen(windows,screens,this);
	newPanel=new UserCreateScreen(windows,screens,this);
	accessPanel=new CountrySelectPanel(windows,screens,this.splash.LoadingScreen,path,enabled);
	userManager=new SplashScreen(this.game,this.splash);
	}
~UserMenu(){}
/// <summary>Registers each screen with the screen manager.</summary>
public bool ApplyAll(bool withAccess)
	{
	bool ok=true;
	if(!screens.TryEnter(UserSelectKey,selectPanel))ok=false;
	if(!screens.TryEnter(UserKey,userPanel))ok=false;
	if(!screens.TryEnter(LoadKey,loadPanel))ok=false;
	if(!screens.TryEnter(NewKey,newPanel))ok=false;
	// The country panel is always built but registered only when withAccess is true. Its key comes
	// from CountryFlagMap, not from this class.
	if(withAccess&&!screens.TryEnter(CountryFlagMap.CountryTag,accessPanel))ok=false;
	return ok;
	}
public bool IsAvailable()
	{
	return true;
	}
	
public void Reset()
	{
	}
/// <summary>
/// Phones and tablets use the select screen as the current-user screen. Other platforms use the
/// user screen.
/// </summary>
public ScreenId CurrentUserKey(){if(PlatformDetector.IsPhoneOrTablet())return UserSelectKey;return UserKey;}
public bool IsCurrentUserSet(){return screens.CanMove(CurrentUserKey());}
public void Deselect(){screens.Push(CurrentUserKey(),-1);}
/// <summary>
/// Returns false when there is no screen host or it is hidden, before comparing the current state
/// with any user key.
/// </summary>
public bool IsSelectionActive(){if(screens==null||!screens.IsVisible())return false;
if(screens.CurrentState()==UserSelectKey)return true;
if(screens.CurrentState()==UserKey)return true;
if(screens.CurrentState()==LoadKey)return true;
if(screens.CurrentState()==NewKey)return true;
if(screens.CurrentState()==CountryFlagMap.CountryTag)return true;
return false;}
/// <summary>Invokes the user callback.</summary>
internal bool InvokeCallback(User user,bool load,bool save)
	{
	// Both guards log an error and return false, the same value a failed callback gives, so
	// callers cannot tell these cases apart.
	if(user==null)
		{
		Log2.Error("No user.");
		return false;
		}
	if(userCallback==null)
		{
		Log2.Error("Callback not setup.");
		return false;
		}
	// The load and save flags are passed through unchanged. The callback's result is the result of
	// the request.
	return userCallback(user,load,save);
	}
public static readonly ScreenId UserSelectKey=new ScreenId("uSEL");
public static readonly ScreenId UserKey=new ScreenId("uUSR");
public static readonly ScreenId LoadKey=new ScreenId("uLOD");
public static readonly ScreenId NewKey=new ScreenId("uNEW");
}
}
