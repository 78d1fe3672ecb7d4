/*
 * Shows a table of high scores for the current game and keeps it in step with the score keeper, on
 * layouts chosen per platform and orientation. ApplyData sets up the selectors and buttons, then
 * ResetSelection, OnRangeChanged and ResetRefreshState clear the rows; each of these can call
 * RebuildList. RebuildList takes either the local period list or the world list, maps display rows
 * onto list indexes through _rowMap, and assigns the column slots. GetCellText and HandleEvent
 * both read _scores, _rowMap, _rowCount and the column fields, so those must change together.
 * Update runs on a throttled timer and moves _refreshState and the Update button through loading,
 * polling and failure states.
 */
using System;
using System.Collections.Generic;
using App;
using App.Friends;
using Core;
using DeckGenerator;
using Engine;
using Hud;
using Microsoft.Xna.Framework;
using Solitaire.Core;

namespace Screens {

	/// <summary>
	/// Screen logic for the scores menu, driven by ScreenHost events through ApplyData, Update,
	/// Dispatch and HandleEvent.
	/// </summary>
	public class ScoresMenu : ScoresScreen {
		private GameSession2 _session;
		private GenClass _gen;
		private ScoreKeeper _scoreKeeper;
		private HighScores _highScores;
		/// <summary>
		/// Index of the top visible row; ScrollToSelected and ClampPageOffset adjust it, and
		/// RebuildList scrolls the table to it.
		/// </summary>
		private int _firstRow;
		/// <summary>
		/// Number of entries in _scores that are taken into account; it is zero whenever _scores is
		/// null.
		/// </summary>
		private int _scoreCount;
		/// <summary>
		/// The list taken from the score keeper by RebuildList, or null when nothing valid is
		/// loaded.
		/// </summary>
		private List<HighScores.ScoreEntry> _scores;
		private int _visibleRows;
		/// <summary>
		/// Display row (not list index) of the current user's entry in the filtered world rows, or
		/// -1 when there is none.
		/// </summary>
		private int _myWorldRow;
		/// <summary>
		/// Index into the keeper's period list of the user's entry from the last two days, or -1;
		/// it controls whether Submit is enabled.
		/// </summary>
		private int _myLocalRow;
		/// <summary>
		/// -1 means no row is held as selected; Update highlights the new score only while this is
		/// -1.
		/// </summary>
		private int _selectedRow;
		/// <summary>
		/// Column slot indexes; -1 means the column is not shown, and RebuildList reassigns them
		/// for each layout.
		/// </summary>
		private int _colPos;
		private int _colDate;
		private int _colName;
		private int _colCountry;
		private int _colDevice;
		private int _colTime;
		private int _colScore;
		private int _colCount;
		private int _maxNameLength;
		/// <summary>
		/// 0 is idle, 1 is set by ResetRefreshState while a load is awaited, and 2 is set after a
		/// submit so that Update rebuilds the local list.
		/// </summary>
		private sbyte _refreshState;
		private DateTime? _refreshTime;
		/// <summary>
		/// Time the Update button switched to its failed text; Update restores the button 3 seconds
		/// later.
		/// </summary>
		private DateTime? _failedTime;
		/// <summary>
		/// Start time of the roughly one-second highlight of the keeper's newest score row.
		/// </summary>
		private DateTime? _highlightTime;
		/// <summary>
		/// Maps each display row to an index in _scores; RebuildList fills one slot per shown
		/// entry, and the array has 201 slots.
		/// </summary>
		private int[] _rowMap;
		private int _rowCount;
		/// <summary>
		/// Set when the game was reset to change speed, so CloseScores starts a new game once.
		/// </summary>
		private bool _speedChanged;
		/// <summary>
		/// Deadline that DesktopHelper.AdvanceDeadline advances, so the body of Update runs only at
		/// steps of 0.1.
		/// </summary>
		private double _nextUpdateTime;

		/// <summary>
		/// The default column slots match the world layout with a device column; all row markers
		/// start at -1.
		/// </summary>
		public ScoresMenu(GameSession2 session, ScreenHost host) : base(host) {
			_session = session;
			_gen = _session.GetGameRules();
			Log2.Assert(_gen != null, "No gen.");
			_myWorldRow = -1;
			_myLocalRow = -1;
			_selectedRow = -1;
			_colPos = 0;
			_colDate = 1;
			_colName = 2;
			_colCountry = 3;
			_colDevice = 4;
			_colTime = 5;
			_colScore = 6;
			_colCount = 7;
			_rowMap = new int[201];
		}

		public override void ApplyData(object data = null) {
			// Since && binds tighter than ||, this hides Done on Android, and on desktop only
			// while a game is being played.
			if (PlatformDetector.IsAndroid() || PlatformDetector.IsDesktopOrUnset() && _session.GetGameState() == GameSession2.GameState.Playing) {
				DoneButton.Hide();
			}
			// Local scores are loaded here, before the list is first built at the end of this
			// method.
			_scoreKeeper = _session.GetScoreboard();
			_highScores = _scoreKeeper.GetScoreTable();
			_scoreKeeper.LoadLocalScores();
			if (WhichSelector != null) {
				WhichSelector.SetLocalizedItems(2, "Scores_WhichList");
				// Sets the selector from the saved list choice; OnWhichChanged writes later
				// changes back to the options.
				WhichSelector.SetValueWithCallback<sbyte>((sbyte)(int)_session.GetOptions(false).Scores.Which, new Control.IndexChangedCallback(OnWhichChanged), false);
			}
			if (RangeSelector != null) {
				// The range selector has RangeCount - 1 entries because range values start at 1:
				// entry i stands for range i + 1, as OnRangeChanged reads it back.
				RangeSelector.SetCallback(_highScores.RangeCount - 1, new MessageWindowManager.AutoplayCallback(GetRangeLabel));
				// A saved range outside 1 to RangeCount - 1 becomes Year, so the selector index
				// computed next is never out of bounds; for example a saved 0 is replaced.
				if ((int)_session.GetOptions(false).Scores.Range < 1 || (int)_session.GetOptions(false).Scores.Range >= _highScores.RangeCount) {
					_session.GetOptions(false).Scores.Range = HighScores.Range.Year;
				}
				RangeSelector.SelectEntry((int)_session.GetOptions(false).Scores.Range - 1, 0);
				if (_highScores.RangeCount > 4 && PlatformDetector.IsDesktopOrUnset()) {
					RangeSelector.SetPaddingAll(2f);
				}
			}
			// Clamps the device option to 0 to GetDeviceOptionCount() - 1; on phones the count is
			// 1, so any other value becomes 0.
			if (_session.GetOptions(false).Scores.Devices < 0 || _session.GetOptions(false).Scores.Devices >= GetDeviceOptionCount()) {
				_session.GetOptions(false).Scores.Devices = 0;
			}
			if (DevicesButton != null) {
				DevicesButton.SetCallback(GetDeviceOptionCount(), new MessageWindowManager.AutoplayCallback(GetDeviceLabel));
				DevicesButton.SelectEntry((int)_session.GetOptions(false).Scores.Devices, 0);
			}
			if (SocialFriendsButton != null) {
				SocialFriendsButton.Hide();
				// Phone in portrait: Which shrinks to 3/4 of its width, Range fills the space from
				// 10 past it to 10 before FindMe, and the list top moves to 10 below the selectors
				// while its bottom stays put. For example, a list at Y 100 with height 400 and a
				// new top of 150 gets height 350.
				if (PlatformDetector.IsPhoneActive() && DeviceInfo.IsPortrait() && WhichSelector != null && RangeSelector != null && FindMeButton != null && ScoresList != null) {
					Dimension bounds = WhichSelector.GetBounds();
					bounds.W = bounds.W * 3f / 4f;
					WhichSelector.SetBounds(in bounds);
					Dimension findBounds = FindMeButton.GetBounds();
					bounds.X += bounds.W + 10f;
					bounds.W = findBounds.X - bounds.X - 10f;
					RangeSelector.SetBounds(in bounds);
					Dimension listBounds = ((Control)ScoresList).GetBounds();
					float listTop = bounds.Y + bounds.H + 10f;
					listBounds.H = listBounds.Y + listBounds.H - listTop;
					listBounds.Y = listTop;
					ScoresList.SetBounds(in listBounds);
				}
				// Tablet, or phone in landscape: Which grows by 4/3 and Range fills the space up
				// to FindMe with gaps of 30.
				if (PlatformDetector.IsTabletActive() || PlatformDetector.IsPhoneActive() && DeviceInfo.IsLandscape()) {
					if (WhichSelector != null && RangeSelector != null && FindMeButton != null) {
						Dimension bounds = WhichSelector.GetBounds();
						bounds.W = bounds.W * 4f / 3f;
						WhichSelector.SetBounds(in bounds);
						Dimension findBounds = FindMeButton.GetBounds();
						bounds.X += bounds.W + 30f;
						bounds.W = findBounds.X - bounds.X - 30f;
						RangeSelector.SetBounds(in bounds);
					}
				}
				// gap is the two spaces between the three selectors, minus 20, split three ways;
				// for spaces of 40 and 50 it is 70 / 3, about 23.3. Each selector grows by gap and
				// Devices also moves left by it before the window spaces them out.
				if (PlatformDetector.IsDesktopOrUnset()) {
					DevicesButton.SetLeftFromRight(SocialFriendsButton.GetRight());
					float gap = (RangeSelector.GetLeft() - WhichSelector.GetRight() + (DevicesButton.GetLeft() - RangeSelector.GetRight()) - 20f) / 3f;
					WhichSelector.SetWidth(WhichSelector.GetWidth() + gap);
					RangeSelector.SetWidth(RangeSelector.GetWidth() + gap);
					DevicesButton.SetWidth(DevicesButton.GetWidth() + gap);
					DevicesButton.SetLeft(DevicesButton.GetLeft() - gap);
					List<Control> selectors = new List<Control>();
					selectors.Add(WhichSelector);
					selectors.Add(RangeSelector);
					selectors.Add(DevicesButton);
					WhichSelector.GetWindow().SpaceButtons(selectors, true, false);
				}
			}
			if (InfoLabel != null) {
				InfoLabel.SetText("");
				InfoLabel.Hide();
			}
			if (!PlatformDetector.IsPhoneOrTablet()) {
				NewGameButton.Hide();
			}
			// On desktop at the main menu, the frame, title and Done are hidden; elsewhere the
			// title is formatted with the current game name.
			if (PlatformDetector.IsDesktopOrUnset() && _session.GetGameState() == GameSession2.GameState.MainMenu) {
				Background.Hide();
				TitleBackground.Hide();
				TitleLabel.Hide();
				DoneButton.Hide();
			} else {
				string title = LanguageManager.FormatToken("Scores_GamesScores", _gen.GetCurrentGameName());
				TitleLabel.SetText(title);
				if (TitleLabel.GetWindow() != null) {
					TitleLabel.GetWindow().SetTitle(title);
				}
				if (TitleLabel.GetWindow() != null) {
					TitleLabel.GetWindow().AlignButtons(true, true);
				}
				if (PlatformDetector.IsPhoneOrTablet() && _session.GetGameState() == GameSession2.GameState.MainMenu && Background != null) {
					Background.Hide();
				}
			}
			if (SpeedButton != null) {
				// Only speeds 0 and 1 are allowed, matching the two choices OnSpeedSelected can
				// store; any other value falls back to 0.
				if (_session.GetOptions(false).GameSpeed < 0 || _session.GetOptions(false).GameSpeed > 1) {
					_session.GetOptions(false).GameSpeed = 0;
				}
				SpeedButton.SetTextObject(LanguageManager.FetchSubText("General_GameSpeedList", (int)_session.GetOptions(false).GameSpeed));
			}
			if (PlatformDetector.IsPhoneOrTablet() && SpeedButton.GetWindow().GetExtraButton() != null) {
				SpeedButton.GetWindow().SetScaleLevel(2);
				SpeedButton.GetWindow().GetExtraButton().SetUniformScale(0.75f);
			}
			// Desktop gives six bottom buttons equal widths and spaces them; phones do the same
			// with five, including NewGame; tablets keep their layout.
			if (PlatformDetector.IsDesktopOrUnset()) {
				List<Control> buttons = new List<Control>();
				buttons.Add(SubmitButton);
				buttons.Add(UpdateButton);
				buttons.Add(FindMeButton);
				buttons.Add(SpeedButton);
				buttons.Add(SystemButton);
				buttons.Add(ResetButton);
				Control.EqualiseWidths(buttons);
				SpeedButton.GetWindow().SpaceButtons(buttons, true, false);
			} else if (PlatformDetector.IsPhoneActive()) {
				List<Control> buttons = new List<Control>();
				buttons.Add(SubmitButton);
				buttons.Add(UpdateButton);
				buttons.Add(SpeedButton);
				buttons.Add(SystemButton);
				buttons.Add(NewGameButton);
				Control.EqualiseWidths(buttons);
				SpeedButton.GetWindow().SpaceButtons(buttons, true, false);
			}
			// Order matters: ResetSelection clears the rows, OnRangeChanged with a null event
			// copies the selector into the range option, and ResetRefreshState starts the load;
			// each may rebuild the list when CanUploadScore is true.
			ResetSelection();
			OnRangeChanged(null, null, 0, 0);
			ResetRefreshState();
			_session.GetScreens(false).Start().InitializeMainMenu();
			// On phone or tablet, automatic updating is turned on only once; AskedForAutoUpdate
			// stops this from firing again.
			if (PlatformDetector.IsPhoneOrTablet() && !Screen.IsPopupOn() && !_session.GetOptions(false).Scores.UpdateAutomatically && !_session.GetOptions(false).Scores.AskedForAutoUpdate) {
				_session.GetOptions(false).Scores.AskedForAutoUpdate = true;
				_session.GetOptions(false).Scores.UpdateAutomatically = true;
			}
			if (ScoreCollectionRef != null) {
				// Routes key presses to HandleKey so that the S key can close the screen.
				ScoreCollectionRef.SetInputFilter(new WindowGroup.InputFilterHandler(HandleKey), true);
			}
		}

		/// <summary>
		/// Moves the score panels so that they line up with anchor's top plus offset, and pins the
		/// bottom buttons to anchor's bottom minus offset.
		/// </summary>
		internal void RepositionPanels(Control anchor, float offset) {
			// Gaps are measured before anything moves, so the list and info label can keep the
			// same spacing afterwards.
			float submitGap = SubmitButton.GetTop() - ScoresList.GetBottom();
			float infoGap = InfoLabel.GetBottom() - ScoresList.GetBottom();
			// shift is how far WhichSelector's top sits below anchor top plus offset; each control
			// linked from ScoresList up to, but not including, DoneButton is raised by that
			// amount.
			float shift = WhichSelector.GetTop() - (anchor.GetTop() + offset);
			for (Control control = ScoresList; control != null && !ReferenceEquals(control, DoneButton); control = control.GetNextItemLink()) {
				control.SetTop(control.GetTop() - shift);
			}
			float bottom = anchor.GetBottom() - offset;
			SubmitButton.MoveToBottom(bottom);
			UpdateButton.MoveToBottom(bottom);
			SpeedButton.MoveToBottom(bottom);
			SystemButton.MoveToBottom(bottom);
			ResetButton.MoveToBottom(bottom);
			if (PlatformDetector.IsDesktopOrUnset()) {
				FindMeButton.MoveToBottom(bottom);
			}
			// Resizes the list from the new Submit top minus the original gap, then keeps
			// InfoLabel the same distance from the list bottom.
			ScoresList.SetHeightValue2(SubmitButton.GetTop() - submitGap);
			InfoLabel.MoveToBottom(ScoresList.GetBottom() + infoGap);
		}

		/// <summary>
		/// Phone, tablet and four-range setups use the short label for every entry. Otherwise only
		/// the selected range gets the short label and the others get the very short one; with
		/// saved range 3, index 2 is short.
		/// </summary>
		public string GetRangeLabel(int index, Control control) {
			if (PlatformDetector.IsPhoneOrTablet() || _highScores.RangeCount == 4) {
				return LanguageManager.FetchSubText("Scores_RangeListShort", index + 1)?.GetKey();
			}
			if (index == (int)_session.GetOptions(false).Scores.Range - 1) {
				return LanguageManager.FetchSubText("Scores_RangeListShort", index + 1)?.GetKey();
			}
			return LanguageManager.FetchSubText("Scores_RangeListVeryShort", index + 1)?.GetKey();
		}

		/// <summary>
		/// Option 0 means all devices. Legacy devices add one more option and desktop adds two; the
		/// legacy check runs first.
		/// </summary>
		private int GetDeviceOptionCount() {
			if (PlatformDetector.IsLegacyDevice()) {
				return 2;
			}
			if (PlatformDetector.IsDesktopOrUnset()) {
				return 3;
			}
			return 1;
		}

		/// <summary>
		/// Maps a device option to the platform whose icon HandleEvent draws on it; on desktop,
		/// option 2 is the platform code of the running system.
		/// </summary>
		private PlatformDetector.PlatformCode GetDevicePlatform(int option) {
			if (option <= 0) {
				return PlatformDetector.PlatformCode.Unknown;
			}
			if (PlatformDetector.IsLegacyDevice()) {
				if (option == 1) {
					return PlatformDetector.PlatformCode.Vizio;
				}
			} else if (PlatformDetector.IsDesktopOrUnset()) {
				if (option == 1) {
					return PlatformDetector.PlatformCode.WebOS;
				}
				if (option == 2) {
					return PlatformDetector.GetPlatformCode(false, false, false, false);
				}
			}
			return PlatformDetector.PlatformCode.Unknown;
		}

		/// <summary>
		/// Filters only the world list, and only when a device option other than 0 is chosen; every
		/// other case passes.
		/// </summary>
		private bool MatchesDeviceFilter(PlatformDetector.PlatformCode platform) {
			if (_session.GetOptions(false).Scores.Which != UserOptionsManager.ScoresWhich.World) {
				return true;
			}
			if (_session.GetOptions(false).Scores.Devices == 0) {
				return true;
			}
			// Legacy: option 1 keeps Xbox codes and option 2 keeps exactly the running platform's
			// code.
			if (PlatformDetector.IsLegacyDevice()) {
				if (_session.GetOptions(false).Scores.Devices == 1) {
					if (PlatformDetector.IsXboxCode(platform)) {
						return true;
					}
				} else if (_session.GetOptions(false).Scores.Devices == 2 && platform == PlatformDetector.GetPlatformCode(false, false, false, false)) {
					return true;
				}
			} else if (PlatformDetector.IsDesktopOrUnset()) {
				if (_session.GetOptions(false).Scores.Devices == 1) {
					if (PlatformDetector.IsDesktopPlatformCode(platform)) {
						return true;
					}
					if (PlatformDetector.IsXboxCode(platform)) {
						return true;
					}
				} else if (_session.GetOptions(false).Scores.Devices == 2) {
					if (PlatformDetector.IsRunningInSandbox() && PlatformDetector.IsWindowsCode(platform)) {
						return true;
					}
					if (PlatformDetector.IsMac() && PlatformDetector.IsMacCode(platform)) {
						return true;
					}
					if (PlatformDetector.IsLinux() && platform == PlatformDetector.PlatformCode.Linux) {
						return true;
					}
				}
			}
			// Other platforms reject every entry here, but ApplyData clamps their device option to
			// 0, so this point is not reached there.
			return false;
		}

		/// <summary>
		/// Index 0 reuses entry 0 of the short range list as its label, and index 1 on Xbox is a
		/// literal; other entries get no text, and HandleEvent draws a platform icon over each
		/// option from 1 upward.
		/// </summary>
		private string GetDeviceLabel(int index, Control control) {
			if (index == 0) {
				return LanguageManager.FetchSubText("Scores_RangeListShort", 0)?.GetKey();
			}
			if (index == 1 && PlatformDetector.IsXbox()) {
				return "Xbox";
			}
			return null;
		}

		/// <summary>
		/// Gates the list rebuild in ResetRefreshState: true when the scores screen is open, or on
		/// desktop at the main menu when the menu type value is 3.
		/// </summary>
		public bool CanUploadScore() {
			if (_scoreKeeper == null) {
				return false;
			}
			if (Screen.IsOpen() && Screen.GetScreen() == App.Friends.MainMenuScreen2.ScoresScreen) {
				return true;
			}
			if (PlatformDetector.IsDesktopOrUnset() && Screen.IsOpen() && Screen.GetScreen() == App.Friends.MainMenuScreen2.MainScreen && _session.GetGameState() == GameSession2.GameState.MainMenu && _session.GetOptions(false).Menus.McType == 3) {
				return true;
			}
			return false;
		}

		/// <summary>
		/// Puts the screen into state 1 with a fresh timestamp, so Update keeps trying LoadScores
		/// for at least 0.75 seconds.
		/// </summary>
		public void ResetRefreshState() {
			_refreshState = 1;
			_refreshTime = DateTime.Now;
			if (_scoreKeeper != null) {
				_scoreKeeper.ClearScoreCache();
				// A score index recorded for a different game number is dropped, so it is not
				// highlighted in this game's list.
				if (_gen.variant != _scoreKeeper.ScoreGameNumber) {
					_scoreKeeper.ScoreIndex = -1;
				}
			}
			_firstRow = 0;
			if (CanUploadScore()) {
				RebuildList(-1);
			}
		}

		/// <summary>
		/// row is a display row and is turned into a list index through _rowMap; out-of-range rows
		/// or a missing list give null.
		/// </summary>
		public string GetCellText(int row, int column) {
			if (row < 0 || row >= _rowCount || _scores == null) {
				return null;
			}
			HighScores.ScoreEntry entry = _scores[_rowMap[row]];
			if (column == _colPos) {
				// Positions are numbered by display row, so a device-filtered list counts 1, 2, 3
				// with no gaps.
				return (row + 1).ToString() + ".";
			}
			if (column == _colDate) {
				// RestOfWorld format puts the day first. For example, 5 March 2024 in the local
				// list reads "05/03/24", and in other formats "03/05/24".
				bool dayFirst = _session.GetModuleOptions().DateFormat == SplashScreen2.DateFormat.RestOfWorld;
				string day = entry.Date.Day.ToString("D2");
				string month = entry.Date.Month.ToString("D2");
				string dayAndMonth = dayFirst ? day + "/" + month : month + "/" + day;
				// Lists other than the local one show only day and month when the range is above
				// 0; RebuildList narrows the date column to match.
				if ((int)_session.GetOptions(false).Scores.Which != 0 && (int)_session.GetOptions(false).Scores.Range > 0) {
					return dayAndMonth;
				}
				// Years from 2000 to 2999 get two digits (2024 gives 24); any other year is
				// written with four.
				if (entry.Date.Year >= 2000 && entry.Date.Year < 3000) {
					int shortYear = entry.Date.Year - 2000;
					return dayAndMonth + "/" + shortYear.ToString("D2");
				}
				return dayAndMonth + "/" + entry.Date.Year.ToString("D4");
			}
			if (column == _colName) {
				string name = entry.UserName;
				// Long names keep maxNameLength - 4 characters plus "..."; with a limit of 15, a
				// 20-character name becomes 11 characters and "...".
				if (_maxNameLength > 4 && name.Length > _maxNameLength) {
					name = name.Substring(0, _maxNameLength - 4) + "...";
				}
				return _session.GetDisplay().ReplaceMissingCharacters(name);
			}
			if (column == _colTime) {
				return _session.GetTimeTracker().FormatTime(FlagAccessors.RefValue2(entry), true).GetKey();
			}
			if (column == _colScore) {
				return FlagAccessors.RefValue1(entry).ToString();
			}
			// Country, device and unknown columns have no text because HandleEvent draws icons
			// into those cells.
			return "";
		}

		/// <summary>
		/// Logs the reason with the entry's index and rejects a null entry, a date that fails the
		/// check with 2000, or an empty user name.
		/// </summary>
		private bool IsValidEntry(int index, HighScores.ScoreEntry entry) {
			if (entry == null) {
				Log2.Error(index.ToString() + ": No _ore.");
				return false;
			}
			if (!entry.Date.IsValid(2000, true)) {
				CalendarDate date = entry.Date;
				Log2.Error(index.ToString() + ": Bad date [" + date.ToString() + "]");
				return false;
			}
			if (StringExtensions.IsNullOrEmpty(entry.UserName)) {
				Log2.Error(index.ToString() + ": No user name.");
				return false;
			}
			return true;
		}

		/// <summary>
		/// Rebuilds the table from the current options; selectRow is a display row to select and
		/// scroll to, or -1.
		/// </summary>
		public void RebuildList(int selectRow) {
			if (ScoresList == null) {
				return;
			}
			_scoreCount = 0;
			_scores = null;
			_rowCount = 0;
			// The period list is always filled, because the search for the user's own recent entry
			// below uses it even when the world list is shown.
			_scoreKeeper.FillPeriodScores(_session.GetOptions(false).Scores.Range, _session.GetOptions(false).Scores.Friends, _session.GetOptions(false).GameSpeed, true);
			// Choice 0 shows the local period list and World shows the keeper's list; any other
			// choice leaves _scores null and the table empty.
			if ((int)_session.GetOptions(false).Scores.Which == 0) {
				_scoreCount = _scoreKeeper.periodScores.Count;
				_scores = _scoreKeeper.periodScores;
			} else if (_session.GetOptions(false).Scores.Which == UserOptionsManager.ScoresWhich.World) {
				_scoreCount = _scoreKeeper.GetScoreCount();
				_scores = _scoreKeeper.GetScoreList();
			}
			if (_scores != null) {
				int badCount = 0;
				for (int index = 0; index < _scoreCount; index++) {
					if (!IsValidEntry(index, _scores[index])) {
						badCount++;
					}
				}
				// Any bad entry is logged and drops the whole list.
				if (badCount != 0) {
					Log2.Error(badCount.ToString() + " bad scores.");
					_scoreCount = 0;
					_scores = null;
				}
			}
			_myLocalRow = -1;
			if (SubmitButton != null) {
				if (_scoreKeeper.periodScores != null) {
					CalendarDate since = CalendarDate.UtcToday().AddDays(-2);
					for (int index = 0; index < _scoreKeeper.periodScores.Count; index++) {
						HighScores.ScoreEntry entry = _scoreKeeper.periodScores[index];
						// An entry counts as the user's only when id, display name and country all
						// match and its date is no earlier than two days before today in UTC;
						// Submit is enabled only then.
						if (entry.UserId == _session.GetUser(false).GetUserIdSmall() && StringExtensions.EqualsNullSafe(entry.UserName, _session.GetUser(false).GetDisplayName(true)) && StringExtensions.EqualsNullSafe(entry.ClientCode, _session.GetUser(false).CountryCode) && entry.Date >= since) {
							_myLocalRow = index;
							break;
						}
					}
				}
				SubmitButton.SetEnabled(_myLocalRow >= 0);
			}
			// World list with a device filter: matching indexes are packed into _rowMap. For
			// example, entries 0 to 4 with matches at 1 and 3 give a map of [1, 3] and a _rowCount
			// of 2.
			if (_session.GetOptions(false).Scores.Which == UserOptionsManager.ScoresWhich.World && _session.GetOptions(false).Scores.Devices > 0) {
				_rowCount = 0;
				for (int index = 0; index < _scoreCount; index++) {
					if (MatchesDeviceFilter(PlatformDetector.ToPlatformCode(_scores[index].Rating, true))) {
						_rowMap[_rowCount] = index;
						_rowCount++;
					}
				}
			} else {
				for (int index = 0; index < _scoreCount; index++) {
					_rowMap[index] = index;
				}
				_rowCount = _scoreCount;
			}
			_myWorldRow = -1;
			if (FindMeButton != null) {
				// The user's world row is searched among the filtered display rows, with no date
				// limit, whenever the choice is not the local list.
				if ((int)_session.GetOptions(false).Scores.Which != 0) {
					for (int row = 0; row < _rowCount; row++) {
						HighScores.ScoreEntry entry = _scores[_rowMap[row]];
						if (entry.UserId == _session.GetUser(false).GetUserIdSmall() && StringExtensions.EqualsNullSafe(entry.UserName, _session.GetUser(false).GetDisplayName(true)) && StringExtensions.EqualsNullSafe(entry.ClientCode, _session.GetUser(false).CountryCode)) {
							_myWorldRow = row;
							break;
						}
					}
				}
				FindMeButton.SetEnabled(_myWorldRow >= 0);
			}
			if (PlatformDetector.IsPhoneOrTablet()) {
				if (PlatformDetector.IsTabletActive()) {
					_visibleRows = DeviceInfo.IsPortrait() ? 20 : 15;
				} else {
					_visibleRows = DeviceInfo.IsPortrait() ? 15 : 10;
				}
			} else {
				_visibleRows = 15;
			}
			// ClampPageOffset runs after _rowCount is known, so _firstRow falls inside the new
			// rows.
			ClampPageOffset();
			// Column widths are percentages; -1 leaves a column at its default width, and the
			// seven slots cover the widest layout.
			int[] widths = new int[] { -1, -1, -1, -1, -1, -1, -1 };
			bool showDevices = true;
			if (_session.GetOptions(false).Scores.Which == UserOptionsManager.ScoresWhich.World && _session.GetOptions(false).Scores.Devices > 0) {
				if (PlatformDetector.IsLegacyDevice() || PlatformDetector.IsDesktopOrUnset() && _session.GetOptions(false).Scores.Devices == 2) {
					showDevices = false;
				}
			}
			// Local layout: position, name, country, date, time and score, with no device column.
			if ((int)_session.GetOptions(false).Scores.Which == 0) {
				_colPos = 0;
				_colName = 1;
				_colCountry = 2;
				_colDate = 3;
				_colDevice = -1;
				_colTime = 4;
				_colScore = 5;
				_colCount = 6;
				if (PlatformDetector.IsPhoneActive() && DeviceInfo.IsPortrait()) {
					widths[_colName] = 18;
					widths[_colDate] = 24;
					widths[_colTime] = 19;
					widths[_colScore] = 16;
				} else {
					widths[_colDate] = 20;
					widths[_colTime] = 16;
					widths[_colScore] = 13;
				}
			} else {
				// World layout on a portrait phone drops the date and keeps a device column.
				if (PlatformDetector.IsPhoneActive() && DeviceInfo.IsPortrait()) {
					_colPos = 0;
					_colName = 1;
					_colCountry = 2;
					_colDate = -1;
					_colTime = 3;
					_colDevice = 4;
					_colScore = 5;
					_colCount = 6;
					widths[_colDevice] = 10;
					widths[_colTime] = 16;
					widths[_colScore] = 13;
				} else if (showDevices) {
					_colPos = 0;
					_colName = 1;
					_colDate = 2;
					_colCountry = 3;
					_colTime = 4;
					_colDevice = 5;
					_colScore = 6;
					_colCount = 7;
					widths[_colDate] = 20;
					widths[_colTime] = 16;
					widths[_colDevice] = 10;
					widths[_colScore] = 13;
				} else {
					_colPos = 0;
					_colName = 1;
					_colDate = 2;
					_colCountry = 3;
					_colTime = 4;
					_colScore = 5;
					_colCount = 6;
					widths[_colDate] = 20;
					widths[_colTime] = 16;
					widths[_colScore] = 13;
					_colDevice = -1;
				}
				// Without the year, the world date column narrows from 20 to 15.
				if (_colDate >= 0 && (int)_session.GetOptions(false).Scores.Range > 0) {
					widths[_colDate] = 15;
				}
			}
			if (PlatformDetector.IsPhoneOrTablet()) {
				if (PlatformDetector.IsTabletActive()) {
					_maxNameLength = DeviceInfo.IsPortrait() ? 17 : 22;
				} else {
					_maxNameLength = DeviceInfo.IsPortrait() ? 15 : 18;
				}
			} else {
				_maxNameLength = 22;
			}
			ScoresList.SetHeadingVisible(true);
			ScoresList.SetColumnCount(_colCount);
			ScoresList.SetSizeMode(TableView.SizeMode.None, _visibleRows);
			if (_colPos >= 0 && _colPos < _colCount) {
				ScoresList.SetCellText(_colPos, LanguageManager.FetchText("Scores_PosTitle"));
			}
			if (_colDate >= 0 && _colDate < _colCount) {
				ScoresList.SetCellText(_colDate, LanguageManager.FetchText("Scores_DateTitle"));
			}
			if (_colName >= 0 && _colName < _colCount) {
				ScoresList.SetCellText(_colName, LanguageManager.FetchText("Scores_NameTitle"));
			}
			if (_colCountry >= 0 && _colCountry < _colCount) {
				if (PlatformDetector.IsPhoneActive()) {
					ScoresList.SetCellText(_colCountry, LanguageManager.FetchText("Scores_CountryTitleShort"));
				} else {
					ScoresList.SetCellText(_colCountry, LanguageManager.FetchText("Scores_CountryTitle"));
				}
			}
			if (_colDevice >= 0 && _colDevice < _colCount) {
				if (PlatformDetector.IsPhoneActive()) {
					ScoresList.SetCellText(_colDevice, LanguageManager.FetchText("Scores_DeviceTitleShort"));
				} else {
					ScoresList.SetCellText(_colDevice, LanguageManager.FetchText("Scores_DeviceTitle"));
				}
			}
			if (_colTime >= 0 && _colTime < _colCount) {
				ScoresList.SetCellText(_colTime, LanguageManager.FetchText("Scores_TimeTitle"));
			}
			if (_colScore >= 0 && _colScore < _colCount) {
				ScoresList.SetCellText(_colScore, LanguageManager.FetchText("Scores_ScoreTitle"));
			}
			if (_colPos >= 0 && _colPos < _colCount) {
				ScoresList.SetCellText(_colPos, LanguageManager.FetchText("Scores_PosTitle"));
			}
			// Rows are recreated from scratch and each cell takes its text from GetCellText, which
			// relies on the column slots set above.
			ScoresList.RemoveAllRows();
			for (int row = 0; row < _rowCount; row++) {
				ScoresList.AddRow();
				for (int column = 0; column < _colCount; column++) {
					ScoresList.SetCellText(row, column, GetCellText(row, column));
				}
				// Entries whose first flag equals 1 are shaded darker grey.
				if (_scores != null && FlagAccessors.RefFlag1(_scores[_rowMap[row]]) == 1) {
					ScoresList.SetRowColour(row, Colour.DimGray.Darken(0.1f));
				}
			}
			// The position column is fixed at 10, the name takes 28 unless a layout already set
			// it, and the country takes 15 on a portrait tablet and 12 otherwise.
			widths[_colPos] = 10;
			if (widths[_colName] < 0) {
				widths[_colName] = 28;
			}
			if (PlatformDetector.IsTabletActive() && DeviceInfo.IsPortrait()) {
				widths[_colCountry] = 15;
			} else {
				widths[_colCountry] = 12;
			}
			for (int column = 0; column < 7; column++) {
				if (widths[column] >= 0) {
					ScoresList.SetColumnPercentage(column, widths[column], true);
				}
			}
			ScoresList.SetColumnAlignment(_colPos, TextRenderer.HorizontalAlignment.Right);
			ScoresList.SetColumnAlignment(_colName, TextRenderer.HorizontalAlignment.Left);
			ScoresList.SetColumnAlignment(_colTime, TextRenderer.HorizontalAlignment.Center);
			ScoresList.SetColumnAlignment(_colScore, TextRenderer.HorizontalAlignment.Right);
			Vector2 textScale;
			float margin = 0f;
			// A landscape phone also gets a 40 margin, which is passed to SetStyleFlags.
			if (PlatformDetector.IsPhoneOrTablet()) {
				if (PlatformDetector.IsTabletActive()) {
					textScale = new Vector2(1f, 0.9f);
				} else if (DeviceInfo.IsPortrait()) {
					textScale = new Vector2(0.9f, 0.9f);
				} else {
					textScale = new Vector2(1f, 0.9f);
					margin = 40f;
				}
			} else {
				textScale = new Vector2(0.9f, 0.9f);
			}
			ScoresList.SetHeadingStyle(textScale.X, 1.1f * textScale.Y, 1f, 1f, 1f, 1f);
			ScoresList.SetHeadingStyle((sbyte)0, textScale.X, 1f * textScale.Y, 1f, 0.812f, 0.361f, 1f);
			ScoresList.SetHeadingStyle((sbyte)1, textScale.X, 1f * textScale.Y, 0.357f, 0.992f, 1f, 1f);
			if (PlatformDetector.IsPhoneOrTablet()) {
				ScoresList.SetStyleFlags(true, false, false, false, (sbyte)0, false, margin);
			} else {
				ScoresList.SetStyleFlags(true, false, true, false, (sbyte)0, false, margin);
			}
			if (DebugDeleteButton != null) {
				DebugDeleteButton.Hide();
			}
			if (DebugStartButton != null) {
				DebugStartButton.Hide();
			}
			// Scrolls to _firstRow before any selection, so the choice below can scroll further
			// away from it.
			ScoresList.ScrollToRow(_firstRow);
			ScoresList.ClearSelection();
			// Selection priority: an explicit selectRow is selected and scrolled to. Otherwise the
			// local list selects each row whose fourth flag is set, and the world list selects the
			// user's row only if it lies in the page from _firstRow to _firstRow + _visibleRows -
			// 1.
			if (_rowCount > 0) {
				if (selectRow >= 0) {
					ScoresList.SelectRow(selectRow, 1, false, 0);
					ScoresList.ScrollToSelected();
					return;
				}
				if ((int)_session.GetOptions(false).Scores.Which == 0) {
					for (int row = 0; row < _rowCount; row++) {
						if (FlagAccessors.RefFlag4(_scores[_rowMap[row]]) != 0) {
							ScoresList.SelectRow(row, 1, false, 0);
						}
					}
					return;
				}
				if (_myWorldRow >= 0 && _myWorldRow >= _firstRow && _myWorldRow < _firstRow + _visibleRows) {
					ScoresList.SelectRow(_myWorldRow, 1, false, 0);
				}
			}
		}

		/// <summary>
		/// Null or empty text leaves the label unchanged; errors get a brick red background and
		/// other messages a white one.
		/// </summary>
		public void SetStatus(string text, bool isError) {
			if (InfoLabel == null || text == null || StringExtensions.IsNullOrEmpty(text)) {
				return;
			}
			InfoLabel.SetText(text);
			ColourRGB? colour;
			if (isError) {
				colour = Colour.BrickRed;
			} else {
				colour = Colour.White;
			}
			InfoLabel.SetBackground(in colour);
			InfoLabel.Show();
		}

		public override void Update() {
			if (UpdateButton == null) {
				return;
			}
			// Everything below runs only when the deadline advances, in steps of 0.1.
			if (!DesktopHelper.AdvanceDeadline(DeviceInfo, ref _nextUpdateTime, 0.1f)) {
				return;
			}
			// While nothing is selected in the local list, the keeper's newest score is selected
			// on each tick. The first tick records the time, and after more than one second the
			// index is cleared, which ends the highlight.
			if (_selectedRow < 0 && _scoreKeeper.ScoreIndex >= 0 && (int)_session.GetOptions(false).Scores.Which == 0) {
				RebuildList(_scoreKeeper.ScoreIndex);
				if (!_highlightTime.HasValue) {
					_highlightTime = DateTime.Now;
				} else if (DateTime.Now > _highlightTime.Value.AddSeconds(1d)) {
					_scoreKeeper.ScoreIndex = -1;
					_highlightTime = null;
				}
			}
			// The failed text is replaced only if the button still shows it; the dim colour is
			// restored either way.
			if (_failedTime.HasValue && DateTime.Now > _failedTime.Value.AddSeconds(3d)) {
				if (UpdateButton != null) {
					if (StringExtensions.EqualsNullSafe(UpdateButton.GetText(), LanguageManager.FetchTextOrDefault("Scores_Failed", "Failed", false)?.GetKey())) {
						UpdateButton.SetText(LanguageManager.FetchTextOrDefault("Scores_Update", "Update", false)?.GetKey());
					}
					UpdateButton.SetTextColour(1f, 1f, 1f, 0.69803923f);
				}
				_failedTime = null;
			}
			if (_session.GetOptions(false).Scores.Which == UserOptionsManager.ScoresWhich.World) {
				// While the keeper reports the table as ready, the button shows Updating and
				// server results are polled. A nonzero result rebuilds the list, and a negative
				// result other than -2 shows a red failure for 3 seconds.
				if (_scoreKeeper.IsScoreTableReady()) {
					if (UpdateButton.IsEnabled()) {
						ShowUpdating();
					}
					sbyte result = _scoreKeeper.ReadScoresFromServer();
					if (result != 0) {
						RebuildList(-1);
						ScrollToSelected();
					}
					if (result < 0 && result != -2) {
						UpdateButton.SetText(LanguageManager.FetchTextOrDefault("Scores_Failed", "Failed", false)?.GetKey());
						UpdateButton.SetTextColour(1f, 0f, 0f, 1f);
						_failedTime = DateTime.Now;
					}
				} else {
					// No load is tried while the info label is shown. Otherwise loads run while a
					// refresh is pending or automatic updating is on, and a LoadScores result of 2
					// rebuilds the list and ends the refresh.
					bool canRefresh = true;
					if (InfoLabel != null && InfoLabel.IsShown()) {
						canRefresh = false;
					}
					if (canRefresh && (_refreshState != 0 || _session.GetOptions(false).Scores.UpdateAutomatically)) {
						if (!Screen.IsPopupOn() && _scoreKeeper.LoadScores() == 2) {
							RebuildList(-1);
							ScrollToSelected();
							_refreshState = 0;
						}
						// A pending refresh ends 0.75 seconds after it began; an open popup
						// restarts that wait.
						if (_refreshState != 0 && _refreshTime.HasValue && DateTime.Now > _refreshTime.Value.AddSeconds(0.75)) {
							if (Screen.IsPopupOn()) {
								_refreshTime = DateTime.Now;
							} else {
								_refreshState = 0;
							}
						}
					}
					if (!_failedTime.HasValue && !_scoreKeeper.IsScoreTableReady() && !UpdateButton.IsEnabled()) {
						UpdateButton.Enable();
						UpdateButton.SetText(LanguageManager.FetchTextOrDefault("Scores_Update", "Update", false)?.GetKey());
					}
				}
			}
			// State 2 is set after a submit; once its time has passed, the local list is rebuilt
			// keeping the user's selection, and the screen goes back to idle.
			if (_refreshState == 2 && _refreshTime.HasValue && DateTime.Now > _refreshTime.Value) {
				if ((int)_session.GetOptions(false).Scores.Which == 0) {
					RebuildList(_selectedRow);
				}
				_refreshState = 0;
				_refreshTime = null;
			}
		}

		/// <summary>
		/// Returns true when the control was handled here. Because the last-child check comes
		/// second, any control that is its parent's last child opens the reset menu, whichever
		/// button it is.
		/// </summary>
		public override bool Dispatch(Control control, Control.ControlEvent controlEvent) {
			if (ReferenceEquals(control, ResetButton)) {
				ShowResetMenu();
			} else if (control != null && control.IsParentsLastChild()) {
				ShowResetMenu();
			} else if (ReferenceEquals(control, SubmitButton)) {
				// Submit saves and closes the session, then ReloadScores submits the best score
				// and schedules a rebuild.
				ExitScores();
			} else if (ReferenceEquals(control, UpdateButton)) {
				UploadIfWorld(true);
			} else if (ReferenceEquals(control, SystemButton)) {
				ShowScoringSystem();
			} else if (ReferenceEquals(control, RangeSelector)) {
				OnRangeChanged(Screen, controlEvent, 0, 0);
			} else if (ReferenceEquals(control, DevicesButton)) {
				OnDevicesChanged(controlEvent);
			} else if (ReferenceEquals(control, WhichSelector)) {
				ResetSelection();
			} else if (ReferenceEquals(control, FindMeButton)) {
				ScrollToSelected();
			} else if (ReferenceEquals(control, SpeedButton)) {
				ShowSpeedOptions();
			} else if (ReferenceEquals(control, NewGameButton)) {
				_session.GetScreens(false).Start().StartGame(true);
			} else if (ReferenceEquals(control, DoneButton)) {
				CloseScores();
			} else if (control != null && control.IsBackButton()) {
				CloseScores();
			} else {
				return false;
			}
			return true;
		}

		/// <summary>
		/// Draws the flag and platform icons over the table, only for the foreground view and only
		/// when the flag source module exists.
		/// </summary>
		public override void HandleEvent(ScreenView view) {
			if (view != ScreenView.Foreground) {
				return;
			}
			if (ScoresList == null) {
				return;
			}
			if (_session.GetModules().LoadingScreen == null) {
				return;
			}
			if (PlatformDetector.IsDesktopOrUnset()) {
				DeviceInfo.SceneRenderer.PrepareFrame(true);
			}
			DeviceInfo.SceneRenderer.BeginSpriteBatch();
			// Each device option from 1 upward gets its platform icon, 1.2 times the button height
			// wide and centred in its part; the sprite batch is ended for these draws and
			// restarted if it had been open.
			if ((DevicesButton?.IsShown() ?? false) && !PlatformDetector.IsLegacyDevice()) {
				float iconWidth = DevicesButton.GetHeight() * DeviceInfo.ViewportManager.pointScaleX * 1.2f;
				bool wasBatching = DeviceInfo.SceneRenderer.TryEndSpriteBatch();
				for (int option = 1; option < GetDeviceOptionCount(); option++) {
					float itemX, itemWidth;
					DevicesButton.GetPartBounds(option, out itemX, out itemWidth);
					Dimension iconBounds = DimensionExtensions.Inset(new Dimension(itemX + itemWidth / 2f - iconWidth / 2f, DevicesButton.GetTop(), iconWidth, DevicesButton.GetHeight()), 3f, 4f, 3f, 3f);
					NinePatchRenderer.DrawPlatformIcon(GetDevicePlatform(option), in iconBounds, 0.8f);
				}
				if (wasBatching) {
					DeviceInfo.SceneRenderer.BeginSpriteBatch();
				}
			}
			ScoresList.UpdateScrollBounds(false);
			bool batching = DeviceInfo.SceneRenderer.TryEndSpriteBatch();
			// The loop runs to one past the last visible row, so a partly shown row still gets
			// icons; rows at or past _rowCount are skipped.
			for (int row = ScoresList.GetFirstVisibleRow(); row <= ScoresList.GetLastVisibleRow() + 1; row++) {
				if (_scores == null || row >= _rowCount) {
					continue;
				}
				HighScores.ScoreEntry entry = _scores[_rowMap[row]];
				Dimension cell;
				if (_colCountry >= 0 && ScoresList.GetCellBounds2(row, _colCountry, out cell)) {
					float centre = cell.X + cell.W / 2f;
					int flag = _session.GetModules().LoadingScreen.GetIndexByCode(entry.ClientCode, true);
					if (flag >= 0) {
						float halfWidth;
						// Flag half-width is 20 on phone or tablet (15 in landscape) and 8 on
						// desktop, scaled by pointScaleX; at scale 2 on desktop the flag is 32
						// wide, centred in the cell.
						if (PlatformDetector.IsPhoneOrTablet()) {
							halfWidth = 20f;
							centre += 1.5f;
							if (DeviceInfo.IsLandscape()) {
								halfWidth = 15f;
							}
						} else {
							halfWidth = 8f;
						}
						halfWidth *= DeviceInfo.ViewportManager.pointScaleX;
						cell.X = centre - halfWidth;
						cell.W = halfWidth + halfWidth;
						_session.GetModules().LoadingScreen.DrawFlag(flag, in cell);
					}
				}
				if (_colDevice >= 0 && ScoresList.GetCellBounds2(row, _colDevice, out cell)) {
					float centre = cell.X + cell.W / 2f;
					// A rating of '?' gets no device icon; the icon cell loses one unit at the top
					// and one at the bottom.
					if (entry.Rating != '?') {
						float halfWidth;
						if (PlatformDetector.IsPhoneOrTablet()) {
							halfWidth = 18f;
							centre += 1.5f;
							if (DeviceInfo.IsLandscape()) {
								halfWidth = 12f;
							}
						} else {
							halfWidth = 7f;
						}
						halfWidth *= DeviceInfo.ViewportManager.pointScaleX;
						cell.X = centre - halfWidth;
						cell.W = halfWidth + halfWidth;
						cell.Y++;
						cell.H -= 2f;
						NinePatchRenderer.DrawPlatformIcon(entry.Rating, in cell, 1f);
					}
				}
			}
			ScoresList.Repaint();
			if (batching) {
				DeviceInfo.SceneRenderer.BeginSpriteBatch();
			}
			DeviceInfo.SceneRenderer.EndSpriteBatch();
			if (PlatformDetector.IsDesktopOrUnset()) {
				DeviceInfo.SceneRenderer.FinishFrame();
			}
		}

		/// <summary>
		/// Shows the keeper's score breakdown under a title with the game name, at a smaller
		/// message scale on phones.
		/// </summary>
		public void ShowScoringSystem() {
			string title = LanguageManager.FormatToken("Scores_GameScoringSystem", _gen.GetCurrentGameName());
			if (PlatformDetector.IsPhoneActive()) {
				Screen.SetMessageScale(0.7f);
			}
			Screen.ShowMessage(title, _scoreKeeper.BuildScoreBreakdown());
		}

		/// <summary>
		/// The two captions give a this-game or all-games choice; OnResetConfirmed treats Confirmed
		/// as this game and No as all games.
		/// </summary>
		public void ShowResetMenu() {
			Screen.SetButtonWidths(90f, 140f, 180f);
			Screen.SetButtonCaptions(LanguageManager.FetchText("Stats_ThisGame")?.GetKey(), LanguageManager.FetchText("Stats_AllGames")?.GetKey(), null);
			Screen.ShowChoice(LanguageManager.FetchText("Scores_ResetScores")?.GetKey(), LanguageManager.FetchText("Scores_ResetScoresQuestion")?.GetKey(), new MessageWindowManager.PopupCallback(OnResetConfirmed));
			Screen.ResetScale();
		}

		public void OnResetConfirmed(MessageWindowManager.PopupResult result) {
			if (result == MessageWindowManager.PopupResult.Confirmed) {
				_scoreKeeper.ResetUserScores();
				// ApplyData runs again so that the whole screen reflects the cleared scores.
				ApplyData(null);
				return;
			}
			// Choosing all games asks for a second confirmation before ResetAllGames runs.
			if (result == MessageWindowManager.PopupResult.No) {
				Screen.ShowQuestion(LanguageManager.FetchText("Scores_ResetAllScores")?.GetKey(), LanguageManager.FetchText("Scores_ResetAllScoresQuestion")?.GetKey(), new MessageWindowManager.PopupCallback(OnResetAllConfirmed));
			}
		}

		public void OnResetAllConfirmed(MessageWindowManager.PopupResult result) {
			if (result != MessageWindowManager.PopupResult.Confirmed) {
				return;
			}
			_scoreKeeper.ResetAllGames();
			ApplyData(null);
		}

		public void ExitScores() {
			_session.SaveAndClose(false, false);
			ReloadScores();
		}

		/// <summary>
		/// Takes the scoreboard from the session again before submitting, then sets state 2 so
		/// Update rebuilds the local list.
		/// </summary>
		public void ReloadScores() {
			_scoreKeeper = _session.GetScoreboard();
			_scoreKeeper.SubmitBestScore();
			_refreshState = 2;
			_refreshTime = DateTime.Now;
		}

		public void OnReloadConfirmed(MessageWindowManager.PopupResult result) {
			if (result != MessageWindowManager.PopupResult.Confirmed) {
				return;
			}
			_scoreKeeper.SubmitBestScore();
			_refreshState = 2;
			_refreshTime = DateTime.Now;
		}

		public void GetController(bool apply) {
			if (!apply) {
				return;
			}
			_scoreKeeper.SetupAllRanges();
		}

		/// <summary>
		/// Clears the rows and row markers. Update is enabled only for non-local lists, while Reset
		/// and the window's extra button are available only for the local list.
		/// </summary>
		public void ResetSelection() {
			if (WhichSelector == null) {
				return;
			}
			_selectedRow = -1;
			_myWorldRow = -1;
			_myLocalRow = -1;
			if (ScoresList != null) {
				ScoresList.RemoveAllRows();
			}
			_scoreCount = 0;
			_scores = null;
			_rowCount = 0;
			UpdateButton.SetEnabled(WhichSelector.GetSelection() != 0);
			ResetButton.SetEnabled(WhichSelector.GetSelection() == 0);
			if (MainWindow != null && MainWindow.GetExtraButton() != null) {
				MainWindow.GetExtraButton().SetVisible(WhichSelector.GetSelection() == 0);
			}
			// ResetRefreshState may rebuild the list and find the user's world row, which
			// ScrollToSelected then uses.
			ResetRefreshState();
			if ((int)_session.GetOptions(false).Scores.Which != 0) {
				ScrollToSelected();
			}
		}

		/// <summary>
		/// Events already handled are logged and ignored; selector entry i becomes range i + 1.
		/// </summary>
		public void OnRangeChanged(MessageWindowManager manager, Control.ControlEvent controlEvent, int arg1, int arg2) {
			if (controlEvent != null && controlEvent.IsHandled) {
				Log2.Info("CH: " + controlEvent.StartIndex.ToString());
				return;
			}
			if (RangeSelector == null) {
				return;
			}
			_session.GetOptions(false).Scores.Range = (HighScores.Range)(RangeSelector.GetSelection() + 1);
			_selectedRow = -1;
			_myWorldRow = -1;
			_myLocalRow = -1;
			if (ScoresList != null) {
				ScoresList.RemoveAllRows();
			}
			_scoreCount = 0;
			_scores = null;
			_rowCount = 0;
			ResetRefreshState();
			if ((int)_session.GetOptions(false).Scores.Which != 0) {
				ScrollToSelected();
			}
		}

		/// <summary>
		/// A device change rebuilds the list directly without starting a new refresh, because
		/// filtering uses the entries already loaded.
		/// </summary>
		private void OnDevicesChanged(Control.ControlEvent controlEvent) {
			if (controlEvent != null && controlEvent.IsHandled) {
				Log2.Info("CH: " + controlEvent.StartIndex.ToString());
				return;
			}
			if (DevicesButton == null) {
				return;
			}
			_session.GetOptions(false).Scores.Devices = (sbyte)DevicesButton.GetSelection();
			RebuildList(-1);
		}

		/// <summary>
		/// Only the world list is saved to the server side; showUpdating also dims and disables the
		/// Update button.
		/// </summary>
		public void UploadIfWorld(bool showUpdating) {
			if (_session.GetOptions(false).Scores.Which == UserOptionsManager.ScoresWhich.World) {
				if (showUpdating) {
					ShowUpdating();
				}
				_scoreKeeper.SaveScoreTable();
			}
		}

		/// <summary>
		/// Update re-enables the button once the keeper no longer reports the table as ready.
		/// </summary>
		private void ShowUpdating() {
			if (UpdateButton == null) {
				Log2.ReportInternalError(null);
				return;
			}
			UpdateButton.Disable();
			UpdateButton.SetText(LanguageManager.FetchTextOrDefault("Scores_Updating", "Updating...", false)?.GetKey());
			UpdateButton.SetTextColour(1f, 1f, 1f, 0.69803923f);
		}

		/// <summary>
		/// Centres the user's world row when it lies outside the current page. For example, with
		/// 100 rows, 15 visible, top 0 and user row 60, the top becomes 60 - 7 = 53; for user row
		/// 98 it would be 91, which is capped at 100 - 15 + 1 = 86.
		/// </summary>
		public void ScrollToSelected() {
			if (_myWorldRow < 0 || _myWorldRow >= _rowCount || _scores == null) {
				return;
			}
			_selectedRow = _myWorldRow;
			if (ScoresList != null) {
				_firstRow = ScoresList.GetFirstVisibleRow();
			}
			if (_firstRow + _visibleRows - 1 < _selectedRow) {
				_firstRow = _selectedRow - _visibleRows / 2;
				if (_firstRow > _rowCount - _visibleRows + 1) {
					_firstRow = _rowCount - _visibleRows + 1;
				}
			}
			// For a user row above the page, such as top 50 and row 10, the top becomes 10 - 7 =
			// 3, and it is kept at 0 or more.
			if (_firstRow > _selectedRow) {
				_firstRow = _selectedRow - _visibleRows / 2;
				if (_firstRow > _rowCount - _visibleRows + 1) {
					_firstRow = _rowCount - _visibleRows + 1;
				}
				if (_firstRow < 0) {
					_firstRow = 0;
				}
			}
			RebuildList(-1);
		}

		/// <summary>
		/// During play, or at the main menu when the game saves, the speed prompt leads to an
		/// end-game question; otherwise, at the menu, it goes straight to the speed reset. Other
		/// states only show the message. SaveGame is called only at the main menu because the check
		/// stops early during play.
		/// </summary>
		public void ShowSpeedOptions() {
			if (_session.GetGameState() == GameSession2.GameState.MainMenu || _session.GetGameState() == GameSession2.GameState.Playing) {
				Screen.SetButtonCaptions(LanguageManager.FetchText("Scores_Change")?.GetKey(), null);
				if (_session.GetGameState() == GameSession2.GameState.Playing || _session.GetGameRules().SaveGame(true, true)) {
					Screen.ShowQuestion(null, LanguageManager.FetchText("Scores_SpeedMsg")?.GetKey(), new MessageWindowManager.PopupCallback(OnSpeedConfirmed));
					return;
				}
				Screen.ShowQuestion(null, LanguageManager.FetchText("Scores_SpeedMsg")?.GetKey(), new MessageWindowManager.PopupCallback(OnSpeedPrompt));
				return;
			}
			Screen.ShowMessage(LanguageManager.FetchText("Scores_SpeedMsg"));
		}

		public void OnSpeedConfirmed(MessageWindowManager.PopupResult result) {
			if (result != MessageWindowManager.PopupResult.Confirmed) {
				return;
			}
			Screen.ShowQuestion(null, LanguageManager.FetchText("General_EndGameMsg")?.GetKey(), new MessageWindowManager.PopupCallback(OnSpeedPrompt));
		}

		/// <summary>
		/// Resets the game, records the change for CloseScores, and asks for a speed with one
		/// caption per entry of the speed list.
		/// </summary>
		public void OnSpeedPrompt(MessageWindowManager.PopupResult result) {
			if (result != MessageWindowManager.PopupResult.Confirmed) {
				return;
			}
			_session.GetScreens(false).Start().ResetGame(-1);
			_speedChanged = true;
			Screen.SetButtonCaptions(LanguageManager.FetchSubText("General_GameSpeedList", 0)?.GetKey(), LanguageManager.FetchSubText("General_GameSpeedList", 1)?.GetKey());
			Screen.ShowQuestion(null, LanguageManager.FetchText("Scores_SelectSpeed")?.GetKey(), new MessageWindowManager.PopupCallback(OnSpeedSelected));
		}

		/// <summary>
		/// Confirmed selects speed 0 and every other result selects 1; ApplyData then updates the
		/// speed button and the list.
		/// </summary>
		public void OnSpeedSelected(MessageWindowManager.PopupResult result) {
			if (result == MessageWindowManager.PopupResult.Confirmed) {
				_session.GetOptions(false).GameSpeed = 0;
			} else {
				_session.GetOptions(false).GameSpeed = 1;
			}
			ApplyData(null);
		}

		/// <summary>
		/// Keeps _firstRow between 0 and _rowCount - 1; with no rows it first becomes -1 and then
		/// 0.
		/// </summary>
		public void ClampPageOffset() {
			if (_firstRow > _rowCount - 1) {
				_firstRow = _rowCount - 1;
			}
			if (_firstRow < 0) {
				_firstRow = 0;
			}
		}

		/// <summary>
		/// The session's scoreboard is checked, but the cached keeper is the one closed.
		/// </summary>
		public void SaveMenuState() {
			if (_session.GetScoreboard() != null) {
				_scoreKeeper.CloseScoreTable();
			}
		}

		/// <summary>
		/// On phone or tablet at the main menu the window just goes back. Otherwise help is closed,
		/// and a speed change made during play starts a new game once.
		/// </summary>
		public void CloseScores() {
			SaveMenuState();
			if (PlatformDetector.IsPhoneOrTablet() && _session.GetWindows(false).GetScreen() == App.Friends.MainMenuScreen2.ScoresScreen && _session.GetGameState() == GameSession2.GameState.MainMenu) {
				_session.GetWindows(false).GoBack();
				return;
			}
			_session.GetScreens(false).ResetFlow().CloseHelp();
			if (_speedChanged && _session.GetGameState() == GameSession2.GameState.Playing) {
				_speedChanged = false;
				_session.GetDialogs().StartNewGame(null);
			}
		}

		/// <summary>
		/// Only stores the new choice; Dispatch calls ResetSelection for the same control to
		/// rebuild.
		/// </summary>
		private void OnWhichChanged(Control control) {
			_session.GetOptions(false).Scores.Which = (UserOptionsManager.ScoresWhich)control.GetSelection();
		}

		/// <summary>
		/// Consumes S only while the scores screen is shown, closing it.
		/// </summary>
		private bool HandleKey(VirtualKey key) {
			if (key == VirtualKey.KeyS && Screen.IsScreenShown(App.Friends.MainMenuScreen2.ScoresScreen, false)) {
				CloseScores();
				return true;
			}
			return false;
		}
	}
}
