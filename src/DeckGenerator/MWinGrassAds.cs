/*
 * Builds the "GameAds" screen element: one window showing a game title, pictures, a description
 * and navigation buttons, arranged according to the current AppGame.Layout. Bind or BuildGameAds
 * asks a desktop collection for a "GameAds" group and picks one Build*Window method by layout.
 * That method sets the group's layout, adds a window named MainWin with fixed options and then
 * calls the matching Add*Controls method, which creates the controls in the window's first group.
 * The window and controls are kept in public fields; each builder clears only the fields its own
 * layout uses, so fields belonging only to other layouts keep whatever they held. SetController
 * ties the element to a ScreenHost and caches its screen and host, and AttachWithFilter refreshes
 * that link before asking the host to enter; the event and data overrides do nothing.
 */
using System;
using Core;
using App;
namespace DeckGenerator { public class GameAdsScreen : ScreenElement
{
	/************************************************************************/
	/************************************************************************/
	/* constructor */
	
	/// <summary>
	/// Constructor
	/// </summary>
	/// <param name='mwinp'>
	/// MetaWin Pointer
	/// </param>
	/// <param name='wn'>
	/// Winat data (may be null, in which case only win members are set)
	/// </param>
	public GameAdsScreen(MessageWindowManager mwinp, ScreenHost wn)
		: base (mwinp, wn)
	{
		// CurrentDisplay is cleared first, so it stays null when neither branch below finds a
		// screen.
		CurrentDisplay = null;
		
		// Initialize nulls every group, window and control field; it runs after the base
		// constructor and before any controller is attached.
		this.Initialize();
		// wn may be null here; SetController dereferences wn, so it is skipped in that case.
		if (wn != null)
		{
			this.SetController(wn);
		}
		
		// Covers the null-wn case: CurrentDisplay is then taken from the inherited Screen if the
		// base has one, and otherwise stays null. When SetController did run, this repeats the
		// assignment it already made.
		if (Screen != null)
		{
			CurrentDisplay = Screen.Host;
		}
	}

	/************************************************************************/

	public GameAdsScreen(ScreenHost wn)
		: base (wn)
	{
		// Same sequence as the other constructor; only the base call differs, as it gets no
		// MessageWindowManager.
		CurrentDisplay = null;
		
		this.Initialize();
		if (wn != null)
		{
			this.SetController(wn);
		}
		
		if (Screen != null)
		{
			CurrentDisplay = Screen.Host;
		}
	}
	
	/************************************************************************/
	/************************************************************************/
	/* public */

	/// <summary>
	/// Sets the Winat data.
	/// </summary>
	/// <param name='wn'>
	/// Winat data (may be null, in which case only win members are set).
	/// </param>
	/// <exception cref="Exception">On error.</exception>
	public new void SetController(ScreenHost wn)
	{
		// The two lines after the base call dereference wn and the screen it returns, so both must
		// be non-null; the check is made through Log2.Assert. Because the method is declared with
		// new, it hides the base method, and a call made through a ScreenElement reference reaches
		// the base version instead of this one.
		Log2.Assert(((wn != null) && (wn.GetScreen() != null)), "wn none or not WinatSettings lump");

		base.SetController(wn);
		// Screen and CurrentDisplay are read again from the host after the base has taken wn, so
		// each call follows the host's current screen.
		Screen = wn.GetScreen();
		CurrentDisplay = Screen.Host;
	}
	
	/************************************************************************/

	/// <summary>
	/// Calls Winat.Go() for 'wn'.
	/// </summary>
	/// <param name='wn'>
	/// Winat data.
	/// </param>
	/// <exception cref="Exception">On error.</exception>
	public Boolean AttachWithFilter(ScreenHost wn, ScreenId cnt)
	{
		// SetController below asserts the same condition again, together with the presence of the
		// host's screen.
		Log2.Assert((wn != null), "no winat data");
		
		// Just to make sure its updated.
		SetController(wn);
		
		// The result is whatever the host's TryEnter reports for cnt with this element; the
		// SetController call just before makes sure Screen and CurrentDisplay match wn at entry.
		return wn.TryEnter(cnt, this);
	}

	/************************************************************************/

	public override void ApplyData(Object ob)
	{
	}

	/************************************************************************/

	public override void Update()
	{
	}

	/************************************************************************/
	/************************************************************************/
	/* virtual public */
	
	// ScreenElement
	// Called to handle window events.
	public override void HandleEvent(ScreenView bwev)
	{
	}

	/************************************************************************/

	// ScreenElement
	// Called to handle button events.
	public override Boolean Dispatch(Control wln, Control.ControlEvent bev)
	{
		// No control event is handled here; false is returned for every control and event.
		return false;
	}

	/************************************************************************/

	/// <summary>
	/// Gets the GameAds collection for MetaWin desktop layout, the called SetGameAds with it or 0 on error.
	/// </summary>
	/// <param name='mwinp'>
	/// MetaWin Pointer
	/// </param>
	/// <exception cref="Exception">On error</exception>
	public override Boolean Bind(MessageWindowManager mwinp)
	{		
		// A null manager is logged and gives false before any field is touched.
		if (mwinp == null)
		{
			Log2.Error("No mwinp");
			return false;
		}
		
		// Builds on the manager's own desktop. Only a null group counts as failure here: a window
		// or controls that could not be created are logged inside the builders and do not change
		// the result.
		if (BuildGameAds(mwinp, mwinp.GetDesktop()) == null)
		{
			return false;
		}
		
		return true;
	}

	/************************************************************************/

	/// <summary>
	/// Gets the GameAds collection for 'psktp' layouts of MetaWin, then calls SetGameAds with it or 0 on error.
	/// </summary>
	/// <returns>
	/// The desk top's GameAds collection.
	/// </returns>
	/// <param name='mwinp'>
	/// MetaWin Pointer
	/// </param>
	/// <param name='psktp'>
	/// Parent (MetaWin) desktop collection (if NULL, use the current desktop)
	/// </param>
	/// <exception cref="Exception">On error</exception>
	public WindowGroup BuildGameAds(MessageWindowManager mwinp, CollectionManager psktp)
	{
		// GameAdsGroup is cleared first, so every early return leaves it null; it is set only at
		// the end, once a group exists.
		GameAdsGroup = null;
		
		if (mwinp == null)
		{
			Log2.Error("No mwinp");
			return null;
		}

		CollectionManager tp;
		// A collection passed by the caller is used as given; otherwise the manager's desktop is
		// used, and a missing desktop ends the build with null.
		if (psktp != null)
		{
			tp = psktp;
		}
		else
		{
			tp = mwinp.GetDesktop();
			if (tp == null)
			{
				Log2.Error("Could not get default desktop");
				return null;
			}
		}
		
		// The group is requested by the name "GameAds" from the chosen collection; a null result
		// is the only failure after this point.
		WindowGroup top = tp.AddCollection("GameAds");
		
		if (top != null)
		{
			// It exists, so always set it to cur page.
			Boolean set;

			// The group's layout is first set to the manager's layout. The builder chosen below
			// sets it again to its own layout, so the two differ only when the desktop last resort
			// runs.
			top.SetLayout(mwinp.GetLayout());
			set = false;
			
			// Each of the five named layouts matches exactly one of these checks, builds one
			// window and sets set. Example: PhoneLandscape fails the Desktop and PhonePortrait
			// checks, matches here, and BuildPhoneLandscapeWindow runs. GetLayout is read again
			// for every check.
			if (mwinp.GetLayout() == AppGame.Layout.Desktop)
			{
				// Set for desktop.
				BuildDesktopWindow(top);
				set = true;
			}
			
			if (mwinp.GetLayout() == AppGame.Layout.PhonePortrait)
			{
				// Set for phone portrait.
				BuildPhonePortraitWindow(top);
				set = true;
			}
			
			if (mwinp.GetLayout() == AppGame.Layout.PhoneLandscape)
			{
				// Set for phone landscape.
				BuildPhoneLandscapeWindow(top);
				set = true;
			}
			
			if (mwinp.GetLayout() == AppGame.Layout.TabletPortrait)
			{
				// Set for tablet portrait.
				BuildTabletPortraitWindow(top);
				set = true;
			}
			
			if (mwinp.GetLayout() == AppGame.Layout.TabletLandscape)
			{
				// Set for tablet landscape.
				BuildTabletLandscapeWindow(top);
				set = true;
			}
			
			// The defaulting route
			
			if (!set && (mwinp.GetLayout() == AppGame.Layout.TabletPortrait))
			{
				// Defualt to phone portrait 
				BuildPhonePortraitWindow(top);
				set = true;
			}
			
			if (!set && (mwinp.GetLayout() == AppGame.Layout.TabletLandscape))
			{
				// Defualt to phone landscape
				BuildPhoneLandscapeWindow(top);
				set = true;
			}
			
			// A layout value outside the five named ones reaches this point with set still false
			// and gets the desktop window; BuildDesktopWindow then overwrites the group's layout
			// with Desktop.
			if (!set)
			{
				// last resort - desktop 
				BuildDesktopWindow(top);
				set = true;
			}
			
		}
		else
		{
			Log2.Error("Could not create collection 'GameAds'");
			return null;
		}
		
		// The builder's return value is not checked, so a group is returned even if its window
		// could not be added; in that case MainWindow is left null by the builder.
		GameAdsGroup = top;
		return top;
	}

	/************************************************************************/

	/// <summary>
	/// Adds the info controls for layout 'lyt' to 'gawin'.
	/// </summary>
	/// <returns>
	/// True if controls were added.
	/// </returns>
	/// <param name='lyt'>
	/// Layout.
	/// </param>
	/// <param name='gawin'>
	/// The game ad window.
	/// </param>
	/// <exception cref="Exception">On error</exception>
	public Boolean AddControlsForLayout(AppGame.Layout lyt, Window gawin)
	{		
		// A null window is reported through Log2.ReportDoesNotExist with a null argument, and
		// false is returned.
		if (gawin == null)
		{
			Log2.ReportDoesNotExist(null);
			return false;
		}
		
		// Always redo it
		
		Boolean res = false;

		// Same choice by layout as BuildGameAds, but only controls are added to the given window;
		// no window is created and no group layout is changed.
		if (lyt == AppGame.Layout.Desktop)
		{
			// Set for desktop.
			AddDesktopControls(gawin);
			res = true;
		}
		
		if (lyt == AppGame.Layout.PhonePortrait)
		{
			// Set for phone portrait.
			AddPhonePortraitControls(gawin);
			res = true;
		}
		
		if (lyt == AppGame.Layout.PhoneLandscape)
		{
			// Set for phone landscape.
			AddPhoneLandscapeControls(gawin);
			res = true;
		}
		
		if (lyt == AppGame.Layout.TabletPortrait)
		{
			// Set for tablet portrait.
			AddTabletPortraitControls(gawin);
			res = true;
		}
		
		if (lyt == AppGame.Layout.TabletLandscape)
		{
			// Set for tablet landscape.
			AddTabletLandscapeControls(gawin);
			res = true;
		}
		
		if (!res && (lyt == AppGame.Layout.TabletPortrait))
		{
			// Default to phone portrait
			AddPhonePortraitControls(gawin);
			res = true;
		}
		
		if (!res && (lyt == AppGame.Layout.TabletLandscape))
		{
			// Default to phone landscape
			AddPhoneLandscapeControls(gawin);
			res = true;
		}
		
		// Any layout outside the five named ones gets the desktop controls.
		if (!res)
		{
			// last resort - desktop 
			AddDesktopControls(gawin);
			res = true;
		}
		
		// res is true on every path past the null check. The Add method's own result is not used,
		// so a control that could not be created shows only in that method's log entry and in its
		// field being null.
		return res;
	}

	/************************************************************************/

	/// <summary>
	/// Builds the Winat.MetaWin.window settings for the GameAds info window in the 'gactp' collection for the Desktop.
	/// </summary>
	/// <returns>
	/// The game ad window.
	/// </returns>
	/// <param name='gactp'>
	/// Pad collection.
	/// </param>
	/// <exception cref="Exception">On error.</exception>
	public Window BuildDesktopWindow(WindowGroup gactp)
	{
		// MainWindow is cleared first, so a failed AddWindow leaves it null instead of pointing at
		// an earlier layout's window.
		MainWindow = null;
		
		// The window spans the full width of 640 from X 0. In every layout builder, Y plus Height
		// comes to 480: 30 + 450 here, 50 + 430 for phone portrait, 55 + 425 for phone landscape,
		// 35 + 445 for tablet portrait and 40 + 440 for tablet landscape. The title and hide
		// button each get literal text and a key; this layout has no extra button.
		Window.WindowOptions wstngs = new Window.WindowOptions {
			
			Placement = Window.WindowPlacement.Default,
			X = 0,
			Y = 30,
			Width = 640,
			Height = 450,
			DragMode = Window.DragMode.None,
			HasTitleBar = true,
			HasExtraButton = false,
			HasHideButton = true,
			BorderTexture = "MWIN_TEXBUT_DEFAULT",
			HideTexture = "MWIN_TEXBUT_DEFAULT",
			ExtraTexture = null,
			BackgroundTexture = "MWIN_TEXBUT_NONE",
			Font = "Main",
			Title = "Also by TelriLia",
			HideButtonText = "Back",
			ExtraButtonText = null,
			TitleKey = "GameAds_AlsoText",
			HideButtonToken = "Common_ButtonGoBack",
			ExtraButtonToken = null
		};
	
		// Use Desktop size.
		gactp.SetLayout(AppGame.Layout.Desktop);
		
		// Get window.
		MainWindow = gactp.AddWindow("MainWin", wstngs);

		// When AddWindow gives null, the failure is logged and null returned; no controls are
		// added and SetPopupMenu is not called.
		if (MainWindow == null)
		{
			Log2.Error("Could not add window");

			return null;
		}
		
		// The same window colour, whose last component is 0.7, unit scale, centred alignment and a
		// zero scroll range are applied in every layout.
		MainWindow.SetColour(1, 1, 1, 0.700000f);
		MainWindow.SetScale(1.000000f, 1.000000f);
		MainWindow.SetAlignment(TextRenderer.HorizontalAlignment.Center);
		MainWindow.SetScrollRange(0f, 0f);

		// A failure in the controls does not stop the build: it is logged, and the window is still
		// handed to SetPopupMenu and returned, possibly with some controls missing.
		if (!AddDesktopControls(MainWindow))
		{
			Log2.Error("Could not add buttons to window");
		}

		// This element is passed to the window as the last step, once all controls exist.
		MainWindow.SetPopupMenu(this);
		
		return MainWindow;
	}

	/************************************************************************/

	/// <summary>
	/// Adds info controls to 'gawin' for a Desktop layout.
	/// </summary>
	/// <returns>
	/// true=OK, false=Error.
	/// </returns>
	/// <param name='gawin'>
	/// The game ad window.
	/// </param>
	/// <exception cref="Exception">On error</exception>
	public Boolean AddDesktopControls(Window gawin)
	{
		// Only the thirteen desktop control fields are cleared. DescriptionText, PlatformText,
		// GetAppButton and BackButton, which other layouts use, keep whatever they held.
		NoteText = null;
		TitleText = null;
		Pic1Background = null;
		Pic1Image = null;
		Pic2Background = null;
		Pic2Image = null;
		PicCenterBackground = null;
		PicCenterImage = null;
		DescriptionBox = null;
		DownloadButton = null;
		TellAFriendButton = null;
		PrevButton = null;
		NextButton = null;
		
		// A null window is logged and gives false after the fields above have been cleared.
		if (gawin == null)
		{
			Log2.Error("No window");
			return false;
		}
		
		// ret gathers failures: a missing control sets it to false, but creation carries on, so
		// one failed control does not prevent the rest, and a single error is logged at the end.
		Boolean ret = true;
		
		// Create info controls and adjust window.
		
		NoteText = gawin.GetFirstGroup().AddControl("NoteText", Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "NOTE: THIS SCREEN DOES NOT APPEAR IN THE REGISTERED VERSION OF THE GAME", 63f, 395f, 509f, 9f);
		
		// Each AddControl call passes a name, a control kind, a texture, an initial text and four
		// numbers. Read as x, y, width and height, those numbers lay out the window as traced in
		// the comments below. Each created control then gets the Main font, a colour, a scale and
		// an alignment. NoteText is the faintest control, with a last colour component of 0.4, and
		// is scaled 0.6 by 0.7.
		if (NoteText != null)
		{
			NoteText.SetFont("Main");
			NoteText.SetColour(1.00f, 1.00f, 1.00f, 0.400000f);
			NoteText.SetScale(0.6f, 0.700000f);
			NoteText.SetAlignment(TextRenderer.HorizontalAlignment.Center);				
		}
		else
		{
			ret = false;
		}
		
		TitleText = gawin.GetFirstGroup().AddControl("Title", Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "GAME TITLE", 150, 3, 341, 31);
		
		// The title is scaled 1.6 by 1.74 and spans 150 to 491, so it is centred on x 320 (150 +
		// 341 / 2 = 320.5).
		if (TitleText != null)
		{
			TitleText.SetFont("Main");
			TitleText.SetColour(1.00f, 1.00f, 1.00f, 0.800000f);
			TitleText.SetScale(1.6f, 1.740000f);
			TitleText.SetAlignment(TextRenderer.HorizontalAlignment.Center);			
		}
		else
		{
			ret = false;
		}
		
		// The two side backgrounds span 50 to 311 and 329 to 590. They mirror each other about x
		// 320, since 50 + 590 = 640, and leave an 18-unit gap between them.
		Pic1Background = gawin.GetFirstGroup().AddControl("Pic1Bg", Control.ControlKind.Text2, "Back1", "", 50, 118, 261, 266);
		
		if (Pic1Background != null)
		{
			Pic1Background.SetFont("Main");
			Pic1Background.SetColour(0, 0, 0, 0.700000f);
			Pic1Background.SetScale(1.0f, 1.000000f);			
			Pic1Background.SetAlignment(TextRenderer.HorizontalAlignment.Center);			
		}
		else
		{
			ret = false;
		}

		Pic1Image = gawin.GetFirstGroup().AddControl("Pic1", Control.ControlKind.Text2, "Back3", "", 52, 120, 257, 262);
		
		// Each side image sits 2 units inside its background on every side: 50 + 2 = 52, 118 + 2 =
		// 120, 261 - 4 = 257 and 266 - 4 = 262. Pic2 follows the same pattern at x 331.
		if (Pic1Image != null)
		{
			Pic1Image.SetFont("Main");
			Pic1Image.SetColour(0, 0, 0, 0.700000f);
			Pic1Image.SetScale(1.0f, 1.0f);
			Pic1Image.SetAlignment(TextRenderer.HorizontalAlignment.Center);
		}
		else
		{
			ret = false;
		}
		
		Pic2Background = gawin.GetFirstGroup().AddControl("Pic2Bg", Control.ControlKind.Text2, "Back1", "", 329, 118, 261, 266);
		
		if (Pic2Background != null)
		{
			Pic2Background.SetFont("Main");
			Pic2Background.SetColour(0, 0, 0, 0.700000f);
			Pic2Background.SetScale(1.0f, 1.0f);
			Pic2Background.SetAlignment(TextRenderer.HorizontalAlignment.Center);
		}
		else
		{
			ret = false;
		}

		Pic2Image = gawin.GetFirstGroup().AddControl("Pic2", Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "", 331, 120, 257, 262);
		
		if (Pic2Image != null)
		{
			Pic2Image.SetFont("Main");
			Pic2Image.SetColour(0, 0, 0, 0.700000f);
			Pic2Image.SetScale(1.0f, 1.0f);
			Pic2Image.SetAlignment(TextRenderer.HorizontalAlignment.Center);
		}
		else
		{
			ret = false;
		}

		// The centre background spans 125 to 515 and is centred on x 320 (125 + 390 / 2), covering
		// the same area as the inner parts of both side pictures. Its image is inset by 1
		// horizontally and 3 vertically: 126, 121, 388 and 260.
		PicCenterBackground = gawin.GetFirstGroup().AddControl("PicCenBg", Control.ControlKind.Text2, "Back1", "", 125, 118, 390, 266);
		
		if (PicCenterBackground != null)
		{
			PicCenterBackground.SetFont("Main");
			PicCenterBackground.SetColour(0, 0, 0, 0.700000f);
			PicCenterBackground.SetScale(1.0f, 1.0f);
			PicCenterBackground.SetAlignment(TextRenderer.HorizontalAlignment.Center);
		}
		else
		{
			ret = false;
		}
		
		PicCenterImage = gawin.GetFirstGroup().AddControl("PicCen", Control.ControlKind.Text2, "Back3", "", 126, 121, 388, 260);
		
		if (PicCenterImage != null)
		{
			PicCenterImage.SetFont("Main");
			PicCenterImage.SetColour(1.00f, 1.00f, 1.00f, 1.0f);
			PicCenterImage.SetScale(1.0f, 1.0f);
			PicCenterImage.SetAlignment(TextRenderer.HorizontalAlignment.Center);
		}
		else
		{
			ret = false;
		}
		
		DescriptionBox = gawin.GetFirstGroup().AddDialogueBox("Description", "Back4", 49.78f, 37f, 540.43f, 67f);
	
		// The description is a DialogueBox created through AddDialogueBox rather than AddControl.
		// It spans 49.78 to 590.21, lining up with the outer edges of the side backgrounds, and
		// sits above them, from 37 to 104 against the pictures' start at 118.
		if (DescriptionBox != null)
		{
			DescriptionBox.SetFont("Main");
			DescriptionBox.SetColour(1.00f, 1.00f, 1.00f, 1.00000f);
			DescriptionBox.SetScale(1.000000f, 1.000000f);
			DescriptionBox.SetAlignment(TextRenderer.HorizontalAlignment.Center);				
		}
		else
		{
			ret = false;
		}
		
		DownloadButton = gawin.GetFirstGroup().AddControl("Download", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Instant Download", 77.88f, 410f, 130f, 30f);
	
		// All four buttons share one row from y 410 to 440, inside the window height of 450. From
		// left to right: Download 77.88 to 207.88, TellAFriend 219.76 to 349.76, Prev 361.38 to
		// 456.38 and Next 467.13 to 562.13, with gaps of about 11. Each button gets a text key
		// after its literal text.
		if (DownloadButton != null)
		{
			DownloadButton.SetFont("Main");
			DownloadButton.SetColour(1.00f, 1.00f, 1.00f, 0.700000f);
			DownloadButton.SetScale(1.000000f, 1.000000f);
			DownloadButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			DownloadButton.SetTextKey("GameAds_Download");
		}
		else
		{
			ret = false;
		}
		
		TellAFriendButton = gawin.GetFirstGroup().AddControl("TellAFriend", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Tell A Friend", 219.76f, 410f, 130f, 30f);

		if (TellAFriendButton != null)
		{
			TellAFriendButton.SetFont("Main");
			TellAFriendButton.SetColour(1.00f, 1.00f, 1.00f, 0.700000f);
			TellAFriendButton.SetScale(1.000000f, 1.000000f);
			TellAFriendButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			TellAFriendButton.SetTextKey("GameAds_TellAFriend");
		}
		else
		{
			ret = false;
		}
		
		PrevButton = gawin.GetFirstGroup().AddControl("Prev", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Previous", 361.38f, 410f, 95f, 30f);

		if (PrevButton != null)
		{
			PrevButton.SetFont("Main");
			PrevButton.SetColour(1.00f, 1.00f, 1.00f, 0.700000f);
			PrevButton.SetScale(1.000000f, 1.000000f);
			PrevButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			PrevButton.SetTextKey("Common_Previous");
		}
		else
		{
			ret = false;
		}

		NextButton = gawin.GetFirstGroup().AddControl("Next", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Next", 467.13f, 410f, 95f, 30f);

		if (NextButton != null)
		{
			// Next is the only control in any layout that is marked with SetDefault.
			NextButton.SetDefault();			
			NextButton.SetFont("Main");
			NextButton.SetColour(1.00f, 1.00f, 1.00f, 0.700000f);
			NextButton.SetScale(1.000000f, 1.000000f);
			NextButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			NextButton.SetTextKey("Common_Next");
		}
		else
		{
			ret = false;
		}

		// The combined failure is logged once, and false is returned even though the controls that
		// did succeed stay in the window.
		if (!ret)
		{
			Log2.Error("Could not add button(s) to window");
			return false;
		}
		
		return true;
	}

	/************************************************************************/

	/// <summary>
	/// Builds the Winat.MetaWin.window settings for the GameAds info window in the 'gactp' collection for the Phone Portrait Layout.
	/// </summary>
	/// <returns>
	/// The game ad window.
	/// </returns>
	/// <param name='gactp'>
	/// Pad collection.
	/// </param>
	/// <exception cref="Exception">On error.</exception>
	public Window BuildPhonePortraitWindow(WindowGroup gactp)
	{
		// Same steps as the desktop builder; only the window options, the layout given to the
		// group and the control method differ.
		MainWindow = null;
		
		Window.WindowOptions wstngs = new Window.WindowOptions {
			
			Placement = Window.WindowPlacement.Default,
			X = 0,
			Y = 50,
			Width = 640,
			Height = 430,
			DragMode = Window.DragMode.None,
			HasTitleBar = true,
			HasExtraButton = false,
			HasHideButton = true,
			BorderTexture = "MWIN_TEXBUT_DEFAULT",
			HideTexture = "MWIN_TEXBUT_DEFAULT",
			ExtraTexture = null,
			BackgroundTexture = "MWIN_TEXBUT_NONE",
			Font = "Main",
			Title = "Also by TelriLia",
			HideButtonText = "Back",
			ExtraButtonText = null,
			TitleKey = "GameAds_AlsoText",
			HideButtonToken = "Common_ButtonGoBack",
			ExtraButtonToken = null
		};
	
		// Use Phone Portrait size.
		gactp.SetLayout(AppGame.Layout.PhonePortrait);
		
		// Get window.
		MainWindow = gactp.AddWindow("MainWin", wstngs);

		if (MainWindow == null)
		{
			Log2.Error("Could not add window");

			return null;
		}
		
		MainWindow.SetColour(1, 1, 1, 0.700000f);
		MainWindow.SetScale(1.000000f, 1.000000f);
		MainWindow.SetAlignment(TextRenderer.HorizontalAlignment.Center);
		MainWindow.SetScrollRange(0f, 0f);

		if (!AddPhonePortraitControls(MainWindow))
		{
			Log2.Error("Could not add buttons to window");
		}

		MainWindow.SetPopupMenu(this);
		
		return MainWindow;
	}

	/************************************************************************/

	/// <summary>
	/// Adds info controls to 'gawin' for a Phone Portrait layout.
	/// </summary>
	/// <returns>
	/// true=OK, false=Error.
	/// </returns>
	/// <param name='gawin'>
	/// The game ad window.
	/// </param>
	/// <exception cref="Exception">On error</exception>
	public Boolean AddPhonePortraitControls(Window gawin)
	{
		// Seven fields are cleared. NoteText, the Pic2 and centre picture fields, Pic1Background,
		// DescriptionBox, DownloadButton, TellAFriendButton and BackButton keep their earlier
		// values.
		TitleText = null;
		Pic1Image = null;
		DescriptionText = null;
		PlatformText = null;
		PrevButton = null;
		NextButton = null;
		GetAppButton = null;
		
		if (gawin == null)
		{
			Log2.Error("No window");
			return false;
		}
		
		Boolean ret = true;
		
		// Create info controls and adjust window.
		
		TitleText = gawin.GetFirstGroup().AddControl("Title", Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "GAME TITLE", 0, 10, 640, 30);
		
		// From top to bottom, the layout runs: title 10 to 40, platform 50 to 80.41, picture 100
		// to 320, description 330 to 370 and the button row 380 to 425, all within the window
		// height of 430.
		if (TitleText != null)
		{
			TitleText.SetFont("Main");
			TitleText.SetColour(1.00f, 1.00f, 1.00f, 0.750000f);
			TitleText.SetScale(1.3f, 1.420000f);
			TitleText.SetAlignment(TextRenderer.HorizontalAlignment.Center);			
		}
		else
		{
			ret = false;
		}
		
		Pic1Image = gawin.GetFirstGroup().AddControl("Pic1", Control.ControlKind.Text2, "Back1", "", 10.00f, 100.00f, 620.00f, 220.00f);
		
		// The phone layouts have no separate picture background. The image uses the Back1 texture
		// with a white colour instead of the black used on desktop.
		if (Pic1Image != null)
		{
			Pic1Image.SetFont("Main");
			Pic1Image.SetColour(1.00f, 1.00f, 1.00f, 0.700000f);
			Pic1Image.SetScale(1.0f, 1.000000f);
			Pic1Image.SetAlignment(TextRenderer.HorizontalAlignment.Center);
		}
		else
		{
			ret = false;
		}
		
		DescriptionText = gawin.GetFirstGroup().AddControl("Desc", Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Game description text.", 0, 330, 639, 40f);
		
		if (DescriptionText != null)
		{
			DescriptionText.SetFont("Main");
			DescriptionText.SetColour(1.00f, 1.00f, 1.00f, 0.700000f);
			DescriptionText.SetScale(1.0f, 1.000000f);
			DescriptionText.SetAlignment(TextRenderer.HorizontalAlignment.Center);
		}
		else
		{
			ret = false;
		}

		PlatformText = gawin.GetFirstGroup().AddControl("Platform", Control.ControlKind.Button, "MWIN_TEXBUT_NONE", "PLATFORM", 0, 50f, 640f, 30.41f);
		
		// PlatformText is created as a Button kind with the NONE texture. Unlike the other
		// controls here, it also gets a separate text colour with a last component of 0.794.
		if (PlatformText != null)
		{
			PlatformText.SetFont("Main");
			PlatformText.SetColour(1.00f, 1.00f, 1.00f, 0.700000f);
			PlatformText.SetScale(0.9f, 0.900000f);
			PlatformText.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			PlatformText.SetTextColour(1.0f, 1.0f, 1.0f, 0.794f);
		}
		else
		{
			ret = false;
		}

		PrevButton = gawin.GetFirstGroup().AddControl("Prev", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Previous", 10f, 380f, 170f, 45f);

		// Button row: Prev 10 to 180, GetApp 220 to 420 centred on 320 (220 + 100), and Next 460
		// to 630, mirroring Prev. All three are set to autofit and scaled 0.9.
		if (PrevButton != null)
		{
			PrevButton.SetAutoFit(true);			
			PrevButton.SetFont("Main");
			PrevButton.SetColour(1.00f, 1.00f, 1.00f, 0.700000f);
			PrevButton.SetScale(0.9f, 0.900000f);
			PrevButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			PrevButton.SetTextKey("Common_Previous");
		}
		else
		{
			ret = false;
		}
		
		NextButton = gawin.GetFirstGroup().AddControl("Next", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Next", 460f, 380f, 170f, 45f);

		if (NextButton != null)
		{
			NextButton.SetAutoFit(true);			
			NextButton.SetFont("Main");
			NextButton.SetColour(1.00f, 1.00f, 1.00f, 0.700000f);
			NextButton.SetScale(0.9f, 0.900000f);
			NextButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			NextButton.SetTextKey("Common_Next");
		}
		else
		{
			ret = false;
		}

		GetAppButton = gawin.GetFirstGroup().AddControl("GetApp", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Get App!", 220f, 380f, 200f, 45f);

		if (GetAppButton != null)
		{
			GetAppButton.SetAutoFit(true);
			GetAppButton.SetFont("Main");
			GetAppButton.SetColour(1.00f, 1.00f, 1.00f, 0.700000f);
			GetAppButton.SetScale(0.9f, 0.900000f);
			GetAppButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			GetAppButton.SetTextKey("GameAds_GetApp");
		}
		else
		{
			ret = false;
		}
		
		if (!ret)
		{
			Log2.Error("Could not add button(s) to window");
			return false;
		}
		
		return true;
	}

	/************************************************************************/

	/// <summary>
	/// Builds the Winat.MetaWin.window settings for the GameAds info window in the 'gactp' collection for the Phone Landscape Layout.
	/// </summary>
	/// <returns>
	/// The game ad window.
	/// </returns>
	/// <param name='gactp'>
	/// Pad collection.
	/// </param>
	/// <exception cref="Exception">On error.</exception>
	public Window BuildPhoneLandscapeWindow(WindowGroup gactp)
	{
		// Same steps as the desktop builder, with the phone landscape options and controls.
		MainWindow = null;
		
		// This is the only layout that enables the extra title-bar button, with its own texture,
		// the text "Get App!" and the key GameAds_GetApp, alongside the GetApp control that
		// AddPhoneLandscapeControls adds to the window.
		Window.WindowOptions wstngs = new Window.WindowOptions {
			
			Placement = Window.WindowPlacement.Default,
			X = 0,
			Y = 55,
			Width = 640,
			Height = 425,
			DragMode = Window.DragMode.None,
			HasTitleBar = true,
			HasExtraButton = true,
			HasHideButton = true,
			BorderTexture = "MWIN_TEXBUT_DEFAULT",
			HideTexture = "MWIN_TEXBUT_DEFAULT",
			ExtraTexture = "MWIN_TEXBUT_DEFAULT",
			BackgroundTexture = "MWIN_TEXBUT_NONE",
			Font = "Main",
			Title = "Also by TelriLia",
			HideButtonText = "Back",
			ExtraButtonText = "Get App!",
			TitleKey = "GameAds_AlsoText",
			HideButtonToken = "Common_ButtonGoBack",
			ExtraButtonToken = "GameAds_GetApp"
		};
	
		// Use Phone Landscape size.
		gactp.SetLayout(AppGame.Layout.PhoneLandscape);
		
		// Get window.
		MainWindow = gactp.AddWindow("MainWin", wstngs);

		if (MainWindow == null)
		{
			Log2.Error("Could not add window");

			return null;
		}
		
		MainWindow.SetColour(1, 1, 1, 0.700000f);
		MainWindow.SetScale(1.000000f, 1.000000f);
		MainWindow.SetAlignment(TextRenderer.HorizontalAlignment.Center);
		MainWindow.SetScrollRange(0f, 0f);

		if (!AddPhoneLandscapeControls(MainWindow))
		{
			Log2.Error("Could not add buttons to window");
		}

		MainWindow.SetPopupMenu(this);
		
		return MainWindow;
	}

	/************************************************************************/

	/// <summary>
	/// Adds info controls to 'gawin' for a Phone Landscape layout.
	/// </summary>
	/// <returns>
	/// true=OK, false=Error.
	/// </returns>
	/// <param name='gawin'>
	/// The game ad window.
	/// </param>
	/// <exception cref="Exception">On error</exception>
	public Boolean AddPhoneLandscapeControls(Window gawin)
	{
		// Eight fields are cleared, including BackButton, which only this layout creates.
		Pic1Image = null;
		TitleText = null;
		DescriptionText = null;
		PrevButton = null;
		NextButton = null;
		BackButton = null;
		GetAppButton = null;
		PlatformText = null;
		
		if (gawin == null)
		{
			Log2.Error("No window");
			return false;
		}
		
		Boolean ret = true;
		
		// Create info controls and adjust window.
		
		Pic1Image = gawin.GetFirstGroup().AddControl("Pic1", Control.ControlKind.Text2, "Back1", "", 100f, 25f, 440f, 345f);
		
		// The picture is created first and spans 100 to 540 by 25 to 370, centred on x 320. The
		// title, GetApp and platform controls created later overlap its top edge, and each of them
		// is brought to front once created.
		if (Pic1Image != null)
		{
			Pic1Image.SetFont("Main");
			Pic1Image.SetColour(1.00f, 1.00f, 1.00f, 0.700000f);
			Pic1Image.SetScale(1.0f, 1.000000f);
			Pic1Image.SetAlignment(TextRenderer.HorizontalAlignment.Center);
		}
		else
		{
			ret = false;
		}
		
		TitleText = gawin.GetFirstGroup().AddControl("Title", Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "GAME TITLE", 5f, 0, 370, 40f);
		
		if (TitleText != null)
		{
			TitleText.SetFont("Main");
			TitleText.SetColour(1.00f, 1.00f, 1.00f, 0.750000f);
			TitleText.SetScale(1.3f, 1.420000f);
			// The title is left aligned from 5 to 375, and the platform text is right aligned from
			// 385 to 632.5, so the two split the top strip.
			TitleText.SetAlignment(TextRenderer.HorizontalAlignment.Left);
			TitleText.BringToFront();
		}
		else
		{
			ret = false;
		}
		
		DescriptionText = gawin.GetFirstGroup().AddControl("Desc", Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Game description text.", 0, 380, 640, 40f);
		
		if (DescriptionText != null)
		{
			DescriptionText.SetFont("Main");
			DescriptionText.SetColour(1.00f, 1.00f, 1.00f, 0.700000f);
			DescriptionText.SetScale(1.0f, 1.000000f);
			DescriptionText.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			DescriptionText.SetTextColour(1.0f, 1.0f, 1.0f, 0.752f);
		}
		else
		{
			ret = false;
		}

		// The side arrows "<" and ">" span 15 to 85 and 555 to 625, each 15 units from its edge.
		// Their vertical middle is 198, level with the picture's middle at 197.5. Unlike the other
		// layouts, no text key is given to them.
		PrevButton = gawin.GetFirstGroup().AddControl("Prev", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "<", 15f, 173f, 70f, 50f);

		if (PrevButton != null)
		{
			PrevButton.SetAutoFit(true);
			PrevButton.SetFont("Main");
			PrevButton.SetColour(1.00f, 1.00f, 1.00f, 0.700000f);
			PrevButton.SetScale(1.0f, 1.000000f);
			PrevButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
		}
		else
		{
			ret = false;
		}
		
		NextButton = gawin.GetFirstGroup().AddControl("Next", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", ">", 555, 173f, 70f, 50f);

		if (NextButton != null)
		{
			NextButton.SetAutoFit(true);
			NextButton.SetFont("Main");
			NextButton.SetColour(1.00f, 1.00f, 1.00f, 0.700000f);
			NextButton.SetScale(1.0f, 1.000000f);
			NextButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
		}
		else
		{
			ret = false;
		}

		BackButton = gawin.GetFirstGroup().AddControl("Back", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Done", 10f, 65f, 60f, 30f);

		// BackButton, labelled Done with the key Common_ButtonDone, is attached to its parent and
		// brought to front.
		if (BackButton != null)
		{
			BackButton.AttachToParent();
			BackButton.SetFont("Main");
			BackButton.SetColour(1.00f, 1.00f, 1.00f, 0.700000f);
			BackButton.SetScale(1.0f, 1.000000f);
			BackButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			BackButton.SetTextKey("Common_ButtonDone");
			BackButton.BringToFront();
		}
		else
		{
			ret = false;
		}
		
		GetAppButton = gawin.GetFirstGroup().AddControl("GetApp", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Get App!", 255f, 10f, 130f, 65f);

		// Here GetApp is 65 high and is not set to autofit, unlike the GetApp buttons in the other
		// layouts.
		if (GetAppButton != null)
		{
			GetAppButton.SetFont("Main");
			GetAppButton.SetColour(1.00f, 1.00f, 1.00f, 0.700000f);
			GetAppButton.SetScale(0.9f, 0.900000f);
			GetAppButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			GetAppButton.SetTextKey("GameAds_GetApp");
			GetAppButton.BringToFront();
		}
		else
		{
			ret = false;
		}

		PlatformText = gawin.GetFirstGroup().AddControl("Platform", Control.ControlKind.Button, "MWIN_TEXBUT_NONE", "PLATFORM", 385f, 0, 247.5f, 40f);
		
		if (PlatformText != null)
		{
			PlatformText.SetFont("Main");
			PlatformText.SetColour(1.00f, 1.00f, 1.00f, 0.700000f);
			PlatformText.SetScale(0.9f, 0.900000f);
			PlatformText.SetAlignment(TextRenderer.HorizontalAlignment.Right);
			PlatformText.SetTextColour(1.0f, 1.0f, 1.0f, 0.701f);
			PlatformText.BringToFront();
		}
		else
		{
			ret = false;
		}

		if (!ret)
		{
			Log2.Error("Could not add button(s) to window");
			return false;
		}
		
		return true;
	}

	/************************************************************************/

	/// <summary>
	/// Builds the Winat.MetaWin.window settings for the GameAds info window in the 'gactp' collection for the Tablet Portrait Layout.
	/// </summary>
	/// <returns>
	/// The game ad window.
	/// </returns>
	/// <param name='gactp'>
	/// Pad collection.
	/// </param>
	/// <exception cref="Exception">On error.</exception>
	public Window BuildTabletPortraitWindow(WindowGroup gactp)
	{
		// Same steps as the desktop builder, with the tablet portrait options and controls.
		MainWindow = null;
		
		Window.WindowOptions wstngs = new Window.WindowOptions {
			
			Placement = Window.WindowPlacement.Default,
			X = 0,
			Y = 35,
			Width = 640,
			Height = 445,
			DragMode = Window.DragMode.None,
			HasTitleBar = true,
			HasExtraButton = false,
			HasHideButton = true,
			BorderTexture = "MWIN_TEXBUT_DEFAULT",
			HideTexture = "MWIN_TEXBUT_DEFAULT",
			ExtraTexture = null,
			BackgroundTexture = "MWIN_TEXBUT_NONE",
			Font = "Main",
			Title = "Also by TelriLia",
			HideButtonText = "Back",
			ExtraButtonText = null,
			TitleKey = "GameAds_AlsoText",
			HideButtonToken = "Common_ButtonGoBack",
			ExtraButtonToken = null
		};
	
		// Use Tablet Portrait size.
		gactp.SetLayout(AppGame.Layout.TabletPortrait);
		
		// Get window.
		MainWindow = gactp.AddWindow("MainWin", wstngs);

		if (MainWindow == null)
		{
			Log2.Error("Could not add window");

			return null;
		}
		
		MainWindow.SetColour(1, 1, 1, 0.7f);
		MainWindow.SetScale(1.00f, 1.00f);
		MainWindow.SetAlignment(TextRenderer.HorizontalAlignment.Center);
		MainWindow.SetScrollRange(0f, 0f);

		if (!AddTabletPortraitControls(MainWindow))
		{
			Log2.Error("Could not add buttons to window");
		}

		MainWindow.SetPopupMenu(this);
		
		return MainWindow;
	}

	/************************************************************************/

	/// <summary>
	/// Adds info controls to 'gawin' for a Tablet Portrait layout.
	/// </summary>
	/// <returns>
	/// true=OK, false=Error.
	/// </returns>
	/// <param name='gawin'>
	/// The game ad window.
	/// </param>
	/// <exception cref="Exception">On error</exception>
	public Boolean AddTabletPortraitControls(Window gawin)
	{
		// The tablet layouts clear these same eight fields. The fields used only by desktop, and
		// DescriptionText and BackButton used by the phone layouts, are left untouched.
		PlatformText = null;
		TitleText = null;
		Pic1Background = null;
		Pic1Image = null;
		PrevButton = null;
		NextButton = null;
		GetAppButton = null;
		DescriptionBox = null;
		
		if (gawin == null)
		{
			Log2.Error("No window");
			return false;
		}
		
		Boolean ret = true;
		
		// Create info controls and adjust window.
		
		PlatformText = gawin.GetFirstGroup().AddControl("Platform", Control.ControlKind.Button, "MWIN_TEXBUT_NONE", "NoteText", 70, 0, 500f, 27f);
		
		// PlatformText starts with the literal text "NoteText". It spans 70 to 570 and is centred
		// on x 320.
		if (PlatformText != null)
		{
			PlatformText.SetFont("Main");
			PlatformText.SetColour(1.00f, 1.00f, 1.00f, 0.700000f);
			PlatformText.SetScale(1.0f, 1.000000f);
			PlatformText.SetAlignment(TextRenderer.HorizontalAlignment.Center);	
		}
		else
		{
			ret = false;
		}
		
		TitleText = gawin.GetFirstGroup().AddControl("Title", Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "GAME TITLE", 0, 35, 640, 27f);
		
		if (TitleText != null)
		{
			TitleText.SetFont("Main");
			TitleText.SetColour(1.00f, 1.00f, 1.00f, 0.750000f);
			TitleText.SetScale(1.3f, 1.420000f);
			TitleText.SetAlignment(TextRenderer.HorizontalAlignment.Center);
		}
		else
		{
			ret = false;
		}
		
		Pic1Background = gawin.GetFirstGroup().AddControl("Pic1Bg", Control.ControlKind.Text2, "Box", "", 47.5f, 181f, 545, 205.01f);
		
		// The background uses the Box texture and spans 47.5 to 592.5 by 181 to 386.01. The image
		// is inset by 7.5 horizontally and 5 vertically (55, 186, 530, 195.01), and both are
		// centred on x 320.
		if (Pic1Background != null)
		{
			Pic1Background.SetFont("Main");
			Pic1Background.SetColour(1.00f, 1.00f, 1.00f, 0.700000f);
			Pic1Background.SetScale(1.0f, 1.000000f);
			Pic1Background.SetAlignment(TextRenderer.HorizontalAlignment.Center);
		}
		else
		{
			ret = false;
		}
		
		Pic1Image = gawin.GetFirstGroup().AddControl("Pic1", Control.ControlKind.Text2, "Back3", "", 55f, 186f, 530, 195.01f);
		
		if (Pic1Image != null)
		{
			Pic1Image.SetFont("Main");
			Pic1Image.SetColour(1.00f, 1.00f, 1.00f, 0.700000f);
			Pic1Image.SetScale(1.0f, 1.000000f);
			Pic1Image.SetAlignment(TextRenderer.HorizontalAlignment.Center);
		}
		else
		{
			ret = false;
		}

		PrevButton = gawin.GetFirstGroup().AddControl("Prev", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Previous", 30f, 410f, 160f, 30f);

		// The button row runs from y 410 to 440 inside the window height of 445: Prev 30 to 190,
		// GetApp 240 to 400 centred on 320, and Next 450 to 610, mirroring Prev.
		if (PrevButton != null)
		{
			PrevButton.SetAutoFit(true);
			PrevButton.SetFont("Main");
			PrevButton.SetColour(1.00f, 1.00f, 1.00f, 0.700000f);
			PrevButton.SetScale(1.0f, 1.000000f);
			PrevButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			PrevButton.SetTextKey("Common_Previous");
		}
		else
		{
			ret = false;
		}
		
		NextButton = gawin.GetFirstGroup().AddControl("Next", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Next", 450, 410f, 160f, 30f);

		if (NextButton != null)
		{
			NextButton.SetAutoFit(true);
			NextButton.SetFont("Main");
			NextButton.SetColour(1.00f, 1.00f, 1.00f, 0.700000f);
			NextButton.SetScale(1.0f, 1.000000f);
			NextButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			NextButton.SetTextKey("Common_Next");
		}
		else
		{
			ret = false;
		}

		GetAppButton = gawin.GetFirstGroup().AddControl("GetApp", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Get App!", 240f, 410f, 160f, 30f);

		if (GetAppButton != null)
		{
			GetAppButton.SetAutoFit(true);
			GetAppButton.SetFont("Main");
			GetAppButton.SetColour(1.00f, 1.00f, 1.00f, 0.700000f);
			GetAppButton.SetScale(1.0f, 1.000000f);
			GetAppButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			GetAppButton.SetTextKey("GameAds_GetApp");
		}
		else
		{
			ret = false;
		}

		DescriptionBox = gawin.GetFirstGroup().AddDialogueBox("Description", "Back4", 10.00f, 75.01f, 620.00f, 85.01f);
		
		// The description box spans 75.01 to 160.02, between the title (35 to 62) and the picture
		// background (from 181). It is scaled 0.8, with a text colour whose last component is 0.8.
		if (DescriptionBox != null)
		{
			DescriptionBox.SetFont("Main");
			DescriptionBox.SetColour(1.00f, 1.00f, 1.00f, 0.700000f);
			DescriptionBox.SetScale(0.8f, 0.800000f);
			DescriptionBox.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			DescriptionBox.SetTextColour(1.0f, 1.0f, 1.0f, 0.8f);
		}
		else
		{
			ret = false;
		}

		if (!ret)
		{
			Log2.Error("Could not add button(s) to window");
			return false;
		}
		
		return true;
	}

	/************************************************************************/

	/// <summary>
	/// Builds the Winat.MetaWin.window settings for the GameAds info window in the 'gactp' collection for the Tablet Landscape Layout.
	/// </summary>
	/// <returns>
	/// The game ad window.
	/// </returns>
	/// <param name='gactp'>
	/// Pad collection.
	/// </param>
	/// <exception cref="Exception">On error.</exception>
	public Window BuildTabletLandscapeWindow(WindowGroup gactp)
	{
		// Same steps as the desktop builder, with the tablet landscape options and controls.
		MainWindow = null;
		
		Window.WindowOptions wstngs = new Window.WindowOptions {
			
			Placement = Window.WindowPlacement.Default,
			X = 0,
			Y = 40,
			Width = 640,
			Height = 440,
			DragMode = Window.DragMode.None,
			HasTitleBar = true,
			HasExtraButton = false,
			HasHideButton = true,
			BorderTexture = "MWIN_TEXBUT_DEFAULT",
			HideTexture = "MWIN_TEXBUT_DEFAULT",
			ExtraTexture = null,
			BackgroundTexture = "MWIN_TEXBUT_NONE",
			Font = "Main",
			Title = "Also by TelriLia",
			HideButtonText = "Back",
			ExtraButtonText = null,
			TitleKey = "GameAds_AlsoText",
			HideButtonToken = "Common_ButtonGoBack",
			ExtraButtonToken = null
		};
	
		// Use Tablet Landscape size.
		gactp.SetLayout(AppGame.Layout.TabletLandscape);
		
		// Get window.
		MainWindow = gactp.AddWindow("MainWin", wstngs);

		if (MainWindow == null)
		{
			Log2.Error("Could not add window");

			return null;
		}
		
		MainWindow.SetColour(1, 1, 1, 0.700000f);
		MainWindow.SetScale(1.00f, 1.00f);
		MainWindow.SetAlignment(TextRenderer.HorizontalAlignment.Center);
		MainWindow.SetScrollRange(0f, 0f);

		if (!AddTabletLandscapeControls(MainWindow))
		{
			Log2.Error("Could not add buttons to window");
		}

		MainWindow.SetPopupMenu(this);
		
		return MainWindow;
	}

	/************************************************************************/

	/// <summary>
	/// Adds info controls to 'gawin' for a Tablet Landscape layout.
	/// </summary>
	/// <returns>
	/// true=OK, false=Error.
	/// </returns>
	/// <param name='gawin'>
	/// The game ad window.
	/// </param>
	/// <exception cref="Exception">On error</exception>
	public Boolean AddTabletLandscapeControls(Window gawin)
	{
		// These are the same eight fields that the tablet portrait method clears.
		PlatformText = null;
		TitleText = null;
		Pic1Background = null;
		Pic1Image = null;
		PrevButton = null;
		NextButton = null;
		GetAppButton = null;
		DescriptionBox = null;
		
		if (gawin == null)
		{
			Log2.Error("No window");
			return false;
		}
		
		Boolean ret = true;
		
		// Create info controls and adjust window.
		
		PlatformText = gawin.GetFirstGroup().AddControl("Platform", Control.ControlKind.Button, "MWIN_TEXBUT_NONE", "NoteText", 10, 0, 620, 27f);
		
		// In this layout the platform strip spans 10 to 630 and is scaled 0.9.
		if (PlatformText != null)
		{
			PlatformText.SetFont("Main");
			PlatformText.SetColour(1.00f, 1.00f, 1.00f, 0.700000f);
			PlatformText.SetScale(0.9f, 0.900000f);
			PlatformText.SetAlignment(TextRenderer.HorizontalAlignment.Center);	
		}
		else
		{
			ret = false;
		}
		
		TitleText = gawin.GetFirstGroup().AddControl("Title", Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "GAME TITLE", 10, 30, 620, 25f);
		
		if (TitleText != null)
		{
			TitleText.SetFont("Main");
			TitleText.SetColour(1.00f, 1.00f, 1.00f, 0.750000f);
			TitleText.SetScale(1.3f, 1.420000f);
			TitleText.SetAlignment(TextRenderer.HorizontalAlignment.Center);
		}
		else
		{
			ret = false;
		}
		
		Pic1Background = gawin.GetFirstGroup().AddControl("Pic1Bg", Control.ControlKind.Text2, "Back3", "", 149, 155f, 342, 235f);
		
		// Here the background uses Back3, the same texture as the image. The background spans 149
		// to 491 and the image 152 to 488, both centred on x 320, with an inset of 3 horizontally
		// and 5 vertically.
		if (Pic1Background != null)
		{
			Pic1Background.SetFont("Main");
			Pic1Background.SetColour(1.00f, 1.00f, 1.00f, 0.700000f);
			Pic1Background.SetScale(1.0f, 1.000000f);
			Pic1Background.SetAlignment(TextRenderer.HorizontalAlignment.Center);
		}
		else
		{
			ret = false;
		}
		
		Pic1Image = gawin.GetFirstGroup().AddControl("Pic1", Control.ControlKind.Text2, "Back3", "", 152f, 160f, 336, 225f);
		
		if (Pic1Image != null)
		{
			Pic1Image.SetFont("Main");
			Pic1Image.SetColour(1.00f, 1.00f, 1.00f, 0.700000f);
			Pic1Image.SetScale(1.0f, 1.000000f);
			Pic1Image.SetAlignment(TextRenderer.HorizontalAlignment.Center);
		}
		else
		{
			ret = false;
		}

		PrevButton = gawin.GetFirstGroup().AddControl("Prev", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Previous", 10f, 398f, 120, 35f);

		// The button row runs from y 398 to 433 inside the window height of 440: Prev 10 to 130,
		// GetApp 260 to 380 centred on 320, and Next 510 to 630.
		if (PrevButton != null)
		{
			PrevButton.SetAutoFit(true);
			PrevButton.SetFont("Main");
			PrevButton.SetColour(1.00f, 1.00f, 1.00f, 0.700000f);
			PrevButton.SetScale(1.0f, 1.000000f);
			PrevButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			PrevButton.SetTextKey("Common_Previous");
		}
		else
		{
			ret = false;
		}
		
		NextButton = gawin.GetFirstGroup().AddControl("Next", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Next", 510, 398f, 120, 35f);

		if (NextButton != null)
		{
			NextButton.SetAutoFit(true);
			NextButton.SetFont("Main");
			NextButton.SetColour(1.00f, 1.00f, 1.00f, 0.700000f);
			NextButton.SetScale(1.0f, 1.000000f);
			NextButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			NextButton.SetTextKey("Common_Next");
		}
		else
		{
			ret = false;
		}

		GetAppButton = gawin.GetFirstGroup().AddControl("GetApp", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Get App!", 260, 398f, 120, 35f);

		if (GetAppButton != null)
		{
			GetAppButton.SetAutoFit(true);
			GetAppButton.SetFont("Main");
			GetAppButton.SetColour(1.00f, 1.00f, 1.00f, 0.700000f);
			GetAppButton.SetScale(1.0f, 1.000000f);
			GetAppButton.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			GetAppButton.SetTextKey("GameAds_GetApp");
		}
		else
		{
			ret = false;
		}

		DescriptionBox = gawin.GetFirstGroup().AddDialogueBox("Description", "Back4", 10.00f, 59f, 620, 90f);
		
		// The description box spans 59 to 149, just above the picture background, which starts at
		// 155.
		if (DescriptionBox != null)
		{
			DescriptionBox.SetFont("Main");
			DescriptionBox.SetColour(1.00f, 1.00f, 1.00f, 0.700000f);
			DescriptionBox.SetScale(0.9f, 0.900000f);
			DescriptionBox.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			DescriptionBox.SetTextColour(1.0f, 1.0f, 1.0f, 0.81f);
		}
		else
		{
			ret = false;
		}

		if (!ret)
		{
			Log2.Error("Could not add button(s) to window");
			return false;
		}
		
		return true;
	}
	
	/************************************************************************/
	/************************************************************************/
	/* protected */

	// object
	public override void Initialize()
	{
		// All nineteen group, window and control fields are cleared. CurrentDisplay is not touched
		// here; the constructors clear it separately.
		GameAdsGroup = null;
		MainWindow = null;
		NoteText = null;
		TitleText = null;
		Pic1Background = null;
		Pic1Image = null;
		Pic2Background = null;
		Pic2Image = null;
		PicCenterBackground = null;
		PicCenterImage = null;
		DescriptionBox = null;
		DownloadButton = null;
		TellAFriendButton = null;
		PrevButton = null;
		NextButton = null;
		DescriptionText = null;
		PlatformText = null;
		GetAppButton = null;
		BackButton = null;
	}
	
	/************************************************************************/
	/************************************************************************/
	/* data */

	public AppGame CurrentDisplay;
	
	// Useful pointers.
	public WindowGroup GameAdsGroup;		// Winat.MetaWin.set for Pad
	/// <summary>
	/// Each builder reassigns MainWindow, which therefore holds the window of the last layout
	/// built, or null if that window could not be added.
	/// </summary>
	public Window MainWindow;				// Winat.MetaWin.window for Pad
	/// <summary>
	/// NoteText, Pic2Background, Pic2Image, PicCenterBackground, PicCenterImage, DownloadButton and
	/// TellAFriendButton are created only by the desktop layout.
	/// </summary>
	public Control NoteText;				// Winat.MetaWin.button for Pad
	public Control TitleText;				// Winat.MetaWin.button for Pad
	public Control Pic1Background;			// Winat.MetaWin.button for Pad
	public Control Pic1Image;				// Winat.MetaWin.button for Pad
	public Control Pic2Background;			// Winat.MetaWin.button for Pad
	public Control Pic2Image;				// Winat.MetaWin.button for Pad
	public Control PicCenterBackground;		// Winat.MetaWin.button for Pad
	public Control PicCenterImage;			// Winat.MetaWin.button for Pad
	/// <summary>
	/// The DescriptionBox is created by the desktop and tablet layouts. The phone layouts use
	/// DescriptionText instead.
	/// </summary>
	public DialogueBox DescriptionBox;		// Text Box 
	public Control DownloadButton;			// Download
	public Control TellAFriendButton;		// Tell A Friend
	public Control PrevButton;				// Previous
	public Control NextButton;				// Next
	/// <summary>
	/// DescriptionText is created only by the phone layouts. PlatformText and GetAppButton are
	/// created by every layout except desktop, and BackButton only by phone landscape.
	/// </summary>
	public Control DescriptionText;
	public Control PlatformText;
	public Control GetAppButton;
	public Control BackButton;
}}
