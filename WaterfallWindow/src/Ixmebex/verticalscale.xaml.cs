/*
 * Wraps three text blocks placed at the top, bottom and centre; TopLabel and BottomLabel read and
 * write the top and bottom text directly.
 */
using System.Windows;
using System.Windows.Controls;

namespace Ixmebex
{
    /// <summary>
    /// Interaction logic for VerticalScale.xaml
    /// </summary>
    public partial class VerticalScale : UserControl
    {
        public VerticalScale()
        {
            InitializeComponent();
        }

        public string TopLabel { get { return m_TopLabel.Text; } set { m_TopLabel.Text = value; } }
        public string BottomLabel { get { return m_BottomLabel.Text; } set { m_BottomLabel.Text = value; } }
    }
}
