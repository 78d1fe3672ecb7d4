using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;


namespace DeckGenerator
{
  /// <summary>
  /// Settings screen for the ranks: which ranks to include, where each rank sits on the texture
  /// image and how big it is, and which face cards get a transparent part. All layout is in fixed
  /// 640 by 480 window coordinates.
  /// </summary>
  public class RanksWindow : Core.ScreenElement 
  {
    /**
      * The game that hosts this menu window.
      */
    public App.AppGame Surface;

    /**
      * Collection for this menu window.
      */
    public Core.WindowGroup RanksCollection;

    /**
      * The default window.
      */
    public Core.Window MainWindow;

    /**
      * Main requested ranks.
      */
    public Core.Control SysRanksButton;

    /**
      * Text before the field for the sort-of range of ranks to get.
      */
    public Core.Control RanksLabel;

    /**
      * Field for what sort-of range of ranks to get.
      */
    public Core.Control RanksInput;

    /**
      * Field under the ranks field.
      */
    public Core.Control RanksOnToggle;

    /**
      * Field for using the extra-fade function.
      */
    public Slider RankAlphaInput;

    /**
      * Field for the range of face cards that won't be transparent, when using the extra fade function.
      */
    public Core.Control RankTransInput;

    /**
      * Text before the field that says if some of the face cards will have transparent backgrounds.
      */
    public Core.Control RankTransLabel;

    /**
      * Field for texture X position to say where each rank is on the texture image file.
      */
    public Slider RankXInput;

    /**
      * Field for texture Y position to say where each rank is on the texture image file.
      */
    public Slider RankYInput;

    /**
      * Field for the width of each rank on the texture image file.
      */
    public Slider RankWidthInput;

    /**
      * Field for the height of each rank on the texture image file.
      */
    public Slider RankHeightInput;


    /**
      * Constructor.
      * Gets all the other class objects relative to this menu window.
      * @param d A 'mwinp', that contains the main game stuff.
      * @param e The return window.
      */
    public RanksWindow (Core.MessageWindowManager d, Core.ScreenHost e) : base (d, e)
    {
      // Surface is cleared first so that it stays null when no host with a screen is given.
      Surface = null;
      // Initialize clears the collection, window and control fields, so a new instance holds no
      // references until Bind builds them.
      this.Initialize ();
      if (e != null)
      {
        this.SetController (e);
      }
      // Screen may already be set by the base constructor even when no host is passed, so Surface
      // is taken from it here as well.
      if (Screen != null)
      {
        Surface = Screen.Host;
      }
    }


    /**
      * Constructor.
      * Gets all the other class objects relative to this menu window.
      * @param d The return window.
      */
    public RanksWindow (Core.ScreenHost d) : base (d)
    {
      Surface = null;
      this.Initialize ();
      if (d != null)
      {
        this.SetController (d);
      }
      if (Screen != null)
      {
        Surface = Screen.Host;
      }
    }


    /**
      * Gets all the other class objects relative to this menu window.
      * @param d The return window.
      */
    public void SetController (Core.ScreenHost d)
    {
      // Screen.Host is read two lines below, so the host must expose a screen as well as being
      // non-null.
      App.Log2.Assert ((d != null) && (d.GetScreen () != null), "");
      base.SetController (d);
      Screen = d.GetScreen ();
      Surface = Screen.Host;
    }


    /**
      * Sets the return to a set value, and changes whether to show the window or not, according to what this class offers.
      * @param d The return window to use, that decides whether to show the window or not.
      * @param e A shortcut for what window to next show: if a window class should be shown should be known already as it was called that way.
      * @return False if this class could not be shown, for whatever reason, true if it could.
      */
    public bool AttachAndDispatch (Core.ScreenHost d, App.ScreenId e)
    {
      // The controller is set before TryEnter so that Screen and Surface already point at this
      // host when the host decides whether to enter.
      App.Log2.Assert (d != null, "");
      this.SetController (d);
      return d.TryEnter (e, this);
    }


    public override void ApplyData (object d)
    {
      // Nothing.
    }


    public override void Update ()
    {
      // Nothing.
    }


    public override void HandleEvent (Core.ScreenView d)
    {
      // Nothing.
    }


    /// <summary>
    /// Always returns false, so this window handles no control event itself.
    /// </summary>
    public override bool Dispatch (Core.Control d, Core.Control.ControlEvent e)
    {
      return false;
    }


    /// <summary>
    /// Fails when there is no manager or when the collection cannot be built. The manager's desktop
    /// is passed in explicitly rather than relying on the null fallback.
    /// </summary>
    public override bool Bind (Core.MessageWindowManager d)
    {
      if (d == null)
      {
        App.Log2.Error ("No mwinp");
        return false;
      }
      else
      {
        if (this.GetOrCreateRanksCollection (d, d.GetDesktop ()) == null)
        {
          return false;
        }
      }
      return true;
    }


    /**
      * Add a collection with the given details.
      * @param d Menu window plugin class.
      * @param e Collection manager, or null for the default one.
      * @return The new collection.
      */
    public Core.WindowGroup GetOrCreateRanksCollection (Core.MessageWindowManager d, Core.CollectionManager e)
    {
      // Cleared first so that on any failure path the field is null, not left pointing at an
      // earlier collection.
      RanksCollection = null;
      if (d == null)
      {
        App.Log2.Error ("No mwinp");
        return null;
      }

      Core.CollectionManager f;
      if (e != null)
      {
        f = e;
      }
      else
      {
        f = d.GetDesktop ();
        if (f == null)
        {
          App.Log2.Error ("Could not get default desktop");
          return null;
        }
      }

      // Each of the three settings windows uses its own collection name: DeckGenRanks,
      // DeckGenShapes and DeckGenSuits.
      Core.WindowGroup g = f.AddCollection ("DeckGenRanks");
      if (g != null)
      {
        bool h = false;
        // CreateWindow later sets this group's layout to Desktop, so the value copied here does
        // not outlast window creation.
        g.SetLayout (d.GetLayout ());
        // Both layouts build the same window, and the flag ensures it is built exactly once.
        if (d.GetLayout () == App.AppGame.Layout.PhonePortrait)
        {
          CreateWindow (g);
          h = true;
        }
        if (!h)
        {
          CreateWindow (g);
          h = true;
        }
      }
      else
      {
        App.Log2.Error ("Could not create collection 'DeckGenRanks'");
        return null;
      }

      RanksCollection = g;
      return g;
    }


    /**
      * Sets window to set layout.
      * @param d Theme.
      * @param e Setting window.
      * @return False if there is no window, true otherwise.
      */
    public bool ApplyLayout (App.AppGame.Layout d, Core.Window e)
    {
      // Returns false only when no window is given. The result of adding the controls is not
      // passed on to the caller.
      if (e == null)
      {
        App.Log2.ReportDoesNotExist (null);
        return false;
      }

      bool f = false;
      if (d == App.AppGame.Layout.PhonePortrait)
      {
        AddRanksControls (e);
        f = true;
      }
      if (!f)
      {
        AddRanksControls (e);
        f = true;
      }

      return f;
    }


    public Core.Window CreateWindow (Core.WindowGroup d)
    {
      MainWindow = null;
      // Fixed 640 by 480 at the origin, with no title bar, buttons or dragging. This lets every
      // control use absolute coordinates inside it.
      Core.Window.WindowOptions f = new Core.Window.WindowOptions ()
      {
      Placement = Core.Window.WindowPlacement.Default,
      X = 0f,
      Y = 0f,
      Width = 640f,
      Height = 480f,
      DragMode = Core.Window.DragMode.None,
      HasTitleBar = false,
      HasHideButton = false,
      HasExtraButton = false,
      BackgroundTexture = "MWIN_TEXBUT_NONE",
      Title = null,
      TitleKey = null,
      BorderTexture = "MWIN_TEXBUT_NONE",
      Font = "MWIN_FONT_DEFAULT",
      HideTexture = null,
      HideButtonText = null,
      HideButtonToken = null,
      ExtraButtonText = null,
      ExtraButtonToken = null,
      ExtraTexture = null};
      d.SetLayout (App.AppGame.Layout.Desktop);
      MainWindow = d.AddWindow ("MainWin", f);
      if (MainWindow == null)
      {
        App.Log2.Error ("Could not add window");
        return null;
      }
      // The window itself is fully opaque white, while each control sets its own alpha of 0.7.
      MainWindow.SetColour (1f, 1f, 1f, 1f);
      MainWindow.SetScale (1f, 1f);
      MainWindow.SetAlignment (App.TextRenderer.HorizontalAlignment.Left);
      // A zero scroll range means everything must fit in 480 of height. The tallest control, the
      // side panel, ends at 80 + 355 = 435.
      MainWindow.SetScrollRange (0f, 0f);
      // A failure here is only logged. The window is still returned, holding whichever controls
      // were created.
      if (!AddRanksControls (MainWindow))
      {
        App.Log2.Error ("Could not add buttons to window");
      }
      MainWindow.SetPopupMenu (this);
      return MainWindow;
    }


    /**
      * Add buttons to the window, to later be used.
      * @param d The window.
      * @return True if the buttons are added, false otherwise.
      */
    public bool AddRanksControls (Core.Window d)
    {
      // All control fields are cleared first, so any control that fails to be added stays null,
      // not stale.
      SysRanksButton = null;
      RanksLabel = null;
      RanksInput = null;
      RanksOnToggle = null;
      RankAlphaInput = null;
      RankTransInput = null;
      RankTransLabel = null;
      RankXInput = null;
      RankYInput = null;
      RankWidthInput = null;
      RankHeightInput = null;
      if (d == null)
      {
        App.Log2.Error ("No window");
        return false;
      }

      // Cleared on any failed control, but the remaining controls are still added. The method then
      // reports false once at the end.
      bool j = true;
      // Side panel from x 524 to 524 + 109 = 633, inside the 640 width, and from y 80 to 435. It
      // sits just right of the input column, which ends at 132 + 384 = 516.
      Core.Control f = d.GetFirstGroup ().AddControl ("SysRanks", Core.Control.ControlKind.List, "MWIN_TEXBUT_DEFAULT", "",
      524f, 80f,
      109f, 355f);
      if (f != null)
      {
        f.SetFont ("Main");
        f.SetColour (1f, 1f, 1f, 0.7f);
        f.SetScale (1f, 1f);
        f.SetAlignment (App.TextRenderer.HorizontalAlignment.Left);

        SysRanksButton = f;
      }
      else
      {
        j = false;
      }

      // Right-aligned label ending at 15.41 + 114 = 129.41, leaving a gap of about 3 before the
      // field at 132.41.
      Core.Control g = d.GetFirstGroup ().AddControl ("RanksText", Core.Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Ranks",
      15.41f, 80.07f,
      114f, 19f);
      if (g != null)
      {
        g.SetFont ("Main");
        g.SetColour (1f, 1f, 1f, 0.7f);
        g.SetScale (1f, 1f);
        g.SetAlignment (App.TextRenderer.HorizontalAlignment.Right);
        g.SetTextKey ("DeckGen_RanksText");

        RanksLabel = g;
      }
      else
      {
        j = false;
      }

      Core.Control h = d.GetFirstGroup ().AddControl ("Ranks", Core.Control.ControlKind.Input2, "MWIN_TEXBUT_DEFAULT", "",
      132.41f, 80.07f,
      384f, 19f);
      if (h != null)
      {
        h.SetFont ("Main");
        h.SetColour (1f, 1f, 1f, 0.7f);
        h.SetScale (1f, 1f);
        h.SetAlignment (App.TextRenderer.HorizontalAlignment.Center);

        RanksInput = h;
      }
      else
      {
        j = false;
      }

      // Second field on the row at y 111, under the ranks field, which ends at 80.07 + 19 = 99.07.
      Core.Control i = d.GetFirstGroup ().AddControl ("RanksOn", Core.Control.ControlKind.Input2, "MWIN_TEXBUT_DEFAULT", "",
      132f, 111f,
      384f, 20f);
      if (i != null)
      {
        i.SetPressed (true);
        i.SetFont ("Main");
        i.SetColour (1f, 1f, 1f, 0.7f);
        i.SetScale (1f, 1f);
        i.SetAlignment (App.TextRenderer.HorizontalAlignment.Center);

        RanksOnToggle = i;
      }
      else
      {
        j = false;
      }

      // Shares the row at y 232 with the transparent-part label (302 to 416.51) and field (417.76
      // to 517). The slider ends at 132 + 165 = 297, leaving room for the label.
      Slider f2 = d.GetFirstGroup ().AddSlider ("RankAlpha", "MWIN_TEXBUT_DEFAULT", "Extra Fade",
      132f, 232f,
      165f, 20f);
      if (f2 != null)
      {
        (f2 as Core.Control).SetPressed (true);
        f2.SetFont ("Main");
        f2.SetColour (1f, 1f, 1f, 0.7f);
        f2.SetScale (1f, 1f);
        (f2 as Core.Control).SetAlignment (App.TextRenderer.HorizontalAlignment.Center);
        f2.SetTextKey ("DeckGenCourts_CourtAlpha");

        RankAlphaInput = f2;
      }
      else
      {
        j = false;
      }

      Core.Control k = d.GetFirstGroup ().AddControl ("RankTrans", Core.Control.ControlKind.Input2, "MWIN_TEXBUT_DEFAULT", "",
      417.76f, 232f,
      99.24f, 20f);
      if (k != null)
      {
        k.SetPressed (true);
        k.SetFont ("Main");
        k.SetColour (1f, 1f, 1f, 0.7f);
        k.SetScale (1f, 1f);
        k.SetAlignment (App.TextRenderer.HorizontalAlignment.Center);

        RankTransInput = k;
      }
      else
      {
        j = false;
      }

      Core.Control f3 = d.GetFirstGroup ().AddControl ("RankTransText", Core.Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Transparent Part:",
      302f, 232f,
      114.51f, 20f);
      if (f3 != null)
      {
        f3.SetPressed (true);
        f3.SetFont ("Main");
        f3.SetColour (1f, 1f, 1f, 0.7f);
        f3.SetScale (1f, 1f);
        f3.SetAlignment (App.TextRenderer.HorizontalAlignment.Right);
        f3.SetTextKey ("DeckGenRanks_RankTransText");

        RankTransLabel = f3;
      }
      else
      {
        j = false;
      }

      // The X, Y, width and height sliders sit at y 139, 162.33, 185.67 and 209, about 23.33
      // apart. Each is 20 high, so they do not overlap.
      Slider l = d.GetFirstGroup ().AddSlider ("RankX", "MWIN_TEXBUT_DEFAULT", "Rank X Pos",
      132f, 139f,
      384f, 20f);
      if (l != null)
      {
        (l as Core.Control).SetPressed (true);
        l.SetFont ("Main");
        l.SetColour (1f, 1f, 1f, 0.7f);
        l.SetScale (1f, 1f);
        (l as Core.Control).SetAlignment (App.TextRenderer.HorizontalAlignment.Center);
        l.SetTextKey ("DeckGen_RankX");

        RankXInput = l;
      }
      else
      {
        j = false;
      }

      Slider m = d.GetFirstGroup ().AddSlider ("RankY", "MWIN_TEXBUT_DEFAULT", "Rank Y Pos",
      132f, 162.33f,
      384f, 20f);
      if (m != null)
      {
        (m as Core.Control).SetPressed (true);
        m.SetFont ("Main");
        m.SetColour (1f, 1f, 1f, 0.7f);
        m.SetScale (1f, 1f);
        (m as Core.Control).SetAlignment (App.TextRenderer.HorizontalAlignment.Center);
        m.SetTextKey ("DeckGen_RankY");

        RankYInput = m;
      }
      else
      {
        j = false;
      }

      Slider n = d.GetFirstGroup ().AddSlider ("RankW", "MWIN_TEXBUT_DEFAULT", "Rank Width",
      132f, 185.67f,
      384f, 20f);
      if (n != null)
      {
        (n as Core.Control).SetPressed (true);
        n.SetFont ("Main");
        n.SetColour (1f, 1f, 1f, 0.7f);
        n.SetScale (1f, 1f);
        (n as Core.Control).SetAlignment (App.TextRenderer.HorizontalAlignment.Center);
        n.SetTextKey ("DeckGen_RankW");

        RankWidthInput = n;
      }
      else
      {
        j = false;
      }

      Slider o = d.GetFirstGroup ().AddSlider ("RankH", "MWIN_TEXBUT_DEFAULT", "Rank Height",
      132f, 209f,
      384f, 20f);
      if (o != null)
      {
        (o as Core.Control).SetPressed (true);
        o.SetFont ("Main");
        o.SetColour (1f, 1f, 1f, 0.7f);
        o.SetScale (1f, 1f);
        (o as Core.Control).SetAlignment (App.TextRenderer.HorizontalAlignment.Center);
        o.SetTextKey ("DeckGen_RankH");

        RankHeightInput = o;
      }
      else
      {
        j = false;
      }

      if (j == false)
      {
        App.Log2.Error ("Could not add button(s) to window");
        return false;
      }
      return true;
    }


    /// <summary>
    /// Only references are dropped here. Controls already added to a window are not removed by
    /// this.
    /// </summary>
    public override void Initialize ()
    {
      // Undo getting things.
      RanksCollection = null;

      MainWindow = null;

      SysRanksButton = null;
      RanksLabel = null;
      RanksInput = null;
      RanksOnToggle = null;
      RankAlphaInput = null;
      RankTransInput = null;
      RankTransLabel = null;
      RankXInput = null;
      RankYInput = null;
      RankWidthInput = null;
      RankHeightInput = null;
    }
  }
}
