/*
 * Sets up several solitaire layouts and the callbacks that play them. Each Deal* method sets the
 * card scale, clears earlier hooks, sizes the deck, writes the pickup and drop selection rules
 * into Board.vars, and registers the deal-setup, drop and autoplay callbacks before positioning
 * the piles. The deal-setup callbacks fill Board.deal.Place with place codes: 200 plus a tableau
 * index, 300 plus a fan index, 600 plus a reserve index, or FoundationBase plus a foundation
 * index. The same codes come back through ClickTarget and the drop callbacks, which try
 * TryHandleClick, TryPickUpSelection or DropSelection in a fixed order and stop at the first
 * success. Animated moves chain through SetCompletionCallback, so after each move the next step
 * runs: TryAutoMoveAces schedules itself again until nothing moves, and the collect step in
 * TryFillSequences hands off to TryCompleteDeal to reshuffle and redeal.
 */
using System;
using System.Collections.Generic;

using CardsCore;
using App;
using Core;
using Hud;


namespace Solitaire.Core
{

    public partial class GenClass
    {


    /// <summary>
    /// Has two paths. When Board.rules is empty, a click works as an ordinary pickup or drop.
    /// Otherwise, and only when check is set, it shows a hint or moves one stock card to the
    /// clicked column. The non-empty path returns false every time, even after it has scheduled a
    /// move.
    /// </summary>
    public Boolean HandleStockClick(SByte ph, Boolean check, SByte button)
    {
        if (Board.rules.State.NumCards <= 0)
        {
            // Tries a pickup among the codes starting at 200 first. If that fails, it tries a drop
            // onto the foundations. The first success ends the click.
            if (this.TryPickUpSelection(ph, check, button, (short)200)) return true;
            if (this.DropSelection((int)ph, check, button, FoundationBase, false) > 0) return true;
            return false;
        }

        if (check)
        {
            // Place code 500 only shows the hint to click a tableau and never moves a card.
            if (ClickTarget == 500)
            {
                // If the dispatcher is already open, a short timed message appears, but only when
                // no popup is showing and the game is in the Playing state. Otherwise the
                // dispatcher is opened and a popup with the OnPopupClosed callback is shown
                // instead.
                if (eventDispatcher.IsOpen())
                {
                    if (!eventDispatcher.IsPopupOn() && gameHost.GetGameState() == GameSession2.GameState.Playing)
                        eventDispatcher.ShowMessage((LocalizedText)null, LanguageManager.FetchText("Game_ClickOnTableausToMoveStockCards"), 1.5, false);
                }
                else
                {
                    eventDispatcher.Open(true);
                    eventDispatcher.ShowMessage((string)null, LanguageManager.FetchText("Game_ClickOnTableausToMoveStockCards")?.GetKey(), new MessageWindowManager.PopupCallback(OnPopupClosed));
                }

                // Abort
                return false;
            }


            // Tableau codes are 200 plus the column index. For example, ClickTarget 203 selects
            // column 3, and anything outside 0..count-1 is rejected below.
            int iPH = ClickTarget - 200;

            if (iPH < 0 || iPH >= Board.tableaus.GetCount())
                return false;
            
            gameHost.GetGestures().MoveStockToColumn(1, iPH, 0.8f);
            // Once the stock card lands, the completion callback hands control back to the ace
            // auto-move loop.
            gameHost.GetGestures().SetCompletionCallback(new MoveCallback(ContinueAutoMoveAces));
        }

        // Abort
        return false;
    }

    /// <summary>
    /// Makes at most one automatic move per call, and each move it starts registers
    /// ContinueAutoMoveAces to run it again. It first sends an ace on top of Board.rules to an
    /// empty foundation. It then waits until Board.rules is empty before playing tableau tops onto
    /// the foundations. When no move starts, the result comes from IsGameWon.
    /// </summary>
    public Boolean TryAutoMoveAces(SByte ph, Boolean check, SByte button)
    {
        WastePile TabR = Board.rules;
        int i;

        // Try to move ace onto empty foundation.
        if (TabR.State.NumCards > 0 && GetRank(TabR.GetCardAt(TabR.State.NumCards - 1), false) == Cards.Rank.AceLow)
        {
            // The first empty foundation gets the ace. If none is empty, no move starts and the
            // non-empty check below returns false.
            for (i = 0; i < Board.foundations.GetCount(); i++)
            {
                if (Board.foundations.GetGroup(i).State.NumCards == 0)
                {
                    gameHost.GetGestures().MoveStockToReserve(1, i, 0.8f);

                    gameHost.GetGestures().SetCompletionCallback(new MoveCallback(ContinueAutoMoveAces));
                    return false;
                }
            }
        }

        // If waste pile contains cards exit
        if (TabR.State.NumCards > 0)
            return false;

        // Loop through each card displayed and test.
        for (i = 0; i < Board.tableaus.GetCount(); i++)
        {
            CardGroup TabI = Board.tableaus.GetGroup(i);

            // Empty tableaus have no top card, so they are skipped.
            if (TabI.State.NumCards > 0)
            {
                Cards.Suit S1; Cards.Rank R1;
                GetCardFace(TabI.GetCardAt(TabI.State.NumCards - 1), false, out S1, out R1);

                for (int j = 0; j < Board.foundations.GetCount(); j++)
                {
                    CardGroup TabJ = Board.foundations.GetGroup(j);

                    // Foundations that are empty, or that hold KingRank or more cards, are
                    // skipped, so a card is only built onto a started, unfinished pile.
                    if (TabJ.State.NumCards < KingRank && TabJ.State.NumCards > 0)
                    {
                        Cards.Suit S2; Cards.Rank R2;
                        GetCardFace(TabJ.GetCardAt(TabJ.State.NumCards - 1), false, out S2, out R2);

                        // Needs the same suit and the next higher rank by enum value. For example,
                        // a foundation topped by 5 of hearts accepts a tableau 6 of hearts.
                        if (S1 == S2 && (int)R1 == (int)R2 + 1)
                        {
                            // Tableau index i and foundation index j are passed to the gesture.
                            // Returning right after it keeps to one animated move at a time.
                            gameHost.GetGestures().MoveWasteToTableau(1, i, j, 1.0f, true);

                            gameHost.GetGestures().SetCompletionCallback(new MoveCallback(ContinueAutoMoveAces)); 
                            // Job done so skip everything else.
                            return false;
                        }
                    }
                }
            }
        }

        // Reached only when no move was scheduled. The bool check is turned into the 1 or 0 that
        // IsGameWon expects as its middle argument.
        return IsGameWon(ph, check ? 1 : 0, button);
    }

    /// <summary>
    /// Adapts the MoveCallback signature to TryAutoMoveAces. ph is narrowed to SByte, and any
    /// positive dP becomes check = true.
    /// </summary>
    public Boolean ContinueAutoMoveAces(int ph, int dP, SByte button)
    {
        return TryAutoMoveAces((SByte)ph, (dP > 0), button);
    }

    /// <summary>
    /// Builds a grid of single-card tableau piles: four rows of KingRank columns, with ids 200 +
    /// row * KingRank + column. It also adds one reserve and the deck, and starts the redeal
    /// counter CVar1 at 3. PlaceDealCards places the cards, TryFillSequences handles clicks, and
    /// CheckAllSuitsComplete tests for the win.
    /// </summary>
    public void DealSpiderLayout()
    {
        int n, p;
        ref SelectionRule sR = ref Board.vars.SelPickupRule;
        ref SelectionRule sR1 = ref Board.vars.SelDropRule;

        SetCardScale(GetCardScaleOrDefault(), GetCardScaleValue());

        ClearDealHooks();

        SetUpDeck((short)52, (short)52, DealType.AllCardsFaceUp, 3.5f);
        sR.TableauRule = 8;
        sR1.TableauRule = 0;

        SetDealSetupCallback(new MoveCallback(PlaceDealCards));
        SetDropCallback(new DropCallback(TryFillSequences));
        SetAutoPlayCallback(new MoveCallback(CheckAllSuitsComplete));

        // SetCount(52) is used while the loop below fills 4 * KingRank groups. The click range in
        // TryFillSequences (200..251) and its 52-step search also use 52.
        Board.tableaus.SetCount(52);

        for (n = 0; n < 4; n++)
        {
            for (p = 0; p < KingRank; p++)
            {
                CardGroup cg = Board.tableaus.GetGroup(n * KingRank + p);

                // Columns advance to the right by GetScaledX(0) from half a card width. Rows step
                // downward by GetScaledY(0) per row index.
                cg.State.Pos.X = p * GetScaledX(0) + layout.HalfCardWidth;
                cg.State.Pos.Y = Geometry.PileRowY - n * GetScaledY(0);

                // In replay mode the whole grid is shifted down by one extra GetScaledY(1).
                if (IsReplayMode())
                    cg.State.Pos.Y -= GetScaledY(1);

                cg.State.Pos.Z = DepthZ;

                // The id passed here is the code that ClickTarget reports. TryFillSequences
                // subtracts 200 to get back the tableau index.
                cg.FillGroupChecked(gameHost.GetCards(), "Tab " + n.ToString() + ":" + p.ToString(), 1, 0, (SByte)1, (SByte)1,
                    cg.State.Pos.X, cg.State.Pos.Y, cg.State.Pos.Z, (SByte)1, CardGroup.AlignType.Stacked,
                    0, 0.0f, 0.0f, 0.0f, 0.0f, (SByte)0, 200 + n * KingRank + p, 0);

                // Empty slots are drawn, so the gaps in the grid stay visible as drop targets.
                cg.State.RenderSpaceIfEmpty = true;
            }
        }

        Board.reserves.SetCount(1);

        Board.vars.ShowReserve = 0;

        // The single reserve sits fifteen card widths to the left of the first tableau, on the
        // pile row.
        LayoutSingleReserve(Board.tableaus.GetGroup(0).State.Pos.X - layout.CardWidth * 15.0f, Geometry.PileRowY, default(Nullable<short>));

        // Both branches centre every tableau. Only the second flag differs: it is false on wide
        // screens that are not in alternate mode.
        if (!IsWideScreen() || IsAlternateMode())
        {
            List<CardGroup> l = new List<CardGroup>();

            for (n = 0; n < Board.tableaus.GetCount(); n++)
                l.Add(Board.tableaus.GetGroup(n));

            CenterGroups(l, true, true, true);
        }
        else
        {
            List<CardGroup> l = new List<CardGroup>();

            for (n = 0; n < Board.tableaus.GetCount(); n++)
                l.Add(Board.tableaus.GetGroup(n));

            CenterGroups(l, true, false, true);
        }


        // The step between row 1 and row 0 is measured after centring. The deck is then placed
        // that far from row 0 in the opposite direction, which puts it one row spacing beyond the
        // first row.
        float joe = Board.tableaus.GetGroup(KingRank).State.Pos.Y - Board.tableaus.GetGroup(0).State.Pos.Y;
        LayoutDeck(Board.tableaus.GetGroup(0).State.Pos.X, Board.tableaus.GetGroup(0).State.Pos.Y - joe, (SByte)1, false);

        // CVar1 counts the redeals left. TryFillSequences refuses to redeal at 0, and
        // TryCompleteDeal decrements it, so starting at 3 allows three redeals: 3→2→1→0.
        Board.vars.CVar1 = 3;

        UpdateRuleHighlights(true);
        ShowPileSpaces();
    }

    /// <summary>
    /// Assigns each card in Board.deal a target tableau code, cycling a running index ss through
    /// the tableaus. It gives up, returning false, when no deal is in progress, the deal is empty,
    /// or ruleSet holds fewer cards than the deal.
    /// </summary>
    public Boolean PlaceDealCards(int dP, int sz, SByte button)
    {
        int tM;
        int ss = 0;

        Deal D = Board.deal;

        if (!Board.isDealing || D.Cards.Length <= 0)
            return false;

        if (Board.ruleSet.State.NumCards < D.Cards.Length)
            return false;

        for (tM = 0; tM < D.Cards.Length; tM++)
        {
            // Skip past non-empty tableaus.
            for (int dd = 0; dd < 5; dd++)
            {
                if (Board.tableaus.GetGroup(ss).State.NumCards > 0)
                {
                    while (Board.tableaus.GetGroup(ss).State.NumCards > 0)
                        ss++;
                    ss++;
                    if (ss >= Board.tableaus.GetCount())
                        ss = 0;
                }
            }


            // After two redeals have been used (CVar1 below 2), an empty row-start slot is stepped
            // over, so it stays free for a Two to be moved there.
            if (Board.vars.CVar1 < 2 && IsSuitStart(ss) && Board.tableaus.GetGroup(ss).State.NumCards == 0)
                ss++;



            D.Place[tM] = 200 + ss;
            D.Cards.GetCard(tM).FaceUp = true;

            // If the ruleSet card at position D.Cards.Length - tM - 1 is an ace, that deal card
            // goes to place 600, the first reserve code used in this file. ss still advances
            // below, so that tableau slot is passed over.
            if (Board.ruleSet.GetCardAt(D.Cards.Length - tM - 1).Rank2 == Cards.Rank.AceLow)
                D.Place[tM] = 600;

            ss++;
            if (ss >= Board.tableaus.GetCount())
                ss = 0;
        }

        return true;
    }

    /// <summary>
    /// Works only on a plain click: with nothing picked up and check false. A click on a tableau
    /// holding one card moves it to the first slot that accepts it. A click on place 400 collects
    /// every card not in a finished row run back into ruleSet, then chains to TryCompleteDeal. The
    /// | operator evaluates both sides, but either one alone causes the early return.
    /// </summary>
    public Boolean TryFillSequences(SByte ph, Boolean check, SByte button)
    {
        if (GetPickupCount(button) > 0 | check)
            return false;

        // Codes 200 to 251 cover the 52 tableau ids laid out by DealSpiderLayout.
        if (ClickTarget >= 200 && ClickTarget < 252)
        {
            int i = ClickTarget - 200;
            CardGroup cg = Board.tableaus.GetGroup(i);

            if (cg.State.NumCards == 1)
            {
                Cards.Suit sS; Cards.Rank r;
                GetCardFace(cg.GetCardAt(0), false, out sS, out r);

                // The scan runs over all 52 slots in order, and the lowest legal index wins.
                // only_test is false here, so CanPlaceOnTableau skips its check that protects a
                // started row.
                for (int k = 0; k < 52; k++)
                {
                    if (CanPlaceOnTableau(i, cg.GetCardAt(0), k, false))
                    {
                        gameHost.GetGestures().MoveTableauSwap(1, i, k, 1.0f);
                        gameHost.GetGestures().SetCompletionCallback(new MoveCallback(CheckAllSuitsComplete));
                        return true;
                    }
                }
            }
        }
        else if (ClickTarget == 400)
        {
            // With no redeals left, the click is consumed (true) without moving anything.
            if (Board.vars.CVar1 <= 0)
                return true;

            int h = 0;
            int hh = Board.ruleSet.State.NumCards;

            // Pass 0 only counts the cards to collect into h. Pass 1 passes that count to
            // PrepareAnimation first and then adds the same cards, so both passes must select
            // cards by identical rules.
            for (int run = 0; run < 2; run++)
            {
                // hHome[r] stays 1 while row r is still an unbroken run from its start. hRank[r]
                // holds the suit of the row's first card, not a rank.
                SByte[] hHome = new SByte[] {1, 1, 1, 1};
                SByte[] hRank = new SByte[4];

                if (run == 1)
                {
                    gameHost.GetCards().PrepareAnimation(h, 1, 3.5f, (Cards.AnimationCallback)null);
                }

                for (int r = 0; r < 4; r++)
                {
                    for (int n = 0; n < KingRank; n++)
                    {
                        int j = r * KingRank + n;

                        CardGroup cg = Board.tableaus.GetGroup(j);

                        if (hHome[r] > 0)
                        {
                            if (cg.State.NumCards == 1)
                            {
                                Cards.Suit S1;
                                Cards.Rank R1;
                                GetCardFace(cg.GetCardAt(0), false, out S1, out R1);

                                if (n == 0)
                                    hRank[r] = (SByte)(int)S1;

                                // A card keeps the run only if it matches the row's first suit and
                                // its rank enum value equals column + 2. For example, 2♠, 3♠, 4♠
                                // then 7♥ in column 3 clears the flag at the 7♥. That card and
                                // every later single card in the row are collected.
                                if ((short)(int)S1 != hRank[r] || (short)(int)R1 != n + 2)
                                    hHome[r] = 0;
                            }
                            else
                            {
                                // A pile without exactly one card also ends the row's run.
                                hHome[r] = 0;
                            }
                        }

                        // Only single-card piles outside the home run are taken. Empty piles
                        // contribute nothing to h.
                        if (hHome[r] == 0 && cg.State.NumCards == 1)
                        {
                            if (run == 0)
                                h++;
                            else
                            {
                                // Collected cards are appended to ruleSet at increasing positions,
                                // starting from its count before the collection.
                                gameHost.GetCards().AddCardToAnimation(cg, 0, (CardGroup)Board.ruleSet, hh++, new Nullable<bool>(false), false);
                            }
                        }
                    }
                }

                if (run == 1)
                {
                    // Once the animation finishes, TryCompleteDeal reshuffles and redeals. Card
                    // events are unbound while the collection runs.
                    gameHost.GetCards().FinishAddingCards(true);
                    gameHost.GetGestures().SetCompletionCallback(new MoveCallback(TryCompleteDeal));
                    gameHost.GetGestures().BindCardEvents(false);
                }
            }

        }

        return false;
    }

    /// <summary>
    /// Only indices 0, 13, 26 and 39 count as row starts. These are fixed literals, not derived
    /// from KingRank.
    /// </summary>
    public Boolean IsSuitStart(int type)
    {
        return type == 0 || type == 13 || type == 26 || type == 39;
    }

    /// <summary>
    /// Decides whether a card from tableau type may go to tableau To. Only an empty target can
    /// accept it. A row-start slot takes a Two. Any other slot needs its left neighbour To - 1 to
    /// hold exactly one card of the same suit and one rank lower, so for example 6♣ may go right of
    /// a lone 5♣.
    /// </summary>
    public Boolean CanPlaceOnTableau(int type, Card card, int To, Boolean only_test)
    {
        if (Board.tableaus.GetGroup(To).State.NumCards == 0)
        {
            if (IsSuitStart(To))
            {
                Boolean fail = false;

                // In test mode, a Two taken from a row start is refused if that row already holds
                // a matching Two and Three of one suit. Moving it would break a run that has
                // already started.
                if (only_test && IsSuitStart(type))
                {
                    CardGroup Home = Board.tableaus.GetGroup(type);
                    CardGroup Home2 = Board.tableaus.GetGroup(type + 1);

                    if (Home.State.NumCards == 1 && Home2.State.NumCards == 1)
                    {
                        if (Home.GetCardAt(0).Rank2 == Cards.Rank.Two && Home2.GetCardAt(0).Rank2 == Cards.Rank.Three)
                        {
                            if (Home.GetCardAt(0).Suit2 == Home2.GetCardAt(0).Suit2)
                                fail = true;
                        }
                    }
                }

                if (!fail)
                {
                    if (card.Rank2 == Cards.Rank.Two)
                        return true;
                }
            }
            else
            {
                CardGroup Home = Board.tableaus.GetGroup(To - 1);
                
                if (Home.State.NumCards == 1)
                {
                    Card C = Home.GetCardAt(0);

                    if (card.Suit2 == C.Suit2 && (int)card.Rank2 == ((int)C.Rank2) + 1)
                        return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Finishes a redeal after the collect animation. It expects at most 48 cards in ruleSet and
    /// exactly four on reserve 0. If either condition fails, it reports an internal error and
    /// returns false without dealing.
    /// </summary>
    public Boolean TryCompleteDeal(int ph, int dP, SByte button)
    {
        DeckPile HP = Board.ruleSet;
        CardGroup Tab = Board.reserves.GetGroup(0);

        if (HP.State.NumCards > 48 || Tab.State.NumCards != 4)
        {
            Log2.ReportInternalError((Log2.ModuleName)null);
            return false;
        }

        ShuffleDeck(false);

        // Uses up one redeal, never going below zero.
        if (Board.vars.CVar1 > 0)
            Board.vars.CVar1--;

        UpdateRuleHighlights(true);
        // The deal is resized to ruleSet's new count before PlaceDealCards runs, because
        // PlaceDealCards checks its length against ruleSet.
        Board.deal.Cards.Resize(Board.ruleSet.State.NumCards);
        PlaceDealCards(0, 0, button);

        gameHost.GetGestures().Deal(false);
        // Clearing the completion callback stops TryCompleteDeal from running again when the deal
        // animation ends.
        gameHost.GetGestures().SetCompletionCallback((MoveCallback)null);
        return true;
    }

    /// <summary>
    /// Checks the win for the grid layout. In each of the four rows, columns 0 to ColumnCount2 - 1
    /// must each hold one card of the row's first suit, with rank enum value column + 2. The first
    /// mismatch or non-single pile returns false. Only a full match locks the board and returns
    /// true.
    /// </summary>
    public Boolean CheckAllSuitsComplete(int ph, int dP, SByte button)
    {
        int n, m;

        // Test if we've won.
        short[] hRank = new short[4];

        for (n = 0; n < 4; n++)
        {
            for (m = 0; m < ColumnCount2; m++)
            {
                int il = n * KingRank + m;

                CardGroup cg = Board.tableaus.GetGroup(il);

                if (cg.State.NumCards == 1)
                {
                    Cards.Suit S1;
                    Cards.Rank R1;
                    GetCardFace(cg.GetCardAt(0), false, out S1, out R1);

                    // hRank, despite its name, records the suit of each row's first card, which is
                    // what later columns are compared against.
                    if (m == 0)
                        hRank[n] = (short)(int)S1;

                    if ((short)(int)S1 != hRank[n] || (short)(int)R1 != m + 2)
                        return false;
                }
                else
                    return false;
            }
        }

        LockBoard();


        return true;
    }

    /// <summary>
    /// Lays out four foundations in a row. Each has two fans below it, and three reserves sit a
    /// further row down under foundations 1 to 3, with the deck in the same row under foundation 0.
    /// DealRoundRobin deals, TryMoveFromFan handles clicks, and TryAutoplay plays automatically.
    /// </summary>
    public void DealBakersGame()
    {
        ref SelectionRule FanR = ref Board.vars.SelPickupRule;
        int hx, i;
        ref SelectionRule FanR1 = ref Board.vars.SelDropRule;

        SetCardScale(GetCardScaleOrDefault(), GetCardScaleValue());

        ClearDealHooks();

        SetUpDeck((short)52, (short)24, DealType.AllCardsFaceUp, 1.0f);
        SetDealSetupCallback(new MoveCallback(DealRoundRobin));
        SetDropCallback(new DropCallback(TryMoveFromFan));
        SetAutoPlayCallback(new MoveCallback(TryAutoplay));

        FanR.FoundationRule = 0;
        FanR.FanRule = 8;
        FanR.ReserveRule = 8;
        FanR1.FoundationRule = AlternateFoundationRule;
        FanR1.FanRule = 6;
        FanR1.FanSpaceRule = FanSpaceCode;
        FanR1.ReserveRule = 16;

        LayoutDeck(0.0f, -GetScaledY(0), (SByte)2, false);

        Board.fans.SetCount(8);
        Board.foundations.SetCount(4);

        Board.vars.FoundationShowSpaces = 1;

        SetFoundationRank(Cards.Rank.AceLow);
        SetFoundationSpaces(-1, true);

        SetReserveOptions((SByte)1, false, true, true, false);

        Board.reserves.SetCount(3);
        Board.vars.ReserveShowSpaces = false;

        for (hx = 0; hx < 4; hx++)
        {
            CardGroup cg = Board.foundations.GetGroup(hx);

            // hx from 0 to 3 gives width multipliers -2, -1, 0 and 1, so the four columns are
            // evenly spaced and then shifted by GetScaledX(1).
            float joj = layout.CardWidth * (hx - 2) * GetXValue(0) + GetScaledX(1);

            cg.State.Pos.X = joj;
            cg.State.Pos.Y = Geometry.PileRowY;
            cg.State.Pos.Z = DepthZ;

            cg.FillGroupChecked(gameHost.GetCards(), "Fnd " + hx.ToString(), KingRank, 0, (SByte)1, (SByte)1,
                cg.State.Pos.X, cg.State.Pos.Y, cg.State.Pos.Z, (SByte)1, CardGroup.AlignType.Stacked,
                0, 0.0f, 0.0f, 0.0f, 0.0f, (SByte)0, FoundationBase + hx, 0);

            cg.State.RenderSpaceIfEmpty = true;

            // Two fans below each foundation.
            for (i = 0; i < 2; i++)
            {
                // Fan index i * 4 + hx puts fans 0 to 3 in the first row below the foundations and
                // fans 4 to 7 in the second. Their ids are 300 plus the same index.
                CardGroup t = Board.fans.GetGroup(i * 4 + hx);
                t.State.Pos.X = cg.State.Pos.X;
                t.State.Pos.Y = Geometry.PileRowY - GetScaledY(1) * (i + 1);
                t.State.Pos.Z = DepthZ;

                // FanMaxWidth is written with the same value on every pass, before each fan's
                // render width is capped.
                Board.vars.FanMaxWidth = GetScaledX(2);
                t.SetMaxRenderW(Board.vars.FanMaxWidth);

                t.FillGroupChecked(gameHost.GetCards(), "Fan " + hx.ToString() + ":" + i.ToString(), 16, 0, (SByte)1, (SByte)1, t.State.Pos.X, t.State.Pos.Y, t.State.Pos.Z, (SByte)1,
                    CardGroup.AlignType.HorzSpreadFan1, 0, 0.0f, FanOffset2, 0.0f, FanOffset2, (SByte)0, 300 + i * 4 + hx, 0);

                t.State.RenderSpaceIfEmpty = false;

                ArrangeGroupFan(t);
            }

            // Reserves underneath.
            if (hx > 0)
            {
                // Reserve hx - 1 puts reserves 0 to 2 under foundations 1 to 3, with ids 600 to
                // 602.
                CardGroup r = Board.reserves.GetGroup(hx - 1);

                r.State.Pos.X = cg.State.Pos.X;
                r.State.Pos.Y = Geometry.PileRowY - GetScaledY(1) * 3f;
                r.State.Pos.Z = DepthZ;

                r.FillGroupChecked(gameHost.GetCards(), "Res " + (hx - 1).ToString(), FoundationBase, 0, (SByte)1, (SByte)1, r.State.Pos.X, r.State.Pos.Y, r.State.Pos.Z, (SByte)1,
                        CardGroup.AlignType.Stacked, 0, 0.0f, 0.0f, 0.0f, 0.0f, (SByte)0, 600 + hx - 1, 0);

                r.State.RenderSpaceIfEmpty = false;
            }

            // The first column has no reserve, so the deck takes that slot at the reserve row's
            // height.
            if (hx == 0)
                LayoutDeck(cg.State.Pos.X, Geometry.PileRowY - GetScaledY(1) * 3f, (SByte)1, false);
        }

        UpdateRuleHighlights(true);
        ShowPileSpaces();
    }

    /// <summary>
    /// Tries clicks on fans, then on foundations, then a pickup from the reserves. If none applies
    /// and CanStartFoundationRun agrees, three cards are sent from the waste to the reserves.
    /// </summary>
    public Boolean TryMoveFromFan(SByte ph, Boolean check, SByte button)
    {
        if (TryHandleClick(ph, check, button, (short)300)) return true;
        if (TryHandleClick(ph, check, button, (short)FoundationBase)) return true;
        if (TryPickUpSelection(ph, check, button, (short)600)) return true;

        if (!CanStartFoundationRun(ph, check, button))
            return false;


        gameHost.GetGestures().MoveWasteToReserves(3, 0, 1, 0.7f);
        return true;
    }

    /// <summary>
    /// Builds eight foundations, eight tableaus under them, the deck to the right, and three
    /// reserves above the deck. Ranks wrap, and the first dealt card goes to a foundation through
    /// MoveTopCardToFoundation. IsReserveSlot, CanDropOnEmptyTableau and CanDropFromReserve limit
    /// which reserve and empty-tableau moves are allowed.
    /// </summary>
    public void DealYukonLayout()
    {
        ref SelectionRule FanR = ref Board.vars.SelPickupRule;
        ref SelectionRule FanR1 = ref Board.vars.SelDropRule;

        int w;

        SetCardScale(GetCardScaleOrDefault(), GetCardScaleValue());

        ClearDealHooks();

        Board.vars.RankWrapped = true;

        SetUpDeck((short)104, (short)9, DealType.AllCardsFaceUp, 0.5f);
        SetDealSetupCallback(new MoveCallback(DealTableauBackward));
        Board.deal.FirstCardToFoundation = true;
        SetPreDealCallback(new MoveCallback(MoveTopCardToFoundation));
        SetDropCallback(new DropCallback(TryMoveFromWaste));
        SetPickupCallback(new PickupCallback(IsReserveSlot));
        SetAutoPlayCallback(new MoveCallback(TryAutoplay));
        FanR.FoundationRule = 0;
        FanR.TableauRule = 8;
        FanR.ReserveRule = 8;
        FanR.WasteRule = 0;
        FanR.DeckRule = 0;
        FanR1.FoundationRule = FoundationBase;
        FanR1.TableauRule = 1;
        FanR1.TableauSpaceRule = BlockCardTotal;
        FanR1.ReserveRule = 21;
        FanR1.DeckRule = 16;

        SetSecondaryActionHandler(new ActionHandler(CanDropOnEmptyTableau));
        SetAutoPlayHandler(new AutoPlayCallback(CanDropFromReserve));


        Board.foundations.SetCount(8);
        Board.vars.FoundationShowSpaces = 1;


        SetFoundationRank(Cards.Rank.AceLow);

        // Only foundations 0 to 3 get SetFoundationSpaces. The other layouts pass -1 instead.
        for (w = 0; w < 4; w++)
            SetFoundationSpaces(w, true);



        LayoutFoundations((short)8, (short)KingRank, -GetScaledX(0), Geometry.PileRowY, layout.CardWidth * 0.05f, 0.0f, (SByte)0, (SByte)1, Cards.Rank.Zero);


        // Set Tableaus
        Board.vars.TableauShowSpaces = true;
        // Tableaus start at foundation 0's X, so LayoutFoundations has to run first.
        LayoutTableaus((short)8, Board.foundations.GetGroup(0).State.Pos.X, Geometry.PileRowBelowY, layout.CardWidth * 0.05f, false, default(Nullable<short>));
 
        LayoutDeck(Board.foundations.GetGroup(7).State.Pos.X + GetScaledX(1), Geometry.PileRowBelowY + GetScaledY(0), (SByte)2, true);
        SetReserveOptions((SByte)1, false, true, true, false);

        // Reserves are placed relative to ruleSet's position, which LayoutDeck sets on the line
        // above, so that call must come first.
        LayoutReserves((short)3, Board.ruleSet.State.Pos.X, Board.ruleSet.State.Pos.Y - layout.CardHeight * 1.1f, 0.0f, GetScaledY(1), false, default(Nullable<short>));


        Board.vars.QuickMoveCheckType = 5;
        

        UpdateRuleHighlights(true);
        ShowPileSpaces();
    }

    /// <summary>
    /// Tries clicks on tableaus and foundations, then pickups from place 400 and from the reserves.
    /// Failing those, a plain click with cards in hand and ph 0 drops them on the reserves.
    /// </summary>
    public Boolean TryMoveFromWaste(SByte ph, Boolean check, SByte button)
    {
        if (this.TryHandleClick(ph, check, button, (short)200)) return true;
        if (this.TryHandleClick(ph, check, button, (short)FoundationBase)) return true;
        if (this.TryPickUpSelection(ph, check, button, (short)400)) return true;
        if (this.TryPickUpSelection(ph, check, button, (short)600)) return true;

        if (ph == 0)
            if (!check && GetPickupCount(button) > 0)
                if (DropSelection((int)ph, check, button, 600, false) > 0)
                    return true;

        return false;
    }

    /// <summary>
    /// Pickup filter: codes outside the reserve range 600 to 600 + count - 1 are always allowed. A
    /// reserve code is allowed only when the pickup place for In is 400.
    /// </summary>
    public Boolean IsReserveSlot(Int16 moP, SByte In)
    {
        if (moP < 600 || moP >= 600 + Board.reserves.GetCount())
            return true;

        if (GetPickupPlace(In) != 400)
            return false;

        return true;
    }

    /// <summary>
    /// a is the target code and b the source code. Requires a to be an empty tableau and exactly
    /// one card in hand; otherwise it reports an internal error and refuses. When those hold, the
    /// drop is allowed only from place 400 or from a reserve.
    /// </summary>
    public Boolean CanDropOnEmptyTableau(Int16 a, Int16 b, Boolean c, Cards.Suit d, Cards.Rank e, SByte f)
    {
        int z = a - 200;

        if (z < 0 || z >= Board.tableaus.GetCount() || Board.tableaus.GetGroup(z).State.NumCards != 0 || GetPickupCount(f) != 1)
        {
            Log2.ReportInternalError((Log2.ModuleName)null);
            return false;
        }

        if (b == 400)
            return true;

        if (b >= 600 && b < 600 + Board.reserves.GetCount())
            return true;

        return false;
    }

    /// <summary>
    /// Lets every autoplay through when Wi is false. Otherwise it allows only a single card whose
    /// selection came from place 400.
    /// </summary>
    public Boolean CanDropFromReserve(Int16 moP, Boolean Wi, Cards.Suit WiS, Cards.Rank Tj, Cards.Suit? cI, Cards.Rank? jc, SByte In)
    {
        if (!Wi)
            return true;

        if (GetPickupCount(In) != 1)
            return false;

        if (Board.selection.fromWhere == 400)
            return true;

        return false;
    }


    /// <summary>
    /// Builds eight foundations starting at AceLow, eight tableaus below, and the deck left of
    /// foundation 0. Foundation pickups use CallbackCode together with CanDropOnReserve, and
    /// TryMoveWasteToFoundation handles clicks.
    /// </summary>
    public void DealBeleaguered()
    {
        ref SelectionRule StammerR = ref Board.vars.SelPickupRule;
        ref SelectionRule StammerR1 = ref Board.vars.SelDropRule;

        SetCardScale(GetCardScaleOrDefault(), GetCardScaleValue());

        ClearDealHooks();

        SetUpDeck((short)104, (short)8, DealType.AllCardsFaceUp, 0.7f);
        SetDealSetupCallback(new MoveCallback(DealTableauForward));
        SetDropCallback(new DropCallback(TryMoveWasteToFoundation));
        SetAutoPlayCallback(new MoveCallback(TryAutoplay));
        StammerR.FoundationRule = CallbackCode;
        SetActionHandler(new ActionHandler(CanDropOnReserve));
        StammerR.TableauRule = 1;
        StammerR1.FoundationRule = FoundationBase;
        StammerR1.TableauRule = 1;
        StammerR1.TableauSpaceRule = 0;

        LayoutFoundations((short)8, (short)KingRank, GetScaledX(0), Geometry.PileRowY, GetScaledX(1), 0.0f, (SByte)1, (SByte)1, Cards.Rank.AceLow);

        SetFoundationSpaces(-1, true);

        // Set Tableaus
        Board.vars.TableauShowSpaces = true;
        LayoutTableaus((short)8, GetScaledX(2), Geometry.PileRowBelowY, GetScaledX(3), true, default(Nullable<short>));
        LayoutDeck(Board.foundations.GetGroup(0).State.Pos.X - GetScaledX(4), Geometry.PileRowBelowY - GetScaledY(0), (SByte)2, false);


        ShowPileSpaces();
    }

    /// <summary>
    /// Tries tableau and foundation clicks first. If a foundation run can start and ruleSet still
    /// has cards, it fans eight cards out of the waste and lets TryAutoplay run afterwards. It
    /// returns false even when that move is scheduled.
    /// </summary>
    public Boolean TryMoveWasteToFoundation(SByte ph, Boolean check, SByte button)
    {
        if (TryHandleClick(ph, check, button, (short)200)) return true;
        if (this.TryHandleClick(ph, check, button, (short)FoundationBase)) return true;
        if (CanStartFoundationRun(ph, check, button) && Board.ruleSet.State.NumCards > 0)
        {
            gameHost.GetGestures().MoveWasteFanOut(8, 0, (short)1, 0.7f);
            gameHost.GetGestures().SetCompletionCallback(new MoveCallback(TryAutoplay));
            return false;
        }
        return false;
    }

    /// <summary>
    /// Only calls where moP is a foundation code and Wi is false are expected; any other call
    /// reports an internal error. Such a move is allowed once ruleSet is empty.
    /// </summary>
    public Boolean CanDropOnReserve(Int16 moP, Int16 Ma, Boolean Wi, Cards.Suit WiS, Cards.Rank Tj, SByte In)
    {
        if ((moP < FoundationBase || moP >= FoundationBase + Board.foundations.GetCount()) || Wi)
        {
            Log2.ReportInternalError((Log2.ModuleName)null);
            return false;
        }

        if (Board.ruleSet.State.NumCards == 0)
            return true;

        return false;
    }

    /// <summary>
    /// Builds four foundations, seven tableaus with a row of seven cells at the tableaus' X on the
    /// pile row, and the deck, which is removed after the deal. DealAndFillPiles places the cards,
    /// MoveTopCardToFoundation runs before the deal, and TryMoveStock handles clicks.
    /// </summary>
    public void DealCanfieldLayout()
    {
        ref SelectionRule FreeCellR = ref Board.vars.SelPickupRule;
        ref SelectionRule FreeCellR1 = ref Board.vars.SelDropRule;

        SetCardScale(GetCardScaleOrDefault(), GetCardScaleValue());

        ClearDealHooks();

        SetUpDeck((short)52, (short)52, DealType.AllCardsFaceUp, 1.0f);
        FreeCellR.CellRule = 0;
        FreeCellR.FoundationRule = 8;
        FreeCellR.TableauRule = 2;
        FreeCellR1.CellRule = 0;
        FreeCellR1.FoundationRule = FoundationBase;
        FreeCellR1.TableauRule = 2;
        FreeCellR1.TableauSpaceRule = AceOnlySpaceCode;
        SetDealSetupCallback(new MoveCallback(DealAndFillPiles));
        SetPreDealCallback(new MoveCallback(MoveTopCardToFoundation));
        SetDropCallback(new DropCallback(TryMoveStock));
        SetAutoPlayCallback(new MoveCallback(TryAutoplay));

        LayoutFoundations((short)4, (short)KingRank, GetScaledX(0), 0.0f, 0.0f, layout.CardHeight * 0.1f, (SByte)1, (SByte)1, Cards.Rank.Zero);

        // Set Tableaus
        Board.vars.TableauShowSpaces = true;
        Board.vars.TableauSpaceRank = -1;
        LayoutTableaus((short)7, -layout.CardWidth * 4.1f, Geometry.PileRowBelowY, layout.CardWidth * 0.1f, false, new Nullable<short>((short)BlockCardTotal));
        LayoutCellRow((short)7, Board.tableaus.GetGroup(0).State.Pos.X, Geometry.PileRowY, layout.CardWidth * 0.2f, 0.0f, false);

        LayoutDeck(Board.tableaus.GetGroup(0).State.Pos.X, -layout.CardHeight * 2.1f, (SByte)2, false);
        Board.vars.RemoveDeckAfterDeal = true;


        ShowPileSpaces();
    }

    /// <summary>
    /// Reads ruleSet from its top, treating deal card i as ruleSet card NumCards - 1 - i. hX is the
    /// rank of the top card. Later cards of that same rank go to successive foundations
    /// FoundationBase + 0, +1 and so on. All other cards go round-robin over the tableaus. For
    /// example, with a 7 on top, the next two sevens found go to FoundationBase and FoundationBase
    /// + 1.
    /// </summary>
    public Boolean DealAndFillPiles(int a, int dP, SByte button)
    {
        int i;
        Deal D = Board.deal;
        DeckPile HP = Board.ruleSet;
        int hy = 0;
        int hz = 0;

        if (!Board.isDealing || D.Cards.Length <= 0)
            return false;

        if (Board.ruleSet.State.NumCards < D.Cards.Length)
            return false;


        Cards.Rank hX = GetRank(HP.GetCardAt(HP.State.NumCards - 1), Board.vars.AcesHigh);

        for (i = 0; i < D.Cards.Length; i++)
        {
            Cards.Rank hf = GetRank(HP.GetCardAt(HP.State.NumCards - 1 - i), Board.vars.AcesHigh);

            // Card 0 is always sent to a tableau, even though it sets hX.
            if (i != 0 && hf == hX)
            {
                D.Place[i] = FoundationBase + hz;
                D.Cards.GetCard(i).FaceUp = true;
                hz++;
                continue;
            }

            D.Place[i] = 200 + hy;
            D.Cards.GetCard(i).FaceUp = true;
            hy++;

            // Only the tableau counter wraps. hz grows by one per matching card.
            if (hy >= Board.tableaus.GetCount())
                hy = 0;
        }

        return true;
    }

    /// <summary>
    /// Tries clicks among the codes starting at 100, then foundations, then tableaus, in that
    /// order.
    /// </summary>
    public Boolean TryMoveStock(SByte ph, Boolean check, SByte button)
    {
        if (TryHandleClick(ph, check, button, (short)100)) return true;
        if (TryHandleClick(ph, check, button, (short)FoundationBase)) return true;
        if (TryHandleClick(ph, check, button, (short)200)) return true;

        return false;
    }

    /// <summary>
    /// Places CellCount three-card fans at fixed grid offsets from movX and movY, centres them, and
    /// puts the single foundation's deck below it. Both arrays hold 17 entries, so CellCount must
    /// not exceed 17.
    /// </summary>
    public void DealPyramidLayout()
    {
        int w;
        ref SelectionRule FortyThievesR = ref Board.vars.SelPickupRule;
        ref SelectionRule FortyThievesR1 = ref Board.vars.SelDropRule;

        float[] movX = new float[] {-1.5f, -0.5f, 0.5f, 1.5f, -2, -1, 1, 2, -2, -1, 1, 2, -2, -1, 0, 1, 2};
        float[] movY = new float[] {-2, -2, -2, -2, -1, -1, -1, -1, 0, 0, 0, 0, 1, 1, 1, 1, 1 };

        SetCardScale(GetCardScaleOrDefault(), GetCardScaleValue());

        ClearDealHooks();

        SetUpDeck((short)52, (short)52, DealType.AllCardsFaceUp, 1.5f);
        Board.vars.RankWrapped = true;
        Board.vars.RemoveDeckAfterDeal = true;

        FortyThievesR.FanRule = 8;
        FortyThievesR1.FoundationRule = 7;

        SetDealSetupCallback(new MoveCallback(DealAcesReserve));
        SetDropCallback(new DropCallback(TryPyramidMove));
        SetAutoPlayCallback(new MoveCallback(TryAutoplay));

        LayoutFoundations((short)1, (short)52, 0f, 0f, 0f, 0f, (SByte)1, (SByte)1, Cards.Rank.AceLow);

        Board.fans.SetCount(CellCount);

        for (w = 0; w < CellCount; w++)
        {
            CardGroup cg = Board.fans.GetGroup(w);

            // X comes from the movX column step times the card width. Y is negated, so a larger
            // movY entry places the fan lower.
            cg.State.Pos.X = movX[w] * layout.CardWidth * GetXValue(0);
            cg.State.Pos.Y = -movY[w] * GetScaledY(0);
            cg.State.Pos.Z = DepthZ;

            // The first four fans, the top row, are spread 1.2 times wider. Fans from ColumnCount2
            // onward are pulled in to 0.9 times.
            if (w < 4)
                cg.State.Pos.X *= 1.2f;

            if (w >= ColumnCount2)
                cg.State.Pos.X *= 0.9f;

            cg.FillGroupChecked(gameHost.GetCards(), "Fan " + w.ToString(), 3, 0, (SByte)1, (SByte)1, cg.State.Pos.X, cg.State.Pos.Y, cg.State.Pos.Z, (SByte)1,
                CardGroup.AlignType.HorzSpreadFan1, 0, 0.0f, FanOffset2, 0.0f, FanOffset2, (SByte)0, 300 + w, 0);

            cg.State.RenderSpaceIfEmpty = false;

            ArrangeGroupFan(cg);
        }

        Board.vars.DontSelectFanAreas = true;

        List<CardGroup> ls = new List<CardGroup>();

        for (w = 0; w < Board.fans.GetCount(); w++)
            ls.Add(Board.fans.GetGroup(w));

        CenterGroups(ls, false, true, true);

        LayoutDeck(Board.foundations.GetGroup(0).State.Pos.X, Board.foundations.GetGroup(0).State.Pos.Y - layout.CardHeight * 1.1f, (SByte)2, false);


        Board.vars.QuickMoveCheckType = 1;




        ShowPileSpaces();
    }

    /// <summary>
    /// The ace of spades goes to the foundation. Every other card fills the fans three at a time,
    /// with hz counting within a fan and hy selecting it. For example, the first three non-ace
    /// cards go to code 300 and the next three to 301. The ace is not counted toward any fan.
    /// </summary>
    public Boolean DealAcesReserve(int moP, int Ma, SByte button)
    {
        int i;
        Deal D = Board.deal;
        DeckPile HP = Board.ruleSet;
        int hy = 0;
        int hz = 0;

        if (!Board.isDealing || D.Cards.Length <= 0)
            return false;

        if (Board.ruleSet.State.NumCards < D.Cards.Length)
            return false;


        for (i = 0; i < D.Cards.Length; i++)
        {
            Cards.Suit xxx;
            Cards.Rank yyy;

            GetCardFace(HP.GetCardAt(HP.State.NumCards - 1 - i), Board.vars.AcesHigh, out xxx, out yyy);

            if (xxx == Cards.Suit.Spades && yyy == Cards.Rank.AceLow)
            {
                D.Place[i] = FoundationBase;
                D.Cards.GetCard(i).FaceUp = true;
                continue;
            }

            D.Place[i] = 300 + hy;
            D.Cards.GetCard(i).FaceUp = true;
            hz++;
            if (hz == 3)
            {
                hy++;
                hz = 0;
            }
        }

        return true;
    }

    /// <summary>
    /// Tries a drop onto the foundations first, so a card in hand goes there before any new pickup
    /// from a fan is tried.
    /// </summary>
    public Boolean TryPyramidMove(SByte moP, Boolean Wi, SByte In)
    {
        if (this.DropSelection((int)moP, Wi, In, FoundationBase, false) > 0)
            return true;

        if (this.TryPickUpSelection(moP, Wi, In, (short)300)) return true;

        return false;
    }

    /// <summary>
    /// Lays out tableaus in one of two sizes, chosen by comparing variant with BaseDealCount. The
    /// matching case uses KingRank tableaus with space rule CellCount and space rank KingRank. Any
    /// other value uses FoundationBase tableaus with space rule 0. TryMoveSingle handles clicks and
    /// IsGameWon checks for the win.
    /// </summary>
    public void DealTwoDecksLayout()
    {
        ref SelectionRule CalculationR = ref Board.vars.SelPickupRule;
        ref SelectionRule CalculationR1 = ref Board.vars.SelDropRule;

        SetCardScale(GetCardScaleOrDefault(), GetCardScaleValue());

        ClearDealHooks();

        SetUpDeck((short)52, (short)52, DealType.AllCardsFaceUp, 1.5f);
        SetDealSetupCallback(new MoveCallback(DealTableauForward));
        SetDropCallback(new DropCallback(TryMoveSingle));
        SetAutoPlayCallback(new MoveCallback(IsGameWon));
        CalculationR.TableauRule = 9;
        CalculationR1.TableauRule = 9;

        if (variant == BaseDealCount)
        {
            CalculationR1.TableauSpaceRule = CellCount;
            Board.vars.TableauSpaceRank = KingRank;
            LayoutTableaus((short)KingRank, 0.0f, Geometry.PileRowY, layout.CardWidth * 0.015f, true, default(Nullable<short>));
        }
        else
        {
            CalculationR1.TableauSpaceRule = 0;
            LayoutTableaus((short)FoundationBase, 0.0f, Geometry.PileRowY, layout.CardWidth * 0.1f, true, default(Nullable<short>));
        }


        Board.vars.TableauShowSpaces = true;
        LayoutDeck(0.0f, -layout.CardHeight * 1.8f, (SByte)2, false);

        Board.vars.RemoveDeckAfterDeal = true;


        ShowPileSpaces();
    }

    public Boolean TryMoveSingle(SByte ph, Boolean check, SByte button)
    {
        if (TryHandleClick(ph, check, button, (short)200)) return true;

        return false;
    }

    /// <summary>
    /// Treats the game as won when every tableau is either empty or holds exactly KingRank cards. A
    /// board whose tableaus are all empty also passes. On success it locks the board.
    /// </summary>
    public Boolean IsGameWon(int a, int dP, SByte button)
    {
        int j;
        Boolean won = true;

        for (j = 0; j < Board.tableaus.GetCount(); j++)
        {
            CardGroup Fan = Board.tableaus.GetGroup(j);

            if (Fan.State.NumCards != KingRank && Fan.State.NumCards > 0)
            {
                won = false;
            }

            // Setting j to the count ends the loop at the first failing pile.
            if (!won)
                j = Board.tableaus.GetCount();
        }

        if (won)
        {
            LockBoard();
            return true;
        }

        return false;
    }
    }
}
