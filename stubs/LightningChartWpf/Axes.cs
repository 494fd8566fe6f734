/*
 * Stand-in for the outside WPF chart library's axes (not available here): the settings are kept
 * and SetRange stores the range the stand-in chart draws against.
 */
using System.Windows.Media;

namespace Arction.Wpf.Charting.Axes
{
    public class ScaleNibs
    {
        public Color Color { get; set; }
        public SizeFloatXY Size { get; set; }
    }

    public partial class AxisTitle
    {
        public Color Color { get; set; }
        public bool Visible { get; set; } = true;
        public MouseOverHighlight MouseHighlight { get; set; }
    }

    public class GridOptions
    {
        public Color Color { get; set; }
        public LinePattern Pattern { get; set; }
    }

    public partial class TickStyle
    {
        public bool Visible { get; set; } = true;
    }

    public abstract partial class AxisBase
    {
        public bool Visible { get; set; } = true;
        public ScaleNibs ScaleNibs { get; } = new ScaleNibs();
        public bool MouseScaling { get; set; } = true;
        public bool MouseInteraction { get; set; } = true;
        public float AxisThickness { get; set; } = 1.0f;
        public Color AxisColor { get; set; }
        public AxisTitle Title { get; } = new AxisTitle();
        public GridOptions MajorGrid { get; } = new GridOptions();
        public TickStyle MinorDivTickStyle { get; } = new TickStyle();
        public TickStyle MajorDivTickStyle { get; } = new TickStyle();
        public bool LabelsVisible { get; set; } = true;
        public Color LabelsColor { get; set; }
        public double Minimum { get; private set; }
        public double Maximum { get; private set; } = 10;

        public void SetRange(double minimum, double maximum)
        {
            Minimum = minimum;
            Maximum = maximum;
        }
    }

    public partial class AxisX : AxisXYBase
    {
        public XAxisScrollMode ScrollMode { get; set; }
        public int MinorDivCount { get; set; }
        public AxisValueType ValueType { get; set; }
        public bool AutoFormatLabels { get; set; } = true;
        public double LabelsAngle { get; set; }
        public double MajorDiv { get; set; }
    }

    public partial class AxisY : AxisXYBase
    {
    }
}
