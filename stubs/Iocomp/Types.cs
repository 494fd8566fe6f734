/*
 * Stand-in for the plotting library's enumerations (Iocomp.Types). Only the values the suite's
 * screens name are listed; both spellings some screens use (e.g. None/none) are kept.
 */
namespace Iocomp.Types
{
    public enum BorderStyleControl { None, none, Raised, Sunken }

    public enum PlotPenStyle { Solid, Normal, Dot, Dash }

    public enum PlotMarkerStyle
    {
        None, Square, Rectangle, Cube, Circle, Ellipse, Diamond,
        TriangleUp, TriangleDown, TriangleLeft, TriangleRight, Up, Down, Left, Right
    }

    public enum PlotDataCursorMultipleStyle { Off, PointerHorizVert }

    public enum PlotToolBarCommandStyle
    {
        None, Pause, TrackingPause, ZoomIn, AxesScaleIn, ZoomOut, AxesScaleOut, ZoomSelection,
        AxesScaleSelection, Cursor, DataCursorToggle, Properties, DataEditor
    }

    public enum PrecisionStyle { Fixed, Max, ByPrecisionValue, DecimalPlaces, SignificantDigits }

    public enum TextFormatDoubleStyle { Number, DateTime, date }

    public enum PlotTrackingAlignFirstStyle { KeepValue, Latest, ZoomToFitInView }

    public enum PlotTrackingStyle { Full, Trace, MovingWindow, Wrapping, TrackingWithAutoRestore, TrackingWithAutoZoomToFit }

    public enum ScaleGeneratorStyle { Auto, Fixed }

    public enum TextRotation { Horizontal, AlignRight, Rotate270 }

    public enum AlignmentQuadSide { Left, Right }

    public enum PlotAutoRotation { Auto, HorizontalLeftToRight }

    public enum PlotDockStyleAll { TopLeft }
}

// Named by a screen's using directive only; the waterfall display itself is not used.
namespace Iocomp.Instrumentation.Waterfall
{
}
