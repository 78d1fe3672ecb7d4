/*
 * Replays a recorded card game: a file made of a 320-byte header and typed records is loaded into
 * per-type lists, then fed record by record into the live game rules. Setup loads the file, swaps
 * in the recording's autoplay and layout options, deals the recorded seed and starts playback;
 * Teardown restores the options. Each frame AdvancePlayback fades the message banner and calls
 * ProcessNextState, which waits out the record's delay scaled by the speed level before moving the
 * pointer, pressing a card, showing text or restarting the game. Seeking restarts and replays
 * records without delays up to a target index.
 */
using System;
using System.Collections.Generic;
using App;
using App.Friends;
using CardsCore;
using Core;
using Engine;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Solitaire.Core;


namespace Hud
{
    // RecordingPlayer plays back a recorded game.
    //
    public class RecordingPlayer
    {
        public static readonly bool UseFastPath;
        public static readonly bool UseLegacyPath;
        public const int SmallBufferSize = 128;
        public const int LargeBufferSize = 512;
        public const int ViewportWidth = 640;
        public const int TextFieldLength = 64;
        public const int PathBufferSize = 128;
        public const int PayloadBufferSize = 128;
        public const double HoldDelaySeconds = 5d;
        public const double ShortDelaySeconds = 2d;
        public const double LongDelaySeconds = 3d;
        public const int DefaultTimeoutSeconds = 30;
        public const float FastSpeedFactor = 2f;
        public const float CoordinateScale = 1000f;
        public const int LevelTwo = 2;
        public const int LevelThree = 3;
        public const int LevelOne = 1;
        public const int LevelTwoAlt = 2;
        public const int LevelFour = 4;
        /// <summary>
        /// Number of StateType values, 0 through 6. A record type byte outside 0..StateTypeCount-1
        /// rejects a file, and m_FileStateSize is sized by this count.
        /// </summary>
        private const int StateTypeCount = 7;
        /// <summary>
        /// Byte length that the declared RecordingHeader fields add up to with Pack = 1:
        /// 4+4+32+3+1+64+128+5+3+4+4+4+3+61 = 320. ValidateRecording rejects a header of any other
        /// size, and this is also the starting point of the expected file length.
        /// </summary>
        public const int RecordingHeaderSize = 320;

        /// <summary>
        /// Group ids stored in CardPosition.GroupId. The values 1 and 2 name two single groups. The
        /// others are a base plus a zero-based index into a board collection, e.g. 43 is tableau 3
        /// and 151 is foundation 1. OldReserveGroupBase is an earlier reserve numbering that is
        /// still accepted.
        /// </summary>
        private const int EndOfGameGroupType = 1;
        private const int EndOfGameGroup2Type = 2;
        private const int FreeCellGroupBase = 10;
        private const int TableauGroupBase = 40;
        private const int MovingGroupBase = 60;
        private const int TrashGroupBase = 150;
        private const int ReserveGroupBase = 220;
        private const int OldReserveGroupBase = 200;
        /// <summary>
        /// Step sizes, counted in records, used by SeekRelative for step codes of plus or minus 1,
        /// 2 and 3.
        /// </summary>
        private const int SmallStep = 200;
        private const int BigStep = 1000;
        private const int HugeStep = 5000;

        /// <summary>
        /// Recording file versions accepted by ValidateRecording. Version 5 files store pointer
        /// offsets against a different card anchor, and MoveToClosestCard corrects for it.
        /// </summary>
        private const float WINDOWS_RECORDING_VERSION_2 = 5f;
        private const float WINDOWS_RECORDING_VERSION_3 = 7f;

        /// <summary>
        /// Payload byte length for each StateType, indexed by the on-disk type value. Types left at
        /// zero (None, Game, Idle) carry nothing after their 4-byte record header.
        /// </summary>
        private readonly short[] m_FileStateSize;
        private GameLauncher m_Launcher;
        private GameSession2 m_Game;
        private GenClass m_Sol;
        private Cards m_Cards;
        private CardRenderer m_CardRenderer;
        private RecordingHeader m_FileData;
        private List<StateEntry> m_SolStates;
        private List<MouseMoveEvent> m_MouseMoveData;
        private List<MousePressEvent> m_MousePressData;
        private List<SelectEvent> m_SelectData;
        private List<TextEvent> m_TextData;
        /// <summary>
        /// 0 when stopped, 1 while playing and 2 once the last record has been processed. IsPlaying
        /// treats both 1 and 2 as playing.
        /// </summary>
        private sbyte m_PlayState;
        /// <summary>
        /// Set by TogglePause. While it is true, AdvancePlayback returns 0 without processing
        /// records.
        /// </summary>
        private bool m_BeenFrozen;
        private bool m_EndlessLoop;
        /// <summary>
        /// Game time after which a finished playback with repeat on restarts. It is set 3 seconds
        /// past the finish.
        /// </summary>
        private double m_WaitForEndTime;
        /// <summary>
        /// Playback speed level, kept between 1 and m_MaxSpeed by SetSpeedLevel. It sets how much
        /// of each recorded delay is waited, how many records run per frame and the card animation
        /// speed.
        /// </summary>
        private int m_Speed;
        private int m_MaxSpeed;
        private double m_StartingTime;
        /// <summary>
        /// Game time when the last record was applied. The next record's delay is measured from
        /// here.
        /// </summary>
        private double m_LastStepTime;
        /// <summary>
        /// Sum of the recorded delays, in seconds, of the records applied so far. GetTimeBar shows
        /// this value.
        /// </summary>
        private double m_CountingTime;
        private bool m_SkipUpdateScreen;
        /// <summary>
        /// Index in m_SolStates of the last applied record, or -1 before the first.
        /// </summary>
        private int m_CurAnimIdx;
        /// <summary>
        /// Banner state. m_StateTextTimeOut is the game time when the banner starts fading out and
        /// stays 0 until the first frame after it is shown. m_StateTextLength is its 0-to-1 fade
        /// level, used as opacity. m_StateDestroy selects the shorter hold time.
        /// </summary>
        private LocalizedText m_StateText;
        private double m_StateTextTimeOut;
        private float m_StateTextLength;
        private bool m_StateDestroy;
        private bool m_BeenSetup;
        private StartFrom m_FromWhere;
        /// <summary>
        /// True while SeekRelative or ReplayCurrentState runs. It blocks nested seeks and keeps
        /// text records from raising banners during the fast replay.
        /// </summary>
        private bool m_IsGoOpInProgress;
        /// <summary>
        /// Autoplay level saved by Setup for Teardown to restore, or -1 when there were no game
        /// options to save.
        /// </summary>
        private sbyte m_OldAutoplayLevel;
        /// <summary>
        /// Animation speed holder given to the card engine during playback. Changing its value
        /// speeds up animations without touching the user's own holder.
        /// </summary>
        private FloatHolder m_AnimSpeedPointer;
        private string m_FileName;
        private SaveLocation m_LocType;
        /// <summary>
        /// Viewport the playback is drawn into. It starts as 640 by 480 at the origin, and
        /// SetDisplayTarget replaces it.
        /// </summary>
        private Viewport m_ViewBounds;
        private PlaybackEnded m_EndHandler;
        private Control m_TitleControl;
        private Control m_AreaControl;
        private Vector2 m_AreaOffset;
        private SavedOptions m_OldOptions;
        private readonly sbyte LogLevel;

        /// <summary>
        /// Banner frame rectangles, one for each layout value. DrawMessageBanner indexes this array
        /// by the launcher's current layout, so every layout value it can return needs an entry
        /// here.
        /// </summary>
        private readonly Dimension[] m_AnimSpeedMenuDimensions = new Dimension[]
        {
            new Dimension(100f, 360f, 440f, 30f),
            new Dimension(0f, 360f, 640f, 40f),
            new Dimension(0f, 355f, 640f, 50f),
            new Dimension(70f, 360f, 500f, 30f),
            new Dimension(100f, 355f, 440f, 40f)
        };

        /// <summary>
        /// Pulls the rules, cards and renderer from the session and asserts that each one is
        /// present. It then measures the payload sizes of the four event structs and starts with an
        /// empty recording at speed level 2 of 4.
        /// </summary>
        internal RecordingPlayer(GameSession2 game)
        {
            m_Game = game;
            Log2.Assert(m_Game != null, "No game.");
            m_Launcher = game.GetGame();
            Log2.Assert(m_Launcher != null, "No program.");
            m_Sol = game.GetGameRules();
            Log2.Assert(m_Sol != null, "No gen.");
            m_Cards = game.GetCards();
            Log2.Assert(m_Cards != null, "No cards.");
            m_CardRenderer = game.GetDeckFactory();
            Log2.Assert(m_CardRenderer != null, "No load cards.");

            m_FileStateSize = new short[StateTypeCount];
            m_FileStateSize[(int)StateType.MouseMove] = (short)ObjectCopier.GetStructSize(default(MouseMoveEvent));
            m_FileStateSize[(int)StateType.MousePress] = (short)ObjectCopier.GetStructSize(default(MousePressEvent));
            m_FileStateSize[(int)StateType.Select] = (short)ObjectCopier.GetStructSize(default(SelectEvent));
            m_FileStateSize[(int)StateType.Text] = (short)ObjectCopier.GetStructSize(default(TextEvent));

            m_FileData = default;
            m_SolStates = new List<StateEntry>();
            m_MouseMoveData = new List<MouseMoveEvent>();
            m_MousePressData = new List<MousePressEvent>();
            m_SelectData = new List<SelectEvent>();
            m_TextData = new List<TextEvent>();
            m_Speed = 2;
            m_MaxSpeed = 4;
            m_CurAnimIdx = -1;
            m_FromWhere = StartFrom.None;
            m_AnimSpeedPointer = new FloatHolder(1f);
            m_LocType = SaveLocation.Unset;
            m_ViewBounds = new Viewport(0, 0, ViewportWidth, 480);
            m_AreaOffset = Vector2.Zero;
        }

        /// <summary>
        /// Fits the playback viewport to a UI area. The area's bounds are inset by the offsets, the
        /// width is divided by the viewport manager's horizontal fit factor, and the box is
        /// re-centred on its original centre. Example: bounds 400 wide centred at x 300 with fitX 2
        /// become 200 wide starting at x 200. A null area leaves the viewport as it is but still
        /// stores the controls and offsets, which RefreshDisplay reuses.
        /// </summary>
        public void SetDisplayTarget(Control title, Control area, float offsetX = 0f, float offsetY = 0f)
        {
            if (area != null)
            {
                Dimension dim = area.GetBounds();
                dim = DimensionExtensions.Inset(dim, offsetX, offsetY);
                float centerX = dim.CenterX;
                dim.W /= m_Launcher.ViewportManager.fitX;
                dim.X = centerX - dim.W / 2f;
                m_ViewBounds = SpriteRenderer.CreateViewportFromDimension(dim);
            }

            m_TitleControl = title;
            m_AreaControl = area;
            m_AreaOffset.X = offsetX;
            m_AreaOffset.Y = offsetY;
        }

        public void SetEndHandler(PlaybackEnded handler)
        {
            m_EndHandler = handler;
        }

        /// <summary>
        /// Prepares playback of a recording. It needs a loaded user and a ready game, loads the
        /// file, then swaps in the recording's options and starts a game with its seed. It returns
        /// false only when those preconditions or the load fail. A repeated call or a game-code
        /// mismatch is logged and setup carries on.
        /// </summary>
        public bool Setup(SetupOptions setupInfo, StartFrom fromWhere, SetupCompleted customSetup)
        {
            if (m_BeenSetup)
            {
                Log2.Error("Already setup");
            }
        
            if (!m_Game.IsUserLoaded() || !m_Sol.IsCurrentGameReady())
            {
                Log2.Error("Unexpected call");
                return false;
            }

            // Load up the state
            if (!LoadRecording(BuildRecordingPath(setupInfo.FileName, setupInfo.Location, 0, true)))
            {
                Log2.Error("Load failed.");
                return false;
            }
            
            // Need to double-check the game matches.
            if (!StringExtensions.EqualsNullSafe(m_FileData.GetShortCode(), setupInfo.GameCode))
            {
                Log2.Error("Game codes not ok ( " + m_FileData.GetShortCode() + " != " + setupInfo.GameCode + " )");
            }

            // The path is built with the same arguments as the load above, so it names the file
            // just loaded.
            m_FileName = BuildRecordingPath(setupInfo.FileName, setupInfo.Location, 0, true);
            m_LocType = setupInfo.Location;
            
            // Set up the game.
            m_Sol.RebuildGameInfos(true);
            // The game list is rebuilt just before the recorded code is looked up, so the index
            // passed to SelectCode comes from the fresh list.
            m_Sol.SelectCode(m_Sol.FindGameIndexByCodeName(GetRecordingGameCode(), true));
            
            // The user's autoplay level is kept in m_OldAutoplayLevel. It is replaced by the
            // file's level only when the file stores a non-negative one, and -1 marks that there
            // is nothing to restore.
            UserOptionsManager.GameOptions go1 = m_Game.GetUserOptions(false).GetCurrentGameOptions().GameOptions;
            if (go1 != null)
            {
                m_OldAutoplayLevel = go1.AutoplayLevel;
            }
            else
            {
                m_OldAutoplayLevel = -1;
            }
            if (go1 != null && m_FileData.AutoplayLevel >= 0)
            {
                go1.AutoplayLevel = m_FileData.AutoplayLevel;
            }

            // Column lock, card alignment and spacing are saved into m_OldOptions before they are
            // overwritten with the recording's values. The replayed layout then matches the
            // recorded one, and Teardown can put the user's settings back.
            m_OldOptions.SavedLockFourCols = m_Game.GetDecksSettings().Options.LockFourCols;
            m_OldOptions.SavedCardAlign    = m_Game.GetOptions(false).Misc.CardAlign;
            m_OldOptions.SavedCardSpacing  = m_Game.GetOptions(false).Misc.CardSpacing;

            m_Game.GetDecksSettings().Options.LockFourCols = (bool)m_FileData.LockFourCols;
            m_Game.GetOptions(false).Misc.CardAlign = m_FileData.CardAlign;
            m_Game.GetOptions(false).Misc.CardSpacing = m_FileData.CardSpacing;

            // The game must be dealt with the recorded seed before StartPlayback, which refuses to
            // start unless the board's shuffle seed equals the file's seed.
            m_Game.GetScreens(false).Start().BeginGame(false, GetRecordingSeed(), false, m_Sol.variant);

            customSetup?.Invoke();

            StartPlayback(GetRecordingSeed(), false, true);
            
            // m_BeenSetup is set before ChangeSpeedBy(0) so that the call reaches RefreshSpeed and
            // installs the playback animation speed.
            m_BeenSetup = true;
            m_FromWhere = fromWhere;
            
            ChangeSpeedBy(0);
            return true;
        }
        
        /// <summary>
        /// Reports where playback was started from. It returns None when stopped, when not set up
        /// or when no origin was stored. Only the stopped case can skip its log, through assert.
        /// </summary>
        public StartFrom GetStartFrom(bool assert)
        {
            if (m_PlayState == 0)
            {
                if (assert)
                {
                    Log2.Error("Not playing");
                }
                return StartFrom.None;
            }
            
            if (!m_BeenSetup)
            {
                Log2.Error("Not setup for playback");
                return StartFrom.None;
            }

            if (m_FromWhere == StartFrom.None)
            {
                Log2.Error("From where not set");
                return StartFrom.None;
            }
            
            return m_FromWhere;
        }
        
        /// <summary>
        /// Undoes Setup. It returns to the main menu, clears the display target, restores the saved
        /// autoplay level and layout options, reinstalls the user's animation speed holder and
        /// reselects the game highlighted in the start screen's list. An unknown origin is logged
        /// but does not stop the teardown.
        /// </summary>
        public void Teardown()
        {
            if (!m_BeenSetup)
            {
                Log2.Error("Not setup for playback");
                return;
            }

            if (m_FromWhere != StartFrom.Menu &&
                m_FromWhere != StartFrom.Restart &&
                m_FromWhere != StartFrom.Continue &&
                m_FromWhere != StartFrom.TutorialStart)
            {
                Log2.Error("Unknown from where " + m_FromWhere.ToString());
            }
                
            m_Game.SetGameState(GameSession2.GameState.MainMenu);
            m_Game.ResetView(true);

            m_TitleControl = null;
            m_AreaControl = null;
            Vector2Extensions.Set(ref m_AreaOffset, 0f, 0f);

            UserOptionsManager.GameOptions go = m_Game.GetUserOptions(false).GetCurrentGameOptions().GameOptions;
            if (go != null && m_OldAutoplayLevel >= 0)
            {
                go.AutoplayLevel = m_OldAutoplayLevel;
            }

            m_Game.GetDecksSettings().Options.LockFourCols = m_OldOptions.SavedLockFourCols;
            m_Game.GetOptions(false).Misc.CardAlign = m_OldOptions.SavedCardAlign;
            m_Game.GetOptions(false).Misc.CardSpacing = m_OldOptions.SavedCardSpacing;
            
            // The user's speed holder goes back into the card engine, replacing
            // m_AnimSpeedPointer, which RefreshSpeed installed.
            m_Game.GetUserOptions(false).ApplyGameSpeed();
            m_Game.GetCards().SetSpeedHolder(m_Game.GetUserOptions(false).GameSpeedHolder);
            
            m_FileName = null;
            m_LocType = SaveLocation.Unset;
            
            m_Sol.BuildGameList2();
            m_Sol.SelectCode(m_Game.GetScreens(false).Start().GetGamesPanelPos());
            m_EndHandler = null;

            m_BeenSetup = false;
            m_FromWhere = StartFrom.None;
        }
        
        public bool TrySeekFrame(uint frame)
        {
            Log2.ReportNotValid(null);
            return false;
        }
        
        public string GetRecordingGameCode()
        {
            // A zero RecordingId means no header is loaded. ClearRecording resets the header to
            // default, and this check is how the queries detect an empty player.
            if (m_FileData.RecordingId == 0u)
            {
                Log2.Error("No recording");
                return null;
            }

            return m_FileData.GetShortCode();
        }

        public uint GetRecordingSeed()
        {
            if (m_FileData.RecordingId == 0u)
            {
                Log2.Error("No recording");
                return 0u;
            }
            
            return m_FileData.ShuffleSeed;
        }
        
        public bool TryRewind(bool assert)
        {
            Log2.ReportNotValid(null);
            return false;
        }

        // Returns true if the position was set correctly.
        public bool MoveToClosestCard(in CardPosition pos, bool max, bool dummy = false)
        {
            // Places the shared pointer at a recorded card position. The group id picks a board
            // group, the card index picks a card within it or 255 for the group itself, and X and
            // Y add an offset. With dummy true it only checks that the position resolves. If the
            // method fails, the pointer keeps its old X and Y.
            CardGroup grp = null;
            // Ranges are tested in this order, so an id inside more than one range goes to the
            // first match. Tableau ids are tested before free-cell ids.
            if (pos.GroupId == EndOfGameGroupType)
            {
                grp = m_Sol.Board.ruleSet;
            }
            else if (pos.GroupId == EndOfGameGroup2Type)
            {
                grp = m_Sol.Board.rules;
            }
            else if (pos.GroupId >= TableauGroupBase &&
                pos.GroupId < TableauGroupBase + m_Sol.Board.tableaus.GetCount())
            {
                grp = m_Sol.Board.tableaus.GetGroup(pos.GroupId - TableauGroupBase);
            }
            else if (pos.GroupId >= FreeCellGroupBase &&
                pos.GroupId < FreeCellGroupBase + m_Sol.Board.cells.GetCount())
            {
                grp = m_Sol.Board.cells.GetGroup(pos.GroupId - FreeCellGroupBase);
            }
            else if (pos.GroupId >= MovingGroupBase &&
                pos.GroupId < MovingGroupBase + m_Sol.Board.fans.GetCount())
            {
                grp = m_Sol.Board.fans.GetGroup(pos.GroupId - MovingGroupBase);
            }
            else if (pos.GroupId >= TrashGroupBase &&
                pos.GroupId < TrashGroupBase + m_Sol.Board.foundations.GetCount())
            {
                grp = m_Sol.Board.foundations.GetGroup(pos.GroupId - TrashGroupBase);
            }
            else if (pos.GroupId >= ReserveGroupBase &&
                pos.GroupId < ReserveGroupBase + m_Sol.Board.reserves.GetCount())
            {
                grp = m_Sol.Board.reserves.GetGroup(pos.GroupId - ReserveGroupBase);
            }
            else if (pos.GroupId >= OldReserveGroupBase && pos.GroupId < OldReserveGroupBase + 28)
            {
                // Old reserve group numbering.
                //
                Log2.NoteWarning("Got old reserve value: " + pos.GroupId + ", " + m_FileData.GetShortCode());
                
                // This branch handles ids 200 to 227, the old reserve numbering. An id from 220 up
                // reaches it only when it is beyond the current reserve count, e.g. 222 with one
                // reserve. That id then resolves only if 22 is below the reserve count; otherwise
                // grp stays null and the call fails.
                if (pos.GroupId - OldReserveGroupBase < m_Sol.Board.reserves.GetCount())
                {
                    grp = m_Sol.Board.reserves.GetGroup(pos.GroupId - OldReserveGroupBase);
                }
            }

            if (grp == null)
            {
                Log2.Error("Unknown group type " + pos.GroupId);
                return false;
            }

            //
            // Super strict
            
            if ((pos.CardIndex == 255 && grp.State.NumCards != 0) || (pos.CardIndex < 255 && pos.CardIndex >= grp.State.NumCards))
            {
                // Reached when 255 is given for a non-empty group, or another index is not below
                // the group's card count. Example: with 3 cards, indexes 0 to 2 pass while 3 and
                // 255 fail. Only max false logs, including how far through the records playback
                // is.
                if (!max)
                {
                        if (LogLevel >= 1)
                        {
                            Log2.Error("!!!");
                        }
                    Log2.Error("Invalid group card (" + pos.CardIndex + ", " + grp.State.NumCards + ", " +
                        m_CurAnimIdx + " , " + (((m_CurAnimIdx + 1) * 100) / m_FileData.StateCount) + "%).");
                        if (LogLevel >= 1)
                        {
                            Log2.Error("!!!");
                        }
                }
                return false;
            }

            //
            // Not as strict
            
            if (dummy)
            {
                return true;
            }
            
            
            //

            float xOff = pos.X;
            float yOff = pos.Y;
            // Offsets are stored in thousandths of a card dimension. Example: X = 500 on a card 80
            // wide gives 500 × 80 / 1000 = 40.
            xOff = xOff * m_CardRenderer.CardWidth / CoordinateScale;
            yOff = yOff * m_CardRenderer.CardHeight / CoordinateScale;

            // Version 5 recordings used a different anchor, so half a card width is subtracted in
            // X and half a card height added in Y. Later versions add the offset straight to the
            // group position, plus the card's FixedPos2 when a card is targeted.
            if (m_FileData.Version == WINDOWS_RECORDING_VERSION_2)
            {
                if (pos.CardIndex == 255)
                {
                    m_Sol.PointerPosition.X = (xOff + (grp.State.Pos.X - m_CardRenderer.HalfCardWidth));
                    m_Sol.PointerPosition.Y = (yOff + (grp.State.Pos.Y + m_CardRenderer.HalfCardHeight));
                }
                else
                {
                    Card card1 = grp.GetCardSafe((short)pos.CardIndex);
                    m_Sol.PointerPosition.X = (xOff + (grp.State.Pos.X + card1.FixedPos2.X - m_CardRenderer.HalfCardWidth));
                    m_Sol.PointerPosition.Y = (yOff + (grp.State.Pos.Y + card1.FixedPos2.Y + m_CardRenderer.HalfCardHeight));
                }
            }
            else
            {
                if (pos.CardIndex == 255)
                {
                    m_Sol.PointerPosition.X = xOff + grp.State.Pos.X;
                    m_Sol.PointerPosition.Y = yOff + grp.State.Pos.Y;
                }
                else
                {
                    Card card1 = grp.GetCardSafe((short)pos.CardIndex);
                    m_Sol.PointerPosition.X = xOff + (grp.State.Pos.X + card1.FixedPos2.X);
                    m_Sol.PointerPosition.Y = yOff + (grp.State.Pos.Y + card1.FixedPos2.Y);
                }
            }
            
            if (LogLevel >= 2)
            {
                Log2.DebugRaw("Set: Closest [move:" + BoolExtensions.ToYN(max) + "]: " + pos.GroupId + ", " + pos.CardIndex + ", " +
                    pos.X + ", " + pos.Y + " => " + m_Sol.PointerPosition.ToString());
            }
            
            return true;
        }
        
        public bool TryAdvance(bool assert)
        {
            Log2.ReportNotValid(null);
            return false;
        }
        
        /// <summary>
        /// Moves the pointer to the recorded position, passing max true so that an out-of-range
        /// card is skipped without logging. It then resets the pointer depth and ends any drag
        /// hover.
        /// </summary>
        public void ApplyMouseMove(MouseMoveEvent mmove)
        {
            MoveToClosestCard(in mmove.Position, true, false);
            m_Sol.PointerPosition.Z = 0f;
            m_Sol.EndDragHover(false);
        }
        
        public bool TryPlayAction(sbyte action, bool a, bool b, bool c, bool d)
        {
            Log2.ReportNotValid(null);
            return false;
        }
        
        /// <summary>
        /// Replays a press. The drag targets and the grab offset are set before TryPlayCard runs.
        /// PointerX and PointerY are hundredths of a card dimension, e.g. 50 on a card 120 high
        /// gives a grab offset of 60.
        /// </summary>
        public void ApplyMousePress(in MousePressEvent mpress)
        {
            // The pointer is repositioned when SkipMove is false or HasCardMove is true. Only a
            // press flagged SkipMove without a card move keeps the current pointer.
            if (!(bool)mpress.SkipMove || (bool)mpress.HasCardMove)
            {
                // Set position
                MoveToClosestCard(in mpress.Position, false, false);
                m_Sol.PointerPosition.Z = 0f;
                m_Sol.EndDragHover(false);
            }

            m_Sol.ClickTarget = mpress.DragX;
            m_Sol.DragTargetPlace = mpress.DragY;
            m_Sol.GrabOffsetX = mpress.PointerX * m_CardRenderer.CardWidth / 100f;
            m_Sol.GrabOffsetY = mpress.PointerY * m_CardRenderer.CardHeight / 100f;
            
            // Set game
            m_Sol.TryPlayCard(mpress.Kind, (bool)mpress.HasCardMove, (bool)mpress.IsDoubleClick, (bool)mpress.IsAlt,
                false, mpress, false, false);
        }

        /// <summary>
        /// Applies a recorded selection change. It sets the drag targets, then passes the record's
        /// kind, flags and count to ApplyMoveResult.
        /// </summary>
        public void ApplySelect(in SelectEvent sel)
        {
            m_Sol.ClickTarget = sel.DragX;
            m_Sol.DragTargetPlace = sel.DragY;
            
            m_Sol.ApplyMoveResult(sel.Kind, (bool)sel.IsSelected, (bool)sel.IsToggle, sel.Count, false, null);
        }
        
        /// <summary>
        /// Stores newText into the event and shows it as a banner. Null or empty text clears both
        /// and succeeds. Text with no localisation entry returns false and leaves both the event
        /// and the banner unchanged.
        /// </summary>
        public bool TryShowText(ref TextEvent text, string newText)
        {
            if (newText == null || StringExtensions.IsNullOrEmpty(newText))
            {
                text.SetText(null);
                m_StateText = null;
                return true;
            }

            string str = LanguageManager.FetchText(newText)?.GetKey();
            if (str == null)
            {
                return false;
            }
            
            m_StateText = new LocalizedText(str);
            m_StateTextTimeOut = 0d;
            m_StateTextLength = 0f;
            m_StateDestroy = false;

            text.SetText(newText);
            return true;
        }
        
        /// <summary>
        /// Raises a banner from a recorded text record. It does nothing while a seek replays
        /// records, and nothing when the key cannot be localised. A new banner resets its timeout
        /// and fade, so AdvancePlayback runs a fresh fade-in and hold.
        /// </summary>
        public void ShowTextEvent(in TextEvent text)
        {
            string str = text.GetText();
            if (StringExtensions.IsNullOrEmpty(str))
            {
                Log2.Error("No text");
                m_StateText = null;
                return;
            }

            if (m_IsGoOpInProgress)
            {
                return;
            }

            string locStr = LanguageManager.FetchText(str)?.GetKey();
            if (locStr == null)
            {
                // Possible that this state is from an early exe 
                //
                if (str.Contains("oudation"))
                {
                    // A key containing the misspelling "oudation" is retried once with "oundation"
                    // before the record is ignored.
                    Log2.Warn("Got misspelt foundation text in video: " + str);
                    str = str.Replace("oudation", "oundation");
                    locStr = LanguageManager.FetchText(str)?.GetKey();
                }
                
                if (locStr == null)
                {
                    return;
                }
            }

            m_StateText = new LocalizedText(locStr);
            m_StateTextTimeOut = 0d;
            m_StateTextLength = 0f;
            m_StateDestroy = false;
        }

        public bool TryOpenFile(string fileName)
        {
            Log2.ReportNotValid(null);
            return false;
        }
        
        public bool TryStepBack()
        {
            Log2.ReportNotValid(null);
            return false;
        }
        
        public bool TryFastForward()
        {
            Log2.ReportNotValid(null);
            return false;
        }
        
        public bool TryPause()
        {
            Log2.ReportNotValid(null);
            return false;
        }
        
        public bool TryStop()
        {
            Log2.ReportNotValid(null);
            return false;
        }
        
        public bool TrySkipAnim(bool skip)
        {
            Log2.ReportNotValid(null);
            return false;
        }
        
        // Returns true if it looks like it is loadable.
        public bool ValidateRecording(string fileName, out string outabi)
        {
            // Walks the whole file without keeping the data. It reads the header and checks its
            // size, short code and version, then reads each record header and skips its payload,
            // adding up the bytes. The total must equal the file size. Example: a header and 10
            // mouse-move records with 6 payload bytes each must total 320 + 10 × (4 + 6) = 420
            // bytes. outabi receives the short code once the header passes the size check.
            long size = 0L;
            outabi = null;
            
            DataFile file = new DataFile();
            if (!file.OpenForTextRead(fileName, true))
            {
                return false;
            }
            
            RecordingHeader fileData;
            fileData = default;
            if (!Serializer.TryRead<RecordingHeader>(file, ref fileData, RecordingHeader.ReadFrom))
            {
                Log2.Error("Could not read data.");
                file.Close();
                return false;
            }
            
            size += ObjectCopier.GetStructSize(fileData);
            if (size != RecordingHeaderSize)
            {
                Log2.Error("Struct size problem (" + size + " !=  " + RecordingHeaderSize + ").");
                file.Close();
                return false;
            }
            
            outabi = fileData.GetShortCode();
            if (StringExtensions.IsNullOrEmpty(outabi))
            {
                Log2.Error("No game code in file");
                file.Close();
                return false;
            }
            
            if (fileData.Version != WINDOWS_RECORDING_VERSION_2 && fileData.Version != WINDOWS_RECORDING_VERSION_3)
            {
                Log2.Error("Invalid version " + fileData.Version + " in file");
                file.Close();
                return false;
            }
            
            // StateCount from the header drives the loop. A file holding fewer records fails when
            // a record header cannot be read.
            for (int i = 0; i < fileData.StateCount; i++)
            {
                StateHeader item;
                item = default;
                if (!Serializer.TryRead<StateHeader>(file, ref item, StateHeader.ReadFrom))
                {
                    Log2.Error("Could not read state data.");
                    file.Close();
                    return false;
                }

                if (item.StateType < 0 || item.StateType >= StateTypeCount)
                {
                    file.Close();
                    Log2.Error("Bad fileState type " + item.StateType + ".");
                    return false;
                }
                
                // Record headers are fixed at 4 bytes: a type byte, a reserved byte and a 16-bit
                // delay.
                int stateSize = ObjectCopier.GetStructSize(item);
                if (stateSize != 4)
                {
                    file.Close();
                    Log2.Error("Bad fileState size " + stateSize + ".");
                    return false;
                }

                size += stateSize;
                
                // Types with no size in m_FileStateSize (None, Game, Idle) have no payload bytes
                // to skip.
                short wantedSize = m_FileStateSize[item.StateType];

                if (wantedSize > 0)
                {
                    var bytes = file.ReadBytes(wantedSize);
                    if (bytes == null)
                    {
                        Log2.Error("Could not read bytes for state: " + item.ToString());
                        file.Close();
                        return false;
                    }
                    
                    size += wantedSize;
                }
            }
            
            file.Close();
            
            // Need to check some more stuff over
            //
            long? fileSize = DataFile.GetFileSize(fileName, false);
            // When the file size is unavailable, the length comparison is skipped and the file is
            // accepted.
            if (fileSize.HasValue && size != fileSize.Value)
            {
                Log2.Error("Invalid size in file (" + size + " != " + DataFile.GetFileSize(fileName, true) + " <" + fileName + ">");
                return false;
            }
            
            return true;
        }
        
        /// <summary>
        /// Validates first, so a bad file is turned away before the current recording is discarded.
        /// It then reads the file a second time into m_FileData and the per-type event lists. Each
        /// record becomes a StateEntry whose Index points into the list for its type; records
        /// without a payload keep Index 0.
        /// </summary>
        public bool LoadRecording(string fileName)
        {
            if (!ValidateRecording(fileName, out string _))
            {
                return false;
            }
            
            ClearRecording();
            
            //
            
            DataFile file = new DataFile();
            if (!file.OpenForTextRead(fileName, true))
            {
                return false;
            }
            
            m_FileData = default;
            if (!Serializer.TryRead<RecordingHeader>(file, ref m_FileData, RecordingHeader.ReadFrom))
            {
                Log2.Error("Could not read data.");
                file.Close();
                ClearRecording();
                return false;
            }
            
            // A header with no short code, a zero version or zero records is refused, and the
            // partial load is cleared.
            if (StringExtensions.IsNullOrEmpty(m_FileData.GetShortCode()) || m_FileData.Version == 0f || m_FileData.StateCount == 0)
            {
                Log2.Error("Problem with data in file.");
                file.Close();
                ClearRecording();
                return false;
            }
            
            for (int i = 0; i < m_FileData.StateCount; i++)
            {
                StateHeader item;
                item = default;
                if (!Serializer.TryRead<StateHeader>(file, ref item, StateHeader.ReadFrom))
                {
                    Log2.Error("Could not read state data.");
                    file.Close();
                    ClearRecording();
                    return false;
                }

                if (item.StateType < 0 || item.StateType >= StateTypeCount)
                {
                    file.Close();
                    Log2.Error("Bad fileState type " + item.StateType + ".");
                    ClearRecording();
                    return false;
                }
                
                StateEntry solState = new StateEntry();
                solState.Type = (StateType)item.StateType;
                solState.Time = item.Time;
                
                short wantedSize = m_FileStateSize[item.StateType];
                
                if (wantedSize > 0)
                {
                    byte[] bytes = file.ReadBytes(wantedSize);
                    if (bytes == null)
                    {
                        Log2.Error("Could not read bytes for state: " + item.ToString());
                        file.Close();
                        return false;
                    }

                    bool fail = false;

                    // Each payload is decoded into the list for its type, and the entry stores its
                    // position there, e.g. the third mouse move gets Index 2.
                    if (solState.Type == StateType.MouseMove)
                    {
                        m_MouseMoveData.Add(Serializer.ReadData<MouseMoveEvent>(bytes, MouseMoveEvent.ReadFrom, out fail));
                        solState.Index = m_MouseMoveData.Count - 1;
                    }
                    else if (solState.Type == StateType.MousePress)
                    {
                        m_MousePressData.Add(Serializer.ReadData<MousePressEvent>(bytes, MousePressEvent.ReadFrom, out fail));
                        solState.Index = m_MousePressData.Count - 1;
                    }
                    else if (solState.Type == StateType.Select)
                    {
                        m_SelectData.Add(Serializer.ReadData<SelectEvent>(bytes, SelectEvent.ReadFrom, out fail));
                        solState.Index = m_SelectData.Count - 1;
                    }
                    else if (solState.Type == StateType.Text)
                    {
                        m_TextData.Add(Serializer.ReadData<TextEvent>(bytes, TextEvent.ReadFrom, out fail));
                        solState.Index = m_TextData.Count - 1;
                    }
                    else
                        
                    {
                        Log2.Error("Unsupported type: " + solState.Type.ToString());
                        file.Close();
                        ClearRecording();
                        return false;
                    }
                        
                    if (fail)
                    {
                        Log2.Error("Problem reading data (T: " + solState.Type.ToString() + ").");
                        file.Close();
                        ClearRecording();
                        return false;
                    }
                }
                
                // Every record, with or without a payload, is appended in file order, so
                // m_SolStates indexes are the record numbers used by seeking and ProcessNextState.
                m_SolStates.Add(solState);
            }
            
            file.Close();

            if (LogLevel >= 1)
            {
                Log2.DebugRaw("Player > Loaded [" + fileName + "] [" + m_FileData.GetShortCode() + ", " +
                        m_FileData.ShuffleSeed + ", " + m_FileData.VariantCode + "].");
            }

            return true;
        }

        /// <summary>
        /// Chooses the folder for a save location. At level 0, Default maps to the tutorial videos
        /// path, Tutorial to the sample videos path, and Shared, on phones and tablets only, to the
        /// mobile sample path. Everything else goes to the Recordings folder under the user's
        /// documents.
        /// </summary>
        public string GetRecordingFolder(SaveLocation loc, sbyte indentLv)
        {
            if (indentLv == 0)
            {
                if (loc == SaveLocation.Default)
                {
                    return ContentPaths.TutorialVideosPath;
                }
                if (loc == SaveLocation.Tutorial)
                {
                    return ContentPaths.SampleVideosPath;
                }

                if (PlatformDetector.IsPhoneOrTablet() && loc == SaveLocation.Shared)
                {
                    return ContentPaths.MobileSampleVideosPath;
                }
            }
            
            return FolderPaths.GetDocumentsSubPath("Solitaire 3D", "Recordings", true);
        }

        /// <summary>
        /// Builds a documents-folder file name from the current variant's file name and the seed,
        /// e.g. seed 42 gives &lt;folder&gt;/&lt;game file name&gt;_42.rec. A non-zero level is
        /// reported, but the name is still built.
        /// </summary>
        public string BuildRecordingName(uint seed, sbyte indentLv)
        {
            if (indentLv != 0)
            {
                Log2.ReportNotValid(null);
            }

            string file = FolderPaths.GetDocumentsSubPath("Solitaire 3D", "Recordings", true);
            file += "/" + m_Sol.GetGameFileName(m_Sol.variant) + "_" + seed;
            file += ".rec";
            return file;
        }

        /// <summary>
        /// Turns a bare recording name into a full path. It returns null when the name is empty,
        /// does not belong to a known game, or has no folder. For Named locations, the text before
        /// the first underscore must be a game file name, e.g. abc in abc_42. Otherwise, or when
        /// there is no underscore, the whole name must be one.
        /// </summary>
        public string BuildRecordingPath(string nameOnly, SaveLocation loc, sbyte indentLv, bool addExtension)
        {
            if (nameOnly == null || StringExtensions.IsNullOrEmpty(nameOnly))
            {
                Log2.Error("No fileName");
                return null;
            }

            int offInFname = -1;
            string file;

            if (loc == SaveLocation.Named)
            {
                offInFname = nameOnly.IndexOf('_');
                if (offInFname >= 0)
                {
                    var strGameId = nameOnly.Substring(0, offInFname);

                    if (m_Game.GetGameRules().FindGameIndexByFileName(strGameId) < 0)
                    {
                        return null;
                    }
                }
            }
            
            if (offInFname < 0 && m_Game.GetGameRules().FindGameIndexByFileName(nameOnly) < 0)
            {
                return null;
            }
            
            file = GetRecordingFolder(loc, indentLv);
            if (file == null)
            {
                return null;
            }

            file += "/" + nameOnly;

            if (addExtension)
            {
                file += ".rec";
            }

            return file;
        }
        
        /// <summary>
        /// Arms playback from the first record. It fails when nothing is loaded, when already in
        /// state 1, or when the loaded game code or seed differs from the live game, so the board
        /// must already be dealt with the recorded seed. Timing, record index and banner state are
        /// reset, the overlay is hidden and, when skipUpdateScreen is set, gestures are finished.
        /// </summary>
        public bool StartPlayback(uint seed, bool clearRecording, bool skipUpdateScreen)
        {
            if (clearRecording)
            {
                ClearRecording();
            }

            if (m_FileData.RecordingId == 0u)
            {
                Log2.Error("Nothing recorded.");
                return false;
            }
            
            // State 2, finished, is not rejected, so a finished playback can be started again.
            if (m_PlayState == 1)
            {
                Log2.Error("Already playing.");
                return false;
            }

            if (!StringExtensions.EqualsNullSafe(m_FileData.GetShortCode(), m_Sol.GetGameCodeName(m_Sol.variant)))
            {
                Log2.Error("Not correct _game. [" + m_FileData.GetShortCode() + " not " +
                    m_Sol.GetGameCodeName(m_Sol.variant) + "]");
                return false;
            }

            if (m_FileData.ShuffleSeed != seed || m_Sol.Board.vars.ShuffleSeed != seed) 
            {
                Log2.Error("Not correct seed [" + seed + ", " + m_FileData.ShuffleSeed + ", " + m_Sol.Board.vars.ShuffleSeed + "].");
                return false;
            }
            
            m_PlayState = 1;
            m_BeenFrozen = false;
            m_StartingTime = m_Launcher.GameTime;
            m_LastStepTime = m_Launcher.GameTime;
            m_CountingTime = 0d;
            m_WaitForEndTime = 0d;
            m_SkipUpdateScreen = skipUpdateScreen;
            m_CurAnimIdx = -1;
            m_StateText = null;
            m_StateTextTimeOut = 0d;
            m_StateTextLength = 0f;
            m_StateDestroy = false;
            
            m_Game.GetInteraction().HideOverlay();
            
            if (skipUpdateScreen)
            {
                m_Game.GetGestures().Finish();
            }
            
            if (LogLevel >= 1)
            {
                Log2.DebugRaw("Player > Playing.");
            }

            return true;
        }
        
        /// <summary>
        /// Only drops the play state to 0. The loaded recording stays, so StartPlayback can run it
        /// again.
        /// </summary>
        public bool StopPlayback()
        {
            if (!IsPlaying())
            {
                Log2.Error("Not playing");
                return false;
            }

            m_PlayState = 0;
            return true;
        }

        /// <summary>
        /// Restarts from the first record with the same seed. It unpauses the board, stops, starts
        /// again and runs one timed frame so the first record gets a chance to apply, then
        /// reinstalls the speed. StartPlayback compares against the board's current seed, so this
        /// relies on the board still holding the recorded seed.
        /// </summary>
        public void RestartPlayback()
        {
            m_Sol.Board.isPaused = false;
            uint seed = GetRecordingSeed();
            StopPlayback();
            StartPlayback(seed, false, true);
            
            AdvancePlayback(true);
            
            ChangeSpeedBy(0);
        }

        // Returns 0 when idle, 1 while playing, 2 when playback has finished.
        public sbyte AdvancePlayback(bool respectTime = true)
        {
            // Per-frame step. It first updates the banner fade, then, while in state 1 and not
            // frozen, processes one record, or two at speed level 4. It stops early when
            // ProcessNextState returns anything but 1.
            if (m_FileData.RecordingId == 0u)
            {
                return 0;
            }

            // Banner timing. On the first frame the hold time is set to 5 seconds, or 2 when
            // m_StateDestroy is set, times a speed factor, e.g. 4.25 seconds at level 3. Before
            // the timeout the fade rises by 2 per second up to 1. After the timeout it falls at
            // the same rate, and at 0 the banner is dropped.
            if (LocalizedTextExtensions.IsNotBlank(m_StateText))
            {
                float mul = 1f;
                if (m_Speed == 3)
                {
                    mul = 0.85f;
                }
                else if (m_Speed == 4)
                {
                    mul = 0.75f;
                }
                else if (m_Speed == 5)
                {
                    mul = 0.5f;
                }
                else if (m_Speed >= 6)
                {
                    mul = 0.2f;
                }
                
                if (m_StateTextTimeOut == 0d)
                {
                    if (!m_StateDestroy)
                    {
                        m_StateTextTimeOut = m_Launcher.GameTime + 5d * mul;
                    }
                    else
                    {
                        m_StateTextTimeOut = m_Launcher.GameTime + 2d * mul;
                    }
                }
                else if (m_Launcher.GameTime >= m_StateTextTimeOut)
                {
                    m_StateTextLength -= 2f * m_Launcher.FixedStepSeconds;
                    if (m_StateTextLength <= 0f)
                    {
                        m_StateTextLength = 0f;
                        m_StateText = null;
                        if (m_PlayState != 1)
                        {
                            // If engine is playing this would clear too soon.
                            //
                            m_Game.GetInteraction().ClearMessage();
                        }
                    }
                }
                else
                {
                    if (m_StateTextLength < 1f)
                    {
                        m_StateTextLength += 2f * m_Launcher.FixedStepSeconds;
                        if (m_StateTextLength > 1f)
                        {
                            m_StateTextLength = 1f;
                        }
                    }
                }
            }
            
            // When not in state 1 and an end handler is set, the handler is called on every frame.
            // Otherwise, with repeat on and playback finished, the player restarts once the
            // 3-second wait set at the finish has passed.
            if (m_FileData.RecordingId == 0u || m_PlayState != 1)
            {
                if (m_EndHandler != null)
                {
                    m_EndHandler();
                    return 1;
                }

                if (m_EndlessLoop && m_PlayState == 2)
                {
                    if (m_Launcher.GameTime > m_WaitForEndTime)
                    {
                        RestartPlayback();
                    }

                    return 1;
                }
                
                return 0;
            }

            if (m_BeenFrozen)
            {
                return 0;
            }

            int tickTimes = 1;
            if (m_Speed == 4)
            {
                tickTimes = 2;
            }
            
            for (int tc = 0; tc < tickTimes; ++tc)
            {
                sbyte retRes = ProcessNextState(respectTime);
                if (retRes != 1)
                {
                    return retRes;
                }
            }
            
            return 1;
        }
        
        /// <summary>
        /// Applies the next record once its delay has passed. It returns 1 while waiting or after
        /// applying a record. It returns 2 when the header's last record has been reached or the
        /// board is paused, and 0 when the header count runs past the loaded records.
        /// </summary>
        public sbyte ProcessNextState(bool respectTime)
        {
            int nextIdx = m_CurAnimIdx + 1;
            // The end is held back while gestures are busy, so the last animation completes before
            // the state becomes 2 and the 3-second end wait begins.
            if (nextIdx < 0 || nextIdx >= m_FileData.StateCount || m_Sol.Board.isPaused)
            {
                if (m_Game.GetGestures().IsBusy())
                {
                    return 1;
                }

                if (m_Sol.Board.isPaused)
                {
                    Log2.DebugRaw("AnimPlayer::DoTick: SolGame is over");
                }
                
                if (LogLevel >= 1)
                {
                    Log2.DebugRaw("Player > Playback finished.");
                }

                if (LocalizedTextExtensions.IsBlank(m_StateText))
                {
                    m_Game.GetInteraction().ClearMessage();
                }

                m_WaitForEndTime = m_Launcher.GameTime + 3d;
                m_PlayState = 2;

                return 2;
            }

            if (nextIdx >= m_SolStates.Count)
            {
                m_WaitForEndTime = m_Launcher.GameTime + 3d;
                m_PlayState = 2;
                return 0;
            }

            // While gestures are busy, only Idle, MouseMove and Text records go ahead. Game, press
            // and select records wait until the gestures finish.
            if (m_Game.GetGestures().IsBusy() && m_SolStates[nextIdx].Type != StateType.Idle
                && m_SolStates[nextIdx].Type != StateType.MouseMove
                && m_SolStates[nextIdx].Type != StateType.Text)
            {
                return 1;
            }
            
            // Elapsed time since the last record, in hundredths of a second, in the same unit as
            // the record's Time.
            int fromStart = (int) ((m_Launcher.GameTime - m_LastStepTime) * 100d);
            ushort maxTime = m_SolStates[nextIdx].Time;
            // After the first 11 records, delays above 0.6 s are compressed: capped at 300, then
            // turned into 60 + (t − 60) / 3. Example: Time 240 becomes 60 + 180 / 3 = 120, and any
            // Time of 300 or more becomes 140.
            if (maxTime > 60 && nextIdx > 10)
            {
                if (maxTime > 300)
                {
                    maxTime = 300;
                }
                
                maxTime -= 60;
                maxTime /= 3;
                maxTime += 60;
            }

            // Level 1 waits the full delay, level 2 two thirds of it, level 3 one third, and level
            // 4 does not wait. Example: a delay of 120 waits 80, or 0.8 s, at level 2. With
            // respectTime false, no level waits.
            if (respectTime)
            {
                if (m_Speed == 1 && fromStart < maxTime)
                {
                    return 1;
                }
                if (m_Speed == 2 && fromStart < (maxTime * 2 / 3))
                {
                    return 1;
                }
                if (m_Speed == 3 && fromStart < (maxTime / 3))
                {
                    return 1;
                }
            }
            
            var type = m_SolStates[nextIdx].Type;
            switch (type)
            {
                // A Game record restarts the recorded game with the file's seed through the start
                // screen, then reapplies the playback speed and the title.
                case StateType.Game:
                    if (LogLevel >= 1)
                    {
                        Log2.DebugRaw("Player > Playing back game [" + m_FileData.GetShortCode() + ", " + m_FileData.ShuffleSeed + "].");
                    }
                    int id = m_Sol.FindGameIndexByCodeName(m_FileData.GetShortCode(), true);
                    m_Game.GetScreens(false).Start().ApplyGameState(id, false, m_FileData.ShuffleSeed);
                    ChangeSpeedBy(0);
                    ShowGameName();
                    break;

                case StateType.MouseMove:
                    if (m_SolStates[nextIdx].Index >= 0 && m_SolStates[nextIdx].Index < m_MouseMoveData.Count)
                    {
                        ApplyMouseMove(m_MouseMoveData[m_SolStates[nextIdx].Index]);
                    }
                    else
                    {
                        Log2.Error("Bad mouse move index " + m_SolStates[nextIdx].Index + " (" + m_MouseMoveData.Count + ")");
                    }

                    break;

                case StateType.MousePress:
                    if (m_SolStates[nextIdx].Index >= 0 && m_SolStates[nextIdx].Index < m_MousePressData.Count)
                    {
                        var mpress = m_MousePressData[m_SolStates[nextIdx].Index];
                            
                        ApplyMousePress(in mpress);
                    }
                    else
                    {
                        Log2.Error("Bad mouse press index " + m_SolStates[nextIdx].Index + " (" + m_MousePressData.Count + ")");
                    }
                    break;

                case StateType.Text:
                    if (m_SolStates[nextIdx].Index >= 0 && m_SolStates[nextIdx].Index < m_TextData.Count)
                    {
                        var ss = m_TextData[m_SolStates[nextIdx].Index];
                        ShowTextEvent(in ss);
                    }
                    else
                    {
                        Log2.Error("Bad text index " + m_SolStates[nextIdx].Index + " (" + m_TextData.Count + ")");
                    }

                    break;

                // Idle and Select records only advance the index and the time count.
                case StateType.Idle:
                    break;

                case StateType.Select:
                    break;

                // None and out-of-enum types are logged and still counted as processed.
                default:
                    Log2.Error("Unknown type " + m_SolStates[nextIdx].Type.ToString());
                    break;
            }

            // The record's delay is added to the displayed time even when fast speeds or seeking
            // skipped the wait, so the time bar follows recorded time rather than wall time.
            m_CountingTime += m_SolStates[nextIdx].Time / 100d;
            ++m_CurAnimIdx;
            m_LastStepTime = m_Launcher.GameTime;
            return 1;
        }
        
        /// <summary>
        /// Restricts drawing to m_ViewBounds, through SetViewportSize on desktop or unset platforms
        /// and SetViewportDirect elsewhere. ReleasePanel restores the default viewport.
        /// </summary>
        public void DrawPanel()
        {
            if (PlatformDetector.IsDesktopOrUnset())
            {
                m_Launcher.SceneRenderer.SetViewportSize(in m_ViewBounds);
                return;
            }

            m_Launcher.SceneRenderer.SetViewportDirect(in m_ViewBounds);
        }

        public void ReleasePanel()
        {
            m_Launcher.SceneRenderer.ResetViewportToDefault();
        }

        /// <summary>
        /// Recomputes the viewport from the stored area and offsets. With no area set, nothing
        /// changes.
        /// </summary>
        public void RefreshDisplay()
        {
            if (m_AreaControl != null)
            {
                SetDisplayTarget(m_TitleControl, m_AreaControl, m_AreaOffset.X, m_AreaOffset.Y);
            }
        }

        /// <summary>
        /// Writes the recorded game's name into the title control. For Default-location recordings
        /// the name is wrapped in the tutorial title format and shown through SetTextNoLookup.
        /// </summary>
        public void ShowGameName()
        {
            if (m_TitleControl == null)
            {
                return;
            }

            if (m_FileData.RecordingId == 0u)
            {
                return;
            }

            int gameIdx = m_Sol.FindGameIndexByCodeName(m_FileData.GetShortCode(), true);
            if (m_LocType == SaveLocation.Default)
            {
                string title = LanguageManager.FormatToken("Tutorials_TutorialForGame", m_Sol.GetGameName(gameIdx));
                m_TitleControl.SetTextNoLookup(title);
                return;
            }

            m_TitleControl.SetText(m_Sol.GetGameName(gameIdx));
        }

        /// <summary>
        /// While in state 1 and the recording's variant code is 87 or 77, draws the interaction
        /// renderer's texture as a rotated rectangle at the pointer position, provided that
        /// renderer has a texture. Lighting is switched off around the draw on desktop or unset
        /// platforms, and the world transform is reset afterwards.
        /// </summary>
        public void DrawFinalOverlay()
        {
            if (m_FileData.RecordingId == 0u)
            {
                return;
            }

            if (m_PlayState == 1)
            {
                if (m_FileData.VariantCode == 87 || m_FileData.VariantCode == 77)
                {
                    if (m_Game.GetInteraction().Renderer.HasTexture())
                    {
                        m_Launcher.SceneRenderer.ResetBlendMode();
                        float width = 2.5f;
                        float height = 1.7f;
                        Vector3 rotation = new Vector3(0f, 0f, 1.8849558f);
                        if (PlatformDetector.IsDesktopOrUnset())
                        {
                            m_Launcher.SceneRenderer.DisableLighting();
                        }
                        m_Launcher.SceneRenderer.SetPositionRotationVectors(in m_Sol.PointerPosition, in rotation);
                        m_Game.GetInteraction().Renderer.SetTintRgba(1f, 1f, 1f, 1f);
                        m_Game.GetInteraction().Renderer.SetRect(-width, -height / 2f, width, height);
                        m_Game.GetInteraction().Renderer.DrawRect(0f, 0.5f, 0.5f, 0.75f, true);
                        m_Launcher.SceneRenderer.ResetWorldTransform();
                        if (PlatformDetector.IsDesktopOrUnset())
                        {
                            m_Launcher.SceneRenderer.EnableLighting();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Draws the current banner. The frame is sized from m_AnimSpeedMenuDimensions for the
        /// current layout and faded by m_StateTextLength. The text is drawn at 80% of that opacity,
        /// centred horizontally at 320 and vertically in the frame. FinishFrame runs only if this
        /// call's TryBeginFrame returned true.
        /// </summary>
        public void DrawMessageBanner()
        {
            if (m_FileData.RecordingId == 0u)
            {
                return;
            }
            
            if (LocalizedTextExtensions.IsNotBlank(m_StateText))
            {
                m_Launcher.SceneRenderer.DisableBlend();
                bool flag = m_Launcher.SceneRenderer.TryBeginFrame(true);
                ref Dimension dim = ref m_AnimSpeedMenuDimensions[(int) m_Launcher.GetLayout(AppGame.Layout.Unset)];
                m_Launcher.SceneRenderer.ResetBlendMode();
                m_Game.GetInteraction().DrawFrame(in dim, m_StateTextLength);
                m_Launcher.SceneRenderer.DisableBlend();
                m_Game.GetDisplay().BeginDrawingDefault((sbyte) 1);
                m_Game.GetDisplay().SetTint(1f, 1f, 1f, m_StateTextLength * 0.8f);

                // Text placement is limited to the frame width less 10.
                m_Game.GetInteraction().PositionCursor(m_StateText, dim.W - 10f);
                m_Game.GetDisplay().DrawTextAligned(320f, dim.Y + dim.H / 2f, m_StateText, false);
                m_Game.GetDisplay().EndDrawing();
                if (flag)
                {
                    m_Launcher.SceneRenderer.FinishFrame();
                }
                
                m_Launcher.SceneRenderer.ResetBlendMode();
            }
        }

        public bool TryRestartStub()
        {
            Log2.ReportNotValid(null);
            return false;
        }

        /// <summary>
        /// True in both the playing and the finished states.
        /// </summary>
        public bool IsPlaying()
        {
            return m_PlayState != 0;
        }

        public sbyte GetPlayState()
        {
            return m_PlayState;
        }

        /// <summary>
        /// Flips the freeze flag that AdvancePlayback checks, and fails only when stopped.
        /// StartPlayback clears the flag again.
        /// </summary>
        public bool TogglePause()
        {
            if (m_PlayState == 0)
            {
                return false;
            }

            m_BeenFrozen = !m_BeenFrozen;
            return true;
        }
        
        public bool IsPaused()
        {
            return m_BeenFrozen;
        }

        public void SetRepeat(bool allow)
        {
            m_EndlessLoop = allow;
        }
        
        public bool IsRepeating()
        {
            return m_EndlessLoop;
        }

        public int GetSpeedLevel()
        {
            return m_Speed;
        }

        public int GetMaxSpeedLevel()
        {
            return m_MaxSpeed;
        }

        /// <summary>
        /// Adding 0 re-clamps the current level and, once set up, reinstalls the animation speed.
        /// </summary>
        public int ChangeSpeedBy(sbyte inc)
        {
            return SetSpeedLevel(m_Speed + inc);
        }

        /// <summary>
        /// Negative requests fall back to level 2. Other values are clamped to 1..m_MaxSpeed, e.g.
        /// 0 becomes 1 and 6 becomes 4. Once set up, the card animation speed is refreshed.
        /// </summary>
        public int SetSpeedLevel(int requested)
        {
            if (requested < 0)
            {
                requested = 2;
            }

            m_Speed = requested;
            
            if (m_Speed < 1)
            {
                m_Speed = 1;
            }

            if (m_Speed > m_MaxSpeed)
            {
                m_Speed = m_MaxSpeed;
            }

            if (m_BeenSetup)
            {
                RefreshSpeed();
            }
            
            return m_Speed;
        }

        /// <summary>
        /// Copies the user's game speed into the player's own holder, multiplies it by 1.5 at level
        /// 4, and gives that holder to the cards. Playback speed-ups therefore leave the user's
        /// holder value as it was.
        /// </summary>
        private void RefreshSpeed()
        {        
            m_Game.GetUserOptions(false).ApplyGameSpeed();
            m_AnimSpeedPointer.SetValue(m_Game.GetUserOptions(false).GameSpeedHolder.GetValue());
            if (m_Speed == 4)
            {
                m_AnimSpeedPointer.SetValue(m_AnimSpeedPointer.GetValue() * 1.5f);
            }
            
            m_Game.GetCards().SetSpeedHolder(m_AnimSpeedPointer);
        }
        
        /// <summary>
        /// Formats the accumulated recorded time, passed in tenths of a second, e.g. 12.34 s is
        /// passed as 123. Returns null when stopped.
        /// </summary>
        public LocalizedText GetTimeBar()
        {
            if (!IsPlaying())
            {
                return null;
            }

            return m_Game.GetTimeTracker().FormatTime((int) (m_CountingTime * 10d), false);
        }

        /// <summary>
        /// Fast-forwards from the start to record stateIdx. Playback is restarted at top speed,
        /// then records are processed with delays ignored, and FinishMove is called after every
        /// step. This continues until the index is reached, AdvancePlayback stops returning 1, or
        /// 15 seconds of wall time pass. The earlier speed level is then restored, and a shortfall
        /// is logged.
        /// </summary>
        public void SeekToState(int stateIdx, int? timeoutMs)
        {
            // Force interrupt
            //
            int oldSpeed = m_Speed;
            SetSpeedLevel(m_MaxSpeed);
            
            RestartPlayback();
            
            DateTime time = DateTime.Now.AddSeconds(15.0);
            while (DateTime.Now < time && m_CurAnimIdx < stateIdx)
            {
                // When a timeout is given, EndTimeMeasure is called on every pass of the loop.
                if (timeoutMs.HasValue)
                {
                    ((AppGame)m_Launcher).EndTimeMeasure(timeoutMs.Value);
                }
                sbyte advanceRes = AdvancePlayback(false);
                m_Sol.FinishMove();
                if (advanceRes != 1)
                {
                    break;
                }
            }

            SetSpeedLevel(oldSpeed);
            if (m_CurAnimIdx < stateIdx)
            {
                Log2.Error("Could not get to anim num: " + stateIdx);
            }
        }

        /// <summary>
        /// Jumps by a step code. Codes -1, -2 and -3 go back 200, 1000 or 5000 records, restarting
        /// when fewer have played. Codes 1, 2 and 3 go forward by the same amounts, stopping at the
        /// last record, and 4 goes straight to the last record. Example: at index 350, step -1
        /// seeks to 150, while at 150 it restarts. Other codes do nothing yet return true. The call
        /// fails when stopped or already seeking.
        /// </summary>
        public bool SeekRelative(int step, int? timeoutMs = null)
        {
            if (m_PlayState == 0)
            {
                return false;
            }

            if (m_IsGoOpInProgress)
            {
                return false;
            }

            m_IsGoOpInProgress = true;

            if (step == -3)
            {
                if (m_CurAnimIdx < HugeStep)
                {
                    RestartPlayback();
                }
                else
                {
                    SeekToState(m_CurAnimIdx - HugeStep, timeoutMs);
                }
            }
            else if (step == -2)
            {
                if (m_CurAnimIdx < BigStep)
                {
                    RestartPlayback();
                }
                else
                {
                    SeekToState(m_CurAnimIdx - BigStep, timeoutMs);
                }
            }
            else if (step == -1)
            {
                if (m_CurAnimIdx < SmallStep)
                {
                    RestartPlayback();
                }
                else
                {
                    SeekToState(m_CurAnimIdx - SmallStep, timeoutMs);
                }
            }
            else if (step == 1)
            {
                // Example: with 1000 records at index 900, 900 >= 800, so the seek goes to record
                // 999.
                if (m_CurAnimIdx >= GetStateCount() - SmallStep)
                {
                    SeekToState(GetStateCount() - 1, timeoutMs);
                }
                else
                {
                    SeekToState(m_CurAnimIdx + SmallStep, timeoutMs);
                }
            }
            else if (step == 2)
            {
                if (m_CurAnimIdx >= GetStateCount() - BigStep)
                {
                    SeekToState(GetStateCount() - 1, timeoutMs);
                }
                else
                {
                    SeekToState(m_CurAnimIdx + BigStep, timeoutMs);
                }
            }
            else if (step == 3)
            {
                if (m_CurAnimIdx >= GetStateCount() - HugeStep)
                {
                    SeekToState(GetStateCount() - 1, timeoutMs);
                }
                else
                {
                    SeekToState(m_CurAnimIdx + HugeStep, timeoutMs);
                }
            }
            else if (step == 4)
            {
                SeekToState(GetStateCount() - 1, timeoutMs);
            }
            
            m_IsGoOpInProgress = false;            

            return true;
        }

        public bool IsSeeking()
        {
            return m_IsGoOpInProgress;
        }

        /// <summary>
        /// On phones and tablets only, rebuilds the current position by restarting and replaying
        /// records up to the current index.
        /// </summary>
        public void ReplayCurrentState()
        {
            if (!PlatformDetector.IsPhoneOrTablet())
            {
                return;
            }

            if (m_PlayState == 0)
            {
                return;
            }

            if (m_IsGoOpInProgress)
            {
                return;
            }

            m_IsGoOpInProgress = true;
            SeekToState(m_CurAnimIdx, null);
            m_IsGoOpInProgress = false;
        }

        public void OnViewChanged(float width, float height, bool force)
        {
            IsPlaying();
        }

        public void OnSpeedChanged(sbyte speed, bool until, bool max)
        {
            IsPlaying();
        }

        public int GetCurrentStateIndex()
        {
            return m_CurAnimIdx;
        }

        /// <summary>
        /// Returns the header's record count, or 0 with a log when nothing is loaded.
        /// </summary>
        public int GetStateCount()
        {
            if (m_FileData.RecordingId == 0u)
            {
                Log2.Error("No states");
                return 0;
            }

            return m_FileData.StateCount;
        }

        /// <summary>
        /// Empties all record lists and resets the header. This sets RecordingId to 0, which marks
        /// the player as empty for the queries that check it.
        /// </summary>
        public void ClearRecording()
        {
            m_SolStates.Clear();
            m_MouseMoveData.Clear();
            m_MousePressData.Clear();
            m_SelectData.Clear();
            m_TextData.Clear();
            m_FileData = default;
        }

        public bool TryReserved()
        {
            Log2.ReportNotValid(null);
            return false;
        }

        /// <summary>
        /// Leaves playback. It drops the end handler, tells the cleanup screen it is hidden, then
        /// stops and clears the recording. Options are not restored here; Teardown does that.
        /// </summary>
        public void ExitPlayer(bool force)
        {
            m_EndHandler = null;
            m_Game.GetScreens(false).Cleanup().OnHidden();
            if (LogLevel >= 1)
            {
                Log2.DebugRaw("Player > Exit(" + force + ").");
            }

            m_PlayState = 0;
            ClearRecording();
        }

        /// <summary>
        /// Arguments for Setup. FileName and Location build the path, and GameCode is compared with
        /// the file's short code.
        /// </summary>
        public class SetupOptions
        {
            public string FileName;
            public SaveLocation Location;
            public string GameCode;
            public string Description;
            public long? ExpectedSize;
        }

        /// <summary>
        /// Six-byte pointer position read from recordings. GroupId encodes the board group,
        /// CardIndex is a card in it or 255 for the group itself, and X and Y are offsets in
        /// thousandths of a card width and height.
        /// </summary>
        [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 1)]
        public struct CardPosition
        {
            public byte GroupId;
            public byte CardIndex;
            public short X;
            public short Y;

            public override string ToString()
            {
                return GroupId + ":" + CardIndex + " (" + X + ", " + Y + ")";
            }

            /// <summary>
            /// Reads the fields in their on-disk order, two bytes then two 16-bit values, and
            /// reports success.
            /// </summary>
            public static bool ReadFrom(SerializationReader reader, ref CardPosition value)
            {
                value.GroupId = reader.ReadByte();
                value.CardIndex = reader.ReadByte();
                value.X = reader.ReadInt16();
                value.Y = reader.ReadInt16();
                return true;
            }
        }

        [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 1)]
        public struct MouseMoveEvent
        {
            public CardPosition Position;

            public static bool ReadFrom(SerializationReader reader, ref MouseMoveEvent value)
            {
                CardPosition.ReadFrom(reader, ref value.Position);
                return true;
            }
        }

        /// <summary>
        /// Twenty-byte recorded press. DragX and DragY go to the rules' click and drag targets, and
        /// PointerX and PointerY are the grab offset in hundredths of a card size.
        /// </summary>
        [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 1)]
        public struct MousePressEvent
        {
            public sbyte Kind;
            public BoolOneByte HasCardMove;
            public BoolOneByte IsDoubleClick;
            public BoolOneByte IsAlt;
            public BoolOneByte SkipMove;
            public sbyte Mode;
            public CardPosition Position;
            public short DragX;
            public short DragY;
            public short PointerX;
            public short PointerY;

            public static bool ReadFrom(SerializationReader reader, ref MousePressEvent value)
            {
                value.Kind = reader.ReadSByte();
                value.HasCardMove = (BoolOneByte)reader.ReadByte();
                value.IsDoubleClick = (BoolOneByte)reader.ReadByte();
                value.IsAlt = (BoolOneByte)reader.ReadByte();
                value.SkipMove = (BoolOneByte)reader.ReadByte();
                value.Mode = reader.ReadSByte();
                CardPosition.ReadFrom(reader, ref value.Position);
                value.DragX = reader.ReadInt16();
                value.DragY = reader.ReadInt16();
                value.PointerX = reader.ReadInt16();
                value.PointerY = reader.ReadInt16();
                return true;
            }
        }

        /// <summary>
        /// Eight-byte recorded selection, made of a kind, two flags, a count and two drag targets,
        /// and applied through ApplySelect.
        /// </summary>
        [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 1)]
        public struct SelectEvent
        {
            public sbyte Kind;
            public BoolOneByte IsSelected;
            public BoolOneByte IsToggle;
            public byte Count;
            public short DragX;
            public short DragY;

            public static bool ReadFrom(SerializationReader reader, ref SelectEvent value)
            {
                value.Kind = reader.ReadSByte();
                value.IsSelected = (BoolOneByte)reader.ReadByte();
                value.IsToggle = (BoolOneByte)reader.ReadByte();
                value.Count = reader.ReadByte();
                value.DragX = reader.ReadInt16();
                value.DragY = reader.ReadInt16();
                return true;
            }
        }

        /// <summary>
        /// Banner text key stored as a 64-byte C string, read and written through ObjectCopier.
        /// </summary>
        [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 1)]
        public struct TextEvent
        {
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 64)]
            public byte[] TextBytes;

            public string GetText()
            {
                return ObjectCopier.BytesToCString(TextBytes);
            }

            public void SetText(string text)
            {
                // Packs the text into a TextFieldLength-byte array with FixedNameBytes.
                TextBytes = ObjectCopier.FixedNameBytes(text, TextFieldLength, true);
            }

            public static bool ReadFrom(SerializationReader reader, ref TextEvent value)
            {
                value.TextBytes = reader.ReadBytes(TextFieldLength);
                return true;
            }
        }

        /// <summary>
        /// Four-byte record header. StateType holds the on-disk StateType value, and Time is the
        /// delay before the record in hundredths of a second, e.g. 150 means 1.5 s at level 1.
        /// </summary>
        [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 1)]
        public struct StateHeader
        {
            public sbyte StateType;
            public sbyte Reserved;
            public ushort Time;

            public static bool ReadFrom(SerializationReader reader, ref StateHeader value)
            {
                value.StateType = reader.ReadSByte();
                value.Reserved = reader.ReadSByte();
                value.Time = reader.ReadUInt16();
                return true;
            }
        }

        /// <summary>
        /// File header of RecordingHeaderSize bytes. A non-zero RecordingId marks a loaded
        /// recording, and ShortCodeBytes holds the game code matched against the live game.
        /// ShuffleSeed is the deal, and StateCount is the number of records. AutoplayLevel,
        /// CardAlign, CardSpacing and LockFourCols are applied during Setup.
        /// </summary>
        [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 1)]
        public struct RecordingHeader
        {
            public float Version;
            public uint RecordingId;
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 32)]
            public byte[] GameCodeBytes;
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 3)]
            public byte[] LanguageBytes;
            public byte VariantCode;
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 64)]
            public byte[] NameBytes;
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 128)]
            public byte[] DescriptionBytes;
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 5)]
            public byte[] ShortCodeBytes;
            public sbyte ReservedA;
            public sbyte ReservedB;
            public sbyte ReservedC;
            public uint ShuffleSeed;
            public sbyte AutoplayLevel;
            public sbyte LockedFlag;
            public sbyte Unused1;
            public sbyte Unused2;
            public int StateCount;
            public sbyte CardAlign;
            public sbyte CardSpacing;
            public BoolOneByte LockFourCols;
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 61)]
            public byte[] ExtraBytes;

            public string GetGameCode()
            {
                return ObjectCopier.BytesToCString(GameCodeBytes);
            }

            public void SetGameCode(string text)
            {
                GameCodeBytes = ObjectCopier.FixedNameBytes(text, 32, true);
            }

            public string GetLanguageCode()
            {
                return ObjectCopier.BytesToCString(LanguageBytes);
            }

            public void SetLanguageCode(string text)
            {
                LanguageBytes = ObjectCopier.FixedNameBytes(text, 3, true);
            }

            public string GetPlayerName()
            {
                return ObjectCopier.BytesToCString(NameBytes);
            }

            public void SetPlayerName(string text)
            {
                NameBytes = ObjectCopier.FixedNameBytes(text, TextFieldLength, true);
            }

            public string GetDescription()
            {
                return ObjectCopier.BytesToCString(DescriptionBytes);
            }

            public void SetDescription(string text)
            {
                DescriptionBytes = ObjectCopier.FixedNameBytes(text, 128, true);
            }

            public string GetShortCode()
            {
                return ObjectCopier.BytesToCString(ShortCodeBytes);
            }

            public void SetShortCode(string text)
            {
                ShortCodeBytes = ObjectCopier.FixedNameBytes(text, 5, true);
            }

            public string GetNotes()
            {
                return ObjectCopier.BytesToCString(ExtraBytes);
            }

            public void SetNotes(string text)
            {
                ExtraBytes = ObjectCopier.FixedNameBytes(text, 61, true);
            }

            /// <summary>
            /// The field order and byte counts here define the file layout and must stay in step
            /// with the declared fields and RecordingHeaderSize.
            /// </summary>
            public static bool ReadFrom(SerializationReader reader, ref RecordingHeader value)
            {
                value.Version = reader.ReadSingle();
                value.RecordingId = reader.ReadUInt32();
                value.GameCodeBytes = reader.ReadBytes(32);
                value.LanguageBytes = reader.ReadBytes(3);
                value.VariantCode = reader.ReadByte();
                value.NameBytes = reader.ReadBytes(TextFieldLength);
                value.DescriptionBytes = reader.ReadBytes(128);
                value.ShortCodeBytes = reader.ReadBytes(5);
                value.ReservedA = reader.ReadSByte();
                value.ReservedB = reader.ReadSByte();
                value.ReservedC = reader.ReadSByte();
                value.ShuffleSeed = reader.ReadUInt32();
                value.AutoplayLevel = reader.ReadSByte();
                value.LockedFlag = reader.ReadSByte();
                value.Unused1 = reader.ReadSByte();
                value.Unused2 = reader.ReadSByte();
                value.StateCount = reader.ReadInt32();
                value.CardAlign = reader.ReadSByte();
                value.CardSpacing = reader.ReadSByte();
                value.LockFourCols = (BoolOneByte)reader.ReadByte();
                value.ExtraBytes = reader.ReadBytes(61);
                return true;
            }
        }

        /// <summary>
        /// Selects the folder in GetRecordingFolder. Named also changes how BuildRecordingPath
        /// checks the name.
        /// </summary>
        public enum SaveLocation : int
        {
            Unset = -1,
            Default = 0,
            Tutorial = 1,
            Shared = 2,
            Named = 3,
        }

        public delegate void SetupCompleted();

        /// <summary>
        /// Values match the type byte in StateHeader, and StateTypeCount must equal the number of
        /// values.
        /// </summary>
        public enum StateType : int
        {
            None = 0,
            Game = 1,
            Idle = 2,
            MouseMove = 3,
            MousePress = 4,
            Select = 5,
            Text = 6,
        }

        /// <summary>
        /// A loaded record: Type and Time come from its header, and Index points into the event
        /// list for its type.
        /// </summary>
        public struct StateEntry
        {
            public StateType Type;
            public ushort Time;
            public int Index;
        }

        /// <summary>
        /// User settings that Setup overwrites and Teardown puts back.
        /// </summary>
        public struct SavedOptions
        {
            public bool SavedLockFourCols;
            public sbyte SavedCardAlign;
            public sbyte SavedCardSpacing;
        }

        /// <summary>
        /// Playback origin stored by Setup. Teardown logs any value other than Menu, Restart,
        /// Continue or TutorialStart.
        /// </summary>
        public enum StartFrom : int
        {
            None = 0,
            Menu = 1,
            Restart = 2,
            Continue = 3,
            TutorialStart = 4,
        }

        public delegate void PlaybackEnded();
    }
}
