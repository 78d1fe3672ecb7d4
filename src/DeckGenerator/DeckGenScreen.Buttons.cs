/*
 * Builds the deck editing screen's UI. Bind or CreateDeckCollection adds a "DeckGen" collection to
 * a desktop, CreateMainWindow adds a 640 by 450 window to it, and CreateButtons fills that
 * window's first group with labels, inputs, a fade slider and card picture slots, storing each
 * control in a field of the class. Each build step clears the fields it fills before it starts, so
 * a failed step leaves them null rather than holding controls from an earlier build. SetController
 * and Connect copy Screen and UiManager from a ScreenHost, and Connect then asks that host to
 * enter a screen id. ApplyData, Update and HandleEvent do nothing, and Dispatch reports every
 * event as unhandled.
 */
using System.Linq;

using Core;

namespace DeckGenerator
{
    public partial class DeckGenScreen
    {
        /// <summary>
        /// Copy setup from alt
        /// </summary>
        /// <param name="alt">Copy from here</param>
        public void SetController(Core.ScreenHost alt)
        {
            // Both alt and the screen it holds are assumed to be non-null, because the lines below
            // read alt.GetScreen() and its Host without further checks.
            App.Log2.Assert(alt != null && alt.GetScreen() != null, "");
            // The base class receives alt first. After that, this screen's own Screen and
            // UiManager are overwritten from alt, so both follow alt's screen rather than any
            // earlier value.
            base.SetController(alt);

            this.Screen = alt.GetScreen();
            // UiManager comes from the screen's Host, which is the same source the constructors
            // use when Screen is already set.
            this.UiManager = this.Screen.Host;
        }

        public bool Connect(Core.ScreenHost alt, App.ScreenId content)
        {
            App.Log2.Assert(alt != null, "");

            // SetController runs before TryEnter, so Screen and UiManager already point at alt's
            // screen when TryEnter receives this instance. The method returns TryEnter's result
            // for the given screen id.
            SetController(alt);
            return alt.TryEnter(content, this);
        }

        /// <summary>
        /// These overrides are empty: the screen takes no data, does no per-frame work and ignores
        /// view events.
        /// </summary>
        public override void ApplyData(object e)
        { }

        public override void Update()
        { }

        public override void HandleEvent(Core.ScreenView nev)
        { }

        public override bool Dispatch(Core.Control derp, Core.Control.ControlEvent m)
        {
            // Returns false for every control and every event, so no control event is reported as
            // handled here.
            return false;
        }

        /// <summary>
        /// Initializes the window, using default desktop collection
        /// </summary>
        /// 
        /// <param name="mngr">Screen manager, comes from as a parameter into Draw/Update</param>
        /// 
        /// <returns>False if could not create</returns>
        public override bool Bind(MessageWindowManager mngr)
        {
            // A null manager is logged and fails before any collection is touched, so
            // DeckCollection keeps its previous value. A call that reaches CreateDeckCollection
            // would clear it instead.
            if (mngr == null)
            {
                App.Log2.Error("No mwinp");
                return false;
            }

            // The manager's default desktop is passed in explicitly. If it is null,
            // CreateDeckCollection asks mngr for the default again and logs a failure if that is
            // also null. Success here means only that the collection exists, because
            // CreateDeckCollection returns it even when the main window could not be added.
            if (CreateDeckCollection(mngr, mngr.GetDesktop()) == null) return false;
            return true;
        }

        /// <summary>
        /// Initializes the window collection
        /// </summary>
        /// 
        /// <param name="mngr">Screen manager, comes from as a parameter into Draw/Update</param>
        /// <param name="desk">Desktop to use, or null to use default</param>
        /// 
        /// <returns>Collection (Desktop) that we are using or null if could not create</returns>
        public WindowGroup CreateDeckCollection(MessageWindowManager mngr, CollectionManager desk)
        {
            // Cleared first so that every early return below leaves DeckCollection null instead of
            // pointing at a previous collection.
            this.DeckCollection = null;

            if (mngr == null)
            {
                App.Log2.Error("No mwinp");
                return null;
            }

            CollectionManager desktop;
            // A supplied desk is used as given. Only a null desk falls back to mngr's default
            // desktop.
            if (desk != null) desktop = desk;
            else
            {
                desktop = mngr.GetDesktop();
                if (desktop == null)
                {
                    App.Log2.Error("Could not get default desktop");
                    return null;
                }
            }

            // The result of AddCollection decides the outcome: a null result is logged and the
            // method returns null.
            WindowGroup col = desktop.AddCollection("DeckGen");
            if (col != null)
            {
                bool work = false;

                // The collection first takes the manager's layout. CreateMainWindow then sets it
                // to Desktop before adding its window, so that later call decides the final
                // layout.
                col.SetLayout(mngr.GetLayout());

                // Both layout branches call CreateMainWindow. On PhonePortrait the first block
                // runs and sets work, which skips the second block; any other layout reaches the
                // second block. Either way the call runs exactly once with the same argument, and
                // the window it returns is not checked.
                if (mngr.GetLayout() == App.AppGame.Layout.PhonePortrait)
                {
                    CreateMainWindow(col);
                    work = true;
                }
                if (!work)
                {
                    CreateMainWindow(col);
                    work = true;
                }
            }
            else
            {
                App.Log2.Error("Could not create collection 'DeckGen'");
                return null;
            }

            // The collection is stored and returned even when CreateMainWindow failed, so a
            // non-null collection does not guarantee that MainWindow is set.
            this.DeckCollection = col;
            return col;
        }

        public bool AttachWindow(App.AppGame.Layout laying, Window m)
        {
            // A null window is reported and returns false before any controls are created.
            if (m == null)
            {
                App.Log2.ReportDoesNotExist(null);
                return false;
            }

            // CreateButtons runs once on either layout path, and work is set to true whatever
            // CreateButtons returns. The result therefore only tells whether m was non-null.
            bool work = false;
            if (laying == App.AppGame.Layout.PhonePortrait)
            {
                CreateButtons(m);
                work = true;
            }
            if (!work)
            {
                CreateButtons(m);
                work = true;
            }

            return work;
        }

        public Window CreateMainWindow(WindowGroup col)
        {
            // Cleared first. It stays null if AddWindow fails, because it is only assigned at the
            // end of the method.
            this.MainWindow = null;

            // The initializer and the assignments below form one set of options. BorderTexture
            // starts as null here and is replaced by the default texture further down, because the
            // later assignment wins. With X 0, Y 30, width 640 and height 450, the window spans x
            // 0 to 640 and y 30 to 480.
            Window.WindowOptions bpsc = new Window.WindowOptions
            {
                X = 0,
                Width = 640,
                DragMode = Window.DragMode.None,
                HasExtraButton = false,
                Title = "Edit Deck",
                BackgroundTexture = "MWIN_TEXBUT_DEFAULT",
                HideButtonText = "Back",
                ExtraButtonText = "Config",
                TitleKey = "Decks_Edit",
                BorderTexture = null,
            };

            bpsc.Placement = Window.WindowPlacement.Default;
            bpsc.Y = 30;
            bpsc.Height = 450;
            bpsc.HasTitleBar = true;
            bpsc.HasHideButton = true;
            bpsc.BorderTexture = "MWIN_TEXBUT_DEFAULT";
            bpsc.Font = "Main";
            bpsc.HideTexture = "MWIN_TEXBUT_DEFAULT";
            bpsc.ExtraTexture = null;
            bpsc.HideButtonToken = "Common_ButtonGoBack";

            // Sets the collection's layout to Desktop, replacing the layout that
            // CreateDeckCollection set from the manager just before this call.
            col.SetLayout(App.AppGame.Layout.Desktop);
            // A null result from AddWindow is logged and returns null, leaving MainWindow null.
            Window window = col.AddWindow("MainWin", bpsc);
            if (window == null)
            {
                App.Log2.Error("Could not add window");
                return null;
            }

            window.SetColour(1, 1, 1, 0.7f);
            window.SetScale(1f, 1f);
            window.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
            window.SetScrollRange(0, 0);


            // A failure to add some controls is only logged. The window still gets the popup menu,
            // is stored and is returned, holding whatever controls were added.
            if (!CreateButtons(window))
            {
                App.Log2.Error("Could not add buttons to window");
            }

            window.SetPopupMenu(this);

            this.MainWindow = window;
            return window;
        }

        /// <summary>
        /// Initializes the window buttons
        /// </summary>
        /// 
        /// <param name="win">Your window</param>
        /// 
        /// <returns>False if could not create</returns>
        public bool CreateButtons(Window win)
        {
            // Every control field is cleared before the null-window check, so a call with a null
            // window also drops all controls from any earlier build. MainWindow and DeckCollection
            // are left unchanged.
            this.NameTextLabel = null;
            this.NameValueLabel = null;
            this.TexQualTextLabel = null;
            this.TexQualValueLabel = null;
            this.FadeTextLabel = null;
            this.FadeValueBox = null;
            this.EditTextLabel = null;
            this.EditSetValue = null;
            this.CardsBackground = null;
            this.ElemNameValue = null;
            this.EditElemButton = null;
            this.PicPanel = null;
            this.CardPic1 = null;
            this.CardPic2 = null;
            this.CardPic3 = null;
            this.CardPic4 = null;
            this.CardPic5 = null;
            this.CardPic6 = null;
            this.CardPic7 = null;
            this.CardPic8 = null;
            this.CardPic9 = null;
            this.CardPic10 = null;
            this.CardPic11 = null;
            this.CardPic12 = null;
            this.CardPic13 = null;
            this.CardPic14 = null;
            this.CardBigPic1 = null;
            this.CardBigPic2 = null;
            this.CardBigPic3 = null;
            this.CardBigPic4 = null;
            this.CardBiggestPic1 = null;
            this.CardBiggestPic2 = null;
            this.NoteLabel = null;
            if (win == null)
            {
                App.Log2.Error("No window");
                return false;
            }

            // work starts true, and any failed AddControl or AddSlider turns it false. Creation
            // carries on after a failure, so one missing control does not stop the rest. Fields of
            // controls that were added keep their references even when the method returns false.
            bool work = true;
            //---
            //Collection name
            //
            this.NameTextLabel = win.GetFirstGroup().AddControl("NameText", Control.ControlKind.Text2,
                "MWIN_TEXBUT_NONE", "Name",
                15f, 6f, 114f, 19f);
            // Labels sit in the left column, and each gets a text key after its literal text. The
            // rows are at y 6, 29 and 53, each 19 high.
            if (this.NameTextLabel == null) work = false;
            else
            {
                this.NameTextLabel.SetFont("Main");
                this.NameTextLabel.SetColour(1f, 1, 1f, 0.7f);
                this.NameTextLabel.SetScale(1, 1);
                this.NameTextLabel.SetAlignment(App.TextRenderer.HorizontalAlignment.Right);
                this.NameTextLabel.SetTextKey("DeckGen_NameText");
            }

            // The value starts at x 132, 3 units right of the label's right edge at 15 + 114 =
            // 129. It is created with the text "Unset" and, unlike the labels, gets no text key.
            this.NameValueLabel = win.GetFirstGroup().AddControl("Name", Control.ControlKind.Button,
                "Black", "Unset",
                132f, 6f, 169f, 19f);
            if (this.NameValueLabel == null) work = false;
            else
            {
                this.NameValueLabel.SetFont("Main");
                this.NameValueLabel.SetColour(1f, 1, 1f, 0.7f);
                this.NameValueLabel.SetScale(1, 1);
                this.NameValueLabel.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
            }


            //Texture Quality
            //
            this.TexQualTextLabel = win.GetFirstGroup().AddControl("TexQualText", Control.ControlKind.Text2,
                "MWIN_TEXBUT_NONE", "Texture Quality",
                14f, 29f, 115f, 19f);
            if (this.TexQualTextLabel == null) work = false;
            else
            {
                this.TexQualTextLabel.SetFont("Main");
                this.TexQualTextLabel.SetColour(1f, 1, 1f, 0.7f);
                this.TexQualTextLabel.SetScale(1, 1);
                this.TexQualTextLabel.SetAlignment(App.TextRenderer.HorizontalAlignment.Right);
                this.TexQualTextLabel.SetTextKey("DeckGen_TexQualText");
            }

            // The texture quality input spans x 132 to 479 (132 + 347). This leaves the rest of
            // the y 29 row for the fade label and slider.
            this.TexQualValueLabel = win.GetFirstGroup().AddControl("TexQual", Control.ControlKind.Input2,
                "MWIN_TEXBUT_DEFAULT", "",
                132f, 29f, 347f, 19f);
            if (this.TexQualValueLabel == null) work = false;
            else
            {
                this.TexQualValueLabel.SetFont("Main");
                this.TexQualValueLabel.SetColour(1f, 1, 1f, 0.7f);
                this.TexQualValueLabel.SetScale(1, 1);
                this.TexQualValueLabel.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
            }




            //Fade
            //
            this.FadeTextLabel = win.GetFirstGroup().AddControl("FadeText", Control.ControlKind.Button,
                "MWIN_TEXBUT_NONE", "Fade",
                501.02f, 29f, 34.66f, 19f);
            // The fade label is a Button-kind control, unlike the Text2 labels in the other rows.
            // It is right-aligned within x 501.02 to 535.68.
            if (this.FadeTextLabel == null) work = false;
            else
            {
                this.FadeTextLabel.SetFont("Main");
                this.FadeTextLabel.SetColour(1f, 1, 1f, 0.7f);
                this.FadeTextLabel.SetScale(1, 1);
                this.FadeTextLabel.SetAlignment(App.TextRenderer.HorizontalAlignment.Right);
                this.FadeTextLabel.SetTextKey("DeckGen_FadeText");
            }

            // The fade control comes from AddSlider rather than AddControl and is stored in the
            // Slider-typed FadeValueBox. Its right edge, 535.12 + 97.88 = 633, lines up with the
            // edit input's right edge, 132 + 501 = 633.
            this.FadeValueBox = win.GetFirstGroup().AddSlider("Fade", "MWIN_TEXBUT_DEFAULT", "",
                535.12f, 29f, 97.88f, 19f);
            if (this.FadeValueBox == null) work = false;
            else
            {
                this.FadeValueBox.SetFont("Main");
                this.FadeValueBox.SetColour(1f, 1, 1f, 0.7f);
                this.FadeValueBox.SetScale(1, 1);
                this.FadeValueBox.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
            }



            //EditArea
            //
            this.EditTextLabel = win.GetFirstGroup().AddControl("EditText", Control.ControlKind.Text2,
                "MWIN_TEXBUT_NONE", "Edit",
                15f, 53f, 114f, 19f);
            if (this.EditTextLabel == null) work = false;
            else
            {
                this.EditTextLabel.SetFont("Main");
                this.EditTextLabel.SetColour(1f, 1, 1f, 0.7f);
                this.EditTextLabel.SetScale(1, 1);
                this.EditTextLabel.SetAlignment(App.TextRenderer.HorizontalAlignment.Right);
                this.EditTextLabel.SetTextKey("DeckGen_EditText");
            }

            // The edit input spans the whole value column, x 132 to 633, on the row at y 53.
            this.EditSetValue = win.GetFirstGroup().AddControl("EditSet", Control.ControlKind.Input2,
                "MWIN_TEXBUT_DEFAULT", "Unset",
                132f, 53f, 501f, 19f);
            if (this.EditSetValue == null) work = false;
            else
            {
                this.EditSetValue.SetFont("Main");
                this.EditSetValue.SetColour(1f, 1, 1f, 0.7f);
                this.EditSetValue.SetScale(1, 1);
                this.EditSetValue.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
            }

            // CardsBackground is a Button-kind control with empty text, covering x 6 to 71 and y
            // 160 to 183.
            this.CardsBackground = win.GetFirstGroup().AddControl("CardsBg", Control.ControlKind.Button,
                "MWIN_TEXBUT_NONE", "",
                6f, 160f, 65f, 23f);
            if (this.CardsBackground == null) work = false;
            else
            {
                this.CardsBackground.SetFont("Main");
                this.CardsBackground.SetColour(1f, 1, 1f, 0.7f);
                this.CardsBackground.SetScale(1, 1);
                this.CardsBackground.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
            }

            // The element name (x 6 to 99) and its Edit button (x 105 to 135) share the row at y
            // 250. Only the button gets a text key.
            this.ElemNameValue = win.GetFirstGroup().AddControl("ElemName", Control.ControlKind.Text2,
                "Back2", "Unset",
                6f, 250f, 93f, 19f);
            if (this.ElemNameValue == null) work = false;
            else
            {
                this.ElemNameValue.SetFont("Main");
                this.ElemNameValue.SetColour(1f, 1, 1f, 0.7f);
                this.ElemNameValue.SetScale(1, 1);
                this.ElemNameValue.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
            }

            this.EditElemButton = win.GetFirstGroup().AddControl("EditElem", Control.ControlKind.Button,
                "MWIN_TEXBUT_DEFAULT", "Edit",
                105f, 250f, 30f, 19f);
            if (this.EditElemButton == null) work = false;
            else
            {
                this.EditElemButton.SetFont("Main");
                this.EditElemButton.SetColour(1f, 1, 1f, 0.7f);
                this.EditElemButton.SetScale(1, 1);
                this.EditElemButton.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
                this.EditElemButton.SetTextKey("DeckGen_EditElem");
            }

            // PicPanel spans x 6 to 135 and y 275 to 445, the same bottom edge as every card
            // picture slot below.
            this.PicPanel = win.GetFirstGroup().AddControl("Pic", Control.ControlKind.Text2,
                "MWIN_TEXBUT_NONE", "",
                6f, 275f, 129f, 170f);
            if (this.PicPanel == null) work = false;
            else
            {
                this.PicPanel.SetFont("Main");
                this.PicPanel.SetColour(1f, 1, 1f, 0.7f);
                this.PicPanel.SetScale(1, 1);
                this.PicPanel.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
            }


            //Images
            //
            
            this.CardPic1 = win.GetFirstGroup().AddControl("CardPic1", Control.ControlKind.Text2,
                "MWIN_TEXBUT_DEFAULT", "",
                141f, 275f, 52f, 80f);
            // There are fourteen small slots in two rows of seven. X starts at 141 and steps by 53
            // (52 wide plus a 1-unit gap), so the seventh slot starts at 141 + 6 × 53 = 459 and
            // ends at 511. Row one covers y 275 to 355 and row two covers y 365 to 445.
            if (this.CardPic1 == null) work = false;
            else
            {
                this.CardPic1.SetFont("Main");
                this.CardPic1.SetColour(1f, 1, 1f, 0.7f);
                this.CardPic1.SetScale(1, 1);
                this.CardPic1.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
            }

            this.CardPic2 = win.GetFirstGroup().AddControl("CardPic2", Control.ControlKind.Text2,
                "MWIN_TEXBUT_DEFAULT", "",
                194f, 275f, 52f, 80f);
            if (this.CardPic2 == null) work = false;
            else
            {
                this.CardPic2.SetFont("Main");
                this.CardPic2.SetColour(1f, 1, 1f, 0.7f);
                this.CardPic2.SetScale(1, 1);
                this.CardPic2.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
            }

            this.CardPic3 = win.GetFirstGroup().AddControl("CardPic3", Control.ControlKind.Text2, 
                "MWIN_TEXBUT_DEFAULT", "",
                247f, 275f, 52f, 80f);
            if (this.CardPic3 == null) work = false;
            else
            {
                this.CardPic3.SetFont("Main");
                this.CardPic3.SetColour(1f, 1, 1f, 0.7f);
                this.CardPic3.SetScale(1, 1);
                this.CardPic3.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
            }

            this.CardPic4 = win.GetFirstGroup().AddControl("CardPic4", Control.ControlKind.Text2, 
                "MWIN_TEXBUT_DEFAULT", "",
                300f, 275f, 52f, 80f);
            if (this.CardPic4 == null) work = false;
            else
            {
                this.CardPic4.SetFont("Main");
                this.CardPic4.SetColour(1f, 1, 1f, 0.7f);
                this.CardPic4.SetScale(1, 1);
                this.CardPic4.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
            }

            this.CardPic5 = win.GetFirstGroup().AddControl("CardPic5", Control.ControlKind.Text2, 
                "MWIN_TEXBUT_DEFAULT", "",
                353f, 275f, 52f, 80f);
            if (this.CardPic5 == null) work = false;
            else
            {
                this.CardPic5.SetFont("Main");
                this.CardPic5.SetColour(1f, 1, 1f, 0.7f);
                this.CardPic5.SetScale(1, 1);
                this.CardPic5.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
            }

            this.CardPic6 = win.GetFirstGroup().AddControl("CardPic6", Control.ControlKind.Text2, 
                "MWIN_TEXBUT_DEFAULT", "",
                406f, 275f, 52f, 80f);
            if (this.CardPic6 == null) work = false;
            else
            {
                this.CardPic6.SetFont("Main");
                this.CardPic6.SetColour(1f, 1, 1f, 0.7f);
                this.CardPic6.SetScale(1, 1);
                this.CardPic6.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
            }

            this.CardPic7 = win.GetFirstGroup().AddControl("CardPic7", Control.ControlKind.Text2, 
                "MWIN_TEXBUT_DEFAULT", "",
                459f, 275f, 52f, 80f);
            if (this.CardPic7 == null) work = false;
            else
            {
                this.CardPic7.SetFont("Main");
                this.CardPic7.SetColour(1f, 1, 1f, 0.7f);
                this.CardPic7.SetScale(1, 1);
                this.CardPic7.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
            }

            this.CardPic8 = win.GetFirstGroup().AddControl("CardPic8", Control.ControlKind.Text2, 
                "MWIN_TEXBUT_DEFAULT", "",
                141f, 365f, 52f, 80f);
            if (this.CardPic8 == null) work = false;
            else
            {
                this.CardPic8.SetFont("Main");
                this.CardPic8.SetColour(1f, 1, 1f, 0.7f);
                this.CardPic8.SetScale(1, 1);
                this.CardPic8.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
            }

            this.CardPic9 = win.GetFirstGroup().AddControl("CardPic9", Control.ControlKind.Text2, 
                "MWIN_TEXBUT_DEFAULT", "",
                194f, 365f, 52f, 80f);
            if (this.CardPic9 == null) work = false;
            else
            {
                this.CardPic9.SetFont("Main");
                this.CardPic9.SetColour(1f, 1, 1f, 0.7f);
                this.CardPic9.SetScale(1, 1);
                this.CardPic9.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
            }

            this.CardPic10 = win.GetFirstGroup().AddControl("CardPic10", Control.ControlKind.Text2, 
                "MWIN_TEXBUT_DEFAULT", "",
                247f, 365f, 52f, 80f);
            if (this.CardPic10 == null) work = false;
            else
            {
                this.CardPic10.SetFont("Main");
                this.CardPic10.SetColour(1f, 1, 1f, 0.7f);
                this.CardPic10.SetScale(1, 1);
                this.CardPic10.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
            }

            this.CardPic11 = win.GetFirstGroup().AddControl("CardPic11", Control.ControlKind.Text2, 
                "MWIN_TEXBUT_DEFAULT", "",
                300f, 365f, 52f, 80f);
            if (this.CardPic11 == null) work = false;
            else
            {
                this.CardPic11.SetFont("Main");
                this.CardPic11.SetColour(1f, 1, 1f, 0.7f);
                this.CardPic11.SetScale(1, 1);
                this.CardPic11.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
            }

            this.CardPic12 = win.GetFirstGroup().AddControl("CardPic12", Control.ControlKind.Text2, 
                "MWIN_TEXBUT_DEFAULT", "",
                353f, 365f, 52f, 80f);
            if (this.CardPic12 == null) work = false;
            else
            {
                this.CardPic12.SetFont("Main");
                this.CardPic12.SetColour(1f, 1, 1f, 0.7f);
                this.CardPic12.SetScale(1, 1);
                this.CardPic12.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
            }

            this.CardPic13 = win.GetFirstGroup().AddControl("CardPic13", Control.ControlKind.Text2, 
                "MWIN_TEXBUT_DEFAULT", "",
                406f, 365f, 52f, 80f);
            if (this.CardPic13 == null) work = false;
            else
            {
                this.CardPic13.SetFont("Main");
                this.CardPic13.SetColour(1f, 1, 1f, 0.7f);
                this.CardPic13.SetScale(1, 1);
                this.CardPic13.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
            }

            this.CardPic14 = win.GetFirstGroup().AddControl("CardPic14", Control.ControlKind.Text2, 
                "MWIN_TEXBUT_DEFAULT", "",
                459.11f, 365f, 52f, 80f);
            if (this.CardPic14 == null) work = false;
            else
            {
                this.CardPic14.SetFont("Main");
                this.CardPic14.SetColour(1f, 1, 1f, 0.7f);
                this.CardPic14.SetScale(1, 1);
                this.CardPic14.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
            }





            //
            // BIG PICs
            //
            this.CardBigPic1 = win.GetFirstGroup().AddControl("CardBigPic1", Control.ControlKind.Text2,
                "MWIN_TEXBUT_DEFAULT", "",
                146f, 305f, 88f, 140f);
            // Four larger slots, each 88 by 140, step by 91 from x 146 to 419, giving 3-unit gaps
            // and a right edge of 507. They span y 305 to 445, the same area as the small slots.
            // All of them are created, and nothing in this method hides either set.
            if (this.CardBigPic1 == null) work = false;
            else
            {
                this.CardBigPic1.SetFont("Main");
                this.CardBigPic1.SetColour(1f, 1, 1f, 0.7f);
                this.CardBigPic1.SetScale(1, 1);
                this.CardBigPic1.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
            }

            this.CardBigPic2 = win.GetFirstGroup().AddControl("CardBigPic2", Control.ControlKind.Text2,
                "MWIN_TEXBUT_DEFAULT", "",
                237f, 305f, 88f, 140f);
            if (this.CardBigPic2 == null) work = false;
            else
            {
                this.CardBigPic2.SetFont("Main");
                this.CardBigPic2.SetColour(1f, 1, 1f, 0.7f);
                this.CardBigPic2.SetScale(1, 1);
                this.CardBigPic2.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
            }

            this.CardBigPic3 = win.GetFirstGroup().AddControl("CardBigPic3", Control.ControlKind.Text2,
                "MWIN_TEXBUT_DEFAULT", "",
                328f, 305f, 88f, 140f);
            if (this.CardBigPic3 == null) work = false;
            else
            {
                this.CardBigPic3.SetFont("Main");
                this.CardBigPic3.SetColour(1f, 1, 1f, 0.7f);
                this.CardBigPic3.SetScale(1, 1);
                this.CardBigPic3.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
            }

            this.CardBigPic4 = win.GetFirstGroup().AddControl("CardBigPic4", Control.ControlKind.Text2,
                "MWIN_TEXBUT_DEFAULT", "",
                419f, 305f, 88f, 140f);
            if (this.CardBigPic4 == null) work = false;
            else
            {
                this.CardBigPic4.SetFont("Main");
                this.CardBigPic4.SetColour(1f, 1, 1f, 0.7f);
                this.CardBigPic4.SetScale(1, 1);
                this.CardBigPic4.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
            }


            // Two largest slots, each 129 by 165, sit at x 187 to 316 and 333 to 462 and span y
            // 280 to 445. Like the other slots they end at y 445, inside the window's 450 height.
            this.CardBiggestPic1 = win.GetFirstGroup().AddControl("CardBiggestPic1", Control.ControlKind.Text2,
                "MWIN_TEXBUT_DEFAULT", "",
                187, 280f, 129f, 165f);
            if (this.CardBiggestPic1 == null) work = false;
            else
            {
                this.CardBiggestPic1.SetFont("Main");
                this.CardBiggestPic1.SetColour(1f, 1, 1f, 0.7f);
                this.CardBiggestPic1.SetScale(1, 1);
                this.CardBiggestPic1.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
            }

            this.CardBiggestPic2 = win.GetFirstGroup().AddControl("CardBiggestPic2", Control.ControlKind.Text2,
                "MWIN_TEXBUT_DEFAULT", "",
                333f, 280f, 129f, 165f);
            if (this.CardBiggestPic2 == null) work = false;
            else
            {
                this.CardBiggestPic2.SetFont("Main");
                this.CardBiggestPic2.SetColour(1f, 1, 1f, 0.7f);
                this.CardBiggestPic2.SetScale(1, 1);
                this.CardBiggestPic2.SetAlignment(App.TextRenderer.HorizontalAlignment.Center);
            }



            // The note sits at the top right, x 305 to 635 and y 5 to 20. It is the only control
            // scaled below 1 (0.75 wide, 0.9 high) and the only one given a separate text colour.
            // Its literal text gets no text key.
            this.NoteLabel = win.GetFirstGroup().AddControl("Note", Control.ControlKind.Text2,
                "MWIN_TEXBUT_NONE", "This deck is located in <>",
                305f, 5f, 330f, 15f);
            if (this.NoteLabel == null) work = false;
            else
            {
                this.NoteLabel.SetFont("Main");
                this.NoteLabel.SetColour(1f, 1, 1f, 0.7f);
                this.NoteLabel.SetScale(0.75f, 0.9f);
                this.NoteLabel.SetAlignment(App.TextRenderer.HorizontalAlignment.Right);
                this.NoteLabel.SetTextColour(1f, 1, 1f, 0.7511109f);
            }


            //Final
            //
            if (!work)
            {
                // One or more failed adds are logged once here and make the whole call return
                // false, even though the other controls remain in the window.
                App.Log2.Error("Could not add button(s) to window");
                return false;
            }

            return true;
        }
    }
}
