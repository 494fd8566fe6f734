/*
 * Hosts the chart as a FrameworkElement that owns a VisualCollection of drawing visuals, the first
 * being the BackgroundVisual with the ring, and a parallel list of MiniChartObject records. Scale,
 * pan and ring radius are stored here, and every change to them calls UpdateVisuals, which makes
 * each IVisual redraw itself from these shared values. Clear must run first to build the
 * collection; AddWaypoint and AddMobileBeacon then append objects and visuals. Left-button drags
 * move moveable visuals, optionally pulled onto the ring, and raise ObjectMovedEvent after each
 * step; the wheel zooms.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using System.Windows.Input;
using WpfShaderEffectLibrary;
using Ixmebex.UIControls;
using Ixmebex.Helpers;

namespace Ixmebex.WpfControls
{
    public class MiniChartElement : FrameworkElement
    {
        /// <summary>
        /// Owning control, set through the write-only WpfMiniChart property. Its ActualWidth and
        /// ActualHeight size Bounds and ZoomToFit; while it is null, Bounds falls back to 50 by 50
        /// pixels.
        /// </summary>
        WpfMiniChart m_WpfMiniChart;

        System.Collections.Generic.List<MiniChartObject> m_MiniChartObjects = new System.Collections.Generic.List<MiniChartObject>();
	    public List<MiniChartObject> MiniChartObjects
	    {
		    get { return m_MiniChartObjects; }
	    }
        /// <summary>
        /// Null until Clear runs. Clear puts the BackgroundVisual at index 0, and later visuals are
        /// appended after it, so they render over it.
        /// </summary>
        VisualCollection m_VisualCollection;
        /// <summary>
        /// Ring radius in metres. The setter redraws every visual because the background and
        /// snapping both read it.
        /// </summary>
        double m_BoresightRadiusMetres = 100;
        public double BoresightRadiusMetres
        {
            get { return m_BoresightRadiusMetres; }
            set { m_BoresightRadiusMetres = value; UpdateVisuals(); }
        }

        bool m_bSnapToBoresightRadius;
        public bool ShowDimensions { get; set; }

        public bool SnapToBoresightRadius
        {
            get { return m_bSnapToBoresightRadius; }
            set { m_bSnapToBoresightRadius = value; }
        }
        /// <summary>
        /// Measured in screen pixels, not metres, so the snap band keeps the same width on screen
        /// at every zoom.
        /// </summary>
        double m_SnapToBoresightRadiusTolerancePixels = 16;
        public double SnapToBoresightRadiusTolerancePixels
        {
            get { return m_SnapToBoresightRadiusTolerancePixels; }
            set { m_SnapToBoresightRadiusTolerancePixels = value; }
        }

	    public WpfMiniChart WpfMiniChart
	    {
		    set { m_WpfMiniChart = value; }
	    }


        /// <summary>
        /// Attaches the shared gamma effect at a neutral 1.0, turns on pixel snapping and
        /// nearest-neighbour bitmap scaling, shows ring dimensions by default and wires the mouse
        /// and unload handlers. A failure is passed to WindowsEvent.Log rather than thrown, which
        /// leaves the element only partly set up.
        /// </summary>
        public MiniChartElement()
        {
            try
            {
                m_GammaFilter.GammaValue = 1.0f;
                this.Effect = m_GammaFilter;
                this.SnapsToDevicePixels = true;
                ShowDimensions = true;
                base.SetValue(RenderOptions.BitmapScalingModeProperty, BitmapScalingMode.NearestNeighbor);
                MouseDown += MiniViewerElement_MouseDown;
                MouseMove += MiniViewerElement_MouseMove;
                MouseUp += MiniViewerElement_MouseUp;
                LostMouseCapture += (sender, e) => m_DraggedVisual = null;
                MouseLeave += MiniViewerElement_MouseLeave;
                MouseWheel += MiniChartElement_MouseWheel;
                Unloaded += MiniChartElement_Unloaded;
                Loaded += MiniChartElement_Loaded;
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        private void MiniChartElement_Unloaded(object sender, RoutedEventArgs e)
        {
            this.Effect = null; // This should detach the shaders - and prevent an error with DLL unloading. We shouldn't have to do this...
        }

        private void MiniChartElement_Loaded(object sender, RoutedEventArgs e)
        {
            this.Effect = m_GammaFilter;
        }

        /// <summary>
        /// Exposes the visual collection to WPF layout and rendering. Before Clear runs, the
        /// element reports no children.
        /// </summary>
        protected override int VisualChildrenCount
        {
            get
            {
                if (m_VisualCollection != null)
                {
                    return m_VisualCollection.Count;
                }
                return 0;
            }
        }

        /// <summary>
        /// Indexes straight into the collection; asking for any child before Clear throws.
        /// </summary>
        protected override Visual GetVisualChild(int index)
        {
            if (m_VisualCollection != null)
            {
                if (index < 0 || index >= m_VisualCollection.Count)
                {
                    throw new ArgumentOutOfRangeException();
                }
                return (Visual)m_VisualCollection[index];
            }
            throw new ArgumentOutOfRangeException();
        }

        /// <summary>
        /// Removes every object and visual, then builds a fresh collection that holds only a new
        /// BackgroundVisual and redraws it. Hosts call this before adding any waypoint or beacon,
        /// because the add methods append to the collection it creates.
        /// </summary>
        public void Clear()
        {
            try
            {
                m_MiniChartObjects.Clear();
                if (m_VisualCollection != null)
                {
                    // Clearing the old collection first detaches its visuals from this element
                    // before the new collection replaces it.
                    m_VisualCollection.Clear();
                }
                m_VisualCollection = new VisualCollection(this);
                BackgroundVisual visualChild = new BackgroundVisual(this);
                m_VisualCollection.Add(visualChild);
                UpdateVisuals();
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Redraws every child that implements IVisual; each one reads scale, offset and radius
        /// from this element. An exception in one visual ends the loop and is logged, so later
        /// visuals are not redrawn on that pass.
        /// </summary>
        public void UpdateVisuals()
        {
            try
            {
                if (m_VisualCollection != null)
                {
                    foreach (Visual currentVisual in m_VisualCollection)
                    {
                        IVisual iVisual = currentVisual as IVisual;
                        if (iVisual != null)
                        {
                            iVisual.Update();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Resets hover on every visual, so that afterwards at most the one chosen by MouseMove is
        /// highlighted.
        /// </summary>
        void ClearHoverState()
        {
            try
            {
                if (m_VisualCollection != null)
                {
                    foreach (Visual currentVisual in m_VisualCollection)
                    {
                        IVisual iVisual = currentVisual as IVisual;
                        if (iVisual != null)
                        {
                            iVisual.Hover = false;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Chooses PixelsPerMetre so that the extent of every visual it considers fits around the
        /// chart centre with a margin. When bTakeIntoAccountBackground is false, the
        /// BackgroundVisual, and with it the ring, is left out.
        /// </summary>
        public void ZoomToFit(bool bTakeIntoAccountBackground)
        {
            try
            {
                if (m_VisualCollection != null)
                {
                    double dMinimumX = double.MaxValue;
                    double dMinimumY = double.MaxValue;
                    double dMaximumX = double.MinValue;
                    double dMaximumY = double.MinValue;
                    foreach (Visual currentVisual in m_VisualCollection)
                    {
                        BackgroundVisual backgroundVisual = currentVisual as BackgroundVisual;
                        if (bTakeIntoAccountBackground || backgroundVisual == null)
                        {
                            IVisual iVisual = currentVisual as IVisual;
                            if (iVisual != null)
                            {
                                // Converts each extent to coordinates relative to
                                // GlobalOffsetMetres, which is drawn at the chart centre. It
                                // computes the centre first, then subtracts or adds the half-size
                                // to get the edges.
                                double dAbsX = iVisual.ExtentMetres.X + (iVisual.ExtentMetres.Width / 2.0) - this.GlobalOffsetMetres.X;
                                double dAbsY = iVisual.ExtentMetres.Y + (iVisual.ExtentMetres.Height / 2.0) - this.GlobalOffsetMetres.Y;
                                if (dAbsX - (iVisual.ExtentMetres.Width / 2.0) < dMinimumX)
                                {
                                    dMinimumX = dAbsX -(iVisual.ExtentMetres.Width / 2.0);
                                }
                                if (dAbsY - (iVisual.ExtentMetres.Height / 2.0) < dMinimumY)
                                {
                                    dMinimumY = dAbsY - (iVisual.ExtentMetres.Height / 2.0);
                                }
                                if (dAbsX + (iVisual.ExtentMetres.Width / 2.0) >= dMaximumX)
                                {
                                    dMaximumX = dAbsX + (iVisual.ExtentMetres.Width / 2.0);
                                }
                                if (dAbsY + iVisual.ExtentMetres.Height / 2.0 >= dMaximumY)
                                {
                                    dMaximumY = dAbsY + (iVisual.ExtentMetres.Height / 2.0);
                                }
                            }
                        }
                    }

                    if (dMaximumX < dMinimumX)
                    {
                        return;
                    }

                    double dXRatio = 0.5;
                    double dYRatio = 0.5;
                    double dRatio = 1.0;

                    // The view is centred, so each axis is fitted on its side farther from the
                    // centre: half the control width divided by the larger of |max| and |min|. An
                    // axis with zero span keeps the default ratio of 0.5.
                    if (Math.Abs(dMaximumX - dMinimumX) > 0)
                    {
                        if (Math.Abs(dMaximumX) > Math.Abs(dMinimumX))
                        {
                            // Reads m_WpfMiniChart directly, so the owning control must be
                            // assigned before zooming.
                            dXRatio = m_WpfMiniChart.ActualWidth / (2 * Math.Abs(dMaximumX));
                        }
                        else
                        {
                            dXRatio = m_WpfMiniChart.ActualWidth / (2 * Math.Abs(dMinimumX));
                        }
                    }
                    if (Math.Abs(dMaximumY - dMinimumY) > 0)
                    {
                        if (Math.Abs(dMaximumY) > Math.Abs(dMinimumY))
                        {
                            dYRatio = m_WpfMiniChart.ActualHeight / (2 * Math.Abs(dMaximumY));
                        }
                        else
                        {
                            dYRatio = m_WpfMiniChart.ActualHeight / (2 * Math.Abs(dMinimumY));
                        }
                    }

                    // The smaller ratio is kept so that both axes fit. Example: width 400, height
                    // 300 and extents reaching 100 m each way give 400/200 = 2 and 300/200 = 1.5.
                    // The 1.5 is kept, and 0.85 of it, 1.275 pixels per metre, is set, which
                    // leaves a 15% margin.
                    if (dYRatio < dXRatio)
                    {
                        dRatio = dYRatio;
                    }
                    else
                    {
                        dRatio = dXRatio;
                    }

                    this.PixelsPerMetre = (dRatio * 0.85);
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

	    double m_PixelsPerMetre = 1.0;
	    public double PixelsPerMetre 
	    {
		    get { return m_PixelsPerMetre;  }
            // Clamps the scale to 0.0002 through 20 pixels per metre before storing it, so wheel
            // zoom and ZoomToFit never reach zero or a negative value. It then redraws every
            // visual.
            set
            {
                double dValue = value;
                if (dValue < 0.0002)
                {
                    dValue = 0.0002;
                }
                else if (dValue > 20.0)
                {
                    dValue = 20.0;
                }
                m_PixelsPerMetre = dValue;
                UpdateVisuals();
            }
	    }

        /// <summary>
        /// Chart point in metres that is shown at the chart centre. Changing it pans the view and
        /// redraws every visual.
        /// </summary>
        Point m_GlobalOffsetMetres = new Point(0,0);
        /// <summary>
        /// Pixel offset from the dragged visual's centre to the point where it was grabbed, taken
        /// from ChartHitTestResult.HitOffset. MouseMove subtracts it so the object does not jump
        /// under the cursor.
        /// </summary>
        Point m_HitOffsetPixels = new Point(0, 0);
        public Point GlobalOffsetMetres 
	    {
		    get { return m_GlobalOffsetMetres;  }
            set
            {
                m_GlobalOffsetMetres = value;
                UpdateVisuals();
            }
	    }
        public Point ChartCentrePixels
        {
           // Centre of Bounds, for example (200, 150) for a 400 by 300 control. The background
           // ring and snapping measure from here.
           get { return new Point(this.Bounds.Width / 2.0, this.Bounds.Height / 2.0); }
        }
        public Rect Bounds
        {
            get
            {
                if(m_WpfMiniChart !=null)
                {
                    return new Rect(new Size(m_WpfMiniChart.ActualWidth, m_WpfMiniChart.ActualHeight));
                }
                else
                {
                    return new Rect(0, 0, 50, 50);
                }
            }
        }

        public float GammaValue
        {
            get { return m_GammaFilter.GammaValue; }
            set { m_GammaFilter.GammaValue = value; }
        }

	    /// <summary>
	    /// Static, so every MiniChartElement shares one Gamma effect object, and a GammaValue set
	    /// on one chart applies to all of them.
	    /// </summary>
	    static Gamma m_GammaFilter = new Gamma();

        /// <summary>
        /// Wraps the data in a MiniChartObject, records it in the object list, appends a
        /// WaypointVisual for it and redraws all visuals. Clear must already have created the
        /// visual collection. No check is made for an existing UID.
        /// </summary>
        public void AddWaypoint(long uid, string name, Point locationRelToGlobalOffsetMetres)
        {
            try
            {
                MiniChartObject chartObj = new MiniChartObject(this, uid, name, locationRelToGlobalOffsetMetres);
                MiniChartObjects.Add(chartObj);
                WaypointVisual wpVisual = new WaypointVisual(chartObj, this);
                m_VisualCollection.Add(wpVisual);
                UpdateVisuals();
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Same steps as AddWaypoint, but with a MobileBeaconVisual.
        /// </summary>
        public void AddMobileBeacon(long uid, string name, Point locationRelToGlobalOffsetMetres)
        {
            try
            {
                MiniChartObject chartObj = new MiniChartObject(this, uid, name, locationRelToGlobalOffsetMetres);
                MiniChartObjects.Add(chartObj);
                MobileBeaconVisual visV = new MobileBeaconVisual(chartObj, this);
                m_VisualCollection.Add(visV);
                UpdateVisuals();
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }


        /// <summary>
        /// Sets the location for a particular object based on it's uid. The location should be set relative to zero - not the global offset
        /// of the mini chart, which is applied at render time.
        /// </summary>
        /// <param name="uid"></param>
        /// <param name="locationRelToGlobalOffset"></param>
        public void SetObjectLocationRelToGlobalOffset(long uid, Point locationRelToGlobalOffset)
        {
            try
            {
                // Linear search: only the first object with a matching UID is changed. An unknown
                // UID changes nothing, but the visuals are still redrawn.
                foreach (MiniChartObject currentChartObject in MiniChartObjects)
                {
                    if (currentChartObject.UID == uid)
                    {
                        currentChartObject.LocationRelToGlobalOffsetMetres = locationRelToGlobalOffset;
                        break;
                    }
                }
                UpdateVisuals();
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        public Point GetObjectLocationRelToGlobalOffset(long uid)
        {
            // Returned as (0, 0) when no object has the UID, which looks the same as an object
            // sitting at the offset itself.
            Point rvPoint = new Point(0.0, 0.0);
            try
            {
                foreach (MiniChartObject currentChartObject in MiniChartObjects)
                {
                    if (currentChartObject.UID == uid)
                    {
                        rvPoint = currentChartObject.LocationRelToGlobalOffsetMetres;
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
            return rvPoint;
        }

        public void SetObjectName(long uid, string name)
        {
            try
            {
                foreach (MiniChartObject currentChartObject in MiniChartObjects)
                {
                    if (currentChartObject.UID == uid)
                    {
                        // The Name setter redraws this object's visual when the name changes;
                        // UpdateVisuals then redraws every visual anyway.
                        currentChartObject.Name = name;
                        break;
                    }
                }
                UpdateVisuals();
            }
            catch(Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        public string GetObjectName(long uid)
        {
            // Stays empty when no object has the UID.
            string sRv = string.Empty;

            try
            {
                foreach (MiniChartObject currentChartObject in MiniChartObjects)
                {
                    if (currentChartObject.UID == uid)
                    {
                        sRv = currentChartObject.Name;
                        break;
                    }
                }
            }
            catch(Exception ex)
            {
                WindowsEvent.Log(ex);
            }

            return sRv;
        }

        /// <summary>
        /// An event that's fired when an object is moved. The inventor can utilise this event to 
        /// update the MiniChartObject's internal representation of an object's position (I think that's a better design choice, than
        /// having the MiniChartObject know intimate details about the object within it's domain).
        /// </summary>
        /// <param name="uid"></param>
        /// <param name="locationRelToGlobalOffsetMetres"></param>
        public delegate void ObjectMovedDelegate(long uid, Point locationRelToGlobalOffsetMetres);
        /// <summary>
        /// Raised after every drag step that lands inside Bounds, with the visual's location read
        /// back in metres. Setting a location from code through SetObjectLocationRelToGlobalOffset
        /// does not raise it.
        /// </summary>
        public event ObjectMovedDelegate ObjectMovedEvent;

        /// <summary>
        /// Hit tests the visual tree at the given pixel. It returns the hit visual only when that
        /// visual produced a ChartHitTestResult and reports IsMoveable. The BackgroundVisual
        /// answers hits across the whole control but is not moveable, so a click on empty chart
        /// returns null. hitOffset stays (0, 0) unless a moveable visual is found.
        /// </summary>
        IVisual HitTestForMoveableVisual(Point hitPointPixels, out Point hitOffset)
        {
            IVisual rVisual = null;
            hitOffset = new Point(0.0, 0.0);
            try
            {
                HitTestResult hitTestResult = VisualTreeHelper.HitTest(this, hitPointPixels);
                if (hitTestResult != null)
                {
                    ChartHitTestResult chartTestResult = hitTestResult as ChartHitTestResult;
                    if (chartTestResult != null)
                    {
                        IVisual visual = chartTestResult.VisualHit as IVisual;
                        if (visual != null && visual.IsMoveable == true)
                        {
                            hitOffset = chartTestResult.HitOffset;
                            rVisual = visual;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
            return rVisual;
        }

        /// <summary>
        /// Non-null only between a left press on a moveable visual and the next left release or
        /// loss of mouse capture.
        /// MouseMove uses it to choose between dragging and hover tracking.
        /// </summary>
        IVisual m_DraggedVisual;
        void MiniViewerElement_MouseDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (e.ChangedButton == MouseButton.Left)
                {
                    Point hitPoint = e.GetPosition(this);
                    m_DraggedVisual = HitTestForMoveableVisual(hitPoint, out m_HitOffsetPixels);
                    if (m_DraggedVisual != null)
                    {
                        // Capturing the mouse keeps MouseMove and MouseUp coming to this element
                        // even when the pointer leaves it during the drag.
                        this.CaptureMouse();
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        void MiniViewerElement_MouseMove(object sender, MouseEventArgs e)
        {
            try
            {
                if (m_DraggedVisual != null)
                {
                    Point mousePositionPixels = e.GetPosition(this);
                    // Where the visual's centre should go. Example: a grab 5 px right of centre
                    // with the mouse now at (120, 80) puts the centre at (115, 80).
                    Point locationCorrectedForHitOffset = new Point(mousePositionPixels.X - m_HitOffsetPixels.X, mousePositionPixels.Y - m_HitOffsetPixels.Y);

                    // A move that would put the centre outside the control is ignored. The object
                    // stays at its last in-bounds position and no event fires.
                    if (Bounds.Contains(locationCorrectedForHitOffset) == true)
                    {
                        if (SnapToBoresightRadius == true)
                        {
                            Point mousePosFromChartCenter = new Point(locationCorrectedForHitOffset.X - ChartCentrePixels.X, locationCorrectedForHitOffset.Y - ChartCentrePixels.Y);
                            double mousePosDistance = Math.Sqrt(mousePosFromChartCenter.X * mousePosFromChartCenter.X + mousePosFromChartCenter.Y * mousePosFromChartCenter.Y);
                            double boresightRadiusPixels = BoresightRadiusMetres * PixelsPerMetre;
                            // Snapping applies only inside the tolerance band around the ring;
                            // elsewhere the object moves freely. The distance > 1 check prevents a
                            // division by zero for a point at the very centre.
                            if ((mousePosDistance > 1) && (Math.Abs(mousePosDistance - boresightRadiusPixels) <= SnapToBoresightRadiusTolerancePixels))
                            {
                                // Stay on the boresight radius (constrain to this if necessary only).
                                double factorToSetToBoresightRadius = boresightRadiusPixels / mousePosDistance;
                                // Scales the offset from the centre to the ring's length along the
                                // same direction. Example: a 100 m ring at 1 px/m is 100 px; a
                                // point 110 px out is within 16 px, so its offset is multiplied by
                                // 100/110 and lands on the ring.
                                Point constrainedPosFromChartCentrePixels = new Point(mousePosFromChartCenter.X * factorToSetToBoresightRadius + ChartCentrePixels.X, mousePosFromChartCenter.Y * factorToSetToBoresightRadius + ChartCentrePixels.Y);
                                m_DraggedVisual.LocationPixels = constrainedPosFromChartCentrePixels;
                            }
                            else
                            {
                                m_DraggedVisual.LocationPixels = locationCorrectedForHitOffset;
                            }
                        }
                        else
                        {
                            m_DraggedVisual.LocationPixels = locationCorrectedForHitOffset;
                        }
                        // Fire an event with the new position
                        FireObjectMovedEvent(m_DraggedVisual.UID, m_DraggedVisual.LocationRelToGlobalOffsetMetres);
                    }
                }
                else
                {
                    // With no drag in progress, only hover is tracked: all hover flags are
                    // cleared, then the moveable visual under the pointer, if there is one, is
                    // highlighted.
                    ClearHoverState();
                    Point hitPoint = new Point(0, 0);
                    IVisual hitVisual = HitTestForMoveableVisual(e.GetPosition(this), out hitPoint);
                    if (hitVisual != null)
                    {
                        hitVisual.Hover = true;
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        void MiniViewerElement_MouseUp(object sender, MouseButtonEventArgs ea)
        {
            try
            {
                if (ea.ChangedButton == MouseButton.Left)
                {
                    // Releasing capture and resetting the drag state ends any drag. This runs on
                    // every left release, even when the press did not start a drag.
                    this.ReleaseMouseCapture();
                    m_DraggedVisual = null;
                    m_HitOffsetPixels = new Point(0.0, 0.0);
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        void MiniViewerElement_MouseLeave(object sender, MouseEventArgs ea)
        {
            try
            {
                // During a drag the captured mouse may leave the element; hover flags are then
                // left as they are.
                if (m_DraggedVisual == null)
                {
                    ClearHoverState();
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        void MiniChartElement_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            double dCurrentPixelRatio = this.PixelsPerMetre;
            // Each wheel step scales by 1 + Delta/1000. A Delta of 120 multiplies by 1.12 and -120
            // by 0.88, so 1.0 px/m becomes 1.12 or 0.88; the setter then clamps and redraws.
            dCurrentPixelRatio *= (1.0 + (e.Delta / 1000.0));
            PixelsPerMetre = dCurrentPixelRatio;
        }

        void FireObjectMovedEvent(long uid, Point locationRelToGlobalOffsetMetres)
        {
            try
            {
                // Exceptions thrown by subscribers are logged here, so a failing handler does not
                // break the mouse handler that raised the event.
                if (ObjectMovedEvent != null)
                {
                    ObjectMovedEvent(uid, locationRelToGlobalOffsetMetres);
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Returns the first BackgroundVisual in the collection, or null before Clear runs.
        /// </summary>
        BackgroundVisual GetBackgroundVisual()
        {
            BackgroundVisual visual = null;
            if (m_VisualCollection != null)
            {
                foreach (Visual currentVisual in m_VisualCollection)
                {
                    visual = currentVisual as BackgroundVisual;
                    if (visual != null)
                    {
                        break;
                    }
                }
            }
            return visual;
        }


    }
}
