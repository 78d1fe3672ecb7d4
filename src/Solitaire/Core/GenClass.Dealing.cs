/*
 * Sets up and runs the solitaire board for whichever game variant is selected. The constructor
 * takes its services from the session and creates the live Board plus two spare GameStates.
 * InitializeGames checks the game table and runs the chosen variant's init delegate.
 * UpdateLayoutMetrics turns screen and card sizes into the shared Geometry positions. A deal goes
 * ShowPileSpaces, then ShuffleDeck(newSeed, seed), then PrepareDeal, then the registered
 * AutoplayContext callbacks, and ends in OnDealComplete. ReapplyLayout rebuilds the layout in
 * place while keeping every card's face, and GetPlaceSection, ToGroupIndex and GetGroup map
 * numeric place ids to card groups.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using CardsCore;
using Core;
using App;
using App.Friends;
using Hud;

namespace Solitaire.Core
{
    public partial class GenClass
    {
        #region Ctor, Dtor, & Initializers.
        /// <summary>
        /// Pulls the game, card factory, deck factory and window dispatcher from the session and
        /// asserts each is non-null. It then builds three GameStates on the same card factory.
        /// Board is the live state; ReapplyLayout uses SavedBoard as a snapshot of the old cards
        /// and BackupState as a copy of the freshly laid-out groups.
        /// </summary>
        public GenClass(GameSession2 session)
        {
            gameHost = session;
            Log2.Assert(gameHost != null, "No game.");
            boardView = gameHost.GetGame();
            Log2.Assert(boardView != null, "No program.");
            cardFactory = gameHost.GetCards();
            Log2.Assert(cardFactory != null, "No cardsClass.");
            layout = gameHost.GetDeckFactory();
            Log2.Assert(layout != null, "No loadCards.");
            eventDispatcher = gameHost.GetWindows(false);
            Log2.Assert(eventDispatcher != null, "No mwin.");

            Board = new GameState(cardFactory);
            BackupState = new GameState(cardFactory);
            SavedBoard = new GameState(cardFactory);

            // ReserveState is an AutoPlayState, a different type from the three GameStates, but it
            // is built on the same card factory.
            ReserveState = new AutoPlayState(cardFactory);

            // The game table is filled before ResetState. ResetState sets variant to
            // DefaultGameNum and then clears setup, the game, pending clicks, animations and undo
            // history.
            FillFullGameList();
            ResetState();
        }
        /// <summary>
        /// Finalizer: ResetAllStates runs whenever the garbage collector finalizes the object, on
        /// the finalizer thread, and not at a fixed point in the game loop.
        /// </summary>
        ~GenClass()
        {
            ResetAllStates();
        }
        /// <summary>
        /// Returns every interaction and layout field to its idle value. Indices such as
        /// ClickTarget, DragTargetPlace, HoveredIndex and ActiveDragIndex use -1 for "none", and
        /// offsets go to zero. Both hit-candidate lists are emptied, and the setup, game, click,
        /// animation and undo resets run last.
        /// </summary>
        public void ResetState()
        {
            variant = DefaultGameNum;

            FanOffset2 = 0.0f;
            FanOffset = 0.0f;
            FanOffset = 0.0f;
            DragShadowX = 0.0f;
            DragShadowY = 0.0f;
            ReserveSpacingY = 0.0f;
            ClickTarget = -1;
            DragTargetPlace = -1;
            PointerOffsetZ = 0.0f;
            PointerPosition = new Vector3(0, 0, 0);
            DepthZ = 0.0f;
            ActionLock = 0;
            HoveredIndex = -1;
            ActiveDragIndex = -1;
            hasPendingMove = false;
            PreviewingMove = false;
            DeckPosition = new Vector3(0, 0, 0);
            SuppressAutoMove = false;
            HitCandidates.Clear();
            DragLinks.Clear();

            autoRefill = true;
            bypassProjection = false;
            layoutDirty = false;
            moveMade = false;
            dragDirection = 0;
            pauseLatched = false;
			// Scroll and drag-offset fields are reset only on phones and tablets; on other
			// platforms they keep their previous values across a reset.
			if (PlatformDetector.IsPhoneOrTablet()) {
				remainingScroll = 0.0f;
				scrollLimit = 0.0f;
				accumulatedScroll = 0.0f;
				dragOffset = Vector2.Zero;
			}
            // The previous drag position starts at (-1000, -1000) instead of zero, so it differs
            // from the zeroed dragPosition set on the next line.
            previousDragPosition = new Vector2 (-1000.0f, -1000.0f);
            dragStarted = false;
            dragPosition = Vector2.Zero;
            pressTime = 0;
            // The label key and lastDeckCount both become -1, a value no card count can take, so
            // the first real count always differs from the cached one.
            deckCountLabel.ChangeKey ("-1");
            lastDeckCount = -1;
			
            ClearSetup ();
            ResetGame ();
            ResetPendingClicks ();
            ClearPendingAnimations ();
            
            ResetUndoHistory ();
        }
        #endregion

        /// <summary>
        /// A negative gameNum means "the current variant". For example, GetGameFileName2(-1) with
        /// variant 3 returns games[3].FileName. An index that is still out of range, including a
        /// negative variant, logs an error and returns the placeholder "XXX" instead of throwing.
        /// </summary>
        public string GetGameFileName2(int gameNum)
        {
            if (gameNum < 0)
            {
                gameNum = variant;
            }
            
            if (gameNum < 0 || gameNum >= GameCount)
            {
                Log2.Error("Invalid game number " + gameNum.ToString());
                return "XXX";
            }
            
            return games[gameNum].FileName;
        }
        /// <summary>
        /// Searches linearly over the first GameCount entries of games, comparing file names with a
        /// null-safe equality. The first match wins, so a duplicated file name always resolves to
        /// the lower index. A null or empty name is reported and returns -1 without searching, and
        /// a name that isn't found logs an error and also returns -1.
        /// </summary>
        public int FindGameIndex(string fileName)
        {
            if (StringExtensions.IsNullOrEmpty (fileName)) {
                Log2.ReportIncorrectParameters (null);
                return -1;
            }
            for (int gameIdx = 0; gameIdx < GameCount; gameIdx++) {
				if ( StringExtensions.EqualsNullSafe (fileName, games [gameIdx].FileName)) {
                    return gameIdx;
                }
            }

            Log2.Error("Filename not found: " + fileName);

            return -1;
        }
        /// <summary>
        /// With no games loaded, it logs an error, forces variant to 0, clears the deal hooks and
        /// stops. Otherwise it checks the table, clamps variant, and resets the card loader, the
        /// scale and the board before selecting the variant and, optionally, running its init
        /// delegate.
        /// </summary>
        public void InitializeGames(bool runInit = true)
        {
            if (GameCount < 1)
            {
                Log2.Error("Games not setup");
                variant = 0;
                ClearDealHooks();
                return;
            }

            for (int gameIdx = 0; gameIdx < GameCount; gameIdx++)
            {
                // Integrity check: each game's Code must map back to its own index. Two games
                // sharing a code would make the later one resolve to the earlier index. Mismatches
                // are only logged, and initialization continues.
                int foundIdx = FindGameIndex(games[gameIdx].Code, true);
                if (foundIdx != gameIdx)
                {
                    Log2.Error("Integrity check failed: <" + GetGameFileName2(gameIdx) + ", " + games[gameIdx].Code.ToString() + ", " + gameIdx.ToString() + ", " + foundIdx.ToString());
                }
            }

            // An out-of-range current variant is logged and replaced by game 0, not rejected.
            if (variant < 0 || variant >= GameCount)
            {
                Log2.Error("Invalid cur game num " + variant.ToString() + " [" + GameCount.ToString() + "]");
                variant = 0;
            }

            ClearDealHooks();
            // The foundation rank is reset to 0 and the deck space type to 0 on the card loader,
            // and the card scale goes back to 1, so the variant init starts from neutral loader
            // settings.
            gameHost.GetCardLoader().ApplyRank((short)0);
            gameHost.GetCardLoader().SetDeckSpaceType((sbyte)0);
            SetCardScale(1.0f, 1.0f);
            
            ResetBoard2();
            // ClearDealHooks runs a second time after ResetBoard2. This leaves Board and
            // AutoplayContext blank right before SelectCode and the variant init fill them.
            ClearDealHooks();
            
            SelectCode(variant);
            
            // With runInit false, setup stops after SelectCode. A variant without an init delegate
            // is logged and left with only the reset board.
            if (runInit)
            {
                if (games[variant].Variant == null)
                {
                    Log2.Error("No init func for game " + variant.ToString());
                    return;
                }
                games[variant].Variant();
            }
        }
        
		#region General Functions.
        /// <summary>
        /// Empties fullGameList only; the fixed games array and GameCount are untouched.
        /// </summary>
        public void ClearMoveHistory()
        {
            fullGameList.Clear ();
        }
        /// <summary>
        /// True once at least one game is loaded. ReapplyLayout uses the same GamesLoaded test to
        /// return early.
        /// </summary>
        public bool HasSelection2 ()
        {
            return GamesLoaded > 0;
        }
        /// <summary>
        /// Wipes the live Board and every registered callback. It also clears the layout-dirty and
        /// pause latches, so FinishMove will neither start interaction nor complete the game
        /// because of a previous variant.
        /// </summary>
        public void ClearDealHooks()
        {
            ClearState (Board);
            // A new AutoplayContext2 drops every delegate installed by the Set...Callback methods
            // below, so a variant must register its callbacks again after each call to this
            // method.
            AutoplayContext = new AutoplayContext2 ();
            layoutDirty = false;
            pauseLatched = false;
            // The pickup rule's DeckRule is put back to 16, the same value SetUpDeck gives the
            // drop rule's DeckRule.
            Board.vars.SelPickupRule.DeckRule = 16;
        }
        /// <summary>
        /// Clears drag and click targets, hit candidates, the gesture state, pending clicks and
        /// spacing, but leaves the cards in Board untouched.
        /// </summary>
        public void ResetBoard2()
        {
            DepthZ = 0.0f;
            ClickTarget = -1;
            DragTargetPlace = -1;
            HitCandidates.Clear();
            DragLinks.Clear();
            gameHost.GetGestures().Reset();

            ResetPendingClicks();
            ResetSpacing();
        }

        #endregion
		#region External Callbacks
        /// <summary>
        /// Each setter below only stores a delegate in AutoplayContext, so ClearDealHooks removes
        /// it. ShuffleDeck runs moveCallback1 (deal setup) and moveCallback2 (pre-deal) and then
        /// runs the deal gesture. OnDealComplete prefers moveCallback3 (post-deal) and falls back
        /// to moveCallback4, which ProcessAutoRefill also calls when the selection is empty.
        /// </summary>
        public void SetDealSetupCallback(GenClass.MoveCallback callback)
        {
            AutoplayContext.moveCallback1 = callback;
        }
        public void SetPreDealCallback(GenClass.MoveCallback callback)
        {
            AutoplayContext.moveCallback2 = callback;
        }
        public void SetPostDealCallback(GenClass.MoveCallback callback)
        {
            AutoplayContext.moveCallback3 = callback;
        }
        public void SetDropCallback(GenClass.DropCallback callback)
        {
            AutoplayContext.dropCallback = callback;
        }
        public void SetAutoPlayCallback(GenClass.MoveCallback callback)
        {
            AutoplayContext.moveCallback4 = callback;
        }
        public void SetActionHandler(GenClass.ActionHandler handler)
        {
            AutoplayContext.actionHandler1 = handler;
        }
        public void SetSecondaryActionHandler(GenClass.ActionHandler handler)
        {
            AutoplayContext.actionHandler2 = handler;
        }
        public void SetPickupCallback(GenClass.PickupCallback callback)
        {
            AutoplayContext.pickupCallback = callback;
        }
        public void SetAutoPlayHandler(GenClass.AutoPlayCallback callback)
        {
            AutoplayContext.autoPlayCallback = callback;
        }
        public void SetCardScale(float scaleX, float scaleY)
        {
            scaleY = scaleX;
            gameHost.GetCardLoader().LayoutBoard(scaleX, scaleY, AppGame.Layout.Unset);

            // Metrics are recomputed after the loader lays out the board, because
            // UpdateLayoutMetrics reads card sizes and margins that depend on the new scale.
            UpdateLayoutMetrics();
        }
        #endregion
		#region Start and Finish.
        /// <summary>
        /// Derives all Geometry anchor positions. The steps are: recompute spacing, choose sizes
        /// from the screen (wide) or from the card (narrow), inset rows and columns from the
        /// margins, then mirror and average them into right-column and midpoint values. fnc_new
        /// holds TopMargin and drives the X columns; fnc_old holds LeftMargin and drives the Y
        /// rows.
        /// </summary>
        public void UpdateLayoutMetrics()
        {
            ComputeSpacing();

            float fnc_new = TopMargin;
            float fnc_old = LeftMargin;

            if (IsWideScreen())
            {
                if (UsesIpadLayout())
                {
                    float baseWidth, baseHeight, baseDepth;
                    layout.GetBaseSizes(out baseWidth, out baseHeight, out baseDepth);
                }

                Vector3 screenSize;
                // On wide screens, fan offsets and drag-shadow sizes scale with the vector
                // returned by GetCards().GetPosition(), read here as a screen size, not with card
                // size.
                screenSize = gameHost.GetCards().GetPosition();

                // Example: screenSize.X = 12 gives FanOffset2 = 4 and FanOffset = 4 × 1.4 = 5.6
                // after these lines.
                FanOffset2 = screenSize.X / 3.0f;
                FanOffset = FanOffset2 * 1.2f;
                FanOffset = FanOffset2 * 1.4f;

                if (UsesIpadLayout ())
                {
                    DragShadowX = screenSize.Y / 2.9f;
                }
                else
                {
                    DragShadowX = screenSize.Y / 2.3f;
                }

                DragShadowY = screenSize.Y / 12.0f;
                ReserveSpacingY = screenSize.Y / 20.0f;
                PointerOffsetZ = -layout.CardDepth * 6.0f;

                float screenWidth, screenHeight;
                gameHost.GetModules().GetScaleFactors(out screenWidth, out screenHeight, GetLayout());
                // Only the wide-screen path divides the row margin by the vertical scale factor;
                // the narrow path uses LeftMargin as it is.
                fnc_old /= screenHeight;
                // Alternate mode places rows closer to the margin and uses smaller column insets
                // than the normal wide layout. It also spaces the piles further apart (1.3 card
                // heights against 1.2) and fans with a bigger step (0.2 against 0.15 of card
                // height).
                if (IsAlternateMode())
                {
                    if (UsesIpadLayout())
                    {
                        // Each row sits an inset plus half a card in from the margin, so a card's
                        // edge, not its center, lands at the inset. Example: fnc_old = 10 and
                        // HalfCardHeight = 1 give TopRowY = 10 − 1.5 − 1 = 7.5 and BottomRowY =
                        // −10 + 1.8 + 1 = −7.2.
                        Geometry.TopRowY = fnc_old - 1.5f - layout.HalfCardHeight;
                        Geometry.BottomRowY = -fnc_old + 1.8f + layout.HalfCardHeight;
                        Geometry.SecondRowY = fnc_old - 2.5f - layout.HalfCardHeight;
                        Geometry.SecondBottomRowY = -fnc_old + 2.8f + layout.HalfCardHeight;
                    }
                    else
                    {
                        Geometry.TopRowY = fnc_old - 1.3f - layout.HalfCardHeight;
                        Geometry.BottomRowY = -fnc_old + 1.3f + layout.HalfCardHeight;
                        Geometry.SecondRowY = fnc_old - 2.3f - layout.HalfCardHeight;
                        Geometry.SecondBottomRowY = -fnc_old + 2.3f + layout.HalfCardHeight;
                    }
                    // Columns are measured from the negated top margin, so the left column is
                    // positive HalfCardWidth plus the inset to the right of −fnc_new.
                    Geometry.LeftColumnX = -fnc_new + 0.7f + layout.HalfCardWidth;
                    Geometry.SecondLeftColumnX = -fnc_new + 1.5f + layout.HalfCardWidth;
                    // Pile rows reuse the second and top rows. The "Below" rows sit a fixed
                    // multiple of card height lower, which is the vertical gap between stacked
                    // piles.
                    Geometry.PileRowY = Geometry.SecondRowY;
                    Geometry.PileRowBelowY = Geometry.PileRowY - layout.CardHeight * 1.3f;
                    Geometry.TopPileY = Geometry.TopRowY;
                    Geometry.TopPileBelowY = Geometry.TopRowY - layout.CardHeight * 1.3f;
                    Geometry.FanStepY = layout.CardHeight * 0.2f;
                }
                else
                {
                    if (UsesIpadLayout())
                    {
                        Geometry.TopRowY = fnc_old - 2.0f - layout.HalfCardHeight;
                        Geometry.BottomRowY = -fnc_old + 2.0f + layout.HalfCardHeight;
                        Geometry.SecondRowY = fnc_old - 3.0f - layout.HalfCardHeight;
                        Geometry.SecondBottomRowY = -fnc_old + 3.0f + layout.HalfCardHeight;
                    }
                    else
                    {
                        Geometry.TopRowY = fnc_old - 2.0f - layout.HalfCardHeight;
                        Geometry.BottomRowY = -fnc_old + 2.0f + layout.HalfCardHeight;
                        Geometry.SecondRowY = fnc_old - 3.0f - layout.HalfCardHeight;
                        Geometry.SecondBottomRowY = -fnc_old + 3.0f + layout.HalfCardHeight;
                    }
                    Geometry.LeftColumnX = -fnc_new + 1.5f + layout.HalfCardWidth;
                    Geometry.SecondLeftColumnX = -fnc_new + 3.5f + layout.HalfCardWidth;
                    Geometry.PileRowY = Geometry.SecondRowY;
                    Geometry.PileRowBelowY = Geometry.PileRowY - layout.CardHeight * 1.2f;
                    Geometry.TopPileY = Geometry.TopRowY;
                    Geometry.TopPileBelowY = Geometry.TopRowY - layout.CardHeight * 1.2f;
                    Geometry.FanStepY = layout.CardHeight * 0.15f;
                }

                // Horizontal gaps are fixed fractions of card width: 1.5%, 3% and 6%. With
                // CardWidth = 2 they are 0.03, 0.06 and 0.12.
                Geometry.GapXSmall = layout.CardWidth * 0.015f;
                Geometry.GapXMedium = layout.CardWidth * 0.03f;
                Geometry.GapXLarge = layout.CardWidth * 0.06f;
            }
            else
            {
                // On narrow screens the fan offsets come from card width. For example, CardWidth =
                // 5 gives FanOffset2 = 1 and FanOffset = 1.6 after these lines.
                FanOffset2 = layout.CardWidth / 5.0f;
                FanOffset = FanOffset2 * 1.3f;
                FanOffset = FanOffset2 * 1.6f;

                DragShadowX = layout.CardHeight / 2.9f;
                DragShadowY = layout.CardHeight / 12.0f;
                ReserveSpacingY = layout.CardHeight / 20.0f;
                PointerOffsetZ = -layout.CardDepth * 6.0f;
                Geometry.TopRowY = fnc_old - 2.0f - layout.HalfCardHeight;
                Geometry.BottomRowY = -fnc_old + 2.0f + layout.HalfCardHeight;
                Geometry.SecondRowY = fnc_old - 3.0f - layout.HalfCardHeight;
                Geometry.SecondBottomRowY = -fnc_old + 3.0f + layout.HalfCardHeight;
                Geometry.LeftColumnX = -fnc_new + 2.5f + layout.HalfCardWidth;
                Geometry.SecondLeftColumnX = -fnc_new + 3.5f + layout.HalfCardWidth;
                Geometry.PileRowY = Geometry.SecondRowY;
                Geometry.PileRowBelowY = Geometry.PileRowY - layout.CardHeight * 1.25f;
                Geometry.TopPileY = Geometry.TopRowY;
                Geometry.TopPileBelowY = Geometry.TopRowY - layout.CardHeight * 1.25f;
                Geometry.FanStepY = layout.CardHeight * 0.15f;

                Geometry.GapXSmall = layout.CardWidth * 0.015f;
                Geometry.GapXMedium = layout.CardWidth * 0.03f;
                Geometry.GapXLarge = layout.CardWidth * 0.06f;
            }

            // The medium and small fan steps are about two-thirds and one-third of the full step.
            // With FanStepY = 0.3 they are 0.198 and 0.099.
            Geometry.FanStepYMedium = Geometry.FanStepY * 0.66f;
            Geometry.FanStepYSmall = Geometry.FanStepY * 0.33f;

            // Right columns mirror the left ones across x = 0, and each "Mid" value is halfway
            // between a row or column and its neighbour. Example: TopRowY = 7.5 and SecondRowY =
            // 6.5 give TopRowsMidY = 7.0.
            Geometry.RightColumnX = -Geometry.LeftColumnX;
            Geometry.SecondRightColumnX = -Geometry.SecondLeftColumnX;
            Geometry.TopRowsMidY = (Geometry.TopRowY - Geometry.SecondRowY) / 2.0f + Geometry.SecondRowY;
            Geometry.BottomRowsMidY = (Geometry.BottomRowY - Geometry.SecondBottomRowY) / 2.0f + Geometry.SecondBottomRowY;
            Geometry.LeftColumnsMidX = (Geometry.LeftColumnX - Geometry.SecondLeftColumnX) / 2.0f + Geometry.SecondLeftColumnX;
            Geometry.RightColumnsMidX = (Geometry.RightColumnX - Geometry.SecondRightColumnX) / 2.0f + Geometry.SecondRightColumnX;
            // CenterY is halfway between the top and bottom rows. CenterLowY drops it by the
            // distance from the margin to the second row; with fnc_old = 10 and SecondRowY = 6.5
            // that distance is 3.5.
            Geometry.CenterY = Geometry.BottomRowY + (Geometry.TopRowY - Geometry.BottomRowY) / 2.0f;
            Geometry.CenterLowY = Geometry.CenterY - (fnc_old - Geometry.SecondRowY);
        }
        /// <summary>
        /// Records the deck size, the number of cards dealt, the deal type and the deal speed, and
        /// builds the "Deck" group at full capacity. Deal.Cards is sized to numDealt, and
        /// FirstCardToFoundation is always cleared here. The (short)400 passed to FillGroup is the
        /// same number GetGroup maps to Board.ruleSet.
        /// </summary>
        public void SetUpDeck(short totalCards, short numDealt, GenClass.DealType dealType, float speed)
        {
            Board.vars.TotalCards = totalCards;
            Board.vars.NumDealtOrig = numDealt;
            Board.deal.Type = dealType;
            Board.deal.FirstCardToFoundation = false;
            Board.deal.Speed = speed;
            Board.ruleSet.FillGroup(cardFactory, "Deck", totalCards, totalCards, false, false, 0f, 0f, 0f, false, CardsCore.CardGroup.AlignType.Stacked, (short)0, 0f, 0f, 0f, 0f, false, (short)400, (short)0);
            Board.deal.Cards = new CardFacedBasicGroup((int)numDealt);
            Board.vars.SelDropRule.DeckRule = 16;
        }
        /// <summary>
        /// Merges a freshly laid-out group with the cards of an old one. Target first takes the
        /// backup's layout; if the saved source held any capacity, target is resized to it and
        /// takes its card count and each card's face and face-up state. An empty or null source
        /// leaves an emptied group. Layout is reapplied and card objects reassigned at the end.
        /// </summary>
        void RestoreGroupCards(CardGroup target, CardGroup source, CardGroup backup)
        {
            target.Copy(backup, true, true, true, true);
            if (source != null && source.GetMaxCardsChecked() > 0)
            {
                target.SetMaxCards(source.GetMaxCardsChecked());
                target.State.NumCards = source.State.NumCards;
                for (int i = 0; i < target.GetMaxCardsChecked(); i++)
                {
                    Card card = target.GetCardChecked(i, true);
                    Card origCard = source.GetCardChecked(i, true);
                    // A slot that is null on either side is skipped, so that card keeps what it
                    // got from the backup copy.
                    if (card != null && origCard != null)
                    {
                        card.SetFace(origCard.Suit2, origCard.Rank2);
                        card.SetFaceUp(origCard.IsFaceUp());
                    }
                }
            }
            else
            {
                target.ResetCounters();
            }
            target.ApplyLayout((short)0, false, 0f, 0f, 0f, 0f, false);
            target.AssignCards(cardFactory);
        }
        /// <summary>
        /// Copies the saved list of dealt cards, or empties the target when the saved list is null
        /// or has no entries.
        /// </summary>
        void RestoreDealtCards(CardFacedBasicGroup target, CardFacedBasicGroup source)
        {
            if (source != null && source.Length > 0)
            {
                target.CopyFrom(source);
                return;
            }
            target.Clear();
        }
        /// <summary>
        /// Rebuilds the board layout for the current variant while keeping the cards in play. Board
        /// is snapshotted into SavedBoard and cleared, then optionally reloaded. The variant init
        /// is rerun to place fresh groups, the result is copied into BackupState, and each group
        /// gets its old cards back through RestoreGroupCards. A full reset also finishes any drop
        /// first and rebuilds hit candidates afterwards.
        /// </summary>
        public void ReapplyLayout(bool fullReset)
        {
            if (variant < 0 || GamesLoaded == 0)
            {
                return;
            }
            
            if (fullReset) {
                CompleteDrop ();
            }

            CopyState(SavedBoard, Board, true, true);
            ClearState(Board);
            if (fullReset)
            {
                LoadGame(GetGameCode(variant));
            }

            UpdateLayoutMetrics();

            if (games[variant].Variant != null)
            {
                games[variant].Variant();
            }

            // The variant init may create fewer reserves than the saved board had. Raising the
            // count gives every saved reserve a group to restore into.
            if (Board.reserves.GetCount () < SavedBoard.reserves.GetCount ()) {
                Board.reserves.SetCount (SavedBoard.reserves.GetCount ());
            }

            // BackupState now holds the freshly laid-out groups. RestoreGroupCards copies from it
            // first, before putting the saved cards back.
            CopyState(BackupState, Board, true, true);

            CopyBasicState(Board, SavedBoard);
            
            UpdateLayoutMetrics();
            
            int num;
            for (num = 0; num < Board.foundations.GetCount(); num++)
            {
                RestoreGroupCards(Board.foundations.GetGroup(num), SavedBoard.foundations.GetGroup(num), BackupState.foundations.GetGroup(num));
            }
            for (num = 0; num < Board.cells.GetCount(); num++)
            {
                RestoreGroupCards(Board.cells.GetGroup(num), SavedBoard.cells.GetGroup(num), BackupState.cells.GetGroup(num));
            }
            for (num = 0; num < Board.tableaus.GetCount(); num++)
            {
                RestoreGroupCards(Board.tableaus.GetGroup(num), SavedBoard.tableaus.GetGroup(num), BackupState.tableaus.GetGroup(num));
            }
            for (num = 0; num < Board.fans.GetCount(); num++)
            {
                RestoreGroupCards(Board.fans.GetGroup(num), SavedBoard.fans.GetGroup(num), BackupState.fans.GetGroup(num));
            }
            for (num = 0; num < Board.reserves.GetCount(); num++)
            {
                RestoreGroupCards(Board.reserves.GetGroup(num), SavedBoard.reserves.GetGroup(num), BackupState.reserves.GetGroup(num));
            }
            RestoreGroupCards(Board.ruleSet, SavedBoard.ruleSet, BackupState.ruleSet);
            RestoreGroupCards(Board.rules, SavedBoard.rules, BackupState.rules);
            RestoreDealtCards(Board.deal.Cards, SavedBoard.deal.Cards);
            RestoreGroupCards(Board.selection.cardGroup, SavedBoard.selection.cardGroup, BackupState.selection.cardGroup);
            // For reserve mode and the listed variants, any reserve that shared a position with a
            // fan in the old layout is moved to that fan's new position. The positions are matched
            // by exact float equality, and the transform is refreshed after each move.
            if (IsReserveMode () || variant == AlternateGameNum || variant == AcesUpIndex || variant == ModeReverseDeal)
            {
                for (num = 0; num < Board.reserves.GetCount (); num++)
                {
                    for (var j = 0; j < Board.fans.GetCount (); j++)
                    {
                        if (SavedBoard.reserves.GetGroup (num).State.Pos.X == SavedBoard.fans.GetGroup (j).State.Pos.X
                            && SavedBoard.reserves.GetGroup (num).State.Pos.Y == SavedBoard.fans.GetGroup (j).State.Pos.Y)
                        {
                            Board.reserves.GetGroup (num).State.Pos.X = Board.fans.GetGroup (j).State.Pos.X;
                            Board.reserves.GetGroup (num).State.Pos.Y = Board.fans.GetGroup (j).State.Pos.Y;
                            Board.reserves.GetGroup (num).UpdateTransform ();
                        }
                    }
                }
            }

            // Only a full reset re-applies the layout and rebuilds hit candidates. It also clears
            // the active drag, since group indices may have changed.
            if (fullReset)
            {
                ApplyCurrentLayout ();
                BuildHitCandidates ();

		    	ResetCandidates ();
				ActiveDragIndex = -1;
            }
        }
		/// <summary>
		/// Stores the foundation base rank on the board and passes the same value to the card
		/// loader as a short.
		/// </summary>
		public void SetFoundationRank(CardsCore.Cards.Rank rank)
		{
			Board.vars.FoundationRank = rank;
			gameHost.GetCardLoader().ApplyRank((short)(int)rank);
		}
        #endregion
		#region Other.
        /// <summary>
        /// Marks the board as dealing and turns on empty-space rendering for each group kind whose
        /// flag is set. The foundation flag is numeric and counts when above zero; the others are
        /// booleans. The loader rank is then set to -1.
        /// </summary>
        public void ShowPileSpaces()
        {
            // PrepareDeal and the ShuffleDeck(newSeed, seed) overload both return at once unless
            // isDealing is true, so this method must run before a deal.
            Board.isDealing = true;
            if (Board.vars.FoundationShowSpaces > 0)
            {
                for (int i = 0; i < Board.foundations.GetCount (); i++)
                {
                    Board.foundations.GetGroup (i).State.RenderSpaceIfEmpty = true;
                }
            }
            if (Board.vars.TableauShowSpaces)
            {
                for (int i = 0; i < Board.tableaus.GetCount (); i++)
                {
                    Board.tableaus.GetGroup (i).State.RenderSpaceIfEmpty = true;
                }
            }
            if (Board.vars.ReserveShowSpaces)
            {
                for (int i = 0; i < Board.reserves.GetCount (); i++)
                {
                    Board.reserves.GetGroup(i).State.RenderSpaceIfEmpty = true;
                }
            }
            ConfigureLighting();

			gameHost.GetCardLoader().ApplyRank((short)(-1));
        }
		/// <summary>
		/// Writes the cards in their ordered faces and then shuffles them; it does nothing outside
		/// a deal.
		/// </summary>
		public void PrepareDeal()
		{
			if (!Board.isDealing) {
				return;
			}

			ApplyDeckOrder ();
			ShuffleDeck (true);
		}
		/// <summary>
		/// Writes ordered faces into Board.ruleSet, suit by suit with ranks 1 through KingRank, and
		/// sets NumCards to the count written. Three variant pairs use restricted suit sets, and
		/// those branches reseed from ShuffleSeed so the same seed picks the same suits. Otherwise
		/// a deck of 52, 104 or 156 cards gets one, two or three full decks; any other size is left
		/// as it is.
		/// </summary>
		public void ApplyDeckOrder()
		{
            int num;
            short num_used;
			if (variant == ExemptGame1 || variant == ExemptGame4) {
                RandomHelper.ReseedWith(Board.vars.ShuffleSeed);

                if (variant == ExemptGame1 && Board.ruleSet.State.NumCards != 104) {
                    Log2.Error("Spider3 but num cards " + Board.ruleSet.State.NumCards.ToString());
                }
                if (variant == ExemptGame4 && Board.ruleSet.State.NumCards != 52) {
                    Log2.Error("Spiderette3 but num cards " + Board.ruleSet.State.NumCards.ToString());
                }

                num_used = 0;
                // One random suit, i_suit, is left out, and i_suit2 cycles through the other
                // three, one block of KingRank cards per pass. Example: i_suit = 0 gives i_suit2 =
                // 1, and the passes run 1, 2, 3, 1 for the first 52 cards and 2, 3, 1, 2 for the
                // next 52.
                var i_suit = (short)(RandomHelper.NextUInt() % 4);
                var i_suit2 = (short)(0);
                if (i_suit2 == i_suit)
                {
                    i_suit2++;
                }
                for (num = 0; num < Board.ruleSet.State.NumCards / 52; num++)
                {
                    for (var j = 0; j < 4; j++)
                    {
                        var i_pip = (short)(1);
						for (; i_pip <= GenClass.KingRank; i_pip++)
                        {
                            Board.ruleSet.GetCardSafe(num_used++).SetFaceFromIndex((int)i_suit2, (int)i_pip);
                        }
                        i_suit2++;
                        if (i_suit2 >= 4)
                        {
                            i_suit2 = 0;
                        }
                        if (i_suit2 == i_suit)
                        {
                            i_suit2++;
                        }
                        // The second wrap check catches the case where skipping i_suit pushed
                        // i_suit2 from 3 to 4.
                        if (i_suit2 >= 4)
                        {
                            i_suit2 = 0;
                        }
                    }
                }
                Board.ruleSet.State.NumCards = num_used;
			} else if (variant == ExemptGame2 || variant == ExemptGame5) {
                RandomHelper.ReseedWith(Board.vars.ShuffleSeed);

                if (variant == ExemptGame2 && Board.ruleSet.State.NumCards != 104) {
                    Log2.Error("Spider2 but num cards " + Board.ruleSet.State.NumCards.ToString());
                }
                if (variant == ExemptGame5 && Board.ruleSet.State.NumCards != 52) {
                    Log2.Error("Spiderette2 but num cards " + Board.ruleSet.State.NumCards.ToString());
                }

                num_used = 0;
                // (x % 2) * 2 gives suit 0 or 2, and adding 1 gives 1 or 3. Passes 0 and 2 use the
                // first suit and passes 1 and 3 use the second, so each suit fills half the deck.
                // Example: draws of 1 and 0 give suits 2 and 1.
                var orig_suit1 = (short)(RandomHelper.NextUInt() % 2 * 2);
                var orig_suit2 = (short)(RandomHelper.NextUInt() % 2 * 2 + 1);
                for (num = 0; num < Board.ruleSet.State.NumCards / 52; num++)
                {
                    for (var j = 0; j < 4; j++)
                    {
                        var i_pip = (short)(1);
						for (; i_pip <= GenClass.KingRank; i_pip++)
                        {
                            if(j == 0 || j == 2)
                            {
                                Board.ruleSet.GetCardSafe(num_used++).SetFaceFromIndex((int)orig_suit1, (int)i_pip);
                            }
                            else
                            {
                                Board.ruleSet.GetCardSafe(num_used++).SetFaceFromIndex((int)orig_suit2, (int)i_pip);
                            }
                        }
                    }
                }
                Board.ruleSet.State.NumCards = num_used;
			} else if (variant == ExemptGame3 || variant == CrazyQueensIndex) {
                RandomHelper.ReseedWith(Board.vars.ShuffleSeed);

                if (variant == ExemptGame3 && Board.ruleSet.State.NumCards != 104) {
                    Log2.Error("Spider1 but num cards " + Board.ruleSet.State.NumCards.ToString());
                }
                if (variant == CrazyQueensIndex && Board.ruleSet.State.NumCards != 52) {
                    Log2.Error("Spiderette1 but num cards " + Board.ruleSet.State.NumCards.ToString());
                }

                num_used = 0;
                // A single random suit fills every card in the deck.
                var i_suit = (short)(RandomHelper.NextUInt() % 4);
                for (num = 0; num < Board.ruleSet.State.NumCards / 52; num++)
                {
                    for (var j = 0; j < 4; j++)
                    {
                        var i_pip = (short)(1);
						for (; i_pip <= GenClass.KingRank; i_pip++)
                        {
                            Board.ruleSet.GetCardSafe(num_used++).SetFaceFromIndex((int)i_suit, (int)i_pip);
                        }
                    }
                }
                Board.ruleSet.State.NumCards = num_used;
			} else if (Board.ruleSet.State.NumCards == 52) {
                num_used = 0;
                for (var j = 0; j < 4; j++)
                {
                    var i_pip = (short)(1);
					for (; i_pip <= GenClass.KingRank; i_pip++)
                    {
                        Board.ruleSet.GetCardSafe(num_used++).SetFaceFromIndex(j, (int)i_pip);
                    }
                }
                Board.ruleSet.State.NumCards = num_used;
			} else if (Board.ruleSet.State.NumCards == 104) {
                num_used = 0;
                for (num = 0; num < 2; num++)
                {

                    for (var j = 0; j < 4; j++)
                    {
                        var i_pip = (short)(1);
						for (; i_pip <= GenClass.KingRank; i_pip++)
                        {
                            Board.ruleSet.GetCardSafe(num_used++).SetFaceFromIndex(j, (int)i_pip);
                        }
                    }
                }
                Board.ruleSet.State.NumCards = num_used;
			} else if (Board.ruleSet.State.NumCards == 156) {
                num_used = 0;
                for (num = 0; num < 3; num++)
                {
                    for (var j = 0; j < 4; j++)
                    {
                        var i_pip = (short)(1);
						for (; i_pip <= GenClass.KingRank; i_pip++)
                        {
                            Board.ruleSet.GetCardSafe(num_used++).SetFaceFromIndex(j, (int)i_pip);
                        }
                    }
                }
                Board.ruleSet.State.NumCards = num_used;
            }
        }
        /// <summary>
        /// Reseeds from ShuffleSeed, so the same seed always produces the same order, and then
        /// performs 70000 swaps. i_swap1 is drawn from 1 to N−1, and i_swap2 is redrawn from 0 to
        /// N−2 until it is below i_swap1, so the two are always distinct. Example: N = 52 and
        /// i_swap1 = 1 accept only i_swap2 = 0. Decks of zero or one card return at once.
        /// </summary>
        public void ShuffleDeck(bool fullShuffle)
        {
            if (Board.ruleSet.State.NumCards <= 1) {
				return;
			}
			var shuffleCount = 70000;

            RandomHelper.ReseedWith(Board.vars.ShuffleSeed);
			for (var i = 0; i < shuffleCount; i++)
            {
                var i_swap1 = (short)((RandomHelper.NextUInt() % (Board.ruleSet.State.NumCards - 1)) + 1);
                short i_swap2;
                do
                {
                    i_swap2 = (short)((RandomHelper.NextUInt() % (Board.ruleSet.State.NumCards - 1)));
                } while (i_swap2 >= i_swap1);
                // Only the Suit2 and Rank2 fields are swapped during the loop. The loop after it
                // pushes each pair to the card with SetFace, so the visible faces change once
                // rather than on every swap.
                var orig_suit = Board.ruleSet.CardItems[i_swap1].Suit2;
                var orig_rank = Board.ruleSet.CardItems[i_swap1].Rank2;
                Board.ruleSet.CardItems[i_swap1].Suit2 = Board.ruleSet.CardItems[i_swap2].Suit2;
                Board.ruleSet.CardItems[i_swap1].Rank2 = Board.ruleSet.CardItems[i_swap2].Rank2;
                Board.ruleSet.CardItems[i_swap2].Suit2 = orig_suit;
                Board.ruleSet.CardItems[i_swap2].Rank2 = orig_rank;
            }
			for (var i = 0; i < Board.ruleSet.State.NumCards; i++)
            {
                Board.ruleSet.CardItems[i].SetFace(Board.ruleSet.CardItems[i].Suit2, Board.ruleSet.CardItems[i].Rank2);
            }
		}
        /// <summary>
        /// Draws the next value from RandomHelper's current stream, so the value depends on any
        /// reseed that came before it.
        /// </summary>
        public uint NextShuffleSeed()
		{
			return RandomHelper.NextUInt ();
		}
        /// <summary>
        /// Shuffles the stock and deals it through the variant's deal callbacks; NewGame runs it
        /// once the layout is set up.
        /// </summary>
        private void ShuffleDeck(bool newSeed, uint? seed)
		{
			// The argument-free reseed runs first, so a seed drawn by NextShuffleSeed below comes
			// from the stream after that reseed.
			RandomHelper.Reseed ();
			
			if (!Board.isDealing) {
				Log2.ReportNotSetup (null);
				return;
			}
			
			// A new seed is either the one given or a freshly drawn one, and it is stored in
			// ShuffleSeed. With newSeed false, ShuffleSeed is kept, and the shuffle reseeds from
			// it, so a redeal repeats the previous order.
			if (newSeed) {
				if (seed.HasValue) {
					Board.vars.ShuffleSeed = seed.Value;
				} else {
					Board.vars.ShuffleSeed = NextShuffleSeed ();
				}
			} else if (seed.HasValue) {
				RandomHelper.ReseedWith (seed.Value);
			}
			
			PrepareDeal ();
            // ValidateOrQuit runs after each stage with a label naming that stage, so a failure
            // points at the step that broke the board.
            ValidateOrQuit("After shuffle", false);

            ApplyCardAlignment ();
			RefreshCardLayout (true);
			
			// Without a deal-setup callback no gesture deal is started. Only the post-deal
			// callback runs, if there is one, and OnDealComplete is not registered.
			if (AutoplayContext.moveCallback1 == null) {
				if (AutoplayContext.moveCallback3 != null) {
					AutoplayContext.moveCallback3 (0, 0, 0);
					ValidateOrQuit ("After post deal cb", false);
				}
				return;
			}
			
			AutoplayContext.moveCallback1 (0, 0, 0);
			ValidateOrQuit ("After deal setup cb", false);

			if (AutoplayContext.moveCallback2 != null) {
				AutoplayContext.moveCallback2 (0, 0, 0);
				ValidateOrQuit ("After pre do deal func", false);
			}
			
			// The gesture system performs the deal. If it is still animating afterwards,
			// OnDealComplete is registered to run when it finishes.
			gameHost.GetGestures().Deal(newSeed);
			ValidateOrQuit ("After setup from deal", false);
			if (gameHost.GetGestures().IsBusy ()) {
				gameHost.GetGestures().SetCompletionCallback (new MoveCallback(this.OnDealComplete));
			}
		}
        /// <summary>
        /// Stops the time tracker and empties the dealt-card list. It marks the layout dirty so
        /// FinishMove starts interaction once gestures are idle. The post-deal callback takes
        /// precedence over the autoplay callback, and its result is returned; with neither
        /// registered the result is false.
        /// </summary>
        public bool OnDealComplete(int first, int second, sbyte third)
			{
				gameHost.GetTimeTracker().Stop();
			
				ValidateOrQuit ("After deal", false);
			
				CleanupDealtDeck ();
			
				if (ShouldAutoPlay()) {
					layoutDirty = true;
				}
			
				bool result = false;
			
				if (AutoplayContext.moveCallback3 != null) {
					result = AutoplayContext.moveCallback3 (first, second, third);
					ValidateOrQuit ("After post deal cb", false);
				} else if (AutoplayContext.moveCallback4 != null) {
					result = AutoplayContext.moveCallback4 (first, second, third);
					ValidateOrQuit ("After post deal autoplay", false);
				}
			
				return result;
			}
        /// <summary>
        /// Empties the list of dealt cards. When RemoveDeckAfterDeal is set, the deck's capacity is
        /// reset only if no cards are left in it; otherwise an error is logged and the deck is
        /// kept.
        /// </summary>
        void CleanupDealtDeck()
			{
				Board.deal.Cards.Clear ();
			
				if (Board.vars.RemoveDeckAfterDeal) {
					if (Board.ruleSet.GetNumCards () == 0) {
						Board.ruleSet.ResetMaxCards ();
					} else {
						Log2.Error ("Still cards in deck.");
					}
				}
			}
        /// <summary>
        /// Returns true in every case, so the ShouldAutoPlay checks in OnDealComplete and
        /// FinishMove always pass.
        /// </summary>
        public bool ShouldAutoPlay()
		{
			return true;
		}
        /// <summary>
        /// Advances the board by one step. A latched pause completes the game and returns early,
        /// skipping every later step. Otherwise it ticks gestures, settles the selection and fan
        /// cards, and starts interaction once the layout is dirty and gestures are idle. Then it
        /// updates the glow and processes queued clicks. While gestures stay busy, layoutDirty
        /// stays set and the check repeats on the next call.
        /// </summary>
        public void FinishMove()
		{
			CheckScoreWarningExpiry ();
		
			if (pauseLatched) {
				pauseLatched = false;
			
				CompleteGame ();
			
				return;
			}
		
			gameHost.GetGestures().Tick ();
		
			Board.selection.cardGroup.SettleCards ();
		
			for (int i = 0; i < Board.fans.GetCount (); i++) {
				Board.fans.GetGroup (i).SettleCards ();
			}
		
			if (layoutDirty && !gameHost.GetGestures().IsBusy ()) {
				if (ShouldAutoPlay()) {
					gameHost.GetInteraction().TryStart ();
				}
			
				layoutDirty = false;
			}
			cardFactory.UpdateGlow ();
		
			ProcessPendingClicks ();
		}
		/// <summary>
		/// Determines the section that the specified place id belongs to.
		/// </summary>
		/// <returns>The section (e.g. for 11, returns 10).</returns>
		/// <param name="place">Place identifier.</param>
        public short GetPlaceSection(short place)
        {
            // The deck (400) and waste (500) ids are their own section. An id past a section's
            // group count, such as 215 with seven tableaus, logs an error and returns 0.
            if(place == 400 || place == 500)
            {
                return place;
            }

            if (place >= 10 && place < 10 + Board.foundations.GetCount())
            {
                return 10;
            }
            if (place >= 200 && place < 200 + Board.tableaus.GetCount())
            {
                return 200;
            }
            if (place >= 300 && place < 300 + Board.fans.GetCount())
            {
                return 300;
            }
            if (place >= 600 && place < 600 + Board.reserves.GetCount())
            {
                return 600;
            }
            if (place >= 100 && place < 100 + Board.cells.GetCount())
            {
                return 100;
            }
            Log2.Error("Unknown place: " + place.ToString());
            return 0;
        }
        /// <summary>
        /// Subtracts the section base: 203 gives 203 − 200 = 3, and 400 gives 0. An unknown id has
        /// section 0, so it comes back unchanged.
        /// </summary>
        public short ToGroupIndex(short place)
		{
			return (short)(place - GetPlaceSection (place));
		}
        /// <summary>
        /// Maps a section base and an index to a group. GetGroup(GetPlaceSection(203),
        /// ToGroupIndex(203)) returns tableau 3. Negative or out-of-range indices log an error and
        /// return null, and the deck and waste sections accept only index 0, so callers must check
        /// for null.
        /// </summary>
        public CardsCore.CardGroup GetGroup(short section, short groupNum)
		{
			if (groupNum < 0) {
				Log2.Error ("Invalid group num: " + groupNum.ToString ());
				return null;
			}

			switch (section) {
				case 10:
					if (groupNum >= Board.foundations.GetCount ()) {
						Log2.Error ("Bad foundation num " + groupNum.ToString () + ".");
						return null;
					}
					return Board.foundations.GetGroup (groupNum);
				case 100:
					if (groupNum >= Board.cells.GetCount ()) {
						Log2.Error ("Bad cell num " + groupNum.ToString () + ".");
						return null;
					}
					return Board.cells.GetGroup (groupNum);
				case 200:
					if (groupNum >= Board.tableaus.GetCount ()) {
						Log2.Error ("Bad tableau num " + groupNum.ToString () + ".");
						return null;
					}
					return Board.tableaus.GetGroup (groupNum);
				case 300:
					if (groupNum >= Board.fans.GetCount ()) {
						Log2.Error ("Bad fan num " + groupNum.ToString () + ".");
						return null;
					}
					return Board.fans.GetGroup (groupNum);
				case 400:
					if (groupNum > 0) {
						Log2.Error ("Bad deck group num " + groupNum.ToString () + ".");
						return null;
					}
					return Board.ruleSet;
				case 500:
					if (groupNum > 0) {
						Log2.Error ("Bad waste group num " + groupNum.ToString () + ".");
						return null;
					}
					return Board.rules;
				case 600:
					if (groupNum >= Board.reserves.GetCount ()) {
						Log2.Error ("Bad reserve num " + groupNum.ToString () + ".");
						return null;
					}
					return Board.reserves.GetGroup (groupNum);
				default:
					Log2.Error ("Unknown group set: " + section.ToString ());
					return null;
			}
		}
        /// <summary>
        /// Does nothing while the board is paused. With autoRefill off it only tries to clear the
        /// selection. When the selection group is empty, it calls the autoplay callback, restarts
        /// the game, rebuilds hit candidates and clears the active drag. force is passed on to
        /// TryClearSelection in both cases.
        /// </summary>
        public void ProcessAutoRefill(bool force = false)
        {
            if(Board.isPaused)
            {
                return;
            }

            if (!autoRefill)
            {
                TryClearSelection(force);
                return;
            }

            if (Board.selection.cardGroup.State.NumCards == 0) {
                if (AutoplayContext.moveCallback4 != null) {
                    AutoplayContext.moveCallback4 (0, 0, 0);
                }

                RestartGame3 ();
                BuildHitCandidates ();

                ResetCandidates ();

                ActiveDragIndex = -1;
            }

            TryClearSelection(force);
        }
        #endregion
        #region Variables.
		#region Layout Variables.
		/// <summary>
		/// Fixed table of eleven row patterns with seven byte entries each.
		/// </summary>
		private readonly GenClass.DealLayoutTable TableauGrid = new GenClass.DealLayoutTable
        {
			Blobs = new GenClass.DealRowPattern[]
            {
				new GenClass.DealRowPattern
                {
					Bytes = new byte[]
					{
						2,
						1,
						1,
						1,
						1,
						1,
						1
					}
				},
				new GenClass.DealRowPattern
                {
					Bytes = new byte[]
					{
						0,
						2,
						1,
						1,
						1,
						1,
						1
					}
				},
				new GenClass.DealRowPattern
                {
					Bytes = new byte[]
					{
						0,
						2,
						2,
						1,
						1,
						1,
						1
					}
				},
				new GenClass.DealRowPattern
                {
					Bytes = new byte[]
					{
						0,
						2,
						2,
						2,
						1,
						1,
						1
					}
				},
				new GenClass.DealRowPattern
                {
					Bytes = new byte[]
					{
						0,
						2,
						2,
						2,
						2,
						1,
						1
					}
				},
				new GenClass.DealRowPattern
                {
					Bytes = new byte[]
					{
						0,
						2,
						2,
						2,
						2,
						2,
						1
					}
				},
				new GenClass.DealRowPattern
                {
					Bytes = new byte[]
					{
						0,
						0,
						2,
						2,
						2,
						2,
						2
					}
				},
				new GenClass.DealRowPattern
                {
					Bytes = new byte[]
					{
						0,
						0,
						0,
						2,
						2,
						2,
						2
					}
				},
				new GenClass.DealRowPattern
                {
					Bytes = new byte[]
					{
						0,
						0,
						0,
						0,
						2,
						2,
						2
					}
				},
				new GenClass.DealRowPattern
                {
					Bytes = new byte[]
					{
						0,
						0,
						0,
						0,
						0,
						2,
						2
					}
				},
				new GenClass.DealRowPattern
                {
					Bytes = new byte[]
					{
						0,
						0,
						0,
						0,
						0,
						0,
						2
					}
				}
			}
		};
		/// <summary>
		/// Fixed table of fifteen row patterns with ten byte entries each.
		/// </summary>
		private readonly GenClass.DealLayoutTable ReserveGrid = new GenClass.DealLayoutTable
        {
			Blobs = new GenClass.DealRowPattern[]
            {
				new GenClass.DealRowPattern
                {
					Bytes = new byte[]
					{
						2,
						1,
						1,
						1,
						1,
						1,
						1,
						1,
						1,
						1
					}
				},
				new GenClass.DealRowPattern
                {
					Bytes = new byte[]
					{
						2,
						2,
						1,
						1,
						1,
						1,
						1,
						1,
						1,
						1
					}
				},
				new GenClass.DealRowPattern
                {
					Bytes = new byte[]
					{
						2,
						2,
						2,
						1,
						1,
						1,
						1,
						1,
						1,
						1
					}
				},
				new GenClass.DealRowPattern
                {
					Bytes = new byte[]
					{
						2,
						2,
						2,
						2,
						1,
						1,
						1,
						1,
						1,
						1
					}
				},
				new GenClass.DealRowPattern
                {
					Bytes = new byte[]
					{
						2,
						2,
						2,
						2,
						2,
						1,
						1,
						1,
						1,
						1
					}
				},
				new GenClass.DealRowPattern
                {
					Bytes = new byte[]
					{
						0,
						2,
						2,
						2,
						2,
						2,
						1,
						1,
						1,
						1
					}
				},
				new GenClass.DealRowPattern
                {
					Bytes = new byte[]
					{
						0,
						2,
						2,
						2,
						2,
						2,
						2,
						1,
						1,
						1
					}
				},
				new GenClass.DealRowPattern
                {
					Bytes = new byte[]
					{
						0,
						0,
						2,
						2,
						2,
						2,
						2,
						2,
						1,
						1
					}
				},
				new GenClass.DealRowPattern
                {
					Bytes = new byte[]
					{
						0,
						0,
						0,
						2,
						2,
						2,
						2,
						2,
						2,
						1
					}
				},
				new GenClass.DealRowPattern
                {
					Bytes = new byte[]
					{
						0,
						0,
						0,
						0,
						2,
						2,
						2,
						2,
						2,
						2
					}
				},
				new GenClass.DealRowPattern
                {
					Bytes = new byte[]
					{
						0,
						0,
						0,
						0,
						0,
						2,
						2,
						2,
						2,
						2
					}
				},
				new GenClass.DealRowPattern
                {
					Bytes = new byte[]
					{
						0,
						0,
						0,
						0,
						0,
						0,
						2,
						2,
						2,
						2
					}
				},
				new GenClass.DealRowPattern
                {
					Bytes = new byte[]
					{
						0,
						0,
						0,
						0,
						0,
						0,
						0,
						2,
						2,
						2
					}
				},
				new GenClass.DealRowPattern
                {
					Bytes = new byte[]
					{
						0,
						0,
						0,
						0,
						0,
						0,
						0,
						0,
						2,
						2
					}
				},
				new GenClass.DealRowPattern
                {
					Bytes = new byte[]
					{
						0,
						0,
						0,
						0,
						0,
						0,
						0,
						0,
						0,
						2
					}
				}
			}
		};
		private readonly float angleStep = 0.0610865241f;
		private readonly float angleOffset = 0.0261799395f;
		private Vector2 dragOffset = Vector2.Zero;
		private Vector2 previousDragPosition = Vector2.Zero;
		private Vector2 dragPosition = Vector2.Zero;
		private LocalizedText deckCountLabel = new LocalizedText ("");
		private float[] columnX = new float[5];
		private float[] rowY = new float[5];
		/// <summary>
		/// The list of full game infos that ClearMoveHistory empties; it is separate from the fixed
		/// games array.
		/// </summary>
		public List<GenClass.FullGameInfo> fullGameList = new List<GenClass.FullGameInfo>();
		private LocalizedText[] fanLabelsA = new LocalizedText[] {
			new LocalizedText("X1"),
			new LocalizedText("X2"),
			new LocalizedText("X3"),
			new LocalizedText("X4"),
			new LocalizedText("X5")
		};
		private LocalizedText[] fanLabelsB = new LocalizedText[] {
			new LocalizedText("Y1"),
			new LocalizedText("Y2"),
			new LocalizedText("Y3"),
			new LocalizedText("Y4"),
			new LocalizedText("Y5")
		};
		/// <summary>
		/// Holds every registered callback. ClearDealHooks replaces the whole object, so references
		/// to an old instance stop receiving new registrations.
		/// </summary>
		public GenClass.AutoplayContext2 AutoplayContext = new GenClass.AutoplayContext2();
		private List<GenClass.GenUndoDetails> undoHistory = new List<GenClass.GenUndoDetails>();
		public GenClass.BoardGeometry Geometry = new GenClass.BoardGeometry();
		private GenClass.RankSuitPair[] handCards = new GenClass.RankSuitPair[5];
		private float[] smoothState = new float[3];
		/// <summary>
		/// Three target values paired by index with the three entries of smoothState.
		/// </summary>
		private float[] smoothTargets = new float[]
		{
			1f,
			1.75f,
			2.5f
		};
		/// <summary>
		/// Both lists are emptied by ResetState and ResetBoard2.
		/// </summary>
		public List<GenClass.CardLocation2> HitCandidates = new List<GenClass.CardLocation2>();
		public List<GenClass.CardLocation2> DragLinks = new List<GenClass.CardLocation2>();
		public Vector2 cursorPosition = Vector2.Zero;
		public Vector3 DeckPosition = Vector3.Zero;
		private List<GenClass.GameInfo> gameInfos = new List<GenClass.GameInfo>();
		#endregion
		#region Scale Variables.
		private float[] scaleValuesA = new float[8];
		private float[] scaleValuesB = new float[8];
		private bool[] scaleFlagsA = new bool[8];
		private bool[] scaleFlagsB = new bool[8];
		#endregion
		#region Games Variables.
		/// <summary>
		/// Fixed table of 125 slots; GetGameFileName2, FindGameIndex and InitializeGames index it
		/// only below GameCount.
		/// </summary>
		public GenClass.FullGameInfo[] games = new GenClass.FullGameInfo[125];
		/// <summary>
		/// Fixed pool of twenty animation states.
		/// </summary>
		private GenClass.AnimationState[] pendingMoves = new GenClass.AnimationState[20];
		#endregion
        #endregion
    }
}
