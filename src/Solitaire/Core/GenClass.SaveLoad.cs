/*
 * Saves and restores the board to per-user files and places every card group on the board.
 * BuildCompact turns a GameState into a GenCompact, and WriteGameFile wraps it with FileVersion
 * and optional undo data before the session saves it. ReadGameFile checks the stored versions, and
 * GameStateFromCompact rebuilds each group; LoadGame then copies that state into Board and
 * reassigns cards, spaces and undo history. The Layout methods reset a group collection on Board
 * and position each group from a start point, gaps and an alignment mode, with a FillGroup id
 * range per kind: cells 100+, tableaus 200+, fans 300+, deck 400, waste 500, reserves 600+. File
 * paths depend on the variant field, so it must hold the wanted game before any file call.
 */
using System;
using App;
using Hud;
using CardsCore;

namespace Solitaire.Core
{
	 public partial class GenClass
	 {
		  /// <summary>
		  /// Top-level save format version. Reads need an exact match with the stored value. The
		  /// compact inside the file carries its own separate version, 7f.
		  /// </summary>
		  const float FileVersion = 7.2f;

		  public GenCompact BuildCompact(GameState state)
		  {
				// A null state, or any collection whose capacity differs from the fixed sizes
				// below, yields null instead of a partial compact.
				if (state == null) { Log2.Error("Parameters error."); return null; }

				if (state.reserves.GetCapacity() != 28
					 || state.foundations.GetCapacity() != ColumnCount2
					 || state.tableaus.GetCapacity() != 52
					 || state.fans.GetCapacity() != 64
					 || state.cells.GetCapacity() != AlternateFoundationRule)
				{
					 Log2.Error("Problem with max groups values.");
					 return null;
				}

				// A negative reserve count is treated as an error below. The reserve array is
				// sized by this value rather than by the reserve collection's count.
				int numReserve = ClampReservedGroups(state);

				if (numReserve < 0 || state.foundations == null || state.tableaus == null
					 || state.fans == null || state.cells == null)
				{
					 Log2.Error("Empty groups found.");
					 return null;
				}

				// isDealing is stored as InitOk and isPaused as GameOver. GameStateFromCompact
				// maps them back the same way.
				var genp = new GenCompact
				{
					 FileVersion = 7f,
					 InitOk = state.isDealing,
					 GameOver = state.isPaused,
					 Vars = state.vars,
					 Deck = state.ruleSet.ToCompact(true),
					 Waste = state.rules.ToCompact(true),
					 Reserves = new CardGroup.Compact[numReserve],
					 Foundations = new CardGroup.Compact[state.foundations.GetCount()],
					 Tableaus = new CardGroup.Compact[state.tableaus.GetCount()],
					 Fans = new CardGroup.Compact[state.fans.GetCount()],
					 Cells = new CardGroup.Compact[state.cells.GetCount()],
					 Deal = new Deal(state.deal),
					 Selection = state.selection.ToCompact()
				};

				// Each collection's capacity is written into the saved vars so that it travels
				// with the file.
				genp.Vars.ReservesMaxGroups = state.reserves.GetCapacity();
				genp.Vars.FoundationsMaxGroups = state.foundations.GetCapacity();
				genp.Vars.TableausMaxGroups = state.tableaus.GetCapacity();
				genp.Vars.FansMaxGroups = state.fans.GetCapacity();
				genp.Vars.CellsMaxGroups = state.cells.GetCapacity();

				// The full reserve count is kept apart from the Reserves array, whose length is
				// numReserve. On load, LoadCompactGroups sets the count from this value, not from
				// the array length.
				genp.ReservesNumGroups = state.reserves.GetCount();

				// Foundations, tableaus, fans and cells are written up to their current count,
				// because their arrays were sized by GetCount. Reserves stop at numReserve.
				for (var i = 0; i < numReserve; ++i)
				{
					 genp.Reserves[i] = state.reserves.GetGroup(i).ToCompact(true);
				}
				for (var i = 0; i < genp.Foundations.Length; ++i)
				{
					 genp.Foundations[i] = state.foundations.GetGroup(i).ToCompact(true);
				}
				for (int i = 0; i < genp.Tableaus.Length; ++i)
				{
					 genp.Tableaus[i] = state.tableaus.GetGroup(i).ToCompact(true);
				}
				for (int i = 0; i < genp.Fans.Length; ++i)
				{
					 genp.Fans[i] = state.fans.GetGroup(i).ToCompact(true);
				}
				for (int i = 0; i < genp.Cells.Length; ++i)
				{
					 genp.Cells[i] = state.cells.GetGroup(i).ToCompact(true);
				}

				return genp;
		  }

		  /// <summary>
		  /// Rebuilds a game state from its saved compact form, the reverse of BuildCompact: the
		  /// flags and vars are taken over, every group is loaded from its compact, and the group
		  /// counts follow the saved arrays (the reserve count follows ReservesNumGroups).
		  /// wasCompressed reports whether any group was saved with a shortened card list. bInGame
		  /// is not needed here; the caller restores the undo history for in-game files.
		  /// </summary>
		  public GameState GameStateFromCompact(GenCompact genp, bool bInGame, out bool wasCompressed)
		  {
				// The out flag is set first, so every early null return still leaves it false.
				wasCompressed = false;
				if (genp == null || genp.Foundations == null || genp.Tableaus == null || genp.Fans == null || genp.Cells == null || genp.Reserves == null)
				{
					 Log2.Error("Empty groups found.");
					 return null;
				}

				// Each group starts from a fresh state built with cardFactory. A null Deck, Waste,
				// Deal or Selection therefore leaves that part at its constructed default.
				var state = new GameState(cardFactory);
				state.isDealing = genp.InitOk;
				state.isPaused = genp.GameOver;
				state.vars = genp.Vars;

				if (!LoadCompactGroup(state.ruleSet, genp.Deck, ref wasCompressed) || !LoadCompactGroup(state.rules, genp.Waste, ref wasCompressed))
					 return null;
				// Loading stops at the first failing collection, and wasCompressed accumulates
				// across all groups through the ref. Reserves use ReservesNumGroups as their
				// count, while the other collections use their array lengths.
				if (!LoadCompactGroups(state.reserves, genp.Reserves, genp.ReservesNumGroups, ref wasCompressed)
					 || !LoadCompactGroups(state.foundations, genp.Foundations, genp.Foundations.Length, ref wasCompressed)
					 || !LoadCompactGroups(state.tableaus, genp.Tableaus, genp.Tableaus.Length, ref wasCompressed)
					 || !LoadCompactGroups(state.fans, genp.Fans, genp.Fans.Length, ref wasCompressed)
					 || !LoadCompactGroups(state.cells, genp.Cells, genp.Cells.Length, ref wasCompressed))
					 return null;

				if (genp.Deal != null)
					 state.deal.CopyFrom(genp.Deal);
				if (genp.Selection != null)
					 state.selection = new AutoPlayState(cardFactory, genp.Selection);

				return state;
		  }

		  /// <summary>
		  /// A null compact counts as success and leaves the group untouched. A card array shorter
		  /// than FullCardsArraySize marks the load as compressed, for example 10 stored cards
		  /// against a larger full size.
		  /// </summary>
		  private bool LoadCompactGroup(CardGroup group, CardGroup.Compact compact, ref bool wasCompressed)
		  {
				if (compact == null)
					 return true;
				if (compact.Cards != null && compact.Cards.Length < compact.FullCardsArraySize)
					 wasCompressed = true;
				return group.LoadCompact(in compact);
		  }

		  /// <summary>
		  /// Callers must pass a non-null array. The load fails if the array length or the
		  /// requested count exceeds capacity; with reserve capacity 28, 30 compacts or a count of
		  /// 30 are both rejected. Every compact in the array is loaded, and then the count is set
		  /// on its own. The count can therefore differ from the array length, as long as it stays
		  /// within capacity.
		  /// </summary>
		  private bool LoadCompactGroups(CardGroupCollection groups, CardGroup.Compact[] compacts, int count, ref bool wasCompressed)
		  {
				if (compacts.Length > groups.GetCapacity() || count > groups.GetCapacity())
				{
					 Log2.Error("Invalid group count " + count.ToString() + " (" + compacts.Length.ToString() + ").");
					 return false;
				}
				for (int i = 0; i < compacts.Length; ++i)
				{
					 if (!LoadCompactGroup(groups.GetGroup(i), compacts[i], ref wasCompressed))
						  return false;
				}
				groups.SetCount(count);
				return true;
		  }

		  /// <summary>
		  /// Succeeds only if the file exists, can be read as GenSaveFileData, and has both exactly
		  /// FileVersion and a compact version of exactly 7f. This is stricter than ReadGameFile,
		  /// which accepts any positive compact version.
		  /// </summary>
		  public bool ValidateSaveFile(string filename)
		  {
				if (filename == null || StringExtensions.IsNullOrEmpty(filename))
					 return false;

				if (!DataFile.FileExists(filename, false))
					 return false;

				GenSaveFileData gsfd = boardView.Session.TryReadObjectFromFile<GenSaveFileData>(filename, out _);
				if (gsfd == null)
					 return false;

				if (gsfd.FileVersion != FileVersion)
					 return false;

				if (gsfd.GenCompact == null)
					 return false;

				if (gsfd.GenCompact.FileVersion != 7f)
					 return false;

				return true;
		  }

		  public bool ResumeGame(bool setUpBoard)
		  {
				// With btimer false, SaveGame writes nothing and only checks that the progress
				// file exists. When setUpBoard is false, the stats check also runs: an ongoing
				// game then deletes the files, SaveGame returns false, and LoadGame is never
				// reached.
				if (!SaveGame(false, !setUpBoard))
					 return false;

				if (!LoadGame(setUpBoard, true))
					 return false;

				return true;
		  }

		  public void CommitGameFiles()
		  {
				// Deletes the current variant's progress (.s3d) and motion (.s3m) files, skipping
				// any file that does not exist.
				var fn = GetFilePath(DealPhase.Progress, false);
				if (DataFile.FileExists(fn.Tag, fn.Text, false))
					 DataFile.DeleteFile(fn.Tag, fn.Text, true);

				fn = GetFilePath(DealPhase.Motion, false);
				if (DataFile.FileExists(fn.Tag, fn.Text, false))
					 DataFile.DeleteFile(fn.Tag, fn.Text, true);
		  }

		  public void CommitAllGames()
		  {
				// GetFilePath reads variant, so the field is pointed at each game index in turn
				// and then restored to its original value.
				int orig = variant;
				for (int i = 0; i < GameCount; ++i)
				{
					 variant = i;
					 CommitGameFiles();
				}
				variant = orig;
		  }

		  public bool SaveGame(bool btimer, bool bAddToStats = true)
		  {
				// Returns false when the progress file path is empty or the file does not exist.
				GenFilePath fn = GetFilePath(DealPhase.Progress, false);
				if (StringExtensions.IsNullOrEmpty(fn.Text))
					 return false;
				if (!DataFile.FileExists(fn.Tag, fn.Text, false))
					 return false;

				// When stats are requested and a game is ongoing, the game's files are deleted and
				// false is returned.
				if (bAddToStats && HasOngoingGame())
				{
					 CommitGameFiles();
					 return false;
				}

				// Without the timer flag, SaveGame stops once the file has been confirmed to
				// exist.
				if (!btimer)
					 return true;

				// lastFileName caches the last path that read back successfully, so an unchanged
				// file is not read again. WriteGameFile clears this cache, which forces the next
				// timed check to read the file.
				if (StringExtensions.EqualsNullSafe(lastFileName, fn.Text))
					 return true;
				lastFileName = null;

				bool wasSaved;
				// Reads the file back with no undo target. If the read fails, the files are
				// deleted and the cache stays null.
				var readBack = ReadGameFile(fn, true, null, false, out wasSaved);
				if (readBack == null)
				{
					 CommitGameFiles();
					 return false;
				}

				lastFileName = fn.Text;

				return true;
		  }

		  public bool WriteGameFile(GenFilePath fn, GameState genp, bool bInGame)
		  {
				if (genp == null)
				{
					 Log2.Error("No genp");
					 return false;
				}

				if (fn == null || StringExtensions.IsNullOrEmpty(fn.Text))
				{
					 Log2.Error("No fileName.");
					 return false;
				}

				// Clears the read-back cache used by SaveGame, because the file on disk is about
				// to change.
				lastFileName = null;

				// This changes the caller's state, because FileVersion is written into its
				// animationTime field before the compact is built.
				genp.animationTime = FileVersion;

				GenSaveFileData gsfd = new GenSaveFileData
				{
					 FileVersion = FileVersion,
					 GenCompact = BuildCompact(genp)
				};

				// BuildCompact returns null on a null state or on capacity mismatches, and nothing
				// is written in that case.
				if (gsfd.GenCompact == null)
				{
					 Log2.Error("Invalid data to write.");
					 return false;
				}

				// Only in-game saves carry undo data. Otherwise UndoData is set to null, and a
				// later ReadGameFile with an undo target then clears that target's list.
				if (bInGame)
				{
					 gsfd.UndoData = new GenSaveFileUndoData();
					 SaveUndoData(gsfd.UndoData);
				}
				else
				{
					 gsfd.UndoData = null;
				}

				// The result is the session's save result. On failure, lastFileName stays null.
				if (!boardView.Session.SaveObjectWithName(fn.Tag, fn.Text, gsfd))
					 return false;

				return true;
		  }

		  public GameState ReadGameFile(GenFilePath fn, bool bInGame, GenSaveFileUndoData undo, bool logFailures, out bool wasCompressed)
		  {
				// logFailures controls only the missing-file message. Every other failure below is
				// always logged.
				wasCompressed = false;

				if (fn == null || StringExtensions.IsNullOrEmpty(fn.Text))
				{
					 Log2.Error("No fileName.");
					 return null;
				}
				if (!DataFile.FileExists(fn.Tag, fn.Text, false))
				{
					 if (logFailures)
						  Log2.Error("File does not exist [" + fn + "].");
					 return null;
				}

				GenSaveFileData gsfd = boardView.Session.TryReadObjectFromNamedFile<GenSaveFileData>(fn.Tag, fn.Text, out _);

				if (gsfd == null)
				{
					 Log2.Error("Could not read data from file: " + fn);
					 return null;
				}

				// The version must match FileVersion exactly. A stored 0 is reported as missing, a
				// smaller value such as 7.1 as old, and a larger value such as 8 as invalid.
				if (gsfd.FileVersion != FileVersion)
				{
					 if (gsfd.FileVersion == 0)
						  Log2.Error("No version in file [" + fn + "]");
					 else if (gsfd.FileVersion < FileVersion)
						  Log2.Error("Old version " + gsfd.FileVersion + " in file [" + fn + "]");
					 else
						  Log2.Error("Invalid version " + gsfd.FileVersion + " in file [" + fn + "]");
					 return null;
				}

				if (gsfd.GenCompact == null)
				{
					 Log2.Error("Invalid data in file: " + fn);
					 return null;
				}

				// Any positive compact version is accepted here, unlike ValidateSaveFile, which
				// requires exactly 7f.
				if (gsfd.GenCompact.FileVersion <= 0)
				{
					 Log2.Error("Invalid compact file version (" + gsfd.GenCompact.FileVersion + ") in file: " + fn);
					 return null;
				}

				// When an undo target is given, it receives the file's undo list only if that list
				// is non-empty. Otherwise its UndoList is set to null, so no stale entries from a
				// previous game remain.
				if (undo != null)
				{
					 if (gsfd.UndoData != null && gsfd.UndoData.UndoList != null && gsfd.UndoData.UndoList.Length > 0)
						  undo.CopyFrom(gsfd.UndoData);
					 else
						  undo.UndoList = null;
				}

				return GameStateFromCompact(gsfd.GenCompact, bInGame, out wasCompressed);
		  }

		  //
		  // Public Game Functions
		  //

		  public uint? GetShuffleSeed(bool seededGame)
		  {
				// Returns null when the progress file cannot be read. When seededGame is true, it
				// also returns null for a game that was not started with a seed.
				GenFilePath fn = GetFilePath(DealPhase.Progress, false);
				bool ignoreVal;

				var genp = ReadGameFile(fn, false, null, false, out ignoreVal);
				if (genp == null) { return null; }

				if (seededGame && !genp.vars.GameStartedWithSeed)
					 return null;

				return genp.vars.ShuffleSeed;
		  }

		  public bool LoadGame(bool setUpBoard, bool cleanup)
		  {
				// GetFilePath builds names from variant, so an out-of-range index is rejected
				// before any file access.
				if (variant < 0 || variant >= GameCount)
				{
					 Log2.Error("Invalid cur game num " + variant);
					 return false;
				}

				GenFilePath filename = GetFilePath(DealPhase.Progress, false);

				GenSaveFileUndoData undo = new GenSaveFileUndoData();
				bool wasCompressed;
				// cleanup is passed as logFailures, so a missing file is logged only during
				// cleanup loads.
				var genp = ReadGameFile(filename, false, undo, cleanup, out wasCompressed);

				if (genp == null)
					 return false;

				// Board is reset before the loaded state is copied in, and the layout is applied
				// only after the copy, because ApplyCurrentLayout works on Board.
				ResetBoard2();

				CopyState(Board, in genp, true, true);

				ApplyCurrentLayout();

				ClearUndoHistory();

				RestartGame3();

				// The undo data read from the file is applied after ClearUndoHistory and
				// RestartGame3 have both run.
				LoadUndoData(undo);

				BuildHitCandidates();

				ResetCandidates();

				ActiveDragIndex = -1;

				// Phones and tablets reapply the layout as well, so that it matches the current
				// screen.
				if (PlatformDetector.IsPhoneOrTablet())
					 ReapplyLayout(true);

				gameHost.ClearPointer();
				return true;
		  }

		  public void ApplyCurrentLayout()
		  {
				PersistLayout(Board);
		  }

		  /// <summary>
		  /// Every group up to capacity, not just up to count, gets its cards from cardFactory. The
		  /// deck, waste and selection groups are included. This first part runs for any state.
		  /// </summary>
		  public void PersistLayout(GameState genp)
		  {
				if (genp == null)
				{
					 Log2.Error("No genp");
					 return;
				}

				genp.ruleSet.AssignCards(cardFactory);
				genp.rules.AssignCards(cardFactory);

				for (int i = 0; i < genp.reserves.GetCapacity(); ++i)
					 genp.reserves.GetGroup(i).AssignCards(cardFactory);

				for (int i = 0; i < genp.foundations.GetCapacity(); ++i)
					 genp.foundations.GetGroup(i).AssignCards(cardFactory);

				for (int i = 0; i < genp.tableaus.GetCapacity(); ++i)
					 genp.tableaus.GetGroup(i).AssignCards(cardFactory);

				for (int i = 0; i < genp.fans.GetCapacity(); ++i)
					 genp.fans.GetGroup(i).AssignCards(cardFactory);

				for (int i = 0; i < genp.cells.GetCapacity(); ++i)
					 genp.cells.GetGroup(i).AssignCards(cardFactory);

				genp.selection.cardGroup.AssignCards(cardFactory);

				// The card loader steps below apply only to Board. For any other state, this logs
				// an error and stops after the card assignment.
				if (!ReferenceEquals(genp, Board))
				{
					 Log2.Error("Should only be called for GenCurrent.");
					 return;
				}

				gameHost.GetCardLoader().ApplyRank((short)genp.vars.FoundationRank);

				gameHost.GetCardLoader().SetDeckSpaceType(genp.vars.DeckSpaceType);

				// Spaces are assigned only up to each collection's current count. Reserves use
				// ClampReservedGroups, which is evaluated again on each iteration.
				for (int i = 0; i < genp.foundations.GetCount(); ++i)
					 gameHost.GetCardLoader().AssignGroupSpace(genp.foundations.GetGroup(i), false);

				for (int i = 0; i < genp.tableaus.GetCount(); ++i)
					 gameHost.GetCardLoader().AssignGroupSpace(genp.tableaus.GetGroup(i), false);

				for (int i = 0; i < genp.fans.GetCount(); ++i)
					 gameHost.GetCardLoader().AssignGroupSpace(genp.fans.GetGroup(i), false);

				for (int i = 0; i < genp.cells.GetCount(); ++i)
					 gameHost.GetCardLoader().AssignGroupSpace(genp.cells.GetGroup(i), false);

				for (int i = 0; i < ClampReservedGroups(genp); ++i)
					 gameHost.GetCardLoader().AssignGroupSpace(genp.reserves.GetGroup(i), false);

				gameHost.GetCardLoader().AssignGroupSpace(genp.ruleSet, false);
				gameHost.GetCardLoader().AssignGroupSpace(genp.rules, false);

				gameHost.GetCardLoader().AssignGroupSpace(genp.selection.cardGroup, false);
		  }

		  public bool CopyGameStats()
		  {
				// Like LoadGame, this needs a valid variant, because the path depends on it.
				if (variant < 0 || variant >= GameCount)
				{
					 Log2.Error("Invalid cur game num " + variant);
					 return false;
				}

				GenFilePath filename = GetFilePath(DealPhase.Progress, false);
				bool wasCompressed;
				var genp = ReadGameFile(filename, false, null, false, out wasCompressed);

				if (genp == null)
					 return false;

				// Only the paused flag, AddedToStats and NumPlays are copied into Board. The rest
				// of the board is left untouched.
				Board.isPaused = genp.isPaused;
				Board.vars.AddedToStats = genp.vars.AddedToStats;
				Board.vars.NumPlays = genp.vars.NumPlays;

				return true;
		  }

		  public GenFilePath GetFilePath(DealPhase type, bool dotdotIt)
		  {
				// Tag is never set here, and only Text is filled.
				GenFilePath fn = new GenFilePath();

				// Layouts live in the app-data Layouts folder, named after the game file with a
				// .s3m extension.
				if (type == DealPhase.Layout)
				{
					 fn.Text = boardView.GetAppDataFilePath("Layouts", GetGameFileName2(variant) + ".s3m", dotdotIt);
					 return fn;
				}

				string baseName;
				// Content layouts exist only on desktop or an unset platform. On any other
				// platform this logs an error and returns fn without Text.
				if (type == DealPhase.ContentLayout)
				{
					 string folder = null;
					 if (PlatformDetector.IsDesktopOrUnset())
						  folder = PlatformDetector.AssetsFolder + "/Solitaire/Layouts/Desktop";

					 if (StringExtensions.IsNullOrEmpty(folder))
					 {
						  Log2.Error("No content file for layouts.");
						  return fn;
					 }

					 fn.Text = folder + "/" + GetGameFileName2(variant) + ".s3m";
					 return fn;
				}

				// Saved games go under SavedGames as user name, underscore, game file name. For
				// user A and game file X, a progress file becomes SavedGames/A_X.s3d, and the
				// motion file is the same path with .s3m.
				baseName = GetSavedGamesPath(dotdotIt) + "/" + gameHost.GetUser(false).GetName() + "_" + GetGameFileName2(variant);

				if (type == DealPhase.Motion)
				{
					 fn.Text = baseName + ".s3m";
					 return fn;
				}

				// Any other phase is logged and returned without Text, so callers then see an
				// empty path.
				if (type != DealPhase.Progress)
				{
					 Log2.Error("Unsupported type: " + type.ToString());
					 return fn;
				}

				fn.Text = baseName + ".s3d";
				return fn;
		  }

		  public string GetSavedGamesPath(bool dotdotIt)
		  {
				return boardView.GetAppDataSubFolder("SavedGames", dotdotIt);
		  }

		  public void Nothing()
		  {
		  }

		  public void ResetSpacing()
		  {
				// Zeroes the three spacings and then recomputes them. ComputeSpacing overwrites
				// all three.
				spacingWide = 0f;
				spacingNarrow = 0f;
				spacingDefault = 0f;
				ComputeSpacing();
		  }

		  /// <summary>
		  /// A given numGroups replaces type, and the result is capped at Board.vars.TotalCards.
		  /// With TotalCards 52, ClampCardCount(156) gives 52, and ClampCardCount(156, 10) gives
		  /// 10.
		  /// </summary>
		  private short ClampCardCount(short type, System.Nullable<short> numGroups = null)
		  {
				if (numGroups.HasValue)
					 type = numGroups.Value;

				if (type <= Board.vars.TotalCards)
					 return type;

				return Board.vars.TotalCards;
		  }

		  public void ComputeSpacing()
		  {
				// Spacings are fractions of CardWidth. Phone or tablet portrait uses 0.2 and 0.02,
				// phone or tablet landscape uses 0.5 and 0.02, and other platforms use 0.5 and
				// 0.1. On desktop with CardWidth 100, this gives wide 50, narrow 10 and default
				// 10.
				if (PlatformDetector.IsPhoneOrTablet())
				{
					 if (boardView.IsPortraitNow())
					 {
						  spacingWide = layout.CardWidth * 0.2f;
						  spacingNarrow = layout.CardWidth * 0.02f;
					 }
					 else
					 {
						  spacingWide = layout.CardWidth * 0.5f;
						  spacingNarrow = layout.CardWidth * 0.02f;
					 }
				}
				else
				{
					 spacingWide = layout.CardWidth * 0.5f;
					 spacingNarrow = layout.CardWidth * 0.1f;
				}

				spacingDefault = spacingNarrow;
		  }

		  //
		  // Create cards
		  //

		  public void LayoutCells(float gap = -1f, bool alternate = false)
		  {
				// A negative gap, including the default -1, means spacingDefault. ComputeSpacing
				// must therefore have run first, or the gap is 0.
				if (gap < 0f)
					 gap = spacingDefault;

				float x;
				if (alternate)
					 x = Geometry.SecondLeftColumnX;
				else
					 x = Geometry.LeftColumnX;

				// The cell count is fixed at 4, laid left to right from the chosen column. With
				// CardWidth 100, gap 10 and start x 0, the cells sit at 0, 110, 220 and 330.
				Board.cells.ResetToCount(4);

				for (int i = 0; i < 4; ++i)
				{
					 CardGroup cg = Board.cells.GetGroup(i);
					 cg.State.Pos.X = x;
					 cg.State.Pos.Y = Geometry.PileRowY;
					 cg.State.Pos.Z = DepthZ;
					 // Each cell holds one card and gets id 100 plus its index.
					 cg.FillGroup(cardFactory, "Cell", 1, 0, true, true, cg.State.Pos.X, cg.State.Pos.Y, cg.State.Pos.Z, true, CardGroup.AlignType.Stacked, 0, 0f, 0f, 0f, 0f, false, (short)(100 + i), 0);
					 cg.State.RenderSpaceIfEmpty = true;
					 x += layout.CardWidth + gap;
				}
		  }

		  public void LayoutCellRow(short cellCount, float startx, float starty, float xgap, float ygap, bool integer_xgap)
		  {
				float width, height;
				bool horizontal = true;
				// Any positive ygap makes the row vertical, and xgap is then ignored. In vertical
				// rows, Y decreases as the index grows.
				if (ygap > 0f)
					 horizontal = false;

				width = layout.CardWidth * cellCount + xgap * (cellCount - 1);
				height = layout.CardHeight * cellCount + ygap * (cellCount - 1);

				Board.cells.ResetToCount(cellCount);

				for (short i = 0; i < cellCount; ++i)
				{
					 CardGroup cg = Board.cells.GetGroup(i);
					 cg.State.Pos.X = startx;
					 cg.State.Pos.Y = starty;
					 cg.State.Pos.Z = DepthZ;

					 if (horizontal)
					 {
						  // Centered mode spaces cells by width divided by cellCount around
						  // startx. With 4 cells, CardWidth 100 and xgap 20, the width is 460 and
						  // the offsets are -170, -55, 60 and 175. The step is 115, not CardWidth
						  // plus xgap.
						  if (integer_xgap)
						  {
								if (cellCount > 1)
									 cg.State.Pos.X += width * i / cellCount - width * 0.5f + layout.HalfCardWidth;

								cg.State.Pos.X += xgap * 0.5f;
						  }
						  else
						  {
								// Fixed mode steps by CardWidth plus xgap from startx.
								cg.State.Pos.X += (layout.CardWidth + xgap) * i;
						  }
					 }
					 else if (integer_xgap)
					 {
						  if (cellCount > 1)
								cg.State.Pos.Y -= height * i / cellCount - height * 0.5f + layout.HalfCardHeight;

						  cg.State.Pos.Y -= ygap * 0.5f;
					 }
					 else
					 {
						  cg.State.Pos.Y -= (layout.CardHeight + ygap) * i;
					 }

					 cg.FillGroup(cardFactory, "Cell", 1, 0, true, true, cg.State.Pos.X, cg.State.Pos.Y, cg.State.Pos.Z, true, CardGroup.AlignType.Stacked, 0, 0f, 0f, 0f, 0f, false, (short)(100 + i), 0);
					 cg.State.RenderSpaceIfEmpty = true;
				}
		  }

		  public void LayoutFoundations(short pileCount, short maxCards, float startx, float starty, float xgap, float ygap, sbyte alignMode, sbyte showSpaces, Cards.Rank foundationRank)
		  {
				float width, height;
				bool horizontal = true;

				Board.foundations.ResetToCount(pileCount);
				Board.vars.FoundationShowSpaces = showSpaces;

				// Any non-zero ygap makes the foundations vertical. A negative ygap with alignMode
				// 0 flips the direction and uses the gap's magnitude. height is computed after
				// this flip.
				if (ygap != 0f)
					 horizontal = false;

				bool reversed = false;
				if (ygap < 0f && alignMode == 0)
				{
					 reversed = true;
					 ygap = -ygap;
				}

				width = layout.CardWidth * pileCount + xgap * (pileCount - 1);
				height = layout.CardHeight * pileCount + ygap * (pileCount - 1);

				for (int i = 0; i < pileCount; ++i)
				{
					 CardGroup cg = Board.foundations.GetGroup(i);
					 cg.State.Pos.X = startx;
					 cg.State.Pos.Y = starty;
					 cg.State.Pos.Z = DepthZ;

					 // alignMode 1 centers the piles as in LayoutCellRow, 2 runs leftward from
					 // startx, and any other value runs rightward.
					 if (horizontal)
					 {
						  if (alignMode == 1)
						  {
								if (pileCount > 1)
									 cg.State.Pos.X += width * i / pileCount - width * 0.5f + layout.HalfCardWidth;

								cg.State.Pos.X += xgap * 0.5f;
						  }
						  else if (alignMode == 2)
						  {
								cg.State.Pos.X -= (layout.CardWidth + xgap) * i;
						  }
						  else
						  {
								cg.State.Pos.X += (layout.CardWidth + xgap) * i;
						  }
					 }
					 else if (alignMode == 1)
					 {
						  if (pileCount > 1)
								cg.State.Pos.Y -= height * i / pileCount - height * 0.5f + layout.HalfCardHeight;

						  cg.State.Pos.Y -= ygap * 0.5f;
					 }
					 else if (alignMode == 2)
					 {
						  if (!reversed)
								cg.State.Pos.Y += (layout.CardHeight + ygap) * i;
						  else
								cg.State.Pos.Y -= (layout.CardHeight + ygap) * i;
					 }
					 else if (!reversed)
					 {
						  cg.State.Pos.Y -= (layout.CardHeight + ygap) * i;
					 }
					 else
					 {
						  cg.State.Pos.Y += (layout.CardHeight + ygap) * i;
					 }

					 // Pile capacity is maxCards capped at TotalCards, and each pile gets id
					 // FoundationBase plus its index.
					 cg.FillGroup(cardFactory, "Fnd", ClampCardCount(maxCards), 0, true, true, cg.State.Pos.X, cg.State.Pos.Y, cg.State.Pos.Z, true, CardGroup.AlignType.Stacked, 0, 0f, 0f, 0f, 0f, false, (short)(FoundationBase + i), 0);

					 if (Board.vars.FoundationShowSpaces > 0)
						  cg.State.RenderSpaceIfEmpty = true;
					 else
						  cg.State.RenderSpaceIfEmpty = false;
				}

				// After placement, the rank is set and every foundation up to capacity is turned
				// face up.
				SetFoundationRank(foundationRank);
				SetFoundationSpaces(-1, true);
		  }

		  public void LayoutFoundationsAt(short pileCount, short maxCards, float startx, float starty, float endx, float endy, bool horizontal, sbyte showSpaces, Cards.Rank foundationRank)
		  {
				Board.foundations.ResetToCount(pileCount);
				Board.vars.FoundationShowSpaces = showSpaces;

				// Piles are spread evenly from start to end inclusive along one axis. With start
				// 0, end 300 and 4 piles, the step is 100, giving 0, 100, 200 and 300. A single
				// pile sits at the start point.
				float spanX = endx - startx;
				float spanY = endy - starty;

				float stepX = 0f;
				if (horizontal && pileCount > 1)
					 stepX = spanX / (pileCount - 1);

				float stepY = 0f;
				if (!horizontal && pileCount > 1)
					 stepY = spanY / (pileCount - 1);

				for (int i = 0; i < pileCount; ++i)
				{
					 CardGroup cg = Board.foundations.GetGroup(i);
					 cg.State.Pos.X = startx + i * stepX;
					 cg.State.Pos.Y = starty + i * stepY;
					 cg.State.Pos.Z = DepthZ;
					 cg.FillGroup(cardFactory, "Fnd", ClampCardCount(maxCards), 0, true, true, cg.State.Pos.X, cg.State.Pos.Y, cg.State.Pos.Z, true, CardGroup.AlignType.Stacked, 0, 0f, 0f, 0f, 0f, false, (short)(FoundationBase + i), 0);
					 cg.State.RenderSpaceIfEmpty = Board.vars.FoundationShowSpaces > 0;
				}

				SetFoundationRank(foundationRank);
				SetFoundationSpaces(-1, true);
		  }

		  public void LayoutFoundationRow(Cards.Rank foundationRank, float gap = -1f, bool alternate = false)
		  {
				if (gap < 0f)
					 gap = spacingDefault;

				// Always 4 foundations with spaces shown. The start x places the last pile's left
				// edge exactly at the chosen right column.
				Board.foundations.ResetToCount(4);
				Board.vars.FoundationShowSpaces = 1;

				float width = layout.CardWidth * 4f + gap * 3f;
				float x;
				if (alternate)
					 x = Geometry.SecondRightColumnX - width + layout.CardWidth;
				else
					 x = Geometry.RightColumnX - width + layout.CardWidth;

				for (int i = 0; i < 4; ++i)
				{
					 CardGroup cg = Board.foundations.GetGroup(i);
					 // Each pile's capacity is KingRank rather than a clamped count.
					 cg.FillGroup(cardFactory, "Fnd", KingRank, 0, true, true, x, Geometry.PileRowY, DepthZ, true, CardGroup.AlignType.Stacked, 0, 0f, 0f, 0f, 0f, false, (short)(FoundationBase + i), 0);
					 cg.State.RenderSpaceIfEmpty = Board.vars.FoundationShowSpaces > 0;
					 x += layout.CardWidth + gap;
				}

				SetFoundationRank(foundationRank);
				SetFoundationSpaces(-1, true);
		  }

		  public void SetFoundationSpaces(int index, bool faceUp)
		  {
				// A negative index applies to every foundation up to capacity, and any other index
				// applies to that one group.
				if (index < 0)
				{
					 for (int i = 0; i < Board.foundations.GetCapacity(); ++i)
						  Board.foundations.GetGroup(i).SetAllFaceUp(faceUp);
					 return;
				}

				Board.foundations.GetGroup(index).SetAllFaceUp(faceUp);
		  }

		  public void LayoutTableaus(short pileCount, float startx, float starty, float xgap, bool integer_xgap, System.Nullable<short> numGroups = null)
		  {
				// The range 0 to 52 matches the tableau capacity required by BuildCompact. An
				// out-of-range count leaves the collection unchanged.
				if (pileCount < 0 || pileCount > 52) { Log2.Error("Invalid num tableaus <" + pileCount + ">"); return; }

				// The count is reset before the zero check, so a count of 0 empties the tableaus.
				Board.tableaus.ResetToCount(pileCount);

				if (pileCount <= 0)
					 return;

				float width = layout.CardWidth * pileCount + xgap * (pileCount - 1);

				for (short i = 0; i < pileCount; ++i)
				{
					 CardGroup cg = Board.tableaus.GetGroup(i);
					 cg.State.Pos.X = startx;

					 if (integer_xgap)
					 {
						  if (pileCount > 1)
								cg.State.Pos.X += width * i / pileCount - width * 0.5f + layout.HalfCardWidth;

						  cg.State.Pos.X += xgap * 0.5f;
					 }
					 else
					 {
						  cg.State.Pos.X += (layout.CardWidth + xgap) * i;
					 }

					 cg.State.Pos.Y = starty;
					 cg.State.Pos.Z = DepthZ;

					 float xgap2 = DragShadowX;
					 float ygap2 = DragShadowY;
					 // Vertically shrinking tableaus halve both card offsets.
					 if (Board.vars.TableauShrinkVertically)
					 {
						  xgap2 *= 0.5f;
						  ygap2 *= 0.5f;
					 }

					 // Each tableau is named Tab plus its index. It holds up to 156 cards, or
					 // numGroups if given, capped at TotalCards, and gets id 200 plus its index.
					 cg.FillGroup(cardFactory, "Tab" + i, ClampCardCount(156, numGroups), 0, true, true, cg.State.Pos.X, cg.State.Pos.Y, cg.State.Pos.Z, true, CardGroup.AlignType.VertFromTop, 0, 0f, xgap2, 0f, ygap2, false, (short)(200 + i), 0);
					 cg.State.RenderSpaceIfEmpty = Board.vars.TableauShowSpaces;
				}
		  }

		  public void LayoutFans(short pileCount, float startx, float starty, float ygap, sbyte alignMode, bool showSpaces, System.Nullable<short> numGroups = null)
		  {
				if (pileCount < 0 || pileCount > 64) { Log2.Error("Invalid num fans <" + pileCount + ">"); return; }

				// The fan count only grows. If more fans already exist, the extras keep their
				// count and are not re-laid.
				if (Board.fans.GetCount() < pileCount)
					 Board.fans.ResetToCount(pileCount);

				if (pileCount <= 0)
					 return;

				float height = layout.CardHeight * pileCount + ygap * (pileCount - 1);

				for (int i = 0; i < pileCount; ++i)
				{
					 CardGroup cg = Board.fans.GetGroup(i);
					 cg.State.Pos.X = startx;
					 cg.State.Pos.Y = starty;

					 // Modes 1 and 2 center the column on starty, and mode 0 stacks downward. Any
					 // other mode leaves every fan at starty.
					 if (alignMode == 1)
					 {
						  if (pileCount > 1)
								cg.State.Pos.Y -= height * i / pileCount - height * 0.5f + layout.HalfCardWidth;

						  cg.State.Pos.Y -= ygap * 0.5f;
					 }
					 else if (alignMode == 2)
					 {
						  if (pileCount > 1)
								cg.State.Pos.Y -= height * i / pileCount - height * 0.5f + layout.HalfCardHeight;

						  cg.State.Pos.Y -= ygap * 0.5f;
					 }
					 else if (alignMode == 0)
					 {
						  cg.State.Pos.Y -= (layout.CardHeight + ygap) * i;
					 }

					 cg.State.Pos.Z = DepthZ;

					 float xgap2 = FanOffset2;
					 float ygap2 = FanOffset2;
					 CardGroup.AlignType alignType = CardGroup.AlignType.HorzFromLeft;

					 // Fans lay cards left to right, hold up to 32 cards capped at TotalCards, and
					 // get id 300 plus their index.
					 cg.FillGroup(cardFactory, "Fan", ClampCardCount(32, numGroups), 0, true, true, cg.State.Pos.X, cg.State.Pos.Y, cg.State.Pos.Z, true, alignType, 0, 0f, xgap2, 0f, ygap2, false, (short)(300 + i), 0);
					 cg.State.RenderSpaceIfEmpty = showSpaces;
				}
		  }

		  public void LayoutDeck(float offsx, float offsy, sbyte showDeck, bool renderIfEmpty)
		  {
				// Any showDeck of 1 or more shows the deck.
				Board.vars.ShowDeck = showDeck >= 1;

				Board.ruleSet.FillGroup(cardFactory, "Deck", Board.ruleSet.GetMaxCardsChecked(), -1, renderIfEmpty, true, offsx, offsy, DepthZ,
					 true, CardGroup.AlignType.Stacked, 0, 0f, 0f, 0f, 0f, false, 400, 0);

				// showDeck 1 always renders the empty space. Other values follow renderIfEmpty.
				if (showDeck == 1)
				{
					 Board.ruleSet.State.RenderSpaceIfEmpty = true;   // Force render only
					 return;
				}

				Board.ruleSet.State.RenderSpaceIfEmpty = renderIfEmpty;
		  }

		  public void LayoutWaste(float offsx, float offsy, sbyte showWaste, bool renderIfEmpty, short? wasteNumGroups = null, bool? showDealtCards = null)
		  {
				Board.vars.ShowWaste = showWaste > 0;

				// Waste capacity defaults to 156. Passing showDealtCards with any value switches
				// it to the undealt count, for example TotalCards 52 minus NumDealtOrig 28, which
				// gives 24.
				short numDealt = 156;
				if (showDealtCards.HasValue)
				{
					 // Both options together report an internal error, but layout continues, and
					 // wasteNumGroups then wins inside ClampCardCount.
					 if (wasteNumGroups.HasValue)
						  Log2.ReportInternalError(null);

					 numDealt = (short)(Board.vars.TotalCards - Board.vars.NumDealtOrig);
				}

				Board.rules.FillGroup(cardFactory, "Waste", ClampCardCount(numDealt, wasteNumGroups), 0, renderIfEmpty, true, offsx, offsy, DepthZ,
					 true, CardGroup.AlignType.Stacked, 0, 0f, 0f, 0f, 0f, false, 500, 0);

				// showWaste 1 forces the empty space to render. Every other value turns it off,
				// even though renderIfEmpty was passed to FillGroup.
				if (showWaste == 1)
				{
					 Board.rules.State.RenderSpaceIfEmpty = true;   // Force render only
					 return;
				}

				Board.rules.State.RenderSpaceIfEmpty = false;
		  }

		  public void SetReserveOptions(sbyte showReserve, bool resVert, bool showReserveSpaces, bool reservePileOnly, bool reserveMustBeEmpty)
		  {

				// These options are read by LayoutSingleReserve and LayoutReserves, so they must
				// be set before either one runs.
				Board.vars.ShowReserve = showReserve;
				Board.vars.ReserveVertical = resVert;
				Board.vars.ReserveShowSpaces = showReserveSpaces;
				Board.vars.ReservePileOnly = reservePileOnly;
				Board.vars.ReserveMustBeEmpty = reserveMustBeEmpty;

		  }

		  public void LayoutSingleReserve(float offsx, float offsy, System.Nullable<short> numGroups = null)
		  {
				// A single reserve pile with id 600. Pile-only reserves stack with no offsets,
				// vertical ones use the drag shadow offsets, and the rest fan horizontally.
				Board.reserves.ResetToCount(1);

				CardGroup cg = Board.reserves.GetGroup(0);

				CardGroup.AlignType alignType;
				float xgap, ygap;

				if (Board.vars.ReservePileOnly)
				{
					 alignType = CardGroup.AlignType.Stacked;
					 xgap = 0;
					 ygap = 0;
				}
				else if (Board.vars.ReserveVertical)
				{
					 alignType = CardGroup.AlignType.VertFromTop;
					 xgap = DragShadowX;
					 ygap = DragShadowY;

					 // For VariantWheelAlt, both offsets become ReserveSpacingY.
					 if (variant == VariantWheelAlt)
					 {
						  xgap = ReserveSpacingY;
						  ygap = ReserveSpacingY;
					 }
				}
				else
				{
					 alignType = CardGroup.AlignType.HorzFromLeft;
					 xgap = FanOffset2;
					 ygap = FanOffset2;
				}

				Board.reserves.GetGroup(0).FillGroup(cardFactory, "Res", ClampCardCount(156, numGroups), 0, true, true, offsx, offsy, DepthZ, true, alignType, 0, 0f, xgap, 0f, ygap, false, 600, 0);

				// Spaces are only switched on here. When ReserveShowSpaces is false, the previous
				// setting is kept.
				if (Board.vars.ReserveShowSpaces)
					 cg.State.RenderSpaceIfEmpty = true;
		  }

		  public void LayoutReserves(short pileCount, float startx, float starty, float xgap, float ygap, bool integer_xgap, System.Nullable<short> numGroups = null)
		  {
				// The range 0 to 28 matches the reserve capacity checked in BuildCompact.
				if (pileCount < 0 || pileCount > 28) { Log2.Error("Invalid num reserves <" + pileCount + ">"); return; }
				// Only one gap may be non-zero. If both are zero, neither block below runs, and
				// each pile keeps its previous position.
				if (xgap != 0 && ygap != 0) { Log2.Error("Only one of xgap and ygap supported"); return; }

				Board.reserves.ResetToCount(pileCount);

				if (pileCount <= 0)
					 return;

				float width = layout.CardWidth * pileCount + xgap * (pileCount - 1);
				float height = layout.CardHeight * pileCount + ygap * (pileCount - 1);

				for (int i = 0; i < pileCount; ++i)
				{
					 CardGroup cg = Board.reserves.GetGroup(i);
					 // Each reserve is emptied before it is filled again.
					 cg.State.NumCards = 0;

					 if (xgap != 0)
					 {
						  cg.State.Pos.X = startx;

						  if (integer_xgap)
						  {
								if (pileCount > 1)
									 cg.State.Pos.X += width * i / pileCount - width * 0.5f + layout.HalfCardWidth;

								cg.State.Pos.X += xgap * 0.5f;
						  }
						  else
						  {
								cg.State.Pos.X += (layout.CardWidth + xgap) * i;
						  }

						  cg.State.Pos.Y = starty;
					 }

					 if (ygap != 0)
					 {
						  cg.State.Pos.Y = starty;

						  // integer_xgap also selects centered placement for vertical reserves,
						  // which move downward as the index grows.
						  if (integer_xgap)
						  {
								if (pileCount > 1)
									 cg.State.Pos.Y -= height * i / pileCount - height * 0.5f + layout.HalfCardHeight;

								cg.State.Pos.Y -= ygap * 0.5f;
						  }
						  else
						  {
								cg.State.Pos.Y -= (layout.CardHeight + ygap) * i;
						  }

						  cg.State.Pos.X = startx;
					 }

					 CardGroup.AlignType alignType;
					 float xgap2, ygap2;

					 if (Board.vars.ReservePileOnly)
					 {
						  alignType = CardGroup.AlignType.Stacked;
						  xgap2 = 0;
						  ygap2 = 0;
					 }
					 else if (Board.vars.ReserveVertical)
					 {
						  alignType = CardGroup.AlignType.VertFromTop;
						  xgap2 = DragShadowX;
						  ygap2 = DragShadowY;

					 }
					 else
					 {
						  alignType = CardGroup.AlignType.HorzFromLeft;
						  xgap2 = FanOffset2;
						  ygap2 = FanOffset2;
					 }


					 // Unlike LayoutSingleReserve, no per-variant spacing applies here. Each pile
					 // gets id 600 plus its index, and Z is taken from the pile's existing
					 // position.
					 cg.FillGroup(cardFactory, "Res", ClampCardCount(156, numGroups), 0, true, true, cg.State.Pos.X, cg.State.Pos.Y, cg.State.Pos.Z, true, alignType, 0, 0f, xgap2, 0f, ygap2, false, (short)(600 + i), 0);

					 if (Board.vars.ReserveShowSpaces)
						  cg.State.RenderSpaceIfEmpty = true;
				}
		  }
	 }
}
