/*
 * Builds and lays out a sound-volume options screen. It has five label-and-slider rows for card,
 * controller, menu, awards and end-game sounds, plus a background panel, and it keeps the controls
 * for the current layout. Bind asks the message window manager for its desktop and creates a
 * "Sounds" collection there. BuildSoundsCollection reads the current layout and calls one
 * Create…Window method. That method sets the collection's layout, adds a single "MainWin" window
 * and calls the matching Add…Controls method to fill the window's first group. Every builder first
 * nulls the fields it is about to fill, so after a failure they hold null rather than controls
 * from an earlier window. The screen keeps no volume values and handles no events itself.
 */
using System;
using Microsoft.Xna.Framework.Input;

using Core;
using App;
using static App.TextRenderer;

namespace DeckGenerator
{
	/// <summary>
	/// Screen element whose public fields expose the most recently built window and controls, so
	/// other code can reach the sliders after Bind has run.
	/// </summary>
	public class SoundsOptionsScreen : Core.ScreenElement
	{
		/// <summary>
		/// Host object taken from the bound screen. Both constructors and SetController fill it,
		/// and it stays null until a host with a screen is supplied.
		/// </summary>
		public AppGame Config = null;

		/// <summary>
		/// Window named "MainWin" added by whichever Create…Window method ran last. It is null
		/// before building and after a failed AddWindow.
		/// </summary>
		public Window MainWindow = null;
		/// <summary>
		/// Row labels. Each Add…Controls method replaces all five, so they always belong to the
		/// same window as the sliders below.
		/// </summary>
		public Control CardSoundsLabel = null, EndGameMusicLabel = null, AwardsSoundsLabel = null, MenuSoundsLabel = null, ControllerSoundsLabel = null;
		/// <summary>
		/// One slider per label, created in the same Add…Controls call as its label. In the phone
		/// and tablet layouts the controller slider is created but hidden.
		/// </summary>
		public Slider CardSoundsVolume = null, EndGameMusicVolume = null, AwardsSoundsVolume = null, MenuSoundsVolume = null, ControllerSoundsVolume = null;
		/// <summary>
		/// Panel drawn behind the rows. It is visible in the desktop and tablet layouts and hidden
		/// in both phone layouts.
		/// </summary>
		public Control BackgroundPanel = null;
		/// <summary>
		/// Collection returned by the last successful BuildSoundsCollection. It is reset to null at
		/// the start of each build, so a failed build leaves it null.
		/// </summary>
		public WindowGroup SoundsCollection = null;

		/// <summary>
		/// Construction only resets state and attaches the host; it builds no windows. The manager
		/// d goes to the base constructor, and window building waits for Bind.
		/// </summary>
		public SoundsOptionsScreen (MessageWindowManager d, ScreenHost e):base (d, e)
		{ this.Initialize();
			// A null host is accepted here, and the screen then stays unbound until SetController
			// or NavigateTo supplies one.
			if (e != null)
				this.SetController (e);
			// When a host was given, this repeats what SetController already assigned. Without a
			// host it takes effect only if Screen is already non-null at this point.
			if (Screen != null) Config = Screen.Host;
		}
		/// <summary>
		/// Same sequence as the two-argument constructor, but with no message window manager passed
		/// to the base.
		/// </summary>
		public SoundsOptionsScreen (ScreenHost d):base (d)
		{ this.Initialize();
			if (d != null)
				this.SetController (d);
			if (Screen != null) Config = Screen.Host;
		}

		/// <summary>
		/// Binds this screen to a host. The base controller is set first, then Screen and Config
		/// are read from the host, so the host must already have a screen.
		/// </summary>
		public void SetController (ScreenHost d)
		{ Log2.Assert (d != null && d.GetScreen() != null, "");
			base.SetController(d);
			Screen = d.GetScreen();
			Config = Screen.Host;
		}

		/// <summary>
		/// Binds to the host and then asks it to enter screen e with this element. The result is
		/// whatever TryEnter reports, so false means the host refused the transition.
		/// </summary>
		public bool NavigateTo (ScreenHost d, ScreenId e)
		{ Log2.Assert (d != null, "");
			this.SetController (d);
			return d.TryEnter (e, this);
		}

		/// <summary>
		/// Incoming data is ignored. No slider value is read from or written to the argument.
		/// </summary>
		public override void ApplyData (object d) {}
		public override void Update () {}

		/// <summary>
		/// View events are not handled here; this method is intentionally empty.
		/// </summary>
		public override void HandleEvent (ScreenView d) {}
		/// <summary>
		/// Reports every control event as not handled by returning false, including slider changes.
		/// Any response to the sliders has to come from elsewhere.
		/// </summary>
		public override bool Dispatch (Control d, Control.ControlEvent e)
		{
			return false;
		}

		/// <summary>
		/// Builds this screen's window on the manager's own desktop. It returns true only when the
		/// "Sounds" collection was created.
		/// </summary>
		public override bool Bind (MessageWindowManager d)
		{
			// A null manager is logged and fails immediately, before any collection is touched.
			if (d == null)
				{ Log2.Error ("No mwinp"); return false; }
			// The manager's desktop is passed explicitly here. BuildSoundsCollection would fall
			// back to the same desktop if this were null, and would then log and fail if that were
			// also null.
			if (this.BuildSoundsCollection (d, d.GetDesktop()) == null)
				return false;
			return true;
		}

		/// <summary>
		/// Creates the "Sounds" collection on e, or on the manager's desktop when e is null. It
		/// then builds the window that matches the manager's current layout. It returns the
		/// collection, or null when the manager, the desktop or the collection is missing.
		/// </summary>
		public WindowGroup BuildSoundsCollection (MessageWindowManager d, CollectionManager e)
		{
			// Cleared first, so every early return below leaves the field null instead of pointing
			// at an older collection.
			SoundsCollection = null;

			if (d == null)
				{ Log2.Error ("No mwinp"); return null; }

			CollectionManager f = null;

			// The explicit collection manager takes priority; the desktop lookup runs only when
			// none was passed.
			if (e != null) f = e;
			else
			{ f = d.GetDesktop(); if (f == null) { Log2.Error ("Could not get default desktop"); return null; } }

			// A collection named "Sounds" is added on each call; this code doesn't check for an
			// existing one with the same name.
			WindowGroup g = f.AddCollection ("Sounds");

			if (g != null)
			{ bool h = false;
				g.SetLayout (d.GetLayout());

				// Each listed layout has its own builder, and h records that a builder ran. Only
				// the builder's side effects matter here; its returned window is not checked.
				if (d.GetLayout() == AppGame.Layout.Desktop) { this.CreateDesktopWindow(g); h = true; }
				if (d.GetLayout() == AppGame.Layout.PhonePortrait) { this.CreatePhonePortraitWindow(g); h = true; }
				if (d.GetLayout() == AppGame.Layout.PhoneLandscape) { this.CreatePhoneLandscapeWindow(g); h = true; }
				if (d.GetLayout() == AppGame.Layout.TabletPortrait) { this.CreateTabletPortraitWindow(g); h = true; }
				if (d.GetLayout() == AppGame.Layout.TabletLandscape) { this.CreateTabletLandscapeWindow(g); h = true; }
				if (!h && d.GetLayout() == AppGame.Layout.TabletPortrait) { this.CreatePhonePortraitWindow(g); h = true; }
				if (!h && d.GetLayout() == AppGame.Layout.TabletLandscape) { this.CreatePhoneLandscapeWindow(g); h = true; }
				// Any layout value not matched above gets the desktop window. h is set only to
				// mark the choice as made.
				if (!h) { this.CreateDesktopWindow(g); h = true; }
			}
			else
			{ Log2.Error ("Could not create collection 'Sounds'"); return null; }

		// Stored and returned even when the window builder logged a failure. Success here depends
		// only on the collection itself being created.
		SoundsCollection = g;
		return g;
		}

		//==============================================================================

		public bool ApplyLayout (AppGame.Layout d, Window e)
		{
			// A missing window is reported through ReportDoesNotExist rather than Error, and all
			// control fields are left as they were.
			if (e == null)
			{ Log2.ReportDoesNotExist (null); return false; }

			bool f = false;
			// The same layout-to-builder mapping as BuildSoundsCollection, but it calls the
			// Add…Controls methods directly on the given window.
			if (d == AppGame.Layout.Desktop) { this.AddDesktopControls(e); f = true; }
			if (d == AppGame.Layout.PhonePortrait) { this.AddPhonePortraitControls(e); f = true; }
			if (d == AppGame.Layout.PhoneLandscape) { this.AddPhoneLandscapeControls(e); f = true; }
			if (d == AppGame.Layout.TabletPortrait) { this.AddTabletPortraitControls(e); f = true; }
			if (d == AppGame.Layout.TabletLandscape) { this.AddTabletLandscapeControls(e); f = true; }
			if (!f && d == AppGame.Layout.TabletPortrait) { this.AddPhonePortraitControls(e); f = true; }
			if (!f && d == AppGame.Layout.TabletLandscape) { this.AddPhoneLandscapeControls(e); f = true; }
			// Unmatched layouts get the desktop controls. Because f is always true from here on,
			// the return value says nothing about whether the controls were added; those methods
			// log their own failures.
			if (!f) { this.AddDesktopControls(e); f = true; }
			return f;
		}

		//=======================================================================

		public Window CreateDesktopWindow (WindowGroup d)
		{
			// Cleared before building, so a failed AddWindow leaves MainWindow null instead of
			// pointing at a previous window.
			MainWindow = null;
			// Only the options listed here are filled in. This desktop variant turns off the title
			// bar, extra button and hide button, so their text and token fields are null.
			Window.WindowOptions D = new Window.WindowOptions();
			{
				D.Placement = Window.WindowPlacement.Default;
				D.X = 0f;
				D.Y = 0f;
				D.Width = 640f;				// Win Width				
				D.Height = 480f;				// Win Height				
				D.DragMode = Window.DragMode.None;				// Type
				D.HasTitleBar = false;
				D.HasExtraButton = false;
				D.HasHideButton = false;

				// No window background or border texture is set; the background panel added later
				// is what shows behind the rows.
				D.BackgroundTexture = "MWIN_TEXBUT_NONE";
				D.ExtraTexture = null;
				D.HideButtonText = null;
				D.Colour = null;
				D.TitleKey = null;
				D.ExtraButtonToken = null;

				D.BorderTexture = "MWIN_TEXBUT_NONE";
				D.Font = "MWIN_FONT_DEFAULT";
				D.Title = null;

				D.HideTexture = null;
				D.ExtraButtonText = null;
				D.HideButtonToken = null;
			}

			// The layout must be set on the group before the window is added. The tablet builders
			// follow the same order with their own layout.
			d.SetLayout (AppGame.Layout.Desktop);

			// The name "MainWin" is the same in every layout, and the window gets this file's
			// options.
			MainWindow = d.AddWindow ("MainWin", D);

			if (MainWindow == null) { Log2.Error ("Could not add window"); return null; }

			// Full opacity and left alignment, unlike the phone windows, which use 0.7 alpha and
			// centre alignment.
			MainWindow.SetColour (1, 1, 1, 1);
			MainWindow.SetScale (1, 1);
			MainWindow.SetAlignment (HorizontalAlignment.Left);
			// A zero scroll range fixes the window contents in place, since all rows fit inside
			// the window.
			MainWindow.SetScrollRange (0, 0);

			// A failure to add controls is only logged. The window is still returned and stored,
			// possibly with some control fields null.
			if (!this.AddDesktopControls (MainWindow)) Log2.Error ("Could not add buttons to window");
			// Runs whether or not the controls were added, so the screen is attached to the window
			// either way.
			MainWindow.SetPopupMenu(this);

			return MainWindow;
		}
		/// <summary>
		/// Adds the desktop background and five label-and-slider rows to the window's first group.
		/// Every control is attempted even after an earlier one fails, and the result is false if
		/// any of them could not be created.
		/// </summary>
		public bool AddDesktopControls (Window d)
		{
			// All fields are cleared first, so a null window or failed add leaves null fields
			// rather than controls from a previously built window.
			BackgroundPanel = null;
			CardSoundsLabel = null;
			CardSoundsVolume = null;
			EndGameMusicLabel = null;
			EndGameMusicVolume = null;
			AwardsSoundsLabel = null;
			AwardsSoundsVolume = null;
			MenuSoundsLabel = null;
			MenuSoundsVolume = null;
			ControllerSoundsLabel = null;
			ControllerSoundsVolume = null;

			// This null check runs after the clearing, so a null window still empties every
			// control field.
			if (d == null)
				{ Log2.Error ("No window"); return false; }

			// Failure flag. It is cleared when any add returns null, and nothing stops the
			// remaining adds from running.
			bool z = true;

			// Taking the four numbers as left, top, width and height, the panel spans 120 to 520
			// across and 155 to 325 down. That covers every row, from the first at 170 to the last
			// at 290 plus its height of 20, which is 310.
			BackgroundPanel = d.GetFirstGroup().AddControl ("Bg", Control.ControlKind.Text2, "Back1", "", 120, 155, 400, 170);
			if (BackgroundPanel != null) { BackgroundPanel.SetFont ("Main"); BackgroundPanel.SetColour (1, 1, 1, 0.7f); BackgroundPanel.SetScale (1,1); BackgroundPanel.SetAlignment (HorizontalAlignment.Center); }
			else z = false;
			
			// Labels start at 125 and are 145 wide, so they end at 270, where the sliders begin.
			// Right alignment puts the text against the slider.
			CardSoundsLabel = d.GetFirstGroup().AddControl ("CardSoundsText", Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Card Sounds", 125, 170, 145, 20);
			// The label gets both a literal caption and a text key, along with the shared font,
			// 0.7 alpha and unit scale.
			if (CardSoundsLabel != null) { CardSoundsLabel.SetEnabled(true); CardSoundsLabel.SetFont ("Main"); CardSoundsLabel.SetColour (1, 1, 1, 0.7f); CardSoundsLabel.SetScale (1,1); CardSoundsLabel.SetAlignment (HorizontalAlignment.Right); CardSoundsLabel.SetTextKey("General_CardSoundsText"); }
			else z = false;

			// The slider runs from 270 to 495, inside the panel's right edge at 520.
			CardSoundsVolume = d.GetFirstGroup().AddSlider ("CardSoundsVol", "MWIN_TEXBUT_DEFAULT", "", 270, 170, 225, 20);
			if (CardSoundsVolume != null) { CardSoundsVolume.SetEnabled(true); CardSoundsVolume.SetFont ("Main"); CardSoundsVolume.SetColour (1, 1, 1, 0.7f); CardSoundsVolume.SetScale (1,1); CardSoundsVolume.SetAlignment (HorizontalAlignment.Center);}
			else z = false;

			// Rows are not created in on-screen order. By top value, the order is card 170,
			// controller 200, menu 230, awards 260 and end game 290, each 30 apart.
			EndGameMusicLabel = d.GetFirstGroup().AddControl ("EndGameMusicText", Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "End Game Music", 125, 290, 145, 20);
			if (EndGameMusicLabel != null) { EndGameMusicLabel.SetEnabled(true); EndGameMusicLabel.SetFont ("Main"); EndGameMusicLabel.SetColour (1, 1, 1, 0.7f); EndGameMusicLabel.SetScale (1,1); EndGameMusicLabel.SetAlignment (HorizontalAlignment.Right); EndGameMusicLabel.SetTextKey("General_EndGameMusic");}
			else z = false;

			EndGameMusicVolume = d.GetFirstGroup().AddSlider ("EndGameMusicVol", "MWIN_TEXBUT_DEFAULT", " ", 270, 290, 225, 20);
			if (EndGameMusicVolume != null) { EndGameMusicVolume.SetEnabled(true); EndGameMusicVolume.SetFont ("Main"); EndGameMusicVolume.SetColour (1, 1, 1, 0.7f); EndGameMusicVolume.SetScale (1,1); EndGameMusicVolume.SetAlignment (HorizontalAlignment.Center); }
			else z = false;

			// Awards sits at 260, between menu at 230 and end game at 290.
			AwardsSoundsLabel = d.GetFirstGroup().AddControl ("AwardsSoundsText", Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Awards Sounds", 125, 260, 145, 20);
			if (AwardsSoundsLabel != null) { AwardsSoundsLabel.SetEnabled(true); AwardsSoundsLabel.SetFont ("Main"); AwardsSoundsLabel.SetColour (1, 1, 1, 0.7f); AwardsSoundsLabel.SetScale (1, 1); AwardsSoundsLabel.SetAlignment (HorizontalAlignment.Right); AwardsSoundsLabel.SetTextKey("Sounds_AwardsSounds");}
			else z = false;

			AwardsSoundsVolume = d.GetFirstGroup().AddSlider ("AwardsSoundsVol", "MWIN_TEXBUT_DEFAULT", " ", 270, 260, 225, 20);
			if (AwardsSoundsVolume != null) { AwardsSoundsVolume.SetEnabled(true); AwardsSoundsVolume.SetFont ("Main"); AwardsSoundsVolume.SetColour (1, 1, 1, 0.7f); AwardsSoundsVolume.SetScale (1,1); AwardsSoundsVolume.SetAlignment (HorizontalAlignment.Center); }
			else z = false;

			// Menu sounds sits at 230, the third row down.
			MenuSoundsLabel = d.GetFirstGroup().AddControl ("MenuSoundsText", Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Menu Sounds", 125, 230, 145, 20);
			if (MenuSoundsLabel != null) { MenuSoundsLabel.SetEnabled(true); MenuSoundsLabel.SetFont ("Main"); MenuSoundsLabel.SetColour (1, 1, 1, 0.7f); MenuSoundsLabel.SetScale (1,1); MenuSoundsLabel.SetAlignment (HorizontalAlignment.Right); MenuSoundsLabel.SetTextKey("Sounds_MenuSounds"); }
			else z = false;

			MenuSoundsVolume = d.GetFirstGroup().AddSlider ("MenuSoundsVol", "MWIN_TEXBUT_DEFAULT", "", 270, 230, 225, 20);
			if (MenuSoundsVolume != null) { MenuSoundsVolume.SetEnabled(true); MenuSoundsVolume.SetFont ("Main"); MenuSoundsVolume.SetColour (1, 1, 1, 0.7f); MenuSoundsVolume.SetScale (1,1); MenuSoundsVolume.SetAlignment (HorizontalAlignment.Center); }
			else z = false;

			// On desktop the controller row is visible and sits at 200, directly under card
			// sounds. The phone and tablet layouts hide this row instead.
			ControllerSoundsLabel = d.GetFirstGroup().AddControl ("ControllerSoundsText", Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Controller Sounds", 125, 200, 145, 20);
			if (ControllerSoundsLabel != null) { ControllerSoundsLabel.SetEnabled(true); ControllerSoundsLabel.SetFont ("Main"); ControllerSoundsLabel.SetColour (1, 1, 1, 0.7f); ControllerSoundsLabel.SetScale (1,1); ControllerSoundsLabel.SetAlignment (HorizontalAlignment.Right); ControllerSoundsLabel.SetTextKey("Sounds_ControllerSounds"); }
			else z = false;

			ControllerSoundsVolume = d.GetFirstGroup().AddSlider ("ControllerSoundsVol", "MWIN_TEXBUT_DEFAULT", "", 270, 200, 225, 20);
			if (ControllerSoundsVolume != null) { ControllerSoundsVolume.SetEnabled(true); ControllerSoundsVolume.SetFont ("Main"); ControllerSoundsVolume.SetColour (1, 1, 1, 0.7f); ControllerSoundsVolume.SetScale (1,1); ControllerSoundsVolume.SetAlignment (HorizontalAlignment.Center); }
			else z = false;

			// One error covers all failed controls, and the caller logs another message when this
			// returns false.
			if (!z){ Log2.Error ("Could not add button(s) to window"); return false; }

			return true;
		}

		//========================================================================================
		//========================================================================================

		public Window CreatePhonePortraitWindow (WindowGroup d)
		{
			MainWindow = null;
			Window.WindowOptions D = new Window.WindowOptions();
			{
				D.Placement = Window.WindowPlacement.Default;
				D.X = 0f;
				// Offset 50 down; the window height of 365 keeps it on screen below that offset.
				D.Y = 50f;
				D.Width = 640f;				// Win Width				
				D.Height = 365f;				// Win Height				
				D.DragMode = Window.DragMode.None;				// Type
				// Unlike desktop, this window shows a title bar and a hide button, so the title,
				// title key, hide text, hide texture and hide token are all set.
				D.HasTitleBar = true;
				D.HasExtraButton = false;
				D.HasHideButton = true;

				D.BackgroundTexture = "MWIN_TEXBUT_DEFAULT";
				D.ExtraTexture = null;
				D.HideButtonText = "Back";
				D.Colour = null;
				D.TitleKey = "Options_SoundsTitle";
				D.ExtraButtonToken = null;

				D.BorderTexture = "MWIN_TEXBUT_DEFAULT";
				D.Font = "Main";
				D.Title = "Sounds";

				D.HideTexture = "MWIN_TEXBUT_DEFAULT";
				D.ExtraButtonText = null;
				D.HideButtonToken = "Common_ButtonGoBack";
			}

			// Group layout is set to PhonePortrait before the window is added, matching the order
			// used in the desktop builder.
			d.SetLayout (AppGame.Layout.PhonePortrait);

			MainWindow = d.AddWindow ("MainWin", D);
			if (MainWindow == null) { Log2.Error ("Could not add window"); return null; }

			// Translucent and centred, in contrast to the opaque, left-aligned desktop window.
			MainWindow.SetColour (1, 1, 1, 0.7f); MainWindow.SetScale (1, 1); MainWindow.SetAlignment (HorizontalAlignment.Center);
			MainWindow.SetScrollRange (0, 0);

			// As on desktop, a control failure is logged but the window is still returned.
			if (!this.AddPhonePortraitControls(MainWindow)) Log2.Error ("Could not add buttons to window");
			MainWindow.SetPopupMenu(this);
			return MainWindow;
		}

		/// <summary>
		/// Adds the phone-portrait rows: four visible rows plus a hidden background and a hidden
		/// controller row. All six fields are still created and assigned, and a failure in any of
		/// them makes the method return false.
		/// </summary>
		public bool AddPhonePortraitControls (Window d)
		{
			// Cleared for the same reason as in the desktop variant: stale references must not
			// survive a failed build.
			BackgroundPanel = null;
			CardSoundsLabel = null;
			CardSoundsVolume = null;
			EndGameMusicLabel = null;
			EndGameMusicVolume = null;
			AwardsSoundsLabel = null;
			AwardsSoundsVolume = null;
			MenuSoundsLabel = null;
			MenuSoundsVolume = null;
			ControllerSoundsLabel = null;
			ControllerSoundsVolume = null;

			if (d == null)
				{ Log2.Error ("No window"); return false; }

			bool z = true;

			// The background is created and then hidden, so the field is non-null but nothing
			// draws behind the rows in this layout.
			BackgroundPanel = d.GetFirstGroup().AddControl ("Bg", Control.ControlKind.Text2, "Back1", "", 15, 10, 90, 25);
			if (BackgroundPanel != null) { BackgroundPanel.SetFont ("Main"); BackgroundPanel.SetColour (1, 1, 1, 0.7f); BackgroundPanel.SetScale (1,1); BackgroundPanel.SetAlignment (HorizontalAlignment.Center); BackgroundPanel.Hide();}
			else z = false;
			
			// Rows are 45 high and 60 apart, from card at 70 through menu at 130 and awards at 190
			// to end game at 250, whose bottom edge at 295 stays inside the 365-high window.
			CardSoundsLabel = d.GetFirstGroup().AddControl ("CardSoundsText", Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Card Sounds", 15, 70, 255, 45);
			// Card and end-game labels use 0.9 scale, while awards and menu labels use 1. Any
			// layout change should keep or deliberately change these per-control scales.
			if (CardSoundsLabel != null) { CardSoundsLabel.SetEnabled(true); CardSoundsLabel.SetFont ("Main"); CardSoundsLabel.SetColour (1, 1, 1, 0.7f); CardSoundsLabel.SetScale (0.9f,0.9f); CardSoundsLabel.SetAlignment (HorizontalAlignment.Right); CardSoundsLabel.SetTextKey("General_CardSoundsText"); }
			else z = false;

			// Label width 15 + 255 ends at 270, and the slider then runs from 275 to 620, just
			// inside the 640-wide window.
			CardSoundsVolume = d.GetFirstGroup().AddSlider ("CardSoundsVol", "MWIN_TEXBUT_DEFAULT", " ", 275, 70, 345, 45);
			if (CardSoundsVolume != null) { CardSoundsVolume.SetEnabled(true); CardSoundsVolume.SetFont ("Main"); CardSoundsVolume.SetColour (1, 1, 1, 0.7f); CardSoundsVolume.SetScale (0.9f,0.9f); CardSoundsVolume.SetAlignment (HorizontalAlignment.Center);}
			else z = false;

			EndGameMusicLabel = d.GetFirstGroup().AddControl ("EndGameMusicText", Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "End Game Music", 15, 250, 255, 45);
			if (EndGameMusicLabel != null) { EndGameMusicLabel.SetEnabled(true); EndGameMusicLabel.SetFont ("Main"); EndGameMusicLabel.SetColour (1, 1, 1, 0.7f); EndGameMusicLabel.SetScale (0.9f,0.9f); EndGameMusicLabel.SetAlignment (HorizontalAlignment.Right); EndGameMusicLabel.SetTextKey("General_EndGameMusic");}
			else z = false;

			EndGameMusicVolume = d.GetFirstGroup().AddSlider ("EndGameMusicVol", "MWIN_TEXBUT_DEFAULT", " ", 275, 250, 345, 45);
			if (EndGameMusicVolume != null) { EndGameMusicVolume.SetEnabled(true); EndGameMusicVolume.SetFont ("Main"); EndGameMusicVolume.SetColour (1, 1, 1, 0.7f); EndGameMusicVolume.SetScale (0.9f,0.9f); EndGameMusicVolume.SetAlignment (HorizontalAlignment.Center); }
			else z = false;

			AwardsSoundsLabel = d.GetFirstGroup().AddControl ("AwardsSoundsText", Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Awards Sounds", 15, 190, 255, 45);
			if (AwardsSoundsLabel != null) { AwardsSoundsLabel.SetEnabled(true); AwardsSoundsLabel.SetFont ("Main"); AwardsSoundsLabel.SetColour (1, 1, 1, 0.7f); AwardsSoundsLabel.SetScale (1, 1); AwardsSoundsLabel.SetAlignment (HorizontalAlignment.Right); AwardsSoundsLabel.SetTextKey("Sounds_AwardsSounds");}
			else z = false;

			AwardsSoundsVolume = d.GetFirstGroup().AddSlider ("AwardsSoundsVol", "MWIN_TEXBUT_DEFAULT", " ", 275, 190, 345, 45);
			if (AwardsSoundsVolume != null) { AwardsSoundsVolume.SetEnabled(true); AwardsSoundsVolume.SetFont ("Main"); AwardsSoundsVolume.SetColour (1, 1, 1, 0.7f); AwardsSoundsVolume.SetScale (0.9f,0.9f); AwardsSoundsVolume.SetAlignment (HorizontalAlignment.Center); }
			else z = false;

			MenuSoundsLabel = d.GetFirstGroup().AddControl ("MenuSoundsText", Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Menu Sounds", 15, 130, 255, 45);
			if (MenuSoundsLabel != null) { MenuSoundsLabel.SetEnabled(true); MenuSoundsLabel.SetFont ("Main"); MenuSoundsLabel.SetColour (1, 1, 1, 0.7f); MenuSoundsLabel.SetScale (1,1); MenuSoundsLabel.SetAlignment (HorizontalAlignment.Right); MenuSoundsLabel.SetTextKey("Sounds_MenuSounds"); }
			else z = false;

			MenuSoundsVolume = d.GetFirstGroup().AddSlider ("MenuSoundsVol", "MWIN_TEXBUT_DEFAULT", "", 275, 130, 345, 45);
			if (MenuSoundsVolume != null) { MenuSoundsVolume.SetEnabled(true); MenuSoundsVolume.SetFont ("Main"); MenuSoundsVolume.SetColour (1, 1, 1, 0.7f); MenuSoundsVolume.SetScale (1,1); MenuSoundsVolume.SetAlignment (HorizontalAlignment.Center); }
			else z = false;

			// The controller label is placed near the top, hidden, and given no text key. Its
			// field is still set, so code reading it gets a hidden control rather than null.
			ControllerSoundsLabel = d.GetFirstGroup().AddControl ("ControllerSoundsText", Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Controller Sounds", 55, 5.02f, 145, 45);
			if (ControllerSoundsLabel != null) { ControllerSoundsLabel.SetEnabled(true); ControllerSoundsLabel.SetFont ("Main"); ControllerSoundsLabel.SetColour (1, 1, 1, 0.7f); ControllerSoundsLabel.SetScale (1,1); ControllerSoundsLabel.SetAlignment (HorizontalAlignment.Right); ControllerSoundsLabel.Hide();}
			else z = false;

			// The controller slider is also hidden; it exists only so that all five slider fields
			// are filled in every layout.
			ControllerSoundsVolume = d.GetFirstGroup().AddSlider ("ControllerSoundsVol", "MWIN_TEXBUT_DEFAULT", "", 200, 5.02f, 225, 45);
			if (ControllerSoundsVolume != null) { ControllerSoundsVolume.SetEnabled(true); ControllerSoundsVolume.SetFont ("Main"); ControllerSoundsVolume.SetColour (1, 1, 1, 0.7f); ControllerSoundsVolume.SetScale (1,1); ControllerSoundsVolume.SetAlignment (HorizontalAlignment.Center); ControllerSoundsVolume.Hide();}
			else z = false;

			// A null control, even a hidden one, makes this return false.
			if (!z){ Log2.Error ("Could not add button(s) to window"); return false; }

			return true;
		}

		//========================================================================================
		//========================================================================================

		public Window CreatePhoneLandscapeWindow (WindowGroup d)
		{
			MainWindow = null;
			Window.WindowOptions D = new Window.WindowOptions();
			{
				D.Placement = Window.WindowPlacement.Default;
				D.X = 0f;
				// A slightly larger offset and height than portrait phone; the rows below are
				// spaced to fit this 425-high area.
				D.Y = 55f;
				D.Width = 640f;				// Win Width				
				D.Height = 425f;				// Win Height				
				D.DragMode = Window.DragMode.None;				// Type
				D.HasTitleBar = true;
				D.HasExtraButton = false;
				D.HasHideButton = true;

				D.BackgroundTexture = "MWIN_TEXBUT_DEFAULT";
				D.ExtraTexture = null;
				D.HideButtonText = "Back";
				D.Colour = null;
				D.TitleKey = "Options_SoundsTitle";
				D.ExtraButtonToken = null;

				D.BorderTexture = "MWIN_TEXBUT_DEFAULT";
				D.Font = "Main";
				D.Title = "Sounds";

				D.HideTexture = "MWIN_TEXBUT_DEFAULT";
				D.ExtraButtonText = null;
				D.HideButtonToken = "Common_ButtonGoBack";
			}

			// The group is switched to PhoneLandscape before the window is added.
			d.SetLayout (AppGame.Layout.PhoneLandscape);

			MainWindow = d.AddWindow ("MainWin", D);
			if (MainWindow == null) { Log2.Error ("Could not add window"); return null; }

			// Translucent and centred like the portrait phone window.
			MainWindow.SetColour (1, 1, 1, 0.7f); MainWindow.SetScale (1, 1); MainWindow.SetAlignment (HorizontalAlignment.Center);
			MainWindow.SetScrollRange (0, 0);

			if (!this.AddPhoneLandscapeControls (MainWindow)) Log2.Error ("Could not add buttons to window");
			MainWindow.SetPopupMenu(this);
			return MainWindow;
		}

		/// <summary>
		/// Adds the phone-landscape rows. Like portrait phone, it hides the background and the
		/// controller row, but uses taller and wider spacing.
		/// </summary>
		public bool AddPhoneLandscapeControls (Window d)
		{
			// Fields are cleared before the null check, so every outcome leaves no stale controls.
			BackgroundPanel = null;
			CardSoundsLabel = null;
			CardSoundsVolume = null;
			EndGameMusicLabel = null;
			EndGameMusicVolume = null;
			AwardsSoundsLabel = null;
			AwardsSoundsVolume = null;
			MenuSoundsLabel = null;
			MenuSoundsVolume = null;
			ControllerSoundsLabel = null;
			ControllerSoundsVolume = null;

			if (d == null)
				{ Log2.Error ("No window"); return false; }

			bool z = true;
			
			// Background is created hidden, as in portrait phone.
			BackgroundPanel = d.GetFirstGroup().AddControl ("Bg", Control.ControlKind.Text2, "Back1", "", 10, 10, 55, 45);
			if (BackgroundPanel != null) { BackgroundPanel.SetFont ("Main"); BackgroundPanel.SetColour (1, 1, 1, 0.7f); BackgroundPanel.SetScale (1,1); BackgroundPanel.SetAlignment (HorizontalAlignment.Center); BackgroundPanel.Hide();}
			else z = false;
			
			// Rows are 50 high at 90, 155, 220 and 285 (65 apart), so the last row ends at 335
			// within the 425-high window.
			CardSoundsLabel = d.GetFirstGroup().AddControl ("CardSoundsText", Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Card Sounds", 10, 90, 205, 50);
			if (CardSoundsLabel != null) { CardSoundsLabel.SetEnabled(true); CardSoundsLabel.SetFont ("Main"); CardSoundsLabel.SetColour (1, 1, 1, 0.7f); CardSoundsLabel.SetScale (0.9f,0.9f); CardSoundsLabel.SetAlignment (HorizontalAlignment.Right); CardSoundsLabel.SetTextKey("General_CardSoundsText");}
			else z = false;

			// Label 10 + 205 ends at 215, and the slider spans 225 to 610.
			CardSoundsVolume = d.GetFirstGroup().AddSlider ("CardSoundsVol", "MWIN_TEXBUT_DEFAULT", " ", 225, 90, 385, 50);
			if (CardSoundsVolume != null) { CardSoundsVolume.SetEnabled(true); CardSoundsVolume.SetFont ("Main"); CardSoundsVolume.SetColour (1, 1, 1, 0.7f); CardSoundsVolume.SetScale (0.9f,0.9f); CardSoundsVolume.SetAlignment (HorizontalAlignment.Center);}
			else z = false;

			EndGameMusicLabel = d.GetFirstGroup().AddControl ("EndGameMusicText", Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "End Game Music", 10, 285, 205, 50);
			if (EndGameMusicLabel != null) { EndGameMusicLabel.SetEnabled(true); EndGameMusicLabel.SetFont ("Main"); EndGameMusicLabel.SetColour (1, 1, 1, 0.7f); EndGameMusicLabel.SetScale (0.9f,0.9f); EndGameMusicLabel.SetAlignment (HorizontalAlignment.Right); EndGameMusicLabel.SetTextKey("General_EndGameMusic");}
			else z = false;

			EndGameMusicVolume = d.GetFirstGroup().AddSlider ("EndGameMusicVol", "MWIN_TEXBUT_DEFAULT", " ", 225, 285, 385, 50);
			if (EndGameMusicVolume != null) { EndGameMusicVolume.SetEnabled(true); EndGameMusicVolume.SetFont ("Main"); EndGameMusicVolume.SetColour (1, 1, 1, 0.7f); EndGameMusicVolume.SetScale (0.9f,0.9f); EndGameMusicVolume.SetAlignment (HorizontalAlignment.Center); }
			else z = false;

			// Awards label and slider use scale 1, while card and end-game controls use 0.9 in
			// this layout.
			AwardsSoundsLabel = d.GetFirstGroup().AddControl ("AwardsSoundsText", Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Awards Sounds", 10, 220, 205, 50);
			if (AwardsSoundsLabel != null) { AwardsSoundsLabel.SetEnabled(true); AwardsSoundsLabel.SetFont ("Main"); AwardsSoundsLabel.SetColour (1, 1, 1, 0.7f); AwardsSoundsLabel.SetScale (1, 1); AwardsSoundsLabel.SetAlignment (HorizontalAlignment.Right); AwardsSoundsLabel.SetTextKey("Sounds_AwardsSounds");}
			else z = false;

			AwardsSoundsVolume = d.GetFirstGroup().AddSlider ("AwardsSoundsVol", "MWIN_TEXBUT_DEFAULT", " ", 225, 220, 385, 50);
			if (AwardsSoundsVolume != null) { AwardsSoundsVolume.SetEnabled(true); AwardsSoundsVolume.SetFont ("Main"); AwardsSoundsVolume.SetColour (1, 1, 1, 0.7f); AwardsSoundsVolume.SetScale (1,1); AwardsSoundsVolume.SetAlignment (HorizontalAlignment.Center); }
			else z = false;

			MenuSoundsLabel = d.GetFirstGroup().AddControl ("MenuSoundsText", Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Menu Sounds", 10, 155, 205, 50);
			if (MenuSoundsLabel != null) { MenuSoundsLabel.SetEnabled(true); MenuSoundsLabel.SetFont ("Main"); MenuSoundsLabel.SetColour (1, 1, 1, 0.7f); MenuSoundsLabel.SetScale (1,1); MenuSoundsLabel.SetAlignment (HorizontalAlignment.Right); MenuSoundsLabel.SetTextKey("Sounds_MenuSounds"); }
			else z = false;

			MenuSoundsVolume = d.GetFirstGroup().AddSlider ("MenuSoundsVol", "MWIN_TEXBUT_DEFAULT", "", 225, 155, 385, 50);
			if (MenuSoundsVolume != null) { MenuSoundsVolume.SetEnabled(true); MenuSoundsVolume.SetFont ("Main"); MenuSoundsVolume.SetColour (1, 1, 1, 0.7f); MenuSoundsVolume.SetScale (1,1); MenuSoundsVolume.SetAlignment (HorizontalAlignment.Center); }
			else z = false;

			// The hidden controller row sits at the top right with no text key, as in the other
			// phone layout.
			ControllerSoundsLabel = d.GetFirstGroup().AddControl ("ControllerSoundsText", Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Controller Sounds", 255, 0, 145, 50);
			if (ControllerSoundsLabel != null) { ControllerSoundsLabel.SetEnabled(true); ControllerSoundsLabel.SetFont ("Main"); ControllerSoundsLabel.SetColour (1, 1, 1, 0.7f); ControllerSoundsLabel.SetScale (1,1); ControllerSoundsLabel.SetAlignment (HorizontalAlignment.Right); ControllerSoundsLabel.Hide();}
			else z = false;

			ControllerSoundsVolume = d.GetFirstGroup().AddSlider ("ControllerSoundsVol", "MWIN_TEXBUT_DEFAULT", "", 400, 0, 225, 50);
			if (ControllerSoundsVolume != null) { ControllerSoundsVolume.SetEnabled(true); ControllerSoundsVolume.SetFont ("Main"); ControllerSoundsVolume.SetColour (1, 1, 1, 0.7f); ControllerSoundsVolume.SetScale (1,1); ControllerSoundsVolume.SetAlignment (HorizontalAlignment.Center); ControllerSoundsVolume.Hide();}
			else z = false;

			// Any missing control, including the hidden ones, makes this return false.
			if (!z){ Log2.Error ("Could not add button(s) to window"); return false; }

			return true;
		}

		//========================================================================================
		//========================================================================================

		public Window CreateTabletPortraitWindow (WindowGroup d)
		{
			MainWindow = null;
			Window.WindowOptions D = new Window.WindowOptions();
			{
				D.Placement = Window.WindowPlacement.Default;
				D.X = 0f;
				// Same origin and 640 by 480 size as desktop; there is no title bar, so there is
				// no "Back" button either.
				D.Y = 0f;
				D.Width = 640f;				// Win Width				
				D.Height = 480f;				// Win Height				
				D.DragMode = Window.DragMode.None;				// Type
				D.HasTitleBar = false;
				D.HasExtraButton = false;
				D.HasHideButton = false;

				D.BackgroundTexture = "MWIN_TEXBUT_NONE";
				D.ExtraTexture = null;
				D.HideButtonText = null;
				D.Colour = null;
				D.TitleKey = null;
				D.ExtraButtonToken = null;

				D.BorderTexture = "MWIN_TEXBUT_NONE";
				D.Font = "MWIN_FONT_DEFAULT";
				D.Title = null;

				D.HideTexture = null;
				D.ExtraButtonText = null;
				D.HideButtonToken = null;
			}

			// Group layout set to TabletPortrait before the window is added.
			d.SetLayout (AppGame.Layout.TabletPortrait);

			MainWindow = d.AddWindow ("MainWin", D);
			if (MainWindow == null) { Log2.Error ("Could not add window"); return null; }

			// Opaque and left-aligned, like the desktop window.
			MainWindow.SetColour (1, 1, 1, 1);
			MainWindow.SetScale (1, 1);
			MainWindow.SetAlignment (HorizontalAlignment.Left);
			MainWindow.SetScrollRange (0, 0);

			if (!this.AddTabletPortraitControls (MainWindow)) Log2.Error ("Could not add buttons to window");
			MainWindow.SetPopupMenu(this);

			return MainWindow;
		}
		/// <summary>
		/// Adds the tablet-portrait rows over a visible background panel. As in the phone layouts,
		/// the controller row is created and then hidden.
		/// </summary>
		public bool AddTabletPortraitControls (Window d)
		{
			// Fields are cleared before anything else, for the same stale-reference reason as the
			// other layouts.
			BackgroundPanel = null;
			CardSoundsLabel = null;
			CardSoundsVolume = null;
			EndGameMusicLabel = null;
			EndGameMusicVolume = null;
			AwardsSoundsLabel = null;
			AwardsSoundsVolume = null;
			MenuSoundsLabel = null;
			MenuSoundsVolume = null;
			ControllerSoundsLabel = null;
			ControllerSoundsVolume = null;

			if (d == null)
				{ Log2.Error ("No window"); return false; }

			bool z = true;

			// The panel spans 25 to 615 across and 150 to 330 down, enclosing rows from 165 down
			// to end game at 285 + 30 = 315.
			BackgroundPanel = d.GetFirstGroup().AddControl ("Bg", Control.ControlKind.Text2, "Back1", "", 25, 150, 590, 180);
			if (BackgroundPanel != null) { BackgroundPanel.SetFont ("Main"); BackgroundPanel.SetColour (1, 1, 1, 0.7f); BackgroundPanel.SetScale (1,1); BackgroundPanel.SetAlignment (HorizontalAlignment.Center); }
			else z = false;
			
			// Rows are 30 high and 40 apart: card 165, menu 205, awards 245, end game 285.
			CardSoundsLabel = d.GetFirstGroup().AddControl ("CardSoundsText", Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Card Sounds", 30, 165, 210, 30);
			if (CardSoundsLabel != null) { CardSoundsLabel.SetEnabled(true); CardSoundsLabel.SetFont ("Main"); CardSoundsLabel.SetColour (1, 1, 1, 0.7f); CardSoundsLabel.SetScale (1,1); CardSoundsLabel.SetAlignment (HorizontalAlignment.Right); CardSoundsLabel.SetTextKey("General_CardSoundsText");}
			else z = false;

			// Label 30 + 210 ends at 240, and the slider spans 245 to 595, inside the panel's
			// right edge at 615.
			CardSoundsVolume = d.GetFirstGroup().AddSlider ("CardSoundsVol", "MWIN_TEXBUT_DEFAULT", " ", 245, 165, 350, 30);
			if (CardSoundsVolume != null) { CardSoundsVolume.SetEnabled(true); CardSoundsVolume.SetFont ("Main"); CardSoundsVolume.SetColour (1, 1, 1, 0.7f); CardSoundsVolume.SetScale (1,1); CardSoundsVolume.SetAlignment (HorizontalAlignment.Center);}
			else z = false;

			EndGameMusicLabel = d.GetFirstGroup().AddControl ("EndGameMusicText", Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "End Game Music", 30, 285, 210, 30);
			if (EndGameMusicLabel != null) { EndGameMusicLabel.SetEnabled(true); EndGameMusicLabel.SetFont ("Main"); EndGameMusicLabel.SetColour (1, 1, 1, 0.7f); EndGameMusicLabel.SetScale (1,1); EndGameMusicLabel.SetAlignment (HorizontalAlignment.Right); EndGameMusicLabel.SetTextKey("General_EndGameMusic");}
			else z = false;

			EndGameMusicVolume = d.GetFirstGroup().AddSlider ("EndGameMusicVol", "MWIN_TEXBUT_DEFAULT", " ", 245, 285, 350, 30);
			if (EndGameMusicVolume != null) { EndGameMusicVolume.SetEnabled(true); EndGameMusicVolume.SetFont ("Main"); EndGameMusicVolume.SetColour (1, 1, 1, 0.7f); EndGameMusicVolume.SetScale (1,1); EndGameMusicVolume.SetAlignment (HorizontalAlignment.Center); }
			else z = false;

			AwardsSoundsLabel = d.GetFirstGroup().AddControl ("AwardsSoundsText", Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Awards Sounds", 30, 245, 210, 30);
			if (AwardsSoundsLabel != null) { AwardsSoundsLabel.SetEnabled(true); AwardsSoundsLabel.SetFont ("Main"); AwardsSoundsLabel.SetColour (1, 1, 1, 0.7f); AwardsSoundsLabel.SetScale (1, 1); AwardsSoundsLabel.SetAlignment (HorizontalAlignment.Right); AwardsSoundsLabel.SetTextKey("Sounds_AwardsSounds");}
			else z = false;

			AwardsSoundsVolume = d.GetFirstGroup().AddSlider ("AwardsSoundsVol", "MWIN_TEXBUT_DEFAULT", " ", 245, 245, 350, 30);
			if (AwardsSoundsVolume != null) { AwardsSoundsVolume.SetEnabled(true); AwardsSoundsVolume.SetFont ("Main"); AwardsSoundsVolume.SetColour (1, 1, 1, 0.7f); AwardsSoundsVolume.SetScale (1,1); AwardsSoundsVolume.SetAlignment (HorizontalAlignment.Center); }
			else z = false;

			MenuSoundsLabel = d.GetFirstGroup().AddControl ("MenuSoundsText", Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Menu Sounds", 30, 205, 210, 30);
			if (MenuSoundsLabel != null) { MenuSoundsLabel.SetEnabled(true); MenuSoundsLabel.SetFont ("Main"); MenuSoundsLabel.SetColour (1, 1, 1, 0.7f); MenuSoundsLabel.SetScale (1,1); MenuSoundsLabel.SetAlignment (HorizontalAlignment.Right); MenuSoundsLabel.SetTextKey("Sounds_MenuSounds"); }
			else z = false;

			MenuSoundsVolume = d.GetFirstGroup().AddSlider ("MenuSoundsVol", "MWIN_TEXBUT_DEFAULT", "", 245, 205, 350, 30);
			if (MenuSoundsVolume != null) { MenuSoundsVolume.SetEnabled(true); MenuSoundsVolume.SetFont ("Main"); MenuSoundsVolume.SetColour (1, 1, 1, 0.7f); MenuSoundsVolume.SetScale (1,1); MenuSoundsVolume.SetAlignment (HorizontalAlignment.Center); }
			else z = false;

			// The hidden controller row is placed at the top, outside the panel, and has no text
			// key.
			ControllerSoundsLabel = d.GetFirstGroup().AddControl ("ControllerSoundsText", Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Controller Sounds", 260, 10, 145, 30);
			if (ControllerSoundsLabel != null) { ControllerSoundsLabel.SetEnabled(true); ControllerSoundsLabel.SetFont ("Main"); ControllerSoundsLabel.SetColour (1, 1, 1, 0.7f); ControllerSoundsLabel.SetScale (1,1); ControllerSoundsLabel.SetAlignment (HorizontalAlignment.Right); ControllerSoundsLabel.Hide();}
			else z = false;

			ControllerSoundsVolume = d.GetFirstGroup().AddSlider ("ControllerSoundsVol", "MWIN_TEXBUT_DEFAULT", "", 405, 10, 225, 30);
			if (ControllerSoundsVolume != null) { ControllerSoundsVolume.SetEnabled(true); ControllerSoundsVolume.SetFont ("Main"); ControllerSoundsVolume.SetColour (1, 1, 1, 0.7f); ControllerSoundsVolume.SetScale (1,1); ControllerSoundsVolume.SetAlignment (HorizontalAlignment.Center); ControllerSoundsVolume.Hide();}
			else z = false;

			// Reports failure if any of the eleven controls could not be created.
			if (!z){ Log2.Error ("Could not add button(s) to window"); return false; }

			return true;
		}

		//========================================================================================
		//========================================================================================

		public Window CreateTabletLandscapeWindow (WindowGroup d)
		{
			// Cleared first, so a failed AddWindow leaves MainWindow null.
			MainWindow = null;

			Window.WindowOptions D = new Window.WindowOptions();
			{
				D.Placement = Window.WindowPlacement.Default;
				D.X = 0f;
				D.Y = 0f;
				D.Width = 640f;				// Win Width				
				D.Height = 480f;				// Win Height				
				D.DragMode = Window.DragMode.None;				// Type
				D.HasTitleBar = false;
				D.HasExtraButton = false;
				D.HasHideButton = false;

				D.BackgroundTexture = "MWIN_TEXBUT_NONE";
				D.ExtraTexture = null;
				D.HideButtonText = null;
				D.Colour = null;
				D.TitleKey = null;
				D.ExtraButtonToken = null;

				D.BorderTexture = "MWIN_TEXBUT_NONE";
				D.Font = "MWIN_FONT_DEFAULT";
				D.Title = null;

				D.HideTexture = null;
				D.ExtraButtonText = null;
				D.HideButtonToken = null;
			}
			// Group layout set to TabletLandscape before the window is added.
			d.SetLayout (AppGame.Layout.TabletLandscape);

			MainWindow = d.AddWindow ("MainWin", D);
			if (MainWindow == null) { Log2.Error ("Could not add window"); return null; }

			// Opaque and left-aligned, matching the other borderless windows.
			MainWindow.SetColour (1, 1, 1, 1);
			MainWindow.SetScale (1, 1);
			MainWindow.SetAlignment (HorizontalAlignment.Left);
			MainWindow.SetScrollRange (0, 0);

			if (!this.AddTabletLandscapeControls (MainWindow)) Log2.Error ("Could not add buttons to window");
			MainWindow.SetPopupMenu(this);

			return MainWindow;
		}
		/// <summary>
		/// Adds the tablet-landscape rows over a visible background, with the controller row hidden
		/// at the top as in tablet portrait.
		/// </summary>
		public bool AddTabletLandscapeControls (Window d)
		{
			// Cleared before the null check so no stale controls survive.
			BackgroundPanel = null;
			CardSoundsLabel = null;
			CardSoundsVolume = null;
			EndGameMusicLabel = null;
			EndGameMusicVolume = null;
			AwardsSoundsLabel = null;
			AwardsSoundsVolume = null;
			MenuSoundsLabel = null;
			MenuSoundsVolume = null;
			ControllerSoundsLabel = null;
			ControllerSoundsVolume = null;

			if (d == null)
				{ Log2.Error ("No window"); return false; }

			bool z = true;

			// The panel spans 90 to 550 across and 135 to 345 down, enclosing end game at 295 + 35
			// = 330.
			BackgroundPanel = d.GetFirstGroup().AddControl ("Bg", Control.ControlKind.Text2, "Back1", "", 90, 135, 460, 210);
			if (BackgroundPanel != null) { BackgroundPanel.SetFont ("Main"); BackgroundPanel.SetColour (1, 1, 1, 0.7f); BackgroundPanel.SetScale (1,1); BackgroundPanel.SetAlignment (HorizontalAlignment.Center); }
			else z = false;
			
			// Rows are 35 high at 150, 195, 245 and 295, so the gaps are 45, 50 and 50 rather than
			// even.
			CardSoundsLabel = d.GetFirstGroup().AddControl ("CardSoundsText", Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Card Sounds", 100, 150, 175, 35);
			if (CardSoundsLabel != null) { CardSoundsLabel.SetEnabled(true); CardSoundsLabel.SetFont ("Main"); CardSoundsLabel.SetColour (1, 1, 1, 0.7f); CardSoundsLabel.SetScale (1,1); CardSoundsLabel.SetAlignment (HorizontalAlignment.Right); CardSoundsLabel.SetTextKey("General_CardSoundsText");}
			else z = false;

			// Label 100 + 175 ends at 275, and the slider spans 280 to 525, inside the panel's
			// right edge at 550.
			CardSoundsVolume = d.GetFirstGroup().AddSlider ("CardSoundsVol", "MWIN_TEXBUT_DEFAULT", " ", 280, 150, 245, 35);
			if (CardSoundsVolume != null) { CardSoundsVolume.SetEnabled(true); CardSoundsVolume.SetFont ("Main"); CardSoundsVolume.SetColour (1, 1, 1, 0.7f); CardSoundsVolume.SetScale (1,1); CardSoundsVolume.SetAlignment (HorizontalAlignment.Center);}
			else z = false;

			EndGameMusicLabel = d.GetFirstGroup().AddControl ("EndGameMusicText", Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "End Game Music", 100, 295, 175, 35);
			if (EndGameMusicLabel != null) { EndGameMusicLabel.SetEnabled(true); EndGameMusicLabel.SetFont ("Main"); EndGameMusicLabel.SetColour (1, 1, 1, 0.7f); EndGameMusicLabel.SetScale (1,1); EndGameMusicLabel.SetAlignment (HorizontalAlignment.Right); EndGameMusicLabel.SetTextKey("General_EndGameMusic");}
			else z = false;

			EndGameMusicVolume = d.GetFirstGroup().AddSlider ("EndGameMusicVol", "MWIN_TEXBUT_DEFAULT", " ", 280, 295, 245, 35);
			if (EndGameMusicVolume != null) { EndGameMusicVolume.SetEnabled(true); EndGameMusicVolume.SetFont ("Main"); EndGameMusicVolume.SetColour (1, 1, 1, 0.7f); EndGameMusicVolume.SetScale (1,1); EndGameMusicVolume.SetAlignment (HorizontalAlignment.Center); }
			else z = false;

			AwardsSoundsLabel = d.GetFirstGroup().AddControl ("AwardsSoundsText", Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Awards Sounds", 100, 245, 175, 35);
			if (AwardsSoundsLabel != null) { AwardsSoundsLabel.SetEnabled(true); AwardsSoundsLabel.SetFont ("Main"); AwardsSoundsLabel.SetColour (1, 1, 1, 0.7f); AwardsSoundsLabel.SetScale (1, 1); AwardsSoundsLabel.SetAlignment (HorizontalAlignment.Right); AwardsSoundsLabel.SetTextKey("Sounds_AwardsSounds");}
			else z = false;

			AwardsSoundsVolume = d.GetFirstGroup().AddSlider ("AwardsSoundsVol", "MWIN_TEXBUT_DEFAULT", " ", 280, 245, 245, 35);
			if (AwardsSoundsVolume != null) { AwardsSoundsVolume.SetEnabled(true); AwardsSoundsVolume.SetFont ("Main"); AwardsSoundsVolume.SetColour (1, 1, 1, 0.7f); AwardsSoundsVolume.SetScale (1,1); AwardsSoundsVolume.SetAlignment (HorizontalAlignment.Center); }
			else z = false;

			MenuSoundsLabel = d.GetFirstGroup().AddControl ("MenuSoundsText", Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Menu Sounds", 100, 195, 175, 35);
			if (MenuSoundsLabel != null) { MenuSoundsLabel.SetEnabled(true); MenuSoundsLabel.SetFont ("Main"); MenuSoundsLabel.SetColour (1, 1, 1, 0.7f); MenuSoundsLabel.SetScale (1,1); MenuSoundsLabel.SetAlignment (HorizontalAlignment.Right); MenuSoundsLabel.SetTextKey("Sounds_MenuSounds"); }
			else z = false;

			MenuSoundsVolume = d.GetFirstGroup().AddSlider ("MenuSoundsVol", "MWIN_TEXBUT_DEFAULT", "", 280, 195, 245, 35);
			if (MenuSoundsVolume != null) { MenuSoundsVolume.SetEnabled(true); MenuSoundsVolume.SetFont ("Main"); MenuSoundsVolume.SetColour (1, 1, 1, 0.7f); MenuSoundsVolume.SetScale (1,1); MenuSoundsVolume.SetAlignment (HorizontalAlignment.Center); }
			else z = false;

			// The hidden controller row at the top has no text key, as in the other non-desktop
			// layouts.
			ControllerSoundsLabel = d.GetFirstGroup().AddControl ("ControllerSoundsText", Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Controller Sounds", 260, 10, 145, 35);
			if (ControllerSoundsLabel != null) { ControllerSoundsLabel.SetEnabled(true); ControllerSoundsLabel.SetFont ("Main"); ControllerSoundsLabel.SetColour (1, 1, 1, 0.7f); ControllerSoundsLabel.SetScale (1,1); ControllerSoundsLabel.SetAlignment (HorizontalAlignment.Right); ControllerSoundsLabel.Hide();}
			else z = false;

			ControllerSoundsVolume = d.GetFirstGroup().AddSlider ("ControllerSoundsVol", "MWIN_TEXBUT_DEFAULT", "", 405, 10, 225, 35);
			if (ControllerSoundsVolume != null) { ControllerSoundsVolume.SetEnabled(true); ControllerSoundsVolume.SetFont ("Main"); ControllerSoundsVolume.SetColour (1, 1, 1, 0.7f); ControllerSoundsVolume.SetScale (1,1); ControllerSoundsVolume.SetAlignment (HorizontalAlignment.Center); ControllerSoundsVolume.Hide();}
			else z = false;

			// The result is false if any control, hidden or visible, could not be created.
			if (!z){ Log2.Error ("Could not add button(s) to window"); return false; }

			return true;
		}

		//========================================================================================
		//========================================================================================

		public override void Initialize ()
		{
			// The collection is cleared along with the controls, so after this the screen looks
			// unbuilt until Bind runs again.
			SoundsCollection = null;

			MainWindow = null;
			BackgroundPanel = null;
			CardSoundsLabel = null;
			CardSoundsVolume = null;
			EndGameMusicLabel = null;
			EndGameMusicVolume = null;
			AwardsSoundsLabel = null;
			AwardsSoundsVolume = null;
			MenuSoundsLabel = null;
			MenuSoundsVolume = null;
			ControllerSoundsLabel = null;
			ControllerSoundsVolume = null;
		}
	}
}
