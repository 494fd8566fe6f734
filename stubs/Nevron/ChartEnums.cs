/*
 * Stand-in for the chart library's option enumerations (not available here); only the values the
 * calibration tool sets.
 */
namespace Nevron.Chart
{
    public enum StandardAxis { PrimaryY, PrimaryX, SecondaryY, SecondaryX, Depth }

    public enum RenderDevice { GDIPlus, OpenGL }

    public enum ShapeRenderingMode { Default, Optimized }

    public enum PredefinedProjection { Orthogonal, Isometric2, Trimetric }

    public enum PredefinedLightModel { None, RedLights }

    public enum BoundsMode { None, Fit, ConstantSize }

    public enum ChartWallType { Back, Floor }

    public enum MajorTickMode { AutoMaxCount, MaxCount, CustomStep }

    public enum LabelFitMode { None }

    public enum SeriesType { Point, Line, GridSurface }

    public enum SeriesLegendMode { Series, DataPoints }

    public enum SeriesLegendOrder { Normal, Reversed }

    public enum SurfaceFrameMode { None, ShowAll }

    public enum PointShape { Circle }
}
