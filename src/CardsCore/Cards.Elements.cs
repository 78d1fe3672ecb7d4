/*
 * Persists card-style settings, locates and migrates deck folders, and turns the eleven element
 * images into the card pieces that get drawn. ResetState2 and InitElements set up shared state,
 * and BuildElements refuses to run until InitElements has set Initialised. SetDeckFolder,
 * LoadPartsFromFolder and LoadBackElements store extension-less paths in Elements[i].Title.
 * BuildElements loads those paths through LoadElement2, works out sprite-cell sizes and offsets,
 * and then BuildSuitAndRankImages and ApplyColourTint produce one coloured copy per suit.
 * NeedsRegeneration compares generated files on disk against the sizes set by SetSize.
 */
using Microsoft.Xna.Framework.Graphics;
using System.IO;

using System.Linq;

namespace CardsCore
{
    public partial class Cards // Data
    {
        /// <summary>
        /// Writes the current Layout and Deck settings as plain "KEY: value" lines and returns
        /// false only when the file cannot be created or opened for writing.
        /// </summary>
        private bool SaveStyleConfig(string path)
        {
            Hud.DataFile file = new Hud.DataFile();
            if (!file.Create(path, false))
            {
                App.Log2.Error("Could not create file: "+path);
                return false;
            }
            // The file is created but not yet writable here, so this failure path closes it before
            // returning.
            if (!file.PrepareWriter())
            {
                App.Log2.Error("Could not prepare file for writing: " + path);
                file.Close();
                return false;
            }
            // Floats use the "F5" format, which gives five decimals; an Alpha of 0.5 is written as
            // "MCG_FADE_LEVEL: 0.50000". Booleans are written as 1 or 0, and colours as three
            // space-separated channels.
            file.WriteLine2("MCG_FADE_LEVEL: "+Layout.Alpha.ToString("F5"));
            file.WriteLine2("MCG_USE_BASE_COL: "+(Layout.IsVisible ? 1 : 0).ToString());
            file.WriteLine2("MCG_BASE_COL: "+Layout.ColourPrimary.R.ToString("F5") + " " + Layout.ColourPrimary.G.ToString("F5") + " " + Layout.ColourPrimary.B.ToString("F5"));
            file.WriteLine2("MCG_COURT_CARDS_MIRRORED: "+Layout.Layer.ToString());
            file.WriteLine2("MCG_COURT_CARDS_WIDTH: "+Layout.Bounds.W.ToString("F5"));
            file.WriteLine2("MCG_COURT_CARDS_HEIGHT: "+Layout.Bounds.H.ToString("F5"));
            file.WriteLine2("MCG_COURT_CARDS_X: "+Layout.Bounds.X.ToString("F5"));
            file.WriteLine2("MCG_COURT_CARDS_Y: "+Layout.Bounds.Y.ToString("F5"));
            file.WriteLine2("MCG_COURT_CARDS_ALPHA: "+Layout.Rotation.ToString("F5"));
            file.WriteLine2("MCG_COURT_CARDS_TRANS: "+Layout.Index.ToString());
            file.WriteLine2("MCG_ADD_PIPS_TO_COURT_CARDS: "+Layout.FaceIndex.ToString());
            file.WriteLine2("MCG_COURT_PIPS_X: "+Layout.HeightDimension.X.ToString("F5"));
            file.WriteLine2("MCG_COURT_PIPS_Y: "+Layout.HeightDimension.Y.ToString("F5"));
            file.WriteLine2("MCG_COURT_PIPS_W: "+Layout.HeightDimension.W.ToString("F5"));
            file.WriteLine2("MCG_COURT_PIPS_H: "+Layout.HeightDimension.H.ToString("F5"));
            file.WriteLine2("MCG_NUM_ACES_PICS: "+Layout.Flags.ToString());
            file.WriteLine2("MCG_ADD_ACES_CENTER_PIP: "+Layout.Priority.ToString());
            file.WriteLine2("MCG_HEARTS_COL: "+Layout.ColourSecondary.R.ToString("F5") + " " + Layout.ColourSecondary.G.ToString("F5") + " " + Layout.ColourSecondary.B.ToString("F5"));
            file.WriteLine2("MCG_SPADES_COL: "+Layout.ColourHighlight.R.ToString("F5") + " " + Layout.ColourHighlight.G.ToString("F5") + " " + Layout.ColourHighlight.B.ToString("F5"));
            file.WriteLine2("MCG_DIAMONDS_COL: "+Layout.ColourTertiary.R.ToString("F5") + " " + Layout.ColourTertiary.G.ToString("F5") + " " + Layout.ColourTertiary.B.ToString("F5"));
            file.WriteLine2("MCG_CLUBS_COL: "+Layout.BlueColour.R.ToString("F5") + " " + Layout.BlueColour.G.ToString("F5") + " " + Layout.BlueColour.B.ToString("F5"));
            file.WriteLine2("MCG_SUITS_TRANS: "+Layout.Count.ToString());
            file.WriteLine2("MCG_SUITS_NO_COLOURS: "+(Layout.IsEnabled ? 1 : 0).ToString());
            file.WriteLine2("MCG_RANKS_ON: "+Layout.BorderIndex.ToString());
            file.WriteLine2("MCG_RANK_X: "+Layout.Inset.X.ToString());
            file.WriteLine2("MCG_RANK_Y: "+Layout.Inset.Y.ToString());
            file.WriteLine2("MCG_RANK_W: "+Layout.Inset.W.ToString());
            file.WriteLine2("MCG_RANK_H: "+Layout.Inset.H.ToString());
            file.WriteLine2("MCG_RANK_TRANS: "+Layout.BorderPriority.ToString());
            file.WriteLine2("MCG_RANK_ALPHA: "+Layout.Angle.ToString());
            // BackStyle goes through int and then sbyte, so the value is written as a signed
            // number and not as an enum name.
            file.WriteLine2("MCG_MAIN_PIPS_ON: "+((sbyte)(int)Layout.BackStyle).ToString());
            file.WriteLine2("MCG_MAIN_PIP_W: "+Layout.CardSize.W.ToString());
            file.WriteLine2("MCG_MAIN_PIP_H: "+Layout.CardSize.H.ToString());
            file.WriteLine2("MCG_MAIN_PIPS_W: "+Layout.FaceBounds.W.ToString());
            file.WriteLine2("MCG_MAIN_PIPS_H: "+Layout.FaceBounds.H.ToString());
            file.WriteLine2("MCG_MAIN_PIPS_X: "+Layout.FaceBounds.X.ToString());
            file.WriteLine2("MCG_MAIN_PIPS_Y: "+Layout.FaceBounds.Y.ToString());
            file.WriteLine2("MCG_SIDE_PIPS_ON: "+Layout.GlowLayer.ToString());
            file.WriteLine2("MCG_SIDE_PIPS_X: "+Layout.ExtentDimension.X.ToString());
            file.WriteLine2("MCG_SIDE_PIPS_Y: "+Layout.ExtentDimension.Y.ToString());
            file.WriteLine2("MCG_SIDE_PIPS_W: "+Layout.ExtentDimension.W.ToString());
            file.WriteLine2("MCG_SIDE_PIPS_H: "+Layout.ExtentDimension.H.ToString());
            file.WriteLine2("DG_BASE_TYPE: "+Deck.Top.ToString());
            file.WriteLine2("DG_SUITS_TYPE: "+Deck.Bottom.ToString());
            file.WriteLine2("DG_RANKS_TYPE: "+Deck.Start.ToString());
            file.WriteLine2("DG_ACES_TYPE: "+Deck.End.ToString());
            file.WriteLine2("DG_KINGS_TYPE: "+Deck.OffsetX.ToString());
            file.WriteLine2("DG_QUEENS_TYPE: "+Deck.OffsetY.ToString());
            file.WriteLine2("DG_JACKS_TYPE: "+Deck.PadX.ToString());
            // The default part entries are written as labels looked up by index, so an
            // out-of-range index is written as "???".
            file.WriteLine2("DG_DEFAULT_SHAPE_STR: "+GetShapeName((int)Deck.PadY));
            file.WriteLine2("DG_DEFAULT_BASE_STR: "+GetBaseName((int)Deck.StepX));
            file.WriteLine2("DG_DEFAULT_SUITS_STR: "+GetSuitName((int)Deck.StepY));
            file.WriteLine2("DG_DEFAULT_RANKS_STR: "+GetRankName((int)Deck.GapX));
            file.WriteLine2("DG_DEFAULT_ACES_STR: "+GetAceName((int)Deck.GapY));
            // The jacks, queens and kings defaults are all resolved through GetKingName, which
            // means part type 5, with the index taken from Spread, ShiftY and ShiftX respectively.
            file.WriteLine2("DG_DEFAULT_JACKS_STR: "+GetKingName((int)Deck.Spread));
            file.WriteLine2("DG_DEFAULT_QUEENS_STR: "+GetKingName((int)Deck.ShiftY));
            file.WriteLine2("DG_DEFAULT_KINGS_STR: "+GetKingName((int)Deck.ShiftX));
            file.WriteLine2("DG_ACES_HAVE_CENTER_PIP: "+Deck.Mode.ToString());
            file.Close();
            return true;
        }

        /// <summary>
        /// Copies the current deck's back image (pass 0, ba.tga) and side image (pass 1, ds.tga)
        /// over the matching files of every other deck, for both four-column settings. A target
        /// file is overwritten only if it already exists.
        /// </summary>
        public void CopyBackImages()
		{
			if (App.PlatformDetector.IsPhoneOrTablet())
			{
				App.Log2.Error("Should not be called.");
				return;
			}
			if (DeckIndex < 0)
			{
				App.Log2.Error("Deck not set");
				return;
			}

			// SetDeckFolder changes DeckFolderPath on every call, so each pass must resolve the
			// source path again before it copies anything.
			for (int i=0;i<2;i++)
			{
				// The current four-column setting is captured here so it can be put back after the
				// inner loop switches it.
				bool flag = FourColumns;
				SetFourColumns(flag);
				if (!SetDeckFolder(DeckDirName, GetDeckName(DeckIndex, null, false), true, true))
				{
					App.Log2.Error("Cards::GenerateSetGeneratedCardsPath() failed");
					return;
				}
				string path = GetDeckFolder();
				if (i == 0)
				{
					path += "/ba.tga";
				}
				else
				{
					path += "/ds.tga";
				}
				// A missing source file ends the whole method, so the side pass is not attempted
				// when the back image is missing.
				if (!Hud.DataFile.FileExists(path, false))
				{
					if (i==0)
						App.Log2.Error("Deck back does not exist <" + path + ">");
					else
						App.Log2.Error("Deck side does not exist <" + path + ">");
					return;
				}

				for (int j=0;j<2;j++)
				{
					// j = 0 handles the folders with four columns off and j = 1 handles them with
					// it on, so both variants of every other deck are updated.
					SetFourColumns(j>0);

					for (int k = 0; k < GetDeckCount(); k++)
					{
						if (k==DeckIndex)
							continue;
						// A deck whose folder cannot be resolved or created is skipped. This does
						// not stop the copy to the remaining decks.
						if (!SetDeckFolder(DeckDirName, GetDeckName(k, null, false), true, true))
						{
							continue;
						}
						string path2 = GetDeckFolder();
						if (i == 0)
						{
							path2 += "/ba.tga";
						}
						else
						{
							path2 += "/ds.tga";
						}
					    if (Hud.DataFile.FileExists(path2, false))
					        Hud.DataFile.CopyFile(path, path2, false);
					}
				}

			    // Puts the four-column flag back and re-targets the original deck, so
			    // DeckFolderPath stops pointing at the last deck visited in the loop.
			    SetFourColumns(flag);
			    if (DeckIndex >= 0)
			        SetTargetDeck(DeckIndex);
			}
		}

        /// <summary>
        /// Moves every subdirectory of the old decks location into the shared decks folder, keeping
        /// each folder name. Returns true if at least one move succeeded.
        /// </summary>
        public bool ImportDeckFiles()
		{
			if (isRevealed)
			{
				return false;
			}
			// The flag is set before any work is done, so a later call returns false at once even
			// if this attempt moved nothing.
			isRevealed = true;
			bool result = false;
			string oldFolder = GetDecksFolder(false);
			// The loop runs exactly once; its continue statements act as early exits that still
			// skip to the end without leaving any open lister behind.
			for (int i = 0; i < 1; i++)
            {
                if (oldFolder == null || !Hud.DataFile.DirectoryExists(oldFolder, false)) continue;
                Hud.DirectoryLister lister = new Hud.DirectoryLister();
                if (!lister.OpenDir2(oldFolder, null, true)) continue;
                if (lister.PrepareToGetFilenames())
                {
                    string fileName;
                    do
                    {
                        // Inside a do-while, continue jumps to the loop condition, so a null or
                        // empty name ends the listing instead of skipping just one entry.
                        fileName = lister.GetNextFilename();
                        if (fileName == null || !App.StringExtensions.IsNotNullOrEmpty(fileName))
                            continue;
                        string fullPath = lister.GetFullPath(fileName);
                        // Plain files are skipped; only directories are migrated.
                        if (fullPath == null || !App.StringExtensions.IsNotNullOrEmpty(fullPath) || !Hud.DataFile.DirectoryExists(fullPath, false))
                            continue;
                        fullPath = Hud.PathUtil.NormalizeTrailingSlash(fullPath);
                        string folderName = Hud.PathUtil.GetLastFolderName(fullPath);
                        if (!App.StringExtensions.IsNotNullOrEmpty(folderName))
                            continue;
                        // Passing create = true makes GetDecksFolder ensure the shared public
                        // folder exists before a move target is built.
                        string newPath = GetDecksFolder(true, true);
                        if (!App.StringExtensions.IsNotNullOrEmpty(newPath))
                            continue;
                        newPath = Hud.PathUtil.NormalizeTrailingSlash(newPath) + "/" + folderName;
                        if (Hud.DataFile.MoveDirectory(fullPath, newPath))
                        {
                            result = true;
                        }
                    } while (fileName != null && App.StringExtensions.IsNotNullOrEmpty(fileName));
                    lister.EndGetFilenames();
                }
                lister.CloseDir();
            }
            return result;
        }

        /// <summary>
        /// Returns the decks root folder. shared selects the public "Card Decks" folder, and false
        /// selects the old per-install location. On phones and tablets it reports an internal error
        /// and returns null.
        /// </summary>
        public string GetDecksFolder(bool shared, bool create = false) {
            if (App.PlatformDetector.IsPhoneOrTablet())
            {
                App.Log2.ReportInternalError(null);
                return null;
            }
            if (shared) {
                // With create set, the public folder is made if possible. If it cannot be made,
                // the common-path "Card Decks" folder is used instead, and a warning is logged.
                if (create) {
                    if (Clock.EnsurePublicFolder(create))
                    {
                        return Clock.GetPublicSubFolder("Card Decks", create);
                    }
                    App.Log2.Warn("Public shared data folder does not exist.");
                    return Core.FolderPaths.GetCommonPath("Card Decks", create);
                }
                if (Clock.HasPublicPath())
                {
                    return Clock.GetPublicSubFolder("Card Decks", false);
                }
                App.Log2.Warn("Public shared data folder is not set.");
                return Core.FolderPaths.GetCommonPath("Card Decks", false);
            }
            // Creating the old location is logged as an error but not blocked, and create is still
            // passed to GetCommonPath below.
            if (create)
			{
				App.Log2.Error("Should not be creating the old location.");
			}
			// Platform capabilities decide the old location: the common path when local storage
			// and audio are both available, otherwise the downloads path when printing is
			// supported, otherwise null.
			if (App.PlatformDetector.HasLocalStorage() && App.PlatformDetector.SupportsAudio()) {
				return Core.FolderPaths.GetCommonPath("Card Decks", create);
			}
			if (App.PlatformDetector.SupportsPrinting()) {
				return Core.FolderPaths.GetDownloadsPath("TelriLia Card Decks", false);
			}
			App.Log2.Error("No settings path possible.");
			return null;
		}
		/// <summary>
		/// Builds "&lt;decks folder&gt;/&lt;subFolder&gt;". When create is set, the decks root
		/// itself is created if it is missing, but the subfolder is not. A null subFolder returns
		/// the root.
		/// </summary>
		public string GetSubFolderPath(string subFolder, bool create, bool shared) {
			// The root is always looked up without creation, because this method does its own
			// CreateDirectory call.
			string folder = GetDecksFolder(shared, false);
			if (App.StringExtensions.IsNullOrEmpty(folder)) {
				return null;
			}
			if (create && !Hud.DataFile.DirectoryExists(folder, false) && !Hud.DataFile.CreateDirectory(folder, true)) {
				return null;
			}
			// Paths shorter than MinDirLength are rejected, so a truncated or near-empty folder
			// never has a subfolder appended to it.
			if (folder.Length < MinDirLength) {
				App.Log2.Error("Invalid dir <" + folder + ">");
				return null;
			}
			if (subFolder != null) {
				folder += "/";
				folder += subFolder;
			}
			return folder;
		}

		
		/// <summary>
		/// Returns "?" on phones and tablets, "???" for an out-of-range index, and otherwise the
		/// deck name.
		/// </summary>
		public string GetDeckName(int index, Core.Control control = null, bool localised = false) {
			if (App.PlatformDetector.IsPhoneOrTablet()) {
				App.Log2.Error("Should not be called.");
				return "?";
			}
			if (index < 0 || index >= GetDeckCount()) {
				return "???";
			}
			// Only built-in decks are localised. The key is "Decks_Deck" plus the name with its
			// spaces removed, so "Red Classic" looks up "Decks_DeckRedClassic". A missing
			// translation falls back to the raw name.
			if (localised && Decks[index].IsBuiltIn()) {
				string key = Decks[index].DeckName.Replace(" ", "");
				string localisedName = App.LanguageManager.FetchText("Decks_Deck" + key)?.GetKey();
				if (App.StringExtensions.IsNotNullOrEmpty(localisedName)) {
					return localisedName;
				}
			}
			return Decks[index].DeckName;
		}

		/// <summary>
		/// Finds the text after the first occurrence of prefix and matches it exactly against the
		/// labels of category partType (0 to 5). On a match it stores that position in index; on
		/// failure index is left unchanged.
		/// </summary>
		private bool FindPartIndex(string text, string prefix, int partType, ref short index) {
			if (text == null || App.StringExtensions.IsNullOrEmpty(text) || prefix == null || App.StringExtensions.IsNullOrEmpty(prefix) || partType < 0 || partType >= 6) {
				return false;
			}
			Category category = Categories[partType];
			if (category.Count <= 0) {
				return false;
			}
			int position = text.IndexOf(prefix);
			if (position < 0) {
				return false;
			}
			// A prefix that ends the text leaves no name to match. For "DG_DEFAULT_SUITS_STR:
			// Classic" with prefix "DG_DEFAULT_SUITS_STR: ", the name is "Classic".
			if (position + prefix.Length >= text.Length) {
				return false;
			}
			string name = text.Substring(position + prefix.Length);
			if (App.StringExtensions.IsNullOrEmpty(name)) {
				return false;
			}
			for (short i = 0; i < category.Count; i++) {
				if (App.StringExtensions.EqualsNullSafe(name, category.Entries[i].Label)) {
					index = i;
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Part types map as 0 shape, 1 base, 2 suits, 3 ranks, 4 aces and 5 kings. An out-of-range
		/// type counts as 0 entries, and the wrappers below fix the type.
		/// </summary>
		public int GetPartCount(int partType) {
			if (partType < 0 || partType >= 6) {
				return 0;
			}
			return Categories[partType].Count;
		}

		public int GetShapeCount() {
			return GetPartCount(0);
		}

		public int GetBaseCount() {
			return GetPartCount(1);
		}

		public int GetSuitCount() {
			return GetPartCount(2);
		}

		public int GetRankCount() {
			return GetPartCount(3);
		}

		public int GetAceCount() {
			return GetPartCount(4);
		}

		public int GetKingCount() {
			return GetPartCount(5);
		}

		/// <summary>
		/// Returns "???" for an invalid type or index, so callers such as SaveStyleConfig always
		/// get a printable string.
		/// </summary>
		public string GetPartName(int partType, int index) {
			if (partType < 0 || partType >= 6) {
				return "???";
			}
			Category category = Categories[partType];
			if (index < 0 || index >= category.Count) {
				return "???";
			}
			return category.Entries[index].Label;
		}

		public string GetShapeName(int index, Core.Control control = null) {
			return GetPartName(0, index);
		}

		public string GetBaseName(int index, Core.Control control = null) {
			return GetPartName(1, index);
		}

		public string GetSuitName(int index, Core.Control control = null) {
			return GetPartName(2, index);
		}

		public string GetRankName(int index, Core.Control control = null) {
			return GetPartName(3, index);
		}

		public string GetAceName(int index, Core.Control control = null) {
			return GetPartName(4, index);
		}

		public string GetKingName(int index, Core.Control control = null) {
			return GetPartName(5, index);
		}

		/// <summary>
		/// Returns the generator to its defaults and allocates fresh suit, rank and canvas images.
		/// It clears Initialised, so InitElements must run again before BuildElements will work.
		/// </summary>
		public void ResetState2() {
			Initialised = false;
			IsLooping = false;
			CanSave = false;
			// Both dimensions fall back to GridSize until SetSize picks a supported size.
			StackSize = GridSize;
			Height = GridSize;
			BlendMode = 0;
			ScaleOffset = 0;
			ActiveStyle = new CardStyle(true);
			IsDirty = false;
			Group = -1;
			HasLayoutFile = false;
			LayoutVariant = 0;
			BaseColourTint = new Engine.ColourRGBA(-1f, -1f, -1f, -1f);
			PreviousPath = null;
			Description = null;
			DeckFolderPath = null;
			HasPicsFolder = false;
			for (int i = 0; i < 4; i++) {
				SuitImages[i] = new Core.TgaImage();
			}
			for (int j = 0; j < 4; j++) {
				RankImages[j] = new Core.TgaImage();
			}
			Canvas = new Core.ManagedTexture(Clock, null, false);
		}

		/// <summary>
		/// Creates the eleven element slots. Slots 0 to 7 are the front parts named in
		/// LoadPartsFromFolder, and 8 to 10 are Back, Back Overlay and Side.
		/// </summary>
		public void InitElements() {
			for (int i = 0; i < 11; i++) {
				Elements[i] = new CardElement();
			}
			Initialised = true;
		}

		public bool SetCardStyle(CardStyle style) {
			ActiveStyle = style;
			return true;
		}

		/// <summary>
		/// Sets an element's extension-less path to "path/fileName". Passing both as null clears it
		/// and counts as success; any other null or empty argument clears it and fails.
		/// </summary>
		public bool SetElementPath(int element, string path, string fileName) {
			if (element < 0 || element >= 11) {
				App.Log2.Error("Invalid element num " + element);
				return false;
			}
			CardElement part = Elements[element];
			if (path == null && fileName == null) {
				part.Title = "";
				return true;
			}
			if (fileName == null || App.StringExtensions.IsNullOrEmpty(fileName) || path == null || App.StringExtensions.IsNullOrEmpty(path)) {
				part.Title = "";
				App.Log2.Error("Invalid path/filename for element " + element);
				return false;
			}
			part.Title = path + "/" + fileName;
			// The title is cleared when no image with a known extension exists, so a failed call
			// never leaves a dangling path.
			if (!ElementExists(element, true)) {
				App.Log2.Error("Element " + element + " does not exist <" + part.Title + ">");
				part.Title = "";
				return false;
			}
			return true;
		}

		/// <summary>
		/// Same as SetElementPath, but the caller supplies the whole extension-less path in one
		/// string.
		/// </summary>
		public bool SetElementFile(int element, string fileName) {
			if (element < 0 || element >= 11) {
				App.Log2.Error("Invalid element num " + element);
				return false;
			}
			CardElement part = Elements[element];
			if (fileName == null || App.StringExtensions.IsNullOrEmpty(fileName)) {
				part.Title = "";
				App.Log2.Error("Invalid filename for element " + element);
				return false;
			}
			part.Title = fileName;
			if (!ElementExists(element, true)) {
				App.Log2.Error("Element " + element + " does not exist <" + part.Title + ">");
				part.Title = "";
				return false;
			}
			return true;
		}

		/// <summary>
		/// Returns 1 when all eight front parts exist, 0 when any are missing (those titles stay
		/// empty), and -1 for a bad or missing folder.
		/// </summary>
		public sbyte LoadPartsFromFolder(string path, bool verbose) {
			sbyte result = 1;
			// Titles are cleared before the path is checked, so even a -1 result leaves slots 0 to
			// 7 empty.
			for (int i = 0; i <= 7; i++) {
				Elements[i].Title = "";
			}
			if (path == null || App.StringExtensions.IsNullOrEmpty(path)) {
				App.Log2.Error("Invalid Path");
				return -1;
			}
			if (!Hud.DataFile.DirectoryExists(path, false)) {
				App.Log2.Error("Directory not found <" + path + ">");
				return -1;
			}
			string[] partNames = new string[8] { "Shape", "Base", "Suits", "Ranks", "Aces", "Kings", "Queens", "Jacks" };
			for (int j = 0; j <= 7; j++) {
				CardElement part = Elements[j];
				part.Title = path + "/" + partNames[j];
				if (!ElementExists(j, verbose)) {
					result = 0;
					part.Title = "";
				}
			}
			return result;
		}

		/// <summary>
		/// Points slots 8 to 10 at Back, Back Overlay and Side, and stops with false at the first
		/// one that is missing.
		/// </summary>
		public bool LoadBackElements(string path) {
			for (int i = 8; i <= 10; i++) {
				Elements[i].Title = "";
			}
			if (path == null || App.StringExtensions.IsNullOrEmpty(path)) {
				App.Log2.Error("Invalid Path");
				return false;
			}
			if (!Hud.DataFile.DirectoryExists(path, false)) {
				App.Log2.Error("Directory not found <" + path + ">");
				return false;
			}
			string[] partNames = new string[3] { "Back", "Back Overlay", "Side" };
			for (int j = 8; j <= 10; j++) {
				CardElement part = Elements[j];
				part.Title = path + "/" + partNames[j - 8];
				if (!ElementExists(j, true)) {
					// A missing Back Overlay (element 9) is not logged but still makes this return
					// false. Later slots then keep the empty titles set above.
					if (j != 9) {
						App.Log2.Error("Element " + j + " does not exist <" + part.Title + ">");
					}
					part.Title = "";
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// There is no range check, so element must be 0 to 10. Element 4 counts as present
		/// whenever ActiveStyle.Flags is 0, even with no file.
		/// </summary>
		public bool ElementExists(int element, bool verbose) {
			CardElement part = Elements[element];
			if (element == 4 && ActiveStyle.Flags == 0) {
				return true;
			}
			if (App.StringExtensions.IsNullOrEmpty(part.Title)) {
				if (verbose) {
					App.Log2.Error("Element " + element + " - no filename");
				}
				return false;
			}
			// Extensions are tried in lowercase, then uppercase, then capitalised, each in the
			// order png, tga, jpg, bmp, gif. The first hit wins.
			if (Hud.DataFile.FileExists(part.Title + ".png", false)) {
				return true;
			}
			if (Hud.DataFile.FileExists(part.Title + ".tga", false)) {
				return true;
			}
			if (Hud.DataFile.FileExists(part.Title + ".jpg", false)) {
				return true;
			}
			if (Hud.DataFile.FileExists(part.Title + ".bmp", false)) {
				return true;
			}
			if (Hud.DataFile.FileExists(part.Title + ".gif", false)) {
				return true;
			}
			if (Hud.DataFile.FileExists(part.Title + ".PNG", false)) {
				return true;
			}
			if (Hud.DataFile.FileExists(part.Title + ".TGA", false)) {
				return true;
			}
			if (Hud.DataFile.FileExists(part.Title + ".JPG", false)) {
				return true;
			}
			if (Hud.DataFile.FileExists(part.Title + ".BMP", false)) {
				return true;
			}
			if (Hud.DataFile.FileExists(part.Title + ".GIF", false)) {
				return true;
			}
			if (Hud.DataFile.FileExists(part.Title + ".Png", false)) {
				return true;
			}
			if (Hud.DataFile.FileExists(part.Title + ".Tga", false)) {
				return true;
			}
			if (Hud.DataFile.FileExists(part.Title + ".Jpg", false)) {
				return true;
			}
			if (Hud.DataFile.FileExists(part.Title + ".Bmp", false)) {
				return true;
			}
			if (Hud.DataFile.FileExists(part.Title + ".Gif", false)) {
				return true;
			}
			if (verbose) {
				App.Log2.Error("Part " + element + " : file not found <" + part.Title + ">");
			}
			return false;
		}

		/// <summary>
		/// Returns the first matching file name in the same order that ElementExists uses. If both
		/// Base.png and Base.tga exist, it returns Base.png.
		/// </summary>
		public string FindElementFile(int element, bool verbose) {
			if (element < 0 || element >= 11) {
				App.Log2.Error("Invalid element num " + element);
				return null;
			}
			CardElement part = Elements[element];
			// With Flags at 0, element 4 resolves to null even though ElementExists reports it as
			// present.
			if (element == 4 && ActiveStyle.Flags == 0) {
				return null;
			}
			if (App.StringExtensions.IsNullOrEmpty(part.Title)) {
				if (verbose) {
					App.Log2.Error("Element " + element + " - no filename");
				}
				return null;
			}
			if (Hud.DataFile.FileExists(part.Title + ".png", false)) {
				return part.Title + ".png";
			}
			if (Hud.DataFile.FileExists(part.Title + ".tga", false)) {
				return part.Title + ".tga";
			}
			if (Hud.DataFile.FileExists(part.Title + ".jpg", false)) {
				return part.Title + ".jpg";
			}
			if (Hud.DataFile.FileExists(part.Title + ".bmp", false)) {
				return part.Title + ".bmp";
			}
			if (Hud.DataFile.FileExists(part.Title + ".gif", false)) {
				return part.Title + ".gif";
			}
			if (Hud.DataFile.FileExists(part.Title + ".PNG", false)) {
				return part.Title + ".PNG";
			}
			if (Hud.DataFile.FileExists(part.Title + ".TGA", false)) {
				return part.Title + ".TGA";
			}
			if (Hud.DataFile.FileExists(part.Title + ".JPG", false)) {
				return part.Title + ".JPG";
			}
			if (Hud.DataFile.FileExists(part.Title + ".BMP", false)) {
				return part.Title + ".BMP";
			}
			if (Hud.DataFile.FileExists(part.Title + ".GIF", false)) {
				return part.Title + ".GIF";
			}
			if (Hud.DataFile.FileExists(part.Title + ".Png", false)) {
				return part.Title + ".Png";
			}
			if (Hud.DataFile.FileExists(part.Title + ".Tga", false)) {
				return part.Title + ".Tga";
			}
			if (Hud.DataFile.FileExists(part.Title + ".Jpg", false)) {
				return part.Title + ".Jpg";
			}
			if (Hud.DataFile.FileExists(part.Title + ".Bmp", false)) {
				return part.Title + ".Bmp";
			}
			if (Hud.DataFile.FileExists(part.Title + ".Gif", false)) {
				return part.Title + ".Gif";
			}
			if (verbose) {
				App.Log2.Error("Part " + element + " : file not found <" + part.Title + ">");
			}
			return null;
		}

		/// <summary>
		/// Only square power-of-two sizes from 32 to 1024 are accepted. IsLooping stays false after
		/// a rejected size and becomes true only after a valid one.
		/// </summary>
		public bool SetSize(int size, sbyte blendMode, int scaleOffset) {
			IsLooping = false;
			if (size != 32 && size != 64 && size != 128 && size != 256 && size != 512 && size != 1024) {
				App.Log2.Error("Size not ok (" + size + ")");
				return false;
			}
			StackSize = size;
			Height = size;
			// blendMode sets how much smaller the generated cards are in NeedsRegeneration: 2
			// means a quarter size and 1 means half. Size 512 with blendMode 1 expects 256×256
			// files.
			BlendMode = blendMode;
			ScaleOffset = scaleOffset;
			IsLooping = true;
			return true;
		}

		/// <summary>
		/// Sets DeckFolderPath to "basePath/folderName", or "./folderName" when basePath is empty,
		/// and optionally creates that folder. CanSave is true only after the folder is confirmed.
		/// </summary>
		public bool SetDeckFolder(string basePath, string folderName, bool create, bool hasPics) {
			CanSave = false;
			if (basePath == null || folderName == null || folderName.Length < 1) {
				App.Log2.Error("Invalid Path");
				return false;
			}
			HasPicsFolder = hasPics;
			if (App.StringExtensions.IsNotNullOrEmpty(basePath)) {
				DeckFolderPath = basePath + "/" + folderName;
			}
			else {
				DeckFolderPath = "./" + folderName;
			}
			if (!Hud.DataFile.DirectoryExists(DeckFolderPath, false)) {
				if (create) {
					if (!Hud.DataFile.CreateDirectory(DeckFolderPath, true)) { 
						App.Log2.Error("Could create directory <" + DeckFolderPath + ">");
						return false;
					}
				}
				else {
					App.Log2.Error("Directory not found <" + DeckFolderPath + ">");
					return false;
				}
			}
			CanSave = true;
			return true;
		}
		public string GetDeckFolder() {
			return DeckFolderPath;
		}

		


		public void SetLayoutOption(bool hasLayoutFile, int variant) {
			HasLayoutFile = hasLayoutFile;
			LayoutVariant = variant;
		}

		public void MarkDirty() {
			IsDirty = true;
		}

		/// <summary>
		/// Reports true when the deck is marked dirty, when the layout sprite sheet is missing, or
		/// when a card .tga file is missing. Otherwise it checks that the last card checked has the
		/// size that StackSize, Height and BlendMode call for.
		/// </summary>
		public bool NeedsRegeneration() {
			if (IsDirty) {
				return true;
			}
			string path = null;
			if (HasLayoutFile) {
				path = DeckFolderPath + "/" + SpriteSheetPath;
				if (!Hud.DataFile.FileExists(path, false)) {
					return true;
				}
			}
			for (int suit = 0; suit < 4; suit++) {
				for (int rank = 1; rank < King2; rank++) {
					path = DeckFolderPath + "/" + BuildFileCode((Suit)suit, (Rank)rank) + ".tga";
					if (!Hud.DataFile.FileExists(path, false)) {
						return true;
					}
				}
			}
			// path still holds the last card file from the loop, so only that one file is checked
			// for size.
			Core.TgaImage image = new Core.TgaImage();
			if (!image.LoadFile(path, true)) {
				return true;
			}
			if (BlendMode == 2) {
				if (image.Width != StackSize / 4 || image.Height != Height / 4) {
					image.Release();
					return true;
				}
			}
			else if (BlendMode == 1) {
				if (image.Width != StackSize / 2 || image.Height != Height / 2) {
					image.Release();
					return true;
				}
			}
			else if (image.Width != StackSize || image.Height != Height) {
				image.Release();
				return true;
			}
			image.Release();
			return false;
		}

		/// <summary>
		/// Builds the elements, then draws every suit and rank plus two extra calls with ranks 0
		/// and -1. Returns -1 if the build fails, 0 if any draw fails, and 1 otherwise.
		/// </summary>
		public sbyte ValidateDeck() {
			sbyte result = 1;
			if (BuildElements() < 0) {
				Reset2();
				return -1;
			}
			if (App.PlatformDetector.IsPhoneOrTablet()) {
				App.Log2.Error("Should not be called for mobile devices.");
				return 0;
			}
			for (int suit = 0; suit < 4; suit++) {
				for (int rank = 1; rank <= King2; rank++) {
					if (!DrawCard(suit, rank)) {
						result = 0;
					}
				}
			}
			if (!DrawCard(0, 0)) {
				result = 0;
			}
			if (!DrawCard(0, -1)) {
				result = 0;
			}
			if (HasLayoutFile && !IsSupported()) {
				result = 0;
			}
			// State is reset and the dirty flag cleared even after a partial failure, so a result
			// of 0 will not make NeedsRegeneration report dirty again.
			Reset2();
			IsDirty = false;
			return result;
		}

		/// <summary>
		/// Loads all eleven elements and fills missing required ones with transparent white. It
		/// then splits the suit and rank sheets into cells, records where each cell sits, builds
		/// the per-suit images, and tints the base.
		/// </summary>
		public sbyte BuildElements() {
			if (!Initialised) {
				App.Log2.Error("Error - Call Cards::Init() first");
				return -1;
			}
			sbyte result = 1;
			for (int i = 0; i < 11; i++) {
				// Failures of elements 5, 6, 7 and 9 are tolerated without a placeholder. Any
				// other element is replaced by a StackSize by Height image that is white with zero
				// alpha.
				if (!LoadElement2(i) && i != 9 && i != 5 && i != 6 && i != 7) {
					App.Log2.Error("Could not create element part " + i + " - creating empty data");
					CardElement part = Elements[i];
					if (part.Payload.Pixels == null) {
						part.Payload.Release();
					}
					if (part.Payload.CreateFilled(StackSize, Height, GridSize, new Engine.ColourRGBA(1f, 1f, 1f, 0f))) {
						part.Ordinal = part.Payload.Width;
						part.Rank3 = part.Payload.Height;
						part.IsLocked = true;
					}
					else {
						App.Log2.Error("Could not create empty tga data (part " + i + ")");
						result = 0;
					}
				}
			}
			// The suits sheet is a 2×2 grid and the ranks sheet a 4×4 grid, and elements 5 to 7
			// are halved. A 128×128 suits sheet gives 64×64 cells.
			CardElement element = Elements[2];
			element.Ordinal = element.Payload.Width / 2;
			element.Rank3 = element.Payload.Height / 2;
			Elements[3].Ordinal = Elements[3].Payload.Width / 4;
			Elements[3].Rank3 = Elements[3].Payload.Height / 4;
			Elements[7].Ordinal = Elements[7].Payload.Width / 2;
			Elements[7].Rank3 = Elements[7].Payload.Height / 2;
			Elements[6].Ordinal = Elements[6].Payload.Width / 2;
			Elements[6].Rank3 = Elements[6].Payload.Height / 2;
			Elements[5].Ordinal = Elements[5].Payload.Width / 2;
			Elements[5].Rank3 = Elements[5].Payload.Height / 2;
			element = Elements[2];
			for (int i = 0; i < 4; i++) {
				int x = 0;
				int y = 0;
				// Suit 0 is at the top left, suit 1 at the top right, suit 2 at the bottom right
				// and suit 3 at the bottom left. With 64-pixel cells, suit 2 sits at (64, 64).
				switch (i) {
				case 0:
					x = 0;
					y = 0;
					break;
				case 1:
					x = element.Ordinal;
					y = 0;
					break;
				case 3:
					x = 0;
					y = element.Rank3;
					break;
				case 2:
					x = element.Ordinal;
					y = element.Rank3;
					break;
				}
				PlayerTricks[i] = x;
				PlayerPoints[i] = y;
			}
			element = Elements[3];
			for (int rank = 1; rank <= King2; rank++) {
				int x;
				int y;
				// Ranks 2–5 use row 0, 6–9 row 1, and 10 through King2 row 2, while rank 1 falls
				// to row 3. With 64-pixel cells, rank 7 is at (64, 64) and rank 1 at (0, 192).
				if (rank >= 2 && rank <= 5) {
					y = 0;
				}
				else if (rank >= 6 && rank <= 9) {
					y = element.Rank3;
				}
				else if (rank >= 10 && rank <= King2) {
					y = element.Rank3 * 2;
				}
				else {
					y = element.Rank3 * 3;
				}
				// Columns run 0 to 3 across each row, and the default branch covers ranks 5, 9 and
				// anything above 12, which all go to column 3.
				switch (rank) {
				case 1:
				case 2:
				case 6:
				case 10:
					x = 0;
					break;
				case 3:
				case 7:
				case 11:
					x = element.Ordinal;
					break;
				case 4:
				case 8:
				case 12:
					x = element.Ordinal * 2;
					break;
				default:
					x = element.Ordinal * 3;
					break;
				}
				RankCounts[rank] = x;
				RankOffsetsY[rank] = y;
			}
			if (!BuildSuitAndRankImages()) {
				return -1;
			}
			element = Elements[1];
			// The base is tinted only when the style asks for it and real pixels are loaded. Each
			// pixel's smallest channel is scaled by the primary colour, so (200, 180, 220) with
			// primary (1, 0.5, 0.25) becomes (180, 90, 45).
			if (ActiveStyle.IsVisible && element.IsLocked && element.Payload.Pixels != null) {
				for (int j = 0; j < element.Payload.Width; j++) {
					for (int k = 0; k < element.Payload.Height; k++) {
						ref var pixel = ref element.Payload.Pixels[k * element.Payload.Width + j];
						byte min = pixel.Red;
						if (pixel.Green < min) {
							min = pixel.Green;
						}
						if (pixel.Blue < min) {
							min = pixel.Blue;
						}
						int red = (int)((float)min * ActiveStyle.ColourPrimary.R);
						int green = (int)((float)min * ActiveStyle.ColourPrimary.G);
						int blue = (int)((float)min * ActiveStyle.ColourPrimary.B);
						pixel.Red = (byte)red;
						pixel.Green = (byte)green;
						pixel.Blue = (byte)blue;
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Needs the suit and rank elements loaded. For each of the four suits it copies both
		/// sheets into new images, then tints the rank copy, and also tints the suit copy unless
		/// ActiveStyle.IsEnabled is set.
		/// </summary>
		public bool BuildSuitAndRankImages() {
			CardElement suitElement = Elements[2];
			CardElement rankElement = Elements[3];
			if (!suitElement.IsLocked || suitElement.Payload.Pixels == null || !rankElement.IsLocked || rankElement.Payload.Pixels == null) {
				App.Log2.Error("Elements not ok");
				return false;
			}
			Core.TgaImage suitSource = suitElement.Payload;
			Core.TgaImage rankSource = rankElement.Payload;
			for (int i = 0; i < 4; i++) {
				// The new image starts opaque black and is overwritten pixel by pixel, so the
				// untinted copy remains when tinting is skipped.
				if (!SuitImages[i].CreateFilled(suitSource.Width, suitSource.Height, GridSize, new Engine.ColourRGBA(0f, 0f, 0f, 1f))) {
					return false;
				}
				for (int j = 0; j < suitSource.Height; j++) {
					for (int k = 0; k < suitSource.Width; k++) {
						SuitImages[i].Pixels[j * suitSource.Width + k] = suitSource.Pixels[j * suitSource.Width + k];
					}
				}
				if (!RankImages[i].CreateFilled(rankSource.Width, rankSource.Height, GridSize, new Engine.ColourRGBA(0f, 0f, 0f, 1f))) {
					return false;
				}
				for (int l = 0; l < rankSource.Height; l++) {
					for (int m = 0; m < rankSource.Width; m++) {
						RankImages[i].Pixels[l * rankSource.Width + m] = rankSource.Pixels[l * rankSource.Width + m];
					}
				}
				Engine.ColourRGB col = Engine.Colour.Black;
				// In two-colour mode suits 0 and 2 share ColourSecondary and suits 1 and 3 share
				// ColourHighlight. With four columns, suit 2 uses ColourTertiary and suit 3 uses
				// BlueColour.
				if (i == 0 || (i == 2 && !IsFourColumns())) {
					col = ActiveStyle.ColourSecondary;
				}
				else if (i == 2) {
					col = ActiveStyle.ColourTertiary;
				}
				else if (i == 1 || (i == 3 && !IsFourColumns())) {
					col = ActiveStyle.ColourHighlight;
				}
				else if (i == 3) {
					col = ActiveStyle.BlueColour;
				}
				if (!ActiveStyle.IsEnabled) {
					ApplyColourTint(col, suitSource, ref SuitImages[i]);
				}
				ApplyColourTint(col, rankSource, ref RankImages[i]);
			}
			return true;
		}

		/// <summary>
		/// Copies origData into target and then recolours by darkness. White stays white and black
		/// becomes col, while alpha is kept. Both images must have the same width, height and pixel
		/// count.
		/// </summary>
		public bool ApplyColourTint(in Engine.ColourRGB col, in Core.TgaImage origData, ref Core.TgaImage target) {
			if (origData == null || target == null) {
				App.Log2.ReportNotSetup(null);
				return false;
			}
			if (target.Width != origData.Width || target.Height != origData.Height || target.PixelCount != origData.PixelCount) {
				App.Log2.ReportIncorrectParameters(null);
				return false;
			}
			for (int i = 0; i < origData.Height; i++) {
				for (int j = 0; j < origData.Width; j++) {
					target.Pixels[i * origData.Width + j] = origData.Pixels[i * origData.Width + j];
				}
			}
			int red = (int)(255f * col.R);
			if (red > 255) {
				red = 255;
			}
			int green = (int)(255f * col.G);
			if (green > 255) {
				green = 255;
			}
			int blue = (int)(255f * col.B);
			if (blue > 255) {
				blue = 255;
			}
			// These values are the complement of each channel. For col (1, 0, 0) they are red 0,
			// green 255 and blue 255.
			red = 255 - red;
			green = 255 - green;
			blue = 255 - blue;
			for (int k = 0; k < origData.Height; k++) {
				for (int l = 0; l < origData.Width; l++) {
					int index = k * origData.Width + l;
					ref Core.TgaImage.Pixel source = ref origData.Pixels[index];
					byte min = source.Red;
					if (source.Green < min) {
						min = source.Green;
					}
					if (source.Blue < min) {
						min = source.Blue;
					}
					// min now measures darkness. A grey 128 pixel gives darkness 127 and becomes
					// (255, 128, 128) with the colour above, while a black pixel becomes (255, 0,
					// 0).
					min = (byte)(255 - min);
					target.Pixels[index].Red = (byte)(255 - (byte)((int)min * red / 255));
					target.Pixels[index].Green = (byte)(255 - (byte)((int)min * green / 255));
					target.Pixels[index].Blue = (byte)(255 - (byte)((int)min * blue / 255));
					target.Pixels[index].Alpha = source.Alpha;
				}
			}
			return true;
		}

		/// <summary>
		/// Releases any earlier data for the slot before reloading it, so each call starts from an
		/// unloaded slot. It returns true without loading anything for skipped element 4, empty
		/// slots 5 to 7, and a failed element 9.
		/// </summary>
		public bool LoadElement2(int element) {
			if (element < 0 || element >= 11) {
				return false;
			}
			CardElement part = Elements[element];
			if (part.IsLocked) {
				part.Payload.Release();
				part.Ordinal = 0;
				part.Rank3 = 0;
				part.IsLocked = false;
			}
			if (element == 4 && ActiveStyle.Flags == 0) {
				return true;
			}
			if (App.StringExtensions.IsNullOrEmpty(part.Title) && (element == 5 || element == 6 || element == 7)) {
				return true;
			}
			if (!LoadElement(element)) {
				if (element == 9) {
					return true;
				}
				App.Log2.Error("Could not load element " + element + " (" + part.Title + ").");
				return false;
			}
			// Data with no pixels or a zero size is released and the slot stays unlocked. That
			// makes BuildElements replace it with its transparent placeholder.
			if (part.Payload.Pixels == null || part.Payload.Width <= 0 || part.Payload.Height <= 0) {
				App.Log2.Error("Invalid tga data");
				part.Payload.Release();
				part.Ordinal = 0;
				part.Rank3 = 0;
				return false;
			}
			// Ordinal and Rank3 start as the full image size. BuildElements later divides them
			// into cell sizes for the sheet elements.
			part.Ordinal = part.Payload.Width;
			part.Rank3 = part.Payload.Height;
			part.IsLocked = true;
			return true;
		}

    }
}
