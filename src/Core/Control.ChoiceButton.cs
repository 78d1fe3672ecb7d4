/*
 * Implements a choice-button control: a row of side-by-side entries with one selected, or, when
 * Check.IsWrapped is set, a single entry flanked by left and right arrows. Entries come from one
 * of five sources, installed by SetTexts, SetStrings, the SetCallback overloads or
 * SetLocalizedItems. GetText, SelectEntry and DrawEntries all read these sources in the same
 * priority order. Check.LineCount holds the selected index and Check.FirstLine the entry count.
 * SelectEntry is the single path for changing the selection; it refreshes the shown text and
 * arrows, writes the bound holder, then activates or runs the click handler. Part widths from
 * RecalculateSizes and GetPartWidth are shared by drawing and pointer hit-testing, and the file
 * ends with the generic press, key, scroll and focus dispatch that switches on Kind.
 */
using System;
using System.Collections.Generic;

using App;

using Engine;

namespace Core
{
    public partial class Control
    {
        /// <summary>
        /// Works out which arrows DrawWithArrows and HandleArrowClick may use. Arrows exist only in
        /// wrapped mode while IsActive4 and IsShown2 are both true; in every other case both flags
        /// are cleared.
        /// </summary>
        private void UpdateArrows()
        {
            if (Check == null)
            {
                Log2.ReportNotSetup( null );
                return;
            }

            if (Check.IsWrapped)
            {
                if ((IsActive4 && IsShown2))
                {
                    if (Check.LineCount > 0)
                    {
                        // A left arrow means a previous entry exists, so the selection is above 0.
                        HasLeftArrow = true;
                    }
                    else
                    {
                        HasLeftArrow = false;
                    }

                    // The right arrow needs a later entry. With 3 entries and selection 2, 2 < 2
                    // is false and no right arrow shows; at selection 1 it shows.
                    if (Check.LineCount < Check.FirstLine - 1)
                    {
                        HasRightArrow = true;
                    }
                    else
                    {
                        HasRightArrow = false;
                    }
                }
                else
                {
                    HasLeftArrow = false;
                    HasRightArrow = false;
                }
            }
            else
            {
                HasLeftArrow = false;
                HasRightArrow = false;
            }
        }

        /// <summary>
        /// Installs a LocalizedText array as the entry source and resets the selection to 0. Only
        /// the first count entries are used, so count may be smaller than texts.Length but not
        /// larger. A null or empty array, or a count above the length, is logged and leaves the
        /// previous setup untouched.
        /// </summary>
        public void SetTexts( int count, LocalizedText[] texts )
        {
            if (Check == null)
            {
                Log2.ReportNotSetup( null );
                return;
            }

            if (texts == null)
            {
                Log2.Error( "Null texts: " + Label );
                return;
            }
            if (texts.Length == 0)
            {
                Log2.Error( "invalid num in list: " + texts.Length.ToString() + " (ID: " + Label + ")" );
                return;
            }
            if (texts.Length < count)
            {
                Log2.Error( "Not enought texts: " + texts.Length.ToString() + " (ID: " + Label + ")" );
                return;
            }

            // The selection goes back to the first entry, and FirstLine becomes the entry count
            // that every loop and range check in this file reads.
            Check.LineCount = 0;
            Check.FirstLine = count;

            // Every other source is cleared. GetText, SelectEntry and DrawEntries take the first
            // source that is set, so a stale callback or array would hide the new texts.
            Check.ScrollMode = null;
            Check.LineBuffers = texts;
            Check.AlignMode = null;
            Check.LineTexts = null;
            Check.IsClipped = false;

            SetTextKey( null );

            initialized = true;

            // Sizes and arrows are recomputed only after the new count and source are in place,
            // because both read FirstLine and the entries.
            RecalculateSizes();
            UpdateArrows();
        }

        /// <summary>
        /// Same as SetTexts, but for plain strings stored in Check.LineTexts. They are shown as
        /// given and wrapped in a new LocalizedText only when drawn.
        /// </summary>
        public void SetStrings( int count, string[] strings )
        {
            if (Check == null)
            {
                Log2.ReportNotSetup( null );
                return;
            }

            if (strings == null)
            {
                Log2.Error( "Null strings: " + Label );
                return;
            }
            if (strings.Length == 0)
            {
                Log2.Error( "invalid num in list: " + strings.Length.ToString() + " (ID: " + Label + ")" );
                return;
            }
            if (strings.Length < count)
            {
                Log2.Error( "Not enought strings: " + strings.Length.ToString() + " (ID: " + Label + ")" );
                return;
            }

            Check.LineCount = 0;
            Check.FirstLine = count;

            Check.ScrollMode = null;
            Check.LineBuffers = null;
            Check.AlignMode = null;
            Check.LineTexts = strings;
            Check.IsClipped = false;

            SetTextKey( null );

            initialized = true;

            RecalculateSizes();
            UpdateArrows();
        }

        /// <summary>
        /// Uses the whole array as the entry list. The null check is repeated here because
        /// texts.Length is read before the two-argument overload can check it.
        /// </summary>
        public void SetTexts( LocalizedText[] texts )
        {
            if (Check == null)
            {
                Log2.ReportNotSetup( null );
                return;
            }

            if (texts == null)
            {
                Log2.Error( "Null texts: " + Label );
                return;
            }
            SetTexts( texts.Length, texts );
        }

        /// <summary>
        /// Uses every string as an entry. The null check guards strings.Length before the
        /// two-argument overload runs.
        /// </summary>
        public void SetStrings( string[] strings )
        {
            if (Check == null)
            {
                Log2.ReportNotSetup( null );
                return;
            }

            if (strings == null)
            {
                Log2.Error( "Null strings: " + Label );
                return;
            }
            SetStrings( strings.Length, strings );
        }

        /// <summary>
        /// Makes entries come from a factory called with (index, this) that returns a
        /// LocalizedText. count must be at least 1, because the factory has no array length to
        /// supply it. The selection resets to 0.
        /// </summary>
        public void SetCallback( int count, MessageWindowManager.ButtonFactory callback )
        {
            if (Check == null)
            {
                Log2.ReportNotSetup( null );
                return;
            }

            if (count <= 0)
            {
                Log2.Error( "invalid num entries: " + count.ToString() );
                return;
            }

            if (callback == null)
            {
                Log2.Error( "Null callback: " + Label );
                return;
            }

            Check.LineCount = 0;
            Check.FirstLine = count;

            Check.LineTexts = null;
            Check.AlignMode = null;
            Check.LineBuffers = null;
            Check.ScrollMode = callback;
            Check.IsClipped = false;

            SetTextKey( null );

            initialized = true;

            RecalculateSizes();
            UpdateArrows();
        }

        /// <summary>
        /// Makes entries come from a callback returning a plain string for (index, this). Unlike
        /// the factory overload, this one does not check Check for null before writing to it.
        /// </summary>
        public void SetCallback( int count, MessageWindowManager.AutoplayCallback callback )
        {
            if (count <= 0)
            {
                Log2.Error( "invalid num entries: " + count.ToString() );
                return;
            }

            if (callback == null)
            {
                Log2.Error( "Null callback: " + Label );
                return;
            }

            Check.LineCount = 0;
            Check.FirstLine = count;

            Check.LineTexts = null;
            Check.AlignMode = callback;
            Check.LineBuffers = null;
            Check.ScrollMode = null;
            Check.IsClipped = false;

            SetTextKey( null );

            initialized = true;

            RecalculateSizes();
            UpdateArrows();
        }

        /// <summary>
        /// Makes entries come from a localized token table. IsClipped marks this source, and each
        /// entry is later fetched with LanguageManager.FetchTokenSubText(TextTableId, index).
        /// LookupText is given the token before the control is marked initialized. A null or empty
        /// token is logged and nothing changes.
        /// </summary>
        public void SetLocalizedItems( int count, string token )
        {
            if (count <= 0)
            {
                Log2.Error( "invalid num: " + count.ToString() + " (ID: " + Label + ")" );
                return;
            }

            if (!StringExtensions.IsNotNullOrEmpty( token ))
            {
                Log2.Error( "Null token (" + Label + ")" );
                return;
            }

            Check.LineCount = 0;
            Check.FirstLine = count;

            Check.ScrollMode = null;
            Check.LineBuffers = null;
            Check.AlignMode = null;
            Check.LineTexts = null;
            Check.IsClipped = true;

            LookupText( token );

            initialized = true;

            RecalculateSizes();
            UpdateArrows();
        }

        /// <summary>
        /// Lets other internal code recompute part widths, for example after Bounds2 has changed.
        /// </summary>
        internal void RefreshLayout()
        {
            RecalculateSizes();
        }

        /// <summary>
        /// Stores the border flag and optional inset margin. Both are read only while drawing, by
        /// DrawParts and DrawEntries, so no size recalculation is needed.
        /// </summary>
        public void SetBorder( bool enabled = true, Margin? margin = null )
        {
            if (Check == null)
            {
                Log2.ReportNotSetup( null );
                return;
            }
            Check.HasBorder = enabled;
            Check.OverrideMargin = margin;
        }

        /// <summary>
        /// Check.IsReadOnly switches RecalculateSizes between measuring each entry's text (true)
        /// and leaving LineWidths null so GetPartWidth splits the width evenly (false).
        /// </summary>
        public void SetAutoWidth( bool enabled = true )
        {
            if (Check == null)
            {
                Log2.ReportNotSetup( null );
                return;
            }
            Check.IsReadOnly = enabled;

            RecalculateSizes();
        }

        /// <summary>
        /// Fills Check.LineWidths with a width per entry, proportional to its measured text width
        /// and summing to Bounds2.W. Example without ShowCaret: W = 300 and measured widths 40, 60
        /// and 100 (total 200) give 60, 90 and 150. Every early return leaves LineWidths null,
        /// which makes GetPartWidth fall back to its even split.
        /// </summary>
        private void RecalculateSizes()
        {
            if (Check == null)
            {
                return;
            }
            if (!Check.IsReadOnly)
            {
                Check.LineWidths = null;
                return;
            }

            if (Check.FirstLine <= 0)
            {
                Check.LineWidths = null;
                return;
            }

            // The frame is prepared before GetFrame is asked for the renderer used to measure
            // text.
            PrepareFrame();

            TextRenderer renderer = GetFrame();
            if (renderer == null)
            {
                Check.LineWidths = null;
                return;
            }
            Check.LineWidths = new float[Check.FirstLine];

            float totalWidth = 0f;
            for (int i = 0 ; i < Check.FirstLine ; i++)
            {
                string text = GetText( i );

                // An entry with no text stops the whole measurement. A partly filled width array
                // would misplace every later part.
                if (StringExtensions.IsNullOrEmpty( text ))
                {
                    Log2.Error( "No text for entry: " + i.ToString() );
                    Check.LineWidths = null;
                    return;
                }

                Check.LineWidths[i] = renderer.MeasureTextWidth( text, false );

                totalWidth += Check.LineWidths[i];
            }
            // Prevents the division by totalWidth below when every entry measures zero wide.
            if (totalWidth <= 0f)
            {
                Log2.ReportInternalError( null );
                Check.LineWidths = null;
                return;
            }

            for (int i = 0 ; i < Check.FirstLine ; i++)
            {
                // With ShowCaret, a quarter of an even share is taken out of the width and given
                // to the selected entry on top of its proportional share. The widths still sum to
                // Bounds2.W.
                if (Check.ShowCaret)
                {
                    float extra = Bounds2.W / Check.FirstLine * 0.25f;

                    if (i == Check.LineCount)
                    {
                        // Worked example with ShowCaret on: Bounds2.W = 300, three entries
                        // measuring 40, 60 and 100 (total 200). extra = 300 / 3 * 0.25 = 25, so a
                        // selected entry 0 gets 25 + 40 * 275 / 200 = 80.
                        Check.LineWidths[i] = extra + Check.LineWidths[i] * (Bounds2.W - extra) / totalWidth;
                    }
                    else
                    {
                        // Unselected entries share only what is left after the extra, so with the
                        // example above entry 1 gets 60 * 275 / 200 = 82.5.
                        Check.LineWidths[i] = Check.LineWidths[i] * (Bounds2.W - extra) / totalWidth;
                    }
                }
                else
                {
                    Check.LineWidths[i] = Check.LineWidths[i] * Bounds2.W / totalWidth;
                }
            }
        }

        /// <summary>
        /// Returns the key string of entry index, used only for measuring. It checks the sources in
        /// the same order as SelectEntry and DrawEntries: factory, LocalizedText array, string
        /// callback, string array, token table. It returns null when no source is set or the entry
        /// is null, and RecalculateSizes treats that as a failure.
        /// </summary>
        private string GetText( int index )
        {
            if (Check.ScrollMode != null)
            {
                LocalizedText text = Check.ScrollMode( index, this );

                return text?.GetKey();
            }
            if (Check.LineBuffers != null)
            {
                LocalizedText text = Check.LineBuffers[index];

                return text?.GetKey();
            }
            if (Check.AlignMode != null)
            {
                return Check.AlignMode( index, this );
            }
            if (Check.LineTexts != null)
            {
                return Check.LineTexts[index];
            }
            if (Check.IsClipped)
            {
                LocalizedText text = LanguageManager.FetchTokenSubText( TextTableId, index );

                return text?.GetKey();
            }
            return null;
        }

        /// <summary>
        /// The entry count is Check.FirstLine. Check is not null-checked here.
        /// </summary>
        public int GetEntryCount()
        {
            return Check.FirstLine;
        }

        /// <summary>
        /// Returns the selected index, which can be -1 after SelectEntry(-1, …). For a control
        /// whose Kind is not Input2, the error is logged and 0 is returned.
        /// </summary>
        public int GetSelection()
        {
            if (Kind != ControlKind.Input2)
            {
                Log2.Error( "Not a choice button." );
                return 0;
            }
            return Check.LineCount;
        }

        /// <summary>
        /// Reads the selection as a bool: any index above 0 is true and 0 or -1 is false. An index
        /// other than 0 or 1 is logged but still converted.
        /// </summary>
        public bool GetBool()
        {
            if (Kind != ControlKind.Input2)
            {
                Log2.Error( "Not a choice button." );
                return false;
            }
            if (Check.LineCount != 0 && Check.LineCount != 1)
            {
                Log2.Error( "Not a bool value: " + Check.LineCount.ToString() );
            }
            return Check.LineCount > 0;
        }

        /// <summary>
        /// An out-of-range index is logged but still cast. The cast keeps the low 8 bits, so 200
        /// becomes -56.
        /// </summary>
        public sbyte GetChoiceSByte()
        {
            if (Kind != ControlKind.Input2)
            {
                Log2.Error( "Not a choice button." );
                return 0;
            }
            if (Check.LineCount < -128 || Check.LineCount > 127)
            {
                Log2.Error( "Not a sbyte value: " + Check.LineCount.ToString() );
            }
            return (sbyte)Check.LineCount;
        }

        /// <summary>
        /// Selects without notification (mode 0). SelectEntry still runs the click handler on that
        /// path.
        /// </summary>
        public void SelectIndex( int index )
        {
            SelectEntry( index, 0 );
        }

        public void SelectBool( bool value )
        {
            SelectEntry( value ? 1 : 0, 0 );
        }

        /// <summary>
        /// The click handler is detached before the value is applied and the given callback is
        /// attached only afterwards, so the callback is not installed while SelectEntry runs.
        /// notify chooses mode 1 instead of 0.
        /// </summary>
        public void SetValueWithCallback<T>( T value, IndexChangedCallback callback, bool notify = false )
        {
            SetOnClick( null );

            SetValueTyped( value, notify ? (sbyte)1 : (sbyte)0 );

            SetOnClick( callback );
        }

        /// <summary>
        /// Maps a boxed bool or small integer type to an index via Type.GetTypeCode. bool selects 1
        /// or 0. byte, sbyte, short, ushort and int are widened to int. Other types, such as long
        /// or uint, are logged and ignored. value.GetType() throws if value is null.
        /// </summary>
        private void SetValueTyped<T>( T value, sbyte mode )
        {
            Type type = value.GetType();

            TypeCode typeCode = Type.GetTypeCode( type );

            switch (typeCode)
            {
                case TypeCode.Boolean:
                    SelectEntry( (bool)(object)value, mode );
                    break;

                case TypeCode.Byte:
                    SelectEntry( (int)(byte)(object)value, mode );
                    break;
                case TypeCode.SByte:
                    SelectEntry( (int)(sbyte)(object)value, mode );
                    break;

                case TypeCode.Int16:
                    SelectEntry( (int)(short)(object)value, mode );
                    break;
                case TypeCode.UInt16:
                    SelectEntry( (int)(ushort)(object)value, mode );
                    break;

                case TypeCode.Int32:
                    SelectEntry( (int)(object)value, mode );
                    break;
                default:
                    Log2.Error( "Unsupported type:" + value.GetType()?.ToString() );
                    break;
            }
        }

        /// <summary>
        /// Changes the selection. mode 0 never notifies. mode 1 activates the control whenever
        /// IsBusy(false) allows. mode 2 does so only when the index actually changed. Every path
        /// that does not activate ends in RunClickHandler. index -1 is accepted and means nothing
        /// is selected.
        /// </summary>
        public void SelectEntry( int index, sbyte mode )
        {
            // The valid range is -1 to FirstLine - 1. With 3 entries, 3 is rejected and the
            // selection stays as it was.
            if (index < -1 || index >= Check.FirstLine)
            {
                Log2.Error( "invalid sel : " + index.ToString() );
                return;
            }

            // The old index is kept only for the mode 2 unchanged-selection test further down.
            int previous = Check.LineCount;
            Check.LineCount = index;

            // Only wrapped mode shows the selected entry as the control's own text, taken from the
            // same source order as GetText. An index of -1 or no source shows an empty string.
            if (Check.IsWrapped)
            {
                if (Check.LineCount < 0)
                {
                    SetTextNoLookup( "" );
                }
                else if (Check.ScrollMode != null)
                {
                    LocalizedText text = Check.ScrollMode( Check.LineCount, this );

                    SetTextObject( text );
                }
                else if (Check.LineBuffers != null)
                {
                    LocalizedText text = Check.LineBuffers[Check.LineCount];

                    SetTextObject( text );
                }
                else if (Check.AlignMode != null)
                {
                    string text = Check.AlignMode( Check.LineCount, this );

                    SetTextNoLookup( text );
                }
                else if (Check.LineTexts != null)
                {
                    string text = Check.LineTexts[Check.LineCount];

                    SetTextNoLookup( text );
                }
                else if (Check.IsClipped)
                {
                    LocalizedText text = LanguageManager.FetchTokenSubText( TextTableId, Check.LineCount );

                    SetTextObject( text );
                }
                else
                {
                    SetTextNoLookup( "" );
                }

                // Arrows depend on the new position, so they are refreshed after the text.
                UpdateArrows();
            }

            // With ShowCaret the selected part is wider, so the widths must be recomputed for the
            // new selection.
            if (Check.ShowCaret)
            {
                RecalculateSizes();
            }

            // Writes the index back into whichever holder the Bind* methods attached. Each write
            // is a plain cast: Bool stores index > 0, and Byte turns -1 into 255.
            if (Binding.Kind == SourceKind.Bool)
            {
                if (Binding.BoolState != null)
                {
                    Binding.BoolState.SetValue( index > 0 );
                }
            }
            else if (Binding.Kind == SourceKind.SByte)
            {
                if (Binding.SByteValue != null)
                {
                    Binding.SByteValue.SetValue( (sbyte)index );
                }
            }
            else if (Binding.Kind == SourceKind.Byte)
            {
                if (Binding.ByteValue != null)
                {
                    Binding.ByteValue.SetValue( (byte)index );
                }
            }
            else if (Binding.Kind == SourceKind.Int)
            {
                if (Binding.IntValue != null)
                {
                    Binding.IntValue.SetValue( index );
                }
            }
            else if (Binding.Kind == SourceKind.Short)
            {
                if (Binding.ShortState != null)
                {
                    Binding.ShortState.SetValue( (short)index );
                }
            }

            // A mode 2 request for the already selected index is demoted to mode 0, so it takes
            // the RunClickHandler path instead of activating.
            if (mode == 2)
            {
                if (index == previous)
                {
                    mode = 0;
                }
            }

            // The event carries the new index as StartIndex with IsHandled false.
            // UpdateHoverSelection sends its hover events with IsHandled true.
            if (mode > 0 && IsBusy( false ))
            {
                ControlEvent controlEvent = CreateEventArgs();
                controlEvent.StartIndex = index;
                controlEvent.IsHandled = false;
                Activate( controlEvent );
            }
            else
            {
                RunClickHandler();
            }
        }

        /// <summary>
        /// An index outside the short range is logged but still cast, keeping its low 16 bits.
        /// </summary>
        public short GetChoiceShort()
        {
            if (Kind != ControlKind.Input2)
            {
                Log2.Error( "Not a choice button." );
                return 0;
            }
            if (Check.LineCount < -32768 || Check.LineCount > 32767)
            {
                Log2.Error( "Not a short value: " + Check.LineCount.ToString() );
            }
            return (short)Check.LineCount;
        }

        /// <summary>
        /// Maps true to index 1 and false to 0, the same encoding GetBool reads back.
        /// </summary>
        public void SelectEntry( bool value, sbyte mode )
        {
            SelectEntry( value ? 1 : 0, mode );
        }

        /// <summary>
        /// Binds a BoolHolder and then selects 1 or 0 from its value. The base BindBool overload
        /// decides whether binding succeeded. A null holder that passes it selects nothing.
        /// </summary>
        public void BindBool( BoolHolder holder, bool notify = false )
        {
            if (Kind != ControlKind.Input2)
            {
                Log2.Error( "Not a choice button." );
                return;
            }

            if (!BindBool( holder ))
            {
                return;
            }

            if (holder == null)
            {
                return;
            }
            SelectEntry( holder.GetValue() ? 1 : 0, notify ? (sbyte)1 : (sbyte)0 );
        }

        /// <summary>
        /// Same pattern for an sbyte holder. A control whose Kind is not Input2 is ignored here
        /// without a log, unlike BindBool.
        /// </summary>
        public void BindSByte( SByteHolder holder, bool notify = false )
        {
            if (Kind != ControlKind.Input2)
            {
                return;
            }

            if (!BindSByte( holder ))
            {
                return;
            }

            if (holder == null)
            {
                return;
            }

            SelectEntry( holder.GetValue(), notify ? (sbyte)1 : (sbyte)0 );
        }

        /// <summary>
        /// Same pattern for a byte holder. A value of FirstLine or more is rejected by
        /// SelectEntry's range check.
        /// </summary>
        public void BindByte( ByteHolder holder, bool notify = false )
        {
            if (Kind != ControlKind.Input2)
            {
                return;
            }

            if (!BindByte( holder ))
            {
                return;
            }

            if (holder == null)
            {
                return;
            }

            SelectEntry( holder.GetValue(), notify ? (sbyte)1 : (sbyte)0 );
        }

        /// <summary>
        /// Binds an int holder through the base BindInt(holder, 1). There is no Kind check here,
        /// and the holder's value then becomes the selection.
        /// </summary>
        public void BindInt( IntHolder holder, bool notify = false )
        {
            if (!BindInt( holder, 1 ))
            {
                return;
            }

            if (holder == null)
            {
                return;
            }

            SelectEntry( holder.GetValue(), notify ? (sbyte)1 : (sbyte)0 );
        }

        /// <summary>
        /// Binds a short holder through the base BindShort(holder, 1), then selects the holder's
        /// value.
        /// </summary>
        public void BindShort( ShortHolder holder, bool notify = false )
        {
            if (!BindShort( holder, (short)1 ))
            {
                return;
            }

            if (holder == null)
            {
                return;
            }

            SelectEntry( holder.GetValue(), notify ? (sbyte)1 : (sbyte)0 );
        }

        /// <summary>
        /// Check.IsMultiline turns on UpdateHoverSelection, which raises events as the pointer
        /// moves across parts.
        /// </summary>
        public void SetHoverTracking( bool enabled )
        {
            Check.IsMultiline = enabled;
        }

        public void ApplyDefaultSize( bool enabled = true )
        {
            SetPartSize( 2f );
        }

        /// <summary>
        /// Any size above 1 turns on ShowCaret so the selected part is drawn wider. Sizes other
        /// than 2 are logged but still stored in Spacing. Sizes of 1 or less turn it off. Either
        /// way the widths are recomputed.
        /// </summary>
        public void SetPartSize( float size = 2f )
        {
            if (size > 1)
            {
                if (size != 2)
                {
                    Log2.Error( "Not supported yet for other sizes (can be)." );
                }
                Check.ShowCaret = true;
                Check.Spacing = size;
            }
            else
            {
                Check.ShowCaret = false;
                Check.Spacing = 0f;
            }
            RecalculateSizes();
        }

        /// <summary>
        /// Returns the left edge and width of one part by walking the part widths from Bounds2.X.
        /// Example: parts of 60, 90 and 150 starting at X = 10 give part 2 at x = 160 with width
        /// 150. An out-of-range part is logged and clamped to the nearest valid one.
        /// </summary>
        public void GetPartBounds( int part, out float x, out float width )
        {
            if (part >= GetEntryCount())
            {
                Log2.Error( "Bad part:" + part.ToString() );
                part = GetEntryCount() - 1;
            }
            if (part < 0)
            {
                Log2.Error( "Bad part:" + part.ToString() );
                part = 0;
            }

            x = Bounds2.X;
            width = 0f;

            for (int i = 0 ; i <= part ; i++)
            {
                // width is overwritten each pass, so after the loop it holds the width of part
                // itself, while x has added only the parts before it.
                width = GetPartWidth( i );

                if (i < part)
                {
                    x += width;
                }
            }
        }

        /// <summary>
        /// Uses the current selection. A selection of -1 is logged and clamped to part 0 by
        /// GetPartBounds.
        /// </summary>
        public void GetChoiceBounds( out float x, out float width )
        {
            GetPartBounds( GetSelection(), out x, out width );
        }

        /// <summary>
        /// Wrapped mode draws one background with arrows; otherwise each entry gets its own state
        /// rectangle.
        /// </summary>
        private void DrawChoice( TextureButtonManager.ButtonState2 state )
        {
            if (Check.IsWrapped)
            {
                DrawWithArrows( state );
            }
            else
            {
                DrawParts( state );
            }
        }

        /// <summary>
        /// A single entry, or none, takes the full width. Measured LineWidths win when present.
        /// Otherwise the width is split evenly, or with ShowCaret into FirstLine + 1 shares with
        /// two going to the selected part. Example: W = 300 and 2 entries give 200 for the selected
        /// part and 100 for the other.
        /// </summary>
        private float GetPartWidth( int index )
        {
            if (Check.FirstLine <= 1)
            {
                return Bounds2.W;
            }
            if (Check.LineWidths != null)
            {
                return Check.LineWidths[index];
            }

            if (Check.ShowCaret)
            {
                if (index == Check.LineCount)
                {
                    return (Bounds2.W / (Check.FirstLine + 1)) * 2;
                }
                return Bounds2.W / (Check.FirstLine + 1);
            }
            return Bounds2.W / Check.FirstLine;
        }

        /// <summary>
        /// Draws one state rectangle per entry, left to right, using GetPartWidth so the drawn
        /// parts line up with GetPointedIndex's hit-testing. With no entries, one rectangle covers
        /// the whole control in the given state.
        /// </summary>
        private void DrawParts( TextureButtonManager.ButtonState2 state )
        {
            if (Check.FirstLine <= 0)
            {
                DrawStateRect( state, Bounds2.X, Bounds2.Y, Bounds2.W, Bounds2.H );
                return;
            }

            int previousLayer = -1;
            // For a bordered control, BaseLayer is swapped to a standard button texture for the
            // parts and restored once the loop ends.
            if (Check.HasBorder)
            {
                previousLayer = BaseLayer;
                BaseLayer = Host.Textures.GetStandardButtonIndex( TextureButtonManager.StandardButton.StandardButton27 );
            }

            float x = Bounds2.X;

            for (int i = 0 ; i < Check.FirstLine ; i++)
            {
                TextureButtonManager.ButtonState2 partState;

                float width = GetPartWidth( i );

                // ChoiceHoverMode 2 decides state from IsActive4 alone: disabled, pressed for the
                // selected part, otherwise normal. IsActive3 is ignored in this mode.
                if (Host.Settings.ChoiceHoverMode == 2)
                {
                    if (!IsActive4)
                    {
                        partState = TextureButtonManager.ButtonState2.Disabled;
                    }
                    else if (Check.LineCount == i)
                    {
                        partState = TextureButtonManager.ButtonState2.Pressed;
                    }
                    else
                    {
                        partState = TextureButtonManager.ButtonState2.Normal;
                    }
                }
                else if (IsActive3 && IsActive4)
                {
                    if (Check.LineCount == i)
                    {
                        partState = TextureButtonManager.ButtonState2.Pressed;
                    }
                    else if (Host.Settings.ChoiceHoverMode == 0)
                    {
                        if (PlatformDetector.IsPhoneOrTablet() && Host.MouseLocal.X >= x && Host.MouseLocal.X < x + width)
                        {
                            partState = TextureButtonManager.ButtonState2.Hover;
                        }
                        else
                        {
                            partState = TextureButtonManager.ButtonState2.Normal;
                        }
                    }
                    else
                    {
                        partState = TextureButtonManager.ButtonState2.Hover;
                    }
                }
                else if (!IsActive3 && IsActive4)
                {
                    if (Check.LineCount == i)
                    {
                        partState = TextureButtonManager.ButtonState2.Pressed;
                    }
                    else
                    {
                        partState = TextureButtonManager.ButtonState2.Normal;
                    }
                }
                else
                {
                    partState = TextureButtonManager.ButtonState2.Disabled;
                }

                // Bordered parts never show pressed; the selected part is drawn with the hover
                // state instead.
                if (Check.HasBorder)
                {
                    if (partState == TextureButtonManager.ButtonState2.Pressed)
                    {
                        partState = TextureButtonManager.ButtonState2.Hover;
                    }

                    if (Check.OverrideMargin != null)
                    {
                        // OverrideMargin insets the rectangle on all four sides. A 4-unit margin
                        // all round turns a 100 × 40 part into 92 × 32 placed 4 units in.
                        DrawStateRect( partState, x + Check.OverrideMargin.Value.X1, Bounds2.Y + Check.OverrideMargin.Value.Y1, width - Check.OverrideMargin.Value.X1 - Check.OverrideMargin.Value.X2, Bounds2.H - Check.OverrideMargin.Value.Y1 - Check.OverrideMargin.Value.Y2 );
                    }
                    else
                    {
                        DrawStateRect( partState, x, Bounds2.Y, width, Bounds2.H );
                    }
                }
                else
                {
                    DrawStateRect( partState, x, Bounds2.Y, width, Bounds2.H );
                }

                x += width;
            }

            if (Check.HasBorder)
            {
                BaseLayer = previousLayer;
            }

            // The picture layer is drawn after every part rectangle and after BaseLayer has been
            // restored.
            RenderPictureLayer();
        }

        /// <summary>
        /// Draws the whole control in the given state, then the arrows chosen by UpdateArrows.
        /// Arrows are skipped entirely while IsActive4 is false. Both arrows are centred vertically
        /// and sit ChoiceArrowMargin in from their edge.
        /// </summary>
        private void DrawWithArrows( TextureButtonManager.ButtonState2 state )
        {
            MessageWindowManager.WindowLayout layout = GetTextMetrics();

            DrawStateRect( state, Bounds2.X, Bounds2.Y, Bounds2.W, Bounds2.H );

            if (!IsActive4)
            {
                return;
            }

            if (HasLeftArrow)
            {
                Host.Textures.DrawButtonAt( Host.Textures.GetStandardButtonIndex( TextureButtonManager.StandardButton.StandardButton5 ), state, Bounds2.X + layout.ChoiceArrowMargin, Bounds2.Y + (Bounds2.H / 2) - (layout.ChoiceArrowHeight / 2), layout.ChoiceArrowWidth, layout.ChoiceArrowHeight, null );
            }
            if (HasRightArrow)
            {
                Host.Textures.DrawButtonAt( Host.Textures.GetStandardButtonIndex( TextureButtonManager.StandardButton.StandardButton6 ), state, Bounds2.X + Bounds2.W - layout.ChoiceArrowWidth - layout.ChoiceArrowMargin, Bounds2.Y + (Bounds2.H / 2) - (layout.ChoiceArrowHeight / 2), layout.ChoiceArrowWidth, layout.ChoiceArrowHeight, null );
            }
        }

        /// <summary>
        /// Wrapped mode draws its text between the arrows; otherwise each entry's text is drawn
        /// centred in its part.
        /// </summary>
        private void DrawContent()
        {
            if (Check.IsWrapped)
            {
                DrawInsetEntries();
            }
            else
            {
                DrawEntries();
            }
        }

        /// <summary>
        /// Draws each entry's text in its part, advancing x by GetPartWidth exactly as DrawParts
        /// does. While IsActive4 is true every entry gets the full tint. Otherwise only the
        /// selected entry keeps it and the others are drawn at half alpha. HasBackground multiplies
        /// BaseColour by Tint.
        /// </summary>
        private void DrawEntries()
        {
            if (Check.FirstLine <= 0)
            {
                return;
            }

            TextRenderer renderer = Host.Fonts.GetFontGraphics( FontId );
            if (renderer == null)
            {
                return;
            }

            float x = Bounds2.X;

            for (int i = 0 ; i < Check.FirstLine ; i++)
            {
                float width = GetPartWidth( i );

                if (IsActive4)
                {
                    if (HasBackground)
                    {
                        renderer.SetTint( BaseColour.R * Tint.R, BaseColour.G * Tint.G, BaseColour.B * Tint.B, BaseColour.A * Tint.A );
                    }
                    else
                    {
                        renderer.SetTint( in BaseColour );
                    }
                }
                else if (Check.LineCount == i)
                {
                    if (HasBackground)
                    {
                        renderer.SetTint( BaseColour.R * Tint.R, BaseColour.G * Tint.G, BaseColour.B * Tint.B, BaseColour.A * Tint.A );
                    }
                    else
                    {
                        renderer.SetTint( in BaseColour );
                    }
                }
                else
                {
                    if (HasBackground)
                    {
                        renderer.SetTint( BaseColour.R * Tint.R, BaseColour.G * Tint.G, BaseColour.B * Tint.B, (BaseColour.A * Tint.A) * 0.5f );
                    }
                    else
                    {
                        renderer.SetTint( BaseColour.R, BaseColour.G, BaseColour.B, BaseColour.A * 0.5f );
                    }
                }

                MessageWindowManager.WindowLayout layout = GetTextMetrics();

                // The source is picked in the same order as GetText. String sources are wrapped in
                // a new LocalizedText, and the token table is only read when TextTableId is not
                // negative. An entry that yields null is not drawn, but x still advances past its
                // part.
                LocalizedText text = null;

                if (Check.ScrollMode != null)
                {
                    text = Check.ScrollMode( i, this );
                }
                else if (Check.LineBuffers != null)
                {
                    text = Check.LineBuffers[i];
                }
                else if (Check.AlignMode != null)
                {
                    string value = Check.AlignMode( i, this );

                    text = new LocalizedText( value );
                }
                else if (Check.LineTexts != null)
                {
                    text = new LocalizedText( Check.LineTexts[i] );
                }
                else if (Check.IsClipped && TextTableId >= 0)
                {
                    text = LanguageManager.FetchTokenSubText( TextTableId, i );
                }

                if (text != null)
                {
                    // The text is inset only when a border and an override margin are both set,
                    // matching the rectangles drawn by DrawParts.
                    if (Check.HasBorder && Check.OverrideMargin != null)
                    {
                        Host.DrawText( FontId, TextRenderer.HorizontalAlignment.Center, layout.ChoiceTextPadding, x + Check.OverrideMargin.Value.X1, Bounds2.Y + Check.OverrideMargin.Value.Y1, width - Check.OverrideMargin.Value.X1 - Check.OverrideMargin.Value.X2, Bounds2.H - Check.OverrideMargin.Value.Y1 - Check.OverrideMargin.Value.Y2, null, text, Controller.IsFocusedNow(), true, ClipText );
                    }
                    else
                    {
                        Host.DrawText( FontId, TextRenderer.HorizontalAlignment.Center, layout.ChoiceTextPadding, x, Bounds2.Y, width, Bounds2.H, null, text, Controller.IsFocusedNow(), true, ClipText );
                    }
                }

                x += width;
            }
        }

        /// <summary>
        /// Narrows Bounds2 by one arrow width plus margin on each side, renders the frames inside
        /// that space, then puts Bounds2 back. Example: X = 0, W = 200, margin 4 and arrow width 16
        /// render from X = 20 with width 160. If nothing is left, nothing is drawn.
        /// </summary>
        private void DrawInsetEntries()
        {
            float originalX = Bounds2.X;
            float insetX = Bounds2.X;
            float originalWidth = Bounds2.W;
            float insetWidth = Bounds2.W;

            MessageWindowManager.WindowLayout layout = GetTextMetrics();

            insetX += layout.ChoiceArrowMargin + layout.ChoiceArrowWidth;
            // The same amount is taken off twice, once for each arrow, while X moves only past the
            // left one.
            insetWidth -= layout.ChoiceArrowMargin + layout.ChoiceArrowWidth;

            insetWidth -= layout.ChoiceArrowMargin + layout.ChoiceArrowWidth;

            if (insetWidth <= 0f)
            {
                return;
            }

            // Bounds2 is changed in place so that RenderFrames uses the narrowed area. Code that
            // reads Bounds2 between these lines and the restore below sees the inset values.
            Bounds2.X = insetX;
            Bounds2.W = insetWidth;

            RenderFrames();

            Bounds2.X = originalX;
            Bounds2.W = originalWidth;
        }

        /// <summary>
        /// With hover tracking on, follows the entry under the pointer without changing the
        /// selection. Check.MaxLength remembers the last hovered index and is -1 when the pointer
        /// is outside the parts. An event goes out only when that index changes and IsBusy(false)
        /// allows it. Any hovered entry returns true, even if it did not change.
        /// </summary>
        private bool UpdateHoverSelection()
        {
            if (!Check.IsMultiline)
            {
                return false;
            }

            int index = GetPointedIndex( false );
            if (index < 0)
            {
                Check.MaxLength = -1;
                return false;
            }
            if (index != Check.MaxLength)
            {
                Check.MaxLength = index;

                if (IsBusy( false ))
                {
                    ControlEvent controlEvent = CreateEventArgs();
                    controlEvent.StartIndex = index;
                    controlEvent.IsHandled = true;
                    Activate( controlEvent );
                }
            }
            return true;
        }

        /// <summary>
        /// Maps the pointer's X to an entry index using the same widths as drawing. With clamp,
        /// positions left or right of the control map to the first or last entry. Without clamp,
        /// they return -1. An empty list always returns -1 and is logged only when clamping.
        /// </summary>
        private int GetPointedIndex( bool clamp )
        {
            if (Check.FirstLine <= 0)
            {
                if (clamp)
                {
                    Log2.Error( "Empty Choice List (ID =  :" + Label + ")" );
                }
                return -1;
            }
            if (Host.MouseLocal.X < Bounds2.X)
            {
                if (clamp)
                {
                    return 0;
                }
                return -1;
            }

            if (Host.MouseLocal.X >= Bounds2.X + Bounds2.W)
            {
                if (clamp)
                {
                    return Check.FirstLine - 1;
                }
                return -1;
            }
            float left = Bounds2.X;

            for (int i = 0 ; i < Check.FirstLine ; i++)
            {
                float width = GetPartWidth( i );

                float right = left + width;

                if (Host.MouseLocal.X >= left && Host.MouseLocal.X < right)
                {
                    return i;
                }

                left = right;
            }

            // Reached only when the part widths add up to less than Bounds2.W and the pointer lies
            // in the uncovered right-hand gap.
            if (clamp)
            {
                return Check.FirstLine - 1;
            }
            return -1;
        }

        /// <summary>
        /// Acts only on a press of button 0. Releases and other buttons are not handled.
        /// </summary>
        private bool HandleConfirm( sbyte button, bool pressed )
        {
            if (button != 0)
            {
                return false;
            }
            if (!pressed)
            {
                return false;
            }

            if (Check.IsWrapped)
            {
                return HandleArrowClick();
            }
            return ConfirmPointedEntry();
        }

        /// <summary>
        /// Selects the clicked entry with mode 2, so clicking the entry that is already selected
        /// does not activate. Because clamping is used, a click just outside a part still picks the
        /// nearest entry.
        /// </summary>
        private bool ConfirmPointedEntry()
        {
            int index = GetPointedIndex( true );
            if (index < 0)
            {
                return false;
            }

            bool changed;
            if (index != Check.LineCount)
            {
                changed = true;
            }
            else
            {
                changed = false;
            }

            // Host is read before SelectEntry runs its handlers. A redraw is requested only if,
            // after they return, Host is still that same non-null host and it is open.
            MessageWindowManager host = Host;

            SelectEntry( index, 2 );

            if (changed)
            {
                if (Host != null)
                {
                    if (Host == host)
                    {
                        if (Host.IsOpen())
                        {
                            Host.SetRedraw( MessageWindowManager.RedrawMode.Redraw );
                        }
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Steps the selection when the pointer is on a visible arrow. Each hit zone is
        /// ChoiceArrowWidth + ChoiceArrowMargin wide at its edge and ChoiceArrowHeight tall,
        /// centred vertically. Example: X = 0, W = 200, H = 40, arrow 16 × 20, margin 4: the left
        /// zone is x in [0, 20) and y in [10, 30). Steps do not wrap, and clicks anywhere else
        /// return false.
        /// </summary>
        private bool HandleArrowClick()
        {
            float mouseX = Host.MouseLocal.X;
            float mouseY = Host.MouseLocal.Y;

            float arrowWidth;
            float halfArrowHeight;

            MessageWindowManager.WindowLayout layout = GetTextMetrics();

            arrowWidth = layout.ChoiceArrowWidth + layout.ChoiceArrowMargin;
            halfArrowHeight = layout.ChoiceArrowHeight / 2f;

            if (Check.FirstLine <= 0)
            {
                return false;
            }

            sbyte step;

            if (HasLeftArrow && mouseX >= Bounds2.X && mouseX < Bounds2.X + arrowWidth && mouseY >= Bounds2.Y + Bounds2.H / 2 - halfArrowHeight && mouseY < Bounds2.Y + Bounds2.H / 2 + halfArrowHeight)
            {
                step = -1;
            }
            else if (HasRightArrow && mouseX >= Bounds2.X + Bounds2.W - arrowWidth && mouseX < Bounds2.X + Bounds2.W && mouseY >= Bounds2.Y + Bounds2.H / 2 - halfArrowHeight && mouseY < Bounds2.Y + Bounds2.H / 2 + halfArrowHeight)
            {
                step = 1;
            }
            else
            {
                return false;
            }

            int target = Check.LineCount + step;

            if (target < 0 || target >= Check.FirstLine)
            {
                return false;
            }

            SelectEntry( target, 2 );

            if (Host != null)
            {
                Host.SetRedraw( MessageWindowManager.RedrawMode.Redraw );
            }

            return true;
        }

        /// <summary>
        /// Enter moves to the next entry and wraps from the last back to 0, so with 3 entries, 2
        /// goes to 0. Left or Up and Right or Down step by one without wrapping. Every one of these
        /// keys returns true even when nothing changed. Other keys return false.
        /// </summary>
        private bool HandleKey( VirtualKey key )
        {
            sbyte step;
            if (key == VirtualKey.Enter)
            {
                step = 2;
            }
            else if (key == VirtualKey.ArrowLeft || key == VirtualKey.ArrowUp)
            {
                step = -1;
            }
            else if (key == VirtualKey.ArrowRight || key == VirtualKey.ArrowDown)
            {
                step = 1;
            }
            else
            {
                return false;
            }

            int previous = Check.LineCount;

            if (step == 2)
            {
                if (Check.LineCount < Check.FirstLine - 1)
                {
                    SelectEntry( Check.LineCount + 1, 2 );
                }
                else
                {
                    SelectEntry( 0, 2 );
                }
            }
            else if (step == 1)
            {
                if (Check.LineCount < Check.FirstLine - 1)
                {
                    SelectEntry( Check.LineCount + 1, 2 );
                }
            }
            else if (Check.LineCount > 0)
            {
                SelectEntry( Check.LineCount - 1, 2 );
            }

            // A redraw is requested only when the selection actually moved and the host is open.
            if (Host.IsOpen())
            {
                if (Check.LineCount != previous)
                {
                    Host.SetRedraw( MessageWindowManager.RedrawMode.Redraw );
                }
            }

            return true;
        }

        /// <summary>
        /// When the host has this control highlighted, only a None-kind release is acted on: the
        /// host's highlighted index is selected if it is in range and differs from the current one.
        /// Otherwise input kinds are turned into keys: None cycles forward like Enter; Tap,
        /// DragStart, Wheel and PageUp step left; Hover and PageDown step right. All of these act
        /// on release only, but they are reported handled on press too, so the press is consumed.
        /// </summary>
        private bool HandleInput2( MessageWindowManager.InputEvent inputEvent )
        {
            if (Host.GetHighlightedControl() == this)
            {
                if (inputEvent.Kind == MessageWindowManager.InputKind.None)
                {
                    if (!inputEvent.Pressed)
                    {
                        int? index = Host.GetHighlightedIndex();

                        if (index != null)
                        {
                            if (index.Value != Check.LineCount)
                            {
                                if (index.Value >= 0 && index.Value <= Check.FirstLine - 1)
                                {
                                    SelectEntry( index.Value, 2 );
                                    Host.SetRedraw( MessageWindowManager.RedrawMode.Redraw );
                                }
                            }
                        }
                    }
                    return true;
                }
                return false;
            }

            switch (inputEvent.Kind)
            {
                case MessageWindowManager.InputKind.None:
                    if (!inputEvent.Pressed)
                    {
                        HandleKey( VirtualKey.Enter );
                    }

                    return true;
                case MessageWindowManager.InputKind.Tap:
                case MessageWindowManager.InputKind.DragStart:
                    if (!inputEvent.Pressed)
                    {
                        HandleKey( VirtualKey.ArrowLeft );
                    }
                    return true;
                case MessageWindowManager.InputKind.Wheel:
                case MessageWindowManager.InputKind.Hover:
                case MessageWindowManager.InputKind.PageUp:
                case MessageWindowManager.InputKind.PageDown:
                    if (!inputEvent.Pressed)
                    {
                        if (inputEvent.Kind == MessageWindowManager.InputKind.Wheel)
                        {
                            HandleKey( VirtualKey.ArrowLeft );
                        }
                        if (inputEvent.Kind == MessageWindowManager.InputKind.Hover)
                        {
                            HandleKey( VirtualKey.ArrowRight );
                        }
                        if (inputEvent.Kind == MessageWindowManager.InputKind.PageUp)
                        {
                            HandleKey( VirtualKey.ArrowLeft );
                        }
                        if (inputEvent.Kind == MessageWindowManager.InputKind.PageDown)
                        {
                            HandleKey( VirtualKey.ArrowRight );
                        }
                    }

                    return true;

                default:
                    return false;
            }
        }

        /// <summary>
        /// Axis values inside ±0.5 are ignored. Beyond that, each step must pass
        /// TryAcquireCooldown, so holding the axis does not step every call. The axis is reported
        /// handled even when the cooldown blocks the step.
        /// </summary>
        private bool HandleAxis( float value )
        {
            if (value < (-0.5f))
            {
                if (TryAcquireCooldown( false ))
                {
                    HandleKey( VirtualKey.ArrowLeft );
                }

                return true;
            }

            if (value > 0.5f)
            {
                if (TryAcquireCooldown( false ))
                {
                    HandleKey( VirtualKey.ArrowRight );
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// A non-zero DragState means a press or drag started on this control has not ended yet.
        /// </summary>
        internal bool IsPending()
        {
            return DragState != 0;
        }

        /// <summary>
        /// When deferred, a press on a default-kind control activates at once in HandleAction
        /// instead of waiting for the release.
        /// </summary>
        internal void SetDeferSelect( bool deferred = true )
        {
            isSelectionDeferred = deferred;
        }

        /// <summary>
        /// Returns the interaction state to its defaults: drag tracking, all callbacks and
        /// handlers, both action arguments, the pending object and both flags. actionArgs must have
        /// at least two elements.
        /// </summary>
        private void ResetState2()
        {
            DragState = 0;
            dragOffsetX = 0;
            DragOffset = 0;

            IndexedCallback = null;
            SimpleCallback = null;
            ControllerCallback = null;
            ObjectCallback = null;

            OnClick = null;
            OnShow = null;

            actionArgs[0] = 0;
            actionArgs[1] = 0;

            pendingObject = null;
            actionPending = false;
            isSelectionDeferred = false;
            OnRelease = null;

            Filter = null;
        }

        /// <summary>
        /// CancelPress returns early on an uninitialized control, so DragState is cleared here
        /// again to cover that case.
        /// </summary>
        private void Deselect()
        {
            CancelPress();

            DragState = 0;
        }

        /// <summary>
        /// Gate for HandleAction. If the control is active, enabled and shown in all three flags,
        /// only button 0 passes. Otherwise any recorded press and drag are dropped so a later
        /// release does not act on them.
        /// </summary>
        protected bool CanHandle( sbyte button, bool pressed, byte clicks )
        {
            if (!initialized)
            {
                return false;
            }

            if (!IsActive3 || !IsActive4 || !IsShown2)
            {
                if (IsFocusable2)
                {
                    IsFocusable2 = false;
                }

                DragState = 0;

                return false;
            }
            if (button != 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// A redraw is requested for every accepted button event before dispatching on Kind. For
        /// Input2 the result is HandleConfirm's, so releases report unhandled; the List, Dropdown
        /// and CheckBox branches always report handled.
        /// </summary>
        internal virtual bool HandleAction( sbyte button, bool pressed, byte clicks, bool inside )
        {
            if (!CanHandle( button, pressed, clicks ))
            {
                return false;
            }

            Host.RequestRedraw();

            switch (Kind)
            {
                case ControlKind.Dropdown:
                    HandleMouseButton( button, pressed );
                    return true;

                case ControlKind.CheckBox:
                    SetFromByte( button, pressed );
                    return true;

                case ControlKind.Input2:
                    return HandleConfirm( button, pressed );

                case ControlKind.List:
                    HandleMouse( button, pressed );
                    return true;
                default:
                    // Default kinds: a release while DragState is set only ends the drag and is
                    // not handled. A press marks the control pressed, and activates at once when
                    // selection is deferred. A release activates only if that press was recorded;
                    // kind Field runs HandleMouseDown instead.
                    if (DragState != 0)
                    {
                        if (!pressed)
                        {
                            DragState = 0;
                            return false;
                        }
                    }

                    if (pressed)
                    {
                        IsFocusable2 = true;

                        if (isSelectionDeferred)
                        {
                            Activate( null );
                        }
                    }
                    else if (IsFocusable2)
                    {
                        IsFocusable2 = false;

                        if (Kind == ControlKind.Field)
                        {
                            HandleMouseDown();
                        }
                        else
                        {
                            Activate( null );
                        }
                    }

                    return true;
            }
        }

        /// <summary>
        /// Drops an in-progress press. A Dropdown first commits its selection with both flags
        /// false. Does nothing before the control is initialized.
        /// </summary>
        internal virtual void CancelPress()
        {
            if (!initialized)
            {
                return;
            }

            if (Kind == ControlKind.Dropdown)
            {
                CommitSelection( false, false );
            }

            if (IsFocusable2)
            {
                IsFocusable2 = false;
            }

            DragState = 0;
        }

        /// <summary>
        /// True once the control is initialized and shown; enabled state is not checked here.
        /// </summary>
        protected bool IsActive()
        {
            if (!initialized)
            {
                return false;
            }

            if (!IsShown2)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Handles pointer movement for controls that are initialized and shown. Input2 forwards to
        /// hover tracking, Dropdown to its hover handling; other kinds with no drag pending return
        /// false.
        /// </summary>
        internal virtual bool TryMoveFocus()
        {
            if (!IsActive())
            {
                return false;
            }

            // A pending drag is continued by kind List. Other kinds simply end it and still report
            // the move as handled.
            if (DragState != 0)
            {
                if (Kind == ControlKind.List)
                {
                    return HandleDrag();
                }

                DragState = 0;
                return true;
            }

            switch (Kind)
            {
                case ControlKind.Dropdown:
                    return HandleHover();

                case ControlKind.Input2:
                    return UpdateHoverSelection();
            }

            return false;
        }

        /// <summary>
        /// True once initialized and IsActive3 is set; visibility is not required here.
        /// </summary>
        internal bool IsInteractive()
        {
            if (!initialized)
            {
                return false;
            }

            if (!IsActive3)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Reports whether the control is in the middle of an interaction: editing for Field, an
        /// open list for Dropdown, a pending press for List, Text and Sixteen, never for other
        /// kinds.
        /// </summary>
        internal virtual bool IsDragging()
        {
            if (!IsInteractive())
            {
                return false;
            }

            switch (Kind)
            {
                case ControlKind.Field:
                    return IsEditing();
                case ControlKind.Dropdown:
                    return IsListOpen();
                case ControlKind.List:
                case ControlKind.Text:
                case ControlKind.Sixteen:
                    return DragState != 0;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Requires initialized, IsActive3, IsShown2 and IsActive4, the same four checks as
        /// IsReady2, IsAvailable and IsReadyForInput.
        /// </summary>
        internal bool IsFullyActive()
        {
            if (!initialized)
            {
                return false;
            }

            if (!IsActive3)
            {
                return false;
            }

            if (!IsShown2)
            {
                return false;
            }

            if (!IsActive4)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// A set OnShow handler takes the scroll amount before any kind-specific handling and its
        /// result is returned as is. Without one, only Dropdown and List handle scrolling.
        /// </summary>
        internal virtual bool HandleScroll( float amount )
        {
            if (!IsFullyActive())
            {
                return false;
            }

            if (OnShow != null)
            {
                return OnShow( amount );
            }

            switch (Kind)
            {
                case ControlKind.Dropdown:
                    return HandleWheel( amount );
                case ControlKind.List:
                    return Scroll( amount );
            }

            return false;
        }

        internal bool IsReady2()
        {
            if (!initialized)
            {
                return false;
            }

            if (!IsActive3)
            {
                return false;
            }

            if (!IsShown2)
            {
                return false;
            }

            if (!IsActive4)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// SaveEntry(0) runs before the key is dispatched by Kind. If ValidateState(0) then fails,
        /// the kind's result is returned as is. Otherwise an unhandled key is offered to the
        /// OnRelease handler through FilterKey. A Button only reports Enter and Space as handled
        /// here; it does not activate.
        /// </summary>
        internal virtual bool HandleCommand( VirtualKey key )
        {
            if (!IsReady2())
            {
                return false;
            }

            SaveEntry( 0 );

            bool handled = false;

            switch (Kind)
            {
                case ControlKind.Button:
                    handled = IsConfirmKey( key );
                    break;
                case ControlKind.CheckBox:
                    handled = HandleArrowKey( key );
                    break;
                case ControlKind.Input2:
                    handled = HandleKey( key );
                    break;

                case ControlKind.Field:
                    handled = HandleKey3( key );
                    break;
                case ControlKind.List:
                    handled = HandleKey4( key );
                    break;
                case ControlKind.Dropdown:
                    handled = HandleKey2( key );
                    break;
            }

            if (!ValidateState( 0 ))
            {
                return handled;
            }

            return FilterKey( key, handled );
        }

        /// <summary>
        /// A key handled by the kind is never passed on; an unhandled key goes to OnRelease when
        /// one is set, and its answer becomes the result.
        /// </summary>
        protected bool FilterKey( VirtualKey key, bool handled )
        {
            if (handled)
            {
                return true;
            }

            if (OnRelease != null)
            {
                return OnRelease( key, this );
            }

            return handled;
        }

        private bool IsConfirmKey( VirtualKey key )
        {
            if (key == VirtualKey.Enter)
            {
                return true;
            }

            if (key == VirtualKey.Space)
            {
                return true;
            }

            return false;
        }

        private bool IsAvailable()
        {
            if (!initialized)
            {
                return false;
            }

            if (!IsActive3)
            {
                return false;
            }

            if (!IsShown2)
            {
                return false;
            }

            if (!IsActive4)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Enter and Space both activate the control with freshly created event arguments and count
        /// as handled; other keys are left unhandled.
        /// </summary>
        private bool HandleCancelKey( VirtualKey key )
        {
            if (key == VirtualKey.Enter)
            {
                Activate( CreateEventArgs() );
                return true;
            }

            if (key == VirtualKey.Space)
            {
                Activate( CreateEventArgs() );
                return true;
            }

            return false;
        }

        /// <summary>
        /// Reports every key as unhandled.
        /// </summary>
        internal virtual bool HandleOtherKey( VirtualKey key )
        {
            IsAvailable();

            return false;
        }

        private bool IsReadyForInput()
        {
            if (!initialized)
            {
                return false;
            }

            if (!IsActive3)
            {
                return false;
            }

            if (!IsShown2)
            {
                return false;
            }

            if (!IsActive4)
            {
                return false;
            }

            return true;
        }
    }
}
