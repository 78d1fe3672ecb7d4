/*
 * Plays recorded game videos in a loop, with buttons to step between them, list the games, open
 * the store or leave. Open records which game to show first, or switches to an error mode with
 * alternating title hints when no game is given, and then opens a screen. ApplyData sets up the
 * buttons and starts playback if the player is idle. PlayVideo loads the recordings, picks an
 * index and hands that recording to the tutorial player with OnVideoFinished as the setup
 * callback. That callback places the video over Background and registers Dismiss, which advances
 * to the next recording, so playback cycles through them. Exit stops the player and clears the
 * state and the loaded recordings.
 */
using App;
using App.Friends;
using Core;
using Engine;
using Hud;

namespace Screens
{
	public class GameVideoScreen : UpgradeScreen
	{
		const float VideoScale = 0.85f;

		private GameSession2 m_Session;
		/// <summary>
		/// Index into the loaded recordings; -1 means none is chosen yet, which makes PlayVideo
		/// search for m_SampleGame or pick one at random.
		/// </summary>
		private int m_SampleIdx = -1;
		/// <summary>
		/// Set when no game was given; it hides the previous and next buttons and makes Update fade
		/// the title and alternate its hint.
		/// </summary>
		private bool m_ErrorMode = false;
		private DesktopHelper.Tweener m_VideoTimer;
		/// <summary>
		/// Selects which of the two title hints UpdateHint shows in error mode, toggling between 0
		/// and 1.
		/// </summary>
		private int m_MessageStatus = 0;
		private string m_SampleGame;
		private string m_PlayingFile = null;
		/// <summary>
		/// Keeps the list window's scroll position between ShowList calls.
		/// </summary>
		private IntHolder m_YoutubeListScrollY = new IntHolder(0);

		public GameVideoScreen(GameSession2 session, ScreenHost host) : base(host)
		{
			m_Session = session;
			m_SampleIdx = -1;
			m_ErrorMode = false;
			m_VideoTimer = new DesktopHelper.Tweener(ActiveProfile);
			m_MessageStatus = 0;
			m_SampleGame = null;
			m_PlayingFile = null;
		}

		override public void HandleEvent(ScreenView action)
		{
		}

		public void Open(string sGame = null)
		{
			if ( sGame != null && StringExtensions.IsNotNullOrEmpty(sGame) )
			{
				m_SampleGame = sGame;
				m_ErrorMode = false;
			}
			else
			{
				m_SampleGame = null;
				m_ErrorMode = true;
			}

			m_SampleIdx = -1;

			// Only state is set here; nothing plays until ApplyData calls PlayVideo.
			Screen.OpenScreen( MainMenuScreen2.FinishScreen, null );
		}

		override public void ApplyData(object param1)
		{
			GetButton.SetTextKey("Common_GetIt");
			DoneButton.SetTextKey("Common_DoLater");

			if ( m_ErrorMode )
			{
				if ( PrevGameButton != null )
				{
					PrevGameButton.Hide();
				}

				if ( NextGameButton != null )
				{
					NextGameButton.Hide();
				}
			}

		    DoneButton.Focus();

		    // Timer settings used by the title fade that Update runs in error mode.
		    m_VideoTimer.PeakHoldTime = 30.0;
		    m_VideoTimer.EndDelay = 5.0;
		    this.Update();
		    this.UpdateHint();

		    // Starts playback only when the player is idle, since PlayVideo would otherwise log
		    // and return.
		    if ( !m_Session.GetTutorial().IsPlaying() )
		    {
		    	this.PlayVideo();
		    }

		    // Runs straight after PlayVideo: it points the playback at Background's area and hides Background.
		    this.PlaceVideo();

		}

		override public bool Dispatch(Control src, Control.ControlEvent eEvent)
		{
			if ( PrevGameButton == src )
		    {
		    	this.PreviousVideo();
		    }
		    else if ( NextGameButton == src )
		    {
		    	this.NextVideo();
		    }
		    else if ( GameListButton == src )
		    {
		    	this.ShowList();
		    }
		    else if ( GetButton == src )
		    {
		    	this.OpenStore();
		    }
		    else if ( DoneButton == src )
		    {
		    	this.Exit();
		    }
		    else
		    {
				return(false);
			}

			return(true);
		}

		public void PlayVideo()
		{
			if ( m_Session.GetTutorial().IsPlaying() == true )
			{
				Log2.Error("Already playing");
				return;
			}

			m_Session.GetScreenMode().LoadRecords(RecordingPlayer.SaveLocation.Tutorial, true);

			if ( m_Session.GetScreenMode().RecordCount() <= 0 )
			{
				Log2.Error("No videos");
				return;
			}

			// The requested game is looked up only while no index is chosen, so an index set by
			// Previous or Next is not overridden by the search.
			if ( m_SampleIdx < 0 && StringExtensions.IsNotNullOrEmpty(m_SampleGame) )
			{
				m_SampleIdx = -1;

				for ( int i = 0; i < m_Session.GetScreenMode().RecordCount(); i++ )
				{
					RecordingPlayer.SetupOptions oSampleInfo = m_Session.GetScreenMode().GetRecord(i);
					if ( oSampleInfo != null && StringExtensions.EqualsNullSafe( oSampleInfo.GameCode, m_SampleGame) )
					{
						m_SampleIdx = i;
						i = m_Session.GetScreenMode().RecordCount();
					}
				}

				if ( m_SampleIdx < 0 )
				{
					Log2.Error("No sample video for game <" + m_SampleGame + ">");
				}
			}

			// Falls back to a random recording when the search failed or the index is out of range
			// for the current record count.
			if ( m_SampleIdx < 0 || m_SampleIdx >= m_Session.GetScreenMode().RecordCount() )
			{
				m_SampleIdx = ObjectCopier.RandomInt( m_Session.GetScreenMode().RecordCount() );
			}

			RecordingPlayer.SetupOptions oSample = m_Session.GetScreenMode().GetRecord( m_SampleIdx );

			if ( oSample == null ) return;

			// Leaves any earlier player session first; m_PlayingFile is set before Setup so
			// PlaceVideo can label the game being played.
			m_Session.GetTutorial().ExitPlayer(false);
			m_PlayingFile = oSample.GameCode;

			// If setup fails, the loaded records are cleared and the screen closes.
			if ( !m_Session.GetTutorial().Setup( oSample, RecordingPlayer.StartFrom.Continue, new RecordingPlayer.SetupCompleted(this.OnVideoFinished) ) )
			{
				Log2.Error("Could not load video");
				m_PlayingFile = null;
			    m_Session.GetScreenMode().ClearRecords();
			    Screen.GoBack();
				return;
			}

			m_Session.GetTutorial().SetSpeedLevel(2);
		}

		public void OnVideoFinished()
		{
			// Runs when player setup completes; registering Dismiss as the end handler makes each
			// finished video move on to the next one.
			if ( Background == null ) return;
			this.PlaceVideo();
			m_Session.GetTutorial().SetEndHandler( new RecordingPlayer.PlaybackEnded(this.Dismiss) );
		}

		public void PlaceVideo()
		{
			if ( Background == null ) return;
			m_Session.GetTutorial().SetDisplayTarget( null, Background, 0.0f, 0.0f );
			Background.Hide();

			if ( CurrentGameLabel != null )
			{
		    	CurrentGameLabel.SetTextNoLookup( m_Session.GetGameRules().GetGameTitleByCodeName(m_PlayingFile) );
		    	CurrentGameLabel.UpdateLayout();
			}

		}

		public void Dismiss()
		{
			this.NextVideo();
		}

		public void StopPlayback()
		{
			if ( m_Session.GetTutorial().IsPlaying() )
			{
				m_Session.GetTutorial().Teardown();
				m_Session.GetTutorial().ExitPlayer(false);
			}
		}

		override public void Update()
		{
			if ( m_ErrorMode && TitleLabel != null )
			{
				// Each time the timer reports true, the hint flips between its two texts. The
				// title's alpha is the timer level times 0.85, so a level of 1.0 gives 0.85.
				if ( m_VideoTimer.Update() )
				{
					m_MessageStatus++;
					if ( m_MessageStatus > 1 )
					{
						m_MessageStatus = 0;
					}

					this.UpdateHint();
				}

				TitleLabel.SetTintAlpha2( m_VideoTimer.Level * VideoScale );
			}
		}

		public void UpdateHint()
		{
			if ( TitleLabel == null )
			{
				return;
			}

			if ( m_ErrorMode == false || m_MessageStatus == 0 )
			{
				TitleLabel.SetTextKey( "Upgrade_GetGame" );
			}
			else
			{
				TitleLabel.SetTextKey( "Upgrade_ManySolitaires" );
			}
		}

		public void PreviousVideo()
		{
			// Does nothing unless a video is playing and the index is valid; wraps around, so with
			// 3 recordings index 0 goes to 2.
			if ( m_Session.GetTutorial().IsPlaying() == false || m_SampleIdx < 0 || m_SampleIdx >= m_Session.GetScreenMode().RecordCount() ) return;

			this.StopPlayback();

			m_SampleIdx -= 1;
			if ( m_SampleIdx < 0 )
			{
				m_SampleIdx = m_Session.GetScreenMode().RecordCount() - 1;
			}

			this.PlayVideo();
		}

		public void NextVideo()
		{
			// Same guard as PreviousVideo; with 3 recordings index 2 wraps to 0.
			if ( m_Session.GetTutorial().IsPlaying() == false || m_SampleIdx < 0 || m_SampleIdx >= m_Session.GetScreenMode().RecordCount() ) return;

			this.StopPlayback();

			m_SampleIdx += 1;
			if ( m_SampleIdx >= m_Session.GetScreenMode().RecordCount() )
			{
				m_SampleIdx = 0;
			}

			this.PlayVideo();
		}

		public void ShowList()
		{
			Screen.SetButtonCaptions(LanguageManager.FetchText("Common_ButtonOk")?.GetKey(), LanguageManager.FetchText("Common_ButtonOk")?.GetKey());
			string sYoutubeListTitleKey = LanguageManager.FetchText("Upgrade_SolitairesListTitle")?.GetKey();
			if (PlatformDetector.IsPhoneActive()) sYoutubeListTitleKey = null;
			// Window sizes are picked by the screen layout value, which must be 0 to 4 to index
			// these arrays; on phones no title is passed.
			float[] vWidths = { 300f, 500f, 400f, 400f, 300f };
			float[] vHeights = { 250f, 350f, 400f, 300f, 350f };
			Screen.ShowList( null, sYoutubeListTitleKey, 125, -1, vWidths[((int)Screen.GetLayout())], vHeights[((int)Screen.GetLayout())], new MessageWindowManager.AutoplayCallback(this.ShowListItemText), false, true, m_YoutubeListScrollY, null, null, null );
			if ( Screen.GetListWindow() != null )
			{
				Screen.GetListWindow().SetAutoClose( false );
			}
		}

		public int OpenStore()
		{
			OnlineLauncher.LaunchInternal( ActiveProfile, Screen, null, "https://www.publisher.example/solitaire/buy/index.html", OnlineLauncher.GoOnlineMode.Never, OnlineLauncher.ExitMode.Prompt );
			// Always returns 1.
			return(1);
		}

		public void Exit()
		{
		    this.StopPlayback();

		    // Resets the choice and mode so the next Open starts fresh.
		    m_SampleIdx = -1;
		    m_ErrorMode = false;
		    m_SampleGame = null;
		    m_PlayingFile = null;

			m_Session.GetScreenMode().ClearRecords();
		    Screen.GoBack();

		}

		/// <summary>
		/// List callback that turns a row index into the game name shown in that row.
		/// </summary>
		private string ShowListItemText(int idx, Control src)
		{
			return m_Session.GetGameRules().GetGameName(idx);
		}

	} // class

} // namespace
