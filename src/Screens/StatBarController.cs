using App;
using Hud;
using App.Friends;
using Core;
using DeckGenerator;
using Engine;

namespace Screens
{
	/// <summary>
	/// Phone and tablet status bar with game time, clock, score and battery; it sizes them to the
	/// screen and shows or hides each label from the Misc settings.
	/// </summary>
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

		/// <summary>
		/// Phone and tablet only; each Require stops the setup if the label, its window or its
		/// group is missing.
		/// </summary>
		public override void ApplyData(object context = null)
		{
			if (!PlatformDetector.IsPhoneOrTablet())
			{
				Log2.Error("Should not be called.");
				return;
			}
			if (!Log2.Require(GameTimeLabel != null, "Internal Error 1"))
			{
				return;
			}
			ActiveStatBar = GameTimeLabel.p();
			if (!Log2.Require(ActiveStatBar != null, "Internal Error 2"))
			{
				return;
			}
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
			if (DisplayManager.aL())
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
				float ty = DisplayManager.QD.ty;
				// Only the bar height is scaled by ty, and the label heights grow by the same
				// extra pixels. With ty 2 on a phone, height goes 23 to 46 and the label height 19
				// to 42; the bar is placed at 480 minus the scaled height.
				float num9 = num;
				num *= ty;
				num4 += num - num9;
				num6 += num - num9;
				num8 *= ty;
				Dimension dimension = ActiveStatBar.GetBounds();
				ActiveStatBar.SetBounds(dimension.X, num2 - num, dimension.W, num);
				dimension = GameTimeLabel.t();
				GameTimeLabel.A(dimension.X, num3, dimension.W, num4);
				GameTimeLabel.B(num7, num8);
				dimension = ClockLabel.t();
				ClockLabel.A(dimension.X, num3, dimension.W, num4);
				ClockLabel.B(num7, num8);
				dimension = GameScoreLabel.t();
				GameScoreLabel.A(dimension.X, num3, dimension.W, num4);
				GameScoreLabel.B(num7, num8);
				dimension = BatteryLabel.t();
				BatteryLabel.A(dimension.X, num5, dimension.W, num6);
				BatteryLabel.B(num7, num8);
			}
			ShowGameTime(null);
			ShowBatteryLabel(_game.GetCursorHandler().bwj());
			ShowTutorialText(_game.GetScoreboard().C());
			BatteryLabel.B((string)null);
			_game.GetPromotions()?.Refresh();
			ApplyVisibility();
			_game.GetPauseMenu().C();
		}

		public void ApplyVisibility()
		{
			// When time, clock and score are all hidden, the whole "Statbar" group is removed and
			// the references reset, leaving no empty bar.
			if (StatBarSettings != null && Screen.O() && !_game.GetOptions(false).Misc.ShowTime && !_game.GetOptions(false).Misc.ShowClock && !_game.GetOptions(false).Misc.ShowScore)
			{
				Screen.l().a("Statbar");
				ResetStatBar();
				return;
			}
			float num = _game.GetScreens(false).g().B();
			GameTimeLabel?.p();
			GameTimeLabel?.B(_game.GetOptions(false).Misc.ShowTime);
			GameTimeLabel?.j(_game.GetOptions(false).Misc.ScoreTimeBlend);
			GameTimeLabel?.B(num, num, num, 1f);
			if (ClockLabel != null)
			{
				Dimension bounds = ClockLabel.t();
				if (_game.GetOptions(false).Misc.ShowBatteryMobile)
				{
					// The 320 is the centre the layout uses. With the battery shown, the clock
					// sits mirrored against the battery label across it; otherwise the clock is
					// centred on it (width 60 gives X 290).
					bounds.X = 320f - bounds.W - (BatteryLabel.t().X - 320f);
				}
				else
				{
					bounds.X = 320f - bounds.W / 2f;
				}
				ClockLabel.a(bounds);
				ClockLabel.B(_game.GetOptions(false).Misc.ShowClock);
				ClockLabel.j(_game.GetOptions(false).Misc.ScoreTimeBlend);
				ClockLabel.B(num, num, num, 1f);
			}
			if (BatteryLabel != null)
			{
				BatteryLabel.j(_game.GetOptions(false).Misc.ScoreTimeBlend);
				BatteryLabel.B(num, num, num, 1f);
				LayoutScoreLabel();
			}
			if (GameScoreLabel != null)
			{
				GameScoreLabel.B(_game.GetOptions(false).Misc.ShowScore);
				GameScoreLabel.j(_game.GetOptions(false).Misc.ScoreTimeBlend);
				GameScoreLabel.B(num, num, num, 1f);
			}
			GameTimeLabel?.p();
		}

		public void ShowGameTime(LocalizedText textData)
		{
			if (GameTimeLabel != null)
			{
				// Labels are reused across layouts; if the time label is not the "GameTime"
				// control, the bar is rebuilt rather than writing text into the wrong control.
				if (!StringExtensions.EqualsNullSafe(GameTimeLabel.vT, "GameTime"))
				{
					Log2.Error("Problem with button");
					ResetStatBar();
				}
				else
				{
					GameTimeLabel.A(textData);
				}
			}
		}

		public void ShowGameTimeColoured(LocalizedText textData, in ColourRGBA? col = null)
		{
			if (GameTimeLabel != null)
			{
				if (!StringExtensions.EqualsNullSafe(GameTimeLabel.vT, "GameTime"))
				{
					Log2.Error("Problem with button");
					ResetStatBar();
					return;
				}
				GameTimeLabel.A(textData);
				if (col.HasValue)
				{
					GameTimeLabel.A(in col);
				}
			}
		}

		public void ShowBatteryLabel(LocalizedText textData)
		{
			// The text goes to the clock label, not the battery label.
			if (ClockLabel != null)
			{
				ClockLabel.A(textData);
			}
		}

		public void ShowClockLabel(LocalizedText textData)
		{
			if (ClockLabel != null)
			{
				ClockLabel.A(textData);
			}
		}

		public void ShowTutorialText(LocalizedText textData)
		{
			if (GameScoreLabel != null)
			{
				// During a tutorial the score slot shows the short tutorial title in place of the
				// score.
				if (!_game.GetInteraction().b() && !_game.GetGameRules().ex.aKp.TutorialGame)
				{
					GameScoreLabel.A(textData);
				}
				else
				{
					GameScoreLabel.C("Tutorial_ButtonTitleShortCaps");
				}
			}
		}

		public void ShowTutorialLabel(LocalizedText textData, in ColourRGBA? col = null)
		{
			if (GameScoreLabel != null)
			{
				GameScoreLabel.A(textData);
				if (col.HasValue)
				{
					GameScoreLabel.A(in col);
				}
			}
		}

		public void LayoutScoreLabel()
		{
			if (BatteryLabel == null)
			{
				return;
			}
			BatteryIndicator battery = _game.GetPromotions();
			if (battery != null)
			{
				float num = _game.GetScreens(false).g().B();
				battery.SetColor(num, num, num);
				battery.SetAlpha(BatteryLabel.BA());
				// Battery icon width and height per Screen.B() size class; index 0 is zero-sized.
				// The icon is centred in the battery label: for class 1 the 52 by 15 icon sits 26
				// and 7.5 left and up of the label centre.
				float[] array = new float[5] { 0f, 52f, 40f, 35f, 28f };
				float[] array2 = new float[5] { 0f, 15f, 19f, 9f, 13f };
				float num2 = array[(int)Screen.B()];
				float num3 = num2 / 2f;
				float num4 = array2[(int)Screen.B()];
				float num5 = num4 / 2f;
				Dimension dimension = BatteryLabel.ai();
				// With the clock hidden the icon is placed in a fixed 40-wide slot at X 300,
				// centred on 320.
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
			if (_game.GetOptions(false).Misc.ShowBatteryMobile)
			{
				_game.GetPromotions()?.Draw(false);
			}
		}

		/// <summary>
		/// Keeps the cached references only if the time label still lives in the "Statbar" group;
		/// otherwise both stay null.
		/// </summary>
		public void RefreshStatBar()
		{
			StatBarSettings = null;
			ActiveStatBar = null;
			if (GameTimeLabel != null && GameTimeLabel.p() != null && GameTimeLabel.p().Container != null && StringExtensions.EqualsNullSafe(GameTimeLabel.p().Container.name, "Statbar"))
			{
				ActiveStatBar = GameTimeLabel.p();
				StatBarSettings = ActiveStatBar.Container;
			}
		}

		public void ResetStatBar()
		{
			StatBarSettings = null;
			ActiveStatBar = null;
			((ScreenElement)_game.GetScreens(false).m()).Initialize();
		}
	}
}
