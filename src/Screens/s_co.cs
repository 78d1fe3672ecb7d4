/*
 * Turns the active deck into output in two ways: one screen renders printable image sheets into a
 * folder the user picks, the other uploads the deck to a web service. Both screens get their
 * cards, deck manager and renderer through provider delegates each time they need them, and they
 * log and bail out with null or false when a provider or its result is missing. Printing runs in
 * stages: picking a folder arms a short timer, the next screen event marks it ready, and Update
 * then builds a card-back sheet and six front sheets before it removes temporary files and
 * restores the normal deck. Publishing requires both consent choices, then runs a server check, a
 * data upload and a finalising request in that order, and it stops at the first failure.
 */
using System;
using App;
using App.Friends;
using CardsCore;
using Core;
using DeckGenerator;
using Hud;

namespace Screens
{
  //=========================================================================
  // 
  //=========================================================================
  public class PrintDeckScreen : PrintPage
  {
    /// <summary>
    /// For providing card data. Can not be null.
    /// </summary>
    private DeckScreens.CardsProvider m_CardsProvider;

    /// <summary>
    /// For providing decks data. Can not be null.
    /// </summary>
    private DeckScreens.DeckProvider m_DecksProvider;

    /// <summary>
    /// For providing load cards. Could be null.
    /// </summary>
    private DeckScreens.LoadCardsProvider m_LoadCardsProvider;

    /// <summary>
    /// Used to delay action by a frame.
    /// </summary>
    private DateTime? m_NextToLastTime;

    /// <summary>
    /// Used to record whether a delayed call is waiting to be processed. A valid value requires a valid m_NextToLastTime. Can be null.
    /// </summary>
    public bool? saveReady;

    /// <summary>
    /// The result from the user selecting where to prent to.
    /// </summary>
    private string m_NextStrFullDir;

    /// <summary>
    /// The result from the print attempt.
    /// </summary>
    private string m_NextStrFinalReport;

    /// <summary>
    /// Only stores the three providers, so none of them is called until the screen is applied or
    /// used.
    /// </summary>
    public PrintDeckScreen(ScreenHost host,
              DeckScreens.CardsProvider cardsProvider,
              DeckScreens.DeckProvider decksProvider,
              DeckScreens.LoadCardsProvider loadCardsProvider)
      : base(host)
    {
      m_CardsProvider  = cardsProvider;
      m_DecksProvider = decksProvider;
      m_LoadCardsProvider  = loadCardsProvider;
    }

    /// <summary>
    /// Returns the current cards object. A missing provider is reported as not set up and an empty
    /// result is logged as an error, so callers only need to test for null.
    /// </summary>
    private Cards GetCards()
    {
      if (m_CardsProvider == null)
      {
        Log2.ReportNotSetup(null);
        return null;
      }

      var res = m_CardsProvider();
      if (res == null)
      {
        Log2.Error("No cards.");
        return null;
      }

      return res;
    }

    /// <summary>
    /// Works the same way as GetCards, but for the deck manager whose Options hold every print
    /// setting read and written on this screen.
    /// </summary>
    private DeckManager GetDecks()
    {
      if (m_DecksProvider == null)
      {
        Log2.ReportNotSetup(null);
        return null;
      }

      var res = m_DecksProvider();
      if (res == null)
      {
        Log2.Error("No decks.");
        return null;
      }

      return res;
    }

    /// <summary>
    /// Works the same way as GetCards, but for the renderer that loads card textures for printing
    /// and reloads them afterwards.
    /// </summary>
    private CardRenderer GetLoadCards()
    {
      if (m_LoadCardsProvider == null)
      {
        Log2.ReportNotSetup(null);
        return null;
      }

      var res = m_LoadCardsProvider();
      if (res == null)
      {
        Log2.Error("No loadCards.");
        return null;
      }

      return res;
    }

    /// <summary>
    /// Runs when the screen opens. It leaves without change if cards or decks are missing, and it
    /// goes back if the active deck index is out of range. Otherwise it binds the three print
    /// choices to decks.Options.
    /// </summary>
    public override void ApplyData(object msg)
    {
      var cards = GetCards();
      if (cards == null)
        return;

      #region Get decks
      var decks = GetDecks();
      if (decks == null)
        return;
      #endregion /Get decks

      #region Validate deck index
      // The index must lie in [0, deck count). For example, with 3 decks an index of 3 or -1 sends
      // the user back, while 0 to 2 continue.
      if (decks.GetActiveDeckIndex() < 0 || decks.GetActiveDeckIndex() >= cards.GetDeckCount())
      {
        Screen.GoBack();
        return;
      }
      #endregion /Validate deck index

      InfoLabel.SetText(LanguageManager.FetchText("Print_MainMessage")?.GetKey());
      InfoLabel.SetWrap(true);
      CardShapeInput.SetListToken(3, "Print_ShapeList");
      // The callback writes each new choice straight back into the deck options, so the setting
      // persists without a separate save step.
      CardShapeInput.SetValue2<sbyte>(decks.Options.PrintCardsCardsShape,
       delegate(Control val)
      {
        decks.Options.PrintCardsCardsShape = val.GetSelectedSByte();
      },
      false);
      ImagesSizeInput.SetLocalizedItems(2, "Print_ImagesSizeList");
      ImagesSizeInput.SetValueWithCallback<sbyte>(decks.Options.PrintCardsImagesSize,
       delegate(Control val)
      {
        decks.Options.PrintCardsImagesSize = val.GetChoiceSByte();
      },
      false);
      // Blur is a two-item no/yes list bound to a bool. Its value later decides which texture mode
      // GenerateDeckFiles loads.
      BlurCardsInput.SetLocalizedItems(2, "Common_NoYesList");
      BlurCardsInput.SetValueWithCallback<bool>(decks.Options.PrintCardsBlurCards,
       delegate(Control val)
      {
        decks.Options.PrintCardsBlurCards = val.GetBool();
      },
      false);
    }

    public override void Update()
    {
      // Start generating once the short delay has passed and the screen has handled an event since the folder was chosen.
      if (m_NextToLastTime != null && DateTime.Now >= m_NextToLastTime.Value && saveReady != null
        && saveReady.Value == true)
      {
        // Both flags are cleared before generating starts, so the next frame cannot start a second
        // run while this one is still going.
        m_NextToLastTime = null;
        saveReady   = null;
        GenerateDeckFiles();
      }
    }

    public override void HandleEvent(ScreenView bu)
    {
      // A null value means no folder pick is pending, so events only promote a pending false to
      // true and never arm a new save.
      if (saveReady != null)
        saveReady = true;
    }

    /// <summary>
    /// Returns true when the control was handled here, and false so that other handlers can take
    /// any control this screen does not know.
    /// </summary>
    public override bool Dispatch(Control br,
                            Control.ControlEvent mode)
    {
      #region HandleMessage
      if (br == CardShapeHelp)
        ShowCardsBgHelp();
      #region normal
      else if (br == ImagesSizeHelp)
        ShowImagesSizeHelp();
      else if (br == BlurHelp)
        ShowBlurHelp();
      else if (br == CreateFilesButton)
        ChooseSaveFolder();
      #endregion /normal
      else
      {
        // Any control that its window reports as the hide button closes the screen.
        if (br != null && br.GetWindow() != null && br.GetWindow().IsHideButton(br))
          CloseScreen();
        else
          return false;
      }
      return true;
      #endregion /HandleMessage
    }

    public void ShowCardsBgHelp()
    {
      #region normal
      Screen.ShowMessage(LanguageManager.FetchText("Print_CardsBg"),
        LanguageManager.FetchText("Print_ShapeInfoMessage"));
      #endregion /normal
    }

    public void ShowImagesSizeHelp()
    {
      #region normal
      Screen.ShowMessage(LanguageManager.FetchText("Print_ImagesSizeText"),
        LanguageManager.FetchText("Print_ImagesSizeMessage"));
      #endregion /normal
    }

    public void ShowBlurHelp()
    {
      #region normal
      Screen.ShowMessage(LanguageManager.FetchText("Print_Blur"),
        LanguageManager.FetchText("Print_BlurMessage"));
      #endregion /normal
    }

    /// <summary>
    /// Asks for an output folder. Generation does not run here; it is deferred to Update through
    /// the timer and the saveReady flag.
    /// </summary>
    public void ChooseSaveFolder()
    {
      #region normal
      bool bOk;
      m_NextStrFullDir = DesktopHelper.PickFolder(Display, out bOk, null, "Select a location to save the files...");
      // An empty path with bOk still true returns quietly. Only an empty path with bOk false
      // closes the popup and shows an access error.
      if (StringExtensions.IsNullOrEmpty(m_NextStrFullDir))
      {
        if (!bOk)
        {
          Screen.EndPopup();
          Screen.ShowError("There was a problem accessing the folder.");
        }
        return;
      }
      // Sets the earliest start time about a tenth of a second ahead. With saveReady false, Update
      // waits for both this time and a later HandleEvent.
      m_NextToLastTime = DateTime.Now.AddSeconds(0.10000000149011612);
      saveReady   = false;
      #endregion /normal
    }

    /// <summary>
    /// Renders the sheets into the chosen folder. On both failure and success it removes the
    /// temporary textures, restores the four-column setting and reloads the normal deck, then
    /// reports the result.
    /// </summary>
    public void GenerateDeckFiles()
    {
      #region normal
      var cards = GetCards();
      if (cards == null)
        return;

      if (GetDecks() == null)
        return;
      var dir = m_NextStrFullDir;
      if (StringExtensions.IsNullOrEmpty(dir))
      {
        Screen.EndPopup();
        Screen.ShowError("Problem getting a location to store the files.");
        return;
      }
      // The four-column mode is saved and switched off during rendering, and the saved value is
      // put back on both exit paths below.
      var bAnimate = cards.IsFourColumns();
      cards.SetFourColumns(false);
      if (!GenerateDeckImages(dir, out m_NextStrFinalReport))
      {
        Screen.EndPopup();
        CleanUpTempFiles();
        cards.SetFourColumns(bAnimate);
        RestoreDeckState();
        Screen.ShowError("Problem generating deck");
        return;
      }

      Screen.EndPopup();
      Screen.ShowProgress(null, LanguageManager.FetchText("Print_CleaningUp")?.GetKey());
      CleanUpTempFiles();
      cards.SetFourColumns(bAnimate);
      RestoreDeckState();
      // If the formatted message comes back null, the files are still written but no confirmation
      // is shown.
      var strSuccessMessage = LanguageManager.FormatToken("Print_CreatedOkMessageInSelected", dir);
      if (strSuccessMessage != null)
      {
        // The final report holds the output folder, so the user is offered a question whose other
        // answer opens that folder.
        if (StringExtensions.IsNotNullOrEmpty(m_NextStrFinalReport))
        {
          Screen.SetButtonCaptions("Ok",
             "Open Folder");
          Screen.ShowQuestion(null,
            strSuccessMessage,
            OnOpenFolderResult);
          return;
        }
        Screen.ShowMessage(null,
          strSuccessMessage
          );
      }
      #endregion /normal
    }

    /// <summary>
    /// A Confirmed result does nothing. Any other result reveals the folder saved in
    /// m_NextStrFinalReport, and an empty value is logged as an internal error.
    /// </summary>
    private void OnOpenFolderResult(MessageWindowManager.PopupResult m)
    {
      if (m == MessageWindowManager.PopupResult.Confirmed)
        return;
      if (StringExtensions.IsNullOrEmpty(m_NextStrFinalReport))
      {
        Log2.ReportInternalError(null);
        return;
      }
      DesktopHelper.RevealPathIgnoringResult(m_NextStrFinalReport);
    }

    /// <summary>
    /// Builds one card-back sheet and six card-front sheets as JPEG files in strPath, returning
    /// false at the first failed step. strFinalReport stays null unless the temporary folder was
    /// created.
    /// </summary>
    public bool GenerateDeckImages(string strPath,
                    out string strFinalReport)
    {
      strFinalReport = null;
      var cards = GetCards();
      if (cards == null)
        return false;

      var decks = GetDecks();
      if (decks == null)
        return false;

      var loadCards = GetLoadCards();
      if (loadCards == null)
        return false;

      #region constants
      int iPicWidth;
      int iPicHeight;
      int iStartX = 0;
      int iStartY = 0;
      // Slot i sits at column i%3 and row i/3, scaled by the 732 by 1039 card size. For example,
      // slot 5 is at x 1464 and y 1039.
      int[] iOffsetX =
        {
        0, 732, 1464,
        0, 732, 1464,
        0, 732, 1464
      };
      int[] iOffsetY = {
         0,    0,    0,
      1039, 1039, 1039,
      2078, 2078, 2078};
      int iCardWidth = 732;
      int iCardHeight = 1039;
      #endregion /constants

      // The card back is applied and the deck is loaded with the chosen shape before any textures
      // are made; a shape that fails to load aborts the run.
      decks.ApplyCardBack(true);

      #region check shape valid
      if (!decks.LoadDeckWithSettings(decks.Options.PrintCardsCardsShape))
        return false;
      #endregion /check shape valid

      #region delete and create temp folder
      // Work files go into an app-data subfolder. SetDeckFolder points the cards at it, so the
      // textures made below are written there and not in the normal deck folder.
      var strDirPrintDeckGen = Display.GetAppDataSubFolder("PrintDeckGen", true);
      if (StringExtensions.IsNullOrEmpty(strDirPrintDeckGen))
        return false;
      var strDir = strDirPrintDeckGen;
      var strFullDir = strPath;
      strFinalReport = strFullDir;

      if (!cards.SetDeckFolder(strDir, "PrintDeck", true, true))
        return false;
      #endregion /delete and create temp folder

      #region Generate Deck Data
      // Blur on passes 2 and blur off passes 1. RestoreDeckState later passes 0 to go back to the
      // normal textures.
      if (!loadCards.LoadCardTextures((sbyte)(decks.Options.PrintCardsBlurCards ? 2 : 1)))
        return false;
      #endregion /Generate Deck Data

      #region load images
      // The deck is marked dirty so that ValidateDeck rebuilds the card files; a negative result
      // or an empty deck folder aborts.
      cards.MarkDirty();
      Screen.ShowProgress(null, LanguageManager.FetchText("Print_GenHighResDeck")?.GetKey());

      if (cards.ValidateDeck() < 0)
        return false;

      var strDirFullSize = cards.GetDeckFolder();

      if (StringExtensions.IsNullOrEmpty(strDirFullSize))
        return false;
      #endregion /load images

      #region generate picture back of cards heigh and width
      // Size 0 gives a 2480 by 3508 page and any other value gives 2196 by 3117. The second is
      // exactly 3 x 732 by 3 x 1039, the bare card grid.
      if (decks.Options.PrintCardsImagesSize == 0)
      {
        iPicWidth = 2480;
        iPicHeight = 3508;
      }
      else
      {
        iPicWidth = 2196;
        iPicHeight = 3117;
      }
      #endregion /generate picture back of cards heigh and width

      #region generate card data
      // Size 0 adds margins that centre the grid: 142 + 2196 + 142 = 2480 across and 195 + 3117 +
      // 195 = 3507 down.
      if (decks.Options.PrintCardsImagesSize == 0)
      { iStartX = 142; iStartY = 195; }
      int iWidth = iPicWidth;
      int iHeight = iPicHeight;
      Screen.ShowProgress(null, LanguageManager.FetchText("Print_CreatingCardBackPic")?.GetKey());
      var image = new TgaImage();
      // A single white 32-bit canvas is reused for every sheet and refilled with white after each
      // save.
      if (!image.CreateFilledRgb(iWidth, iHeight, 32, Engine.Colour.White))
        return false;
      {
        var imgCardBack = new TgaImage();
        // The back image is read from the file "ba.tga" in the temporary deck folder.
        var strCardBackFull = cards.GetDeckFolder()
                          + "/ba" + ".tga";

        if (!imgCardBack.LoadFile(strCardBackFull, true))
          return false;
        // The same back is blended into all nine slots, so one sheet prints nine backs.
        for (var i = 0; i < 9; ++i)
        {
          if (!image.BlendTga(0, 0, -1, -1, imgCardBack,
                iStartX + iOffsetX[i], iStartY + iOffsetY[i], iCardWidth, iCardHeight,
                false, false, TgaImage.BlendMode.Ignore, false, 1f, false))
            return false;
        }
        imgCardBack.Release();
        // The back sheet is saved as "Card Backs.jpg" in the chosen folder. Its texture is
        // released and the canvas is cleared before the front sheets are drawn.
        strCardBackFull = strFullDir + "/"
                       + "Card Backs" + ".jpg";
        var fileCardBack =
          image.CreateTexture(Display);
        if (fileCardBack == null)
          return false;
        if (!fileCardBack.SaveToFile(strCardBackFull))
          return false;
        fileCardBack.ReleaseTexture();
        if (!image.FillRect(0, 0, -1, -1, 1f, 1f, 1f, 1f))
          return false;
      }
      #endregion /generate card data

      #region create each neccessary cards
      // Six sheets of nine slots give 54 positions, and the two empty names leave 52 of them
      // filled.
      var ctPicture = 6;

      // Each array lists the base names of the .tga files for one sheet, in slot order. An empty
      // entry leaves that slot white.
      string[] arrCards0 = { "ah", "2h", "3h", "4h", "5h", "6h", "7h", "8h", "9h" };
      string[] arrCards1 = { "th", "jh", "qh", "kh", "" , "as", "2s", "3s", "4s" };
      string[] arrCards2 = { "5s", "6s", "7s", "8s", "9s", "ts", "js", "qs", "ks" };
      string[] arrCards3 = { "ad", "2d", "3d", "4d", "5d", "6d", "7d", "8d", "9d" };
      string[] arrCards4 = { "td", "jd", "qd", "kd", "" , "ac", "2c", "3c", "4c" };
      string[] arrCards5 = { "5c", "6c", "7c", "8c", "9c", "tc", "jc", "qc", "kc" };

      for (var i = 0; i < ctPicture; ++i)
      {
        // The progress text shows the sheet number counting from 1, so the user sees 1 to 6.
        Screen.ShowProgress(null,
          LanguageManager.FormatToken("Print_CreatingCardFrontsPic", (i + 1).ToString())
          );
        string[] strCurDirList = null;
        if (i == 0)
          strCurDirList = arrCards0;
        else if (i == 1)
          strCurDirList = arrCards1;
        else if (i == 2)
          strCurDirList = arrCards2;
        else if (i == 3)
          strCurDirList = arrCards3;
        else if (i == 4)
          strCurDirList = arrCards4;
        else
          strCurDirList = arrCards5;
        // The canvas is cleared before each sheet so that slots skipped by an empty name do not
        // show the previous sheet's card.
        if (!image.FillRect(0, 0, -1, -1, 1f, 1f, 1f, 1f))
          return false;
        for (var j = 0; j < 9; ++j)
        {
          if (!StringExtensions.IsNotNullOrEmpty(strCurDirList[j]))
            continue;
          var strCardFull = cards.GetDeckFolder()
                          + "/" + strCurDirList[j] + ".tga";
          var imgCardFront = new TgaImage();
          if (!imgCardFront.LoadFile(strCardFull, true))
            return false;

          if (!image.BlendTga(0, 0, -1, -1, imgCardFront,
                iStartX + iOffsetX[j], iStartY + iOffsetY[j], iCardWidth, iCardHeight,
                false, false, TgaImage.BlendMode.Ignore, false, 1f, false))
            return false;
          imgCardFront.Release();
        }
        // Sheets are saved as "Card Fronts 1.jpg" through "Card Fronts 6.jpg".
        var strSaveFull = strFullDir + "/"
                     + "Card Fronts " + (i + 1) + ".jpg";
        var fileCardFront =
          image.CreateTexture(Display);
        if (fileCardFront == null)
          return false;
        if (!fileCardFront.SaveToFile(strSaveFull))
          return false;
        fileCardFront.ReleaseTexture();
        if (!image.FillRect(0, 0, -1, -1, 1f, 1f, 1f, 1f))
          return false;
      }
      #endregion /create each neccessary cards

      return true;
    }

    /// <summary>
    /// Reloads the textures with mode 0, marks the cards dirty and regenerates the deck, so normal
    /// play sees regular images after printing.
    /// </summary>
    public void RestoreDeckState()
    {
      var cards = GetCards();
      if (cards == null)
        return;

      var loadCards = GetLoadCards();
      if (loadCards == null)
        return;

      loadCards.LoadCardTextures((sbyte)0);
      cards.MarkDirty();
      loadCards.GenerateDeck(false, 0, true);
    }

    /// <summary>
    /// Deletes each file in the temporary deck folder and then the folder itself. If the folder
    /// cannot be opened or listed, nothing is deleted.
    /// </summary>
    public void CleanUpTempFiles()
    {
      var cards = GetCards();
      if (cards == null)
        return;

      if (StringExtensions.IsNullOrEmpty(cards.GetDeckFolder()))
        return;

      DirectoryLister buf =
        new DirectoryLister();
      if (!buf.OpenDir2(cards.GetDeckFolder(), null, true))
        return;
      if (!buf.PrepareToGetFilenames())
      {
        buf.CloseDir();
        return;
      }
      string str = null;
      // The loop ends at the first null or empty name that GetNextFilename returns.
      do
      {
        str = buf.GetNextFilename();
        if (StringExtensions.IsNotNullOrEmpty(str))
          DataFile.DeleteFile(buf.GetFullPath(str), true);
      }
      while (str != null && StringExtensions.IsNotNullOrEmpty(str));
      buf.EndGetFilenames();
      buf.CloseDir();
      DataFile.DeleteDirectory(cards.GetDeckFolder());
    }

    public void CloseScreen()
    {
      Screen.GoBack();
    }

  }

  //=========================================================================
  // 
  //=========================================================================
  public class PublishDeckScreen : PublishPage
  {
    /// <summary>
    /// Passed as the maximum length of the publisher name input.
    /// </summary>
    private const int iSetNameMaxLen = 64;

    /// <summary>
    /// Should match the version expected by the server.
    /// </summary>
    private const int  iVersion      = 500;
    private const string strPostVersion = "YOUR_PUBLISH_KEY";
    /// <summary>
    /// Target of the encrypted deck upload in TransferData.
    /// </summary>
    private const string strPostURL = "http://www.deckshare.example/cgi-bin/common/decks/UploadDeck.cgi";
    private const string strPostTestURL = "http://www.deckshare.example/cgi-bin/common/decks/UploadTest.cgi";
    /// <summary>
    /// Shared by CheckServer, which adds check=1, and TransferFinal, which sends the same query
    /// without it.
    /// </summary>
    private const string strCheckURL = "http://www.deckshare.example/cgi-bin/common/decks/CheckOrSendEmail.cgi";

    /// <summary>
    /// For the decks.
    /// </summary>
    private SplashScreen2 m_Decks;

    /// <summary>
    /// For providing card data. Can not be null.
    /// </summary>
    private DeckScreens.CardsProvider m_CardsProvider;

    /// <summary>
    /// For providing decks data. Can not be null.
    /// </summary>
    private DeckScreens.DeckProvider m_DecksProvider;

    /// <summary>
    /// Currently this is the only place this delegate is used.
    /// </summary>
    private UserNameProvider m_UserNameProvider;

    /// <summary>
    /// Currently this is the only place this delegate is used.
    /// </summary>
    private CountryCodeProvider m_CountryCodeProvider;

    /// <summary>
    /// Stores the decks screen, whose settings and loading screen supply module info and the
    /// country list, together with four providers that are called on demand.
    /// </summary>
    public PublishDeckScreen(ScreenHost host,
        SplashScreen2 _Decks,
        DeckScreens.CardsProvider cards,
        DeckScreens.DeckProvider decks,
        UserNameProvider _PurStrUserName,
        CountryCodeProvider _PurStrUserCountryCode)
      : base(host)
    {
      m_Decks = _Decks;
      m_CardsProvider  = cards;
      m_DecksProvider = decks;
      m_UserNameProvider = _PurStrUserName;
      m_CountryCodeProvider = _PurStrUserCountryCode;
    }

    /// <summary>
    /// Works the same way as the print screen's GetCards: a missing provider or an empty result
    /// gives null after logging.
    /// </summary>
    private Cards GetCards()
    {
      if (m_CardsProvider == null)
      {
        Log2.ReportNotSetup(null);
        return null;
      }

      var res = m_CardsProvider();
      if (res == null)
      {
        Log2.Error("No cards.");
        return null;
      }

      return res;
    }

    private DeckManager GetDecks()
    {
      if (m_DecksProvider == null)
      {
        Log2.ReportNotSetup(null);
        return null;
      }

      var res = m_DecksProvider();
      if (res == null)
      {
        Log2.Error("No decks.");
        return null;
      }

      return res;
    }

    /// <summary>
    /// Returns null for a missing provider or an empty name, so ApplyData may store null as the
    /// default publisher name.
    /// </summary>
    private string strUserName()
    {
      if (m_UserNameProvider == null)
      {
        Log2.ReportNotSetup(null);
        return null;
      }

      var res = m_UserNameProvider();
      if (StringExtensions.IsNullOrEmpty(res))
      {
        Log2.Error("No user name.");
        return null;
      }

      return res;
    }

    private string strUserCountryCode()
    {
      if (m_CountryCodeProvider == null)
      {
        Log2.ReportNotSetup(null);
        return null;
      }

      var res = m_CountryCodeProvider();
      if (StringExtensions.IsNullOrEmpty(res))
      {
        Log2.Error("No user country code.");
        return null;
      }

      return res;
    }

    /// <summary>
    /// Sets up the form each time the screen opens. Phones and tablets are sent back, as are decks
    /// whose desktop deck name is unknown to the cards object.
    /// </summary>
    public override void ApplyData(object msg)
    {
      #region HandleMessage
      if (PlatformDetector.IsPhoneOrTablet())
      {
        Log2.Error("Should not be called.");
        Screen.GoBack();
        return;
      }

      if (m_Decks == null)
      {
        Log2.ReportInternalError(null);
        return;
      }
      var cards = GetCards();
      if (cards == null)
        return;
      var decks = GetDecks();
      if (decks == null)
        return;

      if (!cards.HasDeck(decks.Options.CurDeckNameDesktop, true))
      {
        Screen.GoBack();
        return;
      }
      ClearState();
      #endregion /HandleMessage

      #region do stuff
      // Name and country are filled from the providers only when still empty, so values the user
      // entered earlier are kept.
      if (StringExtensions.IsNullOrEmpty(decks.Options.PublishName))
        decks.Options.PublishName = strUserName();
      if (StringExtensions.IsNullOrEmpty(decks.Options.PublishCountryCode))
        decks.Options.PublishCountryCode = strUserCountryCode();

      NameInput.SetTextWithCallback(decks.Options.PublishName,
        delegate(Control val)
        {
          decks.Options.PublishName = val.GetText();
        },
          iSetNameMaxLen
      );
      // The saved country code is turned into a list index, and CountryInput below is filled from
      // the country count and a name lookup per index.
      var szSelectionIndex = m_Decks.LoadingScreen.GetIndexByCode(decks.Options.PublishCountryCode,
       true
     );
      CountryInput.SetItemCount(m_Decks.LoadingScreen.GetCountryCount(),
           new MessageWindowManager.AutoplayCallback(delegate(int index, Control val)
            {
              return m_Decks.LoadingScreen.GetCountryName(index, null, null);
            })
          );
      CountryInput.SetValue2<int>(szSelectionIndex,
        delegate(Control val)
        {
          // Selection changes are stored as a country code rather than an index, which the check
          // and upload then read.
          decks.Options.PublishCountryCode = m_Decks.LoadingScreen.GetCountryCode(val.GetSelectedIndex3());
        },
        false);
      CopyInput.SetLocalizedItems(2, "Common_NoYesList");
      AllowInput.SetLocalizedItems(2, "Common_NoYesList");
      // Both consent lists are reset to index 0 on every open, so the user must pick index 1 again
      // before each publish.
      CopyInput.SelectIndex(0);
      AllowInput.SelectIndex(0);
      StatusLabel.SetText("");
      StatusLabel.UpdateLayout();
      #endregion /do stuff
    }

    public override void Update()
    {
    }

    public override void HandleEvent(ScreenView bu)
    {
    }

    public override bool Dispatch(Control br,
                            Control.ControlEvent mode)
    {
      #region HandleMessage
      // The hide button is tested before the send button; unknown controls return false.
      if (br != null && br.GetWindow() != null && br.GetWindow().IsHideButton(br))
        ShowDone();
      else if (br == SendButton)
        ConfirmAndPublish();
      else
        return false;
      #endregion /HandleMessage
      return true;
    }

    public void ClearState()
    {
    }

    /// <summary>
    /// Publishing goes ahead only when both consent lists are at index 1, and each missing consent
    /// has its own message.
    /// </summary>
    public void ConfirmAndPublish()
    {
      if (CopyInput.GetSelection() != 1)
      {
        Screen.ShowMessage(null, LanguageManager.FetchText("Publish_MustAcceptCopyright"));
        return;
      }
      if (AllowInput.GetSelection() != 1)
      {
        Screen.ShowMessage(null, LanguageManager.FetchText("Publish_MustAlllow"));
        return;
      }
      // Send and hide are disabled around the synchronous PublishDeck call and enabled again
      // whatever it returns.
      SendButton.Disable();
      if (Window != null && Window.GetHideButton() != null)
      {
        Window.GetHideButton().Disable();
      }
      PublishDeck();
      SendButton.Enable();
      if (Window != null && Window.GetHideButton() != null)
      {
        Window.GetHideButton().Enable();
      }
    }

    /// <summary>
    /// Loads deck 0, packs names, deck info, layout and up to 11 compressed images into a payload,
    /// then runs check, upload and finalise in order. It shows a success message only when all
    /// three succeed.
    /// </summary>
    public bool PublishDeck()
    {
      var cards = GetCards();
      if (cards == null)
        return false;
      var decks = GetDecks();
      if (decks == null)
        return false;

      decks.TryLoadDeck(0);

      #region select deck
      PublishPayload gData = new PublishPayload();
      gData.publisherName = decks.Options.PublishName;
      gData.countryCode = decks.Options.PublishCountryCode;
      gData.deckName = decks.GetDeckPath();
      gData.cardsInfo = cards.Deck;
      gData.cardsStats = cards.Layout;
      // Element slots with no file or an empty file keep a null entry, so the array always has 11
      // positions.
      gData.images = new PublishImage[11];
      for (int i = 0; i < 11; ++i)
      {
        string strCurPicture = cards.FindElementFile(i, false);
        if (StringExtensions.IsNotNullOrEmpty(strCurPicture))
        {
          var igCur = DataFile.ReadFileBytes(strCurPicture);
          if (igCur != null && igCur.Length > 0)
          {
            gData.images[i] = new PublishImage();
            // Each image is compressed before serialization and keeps only its file name, not its
            // path.
            gData.images[i].imageBytes = PayloadCodec.Deflate(igCur, false);
            gData.images[i].imageName = PathUtil.GetFileName(strCurPicture);
          }
        }
      }
      #endregion /select deck

      bool bOk = false;
      // If the check fails, nothing is uploaded. If the upload fails, the finalising request is
      // skipped.
      if (CheckServer())
      {
        bOk = TransferData(gData);
        if (bOk && !TransferFinal())
          bOk = false;
      }
      // Clears the local reference to the payload, which can hold every image's bytes, before the
      // result is shown.
      gData = null;

      StatusLabel.UpdateLayout();
      if (!bOk)
      {
        ClearState();
        return false;
      }
      Screen.ShowMessage(null,
          LanguageManager.FetchText("Publish_DeckSentOk")?.GetKey(),
          OnSentOkClosed
        );
      ClearState();
      return true;
    }

    /// <summary>
    /// Writes each character code as at least three decimal digits. For example, "Ab" becomes
    /// "065098", and an empty or null name gives "".
    /// </summary>
    private string EncodeName(string strName)
    {
      if (StringExtensions.IsNullOrEmpty(strName))
        return "";
      string res = "";
      for (int i = 0; i < strName.Length; ++i)
        res += ((int)strName[i]).ToString("D3");
      return res;
    }

    /// <summary>
    /// Checks with the server that the deck can be published.
    /// </summary>
    private bool CheckServer()
    {
      // Success needs a reply that starts with a space followed by 'Y'. 'N' shows the server's
      // text, 'V' reports a version mismatch, 'X' shows an error code, and anything else is
      // reported as unknown.
      var decks = GetDecks();
      if (decks == null)
        return false;
      if (m_Decks == null || m_Decks.Settings == null)
      {
        Log2.Error("No resolution.");
        return false;
      }
      // Check for version number.
      string strURL = strCheckURL
                + "?uppn=" + m_Decks.Settings.GetModuleInfo().ModuleKind
                + "&uppt=" + m_Decks.Settings.GetModuleInfo().LicenseKind
                + "&v=" + iVersion
                + "&p=" + PlatformDetector.GetPlatformCodeChar(false, false, false, false)
                + "&un=" + EncodeName(
                      decks.Options.PublishName
                      )
                + "&check=1";

      StatusLabel.UpdateLayout();
      StatusLabel.SetTextKey("Misc_ConnectingToTelriLia");
      StatusLabel.UpdateLayout();
      // Draws a frame so that the status text is visible before the blocking download below holds
      // the thread.
      Screen4.RunDrawPasses();
      StatusLabel.UpdateLayout();
      string str = AsyncRunner.RunSync<string>(() => WebHelper.DownloadStringAsync(strURL, 10d));
      if (StringExtensions.IsNullOrEmpty(str))
      {
        Screen.ShowError(LanguageManager.FetchText("Misc_CouldNotConnectToTelriLia"));
        return false;
      }
      else if (str.Length < 2 || str.Length >= 512)
      {
        Screen.ShowError(LanguageManager.FetchText("Publish_CouldNotGetInfo"));
        return false;
      }
      else if (str[0] != ' ')
      {
        Screen.ShowError(LanguageManager.FetchText("Publish_CouldNotGetInfo"));
        return false;
      }
      else if (str[1] == 'Y')
      {
        return true;
      }
      else if (str[1] == 'N' && str.Length > 3)
      {
        Screen.ShowError(str.Substring(3));
        return false;
      }
      else if (str[1] == 'V' && str.Length > 3)
      {
        // For example, " V 500 510" parses as game 500 and CGI 510. The game value matches
        // iVersion, so iVersion 500 being lower than 510 shows the old version message.
        string[] split =
          str.Substring(3).Split(' ');
        if (split != null && split.Length == 2)
        {
          uint? uiGameVersion = null;
          uint? uiCgiVersion = null;
          uint val;
          if (uint.TryParse(split[0], System.Globalization.NumberStyles.AllowLeadingWhite | System.Globalization.NumberStyles.AllowTrailingWhite,
                          System.Globalization.CultureInfo.InvariantCulture, out val))
            uiGameVersion = val;
          if (uint.TryParse(split[1], System.Globalization.NumberStyles.AllowLeadingWhite | System.Globalization.NumberStyles.AllowTrailingWhite,
                          System.Globalization.CultureInfo.InvariantCulture, out val))
            uiCgiVersion = val;
          if (uiGameVersion != null && uiCgiVersion != null)
          {
            string strMes = null;
            if (uiGameVersion.Value != iVersion)
            {
              Log2.Error("Game version [" + iVersion + "] not same as reported game version [" + uiGameVersion + "]");
              strMes = "Problem sending [GV " + iVersion + " != CGV " + uiGameVersion + "]";
            }
            else if (uiGameVersion == uiCgiVersion)
            {
              Log2.Error("Versions the same but version problem reported");
              strMes = "Problem sending [V SAME " + uiCgiVersion + "]";
            }
            else if (iVersion > uiCgiVersion.Value)
            {
              Log2.Error("Game version [" + iVersion + " ] is greater than CGI version [" + uiCgiVersion + "]");
              strMes = "Problem sending [V " + iVersion + " > V " + uiCgiVersion + "]";
            }
            else
            {
              strMes = LanguageManager.FetchText("Publish_OldVersionMessage")?.GetKey();
            }
            Screen.ShowError(strMes);
            return false;
          }
        }
      }

      // A 'V' reply that does not split into two numbers ends up here, and, lacking a leading 'X',
      // is reported as unknown.
      if (str[1] == 'X' && str.Length > 3)
      {
        string strCGIError = str.Substring(3);
        Log2.Error("Cgi Result error: " + strCGIError);
        Screen.ShowError("Problem sending [EC_" + strCGIError + "]");
        return false;
      }

      Log2.Error("Cgi unknown error [" + str + "]");
      Screen.ShowError("Problem sending [99]");
      return false;
    }

    /// <summary>
    /// Serializes the payload to JSON, encrypts it with the post key constant and posts it. Only a
    /// reply starting with "Y " counts as success.
    /// </summary>
    private bool TransferData(PublishPayload infoCards)
    {
      StatusLabel.UpdateLayout();
      StatusLabel.SetText(LanguageManager.FetchText("Publish_SettingUpTransfer")?.GetKey());
      StatusLabel.UpdateLayout();
      Screen4.RunDrawPasses();
      StatusLabel.UpdateLayout();

      #region Get deck JSON
      string szJSON = null;
      try
      {
        szJSON = Newtonsoft.Json.JsonConvert.SerializeObject(infoCards);
      }
      catch (System.Exception e)
      {
        Log2.LogException(e, null);
        Screen.ShowError("An error occurred preparing the data (E01).");
        return false;
      }

      if (szJSON == null)
      {
        Screen.ShowError("An error occurred preparing the data (E02).");
        return false;
      }
      // Null from the encoder is reported as E03, separate from serialization errors (E01) and a
      // null JSON result (E02).
      string postData = PayloadCodec.EncryptEncodedText(strPostVersion,
                szJSON,
                false
        );
      szJSON = null;
      if (postData == null)
      {
        Screen.ShowError("An error occurred preparing the data (E03).");
        return false;
      }
      #endregion /Get deck JSON

      // Blocks until the post finishes. A null result means nothing came back.
      string strResult = AsyncRunner.RunSync<string>(() => TextDownloader.PostTextAsync(strPostURL, postData));

      postData = null;
      if (strResult == null)
      {
        Screen.ShowError("Could not send the data.");
        return false;
      }
      else if (strResult.StartsWith("Y "))
        return true;
      else if (strResult.Length > 3 && strResult.StartsWith("X "))
      {
        Screen.ShowError("Could not send the data:\n\n" + strResult.Substring(3));
      }
      else
      {
        Log2.Error("Unexpected result: " + strResult);
        Screen.ShowError("could not send the data.");
      }
      return false;
    }

    /// <summary>
    /// Sends the check URL again without check=1 after a successful upload, and accepts the same "
    /// Y" reply form as CheckServer.
    /// </summary>
    private bool TransferFinal()
    {
      var decks = GetDecks();
      if (decks == null)
        return false;
      if (m_Decks == null || m_Decks.Settings == null)
      {
        Log2.Error("No resolution.");
        return false;
      }
      string strURL = strCheckURL
                + "?uppn=" + m_Decks.Settings.GetModuleInfo().ModuleKind
                + "&uppt=" + m_Decks.Settings.GetModuleInfo().LicenseKind
                + "&v=" + iVersion
                + "&p=" + PlatformDetector.GetPlatformCodeChar(false, false, false, false)
                + "&un=" + EncodeName(
                      decks.Options.PublishName
                      )
                ;

      StatusLabel.UpdateLayout();
      StatusLabel.SetText(LanguageManager.FetchText("Publish_FinalisingTransfer")?.GetKey());
      StatusLabel.UpdateLayout();
      Screen4.RunDrawPasses();
      StatusLabel.UpdateLayout();

      string str = AsyncRunner.RunSync<string>(() => WebHelper.DownloadStringAsync(strURL, 10d));
      if (StringExtensions.IsNullOrEmpty(str))
      {
        Screen.ShowError("Could not complete transfer.");
        return false;
      }
      else if (str.Length < 2 || str.Length >= 512)
      {
        Screen.ShowError("Error completing transfer.");
        return false;
      }
      else if (str[0] != ' ')
      {
        Screen.ShowError("Problem completing transfer.");
        return false;
      }
      else if (str[1] == 'Y')
      {
        return true;
      }
      else if (str.Length > 3 && str.StartsWith("X "))
      {
        Screen.ShowError("Could not complete the transfer:\n\n"
          + str.Substring(3)
          );
      }
      else
      {
        Log2.Error("Unexpected result: " + str);
        Screen.ShowError("could not complete the transfer.");
      }
      return false;
    }

    public void ShowDone()
    {
      Screen.GoBack();
    }

    /// <summary>
    /// Leaves the screen whichever button closed the success message.
    /// </summary>
    private void OnSentOkClosed(MessageWindowManager.PopupResult _buttons)
    {
      Screen.GoBack();
    }

    /// <summary>
    /// Newtonsoft serializes these public fields using their names as JSON keys, so renaming a
    /// field changes what the server receives.
    /// </summary>
    private class PublishPayload
    {
      public string publisherName;
      public string countryCode;
      public string deckName;
      public Cards.DeckInfo cardsInfo;
      public Cards.CardStyle cardsStats;
      public PublishImage[] images;
    }

    private class PublishImage
    {
      public byte[] imageBytes;
      public string imageName;
    }

    public delegate string UserNameProvider();

    public delegate string CountryCodeProvider();

  }
}
