/*
 * A double-precision rectangle value, visible only inside this assembly; assignment copies it, so
 * editing a copy leaves the original unchanged.
 */
namespace Ixmebex.UIControls
{
    struct RectangleD
    {
        #region Public Fields
        public double X;
        public double Y;
        public double Width;
        public double Height;
        #endregion

        #region Construction
        public RectangleD(double x, double y, double w, double h)
        {
            X = x; Y = y; Width = w; Height = h;
        }
        #endregion
    }
}
