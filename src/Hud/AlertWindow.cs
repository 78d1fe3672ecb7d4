/*
 * Builds and runs a modal AppKit alert whose accessory view hosts controls placed from
 * caller-supplied rectangles. Create clamps and centres the requested window rectangle against the
 * desktop and builds the NSAlert. AddButton and its wrappers then clamp each control rectangle to
 * the window, record it in the buttons list and create the native view, with the list index
 * serving as the control's handle. RunModal blocks in the alert's modal loop and can drive a
 * repeating timer whose callback is moved to the main thread and ends the loop by returning false.
 * StopModal ends the loop from code, and Close clears the timer, aborts the loop and disposes the
 * alert, in that order; list groups and items must be added before Create.
 */
namespace Hud
{
    using System;
    using System.Collections.Generic;    
    using AppKit;
    using CoreGraphics;
    using Foundation;
    using System.Timers;
    using App;
    
    /// <summary>
    /// Holds one native alert at a time; isCreated gates the public calls that need a window, and
    /// the buttons list is reset each time Create succeeds, so control indices restart from zero
    /// for each window.
    /// </summary>
    public class AlertWindow
    {
        public const int BaseSpacing = 10;

        public const int ButtonHeight = 8;

        // Pixels to offset Y of static text controls
        private const int TextFieldYOffset = 3;        

        /// <summary>
        /// Was the native window created successfully
        /// </summary>
        private bool isCreated;
        /// <summary>
        /// Dimensions of window - value at time window was created
        /// </summary>
        private Engine.IDimension windowDimension;
        /// <summary>
        /// Scale applied to window and control dimensions
        /// </summary>
        private float scale;

        /// <summary>
        /// List of buttons - only valid if window created.
        /// </summary>
        private List<ButtonInfo> buttons;

        private ListGroupCollection listGroups;        
        private IndexChangedHandler selectionHandler;
        /// <summary>
        /// Set only around the blocking alert.RunModal call in RunNativeModal; AbortModal reads it
        /// to decide whether there is a loop to end, and CreateNativeWindow refuses to build a new
        /// alert while it is true.
        /// </summary>
        private bool isModalRunning;
        /// <summary>
        /// Callback for the current modal run; cleared when the run ends, fails or the window is
        /// destroyed, so a tick that arrives late finds it null.
        /// </summary>
        private TimerCallback timerCallback;
        /// <summary>
        /// System.Timers.Timer raises Elapsed on a thread-pool thread, not the main thread, so
        /// OnTimerElapsed passes the timer callback to the AppKit thread.
        /// </summary>
        private Timer timer;
        /// <summary>
        /// The native alert, non-null from CreateNativeWindow until DestroyNativeWindow;
        /// HasNativeWindow reports exactly this.
        /// </summary>
        private NSAlert alert;
        /// <summary>
        /// The alert's accessory view, sized to windowDimension; every successfully built control
        /// is added to it as a subview and positioned in its coordinate space.
        /// </summary>
        private NSView accessoryView;

        public int GetButtonCount()
        {
            // Counts every entry added by AddButton, including one whose native control could not
            // be built, since the entry is added before creation is attempted.
            return buttons.Count;
        }

        public ButtonInfo GetButton( int aa )
        {
            // Out-of-range indices, including the -1 that the Add methods return on failure, give
            // null instead of throwing.
            if( aa < 0 || aa >= buttons.Count )
            {
                return null;
            }
            return buttons[ aa ];
        }

        public AlertWindow()
        {
            // Scale starts at 1.0, at which ScaleDimension leaves rectangles untouched.
            scale = 1.0f;

            windowDimension = new Engine.IDimension();
            buttons = new List<ButtonInfo>();
            
            listGroups = new ListGroupCollection();
        }

        // Destructor
        ~AlertWindow()
        {
            // Tears down the native window only if one is still open, since Close logs an error
            // when called without one.
            if( isCreated )
            {
                this.Close();
            }
            isCreated = false;
        }        

        public int AddListGroup( string aa )
        {
            // Groups are collected before the window exists; once Create has succeeded, new groups
            // are refused with -1.
            if( isCreated )
            {
                Log2.Error( "Call before creating window." );
                return -1;
            }
            else if( aa == null || StringExtensions.IsNullOrEmpty( aa ) )
            {
                Log2.ReportIncorrectParameters( null );
                return -1;
            }
            
            ListGroup dialog = new ListGroup();
            dialog.Title = aa;
            listGroups.Groups.Add( dialog );
            // Returns the new group's position, e.g. 0 for the first group and 1 for the second;
            // AddListItem takes this value to choose a group.
            return listGroups.Groups.Count - 1;
        }

        public int AddListItem( int aa, string ab, int ac )
        {
            if( isCreated )
            {
                Log2.Error( "Call before creating window." );
                return -1;
            }
            else if( aa < 0 || aa >= listGroups.Groups.Count )
            {
                Log2.ReportIncorrectParameters( null );
                return -1;
            }

            ListItem column = new ListItem();
            column.Text = ab;
            column.Value = ac;
            listGroups.Groups[ aa ].Items.Add( column );
            // The returned index counts within the chosen group only, so items in different groups
            // can share an index.
            return listGroups.Groups[ aa ].Items.Count - 1;
        }


        public delegate void VoidCallback();

        public delegate void BoolCallback( bool p0 );

        public delegate void IndexCallback( int p0 );

        public delegate string TextProvider( int p0 );

        public delegate void IndexChangedHandler( int p0 );

        public void SetSelectionHandler( IndexChangedHandler aa )
        {
            selectionHandler = aa;
        }        

        public enum TextAlignment
        {
            Left,

            Center,

            Right
        }

        public enum ButtonKind
        {            
            Plain,

            StaticText,

            PushButton,

            GroupBox,

            CheckBox,

            Spacer,

            RadioButton,

            ProgressBar
        }

        /// <summary>
        /// Called on the main thread on each timer tick during RunModal; returning true keeps the
        /// timer going, returning false stops it and ends the modal loop.
        /// </summary>
        public delegate bool TimerCallback();

        /// <summary>
        /// Creates the native alert window, sized and placed to fit the desktop.
        /// </summary>
        public bool Create( WindowInfo aa, string ab = null, VoidCallback ac = null )
        {
            if( !Log2.Require( aa != null, "No info specified" ) )
            {
                return false;
            }

            if( !Log2.Require( !isCreated, "Window already created" ) )
            {
                return false;
            }

            // Resetting scale here means the ScaleDimension call below leaves the clamped
            // rectangle as it is.
            scale = 1.0f;
            Engine.Dimension? displaySize;
            displaySize = null;
            // When no desktop size is available the requested bounds are used without clamping,
            // negative X or Y included.
            displaySize = AppGame.GetDesktopDimensionAlias();

            Engine.IDimension d = aa.Bounds;
            if( displaySize != null )
            {
                // Size is clamped first so that the centring and edge corrections below never
                // produce a negative origin; a window wider than the desktop becomes exactly
                // desktop-wide.
                if( d.W > displaySize.Value.W )
                {
                    d.W = (int)displaySize.Value.W;
                }
                if( d.H > displaySize.Value.H )
                {
                    d.H = (int)displaySize.Value.H;
                }

                // A negative X or Y means centre on that axis; with a 1280x800 desktop and the
                // default 400x300 bounds this gives X = (1280 - 400) / 2 = 440 and Y = (800 - 300)
                // / 2 = 250.
                if( d.X < 0 )
                {
                    d.X = (int)( ( displaySize.Value.W - d.W ) / 2.0f );
                }

                if( d.Y < 0 )
                {
                    d.Y = (int)( ( displaySize.Value.H - d.H ) / 2.0f );
                }

                // A window that would run off the right or bottom edge is pulled back; e.g. X =
                // 1000 with W = 400 on a 1280-wide desktop becomes X = 880.
                if( d.X + d.W > displaySize.Value.W )
                {
                    d.X = (int)( displaySize.Value.W ) - d.W;
                }

                if( d.Y + d.H > displaySize.Value.H )
                {
                    d.Y = (int)( displaySize.Value.H ) - d.H;
                }
                // Passing false selects scaling about the centre of the desktop rather than from
                // its top-left corner.
                this.ScaleDimension( "Win", ref d, (int)(float)displaySize.Value.W, (int)(float)displaySize.Value.H, false );
            }            

            // windowDimension is fixed here; CreateNativeWindow sizes the accessory view from it
            // and AddButton clamps controls to it, so it must be set before the native window is
            // built.
            windowDimension = d;
            if( !this.CreateNativeWindow( aa, ab, ac ) )
            {
                return false;
            }

            // Clearing only after the native window is built means a failed Create keeps the list
            // from the earlier window and leaves isCreated false.
            buttons.Clear();
            isCreated = true;
            return true;
        }


        /// <summary>
        /// Reports the clamped size stored by Create, not the size asked for in WindowInfo; both
        /// outputs are zero when no window exists.
        /// </summary>
        public bool GetWindowSize( out int aa, out int ab )
        {
            if( !Log2.Require( isCreated, "No window" ) )
            {
                aa = 0;
                ab = 0;
                return false;
            }

            aa = windowDimension.W;
            ab = windowDimension.H;
            return true;
        }

        /// <summary>
        /// Multiplies width and height by scale and moves the origin to match, leaving negative X
        /// or Y unchanged; with ae false the origin is scaled about the centre of an ac by ad area:
        /// for ac = 800, X = 300 and scale 2, the distance to the centre 400 - 300 = 100 becomes
        /// 200, so X becomes 400 - 200 = 200, while with ae true X and Y are simply multiplied. At
        /// scale 1.0 or below nothing changes.
        /// </summary>
        private void ScaleDimension( string aa, ref Engine.IDimension ab, float ac, float ad, bool ae )
        {
            if( scale <= 1.0f )
            {
                return;
            }

            ab.W = (int)( ab.W * scale );
            ab.H = (int)( ab.H * scale );

            if( !ae )
            {
                float af = ( ac / 2.0f ) - ab.X;
                float ag = ( ad / 2.0f ) - ab.Y;
                af *= scale;
                ag *= scale;
                if( ab.X >= 0 )
                {
                    ab.X = (int)( ( ac / 2.0f ) - af );
                }
                if( ab.Y >= 0 )
                {
                    ab.Y = (int)( ( ad / 2.0f ) - ag );
                }
            }
            else
            {
                if( ab.X >= 0 )
                {
                    ab.X = (int)( ab.X * scale );
                }
                if( ab.Y >= 0 )
                {
                    ab.Y = (int)( ab.Y * scale );
                }
            }
        }
        
        /// <summary>
        /// Blocks until the alert is dismissed or the loop is aborted; aa is the timer interval in
        /// seconds and is only used when a callback ab is given.
        /// </summary>
        public bool RunModal( double aa = 0.0, TimerCallback ab = null )
        {
            if( !isCreated )
            {
                Log2.ReportDoesNotExist( null );
                return false;
            }

            if( !this.RunNativeModal( aa, ab ) )
            {
                Log2.Error( "Could not run window loop." );
                return false;
            }

            return true;
        }

        /// <summary>
        /// Ends a running modal loop from code, e.g. from a push-button action; it fails with an
        /// error when no loop is running, unlike the silent abort used by the timer and Close.
        /// </summary>
        public bool StopModal()
        {
            if( !isCreated )
            {
                Log2.ReportDoesNotExist( null );
                return false;
            }

            if( !this.StopNativeModal() )
            {
                Log2.Error( "Could not stop window loop." );
                return false;
            }

            return true;
        }

        public bool IsWindowOpen()
        {
            if( !isCreated )
            {
                return false;
            }

            // isCreated alone is not enough: the alert object must also still exist.
            return this.HasNativeWindow();
        }
        
        
        public void Close()
        {
            if( !Log2.Require( isCreated, "No window" ) )
            {
                return;
            }

            this.DestroyNativeWindow();
            isCreated = false;
        }

        /// <summary>
        /// Clamps the requested rectangle into the window with the same rules Create applies
        /// against the desktop, stores it, then builds the native view; the returned list index is
        /// the handle used by all later Set calls.
        /// </summary>
        public int AddButton( ButtonKind aa, Engine.IDimension d, string ab )
        {
            if( !Log2.Require( isCreated, "No window" ) )
            {
                return -1;
            }
            
            var adjusted = d;
            if( adjusted.W > windowDimension.W )
            {
                adjusted.W = windowDimension.W;
            }
            if( adjusted.H > windowDimension.H )
            {
                adjusted.H = windowDimension.H;
            }

            // Negative X or Y centres the control; in a 400x300 window a 100x20 control with X = Y
            // = -1 lands at X = 150, Y = 140.
            if( adjusted.X < 0 )
            {
                adjusted.X = (int)( ( windowDimension.W / 2.0f ) - ( adjusted.W / 2.0f ) );
            }
            if( adjusted.Y < 0 )
            {
                adjusted.Y = (int)( ( windowDimension.H / 2.0f ) - ( adjusted.H / 2.0f ) );
            }
            // e.g. X = 350 with W = 100 in a 400-wide window moves X back to 300.
            if( adjusted.X + adjusted.W > windowDimension.W )
            {
                adjusted.X = windowDimension.W - adjusted.W;
            }
            if( adjusted.Y + adjusted.H > windowDimension.H )
            {
                adjusted.Y = windowDimension.H - adjusted.H;
            }
            // true scales the origin directly from the window's top-left rather than about its
            // centre.
            this.ScaleDimension( ab, ref adjusted, windowDimension.W, windowDimension.H, true );

            ButtonInfo control = new ButtonInfo();
            control.Kind = aa;
            control.Bounds = adjusted;
            // The entry must be in the list before the native control is built, because
            // CreateNativeControl reads its bounds by index and stores the created view back into
            // it.
            buttons.Add( control );
            if( !this.CreateNativeControl( aa, ab, buttons.Count - 1 ) )
            {
                return -1;
            }            
            return buttons.Count - 1;
        }

        public int AddDefaultButton( in Engine.IDimension d, string aa )
        {
            return this.AddButton( ButtonKind.Plain, d, aa );
        }
        
        public int AddTextWithAlignment( in Engine.IDimension d, string aa, TextAlignment ab )
        {
            int ac = this.AddButton( ButtonKind.StaticText, d, aa );
            if( ac < 0 )
            {
                return -1;
            }

            this.SetButtonAlignment( ac, ab );
            return ac;
        }
        
        /// <summary>
        /// The action is attached after creation; the native click handler looks it up by index at
        /// click time, so this later assignment still takes effect.
        /// </summary>
        public int AddPushButton( in Engine.IDimension d, string aa, VoidCallback ab )
        {
            int ac = this.AddButton( ButtonKind.PushButton, d, aa );
            if( ac < 0 )
            {
                return -1;
            }
            
            this.SetButtonAction( ac, ab );
            return ac;
        }

        public int AddGroupBox( in Engine.IDimension d, string aa )
        {
            int ab = this.AddButton( ButtonKind.GroupBox, d, aa );
            if( ab < 0 )
            {
                return -1;
            }
            return ab;
        }

        public int AddCheckBox( in Engine.IDimension d, int aa, string ab, BoolCallback ac )
        {
            int ad = this.AddButton( ButtonKind.CheckBox, d, "" );
            if( ad < 0 )
            {
                return -1;
            }
            if( ! this.SetButtonValue( ad, aa, ab ) )
            {
                return -1;
            }
            this.SetButtonBoolHandler( ad, ac );
            return ad;
        }

        public int AddRadioButton( in Engine.IDimension d, int aa, string ab, IndexCallback ac )
        {
            int ad = this.AddButton( ButtonKind.RadioButton, d, "" );
            if( ad < 0 )
            {
                return -1;
            }
            if( !this.SetButtonDetail( ad, aa, ab ) )
            {
                return -1;
            }
            this.SetButtonIndexHandler( ad, ac );
            return ad;
        }

        public int AddProgressBar( in Engine.IDimension d, string aa )
        {
            int ab = this.AddButton( ButtonKind.ProgressBar, d, "" );
            if( ab < 0 )
            {
                return -1;
            }
            if( !this.SetButtonTooltip( ab, aa ) )
            {
                return -1;
            }
            return ab;
        }

        public bool SetButtonVisible( int aa, bool ab )
        {
            if( !isCreated || aa < 0 || aa >= buttons.Count )
            {
                Log2.ReportDoesNotExist( null );
                return false;
            }

            ButtonInfo control = buttons[ aa ];
            Log2.ReportNotImplemented( null );
            return false;
        }

        public bool ShowButton( int aa )
        {
            return this.SetButtonVisible( aa, true );
        }
        public bool HideButton( int aa )
        {
            return this.SetButtonVisible( aa, false );
        }
        
        /// <summary>
        /// Replaces or adds a control's title (text within the control).
        /// </summary>
        public bool SetButtonText( int aa, string ab )
        {
            if( !isCreated || aa < 0 || aa >= buttons.Count )
            {
                Log2.ReportDoesNotExist( null );
                return false;
            }

            ButtonInfo control = buttons[ aa ];
            return this.SetNativeText( aa, ab );
        }

        /// <summary>
        /// Set text alignment (left, center, right).
        /// </summary>
        public bool SetButtonAlignment( int aa, TextAlignment ab )
        {
            if( !isCreated || aa < 0 || aa >= buttons.Count )
            {
                Log2.ReportDoesNotExist( null );
                return false;
            }

            ButtonInfo control = buttons[ aa ];
            return this.SetNativeAlignment( aa, ab );
        }

        /// <summary>
        /// Used to set the pointer to an action method - a method that is called when the push button is clicked.
        /// </summary>
        public bool SetButtonAction( int aa, VoidCallback ab )
        {
            if( !isCreated || aa < 0 || aa >= buttons.Count )
            {
                Log2.ReportDoesNotExist( null );
                return false;
            }

            // Only push buttons run an action, since OnButtonActivated calls Action only for that
            // kind.
            if( !Log2.Require( buttons[ aa ].Kind == ButtonKind.PushButton, "Not a push button" ) )
            {
                return false;
            }

            buttons[ aa ].Action = ab;
            return true;
        }        

        public bool EnableButton( int aa )
        {
            Log2.ReportNotImplemented( null );
            return false;
        }
        
        public bool SetButtonValue( int aa, int ab, string ac )
        {
            Log2.ReportNotImplemented( null );
            return false;
        }

        public bool SetButtonBoolHandler( int aa, BoolCallback ab )
        {
            Log2.ReportNotImplemented( null );
            return false;
        }
        
        public bool SetButtonFlags( int aa, bool ab, bool ac )
        {
            Log2.ReportNotImplemented( null );
            return false;
        }
        
        public bool RemoveButton( int aa )
        {
            Log2.ReportNotImplemented( null );
            return false;
        }
                       
        public bool SetButtonOption( int aa, string ab, bool ac )
        {
            Log2.ReportNotImplemented( null );
            return false;
        }
        
        public bool DisableButton( int aa )
        {
            Log2.ReportNotImplemented( null );
            return false;
        }
                        
        public bool SetButtonDetail( int aa, int ab, string ac )
        {
            Log2.ReportNotImplemented( null );
            return false;
        }

        public bool SetButtonTextProvider( int aa, int ab, TextProvider ac )
        {
            Log2.ReportNotImplemented( null );
            return false;
        }

        public bool SetButtonIndexHandler( int aa, IndexCallback ab )
        {
            Log2.ReportNotImplemented( null );
            return false;
        }
        
        public bool SetButtonToggleHandler( int aa, BoolCallback ab )
        {
            Log2.ReportNotImplemented( null );
            return false;
        }                

        public bool SetButtonIndex( int aa, int ab )
        {
            Log2.ReportNotImplemented( null );
            return false;
        }

        public bool GetButtonIndex( int aa, ref int ab )
        {
            Log2.ReportNotImplemented( null );
            return false;
        }
                
        public bool SetButtonCaption( int aa, string ab )
        {
            Log2.ReportNotImplemented( null );
            return false;
        }        
        
        public int GetButtonValue( int aa )
        {            
            Log2.ReportNotImplemented( null );
            return 0;
        }
        
        public bool SetButtonTooltip( int aa, string ab )
        {            
            Log2.ReportNotImplemented( null );
            return false;
        }
        

        /// <summary>
        /// Builds the alert with an empty window title and a layer-backed accessory view of
        /// windowDimension's size; it refuses while a modal loop runs or while a previous alert
        /// still exists.
        /// </summary>
        private bool CreateNativeWindow( WindowInfo aa, string ab = null, VoidCallback ac = null )
        {
            if( isModalRunning )
            {
                Log2.Error( "Modal running." );
                return false;
            }

            try
            {
                if( alert != null )
                {
                    Log2.Error( "Already exists." );
                    return false;
                }

                alert = new NSAlert();
                alert.MessageText = aa.MessageText;                
                ( (NSWindow)( alert.Window ) ).Title = "";

                // Origin at zero: the accessory view's own frame defines the coordinate space that
                // CreateNativeControl places controls in.
                CGRect pos = new CGRect( 0, 0, (float)windowDimension.W, (float)windowDimension.H );
                accessoryView = new NSView( pos );
                
                // The view needs a layer before the layer's background colour can be set.
                accessoryView.WantsLayer = true;
                accessoryView.Layer.BackgroundColor = new CGColor( (nfloat)0.8f, (nfloat)0.803f, (nfloat)0.801f );                
                alert.AccessoryView = accessoryView;

                // A standard alert button is added only when a title or a callback is given;
                // otherwise no button of its own is added here.
                if( StringExtensions.IsNotNullOrEmpty( ab ) || ac != null )
                {
                    NSButton btnOk = (NSButton)alert.AddButton( ab );
                    btnOk.Activated += delegate ( object sender, EventArgs e )
                    {
                        // A titled button with no callback does nothing when pressed.
                        if( ac != null )
                        {
                            ac();
                        }
                    };
                }
                return true;
            }
            catch( Exception e )
            {
                Log2.LogException( e, null );
                return false;
            }            
        }

        private bool RunNativeModal( double aa, TimerCallback ab )
        {                        
            if( !Log2.Require( isCreated, "No window" ) )
            {
                return false;
            }
            if( alert == null )
            {
                Log2.Error( "No alert." );
                return false;
            }
            if( isModalRunning )
            {
                Log2.Error( "Modal already running." );
                return false;
            }

            try
            {
                // The callback is stored before the timer starts, so a tick finds it set.
                timerCallback = ab;

                // A timer left over from an earlier run is stopped and released first; its late
                // ticks then fail the sender check in OnTimerElapsed.
                if( timer != null )
                {
                    timer.Stop();
                    timer.Dispose();
                    timer = null;
                }
                if( timerCallback != null )
                {
                    // The interval converts seconds to milliseconds, e.g. 0.5 becomes 500;
                    // System.Timers.Timer throws for an interval of zero or less, which the catch
                    // below turns into a false result.
                    timer = new Timer( aa * 1000.0 );
                    timer.Elapsed += this.OnTimerElapsed;
                    // AutoReset keeps it ticking until the callback returns false or the run ends.
                    timer.AutoReset = true;
                    timer.Enabled = true;
                }

                // The flag brackets the blocking call so AbortModal, reached from the timer or
                // StopModal while the loop runs, knows there is a loop to end.
                isModalRunning = true;
                alert.RunModal();
                isModalRunning = false;

                // The timer is torn down and nulled once the loop returns, so any tick already
                // queued for the main thread fails the sender check.
                if( timer != null )
                {
                    timer.Stop();
                    timer.Dispose();
                    timer = null;
                }
                timerCallback = null;
                return true;
            }
            catch( Exception e )
            {
                // The same cleanup as the normal path, so a failed run leaves no timer behind.
                timerCallback = null;
                if( timer != null )
                {
                    timer.Stop();
                    timer.Dispose();
                    timer = null;
                }
                Log2.LogException( e, null );
                return false;
            }            
        }

        /// <summary>
        /// The sender check and the callback run inside the posted block on the main thread, so
        /// they see the timer field as the modal loop left it.
        /// </summary>
        private void OnTimerElapsed( object aa, ElapsedEventArgs ab )
        {            
            NSApplication.SharedApplication.BeginInvokeOnMainThread( delegate
            {
                // Ticks from a timer that has since been stopped or replaced are ignored.
                if( aa != timer )
                {
                    return;
                }
                if( timerCallback == null )
                {
                    Log2.ReportInternalError( null );
                    return;
                }

                bool ac = timerCallback();
                if( !ac )
                {
                    // The timer is stopped before aborting so no further tick follows the one that
                    // asked to finish; AbortModal(false) stays silent if the loop has already
                    // ended.
                    if( timer != null )
                    {
                        timer.Stop();
                        timer.Dispose();
                        timer = null;
                    }
                    this.AbortModal( false );
                }
            } );
        }

        private bool StopNativeModal()
        {
            if( alert == null )
            {
                Log2.ReportDoesNotExist( null );
                return false;
            }

            // do not set to null - finish from destructor!
            if( ! this.AbortModal( true ) )
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// aa sets strictness: true reports an error when no loop is running, false treats that as
        /// success, for callers such as the timer and DestroyNativeWindow that may run after the
        /// loop has ended by itself.
        /// </summary>
        private bool AbortModal( bool aa )
        {
            if( alert == null )
            {
                Log2.ReportDoesNotExist( null );
                return false;
            }
            if( ! isModalRunning )
            {
                if( aa )
                {
                    Log2.Error( "Modal is not running." );
                    return false;
                }
                return true;
            }
            else
            {
                // NSApplication.AbortModal ends the running modal loop, which makes alert.RunModal
                // in RunNativeModal return.
                NSApplication.SharedApplication.AbortModal();
                isModalRunning = false;
                return true;                
            }
        }

        private bool HasNativeWindow()
        {
            if( alert != null )
            {
                return true;
            }

            return false;
        }        

        /// <summary>
        /// Builds the AppKit view for the entry at index ac from its stored bounds and attaches it
        /// to the accessory view; index and owner are captured for the click handler.
        /// </summary>
        private bool CreateNativeControl( ButtonKind aa, string ab, int ac )
        {
            var index = ac;
            var owner = this;
            if( accessoryView == null )
            {
                Log2.ReportNotSetup( null );
                return false;
            }

            // ref reads the bounds straight from the stored entry.
            ref Engine.IDimension currentD = ref buttons[ index ].Bounds;
            CGRect currentPos = new CGRect( currentD.X, currentD.Y, currentD.W, currentD.H );
            // AppKit measures Y upward from the bottom, while stored bounds measure it downward
            // from the top; in a 300-high view a control at Y = 10 with H = 20 is placed at 300 -
            // 20 - 10 = 270.
            currentPos.Y = (nfloat)( accessoryView.Frame.Bottom - currentD.H - currentD.Y );

            NSView nsview = null;            
            if( aa == ButtonKind.Plain )
            {
                Log2.ReportNotImplemented( null );
                return false;
            }
            else if( aa == ButtonKind.StaticText )
            {
                // Raises static text by TextFieldYOffset in the flipped space, e.g. 270 becomes
                // 273.
                currentPos.Y += TextFieldYOffset;
                // Non-editable, non-selectable, without bezel or background, the field shows as a
                // plain label.
                NSTextField cUserControl = new NSTextField() { Frame = currentPos };
                cUserControl.StringValue = ab;
                cUserControl.Editable = false;
                cUserControl.DrawsBackground = false;
                cUserControl.Bezeled = false;
                cUserControl.Selectable = false;
                nsview = cUserControl;
            }
            else if( aa == ButtonKind.PushButton )
            {
                NSButton cUserControl = new NSButton() { Frame = currentPos, Title = ab };
                // The handler resolves the action through OnButtonActivated at click time instead
                // of capturing it, so a later SetButtonAction is honoured.
                cUserControl.Activated += delegate ( object sender, EventArgs e )
                {
                    owner.OnButtonActivated( index );
                };
                nsview = cUserControl;
            }
            else if( aa == ButtonKind.GroupBox )
            {
                Log2.ReportNotImplemented( null );
                return false;
            }
            else if( aa == ButtonKind.CheckBox )
            {
                // A check box is built through the radio-button branch with the same index and
                // text.
                return this.CreateNativeControl( ButtonKind.RadioButton, ab, index );
            }
            else if( aa == ButtonKind.RadioButton )
            {
                Log2.ReportNotImplemented( null );
                return false;
            }
            else if( aa == ButtonKind.ProgressBar )
            {
                Log2.ReportNotImplemented( null );
                return false;
            }
            else
            {
                Log2.Error( "Unknown button type: " + aa );
                return false;
            }

            if( nsview == null )
            {
                Log2.ReportInternalError( null );
                return false;
            }
            // Only a successfully built view is attached and stored in the entry's Control, which
            // SetNativeText and SetNativeAlignment require before acting.
            accessoryView.AddSubview( nsview );            
            buttons[ index ].Control = nsview;
            return true;
        }

        /// <summary>
        /// Called from a native click handler with the index captured when the control was built;
        /// the range check guards against a list that no longer holds that index.
        /// </summary>
        private void OnButtonActivated( int aa )
        {
            if( aa < 0 || aa >= buttons.Count )
            {
                Log2.Error( "Bad buttonNum: " + aa );
                return;
            }

            ButtonInfo userControl = buttons[ aa ];
            if( userControl.Kind == ButtonKind.PushButton )
            {
                // A push button with no action assigned does nothing on click.
                VoidCallback action = userControl.Action;
                if( action != null )
                {
                    action();
                }
            }
            else if( userControl.Kind == ButtonKind.RadioButton )
            {
                Log2.ReportNotImplemented( null );
            }
            else
            {
                Log2.ReportNotImplemented( null );
            }
        }        

        /// <summary>
        /// Changes the title of a push button or the string value of a static text field; other
        /// kinds are reported and set isSuccessful to false.
        /// </summary>
        private bool SetNativeText( int aa, string ab )
        {
            var text = ab;
            if( !isCreated || aa < 0 || aa >= buttons.Count )
            {
                Log2.ReportDoesNotExist( null );
                return false;
            }

            var control = buttons[ aa ];
            if( control.Control == null )
            {
                Log2.Error( "No control" );
                return false;
            }

            bool isSuccessful = true;
            // AppKit views are changed on the main thread, so the update is posted there from
            // inside a local autorelease pool.
            using( var pool = new NSAutoreleasePool() )
            {
                pool.BeginInvokeOnMainThread( delegate
                {
                    try
                    {
                        if( control.Kind == ButtonKind.PushButton )
                        {
                            ( (NSButton)control.Control ).Title = text;                            
                        }
                        else if( control.Kind == ButtonKind.StaticText )
                        {
                            ( (NSTextField)control.Control ).StringValue = text;
                        }
                        else if( control.Kind == ButtonKind.GroupBox )
                        {
                            Log2.ReportNotImplemented( null );
                            isSuccessful = false;
                        }
                        else
                        {
                            Log2.Error( "Only supported for push button, static and edit text buttons" );
                            isSuccessful = false;
                        }
                    }
                    catch( Exception e )
                    {
                        Log2.LogException( e, null );
                        isSuccessful = false;
                    }
                } );
            }
            return isSuccessful;
        }

        /// <summary>
        /// Maps TextAlignment to NSTextAlignment for push buttons and static text; any value other
        /// than Right or Center becomes Left.
        /// </summary>
        private bool SetNativeAlignment( int aa, TextAlignment ab )
        {
            var alignment = ab;
            if( !isCreated || aa < 0 || aa >= buttons.Count )
            {
                Log2.ReportDoesNotExist( null );
                return false;
            }

            var control = buttons[ aa ];
            if( control.Control == null )
            {
                Log2.Error( "No control" );
                return false;
            }

            bool isSuccessful = true;
            using( var pool = new NSAutoreleasePool() )
            {
                pool.BeginInvokeOnMainThread( delegate
                {
                    try
                    {
                        if( control.Kind == ButtonKind.PushButton )
                        {
                            NSButton button = (NSButton)control.Control;
                            if( alignment == TextAlignment.Right )
                            {
                                button.Alignment = NSTextAlignment.Right;
                            }
                            else if( alignment == TextAlignment.Center )
                            {
                                button.Alignment = NSTextAlignment.Center;
                            }
                            else
                            {
                                button.Alignment = NSTextAlignment.Left;
                            }
                        }
                        else if( control.Kind == ButtonKind.StaticText )
                        {
                            NSTextField button = (NSTextField)control.Control;
                            if( alignment == TextAlignment.Right )
                            {
                                button.Alignment = NSTextAlignment.Right;
                            }
                            else if( alignment == TextAlignment.Center )
                            {
                                button.Alignment = NSTextAlignment.Center;
                            }
                            else
                            {
                                button.Alignment = NSTextAlignment.Left;
                            }
                        }
                        else if( control.Kind == ButtonKind.GroupBox )
                        {
                            Log2.ReportNotImplemented( null );
                            isSuccessful = false;
                        }
                        else
                        {
                            Log2.Error( "Only supported for push button, static and edit text buttons" );
                            isSuccessful = false;
                        }
                    }
                    catch( Exception e )
                    {
                        Log2.LogException( e, null );
                        isSuccessful = false;
                    }
                } );
            }
            return isSuccessful;
        }

        /// <summary>
        /// Order matters: the callback and timer are cleared first so a queued tick fails its
        /// checks, then any running loop is aborted silently, and only then is the alert disposed
        /// and both native references dropped, after which HasNativeWindow reports false.
        /// </summary>
        private void DestroyNativeWindow()
        {
            timerCallback = null;
            if( timer != null )
            {
                timer.Stop();
                timer.Dispose();
                timer = null;
            }
            this.AbortModal( false );
            if( alert != null )
            {
                alert.Dispose();
                alert = null;
                accessoryView = null;
            }
        }        

        // Info for creating the window.
        public class WindowInfo
        {
            public bool IsVisible;
            public string MessageText;
            public Engine.IDimension Bounds;
            public Engine.ColourRGB BackgroundColour;            

            public WindowInfo()
            {   
                // Negative X and Y ask Create to centre the window on the desktop; 400x300 is the
                // size before clamping.
                Bounds = new Engine.IDimension( -1, -1, 400, 300 );
                BackgroundColour = new Engine.ColourRGB( 0.94f, 0.94f, 0.94f );
            }
        }

        // State for each user control created
        public class ButtonInfo
        {
            /// <summary>
            /// Decides which native view CreateNativeControl builds, which setters accept the entry
            /// and how a click is handled.
            /// </summary>
            public ButtonKind Kind;
            public Engine.IDimension Bounds;
            /// <summary>
            /// Run on click for push buttons only; assigned through SetButtonAction.
            /// </summary>
            public VoidCallback Action;
            public int ItemIndex;
            public BoolCallback BoolHandler;
            public bool IsChecked;
            public Engine.SByteHolder StateHolder;
            public int IntValue;
            public IndexCallback IndexHandler;
            public BoolCallback ToggleHandler;
            public int SelectedIndex;
            public Engine.IntHolder ValueHolder;
            public Engine.SByteHolder ByteState;
            /// <summary>
            /// The AppKit view built for this entry, null until CreateNativeControl succeeds; its
            /// concrete type follows Kind, NSButton for push buttons and NSTextField for static
            /// text, which the native setters rely on when casting.
            /// </summary>
            public NSView Control;

            public ButtonInfo()
            {                
                Bounds = new Engine.IDimension();
                StateHolder = new Engine.SByteHolder( 0 );
                ValueHolder = new Engine.IntHolder( 0 );
                ByteState = new Engine.SByteHolder( 0 );
            }
        }

        private class ListItem
        {
            public string Text;            
            public int Value;
        }

        private class ListGroup
        {
            public string Title;            
            public List<ListItem> Items;
            public ListGroup()
            {
                Items = new List<ListItem>();
            }
        }

        /// <summary>
        /// Holds the groups added by AddListGroup in call order, so a group's index is its position
        /// in Groups.
        /// </summary>
        private class ListGroupCollection
        {
            public List<ListGroup> Groups;
            public ListGroupCollection()
            {
                Groups = new List<ListGroup>();
            }
        }
    }
}
