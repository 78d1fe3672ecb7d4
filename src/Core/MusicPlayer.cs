/*
 * Wraps XNA's MediaPlayer to play one background Song at a time and holds the playback switch that
 * SoundEffectPlayer also reads. A song is loaded through Load4 (content pipeline) or LoadFromFile,
 * both ending in LoadMusicLevel, and then Play, Stop and Unload act on it while the private
 * playing flag mirrors what this class last did. canPlay, toggled by Enable and Disable, blocks
 * Play, Stop and IsPlaying here and blocks effect playback in SoundEffectPlayer; soundEnabled is
 * only stored and reported. The requested PlaybackMode is applied by Initialize, which copies it
 * into activeMode.
 */
using System;

using Hud;
using App;

namespace Core
{
    /// <summary>
    /// Audio engine.
    /// </summary>
    public class MusicPlayer
    {
        /// <summary>
        /// Default number of instances of a sound.
        /// </summary>
        public const int DefaultPlayCount = 1;

        public enum PlaybackMode
        {
            Disabled = 0,
            Enabled = 1
        };

        private AppGame game;
        private PlaybackMode mode;
        private bool soundEnabled;
        /// <summary>
        /// Starts as Disabled, the enum's zero value, so the first Initialize with Enabled always
        /// proceeds to InitMusic.
        /// </summary>
        private PlaybackMode activeMode;
        private Microsoft.Xna.Framework.Media.Song song;
        /// <summary>
        /// Set by Play and cleared by Stop, Unload or a new load; it is not read back from
        /// MediaPlayer, so it keeps its value after a non-repeating song ends on its own.
        /// </summary>
        private bool playing;
        private bool canPlay = true;

        /// <summary>
        /// Stores the game, requested mode and sound switch; activeMode stays Disabled until
        /// Initialize runs.
        /// </summary>
        public MusicPlayer(AppGame p, PlaybackMode undermodel, bool sound, bool music, bool positioning, string musicPlayList)
        {
            this.game = p;
            this.mode = undermodel;
            this.soundEnabled = sound;
            InitMusic(musicPlayList);
        }

        /// <summary>
        /// Always reports success, so Initialize always returns true.
        /// </summary>
        private bool InitMusic(string musicPlayList = null)
        {
            return true;
        }

        /// <summary>
        /// Apply the current playback mode.
        /// </summary>
        public bool Initialize(string musicPlayList = null)
        {
            // Returns early only when the requested mode is already active and not Disabled.
            if (this.mode == this.activeMode &&
                this.activeMode != PlaybackMode.Disabled)
            {
                return true;
            }

            // Any other case, including asking again for Disabled, records the mode as active and
            // reruns InitMusic.
            this.activeMode = this.mode;
            return InitMusic(musicPlayList);
        }

        /// <summary>
        /// Load a background music track from content.
        /// </summary>
        /// <param name="fileName">The asset name.</param>
        /// <returns>True on success, false on failure.</returns>
        public bool Load4(string fileName)
        {
            // Content assets are loaded by name without extension, so one is stripped:
            // music/theme.ogg is loaded as music/theme, while a name with no extension passes
            // through unchanged.
            if (StringExtensions.IsNotNullOrEmpty(PathUtil.GetExtension(fileName, false)))
            {
                return LoadMusicLevel(PathUtil.GetPathWithoutExtension(fileName, false), true);
            }
            return LoadMusicLevel(fileName, true);
        }

        /// <summary>
        /// Load a background music track from file.
        /// </summary>
        /// <param name="fileName">The file name.</param>
        /// <returns>True on success, false on failure.</returns>
        public bool LoadFromFile(string fileName)
        {
            return LoadMusicLevel(fileName, false);
        }

        private bool LoadMusicLevel(string fileName, bool content)
        {
            if (!StringExtensions.IsNotNullOrEmpty(fileName))
            {
                Log2.Error("No asset name set");
                return false;
            }

            // Loading over an existing song drops the old reference with a warning rather than
            // failing, and playing is cleared before the new load.
            if (this.song != null)
            {
                Log2.WarnAlreadySetup(null);
                this.song = null;
            }

            this.playing = false;

            try
            {
                if (content)
                {
                    // A leading Content/ prefix, eight characters, is removed before the
                    // ContentManager call: Content/music/theme becomes music/theme.
                    if (fileName.StartsWith("Content/"))
                    {
                        fileName = fileName.Substring(8);
                    }
                    this.song = this.game.GetContentManager().Load<Microsoft.Xna.Framework.Media.Song>(fileName);
                }
                else
                {
                    if (!DataFile.FileExists(fileName, false))
                    {
                        Log2.Error("File does not exist: " + fileName);
                        return false;
                    }

                    // Opening the file first makes a missing or unreadable file throw into the
                    // catch below, before Song.FromUri builds the song from the name without
                    // extension and the path as a relative Uri.
                    using (System.IO.FileStream stream = new System.IO.FileStream(
                            fileName,
                            System.IO.FileMode.Open,
                            System.IO.FileAccess.Read))
                    {
                        this.song = Microsoft.Xna.Framework.Media.Song.FromUri(
                            PathUtil.GetFileNameWithoutExtension(fileName),
                            new System.Uri(fileName, UriKind.Relative));
                    }
                }

                if (this.song == null)
                {
                    Log2.Error("Music load failed: " + fileName);
                    return false;
                }

                return true;
            }
            catch (Exception e)
            {
                Log2.LogException(e, null);
                return false;
            }
        }

        /// <summary>
        /// Set the volume of the background music. This overrides any individual song volumes.
        /// </summary>
        public void SetVolume(float volume)
        {
            // MediaPlayer.Volume is a static setting, so this affects whatever MediaPlayer is
            // playing, not only this instance's song.
            Microsoft.Xna.Framework.Media.MediaPlayer.Volume = volume;
        }

        /// <summary>
        /// Free the background music track.
        /// </summary>
        public void Unload()
        {
            if (this.song == null)
            {
                Log2.WarnNotSetup(null);
                return;
            }

            // A playing song is stopped before the reference is dropped, so the playing flag never
            // outlives the song through this path.
            if (this.playing)
            {
                Stop();
            }

            this.song = null;
        }

        public bool Play(bool repeat = false)
        {
            if (!CanPlay())
            {
                return false;
            }

            if (this.song == null)
            {
                Log2.ReportNotSetup(null);
                return false;
            }

            // Playing again restarts: the current song is stopped, with an error logged, before
            // MediaPlayer.Play is called.
            if (this.playing)
            {
                Log2.Error("Already playing. Stopping...");
                Stop();
            }

            try
            {
                Microsoft.Xna.Framework.Media.MediaPlayer.Play(this.song);
                // Repeat is set after Play; if either call throws, the catch resets IsRepeating to
                // false so a failed start does not leave MediaPlayer repeating.
                Microsoft.Xna.Framework.Media.MediaPlayer.IsRepeating = repeat;
                this.playing = true;

                return true;
            }
            catch (Exception e)
            {
                Microsoft.Xna.Framework.Media.MediaPlayer.IsRepeating = false;
                Log2.LogException(e, null);
                return false;
            }
        }

        public void Stop()
        {
            // Stop does nothing when canPlay is false and leaves playing unchanged, which is why
            // Disable must call Stop before clearing canPlay.
            if (!this.playing)
            {
                return;
            }

            if (!CanPlay())
            {
                return;
            }

            if (this.song == null)
            {
                Log2.ReportNotSetup(null);
                this.playing = false;
                return;
            }

            try
            {
                Microsoft.Xna.Framework.Media.MediaPlayer.Stop();
                this.playing = false;
            }
            catch (Exception e)
            {
                Log2.LogException(e, null);
            }
        }

        /// <summary>
        /// True only when the flag is set, playback is allowed and a song is loaded; a set flag
        /// with no song is reset to false as a side effect.
        /// </summary>
        public bool IsPlaying()
        {
            if (!this.playing)
            {
                return false;
            }

            if (!CanPlay())
            {
                return false;
            }

            if (this.song == null)
            {
                Log2.ReportNotSetup(null);
                this.playing = false;
                return false;
            }

            return true;
        }

        public bool HasSong()
        {
            return this.song != null;
        }

        public bool IsModeActive()
        {
            // Reads the requested mode, not activeMode, so it turns false as soon as ResetMode
            // runs, before any Initialize.
            if (this.mode == PlaybackMode.Disabled)
            {
                return false;
            }

            return true;
        }

        public PlaybackMode GetMode()
        {
            return this.mode;
        }

        public void SetEnabled(bool enabled)
        {
            this.soundEnabled = enabled;
        }

        public bool IsEnabled()
        {
            return this.soundEnabled;
        }

        public bool SetPan(float pan)
        {
            Log2.ReportNotImplemented(null);
            return false;
        }

        public void Enable()
        {
            this.canPlay = true;
        }

        public void Disable()
        {
            if (IsPlaying())
            {
                Stop();
            }
            // Cleared only after Stop has run, because Stop returns early once CanPlay() is false.
            this.canPlay = false;
        }

        public bool CanPlay()
        {
            return this.canPlay;
        }

        public void ResetMode()
        {
            // Only the requested mode changes; activeMode keeps its value until the next
            // Initialize copies Disabled into it.
            this.mode = PlaybackMode.Disabled;
        }
    }
}
