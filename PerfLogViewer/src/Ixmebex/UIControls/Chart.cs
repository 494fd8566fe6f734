/*
 * One perf-log tab's chart: a data viewport over an events strip, both plotting against the one
 * DateTime scale along the bottom, each with its own base-10 value scale on the left. The scales
 * are laid against their viewports on every resize, and a change on any scale repaints the
 * viewports that plot through it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Ixmebex.UIControls
{
    public class Chart : UserControl
    {
        private const int EventsHeight = 60;
        private const int Gap = 25;

        private ViewPortWithDateTime m_DataViewPort = new ViewPortWithDateTime();
        private ViewPortWithDateTime m_EventsViewPort = new ViewPortWithDateTime();
        private Scale_DateTime m_DateTimeScale = new Scale_DateTime();
        private Scale_Base10 m_DataVerticalScale = new Scale_Base10();
        private Scale_Base10 m_EventsVerticalScale = new Scale_Base10();

        public Chart()
        {
            SuspendLayout();

            m_EventsViewPort.IsEventView = true;

            m_DateTimeScale.ScaleOrientation = Orientation.Horizontal;
            m_DateTimeScale.Height = 45;
            m_DataVerticalScale.ScaleOrientation = Orientation.Vertical;
            m_DataVerticalScale.Width = 70;
            m_EventsVerticalScale.ScaleOrientation = Orientation.Vertical;
            m_EventsVerticalScale.Width = 70;
            m_EventsVerticalScale.AllowUserInteraction = false;

            foreach (Control c in new Control[] { m_DateTimeScale, m_DataVerticalScale, m_EventsVerticalScale })
            {
                c.BackColor = Color.Black;
                c.ForeColor = Color.SteelBlue;
            }
            m_DateTimeScale.ScaleTextColor = m_DateTimeScale.ScaleLinesColor = Color.SteelBlue;
            m_DataVerticalScale.ScaleTextColor = m_DataVerticalScale.ScaleLinesColor = Color.SteelBlue;
            m_EventsVerticalScale.ScaleTextColor = m_EventsVerticalScale.ScaleLinesColor = Color.SteelBlue;

            Controls.AddRange(new Control[] { m_DataViewPort, m_EventsViewPort, m_DateTimeScale, m_DataVerticalScale, m_EventsVerticalScale });

            m_DateTimeScale.ScaleChangedEvent += (s, ea) => { m_DataViewPort.Invalidate(); m_EventsViewPort.Invalidate(); };
            m_DataVerticalScale.ScaleChangedEvent += (s, ea) => m_DataViewPort.Invalidate();
            m_EventsVerticalScale.ScaleChangedEvent += (s, ea) => m_EventsViewPort.Invalidate();
            // Both viewports share the time scale, so a zoom in either one redraws the other.
            m_DataViewPort.ViewChangedEvent += (s, ea) => m_EventsViewPort.Invalidate();
            m_EventsViewPort.ViewChangedEvent += (s, ea) => m_DataViewPort.Invalidate();

            ResumeLayout(false);
            LayoutChart();
        }

        public ViewPortWithDateTime DataViewPort
        {
            get { return m_DataViewPort; }
        }

        public ViewPortWithDateTime EventsViewPort
        {
            get { return m_EventsViewPort; }
        }

        public Scale_DateTime DateTimeScale
        {
            get { return m_DateTimeScale; }
        }

        public Scale_Base10 DataVerticalScale
        {
            get { return m_DataVerticalScale; }
        }

        public Scale_Base10 EventsVerticalScale
        {
            get { return m_EventsVerticalScale; }
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            LayoutChart();
        }

        /// <summary>
        /// Data viewport on top, events strip under it, time scale under both; the value scales sit
        /// left of their viewports.
        /// </summary>
        private void LayoutChart()
        {
            int left = m_DataVerticalScale.Width;
            int width = Math.Max(1, ClientSize.Width - left - m_DataVerticalScale.ScaleEndMarginPixels);
            int eventsTop = Math.Max(Gap, ClientSize.Height - m_DateTimeScale.Height - EventsHeight);
            int dataHeight = Math.Max(1, eventsTop - Gap - m_DataVerticalScale.ScaleStartMarginPixels);

            m_DataViewPort.Bounds = new Rectangle(left, m_DataVerticalScale.ScaleStartMarginPixels, width, dataHeight);
            m_EventsViewPort.Bounds = new Rectangle(left, eventsTop, width, EventsHeight);

            m_DataViewPort.AlignScaleToSide(m_DataVerticalScale, AnchorStyles.Left);
            m_EventsViewPort.AlignScaleToSide(m_EventsVerticalScale, AnchorStyles.Left);
            m_EventsViewPort.AlignScaleToSide(m_DateTimeScale, AnchorStyles.Bottom);
        }
    }
}
