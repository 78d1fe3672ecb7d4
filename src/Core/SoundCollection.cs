/*
 * Keeps a list of sound-effect slots that callers address by the integer index returned when a
 * sound is added. LoadAsset and LoadFile both go through AddSoundSource, which loads a
 * SoundEffectPlayer with a requested instance count and appends it only on success. Play,
 * SetVolume, GetPitch and SetPitch check the index and hand off to the nested SoundSlot, which
 * either always uses instance 0 or rotates through instances so overlapping plays of one sound use
 * different SoundEffectInstances. Every player shares the MusicPlayer given to the constructor,
 * whose CanPlay gate controls effect playback.
 */
using System;
using System.Collections.Generic;

using Hud;
using App;

namespace Core
{
    /// <summary>
    /// Provides a container for sounds.
    /// </summary>
    public class SoundCollection
    {
        private AppGame game;
        private MusicPlayer soundEngine;
        private List<SoundSlot> sounds;

        public SoundCollection(AppGame p, MusicPlayer soundEngine)
        {
            Log2.Assert(p != null, "No program.");
            Log2.Assert(soundEngine != null, "No sound engine.");

            this.game = p;
            this.soundEngine = soundEngine;
            this.sounds = new List<SoundSlot>();
        }

        /// <summary>
        /// Unload all sounds and effects from memory.
        /// </summary>
        public void UnloadAll()
        {
            // Each player's instances are disposed through Release before the list is cleared, so
            // every index handed out earlier stops referring to anything.
            for (int i = 0; i < this.sounds.Count; i++)
            {
                if (this.sounds[i].sound != null)
                {
                    this.sounds[i].sound.Release();
                }
            }

            this.sounds.Clear();

            // The collection is forced right after the references are dropped; any exception from
            // it is swallowed.
            try
            {
                GC.Collect();
            }
            catch
            {

            }
        }

        /// <summary>
        /// Add a new sound from its asset name (pipeline content).
        /// </summary>
        /// <returns>The number of the sound, or -1 on error.</returns>
        public int LoadAsset(string fileName, int loadCallNumber = MusicPlayer.DefaultPlayCount)
        {
            // Same extension stripping as MusicPlayer.Load4: sfx/jump.wav is loaded as the asset
            // sfx/jump.
            if (StringExtensions.IsNotNullOrEmpty(PathUtil.GetExtension(fileName, false)))
            {
                return AddSoundSource(PathUtil.GetPathWithoutExtension(fileName, false), true, loadCallNumber);
            }
            return AddSoundSource(fileName, true, loadCallNumber);
        }

        /// <summary>
        /// Add a new sound from its file.
        /// </summary>
        /// <returns>The number of the sound, or -1 on error.</returns>
        public int LoadFile(string file, int loadCallNumber = MusicPlayer.DefaultPlayCount)
        {
            return AddSoundSource(file, false, loadCallNumber);
        }

        private int AddSoundSource(string file, bool content, int loadCallNumber)
        {
            // The slot's single flag comes from the same count the player loads with: a count of 1
            // makes it single, any other count makes it rotate.
            SoundSlot sound = new SoundSlot(loadCallNumber);

            sound.sound = new SoundEffectPlayer(
                this.game,
                this.soundEngine,
                false);

            // On failure nothing is added and -1 is returned, so indices stay dense: the n-th
            // successful load since the last UnloadAll gets index n-1.
            if (!sound.sound.Load2(file, content, loadCallNumber))
            {
                return -1;
            }

            this.sounds.Add(sound);

            return (this.sounds.Count - 1);
        }

        /// <summary>
        /// Get the number of loaded sounds.
        /// </summary>
        public int GetSoundCount()
        {
            return (this.sounds.Count);
        }

        /// <summary>
        /// Play the sound.
        /// </summary>
        public bool Play(int num, bool loop = false)
        {
            if (num < 0 || num >= this.sounds.Count)
            {
                Log2.Error("Bad sound num: " + num + " (" + this.sounds.Count + ").");
                return false;
            }
            // Overload choice matters: PlayNext(false) plays once, while the argument-less call
            // binds to the parameterless PlayNext() rather than the optional-parameter overload,
            // and so plays looped.
            if (!loop)
            {
                return this.sounds[num].PlayNext(false);
            }
            return this.sounds[num].PlayNext();
        }

        /// <summary>
        /// Adjust the volume of the sound.
        /// </summary>
        /// <param name="num"></param>
        public void SetVolume(int num, float v)
        {
            if (num < 0 || num >= this.sounds.Count)
            {
                Log2.Error("Bad sound num: " + num + " (" + this.sounds.Count + ").");
                return;
            }
            this.sounds[num].SetVolume(v);
        }

        /// <summary>
        /// Get the pitch of the sound.
        /// </summary>
        public float GetPitch(int num)
        {
            if (num < 0 || num >= this.sounds.Count)
            {
                Log2.Error("Bad sound num: " + num + " (" + this.sounds.Count + ").");
                // An out-of-range index logs and returns 1.0, while a slot without a player
                // returns 0 from SoundSlot.GetPitch.
                return 1.0f;
            }

            return this.sounds[num].GetPitch();
        }

        /// <summary>
        /// Adjust the pitch of the sound.
        /// </summary>
        /// <param name="num"></param>
        public void SetPitch(int num, float p)
        {
            if (num < 0 || num >= this.sounds.Count)
            {
                Log2.Error("Bad sound num: " + num + " (" + this.sounds.Count + ").");
                return;
            }
            this.sounds[num].SetPitch(p);
        }

        /// <summary>
        /// Convenience function.
        /// </summary>
        public void Clear()
        {
            UnloadAll();
        }

        /// <summary>
        /// Pairs one SoundEffectPlayer with a rotation position; isSingle is fixed at construction.
        /// </summary>
        private class SoundSlot
        {
            public SoundSlot()
            {
                currentIndex = 0;
                isSingle = false;
            }

            public SoundSlot(int loops)
            {
                currentIndex = 0;
                isSingle = (loops == MusicPlayer.DefaultPlayCount);
            }

            public bool PlayNext(bool loop = false)
            {
                if (this.sound == null)
                {
                    Log2.ReportNotSetup(null);
                    return false;
                }

                // Single slots always use instance 0 and never move currentIndex.
                if (this.isSingle)
                {
                    return loop ? this.sound.PlayLooped(0) : this.sound.Play2(0);
                }
                
                // An out-of-range position is logged and reset to 0 rather than failing the play.
                if (this.currentIndex < 0 || this.currentIndex >= this.sound.GetInstanceCount())
                {
                    Log2.Error("Bad current sound: " + this.currentIndex);
                    this.currentIndex = 0;
                }

                if (loop)
                {
                    if (!this.sound.PlayLooped(this.currentIndex))
                    {
                        return false;
                    }
                }
                else if (!this.sound.Play2(this.currentIndex))
                {
                    return false;
                }

                // Advances only after a successful play and wraps at the instance count: with 3
                // instances successive calls use 0, 1, 2, 0.
                this.currentIndex++;

                if (this.currentIndex >= this.sound.GetInstanceCount())
                {
                    this.currentIndex = 0;
                }

                return true;
            }

            public bool PlayNext()
            {
                return PlayNext(true);
            }

            public void SetVolume(float vol)
            {
                // A single slot sets volume on instance 0 only; a rotating slot uses the
                // all-instances overload so every instance it cycles through gets the same volume.
                if (this.isSingle)
                {
                    if (this.sound != null)
                    {
                        this.sound.SetVolume(vol, 0);
                    }
                    return;
                }

                if (this.sound != null)
                {
                    this.sound.SetVolume(vol);
                }
            }

            public void SetPitch(float p)
            {
                // Pitch follows the same single-versus-all split as SetVolume.
                if (this.isSingle)
                {
                    if (this.sound != null)
                    {
                        this.sound.SetPitch(p, 0);
                    }
                    return;
                }

                if (this.sound != null)
                {
                    this.sound.SetPitch(p);
                }
            }

            public float GetPitch()
            {
                if (this.sound == null)
                {
                    Log2.ReportNotSetup(null);
                    return 0;
                }

                // Pitch is read from instance 0 only, which for a rotating slot matches the others
                // only when SetPitch has set them all.
                return this.sound.GetPitch(0);
            }

            public SoundEffectPlayer sound;
            public int currentIndex;
            public bool isSingle;
        }
    }
}
