/*
 * Binds five sliders to the game's sound options and keeps the options, labels and playback in
 * step. ApplyData first forces categories off when the resolution settings disable sound or music,
 * snapshots the music state, and wires each slider to a callback that writes its value back into
 * the options. It then calls each Toggle method with a null event, which refreshes flags and
 * labels without any preview. Slider events go through Dispatch to the same Toggle methods, which
 * also play throttled previews. Update watches the music options, plays music briefly while its
 * volume changes and stops it two seconds after the last change.
 */
using System;
using App;
using Hud;
using Core;
using DeckGenerator;
using Engine;

namespace Screens
{
	public class SoundOptionsScreen : SoundsOptionsScreen
	{
		private GameSession2 _game;

		/// <summary>
		/// Last music on/off state seen by Update; a difference from the options triggers a
		/// reaction.
		/// </summary>
		private bool _musicOn;

		/// <summary>
		/// Last music volume (0 to 100) seen by Update.
		/// </summary>
		private byte _musicVolume;

		/// <summary>
		/// Time at which Update stops the music started by a volume change; null when no stop is
		/// pending.
		/// </summary>
		private DateTime? _musicStopTime;

		/// <summary>
		/// Throttle shared by the card and controller previews. MinValue means no event has been
		/// seen yet, so the first event only arms the timer.
		/// </summary>
		private DateTime _nextSoundTime = DateTime.MinValue;

		/// <summary>
		/// Starts at -1 so the first card preview increments it to index 0.
		/// </summary>
		private int _dealSoundIndex = -1;

		public SoundOptionsScreen(GameSession2 game, MessageWindowManager manager, ScreenHost host)
			: base(manager, host)
		{
			_game = game;
			Log2.Assert(_game != null, "No game.");
		}

		public override void HandleEvent(ScreenView entering)
		{
		}

		public override void ApplyData(object context)
		{
			// Without modules, settings or options there is nothing to bind, so the screen reports
			// the problem and stops.
			if (_game.GetModules() == null || _game.GetModules().Settings == null || _game.GetOptions(true) == null)
			{
				Log2.ReportNotSetup(null);
				return;
			}
			// With global sound off, every effect category is turned off and zeroed, so the
			// sliders open at Off.
			if (!_game.GetResolution().SoundOn)
			{
				_game.GetOptions(false).Sounds.CardSoundsOn = false;
				_game.GetOptions(false).Sounds.CardSoundsVol = 0f;
				_game.GetOptions(false).Sounds.ControllerSoundsOn = false;
				_game.GetOptions(false).Sounds.ControllerSoundsVol = 0f;
				_game.GetOptions(false).Sounds.AwardsSoundsOn = false;
				_game.GetOptions(false).Sounds.AwardsSoundsVol = 0f;
				_game.GetOptions(false).Sounds.MenuSoundsOn = false;
				_game.GetOptions(false).Sounds.MenuSoundsVol = 0f;
			}
			if (!_game.GetResolution().MusicOn)
			{
				_game.GetOptions(false).Sounds.GameMusicOn = false;
				_game.GetOptions(false).Sounds.GameMusicVol100 = 0;
			}
			// Snapshot taken after the forced changes above, so Update reacts only to later edits.
			_musicOn = _game.GetOptions(false).Sounds.GameMusicOn;
			_musicVolume = _game.GetOptions(false).Sounds.GameMusicVol100;
			if (CardSoundsVolume != null)
			{
				// Effect sliders run from 0 to 1 as floats; the music slider below runs from 0 to
				// 100 and is read back as a byte.
				CardSoundsVolume.SetCurve(true, 1f);
				CardSoundsVolume.SetRange(0f, 1f, 0f, 0f);
				CardSoundsVolume.SetValueWithCallback(_game.GetOptions(false).Sounds.CardSoundsVol, OnCardSoundsVolumeChanged, false);
			}
			if (ControllerSoundsVolume != null)
			{
				ControllerSoundsVolume.SetCurve(true, 1f);
				ControllerSoundsVolume.SetRange(0f, 1f, 0f, 0f);
				ControllerSoundsVolume.SetValueWithCallback(_game.GetOptions(false).Sounds.ControllerSoundsVol, OnControllerSoundsVolumeChanged, false);
			}
			if (MenuSoundsVolume != null)
			{
				MenuSoundsVolume.SetCurve(true, 1f);
				MenuSoundsVolume.SetRange(0f, 1f, 0f, 0f);
				MenuSoundsVolume.SetValueWithCallback(_game.GetOptions(false).Sounds.MenuSoundsVol, OnMenuSoundsVolumeChanged, false);
			}
			if (AwardsSoundsVolume != null)
			{
				AwardsSoundsVolume.SetCurve(true, 1f);
				AwardsSoundsVolume.SetRange(0f, 1f, 0f, 0f);
				AwardsSoundsVolume.SetValueWithCallback(_game.GetOptions(false).Sounds.AwardsSoundsVol, OnAwardsSoundsVolumeChanged, false);
			}
			if (EndGameMusicVolume != null)
			{
				EndGameMusicVolume.SetCurve(true, 1f);
				EndGameMusicVolume.SetRange(0, 100, 0, 0);
				EndGameMusicVolume.SetValueWithCallback(_game.GetOptions(false).Sounds.GameMusicVol100, OnGameMusicVolumeChanged, false);
			}
			CanClose();
			// Null events refresh each On flag and label but skip all previews.
			ToggleCardSounds(null);
			ToggleControllerSounds(null);
			ToggleMenuSounds(null);
			ToggleAwardsSounds(null);
			ToggleGameMusic(null);
			// ArrangeRows checks again and also needs portrait and a non-tablet, so the rows are
			// rearranged only on a portrait phone.
			if (PlatformDetector.IsPhoneOrTablet())
			{
				ArrangeRows();
			}
		}

		private void ArrangeRows()
		{
			if (!PlatformDetector.IsPhoneOrTablet())
			{
				return;
			}
			if (!Config.IsPortraitNow())
			{
				return;
			}
			if (PlatformDetector.IsTabletActive())
			{
				return;
			}
			// Label and slider pairs separated by blank rows. ControllerSoundsVolume has no row in
			// this layout.
			System.Collections.Generic.List<Window.ButtonRow> list = new System.Collections.Generic.List<Window.ButtonRow>();
			list.Add(new Window.ButtonRow(CardSoundsLabel, CardSoundsVolume));
			list.Add(new Window.ButtonRow());
			list.Add(new Window.ButtonRow(MenuSoundsLabel, MenuSoundsVolume));
			list.Add(new Window.ButtonRow());
			list.Add(new Window.ButtonRow(EndGameMusicLabel, EndGameMusicVolume));
			list.Add(new Window.ButtonRow());
			list.Add(new Window.ButtonRow(AwardsSoundsLabel, AwardsSoundsVolume));
			// Layout happens in the window that owns the card slider; without one, an internal
			// error is reported and nothing moves.
			Window window = CardSoundsVolume.Controller;
			if (window == null)
			{
				Log2.ReportInternalError(null);
				return;
			}
			window.MaximiseWindow();
			window.LayoutButtonRows(list);
		}

		public bool CanClose()
		{
			return true;
		}

		public void OnLeave()
		{
		}

		/// <summary>
		/// Example: music on and the volume goes from 50 to 60, so the music is started or its
		/// volume updated, and a stop is set for now+2s. Each further change pushes that stop back.
		/// Switching music off stops it at once.
		/// </summary>
		public override void Update()
		{
			if (_game.GetOptions(true) == null)
			{
				return;
			}
			bool gameMusicOn = _game.GetOptions(false).Sounds.GameMusicOn;
			byte gameMusicVol100 = _game.GetOptions(false).Sounds.GameMusicVol100;
			if (gameMusicOn != _musicOn)
			{
				if (!gameMusicOn)
				{
					_game.GetDisplayDriver().StopMusic(false);
				}
				_musicOn = gameMusicOn;
			}
			if (gameMusicVol100 != _musicVolume)
			{
				if (gameMusicOn)
				{
					if (!_game.GetDisplayDriver().IsMusicStarted())
					{
						_game.GetDisplayDriver().StartGameMusic();
					}
					else
					{
						_game.GetDisplayDriver().UpdateMusicVolume(false);
					}
					_musicStopTime = DateTime.Now.AddSeconds(2.0);
				}
				_musicVolume = gameMusicVol100;
			}
			if (_musicStopTime.HasValue && DateTime.Now >= _musicStopTime.Value)
			{
				_game.GetDisplayDriver().StopMusic(false);
				_musicStopTime = null;
			}
		}

		/// <summary>
		/// Slider events go to their Toggle method. The main window's hide button closes the screen
		/// through GetController(true), and anything else returns false.
		/// </summary>
		public override bool Dispatch(Control widget, Control.ControlEvent context)
		{
			if (widget == CardSoundsVolume)
			{
				ToggleCardSounds(context);
				return true;
			}
			if (widget == ControllerSoundsVolume)
			{
				ToggleControllerSounds(context);
				return true;
			}
			if (widget == MenuSoundsVolume)
			{
				ToggleMenuSounds(context);
				return true;
			}
			if (widget == AwardsSoundsVolume)
			{
				ToggleAwardsSounds(context);
				return true;
			}
			if (widget == EndGameMusicVolume)
			{
				ToggleGameMusic(context);
				return true;
			}
			if (MainWindow == null || !MainWindow.IsHideButton(widget))
			{
				return false;
			}
			GetController(true);
			return true;
		}

		/// <summary>
		/// The On flag is derived from volume &gt; 0. If it turns on while global sound is off,
		/// sound is re-enabled, saved and the sounds reloaded. A real event plays at most one deal
		/// sound per 0.1 s, moving through the deal sounds in turn; events inside the window play
		/// nothing.
		/// </summary>
		public void ToggleCardSounds(Control.ControlEvent controlEvent)
		{
			_game.GetOptions(false).Sounds.CardSoundsOn = _game.GetOptions(false).Sounds.CardSoundsVol > 0f;
			if (_game.GetOptions(false).Sounds.CardSoundsOn && !_game.GetModules().Settings.Resolution.SoundOn)
			{
				_game.GetResolution().SoundOn = true;
				_game.GetSettings(false).SaveSettings(false);
				_game.ReloadSounds();
			}
			CardSoundsVolume.SetTextNoLookup(FormatVolume(_game.GetOptions(false).Sounds.CardSoundsVol));
			if (controlEvent != null)
			{
				if (_nextSoundTime == DateTime.MinValue)
				{
					_nextSoundTime = DateTime.Now.AddSeconds(0.1);
					return;
				}
				if (!(DateTime.Now < _nextSoundTime))
				{
					_game.GetDisplayDriver().UpdateVolumes();
					_dealSoundIndex++;
					// Wraps the index, e.g. with 4 deal sounds the order is 0,1,2,3,0.
					if (_dealSoundIndex >= SoundManager.DealSoundCount)
					{
						_dealSoundIndex = 0;
					}
					_game.GetDisplayDriver().PlaySoundById(SoundManager.DealSoundStart + _dealSoundIndex);
					_nextSoundTime = DateTime.Now.AddSeconds(0.1);
				}
			}
		}

		/// <summary>
		/// Same throttle as the card sounds, but it always previews the single controller sound.
		/// </summary>
		public void ToggleControllerSounds(Control.ControlEvent controlEvent)
		{
			_game.GetOptions(false).Sounds.ControllerSoundsOn = _game.GetOptions(false).Sounds.ControllerSoundsVol > 0f;
			if (_game.GetOptions(false).Sounds.ControllerSoundsOn && !_game.GetModules().Settings.Resolution.SoundOn)
			{
				_game.GetResolution().SoundOn = true;
				_game.GetSettings(false).SaveSettings(false);
				_game.ReloadSounds();
			}
			ControllerSoundsVolume.SetTextNoLookup(FormatVolume(_game.GetOptions(false).Sounds.ControllerSoundsVol));
			if (controlEvent != null)
			{
				if (_nextSoundTime == DateTime.MinValue)
				{
					_nextSoundTime = DateTime.Now.AddSeconds(0.1);
					return;
				}
				if (!(DateTime.Now < _nextSoundTime))
				{
					_game.GetDisplayDriver().UpdateVolumes();
					_game.GetDisplayDriver().PlaySoundById(SoundManager.ControllerSoundIndex);
					_nextSoundTime = DateTime.Now.AddSeconds(0.1);
				}
			}
		}

		/// <summary>
		/// Unlike the other categories, the menu state and volume are also copied into the
		/// resolution settings on every call. The preview keeps one menu sound playing and follows
		/// the volume, and stops it once the volume reaches 0.
		/// </summary>
		private void ToggleMenuSounds(Control.ControlEvent controlEvent)
		{
			_game.GetOptions(false).Sounds.MenuSoundsOn = _game.GetOptions(false).Sounds.MenuSoundsVol > 0f;
			if (_game.GetOptions(false).Sounds.MenuSoundsOn && !_game.GetModules().Settings.Resolution.SoundOn)
			{
				// Set before SaveSettings so the saved settings already hold the menu values.
				_game.GetResolution().SoundOn = true;
				_game.GetResolution().MenuSoundsOn = true;
				_game.GetResolution().MenuSoundsVolume = _game.GetOptions(false).Sounds.MenuSoundsVol;
				_game.GetSettings(false).SaveSettings(false);
				_game.ReloadSounds();
			}
			_game.GetResolution().MenuSoundsOn = _game.GetOptions(false).Sounds.MenuSoundsOn;
			_game.GetResolution().MenuSoundsVolume = _game.GetOptions(false).Sounds.MenuSoundsVol;
			MenuSoundsVolume.SetTextNoLookup(FormatVolume(_game.GetOptions(false).Sounds.MenuSoundsVol));
			if (controlEvent == null)
			{
				return;
			}
			if (_game.GetOptions(false).Sounds.MenuSoundsOn)
			{
				if (!_game.GetWindows(false).IsMenuSoundPlaying())
				{
					_game.GetDisplayDriver().PlayMenuSound();
				}
				_game.GetWindows(false).SetMenuSoundVolume(_game.GetOptions(false).Sounds.MenuSoundsVol);
			}
			else if (_game.GetWindows(false).IsMenuSoundPlaying())
			{
				_game.GetWindows(false).StopMenuSound();
			}
		}

		/// <summary>
		/// No sound preview; graphics data is reloaded only for events whose InProgress is false.
		/// </summary>
		private void ToggleAwardsSounds(Control.ControlEvent controlEvent)
		{
			_game.GetOptions(false).Sounds.AwardsSoundsOn = _game.GetOptions(false).Sounds.AwardsSoundsVol > 0f;
			if (_game.GetOptions(false).Sounds.AwardsSoundsOn && !_game.GetModules().Settings.Resolution.SoundOn)
			{
				_game.GetResolution().SoundOn = true;
				_game.GetSettings(false).SaveSettings(false);
				_game.ReloadSounds();
			}
			AwardsSoundsVolume.SetTextNoLookup(FormatVolume(_game.GetOptions(false).Sounds.AwardsSoundsVol));
			if (controlEvent != null && !controlEvent.InProgress)
			{
				_game.GetGraphics().LoadData();
			}
		}

		/// <summary>
		/// Examples: 0 gives Off, 0.005 gives 1 rather than rounding to 0, and 0.456 gives 46.
		/// Out-of-range input is reported but still formatted.
		/// </summary>
		private string FormatVolume(float f)
		{
			if (f < 0f || f > 1f)
			{
				Log2.ReportIncorrectParameters(null);
			}
			if (f <= 0f)
			{
				return "Off";
			}
			if (f <= 0.01f)
			{
				return "1";
			}
			return Math.Round(f * 100f).ToString();
		}

		/// <summary>
		/// Music volume is already 0 to 100, so its label is the byte itself, or Off at 0.
		/// </summary>
		private void ToggleGameMusic(Control.ControlEvent controlEvent)
		{
			_game.GetOptions(false).Sounds.GameMusicOn = _game.GetOptions(false).Sounds.GameMusicVol100 > 0;
			EndGameMusicVolume.SetTextNoLookup((!_game.GetOptions(false).Sounds.GameMusicOn) ? "Off" : _game.GetOptions(false).Sounds.GameMusicVol100.ToString());
			if (controlEvent != null)
			{
				_game.GetDisplayDriver().UpdateMusicVolume(false);
			}
		}

		/// <summary>
		/// Always reports the exit as handled and leaves without closing help.
		/// </summary>
		public void ExitWithResult(bool back, out bool handled)
		{
			handled = true;
			GetController(false);
		}

		/// <summary>
		/// Applies the final card sounds and volumes and stops the music. Clearing the pending stop
		/// keeps Update from stopping it again later.
		/// </summary>
		public void GetController(bool back)
		{
			_game.UpdateCardSounds();
			_game.GetDisplayDriver().UpdateVolumes();
			_game.GetDisplayDriver().StopMusic(false);
			_musicStopTime = null;
			if (back)
			{
				_game.GetScreens(false).ResetFlow().CloseHelp();
			}
		}

		/// <summary>
		/// The slider callbacks only store values; the Toggle methods read them back to derive
		/// flags and labels.
		/// </summary>
		private void OnCardSoundsVolumeChanged(Slider slider)
		{
			_game.GetOptions(false).Sounds.CardSoundsVol = slider.GetFloatValue();
		}

		private void OnControllerSoundsVolumeChanged(Slider slider)
		{
			_game.GetOptions(false).Sounds.ControllerSoundsVol = slider.GetFloatValue();
		}

		private void OnMenuSoundsVolumeChanged(Slider slider)
		{
			_game.GetOptions(false).Sounds.MenuSoundsVol = slider.GetFloatValue();
		}

		private void OnAwardsSoundsVolumeChanged(Slider slider)
		{
			_game.GetOptions(false).Sounds.AwardsSoundsVol = slider.GetFloatValue();
		}

		private void OnGameMusicVolumeChanged(Slider slider)
		{
			_game.GetOptions(false).Sounds.GameMusicVol100 = slider.GetByteValue();
		}
	}
}
