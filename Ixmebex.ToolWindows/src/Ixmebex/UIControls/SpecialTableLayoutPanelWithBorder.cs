/*
 * Paints its own grid lines cell by cell in three colours: one for the outer edge, one for the
 * lines below and between the cells of row 0, and one for the lines between the other cells. Each
 * cell draws its left edge, its bottom edge (and its top edge in row 0) and, in the last column,
 * its right edge, so neighbouring cells never draw the same line twice. Changing a colour
 * invalidates the panel, which then repaints every cell.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Ixmebex.UIControls
{
    /// <summary>
    /// A table layout panel that allows to customise the grid border colour
    /// </summary>
    public partial class SpecialTableLayoutPanelWithBorder : TableLayoutPanel
    {
        /// <summary>
        /// All three colours start as DarkBlue, so the grid shows a single colour until a property
        /// is set.
        /// </summary>
        private Color m_ExternalBorderColor = Color.DarkBlue;
        private Color m_HeaderGridColor = Color.DarkBlue;
        private Color m_InternalGridColor = Color.DarkBlue;

        /// <summary>
        /// The setter invalidates even when the colour is unchanged, which queues a full repaint.
        /// </summary>
        public Color ExternalBorderColor
        {
            get
            {
                return m_ExternalBorderColor;
            }
            set
            {
                m_ExternalBorderColor = value;
                this.Invalidate();
            }
        }

        public Color HeaderGridColor
        {
            get
            {
                return m_HeaderGridColor;
            }
            set
            {
                m_HeaderGridColor = value;
                this.Invalidate();
            }
        }

        public Color InternalGridColor
        {
            get
            {
                return m_InternalGridColor;
            }
            set
            {
                m_InternalGridColor = value;
                this.Invalidate();
            }
        }

        public SpecialTableLayoutPanelWithBorder()
        {
            // Double buffering draws all the per-cell lines off-screen before showing them, so the
            // grid does not flicker while it repaints.
            this.DoubleBuffered = true;
        }

        /// <summary>
        /// Runs once for every cell; e.Row and e.Column decide which edges are drawn and in which
        /// colours.
        /// </summary>
        protected override void OnCellPaint(TableLayoutCellPaintEventArgs e)
        {
            Rectangle bounds = e.CellBounds;
            // A pen width of 0 draws a line one pixel wide at any scale; the header pen is set to
            // width 1.
            Pen extBorderPen = new Pen(ExternalBorderColor, 0);
            Pen headerLayoutPen = new Pen(HeaderGridColor, 1);
            Pen layoutPen = new Pen(InternalGridColor, 0);

            try
            {
                layoutPen.Alignment = PenAlignment.Center;
                extBorderPen.Alignment = PenAlignment.Center;
                headerLayoutPen.Alignment = PenAlignment.Center;

                layoutPen.DashStyle = DashStyle.Solid;
                extBorderPen.DashStyle = DashStyle.Solid;
                headerLayoutPen.DashStyle = DashStyle.Solid;

                // Row 0 is checked first, so in a one-row table the only row takes this branch and
                // its bottom line uses the header colour, not the outer colour. Likewise a
                // one-column table takes only the left-column branch and gets no right edge.
                if (e.Row == 0)
                {
                    //Row 0
                    //bottom
                    e.Graphics.DrawLine(headerLayoutPen, new Point(bounds.Left, bounds.Bottom), new Point(bounds.Right, bounds.Bottom));

                    //top and left and right
                    if(e.Column == 0)
                    {
                        //left column
                        e.Graphics.DrawLine(extBorderPen, new Point(bounds.Left, bounds.Top), new Point(bounds.Left, bounds.Bottom));
                    }
                    else if(e.Column < (ColumnCount - 1))
                    {
                        //middle column
                        e.Graphics.DrawLine(headerLayoutPen, new Point(bounds.Left - 1, bounds.Top), new Point(bounds.Left - 1, bounds.Bottom));
                    }
                    else
                    {
                        //last
                        bounds.Width -= 1;

                        // Inner vertical lines sit at Left - 1, the last pixel column of the cell
                        // to the left: a cell starting at x = 150 draws its divider at 149.
                        e.Graphics.DrawLine(headerLayoutPen, new Point(bounds.Left - 1, bounds.Top), new Point(bounds.Left - 1, bounds.Bottom));
                        // Width was cut by one above so the right edge stays inside the cell: a
                        // cell at x = 100 that is 50 wide draws it at 149, not 150. The top line
                        // then also ends at 149.
                        e.Graphics.DrawLine(extBorderPen, new Point(bounds.Right, bounds.Top), new Point(bounds.Right, bounds.Bottom));
                    }

                    //top line
                    e.Graphics.DrawLine(extBorderPen, new Point(bounds.Left, bounds.Top), new Point(bounds.Right, bounds.Top));
                }
                else if(e.Row < (RowCount - 1))
                {
                    //middle Rows
                    //bottom
                    e.Graphics.DrawLine(layoutPen, new Point(bounds.Left, bounds.Bottom), new Point(bounds.Right, bounds.Bottom));

                    //center rows
                    if (e.Column == 0)
                    {
                        //left column
                        e.Graphics.DrawLine(extBorderPen, new Point(bounds.Left, bounds.Top), new Point(bounds.Left, bounds.Bottom));
                    }
                    else if (e.Column < (ColumnCount - 1))
                    {
                        //middle column
                        e.Graphics.DrawLine(layoutPen, new Point(bounds.Left - 1, bounds.Top), new Point(bounds.Left - 1, bounds.Bottom));
                    }
                    else
                    {
                        //last
                        bounds.Width -= 1;

                        // Body rows use the internal colour for their bottom line and inner
                        // dividers; only the left and right edges use the outer colour.
                        e.Graphics.DrawLine(layoutPen, new Point(bounds.Left - 1, bounds.Top), new Point(bounds.Left - 1, bounds.Bottom));
                        e.Graphics.DrawLine(extBorderPen, new Point(bounds.Right, bounds.Top), new Point(bounds.Right, bounds.Bottom));
                    }
                }
                else
                {
                    //last row
                    bounds.Height -= 1;

                    /*left and top
                     */
                    if (e.Column == 0)
                    {
                        //left column
                        e.Graphics.DrawLine(extBorderPen, new Point(bounds.Left, bounds.Top), new Point(bounds.Left, bounds.Bottom));
                    }
                    else if (e.Column < (ColumnCount - 1))
                    {
                        //middle column
                        e.Graphics.DrawLine(layoutPen, new Point(bounds.Left - 1, bounds.Top), new Point(bounds.Left - 1, bounds.Bottom));
                    }
                    else
                    {
                        //last
                        bounds.Width -= 1;

                        // In the last row the height was cut by one, so the bottom edge is drawn
                        // inside the cell: a row at y = 200 that is 30 high draws it at 229, not
                        // 230.
                        e.Graphics.DrawLine(layoutPen, new Point(bounds.Left - 1, bounds.Top), new Point(bounds.Left - 1, bounds.Bottom));
                        e.Graphics.DrawLine(extBorderPen, new Point(bounds.Right, bounds.Top), new Point(bounds.Right, bounds.Bottom));
                    }

                    /*bottom
                     */
                    e.Graphics.DrawLine(extBorderPen, new Point(bounds.Left, bounds.Bottom), new Point(bounds.Right, bounds.Bottom));
                }
            }
            catch { }
            finally
            {
                // The pens are disposed in finally, so they are released even if drawing throws.
                // base.OnCellPaint then raises the CellPaint event after the custom lines are
                // drawn.
                layoutPen.Dispose();
                extBorderPen.Dispose();
                headerLayoutPen.Dispose();

                //access to base
                base.OnCellPaint(e);
            }
        }
    }
}
