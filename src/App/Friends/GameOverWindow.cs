/*
 * Builds the game-over screen as one borderless 640 by 480 window with a translucent bottom bar of
 * controls, and ties it to a screen host. Bind, or Init with a manager and a collection manager,
 * creates a "GameOver" window group. InitializeDataWin then adds one window to that group, and
 * InitializeButtons places a background bar and seven labelled controls on the window's first
 * group. The group, the window and the controls are kept in fields, and each build step resets its
 * fields to null first, so a failed step leaves nulls behind. The screen host is attached
 * separately, through SetController or through Init with a ScreenId.
 */
using App;
using Core;

namespace App.Friends
{
    /*!
     * \brief    GameOver window to use the mwindow system as the base
	 *
	 * This uses a mwindow windows to setup the menu items
		 */
    public class GameOverWindow : ScreenElement
    {
		public AppGame _unused;
		/// <summary>
		/// Holds the group Init created; Init resets it to null at the start of each call, so it
		/// stays null if creation fails.
		/// </summary>
		public WindowGroup GameOverMWDesktop;
        /// <summary>
        /// Set by InitializeDataWin to the window it adds, or left null if the add fails.
        /// </summary>
        public Window Window = null;

        //Window Buttons
        public Control Bg;
        public Control Text1;
        public Control Text2;
        public Control ScoreText;
        public Control SubmitButton;
        public Control NewButton;
        public Control ScoresButton;
        public Control MainButton;

		//Constructors
		public GameOverWindow(MessageWindowManager macInput, ScreenHost winInput) : base(macInput, winInput)
		{
			_unused = null;

			// Initialize runs before SetController so every field starts null; the controller is
			// attached only when a host is passed, and _unused takes Screen.Host only if a screen
			// is set by then.
			this.Initialize();

			if (winInput != null) {
				this.SetController(winInput);
			}

			if (Screen != null) {
				_unused = Screen.Host;
			}
		}

		public GameOverWindow(ScreenHost winInput) : base(winInput)
		{
			_unused = null;

			// Same sequence as the other constructor, without a window manager passed to the base.
			this.Initialize();

			if (winInput != null) {
				this.SetController(winInput);
			}

			if (Screen != null) {
				_unused = Screen.Host;
			}
		}


		/*! \brief Sets Input
		 * Sets the input and copies data 
			 */
		public new void SetController(ScreenHost winInput)
		{
			// Both the host and its screen must exist, because the screen's Host is read right
			// after the screen is stored.
			Log2.Assert (winInput != null && winInput.GetScreen() != null, "");
			
            //Store in base
			base.SetController(winInput);

			Screen = winInput.GetScreen ();
			_unused = Screen.Host;
		}

		//Initializing
		public bool Init(ScreenHost winInput, ScreenId screenId)
		{
			Log2.Assert (winInput != null, "");

            //Set input
			SetController (winInput);
            
			// Returns whatever TryEnter reports for entering screenId with this element; the
			// controller stays set even when that fails.
			return winInput.TryEnter (screenId, this);
		}

		//Overrides
		public override void ApplyData(object input){}
		public override void Update(){}
		public override void HandleEvent(ScreenView view){}
		/// <summary>
		/// Every control event is reported as not handled.
		/// </summary>
		public override bool Dispatch(Control control, Control.ControlEvent controlEvent){ return false; }
		
		public override bool Bind(MessageWindowManager macInput)
		{
			if(macInput == null) {
				Log2.Error("No mwinp");
				return false;
			}

            //Generate frames/widgets
			if(Init(macInput, macInput.GetDesktop()) == null) {
				return false;
			}
            
			return true;
		}
		
		/*! \brief Init Frames
		 * This is used to initialize the window group the window lives on
			 */
		public WindowGroup Init(MessageWindowManager inp, CollectionManager winDT)
		{
			GameOverMWDesktop = null;

			if(inp == null) {
				Log2.Error("No mwinp");
				return null;
			}
            
			CollectionManager mainWinDesktop;
            
            //If no desktop is provided then get the default
			if(winDT != null) {
				mainWinDesktop = winDT;
			}
			else {
				mainWinDesktop = inp.GetDesktop();
				if(mainWinDesktop == null) {
					Log2.Error("Could not get default desktop");
					return null;
				}
			}
			
			WindowGroup gameOverData = mainWinDesktop.AddCollection("GameOver");
            
			if(gameOverData != null)
			{
				bool didIt = false;
				gameOverData.SetLayout(inp.GetLayout());
				
				//Different Desktops For Different Layouts
				if(inp.GetLayout() == AppGame.Layout.PhonePortrait) {
					InitializeDataWin(gameOverData);
					didIt = true;
				}
				if(!didIt)
				{
					InitializeDataWin(gameOverData);
					didIt = true;
				}
			}
			else 
			{
				Log2.Error("Could not create collection 'GameOver'");
				return null;
			}
			
			this.GameOverMWDesktop = gameOverData;
			return gameOverData;
		}

		public bool InitializeWindow(AppGame.Layout layout, Window win)
		{
			if (win == null) {
				Log2.ReportDoesNotExist((Log2.ModuleName)null);
				return false;
			}

			// Either branch calls InitializeButtons once and didIt ends true, so this returns true
			// whenever win is non-null, whatever InitializeButtons returns.
			bool didIt = false;
			if (layout == AppGame.Layout.PhonePortrait) {
				InitializeButtons(win);
				didIt = true;
			}
			if (!didIt) {
				InitializeButtons(win);
				didIt = true;
			}

			return didIt;
		}

		/* \brief Initialize Frame
		 * This fills a window group with the main window
			 */
		public Window InitializeDataWin(WindowGroup MWDesk)
		{
            this.Window = null;    //initialize

            //Struct params
			Window.WindowOptions GameOverParams = new Window.WindowOptions() {
				Placement = Window.WindowPlacement.Default,
				X = 0f,
				Y = 0f,
				Width = 640f,
				Height = 480f,
				DragMode = Window.DragMode.None,
				HasTitleBar = false,
				HasHideButton = false,
				HasExtraButton = false,
				BorderTexture = "MWIN_TEXBUT_NONE",
				Title = null,
				TitleKey = null,
				BackgroundTexture = "MWIN_TEXBUT_NONE",
				Font = "MWIN_FONT_DEFAULT",
				HideButtonText = null,
				HideButtonToken = null,
				ExtraButtonText = null,
				ExtraButtonToken = null,
				HideTexture = null,
				ExtraTexture = null
			};

			// This replaces the layout Init just set from the manager, so the group holds the
			// Desktop layout whatever the manager reports.
			MWDesk.SetLayout(AppGame.Layout.Desktop);
			Window = MWDesk.AddWindow("MainWin", in GameOverParams);
			
			// On failure Window is left null and no controls are created.
			if (Window == null) {
				Log2.Error ("Could not add window");
				return null;
			}

			Window.SetColour(1f, 1f, 1f, 1f);
			Window.SetScale(1f, 1f); //1 is full size
			Window.SetAlignment(TextRenderer.HorizontalAlignment.Left);
			Window.SetScrollRange(0f, 0f);

			// A button failure is only logged; the window is still given this element as its popup
			// menu and is returned.
			if (InitializeButtons(Window) == false) {
				Log2.Error ("Could not add buttons to window");
			}

			Window.SetPopupMenu (this);

			return Window;
		}

		/*! \brief Initialize Buttons
		 * This initializes the buttons on that particular window
			 */
		public bool InitializeButtons(Window mainWin)
		{
			// Cleared first so that any control whose AddControl returns null stays null, rather
			// than keeping a control from an earlier build.
			Bg = null; Text1 = null; Text2 = null; ScoreText = null;
			SubmitButton = null; NewButton = null; ScoresButton = null; MainButton = null;
			
            if (mainWin == null) {
				Log2.Error ("No window");
				return false;
			}

			// Each failed add clears isOk, but the remaining controls are still attempted; false
			// is returned only after all eight have been tried.
			bool isOk = true;
		
			// Bg spans x 0 to 640 and y 445 to 480, which is the bottom 35 pixels of the 640 by
			// 480 window, drawn at 70 percent alpha.
			Bg = mainWin.GetFirstGroup().AddControl("Bg", Control.ControlKind.Button, "MWIN_TEXBUT_NONE", "", 0f, 445f, 640f, 35f);
			if (Bg != null) {
				Bg.SetFont ("Main");
				Bg.SetColour (1f, 1f, 1f, 0.7f);
				Bg.SetScale (1f, 1f); //1 is full size
				Bg.SetAlignment (TextRenderer.HorizontalAlignment.Center);
			} else {
				isOk = false;
			}

			// The labelled controls sit in one row at y 450 with height 25, ending at 475 inside
			// the bar, at x 6 to 84, 91 to 169, 205 to 365, 370 to 423, 460 to 513, 520 to 573 and
			// 580 to 633.
			Text1 = mainWin.GetFirstGroup().AddControl("Music", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Music", 6f, 450f, 78f, 25f);
			if (Text1 != null) {
				Text1.SetFont ("Main");
				Text1.SetColour (1, 1f, 1f, 0.7f);
				Text1.SetScale (0.9f, 0.9f); //1 is full size
				Text1.SetAlignment (TextRenderer.HorizontalAlignment.Center);
				Text1.SetTextKey("GameOver_Music");
			} else {
				isOk = false;
			}

			Text2 = mainWin.GetFirstGroup().AddControl("Text", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Text", 91f, 450f, 78f, 25f);
			if (Text2 != null) {
				Text2.SetFont ("Main");
				Text2.SetColour (1f, 1f, 1f, 0.7f);
				Text2.SetScale (0.9f, 0.9f);
				Text2.SetAlignment (TextRenderer.HorizontalAlignment.Center);
				Text2.SetTextKey("GameOver_Text");
			} else {
				isOk = false;
			}

			// Unlike the other labelled controls, ScoreText gets no text key, so it shows the
			// literal label passed here.
			ScoreText = mainWin.GetFirstGroup().AddControl("ScoreText", Control.ControlKind.Button, "Box", "Score: UNSET", 205f, 450f, 160f, 25f);
			if (ScoreText != null) {
				ScoreText.SetFont ("Main");
				ScoreText.SetColour (1f, 1f, 1f, 0.7f);
				ScoreText.SetScale (0.9f, 0.9f);
				ScoreText.SetAlignment (TextRenderer.HorizontalAlignment.Center);
			} else {
				isOk = false;
			}

			SubmitButton = mainWin.GetFirstGroup().AddControl("Submit", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Submit", 370f, 450f, 53f, 25f);
			if (SubmitButton != null) {
				// Submit is created disabled.
				SubmitButton.Disable ();
				SubmitButton.SetFont ("Main");
				SubmitButton.SetColour (1f, 1f, 1f, 0.7f);
				SubmitButton.SetScale (0.9f, 0.9f);
				SubmitButton.SetAlignment (TextRenderer.HorizontalAlignment.Center);
				SubmitButton.SetTextKey("Scores_Submit");
			} else {
				isOk = false;
			}

			NewButton = mainWin.GetFirstGroup().AddControl("New", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "New", 460f, 450f, 53f, 25f);
			if (NewButton != null) {
				NewButton.SetFont ("Main");
				NewButton.SetColour (1f, 1f, 1f, 0.7f);
				NewButton.SetScale (0.9f, 0.9f);
				NewButton.SetAlignment (TextRenderer.HorizontalAlignment.Center);
				NewButton.SetTextKey("InGame_New");
			} else {
				isOk = false;
			}

			ScoresButton = mainWin.GetFirstGroup().AddControl("Scores", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Scores", 520f, 450f, 53f, 25f);
			if (ScoresButton != null) {
				ScoresButton.SetFont ("Main");
				ScoresButton.SetColour (1f, 1f, 1f, 0.7f);
				ScoresButton.SetScale (0.9f, 0.9f);
				ScoresButton.SetAlignment (TextRenderer.HorizontalAlignment.Center);
				ScoresButton.SetTextKey("Scores_GameText");
			} else {
				isOk = false;
			}

			MainButton = mainWin.GetFirstGroup().AddControl("Main", Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Main", 580f, 450f, 53f, 25f);
			if (MainButton != null) {
				MainButton.SetFont ("Main");
				MainButton.SetColour (1f, 1f, 1f, 0.7f);
				MainButton.SetScale (0.9f, 0.9f);
				MainButton.SetAlignment (TextRenderer.HorizontalAlignment.Center);
				MainButton.SetTextKey("InGame_Main");
			} else {
				isOk = false;
			}
			
			if(!isOk) {
				Log2.Error("Could not add button(s) to window");
				return false;
			}
			
			return true;
		}
		
        
		/// <summary>
		/// Called first by both constructors; it only clears references and creates nothing.
		/// </summary>
		public override void Initialize(){ //outputs back to NULL
			GameOverMWDesktop = null;
			Window = null;
			Bg = null;       Text1 = null;
			Text2 = null;    ScoreText = null;
			SubmitButton = null; NewButton = null;
			ScoresButton = null; MainButton = null;
		}
    }
}
