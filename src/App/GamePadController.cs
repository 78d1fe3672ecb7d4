/*
 * Polls the first player's gamepad on each PollGamePad call and compares it with the last state
 * that produced an action. The differences become GamePadEvent objects passed to the handler given
 * at construction. Buttons kept in a repeat table emit Pressed, then Held at a growing rate while
 * down, then Released. A startup gate holds input back until both sticks rest near centre; if they
 * stay off-centre, controller input is switched off and a timed reconnect check turns it back on
 * later. The class also keeps an optional on-screen cursor, system mouse visibility, screen bounds
 * and per-control button cues in step with the stored Settings.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

using Core;
using DeckGenerator;

using Obfuscation = System.Reflection.ObfuscationAttribute;


namespace App
{
	public class GamePadController
	{
		/// <summary>
		/// Last polled state that led to an action. It starts as the default state, which reads as
		/// disconnected, so the first poll past the startup gate reports Connected.
		/// MoveCursorWithLeftStick also reads it.
		/// </summary>
		public GamePadState PreviousState;

		/// <summary>
		/// Spacing between checks while waiting for the controller to come back; it is added to the
		/// game's GameTime.
		/// </summary>
		const double VibrateTime = 1; // in seconds

		AppGame _game;

		/// <summary>
		/// Kinds of events the handler receives. Stick axis events carry the axis reading in Value,
		/// and button events carry a PressState.
		/// </summary>
		public enum GamePadAction
		{
			Connected,
			Disconnected,
			ButtonAPressed,
			ButtonAReleased,
			ButtonBPressed,
			ButtonBReleased,
			ButtonXPressed,
			ButtonXReleased,
			ButtonYPressed,
			ButtonYReleased,
			LeftShoulderPressed,
			LeftShoulderReleased,
			RightShoulderPressed,
			RightShoulderReleased,
			LeftStickX,
			LeftStickY,
			RightStickX,
			RightStickY,
			LeftStickClick,
			RightStickClick,
			BackPressed,
			StartPressed
		}

		/// <summary>
		/// Held marks the repeat events that CheckForClick produces while a button stays down.
		/// </summary>
		public enum PressState
		{
			Pressed,
			Held,
			Released
		}
		
		// For outer use:
		public class GamePadEvent
		{
			public GamePadAction Action;
			public PressState PressState;
			public float Value;

			/// <summary>
			/// Leaves PressState at its default, Pressed, and Value at zero; PollGamePad uses it
			/// for Connected and Disconnected.
			/// </summary>
			public GamePadEvent (GamePadAction action)
			{
				this.Action = action;
			}

			public GamePadEvent (GamePadAction action, PressState state)
			{
				this.Action = action;
				this.PressState = state;
			}
			
			/// <summary>
			/// Maps a raw button state to Pressed or Released; this path never yields Held.
			/// </summary>
			public GamePadEvent (GamePadAction action, ButtonState state)
			{
				this.Action = action;
				if (state == ButtonState.Pressed)
				{
					this.PressState = PressState.Pressed;
				}
				else
				{
					this.PressState = PressState.Released;
				}
			}


			/// <summary>
			/// Used for stick axes; PressState stays at its default, Pressed.
			/// </summary>
			public GamePadEvent (GamePadAction action, float value)
			{
				this.Action = action;
				this.Value = value;
			}

			public bool IsPressed ()
			{
				return this.PressState == PressState.Pressed;
			}

			public bool IsHeld ()
			{
				return this.PressState == PressState.Held;
			}
			
			/// <summary>
			/// True for the first press and for every repeat while the button stays down.
			/// </summary>
			public bool IsDownOrHeld ()
			{
				if (this.PressState == PressState.Pressed || this.PressState == PressState.Held)
				{
					return true;
				}
				return false;
			}
			
			public bool IsReleased ()
			{
				return this.PressState == PressState.Released;
			}
		}
		
		public delegate void GamePadEventHandler (GamePadEvent ev);
		/// <summary>
		/// Receives every event. It may be null, so each raise uses a null-conditional call.
		/// </summary>
		GamePadEventHandler OnUIEvent;
		
		
		// For internal use:
		enum GamePadButton
		{
			// order must match buttons index:
			ButtonA,

			ButtonB,

			ButtonX,

			ButtonY,

			LeftShoulder,

			LeftTrigger,

			RightShoulder,

			RightTrigger,

			DPadLeft,

			DPadRight,

			DPadUp,

			DPadDown
		}

		/// <summary>
		/// Equals the number of GamePadButton members and the length of _btnsStates; loops cast
		/// indexes 0 to 11 back to GamePadButton.
		/// </summary>
		const int ButtonCount = 12;
		
		/// <summary>
		/// Repeat bookkeeping for one button. NextRepeatTime is non-null while the button is down
		/// and says when the next Held event is due. RepeatCount counts Held events since the
		/// press, and Action is the value put on every event for that button.
		/// </summary>
		class RepeatState
		{
			public DateTime? NextRepeatTime;
			public bool Repeating;
			public int RepeatCount;
			public GamePadAction Action;

			public override string ToString ()
			{
				return $"{this.Action} + (R:{BoolExtensions.ToYN (this.Repeating)})";
			}
		}
		// time before 'next pressed' events start
		const double	BeforeFirstEventSecs	= 0.5;
		/// <summary>
		/// Base gap between Held events at repeat speed 1, before the speed-up in CheckForClick.
		/// </summary>
		const double	WaitTimeSecs			= 0.1;

		/// <summary>
		/// Indexed by (int)GamePadButton.
		/// </summary>
		RepeatState[]	_btnsStates;
		/// <summary>
		/// True while at least one entry has a pending NextRepeatTime, so PollGamePad only scans
		/// for repeats when needed.
		/// </summary>
		bool			_hasBtnClicks;


		[Obfuscation]
		public struct Settings
		{
			public float	Version;

			public bool		ControllersEnabled;

			public bool		SticksEnabled;
			public float	StickSensitivity;
			public float	ButtonRepeatSpeed;

			public sbyte	CursorType;
			public sbyte	CursorShowType;
			public sbyte	CursorSize;
			public float	CursorAlpha;
			public sbyte	CursorDir;


			/// <summary>
			/// Every field is assigned before SetDefaultSettings runs, as C# requires before a
			/// struct constructor can call an instance method. With setDefault false, Version stays
			/// 0, so SetDefaultSettingsIfNotOk will later reset the struct.
			/// </summary>
			public Settings (bool setDefault = true)
			{
				this.Version = 0;

				this.ControllersEnabled = false;

				this.SticksEnabled = false;
				this.StickSensitivity = 0;
				this.ButtonRepeatSpeed = 0;

				this.CursorType = 0;
				this.CursorSize = 0;
				this.CursorAlpha = 0;
				this.CursorShowType = 0;
				this.CursorDir = 0;

				if (setDefault)
				{
					this.SetDefaultSettings();
				}
			}

			public void SetDefaultSettings ()
			{
				this.Version = SettingsVersion;

				this.ControllersEnabled = true;

				this.SticksEnabled = true;

				this.StickSensitivity = DefaultStickSensitivity;
				this.ButtonRepeatSpeed = DefaultButtonRepeatSpeed;
				
				this.CursorType = 2;
				// Legacy devices get the larger size 2 instead of 1.
				if (PlatformDetector.IsLegacyDevice ())
				{
					this.CursorSize = 2;
				}
				else
				{
					this.CursorSize = 1;
				}
				this.CursorAlpha = 0.7f;
				this.CursorShowType = 0;
				this.CursorDir = 0;
			}
			
			/// <summary>
			/// Returns true when it had to reset and false when the values were already acceptable.
			/// Checks run in order: Version, stick sensitivity 1 to 25, repeat speed 0.5 to 1.5,
			/// then the cursor fields (type 0 to 5, size 0 to 8, show type and direction 0 or 1,
			/// alpha 0.1 to 1). ControllersEnabled and SticksEnabled are not checked. Example:
			/// StickSensitivity 30 fails the second test, an error is logged and every field
			/// returns to its default.
			/// </summary>
			public bool SetDefaultSettingsIfNotOk ()
			{
				bool isOk = true;
				if (this.Version != SettingsVersion)
				{
					isOk = false;
				}
				else if (this.StickSensitivity < MinStickSensitivity || this.StickSensitivity > MaxStickSensitivity)
				{
					isOk = false; 
				}
				else if (this.ButtonRepeatSpeed < MinRepeatSpeed ||this.ButtonRepeatSpeed > MaxRepeatSpeed)
				{
					isOk = false;
				}
				else if (this.CursorType < 0 || this.CursorType > 5 
					|| this.CursorSize < 0 || this.CursorSize > 8
					|| this.CursorShowType < 0 || this.CursorShowType > 1 
					|| this.CursorDir < 0 || this.CursorDir > 1
					|| this.CursorAlpha < CursorAlphaMinimum || this.CursorAlpha > MaxCursorAlpha)
				{
					isOk = false;
				}

				if (isOk)
				{
					return false;
				}
				Log2.Error ("Settings were not ok.");
				this.SetDefaultSettings();

				return true;
			}

		}
		/// <summary>
		/// The setters below change this struct in place. GetSettings returns it by value, so
		/// callers must read it back to keep changes.
		/// </summary>
		Settings	_settings;

		CursorRenderer				_gcursor;
		ScreenBoundsTracker			_manip;
		ControllerButtonRenderer	_shared;

		/// <summary>
		/// Whether the system mouse should show while CursorShowType is 0; the counter below
		/// toggles it.
		/// </summary>
		bool	_mouseVisible;
		/// <summary>
		/// Counts toward hiding the system mouse (down by 5 per stick movement) or showing it (up
		/// by 1 per cursor move); starts at 20.
		/// </summary>
		int		_mouseTimeCounter;
		/// <summary>
		/// Window state reported through the mouse visibility filter; while false the system mouse
		/// is hidden.
		/// </summary>
		bool	_winIsOn;

		/// <summary>
		/// Startup gate: while true, PollGamePad emits nothing until the sticks read as centred.
		/// </summary>
		bool		_sendForcedFirstEvent;
		/// <summary>
		/// Deadline one second after the gate first sees a connected pad; off-centre sticks past it
		/// switch controller input off.
		/// </summary>
		DateTime?	_gpadChangeStableSince;
		/// <summary>
		/// Set when the gate switches input off; PollGamePad then retries until the reconnect
		/// window ends.
		/// </summary>
		bool		_waitForReconnect;
		/// <summary>
		/// GameTime at which the next reconnect check runs.
		/// </summary>
		double?		_waitForReconnectLastTime;
		/// <summary>
		/// GameTime after which reconnect checks stop.
		/// </summary>
		double?		_waitForReconnectSecsMax;


		public const float	SettingsVersion			= 1f;

		public const float	MinStickSensitivity		= 1f;
		public const float	MaxStickSensitivity		= 25f;
		public const float	DefaultStickSensitivity	= 4f;

		public const float	MinRepeatSpeed			= 0.5f;
		public const float	MaxRepeatSpeed			= 1.5f;
		const float			DefaultButtonRepeatSpeed	= 1f;

		public const float	CursorAlphaThreshold	= 0.1f;
		public const float	CursorAlphaMinimum		= 0.1f;
		public const float	MaxCursorAlpha			= 1f;

		public const float	StickDeadZone			= 0.01f;


		/// <summary>
		/// Forwards one event to an open message window as an input event. Each face and shoulder
		/// button action maps to one fixed InputKind, sent with Pressed true for a press or repeat
		/// and Handled true only for repeats. Back and Start send Menu and Start on press and
		/// release but skip repeats. Stick, stick-click and connection actions are dropped. Nothing
		/// is sent if an argument is null or no window is open.
		/// </summary>
		public static void SendGamePadEvent (GamePadEvent ev, MessageWindowManager windows)
		{
			if (ev == null || windows == null)
			{
				Log2.ReportIncorrectParameters (null);
				return;
			}

			if (!windows.IsOpen ())
			{
				Log2.Error ("MWin is not on.");
				return;
			}

			MessageWindowManager.InputKind kind;
			switch (ev.Action)
			{
				case GamePadAction.ButtonAPressed:
					kind = MessageWindowManager.InputKind.None;
					break;
				case GamePadAction.ButtonAReleased:
					kind = MessageWindowManager.InputKind.DragEnd;
					break;
				case GamePadAction.ButtonBPressed:
					kind = MessageWindowManager.InputKind.Tap;
					break;
				case GamePadAction.ButtonBReleased:
					kind = MessageWindowManager.InputKind.DragStart;
					break;
				case GamePadAction.ButtonXPressed:
					kind = MessageWindowManager.InputKind.Wheel;
					break;
				case GamePadAction.ButtonXReleased:
					kind = MessageWindowManager.InputKind.WheelEnd;
					break;
				case GamePadAction.ButtonYPressed:
					kind = MessageWindowManager.InputKind.Hover;
					break;
				case GamePadAction.ButtonYReleased:
					kind = MessageWindowManager.InputKind.HoverEnd;
					break;
				case GamePadAction.LeftShoulderPressed:
					kind = MessageWindowManager.InputKind.Scroll;
					break;
				case GamePadAction.LeftShoulderReleased:
					kind = MessageWindowManager.InputKind.Zoom;
					break;
				case GamePadAction.RightShoulderPressed:
					kind = MessageWindowManager.InputKind.Escape;
					break;
				case GamePadAction.RightShoulderReleased:
					kind = MessageWindowManager.InputKind.Back;
					break;
				case GamePadAction.BackPressed:
					if (!ev.IsHeld ())
					{
						windows.SendInput (new MessageWindowManager.InputEvent
						{
							Kind = MessageWindowManager.InputKind.Menu,
							Pressed = ev.IsPressed ()
						});
					}
					return;
				case GamePadAction.StartPressed:
					if (!ev.IsHeld ())
					{
						windows.SendInput (new MessageWindowManager.InputEvent
						{
							Kind = MessageWindowManager.InputKind.Start,
							Pressed = ev.IsPressed ()
						});
					}
					return;
				default:
					return;
			}

			windows.SendInput (new MessageWindowManager.InputEvent
			{
				Kind = kind,
				Pressed = ev.IsDownOrHeld (),
				Handled = ev.IsHeld ()
			});
		}


		public GamePadController (
				AppGame game,
				GamePadEventHandler onEvent,
				Settings? settings = null,
				bool useCursor = false,
				bool useScreenBounds = false,
				bool useButtonRenderer = false)
		{
			this._game = game;
			this.OnUIEvent = onEvent;

			if (settings.HasValue)
			{
				this._settings = settings.Value;
			}
			else
			{
				this._settings = new Settings (true);
			}

			this._mouseVisible = true;
			// Starting at 20 means four stick movements hide the mouse (20, 15, 10, 5, 0).
			this._mouseTimeCounter = 20;
			this._winIsOn = true;

			if (useCursor)
			{
				var cursor = new CursorRenderer (this._game);
				cursor.CursorType = this._settings.CursorType;
				cursor.CursorScale = this._settings.CursorSize;
				cursor.CursorAlpha = this._settings.CursorAlpha;
				cursor.CursorMirror = this._settings.CursorDir;
				this._gcursor = cursor;

				// The game's mouse visibility queries and window-state updates go through
				// SetIsOnWin.
				this._game.MouseVisibilityFilter = new AppGame.NullableBoolFilter (this.SetIsOnWin);
				this.SetIsMouseVisible ();
			}

			if (useScreenBounds)
			{
				this._manip = new ScreenBoundsTracker (this._game, this);
			}

			if (useButtonRenderer)
			{
				this._shared = new ControllerButtonRenderer (this._game);
			}

			// Entry i supplies the Action for GamePadButton i. The length must equal ButtonCount
			// because loops cast every index back to a button.
			this._btnsStates = new RepeatState[ButtonCount]
			{
				new RepeatState { Action = GamePadAction.ButtonAPressed },
				new RepeatState { Action = GamePadAction.ButtonAReleased },
				new RepeatState { Action = GamePadAction.ButtonBPressed },
				new RepeatState { Action = GamePadAction.ButtonBReleased },
				new RepeatState { Action = GamePadAction.ButtonXPressed },
				new RepeatState { Action = GamePadAction.ButtonXReleased },
				new RepeatState { Action = GamePadAction.ButtonYPressed },
				new RepeatState { Action = GamePadAction.ButtonYReleased },
				new RepeatState { Action = GamePadAction.LeftShoulderPressed },
				new RepeatState { Action = GamePadAction.LeftShoulderReleased },
				new RepeatState { Action = GamePadAction.RightShoulderPressed },
				new RepeatState { Action = GamePadAction.RightShoulderReleased }
			};

			// Hold events back until the sticks are seen centred.
			this._sendForcedFirstEvent = true;
		}


		public Settings GetSettings ()
		{
			return this._settings;
		}

		public float GetStickSensitivity ()
		{
			return this._settings.StickSensitivity;
		}
		
		/// <summary>
		/// Only fields that differ are pushed to the cursor. Of these, only a cursor type change
		/// re-evaluates mouse visibility here.
		/// </summary>
		public void SetSettings (in Settings settings)
		{
			this._settings = settings;

			// apply settings to gcursor:
			if (this._gcursor != null)
			{
				if (this._gcursor.CursorType != this._settings.CursorType)
				{
					this._gcursor.CursorType = this._settings.CursorType;
					this.SetIsMouseVisible();
				}
				if (this._gcursor.CursorScale != this._settings.CursorSize)
				{
					this._gcursor.CursorScale = this._settings.CursorSize;
				}
				if (this._gcursor.CursorAlpha != this._settings.CursorAlpha)
				{
					this._gcursor.CursorAlpha = this._settings.CursorAlpha;
				}
				if (this._gcursor.CursorMirror != this._settings.CursorDir)
				{
					this._gcursor.CursorMirror = this._settings.CursorDir;
				}
			}
		}

		public bool HasCursor ()
		{
			return this._gcursor != null;
		}

		/// <summary>
		/// Null when no cursor was created.
		/// </summary>
		public string[] GetCursorNames ()
		{
			return this._gcursor?.CursorTypes;
		}

		/// <summary>
		/// Unlike the other cursor setters, this also re-evaluates the system mouse, since type 0
		/// means the system mouse is shown.
		/// </summary>
		public void SetCursorType (sbyte value)
		{
			this._settings.CursorType = value;
			if (this.HasCursor ())
			{
				this._gcursor.CursorType = value;
			}
			this.SetIsMouseVisible();
		}

		public void SetCursorSize (sbyte value)
		{
			this._settings.CursorSize = value;
			if (this.HasCursor ())
			{
				this._gcursor.CursorScale = value;
			}
		}

		public void SetCursorAlpha (float value )
		{
			this._settings.CursorAlpha = value;
			if (this.HasCursor ())
			{
				this._gcursor.CursorAlpha = value;
			}
		}
		
		public void SetCursorDirection (sbyte value)
		{
			this._settings.CursorDir = value;
			if (this.HasCursor ())
			{
				this._gcursor.CursorMirror = value;
			}
		}

		public void SetCursorShowType (sbyte value)
		{
			this._settings.CursorShowType = value;
			this.SetIsMouseVisible();
		}

		/// <summary>
		/// Calls each present subsystem in order (cursor load, screen bounds, button renderer) and
		/// stops at the first that returns false, so later ones are not called on that pass. Absent
		/// subsystems count as ready.
		/// </summary>
		public bool AllSubsystemsReady ()
		{
			bool isReady = true;
			if (this._gcursor != null && !this._gcursor.TryLoad ())
			{
				isReady = false;
			}
			else if (this._manip != null && !this._manip.IsReady ())
			{
				isReady = false;
			}
			else if (this._shared != null && !this._shared.Show ())
			{
				isReady = false;
			}

			return isReady;
		}
		
		/// <summary>
		/// Absent subsystems are skipped.
		/// </summary>
		public void ResetSubsystems ()
		{
			this._gcursor?.Unload ();
			this._manip?.Release ();
			this._shared?.Hide ();
		}

		/// <summary>
		/// Returns true when this poll found a change and acted on it, and false otherwise,
		/// including every early exit.
		/// </summary>
		public bool PollGamePad ()
		{
			// With controller input off, only the reconnect wait may run; no other pad state is
			// read.
			if (!this._settings.ControllersEnabled)
			{
				if (this._waitForReconnect)
				{
					if (this._waitForReconnectSecsMax == null)
					{
						// Example: a first pass at GameTime 10 sets the limit to 70 and the first
						// check to 11. Checks then repeat one VibrateTime apart until the pad
						// reports connected with centred sticks or GameTime reaches 70.
						this._waitForReconnectSecsMax = this._game.GameTime + 60;
					}
					if (this._game.GameTime < this._waitForReconnectSecsMax)
					{
						if (this._waitForReconnectLastTime == null)
						{
							this._waitForReconnectLastTime = this._game.GameTime + VibrateTime;
						}
						if (this._game.GameTime >= this._waitForReconnectLastTime.Value)
						{
							GamePadState gps = GamePad.GetState (PlayerIndex.One);
							if (gps.IsConnected)
							{
								// Success re-arms the startup gate so the next enabled poll starts
								// fresh.
								if (this.AreSticksZero (gps.ThumbSticks))
								{
									Log2.DebugRaw ("GamePad seems to be ok now.");
									this._sendForcedFirstEvent = true;
									this._gpadChangeStableSince = null;
									this._waitForReconnect = false;
									this._waitForReconnectLastTime = null;
									this._waitForReconnectSecsMax = null;
									this._settings.ControllersEnabled = true;
								}
								else
								{
									this._waitForReconnectLastTime = this._game.GameTime + VibrateTime;
								}
							}
							else
							{
								this._waitForReconnectLastTime = this._game.GameTime + VibrateTime;
							}
						}
					}
					else
					{
						Log2.DebugRaw ("Not checking for GamePad re-connection anymore.");
						this._waitForReconnect = false;
					}
				}

				return false;
			}

			GamePadState cur_gps = GamePad.GetState (PlayerIndex.One);
			// Gate: nothing passes until the sticks are centred, and a disconnected pad simply
			// returns false.
			if (this._sendForcedFirstEvent)
			{
				if (cur_gps.IsConnected)
				{
					if (this._gpadChangeStableSince == null)
					{
						this._gpadChangeStableSince = DateTime.Now.AddSeconds (1);
					}
					// Centred sticks clear the gate, and this same call goes on to the change
					// checks.
					if (this.AreSticksZero (cur_gps.ThumbSticks))
					{
						this._gpadChangeStableSince = null;
						this._sendForcedFirstEvent = false;
					}
					else
					{
						// Still off-centre past the one-second deadline: switch input off and
						// start the reconnect wait, which turns it back on later.
						if (DateTime.Now > this._gpadChangeStableSince.Value)
						{
							Log2.Error (
									$"Sticks not zero [L: {cur_gps.ThumbSticks.Left}] [R: {cur_gps.ThumbSticks.Right}].");
							this._gpadChangeStableSince = null;
							this._sendForcedFirstEvent = true;

							this._waitForReconnect = true;
							this._waitForReconnectLastTime = null;
							this._waitForReconnectSecsMax = null;
							this._settings.ControllersEnabled = false;
						}

						return false;
					}
				}
				else
				{
					return false;
				}
			}


			bool actionTaken = false;

			if (cur_gps.IsConnected !=  this.PreviousState.IsConnected)
			{
				if (cur_gps.IsConnected)
				{
					this.OnUIEvent?.Invoke(new GamePadEvent(GamePadAction.Connected));
				}
				else
				{
					this.OnUIEvent?.Invoke (new GamePadEvent (GamePadAction.Disconnected));
				}

				// On disconnect, re-arm the gate and release every button still held, so the
				// handler gets Released for each one and repeats stop.
				if (!cur_gps.IsConnected)
				{
					this._gpadChangeStableSince = null;
					this._sendForcedFirstEvent = true;

					for (int i = 0; i < ButtonCount; i++)
					{
						if (this._btnsStates[i].NextRepeatTime != null)
						{
							this.EventOnButton ((GamePadButton)i, false);
						}
					}
				}

				actionTaken = true;
			}
			else if (cur_gps.IsConnected)
			{
				// Stick axes are reported only for axes that changed, with the new reading in
				// Value. Moving either stick counts toward hiding the system mouse.
				if (this._settings.SticksEnabled)
				{
					// check sticks:
					if (cur_gps.ThumbSticks.Left != this.PreviousState.ThumbSticks.Left)
					{
						if (cur_gps.ThumbSticks.Left.X != this.PreviousState.ThumbSticks.Left.X)
						{
							this.OnUIEvent?.Invoke (
									new GamePadEvent (GamePadAction.LeftStickX, cur_gps.ThumbSticks.Left.X));
						}

						if (cur_gps.ThumbSticks.Left.Y != this.PreviousState.ThumbSticks.Left.Y)
						{
							this.OnUIEvent?.Invoke (
									new GamePadEvent (GamePadAction.LeftStickY, cur_gps.ThumbSticks.Left.Y));
						}

						actionTaken = true;

						this.SetCursorVisible (false);
					}

					if (cur_gps.ThumbSticks.Right != this.PreviousState.ThumbSticks.Right)
					{
						if (cur_gps.ThumbSticks.Right.X != this.PreviousState.ThumbSticks.Right.X)
						{
							this.OnUIEvent?.Invoke (
									new GamePadEvent (GamePadAction.RightStickX, cur_gps.ThumbSticks.Right.X));
						}

						if (cur_gps.ThumbSticks.Right.Y != this.PreviousState.ThumbSticks.Right.Y)
						{
							this.OnUIEvent?.Invoke (
									new GamePadEvent (GamePadAction.RightStickY, cur_gps.ThumbSticks.Right.Y));
						}

						actionTaken = true;

						this.SetCursorVisible (false);
					}
				}


				// check buttons:
				if (cur_gps.Buttons != this.PreviousState.Buttons)
				{
					// Main buttons
					if (cur_gps.Buttons.A != this.PreviousState.Buttons.A)
					{
						this.EventOnButton (GamePadButton.ButtonA, cur_gps.Buttons.A);
					}

					if (cur_gps.Buttons.B != this.PreviousState.Buttons.B)
					{
						this.EventOnButton (GamePadButton.ButtonB, cur_gps.Buttons.B);
					}

					if (cur_gps.Buttons.X != this.PreviousState.Buttons.X)
					{
						this.EventOnButton (GamePadButton.ButtonX, cur_gps.Buttons.X);
					}

					if (cur_gps.Buttons.Y != this.PreviousState.Buttons.Y)
					{
						this.EventOnButton (GamePadButton.ButtonY, cur_gps.Buttons.Y);
					}

					// special buttons
					if (cur_gps.Buttons.LeftShoulder != this.PreviousState.Buttons.LeftShoulder)
					{
						this.EventOnButton (GamePadButton.LeftShoulder, cur_gps.Buttons.LeftShoulder);
					}

					if (cur_gps.Buttons.RightShoulder != this.PreviousState.Buttons.RightShoulder)
					{
						this.EventOnButton (GamePadButton.RightShoulder, cur_gps.Buttons.RightShoulder);
					}

					// Triggers are read as buttons through IsButtonDown and are compared only when
					// the button set as a whole changed.
					if (cur_gps.IsButtonDown (Buttons.LeftTrigger) !=
					    this.PreviousState.IsButtonDown (Buttons.LeftTrigger))
					{
						this.EventOnButton (GamePadButton.LeftTrigger, cur_gps.IsButtonDown (Buttons.LeftTrigger));
					}

					if (cur_gps.IsButtonDown (Buttons.RightTrigger) !=
					    this.PreviousState.IsButtonDown (Buttons.RightTrigger))
					{
						this.EventOnButton (GamePadButton.RightTrigger, cur_gps.IsButtonDown (Buttons.RightTrigger));
					}


					// Stick clicks, Back and Start bypass the repeat table and reach the handler
					// directly with Pressed or Released.
					if (this._settings.SticksEnabled)
					{
						if (cur_gps.Buttons.LeftStick != this.PreviousState.Buttons.LeftStick)
						{
							this.OnUIEvent?.Invoke (
									new GamePadEvent (GamePadAction.LeftStickClick, cur_gps.Buttons.LeftStick));
						}

						if (cur_gps.Buttons.RightStick != this.PreviousState.Buttons.RightStick)
						{
							this.OnUIEvent?.Invoke (
									new GamePadEvent (GamePadAction.RightStickClick, cur_gps.Buttons.RightStick));
						}
					}

					if (cur_gps.Buttons.Back != this.PreviousState.Buttons.Back)
					{
						this.OnUIEvent?.Invoke (new GamePadEvent (GamePadAction.BackPressed, cur_gps.Buttons.Back));
					}

					if (cur_gps.Buttons.Start != this.PreviousState.Buttons.Start)
					{
						this.OnUIEvent?.Invoke (new GamePadEvent (GamePadAction.StartPressed, cur_gps.Buttons.Start));
					}

					actionTaken = true;
				}

				// check d-pad
				if (cur_gps.DPad != this.PreviousState.DPad)
				{
					if (cur_gps.DPad.Left != this.PreviousState.DPad.Left)
					{
						this.EventOnButton (GamePadButton.DPadLeft, cur_gps.DPad.Left);
					}

					if (cur_gps.DPad.Right != this.PreviousState.DPad.Right)
					{
						this.EventOnButton (GamePadButton.DPadRight, cur_gps.DPad.Right);
					}

					if (cur_gps.DPad.Up != this.PreviousState.DPad.Up)
					{
						this.EventOnButton (GamePadButton.DPadUp, cur_gps.DPad.Up);
					}

					if (cur_gps.DPad.Down != this.PreviousState.DPad.Down)
					{
						this.EventOnButton (GamePadButton.DPadDown, cur_gps.DPad.Down);
					}

					// Any d-pad change hides the system mouse at once, skipping the countdown.
					this.SetCursorVisible (true);

					actionTaken = true;
				}
			}


			if (actionTaken)
			{
				// PreviousState moves only when something was acted on. Ignored changes, such as
				// stick motion with sticks disabled, are therefore compared against the older
				// state next time.
				this.PreviousState = cur_gps;
			}


			// Emit any repeats that are due for held buttons.
			if (this._hasBtnClicks)
			{
				for (int bI = 0; bI < ButtonCount; bI++)
				{
					this.CheckForClick ((GamePadButton)bI);
				}
			}

			return actionTaken;
		}
		
		/// <summary>
		/// Each axis must read within 0.01 of zero; a reading of exactly 0.01 counts as off-centre.
		/// </summary>
		bool AreSticksZero (in GamePadThumbSticks thumbSticks)
		{
			if (Math.Abs (thumbSticks.Left.X) < 0.01
			    && Math.Abs (thumbSticks.Left.Y) < 0.01
			    && Math.Abs (thumbSticks.Right.X) < 0.01
			    && Math.Abs (thumbSticks.Right.Y) < 0.01)
			{
				return true;
			}

			return false;
		}
		
		// used from outside:
		public bool CanMoveWithSticks ()
		{
			// Stick movement is allowed only when input and sticks are enabled, no reconnect wait
			// is running and the startup gate has passed.
			if (!this._settings.ControllersEnabled)
			{
				return false;
			}

			if (!this._settings.SticksEnabled)
			{
				return false;
			}

			if (this._waitForReconnect)
			{
				return false;
			}

			if (this._sendForcedFirstEvent)
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// Ignored without a cursor or with cursor type 0. Otherwise each call also counts toward
		/// showing the system mouse again.
		/// </summary>
		public void SetCursorPosition (in Vector2 pos)
		{
			if (this._gcursor == null)
			{
				return;
			}
			if (this._settings.CursorType == 0)
			{
				return;
			}

			this._gcursor.SetPosition (in pos);
			this.TryShowMouse ();
		}

		/// <summary>
		/// Passes force, so the system mouse is hidden at once if the countdown is still running.
		/// </summary>
		public void WakeCursor ()
		{
			this.SetCursorVisible (true);
		}

		/// <summary>
		/// Counts only while the system mouse is hidden and show type is 0. From a counter of 0
		/// after hiding, 100 calls show the mouse again and reset the counter to 20.
		/// </summary>
		void TryShowMouse ()
		{
			if (this._mouseVisible)
			{
				return;
			}

			if (this._settings.CursorShowType != 0)
			{
				return;
			}

			this._mouseTimeCounter += 1;
			if (this._mouseTimeCounter >= 100)
			{
				this._mouseVisible = true;
				this._mouseTimeCounter = 20;

				this.SetIsMouseVisible ();
			}
		}

		/// <summary>
		/// Moves toward hiding the system mouse. Each call takes 5 off the counter and hides the
		/// mouse when it reaches 0, while force hides it at once. Once the counter is 0, or when
		/// show type is not 0, it does nothing.
		/// </summary>
		void SetCursorVisible (bool force = false)
		{
			if (this._gcursor == null)
			{
				return;
			}
			if (this._settings.CursorType == 0)
			{
				return;
			}

			if (this._mouseTimeCounter > 0 && this._settings.CursorShowType == 0)
			{
				this._mouseTimeCounter -= 5;

				if (force || this._mouseTimeCounter <= 0)
				{
					this._mouseTimeCounter = 0;
					if (this._mouseVisible)
					{
						this._mouseVisible = false;

						this.SetIsMouseVisible ();
					}
				}
			}
		}
		
		/// <summary>
		/// Decides in this order: with no cursor the game is left untouched; window off hides;
		/// cursor type 0 shows the system mouse; show type 1 hides it; otherwise follow
		/// _mouseVisible.
		/// </summary>
		void SetIsMouseVisible ()
		{
			if (this._gcursor == null)
			{
				return;
			}

			if (!this._winIsOn)
			{
				this._game.IsMouseVisible = false;
				return;
			}

			if (this._settings.CursorType == 0)
			{
				this._game.IsMouseVisible = true;
				return;
			}

			if (this._settings.CursorShowType == 1)
			{
				this._game.IsMouseVisible = false;
				return;
			}

			if (this._mouseVisible)
			{
				this._game.IsMouseVisible = true;
			}
			else
			{
				this._game.IsMouseVisible = false;
			}
		}

		/// <summary>
		/// Filter contract: a null argument returns the current window state. A value is stored,
		/// visibility is re-applied and true is returned. With no cursor the filter returns null.
		/// </summary>
		bool? SetIsOnWin (bool? value)
		{
			if (this._gcursor == null)
			{
				return null;
			}

			if (value == null)
			{
				return this._winIsOn;
			}

			this._winIsOn = (bool)value;
			this.SetIsMouseVisible ();
			return true;
		}

		/// <summary>
		/// Draws the custom cursor only when the window is on, the type is not 0 and the system
		/// mouse is not the one showing (it is hidden, or show type is 1).
		/// </summary>
		public void RefreshCursorHighlight ()
		{
			if (this._gcursor == null)
			{
				return;
			}
			if (!this._winIsOn)
			{
				return;
			}
			if (this._settings.CursorType == 0)
			{
				return;
			}
			if (this._mouseVisible && this._settings.CursorShowType == 0)
			{
				return;
			}

			this._gcursor.Draw ();
		}

		public void SetScreenArea (in Engine.Dimension area)
		{
			if (this._manip == null)
			{
				return;
			}

			this._manip.SetArea (in area);
		}


		/// <summary>
		/// A press arms the first repeat 0.5 s ahead and emits Pressed. A release clears the entry,
		/// emits Released and recomputes _hasBtnClicks from all entries, since other buttons may
		/// still be held.
		/// </summary>
		void EventOnButton (GamePadButton button, bool stTo)
		{
			var btnState = this._btnsStates[(int)button];
			if (btnState == null)
			{
				Log2.Error ($"Not setup for {button}.");
				return;
			}

			if (stTo)
			{
				btnState.Repeating = false;
				btnState.NextRepeatTime = DateTime.Now.AddSeconds (BeforeFirstEventSecs);
				btnState.RepeatCount = 0;

				this.OnUIEvent?.Invoke (new GamePadEvent (btnState.Action, PressState.Pressed));
				this._hasBtnClicks = true;
			}
			else
			{
				btnState.Repeating = false;
				btnState.NextRepeatTime = null;
				btnState.RepeatCount = 0;

				this.OnUIEvent?.Invoke (new GamePadEvent (btnState.Action, PressState.Released));

				this._hasBtnClicks = false;
				for (int i = 0; i < ButtonCount; i++)
				{
					if (this._btnsStates[i].NextRepeatTime != null)
					{
						this._hasBtnClicks = true;
						break;
					}
				}
			}
		}

		void EventOnButton (GamePadButton button, ButtonState stTo)
		{
			this.EventOnButton (button, stTo == ButtonState.Pressed);
		}

		/// <summary>
		/// Emits Held once the button's due time has passed, then schedules the next one. The wait
		/// is 0.1 divided by ButtonRepeatSpeed, multiplied by 0.9 once per repeat from the second
		/// on, with at most 11 factors. At speed 1 the first Held comes 0.5 s after the press, the
		/// next 0.1 s later, then 0.081 s later. Gaps settle at about 0.031 s once 11 repeats have
		/// occurred.
		/// </summary>
		void CheckForClick (GamePadButton button)
		{
			var btnState = this._btnsStates[(int)button];
			if (btnState.NextRepeatTime == null)
			{
				return;
			}

			if (DateTime.Now < btnState.NextRepeatTime.Value)
			{
				return;
			}

			btnState.Repeating = true;
			btnState.RepeatCount += 1;

			this.OnUIEvent?.Invoke (new GamePadEvent (btnState.Action, PressState.Held));

			// setup wait time:
			if (this._settings.ButtonRepeatSpeed <= 0)
			{
				// A non-positive speed would divide by zero or give a negative wait, so it is
				// logged and replaced with the default.
				Log2.ReportInternalError (null);
				this._settings.ButtonRepeatSpeed = DefaultButtonRepeatSpeed;
			}
			double nextWait = WaitTimeSecs / this._settings.ButtonRepeatSpeed;
			if (btnState.RepeatCount > 1)
			{
				// quicker from 2nd:
				int l = Math.Min (btnState.RepeatCount, 11);
				for (int i = 0; i < l; i++)
				{
					nextWait *= 0.9f;
				}
			}

			btnState.NextRepeatTime = DateTime.Now.AddSeconds (nextWait);
		}


		/// <summary>
		/// Moves the mouse by the last acted-on left stick reading times StickSensitivity. Y is
		/// negated because the stick reports up as positive while screen Y grows downward. Example:
		/// X 0.5, Y 0.25 and sensitivity 4 move the mouse by (+2, -1). Returns false when nothing
		/// moved.
		/// </summary>
		public bool MoveCursorWithLeftStick ()
		{
			if (!this._settings.ControllersEnabled)
			{
				return false;
			}
			if (!this._settings.SticksEnabled)
			{
				return false;
			}
			if (this._game == null || this._game.ViewportManager == null)
			{
				return false;
			}

			// A stick reading of exactly zero means no move.
			if (this.PreviousState.ThumbSticks.Left.X == 0 && this.PreviousState.ThumbSticks.Left.Y == 0)
			{
				return false;
			}

			var curPos = this._game.ViewportManager.GetMousePosition ();

			curPos.X += this.PreviousState.ThumbSticks.Left.X * this._settings.StickSensitivity;
			curPos.Y += -this.PreviousState.ThumbSticks.Left.Y * this._settings.StickSensitivity;

			this._game.ViewportManager.SetMousePosition (in curPos);

			return true;
		}

		public ManagedTexture GetCursorSprite ()
		{
			if (this._shared == null)
			{
				Log2.ReportNotSetup (null);
				return null;
			}

			return this._shared.GetSprite ();
		}

		public Engine.TexCoords GetActionTexCoords (GamePadAction type)
		{
			if (this._shared == null)
			{
				Log2.ReportNotSetup (null);
				// Without a button renderer, this logs and returns default coordinates.
				return default;
			}

			return this._shared.GetTexCoords (type);
		}

		public void SetActionArea (GamePadAction type, in Engine.Dimension area)
		{
			if (this._shared == null)
			{
				Log2.ReportNotSetup (null);
				return;
			}

			this._shared.Render (type, in area);
		}

		/// <summary>
		/// While true, cues are not drawn, though ApplyUnitCommand still clears the previous
		/// control's cue.
		/// </summary>
		bool _supressIconBar = false;
		public void SetSuspended (bool value = true)
		{
			this._supressIconBar = value;
		}

		/// <summary>
		/// Draws the given action's button icon on the control unless suspended or no renderer
		/// exists.
		/// </summary>
		public void QueueActorCue (
				Control control,
				GamePadAction type,
				ControllerButtonRenderer.ButtonPosition position = ControllerButtonRenderer.ButtonPosition.TopLeft,
				float alpha = 0.9f)
		{
			if (this._supressIconBar)
			{
				return;
			}

			if (this._shared == null)
			{
				Log2.ReportNotSetup (null);
				return;
			}

			this._shared.DrawButton (control, type, position, alpha);
		}

		public void ClearActorCue (Control control)
		{
			if (this._shared == null)
			{
				Log2.ReportNotSetup (null);
				return;
			}

			this._shared.FinishDraw (control);
		}

		/// <summary>
		/// Moves the button cue from the previously focused control to the current one, clearing
		/// the previous cue first even when suspended. The current control gets a cue only when
		/// shown and hovered. A disabled button is cleared. When Host2.IsCtrlHeld() is true,
		/// buttons and tables show ButtonAReleased. Otherwise buttons show ButtonAPressed, tables
		/// show RightStickY only when rows overflow the view, and text boxes show RightStickY only
		/// with a scroll bar.
		/// </summary>
		public void ApplyUnitCommand (
				Control control,
				Control previous,
				ControllerButtonRenderer.ButtonPosition position = ControllerButtonRenderer.ButtonPosition.HiddenRight)
		{
			if (previous != null
			    && (previous.Kind == Control.ControlKind.Button
					|| previous.Kind == Control.ControlKind.Table
					|| previous.Kind == Control.ControlKind.TextBox))
			{
				this.ClearActorCue (previous);
			}

			if (this._supressIconBar)
			{
				return;
			}

			if (control == null)
			{
				return;
			}

			if (!control.IsShown () || !control.IsHovered ())
			{
				return;
			}

			if (control.Kind == Control.ControlKind.Button)
			{
				if (!control.IsEnabled ())
				{
					this.ClearActorCue (control);
					return;
				}

				if (control.Host2.IsCtrlHeld ())
				{
					this.QueueActorCue (control, GamePadAction.ButtonAReleased, position, 0.9f);
				}
				else
				{
					this.QueueActorCue (control, GamePadAction.ButtonAPressed, position, 0.9f);
				}
			}
			else if (control.Kind == Control.ControlKind.Table)
			{
				var table = (TableView)control;

				if (table.Host2.IsCtrlHeld ())
				{
					this.QueueActorCue (table, GamePadAction.ButtonAReleased, position, 0.9f);
				}
				else if (table.GetVisibleRowCount () < table.GetRowCount ())
				{
					this.QueueActorCue (table, GamePadAction.RightStickY, position, 0.9f);
				}
				else
				{
					this.ClearActorCue (table);
				}
			}
			else if (control.Kind == Control.ControlKind.TextBox)
			{
				var box = (DialogueBox)control;

				if (box.HasScrollBar ())
				{
					this.QueueActorCue (box, GamePadAction.RightStickY, position, 0.9f);
				}
				else
				{
					this.ClearActorCue (box);
				}
			}
		}

	}
}
