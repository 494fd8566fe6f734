/*
 * Stand-in for the PDF writer's image (see PdfDocument): the picture re-encoded as JPEG, with its
 * pixel size, embedded once in the file and drawn on pages by name.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace Gios.Pdf
{
    public class PdfImage
    {
        internal PdfImage(Image image, string sName)
        {
            Name = sName;
            PixelWidth = image.Width;
            PixelHeight = image.Height;
            using (Bitmap rgb = new Bitmap(image.Width, image.Height))
            using (MemoryStream jpeg = new MemoryStream())
            {
                using (Graphics g = Graphics.FromImage(rgb))
                {
                    g.Clear(Color.White);
                    g.DrawImage(image, 0, 0, image.Width, image.Height);
                }
                rgb.Save(jpeg, ImageFormat.Jpeg);
                Jpeg = jpeg.ToArray();
            }
        }

        internal string Name { get; }
        internal int PixelWidth { get; }
        internal int PixelHeight { get; }
        internal byte[] Jpeg { get; }
    }
}
