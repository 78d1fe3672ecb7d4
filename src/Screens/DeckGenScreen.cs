/*
 * Runs the deck generator editor screen, which lets the user tune the layout and deck settings of
 * a user deck and preview sample cards. ApplyData fetches the card, deck, renderer and settings
 * objects through provider delegates, adds the seven panel windows' controls once, and binds each
 * control to a setter that writes straight into cdkc.Layout, cdkc.Deck, dkgs.Options or
 * app.Resolution. Each panel forwards its control events to Dispatch here, and most handlers end
 * in SaveDeckChanges, which draws the current edit set's sample cards, reloads the preview
 * textures and sets m_pipsDirty. The edit set index (0 to 8) in
 * dkgs.Options.DeckGenControlCurrentEditSet decides which controls show, which sample images load
 * and which element file Update watches once per second for outside edits. Closing is a four-step
 * state machine that Update advances one step per call, and it rebuilds the deck's images only
 * when m_pipsDirty is set.
 */
using System;
using Engine;
using CardsCore;
using Core;
using DeckGenerator;
using App;
using App.Friends;
using Hud;

namespace Screens
{
    /// <summary>
    /// Screen class that owns the seven panel handlers; Update is the only periodic entry point,
    /// and it either advances a pending close or polls the edited element file.
    /// </summary>
    public class DeckGenScreen : DeckGenerator.DeckGenScreen
    {
        /// <summary>
        /// One edit set's preview textures; entry j holds the image for
        /// ShapeStringList[i].CardCodes[j], and only the first EditPipCount[i] entries are ever
        /// loaded.
        /// </summary>
        private class EditSlot
        {
            public ManagedTexture[] holders;
        }

        /// <summary>
        /// A list of two-character card codes; the first character gives the rank and the second
        /// the suit, as parsed in SaveDeckChanges, and each code is also the base name of a .tga
        /// file loaded by LoadSlotTextures.
        /// </summary>
        public class CardCodeSet
        {
            public string[] CardCodes;
        }

        /// <summary>
        /// Each of these seven wrappers builds its panel with a null MessageWindowManager and
        /// overrides Dispatch to hand every event to the owning screen, so the one Dispatch method
        /// below sees the events of all panels.
        /// </summary>
        private class MainPipsHandler : PipsWindow { private DeckGenScreen mOwner; public MainPipsHandler(ScreenHost host, DeckGenScreen owner) : base((MessageWindowManager)null, host) { mOwner = owner; } public override bool Dispatch(Control invoker, Control.ControlEvent data) { return mOwner.Dispatch(invoker, data); } }
        private class ShapeHandler : ShapesWindow { private DeckGenScreen mOwner; public ShapeHandler(ScreenHost host, DeckGenScreen owner) : base((MessageWindowManager)null, host) { mOwner = owner; } public override bool Dispatch(Control invoker, Control.ControlEvent data) { return mOwner.Dispatch(invoker, data); } }
        private class BaseHandler : BaseDeckGen { private DeckGenScreen mOwner; public BaseHandler(ScreenHost host, DeckGenScreen owner) : base((MessageWindowManager)null, host) { mOwner = owner; } public override bool Dispatch(Control invoker, Control.ControlEvent data) { return mOwner.Dispatch(invoker, data); } }
        private class SuitsHandler : SuitsWindow { private DeckGenScreen mOwner; public SuitsHandler(ScreenHost host, DeckGenScreen owner) : base((MessageWindowManager)null, host) { mOwner = owner; } public override bool Dispatch(Control invoker, Control.ControlEvent data) { return mOwner.Dispatch(invoker, data); } }
        private class RanksHandler : RanksWindow { private DeckGenScreen mOwner; public RanksHandler(ScreenHost host, DeckGenScreen owner) : base((MessageWindowManager)null, host) { mOwner = owner; } public override bool Dispatch(Control invoker, Control.ControlEvent data) { return mOwner.Dispatch(invoker, data); } }
        private class AcesHandler : AcesDeckGen { private DeckGenScreen mOwner; public AcesHandler(ScreenHost host, DeckGenScreen owner) : base((MessageWindowManager)null, host) { mOwner = owner; } public override bool Dispatch(Control invoker, Control.ControlEvent data) { return mOwner.Dispatch(invoker, data); } }
        private class CourtHandler : CourtsWindow { private DeckGenScreen mOwner; public CourtHandler(ScreenHost host, DeckGenScreen owner) : base((MessageWindowManager)null, host) { mOwner = owner; } public override bool Dispatch(Control invoker, Control.ControlEvent data) { return mOwner.Dispatch(invoker, data); } }

        /// <summary>
        /// Number of edit sets; it matches the lengths of EditPipCount and ShapeStringList and the
        /// 9 localized items given to EditSetValue.
        /// </summary>
        private const int EditSetCount = 9;
        /// <summary>
        /// Equals the largest entry of EditPipCount (13, for edit set 4), so every holder array is
        /// big enough for any set.
        /// </summary>
        private const int MaxSlotTextures = 13;
        /// <summary>
        /// Cap on visible rows for the system lists; ApplyData clips each list's row count to this
        /// before calling SetItems.
        /// </summary>
        private const int MaxListRows = 18;

        /// <summary>
        /// Stores the providers without calling them; the objects they return are fetched only in
        /// ApplyData, so the screen can be built before the card and deck data exist.
        /// </summary>
        public DeckGenScreen(ScreenHost host, SplashScreen2 appInst, OptionsMenu options,
            DeckScreens.CardsProvider cardsGetter, DeckScreens.DeckProvider decksGetter,
            DeckScreens.LoadCardsProvider rendererGetter, ScreenFallback fallback)
            : base(host)
        {
            m_appInst = appInst;
            mOptions = options;
            mLoadCardsGetter = cardsGetter;
            mDecksGetter = decksGetter;
            mRendererGetter = rendererGetter;
            mFallback = fallback;

            mMainPips = new MainPipsHandler(host, this);
            mShapes = new ShapeHandler(host, this);
            mBase = new BaseHandler(host, this);
            mSuits = new SuitsHandler(host, this);
            mRanks = new RanksHandler(host, this);
            mAces = new AcesHandler(host, this);
            mCourts = new CourtHandler(host, this);

            // A null savedFileTm means no write time is recorded yet; mSaveGameState -1 is the
            // value OnSaveGameStateRequested treats as unset and refuses.
            savedFileTm = null;
            mSaveGameState = -1;
            m_updtTimer = 0.0;
            m_pipsDirty = false;

            // Allocates all 9 x 13 = 117 texture objects up front so every later loop can index
            // holderPos without null checks.
            holderPos = new EditSlot[EditSetCount];
            for (int i = 0; i < EditSetCount; i++)
            {
                holderPos[i] = new EditSlot() { holders = new ManagedTexture[MaxSlotTextures] };

                for (int j = 0; j < MaxSlotTextures; j++)
                {
                    // Each slot starts as an empty texture object that LoadSlotTextures later
                    // fills and RefreshView empties again.
                    holderPos[i].holders[j] = new ManagedTexture(UiManager, null, false);
                }
            }

            mBackText = new ManagedTexture(UiManager, null, false);
        }

        /// <summary>
        /// Only drops references; texture release is done by RefreshView and the load routines, not
        /// here.
        /// </summary>
        ~DeckGenScreen()
        {
            for (int i = 0; i < EditSetCount; i++)
            {
                for (int j = 0; j < MaxSlotTextures; j++)
                {
                    holderPos[i].holders[j] = null;
                }
            }

            mBackText = null;

            mMainPips = null;
            mShapes = null;
            mBase = null;
            mSuits = null;
            mRanks = null;
            mAces = null;
            mCourts = null;
        }

        /// <summary>
        /// Two failure cases are told apart: a missing provider logs a setup report, a provider
        /// returning null logs an error; both return null, and ApplyData stops at the first null.
        /// </summary>
        private Cards GetCards()
        {
            if (mLoadCardsGetter == null)
            {
                Log2.ReportNotSetup(null);
                return null;
            }

            Cards value = mLoadCardsGetter();
            if (value == null)
            {
                Log2.Error("No cards.");
                return null;
            }

            return value;
        }

        /// <summary>
        /// Same two-step check as GetCards, for the deck manager.
        /// </summary>
        private DeckManager GetDeckManager()
        {
            if (mDecksGetter == null)
            {
                Log2.ReportNotSetup(null);
                return null;
            }

            DeckManager value = mDecksGetter();
            if (value == null)
            {
                Log2.Error("No decks.");
                return null;
            }

            return value;
        }

        /// <summary>
        /// Same two-step check as GetCards, for the card renderer held in loadCards.
        /// </summary>
        private CardRenderer GetCardRenderer()
        {
            if (mRendererGetter == null)
            {
                Log2.ReportNotSetup(null);
                return null;
            }

            CardRenderer value = mRendererGetter();
            if (value == null)
            {
                Log2.Error("No loadCards.");
                return null;
            }

            return value;
        }

        /// <summary>
        /// Same two-step check, reading Settings from the app instance rather than from a delegate.
        /// </summary>
        private SettingsManager GetSettings()
        {
            if (m_appInst == null)
            {
                Log2.ReportNotSetup(null);
                return null;
            }

            SettingsManager res = m_appInst.Settings;
            if (res == null)
            {
                Log2.Error("No Resolution.");
                return null;
            }

            return res;
        }

        /// <summary>
        /// True only while the screen set is visible and the deck generator tab is current; if that
        /// holds but a dependency is still null, it reports an internal error yet still returns
        /// true, so callers go on.
        /// </summary>
        private bool IsInDeckGenScreen()
        {
            if (Screen != null && Screen.GetScreens().IsVisible()
                && Screen.GetScreen() == DeckScreens.DeckGenTabId)
            {
                if (cdkc == null || dkgs == null || loadCards == null)
                {
                    Log2.ReportInternalError(null);
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Sets the screen up each time it is shown: fetch the four dependencies, add panel
        /// controls once, check the deck, generate it, bind every control to its current value and
        /// setter, then record the watched file's time and refresh the view.
        /// </summary>
        public override void ApplyData(object data)
        {
            cdkc = GetCards();
            if (cdkc == null)
            {
                return;
            }

            dkgs = GetDeckManager();
            if (dkgs == null)
            {
                return;
            }

            loadCards = GetCardRenderer();
            if (loadCards == null)
            {
                return;
            }

            app = GetSettings();
            if (app == null)
            {
                return;
            }

            // All panels add their controls to this one window, taken from the window that holds
            // NameValueLabel.
            MainWindow = NameValueLabel.GetWindow();

            // The ShapeText lookup keeps repeated calls from adding every panel's controls twice;
            // if any panel's add call returns false, the remaining panels are not added and setup
            // stops.
            if (DeckCollection == null || DeckCollection.FindControl(MainWindow.Name, "ShapeText", false) == null)
            {
                if (!mMainPips.AddButtons(MainWindow))
                {
                    return;
                }
                if (!mShapes.AddShapesControls(MainWindow))
                {
                    return;
                }
                if (!mBase.AddButtons(MainWindow))
                {
                    return;
                }
                if (!mSuits.AddSuitsControls(MainWindow))
                {
                    return;
                }
                if (!mRanks.AddRanksControls(MainWindow))
                {
                    return;
                }
                if (!mAces.AddButtons(MainWindow))
                {
                    return;
                }
                if (!mCourts.AddButtons(MainWindow))
                {
                    return;
                }
            }

            // Layout is recalculated after the controls are added and before any range or value is
            // set on them.
            MainWindow.RecalculateLayout();
            mSuits.HeartsColLabel.ResetState();
            mSuits.DiamondsColLabel.ResetState();
            mSuits.SpadesColLabel.ResetState();
            mSuits.ClubsColLabel.ResetState();

            // The screen leaves when the current deck cannot be found or fails the user-deck check.
            Cards.DeckEntry ud = cdkc.FindDeck(dkgs.Options.CurDeckNameDesktop);
            if (ud == null)
            {
                Screen.GoBack();
                return;
            }
            if (!ud.IsUserDeck())
            {
                Log2.Error("Deck " + dkgs.GetActiveDeckIndex().ToString() + " is not a user deck.");
                Screen.GoBack();
                return;
            }

            // Settings must be loaded before generation, since TryGenerateDeck works from the deck
            // manager's active deck.
            dkgs.EnsureSettingsLoaded();

            // The active index is noted so a change caused by generation can be detected; in that
            // case ApplyData starts over by calling itself, and it repeats as long as the index
            // keeps changing.
            int dkgsPrev = dkgs.GetActiveDeckIndex();

            TryGenerateDeck();

            if (dkgs.GetActiveDeckIndex() != dkgsPrev)
            {
                Log2.Error("Current deck num has changed.");
                ApplyData(null);
                return;
            }

            // Generation has just run from the current settings, so nothing is pending for the
            // close-time rebuild.
            m_pipsDirty = false;

            // HasUnsavedChanges compares these two saved values with the live Layout and Deck, and
            // SaveSettingsIfChanged replaces them after each save.
            mSavedLayout = cdkc.Layout;
            mSavedDeck = cdkc.Deck;

            NameValueLabel.SetText(dkgs.GetDeckPath());
            NoteLabel.Hide();

            // Edit set selector with 9 cycling entries; SetEditSet writes the chosen index back
            // into dkgs.Options, which most other methods read.
            EditSetValue.SetCycling(true);
            EditSetValue.SetLocalizedItems(9, "DeckGen_EditList");
            EditSetValue.SetValueWithCallback<sbyte>(dkgs.Options.DeckGenControlCurrentEditSet, new Control.IndexChangedCallback(SetEditSet), false);

            mMainPips.MainPipsTypeField.SetCycling(true);
            mMainPips.MainPipsTypeField.SetLocalizedItems(7, "DeckGen_MainPipsList");
            // BackStyle is an enum, so it goes through int to sbyte to become the selector's
            // value; SetBackStyle casts it back.
            mMainPips.MainPipsTypeField.SetValueWithCallback<sbyte>((sbyte)(int)cdkc.Layout.BackStyle, new Control.IndexChangedCallback(SetBackStyle), false);

            // Fade slider covers 0 to 1 and reads and writes Layout.Alpha.
            FadeValueBox.SetRange(0f, 1f, 0.1f, 0.0025f);
            FadeValueBox.SetValueWithCallback<float>(cdkc.Layout.Alpha, new Slider.ValueChangedHandler(SetAlpha), false);

            mMainPips.MainPipWidth.SetRange(0.1f, 3f, 0.1f, 0.0025f);
            mMainPips.MainPipWidth.SetValueWithCallback<float>(cdkc.Layout.CardSize.W, new Slider.ValueChangedHandler(SetCardWidth), false);
            // Every size and position slider of the main pip panel gets a range, its current
            // layout value and a setter, then the same FixHotspot call with 4.
            FixHotspot(mMainPips.MainPipWidth, 4);

            mMainPips.MainPipHeight.SetRange(0.1f, 3f, 0.1f, 0.0025f);
            mMainPips.MainPipHeight.SetValueWithCallback<float>(cdkc.Layout.CardSize.H, new Slider.ValueChangedHandler(SetCardHeight), false);
            FixHotspot(mMainPips.MainPipHeight, 4);

            mMainPips.MainPipsWidth.SetRange(0.2f, 2f, 0.1f, 0.0025f);
            mMainPips.MainPipsWidth.SetValueWithCallback<float>(cdkc.Layout.FaceBounds.W, new Slider.ValueChangedHandler(SetFaceWidth), false);
            FixHotspot(mMainPips.MainPipsWidth, 4);

            mMainPips.MainPipsHeight.SetRange(0.2f, 1.5f, 0.1f, 0.0025f);
            mMainPips.MainPipsHeight.SetValueWithCallback<float>(cdkc.Layout.FaceBounds.H, new Slider.ValueChangedHandler(SetFaceHeight), false);
            FixHotspot(mMainPips.MainPipsHeight, 4);

            // Position sliders span -1 to 1 while the size sliders above start at positive
            // minimums.
            mMainPips.MainPipsX.SetRange(-1f, 1f, 0.1f, 0.0025f);
            mMainPips.MainPipsX.SetValueWithCallback<float>(cdkc.Layout.FaceBounds.X, new Slider.ValueChangedHandler(SetFaceX), false);
            FixHotspot(mMainPips.MainPipsX, 4);

            mMainPips.MainPipsY.SetRange(-1f, 1f, 0.1f, 0.0025f);
            mMainPips.MainPipsY.SetValueWithCallback<float>(cdkc.Layout.FaceBounds.Y, new Slider.ValueChangedHandler(SetFaceY), false);
            FixHotspot(mMainPips.MainPipsY, 4);

            mMainPips.SidePipsTypeField.SetCycling(true);
            mMainPips.SidePipsTypeField.SetLocalizedItems(4, "DeckGen_SidePipsList");
            // Side pip type selector with 4 entries; its value GlowLayer also decides whether the
            // side pip sliders are enabled in RefreshControls.
            mMainPips.SidePipsTypeField.SetValueWithCallback<sbyte>(cdkc.Layout.GlowLayer, new Control.IndexChangedCallback(SetGlowLayer), false);

            mMainPips.SidePipsX.SetRange(0f, 1.2f, 0.1f, 0.0025f);
            mMainPips.SidePipsX.SetValueWithCallback<float>(cdkc.Layout.ExtentDimension.X, new Slider.ValueChangedHandler(SetExtentX), false);
            FixHotspot(mMainPips.SidePipsX, 4);

            mMainPips.SidePipsY.SetRange(-0.2f, 1f, 0.1f, 0.0025f);
            mMainPips.SidePipsY.SetValueWithCallback<float>(cdkc.Layout.ExtentDimension.Y, new Slider.ValueChangedHandler(SetExtentY), false);
            FixHotspot(mMainPips.SidePipsY, 4);

            mMainPips.SidePipsWidth.SetRange(0.2f, 5f, 0.1f, 0.0025f);
            mMainPips.SidePipsWidth.SetValueWithCallback<float>(cdkc.Layout.ExtentDimension.W, new Slider.ValueChangedHandler(SetExtentWidth), false);
            FixHotspot(mMainPips.SidePipsWidth, 4);

            mMainPips.SidePipsHeight.SetRange(0.2f, 5f, 0.1f, 0.0025f);
            mMainPips.SidePipsHeight.SetValueWithCallback<float>(cdkc.Layout.ExtentDimension.H, new Slider.ValueChangedHandler(SetExtentHeight), false);
            FixHotspot(mMainPips.SidePipsHeight, 4);

            // ShapeInput gets one localized entry and is set to entry 0; RefreshControls hides it
            // again.
            mShapes.ShapeInput.SetLocalizedItems(1, "DeckGen_ShapeList");
            mShapes.ShapeInput.SelectEntry(0, (sbyte)0);
            // Visible rows are clipped to MaxListRows while the full count still goes to SetItems;
            // with 25 shapes the call becomes SetItems(25, 18, GetShapeName).
            int totalShapes = cdkc.GetShapeCount();
            if (totalShapes >= MaxListRows)
            {
                totalShapes = MaxListRows;
            }

            mShapes.SysShapeButton.SetItems(cdkc.GetShapeCount(), totalShapes, new MessageWindowManager.AutoplayCallback(cdkc.GetShapeName));
            // The shape list's row is stored in Deck.PadY; SetPadY writes the selected index back
            // there.
            mShapes.SysShapeButton.SetSelectionWithCallback<short>(cdkc.Deck.PadY, new Control.IndexChangedCallback(SetPadY));
            Dimension dim = mShapes.SysShapeButton.GetBounds();
            // Height is 19 units per shape with no clamp: 25 shapes give 475.
            dim.H = 19f * cdkc.GetShapeCount();
            mShapes.SysShapeButton.SetBounds(in dim);

            mBase.BaseButton.SetLocalizedItems(2, "DeckGen_BaseList");
            mBase.BaseButton.SetValueWithCallback<short>(cdkc.Deck.Top, new Control.IndexChangedCallback(SetTop), false);

            // The same clipping to MaxListRows is repeated for the base, suit, rank, ace and court
            // lists.
            totalShapes = cdkc.GetBaseCount();
            if (totalShapes >= MaxListRows)
            {
                totalShapes = MaxListRows;
            }

            mBase.SysBaseButton.SetItems(cdkc.GetBaseCount(), totalShapes, new MessageWindowManager.AutoplayCallback(cdkc.GetBaseName));
            mBase.SysBaseButton.SetSelectionWithCallback<short>(cdkc.Deck.StepX, new Control.IndexChangedCallback(SetStepX));
            dim = mBase.SysBaseButton.GetBounds();
            // Base list height is fixed at 342, which is 18 rows of 19, whatever the count.
            dim.H = 342f;
            mBase.SysBaseButton.SetBounds(in dim);

            mSuits.SuitsInput.SetLocalizedItems(2, "DeckGen_SuitsList");
            mSuits.SuitsInput.SetValueWithCallback<short>(cdkc.Deck.Bottom, new Control.IndexChangedCallback(SetBottom), false);

            totalShapes = cdkc.GetSuitCount();
            if (totalShapes >= MaxListRows)
            {
                totalShapes = MaxListRows;
            }

            mSuits.SysSuitsButton.SetItems(cdkc.GetSuitCount(), totalShapes, new MessageWindowManager.AutoplayCallback(cdkc.GetSuitName));
            mSuits.SysSuitsButton.SetSelectionWithCallback<short>(cdkc.Deck.StepY, new Control.IndexChangedCallback(SetStepY));
            dim = mSuits.SysSuitsButton.GetBounds();
            // Height is 19 per suit, but when Bottom reaches 440 the height becomes 440 minus Y;
            // with Y at 100 that gives 340.
            dim.H = 19 * cdkc.GetSuitCount();
            if (dim.Bottom >= 440f)
            {
                dim.H = 440f - dim.Y;
            }
            mSuits.SysSuitsButton.SetBounds(in dim);

            mRanks.RanksInput.SetLocalizedItems(2, "DeckGen_RanksList");
            mRanks.RanksInput.SetValueWithCallback<short>(cdkc.Deck.Start, new Control.IndexChangedCallback(SetStart), false);

            totalShapes = cdkc.GetRankCount();
            if (totalShapes >= MaxListRows)
            {
                totalShapes = MaxListRows;
            }

            mRanks.SysRanksButton.SetItems(cdkc.GetRankCount(), totalShapes, new MessageWindowManager.AutoplayCallback(cdkc.GetRankName));
            mRanks.SysRanksButton.SetSelectionWithCallback<short>(cdkc.Deck.GapX, new Control.IndexChangedCallback(SetGapX));
            dim = mRanks.SysRanksButton.GetBounds();
            dim.H = 19 * cdkc.GetRankCount();
            if (dim.Bottom >= 440f)
            {
                dim.H = 440f - dim.Y;
            }
            mRanks.SysRanksButton.SetBounds(in dim);
            // Check marks are cleared on the rank list after its selection is set.
            mRanks.SysRanksButton.ClearChecks();

            mAces.AcesButton.SetLocalizedItems(3, "DeckGen_AcesList");
            mAces.AcesButton.SetValueWithCallback<short>(cdkc.Deck.End, new Control.IndexChangedCallback(SetEnd), false);

            totalShapes = cdkc.GetAceCount();
            if (totalShapes >= MaxListRows)
            {
                totalShapes = MaxListRows;
            }

            mAces.SysAcesButton.SetItems(cdkc.GetAceCount(), totalShapes, new MessageWindowManager.AutoplayCallback(cdkc.GetAceName));
            mAces.SysAcesButton.SetSelectionWithCallback<short>(cdkc.Deck.GapY, new Control.IndexChangedCallback(SetGapY));
            dim = mAces.SysAcesButton.GetBounds();
            dim.H = 19 * cdkc.GetAceCount();
            if (dim.Bottom >= 440f)
            {
                dim.H = 440f - dim.Y;
            }
            mAces.SysAcesButton.SetBounds(in dim);

            // The three court selectors all use the same localized list and each stores its choice
            // in its own Deck field: kings in OffsetX, queens in OffsetY, jacks in PadX.
            mCourts.KingsField.SetLocalizedItems(2, "DeckGen_CourtList");
            mCourts.KingsField.SetValueWithCallback<short>(cdkc.Deck.OffsetX, new Control.IndexChangedCallback(SetOffsetX), false);

            totalShapes = cdkc.GetKingCount();
            if (totalShapes >= MaxListRows)
            {
                totalShapes = MaxListRows;
            }

            // Kings list uses the king count and names; the queens and jacks lists below use the
            // same count and name callback.
            mCourts.KingsSystemButton.SetItems(cdkc.GetKingCount(), totalShapes, new MessageWindowManager.AutoplayCallback(cdkc.GetKingName));
            mCourts.KingsSystemButton.SetSelectionWithCallback<short>(cdkc.Deck.ShiftX, new Control.IndexChangedCallback(SetShiftX));
            dim = mCourts.KingsSystemButton.GetBounds();
            dim.H = 19 * cdkc.GetKingCount();
            if (dim.Bottom >= 440f)
            {
                dim.H = 440f - dim.Y;
            }
            mCourts.KingsSystemButton.SetBounds(in dim);

            mCourts.QueensField.SetLocalizedItems(2, "DeckGen_CourtList");
            mCourts.QueensField.SetValueWithCallback<short>(cdkc.Deck.OffsetY, new Control.IndexChangedCallback(SetOffsetY), false);

            totalShapes = cdkc.GetKingCount();
            if (totalShapes >= MaxListRows)
            {
                totalShapes = MaxListRows;
            }

            mCourts.QueensSystemButton.SetItems(cdkc.GetKingCount(), totalShapes, new MessageWindowManager.AutoplayCallback(cdkc.GetKingName));
            mCourts.QueensSystemButton.SetSelectionWithCallback<short>(cdkc.Deck.ShiftY, new Control.IndexChangedCallback(SetShiftY));
            // Reuses the rectangle computed for the kings list, so the queens and jacks lists take
            // the same position and size.
            mCourts.QueensSystemButton.SetBounds(in dim);

            mCourts.JacksField.SetLocalizedItems(2, "DeckGen_CourtList");
            mCourts.JacksField.SetValueWithCallback<short>(cdkc.Deck.PadX, new Control.IndexChangedCallback(SetPadX), false);

            totalShapes = cdkc.GetKingCount();
            if (totalShapes >= MaxListRows)
            {
                totalShapes = MaxListRows;
            }

            mCourts.JacksSystemButton.SetItems(cdkc.GetKingCount(), totalShapes, new MessageWindowManager.AutoplayCallback(cdkc.GetKingName));
            mCourts.JacksSystemButton.SetSelectionWithCallback<short>(cdkc.Deck.Spread, new Control.IndexChangedCallback(SetSpread));
            mCourts.JacksSystemButton.SetBounds(in dim);

            // Moves the shape list to the X of ShapeInput with a fixed width of 150, keeping its
            // own Y and height.
            dim = mShapes.SysShapeButton.GetBounds();
            Dimension pos4 = mShapes.ShapeInput.GetBounds();
            mShapes.SysShapeButton.SetBounds(pos4.X, dim.Y, 150f, dim.H);

            mBase.BaseColourSwatch.SetValue<ColourRGB>(cdkc.Layout.ColourPrimary, new HsvColourPicker.ColourChangedHandler(SetColourPrimary));

            mBase.UseBaseColButton.SetLocalizedItems(2, "Common_NoYesList");
            // The swatch is enabled only while IsVisible is set; RefreshColourState keeps this in
            // step whenever the toggle changes.
            mBase.UseBaseColButton.SetValueWithCallback<bool>(cdkc.Layout.IsVisible, new Control.IndexChangedCallback(SetIsVisible), false);
            ((Control)mBase.BaseColourSwatch).SetEnabled(cdkc.Layout.IsVisible);

            mSuits.SuitColsInput.SetLocalizedItems(2, "Common_NoYesList");
            mSuits.SuitColsInput.SetValueWithCallback<bool>(cdkc.Layout.IsEnabled, new Control.IndexChangedCallback(SetIsEnabled), false);

            mSuits.SuitTransInput.SetLocalizedItems(2, "DeckGen_WhiteBlackList");
            mSuits.SuitTransInput.SetValueWithCallback<sbyte>(cdkc.Layout.Count, new Control.IndexChangedCallback(SetCount), false);

            // Each suit colour picker is bound to its own layout colour field; which of these can
            // be changed is decided in RefreshControls.
            mSuits.HeartsColInput.SetValue<ColourRGB>(cdkc.Layout.ColourSecondary, new HsvColourPicker.ColourChangedHandler(SetColourSecondary));
            mSuits.SpadesColInput.SetValue<ColourRGB>(cdkc.Layout.ColourHighlight, new HsvColourPicker.ColourChangedHandler(SetColourHighlight));
            mSuits.DiamondsColInput.SetValue<ColourRGB>(cdkc.Layout.ColourTertiary, new HsvColourPicker.ColourChangedHandler(SetColourTertiary));
            mSuits.ClubsColInput.SetValue<ColourRGB>(cdkc.Layout.BlueColour, new HsvColourPicker.ColourChangedHandler(SetBlueColour));
            // Lock buttons are hidden here and again in every RefreshControls call.
            mSuits.DiamondsLockButton.Hide();
            mSuits.ClubsLockButton.Hide();

            mRanks.RanksOnToggle.SetCycling(true);
            mRanks.RanksOnToggle.SetLocalizedItems(4, "DeckGen_RanksOnList");
            // Ranks mode selector with 4 cycling entries; BorderIndex above zero enables the rank
            // sliders in RefreshControls.
            mRanks.RanksOnToggle.SetValueWithCallback<sbyte>(cdkc.Layout.BorderIndex, new Control.IndexChangedCallback(SetBorderIndex), false);

            mRanks.RankTransInput.SetLocalizedItems(2, "DeckGen_WhiteBlackList");
            mRanks.RankTransInput.SetValueWithCallback<sbyte>(cdkc.Layout.BorderPriority, new Control.IndexChangedCallback(SetBorderPriority), false);

            mRanks.RankXInput.SetRange(0f, 1f, 0f, 0f);
            mRanks.RankXInput.SetValueWithCallback<float>(cdkc.Layout.Inset.X, new Slider.ValueChangedHandler(SetInsetX), false);

            mRanks.RankYInput.SetRange(0f, 1f, 0f, 0f);
            mRanks.RankYInput.SetValueWithCallback<float>(cdkc.Layout.Inset.Y, new Slider.ValueChangedHandler(SetInsetY), false);

            mRanks.RankWidthInput.SetRange(0.3f, 4f, 0f, 0f);
            mRanks.RankWidthInput.SetValueWithCallback<float>(cdkc.Layout.Inset.W, new Slider.ValueChangedHandler(SetInsetWidth), false);

            mRanks.RankHeightInput.SetRange(0.3f, 4f, 0f, 0f);
            mRanks.RankHeightInput.SetValueWithCallback<float>(cdkc.Layout.Inset.H, new Slider.ValueChangedHandler(SetInsetHeight), false);

            mRanks.RankAlphaInput.SetRange(0f, 1f, 0f, 0f);
            mRanks.RankAlphaInput.SetValueWithCallback<float>(cdkc.Layout.Angle, new Slider.ValueChangedHandler(SetAngle), false);

            // Aces centre pip choice is stored in Deck.Mode and is only enabled while Deck.End is
            // above zero.
            mAces.AcesCenterPipButton.SetLocalizedItems(2, "Common_NoYesList");
            mAces.AcesCenterPipButton.SetValueWithCallback<sbyte>(cdkc.Deck.Mode, new Control.IndexChangedCallback(SetDeckMode), false);

            mCourts.CourtWidth.SetRange(0.2f, 1.05f, 0f, 0f);
            mCourts.CourtWidth.SetValueWithCallback<float>(cdkc.Layout.Bounds.W, new Slider.ValueChangedHandler(SetBoundsWidth), false);
            FixHotspot(mCourts.CourtWidth, 4);

            mCourts.CourtHeight.SetRange(0.2f, 1.05f, 0f, 0f);
            mCourts.CourtHeight.SetValueWithCallback<float>(cdkc.Layout.Bounds.H, new Slider.ValueChangedHandler(SetBoundsHeight), false);
            FixHotspot(mCourts.CourtHeight, 4);

            mCourts.CourtX.SetRange(-1f, 1f, 0f, 0f);
            mCourts.CourtX.SetValueWithCallback<float>(cdkc.Layout.Bounds.X, new Slider.ValueChangedHandler(SetBoundsX), false);
            FixHotspot(mCourts.CourtX, 4);

            mCourts.CourtY.SetRange(-1f, 1f, 0f, 0f);
            mCourts.CourtY.SetValueWithCallback<float>(cdkc.Layout.Bounds.Y, new Slider.ValueChangedHandler(SetBoundsY), false);
            FixHotspot(mCourts.CourtY, 4);

            // A Rotation at or below zero becomes 1 before binding, keeping it within the 0.1 to 1
            // range given to CourtAlpha next.
            if (cdkc.Layout.Rotation <= 0f)
            {
                cdkc.Layout.Rotation = 1f;
            }

            mCourts.CourtAlpha.SetRange(0.1f, 1f, 0f, 0f);
            mCourts.CourtAlpha.SetValueWithCallback<float>(cdkc.Layout.Rotation, new Slider.ValueChangedHandler(SetRotation), false);

            mCourts.CourtMirror.SetCycling(true);
            mCourts.CourtMirror.SetLocalizedItems(3, "DeckGen_MirroredList");
            // Mirror choice uses GetChoiceSByte in SetLayer rather than the plain selection index.
            mCourts.CourtMirror.SetValueWithCallback<sbyte>(cdkc.Layout.Layer, new Control.IndexChangedCallback(SetLayer), false);

            mCourts.CourtPipsField.SetCycling(true);
            mCourts.CourtPipsField.SetLocalizedItems(5, "DeckGen_CourtPipsList");
            mCourts.CourtPipsField.SetValueWithCallback<sbyte>(cdkc.Layout.FaceIndex, new Control.IndexChangedCallback(SetFaceIndex), false);

            mCourts.CourtPipsX.SetRange(-0.5f, 1.5f, 0.1f, 0.01f);
            mCourts.CourtPipsX.SetValueWithCallback<float>(cdkc.Layout.HeightDimension.X, new Slider.ValueChangedHandler(SetHeightDimX), false);

            mCourts.CourtPipsY.SetRange(-0.5f, 1.5f, 0.1f, 0.01f);
            mCourts.CourtPipsY.SetValueWithCallback<float>(cdkc.Layout.HeightDimension.Y, new Slider.ValueChangedHandler(SetHeightDimY), false);

            mCourts.CourtPipsWidth.SetRange(0.1f, 2.5f, 0f, 0f);
            mCourts.CourtPipsWidth.SetValueWithCallback<float>(cdkc.Layout.HeightDimension.W, new Slider.ValueChangedHandler(SetHeightDimWidth), false);

            mCourts.CourtPipsHeight.SetRange(0.1f, 2.5f, 0f, 0f);
            mCourts.CourtPipsHeight.SetValueWithCallback<float>(cdkc.Layout.HeightDimension.H, new Slider.ValueChangedHandler(SetHeightDimHeight), false);

            TexQualValueLabel.SetCycling(true);
            TexQualValueLabel.SetLocalizedItems(4, "Decks_TexQualList");
            // Card texture quality lives in the app's resolution settings, not in the deck;
            // RebuildDeckImages passes it to ApplyDeckChange.
            TexQualValueLabel.SetValueWithCallback<sbyte>(app.Resolution.CardTexQuality, new Control.IndexChangedCallback(SetTexQuality), false);

            // Preview controls are reset; the loops walk the link chain from CardPic1 until just
            // past CardPic14, so every control between them in link order is included.
            CardBiggestPic1.ResetState();
            CardBiggestPic2.ResetState();

            for (Control i = CardPic1; i != CardPic14.GetNextItemLink(); i = i.GetNextItemLink())
            {
                i.ResetState();
            }
            for (Control i = CardBigPic1; i != CardBigPic4.GetNextItemLink(); i = i.GetNextItemLink())
            {
                i.ResetState();
            }

            // Records the watched file's current write time so the next Update does not treat the
            // file as changed.
            IsDeckFileChanged(true);
            RefreshControls();
            RefreshCardPips();
        }

        private void FixHotspot(Slider slider, int digits)
        {
        }

        /// <summary>
        /// Closing has priority over everything else; otherwise the file check runs at most once
        /// per second through the deadline held in m_updtTimer, and an outside change reloads the
        /// name, redraws the sample cards and refreshes the previews.
        /// </summary>
        public override void Update()
        {
            if (ProcessClosing())
            {
                return;
            }

            if (!DesktopHelper.AdvanceDeadline(UiManager, ref m_updtTimer, 1d))
            {
                return;
            }

            if (IsDeckFileChanged(false))
            {
                RefreshPreviewName();
                SaveDeckChanges();
                RefreshCardPips();
            }
        }

        /// <summary>
        /// Compares the invoker with each known control in turn and runs the first match; returns
        /// false only when no branch matched, so unknown events pass on to the caller.
        /// </summary>
        public override bool Dispatch(Control invoker, Control.ControlEvent data)
        {
            if (invoker == mShapes.ShapeInput)
            {
                // List and option changes go through one of two refresh paths, which differ only
                // in when the file time is recorded.
                RefreshAfterChange();
            }
            else if (invoker == mShapes.SysShapeButton)
            {
                RefreshAfterCourtChange();
            }
            else if (invoker == mAces.AcesButton)
            {
                OnAcesListChanged();
            }
            else if (invoker == mAces.AcesCenterPipButton)
            {
                OnAcesModeChanged();
            }
            else if (invoker == EditSetValue)
            {
                // Changing the edit set loads that set's images and re-lays the panels through
                // OnTexQualityChanged.
                OnTexQualityChanged();
            }
            else if (invoker == mBase.BaseButton)
            {
                OnBaseListChanged();
            }
            else if (invoker == mSuits.SuitsInput)
            {
                OnSuitsListChanged();
            }
            else if (invoker == mRanks.RanksInput)
            {
                RefreshAfterRanksChange();
            }
            else if (invoker == mCourts.KingsField)
            {
                SwapCourtSuitsRight();
            }
            else if (invoker == mCourts.QueensField)
            {
                SyncCourtsFromQueens();
            }
            else if (invoker == mCourts.JacksField)
            {
                SwapCourtSuitsLeft();
            }
            else if (invoker == mBase.SysBaseButton)
            {
                OnBaseSysListChanged();
            }
            else if (invoker == mSuits.SysSuitsButton)
            {
                OnSuitsSysListChanged();
            }
            else if (invoker == mRanks.SysRanksButton)
            {
                OnRanksSysListChanged();
            }
            else if (invoker == mAces.SysAcesButton)
            {
                RefreshAfterCourtChange();
            }
            else if (invoker == mCourts.KingsSystemButton)
            {
                SwapCourtRowsRight();
            }
            else if (invoker == mCourts.QueensSystemButton)
            {
                SyncCourtRowsFromQueens();
            }
            else if (invoker == mCourts.JacksSystemButton)
            {
                SwapCourtRowsLeft();
            }
            else if (invoker == EditElemButton)
            {
                // Element edit button opens the folder flow.
                OnOpenFolderRequested();
            }
            else if (invoker == TexQualValueLabel)
            {
                // Texture quality selector reloads card textures and saves.
                OnRestoreDefaults();
            }
            else if (invoker != null && invoker.IsParentsPrimary())
            {
                // Because this test comes before the slider and picker branches below, any of
                // those controls for which IsParentsPrimary is true is handled as a close request
                // instead.
                RequestClose(true);
            }
            else if (invoker == mCourts.CourtWidth)
            {
                // Slider and picker branches pass the event on so the handler can skip saves while
                // the value is still being dragged.
                SaveUnlessInProgress(data);
            }
            else if (invoker == mCourts.CourtHeight)
            {
                OnCourtHeightEvent(data);
            }
            else if (invoker == mCourts.CourtX)
            {
                OnCourtXEvent(data);
            }
            else if (invoker == mCourts.CourtY)
            {
                OnCourtYEvent(data);
            }
            else if (invoker == mCourts.CourtAlpha)
            {
                OnCourtAlphaEvent(data);
            }
            else if (invoker == mCourts.CourtMirror)
            {
                OnCourtMirrorChanged();
            }
            else if (invoker == mCourts.CourtPipsField)
            {
                OnCourtPipsChanged();
            }
            else if (invoker == mCourts.CourtPipsX)
            {
                OnCourtPipsXEvent(data);
            }
            else if (invoker == mCourts.CourtPipsY)
            {
                OnCourtPipsYEvent(data);
            }
            else if (invoker == mCourts.CourtPipsWidth)
            {
                OnCourtPipsWidthEvent(data);
            }
            else if (invoker == mCourts.CourtPipsHeight)
            {
                OnCourtPipsHeightEvent(data);
            }
            else if (invoker == mSuits.SuitColsInput)
            {
                RefreshAfterChange();
            }
            else if (invoker == mSuits.SuitTransInput)
            {
                RefreshAfterChange();
            }
            else if (invoker == mSuits.HeartsColInput)
            {
                OnHeartsColourEvent(data);
            }
            else if (invoker == mSuits.DiamondsColInput)
            {
                OnDiamondsColourEvent(data);
            }
            else if (invoker == mSuits.SpadesColInput)
            {
                OnSpadesColourEvent(data);
            }
            else if (invoker == mSuits.ClubsColInput)
            {
                OnClubsColourEvent(data);
            }
            else if (invoker == mSuits.DiamondsLockButton)
            {
                RefreshAfterShapeChange();
            }
            else if (invoker == mSuits.ClubsLockButton)
            {
                RefreshAfterBaseChange();
            }
            else if (invoker == mRanks.RanksOnToggle)
            {
                RefreshRanksOnList();
            }
            else if (invoker == mRanks.RankTransInput)
            {
                RefreshAfterChange();
            }
            else if (invoker == mRanks.RankXInput)
            {
                OnRankXEvent(data);
            }
            else if (invoker == mRanks.RankYInput)
            {
                OnRankYEvent(data);
            }
            else if (invoker == mRanks.RankWidthInput)
            {
                OnRankWidthEvent(data);
            }
            else if (invoker == mRanks.RankHeightInput)
            {
                OnRankHeightEvent(data);
            }
            else if (invoker == mRanks.RankAlphaInput)
            {
                OnRankAlphaEvent(data);
            }
            else if (invoker == mMainPips.MainPipsTypeField)
            {
                ApplySaveAndRefresh();
            }
            else if (invoker == mMainPips.MainPipWidth)
            {
                OnMainPipWidthEvent(data);
            }
            else if (invoker == mMainPips.MainPipHeight)
            {
                OnMainPipHeightEvent(data);
            }
            else if (invoker == mMainPips.MainPipsWidth)
            {
                OnMainPipsWidthEvent(data);
            }
            else if (invoker == mMainPips.MainPipsHeight)
            {
                OnMainPipsHeightEvent(data);
            }
            else if (invoker == mMainPips.MainPipsX)
            {
                OnMainPipsXEvent(data);
            }
            else if (invoker == mMainPips.MainPipsY)
            {
                OnMainPipsYEvent(data);
            }
            else if (invoker == mMainPips.SidePipsTypeField)
            {
                OnSidePipsTypeChanged();
            }
            else if (invoker == mMainPips.SidePipsX)
            {
                OnSidePipsXEvent(data);
            }
            else if (invoker == mMainPips.SidePipsY)
            {
                OnSidePipsYEvent(data);
            }
            else if (invoker == mMainPips.SidePipsWidth)
            {
                OnSidePipsWidthEvent(data);
            }
            else if (invoker == mMainPips.SidePipsHeight)
            {
                OnSidePipsHeightEvent(data);
            }
            else if (invoker == mBase.BaseColourSwatch)
            {
                OnBaseColourEvent(data);
            }
            else if (invoker == mBase.UseBaseColButton)
            {
                RefreshColourState();
            }
            else if (invoker == FadeValueBox)
            {
                // Fade slider shares the main pip width handler and its save-on-release rule.
                OnMainPipWidthEvent(data);
            }
            else
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Generates the deck only while the deck generator tab is showing; a positive result from
        /// the first GenerateDeck call leads to a second call with false as its first argument,
        /// framed by a wait message.
        /// </summary>
        public bool TryGenerateDeck()
        {
            if (!IsInDeckGenScreen())
            {
                Log2.Error("Not in deckgen.");
                return false;
            }
            if (loadCards.GenerateDeck(true, (sbyte)0, true) > 0)
            {
                Screen.ShowMessage(null, LanguageManager.FetchText("DeckGen_GenDeckMessage")?.GetDisplayText());
                // Draw passes run before the second GenerateDeck call so the wait message is on
                // screen while that call runs.
                UiManager.RunDrawPasses();
                loadCards.GenerateDeck(false, (sbyte)0, true);
                Screen.EndPopup();
            }

            // Only the current edit set's textures are loaded here; SaveDeckChanges later loads
            // all sets.
            LoadSlotTextures(false);
            RefreshPreviewName();
            return true;
        }

        /// <summary>
        /// Releases and reloads each slot's image from the deck generator folder; with all false
        /// only the current set is touched. For set 3, slot 1 the path is GetDeckGenPath() + "/" +
        /// GetDeckPath() + "/7s.tga".
        /// </summary>
        private void LoadSlotTextures(bool all)
        {
            for (int i = 0; i < EditSetCount; i++)
            {
                if (all || i == dkgs.Options.DeckGenControlCurrentEditSet)
                {
                    for (int j = 0; j < EditPipCount[i]; j++)
                    {
                        holderPos[i].holders[j].ReleaseTexture();
                        string tmpFPath = cdkc.GetDeckGenPath() + "/" + dkgs.GetDeckPath() + "/" + ShapeStringList[i].CardCodes[j] + ".tga";
                        holderPos[i].holders[j].LoadImage(tmpFPath, true, ManagedTexture.TextureAlphaMode.RequireAlpha);
                    }
                }
            }
        }

        /// <summary>
        /// Shows the file name of the element being edited: edit sets 1 to 8 map to element indexes
        /// 0 to 7, set 5 only while Deck.End is above zero, and any other case returns with
        /// mBackText released and the label unchanged.
        /// </summary>
        public void RefreshPreviewName()
        {
            string _text = null;
            mBackText.ReleaseTexture();
            int dkgsDkgSel = dkgs.Options.DeckGenControlCurrentEditSet;
            if (dkgsDkgSel == 1)
            {
                _text = cdkc.GetElementPath(0, mBackText, false);
            }
            else if (dkgsDkgSel == 2)
            {
                _text = cdkc.GetElementPath(1, mBackText, false);
            }
            else if (dkgsDkgSel == 3)
            {
                _text = cdkc.GetElementPath(2, mBackText, false);
            }
            else if (dkgsDkgSel == 4)
            {
                _text = cdkc.GetElementPath(3, mBackText, false);
            }
            else if (dkgsDkgSel == 5 && cdkc.Deck.End > 0)
            {
                _text = cdkc.GetElementPath(4, mBackText, false);
            }
            else if (dkgsDkgSel == 6)
            {
                _text = cdkc.GetElementPath(5, mBackText, false);
            }
            else if (dkgsDkgSel == 7)
            {
                _text = cdkc.GetElementPath(6, mBackText, false);
            }
            else if (dkgsDkgSel == 8)
            {
                _text = cdkc.GetElementPath(7, mBackText, false);
            }
            else
            {
                return;
            }

            if (_text == null)
            {
                return;
            }
            // Keeps the text after the last backslash or slash: "a/b\c.tga" gives "c.tga", and a
            // path with no separator leaves the index at -1 so the whole string is used.
            int lastSlashIndex = -1;
            for (int num3 = 0; num3 < _text.Length; num3++)
            {
                if (_text[num3] == '\\' || _text[num3] == '/')
                {
                    lastSlashIndex = num3;
                }
            }
            ElemNameValue.SetText(_text.Substring(lastSlashIndex + 1));
        }

        /// <summary>
        /// Logs only when showWarning is false; when save is true, pending settings are saved
        /// before every slot texture and the back texture are released, and nothing is reloaded
        /// here.
        /// </summary>
        public void RefreshView(bool showWarning = false, bool save = true)
        {
            if (!IsInDeckGenScreen())
            {
                if (!showWarning)
                {
                    Log2.Error("Not in deckgen screen.");
                }
                return;
            }
            if (save)
            {
                SaveSettingsIfChanged();
            }
            for (int i = 0; i < EditSetCount; i++)
            {
                for (int j = 0; j < MaxSlotTextures; j++)
                {
                    holderPos[i].holders[j].ReleaseTexture();
                }
            }
            mBackText.ReleaseTexture();
        }

        /// <summary>
        /// Lays out the panels for the current edit set: set 0 main pips, 1 shapes, 2 base, 3
        /// suits, 4 ranks, 5 aces, 6 to 8 courts. Each panel's controls are a run in link order,
        /// from a first control to one past a last control, and each run is shown only for its set;
        /// enable states come last.
        /// </summary>
        public void RefreshControls()
        {
            if (DeckCollection == null || MainWindow == null)
            {
                return;
            }

            Control tmpItem;
            int dkgsDkgSel = dkgs.Options.DeckGenControlCurrentEditSet;
            ElemNameValue.Show();
            EditElemButton.Show();
            // Sets 0 and 1 have no editable element file, so the name and edit button are hidden
            // for them.
            if (dkgsDkgSel <= 1)
            {
                ElemNameValue.Hide();
                EditElemButton.Hide();
            }

            tmpItem = mMainPips.MainPipsTypeField;
            while (tmpItem != mMainPips.SidePipsHeight.GetNextItemLink())
            {
                tmpItem.SetVisible(dkgsDkgSel == 0);
                tmpItem = tmpItem.GetNextItemLink();
            }

            tmpItem = mShapes.ShapeTextLabel;
            while (tmpItem != mShapes.SysShapeButton.GetNextItemLink())
            {
                tmpItem.SetVisible(dkgsDkgSel == 1);
                tmpItem = tmpItem.GetNextItemLink();
            }

            tmpItem = mBase.SysBaseButton;
            while (tmpItem != mBase.UseBaseColButton.GetNextItemLink())
            {
                tmpItem.SetVisible(dkgsDkgSel == 2);
                tmpItem = tmpItem.GetNextItemLink();
            }

            tmpItem = mSuits.SysSuitsButton;
            while (tmpItem != mSuits.FourColNoteLabel.GetNextItemLink())
            {
                tmpItem.SetVisible(dkgsDkgSel == 3);
                tmpItem = tmpItem.GetNextItemLink();
            }

            tmpItem = mRanks.SysRanksButton;
            while (tmpItem != mRanks.RankHeightInput.GetNextItemLink())
            {
                tmpItem.SetVisible(dkgsDkgSel == 4);
                tmpItem = tmpItem.GetNextItemLink();
            }

            tmpItem = mAces.AcesTextButton;
            while (tmpItem != mAces.AcesCenterPipButton.GetNextItemLink())
            {
                tmpItem.SetVisible(dkgsDkgSel == 5);
                tmpItem = tmpItem.GetNextItemLink();
            }

            // The ace Y controls are hidden for every edit set.
            tmpItem = mAces.AcesHeartsYTextButton;
            while (tmpItem != mAces.AcesDiamondsYButton.GetNextItemLink())
            {
                tmpItem.Hide();
                tmpItem = tmpItem.GetNextItemLink();
            }

            // Court controls show for any of sets 6 to 8; the calls after this loop then take
            // precedence for the king, queen and jack controls so each appears only in its own
            // set.
            tmpItem = mCourts.JacksSystemButton;
            while (tmpItem != mCourts.CourtPipsHeight.GetNextItemLink())
            {
                tmpItem.SetVisible(dkgsDkgSel == 6 || dkgsDkgSel == 7 || dkgsDkgSel == 8);
                tmpItem = tmpItem.GetNextItemLink();
            }

            mCourts.KingsSystemButton.SetVisible(dkgsDkgSel == 6);
            mCourts.KingsLabel.SetVisible(dkgsDkgSel == 6);
            mCourts.KingsField.SetVisible(dkgsDkgSel == 6);

            mCourts.QueensSystemButton.SetVisible(dkgsDkgSel == 7);
            mCourts.QueensLabel.SetVisible(dkgsDkgSel == 7);
            mCourts.QueensField.SetVisible(dkgsDkgSel == 7);

            mCourts.JacksSystemButton.SetVisible(dkgsDkgSel == 8);
            mCourts.JacksLabel.SetVisible(dkgsDkgSel == 8);
            mCourts.JacksField.SetVisible(dkgsDkgSel == 8);

            // When the current set's selector is 0 there is no element file to name or edit,
            // matching the null returned by GetEditedElementPath in the same cases.
            if ((dkgsDkgSel == 2 && cdkc.Deck.Top == 0)
            || (dkgsDkgSel == 3 && cdkc.Deck.Bottom == 0)
            || (dkgsDkgSel == 4 && cdkc.Deck.Start == 0)
            || (dkgsDkgSel == 5 && cdkc.Deck.End == 0)
            || (dkgsDkgSel == 6 && cdkc.Deck.OffsetX == 0)
            || (dkgsDkgSel == 7 && cdkc.Deck.OffsetY == 0)
            || (dkgsDkgSel == 8 && cdkc.Deck.PadX == 0))
            {
                ElemNameValue.Hide();
                EditElemButton.Hide();
            }

            // These calls come after the run loops so they decide the final visibility of the
            // system lists: a list shows only in its own set and only while that set's selector is
            // 0.
            mBase.SysBaseButton.SetVisible(dkgsDkgSel == 2 && cdkc.Deck.Top == 0);
            mSuits.SysSuitsButton.SetVisible(dkgsDkgSel == 3 && cdkc.Deck.Bottom == 0);
            mRanks.SysRanksButton.SetVisible(dkgsDkgSel == 4 && cdkc.Deck.Start == 0);
            mAces.SysAcesButton.SetVisible(dkgsDkgSel == 5 && cdkc.Deck.End == 0);
            mCourts.KingsSystemButton.SetVisible(dkgsDkgSel == 6 && cdkc.Deck.OffsetX == 0);
            mCourts.QueensSystemButton.SetVisible(dkgsDkgSel == 7 && cdkc.Deck.OffsetY == 0);
            mCourts.JacksSystemButton.SetVisible(dkgsDkgSel == 8 && cdkc.Deck.PadX == 0);

            tmpItem = mMainPips.MainPipWidth;
            while (tmpItem != mMainPips.MainPipsY.GetNextItemLink())
            {
                // Size and position sliders take edits only when a main pip style (not 0) is chosen.
                tmpItem.SetEnabled((int)cdkc.Layout.BackStyle > 0);
                tmpItem = tmpItem.GetNextItemLink();
            }

            tmpItem = mMainPips.SidePipsX;
            while (tmpItem != mMainPips.SidePipsHeight.GetNextItemLink())
            {
                // Side pip sliders take edits only while a side pip type above 0 is chosen.
                tmpItem.SetEnabled(cdkc.Layout.GlowLayer > 0);
                tmpItem = tmpItem.GetNextItemLink();
            }

            mShapes.ShapeInput.Hide();
            ((Control)mSuits.HeartsColInput).SetEnabled(!cdkc.Layout.IsEnabled);
            ((Control)mSuits.SpadesColInput).SetEnabled(!cdkc.Layout.IsEnabled);

            ((Control)mSuits.DiamondsColInput).SetEnabled(!cdkc.Layout.IsEnabled && cdkc.IsFourColumns());
            ((Control)mSuits.ClubsColInput).SetEnabled(!cdkc.Layout.IsEnabled && cdkc.IsFourColumns());

            mSuits.DiamondsLockButton.Hide();
            mSuits.ClubsLockButton.Hide();

            tmpItem = mRanks.RankXInput;
            while (tmpItem != mRanks.RankHeightInput.GetNextItemLink())
            {
                // Rank sliders are enabled only while BorderIndex is above zero.
                tmpItem.SetEnabled(cdkc.Layout.BorderIndex > 0);
                tmpItem = tmpItem.GetNextItemLink();
            }

            // Ace centre pip controls need Deck.End above zero.
            mAces.AcesCenterPipTextButton.SetEnabled(cdkc.Deck.End > 0);
            mAces.AcesCenterPipButton.SetEnabled(cdkc.Deck.End > 0);

            cdkc.ApplyDefaultRenderSettings();
        }

        /// <summary>
        /// Shows the element image, clears every preview control, then puts the current set's
        /// textures into the set's controls; if the set's first texture is not loaded all previews
        /// stay blank.
        /// </summary>
        public void RefreshCardPips()
        {
            if (mBackText.HasTexture())
            {
                PicPanel.SetImage(mBackText, (sbyte)0);
            }
            else
            {
                PicPanel.ClearImage();
            }
            int dkgsDkgSel = dkgs.Options.DeckGenControlCurrentEditSet;
            CardBiggestPic1.ClearImage();
            CardBiggestPic2.ClearImage();
            Control tmpItem = CardPic1;
            for (; tmpItem != CardPic14.GetNextItemLink(); tmpItem = tmpItem.GetNextItemLink())
            {
                tmpItem.ClearImage();
            }
            tmpItem = CardBigPic1;
            for (; tmpItem != CardBigPic4.GetNextItemLink(); tmpItem = tmpItem.GetNextItemLink())
            {
                tmpItem.ClearImage();
            }
            if (!holderPos[dkgsDkgSel].holders[0].HasTexture())
            {
                return;
            }
            // Set 0 has 12 textures for 13 controls: reaching CardPic7 jumps to CardPic8, so
            // CardPic1 to 6 get textures 0 to 5 and CardPic8 to 13 get textures 6 to 11.
            if (dkgsDkgSel == 0)
            {
                int index = 0;
                tmpItem = CardPic1;
                for (; tmpItem != CardPic13.GetNextItemLink(); tmpItem = tmpItem.GetNextItemLink())
                {
                    if (tmpItem == CardPic7)
                    {
                        tmpItem = CardPic8;
                    }
                    tmpItem.SetImage(holderPos[dkgsDkgSel].holders[index++], (sbyte)0);
                }
                return;
            }
            // Set 1 shows its two textures in the two largest preview controls.
            if (dkgsDkgSel == 1)
            {
                CardBiggestPic1.SetImage(holderPos[dkgsDkgSel].holders[0], (sbyte)0);
                CardBiggestPic2.SetImage(holderPos[dkgsDkgSel].holders[1], (sbyte)0);
                return;
            }
            // Set 2 fills CardPic1 to CardPic6 with its six textures.
            if (dkgsDkgSel == 2)
            {
                int index = 0;
                tmpItem = CardPic1;
                for (; tmpItem != CardPic6.GetNextItemLink(); tmpItem = tmpItem.GetNextItemLink())
                {
                    tmpItem.SetImage(holderPos[dkgsDkgSel].holders[index++], (sbyte)0);
                }
                return;
            }
            // Set 4 fills CardPic1 to CardPic13 with its 13 textures in order.
            if (dkgsDkgSel == 4 || dkgsDkgSel == 0)
            {
                int index = 0;
                tmpItem = CardPic1;
                for (; tmpItem != CardPic13.GetNextItemLink(); tmpItem = tmpItem.GetNextItemLink())
                {
                    tmpItem.SetImage(holderPos[dkgsDkgSel].holders[index++], (sbyte)0);
                }
                return;
            }
            // The remaining sets, 3 and 5 to 8, each have four textures, shown in CardBigPic1 to
            // CardBigPic4.
            if (dkgsDkgSel >= 3 && dkgsDkgSel <= 8)
            {
                int index = 0;
                tmpItem = CardBigPic1;
                for (; tmpItem != CardBigPic4.GetNextItemLink(); tmpItem = tmpItem.GetNextItemLink())
                {
                    tmpItem.SetImage(holderPos[dkgsDkgSel].holders[index++], (sbyte)0);
                }
            }
        }

        /// <summary>
        /// Rebuilds the deck from current settings and draws the current edit set's sample cards;
        /// if BuildElements returns zero or less, everything is reset instead. On success it
        /// reloads every set's textures and sets m_pipsDirty for the close-time rebuild.
        /// </summary>
        public void SaveDeckChanges()
        {
            dkgs.TryLoadDeck((sbyte)0);
            int dkgsDkgSel = dkgs.Options.DeckGenControlCurrentEditSet;
            if (cdkc.BuildElements() <= 0)
            {
                ResetDeckSettings();
                return;
            }
            for (int i = 0; i < EditPipCount[dkgsDkgSel]; i++)
            {
                string code = ShapeStringList[dkgsDkgSel].CardCodes[i];
                int suit = 0;
                int rank = 0;
                // Rank comes from the first character: digits 2 to 9 as their value, t 10, j 11, q
                // 12, k 13, a 1. So "jd" gives rank 11 and suit 2, and "ts" gives rank 10 and suit
                // 1.
                if (code[0] >= '2' && code[0] <= '9')
                {
                    rank = code[0] - '0';
                }
                else if (code[0] == 't')
                {
                    rank = 10;
                }
                else if (code[0] == 'j')
                {
                    rank = 11;
                }
                else if (code[0] == 'q')
                {
                    rank = 12;
                }
                else if (code[0] == 'k')
                {
                    rank = 13;
                }
                else if (code[0] == 'a')
                {
                    rank = 1;
                }
                // Suit comes from the second character: h 0, s 1, d 2, c 3; an unknown character
                // leaves suit 0.
                if (code[1] == 'h')
                {
                    suit = 0;
                }
                else if (code[1] == 's')
                {
                    suit = 1;
                }
                else if (code[1] == 'd')
                {
                    suit = 2;
                }
                else if (code[1] == 'c')
                {
                    suit = 3;
                }
                // A code with an unknown rank character keeps rank 0 and is not drawn.
                if (rank > 0)
                {
                    cdkc.DrawCard(suit, rank);
                }
            }
            // All sets are reloaded, not only the current one, before marking the deck dirty.
            cdkc.Reset2();
            LoadSlotTextures(true);
            m_pipsDirty = true;
        }

        /// <summary>
        /// Only foreground events count; clearing mWaitingForFrame lets step 2 of ProcessClosing
        /// move on, so a close waits for at least one such event after the wait message.
        /// </summary>
        public override void HandleEvent(ScreenView view)
        {
            if (view != ScreenView.Foreground)
            {
                return;
            }
            if (mWaitingForFrame)
            {
                mWaitingForFrame = false;
            }
        }

        /// <summary>
        /// Main pip style changes also re-run RefreshControls because the enabled state of the size
        /// sliders depends on BackStyle.
        /// </summary>
        public void ApplySaveAndRefresh()
        {
            SaveDeckChanges();
            RefreshControls();
        }

        /// <summary>
        /// Saves only when the event reports the drag has finished, so intermediate slider values
        /// are not rebuilt; data must not be null here.
        /// </summary>
        public void OnMainPipWidthEvent(Control.ControlEvent data)
        {
            if (!data.InProgress)
            {
                SaveDeckChanges();
            }
        }

        /// <summary>
        /// Same save-on-release rule as the width handler.
        /// </summary>
        public void OnMainPipHeightEvent(Control.ControlEvent data)
        {
            if (!data.InProgress)
            {
                SaveDeckChanges();
            }
        }

        public void OnMainPipsWidthEvent(Control.ControlEvent data)
        {
            if (!data.InProgress)
            {
                SaveDeckChanges();
            }
        }

        public void OnMainPipsHeightEvent(Control.ControlEvent data)
        {
            if (!data.InProgress)
            {
                SaveDeckChanges();
            }
        }

        public void OnMainPipsXEvent(Control.ControlEvent data)
        {
            if (!data.InProgress)
            {
                SaveDeckChanges();
            }
        }

        public void OnMainPipsYEvent(Control.ControlEvent data)
        {
            if (!data.InProgress)
            {
                SaveDeckChanges();
            }
        }

        /// <summary>
        /// Side pip type changes re-run RefreshControls because the side sliders' enabled state
        /// depends on GlowLayer.
        /// </summary>
        public void OnSidePipsTypeChanged()
        {
            SaveDeckChanges();
            RefreshControls();
        }

        /// <summary>
        /// Same save-on-release rule as the main pip sliders.
        /// </summary>
        public void OnSidePipsXEvent(Control.ControlEvent data)
        {
            if (!data.InProgress)
            {
                SaveDeckChanges();
            }
        }

        public void OnSidePipsYEvent(Control.ControlEvent data)
        {
            if (!data.InProgress)
            {
                SaveDeckChanges();
            }
        }

        public void OnSidePipsWidthEvent(Control.ControlEvent data)
        {
            if (!data.InProgress)
            {
                SaveDeckChanges();
            }
        }

        public void OnSidePipsHeightEvent(Control.ControlEvent data)
        {
            if (!data.InProgress)
            {
                SaveDeckChanges();
            }
        }

        /// <summary>
        /// Saves first so the reloaded textures are in place before the name and previews are
        /// drawn, then records the file time last so the newly selected element's file is not seen
        /// as changed by the next Update.
        /// </summary>
        public void RefreshAfterChange()
        {
            SaveDeckChanges();
            RefreshPreviewName();
            RefreshControls();
            RefreshCardPips();
            IsDeckFileChanged(true);
        }

        public void OnBaseListChanged()
        {
            RefreshAfterChange();
        }

        public void RefreshAfterRanksChange()
        {
            RefreshAfterChange();
        }

        public void OnSuitsListChanged()
        {
            RefreshAfterChange();
        }

        /// <summary>
        /// Jacks selector sets kings and queens to the same value and updates both controls, so all
        /// three court choices stay equal: picking 2 for jacks makes OffsetX and OffsetY 2.
        /// </summary>
        public void SwapCourtSuitsLeft()
        {
            cdkc.Deck.OffsetX = cdkc.Deck.PadX;
            cdkc.Deck.OffsetY = cdkc.Deck.PadX;
            mCourts.QueensField.SelectEntry((int)cdkc.Deck.OffsetY, (sbyte)0);
            mCourts.KingsField.SelectEntry((int)cdkc.Deck.OffsetX, (sbyte)0);
            RefreshAfterChange();
        }

        /// <summary>
        /// Queens selector copies its value to jacks and kings.
        /// </summary>
        public void SyncCourtsFromQueens()
        {
            cdkc.Deck.PadX = cdkc.Deck.OffsetY;
            cdkc.Deck.OffsetX = cdkc.Deck.OffsetY;
            mCourts.JacksField.SelectEntry((int)cdkc.Deck.PadX, (sbyte)0);
            mCourts.KingsField.SelectEntry((int)cdkc.Deck.OffsetX, (sbyte)0);
            RefreshAfterChange();
        }

        /// <summary>
        /// Kings selector copies its value to jacks and queens.
        /// </summary>
        public void SwapCourtSuitsRight()
        {
            cdkc.Deck.PadX = cdkc.Deck.OffsetX;
            cdkc.Deck.OffsetY = cdkc.Deck.OffsetX;
            mCourts.JacksField.SelectEntry((int)cdkc.Deck.PadX, (sbyte)0);
            mCourts.QueensField.SelectEntry((int)cdkc.Deck.OffsetY, (sbyte)0);
            RefreshAfterChange();
        }

        public void OnAcesListChanged()
        {
            RefreshAfterChange();
        }

        /// <summary>
        /// Differs from RefreshAfterChange in order: the file time is recorded first, before the
        /// save and redraw.
        /// </summary>
        public void RefreshAfterCourtChange()
        {
            IsDeckFileChanged(true);
            SaveDeckChanges();
            RefreshPreviewName();
            RefreshControls();
            RefreshCardPips();
        }

        public void OnBaseSysListChanged()
        {
            RefreshAfterCourtChange();
        }

        public void OnSuitsSysListChanged()
        {
            RefreshAfterCourtChange();
        }

        public void OnAcesSysListChanged()
        {
            RefreshAfterCourtChange();
        }

        public void OnRanksSysListChanged()
        {
            RefreshAfterCourtChange();
        }

        /// <summary>
        /// Jacks system list copies its row into the kings and queens lists, keeping Spread, ShiftX
        /// and ShiftY equal, then refreshes.
        /// </summary>
        public void SwapCourtRowsLeft()
        {
            cdkc.Deck.ShiftX = cdkc.Deck.Spread;
            cdkc.Deck.ShiftY = cdkc.Deck.Spread;
            mCourts.QueensSystemButton.Select((int)cdkc.Deck.ShiftY, (sbyte)0, (sbyte)0);
            mCourts.KingsSystemButton.Select((int)cdkc.Deck.ShiftX, (sbyte)0, (sbyte)0);
            RefreshAfterCourtChange();
        }

        /// <summary>
        /// Queens system list copies its row to jacks and kings.
        /// </summary>
        public void SyncCourtRowsFromQueens()
        {
            cdkc.Deck.Spread = cdkc.Deck.ShiftY;
            cdkc.Deck.ShiftX = cdkc.Deck.ShiftY;
            mCourts.JacksSystemButton.Select((int)cdkc.Deck.Spread, (sbyte)0, (sbyte)0);
            mCourts.KingsSystemButton.Select((int)cdkc.Deck.ShiftX, (sbyte)0, (sbyte)0);
            RefreshAfterCourtChange();
        }

        /// <summary>
        /// Kings system list copies its row to jacks and queens.
        /// </summary>
        public void SwapCourtRowsRight()
        {
            cdkc.Deck.Spread = cdkc.Deck.ShiftX;
            cdkc.Deck.ShiftY = cdkc.Deck.ShiftX;
            mCourts.JacksSystemButton.Select((int)cdkc.Deck.Spread, (sbyte)0, (sbyte)0);
            mCourts.QueensSystemButton.Select((int)cdkc.Deck.ShiftY, (sbyte)0, (sbyte)0);
            RefreshAfterCourtChange();
        }

        /// <summary>
        /// A null event is not saved here, unlike SaveUnlessInProgress, which saves on null.
        /// </summary>
        public void OnBaseColourEvent(Control.ControlEvent data)
        {
            if (data != null && !data.InProgress)
            {
                SaveDeckChanges();
            }
        }

        /// <summary>
        /// Keeps the base colour swatch enabled in step with IsVisible, then saves.
        /// </summary>
        public void RefreshColourState()
        {
            ((Control)mBase.BaseColourSwatch).SetEnabled(cdkc.Layout.IsVisible);
            SaveDeckChanges();
        }

        public void OnHeartsColourEvent(Control.ControlEvent data)
        {
            data.InProgress = data.InProgress;
            // Picker changes save only once the event is no longer in progress.
            SaveUnlessInProgress(data);
        }

        public void OnDiamondsColourEvent(Control.ControlEvent data)
        {
            data.InProgress = data.InProgress;
            SaveUnlessInProgress(data);
        }

        public void OnSpadesColourEvent(Control.ControlEvent data)
        {
            data.InProgress = data.InProgress;
            SaveUnlessInProgress(data);
        }

        public void OnClubsColourEvent(Control.ControlEvent data)
        {
            data.InProgress = data.InProgress;
            SaveUnlessInProgress(data);
        }

        /// <summary>
        /// Passing null counts as a finished event, so the save happens at once before the controls
        /// are refreshed.
        /// </summary>
        public void RefreshAfterShapeChange()
        {
            SaveUnlessInProgress(null);
            RefreshControls();
        }

        public void RefreshAfterBaseChange()
        {
            RefreshAfterShapeChange();
        }

        public void RefreshRanksOnList()
        {
            SaveDeckChanges();
            RefreshControls();
        }

        /// <summary>
        /// Shared by all five rank sliders; a null event or a finished one saves.
        /// </summary>
        public void OnRankXEvent(Control.ControlEvent data)
        {
            if (data == null || !data.InProgress)
            {
                SaveDeckChanges();
            }
        }

        public void OnRankYEvent(Control.ControlEvent data)
        {
            OnRankXEvent(data);
        }

        public void OnRankWidthEvent(Control.ControlEvent data)
        {
            OnRankXEvent(data);
        }

        public void OnRankHeightEvent(Control.ControlEvent data)
        {
            OnRankXEvent(data);
        }

        public void OnRankAlphaEvent(Control.ControlEvent data)
        {
            OnRankXEvent(data);
        }

        public void OnAcesModeChanged()
        {
            RefreshAfterCourtChange();
        }

        /// <summary>
        /// Null is treated as a finished event, which lets list and toggle handlers that have no
        /// event reuse this save path.
        /// </summary>
        public void SaveUnlessInProgress(Control.ControlEvent data)
        {
            if (data == null || !data.InProgress)
            {
                SaveDeckChanges();
            }
        }

        /// <summary>
        /// Court sliders follow the same rule as SaveUnlessInProgress.
        /// </summary>
        public void OnCourtHeightEvent(Control.ControlEvent data)
        {
            if (data == null || !data.InProgress)
            {
                SaveDeckChanges();
            }
        }

        public void OnCourtXEvent(Control.ControlEvent data)
        {
            if (data == null || !data.InProgress)
            {
                SaveDeckChanges();
            }
        }

        public void OnCourtYEvent(Control.ControlEvent data)
        {
            if (data == null || !data.InProgress)
            {
                SaveDeckChanges();
            }
        }

        public void OnCourtAlphaEvent(Control.ControlEvent data)
        {
            if (data == null || !data.InProgress)
            {
                SaveDeckChanges();
            }
        }

        /// <summary>
        /// Mirror and court pip type changes have no drag state, so they save at once.
        /// </summary>
        public void OnCourtMirrorChanged()
        {
            SaveUnlessInProgress(null);
        }

        public void OnCourtPipsChanged()
        {
            SaveUnlessInProgress(null);
        }

        public void OnCourtPipsXEvent(Control.ControlEvent data)
        {
            SaveUnlessInProgress(data);
        }

        public void OnCourtPipsYEvent(Control.ControlEvent data)
        {
            SaveUnlessInProgress(data);
        }

        public void OnCourtPipsWidthEvent(Control.ControlEvent data)
        {
            SaveUnlessInProgress(data);
        }

        public void OnCourtPipsHeightEvent(Control.ControlEvent data)
        {
            SaveUnlessInProgress(data);
        }

        /// <summary>
        /// Runs after the edit set changes: saves only if changes are pending, then loads the new
        /// set's textures and redraws the name, panels and previews for that set.
        /// </summary>
        public void OnTexQualityChanged()
        {
            if (m_pipsDirty)
            {
                SaveDeckChanges();
            }
            LoadSlotTextures(false);
            RefreshPreviewName();
            RefreshControls();
            RefreshCardPips();
        }

        /// <summary>
        /// In full screen a message is shown first whose callback may switch to windowed mode;
        /// otherwise a two-button choice explains editing the files externally and offers to open
        /// their folder.
        /// </summary>
        public void OnOpenFolderRequested()
        {
            if (UiManager.Window != null && UiManager.graphicsManager.IsFullScreen)
            {
                Screen.ShowMessage(null, LanguageManager.FetchText("DeckGen_SwitchToWindowedMode")?.GetDisplayText(), new MessageWindowManager.PopupCallback(OnSwitchToWindowedResult));
                return;
            }
            string text = LanguageManager.FetchText("DeckGen_EditFilesExternally")?.ToString() + "\n\n" + LanguageManager.FetchText("DeckGen_ChangeToPngFiles")?.ToString();
            Screen.SetButtonCaptions(LanguageManager.FetchText("Common_ButtonOk")?.GetDisplayText(), LanguageManager.FetchText("Misc_OpenFolder")?.GetDisplayText());
            Screen.ShowChoice(null, text, new MessageWindowManager.PopupCallback(OnOpenFolderResult));
        }

        /// <summary>
        /// Only a result equal to the enum's default value opens the folder; any other result does
        /// nothing.
        /// </summary>
        private void OnOpenFolderResult(MessageWindowManager.PopupResult result)
        {
            if (result != default(MessageWindowManager.PopupResult))
            {
                return;
            }
            DesktopHelper.RevealPathIgnoringResult(PathUtil.GetDirectoryName(GetEditedElementPath()));
        }

        /// <summary>
        /// Full-screen state is checked again because it may have changed while the popup was open;
        /// settings are saved before the mode toggles.
        /// </summary>
        public void OnSwitchToWindowedResult(MessageWindowManager.PopupResult result)
        {
            if (result != MessageWindowManager.PopupResult.Confirmed)
            {
                return;
            }
            if (UiManager.Window != null && UiManager.graphicsManager.IsFullScreen)
            {
                SaveSettingsIfChanged();
                UiManager.ToggleFullScreen();
            }
        }

        /// <summary>
        /// With record true, stores the watched file's write time and returns false. Otherwise
        /// returns true once per change and stores the new time: stored 10:00 and file written at
        /// 10:05 gives true, then false on the next call. A null or empty path returns false
        /// without touching savedFileTm.
        /// </summary>
        public bool IsDeckFileChanged(bool record)
        {
            string text = GetEditedElementPath();
            if (StringExtensions.IsNullOrEmpty(text))
            {
                return false;
            }
            DateTime? dateTime = DataFile.GetLastWriteTime(text);
            if (record)
            {
                savedFileTm = dateTime;
                return false;
            }
            if (dateTime == savedFileTm)
            {
                return false;
            }
            savedFileTm = dateTime;

            return true;
        }

        /// <summary>
        /// Returns the file of the element being edited, or null for sets 0 and 1 and for a set
        /// whose selector is 0; sets 2 to 8 map to element indexes 1 to 7, with true as the last
        /// argument.
        /// </summary>
        private string GetEditedElementPath()
        {
            int dkgsDkgSel = dkgs.Options.DeckGenControlCurrentEditSet;
            if (dkgsDkgSel <= 1)
            {
                return null;
            }
            if ((dkgsDkgSel == 2 && cdkc.Deck.Top == 0) ||
                (dkgsDkgSel == 3 && cdkc.Deck.Bottom == 0) ||
                (dkgsDkgSel == 4 && cdkc.Deck.Start == 0) ||
                (dkgsDkgSel == 5 && cdkc.Deck.End == 0) ||
                (dkgsDkgSel == 6 && cdkc.Deck.OffsetX == 0) ||
                (dkgsDkgSel == 7 && cdkc.Deck.OffsetY == 0) ||
                (dkgsDkgSel == 8 && cdkc.Deck.PadX == 0))
            {
                return null;
            }
            if (dkgsDkgSel == 2)
            {
                return cdkc.GetElementPath(1, null, true);
            }
            if (dkgsDkgSel == 3)
            {
                return cdkc.GetElementPath(2, null, true);
            }
            if (dkgsDkgSel == 4)
            {
                return cdkc.GetElementPath(3, null, true);
            }
            if (dkgsDkgSel == 5)
            {
                return cdkc.GetElementPath(4, null, true);
            }
            if (dkgsDkgSel == 6)
            {
                return cdkc.GetElementPath(5, null, true);
            }
            if (dkgsDkgSel == 7)
            {
                return cdkc.GetElementPath(6, null, true);
            }
            if (dkgsDkgSel == 8)
            {
                return cdkc.GetElementPath(7, null, true);
            }
            return null;
        }

        /// <summary>
        /// Reloads card textures with argument 0, then rebuilds through SaveDeckChanges.
        /// </summary>
        public void OnRestoreDefaults()
        {
            loadCards.LoadCardTextures((sbyte)0);
            SaveDeckChanges();
        }

        /// <summary>
        /// Used when SaveDeckChanges builds no elements: saves settings, signals the deck manager,
        /// releases all textures, then generates again, which reloads the current set's textures
        /// before the panels and previews are redrawn.
        /// </summary>
        public void ResetDeckSettings()
        {
            SaveSettingsIfChanged();
            dkgs.CardsReady();
            RefreshView(false, true);
            TryGenerateDeck();
            RefreshControls();
            RefreshCardPips();
        }

        /// <summary>
        /// Reports a change when either Layout or Deck differs from the values saved by ApplyData
        /// or the last SaveSettingsIfChanged; missing dependencies report false.
        /// </summary>
        private bool HasUnsavedChanges()
        {
            if (cdkc == null || dkgs == null)
            {
                Log2.ReportNotSetup(null);
                return false;
            }
            if (!ObjectCopier.AreStructsEqual<Cards.CardStyle>(mSavedLayout, cdkc.Layout))
            {
                return true;
            }
            if (!ObjectCopier.AreStructsEqual<Cards.DeckInfo>(mSavedDeck, cdkc.Deck))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Asks the deck manager to save only when something changed, then updates the saved values
        /// so later calls return false until the next edit.
        /// </summary>
        private void SaveSettingsIfChanged()
        {
            if (!HasUnsavedChanges())
            {
                return;
            }
            dkgs.HasDeckSettings();
            mSavedLayout = cdkc.Layout;
            mSavedDeck = cdkc.Deck;
        }

        /// <summary>
        /// A close requested here always saves; leave decides whether the screen then navigates
        /// away.
        /// </summary>
        private void RequestClose(bool leave = true)
        {
            StartClosing(true, leave);
        }

        /// <summary>
        /// Setting step 1 arms the state machine that Update drives through ProcessClosing.
        /// </summary>
        private void StartClosing(bool save, bool leave)
        {
            mCloseStep = 1;
            mCloseSaves = save;
            mCloseLeaves = leave;
            mWaitingForFrame = false;
        }

        /// <summary>
        /// Advances the close by one step per Update and returns true while closing, so Update
        /// skips its normal work. Step 1 shows a wait message if the deck is dirty, step 2 waits
        /// for a foreground event, step 3 saves and rebuilds, step 4 leaves.
        /// </summary>
        private bool ProcessClosing()
        {
            if (mCloseStep <= 0)
            {
                return false;
            }
            switch (mCloseStep)
            {
                case 1:
                    if (m_pipsDirty)
                    {
                        Screen.ShowMessage(null, LanguageManager.FetchTextOrDefault("DeckGen_GenDeckMessage", "Please wait...", false)?.GetDisplayText());
                    }
                    mWaitingForFrame = true;
                    mCloseStep++;
                    break;
                case 2:
                    if (!mWaitingForFrame)
                    {
                        mCloseStep++;
                    }
                    break;
                case 3:
                    if (mCloseSaves)
                    {
                        SaveSettingsIfChanged();
                    }
                    // After RefreshView releases every texture, RefreshCardPips clears all preview
                    // controls and stops at its HasTexture check.
                    RefreshView(false, mCloseSaves);
                    RefreshCardPips();
                    RebuildDeckImages(true);
                    mCloseStep++;
                    break;
                case 4:
                    if (Screen.IsPopupOn())
                    {
                        Screen.EndPopup();
                    }
                    mCloseStep = 0;
                    // A fallback that returns true handles leaving itself; otherwise the screen
                    // goes back, or closes the manager when the current screen id is the default
                    // value.
                    if (mCloseLeaves)
                    {
                        if (mFallback == null || !mFallback())
                        {
                            if (Screen.GetScreen() != default(ScreenId))
                            {
                                Screen.GoBack();
                            }
                            else
                            {
                                Log2.Error("No previous screen set.");
                                Screen.CloseManager();
                            }
                        }
                    }
                    break;
            }
            return true;
        }

        /// <summary>
        /// Runs only when the deck is dirty and the generator tab is showing; deletes the deck
        /// folder's .tga files for both column modes, then, if apply is true, regenerates the deck
        /// and applies it with the current texture quality.
        /// </summary>
        private void RebuildDeckImages(bool apply = true)
        {
            if (!m_pipsDirty)
            {
                return;
            }
            if (!IsInDeckGenScreen())
            {
                return;
            }

            // Pass 0 works in the current column mode; pass 1 flips four-column mode before
            // clearing the folder and flips it back afterwards, so both modes' images are removed.
            for (int i = 0; i < 2; i++)
            {
                if (i == 1)
                {
                    cdkc.SetFourColumns(!cdkc.IsFourColumns());
                }

                cdkc.SetTargetDeck((int)dkgs.GetActiveDeckIndex());
                DirectoryLister lister = new DirectoryLister();

                if (lister.OpenDir2(cdkc.GetDeckFolder(), (DirectoryLister.EntryFilter)null, true))
                {
                    if (lister.PrepareToGetFilenames())
                    {
                        string tgaName = lister.GetNextFilename();
                        while (tgaName != null)
                        {
                            // Only names ending in .tga are deleted, and only if the file still
                            // exists; other files in the folder stay.
                            if (StringExtensions.IsNotNullOrEmpty(tgaName) && tgaName.EndsWith(".tga"))
                            {
                                string resultPath = lister.GetFullPath(tgaName);
                                if (DataFile.FileExists(resultPath, false))
                                {
                                    DataFile.DeleteFile(resultPath, true);
                                }
                            }
                            tgaName = lister.GetNextFilename();
                        }
                        lister.EndGetFilenames();
                    }
                    lister.CloseDir();
                }

                if (i == 1)
                {
                    cdkc.SetFourColumns(!cdkc.IsFourColumns());
                }

                // Targets the active deck again after the mode is restored.
                cdkc.SetTargetDeck((int)dkgs.GetActiveDeckIndex());
            }

            if (!apply)
            {
                return;
            }

            cdkc.MarkDirty();
            loadCards.GenerateDeck(false, (sbyte)0, true);
            dkgs.ApplyDeckChange((sbyte)1, true, app.Resolution.CardTexQuality, Screen);
            // Clearing the flag keeps a later close from rebuilding the same images again.
            m_pipsDirty = false;
        }

        /// <summary>
        /// Refuses to close while mSaveGameState is still below zero.
        /// </summary>
        public void OnSaveGameStateRequested()
        {
            if (mSaveGameState < 0)
            {
                Log2.Error("Save game state not set.");
                return;
            }
            RequestClose(true);
        }

        /// <summary>
        /// Callbacks registered in ApplyData; each only writes one control value into the options,
        /// layout, deck or resolution settings, and saving is left to the Dispatch handlers.
        /// </summary>
        private void SetEditSet(Control item)
        {
            dkgs.Options.DeckGenControlCurrentEditSet = (sbyte)item.GetSelection();
        }

        private void SetBackStyle(Control item)
        {
            cdkc.Layout.BackStyle = (Cards.DeckStyle)item.GetChoiceSByte();
        }

        private void SetAlpha(Slider slider)
        {
            cdkc.Layout.Alpha = slider.GetFloatValue();
        }

        private void SetCardWidth(Slider slider)
        {
            cdkc.Layout.CardSize.W = slider.GetFloatValue();
        }

        private void SetCardHeight(Slider slider)
        {
            cdkc.Layout.CardSize.H = slider.GetFloatValue();
        }

        private void SetFaceWidth(Slider slider)
        {
            cdkc.Layout.FaceBounds.W = slider.GetFloatValue();
        }

        private void SetFaceHeight(Slider slider)
        {
            cdkc.Layout.FaceBounds.H = slider.GetFloatValue();
        }

        private void SetFaceX(Slider slider)
        {
            cdkc.Layout.FaceBounds.X = slider.GetFloatValue();
        }

        private void SetFaceY(Slider slider)
        {
            cdkc.Layout.FaceBounds.Y = slider.GetFloatValue();
        }

        private void SetGlowLayer(Control item)
        {
            cdkc.Layout.GlowLayer = (sbyte)item.GetSelection();
        }

        private void SetExtentX(Slider slider)
        {
            cdkc.Layout.ExtentDimension.X = slider.GetFloatValue();
        }

        private void SetExtentY(Slider slider)
        {
            cdkc.Layout.ExtentDimension.Y = slider.GetFloatValue();
        }

        private void SetExtentWidth(Slider slider)
        {
            cdkc.Layout.ExtentDimension.W = slider.GetFloatValue();
        }

        private void SetExtentHeight(Slider slider)
        {
            cdkc.Layout.ExtentDimension.H = slider.GetFloatValue();
        }

        /// <summary>
        /// List controls store GetSelectedIndex while option fields store GetSelection, each
        /// narrowed to short: PadY, StepX, StepY, GapX, GapY, ShiftX, ShiftY and Spread come from
        /// lists.
        /// </summary>
        private void SetPadY(Control item)
        {
            cdkc.Deck.PadY = (short)item.GetSelectedIndex();
        }

        private void SetTop(Control item)
        {
            cdkc.Deck.Top = (short)item.GetSelection();
        }

        private void SetStepX(Control item)
        {
            cdkc.Deck.StepX = (short)item.GetSelectedIndex();
        }

        private void SetBottom(Control item)
        {
            cdkc.Deck.Bottom = (short)item.GetSelection();
        }

        private void SetStepY(Control item)
        {
            cdkc.Deck.StepY = (short)item.GetSelectedIndex();
        }

        private void SetStart(Control item)
        {
            cdkc.Deck.Start = (short)item.GetSelection();
        }

        private void SetGapX(Control item)
        {
            cdkc.Deck.GapX = (short)item.GetSelectedIndex();
        }

        private void SetEnd(Control item)
        {
            cdkc.Deck.End = (short)item.GetSelection();
        }

        private void SetGapY(Control item)
        {
            cdkc.Deck.GapY = (short)item.GetSelectedIndex();
        }

        private void SetOffsetX(Control item)
        {
            cdkc.Deck.OffsetX = (short)item.GetSelection();
        }

        private void SetShiftX(Control item)
        {
            cdkc.Deck.ShiftX = (short)item.GetSelectedIndex();
        }

        private void SetOffsetY(Control item)
        {
            cdkc.Deck.OffsetY = (short)item.GetSelection();
        }

        private void SetShiftY(Control item)
        {
            cdkc.Deck.ShiftY = (short)item.GetSelectedIndex();
        }

        private void SetPadX(Control item)
        {
            cdkc.Deck.PadX = (short)item.GetSelection();
        }

        private void SetSpread(Control item)
        {
            cdkc.Deck.Spread = (short)item.GetSelectedIndex();
        }

        private void SetColourPrimary(HsvColourPicker picker)
        {
            cdkc.Layout.ColourPrimary = picker.GetColour();
        }

        private void SetIsVisible(Control item)
        {
            cdkc.Layout.IsVisible = item.GetBool();
        }

        private void SetIsEnabled(Control item)
        {
            cdkc.Layout.IsEnabled = item.GetBool();
        }

        private void SetCount(Control item)
        {
            cdkc.Layout.Count = (sbyte)item.GetSelection();
        }

        private void SetColourSecondary(HsvColourPicker picker)
        {
            cdkc.Layout.ColourSecondary = picker.GetColour();
        }

        private void SetColourHighlight(HsvColourPicker picker)
        {
            cdkc.Layout.ColourHighlight = picker.GetColour();
        }

        private void SetColourTertiary(HsvColourPicker picker)
        {
            cdkc.Layout.ColourTertiary = picker.GetColour();
        }

        private void SetBlueColour(HsvColourPicker picker)
        {
            cdkc.Layout.BlueColour = picker.GetColour();
        }

        private void SetBorderIndex(Control item)
        {
            cdkc.Layout.BorderIndex = (sbyte)item.GetSelection();
        }

        private void SetBorderPriority(Control item)
        {
            cdkc.Layout.BorderPriority = (sbyte)item.GetSelection();
        }

        private void SetInsetX(Slider slider)
        {
            cdkc.Layout.Inset.X = slider.GetFloatValue();
        }

        private void SetInsetY(Slider slider)
        {
            cdkc.Layout.Inset.Y = slider.GetFloatValue();
        }

        private void SetInsetWidth(Slider slider)
        {
            cdkc.Layout.Inset.W = slider.GetFloatValue();
        }

        private void SetInsetHeight(Slider slider)
        {
            cdkc.Layout.Inset.H = slider.GetFloatValue();
        }

        private void SetAngle(Slider slider)
        {
            cdkc.Layout.Angle = slider.GetFloatValue();
        }

        private void SetDeckMode(Control item)
        {
            cdkc.Deck.Mode = (sbyte)item.GetSelection();
        }

        private void SetBoundsWidth(Slider slider)
        {
            cdkc.Layout.Bounds.W = slider.GetFloatValue();
        }

        private void SetBoundsHeight(Slider slider)
        {
            cdkc.Layout.Bounds.H = slider.GetFloatValue();
        }

        private void SetBoundsX(Slider slider)
        {
            cdkc.Layout.Bounds.X = slider.GetFloatValue();
        }

        private void SetBoundsY(Slider slider)
        {
            cdkc.Layout.Bounds.Y = slider.GetFloatValue();
        }

        private void SetRotation(Slider slider)
        {
            cdkc.Layout.Rotation = slider.GetFloatValue();
        }

        private void SetLayer(Control item)
        {
            cdkc.Layout.Layer = item.GetChoiceSByte();
        }

        private void SetFaceIndex(Control item)
        {
            cdkc.Layout.FaceIndex = (sbyte)item.GetSelection();
        }

        private void SetHeightDimX(Slider slider)
        {
            cdkc.Layout.HeightDimension.X = slider.GetFloatValue();
        }

        private void SetHeightDimY(Slider slider)
        {
            cdkc.Layout.HeightDimension.Y = slider.GetFloatValue();
        }

        private void SetHeightDimWidth(Slider slider)
        {
            cdkc.Layout.HeightDimension.W = slider.GetFloatValue();
        }

        private void SetHeightDimHeight(Slider slider)
        {
            cdkc.Layout.HeightDimension.H = slider.GetFloatValue();
        }

        /// <summary>
        /// Read later by RebuildDeckImages when the deck change is applied.
        /// </summary>
        private void SetTexQuality(Control item)
        {
            app.Resolution.CardTexQuality = (sbyte)item.GetSelection();
        }

        /// <summary>
        /// Sample cards per edit set, matching each CardCodes length: 12, 2, 6, 4, 13, 4, 4, 4, 4;
        /// the largest is MaxSlotTextures.
        /// </summary>
        private static int[] EditPipCount = new int[] { 12, 2, 6, 4, 13, 4, 4, 4, 4 };

        /// <summary>
        /// Codes per edit set; set 5 holds the four aces, sets 6, 7 and 8 the kings, queens and
        /// jacks, matching the court selectors shown for those sets.
        /// </summary>
        private static CardCodeSet[] ShapeStringList = new CardCodeSet[]
        {
            new CardCodeSet() { CardCodes = new string[] { "2s", "3d", "4c", "5h", "6s", "7d", "8c", "9h", "ts", "jd", "qc", "kh" } },
            new CardCodeSet() { CardCodes = new string[] { "2c", "qh" } },
            new CardCodeSet() { CardCodes = new string[] { "3h", "5s", "8d", "jc", "qh", "as" } },
            new CardCodeSet() { CardCodes = new string[] { "2h", "7s", "jd", "kc" } },
            new CardCodeSet() { CardCodes = new string[] { "as", "2h", "3c", "4d", "5s", "6h", "7c", "8d", "9s", "th", "jc", "qd", "ks" } },
            new CardCodeSet() { CardCodes = new string[] { "ah", "as", "ac", "ad" } },
            new CardCodeSet() { CardCodes = new string[] { "kh", "ks", "kc", "kd" } },
            new CardCodeSet() { CardCodes = new string[] { "qh", "qs", "qc", "qd" } },
            new CardCodeSet() { CardCodes = new string[] { "jh", "js", "jc", "jd" } },
        };

        /// <summary>
        /// Panel handlers created in the constructor; their controls are added to MainWindow once
        /// in ApplyData.
        /// </summary>
        private MainPipsHandler mMainPips;
        private ShapeHandler mShapes;
        private BaseHandler mBase;
        private SuitsHandler mSuits;
        private RanksHandler mRanks;
        private AcesHandler mAces;
        private CourtHandler mCourts;
        private SplashScreen2 m_appInst;
        private OptionsMenu mOptions;
        /// <summary>
        /// Providers stored by the constructor and called only in ApplyData.
        /// </summary>
        private DeckScreens.CardsProvider mLoadCardsGetter;
        private DeckScreens.DeckProvider mDecksGetter;
        private DeckScreens.LoadCardsProvider mRendererGetter;
        private ScreenFallback mFallback;
        /// <summary>
        /// Set by ApplyData and null until then; nearly every handler uses them without checking.
        /// </summary>
        private Cards cdkc;
        private DeckManager dkgs;
        private CardRenderer loadCards;
        private SettingsManager app;
        /// <summary>
        /// Last recorded write time of the edited element file, compared in IsDeckFileChanged.
        /// </summary>
        private DateTime? savedFileTm;
        private sbyte mSaveGameState;
        /// <summary>
        /// Deadline value advanced by DesktopHelper.AdvanceDeadline so the file check in Update
        /// runs once per second.
        /// </summary>
        private double m_updtTimer;
        /// <summary>
        /// Set by SaveDeckChanges, cleared by ApplyData and RebuildDeckImages; it decides the wait
        /// message and image rebuild on close and whether OnTexQualityChanged saves.
        /// </summary>
        private bool m_pipsDirty;
        /// <summary>
        /// Saved values compared by HasUnsavedChanges.
        /// </summary>
        private Cards.CardStyle mSavedLayout;
        private Cards.DeckInfo mSavedDeck;
        /// <summary>
        /// Element preview image, released in RefreshPreviewName and RefreshView and shown in
        /// PicPanel when loaded.
        /// </summary>
        private ManagedTexture mBackText;
        private EditSlot[] holderPos;
        /// <summary>
        /// Zero when no close is pending; 1 to 4 name the ProcessClosing step to run next.
        /// </summary>
        private int mCloseStep;
        private bool mCloseSaves;
        private bool mCloseLeaves;
        /// <summary>
        /// Set in close step 1 and cleared by a foreground HandleEvent; step 2 waits on it.
        /// </summary>
        private bool mWaitingForFrame;

        /// <summary>
        /// Fallback used when leaving; true means it handled leaving, so the screen neither goes
        /// back nor closes.
        /// </summary>
        public delegate bool ScreenFallback();
    }
}
