/*
 * Wraps a coloured swatch and a tick box, built by InitializeComponent, as one legend entry;
 * callers reach both controls directly and tag the entry with a reference frame UID.
 */
using Ixmebex.UID;
using System.Windows.Forms;
using System.Drawing.Imaging;

namespace Ixmebex.UIControls
{
    public partial class BSMLegendItem : UserControl
    {
        private ReferenceFrameUID m_UID;
        private ToolTip m_ToolTip;

        public string Text
        { 
            get { return m_CheckBox.Text; }
            set
            {
                m_CheckBox.Text = value;

                // The tooltip, built on the first set, shows the new label after 250 ms, for 5 seconds.
                if (m_ToolTip == null)
                {
                    m_ToolTip = new ToolTip
                    {
                        AutoPopDelay = 5000,
                        InitialDelay = 250,
                        ReshowDelay = 500,
                        ShowAlways = true
                    };
                    this.Disposed += (sender, e) => m_ToolTip.Dispose();
                }

                m_ToolTip.SetToolTip(this.m_CheckBox, this.m_CheckBox.Text);
            }
        }

        public StandardCheckBox CheckBox
        {
            get { return m_CheckBox; }
        }

        public PictureBox Swatch
        {
            get { return m_Swatch; }
        }

        public ReferenceFrameUID UID
        {
            get { return m_UID; }
            set { m_UID = value; }
        }

        public BSMLegendItem()
        {
            InitializeComponent();

            // Turns off the highlight that the designer sets to true; it must follow
            // InitializeComponent, or the designer value would win.
            this.CheckBox.HighlightOnUserModify = false;
        }
    }
}
