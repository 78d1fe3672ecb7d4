using App;
using Core;

namespace App.Friends
{
  /// <summary>
  /// Handles deck based items, across various screens
  /// </summary>
  public class DeckScreens
  {
    /// <summary>
    /// The host the deck screens are registered with.
    /// </summary>
    private ScreenHost m_ScreenHost;

    /// <summary>
    /// For the options menu.
    /// </summary>
    private OptionsMenu m_Options;

    /// <summary>
    /// This is used to edit decks.
    /// </summary>
    public Screens.DeckEditorScreen cardsScreen;

    /// <summary>
    /// This is used to generate decks.
    /// </summary>
    public Screens.DeckGenScreen deckScreen;

    /// <summary>
    /// This is used for printing decks.
    /// </summary>
    public Screens.PrintDeckScreen printScreen;

    /// <summary>
    /// This is used to publish decks.
    /// </summary>
    public Screens.PublishDeckScreen publishScreen;

    /// <summary>
    /// This gets card data for screens that show cards.
    /// </summary>
    public delegate CardsCore.Cards CardsProvider();

    /// <summary>
    /// This gets load cards data for screens. Should not be null.
    /// </summary>
    public delegate CardRenderer LoadCardsProvider();

    /// <summary>
    /// This gets decks data for screens. Should not be null.
    /// </summary>
    public delegate DeckManager DeckProvider();

    public Screens.DeckEditorScreen GetCardsScreen()
    {
      Log2.Assert(cardsScreen != null, "");
      return cardsScreen;
    }

    public Screens.DeckGenScreen GetDeckScreen()
    {
      Log2.Assert(deckScreen != null, "");
      return deckScreen;
    }

    public Screens.PrintDeckScreen GetPrintScreen()
    {
      Log2.Assert(printScreen != null, "");
      return printScreen;
    }

    public Screens.PublishDeckScreen GetPublishScreen()
    {
      Log2.Assert(publishScreen != null, "");
      return publishScreen;
    }

    /// <summary>
    /// All four screens share the same card, deck and load-card providers, so they see one deck
    /// state.
    /// </summary>
    public DeckScreens(
              ScreenHost screen,
              SplashScreen2 dfDecks,
              OptionsMenu options,
              GamePadController gamePad,
              bool _bEnabled,
              CardsProvider _cards,
              DeckProvider _decks,
              LoadCardsProvider _loadCards,
              Screens.DeckGenScreen.ScreenFallback _fPurGetTunings,
              Screens.PublishDeckScreen.UserNameProvider _PurStrUserName,
              Screens.PublishDeckScreen.CountryCodeProvider _PurStrUserCountryCode,
              bool _bSnapIdentifier,
              bool _bSnapIdentifierSlow,
              string _strVersionAndCountryCode
     , Screens.DeckEditorScreen.DeckChangedHandler _getPossibleModifiedGameId
              )
    {
      Log2.Assert(screen != null, "No screens");

      m_ScreenHost = screen;
      m_Options = options;

      #region 1-3 Screens assignments for self
      cardsScreen =
      new Screens.DeckEditorScreen(screen,
                dfDecks,
                options,
                gamePad,
                _bEnabled,
                _cards,
                _decks,
                _loadCards,
                _bSnapIdentifier,
                _bSnapIdentifierSlow,
                _strVersionAndCountryCode
     , _getPossibleModifiedGameId
                );
      deckScreen =
      new Screens.DeckGenScreen(screen,
                dfDecks,
                m_Options,
                _cards,
                _decks,
                _loadCards,
                _fPurGetTunings
                );
      printScreen =
        new Screens.PrintDeckScreen(screen,
           _cards,
           _decks,
           _loadCards);
      publishScreen =
        new Screens.PublishDeckScreen(screen,
                  dfDecks,
                  _cards,
                  _decks,
                  _PurStrUserName,
                  _PurStrUserCountryCode
                  );
      #endregion /1-3 Screens assignments for self
    }

    /// <summary>
    /// Adds the decks entry to the options page.
    /// </summary>
    private void AddOptionsEntry()
    {
      // The decks entry needs the options page to exist already, otherwise nothing is added and it
      // is logged as not set up.
      if (m_Options == null || m_Options.GetOptionsPage(false) == null)
      {
        Log2.ReportNotSetup(null);
        return;
      }

      #region 1-3 Screens assignments for other screens
      // Only the editor screen is reachable from the options page. Its callbacks are routed
      // straight to that screen.
      if (cardsScreen != null)
        m_Options.GetOptionsPage(false).AddSubScreen(
        new Screens.OptionsScreen2.SubScreenEntry()
        {
          Id = DecksOptionsId,
          Label =
            new Screens.OptionsScreen2.LocalizedText("Decks", "Options_DecksTitleShort"),
          SecondaryLabel =
            new Screens.OptionsScreen2.LocalizedText("Card Decks", "Options_DecksTitle"),
          OnLayout =
            cardsScreen.LayoutOptions,
          OnActivated =
            ((ScreenElement)cardsScreen).ApplyData,
          OnSelected =
            cardsScreen.EditCardBack,
          OnInput =
            ((ScreenElement)cardsScreen).HandleEvent,
          OnButtonPress =
            cardsScreen.Dispatch,
          OnClosing =
            cardsScreen.CloseDeckEditor,
        });
      #endregion /1-3 Screens assignments for other screens
    }


    /// <summary>
    /// Registers the deck screens with the screen host and adds the decks entry to the options page.
    /// </summary>
    public bool RegisterScreens()
    {
      // Every screen is still tried after an earlier failure. The result is false if any TryEnter
      // failed, and the options entry is added either way.
      bool bOk = true;
      if (!m_ScreenHost.TryEnter(CardsDeckTabId, (ScreenElement)cardsScreen))
        bOk = false;
      if (!m_ScreenHost.TryEnter(DeckGenTabId, (ScreenElement)deckScreen))
        bOk = false;
      if (!m_ScreenHost.TryEnter(PrintTabId, (ScreenElement)printScreen))
        bOk = false;
      if (!m_ScreenHost.TryEnter(PublishTabId, (ScreenElement)publishScreen))
        bOk = false;
      AddOptionsEntry();
      return bOk;
    }

    public void DisposeScreens()
    {
      // Initialize is called on each screen that exists. A screen left null is skipped.
      if (cardsScreen != null)
        cardsScreen.Initialize();
      if (deckScreen != null)
        ((ScreenElement)deckScreen).Initialize();
      if (printScreen != null)
        printScreen.Initialize();
      if (publishScreen != null)
        publishScreen.Initialize();
    }

    /// <summary>
    /// Checks the current deck screen, if it is one of the deck screens.
    /// </summary>
    public bool ValidateCurrentScreen()
    {
      // The editor and generator screens are revalidated only while they are the host's current
      // state; any other state passes.
      if (m_ScreenHost.CurrentState() == CardsDeckTabId)
        return cardsScreen.RefreshDeckView();
      else if (m_ScreenHost.CurrentState() == DeckGenTabId)
        return deckScreen.TryGenerateDeck();
      return true;
    }

    public void ResetCardsScreen()
    {
      // Both screens must exist here, as there is no null check.
      cardsScreen.ClearCardImages();
      deckScreen.RefreshView(true, true);
    }

    /// <summary>
    /// These ids must stay unique across the host. Screens are registered and looked up by them.
    /// </summary>
    public static readonly ScreenId CardsDeckTabId = new ScreenId("cDEK");

    public static readonly ScreenId DeckGenTabId = new ScreenId("cDGN");

    public static readonly ScreenId PrintTabId = new ScreenId("cPRT");

    public static readonly ScreenId PublishTabId = new ScreenId("cPUB");

    public static readonly ScreenId DecksOptionsId = new ScreenId("DEKo");
  }
}
