using System;
using System.Runtime.InteropServices;

namespace XactDotNetPure
{
    /// <summary>
    /// Managed wrapper over one prepared native cue.
    /// </summary>
    public class Cue : IDisposable
    {
        /// <summary>
        /// Captured at construction; if the engine is disposed, these pointers go stale.
        /// </summary>
        private readonly IntPtr x3dInstance;
        private readonly IntPtr engineInstance;

        #region getters/setters
        internal IntPtr instance { get; set; }

        internal SoundBank soundBank { get; set; }

        #endregion

        #region declarations

        // The Dispose(bool) method is called by Dispose() and the finalizer.

        private bool disposed = false;
        public bool IsDisposed
        {
            get
            {
                return disposed;
            }
        }

        /// <summary>
        /// Each state property makes its own native call, so checking several of them is not one
        /// atomic snapshot.
        /// </summary>
        public bool IsCreated
        {
            get
            {
                XACT_CUESTATE state = (XACT_CUESTATE)Imports.XI_CUE_GetState(this.instance);
                return ((state & XACT_CUESTATE.XACT_CUESTATE_CREATED) != 0);
            }
        }

        public bool IsPaused
        {
            get
            {
                XACT_CUESTATE state = (XACT_CUESTATE)Imports.XI_CUE_GetState(this.instance);
                return ((state & XACT_CUESTATE.XACT_CUESTATE_PAUSED) != 0);
            }
        }

        public bool IsPlaying
        {
            get
            {
                XACT_CUESTATE state = (XACT_CUESTATE)Imports.XI_CUE_GetState(this.instance);
                return ((state & XACT_CUESTATE.XACT_CUESTATE_PLAYING) != 0);
            }
        }

        public bool IsPrepared
        {
            get
            {
                XACT_CUESTATE state = (XACT_CUESTATE)Imports.XI_CUE_GetState(this.instance);
                return ((state & XACT_CUESTATE.XACT_CUESTATE_PREPARED) != 0);
            }
        }

        public bool IsPreparing
        {
            get
            {
                XACT_CUESTATE state = (XACT_CUESTATE)Imports.XI_CUE_GetState(this.instance);
                return ((state & XACT_CUESTATE.XACT_CUESTATE_PREPARING) != 0);
            }
        }

        public bool IsStopped
        {
            get
            {
                XACT_CUESTATE state = (XACT_CUESTATE)Imports.XI_CUE_GetState(this.instance);
                return ((state & XACT_CUESTATE.XACT_CUESTATE_STOPPED) != 0);
            }
        }

        public bool IsStopping
        {
            get
            {
                XACT_CUESTATE state = (XACT_CUESTATE)Imports.XI_CUE_GetState(this.instance);
                return ((state & XACT_CUESTATE.XACT_CUESTATE_STOPPING) != 0);
            }
        }

        public String Name { get; set; }

        #endregion

        /// <summary>
        /// Wraps a prepared cue of a sound bank
        /// </summary>
        /// <param name="soundBankInstance"></param>
        /// <param name="name"></param>
        /// <param name="cueInstance"></param>
        internal Cue(SoundBank soundBankInstance, String name, IntPtr cueInstance)
        {
            this.soundBank = soundBankInstance;
            this.instance = cueInstance;
            this.Name = name;
            this.engineInstance = this.soundBank.audioEngine.instance;
            this.x3dInstance = this.soundBank.audioEngine.x3dInstance;
        }


        /// <summary>
        /// Copies each vector into unmanaged memory and makes one native call to calculate and
        /// apply the 3D settings.
        /// </summary>
        public void Apply3D(XAudioListener listener, XAudioEmitter emitter)
        {
            if(listener == null)
            {
                throw new ArgumentNullException("listener");
            }
            if(emitter == null)
            {
                throw new ArgumentNullException("emitter");
            }

            // because of strange marshaling need these
            IntPtr listenForward = Marshal.AllocHGlobal(Marshal.SizeOf(listener.Forward.vect));
            IntPtr listenUp = Marshal.AllocHGlobal(Marshal.SizeOf(listener.Up.vect));
            IntPtr listenPosition = Marshal.AllocHGlobal(Marshal.SizeOf(listener.Position.vect));
            IntPtr listenVelocity = Marshal.AllocHGlobal(Marshal.SizeOf(listener.Velocity.vect));

            IntPtr emitForward = Marshal.AllocHGlobal(Marshal.SizeOf(emitter.Forward.vect));
            IntPtr emitUp = Marshal.AllocHGlobal(Marshal.SizeOf(emitter.Up.vect));
            IntPtr emitPosition = Marshal.AllocHGlobal(Marshal.SizeOf(emitter.Position.vect));
            IntPtr emitVelocity = Marshal.AllocHGlobal(Marshal.SizeOf(emitter.Velocity.vect));

            try
            {
                Marshal.StructureToPtr(listener.Forward.vect, listenForward, false);
                Marshal.StructureToPtr(listener.Up.vect, listenUp, false);
                Marshal.StructureToPtr(listener.Position.vect, listenPosition, false);
                Marshal.StructureToPtr(listener.Velocity.vect, listenVelocity, false);

                Marshal.StructureToPtr(emitter.Forward.vect, emitForward, false);
                Marshal.StructureToPtr(emitter.Up.vect, emitUp, false);
                Marshal.StructureToPtr(emitter.Position.vect, emitPosition, false);
                Marshal.StructureToPtr(emitter.Velocity.vect, emitVelocity, false);


            }catch(Exception e)
            {
                Console.Write(String.Format("Exception Handler: {0}", e));
            }
            // Runs even if the copy step above threw, in which case some blocks hold uninitialized
            // data.
            HRESULT res = Imports.XI_XNAApply3D(this.instance, this.engineInstance, this.x3dInstance,
                listenForward, listenPosition, listenUp, listenVelocity, emitter.DopplerScale,
                emitForward, emitPosition, emitUp, emitVelocity);

            try
            {
                Marshal.FreeHGlobal(listenForward);
                Marshal.FreeHGlobal(listenUp);
                Marshal.FreeHGlobal(listenPosition);
                Marshal.FreeHGlobal(listenVelocity);
                Marshal.FreeHGlobal(emitForward);
                Marshal.FreeHGlobal(emitUp);
                Marshal.FreeHGlobal(emitPosition);
                Marshal.FreeHGlobal(emitVelocity);
            }catch(Exception e)
            {
                Console.Write(String.Format("Exception Handler: {0}", e));
            }
            // Any result but S_OK is a failure; it is raised once the blocks above are freed.
            if (HRESULT.S_OK != res)
            {
                throw new InvalidOperationException();
            }

        }

        /// <summary>
        /// Plays the Audio Cue
        /// </summary>
        public void Play()
        {
            // Playing a cue that is already playing is rejected before the native call.
            if (this.IsPlaying)
            {
                throw new InvalidOperationException();
            }
            HRESULT res = Imports.XI_CUE_Play(this.instance);
            // Any result but S_OK is a failure.
            if (res != HRESULT.S_OK)
            {
                throw new InvalidOperationException(String.Format("The cue {0} doesn't exist", this.Name));
            }    
        }

        /// <summary>
        /// Please call the Resume() function to resume play
        /// </summary>
        public void Pause()
        {
            Imports.XI_CUE_Pause(this.instance, true);
        }

        /// <summary>
        /// Please call the Pause() function in order to pause the sound 
        /// </summary>
        public void Resume()
        {
            Imports.XI_CUE_Pause(this.instance, false);
        }

        public void Stop(AudioStopOptions options)
        {
            Imports.XI_CUE_Stop(this.instance, (UInt64)options);
        }

        /// <summary>
        /// Use this function to get an audio variable
        /// </summary>
        /// <param name="name"> the name of the sound variable</param>
        /// <returns> the value of the variable </returns>
        public float GetVariable(String name)
        {
            if (name == null)
            {
                throw new ArgumentNullException("name");
            }
            UInt16 idx = Imports.XI_CUE_GetVariableIndex(this.instance, name);
            // UInt16.MaxValue is the sentinel for a variable name that the cue does not define.
            if (idx == UInt16.MaxValue)
            {
                throw new InvalidOperationException();
            }

            return Imports.XI_CUE_GetVariable(this.instance, idx);
            
        }

        public void SetVariable(String name, float value)
        {
            if (name == null)
            {
                throw new ArgumentNullException();
            }
            UInt16 idx = Imports.XI_CUE_GetVariableIndex(this.instance, name);
            if (idx == UInt16.MaxValue)
            {
                throw new InvalidOperationException();
            }

            Imports.XI_CUE_SetVariable(this.instance, idx, value);
        }


        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Disposes of the object
        /// </summary>
        /// <param name="disposing"></param>
        private void Dispose(bool disposing)
        {
            // Repeated calls are no-ops. A finalized cue may still be sounding, as the one that
            // PlayCue positions does, so it is left for its sound bank or engine to destroy, as is
            // one that they have already destroyed.
            if (!this.disposed)
            {
                if (disposing && !this.soundBank.IsDisposed && this.soundBank.audioEngine.instance != IntPtr.Zero)
                {
                    Imports.XI_CUE_Destroy(this.instance);
                }
                this.instance = IntPtr.Zero;
                this.disposed = true;
            }
        }

        /// <summary>
        /// Releases the reference to the cue instance
        /// </summary>
        ~Cue()
        {
            Dispose(false);
        }

    }
}
