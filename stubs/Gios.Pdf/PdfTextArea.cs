/*
 * Stand-in for the PDF writer's block of text (see PdfDocument): text in a font and colour,
 * word-wrapped to the width of its area and aligned in it as the content alignment says.
 */
using System.Drawing;

namespace Gios.Pdf
{
    public class PdfTextArea
    {
        public PdfTextArea(Font font, Color colour, PdfArea area, ContentAlignment alignment, string sText)
        {
            Font = font;
            Colour = colour;
            Area = area;
            Alignment = alignment;
            Text = sText ?? "";
        }

        public Font Font { get; }
        public Color Colour { get; }
        public PdfArea Area { get; }
        public ContentAlignment Alignment { get; }
        public string Text { get; }
    }
}
