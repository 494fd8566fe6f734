/*
 * Mutable pair of doubles; Bubble stores one in each dot's and trail ellipse's Tag as a roll (X)
 * and pitch (Y) reading. The parameterless constructor leaves both at 0.0.
 */
namespace Ixmebex.UIControls
{
    /// <summary>
    /// double PointD class for use in this project
    /// </summary>
    public class PointD
    {
        /// <summary>
        /// property X
        /// </summary>
        public double X { get; set; }

        /// <summary>
        /// property Y
        /// </summary>
        public double Y { get; set; }

        /// <summary>
        /// constructor initilizes X and Y both to 0.0
        /// </summary>
        public PointD()
        {
            this.X = this.X = 0.0;
        }

        /// <summary>
        ///  constructor will assign X and Y to the respective values rx and ry
        /// </summary>
        /// <param name="x">x value</param>
        /// <param name="y">y value</param>
        public PointD(double x, double y)
        {
            // X takes the first argument and Y the second.
            this.X = x;
            this.Y = y;
        }
    }
}
