/*
 * Wraps one XNA SoundEffect and a fixed-size array of SoundEffectInstances so the same effect can
 * play several times at once. Load2 loads the effect from the content pipeline or from a file and
 * records the instance count, but the instances themselves are created lazily, all at once, by
 * SetUpInstances on the first play, volume or pitch call that needs them. Per-instance methods
 * take an index that must be below the count, while the single-argument SetVolume and SetPitch
 * apply to every instance. Playback checks the parent MusicPlayer's CanPlay gate first, and
 * Release disposes the instances and drops the effect.
 */
using System;
using System.IO;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Media;

using Hud;
using App;

namespace Core
{
    /// <summary>
    /// A wrapper for Xna sound effects.
    /// </summary>
    public class SoundEffectPlayer
    {
        private AppGame Game;
        private MusicPlayer Parent;
        private SoundEffect ThisSound;
        /// <summary>
        /// Set by Load2 and used both as the valid index bound and as the array length
        /// SetUpInstances expects.
        /// </summary>
        private int MaxSoundInstances;
        /// <summary>
        /// Null until the first call that needs instances; once built it holds MaxSoundInstances
        /// entries.
        /// </summary>
        private SoundEffectInstance[] ThisSoundInstances;

        /// <summary>
        /// Construct a new sound effect.
        /// </summary>
        /// <param name="p">The program. Required.</param>
        /// <param name="e">The parent sound engine. Required.</param>
        internal SoundEffectPlayer(AppGame p, MusicPlayer e, bool position)
        {
            this.Game = p;
            Log2.Assert(this.Game != null, "No program.");

            this.Parent = e;
            Log2.Assert(this.Parent != null, "No parent.");
        }

        /// <summary>
        /// Destructor.
        /// </summary>
        ~SoundEffectPlayer()
        {
            // Finalization disposes any instances still held by a player that was dropped without
            // an explicit Release.
            Release();
        }

        /// <summary>
        /// Load a sound effect from file or from content.
        /// </summary>
        /// <param name="fileName">The file name (when !content) or asset
        /// name (when content). Required.</param>
        /// <param name="content">True to load from pipeline content, false to load from file.</param>
        /// <param name="maxSoundInstances">The number of instances.</param>
        /// <returns>True on success, false on failure.</returns>
        public bool Load2(string fileName, 
            bool content,
            int maxSoundInstances = 1)
        {
            // Validation happens before any release, so a bad count or empty name leaves a
            // previously loaded sound intact.
            if (maxSoundInstances <= 0)
            {
                Log2.ReportIncorrectParameters(null);
                return false;
            }

            if (!StringExtensions.IsNotNullOrEmpty(fileName))
            {
                Log2.Error("No file name set");
                return false;
            }

            // Reloading releases the old effect and instances; the new array is built later at the
            // new size.
            if (ThisSound != null ||
                ThisSoundInstances != null)
            {
                Log2.WarnAlreadySetup(null);
                Release();
            }

            // Recorded before loading, so after a failed load the count reflects the new request
            // while ThisSound is null and other calls report not set up.
            this.MaxSoundInstances = maxSoundInstances;

            try
            {
                if (content)
                {
                    // Same Content/ prefix removal as MusicPlayer's content loading.
                    if (fileName.StartsWith("Content/"))
                    {
                        fileName = fileName.Substring(8);
                    }
                    this.ThisSound = this.Game.GetContentManager().Load<SoundEffect>(fileName);
                }
                else
                {
                    if (!DataFile.FileExists(fileName, false))
                    {
                        Log2.Error("File does not exist: " + fileName);
                        return false;
                    }

                    using (FileStream stream = new FileStream(fileName, FileMode.Open, FileAccess.Read))
                    {
                        // The using block disposes the stream once FromStream has returned.
                        this.ThisSound = SoundEffect.FromStream(stream);
                    }
                }

                if (this.ThisSound == null)
                {
                    Log2.Error("Sound was not created: " + fileName);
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

        public bool Load3(string fileName, bool content)
        {
            // When an effect is already loaded nothing is done, even if fileName names a different
            // sound; otherwise it loads with a single instance.
            if (IsLoaded())
            {
                return true;
            }

            return Load2(fileName, content, 1);
        }

        public int GetInstanceCount()
        {
            return this.MaxSoundInstances;
        }

        public void SetPosition3D(float x,
            float y,
            float z)
        {
            if (! this.Parent.IsEnabled())
            {
                return;
            }

            Log2.ReportNotImplemented(null);
        }

        public void SetVolume(float volume, int instance = 0)
        {
            if (this.ThisSound == null)
            {
                Log2.ReportNotSetup(null);
                return;
            }

            // Builds the instance array on first use, so setting volume before any play creates
            // every instance.
            if (!SetUpInstances(instance, false))
            {
                return;
            }

            try
            {
                this.ThisSoundInstances[instance].Volume = volume;
            }
            catch (Exception e)
            {
                Log2.LogException(e, null);
            }
        }

        public void SetVolume(float volume)
        {
            if (this.ThisSound == null)
            {
                Log2.ReportNotSetup(null);
                return;
            }

            // Passing -1 with init set skips the index check and only ensures the array exists.
            if (!SetUpInstances(-1, true))
            {
                return;
            }

            try
            {
                foreach (var instance in this.ThisSoundInstances)
                {
                    instance.Volume = volume;
                }
            }
            catch (Exception e)
            {
                Log2.LogException(e, null);
            }
        }

        public float GetVolume(int instance = 0)
        {
            if (this.ThisSound == null)
            {
                Log2.ReportNotSetup(null);
                return 1.0f;
            }

            // Reading never builds instances: before the first setup it reports 1.0, the default
            // volume.
            if (this.ThisSoundInstances == null)
            {
                return 1.0f;
            }

            if (!SetUpInstances(instance, false))
            {
                return 1.0f;
            }

            return this.ThisSoundInstances[instance].Volume;
        }

        public bool Play2(int instance = 0)
        {
            // Effects obey the MusicPlayer gate, so MusicPlayer.Disable also blocks new effect
            // playback.
            if (!this.Parent.CanPlay())
            {
                return false;
            }

            if (this.ThisSound == null)
            {
                Log2.ReportNotSetup(null);
                return false;
            }

            try
            {
                if (!SetUpInstances(instance, false))
                {
                    return false;
                }

                this.ThisSoundInstances[instance].Play();
                return true;
            }
            catch (Exception e)
            {
                Log2.LogException(e, null);
                return false;
            }
        }

        public bool Stop()
        {
            if (!this.Parent.CanPlay())
            {
                return false;
            }

            Log2.ReportNotImplemented(null);
            return true;
        }

        public bool PlayLooped(int instance = 0)
        {
            if (!this.Parent.CanPlay())
            {
                return false;
            }
            
            if (this.ThisSound == null)
            {
                Log2.ReportNotSetup(null);
                return false;
            }

            try
            {
                if (!SetUpInstances(instance, false))
                {
                    return false;
                }
                // IsLooped is set before Play so the instance starts in looping mode.
                this.ThisSoundInstances[instance].IsLooped = true;
                this.ThisSoundInstances[instance].Play();
                return true;
            }
            catch (Exception e)
            {
                Log2.LogException(e, null);
                return false;
            }
        }

        /// <summary>
        /// Validates the index unless init is set, then makes sure the instance array exists and
        /// matches MaxSoundInstances; an array that fails the check is reported as an internal
        /// error and rebuilt from scratch.
        /// </summary>
        private bool SetUpInstances(int instance, bool init = false)
        {
            if (!init)
            {
                if (instance < 0 || instance >= this.MaxSoundInstances)
                {
                    Log2.Error(string.Format("Bad instance {0} ({1}).",
                        instance, this.MaxSoundInstances));
                    return false;
                }
            }

            if (this.ThisSoundInstances != null)
            {
                // With init set the array is never indexed, thanks to short-circuiting, which is
                // why -1 is accepted on that path.
                if (this.ThisSoundInstances.Length == this.MaxSoundInstances &&
                    (init || this.ThisSoundInstances[instance] != null))
                {
                    return true;
                }
                Log2.ReportInternalError(null);
                this.ThisSoundInstances = null;
            }

            try
            {
                // All instances are created in one pass; if any CreateInstance throws, the array
                // is discarded and the caller sees false.
                this.ThisSoundInstances = new SoundEffectInstance[this.MaxSoundInstances];
                for (int i = 0; i < this.MaxSoundInstances; i++)
                {
                    this.ThisSoundInstances[i] = this.ThisSound.CreateInstance();
                }
                return true;
            }
            catch (Exception e)
            {
                Log2.LogException(e, null);
                this.ThisSoundInstances = null;
                return false;
            }
        }

        public void Pause()
        {
            if (!this.Parent.CanPlay())
            {
                return;
            }

            if (this.ThisSound == null)
            {
                Log2.ReportNotSetup(null);
                return;
            }

            Log2.ReportNotImplemented(null);
        }

        public bool Resume()
        {
            Log2.ReportNotImplemented(null);
            return false;
        }

        public void SetPitch(float pitch, int instance = 0)
        {
            if (this.ThisSound == null)
            {
                Log2.ReportNotSetup(null);
                return;
            }

            if (!SetUpInstances(instance, false))
            {
                return;
            }

            try
            {
                // Callers use a pitch centred on 1.0 while SoundEffectInstance.Pitch is centred on
                // 0 with range -1 to 1, so 1.0 is stored as 0 and 1.5 as 0.5; the usable caller
                // range is therefore 0 to 2.
                this.ThisSoundInstances[instance].Pitch = pitch - 1.0f;
            }
            catch (Exception e)
            {
                Log2.LogException(e, null);
            }
        }

        public void SetPitch(float pitch)
        {
            if (this.ThisSound == null)
            {
                Log2.ReportNotSetup(null);
                return;
            }

            if (!SetUpInstances(-1, true))
            {
                return;
            }

            try
            {
                foreach (var instance in this.ThisSoundInstances)
                {
                    instance.Pitch = pitch - 1.0f;
                }
            }
            catch (Exception e)
            {
                Log2.LogException(e, null);
            }
        }

        public float GetPitch(int instance = 0)
        {
            if (this.ThisSound == null)
            {
                Log2.ReportNotSetup(null);
                return 1.0f;
            }

            if (this.ThisSoundInstances == null)
            {
                return 1.0f;
            }

            if (!SetUpInstances(instance, false))
            {
                return 1.0f;
            }

            // Reverses the offset: a stored 0.5 reads back as 1.5; before instances exist the
            // method returns the neutral 1.0 without creating them.
            return this.ThisSoundInstances[instance].Pitch + 1.0f;
        }

        public bool IsLoaded()
        {
            return (this.ThisSound != null);
        }

        /// <summary>
        /// Can run more than once, since each step checks for null first; an exception while
        /// disposing one instance is swallowed so the remaining ones are still released.
        /// </summary>
        public void Release()
        {
            if (this.ThisSoundInstances != null)
            {
                for (int i = 0; i < this.ThisSoundInstances.Length; i++)
                {
                    if (this.ThisSoundInstances[i] != null)
                    {
                        try {
                            this.ThisSoundInstances[i].Dispose();
                            this.ThisSoundInstances[i] = null;
                        } catch {

                        }
                    }
                }
                this.ThisSoundInstances = null;
            }
            this.ThisSound = null;
        }
    }
}
