/*
 * Builds a lights settings screen: a window group named "Lights" holding one 640x480 window filled
 * with labels, text inputs, sliders, a colour picker and two background panels. The constructors
 * clear every widget field through Initialize and then attach to a host through SetController,
 * which also caches Screen and Manager. Bind is the call that creates the interface: it passes the
 * message window manager's desktop to CreateLightsCollection, which adds the group and calls
 * CreateMainWindow, which in turn calls CreateControls to place each widget. Public fields keep
 * references to the created widgets so other code can read them after Bind.
 */
namespace DeckGenerator
{
    /// <summary>
    /// Screen element whose widget fields stay null until CreateControls runs, and stay null for
    /// any widget whose add call failed.
    /// </summary>
    public class LightsPanel : Core.ScreenElement
    {
        /// <summary>
        /// Host game taken from Screen.Host; it stays null while no screen is set.
        /// </summary>
        public App.AppGame Manager;
        /// <summary>
        /// Set only when CreateLightsCollection succeeds; each call first resets it to null.
        /// </summary>
        public Core.WindowGroup   LightsCollection;
        public Core.Window   MainWindow;
        public Core.Control   BackPanel;
        public Core.Control   SystemLabel;
        public Core.Control   SystemValue;
        public Core.Control   AmbientLevelLabel;
        /// <summary>
        /// Typed as Slider rather than Control because AddSlider creates it; the same holds for the
        /// other Slider fields.
        /// </summary>
        public Slider     AmbientLevelValue;
        public Core.Control   ColourSetLabel;
        public Core.Control   ColourSetValue;
        public HsvColourPicker     CustomColourPicker;
        public Core.Control   IntensityLabel;
        public Slider     IntensityValue;
        public Core.Control   YPosLabel;
        public Slider     YPosValue;
        public Core.Control   HeightLabel;
        public Slider     HeightValue;
        /// <summary>
        /// Right-hand panel, the same 290x270 size as BackPanel, placed at x=330.
        /// </summary>
        public Core.Control   RenderBackPanel;

        
        /// <summary>
        /// Manager is cleared, then refilled from Screen only if a screen ends up set, so a null
        /// host leaves it null.
        /// </summary>
        public LightsPanel (Core.MessageWindowManager m, Core.ScreenHost gp) : base (m, gp)
        {
            this.Manager = null;

            // Runs before SetController so every widget field starts out null.
            this.Initialize ();
            // Skipped for a null host because SetController asserts that both host and screen are
            // non-null.
            if (gp != null)
            {
                this.SetController (gp);
            }

            // Repeats the assignment SetController already makes; when gp is null it uses whatever
            // Screen already holds.
            if (this.Screen != null)
            {
                this.Manager = this.Screen.Host;
            }
        }

        
        /// <summary>
        /// Same steps as the other constructor, but no message window manager is passed to the base
        /// class.
        /// </summary>
        public LightsPanel (Core.ScreenHost gp) : base (gp)
        {
            this.Manager = null;

            this.Initialize ();
            if (gp != null)
            {
                this.SetController (gp);
            }

            if (this.Screen != null)
            {
                this.Manager = this.Screen.Host;
            }
        }

        
        /// <summary>
        /// Manager is read from the Screen assigned just before it, so the two assignments must
        /// stay in this order.
        /// </summary>
        public void SetController (Core.ScreenHost gp)
        {
            App.Log2.Assert (gp != null && gp.GetScreen () != null, "");

            base.SetController (gp);
            this.Screen = gp.GetScreen ();
            this.Manager = this.Screen.Host;
        }

        
        /// <summary>
        /// Attaches to the host, then asks it to enter screen id m with this panel; the result is
        /// whatever TryEnter reports.
        /// </summary>
        public bool AttachWithOptions (Core.ScreenHost gp, App.ScreenId m)
        {
            App.Log2.Assert (gp != null, "");
            this.SetController (gp);
            return gp.TryEnter (m, this);
        }

        
        /// <summary>
        /// Incoming data is ignored; the body is empty.
        /// </summary>
        public override void ApplyData (object m)
        {
        }


        
        public override void Update ()
        {
        }
        
        
        public override void HandleEvent (Core.ScreenView m)
        {
        }

        
        /// <summary>
        /// Returns false for every control and event, so no event is marked as handled here.
        /// </summary>
        public override bool Dispatch (Core.Control m, Core.Control.ControlEvent gp)
        {
            return false;
        }

        
        /// <summary>
        /// Returns false only when the manager is null or no collection could be added.
        /// CreateLightsCollection ignores the result of CreateMainWindow, so Bind still returns
        /// true when the window or some widgets could not be created.
        /// </summary>
        public override bool Bind (Core.MessageWindowManager m)
        {
            if (m == null)
            {
                App.Log2.Error ("No mwinp");
                return false;
            }

            // The desktop is passed as the parent, so the fallback inside CreateLightsCollection
            // only matters for direct callers passing null.
            if (this.CreateLightsCollection (m, m.GetDesktop ()) == null)
            {
                return false;
            }
            return true;
        }


        
        /// <summary>
        /// Parent is gp when given, otherwise the manager's desktop. A null manager, a missing
        /// desktop or a failed group add each log an error and return null.
        /// </summary>
        public Core.WindowGroup CreateLightsCollection (Core.MessageWindowManager m, Core.CollectionManager gp)
        {
            // Cleared first so a failed call never leaves a group from an earlier call in place.
            this.LightsCollection = null;

            if (m == null)
            {
                App.Log2.Error ("No mwinp");
                return null;
            }

            Core.CollectionManager bt;

            if (gp != null)
            {
                bt = gp;
            }
            else
            {
                bt = m.GetDesktop ();
                if (bt == null)
                {
                    App.Log2.Error ("Could not get default desktop");
                    return null;
                }
            }

            Core.WindowGroup bs = bt.AddCollection ("Lights");
            if (bs != null)
            {
                bool handled = false;
                // The group takes the manager's current layout here, but CreateMainWindow later
                // forces it to Desktop.
                bs.SetLayout (m.GetLayout ());
                // Both branches make the same call: Desktop builds the window here, and any other
                // layout reaches the second block because handled is still false. Either way the
                // window is built exactly once.
                if (m.GetLayout () == App.AppGame.Layout.Desktop)
                {
                    this.CreateMainWindow (bs);
                    handled = true;
                }

                if (handled == false)
                {
                    this.CreateMainWindow (bs);
                    handled = true;
                }
            }
            else
            {
                App.Log2.Error ("Could not create collection 'Lights'");
                return null;
            }

            // Stored only after the window has been attempted, whether or not it was created.
            this.LightsCollection = bs;
            return (bs);
        }
        
        
        /// <summary>
        /// Returns true for any non-null window, because both branches call CreateControls and its
        /// result is discarded. A null window is reported and gives false.
        /// </summary>
        public bool ApplyLayout (App.AppGame.Layout layout, Core.Window wD)
        {
            if (wD == null)
            {
                App.Log2.ReportDoesNotExist (null);
                return false;
            }

            bool handled = false;
                
            if (layout == App.AppGame.Layout.Desktop)
            {
                this.CreateControls (wD);
                handled = true;
            }

            // Reached only for non-Desktop layouts, which get the same controls as Desktop.
            if (handled == false)
            {
                this.CreateControls (wD);
                handled = true;
            }

            return handled;
        }
        
        
        public Core.Window CreateMainWindow (Core.WindowGroup m)
        {
            // Reset so that a failed AddWindow leaves the field null.
            this.MainWindow = null;

            // Fixed 640x480 window at the origin with no title bar, buttons or dragging; width and
            // height bound the panel coordinates used in CreateControls.
            Core.Window.WindowOptions bps = new Core.Window.WindowOptions ()
            {
                Placement         = Core.Window.WindowPlacement.Default,
                X                 = 0.0f,
                Y                 = 0.0f,
                Width             = 640.0f,
                Height            = 480.0f,
                DragMode          = Core.Window.DragMode.None,
                HasTitleBar       = false,
                HasHideButton     = false,
                HasExtraButton    = false,
                BackgroundTexture = "MWIN_TEXBUT_NONE",
                Title             = null,
                TitleKey              = null,
                BorderTexture     = "MWIN_TEXBUT_NONE",
                Font              = "MWIN_FONT_DEFAULT",
                HideTexture       = null,
                ExtraTexture      = null,
                ExtraButtonText         = null,
                HideButtonText        = null,
                HideButtonToken   = null,
                ExtraButtonToken    = null,
            };

            // Forces the group to Desktop regardless of the layout CreateLightsCollection applied
            // before calling here.
            m.SetLayout (App.AppGame.Layout.Desktop);

            this.MainWindow = m.AddWindow ("MainWin", bps);
            if (this.MainWindow == null)
            {
                App.Log2.Error ("Could not add window");
                return null;
            }

            // Opaque white, unit scale and a zero scroll range, so the window does not scroll.
            this.MainWindow.SetColour (1.0f, 1.0f, 1.0f, 1.0f);
            this.MainWindow.SetScale (1.0f, 1.0f);
            this.MainWindow.SetAlignment (App.TextRenderer.HorizontalAlignment.Left);
            this.MainWindow.SetScrollRange (0.0f, 0.0f);

            // Failure is only logged: the window is still returned, and widgets that did get added
            // stay in place.
            if (this.CreateControls (this.MainWindow) == false)
            {
                App.Log2.Error ("Could not add buttons to window");
            }

            // Registers this panel as the window's popup menu handler.
            this.MainWindow.SetPopupMenu (this);

            return (this.MainWindow);
        }
        
        
        /// <summary>
        /// Adds each widget to the window's first group at absolute positions. A failed add clears
        /// bResult but does not stop the remaining adds, so a partial layout can remain while the
        /// method returns false.
        /// </summary>
        public bool CreateControls (Core.Window n)
        {
            // Cleared first so a repeat call leaves no field pointing at widgets of an earlier
            // window.
            this.BackPanel   = null;
            this.SystemLabel   = null;
            this.SystemValue   = null;
            this.AmbientLevelLabel   = null;
            this.AmbientLevelValue   = null;
            this.ColourSetLabel   = null;
            this.ColourSetValue   = null;
            this.CustomColourPicker   = null;
            this.IntensityLabel   = null;
            this.IntensityValue   = null;
            this.YPosLabel   = null;
            this.YPosValue   = null;
            this.HeightLabel   = null;
            this.HeightValue   = null;
            this.RenderBackPanel   = null;

            if (n == null)
            {
                App.Log2.Error ("No window");
                return false;
            }
            
            bool bResult = true;

            // Left backdrop spanning x 20 to 310 and y 105 to 375, behind the settings column; its
            // empty text makes it purely a textured panel.
            this.BackPanel = n.GetFirstGroup ().AddControl ("Bg", Core.Control.ControlKind.Text2, "Back1", "", 20.0f, 105.0f, 290.0f, 270.0f);
            if (this.BackPanel != null)
            {
                this.BackPanel.SetFont ("Main");
                this.BackPanel.SetColour (1.0f, 1.0f, 1.0f, 0.7f);
                this.BackPanel.SetScale (1.0f, 1.0f);
                this.BackPanel.SetAlignment (App.TextRenderer.HorizontalAlignment.Center);
            }
            else
            {
                bResult = false;
            }
            
            // Each label gets a text key in addition to its literal text, while the value widgets
            // get none.
            this.SystemLabel = n.GetFirstGroup ().AddControl ("SystemText", Core.Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Light System", 55.0f, 105.0f, 219.0f, 18.0f);
            if (this.SystemLabel != null)
            {
                this.SystemLabel.SetFont ("Main");
                this.SystemLabel.SetColour (1.0f, 1.0f, 1.0f, 0.7f);
                this.SystemLabel.SetScale (1.0f, 1.0f);
                this.SystemLabel.SetAlignment (App.TextRenderer.HorizontalAlignment.Center);
                this.SystemLabel.SetTextKey ("Lights_SystemText");
            }
            else
            {
                bResult = false;
            }

            // Input fields start with a single space as their text rather than an empty string.
            this.SystemValue = n.GetFirstGroup ().AddControl ("System", Core.Control.ControlKind.Input2, "MWIN_TEXBUT_DEFAULT", " ", 30.0f, 125.0f, 270.0f, 21.0f);
            if (this.SystemValue != null)
            {
                this.SystemValue.SetFont ("Main");
                this.SystemValue.SetColour (1.0f, 1.0f, 1.0f, 0.7f);
                this.SystemValue.SetScale (1.0f, 1.0f);
                this.SystemValue.SetAlignment (App.TextRenderer.HorizontalAlignment.Center);
            }
            else
            {
                bResult = false;
            }

            this.AmbientLevelLabel = n.GetFirstGroup ().AddControl ("AmbientLevelText", Core.Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Ambient Light Level", 55.0f, 150.0f, 219.0f, 18.0f);
            if (this.AmbientLevelLabel != null)
            {
                this.AmbientLevelLabel.SetFont ("Main");
                this.AmbientLevelLabel.SetColour (1.0f, 1.0f, 1.0f, 0.7f);
                this.AmbientLevelLabel.SetScale (1.0f, 1.0f);
                this.AmbientLevelLabel.SetAlignment (App.TextRenderer.HorizontalAlignment.Center);
                this.AmbientLevelLabel.SetTextKey ("Lights_AmbientLevelText");
            }
            else
            {
                bResult = false;
            }

            // Sliders receive font, colour, scale and alignment the same way as plain controls.
            this.AmbientLevelValue = n.GetFirstGroup ().AddSlider ("AmbientLevel", "MWIN_TEXBUT_DEFAULT", " ", 30.0f, 165.0f, 270.0f, 21.0f);
            if (this.AmbientLevelValue != null)
            {
                this.AmbientLevelValue.SetFont ("Main");
                this.AmbientLevelValue.SetColour (1.0f, 1.0f, 1.0f, 0.7f);
                this.AmbientLevelValue.SetScale (1.0f, 1.0f);
                this.AmbientLevelValue.SetAlignment (App.TextRenderer.HorizontalAlignment.Center);
            }
            else
            {
                bResult = false;
            }

            this.ColourSetLabel = n.GetFirstGroup ().AddControl ("ColourSetText", Core.Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Light Colour", 55.0f, 188.0f, 219.0f, 18.0f);
            if (this.ColourSetLabel != null)
            {
                this.ColourSetLabel.SetFont ("Main");
                this.ColourSetLabel.SetColour (1.0f, 1.0f, 1.0f, 0.7f);
                this.ColourSetLabel.SetScale (1.0f, 1.0f);
                this.ColourSetLabel.SetAlignment (App.TextRenderer.HorizontalAlignment.Center);
                this.ColourSetLabel.SetTextKey ("Lights_ColourSetText");
            }
            else
            {
                bResult = false;
            }

            this.ColourSetValue = n.GetFirstGroup ().AddControl ("ColourSet", Core.Control.ControlKind.Input2, "MWIN_TEXBUT_DEFAULT", " ", 30.0f, 207.0f, 270.0f, 21.0f);
            if (this.ColourSetValue != null)
            {
                this.ColourSetValue.SetFont ("Main");
                this.ColourSetValue.SetColour (1.0f, 1.0f, 1.0f, 0.7f);
                this.ColourSetValue.SetScale (1.0f, 1.0f);
                this.ColourSetValue.SetAlignment (App.TextRenderer.HorizontalAlignment.Center);
            }
            else
            {
                bResult = false;
            }

            // Spans y 230.37 to 283.37, which leaves a gap before the first slider row at 295.
            this.CustomColourPicker = n.GetFirstGroup ().AddColourPicker ("CustomColour", "MWIN_TEXBUT_NONE", " ", 30.0f, 230.37f, 270.0f, 53.0f);
            if (this.CustomColourPicker != null)
            {
                this.CustomColourPicker.SetFont ("Main");
                this.CustomColourPicker.SetColour (1.0f, 1.0f, 1.0f, 0.7f);
                this.CustomColourPicker.SetScale (1.0f, 1.0f);
                this.CustomColourPicker.SetAlignment (App.TextRenderer.HorizontalAlignment.Center);
            }
            else
            {
                bResult = false;
            }

            // Rows at y 295, 320 and 345, spaced 25 apart. Labels sit right-aligned in x 30 to 95,
            // next to sliders in x 100 to 300.
            this.IntensityLabel = n.GetFirstGroup ().AddControl ("IntensityText", Core.Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Intensity", 30.0f, 295.0f, 65.0f, 21.0f);
            if (this.IntensityLabel != null)
            {
                this.IntensityLabel.SetFont ("Main");
                this.IntensityLabel.SetColour (1.0f, 1.0f, 1.0f, 0.7f);
                this.IntensityLabel.SetScale (1.0f, 1.0f);
                this.IntensityLabel.SetAlignment (App.TextRenderer.HorizontalAlignment.Right);
                this.IntensityLabel.SetTextKey ("Lights_Intensity");
            }
            else
            {
                bResult = false;
            }
            
            this.IntensityValue = n.GetFirstGroup ().AddSlider ("Intensity", "MWIN_TEXBUT_DEFAULT", " ", 100.0f, 295.0f, 200.0f, 21.0f);
            if (this.IntensityValue != null)
            {
                this.IntensityValue.SetFont ("Main");
                this.IntensityValue.SetColour (1.0f, 1.0f, 1.0f, 0.7f);
                this.IntensityValue.SetScale (1.0f, 1.0f);
                this.IntensityValue.SetAlignment (App.TextRenderer.HorizontalAlignment.Center);
            }
            else
            {
                bResult = false;
            }
            
            // The label key here is "Lights_PosSetText", which does not follow the field-name
            // pattern used by the other keys.
            this.YPosLabel = n.GetFirstGroup ().AddControl ("YPosText", Core.Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Position", 30.0f, 320.0f, 65.0f, 21.0f);
            if (this.YPosLabel != null)
            {
                this.YPosLabel.SetFont ("Main");
                this.YPosLabel.SetColour (1.0f, 1.0f, 1.0f, 0.7f);
                this.YPosLabel.SetScale (1.0f, 1.0f);
                this.YPosLabel.SetAlignment (App.TextRenderer.HorizontalAlignment.Right);
                this.YPosLabel.SetTextKey ("Lights_PosSetText");
            }
            else
            {
                bResult = false;
            }
            
            this.YPosValue = n.GetFirstGroup ().AddSlider ("YPos", "MWIN_TEXBUT_DEFAULT", " ", 100.0f, 320.0f, 200.0f, 21.0f);
            if (this.YPosValue != null)
            {
                this.YPosValue.SetFont ("Main");
                this.YPosValue.SetColour (1.0f, 1.0f, 1.0f, 0.7f);
                this.YPosValue.SetScale (1.0f, 1.0f);
                this.YPosValue.SetAlignment (App.TextRenderer.HorizontalAlignment.Center);
            }
            else
            {
                bResult = false;
            }
            
            this.HeightLabel = n.GetFirstGroup ().AddControl ("HeightText", Core.Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Height", 30.0f, 345.0f, 65.0f, 21.0f);
            if (this.HeightLabel != null)
            {
                this.HeightLabel.SetFont ("Main");
                this.HeightLabel.SetColour (1.0f, 1.0f, 1.0f, 0.7f);
                this.HeightLabel.SetScale (1.0f, 1.0f);
                this.HeightLabel.SetAlignment (App.TextRenderer.HorizontalAlignment.Right);
                this.HeightLabel.SetTextKey ("Lights_HeightText");
            }
            else
            {
                bResult = false;
            }
            
            this.HeightValue = n.GetFirstGroup ().AddSlider ("Height", "MWIN_TEXBUT_DEFAULT", " ", 100.0f, 345.0f, 200.0f, 21.0f);
            if (this.HeightValue != null)
            {
                this.HeightValue.SetFont ("Main");
                this.HeightValue.SetColour (1.0f, 1.0f, 1.0f, 0.7f);
                this.HeightValue.SetScale (1.0f, 1.0f);
                this.HeightValue.SetAlignment (App.TextRenderer.HorizontalAlignment.Center);
            }
            else
            {
                bResult = false;
            }
            
            // Right backdrop spanning x 330 to 620, which fits inside the 640 window width.
            this.RenderBackPanel = n.GetFirstGroup ().AddControl ("RenderBg", Core.Control.ControlKind.Text2, "Back3", "", 330.0f, 105.0f, 290.0f, 270.0f);
            if (this.RenderBackPanel != null)
            {
                this.RenderBackPanel.SetFont ("Main");
                this.RenderBackPanel.SetColour (1.0f, 1.0f, 1.0f, 0.7f);
                this.RenderBackPanel.SetScale (1.0f, 1.0f);
                this.RenderBackPanel.SetAlignment (App.TextRenderer.HorizontalAlignment.Center);
            }
            else
            {
                bResult = false;
            }

            // A single error is logged for any number of failed widgets.
            if (bResult == false)
            {
                App.Log2.Error ("Could not add button(s) to window");
                return false;
            }

            return true;
        }


        
        /// <summary>
        /// Clears every field except Manager, which the constructors clear themselves.
        /// </summary>
        public override void Initialize ()
        {
            this.LightsCollection   = null;
            this.MainWindow   = null;
            this.BackPanel   = null;
            this.SystemLabel   = null;
            this.SystemValue   = null;
            this.AmbientLevelLabel   = null;
            this.AmbientLevelValue   = null;
            this.ColourSetLabel   = null;
            this.ColourSetValue   = null;
            this.CustomColourPicker   = null;
            this.IntensityLabel   = null;
            this.IntensityValue   = null;
            this.YPosLabel   = null;
            this.YPosValue   = null;
            this.HeightLabel   = null;
            this.HeightValue   = null;
            this.RenderBackPanel   = null;
        }
    }
}
