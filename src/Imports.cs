/*
 * Declares the native entry points that the wrapper classes call, all resolved from one library
 * with ANSI string marshaling. Engine, wave bank, sound bank and cue handles come back as opaque
 * IntPtr values that callers store and pass back into the matching calls. Name lookups return a
 * UInt16 index, and callers treat UInt16.MaxValue as not found. Callers of the bank create calls
 * and of InitHelper treat a zero pointer as failure.
 */
using System;
using System.Runtime.InteropServices;

namespace XactDotNetPure
{
    class Imports
    {
        /// <summary>
        /// Every import below names this library; the runtime loads it on the first call to any of
        /// them and throws DllNotFoundException then if it cannot be found.
        /// </summary>
        public const string DLLName = "XactInterface.dll";

        /// <summary>
        /// The path is marshaled as a null-terminated ANSI string; WaveBank's in-memory constructor
        /// treats a zero handle as failure.
        /// </summary>
        [DllImport(DLLName, CharSet = CharSet.Ansi)]
        public static extern IntPtr XI_WAVEBANK_CreateInMemory(
                    IntPtr engine_instance, 
                    [MarshalAs(UnmanagedType.LPStr)] String xwbfile);

        /// <summary>
        /// WaveBank's streaming constructor passes offset and packetsize through unchanged and
        /// likewise rejects a zero handle.
        /// </summary>
        [DllImport(DLLName, CharSet = CharSet.Ansi)]
        public static extern IntPtr XI_WAVEBANK_CreateStreaming(
                    IntPtr engine_instance,
                    [MarshalAs(UnmanagedType.LPStr)] String xwbfile,
                    Int32 offset,
                    Int16 packetsize);

        /// <summary>
        /// WaveBank calls this only from an explicit Dispose while the engine handle is still
        /// nonzero.
        /// </summary>
        [DllImport(DLLName, CharSet = CharSet.Ansi)]
        public static extern HRESULT XI_WAVEBANK_Destroy(
                    IntPtr wavebank_instance);


        /// <summary>
        /// AudioEngine passes zero creation flags and hands the returned handle straight to
        /// XI_ENGINE_InitHelper.
        /// </summary>
        [DllImport(DLLName, CharSet = CharSet.Ansi)]
        public static extern IntPtr XI_XACT3CreateEngine(
                    UInt32 dwCreationFlags);

        /// <summary>
        /// AudioEngine passes COINIT_MULTITHREADED (0) and counts both S_OK and S_FALSE as success,
        /// which it later balances with XI_CoUninitialize.
        /// </summary>
        [DllImport(DLLName, CharSet = CharSet.Ansi)]
        public static extern HRESULT XI_CoInitializeEx(
                    IntPtr pvReserved,
                    UInt32 dwCoInit);

        /// <summary>
        /// Called only from AudioEngine's explicit Dispose, and only when the matching initialize
        /// succeeded.
        /// </summary>
        [DllImport(DLLName, CharSet = CharSet.Ansi)]
        public static extern void XI_CoUninitialize();

        [DllImport(DLLName, CharSet = CharSet.Ansi)]
        public static extern HRESULT XI_XACT3DApply(
                    IntPtr pDSPSettings,
                    IntPtr pCue);

        /// <summary>
        /// LPArray passes the byte array as a pointer to its first element for the duration of the
        /// call.
        /// </summary>
        [DllImport(DLLName, CharSet = CharSet.Ansi)]
        public static extern HRESULT XI_XACT3DCalculate(
                    [MarshalAs(UnmanagedType.LPArray)] Byte[] X3DInstance,
                    IntPtr pListener,
                    IntPtr pEmitter,
                    UInt32 dwCalculateFlags);

        [DllImport(DLLName, CharSet = CharSet.Ansi)]
        public static extern HRESULT XI_XACT3DInitialize(
                    IntPtr pEngine,
                    [MarshalAs(UnmanagedType.LPArray)] Byte[] X3DInstance);

        [DllImport(DLLName, CharSet = CharSet.Ansi)]
        public static extern HRESULT XI_ENGINE_AddRef(
                    IntPtr engine_instance);

        /// <summary>
        /// Every pointer argument is a raw address, so the caller supplies any memory behind it and
        /// keeps it alive until the call returns.
        /// </summary>
        [DllImport(DLLName, CharSet = CharSet.Ansi)]
        public static extern HRESULT XI_ENGINE_CreateInMemoryWaveBank(
                    IntPtr engine_instance,
                    IntPtr pvBuffer,
                    UInt32 dwSize,
                    UInt32 dwFlags,
                    UInt32 dwAllocAttributes,
                    IntPtr pWaveBank);

        [DllImport(DLLName, CharSet = CharSet.Ansi)]
        public static extern HRESULT XI_ENGINE_CreateSoundBank(
                    IntPtr engine_instance,
                    IntPtr pvBuffer,
                    UInt32 dwSize,
                    UInt32 dwFlags,
                    UInt32 dwAllocAttribute,
                    IntPtr pSoundBank);

        [DllImport(DLLName, CharSet = CharSet.Ansi)]
        public static extern HRESULT XI_ENGINE_CreateStreamingWaveBank(
                    IntPtr engine_instance,
                    IntPtr pParams,
                    IntPtr pWaveBank);

        /// <summary>
        /// AudioEngine.Update forwards here and ignores the returned result.
        /// </summary>
        [DllImport(DLLName, CharSet = CharSet.Ansi)]
        public static extern HRESULT XI_ENGINE_DoWork(
                    IntPtr engine_instance);

        /// <summary>
        /// Returns a UInt16 index; AudioEngine.GetCategory treats UInt16.MaxValue (65535) as an
        /// unknown name and throws.
        /// </summary>
        [DllImport(DLLName, CharSet = CharSet.Ansi)]
        public static extern UInt16 XI_ENGINE_GetCategory(
                    IntPtr engine_instance,
                    [MarshalAs(UnmanagedType.LPStr)] String szFriendlyName);

        [DllImport(DLLName, CharSet = CharSet.Ansi)]
        public static extern HRESULT XI_ENGINE_GetFinalMixFormat(
                    IntPtr engine_instance,
                    IntPtr pFinalMixFormat);

        [DllImport(DLLName, CharSet = CharSet.Ansi)]
        public static extern float XI_ENGINE_GetGlobalVariable(
                    IntPtr engine_instance,
                    UInt16 nIndex);

        [DllImport(DLLName, CharSet = CharSet.Ansi)]
        public static extern UInt16 XI_ENGINE_GetGlobalVariableIndex(
                    IntPtr engine_instance,
                    [MarshalAs(UnmanagedType.LPStr)] String szFriendlyName);

        /// <summary>
        /// The native side writes the count back through the out parameter.
        /// </summary>
        [DllImport(DLLName, CharSet = CharSet.Ansi)]
        public static extern HRESULT XI_ENGINE_GetRendererCount(
                    IntPtr engine_instance,
                    out UInt16 pnRendererCount);

        /// <summary>
        /// The details are written through a raw pointer, so the caller provides the buffer.
        /// </summary>
        [DllImport(DLLName, CharSet = CharSet.Ansi)]
        public static extern HRESULT XI_ENGINE_GetRendererDetails(
                    IntPtr engine_instance,
                    UInt16 nRendererIndex,
                    IntPtr pRendererDetails);

        [DllImport(DLLName, CharSet = CharSet.Ansi)]
        public static extern HRESULT XI_ENGINE_Initialize(
                    IntPtr engine_instance,
                    IntPtr pParams);

        /// <summary>
        /// AudioEngine keeps the returned pointer as x3dInstance, treats zero as a failed settings
        /// load, and later passes it to XI_XNAApply3D.
        /// </summary>
        [DllImport(DLLName, CharSet = CharSet.Ansi)]
        public static extern IntPtr XI_ENGINE_InitHelper(
                    IntPtr engine_instance,
                    [MarshalAs(UnmanagedType.LPStr)] String pSettingsFile);

        /// <summary>
        /// A C# bool parameter is marshaled as a four-byte Win32 BOOL by default; AudioCategory
        /// passes true to pause and false to resume.
        /// </summary>
        [DllImport(DLLName, CharSet = CharSet.Ansi)]
        public static extern HRESULT XI_ENGINE_Pause(
                    IntPtr engine_instance,
                    UInt16 nCategory,
                    bool fPause);

        [DllImport(DLLName, CharSet = CharSet.Ansi)]
        public static extern HRESULT XI_ENGINE_RegisterNotification(
                    IntPtr engine_instance,
                    IntPtr pNotificationDesc);

        /// <summary>
        /// AudioEngine.Dispose calls this right after XI_ENGINE_ShutDown, then clears its handle so
        /// neither runs twice.
        /// </summary>
        [DllImport(DLLName, CharSet = CharSet.Ansi)]
        public static extern HRESULT XI_ENGINE_Release(
                    IntPtr engine_instance);

        [DllImport(DLLName, CharSet = CharSet.Ansi)]
        public static extern HRESULT XI_ENGINE_SetGlobalVariable(
                    IntPtr engine_instance,
                    UInt16 nIndex,
                    float nValue);

        [DllImport(DLLName, CharSet = CharSet.Ansi)]
        public static extern HRESULT XI_ENGINE_SetVolume(
                    IntPtr engine_instance,
                    UInt16 nCategory,
                    float nVolume);

        [DllImport(DLLName, CharSet = CharSet.Ansi)]
        public static extern HRESULT XI_ENGINE_ShutDown(
                    IntPtr engine_instance);

        /// <summary>
        /// AudioCategory.Stop passes the AudioStopOptions value as its number, 0 or 1.
        /// </summary>
        [DllImport(DLLName, CharSet = CharSet.Ansi)]
        public static extern HRESULT XI_ENGINE_Stop(
                    IntPtr engine_instance,
                    UInt16 nCategory,
                    UInt32 dwFlags);

        [DllImport(DLLName, CharSet = CharSet.Ansi)]
        public static extern HRESULT XI_ENGINE_UnRegisterNotification(
                    IntPtr engine_instance,
                    IntPtr pNotificationDesc);


        [DllImport(DLLName, CharSet = CharSet.Ansi)]
        public static extern IntPtr XI_SOUNDBANK_Create(
                    IntPtr engine_instance,
                    [MarshalAs(UnmanagedType.LPStr)] String xsbfile);

        /// <summary>
        /// The state bits are returned as a float, so SoundBank turns it back into bits to test
        /// the in-use bit.
        /// </summary>
        [DllImport(DLLName, CharSet = CharSet.Ansi)]
        public static extern float XI_SOUNDBANK_GetState(
                    IntPtr soundbank_instance);

        /// <summary>
        /// SoundBank treats UInt16.MaxValue as a cue name missing from the bank.
        /// </summary>
        [DllImport(DLLName, CharSet = CharSet.Ansi)]
        public static extern UInt16 XI_SOUNDBANK_GetCueIndex(
                    IntPtr soundbank_instance,
                    [MarshalAs(UnmanagedType.LPStr)] String szFriendlyName);

        /// <summary>
        /// Destroys a sound bank handle together with its cues; neither may be used afterwards.
        /// </summary>
        [DllImport(DLLName, CharSet = CharSet.Ansi)]
        public static extern HRESULT XI_SOUNDBANK_Destroy(
                    IntPtr soundbank_instance);

        /// <summary>
        /// Returns the cue handle that Cue wraps; SoundBank passes zero flags and a zero time
        /// offset.
        /// </summary>
        [DllImport(DLLName, CharSet = CharSet.Ansi)]
        public static extern IntPtr XI_SOUNDBANK_Prepare(
                    IntPtr soundbank_instance,
                    UInt16 nCueIndex,
                    UInt32 dwFlags,
                    Int32 timeOffSet);

        /// <summary>
        /// Returns nothing, so a cue played this way leaves the caller no handle to pause, stop or
        /// move.
        /// </summary>
        [DllImport(DLLName, CharSet = CharSet.Ansi)]
        public static extern void XI_SOUNDBANK_Play(
                    IntPtr soundbank_instance,
                    UInt16 nCueIndex,
                    UInt32 dwFlags,
                    Int32 timeOffSet);


        /// <summary>
        /// Cue.Play throws on any result other than S_OK.
        /// </summary>
        [DllImport(DLLName, CharSet = CharSet.Ansi)]
        public static extern HRESULT XI_CUE_Play(
                    IntPtr cue_instance);

        [DllImport(DLLName, CharSet = CharSet.Ansi)]
        public static extern HRESULT XI_CUE_Pause(
                    IntPtr cue_instance,
                    bool fPause);

        /// <summary>
        /// The returned bits are cast to XACT_CUESTATE and tested one flag at a time; for example
        /// 0x48 reads as both playing (0x08) and paused (0x40).
        /// </summary>
        [DllImport(DLLName, CharSet = CharSet.Ansi)]
        public static extern UInt32 XI_CUE_GetState(
                    IntPtr cue_instance);

        [DllImport(DLLName, CharSet = CharSet.Ansi)]
        public static extern float XI_CUE_GetVariable(
                    IntPtr cue_instance,
                    UInt16 nIndex);

        /// <summary>
        /// Cue's variable accessors treat UInt16.MaxValue as a name the cue does not define.
        /// </summary>
        [DllImport(DLLName, CharSet = CharSet.Ansi)]
        public static extern UInt16 XI_CUE_GetVariableIndex(
                    IntPtr cue_instance,
                    [MarshalAs(UnmanagedType.LPStr)] String szFriendlyName);

        [DllImport(DLLName, CharSet = CharSet.Ansi)]
        public static extern HRESULT XI_CUE_SetVariable(
                    IntPtr cue_instance,
                    UInt16 nIndex,
                    float nValue);

        /// <summary>
        /// Cue calls this only from an explicit Dispose while its sound bank is undisposed and the
        /// engine handle is nonzero.
        /// </summary>
        [DllImport(DLLName, CharSet = CharSet.Ansi)]
        public static extern HRESULT XI_CUE_Destroy(
                    IntPtr cue_instance);

        [DllImport(DLLName, CharSet = CharSet.Ansi)]
        public static extern HRESULT XI_CUE_Stop(
                    IntPtr cue_instance,
                    UInt64 dwFlags);

        /// <summary>
        /// Each vector argument points to an unmanaged block holding one sequential XIVector3 of
        /// three floats, which Cue.Apply3D allocates, fills and frees around this call; position
        /// comes before up here, unlike the order in which Apply3D allocates them.
        /// </summary>
        [DllImport(DLLName, CharSet = CharSet.Ansi)]
        public static extern HRESULT XI_XNAApply3D(
                    IntPtr cue_instance,
                    IntPtr engine_instance,
                    IntPtr x3dInstance,
                    IntPtr listenForward,
                    IntPtr listenPosition,
                    IntPtr listenUp,
                    IntPtr listenVelocity,
                    float DopplerScale,
                    IntPtr emitForward,
                    IntPtr emitPosition,
                    IntPtr emitUp,
                    IntPtr emitVelocity);

    }
}
