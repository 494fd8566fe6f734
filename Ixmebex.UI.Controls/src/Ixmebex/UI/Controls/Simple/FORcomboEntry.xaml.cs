/*
 * List entry showing an image beside a text label, tagged with a numeric UID that identifies it.
 * Text and ImageSource read and write the named child elements directly, so the entry holds no
 * copy of either value.
 */
using System.Windows.Controls;
using System.Windows.Media.Imaging;

namespace Ixmebex.UI.Controls.Simple
{
    public partial class FORcomboEntry : UserControl
    {
        /// <summary>
        /// -1 is the same value that the combo returns when no entry is selected.
        /// </summary>
        public long UID { get; set; } = -1;
        public FORcomboEntry()
        {
            InitializeComponent();
        }

        public override string ToString()
        {
            return Text;
        }

        public string Text
        {
            get { return this.m_textBlock.Text; }
            set { this.m_textBlock.Text = value; }
        }

        public BitmapImage ImageSource
        {
            // Returns null when Source holds an ImageSource that is not a BitmapImage.
            get { return this.m_image.Source as BitmapImage; }
            set { this.m_image.Source = value; }
        }
    }
}
