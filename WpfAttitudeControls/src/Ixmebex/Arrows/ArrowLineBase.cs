/*
 * Base shape for lines with arrowheads. A derived class fills pathfigLine (start point) and
 * polysegLine (the remaining vertices) and adds the figure to pathgeo; DefiningGeometry then adds
 * a head of ArrowLength at ArrowAngle (degrees, full opening) at the start and/or end as ArrowEnds
 * asks, closed and filled with the stroke when IsArrowClosed.
 */
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;

namespace Ixmebex.Arrows
{
    public abstract class ArrowLineBase : Shape
    {
        protected PathGeometry pathgeo;
        protected PathFigure pathfigLine;
        protected PolyLineSegment polysegLine;

        private readonly PathFigure m_PathfigHead1;
        private readonly PolyLineSegment m_PolysegHead1;
        private readonly PathFigure m_PathfigHead2;
        private readonly PolyLineSegment m_PolysegHead2;

        public static readonly DependencyProperty ArrowAngleProperty =
            DependencyProperty.Register("ArrowAngle", typeof(double), typeof(ArrowLineBase),
                new FrameworkPropertyMetadata(45.0, FrameworkPropertyMetadataOptions.AffectsMeasure));

        public static readonly DependencyProperty ArrowLengthProperty =
            DependencyProperty.Register("ArrowLength", typeof(double), typeof(ArrowLineBase),
                new FrameworkPropertyMetadata(12.0, FrameworkPropertyMetadataOptions.AffectsMeasure));

        public static readonly DependencyProperty ArrowEndsProperty =
            DependencyProperty.Register("ArrowEnds", typeof(ArrowEnds), typeof(ArrowLineBase),
                new FrameworkPropertyMetadata(ArrowEnds.End, FrameworkPropertyMetadataOptions.AffectsMeasure));

        public static readonly DependencyProperty IsArrowClosedProperty =
            DependencyProperty.Register("IsArrowClosed", typeof(bool), typeof(ArrowLineBase),
                new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsMeasure));

        public double ArrowAngle
        {
            get { return (double)GetValue(ArrowAngleProperty); }
            set { SetValue(ArrowAngleProperty, value); }
        }

        public double ArrowLength
        {
            get { return (double)GetValue(ArrowLengthProperty); }
            set { SetValue(ArrowLengthProperty, value); }
        }

        public ArrowEnds ArrowEnds
        {
            get { return (ArrowEnds)GetValue(ArrowEndsProperty); }
            set { SetValue(ArrowEndsProperty, value); }
        }

        public bool IsArrowClosed
        {
            get { return (bool)GetValue(IsArrowClosedProperty); }
            set { SetValue(IsArrowClosedProperty, value); }
        }

        protected ArrowLineBase()
        {
            pathgeo = new PathGeometry();

            pathfigLine = new PathFigure();
            polysegLine = new PolyLineSegment();
            pathfigLine.Segments.Add(polysegLine);

            m_PathfigHead1 = new PathFigure();
            m_PolysegHead1 = new PolyLineSegment();
            m_PathfigHead1.Segments.Add(m_PolysegHead1);

            m_PathfigHead2 = new PathFigure();
            m_PolysegHead2 = new PolyLineSegment();
            m_PathfigHead2.Segments.Add(m_PolysegHead2);
        }

        protected override Geometry DefiningGeometry
        {
            get
            {
                int count = polysegLine.Points.Count;
                if (count > 0)
                {
                    if ((ArrowEnds & ArrowEnds.Start) == ArrowEnds.Start)
                    {
                        Point pt1 = pathfigLine.StartPoint;
                        Point pt2 = polysegLine.Points[0];
                        pathgeo.Figures.Add(CalculateArrow(m_PathfigHead1, pt2, pt1));
                    }

                    if ((ArrowEnds & ArrowEnds.End) == ArrowEnds.End)
                    {
                        Point pt1 = count == 1 ? pathfigLine.StartPoint : polysegLine.Points[count - 2];
                        Point pt2 = polysegLine.Points[count - 1];
                        pathgeo.Figures.Add(CalculateArrow(m_PathfigHead2, pt1, pt2));
                    }
                }
                return pathgeo;
            }
        }

        /// <summary>
        /// Builds a head at pt2 for the segment pt1 to pt2: two barbs of ArrowLength, each turned
        /// half of ArrowAngle off the reversed segment direction.
        /// </summary>
        private PathFigure CalculateArrow(PathFigure pathfig, Point pt1, Point pt2)
        {
            Matrix matx = new Matrix();
            Vector vect = pt1 - pt2;
            vect.Normalize();
            vect *= ArrowLength;

            PolyLineSegment polyseg = pathfig.Segments[0] as PolyLineSegment;
            polyseg.Points.Clear();

            matx.Rotate(ArrowAngle / 2);
            pathfig.StartPoint = pt2 + vect * matx;
            polyseg.Points.Add(pt2);

            matx.Rotate(-ArrowAngle);
            polyseg.Points.Add(pt2 + vect * matx);

            pathfig.IsClosed = IsArrowClosed;
            pathfig.IsFilled = IsArrowClosed;
            return pathfig;
        }
    }
}
