/*
 * Runs the in-game screen that sits over the game session. When shown, it hides backgrounds and
 * sizes the deck buttons and bars from the current variant. It also loads a stored board layout,
 * works out which autoplay levels to offer and shows the seed of the saved game in progress. On
 * desktop the board is drawn each foreground render from layoutState, which SelectLayout fills
 * from one of three stored files tried in order (Motion, ContentLayout, Layout) and caches by
 * source number and file name. Clicks reach Dispatch and lead to autoplay selection, a chain of
 * popups or a deal-number dialog whose text is kept in dealNumberText between callbacks.
 * ContentCheck02, run last in ApplyData, rebuilds the Layout snapshot file when the stored files
 * fail validation.
 */
using Microsoft.Xna.Framework.Graphics;
using System;
using System.Collections.Generic;
using System.Globalization;
using Engine;
using CardsCore;
using Solitaire.Core;
using Hud;
using Core;
using App;
using App.Friends;

namespace Screens
{
    /// <summary>
    /// The game screen.
    /// </summary>
    public class GameScreen : GameWindowManager
    {
        #region Members

        /// <summary>
        /// The game.
        /// </summary>
        private GameSession2 session;

        /// <summary>
        /// The generator.
        /// </summary>
        private GenClass generator;

        /// <summary>
        /// The stored layout.
        /// </summary>
        private GenClass.GameState layoutState;

        /// <summary>
        /// The base width of the opacity bars.
        /// </summary>
        private float baseWidth;

        /// <summary>
        /// The viewport.
        /// </summary>
        private Microsoft.Xna.Framework.Graphics.Viewport viewport;

        /// <summary>
        /// The dialog deal number.
        /// </summary>
        private StringHolder dealNumberText;

        /// <summary>
        /// The area of the rules button.
        /// </summary>
        private Dimension? rulesButtonArea;

        /// <summary>
        /// The area of the stats button.
        /// </summary>
        private Dimension? statsButtonArea;

        /// <summary>
        /// True while the content check runs.
        /// </summary>
        public bool RefreshInProgress;

        /// <summary>
        /// The seed.
        /// </summary>
        private uint? currentSeed;

        /// <summary>
        /// The seed file content.
        /// </summary>
        private string seedFileContent;

        /// <summary>
        /// The source of the stored layout.
        /// </summary>
        private sbyte layoutSource;

        /// <summary>
        /// The file name of the stored layout.
        /// </summary>
        private string layoutFileName;

        /// <summary>
        /// The autoplay levels offered.
        /// </summary>
        private sbyte[/*4*/] autoplayLevels = new sbyte[4];

        #endregion
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="GameScreen"/> class.
        /// </summary>
        public GameScreen(GameSession2 owner, MessageWindowManager parent, ScreenHost data) : base(parent, data)
        {
            // Both references are kept for the screen's whole life; every later method reads the
            // generator without re-fetching it from the session.
            session = owner;
            Log2.Assert(session != null, "No game.");
            // The generator supplies the variant table, the file paths for each deal phase and the
            // read and write of game files used throughout this screen.
            generator = session.GetGameRules();
            Log2.Assert(generator != null, "No gen.");
        }

        #endregion
        #region Methods

        /// <summary>
        /// The method enables the mode.
        /// </summary>
        public override void ApplyData(object data = null)
        {
            // ApplyData runs each time the screen is entered. Its steps are ordered: sizes and
            // viewport first, then camera and layout, autoplay, help panels, the seed text, and
            // finally the content check, which may start a new game.
            if (tempBackground != null) tempBackground.Hide();
            if (PlatformDetector.IsPhoneOrTablet() && mainBackground != null) mainBackground.Hide();
            // baseWidth must be read before ApplyLayoutSizes, because that method scales the
            // difficulty and skill bars as a percentage of this width.
            baseWidth = skillButton.GetWidth();
            ApplyLayoutSizes();
            // On desktop this recomputes the board viewport only while the main screen is open;
            // otherwise the earlier viewport is kept.
            ResetViewport();
            generator.ConfigureLighting();
            //
            // Board
            session.GetEffects().ApplyCameraView(10, session.GetScreens(false).Start().GetOptionalOffset());
            session.UpdateCamera(false);
            // Layout loading is desktop only; SelectLayout and the methods it calls return early
            // or log an error on phone or tablet.
            if (!PlatformDetector.IsPhoneOrTablet()) SelectLayout();
            //
            // Autoplay data activate.
            ComputeAutoplayAvailability();
            // The availability table must be filled first, because UpdateAutoplayMenu sizes the
            // button list from the counts it holds.
            UpdateAutoplayMenu();
            //
            // HELP
            if (PlatformDetector.IsPhoneOrTablet()
                && rulesButton != null && statsButton != null)
            {
                // The original bounds are captured here, before UpdateHelpPanels can change them,
                // so the in-game state can later restore the buttons exactly.
                rulesButtonArea = rulesButton.GetBounds();
                statsButtonArea = statsButton.GetBounds();
                // A true result switches the rules button to the tutorial label and the widened
                // layout; any other result (false or null) keeps the in-game label and original
                // bounds.
                if (session.GetInteraction().CanPrompt(true) == true)
                {
                    UpdateHelpPanels(0);
                }
                else
                {
                    UpdateHelpPanels(null);
                }
            }
            //
            // NEW GAME.
            if (gameNumValue != null)
            {
                // The Progress file holds the saved game in progress; its seed is shown in
                // gameNumValue only when that game was started from a seed.
                GenClass.GenFilePath seedFile = generator.GetFilePath(GenClass.DealPhase.Progress, false);
                if ((seedFile != null)
                    && (StringExtensions.IsNotNullOrEmpty(seedFile.Text))
                    && (DataFile.FileExists(seedFile.Tag, seedFile.Text, false) == true))
                {
                    // seedFileContent caches the file name read last time, so the file is parsed
                    // only when the name changes. If the read fails, both caches stay null and the
                    // next ApplyData tries again.
                    if (StringExtensions.EqualsNullSafe(seedFileContent, seedFile.Text) == false)
                    {
                        // The caches are cleared before reading so that a failed read does not
                        // leave a seed from an earlier file on screen.
                        currentSeed = null;
                        seedFileContent = null;
                        GenClass.GameState savedState = generator.ReadGameFile(seedFile, false,
                            null, false, out _);
                        if (savedState != null)
                        {
                            // A game dealt without an explicit seed shows an empty number even
                            // though the file has a ShuffleSeed.
                            if (savedState.vars.GameStartedWithSeed == true)
                            {
                                currentSeed = savedState.vars.ShuffleSeed;
                            }
                            else //
                            {
                                currentSeed = null;
                            }
                            // The file name is only recorded after a successful read, which marks
                            // the seed as up to date for this file.
                            seedFileContent = seedFile.Text;
                        }
                    }
                }
                else
                {
                    // With no Progress file on disk, the caches are cleared, so a later file with
                    // the same name is read fresh.
                    currentSeed = null;
                    seedFileContent = null;
                }
                //
                // Set the text.
                if (currentSeed.HasValue == true)
                {
                    // For example, a game started with seed 12345 shows "12345"; a null seed shows
                    // an empty string.
                    gameNumValue.SetTextNoLookup(currentSeed.Value.ToString());
                }
                else //
                {
                    gameNumValue.SetTextNoLookup("");
                }
            }
            //
            // RENDERING
            session.GetScreens(false).Start().UpdateButtonLayout();
            //
            if (session.GetScreens(false).Start().InitializeMainMenu())
            {
                // The viewport is recomputed only when InitializeMainMenu reports true. Phone and
                // tablet measure it from mainBackground; desktop uses renderBackground.
                Control target = renderBackground;
                if (PlatformDetector.IsPhoneOrTablet())
                {
                    target = mainBackground;
                }
                ComputeViewport(session, target, ref viewport);
            }
            //
            if (PlatformDetector.IsPhoneActive())
            {
                // On an active phone, landscape gives three buttons equal widths and portrait
                // gives two, since the scores button is left out in portrait.
                if (device.IsLandscapeNow())
                {
                    List<Control> controls = new List<Control>();
                    controls.Add(rulesButton);
                    controls.Add(statsButton);
                    controls.Add(scoresButton);
                    Control.EqualiseWidths(controls);
                }
                else
                {
                    List<Control> controls = new List<Control>();
                    controls.Add(statsButton);
                    controls.Add(rulesButton);
                    Control.EqualiseWidths(controls);
                }
            }
            //
            // Done
            ContentCheck02();
        }

        /// <summary>
        /// Shifts the panels to the anchor.
        /// </summary>
        /// <param name='anchor'>
        /// Anchor: the control to align to.
        /// </param>
        /// <param name='amount'>
        /// Amount: the padding.
        /// </param>
        internal void ResizeWidgets(Control anchor, float amount)
        {
            //
            // Check.
            renderBackground.GetTop();
            background.GetBottom();
            float height = (bottomBackground.GetTop() - renderBackground.GetBottom());
            float shiftUp = (background.GetTop() - (anchor.GetTop() + amount));
            //
            // Shift panels.
            Control current = background;
            //
            while ((current != null)
                    && (current != autoplayInfoButton.GetNextItemLink()))
            {
                current.SetTop(current.GetTop() - shiftUp);
                current = current.GetNextItemLink();
            }
            //
            // Shift under panels.
            float shiftDown = ((anchor.GetBottom() - amount) - bottomBackground.GetBottom());
            //
            // Shift panels.
            current = bottomBackground;
            //
            while ((current != null)
                    && (current != autoplayInfoButton.GetNextItemLink()))
            {
                current.SetTop(current.GetTop() + shiftDown);
                current = current.GetNextItemLink();
            }
            //
            // Adjust the size of the grand parent.
            renderBackground.SetHeightValue2(bottomBackground.GetTop() - height);
            renderBackground.SetLeft(bottomBackground.GetLeft());
            renderBackground.SetWidth(bottomBackground.GetWidth());
        }

        /// <summary>
        /// Handles a clicked control.
        /// </summary>
        /// <returns>
        /// true: handled.
        /// </returns>
        /// <param name='source'>
        /// Source: the button.
        /// </param>
        /// <param name='value'>
        /// Value: the event.
        /// </param>
        public override bool Dispatch(Control source, Control.ControlEvent value)
        {
            // Each listed control returns true even when its platform check skips the action. For
            // example, a rules click on desktop is reported as handled without opening anything.
            // Only unknown sources return false.
            if (source == autoplayButton)
            {
                SetAutoplayLevel();
            }
            //
            else if (source == autoplayInfoButton)
            {
                ShowAutoplayMenu();
            }
            else if (source == gameNumValue)
            {
                ShowNewDealDialog();
            }
            else if (source == rulesButton)
            {
                if (PlatformDetector.IsPhoneOrTablet())
                {
                    ShowRules();
                }
            }
            else if (source == scoresButton)
            {
                if (PlatformDetector.IsPhoneOrTablet())
                {
                    ShowAutoplayInfo();
                }
            }
            else if (source == statsButton)
            {
                if (PlatformDetector.IsPhoneOrTablet())
                {
                    ShowTutorial();
                }
            }
            else //
            {
                // Controls this screen does not own fall through here, so the caller can pass the
                // event on.
                return false;
            }
            //
            return true;
        }

        /// <summary>
        /// Sets the deck buttons and the opacity bars.
        /// </summary>
        public void ApplyLayoutSizes()
        {
            //
            // Deck buttons.
            GenClass.FullGameInfo info = generator.games[generator.variant];
            // FanCount decides how many of the three deck buttons show: 0 hides all, 2 shows the
            // first two, and 3 or more shows all three.
            deck1Button.SetVisible(info.FanCount >= 1);
            deck2Button.SetVisible(info.FanCount >= 2);
            deck3Button.SetVisible(info.FanCount >= 3);
            //
            // Opacity.
            Dimension dm = difficultyButton.GetBounds();
            // The difficulty bar shrinks as FoundationCount grows. For example, baseWidth 200 and
            // FoundationCount 4 give 200 × 97 / 100 = 194.
            dm.W = (baseWidth * (101f - info.FoundationCount) / 100f);
            // Both bars are floored at one unit so they never reach zero or negative width, for
            // example when FoundationCount exceeds 100 or ReserveCount is 0.
            if (dm.W <= 1f)
                dm.W = 1f;
            difficultyButton.SetBounds(in dm);
            dm = skillButton.GetBounds();
            // The skill bar grows with ReserveCount. For example, baseWidth 200 and ReserveCount
            // 25 give 50, and ReserveCount 0 gives 0, which the floor then raises to 1.
            dm.W = (baseWidth * info.ReserveCount / 100f);
            if (dm.W <= 1f)
                dm.W = 1f;
            skillButton.SetBounds(in dm);
        }

        /// <summary>
        /// Stores the current board as the layout before the game.
        /// </summary>
        public void LoadLayout()
        {
            // LoadLayout writes the current board to the Motion file, which SelectLayout tries
            // first on the next load. It does nothing on phone or tablet or without a generator.
            if (PlatformDetector.IsPhoneOrTablet() == true)
            {
                return;
            }
            //
            // Check variable.
            if (generator == null)
            {
                return;
            }
            //
            // Check object
            if (layoutState == null)
            {
                // The state object is created once and reused, so later saves overwrite the same
                // object instead of allocating a new one.
                layoutState = new GenClass.GameState(session.GetCards());
            }
            //
            // Convert into data.
            generator.CopyState(layoutState, in generator.Board, true, true);
            // The Motion path is fetched with its flag set to true here, while SelectLayout
            // fetches the same phase with false when reading it back.
            GenClass.GenFilePath file = generator.GetFilePath(GenClass.DealPhase.Motion, true);
            // Only the file is written here; layoutSource and layoutFileName are not changed.
            generator.WriteGameFile(file, generator.Board, false);
        }

        /// <summary>
        /// Loads a stored layout and applies it.
        /// </summary>
        public void SelectLayout()
        {
            // SelectLayout ends with layoutState either holding a checked layout that has been
            // pushed to the card loader, or null.
            if (PlatformDetector.IsPhoneOrTablet() == true)
            {
                return;
            }
            //
            // Check variable.
            if (generator == null)
            {
                return;
            }
            //
            generator.InitializeGames(true);
            //
            bool found = false;
            //
            // Get a fresh one.
            GenClass.GenFilePath file = generator.GetFilePath(GenClass.DealPhase.Motion, false);
            // Each source is reread only if the cache does not already hold that source under the
            // same file name. For example, with source 1 cached under the same name, no file is
            // read and found becomes true.
            if ((layoutState == null) || (layoutSource != 1) || !StringExtensions.EqualsNullSafe(file.Text, layoutFileName))
            {
                // A Motion file that exists but cannot be read is deleted, so later calls do not
                // keep failing on it.
                if (DataFile.FileExists(file.Text, false) == true)
                {
                    bool loaded;
                    layoutState = generator.ReadGameFile(file, false,
                        null, true, out loaded);
                    if (layoutState != null)
                    {
                        found = true;
                        layoutFileName = file.Text;
                        layoutSource = 1;
                    }
                    else //
                    {
                        DataFile.DeleteFile(file.Text, true);
                    }
                }
            }
            else if (layoutState != null)
            {
                found = true;
            }
            //
            if (found == false)
            {
                // If Motion was missing, layoutState still holds what was cached before, so a
                // matching cached ContentLayout (source 2) counts as found without reading.
                file = generator.GetFilePath(GenClass.DealPhase.ContentLayout, false);
                if ((layoutState == null) || (layoutSource != 2) || !StringExtensions.EqualsNullSafe(file.Text, layoutFileName))
                {
                    // Unlike the Motion and Layout files, a ContentLayout file that cannot be read
                    // is left on disk.
                    if (DataFile.FileExists(file.Text, false) == true)
                    {
                        bool loaded;
                        layoutState = generator.ReadGameFile(file, false,
                            null, true, out loaded);
                        if (layoutState != null)
                        {
                            found = true;
                            layoutFileName = file.Text;
                            layoutSource = 2;
                        }
                    }
                }
                else if (layoutState != null)
                {
                    found = true;
                }
            }
            //
            if (found == false)
            {
                // Layout is the last source tried. It is the snapshot file that ContentCheck02
                // writes.
                file = generator.GetFilePath(GenClass.DealPhase.Layout, false);
                if ((layoutState == null) || (layoutSource != 3) || !StringExtensions.EqualsNullSafe(file.Text, layoutFileName))
                {
                    if (DataFile.FileExists(file.Text, false) == true)
                    {
                        bool loaded;
                        layoutState = generator.ReadGameFile(file, false,
                            null, true, out loaded);
                        if (layoutState != null)
                        {
                            found = true;
                            layoutFileName = file.Text;
                            layoutSource = 3;
                        }
                        else //
                        {
                            DataFile.DeleteFile(file.Text, true);
                        }
                    }
                }
                else if (layoutState != null)
                {
                    found = true;
                }
            }
            //
            if ((found == true) && (IsLayoutValid() == false))
            {
                // A layout with pile counts out of range is thrown away. The Motion and Layout
                // files are deleted so they are not loaded again, and the source is reset to 0.
                found = false;
                //
                file = generator.GetFilePath(GenClass.DealPhase.Motion, false);
                if (DataFile.FileExists(file.Text, false) == true)
                {
                    DataFile.DeleteFile(file.Text, true);
                }
                file = generator.GetFilePath(GenClass.DealPhase.Layout, false);
                if (DataFile.FileExists(file.Text, false) == true)
                {
                    DataFile.DeleteFile(file.Text, true);
                }
                //
                layoutFileName = null;
                layoutSource = 0;
            }
            //
            // Done.
            if (found == true)
            {
                // Only a found and valid layout reaches the card loader; otherwise layoutState is
                // cleared below, and GetController then draws nothing.
                ApplyLayoutToGroups();
                return;
            }
            layoutState = null;
        }

        /// <summary>
        /// Checks the pile counts of the stored layout.
        /// </summary>
        /// <returns>
        /// True: good.
        /// </returns>
        public bool IsLayoutValid()
        {
            // Calling this on phone or tablet is treated as an error and reported as invalid.
            if (PlatformDetector.IsPhoneOrTablet() == true)
            {
                Log2.Error("Should not be called.");
                return false;
            }
            //
            // Check variable.
            if (generator == null || layoutState == null)
            {
                // The checks below reject any pile collection whose count is negative or above the
                // fixed upper bound for that collection: 28, 11, 12, 64 or 52 as coded.
                return false;
            }
            //
            if ((layoutState.reserves.GetCount() < 0)
                || (layoutState.reserves.GetCount() > 28)
                || (layoutState.cells.GetCount() < 0)
                || (layoutState.cells.GetCount() > 11)
                || (layoutState.foundations.GetCount() < 0)
                || (layoutState.foundations.GetCount() > 12)
                || (layoutState.fans.GetCount() < 0)
                || (layoutState.fans.GetCount() > 64)
                || (layoutState.tableaus.GetCount() < 0)
                || (layoutState.tableaus.GetCount() > 52)
                 )
            {
                // Any single count out of range rejects the whole layout, which makes SelectLayout
                // delete its files.
                return false;
            }
            //
            return true;
        }

        /// <summary>
        /// Puts the stored layout into the card loader.
        /// </summary>
        public void ApplyLayoutToGroups()
        {
            // It pushes layoutState to the card loader in two passes. First every group's
            // SpaceModel is cleared, then spaces are set up and each group is assigned again.
            if (PlatformDetector.IsPhoneOrTablet() == true)
            {
                Log2.Error("Should not be called.");
                return;
            }
            //
            // Check variable.
            if (generator == null)
            {
                // Without a generator, nothing is done and no error is logged; a missing layout,
                // by contrast, is logged as an error.
                return;
            }
            //
            // Our job.
            if (layoutState == null)
            {
                Log2.Error("No layout gen.");
                return;
            }
            //
            // Clear all.
            layoutState.ruleSet.SpaceModel = null;
            // The waste group is cleared here even when ShowWaste is false, so it holds no
            // SpaceModel from an earlier layout while it is not assigned below.
            layoutState.rules.SpaceModel = null;
            for (int i = 0; i < layoutState.reserves.GetCount(); i++)
            {
                layoutState.reserves.GetGroup(i).SpaceModel = null;
            }
            for (int i = 0; i < layoutState.cells.GetCount(); i++)
            {
                layoutState.cells.GetGroup(i).SpaceModel = null;
            }
            for (int i = 0; i < layoutState.foundations.GetCount(); i++)
            {
                layoutState.foundations.GetGroup(i).SpaceModel = null;
            }
            for (int i = 0; i < layoutState.fans.GetCount(); i++)
            {
                layoutState.fans.GetGroup(i).SpaceModel = null;
            }
            for (int i = 0; i < layoutState.tableaus.GetCount(); i++)
            {
                layoutState.tableaus.GetGroup(i).SpaceModel = null;
            }
            //
            // Space
            session.GetCardLoader().ApplySpaceGroup((short)layoutState.vars.FoundationRank, (short)10);
            // Each rank setting from the layout is paired with its own fixed group number (10,
            // 200, 300, and 500 for the waste), and the deck space type is set before any group is
            // assigned.
            session.GetCardLoader().ApplySpaceGroup((short)layoutState.vars.TableauSpaceRank, (short)200);
            session.GetCardLoader().ApplyRankToSpace(layoutState.vars.FanSpaceRank, (short)300);
            session.GetCardLoader().SetDeckSpaceType(layoutState.vars.DeckSpaceType);
            if (layoutState.vars.ShowWaste == true)
            {
                session.GetCardLoader().ApplySpaceGroup((short)(-1), (short)500);
            }
            //
            // Put cards.
            session.GetCardLoader().AssignGroupSpace((CardGroup)layoutState.ruleSet, false);
            // The waste gets a space and an assignment only when ShowWaste is set, so both calls
            // depend on the same flag.
            if (layoutState.vars.ShowWaste == true)
            {
                session.GetCardLoader().AssignGroupSpace((CardGroup)layoutState.rules, false);
            }
            for (int i = 0; i < layoutState.reserves.GetCount(); i++)
            {
                session.GetCardLoader().AssignGroupSpace(layoutState.reserves.GetGroup(i), false);
            }
            for (int i = 0; i < layoutState.cells.GetCount(); i++)
            {
                session.GetCardLoader().AssignGroupSpace(layoutState.cells.GetGroup(i), false);
            }
            for (int i = 0; i < layoutState.foundations.GetCount(); i++)
            {
                session.GetCardLoader().AssignGroupSpace(layoutState.foundations.GetGroup(i), false);
            }
            for (int i = 0; i < layoutState.tableaus.GetCount(); i++)
            {
                // A tableau is assigned only when its UserData1 is positive; other tableaus keep
                // the null SpaceModel set above.
                if (layoutState.tableaus.GetGroup(i).State.UserData1 > 0)
                {
                    session.GetCardLoader().AssignGroupSpace(layoutState.tableaus.GetGroup(i), false);
                }
            }
            for (int i = 0; i < layoutState.fans.GetCount(); i++)
            {
                session.GetCardLoader().AssignGroupSpace(layoutState.fans.GetGroup(i), false);
            }
        }

        /// <summary>
        /// Fills the autoplay button with the offered levels.
        /// </summary>
        public void UpdateAutoplayMenu()
        {
            // The autoplay button is a list of only the offered levels. A list position maps to a
            // level by counting the offered levels before it, and the same counting appears in
            // GetAutoplayLabel and SetAutoplayLevel.
            if (autoplayButton == null || autoplayInfoButton == null)
            {
                return;
            }
            // Each entry is 0 or 1, so the total is the number of offered levels.
            int total = 0;
            for (int i = 0; i < 4; i++)
            {
                total = total + autoplayLevels[i];
            }
            //
            // Draw or not.
            if (total > 0)
            {
                autoplayButton.Enable();
                // The item count equals the offered levels. GetAutoplayLabel supplies each item's
                // text through the callback.
                autoplayButton.SetItemCount(total, new MessageWindowManager.AutoplayCallback(GetAutoplayLabel));
                UserOptionsManager.GameOptions options = session.GetUserOptions(false).GetCurrentGameOptions().GameOptions;
                // For example, with levels {1,0,1,1} and a saved AutoplayLevel of 2, position runs
                // 0, 1, 1, 2. Level 2 is found at position 1, which is selected.
                int position = 0;
                for (int level = 0; level < 4; level++)
                {
                    if ((options.AutoplayLevel == level)
                        && (autoplayLevels[level] != 0))
                    {
                        // If the saved level is not offered, no item is selected by this loop.
                        autoplayButton.SelectItem(position, false);
                    }
                    position = position + autoplayLevels[level];
                }
            }
            else //
            {
                // With nothing offered, the button is disabled and shows a fixed text instead of a
                // list.
                autoplayButton.Disable();
                autoplayButton.SetTextObject(LanguageManager.FetchText("Game_AutoplayNotAvailable"));
            }
        }

        /// <summary>
        /// Gets the text of an autoplay button position.
        /// </summary>
        /// <returns>
        /// The text.
        /// </returns>
        /// <param name='pos'>
        /// Position.
        /// </param>
        /// <param name='source'>
        /// Source: the button.
        /// </param>
        public string GetAutoplayLabel(int pos, Control source)
        {
            //
            // Check if the level is matching the
            // button position.
            int position = 0;
            //
            for (int level = 0; level < 4; level++)
            {
                // It walks the levels, adding up offered ones, until the running position equals
                // pos. For example, with levels {1,0,1,1}, pos 2 gives level 3. A pos past the
                // last offered level falls through to the fixed fallback text.
                if ((pos == position)
                    && (autoplayLevels[level] != 0))
                {
                    if (level == 0)
                    {
                        return LanguageManager.FetchSubText("Game_AutoplayList", 0)?.GetKey();
                    }
                    else if (level == 1)
                    {
                        return LanguageManager.FetchSubText("Game_AutoplayList", 1)?.GetKey();
                    }
                    else if (level == 2)
                    {
                        return LanguageManager.FetchSubText("Game_AutoplayList", 2)?.GetKey();
                    }
                    else if (level == 3)
                    {
                        return LanguageManager.FetchSubText("Game_AutoplayList", 3)?.GetKey();
                    }
                }
                //
                position = position + autoplayLevels[level];
            }
            //
            return "Autoplay: ???";
        }

        /// <summary>
        /// The method calls when button "Autoplay" was pressed.
        /// </summary>
        public void SetAutoplayLevel()
        {
            // It is the reverse of the position mapping in UpdateAutoplayMenu: the selected list
            // index is turned back into a level number and saved in the game options.
            if (autoplayButton == null)
            {
                return;
            }
            //
            UserOptionsManager.GameOptions options = session.GetUserOptions(false).GetCurrentGameOptions().GameOptions;
            //
            // Retrieve the new position from the button.
            int selected = autoplayButton.GetSelectedIndex3();
            //
            // Check if the level is matching the
            // button position.
            int position = 0;
            // For example, with levels {1,1,0,1}, index 2 gives level 3. If no level matches, the
            // options are left unchanged.
            for (sbyte level = 0; level < 4; level++)
            {
                if ((selected == position)
                    && (autoplayLevels[level] != 0))
                {
                    // Returning at once keeps the first match; the options object is changed in
                    // place, with no separate save call here.
                    options.AutoplayLevel = level;
                    return;
                }
                //
                position = position + autoplayLevels[level];
            }
        }

        /// <summary>
        /// The method call when button "Autoplay Option" was pressed.
        /// </summary>
        public void ShowAutoplayMenu()
        {
            // This opens the first of three chained popups. Each callback opens the next, whatever
            // button the player pressed.
            Screen.ShowMessage(LanguageManager.FetchText("Game_AutoplayLevels")?.GetKey(),
                LanguageManager.FetchText("GameAutoplayMessage1")?.GetKey(),
                new MessageWindowManager.PopupCallback(this.AutoplayNew));
        }

        /// <summary>
        /// The Event "after Autoplay New"
        /// </summary>
        /// <param name='result'>
        /// Result: the dialog result.
        /// </param>
        private void AutoplayNew(MessageWindowManager.PopupResult result)
        {
            // A null title is passed, so only the first popup in the chain has a title.
            Screen.ShowMessage((string)null, LanguageManager.FetchText("GameAutoplayMessage2")?.GetKey(),
                new MessageWindowManager.PopupCallback(this.AutoplayNew2));
        }

        /// <summary>
        /// The Event "after Autoplay New2"
        /// </summary>
        /// <param name='result'>
        /// Result: the dialog result.
        /// </param>
        private void AutoplayNew2(MessageWindowManager.PopupResult result)
        {
            // The chain ends here: no callback is given, so closing this popup does nothing more.
            Screen.ShowMessage((string)null, LanguageManager.FetchText("GameAutoplayMessage3")?.GetKey());
        }

        /// <summary>
        /// Computes the autoplay levels offered by the game.
        /// </summary>
        public void ComputeAutoplayAvailability()
        {
            // It recomputes the table from scratch for the current variant. An entry of 1 means
            // that level is offered.
            GenClass.FullGameInfo info = generator.games[generator.variant];
            // The reset matters because the array is reused across variants; without it, levels
            // from the previous variant would stay offered.
            for (int i = 0; i < 4; i++)
            {
                autoplayLevels[i] = 0;
            }
            //
            // Check if any.
            if (info.SuitFlags[0] == true)
            {
                // SuitFlags entry 0 gates everything: if it is false, all four entries stay 0 and
                // autoplay is shown as unavailable. Both branches below mark entries 1 to 3 the
                // same way; they differ only in the error check.
                if ((info.SuitFlags[1] && info.SuitFlags[2])
                    || (info.SuitFlags[1] && info.SuitFlags[3])
                    || (info.SuitFlags[2] && info.SuitFlags[3]))
                {
                    if (info.SuitFlags[1] == true)
                    {
                        autoplayLevels[1] = 1;
                    }
                    if (info.SuitFlags[2] == true)
                    {
                        autoplayLevels[2] = 1;
                    }
                    if (info.SuitFlags[3] == true)
                    {
                        autoplayLevels[3] = 1;
                    }
                }
                else
                {
                    if (info.SuitFlags[1] == true)
                    {
                        autoplayLevels[1] = 1;
                    }
                    if (info.SuitFlags[2] == true)
                    {
                        autoplayLevels[2] = 1;
                    }
                    if (info.SuitFlags[3] == true)
                    {
                        autoplayLevels[3] = 1;
                    }
                    // With fewer than two of entries 1 to 3 set, exactly one is expected. Zero set
                    // is logged as an error, but level 0 is still offered.
                    if ((autoplayLevels[1] + autoplayLevels[2] + autoplayLevels[3]) != 1)
                    {
                        Log2.Error("Autoplay problem");
                    }
                }
                // Level 0 is offered whenever SuitFlags entry 0 is true, so at least one level is
                // available in that case.
                autoplayLevels[0] = 1;
            }
        }

        /// <summary>
        /// Switches to the next offered autoplay level.
        /// </summary>
        /// <returns>
        /// True: yes.
        /// </returns>
        /// <param name='msg'>
        /// Message.
        /// </param>
        public bool TryChangeAutoplay(out string msg)
        {
            // It moves the saved level to the next offered one, wrapping to the first offered
            // level. msg receives the text to show, or null only if the method succeeds and the
            // level is outside 0–3.
            int total = 0;
            msg = null;
            //
            for (int i = 0; i < 4; i++)
            {
                total = total + autoplayLevels[i];
            }
            // Nothing offered gives a localized message and false, and the options are not
            // touched.
            if (total == 0)
            {
                // Not good
                msg = LanguageManager.FetchText("Game_AutoplayNotAvailable2")?.GetKey();
                return false;
            }
            //
            UserOptionsManager.GameOptions options = session.GetUserOptions(false).GetCurrentGameOptions().GameOptions;
            //
            // Find the level after the current one.
            sbyte current = -1;
            // Both markers start at -1, meaning not found. For example, with levels {1,0,1,1} and
            // a current level of 2, the first loop sets current to 2 and next to 3.
            sbyte next = -1;
            // Levels after the current one are checked only while next is still unset, so the
            // nearest offered level wins.
            for (sbyte level = 0; level < 4; level++)
            {
                if (options.AutoplayLevel == level)
                {
                    current = level;
                }
                else if (current >= 0 && next < 0)
                {
                    if (autoplayLevels[level] != 0)
                    {
                        next = level;
                    }
                }
            }
            //
            // Prefer anything else.
            if (next < 0)
            {
                // Wrap-around: if the current level is last or not offered, the lowest offered
                // level is taken. For example, with current 3, it is 0. If only the current level
                // is offered, it is taken again.
                for (sbyte level = 0; level < 4; level++)
                {
                    if (autoplayLevels[level] != 0)
                    {
                        next = level;
                        // Setting level to 4 ends the loop after the first offered level is found.
                        level = 4;
                    }
                }
            }
            // This can only happen if the total was positive but no entry was nonzero; the fixed
            // text is not localized.
            if (next < 0)
            {
                msg = "Internal error changing autoplay options";
                return false;
            }
            //
            if (next == 0)
            {
                msg = LanguageManager.FetchSubText("Game_Autoplay2List", 0)?.GetKey();
            }
            if (next == 1)
            {
                msg = LanguageManager.FetchSubText("Game_Autoplay2List", 1)?.GetKey();
            }
            if (next == 2)
            {
                msg = LanguageManager.FetchSubText("Game_Autoplay2List", 2)?.GetKey();
            }
            if (next == 3)
            {
                msg = LanguageManager.FetchSubText("Game_Autoplay2List", 3)?.GetKey();
            }
            // The new level is saved only after a message has been chosen; the false paths above
            // leave the saved level unchanged.
            options.AutoplayLevel = next;
            return true;
        }

        /// <summary>
        /// Asks for a new deal number.
        /// </summary>
        public void ShowNewDealDialog()
        {
            // The input is pre-filled with the current seed when it is above zero; a null or zero
            // seed gives an empty field.
            uint? seed = generator.GetShuffleSeed(true);
            //
            if (seed.HasValue && seed.Value > 0)
            {
                // dealNumberText is shared with ConfirmDealNumber and ApplyDealNumber, which read
                // the typed text from it since the popup callbacks carry only a result.
                dealNumberText = new StringHolder(seed.Value.ToString());
            }
            else //
            {
                dealNumberText = new StringHolder("");
            }
            //
            Screen.AskText((string)null, LanguageManager.FetchText("Game_EnterNewDealNumber")?.GetKey(),
                dealNumberText,
                new MessageWindowManager.PopupCallback(this.ConfirmDealNumber),
                10, (MessageWindowManager.TextValidator)null,
                Control.ControlKind2.Integer, null);
        }

        /// <summary>
        /// Checks the entered deal number.
        /// </summary>
        /// <param name='result'>
        /// Result.
        /// </param>
        public void ConfirmDealNumber(MessageWindowManager.PopupResult result)
        {
            // Any result other than Confirmed closes the dialog without change.
            if (result != MessageWindowManager.PopupResult.Confirmed)
            {
                return;
            }
            // The length check allows 1 to 10 characters, matching the input limit of 10 given to
            // the dialog.
            int length = dealNumberText.GetValue().Length;
            //
            if (length < 1 || length > 10)
            {
                return;
            }
            //
            // Check each digit
            for (int i = 0; i < length; i++)
            {
                // Only the digits 0 to 9 pass, so signs, spaces and separators are rejected before
                // parsing.
                if ((dealNumberText.GetValue()[i] < '0')
                    || (dealNumberText.GetValue()[i] > '9'))
                {
                    return;
                }
            }
            //
            // Check number
            uint number;
            // Ten digits can still exceed the uint range. For example, "4294967296" passes the
            // checks above but fails here, and the dialog closes silently.
            if (uint.TryParse(dealNumberText.GetValue(), NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite,
                    CultureInfo.InvariantCulture, out number) == false)
            {
                return;
            }
            // Zero is rejected, matching ShowNewDealDialog, which treats a zero seed as no seed.
            if (number == 0)
            {
                return;
            }

            // The deal starts only after this note popup. ApplyDealNumber is called with whatever
            // result the popup returns.
            Screen.ShowMessage((string)null, LanguageManager.FetchText("Game_GameNumberNote")?.GetKey(),
                new MessageWindowManager.PopupCallback(this.ApplyDealNumber));
        }

        /// <summary>
        /// Starts the deal with the entered number.
        /// </summary>
        /// <param name='result'>
        /// Result.
        /// </param>
        public void ApplyDealNumber(MessageWindowManager.PopupResult result)
        {
            //
            // Check number
            uint number;
            // The text is parsed again because the number from ConfirmDealNumber is not stored;
            // the same zero and range rules apply.
            if (uint.TryParse(dealNumberText.GetValue(), NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite,
                    CultureInfo.InvariantCulture, out number) == false)
            {
                return;
            }
            if (number == 0)
            {
                return;
            }
            // The new game is started through the start screen with the parsed seed.
            session.GetScreens(false).Start().StartGameWithSeed(number);
        }

        /// <summary>
        /// Shows the help screen.
        /// </summary>
        public void ShowRules()
        {
            // The three screens opened by the phone and tablet buttons are reached through
            // Dispatch, which calls these methods only on those platforms.
            Screen.OpenScreen(MainMenuScreen2.HelpScreen, (object)null);
        }

        /// <summary>
        /// Shows the scores screen.
        /// </summary>
        public void ShowAutoplayInfo()
        {
            Screen.OpenScreen(MainMenuScreen2.ScoresScreen, (object)null);
        }

        /// <summary>
        /// Shows the stats screen.
        /// </summary>
        public void ShowTutorial()
        {
            Screen.OpenScreen(MainMenuScreen2.StatsScreen, (object)null);
        }

        /// <summary>
        /// Recomputes the viewport while the main screen is shown.
        /// </summary>
        public void ResetViewport()
        {
            // On phone or tablet this does nothing; ApplyData computes their viewport from
            // mainBackground instead.
            if (!PlatformDetector.IsPhoneOrTablet())
            {
                // The board viewport is only recomputed while the main screen is the open screen,
                // so the last value is kept otherwise.
                if (!Screen.IsOpen() || Screen.GetScreen() != MainMenuScreen2.MainScreen)
                {
                    return;
                }
                ComputeViewport(session, renderBackground, ref viewport);
            }
        }

        /// <summary>
        /// Computes the viewport inside a control.
        /// </summary>
        /// <param name='game'>
        /// The game.
        /// </param>
        /// <param name='target'>
        /// The control holding the viewport.
        /// </param>
        /// <param name='result'>
        /// The viewport.
        /// </param>
        internal static void ComputeViewport(GameSession2 game, Control target, ref Microsoft.Xna.Framework.Graphics.Viewport result)
        {
            if (target == null)
            {
                return;
            }
            GameLauncher launcher = game.GetGame();
            Dimension area = target.GetScreenBounds();
            int left = (int)area.X;
            int top = (int)area.Y;
            int right = (int)area.Right;
            int bottom = (int)area.Bottom;
            // A 4-unit margin is cut from every side before scaling, so the board is inset inside
            // the target control.
            int margin = 4;
            result.X = left + margin;
            result.Y = top + margin;
            result.Width = right - left - margin - margin;
            result.Height = bottom - top - margin - margin;
            // Each value is multiplied by the base size before being divided by 640 or 480, so the
            // integer division truncates only once.
            result.X *= launcher.ViewportManager.BaseSize().W;
            result.Y *= launcher.ViewportManager.BaseSize().H;
            result.Width *= launcher.ViewportManager.BaseSize().W;
            result.Height *= launcher.ViewportManager.BaseSize().H;
            // For example, bounds X 100, Y 50, Right 300, Bottom 250 give 104, 54, 192, 192. With
            // a base size of 1280 by 960 they become X 208, Y 108, width 384, height 384.
            result.X /= 640;
            result.Y /= 480;
            result.Width /= 640;
            result.Height /= 480;
            result.MinDepth = 0f;
            result.MaxDepth = 1f;
        }

        /// <summary>
        /// Updates the screen.
        /// </summary>
        public override void Update()
        {

        }

        /// <summary>
        /// Sets the help panels.
        /// </summary>
        /// <param name='k'>
        /// No value: in game.
        /// </param>
        private void UpdateHelpPanels(System.Nullable<int> k)
        {
            //
            // In game
            if (k.HasValue == false)
            {
                // The label is chosen from whether k has a value. In tutorial mode, portrait
                // phones also get the widened layout below.
                rulesButton.SetTextKey("InGame_Rules");
            }
            //
            // Help mode/tutorial.
            else //
            {
                rulesButton.SetTextKey("Help_Tutorial");
            }
            //
            if (PlatformDetector.IsPhoneActive() && device.IsPortraitNow()
                && (rulesButton != null) && (statsButton != null)
                && rulesButtonArea.HasValue && statsButtonArea.HasValue)
            {
                // The in-game state restores the bounds captured in ApplyData, which undoes any
                // earlier tutorial widening.
                if (k.HasValue == false)
                {
                    Dimension area = rulesButtonArea.Value;
                    rulesButton.SetBounds(in area);
                    area = statsButtonArea.Value;
                    statsButton.SetBounds(in area);
                }
                else //
                {
                    // In tutorial mode the stats button narrows by 20.
                    statsButton.SetWidth(statsButtonArea.Value.W - 20f);
                    // The rules button grows 20 to the left while keeping its right edge. For
                    // example, X 300 and W 100 become X 280 and W 120, still ending at 400.
                    rulesButton.SetLeft(rulesButtonArea.Value.X - 20f);
                    rulesButton.SetWidth(rulesButtonArea.Value.W + 20f);
                }
            }
        }

        /// <summary>
        /// Draws the board when the screen is rendered.
        /// </summary>
        public override void HandleEvent(ScreenView view)
        {
            // Only foreground renders on desktop draw the board; all other views and platforms
            // return without drawing.
            if (view != ScreenView.Foreground)
            {
                return;
            }
            //
            if (PlatformDetector.IsPhoneOrTablet() == true)
            {
                return;
            }
            //
            device.SceneRenderer.SetViewport(in viewport);
            // The board is drawn between this call and Save, inside the board viewport set above.
            session.GetGraphics().GetFilePath(true);
            DrawX();
            session.GetGraphics().Save();
            // The viewport is reset before the dragged autoplay button is drawn, so the button is
            // not clipped to the board area.
            device.SceneRenderer.ResetViewportToDefault();
            if (autoplayButton != null
                && Screen.IsOpen() == true && Screen.IsPopupOn() == false
                && autoplayButton.IsDragging() == true)
            {
                // FinishFrame is called only when TryPrepare reported true, so this path closes a
                // frame only if it prepared one.
                bool restore = device.SceneRenderer.TryPrepare(true);
                device.SceneRenderer.ResetBlendMode();
                autoplayButton.TryActivate();
                device.SceneRenderer.DisableBlend();
                if (restore == true)
                {
                    device.SceneRenderer.FinishFrame();
                }
            }
        }

        /// <summary>
        /// The method performs the work of "Draw X".
        /// </summary>
        private void DrawX()
        {
            // This wrapper passes false, which GetController does not read.
            if (PlatformDetector.IsPhoneOrTablet() == false)
            {
                GetController(false);
            }
        }

        /// <summary>
        /// Draws the cards of the stored layout.
        /// </summary>
        /// <param name='force'>
        /// Not used.
        /// </param>
        internal void GetController(bool force)
        {
            // Without a loaded layout nothing is drawn; SelectLayout sets layoutState to null when
            // no valid layout was found.
            if ((generator == null) || (layoutState == null))
            {
                return;
            }
            // HideFaces and ResetOutlineMode bracket the drawing only while the Continue button is shown. Both
            // checks use the same condition, so they stay paired.
            if (session.GetScreens(false).Start().ContinueGameButton != null && session.GetScreens(false).Start().ContinueGameButton.IsShown())
            {
                session.GetCards().HideFaces();
            }
            // Piles are drawn in a fixed order between BeginDraw and EndDraw: deck, waste, cells,
            // foundations, fans, tableaus, then reserves.
            session.GetCards().BeginDraw();
            if (layoutState.vars.ShowDeck)
            {
                session.GetCards().DrawPile((CardGroup)layoutState.ruleSet);
            }
            if (layoutState.vars.ShowWaste)
            {
                session.GetCards().DrawPile((CardGroup)layoutState.rules);
            }
            int i = 0;
            for (; i < layoutState.cells.GetCount(); i++)
            {
                session.GetCards().DrawPile(layoutState.cells.GetGroup(i));
            }
            i = 0;
            for (; i < layoutState.foundations.GetCount(); i++)
            {
                session.GetCards().DrawPile(layoutState.foundations.GetGroup(i));
            }
            i = 0;
            for (; i < layoutState.fans.GetCount(); i++)
            {
                session.GetCards().DrawPile(layoutState.fans.GetGroup(i));
            }
            i = 0;
            for (; i < layoutState.tableaus.GetCount(); i++)
            {
                session.GetCards().DrawPile(layoutState.tableaus.GetGroup(i));
            }
            // Reserves are drawn only when ShowReserve is positive, while the other collections
            // are always drawn.
            if (layoutState.vars.ShowReserve > 0)
            {
                i = 0;
                for (; i < layoutState.reserves.GetCount(); i++)
                {
                    session.GetCards().DrawPile(layoutState.reserves.GetGroup(i));
                }
            }
            // EndDraw comes before ResetOutlineMode.
            session.GetCards().EndDraw();
            if (session.GetScreens(false).Start().ContinueGameButton != null && session.GetScreens(false).Start().ContinueGameButton.IsShown())
            {
                session.GetCards().ResetOutlineMode();
            }
        }

        /// <summary>
        /// Checks the stored files and rebuilds the snapshot if needed.
        /// </summary>
        private void ContentCheck02()
        {
            // The check is desktop only. It returns at once if a check is already running, and
            // otherwise holds RefreshInProgress for the whole rebuild.
            if (PlatformDetector.IsPhoneOrTablet() == true)
            {
                return;
            }
            // The flag makes the method skip if it is re-entered while the rebuild below is
            // running.
            if (RefreshInProgress == true)
            {
                return;
            }
            // Every return after this point clears the flag first.
            RefreshInProgress = true;
            //
            GenClass.GenFilePath file = generator.GetFilePath
                (GenClass.DealPhase.ContentLayout, false);
            // A valid ContentLayout file is enough, and the rebuild is skipped.
            if (generator.ValidateSaveFile(file.Text) == true)
            {
                RefreshInProgress = false;
                return;
            }
            Log2.Error("Content file not ok: " + file);
            file = generator.GetFilePath
                (GenClass.DealPhase.Layout, false);
            // A Layout file that fails validation is deleted, then rebuilt below; a valid one also
            // skips the rebuild.
            if (DataFile.FileExists(file.Text, false) == true)
            {
                if (generator.ValidateSaveFile(file.Text) == true)
                {
                    RefreshInProgress = false;
                    return;
                }
                Log2.NoteWarning("Layout not ok: " + file);
                // After deletion the code falls through to the rebuild, so a bad snapshot is
                // replaced in the same call.
                DataFile.DeleteFile(file.Text, true);
            }
            //
            // For first people.
            if (Screen.IsOpen() == true && Screen.IsPopupOn() == false)
            {
                // The busy popup is shown only when the screen is open and no other popup is on.
                // One draw pass runs so it is seen, then the popup is closed before the long work
                // starts.
                Screen.ShowBusy((string)null, LanguageManager.FetchText("Game_PreparingSnapshot")?.GetKey());
                device.RunDrawPasses();
                Screen.EndPopup();
            }
            //
            // Preparations
            int firstCard = session.GetScreens(false).Start().GamesButton.GetSelectedIndex();
            int scrollShift = (int)session.GetScreens(false).Start().GamesButton.GetScroll();
            // The current variant is set up, and the loop below steps it until the gestures are no
            // longer busy.
            session.GetScreens(false).Start().ApplyGameState(generator.variant, false, 1u);

            // The deadline is two seconds of wall-clock time; if gestures are idle from the start,
            // the loop body never runs.
            DateTime deadline = DateTime.Now.AddSeconds(2);
            int measure = device.BeginTimeMeasure();
            // Each pass steps the generator by one move and ends a time measurement. The
            // measurement is stopped after the loop.
            while (session.GetGestures().IsBusy() == true
                && DateTime.Now < deadline)
            {
                generator.FinishMove();
                device.EndTimeMeasure(measure);
            }
            device.StopTimeMeasure(measure);
            // If the deadline was reached, the remaining gestures are finished in one call and a
            // warning is logged.
            if (DateTime.Now >= deadline)
            {
                Log2.Error("Warning: animations not completed");
                session.GetGestures().Finish();
            }
            // Returning to the menu with the Reset reason happens before the list state is
            // restored, so the restore is not overwritten.
            session.GetDialogs().ReturnToMenu(MenuController.ReturnReason.Reset);
            session.GetScreens(false).Start().GamesButton.Select(firstCard, 1, 0);
            session.GetScreens(false).Start().GamesButton.SetScroll(scrollShift);
            //
            // Store the snapshot.
            GenClass.GenFilePath snapshot = generator.GetFilePath(GenClass.DealPhase.Layout, true);
            // The Motion file written by the run above is copied to the Layout snapshot path. If
            // no Motion file exists, no snapshot is written.
            file = generator.GetFilePath(GenClass.DealPhase.Motion, false);
            if (DataFile.FileExists(file.Text, false) == true)
            {
                DataFile.CopyFile(file.Text, snapshot.Text, false);
            }
            // A new game is started before the flag clears, so a nested ApplyData during this call
            // skips the check.
            session.GetScreens(false).Start().StartNewGame();
            //
            // Ok
            RefreshInProgress = false;
        }

        /// <summary>
        /// Clears the stored layout and seed.
        /// </summary>
        public void ResetGameState()
        {
            // The generator clears the state object only when both exist; the fields below are
            // reset in every case.
            if (layoutState != null && generator != null)
            {
                generator.ClearState(layoutState);
            }
            // With every cache cleared, the next SelectLayout reads its files again and the next
            // ApplyData rereads the Progress file for the seed.
            layoutState = null;
            layoutSource = 0;
            layoutFileName = null;
            currentSeed = null;
            seedFileContent = null;
        }
        #endregion
    }
}
