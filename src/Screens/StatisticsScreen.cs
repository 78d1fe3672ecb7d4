/*
 * Shows the won and lost statistics for the current game variant in two ways: as a pie chart over
 * a chosen period, and as a history graph of either the daily win percentage or the average time
 * per game. ApplyData builds the whole screen. It flushes the stats converter, loads the number of
 * stored days into dayCount, wires the two period selectors and draws both charts. The selector
 * choices and the graph type are kept in the game's Menus options, and UpdatePieChart and
 * UpdateGraph read them on every redraw. The reset dialogs compact or delete the stats file and
 * then run ApplyData again.
 */
using App;
using Hud;
using Core;
using DeckGenerator;
using Engine;
using Solitaire.Core;

namespace Screens
{
public class StatisticsScreen : DeckGenerator.StatisticsScreen
{
    /// <summary>
    /// Used as the 30-day choice in both selectors. It is also the largest number of points plotted
    /// when the graph range is longer than that, and it sizes the bucket arrays in UpdateGraph.
    /// </summary>
    private const int PeriodDays = 30;
    private readonly ColourRGBA wonColour;
    private readonly ColourRGBA lostColour;
    private readonly ColourRGBA pieOutlineColour;
    private readonly ColourRGBA emptyPieOutlineColour;
    private readonly ColourRGBA emptyPieColour;
    /// <summary>
    /// Line width passed to AddSeries for both the percentage graph and the times graph.
    /// </summary>
    private readonly float seriesWidth;
    private readonly ColourRGBA percentFillColour;
    private readonly ColourRGBA percentLineColour;
    private readonly ColourRGBA timesFillColour;
    private readonly ColourRGBA timesLineColour;
    private readonly ColourRGBA graphPrimaryColour;
    private readonly ColourRGBA graphSecondaryColour;
    private readonly ColourRGBA graphGridColour;
    private GameSession2 game;
    /// <summary>
    /// Fetched once in the constructor; its variant selects which records every stats query
    /// returns.
    /// </summary>
    private GenClass rules;
    /// <summary>
    /// Number of days of stored stats, set by ApplyData from LoadDayStats. It caps every graph
    /// range, and a value below 1 puts the graph into its no-data state.
    /// </summary>
    private int dayCount;

    /// <summary>
    /// A null game only triggers a logged assertion, and GetGameRules is called on it straight
    /// afterwards, so callers must pass a real session.
    /// </summary>
    public StatisticsScreen(GameSession2 game, ScreenHost host) : base(host)
    {
        wonColour = new ColourRGBA(Colour.GreenA1, 1.0f);
        lostColour = new ColourRGBA(Colour.WineA1, 1.0f);
        pieOutlineColour = new ColourRGBA(Colour.BlueD3, 1.0f);
        emptyPieOutlineColour = new ColourRGBA(Colour.BlueD4, 1.0f);
        emptyPieColour = new ColourRGBA(Colour.BlueD3, 1.0f);
        seriesWidth = 1F;
        percentFillColour = new ColourRGBA(Colour.AstronautBlue.Desaturate(0.4F).Darken(0.2F), 1.0f);
        percentLineColour = new ColourRGBA(Colour.AstronautBlue.Desaturate(0.4F).Lighten(0.1F), 1.0f);
        timesFillColour = new ColourRGBA(Colour.Pelorous.Desaturate(0.4F).Lighten(0.1F), 1.0f);
        timesLineColour = new ColourRGBA(Colour.Pelorous.Desaturate(0.4F).Lighten(0.4F), 1.0f);
        graphPrimaryColour = new ColourRGBA(Colour.White4, 1.0f);
        graphSecondaryColour = new ColourRGBA(Colour.White4, 1.0f);
        graphGridColour = new ColourRGBA(Colour.White3, 1.0f);
        this.game = game;
        Log2.Assert(this.game != null, "No game.");
        rules = this.game.GetGameRules();
        Log2.Assert(rules != null, "No gen.");
        dayCount = 0;
    }

    public override void Update()
    {
    }

    public override void HandleEvent(ScreenView view)
    {
    }

    /// <summary>
    /// Rebuilds every part of the screen, and is rerun after a reset. Without GraphBackground it
    /// reports an internal error and draws nothing. Flush comes before LoadDayStats, and dayCount
    /// must be set before UpdateGraph runs because it bounds the plotted range.
    /// </summary>
    public override void ApplyData(object data = null)
    {
        if (GraphBackground == null) {
            Log2.ReportInternalError(null);
            return;
        }

        if (BackgroundPanel != null) {
            BackgroundPanel.Hide();
        }

        GraphControl.GraphOptions options;
        // On phones and tablets the localized title, which includes the current game name, is
        // shown and also set as the window's icon name. On other platforms the title label is
        // hidden.
        if (PlatformDetector.IsPhoneOrTablet()) {
            DoneButton.AttachToParent();
            string title = LanguageManager.FormatToken("Stats_GamesStatistics", game.GetGameRules().GetCurrentGameName());
            TitleLabel.SetTextNoLookup(title);
            TitleLabel.GetWindow().SetIconName(title);

            if (TitleLabel.GetWindow().GetExtraButton() != null) {
                TitleLabel.GetWindow().SetScaleLevel(2);
                TitleLabel.GetWindow().GetExtraButton().SetTintAlpha2(0.75F);
            }
        }
        else {
            if (TitleLabel != null) {
                TitleLabel.Hide();
            }
        }

        // On desktop the graph is faded, scaled to half size and inset inside GraphBackground's
        // bounds by the four given margins.
        if (PlatformDetector.IsDesktopOrUnset()) {
            GraphWidget.SetTintAlpha(0.7F);
            GraphWidget.SetUniformScale(0.5F);

            Dimension bounds = GraphBackground.GetBounds();
            GraphControl graph = GraphWidget;
            Dimension inset = DimensionExtensions.Inset(bounds, 40.0F, 10.0F, 40.0F, 5.0F);
            graph.SetBounds(inset);
        }

        game.GetStatsConverter().Flush();
        dayCount = game.GetStatsConverter().LoadDayStats();

        // The five entries map, in UpdatePieChart, to period arguments of -1, 0, 7, PeriodDays and
        // 365. OnPieSetChanged writes the chosen index back to ScPieSet.
        PieSetBox.SetCycling(true);
        PieSetBox.SetLocalizedItems(5, "Stats_Times1List");
        PieSetBox.SetValueWithCallback<sbyte>(game.GetOptions(false).Menus.ScPieSet, new Control.IndexChangedCallback(OnPieSetChanged), false);

        UpdatePieChart();

        // The four entries map, in UpdateGraph, to all stored days, 7, PeriodDays and 365 days.
        // OnGraphSetChanged stores the index in ScGraphSet.
        GraphSetBox.SetCycling(true);
        GraphSetBox.SetLocalizedItems(4, "Stats_Times2List");
        GraphSetBox.SetValueWithCallback<sbyte>(game.GetOptions(false).Menus.ScGraphSet, new Control.IndexChangedCallback(OnGraphSetChanged), false);

        options = new GraphControl.GraphOptions {
            Kind = GraphControl.ChartKind.Combined,
            showBody = true,
            tickStyle = GraphControl.TickStyle.OuterTicks,
            showGrid = false,
            barPadding = 0F,
            vertPadding = 1F,
            labelPadding = 1F,
            markPadding = 1F,
            outlineWidth = 0F
        };

        // Phones and tablets draw the graph with no ticks; other platforms keep the outer ticks.
        if (PlatformDetector.IsPhoneOrTablet()) {
            options.tickStyle = GraphControl.TickStyle.NoTicks;
        }

        GraphWidget.SetGraphOptions(options);

        GraphWidget.SetColourScheme(new GraphControl.ColourScheme() {
            primaryColour = graphPrimaryColour,
            secondaryColour = graphSecondaryColour,
            gridColour = graphGridColour
        });
        
        // A graph type of 0 selects win percentage, and any other value selects times. Both calls
        // also write 0 or 1 back to ScGraphType before drawing.
        if (game.GetOptions(false).Menus.ScGraphType == 0) {
            ShowWinPercentGraph();
        } else {
            ShowTimesGraph();
        }

        game.GetScreens(false).Start().InitializeMainMenu();
    }

    /// <summary>
    /// Moves the block of controls starting at WonLostLabel so that the label's top sits gap below
    /// the anchor's top. For example, with the label top at 200, the anchor top at 50 and a gap of
    /// 10, shift is 140 and each control in the block moves up by 140. Afterwards the graph
    /// selector's bottom is placed gap above the anchor's bottom.
    /// </summary>
    internal void ShiftGraphLayout(Control anchor, float gap)
    {
        float shift = WonLostLabel.GetTop() - (anchor.GetTop() + gap);


        // Walks the linked controls from WonLostLabel through GraphTimesButton. The walk stops at
        // the control after GraphTimesButton, or at the end of the chain.
        for (Control control = WonLostLabel; control != null && control != GraphTimesButton.GetNextItemLink(); control = control.GetNextItemLink()) {
            control.SetTop(control.GetTop() - shift);
        }

        // These offsets are measured before GraphSetBox moves, so the background and graph keep
        // the same spacing relative to it after it is repositioned.
        float setBoxOffset = GraphSetBox.GetTop() - GraphBackground.GetBottom();
        float heightDifference = GraphBackground.GetBottom() - GraphWidget.GetBottom();
        float topOffset = GraphWidget.GetTop() - GraphBackground.GetTop();

        GraphSetBox.MoveToBottom(anchor.GetBottom() - gap);

        GraphBackground.SetHeightValue2(GraphSetBox.GetTop() - setBoxOffset);
        GraphWidget.SetTop(GraphBackground.GetTop() + topOffset);
        GraphWidget.SetHeightValue2(GraphBackground.GetBottom() - heightDifference);
    }

    /// <summary>
    /// Returns true when the control was handled. The order of the checks matters: ResetButton and,
    /// on phones and tablets, the parent's secondary action open the reset dialog, while the
    /// parent's primary action closes the screen. A null control reports an internal error and
    /// returns false.
    /// </summary>
    public override bool Dispatch(Control control, Control.ControlEvent controlEvent)
    {
        if (control == null) {
            Log2.ReportInternalError(null);
            return false;
        }

        if (control == PieSetBox) {
            OnPieSetSelected();
        } else if (control == GraphSetBox) {
            OnGraphSetSelected();
        } else if (control == ResetButton) {
            ShowResetDialog();
        } else if (PlatformDetector.IsPhoneOrTablet() && control.IsParentsSecondary()) {
            ShowResetDialog();
        } else if (control == GraphPercentButton) {
            ShowWinPercentGraph();
        } else if (control == GraphTimesButton) {
            ShowTimesGraph();
        } else if (PlatformDetector.IsPhoneOrTablet() && control.IsParentsPrimary()) {
            CloseDialog();
        } else {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Reads the won and played totals for the period stored in ScPieSet and hands them to
    /// UpdatePieSlice.
    /// </summary>
    public void UpdatePieChart()
    {
        int played = 0;
        int won = 0;

        // Makes visible every linked control from WonLostPieChart through TotalCount, and hides
        // the no-data label.
        Control control = WonLostPieChart;

        while (control != TotalCount.GetNextItemLink()) {
            control.Show();
            control = control.GetNextItemLink();
        }

        PieNoDataLabel.Hide();

        // ScPieSet index 0 passes -1, index 1 passes 0, index 2 passes 7 and index 3 passes
        // PeriodDays. Any other index passes 365.
        if (game.GetOptions(false).Menus.ScPieSet == 0) {
            game.GetStatsConverter().GetPlayTotals(rules.variant, -1, out played, out won);
        } else if (game.GetOptions(false).Menus.ScPieSet == 1) {
            game.GetStatsConverter().GetPlayTotals(rules.variant, 0, out played, out won);
        } else if (game.GetOptions(false).Menus.ScPieSet == 2) {
            game.GetStatsConverter().GetPlayTotals(rules.variant, 7, out played, out won);
        } else if (game.GetOptions(false).Menus.ScPieSet == 3) {
            game.GetStatsConverter().GetPlayTotals(rules.variant, PeriodDays, out played, out won);
        } else {
            game.GetStatsConverter().GetPlayTotals(rules.variant, 365, out played, out won);
        }

        UpdatePieSlice(WonLostPieChart,
                PieBackground,
                WonCount,
                WonPercent,
                LostCount,
                LostPercent,
                TotalCount,
                played,
                won);
    }

    /// <summary>
    /// In portrait on phones and tablets, the pie's height is set to the background height minus
    /// 10, times the viewport's Y point scale. With no games played, the pie gets fixed limits of
    /// 0.5 and 1 and the empty colours. Otherwise its limits are won against played, coloured won
    /// and lost.
    /// </summary>
    public void UpdatePieSlice(Control pieChart, Control pieBackground, Control wonCount, Control wonPercent, Control lostCount, Control lostPercent, Control totalCount, int played, int won)
    {
        if (PlatformDetector.IsPhoneOrTablet() && CurrentLayout.IsPortraitNow()) {
            float size = pieBackground.GetHeight() - 10.0F;
            size *= CurrentLayout.ViewportManager.pointScaleY;
            pieChart.SetHeight2(size);
        }

        if (played <= 0) {
            pieChart.SetTintAlpha2(1.0F);
            pieChart.SetStyleLimits(0.5F, 1F);

            pieChart.SetStyleColours(emptyPieColour,
                emptyPieColour,
                emptyPieOutlineColour);
        } else {
            pieChart.SetTintAlpha2(0.7F);
            pieChart.ResetStyle();
            pieChart.SetStyleLimits((float) won, (float) played);

            pieChart.SetStyleColours(wonColour,
                lostColour,
                pieOutlineColour);
        }

        wonCount.SetTextNoLookup(won.ToString());
        // The lost count is derived as played minus won. For example, 7 won of 10 played shows 3
        // lost.
        lostCount.SetTextNoLookup((played - won).ToString());
        totalCount.SetTextNoLookup(played.ToString());

        // Percentages are written only when played is above zero, which avoids dividing by zero;
        // otherwise both are blank. For 7 won of 10, the labels read (70%) and (30%), each rounded
        // on its own.
        if (played > 0) {
            wonPercent.SetTextNoLookup("(" + MathUtil.Round((float) won * 100.0F / played).ToString() + "%)");
            lostPercent.SetTextNoLookup("(" + MathUtil.Round((float) (played - won) * 100.0F / played).ToString() + "%)");
        } else {
            wonPercent.SetTextNoLookup("");
            lostPercent.SetTextNoLookup("");
        }
    }

    /// <summary>
    /// Plots a single series over the range chosen by ScGraphSet. The X axis runs from the oldest
    /// day on the left to day index 0 on the right. For ranges up to PeriodDays there is one point
    /// per day; longer ranges are averaged into at most PeriodDays buckets. Afterwards it sets the
    /// axis labels: the maximum value, a zero, and the start and end dates.
    /// </summary>
    public void UpdateGraph()
    {
        string maxLabel = "100%";
        sbyte graphType = game.GetOptions(false).Menus.ScGraphType;

        if (graphType > 0) {
            maxLabel = "0:00:00";
        }

        // With no stored days the graph is cleared and the period selector is disabled.
        if (dayCount < 1) {
            ClearGraph();
            GraphSetBox.Disable();
            return;
        }

        CalendarDate today = CalendarDate.Today();
        string todayLabel = today.Day.ToString() + " " + LanguageManager.FetchSubText("Misc_MonthsShortList", (int) today.Month);
        string todayLabelWithYear = today.Day.ToString() + " " + LanguageManager.FetchSubText("Misc_MonthsShortList", (int) today.Month) + " " + today.Year.ToString();
        string todayLabelShortYear = today.Day.ToString() + " " + LanguageManager.FetchSubText("Misc_MonthsShortList", (int) today.Month) + " '" + CalendarDate.GetYearInCentury(today.Year).ToString();
        ((Control) GraphWidget).Show();
        GraphNoDataLabel.Hide();

        int days = 0;

        // An index outside 0 to 3 returns here, before the series is cleared or rescaled.
        if (game.GetOptions(false).Menus.ScGraphSet == 0) {
            days = dayCount;
        } else if (game.GetOptions(false).Menus.ScGraphSet == 1) {
            days = 7;
        } else if (game.GetOptions(false).Menus.ScGraphSet == 2) {
            days = PeriodDays;
        } else if (game.GetOptions(false).Menus.ScGraphSet == 3) {
            days = 365;
        } else {
            return;
        }

        // The range never goes past the stored data. For example, 12 stored days with the 30-day
        // choice plots 12 days.
        if (days > dayCount) {
            days = dayCount;
        }

        if (days < 1) {
            ClearGraph();
            return;
        }

        GraphWidget.ClearSeries();

        if (graphType > 0) {
            GraphWidget.AddSeries(seriesWidth,
                timesFillColour,
                timesLineColour);
        } else {
            GraphWidget.AddSeries(seriesWidth,
                percentFillColour,
                percentLineColour);
        }
        
        GraphWidget.BeginHorzMarkValues();

        float maxPercent = 100.0F;
        int maxTime = 0;

        // Daily mode plots days + 1 points. Day index days - day makes x = 0 the oldest day and x
        // = days day index 0.
        if (days <= PeriodDays) {
            if (graphType > 0) {
                // The first pass only finds the largest average time, which sets the vertical
                // scale.
                for (int day = 0; day <= days; day++) {
                    int games;
                    int time = GetAverageTime(days - day, out games);

                    if (time > maxTime) {
                        maxTime = time;
                    }
                }

                // If no day has any time, the scale falls back to 3600.
                if (maxTime == 0) {
                    maxTime = 3600;
                }

                GraphWidget.SetScale(decimal.Zero, (decimal) days,
                    days + 1,
                    decimal.Zero, (decimal) maxTime,
                    true);

                // The carried value is seeded from the oldest stored day, dayCount, and clamped to
                // maxTime. It is plotted for any leading days that have no games.
                int lastGames;
                int lastTime = GetAverageTime(dayCount, out lastGames);

                if (lastTime > maxTime) {
                    lastTime = maxTime;
                }

                if (lastGames <= 0) {
                    Log2.Error("File Error");
                }

                // Every x gets a mark. A day without games repeats the last plotted time, so the
                // line has no gaps.
                for (int day = 0; day <= days; day++) {
                    int games;
                    int time = GetAverageTime(days - day, out games);

                    if (games > 0) {
                        GraphWidget.SetMarkValue(0,
                            day,
                            (decimal) time,
                            null);
                        lastTime = time;
                    }

                    GraphWidget.SetMarkValue(0,
                        day,
                        (decimal) lastTime,
                        null);
                }
            } else {
                // maxPercent starts at 100, so the scale only grows when a day's rate exceeds 100.
                for (int day = 0; day <= days; day++) {
                    int games;
                    float percent = GetWinRate(days - day, out games);

                    if (percent > maxPercent) {
                        maxPercent = percent;
                    }
                }

                if (maxPercent == 0.0F) {
                    maxPercent = 100.0F;
                }

                GraphWidget.SetScale(decimal.Zero, (decimal) days,
                    days + 1,
                    decimal.Zero, (decimal) maxPercent,
                    true);

                // Seeds the carried percentage from the oldest stored day, as in the times branch.
                int lastGames;
                float lastPercent = GetWinRate(dayCount, out lastGames);

                if (lastGames <= 0) {
                    Log2.Error("File Error");
                }

                // Days with games plot their own rate and update the carried value; days without
                // games repeat the carried value.
                for (int day = 0; day <= days; day++) {
                    int games;
                    float percent = GetWinRate(days - day, out games);

                    if (games > 0) {
                        GraphWidget.SetMarkValue(0,
                            day,
                            (decimal) percent,
                            null);
                        lastPercent = percent;
                    } else if (lastPercent >= 0) {
                        GraphWidget.SetMarkValue(0,
                            day,
                            (decimal) lastPercent,
                            null);
                    } else {
                        GraphWidget.SetMarkValue(0,
                            day,
                            decimal.Zero,
                            null);
                        lastPercent = 0;
                    }
                }
            }
        } else {
            // Bucket mode splits the range into about 30 equal spans. For 365 days, step is about
            // 12.17: the first bucket covers days 0 to 12, and the next starts at 13 and ends at
            // Round(24.33), which is 24.
            float step = (float) days / 30F;

            int lastDay = -1;
            int pointCount = 0;

            float[] percents = new float[PeriodDays];
            int[] times = new int[PeriodDays];

            int totalGames;
            float lastPercent = GetWinRate(dayCount, out totalGames);
            int lastTime = GetAverageTime(dayCount, out totalGames);

            if (totalGames <= 0) {
                Log2.Error("File Error");
            }

            for (float position = 0.0F; position <= days; position += step) {
                // Each bucket starts right after the previous bucket's last day, so no day is
                // counted twice.
                int firstDay = lastDay + 1;
                int endDay = MathUtil.Round(position + step);

                // Buckets whose first day lies beyond the range are skipped. An end day past the
                // range is clamped to days.
                if (firstDay <= days) {
                    if (endDay > days) {
                        endDay = days;
                    }

                    if (graphType > 0) {
                        int timeSum = 0;
                        int samples = 0;

                        for (int day = firstDay; day <= endDay; day++) {
                            int time = GetAverageTime(days - day, out int games);

                            if (games > 0) {
                                timeSum += time;
                                samples++;
                            }
                        }

                        // Only days that had games are averaged. With one sample the sum is
                        // already the value. With none, the carried value is used instead.
                        if (samples > 1) {
                            timeSum /= samples;
                        }

                        // Writes go only into the PeriodDays array slots. Extra buckets still
                        // increase pointCount, which is capped afterwards.
                        if (pointCount < PeriodDays) {
                            if (samples > 0) {
                                times[pointCount] = timeSum;
                                lastTime = timeSum;
                            }

                            times[pointCount] = lastTime;

                            if (times[pointCount] > maxTime) {
                                maxTime = times[pointCount];
                            }
                        }
                    } else {
                        float percentSum = 0.0F;
                        int samples = 0;

                        for (int day = firstDay; day <= endDay; day++) {
                            float percent = GetWinRate(days - day, out int games);

                            if (games > 0) {
                                percentSum += percent;
                                samples++;
                            }
                        }

                        if (samples > 1) {
                            percentSum /= samples;
                        }

                        if (pointCount < PeriodDays) {
                            if (samples > 0) {
                                percents[pointCount] = percentSum;
                                lastPercent = percentSum;
                            } else if (lastPercent >= 0) {
                                percents[pointCount] = lastPercent;
                            } else {
                                percents[pointCount] = 0;
                                lastPercent = 0;
                            }

                            if (percents[pointCount] > maxPercent) {
                                maxPercent = percents[pointCount];
                            }
                        }
                    }

                    pointCount++;
                }

                lastDay = endDay;
            }

            if (pointCount > PeriodDays) {
                pointCount = PeriodDays;
            }

            if (graphType > 0) {
                if (maxTime == 0) {
                    maxTime = 3600;
                }

                // The X axis spans bucket indices 0 to pointCount - 1, one mark per stored bucket.
                GraphWidget.SetScale(decimal.Zero, (decimal) (pointCount - 1),
                    pointCount,
                    decimal.Zero, (decimal) maxTime,
                    true);

                for (int point = 0; point < pointCount; point++) {
                    GraphWidget.SetMarkValue(0,
                        point,
                        (decimal) times[point],
                        null);
                }
            } else {
                if (maxPercent == 0.0F) {
                    maxPercent = 100.0F;
                }

                GraphWidget.SetScale(decimal.Zero, (decimal) (pointCount - 1),
                    pointCount,
                    decimal.Zero, (decimal) maxPercent,
                    true);

                for (int point = 0; point < pointCount; point++) {
                    GraphWidget.SetMarkValue(0,
                        point,
                        (decimal) percents[point],
                        null);
                }
            }
        }

        GraphWidget.EndHorzMarkValues(true);

        // The top label is the formatted maxTime, passed to FormatTime times ten, or the rounded
        // maximum percentage followed by a percent sign.
        if (graphType > 0) {
            maxLabel = game.GetTimeTracker().FormatTime(maxTime * 10, false).GetKey();
        } else {
            int roundedPercent = MathUtil.Round(maxPercent);
            maxLabel = roundedPercent + "%";
        }

        CalendarDate now = CalendarDate.Today();

        // The start label is the date the plotted range began, days before today. When it falls in
        // the same year as today, no year is shown on either end.
        CalendarDate startDate = now.AddDays(-days);
        string startLabel;

        if (startDate.Year == today.Year) {
            startLabel = startDate.Day + " " + LanguageManager.FetchSubText("Misc_MonthsShortList", (int) startDate.Month);

            if (graphType > 0) {
                GraphWidget.SetLabelText(maxLabel, "0:00", startLabel, todayLabel);
            } else {
                GraphWidget.SetLabelText(maxLabel, "0%", startLabel, todayLabel);
            }
        } else {
            string startLabelWithYear = startDate.Day.ToString() + " " + LanguageManager.FetchSubText("Misc_MonthsShortList", (int) startDate.Month);
            string endLabel;

            // Within the same century both ends get an apostrophe and the short year; otherwise
            // both ends show the full year.
            if (CalendarDate.GetCentury(startDate.Year) == CalendarDate.GetCentury(today.Year)) {
                startLabelWithYear += " '" + CalendarDate.GetYearInCentury(startDate.Year).ToString();
                endLabel = todayLabelShortYear;
            } else {
                startLabelWithYear += " " + startDate.Year.ToString();
                endLabel = todayLabelWithYear;
            }

            if (graphType > 0) {
                GraphWidget.SetLabelText(maxLabel, "0:00", startLabelWithYear, endLabel);
            } else {
                GraphWidget.SetLabelText(maxLabel, "0%", startLabelWithYear, endLabel);
            }
        }
    }

    /// <summary>
    /// Returns the percentage of games won on the given day index, with that day's game count in
    /// games. For example, 3 won of 4 gives 75. A day with no games returns 0.
    /// </summary>
    public float GetWinRate(int day, out int games)
    {
        game.GetStatsConverter().GetDayStats(rules.variant, day, out games, out int won, out int totalTime);

        if (games <= 0) {
            return 0.0F;
        }

        return (float) won * 100.0F / games;
    }

    /// <summary>
    /// Returns the day's total time divided by its game count, using integer division. For example,
    /// 1000 over 3 gives 333. A day with no games returns 0.
    /// </summary>
    public int GetAverageTime(int day, out int games)
    {
        game.GetStatsConverter().GetDayStats(rules.variant, day, out games, out int won, out int totalTime);

        if (games <= 0) {
            return 0;
        }

        return totalTime / games;
    }

    /// <summary>
    /// Empties the graph and resets it to a minimal 0 to 1 scale with 2 points and blank labels. It
    /// then hides the graph and shows the no-data label.
    /// </summary>
    public void ClearGraph()
    {
        GraphWidget.ClearSeries();

        GraphWidget.SetLabelText(null, null, null, null);
        GraphWidget.SetScale(decimal.Zero,
            decimal.One, 2,
            decimal.Zero,
            decimal.One,
            true);

        GraphWidget.Hide();
        GraphNoDataLabel.Show();
    }

    public void OnPieSetSelected()
    {
        UpdatePieChart();
    }

    public void OnGraphSetSelected()
    {
        UpdateGraph();
    }

    /// <summary>
    /// The graph type must be stored before UpdateGraph runs, because UpdateGraph reads it from the
    /// options.
    /// </summary>
    public void ShowWinPercentGraph()
    {
        game.GetOptions(false).Menus.ScGraphType = 0;
        WonLostHistoryLabel.SetTextKey("Stats_PercGamesWonHistory");
        UpdateGraph();
    }

    public void ShowTimesGraph()
    {
        game.GetOptions(false).Menus.ScGraphType = 1;
        WonLostHistoryLabel.SetTextKey("Stats_GamesWonTimesHistory");
        UpdateGraph();
    }

    /// <summary>
    /// Offers two reset choices in a popup shown with doubled scale; the scale is restored as soon
    /// as the popup is requested. The answer arrives later in OnResetConfirmed.
    /// </summary>
    public void ShowResetDialog()
    {
        Screen.DoubleScale();
        Screen.SetButtonCaptions(LanguageManager.FetchText("Stats_ThisGame")?.GetKey(), LanguageManager.FetchText("Stats_AllGames")?.GetKey(), null);
        Screen.ShowChoice(LanguageManager.FetchText("Stats_ResetStatistics")?.GetKey(),
            LanguageManager.FetchText("Stats_ResetStatisticsQuestion")?.GetKey(),
            new MessageWindowManager.PopupCallback(OnResetConfirmed));

        Screen.ResetScale();
    }

    /// <summary>
    /// A Confirmed result compacts the stats file and rebuilds the screen. A No result asks a
    /// second question, and only its confirmation reaches DeleteStatsFile. Any other result does
    /// nothing.
    /// </summary>
    public void OnResetConfirmed(MessageWindowManager.PopupResult result)
    {
        if (result == MessageWindowManager.PopupResult.Confirmed)
        {
            game.GetStatsConverter().CompactStatsFile();
            ApplyData(null);
            return;
        }

        if (result == MessageWindowManager.PopupResult.No)
        {
            Screen.ShowQuestion(LanguageManager.FetchText("Stats_ResetAllStatistics")?.GetKey(),
                LanguageManager.FetchText("Stats_ResetAllStatisticsQuestion")?.GetKey(),
                new MessageWindowManager.PopupCallback(OnResetAllConfirmed));
        }
    }

    /// <summary>
    /// Any answer other than Confirmed leaves the stats file untouched.
    /// </summary>
    public void OnResetAllConfirmed(MessageWindowManager.PopupResult result)
    {
        if (result != MessageWindowManager.PopupResult.Confirmed) {
            return;
        }

        game.GetStatsConverter().DeleteStatsFile();
        ApplyData(null);
    }

    public void CloseDialog()
    {
        Screen.GoBack();
    }

    /// <summary>
    /// Stores the pie selector's choice, which UpdatePieChart reads on its next call.
    /// </summary>
    private void OnPieSetChanged(Control control)
    {
        game.GetOptions(false).Menus.ScPieSet = control.GetChoiceSByte();
    }

    private void OnGraphSetChanged(Control control)
    {
        game.GetOptions(false).Menus.ScGraphSet = control.GetChoiceSByte();
    }
}

}
