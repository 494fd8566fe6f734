/*
 * Stand-in for the PDF writer's page (see PdfDocument): it turns text areas, images and table
 * pages into PDF drawing operators as they are added. SaveToDocument marks it to be written.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;

namespace Gios.Pdf
{
    public class PdfPage
    {
        private readonly PdfDocument m_Document;
        private readonly StringBuilder m_Content = new StringBuilder();

        internal PdfPage(PdfDocument document)
        {
            m_Document = document;
        }

        internal bool Saved { get; private set; }
        internal string Content { get { return m_Content.ToString(); } }

        public void SaveToDocument()
        {
            Saved = true;
        }

        public void Add(PdfTextArea text)
        {
            DrawText(text.Font, text.Colour, text.Area, text.Alignment, text.Text);
        }

        /// <summary>Draws the image with its top-left corner at (x, y) in scaled units, sized for dDpi.</summary>
        public void Add(PdfImage image, double x, double y, double dDpi)
        {
            double w = image.PixelWidth * 72.0 / dDpi;
            double h = image.PixelHeight * 72.0 / dDpi;
            double f = m_Document.ScaleFactor;
            m_Content.Append("q " + N(w) + " 0 0 " + N(h) + " " + N(x * f) + " " + N(Top(y * f + h)) + " cm /" + image.Name + " Do Q\n");
        }

        public void Add(PdfTablePage tablePage)
        {
            tablePage.Draw(this);
        }

        private static string N(double d)
        {
            return PdfDocument.Num(d);
        }

        private double Top(double y)
        {
            return m_Document.Format.Height - y;
        }

        private static string Colour(Color c)
        {
            return N(c.R / 255.0) + " " + N(c.G / 255.0) + " " + N(c.B / 255.0);
        }

        internal static double TextWidth(Font font, string s)
        {
            return s.Length * font.SizeInPoints * (font.Bold ? 0.56 : 0.5);
        }

        internal static double LineHeight(Font font)
        {
            return font.SizeInPoints * 1.2;
        }

        internal void FillRectangle(Color colour, PdfArea a)
        {
            m_Content.Append(Colour(colour) + " rg " + N(a.PosX) + " " + N(Top(a.PosY + a.Height)) + " " + N(a.Width) + " " + N(a.Height) + " re f\n");
        }

        internal void StrokeRectangle(Color colour, double dWidth, PdfArea a)
        {
            m_Content.Append(Colour(colour) + " RG " + N(dWidth) + " w " + N(a.PosX) + " " + N(Top(a.PosY + a.Height)) + " " + N(a.Width) + " " + N(a.Height) + " re S\n");
        }

        internal void DrawText(Font font, Color colour, PdfArea area, ContentAlignment alignment, string sText)
        {
            List<string> lines = new List<string>();
            foreach (string paragraph in sText.Replace("\r", "").Split('\n'))
            {
                string line = "";
                foreach (string word in paragraph.Split(' '))
                {
                    string candidate = line.Length == 0 ? word : line + " " + word;
                    if (line.Length > 0 && TextWidth(font, candidate) > area.Width)
                    {
                        lines.Add(line);
                        line = word;
                    }
                    else
                    {
                        line = candidate;
                    }
                }
                lines.Add(line);
            }

            double lineHeight = LineHeight(font);
            double y = area.PosY;
            string align = alignment.ToString();
            if (align.StartsWith("Middle")) y += (area.Height - lines.Count * lineHeight) / 2;
            else if (align.StartsWith("Bottom")) y += area.Height - lines.Count * lineHeight;

            string fontName = font.Bold ? "/F2" : "/F1";
            foreach (string line in lines)
            {
                double x = area.PosX;
                if (align.EndsWith("Center")) x += (area.Width - TextWidth(font, line)) / 2;
                else if (align.EndsWith("Right")) x += area.Width - TextWidth(font, line);
                y += lineHeight;
                m_Content.Append("BT " + fontName + " " + N(font.SizeInPoints) + " Tf " + Colour(colour) + " rg " +
                                 N(x) + " " + N(Top(y - lineHeight * 0.25)) + " Td (" + Escape(line) + ") Tj ET\n");
            }
        }

        private static string Escape(string s)
        {
            StringBuilder sb = new StringBuilder();
            foreach (char c in s)
            {
                if (c == '(' || c == ')' || c == '\\') sb.Append('\\').Append(c);
                else sb.Append(c > 255 ? '?' : c);
            }
            return sb.ToString();
        }
    }
}
