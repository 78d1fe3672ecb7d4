/*
 * Draws a chart inside a message-window control. It turns series values into triangle vertex
 * buffers for line, area, bar and candlestick shapes, and adds an axis body, a border, grid lines,
 * tick marks and text labels. Data enters through AddSeries, AddPoint and SetSeriesData.
 * RefreshSeries scans a series for its horizontal and vertical range, calls SetScale to allocate
 * the marks array, fills PointValues between BeginHorzMarkValues and EndHorzMarkValues, and has
 * UpdateSegment write each segment's triangles. LayoutChildren sizes the per-series buffers,
 * derives the plot rectangle, mark positions and vertical labels, then refreshes every series with
 * its marks kept, and the isRefreshing flag stops these two methods recursing into each other.
 * Draw renders the prepared buffers and labels each frame.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Engine;
using App;
using Core;


namespace DeckGenerator
{

	/// <summary>
	/// All series share one marks array, one horizontal range and one vertical range. Whichever
	/// RefreshSeries ran most recently sets the scale, and UpdateSegment then draws every series
	/// against it.
	/// </summary>
	public class GraphControl : Control
	{

		#region Public Properties

		/// <summary>
		/// Horizontal data range. In date mode these hold seconds produced by
		/// DateTimeExtensions.ToUnixTimeSecondsLocal; otherwise they hold the X values of the
		/// plotted points.
		/// </summary>
		private decimal horzMin;
		private decimal horzMax;
		/// <summary>
		/// Number of marks in use. SetScale allocates marks with one more entry than this. Category
		/// and date kinds draw one segment per mark; the other kinds draw markCount - 1 segments
		/// between marks.
		/// </summary>
		private int markCount;
		/// <summary>
		/// Lower bound used to scale values vertically. LayoutChildren rounds it down to a multiple
		/// of the label step, and UpdateSegment maps vertScaleMin to the base line and vertMax to
		/// plotTop.
		/// </summary>
		private decimal vertScaleMin;
		private decimal vertMin;
		private decimal vertMax;
		/// <summary>
		/// Largest Volume seen in the date series. UpdateSegment scales volume bars so this value
		/// reaches half the plot height.
		/// </summary>
		private decimal maxVolume;
		/// <summary>
		/// Digits after the decimal point, used for horizontal mark text (horzDecimals) and
		/// vertical label text (vertDecimals).
		/// </summary>
		private decimal horzDecimals;
		private decimal vertDecimals;
		/// <summary>
		/// Pixel anchors for the label text, computed by LayoutChildren and read by DrawLabels.
		/// </summary>
		private float vertLabelX;
		private float topLabelY;
		private float vertTitleX;
		private float vertTitleY;
		private float horzTitleX;
		private float horzLabelY;
		private float endLabelX;
		private float endLabelY;
		private GraphOptions options;
		private AxisOptions horzAxis;
		private AxisOptions vertAxis;
		private ColourScheme colours;
		private bool axisOnLeft;
		/// <summary>
		/// Value labels of the vertical axis, rebuilt by LayoutChildren. yPixels is the screen row,
		/// used for text and for clipping against plotTop; yPosition is the same row divided by
		/// minus half the desktop height, used as a renderer translation.
		/// </summary>
		private AxisLabel[] vertLabels;
		/// <summary>
		/// Subdivisions drawn between adjacent vertical labels: 0, 2, 4 or 10. tickStep and
		/// tickPixelStep are the spacing of one subdivision in translation units and in pixels.
		/// </summary>
		private int tickCount;
		private float tickStep;
		private float tickPixelStep;
		/// <summary>
		/// Zoom only changes the width and start of Category bars in UpdateSegment.
		/// </summary>
		private bool zoomEnabled;
		private float zoomOffset;
		private float zoomScale;
		/// <summary>
		/// Horizontal marks, holding value, normalised x position and label text. Null until
		/// SetScale or ResetSeries creates the array; most drawing steps skip the marks while it is
		/// null.
		/// </summary>
		private AxisMark[] marks;
		private LabelSet labels;
		/// <summary>
		/// Largest measured label width among all entries of marks, taken from MeasureMark.
		/// DrawLabels uses it as the common width of every horizontal label when checking overlap.
		/// </summary>
		private float maxMarkHeight;
		/// <summary>
		/// Widest vertical label text. It feeds the width reserved beside the plot, and a change in
		/// it makes LayoutChildren run again.
		/// </summary>
		private float vertLabelWidth;
		private bool fixedRange;
		private float footerHeight;
		private float markSpacing;
		/// <summary>
		/// Shared element buffers. The constructor gives axisBuffer and borderBuffer four triangles
		/// and the rest two each, and UpdateColours and LayoutChildren write exactly those triangle
		/// indices.
		/// </summary>
		private VertexBuffer axisBuffer;
		private VertexBuffer footerBuffer;
		private VertexBuffer horzGridBuffer;
		private VertexBuffer vertGridBuffer;
		private VertexBuffer borderBuffer;
		private VertexBuffer minorTickBuffer;
		private VertexBuffer majorTickBuffer;
		private VertexBuffer horzTickBuffer;
		/// <summary>
		/// Set while RefreshSeries runs, because RefreshSeries can reach LayoutChildren through
		/// SetScale, and LayoutChildren calls RefreshSeries again.
		/// </summary>
		private bool isRefreshing;
		/// <summary>
		/// Set between BeginHorzMarkValues and EndHorzMarkValues; SetMarkValue refuses to store
		/// anything outside that window.
		/// </summary>
		private bool isSettingMarks;
		/// <summary>
		/// Pixel rectangle of the plotting area, set by LayoutChildren. axisRight and axisBottom
		/// mark where the horizontal axis band ends, and plotBottom sits footerHeight above
		/// axisBottom.
		/// </summary>
		private float plotLeft;
		private float plotTop;
		private float plotRight;
		private float axisRight;
		private float plotBottom;
		private float axisBottom;
		/// <summary>
		/// The index of a series in this list is the seriesIndex argument taken by the series
		/// methods.
		/// </summary>
		public List<Series> AllSeries = new List<Series>();

		/// <summary>
		/// Chooses what UpdateSegment draws. None draws thick line segments, Line draws filled
		/// areas down to the base, Combined draws both, Category draws flat bars and Date draws
		/// candles with volume bars and indicator bands. Category and Date also count as category
		/// mode: one segment per mark, with at least one mark.
		/// </summary>
		public enum ChartKind : int
		{
			None = 0,
			Combined = 1,
			Line = 2,
			Category = 3,
			Date = 4,
		}
		/// <summary>
		/// InnerTicks draws ticks beside every vertical label, plus their subdivisions, and a tick
		/// under every mark. OuterTicks draws ticks only under the first and last marks. NoTicks
		/// draws none.
		/// </summary>
		public enum TickStyle : int
		{
			NoTicks = 0,
			OuterTicks = 1,
			InnerTicks = 2,
		}
		/// <summary>
		/// Padding values are in unscaled units; LayoutChildren multiplies them by ScaleX or ScaleY
		/// before use. outlineWidth halves into an inset on each side of bars and candles.
		/// </summary>
		public struct GraphOptions
		{
			public ChartKind Kind;
			public bool showBody;
			public TickStyle tickStyle;
			public float horzPadding;
			public bool showGrid;
			public float barPadding;
			public float labelPadding;
			public float vertPadding;
			public float markPadding;
			public float outlineWidth;
		}
		public struct ColourScheme
		{
			public ColourRGBA primaryColour, secondaryColour, gridColour;
		}
		/// <summary>
		/// When showLine or showLabels is set, LayoutChildren builds this axis's grid line buffer,
		/// and for the vertical axis it also computes the value labels. labelSize scales the label
		/// font, and its X part also scales the room reserved for vertical labels.
		/// </summary>
		public struct AxisOptions
		{
			public bool showLine;
			public float lineWidth;
			public ColourRGBA lineColour;
			public bool showLabels;
			public Vector2 labelSize;
			public ColourRGBA labelColour;
		}
		/// <summary>
		/// markValue is in data units; markPosition is the mark's pixel x divided by half the
		/// desktop width, the form used for renderer translation.
		/// </summary>
		private struct AxisMark
		{
			public decimal markValue;
			public decimal markPosition;

			public LocalizedText markText;

			// Use for Multi-Line Date Marks
			public LocalizedText markDateText;
			public LocalizedText markTimeText;

			// The width of the mark, can be the largest of the above.
			public float markHeight;

			/// <summary>
			/// Debug text: the coordinates followed by whichever label text is set, with plain text
			/// taking priority over date and time text.
			/// </summary>
			public override string ToString()
			{
				string coords = "[" + markValue.ToString("N2") + " " + markPosition.ToString("N2") + "]";

				if(markText != null) return coords + " " + markText?.ToString();

				if(markDateText != null && markTimeText != null) return coords + " " + markDateText?.ToString() + " - " + markTimeText?.ToString();

				if(markDateText != null) return coords + " " + markDateText?.ToString();

				if(markTimeText != null) return coords + " " + markTimeText?.ToString();

				return coords;
			}
		}

		private class LabelSet
		{
			public LocalizedText horzLabel;
			public LocalizedText vertLabel;
			public LocalizedText horzEndLabel;
			public LocalizedText vertEndLabel;
		}

		/// <summary>
		/// One vertical-axis value label with its text and its two forms of vertical position.
		/// </summary>
		private struct AxisLabel
		{
			public float yPosition;
			public float yPixels;
			public LocalizedText label;

			public override string ToString()
			{
				return LocalizedTextExtensions.GetKeyOrNull(label) + ": " + yPosition.ToString("F3");
			}
		}

		/// <summary>
		/// The four buffers are sized by LayoutChildren to suit the chart kind: shapeBuffer holds
		/// the main shapes, horzShapeBuffer the line over a Combined area, outlineBuffer the Date
		/// volume bars and fillBuffer the Date indicator bands.
		/// </summary>
		public class Series
		{
			// When drawing, filled lines will be drawn first with the outlines over the top.
			public ColourRGBA lineColour;
			public ColourRGBA fillColour;
			public float markerSize;
			/// <summary>
			/// One slot per mark, filled through SetMarkValue. Non-category kinds read slot index
			/// and index + 1 for each segment.
			/// </summary>
			public List<PointValue> PointValues;

			/// <summary>
			/// Becomes true on the first AddPoint, after which PlotPoints holds raw (x, y) points
			/// instead of the placeholders made by EnsureSeriesPoints. The series then sets its own
			/// range and mark count on refresh.
			/// </summary>
			public bool isPointMode;
			public List<PlotPoint> PlotPoints;
			public TimeSeries Data;

			public VertexBuffer shapeBuffer, horzShapeBuffer, outlineBuffer, fillBuffer;
		}

		public class PlotPoint
		{
			public decimal X;
			public decimal Y;
		}

		/// <summary>
		/// Value drives the numeric chart kinds; Datum drives Date candles. SetMarkValue writes
		/// both together.
		/// </summary>
		public class PointValue
		{
			public decimal? Value;
			public DataPoint Datum;

			/// <summary>
			/// True when either a numeric value or a datum is present.
			/// </summary>
			public bool HasData()
			{
				if(Value.HasValue) return true;
				if(Datum != null) return true;

				return false;
			}

			/// <summary>
			/// Debug text; "Mixed" when both fields are set.
			/// </summary>
			public override string ToString()
			{
				if(Value.HasValue && Datum != null) return "Mixed";

				if(Value.HasValue) return Value.Value.ToString("N2");

				if(Datum != null) return Datum.FormatRates("N8");

				return "(empty)";
			}

		}

		#endregion Public Properties

		#region Public Constructors

		/// <summary>
		/// The shared buffers are created before Reset and LayoutChildren, because LayoutChildren
		/// returns at once while axisBuffer is null and UpdateColours writes into these buffers.
		/// </summary>
		public GraphControl(MessageWindowManager manager, string name, Page page, string text, float x, float y, float width, float height) : base(manager, name, page, Control.ControlKind.Graph, text, null, x, y, width, height)
		{
			axisBuffer = new VertexBuffer(manager.Host, VertexBuffer.VertexKind.PositionColor, 4, null);
			footerBuffer = new VertexBuffer(manager.Host, VertexBuffer.VertexKind.PositionColor, 2, null);
			horzGridBuffer = new VertexBuffer(manager.Host, VertexBuffer.VertexKind.PositionColor, 2, null);
			vertGridBuffer = new VertexBuffer(manager.Host, VertexBuffer.VertexKind.PositionColor, 2, null);
			borderBuffer = new VertexBuffer(manager.Host, VertexBuffer.VertexKind.PositionColor, 4, null);
			minorTickBuffer = new VertexBuffer(manager.Host, VertexBuffer.VertexKind.PositionColor, 2, null);
			majorTickBuffer = new VertexBuffer(manager.Host, VertexBuffer.VertexKind.PositionColor, 2, null);
			horzTickBuffer = new VertexBuffer(manager.Host, VertexBuffer.VertexKind.PositionColor, 2, null);

			Reset();
			LayoutChildren();
		}


		~GraphControl()
		{
			ClearData();
			Reset();
		}

		#endregion Public Constructors

		#region Public Methods
		/// <summary>
		/// Returns to a 0 to 100 range on both axes and reloads the chart kind, flags, paddings and
		/// colours from Host.Settings and the text layout metrics. Both axis option sets become
		/// defaults with lines and labels off, zoom is disabled, and every series, label and mark
		/// is dropped. UpdateMarks then returns at once, because marks is null.
		/// </summary>
		public override void Reset()
		{
			horzMin = 0.0M;
			horzMax = 100.0M;
			marks = null;
			markCount = 0;
			vertScaleMin = 0.0M;
			vertMin = 0.0M;
			vertMax = 100.0M;

			MessageWindowManager.WindowLayout layout = GetTextMetrics();
			options = new GraphOptions()
			{
				Kind = Host.Settings.GraphKind,
				showBody = Host.Settings.GraphShowBody,
				tickStyle = Host.Settings.GraphTickStyle,
				showGrid = Host.Settings.GraphShowGrid,
				horzPadding = layout.GraphHorzPadding,
				barPadding = layout.GraphBarPadding,
				labelPadding = layout.GraphLabelPadding,
				vertPadding = layout.GraphVertPadding,
				markPadding = layout.GraphMarkPadding,
				outlineWidth = 0,
			};

			horzAxis = new AxisOptions();
			vertAxis = new AxisOptions();

			colours = new ColourScheme()
			{
				primaryColour = new ColourRGBA(Host.Settings.GraphPrimaryColour),
				secondaryColour = new ColourRGBA(Host.Settings.GraphSecondaryColour),
				gridColour = new ColourRGBA(Host.Settings.GraphGridColour),
			};


			zoomEnabled = false;
			zoomOffset = 0;
			zoomScale = 0;

			ClearData();
			UpdateMarks();
		}

		/// <summary>
		/// Replaces every option at once. Layout runs again because a new chart kind changes how
		/// many triangles each series buffer needs.
		/// </summary>
		public void SetGraphOptions(GraphOptions graphOptions)
		{
			// Update the defining data
			options = graphOptions;

			LayoutChildren();
		}
		/// <summary>
		/// Each null argument leaves its option unchanged; horzPadding cannot be changed here.
		/// Layout runs afterwards, as in SetGraphOptions.
		/// </summary>
		public void SetGraphOptionValues(ChartKind? kind = null,
					bool? showBody = null,
					TickStyle? tickStyle = null,
					bool? showGrid = null,
					float? barPadding = null,
					float? labelPadding = null,
					float? vertPadding = null,
					float? markPadding = null,
					float? outlineWidth = null
					)
		{
			// Update the defining data
			if(kind.HasValue) options.Kind = kind.Value;
			if(showBody.HasValue) options.showBody = showBody.Value;
			if(tickStyle.HasValue) options.tickStyle = tickStyle.Value;
			if(showGrid.HasValue) options.showGrid = showGrid.Value;
			if(barPadding.HasValue) options.barPadding = barPadding.Value;
			if(labelPadding.HasValue) options.labelPadding = labelPadding.Value;
			if(vertPadding.HasValue) options.vertPadding = vertPadding.Value;
			if(markPadding.HasValue) options.markPadding = markPadding.Value;
			if(outlineWidth.HasValue) options.outlineWidth = outlineWidth.Value;

			LayoutChildren();
		}

		/// <summary>
		/// Horizontal padding is scaled by the host's horizontal scale and vertical padding by the
		/// viewport aspect ratio.
		/// </summary>
		private float ScaleX(float value)
		{
			return value * Host.GetScaleX();
		}

		private float ScaleY(float value)
		{
			return value * Host2.ViewportManager.aspectRatio;
		}

		/// <summary>
		/// Colours are reapplied first because the grid line buffers take this axis's lineColour;
		/// layout then rebuilds the grid geometry and labels.
		/// </summary>
		public void SetHorzAxis(AxisOptions axis)
		{
			horzAxis = axis;

			UpdateColours();
			LayoutChildren();
		}
		public void SetVertAxis(AxisOptions axis)
		{
			vertAxis = axis;

			UpdateColours();
			LayoutChildren();
		}


		/// <summary>
		/// Only colours change, so no layout pass is needed.
		/// </summary>
		public void SetColourScheme(ColourScheme scheme)
		{
			colours = scheme;

			UpdateColours();
		}


		/// <summary>
		/// Changes the scheme's primary and secondary colours, which paint the axis body and the
		/// ticks, not any series' own line or fill colour.
		/// </summary>
		public void SetSeriesColours(ColourRGBA? primary, ColourRGBA? secondary)
		{
			if(primary.HasValue) colours.primaryColour = new ColourRGBA(primary.Value);
			if(secondary.HasValue) colours.secondaryColour = new ColourRGBA(secondary.Value);
			UpdateColours();
		}
		/// <summary>
		/// Removes the series only. Marks, ranges and labels stay as they are.
		/// </summary>
		public void ClearSeries()
		{
			AllSeries.Clear();
		}


		/// <summary>
		/// Defaults: marker size from the layout metrics, line colour from settings, and a fill of
		/// that line colour lightened by 0.2. The four buffers start empty. EnsureSeriesPoints
		/// gives the new series placeholder slots for the current marks, then layout builds its
		/// buffers.
		/// </summary>
		public void AddSeries(	float? markerSize = null,
							ColourRGBA? lineColour = null,
							ColourRGBA? fillColour = null
							)
		{
			Series series = new Series();

			// Stroke width
			if(markerSize.HasValue) series.markerSize = markerSize.Value;
			else series.markerSize = GetTextMetrics().GraphMarkerSize;

			if(lineColour.HasValue) series.lineColour = new ColourRGBA(lineColour.Value);
			else series.lineColour = new ColourRGBA(Host.Settings.GraphLineColour);

			if(fillColour.HasValue) series.fillColour = new ColourRGBA(fillColour.Value);
			else
			{
				ColourRGB faded = Host.Settings.GraphLineColour.Lighten(0.2f);
				series.fillColour = new ColourRGBA(faded);
			}


			series.PlotPoints = new List<PlotPoint>();
			series.isPointMode = false;
			series.Data = null;
			series.PointValues = new List<PointValue>();
			series.shapeBuffer = new VertexBuffer(Host.Host, VertexBuffer.VertexKind.PositionColor, 0, null);
			series.horzShapeBuffer = new VertexBuffer(Host.Host, VertexBuffer.VertexKind.PositionColor, 0, null);
			series.outlineBuffer = new VertexBuffer(Host.Host, VertexBuffer.VertexKind.PositionColor, 0, null);
			series.fillBuffer = new VertexBuffer(Host.Host, VertexBuffer.VertexKind.PositionColor, 0, null);

			AllSeries.Add(series);

			EnsureSeriesPoints(AllSeries.Count - 1);
			LayoutChildren();
		}

		/// <summary>
		/// Keeps a series that is neither in date mode nor in point mode at marks.Length - 1
		/// placeholder points and value slots, which equals markCount after SetScale. For example,
		/// SetScale with 5 marks allocates 6 entries, so 5 slots are made. Series whose size comes
		/// from their own data are left alone.
		/// </summary>
		private void EnsureSeriesPoints(int seriesIndex)
		{
			if(seriesIndex < 0 || seriesIndex >= AllSeries.Count)
			{
				Log2.ReportIncorrectParameters(null);
				return;
			}

			Series series = AllSeries[seriesIndex];

			if(IsDateMode() || series.isPointMode) return;

			if(marks == null) return;

			// Slots are rebuilt only when their count disagrees with the marks; a series already
			// the right size keeps its values.
			if(series.PlotPoints.Count != marks.Length - 1)
			{
				series.PlotPoints.Clear();

				if(marks != null && marks.Length > 1)
				{
					for(int j = 0; j < marks.Length - 1; j++)
					{
						series.PlotPoints.Add(new PlotPoint()
						{
							Y = vertMin + 10,
							X = marks[j].markValue,
						});
					}
				}
			}

			if(series.PointValues.Count != marks.Length - 1)
			{
				series.PointValues = new List<PointValue>();

				if(marks != null && marks.Length > 1)
				{
					for(int j = 0; j < marks.Length - 1; j++)
					{
						series.PointValues.Add(new PointValue());
					}
				}
			}
		}

		/// <summary>
		/// Loop bounds match the triangle counts the constructor gave each shared buffer. The grid
		/// buffers take the axis line colours rather than the scheme.
		/// </summary>
		private void UpdateColours()
		{
			// Update the vertex graphics for the axis
			for(int j = 0; j < 4; j++)
				axisBuffer.SetTriangleColour(j, colours.primaryColour);

			for(int i = 0; i < 2; i++)
				footerBuffer.SetTriangleColour(i, colours.primaryColour);

			for(int i = 0; i < 2; i++)
			{
				minorTickBuffer.SetTriangleColour(i, colours.secondaryColour);
				majorTickBuffer.SetTriangleColour(i, colours.secondaryColour);
				horzTickBuffer.SetTriangleColour(i, colours.secondaryColour);
			}

			// Update the graphics for the grid lines.
			for(int i = 0; i < 2; i++) horzGridBuffer.SetTriangleColour(i, horzAxis.lineColour);
			for(int i = 0; i < 2; i++) vertGridBuffer.SetTriangleColour(i, vertAxis.lineColour);

			for(int i = 0; i < borderBuffer.GetTriangleCount(); i++) borderBuffer.SetTriangleColour(i, colours.gridColour);

			// Update the vertex graphics for the lines
			ApplySeriesColours();
		}

		/// <summary>
		/// Combined paints its area with the fill colour and the line over it with the line colour;
		/// every other kind paints shapeBuffer with the line colour. For Date, UpdateSegment later
		/// sets each candle triangle's own colour, replacing this one.
		/// </summary>
		public void ApplySeriesColours()
		{
			foreach(Series series in AllSeries)
			{
				if(options.Kind == ChartKind.Combined)
				{
					if(series.shapeBuffer.HasTriangles())
					{
						for(int j = 0; j < series.shapeBuffer.GetTriangleCount(); j++)
							series.shapeBuffer.SetTriangleColour(j, series.fillColour);
					}

					if(series.horzShapeBuffer.HasTriangles())
					{
						for(int j = 0; j < series.horzShapeBuffer.GetTriangleCount(); j++)
							series.horzShapeBuffer.SetTriangleColour(j, series.lineColour);
					}
				}
				else
				{
					if(series.shapeBuffer.HasTriangles())
					{
						for(int j = 0; j < series.shapeBuffer.GetTriangleCount(); j++)
							series.shapeBuffer.SetTriangleColour(j, series.lineColour);
					}
				}
			}
		}

		/// <summary>
		/// All four null clears the label set. DrawLabels stops after the control's own text while
		/// the set is null, so mark and value labels also need a set. Any single null leaves only
		/// that title out.
		/// </summary>
		public void SetLabelText(string horzLabel, string vertLabel, string horzEndLabel, string vertEndLabel)
		{
			if(horzLabel == null && vertLabel == null && horzEndLabel == null && vertEndLabel == null) // clear
			{
				labels = null;
				return;
			}

			labels = new LabelSet();

			if(horzLabel != null) labels.horzLabel = new LocalizedText(horzLabel);
			else labels.horzLabel = null;

			if(vertLabel != null) labels.vertLabel = new LocalizedText(vertLabel);
			else labels.vertLabel = null;

			if(horzEndLabel != null) labels.horzEndLabel = new LocalizedText(horzEndLabel);
			else labels.horzEndLabel = null;

			if(vertEndLabel != null) labels.vertEndLabel = new LocalizedText(vertEndLabel);
			else labels.vertEndLabel = null;
		}
		/// <summary>
		/// A scale of zero or less only switches zoom off, without a layout pass. Otherwise each
		/// Category bar is shifted by offset times its width and narrowed by scale: a bar from 0 to
		/// 20 with offset 0.25 and scale 0.5 becomes 5 to 15.
		/// </summary>
		public void SetZoom(float offset, float scale)
		{
			if(scale <= 0)
			{
				zoomEnabled = false;
				return;
			}

			zoomEnabled = true;
			zoomOffset = offset;
			zoomScale = scale;

			LayoutChildren();
		}
		/// <summary>
		/// Empties the series' points, data and all four buffers and leaves point mode. When this
		/// is the only series, the marks shrink to two blank entries with markCount 1 and the value
		/// labels are dropped, so the refresh that follows starts from an empty scale.
		/// </summary>
		public void ResetSeries(int seriesIndex)
		{
			if(seriesIndex < 0 || seriesIndex >= AllSeries.Count)
			{
				Log2.ReportIncorrectParameters(null);
				return;
			}

			Series series = AllSeries[seriesIndex];

			series.PlotPoints.Clear();
			series.isPointMode = false;
			series.Data = null;
			series.PointValues.Clear();

			series.shapeBuffer.Build((short)0);
			series.horzShapeBuffer.Build((short)0);
			series.outlineBuffer.Build((short)0);
			series.fillBuffer.Build((short)0);

			if(seriesIndex == 0 && AllSeries.Count == 1)
			{
				vertLabels = new AxisLabel[0];
				marks = new AxisMark[2];
				markCount = 1;
			}

			RefreshSeries(seriesIndex, false);
		}

		/// <summary>
		/// The first point turns the series into point mode and discards its placeholders. Passing
		/// refresh as false lets a caller add many points and refresh once at the end; the points
		/// are sorted by X on that refresh.
		/// </summary>
		public void AddPoint(int seriesIndex, decimal x, decimal y, bool refresh)
		{
			if(seriesIndex < 0 || seriesIndex >= AllSeries.Count)
			{
				Log2.ReportIncorrectParameters(null);
				return;
			}

			Series series = AllSeries[seriesIndex];

			if(series.isPointMode == false)
			{
				series.PlotPoints.Clear();
				series.isPointMode = true;
			}

			PlotPoint point = new PlotPoint();
			point.X = x;
			point.Y = y;
			series.PlotPoints.Add(point);

			if(refresh == true)
			{
				RefreshSeries(seriesIndex, false);
			}
		}
		/// <summary>
		/// The reset runs a refresh with no data before the new data is attached and refreshed
		/// again. The data is only read when the chart kind is Date.
		/// </summary>
		public void SetSeriesData(int seriesIndex, TimeSeries data)
		{
			if(seriesIndex < 0 || seriesIndex >= AllSeries.Count)
			{
				Log2.ReportIncorrectParameters(null);
				return;
			}

			ResetSeries(seriesIndex);

			AllSeries[seriesIndex].Data = data;
			RefreshSeries(seriesIndex, false);
		}
		/// <summary>
		/// Checks that the series and datum index exist, logging and returning false if not, then
		/// refreshes the series.
		/// </summary>
		public bool SelectDatum(int seriesIndex, int datumIndex)
		{
			if(seriesIndex < 0 || seriesIndex >= AllSeries.Count)
			{
				Log2.ReportIncorrectParameters(null);
				return false;
			}

			if(AllSeries[seriesIndex].Data == null)
			{
				Log2.ReportNotSetup(null);
				return false;
			}

			if(datumIndex < 0 || datumIndex >= AllSeries[seriesIndex].Data.Points.Count)
			{
				Log2.Error("Bad data num: " + datumIndex.ToString());
				return false;
			}

			RefreshSeries(seriesIndex, false);
			return true;
		}
		/// <summary>
		/// keepMarks false rebuilds the marks from the data through SetScale; keepMarks true, used
		/// by LayoutChildren, reuses the existing mark and slot counts and only clears and refills
		/// values.
		/// </summary>
		public void RefreshSeries(int seriesIndex, bool keepMarks = false)
		{
			if(seriesIndex < 0 || seriesIndex >= AllSeries.Count)
			{
				Log2.ReportIncorrectParameters(null);
				return;
			}

			// Nested calls coming back through SetScale and LayoutChildren return here, so one
			// refresh is not redone inside itself.
			if(isRefreshing == true) return;
			isRefreshing = true;

			Series series = AllSeries[seriesIndex];

			// Ranges start at zero for series that set their own range, so a series with no data
			// ends with a 0 to 0 range.
			if(IsDateMode() || series.isPointMode)
			{
				horzMin = horzMax = vertMin = vertMax = 0;
			}

			if(keepMarks == false) markCount = 0;

			maxVolume = 0.0M;

			// Determine minimum difference between data values
			bool irregular = false;
			// Spacing is regular when every positive gap between neighbours equals the smallest
			// one. Timestamps 0, 60, 120 are regular; 0, 60, 180 are irregular, with smallestGap
			// 60. Zero gaps from repeated x values are ignored.
			decimal smallestGap = 0;

			if(IsDateMode())	// Is time series
			{
				if(series.Data != null)
				{
					TimeSeries data = series.Data;
					bool flagFirst = false;

					for(int j = 0; j < data.Points.Count; j++)
					{
						DataPoint point = data.Points[j];
						long x = DateTimeExtensions.ToUnixTimeSecondsLocal(point.Timestamp);

						if(j == 0)
						{
							horzMin = x;
							horzMax = x;
						}
						else
						{
							// Points are expected in ascending time; an earlier one still widens
							// the range but is logged as an internal error.
							if(x < horzMin)
							{
								horzMin = x;
								Log2.ReportInternalError(null);
							}

							if(x > horzMax)
							{
								horzMax = x;
							}
						}

						if(point.Volume > maxVolume)
						{
							maxVolume = point.Volume;
						}

						// Record min/max vert values
						if(flagFirst == false)
						{
							vertMin = point.Low;
							vertMax = point.High;
							flagFirst = true;
						}

						if(flagFirst == true)
						{
							if(point.Low < vertMin)
							{
								vertMin = point.Low;
							}

							if(point.High > vertMax)
							{
								vertMax = point.High;
							}
						}


						if(j > 0)
						{
							DataPoint previous = data.Points[j - 1];
							decimal gap = x - DateTimeExtensions.ToUnixTimeSecondsLocal(previous.Timestamp);

							if(gap > 0)
							{
								if(smallestGap != 0 && gap != smallestGap)
								{
									irregular = true;
								}

								if(smallestGap == 0 || gap < smallestGap)
								{
									smallestGap = gap;
								}
							}
						}
					}
				}
			}
			else if(series.isPointMode == true)
			{
				// Sort by x value to ensure in ascending order
				if(keepMarks != true)
				{
					// Sorting is skipped on layout refreshes so that a refresh with the marks kept
					// does not reorder the points.
					series.PlotPoints.Sort((first, second) => first.X.CompareTo(second.X));
				}

				bool flagFirst = false;

				for(int k = 0; k < series.PlotPoints.Count; k++)
				{
					PlotPoint xy = series.PlotPoints[k];

					if(k == 0)
					{
						horzMin = xy.X;
						horzMax = xy.X;
					}
					else
					{
						if(xy.X < horzMin)
						{
							horzMin = xy.X;
							Log2.ReportInternalError(null);
						}

						if(xy.X > horzMax)
						{
							horzMax = xy.X;
						}
					}

					if(flagFirst == false)
					{
						vertMin = xy.Y;
						vertMax = xy.Y;
						flagFirst = true;
					}

					if(flagFirst == true)
					{
						if(xy.Y < vertMin)
						{
							vertMin = xy.Y;
						}

						if(xy.Y > vertMax)
						{
							vertMax = xy.Y;
						}
					}

					if(k > 0)
					{
						PlotPoint previous = series.PlotPoints[k - 1];
						decimal gap = xy.X - previous.X;

						if(gap > 0)
						{
							if(smallestGap != 0 && gap != smallestGap)
							{
								irregular = true;
							}

							if(smallestGap == 0 || gap < smallestGap)
							{
								smallestGap = gap;
							}
						}
					}
				}
			}

			horzDecimals = 0;

			// For example, values from 1.2 to 1.45 give a difference of 0.25, GetStep returns -1,
			// and labels show one decimal.
			vertDecimals = GetDecimalPlaces(vertMax, vertMin);

			// SetScale overwrites vertScaleMin with the raw minimum; the value held on entry is
			// restored at the end of the refresh.
			decimal savedScaleMin = vertScaleMin;

			// Regular spacing gives one mark per point, so point k goes straight into slot k.
			if(!irregular)
			{
				int pointCount = 0;

				if(IsDateMode())	// Is time series
				{
					if(series.Data != null) pointCount = series.Data.Points.Count;
				}
				else pointCount = series.PlotPoints.Count;

				// SetScale rejects fewer than two marks outside category mode, so a point-mode
				// series with one point logs an error and keeps its old marks. SetScale runs the
				// layout pass only when keepMarks is false.
				if(pointCount > 0)
				{
					if(IsDateMode() || series.isPointMode == true)
					{
						if(keepMarks != true)
						{
							series.PointValues.Clear();

							for(int j = 0; j < pointCount; j++) series.PointValues.Add(new PointValue());

							SetScale(horzMin, horzMax, pointCount, vertMin, vertMax, !keepMarks);
						}

						else
						{
							foreach(PointValue value in series.PointValues)
							{
								value.Value = null;
								value.Datum = null;
							}

							SetScale(horzMin, horzMax, pointCount, vertMin, vertMax, !keepMarks);
						}
					}
				}

				// Each datum goes into its own slot, then every segment is redrawn once.
				// EndHorzMarkValues is passed false so the segments are not drawn twice.
				if(IsDateMode())    // Is time series
				{
					if(series.Data != null)
					{
						BeginHorzMarkValues();

						for(int j = 0; j < series.Data.Points.Count; j++)
						{
							SetMarkValue(seriesIndex, j, null, series.Data.Points[j]);
						}

						EndHorzMarkValues(false);

						for(int j = 0; j < series.Data.Points.Count; j++)
							UpdateSegment(j, GetSegmentCount());
					}
				}
				else
				{
					// Y values outside vertMin to vertMax are clamped by SetMarkValue, although
					// the range just found contains them.
					if(series.isPointMode == true)
					{
						BeginHorzMarkValues();

						for(int j = 0; j < series.PlotPoints.Count; j++)
						{
							SetMarkValue(seriesIndex, j, series.PlotPoints[j].Y, null);
						}

						EndHorzMarkValues(false);
					}

					// Placeholder series keep their stored values and are only redrawn against the
					// current marks.
					for(int j = 0; j < series.PlotPoints.Count; j++)
						UpdateSegment(j, GetSegmentCount());
				}
			}
			else
			{
				// Group values into buckets by matching mark values
				if(smallestGap <= 0) smallestGap = 1;

				// The bucket count is the span divided by the smallest positive gap, truncated, plus
				// one, as the marks include both ends. Example: x from 0 to 10 with gaps of 2 and 3
				// gives 10/2 + 1 = 6 buckets, at 0, 2, ... 10. When every x is the same, smallestGap
				// is forced to 1 and the count is 1.
				int bucketCount = (int)((horzMax - horzMin) / smallestGap) + 1;

				// With marks kept, the slots stay as they are and only their contents are cleared,
				// so bucketing must match the previous bucket count.
				if(keepMarks != true)
				{
					series.PointValues.Clear();
					for(int j = 0; j < bucketCount; j++) series.PointValues.Add(new PointValue());

					SetScale(horzMin, horzMax, bucketCount, vertMin, vertMax, !keepMarks);
				}
				else
				{
					foreach(PointValue value in series.PointValues)
					{
						value.Value = null;
						value.Datum = null;
					}
				}

				BeginHorzMarkValues();

				if(IsDateMode())     // Is time series
				{
					if(series.Data != null)
					{
						for(int j = 0; j < series.Data.Points.Count; j++)
						{
							DataPoint point = series.Data.Points[j];

							// Compare datum against mark x values, and bucket it into the best index
							int bestMarkNum = -1;
							// Each point goes to the nearest mark value; ties keep the lower index
							// because the comparison is strict. Marks 0, 2, 4 and x = 3 give
							// distances 3, 1, 1, so slot 1 is chosen. Later points in the same
							// bucket overwrite earlier ones.
							decimal bestDistance = 0;

							for(int i = 0; i < bucketCount; i++)
							{
								decimal distance = Math.Abs(marks[i].markValue - DateTimeExtensions.ToUnixTimeSecondsLocal(point.Timestamp));

								if(bestMarkNum == -1 || distance < bestDistance)
								{
									bestDistance = distance;
									bestMarkNum = i;
								}
							}

							if(bestMarkNum >= 0)
							{
								SetMarkValue(seriesIndex, bestMarkNum, null, point);
							}
							else
							{
								Log2.Error("Could not get horzMarkNum for point at " + DateTimeExtensions.ToUnixTimeSecondsLocal(point.Timestamp).ToString() + ".");
							}
						}
					}
				}
				else
				{
					for(int j = 0; j < series.PlotPoints.Count; j++)
					{
						PlotPoint xy = series.PlotPoints[j];

						// Compare datum against mark x values, and bucket it into the best index
						int bestMarkNum = -1;
						decimal bestDistance = 0;

						for(int i = 0; i < bucketCount; i++)
						{
							decimal distance = Math.Abs(marks[i].markValue - xy.X);

							if(bestMarkNum == -1 || distance < bestDistance)
							{
								bestDistance = distance;
								bestMarkNum = i;
							}
						}

						if(bestMarkNum >= 0)
						{
							SetMarkValue(seriesIndex, bestMarkNum, xy.Y, null);
						}
						else
						{
							Log2.Error("Could not get horzMarkNum for point at " + xy.X.ToString() + ".");
						}
					}
				}

				// Passing true redraws every segment once all buckets are filled.
				EndHorzMarkValues(true);
			}

			vertScaleMin = savedScaleMin;

			// Mark values are spread evenly over the new range and their labels remeasured.
			UpdateMarks();

			isRefreshing = false;
		}

		/// <summary>
		/// Works on the absolute difference, using x itself when the difference is zero. A negative
		/// exponent from GetStep becomes that many decimals, otherwise 0. From 0.01 to 0.05, 0.04
		/// falls between 0.02 and 0.2, the exponent is -2, so 2 decimals; from 5 to 5 the span is
		/// 5, giving 0.
		/// </summary>
		private int GetDecimalPlaces(decimal x, decimal y)
		{
			decimal z = x - y;
			if(z < 0) z = -z;
			else if(z == 0) z = x;

			decimal step;
			int d = GetStep(z, out step);

			if(d >= 0) return 0;

			return -d;
		}

		private bool IsDateMode()
		{
			if(options.Kind == ChartKind.Date)
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Date counts as category mode, so candles get one slot per mark like bars do.
		/// </summary>
		private bool IsCategoryMode()
		{
			if(options.Kind == ChartKind.Category)
			{
				return true;
			}

			if(options.Kind == ChartKind.Date)
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Needs at least one mark in category mode and two otherwise, and ordered ranges; on bad
		/// input it logs and changes nothing. One extra mark entry is allocated because
		/// LayoutChildren writes positions for marks 0 to segmentCount, which in category mode
		/// equals markCount.
		/// </summary>
		public void SetScale(decimal newHorzMin, decimal newHorzMax, int newMarkCount, decimal newVertMin, decimal newVertMax, bool refresh = true)
		{
			int min;

			if(IsCategoryMode())
			{
				min = 1;
			}
			else
			{
				min = 2;
			}

			if(newMarkCount < min || newHorzMin > newHorzMax || newVertMin > newVertMax)
			{
				Log2.Error("Invalid Parameters");
				return;
			}

			marks = new AxisMark[newMarkCount + 1];

			for(int j = 0; j < newMarkCount + 1; j++)
				marks[j] = new AxisMark();

			horzMin = newHorzMin;
			horzMax = newHorzMax;
			markCount = newMarkCount;
			vertScaleMin = newVertMin;
			vertMin = newVertMin;
			vertMax = newVertMax;

			for(int j = 0; j < AllSeries.Count; j++)
			{
				EnsureSeriesPoints(j);
			}

			// Layout runs before and after UpdateMarks: UpdateMarks may lower markCount to the
			// minimum, and the second pass rebuilds buffer sizes, positions and segments for the
			// count that results.
			if(refresh == false) return;
			LayoutChildren();
			UpdateMarks();
			LayoutChildren();
		}



		/// <summary>
		/// A second begin only logs; the window stays open.
		/// </summary>
		public void BeginHorzMarkValues()
		{
			if(isSettingMarks == true)
			{
				Log2.ReportAlreadySetup(null);
			}

			isSettingMarks = true;
		}

		/// <summary>
		/// Stores a value and datum into one slot of one series. The index must be below markCount,
		/// and the series must hold exactly markCount slots. For kinds other than Date, an
		/// out-of-range value is logged and clamped: with a range of 0 to 100, a value of 120 is
		/// stored as 100. Both fields are overwritten, so passing null clears the slot.
		/// </summary>
		public void SetMarkValue(int seriesIndex, int markIndex, decimal? value, DataPoint datum = null)
		{
			if(isSettingMarks != true)
			{
				Log2.Error("BeginSettingHorizontalMarkValues() not called.");
				return;
			}

			if(marks == null)
			{
				Log2.Error("Marks not setup");
				return;
			}

			if(markIndex < 0 || markIndex >= markCount)
			{
				Log2.Error("Invalid horz mark num: " + markIndex.ToString());
				return;
			}

			if(seriesIndex < 0 || seriesIndex >= AllSeries.Count)
			{
				Log2.Error("Invalid line num: " + seriesIndex.ToString());
				return;
			}

			Series series = AllSeries[seriesIndex];

			if(series.PointValues.Count != markCount)
			{
				Log2.Error("Line not ok (" + series.PointValues.Count.ToString() + "!=" + markCount.ToString() + ").");
				return;
			}

			if(options.Kind != ChartKind.Date)
			{
				if(value.HasValue && (value.Value < vertMin || value.Value > vertMax))
				{
					Log2.Error("Warning - Invalid vert val: " + ((float)value.Value).ToString() + " (" + vertMin.ToString() + ", " + vertMax.ToString() + ") - cropping");

					if(value < vertMin) value = vertMin;
					else if(value > vertMax) value = vertMax;
				}
			}

			series.PointValues[markIndex].Value = value;
			series.PointValues[markIndex].Datum = datum;
		}

		/// <summary>
		/// With update set, every segment is redrawn; either way the value window closes.
		/// </summary>
		public void EndHorzMarkValues(bool update = true)
		{
			if(update == true)
			{
				for(int count = GetSegmentCount(), i = 0; i < count; i++)
				{
					UpdateSegment(i, count);
				}
			}

			isSettingMarks = false;
		}

		public int GetMarkCount()
		{
			return markCount;
		}


		/// <summary>
		/// Spreads the mark values evenly from horzMin to horzMax: 0 to 100 with 5 marks gives 0,
		/// 25, 50, 75, 100. When markCount is not above the minimum, or the range is negative,
		/// markCount is forced to the minimum and only the first two entries get the range ends.
		/// </summary>
		private void UpdateMarks()
		{
			if(marks == null)
			{
				return;
			}

			// Reset the marks for the date scale
			decimal range = horzMax - horzMin;

			int min;

			if(IsCategoryMode())
			{
				min = 1;
			}
			else
			{
				min = 2;
			}

			if(range >= 0 && markCount > min)
			{
				marks[0].markValue = horzMin;
				marks[markCount - 1].markValue = horzMax;

				if(IsCategoryMode())
				{
					for(int j = 1; j < markCount; j++)
					{
						marks[j].markValue = horzMin + j * range / (markCount - 1);
					}
				}
				else
				{
					for(int j = 1; j < markCount; j++)
					{
						marks[j].markValue = horzMin + j * range / (markCount - 1);
					}
				}
			}
			else
			{
				markCount = min;
				marks[0].markValue = horzMin;
				marks[1].markValue = horzMax;
			}

			UpdateMarkLabels();
		}

		/// <summary>
		/// Date marks show two lines, month and day above hour and minute, from the mark value
		/// truncated to whole seconds; other marks show the number with horzDecimals digits. Each
		/// label is measured right after its text is set.
		/// </summary>
		private void UpdateMarkLabels()
		{
			for(int j = 0; j < markCount; j++)
			{
				if(IsDateMode())    // Is time series
				{
					DateTime date = UnixTimeExtensions.FromUnixSecondsLocal((long)marks[j].markValue);

					marks[j].markDateText = new LocalizedText(date.ToString("MMM d"));
					marks[j].markTimeText = new LocalizedText(date.ToString("HH:mm"));
					marks[j].markText = null;
				}
				else
				{
					marks[j].markText = new LocalizedText(marks[j].markValue.ToString("N" + horzDecimals.ToString()));
					marks[j].markDateText = null;
					marks[j].markTimeText = null;
				}

				MeasureMark(j);
			}
		}


		/// <summary>
		/// Stores the resolved text width, the wider of the date and time lines for two-line marks,
		/// and leaves 0 when there is no font or no width. The running maximum covers every entry
		/// of marks, including the spare one.
		/// </summary>
		private void MeasureMark(int markIndex)
		{
			TextRenderer font = Host.Fonts.GetFontGraphics(FontId);

			if(font == null) return;

			float value = 0;

			if(marks[markIndex].markDateText == null)
			{
				if(marks[markIndex].markText != null)
				{
					float? width = marks[markIndex].markText.ResolveNumber(font);

					if(width.HasValue)
						value = width.Value;
				}
			}
			else
			{
				float? width = marks[markIndex].markDateText.ResolveNumber(font);

				if(width.HasValue)
					value = width.Value;

				if(marks[markIndex].markTimeText != null)
				{
					width = marks[markIndex].markTimeText.ResolveNumber(font);

					if(width.HasValue && width.Value > value)
						value = width.Value;

				}
			}

			marks[markIndex].markHeight = value;

			// Update overall
			maxMarkHeight = marks.Max(mark => mark.markHeight);
		}




		/// <summary>
		/// Runs in this order: size each series' buffers, refresh all series with marks kept, place
		/// the plot rectangle, build the shared element geometry, set mark positions, redraw
		/// segments and compute vertical labels. It reruns itself once more whenever the widest
		/// vertical label changes.
		/// </summary>
		internal override void LayoutChildren()
		{
			if(axisBuffer == null) return;

			int segmentCount, minSegments;
			GetMarkRange(out segmentCount, out minSegments);

			for(int i = 0; i < AllSeries.Count; i++)
			{
				Series series = AllSeries[i];

				// Triangles per segment: 4 for Date (wick and body), 2 otherwise, the same again
				// in horzShapeBuffer for Combined, and for Date 2 volume triangles and 12 band
				// triangles. For example, 100 Date segments need 400, 200 and 1200. Counts are
				// passed as short, so a count of 32767 or more is logged and left unbuilt.
				if(segmentCount >= minSegments)
				{
					int vertexCount;

					if(options.Kind == ChartKind.Date)
					{
						vertexCount = segmentCount * 4;
					}
					else
					{
						vertexCount = segmentCount * 2;
					}

					if(series.shapeBuffer.GetTriangleCount() != vertexCount)
					{
						series.shapeBuffer.Clear();

						if(vertexCount < 32767)
						{
							series.shapeBuffer.Build((short)vertexCount);

							// A rebuilt buffer has lost its colours, so they are reapplied.
							UpdateColours();

						}
						else
						{
							Log2.Error("Too many horz values.");
						}
					}

					if(options.Kind == ChartKind.Combined)
					{
						if(series.horzShapeBuffer.GetTriangleCount() != vertexCount)
						{
							series.horzShapeBuffer.Clear();

							if(vertexCount < 32767)
							{
								series.horzShapeBuffer.Build((short)vertexCount);

								UpdateColours();

							}
							else
							{
								Log2.Error("Too many horz values.");
							}
						}
					}
					else
					{
						if(series.horzShapeBuffer.GetTriangleCount() != 0)
							series.horzShapeBuffer.Build((short)0);
					}


					if(options.Kind == ChartKind.Date)
					{
						vertexCount = segmentCount * 2;

						if(series.outlineBuffer.GetTriangleCount() != vertexCount)
						{
							series.outlineBuffer.Clear();

							if(vertexCount < 32767)
							{
								series.outlineBuffer.Build((short)vertexCount);
								UpdateColours();

							}
						}

						vertexCount = segmentCount * 12;

						if(series.fillBuffer.GetTriangleCount() != vertexCount)
						{
							series.fillBuffer.Clear();

							if(vertexCount < 32767)
							{
								series.fillBuffer.Build((short)vertexCount);
								UpdateColours();

							}
						}
					}


				}
				else
				{
					// With too few segments nothing can be drawn, so all four buffers are emptied.
					series.shapeBuffer.Clear();
					series.horzShapeBuffer.Clear();
					series.outlineBuffer.Clear();
					series.fillBuffer.Clear();

				}

			}

			// When this layout was reached from inside RefreshSeries, these calls return at once
			// because of the isRefreshing guard.
			for(int i = 0; i < AllSeries.Count; i++)
			{
				RefreshSeries(i, true);
			}

			// Date charts put the value axis on the right, others on the left; the choice moves
			// the plot edges, label column, border side and tick direction.
			if(IsDateMode()) axisOnLeft = false;
			else axisOnLeft = true;

			fixedRange = true;
			if(IsDateMode() && !fixedRange)
			{
				footerHeight = 40;
			}
			else footerHeight = 0;

			float labelPaddingX = ScaleX(options.labelPadding);
			float labelPaddingY = ScaleY(options.labelPadding);
			float vertPaddingX = ScaleX(options.vertPadding);
			float vertPaddingY = ScaleY(options.vertPadding);
			float horzPaddingX = ScaleX(options.horzPadding);
			float horzPaddingY = ScaleY(options.horzPadding);
			float markPaddingX = ScaleX(options.markPadding);
			float markPaddingY = ScaleY(options.markPadding);

			float halfMarkPaddingX = markPaddingX / 2;

			float halfVertPaddingX = vertPaddingX / 2;
			float halfVertPaddingY = vertPaddingY / 2;

			// Update the axis.
			if(axisOnLeft == true)
			{
				// The vertical axis is to the left
				plotLeft = Bounds2.X + horzPaddingX + vertLabelWidth * vertAxis.labelSize.X + markPaddingX + 3 + horzPaddingX;
				plotRight = Bounds2.X + Bounds2.W - horzPaddingX - horzPaddingX;

				// With the axis on the right, axisRight stays at the outer edge, so the horizontal
				// axis band runs under the value labels.
				axisRight = plotRight;
			}
			else
			{
				// The vertical axis is to the right
				plotLeft = Bounds2.X + horzPaddingX;
				plotRight = Bounds2.X + Bounds2.W - horzPaddingX - horzPaddingX - vertLabelWidth * vertAxis.labelSize.X - markPaddingX - 3;

				axisRight = Bounds2.X + Bounds2.W - horzPaddingX - horzPaddingX;
			}

			plotTop = Bounds2.Y + horzPaddingY;

			// Extra space before.
			if(HasFirstText() == true)
			{
				TextRenderer font = Host.Fonts.GetFontGraphics(FontId);

				if(font != null)
					plotTop += font.GetLineHeight() * OffsetY + horzPaddingY;

				else
					plotTop += 10 + horzPaddingY;
			}

			// A fixed 16 pixels plus padding is kept below the axis for the horizontal labels.
			axisBottom = Bounds2.Y + Bounds2.H - horzPaddingY - 16;

			plotBottom = axisBottom - footerHeight;

			if(axisOnLeft == true)
			{
				vertLabelX = plotLeft - markPaddingX - 3;
			}
			else
			{
				vertLabelX = plotRight + markPaddingX + 3;
			}

			topLabelY = plotTop;
			vertTitleX = vertLabelX;
			vertTitleY = plotBottom - labelPaddingY;
			horzTitleX = plotLeft + labelPaddingX;
			horzLabelY = axisBottom + markPaddingY + 3;

			endLabelX = plotRight;
			endLabelY = horzLabelY;

			// Build the border lines
			float gridHalfX = ScaleX(options.barPadding) / 2;
			float gridHalfY = ScaleY(options.barPadding) / 2;

			float borderLeft = Bounds2.X + horzPaddingX;
			float borderRight = plotRight;

			float borderTop = plotTop - gridHalfY;
			float borderBottom = axisBottom;

			borderBuffer.AddTriangleCoordinates(0, borderLeft - gridHalfX, borderTop - gridHalfY, 0, borderRight, borderTop + gridHalfY, 0, borderLeft - gridHalfX, borderTop + gridHalfY, 0);
			borderBuffer.AddTriangleCoordinates(1, borderLeft - gridHalfX, borderTop - gridHalfY, 0, borderRight, borderTop - gridHalfY, 0, borderRight, borderTop + gridHalfY, 0);

			// Vertical
			if(axisOnLeft == true)
			{
				borderBuffer.AddTriangleCoordinates(2, borderRight - gridHalfX, borderTop, 0, borderRight + gridHalfX, borderBottom, 0, borderRight - gridHalfX, borderBottom, 0);
				borderBuffer.AddTriangleCoordinates(3, borderRight - gridHalfX, borderTop, 0, borderRight + gridHalfX, borderTop, 0, borderRight + gridHalfX, borderBottom, 0);

			}
			else
			{
				borderBuffer.AddTriangleCoordinates(2, borderLeft - gridHalfX, borderTop, 0, borderLeft + gridHalfX, borderBottom, 0, borderLeft - gridHalfX, borderBottom, 0);
				borderBuffer.AddTriangleCoordinates(3, borderLeft - gridHalfX, borderTop, 0, borderLeft + gridHalfX, borderTop, 0, borderLeft + gridHalfX, borderBottom, 0);
			}

			// Vertices...
			if(axisOnLeft == true)
			{
				// Left - Vertical
				axisBuffer.AddTriangleCoordinates(0, plotLeft, plotTop, 0, plotLeft + labelPaddingX, axisBottom, 0, plotLeft, axisBottom, 0);
				axisBuffer.AddTriangleCoordinates(1, plotLeft, plotTop, 0, plotLeft + labelPaddingX, plotTop, 0, plotLeft + labelPaddingX, axisBottom, 0);

				// Bottom - Horizontal
				axisBuffer.AddTriangleCoordinates(2, plotLeft, axisBottom - labelPaddingY, 0, axisRight, axisBottom - labelPaddingY, 0, axisRight, axisBottom, 0);
				axisBuffer.AddTriangleCoordinates(3, plotLeft, axisBottom - labelPaddingY, 0, axisRight, axisBottom, 0, plotLeft, axisBottom, 0);

				if(footerHeight > 0)
				{
					footerBuffer.AddTriangleCoordinates(0, plotLeft, plotBottom - labelPaddingY, 0, axisRight, plotBottom - labelPaddingY, 0, axisRight, plotBottom, 0);
					footerBuffer.AddTriangleCoordinates(1, plotLeft, plotBottom - labelPaddingY, 0, axisRight, plotBottom, 0, plotLeft, plotBottom, 0);
				}

			}
			else
			{
				// Right - Vertical
				axisBuffer.AddTriangleCoordinates(0, plotRight - labelPaddingX, plotTop, 0, plotRight, axisBottom, 0, plotRight - labelPaddingX, axisBottom, 0);
				axisBuffer.AddTriangleCoordinates(1, plotRight - labelPaddingX, plotTop, 0, plotRight, plotTop, 0, plotRight, axisBottom, 0);

				// Bottom - Horizontal
				axisBuffer.AddTriangleCoordinates(2, plotLeft, axisBottom - labelPaddingY, 0, axisRight, axisBottom - labelPaddingY, 0, axisRight, axisBottom, 0);
				axisBuffer.AddTriangleCoordinates(3, plotLeft, axisBottom - labelPaddingY, 0, axisRight, axisBottom, 0, plotLeft, axisBottom, 0);


				if(footerHeight > 0)
				{
					footerBuffer.AddTriangleCoordinates(0, plotLeft, plotBottom - labelPaddingY, 0, axisRight, plotBottom - labelPaddingY, 0, axisRight, plotBottom, 0);
					footerBuffer.AddTriangleCoordinates(1, plotLeft, plotBottom - labelPaddingY, 0, axisRight, plotBottom, 0, plotLeft, plotBottom, 0);
				}

			}


			// Horizontal and vertical mark vertices
			if(axisOnLeft == true)
			{
				minorTickBuffer.AddTriangleCoordinates(0, plotLeft - halfMarkPaddingX, -halfVertPaddingY, 0, plotLeft, -halfVertPaddingY, 0, plotLeft, halfVertPaddingY, 0);
				minorTickBuffer.AddTriangleCoordinates(1, plotLeft - halfMarkPaddingX, -halfVertPaddingY, 0, plotLeft, halfVertPaddingY, 0, plotLeft - halfMarkPaddingX, halfVertPaddingY, 0);

				majorTickBuffer.AddTriangleCoordinates(0, plotLeft - markPaddingX, -halfVertPaddingY, 0, plotLeft, -halfVertPaddingY, 0, plotLeft, halfVertPaddingY, 0);
				majorTickBuffer.AddTriangleCoordinates(1, plotLeft - markPaddingX, -halfVertPaddingY, 0, plotLeft, halfVertPaddingY, 0, plotLeft - markPaddingX, halfVertPaddingY, 0);
			}
			else
			{
				minorTickBuffer.AddTriangleCoordinates(0, plotRight, -halfVertPaddingY, 0, plotRight + halfMarkPaddingX, -halfVertPaddingY, 0, plotRight + halfMarkPaddingX, halfVertPaddingY, 0);
				minorTickBuffer.AddTriangleCoordinates(1, plotRight, -halfVertPaddingY, 0, plotRight + halfMarkPaddingX, halfVertPaddingY, 0, plotRight, halfVertPaddingY, 0);

				majorTickBuffer.AddTriangleCoordinates(0, plotRight, -halfVertPaddingY, 0, plotRight + markPaddingX, -halfVertPaddingY, 0, plotRight + markPaddingX, halfVertPaddingY, 0);
				majorTickBuffer.AddTriangleCoordinates(1, plotRight, -halfVertPaddingY, 0, plotRight + markPaddingX, halfVertPaddingY, 0, plotRight, halfVertPaddingY, 0);
			}

			// Horizontal mark lines
			horzTickBuffer.AddTriangleCoordinates(0, -halfVertPaddingX, axisBottom, 0, halfVertPaddingX, axisBottom + markPaddingY, 0, -halfVertPaddingX, axisBottom + markPaddingY, 0);
			horzTickBuffer.AddTriangleCoordinates(1, -halfVertPaddingX, axisBottom, 0, halfVertPaddingX, axisBottom, 0, halfVertPaddingX, axisBottom + markPaddingY, 0);

			// Positions use the same slot width and start as UpdateSegment, so mark k sits on the
			// left edge of segment k, or at its centre for Date. For example, with 400 pixels of
			// usable width, 4 segments, a start of 100 and a desktop 1000 wide, mark 1 is at (100
			// + 100) / 500 = 0.4, and 0.5 in Date mode.
			if(marks != null && segmentCount >= minSegments)
			{
				float availableSpace = plotRight - plotLeft - vertPaddingX;
				float offset;

				if(axisOnLeft)
				{
					offset = labelPaddingX;
				}
				else
				{
					offset = 0;
				}

				for(int k = 0; k < segmentCount + 1; k++)
				{
					float position = k;

					// The line on the time series is half way across...
					if(IsDateMode())
					{
						position += 0.5f;
					}

					marks[k].markPosition = (decimal)(position * (availableSpace - labelPaddingX) / segmentCount + plotLeft + halfVertPaddingX + offset) / ((decimal)Host.Desktop.CurrentSize().W / 2.0M);

				}

				markSpacing = 0;

				// Pixel distance between the first two marks, converted back from the normalised
				// positions.
				if(segmentCount > 0) markSpacing = (float)(marks[1].markPosition - marks[0].markPosition) * (Host.Desktop.CurrentSize().W / 2f);
			}

			// Geometry depends on the plot edges just computed, so every segment of every series
			// with a built buffer is redrawn.
			foreach(Series series in AllSeries)
			{
				if(series.shapeBuffer.HasTriangles())
				{
					for(int i = 0; i < segmentCount; i++)
					{
						UpdateSegment(i, segmentCount);
					}
				}
			}

			if(horzAxis.showLine || horzAxis.showLabels)
			{
				float halfLine = horzAxis.lineWidth / 2;

				horzGridBuffer.AddTriangleCoordinates(0, -halfLine, plotTop, 0, halfLine, plotTop, 0, halfLine, axisBottom, 0);
				horzGridBuffer.AddTriangleCoordinates(1, -halfLine, plotTop, 0, halfLine, axisBottom, 0, -halfLine, axisBottom, 0);
			}


			if(vertAxis.showLine || vertAxis.showLabels)
			{
				float halfLine = vertAxis.lineWidth / 2;

				vertGridBuffer.AddTriangleCoordinates(0, plotLeft, -halfLine, 0, axisRight, -halfLine, 0, axisRight, halfLine, 0);
				vertGridBuffer.AddTriangleCoordinates(1, plotLeft, -halfLine, 0, axisRight, halfLine, 0, plotLeft, halfLine, 0);

				vertLabels = null;

				// Value labels run upward from vertScaleMin in steps from GetStep. For example,
				// from 13 to 87 the step is 10, top becomes 80 and vertScaleMin becomes 10.
				if(vertMax > vertMin)
				{
					decimal step;
					GetStep(vertMax - vertMin, out step);

					if(step > 0)
					{
						decimal top = vertMax;
						while(top > step)
						{
							top -= step;
						}
						top = vertMax - top;  // round down to even from right
						// Decimal % keeps the sign of the dividend, so step is added before a
						// second % to make the remainder non-negative, and a negative vertMin
						// rounds down as well. Example: vertMin -13, step 10 gives -13 - 7 = -20.
						vertScaleMin = vertMin - ((vertMin % step + step) % step);   // round down to even from left

						// The loop only reduces a positive minimum; a negative one is its own
						// bottom, so the labels from it still reach top.
						decimal bottom = Math.Max(vertScaleMin, 0);
						while(bottom > step)
						{
							bottom -= step;
						}
						bottom = vertScaleMin - bottom;  // Round down to even

						// Continuing from 13 to 87: bottom stays 10, the loop does not run, bottom
						// becomes 0, and (80 - 0) / 10 + 2 gives 10 labels, 10 through 100. Labels
						// that land above plotTop are skipped when drawn.
						int labelCount = (int)((top - bottom) / step) + 2;

						if(labelCount > 0)
						{

							vertLabels = new AxisLabel[labelCount];

							// height is negative, because topLabelY lies above vertTitleY, so
							// negating it turns the value fraction into an upward pixel distance.
							// vertMax lands at plotTop minus half the vertical padding, and
							// vertScaleMin at plotBottom minus that half and labelPadding.
							decimal height = (decimal)(topLabelY - vertTitleY);
							TextRenderer font = Host.Fonts.GetFontGraphics(FontId);

							float widest = 0;

							for(int i = 0; i < labelCount; i++)
							{
								vertLabels[i] = new AxisLabel();

								decimal value = i * step + vertScaleMin;

								vertLabels[i].label = new LocalizedText(value.ToString(
									"N" + vertDecimals.ToString()));

								if(font != null)
								{
									vertLabels[i].label.ResolveNumber(font);
								}

								if(vertLabels[i].label.CachedNumber.HasValue && vertLabels[i].label.CachedNumber.Value > widest)
									widest = vertLabels[i].label.CachedNumber.Value;

								decimal offset = (value - vertScaleMin) / (vertMax - vertScaleMin);

								offset *= -height;

								vertLabels[i].yPosition = (plotBottom - halfVertPaddingY - (float)offset - labelPaddingY) / -(Host.Desktop.CurrentSize().H / 2f);
								vertLabels[i].yPixels = plotBottom - halfVertPaddingY - (float)offset - labelPaddingY;
							}

							// Picks the finest subdivision that keeps each step above 5 pixels: a
							// 30-pixel gap fails 30 / 10 = 3 but passes 30 / 4 = 7.5, giving 4
							// ticks of -7.5 pixels each.
							tickCount = 0;

							if(labelCount > 1)
							{
								float gap = vertLabels[0].yPixels - vertLabels[1].yPixels;

								if(gap > 0)
								{
									float minGap = 5;

									if(gap / 10 > minGap)
										tickCount = 10;

									else if(gap / 4 > minGap)
										tickCount = 4;

									else if(gap / 2 > minGap)
										tickCount = 2;

									if(tickCount > 0)
									{
										tickStep = (vertLabels[1].yPosition - vertLabels[0].yPosition) / tickCount;
										tickPixelStep = -gap / tickCount;
									}
								}
							}

							// Recalculating because the text width is not up-to-date
							if(widest > 0 && widest != vertLabelWidth)
							{
								// The new width moves the plot edges, so layout reruns. It stops
								// once a pass measures the same widest label.
								vertLabelWidth = widest;
								LayoutChildren();
								return;
							}


						}
					}
				}
			}
		}

		/// <summary>
		/// Returns the exponent n where range lies above 2 times 10^n and at most 2 times 10^(n+1),
		/// limited to -15 through 15, and sets step to 10^n. A range of 74 gives 1 and step 10;
		/// 0.25 gives -1 and step 0.1. A zero range gives 0 and a zero step, and negative ranges
		/// fall through to -15.
		/// </summary>
		private static int GetStep(decimal range, out decimal step)
		{
			if(range == 0)
			{
				step = 0;
				return 0;
			}

			int num;

			if(range > 2000000000000000M)
			{
				num = 15;
			}
			else if(range > 200000000000000M)
			{
				num = 14;
			}
			else if(range > 20000000000000M)
			{
				num = 13;
			}
			else if(range > 2000000000000M)
			{
				num = 12;
			}
			else if(range > 200000000000M)
			{
				num = 11;
			}
			else if(range > 20000000000M)
			{
				num = 10;
			}
			else if(range > 2000000000M)
			{
				num = 9;
			}
			else if(range > 200000000M)
			{
				num = 8;
			}
			else if(range > 20000000M)
			{
				num = 7;
			}
			else if(range > 2000000M)
			{
				num = 6;
			}
			else if(range > 200000M)
			{
				num = 5;
			}
			else if(range > 20000M)
			{
				num = 4;
			}
			else if(range > 2000M)
			{
				num = 3;
			}
			else if(range > 200M)
			{
				num = 2;
			}
			else if(range > 20M)
			{
				num = 1;
			}
			else if(range > 2M)
			{
				num = 0;
			}
			else if(range > 0.2M)
			{
				num = -1;
			}
			else if(range > 0.02M)
			{
				num = -2;
			}
			else if(range > 0.002M)
			{
				num = -3;
			}
			else if(range > 0.0002M)
			{
				num = -4;
			}
			else if(range > 0.00002M)
			{
				num = -5;
			}
			else if(range > 0.000002M)
			{
				num = -6;
			}
			else if(range > 0.0000002M)
			{
				num = -7;
			}
			else if(range > 0.00000002M)
			{
				num = -8;
			}
			else if(range > 0.000000002M)
			{
				num = -9;
			}
			else if(range > 0.0000000002M)
			{
				num = -10;
			}
			else if(range > 0.00000000002M)
			{
				num = -11;
			}
			else if(range > 0.000000000002M)
			{
				num = -12;
			}
			else if(range > 0.0000000000002M)
			{
				num = -13;
			}
			else if(range > 0.00000000000002M)
			{
				num = -14;
			}
			else
			{
				num = -15;
			}

			step = 1;

			if(num > 0)
			{
				for(int i = 0; i < num; i++)
				{
					step = step * 10.0M;
				}
			}

			if(num < 0)
			{
				for(int i = 0; i < -(num); i++)
				{
					step = step / 10.0M;
				}
			}


			return num;
		}

		private void GetMarkRange(out int segmentCount, out int minSegments)
		{
			segmentCount = GetSegmentCount();

			if(IsCategoryMode())
			{
				minSegments = 1;
				return;
			}

			minSegments = 2;
		}

		/// <summary>
		/// Category and Date draw one bar or candle per mark; other kinds draw a segment between
		/// each pair of marks. Five marks give 5 bars, or 4 line segments.
		/// </summary>
		private int GetSegmentCount()
		{
			if(IsCategoryMode())
			{
				return markCount;
			}

			return markCount - 1;
		}
		/// <summary>
		/// Writes one segment's triangles for every series. x0 to x1 is the slot, and a value v
		/// sits at baseY - (v - vertScaleMin) / (vertMax - vertScaleMin) * (baseY - plotTop). With
		/// baseY 400, plotTop 100 and a range of 0 to 100, a value of 25 lands at 325. A range of
		/// zero or less puts everything on the base line.
		/// </summary>
		private void UpdateSegment(int index, int count)
		{
			if(index >= count) return;

			MeasureMark(index);

			foreach(Series series in AllSeries)
			{
				// Series without a built shape buffer, or with too few slots, are left alone.
				if(series.shapeBuffer.HasTriangles() && index < series.PointValues.Count)
				{
					float availableSpace = plotRight - plotLeft - ScaleX(options.vertPadding) - ScaleX(options.labelPadding);
					float offset;
					if(axisOnLeft == true) offset = ScaleX(options.labelPadding);
					else offset = 0;

					float start = plotLeft + offset + ScaleX(options.vertPadding) / 2;

					float x0 = index * availableSpace / count + start;
					float x1 = (index + 1) * availableSpace / count + start;

					float y0, y1;
					float baseY = plotBottom - ScaleY(options.labelPadding);

					float halfWidth = series.markerSize / 2;

					decimal range = vertMax - vertScaleMin;

					// Non-category kinds have one slot more than segments, so slot index + 1
					// exists. The quad is offset sideways by half the marker size along the
					// perpendicular: a flat segment (angle 0) gives sin 0 and cos halfWidth, a
					// band from y - halfWidth to y + halfWidth. Either end without a value skips
					// the segment.
					if(options.Kind == ChartKind.None || options.Kind == ChartKind.Combined)
					{
						if(series.PointValues[index].Value.HasValue && series.PointValues[index + 1].Value.HasValue)
						{
							if(range <= 0)
							{
								y0 = baseY;
							}
							else
							{
								y0 = baseY - (float)((series.PointValues[index].Value - vertScaleMin) / range).Value * (baseY - plotTop);
							}

							if(range <= 0)
							{
								y1 = baseY;
							}
							else
							{
								y1 = baseY - (float)((series.PointValues[index + 1].Value - vertScaleMin) / range).Value * (baseY - plotTop);
							}

							float angle = (float)Math.Atan2(y0 - y1, x1 - x0);

							float sin = halfWidth * (float)Math.Sin(angle);
							float cos = halfWidth * (float)Math.Cos(angle);

							if(options.Kind == ChartKind.None)
							{
								series.shapeBuffer.AddTriangleCoordinates(index * 2, x0 + sin, y0 + cos, 0, x0 - sin, y0 - cos, 0, x1 - sin, y1 - cos, 0);
								series.shapeBuffer.AddTriangleCoordinates(index * 2 + 1, x0 + sin, y0 + cos, 0, x1 - sin, y1 - cos, 0, x1 + sin, y1 + cos, 0);
							}
							else
							{
								series.horzShapeBuffer.AddTriangleCoordinates(index * 2, x0 + sin, y0 + cos, 0, x0 - sin, y0 - cos, 0, x1 - sin, y1 - cos, 0);
								series.horzShapeBuffer.AddTriangleCoordinates(index * 2 + 1, x0 + sin, y0 + cos, 0, x1 - sin, y1 - cos, 0, x1 + sin, y1 + cos, 0);
							}
						}
					}

					// Fills from the line down to the base line as two triangles; in Combined this
					// area goes in shapeBuffer under the line drawn into horzShapeBuffer above.
					if(options.Kind == ChartKind.Line || options.Kind == ChartKind.Combined)
					{
						if(series.PointValues[index].Value.HasValue && series.PointValues[index + 1].Value.HasValue)
						{
							if(range <= 0)
							{
								y0 = baseY;
							}
							else
							{
								y0 = baseY - (float)((series.PointValues[index].Value - vertScaleMin) / range).Value * (baseY - plotTop);
							}

							if(range <= 0)
							{
								y1 = baseY;
							}
							else
							{
								y1 = baseY - (float)((series.PointValues[index + 1].Value - vertScaleMin) / range).Value * (baseY - plotTop);
							}

							series.shapeBuffer.AddTriangleCoordinates(index * 2, x0, y0, 0, x1, baseY, 0, x0, baseY, 0);
							series.shapeBuffer.AddTriangleCoordinates(index * 2 + 1, x0, y0, 0, x1, y1, 0, x1, baseY, 0);
						}
					}


					// Bars run from the base line up to the value, inset by half the outline width
					// unless the slot is too narrow for it. Slots without a value are not written.
					if(options.Kind == ChartKind.Category && series.PointValues[index].Value.HasValue) // flat bars
					{
						if(range <= 0)
						{
							y0 = baseY;
						}
						else
						{
							y0 = baseY - (float)((series.PointValues[index].Value - vertScaleMin) / range).Value * (baseY - plotTop);
						}

						y1 = y0;

						float barInset = options.outlineWidth / 2;

						if(x1 - x0 <= barInset)
							barInset = 0;

						if(zoomEnabled)
						{
							float width = x1 - x0;

							x0 += width * zoomOffset;
							width *= zoomScale;

							x1 = x0 + width;
							series.shapeBuffer.AddTriangleCoordinates(index * 2, x0 + barInset, y0, 0, x1 - barInset, baseY, 0, x0 + barInset, baseY, 0);
							series.shapeBuffer.AddTriangleCoordinates(index * 2 + 1, x0 + barInset, y0, 0, x1 - barInset, y1, 0, x1 - barInset, baseY, 0);

						}
						else
						{
							// Normal mode
							series.shapeBuffer.AddTriangleCoordinates(index * 2, x0 + barInset, y0, 0, x1 - barInset, baseY, 0, x0 + barInset, baseY, 0);
							series.shapeBuffer.AddTriangleCoordinates(index * 2 + 1, x0 + barInset, y0, 0, x1 - barInset, y1, 0, x1 - barInset, baseY, 0);
						}
					}

					// A candle has a 2-pixel wick from high to low, a body inset 0.8 from the slot
					// between open and close, green when close is at least open and red otherwise,
					// and a volume bar reaching half the plot height at maxVolume. Volume 50 of
					// 100 rises a quarter of the plot height.
					if(options.Kind == ChartKind.Date)
					{
						DataPoint datum = series.PointValues[index].Datum;

						if(datum != null)
						{
							float centre = x0 + (x1 - x0) / 2;

							float wickLeft = centre - 1;
							float wickRight = centre + 1;

							float bodyLeft = x0 + 0.8f;
							float bodyRight = x1 - 0.8f;

							float volumeLeft = x0 + 0.1f;
							float volumeRight = x1 - 0.1f;

							bool rising = datum.Close >= datum.Open;

							float openY;
							if(range <= 0)
							{
								openY = baseY;
							}
							else
							{
								openY = baseY - (float)((datum.Open - vertScaleMin) / range) * (baseY - plotTop);
							}

							float highY;
							if(range <= 0)
							{
								highY = baseY;
							}
							else
							{
								highY = baseY - (float)((datum.High - vertScaleMin) / range) * (baseY - plotTop);
							}

							float lowY;
							if(range <= 0)
							{
								lowY = baseY;
							}
							else
							{
								lowY = baseY - (float)((datum.Low - vertScaleMin) / range) * (baseY - plotTop);
							}

							float closeY;
							if(range <= 0)
							{
								closeY = baseY;
							}
							else
							{
								closeY = baseY - (float)((datum.Close - vertScaleMin) / range) * (baseY - plotTop);
							}

							float volumeY;
							if(maxVolume <= 0)
								volumeY = baseY;
							else
								volumeY = baseY - (float)(datum.Volume * 0.5M / maxVolume) * (baseY - plotTop);

							// Equal open and close would give a body with no height, so each is
							// moved half a pixel apart.
							if(openY == closeY)
							{
								openY += 0.5f;
								closeY -= 0.5f;
							}

							float inset = options.outlineWidth / 2;
							if(x1 - x0 <= inset)
								inset = 0;

							series.shapeBuffer.AddTriangleCoordinates(index * 4, wickLeft + inset, highY, 0, wickRight - inset, lowY, 0, wickLeft + inset, lowY, 0);
							series.shapeBuffer.AddTriangleCoordinates(index * 4 + 1, wickLeft + inset, highY, 0, wickRight - inset, highY, 0, wickRight - inset, lowY, 0);

							if(rising == true)
							{
								series.shapeBuffer.AddTriangleCoordinates(index * 4 + 2, bodyLeft + inset, closeY, 0, bodyRight - inset, openY, 0, bodyLeft + inset, openY, 0);
								series.shapeBuffer.AddTriangleCoordinates(index * 4 + 3, bodyLeft + inset, closeY, 0, bodyRight - inset, closeY, 0, bodyRight - inset, openY, 0);
							}
							else
							{
								series.shapeBuffer.AddTriangleCoordinates(index * 4 + 2, bodyLeft + inset, openY, 0, bodyRight - inset, closeY, 0, bodyLeft + inset, closeY, 0);
								series.shapeBuffer.AddTriangleCoordinates(index * 4 + 3, bodyLeft + inset, openY, 0, bodyRight - inset, openY, 0, bodyRight - inset, closeY, 0);
							}

							float alpha = 1;

							ColourRGB colour = Colour.BlizzardBlue;
							colour = colour.Lighten(0.6f);
							ColourRGBA wickColour = new ColourRGBA(colour, alpha);

							for(int i = 0; i < 2; i++)
							{
								series.shapeBuffer.SetTriangleColour(index * 4 + i, wickColour);
							}

							for(int i = 2; i < 4; i++)
							{
								// Up/down
								if(rising == true)
								{
									colour = Colour.DarkGreen;
									series.shapeBuffer.SetTriangleColour(index * 4 + i, new ColourRGBA(colour, alpha));
								}
								else
								{
									colour = Colour.DarkRed;
									series.shapeBuffer.SetTriangleColour(index * 4 + i, new ColourRGBA(colour, alpha));
								}
							}

							// Volume.
							series.outlineBuffer.AddTriangleCoordinates(index * 2, volumeLeft + inset, volumeY, 0, volumeRight - inset, baseY, 0, volumeLeft + inset, baseY, 0);
							series.outlineBuffer.AddTriangleCoordinates(index * 2 + 1, volumeLeft + inset, volumeY, 0, volumeRight - inset, volumeY, 0, volumeRight - inset, baseY, 0);

							for(int i = 0; i < 2; i++)
							{
								colour = Colour.SlateGray;
								colour = colour.Desaturate(0.3f);
								colour = colour.Lighten(0.3f);
								series.outlineBuffer.SetTriangleColour(index * 2 + i, new ColourRGBA(colour, 1f));
							}

							// Missing neighbours fall back to this datum, so a band lies flat at
							// the first and last candles and beside empty slots.
							DataPoint previousDatum = null;

							if(index > 0)
							{
								previousDatum = series.PointValues[index - 1].Datum;
							}

							if(previousDatum == null)
							{
								previousDatum = datum;
							}

							DataPoint nextDatum = null;

							if(index < series.PointValues.Count - 1)
							{
								nextDatum = series.PointValues[index + 1].Datum;
							}

							if(nextDatum == null)
							{
								nextDatum = datum;
							}

							float bandHeight = 1;

							float firstLow, firstHigh, firstPrevLow, firstPrevHigh, firstNextLow, firstNextHigh;
							// Each of the three metadata values is a 1-pixel band that bends at
							// the slot centre: it starts at x0 halfway between the neighbour's
							// level and this one, and ends at x1 the same way. The first band's
							// four triangles get yellow, the other eight blue, all at half alpha.
							float firstY = GetIndicatorY(range, baseY, datum.Metadata.Variance, bandHeight, out firstLow, out firstHigh);
							GetIndicatorY(range, baseY, previousDatum.Metadata.Variance, bandHeight, out firstPrevLow, out firstPrevHigh, firstY);
							GetIndicatorY(range, baseY, nextDatum.Metadata.Variance, bandHeight, out firstNextLow, out firstNextHigh, firstY);

							series.fillBuffer.AddTriangleCoordinates(index * 12, x0, firstPrevLow, 0, centre, firstHigh, 0, x0, firstPrevHigh, 0);
							series.fillBuffer.AddTriangleCoordinates(index * 12 + 1, x0, firstPrevLow, 0, centre, firstLow, 0, centre, firstHigh, 0);
							series.fillBuffer.AddTriangleCoordinates(index * 12 + 2, centre, firstLow, 0, x1, firstNextHigh, 0, centre, firstHigh, 0);
							series.fillBuffer.AddTriangleCoordinates(index * 12 + 3, centre, firstLow, 0, x1, firstNextLow, 0, x1, firstNextHigh, 0);

							float secondLow, secondHigh, secondPrevLow, secondPrevHigh, secondNextLow, secondNextHigh;
							float secondY = GetIndicatorY(range, baseY, datum.Metadata.Spread, bandHeight, out secondLow, out secondHigh);
							GetIndicatorY(range, baseY, previousDatum.Metadata.Spread, bandHeight, out secondPrevLow, out secondPrevHigh, secondY);
							GetIndicatorY(range, baseY, nextDatum.Metadata.Spread, bandHeight, out secondNextLow, out secondNextHigh, secondY);

							series.fillBuffer.AddTriangleCoordinates(index * 12 + 4, x0, secondPrevLow, 0, centre, secondHigh, 0, x0, secondPrevHigh, 0);
							series.fillBuffer.AddTriangleCoordinates(index * 12 + 5, x0, secondPrevLow, 0, centre, secondLow, 0, centre, secondHigh, 0);
							series.fillBuffer.AddTriangleCoordinates(index * 12 + 6, centre, secondLow, 0, x1, secondNextHigh, 0, centre, secondHigh, 0);
							series.fillBuffer.AddTriangleCoordinates(index * 12 + 7, centre, secondLow, 0, x1, secondNextLow, 0, x1, secondNextHigh, 0);

							float thirdLow, thirdHigh, thirdPrevLow, thirdPrevHigh, thirdNextLow, thirdNextHigh;
							float thirdY = GetIndicatorY(range, baseY, datum.Metadata.Margin, bandHeight, out thirdLow, out thirdHigh);
							GetIndicatorY(range, baseY, previousDatum.Metadata.Margin, bandHeight, out thirdPrevLow, out thirdPrevHigh, thirdY);
							GetIndicatorY(range, baseY, nextDatum.Metadata.Margin, bandHeight, out thirdNextLow, out thirdNextHigh, thirdY);

							series.fillBuffer.AddTriangleCoordinates(index * 12 + 8, x0, thirdPrevLow, 0, centre, thirdHigh, 0, x0, thirdPrevHigh, 0);
							series.fillBuffer.AddTriangleCoordinates(index * 12 + 9, x0, thirdPrevLow, 0, centre, thirdLow, 0, centre, thirdHigh, 0);
							series.fillBuffer.AddTriangleCoordinates(index * 12 + 10, centre, thirdLow, 0, x1, thirdNextHigh, 0, centre, thirdHigh, 0);
							series.fillBuffer.AddTriangleCoordinates(index * 12 + 11, centre, thirdLow, 0, x1, thirdNextLow, 0, x1, thirdNextHigh, 0);

							for(int i = 0; i < 4; i++)
							{
								colour = Colour.SelectiveYellow;
								colour = colour.Desaturate(0.5f);
								colour = colour.Lighten(0.2f);
								series.fillBuffer.SetTriangleColour(index * 12 + i, new ColourRGBA(colour, 0.5f));
							}

							for(int i = 4; i < 12; i++)
							{
								colour = Colour.Blue;
								colour = colour.Darken(0.2f);
								series.fillBuffer.SetTriangleColour(index * 12 + i, new ColourRGBA(colour, 0.5f));
							}
						}
					}
				}
			}
		}
		/// <summary>
		/// Maps a value to a pixel row as UpdateSegment does. With previous given, it returns the
		/// midpoint toward previous instead: previous 200 and own 220 give 210. low and high sit
		/// half the band height either side.
		/// </summary>
		private float GetIndicatorY(decimal range, float baseY, decimal value, float height, out float low, out float high, float? previous = null)
		{
			float y;

			if(range <= 0)
			{
				y = baseY;
			}
			else
			{
				y = baseY - (float)((value - vertScaleMin) / range) * (baseY - plotTop);
			}

			if(previous.HasValue)
			{
				y = previous.Value + (y - previous.Value) * 0.5f;
			}

			low = y - (height * 0.5f);
			high = y + (height * 0.5f);

			return y;
		}

		/// <summary>
		/// Nothing is drawn while CanBeClicked is false. The control's own state is drawn first,
		/// then the graph, then text on top.
		/// </summary>
		internal override void Draw()
		{
			if(!CanBeClicked())
				return;

			base.DrawCurrentState(ResolveState());

			RefreshBounds();

			DrawGraph();

			DrawLabels();
		}

		/// <summary>
		/// Draws in this order: border, axis body, ticks, grid lines, series. Each tick and grid
		/// buffer is drawn many times under one pushed transform, translated to each label or mark
		/// position.
		/// </summary>
		private void DrawGraph()
		{
			if(options.showGrid)
			{
				borderBuffer.Draw();
			}

			if(options.showBody)
			{
				axisBuffer.Draw();

				if(footerHeight > 0)
				{
					footerBuffer.Draw();
				}
			}

			if(options.tickStyle != TickStyle.NoTicks)
			{

				Host.Renderer.PushTransform();

				if(options.tickStyle == TickStyle.InnerTicks)
				{
					if(vertLabels != null && tickCount > 0)
					{
						for(int i = 0; i < vertLabels.Length; i++)
						{
							float position = vertLabels[i].yPosition;
							float pixels = vertLabels[i].yPixels;

							// Only draw the ones that fit on the graph
							for(int j = 0; j < tickCount; position += tickStep, pixels += tickPixelStep, j++)
							{
								if(pixels > plotTop)
								{
									Host.Renderer.SetTranslation(0, position, 0);

									if(j != 0)
									{
										if(tickCount == 10 && j != 5 || tickCount == 4 && j != 2)
										{
											minorTickBuffer.Draw();
											continue;
										}
									}

									majorTickBuffer.Draw();

								}
							}
						}
					}

					if(marks != null)
					{
						for(int j = 0; j < markCount; j++)
						{
							Host.Renderer.SetTranslation((float)marks[j].markPosition, 0, 0);
							horzTickBuffer.Draw();
						}
					}
				}
				else
				{
					if(marks != null)
					{
						// The step makes the loop visit only the first and last mark, or mark 0
						// alone when markCount is 1.
						for(int j = 0; j < markCount; j += Math.Max(1, markCount - 1))
						{
							Host.Renderer.SetTranslation((float)marks[j].markPosition, 0, 0);
							horzTickBuffer.Draw();
						}
					}
				}

				Host.Renderer.PopTransform();
			}

			if(horzAxis.showLine && marks != null)
			{
				Host.Renderer.PushTransform();
				for(int j = 0; j < markCount; j++)
				{
					Host.Renderer.SetTranslation((float)marks[j].markPosition, 0, 0);
					horzGridBuffer.Draw();
				}

				Host.Renderer.PopTransform();
			}

			if(vertAxis.showLine && vertLabels != null && vertLabels.Length > 1)
			{
				Host.Renderer.PushTransform();

				// Starts at label 1, so the bottom label gets no grid line.
				for(int j = 1; j < vertLabels.Length; j++)
				{
					if(vertLabels[j].yPixels > plotTop)
					{
						Host.Renderer.SetTranslation(0, vertLabels[j].yPosition, 0);
						vertGridBuffer.Draw();
					}
				}

				Host.Renderer.PopTransform();
			}

			// Lines
			foreach(Series series in AllSeries)
			{
				if(series.outlineBuffer.HasTriangles()) series.outlineBuffer.Draw();

				if(series.shapeBuffer.HasTriangles()) series.shapeBuffer.Draw();

				if(series.horzShapeBuffer.HasTriangles()) series.horzShapeBuffer.Draw();

				if(series.fillBuffer.HasTriangles()) series.fillBuffer.Draw();
			}
		}

		/// <summary>
		/// The control's own text is drawn with the bounds cut to the band above plotTop, then the
		/// height is restored.
		/// </summary>
		private void DrawLabels()
		{
			PrepareFrame();

			TextRenderer font;

			if(HasFirstText() == true)
			{
				Dimension saved = Bounds2;
				Bounds2.H = plotTop - Bounds2.Y;
				RenderDefault();
				Bounds2.H = saved.H;
			}

			if(labels == null)
				return;

			font = Host.Fonts.GetFontGraphics(FontId);

			if(font == null)
				return;

			font.BeginDrawingDefault(1);

			// Horizontal labels are centred on their marks and share the widest label's width. A
			// label is skipped when it starts within 2 pixels of the last accepted one or runs
			// past the right edge. The first label is dropped when horzEndLabel is set, and the
			// last when vertEndLabel is set.
			if(horzAxis.showLabels == true && markCount > 0)
			{
				float lastRight = Bounds2.X + ScaleX(options.horzPadding);

				font.SetTint(horzAxis.labelColour);
				font.SetScale(horzAxis.labelSize);

				for(int j = 0; j < markCount; j++)
				{
					if(!LocalizedTextExtensions.IsNotBlank(labels.vertEndLabel) || j != markCount - 1)
					{
						if(!LocalizedTextExtensions.IsNotBlank(labels.horzEndLabel) || j != 0)
						{
							float centre = (float)marks[j].markPosition * (Host.Desktop.CurrentSize().W / 2);
							float halfWidth = maxMarkHeight / 2 * font.GetScaleX();

							float left = centre - halfWidth;
							float right = centre + halfWidth;

							if(left > lastRight + 2 && right <= Bounds2.X + Bounds2.W)
							{
								// After the first mark, text is drawn only when the last accepted
								// label has passed vertLabelX (axis on the left) or is still short
								// of it (axis on the right); lastRight still advances when text is
								// not drawn.
								if(j == 0 || (axisOnLeft == true && lastRight > vertLabelX) || (axisOnLeft == false && lastRight < vertLabelX))
								{
									if(marks[j].markDateText != null)
									{
										if(marks[j].markTimeText != null)
										{
											font.DrawTextAligned(centre, horzLabelY - 3,
												TextRenderer.HorizontalAlignment.Center, TextRenderer.VerticalAlignment.Top, marks[j].markDateText, false);

											font.DrawTextAligned(centre, horzLabelY + 3,
												TextRenderer.HorizontalAlignment.Center, TextRenderer.VerticalAlignment.Top, marks[j].markTimeText, false);

										}
										else
										{
											font.DrawTextAligned(centre, horzLabelY,
												TextRenderer.HorizontalAlignment.Center, TextRenderer.VerticalAlignment.Top, marks[j].markDateText, false);
										}
									}
									else
									{
										if(marks[j].markText != null)
										{
											font.DrawTextAligned(centre, horzLabelY,
												TextRenderer.HorizontalAlignment.Center, TextRenderer.VerticalAlignment.Top, marks[j].markText, false);
										}
									}
								}

								lastRight = right;
							}
						}
					}
				}

				PrepareFrame();
			}

			if(vertAxis.showLabels == true && vertLabels != null)
			{
				font.SetTint(vertAxis.labelColour);
				font.SetScale(vertAxis.labelSize);

				for(int j = 0; j < vertLabels.Length; j++)
				{
					// The top value label gives way when horzLabel is set and the bottom one when
					// vertLabel is set. Labels at or above plotTop are skipped.
					if(!LocalizedTextExtensions.IsNotBlank(labels.horzLabel) || j != vertLabels.Length - 1)
					{
						if(!LocalizedTextExtensions.IsNotBlank(labels.vertLabel) || j != 0)
						{
							if(vertLabels[j].yPixels > plotTop)
							{
								font.DrawTextAligned(vertLabelX, vertLabels[j].yPixels,
								axisOnLeft == true ? TextRenderer.HorizontalAlignment.Right : TextRenderer.HorizontalAlignment.Left, TextRenderer.VerticalAlignment.Bottom, vertLabels[j].label, false);
							}
						}
					}
				}

				PrepareFrame();
			}

			// Titles: horzLabel at the top of the value column, vertLabel at its foot,
			// horzEndLabel under the start of the horizontal axis, vertEndLabel under its right
			// end.
			if(LocalizedTextExtensions.IsNotBlank(labels.horzLabel))
			{
				font.DrawTextAligned(vertLabelX, topLabelY, TextRenderer.HorizontalAlignment.Right, TextRenderer.VerticalAlignment.Middle, labels.horzLabel, false);
			}

			if(LocalizedTextExtensions.IsNotBlank(labels.vertLabel))
			{
				font.DrawTextAligned(vertTitleX, vertTitleY, TextRenderer.HorizontalAlignment.Right, TextRenderer.VerticalAlignment.Bottom, labels.vertLabel, false);
			}

			if(LocalizedTextExtensions.IsNotBlank(labels.horzEndLabel))
			{
				font.DrawTextAligned(horzTitleX, horzLabelY, TextRenderer.HorizontalAlignment.Center, TextRenderer.VerticalAlignment.Top, labels.horzEndLabel, false);
			}

			if(LocalizedTextExtensions.IsNotBlank(labels.vertEndLabel))
			{
				font.DrawTextAligned(endLabelX, endLabelY, TextRenderer.HorizontalAlignment.Center, TextRenderer.VerticalAlignment.Top, labels.vertEndLabel, false);
			}

			font.EndDrawing();
		}

		/// <summary>
		/// Drops marks, labels, value labels and every series; the shared element buffers stay as
		/// they are.
		/// </summary>
		private void ClearData()
		{
			marks = null;

			labels = null;

			vertLabels = null;

			AllSeries.Clear();
		}

		#endregion Public Methods
	}
}
