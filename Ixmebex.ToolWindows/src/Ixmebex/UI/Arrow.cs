/*
 * Paints a downward arrow on a black background in one of three horizontal slots across the
 * control. MarkerPosition chooses the slot by its left, centre or right column; its top, middle or
 * bottom part has no effect. The arrow is repainted whenever the position, fore colour or size
 * changes. The stem and head are both drawn in ForeColor.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;

namespace Ixmebex.UI
{
    public partial class Arrow : UserControl
    {
        private static readonly int ArrowHeight = 11;
        private static readonly int ArrowWidth = 15;
        private static readonly int ArrowStemWidth = 5;
        private ContentAlignment m_MarkerPosition = ContentAlignment.TopLeft;
        public ContentAlignment MarkerPosition
        {
            get
            {
                return m_MarkerPosition;
            }
            set
            {
                m_MarkerPosition = value;
                Invalidate();
            }
        }

        public Arrow()
        {
            InitializeComponent();
        }

        protected override void OnForeColorChanged(EventArgs e)
        {
            Invalidate();
            base.OnForeColorChanged(e);
        }

        protected override void OnResize(EventArgs e)
        {
            Invalidate();
            base.OnResize(e);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;

            g.FillRectangle(Brushes.Black, ClientRectangle);

            // Splits the width into three equal slots and centres the arrow in the chosen one.
            // Example: a Width of 564 gives slots of 188 and centres at 94, 282 and 470.
            int heightThird = Width / 3;
            int Firstthird = 0;
            switch (m_MarkerPosition)
            {
                case ContentAlignment.TopLeft:
                case ContentAlignment.MiddleLeft:
                case ContentAlignment.BottomLeft:
                    Firstthird = 0;
                    break;
                case ContentAlignment.TopCenter:
                case ContentAlignment.MiddleCenter:
                case ContentAlignment.BottomCenter:
                    Firstthird = 1;
                    break;
                case ContentAlignment.TopRight:
                case ContentAlignment.MiddleRight:
                case ContentAlignment.BottomRight:
                    Firstthird = 2;
                    break;
            }

            int nXPosition = Firstthird * heightThird + heightThird / 2;
            using (Pen pen = new Pen(ForeColor, ArrowStemWidth))
            {
                // The stem stops where the head begins, ArrowHeight above the bottom edge.
                g.DrawLine(pen, new Point(nXPosition, 0), new Point(nXPosition, Height - ArrowHeight));
            }

            // Antialiasing is turned on only after the stem is drawn, so only the head's slanted
            // edges are smoothed.
            g.SmoothingMode = SmoothingMode.AntiAlias;
            using (Brush brush = new SolidBrush(ForeColor))
            {
                List<Point> arrowHead = new List<Point>();
                // The tip sits on the bottom pixel row; the base corners lie ArrowWidth / 2 = 7
                // pixels to either side, ArrowHeight higher.
                arrowHead.Add(new Point(nXPosition, Height - 1));
                arrowHead.Add(new Point(nXPosition - ArrowWidth / 2, Height - ArrowHeight - 1));
                arrowHead.Add(new Point(nXPosition + ArrowWidth / 2, Height - ArrowHeight - 1));
                g.FillPolygon(brush, arrowHead.ToArray());
            }
        }
    }
}
