/*
 * Exposes the designer-built label and three numeric boxes as plain name and angle properties,
 * cleared after layout.
 */
using System;
using System.Windows.Forms;

namespace PRHtoPRHCalibrationTool
{
    public partial class NameValueUserControl : UserControl
    {
        public NameValueUserControl()
        {
            InitializeComponent();

            // Must follow InitializeComponent, which would otherwise overwrite these cleared
            // values with its own text and 359.99.
            m_Name.Text = "";
            m_Pitch.Value =
            m_Roll.Value =
            m_Heading.Value =
            double.NaN;
        }
        public Ixmebex.NReferenceFrame.IReferenceFrame ReferenceFrame { get; set; }
        /// <summary>
        /// Hides Control.Name, so through this type it reads and writes the label text, not the
        /// control's own name.
        /// </summary>
        public String Name { get { return m_Name.Text; } set { m_Name.Text = value; } }
        public Double Pitch { get { return m_Pitch.Value; } set { m_Pitch.Value = value; } }
        public Double Roll { get { return m_Roll.Value; } set { m_Roll.Value = value; } }
        public Double Heading { get { return m_Heading.Value; } set { m_Heading.Value = value; } }
    }
}
