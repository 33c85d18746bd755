/*
 * Listener orientation, position and velocity that Cue.Apply3D copies into unmanaged memory.
 */
namespace XactDotNetPure
{
    public class XAudioListener
    {
       public XVector3 Forward { get; set; }

       public XVector3 Position { get; set; }

       public XVector3 Up { get; set; }

       public XVector3 Velocity { get; set; }
    }
}
