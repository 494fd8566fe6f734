/*
 * Paints a single legend row: a coloured marker shape in a square whose side equals the control's
 * height, followed by the description in steel blue. After the first paint it reports once,
 * through RequiredWidth, how wide the marker, gap and text are. Setting Description arms that
 * report again. The channel index is fixed at construction and afterwards only lowered one step at
 * a time by DecrementChannelIndex.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Ixmebex.UIControls
{
    public partial class LegendGroupItemCtrl : UserControl
    {
        public delegate void ItemWidthHandler(object sender, int width);
        /// <summary>
        /// Carries the sender so one group handler can resize whichever item raised the event.
        /// </summary>
        public event ItemWidthHandler RequiredWidth;

        private int m_ChannelIndex = -1;
        public int ChannelIndex { get { return m_ChannelIndex; } }

        private string m_Text;
        public string Description
        {
            get { return m_Text; }
            set
            {
                m_Text = value;
                // Clearing the flag makes the next paint report the width of the new text, so a
                // longer description can widen the group.
                m_FiredWidthRequirement = false;
                Invalidate();
            }
        }
        private Color m_Colour;
        private Iocomp.Types.PlotMarkerStyle m_MarkerStyle;

        /// <summary>
        /// True once the width has been reported for the current text; it keeps OnPaint from
        /// raising the event on every repaint.
        /// </summary>
        private bool m_FiredWidthRequirement;

        public LegendGroupItemCtrl(int channelIndex, string text, Color colour, Iocomp.Types.PlotMarkerStyle markerStyle)
        {
            InitializeComponent();
            m_ChannelIndex = channelIndex;
            m_Text = text;
            m_Colour = colour;
            m_MarkerStyle = markerStyle;
            DoubleBuffered = true;
        }

        /// <summary>
        /// Fills the marker inside rect with the channel colour, matching the plot's marker style
        /// names. Polygons use rect's corners and edge midpoints; for a 14 by 14 rect at the origin
        /// the diamond points are (7,0), (0,7), (7,14) and (14,7). Any style not listed here draws
        /// nothing.
        /// </summary>
        private void DrawMarker(Graphics g, Rectangle rect)
        {
            using (SolidBrush brush = new SolidBrush(m_Colour))
            {
                if (m_MarkerStyle == Iocomp.Types.PlotMarkerStyle.Square)
                {
                    g.FillRectangle(brush, rect);
                }
                else if (m_MarkerStyle == Iocomp.Types.PlotMarkerStyle.Diamond)
                {
                    Point[] points = {
                    new Point(rect.X + rect.Width / 2, rect.Y),
                    new Point(rect.X, rect.Y + rect.Height / 2),
                    new Point(rect.X + rect.Width / 2, rect.Y + rect.Height),
                    new Point(rect.X + rect.Width, rect.Y + rect.Height / 2)
                    };
                    g.FillPolygon(brush, points);
                }
                else if (m_MarkerStyle == Iocomp.Types.PlotMarkerStyle.TriangleUp)
                {
                    Point[] points = {
                    new Point(rect.X + rect.Width / 2, rect.Y),
                    new Point(rect.X, rect.Y + rect.Height),
                    new Point(rect.X + rect.Width, rect.Y + rect.Height)
                    };
                    g.FillPolygon(brush, points);
                }
                else if (m_MarkerStyle == Iocomp.Types.PlotMarkerStyle.TriangleDown)
                {
                    Point[] points = {
                    new Point(rect.X, rect.Y),
                    new Point(rect.X + rect.Width, rect.Y),
                    new Point(rect.X + rect.Width / 2, rect.Y + rect.Height)
                    };
                    g.FillPolygon(brush, points);
                }
                else if (m_MarkerStyle == Iocomp.Types.PlotMarkerStyle.TriangleRight)
                {
                    Point[] points = {
                    new Point(rect.X, rect.Y),
                    new Point(rect.X, rect.Y + rect.Height),
                    new Point(rect.X + rect.Width, rect.Y + rect.Height / 2)
                    };
                    g.FillPolygon(brush, points);
                }
                else if (m_MarkerStyle == Iocomp.Types.PlotMarkerStyle.TriangleLeft)
                {
                    Point[] points = {
                    new Point(rect.X + rect.Width, rect.Y),
                    new Point(rect.X + rect.Width, rect.Y + rect.Height),
                    new Point(rect.X, rect.Y + rect.Height / 2)
                    };
                    g.FillPolygon(brush, points);
                }
                else if (m_MarkerStyle == Iocomp.Types.PlotMarkerStyle.Circle)
                {
                    g.FillEllipse(brush, rect);
                }
            }
        }

        /// <summary>
        /// Returning null gives the object an unlimited remoting lifetime lease.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }

        public void DecrementChannelIndex()
        {
            m_ChannelIndex--;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // The marker is a square as tall as the control; at the 14-pixel height
            // LegendGroupCtrl assigns, it is 14 by 14 and the text starts at x 19.
            Rectangle rectMarker = new Rectangle(0, 0, Height, Height);
            DrawMarker(e.Graphics, rectMarker);
            SizeF sizeText = e.Graphics.MeasureString(m_Text, this.Font);
            using (SolidBrush brush = new SolidBrush(Color.SteelBlue))
            {
                // Centres the text vertically against the marker at y = (marker height - text
                // height) / 2, which can be negative when the text is taller.
                e.Graphics.DrawString(m_Text, this.Font, brush, rectMarker.X + rectMarker.Width + 5, (rectMarker.Height - sizeText.Height) / 2);
            }
            if (!m_FiredWidthRequirement && RequiredWidth != null)
            {
                // Example: a 14-pixel marker, a 5-pixel gap and text measured at 120.6 wide give
                // 139.6, truncated to 139.
                int nRequiredWidth = (int)(rectMarker.Width + 5 + sizeText.Width);
                RequiredWidth(this, nRequiredWidth);
                m_FiredWidthRequirement = true;
            }

            base.OnPaint(e);
        }
    }
}
