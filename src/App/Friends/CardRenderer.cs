/*
 * Sizes cards, registers path and texture-name callbacks on the shared CardsCore.Cards instance,
 * and on desktop drives deck generation and face loading; on phone and tablet it only builds
 * bundled content paths. LoadContent must run first: it stores the readiness callback, sets
 * initial sizes, clears stale generated files when the version changes and registers the resolver
 * callbacks. Deck-dependent methods read options through the DeckManager given to SetDecks and
 * return -1 or false with a logged error until it is set. LoadDeckAssets and GenerateDeck then
 * generate the deck and load the 52 faces, back, shadow and deck side.
 */
using System;
using System.Collections.Generic;
using CardsCore;
using Microsoft.Xna.Framework;
using Hud;

namespace App.Friends {
    /* [CLASS SUMMARY]
     * CardRenderer generates the decks and deals with a tiny bit of other stuff.
     *
     */
    public class CardRenderer {
        /// <summary>
        /// Stored in DeckGen/Version.dat by LoadContent. A different stored value, or a missing
        /// file that is read as 0, makes LoadContent delete the 2Cols and 4Cols generation folders
        /// and then write this value.
        /// </summary>
        public const int DeckGenVersion = 2;

        /// <summary>
        /// Divisor used only by GetScaleFactors for the depth factor.
        /// </summary>
        private static readonly float Attr_Portr_HalfWidthMm = 0.01309f;


        /// <summary>
        /// These initialisers run once when the type is initialised, so they capture
        /// PlatformDetector.AssetsFolder as it is at that moment.
        /// </summary>
        public static readonly string DeckSettingsPath = PlatformDetector.AssetsFolder + @"/Cards/Deck Settings";
        public static readonly string ElementsPath = PlatformDetector.AssetsFolder + @"/Cards/Elements";
        public static readonly string EmptyElementPath = PlatformDetector.AssetsFolder + @"/Cards/Elements/Element Empty";
        public static readonly string CardBacksPath = PlatformDetector.AssetsFolder + @"/Cards/Card Backs";
        public static readonly string LegacyPath = null;
        /// <summary>
        /// Stays null, so CardsPathOverride yields null for the deck-side path type.
        /// </summary>
        public static readonly string DeckSideXfilePath = null;
        public static readonly string LettersPath = PlatformDetector.AssetsFolder + @"/Cards/Letters";
        public static readonly string DeckPath = PlatformDetector.AssetsFolder + @"/Cards/Deck";
        public static readonly string CustomPath = PlatformDetector.AssetsFolder + @"/Cards/Custom";
        /// <summary>
        /// Returned by CardsXFile for the file type whose numeric value is 0.
        /// </summary>
        public static readonly string DeckSideXFile = PlatformDetector.AssetsFolder + @"/Cards/Deck/DeckSide.x";
        public static readonly string FallbackCardBackPath = PlatformDetector.AssetsFolder + @"/Cards/Card Backs/Back Blue.jpg";
        public static readonly string CardShadowPath = PlatformDetector.AssetsFolder + @"/Cards/Card Shadow/CardShadow.tga";
        public static readonly string CardOutlinePath = PlatformDetector.AssetsFolder + @"/Cards/Misc/CardOutline.png";
        /// <summary>
        /// Relative roots for bundled phone and tablet content. GetContentFolder appends a group
        /// folder, e.g. HD tablet with CardBacks gives Content/Cards/Tablet/HD/CardBacks/.
        /// </summary>
        public static readonly string PhoneContentRoot = @"Content/Cards/Phone/";
        public static readonly string TabletHdRoot = @"Content/Cards/Tablet/HD/";
        public static readonly string TabletLqRoot = @"Content/Cards/Tablet/LQ/";

        /// <summary>
        /// GetCardBackPath accepts indices 0..11 and numbers the files from 1, so index 11 gives
        /// Back12.png. Out-of-range indices are reset to 0.
        /// </summary>
        public static readonly int PhoneCardBackCount = (int) 12;
        public static readonly string PhoneCardBackPrefix = "Back";
        public static readonly string PhoneCardBackExtension = ".png";
        public static readonly string CardSpacesTgaFile = @"CardSpaces.tga";

        public static readonly int TabletCardBackCount = (int) 12;
        public static readonly string TabletCardBackPrefix = "Back";
        public static readonly string TabletCardBackExtension = ".png";
        /// <summary>
        /// Both suffixes are empty, so HD and LQ tablet back names differ only in their root
        /// folder.
        /// </summary>
        public static readonly string TabletHdSuffix = "";
        public static readonly string TabletLqSuffix = "";
        public static readonly string CardSpacesPngFile = @"CardSpaces.png";

        public static readonly string CardsRoot = PlatformDetector.AssetsFolder + @"/Cards/";
        public static readonly string DeckSideImage = CardsRoot + @"Side1.jpg";
        public static readonly string CardSelectedImage = PlatformDetector.AssetsFolder + @"/Cards/Misc/CardSelected.jpg";
        public static readonly string CardSelectedMobileFile = PlatformDetector.AssetsFolder + @"/Cards/CardSelected_Mobile.tga";

        /// <summary>
        /// Base card size. SetCardSize multiplies it by CardScale and the layout fitting factors,
        /// and GetScaleFactors derives the Cards scales from it.
        /// </summary>
        public static readonly float CardBaseWidth = 5.8f;
        public static readonly float CardBaseHeight = 8.12f;
        public static readonly float CardBaseDepth = 0.05f;



        /// <summary>
        /// Selects the group subfolder that GetContentFolder adds under the platform content root.
        /// </summary>
        public enum ContentFolder {
            CardBacks = 0,
            Decks = 1,
            Misc = 2
        };


        AppGame _program;
        SplashScreen2 _modules;
        /// <summary>
        /// Shared CardsCore instance that receives sizes, scales, resolver callbacks and every
        /// loading call.
        /// </summary>
        CardsCore.Cards CardsClass;
        /// <summary>
        /// Set by SetDecks, which the DeckManager constructor calls. Read through GetDeckManager
        /// and GetDeckOptions.
        /// </summary>
        DeckManager _modDecks;
        public delegate bool ContinueCheck();
        /// <summary>
        /// Stored by LoadContent. RunReadyCheck calls it to choose the argument passed to
        /// SetFourColumns.
        /// </summary>
        CardRenderer.ContinueCheck RenderForDepthCB;
        /// <summary>
        /// Taken from the constructor's adjust_scale. When true, LoadDeckAssets loads letters and
        /// CardsPathOverride returns LettersPath for letter pictures.
        /// </summary>
        bool DoWhiteCardOutline;


        /// <summary>
        /// Derived card sizes, recomputed by SetCardSize. They stay 0 until SetCardSize runs.
        /// </summary>
        public float CardWidth;
        public float CardHeight;
        public float CardDepth;
        /// <summary>
        /// Per-axis multiplier on the base size. It starts at (1,1,1) and only SetCardSize changes
        /// it.
        /// </summary>
        public Vector3 CardScale;
        public float HalfCardWidth;
        public float HalfCardHeight;


        /// <summary>
        /// Asserts that the three dependencies are non-null. The DeckManager arrives later through
        /// SetDecks, and sizes stay zero until LoadContent or SetCardSize runs.
        /// </summary>
        public CardRenderer(AppGame p, SplashScreen2 m, CardsCore.Cards c, bool adjust_scale) {
            _program = p;
            Log2.Assert((object) _program != null, "No program");
            _modules = m;
            Log2.Assert(_modules != null, "No modules");
            CardsClass = c;
            Log2.Assert(CardsClass != null, "No Cards");
            RenderForDepthCB = null;
            DoWhiteCardOutline = adjust_scale;
            CardWidth = 0;
            CardHeight = 0;
            CardDepth = 0;
            CardScale = new Vector3(1, 1, 1);
            HalfCardWidth = 0;
            HalfCardHeight = 0;
        }
        public void SetDecks(DeckManager decks) {
            _modDecks = decks;
        }
        private DeckManager GetDeckManager() {
            if (_modDecks == null) {
                Log2.Error("No decks.");
                return null;
            }
            return _modDecks;
        }
        /// <summary>
        /// Central null gate for deck-dependent methods: each caller returns -1 or false when this
        /// yields null.
        /// </summary>
        private DeckManager.DecksOptions GetDeckOptions() {
            if (_modDecks == null) {
                Log2.Error("No decks");
                return null;
            }
            if (_modDecks.Options == null) {
                Log2.Error("No decks options");
                return null;
            }
            return _modDecks.Options;
        }


        /// <summary>
        /// Must run before generation. Calling SetCardSize with zeros keeps the current scale
        /// (initially 1) and applies only the layout fitting factors.
        /// </summary>
        public void LoadContent(CardRenderer.ContinueCheck draw_back_cb = null, AppGame.Layout lospot = AppGame.Layout.Unset) {
            this.RenderForDepthCB = draw_back_cb;

            this.SetCardSize(0, 0, lospot);

            // On desktop, generated deck images live in an app-data DeckGen folder, and its
            // version stamp decides whether stale output is removed.
            if (PlatformDetector.IsDesktopOrUnset()) {
                string dirname = _program.GetAppDataSubFolder("DeckGen", true);
                string ver_file = dirname + "/" + "Version.dat";
                int ver = 0;
                // A missing version file leaves ver at 0, which differs from DeckGenVersion and
                // triggers the cleanup.
                if (DataFile.FileExists(ver_file, false))
                    DataFile.ReadStructFromFile<int>(ver_file, ref ver);
                if (ver != DeckGenVersion) {
                    this.DeckGenRemoveOldFiles(dirname);
                    DataFile.WriteStructToFile<int>(ver_file, DeckGenVersion);
                }

                CardsClass.LoadDeckPaths(DeckSettingsPath, ElementsPath, null, dirname);
            }

            // Registered on every platform, so Cards calls back into CardsPathOverride, CardsXFile
            // and GetTexturePath to resolve file locations.
            CardsClass.SetPathResolver(new Cards.PathResolver(CardsPathOverride));
            CardsClass.SetXFileResolver(new Cards.PaddingInfo(CardsXFile));
            CardsClass.SetTextureNameResolver(new Cards.TextureNameResolver(GetTexturePath));
            CardsClass.UseTgaTextures();
        }
        /// <summary>
        /// Deletes the generation output of an older DeckGenVersion: for i = 0 and 1, num = i*2+2
        /// gives the folders 2Cols and 4Cols.
        /// </summary>
        private void DeckGenRemoveOldFiles(string root_dir) {
            Log2.DebugMessage("Removing old DeckGen files...");

            for (int i = 0; i < 2; i++) {
                int num = i * 2 + 2;

                string path = root_dir + "/" + num.ToString() + "Cols";
                if (DataFile.DirectoryExists(path, false)) {
                    #region [Delete the subdirs and their tga's]
                    string out_dette;
                    // out_dette is overwritten by each listing call, so the message logged after
                    // the folder is removed is the one from the last listing.
                    List<string> dirs = DirectoryLister.ListSubdirectories(path, out out_dette);
                    if (dirs != null) {
                        foreach (string dir in dirs) {
                            Log2.DebugMessage("Deleting old folder: " + dir);

                            string path2 = path + "/" + dir;

                            #region [Delete the tga's]
                            // Only entries with the tga extension are listed and deleted, before
                            // the subfolder itself is deleted.
                            List<string> l2 = DirectoryLister.ListEntries(path2, new string[] { "tga" }, out out_dette);
                            if (l2 != null) {
                                foreach (string f in l2) {
                                    DataFile.DeleteFile(path2 + "/" + f, true);
                                }
                            }
                            #endregion

                            DataFile.DeleteDirectory(path2);
                        }
                    }
                    DataFile.DeleteDirectory(path);
                    if (StringExtensions.IsNotNullOrEmpty(out_dette))
                        Log2.Error(out_dette);
                    #endregion
                }
            }

            Log2.DebugMessage("Removed old DeckGen files.");
        }


        /// <summary>
        /// A w or h that is zero or negative keeps the current scale on that axis; if either is
        /// set, the depth scale becomes their mean. Example: w = 2, h = 0 from (1,1,1) gives scale
        /// (2,1,1.5), width 11.6*fx, height 8.12*fy and depth 0.075.
        /// </summary>
        public void SetCardSize(float w, float h, AppGame.Layout lospot = AppGame.Layout.Unset) {
            if (w > 0 || h > 0) {
                if (w > 0)
                    CardScale.X = w;
                if (h > 0)
                    CardScale.Y = h;
                CardScale.Z = (CardScale.X + CardScale.Y) / 2;
            }

            CardWidth = CardBaseWidth * CardScale.X;
            CardHeight = CardBaseHeight * CardScale.Y;
            CardDepth = CardBaseDepth * CardScale.Z;

            // The layout fitting factors stretch only width and height; depth is not fitted.
            float fitting_x, fitting_y;
            _modules.GetScaleFactors(out fitting_x, out fitting_y, lospot);
            CardWidth *= fitting_x;
            CardHeight *= fitting_y;

            HalfCardWidth = CardWidth * 0.5f;
            HalfCardHeight = CardHeight * 0.5f;

            // Cards receives the fitted sizes together with the effective scales, so both must be
            // recomputed whenever the scale or the layout changes.
            CardsClass.SetCardSize(CardWidth, CardHeight, CardDepth, CardScale.X * fitting_x, CardScale.Y * fitting_y, CardScale.Z);
        }



        /// <summary>
        /// Desktop only. Returns -1 on error or failed generation. When ApplyDisplayMode fails it
        /// returns 1 if test_it is set and 0 otherwise. When Cards.GenerateDeck yields 0 and
        /// columns were settled, it loads all faces (skipped when test_it is set) and returns 0;
        /// otherwise it returns the Cards result.
        /// </summary>
        public sbyte GenerateDeck(bool test_it, sbyte controlled_desk_res_generation, bool reposition = true) {
            if (PlatformDetector.IsPhoneOrTablet()) {
                Log2.Error("Should not be called.");
                return (sbyte) -1;
            }
            if ((object) _program == null) {
                Log2.Error("No program.");
                return (sbyte) -1;
            }

            if (this.GetDeckOptions() == null)
                return (sbyte) -1;

            this.CardsClass.LoadStandardDecks();

            // Passing false selects the overlay variant, so ApplyCardBack sets element 9 to the
            // Back Overlay image.
            this._modDecks.ApplyCardBack(false);

            if (_modules == null || _modules.Settings == null) {
                Log2.Error("No resoultion.");
                return (sbyte) -1;
            }
            // Texture quality comes from the resolution settings. A failed apply returns here,
            // before any column setting or generation.
            if (!this.CardsClass.ApplyDisplayMode(_modules.Settings.Resolution.CardTexQuality, controlled_desk_res_generation)) {
                if (test_it)
                    return (sbyte) 1;
                else
                    return (sbyte) 0;
            }

            // With reposition false the layout counts as done, so a zero generation result still
            // leads to face loading.
            bool did_reposition = false;
            if (reposition) {
                // A positive controlled value forces SetFourColumns(false). Otherwise the
                // readiness callback decides, and with no callback RunReadyCheck gives false.
                if (controlled_desk_res_generation > (sbyte) 0)
                    did_reposition = this.CardsClass.SetFourColumns(false);
                else
                    did_reposition = this.CardsClass.SetFourColumns(this.RunReadyCheck());
            } else
                did_reposition = true;

            string card_space_name = this.GetDeckOptions().CurDeckNameDesktop;
            sbyte force_generation = this.CardsClass.GenerateDeck(
                card_space_name,
                controlled_desk_res_generation,
                test_it);

            if (force_generation < (sbyte) 0) {
                // Retries with the default deck only when the name is empty, unknown or a deck for
                // which IsUserDeck() is true.
                if (StringExtensions.IsNullOrEmpty(card_space_name) || this.CardsClass.FindDeck(card_space_name) == null || this.CardsClass.FindDeck(card_space_name).IsUserDeck()) {
                    // The stored deck name is rewritten before the retry, so the fallback stays in
                    // the options even if this second attempt also fails.
                    Log2.Error("Generating deck failed, trying deck 'Belgian 1'.");
                    this.GetDeckOptions().CurDeckNameDesktop = "Belgian 1";
                    force_generation = this.CardsClass.GenerateDeck(this.GetDeckOptions().CurDeckNameDesktop, controlled_desk_res_generation, test_it);
                }
            }

            if (force_generation < (sbyte) 0) {
                Log2.Error("Could not generate deck.");
                return (sbyte) -1;
            }

            // Faces are loaded only for a zero result with columns settled. Positive results, and
            // zero without repositioning, go back to the caller unchanged.
            if (force_generation == (sbyte) 0 && did_reposition) {
                if (test_it)
                    return (sbyte) 0;

                if (!this.LoadCardFaces2(-1)) {
                    Log2.Error("LoadCardFaces() failed");
                    return (sbyte) -1;
                }
                return (sbyte) 0;
            }
            return force_generation;
        }
        /// <summary>
        /// Returns false when LoadContent was given no callback.
        /// </summary>
        public bool RunReadyCheck() {
            if (this.RenderForDepthCB == null)
                return false;
            return this.RenderForDepthCB();
        }
        /// <summary>
        /// Makes the same display-mode call as GenerateDeck but generates nothing. Returns false
        /// when settings are missing or the apply fails.
        /// </summary>
        public bool LoadCardTextures(sbyte controlled_desk_res_generation) {
            if (_modules == null || _modules.Settings == null) {
                Log2.Error("No resolution.");
                return false;
            }
            return this.CardsClass.ApplyDisplayMode(_modules.Settings.Resolution.CardTexQuality, controlled_desk_res_generation);
        }
        /// <summary>
        /// Desktop load order is size, scales, shape, optional letters, generation, faces and
        /// outline; then, on every platform, back, shadow and deck side. Only a missing program,
        /// missing options or a face failure return false; back and deck-side failures are only
        /// logged.
        /// </summary>
        public bool LoadDeckAssets(DeckManager decks) {
            if ((object) _program == null) {
                Log2.Error("No _program.");
                return false;
            }

            // Zeros keep the current scale. Cards then gets the base-derived factors from
            // GetScaleFactors, with 1 as the fourth value.
            this.SetCardSize(0.0f, 0.0f, AppGame.Layout.Unset);
            float scale_x, scale_y, scale_z;
            this.GetScaleFactors(out scale_x, out scale_y, out scale_z);
            this.CardsClass.SetScales(scale_x, scale_y, scale_z, 1.0f);


            if (this.GetDeckOptions() == null)
                return false;
            // The shape chosen in the options becomes the shape that LoadCardFaces2 passes to
            // LoadCard.
            this.GetDeckOptions().CardShapeToUseDesktop = this.GetDeckOptions().CurrentCardShape;

            if (PlatformDetector.IsDesktopOrUnset()) {
                if (DoWhiteCardOutline) {
                    this.CardsClass.LoadLetters();
                }

                // With test_it true, GenerateDeck never loads faces itself, so the faces are
                // loaded once below.
                this.GenerateDeck(true, (sbyte) 0, true);
                if (!this.LoadCardFaces2(-1)) {
                    Log2.Error("LoadCardFaces() failed");
                    return false;
                }
                this.CardsClass.LoadOutline();
            }

            // CardsLoaded loads the card back and CheckCardLayout loads the shadow.
            if (!this.CardsLoaded()) {
                Log2.Error("LoadCardBack() failed");
            }

            this.CheckCardLayout();

            // The deck side is slightly smaller than the card. On desktop, 0.98 on both axes gives
            // 0.02842 by 0.039788; tablets use 0.985 and 0.975.
            float deck_sx, deck_sz;
            if (PlatformDetector.IsTabletActive()) {
                deck_sx = scale_x * 0.985f;
                deck_sz = scale_y * 0.975f;
            } else {
                deck_sx = scale_x * 0.98f;
                deck_sz = scale_y * 0.98f;
            }

            if (!this.CardsClass.LoadDeckSide(deck_sx, deck_sz, 0.01f))
                Log2.Error("CardsLoadDeckSide() failed");

            return true;
        }
        /// <summary>
        /// An index below 0 loads every face. Otherwise only the card whose counter equals index is
        /// loaded, counted as suit*14 + rank-1 over ranks 1..14; index 15 is suit 1, rank 2. Rank
        /// 14 is counted but never loaded, so index 13, or any index of 56 or more, loads nothing
        /// and returns true.
        /// </summary>
        public bool LoadCardFaces2(int index) {
            if (PlatformDetector.IsPhoneOrTablet()) {
                Log2.Error("Should not be called.");
                return false;
            }
            if (this.GetDeckOptions() == null)
                return false;

            int ctr = 0;
            for (int suit = 0; suit < 4; suit++) {
                for (int rank = 1; rank < 15; rank++) {
                    if (index < 0 || ctr == index) {
                        if (rank != 14) {
                            // Stops at the first face that fails to load, so later faces stay
                            // unloaded.
                            if (!this.LoadCard(this.GetDeckOptions().CardShapeToUseDesktop, (Cards.Suit) suit, (Cards.Rank) rank))
                                return false;
                        }
                    }
                    ctr++;
                }
            }

            return true;
        }


        /// <summary>
        /// Unknown groups report an internal error and return only the root. When no tablet layout
        /// is active, including on desktop, the phone root is used.
        /// </summary>
        public static string GetContentFolder(CardRenderer.ContentFolder back_group) {
            string dir;
            switch (back_group) {
                case CardRenderer.ContentFolder.CardBacks: dir = "CardBacks/"; break;
                case CardRenderer.ContentFolder.Decks: dir = "Decks/"; break;
                case CardRenderer.ContentFolder.Misc: dir = "Misc/"; break;
                default: dir = ""; Log2.ReportInternalError(null); break;
            }

            if (PlatformDetector.IsTabletHDActive())
                return CardRenderer.TabletHdRoot + dir;
            else if (PlatformDetector.IsTabletLQActive())
                return CardRenderer.TabletLqRoot + dir;
            else
                return CardRenderer.PhoneContentRoot + dir;
        }
        /// <summary>
        /// Mobile only; on desktop it reports an internal error and returns null. index is passed
        /// by reference because an out-of-range value is reset to 0 for the caller as well.
        /// Example: phone index 0 gives Content/Cards/Phone/CardBacks/Back1.png.
        /// </summary>
        public static string GetCardBackPath(ref short index) {
            if (!PlatformDetector.IsPhoneOrTablet()) {
                Log2.ReportInternalError(null);
                return null;
            }

            if (PlatformDetector.IsTabletActive()) {
                if (index < 0 || index >= TabletCardBackCount) {
                    Log2.Error("Bad card back number (tablet): " + index.ToString());
                    index = (short) 0;
                }

                string backResPart;
                if (PlatformDetector.IsTabletHDActive())
                    backResPart = TabletHdSuffix;
                else
                    backResPart = TabletLqSuffix;

                return
                    CardRenderer.GetContentFolder(CardRenderer.ContentFolder.CardBacks) +
                    TabletCardBackPrefix +
                    (index + 1).ToString() +
                    backResPart +
                    TabletCardBackExtension;
            }

            if (index < 0 || index >= PhoneCardBackCount) {
                Log2.Error("Bad card back number (phone): " + index.ToString());
                index = (short) 0;
            }

            return
                CardRenderer.GetContentFolder(CardRenderer.ContentFolder.CardBacks) +
                PhoneCardBackPrefix +
                (index + 1).ToString() +
                PhoneCardBackExtension;
        }
        /// <summary>
        /// Path callback registered with Cards in LoadContent. Path types not listed here get null,
        /// and so do letter pictures when DoWhiteCardOutline is false.
        /// </summary>
        string CardsPathOverride(CardsCore.Cards.PathType ptype) {
            switch (ptype) {
                case CardsCore.Cards.PathType.DeckSideXfile:
                    return DeckSideXfilePath;
                case CardsCore.Cards.PathType.LettersPics:
                    if (DoWhiteCardOutline) {
                        return LettersPath;
                    }
                    return null;
                case CardsCore.Cards.PathType.CardSpacePic:
                    return DeckPath;
            }
            return null;
        }
        /// <summary>
        /// Extra-file callback: only the type with numeric value 0 maps to the deck-side file.
        /// </summary>
        string CardsXFile(CardsCore.Cards.XFileType xtype) {
            if ((int) xtype == 0)
                return DeckSideXFile;
            return null;
        }
        /// <summary>
        /// Texture-name callback used by Cards and by DeckManager.ApplyDeckChange. On desktop, back
        /// and side textures come from the current deck folder as ba.tga and ds.tga, and the result
        /// is null when the folder is empty or the file is missing.
        /// </summary>
        public string GetTexturePath(AppGame p, CardsCore.Cards c, CardsCore.Cards.TextureFilenameType fname, bool is_CardSpaceAttached) {
            switch (fname) {
                case Cards.TextureFilenameType.CardBack: {
                    // On mobile this only logs, then runs the same deck-folder lookup.
                    if (PlatformDetector.IsPhoneOrTablet())
                        Log2.Error("Mobile code not present.");

                    string path = this.CardsClass.GetDeckFolder();
                    if (StringExtensions.IsNotNullOrEmpty(path)) {
                        path = path + "/" + "ba.tga";
                        if (DataFile.FileExists(path, false))
                            return path;
                    }
                    return(null);
                }

                // On mobile the fallback is back number 1 for the active layout; desktop uses Back
                // Blue.jpg.
                case Cards.TextureFilenameType.FallbackCardBack: {
                    if (PlatformDetector.IsPhoneOrTablet()) {
                        if (PlatformDetector.IsTabletHDActive())
                            return CardRenderer.GetContentFolder(ContentFolder.CardBacks) + TabletCardBackPrefix + @"1" + TabletHdSuffix + TabletCardBackExtension;
                        if (PlatformDetector.IsTabletLQActive())
                            return CardRenderer.GetContentFolder(ContentFolder.CardBacks) + TabletCardBackPrefix + @"1" + TabletLqSuffix + TabletCardBackExtension;
                        return CardRenderer.GetContentFolder(ContentFolder.CardBacks) + PhoneCardBackPrefix + @"1" + PhoneCardBackExtension;
                    } else {
                        return FallbackCardBackPath;
                    }
                }

                case Cards.TextureFilenameType.CardShadow:
                    return CardShadowPath;

                case Cards.TextureFilenameType.CardOutline:
                    return CardOutlinePath;

                case Cards.TextureFilenameType.DeckSide: {
                    if (PlatformDetector.IsPhoneOrTablet())
                        return DeckSideImage;
                    else {
                        string path = this.CardsClass.GetDeckFolder();
                        if (StringExtensions.IsNotNullOrEmpty(path)) {
                            path = path + "/" + "ds.tga";
                            if (DataFile.FileExists(path, false))
                                return path;
                        }
                        return null;
                    }
                }
                // Tablets use the PNG and phones the TGA under Misc; desktop gets null.
                case Cards.TextureFilenameType.CardSpaces: {
                    if (PlatformDetector.IsPhoneOrTablet()) {
                        if (PlatformDetector.IsTabletActive())
                            return CardRenderer.GetContentFolder(ContentFolder.Misc) + CardSpacesPngFile;
                        return CardRenderer.GetContentFolder(ContentFolder.Misc) + CardSpacesTgaFile;
                    } else {
                        return null;
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// Derived only from the base sizes, not from CardScale: 5.8*0.005 = 0.029, 8.12*0.005 =
        /// 0.0406, and 0.05*0.01/0.01309 is about 0.0382.
        /// </summary>
        public void GetScaleFactors(out float card_x, out float card_y, out float card_z) {
            card_x = CardBaseWidth * 0.005f;
            card_y = CardBaseHeight * 0.005f;
            card_z = CardBaseDepth * 0.01f / Attr_Portr_HalfWidthMm;
        }
        public void GetBaseSizes(out float card_x, out float card_y, out float card_z) {
            card_x = CardBaseWidth;
            card_y = CardBaseHeight;
            card_z = CardBaseDepth;
        }
        /// <summary>
        /// Returns whether Cards loaded the card back texture.
        /// </summary>
        public bool CardsLoaded() {
            return this.CardsClass.LoadCardBack();
        }
        /// <summary>
        /// Returns whether Cards loaded the card shadow.
        /// </summary>
        public bool CheckCardLayout() {
            return this.CardsClass.LoadCardShadow();
        }
        /// <summary>
        /// Desktop only. The first argument is stored as CardShapeToUseDesktop before the face
        /// loads; LoadCardFaces2 passes that same field, so the value does not change there. Scales
        /// are reset to the base factors on every call.
        /// </summary>
        public bool LoadCard(sbyte controlled_desk_res_generation, Cards.Suit suit, Cards.Rank rank) {
            if (PlatformDetector.IsPhoneOrTablet()) {
                Log2.Error("Should not be called.");
                return false;
            }
            if (this.GetDeckOptions() == null)
                return false;

            float unused_sx, unused_sz, unused_thick;
            this.GetScaleFactors(out unused_sx, out unused_sz, out unused_thick);
            this.CardsClass.SetScales(unused_sx, unused_sz, unused_thick, 1.0f);

            this.GetDeckOptions().CardShapeToUseDesktop = controlled_desk_res_generation;
            // The rank goes through MapAceToLow, so an AceHigh request loads the AceLow face.
            if (!this.CardsClass.LoadFaceTexture(suit, MapAceToLow(rank)))
                return false;
            return true;
        }
        public void ReleaseCards() {
            if (this.CardsClass != null)
                this.CardsClass.ReleaseAll();
        }
        /// <summary>
        /// Every other rank passes through unchanged.
        /// </summary>
        public static Cards.Rank MapAceToLow(Cards.Rank rank) {
            if (rank == Cards.Rank.AceHigh)
                return Cards.Rank.AceLow;
            return rank;
        }
    }
}
