using App;
using App.Friends;
using CardsCore;
using Core;

namespace Hud
{
    /// <summary> Controls the games sounds. </summary>
    public class SoundManager
    {
        /// <summary> Create music engine. </summary>
        public static bool CreateSoundEngine(GameLauncher launcher)
        {
            // Creating the engine again keeps the existing one and still reports success.
            if (musicEngine != null)
            {
                Log2.WarnAlreadySetup(null);
                return true;
            }

            // There is one static engine shared by every SoundManager instance.
            musicEngine = new MusicPlayer(launcher, MusicPlayer.PlaybackMode.Enabled, false, false, false, null);

            return true;
        }

        /// <summary> Music engine, </summary>
        public static MusicPlayer GetSoundEngine()
        {
            return (musicEngine);
        }

        /// <summary> Clear music engine, </summary>
        public static void ReleaseSoundEngine()
        {
            // The engine reference is dropped without being unloaded. Instances that still hold
            // sounds built on it keep using it.
            if (musicEngine == null) return;

            musicEngine = null;
        }

        /// <summary> Music engine, players alway take 0. </summary>
        static MusicPlayer musicEngine = null;

        /// <summary> Sound instances. </summary>
        private int[] soundIds = new int[SoundCount];

        /// <summary> Next foundation sound. </summary>
        int nextFoundationSound = -1;

        /// <summary> Game. </summary>
        private GameSession2 game;

        /// <summary> How many dropped sounds. </summary>
        public static readonly int DropSoundCount = 5;

        /// <summary> How many pickup. </summary>
        public static readonly int PickupSoundCount = 5;

        /// <summary> How many deal sounds. </summary>
        public static readonly int DealSoundCount = 5;

        /// <summary> How many turn sounds. </summary>
        public static readonly int TurnSoundCount = 5;

        /// <summary> Initial sound. </summary>
        public static readonly int DropSoundStart = 0;

        /// <summary> Initial pickup sound. </summary>
        public static readonly int PickupSoundStart = 5;

        /// <summary> Initial deal sound. </summary>
        public static readonly int DealSoundStart = 10;

        /// <summary> Initial turn sound. </summary>
        public static readonly int TurnSoundStart = 15;

        /// <summary> Initial foundation sound. </summary>
        public static readonly int FoundationSoundStart = 20;

        /// <summary>  How many foundation sounds. </summary>
        public static readonly int FoundationSoundCount = 13;

        /// <summary> Initial controller sound. </summary>
        public static readonly int ControllerSoundIndex = 33;

        /// <summary> How many total volo. </summary>
        public static readonly int SoundCount = 34;


        /// <summary> One time release that is ready. </summary>
        bool loaded;

        /// <summary> Music was started. </summary>
        bool musicStarted;

        /// <summary> Sound container. </summary>
        SoundCollection sounds;


        /// <summary> Setup instance. </summary>
        public SoundManager(GameSession2 session)
        {
            game = session;
            // All slots start at -1, meaning not loaded. Every play path skips a negative id.
            Log2.Assert(game != null, "No gameP.");

            // This is neccesary in case the game is abandoned before it is loaded.

            loaded = false;

            // Music was started

            musicStarted = false;

            // Clear sound container.

            for (int index = 0; index < SoundCount; index++)
                soundIds[index] = -1;
        }


        /// <summary> Sound setup. </summary>
        public bool LoadSounds()
        {
            // Only one arrangement per lifetime.

            if (loaded)
            {
                // A second load is logged but still reports success, so callers do not treat it as
                // a failure.
                Log2.Error("Already loaded.");
                return true;
            }

            // With sound off, nothing is loaded and loaded stays false. Every play method then
            // returns early.
            if (!game.GetModules().Settings.Resolution.SoundOn)
            {
                return true;
            }

            // Set up music engine.

            if (musicEngine == null)
            {
                // CreateSoundEngine must run before this, or loading fails.
                Log2.Error("Sound engine not setup.");
                return false;
            }

            // Create new sound container.

            sounds = new SoundCollection(game.GetGame(), musicEngine);

            // Clear sound instances.

            for (int index = 0; index < SoundCount; index++)
                soundIds[index] = -1;

            // Load sounds.

            sounds.UnloadAll();

            // Each group fills the slots from its start constant up to start + count - 1. Drop
            // uses 0..4, pickup 5..9, deal 10..14 and turn 15..19.
            soundIds[DropSoundStart] = sounds.LoadAsset("Cards/Sounds/CardDrop1.wav", 1);
            soundIds[DropSoundStart + 1] = sounds.LoadAsset("Cards/Sounds/CardDrop2.wav", 1);
            soundIds[DropSoundStart + 2] = sounds.LoadAsset("Cards/Sounds/CardDrop3.wav", 1);
            soundIds[DropSoundStart + 3] = sounds.LoadAsset("Cards/Sounds/CardDrop4.wav", 1);
            soundIds[DropSoundStart + 4] = sounds.LoadAsset("Cards/Sounds/CardDrop5.wav", 1);

            soundIds[PickupSoundStart] = sounds.LoadAsset("Cards/Sounds/CardPickup1.wav", 1);
            soundIds[PickupSoundStart + 1] = sounds.LoadAsset("Cards/Sounds/CardPickup2.wav", 1);
            soundIds[PickupSoundStart + 2] = sounds.LoadAsset("Cards/Sounds/CardPickup3.wav", 1);
            soundIds[PickupSoundStart + 3] = sounds.LoadAsset("Cards/Sounds/CardPickup4.wav", 1);
            soundIds[PickupSoundStart + 4] = sounds.LoadAsset("Cards/Sounds/CardPickup5.wav", 1);

            soundIds[DealSoundStart] = sounds.LoadAsset("Cards/Sounds/Deal01.wav", 1);
            soundIds[DealSoundStart + 1] = sounds.LoadAsset("Cards/Sounds/Deal02.wav", 1);
            soundIds[DealSoundStart + 2] = sounds.LoadAsset("Cards/Sounds/Deal03.wav", 1);
            soundIds[DealSoundStart + 3] = sounds.LoadAsset("Cards/Sounds/Deal04.wav", 1);
            soundIds[DealSoundStart + 4] = sounds.LoadAsset("Cards/Sounds/Deal05.wav", 1);

            soundIds[TurnSoundStart] = sounds.LoadAsset("Cards/Sounds/CardTurn1.wav", 1);
            soundIds[TurnSoundStart + 1] = sounds.LoadAsset("Cards/Sounds/CardTurn2.wav", 1);
            soundIds[TurnSoundStart + 2] = sounds.LoadAsset("Cards/Sounds/CardTurn3.wav", 1);
            soundIds[TurnSoundStart + 3] = sounds.LoadAsset("Cards/Sounds/CardTurn4.wav", 1);
            soundIds[TurnSoundStart + 4] = sounds.LoadAsset("Cards/Sounds/CardTurn5.wav", 1);

            // The same foundation clip is loaded 13 times, once per rank in slots 20..32, each
            // with a rising pitch.
            for (int index = 0; index < FoundationSoundCount; index++)
            {
                soundIds[FoundationSoundStart + index] = sounds.LoadAsset("Cards/Sounds/Foundation.wav", 1);
                if (soundIds[FoundationSoundStart + index] >= 0)
                {
                    // The pitch steps by 0.016 per slot. Slot 0 is base - 0.01 and slot 12 is base
                    // + 0.182.
                    float vol = sounds.GetPitch(soundIds[FoundationSoundStart + index]) - 0.01f + index * 0.016f;

                    sounds.SetPitch(soundIds[FoundationSoundStart + index], vol);
                }
                else
                {
                    Log2.Error("Could not load foundation sound");
                }
            }

            // The controller sound is the only one loaded with 5 instead of 1 in the second
            // argument.
            soundIds[ControllerSoundIndex] = sounds.LoadAsset("Cards/Sounds/ControllerMove.wav", 5);

            // Assess results.

            loaded = false;

            // Loading counts as done if any slot holds a positive id. Setting index to SoundCount
            // ends the scan early.
            for (int index = 0; index < SoundCount; index++)
            {
                if (soundIds[index] > 0)
                {
                    loaded = true;
                    index = SoundCount;
                }
            }

            if (!loaded)
                Log2.NoteWarning("No sounds were loaded");

            // Adjust volumes.

            UpdateVolumes();

            // This returns true even when nothing loaded. Use IsReady to learn whether sounds are
            // available.
            return true;
        }

        /// <summary> Sound play check. </summary>
        public void PlayMenuSound()
        {
            // Play priority; the menu sound if on, else the fitted level sound.

            if (game.GetOptions(true) != null)
            {
                if (game.GetOptions(false).Sounds.MenuSoundsOn)
                {
                    game.GetWindows(false).PlayMenuSound(musicEngine,
                        game.GetOptions(false).Sounds.MenuSoundsVol, true);

                    return;
                }
                else
                if (game.GetWindows(false).IsMenuSoundPlaying())
                {
                    game.GetWindows(false).StopMenuSound();
                    return;
                }
            }
            else if (game.GetSettings(true) != null)
            {
                // A missing menu volume is filled in once with the defaults: on, at 0.1.
                if (!game.GetResolution().MenuSoundsVolume.HasValue)
                {
                    game.GetResolution().MenuSoundsOn = true;
                    game.GetResolution().MenuSoundsVolume = 0.1f;
                }

                if (game.GetResolution().MenuSoundsOn)
                {
                    game.GetWindows(false).PlayMenuSound(musicEngine,
                        /* Menu vol */ game.GetResolution().MenuSoundsVolume.Value, true);

                    return;
                }
                else
                if (game.GetWindows(false).IsMenuSoundPlaying())
                {
                    game.GetWindows(false).StopMenuSound();
                    return;
                }
            }
            else
            {
                Log2.ReportInternalError(null);
            }
        }

        /// <summary> One time released. </summary>
        public bool IsReady()
        {
            return (loaded);
        }

        /// <summary> Update sound volumes as neuded. </summary>
        public void UpdateVolumes()
        {
            // Volumes are applied only when the session data flag, sound, loading and the
            // container are all present.
            if (game.GetUser(true) == null || !game.GetUser(false).IsLoaded) return;

            if (!game.GetModules().Settings.Resolution.SoundOn) return;

            // If not inited, do nothing.

            if (!loaded) return;

            // If no sound container, do nothing.

            if (sounds == null) return;

            // Adjust volumes so unsupported environmental adjustment works.

            float z = 1f;


            // Scaling example: with CardSoundsVol 1.0, pickup and turn play at 0.9, deal at 0.8,
            // drop at 0.5, foundation at 0.3.
            for (int index = 0; index < PickupSoundCount; index++)
                sounds.SetVolume(soundIds[PickupSoundStart + index],
                    game.GetOptions(false).Sounds.CardSoundsVol * 0.9f * z);

            for (int index = 0; index < DropSoundCount; index++)
                sounds.SetVolume(soundIds[DropSoundStart + index],
                    game.GetOptions(false).Sounds.CardSoundsVol * 0.5f * z);

            for (int index = 0; index < DealSoundCount; index++)
                sounds.SetVolume(soundIds[DealSoundStart + index],
                    game.GetOptions(false).Sounds.CardSoundsVol * 0.8f * z);

            for (int index = 0; index < TurnSoundCount; index++)
                sounds.SetVolume(soundIds[TurnSoundStart + index],
                    game.GetOptions(false).Sounds.CardSoundsVol * 0.9f * z);

            for (int index = 0; index < FoundationSoundCount; index++)
                sounds.SetVolume(soundIds[FoundationSoundStart + index],
                    game.GetOptions(false).Sounds.CardSoundsVol * 0.3f * z);


            // The controller sound uses its own volume setting, scaled by 0.2.
            sounds.SetVolume(soundIds[ControllerSoundIndex],
                game.GetOptions(false).Sounds.ControllerSoundsVol * 0.2f * z);
        }

        /// <summary> Play card sound. </summary>
        public void PlaySoundById(int index)
        {
            // Only when set up.

            if (!loaded)
                return;

            // Not if sounds off.

            if (!game.GetModules().Settings.Resolution.SoundOn)
                return;

            // If not started, do nothing.

            if (sounds == null)
                return;

            // Not in a movie.
            if (game.GetScreens(false).CurrentState().RefreshInProgress)
                return;

            // Not in help.

            if (game.GetTutorial().IsSeeking())
                return;

            // If sound is fetched with move.

            if (index < 0)
                return;

            // If un-enumed foundation sound required.

            if (index == FoundationSoundStart)
            {
                Log2.Error("Sould not be called.");

                // A foundation request with no rank cycles through the 13 pitched slots, wrapping
                // after slot 32 back to 20.
                nextFoundationSound++;
                if (nextFoundationSound >= FoundationSoundCount)
                    nextFoundationSound = 0;

                index = FoundationSoundStart + nextFoundationSound;
            }

            // Out-of-range indexes are logged and ignored instead of throwing.
            if (index < 0 || index >= SoundCount)
            {
                Log2.Error("Bad sound num " +
                    index.ToString() + ".");
                return;
            }

            if (soundIds[index] >= 0)
            {
                sounds.Play(soundIds[index], /* Controller framed */ false);
            }
        }


        /// <summary> Play card sound by rank. </summary>
        public void PlayRankSound(Cards.Rank rank)
        {
            // Not if sounds off.

            if (!game.GetModules().Settings.Resolution.SoundOn)
                return;

            // Only when set up.

            if (!loaded)
                return;

            // Not in a movie.
            if (game.GetScreens(false).CurrentState().RefreshInProgress)
                return;

            // Not in help.

            if (game.GetTutorial().IsSeeking())
                return;

            // Convert rank to sound num.

            int index;

            // Ranks 1..13 map to slots 20..32. Rank 14 and above fall back to the first foundation
            // slot.
            if ((int)rank >= 14)
                index = FoundationSoundStart;
            else
                index = FoundationSoundStart + (int)rank - 1;

            if (index < 0 || index >= SoundCount)
            {
                Log2.Error("Bad sound num " +
                    index.ToString() + ".");
                return;
            }

            if (soundIds[index] >= 0)
            {
                sounds.Play(soundIds[index], /* Controller framed */ false);
            }
        }

        /// <summary> Play star sound. </summary>
        public void SetSoundEnabled(bool enabled)
        { }

        /// <summary> Play controller move sound. </summary>
        public void PlayLoopingSound(int index)
        {
            // Not if sounds off.

            if (!game.GetModules().Settings.Resolution.SoundOn)
                return;

            // Only when set up.

            if (!loaded)
                return;

            // If not started, do nothing.

            if (sounds == null)
                return;

            // Not in a movie.
            if (game.GetScreens(false).CurrentState().RefreshInProgress)
                return;

            // Not in help.

            if (game.GetTutorial().IsSeeking())
                return;

            // Must have a sound.

            if (index < 0 || index >= SoundCount)
            {
                Log2.Error("Bad sound num " + index.ToString() + ".");
                return;
            }

            if (soundIds[index] >= 0)
            {
                // The same range and load checks apply here, but true is passed as the second Play
                // argument.
                sounds.Play(soundIds[index], /* Controller framed */ true);
            }
        }



        /// <summary> Play completion music. </summary>
        public void StartGameMusic()
        {
            // Not if sounds off.

            if (!game.GetModules().Settings.Resolution.SoundOn)
                return;

            // Not if no background music.

            if (!game.GetOptions(false).Sounds.GameMusicOn)
                return;

            // No engine.

            if (musicEngine == null)
                return;

            // Just play once.

            if (musicStarted)
                return;

            // Not in help.

            if (game.GetTutorial().IsSeeking())
                return;

            // A failed load returns without setting musicStarted, so a later call can try again.
            if (!musicEngine.Load4("Solitaire/Sounds/GameOverRed.ogg"))
            {
                return;
            }

            // Forcing is needed because musicStarted is still false at this point.
            UpdateMusicVolume(true);

            // If playback fails, the track is unloaded so the next attempt loads it fresh.
            if (!musicEngine.Play(/* Loop */false))
            {
                // No load

                musicEngine.Unload();

                // Try again later.

                return;
            }

            // The flag is set only after a successful play, which prevents the track from
            // restarting during the same game.
            musicStarted = true;
        }

        /// <summary> Music was played. </summary>
        public bool IsMusicStarted()
        {
            return (musicStarted);
        }

        /// <summary> update volume. </summary>
        public void UpdateMusicVolume(bool force = false)
        {
            // Only changable when on.

            if ((!force && !musicStarted) || musicEngine == null)
                return;

            // Stop when music is switched off.

            if (!game.GetOptions(false).Sounds.GameMusicOn && musicStarted)
            {
                // Switching music off mid-track stops and unloads it.
                StopMusic(false);

                return;
            }

            // The setting runs from 0 to 100; for example, 75 becomes 0.75.
            musicEngine.SetVolume(game.GetOptions(false).Sounds.GameMusicVol100 / 100f);
        }

        /// <summary> Stop completion music. </summary>
        public void StopMusic(bool force)
        {
            // Not if sounds off.

            if (!game.GetModules().Settings.Resolution.SoundOn)
                return;

            // If not started, stop.

            if (!musicStarted)
                return;

            // The flag is cleared before the engine check, so a missing engine still leaves the
            // state as not started.
            musicStarted = false;

            if (musicEngine == null)
                return;

            musicEngine.Unload();
        }

        /// <summary> Still playing. </summary>
        public bool IsSoundDisabled()
        {
            return false;
        }

        /// <summary> Sound release. </summary>
        public void Dispose(bool stopMenuSound)
        {
            // Without an engine, nothing is released and loaded stays unchanged.
            if (musicEngine == null)
                return;

            // StopMusic does nothing when sound is off, so music started earlier is not unloaded
            // in that case.
            StopMusic(true);

            if (sounds != null)
            {
                sounds.UnloadAll();
                sounds = null;
            }

            if (stopMenuSound)
                game.GetWindows(false).StopMenuSound();

            // After this, LoadSounds can run again because loaded is false.
            loaded = false;
        }
    }
}
