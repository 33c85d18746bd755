using System;

namespace XactDotNetPure
{
    /// <summary>
    /// Managed handle over a native sound bank; cues are looked up by name and prepared from it.
    /// </summary>
    public class SoundBank : IDisposable
    {
         internal IntPtr instance;
         internal AudioEngine audioEngine;

         /// <summary>
         /// Gets a value specifying whether or not a SoundBank is currently in use.
         /// </summary>
         public bool IsInUse 
         {
             get
             {
                 // Engine in-use bit; the engine reports it together with other state bits, so
                 // the float that XI_SOUNDBANK_GetState returns is turned back into bits first.
                 const UInt32 XACT_STATE_INUSE = 128;
                 float state = Imports.XI_SOUNDBANK_GetState(this.instance);
                 return ((UInt32)state & XACT_STATE_INUSE) != 0;
             }
         }

          private bool disposed = false;
         public bool IsDisposed
         {
             get
             {
                 return disposed;
             }
         }

         /// <summary>
         /// Loads a sound bank from a file
         /// </summary>
         public SoundBank(AudioEngine audioEngine, String filename)
         {
             if (audioEngine == null)
             {
                 throw new ArgumentNullException("audioEngine");
             }
             if (filename == null)
             {
                 throw new ArgumentNullException("filename");
             }
             this.audioEngine = audioEngine;
            // A zero handle means the sound bank file could not be loaded.
            this.instance = Imports.XI_SOUNDBANK_Create(audioEngine.instance, filename);
            if(this.instance == IntPtr.Zero)
            {
                throw new InvalidOperationException();
            }
         }

         /// <summary>
         /// Returns a prepared cue that the caller owns, so it can be positioned, played, paused or
         /// stopped later.
         /// </summary>
         public Cue GetCue(String name)
         {
             if (name == null)
             {
                 throw new ArgumentNullException("name");
             }

             UInt16 index = Imports.XI_SOUNDBANK_GetCueIndex(this.instance, name);
             // UInt16.MaxValue is the sentinel for a cue name that is not in this bank.
             if (index == UInt16.MaxValue)
             {
                 throw new InvalidOperationException();
             }
             // Flags and time offset of zero prepare the cue from its start.
             IntPtr cueInstance = Imports.XI_SOUNDBANK_Prepare(this.instance, index, 0, 0);

             return new Cue(this, name, cueInstance);
         }
    
         public void PlayCue(String name)
         {
             if (name == null)
             {
                 throw new ArgumentNullException("name");
             }

             UInt16 index = Imports.XI_SOUNDBANK_GetCueIndex(this.instance, name);
             if (index == UInt16.MaxValue)
             {
                 throw new InvalidOperationException();
             }
             // Plays without keeping a handle, so the cue cannot be stopped or positioned
             // afterwards.
             Imports.XI_SOUNDBANK_Play(this.instance, index, 0, 0);
         }

         /// <summary>
         /// Prepares, positions and plays a cue in one call; the 3D settings have to be applied
         /// before Play so the first output is already positioned.
         /// </summary>
         public void PlayCue(String name, XAudioListener listener, XAudioEmitter emitter)
         {
             if (name == null)
             {
                 throw new ArgumentNullException("name");
             }

             UInt16 index = Imports.XI_SOUNDBANK_GetCueIndex(this.instance, name);
             if (index == UInt16.MaxValue)
             {
                 throw new InvalidOperationException();
             }
             IntPtr cueInstance = Imports.XI_SOUNDBANK_Prepare(this.instance, index, 0, 0);

             // The Cue object is not returned, so the caller cannot control this instance later.
             Cue cue = new Cue(this, name, cueInstance);
             cue.Apply3D(listener, emitter);
             cue.Play();
         }


         public void Dispose()
         {
             Dispose(true);
             GC.SuppressFinalize(this);
         }

         /// <summary>
         /// Performs all cleaning for this SoundBank
         /// </summary>
         private void Dispose(bool disposing)
         {
             // Repeated calls are no-ops. Destroying the native bank also destroys its cues; once the
             // engine has shut down, it has already destroyed the bank.
             if (!this.disposed)
             {
                 if (this.audioEngine.instance != IntPtr.Zero)
                 {
                     Imports.XI_SOUNDBANK_Destroy(this.instance);
                 }
                 this.instance = IntPtr.Zero;
                 this.disposed = true;
             }
         }

    /// <summary>
    /// Use this when you wish to ensure cleanup of a SoundBank
    /// </summary>
         ~SoundBank()
         {
             Dispose(false);
         }
    }
}
