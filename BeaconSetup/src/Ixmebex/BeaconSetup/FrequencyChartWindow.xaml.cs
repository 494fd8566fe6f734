/*
 * Shows a single chart picture from the plugin's own resources in a window that has no minimize
 * button. The static constructor runs once, builds a pack URI from the running assembly's file
 * name and loads the picture into one BitmapImage. Every window instance then points its Image
 * control at that same shared object. If loading fails, the shared image stays null and each
 * window opens empty instead of failing.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Media.Imaging;
using System.Reflection;

using Ixmebex.UIControls;
using Ixmebex.WpfControls;



namespace Ixmebex.BeaconSetup
{
    /// <summary>
    /// Interaction logic for FrequencyChartWindow.xaml
    /// </summary>
    public partial class FrequencyChartWindow : BaseWindow
    {
        private static readonly string s_ModuleName; // DLL name without extension
        private static readonly string s_ImageURIbase;
        private static readonly BitmapImage s_Image; // The static image


        /// <summary>
        /// Constructor - initialises static members
        /// </summary>
        static FrequencyChartWindow()
        {
            // The assembly file name without extension becomes the assembly part of the pack URI.
            // For a file named AddBeaconWizard.dll the base becomes the Images folder inside the
            // AddBeaconWizard component.
            FrequencyChartWindow.s_ModuleName =
                Path.GetFileNameWithoutExtension(Assembly.GetExecutingAssembly().Location);

            // Images are in managed resources. The directory is indicated by a sub-string in the pack:// URI
            FrequencyChartWindow.s_ImageURIbase = "pack://application:,,,/" + FrequencyChartWindow.s_ModuleName + ";component/Images/";

            // Failures are caught so the type initializer never throws. An exception escaping a
            // static constructor would make every later use of this class fail with a
            // TypeInitializationException.
            try
            {
                // BeginInit and EndInit bracket the UriSource assignment, so the image is loaded
                // from the URI when EndInit runs.
                FrequencyChartWindow.s_Image = new BitmapImage();
                FrequencyChartWindow.s_Image.BeginInit();
                FrequencyChartWindow.s_Image.UriSource = new Uri(FrequencyChartWindow.s_ImageURIbase + "FrequencyChart.png");
                FrequencyChartWindow.s_Image.EndInit();
            }
            catch
            {
                FrequencyChartWindow.s_Image = null;
            }
        }

        /// <summary>
        /// Public constructor
        /// </summary>
        public FrequencyChartWindow()
        {
            InitializeComponent();

            this.ProductType = ProductSettings.GetProductName();

            this.HideMinimizeButton = true;

            // The control for showing the static image
            this.m_Image.Source = FrequencyChartWindow.s_Image;
        }
    }
}
