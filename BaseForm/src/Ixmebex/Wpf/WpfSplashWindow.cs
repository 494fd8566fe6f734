/*
 * The product's WPF splash window and about box: a borderless window over the product image that
 * shows the product name, software version, installed patches, licence expiry note, a status line
 * and the list of licensed options (ticked when licensed). As a splash it stays until its owner
 * closes it; after StartAboutBoxMode it hides the status line and closes on a click or a key.
 */
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Ixmebex.Wpf
{
    public class WpfSplashWindow : Window
    {
        private static readonly Brush s_TextBrush = FrozenBrush(Color.FromRgb(55, 160, 150));

        private readonly TextBlock m_ProductNameText = NewText(26);
        private readonly TextBlock m_VersionText = NewText(16);
        private readonly TextBlock m_PatchesText = NewText(12);
        private readonly TextBlock m_ExpiresText = NewText(14);
        private readonly TextBlock m_StatusText = NewText(14);
        private readonly StackPanel m_OptionsPanel = new StackPanel { Margin = new Thickness(0, 12, 0, 0) };
        private bool m_bAboutBoxMode;

        public WpfSplashWindow()
        {
            WindowStyle = WindowStyle.None;
            ResizeMode = ResizeMode.NoResize;
            ShowInTaskbar = false;
            WindowStartupLocation = WindowStartupLocation.Manual;
            Width = 500;
            Height = 360;
            Background = Brushes.Black;

            StackPanel panel = new StackPanel { Margin = new Thickness(28, 100, 28, 16) };
            foreach (UIElement element in new UIElement[] { m_ProductNameText, m_VersionText, m_PatchesText, m_ExpiresText, m_OptionsPanel, m_StatusText })
            {
                panel.Children.Add(element);
            }
            Content = panel;

            MouseDown += (s, e) => CloseIfAboutBox();
            KeyDown += (s, e) => CloseIfAboutBox();
        }

        public string ProductName
        {
            get { return m_ProductNameText.Text; }
            set { m_ProductNameText.Text = value; }
        }

        public string MajoritySoftwareVersion
        {
            set { m_VersionText.Text = string.IsNullOrEmpty(value) ? string.Empty : "Version " + value; }
        }

        public string PatchesFilePath
        {
            set { m_PatchesText.Text = string.IsNullOrEmpty(value) ? string.Empty : "Patches installed: " + value; }
        }

        /// <summary>
        /// The product image drawn behind the text; null leaves a plain black window.
        /// </summary>
        public System.Drawing.Image BackgroundImage
        {
            set { Background = value == null ? (Brush)Brushes.Black : new ImageBrush(ToBitmapSource(value)); }
        }

        public string StatusText
        {
            get { return m_StatusText.Text; }
            set { m_StatusText.Text = value; }
        }

        public void StartAboutBoxMode()
        {
            m_bAboutBoxMode = true;
            m_StatusText.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Shows the licence expiry note, in red when it is a warning (expired or expiring soon).
        /// </summary>
        public void SetExpiresInfo(string sMessage, bool bWarning)
        {
            m_ExpiresText.Text = sMessage;
            m_ExpiresText.Foreground = bWarning ? Brushes.Red : s_TextBrush;
        }

        public void ClearOptions()
        {
            m_OptionsPanel.Children.Clear();
        }

        public void AddOption(bool bLicensed, string sOptionName)
        {
            TextBlock option = NewText(12);
            option.Text = (bLicensed ? "\u2714 " : "\u2716 ") + sOptionName;
            option.Opacity = bLicensed ? 1.0 : 0.5;
            m_OptionsPanel.Children.Add(option);
        }

        public void ShowOptions()
        {
            m_OptionsPanel.Visibility = Visibility.Visible;
        }

        public void HideOptions()
        {
            m_OptionsPanel.Visibility = Visibility.Collapsed;
        }

        private void CloseIfAboutBox()
        {
            if (m_bAboutBoxMode)
            {
                Close();
            }
        }

        private static Brush FrozenBrush(Color colour)
        {
            SolidColorBrush brush = new SolidColorBrush(colour);
            brush.Freeze();
            return brush;
        }

        private static TextBlock NewText(double dFontSize)
        {
            return new TextBlock { FontSize = dFontSize, Foreground = s_TextBrush, TextWrapping = TextWrapping.Wrap };
        }

        private static BitmapSource ToBitmapSource(System.Drawing.Image image)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                image.Save(stream, System.Drawing.Imaging.ImageFormat.Png);
                stream.Position = 0;
                BitmapImage bitmap = new BitmapImage();
                bitmap.BeginInit();
                bitmap.CacheOption = BitmapCacheOption.OnLoad;
                bitmap.StreamSource = stream;
                bitmap.EndInit();
                bitmap.Freeze();
                return bitmap;
            }
        }
    }
}
