/*
 * Loads the engine settings, two wave banks and a sound bank from the chosen folder, then plays
 * four demos in turn: a cue held by handle, a cue started without one, a cue under the Music
 * category at quarter volume, and a cue placed in 3D. Every wait loop calls engine.Update each 10
 * ms, because cue and bank states are read only between those calls. Cues, banks and the engine
 * are disposed last, in reverse order of creation.
 */
using System;
using System.IO;
using System.Threading;

namespace XactDotNetPure.Example
{
    /// <summary>
    /// Plays the demo content of the folder given as the first argument (content by default).
    /// </summary>
    class Program
    {
        static void Main(String[] args)
        {
            String folder = args.Length > 0 ? args[0] : "content";
            AudioEngine engine = new AudioEngine(Path.Combine(folder, "Demo.xgs"));
            WaveBank waveBank = new WaveBank(engine, Path.Combine(folder, "Demo.xwb"));
            WaveBank streamingWaveBank = new WaveBank(engine, Path.Combine(folder, "DemoStream.xwb"), 0, 64);
            SoundBank soundBank = new SoundBank(engine, Path.Combine(folder, "Demo.xsb"));

            Cue tone = soundBank.GetCue("Tone");
            PlayToEnd(engine, tone);

            soundBank.PlayCue("Chime");
            Console.WriteLine("Chime: playing without a handle");
            // PlayCue returns no Cue, so the bank's IsInUse flag is the only way to tell when
            // Chime has ended.
            while (soundBank.IsInUse)
            {
                engine.Update();
                Thread.Sleep(10);
            }
            Console.WriteLine("Chime: ended");

            AudioCategory music = engine.GetCategory("Music");
            music.SetVolume(0.25f);
            Console.WriteLine("Music volume: 0.25");
            Cue theme = soundBank.GetCue("Theme");
            PlayToEnd(engine, theme);

            XAudioListener listener = new XAudioListener();
            listener.Forward = new XVector3(0, 0, -1);
            listener.Up = new XVector3(0, 1, 0);
            XAudioEmitter emitter = new XAudioEmitter();
            emitter.Position = new XVector3(3, 0, 4);
            emitter.DopplerScale = 1;
            Cue positioned = soundBank.GetCue("Tone");
            positioned.Apply3D(listener, emitter);
            // The emitter sits at (3, 0, 4) and the listener's position is never set, so this
            // should print sqrt(9 + 16) = 5.
            Console.WriteLine("Tone at (3, 0, 4): Distance {0}", positioned.GetVariable("Distance"));
            PlayToEnd(engine, positioned);

            // Disposal runs in reverse order of creation, with the engine last.
            positioned.Dispose();
            theme.Dispose();
            tone.Dispose();
            soundBank.Dispose();
            streamingWaveBank.Dispose();
            waveBank.Dispose();
            engine.Dispose();
        }

        /// <summary>
        /// Plays the cue and calls Update until it ends, printing its state each time it changes.
        /// </summary>
        static void PlayToEnd(AudioEngine engine, Cue cue)
        {
            // Starts as null so that the first state seen always differs and is printed.
            String last = null;
            cue.Play();
            while (true)
            {
                engine.Update();
                // Flags are tested from stopped to playing, and the first one that holds wins; a
                // cue with none of them set is reported as prepared.
                String state = cue.IsStopped ? "stopped" : cue.IsPaused ? "paused" : cue.IsPlaying ? "playing" : "prepared";
                if (state != last)
                {
                    Console.WriteLine("{0}: {1}", cue.Name, state);
                    last = state;
                }
                // Tested after printing, so the final "stopped" line appears before the loop
                // exits.
                if (cue.IsStopped)
                {
                    return;
                }
                Thread.Sleep(10);
            }
        }
    }
}
