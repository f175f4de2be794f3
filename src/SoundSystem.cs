using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Media;
using Megalopolis.Sound;

namespace Megalopolis
{
    /// <summary>
    /// Plays the game's sound effects and the menu music through XACT, and sets the volume of
    /// the effects and of the music. The in-game music is a Song on the MediaPlayer. The state
    /// is static, so the volume and pause calls work without the instance.
    /// </summary>
    public class SoundSystem
    {
        #region Fields

        /// <summary>
        /// Highest volume step. The settings menu offers the steps 0 to 5.
        /// </summary>
        const int MaximumVolume = 5;

        static AudioEngine audioEngine;
        static WaveBank waveBank;
        static SoundBank soundBank;

        /// <summary>
        /// The effects play in XACT's default category, the menu music in its music category.
        /// </summary>
        static AudioCategory defaultCategory;
        static AudioCategory musicCategory;

        /// <summary>
        /// The volume steps, kept so the constructor starts with the current ones.
        /// </summary>
        static int defaultVolume = GlobalSettings.defaultSoundVolume;
        static int musicVolume = GlobalSettings.defaultMusicVolume;

        /// <summary>
        /// Every cue Play2DCue started that has not stopped yet.
        /// </summary>
        static List<Cue> cues2D = new List<Cue>();

        /// <summary>
        /// The in-game cues PauseAllIngameCues paused, resumed by ResumeAllIngameCues.
        /// </summary>
        static List<Cue> pausedIngameCues = new List<Cue>();

        /// <summary>
        /// True from the first pause until the resume. The pause runs every frame while the game
        /// is inactive; only the first call pauses, so the cues of the menu shown meanwhile play.
        /// </summary>
        static bool ingameCuesPaused;

        #endregion

        #region Initialization

        /// <summary>
        /// Opens the XACT engine and banks and sets the volumes of the current steps.
        /// </summary>
        public SoundSystem()
        {
            audioEngine = new AudioEngine(SoundFiles.Settings);
            waveBank = new WaveBank(audioEngine, SoundFiles.WaveBank);
            soundBank = new SoundBank(audioEngine, SoundFiles.SoundBank);

            defaultCategory = audioEngine.GetCategory("Default");
            musicCategory = audioEngine.GetCategory("Music");

            SetDefaultVolume(defaultVolume);
            SetMusicVolume(musicVolume);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Updates the audio engine and lets go of the cues that have stopped.
        /// </summary>
        public void Update()
        {
            audioEngine.Update();

            for (int i = cues2D.Count - 1; i >= 0; i--)
            {
                if (cues2D[i].IsStopped || cues2D[i].IsDisposed)
                {
                    cues2D[i].Dispose();
                    cues2D.RemoveAt(i);
                }
            }
        }

        /// <summary>
        /// Plays the cue of the given name and hands it back, so the caller can stop it.
        /// </summary>
        public Cue Play2DCue(string cueName)
        {
            Cue cue = soundBank.GetCue(cueName);
            cue.Play();
            cues2D.Add(cue);

            return cue;
        }

        /// <summary>
        /// Plays the cue named by the Sounds value.
        /// </summary>
        public Cue Play2DCue(Sounds sound)
        {
            return Play2DCue(sound.ToString());
        }

        /// <summary>
        /// Stops and disposes every cue that Play2DCue started. A pause still on ends with them.
        /// </summary>
        public void DisposeAll2DCues()
        {
            foreach (Cue cue in cues2D)
            {
                if (!cue.IsDisposed)
                {
                    cue.Stop(AudioStopOptions.Immediate);
                    cue.Dispose();
                }
            }

            cues2D.Clear();
            pausedIngameCues.Clear();
            ingameCuesPaused = false;
        }

        /// <summary>
        /// Stops the cue at once. A null or finished cue is passed over.
        /// </summary>
        public void StopSoundCueImmediately(Cue cue)
        {
            if (cue != null && !cue.IsDisposed)
            {
                cue.Stop(AudioStopOptions.Immediate);
            }
        }

        /// <summary>
        /// Sets the volume of the sound effects, a step from 0 to 5.
        /// </summary>
        public static void SetDefaultVolume(int volume)
        {
            defaultVolume = volume;

            if (audioEngine != null)
            {
                defaultCategory.SetVolume((float)volume / MaximumVolume);
            }
        }

        /// <summary>
        /// Sets the volume of the music, a step from 0 to 5: the menu music in XACT and the
        /// in-game song on the MediaPlayer.
        /// </summary>
        public static void SetMusicVolume(int volume)
        {
            musicVolume = volume;

            if (audioEngine != null)
            {
                musicCategory.SetVolume((float)volume / MaximumVolume);
            }

            MediaPlayer.Volume = (float)volume / MaximumVolume;
        }

        /// <summary>
        /// Pauses the cues that play while the game is left for a menu. Calls after the first,
        /// until the resume, change nothing.
        /// </summary>
        public static void PauseAllIngameCues()
        {
            if (ingameCuesPaused)
                return;

            foreach (Cue cue in cues2D)
            {
                if (cue.IsPlaying && !cue.IsPaused)
                {
                    cue.Pause();
                    pausedIngameCues.Add(cue);
                }
            }

            ingameCuesPaused = true;
        }

        /// <summary>
        /// Resumes the cues PauseAllIngameCues paused.
        /// </summary>
        public static void ResumeAllIngameCues()
        {
            foreach (Cue cue in pausedIngameCues)
            {
                if (!cue.IsDisposed)
                {
                    cue.Resume();
                }
            }

            pausedIngameCues.Clear();
            ingameCuesPaused = false;
        }

        #endregion
    }
}

namespace Megalopolis.Sound
{
    /// <summary>
    /// The XACT files of the sound project, which the sound system opens.
    /// </summary>
    internal static class SoundFiles
    {
        public const string Settings = "Content\\Sound\\Megalopolis.xgs";
        public const string WaveBank = "Content\\Sound\\Megalopolis.xwb";
        public const string SoundBank = "Content\\Sound\\Megalopolis.xsb";
    }
}
