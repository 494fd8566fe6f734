/*
 * Polyline shape whose outline is rebuilt from the Points property every time WPF reads
 * DefiningGeometry. The vertices are copied into the pathgeo, pathfigLine and polysegLine objects
 * inherited from ArrowLineBase, and the getter then returns the base class's DefiningGeometry.
 */
using System.Windows;
using System.Windows.Media;

namespace Ixmebex.Arrows
{
    public class ArrowPolyline : ArrowLineBase
    {
        #region Points Dependency Property
        static new public readonly DependencyProperty PointsProperty =
            DependencyProperty.Register("Points", typeof(PointCollection),
                typeof(ArrowPolyline), new FrameworkPropertyMetadata(null,
                    FrameworkPropertyMetadataOptions.AffectsMeasure));

        public PointCollection Points
        {
            get { return (PointCollection)GetValue(PointsProperty); }
            set { SetValue(PointsProperty, value); }
        }
        #endregion

        /// <summary>
        /// DefiningGeometry reads Points.Count with no null check, so the collection is created
        /// here and Points must not later be set to null.
        /// </summary>
        public ArrowPolyline()
        {
            // Initialize the Points collection.
            this.Points = new PointCollection();
        }

        // Return a Geometry that defines our Polyline.
        protected override Geometry DefiningGeometry
        {
            get
            {
                // Clearing first means an empty Points leaves no figure at all.
                this.pathgeo.Figures.Clear();
                if (this.Points.Count > 0)
                {
                    // Copy the first point to PathFigure
                    this.pathfigLine.StartPoint = this.Points[0];

                    // Add remaining points to the PolyLineSegment.
                    this.polysegLine.Points.Clear();
                    // Index 0 is already the StartPoint, so the loop starts at 1: for
                    // (0,0),(10,0),(10,10) the segment receives two points.
                    for (int i = 1; i < this.Points.Count; i++)
                    {
                        this.polysegLine.Points.Add(this.Points[i]);
                    }

                    // Add the figure to the path's figure collection
                    this.pathgeo.Figures.Add(this.pathfigLine);
                }
                return base.DefiningGeometry;
            }
        }
    }
}
