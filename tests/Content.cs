using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Xunit;

// Each test opens its own engine on the one audio device, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace XactDotNetPure.Tests
{
    /// <summary>
    /// The demo content that content/make_content.py writes, copied beside the test assembly.
    /// </summary>
    static class Content
    {
        public static String File(String name)
        {
            return Path.Combine(AppContext.BaseDirectory, "content", name);
        }

        /// <summary>
        /// Calls Update until the condition holds; false when it still doesn't after the time given.
        /// </summary>
        public static bool WaitFor(AudioEngine engine, Func<bool> condition, double seconds = 5)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (!condition())
            {
                if (watch.Elapsed.TotalSeconds > seconds)
                {
                    return false;
                }
                engine.Update();
                Thread.Sleep(10);
            }
            return true;
        }
    }
}
