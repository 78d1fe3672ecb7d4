using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;


namespace DeckGenerator
{
  /// <summary>
  /// Settings screen for suits: which suits to include, which keep their colours, the transparent
  /// part, and a colour picker per suit shape. The diamonds and clubs pickers each have a lock
  /// button.
  /// </summary>
  public class SuitsWindow : Core.ScreenElement 
  {
    /**
      * The game that hosts this menu window.
      */
    public App.AppGame Surface;

    /**
      * Collection for this menu window.
      */
    public Core.WindowGroup SuitsCollection;

    /**
      * The default window.
      */
    public Core.Window SuitsMainWindow;

    
    /**
      * System suits for instructions.
      */
    public Core.Control SysSuitsButton;

    /**
      * Text before the field for saying what suits are there are groups of colours.
      */
    public Core.Control SuitsLabel;

    /**
      * Get current suits.
      */
    public Core.Control SuitsInput;

    /**
      * Text before the field that says which suits keep their colours.
      */
    public Core.Control SuitColsLabel;

    /**
      * Field for which suits keep their colours.
      */
    public Core.Control SuitColsInput;

    /**
      * Text before the field for the transparent part.
      */
    public Core.Control SuitTransLabel;

    /**
      * Field for the transparent background part size.
      */
    public Core.Control SuitTransInput;

    /**
      * Text for "hearts colour", the field that tells what colours suits that have the hearts shape will get.
      */
    public Core.Control HeartsColLabel;

    /**
      * Hearts colour code field.
      */
    public HsvColourPicker HeartsColInput;

    /**
      * Text for "diamonds colour", the field that tells what colours suits that have the diamonds shape will get.
      */
    public Core.Control DiamondsColLabel;

    /**
      * Diamonds colour code field.
      */
    public HsvColourPicker DiamondsColInput;

    /**
      * Text for "spades colour", the field that tells what colours suits that have the spades shape will get.
      */
    public Core.Control SpadesColLabel;

    /**
      * Spades colour code field.
      */
    public HsvColourPicker SpadesColInput;

    /**
      * Text for "clubs colour", the field that tells what colours suits that have the clubs shape will get.
      */
    public Core.Control ClubsColLabel;

    /**
      * Clubs colour code field.
      */
    public HsvColourPicker ClubsColInput;

    /**
      * Lock button for the diamonds colour.
      */
    public Core.Control DiamondsLockButton;

    /**
      * Lock button for the clubs colour.
      */
    public Core.Control ClubsLockButton;

    /**
      * Note saying the diamonds and clubs colours are for four colour decks.
      */
    public Core.Control FourColNoteLabel;


    /**
      * Constructor.
      * Gets all the other class objects relative to this menu window.
      * @param d A 'mwinp', that contains the main game stuff.
      * @param e The return window.
      */
    public SuitsWindow (Core.MessageWindowManager d, Core.ScreenHost e) : base (d, e)
    {
      // Cleared first so that Surface stays null unless a host with a screen is found.
      Surface = null;
      this.Initialize ();
      if (e != null)
      {
        this.SetController (e);
      }
      // Screen can be set by the base constructor even without a host, so Surface is taken from it
      // here too.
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
    public SuitsWindow (Core.ScreenHost d) : base (d)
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
      // Screen.Host is read right after, so the host must provide a screen.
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
      // The controller is set before TryEnter so that the host sees this window already attached.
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
    /// Always false, so this window handles no control events itself.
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
        // The desktop is passed explicitly. If collection creation fails, Bind fails.
        if (this.GetOrCreateSuitsCollection (d, d.GetDesktop ()) == null)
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
    public Core.WindowGroup GetOrCreateSuitsCollection (Core.MessageWindowManager d, Core.CollectionManager e)
    {
      // Cleared first so that any early return leaves the field null.
      SuitsCollection = null;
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

      Core.WindowGroup g = f.AddCollection ("DeckGenSuits");
      if (g != null)
      {
        bool h = false;
        // CreateWindow resets the group's layout to Desktop, so this copy is short-lived.
        g.SetLayout (d.GetLayout ());
        // Either layout builds the same window exactly once.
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
        App.Log2.Error ("Could not create collection 'DeckGenSuits'");
        return null;
      }

      SuitsCollection = g;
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
      // Returns true whenever a window is given. The result of adding controls is not passed on.
      if (e == null)
      {
        App.Log2.ReportDoesNotExist (null);
        return false;
      }

      bool f = false;
      if (d == App.AppGame.Layout.PhonePortrait)
      {
        AddSuitsControls (e);
        f = true;
      }
      if (!f)
      {
        AddSuitsControls (e);
        f = true;
      }

      return f;
    }


    public Core.Window CreateWindow (Core.WindowGroup d)
    {
      SuitsMainWindow = null;
      // Fixed 640 by 480 at the origin, with no title bar or dragging, so the absolute control
      // positions below stay in place.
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
      SuitsMainWindow = d.AddWindow ("MainWin", f);
      if (SuitsMainWindow == null)
      {
        App.Log2.Error ("Could not add window");
        return null;
      }
      SuitsMainWindow.SetColour (1f, 1f, 1f, 1f);
      SuitsMainWindow.SetScale (1f, 1f);
      SuitsMainWindow.SetAlignment (App.TextRenderer.HorizontalAlignment.Left);
      // With no scrolling, content must end above 480. The lowest parts are the panel at 435 and
      // the note at 285 + 17 = 302.
      SuitsMainWindow.SetScrollRange (0f, 0f);
      // Only logged on failure. The window is returned with whichever controls were made.
      if (!AddSuitsControls (SuitsMainWindow))
      {
        App.Log2.Error ("Could not add buttons to window");
      }
      SuitsMainWindow.SetPopupMenu (this);
      return SuitsMainWindow;
    }


    /**
      * Add buttons to the window, to later be used.
      * @param d The window.
      * @return True if the buttons are added, false otherwise.
      */
    public bool AddSuitsControls (Core.Window d)
    {
      // Every field is cleared first so that a control that fails to add is null rather than left
      // from an earlier call.
      SysSuitsButton = null;
      SuitsLabel = null;
      SuitsInput = null;
      SuitColsLabel = null;
      SuitColsInput = null;
      SuitTransLabel = null;
      SuitTransInput = null;
      HeartsColLabel = null;
      HeartsColInput = null;
      DiamondsColLabel = null;
      DiamondsColInput = null;
      SpadesColLabel = null;
      SpadesColInput = null;
      ClubsColLabel = null;
      ClubsColInput = null;
      DiamondsLockButton = null;
      ClubsLockButton = null;
      FourColNoteLabel = null;
      if (d == null)
      {
        App.Log2.Error ("No window");
        return false;
      }

      // Set false by any failed control, while the rest are still added. The method reports false
      // once at the end.
      bool l = true;
      // Side panel from x 524 to 633 and y 80 to 435, right of the input column, which ends near
      // 516.
      Core.Control f = d.GetFirstGroup ().AddControl ("SysSuits", Core.Control.ControlKind.List, "MWIN_TEXBUT_DEFAULT", "",
      524f, 80f,
      109f, 355f);
      if (f != null)
      {
        f.SetFont ("Main");
        f.SetColour (1f, 1f, 1f, 0.7f);
        f.SetScale (1f, 1f);
        f.SetAlignment (App.TextRenderer.HorizontalAlignment.Left);

        SysSuitsButton = f;
      }
      else
      {
        l = false;
      }

      // Narrow right-aligned label ending at 68.32 + 60.75 = 129.07, 3 before the field at 132.07.
      Core.Control g = d.GetFirstGroup ().AddControl ("SuitsText", Core.Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Suits",
      68.32f, 79.93f,
      60.75f, 19f);
      if (g != null)
      {
        g.SetFont ("Main");
        g.SetColour (1f, 1f, 1f, 0.7f);
        g.SetScale (1f, 1f);
        g.SetAlignment (App.TextRenderer.HorizontalAlignment.Right);
        g.SetTextKey ("DeckGen_SuitsText");

        SuitsLabel = g;
      }
      else
      {
        l = false;
      }

      Core.Control h = d.GetFirstGroup ().AddControl ("Suits", Core.Control.ControlKind.Input2, "MWIN_TEXBUT_DEFAULT", "",
      132.07f, 79.93f,
      384f, 19f);
      if (h != null)
      {
        h.SetFont ("Main");
        h.SetColour (1f, 1f, 1f, 0.7f);
        h.SetScale (1f, 1f);
        h.SetAlignment (App.TextRenderer.HorizontalAlignment.Center);

        SuitsInput = h;
      }
      else
      {
        l = false;
      }

      // Row at y 107 holds four parts left to right: label 134 to 199, field 204.74 to 288.98,
      // transparent label 302 to 402, and field 405 to 515.
      Core.Control i = d.GetFirstGroup ().AddControl ("SuitColsText", Core.Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Keep Colours:",
      134f, 107f,
      65f, 19f);
      if (i != null)
      {
        i.SetFont ("Main");
        i.SetColour (1f, 1f, 1f, 0.7f);
        i.SetScale (1f, 1f);
        i.SetAlignment (App.TextRenderer.HorizontalAlignment.Right);
        i.SetTextKey ("DeckGenSuits_SuitColsText");

        SuitColsLabel = i;
      }
      else
      {
        l = false;
      }

      Core.Control j = d.GetFirstGroup ().AddControl ("SuitCols", Core.Control.ControlKind.Input2, "MWIN_TEXBUT_DEFAULT", "",
      204.74f, 107f,
      84.24f, 19f);
      if (j != null)
      {
        j.SetFont ("Main");
        j.SetColour (1f, 1f, 1f, 0.7f);
        j.SetScale (1f, 1f);
        j.SetAlignment (App.TextRenderer.HorizontalAlignment.Center);

        SuitColsInput = j;
      }
      else
      {
        l = false;
      }

      Core.Control k = d.GetFirstGroup ().AddControl ("SuitTransText", Core.Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Transparent Part:",
      302f, 107f,
      100f, 19f);
      if (k != null)
      {
        k.SetFont ("Main");
        k.SetColour (1f, 1f, 1f, 0.7f);
        k.SetScale (1f, 1f);
        k.SetAlignment (App.TextRenderer.HorizontalAlignment.Right);
        k.SetTextKey ("DeckGenRanks_RankTransText");

        SuitTransLabel = k;
      }
      else
      {
        l = false;
      }

      Core.Control f2 = d.GetFirstGroup ().AddControl ("SuitTrans", Core.Control.ControlKind.Input2, "MWIN_TEXBUT_DEFAULT", "",
      405f, 107f,
      110f, 19f);
      if (f2 != null)
      {
        f2.SetFont ("Main");
        f2.SetColour (1f, 1f, 1f, 0.7f);
        f2.SetScale (1f, 1f);
        f2.SetAlignment (App.TextRenderer.HorizontalAlignment.Center);

        SuitTransInput = f2;
      }
      else
      {
        l = false;
      }

      // Colour rows are 40 apart at y 130, 170, 210 and 250, with each picker 30 high. Labels are
      // 10 high at x 135 to 200, with pickers from 205 to 515.
      Core.Control m = d.GetFirstGroup ().AddControl ("HeartsColText", Core.Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Hearts",
      135f, 130f,
      65f, 10f);
      if (m != null)
      {
        m.SetFont ("Main");
        m.SetColour (1f, 1f, 1f, 0.7f);
        m.SetScale (1f, 1f);
        m.SetAlignment (App.TextRenderer.HorizontalAlignment.Right);
        m.SetTextKey ("DeckGenSuits_HeartsColText");

        HeartsColLabel = m;
      }
      else
      {
        l = false;
      }

      HsvColourPicker n = d.GetFirstGroup ().AddColourPicker ("HeartsCol", "MWIN_TEXBUT_NONE", "",
      205f, 130f,
      310f, 30f);
      if (n != null)
      {
        n.SetFont ("Main");
        n.SetColour (1f, 1f, 1f, 0.7f);
        n.SetScale (1f, 1f);
        (n as Core.Control).SetAlignment (App.TextRenderer.HorizontalAlignment.Center);

        HeartsColInput = n;
      }
      else
      {
        l = false;
      }

      // Diamonds is placed at y 210, below spades at 170, even though it is added before spades.
      Core.Control f3 = d.GetFirstGroup ().AddControl ("DiamondsColText", Core.Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Diamonds",
      135f, 210f,
      65f, 10f);
      if (f3 != null)
      {
        f3.SetFont ("Main");
        f3.SetColour (1f, 1f, 1f, 0.7f);
        f3.SetScale (1f, 1f);
        f3.SetAlignment (App.TextRenderer.HorizontalAlignment.Right);
        f3.SetTextKey ("DeckGenSuits_DiamondsColText");

        DiamondsColLabel = f3;
      }
      else
      {
        l = false;
      }

      HsvColourPicker o = d.GetFirstGroup ().AddColourPicker ("DiamondsCol", "MWIN_TEXBUT_NONE", "",
      205f, 210f,
      310f, 30f);
      if (o != null)
      {
        o.SetFont ("Main");
        o.SetColour (1f, 1f, 1f, 0.7f);
        o.SetScale (1f, 1f);
        (o as Core.Control).SetAlignment (App.TextRenderer.HorizontalAlignment.Center);

        DiamondsColInput = o;
      }
      else
      {
        l = false;
      }

      Core.Control p = d.GetFirstGroup ().AddControl ("SpadesColText", Core.Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Spades",
      135f, 170f,
      65f, 10f);
      if (p != null)
      {
        p.SetFont ("Main");
        p.SetColour (1f, 1f, 1f, 0.7f);
        p.SetScale (1f, 1f);
        p.SetAlignment (App.TextRenderer.HorizontalAlignment.Right);
        p.SetTextKey ("DeckGenSuits_SpadesColText");

        SpadesColLabel = p;
      }
      else
      {
        l = false;
      }

      HsvColourPicker q = d.GetFirstGroup ().AddColourPicker ("SpadesCol", "MWIN_TEXBUT_NONE", "",
      205f, 170f,
      310f, 30f);
      if (q != null)
      {
        q.SetFont ("Main");
        q.SetColour (1f, 1f, 1f, 0.7f);
        q.SetScale (1f, 1f);
        (q as Core.Control).SetAlignment (App.TextRenderer.HorizontalAlignment.Center);

        SpadesColInput = q;
      }
      else
      {
        l = false;
      }

      Core.Control f4 = d.GetFirstGroup ().AddControl ("ClubsColText", Core.Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "Clubs",
      135f, 250f,
      65f, 10f);
      if (f4 != null)
      {
        f4.SetFont ("Main");
        f4.SetColour (1f, 1f, 1f, 0.7f);
        f4.SetScale (1f, 1f);
        f4.SetAlignment (App.TextRenderer.HorizontalAlignment.Right);
        f4.SetTextKey ("DeckGenSuits_ClubsColText");

        ClubsColLabel = f4;
      }
      else
      {
        l = false;
      }

      HsvColourPicker r = d.GetFirstGroup ().AddColourPicker ("ClubsCol", "MWIN_TEXBUT_NONE", "",
      205f, 250f,
      310f, 30f);
      if (r != null)
      {
        r.SetFont ("Main");
        r.SetColour (1f, 1f, 1f, 0.7f);
        r.SetScale (1f, 1f);
        (r as Core.Control).SetAlignment (App.TextRenderer.HorizontalAlignment.Center);

        ClubsColInput = r;
      }
      else
      {
        l = false;
      }

      // The lock button sits under the diamonds label, at 225 to 240, inside the picker row from
      // 210 to 240, and is drawn at 0.9 scale.
      Core.Control f5 = d.GetFirstGroup ().AddControl ("DiamondsLock", Core.Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Lock",
      155f, 225f,
      45f, 15f);
      if (f5 != null)
      {
        f5.SetFont ("Main");
        f5.SetColour (1f, 1f, 1f, 0.7f);
        f5.SetScale (0.9f, 0.9f);
        f5.SetAlignment (App.TextRenderer.HorizontalAlignment.Right);
        f5.SetTextKey ("DeckGen_ClubsLock");

        DiamondsLockButton = f5;
      }
      else
      {
        l = false;
      }

      // The same placement under the clubs label, at 265 to 280, inside the clubs picker row from
      // 250 to 280.
      Core.Control f6 = d.GetFirstGroup ().AddControl ("ClubsLock", Core.Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "Lock",
      155f, 265f,
      45f, 15f);
      if (f6 != null)
      {
        f6.SetFont ("Main");
        f6.SetColour (1f, 1f, 1f, 0.7f);
        f6.SetScale (0.9f, 0.9f);
        f6.SetAlignment (App.TextRenderer.HorizontalAlignment.Left);
        f6.SetTextKey ("DeckGen_ClubsLock");

        ClubsLockButton = f6;
      }
      else
      {
        l = false;
      }

      // The note starts at y 285, just below the clubs row, which ends at 280. It spans 135.99 to
      // 517.41.
      Core.Control f7 = d.GetFirstGroup ().AddControl ("FourColNote", Core.Control.ControlKind.Text2, "MWIN_TEXBUT_NONE", "The Diamonds and Clubs colours are for when four colour decks are being used.",
      135.99f, 285f,
      381.42f, 17f);
      if (f7 != null)
      {
        f7.SetFont ("Main");
        f7.SetColour (1f, 1f, 1f, 0.7f);
        f7.SetScale (0.9f, 0.9f);
        f7.SetAlignment (App.TextRenderer.HorizontalAlignment.Center);
        f7.SetTextKey ("DeckGenSuits_FourColNote");

        FourColNoteLabel = f7;
      }
      else
      {
        l = false;
      }

      if (l == false)
      {
        App.Log2.Error ("Could not add button(s) to window");
        return false;
      }
      return true;
    }


    /// <summary>
    /// Drops references only. Controls already added to a window are left in place.
    /// </summary>
    public override void Initialize ()
    {
      // Undo getting things.
      SuitsCollection = null;

      SuitsMainWindow = null;

      SysSuitsButton = null;
      SuitsLabel = null;
      SuitsInput = null;
      SuitColsLabel = null;
      SuitColsInput = null;
      SuitTransLabel = null;
      SuitTransInput = null;
      HeartsColLabel = null;
      HeartsColInput = null;
      DiamondsColLabel = null;
      DiamondsColInput = null;
      SpadesColLabel = null;
      SpadesColInput = null;
      ClubsColLabel = null;
      ClubsColInput = null;
      DiamondsLockButton = null;
      ClubsLockButton = null;
      FourColNoteLabel = null;
    }
  }
}
