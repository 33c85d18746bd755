namespace XactDotNetPure
{
    /// <summary>
    /// Bit flags returned by XI_CUE_GetState, which the Cue state properties test.
    /// </summary>
    enum XACT_CUESTATE : ulong
    {
        XACT_CUESTATE_CREATED    = 0x00000001,
        XACT_CUESTATE_PREPARING  = 0x00000002,
        XACT_CUESTATE_PREPARED   = 0x00000004,
        XACT_CUESTATE_PLAYING    = 0x00000008,
        XACT_CUESTATE_STOPPING   = 0x00000010,
        XACT_CUESTATE_STOPPED    = 0x00000020,
        XACT_CUESTATE_PAUSED     = 0x00000040,
    };
}
