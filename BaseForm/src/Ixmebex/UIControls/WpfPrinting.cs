/*
 * Print or snapshot of a WPF window, as the print buttons of the tool windows offer it. The
 * operator chooses: Yes saves the window's content as a PNG file picked through a save dialog,
 * No prints the content through the print dialog, Cancel does nothing. A null window is ignored.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Microsoft.Win32;

namespace Ixmebex.UIControls
{
    public static class WpfPrinting
    {
        public static void PrintOrPNG(Window window)
        {
            if (window == null)
            {
                return;
            }

            MessageBoxResult choice = MessageBox.Show(window,
                "Save a PNG picture of this window?\n\nYes: save as PNG\nNo: print\nCancel: do nothing",
                window.Title, MessageBoxButton.YesNoCancel, MessageBoxImage.Question);

            Visual content = window.Content as Visual ?? window;
            switch (choice)
            {
                case MessageBoxResult.Yes:
                    SaveAsPNG(window, content);
                    break;
                case MessageBoxResult.No:
                    PrintDialog printDialog = new PrintDialog();
                    if (printDialog.ShowDialog() == true)
                    {
                        printDialog.PrintVisual(content, window.Title);
                    }
                    break;
            }
        }

        private static void SaveAsPNG(Window window, Visual content)
        {
            SaveFileDialog dialog = new SaveFileDialog();
            dialog.Filter = "PNG files (*.png)|*.png";
            dialog.DefaultExt = ".png";
            dialog.FileName = DateTime.Now.ToString("yyyyMMdd_HHmmss") + ".png";
            if (dialog.ShowDialog(window) != true)
            {
                return;
            }

            FrameworkElement element = content as FrameworkElement ?? window;
            DpiScale dpi = VisualTreeHelper.GetDpi(element);
            RenderTargetBitmap bitmap = new RenderTargetBitmap(
                Math.Max(1, (int)Math.Ceiling(element.ActualWidth * dpi.DpiScaleX)),
                Math.Max(1, (int)Math.Ceiling(element.ActualHeight * dpi.DpiScaleY)),
                dpi.PixelsPerInchX, dpi.PixelsPerInchY, PixelFormats.Pbgra32);
            bitmap.Render(content);

            PngBitmapEncoder encoder = new PngBitmapEncoder();
            encoder.Frames.Add(BitmapFrame.Create(bitmap));
            using (FileStream stream = File.Create(dialog.FileName))
            {
                encoder.Save(stream);
            }
        }
    }
}
