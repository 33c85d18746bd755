namespace XactDotNetPure
{
    /// <summary>
    /// Value type; reading a vector property returns a copy, so setting X on that copy does not
    /// change the stored vector.
    /// </summary>
    public struct XVector3
    {
        /// <summary>
        /// Blittable three-float layout that is copied into unmanaged memory for the native calls.
        /// </summary>
        internal XIVector3 vect;

        public float X
        {
            get
            {
                return this.vect.X;
            }
            set
            {
                this.vect.X= value;
            }
        }


        public float Y { 
            get
            {
                return this.vect.Y;
            }
            set
            {
                this.vect.Y = value;
            }
        }

        /// <summary>
        /// Gets or sets the Z component of the vector.
        /// </summary>
        public float Z { 
            get
            {
                return this.vect.Z;
            }
            set
            {
                this.vect.Z = value;
            }
        }

        /// <summary>
        /// Constructor to setup xna3d audio values
        /// </summary>
        /// <param name="x"> x axis</param>
        /// <param name="y"> y axis</param>
        /// <param name="z"> z axis</param>
        public XVector3(float x, float y, float z)
        {
            this.vect.X = x;
            this.vect.Y = y;
            this.vect.Z = z;
        }
    }
}
