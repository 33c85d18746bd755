using System;

namespace XactDotNetPure
{
    /// <summary>
    /// Managed handle over a native wave bank; a wave bank has to be loaded before cues that use
    /// its waves can play.
    /// </summary>
    public class WaveBank
    {
        /// <summary>
        /// Native wave bank handle; it is nonzero from construction until Dispose.
        /// </summary>
        internal IntPtr instance;
        /// <summary>
        /// Holds the engine reference so the engine outlives this bank while the bank is reachable.
        /// </summary>
        internal AudioEngine engine;

        private bool disposed = false;
        /// <summary>
        /// Gets whether or not the WaveBank has been disposed.
        /// </summary>
        public bool IsDisposed
        {
            get
            {
                return this.disposed;
            }
        }

        /// <summary>
        /// Creates an in-memory wave bank from a file
        /// </summary>
        public WaveBank(AudioEngine audioEngine, String nonStreamingWaveBankFilename)
        {
            if (audioEngine == null)
            {
                throw new ArgumentNullException("audioEngine");
            }
            if (nonStreamingWaveBankFilename == null)
            {
                throw new ArgumentNullException("nonStreamingWaveBankFilename");
            }
            this.engine = audioEngine;
            // The engine must already be initialized, since its handle is used to create the bank.
            this.instance = Imports.XI_WAVEBANK_CreateInMemory(engine.instance, nonStreamingWaveBankFilename);
            // A zero handle means the native load failed, for example when the file is missing or
            // malformed.
            if (this.instance == IntPtr.Zero)
            {
                throw new InvalidOperationException();
            }
        }

        public WaveBank(AudioEngine audioEngine, String streamingWaveBankFilename,
            Int32 offset, Int16 packetsize)
        {
            if (audioEngine == null)
            {
                throw new ArgumentNullException("audioEngine");
            }
            if (streamingWaveBankFilename == null)
            {
                throw new ArgumentNullException("streamingWaveBankFilename");
            }
            this.engine = audioEngine;
            // offset and packetsize go to the native call unchanged and are not range-checked
            // here.
            this.instance = Imports.XI_WAVEBANK_CreateStreaming(engine.instance, streamingWaveBankFilename, offset, packetsize);
            if(this.instance == IntPtr.Zero)
            {
                throw new InvalidOperationException();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Releases the reference to the wave bank
        /// </summary>
        ~WaveBank()
        {
            Dispose(false);
        }

        /// <summary>
        /// Guarded by the disposed flag, so repeated Dispose calls, or Dispose followed by the
        /// finalizer, do nothing the second time.
        /// </summary>
        private void Dispose(Boolean disposing)
        {
            if (!this.disposed)
            {
                // Destroying the native bank also destroys the cues still playing from it, which the
                // game may hold, so a finalized bank is left for the engine's shutdown.
                if (disposing && this.engine.instance != IntPtr.Zero)
                {
                    Imports.XI_WAVEBANK_Destroy(this.instance);
                }
                this.instance = IntPtr.Zero;
                this.disposed = true;
            }
        }
    }
}
