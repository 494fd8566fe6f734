/*
 * Holds a colour as Y, U and V doubles; the property setters clamp each component to its range,
 * and equality compares all three components exactly.
 */
using SharpDX;

namespace Ixmebex.UI
{
    public struct YUV
    {
        /// <summary>
        /// Never assigned, so it is the default value with all three components at zero.
        /// </summary>
        public static readonly YUV Empty;

        private double y;
        private double u;
        private double v;

        public static bool operator ==(YUV item1, YUV item2)
        {
            return item1.Y == item2.Y && item1.U == item2.U && item1.V == item2.V;
        }

        public static bool operator !=(YUV item1, YUV item2)
        {
            return item1.Y != item2.Y || item1.U != item2.U || item1.V != item2.V;
        }

        public double Y
        {
            get { return y; }
            // Clamps to 0 through 1: assigning 1.2 stores 1.0 and assigning -0.1 stores 0.0.
            set { y = value; y = y > 1.0 ? 1.0 : y < 0.0 ? 0.0 : y;}
        }

        public double U
        {
            get { return u; }
            // Clamps to -0.436 through 0.436: assigning 0.5 stores 0.436.
            set { u = value; u = u >   0.436 ?  0.436 : 
                               u < -0.436 ? -0.436 : u;
            }
        }

        public double V
        {
            get {return v;}
            set
            {
                // Clamps to -0.615 through 0.615: assigning -0.7 stores -0.615.
                v = value; v = v >  0.615 ? 0.615  :
                              v < -0.615 ? -0.615 : v;
            }
        }

        public YUV(double y, double u, double v) : this()
        {
            Y = y;
            U = u;
            V = v;
        }

        public override bool Equals(object obj)
        {
            if (obj == null || GetType() != obj.GetType()) return false;
            return (this == (YUV)obj);
        }

        public override int GetHashCode()
        {
            // XOR of the component hashes gives equal values equal hashes, consistent with ==.
            return Y.GetHashCode() ^ U.GetHashCode() ^ V.GetHashCode();
        }

    }
}
