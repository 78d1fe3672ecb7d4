/*
 * Keeps the desktop deck and card-back selection in a DecksOptions object and applies it to the
 * shared Cards instance. Deck names resolve to indices in Cards.Decks with a fallback to Belgian
 * 1, user decks are created from the empty template or deleted from disk, and back choices become
 * element paths. The constructor builds the options and registers itself with the CardRenderer,
 * which then reads Options during generation. After a selection change, ApplyDeckChange skips
 * repeated loads, can show a busy message, then makes the renderer regenerate and reload faces,
 * back, shadow and deck side.
 */
using System.Reflection;
using CardsCore;
using App;
using Hud;
using Core;

namespace App.Friends {
    /* [CLASS SUMMARY]
     * DeckManager handles decks-related stuff.
     *
     */
    public class DeckManager {

        public const int ExtraSlotCount = 32;
        /// <summary>
        /// Back indices 22..31 select the ten user back files. Built-in backs occupy 0..21, or 0..2
        /// when Cards has a complete handler.
        /// </summary>
        public const int UserBackStartIndex = 22;
        public const int PhoneCardShape = 3;
        public const int UserBackCount = 10;
        /// <summary>
        /// Fallback name used by Init, ResolveDeckIndex and ValidateUserDeck;
        /// CardRenderer.GenerateDeck writes the same literal.
        /// </summary>
        public const string DefaultDeckName = "Belgian 1";

        /// <summary>
        /// Settings read and written by DeckManager and CardRenderer. The Desktop fields hold the
        /// current selection and the LastLoaded fields hold the last state ApplyDeckChange acted
        /// on.
        /// </summary>
        [ObfuscationAttribute(ApplyToMembers = false)]
        public class DecksOptions {
            Cards Bts;									// filled and used by this class.


            [ObfuscationAttribute]
            public string CurDeckNameDesktop;
            [ObfuscationAttribute]
            public short CurBackDesktop;
            /// <summary>
            /// Ten file paths for user backs 22..31, indexed by back number minus
            /// UserBackStartIndex.
            /// </summary>
            [ObfuscationAttribute]
            public string[] UserCardBacksDesktop;


            /// <summary>
            /// ApplyDeckChange compares these with the current name and texture quality to skip a
            /// reload.
            /// </summary>
            [ObfuscationAttribute]
            public string LastLoadedDeckNameDesktop;
            [ObfuscationAttribute]
            public sbyte LastLoadedTexQualityDesktop;

            /// <summary>
            /// Shape handed to LoadCard for every face; LoadDeckAssets copies CurrentCardShape into
            /// it.
            /// </summary>
            [ObfuscationAttribute]
            public sbyte CardShapeToUseDesktop;
            [ObfuscationAttribute]
            public sbyte CurrentCardShape;
            [ObfuscationAttribute]
            public sbyte DeckGenControlCurrentEditSet;
            [ObfuscationAttribute]
            public bool LockFourCols;
            [ObfuscationAttribute]
            public sbyte DeckControlMenuCurrentSet;

            [ObfuscationAttribute]
            public string DeckControImageSearchPath;

            [ObfuscationAttribute]
            public string PublishName;
            [ObfuscationAttribute]
            public string PublishCountryCode;


            [ObfuscationAttribute]
            public sbyte PrintCardsImagesSize;
            [ObfuscationAttribute]
            public sbyte PrintCardsCardsShape;
            [ObfuscationAttribute]
            public bool PrintCardsBlurCards;

            /// <summary>
            /// Copied into a new array by SetExtraLocations and passed to Cards.SetCustomDecks.
            /// </summary>
            [ObfuscationAttribute]
            public string[] ExtraUserDeckLocations;



            /// <summary>
            /// No Cards link and no push, so SetExtraLocations only sets the array to null.
            /// </summary>
            public DecksOptions() {
                this.Init(null, false);
            }
            public DecksOptions(Cards cards, bool load_from_file) {
                this.Init(cards, load_from_file);
            }

            /// <summary>
            /// Defaults are empty user back slots, deck Belgian 1, back 0 and both shapes 3. The
            /// LastLoaded values stay null and -1 until ApplyDeckChange records a load.
            /// </summary>
            void Init(Cards cards, bool load_from_file) {
                this.Bts = cards;

                this.UserCardBacksDesktop = new string[DeckManager.UserBackCount];

                this.CurDeckNameDesktop = DeckManager.DefaultDeckName;
                this.CurBackDesktop = 0;

                this.LastLoadedDeckNameDesktop = null;
                this.LastLoadedTexQualityDesktop = -1;

                this.CurrentCardShape = 3;
                this.CardShapeToUseDesktop = 3;

                // With load_from_file set and a Cards link, this pushes a null location list to
                // Cards.
                this.SetExtraLocations(null, load_from_file);
            }

            /// <summary>
            /// A null source leaves every field at its default, including a null
            /// UserCardBacksDesktop.
            /// </summary>
            public DecksOptions(in DecksOptions o, bool exec_cards_funcs) {
                if (o == null)
                    return;
                this.CopyFrom(in o, exec_cards_funcs);
            }
            /// <summary>
            /// After the member copy, back names are copied entry by entry, so both arrays must
            /// hold at least UserBackCount entries. The extra locations then go through
            /// SetExtraLocations, which gives this object its own array and can push it to Cards.
            /// </summary>
            public void CopyFrom(in DecksOptions o, bool exec_cards_funcs) {
                ObjectCopier.CopyMembersFrom(this, o);
                for (int i = 0; i < DeckManager.UserBackCount; i++)
                    this.UserCardBacksDesktop[i] = o.UserCardBacksDesktop[i];
                this.SetExtraLocations(o.ExtraUserDeckLocations, exec_cards_funcs);
            }

            /// <summary>
            /// A null list clears the locations. When exec_cards_funcs is set but no Cards is
            /// linked, only an error is logged.
            /// </summary>
            public void SetExtraLocations(string[] extra_user_deck_locations, bool exec_cards_funcs) {
                if (extra_user_deck_locations != null) {
                    this.ExtraUserDeckLocations = new string[extra_user_deck_locations.Length];
                    for (int i = 0; i < extra_user_deck_locations.Length; i++)
                        this.ExtraUserDeckLocations[i] = extra_user_deck_locations[i];
                } else
                    this.ExtraUserDeckLocations = null;

                if (this.Bts != null && exec_cards_funcs)
                    this.Bts.SetCustomDecks(this.ExtraUserDeckLocations);
                else {
                    if (exec_cards_funcs)
                        Log2.Error("No cards class set to update.");
                }
            }
        }


        Cards CardsClass;
        public DeckManager.DecksOptions        Options;
        public delegate bool ReadinessCheck();
        DeckManager.ReadinessCheck UserPrefsLoadCB;
        AppGame _program;
        SplashScreen2 _modules;

        CardRenderer _modDecksGen;


        /// <summary>
        /// A failed settings load is only logged, and callers continue.
        /// </summary>
        public void EnsureSettingsLoaded() {
            if (!this.CardsClass.LoadRenderSettings(this.Options.CurDeckNameDesktop))
                Log2.Error("Could not load settings for deck " + this.Options.CurDeckNameDesktop);
        }
        public bool HasDeckSettings() {
            return this.CardsClass.ProcessDeckFile(this.Options.CurDeckNameDesktop);
        }
        /// <summary>
        /// Returns 1 on success, 0 when path derivation or a copy fails, -1 if the derived folder
        /// already exists, -2 if it can't be created, -3 for an empty name and -4 for a missing
        /// folder. When src_path is set, new_name is replaced by the folder path Cards derives from
        /// it.
        /// </summary>
        public sbyte InstallDeck(string src_path, string new_name) {
            if (src_path != null) {
                new_name = this.CardsClass.GetSubFolderPath(src_path, true, true);
                if (new_name == null)
                    return(0);
                if (DataFile.DirectoryExists(new_name, false))
                    return(-1);
                if (!DataFile.CreateDirectory(new_name, true))
                    return(-2);
            } else {
                if (StringExtensions.IsNullOrEmpty(new_name))
                    return(-3);
                if (!DataFile.DirectoryExists(new_name, false))
                    return(-4);
            }

            // Template files copied from the empty element folder: index 0 is Settings.dat and the
            // rest are jpg, e.g. Ranks.jpg. A failed copy returns 0 and leaves earlier copies in
            // place.
            string[] vars = new string[] {"Settings", "Base", "Suits", "Ranks", "Aces", "Kings", "Queens", "Jacks"};
            for (int i = 0; i < 8; i++) {
                string ext = "jpg";
                if (i == 0)
                    ext = "dat";
                string old = CardRenderer.EmptyElementPath + "/" + vars[i] + "." + ext;
                string neww = new_name + "/" + vars[i] + "." + ext;
                if (!DataFile.CopyFile(old, neww, true))
                    return(0);
            }
            return(1);
        }
        public void ResetCards() {
            this.CardsClass.LoadStandardDecks();
        }
        /// <summary>
        /// A settings failure does not stop the image write; the result reflects only TryLoadDeck.
        /// </summary>
        public bool LoadDeckWithSettings(sbyte change_what) {
            this.EnsureSettingsLoaded();
            if (!this.TryLoadDeck(change_what))
                return false;
            return true;
        }
        public bool TryLoadDeck(sbyte change_what) {
            return this.CardsClass.WriteElementImages(this.Options.CurDeckNameDesktop, change_what);
        }
        /// <summary>
        /// Resolves the active index first, which may reset the stored name to the default.
        /// </summary>
        public string GetDeckPath() {
            return this.CardsClass.GetDeckName(this.GetActiveDeckIndex(), null, false);
        }
        /// <summary>
        /// Deletes the active deck's folder when it is a user deck, and sets res_zip_file to that
        /// folder path. Returns false when there is no deck, it is not a user deck, the folder
        /// can't be opened or listed, or any delete fails.
        /// </summary>
        public bool ValidateUserDeck(out string res_zip_file) {
            res_zip_file = null;

            this.ResetCards();

            Cards.DeckEntry d = this.CardsClass.GetDeck(this.GetActiveDeckIndex());
            if (d == null)
                return false;
            // Only decks for which IsUserDeck() is true pass on to the delete; all others stop
            // here.
            if (!d.IsUserDeck()) {
                Log2.Error("Deck is not a user deck.");
                return false;
            }
            res_zip_file = d.GetDeckPath();

            #region [Delete the contents of this dir, then the dir itself]
            DirectoryLister z = new DirectoryLister();
            if (!z.OpenDir2(res_zip_file, null, true))
                return false;
            if (!z.PrepareToGetFilenames()) {
                z.CloseDir();
                return false;
            }
            // A failed file delete is recorded, but the loop keeps going so as many files as
            // possible are removed.
            bool was_ok = true;
            string s = null;
            // Iteration ends when GetNextFilename yields null or empty.
            do {
                s = z.GetNextFilename();
                if (StringExtensions.IsNotNullOrEmpty(s)) {
                    string path_to_file = res_zip_file + "/" + s;
                    if (!DataFile.DeleteFile(path_to_file, true))
                        was_ok = false;
                }
            } while (StringExtensions.IsNotNullOrEmpty(s));
            z.EndGetFilenames();
            z.CloseDir();

            if (!DataFile.DeleteDirectory(res_zip_file))
                was_ok = false;
            #endregion

            // After deletion the archive is saved and the decks reloaded; if the current name is
            // no longer found, it falls back to the default.
            this.CardsReady();
            this.ResetCards();

            if (CardsClass != null && !CardsClass.HasDeck(this.Options.CurDeckNameDesktop, true))
                this.Options.CurDeckNameDesktop = DefaultDeckName;
            return was_ok;
        }
        public bool CardsReady() {
            return this.CardsClass.SaveArchive();
        }

        /// <summary>
        /// Asserts all dependencies. The new options push a null extra-location list to Cards, and
        /// SetDecks then lets the renderer's deck-dependent methods find these options.
        /// </summary>
        public DeckManager(AppGame p, SplashScreen2 m, Cards c, CardRenderer modDecksGen, DeckManager.ReadinessCheck prefs_cb) {
            this._program = p;
            Log2.Assert((object) this._program != null, "");
            this._modules = m;
            Log2.Assert(this._modules != null, "");
            this.CardsClass = c;
            Log2.Assert(this.CardsClass != null, "");
            this._modDecksGen = modDecksGen;
            Log2.Assert(this._modDecksGen != null, "");
            this.UserPrefsLoadCB = prefs_cb;

            this.Options = new DecksOptions(c, true);
            this._modDecksGen.SetDecks(this);
        }
        /// <summary>
        /// Builds options linked to c that push their null location list, independent of any
        /// DeckManager.
        /// </summary>
        public static DeckManager.DecksOptions CreateOptions(Cards c) {
            return new DecksOptions(c, true);
        }



        /// <summary>
        /// Linear scan that returns the first matching index. An empty name reports a parameter
        /// error and an unknown name is logged; both give null.
        /// </summary>
        public short? FindDeckIndex(string name) {
            if (StringExtensions.IsNullOrEmpty(name)) {
                Log2.ReportIncorrectParameters(null);
                return null;
            }

            for (short i = 0; i < this.CardsClass.GetDeckCount(); i++) {
                if (StringExtensions.EqualsNullSafe(name, this.CardsClass.Decks[i].DeckName)) {
                    return i;
                }
            }
            Log2.Error("Deck '" + name + "' not found.");
            return null;
        }
        /// <summary>
        /// Falls back to the default deck and saves that name in Options; if even the default is
        /// missing, returns 0. Example: a stored name that no longer exists becomes Belgian 1, and
        /// that deck's index is returned.
        /// </summary>
        public short ResolveDeckIndex() {
            short? curr_deck_index = this.FindDeckIndex(this.Options.CurDeckNameDesktop);
            if (!curr_deck_index.HasValue) {
                this.Options.CurDeckNameDesktop = DeckManager.DefaultDeckName;
                curr_deck_index = this.FindDeckIndex(this.Options.CurDeckNameDesktop);
                if (!curr_deck_index.HasValue) {
                    Log2.Error("Could not get default deck 'Belgian 1'.");
                    return 0;
                }
            }
            return curr_deck_index.Value;
        }
        /// <summary>
        /// An out-of-range index reports a parameter error and leaves the selection unchanged.
        /// </summary>
        public void SelectDeck(int deck_index) {
            if (deck_index < 0 || deck_index >= CardsClass.GetDeckCount()) {
                Log2.ReportIncorrectParameters(null);
                return;
            }
            this.Options.CurDeckNameDesktop = CardsClass.Decks[deck_index].DeckName;
        }
        public string GetCardShadowPath() {
            return CardRenderer.CardShadowPath;
        }



        /// <summary>
        /// Desktop only. True only when Cards.GenerateDeck itself reports a positive code; with
        /// test_it false, a zero code also loads all faces.
        /// </summary>
        public bool HasGeneratedDecks() {
            bool ret = false;
            if (PlatformDetector.IsDesktopOrUnset()) {
                if (this._modDecksGen.GenerateDeck(false, (sbyte) 0, true) > 0)
                    ret = true;
            }
            return(ret);
        }
        /// <summary>
        /// generate_deck only picks the busy message and forces a reload when positive. extra_param
        /// is the texture quality recorded for the skip test. GenerateDeck itself is always called
        /// with 0.
        /// </summary>
        public void ApplyDeckChange(sbyte generate_deck, bool show_please_wait, sbyte extra_param, MessageWindowManager pleaseWait) {

            if (PlatformDetector.IsPhoneOrTablet())
                return;

            // Example: generate_deck 0 with the same deck name and quality as last time returns
            // without doing anything.
            if (generate_deck <= 0) {
                if (StringExtensions.EqualsNullSafe(this.Options.CurDeckNameDesktop, this.Options.LastLoadedDeckNameDesktop) && extra_param == this.Options.LastLoadedTexQualityDesktop) {
                    return;
                }
            }
            // Recorded before loading, so a failed load still counts as done on the next identical
            // call.
            this.Options.LastLoadedDeckNameDesktop = this.Options.CurDeckNameDesktop;
            this.Options.LastLoadedTexQualityDesktop = extra_param;

            bool do_render_dummy_frame = false;

            if (show_please_wait && pleaseWait != null && pleaseWait.IsOpen() && !pleaseWait.IsPopupOn()) {
                string please_str = null;
                // 2 shows the card-back message, 1 the new-deck message and any other value a
                // general wait; a missing text falls back to the English literal.
                if (generate_deck == (sbyte) 2)
                    please_str = LanguageManager.FetchText("Decks_ChangingCardBack")?.GetKey();
                else if (generate_deck == (sbyte) 1)
                    please_str = LanguageManager.FetchText("Decks_ApplyingNewDeck")?.GetKey();
                else
                    please_str = LanguageManager.FetchText("Decks_PleaseWait")?.GetKey();
                if (please_str == null)
                    please_str = "Please Wait...";

                pleaseWait.ShowBusy(null, please_str);
                do_render_dummy_frame = true;
                // Draws a frame so the busy message is visible before the long generation below.
                this._program.RunDrawPasses();
            }


            this._modDecksGen.GenerateDeck(false, (sbyte) 0, true);
            if (PlatformDetector.IsDesktopOrUnset())
                this._modDecksGen.LoadCardFaces2(-1);

            // Reloads back then shadow, as LoadDeckAssets does.
            this._modDecksGen.CardsLoaded();
            this._modDecksGen.CheckCardLayout();

            // The path comes from GetTexturePath, which on desktop returns ds.tga from the current
            // deck folder or null.
            if (this.CardsClass.GetDeckSide() != null) {
                this.CardsClass.GetDeckSide().LoadTexture(0, this._modDecksGen.GetTexturePath(this._program, this.CardsClass, Cards.TextureFilenameType.DeckSide, false), false, ManagedTexture.TextureAlphaMode.None, true);
            }

            // The popup ends only if this call opened it and it is still open.
            if (show_please_wait && pleaseWait != null && pleaseWait.IsOpen() && do_render_dummy_frame)
                pleaseWait.EndPopup();
        }

        /// <summary>
        /// Sets element 8 (back), element 10 (side) and element 9 (overlay) for the current back.
        /// Backs GetBackCount()..21 and past 31 are invalid and reset to 0; 22..31 use the user back
        /// files.
        /// </summary>
        public void ApplyCardBack(bool is_normal_back) {
            if (PlatformDetector.IsPhoneOrTablet()) {
                Log2.Error("Should not be called.");
                return;
            }
            int deck_back = this.Options.CurBackDesktop;
            // Example with a complete handler: GetBackCount is 3, so 3..21 and 32 or more are
            // reset, while 25 stays and uses user slot 3.
            if (deck_back < 0 || (deck_back >= this.GetBackCount() && deck_back < DeckManager.UserBackStartIndex) || deck_back >= DeckManager.UserBackStartIndex + DeckManager.UserBackCount) {
                Log2.Error("Bad cur back desktop " + deck_back.ToString() + ".");
                this.Options.CurBackDesktop = 0;
                deck_back = this.Options.CurBackDesktop;
            }
            // Built-in backs use the back and side names at the same index, taken from the dark
            // lists when Cards has a complete handler.
            if (deck_back < this.GetBackCount()) {
                if (this.CardsClass.HasCompleteHandler()) {
                    this.CardsClass.SetElementPath(8, CardRenderer.CardBacksPath, this.DarkBackNames[deck_back]);
                    this.CardsClass.SetElementPath(10, CardRenderer.CardBacksPath, this.DarkSideNames[deck_back]);
                } else {
                    this.CardsClass.SetElementPath(8, CardRenderer.CardBacksPath, this.BackNames[deck_back]);
                    this.CardsClass.SetElementPath(10, CardRenderer.CardBacksPath, this.SideNames[deck_back]);
                }
            } else if (deck_back >= DeckManager.UserBackStartIndex) {
                // User backs use the stored file path and a fixed side: entry 2 of whichever side
                // list is in use.
                this.CardsClass.SetElementFile(8, this.Options.UserCardBacksDesktop[deck_back - DeckManager.UserBackStartIndex]);
                if (this.CardsClass.HasCompleteHandler()) {
                    this.CardsClass.SetElementPath(10, CardRenderer.CardBacksPath, this.DarkSideNames[2]);
                } else {
                    this.CardsClass.SetElementPath(10, CardRenderer.CardBacksPath, this.SideNames[2]);
                }
            }

            // CardRenderer.GenerateDeck passes false, so generated decks get the overlay.
            if (is_normal_back)
                this.CardsClass.SetElementPath(9, null, null);
            else
                this.CardsClass.SetElementPath(9, CardRenderer.CardBacksPath, "Back Overlay");
        }
        /// <summary>
        /// Equals the length of the list ApplyCardBack will index: 3 dark names or 22 regular
        /// names.
        /// </summary>
        public short GetBackCount() {
            if (this.CardsClass.HasCompleteHandler())
                return 3;
            else
                return DeckManager.UserBackStartIndex;
        }



        /// <summary>
        /// Off desktop it logs but still resolves, which can reset the stored name.
        /// </summary>
        public short GetActiveDeckIndex() {
            if (!PlatformDetector.IsDesktopOrUnset())
                Log2.Error("Not Desktop.");
            return this.ResolveDeckIndex();
        }



        #region Decks Names
        /// <summary>
        /// Index-parallel with SideNames: back i uses side i, so index 1 pairs Back Indo Red with
        /// Side Dark Red. Both lists hold 22 entries, matching UserBackStartIndex.
        /// </summary>
        internal readonly string[] BackNames = new string[] {
            "Back Indo Black", "Back Indo Red", "Back Red 1", "Back Red 5", "Back Dondorf", "Back Polish",
            "Back Shakespeare", "Back Blue", "Back Hedgehog", "Back Skeleton", "Back Bananas", "Back Gold Petals", "Back Harley",
            "Back Space", "Back Classic", "Back Telrilia", "Back Flowers", "Back White Flowers", "Back Red Squares", "Back Blue Squares",
            "Back Red Wine", "Back Celtic"
        };
        internal readonly string[] SideNames = new string[] {
            "Side Dark Gray", "Side Dark Red", "Side Dark Gray 2", "Side Dark Gray", "Side Dark Gray", "Side Dark Gray",
           "Side Dark Blue 2", "Side Dark Blue 2", "Side Dark Gray", "Side Dark Gray", "Side Dark Gray", "Side Dark Gray", "Side Dark Gray",
            "Side Dark Red", "Side Dark Gray", "Side Dark Gray", "Side Dark Gray 2", "Side Dark Gray", "Side Dark Red", "Side Dark Blue 2",
            "Side Dark Red", "Side Dark Gray"
        };
        /// <summary>
        /// Shorter lists used when Cards has a complete handler; their three entries match
        /// GetBackCount.
        /// </summary>
        internal readonly string[] DarkBackNames = new string[] {
            "Back Indo Black", "Back Dondorf", "Back Blue"
        };
        internal readonly string[] DarkSideNames = new string[] {
            "Side Dark Gray", "Side Dark Gray", "Side Dark Blue 2"
        };
        #endregion
    }
}
