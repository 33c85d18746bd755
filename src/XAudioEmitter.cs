namespace XactDotNetPure
{
    /// <summary>
    /// Emitter pose for 3D positioning; each vector defaults to (0, 0, 0).
    /// </summary>
    public class XAudioEmitter
    {
        /// <summary>
        /// Gets or sets the DopplerScale.
        /// </summary>
        public float DopplerScale { get; set;  }

        /// <summary>
        /// Gets or sets the Forward.
        /// </summary>
       public XVector3 Forward { get; set; }

        /// <summary>
        /// Gets or sets the Position.
        /// </summary>
       public XVector3 Position { get; set; }

        /// <summary>
        /// Gets or sets the Up.
        /// </summary>
       public XVector3 Up { get; set; }

        /// <summary>
        /// Gets or sets the Velocity.
        /// </summary>
       public XVector3 Velocity { get; set; }
    }
}
