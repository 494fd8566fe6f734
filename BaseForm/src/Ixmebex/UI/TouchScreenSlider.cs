/*
 * The chart's zoom slider for touch screens: a SimpleSlider whose position (0 at the top or left,
 * 1 at the bottom or right) stands for a range on a logarithmic scale, from 1 at position 0 to
 * MaxSliderRange at position 1, so each length of travel multiplies the range by the same factor.
 * The button shows SliderLabel and, when SliderRangeVisible, the range in metres or feet. Moving
 * the button raises SliderMoved; setting SliderRange from code moves the button without raising it.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using Ixmebex.UIControls;

namespace Ixmebex.UI
{
    public enum DistanceUnits
    {
        Metres,
        Feet
    }

    public class TouchScreenSliderEventArgs : EventArgs
    {
        public TouchScreenSliderEventArgs(double position, double range)
        {
            Position = position;
            Range = range;
        }

        public double Position { get; private set; }

        public double Range { get; private set; }
    }

    public class TouchScreenSlider : SimpleSlider
    {
        public delegate void TouchScreenSliderMove(object sender, TouchScreenSliderEventArgs e);

        private const double c_dFeetPerMetre = 3.2808398950131235;

        private int m_nMaxSliderRange = 10000;
        private bool m_bHorizontal = true;
        private Color m_SliderRangeColour = Color.SteelBlue;
        private Font m_SliderRangeFont;
        private Font m_SliderRangeUnitsFont;
        private DistanceUnits m_SliderRangeUnits = DistanceUnits.Metres;
        private bool m_bSliderRangeVisible = true;

        public new event TouchScreenSliderMove SliderMoved;

        public bool Horizontal
        {
            get { return m_bHorizontal; }
            set { m_bHorizontal = value; Invalidate(); }
        }

        /// <summary>
        /// The range at the far end of the slider; the near end is 1.
        /// </summary>
        public int MaxSliderRange
        {
            get { return m_nMaxSliderRange; }
            set { m_nMaxSliderRange = Math.Max(2, value); Invalidate(); }
        }

        public double SliderRange
        {
            get { return Math.Pow(10.0, SliderPosition * Math.Log10(m_nMaxSliderRange)); }
            set
            {
                double range = Math.Max(1.0, Math.Min(m_nMaxSliderRange, value));
                SliderPosition = Math.Log10(range) / Math.Log10(m_nMaxSliderRange);
            }
        }

        public Color SliderRangeColour
        {
            get { return m_SliderRangeColour; }
            set { m_SliderRangeColour = value; Invalidate(); }
        }

        public Font SliderRangeFont
        {
            get { return m_SliderRangeFont ?? Font; }
            set { m_SliderRangeFont = value; Invalidate(); }
        }

        public DistanceUnits SliderRangeUnits
        {
            get { return m_SliderRangeUnits; }
            set { m_SliderRangeUnits = value; Invalidate(); }
        }

        public Font SliderRangeUnitsFont
        {
            get { return m_SliderRangeUnitsFont ?? SliderRangeFont; }
            set { m_SliderRangeUnitsFont = value; Invalidate(); }
        }

        public bool SliderRangeVisible
        {
            get { return m_bSliderRangeVisible; }
            set { m_bSliderRangeVisible = value; Invalidate(); }
        }

        protected override bool IsHorizontal
        {
            get { return m_bHorizontal; }
        }

        protected override void OnSliderMoved()
        {
            base.OnSliderMoved();
            TouchScreenSliderMove handler = SliderMoved;
            if (handler != null)
            {
                handler(this, new TouchScreenSliderEventArgs(SliderPosition, SliderRange));
            }
        }

        protected override void PaintButtonText(Graphics g, Rectangle button)
        {
            if (!m_bSliderRangeVisible)
            {
                base.PaintButtonText(g, button);
                return;
            }

            Rectangle top = new Rectangle(button.X, button.Y, button.Width, button.Height / 2);
            Rectangle bottom = new Rectangle(button.X, top.Bottom, button.Width, button.Height - top.Height);
            TextFormatFlags flags = TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.NoPadding;

            TextRenderer.DrawText(g, SliderLabel, SliderLabelFont, top, SliderLabelColour, flags);

            bool bFeet = m_SliderRangeUnits == DistanceUnits.Feet;
            double range = bFeet ? SliderRange * c_dFeetPerMetre : SliderRange;
            string value = (range >= 1000.0) ? (range / 1000.0).ToString("0.#", CultureInfo.CurrentCulture) + "k" : range.ToString("0", CultureInfo.CurrentCulture);
            string units = bFeet ? "ft" : "m";

            Size valueSize = TextRenderer.MeasureText(g, value, SliderRangeFont, bottom.Size, TextFormatFlags.NoPadding);
            Size unitsSize = TextRenderer.MeasureText(g, units, SliderRangeUnitsFont, bottom.Size, TextFormatFlags.NoPadding);
            int x = bottom.X + ((bottom.Width - valueSize.Width - unitsSize.Width) / 2);
            TextRenderer.DrawText(g, value, SliderRangeFont, new Rectangle(x, bottom.Y, valueSize.Width, bottom.Height), m_SliderRangeColour, TextFormatFlags.VerticalCenter | TextFormatFlags.NoPadding);
            TextRenderer.DrawText(g, units, SliderRangeUnitsFont, new Rectangle(x + valueSize.Width, bottom.Y, unitsSize.Width, bottom.Height), m_SliderRangeColour, TextFormatFlags.VerticalCenter | TextFormatFlags.NoPadding);
        }
    }
}
