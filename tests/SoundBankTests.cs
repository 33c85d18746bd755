/*
 * Tests cue playback, cue variables, categories, 3D placement and disposal against the demo banks.
 * xUnit builds a new instance for each test, so the constructor loads a fresh engine, both wave
 * banks and the sound bank every time, and Dispose afterwards disposes only the engine. Each state
 * change that depends on playback is awaited through Content.WaitFor, which calls Update until the
 * condition holds or five seconds pass.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Xunit;

namespace XactDotNetPure.Tests
{
    public class SoundBankTests : IDisposable
    {
        private readonly AudioEngine engine;
        private readonly WaveBank waveBank;
        private readonly WaveBank streamingWaveBank;
        private readonly SoundBank soundBank;

        public SoundBankTests()
        {
            this.engine = new AudioEngine(Content.File("Demo.xgs"));
            this.waveBank = new WaveBank(this.engine, Content.File("Demo.xwb"));
            // The disposal test expects DemoStream.xwb to stay open in this process until this
            // bank is disposed.
            this.streamingWaveBank = new WaveBank(this.engine, Content.File("DemoStream.xwb"), 0, 64);
            this.soundBank = new SoundBank(this.engine, Content.File("Demo.xsb"));
        }

        public void Dispose()
        {
            this.engine.Dispose();
        }

        [Fact]
        public void MissingBankFilesAreRejected()
        {
            Assert.Throws<InvalidOperationException>(() => new WaveBank(this.engine, Content.File("None.xwb")));
            Assert.Throws<InvalidOperationException>(() => new WaveBank(this.engine, Content.File("None.xwb"), 0, 64));
            Assert.Throws<InvalidOperationException>(() => new SoundBank(this.engine, Content.File("None.xsb")));
        }

        [Fact]
        public void CuePlaysPausesResumesAndStops()
        {
            Cue cue = this.soundBank.GetCue("Tone");
            Assert.True(cue.IsPrepared);

            cue.Play();
            Assert.True(cue.IsPlaying);
            Assert.True(this.soundBank.IsInUse);
            // Calling Play on a cue that is already playing throws.
            Assert.Throws<InvalidOperationException>(() => cue.Play());

            cue.Pause();
            Assert.True(cue.IsPaused);
            cue.Resume();
            Assert.True(cue.IsPlaying);
            Assert.False(cue.IsPaused);

            cue.Stop(AudioStopOptions.Immediate);
            // Stop is immediate, yet IsStopped is still awaited through Update calls, and the
            // bank's IsInUse only clears after that as well.
            Assert.True(Content.WaitFor(this.engine, () => cue.IsStopped));
            Assert.True(Content.WaitFor(this.engine, () => !this.soundBank.IsInUse));
        }

        [Fact]
        public void CueLeftAloneEndsStopped()
        {
            Cue cue = this.soundBank.GetCue("Tone");
            cue.Play();

            Assert.True(Content.WaitFor(this.engine, () => cue.IsStopped));
            // Looking up a cue name that the bank does not hold throws.
            Assert.Throws<InvalidOperationException>(() => this.soundBank.GetCue("Silence"));
        }

        [Fact]
        public void StreamingCuePlaysToItsEnd()
        {
            Cue cue = this.soundBank.GetCue("Theme");
            Stopwatch watch = Stopwatch.StartNew();
            cue.Play();

            Assert.True(Content.WaitFor(this.engine, () => cue.IsStopped));
            // The elapsed time between Play and the stopped state must fall between 1.4 and 3.0
            // seconds. This shows that Theme neither ends at once nor plays past its length, and
            // it stays below the five-second WaitFor limit.
            Assert.InRange(watch.Elapsed.TotalSeconds, 1.4, 3.0);
        }

        [Fact]
        public void PlayCueUsesTheBankUntilTheCueEnds()
        {
            // With no Cue handle returned, IsInUse is the only way to see that the cue is playing
            // and when it ends.
            this.soundBank.PlayCue("Chime");

            Assert.True(this.soundBank.IsInUse);
            Assert.True(Content.WaitFor(this.engine, () => !this.soundBank.IsInUse));
        }

        [Fact]
        public void CueVariablesRoundTrip()
        {
            Cue cue = this.soundBank.GetCue("Tone");
            cue.SetVariable("Gain", 0.25f);

            Assert.Equal(0.25f, cue.GetVariable("Gain"));
            Assert.Throws<ArgumentNullException>(() => cue.SetVariable(null, 1f));
            Assert.Throws<ArgumentNullException>(() => cue.GetVariable(null));
        }

        [Fact]
        public void CategoryPausesResumesAndStopsItsCues()
        {
            AudioCategory music = this.engine.GetCategory("Music");
            Cue cue = this.soundBank.GetCue("Theme");
            cue.Play();

            // The category acts on the Theme cue playing under it; each resulting cue state is
            // awaited through Update.
            music.Pause();
            Assert.True(Content.WaitFor(this.engine, () => cue.IsPaused));
            music.Resume();
            Assert.True(Content.WaitFor(this.engine, () => !cue.IsPaused && cue.IsPlaying));
            music.Stop(AudioStopOptions.Immediate);
            Assert.True(Content.WaitFor(this.engine, () => cue.IsStopped));
        }

        [Fact]
        public void Apply3DPositionsTheCue()
        {
            Cue cue = this.soundBank.GetCue("Tone");
            XAudioListener listener = Listener();
            XAudioEmitter emitter = new XAudioEmitter();
            emitter.Position = new XVector3(3, 0, 4);

            cue.Apply3D(listener, emitter);

            // The listener is at the origin and the emitter at (3, 0, 4), so the Distance variable
            // should be sqrt(9 + 16) = 5, checked to 3 decimal places.
            Assert.Equal(5f, cue.GetVariable("Distance"), 3);
            Assert.Throws<ArgumentNullException>(() => cue.Apply3D(null, emitter));
            Assert.Throws<ArgumentNullException>(() => cue.Apply3D(listener, null));
        }

        [Fact]
        public void PlayCuePlaysPositioned()
        {
            XAudioEmitter emitter = new XAudioEmitter();
            emitter.Position = new XVector3(3, 0, 0);

            // The listener and emitter are referenced only by this call. Forcing a collection and
            // running finalizers before the check shows that the bank stays in use once they are
            // unreferenced.
            this.soundBank.PlayCue("Tone", Listener(), emitter);
            GC.Collect();
            GC.WaitForPendingFinalizers();

            Assert.True(this.soundBank.IsInUse);
        }

        /// <summary>
        /// A listener at the origin facing (0,0,-1) with up (0,1,0).
        /// </summary>
        private static XAudioListener Listener()
        {
            XAudioListener listener = new XAudioListener();
            listener.Forward = new XVector3(0, 0, -1);
            listener.Up = new XVector3(0, 1, 0);
            return listener;
        }

        [Fact]
        public void DisposeMarksCueAndBanksDisposed()
        {
            Cue cue = this.soundBank.GetCue("Tone");
            cue.Play();
            cue.Dispose();
            // Disposing a playing cue clears the bank's IsInUse at once, with no Update call in
            // between.
            Assert.False(this.soundBank.IsInUse);
            this.soundBank.Dispose();
            this.waveBank.Dispose();
            // The streaming bank's file is still open until that bank is disposed, and it is gone
            // from the list afterwards.
            Assert.Contains("DemoStream.xwb", OpenFiles());
            this.streamingWaveBank.Dispose();

            Assert.True(cue.IsDisposed);
            Assert.True(this.soundBank.IsDisposed);
            Assert.True(this.waveBank.IsDisposed);
            Assert.DoesNotContain("DemoStream.xwb", OpenFiles());
        }

        /// <summary>
        /// The names of the files that this process holds open.
        /// </summary>
        private static String[] OpenFiles()
        {
            // Each entry under /proc/self/fd is a link to a file this process holds open, so this
            // helper works only where that Linux directory exists.
            return Directory.GetFiles("/proc/self/fd").Select(fd => Path.GetFileName(new FileInfo(fd).LinkTarget)).ToArray();
        }
    }
}
