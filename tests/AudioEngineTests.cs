/*
 * Checks the engine against the Demo.xgs test settings: that it starts, updates and disposes, that
 * global variables round-trip, and that categories are found by name. Each test opens its own
 * engine.
 */
using System;
using Xunit;

namespace XactDotNetPure.Tests
{
    public class AudioEngineTests
    {
        [Fact]
        public void EngineStartsUpdatesAndDisposes()
        {
            AudioEngine engine = new AudioEngine(Content.File("Demo.xgs"));
            engine.Update();
            engine.Dispose();

            // A null path and a missing file fail in different ways.
            Assert.Throws<ArgumentNullException>(() => new AudioEngine(null));
            Assert.Throws<InvalidOperationException>(() => new AudioEngine(Content.File("None.xgs")));
        }

        [Fact]
        public void GlobalVariablesRoundTrip()
        {
            using (AudioEngine engine = new AudioEngine(Content.File("Demo.xgs")))
            {
                engine.SetGlobalVariable("Intensity", 0.25f);

                Assert.Equal(0.25f, engine.GetGlobalVariable("Intensity"));
                // SpeedOfSound is never set in this test, so 343.5 is the value read from the
                // settings file.
                Assert.Equal(343.5f, engine.GetGlobalVariable("SpeedOfSound"));
                Assert.Throws<ArgumentNullException>(() => engine.GetGlobalVariable(null));
                Assert.Throws<ArgumentNullException>(() => engine.SetGlobalVariable(null, 1f));
                // A name the settings do not define fails on both get and set.
                Assert.Throws<InvalidOperationException>(() => engine.GetGlobalVariable("Loudness"));
                Assert.Throws<InvalidOperationException>(() => engine.SetGlobalVariable("Loudness", 1f));
            }
        }

        [Fact]
        public void CategoriesAreFoundByName()
        {
            using (AudioEngine engine = new AudioEngine(Content.File("Demo.xgs")))
            {
                Assert.Equal("Music", engine.GetCategory("Music").Name);
                // An unknown category name throws rather than returning null.
                Assert.Throws<InvalidOperationException>(() => engine.GetCategory("Speech"));
            }
        }
    }
}
