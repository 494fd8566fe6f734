/*
 * Stand-in for the plotting library's small plot parts (Iocomp.Classes): the common settings of
 * every plot object, pens and fills, the data view, data cursors, legends and labels. The plot
 * draws the data view frame, the legends (one line per channel shown in legends) and the labels;
 * data cursors are interactive tools and are kept as settings only.
 */
using System.Drawing;
using Iocomp.Types;

namespace Iocomp.Classes
{
    public abstract class PlotObject
    {
        public string Name { get; set; } = string.Empty;
        public virtual string TitleText { get; set; } = string.Empty;
        public bool Visible { get; set; } = true;
        public bool UserCanEdit { get; set; } = true;
        public bool CanFocus { get; set; } = true;
        public bool ContextMenuEnabled { get; set; } = true;
        public int DockOrder { get; set; }
        public int DockMargin { get; set; }
    }

    public class PlotPen
    {
        public Color Color { get; set; } = Color.Empty;
        public PlotPenStyle Style { get; set; } = PlotPenStyle.Solid;
        public double Thickness { get; set; } = 1;
        public bool Visible { get; set; } = true;

        internal Pen CreatePen(Color fallback)
        {
            Pen pen = new Pen(Color.IsEmpty ? fallback : Color, (float)Thickness);
            if (Style == PlotPenStyle.Dot)
            {
                pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dot;
            }
            else if (Style == PlotPenStyle.Dash)
            {
                pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
            }
            return pen;
        }
    }

    public class PlotFill
    {
        public PlotPen Pen { get; } = new PlotPen();
        public bool Visible { get; set; } = true;
    }

    public class PlotHint
    {
        public PlotFill Fill { get; } = new PlotFill();
    }

    public class PlotDataView : PlotObject
    {
        public PlotFill FillInside { get; } = new PlotFill();
    }

    public abstract class PlotDataCursorBase : PlotObject
    {
        public PlotHint Hint { get; } = new PlotHint();
    }

    public class PlotDataCursorXY : PlotDataCursorBase
    {
        public string YAxisName { get; set; } = string.Empty;
    }

    public class PlotDataCursorChannel : PlotDataCursorBase
    {
        public PlotPen Line { get; } = new PlotPen();
        public double Pointer1Position { get; set; }
        public double Pointer2Position { get; set; }
        public PlotDataCursorMultipleStyle Style { get; set; }
    }

    public class PlotLegendBasic : PlotObject
    {
        public Color ForeColor { get; set; } = Color.Empty;
        public Font Font { get; set; }
    }

    public class PlotLabelBasic : PlotObject
    {
        public string Text { get; set; } = string.Empty;
        public Font Font { get; set; }
        public PlotDockStyleAll DockStyle { get; set; }
    }
}
