/*
 * A horizontal progress bar showing Percent (0 to 100; values outside are held at the ends) with
 * the percentage written across it. The bar is steel blue, orange while Overriden (the operator
 * has overridden the process) and red while Critical. BorderEnabled draws a frame in BorderColor.
 * The tooltip shows the percentage unless a tooltip text has been set with SetTooltipString;
 * RemoveAllToolTips removes the tooltip altogether.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace Ixmebex.UIControls
{
    public class ProgressIndicator : Control
    {
        private readonly ToolTip m_ToolTip = new ToolTip();
        private double m_dPercent;
        private bool m_bOverriden;
        private bool m_bCritical;
        private bool m_bBorderEnabled;
        private Color m_BorderColor = Color.SteelBlue;
        private string m_TooltipString;
        private bool m_bToolTipsRemoved;

        public ProgressIndicator()
        {
            SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer |
                     ControlStyles.ResizeRedraw, true);
            BackColor = Color.Black;
            ForeColor = Color.White;
            Size = new Size(200, 20);
            UpdateToolTip();
        }

        public double Percent
        {
            get { return m_dPercent; }
            set
            {
                m_dPercent = double.IsNaN(value) ? 0.0 : Math.Max(0.0, Math.Min(100.0, value));
                UpdateToolTip();
                Invalidate();
            }
        }

        public bool Overriden
        {
            get { return m_bOverriden; }
            set { m_bOverriden = value; Invalidate(); }
        }

        public bool Critical
        {
            get { return m_bCritical; }
            set { m_bCritical = value; Invalidate(); }
        }

        public bool BorderEnabled
        {
            get { return m_bBorderEnabled; }
            set { m_bBorderEnabled = value; Invalidate(); }
        }

        public Color BorderColor
        {
            get { return m_BorderColor; }
            set { m_BorderColor = value; Invalidate(); }
        }

        /// <summary>
        /// Sets the tooltip text; an empty text goes back to showing the percentage.
        /// </summary>
        public void SetTooltipString(string text)
        {
            m_TooltipString = text;
            m_bToolTipsRemoved = false;
            UpdateToolTip();
        }

        public void RemoveAllToolTips()
        {
            m_bToolTipsRemoved = true;
            m_ToolTip.RemoveAll();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            Rectangle area = ClientRectangle;
            using (SolidBrush back = new SolidBrush(BackColor))
            {
                g.FillRectangle(back, area);
            }

            Color barColour = m_bCritical ? Color.Red : (m_bOverriden ? Color.Orange : Color.SteelBlue);
            Rectangle bar = area;
            bar.Inflate(-2, -2);
            bar.Width = (int)(bar.Width * m_dPercent / 100.0);
            if (bar.Width > 0 && bar.Height > 0)
            {
                using (SolidBrush brush = new SolidBrush(Enabled ? barColour : DrawingHelper.Blend(barColour, BackColor, 0.5)))
                {
                    g.FillRectangle(brush, bar);
                }
            }

            TextRenderer.DrawText(g, PercentText(), Font, area, ForeColor, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);

            if (m_bBorderEnabled)
            {
                using (Pen pen = new Pen(m_BorderColor))
                {
                    g.DrawRectangle(pen, 0, 0, area.Width - 1, area.Height - 1);
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                m_ToolTip.Dispose();
            }
            base.Dispose(disposing);
        }

        private string PercentText()
        {
            return m_dPercent.ToString("F0", CultureInfo.CurrentCulture) + "%";
        }

        private void UpdateToolTip()
        {
            if (!m_bToolTipsRemoved)
            {
                m_ToolTip.SetToolTip(this, String.IsNullOrEmpty(m_TooltipString) ? PercentText() : m_TooltipString);
            }
        }
    }
}
