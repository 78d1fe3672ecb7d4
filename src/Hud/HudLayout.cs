/*
 * Sizes, animates and draws a phone or tablet HUD made of a menu bar and a status bar at one edge
 * of the screen, which can fade out after a deadline. LayoutHud turns the option flags, the device
 * type, the orientation and the two alpha fields into pixel viewports for the menu and the game
 * area. It also builds a scaled viewport for the status bar and pushes menu bounds to the
 * session's menu bar and host. UpdateAnimations moves the alphas toward their targets on each call
 * and re-runs LayoutHud whenever one moves. DrawMenu reads the same alphas and viewports to draw,
 * so layout must run before drawing.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Engine;
using App;
using App.Friends;
using Core;
using Screens;

namespace Hud
{
	public class HudLayout
	{

		/// <summary>
		/// Source of options, game time, menu bar, host and screens; the constructor asserts it and
		/// every other dependency it pulls from it.
		/// </summary>
		GameSession2 session;

		GameLauncher launcher;

		MessageWindowManager windowManager;

		GameMenuScreen gameMenu;

		StatBarController statBar;

		/// <summary>
		/// Cleared only when menuAlpha fades to zero and set again as soon as it starts rising;
		/// both hit testing and drawing read it.
		/// </summary>
		bool menuVisible;

		bool statusBarVisible;

		/// <summary>
		/// Fade factor kept in 0..1 by the clamps in UpdateAnimations; LayoutHud scales menu height
		/// by it unless the menu overlays the game.
		/// </summary>
		float menuAlpha;

		float statusBarAlpha;

		/// <summary>
		/// Height of the menu's touch band in the 480-unit reference space, including one extra
		/// unit of overlap.
		/// </summary>
		float menuExtent;

		float statusBarExtent;

		/// <summary>
		/// Equals the status bar height only when both hide flags are on and ShowsStatusBar holds;
		/// it lifts the menu bounds and the hit band by that amount.
		/// </summary>
		float statusBarOffset;

		Viewport statusBarViewport;

		/// <summary>
		/// Game-time deadline; bars start fading once GameTime reaches it.
		/// </summary>
		double hideTime;

		/// <summary>
		/// 0 means no hint, 1 means fading in, 2 means holding and then fading out.
		/// </summary>
		sbyte hintState;

		/// <summary>
		/// Stays true after the first hint, so the hint plays at most once per instance.
		/// </summary>
		bool hintShown;

		float hintAlpha;

		double hintHideTime;

		int hintTextIndex;

		/// <summary>
		/// Pixel rectangle left for the game after the reserved bar bands are removed;
		/// DrawStatusBarLayer applies it.
		/// </summary>
		public Viewport gameViewport;

		public Viewport MenuViewport;

		/// <summary>
		/// Bar heights in a 480-unit reference space; LayoutHud and GetMenuBarHeight pass portrait
		/// values through Scale and use landscape values as they are.
		/// </summary>
		const float TabletMenuLargeLandscape = 28f;

		const float TabletMenuSmallLandscape = 28f;

		const float TabletStatusBarLandscape = 17f;

		const float PhoneMenuLargePortrait = 56f;

		const float PhoneMenuLargeLandscape = 60f;

		const float PhoneStatusBarLandscape = 29f;

		const float TabletMenuLargePortrait = 22f;

		const float TabletMenuSmallPortrait = 22f;

		const float TabletStatusBarPortrait = 11f;

		const float PhoneMenuSmallPortrait = 43f;

		const float PhoneMenuSmallLandscape = 45f;

		const float PhoneStatusBarPortrait = 23f;

		/// <summary>
		/// Returns a reference so callers can change the struct field in place rather than a copy.
		/// </summary>
		public ref Viewport MenuViewportRef()
		{
			return ref MenuViewport;
		}

		/// <summary>
		/// Both viewports and the status bar viewport start as a fixed 99 by 99 rectangle and only
		/// take real sizes after the first LayoutHud that passes its guards.
		/// </summary>
		public HudLayout(GameSession2 gameSession)
		{
			session = gameSession;
			Log2.Assert(session != null, "No game.");
			launcher = session.GetGame();
			Log2.Assert(launcher != null, "No program.");
			windowManager = session.GetWindows(false);
			Log2.Assert(windowManager != null, "No mwin.");
			gameMenu = session.GetScreens(false).IsVisible();
			Log2.Assert(gameMenu != null, "No inGameCC.");
			statBar = session.GetScreens(false).GetDlcFriendsPanel();
			Log2.Assert(statBar != null, "No statbarCC.");
			MenuViewport = new Viewport(0, 0, 99, 99);
			menuVisible = true;
			statusBarVisible = true;
			menuAlpha = 1f;
			statusBarAlpha = 1f;
			menuExtent = 0f;
			statusBarExtent = 0f;
			statusBarOffset = 0f;
			statusBarViewport = new Viewport(0, 0, 99, 99);
			hideTime = 0.0;
			hintState = 0;
			hintShown = false;
			hintAlpha = 0f;
			hintHideTime = 0.0;
			hintTextIndex = 0;
			gameViewport = new Viewport(0, 0, 99, 99);
		}
		public void Refresh()
		{
			LayoutHud();
		}
		/// <summary>
		/// A positive mode sets the deadline 5 s ahead and zero sets it 2 s ahead. A negative mode
		/// only extends it to at least 2 s ahead and never shortens it: at GameTime 10, a deadline
		/// of 15 stays 15, while a deadline of 11 becomes 12.
		/// </summary>
		public void ExtendHideTimer(sbyte mode)
		{
			if (!PlatformDetector.IsPhoneOrTablet())
			{
				return;
			}
			if (mode > 0)
			{
				hideTime = session.Game.GameTime + 5.0;
				return;
			}
			if (mode == 0)
			{
				hideTime = session.Game.GameTime + 2.0;
				return;
			}
			if (hideTime < session.Game.GameTime + 2.0)
			{
				hideTime = session.Game.GameTime + 2.0;
			}
		}
		public void BeginMenuTransition(sbyte mode)
		{
			if (!PlatformDetector.IsPhoneOrTablet())
			{
				return;
			}
			// Moving the deadline a second into the past lets the next UpdateAnimations start
			// fading at once.
			hideTime = session.Game.GameTime - 1.0;
			// Mode 2 always hides immediately, mode 1 only in overlay mode. Zeroing an alpha makes
			// the following UpdateAnimations finish the fade in that same call, so menuVisible or
			// statusBarVisible drops to false at once.
			if (mode == 2 || (mode == 1 && ShowsStatusBar()))
			{
				if (session.ShouldHideMenu())
				{
					menuAlpha = 0f;
				}
				if (session.GetOptions(false).Misc.HideStatsbarMobile)
				{
					statusBarAlpha = 0f;
				}
				UpdateAnimations();
			}
		}
		public bool IsMenuVisible()
		{
			return menuVisible;
		}
		public bool HasLargeMenu()
		{
			return session.GetOptions(false).Misc.MenuSizeMobile != 0;
		}

		/// <summary>
		/// Multiplies by the viewport manager's vertical point scale; only portrait heights go
		/// through it.
		/// </summary>
		float Scale(float value)
		{
			return value * launcher.ViewportManager.pointScaleY;
		}

		float Unscaled(float value)
		{
			return value;
		}

		public void LayoutHud()
		{
			if (!PlatformDetector.IsPhoneOrTablet()) return;
			if (!session.IsUserLoaded()) return;

			// Get hide/show settings
			bool hideStatusBar = session.GetOptions(false).Misc.HideStatsbarMobile;
			bool hideMenu = session.ShouldHideMenu();

			float statusBarHeight;
			float menuHeight;

			float statusBarPortrait, statusBarLandscape;
			float menuLargePortrait, menuSmallPortrait, menuLargeLandscape, menuSmallLandscape;

			// Tablets and phones differ only in which constants feed the six heights; the branches
			// below then pick from these.
			if (PlatformDetector.IsTabletActive())
			{
				statusBarPortrait = Scale(TabletStatusBarPortrait);
				statusBarLandscape = Unscaled(TabletStatusBarLandscape);
				menuLargePortrait = Scale(TabletMenuLargePortrait);
				menuSmallPortrait = Scale(TabletMenuSmallPortrait);
				menuLargeLandscape = Unscaled(TabletMenuLargeLandscape);
				menuSmallLandscape = Unscaled(TabletMenuSmallLandscape);
			}
			else
			{
				statusBarPortrait = Scale(PhoneStatusBarPortrait);
				statusBarLandscape = Unscaled(PhoneStatusBarLandscape);
				menuLargePortrait = Scale(PhoneMenuLargePortrait);
				menuSmallPortrait = Scale(PhoneMenuSmallPortrait);
				menuLargeLandscape = Unscaled(PhoneMenuLargeLandscape);
				menuSmallLandscape = Unscaled(PhoneMenuSmallLandscape);
			}

			// When the status bar shows, it keeps its full height; otherwise it shrinks with its
			// alpha, e.g. phone portrait at scale 1 and alpha 0.5 gives 11.5.
			if (launcher.IsPortraitNow())
			{
				if (ShowsStatusBar())
				{
					statusBarHeight = statusBarPortrait;
				}
				else
				{
					statusBarHeight = statusBarAlpha * statusBarPortrait;
				}
			}
			else if (ShowsStatusBar())
			{
				statusBarHeight = statusBarLandscape;
			}
			else
			{
				statusBarHeight = statusBarAlpha * statusBarLandscape;
			}
			// No scorebar - independent of scale
			if (statBar.StatBarSettings == null)
			{
				statusBarHeight = 0f;
			}

			if (launcher.IsPortraitNow())
			{
				if (HasLargeMenu())
				{
					menuHeight = menuLargePortrait;
				}
				else
				{
					menuHeight = menuSmallPortrait;
				}
			}
			else if (HasLargeMenu())
			{
				menuHeight = menuLargeLandscape;
			}
			else
			{
				menuHeight = menuSmallLandscape;
			}

			float menuShown;
			// In overlay mode, meaning ShowsStatusBar with menu hiding on, the menu keeps full
			// height however faded; otherwise it collapses with menuAlpha.
			if (ShowsStatusBar() && hideMenu)
			{
				menuShown = menuHeight;
			}
			else
			{
				menuShown = menuAlpha * menuHeight;
			}

			float menuArea = menuShown;
			float statusBarArea = statusBarHeight;

			// Overlay mode reserves no menu area, so the game viewport does not change size while
			// the menu fades over it.
			if (ShowsStatusBar() && hideMenu)
			{
				menuArea = 0f;
			}

			// Likewise, the status bar reserves no area when it is set to hide in overlay mode.
			if (ShowsStatusBar() && hideStatusBar)
			{
				statusBarArea = 0f;
			}

			statusBarExtent = statusBarArea;

			if (hideMenu && hideStatusBar && ShowsStatusBar())
			{
				statusBarOffset = statusBarHeight;
			}
			else
			{
				statusBarOffset = 0f;
			}

			// Pixels per reference unit: a 960-pixel-tall screen gives 2, so a 43-unit menu
			// becomes 86 pixels.
			float heightUnits = launcher.ViewportManager.CurrentSize().H / 480f;
			float widthUnits = launcher.ViewportManager.CurrentSize().W / 480f;

			AppGame.ScreenOrientation orientation = launcher.GetBaseOrientation();

			// All four base orientations share one menu viewport formula; any other orientation
			// value leaves MenuViewport as it was.
			switch (orientation)
			{
				case AppGame.ScreenOrientation.Portrait:
				case AppGame.ScreenOrientation.PortraitUpsideDown:
				case AppGame.ScreenOrientation.LandscapeLeft:
				case AppGame.ScreenOrientation.LandscapeRight:
					if (IsMenuPositionTop())
					{
						MenuViewport.X = 0;
						MenuViewport.Y = 0;
						MenuViewport.Width = launcher.ViewportManager.CurrentSize().W;
						MenuViewport.Height = (int)(launcher.ViewportManager.CurrentSize().H - MenuViewport.Y - (statusBarArea + menuArea) * heightUnits);
					}
					else
					{
						MenuViewport.X = 0;
						MenuViewport.Y = (int)(menuArea * heightUnits);
						MenuViewport.Width = launcher.ViewportManager.CurrentSize().W;
						MenuViewport.Height = (int)(launcher.ViewportManager.CurrentSize().H - MenuViewport.Y - statusBarArea * heightUnits);
					}
					break;
			}

			// The reserved band moves to the physical edge that matches the base orientation. With
			// the menu on top, for example, Portrait shortens the height, while LandscapeLeft
			// shifts X instead.
			if (IsMenuPositionTop())
			{
				switch (orientation)
				{
					case AppGame.ScreenOrientation.Portrait:
						gameViewport.X = 0;
						gameViewport.Y = 0;
						gameViewport.Width = launcher.ViewportManager.CurrentSize().W;
						gameViewport.Height = (int)(launcher.ViewportManager.CurrentSize().H - gameViewport.Y - (statusBarArea + menuArea) * heightUnits);
						break;
					case AppGame.ScreenOrientation.PortraitUpsideDown:
						gameViewport.X = 0;
						gameViewport.Y = (int)((statusBarArea + menuArea) * heightUnits);
						gameViewport.Width = launcher.ViewportManager.CurrentSize().W;
						gameViewport.Height = launcher.ViewportManager.CurrentSize().H - gameViewport.Y;
						break;
					case AppGame.ScreenOrientation.LandscapeLeft:
						gameViewport.X = (int)((statusBarArea + menuArea) * widthUnits);
						gameViewport.Y = 0;
						gameViewport.Width = launcher.ViewportManager.CurrentSize().W - gameViewport.X;
						gameViewport.Height = launcher.ViewportManager.CurrentSize().H;
						break;
					case AppGame.ScreenOrientation.LandscapeRight:
						gameViewport.X = 0;
						gameViewport.Y = 0;
						gameViewport.Width = (int)(launcher.ViewportManager.CurrentSize().W - gameViewport.X - (statusBarArea + menuArea) * widthUnits);
						gameViewport.Height = launcher.ViewportManager.CurrentSize().H;
						break;
				}
			}
			else
			{
				switch (orientation)
				{
					// Example: H 960, menuArea 43, statusBarArea 23 and heightUnits 2 give Y 86
					// and Height 960 - 86 - 46 = 828.
					case AppGame.ScreenOrientation.Portrait:
						gameViewport.X = 0;
						gameViewport.Y = (int)(menuArea * heightUnits);
						gameViewport.Width = launcher.ViewportManager.CurrentSize().W;
						gameViewport.Height = (int)(launcher.ViewportManager.CurrentSize().H - gameViewport.Y - statusBarArea * heightUnits);
						break;
					case AppGame.ScreenOrientation.PortraitUpsideDown:
						gameViewport.X = 0;
						gameViewport.Y = (int)(statusBarArea * heightUnits);
						gameViewport.Width = launcher.ViewportManager.CurrentSize().W;
						gameViewport.Height = (int)(launcher.ViewportManager.CurrentSize().H - gameViewport.Y - menuArea * heightUnits);
						break;
					case AppGame.ScreenOrientation.LandscapeLeft:
						gameViewport.X = (int)(statusBarArea * widthUnits);
						gameViewport.Y = 0;
						gameViewport.Width = (int)(launcher.ViewportManager.CurrentSize().W - gameViewport.X - menuArea * widthUnits);
						gameViewport.Height = launcher.ViewportManager.CurrentSize().H;
						break;
					case AppGame.ScreenOrientation.LandscapeRight:
						gameViewport.X = (int)(menuArea * widthUnits);
						gameViewport.Y = 0;
						gameViewport.Width = (int)(launcher.ViewportManager.CurrentSize().W - gameViewport.X - statusBarArea * widthUnits);
						gameViewport.Height = launcher.ViewportManager.CurrentSize().H;
						break;
				}
			}

			// The +1 matches the extra unit used in the menu bounds; at menuHeight 43 and alpha
			// 0.5 this gives 22.
			if (ShowsStatusBar() && hideMenu)
			{
				menuExtent = menuHeight + 1f;
			}
			else
			{
				menuExtent = (menuHeight + 1f) * menuAlpha;
			}

			// A hidden status bar beside a visible top menu gets a frame shortened by the menu
			// extent. A fully shown or fully hidden bar gets the full 640 by 480 frame, and a
			// partly faded one is shifted off its edge below.
			if (hideStatusBar && !hideMenu && IsMenuPositionTop() && ShowsStatusBar())
			{
				statusBarViewport = launcher.SceneRenderer.CreateScaledViewport(0, 0, 640, 480 - (int)(menuExtent - 1f));
			}
			else if ((hideStatusBar && ShowsStatusBar()) || (statusBarAlpha == 1f || statusBarAlpha == 0f))
			{
				statusBarViewport = launcher.SceneRenderer.CreateScaledViewport(0, 0, 640, 480);
			}
			else
			{
				switch (orientation)
				{
					case AppGame.ScreenOrientation.Portrait:
						{
							// The shift grows as alpha drops: a 23-unit portrait bar at alpha 0.5
							// moves 11 units. Landscape heights are stretched by 640/480 because
							// the shift runs along the wider axis.
							int offset = (int)(statusBarPortrait * (1f - statusBarAlpha));
							statusBarViewport = launcher.SceneRenderer.CreateScaledViewport(0, offset, 640, 480);
							break;
						}
					case AppGame.ScreenOrientation.PortraitUpsideDown:
						{
							int offset = (int)(statusBarPortrait * (1f - statusBarAlpha));
							statusBarViewport = launcher.SceneRenderer.CreateScaledViewport(0, -offset, 640, 480);
							break;
						}
					case AppGame.ScreenOrientation.LandscapeLeft:
						{
							int offset = (int)(statusBarLandscape * 640f / 480f * (1f - statusBarAlpha));
							statusBarViewport = launcher.SceneRenderer.CreateScaledViewport(-offset, 0, 640, 480);
							break;
						}
					case AppGame.ScreenOrientation.LandscapeRight:
						{
							int offset = (int)(statusBarLandscape * 640f / 480f * (1f - statusBarAlpha));
							statusBarViewport = launcher.SceneRenderer.CreateScaledViewport(offset, 0, 640, 480);
							break;
						}
				}
			}

			float menuOffset;
			if (ShowsStatusBar())
			{
				menuOffset = menuHeight;
			}
			else
			{
				menuOffset = menuHeight * menuAlpha;
			}

			if (menuOffset >= 0f)
			{
				Dimension menuBounds = new Dimension(0f, 0f, 640f, 480f);
				if (IsMenuPositionTop())
				{
					// With the menu on top, Y is measured up from 480: offset 43, status area 23
					// and lift 0 give Y 413 and H 44.
					menuBounds.Y = 480f - menuOffset - statusBarArea - statusBarOffset - 1f;
					menuBounds.H = menuHeight + 1f;
				}
				else
				{
					// With the menu at the other edge it slides in from outside: full offset gives
					// Y 0, and half alpha on a 43-unit bar gives -21.5.
					menuBounds.Y = -menuHeight + menuOffset;
					menuBounds.H = menuHeight;
				}
				// Either target may be absent; the null-conditional skips it.
				session.MenuBar?.SetDimension(in menuBounds);
				session.GameHost?.SetDimension(in menuBounds);
			}

			// Board positions and the score label follow the new bounds, so they must run after
			// the viewports are set.
			gameMenu.ResetBoardPositions();
			statBar.LayoutScoreLabel();
		}

		public bool IsMenuPositionTop()
		{
			return session.GetOptions(false).Misc.MenuPosMobile == 1;
		}

		public bool ShowsStatusBar()
		{
			return session.GetOptions(false).Misc.HideTypeMobile == 0;
		}
		/// <summary>
		/// The point is first transformed to screen reference space. In overlay mode a faded-out
		/// menu takes no touches even though its area stays reserved.
		/// </summary>
		public bool IsPointInMenu(in Vector2 pos)
		{
			if (!PlatformDetector.IsPhoneOrTablet())
			{
				return false;
			}
			if (ShowsStatusBar() && !menuVisible)
			{
				return false;
			}
			Vector2 point = launcher.TransformPointToScreen(in pos);
			if (IsMenuPositionTop())
			{
				// The band starts at the same Y that GetMenuTopY returns, e.g. 480 - (44 + 23 + 0)
				// = 413.
				if (point.Y >= 480f - (menuExtent + statusBarExtent + statusBarOffset))
				{
					return true;
				}
			}
			else if (point.Y < menuExtent)
			{
				return true;
			}
			return false;
		}
		/// <summary>
		/// Returns 0 when the menu is not on top or the device is neither phone nor tablet.
		/// </summary>
		public float GetMenuTopY()
		{
			if (!PlatformDetector.IsPhoneOrTablet())
			{
				return 0f;
			}
			if (IsMenuPositionTop())
			{
				return 480f - (menuExtent + statusBarExtent + statusBarOffset);
			}
			return 0f;
		}
		/// <summary>
		/// Picks from the same table as LayoutHud but ignores alpha, so it reports the full bar
		/// height even while the bar is fading.
		/// </summary>
		public float GetMenuBarHeight()
		{
			if (!PlatformDetector.IsPhoneOrTablet())
			{
				return 0f;
			}
			if (PlatformDetector.IsTabletActive())
			{
				if (launcher.IsPortraitNow())
				{
					if (HasLargeMenu())
					{
						return Scale(TabletMenuLargePortrait);
					}
					return Scale(TabletMenuSmallPortrait);
				}
				if (HasLargeMenu())
				{
					return Unscaled(TabletMenuLargeLandscape);
				}
				return Unscaled(TabletMenuSmallLandscape);
			}
			if (launcher.IsPortraitNow())
			{
				if (HasLargeMenu())
				{
					return Scale(PhoneMenuLargePortrait);
				}
				return Scale(PhoneMenuSmallPortrait);
			}
			if (HasLargeMenu())
			{
				return Unscaled(PhoneMenuLargeLandscape);
			}
			return Unscaled(PhoneMenuSmallLandscape);
		}
		/// <summary>
		/// While any screen other than the in-game menu is active, the deadline keeps moving 3 s
		/// ahead, so the bars stay up until 3 s after returning.
		/// </summary>
		public void UpdateAnimations()
		{
			if (!PlatformDetector.IsPhoneOrTablet()) return;
			if (windowManager.GetScreen() != MainMenuScreen2.InGameMenuScreen)
			{
				hideTime = session.Game.GameTime + 3.0;
			}
			sbyte direction = 0;
			bool hideStatusBar = session.GetOptions(false).Misc.HideStatsbarMobile;
			bool hideMenu = session.ShouldHideMenu();
			// The fade-out runs at 3 per second and the fade-in at 6; with a 1/60 s step that
			// takes 20 steps out and 10 back in. The two menu conditions exclude each other, so
			// only one can run per call.
			if (hideMenu && menuVisible && session.Game.GameTime >= hideTime)
			{
				menuAlpha -= 3f * launcher.FixedStepSeconds;
				if (menuAlpha <= 0f)
				{
					menuAlpha = 0f;
					menuVisible = false;
					// The first full hide starts the hint fade and loads its text index.
					if (!hintShown)
					{
						hintState = 1;
						hintShown = true;
						hintAlpha = 0f;
						hintTextIndex = LanguageManager.GetTokenIndex("Game_ShowMenuMobile");
					}
				}
				direction = -1;
			}
			if (!hideMenu || session.Game.GameTime < hideTime)
			{
				if (menuAlpha < 1f)
				{
					menuVisible = true;
					menuAlpha += 6f * launcher.FixedStepSeconds;
					if (menuAlpha >= 1f)
					{
						menuAlpha = 1f;
					}
					direction = 1;
				}
			}
			// The status bar follows the same timing as the menu, but it can set direction after
			// the menu has, so the last change decides it.
			if (hideStatusBar && statusBarVisible && session.Game.GameTime >= hideTime)
			{
				statusBarAlpha -= 3f * launcher.FixedStepSeconds;
				if (statusBarAlpha <= 0f)
				{
					statusBarAlpha = 0f;
					statusBarVisible = false;
				}
				direction = -1;
			}
			if (!hideStatusBar || session.Game.GameTime < hideTime)
			{
				if (statusBarAlpha < 1f)
				{
					statusBarVisible = true;
					statusBarAlpha += 6f * launcher.FixedStepSeconds;
					if (statusBarAlpha >= 1f)
					{
						statusBarAlpha = 1f;
					}
					direction = 1;
				}
			}
			// Pushes the current alpha to the status bar window and to each button's tint, scaled
			// by the score-time blend option.
			if (direction != 0 & hideStatusBar && ShowsStatusBar() && statBar.StatBarSettings != null)
			{
				Window window = statBar.StatBarSettings.GetFirstWindowIn(windowManager.GetLayout());
				if (window != null)
				{
					window.SetOverrideAlpha(statusBarAlpha);
					for (Control control = window.GetFirstGroup().FirstButton(); control != null; control = control.GetNextItemLink())
					{
						control.SetTintAlpha2(statusBarAlpha * session.GetOptions(false).Misc.ScoreTimeBlend);
					}
				}
			}
			// Layout is rebuilt only on calls where an alpha moved.
			if (direction != 0)
			{
				LayoutHud();
			}
			if (hintState > 0)
			{
				if (hintState == 1)
				{
					// The hint rises at 2 per second. Reaching full opacity schedules its fade 2 s
					// later and returns from the method early.
					hintAlpha += 2f * launcher.FixedStepSeconds;
					if (hintAlpha >= 1f)
					{
						hintAlpha = 1f;
						hintHideTime = session.Game.GameTime + 2.0;
						hintState = 2;
						return;
					}
				}
				else if (hintState == 2 && session.Game.GameTime >= hintHideTime)
				{
					hintAlpha -= 2f * launcher.FixedStepSeconds;
					if (hintAlpha <= 0f)
					{
						hintAlpha = 0f;
						hintState = 0;
					}
				}
			}
		}
		/// <summary>
		/// Drawing runs in a fixed order: default viewport, menu bar, status bar, game viewport,
		/// then hint. Each part is tinted by the brightness of the current screen state.
		/// </summary>
		public void DrawMenu()
		{
			if (!PlatformDetector.IsPhoneOrTablet()) return;
			if (gameMenu.InGameCollection == null)
			{
				return;
			}
			launcher.SceneRenderer.ResetViewportToDefault();
			float brightness = session.GetScreens(false).PeekState().GetOverallBrightness();
			if (menuVisible && session.MenuBar != null)
			{
				// Only an overlaying menu is drawn see-through; in the other mode its shrinking
				// area already does the fading, so it is drawn opaque.
				if (session.ShouldHideMenu() && ShowsStatusBar() && menuAlpha < 1f)
				{
					launcher.SceneRenderer.BeginSpriteBatch(false);
					session.MenuBar.DrawTinted(new ColourRGBA(brightness, brightness, brightness, menuAlpha));
					launcher.SceneRenderer.EndSpriteBatch();
					gameMenu.UpdateTransition(menuAlpha);
				}
				else
				{
					launcher.SceneRenderer.BeginSpriteBatch(false);
					session.MenuBar.DrawTinted(new ColourRGBA(brightness, brightness, brightness, 1f));
					launcher.SceneRenderer.EndSpriteBatch();
					gameMenu.UpdateTransition(1f);
				}
			}
			if (statusBarVisible && statBar.StatBarSettings != null && statBar.ActiveStatBar != null)
			{
				// A status bar bound to another window manager has both references cleared, and
				// the method returns before the game viewport and hint for this frame.
				if (statBar.StatBarSettings.host != windowManager)
				{
					Log2.ReportInternalError((Log2.ModuleName)null);
					statBar.ActiveStatBar = null;
					statBar.StatBarSettings = null;
					return;
				}
				ColourRGBA colourRGBA = statBar.ActiveStatBar.GetOverrideColour();
				// The override colour is written only when a channel differs from the current
				// brightness.
				if (colourRGBA.R != brightness || colourRGBA.G != brightness || colourRGBA.B != brightness)
				{
					statBar.ActiveStatBar.SetOverrideColour(brightness, brightness, brightness, 1f);
				}
				// A fully shown bar draws in the default viewport. A partly faded one draws
				// through statusBarViewport, and the viewport is reset afterwards for the drawing
				// that follows.
				if (statusBarAlpha == 1f && !session.GetOptions(false).Misc.HideStatsbarMobile)
				{
					launcher.SceneRenderer.BeginSpriteBatch(false);
					statBar.StatBarSettings.DrawWindows();
					statBar.HideBatteryIfMobile();
					launcher.SceneRenderer.EndSpriteBatch();
				}
				else if (statusBarAlpha > 0f)
				{
					if (session.GetOptions(false).Misc.HideStatsbarMobile && ShowsStatusBar())
					{
						launcher.SceneRenderer.SetViewport(statusBarViewport);
						launcher.SceneRenderer.BeginSpriteBatch(false);
						statBar.StatBarSettings.DrawWindows();
						statBar.HideBatteryIfMobile();
						launcher.SceneRenderer.EndSpriteBatch();
						launcher.SceneRenderer.ResetViewportToDefault();
					}
					else
					{
						launcher.SceneRenderer.SetViewport(statusBarViewport);
						launcher.SceneRenderer.BeginSpriteBatch(false);
						statBar.StatBarSettings.DrawWindows();
						statBar.HideBatteryIfMobile();
						launcher.SceneRenderer.EndSpriteBatch();
						launcher.SceneRenderer.ResetViewportToDefault();
					}
				}
			}
			// The game viewport is applied only while the in-game menu screen is active.
			if (windowManager.GetScreen() == MainMenuScreen2.InGameMenuScreen)
			{
				DrawStatusBarLayer();
			}
			if (hintState > 0)
			{
				// Text is drawn twice: black at a small offset as a shadow, then tinted on top.
				// Scale and offset depend on device and orientation.
				session.GetDisplay().BeginDrawingDefault(1);
				float shadowX;
				float shadowY;
				if (PlatformDetector.IsTabletActive())
				{
					if (launcher.IsPortraitNow())
					{
						session.GetDisplay().SetScale(1.2f, 1f);
						shadowX = 2f;
						shadowY = 1.5f;
					}
					else
					{
						session.GetDisplay().SetScale(0.9f, 1.4f);
						shadowX = 1.6f;
						shadowY = 1.6f;
					}
				}
				else if (launcher.IsPortraitNow())
				{
					session.GetDisplay().SetScale(1.7f, 1.5f);
					shadowX = 2f;
					shadowY = 1.5f;
				}
				else
				{
					session.GetDisplay().SetScale(1.3f, 2f);
					shadowX = 2f;
					shadowY = 2f;
				}
				session.GetDisplay().SetTint(0f, 0f, 0f, hintAlpha);
				float textY;
				// The hint sits at 440 when the status bar shows, otherwise 460, and 30 units
				// higher with the menu on top.
				if (ShowsStatusBar())
				{
					textY = 440f;
				}
				else
				{
					textY = 460f;
				}
				if (IsMenuPositionTop())
				{
					textY -= 30f;
				}
				session.GetDisplay().DrawTextAligned(320f + shadowX, textY + shadowY, LanguageManager.FetchTokenText(hintTextIndex), false);
				session.GetDisplay().SetTint(brightness, brightness, brightness, hintAlpha);
				session.GetDisplay().DrawTextAligned(320f, textY, LanguageManager.FetchTokenText(hintTextIndex), false);
				session.GetDisplay().EndDrawing();
			}
		}
		public void DrawStatusBarLayer()
		{
			if (!PlatformDetector.IsPhoneOrTablet()) return;
			// When both bars hide in overlay mode nothing is reserved, so the full default
			// viewport is used instead of gameViewport.
			if (session.ShouldHideMenu() && session.GetOptions(false).Misc.HideStatsbarMobile && ShowsStatusBar())
			{
				launcher.SceneRenderer.ResetViewportToDefault();
				return;
			}
			launcher.SceneRenderer.SetViewport(gameViewport);
		}
		public void ClearScreen()
		{
			if (!PlatformDetector.IsPhoneOrTablet()) return;
			launcher.SceneRenderer.ResetViewportToDefault();
		}
		public void ReapplyLayout()
		{
			// LayoutHud returns early before its own board reset when no user is loaded; the call
			// below still runs in that case.
			if (!PlatformDetector.IsPhoneOrTablet()) return;
			LayoutHud();
			gameMenu.ResetBoardPositions();
		}
	}
}
