/*
 * Plain value type holding a rectangle's position and size as doubles.
 */
namespace Ixmebex.UIControls
{
	struct RectangleD
	{
		public double X;
		public double Y;
		public double Width;
		public double Height;

    public RectangleD(double x, double y, double w, double h)
		{
			X = x;
			Y = y;
			Width = w;
			Height = h;
		}
	}
}
