/*
 * A horizontal slider that picks a normalised position from 0 (left) to 1 (right); the graph
 * container maps it onto a logarithmic time span. Pressing or dragging the button raises
 * SliderMoved with the new position, drawn in the active colour; releasing it raises SliderMoved
 * with a negative position, which tells the listener the move is over, and the button returns to
 * the inactive colour. A mouse wheel turn raises SliderMoved with the wheel delta and the current
 * position, and the listener moves the slider itself. Setting SliderPosition from code raises
 * nothing and keeps the value within 0 to 1.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Ixmebex.UIControls
{
    public class TimeSlider : UserControl
    {
        public delegate void TimeSliderMove(object sender, TimeSliderEventArgs e);

        public event TimeSliderMove SliderMoved;

        private double m_dSliderPosition;
        private bool m_bDragging;
        private Color m_ButtonColourActive = Color.DodgerBlue;
        private Color m_ButtonColourInActive = Color.SteelBlue;
        private float m_fSliderBorderWidth = 1F;
        private float m_fSliderButtonBorderWidth = 2F;
        private int m_nTrackThickness = 3;

        public TimeSlider()
        {
            SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw, true);
            SliderEnabled = true;
        }

        public double SliderPosition
        {
            get { return m_dSliderPosition; }
            set { m_dSliderPosition = Math.Max(0.0, Math.Min(1.0, value)); Invalidate(); }
        }

        public bool SliderEnabled { get; set; }

        public Color ButtonColourActive
        {
            get { return m_ButtonColourActive; }
            set { m_ButtonColourActive = value; Invalidate(); }
        }

        public Color ButtonColourInActive
        {
            get { return m_ButtonColourInActive; }
            set { m_ButtonColourInActive = value; Invalidate(); }
        }

        public float SliderBorderWidth
        {
            get { return m_fSliderBorderWidth; }
            set { m_fSliderBorderWidth = value; Invalidate(); }
        }

        public float SliderButtonBorderWidth
        {
            get { return m_fSliderButtonBorderWidth; }
            set { m_fSliderButtonBorderWidth = value; Invalidate(); }
        }

        public int TrackThickness
        {
            get { return m_nTrackThickness; }
            set { m_nTrackThickness = value; Invalidate(); }
        }

        private int ButtonDiameter
        {
            get { return Math.Max(4, Height / 2); }
        }

        private int TrackStart
        {
            get { return ButtonDiameter / 2 + 2; }
        }

        private int TrackLength
        {
            get { return Math.Max(1, Width - 2 * TrackStart); }
        }

        private double PositionAt(int x)
        {
            return Math.Max(0.0, Math.Min(1.0, (x - TrackStart) / (double)TrackLength));
        }

        private void RaiseSliderMoved(TimeSliderEventArgs e)
        {
            TimeSliderMove handler = SliderMoved;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            if (!SliderEnabled || e.Button != MouseButtons.Left)
            {
                return;
            }
            m_bDragging = true;
            Capture = true;
            SliderPosition = PositionAt(e.X);
            RaiseSliderMoved(new TimeSliderEventArgs(m_dSliderPosition, 0, false));
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (!m_bDragging)
            {
                return;
            }
            double dPosition = PositionAt(e.X);
            if (dPosition != m_dSliderPosition)
            {
                SliderPosition = dPosition;
                RaiseSliderMoved(new TimeSliderEventArgs(m_dSliderPosition, 0, false));
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            if (!m_bDragging)
            {
                return;
            }
            m_bDragging = false;
            Capture = false;
            Invalidate();
            RaiseSliderMoved(new TimeSliderEventArgs(-1.0, 0, false));
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);
            if (SliderEnabled && e.Delta != 0)
            {
                RaiseSliderMoved(new TimeSliderEventArgs(m_dSliderPosition, e.Delta, true));
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            g.SmoothingMode = SmoothingMode.AntiAlias;
            int nCentreY = Height / 2;

            Rectangle track = new Rectangle(TrackStart, nCentreY - m_nTrackThickness / 2, TrackLength, Math.Max(1, m_nTrackThickness));
            using (Brush trackBrush = new SolidBrush(m_ButtonColourInActive))
            using (Pen trackPen = new Pen(ForeColor, m_fSliderBorderWidth))
            {
                g.FillRectangle(trackBrush, track);
                g.DrawRectangle(trackPen, track);
            }

            int nDiameter = ButtonDiameter;
            int nCentreX = TrackStart + (int)Math.Round(m_dSliderPosition * TrackLength);
            Rectangle button = new Rectangle(nCentreX - nDiameter / 2, nCentreY - nDiameter / 2, nDiameter, nDiameter);
            Color buttonColour = m_bDragging ? m_ButtonColourActive : m_ButtonColourInActive;
            using (Brush buttonBrush = new SolidBrush(BackColor))
            using (Pen buttonPen = new Pen(buttonColour, m_fSliderButtonBorderWidth))
            {
                g.FillEllipse(buttonBrush, button);
                g.DrawEllipse(buttonPen, button);
            }
        }
    }

    public class TimeSliderEventArgs : EventArgs
    {
        public TimeSliderEventArgs(double dSliderPosition, int nWheelDelta, bool bWheelDeltaValid)
        {
            SliderPosition = dSliderPosition;
            WheelDelta = nWheelDelta;
            WheelDeltaValid = bWheelDeltaValid;
        }

        /// <summary>
        /// The new normalised position, or a negative value when the button has been released.
        /// A wheel listener that moves the slider writes the moved position back here.
        /// </summary>
        public double SliderPosition { get; set; }

        public int WheelDelta { get; }

        public bool WheelDeltaValid { get; }
    }
}
