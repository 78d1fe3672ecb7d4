using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;


namespace DeckGenerator
{
  /// <summary>
  /// Settings screen with one shape field plus a side panel, laid out in the same fixed 640 by 480
  /// window as the ranks screen.
  /// </summary>
  public class ShapesWindow : Core.ScreenElement 
  {
    /**
      * The game that hosts this menu window.
      */
    public App.AppGame Surface;

    /**
      * Collection for this menu window.
      */
    public Core.WindowGroup ShapesCollection;

    /**
      * The default window.
      */
    public Core.Window ShapesMainWindow;

    /**
      * Text before the shape field.
      */
    public Core.Control ShapeTextLabel;
    
    /**
      * Field for the shape.
      */
    public Core.Control ShapeInput;

    /**
      * System shape text for instructions.
      */
    public Core.Control SysShapeButton;


    /**
      * Constructor.
      * Gets all the other class objects relative to this menu window.
      * @param d A 'mwinp', that contains the main game stuff.
      * @param e The return window.
      */
    public ShapesWindow (Core.MessageWindowManager d, Core.ScreenHost e) : base (d, e)
    {
      // Cleared first so that Surface stays null when no host with a screen is given.
      Surface = null;
      this.Initialize ();
      if (e != null)
      {
        this.SetController (e);
      }
      // The base constructor may have set Screen even with a null host, so Surface is read from it
      // too.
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
    public ShapesWindow (Core.ScreenHost d) : base (d)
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
      // Screen.Host is read below, so the host must have a screen.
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
      // Attaches first so that Screen and Surface refer to this host before TryEnter runs.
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
    /// Always returns false, so no control event is handled here.
    /// </summary>
    public override bool Dispatch (Core.Control d, Core.Control.ControlEvent e)
    {
      return false;
    }


    public override bool Bind (Core.MessageWindowManager d)
    {
      if (d == null)
      {
        App.Log2.Error ("No mwinp");
        return false;
      }
      else
      {
        // The manager's desktop is passed explicitly. A null desktop makes collection creation
        // fail, and so does Bind.
        if (this.GetOrCreateShapesCollection (d, d.GetDesktop ()) == null)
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
    public Core.WindowGroup GetOrCreateShapesCollection (Core.MessageWindowManager d, Core.CollectionManager e)
    {
      // Cleared first so that a failed call leaves no earlier collection in the field.
      ShapesCollection = null;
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

      Core.WindowGroup g = f.AddCollection ("DeckGenShapes");
      if (g != null)
      {
        bool h = false;
        // Overridden to Desktop inside CreateWindow.
        g.SetLayout (d.GetLayout ());
        // Both layouts create the same single window.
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
        App.Log2.Error ("Could not create collection 'DeckGenShapes'");
        return null;
      }

      ShapesCollection = g;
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
      // True whenever a window is given, whether or not every control was added.
      if (e == null)
      {
        App.Log2.ReportDoesNotExist (null);
        return false;
      }

      bool f = false;
      if (d == App.AppGame.Layout.PhonePortrait)
      {
        AddShapesControls (e);
        f = true;
      }
      if (!f)
      {
        AddShapesControls (e);
        f = true;
      }

      return f;
    }


    public Core.Window CreateWindow (Core.WindowGroup d)
    {
      ShapesMainWindow = null;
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
      // The group is set to Desktop after the layout was copied from the manager, so this value is
      // the one that stays.
      d.SetLayout (App.AppGame.Layout.Desktop);
      ShapesMainWindow = d.AddWindow ("MainWin", f);
      if (ShapesMainWindow == null)
      {
        App.Log2.Error ("Could not add window");
        return null;
      }
      ShapesMainWindow.SetColour (1f, 1f, 1f, 1f);
      ShapesMainWindow.SetScale (1f, 1f);
      ShapesMainWindow.SetAlignment (App.TextRenderer.HorizontalAlignment.Left);
      // With no scroll range, all content must fit inside 480 of height. The panel ends at 80 +
      // 355 = 435.
      ShapesMainWindow.SetScrollRange (0f, 0f);
      // Failure is logged only, and the partly filled window is still returned.
      if (!AddShapesControls (ShapesMainWindow))
      {
        App.Log2.Error ("Could not add buttons to window");
      }
      ShapesMainWindow.SetPopupMenu (this);
      return ShapesMainWindow;
    }


    /**
      * Add buttons to the window, to later be used.
      * @param d The window.
      * @return True if the buttons are added, false otherwise.
      */
    public bool AddShapesControls (Core.Window d)
    {
      // Fields are cleared first so that controls that fail to add remain null.
      ShapeTextLabel = null;
      ShapeInput = null;
      SysShapeButton = null;
      if (d == null)
      {
        App.Log2.Error ("No window");
        return false;
      }

      // Set false by any failed control. The remaining controls are still attempted before the
      // single error at the end.
      bool e = true;
      // Label from x 15 to 129, with the field starting at 132 on the same row at y 80.
      Core.Control f = d.GetFirstGroup ().AddControl ("ShapeText", Core.Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Shape",
      15f, 80f,
      114f, 19f);
      if (f != null)
      {
        f.SetFont ("Main");
        f.SetColour (1f, 1f, 1f, 0.7f);
        f.SetScale (1f, 1f);
        f.SetAlignment (App.TextRenderer.HorizontalAlignment.Right);
        f.SetTextKey ("DeckGen_ShapeText");

        ShapeTextLabel = f;
      }
      else
      {
        e = false;
      }

      Core.Control g = d.GetFirstGroup ().AddControl ("Shape", Core.Control.ControlKind.Input2, "MWIN_TEXBUT_DEFAULT", "",
      132f, 80f,
      384f, 19f);
      if (g != null)
      {
        g.SetFont ("Main");
        g.SetColour (1f, 1f, 1f, 0.7f);
        g.SetScale (1f, 1f);
        g.SetAlignment (App.TextRenderer.HorizontalAlignment.Center);

        ShapeInput = g;
      }
      else
      {
        e = false;
      }

      // Side panel from x 524 to 633 and y 80 to 435, clear of the field, which ends at 132 + 384
      // = 516.
      Core.Control h = d.GetFirstGroup ().AddControl ("SysShape", Core.Control.ControlKind.List, "MWIN_TEXBUT_DEFAULT", "",
      524f, 80f,
      109f, 355f);
      if (h != null)
      {
        h.SetFont ("Main");
        h.SetColour (1f, 1f, 1f, 0.7f);
        h.SetScale (1f, 1f);
        h.SetAlignment (App.TextRenderer.HorizontalAlignment.Left);

        SysShapeButton = h;
      }
      else
      {
        e = false;
      }

      if (e == false)
      {
        App.Log2.Error ("Could not add button(s) to window");
        return false;
      }
      return true;
    }


    /// <summary>
    /// Drops references only. Controls already in a window stay there.
    /// </summary>
    public override void Initialize ()
    {
      // Undo getting things.
      ShapesCollection = null;

      ShapesMainWindow = null;

      ShapeTextLabel = null;
      ShapeInput = null;
      SysShapeButton = null;
    }
  }
}
