/*
 * Paints a fixed diagram on every Paint event: a caption names the origin corner, two thick arrows
 * from it form the axes, two dotted arrows lead to a point, and a red circle with a cross marks
 * that point. All positions come from the control's size, its Padding, TopOffset and CRPDiameter,
 * so changing any of them moves the drawing on the next repaint. The guide colour is blended from
 * the current BackColor and ForeColor.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;

using Ixmebex.UIControls;

namespace Ixmebex.UIPropertyControls
{
    public class CRPGraphic : BaseUserControl
    {
        /// <summary>
        /// A diameter of the marker (in pixel).
        /// </summary>
        public int CRPDiameter = 20; // pixel.

        /// <summary>
        /// A vertical offset for top point adjustment (in pixel).
        /// </summary>
        public int TopOffset = 20;  // pixel.

        public CRPGraphic()
        {
            InitializeComponent();

            // Runs after InitializeComponent, so anything it sets is not overwritten by the
            // designer values such as the black BackColor.
            SettingDayTimeColorsChanged();
        }

        private void CRPGraphic_Paint(object sender, PaintEventArgs e)
        {
            Graphics g = e.Graphics;

            // With the designer Padding of 10, TopOffset 20 and a 200 by 150 control, the axes run
            // from (10,30) to (195,30) and from (10,30) to (10,145).
            Point topLeft = new Point(Padding.Left, Padding.Top + TopOffset);
            Point topRight = new Point(Size.Width - Padding.Right / 2, Padding.Top + TopOffset);
            Point bottomLeft = new Point(Padding.Left, Size.Height - Padding.Bottom / 2);

            // The marker centre sits three paddings in from the right and bottom edges, at
            // (170,120) for the 200 by 150 example.
            Point shapeTopLeft = new Point(Size.Width - 3 * Padding.Right, Padding.Top + TopOffset);
            Point shapeBottomLeft = new Point(Padding.Left, Size.Height - 3 * Padding.Bottom);
            Point shapeCenter = new Point(Size.Width - 3 * Padding.Right, Size.Height - 3 * Padding.Bottom);
            Point shapeTopCenter = shapeCenter;
            Point shapeBottomCenter = shapeCenter;
            Point shapeLeftCenter = shapeCenter;
            Point shapeRightCenter = shapeCenter;

            // These four points are the top, left, bottom and right ends of the cross, each half a
            // diameter from the centre, whatever their names say.
            shapeTopCenter.Y -= CRPDiameter / 2;
            shapeBottomCenter.X -= CRPDiameter / 2;
            shapeLeftCenter.Y += CRPDiameter / 2;
            shapeRightCenter.X += CRPDiameter / 2;

            // The whole client area is repainted each time because the diagram depends on the
            // current size.
            using (SolidBrush backGroundBrush = new SolidBrush(BackColor))
                g.FillRectangle(backGroundBrush, this.ClientRectangle);

            g.SmoothingMode = SmoothingMode.AntiAlias;
            g.TextRenderingHint = TextRenderingHint.AntiAliasGridFit;

            using (SolidBrush foreGroundBrush = new SolidBrush(ForeColor))
                g.DrawString("[0,0] Top-Left of shape",
                    Font, foreGroundBrush, new Point(Padding.Left / 2, Padding.Top + TopOffset / 3));

            using (Pen coordinatePen = new Pen(ForeColor, 4.0f))
            {
                coordinatePen.EndCap = LineCap.ArrowAnchor;
                g.DrawLine(coordinatePen, topLeft, topRight);
                g.DrawLine(coordinatePen, topLeft, bottomLeft);
            }

            using (Pen guildPen = new Pen(InterpolateColour(BackColor, ForeColor, 0.2), 2.0f))
            {
                guildPen.EndCap = LineCap.ArrowAnchor;
                guildPen.DashStyle = DashStyle.Dot;
                // Each guide stops three pixels short of the circle, for example ending at
                // (170,107) when the centre is (170,120) and the diameter is 20.
                g.DrawLine(guildPen, shapeTopLeft, new Point(shapeCenter.X, shapeCenter.Y - CRPDiameter / 2 - 3));
                g.DrawLine(guildPen, shapeBottomLeft, new Point(shapeCenter.X - CRPDiameter / 2 - 3, shapeCenter.Y));
            }

            using (Pen crpPen = new Pen(Color.Red, 1.0f))
            {
                // The first line is the vertical stroke of the cross, and the second is the
                // horizontal one.
                g.DrawLine(crpPen, shapeTopCenter, shapeLeftCenter);
                g.DrawLine(crpPen, shapeBottomCenter, shapeRightCenter);
                // The corner is half a diameter up and left of the centre, so the circle is
                // centred on the cross.
                g.DrawEllipse(crpPen, new Rectangle(
                    new Point(shapeBottomCenter.X, shapeTopCenter.Y),
                    new Size(CRPDiameter, CRPDiameter)));
            }
        }

        private int Interpolate(int from, int to, double dRatio)
        {
            // Moves from the first value toward the second by the ratio, for example from 255
            // toward 0 at 0.2 gives 204.
            return (int)Math.Round(from + (to - from) * dRatio);
        }

        private Color InterpolateColour(Color bkgnd, Color fgnd, double dRatio)
        {
            // Starts at the foreground and moves 20 percent toward the background for the 0.2 used
            // in Paint, which gives a dimmer guide colour.
            return Color.FromArgb(
                Interpolate(fgnd.A, bkgnd.A, dRatio),
                Interpolate(fgnd.R, bkgnd.R, dRatio),
                Interpolate(fgnd.G, bkgnd.G, dRatio),
                Interpolate(fgnd.B, bkgnd.B, dRatio));
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Only the designer container is released here, and the base class then does its own
            // cleanup.
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();

            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Font = new Font("Microsoft Sans Serif", 7.0f, FontStyle.Regular, GraphicsUnit.Point, 0x0);
            this.Padding = new System.Windows.Forms.Padding(10);
            this.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.BackColor = System.Drawing.Color.Black;
            this.DoubleBuffered = true;
            this.Name = "CRPGraphic";
        
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.CRPGraphic_Paint);

            this.ResumeLayout(false);
        }

        #endregion
    }
}
