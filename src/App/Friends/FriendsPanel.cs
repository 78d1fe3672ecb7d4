/*
 * Builds and holds a panel made of a window group named "Friends" with one window, "MainWin",
 * which holds thirteen controls whose numbers, text keys and styling depend on the screen layout
 * the MessageWindowManager reports. Bind is the entry point. It passes the manager's desktop to
 * CreateFriendsCollection, which adds the group and picks a window builder by layout, and each
 * window builder then calls its matching Add...Buttons method. Every created object is kept in a
 * public field, and each builder clears the fields it refills before creating anything, so a
 * failed step leaves null rather than an object from an earlier build. SetController and BindTo
 * read Screen.Host into Context, so the host they get must have a non-null screen. The update and
 * event overrides do nothing, and Dispatch returns false.
 */
using App;
using Core;

namespace App.Friends {
   /// <summary>
   /// Keeps all of its state in public fields, so any of them can be read at any time; each control
   /// field may be null before a build, after a failed AddControl, or right after a builder's
   /// reset.
   /// </summary>
   public class FriendsPanel : Core.ScreenElement {
      /// <summary>
      /// App.AppGame taken from Screen.Host. It stays null until a constructor or SetController
      /// finds a non-null Screen, and Initialize does not reset it.
      /// </summary>
      public App.AppGame Context ;

      /// <summary>
      /// The "Friends" group from CreateFriendsCollection. It is assigned only after the group and
      /// its layout window step have run, and it stays null if the manager, the collection manager
      /// or AddCollection gave nothing.
      /// </summary>
      public Core.WindowGroup FriendsCollection ;

      /// <summary>
      /// The "MainWin" window from the most recent Create...Window call. Each call resets it to
      /// null first, so it stays null if AddWindow fails, but it is kept when the button step then
      /// fails.
      /// </summary>
      public Core.Window MainWindow ;

      /// <summary>
      /// Control "FbBg", created first in every layout. The two phone layouts give it 0, 0, 0 in
      /// place of 1, 1, 1 for its first three colour values, and scale it 0.9 by 1.8.
      /// </summary>
      public Core.Control FacebookBackground ;

      /// <summary>
      /// Control "FbLogo" of kind Text2 with empty literal text. Only the tablet portrait layout
      /// turns on auto-fit for it.
      /// </summary>
      public Core.Control FacebookLogo ;

      /// <summary>
      /// Label "FbAccountText". Only the desktop layout adds the text key "Friends_FbAccountText".
      /// It is aligned Right on desktop and both tablets, Center in phone portrait and Left in
      /// phone landscape.
      /// </summary>
      public Core.Control FacebookAccountText ;

      /// <summary>
      /// Control "FbAccount" with empty literal text; nothing in this class writes text into it
      /// after creation.
      /// </summary>
      public Core.Control FacebookAccount ;

      /// <summary>
      /// Button "FbConnect". It is the only control given a text key, "Common_ButtonConnect", in
      /// all five layouts.
      /// </summary>
      public Core.Control FacebookConnectButton ;

      /// <summary>
      /// Label "FbNumFriendsLabel". It is keyed as "Friends_FbNumFriendsLabel" only in the desktop
      /// layout.
      /// </summary>
      public Core.Control FriendsCountLabel ;

      /// <summary>
      /// Control "FbNumFriends" with empty literal text; this class never sets its text after
      /// creation.
      /// </summary>
      public Core.Control FriendsCountValue ;

      /// <summary>
      /// Button "FbFriendsShow". It is keyed as "Friends_FbFriendsShow" only on desktop and has
      /// auto-fit only in the two tablet layouts.
      /// </summary>
      public Core.Control ShowFriendsButton ;

      /// <summary>
      /// Button "FbInvite". Desktop uses the literal "Invite Friends" plus the key
      /// "Friends_FbInvite"; the other layouts pass the shorter literal "Invite" and no key.
      /// </summary>
      public Core.Control InviteFriendsButton ;

      /// <summary>
      /// Button "Unlock". Desktop passes the literal "Unlock %1!" and the key "Friends_UnlockItem";
      /// the other layouts pass a fixed literal without a key.
      /// </summary>
      public Core.Control UnlockButton ;

      /// <summary>
      /// Button "Privacy". Auto-fit is on in every layout. It is scaled 0.9 by 0.9, except in
      /// tablet portrait, where it is 0.75 by 0.9.
      /// </summary>
      public Core.Control PrivacyButton ;

      /// <summary>
      /// Button "Info". Auto-fit is on in every layout, and the key "Common_InfoShort" is set only
      /// on desktop. Its scale is 1 by 1 except for 0.75 by 0.9 in tablet portrait.
      /// </summary>
      public Core.Control InfoButton ;

      /// <summary>
      /// Button "FbFriendsInfo". Its literal is "?" on desktop and both tablets and "Info." on both
      /// phones, and only tablet portrait gives it auto-fit.
      /// </summary>
      public Core.Control FriendsInfoButton ;
      /// <summary>
      /// Builds the element from both a manager and a host. Context is cleared and Initialize
      /// empties every other field before the host is attached, so the controller step starts from
      /// empty fields.
      /// </summary>
      public FriendsPanel(Core.MessageWindowManager d ,Core.ScreenHost e) : base ( d , e ) {
         Context = null ;

         // Initialize runs after the base constructor has finished, and before any SetController
         // call.
         this . Initialize ( ) ;

         // A null host is accepted here. The panel then has no controller until SetController or
         // BindTo is called, because SetController asserts on a null host.
         if ( e != null ) {

            this . SetController ( e ) ;

         }

         // With a host, this repeats the assignment SetController already made. Without one,
         // Context is set only if Screen happens to be non-null at this point.
         if ( Screen != null )Context = Screen . Host ;

      }

      /// <summary>
      /// Host-only counterpart of the first constructor, taking the same steps in the same order.
      /// </summary>
      public FriendsPanel(Core.ScreenHost d) : base ( d ) {

         Context = null ;

         this . Initialize ( ) ;

         // A null host skips SetController, the same way as in the other constructor.
         if ( d != null ) {

            this . SetController ( d ) ;

         }

         // Same fallback as in the other constructor: Context follows Screen only when Screen is
         // already non-null.
         if ( Screen != null )Context = Screen . Host ;

      }
      /// <summary>
      /// Attaches a host. The base class is updated first, then Screen and Context are taken from
      /// the host's screen. Both d and d.GetScreen() must be non-null, because Screen.Host is read
      /// straight away. This method is not an override, so a call made through a Core.ScreenElement
      /// reference never reaches it.
      /// </summary>
      public void SetController( Core.ScreenHost d ) {

         // Both conditions share one assert, which has an empty message.
         global::App.Log2 . Assert ( d != null && d . GetScreen ( ) != null , "" ) ;

         base . SetController ( d ) ;

         // GetScreen is called again here instead of reusing the value from the assert; Context on
         // the next line reads from this Screen.
         Screen = d . GetScreen ( ) ;

         Context = Screen . Host ;

      }

      /// <summary>
      /// Attaches d, then asks it to enter screen e with this panel, and returns whatever TryEnter
      /// reports. SetController runs first, so Screen and Context are already set when the host
      /// receives the panel.
      /// </summary>
      public bool BindTo( Core.ScreenHost d , App.ScreenId e ) {

         // Only d is asserted here; SetController also asserts on d's screen.
         global::App.Log2 . Assert ( d != null , "" ) ;

         this . SetController ( d ) ;

         return d . TryEnter ( e , this
          ) ;

      }

      /// <summary>
      /// Takes a data object and ignores it, so the panel's fields do not change.
      /// </summary>
      public override void ApplyData( object d ) {

      }

      /// <summary>
      /// Update hook with an empty body; no control is refreshed here.
      /// </summary>
      public override void Update( ) {

      }

      /// <summary>
      /// Ignores the view it is passed.
      /// </summary>
      public override void HandleEvent( Core.ScreenView d ) {

      }

      /// <summary>
      /// Returns false whatever control and event are passed in.
      /// </summary>
      public override bool Dispatch( Core.Control d , Core.Control . ControlEvent e ) {

         return false ;

      }

      /// <summary>
      /// Builds the whole panel for manager d. It returns true once the "Friends" collection
      /// exists. The window and control steps do not affect the result, so a missing window or
      /// control still gives true as long as AddCollection succeeded.
      /// </summary>
      public override bool Bind( Core.MessageWindowManager d ) {

         // A null manager is rejected before any call is made on it, and the collection is never
         // built.
         if ( d == null ) {

            global::App.Log2 . Error ( "No mwinp" ) ;

            return false ;

         }

         // The manager's own desktop is passed as the collection manager. If that is null,
         // CreateFriendsCollection calls GetDesktop again and logs its own error, so the outcome
         // still comes down to this null check.
         if ( this . CreateFriendsCollection ( d , d . GetDesktop ( ) )
               == null ) {

            return false ;

         }

         return true ;

      }
      /// <summary>
      /// Adds a "Friends" group to e, or to d's desktop when e is null. It then sets the group's
      /// layout from d and builds the window for that layout into the group. FriendsCollection is
      /// cleared first and assigned only at the end, so every early return leaves it null; the
      /// group that is returned is the same one that is stored.
      /// </summary>
      public Core.WindowGroup CreateFriendsCollection( Core.MessageWindowManager d , Core.CollectionManager e ) {

         FriendsCollection = null ;

         // Without a manager there is no layout to read and no desktop to fall back on.
         if ( d == null ) {

            global::App.Log2 . Error ( "No mwinp" ) ;

            return null ;

         }

         Core.CollectionManager f ;

         // An explicit collection manager takes precedence; the desktop is only a fallback.
         if ( e != null ) {

            f = e ;

         }else {

            // Fallback for a null e, which happens when Bind passes along a null GetDesktop
            // result.
            f = d . GetDesktop ( ) ;

            if ( f == null ) {

               global::App.Log2 . Error ( "Could not get default desktop" ) ;

               return null ;

            }

         }

         // The group name is fixed. A null result goes to the error branch below.
         Core.WindowGroup g = f . AddCollection ( "Friends" ) ;

         if ( g != null ) {

            // h records whether any window builder has run; only the final fallback reads it.
            bool h = false ;

            // The group first gets the manager's layout, but each window builder then calls
            // SetLayout with its own value, and that later value is the one kept. For example, the
            // zero layout ends with the group set to Layout.Desktop.
            g . SetLayout ( d . GetLayout ( ) ) ;

            // default(Layout) is the enum's zero value, and it selects the desktop window. The
            // checks are separate ifs rather than an else chain, and GetLayout is called afresh
            // for each one.
            if ( d . GetLayout ( ) == default ( global::App.AppGame . Layout ) ) {

               this . CreateDesktopWindow ( g ) ;

               h = true ;

            }

            // Each named layout gets its own builder. The window a builder returns is not checked,
            // so if AddWindow fails the group is still stored and returned.
            if ( d . GetLayout ( ) == global::App.AppGame . Layout . PhonePortrait ) {

               this . CreatePhonePortraitWindow ( g ) ;

               h = true ;

            }

            if ( d . GetLayout ( ) == global::App.AppGame . Layout . PhoneLandscape ) {

               this . CreatePhoneLandscapeWindow ( g ) ;

               h = true ;

            }

            // The tablet layouts have builders of their own rather than reusing the phone ones at
            // this point.
            if ( d . GetLayout ( ) == global::App.AppGame . Layout . TabletPortrait ) {

               this . CreateTabletPortraitWindow ( g ) ;

               h = true ;

            }

            if ( d . GetLayout ( ) == global::App.AppGame . Layout . TabletLandscape ) {

               this . CreateTabletLandscapeWindow ( g ) ;

               h = true ;

            }

            if ( h == false && d . GetLayout ( ) == global::App.AppGame . Layout . TabletPortrait ) {

               this . CreatePhonePortraitWindow ( g ) ;

               h = true ;

            }

            if ( h == false && d . GetLayout ( ) == global::App.AppGame . Layout . TabletLandscape ) {

               this . CreatePhoneLandscapeWindow ( g ) ;

               h = true ;

            }

            // Any layout value that is neither the zero value nor one of the four named layouts
            // falls back to the desktop window. The group's layout then ends as Layout.Desktop,
            // because the desktop builder sets it.
            if ( h == false ) {

               this . CreateDesktopWindow ( g ) ;

               h = true ;

            }

         }else {

            // A null group is logged and null is returned; FriendsCollection is still null from
            // the reset at the top.
            global::App.Log2 . Error ( "Could not create collection 'Friends'" ) ;

            return null ;

         }

         // Assigned only after the window step, so FriendsCollection is still null while the
         // builders run.
         FriendsCollection = g ;

         return g ;

      }
      /// <summary>
      /// Adds the control set for layout d into an existing window e, using the same layout tests
      /// as CreateFriendsCollection but without creating a window or changing any group layout. It
      /// returns false only for a null window. The final fallback always sets f, and the button
      /// builders' results are never read, so every non-null window gives true.
      /// </summary>
      public bool ApplyLayout( App.AppGame . Layout d , Core.Window e ) {

         if ( e == null ) {

            // A null window is reported through ReportDoesNotExist with a null argument, rather
            // than through the Error call the other methods use.
            global::App.Log2 . ReportDoesNotExist ( null ) ;

            return false ;

         }

         // f records that a button builder ran; it feeds the fallback and becomes the return
         // value.
         bool f = false ;

         // The zero layout value selects the desktop controls. Every Add method first clears all
         // thirteen control fields, so a call here drops the references to the controls of any
         // earlier build.
         if ( d == default ( global::App.AppGame . Layout ) ) {

            this . AddDesktopButtons ( e ) ;

            f = true ;

         }

         if ( d == global::App.AppGame . Layout . PhonePortrait ) {

            this . AddPhonePortraitButtons ( e ) ;

            f = true ;

         }

         if ( d == global::App.AppGame . Layout . PhoneLandscape ) {

            this . AddPhoneLandscapeButtons ( e ) ;

            f = true ;

         }

         // As in CreateFriendsCollection, the tablet layouts have their own control builders.
         if ( d == global::App.AppGame . Layout . TabletPortrait ) {

            this . AddTabletPortraitButtons ( e ) ;

            f = true ;

         }

         if ( d == global::App.AppGame . Layout . TabletLandscape ) {

            this . AddTabletLandscapeButtons ( e ) ;

            f = true ;

         }

         if ( f == false && d == global::App.AppGame . Layout . TabletPortrait ) {

            this . AddPhonePortraitButtons ( e ) ;

            f = true ;

         }

         if ( f == false && d == global::App.AppGame . Layout . TabletLandscape ) {

            this . AddPhoneLandscapeButtons ( e ) ;

            f = true ;

         }

         // Any layout value not matched above gets the desktop controls, which also makes the
         // result true.
         if ( f == false ) {

            this . AddDesktopButtons ( e ) ;

            f = true ;

         }

         return f ;

      }
      /// <summary>
      /// Creates "MainWin" in group d with the desktop options, sets the group's layout to Desktop,
      /// styles the window, fills it through AddDesktopButtons and sets this panel as its popup
      /// menu. It returns null only when AddWindow fails; failed controls are logged, and the
      /// window is returned anyway. d is used without a null check.
      /// </summary>
      public Core.Window CreateDesktopWindow( Core.WindowGroup d ) {

         // Cleared first, so a failed AddWindow leaves MainWindow null rather than the window from
         // an earlier build.
         MainWindow = null ;

         // The desktop options start at Y 30 with Height 450, so the window ends at 30 + 450 =
         // 480. Only these options also set TitleKey "Friends_Title" and HideButtonToken
         // "Common_ButtonGoBack"; the other four layouts leave both null.
         Core.Window . WindowOptions e = new Core.Window.WindowOptions() { Placement = global::Core.Window.WindowPlacement.Default , X =  0f , Y =  30f , Width =  640f , Height =  450f , DragMode = global::Core.Window.DragMode.None , HasTitleBar =  true , HasExtraButton =  false , HasHideButton =  true , BackgroundTexture =  "MWIN_TEXBUT_DEFAULT" , HideTexture =  "MWIN_TEXBUT_DEFAULT" , ExtraTexture =  null , BorderTexture =  "MWIN_TEXBUT_NONE" , Font =  "Main" , Title =  "Friends" , HideButtonText =  "Back" , ExtraButtonText =  null , TitleKey =  "Friends_Title" , HideButtonToken =  "Common_ButtonGoBack" , ExtraButtonToken =  null}
          ;

         // The group's layout is set before the window is added, replacing the value
         // CreateFriendsCollection set just before.
         d . SetLayout ( global::App.AppGame . Layout . Desktop ) ;

         // The options struct is passed with in, as a read-only reference.
         MainWindow = d . AddWindow ( "MainWin" , in e
          ) ;

         if ( MainWindow == null ) {

            global::App.Log2 . Error ( "Could not add window" ) ;

            return null ;

         }

         // Gives the window the same 1, 1, 1, 0.7 colour, 1 by 1 scale and centre alignment that
         // most controls below also get.
         MainWindow . SetColour ( 1f , 1f , 1f , 0.7f ) ;

         MainWindow . SetScale ( 1f , 1f ) ;

         MainWindow . SetAlignment ( global::App.TextRenderer . HorizontalAlignment . Center ) ;

         // Both ends of the scroll range are zero.
         MainWindow . SetScrollRange ( 0f , 0f ) ;

         // Controls are added before SetPopupMenu. A false result is only logged, so the window
         // can be returned with some controls missing.
         if ( this . AddDesktopButtons ( MainWindow ) == false ) {

            global::App.Log2 . Error ( "Could not add buttons to window" ) ;

         }

         // Sets this panel as the window's popup menu, whether or not every control was created.
         MainWindow . SetPopupMenu ( this ) ;

         return MainWindow ;

      }

      /// <summary>
      /// Adds the thirteen controls to the first group of window d, in a fixed order, styling each
      /// one only if AddControl returned it. All thirteen fields are cleared first, so a null
      /// window returns false with every field null. A failed control sets e to false but does not
      /// stop the rest, so the result is false when at least one control is missing, while the
      /// others are still created and stored.
      /// </summary>
      public bool AddDesktopButtons( Core.Window d ) {

         FacebookBackground = null ;

         FacebookLogo = null ;

         FacebookAccountText = null ;

         FacebookAccount = null ;

         FacebookConnectButton = null ;

         FriendsCountLabel = null ;

         FriendsCountValue = null ;

         ShowFriendsButton = null ;

         InviteFriendsButton = null ;

         UnlockButton = null ;

         PrivacyButton = null ;

         InfoButton = null ;

         FriendsInfoButton = null ;

         // The window is checked only after the reset, so the fields are cleared even when d is
         // null.
         if ( d == null ) {

            global::App.Log2 . Error ( "No window" ) ;

            return false ;

         }

         // e becomes false at the first failed AddControl and never goes back to true.
         bool e = true ;

         // GetFirstGroup is called again for each control, and its result is used without a null
         // check. The background's first and third numbers, 65 and 510, give 65 + 510 / 2 = 320,
         // half of the 640 Width given to the window.
         FacebookBackground = d . GetFirstGroup ( ) . AddControl ( "FbBg" , global::Core.Control.ControlKind . Button , "Back2" , "" , ( 65f )
          , ( 35f ) , ( 510f )
          , ( 150f )
           ) ;

         // Styling runs only for a control that was created; a null control goes to the else
         // branch and records the failure.
         if ( FacebookBackground != null ) {

            FacebookBackground . SetFont ( "Main" ) ;

            FacebookBackground . SetColour ( 1f , 1f , 1f , 0.7f ) ;

            FacebookBackground . SetScale ( 1f , 1f ) ;

            FacebookBackground . SetAlignment ( global::App.TextRenderer . HorizontalAlignment . Center ) ;

         }else {

            e = false ;

         }

         // The logo has empty literal text and no text key in any layout.
         FacebookLogo = d . GetFirstGroup ( ) . AddControl ( "FbLogo" , global::Core.Control.ControlKind . Text2 , "Black" , "" , ( 300f )
          , ( 40f )
          , ( 40f )
          , ( 45f )
           ) ;

         if ( FacebookLogo != null ) {

            FacebookLogo . SetFont ( "Main" ) ;

            FacebookLogo . SetColour ( 1f , 1f , 1f , 0.7f ) ;

            FacebookLogo . SetScale ( 1f , 1f ) ;

            FacebookLogo . SetAlignment ( global::App.TextRenderer . HorizontalAlignment . Center ) ;

         }else {

            e = false ;

         }

         // The label gets a literal text here and, on desktop only, a text key as well.
         FacebookAccountText = d . GetFirstGroup ( ) . AddControl ( "FbAccountText" , global::Core.Control.ControlKind . Text2 , "MWIN_TEXBUT_NONE" , "Facebook Account:" , ( 79f )
          , ( 95f )
          , ( 131f )
          , ( 30f )
           ) ;

         if ( FacebookAccountText != null ) {

            FacebookAccountText . SetFont ( "Main" ) ;

            FacebookAccountText . SetColour ( 1f , 1f , 1f , 0.7f ) ;

            FacebookAccountText . SetScale ( 1f , 1f ) ;

            FacebookAccountText . SetAlignment ( global::App.TextRenderer . HorizontalAlignment . Right ) ;

            // The text key is set after font, colour, scale and alignment, the same order used for
            // every keyed control in this file.
            FacebookAccountText . SetTextKey ( "Friends_FbAccountText" ) ;

         }else {

            e = false ;

         }

         FacebookAccount = d . GetFirstGroup ( ) . AddControl ( "FbAccount" , global::Core.Control.ControlKind . Text2 , "Back3" , "" , ( 215f )
          , ( 95f )
          , ( 215f )
          , ( 30f )
           ) ;

         if ( FacebookAccount != null ) {

            FacebookAccount . SetFont ( "Main" ) ;

            FacebookAccount . SetColour ( 1f , 1f , 1f , 0.7f ) ;

            FacebookAccount . SetScale ( 1f , 1f ) ;

            FacebookAccount . SetAlignment ( global::App.TextRenderer . HorizontalAlignment . Center ) ;

         }else {

            e = false ;

         }

         // Connect and Invite share the first and third numbers 455 and 105 and differ only in the
         // second, 95 and 140.
         FacebookConnectButton = d . GetFirstGroup ( ) . AddControl ( "FbConnect" , global::Core.Control.ControlKind . Button , "MWIN_TEXBUT_DEFAULT" , "Connect" , ( 455f )
          , ( 95f )
          , ( 105f )
          , ( 30f )
           ) ;

         if ( FacebookConnectButton != null ) {

            FacebookConnectButton . SetFont ( "Main" ) ;

            FacebookConnectButton . SetColour ( 1f , 1f , 1f , 0.7f ) ;

            FacebookConnectButton . SetScale ( 1f , 1f ) ;

            FacebookConnectButton . SetAlignment ( global::App.TextRenderer . HorizontalAlignment . Center ) ;

            FacebookConnectButton . SetTextKey ( "Common_ButtonConnect" ) ;

         }else {

            e = false ;

         }

         // Right alignment matches the account label above it on this layout.
         FriendsCountLabel = d . GetFirstGroup ( ) . AddControl ( "FbNumFriendsLabel" , global::Core.Control.ControlKind . Text2 , "MWIN_TEXBUT_NONE" , "Friends Connected:" , ( 75f )
          , ( 140f )
          , ( 135f )
          , ( 30f )
           ) ;

         if ( FriendsCountLabel != null ) {

            FriendsCountLabel . SetFont ( "Main" ) ;

            FriendsCountLabel . SetColour ( 1f , 1f , 1f , 0.7f ) ;

            FriendsCountLabel . SetScale ( 1f , 1f ) ;

            FriendsCountLabel . SetAlignment ( global::App.TextRenderer . HorizontalAlignment . Right ) ;

            FriendsCountLabel . SetTextKey ( "Friends_FbNumFriendsLabel" ) ;

         }else {

            e = false ;

         }

         // The count value starts at 215, the same first number as FbAccount.
         FriendsCountValue = d . GetFirstGroup ( ) . AddControl ( "FbNumFriends" , global::Core.Control.ControlKind . Text2 , "Back3" , "" , ( 215f )
          , ( 140f )
          , ( 120f )
          , ( 30f )
           ) ;

         if ( FriendsCountValue != null ) {

            FriendsCountValue . SetFont ( "Main" ) ;

            FriendsCountValue . SetColour ( 1f , 1f , 1f , 0.7f ) ;

            FriendsCountValue . SetScale ( 1f , 1f ) ;

            FriendsCountValue . SetAlignment ( global::App.TextRenderer . HorizontalAlignment . Center ) ;

         }else {

            e = false ;

         }

         // Show is keyed on this layout only.
         ShowFriendsButton = d . GetFirstGroup ( ) . AddControl ( "FbFriendsShow" , global::Core.Control.ControlKind . Button , "MWIN_TEXBUT_DEFAULT" , "Show" , ( 375f )
          , ( 140f )
          , ( 55f )
          , ( 30f )
           ) ;

         if ( ShowFriendsButton != null ) {

            ShowFriendsButton . SetFont ( "Main" ) ;

            ShowFriendsButton . SetColour ( 1f , 1f , 1f , 0.7f ) ;

            ShowFriendsButton . SetScale ( 1f , 1f ) ;

            ShowFriendsButton . SetAlignment ( global::App.TextRenderer . HorizontalAlignment . Center ) ;

            ShowFriendsButton . SetTextKey ( "Friends_FbFriendsShow" ) ;

         }else {

            e = false ;

         }

         InviteFriendsButton = d . GetFirstGroup ( ) . AddControl ( "FbInvite" , global::Core.Control.ControlKind . Button , "MWIN_TEXBUT_DEFAULT" , "Invite Friends" , ( 455f )
          , ( 140f )
          , ( 105f )
          , ( 30f )
           ) ;

         if ( InviteFriendsButton != null ) {

            InviteFriendsButton . SetFont ( "Main" ) ;

            InviteFriendsButton . SetColour ( 1f , 1f , 1f , 0.7f ) ;

            InviteFriendsButton . SetScale ( 1f , 1f ) ;

            InviteFriendsButton . SetAlignment ( global::App.TextRenderer . HorizontalAlignment . Center ) ;

            InviteFriendsButton . SetTextKey ( "Friends_FbInvite" ) ;

         }else {

            e = false ;

         }

         // Unlock's numbers 217.5 and 205 give 217.5 + 205 / 2 = 320, the same value as for the
         // background.
         UnlockButton = d . GetFirstGroup ( ) . AddControl ( "Unlock" , global::Core.Control.ControlKind . Button , "MWIN_TEXBUT_DEFAULT" , "Unlock %1!" , ( 217.5f )
          , ( 225f )
          , ( 205f )
          , ( 35f )
           ) ;

         if ( UnlockButton != null ) {

            UnlockButton . SetFont ( "Main" ) ;

            UnlockButton . SetColour ( 1f , 1f , 1f , 0.7f ) ;

            UnlockButton . SetScale ( 1f , 1f ) ;

            UnlockButton . SetAlignment ( global::App.TextRenderer . HorizontalAlignment . Center ) ;

            UnlockButton . SetTextKey ( "Friends_UnlockItem" ) ;

         }else {

            e = false ;

         }

         // On desktop, Privacy and Info are the only controls with auto-fit, and Privacy alone is
         // scaled 0.9 by 0.9.
         PrivacyButton = d . GetFirstGroup ( ) . AddControl ( "Privacy" , global::Core.Control.ControlKind . Button , "MWIN_TEXBUT_DEFAULT" , "Privacy" , ( 10f )
          , ( 405f )
          , ( 60f )
          , ( 35f )
           ) ;

         if ( PrivacyButton != null ) {

            PrivacyButton . SetAutoFit ( true ) ;

            PrivacyButton . SetFont ( "Main" ) ;

            PrivacyButton . SetColour ( 1f , 1f , 1f , 0.7f ) ;

            PrivacyButton . SetScale ( 0.9f , 0.9f ) ;

            PrivacyButton . SetAlignment ( global::App.TextRenderer . HorizontalAlignment . Center ) ;

            PrivacyButton . SetTextKey ( "Friends_Privacy" ) ;

         }else {

            e = false ;

         }

         // Info gets the shared key "Common_InfoShort" on this layout only.
         InfoButton = d . GetFirstGroup ( ) . AddControl ( "Info" , global::Core.Control.ControlKind . Button , "MWIN_TEXBUT_DEFAULT" , "Info." , ( 570f )
          , ( 405f )
          , ( 60f )
          , ( 35f )
           ) ;

         if ( InfoButton != null ) {

            InfoButton . SetAutoFit ( true ) ;

            InfoButton . SetFont ( "Main" ) ;

            InfoButton . SetColour ( 1f , 1f , 1f , 0.7f ) ;

            InfoButton . SetScale ( 1f , 1f ) ;

            InfoButton . SetAlignment ( global::App.TextRenderer . HorizontalAlignment . Center ) ;

            InfoButton . SetTextKey ( "Common_InfoShort" ) ;

         }else {

            e = false ;

         }

         // FbFriendsInfo is added last, with "?" and no text key.
         FriendsInfoButton = d . GetFirstGroup ( ) . AddControl ( "FbFriendsInfo" , global::Core.Control.ControlKind . Button , "MWIN_TEXBUT_DEFAULT" , "?" , ( 345f )
          , ( 140f )
          , ( 20f )
          , ( 30f )
           ) ;

         if ( FriendsInfoButton != null ) {

            FriendsInfoButton . SetFont ( "Main" ) ;

            FriendsInfoButton . SetColour ( 1f , 1f , 1f , 0.7f ) ;

            FriendsInfoButton . SetScale ( 1f , 1f ) ;

            FriendsInfoButton . SetAlignment ( global::App.TextRenderer . HorizontalAlignment . Center ) ;

         }else {

            e = false ;

         }

         // A single summary error is logged, however many controls failed.
         if ( e == false ) {

            global::App.Log2 . Error ( "Could not add button(s) to window" ) ;

            return false ;

         }

         return true ;

      }
      /// <summary>
      /// Does the same steps as CreatePhonePortraitWindow's desktop counterpart, with the phone
      /// portrait options, group layout and AddPhonePortraitButtons. It returns null only if
      /// AddWindow fails.
      /// </summary>
      public Core.Window CreatePhonePortraitWindow( Core.WindowGroup d ) {

         // Cleared so that a failed AddWindow leaves null behind.
         MainWindow = null ;

         // Starts at Y 50 with Height 480, ending at 530. TitleKey and HideButtonToken are null,
         // so only the literal Title and HideButtonText are supplied.
         Core.Window . WindowOptions e = new Core.Window.WindowOptions() { Placement = global::Core.Window.WindowPlacement.Default , X =  0f , Y =  50f , Width =  640f , Height =  480f , DragMode = global::Core.Window.DragMode.None , HasTitleBar =  true , HasExtraButton =  false , HasHideButton =  true , BackgroundTexture =  "MWIN_TEXBUT_DEFAULT" , HideTexture =  "MWIN_TEXBUT_DEFAULT" , ExtraTexture =  null , BorderTexture =  "MWIN_TEXBUT_NONE" , Font =  "Main" , Title =  "Friends" , HideButtonText =  "Back" , ExtraButtonText =  null , TitleKey =  null , HideButtonToken =  null , ExtraButtonToken =  null}
          ;

         // Overrides the layout CreateFriendsCollection put on the group.
         d . SetLayout ( global::App.AppGame . Layout . PhonePortrait ) ;

         MainWindow = d . AddWindow ( "MainWin" , in e
          ) ;

         if ( MainWindow == null ) {

            global::App.Log2 . Error ( "Could not add window" ) ;

            return null ;

         }

         MainWindow . SetColour ( 1f , 1f , 1f , 0.7f ) ;

         MainWindow . SetScale ( 1f , 1f ) ;

         MainWindow . SetAlignment ( global::App.TextRenderer . HorizontalAlignment . Center ) ;

         MainWindow . SetScrollRange ( 0f , 0f ) ;

         // A failed control step is logged, but the window is still returned.
         if ( this . AddPhonePortraitButtons ( MainWindow ) == false ) {

            global::App.Log2 . Error ( "Could not add buttons to window" ) ;

         }

         // The popup menu is set after the controls, as in the other builders.
         MainWindow . SetPopupMenu ( this ) ;

         return MainWindow ;

      }

      /// <summary>
      /// Phone portrait counterpart of AddDesktopButtons. It uses the same thirteen names in the
      /// same order, with the same clear-first and keep-going rules, but different numbers and
      /// styling. Only FbConnect gets a text key here; every other control has just its literal.
      /// </summary>
      public bool AddPhonePortraitButtons( Core.Window d ) {

         FacebookBackground = null ;

         FacebookLogo = null ;

         FacebookAccountText = null ;

         FacebookAccount = null ;

         FacebookConnectButton = null ;

         FriendsCountLabel = null ;

         FriendsCountValue = null ;

         ShowFriendsButton = null ;

         InviteFriendsButton = null ;

         UnlockButton = null ;

         PrivacyButton = null ;

         InfoButton = null ;

         FriendsInfoButton = null ;

         // Fields are already null when a null window returns false here.
         if ( d == null ) {

            global::App.Log2 . Error ( "No window" ) ;

            return false ;

         }

         bool e = true ;

         // The background gets 0, 0, 0 for its first three colour values and is scaled 0.9 by 1.8,
         // as in phone landscape; desktop and the tablets use 1, 1, 1 and 1 by 1.
         FacebookBackground = d . GetFirstGroup ( ) . AddControl ( "FbBg" , global::Core.Control.ControlKind . Button , "Back2" , "" , ( 10f )
          , ( 10f )
          , ( 620f )
          , ( 335f )
           ) ;

         if ( FacebookBackground != null ) {

            FacebookBackground . SetFont ( "Main" ) ;

            FacebookBackground . SetColour ( 0f , 0f , 0f , 0.7f ) ;

            FacebookBackground . SetScale ( 0.9f , 1.8f ) ;

            FacebookBackground . SetAlignment ( global::App.TextRenderer . HorizontalAlignment . Center ) ;

         }else {

            e = false ;

         }

         FacebookLogo = d . GetFirstGroup ( ) . AddControl ( "FbLogo" , global::Core.Control.ControlKind . Text2 , "Black" , "" , ( 15f )
          , ( 15f )
          , ( 105f )
          , ( 65f )
           ) ;

         if ( FacebookLogo != null ) {

            FacebookLogo . SetFont ( "Main" ) ;

            FacebookLogo . SetColour ( 1f , 1f , 1f , 0.7f ) ;

            FacebookLogo . SetScale ( 1f , 1f ) ;

            FacebookLogo . SetAlignment ( global::App.TextRenderer . HorizontalAlignment . Center ) ;

         }else {

            e = false ;

         }

         // The literal has no trailing colon and is centred, where desktop has a colon and right
         // alignment.
         FacebookAccountText = d . GetFirstGroup ( ) . AddControl ( "FbAccountText" , global::Core.Control.ControlKind . Text2 , "MWIN_TEXBUT_NONE" , "Facebook Account" , ( 120f )
          , ( 65f )
          , ( 400f )
          , ( 20f )
           ) ;

         if ( FacebookAccountText != null ) {

            FacebookAccountText . SetFont ( "Main" ) ;

            FacebookAccountText . SetColour ( 1f , 1f , 1f , 0.7f ) ;

            FacebookAccountText . SetScale ( 1f , 1f ) ;

            FacebookAccountText . SetAlignment ( global::App.TextRenderer . HorizontalAlignment . Center ) ;

         }else {

            e = false ;

         }

         FacebookAccount = d . GetFirstGroup ( ) . AddControl ( "FbAccount" , global::Core.Control.ControlKind . Text2 , "Back3" , "" , ( 20f )
          , ( 95f )
          , ( 600f )
          , ( 30f )
           ) ;

         if ( FacebookAccount != null ) {

            FacebookAccount . SetFont ( "Main" ) ;

            FacebookAccount . SetColour ( 1f , 1f , 1f , 0.7f ) ;

            FacebookAccount . SetScale ( 1f , 1f ) ;

            FacebookAccount . SetAlignment ( global::App.TextRenderer . HorizontalAlignment . Center ) ;

         }else {

            e = false ;

         }

         // Connect gets auto-fit and the shared connect key.
         FacebookConnectButton = d . GetFirstGroup ( ) . AddControl ( "FbConnect" , global::Core.Control.ControlKind . Button , "MWIN_TEXBUT_DEFAULT" , "Connect" , ( 230f )
          , ( 135f )
          , ( 180f )
          , ( 45f )
           ) ;

         if ( FacebookConnectButton != null ) {

            FacebookConnectButton . SetAutoFit ( true ) ;

            FacebookConnectButton . SetFont ( "Main" ) ;

            FacebookConnectButton . SetColour ( 1f , 1f , 1f , 0.7f ) ;

            FacebookConnectButton . SetScale ( 1f , 1f ) ;

            FacebookConnectButton . SetAlignment ( global::App.TextRenderer . HorizontalAlignment . Center ) ;

            FacebookConnectButton . SetTextKey ( "Common_ButtonConnect" ) ;

         }else {

            e = false ;

         }

         // The count label is centred on this layout, with a literal that has no colon.
         FriendsCountLabel = d . GetFirstGroup ( ) . AddControl ( "FbNumFriendsLabel" , global::Core.Control.ControlKind . Text2 , "MWIN_TEXBUT_NONE" , "Friends Connected" , ( 20f )
          , ( 215f )
          , ( 600f )
          , ( 20f )
           ) ;

         if ( FriendsCountLabel != null ) {

            FriendsCountLabel . SetFont ( "Main" ) ;

            FriendsCountLabel . SetColour ( 1f , 1f , 1f , 0.7f ) ;

            FriendsCountLabel . SetScale ( 1f , 1f ) ;

            FriendsCountLabel . SetAlignment ( global::App.TextRenderer . HorizontalAlignment . Center ) ;

         }else {

            e = false ;

         }

         FriendsCountValue = d . GetFirstGroup ( ) . AddControl ( "FbNumFriends" , global::Core.Control.ControlKind . Text2 , "Back3" , "" , ( 190f )
          , ( 245f )
          , ( 260f )
          , ( 30f )
           ) ;

         if ( FriendsCountValue != null ) {

            FriendsCountValue . SetFont ( "Main" ) ;

            FriendsCountValue . SetColour ( 1f , 1f , 1f , 0.7f ) ;

            FriendsCountValue . SetScale ( 1f , 1f ) ;

            FriendsCountValue . SetAlignment ( global::App.TextRenderer . HorizontalAlignment . Center ) ;

         }else {

            e = false ;

         }

         // Show has neither auto-fit nor a key on this layout.
         ShowFriendsButton = d . GetFirstGroup ( ) . AddControl ( "FbFriendsShow" , global::Core.Control.ControlKind . Button , "MWIN_TEXBUT_DEFAULT" , "Show" , ( 25f )
          , ( 245f )
          , ( 135f )
          , ( 30f )
           ) ;

         if ( ShowFriendsButton != null ) {

            ShowFriendsButton . SetFont ( "Main" ) ;

            ShowFriendsButton . SetColour ( 1f , 1f , 1f , 0.7f ) ;

            ShowFriendsButton . SetScale ( 1f , 1f ) ;

            ShowFriendsButton . SetAlignment ( global::App.TextRenderer . HorizontalAlignment . Center ) ;

         }else {

            e = false ;

         }

         // Invite uses auto-fit and the shorter literal.
         InviteFriendsButton = d . GetFirstGroup ( ) . AddControl ( "FbInvite" , global::Core.Control.ControlKind . Button , "MWIN_TEXBUT_DEFAULT" , "Invite" , ( 240f )
          , ( 285f )
          , ( 160f )
          , ( 45f )
           ) ;

         if ( InviteFriendsButton != null ) {

            InviteFriendsButton . SetAutoFit ( true ) ;

            InviteFriendsButton . SetFont ( "Main" ) ;

            InviteFriendsButton . SetColour ( 1f , 1f , 1f , 0.7f ) ;

            InviteFriendsButton . SetScale ( 1f , 1f ) ;

            InviteFriendsButton . SetAlignment ( global::App.TextRenderer . HorizontalAlignment . Center ) ;

         }else {

            e = false ;

         }

         // Unlock, Privacy and Info all get auto-fit here, and Privacy keeps its 0.9 by 0.9 scale.
         UnlockButton = d . GetFirstGroup ( ) . AddControl ( "Unlock" , global::Core.Control.ControlKind . Button , "MWIN_TEXBUT_DEFAULT" , "Unlock Tri-Peaks!" , ( 155f )
          , ( 375f )
          , ( 330f )
          , ( 45f )
           ) ;

         if ( UnlockButton != null ) {

            UnlockButton . SetAutoFit ( true ) ;

            UnlockButton . SetFont ( "Main" ) ;

            UnlockButton . SetColour ( 1f , 1f , 1f , 0.7f ) ;

            UnlockButton . SetScale ( 1f , 1f ) ;

            UnlockButton . SetAlignment ( global::App.TextRenderer . HorizontalAlignment . Center ) ;

         }else {

            e = false ;

         }

         PrivacyButton = d . GetFirstGroup ( ) . AddControl ( "Privacy" , global::Core.Control.ControlKind . Button , "MWIN_TEXBUT_DEFAULT" , "Privacy" , ( 515f )
          , ( 375f )
          , ( 115f )
          , ( 45f )
           ) ;

         if ( PrivacyButton != null ) {

            PrivacyButton . SetAutoFit ( true ) ;

            PrivacyButton . SetFont ( "Main" ) ;

            PrivacyButton . SetColour ( 1f , 1f , 1f , 0.7f ) ;

            PrivacyButton . SetScale ( 0.9f , 0.9f ) ;

            PrivacyButton . SetAlignment ( global::App.TextRenderer . HorizontalAlignment . Center ) ;

         }else {

            e = false ;

         }

         InfoButton = d . GetFirstGroup ( ) . AddControl ( "Info" , global::Core.Control.ControlKind . Button , "MWIN_TEXBUT_DEFAULT" , "Info." , ( 15f )
          , ( 375f )
          , ( 115f )
          , ( 45f )
           ) ;

         if ( InfoButton != null ) {

            InfoButton . SetAutoFit ( true ) ;

            InfoButton . SetFont ( "Main" ) ;

            InfoButton . SetColour ( 1f , 1f , 1f , 0.7f ) ;

            InfoButton . SetScale ( 1f , 1f ) ;

            InfoButton . SetAlignment ( global::App.TextRenderer . HorizontalAlignment . Center ) ;

         }else {

            e = false ;

         }

         // On phones, FbFriendsInfo has the literal "Info." instead of "?".
         FriendsInfoButton = d . GetFirstGroup ( ) . AddControl ( "FbFriendsInfo" , global::Core.Control.ControlKind . Button , "MWIN_TEXBUT_DEFAULT" , "Info." , ( 475f )
          , ( 245f )
          , ( 135f )
          , ( 30f )
           ) ;

         if ( FriendsInfoButton != null ) {

            FriendsInfoButton . SetFont ( "Main" ) ;

            FriendsInfoButton . SetColour ( 1f , 1f , 1f , 0.7f ) ;

            FriendsInfoButton . SetScale ( 1f , 1f ) ;

            FriendsInfoButton . SetAlignment ( global::App.TextRenderer . HorizontalAlignment . Center ) ;

         }else {

            e = false ;

         }

         // One error covers any number of failed controls.
         if ( e == false ) {

            global::App.Log2 . Error ( "Could not add button(s) to window" ) ;

            return false ;

         }

         return true ;

      }
      /// <summary>
      /// Same sequence as the other window builders, using the phone landscape options, group
      /// layout and AddPhoneLandscapeButtons.
      /// </summary>
      public Core.Window CreatePhoneLandscapeWindow( Core.WindowGroup d ) {

         MainWindow = null ;

         // Starts at Y 55 with Height 480, ending at 535, the largest of the five layouts.
         // TitleKey and HideButtonToken are null.
         Core.Window . WindowOptions e = new Core.Window.WindowOptions() { Placement = global::Core.Window.WindowPlacement.Default , X =  0f , Y =  55f , Width =  640f , Height =  480f , DragMode = global::Core.Window.DragMode.None , HasTitleBar =  true , HasExtraButton =  false , HasHideButton =  true , BackgroundTexture =  "MWIN_TEXBUT_DEFAULT" , HideTexture =  "MWIN_TEXBUT_DEFAULT" , ExtraTexture =  null , BorderTexture =  "MWIN_TEXBUT_NONE" , Font =  "Main" , Title =  "Friends" , HideButtonText =  "Back" , ExtraButtonText =  null , TitleKey =  null , HideButtonToken =  null , ExtraButtonToken =  null}
          ;

         // The group's layout becomes PhoneLandscape before the window is added.
         d . SetLayout ( global::App.AppGame . Layout . PhoneLandscape ) ;

         MainWindow = d . AddWindow ( "MainWin" , in e
          ) ;

         if ( MainWindow == null ) {

            global::App.Log2 . Error ( "Could not add window" ) ;

            return null ;

         }

         MainWindow . SetColour ( 1f , 1f , 1f , 0.7f ) ;

         MainWindow . SetScale ( 1f , 1f ) ;

         MainWindow . SetAlignment ( global::App.TextRenderer . HorizontalAlignment . Center ) ;

         MainWindow . SetScrollRange ( 0f , 0f ) ;

         // Failure here is only logged.
         if ( this . AddPhoneLandscapeButtons ( MainWindow ) == false ) {

            global::App.Log2 . Error ( "Could not add buttons to window" ) ;

         }

         MainWindow . SetPopupMenu ( this ) ;

         return MainWindow ;

      }
      /// <summary>
      /// Phone landscape control set, with the same clear-first and keep-going rules. Both text
      /// labels are left-aligned here, and only FbConnect gets a text key.
      /// </summary>
      public bool AddPhoneLandscapeButtons( Core.Window d ) {

         FacebookBackground = null ;

         FacebookLogo = null ;

         FacebookAccountText = null ;

         FacebookAccount = null ;

         FacebookConnectButton = null ;

         FriendsCountLabel = null ;

         FriendsCountValue = null ;

         ShowFriendsButton = null ;

         InviteFriendsButton = null ;

         UnlockButton = null ;

         PrivacyButton = null ;

         InfoButton = null ;

         FriendsInfoButton = null ;

         // A null window ends the method with every field already null.
         if ( d == null ) {

            global::App.Log2 . Error ( "No window" ) ;

            return false ;

         }

         bool e = true ;

         // The background has the same dark tint and 0.9 by 1.8 scale as in phone portrait.
         FacebookBackground = d . GetFirstGroup ( ) . AddControl ( "FbBg" , global::Core.Control.ControlKind . Button , "Back2" , "" , ( 10f )
          , ( 10f )
          , ( 620f )
          , ( 280f )
           ) ;

         if ( FacebookBackground != null ) {

            FacebookBackground . SetFont ( "Main" ) ;

            FacebookBackground . SetColour ( 0f , 0f , 0f , 0.7f ) ;

            FacebookBackground . SetScale ( 0.9f , 1.8f ) ;

            FacebookBackground . SetAlignment ( global::App.TextRenderer . HorizontalAlignment . Center ) ;

         }else {

            e = false ;

         }

         FacebookLogo = d . GetFirstGroup ( ) . AddControl ( "FbLogo" , global::Core.Control.ControlKind . Text2 , "Black" , "" , ( 530f )
          , ( 25f )
          , ( 90f )
          , ( 120f )
           ) ;

         if ( FacebookLogo != null ) {

            FacebookLogo . SetFont ( "Main" ) ;

            FacebookLogo . SetColour ( 1f , 1f , 1f , 0.7f ) ;

            FacebookLogo . SetScale ( 1f , 1f ) ;

            FacebookLogo . SetAlignment ( global::App.TextRenderer . HorizontalAlignment . Center ) ;

         }else {

            e = false ;

         }

         // Left alignment is used for this label only on this layout.
         FacebookAccountText = d . GetFirstGroup ( ) . AddControl ( "FbAccountText" , global::Core.Control.ControlKind . Text2 , "MWIN_TEXBUT_NONE" , "Facebook Account" , ( 15f )
          , ( 20f )
          , ( 315f )
          , ( 40f )
           ) ;

         if ( FacebookAccountText != null ) {

            FacebookAccountText . SetFont ( "Main" ) ;

            FacebookAccountText . SetColour ( 1f , 1f , 1f , 0.7f ) ;

            FacebookAccountText . SetScale ( 1f , 1f ) ;

            FacebookAccountText . SetAlignment ( global::App.TextRenderer . HorizontalAlignment . Left ) ;

         }else {

            e = false ;

         }

         FacebookAccount = d . GetFirstGroup ( ) . AddControl ( "FbAccount" , global::Core.Control.ControlKind . Text2 , "Back3" , "" , ( 15f )
          , ( 65f )
          , ( 315f )
          , ( 65f )
           ) ;

         if ( FacebookAccount != null ) {

            FacebookAccount . SetFont ( "Main" ) ;

            FacebookAccount . SetColour ( 1f , 1f , 1f , 0.7f ) ;

            FacebookAccount . SetScale ( 1f , 1f ) ;

            FacebookAccount . SetAlignment ( global::App.TextRenderer . HorizontalAlignment . Center ) ;

         }else {

            e = false ;

         }

         // Connect is keyed but has no auto-fit on this layout.
         FacebookConnectButton = d . GetFirstGroup ( ) . AddControl ( "FbConnect" , global::Core.Control.ControlKind . Button , "MWIN_TEXBUT_DEFAULT" , "Connect" , ( 345f )
          , ( 65f )
          , ( 120f )
          , ( 65f )
           ) ;

         if ( FacebookConnectButton != null ) {

            FacebookConnectButton . SetFont ( "Main" ) ;

            FacebookConnectButton . SetColour ( 1f , 1f , 1f , 0.7f ) ;

            FacebookConnectButton . SetScale ( 1f , 1f ) ;

            FacebookConnectButton . SetAlignment ( global::App.TextRenderer . HorizontalAlignment . Center ) ;

            FacebookConnectButton . SetTextKey ( "Common_ButtonConnect" ) ;

         }else {

            e = false ;

         }

         // Left-aligned, matching the account label.
         FriendsCountLabel = d . GetFirstGroup ( ) . AddControl ( "FbNumFriendsLabel" , global::Core.Control.ControlKind . Text2 , "MWIN_TEXBUT_NONE" , "Friends Connected" , ( 15f )
          , ( 165f )
          , ( 315f )
          , ( 40f )
           ) ;

         if ( FriendsCountLabel != null ) {

            FriendsCountLabel . SetFont ( "Main" ) ;

            FriendsCountLabel . SetColour ( 1f , 1f , 1f , 0.7f ) ;

            FriendsCountLabel . SetScale ( 1f , 1f ) ;

            FriendsCountLabel . SetAlignment ( global::App.TextRenderer . HorizontalAlignment . Left ) ;

         }else {

            e = false ;

         }

         FriendsCountValue = d . GetFirstGroup ( ) . AddControl ( "FbNumFriends" , global::Core.Control.ControlKind . Text2 , "Back3" , "" , ( 15f )
          , ( 210f )
          , ( 245f )
          , ( 65f )
           ) ;

         if ( FriendsCountValue != null ) {

            FriendsCountValue . SetFont ( "Main" ) ;

            FriendsCountValue . SetColour ( 1f , 1f , 1f , 0.7f ) ;

            FriendsCountValue . SetScale ( 1f , 1f ) ;

            FriendsCountValue . SetAlignment ( global::App.TextRenderer . HorizontalAlignment . Center ) ;

         }else {

            e = false ;

         }

         // Show and Invite have no auto-fit here.
         ShowFriendsButton = d . GetFirstGroup ( ) . AddControl ( "FbFriendsShow" , global::Core.Control.ControlKind . Button , "MWIN_TEXBUT_DEFAULT" , "Show" , ( 405f )
          , ( 210f )
          , ( 85f )
          , ( 65f )
           ) ;

         if ( ShowFriendsButton != null ) {

            ShowFriendsButton . SetFont ( "Main" ) ;

            ShowFriendsButton . SetColour ( 1f , 1f , 1f , 0.7f ) ;

            ShowFriendsButton . SetScale ( 1f , 1f ) ;

            ShowFriendsButton . SetAlignment ( global::App.TextRenderer . HorizontalAlignment . Center ) ;

         }else {

            e = false ;

         }

         InviteFriendsButton = d . GetFirstGroup ( ) . AddControl ( "FbInvite" , global::Core.Control.ControlKind . Button , "MWIN_TEXBUT_DEFAULT" , "Invite" , ( 275f )
          , ( 210f )
          , ( 110f )
          , ( 65f )
           ) ;

         if ( InviteFriendsButton != null ) {

            InviteFriendsButton . SetFont ( "Main" ) ;

            InviteFriendsButton . SetColour ( 1f , 1f , 1f , 0.7f ) ;

            InviteFriendsButton . SetScale ( 1f , 1f ) ;

            InviteFriendsButton . SetAlignment ( global::App.TextRenderer . HorizontalAlignment . Center ) ;

         }else {

            e = false ;

         }

         // Unlock, Privacy and Info get auto-fit.
         UnlockButton = d . GetFirstGroup ( ) . AddControl ( "Unlock" , global::Core.Control.ControlKind . Button , "MWIN_TEXBUT_DEFAULT" , "Unlock Tri-Peaks Solitaire!" , ( 150f )
          , ( 350f )
          , ( 340f )
          , ( 50f )
           ) ;

         if ( UnlockButton != null ) {

            UnlockButton . SetAutoFit ( true ) ;

            UnlockButton . SetFont ( "Main" ) ;

            UnlockButton . SetColour ( 1f , 1f , 1f , 0.7f ) ;

            UnlockButton . SetScale ( 1f , 1f ) ;

            UnlockButton . SetAlignment ( global::App.TextRenderer . HorizontalAlignment . Center ) ;

         }else {

            e = false ;

         }

         PrivacyButton = d . GetFirstGroup ( ) . AddControl ( "Privacy" , global::Core.Control.ControlKind . Button , "MWIN_TEXBUT_DEFAULT" , "Privacy" , ( 10f )
          , ( 350f )
          , ( 110f )
          , ( 50f )
           ) ;

         if ( PrivacyButton != null ) {

            PrivacyButton . SetAutoFit ( true ) ;

            PrivacyButton . SetFont ( "Main" ) ;

            PrivacyButton . SetColour ( 1f , 1f , 1f , 0.7f ) ;

            PrivacyButton . SetScale ( 0.9f , 0.9f ) ;

            PrivacyButton . SetAlignment ( global::App.TextRenderer . HorizontalAlignment . Center ) ;

         }else {

            e = false ;

         }

         InfoButton = d . GetFirstGroup ( ) . AddControl ( "Info" , global::Core.Control.ControlKind . Button , "MWIN_TEXBUT_DEFAULT" , "Info." , ( 520f )
          , ( 350f )
          , ( 110f )
          , ( 50f )
           ) ;

         if ( InfoButton != null ) {

            InfoButton . SetAutoFit ( true ) ;

            InfoButton . SetFont ( "Main" ) ;

            InfoButton . SetColour ( 1f , 1f , 1f , 0.7f ) ;

            InfoButton . SetScale ( 1f , 1f ) ;

            InfoButton . SetAlignment ( global::App.TextRenderer . HorizontalAlignment . Center ) ;

         }else {

            e = false ;

         }

         // FbFriendsInfo uses "Info." as in phone portrait.
         FriendsInfoButton = d . GetFirstGroup ( ) . AddControl ( "FbFriendsInfo" , global::Core.Control.ControlKind . Button , "MWIN_TEXBUT_DEFAULT" , "Info." , ( 510f )
          , ( 210f )
          , ( 70f )
          , ( 65f )
           ) ;

         if ( FriendsInfoButton != null ) {

            FriendsInfoButton . SetFont ( "Main" ) ;

            FriendsInfoButton . SetColour ( 1f , 1f , 1f , 0.7f ) ;

            FriendsInfoButton . SetScale ( 1f , 1f ) ;

            FriendsInfoButton . SetAlignment ( global::App.TextRenderer . HorizontalAlignment . Center ) ;

         }else {

            e = false ;

         }

         // Returns false when any control is missing; the ones that were created stay in their
         // fields.
         if ( e == false ) {

            global::App.Log2 . Error ( "Could not add button(s) to window" ) ;

            return false ;

         }

         return true ;

      }
      /// <summary>
      /// Same sequence as the other window builders, using the tablet portrait options, group
      /// layout and AddTabletPortraitButtons.
      /// </summary>
      public Core.Window CreateTabletPortraitWindow( Core.WindowGroup d ) {

         MainWindow = null ;

         // Starts at Y 35 with Height 445, ending at 480, the same end as the desktop window.
         // TitleKey and HideButtonToken are null.
         Core.Window . WindowOptions e = new Core.Window.WindowOptions() { Placement = global::Core.Window.WindowPlacement.Default , X =  0f , Y =  35f , Width =  640f , Height =  445f , DragMode = global::Core.Window.DragMode.None , HasTitleBar =  true , HasExtraButton =  false , HasHideButton =  true , BackgroundTexture =  "MWIN_TEXBUT_DEFAULT" , HideTexture =  "MWIN_TEXBUT_DEFAULT" , ExtraTexture =  null , BorderTexture =  "MWIN_TEXBUT_NONE" , Font =  "Main" , Title =  "Friends" , HideButtonText =  "Back" , ExtraButtonText =  null , TitleKey =  null , HideButtonToken =  null , ExtraButtonToken =  null}
          ;

         // The group's layout becomes TabletPortrait.
         d . SetLayout ( global::App.AppGame . Layout . TabletPortrait ) ;

         MainWindow = d . AddWindow ( "MainWin" , in e
          ) ;

         if ( MainWindow == null ) {

            global::App.Log2 . Error ( "Could not add window" ) ;

            return null ;

         }

         MainWindow . SetColour ( 1f , 1f , 1f , 0.7f ) ;

         MainWindow . SetScale ( 1f , 1f ) ;

         MainWindow . SetAlignment ( global::App.TextRenderer . HorizontalAlignment . Center ) ;

         MainWindow . SetScrollRange ( 0f , 0f ) ;

         // A false result is logged and the window is still returned.
         if ( this . AddTabletPortraitButtons ( MainWindow ) == false ) {

            global::App.Log2 . Error ( "Could not add buttons to window" ) ;

         }

         MainWindow . SetPopupMenu ( this ) ;

         return MainWindow ;

      }

      /// <summary>
      /// Tablet portrait control set. Auto-fit is on for every control except the background,
      /// twelve of the thirteen. FbConnect is the only keyed control.
      /// </summary>
      public bool AddTabletPortraitButtons( Core.Window d ) {

         FacebookBackground = null ;

         FacebookLogo = null ;

         FacebookAccountText = null ;

         FacebookAccount = null ;

         FacebookConnectButton = null ;

         FriendsCountLabel = null ;

         FriendsCountValue = null ;

         ShowFriendsButton = null ;

         InviteFriendsButton = null ;

         UnlockButton = null ;

         PrivacyButton = null ;

         InfoButton = null ;

         FriendsInfoButton = null ;

         // Null window: every field is cleared and the result is false.
         if ( d == null ) {

            global::App.Log2 . Error ( "No window" ) ;

            return false ;

         }

         bool e = true ;

         // The background keeps the 1, 1, 1 colour and 1 by 1 scale, unlike on the phones.
         FacebookBackground = d . GetFirstGroup ( ) . AddControl ( "FbBg" , global::Core.Control.ControlKind . Button , "Back2" , "" , ( 10f )
          , ( 5f )
          , ( 620f )
          , ( 155f )
           ) ;

         if ( FacebookBackground != null ) {

            FacebookBackground . SetFont ( "Main" ) ;

            FacebookBackground . SetColour ( 1f , 1f , 1f , 0.7f ) ;

            FacebookBackground . SetScale ( 1f , 1f ) ;

            FacebookBackground . SetAlignment ( global::App.TextRenderer . HorizontalAlignment . Center ) ;

         }else {

            e = false ;

         }

         // This is the only layout that turns on auto-fit for the logo.
         FacebookLogo = d . GetFirstGroup ( ) . AddControl ( "FbLogo" , global::Core.Control.ControlKind . Text2 , "Black" , "" , ( 290f )
          , ( 10f )
          , ( 60f )
          , ( 45f )
           ) ;

         if ( FacebookLogo != null ) {

            FacebookLogo . SetAutoFit ( true ) ;

            FacebookLogo . SetFont ( "Main" ) ;

            FacebookLogo . SetColour ( 1f , 1f , 1f , 0.7f ) ;

            FacebookLogo . SetScale ( 1f , 1f ) ;

            FacebookLogo . SetAlignment ( global::App.TextRenderer . HorizontalAlignment . Center ) ;

         }else {

            e = false ;

         }

         // The labels keep the trailing colon and right alignment, as on desktop.
         FacebookAccountText = d . GetFirstGroup ( ) . AddControl ( "FbAccountText" , global::Core.Control.ControlKind . Text2 , "MWIN_TEXBUT_NONE" , "Facebook Account:" , ( 20f )
          , ( 65f )
          , ( 205f )
          , ( 30f )
           ) ;

         if ( FacebookAccountText != null ) {

            FacebookAccountText . SetAutoFit ( true ) ;

            FacebookAccountText . SetFont ( "Main" ) ;

            FacebookAccountText . SetColour ( 1f , 1f , 1f , 0.7f ) ;

            FacebookAccountText . SetScale ( 1f , 1f ) ;

            FacebookAccountText . SetAlignment ( global::App.TextRenderer . HorizontalAlignment . Right ) ;

         }else {

            e = false ;

         }

         FacebookAccount = d . GetFirstGroup ( ) . AddControl ( "FbAccount" , global::Core.Control.ControlKind . Text2 , "Back3" , "" , ( 230f )
          , ( 65f )
          , ( 245f )
          , ( 30f )
           ) ;

         if ( FacebookAccount != null ) {

            FacebookAccount . SetAutoFit ( true ) ;

            FacebookAccount . SetFont ( "Main" ) ;

            FacebookAccount . SetColour ( 1f , 1f , 1f , 0.7f ) ;

            FacebookAccount . SetScale ( 1f , 1f ) ;

            FacebookAccount . SetAlignment ( global::App.TextRenderer . HorizontalAlignment . Center ) ;

         }else {

            e = false ;

         }

         // Connect gets auto-fit and the connect key.
         FacebookConnectButton = d . GetFirstGroup ( ) . AddControl ( "FbConnect" , global::Core.Control.ControlKind . Button , "MWIN_TEXBUT_DEFAULT" , "Connect" , ( 495f )
          , ( 65f )
          , ( 125f )
          , ( 30f )
           ) ;

         if ( FacebookConnectButton != null ) {

            FacebookConnectButton . SetAutoFit ( true ) ;

            FacebookConnectButton . SetFont ( "Main" ) ;

            FacebookConnectButton . SetColour ( 1f , 1f , 1f , 0.7f ) ;

            FacebookConnectButton . SetScale ( 1f , 1f ) ;

            FacebookConnectButton . SetAlignment ( global::App.TextRenderer . HorizontalAlignment . Center ) ;

            FacebookConnectButton . SetTextKey ( "Common_ButtonConnect" ) ;

         }else {

            e = false ;

         }

         FriendsCountLabel = d . GetFirstGroup ( ) . AddControl ( "FbNumFriendsLabel" , global::Core.Control.ControlKind . Text2 , "MWIN_TEXBUT_NONE" , "Friends Connected:" , ( 15f )
          , ( 110f )
          , ( 210f )
          , ( 30f )
           ) ;

         if ( FriendsCountLabel != null ) {

            FriendsCountLabel . SetAutoFit ( true ) ;

            FriendsCountLabel . SetFont ( "Main" ) ;

            FriendsCountLabel . SetColour ( 1f , 1f , 1f , 0.7f ) ;

            FriendsCountLabel . SetScale ( 1f , 1f ) ;

            FriendsCountLabel . SetAlignment ( global::App.TextRenderer . HorizontalAlignment . Right ) ;

         }else {

            e = false ;

         }

         FriendsCountValue = d . GetFirstGroup ( ) . AddControl ( "FbNumFriends" , global::Core.Control.ControlKind . Text2 , "Back3" , "" , ( 230f )
          , ( 110f )
          , ( 85f )
          , ( 30f )
           ) ;

         if ( FriendsCountValue != null ) {

            FriendsCountValue . SetAutoFit ( true ) ;

            FriendsCountValue . SetFont ( "Main" ) ;

            FriendsCountValue . SetColour ( 1f , 1f , 1f , 0.7f ) ;

            FriendsCountValue . SetScale ( 1f , 1f ) ;

            FriendsCountValue . SetAlignment ( global::App.TextRenderer . HorizontalAlignment . Center ) ;

         }else {

            e = false ;

         }

         ShowFriendsButton = d . GetFirstGroup ( ) . AddControl ( "FbFriendsShow" , global::Core.Control.ControlKind . Button , "MWIN_TEXBUT_DEFAULT" , "Show" , ( 380f )
          , ( 110f )
          , ( 85f )
          , ( 30f )
           ) ;

         if ( ShowFriendsButton != null ) {

            ShowFriendsButton . SetAutoFit ( true ) ;

            ShowFriendsButton . SetFont ( "Main" ) ;

            ShowFriendsButton . SetColour ( 1f , 1f , 1f , 0.7f ) ;

            ShowFriendsButton . SetScale ( 1f , 1f ) ;

            ShowFriendsButton . SetAlignment ( global::App.TextRenderer . HorizontalAlignment . Center ) ;

         }else {

            e = false ;

         }

         InviteFriendsButton = d . GetFirstGroup ( ) . AddControl ( "FbInvite" , global::Core.Control.ControlKind . Button , "MWIN_TEXBUT_DEFAULT" , "Invite" , ( 495f )
          , ( 110f )
          , ( 125f )
          , ( 30f )
           ) ;

         if ( InviteFriendsButton != null ) {

            InviteFriendsButton . SetAutoFit ( true ) ;

            InviteFriendsButton . SetFont ( "Main" ) ;

            InviteFriendsButton . SetColour ( 1f , 1f , 1f , 0.7f ) ;

            InviteFriendsButton . SetScale ( 1f , 1f ) ;

            InviteFriendsButton . SetAlignment ( global::App.TextRenderer . HorizontalAlignment . Center ) ;

         }else {

            e = false ;

         }

         // Unlock passes a fixed literal and no key.
         UnlockButton = d . GetFirstGroup ( ) . AddControl ( "Unlock" , global::Core.Control.ControlKind . Button , "MWIN_TEXBUT_DEFAULT" , "Unlock Tri-Peaks Solitaire!" , ( 170f )
          , ( 220f )
          , ( 300f )
          , ( 30f )
           ) ;

         if ( UnlockButton != null ) {

            UnlockButton . SetAutoFit ( true ) ;

            UnlockButton . SetFont ( "Main" ) ;

            UnlockButton . SetColour ( 1f , 1f , 1f , 0.7f ) ;

            UnlockButton . SetScale ( 1f , 1f ) ;

            UnlockButton . SetAlignment ( global::App.TextRenderer . HorizontalAlignment . Center ) ;

         }else {

            e = false ;

         }

         // Privacy and Info both use the 0.75 by 0.9 scale on this layout only.
         PrivacyButton = d . GetFirstGroup ( ) . AddControl ( "Privacy" , global::Core.Control.ControlKind . Button , "MWIN_TEXBUT_DEFAULT" , "Privacy" , ( 5f )
          , ( 405f )
          , ( 75f )
          , ( 30f )
           ) ;

         if ( PrivacyButton != null ) {

            PrivacyButton . SetAutoFit ( true ) ;

            PrivacyButton . SetFont ( "Main" ) ;

            PrivacyButton . SetColour ( 1f , 1f , 1f , 0.7f ) ;

            PrivacyButton . SetScale ( 0.75f , 0.9f ) ;

            PrivacyButton . SetAlignment ( global::App.TextRenderer . HorizontalAlignment . Center ) ;

         }else {

            e = false ;

         }

         InfoButton = d . GetFirstGroup ( ) . AddControl ( "Info" , global::Core.Control.ControlKind . Button , "MWIN_TEXBUT_DEFAULT" , "Info." , ( 560f )
          , ( 405f )
          , ( 75f )
          , ( 30f )
           ) ;

         if ( InfoButton != null ) {

            InfoButton . SetAutoFit ( true ) ;

            InfoButton . SetFont ( "Main" ) ;

            InfoButton . SetColour ( 1f , 1f , 1f , 0.7f ) ;

            InfoButton . SetScale ( 0.75f , 0.9f ) ;

            InfoButton . SetAlignment ( global::App.TextRenderer . HorizontalAlignment . Center ) ;

         }else {

            e = false ;

         }

         // "?" literal with auto-fit, the only layout where FbFriendsInfo has it.
         FriendsInfoButton = d . GetFirstGroup ( ) . AddControl ( "FbFriendsInfo" , global::Core.Control.ControlKind . Button , "MWIN_TEXBUT_DEFAULT" , "?" , ( 325f )
          , ( 110f )
          , ( 45f )
          , ( 30f )
           ) ;

         if ( FriendsInfoButton != null ) {

            FriendsInfoButton . SetAutoFit ( true ) ;

            FriendsInfoButton . SetFont ( "Main" ) ;

            FriendsInfoButton . SetColour ( 1f , 1f , 1f , 0.7f ) ;

            FriendsInfoButton . SetScale ( 1f , 1f ) ;

            FriendsInfoButton . SetAlignment ( global::App.TextRenderer . HorizontalAlignment . Center ) ;

         }else {

            e = false ;

         }

         // One summary error for any failures.
         if ( e == false ) {

            global::App.Log2 . Error ( "Could not add button(s) to window" ) ;

            return false ;

         }

         return true ;

      }
      /// <summary>
      /// Same sequence as the other window builders, using the tablet landscape options, group
      /// layout and AddTabletLandscapeButtons.
      /// </summary>
      public Core.Window CreateTabletLandscapeWindow( Core.WindowGroup d ) {

         MainWindow = null ;

         // Starts at Y 40 with Height 480, ending at 520. TitleKey and HideButtonToken are null.
         Core.Window . WindowOptions e = new Core.Window.WindowOptions() { Placement = global::Core.Window.WindowPlacement.Default , X =  0f , Y =  40f , Width =  640f , Height =  480f , DragMode = global::Core.Window.DragMode.None , HasTitleBar =  true , HasExtraButton =  false , HasHideButton =  true , BackgroundTexture =  "MWIN_TEXBUT_DEFAULT" , HideTexture =  "MWIN_TEXBUT_DEFAULT" , ExtraTexture =  null , BorderTexture =  "MWIN_TEXBUT_NONE" , Font =  "Main" , Title =  "Friends" , HideButtonText =  "Back" , ExtraButtonText =  null , TitleKey =  null , HideButtonToken =  null , ExtraButtonToken =  null}
          ;

         // The group's layout becomes TabletLandscape.
         d . SetLayout ( global::App.AppGame . Layout . TabletLandscape ) ;

         MainWindow = d . AddWindow ( "MainWin" , in e
          ) ;

         if ( MainWindow == null ) {

            global::App.Log2 . Error ( "Could not add window" ) ;

            return null ;

         }

         MainWindow . SetColour ( 1f , 1f , 1f , 0.7f ) ;

         MainWindow . SetScale ( 1f , 1f ) ;

         MainWindow . SetAlignment ( global::App.TextRenderer . HorizontalAlignment . Center ) ;

         MainWindow . SetScrollRange ( 0f , 0f ) ;

         // Failure here is only logged, and the window is still returned.
         if ( this . AddTabletLandscapeButtons ( MainWindow ) == false ) {

            global::App.Log2 . Error ( "Could not add buttons to window" ) ;

         }

         MainWindow . SetPopupMenu ( this ) ;

         return MainWindow ;

      }

      /// <summary>
      /// Tablet landscape control set. Auto-fit is on only for Show, Unlock, Privacy and Info, and
      /// FbConnect is the only keyed control.
      /// </summary>
      public bool AddTabletLandscapeButtons( Core.Window d ) {

         FacebookBackground = null ;

         FacebookLogo = null ;

         FacebookAccountText = null ;

         FacebookAccount = null ;

         FacebookConnectButton = null ;

         FriendsCountLabel = null ;

         FriendsCountValue = null ;

         ShowFriendsButton = null ;

         InviteFriendsButton = null ;

         UnlockButton = null ;

         PrivacyButton = null ;

         InfoButton = null ;

         FriendsInfoButton = null ;

         // A null window returns false after the reset.
         if ( d == null ) {

            global::App.Log2 . Error ( "No window" ) ;

            return false ;

         }

         bool e = true ;

         // The background's 40 and 560 give 40 + 560 / 2 = 320, the same value as on desktop.
         FacebookBackground = d . GetFirstGroup ( ) . AddControl ( "FbBg" , global::Core.Control.ControlKind . Button , "Back2" , "" , ( 40f )
          , ( 5f )
          , ( 560f )
          , ( 155f )
           ) ;

         if ( FacebookBackground != null ) {

            FacebookBackground . SetFont ( "Main" ) ;

            FacebookBackground . SetColour ( 1f , 1f , 1f , 0.7f ) ;

            FacebookBackground . SetScale ( 1f , 1f ) ;

            FacebookBackground . SetAlignment ( global::App.TextRenderer . HorizontalAlignment . Center ) ;

         }else {

            e = false ;

         }

         FacebookLogo = d . GetFirstGroup ( ) . AddControl ( "FbLogo" , global::Core.Control.ControlKind . Text2 , "Black" , "" , ( 300f )
          , ( 10f )
          , ( 40f )
          , ( 45f )
           ) ;

         if ( FacebookLogo != null ) {

            FacebookLogo . SetFont ( "Main" ) ;

            FacebookLogo . SetColour ( 1f , 1f , 1f , 0.7f ) ;

            FacebookLogo . SetScale ( 1f , 1f ) ;

            FacebookLogo . SetAlignment ( global::App.TextRenderer . HorizontalAlignment . Center ) ;

         }else {

            e = false ;

         }

         // Right-aligned label with a colon, as on desktop.
         FacebookAccountText = d . GetFirstGroup ( ) . AddControl ( "FbAccountText" , global::Core.Control.ControlKind . Text2 , "MWIN_TEXBUT_NONE" , "Facebook Account:" , ( 55f )
          , ( 65f )
          , ( 180f )
          , ( 30f )
           ) ;

         if ( FacebookAccountText != null ) {

            FacebookAccountText . SetFont ( "Main" ) ;

            FacebookAccountText . SetColour ( 1f , 1f , 1f , 0.7f ) ;

            FacebookAccountText . SetScale ( 1f , 1f ) ;

            FacebookAccountText . SetAlignment ( global::App.TextRenderer . HorizontalAlignment . Right ) ;

         }else {

            e = false ;

         }

         FacebookAccount = d . GetFirstGroup ( ) . AddControl ( "FbAccount" , global::Core.Control.ControlKind . Text2 , "Back3" , "" , ( 240f )
          , ( 65f )
          , ( 215f )
          , ( 30f )
           ) ;

         if ( FacebookAccount != null ) {

            FacebookAccount . SetFont ( "Main" ) ;

            FacebookAccount . SetColour ( 1f , 1f , 1f , 0.7f ) ;

            FacebookAccount . SetScale ( 1f , 1f ) ;

            FacebookAccount . SetAlignment ( global::App.TextRenderer . HorizontalAlignment . Center ) ;

         }else {

            e = false ;

         }

         // Connect is keyed but has no auto-fit.
         FacebookConnectButton = d . GetFirstGroup ( ) . AddControl ( "FbConnect" , global::Core.Control.ControlKind . Button , "MWIN_TEXBUT_DEFAULT" , "Connect" , ( 480f )
          , ( 65f )
          , ( 105f )
          , ( 30f )
           ) ;

         if ( FacebookConnectButton != null ) {

            FacebookConnectButton . SetFont ( "Main" ) ;

            FacebookConnectButton . SetColour ( 1f , 1f , 1f , 0.7f ) ;

            FacebookConnectButton . SetScale ( 1f , 1f ) ;

            FacebookConnectButton . SetAlignment ( global::App.TextRenderer . HorizontalAlignment . Center ) ;

            FacebookConnectButton . SetTextKey ( "Common_ButtonConnect" ) ;

         }else {

            e = false ;

         }

         // Count label, right-aligned with a colon.
         FriendsCountLabel = d . GetFirstGroup ( ) . AddControl ( "FbNumFriendsLabel" , global::Core.Control.ControlKind . Text2 , "MWIN_TEXBUT_NONE" , "Friends Connected:" , ( 50f )
          , ( 110f )
          , ( 185f )
          , ( 30f )
           ) ;

         if ( FriendsCountLabel != null ) {

            FriendsCountLabel . SetFont ( "Main" ) ;

            FriendsCountLabel . SetColour ( 1f , 1f , 1f , 0.7f ) ;

            FriendsCountLabel . SetScale ( 1f , 1f ) ;

            FriendsCountLabel . SetAlignment ( global::App.TextRenderer . HorizontalAlignment . Right ) ;

         }else {

            e = false ;

         }

         FriendsCountValue = d . GetFirstGroup ( ) . AddControl ( "FbNumFriends" , global::Core.Control.ControlKind . Text2 , "Back3" , "" , ( 240f )
          , ( 110f )
          , ( 120f )
          , ( 30f )
           ) ;

         if ( FriendsCountValue != null ) {

            FriendsCountValue . SetFont ( "Main" ) ;

            FriendsCountValue . SetColour ( 1f , 1f , 1f , 0.7f ) ;

            FriendsCountValue . SetScale ( 1f , 1f ) ;

            FriendsCountValue . SetAlignment ( global::App.TextRenderer . HorizontalAlignment . Center ) ;

         }else {

            e = false ;

         }

         // Show gets auto-fit here, which it lacks on desktop and the phones.
         ShowFriendsButton = d . GetFirstGroup ( ) . AddControl ( "FbFriendsShow" , global::Core.Control.ControlKind . Button , "MWIN_TEXBUT_DEFAULT" , "Show" , ( 400f )
          , ( 110f )
          , ( 60f )
          , ( 30f )
           ) ;

         if ( ShowFriendsButton != null ) {

            ShowFriendsButton . SetAutoFit ( true ) ;

            ShowFriendsButton . SetFont ( "Main" ) ;

            ShowFriendsButton . SetColour ( 1f , 1f , 1f , 0.7f ) ;

            ShowFriendsButton . SetScale ( 1f , 1f ) ;

            ShowFriendsButton . SetAlignment ( global::App.TextRenderer . HorizontalAlignment . Center ) ;

         }else {

            e = false ;

         }

         InviteFriendsButton = d . GetFirstGroup ( ) . AddControl ( "FbInvite" , global::Core.Control.ControlKind . Button , "MWIN_TEXBUT_DEFAULT" , "Invite" , ( 480f )
          , ( 110f )
          , ( 105f )
          , ( 30f )
           ) ;

         if ( InviteFriendsButton != null ) {

            InviteFriendsButton . SetFont ( "Main" ) ;

            InviteFriendsButton . SetColour ( 1f , 1f , 1f , 0.7f ) ;

            InviteFriendsButton . SetScale ( 1f , 1f ) ;

            InviteFriendsButton . SetAlignment ( global::App.TextRenderer . HorizontalAlignment . Center ) ;

         }else {

            e = false ;

         }

         // Unlock's numbers 186.25 and 267.5 give 186.25 + 133.75 = 320.
         UnlockButton = d . GetFirstGroup ( ) . AddControl ( "Unlock" , global::Core.Control.ControlKind . Button , "MWIN_TEXBUT_DEFAULT" , "Unlock Tri-Peaks Solitaire!" , ( 186.25f )
          , ( 210f )
          , ( 267.5f )
          , ( 30f )
           ) ;

         if ( UnlockButton != null ) {

            UnlockButton . SetAutoFit ( true ) ;

            UnlockButton . SetFont ( "Main" ) ;

            UnlockButton . SetColour ( 1f , 1f , 1f , 0.7f ) ;

            UnlockButton . SetScale ( 1f , 1f ) ;

            UnlockButton . SetAlignment ( global::App.TextRenderer . HorizontalAlignment . Center ) ;

         }else {

            e = false ;

         }

         // Privacy keeps the 0.9 by 0.9 scale used on every layout except tablet portrait.
         PrivacyButton = d . GetFirstGroup ( ) . AddControl ( "Privacy" , global::Core.Control.ControlKind . Button , "MWIN_TEXBUT_DEFAULT" , "Privacy" , ( 5f )
          , ( 400f )
          , ( 70f )
          , ( 30f )
           ) ;

         if ( PrivacyButton != null ) {

            PrivacyButton . SetAutoFit ( true ) ;

            PrivacyButton . SetFont ( "Main" ) ;

            PrivacyButton . SetColour ( 1f , 1f , 1f , 0.7f ) ;

            PrivacyButton . SetScale ( 0.9f , 0.9f ) ;

            PrivacyButton . SetAlignment ( global::App.TextRenderer . HorizontalAlignment . Center ) ;

         }else {

            e = false ;

         }

         InfoButton = d . GetFirstGroup ( ) . AddControl ( "Info" , global::Core.Control.ControlKind . Button , "MWIN_TEXBUT_DEFAULT" , "Info." , ( 565f )
          , ( 400f )
          , ( 70f )
          , ( 30f )
           ) ;

         if ( InfoButton != null ) {

            InfoButton . SetAutoFit ( true ) ;

            InfoButton . SetFont ( "Main" ) ;

            InfoButton . SetColour ( 1f , 1f , 1f , 0.7f ) ;

            InfoButton . SetScale ( 1f , 1f ) ;

            InfoButton . SetAlignment ( global::App.TextRenderer . HorizontalAlignment . Center ) ;

         }else {

            e = false ;

         }

         // "?" literal without auto-fit.
         FriendsInfoButton = d . GetFirstGroup ( ) . AddControl ( "FbFriendsInfo" , global::Core.Control.ControlKind . Button , "MWIN_TEXBUT_DEFAULT" , "?" , ( 370f )
          , ( 110f )
          , ( 25f )
          , ( 30f )
           ) ;

         if ( FriendsInfoButton != null ) {

            FriendsInfoButton . SetFont ( "Main" ) ;

            FriendsInfoButton . SetColour ( 1f , 1f , 1f , 0.7f ) ;

            FriendsInfoButton . SetScale ( 1f , 1f ) ;

            FriendsInfoButton . SetAlignment ( global::App.TextRenderer . HorizontalAlignment . Center ) ;

         }else {

            e = false ;

         }

         // Returns false if any control failed; the created ones stay stored.
         if ( e == false ) {

            global::App.Log2 . Error ( "Could not add button(s) to window" ) ;

            return false ;

         }

         return true ;

      }
      /// <summary>
      /// Clears the group, the window and all thirteen control fields, fifteen fields in all, and
      /// leaves Context as it is. Both constructors call it right after the base constructor,
      /// before any host is attached.
      /// </summary>
      public override void Initialize( ) {

         FriendsCollection = null ;

         MainWindow = null ;

         FacebookBackground = null ;

         FacebookLogo = null ;

         FacebookAccountText = null ;

         FacebookAccount = null ;

         FacebookConnectButton = null ;

         FriendsCountLabel = null ;

         FriendsCountValue = null ;

         ShowFriendsButton = null ;

         InviteFriendsButton = null ;

         UnlockButton = null ;

         PrivacyButton = null ;

         InfoButton = null ;

         FriendsInfoButton = null ;
      }
   }
}
