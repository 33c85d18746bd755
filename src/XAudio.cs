using System;
using System.Runtime.InteropServices;

namespace XactDotNetPure
{
    enum COINIT : uint
    {
        COINIT_APARTMENTTHREADED = 0x2,      // Apartment model
        /// <summary>
        /// Zero value; the engine constructor initializes COM with this model.
        /// </summary>
        COINIT_MULTITHREADED = 0x0,      // OLE calls objects on any thread.
        COINIT_DISABLE_OLE1DDE = 0x4,      // Don't use DDE for Ole1 support.
        COINIT_SPEED_OVER_MEMORY = 0x8,      // Trade memory for speed.
    };

    /// <summary>
    /// Sequential layout keeps X, Y and Z as 12 contiguous bytes, matching the native three-float
    /// vector.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    struct XIVector3
    {
        public float X;
        public float Y;
        public float Z;
    }

    /// <summary>
    /// 64-bit backing type; the native calls return these values through this enum.
    /// </summary>
    enum HRESULT : Int64
    {
        S_OK         = 0x00000000,
        S_FALSE      = 0x00000001,
        E_INVALIDARG = 0x80070057,
        E_OUTOFMEMORY= 0x8007000E
    };
}
