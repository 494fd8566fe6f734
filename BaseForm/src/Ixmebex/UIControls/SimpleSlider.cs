/*
 * A slider drawn as a bar with a button on it, laid along the control's longer side (top to bottom
 * when taller than wide, left to right otherwise). SliderPosition runs from SliderMinPosition at
 * the top (or left) to SliderMaxPosition at the bottom (or right), 0 to 1 unless SetMinMaxValues
 * says otherwise. Pressing anywhere on the slider moves the button there and dragging carries it
 * along; every move made by the user raises SliderMoved, while setting SliderPosition from code
 * does not. The button shows SliderLabel and takes ButtonColourActive while it is being dragged.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Ixmebex.UIControls
{
    public class SimpleSliderEventArgs : EventArgs
    {
        public SimpleSliderEventArgs(double position)
        {
            Position = position;
        }

        public double Position { get; private set; }
    }

    public class SimpleSlider : Control
    {
        public delegate void SimpleSliderMove(object sender, SimpleSliderEventArgs e);

        private double m_dMinPosition;
        private double m_dMaxPosition = 1.0;
        private double m_dPosition;
        private bool m_bDragging;
        private Color m_BarColour = Color.SteelBlue;
        private int m_nBarWidth = 7;
        private Color m_ButtonColourActive = Color.LightSkyBlue;
        private Color m_ButtonColourInActive = Color.SteelBlue;
        private Size m_ButtonSize = new Size(30, 25);
        private Color m_SliderBorderColour = Color.SteelBlue;
        private bool m_bSliderBorderVisible;
        private float m_fSliderBorderWidth = 1f;
        private float m_fSliderButtonBorderWidth = 1f;
        private bool m_bSliderEnabled = true;
        private string m_SliderLabel = String.Empty;
        private Color m_SliderLabelColour = Color.Black;
        private Font m_SliderLabelFont;

        public SimpleSlider()
        {
            SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer |
                     ControlStyles.ResizeRedraw, true);
            BackColor = Color.Black;
        }

        public event SimpleSliderMove SliderMoved;

        public Color BarColour
        {
            get { return m_BarColour; }
            set { m_BarColour = value; Invalidate(); }
        }

        public int BarWidth
        {
            get { return m_nBarWidth; }
            set { m_nBarWidth = value; Invalidate(); }
        }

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

        public Size ButtonSize
        {
            get { return m_ButtonSize; }
            set { m_ButtonSize = value; Invalidate(); }
        }

        public Color SliderBorderColour
        {
            get { return m_SliderBorderColour; }
            set { m_SliderBorderColour = value; Invalidate(); }
        }

        public bool SliderBorderVisible
        {
            get { return m_bSliderBorderVisible; }
            set { m_bSliderBorderVisible = value; Invalidate(); }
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

        /// <summary>
        /// When false the slider is drawn but does not respond to the mouse.
        /// </summary>
        public bool SliderEnabled
        {
            get { return m_bSliderEnabled; }
            set { m_bSliderEnabled = value; m_bDragging = false; Invalidate(); }
        }

        public string SliderLabel
        {
            get { return m_SliderLabel; }
            set { m_SliderLabel = value ?? String.Empty; Invalidate(); }
        }

        public Color SliderLabelColour
        {
            get { return m_SliderLabelColour; }
            set { m_SliderLabelColour = value; Invalidate(); }
        }

        public Font SliderLabelFont
        {
            get { return m_SliderLabelFont ?? Font; }
            set { m_SliderLabelFont = value; Invalidate(); }
        }

        public double SliderMinPosition
        {
            get { return m_dMinPosition; }
        }

        public double SliderMaxPosition
        {
            get { return m_dMaxPosition; }
        }

        public double SliderPosition
        {
            get { return m_dPosition; }
            set { m_dPosition = Clamp(value); Invalidate(); }
        }

        /// <summary>
        /// Sets the range of SliderPosition; the present position is held inside it.
        /// </summary>
        public void SetMinMaxValues(double min, double max)
        {
            m_dMinPosition = Math.Min(min, max);
            m_dMaxPosition = Math.Max(min, max);
            m_dPosition = Clamp(m_dPosition);
            Invalidate();
        }

        protected virtual bool IsHorizontal
        {
            get { return Width > Height; }
        }

        /// <summary>
        /// Raises SliderMoved after the user has moved the button.
        /// </summary>
        protected virtual void OnSliderMoved()
        {
            SimpleSliderMove handler = SliderMoved;
            if (handler != null)
            {
                handler(this, new SimpleSliderEventArgs(m_dPosition));
            }
        }

        /// <summary>
        /// The rectangle of the button at the present position.
        /// </summary>
        protected Rectangle ButtonRectangle()
        {
            int length = IsHorizontal ? ClientSize.Width : ClientSize.Height;
            int buttonLength = IsHorizontal ? m_ButtonSize.Width : m_ButtonSize.Height;
            double span = m_dMaxPosition - m_dMinPosition;
            double t = (span > 0) ? (m_dPosition - m_dMinPosition) / span : 0.0;
            int offset = (int)Math.Round(t * Math.Max(0, length - buttonLength));

            if (IsHorizontal)
            {
                return new Rectangle(offset, (ClientSize.Height - m_ButtonSize.Height) / 2, m_ButtonSize.Width, m_ButtonSize.Height);
            }
            return new Rectangle((ClientSize.Width - m_ButtonSize.Width) / 2, offset, m_ButtonSize.Width, m_ButtonSize.Height);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            g.SmoothingMode = SmoothingMode.AntiAlias;
            using (SolidBrush back = new SolidBrush(BackColor))
            {
                g.FillRectangle(back, ClientRectangle);
            }

            Rectangle bar = IsHorizontal
                ? new Rectangle(m_ButtonSize.Width / 2, (ClientSize.Height - m_nBarWidth) / 2, Math.Max(1, ClientSize.Width - m_ButtonSize.Width), m_nBarWidth)
                : new Rectangle((ClientSize.Width - m_nBarWidth) / 2, m_ButtonSize.Height / 2, m_nBarWidth, Math.Max(1, ClientSize.Height - m_ButtonSize.Height));
            using (GraphicsPath path = DrawingHelper.RoundedRectangle(bar, m_nBarWidth / 2))
            using (SolidBrush brush = new SolidBrush(m_BarColour))
            {
                g.FillPath(brush, path);
            }

            Rectangle button = ButtonRectangle();
            button.Width -= 1;
            button.Height -= 1;
            Color buttonColour = m_bDragging ? m_ButtonColourActive : m_ButtonColourInActive;
            if (!Enabled || !m_bSliderEnabled)
            {
                buttonColour = DrawingHelper.Blend(buttonColour, BackColor, 0.5);
            }
            using (GraphicsPath path = DrawingHelper.RoundedRectangle(button, 4))
            {
                using (SolidBrush brush = new SolidBrush(buttonColour))
                {
                    g.FillPath(brush, path);
                }
                if (m_fSliderButtonBorderWidth > 0)
                {
                    using (Pen pen = new Pen(DrawingHelper.Blend(buttonColour, Color.White, 0.4), m_fSliderButtonBorderWidth))
                    {
                        g.DrawPath(pen, path);
                    }
                }
            }
            PaintButtonText(g, button);

            if (m_bSliderBorderVisible && m_fSliderBorderWidth > 0)
            {
                using (Pen pen = new Pen(m_SliderBorderColour, m_fSliderBorderWidth))
                {
                    g.DrawRectangle(pen, 0, 0, ClientSize.Width - 1, ClientSize.Height - 1);
                }
            }
        }

        /// <summary>
        /// Writes the label on the button.
        /// </summary>
        protected virtual void PaintButtonText(Graphics g, Rectangle button)
        {
            if (m_SliderLabel.Length > 0)
            {
                TextRenderer.DrawText(g, m_SliderLabel, SliderLabelFont, button, m_SliderLabelColour,
                    TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.NoPadding);
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            if (e.Button == MouseButtons.Left && Enabled && m_bSliderEnabled)
            {
                m_bDragging = true;
                Capture = true;
                MoveTo(e.Location);
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (m_bDragging)
            {
                MoveTo(e.Location);
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            if (m_bDragging)
            {
                m_bDragging = false;
                Capture = false;
                Invalidate();
            }
        }

        private void MoveTo(Point location)
        {
            int length = IsHorizontal ? ClientSize.Width : ClientSize.Height;
            int buttonLength = IsHorizontal ? m_ButtonSize.Width : m_ButtonSize.Height;
            int travel = Math.Max(1, length - buttonLength);
            int coordinate = (IsHorizontal ? location.X : location.Y) - (buttonLength / 2);
            double t = Math.Max(0.0, Math.Min(1.0, (double)coordinate / travel));

            double position = m_dMinPosition + (t * (m_dMaxPosition - m_dMinPosition));
            if (position != m_dPosition)
            {
                m_dPosition = position;
                OnSliderMoved();
            }
            Invalidate();
        }

        private double Clamp(double value)
        {
            return Math.Max(m_dMinPosition, Math.Min(m_dMaxPosition, value));
        }
    }
}
