/*
 * Stand-in for the PDF report writer library (not available here): a small writer of plain PDF
 * 1.4 files. A document of fixed-size pages holds text areas (Helvetica, regular or bold, with
 * simple word wrap), JPEG images and tables; SaveToFile writes every page that was saved to the
 * document, in the order the pages were made. Positions are given from the top-left corner in
 * points, or in the document's scaled units when an area asks for the scale factor.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Text;

namespace Gios.Pdf
{
    public class PdfDocumentFormat
    {
        public PdfDocumentFormat(double width, double height)
        {
            Width = width;
            Height = height;
        }

        public static PdfDocumentFormat A4 { get { return new PdfDocumentFormat(595.28, 841.89); } }

        public double Width { get; }
        public double Height { get; }
    }

    public class PdfDocument
    {
        private readonly List<PdfPage> m_Pages = new List<PdfPage>();
        private readonly List<PdfImage> m_Images = new List<PdfImage>();

        public PdfDocument(PdfDocumentFormat format)
        {
            Format = format;
            ScaleFactor = 1.0;
        }

        public PdfDocumentFormat Format { get; }
        public double ScaleFactor { get; private set; }

        public void SetScaleFactor(double dScaleFactor)
        {
            ScaleFactor = dScaleFactor;
        }

        public PdfPage NewPage()
        {
            PdfPage page = new PdfPage(this);
            m_Pages.Add(page);
            return page;
        }

        public PdfImage NewImage(Image image)
        {
            PdfImage pdfImage = new PdfImage(image, "Im" + m_Images.Count);
            m_Images.Add(pdfImage);
            return pdfImage;
        }

        public PdfImage NewImage(Stream stream)
        {
            if (stream.CanSeek) stream.Position = 0;
            using (Image image = Image.FromStream(stream))
            {
                return NewImage(image);
            }
        }

        public PdfTable NewTable(Font font, int nRows, int nColumns, double dCellPadding)
        {
            return new PdfTable(this, font, nRows, nColumns, dCellPadding);
        }

        public PdfTable NewTable(ContentAlignment alignment, Font font, Color foreground, int nRows, int nColumns, double dCellPadding)
        {
            PdfTable table = new PdfTable(this, font, nRows, nColumns, dCellPadding);
            table.CellRange(-1, 0, nRows - 1, nColumns - 1).SetContentAlignment(alignment);
            table.CellRange(-1, 0, nRows - 1, nColumns - 1).SetColors(foreground, Color.White);
            return table;
        }

        internal static string Num(double d)
        {
            return d.ToString("0.###", CultureInfo.InvariantCulture);
        }

        public void SaveToFile(string sFileName)
        {
            using (FileStream file = File.Create(sFileName))
            {
                Encoding latin1 = Encoding.GetEncoding(28591);
                List<long> offsets = new List<long>();
                void Write(string s) { byte[] b = latin1.GetBytes(s); file.Write(b, 0, b.Length); }
                void Begin() { offsets.Add(file.Position); Write((offsets.Count) + " 0 obj\n"); }

                List<PdfPage> pages = m_Pages.FindAll(p => p.Saved);
                int firstImage = 5;
                int firstPage = firstImage + m_Images.Count;
                Write("%PDF-1.4\n");

                Begin();
                Write("<< /Type /Catalog /Pages 2 0 R >>\nendobj\n");
                Begin();
                StringBuilder kids = new StringBuilder();
                for (int i = 0; i < pages.Count; i++) kids.Append((firstPage + 2 * i) + " 0 R ");
                Write("<< /Type /Pages /Kids [" + kids + "] /Count " + pages.Count + " >>\nendobj\n");
                Begin();
                Write("<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica /Encoding /WinAnsiEncoding >>\nendobj\n");
                Begin();
                Write("<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica-Bold /Encoding /WinAnsiEncoding >>\nendobj\n");

                StringBuilder xobjects = new StringBuilder();
                for (int i = 0; i < m_Images.Count; i++)
                {
                    PdfImage image = m_Images[i];
                    xobjects.Append("/" + image.Name + " " + (firstImage + i) + " 0 R ");
                    Begin();
                    Write("<< /Type /XObject /Subtype /Image /Width " + image.PixelWidth + " /Height " + image.PixelHeight +
                          " /ColorSpace /DeviceRGB /BitsPerComponent 8 /Filter /DCTDecode /Length " + image.Jpeg.Length + " >>\nstream\n");
                    file.Write(image.Jpeg, 0, image.Jpeg.Length);
                    Write("\nendstream\nendobj\n");
                }

                string resources = "<< /Font << /F1 3 0 R /F2 4 0 R >> /XObject << " + xobjects + ">> >>";
                for (int i = 0; i < pages.Count; i++)
                {
                    string content = pages[i].Content;
                    Begin();
                    Write("<< /Type /Page /Parent 2 0 R /MediaBox [0 0 " + Num(Format.Width) + " " + Num(Format.Height) +
                          "] /Resources " + resources + " /Contents " + (firstPage + 2 * i + 1) + " 0 R >>\nendobj\n");
                    Begin();
                    Write("<< /Length " + latin1.GetByteCount(content) + " >>\nstream\n" + content + "\nendstream\nendobj\n");
                }

                long xref = file.Position;
                StringBuilder table = new StringBuilder("xref\n0 " + (offsets.Count + 1) + "\n0000000000 65535 f \n");
                foreach (long offset in offsets) table.Append(offset.ToString("D10") + " 00000 n \n");
                Write(table + "trailer\n<< /Size " + (offsets.Count + 1) + " /Root 1 0 R >>\nstartxref\n" + xref + "\n%%EOF\n");
            }
        }
    }
}
