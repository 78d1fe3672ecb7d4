/*
 * Implements a scrollable, multi-column table control drawn through the host's texture and font
 * managers. Columns hold widths (from percentages or an even split), offsets, alignment, style and
 * a hidden flag. Rows hold cells with text, optional scale and colour overrides, highlight styles
 * and embedded child controls. Callers set the column count, then add rows and fill them.
 * LayoutColumns and UpdateLayout turn the bounds, paddings and rows per page into contentBounds,
 * rowHeight, column geometry and a scroll bar. Draw then paints backgrounds, text and children,
 * and all of it, with hit testing and touch swiping, reads one shared fractional scrollPosition.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using App;
using Core;
using Engine;
using Microsoft.Xna.Framework;
using Vector2 = Microsoft.Xna.Framework.Vector2;

namespace DeckGenerator
{
	/// <summary>
	/// A control of kind Table whose model (columns, rows, heading) and view state (scroll,
	/// selection, sort marker, focus frame) all live in the fields below and are changed only
	/// through these public setters and the input overrides.
	/// </summary>
	public class TableView : Control
	{
        /// <summary>
        /// Chooses how UpdateRowsPerPage derives rowsPerPage. None keeps a count passed to
        /// SetSizeMode. Fit divides the height by the layout's row height. Compact and Roomy divide
        /// by that height scaled down or up, with different factors on phones.
        /// </summary>
        public enum SizeMode
        {
            None = 0,
            Fit = 1,
            Compact = 2,
            Roomy = 3,

        }

        /// <summary>
        /// Bundle handed to ApplyOptions, which forwards every field to SetStyleFlags.
        /// HeadingHeight only takes effect when it is above zero and ShowHeading is true.
        /// </summary>
        public class TableOptions
        {
            public bool ShowHeading;
            public bool AlternateRows;
            public bool UseFullRowBounds;
            public bool SelectionEnabled;
            public sbyte SelectionMode;
            public bool ClickToSelect;
            public float HeadingHeight;
        }

        /// <summary>
        /// Bundle copied by ApplyCellStyle into the padding, grid, background and border fields.
        /// All eleven values are overwritten and no relayout is triggered.
        /// </summary>
        public class CellStyle
        {
            public bool DrawOuterFrame;
            public float HorizontalPadding;
            public float BottomPadding;
            public float TopPadding;
            public bool ShowGridLines;
            public float HeadingOffset;
            public float HeadingSpacing;
            public bool ShowRowBackground;
            public float RowAlpha;
            public bool ShowCellBorder;
            public float BorderAlpha;
        }

        /// <summary>
        /// Percentage is the input LayoutColumns reads, and Width and Offset are what it writes.
        /// SetColumnStyle keeps HasScale and HasTint in step with Scale and Tint so RenderState can
        /// skip the multiplications for unstyled columns.
        /// </summary>
        public class Column
        {
            public int Percentage;
            public float Width;
            public float Offset;
            public TextRenderer.HorizontalAlignment Alignment;
            public bool HasScale;
            public Vector2 Scale;
            public bool HasTint;
            public ColourRGBA Tint;
            public bool IsHidden;
        }

        public class RowFlag
        {
            public bool IsFlagged;
        }

        /// <summary>
        /// Sort marker drawn in the heading. A ColumnIndex of -1 means no marker. ColumnDirection
        /// picks the marker texture, and SetCursor moves the old column and direction into the
        /// Previous fields when asked.
        /// </summary>
        public class SortCursor
        {
            public int ColumnIndex;
            public sbyte ColumnDirection;
            public int PreviousColumnIndex;
            public sbyte PreviousColumnDirection;
        }

        /// <summary>
        /// Cells gets as many entries as there were columns when the row was added. Background,
        /// when set, tints only the row's background texture in ApplyState, not its text.
        /// </summary>
        public class Row
        {
            public Cell2[] Cells;
            public bool IsSelected;
            public ColourRGB? Background;
        }

        /// <summary>
        /// A null in any nullable field means "use the row, column or heading default" at draw
        /// time. HighlightColour and HighlightStyle are set or cleared together by the highlight
        /// setters. ChildBounds is the inset handed to DimensionExtensions.Inset when the child is
        /// positioned.
        /// </summary>
        public class Cell2
        {
            public LocalizedText Text;
            public Vector2? Scale;
            public ColourRGBA? Colour;
            public ColourRGBA? HighlightColour;
            public TextureButtonManager.StandardButton? HighlightStyle;
            public Control ChildControl;
            public Vector2? ChildBounds;
        }

        /// <summary>
        /// ID given to the vertical scroll bar, both when the constructor creates it and when
        /// UpdateLayout creates it again after it was dropped.
        /// </summary>
        public const string ScrollBarId = "MWIN_TP_VS_ID";

		private Column[] columns = new Column[ 0 ];
		private List< Row > rows = new List< Row >( );
		private Row heading = null;
		private SizeMode sizeMode = SizeMode.None;
		private int rowsPerPage = 0;
		/// <summary>
		/// Index 0 applies to even rows and index 1 to odd rows, picked by parity in RenderState.
		/// The sbyte overloads of SetHeadingStyle write these values, and ResetState sets them back
		/// to unit scale and white.
		/// </summary>
		private Vector2[] rowScales = new Vector2[ 2 ];
		private ColourRGBA[] rowTints = new ColourRGBA[ 2 ];
		/// <summary>
		/// 0 keeps a single selected row (SelectRow clears the others). 1 and 2 allow several rows:
		/// in HandleAction, 1 extends with Shift and toggles with the right-alt alias, and 2
		/// toggles on every click.
		/// </summary>
		private sbyte selectionMode = 0;
		/// <summary>
		/// Anchor for Shift-click ranges, written by every SelectRow call. -1 after ClearSelection
		/// means there is no anchor.
		/// </summary>
		private int lastSelectedRow;
		private bool clickToSelect;
		private bool autoWidth;
		private bool showHeading = false;
		private bool selectionEnabled = false;
		private Vector2 headingScale;
		private ColourRGBA headingTint;
        bool drawColumnDividers;
        bool alternateRows = false;
        bool useFullRowBounds = false;
        bool drawOuterFrame = false;
        float horizontalPadding = 0;
        float bottomPadding = 0;
        float topPadding = 0;
        bool showCellBorder = false;
        float borderAlpha = 0;
        bool showRowBackground = false;
        bool showGridLines = false;
        float headingOffset = 0;
        float headingSpacing = 0;
        float rowAlpha = 0;
        /// <summary>
        /// Fractional index of the top row. The integer part is the first visible row and the
        /// negated fraction becomes scrollDelta, which shifts rows up by part of a row. It is held
        /// in a FloatHolder so the scroll bar can bind to it through SetValueFromHolder.
        /// </summary>
        FloatHolder scrollPosition = new FloatHolder(0);
        /// <summary>
        /// Set by UpdateLayout to contentBounds.H / rowsPerPage, or to the whole content height
        /// when rowsPerPage is not positive. Background, child and divider drawing skip their row
        /// work while it is zero.
        /// </summary>
        float rowHeight = 0;
        float headingHeight = 0;
        /// <summary>
        /// Set by the highlight setters once a colour and style pair is stored. Only RemoveAllRows,
        /// Clear and ResetState reset it, and it gates the extra highlight pass in ApplyState.
        /// </summary>
        bool hasHighlights = false;

        private SortCursor sortCursor = new SortCursor( );
        /// <summary>
        /// hasChildControls gates PositionChildren, RenderChildren and child input routing.
        /// childControls lists each embedded control once, whichever cell holds it.
        /// </summary>
        bool hasChildControls = false;
        List< Control > childControls = new List< Control >( );

        /// <summary>
        /// Set when a child control takes a press. Touch swiping is skipped while it is set, and
        /// the next release is swallowed by HandleAction, which clears it.
        /// </summary>
        bool childCaptured = false;

        /// <summary>
        /// True only when UpdateLayout found more rows than fit on a page. It narrows row bounds
        /// and the text span and switches wheel and key handling from selection moves to scrolling.
        /// </summary>
        bool scrollBarVisible = false;
        /// <summary>
        /// Area the rows occupy: inside the horizontal padding, below the heading and top padding,
        /// and narrowed by the scroll bar's width when it is shown.
        /// </summary>
        Dimension contentBounds = new Dimension( );
        /// <summary>
        /// Drives touch scrolling on phones and tablets. It is assigned last in the constructor, so
        /// LayoutChildren treats null as "not built yet".
        /// </summary>
        SwipeAnimator swipeAnimator = null;
        public Dimension GetContentBounds( ) { return this.contentBounds; }
        ScrollBar scrollBar = null;
        /// <summary>
        /// focusEnabled lets Press enter scroll mode and lets DragEnd be forwarded to the
        /// Controller. focusInitialised makes EnterScrollMode pick a start row only once until
        /// ExitScrollMode(true) resets it.
        /// </summary>
        bool focusEnabled = false;
        internal bool focusRequested = false;
        bool focusInitialised = false;
        ColourRGBA dividerColour = new ColourRGBA( 1, 1, 1, 0.5f );


		/// <summary>
		/// Asserts that the window manager and its host exist, then resets every setting through
		/// ResetState. When textures are available it creates a scroll bar at the right edge, sized
		/// from the layout's thumb width, and keeps it hidden until UpdateLayout finds more rows
		/// than fit on a page.
		/// </summary>
		public
        TableView(
            MessageWindowManager pmwin,
            string strID,
            Page parent,
            string strText,
            float fx, float fy, float fw, float fh )
            :
			base(
                pmwin,
                strID,
                parent,
                Control.ControlKind.Table,
                strText,
                "",
                fx, fy, fw, fh )
		{
			Log2.Assert( pmwin != null && pmwin.Host != null, "" );

			ResetState( );
		
			if ( pmwin.Textures != null )
			{
				// The window layout for the current layout index supplies ListThumbWidth, which
				// sets the scroll bar's width and x position.
				MessageWindowManager.WindowLayout sk = pmwin.Slots
					[
						( int ) pmwin.GetLayout( )
					];
				
				this.scrollBar
					=
					new
					ScrollBar(
                        pmwin,
						ScrollBarId,
						parent,
                        "MWIN_TEXBUT_DEFAULT",
						null,
						fx + fw - sk.ListThumbWidth,
						fy + headingHeight,
                        sk.ListThumbWidth,
						fh - headingHeight
						);

				
                scrollBar.SetRange(
					0,
					1,
					0.1,
					0.01
					);
				
				scrollBar.SetValue( 0, false );
				
				scrollBar.Hide( );

                // Fallback content width inside the padding, which ResetState has just set to 2.
                // UpdateLayout recomputes it once rows and the scroll bar are known.
                contentBounds.W = this.Bounds2.W - this.horizontalPadding - this.horizontalPadding;

			}
			else
			{
				this.scrollBar = null;

                contentBounds.W = this.Bounds2.W - this.horizontalPadding - this.horizontalPadding;
			}

            // Created last, because LayoutChildren returns early while this is still null, which
            // keeps layout from running before construction finishes.
            swipeAnimator = new SwipeAnimator( pmwin.Host );
		}


		/// <summary>
		/// Finalizer that drops the scroll bar reference, empties the columns and rows, and runs
		/// ResetState again.
		/// </summary>
		~ TableView( )
		{
            this.scrollBar = null;
			
            ClearRows( );

            ResetState( );
		}

		
		/// <summary>
		/// Restores every option to its default. Selection, alternate rows, auto width and column
		/// dividers come from Host.Settings, and the heading offset, spacing and height come from
		/// the current text metrics. Columns, rows, heading, child controls and highlights are
		/// emptied, the scroll goes to 0 and the sort marker is cleared.
		/// </summary>
		public override void
			ResetState( )
		{
			MessageWindowManager.WindowLayout sk = GetTextMetrics( );
			
			this.columns = new Column[ 0 ];
			this.rows.Clear( );

            this.heading = null;

			// Fit followed by UpdateRowsPerPage derives rowsPerPage from the current bounds
			// height, so a fresh table has a page size before any rows exist.
			this.sizeMode = SizeMode.Fit;
            this.UpdateRowsPerPage( );

			this.rowHeight = 0;
			this.showHeading = false;
            this.selectionEnabled = this.Host.Settings.TableSelectionEnabled;
            this.selectionMode = 0;
            this.lastSelectedRow = -1;
            this.clickToSelect = true;
            this.alternateRows = this.Host.Settings.TableAlternateRows;
            this.useFullRowBounds = true;
            this.drawOuterFrame = true;
            this.horizontalPadding = 2;

            this.bottomPadding = 2;

            this.topPadding = 2;
            this.showCellBorder = true;
            this.borderAlpha = 1;
            this.showRowBackground = true;
            this.showGridLines = true;
            this.headingOffset = sk.TableHeadingOffset;
            this.headingSpacing = sk.TableHeadingSpacing;
            this.rowAlpha = 0.75f;
            this.scrollPosition.SetValue( 0 );
            this.autoWidth = this.Host.Settings.TableAutoWidth;


            this.drawColumnDividers = this.Host.Settings.TableColumnDividers;

            this.hasHighlights = false;

            this.hasChildControls = false;

            this.childControls.Clear( );

			// The layout's default heading height is kept even though showHeading is false.
			// UpdateLayout ignores it until a heading is shown, but SetStyleFlags with the heading
			// hidden sets it to zero.
			this.headingHeight = sk.TableHeadingHeight;

			this.headingScale = new Vector2( 1, 1 );
            this.headingTint = new ColourRGBA( 1, 1, 1, 1 );
			for ( int i = 0; i < 2; i++ )
			{
				this.rowScales[ i ] = new Vector2( 1, 1 );
				this.rowTints[ i ] = new ColourRGBA( 1, 1, 1, 1 );
			}


            // A negative column index makes SetCursor clear both the current and the previous sort
            // column and direction.
            this.SetCursor( -1, 0, false );

            Kind = Control.ControlKind.Table;

            this.LayoutColumns( );
		}

		/// <summary>
		/// Each argument left null keeps its setting. In order they are: heading shown, alternate
		/// rows, full-row bounds for dividers, selection enabled, selection mode, click to select,
		/// and heading height. Afterwards the columns and the layout are recomputed.
		/// </summary>
		public void SetStyleFlags(
            bool? t1 = null,
            bool? t2 = null,
            bool? t3 = null,
            bool? t4 = null,
			sbyte? t5 = null,
			bool? t6 = null,
			float? t7 = null
			)
		{
            if ( t1 != null )
                this.showHeading = ( bool ) t1;


            if ( t2 != null )
                this.alternateRows = ( bool ) t2;

            if ( t3 != null )
                this.useFullRowBounds = ( bool ) t3;


            if ( t4 != null )
                this.selectionEnabled = ( bool ) t4;


			if ( t5 != null )
				this.selectionMode = ( sbyte ) t5;

			
			if ( t6 != null )
                this.clickToSelect = ( bool ) t6;

			
			// Only a positive height is stored, so passing 0 or less keeps the current heading
			// height.
			if ( t7 != null )
			{
				float fPad;
				if ( ( fPad = ( float ) t7 ) > 0 )
				{
					this.headingHeight = ( float ) t7;
				}
			}

			
			// Hiding the heading sets its height to zero. Showing it again later keeps that zero
			// unless a positive height is passed as well, for example SetStyleFlags(true, t7: 24).
			if ( ! showHeading )
			{
				this.headingHeight = 0;
            }

			this.LayoutColumns( );

            this.UpdateLayout( );
        }

		/// <summary>
		/// Every option is passed as a non-null value, so all seven settings are overwritten. A
		/// HeadingHeight of 0 or less keeps the current height.
		/// </summary>
		public void ApplyOptions(
			TableOptions options )
		{
			this.SetStyleFlags(
				options.ShowHeading,
				options.AlternateRows,
				options.UseFullRowBounds,
				options.SelectionEnabled,
				options.SelectionMode,
				options.ClickToSelect,
				options.HeadingHeight
			);
		}

		/// <summary>
		/// Forwards its argument as the heading-visible flag and leaves all other style flags as
		/// they are.
		/// </summary>
		public void
			SetHeadingVisible(
            bool striped = true
			)
		{
			this.SetStyleFlags(
				striped,
				null,
				null,
				null, 
				null,
				null,
				null
				);
		}
		

		/// <summary>
		/// Null arguments keep their values. In order: outer frame, horizontal, bottom and top
		/// padding, grid lines, heading offset, heading spacing, row background, row alpha, cell
		/// border and border alpha. Nothing is laid out again here, so padding changes show up at
		/// the next UpdateLayout or LayoutColumns, for example after AddRow.
		/// </summary>
		public void
			SetMetrics(
            bool? t1 = null,
            float? t2 = null,
            float? t3 = null,
            float? t4 = null,
            bool? t5 = null,
            float? t6 = null,
            float? t7 = null,
            bool? t8 = null,
            float? t9 = null,
            bool? t10 = null,
            float? t11 = null
			)
		{
            if ( t1 != null )
            {
                this.drawOuterFrame = ( bool ) t1;
            }


			if ( t2 != null )
			{
                this.horizontalPadding = ( float ) t2;
			}


			if ( t3 != null )
			{
                this.bottomPadding = ( float ) t3;
			}


			if ( t4 != null )
			{
                this.topPadding = ( float ) t4;
			}


            if ( t5 != null )
            {
                this.showGridLines = ( bool ) t5;
            }


            if ( t6 != null )
            {
                this.headingOffset = ( float ) t6;
            }


            if ( t7 != null )
            {
                this.headingSpacing = ( float ) t7;
            }

            if ( t8 != null )
            {
                this.showRowBackground = ( bool ) t8;
            }


            if ( t9 != null )
            {
                this.rowAlpha = ( float ) t9;
            }


            if ( t10 != null )
            {
                this.showCellBorder = ( bool ) t10;
            }

            if ( t11 != null )
            {
                this.borderAlpha = ( float ) t11;
            }
		}

		/// <summary>
		/// Copies every field of the style, with no relayout or redraw, so a later layout call is
		/// needed for padding changes to move the content area.
		/// </summary>
		public void
			ApplyCellStyle(
			CellStyle style
			)
		{
            drawOuterFrame = style.DrawOuterFrame;
            this.horizontalPadding = style.HorizontalPadding;
            this.bottomPadding = style.BottomPadding;
            this.topPadding = style.TopPadding;
            this.showGridLines = style.ShowGridLines;
            this.headingOffset = style.HeadingOffset;
            this.headingSpacing = style.HeadingSpacing;
            this.showRowBackground = style.ShowRowBackground;
            this.rowAlpha = style.RowAlpha;
            this.showCellBorder = style.ShowCellBorder;
            this.borderAlpha = style.BorderAlpha;
		}

        public void SetSelectionEnabled( bool check )
        {
            this.selectionEnabled = check;
        }

		/// <summary>
		/// Setting the mode it already has is a no-op that keeps the selection. Any real change
		/// clears all selected rows and the Shift anchor.
		/// </summary>
		public void
			SetSelectionMode(
			sbyte t1
			)
		{
			if ( this.selectionMode == t1 )
			{
				return;
			}


			this.selectionMode = t1;


			this.ClearSelection( );
		}


		/// <summary>
		/// Rows are removed before the count is checked, so even a rejected count under 1 leaves
		/// the table empty. Each new column starts with unspecified alignment, which falls back to
		/// the control's Alignment, and with unit scale and white tint. A heading row is built only
		/// if the heading is already shown, so heading visibility must be set before this call or
		/// SetHeadingTexts logs "No heading.".
		/// </summary>
		public bool
			SetColumnCount(
			int t1
			)
		{
			this.RemoveAllRows( );


			if ( t1 < 1 )
			{
				Log2.Error(
					"invalid num cols  [" + t1 + "]  (ID:  [" + this.Label + "] )"
					);
				
				return false;
			}
			this.ClearRows( );
			this.columns = new Column[ t1 ];
			for ( int i = 0; i < t1; i++ )
			{
				this.columns[ i ] = new Column
				{
					Alignment = TextRenderer.HorizontalAlignment.Unspecified,
					HasScale = false,
					Scale = new Vector2( 1, 1 ),
					HasTint = false,
					Tint = new ColourRGBA( 1, 1, 1, 1 ),
					IsHidden = false
				};
			}

			if ( this.showHeading )
			{
				this.heading = new Row( );
				this.heading.Cells = new Cell2[ t1 ];
				for ( int i = 0; i < t1; i++ )
				{
					this.heading.Cells[ i ] = new Cell2( );
				}
			}
			else
			{
				this.heading
					=
					null;
			}

			// The table draws its own cell texts, so the control's own text key is cleared.
			base.SetTextKey( ( string ) null );

            this.scrollPosition.SetValue( 0 );

            this.LayoutColumns( );

			// AddRow and SetSizeMode refuse to work until this flag is set, and only Clear resets
			// it.
			this.initialized = true;

            this.Host.RequestRedraw( );

			return true;
		}

        /// <summary>
        /// Needs SetColumnCount to have run first. None requires a positive explicit count in t2,
        /// for example SetSizeMode(None, 8) gives eight rows per page. Any other mode recomputes
        /// the count from the height. rowHeight follows at the next UpdateLayout, because only a
        /// redraw is requested here.
        /// </summary>
        public bool
            SetSizeMode(
			SizeMode t1,
			int? t2 = null 
            )
        {
            if ( ! this.initialized )
            {
                Log2.ReportNotSetup( null );

                return false;
            }

            if ( t1 == SizeMode.None )
            {
                if ( t2 == null || ( int ) t2 <= 0 )
                {
                    Log2.ReportIncorrectParameters( null );

                    return false;
                }
                sizeMode = t1;
                rowsPerPage = ( int ) t2;
            }
            else
            {
                this.sizeMode = t1;

                this.UpdateRowsPerPage( );
            }

            this.Host.RequestRedraw( );

            return true;
        }

        /// <summary>
        /// Keeps the columns and the heading. The highlight and child-control tracking is dropped
        /// with the rows, but scrollPosition is left as it is.
        /// </summary>
        public void
            RemoveAllRows( )
        {
            rows.Clear( );
			this.hasHighlights = false;
			this.hasChildControls = false;
			this.childControls.Clear( );
            this.Host.RequestRedraw( );
		}

        /// <summary>
        /// Returns the new row's index, or -1 before SetColumnCount. Each call recomputes the page
        /// size and lays out the columns, and LayoutColumns in turn calls UpdateLayout, which shows
        /// the scroll bar once the rows outnumber a page.
        /// </summary>
        public int
			AddRow( )
		{
			if ( ! this.initialized )
			{
				Log2.ReportNotSetup( null );

				return -1;
			}
			Row sz = new Row( );
			sz.Cells = new Cell2[ this.GetColumnCount( ) ];
			for ( int i = 0; i < this.GetColumnCount( ); i++ )
			{
				sz.Cells[ i ] = new Cell2( );
			}

            sz.IsSelected = false;

			this.rows.Add( sz );

            UpdateRowsPerPage( );

			this.LayoutColumns( );

            this.Host.RequestRedraw( );

			return this.rows.Count - 1;
		}

		/// <summary>
		/// Adds a row and fills its cells in column order, returning -1 without touching texts when
		/// AddRow fails.
		/// </summary>
		public int
			AddRowWithTexts(
			string[] t1
			)
		{
			int t2 = AddRow( );

			if ( t2 < 0 )
			{
				return t2;
			}

			this.SetRowTexts(
				t2,
				t1
				);

			return t2;
		}

		public int
			GetRowCount( )
		{
			return rows.Count;
		}

		public int
			GetColumnCount( )
		{
			return this.columns.Length;
		}

		/// <summary>
		/// All heading texts are cleared first, so columns with no matching entry end up null.
		/// Extra entries are ignored, and too few only log a warning. Example: three columns and
		/// {"A","B"} give A, B and null.
		/// </summary>
		public void
			SetHeadingTexts(
			string[] t1
			)
		{
			if ( heading == null )
			{
				Log2.Error( "No heading." );
				return;
			}

			foreach ( Cell2 cf in this.heading.Cells )
			{
				cf.Text = null;
			}

			if ( t1.Length < this.heading.Cells.Length )
			{
				Log2.Warn( "Not enough texts." );
			}

			for ( int i = 0; i < t1.Length; i++ )
			{
				if ( i < this.heading.Cells.Length )
				{
					this.heading.Cells[ i ].Text = new LocalizedText( t1[ i ] );
				}
			}
		}

		/// <summary>
		/// Each heading cell gets a new LocalizedText built from the given entry's key. A null
		/// entry produces a text with a null key.
		/// </summary>
		public void
			SetHeadingTexts(
			LocalizedText[] t1
			)
		{
			if ( heading == null )
			{
				Log2.Error( "No heading." );
				return;
			}

			foreach ( Cell2 cf in this.heading.Cells )
			{
				cf.Text = null;
			}

			if ( t1.Length < this.heading.Cells.Length )
			{
				Log2.Warn( "Not enough texts." );
			}

			for ( int i = 0; i < t1.Length; i++ )
			{
				if ( i < this.heading.Cells.Length )
				{
					this.heading.Cells[ i ].Text = new LocalizedText( t1[ i ]?.GetKey( ) );
				}
			}
		}

		/// <summary>
		/// Sets the text of heading cell t1 and fails with a logged error when there is no heading
		/// or the index is out of range. The overloads taking a row and a column address body cells
		/// instead.
		/// </summary>
		public void
			SetCellText(
			int t1,
			LocalizedText t2
			)
		{
			if ( heading == null )
			{
				Log2.Error( "No heading." );
				return;
			}

			if ( t1 < 0 || t1 >= this.heading.Cells.Length )
			{
				Log2.Error( "Bad col num: " + t1 );
				return;
			}

			this.heading.Cells[ t1 ].Text = t2;
		}
		
		/// <summary>
		/// Wraps the string in a LocalizedText and stores it as heading cell t1's text.
		/// </summary>
		public void
			SetCellText(
			int t1,
			string t2
			)
		{
			this.SetCellText(
				t1,
				new LocalizedText( t2 )
				);
		}

        /// <summary>
        /// Writes t1 into the Scale of heading cells. A negative t2 applies it to every column,
        /// otherwise only to the column whose index equals t2, so an out-of-range t2 changes
        /// nothing and logs nothing.
        /// </summary>
        public void SetColumnColour( Vector2? t1, int t2 = -1 )
        {
            if ( heading == null )
            {
                Log2.Error( "No heading." );
                return;
            }

            for ( int i = 0; i < heading.Cells.Length; i++ )
            {
                if ( t2 < 0 || i == t2 )
                {
                    heading.Cells[ i ].Scale = t1;
                }
            }
        }


        /// <summary>
        /// The Vector2(float) constructor fills both components, so heading text is scaled
        /// uniformly.
        /// </summary>
        public void SetColumnScale( float t1, int t2 = -1 )
        {
            SetColumnColour(
                new Vector2( t1 ),
                t2
            );
        }


		

		/// <summary>
		/// Writes t1 into heading cell Colour, for all columns when t2 is negative. A non-null
		/// colour replaces the font tint multiplied by headingTint in RenderState, and null
		/// restores that default.
		/// </summary>
		public void
			SetColumnColour(
			ColourRGBA? t1,
			int t2 = -1
			)
		{
			if ( heading == null )
			{
				Log2.Error( "No heading." );
				return;
			}

			for ( int i = 0; i < heading.Cells.Length; i++ )
			{
				if ( t2 < 0 || i == t2 )
				{
					heading.Cells[ i ].Colour = t1;
				}
			}
		}

        public void SetColumnColour( ColourRGB t1 )
        {
            SetColumnColour( new ColourRGBA(t1), -1 );
        }
		

		/// <summary>
		/// Same rules as SetHeadingTexts, applied to body row t1: its cells are cleared, then
		/// filled from t2 in order, and extras are ignored.
		/// </summary>
		public void
			SetRowTexts(
			int t1,
			string[] t2
			)
		{
			if ( t1 < 0 || t1 >= this.rows.Count )
			{
				Log2.Error( "Bad row: " + t1 );
				return;
			}


			Row se = this.rows[ t1 ];
			
			foreach ( Cell2 cf in se.Cells )
			{
				cf.Text = null;
			}

			if ( t2.Length < se.Cells.Length )
			{
				Log2.Warn( "Not enough texts." );
			}

			for ( int i = 0; i < t2.Length; i++ )
			{
				if ( i < se.Cells.Length )
				{
					se.Cells[ i ].Text = new LocalizedText( t2[ i ] );
				}
			}
		}

		/// <summary>
		/// Replaces the text of one body cell, leaving its scale, colour, highlight and child
		/// control alone.
		/// </summary>
		public void
			SetCellText(
			int t1,
			int t2,
			string t3
			)
		{
			if ( t1 < 0 || t1 >= this.rows.Count )
			{
				Log2.Error( "Bad row: " + t1 );
				return;
			}


			Row se = this.rows[ t1 ];

			if ( t2 < 0 || t2 >= se.Cells.Length )
			{
				Log2.Error( "Bad col: " + t2 );
				return;
			}

			se.Cells[ t2 ].Text = new LocalizedText( t3 );
		}


		/// <summary>
		/// Returns null, after logging, for a row or column outside the table. Otherwise it returns
		/// the text stored in the cell, which may itself be null.
		/// </summary>
		public LocalizedText
			GetCellText(
			int t1,
			int t2
			)
		{
			if ( t1 < 0 || t1 >= this.rows.Count )
			{
				Log2.Error( "Bad row: " + t1 );
				return null;
			}


			Row se = this.rows[ t1 ];

			if ( t2 < 0 || t2 >= se.Cells.Length )
			{
				Log2.Error( "Bad col: " + t2 );
				return null;
			}

			return se.Cells[ t2 ].Text;
		}
		

		/// <summary>
		/// Writes t2 into the Scale of every cell in row t1. RenderState multiplies this scale by
		/// the font scale, the row-parity scale and, when set, the column scale.
		/// </summary>
		public void
			SetRowBackground(
			int t1,
			Vector2? t2
			)
		{
			if ( t1 < 0 || t1 >= this.rows.Count )
			{
				Log2.Error( "Bad row: " + t1 );
				return;
			}


			Row se = this.rows[ t1 ];

			for ( int i = 0; i < se.Cells.Length; i++ )
			{
				se.Cells[ i ].Scale = t2;
			}
		}

		
		/// <summary>
		/// Wraps the factor in a uniform Vector2 and applies it to the whole row through the
		/// Vector2? overload.
		/// </summary>
		public void SetRowScale(
			int t1,
			float t2,
            int t3 = -1
			)
		{
			SetRowBackground(
				t1,
				new Vector2( t2 )
			);
		}

		
		/// <summary>
		/// Writes t2 into the Colour of every cell in row t1. In RenderState a cell Colour replaces
		/// the row-parity tint and is multiplied only by the column tint. This differs from the
		/// ColourRGB? overload, which sets the row background.
		/// </summary>
		public void
			SetRowBackground(
			int t1,
			ColourRGBA? t2
			)
		{
			if ( t1 < 0 || t1 >= this.rows.Count )
			{
				Log2.Error( "Bad row: " + t1 );
				return;
			}


			Row se = this.rows[ t1 ];

			for ( int i = 0; i < se.Cells.Length; i++ )
			{
				se.Cells[ i ].Colour = t2;
			}
		}

        
		/// <summary>
		/// Converts the RGB colour to RGBA and applies it to every cell's text colour in the row.
		/// </summary>
		public void
			SetRowColour(
			int t1,
			ColourRGB t2
			)
		{
			SetRowBackground(
				t1,
				new ColourRGBA( t2 )
				);
		}


		
		/// <summary>
		/// Writes t3 into the Scale of a single cell. Null returns the cell to the row and column
		/// scaling.
		/// </summary>
		public void
			SetCellColour(
			int t1,
			int t2,
			Vector2? t3
			)
		{
			if ( t1 < 0 || t1 >= this.rows.Count )
			{
				Log2.Error( "Bad row: " + t1 );
				return;
			}


			Row se = this.rows[ t1 ];

			if ( t2 < 0 || t2 >= se.Cells.Length )
			{
				Log2.Error( "Bad col: " + t2 );
				return;
			}

			se.Cells[ t2 ].Scale = t3;

		}

		
		/// <summary>
		/// Uniform scale for one cell, passed through the Vector2? overload.
		/// </summary>
		public void
			SetCellScale(
			int t1,
			int t2,
			float t3
			)
		{
			this.SetCellColour(
				t1,
				t2,
				new Vector2( t3 )
				);
		}
		
		/// <summary>
		/// Writes t3 into one cell's text Colour. Null makes the cell use the row-parity tint
		/// again.
		/// </summary>
		public void
			SetCellColour(
			int t1,
			int t2,
			ColourRGBA? t3
			)
		{
			if ( t1 < 0 || t1 >= this.rows.Count )
			{
				Log2.Error( "Bad row: " + t1 );
				return;
			}


			Row se = this.rows[ t1 ];

			if ( t2 < 0 || t2 >= se.Cells.Length )
			{
				Log2.Error( "Bad col: " + t2 );
				return;
			}

			se.Cells[ t2 ].Colour = t3;

		}

		
		/// <summary>
		/// A null argument is cast to ColourRGBA? because a bare null would match the Vector2?,
		/// ColourRGBA? and ColourRGB? overloads equally.
		/// </summary>
		public void
			SetCellColour(
			int t1,
			int t2,
			ColourRGB? t3
			)
		{
            if ( t3 != null )
            {
                SetCellColour( t1, t2, new ColourRGBA( ( ColourRGB ) t3 ) );
            }
            else
            {
                SetCellColour( t1, t2, ( ColourRGBA? ) null );
            }
            
		}


		
		/// <summary>
		/// Same as passing null colour: the cell falls back to the row-parity tint.
		/// </summary>
		public void
			ClearCellColour(
			int t1,
			int t2
			)
		{
			SetCellColour( t1, t2, ( ColourRGBA? ) null );
		}


		
		/// <summary>
		/// Despite taking an index named like a column, t1 is checked against the rows and sets the
		/// highlight on every cell of that row. Colour and style must both be set or both be null,
		/// and any other mix is rejected. Clearing with two nulls leaves hasHighlights true, so the
		/// highlight pass still runs but draws nothing for that row.
		/// </summary>
		public void
			SetColumnStyle(
			int t1,
			ColourRGBA? t3,
			TextureButtonManager.StandardButton? t4
			)
		{
			if ( t3 != null && t4 == null ||
                t3 == null && t4 != null
                )
			{
				Log2.ReportIncorrectParameters( null );
                return;
			}

			if ( t1 < 0 || t1 >= this.rows.Count )
			{
				Log2.Error( "Bad row: " + t1 );
                return;
			}


			Row se = this.rows[ t1 ];

			for ( int i = 0; i < se.Cells.Length; i++ )
			{
				se.Cells[ i ].HighlightColour = t3;
				se.Cells[ i ].HighlightStyle = t4;
			}

			if ( t3 != null && t4 != null )
			{
				this.hasHighlights = true;
			}
		}

		/// <summary>
		/// Wraps the RGB colour. A null style therefore counts as a mismatched pair and is rejected
		/// by the overload it calls.
		/// </summary>
		public void
			SetRowHighlight(
			int t1,
			ColourRGB t3,
			TextureButtonManager.StandardButton? t4
			)
		{
			SetColumnStyle(
				t1,
				new ColourRGBA( t3 ),
				t4
			);
		}


		
		/// <summary>
		/// Same pairing rule as the row version, applied to one cell after the row and column are
		/// checked.
		/// </summary>
		public void
            SetCellHighlight(
			int t1,
			int t2,
			ColourRGBA? t3,
			TextureButtonManager.StandardButton? t4
			)
		{
			if ( t3 != null && t4 == null ||
                     t3 == null && t4 != null
			)
			{

				Log2.ReportIncorrectParameters( null );
                return;
			}

			if ( t1 < 0 || t1 >= this.rows.Count )
			{
				Log2.Error( "Bad row: " + t1 );
				return;
			}


			Row se = this.rows[ t1 ];

			if ( t2 < 0 || t2 >= se.Cells.Length )
			{
				Log2.Error(
					"Bad col: " + t2
					);
				return;
			}

			se.Cells[ t2 ].HighlightColour = t3;
			se.Cells[ t2 ].HighlightStyle = t4;

			if ( t3 != null && t4 != null )
			{

				this.hasHighlights = true;
			}
		}

		/// <summary>
		/// Converts the RGB colour to RGBA, so a null style is rejected as a mismatched pair.
		/// </summary>
		public void
            SetCellHighlight(
			int t1,
			int t2,
			ColourRGB t3,
			TextureButtonManager.StandardButton? t4
			)
		{
			SetCellHighlight(
				t1,
				t2,
				new ColourRGBA( t3 ),
				t4
				);
		}
		


		
		/// <summary>
		/// Stores the row background colour that ApplyState uses to tint that row's background
		/// texture. The tint uses rowAlpha when rowAlpha is in [0,1) and full alpha otherwise.
		/// </summary>
		public void
			SetRowBackground(
			int t1,
			ColourRGB? t2
			)
		{
			if ( t1 < 0 || t1 >= this.rows.Count )
			{
				Log2.Error( "Bad row: " + t1 );
				return;
			}


			Row se = this.rows[ t1 ];

			se.Background = t2;
		}
		

		/// <summary>
		/// Embeds t3 in a cell. Any control already in that cell is removed from the child list,
		/// and the new one has Detach called on it and is added only once. Passing null just
		/// empties the cell, and hasChildControls stays true. t5 is an optional inset, and
		/// positions are recomputed at once. Returns false for a bad row or column.
		/// </summary>
		public bool
			SetCellControl(
			int t1,
			int t2,
			Control t3,
			Vector2? t5 = null
			)
		{

			if ( t1 < 0 || t1 >= this.rows.Count )
			{
				Log2.Error( "Bad row: " + t1 );
				return false;
			}


			Row se = this.rows[ t1 ];

			if ( t2 < 0 || t2 >= se.Cells.Length )
			{
                Log2.Error( "Bad col: " + t2 );
				return false;
			}

			if ( se.Cells[ t2 ].ChildControl != null )
			{
				if ( this.childControls.Contains( se.Cells[ t2 ].ChildControl ) )
				{
					this.childControls.Remove( se.Cells[ t2 ].ChildControl );
				}
			}

			se.Cells[ t2 ].ChildControl = t3;
			se.Cells[ t2 ].ChildBounds = t5;


			if ( t3 != null )
			{
				this.hasChildControls = true;
				t3.Detach();
				if ( ! this.childControls.Contains( t3 ) )
					this.childControls.Add( t3 );
                PositionChildren();
			}

			return true;
		}


		/// <summary>
		/// Recomputes rowsPerPage from the bounds height. Integer truncation can give zero when the
		/// control is shorter than one row, and the drawing and bounds methods then refuse to work.
		/// Example with height 300 and a row height of 32: Fit gives 9, desktop Compact divides by
		/// 21.12 for 14, desktop Roomy by 38.4 for 7, phone Compact by 25.6 for 11 and phone Roomy
		/// by 48 for 6.
		/// </summary>
		public void
			UpdateRowsPerPage( )
		{
			if ( sizeMode == SizeMode.None )
				return;

			// The base row height is picked from this table by the host's current layout index.
			float fButtonH = ( new float[ 5 ] {
				20,
				32,
				44,
				18,
				26
			} )[ ( int ) Host.Host.GetLayout( AppGame.Layout.Unset ) ];

			float fHeight = this.Bounds2.H;

			if ( sizeMode == SizeMode.Fit )
			{
				rowsPerPage = ( int ) ( fHeight / fButtonH );
			}
			else
			{
                if ( PlatformDetector.IsPhoneActive( ) )
                {
                    if ( sizeMode == SizeMode.Compact )
                        rowsPerPage = ( int ) ( fHeight / ( fButtonH * 0.8f ) );
                    else if ( sizeMode == SizeMode.Roomy )
                        rowsPerPage = ( int ) ( fHeight / ( fButtonH * 1.5f ) );
                    else
                        rowsPerPage = ( int ) ( fHeight / ( fButtonH * 0.6f ) );
                }
                else
                {
                    if ( sizeMode == SizeMode.Compact )
                    rowsPerPage = ( int ) ( fHeight / ( fButtonH * 0.66f ) );
                else if ( sizeMode == SizeMode.Roomy )
                    rowsPerPage = ( int ) ( fHeight / ( fButtonH * 1.2f ) );
                else
                    rowsPerPage = ( int ) ( fHeight / ( fButtonH * 0.4f ) );
                }
            }
		}


		/// <summary>
		/// t2 of 1 or more selects, 0 deselects, and a negative value toggles. t3 asks for an event
		/// and t4 carries its modifiers. Returns false only for a non-table kind, an empty table or
		/// an out-of-range row. lastSelectedRow is updated even on a deselect.
		/// </summary>
		public bool
			SelectRow(
			int t1,
			sbyte t2 = 1,
            bool t3 = false,
            sbyte t4 = 0
			)
		{
            if ( Kind != Control.ControlKind.Table )
            {
                Log2.Error( "Button is not a panel" );
                return false;
            }

            if ( this.rows.Count <= 0 )
            {
                Log2.Error( "No rows" );
                return false;
            }

            if ( t1 < 0 || t1 >= this.rows.Count )
            {
                Log2.Error(
					"Bad row number [ [" + t1 + " ]]"
					);
				return false;
			}
			
			lastSelectedRow = t1;

			Row sz = this.rows[ t1 ];


			if ( t2 >= 1 )
				sz.IsSelected = true;
			else if ( t2 == 0 )
				sz.IsSelected = false;
			else
				sz.IsSelected = !sz.IsSelected;


			// In single-selection mode, selecting a row clears every other row. Deselecting leaves
			// the others untouched.
			if ( sz.IsSelected && this.selectionMode == 0 )
			{
				for ( int i = 0; i < this.rows.Count; i++ )
				{
					if ( i != t1 )
					{
						this.rows[ i ].IsSelected = false;
					}
				}
			}
			


            // Scrolls as little as needed to bring the row into view. A row above the top becomes
            // the first visible row, and a row below the page becomes the last. Example with 5
            // rows per page at scroll 10 and row 17: scroll becomes 13, showing rows 13 to 17.
            if ( t1 < ( int ) scrollPosition.GetValue( ) )
			{
				scrollPosition.SetValue( (float) t1 );
			}
            else if ( t1 >= ( int ) scrollPosition.GetValue( ) + rowsPerPage )
            {
                scrollPosition.SetValue( ( float ) ( t1 - rowsPerPage + 1 ) );
            }

            UpdateLayout( );


            // The index is written into whichever holder is bound, cast to sbyte or byte for the
            // narrower kinds.
            if ( Binding.Kind == Control.SourceKind.Int )
            {
                if ( Binding.IntValue != null )
                    Binding.IntValue.SetValue( t1 );
            }
            else if ( Binding.Kind == Control.SourceKind.SByte )
            {
                if ( Binding.SByteValue != null )
                    Binding.SByteValue.SetValue( ( sbyte ) t1 );
            }
            else if ( Binding.Kind == Control.SourceKind.Byte )
            {
                if ( Binding.ByteValue != null )
                    Binding.ByteValue.SetValue( ( byte ) t1 );
            }


            // With t3 set and IsBusy(false) true, an event carrying the selection state, row index
            // and modifiers is activated. Otherwise the click handler runs, and a false result
            // from it returns before the redraw request.
            if ( t3 && IsBusy( false ) )
			{
                Control.ControlEvent sl = CreateEventArgs( );

				sl.WasSelected = sz.IsSelected;

				sl.CaretIndex = t1;

                sl.Modifiers = t4;

				base.Activate( sl );
			}
			else if ( !this.RunClickHandler( ) )
			{
				return true;
			}
				
			Host.RequestRedraw( );
			return true;
		}


		/// <summary>
		/// Counts rows whose IsSelected flag is set, and returns 0 for an empty table.
		/// </summary>
		public int
			CountSelectedRows( )
		{
			if ( rows.Count <= 0 )
			{
				return 0;
			}

			int ch = 0;

			for ( int i = 0; i < rows.Count; i++ )
			{
				if ( rows[ i ].IsSelected )
					ch++;
			}

			return ch;
		}

		/// <summary>
		/// Lowest selected index or -1. Single-selection paths such as HandleCommand and
		/// HandleScroll treat this as the current row.
		/// </summary>
		public int
			GetFirstSelectedRow( )
		{
			if ( rows.Count <= 0 )
			{
				return -1;
			}

			for ( int i = 0; i < rows.Count; i++ )
			{
				if ( rows[ i ].IsSelected )
					return i;
			}

			return -1;
		}


		public List< int >
			GetSelectedRows( )
		{
			List< int > jj = new List< int >( );

			if ( rows.Count <= 0 )
			{
				return jj;
			}

			for ( int i = 0; i < rows.Count; i++ )
			{
				if ( rows[ i ].IsSelected )
					jj.Add( i );
			}

			return jj;
		}


		/// <summary>
		/// Returns the row index of the ch-th selected row, counting from zero. Example: with rows
		/// 2, 5 and 9 selected, ch 1 gives 5 and ch 3 gives -1.
		/// </summary>
		public int
			GetSelectedRowIndex(
			int ch
			)
		{
			if ( rows.Count <= 0 )
			{
				return -1;
			}

			int i2 = 0;

			for ( int i = 0; i < rows.Count; i++ )
			{
				if ( rows[ i ].IsSelected )
				{
					if ( ch == i2 )
					{
						return i;
					}

					i2++;
				}
			}

			return -1;
		}


        /// <summary>
        /// Puts row t1 at the top with no upper clamp, so scrolling to one of the last rows leaves
        /// empty space below it. Out-of-range rows are ignored.
        /// </summary>
        public void ScrollToRow( int t1 )
        {
            if ( rows.Count <= 0 || t1 < 0 || t1 >= rows.Count )
            {
                return;
            }

            scrollPosition.SetValue( ( float ) t1 );

            UpdateLayout( );
        }

		
		/// <summary>
		/// Does nothing when the table holds fewer rows than a page. Otherwise the last page is
		/// shown, and a redraw is requested only if the position changed. Example: 23 rows with 5
		/// per page sets scroll to 18, showing rows 18 to 22.
		/// </summary>
		public void
			ScrollToEnd( )
		{

			if ( rows.Count <= 0 )
				return;

			if ( rows.Count < rowsPerPage )
				return;

            float prevScroll = scrollPosition.GetValue( );
            scrollPosition.SetValue( ( float ) ( rows.Count - rowsPerPage ) );
            UpdateLayout( );

            if (this.scrollPosition.GetValue() != prevScroll)
				Host.RequestRedraw( );
		}

		/// <summary>
		/// Truncates the fractional scroll to a row index and clamps negative scroll values to 0.
		/// </summary>
		public int
			GetFirstVisibleRow( )
		{
			if ( this.scrollPosition.GetValue( ) < 0 )
				return 0;
			else
				return ( int ) this.scrollPosition.GetValue( );
		}

		
        /// <summary>
        /// Page end clamped to the last row, so an empty table returns -1. It uses the unclamped
        /// integer scroll, unlike GetFirstVisibleRow.
        /// </summary>
        public int
			GetLastVisibleRow( )
		{
            int t = ( int ) this.scrollPosition.GetValue() + rowsPerPage-1;

            if ( t >= rows.Count )
            {
                return rows.Count-1;
            }
			else
			{
                return t;
			}
		}


        /// <summary>
        /// Example: first 10 and last 14 give 12. With no rows, integer division of -1 by 2 gives
        /// 0, so the result is 0.
        /// </summary>
        public int GetMiddleVisibleRow( )
        {
            int fp = GetFirstVisibleRow();
            int tp = GetLastVisibleRow();

            int ch = fp + ( tp - fp ) / 2;

			if ( ch < 0 )
				return 0;
			else
				return ch;
		}

		
		/// <summary>
		/// Example: 3 rows, 5 per page and scroll 0 give a last row of 2 and a count of 3. The
		/// result is never negative.
		/// </summary>
		public
			int
			GetVisibleRowCount( )
		{
            int t1_1 = GetFirstVisibleRow();
            int t2_1 = GetLastVisibleRow() - t1_1 + 1;

			if ( t2_1 < 0 )
			{
				return 0;
			}
			else
			{
                return t2_1;
			}
		}


		
		/// <summary>
		/// Converts a page offset into an absolute row index without checking it against the row
		/// count.
		/// </summary>
		public int
			GetRowAtOffset(
			int t1
			)
		{
			return GetFirstVisibleRow( ) + t1;
		}

		/// <summary>
		/// t1 is an offset within the visible page, and t2 a column. The x position adds the widths
		/// of all earlier columns, hidden ones counting as zero. Example with scroll 3.25, t1 1,
		/// rowHeight 20 and content top 40: (3 + 1 - 3 - 0.25) × 20 + 40 = 55.
		/// </summary>
		public bool
			GetCellBounds(
			int t1,
			int t2,
			out Dimension pt2b1
			)
		{
			pt2b1 = default;

			
			if (
				t2 < 0 ||
                t2 >= columns.Length
				)
			{
				Log2.Error( "Column does not exist" );
				
				return false;
			}
			
			if ( rowsPerPage <= 0 )
			{
				Log2.Error( " ["
					+ this.Label + " ]: NUM PER PAGE <= 0" );
				return false;
			}



            float scrollFp = -( scrollPosition.GetValue() - ( int ) scrollPosition.GetValue() );

            float y = ( ( GetFirstVisibleRow() + t1 - ( int ) scrollPosition.GetValue() + scrollFp ) * this.rowHeight ) + this.contentBounds.Y;
			float x = this.Bounds2.X + this.horizontalPadding;

			for ( int i = 0; i < t2; i++ )
				x += this.columns[ i ].Width;

			pt2b1.X = x;
			pt2b1.Y = y;
			pt2b1.W = columns[t2].Width;
			pt2b1.H = this.rowHeight;

			return true;
		}
		
		/// <summary>
		/// t1 is an absolute row. Rows outside a window one row wider than the page on each side
		/// are rejected, so partly visible rows still get bounds: at scroll 3.5 with 5 per page,
		/// rows 2 to 8 pass. Y uses the full fractional scroll, for example row 4 at scroll 2.5
		/// with height 20 and top 40 lands at 70. The width excludes the scroll bar when it is
		/// shown.
		/// </summary>
		public bool
			GetRowBounds(
			int t1,
			out Dimension pt2b1
			)
		{
			pt2b1 = default;

            
            if ( t1 < 0 || t1 < ( int ) ( scrollPosition.GetValue() - 1 ) || t1 >= ( int ) ( scrollPosition.GetValue() + 1 ) + rowsPerPage )
            {
                return false;
            }


			if ( rowsPerPage <= 0 )
			{
				return false;
			}

			float lH = this.contentBounds.H / ( float ) rowsPerPage;

			pt2b1.X
				=
				this.Bounds2.X + this.horizontalPadding;

            pt2b1.W
                =
                this.Bounds2.W - this.horizontalPadding - this.horizontalPadding;

            pt2b1.Y
                =
                ( ( float ) t1 - this.scrollPosition.GetValue( ) ) * lH
                +
                this.contentBounds.Y;

            pt2b1.H
                =
                lH;

            if (this.scrollBarVisible)
            {
                pt2b1.W -= this.GetTextMetrics().ListScrollBarWidth;
            }

			return true;
        }

		/// <summary>
		/// Same row window and row height as GetRowBounds, but x and width come from the column's
		/// Offset and Width. The scroll bar width is not subtracted.
		/// </summary>
		public bool
			GetCellBounds2(
			int t1,
			int t2,
			out Dimension ptCol
			)
		{
			ptCol = default;

			if ( t1 < 0 || t1 < ( int ) ( scrollPosition.GetValue() - 1 ) || t1 >= ( int ) ( scrollPosition.GetValue() + 1 ) + rowsPerPage)
			{
				return false;
			}

            
			if ( t2 < 0 || t2 >= columns.Length )
			{
				return false;
			}

			if ( rowsPerPage <= 0 )
			{
				return false;
			}

			float lH = this.contentBounds.H / ( float ) rowsPerPage;

			ptCol.X
				=
				this.Bounds2.X
				+
				this.horizontalPadding
				+
				this.columns[ t2 ].Offset;
			ptCol.W
				=
				this.columns[ t2 ].Width;

			ptCol.Y
				=
				( ( float ) t1 - this.scrollPosition.GetValue( ) ) * lH
				+
				this.contentBounds.Y;
			
			ptCol.H
				=
				lH;

			return true;
        }

        /// <summary>
        /// Returns a y coordinate. It is the bottom of the control while the scroll bar is shown or
        /// when the last visible row's first cell has no bounds (for example an empty table).
        /// Otherwise it is the bottom of that cell, which is where short content ends.
        /// </summary>
        public float GetViewWidth()
        {
            if (scrollBarVisible)
                return Bounds2.Bottom;

            Dimension last;
            if ( !GetCellBounds2( GetLastVisibleRow(), 0, out last ) )
                return Bounds2.Bottom;

            return last.Bottom;
        }

        
		/// <summary>
		/// Clears every selected flag and the Shift anchor. An empty table returns early, leaving
		/// lastSelectedRow untouched.
		/// </summary>
		public
            void
			ClearSelection( )
		{
			if ( rows.Count <= 0 )
			{
				return;
			}

            for ( int i = 0; i < rows.Count; i++ )
            {
                rows[ i ].IsSelected = false;
            }

			lastSelectedRow = -1;

            Host.RequestRedraw();
		}

        /// <summary>
        /// Marks every row selected without firing events, updating the binding or moving the Shift
        /// anchor.
        /// </summary>
        public void
            SelectAllRows()
        {
            if (rows.Count <= 0)
            {
                return;
            }

            for (int i = 0; i < rows.Count; i++)
            {
                rows[i].IsSelected = true;
            }

            Host.RequestRedraw();
        }

        /// <summary>
        /// Stored only. Column widths change at the next LayoutColumns, and any later
        /// SetColumnPercentage switches it off again.
        /// </summary>
        public void
            SetAutoWidth(
            bool t1
            )
        {
            autoWidth = t1;
        }

        /// <summary>
        /// Needs one entry per column. A total other than 100 is rescaled in the caller's own
        /// array, with truncation: {1,1,2} becomes {25,25,50}, while {1,1,1} becomes {33,33,33},
        /// totalling 99. A total of 0 is left alone, and LayoutColumns then falls back to equal
        /// widths. The columns are laid out once at the end.
        /// </summary>
        public void
			SetColumnPercentages(
			int[] t1
			)
		{
            if (t1 == null || t1.Length != columns.Length)
			{
                Log2.Error( "Does not match columns." );
				return;
			}

            int sum = t1.Sum();
            if (sum != 100 && sum > 0)
            {
                float df = 100f / sum;

                for (int i3 = 0; i3 < t1.Length; i3++)
                {
                    t1[i3] = (int)(t1[i3] * df);
                }
			}

			for ( int i = 0; i < t1.Length; i++ )
			{
				this.SetColumnPercentage(
					i,
					t1[ i ],
					false
					);
			}

			this.LayoutColumns( );
		}
		
		/// <summary>
		/// Accepts 0 to 100. A value of 0 marks the column as sharing whatever LayoutColumns leaves
		/// unassigned. Storing any percentage turns auto width off, and t3 false defers the
		/// relayout to the caller.
		/// </summary>
		public void
			SetColumnPercentage(
			int t1,
			int percentOfTotal,
            bool t3 = true
			)
		{
			if ( t1 < 0 ||
                 t1 >= columns.Length
				)
			{
				Log2.Error( "Column does not exist [ [" + t1 + " ]]" );
				return;
			}
			
			if ( percentOfTotal < 0 ||
				 percentOfTotal > 100
				)
			{
				Log2.Error(
					"Invalid percentage: [ [" + percentOfTotal + " ]]"
					);
				return;
			}
            

			this.columns[ t1 ].Percentage = percentOfTotal;
			
			this.autoWidth = false;

            if ( t3 )
			{
				this.LayoutColumns( );
			}
        }

		/// <summary>
		/// Needs exactly one alignment per column and applies each in order.
		/// </summary>
		public void
            SetColumnAlignments(
			TextRenderer.HorizontalAlignment[] t1
            )
		{
			if ( t1 == null ||
				 t1.Length != columns.Length )
			{
				Log2.Error( "Does not match columns." );
				return;
			}

			for ( int i = 0; i < t1.Length; i++ )
			{
				this.SetColumnAlignment(
					i,
					t1[ i ]
					);
			}
        }

		/// <summary>
		/// Unspecified makes RenderState use the control's own Alignment for this column.
		/// </summary>
		public void
            SetColumnAlignment(
            int t1,
			TextRenderer.HorizontalAlignment t2
			)
		{
			if ( t1 < 0 ||
				 t1 >= columns.Length
				)
			{
				Log2.Error( "Column does not exist [ [" + t1 + " ]]" );
				return;
			}

			this.columns[ t1 ].Alignment = t2;
        }

		/// <summary>
		/// Hidden columns get width 0 in LayoutColumns. Every drawing and child loop skips
		/// zero-width columns, and their offsets equal the next column's.
		/// </summary>
		public void
            SetColumnHidden(
			int t1,
			bool t2 = true
			)
		{
			if ( t1 < 0 ||
				 t1 >= columns.Length
				)
			{
				Log2.Error( "Column does not exist [ [" + t1 + " ]]" );
				return;
			}

			this.columns[ t1 ].IsHidden = t2;
			this.LayoutColumns( );
		}

        
		/// <summary>
		/// Null resets to unit scale or white. The heading scale multiplies the font scale for
		/// every heading cell. The heading tint is used only for cells without their own Colour,
		/// since a cell Colour replaces it.
		/// </summary>
		public void
			SetHeadingStyle(
			Vector2? t1,
			ColourRGBA? t2
			)
		{
			if ( t1 != null )
			{
				this.headingScale = new Vector2(
					( ( Vector2 ) t1 ).X,
					( ( Vector2 ) t1 ).Y
					);
			}
			else
			{
				this.headingScale = new Vector2( 1, 1 );
			}

			if ( t2 != null )
			{
				this.headingTint = new ColourRGBA(
					( ColourRGBA ) t2
					);
			}
			else
			{
				this.headingTint = new ColourRGBA( 1, 1, 1, 1 );
			}
		}

		
		/// <summary>
		/// A negative scale component keeps the current one. A negative value in any of R, G and B
		/// keeps all three current channels, and a negative alpha keeps the current alpha. Example:
		/// (-1, 2, 0.5, 0.5, 0.5, -1) keeps the x scale and alpha and sets y to 2 and the colour to
		/// grey.
		/// </summary>
		public void
			SetHeadingStyle(
			float t1,
			float t2,
			float t3,
			float t4,
			float t5,
			float t6
			)
		{
			Vector2 t7
				=
				new Vector2(
					t1,
					t2
					);

			if ( t1 < 0 )
			{
				t7.X
					=
					this.headingScale.X;
			}

			if ( t2 < 0 )
			{
				t7.Y
					=
					this.headingScale.Y;
			}

			ColourRGBA t8
				=
				new ColourRGBA(
					t3,
					t4,
					t5,
					t6
					);

			if ( t3 < 0 ||
				 t4 < 0 ||
				 t5 < 0
				)
			{
				t8.R
					=
					this.headingTint.R;
				
				t8.G
					=
					this.headingTint.G;
				
				t8.B
					=
					this.headingTint.B;
			}

			if ( t6 < 0 )
			{
				t8.A
					=
					this.headingTint.A;
			}

			this.SetHeadingStyle(
				t7,
				t8
				);
			Host.RequestRedraw( );
		}
		

		/// <summary>
		/// Sets the row-parity scale and tint, not the heading: t1 of 0 targets even rows, 1 odd
		/// rows and -1 both. Null resets to unit scale or white. Any other t1 changes nothing but
		/// still requests a redraw.
		/// </summary>
		public void
			SetHeadingStyle(
			sbyte t1,
			Vector2? t2,
			ColourRGBA? t3
			)
		{
			for ( int i = 0; i < 2; i++ )
			{
				if ( t1 == i ||
					 t1 == -1
					)
				{
					if ( t2 != null )
					{
						this.rowScales[ i ]
							=
							new Vector2(
								( ( Vector2 ) t2 ).X,
								( ( Vector2 ) t2 ).Y
								);
					}
					else
					{
						this.rowScales[ i ]
							=
							new Vector2( 1, 1 );
					}

					if ( t3 != null )
					{
						this.rowTints[ i ]
							=
							new ColourRGBA(
								( ColourRGBA ) t3
								);
					}
					else
					{
						this.rowTints[ i ]
							=
							new ColourRGBA( 1, 1, 1, 1 );
					}
				}
			}

			Host.RequestRedraw( );
		}
		

		/// <summary>
		/// Unlike the heading float overload, negative values are not treated as "keep current"
		/// here and are passed straight through.
		/// </summary>
		public void
			SetHeadingStyle(
			sbyte t1,
			float t2,
			float t3,
			float t4,
			float t5,
			float t6,
			float t7
			)
		{
			Vector2 t8
				=
				new Vector2(
					t2,
					t3
					);

			ColourRGBA t9
				=
				new ColourRGBA(
					t4,
					t5,
					t6,
					t7
					);
			
			this.SetHeadingStyle(
				t1,
				t8,
				t9
				);
		}
		
		/// <summary>
		/// Sets a column's scale and tint, with null meaning unit scale or white. HasScale and
		/// HasTint are recomputed by exact comparison with 1, so (1,1) and white turn the column
		/// multiplications off in RenderState.
		/// </summary>
		public void
			SetColumnStyle(
			int t1,
			Vector2? t2,
			ColourRGBA? t3
			)
		{
			if ( 
				 t1 < 0 ||
				 t1 >= columns.Length
				)
			{
				Log2.Error( "Column does not exist [ [" + t1 + " ]]" );
				return;
			}

			Column t4 = this.columns[ t1 ];

			if ( t2 != null )
			{
				t4.Scale
					=
					new Vector2(
						( ( Vector2 ) t2 ).X,
						( ( Vector2 ) t2 ).Y
						);
			}
			else
			{
				t4.Scale
					=
					new Vector2( 1, 1 );
			}

			if ( t3 != null )
			{
				t4.Tint
					=
					new ColourRGBA(
						( ColourRGBA ) t3
						);
			}
			else
			{
				t4.Tint
					=
					new ColourRGBA( 1, 1, 1, 1 );
			}

			if ( t4.Scale.X != 1 ||
				 t4.Scale.Y != 1
				)
			{
				t4.HasScale
					=
					true;
			}
			else
			{
				t4.HasScale
					=
					false;
			}

			if ( t4.Tint.R != 1 ||
				 t4.Tint.G != 1 ||
				 t4.Tint.B != 1 ||
				 t4.Tint.A != 1
				)
			{
				t4.HasTint
					=
					true;
			}
			else
			{
				t4.HasTint
					=
					false;
			}


			Host.RequestRedraw( );
		}

		
		/// <summary>
		/// Builds the vector and colour from plain floats and applies them through the nullable
		/// overload, so both flags are recomputed.
		/// </summary>
		public void
			SetColumnStyle(
			int t1,
			float t2,
			float t3,
			float t4,
			float t5,
			float t6,
			float t7
			)
		{
			Vector2 t8
				=
				new Vector2(
					t2,
					t3
					);

			ColourRGBA t9
				=
				new ColourRGBA(
					t4,
					t5,
					t6,
					t7
					);
			
			this.SetColumnStyle(
				t1,
				t8,
				t9
				);
		}
		
		/// <summary>
		/// A negative t1 clears both the current and the previous marker. Otherwise, when t3 is set
		/// and the previous column differs from the current, the current column and direction are
		/// saved as previous before t1 becomes current. A negative direction keeps the current one,
		/// and ApplyState picks the marker texture from whether the direction is non-zero.
		/// </summary>
		public void
			SetCursor(
			int t1,
			sbyte selected,
			bool t3
			)
		{
			SortCursor pt = this.sortCursor;
			
			if ( t1 < 0 )
			{
				pt.ColumnIndex = -1;
				pt.ColumnDirection = 0;
				pt.PreviousColumnIndex = -1;
				pt.PreviousColumnDirection = 0;
			}
			else
			{
				if ( t3 && pt.PreviousColumnIndex != pt.ColumnIndex )
				{
					pt.PreviousColumnIndex = pt.ColumnIndex;
					pt.PreviousColumnDirection = pt.ColumnDirection;
				}

				pt.ColumnIndex = t1;
				if ( selected >= 0 )
				{
					pt.ColumnDirection = selected;
				}
			}

			Host.RequestRedraw( );
		}

		
		private SortCursor
			GetSortCursor( )
		{
			return this.sortCursor;
		}

		
		/// <summary>
		/// Returns at once when there are no columns. UpdateLayout runs first, so contentBounds.W
		/// already accounts for the scroll bar. The available width then takes the horizontal
		/// padding off both sides again: a 200-wide control with padding 2 gives 196 for the
		/// content and 192 for the columns.
		/// </summary>
		public void LayoutColumns( )
		{
			if ( this.columns.Length == 0 )
			{
				return;
			}

			this.UpdateLayout( );

			float fw = this.contentBounds.W - this.horizontalPadding - this.horizontalPadding;

			// Visible columns share the width equally, for example three visible columns of 192
			// get 64 each. Hidden columns get zero, and if every column is hidden the widths stay
			// as they were.
			if ( this.autoWidth )
			{
                int numSet = 0;
				for ( int i = 0; i < this.columns.Length; i++ )
				{
					if ( !this.columns[ i ].IsHidden )
					{
						numSet++;
					}
				}

				if ( numSet > 0 )
				{
					for ( int i = 0; i < this.columns.Length; i++ )
					{
						if ( !this.columns[ i ].IsHidden )
						{
							this.columns[ i ].Width
								=
								fw / ( float ) numSet;
						}
						else
						{
							this.columns[ i ].Width
								=
								0;
						}
					}
				}
			}
			else
			{
				int t1 = 0;
				for ( int i = 0; i < this.columns.Length; i++ )
				{
					if ( !this.columns[ i ].IsHidden )
					{
                        t1 += columns[ i ].Percentage;
                    }
				}

				// With no positive percentage among the visible columns, auto width is switched on
				// permanently and the layout is redone as an equal split.
				if ( t1 <= 0 )
				{
					this.autoWidth = true;
					this.LayoutColumns( );
        
					return;
				}

                float multiplyer = 1;

                // A total of 100 or more is scaled down to fit. Example: 60 and 60 use a
                // multiplier of 100/120, so each column gets half the width. Visible columns at 0
                // percent end up with zero width in this case.
                if ( t1 >= 100 )
                {
                    multiplyer = 100f / t1;

                    for ( int i = 0; i < this.columns.Length; i++ )
                    {
                        if ( !this.columns[ i ].IsHidden )
                        {
                            this.columns[ i ].Width
                                =
                                fw * multiplyer * this.columns[i].Percentage * 0.01f;
                        }
                        else
                        {
                            this.columns[ i ].Width
                                =
                                0;
                        }
                    }
                }
                else
                {
                    int numUnset = 0;
                    for ( int i = 0; i < this.columns.Length; i++ )
                    {
                        if ( this.columns[ i ].Percentage <= 0 && !this.columns[ i ].IsHidden )
                        {
                            numUnset++;
                        }
                    }

                    // When every visible column has a percentage and the total is under 100, the
                    // widths are scaled up to fill the space: 30 and 20 become 60% and 40%.
                    if ( numUnset == 0 )
                    {
                        multiplyer = 100f / t1;

                        for ( int i = 0; i < this.columns.Length; i++ )
                        {
                            if ( !this.columns[ i ].IsHidden )
                            {
                                this.columns[ i ].Width
                                    =
                                    fw * multiplyer * this.columns[i].Percentage * 0.01f;
                            }
                            else
                            {
                                this.columns[ i ].Width
                                    =
                                    0;
                            }
                        }
                    }
                    else
                    {
						// Columns with a percentage keep it exactly, and the visible zero-percent
						// columns split the remainder. Example: 50, 0, 0 gives 50%, 25% and 25%.
						float percentDiv
							=
							( 100 - t1 )
							/
							( float ) numUnset;

						for ( int i = 0; i < this.columns.Length; i++ )
						{
							if ( this.columns[ i ].Percentage > 0 && !this.columns[ i ].IsHidden )
							{
								this.columns[ i ].Width
									=
									fw * this.columns[ i ].Percentage * 0.01f;
							}
							else if ( !this.columns[ i ].IsHidden )
							{
								this.columns[ i ].Width
									=
									fw * percentDiv * 0.01f;
							}
							else
							{
								this.columns[ i ].Width
									=
									0;
							}
						}
					}
				}
			}


			// Offsets accumulate every earlier width, hidden columns included at zero.
			// GetCellBounds2 and the scroll-bar-free cell rectangles depend on them.
			this.columns[ 0 ].Offset = 0;
			for ( int i = 1; i < this.columns.Length; i++ )
			{
				this.columns[ i ].Offset
					=
					this.columns[ i - 1 ].Offset
					+
					this.columns[ i - 1 ].Width;
			}

			Host.RequestRedraw( );
		}

		
		/// <summary>
		/// Returns an empty string for out-of-range indices. Otherwise it returns the cell text's
		/// key, or null when the cell has no text.
		/// </summary>
		public string
			GetCellTextAt(
			int t1,
			int t3
			)
		{
			if (
				 t1 < 0 ||
				 t1 >= rows.Count
				)
			{
				return "";
			}

			if (
				 t3 < 0 ||
				 t3 >= rows[ t1 ].Cells.Length
				)
			{
				return "";
			}

			return LocalizedTextExtensions.GetKeyOrNull( rows[ t1 ].Cells[ t3 ].Text );
		}

		/// <summary>
		/// Selects the first row whose cell in column t3 matches t4 according to EqualsText. No
		/// event is requested, so SelectRow runs the click handler instead. An invalid column never
		/// matches and returns false.
		/// </summary>
		public bool
			SelectRowContaining(
			int t3,
			string t4
			)
		{
			for ( int i = 0; i < rows.Count; i++ )
			{
				if (
					 t3 >= 0 &&
					 t3 < rows[ i ].Cells.Length &&
					 LocalizedTextExtensions.EqualsText( rows[ i ].Cells[ t3 ].Text, t4 )
					)
				{
					SelectRow( i, 1 );
					return true;
				}
			}
			return false;
		}

        /// <summary>
        /// Centres the lowest selected row, and does nothing when no row is selected.
        /// </summary>
        public void
            ScrollToSelected()
        {
            int k1 = GetFirstSelectedRow();
            if (k1 < 0)
            {
                return;
            }

            CenterRow(k1);

            Host.RequestRedraw();
        }


		/// <summary>
		/// Scrolls so the row sits in the middle of the page, within [0, Count - rowsPerPage]. The
		/// second clamp to 0 is needed when all rows fit, because that upper limit is then
		/// negative. Examples: 30 rows, 6 per page, row 28 gives 25, clamped to 24. With 4 rows and
		/// 6 per page the limit is -2, which is clamped back to 0.
		/// </summary>
		public void
			CenterRow(
			int idx
			)
		{
			if (
				idx < 0 ||
				idx >= rows.Count
				)
			{
                return;
			}


            scrollPosition.SetValue( ( float ) ( idx - rowsPerPage / 2 ) );

            if ( scrollPosition.GetValue() < 0 )
			{
                scrollPosition.SetValue( 0 );
			}

            if ( scrollPosition.GetValue() > this.rows.Count - this.rowsPerPage )
			{
                scrollPosition.SetValue( this.rows.Count - this.rowsPerPage );
			}

            if ( scrollPosition.GetValue() < 0 )
			{
                scrollPosition.SetValue( 0 );
            }
			
			UpdateLayout( );
            Host.RequestRedraw( );
		}
		

        /// <summary>
        /// A selection on the first page scrolls back to the top rather than centring it, which
        /// keeps the first rows from being pushed down the page.
        /// </summary>
        public void EnsureSelectionVisible()
        {
            int sel = GetFirstSelectedRow();
            if ( sel < 0 )
            {
                return;
            }

			if ( sel < rowsPerPage )
			{
                scrollPosition.SetValue( 0 );
                UpdateLayout();
                return;
			}
            ScrollToSelected( );
        }

        /// <summary>
        /// Needs a table with selection enabled. The holder is bound through BindInt and its
        /// current value is selected, with t2 choosing whether an event fires. SelectRow then
        /// writes the index back through the new binding.
        /// </summary>
        public bool SelectRowFromHolder( IntHolder t1, bool t2 )
        {
            if ( Kind != Control.ControlKind.Table )
            {
                return false;
            }

            if ( !this.selectionEnabled )
            {
                Log2.Error( "Selection not active" );
                return false;
            }

            if ( !base.BindInt( t1, 1 ) )
			{
				return false;
			}

			this.SelectRow( t1.GetValue( ), 1, t2 );

			return true;
		}


		/// <summary>
		/// Same as the IntHolder overload, binding an sbyte holder and widening its value to an int
		/// row index.
		/// </summary>
		public bool SelectRowFromHolder( SByteHolder t1, bool t2 )
		{
			if ( Kind != Control.ControlKind.Table )
			{
				return false;
			}

			if ( !this.selectionEnabled )
			{
				Log2.Error( "Selection not active" );
				return false;
			}
			if ( !base.BindSByte( t1 ) )
			{
				return false;
			}

			this.SelectRow( ( int ) t1.GetValue( ), 1, t2 );

			return true;
		}

		/// <summary>
		/// Selects the row named by the bound holder's current value. With no int, sbyte or byte
		/// binding, nothing happens.
		/// </summary>
		public void ActivateSelectedRow( bool t1 )
		{
			if ( Kind != Control.ControlKind.Table )
			{
				return;
			}

			if ( !selectionEnabled )
			{
				Log2.Error( "Selection not active" );
				return;
			}

            switch (Binding.Kind)
            {
                case Control.SourceKind.SByte:
                    this.SelectRow((int)Binding.SByteValue.GetValue(), 1, t1);
                    break;
                case Control.SourceKind.Byte:
                    this.SelectRow((int)Binding.ByteValue.GetValue(), 1, t1);
                    break;
                case Control.SourceKind.Int:
                    this.SelectRow(Binding.IntValue.GetValue(), 1, t1);
                    break;
                default:
                    break;
            }
        }




		/// <summary>
		/// Recomputes contentBounds and rowHeight, configures touch swiping, and creates, positions
		/// or drops the scroll bar. Returns true only when there are more rows than a page holds.
		/// Example with a shown heading: bounds height 200, top padding 2, heading 24 and bottom
		/// padding 2 give a content height of 172, and 8 rows per page give a rowHeight of 21.5.
		/// </summary>
		public bool
			UpdateLayout( )
		{
			MessageWindowManager.WindowLayout sk = this.GetTextMetrics( );

            this.contentBounds.X = this.Bounds2.X + this.horizontalPadding;
            this.contentBounds.W = this.Bounds2.W - this.horizontalPadding - this.horizontalPadding;
            if ( this.showHeading )
            {
                this.contentBounds.H = this.Bounds2.H - this.topPadding - this.headingHeight - this.bottomPadding;
                this.contentBounds.Y = this.Bounds2.Y + this.topPadding + this.headingHeight;
            }
            else
            {
                // With no heading, bottomPadding is used on both top and bottom and no heading
                // height is taken: after ResetState headingHeight still holds the layout's
                // default, kept for a heading turned on later.
                this.contentBounds.H = this.Bounds2.H - this.bottomPadding - this.bottomPadding;
                this.contentBounds.Y = this.Bounds2.Y + this.bottomPadding;
            }

			if ( this.rowsPerPage <= 0 )
			{
				this.rowHeight = this.contentBounds.H;
			}
			else
			{
                this.rowHeight = this.contentBounds.H / this.rowsPerPage;
            }


            // On touch devices the swipe range runs from 0 to Count - rowsPerPage and starts at
            // the current scroll. The width loses the thumb width when every row fits. The span
            // argument rescales the page by the heading: 8 rows, height 200 and heading 24 give 8
            // × 200 / 176 ≈ 9.09.
            if (PlatformDetector.IsPhoneOrTablet())
            {
                Dimension dim = this.Bounds2;

                if (this.rowsPerPage >= this.rows.Count)
                {
                    dim.W -= sk.ListThumbWidth;
                }


                if ( rows.Count > 0 && rowsPerPage > 0 )
                {
                    float fBottomMax;

                    if ( rowsPerPage >= rows.Count )
                        fBottomMax = 0;
                    else
                        fBottomMax = rows.Count - rowsPerPage;

                    this.swipeAnimator.Configure(
                        dim,
                        true,
                        false,
                        0,
                        0,
                        0,
                        0,
                        0,
                        false,
                        true,
                        this.scrollPosition.GetValue( ),
                        0,
                        fBottomMax,
                        ( rowsPerPage * this.Bounds2.H ) / ( this.Bounds2.H - this.headingHeight ),
                        0,
                        true,
                        1
                        );
                }
                else
                {
                    this.swipeAnimator.Disable( );
                }
            }
            

			// When every row fits, an existing scroll bar has its click handler cleared and is
			// dropped, and scrolling returns to the top. Children are still repositioned before
			// returning false.
			if ( rowsPerPage >= rows.Count )
			{
                this.scrollBarVisible = false;

				if ( this.scrollBar != null )
				{
					this.scrollBar.SetClickHandler(
						( Control.ControlHandler ) null,
						0,
						0,
						false
						);
					this.scrollBar = null;
                    this.scrollPosition.SetValue( 0 );
                }

                PositionChildren();

                return false;
            }
            else if ( this.scrollBar == null )
            {

                this.scrollBar
    = new ScrollBar(
        Host,
        ScrollBarId,
        Canvas,
        "MWIN_TEXBUT_DEFAULT",
        null,
        0,
        0,
        1,
        1
        );


                this.scrollBar.SetRange(
                    0,
                    1,
                    0.1,
                    0.01
                    );

                this.scrollBar.SetValue(
                    0,
                    false
                    );
            }


			// The scroll bar sits inside the right padding and spans the same vertical band as the
			// content. Its range runs from 0 to Count - rowsPerPage, with rowsPerPage and 1 as its
			// last two values, and it is bound to scrollPosition. The content then narrows by the
			// bar's width.
			if ( this.scrollBar != null )
            {
                Dimension pt2b1
					=
					new Dimension
						{
							X = this.Bounds.X + this.Bounds.W - this.horizontalPadding - sk.ListThumbWidth,
							W = sk.ListThumbWidth,
							Y = 0,
							H = 0
						};

                this.scrollBar.Show();

				if ( this.showHeading )
				{
					pt2b1.Y = this.Bounds.Y + this.topPadding + this.headingHeight;
					pt2b1.H = this.Bounds.H - this.topPadding - this.bottomPadding - this.headingHeight;
				}
				else
				{
					pt2b1.Y = this.Bounds.Y + this.bottomPadding;
					pt2b1.H = this.Bounds.H - this.bottomPadding - this.bottomPadding;
				}

				this.scrollBar.SetBounds(
					pt2b1
					);

				this.scrollBar.Show();
				
				this.scrollBar.SetRange(
					0,
					rows.Count
					-
					rowsPerPage,
					rowsPerPage,
					1
					);

				this.scrollBar.SetValueFromHolder(
					scrollPosition,
                    1,
					false
					);

                this.contentBounds.W = this.Bounds2.W - this.horizontalPadding - this.horizontalPadding - this.scrollBar.Bounds.W;

                // While the pointer is over the table, the new or moved scroll bar is pressed as
                // well so its hover state matches the table's.
                if ( base.IsHovered( ) )
                {
                    this.scrollBar.Press();
                }
            }

            this.scrollBarVisible = true;

            PositionChildren( );

			return true;
		}
        

        /// <summary>
        /// Returns early while construction is still under way. Otherwise it recomputes the page
        /// size, the columns and the layout in that order, because each step reads what the
        /// previous one wrote.
        /// </summary>
        internal override void LayoutChildren()
        {
            if ( swipeAnimator == null )
            {
                return;
            }

            this.UpdateRowsPerPage();
            this.LayoutColumns();
            this.UpdateLayout();
            this.Host.RequestRedraw();
        }
        
        
		/// <summary>
		/// Returns false when the control is not ready, and after NotifyPressed on desktop. On
		/// touch devices it advances the swipe animation unless the scroll bar is being dragged,
		/// copies the animator's offset into scrollPosition, moves children to match and syncs the
		/// scroll bar with the new value.
		/// </summary>
		internal override bool
			ProcessInput( )
		{
            if ( !IsReady() )
            {
                return false;
            }

			NotifyPressed( );

			if ( !PlatformDetector.IsPhoneOrTablet( ) )
			{
				return false;
			}

			if ( this.swipeAnimator.IsEnabled( ) )
			{
                if (scrollBar == null || !scrollBar.IsDragging())
                {
                    this.swipeAnimator.Update();
                    this.scrollPosition.SetValue(this.swipeAnimator.GetOffsetY());
                    this.PositionChildren();
                    if (scrollBar != null)
                    {
                        scrollBar.ApplyBoundValue(false);
                    }
                }
			}

            return true;
        }

		
        /// <summary>
        /// Paint order: the optional outer frame, backgrounds, highlights and dividers in
        /// ApplyState, cell text in RenderState, embedded controls, the OnDraw callback, then the
        /// scroll bar inside its own clip. The bounds are refreshed last.
        /// </summary>
        internal override void Draw()
        {
            if ( !this.CanBeClicked( ) )
			{
                return;
            }

            TextureButtonManager.ButtonState2 nk = this.ResolveState();

            if ( this.drawOuterFrame )
            {
                base.DrawCurrentState(
                    nk
                    );
            }

            this.ApplyState(
                nk
                );

            this.RenderState(
                nk
                );

            this.RenderChildren();

            if ( this.OnDraw != null )
            {
                this.OnDraw(
                    this,
                    this.Bounds2,
                    nk,
                    this.DrawArgument
                    );
            }

            if ( this.scrollBar != null )
			{
				ApplyScissorToSource( );

				this.scrollBar.DrawFrame( );

                EndClip();
            }

            RefreshBounds();

            this.NotifyPressed();
        }


        /// <summary>
        /// Draws everything except the text: the heading frame and sort marker, row backgrounds,
        /// highlight tiles and column dividers. Each section sets its own clip through
        /// UpdateScrollBounds and closes it with EndClip.
        /// </summary>
        internal override void
			ApplyState(
			TextureButtonManager.ButtonState2 t1
			)
        {
            TextureButtonManager textures = this.Host.Textures;
            float scrollDelta;

            if ( this.showHeading )
            {
                this.UpdateScrollBounds( true );

                if ( this.showCellBorder )
                {
                    TextureButtonManager.ButtonState2 state = TextureButtonManager.ButtonState2.Normal;

                    if ( !this.IsActive4 )
                    {
                        state = TextureButtonManager.ButtonState2.Disabled;
                    }

                    ColourRGBA borderColour = new ColourRGBA( 1, 1, 1, this.borderAlpha );

                    textures.DrawButtonAt(
                        textures.GetStandardButtonIndex( TextureButtonManager.StandardButton.StandardButton19 ),
                        state,
                        this.Bounds2.X + this.horizontalPadding,
                        this.Bounds2.Y + this.topPadding,
                        this.Bounds2.W - this.horizontalPadding - this.horizontalPadding,
                        this.headingHeight,
                        borderColour
                        );
                }

                // The marker sits at the right edge of the sort column, found by adding the widths
                // up to and including that column. It is a third of the heading height and centred
                // vertically: with a heading of 24 the marker is 8 square and starts 8 below the
                // heading's top.
                SortCursor cursor = this.sortCursor;

                if ( cursor.ColumnIndex >= 0 && cursor.ColumnIndex < this.columns.Length )
                {
                    float markerX = this.Bounds2.X + this.horizontalPadding;

                    for ( int i = 0; i <= cursor.ColumnIndex; i++ )
                    {
                        markerX += this.columns[ i ].Width;
                    }

                    int markerId;

                    if ( cursor.ColumnDirection != 0 )
                    {
                        markerId = textures.GetStandardButtonIndex( TextureButtonManager.StandardButton.StandardButton7 );
                    }
                    else
                    {
                        markerId = textures.GetStandardButtonIndex( TextureButtonManager.StandardButton.StandardButton8 );
                    }

                    float markerSize = this.headingHeight / 3f;

                    textures.DrawButtonAt(
                        markerId,
                        TextureButtonManager.ButtonState2.Normal,
                        markerX - markerSize,
                        this.Bounds2.Y + this.topPadding + this.headingHeight / 2f - markerSize / 2f,
                        markerSize,
                        markerSize,
                        null
                        );
                }

                this.EndClip( );
            }

            if ( this.rowsPerPage <= 0 )
            {
                Log2.Error( " [" + this.Label + " ]: NUM PER PAGE <= 0" );
                return;
            }

            // Negated fractional part of the scroll, for example -0.25 at scroll 3.25, so every
            // row is drawn a quarter row higher than its whole-row position.
            scrollDelta = -( this.scrollPosition.GetValue( ) - ( int ) this.scrollPosition.GetValue( ) );

            if ( this.rowHeight > 0 )
            {
                this.UpdateScrollBounds( false );

                float fullWidth = this.contentBounds.W;

                int nq = this.GetFirstVisibleRow( );
                // At least rowsPerPage + 1 rows from the first visible one are drawn, so the
                // partly scrolled row at the bottom is covered. Indices past the last row are
                // skipped in the loop.
                int nr = this.GetLastVisibleRow( ) + 1;

                if ( nr < nq + this.rowsPerPage + 1 )
                {
                    nr = nq + this.rowsPerPage + 1;
                }

                int numCols;

                // With column dividers on, each row background is a single full-width strip.
                // Otherwise one tile is drawn per column, and zero-width columns are skipped.
                if ( this.columns.Length == 0 || this.drawColumnDividers )
                {
                    numCols = 1;
                }
                else
                {
                    numCols = this.columns.Length;
                }

                float x1 = this.Bounds2.X + this.horizontalPadding;

                ColourRGBA? baseTint = null;

                // Only a rowAlpha in [0,1) tints the backgrounds, for example 0.75 draws white at
                // 75% alpha. Other values draw them untinted unless the row has its own
                // Background.
                if ( this.rowAlpha >= 0 && this.rowAlpha < 1 )
                {
                    baseTint = new ColourRGBA( 1, 1, 1, this.rowAlpha );
                }

                for ( int i2 = 0; i2 < numCols; i2++ )
                {
                    float sw;

                    if ( this.columns.Length == 0 || this.drawColumnDividers )
                    {
                        sw = fullWidth;
                    }
                    else
                    {
                        sw = this.columns[ i2 ].Width;
                    }

                    if ( sw > 0 )
                    {
                        for ( int i = nq; i <= nr; i++ )
                        {
                            if ( i < 0 || i >= this.rows.Count )
                            {
                                continue;
                            }

                            float ec = ( i - ( int ) this.scrollPosition.GetValue( ) + scrollDelta ) * this.rowHeight + this.contentBounds.Y;

                            TextureButtonManager.StandardButton style;

                            if ( this.alternateRows && i % 2 != 0 )
                            {
                                style = TextureButtonManager.StandardButton.StandardButton22;
                            }
                            else
                            {
                                style = TextureButtonManager.StandardButton.StandardButton21;
                            }

                            ColourRGBA? tint = baseTint;

                            if ( this.rows[ i ].Background.HasValue )
                            {
                                if ( this.rowAlpha >= 0 && this.rowAlpha < 1 )
                                {
                                    tint = new ColourRGBA( this.rows[ i ].Background.Value, this.rowAlpha );
                                }
                                else
                                {
                                    tint = new ColourRGBA( this.rows[ i ].Background.Value, 1f );
                                }
                            }

                            // Selected rows get the selection texture even when showRowBackground
                            // is off, keeping the row's tint.
                            if ( this.rows[ i ].IsSelected )
                            {
                                textures.DrawButtonAt(
                                    textures.GetStandardButtonIndex( TextureButtonManager.StandardButton.StandardButton23 ),
                                    TextureButtonManager.ButtonState2.Normal,
                                    x1, ec, sw, this.rowHeight,
                                    tint
                                    );
                            }
                            else if ( this.showRowBackground )
                            {
                                textures.DrawButtonAt(
                                    textures.GetStandardButtonIndex( style ),
                                    TextureButtonManager.ButtonState2.Normal,
                                    x1, ec, sw, this.rowHeight,
                                    tint
                                    );
                            }
                        }

                        x1 += sw;
                    }
                }

                // Highlight tiles are drawn per cell after all backgrounds, so they sit on top of
                // both normal and selected rows.
                if ( this.hasHighlights )
                {
                    x1 = this.Bounds2.X + this.horizontalPadding;

                    for ( int i2 = 0; i2 < this.columns.Length; i2++ )
                    {
                        float sw = this.columns[ i2 ].Width;

                        if ( sw > 0 )
                        {
                            for ( int i = nq; i <= nr; i++ )
                            {
                                if ( i >= 0 &&
                                     i < this.rows.Count &&
                                     i2 <= this.rows[ i ].Cells.Length
                                    )
                                {
                                    Cell2 ch = this.rows[ i ].Cells[ i2 ];

                                    if ( ch.HighlightColour.HasValue && ch.HighlightStyle.HasValue )
                                    {
                                        float ec = ( i - ( int ) this.scrollPosition.GetValue( ) + scrollDelta ) * this.rowHeight + this.contentBounds.Y;

                                        textures.DrawButtonAt(
                                            textures.GetStandardButtonIndex( ch.HighlightStyle.Value ),
                                            TextureButtonManager.ButtonState2.Normal,
                                            x1, ec, sw, this.rowHeight,
                                            ch.HighlightColour
                                            );
                                    }
                                }
                            }

                            x1 += sw;
                        }
                    }
                }

                this.EndClip( );
            }

            // Column dividers need grid lines, the divider flag, at least two columns and a
            // positive layout divider width. With full-row bounds, one pass covers the whole
            // control height. Otherwise one pass covers the heading strip and a second covers the
            // height of all rows, starting from the scrolled top.
            if ( this.showGridLines )
            {
                MessageWindowManager.WindowLayout sk = this.GetTextMetrics( );

                if ( this.drawColumnDividers && this.columns.Length > 1 && sk.TableDividerWidth > 0f )
                {
                    float fy = this.Bounds2.Y + this.headingOffset;
                    float fh;
                    int fx;

                    if ( this.useFullRowBounds )
                    {
                        fh = this.Bounds.H;
                        fx = 1;
                    }
                    else
                    {
                        fh = this.rowHeight * this.rows.Count;
                        // The rows' top edge moves with the scroll. At scroll 3.25 the integer
                        // part of -3.25 is -3, and adding -0.25 puts the top at -3.25 row heights
                        // above the content's top.
                        fy = ( ( int ) ( -this.scrollPosition.GetValue( ) ) + scrollDelta ) * this.rowHeight + this.Bounds2.Y + this.headingHeight;
                        fx = 2;
                    }

                    if ( this.showHeading )
                    {
                        fy += this.topPadding;
                        fh -= this.topPadding + this.bottomPadding;
                    }
                    else
                    {
                        fy += this.bottomPadding;
                        fh -= this.bottomPadding + this.bottomPadding;
                    }

                    fh -= this.headingOffset + this.headingSpacing;

                    for ( int i2 = 0; i2 < fx; i2++ )
                    {
                        float fy2 = fy;
                        float fh2 = fh;

                        if ( !this.useFullRowBounds && i2 == 0 )
                        {
                            fy2 = this.Bounds2.Y + this.headingOffset;
                            fh2 = this.headingHeight - this.headingOffset + this.headingSpacing;
                        }

                        // Only the rows pass and the single full-height pass are clipped here. The
                        // heading pass in the two-pass layout draws without its own clip.
                        if ( fh2 > 0 )
                        {
                            if ( i2 == 1 )
                            {
                                this.UpdateScrollBounds( false );
                            }
                            else if ( fx == 1 )
                            {
                                this.UpdateScrollBounds( true );
                            }

                            float x1b = this.Bounds2.X + this.horizontalPadding;

                            // A divider is drawn at the right edge of each column except the last,
                            // and zero-width columns add none.
                            for ( int i = 0; i < this.columns.Length - 1; i++ )
                            {
                                float fw = this.columns[ i ].Width;

                                if ( fw > 0 )
                                {
                                    textures.DrawButtonAt(
                                        textures.GetStandardButtonIndex( TextureButtonManager.StandardButton.StandardButton20 ),
                                        TextureButtonManager.ButtonState2.Normal,
                                        x1b + fw,
                                        fy2,
                                        sk.TableDividerWidth,
                                        fh2,
                                        this.dividerColour
                                        );

                                    x1b += fw;
                                }
                            }

                            if ( i2 == 1 || fx == 1 )
                            {
                                this.EndClip( );
                            }
                        }
                    }
                }
            }
        }
		

		/// <summary>
		/// Draws heading and cell text with the control's font, saving the font's scale and tint
		/// first and restoring them at the end. It returns early when there is no font, no positive
		/// page size, no columns, neither rows nor heading, or no positive row height.
		/// </summary>
		internal override void
			RenderState(
			TextureButtonManager.ButtonState2 t1
			)
		{
			PrepareFrame( );

			TextRenderer va = this.Host.Fonts.GetFontGraphics( this.FontId );

			if ( va == null )
				return;


			Vector2 vb = va.GetScale( );
			ColourRGBA vc = va.GetTint( );

			float fr;
            MessageWindowManager.WindowLayout sk = this.GetTextMetrics();

            if ( rowsPerPage <= 0 )
			{
				Log2.Error(
					" ["
					+ this.Label + " ]: NUM PER PAGE <= 0"
					);
				return;
			}

			if ( columns.Length == 0 )
				return;

			if ( rows.Count <= 0 && !showHeading )
				return;

			fr = this.contentBounds.H / ( float ) this.rowsPerPage;

			if ( fr <= 0 )
				return;


			// Records whether a crop was active before this method, so the end can restore that
			// clip instead of just ending it.
			bool wasDrawing = this.Host.Renderer.IsCropActive( );

			float
				x_pos,
                y_hmm;

            this.ComputeSpanOut(
				out x_pos,
				out y_hmm,
				sk.ListPaddingX
				);

            if (this.scrollBarVisible)
            {
                y_hmm -= sk.ListScrollBarWidth;
            }

			// Each heading cell is clipped to its own rectangle. Its scale is the cell scale (when
			// set) times the font scale times headingScale. Its colour is the cell Colour when
			// set, otherwise the font tint times headingTint.
			if ( this.showHeading )
			{
				float x1
					=
					this.Bounds2.X
					+
					this.horizontalPadding;


				for ( int i2 = 0;
					  i2 < this.columns.Length;
					  i2++
					)
				{
					float sw
						=
						this.columns[ i2 ].Width;

					if ( sw > 0 )
					{
						TextRenderer.HorizontalAlignment eg
							=
							this.Alignment;

						if ( this.columns[ i2 ].Alignment != TextRenderer.HorizontalAlignment.Unspecified )
						{
							eg
								=
								this.columns[ i2 ].Alignment;
						}

						if (
							 this.heading != null &&
							 i2 < this.heading.Cells.Length
							)
						{
							Cell2 ch
								=
								this.heading.Cells[ i2 ];

							this.ApplyScissor(
								x1,
                                this.Bounds2.Y + this.topPadding,
								sw,
								this.headingHeight
							);

							va.BeginDrawingDefault( 1 );

							if ( ch.Scale != null )
							{
								va.SetScale(
									( ( Vector2 ) ch.Scale
									  ).X * vb.X
									* this.headingScale.X, ( ( Vector2 ) ch.Scale
													 ).Y * vb.Y * this.headingScale.Y
								);
							}
							else
							{
								va.SetScale(
									vb.X * this.headingScale.X,
									vb.Y * this.headingScale.Y
								);
							}

							if ( ch.Colour != null )
							{
								va.SetTint(
									ch.Colour
								);
							}
							else
							{
								va.SetTint(
									vc.R * this.headingTint.R,
									vc.G * this.headingTint.G,
									vc.B * this.headingTint.B,
									vc.A * this.headingTint.A
								);
							}

							this.Host.DrawTextTop(
								this.FontId,
								eg,
								sk.ListPaddingX,
                                x1,
                                this.Bounds2.Y + this.topPadding,
								sw,
								this.headingHeight,
								null,
								ch.Text,
								Controller.IsFocusedNow( ),
								false,
								this.ClipText
							);
							va.EndDrawing( );
						}
						x1 += sw;
					}
				}
			}

			if ( rows.Count > 0 )
			{
				float x1
					=
					this.Bounds2.X
					+
					this.horizontalPadding;

				float scrollDelta = -( this.scrollPosition.GetValue() - ( int ) this.scrollPosition.GetValue());

				int nq
					=
					this.GetFirstVisibleRow( );

				int nr
					=
					this.GetLastVisibleRow( ) + 1;

				// Bottom edge of the content area, used to trim the clip of the partly visible
				// last row.
				float ud = this.contentBounds.Y + this.contentBounds.H;
				for ( int i2 = 0;
					  i2 < this.columns.Length;
					  i2++
					)
				{
					float sw
						=
						this.columns[ i2 ].Width;

					if ( sw > 0 )
					{
						Column pt
							=
							this.columns[ i2 ];

						TextRenderer.HorizontalAlignment eg
							=
							this.Alignment;

						if ( pt.Alignment != TextRenderer.HorizontalAlignment.Unspecified )
						{
							eg
								=
								pt.Alignment;
						}


						for ( int i = nq;
							  i <= nr;
							  i++
						)
						{
							float ec
								=
								( i - ( int ) this.scrollPosition.GetValue() + scrollDelta ) * fr
								+
								this.contentBounds.Y;

							// Rows whose top is above the viewport, or within one row height of
							// its bottom, are skipped entirely. With a viewport height of 600 and
							// row height 20, a row starting at 585 is not drawn.
							if ( ec >= 0f && ec < this.Host2.ViewportManager.CurrentSize().H - fr )
							{
								if (
									i >= 0 &&
									i < rows.Count &&
									i2 < rows [ i ].Cells.Length
								)
								{
									Cell2 ch
										= rows[ i ].Cells[ i2 ];


									// Parity index for rowScales and rowTints: integer halving and
									// doubling give i back only for even rows, so row 5 gives 4,
									// which is not 5, and selects 1.
									int ue
										= 1;
									if ( i / 2 * 2 == i )
									{
										ue = 0;
									}

									float ea
										=
										ec + fr;

									// Rows fully inside the content get a clip of their own size.
									// Otherwise the top is moved down to the content's top and the
									// height is cut by any overflow past the bottom. Example with
									// content from 40 to 140, row height 20 and a row at 130: the
									// clip becomes 130 to 140.
									if ( ec >= this.contentBounds.Y && ea <= ud )
									{
										this.ApplyScissor(
											x1,
											ec,
											sw,
											fr
										);
									}
									else
									{
										float eb_1
											=
											ec;
										if ( eb_1 < this.contentBounds.Y )
										{
											eb_1
												=
												this.contentBounds.Y;
										}

										float eb
											=
											fr;
										if ( ea > ud )
										{
											eb
												-=
												ea - ud;
										}

										this.ApplyScissor(
											x1,
											eb_1,
											sw,
											eb
										);
									}

									va.BeginDrawingDefault(
										1
									);

									// The scale multiplies the cell scale (when set), the font
									// scale, the row-parity scale and, when the column has one,
									// the column scale.
									if ( pt.HasScale )
									{
										if ( ch.Scale != null )
										{
											va.SetScale(
												( ( Vector2 ) ch.Scale
												  ).X * vb.X
												* this.rowScales [ ue ].X
												* pt.Scale.X, ( ( Vector2
																)  ch.Scale
															  ).Y
															* vb.Y
															* this.rowScales [ ue ].Y
															* pt.Scale.Y
											);
										}
										else
										{
											va.SetScale(
												vb.X
												* this.rowScales [ ue ].X
												* pt.Scale.X,
												vb.Y
												* this.rowScales [ ue ].Y
												* pt.Scale.Y
											);
										}
									}
									else
									{
										if ( ch.Scale != null )
										{
											va.SetScale(
												( ( Vector2 ) ch.Scale
												  ).X * vb.X
												* this.rowScales [ ue ].X,
												( ( Vector2 ) ch.Scale
												).Y * vb.Y
												* this.rowScales [ ue ].Y

											);
										}
										else
										{
											va.SetScale(
												vb.X * this.rowScales [ ue ].X,
												vb.Y * this.rowScales [ ue ].Y
											);
										}
									}

									// A cell Colour replaces the row-parity tint and is multiplied
									// only by the column tint. Without one, the font tint times
									// the parity tint is used, times the column tint when the
									// column has one.
									if ( ch.Colour != null )
									{
										if ( pt.HasTint )
										{
											va.SetTint(
												ch.Colour.Value.R
												* pt.Tint.R,
												ch.Colour.Value.G
												* pt.Tint.G,
												ch.Colour.Value.B
												* pt.Tint.B,
												ch.Colour.Value.A
												* pt.Tint.A
											);
										}
										else
										{
											va.SetTint(
                                                ch.Colour.Value
											);
										}
									}
									else
									{
										if ( pt.HasTint )
										{
											va.SetTint(
												vc.R
												* this.rowTints [ ue ].R
												* pt.Tint.R,
												vc.G
												* this.rowTints [ ue ].G
												* pt.Tint.G,
												vc.B
												* this.rowTints [ ue ].B
												* pt.Tint.B,
												vc.A
												* this.rowTints [ ue ].A
												* pt.Tint.A
											);
										}
										else
										{
											va.SetTint(
												vc.R
												* this.rowTints [ ue ].R,
												vc.G
												* this.rowTints [ ue ].G,
												vc.B
												* this.rowTints [ ue ].B,
												vc.A
												* this.rowTints [ ue ].A
											);
										}
									}

									this.Host.DrawTextTop(
										this.FontId,
										eg,
										sk.ListPaddingX,
										x1,
										ec,
										sw,
										fr,
										null,
										ch.Text,
										Controller.IsFocusedNow( ),
										false,
										this.ClipText
									);
									va.EndDrawing( );
								}

							}

						}

						x1
							+=
							sw;

					}

				}

			}

			va.SetScale( vb );
			va.SetTint( vc );

			if ( wasDrawing )
			{
				ApplyScissor( );
			}
			else
			{
				EndClip( );
			}
        }
		

		/// <summary>
		/// Tag is used as a scratch mark. Every child is cleared to 0, children placed in a drawn
		/// row of a non-zero-width column are set to 1, then only marked children are made visible
		/// and all are reset to 0. Children off the page, in hidden columns, or in a table with
		/// zero row height end up hidden.
		/// </summary>
		private void
			PositionChildren( )
		{
			if ( !this.hasChildControls )
			{
				return;
			}

            foreach ( Control br in this.childControls )
            {
                br.Tag
					= 0;
            }

            float scrollDelta = -(scrollPosition.GetValue() - (int) scrollPosition.GetValue());

			if ( rowHeight > 0 )
			{
				this.UpdateScrollBounds( false );

				int nq
					=
					this.GetFirstVisibleRow();
				
				int nr
					 =
					this.GetLastVisibleRow() + 1;

				if ( nr < nq + this.rowsPerPage + 1 )
				{
					nr
						=
						nq
						+
						this.rowsPerPage
						+
						1;
				}

				float x1
					=
					this.Bounds2.X + this.horizontalPadding;

				for ( int i2 = 0;
					  i2 < this.columns.Length;
					  i2++
					)
				{
					float sw
						=
						this.columns[ i2 ].Width;

					if ( sw > 0 )
					{
						for (
							int i = nq;
							i <= nr;
							i++
							)
						{
							if ( i >= 0 &&
								 i < rows.Count &&
								 i2 <= rows[ i ].Cells.Length
								)
							{
								Cell2 ch
									=
									rows[ i ].Cells[ i2 ];

								if ( ch.ChildControl != null )
								{
									float ec
										=
										( i - ( int ) this.scrollPosition.GetValue()
										  + scrollDelta ) * this.rowHeight
										+
										this.contentBounds.Y;

									Dimension pt2b1;
									
									// The cell rectangle follows the fractional scroll like the
									// text does, shrunk by ChildBounds through
									// DimensionExtensions.Inset when an inset was given.
									if ( ch.ChildBounds != null )
									{
										ch.ChildControl.SetBounds(
                                             pt2b1
											=
											DimensionExtensions.Inset(
                                             new Dimension(
                                             x1,
												ec,
												sw,
												this.rowHeight
                                             ),
												(
                                             Vector2
													)
													ch.ChildBounds
                                            )
                                             );
									}
									else
									{
										ch.ChildControl.SetBounds(
                                             pt2b1
                                                 =
											new Dimension(
												x1,
												ec,
												sw,
												this.rowHeight
											)
											);
									}

									ch.ChildControl.Tag = 1;
								}
							}
						}

						x1
							+=
							sw;

					}

				}

				this.EndClip( );

            }

            foreach ( Control br in this.childControls )
            {
                br.SetVisible( br.Tag != 0 );

                br.Tag
					= 0;
            }

        }

		/// <summary>
		/// Draws each embedded control found in the drawn row range and non-zero-width columns, all
		/// inside the content clip. Whether each child is shown was set by the last
		/// PositionChildren call.
		/// </summary>
		private void
			RenderChildren( )
		{
			if ( !this.hasChildControls )
			{
				return;
			}

            if ( rowHeight <= 0 )
			{
				return;
			}

			this.UpdateScrollBounds( false );

			int nq
				=
                this.GetFirstVisibleRow();

			int nr
				 =
                this.GetLastVisibleRow() + 1;

			if ( nr < nq + this.rowsPerPage + 1 )
			{
				nr
					=
					nq
					+
					this.rowsPerPage
					+
					1;
			}

			for (
				int i2 = 0;
				i2 < this.columns.Length;
				i2++
				)
			{
				if ( this.columns [ i2 ].Width > 0 )
				{
					for (
						int i = nq;
						i <= nr;
						i++
						)
					{
						if ( i >= 0 &&
							 i < rows.Count &&
							 i2 <= rows[ i ].Cells.Length
							)
						{
							if ( rows[ i ].Cells[ i2 ].ChildControl != null )
							{
                                rows[i].Cells[i2].ChildControl.Draw();
							}
						}
					}
				}
			}
            EndClip( );
		}
		
		
		/// <summary>
		/// Does nothing when the host has clipping turned off. With offset set and a heading shown,
		/// the clip runs from below the top padding to above the bottom padding, so it includes the
		/// heading, and is widened by the scroll bar's width plus 1. Otherwise it clips to
		/// contentBounds. Callers close it with EndClip.
		/// </summary>
		public void UpdateScrollBounds( bool offset = false )
		{
            if ( Host == null )
			{
                Log2.Error( "No mwin." );
                return;
			}

			if ( !this.Host.IsClippingEnabled( ) )
			{
                return;
			}

			if ( offset == true &&
				 this.showHeading
				)
			{
				float offy = 0;
				if ( scrollBar != null )
                    offy = scrollBar.Bounds.W+1;
				this.ApplyScissor(
					this.contentBounds.X,
					this.Bounds2.Y
					+
					this.topPadding,
					this.contentBounds.W + offy,
					this.Bounds2.H - this.topPadding - this.bottomPadding
					);
            }
			else
            {
				base.ApplyScissor(
                    this.contentBounds
					);
            }
        }

		
		/// <summary>
		/// Only ends the current clip.
		/// </summary>
		public void Repaint( )
		{
			this.EndClip( );
		}
		

		/// <summary>
		/// Pointer events go first to the scroll bar while it is dragged or under the mouse, then
		/// to touch swiping, then to heading clicks, then to child controls, and finally to row
		/// selection. t2 acts as the press state: true captures a child and false releases or
		/// selects.
		/// </summary>
		internal override bool
			HandleAction(
			sbyte t1,
			bool t2,
			byte t3,
			bool t4
			)
		{
			if ( this.scrollBar != null &&
                (this.scrollBar.DragState != 0 ||
				this.Host.IsMouseOver( this.scrollBar.Bounds2, null )
				)
				)
			{
				bool r = this.scrollBar.HandleAction(
					t1,
					t2,
					t3,
					t4
					);

                // After the scroll bar moves the shared scroll, the animator is set to the same
                // value so a later swipe starts from where the bar left it.
                if ( PlatformDetector.IsPhoneOrTablet( ) )
				{
					if ( this.swipeAnimator.IsEnabled( ) )
					{
                        this.swipeAnimator.SetValueY( this.scrollPosition.GetValue( ) );
                        PositionChildren( );
					}
				}

				return r;
			}

            if ( !base.CanHandle(
				t1,
                t2,
                t3
                )
                )
			{
				return false;
            }

            bool th = false;

			if ( PlatformDetector.IsPhoneOrTablet( ) )
			{
				if ( !this.childCaptured )
				{
					if ( this.swipeAnimator.IsEnabled( ) )
					{
						// A swipe that takes a release ends handling. One that takes a press only
						// sets th, so a tap can still reach selection, and the swipe is reset when
						// something else then handles the event.
						if ( this.swipeAnimator.ProcessTouch( t1, t2, this.Host.MousePosition, false, false, t4 ) )
						{
							PositionChildren( );

							if ( !t2 )
							{
								return true;
							}

							th = true;
						}
					}
				}
			}

			if ( this.columns.Length == 0 )
			{
				return false;
			}

			float mx = this.Host.MouseLocal.X;
			float my = this.Host.MouseLocal.Y;

			bool ej = true;
			if ( mx < this.contentBounds.X || mx > this.contentBounds.X + this.contentBounds.W )
			{
				ej = false;
			}

			if ( my < this.contentBounds.Y || my > this.contentBounds.Y + this.contentBounds.H )
			{
				ej = false;
			}

			// Outside the content while not dragging, a point between the top padding and the
			// content top is tested against the columns. A hit always consumes the event. A
			// release of t1 0 with click-to-select moves the sort marker to a new column, or flips
			// the direction of the current one between 0 and 1, and fires a confirmed event when
			// IsBusy(false) is true.
			if ( ej == false &&
				 this.DragState == 0 &&
				 this.showHeading
				)
			{
				if ( my < this.contentBounds.Y )
				{
					if ( my >= this.Bounds2.Y + this.topPadding )
					{
						float mDist = this.Bounds2.X + this.horizontalPadding;

						int putyIdx = -1;

						for ( int i = 0;
							  i < this.columns.Length;
							  i++
							)
						{
							if ( mx >= mDist
								 &&
								 mx < mDist + this.columns [ i ].Width
								)
							{
								putyIdx
									=
									i;
							}

							mDist
								+=
								this.columns [ i ].Width;
						}

						if ( putyIdx >= 0 )
						{
							if ( t1 == 0 &&
								 !t2 &&
								 this.clickToSelect
								)
							{
								SortCursor ef
									=
									this.sortCursor;

								if ( putyIdx != ef.ColumnIndex )
								{
									this.SetCursor(
										putyIdx,
										0,
										true
									);
								}
								else
								{
									ef.ColumnDirection
										= ( sbyte ) ( 1 - ef.ColumnDirection );
								}
								
								if ( this.IsBusy( false ) )
								{
									Control.ControlEvent vt = this.CreateEventArgs( );
									vt.IsConfirmed
										=
										true;

									base.Activate( vt );
								}
							}
							
							if ( th )
							{
								this.swipeAnimator.Reset( );
							}

							this.DragState
								=
								0;
							return true;
						}
					}
				}
			}


            if ( rowsPerPage <= 0 )
            {
                ej = false;
            }

            float lH = 0;

            if ( ej )
			{
                lH = this.contentBounds.H / ( float ) rowsPerPage;
                if ( lH <= 0 )
				{
					ej = false;
				}
			}

			// Outside the content, only a press with t1 of 0 carries on, so children can still
			// take it. Every other case resets the drag state and returns false.
			if ( !ej )
			{
				if ( t1 != 0 || !t2 )
				{

					this.DragState
						=
						0;

					return false;
				}
			}

            

			// Children get the event first while the table is not dragging, and the first one that
			// handles it wins. A press also marks the children as captured.
			if ( this.hasChildControls &&
				 this.DragState == 0
				)
			{
                foreach ( Control br in this.childControls )
				{
					if ( br.HandleAction( t1, t2, t3, t4 ) )
					{
						if ( t2 )
						{
							this.childCaptured = true;
						}

						if ( th )
						{
							this.swipeAnimator.Reset( );
						}

						return true;
					}
				}

			}

			// The release that ends a child's capture is swallowed here, so it cannot also change
			// the selection.
			if ( this.childCaptured &&
				 !t2
				)
			{
				this.childCaptured = false;

				return true;
			}
			
			if ( !t2 &&
				 this.DragState == 0 &&
				 this.selectionEnabled &&
				 lH > 0 )
			{
                // Row under the pointer, found from the fractional scroll and the row height.
                // Example at scroll 2.5 with the pointer 45 below the content top and rows 20
                // high: 2.5 + 2.25 = 4.75, which is row 4.
                int num = ( int ) ( this.scrollPosition.GetValue()
						  + ( ( my - this.contentBounds.Y ) / lH ) );



				if ( num < 0 )
				{
					return false;
				}

				if ( num >= rows.Count )
				{
					return false;
				}
				
				// Existing selections are cleared every time in mode 0, in mode 1 unless Shift or
				// the right-alt alias is held, and never in mode 2.
				if ( this.selectionMode == 0 ||
					 this.selectionMode != 2 &&
					 !this.Host2.IsShiftHeld( ) &&
					 !this.Host2.IsRightAltAlias( )
				)
				{
					this.ClearSelection( );
				}

				// Shift-click in a multi-select mode selects from the anchor towards the clicked
				// row without events, then the clicked row with one. With anchor 3 and a click on
				// 6, rows 3, 4 and 5 are selected quietly and then 6. With anchor 6 and a click on
				// 3, rows 4, 5 and 6 are selected quietly and then 3.
				if ( this.selectionMode > 0 &&
					 this.Host2.IsShiftHeld( ) &&
					 lastSelectedRow >= 0 &&
					 lastSelectedRow != num
				   )
				{
					int em
						=
						lastSelectedRow;

					if ( em < num )
					{
						for ( int i = em;
							  i < num;
							  i++
                            )
						{
							this.SelectRow(
								i,
								1,
								false,
								1
								);
						}
					}
					else
                    {
                        for (int i = num + 1;
							  i <= em;
							  i++
                            )
                        {
							this.SelectRow(
								i,
								1,
								false,
								1
								);
						}
					}


					this.SelectRow(
						num,
						1,
						true,
						1
						);
				}
				else
				{
					// Without Shift, mode 2 toggles the clicked row and mode 1 toggles it only
					// while the right-alt alias is held. Any other case selects it. Each call
					// fires the event.
					if ( this.selectionMode == 2 )
					{
						this.SelectRow(
							num,
							-1,
							true,
							1
						);
					}
					else if ( this.selectionMode == 1 )
                    {
                        if ( this.Host2.IsRightAltAlias( ) )
                        {
                            this.SelectRow(
                                num,
                                -1,
                                true,
                                1
                            );
                        }
                        else
                        {
                            this.SelectRow(
                                num,
                                1,
                                true,
                                1
                            );
                        }
                    }
					else
					{
						this.SelectRow(
							num,
							1,
							true,
							1
						);
					}
				}

				if ( th )
				{
					this.swipeAnimator.Reset( );
				}
			}
			else
			{
				this.DragState = 0;

				return true;
			}


			return false;
        }

        /// <summary>
        /// Cancels any scroll bar press and sends the swipe animator a cancelled touch, then moves
        /// children to the resulting position.
        /// </summary>
        internal override void CancelPress()
		{
            if ( this.scrollBar != null )
			{
                this.scrollBar.CancelPress();
			}
			if ( PlatformDetector.IsPhoneOrTablet() &&
				 this.swipeAnimator.IsEnabled() )
			{
                this.swipeAnimator.ProcessTouch((sbyte)0, false, this.Host.MousePosition, true, false, false);
                this.PositionChildren();
			}
        }


		/// <summary>
		/// While the scroll bar is dragged it gets the move and the layout follows. On touch
		/// devices a swipe in progress moves the children and consumes the move. Otherwise children
		/// are pressed as the pointer enters them and released as it leaves, unless they are
		/// dragging. Returns true when any child changed or the swipe moved.
		/// </summary>
		internal override bool
			TryMoveFocus( )
		{
			if ( !this.IsActive( ) )
			{
				return false;
			}
			
			if ( this.scrollBar != null &&
				 this.scrollBar.DragState != 0
				)
            {
                this.scrollBar.TryMoveFocus();
                this.UpdateLayout();

                return true;
            }

            
            bool th = false;

			if ( PlatformDetector.IsPhoneOrTablet() &&
				 !this.childCaptured &&
				 this.swipeAnimator.IsEnabled()
				)
			{
				if ( this.swipeAnimator.ProcessDrag( this.Host.MousePosition, 0 ) )
				{
					th = true;
				}

				if ( this.swipeAnimator.IsDragging( ) )
				{
					PositionChildren();

					this.Host.RequestRedraw();

					return true;
				}
			}

			bool
				bgj
					=
					false;

			if ( this.hasChildControls &&
				 this.DragState == 0
				)
			{
				foreach ( Control br in this.childControls )
				{
					if ( br.IsShown( ) )
					{
						if ( this.Host.IsMouseOver( br.Bounds2, null ) )
						{
							if ( !br.IsHovered( ) )
							{
								if ( th )
								{
									this.swipeAnimator.Reset( );
								}
                                
								br.Press();

								bgj = true;
							}
						}
						else
						{
							if ( br.IsHovered( ) )
							{
								if ( th )
								{
									this.swipeAnimator.Reset( );
								}

								if ( !br.IsDragging( ) )
								{
									br.Release( );
								}

								bgj = true;
							}
						}
					}
				}

				foreach ( Control br in this.childControls )
				{
					if ( br.TryMoveFocus( ) )
					{
						if ( th )
						{
							this.swipeAnimator.Reset( );
						}

						bgj = true;
					}
				}
			}

			if ( !bgj && th )
			{
				this.PositionChildren( );
				this.Host.RequestRedraw( );

				return true;
			}
			else
			{
				return bgj;
			}
        }

        /// <summary>
        /// With a scroll bar present, only its drag state is reported. Otherwise a shown, hovered
        /// child that is dragging counts.
        /// </summary>
        internal override bool IsDragging()
		{
			if ( this.scrollBar != null )
			{
				return this.scrollBar.IsDragging();
			}

			if ( this.hasChildControls )
			{
				foreach ( Control br in this.childControls )
				{
					if ( br.IsShown( ) &&
						 br.IsHovered( ) && br.IsDragging()
					   )
					{
						return true;
					}
				}
			}
			return false;
        }
		
		
		/// <summary>
		/// Consumes every wheel event while the table is fully active. The scroll bar gets it
		/// first. Without a shown scroll bar and in single-selection mode, the wheel moves the
		/// selection one row, up for positive values, clamped to the table. At either end the same
		/// row is deselected and selected again, so the event still fires.
		/// </summary>
		internal override bool
			HandleScroll(
            float t1
			)
		{
			if ( !this.IsFullyActive( ) )
			{
				return false;
			}

			if ( this.scrollBar != null &&
				 this.scrollBar.HandleScroll( t1 )
				)
			{
                this.UpdateLayout();
				return true;
			}

            if ( !this.scrollBarVisible && this.selectionEnabled && this.selectionMode == 0 )
            {
                int k1 = GetFirstSelectedRow();
				if ( k1 < 0 )
				{
					return true;
				}

				int oq = k1;

				if ( t1 > 0 )
				{
                    k1--;
				}
				else if ( t1 < 0 )
				{
                    k1++;
				}

				if ( k1 < 0 )
					k1 = 0;
				if ( k1 >= rows.Count )
					k1 = rows.Count - 1;

				if ( k1 < 0 )
				{
					return true;
				}

				this.SelectRow( oq, 0, false, 0 );
				this.SelectRow( k1, 1, true, 0 );

				return true;
			}
            else
            {
                return true;
            }
            
		}
		
		/// <summary>
		/// The arrow and page keys become a row delta, and Right-alt-alias plus A selects
		/// everything in a multi-select mode. Other keys go to the base filter unhandled. In
		/// single-selection mode the selection moves by the delta, clamped, or starts at row 0 when
		/// nothing is selected. Otherwise the view scrolls by the delta within [0, Count -
		/// rowsPerPage].
		/// </summary>
		internal override bool
			HandleCommand(
			VirtualKey t1
			)
		{
			if ( !this.IsReady2( ) )
			{
				return false;
			}
			
			int h1
				= 0;
			bool se
				=
				false;

			switch ( t1 )
			{
			case VirtualKey.ArrowUp:
				h1 = -1;
				break;
			case VirtualKey.ArrowDown:
				h1 = 1;
				break;
			case VirtualKey.PageUp:
				h1 = -this.rowsPerPage;
				break;
			case VirtualKey.PageDown:
				h1 = this.rowsPerPage;
				break;

			case VirtualKey.KeyA:
				if ( this.selectionEnabled &&
					 this.selectionMode > 0 &&
					 this.Host2.IsRightAltAlias( )
				)
				{
					se = true;
				}

                break;

			default:
				return base.FilterKey(
					t1,
					false
					);
			}

			if ( se )
			{
				this.SelectAllRows( );
			}
			else if ( this.selectionEnabled &&
					  this.selectionMode == 0
					)
			{
				// Example: PageDown with 5 rows per page, row 2 selected and 8 rows moves the
				// selection to 7 (2 + 5). The old row is deselected quietly and the new one
				// selected with an event.
				if ( this.GetFirstSelectedRow() >= 0 )
				{
					int k1
						=
						this.GetFirstSelectedRow();
					if ( k1 < 0 )
					{
						return true;
					}

					int oq
						=
						k1;

					k1
						+=
						h1;

					if ( k1 < 0 )
						k1 = 0;
					if ( k1 >= rows.Count )
						k1 = rows.Count - 1;

					if ( k1 < 0 )
					{
						return true;
					}

					if ( oq != k1 )
					{
						this.SelectRow( oq, 0, false, 0 );
						this.SelectRow( k1, 1, true, 0 );
					}

					return true;
				}
				else
				{
					if ( rows.Count > 0 )
					{
						this.SelectRow( 0, 1, true, 0 );
					}
				}
			}
			else
			{
				// Scrolling by keys works only while the scroll bar is shown. Relayout and redraw
				// happen only when the clamped position actually changed.
				if ( scrollBarVisible )
				{
					float bloy = this.scrollPosition.GetValue();

					this.scrollPosition.SetValue(this.scrollPosition.GetValue() + h1);

					if ( this.scrollPosition.GetValue() < 0 )
						this.scrollPosition.SetValue(0);
					if ( this.scrollPosition.GetValue() > rows.Count - rowsPerPage )
						this.scrollPosition.SetValue(
							rows.Count - rowsPerPage
						);

					if ( this.scrollPosition.GetValue() != bloy )
						{
							this.UpdateLayout( );
							this.Host.RequestRedraw( );
						}
				}
			}
			return base.FilterKey(
				t1,
				true
				);
        }
		
		
		/// <summary>
		/// When this table is the host's highlighted control, a release of kind None enters scroll
		/// mode if there are rows. Once capture is active, the kinds move the host's focus row,
		/// change the selection under it, or end the drag. When the table is not highlighted, each
		/// kind is turned into a key for HandleCommand.
		/// </summary>
		internal override bool
			HandleInput(
			MessageWindowManager.InputEvent t1
			)
		{
			if ( this.Host.GetHighlightedControl( ) == this )
			{
				if ( !this.Host.IsCaptureActive( ) )
				{
					if ( t1.Kind == MessageWindowManager.InputKind.None )
					{
						if ( !t1.Pressed )
						{
							if ( this.GetRowCount() > 0 )
							{
								this.EnterScrollMode( true );
							}
						}

						return true;
					}
				}
				else
				{
					switch ( t1.Kind )
					{
					case MessageWindowManager.InputKind.Back:
						if ( t1.Pressed )
						{
							this.MoveFocus( 1 );
						}
						return true;

					case MessageWindowManager.InputKind.Escape:
						if ( t1.Pressed )
						{
							this.MoveFocus( -1 );
						}
						return true;

					case MessageWindowManager.InputKind.Scroll:
						if ( t1.Pressed )
						{
							this.MoveFocus( -this.rowsPerPage );
						}
						return true;

					case MessageWindowManager.InputKind.Zoom:
						if ( t1.Pressed )
						{
							this.MoveFocus( this.rowsPerPage );
						}
						return true;

					// Releasing on the focused row toggles it: a different row replaces the whole
					// selection with an event, while the already selected row is cleared.
					case MessageWindowManager.InputKind.None:
						if ( !t1.Pressed )
						{
							if ( this.GetFirstSelectedRow() != this.Host.ActiveButtonFrame )
							{
								this.ClearSelection();
                                
								this.SelectRow(
									this.Host.ActiveButtonFrame, 1, true, 0
								);
							}
							else
							{
								this.ClearSelection( );
							}
						}
						return true;

					case MessageWindowManager.InputKind.DragEnd:
						if ( !t1.Pressed )
						{
							this.Host.ReleaseCapture( true );

							if ( this.focusEnabled )
							{
								this.Controller.HandleMessage( t1 );
							}
						}
						return true;
					}
				}

				return false;
			}

			switch ( t1.Kind )
			{
			case MessageWindowManager.InputKind.None:
				if ( t1.Pressed )
				{
					this.HandleCommand( VirtualKey.ArrowDown );
				}
				return true;

			case MessageWindowManager.InputKind.Tap:
			case MessageWindowManager.InputKind.DragStart:
				if ( t1.Pressed )
				{
					this.HandleCommand( VirtualKey.ArrowUp );
				}
				return true;

			case MessageWindowManager.InputKind.Wheel:
			case MessageWindowManager.InputKind.Hover:
			case MessageWindowManager.InputKind.PageUp:
			case MessageWindowManager.InputKind.PageDown:
				if ( t1.Pressed )
				{
					if ( t1.Kind == MessageWindowManager.InputKind.Wheel )
					{
						this.HandleCommand( VirtualKey.ArrowUp );
					}

					if ( t1.Kind == MessageWindowManager.InputKind.Hover )
					{
						this.HandleCommand( VirtualKey.ArrowDown );
					}

					if ( t1.Kind == MessageWindowManager.InputKind.PageUp )
					{
						this.HandleCommand( VirtualKey.PageUp );
					}

					if ( t1.Kind == MessageWindowManager.InputKind.PageDown )
					{
						this.HandleCommand( VirtualKey.PageDown );
					}
				}
				return true;

			default:
				return false;
			}
		}
		
		
		/// <summary>
		/// Stores the two focus flags. focusEnabled is what Press and the DragEnd case read.
		/// </summary>
		public void SetFocusState( bool t1 = true, bool t2 = true )
		{
			this.focusEnabled = t1;
			this.focusRequested = t2;
		}

		
		public bool GetFocusEnabled( )
		{
			return this.focusEnabled;
		}
		
		
		/// <summary>
		/// Captures the highlighted control in the host. On first entry the focus row starts at the
		/// first selected row, else at the middle visible row when that is above 0, else at row 0.
		/// MoveFocus(0) then clamps it and places the host's focus frame.
		/// </summary>
		public void EnterScrollMode( bool t1 )
		{
			this.Host.CaptureHighlighted( t1 );

			if ( !this.focusInitialised )
			{
				if ( this.CountSelectedRows( ) > 0 )
				{
					this.Host.ActiveButtonFrame = this.GetFirstSelectedRow( );
				}
				else if ( this.GetMiddleVisibleRow( ) > 0 )
				{
					this.Host.ActiveButtonFrame = this.GetMiddleVisibleRow( );
				}
				else
				{
					this.Host.ActiveButtonFrame = 0;
				}
				
                this.focusInitialised = true;
            }

			this.MoveFocus( 0 );
		}

		
		/// <summary>
		/// Adds the delta to the host's focus row, clamps it to the table and scrolls as little as
		/// needed to show it. With 5 rows per page showing rows 0 to 4, moving to row 7 scrolls to
		/// 3. The row's bounds then become the host's active frame. An empty table is left alone.
		/// </summary>
		private void MoveFocus( int t1 = 0 )
		{
			if ( this.GetRowCount( ) == 0 )
			{
				return;
			}

			if ( t1 != 0 )
			{
				this.Host.ActiveButtonFrame += t1;
			}

			if ( this.Host.ActiveButtonFrame < 0 )
			{
				this.Host.ActiveButtonFrame = 0;
			}
			else if ( this.Host.ActiveButtonFrame >= this.GetRowCount( ) )
			{
				this.Host.ActiveButtonFrame = this.GetRowCount( ) - 1;
			}

			if ( this.GetFirstVisibleRow( ) > this.Host.ActiveButtonFrame )
			{
				this.ScrollToRow( this.Host.ActiveButtonFrame );
			}
			else if ( this.Host.ActiveButtonFrame > this.GetLastVisibleRow() )
			{
				this.ScrollToRow( this.Host.ActiveButtonFrame - this.rowsPerPage + 1 );
			}

			this.GetRowBounds(
				this.Host.ActiveButtonFrame,
				out this.Host.ActiveFrame
			);

			this.Host.SetActiveFrame(
				ref this.Host.ActiveFrame,
                3, 1
				);
		}

		
		/// <summary>
		/// Releases capture only if this table holds it. t1 true makes the next EnterScrollMode
		/// choose its start row again.
		/// </summary>
		public void ExitScrollMode( bool t1 )
		{
			if ( this.Host.GetHighlightedControl( ) == this )
			{
				this.Host.ReleaseCapture( false );
			}

			if ( t1 )
			{
				this.focusInitialised = false;
			}
        }

		/// <summary>
		/// Only the second value is used, and only when there is a scroll bar. The bar moves by
		/// that value times the host's fixed step seconds. A zero value returns false. While the
		/// table holds capture, the focus row jumps to the middle visible row so it stays on
		/// screen.
		/// </summary>
		internal override bool
			HandleAxis(
			float t1,
			float t3
			)
		{
			if ( this.scrollBar != null )
			{
                if ( t3 == 0 ) { return false; }

                this.scrollBar.AdjustByFraction(
					t3
					* 1
					* this.Host2.FixedStepSeconds,
					true
                );

                if ( this.Host.GetHighlightedControl() == this &&
					 this.Host.IsCaptureActive( )
					
				)
				{
					this.Host.ActiveButtonFrame
						= this.GetMiddleVisibleRow( );

					this.MoveFocus( 0 );
				}

                return true;
            }

			return false;
        }

        
		/// <summary>
		/// Reports true only when asked about index 1 and a scroll bar exists.
		/// </summary>
		public bool IsScrollBarActive( sbyte t3 )
        {
            if ( t3 == 1 && this.scrollBar != null )
            {
                return true;
            }

			return false;
        }

        
		/// <summary>
		/// Presses the scroll bar along with the table. With focus enabled and the host's
		/// IsDragging2 true, a table with rows becomes the highlighted control and enters scroll
		/// mode.
		/// </summary>
		internal override void Press( )
		{
			base.Press();
			if ( this.scrollBar != null )
			{
				this.scrollBar.Press();
			}

			if ( this.focusEnabled &&
				 this.Host.IsDragging2( ) )
			{
				if (
					 this.GetRowCount( ) > 0
					)
				{
					this.Host.SetHighlightedControl( this, null );
                    this.EnterScrollMode( false );
				}
			}
		}
		
		
		/// <summary>
		/// The scroll bar is released before the base release.
		/// </summary>
		internal override void Release( )
		{
            if ( this.scrollBar != null )
            {
                this.scrollBar.Release();
			}
            base.Release( );
        }

        /// <summary>
        /// Empties the columns, rows and child tracking and clears the initialized flag, so AddRow
        /// and SetSizeMode refuse until SetColumnCount runs again. The heading row and scroll
        /// position are kept.
        /// </summary>
        public void Clear( )
        {
            this.hasHighlights = false;
            this.hasChildControls = false;
            this.childControls.Clear( );
            this.ClearRows( );
            this.initialized = false;
        }

        /// <summary>
        /// Replaces the columns with an empty array and empties the rows. Highlight and child
        /// tracking flags are left as they are, and no redraw is requested.
        /// </summary>
        public void ClearRows( )
        {
            this.columns = new Column[ 0 ];
            this.rows.Clear( );
        }
        
    }

}
