/*
 * Keeps a time series of DataPoint entries spaced one Step apart, for steps from 15 seconds to one
 * day. Each timestamp is rounded to the step and placed by its offset from the first point, and
 * the list grows forward when auto-extension is on. Refresh carries the previous Close over empty
 * interior points. It then fills each point's Metadata with a window average, the Close's
 * difference from it, a window standard deviation, and bands around a second window average.
 * AddValue clears gapsFilled, so Refresh must run again after new data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using App;

#pragma warning disable 1591
namespace Core
{
    public class TimeSeries
    {
        #region CTORs
        /// <summary>
        /// With both from and to, empty points are laid out at every step from the rounded from to
        /// the rounded to inclusive; if they round to 10:00 and 13:00 with a one-hour step, four
        /// points are made. Giving only one of the two logs an error and leaves the series empty
        /// and not extendable. Giving neither leaves it empty, and extendable when extendable is
        /// true.
        /// </summary>
        public TimeSeries(TimeSpan step, DateTime? from = null, DateTime? to = null, bool extendable = true)
        {
            Step = step;

            Points = new List<DataPoint>();

            if (from != null && to != null)
            {
                var first = RoundToStep(from.Value);
                var last = RoundToStep(to.Value);

                // An unsupported step makes rounding return null, so no points are created.
                if (first != null && last != null)
                {
                    for (DateTime date = first.Value; date <= last.Value; date += step)
                    {
                        Points.Add(new DataPoint(date));
                    }
                }

                autoExtend = extendable;
            }
            else if (from != null || to != null)
            {
                Log2.Error("If specifiying times, must specifiy both from and to times.");
            }
            else if (extendable)
            {
                autoExtend = true;
            }
        }
        #endregion

        #region Public Functions

        /// <summary>
        /// Copies point into the slot for its rounded time and returns whether that worked.
        /// </summary>
        public bool AddValue(DataPoint point)
        {
            var date = RoundToStep(point.Timestamp);
            if (date == null)
            {
                return false;
            }

            double offset;

            DataPoint target;

            // The first value added to an empty series becomes the anchor from which every later
            // offset is measured.
            if (Points.Count == 0)
            {
                Log2.Info("Creating first entry at " + date.Value);

                DataPoint first = new DataPoint(date.Value);
                first.CopyFrom(point, false);
                Points.Add(first);

                gapsFilled = false;

                return true;
            }

            // Offset counts steps from the first point: with a 15-minute step and a first point at
            // 10:00, a value rounded to 10:45 gives 2700 / 900 = 3.
            offset = (date.Value - Points.First().Timestamp).TotalSeconds / Step.TotalSeconds;

            // A fractional offset means the time is not on the same step grid as the first point,
            // so the value is rejected.
            if (offset != (int)offset)
            {
                Log2.Error("Timestep problem (" + offset + ").");

                return false;
            }

            // Values before the first point are always rejected, whether or not the series is
            // extendable.
            if (offset < 0)
            {
                if (!autoExtend)
                {
                    Log2.Error("Date " + date + " is before from date " + Points.First().Timestamp + ".");
                    return false;
                }

                Log2.Error("Date " + date + " is before from date " + Points.First().Timestamp + " (not supported yet).");
                return false;
            }

            if (offset >= Points.Count)
            {
                if (!autoExtend)
                {
                    Log2.Error("Date " + date + " is after end date " + Points.Last().Timestamp + ".");
                    return false;
                }

                // Empty points are appended one step at a time until the offset index exists: with
                // points at 10:00 and 10:15 and offset 3, 10:30 and 10:45 are added.
                var next = Points.Last().Timestamp;

                while (Points.Count <= offset)
                {
                    next += Step;

                    Log2.Info("Adding data at " + next);

                    DataPoint added = new DataPoint(next);
                    Points.Add(added);
                }
            }

            // The slot is found by timestamp rather than by offset, so a missing timestamp fails
            // instead of writing to the wrong point.
            target = Points.Where(p => p.Timestamp == date).FirstOrDefault();

            if (target == null)
            {
                Log2.Error("Data for date " + date + " not found.");

                return false;
            }

            target.CopyFrom(point, false);
            gapsFilled = false;

            return true;
        }

        /// <summary>
        /// Only these nine steps are supported. Any other step, or DateTime.MinValue, gives null,
        /// which makes the constructor create no points and AddValue reject the value.
        /// </summary>
        private DateTime? RoundToStep(DateTime date)
        {
            if (date == DateTime.MinValue)
            {
                Log2.ReportIncorrectParameters(null);

                return null;
            }

            if (Step == TimeSpan.FromSeconds(15))
            {
                return DateTimeExtensions.RoundToSecond(date, 15);
            }

            if (Step == TimeSpan.FromSeconds(30))
            {
                return DateTimeExtensions.RoundToSecond(date, 30);
            }

            if (Step == TimeSpan.FromMinutes(1))
            {
                return DateTimeExtensions.RoundToMinute(date, 1);
            }

            if (Step == TimeSpan.FromMinutes(15))
            {
                return DateTimeExtensions.RoundToMinute(date, 15);
            }

            if (Step == TimeSpan.FromMinutes(30))
            {
                return DateTimeExtensions.RoundToMinute(date, 30);
            }

            if (Step == TimeSpan.FromHours(1))
            {
                return DateTimeExtensions.RoundToHour(date, 1);
            }

            if (Step == TimeSpan.FromHours(2))
            {
                return DateTimeExtensions.RoundToHour(date, 2);
            }

            if (Step == TimeSpan.FromHours(4))
            {
                return DateTimeExtensions.RoundToHour(date, 4);
            }

            if (Step == TimeSpan.FromDays(1))
            {
                return DateTimeExtensions.RoundToDay(date, 1);
            }

            Log2.Error("Unsupported time step: " + Step);

            return null;
        }

        /// <summary>
        /// Removes empty points from the front first, then from the back, until both ends have data
        /// or the list is empty. Refresh runs only if something was removed and refresh is true,
        /// and the return value tells whether anything was removed.
        /// </summary>
        public bool RemoveEmptyEnds(bool refresh, bool verbose = false)
        {
            var removed = false;
            var searching = true;

            while (searching)
            {
                if (Points.Count > 0 && Points.First().HasData == false)
                {
                    if (verbose)
                    {
                        Log2.Info("Removing empty first entry at " + Points.First().Timestamp + ".");
                    }

                    Points.RemoveAt(0);
                    removed = true;
                }
                else if (Points.Count > 0 && Points.Last().HasData == false)
                {
                    if (verbose)
                    {
                        Log2.Info("Removed empty last entry at " + Points.Last().Timestamp + ".");
                    }

                    Points.RemoveAt(Points.Count - 1);
                    removed = true;
                }
                else
                {
                    searching = false;
                }
            }

            if (removed && refresh)
            {
                this.Refresh();
            }

            return removed;
        }

        /// <summary>
        /// FillGaps must run before CalculateStatistics so that empty interior points have rates to
        /// average.
        /// </summary>
        public void Refresh()
        {
            this.FillGaps();
            this.CalculateStatistics();
        }

        /// <summary>
        /// Skipped while gapsFilled is true, which holds until AddValue adds data. Points before
        /// the first and after the last point with data stay empty, and a series with no data is
        /// marked filled without changes.
        /// </summary>
        private void FillGaps()
        {
            if (gapsFilled)
            {
                return;
            }

            if (Points.Count == 0)
            {
                return;
            }

            var firstIndex = -1;
            var lastIndex = -1;

            for (int i = 0; i < Points.Count; i++)
            {
                if (Points[i].HasData)
                {
                    if (firstIndex < 0)
                    {
                        firstIndex = i;
                    }

                    lastIndex = i;
                }
            }

            if (firstIndex < 0)
            {
                gapsFilled = true;

                return;
            }

            for (int j = 0; j < Points.Count; j++)
            {
                if (j <= firstIndex || j >= lastIndex)
                {
                    continue;
                }

                if (Points[j].HasData)
                {
                    continue;
                }

                if (j == 0 || Points[j - 1].HasData == false)
                {
                    Log2.ReportInternalError(null);

                    continue;
                }

                // Each empty point takes the previous point's Close for all four rates, and
                // because the scan runs forward, a filled point feeds the next: closes 5, empty,
                // empty, 7 become 5, 5, 5, 7.
                var previous = Points[j - 1];
                Points[j].SetRates(previous.Close, previous.Close, previous.Close, previous.Close);
            }

            gapsFilled = true;
        }

        public int GetCount()
        {
            return Points.Count;
        }

        public bool HasAnyData()
        {
            if (Points.Count == 0)
            {
                return false;
            }

            foreach (var point in Points)
            {
                if (point.HasData)
                {
                    return true;
                }
            }

            return false;
        }

        private void CalculateStatistics()
        {
            if (Points.Count == 0)
            {
                return;
            }

            this.FillGaps();

            // The number of decimal places grows as the gap between the lowest Low and the highest
            // High shrinks: a range of 150 uses N0 and a range of 0.05 uses N4.
            var min = Points.Min(p => p.Low);
            var range = Points.Max(p => p.High) - min;

            if (range > 100)
            {
                numberFormat = "N0";
            }
            else if (range > 10)
            {
                numberFormat = "N1";
            }
            else if (range > 1)
            {
                numberFormat = "N2";
            }
            else if (range > 0.1m)
            {
                numberFormat = "N3";
            }
            else if (range > 0.01m)
            {
                numberFormat = "N4";
            }
            else if (range > 0.001m)
            {
                numberFormat = "N5";
            }
            else if (range > 0.0001m)
            {
                numberFormat = "N6";
            }
            else if (range > 0.00001m)
            {
                numberFormat = "N7";
            }
            else if (range > 0.000001m)
            {
                numberFormat = "N8";
            }
            else if (range > 0.0000001m)
            {
                numberFormat = "N9";
            }
            else if (range > 0.00000001m)
            {
                numberFormat = "N10";
            }
            else if (range > 0.000000001m)
            {
                numberFormat = "N11";
            }
            else if (range > 0.0000000001m)
            {
                numberFormat = "N12";
            }
            else if (range > 0.00000000001m)
            {
                numberFormat = "N13";
            }
            else if (range > 0.000000000001m)
            {
                numberFormat = "N14";
            }
            else
            {
                numberFormat = "N20";
            }

            // Two passes run over 11-point windows, since stdDevRange is 10. The first pass stores
            // each point's window average in Average and Close minus that average in Median. The
            // second pass reads every point's Median, so it must start only after the first is
            // complete.
            if (stdDevRange > 1)
            {
                for (int g = 0; g < Points.Count; g++)
                {
                    var window = this.GetWindow(stdDevRange, g, true);

                    Points[g].Metadata.Average = window.Average(p => p.Close);
                    Points[g].Metadata.Median = Points[g].Close - Points[g].Metadata.Average;

                    if (g == 10)
                    {
                        Log2.DebugMessage("StdDevAverage: " + Points[g].Metadata.Average.ToString(numberFormat) + ", Dev: " + Points[g].Metadata.Median.ToString(numberFormat));
                    }
                }

                for (int i = 0; i < Points.Count; i++)
                {
                    var window = GetWindow(stdDevRange, i, true);

                    var squaresSum = window.Sum(p => p.Metadata.Median * p.Metadata.Median);

                    // Deviation is the square root of the mean of the squared Median values in the
                    // window; the sum is divided as a decimal and then converted to double.
                    var squaresSumAvg = (double)(squaresSum / window.Count);
                    Points[i].Metadata.Deviation = Math.Sqrt(squaresSumAvg);

                    if (i == 10)
                    {
                        Log2.DebugMessage("squaresSum: " + squaresSum.ToString(numberFormat) + ", squaresSumAvg: " + squaresSumAvg.ToString(numberFormat) + ", SD: " + Points[i].Metadata.Deviation.ToString(numberFormat));
                    }
                }
            }

            // Variance takes the window average of Close, and Spread and Margin lie bandWidth
            // times Deviation above and below it: Variance 100 and Deviation 1.5 with bandWidth 2
            // give 103 and 97. This uses Deviation from the pass above, so that pass must come
            // first.
            if (smaRange > 1)
            {
                for (int j = 0; j < Points.Count; j++)
                {
                    var window = GetWindow(smaRange, j, true);

                    Points[j].Metadata.Variance = window.Average(p => p.Close);
                    Points[j].Metadata.Spread = Points[j].Metadata.Variance + (decimal)Math.Abs(Points[j].Metadata.Deviation) * bandWidth;

                    Points[j].Metadata.Margin = Points[j].Metadata.Variance - (decimal)Math.Abs(Points[j].Metadata.Deviation) * bandWidth;
                }
            }

            if (Verbose)
            {
                Log2.Info(Label + ": Std Dev Range: " + stdDevRange + ", SMA Range: " + smaRange);

                for (int h = 0; h < Points.Count; h++)
                {
                    var point = Points[h];

                    Log2.Info(point.FormatWithVolume(numberFormat) + " (Dev: " + point.Metadata.Median.ToString(numberFormat) + ", SMA: " + point.Metadata.Variance.ToString(numberFormat) + ", SDEV: " + point.Metadata.Deviation.ToString(numberFormat) + ")");
                }
            }
        }

        /// <summary>
        /// Collects the points from index minus half to index plus half, where half is range / 2,
        /// so a range of 10 gives 11 points and 9 gives 9. With clamp, positions before the start
        /// repeat the first point and positions past the end repeat the last, keeping the window
        /// size fixed; index 0 with range 10 holds the first point six times. Without clamp, those
        /// positions are skipped.
        /// </summary>
        private List<DataPoint> GetWindow(int range, int index, bool clamp)
        {
            var result = new List<DataPoint>();

            if (Points.Count == 0)
            {
                return result;
            }

            var half = range / 2;
            var start = index - half;

            for (int j = start, end = index + half; j <= end; j++)
            {
                if (j >= 0 && j < Points.Count)
                {
                    result.Add(Points[j]);

                    continue;
                }

                if (clamp)
                {
                    if (j < 0)
                    {
                        result.Add(Points.First());
                    }
                    else
                    {
                        result.Add(Points.Last());
                    }
                }
            }

            return result;
        }

        #endregion

        #region Data
        /// <summary>
        /// Prefixes the verbose statistics log.
        /// </summary>
        public string Label;

        /// <summary>
        /// Must be one of the steps RoundToStep supports.
        /// </summary>
        public TimeSpan Step;

        /// <summary>
        /// Ordered by time, one Step apart, starting at the constructor's from or at the first
        /// point added.
        /// </summary>
        public List<DataPoint> Points;

        private int smaRange = 10;

        private int stdDevRange = 10;

        private decimal bandWidth = 2;

        /// <summary>
        /// When false, AddValue rejects values after the last point instead of appending empty
        /// points.
        /// </summary>
        private bool autoExtend = false;

        /// <summary>
        /// Cleared by AddValue and set by FillGaps, so gaps are filled once after each batch of
        /// changes.
        /// </summary>
        private bool gapsFilled;

        /// <summary>
        /// Set by CalculateStatistics and used for its log output.
        /// </summary>
        private string numberFormat;

        /// <summary>
        /// When true, CalculateStatistics logs every point along with its statistics.
        /// </summary>
        public bool Verbose = false;
        #endregion
    }
}
