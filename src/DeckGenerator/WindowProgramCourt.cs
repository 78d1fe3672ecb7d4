/*
 * Builds two settings panels for a deck generator: CourtsWindow for court cards and PipsWindow for
 * pips. Each class is a screen element that can attach to a screen host and to a message window
 * manager. Binding to a manager runs Bind, then Create…Collection, then CreateMainWindow, then
 * AddButtons. That chain adds a named window collection to a desktop, places a fixed 640 by 480
 * window in it, and fills the window with labels, input fields, lists and sliders. References to
 * these are kept in public fields. The update and event overrides do no work, and Dispatch returns
 * false for every control and event.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

using App;

namespace DeckGenerator
{
	/// <summary>
	/// Screen element for the court-card settings panel; it holds references to the collection,
	/// window and controls it creates so that they can be reached after AddButtons has run.
	/// </summary>
	public class CourtsWindow : Core.ScreenElement
	{
		/// <summary>
		/// Cached Host of the attached screen; it stays null until SetController runs, or until a
		/// constructor finds Screen already set.
		/// </summary>
		public AppGame Screen7;

		/// <summary>
		/// Set only when CreateCourtCollection succeeds, and cleared at the start of every attempt,
		/// so after a failed attempt it is null.
		/// </summary>
		public Core.WindowGroup CourtCollection;
		/// <summary>
		/// Window created by CreateMainWindow; null if AddWindow failed or if no window has been
		/// built yet.
		/// </summary>
		public Core.Window MainWindow;

		/// <summary>
		/// These three are created as List controls with identical position and size arguments, so
		/// they occupy the same rectangle at 524, 80.
		/// </summary>
		public Core.Control JacksSystemButton;
		public Core.Control QueensSystemButton;
		public Core.Control KingsSystemButton;

		/// <summary>
		/// Text2 labels drawn with no texture; they are right-aligned so the text ends near the
		/// input fields that start at 132.2.
		/// </summary>
		public Core.Control KingsLabel;
		public Core.Control QueensLabel;
		public Core.Control JacksLabel;

		/// <summary>
		/// Input2 fields, centred, that share one rectangle 384 wide; it runs from 132.2 to 516.2,
		/// just left of the lists at 524.
		/// </summary>
		public Core.Control KingsField;
		public Core.Control QueensField;
		public Core.Control JacksField;

		/// <summary>
		/// Sliders in the left column at 133, each 182 wide, so the column ends at 315, before the
		/// pips column at 329.
		/// </summary>
		public Slider CourtWidth;
		public Slider CourtHeight;

		public Slider CourtX;
		public Slider CourtY;

		public Slider CourtAlpha;
		/// <summary>
		/// CourtMirror and CourtPipsField are Input2 controls, not sliders, and unlike the labels
		/// and sliders they get no text key.
		/// </summary>
		public Core.Control CourtMirror;
		public Core.Control CourtPipsField;

		public Slider CourtPipsX;
		public Slider CourtPipsY;
		public Slider CourtPipsWidth;

		public Slider CourtPipsHeight;

		/// <summary>
		/// The base constructor runs first, then Initialize nulls every control reference. With a
		/// host, SetController attaches it and fills Screen7. With a null host, Screen7 is set only
		/// if the base already left Screen non-null.
		/// </summary>
		public CourtsWindow(Core.MessageWindowManager manager, Core.ScreenHost host) : base(manager, host)
		{
			Screen7 = null;

			Initialize();

			if(host != null)
			{
				SetController(host);
			}

			if(Screen != null)
			{
				Screen7 = Screen.Host;
			}
		}

		/// <summary>
		/// Same sequence as the manager constructor but without a message window manager, so no
		/// controls exist until a later Bind with a manager.
		/// </summary>
		public CourtsWindow(Core.ScreenHost host) : base(host)
		{
			Screen7 = null;

			Initialize();

			if(host != null)
			{
				SetController(host);
			}

			if(Screen != null)
			{
				Screen7 = Screen.Host;
			}
		}

		/// <summary>
		/// Requires a non-null host whose GetScreen is non-null, because Screen.Host is read right
		/// after. Because this method is not an override, a call made through a Core.ScreenElement
		/// reference runs the base version and leaves Screen7 unchanged.
		/// </summary>
		public void SetController(Core.ScreenHost host)
		{
			Log2.Assert(host != null && host.GetScreen() != null, "");

			base.SetController(host);

			Screen = host.GetScreen();

			Screen7 = Screen.Host;
		}

		/// <summary>
		/// Attaches to the host first so that Screen and Screen7 are set before TryEnter receives
		/// this element under the given id; the result is whatever TryEnter returns.
		/// </summary>
		public bool Bind(Core.ScreenHost host, ScreenId id)
		{
			Log2.Assert(host != null, "");

			SetController(host);

			return host.TryEnter(id, this);
		}

		public override void ApplyData(object sender)
		{
		}

		public override void Update()
		{
		}

		public override void HandleEvent(Core.ScreenView view)
		{
		}

		/// <summary>
		/// Returns false for every control and event, whatever was passed in.
		/// </summary>
		public override bool Dispatch(Core.Control control, Core.Control.ControlEvent controlEvent)
		{
			return false;
		}

		/// <summary>
		/// Builds the panel on the manager's desktop. It returns false for a null manager or when
		/// the collection cannot be added. A failure inside CreateMainWindow still returns true,
		/// because only the collection result is checked.
		/// </summary>
		public override bool Bind(Core.MessageWindowManager mwinp)
		{
			if(mwinp == null)
			{
				Log2.Error("No mwinp");
				return false;
			}

			if(CreateCourtCollection(mwinp, mwinp.GetDesktop()) == null)
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// The desk argument takes precedence; the manager's desktop is the fallback. On success,
		/// CourtCollection and the return value are the same collection, named "DeckGenCourts".
		/// </summary>
		public Core.WindowGroup CreateCourtCollection(Core.MessageWindowManager mwinp, Core.CollectionManager desk)
		{
			// Cleared before any early return so that a failed call never leaves an older
			// collection in the field.
			CourtCollection = null;

			if(mwinp == null)
			{
				Log2.Error("No mwinp");
				return null;
			}

			Core.CollectionManager xdesk;
			// With a non-null desk the manager's desktop is never queried; only the fallback path
			// can fail for a missing desktop.
			if(desk != null)
			{
				// Use the desktop passed in
				xdesk = desk;
			}
			else
			{
				// Use the default desktop since we were passed a NULL desktop
				xdesk = mwinp.GetDesktop();
				if(xdesk == null)
				{
					Log2.Error("Could not get default desktop");
					return null;
				}
			}

			// Create a windows collection
			Core.WindowGroup collection = xdesk.AddCollection("DeckGenCourts");
			// A null result from AddCollection ends the call with null, and CourtCollection stays
			// null.
			if(collection != null)
			{
				Boolean added = false;
				// The manager's layout is applied here, but CreateMainWindow then sets the
				// collection to Desktop, so Desktop is the layout left in place.
				collection.SetLayout(mwinp.GetLayout());

				// Whichever layout is active, exactly one main window is created: the Desktop
				// branch sets added, which skips the second call, and any other layout takes the
				// second call.
				if(mwinp.GetLayout() == AppGame.Layout.Desktop)
				{
					CreateMainWindow(collection);
					added = true;
				}

				if(!added)
				{
					CreateMainWindow(collection);
					added = true;
				}
			}
			else
			{
				Log2.Error("Could not create collection 'DeckGenCourts'");
				return null;
			}

			// Stored even when CreateMainWindow returned null, so a collection without a window
			// can be returned and stored.
			CourtCollection = collection;
			return collection;
		}

		/// <summary>
		/// Fills an existing window through AddButtons, exactly once for any layout. It returns
		/// true whenever windowMain is non-null, whatever AddButtons reports, and it replaces every
		/// control reference held by this instance.
		/// </summary>
		public bool ArrangeWindow(AppGame.Layout layout, Core.Window windowMain)
		{
			if(windowMain == null)
			{
				Log2.ReportDoesNotExist(null);
				return false;
			}

			Boolean added = false;

			if(layout == AppGame.Layout.Desktop)
			{
				AddButtons(windowMain);
				added = true;
			}

			if(!added)
			{
				AddButtons(windowMain);
				added = true;
			}

			return added;
		}

		/// <summary>
		/// Needs a non-null col. The window is named "MainWin", sits at 0, 0 at 640 by 480, has no
		/// title bar, hide or extra button, and cannot be dragged.
		/// </summary>
		public Core.Window CreateMainWindow(Core.WindowGroup col)
		{
			MainWindow = null;

			// Both texture names are "MWIN_TEXBUT_NONE" and every optional title or button string
			// is null, so the window shows no frame text.
			Core.Window.WindowOptions defaults = new Core.Window.WindowOptions
			{
				Placement = Core.Window.WindowPlacement.Default,

				X = 0.0f,
				Y = 0.0f,
				Width = 640.0f,
				Height = 480.0f,

				DragMode = Core.Window.DragMode.None,
				HasTitleBar = false,
				HasHideButton = false,
				HasExtraButton = false,
				BackgroundTexture = "MWIN_TEXBUT_NONE",

				TitleKey = null,
				HideButtonText = null,

				BorderTexture = "MWIN_TEXBUT_NONE",
				Font = "MWIN_FONT_DEFAULT",
				HideTexture = null,
				ExtraTexture = null,
				Title = null,
				ExtraButtonText = null,
				HideButtonToken = null,
				ExtraButtonToken = null
			};

			// Create our window
			col.SetLayout(AppGame.Layout.Desktop);
			// The options struct is passed with the in modifier, so AddWindow reads it without
			// receiving a copy it can change. On a null result, MainWindow stays null and no
			// controls are added.
			MainWindow = col.AddWindow("MainWin", in defaults);
			if(MainWindow == null)
			{
				Log2.Error("Could not add window");
				return null;
			}

			// The window colour is full white with alpha 1.0, while every control below uses alpha
			// 0.7.
			MainWindow.SetColour(1.0f, 1.0f, 1.0f, 1.0f);
			MainWindow.SetScale(1.0f, 1.0f);
			MainWindow.SetAlignment(TextRenderer.HorizontalAlignment.Left);

			// A zero scroll range on both axes, with every control positioned inside the fixed 640
			// by 480 area.
			MainWindow.SetScrollRange(0.0f, 0.0f);

			// Failure to add controls is logged but not fatal: the window is still returned, and
			// any controls that were created stay in place.
			if(!AddButtons(MainWindow))
			{
				Log2.Error("Could not add buttons to window");
			}

			// The popup menu is registered only after the controls exist, and only on the path
			// where the window was created.
			MainWindow.SetPopupMenu(this);

			return MainWindow;
		}

		/// <summary>
		/// Creates the full control set on the window's first group, one control at a time. It
		/// returns true only if every control was created.
		/// </summary>
		public bool AddButtons(Core.Window win)
		{
			// Every reference is nulled first. A field that stays null after this call therefore
			// marks a control that failed to be created now, not one from an earlier call.
			JacksSystemButton = null;
			QueensSystemButton = null;
			KingsSystemButton = null;
			KingsLabel = null;
			QueensLabel = null;
			JacksLabel = null;
			KingsField = null;
			QueensField = null;
			JacksField = null;
			CourtWidth = null;
			CourtHeight = null;
			CourtX = null;
			CourtY = null;
			CourtAlpha = null;
			CourtMirror = null;
			CourtPipsField = null;
			CourtPipsX = null;
			CourtPipsY = null;
			CourtPipsWidth = null;
			CourtPipsHeight = null;

			// With a null window the call returns false and leaves every control field null.
			if(win == null)
			{
				Log2.Error("No window");
				return false;
			}

			// Turns false on the first failed control but never stops the loop, so later controls
			// are still attempted; for example, if only QueensLabel fails, the other nineteen are
			// still created and the method returns false.
			Boolean addedAll = true;

			//the actual Menu

			JacksSystemButton = win.GetFirstGroup().AddControl("SysJacks", Core.Control.ControlKind.List, "MWIN_TEXBUT_DEFAULT", "", 524, 80, 109, 355);
			// Each successful control gets the "Main" font, white at alpha 0.7 and unit scale; a
			// null result only clears addedAll.
			if(JacksSystemButton != null)
			{
				JacksSystemButton.SetFont("Main");
				JacksSystemButton.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				JacksSystemButton.SetScale(1.0f, 1.0f);
				JacksSystemButton.SetAlignment(TextRenderer.HorizontalAlignment.Left);				
			}
			else
			{
				addedAll = false;
			}

			// Same List kind, texture and rectangle as the Jacks list, so the three lists overlap
			// in one spot.
			QueensSystemButton = win.GetFirstGroup().AddControl("SysQueens", Core.Control.ControlKind.List, "MWIN_TEXBUT_DEFAULT", "", 524, 80, 109, 355);
			if(QueensSystemButton != null)
			{
				QueensSystemButton.SetFont("Main");
				QueensSystemButton.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				QueensSystemButton.SetScale(1.0f, 1.0f);
				QueensSystemButton.SetAlignment(TextRenderer.HorizontalAlignment.Left);
			}
			else
			{
				addedAll = false;
			}

			KingsSystemButton = win.GetFirstGroup().AddControl("SysKings", Core.Control.ControlKind.List, "MWIN_TEXBUT_DEFAULT", "", 524, 80, 109, 355);
			if(KingsSystemButton != null)
			{
				KingsSystemButton.SetFont("Main");
				KingsSystemButton.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				KingsSystemButton.SetScale(1.0f, 1.0f);
				KingsSystemButton.SetAlignment(TextRenderer.HorizontalAlignment.Left);
			}
			else
			{
				addedAll = false;
			}

			// "Kings" is the initial text, and the text key "DeckGen_KingsText" is set after it.
			// Labels at 15.2 with width 114 end at 129.2, which leaves 3 units before the fields
			// at 132.2.
			KingsLabel = win.GetFirstGroup().AddControl("KingsText", Core.Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Kings", 15.2f, 76.87f, 114f, 19);
			if(KingsLabel != null)
			{
				KingsLabel.SetFont("Main");
				KingsLabel.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				KingsLabel.SetScale(1.0f, 1.0f);
				KingsLabel.SetAlignment(TextRenderer.HorizontalAlignment.Right);
				KingsLabel.SetTextKey("DeckGen_KingsText");
			}
			else
			{
				addedAll = false;
			}

			QueensLabel = win.GetFirstGroup().AddControl("QueensText", Core.Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Queens", 15.2f, 76.87f, 114f, 19);
			if(QueensLabel != null)
			{
				QueensLabel.SetFont("Main");
				QueensLabel.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				QueensLabel.SetScale(1.0f, 1.0f);
				QueensLabel.SetAlignment(TextRenderer.HorizontalAlignment.Right);
				QueensLabel.SetTextKey("DeckGen_QueensText");
			}
			else
			{
				addedAll = false;
			}

			JacksLabel = win.GetFirstGroup().AddControl("JacksText", Core.Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Jacks", 15.2f, 76.87f, 114f, 19);
			if(JacksLabel != null)
			{
				JacksLabel.SetFont("Main");
				JacksLabel.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				JacksLabel.SetScale(1.0f, 1.0f);
				JacksLabel.SetAlignment(TextRenderer.HorizontalAlignment.Right);
				JacksLabel.SetTextKey("DeckGen_JacksText");
			}
			else
			{
				addedAll = false;
			}

			// Fields sit 3 units lower than the labels, at 79.87 against 76.87, and all three use
			// the same rectangle.
			KingsField = win.GetFirstGroup().AddControl("Kings", Core.Control.ControlKind.Input2, "MWIN_TEXBUT_DEFAULT", "", 132.2f, 79.87f, 384f, 19);
			if(KingsField != null)
			{
				KingsField.SetFont("Main");
				KingsField.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				KingsField.SetScale(1.0f, 1.0f);
				KingsField.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
			{
				addedAll = false;
			}

			QueensField = win.GetFirstGroup().AddControl("Queens", Core.Control.ControlKind.Input2, "MWIN_TEXBUT_DEFAULT", "", 132.2f, 79.87f, 384f, 19);
			if(QueensField != null)
			{
				QueensField.SetFont("Main");
				QueensField.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				QueensField.SetScale(1.0f, 1.0f);
				QueensField.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
			{
				addedAll = false;
			}

			JacksField = win.GetFirstGroup().AddControl("Jacks", Core.Control.ControlKind.Input2, "MWIN_TEXBUT_DEFAULT", "", 132.2f, 79.87f, 384f, 19);
			if(JacksField != null)
			{
				JacksField.SetFont("Main");
				JacksField.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				JacksField.SetScale(1.0f, 1.0f);
				JacksField.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
			{
				addedAll = false;
			}

			// SetPressed(true) is applied to every slider and to the Input2 controls from here on,
			// but not to the three lists or the three labels.
			CourtWidth = win.GetFirstGroup().AddSlider("CourtWidth", "MWIN_TEXBUT_DEFAULT", "Pictures Width", 133f, 114f, 182f, 20f);
			if(CourtWidth != null)
			{
				CourtWidth.SetPressed(true);
				CourtWidth.SetFont("Main");
				CourtWidth.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				CourtWidth.SetScale(1.0f, 1.0f);
				CourtWidth.SetAlignment(TextRenderer.HorizontalAlignment.Center);
				CourtWidth.SetTextKey("DeckGen_CourtWidth");
			}
			else
			{
				addedAll = false;
			}

			CourtHeight = win.GetFirstGroup().AddSlider("CourtHeight", "MWIN_TEXBUT_DEFAULT", "Pictures Height", 133f, 137f, 182f, 20f);
			if(CourtHeight != null)
			{
				CourtHeight.SetPressed(true);
				CourtHeight.SetFont("Main");
				CourtHeight.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				CourtHeight.SetScale(1.0f, 1.0f);
				CourtHeight.SetAlignment(TextRenderer.HorizontalAlignment.Center);
				CourtHeight.SetTextKey("DeckGen_CourtHeight");
			}
			else
			{
				addedAll = false;
			}

			// The second coordinate advances 114, 137, 160.33, 183.67, 207, about 23.3 per row,
			// giving five slider rows in the left column.
			CourtX = win.GetFirstGroup().AddSlider("CourtX", "MWIN_TEXBUT_DEFAULT", "Pictures X Pos", 133f, 160.33f, 182f, 20f);
			if(CourtX != null)
			{
				CourtX.SetPressed(true);
				CourtX.SetFont("Main");
				CourtX.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				CourtX.SetScale(1.0f, 1.0f);
				CourtX.SetAlignment(TextRenderer.HorizontalAlignment.Center);
				CourtX.SetTextKey("DeckGenCourts_CourtX");
			}
			else
			{
				addedAll = false;
			}

			CourtY = win.GetFirstGroup().AddSlider("CourtY", "MWIN_TEXBUT_DEFAULT", "Pictures Y Pos", 133f, 183.67f, 182f, 20f);
			if(CourtY != null)
			{
				CourtY.SetPressed(true);
				CourtY.SetFont("Main");
				CourtY.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				CourtY.SetScale(1.0f, 1.0f);
				CourtY.SetAlignment(TextRenderer.HorizontalAlignment.Center);
				CourtY.SetTextKey("DeckGenCourts_CourtY");
			}
			else
			{
				addedAll = false;
			}

			CourtAlpha = win.GetFirstGroup().AddSlider("CourtAlpha", "MWIN_TEXBUT_DEFAULT", "Extra Fade", 133f, 207f, 182f, 20f);
			if(CourtAlpha != null)
			{
				CourtAlpha.SetPressed(true);
				CourtAlpha.SetFont("Main");
				CourtAlpha.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				CourtAlpha.SetScale(1.0f, 1.0f);
				CourtAlpha.SetAlignment(TextRenderer.HorizontalAlignment.Center);
				CourtAlpha.SetTextKey("DeckGenCourts_CourtAlpha");
			}
			else
			{
				addedAll = false;
			}

			// Sixth row of the left column at 230, 182 wide to match the sliders above it.
			CourtMirror = win.GetFirstGroup().AddControl("CourtMirror", Core.Control.ControlKind.Input2, "MWIN_TEXBUT_DEFAULT", "", 133, 230, 182, 20);
			if(CourtMirror != null)
			{
				CourtMirror.SetPressed(true);
				CourtMirror.SetFont("Main");
				CourtMirror.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				CourtMirror.SetScale(1.0f, 1.0f);
				CourtMirror.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
			{
				addedAll = false;
			}

			// Starts the right column at 329 on the same row as CourtWidth at 114; the four pips
			// sliders follow at 137, 160.33, 183.67 and 207.
			CourtPipsField = win.GetFirstGroup().AddControl("CourtPips", Core.Control.ControlKind.Input2, "MWIN_TEXBUT_DEFAULT", "", 329, 114, 182, 20);
			if(CourtPipsField != null)
			{
				CourtPipsField.SetPressed(true);
				CourtPipsField.SetFont("Main");
				CourtPipsField.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				CourtPipsField.SetScale(1.0f, 1.0f);
				CourtPipsField.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
			{
				addedAll = false;
			}

			// A right-column slider: 329 plus 182 ends at 511, still left of the lists at 524.
			CourtPipsX = win.GetFirstGroup().AddSlider("CourtPipsX", "MWIN_TEXBUT_DEFAULT", "Pips X Pos", 329f, 137f, 182f, 20f);
			if(CourtPipsX != null)
			{
				CourtPipsX.SetPressed(true);
				CourtPipsX.SetFont("Main");
				CourtPipsX.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				CourtPipsX.SetScale(1.0f, 1.0f);
				CourtPipsX.SetAlignment(TextRenderer.HorizontalAlignment.Center);
				CourtPipsX.SetTextKey("DeckGen_CourtPipsX");
			}
			else
			{
				addedAll = false;
			}

			CourtPipsY = win.GetFirstGroup().AddSlider("CourtPipsY", "MWIN_TEXBUT_DEFAULT", "Pips Y Pos", 329f, 160.33f, 182f, 20f);
			if(CourtPipsY != null)
			{
				CourtPipsY.SetPressed(true);
				CourtPipsY.SetFont("Main");
				CourtPipsY.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				CourtPipsY.SetScale(1.0f, 1.0f);
				CourtPipsY.SetAlignment(TextRenderer.HorizontalAlignment.Center);
				CourtPipsY.SetTextKey("DeckGen_CourtPipsY");
			}
			else
			{
				addedAll = false;
			}

			CourtPipsWidth = win.GetFirstGroup().AddSlider("CourtPipsW", "MWIN_TEXBUT_DEFAULT", "Pips Width", 329f, 183.67f, 182f, 20f);
			if(CourtPipsWidth != null)
			{
				CourtPipsWidth.SetPressed(true);
				CourtPipsWidth.SetFont("Main");
				CourtPipsWidth.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				CourtPipsWidth.SetScale(1.0f, 1.0f);
				CourtPipsWidth.SetAlignment(TextRenderer.HorizontalAlignment.Center);
				CourtPipsWidth.SetTextKey("DeckGen_CourtPipsW");
			}
			else
			{
				addedAll = false;
			}

			CourtPipsHeight = win.GetFirstGroup().AddSlider("CourtPipsH", "MWIN_TEXBUT_DEFAULT", "Pips Height", 329f, 207f, 182f, 20f);
			if(CourtPipsHeight != null)
			{
				CourtPipsHeight.SetPressed(true);
				CourtPipsHeight.SetFont("Main");
				CourtPipsHeight.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				CourtPipsHeight.SetScale(1.0f, 1.0f);
				CourtPipsHeight.SetAlignment(TextRenderer.HorizontalAlignment.Center);
				CourtPipsHeight.SetTextKey("DeckGen_CourtPipsH");
			}
			else
			{
				addedAll = false;
			}


			// A single error is logged for any number of failed controls; the partly filled fields
			// stay as they are.
			if(!addedAll)
			{
				Log2.Error("Could not add button(s) to window");
				return false;
			}

			return true;
		}
				
		/// <summary>
		/// Resets the collection, window and all twenty control references to null; Screen7 is left
		/// alone and is set by the constructors and SetController.
		/// </summary>
		public override void Initialize()
		{
			CourtCollection = null;
			MainWindow = null;

			JacksSystemButton = null;
			QueensSystemButton = null;
			KingsSystemButton = null;

			KingsLabel = null;
			QueensLabel = null;
			JacksLabel = null;

			KingsField = null;
			QueensField = null;
			JacksField = null;

			CourtWidth = null;
			CourtHeight = null;

			CourtX = null;
			CourtY = null;

			CourtAlpha = null;
			CourtMirror = null;

			CourtPipsField = null;
			CourtPipsX = null;
			CourtPipsY = null;
			CourtPipsWidth = null;

			CourtPipsHeight = null;
		}
	}


	/// <summary>
	/// Screen element for the pips settings panel. It follows the same Bind, collection, window and
	/// AddButtons sequence as CourtsWindow, but uses the collection name "DeckGenPips" and its own
	/// set of controls.
	/// </summary>
	public class PipsWindow : Core.ScreenElement
	{
		/// <summary>
		/// Cached Host of the attached screen; it plays the same role for this panel as Screen7
		/// does for CourtsWindow.
		/// </summary>
		public AppGame Screen3;

		public Core.WindowGroup PipCollection;
		public Core.Window MainWindow;

		public Core.Control MainPipsTypeField;
		public Core.Control MainPipsLabel;

		public Slider MainPipWidth;
		public Slider MainPipHeight;

		public Slider MainPipsWidth;
		public Slider MainPipsHeight;

		public Slider MainPipsX;
		public Slider MainPipsY;

		public Core.Control SidePipsTypeField;

		public Slider SidePipsX;
		public Slider SidePipsY;
		public Slider SidePipsWidth;

		public Slider SidePipsHeight;

		/// <summary>
		/// Same order as CourtsWindow: Initialize, then SetController only for a non-null host,
		/// then Screen3 taken from Screen if it is set.
		/// </summary>
		public PipsWindow(Core.MessageWindowManager manager, Core.ScreenHost host) : base(manager, host)
		{
			Screen3 = null;

			Initialize();

			if(host != null)
			{
				SetController(host);
			}

			if(Screen != null)
			{
				Screen3 = Screen.Host;
			}
		}

		public PipsWindow(Core.ScreenHost host) : base(host)
		{
			Screen3 = null;

			Initialize();

			if(host != null)
			{
				SetController(host);
			}

			if(Screen != null)
			{
				Screen3 = Screen.Host;
			}
		}

		/// <summary>
		/// Requires a non-null host and screen. As with CourtsWindow, a call through a base-class
		/// reference runs the base SetController and does not update Screen3.
		/// </summary>
		public void SetController(Core.ScreenHost host)
		{
			Log2.Assert(host != null && host.GetScreen() != null, "");

			base.SetController(host);

			Screen = host.GetScreen();
			Screen3 = Screen.Host;
		}

		public bool Bind(Core.ScreenHost host, ScreenId id)
		{
			Log2.Assert(host != null, "");

			SetController(host);

			return host.TryEnter(id, this);
		}

		public override void ApplyData(object sender)
		{
		}

		public override void Update()
		{
		}

		public override void HandleEvent(Core.ScreenView view)
		{
		}

		public override bool Dispatch(Core.Control control, Core.Control.ControlEvent controlEvent)
		{
			return false;
		}

		/// <summary>
		/// Returns true once the "DeckGenPips" collection exists, even if the window or its
		/// controls failed.
		/// </summary>
		public override bool Bind(Core.MessageWindowManager mwinp)
		{
			if(mwinp == null)
			{
				Log2.Error("No mwinp");
				return false;
			}

			if(CreatePipCollection(mwinp, mwinp.GetDesktop()) == null)
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// The passed desk takes precedence, with the manager's desktop as fallback. PipCollection
		/// is cleared first and set only when AddCollection succeeds; the window is created once,
		/// whatever the layout.
		/// </summary>
		public Core.WindowGroup CreatePipCollection(Core.MessageWindowManager mwinp, Core.CollectionManager desk)
		{
			PipCollection = null;

			if(mwinp == null)
			{
				Log2.Error("No mwinp");
				return null;
			}

			Core.CollectionManager xdesk;
			if(desk != null)
			{
				// Use the desktop passed in
				xdesk = desk;
			}
			else
			{
				// Use the default desktop since we were passed a NULL desktop
				xdesk = mwinp.GetDesktop();
				if(xdesk == null)
				{
					Log2.Error("Could not get default desktop");
					return null;
				}
			}

			// Create a windows collection
			Core.WindowGroup collection = xdesk.AddCollection("DeckGenPips");
			if(collection != null)
			{
				Boolean added = false;
				collection.SetLayout(mwinp.GetLayout());

				if(mwinp.GetLayout() == AppGame.Layout.Desktop)
				{
					CreateMainWindow(collection);
					added = true;
				}

				if(!added)
				{
					CreateMainWindow(collection);
					added = true;
				}
			}
			else
			{
				Log2.Error("Could not create collection 'DeckGenPips'");
				return null;
			}

			PipCollection = collection;
			return collection;
		}

		/// <summary>
		/// Calls AddButtons once for any layout, returns true for any non-null window, and replaces
		/// every pips control reference.
		/// </summary>
		public bool ArrangeWindow(AppGame.Layout layout, Core.Window windowMain)
		{
			if(windowMain == null)
			{
				Log2.ReportDoesNotExist(null);
				return false;
			}

			Boolean added = false;

			if(layout == AppGame.Layout.Desktop)
			{
				AddButtons(windowMain);
				added = true;
			}

			if(!added)
			{
				AddButtons(windowMain);
				added = true;
			}

			return added;
		}

		/// <summary>
		/// Same borderless, fixed 640 by 480 window named "MainWin" as the court panel, but placed
		/// inside the pips collection; if controls fail, it still returns the window.
		/// </summary>
		public Core.Window CreateMainWindow(Core.WindowGroup col)
		{
			MainWindow = null;

			Core.Window.WindowOptions defaults = new Core.Window.WindowOptions
			{
				Placement = Core.Window.WindowPlacement.Default,

				X = 0.0f,
				Y = 0.0f,
				Width = 640.0f,
				Height = 480.0f,

				DragMode = Core.Window.DragMode.None,
				HasTitleBar = false,
				HasHideButton = false,
				HasExtraButton = false,
				BackgroundTexture = "MWIN_TEXBUT_NONE",

				TitleKey = null,
				HideButtonText = null,

				BorderTexture = "MWIN_TEXBUT_NONE",
				Font = "MWIN_FONT_DEFAULT",
				HideTexture = null,
				ExtraTexture = null,
				Title = null,
				ExtraButtonText = null,
				HideButtonToken = null,
				ExtraButtonToken = null
			};

			// Create our window
			col.SetLayout(AppGame.Layout.Desktop);
			MainWindow = col.AddWindow("MainWin", in defaults);
			if(MainWindow == null)
			{
				Log2.Error("Could not add window");
				return null;
			}

			MainWindow.SetColour(1.0f, 1.0f, 1.0f, 1.0f);
			MainWindow.SetScale(1.0f, 1.0f);
			MainWindow.SetAlignment(TextRenderer.HorizontalAlignment.Left);

			MainWindow.SetScrollRange(0.0f, 0.0f);

			if(!AddButtons(MainWindow))
			{
				Log2.Error("Could not add buttons to window");
			}

			MainWindow.SetPopupMenu(this);

			return MainWindow;
		}

		/// <summary>
		/// Nulls the thirteen control references, then creates each one in turn on the window's
		/// first group. It returns false if the window is null or if any single control failed.
		/// </summary>
		public bool AddButtons(Core.Window win)
		{
			MainPipsTypeField = null;
			MainPipsLabel = null;
			MainPipWidth = null;
			MainPipHeight = null;
			MainPipsWidth = null;
			MainPipsHeight = null;
			MainPipsX = null;
			MainPipsY = null;
			SidePipsTypeField = null;
			SidePipsX = null;
			SidePipsY = null;
			SidePipsWidth = null;
			SidePipsHeight = null;

			if(win == null)
			{
				Log2.Error("No window");
				return false;
			}

			Boolean addedAll = true;

			//the actual Menu

			MainPipsTypeField = win.GetFirstGroup().AddControl("MainPipsType", Core.Control.ControlKind.Input2, "MWIN_TEXBUT_DEFAULT", "", 132, 80, 384, 20);
			// The main pips Input2 field spans 132 to 516, matching the right edge of the slider
			// columns below it: 326 plus 190 is 516.
			if(MainPipsTypeField != null)
			{
				MainPipsTypeField.SetPressed(true);
				MainPipsTypeField.SetFont("Main");
				MainPipsTypeField.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				MainPipsTypeField.SetScale(1.0f, 1.0f);
				MainPipsTypeField.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
			{
				addedAll = false;
			}

			// The label runs from 50.6 to 131.2 (50.6 plus 80.6), ending just before the field at
			// 132 on the same row.
			MainPipsLabel = win.GetFirstGroup().AddControl("MainPipsText", Core.Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Main Pips", 50.6f, 80f, 80.6f, 20f);
			if(MainPipsLabel != null)
			{
				MainPipsLabel.SetFont("Main");
				MainPipsLabel.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				MainPipsLabel.SetScale(1.0f, 1.0f);
				MainPipsLabel.SetAlignment(TextRenderer.HorizontalAlignment.Right);
				MainPipsLabel.SetTextKey("DeckGenPips_MainPipsText");
			}
			else
			{
				addedAll = false;
			}


			// Left slider column at 132, 190 wide, ending at 322 and leaving 4 units before the
			// right column at 326; rows are 103, 125 and 147.
			MainPipWidth = win.GetFirstGroup().AddSlider("MainPipW", "MWIN_TEXBUT_DEFAULT", "Main Pip Width", 132f, 103f, 190f, 20f);
			if(MainPipWidth != null)
			{
				MainPipWidth.SetPressed(true);
				MainPipWidth.SetFont("Main");
				MainPipWidth.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				MainPipWidth.SetScale(1.0f, 1.0f);
				MainPipWidth.SetAlignment(TextRenderer.HorizontalAlignment.Center);
				MainPipWidth.SetTextKey("DeckGen_MainPipW");
			}
			else
			{
				addedAll = false;
			}

			MainPipHeight = win.GetFirstGroup().AddSlider("MainPipH", "MWIN_TEXBUT_DEFAULT", "Main Pip Height", 132f, 125f, 190f, 20f);
			if(MainPipHeight != null)
			{
				MainPipHeight.SetPressed(true);
				MainPipHeight.SetFont("Main");
				MainPipHeight.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				MainPipHeight.SetScale(1.0f, 1.0f);
				MainPipHeight.SetAlignment(TextRenderer.HorizontalAlignment.Center);
				MainPipHeight.SetTextKey("DeckGen_MainPipH");
			}
			else
			{
				addedAll = false;
			}

			// The right column at 326 mirrors the left-column rows, so width and height sit side
			// by side on each row.
			MainPipsWidth = win.GetFirstGroup().AddSlider("MainPipsW", "MWIN_TEXBUT_DEFAULT", "Main Pips Width", 326f, 103f, 190f, 20f);
			if(MainPipsWidth != null)
			{
				MainPipsWidth.SetPressed(true);
				MainPipsWidth.SetFont("Main");
				MainPipsWidth.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				MainPipsWidth.SetScale(1.0f, 1.0f);
				MainPipsWidth.SetAlignment(TextRenderer.HorizontalAlignment.Center);
				MainPipsWidth.SetTextKey("DeckGen_MainPipsW");
			}
			else
			{
				addedAll = false;
			}

			MainPipsHeight = win.GetFirstGroup().AddSlider("MainPipsH", "MWIN_TEXBUT_DEFAULT", "Main Pips Height", 326f, 125f, 190f, 20f);
			if(MainPipsHeight != null)
			{
				MainPipsHeight.SetPressed(true);
				MainPipsHeight.SetFont("Main");
				MainPipsHeight.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				MainPipsHeight.SetScale(1.0f, 1.0f);
				MainPipsHeight.SetAlignment(TextRenderer.HorizontalAlignment.Center);
				MainPipsHeight.SetTextKey("DeckGen_MainPipsH");
			}
			else
			{
				addedAll = false;
			}

			MainPipsX = win.GetFirstGroup().AddSlider("MainPipsX", "MWIN_TEXBUT_DEFAULT", "Main Pips X Pos", 132f, 147f, 190f, 20f);
			if(MainPipsX != null)
			{
				MainPipsX.SetPressed(true);
				MainPipsX.SetFont("Main");
				MainPipsX.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				MainPipsX.SetScale(1.0f, 1.0f);
				MainPipsX.SetAlignment(TextRenderer.HorizontalAlignment.Center);
				MainPipsX.SetTextKey("DeckGenPips_MainPipsX");
			}
			else
			{
				addedAll = false;
			}

			MainPipsY = win.GetFirstGroup().AddSlider("MainPipsY", "MWIN_TEXBUT_DEFAULT", "Main Pips Y Pos", 326f, 147f, 190f, 20f);
			if(MainPipsY != null)
			{
				MainPipsY.SetPressed(true);
				MainPipsY.SetFont("Main");
				MainPipsY.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				MainPipsY.SetScale(1.0f, 1.0f);
				MainPipsY.SetAlignment(TextRenderer.HorizontalAlignment.Center);
				MainPipsY.SetTextKey("DeckGenPips_MainPipsY");
			}
			else
			{
				addedAll = false;
			}

			// The side pips field starts a second block at 182, 35 units below the last main pips
			// row at 147, with the same 384 width.
			SidePipsTypeField = win.GetFirstGroup().AddControl("SidePipsType", Core.Control.ControlKind.Input2, "MWIN_TEXBUT_DEFAULT", "", 132f, 182f, 384f, 20f);
			if(SidePipsTypeField != null)
			{
				SidePipsTypeField.SetPressed(true);
				SidePipsTypeField.SetFont("Main");
				SidePipsTypeField.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				SidePipsTypeField.SetScale(1.0f, 1.0f);
				SidePipsTypeField.SetAlignment(TextRenderer.HorizontalAlignment.Center);
			}
			else
			{
				addedAll = false;
			}

			// Side sliders form a two-by-two grid: X and width on row 205, Y and height on row
			// 227, at columns 132 and 326.
			SidePipsX = win.GetFirstGroup().AddSlider("SidePipsX", "MWIN_TEXBUT_DEFAULT", "Side Pips X", 132f, 205f, 190f, 20f);
			if(SidePipsX != null)
			{
				SidePipsX.SetPressed(true);
				SidePipsX.SetFont("Main");
				SidePipsX.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				SidePipsX.SetScale(1.0f, 1.0f);
				SidePipsX.SetAlignment(TextRenderer.HorizontalAlignment.Center);
				SidePipsX.SetTextKey("DeckGen_SidePipsX");
			}
			else
			{
				addedAll = false;
			}

			SidePipsY = win.GetFirstGroup().AddSlider("SidePipsY", "MWIN_TEXBUT_DEFAULT", "Side Pips Y", 132f, 227f, 190f, 20f);
			if(SidePipsY != null)
			{
				SidePipsY.SetPressed(true);
				SidePipsY.SetFont("Main");
				SidePipsY.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				SidePipsY.SetScale(1.0f, 1.0f);
				SidePipsY.SetAlignment(TextRenderer.HorizontalAlignment.Center);
				SidePipsY.SetTextKey("DeckGen_SidePipsY");
			}
			else
			{
				addedAll = false;
			}

			SidePipsWidth = win.GetFirstGroup().AddSlider("SidePipsW", "MWIN_TEXBUT_DEFAULT", "Side Pips Width", 326f, 205f, 190f, 20f);
			if(SidePipsWidth != null)
			{
				SidePipsWidth.SetPressed(true);
				SidePipsWidth.SetFont("Main");
				SidePipsWidth.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				SidePipsWidth.SetScale(1.0f, 1.0f);
				SidePipsWidth.SetAlignment(TextRenderer.HorizontalAlignment.Center);
				SidePipsWidth.SetTextKey("DeckGen_SidePipsW");
			}
			else
			{
				addedAll = false;
			}

			SidePipsHeight = win.GetFirstGroup().AddSlider("SidePipsH", "MWIN_TEXBUT_DEFAULT", "Side Pips Height", 326f, 227f, 190f, 20f);
			if(SidePipsHeight != null)
			{
				SidePipsHeight.SetPressed(true);
				SidePipsHeight.SetFont("Main");
				SidePipsHeight.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				SidePipsHeight.SetScale(1.0f, 1.0f);
				SidePipsHeight.SetAlignment(TextRenderer.HorizontalAlignment.Center);
				SidePipsHeight.SetTextKey("DeckGen_SidePipsH");
			}
			else
			{
				addedAll = false;
			}

			// Any failed control gives one logged error and a false result; the controls that were
			// created stay in their fields.
			if(!addedAll)
			{
				Log2.Error("Could not add button(s) to window");
				return false;
			}

			return true;
		}
				
		/// <summary>
		/// Nulls the collection, window and every pips control reference; Screen3 is handled by the
		/// constructors and SetController.
		/// </summary>
		public override void Initialize()
		{
			PipCollection = null;
			MainWindow = null;

			MainPipsTypeField = null;
			MainPipsLabel = null;

			MainPipWidth = null;
			MainPipHeight = null;

			MainPipsWidth = null;
			MainPipsHeight = null;

			MainPipsX = null;
			MainPipsY = null;

			SidePipsTypeField = null;

			SidePipsX = null;
			SidePipsY = null;
			SidePipsWidth = null;

			SidePipsHeight = null;
		}
	}
}
