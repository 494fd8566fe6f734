/*
 * Prints a picture of a form or control: the control is drawn into a bitmap as it stands on the
 * screen, and printed on one page under a header line of the product name, the window title and
 * the time, scaled down (never up) to fit the page margins and turned to landscape when the
 * picture is wider than tall. The operator picks the printer in the print dialog; a printing
 * failure is reported in a message box.
 */
using System;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;

namespace Ixmebex.UIControls
{
    internal static class ControlPrinter
    {
        public static void Print(Control control, string productName, string title)
        {
            if (control == null || control.Width <= 0 || control.Height <= 0)
            {
                return;
            }

            using (Bitmap picture = new Bitmap(control.Width, control.Height))
            using (PrintDocument document = new PrintDocument())
            using (PrintDialog dialog = new PrintDialog())
            {
                control.DrawToBitmap(picture, new Rectangle(Point.Empty, control.Size));

                string header = String.Format("{0} {1}    {2:yyyy/MM/dd HH:mm:ss}", productName, title, DateTime.Now).Trim();
                document.DocumentName = String.IsNullOrEmpty(title) ? "Print" : title;
                document.DefaultPageSettings.Landscape = picture.Width > picture.Height;
                document.PrintPage += (sender, e) => PrintPage(e, picture, header);

                dialog.Document = document;
                dialog.UseEXDialog = true;
                try
                {
                    if (dialog.ShowDialog(control.FindForm()) == DialogResult.OK)
                    {
                        document.Print();
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show(control.FindForm(), "Printing failed: " + ex.Message, document.DocumentName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }
        }

        private static void PrintPage(PrintPageEventArgs e, Bitmap picture, string header)
        {
            Rectangle margins = e.MarginBounds;
            using (Font headerFont = new Font("Microsoft Sans Serif", 10F, FontStyle.Bold))
            {
                e.Graphics.DrawString(header, headerFont, Brushes.Black, margins.Left, margins.Top);
                int nHeaderHeight = (int)Math.Ceiling(headerFont.GetHeight(e.Graphics)) + 8;

                Rectangle area = new Rectangle(margins.Left, margins.Top + nHeaderHeight, margins.Width, margins.Height - nHeaderHeight);
                double scale = Math.Min(1.0, Math.Min((double)area.Width / picture.Width, (double)area.Height / picture.Height));
                e.Graphics.DrawImage(picture, area.Left, area.Top, (int)(picture.Width * scale), (int)(picture.Height * scale));
            }
            e.HasMorePages = false;
        }
    }
}
