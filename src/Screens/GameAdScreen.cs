/*
 * Shows one game ad at a time from a carousel and lets the user page through the ads, get the game
 * or share it. ApplyData rebuilds the whole screen from the carousel's current entry, picking
 * labels, pictures and buttons by platform and orientation, and GoPrevious and GoNext move the
 * carousel and call it again. Button presses arrive through Dispatch but run on the next Update,
 * which also drives arrow-key paging, the desktop exit countdown, the scrolling phone description,
 * swipe paging and the pulsing download button. HandleEvent draws the swipe hint on touch devices,
 * and Close drops the control references, leaves the screen and fires the closed callback once.
 */
using System;
using Engine;

namespace Screens
{
/// <summary>
/// Control references are looked up by name in the "GameAds" layout on every ApplyData call and
/// cleared by Close.
/// </summary>
public class GameAdScreen : global::DeckGenerator.GameAdsScreen
  {
  //--------------------------------------------------------------

  // Constructor
  public GameAdScreen(global::App.AppGame mgr,
                      global::App.Friends.GameAdCarousel val,
                      global::Core.ScreenHost parent)
    :
    base(parent)
    {
    CurrentDisplay = mgr;
    mVal = val;
    // Default tint, overwritten once with the Download button's own tint the first time ApplyData
    // finds that button.
    mAnimateEntrance = new Engine.ColourRGBA(1.0f,
                                             1.0f,
                                             1.0f,
                                             1.0f);
    // -1 means the swipe hint state has not been chosen; the next ApplyData sets it from the
    // number of selected games.
    mTransitionAlert = -1;
    // Six picture slots per layout value, indexed as layout * 6 + button, so 30 entries cover
    // layout values 0 to 4, matching the five text scales in HandleEvent.
    mTransitionLayoutAreas = new Engine.Dimension[30];
    mGetAppLabelMovement = new global::Core.SwipeAnimator(mgr);
    } // Constructor

  //--------------------------------------------------------------

  // Set the "ad" object (optional).
  public void SetGameState(global::App.Friends.GameAdCarousel val)
    {
    // Only swaps the carousel; the screen keeps showing the old entry until ApplyData runs again.
    mVal = val;
    }

  //--------------------------------------------------------------

  // Set up the the screen once we receive the needed data.
  public override void
    ApplyData(object notUsed)
    {
    // Without a carousel nothing can be shown, so the screen is left as it is.
    if (mVal == null)
      {
      global::App.Log2.ReportNotSetup(null);
      return;
      }

    mVal.NotifyIndexChanged();

    // Touch devices get a platform caption on a green background; the first matching platform
    // check wins and the last branch is the fallback.
    if(global::App.PlatformDetector.IsPhoneOrTablet())
      {
      var platformLabel = Screen.FindButton("GameAds",
                                   "MainWin",
                                   "Platform",
                                   true);
      if (platformLabel != null)
        {
        if (mVal.IsIPhoneVersion())
          {
          platformLabel.SetTextNoLookup("for iPhones");
          }
        else if (mVal.IsIPadVersion())
          {
          platformLabel.SetTextNoLookup("for the iPad");
          }
        else if (mVal.IsAndroidVersion())
          {
          platformLabel.SetTextNoLookup("for Android");
          }
        else if (mVal.IsKindleVersion())
          {
          platformLabel.SetTextNoLookup("for the Xbox");
          }
        else if (mVal.IsAllPlatforms())
          {
          platformLabel.SetTextNoLookup("at TelriLia.example & in App Stores");
          }
        else
          {
          platformLabel.SetTextNoLookup("for Macs & PCs from TelriLia.example");
          }

        Engine.ColourRGB green = Engine.Colour.GreenC1;
        System.Nullable<Engine.ColourRGBA> platformColour =
                new Engine.ColourRGBA(in green, 1.0f);
        platformLabel.SetBackground(in platformColour);
        }
      }

    var adData      = mVal.GetTexts();
    var imageData   = mVal.GetImages();
    var currentGame = mVal.GetCurrentGame();

    // The non-short-circuit | evaluates all three checks; if any part of the entry is missing the
    // screen backs out instead of showing a partial ad.
    if ((adData      == null) |
        (imageData   == null) |
        (currentGame == null))
      {
      Screen.GoBack();
      return;
      }

    var appNameInfo = Screen.FindButton("GameAds",
                               "MainWin",
                               "Title",
                               true);
    if (appNameInfo != null)
      {
      // Tablets and portrait phones show the bare title; desktop and landscape phones append the
      // platform in brackets.
      if(global::App.PlatformDetector.IsPhoneOrTablet() &&
         (!global::App.PlatformDetector.IsPhoneActive()
          ||
          CurrentDisplay.IsPortraitNow()))
        {
        appNameInfo.SetTextNoLookup(/*text:*/ adData.UpperTitle);
        }
      else
        {
        if (mVal.IsIPhoneVersion())
          {
          appNameInfo.SetTextNoLookup(/*text:*/ adData.UpperTitle + "  (iPhone)");
          }
        else if (mVal.IsIPadVersion())
          {
          appNameInfo.SetTextNoLookup(/*text:*/ adData.UpperTitle + "  (iPad)");
          }
        else if (mVal.IsAndroidVersion())
          {
          appNameInfo.SetTextNoLookup(/*text:*/ adData.UpperTitle + "  (Android)");
          }
        else if (mVal.IsKindleVersion())
          {
          appNameInfo.SetTextNoLookup(/*text:*/ adData.UpperTitle + "  (Xbox)");
          }
        else
          {
          appNameInfo.SetTextNoLookup(/*text:*/ adData.UpperTitle);
          }
        }

      // In phone landscape the title just set is also copied into the window's icon name.
      if(global::App.PlatformDetector.IsPhoneActive() &&
         CurrentDisplay.IsLandscapeNow())
        {
        var buttonBorderMod = appNameInfo.GetWindow();

        if (buttonBorderMod != null)
          {
          buttonBorderMod.SetIconName(appNameInfo.GetFirstText());
          }
        }
      }

    // On phones the description is not set as control text but drawn by DrawDescription as one
    // scrolling line built here.
    if(global::App.PlatformDetector.IsPhoneOrTablet() && global::App.PlatformDetector.IsPhoneActive())
      {
      mDescText = Screen.FindButton("GameAds",
                           "MainWin",
                           "Desc",
                           true);
      if (mDescText != null)
        {
        // Starts from null; C# string concatenation treats null as empty, so the appends below
        // work without an empty-string start.
        mLongDescParam = null;
        if(global::App.StringExtensions.IsNotNullOrEmpty(adData.Description))
          {
          mLongDescParam += adData.Description;
          }
        if(global::App.StringExtensions.IsNotNullOrEmpty(adData.SecondLine))
          {
          // A line starting with a capital letter is separated by four spaces, any other line by
          // one space, and a missing line adds eight spaces. Example: "Fun" then "Great" gives
          // "Fun    Great".
          if ((adData.SecondLine[0] >= 'A') && (adData.SecondLine[0] <= 'Z'))
            {
            mLongDescParam += "    ";
            }
          else
            {
            mLongDescParam += " ";
            }
          mLongDescParam += adData.SecondLine;
          }
        else
          {
          mLongDescParam += "        ";
          }
        if(global::App.StringExtensions.IsNotNullOrEmpty(adData.ThirdLine))
          {
          if ((adData.ThirdLine[0] >= 'A') && (adData.ThirdLine[0] <= 'Z'))
            {
            mLongDescParam += "    ";
            }
          else
            {
            mLongDescParam += " ";
            }
          mLongDescParam += adData.ThirdLine;
          }
        else
          {
          mLongDescParam += "        ";
          }
        // The line starts at x = 640 and its width is reset to 0 so DrawDescription measures the
        // new text on its next draw; the control's own text is blanked so only the callback's
        // drawing shows.
        mLongDescParamOffsetX   = 640;
        mLongDescParamSize      = 0;
        mDescText.SetTextNoLookup( /*text:*/ "");
        mDescText.SetDrawCallback( new global::Core.Control.DrawHandler(DrawDescription), 0);
        }
      }
    else if (DescriptionBox != null &&
             ((global::Core.Control)DescriptionBox).IsShown())
      {
      // Desktop and tablets show the lines joined by newlines, and only when the description box
      // is visible.
      var text = adData.Description;

      if(global::App.StringExtensions.IsNullOrEmpty(adData.SecondLine) == false)
        {
        text += /*separator:*/ "\n" + adData.SecondLine;
        }
      if(global::App.StringExtensions.IsNullOrEmpty(adData.ThirdLine) == false)
        {
        text += /*separator:*/ "\n" + adData.ThirdLine;
        }

      DescriptionBox.SetTextNoLookup( /*text:*/ "");
      DescriptionBox.SetText( /*text:*/ text);
      DescriptionBox.SetEnabled( true);
      }

    // Releases the previous game's pictures and starts loading the current one's before the
    // picture controls are looked up below.
    TryShow();

    // -------------- load the pics ----------------

    mPic1Bg   = Screen.FindButton("GameAds",
                         "MainWin",
                         "Pic1Bg",
                         false);
    mPic1     = Screen.FindButton("GameAds",
                         "MainWin",
                         "Pic1",
                         false);
    mPic2Bg   = Screen.FindButton("GameAds",
                         "MainWin",
                         "Pic2Bg",
                         false);
    mPic2     = Screen.FindButton("GameAds",
                         "MainWin",
                         "Pic2",
                         false);
    mPicCenBg = Screen.FindButton("GameAds",
                         "MainWin",
                         "PicCenBg",
                         false);
    mPicCen   = Screen.FindButton("GameAds",
                         "MainWin",
                         "PicCen",
                         false);

    // Default arrangement is two pictures with their backgrounds; the centre picture stays hidden
    // unless a single-image desktop ad switches to it further down.
    mPic1Bg?.Show();
    mPic1?.Show();
    mPic2Bg?.Show();
    mPic2?.Show();
    mPicCen?.Hide();
    mPicCenBg?.Hide();

    mPic1?.ClearImage();
    mPic2?.ClearImage();
    mPicCen?.ClearImage();

    // A picture is assigned only when it already has a texture; otherwise its control stays
    // cleared.
    global::Core.ManagedTexture primaryPicture = mVal.GetPrimaryPicture();
    if (primaryPicture != null && primaryPicture.HasTexture() && mPic1 != null)
      {
      mPic1.SetImage(primaryPicture);
      }
    global::Core.ManagedTexture secondaryPicture = mVal.GetSecondaryPicture();
    if (secondaryPicture != null && secondaryPicture.HasTexture() && mPic2 != null)
      {
      mPic2.SetImage(secondaryPicture);
      }

    // ---------------------------------------------

    if (mSelectionMode)
      {
      // Paging mode, set by EnablePaging, looks up prev, next and back; a missing Back control
      // falls back to the window's hide button, and only a total absence is logged.
      mPrev = Screen.FindButton("GameAds",
                       "MainWin",
                       "Prev",
                       true);
      mNext = Screen.FindButton("GameAds",
                       "MainWin",
                       "Next",
                       true);
      mBack = Screen.FindButton("GameAds",
                       "MainWin",
                       "Back",
                       false);
      if(mBack == null)
        {
        global::Core.Window backControl = Screen.FindWindow("GameAds",
                                                   "MainWin",
                                                   true);
        if(backControl != null)
          {
          mBack = backControl.GetHideButton();
          }
        if (mBack == null)
          {
          global::App.Log2.Error("No back button");
          }
        }
      // Landscape phones use the window's extra button for the get-app action; tablets and
      // portrait phones use the named GetApp control.
      if(global::App.PlatformDetector.IsPhoneOrTablet())
        {
        if(global::App.PlatformDetector.IsPhoneActive() == false || CurrentDisplay.IsPortraitNow())
          {
          mGetApp = Screen.FindButton("GameAds",
                             "MainWin",
                             "GetApp",
                             /*err:*/ true);
          }
        else
          {
          global::Core.Window temp = Screen.FindWindow("GameAds",
                                              "MainWin",
                                              true);
          mGetApp = null;
          if(temp != null)
            {
            mGetApp = temp.GetExtraButton();
            }
          }
        }

      if (mBack != null)
        {
        mBack.AttachToParent();
        }
      }
    else if(global::App.PlatformDetector.IsDesktopOrUnset())
      {
      mExitButton = Screen.FindButton("GameAds",
                             "MainWin",
                             "Exit",
                             /*err:*/ true);

      // On the first show the exit button is disabled and the countdown starts now; on later shows
      // mStartTime is set ExitLightDelay in the past, so Update enables the button at once.
      if(mAlreadyShown == false)
        {
        mStartTime = CurrentDisplay.GameTime;

        if (mExitButton != null)
          {
          mExitButton.Disable();
          }
        }
      else
        {
        mStartTime = CurrentDisplay.GameTime - ExitLightDelay;
        }
      }

    // Reset each time so the pulse only runs when the label below is switched to the
    // instant-download text.
    GetAppButtonSpinner = false;
    if(global::App.PlatformDetector.IsDesktopOrUnset())
      {
      Tell_a_Friend = Screen.FindButton("GameAds",
                               "MainWin",
                               "TellAFriend",
                               /*err:*/ false);

      Download      = Screen.FindButton("GameAds",
                               "MainWin",
                               "Download",
                               /*err:*/ false);
      // Layouts without a Download control may have a HomePage control instead; it is handled the
      // same way.
      if(Download == null)
        {
        Download    = Screen.FindButton("GameAds",
                               "MainWin",
                               "HomePage",
                               /*err:*/ true);
        }

      if(Download != null)
        {
        // Captured only once, so later calls can't overwrite the original tint with an altered
        // one.
        if(mEntranceSetColor == false)
          {
          mAnimateEntrance.CopyFrom(in Download.Tint);
          mEntranceSetColor = true;
          }

        // Label choice follows the same order as the Download action in HandleButtonPress: direct
        // link, licensed, Android, the other store, all platforms, and finally the home page.
        if(global::App.StringExtensions.IsNotNullOrEmpty(mVal.GetDownloadLink()))
          {
          // The relabel and the pulse happen only when the current label exists and is not already
          // "Download".
          if((Download.GetFirstText() != null) &&
             !global::App.StringExtensions.EqualsNullSafe(Download.GetFirstText(),
                    "Download"))
            {
            Download.SetTextObject(
              global::App.LanguageManager.FetchTextOrDefault("GameAds_Download",
                                "Instant Download",
                                false));
            GetAppButtonSpinner = true;
            }
          }
        else if(mVal.IsLicensed())
          {
          Download.SetTextObject(
            global::App.LanguageManager.FetchTextOrDefault("GameAds_AppStore",
                              "App Store",
                              false));
          }
        else if(mVal.IsAndroidVersion())
          {
          Download.SetTextObject(
            global::App.LanguageManager.FetchTextOrDefault("GameAds_PlayStore",
                              "Play Store",
                              false));
          }
        else if(mVal.IsKindleVersion())
          {
          Download.SetTextObject(
            global::App.LanguageManager.FetchTextOrDefault("GameAds_XboxStore",
                              "Xbox Store",
                              false));
          }
        else if (mVal.IsAllPlatforms())
          {
          Download.SetTextObject(
            global::App.LanguageManager.FetchTextOrDefault("GameAds_GetApp",
                           "Get App!",
                              false));
          }
        else
          {
          Download.SetTextObject(
            global::App.LanguageManager.FetchTextOrDefault("Startup_HomePage",
                              "Home Page",
                              false));
          }
        }

      if (Download != null)
        {
        // Forces the button fully opaque; Update's pulse lowers the alpha again only when
        // GetAppButtonSpinner is set.
        Download.SetTintAlpha2(1.0f);
        }
      }

    // A desktop ad without a secondary image switches to the single centre picture and shows the
    // primary image there.
    if(global::App.PlatformDetector.IsDesktopOrUnset() &&
       global::App.StringExtensions.IsNullOrEmpty(imageData.SecondaryImage))
      {
      if(mPicCen == null)
        {
        global::App.Log2.Error("No center pic button");
        }
      if(mPic1Bg != null)
        {
        mPic1Bg.Hide();
        }
      if(mPic1 != null)
        {
        mPic1.Hide();
        }
      if(mPic2Bg != null)
        {
        mPic2Bg.Hide();
        }
      if(mPic2 != null)
        {
        mPic2.Hide();
        }
      if(mPicCen != null)
        {
        mPicCen.Show();
        }
      if(mPicCenBg != null)
        {
        mPicCenBg.Show();
        }

      if(primaryPicture != null && primaryPicture.HasTexture() && mPicCen != null)
        {
        mPicCen.SetImage(primaryPicture);
        }
      }

    // Marks that the first show has happened, which changes how the exit countdown starts on later
    // calls.
    mAlreadyShown = true;

    // The note text stays hidden on desktop unless SetNoteTextShown(true) was called.
    if(global::App.PlatformDetector.IsDesktopOrUnset() && (mNoteWriting == false))
      {
      var note = Screen.FindButton("GameAds",
                          "MainWin",
                          "NoteText",
                          false);
      if(note != null)
        {
        note.Hide();
        }
      }

    // Decided once per screen: more than one selected game arms the swipe hint (state 1),
    // otherwise it is off (0).
    if(mTransitionAlert == -1)
      {
      if(mVal.CountSelected() > 1)
        {
        mTransitionAlert = 1;
        }
      else
        {
        mTransitionAlert = 0;
        }
      }

    if(global::App.PlatformDetector.IsPhoneOrTablet())
      {
      // Swiping is enabled only with several games and a first picture; its area is that picture's
      // bounds, widened to span 0 to 640 on tablets and in portrait.
      if(mPic1 != null && mVal.CountSelected() > 1)
        {
        Dimension scrollBox = mPic1.GetScreenBounds();
        if(global::App.PlatformDetector.IsTabletActive() || CurrentDisplay.IsPortraitNow())
          {
          scrollBox.X = 0.0f;
          scrollBox.W = 640.0f;
          }

        mGetAppLabelMovement.Configure(
                                in scrollBox,
                                true,
                                true,
                                0.0f,
                                -320.0f,
                                320.0f,
                                1.0f,
                                0.0f,
                                true,
                                false,
                                0.0f,
                                0.0f,
                                0.0f,
                                0.0f,
                                0.0f,
                                false,
                                1.0f);
        }
      else
        {
        mGetAppLabelMovement.Disable();
        }
      }

    // The list of buttons for the games
    global::Core.Control[] buttons = { mPic1Bg, mPic1, mPic2Bg, mPic2, mPicCenBg, mPicCen };

    global::App.AppGame.Layout layout = CurrentDisplay.GetLayout(global::App.AppGame.Layout.Unset);

    // Each control's bounds are recorded the first time it is shown in a layout, a zero width
    // meaning not yet recorded; later calls scale from these originals, so sizes never compound
    // across GoNext or GoPrevious.
    for(int ii = 0; ii < 6; ii++)
    {
      if(mTransitionLayoutAreas[(int)layout * 6 + ii].W == 0 &&
         buttons[ii] != null && buttons[ii].IsShown())
      {
        mTransitionLayoutAreas[(int)layout * 6 + ii] =
                                                       buttons[ii].GetBounds();
      }
    }

    // ------ Per-app size overrides of game button images ------

    float imageWidthScale  = 1.0f;
    float imageHeightScale = 1.0f;

    // A scale of exactly 1 or of zero or less is ignored. PrimaryScale sets the width factor and
    // SecondaryScale the height factor for every shown picture control.
    if (imageData.PrimaryScale != 1.0f && imageData.PrimaryScale > 0.0f)
      {
      imageWidthScale *= imageData.PrimaryScale;
      }
    if (imageData.SecondaryScale != 1.0f && imageData.SecondaryScale > 0.0f)
      {
      imageHeightScale *= imageData.SecondaryScale;
      }

    for (int i = 0; i < 6; i++)
      {
      if (buttons[i] != null && buttons[i].IsShown())
        {
        Dimension dim = buttons[i].GetBounds();

        // Example: recorded size 200 x 150, current X 100 and width 200, PrimaryScale 1.5 and no
        // SecondaryScale give width 300 and height 150; centre x is 100 + 100 = 200, so the new X
        // is 200 - 150 = 50.
        var currentCenterX = dim.X + dim.W / 2;
        var currentCenterY = dim.Y + dim.H / 2;

        dim.W = mTransitionLayoutAreas[(int)layout * 6 + i].W *
                imageWidthScale;
        dim.H = mTransitionLayoutAreas[(int)layout * 6 + i].H *
                imageHeightScale;

        // Then maintain their center.
        dim.X = currentCenterX - dim.W / 2;
        dim.Y = currentCenterY - dim.H / 2;

        buttons[i].SetBounds(in dim);
        }
      }

    // ----------------------------------------------------------

    if(currentGame.UsesRetina)
      {
      // Retina games hide each background frame that sits behind a shown picture.
      if(mPic1Bg != null && mPic1 != null && mPic1.IsShown())
        {
        mPic1Bg.Hide();
        }
      if(mPic2Bg != null && mPic2 != null && mPic2.IsShown())
        {
        mPic2Bg.Hide();
        }
      if(mPicCenBg != null && mPicCen != null && mPicCen.IsShown())
        {
        mPicCenBg.Hide();
        }
      }

    // If we were set for only one game, we hide the prev/next buttons.
    if(mVal.CountSelected() <= 1)
      {
      if(mPrev != null)
        {
        mPrev.Hide();
        }
      if(mNext != null)
        {
        mNext.Hide();
        }

      // On desktop a single-game ad centres Download and Tell a Friend as a pair, only when both
      // are shown.
      if(global::App.PlatformDetector.IsDesktopOrUnset())
        {
        if(Download?.IsShown() == true)
            {
            if(Tell_a_Friend?.IsShown() == true)
              {
              MainWindow.ArrangeButtons(
                                     new global::Core.Control[]
                                                     {
                                                     Download,
                                                     Tell_a_Friend,
                                                   },
                                                   /*center:*/ true,
                                                   /*bottom:*/ false);
              }
          }
        }
      }
    } // ApplyData()

  //--------------------------------------------------------------

  public override void Update()
    {
    // A press stored by Dispatch is handled here and ends this update, so nothing else runs in the
    // same frame as the press.
    if (this.m_InputButtonWaiting != null)
      {
      global::Core.Control button = this.m_InputButtonWaiting;
      this.m_InputButtonWaiting = null;
      HandleButtonPress(button);
      return;
      }

    // Arrow keys page at most once per second: each accepted press pushes mTimeLastLanguageRequest
    // one second ahead.
    if(System.DateTime.Now >= mTimeLastLanguageRequest)
      {
      if(CurrentDisplay.IsKeyDown2(global::App.VirtualKey.ArrowLeft))
        {
        mTimeLastLanguageRequest = System.DateTime.Now.AddSeconds(1.0);
        GoPrevious();
        return;
        }
      if(CurrentDisplay.IsKeyDown2(global::App.VirtualKey.ArrowRight))
        {
        mTimeLastLanguageRequest = System.DateTime.Now.AddSeconds(1.0);
        GoNext();
        return;
        }
      }

    if(mSelectionMode == false && mExitButton != null)
      {
      // Once ExitLightDelay seconds have passed the button gets its exit label and is enabled;
      // until then the code below shows the seconds left.
      if(CurrentDisplay.GameTime - mStartTime >= ExitLightDelay)
        {
        if(!mExitButton.IsShown())
          {
          if (global::App.LanguageManager.HasToken("Common_ButtonExit"))
            {
            mExitButton.SetTextKey("Common_ButtonExit");
            }
          else
            {
            mExitButton.SetTextNoLookup( /*text:*/ "Exit");
            }
          mExitButton.Enable();
          }
        return;
        }

      // Elapsed time is truncated, so 1.4 seconds gives 1 and the label reads "(2)".
      int countDown = (int)(CurrentDisplay.GameTime - mStartTime);
      if (global::App.LanguageManager.HasToken("Common_ButtonExit"))
        {
        mExitButton.SetTextNoLookup(/*text:*/ global::App.LanguageManager.FetchText("Common_ButtonExit")?.GetKey() +
                                " (" +
                                (3 - countDown).ToString() + ")");
        }
      else
        {
        mExitButton.SetTextNoLookup(/*text:*/ "Exit" + " (" +
                                (3 - countDown).ToString() + ")");
        }
      }

    if (global::App.PlatformDetector.IsPhoneOrTablet() && global::App.PlatformDetector.IsPhoneActive())
      {
      if(mDescText != null)
        {
        // Scrolls only after DrawDescription has measured the text. The line moves left at 250
        // px/s in portrait or 187.5 px/s in landscape, times the fixed step, and restarts at x =
        // 960 once it has moved its own width past zero.
        if(mLongDescParamSize > 0.0f)
          {
          if(CurrentDisplay.IsPortraitNow())
            {
            mLongDescParamOffsetX -= ScrollSpeed_NoteText_Portrait *
                                     CurrentDisplay.FixedStepSeconds;
            }
          else
            {
            mLongDescParamOffsetX -= 187.5f *
                                     CurrentDisplay.FixedStepSeconds;
            }

          if(mLongDescParamOffsetX < -mLongDescParamSize)
            {
            mLongDescParamOffsetX = 960.0f;
            }
          }
        }
      }

    if(global::App.PlatformDetector.IsPhoneOrTablet())
      {
      // A swipe offset beyond ±0.05 pages once and disables swiping; the ApplyData that paging
      // runs configures it again when there are several games.
      if(mGetAppLabelMovement.IsEnabled())
        {
        mGetAppLabelMovement.Update();
        float w = mGetAppLabelMovement.GetOffsetX();

        if(w < -0.05f)
          {
          mGetAppLabelMovement.Disable();
          GoPrevious();
          return;
          }

        if(w > 0.05f)
          {
          mGetAppLabelMovement.Disable();
          GoNext();
          return;
          }
        }
      }

    // Pulses the download button: the oscillator output times 0.3 plus 0.7, so an output between
    // -1 and 1 would give an alpha between 0.4 and 1.0; the phase advances by four fixed steps per
    // update.
    if(Download != null && Download.IsShown() && GetAppButtonSpinner)
      {
        float delta_alpha =
              ( global::App.DesktopHelper.SineOscillateSimple(
                      ref m_DownloadButtonAlpha ,
                      CurrentDisplay.FixedStepSeconds * 4.0f) ) * 0.3f + 0.7f;
        Download.SetTintAlpha2( delta_alpha );
      }
    } // Update()

  //--------------------------------------------------------------

  public override bool Dispatch(global::Core.Control input,
                global::Core.Control.ControlEvent button)
    {
    // This is nullable
    if (input == null)
      {
      return false;
      }

    // The press is handled on the next update.
    this.m_InputButtonWaiting = input;

    // Every non-null control is accepted here; the action it triggers is decided later in
    // HandleButtonPress.
    return true;
    }

  /// <summary>
  /// Matches the control by reference against the stored buttons, in order, and runs its action.
  /// Controls not found in the layout are null and so never match a non-null input. Returns false
  /// when nothing matched or no carousel is set.
  /// </summary>
  public bool HandleButtonPress(global::Core.Control input)
    {
    if (mVal == null)
      {
      global::App.Log2.ReportNotSetup(null);
      return false;
      }

    if (object.ReferenceEquals(input , mPrev))
      {
      GoPrevious();
      return true;
      }

    if (object.ReferenceEquals(input , mNext))
      {
      GoNext();
      return true;
      }

    if (object.ReferenceEquals(input , mBack))
      {
      Close();
      return true;
      }

    if (object.ReferenceEquals(input , mGetApp))
      {
      ShowDownloadHint();
      return true;
      }

    if(object.ReferenceEquals(input , mExitButton))
      {
      OpenMainMenu();
      return true;
      }

    if(object.ReferenceEquals(input , Tell_a_Friend))
      {
      mVal.ShareWithFriend(Screen);
      return true;
      }

    // The hide button of the prev button's window also closes the screen.
    if (mPrev != null && mPrev.GetWindow() != null && input != null)
      {
      if (object.ReferenceEquals(input , mPrev.GetWindow().GetHideButton()))
        {
        Close();
        return true;
        }
      }

    if (object.ReferenceEquals(input , Download))
      {
      if(global::App.StringExtensions.IsNotNullOrEmpty(mVal.GetDownloadLink()))
        {
        mVal.DownloadGame(); // Instant download
        }
      else if(mVal.IsLicensed()) // App Store
        {
        // These three store branches make the same call; iOS_Menu then picks the message from the
        // carousel's own platform because no force flag is set.
        iOS_Menu(Screen, false, false, false);
        }
      else if (mVal.IsAndroidVersion())
        {
        iOS_Menu(Screen, false, false, false);
        }
      else if(mVal.IsKindleVersion())
        {
        iOS_Menu(Screen, false, false, false);
        }
      else if(mVal.IsAllPlatforms())
        {
        VS_and_Playstation_Menu(Screen);
        }
      else
        {
        mVal.OpenGamePage();
        }
      return true;
      }

    return false;
    } // HandleButtonPress()

  //--------------------------------------------------------------

  public override void HandleEvent(global::Core.ScreenView status)
    {
    // Only touch devices draw the swipe hint, and only for the foreground view.
    if(global::App.PlatformDetector.IsPhoneOrTablet() == false)
      {
      return;
      }

    if(status != global::Core.ScreenView.Foreground)
      {
      return;
      }

    // The "swipe" hint for touch screens.
    if (mTransitionAlert > 0)
      {
      // Without the "Main" font the hint is reset to -1, so the next ApplyData decides again
      // whether to show it.
      global::App.TextRenderer mt2d = Screen.GetFonts().GetNamedGraphics("Main", true);
      if(mt2d == null)
        {
        mTransitionAlert = -1;
        return;
        }

      // Hint timeline: state 1 arms it, 2 waits 0.5 s, 3 fades in at 2 opacity per second for at
      // most one second, 4 holds for 1.5 s, 5 fades out and 0 ends it; the text is drawn at the
      // current opacity after every step.
      switch(mTransitionAlert)
        {
        case 1:
          {
          mTransitionAlertWait = CurrentDisplay.GameTime + 0.5;
          mTransitionAlertOpacity = 0.0f;
          mTransitionAlert = 2;
          }
          break;

        case 2:
          {
          if (CurrentDisplay.GameTime >= mTransitionAlertWait)
            {
            mTransitionAlertWait = CurrentDisplay.GameTime + 1.0;
            mTransitionAlert = 3;
            }
          }
          break;

        case 3:
          {
          mTransitionAlertOpacity += 2.0f * CurrentDisplay.FixedStepSeconds;
          if (mTransitionAlertOpacity >= 1.0f ||
              CurrentDisplay.GameTime >  mTransitionAlertWait)
            {
            mTransitionAlertOpacity = 1.0f;
            mTransitionAlertWait = CurrentDisplay.GameTime + 1.5;
            mTransitionAlert = 4;
            }
          }
          break;

        case 4:
          {
          if (CurrentDisplay.GameTime >= mTransitionAlertWait)
            {
            mTransitionAlert = 5;
            }
          }
          break;

        case 5:
          {
          mTransitionAlertOpacity -= 2.0f * CurrentDisplay.FixedStepSeconds;
          if (mTransitionAlertOpacity <= 0.0f)
            {
            mTransitionAlertOpacity = 0.0f;
            mTransitionAlert = 0;
            }
          }
          break;
          }

      // Frame and text drawing are ended below only if these calls report that they began them
      // here.
      bool finalClip = CurrentDisplay.SceneRenderer.TryBeginFrame(true);

      bool finalBlend;
      mt2d.BeginDrawingChecked2(1, out finalBlend);

      // One text scale per layout value, indexed by the layout number.
      global::Microsoft.Xna.Framework.Vector2[] aryUse
          = new global::Microsoft.Xna.Framework.Vector2[]
                {
                  new global::Microsoft.Xna.Framework.Vector2(1.0f, 1.0f),
                  new global::Microsoft.Xna.Framework.Vector2(6.0f, 4.0f),
                  new global::Microsoft.Xna.Framework.Vector2(5.0f, 5.0f),
                  new global::Microsoft.Xna.Framework.Vector2(3.0f, 1.5f),
                  new global::Microsoft.Xna.Framework.Vector2(2.0f, 2.0f),
                };

      mt2d.SetScale(in aryUse[(int)
                              (CurrentDisplay.GetLayout(global::App.AppGame.Layout.Unset))]);

      var swipeText = new global::App.LocalizedText("<-- SWIPE -->");

      // A black copy 3 px right and down under the white text acts as a shadow.
      mt2d.SetTint(0.0f,
                   0.0f,
                   0.0f,
                   mTransitionAlertOpacity);
      mt2d.DrawTextAligned(323.0f,
                           243.0f,
                           swipeText,
                           false);

      mt2d.SetTint(1.0f,
                   1.0f,
                   1.0f,
                   mTransitionAlertOpacity);
      mt2d.DrawTextAligned(320.0f,
                           240.0f,
                           swipeText,
                           false);

      if(finalBlend)
        {
        mt2d.EndDrawingIfActive();
        }
      if(finalClip)
        {
        CurrentDisplay.SceneRenderer.FinishFrame();
        }
      } // mTransitionAlert > 0
    }

  //--------------------------------------------------------------
  public void EnablePaging()
    {
    // Takes effect on the next ApplyData, which then looks up prev, next and back instead of the
    // desktop exit button.
    mSelectionMode = true;
    }

  //--------------------------------------------------------------

  public void SetClosedCallback(ClosedHandler val)
    {
    // Close invokes this once and then clears it.
    mCompletionDelegate = val;
    }

  //--------------------------------------------------------------

  public void SetNoteTextShown(System.Nullable<bool> val)
    {
    // A null value leaves the current setting unchanged.
    if(val.HasValue)
      { 
      mNoteWriting = val.Value;
      }
    }

  //--------------------------------------------------------------

  // Clears the old pictures and loads the ones of the current game.
  public bool TryShow()
    {
    ClearPictures();

    // Returns true when there is no carousel; otherwise the carousel's load result.
    return mVal == null || mVal.LoadPictures(true);
    } // TryShow()

  //--------------------------------------------------------------

  // Clear out any pics that were downloaded previously.
  public void ClearPictures()
    {
    var controlWithImage = Screen.FindButton("GameAds",
                                    "MainWin",
                                    "Pic1",
                                    /*err:*/ true);
    if (controlWithImage != null)
      {
      controlWithImage.ClearImage();
      }

    // Pic1 is always cleared, Pic2 only off touch devices.
    if(global::App.PlatformDetector.IsPhoneOrTablet() == false)
      {
      controlWithImage = Screen.FindButton("GameAds",
                                  "MainWin",
                                  "Pic2",
                                  /*err:*/ true);
      if (controlWithImage != null)
        {
        controlWithImage.ClearImage();
        }
      }

    if(mVal != null)
      {
      mVal.ReleasePictures();
      }
    }

  //--------------------------------------------------------------

  // Draws the scrolling description text on phones.
  // area - section of screen to draw it.
  public void DrawDescription(global::Core.Control buttonWithText,
                in Engine.Dimension area,
                global::Core.TextureButtonManager.ButtonState2 fadeMode,
                int           perFrame_ClearCount
                )
    {
    // Draw callback installed by ApplyData on phones; it does nothing on other devices.
    if(global::App.PlatformDetector.IsPhoneOrTablet() == false || global::App.PlatformDetector.IsPhoneActive() == false)
      {
      return;
      }

    if (object.ReferenceEquals(buttonWithText, null))
      {
      return; // error with control
      }

    global::App.TextRenderer mt2d = buttonWithText.GetFrame();
    if (mt2d == null)
      {
      return; // error with drawing context
      }

    // Width is measured once per text because ApplyData resets it to zero; a width of zero or less
    // skips drawing and also keeps Update from scrolling.
    if (mLongDescParamSize == 0.0f)
      {
      mLongDescParamSize = mt2d.MeasureTextWidth(mLongDescParam,
                                                 true);
      }
    if (mLongDescParamSize <= 0.0f)
      {
      return;
      }

    // Drawn left-aligned at the scrolling x offset and vertically centred in the area.
    mt2d.DrawTextAligned(mLongDescParamOffsetX,
           area.Y + area.H / 2f,
           global::App.TextRenderer.HorizontalAlignment.Left,
           global::App.TextRenderer.VerticalAlignment.Middle,
           new global::App.LocalizedText(mLongDescParam),
           true);
    }

  //--------------------------------------------------------------

  public void OpenMainMenu()
    {
    // The exit button leaves through QuitGame rather than Close, so the closed callback is not
    // invoked here.
    global::App.DesktopHelper.QuitGame(CurrentDisplay, 0, null);
    }

  //--------------------------------------------------------------

  public void GoPrevious()
    {
    if(mVal == null)
      {
      global::App.Log2.ReportNotSetup(null);
      return;
      }

    // The outgoing game's pictures are released before moving; ApplyData then rebuilds the whole
    // screen for the new entry.
    ClearPictures();
    mVal.MoveToPrevious();

    ApplyData(null);
    }

  //--------------------------------------------------------------

  public void GoNext()
    {
    if(mVal == null)
      {
      global::App.Log2.ReportNotSetup(null);
      return;
      }

    ClearPictures();
    mVal.MoveToNext();

    ApplyData(null);
    } // GoNext()

  //--------------------------------------------------------------
  //--------------------------------------------------------------

  private void iOS_Menu(global::Core.MessageWindowManager labelToBuild,
                       bool bForceIphone = false,
                       bool bForceIpad = false,
                       bool bForceAndroid = false)
    {
    // Needs an open message window; otherwise it only logs.
    if(mVal == null ||
       labelToBuild == null ||
       labelToBuild.IsOpen() == false)
      {
      global::App.Log2.ReportNotSetup(null);
      return;
      }

    // A force flag picks a message whatever the carousel's platform; the checks run in order, so
    // the first true one wins.
    if (mVal.IsIPhoneVersion() | bForceIphone)
      {
      labelToBuild.ShowMessage(/*text:*/ "Search the App Store" +
                               " " +
                               "on your iPhone for \"TelriLia\"" +
                               " "+
                               "to find the app.");
      }
    else if (mVal.IsIPadVersion() | bForceIpad)
      {
      labelToBuild.ShowMessage(/*text:*/ "Search the App Store" +
                               " " +
                               "on your iPad for \"TelriLia\"" +
                               " "+
                               "to find the app.");
      }
    else if (mVal.IsAndroidVersion() | bForceAndroid)
      {
      labelToBuild.ShowMessage(/*text:*/ "Search Google Play" +
                               " "+
                               "on your Android phone" +
                               "\n"+
                               "or tablet for \"TelriLia\"" +
                               " "+
                               "to find the app.");
      }
    else if (mVal.IsKindleVersion())
        {
        labelToBuild.ShowMessage(/*text:*/ "Search the Xbox Store" +
                                 " " +
                                 "for \"TelriLia\"" +
                                 " "+
                                 "to find the app.");
        }
      else
      {
      global::App.Log2.ReportNotImplemented((global::App.Log2.ModuleName)null); // We shouldn't get here.
      }
    } // iOS_Menu()

  //--------------------------------------------------------------

  private void VS_and_Playstation_Menu
                             (global::Core.MessageWindowManager label_to_build)
    {
    if(mVal == null ||
       label_to_build == null ||
       label_to_build.IsOpen() == false)
      {
      global::App.Log2.ReportNotSetup(null);
      return;
      }

    int xboxExtra;
    // A console entry in the carousel adds one extra computer row at index 2, shifting the phone
    // and tablet rows down by one.
    if (mVal.HasPlatformEntry(global::App.Friends.GameAdCarousel.Platform2.Console))
      {
      xboxExtra = 1;
      }
    else
      {
      xboxExtra = 0;
      }

    float textHeight = label_to_build.GetSlot().ButtonHeight;

    if (global::App.PlatformDetector.IsDesktopOrUnset())
      {
      textHeight *= 1.5f; // Bigger on Desktop.
      }

    // Example: button height 40 on desktop becomes 60; with the extra row the bubble is 60 * 6 +
    // 20 = 380.
    float bubbleHeight = textHeight *
                                 (5 + xboxExtra) + 20;

    // Created once; the same holder is passed to every list and read by the choice callback.
    if(langIndexHolder == null)
      {
      langIndexHolder = new global::Engine.IntHolder(0);
      }

    // The row count 5 + xboxExtra is passed twice; the label callback returns null past the last
    // row.
    label_to_build.ShowList
           ((string)null,
            (string)null,
            5 + xboxExtra,
            5 + xboxExtra,
                   global::App.PlatformDetector.IsDesktopOrUnset() ? 200.0f : 300.0f,
                   bubbleHeight,
                   new global::Core.MessageWindowManager.AutoplayCallback((index, control) =>
                     {
                     if (index == 0)
                       {
                       return "Mac OS X";
                       }
                     if (index == 1)
                       {
                       return "Windows";
                       }
                     if (xboxExtra == 1 && index == 2)
                       {
                       return "Linux";
                       }
                     if (index == 2 + xboxExtra)
                       {
                       return "iPhone";
                       }
                     if (index == 3 + xboxExtra)
                       {
                       return "iPad";
                       }
                     if (index == 4 + xboxExtra)
                       {
                       return "Android";
                       }
                     return null;
                     }),
                   false,
                   false,
                   langIndexHolder,
                   new global::Core.MessageWindowManager.ChoiceCallback(chosen =>
                     {
                     label_to_build.EndPopup();
                     // The choice is read from the shared holder, not from the callback's
                     // argument.
                     int choice = langIndexHolder.GetValue();
                     // The first rows are the computer platforms: on desktop they open the game
                     // page, elsewhere they show a hint. The indexes here must match the labels in
                     // the item-text callback above.
                     if (choice == 0 || choice == 1 || (xboxExtra == 1 && choice == 2))
                       {
                       if (global::App.PlatformDetector.IsDesktopOrUnset())
                         {
                         mVal.OpenGamePage();
                         return;
                         }
                       label_to_build.ShowMessage("Go online to  TelriLia.example  on your computer to download the app.");
                       return;
                       }
                     if (choice == 2 + xboxExtra)
                       {
                       iOS_Menu(label_to_build, true, false, false);
                       return;
                       }
                     if (choice == 3 + xboxExtra)
                       {
                       iOS_Menu(label_to_build, false, true, false);
                       return;
                       }
                     // Any remaining index, the Android row included, shows the Android hint.
                     iOS_Menu(label_to_build, false, false, true);
                     }),
                   (global::Core.MessageWindowManager.PanelCallback)null,
                   (global::Core.MessageWindowManager.PopupCallback)null);
    } // VS_and_Playstation_Menu()

  //--------------------------------------------------------------

  public void ShowDownloadHint()
    {
    // Action of the get-app button on touch devices; like the Download labels it picks a message
    // by platform, and an all-platform game opens the platform list instead.
    if(mVal == null)
      {
      global::App.Log2.ReportNotSetup(null);
      return;
      }

    if(mVal.IsIPhoneVersion())
      {
      Screen.ShowMessage( /*text:*/ "Search for \"telrilia\"" +
                      " " +
                      "(one word)" +
                      " " +
                      "in the App Store on your iPhone to get the app.");
      }
    else if(mVal.IsIPadVersion())
      {
      Screen.ShowMessage( /*text:*/ "Search for \"telrilia\"" +
                      " " +
                      "(one word)" +
                      " " +
                      "in the App Store on your iPad to get the app.");
      }
    else if(mVal.IsAndroidVersion())
      {
      Screen.ShowMessage( /*text:*/ "Search for \"telrilia\"" +
                      " " +
                      "(one word)" +
                      " "+
                      "in the Play Store on your phone or tablet to get the app.");
      }
    else if(mVal.IsKindleVersion())
      {
      Screen.ShowMessage( /*text:*/ "Search for \"telrilia\"" +
                      " " +
                      "(one word)" +
                      " " +
                      "in the Xbox Store to get the app.");
      }
    else if(mVal.IsAllPlatforms())
      {
      VS_and_Playstation_Menu(Screen);
      }
    else
      {
      Screen.ShowMessage( /*text:*/ "Go online to " +
                      " " +
                      "TelriLia.example " +
                      " " +
                      "on your computer to download the app.");
      }
    } // ShowDownloadHint()

  //--------------------------------------------------------------

  public bool TryHandleInput(global::App.UnitStatus.UnitState iRuler)
    {
    // Swipe input is consumed only while swiping is enabled and no popup is up over an open
    // screen.
    if (mGetAppLabelMovement.IsEnabled())
      {
      if (Screen == null || Screen.IsOpen() == false || Screen.IsPopupOn() == false)
        {
        return mGetAppLabelMovement.HandleInputEvent(in iRuler);
        }
      }

    return false;
    }

  // ---------------------------

  public void Close()
    {
    // References are cleared so controls from the closed layout can no longer match in
    // HandleButtonPress.
    mExitButton = null;
    mPrev = null;
    mNext = null;
    mBack = null;
    Download = null;
    mPic1Bg = null;
    mPic1 = null;
    mPic2Bg = null;
    mPic2 = null;
    mPicCen = null;
    mPicCenBg = null;
    mDescText = null;
    mGetApp = null;

    Screen.GoBack();

    // Runs after leaving the screen and is cleared, so a second Close doesn't repeat it.
    if (mCompletionDelegate != null)
      {
      mCompletionDelegate.Invoke();
      mCompletionDelegate = null;
      }
    } // Close()

  //--------------------------------------------------------------

  public delegate void ClosedHandler();

  //--------------------------------------------------------------
  // Local Variables
  //--------------------------------------------------------------

  // We assume we are passed valid data.
  private global::App.Friends.GameAdCarousel mVal;

  // Set when the prev/next/back buttons are used.
  private bool mSelectionMode;
  private ClosedHandler mCompletionDelegate;
  /// <summary>
  /// Game time the exit countdown is measured from.
  /// </summary>
  private double mStartTime;
  private bool mNoteWriting;
  /// <summary>
  /// True after the first ApplyData.
  /// </summary>
  private bool mAlreadyShown;
  private Engine.ColourRGBA mAnimateEntrance;
  private bool mEntranceSetColor;
  private global::Core.SwipeAnimator mGetAppLabelMovement;
  /// <summary>
  /// Press recorded by Dispatch, taken and cleared at the start of the next Update.
  /// </summary>
  private global::Core.Control m_InputButtonWaiting;

  /// <summary>
  /// Swipe hint state: -1 undecided, 0 off or finished, 1 to 5 the steps run by HandleEvent.
  /// </summary>
  private sbyte mTransitionAlert;
  private Engine.Dimension[] mTransitionLayoutAreas;
  private string mLongDescParam;
  /// <summary>
  /// Measured pixel width of the scrolling description; 0 means not yet measured.
  /// </summary>
  private float mLongDescParamSize;
  private const float ScrollSpeed_NoteText_Portrait = 250.0f;
  /// <summary>
  /// Seconds the desktop exit button stays disabled; Update's countdown label counts from a literal
  /// 3, matching this value.
  /// </summary>
  private const double ExitLightDelay = 3.0;
  private float mLongDescParamOffsetX;
  private double mTransitionAlertWait;
  private float mTransitionAlertOpacity;
  private global::Engine.IntHolder langIndexHolder;
  /// <summary>
  /// Earliest time the next arrow-key page is accepted; MinValue lets the first press through.
  /// </summary>
  private System.DateTime mTimeLastLanguageRequest = System.DateTime.MinValue;

  // The list of buttons for the games
  private global::Core.Control mPic1Bg;
  private global::Core.Control mPic1;
  private global::Core.Control mPic2Bg;
  private global::Core.Control mPic2;
  private global::Core.Control mPicCenBg;
  private global::Core.Control mPicCen;

  // The list of buttons for the main dialog.
  private global::Core.Control mExitButton;
  private global::Core.Control mBack;
  private global::Core.Control mPrev;
  private global::Core.Control mNext;
  private global::Core.Control mGetApp;
  private global::Core.Control mDescText;
  /// <summary>
  /// Turns on the alpha pulse of Download in Update.
  /// </summary>
  private bool GetAppButtonSpinner;
  private global::Core.Control Download;
  private global::Core.Control Tell_a_Friend;

  /// <summary>
  /// Pulse phase, advanced by reference on each update.
  /// </summary>
  private float m_DownloadButtonAlpha;
  } // class GameAdScreen
}
