using System;

namespace XactDotNetPure
{
    /// <summary>
    /// Owns the native engine and the COM initialization of the thread that constructs it.
    /// </summary>
    public class AudioEngine : IDisposable 
    {
        internal IntPtr instance;
        /// <summary>
        /// Pointer returned by XI_ENGINE_InitHelper, shared by every Cue created from this engine's
        /// sound banks.
        /// </summary>
        internal IntPtr x3dInstance;
        /// <summary>
        /// Set when XI_CoInitializeEx succeeded, so Dispose knows there is a call to balance.
        /// </summary>
        private bool comInitialized;

        /// <summary>
        /// Initializes an Audio Engine object based on a settings file
        /// </summary>
        /// <param name="settingsFile"></param>
        public AudioEngine(String settingsFile)
        {
            if (settingsFile == null)
            {
                throw new ArgumentNullException("settingsFile");
            }

            // COM has to be initialized before the engine is created; Dispose makes the matching
            // uninitialize call when this one succeeds.
            HRESULT hr = Imports.XI_CoInitializeEx(IntPtr.Zero, (uint)COINIT.COINIT_MULTITHREADED);
            this.comInitialized = hr == HRESULT.S_OK || hr == HRESULT.S_FALSE;
            // Passing zero selects the default creation flags.
            this.instance = Imports.XI_XACT3CreateEngine(0);

            // Loads the settings file, which defines the categories and global variables that
            // later lookups resolve against.
            this.x3dInstance = Imports.XI_ENGINE_InitHelper(this.instance, settingsFile);
            // A zero pointer means the settings file could not be loaded.
            if (this.x3dInstance == IntPtr.Zero)
            {
                throw new InvalidOperationException();
            }
        }



        public float GetGlobalVariable(String name)
        {
            if (name == null)
            {
                throw new ArgumentNullException("name");
            }
            // The name is looked up again on every call; callers that use a variable often pay for
            // the lookup each time.
            UInt16 index = Imports.XI_ENGINE_GetGlobalVariableIndex(this.instance, name);
            // UInt16.MaxValue is the sentinel for a variable name that is not in the settings file.
            if (index == UInt16.MaxValue)
            {
                throw new InvalidOperationException();
            }
            return Imports.XI_ENGINE_GetGlobalVariable(this.instance, index);
        }

        public void SetGlobalVariable(String name, float value)
        {
            if (name == null)
            {
                throw new ArgumentNullException("name");
            }
            UInt16 index = Imports.XI_ENGINE_GetGlobalVariableIndex(this.instance, name);
            if (index == UInt16.MaxValue)
            {
                throw new InvalidOperationException();
            }
            Imports.XI_ENGINE_SetGlobalVariable(this.instance, index, value);
        }

         // Implement IDisposable.
         // Do not make this method virtual.
         // A derived class should not be able to override this method.
         public void Dispose ()
          {
             Dispose(true);
             GC.SuppressFinalize(this);
          }

         /// <summary>
         /// Please call this function before getter/setter methods
         /// </summary>
         public void Update()
         {
             // Must be called regularly, for example once per frame, so engine state and variables
             // stay current.
             Imports.XI_ENGINE_DoWork(this.instance);
         }


         // utilities to extend audio categories 

         /// <summary>
         /// Gets an audio category by its friendly name
         /// </summary>
         /// <param name="name"></param>
         /// <returns></returns>
         public AudioCategory GetCategory(String name)
         {
             // Copies a handle and index into a value struct; every copy refers to the same native
             // category.
             AudioCategory category = new AudioCategory();
             category.Engine = this;
             category.Name = name;
             category.XactCategory = Imports.XI_ENGINE_GetCategory(this.instance, name);
             // UInt16.MaxValue is the sentinel for a category name that is not in the settings
             // file.
             if(category.XactCategory == UInt16.MaxValue)
             {
                 throw new InvalidOperationException();
             }
             return category;
         }

         ~AudioEngine() 
         {
             // Finalizer calls Dispose(false)
             Dispose(false);
         }
         // The bulk of the clean-up code is implemented in Dispose(bool)
         public void Dispose(bool Disposing)
         {
             // Repeated calls find the handle cleared and do nothing.
             if (this.instance == IntPtr.Zero)
             {
                 return;
             }
             // Shutdown has to come before Release so audio stops while the handle is still valid.
             Imports.XI_ENGINE_ShutDown(this.instance);
             Imports.XI_ENGINE_Release(this.instance);

             this.instance = IntPtr.Zero;
             // The finalizer runs on the finalizer thread, which never initialized COM, so only an
             // explicit Dispose balances a successful initialize.
             if (Disposing && this.comInitialized)
             {
                 Imports.XI_CoUninitialize();
             }
         }
    }
}
