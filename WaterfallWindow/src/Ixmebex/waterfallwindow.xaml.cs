/*
 * Hosts one waterfall control in a window with print and close buttons; callers call Initialize
 * once with the slice length, then feed slices through AddSlice, which passes them straight to the
 * control.
 */
using System;
using System.Windows;
using System.Windows.Controls;

using Ixmebex.UIControls;

namespace Ixmebex
{
    /// <summary>
    /// Interaction logic for WaterfallWindow.xaml
    /// </summary>
    public partial class WaterfallWindow : BaseWindow
    {
        public WaterfallWindow()
        {
            InitializeComponent();

            ProductType = ProductSettings.GetProductName();
            HideMinimizeButton = true;
        }
        /// <summary>
        /// Fixes the display depth at l_nDefaultMaxSlices columns; only the samples per slice come
        /// from the caller.
        /// </summary>
        public void Initialize(int nSamplesPerSlice)
        {
            m_Waterfall.Initialize(nSamplesPerSlice, l_nDefaultMaxSlices);
        }

        public void AddSlice(Double[] values)
        {
            m_Waterfall.AddSlice(values);
        }

        private void m_PrintButton_Click(object sender, EventArgs e)
        {
            WpfPrinting.PrintOrPNG(Window.GetWindow(this));
        }

        private void m_CloseButton_Click(object sender, EventArgs e)
        {
            Window parent = Window.GetWindow(this);
            if (parent != null)
                parent.Close();
        }

        const int l_nDefaultMaxSlices = 30;
    }
}
