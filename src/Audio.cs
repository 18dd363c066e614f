using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;

namespace Centroid
{
    /// <summary>
    /// Wraps an XACT engine; only the most recently played cue is kept for pause, resume and stop.
    /// </summary>
    public class Audio
    {
         
        AudioEngine audio;
        WaveBank wavebank;
        SoundBank soundbank;
        Cue thecue;
        AudioCategory category;

        public Audio(Game game, string xgs, string xwb, string xsb)
        {
            audio = new AudioEngine(xgs);
            wavebank = new WaveBank(audio, xwb);
            soundbank = new SoundBank(audio, xsb);
        }
        public void PlaySound(string theSound)
        {
            //create a sound cue from its name
            thecue = soundbank.GetCue(theSound);

            //play the sound
            if (thecue != null)
            {
                if (!thecue.IsPlaying)
                    thecue.Play();
            }

        }
        public void PauseSound()
        {
            //if the soundcue is initialized....
            if (thecue != null)
            {
                //pause it.
                if (thecue.IsPlaying)
                    thecue.Pause();
            }
        }

        public void ResumeSound()
        {
            //if the soundcue is initialized...
            if (thecue != null)
            {
                //resume it.
                if (thecue.IsPaused)
                    thecue.Resume();
            }
        }
        public void StopSound()
        {
            //if the soundcue is initialized...
            if (thecue != null)
            {
                //stop it.
                if (thecue.IsPaused || thecue.IsPlaying)
                    thecue.Stop(AudioStopOptions.AsAuthored);
            }
        }
        public void SetSoundLevel(string soundCategory,float level)
        {
            // Takes 0 to 100; for example, 75 becomes 0.75.
            float fLevel = level/100;//Convert to decimal percentage
            category = audio.GetCategory(soundCategory);//Set sound category
            category.SetVolume(fLevel);//Set its level
        }

        public void Update()
        {
            //update the audio engine.  This is needed for in-dept features like 3D sound and
            //cue state checking.
            audio.Update();
        }
    }
}
