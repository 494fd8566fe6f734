/*
 * Stand-in for the outside WPF chart library's 3D view and 3D series (not available here): the
 * members the calibration tool v6 point clouds call. The view keeps its dimensions, lights (two
 * by default), legend box, zoom options, primary axes, camera, series and annotations as set;
 * nothing is drawn and there is no hit testing, so no point is ever hit by the mouse.
 */
using System;
using System.Collections.Generic;
using System.Windows.Media;
using Arction.Wpf.Charting.Annotations;
using Arction.Wpf.Charting.Axes;
using Arction.Wpf.Charting.Series3D;
using Arction.Wpf.Charting.Titles;
using Arction.Wpf.Charting.Views.ViewXY;

namespace Arction.Wpf.Charting.Views.View3D
{
    public enum LegendBoxPosition { TopCenter, TopLeft, TopRight, BottomLeft, BottomRight, Manual }
    public enum MouseButtonAction3D { None, Rotate, Pan, Zoom }
    public enum Axis3DBinding { Primary, Secondary }

    public class PointDouble3D
    {
        public double X { get; set; }
        public double Y { get; set; }
        public double Z { get; set; }

        public void SetValues(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }
    }

    public class Light3D
    {
        public PointDouble3D Location { get; } = new PointDouble3D();
    }

    public class Camera3D
    {
        public double RotationX { get; set; }
        public double RotationY { get; set; }
        public double RotationZ { get; set; }
    }

    public class ZoomPanOptions3D
    {
        public MouseButtonAction3D LeftMouseButtonAction { get; set; } = MouseButtonAction3D.Rotate;
        public MouseButtonAction3D MiddleMouseButtonAction { get; set; } = MouseButtonAction3D.Zoom;
        public MouseButtonAction3D RightMouseButtonAction { get; set; } = MouseButtonAction3D.Pan;
        public bool MouseWheelZoomEnabled { get; set; } = true;
    }

    public class LegendBox3D
    {
        public LegendBoxLayout Layout { get; set; }
        public LegendBoxPosition Position { get; set; }
        public PointIntXY Offset { get; } = new PointIntXY();
        public bool MouseInteraction { get; set; } = true;
        public bool MoveByMouse { get; set; } = true;
        public MouseOverHighlight MouseHighlight { get; set; }
        public bool AllowMouseResize { get; set; } = true;
        public Color SeriesTitleColor { get; set; }
        public Color BorderColor { get; set; }
        public Color CheckBoxColor { get; set; }
        public Color CategoryColor { get; set; }
        public Shadow Shadow { get; } = new Shadow();
        public Fill Fill { get; } = new Fill();
        public float BorderWidth { get; set; }
    }

    public abstract class Axis3DBase
    {
        public AxisTitle Title { get; } = new AxisTitle();
        public bool MouseScaling { get; set; } = true;
        public bool MouseScrolling { get; set; } = true;
        public bool MouseInteraction { get; set; } = true;
        public GridOptions MajorGrid { get; } = new GridOptions();
        public double Minimum { get; set; }
        public double Maximum { get; set; } = 100;
    }

    public class AxisX3D : Axis3DBase
    {
    }

    public class AxisY3D : Axis3DBase
    {
    }

    public class AxisZ3D : Axis3DBase
    {
    }

    public class View3D
    {
        public View3D()
        {
            Lights.Add(new Light3D());
            Lights.Add(new Light3D());
        }

        public PointDouble3D Dimensions { get; } = new PointDouble3D { X = 100, Y = 100, Z = 100 };
        public bool ClipContents { get; set; }
        public List<Light3D> Lights { get; } = new List<Light3D>();
        public LegendBox3D LegendBox { get; } = new LegendBox3D();
        public ZoomPanOptions3D ZoomPanOptions { get; } = new ZoomPanOptions3D();
        public AxisX3D XAxisPrimary3D { get; } = new AxisX3D();
        public AxisY3D YAxisPrimary3D { get; } = new AxisY3D();
        public AxisZ3D ZAxisPrimary3D { get; } = new AxisZ3D();
        public Camera3D Camera { get; } = new Camera3D();
        public List<PointLineSeries3D> PointLineSeries3D { get; } = new List<PointLineSeries3D>();
        public List<Annotation3D> Annotations { get; } = new List<Annotation3D>();
    }
}

namespace Arction.Wpf.Charting.Series3D
{
    using Arction.Wpf.Charting.Views.View3D;

    public enum PointShape3D { Box, Sphere, Ellipsoid, Cylinder, Cone }

    public struct SeriesPoint3D
    {
        public double X;
        public double Y;
        public double Z;
    }

    public class PointStyle3D
    {
        public PointShape3D Shape3D { get; set; }
        public PointDouble3D Size3D { get; } = new PointDouble3D { X = 1, Y = 1, Z = 1 };
    }

    public class Material3D
    {
        public Color DiffuseColor { get; set; }
        public Color SpecularColor { get; set; }
        public double SpecularPower { get; set; }
    }

    public class PointLineSeries3D : IDisposable
    {
        public PointLineSeries3D(View3D owner, Axis3DBinding xBinding, Axis3DBinding yBinding, Axis3DBinding zBinding)
        {
        }

        public bool Visible { get; set; } = true;
        public bool LineVisible { get; set; } = true;
        public bool PointsVisible { get; set; }
        public SeriesTitle Title { get; } = new SeriesTitle();
        public PointStyle3D PointStyle { get; } = new PointStyle3D();
        public Material3D Material { get; } = new Material3D();
        public bool MouseInteraction { get; set; } = true;
        public MouseOverHighlight MouseHighlight { get; set; }
        public SeriesPoint3D[] Points { get; set; }

        public int PointCount
        {
            get { return Points != null ? Points.Length : 0; }
        }

        /// <summary>
        /// Index of the point last hit by the mouse; -1, as the stand-in does no hit testing.
        /// </summary>
        public int LastMouseHitTestIndex
        {
            get { return -1; }
        }

        public void Dispose()
        {
            Points = null;
        }
    }
}
