/*
 * Lets the user pick a country from a list of 222 entries and draws each visible entry's flag
 * beside it. ApplyData fills the list, preselects the local country, records the original control
 * bounds once and sets the note text. Dispatch confirms on a list event or the continue button.
 * ConfirmSelection stores the chosen country code and then either calls the selection handler or
 * goes back. HandleEvent draws the flags in the foreground view.
 */
using App;
using App.Friends;
using Core;
using DeckGenerator;
using Engine;

namespace Screens
{
  public class CountrySelectPanel : CountryScreen
  {
    private CountryFlagMap flags;
    private string note;
    private bool keepFlagTexture;
    public string SelectedCountry = "";
    private CountrySelectPanel.CountrySelectedHandler selectionHandler;
    /// <summary>
    /// Captured only on the first ApplyData, holding the title, list, note and continue button in
    /// that order.
    /// </summary>
    private Dimension[] originalBounds;
    /// <summary>
    /// Both arrays are indexed by the profile's layout value, so each needs an entry for every
    /// layout.
    /// </summary>
    private readonly float[] flagHeights = new float[5]{ 20f, 35f, 40f, 22f, 30f };
    private readonly float[] flagWidths = new float[5]{ 20f, 70f, 40f, 45f, 30f };

    public CountrySelectPanel(MessageWindowManager screen, ScreenHost host, CountryFlagMap flags, string note, bool keepFlagTexture)
      : base(screen, host)
    {
      this.flags = flags;
      this.note = note;
      this.keepFlagTexture = keepFlagTexture;
    }

    public void SetSelectionHandler(CountrySelectPanel.CountrySelectedHandler handler)
    {
      this.selectionHandler = handler;
    }

    public override void ApplyData(object data)
    {
      if (this.CountryList == null)
      {
        Log2.ReportDoesNotExist((Log2.ModuleName) null);
      }
      else
      {
        this.CountryList.SetItems(222, -1, new MessageWindowManager.AutoplayCallback(this.GetCountryItemText));
        // A negative index means no local country was found, and nothing is preselected.
        int localIndex = this.flags.FindLocalCountryIndex();
        if (localIndex >= 0)
        {
          this.CountryList.Select(localIndex, (sbyte) 0, (sbyte) 0);
          this.CountryList.CenterOnSelection();
        }
        if (this.originalBounds == null)
        {
          this.originalBounds = new Dimension[4];
          if (this.TitleLabel != null)
            this.originalBounds[0] = this.TitleLabel.GetBounds();
          if (this.CountryList != null)
            this.originalBounds[1] = this.CountryList.GetBounds();
          if (this.NoteLabel != null)
            this.originalBounds[2] = this.NoteLabel.GetBounds();
          if (this.ContinueButton != null)
            this.originalBounds[3] = this.ContinueButton.GetBounds();
        }
        this.flags.CanShow();
        if (this.NoteLabel == null)
          return;
        // A null note shows the default localized text, an empty note hides the label, and any
        // other note is shown as given.
        if (this.note == null)
        {
          this.NoteLabel.SetTextNoLookup(LanguageManager.FetchTextOrDefault("Country_Note", "Your country is used for the game's online features.", false)?.GetKey());
          this.NoteLabel.Show();
        }
        else if (StringExtensions.EqualsNullSafe(this.note, ""))
        {
          this.NoteLabel.Hide();
        }
        else
        {
          this.NoteLabel.SetTextNoLookup(this.note);
          this.NoteLabel.Show();
        }
      }
    }

    public override void Update()
    {
    }

    private string GetCountryItemText(int index, Control control)
    {
      // Indexes outside the 222 entries show an empty string.
      return index < 0 || index >= 222 ? "" : this.flags.Countries[index].name;
    }

    public override bool Dispatch(Control control, Control.ControlEvent controlEvent)
    {
      if ((object) controlEvent.Owner == (object) this.CountryList)
      {
        // Only list events with EndIndex 1 confirm. Other list events are still reported as
        // handled.
        if (controlEvent != null && controlEvent.EndIndex == 1)
          this.ConfirmSelection(this.Screen, this);
      }
      else
      {
        if ((object) controlEvent.Owner != (object) this.ContinueButton)
          return false;
        this.ConfirmSelection(this.Screen, this);
      }
      return true;
    }

    private void ConfirmSelection(MessageWindowManager screen, CountrySelectPanel panel)
    {
      Log2.Assert(screen != null, "No mwin");
      Log2.Assert(panel != null, "No controller");
      if (panel.CountryList == null)
      {
        Log2.ReportInternalError((Log2.ModuleName) null);
      }
      else
      {
        // A negative index means nothing is selected, so the user is asked to choose first.
        int index = panel.CountryList.GetSelectedIndex();
        // A negative index is treated as no selection.
        if (index < 0)
        {
          screen.ShowMessage((LocalizedText) null, LanguageManager.FetchTextOrDefault("Country_PleaseSelectACountryFirst", "Please select a country first", false));
        }
        else
        {
          // Stores the country code of the chosen entry. The flag texture is released unless the
          // panel was told to keep it.
          this.SelectedCountry = this.flags.Countries[index].code;
          if (!this.keepFlagTexture)
            this.flags.ReleaseTexture();
          // A handler replaces the default GoBack.
          if (this.selectionHandler != null)
            this.selectionHandler(this.SelectedCountry);
          else
            screen.GoBack();
        }
      }
    }

    public override void HandleEvent(ScreenView view)
    {
      if (view != ScreenView.Foreground || this.CountryList == null)
        return;
      int first;
      int last;
      if (!this.CountryList.GetVisibleRange(out first, out last))
        return;
      // FinishFrame runs at the end only when TryBeginFrame returned true.
      bool wasDrawing = this.Profile.SceneRenderer.TryBeginFrame(true);
      this.Profile.SceneRenderer.ResetBlendMode();
      // The flag size depends on the layout. Layout 1 gives a 70 by 35 flag and a margin of 105.
      float flagWidth = this.flagWidths[(int) this.Profile.GetLayout(AppGame.Layout.Unset)];
      float flagHeight = this.flagHeights[(int) this.Profile.GetLayout(AppGame.Layout.Unset)];
      float margin = flagWidth * 1.5f;
      Dimension bounds = this.CountryList.GetBounds();
      // The list is widened to the left by the margin only while ApplyScissor runs, so the clip
      // covers the flag column. The bounds are restored right after.
      bounds.X -= margin;
      bounds.W += margin;
      this.CountryList.SetBounds(bounds);
      bool showFlags = false;
      if (this.CountryList.ApplyScissor())
        showFlags = true;
      bounds.X += margin;
      bounds.W -= margin;
      this.CountryList.SetBounds(bounds);
      if (showFlags)
      {
        Dimension? firstBounds = this.CountryList.GetItemBounds(first);
        if (firstBounds.HasValue)
        {
          // Flags shrink to the height of the first visible row when that row is smaller.
          if ((double) firstBounds.Value.H < (double) flagHeight)
            flagHeight = firstBounds.Value.H;
        }
        else
          showFlags = false;
      }
      if (showFlags)
      {
        this.Profile.SceneRenderer.BeginSpriteBatch(false);
        for (int index = first; index <= last; ++index)
        {
          if (index >= 0 && index < 222)
          {
            Dimension? itemBounds = this.CountryList.GetItemBounds(index);
            if (itemBounds.HasValue)
            {
              Dimension flagBounds;
              // Each flag sits one unit left of its row and is centered vertically. For a row at X
              // 200 with centre Y 50 and a 70 by 35 flag, the box starts at X 129 and Y 32.5.
              flagBounds.X = itemBounds.Value.X - flagWidth - 1f;
              flagBounds.Y = itemBounds.Value.CenterY - flagHeight / 2f;
              flagBounds.W = flagWidth;
              flagBounds.H = flagHeight;
              this.flags.DrawFlag(index, flagBounds);
            }
          }
        }
        this.Profile.SceneRenderer.EndSpriteBatch();
        // The clip is ended only in the branch where it was applied.
        this.CountryList.EndClip();
      }
      this.Profile.SceneRenderer.DisableBlend();
      if (!wasDrawing)
        return;
      this.Profile.SceneRenderer.FinishFrame();
    }

    public delegate void CountrySelectedHandler(string country);
  }
}
