/*
 * Chooses which cross-promotion ads to show for the detected platform and steps through them as a
 * carousel. UpdateAvailability sets selection flags on rows of the entries table. CountSelected,
 * the Move and Advance methods and NotifyIndexChanged then land only on selected rows, using
 * currentIndex as a shared cursor that is copied into any bound Engine int or short holder. Texts,
 * image paths, store ids and download links for the row under the cursor are looked up by its
 * game, and images also by its platform. Until UpdateAvailability has run no row is selected, so
 * navigation leaves the cursor where it is; LoadPictures must follow an index change to load that
 * ad's textures, and ReleasePictures frees them.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Core;
using App;
using Screens;

namespace App.Friends
{
    /// <summary>
    /// One instance serves one carousel: the cursor, the selection flags on its own entries rows
    /// and its two textures all change in place as the user moves through the ads.
    /// </summary>
    public class GameAdCarousel
    {
        /// <summary>
        /// Index into entries of the ad under the cursor. GetCurrentGame and NotifyIndexChanged
        /// reset it to 0 when it is outside 0..AdCount-1.
        /// </summary>
        private int currentIndex;
        
        /// <summary>
        /// Base for OpenGamePage addresses. SetLinkInfo replaces it only with a path ending in '/',
        /// so page names are appended directly after it.
        /// </summary>
        private String baseUrl = "https://www.telrilia.example";
        /// <summary>
        /// Sent as user_name by the fallback link in ShareWithFriend. SetLinkInfo clears it when
        /// the given name is empty or 80 characters or longer.
        /// </summary>
        private String userName = "";
        /// <summary>
        /// Screen that ShareWithFriend opens when IsSet reports true; otherwise the fallback web
        /// link is used.
        /// </summary>
        private ScreenId recommendScreen;
        /// <summary>
        /// Needed to load textures and to quit before a link or download. Methods that need it log
        /// and stop when it is null.
        /// </summary>
        private AppGame appGame;
        /// <summary>
        /// The game running the carousel. The first pass of UpdateAvailability skips its rows, the
        /// own-game passes handle them, and FindFirstAvailableIndex searches for it.
        /// </summary>
        private GameAdCarousel.Game2 ownGame;
        /// <summary>
        /// Sent as from_prog in the fallback share link. SetLinkInfo stores only values of 5 to 63
        /// characters.
        /// </summary>
        private String fromProgram = "Unknown";
        /// <summary>
        /// When true, UpdateAvailability also selects the running game's rows that this device can
        /// run, limited to Tier1 and Tier3.
        /// </summary>
        private bool showOwnGame;
        /// <summary>
        /// Starts true. While true, OpenLink always quits first and LaunchLink uses the IfOffline
        /// exit mode instead of Prompt.
        /// </summary>
        private bool useStoreLinks;
        /// <summary>
        /// Second screenshot. It is loaded only off phones and tablets and may stay null while the
        /// primary is loaded.
        /// </summary>
        private ManagedTexture secondaryPicture;
        /// <summary>
        /// Optional external copies of currentIndex. Every move writes the new index to whichever
        /// holder is bound, and binding a holder reads its value in as the new index.
        /// </summary>
        private Engine.IntHolder intHolder;
        private Engine.ShortHolder shortHolder;
        /// <summary>
        /// First screenshot. When LoadPictures is asked to keep loaded textures, a texture here
        /// counts as already loaded.
        /// </summary>
        private ManagedTexture primaryPicture;

        /// <summary>
        /// One row per game and platform pair, each with a tier and an access level. Row order is
        /// the carousel order and also decides which row is found first. The array length must stay
        /// equal to AdCount because every loop indexes it by AdCount. Only rows with
        /// Access.Standard can ever be selected, so the Balls IPhone row (Premium) and the
        /// BallsSaga rows (TrialAlt) are never shown.
        /// </summary>
        private GameEntry[] entries = 
        {
            new GameEntry(Game2.Asteroids3D, Tier.Tier0, Platform2.Mac, Access.Standard),
            new GameEntry(Game2.Asteroids3D, Tier.Tier0, Platform2.Windows, Access.Trial),
            new GameEntry(Game2.Reversi3D, Tier.Tier0, Platform2.Mac, Access.Standard),
            new GameEntry(Game2.Reversi3D, Tier.Tier0, Platform2.Windows, Access.Standard),
            new GameEntry(Game2.Balls, Tier.Tier1, Platform2.Mac, Access.Standard),
            new GameEntry(Game2.Balls, Tier.Tier1, Platform2.Windows, Access.Standard),
            new GameEntry(Game2.Balls, Tier.Tier1, Platform2.Web, Access.Standard),
            new GameEntry(Game2.Balls, Tier.Tier1, Platform2.IPhone, Access.Premium),
            new GameEntry(Game2.Balls, Tier.Tier1, Platform2.IPad, Access.Standard),
            new GameEntry(Game2.BallsSaga, Tier.Tier1, Platform2.Mac, Access.TrialAlt),
            new GameEntry(Game2.BallsSaga, Tier.Tier1, Platform2.Windows, Access.TrialAlt),
            new GameEntry(Game2.BugDefender, Tier.Tier0, Platform2.Mac, Access.Standard),
            new GameEntry(Game2.BugDefender, Tier.Tier0, Platform2.Windows, Access.Standard),
            new GameEntry(Game2.BugDefender, Tier.Tier0, Platform2.Web, Access.Standard),
            new GameEntry(Game2.BugDefender, Tier.Tier0, Platform2.Kindle, Access.Standard),
            new GameEntry(Game2.BugDefender, Tier.Tier0, Platform2.IPad, Access.Standard),
            new GameEntry(Game2.BugDefender, Tier.Tier0, Platform2.Android, Access.Standard),
            new GameEntry(Game2.Cheveree, Tier.Tier1, Platform2.Mac, Access.Standard),
            new GameEntry(Game2.Cheveree, Tier.Tier1, Platform2.Windows, Access.Standard),
            new GameEntry(Game2.Cubes, Tier.Tier0, Platform2.Mac, Access.Standard),
            new GameEntry(Game2.Cubes, Tier.Tier0, Platform2.Windows, Access.Standard),
            new GameEntry(Game2.Cribbage, Tier.Tier1, Platform2.Mac, Access.Standard),
            new GameEntry(Game2.Cribbage, Tier.Tier1, Platform2.Windows, Access.Standard),
            new GameEntry(Game2.Cribbage, Tier.Tier1, Platform2.Web, Access.Standard),
            new GameEntry(Game2.Cribbage, Tier.Tier3, Platform2.IPhone, Access.Standard),
            new GameEntry(Game2.Cribbage, Tier.Tier1, Platform2.IPad, Access.Standard),
            new GameEntry(Game2.Cribbage, Tier.Tier1, Platform2.Android, Access.Standard),
            new GameEntry(Game2.Hearts, Tier.Tier1, Platform2.Mac, Access.Standard),
            new GameEntry(Game2.Hearts, Tier.Tier1, Platform2.Windows, Access.Standard),
            new GameEntry(Game2.Hearts, Tier.Tier1, Platform2.Web, Access.Standard),
            new GameEntry(Game2.Hearts, Tier.Tier1, Platform2.IPhone, Access.Premium),
            new GameEntry(Game2.Hearts, Tier.Tier2, Platform2.IPad, Access.Standard),
            new GameEntry(Game2.Hearts, Tier.Tier3, Platform2.Android, Access.Standard),
            new GameEntry(Game2.Hearts, Tier.Tier1, Platform2.AllPlatforms, Access.Standard),
            new GameEntry(Game2.Micropul, Tier.Tier0, Platform2.Mac, Access.Standard),
            new GameEntry(Game2.Micropul, Tier.Tier0, Platform2.Windows, Access.Standard),
            new GameEntry(Game2.Solitaire3D, Tier.Tier1, Platform2.Mac, Access.Standard),
            new GameEntry(Game2.Solitaire3D, Tier.Tier1, Platform2.Windows, Access.Standard),
            new GameEntry(Game2.Solitaire3D, Tier.Tier1, Platform2.Web, Access.Standard),
            new GameEntry(Game2.Solitaire3D, Tier.Tier1, Platform2.Console, Access.Standard),
            new GameEntry(Game2.Solitaire3D, Tier.Tier1, Platform2.IPhone, Access.Standard),
            new GameEntry(Game2.Solitaire3D, Tier.Tier1, Platform2.IPad, Access.Standard),
            new GameEntry(Game2.Solitaire3D, Tier.Tier1, Platform2.Android, Access.Standard),
            new GameEntry(Game2.Solitaire3D, Tier.Tier1, Platform2.AllPlatforms, Access.Standard),
            new GameEntry(Game2.TableTennisPro, Tier.Tier1, Platform2.Mac, Access.Standard),
            new GameEntry(Game2.TableTennisPro, Tier.Tier1, Platform2.Windows, Access.Standard),
            new GameEntry(Game2.VroomVroom, Tier.Tier0, Platform2.Mac, Access.Standard),
            new GameEntry(Game2.VroomVroom, Tier.Tier0, Platform2.Windows, Access.Standard),
            new GameEntry(Game2.VroomVroom, Tier.Tier0, Platform2.Web, Access.Standard),
            new GameEntry(Game2.EBookReader, Tier.Tier0, Platform2.Mac, Access.Trial),
            new GameEntry(Game2.EBookReader, Tier.Tier0, Platform2.Windows, Access.Trial),
            new GameEntry(Game2.ChevereeDeluxe, Tier.Tier3, Platform2.Mac, Access.Standard),
            new GameEntry(Game2.ChevereeDeluxe, Tier.Tier3, Platform2.Windows, Access.Standard),
        };

        /// <summary>
        /// Title and up to three blurb lines per game. MatchesCurrentTexts looks them up by game
        /// only, so all platforms of a game share one set. The second and third lines may be null.
        /// </summary>
        private GameTexts[] texts =
        {
            new GameTexts(Game2.Asteroids3D, "3D ASTEROIDS DELUXE", "3D Asteroids Deluxe",
                "The arcade classic Asteroids gets an extra dimension.",
                "Dodge rocks from all directions as you try to survive in the middle of",
                "a three dimensional asteroid field in this unique and challenging game."),

            new GameTexts(Game2.Reversi3D, "3D REVERSI DELUXE", "3D Reversi Deluxe",
                "Reversi (also known as Othello) moves to the next level.",
                "Beautiful 3D graphics, a huge rage of computer opponents for all skill levels, ",
                "online network play, replays, league and ladder competitions, and lots more."),

            new GameTexts(Game2.Balls, "BALLS!", "Balls!",
                "A highly addictive and fun ball matching game for all ages.",
                "Comes with three separate game modes - Arcade, Strategic and Puzzle.", null),

            new GameTexts(Game2.BallsSaga, "BALLS! SAGA", "Balls! Saga",
                "A highly addictive and fun ball matching game for all ages.",
                "Comes with hundreds of different levels to enjoy.", null),

            new GameTexts(Game2.BugDefender, "BUG DEFENDER", "Bug Defender",
                "Protect your home from the onslaught of hordes of nasty bugs",
                "in this addictive turret defence game from TelriLia.", null),

            new GameTexts(Game2.Cheveree, "CHEVEREE", "Cheveree",
                "Destroy rolling balls before they reach their destination in this frantic",
                "addictive tense action-Packed arcade game that is great fun for all ages.",
                "Comes with a tons of worlds and levels, thumping sound tracks, and much more..."),

            new GameTexts(Game2.Cubes, "CUBES", "Cubes",
                "This sleek version of the all time classic arcade game Tetris keeps",
                "all of the greatness of the original arcade hit and then adds some.", null),

            new GameTexts(Game2.Cribbage, "TELRILIA' CRIBBAGE", "TelriLia' Cribbage",
                "A beautiful adaption of the 400 year old classic card game for two players.",
                "Comes with intelligent computer players and network games support.", null),

            new GameTexts(Game2.Hearts, "TELRILIA' HEARTS", "TelriLia' Hearts",
                "Enjoy this renowned and popular card game with top quality graphics, ",
                "intelligent computer opponents, and local or online network play.",
                "Supports network games between computers, phones & tablets!"),

            new GameTexts(Game2.Micropul, "MICROPUL", "Micropul",
                "TelriLia' version of the great two-player",
                "table board game that requires strategy and",
                "skill, but at a level appealing to all."),

            new GameTexts(Game2.Solitaire3D, "SOLITAIRE 3D", "Solitaire 3D",
                "Play all your favourite solitaire games, including FreeCell, ",
                "Klondike and Spider and many many more.",
                "This popular title is renowned for its beauty and ease of play."),

            new GameTexts(Game2.TableTennisPro, "TABLE TENNIS PRO", "Table Tennis Pro",
                "Experience gameplay like no other with Table Tennis Pro - TelriLia'",
                "multi award winning table tennis (ping pong) simulator.",
                "Lob, slam or smash with side, top and back spins all at your disposal."),

            new GameTexts(Game2.VroomVroom, "VROOM VROOM !!!", "Vroom Vroom !!!",
                "A free, fast, and fun 2D car racing game for all ages.", null, null),

            new GameTexts(Game2.EBookReader, "TELRILIA' EBOOK READER", "TelriLia' eBook Reader",
                "TelriLia eBook Reader is a free eBook and Pdf reader that utilizes",
                "the full power of your graphics card for ultimate quality viewing.",
                "Supports font and paper customization, automatic line wrapping and much more."),

            new GameTexts(Game2.ChevereeDeluxe, "CHEVEREE DELUXE", "Cheveree Deluxe",
                "Enlarge your gaming experience with a whole host of",
                "new worlds and levels in the Deluxe Version of Cheveree.", null)
        };

        /// <summary>
        /// Screenshot file names per game and platform, looked up through MatchesCurrentImages. A
        /// Universal row serves Mac, Windows, Web and Console rows, while IPhone, IPad, Android and
        /// AllPlatforms rows need their own line. The first matching row wins, and an empty name
        /// makes GetImagePath return null. The last three numbers become ShowsNewBadge, IsFeatured
        /// and a 0.7 secondary scale when they are greater than zero.
        /// </summary>
        private GameImages[] images =
        {
            new GameImages(Game2.Asteroids3D, Platform2.Universal, "Asteroids1.jpg", "Asteroids2.jpg", 0, 0, 0),

            new GameImages(Game2.Reversi3D, Platform2.Universal, "Reversi1.jpg", "Reversi2.jpg", 0, 0, 0),

            new GameImages(Game2.Balls, Platform2.Universal, "Balls1.jpg", "Balls2.jpg", 0, 0, 0),
            new GameImages(Game2.Balls, Platform2.IPad, "BallsIPad.png", "", 0, 0, 0),

            new GameImages(Game2.BallsSaga, Platform2.Universal, "", "", 0, 0, 0),

            new GameImages(Game2.BugDefender, Platform2.Universal, "Bugs1.jpg", "Bugs2.jpg", 0, 0, 0),
            new GameImages(Game2.BugDefender, Platform2.IPad, "BugsIPad.png", "", 0, 0, 0),
            new GameImages(Game2.BugDefender, Platform2.Android, "BugsAndroid1.png", "", 0, 0, 0),

            new GameImages(Game2.Cheveree, Platform2.Universal, "Cheveree1.jpg", "Cheveree2.jpg", 0, 0, 0),

            new GameImages(Game2.Cubes, Platform2.Universal, "Cubes1.jpg", "Cubes2.jpg", 0, 0, 0),

            new GameImages(Game2.Cribbage, Platform2.Universal, "Cribbage1.jpg", "Cribbage2.jpg", 0, 0, 0),
            new GameImages(Game2.Cribbage, Platform2.IPhone, "CribbageIPhone1.png", "", (sbyte)0, (sbyte)0, (sbyte)1),
            new GameImages(Game2.Cribbage, Platform2.IPad, "CribbageIPad.png", "", 0, 0, 0),
            new GameImages(Game2.Cribbage, Platform2.Android, "CribbageAndroid1.jpg", "CribbageAndroid2.jpg", 0, 0, 0),

            new GameImages(Game2.Hearts, Platform2.Universal, "Hearts1.jpg", "Hearts2.jpg", 0, 0, 0),
            new GameImages(Game2.Hearts, Platform2.IPhone, "HeartsIPhone1.png", "", (sbyte)0, (sbyte)0, (sbyte)1),
            new GameImages(Game2.Hearts, Platform2.IPad, "HeartsIPad.png", "", 0, 0, 0),
            new GameImages(Game2.Hearts, Platform2.Android, "HeartsAndroid1.jpg", "HeartsAndroid2.jpg", 0, 0, 0),
            new GameImages(Game2.Hearts, Platform2.AllPlatforms, "HeartsAll.jpg", "", 0, 0, 0),

            new GameImages(Game2.Micropul, Platform2.Universal, "Micropul1.jpg", "Micropul2.jpg", 0, 0, 0),

            new GameImages(Game2.Solitaire3D, Platform2.Universal, "Solitaire1.jpg", "Solitaire2.jpg", 0, 0, 0),
            new GameImages(Game2.Solitaire3D, Platform2.IPhone, "SolitaireIPhone1.png", "", (sbyte)0, (sbyte)0, (sbyte)1),
            new GameImages(Game2.Solitaire3D, Platform2.IPad, "SolitaireIPad.png", "", 0, 0, 0),
            new GameImages(Game2.Solitaire3D, Platform2.Android, "SolitaireAndroid1.jpg", "SolitaireAndroid2.jpg", 0, 0, 0),
            new GameImages(Game2.Solitaire3D, Platform2.AllPlatforms, "SolitaireAll.jpg", "", 0, 0, 0),

            new GameImages(Game2.TableTennisPro, Platform2.Universal, "TTPro1.jpg", "TTPro2.jpg", 0, 0, 0),

            new GameImages(Game2.VroomVroom, Platform2.Universal, "Vroom1.jpg", "Vroom2.jpg", 0, 0, 0),
            
            new GameImages(Game2.EBookReader, Platform2.Universal, "EBook1.jpg", "EBook2.jpg", 0, 0, 0),

            new GameImages(Game2.ChevereeDeluxe, Platform2.Universal, "ChevereeDel1.jpg", "ChevereeDel2.jpg", (sbyte)1, (sbyte)0, (sbyte)0),
        };

        /// <summary>
        /// Tracking query and store identifiers. GetProductId returns BallsProductId,
        /// CribbageProductId, HeartsProductId, SolitaireProductId or VroomProductId for the
        /// matching game.
        /// </summary>
        public const string TrackingQuery = "at=<AFFILIATE_TOKEN>";
        public const string ProductId01 = "<APP_STORE_ID_01>";
        public const string ProductId02 = "<APP_STORE_ID_02>";
        public const string ProductId03 = "<APP_STORE_ID_03>";
        public const string ProductId04 = "<APP_STORE_ID_04>";
        public const string ProductId05 = "<APP_STORE_ID_05>";
        public const string ProductId06 = "<APP_STORE_ID_06>";
        public const string ProductId07 = "<APP_STORE_ID_07>";
        public const string ProductId08 = "<APP_STORE_ID_08>";
        public const string ProductId09 = "<APP_STORE_ID_09>";
        public const string ProductId10 = "<APP_STORE_ID_10>";
        public const string ProductId11 = "<APP_STORE_ID_11>";
        public const string ProductId12 = "<APP_STORE_ID_12>";
        public const string ProductId13 = "<APP_STORE_ID_13>";
        public const string ProductId14 = "<APP_STORE_ID_14>";
        public const string ProductId15 = "<APP_STORE_ID_15>";
        public const string SolitaireProductId = "<APP_STORE_ID_SOLITAIRE>";
        public const string ProductId17 = "<APP_STORE_ID_17>";
        public const string ProductId18 = "<APP_STORE_ID_18>";
        public const string ProductId19 = "<APP_STORE_ID_19>";
        public const string HeartsProductId = "<APP_STORE_ID_HEARTS>";
        public const string ProductId21 = "<APP_STORE_ID_21>";
        public const string CribbageProductId = "<APP_STORE_ID_CRIBBAGE>";
        public const string ProductId23 = "<APP_STORE_ID_23>";
        public const string ProductId24 = "<APP_STORE_ID_24>";
        public const string BallsProductId = "<APP_STORE_ID_BALLS>";
        public const string BugDefenderProductId = "<APP_STORE_ID_BUG_DEFENDER>";
        public const string ProductId27 = "<APP_STORE_ID_27>";
        public const string VroomProductId = "<APP_STORE_ID_VROOM>";
        public const string BugDefenderProductIdAlt = "<APP_STORE_ID_BUG_DEFENDER>";

        /// <summary>
        /// Number of rows in entries (53). Loops, wrap-around and range checks all use this
        /// constant instead of entries.Length. Adding a row without raising it leaves that row
        /// unreachable, and removing one without lowering it indexes past the array.
        /// </summary>
        public const int AdCount = 53;

        /// <summary>
        /// Folder prefix that GetImagePath joins to each file name with '/'.
        /// </summary>
        private const String ImageFolder = "Assets/IGA";

        /// <summary>
        /// Sets up the carousel but selects nothing. Call UpdateAvailability before counting or
        /// moving, then bind a holder or set an index so the cursor snaps to a selected row.
        /// </summary>
        public GameAdCarousel(AppGame game, Game2 ownGameType, bool includeOwnGame, ScreenId screenId)
        {
            appGame = game;
            ownGame = ownGameType;
            showOwnGame = includeOwnGame;
            recommendScreen = screenId;
            useStoreLinks = true;
        }

        /// <summary>
        /// Rebuilds all selection flags in seven passes, and their order matters. The passes pick
        /// rows for the detected platform, drop games picked through a Kindle row, add the running
        /// game's own rows, thin out Mac, Windows and Web rows per game and tier, let an
        /// AllPlatforms row hide its siblings, and finally drop ChevereeDeluxe. Each pass works on
        /// the flags the earlier passes left, and Select takes effect only on Standard rows.
        /// </summary>
        public void UpdateAvailability()
        {
            foreach (GameEntry entry in entries)
            {
                // Clearing each row first makes the method repeatable, so a row chosen by an
                // earlier call cannot survive a platform change.
                entry.Deselect();

                // These checks are independent ifs, so if the detector reports more than one
                // platform, any matching check may pick a row. Rows of the running game are
                // skipped here and handled by the own-game passes below. On desktop,
                // IsCurrentStorePlatform decides which row platform the host advertises.
                if (PlatformDetector.IsDesktopOrUnset())
                {
                    if (entry.IsCurrentStorePlatform() && !entry.IsGame(ownGame))
                    {
                        entry.Select();
                    }
                }

                if (PlatformDetector.IsIPhone())
                {
                    if (entry.IsIPhone() && !entry.IsGame(ownGame))
                    {
                        entry.Select();
                    }
                }

                if (PlatformDetector.IsIPad())
                {
                    if (entry.IsIPad() && !entry.IsGame(ownGame))
                    {
                        entry.Select();
                    }
                }

                if (PlatformDetector.IsAndroid())
                {
                    if (entry.IsAndroid() && !entry.IsGame(ownGame))
                    {
                        entry.Select();
                    }
                }

                // Xbox hosts advertise rows marked Generic.
                if (PlatformDetector.IsXbox())
                {
                    if (entry.IsGenericPlatform() && !entry.IsGame(ownGame))
                    {
                        entry.Select();
                    }
                }

                // A Windows store host picks Kindle rows here as well as through
                // IsCurrentStorePlatform. The next pass then removes every game that got a Kindle
                // row.
                if (PlatformDetector.IsWindowsStore())
                {
                    if (entry.IsKindle() && !entry.IsGame(ownGame))
                    {
                        entry.Select();
                    }
                }
            }

            // A game that ends up with a selected Kindle row is removed entirely, that row
            // included. Example: on a Windows store build the BugDefender Kindle row is selected
            // above, and this pass then clears all six BugDefender rows.
            foreach (GameEntry kindleEntry in entries)
            {
                if (kindleEntry.IsSelected())
                {
                    if (kindleEntry.IsKindle())
                    {
                        foreach (GameEntry other in entries)
                        {
                            if (other.IsGame(kindleEntry.GetGame()))
                            {
                                other.Deselect();
                            }
                        }
                    }
                }
            }

            // Offers the running game's own rows for other platforms. A row this device cannot run
            // is selected when the host is not desktop, or when the row's platform is outside Mac,
            // Windows, Web, Console and Kindle. So on desktop only mobile, AllPlatforms or Generic
            // rows of the own game qualify, while on a phone any Standard own row may.
            foreach (GameEntry ownEntry in entries)
            {
                if (ownEntry.IsGame(ownGame) && !ownEntry.IsAvailableOnThisDevice())
                {
                    if (!PlatformDetector.IsDesktopOrUnset() || !ownEntry.IsSupportedPlatform())
                    {
                        ownEntry.Select();
                    }
                }
            }

            // With showOwnGame, own rows that this device can run are added as well, filtered
            // through IsTierOneOrZero.
            if (showOwnGame)
            {
                foreach (GameEntry entry in entries)
                {
                    if (entry.IsGame(ownGame) && entry.IsAvailableOnThisDevice())
                    {
                        if (entry.IsTierOneOrZero())
                        {
                            entry.Select();
                        }
                    }
                }
            }

            // Thins out Mac, Windows and Web rows of the same game and tier. The has flags come
            // from which rows exist in the table, not which are selected. Only siblings on another
            // platform are cleared, so the row that triggered the check stays selected.
            foreach (GameEntry entry in entries)
            {
                GameEntry current = entry;

                if (current.IsSelected())
                {
                    if (current.IsSupportedPlatform())
                    {
                        // Example on a phone running Solitaire3D: the own-game pass selected its
                        // Mac, Windows and Web rows. When the Mac row is reached, hasMac is true,
                        // so Windows and Web are hidden and those two siblings are cleared, while
                        // Mac and the Console row stay.
                        bool hasMac = entries.Where(x => x.IsGame(current.GetGame()) && x.IsMac() && x.GetTier() == current.GetTier()).FirstOrDefault() != null;
                        bool hasWindows = entries.Where(x => x.IsGame(current.GetGame()) && x.IsWindows() && x.GetTier() == current.GetTier()).FirstOrDefault() != null;
                        bool hasWeb = entries.Where(x => x.IsGame(current.GetGame()) && x.IsWebPlatform() && x.GetTier() == current.GetTier()).FirstOrDefault() != null;

                        bool hideMac = false;
                        bool hideWindows = false;
                        bool hideWeb = false;

                        // Preference order is Web, then Windows, then Mac on the Mac store or in a
                        // debug build, and Mac, then Windows, then Web elsewhere. Only platforms
                        // ranked below the best existing one are hidden.
                        if (PlatformDetector.IsMacAppStore() || PlatformDetector.IsDebugBuild())
                        {
                            if (hasWeb)
                            {
                                hideMac = true;
                                hideWindows = true;
                            }
                            else if (hasWindows)
                            {
                                hideMac = true;
                            }
                        }
                        else
                        {
                            if (hasMac)
                            {
                                hideWindows = true;
                                hideWeb = true;
                            }
                            else if (hasWindows)
                            {
                                hideWeb = true;
                            }
                        }

                        // Console and Kindle siblings pass the IsSupportedPlatform test, but no
                        // hide flag covers them, so they keep their state.
                        foreach (GameEntry sibling in entries)
                        {
                            if (sibling.IsGame(current.GetGame()))
                            {
                                if (sibling.IsSupportedPlatform())
                                {
                                    if (sibling.GetPlatform() != current.GetPlatform())
                                    {
                                        if (sibling.GetTier() == current.GetTier())
                                        {
                                            if (hideMac)
                                            {
                                                if (sibling.IsMac())
                                                {
                                                    sibling.Deselect();
                                                }
                                            }

                                            if (hideWindows)
                                            {
                                                if (sibling.IsWindows())
                                                {
                                                    sibling.Deselect();
                                                }
                                            }

                                            if (hideWeb)
                                            {
                                                if (sibling.IsWebPlatform())
                                                {
                                                    sibling.Deselect();
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // A still-selected AllPlatforms row clears every other row of its game and tier.
            // Continuing the Solitaire3D phone example, its AllPlatforms Tier1 row clears the
            // remaining Mac and Console rows and every other Tier1 Solitaire3D row, leaving that
            // single ad.
            foreach (GameEntry allEntry in entries)
            {
                if (allEntry.IsSelected())
                {
                    if (allEntry.IsAllPlatform())
                    {
                        foreach (GameEntry other in entries)
                        {
                            if (other.IsGame(allEntry.GetGame()))
                            {
                                if (other.GetPlatform() != allEntry.GetPlatform())
                                {
                                    if (other.GetTier() == allEntry.GetTier())
                                    {
                                        other.Deselect();
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // ChevereeDeluxe rows are dropped last, after every pass that could have selected
            // them. The loop only clears flags, so changing them while the query is enumerated
            // cannot add new matches.
            IEnumerable<GameEntry> deluxeEntries = from x in entries where (x.IsSelected() && x.GetGame() == Game2.ChevereeDeluxe) select x;

            foreach (GameEntry deluxeEntry in deluxeEntries)
            {
                deluxeEntry.Deselect();
            }
        }

        /// <summary>
        /// Counts selected rows among the first AdCount. Zero means the Move methods leave the
        /// cursor unchanged.
        /// </summary>
        public int CountSelected()
        {
            int count = 0;

            for (int num = 0; num < AdCount; num++)
            {
                if (entries[num].IsSelected())
                {
                    count++;
                }
            }

            return count;
        }

        /// <summary>
        /// Returns the index of the first running-game row that this device can run, whether or not
        /// it is selected. Logs and returns null when there is none, for example when the running
        /// game has no row for the detected platform.
        /// </summary>
        public int? FindFirstAvailableIndex()
        {
            for (int num = 0; num < AdCount; num++)
            {
                if (entries[num].IsGame(ownGame))
                    if (entries[num].IsAvailableOnThisDevice())
                        return num;
            }

            Log2.Error("Not found.");

            return null;
        }

        /// <summary>
        /// Reports whether the table has any row, selected or not, for the current row's game on
        /// the given platform; for Cribbage and Platform2.Android it is true.
        /// </summary>
        public bool HasPlatformEntry(Platform2 platform)
        {
            GameEntry current = GetCurrentGame();

            var result = from x in entries where (x.IsGame(current.GetGame()) && x.GetPlatform() == platform) select x;

            return (result.FirstOrDefault() != null);
        }

        /// <summary>
        /// Validates and stores the link settings. path and fromProg are checked first, and either
        /// failure returns before anything is stored, so a bad call leaves all three values as they
        /// were. user is optional: an empty name, or one of 80 characters or more, clears userName
        /// instead of keeping the old one.
        /// </summary>
        public void SetLinkInfo(String path, String fromProg, String user)
        {
            // path must be 5 to 400 characters and end in '/', because OpenGamePage appends a page
            // name straight after it.
            if (    path == null
                ||  StringExtensions.IsNullOrEmpty(path)
                ||  path.Length < 5
                ||  path.Length > 400
                ||  path[path.Length - 1] != '/'
                )
            {
                Log2.Error("Invalid path");

                return;
            }

            if (    fromProg == null
                ||  StringExtensions.IsNullOrEmpty(fromProg)
                ||  fromProg.Length < 5
                ||  fromProg.Length > 63
                )
            {
                Log2.Error("Invalid from prog");

                return;
            }

            baseUrl = path;
            fromProgram = fromProg;

            // Reached only after both checks pass, so a failed path or fromProg check keeps the
            // old user name.
            if (    user == null
                ||  !StringExtensions.IsNotNullOrEmpty(user)
                ||  user.Length >= 80
                )
            {
                userName = "";
                return;
            }

            userName = user;
        }

        /// <summary>
        /// Affects later calls of OpenLink and LaunchLink; see useStoreLinks.
        /// </summary>
        public void SetUseStoreLinks(bool useLinks)
        {
            useStoreLinks = useLinks;
        }

        /// <summary>
        /// Finds the texts by game alone. Logs and returns null when the game has no texts row.
        /// </summary>
        public GameTexts GetTexts()
        {
            GameTexts found = texts.Where(MatchesCurrentTexts).FirstOrDefault();

            if (found == null)
            {
                Log2.Error("Could not get texts for: " + GetCurrentGame().GetGame().ToString());
            }

            return found;
        }

        /// <summary>
        /// Lower-cased enum name of the current row's game; Game2.TableTennisPro gives
        /// "tabletennispro". Renaming an enum value changes this slug.
        /// </summary>
        public String GetGameSlug()
        {
            return GetCurrentGameType().ToString().ToLower();
        }

        /// <summary>
        /// Same slug form, but for the running game's first row that this device can run, not the
        /// row under the cursor. Null when FindFirstAvailableIndex finds none.
        /// </summary>
        public String GetSelectedSlug()
        {
            int? index = FindFirstAvailableIndex();

            if (index.HasValue)
            {
                return entries[index.Value].GetGame().ToString().ToLower();
            }

            return null;
        }

        /// <summary>
        /// Finds image names for the current row's game and platform. Only the first matching row
        /// is used, so rows of one game must not cover the same platforms.
        /// </summary>
        public GameImages GetImages()
        {
            GameImages found = images.Where(MatchesCurrentImages).FirstOrDefault();

            if (found == null)
            {
                Log2.Error("Could not get filenames for: " + GetCurrentGame().GetGame().ToString());
            }

            return found;
        }

        /// <summary>
        /// Returns the row under the cursor, first resetting a cursor outside 0..AdCount-1 to 0
        /// with a log entry. It does not check whether the row is selected.
        /// </summary>
        public GameEntry GetCurrentGame()
        {
            if (currentIndex < 0 || currentIndex >= AdCount)
            {
                Log2.Error("Bad current ad num: " + currentIndex + ".");
                currentIndex = 0;
            }

            return entries[currentIndex];
        }

        public Game2 GetCurrentGameType()
        {
            return GetCurrentGame().GetGame();
        }

        /// <summary>
        /// Sets the cursor and lets NotifyIndexChanged snap it to a selected row and publish it.
        /// </summary>
        public void SetCurrentIndex(int index)
        {
            currentIndex = index;
            NotifyIndexChanged();
        }

        /// <summary>
        /// Snaps the cursor to the nearest selected row at or after it. Stepping back and then
        /// forward lands on the current row when it is selected, and otherwise on the first
        /// selected row after it. Example: cursor 5 with rows 2 and 9 selected; MoveToPrevious goes
        /// to 2, then MoveToNext goes to 9. With no row selected, both loops make a full lap of
        /// AdCount steps and the cursor ends where it began.
        /// </summary>
        public void NotifyIndexChanged()
        {
            if (currentIndex < 0 || currentIndex >= AdCount)
            {
                Log2.Error("Invalid ad num " + currentIndex);
                currentIndex = 0;
            }

            MoveToPrevious();
            MoveToNext();

            if (intHolder != null)
            {
                intHolder.SetValue(currentIndex);
            }

            if (shortHolder != null)
            {
                shortHolder.SetValue((short)currentIndex);
            }
        }

        /// <summary>
        /// Binds the holder and takes its stored value as the new index, which is snapped to a
        /// selected row and written back. Passing null only unbinds.
        /// </summary>
        public void BindIntHolder(Engine.IntHolder holder)
        {
            intHolder = holder;

            if (intHolder != null)
            {
                SetCurrentIndex(intHolder.GetValue());
            }
        }

        /// <summary>
        /// Short counterpart of BindIntHolder. The int cursor is stored as a short cast, which
        /// holds for the 0..52 range.
        /// </summary>
        public void BindShortHolder(Engine.ShortHolder holder)
        {
            shortHolder = holder;

            if (shortHolder != null)
            {
                SetCurrentIndex(shortHolder.GetValue());
            }
        }

        /// <summary>
        /// Steps the cursor backwards, wrapping from 0 to AdCount-1, until it reaches a selected
        /// row or has taken AdCount steps. The cursor must be within 0..AdCount-1 on entry, because
        /// entries is indexed without a range check.
        /// </summary>
        public void MoveToPrevious()
        {
            int tries = 0;

            do
            {
                currentIndex--;

                if (currentIndex < 0)
                {
                    currentIndex = AdCount - 1;
                }

                // tries counts steps, not selected rows, so the walk stops after one full lap.
                // With nothing selected, that lap returns the cursor to its starting value.
                tries++;
            } while (!entries[currentIndex].IsSelected() && tries < AdCount);

            if (intHolder != null)
            {
                intHolder.SetValue(currentIndex);
            }

            if (shortHolder != null)
            {
                shortHolder.SetValue((short)currentIndex);
            }
        }

        /// <summary>
        /// Forward counterpart of MoveToPrevious, wrapping from AdCount-1 to 0; the cursor must be
        /// at least -1 on entry. Example: cursor 52 with only row 3 selected steps through 0, 1 and
        /// 2 and stops at 3.
        /// </summary>
        public void MoveToNext()
        {
            int tries = 0;

            do
            {
                currentIndex++;

                if (currentIndex >= AdCount)
                {
                    currentIndex = 0;
                }

                tries++;
            } while (!entries[currentIndex].IsSelected() && tries < AdCount);

            if (intHolder != null)
            {
                intHolder.SetValue(currentIndex);
            }

            if (shortHolder != null)
            {
                shortHolder.SetValue((short)currentIndex);
            }
        }

        /// <summary>
        /// Advances from a given start to the next selected row. A start with a value replaces the
        /// cursor. The result is published to the holders and returned. Example: with no start,
        /// cursor 10 and rows 4 and 20 selected, the result is 20.
        /// </summary>
        public int AdvanceFromInt(ref int? index)
        {
            int tries = 0;

            if (index.HasValue)
            {
                currentIndex = index.Value;
            }

            // Any negative cursor becomes -1 so the first increment lands on 0. A cursor at or
            // past AdCount wraps to 0 on the first step.
            if (currentIndex < 0)
            {
                currentIndex = -1;
            }

            do
            {
                currentIndex++;

                if (currentIndex >= AdCount)
                {
                    currentIndex = 0;
                }

                tries++;
            } while (!entries[currentIndex].IsSelected() && tries < AdCount);

            // Written back only when the caller passed a start, so a null argument stays null.
            if (index != null)
            {
                index = currentIndex;
            }

            if (intHolder != null)
            {
                intHolder.SetValue(currentIndex);
            }

            if (shortHolder != null)
            {
                shortHolder.SetValue((short)currentIndex);
            }

            return currentIndex;
        }

        /// <summary>
        /// Short overload of AdvanceFromInt with the same steps. The start is widened to int and
        /// the result narrowed back to short.
        /// </summary>
        public short AdvanceFromInt(ref short? index)
        {
            int tries = 0;

            if (index.HasValue)
            {
                currentIndex = index.Value;
            }

            if (currentIndex < 0)
            {
                currentIndex = -1;
            }

            do
            {
                currentIndex++;

                if (currentIndex >= AdCount)
                {
                    currentIndex = 0;
                }

                tries++;
            } while (!entries[currentIndex].IsSelected() && tries < AdCount);

            if (index != null)
            {
                index = (short)currentIndex;
            }

            if (intHolder != null)
            {
                intHolder.SetValue(currentIndex);
            }

            if (shortHolder != null)
            {
                shortHolder.SetValue((short)currentIndex);
            }

            return (short)currentIndex;
        }

        /// <summary>
        /// Loads the screenshots for the row under the cursor. With keepLoaded and a primary
        /// texture already present, it returns true at once, even if the cursor has moved since
        /// that texture was loaded. Only a missing or failed primary image makes it return false.
        /// </summary>
        public bool LoadPictures(bool keepLoaded)
        {
            if (keepLoaded)
            {
                if (primaryPicture != null)
                {
                    if (primaryPicture.HasTexture())
                    {
                        return true;
                    }
                }
            }

            if (appGame == null)
            {
                Log2.Error("No program");

                return false;
            }

            // Released before loading, so a failed load leaves no texture from the previous ad
            // behind.
            ReleasePictures();

            String path = GetImagePath(0);

            if (StringExtensions.IsNullOrEmpty(path))
            {
                Log2.Error("No pic filename for pic " + currentIndex + ":" + 0);

                return false;
            }

            bool hasAlpha = false;
            ManagedTexture.TextureAlphaMode alphaMode = ManagedTexture.TextureAlphaMode.None;
            // The format is judged from the path, with Jpg assumed when none is recognized. PNG
            // and GIF files get alpha with the automatic alpha mode, and the same settings are
            // reused for the secondary image.
            ManagedTexture.ImageFormat format = ManagedTexture.GetImageFormat(path, ManagedTexture.ImageFormat.Jpg);

            if (format == ManagedTexture.ImageFormat.Png || format == ManagedTexture.ImageFormat.Gif)
            {
                hasAlpha = true;
                alphaMode = ManagedTexture.TextureAlphaMode.Auto;
            }

            primaryPicture = new ManagedTexture(appGame, null, false);

            if (!primaryPicture.LoadImage(path, hasAlpha, alphaMode))
            {
                primaryPicture = null;
                return false;
            }

            GameEntry entry = GetCurrentGame();

            if (entry != null)
            {
                // Records on the row whether its primary image carried alpha, that is, whether it
                // was PNG or GIF.
                entry.UsesRetina = hasAlpha;
            }

            // Phones and tablets get only the primary image. Elsewhere, a missing or failing
            // secondary image still counts as success and leaves secondaryPicture null.
            if (!PlatformDetector.IsPhoneOrTablet())
            {
                String secondPath = GetImagePath(1);

                if (secondPath == null)
                {
                    return true;
                }

                secondaryPicture = new ManagedTexture(appGame, null, false);

                if (!secondaryPicture.LoadImage(secondPath, hasAlpha, alphaMode))
                {
                    secondaryPicture = null;

                    return true;
                }
            }

            return true;
        }

        public ManagedTexture GetPrimaryPicture()
        {
            return primaryPicture;
        }

        public ManagedTexture GetSecondaryPicture()
        {
            return secondaryPicture;
        }

        public void ReleasePictures()
        {
            if (primaryPicture != null)
            {
                primaryPicture.ReleaseTexture();
                primaryPicture = null;
            }

            if (secondaryPicture != null)
            {
                secondaryPicture.ReleaseTexture();
                secondaryPicture = null;
            }
        }

        /// <summary>
        /// Delegates to GetMacDownloadUrl, so a link exists only for Windows rows of games that
        /// have an archive.
        /// </summary>
        public String GetDownloadLink()
        {
            return GetMacDownloadUrl();
        }

        /// <summary>
        /// Returns a store id only when the current row is a Web row; report controls whether a
        /// miss is logged.
        /// </summary>
        public String GetMasProductId(bool report = true)
        {
            if (!GetCurrentGame().IsWebPlatform())
            {
                if (report)
                {
                    Log2.Error("Not a MAS ad.");
                }
                return null;
            }

            return GetProductId(GetCurrentGameType(), report);
        }

        /// <summary>
        /// Shows a hint to search the store on the current row's device type: the iPad text for
        /// IPad rows and the iPhone text for all others. It shows nothing when messages is null,
        /// when IsOpen is false, or when a popup is already up.
        /// </summary>
        public void ShowAppStoreHint(MessageWindowManager messages)
        {
            if (messages == null)
            {
                Log2.Error("No mwinp");

                return;
            }

            if (!messages.IsOpen())
            {
                Log2.Error("MWin is on");

                return;
            }

            if (messages.IsPopupOn())
            {
                Log2.Error("Popup is already on");

                return;
            }

            if (IsIPadVersion())
            {
                messages.ShowMessage("Search the App Store on your iPad for \"TelriLia\" (one word) to get this game.");
                return;
            }

            messages.ShowMessage("Search the App Store on your iPhone for \"TelriLia\" (one word) to get this game.");
        }

        /// <summary>
        /// Starts a trial download of the current game. It maps the game to an UpdateManager id,
        /// registers that id with version 0 and the trial edition, then asks the program to quit. A
        /// failure after SetProgramInfo leaves that registration in place.
        /// </summary>
        public void DownloadGame()
        {
            UpdateManager.ProgramId programId;

            if (!TryGetGameCode(out programId))
            {
                return;
            }

            if (!UpdateManager.SetProgramInfo(programId, 0f, UpdateManager.EditionType.Trial))
            {
                return;
            }

            String link = GetDownloadLink();

            if (StringExtensions.IsNullOrEmpty(link))
            {
                Log2.Error("No download link.");

                return;
            }

            if (appGame == null)
            {
                Log2.Error("No program");

                return;
            }

            // The download starts in the quit callback, which captures link, so it runs only once
            // the program is quitting.
            DesktopHelper.QuitGame(appGame, 0, delegate() { UpdateManager.DownloadFile(link, true); });
        }

        /// <summary>
        /// Launches url immediately only when the viewport needs a refresh and store links are off.
        /// Otherwise it quits through DesktopHelper and launches from the callback.
        /// </summary>
        public void OpenLink(String url)
        {
            if (appGame == null)
            {
                Log2.Error("No program");

                return;
            }

            if (appGame.ViewportManager.needsRefresh && (!useStoreLinks))
            {
                LaunchLink(url);

                return;
            }

            DesktopHelper.QuitGame(appGame, 0, delegate() { LaunchLink(url); });
        }

        /// <summary>
        /// Hands the url to OnlineLauncher without going online first; the exit mode is Prompt, or
        /// IfOffline when store links are in use.
        /// </summary>
        private void LaunchLink(String url)
        {
            if (appGame == null)
            {
                Log2.Error("No program");

                return;
            }

            OnlineLauncher.ExitMode exitMode = OnlineLauncher.ExitMode.Prompt;

            if (useStoreLinks)
            {
                exitMode = OnlineLauncher.ExitMode.IfOffline;
            }

            OnlineLauncher.LaunchInternal(appGame, null, null, url, OnlineLauncher.GoOnlineMode.Never, exitMode);
        }

        /// <summary>
        /// Builds the asset path for image 0 (primary) or 1 (secondary) of the current row; any
        /// other index is reported as a bad parameter. An empty name gives null and is logged only
        /// for image 0, since many rows have no secondary image.
        /// </summary>
        public String GetImagePath(int index)
        {
            GameImages found = GetImages();

            if (found == null)
            {
                return null;
            }

            string fileName = null;

            if (index == 0)
            {
                fileName = found.PrimaryImage;
            }
            else if (index == 1)
            {
                fileName = found.SecondaryImage;
            }
            else
            {
                Log2.ReportIncorrectParameters(null);

                return null;
            }

            if (fileName == null || StringExtensions.IsNullOrEmpty(fileName))
            {
                if (index == 0)
                {
                    Log2.Error("No filename for pic " + index + ".");
                }

                return null;
            }

            String path = ImageFolder;
            path += "/";
            path += fileName;

            // For a featured image while a phone is active, the path is cut at its last '.' and
            // "_LR" is appended. tail is empty, so nothing follows "_LR": "Assets/IGA/Pic.jpg"
            // becomes "Assets/IGA/Pic_LR". A path whose last dot is its final character is left
            // unchanged.
            if (found.IsFeatured && PlatformDetector.IsPhoneActive())
            {
                int dot = -1;

                for (int pos = path.Length - 1; pos > 0; pos--)
                {
                    if (path[pos] == '.')
                    {
                        dot = pos;

                        break;
                    }
                }

                if (dot > 0)
                {
                    if (dot < path.Length - 1)
                    {
                        string tail = "";

                        path = path.Substring(0, dot);
                        path += "_LR";
                        path += tail;
                    }
                }
            }

            return path;
        }

        /// <summary>
        /// Opens the current game's page at baseUrl plus a platform letter, '_', the lower-cased
        /// game name and ".html". The letter is 'w' in a sandbox, 'm' on Mac and 'l' on Linux. The
        /// sandbox test comes first, so a sandboxed Mac build gets 'w'. Any other host is reported
        /// as an internal error and nothing opens. Example: on Mac with Hearts, baseUrl is followed
        /// by "m_hearts.html".
        /// </summary>
        public void OpenGamePage()
        {
            String url = baseUrl;

            if (PlatformDetector.IsRunningInSandbox())
            {
                url += "w";
            }
            else if (PlatformDetector.IsMac())
            {
                url += "m";
            }
            else if (PlatformDetector.IsLinux())
            {
                url += "l";
            }
            else
            {
                Log2.ReportInternalError(null);
                return;
            }

            url += "_";
            String gameName = GetCurrentGame().GetGame().ToString();
            url += gameName.ToLower();
            url += ".html";

            OpenLink(url);
        }

        /// <summary>
        /// Prefers the recommend screen. When recommendScreen is set and messages is open, it opens
        /// that screen with the game slug as ReferrerName and the game title as ReferrerEmail,
        /// without sending yet. Otherwise it logs and opens a web form link that carries
        /// fromProgram, the game's enum name and userName as query values.
        /// </summary>
        public void ShareWithFriend(MessageWindowManager messages)
        {
            if (recommendScreen.IsSet())
            {
                if (messages != null)
                {
                    if (messages.IsOpen())
                    {
                        RecommendScreen.RecommendArgs args = new RecommendScreen.RecommendArgs();
                        args.ReferrerName = GetGameSlug();
                        args.ReferrerEmail = GetTexts().Title;
                        args.SendNow = false;
                        messages.OpenScreen(recommendScreen, args);
                        return;
                    }
                }
            }

            Log2.Error("Should be using Recommend screen.");

            String gameName = GetCurrentGame().GetGame().ToString();
            String url = "http://www.telrilia.example/";
            url += "cgi-bin/common/friend/ShowTellAFriend.cgi?";
            url += "from_prog=" + fromProgram + "&";
            url += "rec=" + gameName + "&";
            url += "user_name=" + userName;

            OpenLink(url);
        }

        /// <summary>
        /// Maps the current row's game to an UpdateManager program id. Games without a case, among
        /// them ChevereeDeluxe, None and the Reserved values, are reported as bad parameters and
        /// yield ProgramId.None with false, which makes DownloadGame stop.
        /// </summary>
        public bool TryGetGameCode(out UpdateManager.ProgramId programId)
        {
            switch (GetCurrentGame().GetGame())
            {
                case Game2.Reversi3D:
                    {
                        programId = UpdateManager.ProgramId.Reversi;

                        return true;
                    }

                case Game2.Asteroids3D:
                    {
                        programId = UpdateManager.ProgramId.Asteroids;

                        return true;
                    }

                case Game2.Balls:
                    {
                        programId = UpdateManager.ProgramId.Balls;

                        return true;
                    }

                case Game2.BallsSaga:
                    {
                        programId = UpdateManager.ProgramId.Reserved17;

                        return true;
                    }

                case Game2.BugDefender:
                    {
                        programId = UpdateManager.ProgramId.Bugs;

                        return true;
                    }

                case Game2.Cheveree:
                    {
                        programId = UpdateManager.ProgramId.Cheveree;

                        return true;
                    }

                case Game2.Cubes:
                    {
                        programId = UpdateManager.ProgramId.Cubes;

                        return true;
                    }

                case Game2.Cribbage:
                    {
                        programId = UpdateManager.ProgramId.Cribbage;

                        return true;
                    }

                case Game2.Hearts:
                    {
                        programId = UpdateManager.ProgramId.Hearts;

                        return true;
                    }

                case Game2.Micropul:
                    {
                        programId = UpdateManager.ProgramId.Micropul;

                        return true;
                    }

                case Game2.Solitaire3D:
                    {
                        programId = UpdateManager.ProgramId.Solitaire;

                        return true;
                    }

                case Game2.TableTennisPro:
                    {
                        programId = UpdateManager.ProgramId.TTPro;

                        return true;
                    }

                case Game2.VroomVroom:
                    {
                        programId = UpdateManager.ProgramId.Vroom;

                        return true;
                    }

                case Game2.EBookReader:
                    {
                        programId = UpdateManager.ProgramId.EBookReader;

                        return true;
                    }
            }

            Log2.ReportIncorrectParameters(null);

            programId = UpdateManager.ProgramId.None;

            return false;
        }

        /// <summary>
        /// Returns a store id for Balls, BugDefender, Cribbage, Hearts, Solitaire3D and VroomVroom.
        /// Any other game gives null, logged only when report is true.
        /// </summary>
        public String GetProductId(Game2 gameType, bool report)
        {
            switch (gameType)
            {
                case Game2.Balls:
                    {
                        return BallsProductId;
                    }

                case Game2.BugDefender:
                    {
                        return "<APP_STORE_ID_BUG_DEFENDER>";
                    }

                case Game2.Cribbage:
                    {
                        return CribbageProductId;
                    }

                case Game2.Hearts:
                    {
                        return HeartsProductId;
                    }

                case Game2.Solitaire3D:
                    {
                        return SolitaireProductId;
                    }

                case Game2.VroomVroom:
                    {
                        return VroomProductId;
                    }
            }

            if (report)
            {
                Log2.Error("No id for " + gameType.ToString() + ".");
            }

            return null;
        }

        /// <summary>
        /// Checks silently whether the current row's game has a store id.
        /// </summary>
        public bool HasProductId()
        {
            if (GetProductId(GetCurrentGameType(), false) != null)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// True for iPhone and iPad rows, judged only from the current row's platform.
        /// </summary>
        public bool IsLicensed()
        {
            if (IsIPhoneVersion())
            {
                return true;
            }

            if (IsIPadVersion())
                return true;

            return false;
        }

        public bool IsIPhoneVersion()
        {
            return GetCurrentGame().IsIPhone();
        }

        public bool IsIPadVersion()
        {
            return GetCurrentGame().IsIPad();
        }

        public bool IsAndroidVersion()
        {
            return GetCurrentGame().IsAndroid();
        }

        /// <summary>
        /// Reports whether the current row is a Generic row.
        /// </summary>
        public bool IsKindleVersion()
        {
            return GetCurrentGame().IsGenericPlatform();
        }

        public bool IsAllPlatforms()
        {
            return GetCurrentGame().IsAllPlatform();
        }

        /// <summary>
        /// Returns an archive link only for Windows rows. For the running game's own row, the tier
        /// must also be Tier0 or Tier2; rows of other games skip that test. BallsSaga,
        /// ChevereeDeluxe and any game without a case give null. Example: the Cribbage Windows row
        /// (Tier1) yields a link while another game is running, but null inside Cribbage itself.
        /// </summary>
        public String GetMacDownloadUrl()
        {
            if (!GetCurrentGame().IsWindows())
            {
                return null;
            }

            if (!GetCurrentGame().IsTierZeroOrTwo())
            {
                if (GetCurrentGame().IsGame(ownGame))
                {
                    return null;
                }
            }

            switch (GetCurrentGameType())
            {
                case Game2.Reversi3D:
                    {
                        return "http://www.telrilia.example/mac/downloads/3dReversiDeluxe.zip";
                    }

                case Game2.Asteroids3D:
                    {
                        return "http://www.telrilia.example/mac/downloads/3DAsteroids.zip";
                    }

                case Game2.Balls:
                    {
                        return "http://www.telrilia.example/mac/downloads/BallsTrial.zip";
                    }

                case Game2.BugDefender:
                    {
                        return "http://www.telrilia.example/mac/downloads/BugDefender.zip";
                    }

                case Game2.Cheveree:
                    {
                        return "http://www.telrilia.example/mac/downloads/Cheveree.zip";
                    }

                case Game2.Cubes:
                    {
                        return "http://www.telrilia.example/mac/downloads/Cubes.zip";
                    }

                case Game2.Cribbage:
                    {
                        return "http://www.telrilia.example/mac/downloads/Cribbage.zip";
                    }

                case Game2.Hearts:
                    {
                        return "http://www.telrilia.example/mac/downloads/Hearts.zip";
                    }

                case Game2.Micropul:
                    {
                        return "http://www.telrilia.example/mac/downloads/Micropul.zip";
                    }

                case Game2.Solitaire3D:
                    {
                        return "http://www.telrilia.example/mac/downloads/FreeSolitaire3D.zip";
                    }

                case Game2.TableTennisPro:
                    {
                        return "http://www.telrilia.example/mac/downloads/TableTennisProLite.zip";
                    }

                case Game2.VroomVroom:
                    {
                        return "http://www.telrilia.example/mac/downloads/VroomVroom.zip";
                    }

                case Game2.EBookReader:
                    {
                        return "http://www.telrilia.example/mac/downloads/eBookReader.zip";
                    }

                default:
                    {
                        return null;
                    }
            }
        }

        /// <summary>
        /// Text rows match on game alone.
        /// </summary>
        private bool MatchesCurrentTexts(GameTexts candidate)
        {
            return (candidate.Game == GetCurrentGameType() ? true : false);
        }

        /// <summary>
        /// Image rows match on game and, through MatchesPlatform, on platform.
        /// </summary>
        private bool MatchesCurrentImages(GameImages candidate)
        {
            return (GetCurrentGame().GetGame() == candidate.Game && GetCurrentGame().MatchesPlatform(candidate.Platform) ? true : false);
        }


        /// <summary>
        /// Games known to the carousel. Their names are lower-cased into slugs, page names and
        /// share links, so renaming a value changes those strings.
        /// </summary>
        public enum Game2
        {
            None,
            Asteroids3D,
            Reversi3D,
            Balls,
            BallsSaga,
            BugDefender,
            Cheveree,
            ChevereeDeluxe,
            Cubes,
            Cribbage,
            Hearts,
            Micropul,
            Reserved12,
            Reserved13,
            Solitaire3D,
            TableTennisPro,
            VroomVroom,
            EBookReader
        }

        /// <summary>
        /// Tier of a row. UpdateAvailability compares tiers so that only rows of the same tier hide
        /// each other, and the tier helpers group Tier1 with Tier3 and Tier0 with Tier2.
        /// </summary>
        public enum Tier
        {
            Tier0,
            Tier1,
            Tier2,
            Tier3
        }


        /// <summary>
        /// Platform of a row. Universal appears in image rows and matches any Mac, Windows, Web or
        /// Console row. AllPlatforms marks an ad that, once selected, clears the game's other rows
        /// of its tier.
        /// </summary>
        public enum Platform2
        {
            Unspecified,
            Mac,
            Windows,
            Web,
            Console,
            AllPlatforms,
            IPhone,
            IPad,
            Android,
            Kindle,
            Generic,
            Universal
        }


        /// <summary>
        /// Access level of a row; only Standard rows can be selected.
        /// </summary>
        public enum Access
        {
            Standard,
            StandardAlt,
            Premium,
            PremiumAlt,
            Trial,
            TrialAlt
        }


        /// <summary>
        /// Display texts for one game; SecondLine and ThirdLine default to null when omitted.
        /// </summary>
        public class GameTexts
        {
            public Game2 Game;
            public String UpperTitle;
            public String Title;
            public String Description;
            public String SecondLine;
            public String ThirdLine;

            public GameTexts(Game2 game, String upperTitle, String title, String description, String secondLine = null, String thirdLine = null)
            {
                Game = game;
                UpperTitle = upperTitle;
                Title = title;
                Description = description;
                SecondLine = secondLine;
                ThirdLine = thirdLine;
            }
        }

        /// <summary>
        /// File names and display flags for one game on one platform or platform group.
        /// </summary>
        public class GameImages
        {
            public Game2 Game;
            public Platform2 Platform;
            public String PrimaryImage;
            public String SecondaryImage;
            public bool ShowsNewBadge;
            public bool IsFeatured;
            public Single PrimaryScale;
            public Single SecondaryScale;

            /// <summary>
            /// The three sbyte flags count as set when greater than zero. smallSecondary draws the
            /// secondary image at 0.7 scale while the primary stays at 1.
            /// </summary>
            public GameImages(Game2 game, Platform2 platform, String primaryImage, String secondaryImage, sbyte newBadge, sbyte featured, sbyte smallSecondary)
            {
                Game = game;
                Platform = platform;
                PrimaryImage = primaryImage;
                SecondaryImage = secondaryImage;
                ShowsNewBadge = newBadge > 0;
                IsFeatured = featured > 0;

                if (smallSecondary > 0)
                {
                    PrimaryScale = 1f;
                    SecondaryScale = 0.7f;
                }
                else
                {
                    PrimaryScale = 1f;
                    SecondaryScale = 1f;
                }
            }
        }

        /// <summary>
        /// One row of the carousel table: fixed game, tier, platform and access, plus the selection
        /// flag and UsesRetina that the carousel changes.
        /// </summary>
        public class GameEntry
        {
            private Game2 gameType;
            private Platform2 platform;
            private bool selected;
            /// <summary>
            /// Set by LoadPictures to whether the row's primary image had alpha.
            /// </summary>
            public bool UsesRetina;
            private Tier tier;
            private Access access;

            public GameEntry(Game2 game, Tier entryTier, Platform2 entryPlatform, Access entryAccess)
            {
                gameType = game;
                tier = entryTier;
                platform = entryPlatform;
                access = entryAccess;
                UsesRetina = false;
                selected = false;
            }

            /// <summary>
            /// Does nothing unless access is Standard, so Trial, TrialAlt and Premium rows stay
            /// unselected whichever pass asks.
            /// </summary>
            public void Select()
            {
                if (access == Access.Standard)
                {
                    selected = true;
                }
            }

            public void Deselect()
            {
                selected = false;
            }

            public bool IsSelected()
            {
                return selected;
            }

            public bool IsGame(Game2 game)
            {
                return gameType == game;
            }

            public bool IsDesktopPlatform()
            {
                if (platform == Platform2.Mac)
                {
                    return true;
                }

                if (platform == Platform2.Windows)
                {
                    return true;
                }

                return false;
            }

            /// <summary>
            /// Mac, Windows, Web, Console and Kindle count here. UpdateAvailability uses this set
            /// to choose own rows on desktop and to limit the Mac, Windows and Web thinning.
            /// </summary>
            public bool IsSupportedPlatform()
            {
                if (platform == Platform2.Mac)
                {
                    return true;
                }

                if (platform == Platform2.Windows)
                {
                    return true;
                }

                if (platform == Platform2.Web)
                {
                    return true;
                }

                if (platform == Platform2.Console)
                {
                    return true;
                }

                if (platform == Platform2.Kindle)
                {
                    return true;
                }

                return false;
            }

            /// <summary>
            /// Maps a desktop host to the row platform it advertises: Windows desktop to Mac,
            /// Windows store to Kindle, Mac outside the Mac store to Windows, the Mac store to Web,
            /// and Linux to Console. Off desktop it returns false.
            /// </summary>
            public bool IsCurrentStorePlatform()
            {
                if (!PlatformDetector.IsDesktopOrUnset())
                {
                    return false;
                }

                if (PlatformDetector.IsWindowsDesktop() && platform == Platform2.Mac)
                {
                    return true;
                }

                if (PlatformDetector.IsWindowsStore() && platform == Platform2.Kindle)
                {
                    return true;
                }

                if (PlatformDetector.IsMac() && (!PlatformDetector.IsMacAppStore()) && platform == Platform2.Windows)
                {
                    return true;
                }

                if (PlatformDetector.IsMac() && (PlatformDetector.IsMacAppStore()) && platform == Platform2.Web)
                {
                    return true;
                }

                if (PlatformDetector.IsLinux() && platform == Platform2.Console)
                {
                    return true;
                }

                return false;
            }

            /// <summary>
            /// True for IPhone, IPad and Web rows.
            /// </summary>
            public bool IsPhoneOrTablet()
            {
                if (IsIPhone() || IsIPad() || IsWebPlatform())
                {
                    return true;
                }

                return false;
            }

            public bool IsMac()
            {
                return (platform == Platform2.Mac ? true : false);
            }

            public bool IsWindows()
            {
                return (platform == Platform2.Windows ? true : false);
            }

            public bool IsWebPlatform()
            {
                return (platform == Platform2.Web ? true : false);
            }

            public bool IsConsole()
            {
                return (platform == Platform2.Console ? true : false);
            }

            public bool IsIPhone()
            {
                return (platform == Platform2.IPhone ? true : false);
            }

            public bool IsIPad()
            {
                return (platform == Platform2.IPad ? true : false);
            }

            public bool IsAndroid()
            {
                return (platform == Platform2.Android ? true : false);
            }

            public bool IsKindle()
            {
                return (platform == Platform2.Kindle ? true : false);
            }

            public bool IsGenericPlatform()
            {
                return (platform == Platform2.Generic ? true : false);
            }

            public bool IsAllPlatform()
            {
                return (platform == Platform2.AllPlatforms ? true : false);
            }

            /// <summary>
            /// Tests whether the detected host could run this row, using the same pairing as the
            /// first pass of UpdateAvailability. Desktop hosts go through IsCurrentStorePlatform;
            /// iPhone, iPad and Android hosts match their own rows; Windows store matches Kindle
            /// rows and Xbox matches Generic rows.
            /// </summary>
            public bool IsAvailableOnThisDevice()
            {
                if (PlatformDetector.IsDesktopOrUnset())
                {
                    if (IsCurrentStorePlatform())
                    {
                        return true;
                    }
                }

                if (PlatformDetector.IsIPhone())
                {
                    if (IsIPhone())
                    {
                        return true;
                    }
                }

                if (PlatformDetector.IsIPad())
                {
                    if (IsIPad())
                    {
                        return true;
                    }
                }

                if (PlatformDetector.IsAndroid())
                {
                    if (IsAndroid())
                    {
                        return true;
                    }
                }

                if (PlatformDetector.IsWindowsStore())
                {
                    if (IsKindle())
                    {
                        return true;
                    }
                }

                if (PlatformDetector.IsXbox())
                {
                    if (IsGenericPlatform())
                    {
                        return true;
                    }
                }

                return false;
            }

            /// <summary>
            /// Matches an exact platform, or treats Universal as matching Mac, Windows, Web and
            /// Console rows. Universal never matches a mobile, Kindle or AllPlatforms row.
            /// </summary>
            public bool MatchesPlatform(Platform2 wanted)
            {
                if (wanted == platform)
                {
                    return true;
                }

                if (wanted == Platform2.Universal)
                {
                    if (IsDesktopPlatform() || IsWebPlatform() || IsConsole())
                    {
                        return true;
                    }
                }

                return false;
            }

            /// <summary>
            /// True only for Tier3.
            /// </summary>
            public bool IsTierOne()
            {
                if (tier == Tier.Tier3)
                {
                    return true;
                }

                return false;
            }

            /// <summary>
            /// True for Tier1 and Tier3. UpdateAvailability uses it to limit which own rows
            /// showOwnGame adds.
            /// </summary>
            public bool IsTierOneOrZero()
            {
                if (tier == Tier.Tier3)
                {
                    return true;
                }

                if (tier == Tier.Tier1)
                {
                    return true;
                }

                return false;
            }

            /// <summary>
            /// True for Tier0 and Tier2. GetMacDownloadUrl requires it for the running game's own
            /// row.
            /// </summary>
            public bool IsTierZeroOrTwo()
            {
                if (tier == Tier.Tier0)
                {
                    return true;
                }

                if (tier == Tier.Tier2)
                {
                    return true;
                }

                return false;
            }

            public Game2 GetGame()
            {
                return gameType;
            }

            public Tier GetTier()
            {
                return tier;
            }

            public Platform2 GetPlatform()
            {
                return platform;
            }

            /// <summary>
            /// Debug text: the selection as Y or N, followed by game, tier, platform and access.
            /// </summary>
            public override string ToString()
            {
                return (BoolExtensions.ToYN(selected) + ": " + gameType + ", " + tier + ", " + platform + ", " + access);
            }
        }
    }
}
