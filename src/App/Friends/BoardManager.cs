/*
 * Manages the artwork behind a board. On desktop it builds a square table image and a background
 * image in memory from a tiled picture plus a colour gradient, uploads them to textures and maps
 * the table onto a 5 by 4 grid mesh. On phone and tablet it loads one stock JPEG or a custom TGA
 * as a screen-space texture. Custom desktop settings are stored as .brd text files in two folders:
 * RefreshBoards lists them into the fixed-size boardNames and boardSources arrays after the
 * MinSetIndex reserved slots, and SaveBoardFile writes them. The current BackgroundSettings, the
 * setOptions selections and the quality level are shared by all the build and draw methods.
 * Textures must be built by CreateBoardTexture or CreateBackgroundTexture before DrawBoard shows
 * them, and the gradient pass needs ShadeTexel's settings mode to run before its per-texel mode.
 */
using System.Reflection;

using Microsoft.Xna.Framework;

using App;
using Hud;
using Core;

namespace App.Friends
{
	/// <summary>
	/// Construction takes the game and a user folder name and creates empty texture holders; no
	/// board files are read until RefreshBoards or LoadBoardList runs.
	/// </summary>
	public class BoardManager
	{
		/// <summary>
		/// Capacity of boardNames and boardSources. RefreshBoards and IsValidBoardFile both stop
		/// adding boards once boardCount reaches it, so at most 41 files are listed after the 9
		/// reserved slots.
		/// </summary>
		public const int MaxBoards = 50;
		public const int DefaultBoardCount = 12;
		/// <summary>
		/// GetBackgroundSize treats a playing-area side at or below this fraction as unset and uses
		/// the full size of 1 instead.
		/// </summary>
		public const float SmallSizeThreshold = 0.4f;

		/// <summary>
		/// Board indices below this have no .brd file. RefreshBoards starts listing files at this
		/// index, and ApplyCurrentBoard and DeleteCurrentBoard do nothing for lower selections.
		/// presetBackgrounds holds nine entries, the same number.
		/// </summary>
		public const int MinSetIndex = 9;
        /// <summary>
        /// This is the loop bound in GetBackgroundIndex, so it must equal the length of
        /// backgroundOptions, which is 31 entries.
        /// </summary>
        public const int BackgroundNameCount = 31; // Total number of backgrounds

		/// <summary>
		/// Pairs the name stored in settings and board files with the file name, without extension,
		/// of a built-in texture under boardsPath.
		/// </summary>
		public class BackgroundOption
		{
			public string DisplayName;
			public string TextureName;
		}

		/// <summary>
		/// Phone and tablet board image folders. LoadBoardList and GetBoardImagePath choose one by
		/// the active display mode.
		/// </summary>
		public const string HdBackgroundPath = "Content/Backgrounds/Tablet/HD";
        public const string LqBackgroundPath = "Content/Backgrounds/Tablet/LQ";
		public const string PhoneBackgroundPath = "Content/Backgrounds/Phone";

		public const string ImageExtension = ".jpg";
		private AppGame game;
		private string userFolderName;
		private bool boardsLoaded;

		/// <summary>
		/// Texture file names without extension; GetBackgroundTexturePath adds boardsPath in front
		/// and boardImageExtension at the end.
		/// </summary>
		private const string TexCement = "Cement",
							 TexGlass = "Glass",
							 TexMetal1 = "Metal1",
							 TexMetal2 = "Metal2",
							 TexMetal3 = "Metal3",
							 TexPaper = "Paper",
							 TexPond = "Pond",
							 TexStone1 = "Stone1",
							 TexStone2 = "Stone2",
							 TexStone3 = "Stone3",
							 TexBlinds = "Blinds",
							 TexCheckered = "Checkered",
							 TexLeather = "Leather",
							 TexMetal4 = "Metal4",
                             TexPlain = "Plain",
                             TexSea = "Sea",
							 TexWood1 = "Wood1",
							 TexWood2 = "Wood2",
							 TexWood3 = "Wood3",
							 TexWood4 = "Wood4",
							 TexWood5 = "Wood5",
							 TexVelvet1 = "Velvet1",
							 TexVelvet2 = "Velvet2",
							 TexVelvet3 = "Velvet3",
							 TexVelvet4 = "Velvet4",
							 TexVelvetWoodBorder1 = "VelvetWoodBorder1",
							 TexVelvetWoodBorder2 = "VelvetWoodBorder2",
							 TexVelvetWoodBorder3 = "VelvetWoodBorder3",
							 TexVelvetWoodBorder4 = "VelvetWoodBorder4",
							 TexWoodTable = "WoodTable",
							 TexGreenFelt = "GreenFelt";

        /// <summary>
        /// Column and row counts of the desktop mesh grid. UpdateBoardGeometry writes the literals
        /// 5 and 4 and the matching 0.2 and 0.25 texture steps directly, so these values and that
        /// loop have to change together.
        /// </summary>
        private const int GridColumns = 5;

        private const int GridRows = 4;

        /// <summary>
        /// Order matters. GetBackgroundIndex returns positions in this array, and index 0 ("None",
        /// the Plain texture) is the fallback for empty or unknown names. Lookups match
        /// DisplayName, so settings store names such as "Wood &amp; Velvet 1" rather than texture
        /// file names.
        /// </summary>
        public readonly BackgroundOption[] backgroundOptions = new BackgroundOption[] {
			new BackgroundOption() {
				DisplayName = "None",
				TextureName = TexPlain
			},
			new BackgroundOption() {
				DisplayName = "Blinds",
				TextureName = TexBlinds
			},
			new BackgroundOption() {
				DisplayName = "Cement",
				TextureName = TexCement
			},
			new BackgroundOption() {
				DisplayName = "Checkered",
				TextureName = TexCheckered
			},
            new BackgroundOption() {
				DisplayName = "Glass",
				TextureName = TexGlass
			},
			new BackgroundOption() {
				DisplayName = "Leather",
				TextureName = TexLeather
			},
			new BackgroundOption() {
				DisplayName = "Metal 1",
				TextureName = TexMetal1
			},
			new BackgroundOption() {
				DisplayName = "Metal 2",
				TextureName = TexMetal2
			},
			new BackgroundOption() {
				DisplayName = "Metal 3",
				TextureName = TexMetal3
			},
			new BackgroundOption() {
				DisplayName = "Metal 4",
				TextureName = TexMetal4
			},
			new BackgroundOption() {
				DisplayName = "Paper",
				TextureName = TexPaper
			},
    		new BackgroundOption() {
				DisplayName = "Pond",
				TextureName = TexPond
			},
    		new BackgroundOption() {
				DisplayName = "Sea",
				TextureName = TexSea
			},
    		new BackgroundOption() {
				DisplayName = "Stone 1",
				TextureName = TexStone1
			},
			new BackgroundOption() {
				DisplayName = "Stone 2",
				TextureName = TexStone2
			},
    		new BackgroundOption() {
				DisplayName = "Stone 3",
				TextureName = TexStone3
			},
    		new BackgroundOption() {
				DisplayName = "Wood 1",
				TextureName = TexWood1
			},
			new BackgroundOption() {
				DisplayName = "Wood 2",
				TextureName = TexWood2
			},
			new BackgroundOption() {
				DisplayName = "Wood 3",
				TextureName = TexWood3
			},
			new BackgroundOption() {
				DisplayName = "Wood 4",
				TextureName = TexWood4
			},
			new BackgroundOption() {
				DisplayName = "Wood 5",
				TextureName = TexWood5
			},
			new BackgroundOption() {
				DisplayName = "Velvet 1",
				TextureName = TexVelvet1
			},
			new BackgroundOption() {
				DisplayName = "Velvet 2",
				TextureName = TexVelvet2
			},
			new BackgroundOption() {
				DisplayName = "Velvet 3",
				TextureName = TexVelvet3
			},
			new BackgroundOption() {
				DisplayName = "Velvet 4",
				TextureName = TexVelvet4
			},
			new BackgroundOption() {
				DisplayName = "Green Felt",
				TextureName = TexGreenFelt
			},
			new BackgroundOption() {
				DisplayName = "Wood & Velvet 1",
				TextureName = TexVelvetWoodBorder1
			},
			new BackgroundOption() {
				DisplayName = "Wood & Velvet 2",
				TextureName = TexVelvetWoodBorder2
			},
			new BackgroundOption() {
				DisplayName = "Wood & Velvet 3",
				TextureName = TexVelvetWoodBorder3
			},
			new BackgroundOption() {
				DisplayName = "Wood & Velvet 4",
				TextureName = TexVelvetWoodBorder4
			},
			new BackgroundOption() {
				DisplayName = "Wood Table",
				TextureName = TexWoodTable
			}
		};

        /// <summary>
        /// For each board index, the folder of its .brd file: -1 for no file, 0 for the documents
        /// folder and 1 for the app-data folder. The value is passed as the k argument of
        /// BuildBoardPath.
        /// </summary>
        public sbyte[] boardSources = new sbyte[MaxBoards];

        /// <summary>
        /// Phone and tablet board images found by LoadBoardList, in listing order; the index
        /// returned by GetSelectedBoard points into this list.
        /// </summary>
        public System.Collections.Generic.List<BoardEntry> boardEntries = new System.Collections.Generic.List<BoardEntry>();

		/// <summary>
		/// Number of used slots in boardNames and boardSources on desktop. It starts at MinSetIndex
		/// and grows by one for each listed .brd file.
		/// </summary>
		public short boardCount;

        /// <summary>
        /// Names for the desktop board indices. Custom boards get their file name without the .brd
        /// extension, and every slot starts as "Default Board N", numbered from 1.
        /// </summary>
        public string[] boardNames = new string[MaxBoards];

		/// <summary>
		/// Size multiplier for each table shape, indexed by BackgroundSettings.TableShape in
		/// UpdateBoardGeometry. There are 12 entries, so shapes 0 to 11 are valid, and only shape
		/// 11 is scaled down.
		/// </summary>
		public readonly float[] shapeScales = new float[]
		{
			1f,
			1f,
			1f,
			1f,
			1f,
			1f,
			1f,
			1f,
			1f,
			1f,
			1f,
			0.972f
        };

	    /// <summary>
	    /// A mutable struct held in a field, so an assignment such as setOptions.CurSetDesktop = n
	    /// changes this manager's own copy directly.
	    /// </summary>
	    public SetsOptions setOptions;

		/// <summary>
		/// Nine ready-made settings. Texture names here are display names that GetBackgroundIndex
		/// looks up. Fields left unset keep the BackgroundSettings(false) values of zero, null or
		/// black; for example, a zero BackgroundType means no background picture.
		/// </summary>
		public readonly BackgroundSettings[] presetBackgrounds = new BackgroundSettings[]
		{
			new BackgroundSettings(false)
			{
				// TableShape selects both the shape image, numbered TableShape + 1 in its file
				// name, and the shapeScales entry, so it must stay between 0 and 11.
				TableType = 1,
				TableTextureName = "Wood & Velvet 1",
				BackgroundColour1 = new Engine.ColourRGB(0.077f, 0.168f, 0.125f),
				TableLit = true,
				TableShape = 5,
				PlayingAreaHeight = 0.938f,
				PlayingAreaWidth = 0.952f,
			},

			new BackgroundSettings(false)
			{
				TableType = 1,
				TableTextureName = "Wood & Velvet 2",
				BackgroundColour1 = new Engine.ColourRGB(0.051f, 0.083f, 0.068f),
				TableLit = true,
				TableShape = 5,
				PlayingAreaHeight = 0.926f,
				PlayingAreaWidth = 0.946f,
			},

			new BackgroundSettings(false)
			{
				BackgroundType = 1,
				BackgroundTextureName = "Metal 1",
				BackgroundTilingX = 2,
				TableType = 1,
				TableTextureName = "Stone 1",
				TableColour1 = new Engine.ColourRGB(0.338f, 0.338f, 0.338f),
				TableColour2 = new Engine.ColourRGB(0.5f, 0.5f, 0.5f),
				TableGradientType = 1,
				TableShape = 0,
				TableTilingX = 2,
				TableTilingY = 2,
				TableLit = false,
				PlayingAreaHeight = 0.988f,
				PlayingAreaWidth = 0.989f,
			},

			new BackgroundSettings(false)
			{
				BackgroundType = 1,
				BackgroundTextureName = "Metal 4",
				BackgroundColour1 = new Engine.ColourRGB(0.381f, 0.381f, 0.381f),
				BackgroundColour2 = new Engine.ColourRGB(0.343f, 0.343f, 0.343f),
				BackgroundGradientType = 2,
				BackgroundTilingX = 2,
				TableType = 1,
				TableTextureName = "Metal 4",
				TableColour1 = new Engine.ColourRGB(0.433f, 0.381f, 0.381f),
				TableColour2 = new Engine.ColourRGB(0.5f, 0.5f, 0.5f),
				TableGradientType = 2,
				TableShape = 9,
				TableTilingX = 1,
				TableTilingY = 1,
				PlayingAreaHeight = 0.908f,
				PlayingAreaWidth = 0.913f,
			},

			new BackgroundSettings(false)
			{
				BackgroundColour1 = new Engine.ColourRGB(0.079f, 0.117f, 0.117f),
				TableType = 1,
				TableTextureName = "Green Felt",
				TableColour1 = new Engine.ColourRGB(1f, 1f, 1f),
				TableColour2 = new Engine.ColourRGB(0.5f, 0.5f, 0.5f),
				TableShape = 11,
				TableLit = false,
				PlayingAreaHeight = 0.939f,
				PlayingAreaWidth = 0.942f,
			},

			new BackgroundSettings(false)
			{
				BackgroundColour1 = new Engine.ColourRGB(0.179f, 0.142f, 0.119f),
				TableType = 1,
				TableTextureName = "Wood 1",
				TableColour1 = new Engine.ColourRGB(0.729f, 0.574f, 0.484f),
				TableColour2 = new Engine.ColourRGB(0.684f, 0.574f, 0.497f),
				TableShape = 3,
				TableTilingY = 1,
				TableLit = true,
				PlayingAreaHeight = 0.933f,
				PlayingAreaWidth = 0.932f,
			},

			new BackgroundSettings(false)
			{
				BackgroundColour1 = new Engine.ColourRGB(0.311f, 0.402f, 0.439f),
				TableType = 1,
				TableTextureName = "Checkered",
				TableColour1 = new Engine.ColourRGB(0.445f, 0.632f, 0.819f),
				TableColour2 = new Engine.ColourRGB(0.342f, 0.342f, 0.716f),
				TableGradientType = 1,
				TableShape = 3,
				TableTilingX = 1,
				TableTilingY = 1,
				TableLit = true,
				PlayingAreaHeight = 0.953f,
				PlayingAreaWidth = 0.956f,
			},

			new BackgroundSettings(false)
			{
				BackgroundType = 1,
				BackgroundTextureName = "None",
				BackgroundColour1 = new Engine.ColourRGB(0.731f, 0.68f, 0.493f),
				BackgroundColour2 = new Engine.ColourRGB(0.541f, 0.518f, 0.443f),
				BackgroundGradientType = 2,
				BackgroundTilingX = 2,
				TableType = 1,
				TableTextureName = "Wood 4",
				TableColour1 = new Engine.ColourRGB(0.5f, 0.5f, 0.75f),
				TableColour2 = new Engine.ColourRGB(0.5f, 0.5f, 0.5f),
				TableShape = 1,
				TableTilingX = 4,
				TableTilingY = 2,
				TableLit = false,
				PlayingAreaHeight = 0.947f,
				PlayingAreaWidth = 0.951f,
			},

			new BackgroundSettings(false)
			{
				TableType = 1,
				TableTextureName = "Wood Table",
				TableColour1 = new Engine.ColourRGB(1f, 1f, 1f),
				TableColour2 = new Engine.ColourRGB(0.5f, 0.5f, 0.5f),
				TableShape = 0,
				TableExtraWidth = 0.665f,
                TableExtraHeight = 0.09f,
				TableLit = true,
			},
		};

		/// <summary>
		/// GetBoardStatus uses this to fill a new board file, and ResetBackground copies it as the
		/// default values.
		/// </summary>
		public readonly BackgroundSettings defaultBackground = new BackgroundSettings(true);

		/// <summary>
		/// The normal given to every vertex of the board mesh.
		/// </summary>
		private readonly Vector3 boardNormal = new Vector3(0f, 0f, -1f);

		/// <summary>
		/// Desktop table rectangle set by SetBoardLayout, starting as the unit square;
		/// UpdateBoardGeometry scales it into the mesh.
		/// </summary>
		private Engine.Dimension tableArea;
		/// <summary>
		/// Texture size level set by SetQuality: 3 gives 4096, 2 gives 2048, 1 gives 1024 and any
		/// other value gives 512 pixels square.
		/// </summary>
		private sbyte quality;
		private Engine.Dimension mobileArea;
		/// <summary>
		/// Set by ApplyLayout and cleared by SetBoardLayout for mobile layouts. When set, the
		/// mobile texture fills a fixed 640 by 480 rectangle instead of mobileArea.
		/// </summary>
		private bool mobileFullScreen;
		public ManagedTexture desktopTexture;
		public ManagedTexture backgroundTexture;
		public VertexBuffer boardMesh;
		public ManagedTexture mobileTexture;
		public ManagedTexture tableTexture;
		/// <summary>
		/// Gradient state filled by ShadeTexel's settings mode and read by its per-texel mode, so
		/// the settings call must come first.
		/// </summary>
		private ShadeParameters shadeParams;
		/// <summary>
		/// Limits the missing-texture message in DrawBoard to ten log entries.
		/// </summary>
		private int errorCount;

		/// <summary>
		/// The string argument becomes the user folder name that BuildBoardPath uses for the
		/// documents board folder. Every slot of boardNames and boardSources is filled here, but no
		/// board file is read.
		/// </summary>
		public BoardManager(AppGame i, string j)
		{
			game = i;

			Log2.Assert(game != null, "No program");

			userFolderName = j;

			CreateTextures();

			// Only the reserved indices count as boards until RefreshBoards lists files.
			boardCount = MinSetIndex;

            // Starts with a lit Blinds table, no gradient and no background picture.
            currentBackground = new BackgroundSettings(true);

			for (int k = 0; k < MaxBoards; k++)
			{
				boardNames[k] = "Default Board " + (k + 1).ToString();
			}

			for (int m = 0; m < MaxBoards; m++)
			{
				boardSources[m] = -1;
			}

			boardsLoaded = false;

			boardEntries.Clear();

			// The default desktop selection is 1, below MinSetIndex, so no board file is written
			// until a custom board is chosen.
			setOptions = DefaultSetsOptions();
		}

		/// <summary>
		/// Drops the list and the texture references without calling ReleaseTexture;
		/// DisposeTextures is the method that releases texture data.
		/// </summary>
		~BoardManager()
		{
			boardEntries.Clear();

			ReleaseTextureReferences();
		}

        /// <summary>
        /// The settings that every build, geometry and draw method reads through
        /// GetCurrentBackground.
        /// </summary>
        public BackgroundSettings currentBackground;

		/// <summary>
		/// Rebuilds the desktop board list from the .brd files in the documents and app-data board
		/// folders and returns the new count. It then clamps the desktop selection and calls
		/// ApplyCurrentBoard, which writes currentBackground into the selected custom board's file.
		/// </summary>
		public int RefreshBoards()
		{
			boardCount = MinSetIndex;

			// Only the first MinSetIndex sources are reset. Slots at or past the new count keep
			// their old values but lie outside boardCount.
			for (int k = 0; k < boardCount; k++)
			{
				boardSources[k] = -1;
			}

			// Index 0 is the documents folder and index 1 the app-data folder, matching the values
			// stored in boardSources.
			string[] dirs = new string[2]
			{
				BuildBoardPath(null, false, 0),
				BuildBoardPath(null, false, 1)
			};

			// When both paths resolve to the same folder, the second is dropped so its files are
			// not listed twice.
			if (dirs[1] != null && StringExtensions.EqualsNullSafe(dirs[1], dirs[0]))
			{
				dirs[1] = null;
			}

			for (sbyte m = 0; m <= 1; m++)
			{
				string dir = dirs[m];

				if (StringExtensions.IsNotNullOrEmpty(dir) && DataFile.DirectoryExists(dir, false))
				{
					DirectoryLister lister = new DirectoryLister();
					// IsValidBoardFile filters the entries: it rejects them once boardCount
					// reaches MaxBoards and accepts only existing files ending in .brd.
					if (lister.OpenDir2(dir, new DirectoryLister.EntryFilter(IsValidBoardFile), true))
					{
						if (lister.PrepareToGetFilenames())
						{
							string g = null;

							// The loop ends at the first null or empty name returned by the
							// lister.
							do
							{
								g = lister.GetNextFilename();

								if (StringExtensions.IsNotNullOrEmpty(g))
								{
									int length = g.Length;

									// Strips the four-character extension, so "Green.brd" becomes
									// "Green"; names of four characters or fewer are kept whole.
									if (length > 4)
									{
										g = g.Substring(0, length - 4);
									}

									// This MaxBoards check keeps the arrays in bounds even if the
									// filter accepted more names than fit.
									if (StringExtensions.IsNotNullOrEmpty(g) && boardCount < MaxBoards)
									{
										boardNames[boardCount] = g;
										boardSources[boardCount] = m;
										boardCount ++;
									}
								}
							} while(StringExtensions.IsNotNullOrEmpty(g));

							lister.EndGetFilenames();
						}

						lister.CloseDir();
					}
				}
			}

			// An out-of-range selection moves to the last board. With no files found this is index
			// 8, a reserved index, so ApplyCurrentBoard below writes nothing.
			if (setOptions.CurSetDesktop < 0 || setOptions.CurSetDesktop >= boardCount)
			{
				setOptions.CurSetDesktop = (short)(boardCount - 1);
			}

			ApplyCurrentBoard();

			return (int)(boardCount);
		}

		/// <summary>
		/// Creates a board file named i in the app-data folder. Returns 0 for an empty name, an
		/// unusable path or a failed write, -1 when the file already exists, and 1 after writing
		/// defaultBackground into a new file.
		/// </summary>
		public sbyte GetBoardStatus(string i)
		{
			if (i == null || StringExtensions.IsNullOrEmpty(i))
			{
				return 0;
			}

            string hm = BuildBoardPath(i, true, 1);

			if (StringExtensions.IsNullOrEmpty(hm))
			{
				return 0;
			}
			if (DataFile.FileExists(hm, false))
			{
				return -1;
			}

			if (SaveBoardFile(i, in defaultBackground, 1))
			{
				return 1;
			}
			else
			{
				return 0;
			}

		}

		/// <summary>
		/// Searches the first boardCount names in order and returns the first matching index, or
		/// -1.
		/// </summary>
		public short FindBoardIndex(string i)
		{
			for (short j = 0; j < boardCount; j ++)
			{
				if (StringExtensions.EqualsNullSafe(boardNames[j], i))
				{
					return j;
				}
			}

			return -1;
		}

		/// <summary>
		/// Writes currentBackground into the selected custom board's file, in the folder recorded
		/// in boardSources. Returns false without writing for reserved indices; a true result does
		/// not report whether the save itself succeeded.
		/// </summary>
		public bool ApplyCurrentBoard()
		{
			int a = setOptions.CurSetDesktop;

			if (a < MinSetIndex)		// If not custom board
			{
				return false;
			}

			SaveBoardFile(boardNames[a], in currentBackground, boardSources[a]);

			return true;
		}

		/// <summary>
		/// Replaces the .brd file for name i in folder j. Each setting becomes one "KEY: values"
		/// line, with colours as three space-separated channels and TableLit as 1 or 0, for example
		/// "TABLE_LIT: 1". Returns false for an empty name, null settings, a bad path, or a file
		/// that cannot be created or prepared.
		/// </summary>
		public bool SaveBoardFile(string i, in BackgroundSettings s, sbyte j)
		{
			if (i == null || StringExtensions.IsNullOrEmpty(i) || s == null)
			{
				return false;
			}

			string dir = BuildBoardPath(i, true, j);

			if (StringExtensions.IsNullOrEmpty(dir))
			{
				return false;
			}

			// The old file is deleted before Create, so any failure from here on leaves no board
			// file at all.
			if (DataFile.FileExists(dir, false))
			{
				DataFile.DeleteFile(dir, true);
			}

			DataFile file = new DataFile();

			if (!file.Create(dir, false))
			{
				return false;
			}

			// When the writer cannot be prepared, the file is closed and removed so no empty board
			// file is left behind.
			if (!file.PrepareWriter())
			{
				file.Close();
				DataFile.DeleteFile(dir, true);

				return false;
			}

            // The order of these keys is the layout of a board file.
            file.WriteLine2("BG_TYPE: " + s.BackgroundType);
			file.WriteLine2("BG_FILENAME: " + s.BackgroundFileName);
			file.WriteLine2("BG_STD_TEX: " + s.BackgroundTextureName);
			file.WriteLine2("BG_COL_1: " + s.BackgroundColour1.R + " " + s.BackgroundColour1.G + " " + s.BackgroundColour1.B);
			file.WriteLine2("BG_COL_2: " + s.BackgroundColour2.R + " " + s.BackgroundColour2.G + " " + s.BackgroundColour2.B);
			file.WriteLine2("BG_GRADIENT_TYPE: " + s.BackgroundGradientType);
			file.WriteLine2("BG_TILING: " + s.BackgroundTilingX + " " + s.BackgroundTilingY);
			file.WriteLine2("TABLE_TYPE: " + s.TableType);
			file.WriteLine2("TABLE_FILENAME: " + s.TableFileName);
			file.WriteLine2("TABLE_STD_TEX: " + s.TableTextureName);
			file.WriteLine2("TABLE_COL_1: " + s.TableColour1.R + " " + s.TableColour1.G + " " + s.TableColour1.B);
			file.WriteLine2("TABLE_COL_2: " + s.TableColour2.R + " " + s.TableColour2.G + " " + s.TableColour2.B);
			file.WriteLine2("TABLE_GRADIENT_TYPE: " + s.TableGradientType);
			file.WriteLine2("TABLE_SHAPE: " + s.TableShape);
			file.WriteLine2("TABLE_TILING: " + s.TableTilingX + " " + s.TableTilingY);
			file.WriteLine2("TABLE_EXTRA_SIZE: " + s.TableExtraWidth + " " + s.TableExtraHeight);
			file.WriteLine2("TABLE_PLAYING_AREA: " + s.PlayingAreaWidth + " " + s.PlayingAreaHeight);
			file.WriteLine2("TABLE_LIT: " + (s.TableLit ? "1" : "0"));
			file.Close();

			return true;
		}

		/// <summary>
		/// Deletes the selected custom board's file, returns the desktop selection to its default
		/// and lists the boards again. Reserved selections and unusable paths do nothing.
		/// </summary>
		public void DeleteCurrentBoard()
		{
			int i = setOptions.CurSetDesktop;

			if (i < MinSetIndex)		// If not custom board
			{
				return;
			}

            string dir = BuildBoardPath(boardNames[i], false, boardSources[i]);

			if (StringExtensions.IsNullOrEmpty(dir))
			{
				return;
			}

			DataFile.DeleteFile(dir, true);

			// The selection is reset first so that the RefreshBoards call below sees an index
			// under MinSetIndex. Its ApplyCurrentBoard step then writes no file, and the deleted
			// board is not recreated.
			setOptions.CurSetDesktop = DefaultSetsOptions().CurSetDesktop;

			RefreshBoards();
		}

		/// <summary>
		/// Returns the shared object itself, so changes made through it alter what the build and
		/// draw methods use.
		/// </summary>
		public BackgroundSettings GetCurrentBackground()
		{
			return currentBackground;
		}

		/// <summary>
		/// Overwrites the given object's members with those of defaultBackground in place; a null
		/// reference is ignored.
		/// </summary>
		public void ResetBackground(ref BackgroundSettings i)
		{
			if (i == null)
			{
				return;
			}

			i.CopyFrom(in defaultBackground);
		}

		/// <summary>
		/// Maps a display name to its position in backgroundOptions: "Blinds" gives 1 and "Metal 1"
		/// gives 6. A null or empty name gives 0 without a log entry; an unknown name is logged and
		/// also gives 0.
		/// </summary>
		public int GetBackgroundIndex(string i)
		{
			if (i == null || StringExtensions.IsNullOrEmpty(i))
			{
				return 0;
			}

			for (int j = 0; j < BackgroundNameCount; j++)
			{
				if (StringExtensions.EqualsNullSafe(backgroundOptions[j].DisplayName, i))
				{
					return j;
				}
			}

			// A plain "Wood" name is treated as "Wood 1", index 16.
			if (StringExtensions.EqualsNullSafe(i, "Wood"))
			{
				return GetBackgroundIndex("Wood 1");
			}

			Log2.Error("Unknown name <" + i + ">");

			return 0;
		}

		/// <summary>
		/// Builds the file path of a built-in texture from its display name: "Metal 1" gives
		/// boardsPath + "/Metal1.jpg", and unknown names fall back to the Plain texture.
		/// </summary>
		public string GetBackgroundTexturePath(string i)
		{
			return boardsPath + "/" +
					backgroundOptions[GetBackgroundIndex(i)].TextureName + boardImageExtension;
		}

		/// <summary>
		/// Returns the board folder for source k, or the .brd file inside it when a non-empty name
		/// i is given. Sources above 0 use the app-data Boards folder with the j flag. Sources of 0
		/// or less use the documents Boards folder under the user folder name, and fall back to app
		/// data when that path is empty.
		/// </summary>
		public string BuildBoardPath(string i, bool j, sbyte k)
		{
            string hq = null;

			if (k > 0)
			{
				hq = game.GetAppDataSubFolder("Boards", j);
			}
			else
			{
				if (StringExtensions.IsNotNullOrEmpty(userFolderName))
				{
					hq = FolderPaths.GetDocumentsSubPath(userFolderName, "Boards", false);
				}

				if (StringExtensions.IsNullOrEmpty(hq))
				{
					hq = game.GetAppDataSubFolder("Boards", false);
				}
			}

			// Paths shorter than 26 or longer than 400 characters are logged and rejected with
			// null, which each caller here checks for.
			if (hq.Length < 26 || hq.Length > 400)
			{
				Log2.Error("Invalid dir <" + hq + ">");
				return null;
			}

			// A null name returns the folder itself, while an empty name is logged and gives null.
			// For the name "Green" the result is the folder plus "/Green.brd".
			if (i != null && StringExtensions.IsNotNullOrEmpty(i))
			{
				hq += "/";
				hq += i;
				hq += ".brd";
			}
			else if (i != null)
			{
				Log2.Error("Invalid name <" + i + ">");
				return null;
			}

			return hq;
		}

		/// <summary>
		/// Directory filter for RefreshBoards, where j is the entry name and k its folder. It
		/// accepts an entry only while the board arrays have room, the joined path exists as a file
		/// and it ends in .brd.
		/// </summary>
		public bool IsValidBoardFile(int i, string j, string k)
		{
			// Check the total number of Boards
			// for overflow of the array

			if (boardCount >= MaxBoards)
			{
				return false;
			}

			// Create the full path

			string hq = k + "/" + j;

			if (!DataFile.FileExists(hq, false))
			{
				return false;
			}

			// Confirm it's a .brd file

			int b = hq.Length;

			// A full path under five characters cannot hold a name plus the four-character .brd
			// suffix.
			if (b < 5)
			{
				return false;
			}

			if (!StringExtensions.EqualsNullSafe(hq.Substring(b - 4), ".brd"))
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// Phone and tablet only. Reports the current list size without loading the list, so it is
		/// 0 until LoadBoardList has run.
		/// </summary>
		public int GetBoardCount(int i)
		{
			if (!PlatformDetector.IsPhoneOrTablet())
			{
				Log2.Error("Should not be called.");
				return 0;
			}

			return boardEntries.Count;
		}

		/// <summary>
		/// Phone and tablet only. Loads the image list on first use and returns the board name at
		/// index i, or null for an out-of-range index.
		/// </summary>
		public string GetBoardName(int i)
		{
			if (!PlatformDetector.IsPhoneOrTablet())
			{
				Log2.Error("Should not be called.");
				return null;
			}

			if (!boardsLoaded)
			{
				LoadBoardList();
			}

			if (i < 0 || i >= boardEntries.Count)
			{
				return null;
			}

			if (StringExtensions.IsNullOrEmpty(boardEntries[i].BoardName))
			{
				Log2.ReportInternalError(null);
				return null;
			}

			return boardEntries[i].BoardName;
		}

		/// <summary>
		/// Builds the image path for board i in the folder of the active display mode. For example,
		/// a board named Sea in the HD tablet mode gives "Content/Backgrounds/Tablet/HD/Sea.jpg".
		/// Returns null when i is out of range or the device is not a phone or tablet.
		/// </summary>
		public string GetBoardImagePath(int i)
		{
			if (!PlatformDetector.IsPhoneOrTablet())
			{
				Log2.Error("Should not be called.");
				return null;
			}

			if (!boardsLoaded)
			{
				LoadBoardList();
			}

			if (i < 0 || i >= boardEntries.Count)
			{
				return null;
			}

			if (StringExtensions.IsNullOrEmpty(boardEntries[i].BoardName))
			{
				Log2.ReportInternalError(null);
				return null;
			}

			if (PlatformDetector.IsTabletHDActive())
			{
                return HdBackgroundPath + "/" + boardEntries[i].BoardName + ImageExtension;
			}
			if (PlatformDetector.IsTabletLQActive())
			{
                return LqBackgroundPath + "/" + boardEntries[i].BoardName + ImageExtension;
			}
			else
			{
                return PhoneBackgroundPath + "/" + boardEntries[i].BoardName + ImageExtension;
			}
		}

		/// <summary>
		/// Directory filter for LoadBoardList that accepts names of at least five characters ending
		/// in .jpg.
		/// </summary>
		private bool IsBackgroundImageFile(int i, string j, string k)
		{
			// Confirm .jpg after checking for minimum length

			int b = j.Length;

			if (b < 5)
			{
				return false;
			}

			return StringExtensions.EqualsNullSafe(j.Substring(b - ImageExtension.Length), ImageExtension);
		}

		/// <summary>
		/// Phone and tablet only. Replaces boardEntries with the .jpg names, extension stripped,
		/// found in the folder of the active display mode, then clamps the selected board. If the
		/// folder cannot be opened, the list stays empty and boardsLoaded is left as it was.
		/// </summary>
		public void LoadBoardList()
		{
			if (!PlatformDetector.IsPhoneOrTablet())
			{
				Log2.Error("Should not be called.");
				return;
			}

			boardEntries.Clear();

			DirectoryLister w = new DirectoryLister();

			if (PlatformDetector.IsTabletHDActive())
			{
				if (!w.OpenDir2(HdBackgroundPath, new DirectoryLister.EntryFilter(IsBackgroundImageFile), true))
				{
					return;
				}
			}
			else if (PlatformDetector.IsTabletLQActive())
			{
                if (!w.OpenDir2(LqBackgroundPath, new DirectoryLister.EntryFilter(IsBackgroundImageFile), true))
                {
                    return;
                }
            }
			else
			{
				if (!w.OpenDir2(PhoneBackgroundPath, new DirectoryLister.EntryFilter(IsBackgroundImageFile), true))
				{
					return;
				}
			}

			if (!w.PrepareToGetFilenames())
			{
				w.CloseDir();
				return;
			}

			string n = null;

			do
			{
				n = w.GetNextFilename();

				if (StringExtensions.IsNotNullOrEmpty(n))
				{
					int b = n.Length;

					// Drops the four-character extension, so "Sea.jpg" becomes "Sea".
					if (b > 4)
					{
						n = n.Substring(0, b - 4);
					}

					if (StringExtensions.IsNotNullOrEmpty(n))
					{
						boardEntries.Add(new BoardEntry() {BoardName = n});
					}
				}
			} while (StringExtensions.IsNotNullOrEmpty(n));

			w.EndGetFilenames();
			w.CloseDir();

			// An out-of-range selection moves to the last entry. With an empty list this stores
			// -1, and GetBoardImagePath answers that index with null.
			if (GetSelectedBoard() < 0 || GetSelectedBoard() >= boardEntries.Count)
			{
				SetSelectedBoard((short)(boardEntries.Count - 1));
			}

			boardsLoaded = true;
		}

		/// <summary>
		/// Tablet and phone keep separate selections in setOptions; the active device decides which
		/// one is read here and written by SetSelectedBoard.
		/// </summary>
		internal short GetSelectedBoard()
		{
			if (PlatformDetector.IsTabletActive())
			{
				return setOptions.CurSetTablet;
			}

			return setOptions.CurSetPhone;
		}

		internal void SetSelectedBoard(short i)
		{
			if (PlatformDetector.IsTabletActive())
			{
				setOptions.CurSetTablet = i;
			}
			else
			{
				setOptions.CurSetPhone = i;
			}
		}

		internal short GetDesktopSet()
		{
			return setOptions.CurSetDesktop;
		}

		internal void SetDesktopSet(short i)
		{
			setOptions.CurSetDesktop = i;
		}

		/// <summary>
		/// Returns the fraction of the screen given to the playing area. Without a table, or when
		/// both sides are at or below SmallSizeThreshold, the result is 1 by 1. A single small side
		/// is replaced by 1, so width 0.3 and height 0.9 give 1 by 0.9. The Wood Table preset sets
		/// neither side and so gives 1 by 1.
		/// </summary>
		public Engine.Size GetBackgroundSize()
		{
			if (!currentBackground.HasTable())
			{
				return new Engine.Size(1f, 1f);
			}

			if (currentBackground.PlayingAreaWidth <= SmallSizeThreshold && currentBackground.PlayingAreaHeight <= SmallSizeThreshold)
			{
				return new Engine.Size(1f, 1f);
			}
			else if (currentBackground.PlayingAreaWidth <= SmallSizeThreshold)
			{
				return new Engine.Size(1f, currentBackground.PlayingAreaHeight);
			}
			else if (currentBackground.PlayingAreaHeight <= SmallSizeThreshold)
			{
				return new Engine.Size(currentBackground.PlayingAreaWidth, 1f);
			}
			else
			{
				return new Engine.Size(currentBackground.PlayingAreaWidth, currentBackground.PlayingAreaHeight);
			}
		}

		/// <summary>
		/// Creates the four texture holders with no image, resets both layout rectangles to the
		/// unit square and sets quality to 0.
		/// </summary>
		private void CreateTextures()
		{
			desktopTexture = new ManagedTexture(game, null, false);
			backgroundTexture = new ManagedTexture(game, null, false);
			mobileTexture = new ManagedTexture(game, null, false);
			tableTexture = new ManagedTexture(game, null, false);

			tableArea = new Engine.Dimension(0, 0, 1f, 1f);
			quality = 0;

			mobileArea = new Engine.Dimension(0, 0, 1f, 1f);

			mobileFullScreen = false;
		}

		private void ReleaseTextureReferences()
		{
			desktopTexture = null;
			backgroundTexture = null;
			mobileTexture = null;
			tableTexture = null;
		}

		/// <summary>
		/// Stores a board rectangle for the given layout: j and k are the position, l and m the
		/// size. When set, n and o move the position back by half the width or height, so the given
		/// point becomes the centre; x 0.5 with width 0.4 and n set stores x 0.3. Mobile layouts go
		/// to mobileArea and leave full-screen mode; other layouts go to tableArea. The mesh is
		/// only rebuilt when UpdateBoardGeometry runs.
		/// </summary>
		public void SetBoardLayout(AppGame.Layout i, float j, float k, float l, float m, bool n, bool o)
		{
			if (game.IsMobile(i))
			{
				mobileFullScreen = false;

				mobileArea.X = j;
				mobileArea.Y = k;
				mobileArea.W = l;
				mobileArea.H = m;

				if (n)
				{
					mobileArea.X -= mobileArea.W / 2;
				}
				if (o)
				{
					mobileArea.Y -= mobileArea.H / 2;
				}
			}
			else
			{
				tableArea.X = j;
				tableArea.Y = k;
				tableArea.W = l;
				tableArea.H = m;

				if (n)
				{
					tableArea.X -= tableArea.W / 2;
				}
				if (o)
				{
					tableArea.Y -= tableArea.H / 2;
				}
			}
		}

		/// <summary>
		/// For mobile layouts this switches to the fixed full-screen rectangle; for other layouts
		/// it only reports that nothing is done.
		/// </summary>
		public void ApplyLayout(AppGame.Layout i)
		{
			if (game.IsMobile(i))
			{
				mobileFullScreen = true;
				return;
			}

			Log2.ReportNotImplemented(null);
		}

		/// <summary>
		/// Only stores the level; it takes effect on the next CreateBoardTexture or
		/// CreateBackgroundTexture call.
		/// </summary>
		public bool SetQuality(sbyte i)
		{
			quality = i;
			return true;
		}

		/// <summary>
		/// Builds the board texture. On phone and tablet it reloads the image list, picks the
		/// custom photo or the selected JPEG, and loads it into mobileTexture. On desktop it
		/// composes a square image, sized by quality, from the table picture, the gradient and the
		/// shape image, uploads it to desktopTexture and rebuilds the 40-triangle mesh. A TableType
		/// of 0 returns true with nothing built.
		/// </summary>
		public bool CreateBoardTexture()
		{
			if (PlatformDetector.IsPhoneOrTablet())
			{
				if (mobileTexture == null)
				{
					Log2.Error("No mobile tex.");
					return false;
				}

				// Make sure the index is OK and load the filename

				LoadBoardList();

				// An empty list still selects 0, which GetBoardImagePath turns into null and the
				// "No filename" failure below.
				if (GetSelectedBoard() < 0 || GetSelectedBoard() >= boardEntries.Count)
				{
					SetSelectedBoard(0);
				}

				mobileTexture.ReleaseTexture();

				string s = null;

				// A missing custom photo clears the flag and calls this method once more. The
				// second call takes the stock-image branch because the flag is now false, so the
				// recursion goes only one level deep.
				if (setOptions.UsingCustomPhoto)
				{
					s = game.GetAppDataFolder(true) + "/SelectedBoard.tga";

					if (!DataFile.FileExists(s, true))
					{
						setOptions.UsingCustomPhoto = false;
						return CreateBoardTexture();
					}
				}
				else
				{
					s = GetBoardImagePath(GetSelectedBoard());
				}

				if (s == null || StringExtensions.IsNullOrEmpty(s))
				{
					Log2.Error("No filename.");
					return false;
				}

				if (!mobileTexture.LoadImage(s, false, ManagedTexture.TextureAlphaMode.Auto))
				{
					return false;
				}

				// Placement is applied straight after loading, so the first draw uses the current
				// mobile rectangle.
				UpdateBoardGeometry();

				if (!mobileTexture.HasTexture())
				{
					Log2.ReportNotSetup(null);
					mobileTexture.ReleaseTexture();
					return false;
				}
			}
			else
			{
				BackgroundSettings f = GetCurrentBackground();

				if (f.TableType == 0)			// No Table
				{
					return true;
				}

				// The canvas starts as opaque mid-gray, and the picture and gradient passes below
				// work on top of it.
				TgaImage fye = new TgaImage();

				int ds = 0;

				if (quality == 3)
				{
					ds = 4096;
				}
				else if (quality == 2)
				{
					ds = 2048;
				}
				else if (quality == 1)
				{
					ds = 1024;
				}
				else
				{
					ds = 512;
				}

				if (!fye.CreateFilled(ds, ds, 32, new Engine.ColourRGBA(0.5f, 0.5f, 0.5f, 1f)))
				{
					Log2.Error("Could not create empty tga data");
					return false;
				}

				ManagedTexture def = new ManagedTexture(game, null, false);
				TgaImage defTga = new TgaImage();

				// Shape files are numbered from 1, so TableShape 0 loads boardShapePath + "1.png",
				// that is ".../Boards/BoardShape1.png".
				string dq = boardShapePath + (f.TableShape + 1) + shapeImageExtension;

				def.LoadImage(dq, true, ManagedTexture.TextureAlphaMode.RequireAlpha);

				// The shape image is copied into defTga and its texture released at once; only
				// this in-memory copy is used below.
				defTga.DrawTexture(def);
				def.ReleaseTexture();

				// Order matters: the gradient pass reads and rewrites the pixels that the picture
				// pass leaves.
				FillBackgroundTexture(false, fye);
				FillTextureRegions(false, fye);

				if (desktopTexture == null)
				{
					Log2.Error("No tex.");
					return false;
				}

				desktopTexture.ReleaseTexture();

				int ss = ds;
				int ac = ds;

				// CreateTexture takes the size by reference; the local copies keep ds itself
				// unchanged.
				if (!desktopTexture.CreateTexture(ref ss, ref ac, true, null))
				{
					Log2.Error("Could not create full empty texture");
					fye.Release();
					return false;
				}

				// The shape image is stretched from its own size over the whole canvas with
				// MinBlend. Without shape pixels this step is skipped and the canvas is uploaded
				// as it is.
				if (defTga.HasPixels())
				{
					fye.BlendTga(0, 0, defTga.Width, defTga.Height, defTga, 0, 0, fye.Width, fye.Height, false, false, TgaImage.BlendMode.MinBlend, false, 1.0f, false);
				}

				defTga.Release();

				if (!fye.WriteToTexture(desktopTexture))
				{
					Log2.Error("Could not fill full texture with data");
					desktopTexture.ReleaseTexture();
					fye.Release();
					return false;
				}

				fye.Release();

				// The old mesh is cleared before being replaced. The new one has 40 triangles, two
				// for each cell of the 5 by 4 grid that UpdateBoardGeometry fills.
				if (boardMesh != null)
				{
					boardMesh.Clear();
					boardMesh = null;
				}

				boardMesh = new VertexBuffer(game, VertexBuffer.VertexKind.PositionNormalTexture, 40, desktopTexture);

				UpdateBoardGeometry();
			}

			return true;
		}

		/// <summary>
		/// Positions the board. On phone and tablet it sets the mobile texture's rectangle. On
		/// desktop it writes the 40 triangles of boardMesh: tableArea is widened by TableExtraWidth
		/// and TableExtraHeight around its centre, scaled by the shape's shapeScales entry, and
		/// split into 5 columns and 4 rows of two textured triangles each.
		/// </summary>
		public void UpdateBoardGeometry()
		{
			if (PlatformDetector.IsPhoneOrTablet())
			{
				if (mobileTexture == null)
				{
					Log2.Error("No mobile tex.");
					return;
				}

				if (mobileFullScreen)
				{
					mobileTexture.SetRect(0f, 0f, 640f, 480f);
				}
				else
				{
					mobileTexture.SetScreenRect(in mobileArea);
				}
			}
			else
			{
                BackgroundSettings r = GetCurrentBackground();

				float sf = 1f;		// Scale factor

				// Extra width grows the table beyond tableArea; zero or negative values leave the
				// factor at 1.
				if (r != null && r.TableExtraWidth > 0f)
				{
					sf += r.TableExtraWidth;
				}

                float sfy = 1.0f;
				if (r != null && r.TableExtraHeight > 0)
				{
					sfy += r.TableExtraHeight;
				}

				if (boardMesh == null)
				{
					return;
				}

				float exts = shapeScales[r.TableShape];

				// Worked example for the Wood Table preset with tableArea at 0,0 and size 1 by 1,
				// shape 0 (scale 1): sf 1.665 gives w 1.665 and x -0.3325, and sfy 1.09 gives h
				// 1.09 and y -0.045. The extra size is split evenly on both sides.
				float w = tableArea.W * sf * exts;
				float h = tableArea.H * sfy * exts;
				// The position is scaled as well, so a shape scale below 1 also moves the table
				// toward the origin.
				float x = tableArea.X * exts;

				if (sf > 1f)
				{
					x -= (tableArea.W * sf * exts - tableArea.W * exts) / 2;
				}

				float y = tableArea.Y * exts;

				if (sfy > 1f)
				{
					y -= (tableArea.H * sfy * exts - tableArea.H * exts) / 2;
				}

				float w2 = w / 5;
				float h2 = h / 4;

				float tw = 0.2f;
				float th = 0.25f;

				for (int i = 0; i < 5; i++)
				{
					for (int j = 0; j < 4; j++)
					{

						// Texture steps are 0.2 and 0.25, one fifth and one quarter, matching the
						// 5 columns and 4 rows.
						float tx = tw * i;
						float ty = th * j;
						float tx2 = tx + tw;
						float ty2 = ty + th;

						// V is flipped, so grid row 0 samples the texture from v 1 down to 0.75.
						ty = 1.0f - ty;
						ty2 = 1.0f - ty2;

						// Cell (i, j) owns triangle 2 * (j * 5 + i) and the one after it; the last
						// cell, i 4 and j 3, uses 38 and 39.
						int index = (j * 5 + i) * 2;

						float x1 = x + w2 * i;
						float x2 = x1 + w2;
						float y1 = y + h2 * j;
						float y2 = y1 + h2;

						// Both triangles share the diagonal from (x1, y1) to (x2, y2) and together
						// cover the cell.
						boardMesh.SetTrianglePositions(index, new Vector3(x1, y1, 0f), new Vector3(x1, y2, 0f), new Vector3(x2, y2, 0f));
						boardMesh.SetTrianglePositions(index + 1, new Vector3(x1, y1, 0f), new Vector3(x2, y2, 0f), new Vector3(x2, y1, 0f));

						boardMesh.SetTriangleTextureCoordinates(index, new Vector2(tx, ty), new Vector2(tx, ty2), new Vector2(tx2, ty2));
						boardMesh.SetTriangleTextureCoordinates(index + 1, new Vector2(tx, ty), new Vector2(tx2, ty2), new Vector2(tx2, ty));

						boardMesh.SetTriangleNormals(index, in boardNormal, in boardNormal, in boardNormal);
						boardMesh.SetTriangleNormals(index + 1, in boardNormal, in boardNormal, in boardNormal);
					}
				}
			}
		}

		/// <summary>
		/// Builds the full-screen background texture from the background fields of
		/// currentBackground. It uses the same canvas sizes and the same picture-then-gradient
		/// order as the table, uploads the result and sets a 640 by 480 rectangle. A BackgroundType
		/// of 0 leaves the texture released and returns true.
		/// </summary>
		public bool CreateBackgroundTexture()
		{
			BackgroundSettings r = GetCurrentBackground();

			if (backgroundTexture == null)
			{
				Log2.Error("No tex.");

				return false;
			}

			backgroundTexture.ReleaseTexture();

			if (r.BackgroundType == 0)
			{
				return true;
			}

			TgaImage fya = new TgaImage();

			int ds = 0;

			if (quality == 3)
			{
				ds = 4096;
			}
			else if (quality == 2)
			{
				ds = 2048;
			}
			else if (quality == 1)
			{
				ds = 1024;
			}
			else
			{
				ds = 512;
			}

			if (!fya.CreateFilled(ds, ds, 32, new Engine.ColourRGBA(0.5f, 0.5f, 0.5f, 1f)))
			{
				Log2.Error("Could not create empty tga data");
				return false;
			}

			// Order matters as in CreateBoardTexture: the gradient pass works on the pixels the
			// picture pass left.
			FillBackgroundTexture(true, fya);
			FillTextureRegions(true, fya);

			backgroundTexture.ReleaseTexture();

			int l_ = ds;
			int t_ = ds;

			if (!backgroundTexture.CreateTexture(ref l_, ref t_, true, null))
			{
				Log2.Error("Could not create empty texture");
				fya.Release();
				return false;
			}

			if (!fya.WriteToTexture(backgroundTexture))
			{
				Log2.Error("Could not fill bg texture with data");
				fya.Release();
				return false;
			}

			fya.Release();

			backgroundTexture.SetRect(0f, 0f, 640f, 480f);

			return true;
		}

		/// <summary>
		/// Draws the background picture (i true) or the table picture (i false) into canvas l. Type
		/// 1 uses a built-in texture found by display name and type 2 the user's own file. Any
		/// other type, or an empty path, draws nothing and returns true. The tiling codes choose
		/// one stretched copy, two halves or four quarters along each axis.
		/// </summary>
		public bool FillBackgroundTexture(bool i, TgaImage l)
		{
            BackgroundSettings r = GetCurrentBackground();

            // The canvas must be at least 256 by 256 with 32 bits per pixel.
            if (l == null || l.Pixels == null || l.PixelCount <= 0 || l.Width < 256 || l.Height < 256 || l.BitsPerPixel != 32)
			{
				Log2.Error("Tga data is not ok.");
				return false;
			}

			int ft, st;
			string fb = null;

			if (i)
			{
                ft = r.BackgroundTilingX;
				st = r.BackgroundTilingY;

				if (r.BackgroundType == 1)
				{
					fb = GetBackgroundTexturePath(r.BackgroundTextureName);
				}
				else if (r.BackgroundType == 2)
				{
					DesktopHelper.EnsureRecentDocsLoaded();
					fb = r.BackgroundFileName;
				}
			}
			else
			{
				ft = r.TableTilingX;
				st = r.TableTilingY;

				if (r.TableType == 1)
				{
					fb = GetBackgroundTexturePath(r.TableTextureName);
				}
				else if (r.TableType == 2)
				{
					DesktopHelper.EnsureRecentDocsLoaded();
					fb = r.TableFileName;
				}
			}

			if (fb == null || StringExtensions.IsNullOrEmpty(fb))
			{
				return true;
			}

			if (!DataFile.FileExists(fb, false))
			{
				Log2.Error("File does not exist: <" + fb + ">");
				return false;
			}

			ManagedTexture def = new ManagedTexture(game, null, false);

            bool ok = false;
			ManagedTexture.ImageFormat fileType = ManagedTexture.GetImageFormat(fb, ManagedTexture.ImageFormat.Unknown);

			// JPEG and GIF files load with the Auto alpha mode; other formats load with the
			// Transparent mode and the true flag.
			if (fileType == ManagedTexture.ImageFormat.Jpg || fileType == ManagedTexture.ImageFormat.Gif)
			{
				ok = def.LoadImage(fb, false, ManagedTexture.TextureAlphaMode.Auto);
			}
			else
			{
				ok = def.LoadImage(fb, true, ManagedTexture.TextureAlphaMode.Transparent);
			}

			if (!ok)
			{
				Log2.Error("Could not load file <" + fb + ">");
				return false;
			}

            // Single texture

			if (ft <= 0 && st <= 0)
			{
				// With both codes at zero or below, one copy of the picture is stretched over the
				// whole canvas.
				l.BlendTexture(0, 0, def.GetWidth(), def.GetHeight(), def, 0, 0, l.Width, l.Height, false, false, TgaImage.BlendMode.Ignore, 0f);
				def.ReleaseTexture();
				return true;
			}

            // Halves across and down

			if (ft == 1 || ft == 2)
			{
				// Codes 1 and 2 mean two tiles along an axis, and 3 and 4 mean four. With code 2
				// or 4, the two flags after the target rectangle are set on every second tile
				// along that axis: the first flag follows ft and the second follows st.
				if (st == 1 || st == 2)
				{
					// For a 512 canvas, halfw and halfh are 256, so four 256 by 256 tiles are
					// drawn.
					int halfw = l.Width / 2;
					int halfh = l.Height / 2;

					l.BlendTexture(0, 0, def.GetWidth(), def.GetHeight(), def, 0, 0, halfw, halfh, false, false, TgaImage.BlendMode.Ignore, 0f);
					l.BlendTexture(0, 0, def.GetWidth(), def.GetHeight(), def, halfw, 0, halfw, halfh, ft == 2, false, TgaImage.BlendMode.Ignore, 0f);
					l.BlendTexture(0, 0, def.GetWidth(), def.GetHeight(), def, 0, halfh, halfw, halfh, false, st == 2, TgaImage.BlendMode.Ignore, 0f);
					l.BlendTexture(0, 0, def.GetWidth(), def.GetHeight(), def, halfw, halfh, halfw, halfh, ft == 2, st == 2, TgaImage.BlendMode.Ignore, 0f);

					def.ReleaseTexture();

					return true;
				}
			}

            // Halves across

			if (ft == 1 || ft == 2)
			{
				if (st == 0)
				{
					int halfw = l.Width / 2;

					l.BlendTexture(0, 0, def.GetWidth(), def.GetHeight(), def, 0, 0, halfw, l.Height, false, false, TgaImage.BlendMode.Ignore, 0f);
					l.BlendTexture(0, 0, def.GetWidth(), def.GetHeight(), def, halfw, 0, halfw, l.Height, ft == 2, false, TgaImage.BlendMode.Ignore, 0f);

					def.ReleaseTexture();

					return true;
				}
			}

            // Halves down

			if (ft == 0)
			{
				if (st == 1 || st == 2)
				{
					int halfh = l.Height / 2;

					l.BlendTexture(0, 0, def.GetWidth(), def.GetHeight(), def, 0, 0, l.Width, halfh, false, false, TgaImage.BlendMode.Ignore, 0f);
					l.BlendTexture(0, 0, def.GetWidth(), def.GetHeight(), def, 0, halfh, l.Width, halfh, false, st == 2, TgaImage.BlendMode.Ignore, 0f);

					def.ReleaseTexture();

					return true;
				}
			}

            // Quarters across and down

			if (ft >= 3 && ft <= 4)
			{
				// Four by four tiles. For a 512 canvas, qtrw is 128, halfw 256 and halfqw 384,
				// giving columns at 0, 128, 256 and 384; rows use the same values taken from the
				// height.
				if (st >= 3 && st <= 4)
				{
					int halfw = l.Width / 2;
					int halfh = l.Height / 2;
					int qtrw = l.Width / 4;
					int qtrh = l.Height / 4;
					int halfqw = halfw + qtrw;
					int halfqh = halfh + qtrh;

					l.BlendTexture(0, 0, def.GetWidth(), def.GetHeight(), def, 0, 0, qtrw, qtrh, false, false, TgaImage.BlendMode.Ignore, 0f);
					l.BlendTexture(0, 0, def.GetWidth(), def.GetHeight(), def, qtrw, 0, qtrw, qtrh, ft == 4, false, TgaImage.BlendMode.Ignore, 0f);
					l.BlendTexture(0, 0, def.GetWidth(), def.GetHeight(), def, halfw, 0, qtrw, qtrh, false, false, TgaImage.BlendMode.Ignore, 0f);
					l.BlendTexture(0, 0, def.GetWidth(), def.GetHeight(), def, halfqw, 0, qtrw, qtrh, ft == 4, false, TgaImage.BlendMode.Ignore, 0f);
					l.BlendTexture(0, 0, def.GetWidth(), def.GetHeight(), def, 0, qtrh, qtrw, qtrh, false, st == 4, TgaImage.BlendMode.Ignore, 0f);
					l.BlendTexture(0, 0, def.GetWidth(), def.GetHeight(), def, qtrw, qtrh, qtrw, qtrh, ft == 4, st == 4, TgaImage.BlendMode.Ignore, 0f);
					l.BlendTexture(0, 0, def.GetWidth(), def.GetHeight(), def, halfw, qtrh, qtrw, qtrh, false, st == 4, TgaImage.BlendMode.Ignore, 0f);
					l.BlendTexture(0, 0, def.GetWidth(), def.GetHeight(), def, halfqw, qtrh, qtrw, qtrh, ft == 4, st == 4, TgaImage.BlendMode.Ignore, 0f);

					l.BlendTexture(0, 0, def.GetWidth(), def.GetHeight(), def, 0, halfh, qtrw, qtrh, false, false, TgaImage.BlendMode.Ignore, 0f);
					l.BlendTexture(0, 0, def.GetWidth(), def.GetHeight(), def, qtrw, halfh, qtrw, qtrh, ft == 4, false, TgaImage.BlendMode.Ignore, 0f);
					l.BlendTexture(0, 0, def.GetWidth(), def.GetHeight(), def, halfw, halfh, qtrw, qtrh, false, false, TgaImage.BlendMode.Ignore, 0f);
					l.BlendTexture(0, 0, def.GetWidth(), def.GetHeight(), def, halfqw, halfh, qtrw, qtrh, ft == 4, false, TgaImage.BlendMode.Ignore, 0f);
					l.BlendTexture(0, 0, def.GetWidth(), def.GetHeight(), def, 0, halfqh, qtrw, qtrh, false, st == 4, TgaImage.BlendMode.Ignore, 0f);
					l.BlendTexture(0, 0, def.GetWidth(), def.GetHeight(), def, qtrw, halfqh, qtrw, qtrh, ft == 4, st == 4, TgaImage.BlendMode.Ignore, 0f);
					l.BlendTexture(0, 0, def.GetWidth(), def.GetHeight(), def, halfw, halfqh, qtrw, qtrh, false, st == 4, TgaImage.BlendMode.Ignore, 0f);
					l.BlendTexture(0, 0, def.GetWidth(), def.GetHeight(), def, halfqw, halfqh, qtrw, qtrh, ft == 4, st == 4, TgaImage.BlendMode.Ignore, 0f);

					def.ReleaseTexture();

					return true;
				}
			}

            // Quarters across, halves down

			if (ft == 3 || ft == 4)
			{
				// Four columns of quarter width and two rows of half height.
				if (st == 1 || st == 2)
				{
					int halfw = l.Width / 2;
					int halfh = l.Height / 2;
					int qtrw = l.Width / 4;
					int halfqw = halfw + qtrw;

					l.BlendTexture(0, 0, def.GetWidth(), def.GetHeight(), def, 0, 0, qtrw, halfh, false, false, TgaImage.BlendMode.Ignore, 0f);
					l.BlendTexture(0, 0, def.GetWidth(), def.GetHeight(), def, qtrw, 0, qtrw, halfh, ft == 4, false, TgaImage.BlendMode.Ignore, 0f);
					l.BlendTexture(0, 0, def.GetWidth(), def.GetHeight(), def, halfw, 0, qtrw, halfh, false, false, TgaImage.BlendMode.Ignore, 0f);
					l.BlendTexture(0, 0, def.GetWidth(), def.GetHeight(), def, halfqw, 0, qtrw, halfh, ft == 4, false, TgaImage.BlendMode.Ignore, 0f);
					l.BlendTexture(0, 0, def.GetWidth(), def.GetHeight(), def, 0, halfh, qtrw, halfh, false, st == 2, TgaImage.BlendMode.Ignore, 0f);
					l.BlendTexture(0, 0, def.GetWidth(), def.GetHeight(), def, qtrw, halfh, qtrw, halfh, ft == 4, st == 2, TgaImage.BlendMode.Ignore, 0f);
					l.BlendTexture(0, 0, def.GetWidth(), def.GetHeight(), def, halfw, halfh, qtrw, halfh, false, st == 2, TgaImage.BlendMode.Ignore, 0f);
					l.BlendTexture(0, 0, def.GetWidth(), def.GetHeight(), def, halfqw, halfh, qtrw, halfh, ft == 4, st == 2, TgaImage.BlendMode.Ignore, 0f);

					def.ReleaseTexture();

					return true;
				}
			}

            // Halves across, quarters down

			if (ft == 1 || ft == 2)
			{
				// Two columns of half width and four rows of quarter height.
				if (st == 3 || st == 4)
				{
					int halfw = l.Width / 2;
					int halfh = l.Height / 2;
					int qtrh = l.Height / 4;
					int halfqh = halfh + qtrh;

					l.BlendTexture(0, 0, def.GetWidth(), def.GetHeight(), def, 0, 0, halfw, qtrh, false, false, TgaImage.BlendMode.Ignore, 0f);
					l.BlendTexture(0, 0, def.GetWidth(), def.GetHeight(), def, halfw, 0, halfw, qtrh, ft == 2, false, TgaImage.BlendMode.Ignore, 0f);
					l.BlendTexture(0, 0, def.GetWidth(), def.GetHeight(), def, 0, qtrh, halfw, qtrh, false, st == 4, TgaImage.BlendMode.Ignore, 0f);
					l.BlendTexture(0, 0, def.GetWidth(), def.GetHeight(), def, halfw, qtrh, halfw, qtrh, ft == 2, st == 4, TgaImage.BlendMode.Ignore, 0f);
					l.BlendTexture(0, 0, def.GetWidth(), def.GetHeight(), def, 0, halfh, halfw, qtrh, false, false, TgaImage.BlendMode.Ignore, 0f);
					l.BlendTexture(0, 0, def.GetWidth(), def.GetHeight(), def, halfw, halfh, halfw, qtrh, ft == 2, false, TgaImage.BlendMode.Ignore, 0f);
					l.BlendTexture(0, 0, def.GetWidth(), def.GetHeight(), def, 0, halfqh, halfw, qtrh, false, st == 4, TgaImage.BlendMode.Ignore, 0f);
					l.BlendTexture(0, 0, def.GetWidth(), def.GetHeight(), def, halfw, halfqh, halfw, qtrh, ft == 2, st == 4, TgaImage.BlendMode.Ignore, 0f);

					def.ReleaseTexture();

					return true;
				}
			}

            // Quarters across

			if (ft == 3 || ft == 4)
			{
				if (st == 0)
				{
					int halfw = l.Width / 2;
					int qtrw = l.Width / 4;
					int halfqw = halfw + qtrw;

					l.BlendTexture(0, 0, def.GetWidth(), def.GetHeight(), def, 0, 0, qtrw, l.Height, false, false, TgaImage.BlendMode.Ignore, 0f);
					l.BlendTexture(0, 0, def.GetWidth(), def.GetHeight(), def, qtrw, 0, qtrw, l.Height, ft == 4, false, TgaImage.BlendMode.Ignore, 0f);
					l.BlendTexture(0, 0, def.GetWidth(), def.GetHeight(), def, halfw, 0, qtrw, l.Height, false, false, TgaImage.BlendMode.Ignore, 0f);
					l.BlendTexture(0, 0, def.GetWidth(), def.GetHeight(), def, halfqw, 0, qtrw, l.Height, ft == 4, false, TgaImage.BlendMode.Ignore, 0f);

					def.ReleaseTexture();

					return true;
				}
			}

            // Quarters down

			if (ft == 0)
			{
				if (st == 3 || st == 4)
				{
					int halfh = l.Height / 2;
					int qtrh = l.Height / 4;
					int halfqh = halfh + qtrh;

					l.BlendTexture(0, 0, def.GetWidth(), def.GetHeight(), def, 0, 0, l.Width, qtrh, false, false, TgaImage.BlendMode.Ignore, 0f);
					l.BlendTexture(0, 0, def.GetWidth(), def.GetHeight(), def, 0, qtrh, l.Width, qtrh, false, st == 4, TgaImage.BlendMode.Ignore, 0f);
					l.BlendTexture(0, 0, def.GetWidth(), def.GetHeight(), def, 0, halfh, l.Width, qtrh, false, false, TgaImage.BlendMode.Ignore, 0f);
					l.BlendTexture(0, 0, def.GetWidth(), def.GetHeight(), def, 0, halfqh, l.Width, qtrh, false, st == 4, TgaImage.BlendMode.Ignore, 0f);

					def.ReleaseTexture();

					return true;
				}
			}

			// Any other combination, such as a code above 4 or one axis negative while the other
			// is positive, draws nothing and still returns true.
			def.ReleaseTexture();

			return true;
		}

		/// <summary>
		/// Applies the background gradient (i true) or the table gradient (i false) to every pixel
		/// of canvas l. The first ShadeTexel call stores the gradient settings and canvas bounds in
		/// shadeParams. When it reports no gradient, the canvas is left unchanged and true is
		/// returned. An invalid canvas gives false.
		/// </summary>
		public bool FillTextureRegions(bool i, TgaImage l)
		{
			if (l == null || l.Pixels == null || l.PixelCount <= 0 || l.Width < 256 || l.Height < 256 || l.BitsPerPixel != 32)
			{
				return false;
			}

			if (!ShadeTexel((sbyte)(i ? 2 : 1), 0, 0, ref l.Pixels, 0, l.Width, l.Height))
			{
				return true;
			}

			for (int j = 0; j < l.Height; j++)
			{
				for (int k = 0; k < l.Width; k++)
				{
					// Pixels are stored row by row, so column k of row j is at j * Width + k; in a
					// 512-wide canvas, row 2 column 3 is index 1027.
					ShadeTexel((sbyte)0, k, j, ref l.Pixels, j * l.Width + k, 0, 0);
				}
			}

			return true;
		}

		/// <summary>
		/// Works in two modes chosen by i. With i above 0, it loads shadeParams from the background
		/// fields (2) or the table fields (any other positive value), with n and o as the canvas
		/// width and height, and returns whether a gradient is set. With i equal to 0, it shades
		/// pixel m of l, at column j and row k, using the stored values.
		/// </summary>
		public bool ShadeTexel(sbyte i, int j, int k, ref TgaImage.Pixel[] l, int m, int n, int o)
		{
			BackgroundSettings r = GetCurrentBackground();

			if (i > 0)			// Settings
			{
				if (i == 2)		// Background
				{
					shadeParams.GradientMode = r.BackgroundGradientType;
					shadeParams.Colour1 = r.BackgroundColour1;
					shadeParams.Colour2 = r.BackgroundColour2;
				}
				else			// Table
				{
					shadeParams.GradientMode = r.TableGradientType;
					shadeParams.Colour1 = r.TableColour1;
					shadeParams.Colour2 = r.TableColour2;
				}

                // Save off the original bounds

                shadeParams.Width = n - 1;
                // Bounds are stored as the last column and row index, so a 512 canvas stores 511
                // and positions run from 0 up to exactly the bound.
                shadeParams.Height = o - 1;

				// A gradient mode of 0 or less means no gradient.
				if (shadeParams.GradientMode <= 0)
				{
					return false;
				}

				return true;
			}

			// x2 and y2 are the distances from the last column and the last row.
			float x = j;
			float y = k;
			float x2 = shadeParams.Width - x;
			float y2 = shadeParams.Height - y;

            // After this swap, y is the distance from the last row and y2 is the row index itself,
            // which the cases below rely on.
            float temp = y2;
            y2 = y;
            y = temp;

			float fac;
			float fac2;

			// fac weights Colour1 and fac2 weights Colour2, each from 0 to 255. Mode 1 is Colour1
			// alone. Mode 2 fades along the rows, with Colour2 alone at row 0 and Colour1 alone at
			// the last row. Mode 3 fades along the columns, with Colour1 alone at column 0. Modes
			// 4 to 7 fade along diagonals, with the two weights summing to 255. In a 512 canvas,
			// mode 2 gives row 0 fac 0 and fac2 255.
			switch (shadeParams.GradientMode)
			{
				case 1:
					fac = 255f;
					fac2 = 0f;
					break;

				case 2:
					fac = (255f * y2) / shadeParams.Height;
					fac2 = (255f * y) / shadeParams.Height;
					break;

				case 3:
					fac = (255f * x2) / shadeParams.Width;
					fac2 = (255f * x) / shadeParams.Width;
					break;

				case 4:
					fac = (255f * (y2 + x2)) / (shadeParams.Height + shadeParams.Width);
					fac2 = 255f - fac;
					break;

				case 5:
					fac = (255f * (y2 + x)) / (shadeParams.Height + shadeParams.Width);
					fac2 = 255f - fac;
					break;

				case 6:
					fac = (255f * (y + x2)) / (shadeParams.Height + shadeParams.Width);
					fac2 = 255f - fac;
					break;

				case 7:
					fac = (255f * (y + x)) / (shadeParams.Height + shadeParams.Width);
					fac2 = 255f - fac;
					break;

				// Modes above 7 give both weights 0, which makes the gradient colour black.
				default:	// error
					fac = 0f;
					fac2 = 0f;
					break;
			}

            // Write actual texture using gradient settings

            byte r1 = (byte)(shadeParams.Colour1.R * fac + shadeParams.Colour2.R * fac2);
            byte g1 = (byte)(shadeParams.Colour1.G * fac + shadeParams.Colour2.G * fac2);
            byte b1 = (byte)(shadeParams.Colour1.B * fac + shadeParams.Colour2.B * fac2);

            // Each channel combines the gradient value with the existing pixel as 255 - (255 -
            // gradient) * (255 - pixel) / 127, clamped to 0..255. A pixel of 128 returns the
            // gradient value unchanged, lighter pixels brighten it and darker ones darken it. For
            // example, gradient 100 over pixel 200 gives 255 - 155 * 55 / 127, about 187.
            ref TgaImage.Pixel p = ref l[m];
			float rt = ((255 - r1) * (255 - p.Red)) / 127f;
			rt = 255 - rt;
			if (rt < 0)
			{
				rt = 0;
			}
			if (rt > 255)
			{
				rt = 255;
			}
			float gt = ((255 - g1) * (255 - p.Green)) / 127f;
			gt = 255 - gt;
			if (gt < 0)
			{
				gt = 0;
			}
			if (gt > 255)
			{
				gt = 255;
			}
			float t = ((255 - b1) * (255 - p.Blue)) / 127f;
			t = 255 - t;
			if (t < 0)
			{
				t = 0;
			}
			if (t > 255)
			{
				t = 255;
			}

            // The clamped float values are truncated to bytes when stored.
            l[m].SetRgb((byte)rt, (byte)gt, (byte)t);

			return true;
		}

		/// <summary>
		/// Draws the board each frame. On phone and tablet it draws the mobile texture, either by
		/// flushing it in its own frame when full screen or inside a sprite batch, and clears the
		/// screen when there is no texture. On desktop it draws boardMesh when a table is set and
		/// the mesh has been built.
		/// </summary>
		public void DrawBoard()
		{
			if (PlatformDetector.IsPhoneOrTablet())
			{
				if (mobileTexture != null && mobileTexture.HasTexture())
				{
					if (mobileFullScreen)
					{
						// The Try calls report whether they started a frame or a batch. Only what
						// was started here is ended, so a frame or batch opened by the caller
						// stays open.
						bool afa = game.SceneRenderer.TryPrepare(true);
						bool aea = game.SceneRenderer.TryBeginSpriteBatch();

						mobileTexture.Flush();

						if (aea)
						{
							game.SceneRenderer.EndSpriteBatch();
						}

						if (afa)
						{
							game.SceneRenderer.FinishFrame();
						}
					}
					else
					{
						bool aea = game.SceneRenderer.TryBeginSpriteBatch();
						mobileTexture.Render();
						if (aea)
						{
							game.SceneRenderer.EndSpriteBatch();
						}
					}
				}
				else
				{
					// Logging stops after ten failures, but the screen is still cleared every
					// frame.
					if (errorCount < 10)
					{
						Log2.Error("Board main tex not ok.");
						errorCount ++;
					}

					game.SceneRenderer.ClearColourBuffer();
				}
			}
			else
			{
                BackgroundSettings bh = GetCurrentBackground();

				if (bh.TableType != 0 && boardMesh != null && boardMesh.IsBuilt())
				{
					game.SceneRenderer.ResetBlendMode();
					// Unlit tables draw with lighting turned off, and lighting is turned back on
					// afterwards so later drawing is not affected.
					if (!bh.TableLit)
					{
						game.SceneRenderer.DisableLighting();
					}
					game.SceneRenderer.BeginSpriteBatch(false);
					boardMesh.Draw();
					game.SceneRenderer.EndSpriteBatch();
					if (!bh.TableLit)
					{
						game.SceneRenderer.EnableLighting();
					}
					game.SceneRenderer.DisableBlend();
				}
			}
		}

		/// <summary>
		/// Releases the texture data of the mobile, desktop and background textures and clears the
		/// mesh, but keeps the objects, so CreateBoardTexture and CreateBackgroundTexture can
		/// rebuild them later.
		/// </summary>
		public void DisposeTextures()
		{
			if (mobileTexture != null)
			{
				mobileTexture.ReleaseTexture();
			}

			if (desktopTexture != null)
			{
				desktopTexture.ReleaseTexture();
			}

			if (boardMesh != null)
			{
				boardMesh.Clear();
			}

			if (backgroundTexture != null)
			{
				backgroundTexture.ReleaseTexture();
			}
		}

		/// <summary>
		/// Folder of the built-in table and background textures, used by GetBackgroundTexturePath.
		/// </summary>
		public static readonly string boardsPath = PlatformDetector.AssetsFolder + "/Boards";
		/// <summary>
		/// Prefix of the shape image files; CreateBoardTexture appends TableShape + 1 and then
		/// shapeImageExtension.
		/// </summary>
		public static readonly string boardShapePath = PlatformDetector.AssetsFolder + "/Boards/BoardShape";

		public static readonly string boardImageExtension = ".jpg";
		public static readonly string shapeImageExtension = ".png";

		/// <summary>
		/// Setup is true, so EnsureSetup keeps these values. The desktop default of 1 is a reserved
		/// index under MinSetIndex. The tablet value 29 and phone value 1 are clamped by
		/// LoadBoardList when the image list is shorter.
		/// </summary>
		public static SetsOptions DefaultSetsOptions()
		{
			return new SetsOptions()
			{
                Setup = true,
				CurSetDesktop = 1,
				CurSetTablet = 29,
				CurSetPhone = 1,
			};
		}

		/// <summary>
		/// Board selections for each device plus the custom photo flag, held by value in
		/// setOptions.
		/// </summary>
		[Obfuscation(ApplyToMembers = false)]
		public struct SetsOptions
		{
			[Obfuscation]
			public bool Setup;
			[Obfuscation]
			public short CurSetDesktop;		// Desktop
			[Obfuscation]
			public sbyte WhichDesktop;
			[Obfuscation]
			public sbyte WhichMobile;
			[Obfuscation]
			public short CurSetPhone;
			[Obfuscation]
			public short CurSetTablet;
			/// <summary>
			/// When set on phone or tablet, CreateBoardTexture loads SelectedBoard.tga from the
			/// app-data folder instead of a stock image.
			/// </summary>
			[Obfuscation]
			public bool UsingCustomPhoto;
			[Obfuscation]
			public string ImageSearchPath;

			/// <summary>
			/// Replaces every field with the defaults, including ImageSearchPath and the custom
			/// photo flag.
			/// </summary>
			public void Reset()
			{
				this = BoardManager.DefaultSetsOptions();
			}

			/// <summary>
			/// Fills in the defaults only when Setup is false, as in a zero-initialised struct;
			/// once set up, the values are kept.
			/// </summary>
			public void EnsureSetup()
			{
				if (!Setup)
				{
					this = BoardManager.DefaultSetsOptions();
				}
			}
		}

        /// <summary>
        /// Full description of a background and a table. A type of 0 means none, 1 a built-in
        /// texture chosen by display name and 2 a file path. The tiling codes, gradient modes,
        /// shape index, extra size and playing area are read by the texture and geometry methods
        /// and saved by SaveBoardFile.
        /// </summary>
        public class BackgroundSettings
        {
            public short BackgroundType;
            public string BackgroundFileName;
            public string BackgroundTextureName;
            public Engine.ColourRGB BackgroundColour1 = Engine.Colour.Black;
            public Engine.ColourRGB BackgroundColour2 = Engine.Colour.Black;
            public short BackgroundGradientType;
            public short BackgroundTilingX;
            public short BackgroundTilingY;
            public short TableType;
            public string TableFileName;
            public string TableTextureName;
            public Engine.ColourRGB TableColour1 = Engine.Colour.Black;
            public Engine.ColourRGB TableColour2 = Engine.Colour.Black;
            public short TableGradientType;
            public short TableShape;
            public short TableTilingX;
            public short TableTilingY;
            public float TableExtraWidth;
            public float TableExtraHeight;
            public bool TableLit;
            public float PlayingAreaWidth;
            public float PlayingAreaHeight;

            /// <summary>
            /// With true the table defaults are applied; otherwise every field stays at zero, null
            /// or black.
            /// </summary>
            public BackgroundSettings(bool i = false)
            {
                if (i)
                {
                    ApplyDefaults();
                }
            }

            /// <summary>
            /// Sets only the table fields, giving a lit Blinds table with no gradient. Background
            /// fields keep their values, so on a new object there is no background picture.
            /// </summary>
            public void ApplyDefaults()
            {
                TableType = 1;
                TableTextureName = TexBlinds;
                TableColour1 = new Engine.ColourRGB(0.5f, 0.5f, 0.75f);
                TableColour2 = new Engine.ColourRGB(0.5f, 0.5f, 0.5f);
                TableGradientType = 0;
                TableLit = true;
            }

            /// <summary>
            /// A TableType of 0 or less means no table. GetBackgroundSize then reports the full
            /// screen, and the desktop texture and mesh are not built or drawn.
            /// </summary>
            public bool HasTable()
            {
                return TableType > 0;
            }

            /// <summary>
            /// Copies the members into this object with ObjectCopier, so existing references to
            /// this object see the new values.
            /// </summary>
            public void CopyFrom(in BoardManager.BackgroundSettings d)
            {
                ObjectCopier.CopyMembersFrom<BackgroundSettings>(this, d);
            }
        }

        /// <summary>
        /// One phone or tablet board image, named without its extension.
        /// </summary>
        public struct BoardEntry
        {
            public string BoardName;
        }

        /// <summary>
        /// Width and Height hold the last column and row index, not the pixel counts.
        /// </summary>
        private struct ShadeParameters
        {
            public short GradientMode;
            public Engine.ColourRGB Colour1;
            public Engine.ColourRGB Colour2;
            public float Width;
            public float Height;
        }
    }
}
