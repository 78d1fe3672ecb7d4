/*
 * Drives the status bar on phones and tablets. ApplyData finds the window and container group
 * holding GameTimeLabel, disables that group and switches to StatusWindow. In portrait it resizes
 * the bar and its labels, then fills their texts, applies visibility and lays out the battery
 * indicator. ApplyVisibility tints the labels from the current brightness, or removes the whole
 * Statbar collection when time, clock and score are all hidden. StatBarSettings and ActiveStatBar
 * are set by ApplyData and Refresh and cleared by ResetStatBar.
 */
using App;
using Hud;
using App.Friends;
using Core;
using DeckGenerator;
using Engine;

namespace Screens
{
	public class StatBarController : StatusBarScreen
	{
		private GameSession2 _game;

		public WindowGroup StatBarSettings;

		public Window ActiveStatBar;

		public StatBarController(GameSession2 game, ScreenHost host)
			: base(host)
		{
			_game = game;
			StatBarSettings = null;
			ActiveStatBar = null;
		}

		public override void Update()
		{
		}

		public override bool Dispatch(Control widget, Control.ControlEvent context)
		{
			return false;
		}

		public override void HandleEvent(ScreenView direction)
		{
		}

		public override void ApplyData(object context = null)
		{
			// Only phone or tablet layouts are handled; elsewhere it logs and returns.
			if (!PlatformDetector.IsPhoneOrTablet())
			{
				Log2.Error("Should not be called.");
				return;
			}
			// Each Require acts as a guard: a false result stops the setup at that step.
			if (!Log2.Require(GameTimeLabel != null, "Internal Error 1"))
			{
				return;
			}
			ActiveStatBar = GameTimeLabel.GetWindow();
			if (!Log2.Require(ActiveStatBar != null, "Internal Error 2"))
			{
				return;
			}
			// ActiveStatBar first holds the label's window only to reach its container; it is
			// replaced by StatusWindow below.
			ActiveStatBar.ClosePopupMenu();
			StatBarSettings = ActiveStatBar.Container;
			if (!Log2.Require(StatBarSettings != null, "Internal Error 4"))
			{
				return;
			}
			StatBarSettings.SelectFirstWindow();
			StatBarSettings.Disable();
			ActiveStatBar = StatusWindow;
			ActiveStatBar.SetLayoutReady(false);
			if (DisplayManager.IsPortraitNow())
			{
				float num;
				float num2;
				float num3;
				float num4;
				float num5;
				float num6;
				float num7;
				float num8;
				if (PlatformDetector.IsPhoneActive())
				{
					num = 23f;
					num2 = 480f;
					num3 = 1f;
					num4 = 19f;
					num5 = 2f;
					num6 = 18f;
					num7 = 0.9f;
					num8 = 0.95f;
				}
				else
				{
					num = 13f;
					num2 = 481f;
					num3 = 0f;
					num4 = 10f;
					num5 = 1f;
					num6 = 8f;
					num7 = 0.9f;
					num8 = 0.95f;
				}
				// Example: phone with pointScaleY 1.5 gives a bar height of 23 scaled to 34.5. The
				// extra 11.5 is added to the label height (19 to 30.5) and battery height (18 to
				// 29.5), the y scale becomes 1.425, and the bar is placed at y 480-34.5=445.5.
				float ty = DisplayManager.ViewportManager.pointScaleY;
				float num9 = num;
				num *= ty;
				num4 += num - num9;
				num6 += num - num9;
				num8 *= ty;
				Dimension dimension = ActiveStatBar.GetBounds();
				ActiveStatBar.SetBounds(dimension.X, num2 - num, dimension.W, num);
				dimension = GameTimeLabel.GetBounds();
				GameTimeLabel.SetBounds(dimension.X, num3, dimension.W, num4);
				GameTimeLabel.SetScale(num7, num8);
				dimension = ClockLabel.GetBounds();
				ClockLabel.SetBounds(dimension.X, num3, dimension.W, num4);
				ClockLabel.SetScale(num7, num8);
				dimension = GameScoreLabel.GetBounds();
				GameScoreLabel.SetBounds(dimension.X, num3, dimension.W, num4);
				GameScoreLabel.SetScale(num7, num8);
				dimension = BatteryLabel.GetBounds();
				BatteryLabel.SetBounds(dimension.X, num5, dimension.W, num6);
				BatteryLabel.SetScale(num7, num8);
			}
			ShowGameTime(null);
			// ShowBatteryLabel writes into ClockLabel, while BatteryLabel's own text is cleared
			// just after.
			ShowBatteryLabel(_game.GetCursorHandler().GetClockLabel());
			ShowTutorialText(_game.GetScoreboard().GetScoreText());
			BatteryLabel.SetTextNoLookup((string)null);
			_game.GetPromotions()?.Refresh();
			ApplyVisibility();
			_game.GetPauseMenu().LayoutHud();
		}

		public void ApplyVisibility()
		{
			// With all three options off on an active screen, the Statbar collection is removed
			// and the references are reset instead of hiding each label.
			if (StatBarSettings != null && Screen.IsActive() && !_game.GetOptions(false).Misc.ShowTime && !_game.GetOptions(false).Misc.ShowClock && !_game.GetOptions(false).Misc.ShowScore)
			{
				Screen.GetDesktop().RemoveCollection("Statbar");
				ResetStatBar();
				return;
			}
			// Brightness becomes an equal RGB grey, so every label dims together.
			float num = _game.GetScreens(false).PeekState().GetOverallBrightness();
			GameTimeLabel?.GetWindow();
			GameTimeLabel?.SetVisible(_game.GetOptions(false).Misc.ShowTime);
			GameTimeLabel?.SetTintAlpha2(_game.GetOptions(false).Misc.ScoreTimeBlend);
			GameTimeLabel?.SetColour(num, num, num, 1f);
			if (ClockLabel != null)
			{
				Dimension bounds = ClockLabel.GetBounds();
				if (_game.GetOptions(false).Misc.ShowBatteryMobile)
				{
					// Mirrors the battery around x=320. Example: W 60, battery X 350 gives
					// 320-60-30=230, so the clock ends as far left of 320 as the battery starts
					// right of it. Without the battery, 320-30=290 centres it.
					bounds.X = 320f - bounds.W - (BatteryLabel.GetBounds().X - 320f);
				}
				else
				{
					bounds.X = 320f - bounds.W / 2f;
				}
				ClockLabel.SetBounds(bounds);
				ClockLabel.SetVisible(_game.GetOptions(false).Misc.ShowClock);
				ClockLabel.SetTintAlpha2(_game.GetOptions(false).Misc.ScoreTimeBlend);
				ClockLabel.SetColour(num, num, num, 1f);
			}
			if (BatteryLabel != null)
			{
				BatteryLabel.SetTintAlpha2(_game.GetOptions(false).Misc.ScoreTimeBlend);
				BatteryLabel.SetColour(num, num, num, 1f);
				LayoutScoreLabel();
			}
			if (GameScoreLabel != null)
			{
				GameScoreLabel.SetVisible(_game.GetOptions(false).Misc.ShowScore);
				GameScoreLabel.SetTintAlpha2(_game.GetOptions(false).Misc.ScoreTimeBlend);
				GameScoreLabel.SetColour(num, num, num, 1f);
			}
			GameTimeLabel?.GetWindow();
		}

		public void ShowGameTime(LocalizedText textData)
		{
			if (GameTimeLabel != null)
			{
				// The label must be named GameTime; any other name resets the bar instead of
				// setting text.
				if (!StringExtensions.EqualsNullSafe(GameTimeLabel.Label, "GameTime"))
				{
					Log2.Error("Problem with button");
					ResetStatBar();
				}
				else
				{
					GameTimeLabel.SetTextObject(textData);
				}
			}
		}

		public void ShowGameTimeColoured(LocalizedText textData, in ColourRGBA? col = null)
		{
			if (GameTimeLabel != null)
			{
				if (!StringExtensions.EqualsNullSafe(GameTimeLabel.Label, "GameTime"))
				{
					Log2.Error("Problem with button");
					ResetStatBar();
					return;
				}
				GameTimeLabel.SetTextObject(textData);
				if (col.HasValue)
				{
					GameTimeLabel.SetBackground(in col);
				}
			}
		}

		public void ShowBatteryLabel(LocalizedText textData)
		{
			if (ClockLabel != null)
			{
				ClockLabel.SetTextObject(textData);
			}
		}

		public void ShowClockLabel(LocalizedText textData)
		{
			if (ClockLabel != null)
			{
				ClockLabel.SetTextObject(textData);
			}
		}

		public void ShowTutorialText(LocalizedText textData)
		{
			if (GameScoreLabel != null)
			{
				// During a tutorial the fixed tutorial title key replaces the score text.
				if (!_game.GetInteraction().IsTutorialActive() && !_game.GetGameRules().Board.vars.TutorialGame)
				{
					GameScoreLabel.SetTextObject(textData);
				}
				else
				{
					GameScoreLabel.SetTextKey("Tutorial_ButtonTitleShortCaps");
				}
			}
		}

		public void ShowTutorialLabel(LocalizedText textData, in ColourRGBA? col = null)
		{
			if (GameScoreLabel != null)
			{
				GameScoreLabel.SetTextObject(textData);
				if (col.HasValue)
				{
					GameScoreLabel.SetBackground(in col);
				}
			}
		}

		/// <summary>
		/// Centres the battery indicator on BatteryLabel using size tables indexed by
		/// Screen.GetLayout(), where index 0 gives a zero size. Example: layout 1 is 52x15. With
		/// the clock hidden the area is forced to X 300 W 40, so the centre is x=320 and the left
		/// edge is 320-26=294.
		/// </summary>
		public void LayoutScoreLabel()
		{
			if (BatteryLabel == null)
			{
				return;
			}
			BatteryIndicator battery = _game.GetPromotions();
			if (battery != null)
			{
				float num = _game.GetScreens(false).PeekState().GetOverallBrightness();
				battery.SetColor(num, num, num);
				battery.SetAlpha(BatteryLabel.GetTintAlphaValue());
				float[] array = new float[5] { 0f, 52f, 40f, 35f, 28f };
				float[] array2 = new float[5] { 0f, 15f, 19f, 9f, 13f };
				float num2 = array[(int)Screen.GetLayout()];
				float num3 = num2 / 2f;
				float num4 = array2[(int)Screen.GetLayout()];
				float num5 = num4 / 2f;
				Dimension dimension = BatteryLabel.GetScreenBounds();
				if (!_game.GetOptions(false).Misc.ShowClock)
				{
					dimension.X = 300f;
					dimension.W = 40f;
				}
				battery.ConfigureArea(true, new Dimension(dimension.X + dimension.W / 2f - num3, dimension.Y + dimension.H / 2f - num5, num2, num4));
			}
		}

		public void HideBatteryIfMobile()
		{
			// Draw(false) is called only when the mobile battery option is on.
			if (_game.GetOptions(false).Misc.ShowBatteryMobile)
			{
				_game.GetPromotions()?.Draw(false);
			}
		}

		/// <summary>
		/// Both references are found again only when the label's window sits in a container named
		/// Statbar; otherwise both stay null.
		/// </summary>
		public void Refresh()
		{
			StatBarSettings = null;
			ActiveStatBar = null;
			if (GameTimeLabel != null && GameTimeLabel.GetWindow() != null && GameTimeLabel.GetWindow().Container != null && StringExtensions.EqualsNullSafe(GameTimeLabel.GetWindow().Container.name, "Statbar"))
			{
				ActiveStatBar = GameTimeLabel.GetWindow();
				StatBarSettings = ActiveStatBar.Container;
			}
		}

		/// <summary>
		/// Clears both references, then re-initializes the DLC friends panel.
		/// </summary>
		public void ResetStatBar()
		{
			StatBarSettings = null;
			ActiveStatBar = null;
			((ScreenElement)_game.GetScreens(false).GetDlcFriendsPanel()).Initialize();
		}
	}
}
