/*
 * A round indicator lamp. On shows ActiveColour, off shows InActiveColour; while Flashing and on it
 * blinks between the two every FlashInterval milliseconds. Pulse lights it for a given time and
 * then turns it off again. With Use3DBevel the lamp gets a dark rim and a highlight so it looks
 * domed; without, it is a flat disc.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Ixmebex.UIControls
{
    public class Led : Control
    {
        private readonly Timer m_FlashTimer = new Timer();
        private readonly Timer m_PulseTimer = new Timer();
        private bool m_bOn;
        private bool m_bFlashing;
        private bool m_bFlashPhaseLit = true;
        private bool m_bUse3DBevel = true;
        private Color m_ActiveColour = Color.LimeGreen;
        private Color m_InActiveColour = Color.FromArgb(0, 50, 0);

        public Led()
        {
            SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer |
                     ControlStyles.ResizeRedraw | ControlStyles.SupportsTransparentBackColor, true);
            BackColor = Color.Transparent;
            Size = new Size(20, 20);

            m_FlashTimer.Interval = 200;
            m_FlashTimer.Tick += FlashTimer_Tick;
            m_PulseTimer.Tick += PulseTimer_Tick;
        }

        public bool On
        {
            get { return m_bOn; }
            set
            {
                if (m_bOn != value)
                {
                    m_bOn = value;
                    m_bFlashPhaseLit = true;
                    UpdateFlashTimer();
                    Invalidate();
                }
            }
        }

        public Color ActiveColour
        {
            get { return m_ActiveColour; }
            set { m_ActiveColour = value; Invalidate(); }
        }

        public Color InActiveColour
        {
            get { return m_InActiveColour; }
            set { m_InActiveColour = value; Invalidate(); }
        }

        public bool Flashing
        {
            get { return m_bFlashing; }
            set
            {
                m_bFlashing = value;
                m_bFlashPhaseLit = true;
                UpdateFlashTimer();
                Invalidate();
            }
        }

        /// <summary>
        /// The blink half-period in milliseconds.
        /// </summary>
        public int FlashInterval
        {
            get { return m_FlashTimer.Interval; }
            set { m_FlashTimer.Interval = Math.Max(1, value); }
        }

        public bool Use3DBevel
        {
            get { return m_bUse3DBevel; }
            set { m_bUse3DBevel = value; Invalidate(); }
        }

        /// <summary>
        /// Lights the lamp for the given number of milliseconds, then turns it off.
        /// </summary>
        public void Pulse(int milliseconds)
        {
            m_PulseTimer.Stop();
            On = true;
            m_PulseTimer.Interval = Math.Max(1, milliseconds);
            m_PulseTimer.Start();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            g.SmoothingMode = SmoothingMode.AntiAlias;

            bool bLit = m_bOn && (!m_bFlashing || m_bFlashPhaseLit);
            Color colour = bLit ? m_ActiveColour : m_InActiveColour;
            if (!Enabled)
            {
                colour = DrawingHelper.Blend(colour, Color.Gray, 0.6);
            }

            int diameter = Math.Min(ClientSize.Width, ClientSize.Height) - 2;
            if (diameter <= 0)
            {
                return;
            }
            Rectangle disc = new Rectangle((ClientSize.Width - diameter) / 2, (ClientSize.Height - diameter) / 2, diameter, diameter);

            using (SolidBrush brush = new SolidBrush(colour))
            {
                g.FillEllipse(brush, disc);
            }

            if (m_bUse3DBevel)
            {
                Rectangle shine = new Rectangle(disc.X + (diameter / 5), disc.Y + (diameter / 8), diameter / 2, diameter / 3);
                using (GraphicsPath path = new GraphicsPath())
                {
                    path.AddEllipse(shine);
                    using (PathGradientBrush highlight = new PathGradientBrush(path))
                    {
                        highlight.CenterColor = Color.FromArgb(bLit ? 170 : 90, Color.White);
                        highlight.SurroundColors = new[] { Color.FromArgb(0, Color.White) };
                        g.FillEllipse(highlight, shine);
                    }
                }
                using (Pen rim = new Pen(DrawingHelper.Blend(colour, Color.Black, 0.6), Math.Max(1f, diameter / 12f)))
                {
                    g.DrawEllipse(rim, disc);
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                m_FlashTimer.Dispose();
                m_PulseTimer.Dispose();
            }
            base.Dispose(disposing);
        }

        private void UpdateFlashTimer()
        {
            m_FlashTimer.Enabled = m_bOn && m_bFlashing;
        }

        private void FlashTimer_Tick(object sender, EventArgs e)
        {
            m_bFlashPhaseLit = !m_bFlashPhaseLit;
            Invalidate();
        }

        private void PulseTimer_Tick(object sender, EventArgs e)
        {
            m_PulseTimer.Stop();
            On = false;
        }
    }
}
