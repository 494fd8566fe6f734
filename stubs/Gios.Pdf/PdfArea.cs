/*
 * Stand-in for the PDF writer's rectangle on a page (see PdfDocument). Position and size are kept
 * in points from the top-left corner; given in the document's scaled units they are multiplied by
 * its scale factor.
 */
namespace Gios.Pdf
{
    public class PdfArea
    {
        public PdfArea(PdfDocument document, double posX, double posY, double width, double height, bool bScaled)
        {
            double f = bScaled ? document.ScaleFactor : 1.0;
            PosX = posX * f;
            PosY = posY * f;
            Width = width * f;
            Height = height * f;
        }

        /// <summary>Area given in the document's scaled units (see PdfDocument.SetScaleFactor).</summary>
        public PdfArea(PdfDocument document, double posX, double posY, double width, double height)
            : this(document, posX, posY, width, height, true)
        {
        }

        internal PdfArea(double posX, double posY, double width, double height)
        {
            PosX = posX;
            PosY = posY;
            Width = width;
            Height = height;
        }

        public double PosX { get; }
        public double PosY { get; }
        public double Width { get; }
        public double Height { get; }
    }
}
