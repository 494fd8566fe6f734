/*
 * Plots lists of points as polylines inside a plot rectangle inset from the client area. Data
 * values map to pixels through the visible data window in m_ZoomRect. XMin, XSpan, YMin and YSpan
 * hold a home window that ZoomToFit and the Zoom to Fit menu item copy into m_ZoomRect, while
 * mouse gestures change m_ZoomRect directly. MouseDown picks one gesture mode from the button and
 * the region hit, MouseMove updates the window or the drag rectangle and repaints, and MouseUp
 * applies a rectangle zoom and clears the mode. Paint fills the background, draws each axis's
 * scale and grid, then the clipped channels, then any drag rectangle.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Ixmebex.UIControls
{
    /// <summary>
    /// Works in two coordinate spaces: client pixels for mouse positions and drawing, and data
    /// units for channel points and m_ZoomRect; every conversion between them scales by the plot
    /// rectangle's size against the zoom window's size.
    /// </summary>
    public class XYView : UserControl
    {
        #region constructor

        /// <summary>
        /// The Show setters run before InitializeComponent and only store a flag and request a
        /// repaint. The zoom window starts as a copy of the field defaults, giving data 0..100 on
        /// both axes.
        /// </summary>
        public XYView()
        {
            ShowGrid = true;
            ShowAxes = true;
            ShowScale = true;
            ShowLabels = true;

            // Initialise zoom rectangle
            m_ZoomRect.X = m_dfXMin;
            m_ZoomRect.Y = m_dfYMin;
            m_ZoomRect.Width = m_dfXSpan;
            m_ZoomRect.Height = m_dfYSpan;

            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();

            // Double buffering lets the frequent Invalidate calls made during mouse drags repaint
            // without flicker.
            DoubleBuffered = true;
            BackColor = Color.Black;
            Font = new Font("Arial", 8, FontStyle.Regular);
        }

        #endregion

        #region public members

        /// <summary>
        /// Channels are drawn in list order, so later channels paint over earlier ones; the same
        /// channel or name may be added twice, since nothing checks for duplicates.
        /// </summary>
        public void AddChannel(GraphingChannel ch)
        {
            m_Channels.Add(ch);
            Invalidate();
        }

        /// <summary>
        /// Removes only the first channel with this name. For an unknown name GetChannel returns
        /// null, List.Remove finds nothing and returns false, and the control still repaints.
        /// </summary>
        public void RemoveChannel(string name)
        {
            GraphingChannel ch = GetChannel(name);
            m_Channels.Remove(ch);
            Invalidate();
        }

        public void RemoveAllChannels()
        {
            m_Channels.Clear();
            Invalidate();
        }

        /// <summary>
        /// string.Equals compares ordinally and case-sensitively; with duplicate names the earliest
        /// added channel wins.
        /// </summary>
        public GraphingChannel GetChannel(string name)
        {
            foreach (GraphingChannel ch in m_Channels)
            {
                if (ch.Name.Equals(name))
                    return ch;
            }
            return null;
        }

        /// <summary>
        /// Returns the first channel whose UID matches, or null when none does.
        /// </summary>
        public GraphingChannel GetChannel(int uid)
        {
            foreach (GraphingChannel ch in m_Channels)
            {
                if (ch.UID == uid)
                    return ch;
            }
            return null;
        }

        /// <summary>
        /// Scans every point of every channel, hidden ones included because ChannelVisible is not
        /// checked, to find the data's bounding box, pads it, and makes that box both the home
        /// window and the visible window.
        /// </summary>
        public void ZoomToFit()
        {
            float minX = float.MaxValue;
            float maxX = float.MinValue;
            float minY = float.MaxValue;
            float maxY = float.MinValue;
            foreach (GraphingChannel ch in m_Channels)
            {
                for (int i = 0; i < ch.Count; i++)
                {
                    PointF pt = ch[i];
                    if (pt.X < minX)
                    {
                        minX = pt.X;
                    }
                    if (pt.X > maxX)
                    {
                        maxX = pt.X;
                    }
                    if (pt.Y < minY)
                    {
                        minY = pt.Y;
                    }
                    if (pt.Y > maxY)
                    {
                        maxY = pt.Y;
                    }
                }
            }

            if (minX > maxX)
                return;

            // Pads each side by 1/50 of the range: X data from 0 to 100 gives padX = 2, so XMin
            // becomes -2 and XSpan 104. A range of zero, where every point shares one X or one Y
            // value, is taken as 1, so a single value 5 gives 4.98 to 5.02.
            float padX = Math.Abs((maxX > minX ? maxX - minX : 1) / 50);
            float padY = Math.Abs((maxY > minY ? maxY - minY : 1) / 50);
            minX -= padX;
            maxX += padX;
            minY -= padY;
            maxY += padY;

            // Each of these setters also writes its value into m_ZoomRect. XSpan and YSpan throw
            // for a span that is not positive.
            XMin = minX;
            XSpan = maxX - minX;
            YMin = minY;
            YSpan = maxY - minY;

            // Copies the four stored limits into the zoom window as one step and repaints, the
            // same path the context menu item takes.
            zoomToFitToolStripMenuItem_Click(null, null);
        }

        /// <summary>
        /// When true, the three mouse handlers return at once, so no pan, zoom or context menu
        /// happens; drawing is unaffected.
        /// </summary>
        public bool DisableUserInteraction
        {
            get
            {
                return m_bDisableUserInteraction;
            }

            set
            {
                m_bDisableUserInteraction = value;

                Invalidate();
            }
        }

        #endregion

        #region public class properties

        // Convenience properties
        public bool ShowGrid
        {
            get
            {
                return m_bShowGrid;
            }
            set
            {
                m_bShowGrid = value;
                Invalidate();
            }
        }

        public bool ShowAxes
        {
            get
            {
                return m_bShowAxes;
            }
            set
            {
                m_bShowAxes = value;
                Invalidate();
            }
        }

        public bool ShowScale
        {
            get
            {
                return m_bShowScale;
            }
            set
            {
                m_bShowScale = value;
                Invalidate();
            }
        }

        public bool ShowLabels
        {
            get
            {
                return m_bShowLabels;
            }
            set
            {
                m_bShowLabels = value;
                Invalidate();
            }
        }

        /// <summary>
        /// A target only: CalculateGridMarks rounds the resulting unit spacing to a whole number
        /// times a power of ten, so actual mark spacing in pixels differs from this value.
        /// </summary>
        public int PixelsBetweenMarkers
        {
            get
            {
                return m_PixelsBetweenMarkers;
            }
            set
            {
                m_PixelsBetweenMarkers = value;
                Invalidate();
            }
        }

        /// <summary>
        /// The four clearances set the margins between the client area and the plot. The left and
        /// bottom margins also serve as the mouse areas for the Y and X axes and hold their scale
        /// text.
        /// </summary>
        public int PixelClearanceTop
        {
            get
            {
                return m_PixelClearanceTop;
            }
            set
            {
                m_PixelClearanceTop = value;
                Invalidate();
            }
        }

        public int PixelClearanceBottom
        {
            get
            {
                return m_PixelClearanceBottom;
            }
            set
            {
                m_PixelClearanceBottom = value;
                Invalidate();
            }
        }

        public int PixelClearanceLeft
        {
            get
            {
                return m_PixelClearanceLeft;
            }
            set
            {
                m_PixelClearanceLeft = value;
                Invalidate();
            }
        }

        public int PixelClearanceRight
        {
            get
            {
                return m_PixelClearanceRight;
            }
            set
            {
                m_PixelClearanceRight = value;
                Invalidate();
            }
        }

        public SmoothingMode SmoothingMode
        {
            get
            {
                return m_SmoothingMode;
            }
            set
            {
                m_SmoothingMode = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Recomputed from the current client size on every call. With a 500 by 500 client and
        /// default clearances (left 45, right 10, top 25, bottom 40) it is X 45, Y 25, width 445,
        /// height 435.
        /// </summary>
        public Rectangle PlotRectangle
        {
            get
            {
                Rectangle rcClient = ClientRectangle;
                rcClient.X += m_PixelClearanceLeft;
                rcClient.Y += m_PixelClearanceTop;
                rcClient.Width -= (m_PixelClearanceLeft + m_PixelClearanceRight);
                rcClient.Height -= (m_PixelClearanceTop + m_PixelClearanceBottom);

                return rcClient;
            }
        }

        /// <summary>
        /// When true, the default, pixel Y coordinates are mirrored within the plot so larger data
        /// Y values are drawn higher; it also flips the direction of vertical mouse pan and zoom.
        /// </summary>
        public bool InvertYAxis
        {
            get
            {
                return m_bInvertYAxis;
            }
            set
            {
                m_bInvertYAxis = value;
                Invalidate();
            }
        }

        // X properties
        public float XMin
        {
            get
            {
                return m_dfXMin;
            }
            // Also moves the visible window's left edge to this value, dropping any horizontal pan
            // but keeping the current visible width.
            set
            {
                m_dfXMin = value;

                m_ZoomRect.X = value;

                Invalidate();
            }
        }

        public float XSpan
        {
            get
            {
                return m_dfXSpan;
            }
            set
            {
                // A non-positive value throws and leaves both the stored span and the visible
                // width unchanged.
                if (value > 0)
                {
                    m_dfXSpan = value;

                    m_ZoomRect.Width = value;

                    Invalidate();
                }
                else
                {
                    throw new Exception("XSpan <=0");
                }
            }
        }

        public string XAxisLabel
        {
            get
            {
                return m_XAxisLabel;
            }

            set
            {
                m_XAxisLabel = value;
                Invalidate();
            }
        }

        // Y Properties
        public float YMin
        {
            get
            {
                return m_dfYMin;
            }
            // Also moves the visible window's Y origin, the lowest visible Y value, dropping any
            // vertical pan but keeping the current visible height.
            set
            {
                m_dfYMin = value;

                m_ZoomRect.Y = value;

                Invalidate();
            }
        }

        public float YSpan
        {
            get
            {
                return m_dfYSpan;
            }
            set
            {
                // A non-positive value throws and leaves both the stored span and the visible
                // height unchanged.
                if (value > 0)
                {
                    m_dfYSpan = value;

                    m_ZoomRect.Height = value;

                    Invalidate();
                }
                else
                {
                    throw new Exception("YSpan <=0");
                }
            }
        }

        public string YAxisLabel
        {
            get
            {
                return m_YAxisLabel;
            }

            set
            {
                m_YAxisLabel = value;
                Invalidate();
            }
        }

        // Water properties
        public Color TopColor
        {
            get
            {
                return m_WaterTopColor;
            }
            // TopColor and BottomColor are the two ends of the vertical background gradient drawn
            // by DrawWaterColumn; equal colours give a solid fill.
            set
            {
                m_WaterTopColor = value;
                Invalidate();
            }
        }

        public Color BottomColor
        {
            get
            {
                return m_WaterBottomColor;
            }
            set
            {
                m_WaterBottomColor = value;
                Invalidate();
            }
        }

        // Color properties
        public Color GridColor
        {
            get
            {
                return m_GridColor;
            }
            set
            {
                m_GridColor = value;
                Invalidate();
            }
        }

        public Color AxesColor
        {
            get
            {
                return m_AxesColor;
            }
            set
            {
                m_AxesColor = value;
                Invalidate();
            }
        }

        public Color TextColor
        {
            get
            {
                return m_TextColor;
            }
            set
            {
                m_TextColor = value;
                Invalidate();
            }
        }

        #endregion

        #region private members 

        /// <summary>
        /// Every layout value derives from ClientRectangle at paint time, so a repaint is all a
        /// resize needs.
        /// </summary>
        private void XYView_Resize(object sender, EventArgs e)
        {
            Invalidate();
        }

        /// <summary>
        /// Draws in a fixed order so each layer covers the one before: background, X and Y scale
        /// and grid, channels, then the drag rectangle on top.
        /// </summary>
        private void XYView_Paint(object sender, PaintEventArgs e)
        {
            Graphics graphics = e.Graphics;

            // Applies to background, grid and text only; DrawChannels sets the user's
            // SmoothingMode inside its own container.
            graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighSpeed;

            // Draw water column
            DrawWaterColumn(graphics, m_WaterTopColor, m_WaterBottomColor);

            // Pens and brush are created per paint and shared by both axis passes, and the using
            // blocks dispose them before channels are drawn.
            using (Pen gridPen = new Pen(m_GridColor, 1))
            {
                gridPen.DashStyle = DashStyle.Dash;

                using (Pen scalePen = new Pen(m_AxesColor, 1))
                {
                    using (SolidBrush textBrush = new SolidBrush(m_TextColor))
                    {
                        DrawXAxisAndGrid(graphics, scalePen, gridPen, textBrush);
                        DrawYAxisAndGrid(graphics, scalePen, gridPen, textBrush);
                    }
                }
            }

            // Draw channels

            DrawChannels(graphics);

            // m_DragRect can have negative width or height when dragged up or left, so it is
            // normalized before drawing.
            if (!m_DragRect.IsEmpty)
            {
                Rectangle rc = Normalize(m_DragRect);
                ControlPaint.DrawFocusRectangle(graphics, rc, Color.Gray, Color.Black);
            }
        }

        /// <summary>
        /// Chooses at most one gesture mode from the button and where the press lands: left in the
        /// plot starts a rectangle zoom, left on an axis margin pans that axis, right on an axis
        /// margin zooms that axis, and right anywhere else opens the context menu.
        /// </summary>
        private void XYView_MouseDown(object sender, MouseEventArgs e)
        {
            if (DisableUserInteraction)
                return;

            // Refreshes the cursor for the press location without waiting for a mouse move.
            SetCursor(e.Location);

            Point pt = e.Location;

            Rectangle rcClient = ClientRectangle;

            Rectangle rcPlot = PlotRectangle;
            Rectangle rcXaxis = GetXAxisBounds();
            Rectangle rcYaxis = GetYAxisBounds();

            if (e.Button == MouseButtons.Left)
            {
                // Zoom rectangle drag
                if (rcPlot.Contains(pt))
                {
                    // Capturing the mouse keeps MouseMove and MouseUp arriving when the pointer
                    // leaves the control during the drag.
                    Capture = true;

                    m_bZoomRectDrag = true;

                    // The press point becomes the rectangle's fixed corner; MouseMove then sets
                    // width and height relative to it.
                    m_DragRect.X = pt.X;
                    m_DragRect.Y = pt.Y;

                    return;
                }

                // The Y margin is tested before the X margin, so the bottom-left area where their
                // bounds overlap pans Y.
                if (rcYaxis.Contains(pt))
                {
                    Capture = true;

                    m_bYPan = true;

                    // Pan

                    m_DragRect = Rectangle.FromLTRB(0, 0, 0, 0);
                    // For axis gestures m_DragRect.Y, or X below, holds the last mouse position;
                    // MouseMove measures each movement from it.
                    m_DragRect.Y = pt.Y;
                    m_DragRect.Height = pt.Y;

                    return;
                }
                else if (rcXaxis.Contains(pt))
                {
                    Capture = true;

                    m_bXPan = true;

                    // Pan
                    m_DragRect = Rectangle.FromLTRB(0, 0, 0, 0);
                    m_DragRect.X = pt.X;
                    m_DragRect.Width = pt.X;
                    return;
                }
            }

            else if (e.Button == MouseButtons.Right)
            {
                // Right-button zooms use the same anchor scheme as the pans, but change the
                // window's size instead of its origin.
                if (rcYaxis.Contains(pt))
                {
                    Capture = true;

                    m_bYZoom = true;

                    m_DragRect = Rectangle.FromLTRB(0, 0, 0, 0);
                    m_DragRect.Y = pt.Y;
                    m_DragRect.Height = 0;

                    return;
                }
                else if (rcXaxis.Contains(pt))
                {
                    Capture = true;

                    m_bXZoom = true;

                    m_DragRect = Rectangle.FromLTRB(0, 0, 0, 0);
                    m_DragRect.X = pt.X;
                    m_DragRect.Width = 0;

                    return;
                }
                // Reached for a right press inside the plot or outside all three regions.
                contextMenuStrip1.Show(this, new Point(e.X, e.Y));
            }
        }

        /// <summary>
        /// Applies the active gesture. Axis gestures work incrementally: each event converts the
        /// pixel movement since the last event into data units, changes m_ZoomRect, then moves the
        /// anchor to the current point so the next event sees only new movement.
        /// </summary>
        private void XYView_MouseMove(object sender, MouseEventArgs e)
        {
            if (DisableUserInteraction)
                return;

            SetCursor(e.Location);

            Point pt = e.Location;

            Rectangle rcClient = ClientRectangle;
            Rectangle rcPlot = PlotRectangle;

            // Width and height turn negative when the pointer moves up or left of the anchor;
            // Paint and MouseUp normalize them.
            if (m_bZoomRectDrag)
            {
                m_DragRect.Width = pt.X - m_DragRect.X;
                m_DragRect.Height = pt.Y - m_DragRect.Y;

                Invalidate();
            }
            else if (m_bYZoom)
            {
                // Example with inverted Y, a 100-unit window and a 435-pixel plot: moving up 10
                // pixels gives Height -10, drag span 10, flipped to -10, times 100/435 ≈ -2.3, so
                // the visible height shrinks to about 97.7 (zoom in).
                m_DragRect.Height = pt.Y - m_DragRect.Y;

                float dfDragSpan = -m_DragRect.Height;

                if (InvertYAxis)
                    dfDragSpan = -dfDragSpan;

                float dfZoomRectScale = m_ZoomRect.Height / rcPlot.Height;

                float dfNewZoomRectSpan = dfDragSpan * dfZoomRectScale;

                // Only the height changes and the origin stays, so the lowest visible Y value
                // stays fixed while the rest stretches or shrinks.
                m_ZoomRect.Height += dfNewZoomRectSpan;

                // Moves the anchor to the current pointer position and zeroes the delta so the
                // same movement is not applied twice.
                m_DragRect.Y = m_DragRect.Y + m_DragRect.Height;
                m_DragRect.Height = 0;

                Invalidate();
            }
            else if (m_bXZoom)
            {
                // Example with a 100-unit window and a 445-pixel plot: moving right 10 pixels
                // gives drag span -10, times 100/445 ≈ -2.25, so the width shrinks to about 97.75
                // (zoom in) with the left edge fixed.
                m_DragRect.Width = pt.X - m_DragRect.X;

                float dfDragSpan = -m_DragRect.Width;

                float dfZoomRectScale = m_ZoomRect.Width / rcPlot.Width;

                float dfNewZoomRectSpan = dfDragSpan * dfZoomRectScale;

                m_ZoomRect.Width += dfNewZoomRectSpan;

                m_DragRect.X = m_DragRect.X + m_DragRect.Width;
                m_DragRect.Width = 0;

                Invalidate();
            }
            else if (m_bYPan)
            {
                // Example with inverted Y, a 100-unit window and a 435-pixel plot: moving up 10
                // pixels gives drag span 10, flipped to -10, so the origin drops by about 2.3
                // units and the drawn data moves up with the pointer.
                m_DragRect.Height = pt.Y - m_DragRect.Y;

                float dfDragSpan = -m_DragRect.Height;

                if (InvertYAxis)
                    dfDragSpan = -dfDragSpan;

                float dfZoomRectScale = m_ZoomRect.Height / rcPlot.Height;

                float dfNewZoomRectSpan = dfDragSpan * dfZoomRectScale;

                m_ZoomRect.Y += dfNewZoomRectSpan;

                m_DragRect.Y = m_DragRect.Y + m_DragRect.Height;
                m_DragRect.Height = 0;

                Invalidate();
            }
            else if (m_bXPan)
            {
                // Moving right 10 pixels over a 100-unit window and a 445-pixel plot lowers the X
                // origin by about 2.25 units, so the drawn data follows the pointer to the right.
                m_DragRect.Width = pt.X - m_DragRect.X;

                float dfDragSpan = -m_DragRect.Width;

                float dfZoomRectScale = m_ZoomRect.Width / rcPlot.Width;

                float dfNewZoomRectSpan = dfDragSpan * dfZoomRectScale;

                m_ZoomRect.X += dfNewZoomRectSpan;

                m_DragRect.X = m_DragRect.X + m_DragRect.Width;
                m_DragRect.Width = 0;

                Invalidate();
            }
        }

        /// <summary>
        /// Ends any gesture. Only a left-button release applies the rectangle zoom and clears the
        /// drag rectangle; a right-button release clears just the axis pan and zoom modes.
        /// </summary>
        private void XYView_MouseUp(object sender, MouseEventArgs e)
        {
            if (DisableUserInteraction)
                return;

            // Releases the capture taken in MouseDown whichever button is released.
            Capture = false;

            Rectangle rcClient = ClientRectangle;
            Rectangle rcPlot = PlotRectangle;

            if (e.Button == MouseButtons.Left)
            {
                // Zoom to drag rectangle
                if (m_bZoomRectDrag)
                {
                    // Get normalized drag rectangle

                    Rectangle dragRectangle = Normalize(m_DragRect);

                    // Enforce minimum size

                    const int nSmallDelta = 3;

                    // A rectangle 3 pixels or less in either direction counts as a click and
                    // leaves the view unchanged.
                    if ((dragRectangle.Width > nSmallDelta) && (dragRectangle.Height > nSmallDelta))
                    {
                        // Mirrors the rectangle's edges back from screen rows to top-down plot
                        // rows; the mirror is its own inverse. The mirrored top lies below the
                        // mirrored bottom, so the result is normalized again.
                        int nTop = ConvertYPixelForDisplay(dragRectangle.Top);
                        int nBottom = ConvertYPixelForDisplay(dragRectangle.Bottom);

                        dragRectangle = new Rectangle(dragRectangle.X, nTop, dragRectangle.Width, nBottom - nTop);

                        dragRectangle = Normalize(dragRectangle);

                        // Makes the rectangle relative to the plot's top-left so it scales
                        // directly into offsets within the zoom window.
                        dragRectangle.X -= rcPlot.X;
                        dragRectangle.Y -= rcPlot.Y;

                        // Ok, perform zoom

                        float dfDragPlotXmin = (float)(m_ZoomRect.X + (double)dragRectangle.X * m_ZoomRect.Width / rcPlot.Width);
                        float dfDragPlotXmax = (float)(m_ZoomRect.X + (double)(dragRectangle.X + dragRectangle.Width) * m_ZoomRect.Width / rcPlot.Width);
                        float dfDragPlotYmin = (float)(m_ZoomRect.Y + (double)dragRectangle.Y * m_ZoomRect.Height / rcPlot.Height);
                        float dfDragPlotYmax = (float)(m_ZoomRect.Y + (double)(dragRectangle.Y + dragRectangle.Height) * m_ZoomRect.Height / rcPlot.Height);

                        // Example with a 0..100 window on a 445-pixel plot at X 45: a drag from
                        // client X 145 to 245 becomes plot X 100 to 200, so the new X range is
                        // about 22.47 to 44.94 units.
                        float dfDragPlotWidth = dfDragPlotXmax - dfDragPlotXmin;
                        float dfDragPlotHeight = dfDragPlotYmax - dfDragPlotYmin;

                        const double dfSmallDelta = 0.01;

                        // Both data spans must exceed 0.01 units, otherwise the current window is
                        // kept.
                        if ((dfDragPlotWidth > dfSmallDelta) && (dfDragPlotHeight > dfSmallDelta))
                        {
                            m_ZoomRect.X = dfDragPlotXmin;
                            m_ZoomRect.Y = dfDragPlotYmin;
                            m_ZoomRect.Width = dfDragPlotWidth;
                            m_ZoomRect.Height = dfDragPlotHeight;
                        }
                    }
                }

                // Tidy up

                m_bXPan = m_bYPan = false;
                m_bXZoom = m_bYZoom = false;
                m_bZoomRectDrag = false;

                // An empty rectangle stops Paint from drawing the focus rectangle.
                m_DragRect = Rectangle.FromLTRB(0, 0, 0, 0);

                Invalidate();
            }

            else if (e.Button == MouseButtons.Right)
            {
                // Tidy up


                m_bXPan = m_bYPan = false;
                // Right-button gestures apply their changes live in MouseMove, so releasing only
                // needs to clear the modes.
                m_bXZoom = m_bYZoom = false;

                Invalidate();
            }
        }

        /// <summary>
        /// Returns the view to the stored XMin, XSpan, YMin and YSpan, discarding interactive pan
        /// and zoom. It does not rescan the data; ZoomToFit does that before calling here.
        /// </summary>
        void zoomToFitToolStripMenuItem_Click(object sender, EventArgs e)
        {
            m_ZoomRect.X = XMin;
            m_ZoomRect.Y = YMin;
            m_ZoomRect.Width = XSpan;
            m_ZoomRect.Height = YSpan;

            Invalidate();
        }

        // Utility

        private Rectangle Normalize(Rectangle rc)
        {
            // Turns a rectangle with negative width or height into the same area with positive
            // size: (100, 100, -30, -20) becomes (70, 80, 30, 20).
            Rectangle rcNormalized = rc;

            int nRight = rc.X + rc.Width;
            int nBottom = rc.Y + rc.Height;

            if (nRight < rc.X)
            {
                rcNormalized.X = nRight;
            }

            if (nBottom < rc.Y)
            {
                rcNormalized.Y = nBottom;
            }

            rcNormalized.Width = Math.Abs(rc.Width);
            rcNormalized.Height = Math.Abs(rc.Height);

            return rcNormalized;
        }

        /// <summary>
        /// Uses the same region order as MouseDown, Y margin first. Outside all three regions the
        /// cursor keeps whatever it last was.
        /// </summary>
        private void SetCursor(Point pt)
        {
            Rectangle rcClient = ClientRectangle;
            Rectangle rcPlot = PlotRectangle;
            Rectangle rcXaxis = GetXAxisBounds();

            Rectangle rcYaxis = GetYAxisBounds();

            if (rcYaxis.Contains(pt))
                Cursor = Cursors.SizeNS;
            else if (rcXaxis.Contains(pt))
                Cursor = Cursors.SizeWE;
            else if (rcPlot.Contains(pt))
                Cursor = Cursors.Cross;
        }

        /// <summary>
        /// With InvertYAxis, mirrors a row about the plot's vertical centre. With the plot at Y 25
        /// and height 435, 25 maps to 460 and 460 maps to 25. Applying it twice returns the input,
        /// so it converts both data rows to screen rows and screen rows back to data rows.
        /// </summary>
        private float ConvertYPixelForDisplay(float inPixel)
        {
            // Convert input pixels on the plot rectangle to display depending on if the axis is inverted or not
            float outPixel = inPixel;

            Rectangle rcPlot = PlotRectangle;
            if (InvertYAxis)
            {
                float dfPlotPixel = inPixel - rcPlot.Y;

                outPixel = rcPlot.Y + rcPlot.Height - dfPlotPixel;
            }

            return outPixel;
        }

        /// <summary>
        /// Rounds the mirrored value to the nearest whole pixel.
        /// </summary>
        private int ConvertYPixelForDisplay(int inPixel)
        {
            // Convert input pixels on the plot rectangle to display depending on if the axis is inverted or not
            float outPixel = ConvertYPixelForDisplay((float)inPixel);

            return (int)Math.Round(outPixel);
        }

        /// <summary>
        /// Only Y depends on the inversion; X passes through unchanged.
        /// </summary>
        private PointF ConvertForDisplay(PointF ptInPixels)
        {
            // Convert input points on the plot rectangle to display depending on if the axis is inverted or not
            PointF newLoc = ptInPixels;

            newLoc.Y = ConvertYPixelForDisplay(ptInPixels.Y);

            return newLoc;
        }

        private Point ConvertForDisplay(Point ptInPixels)
        {
            // Convert input points on the plot rectangle to display depending on if the axis is inverted or not
            Point newLoc = ptInPixels;

            newLoc.Y = ConvertYPixelForDisplay(ptInPixels.Y);

            return newLoc;
        }

        /// <summary>
        /// The strip across the whole client width below the plot, the height of the bottom
        /// clearance; it starts at X 0, so it includes the bottom-left corner.
        /// </summary>
        private Rectangle GetXAxisBounds()
        {
            Rectangle rc = ClientRectangle;

            rc.Y = ClientRectangle.Bottom - m_PixelClearanceBottom;
            rc.Height = m_PixelClearanceBottom;
            // Shrinks the width by the right clearance minus 10; with the default right clearance
            // of 10 the strip keeps the full client width.
            rc.Width -= m_PixelClearanceRight - 10;

            return rc;
        }

        /// <summary>
        /// The strip from the client's left edge, one pixel wider than the left clearance, so it
        /// also covers the plot's first column.
        /// </summary>
        private Rectangle GetYAxisBounds()
        {
            Rectangle rc = ClientRectangle;

            rc.Width = (m_PixelClearanceLeft + 1);
            // Its height is the client height minus the bottom clearance plus 5: on a 500-pixel
            // client with bottom clearance 40 it is 465 pixels, reaching 5 pixels into the X axis
            // strip.
            rc.Height -= (m_PixelClearanceBottom - 5);

            return rc;
        }

        /// <summary>
        /// Maps each visible channel's points from data units to screen pixels through m_ZoomRect,
        /// draws them as connected lines, then optionally a filled square at every point.
        /// </summary>
        private void DrawChannels(Graphics graphics)
        {
            GraphicsContainer gc = null;

            try
            {
                // The container scopes the smoothing and clip changes to channel drawing;
                // EndContainer in finally restores the earlier state.
                gc = graphics.BeginContainer();

                graphics.SmoothingMode = m_SmoothingMode;

                Rectangle rcPlot = PlotRectangle;

                Rectangle rcClient = ClientRectangle;

                // Clipping keeps lines and markers that fall outside the zoom window inside the
                // plot area.
                graphics.SetClip(rcPlot);

                // fx and fy are pixels per data unit: a 445-pixel plot over a 100-unit window
                // gives fx = 4.45.
                float fx = rcPlot.Width / (float)(m_ZoomRect.Width);
                float fy = rcPlot.Height / (float)(m_ZoomRect.Height);

                foreach (GraphingChannel ch in m_Channels)
                {
                    if (ch.ChannelVisible)
                    {
                        int nChannelCount = ch.Count;

                        PointF[] ptsPixels = new PointF[nChannelCount];

                        // Map points into pixels

                        for (int i = 0; i < nChannelCount; i++)
                        {
                            float xValue = ch[i].X;
                            float yValue = ch[i].Y;

                            PointF ptData = new PointF();

                            // With the plot at X 45, window origin 0 and fx 4.45, x = 50 maps to
                            // 45 + 50 × 4.45 = 267.5. Y is computed top-down the same way and then
                            // mirrored when the axis is inverted.
                            ptData.X = (float)(rcPlot.X + (xValue - m_ZoomRect.X) * fx);
                            ptData.Y = (float)(rcPlot.Y + (yValue - m_ZoomRect.Y) * fy);

                            ptsPixels[i] = ConvertForDisplay(ptData);
                        }

                        // DrawLines connects the points in list order, so channel data is drawn in
                        // stored order, not sorted by X.
                        if (nChannelCount > 1)
                        {
                            using (Pen pen = new Pen(ch.Colour, ch.Width))
                            {
                                graphics.DrawLines(pen, ptsPixels);
                            }
                        }

                        // Draw Markers
                        if (ch.MarkersVisible)
                        {
                            float fMarkerSize = ch.MarkerSize;

                            using (SolidBrush brush = new SolidBrush(ch.Colour))
                            {
                                foreach (PointF pt in ptsPixels)
                                {
                                    // Each marker is a square of side twice MarkerSize centred on
                                    // the point: MarkerSize 2 gives a 4 by 4 pixel square.
                                    PointF ptMarkerTopLeft = new PointF(pt.X - fMarkerSize, pt.Y - fMarkerSize);
                                    PointF ptMarkerBottomLeft = new PointF(pt.X - fMarkerSize, pt.Y + fMarkerSize);
                                    PointF ptMarkerBottomRight = new PointF(pt.X + fMarkerSize, pt.Y + fMarkerSize);
                                    PointF ptMarkerTopRight = new PointF(pt.X + fMarkerSize, pt.Y - fMarkerSize);

                                    PointF[] ptsMarker = new PointF[]{
                                    ptMarkerTopLeft,
                                    ptMarkerBottomLeft,
                                    ptMarkerBottomRight,
                                    ptMarkerTopRight
                                };

                                    graphics.FillPolygon(brush, ptsMarker);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception)
            { }
            finally
            {
                // Reached after normal drawing or after the empty catch discarded an exception
                // from anywhere in the loop, in which case the remaining channels go undrawn this
                // paint; ending the container restores smoothing and clip either way.
                graphics.EndContainer(gc);
            }

            return;
        }

        /// <summary>
        /// Fills only the plot rectangle; the margins show the control's BackColor.
        /// </summary>
        private void DrawWaterColumn(Graphics graphics, Color waterTopColor, Color waterBottomColor)
        {
            Rectangle rc = PlotRectangle;

            // The gradient runs vertically from the plot's top row in the top colour to its bottom
            // row in the bottom colour.
            if (waterTopColor != waterBottomColor)
            {
                using (LinearGradientBrush waterBrush = new LinearGradientBrush(new Point(rc.X, rc.Y), new Point(rc.X, rc.Y + rc.Height), waterTopColor, waterBottomColor))
                {
                    graphics.FillRectangle(waterBrush, rc);
                }
            }
            else
            {
                using (SolidBrush waterBrush = new SolidBrush(waterTopColor))
                {
                    graphics.FillRectangle(waterBrush, rc);
                }
            }
        }

        /// <summary>
        /// Draws vertical grid lines, tick marks and number labels for each X mark, then the axis
        /// line and the centred X label, all below or across the plot.
        /// </summary>
        private void DrawXAxisAndGrid(Graphics graphics, Pen scalePen, Pen gridPen, SolidBrush textBrush)
        {
            Rectangle rcClient = ClientRectangle;

            Rectangle rcPlot = PlotRectangle;

            // The container restores the text rendering hint when the method ends.
            GraphicsContainer gc = graphics.BeginContainer();

            graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;

            Rectangle rcXAxis = GetXAxisBounds();

            double dfUnitsBetweenMarkers = 0;

            List<PixelUnitPair> gridMarks = null;

            // Passes the window's X range and the plot's pixel range; gridMarks receives only
            // marks strictly inside the plot.
            CalculateGridMarks(m_ZoomRect.Left, m_ZoomRect.Right, rcPlot.Left, rcPlot.Right, out dfUnitsBetweenMarkers, out gridMarks);

            foreach (PixelUnitPair pup in gridMarks)
            {
                // Calculated the start and end points  for the mark and grid lines

                PointF ptMarkStart = new PointF(pup.Pixels, rcPlot.Y + rcPlot.Height);
                PointF ptMarkEnd = ptMarkStart;
                ptMarkEnd.Y += 1;
                PointF ptMarkText = ptMarkStart;
                ptMarkText.Y += 5;
                PointF ptGridStart = ptMarkStart;
                PointF ptGridEnd = ptMarkStart;
                // Tick and label hang below the plot's bottom edge and the grid line runs from
                // that edge up to the plot's top.
                ptGridEnd.Y -= rcPlot.Height;

                // Draw mark
                string strMark = null;

                // Decimal places follow the mark spacing: spacing 20 prints 0 places, 0.5 prints
                // 1, 0.02 prints 2, and anything smaller prints 3.
                if (Math.Abs(dfUnitsBetweenMarkers) >= 1)
                {
                    strMark = string.Format("{0:F0}", pup.Units);
                }
                else if (Math.Abs(dfUnitsBetweenMarkers) >= 0.1)
                {
                    strMark = string.Format("{0:F1}", pup.Units);
                }
                else if (Math.Abs(dfUnitsBetweenMarkers) >= 0.01)
                {
                    strMark = string.Format("{0:F2}", pup.Units);
                }
                else
                {
                    strMark = string.Format("{0:F3}", pup.Units);
                }

                SizeF strSize = graphics.MeasureString(strMark, Font);
                // Centres the text on the tick and places its top half a text height below the
                // tick's lower end.
                PointF ptMarkTextLocation = new PointF(ptMarkText.X - strSize.Width / 2, ptMarkText.Y + strSize.Height / 2);

                if (m_bShowScale)
                {
                    graphics.DrawString(strMark, Font, textBrush, ptMarkTextLocation);
                    graphics.DrawLine(scalePen, ptMarkEnd, ptMarkText);
                }

                if (m_bShowGrid)
                {
                    graphics.DrawLine(gridPen, ptGridEnd, ptGridStart);
                }
            }

            // Axis line
            if (m_bShowAxes)
            {
                PointF ptAxisStart = new PointF(rcPlot.X, rcPlot.Y + rcPlot.Height + 1);
                PointF ptAxisEnd = new PointF(rcPlot.X + rcPlot.Width, rcPlot.Y + rcPlot.Height + 1);

                graphics.DrawLine(scalePen, ptAxisStart, ptAxisEnd);
            }

            // Label
            if (m_bShowLabels)
            {
                SizeF strSize = graphics.MeasureString(m_XAxisLabel, Font);

                // Centres the label across the X strip, which starts at client X 0, and sits it on
                // the strip's bottom edge.
                PointF ptLabelLocation = new PointF((rcXAxis.Width - strSize.Width) / 2, rcXAxis.Bottom - strSize.Height);

                graphics.DrawString(m_XAxisLabel, Font, textBrush, ptLabelLocation);
            }

            graphics.EndContainer(gc);
        }

        /// <summary>
        /// Draws horizontal grid lines, ticks and number labels for each Y mark, the vertical axis
        /// line, and the Y label rotated to read bottom to top.
        /// </summary>
        private void DrawYAxisAndGrid(Graphics graphics, Pen scalePen, Pen gridPen, SolidBrush textBrush)
        {
            Rectangle rcClient = ClientRectangle;
            Rectangle rcPlot = PlotRectangle;

            GraphicsContainer gc = graphics.BeginContainer();

            graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;

            Rectangle rcYAxis = GetYAxisBounds();

            double dfUnitsBetweenMarkers = 0;

            List<PixelUnitPair> gridMarks = null;

            // Top and Bottom of the zoom window are its lowest and highest Y values; the pixels
            // returned count down from the plot's top and are mirrored per mark below.
            CalculateGridMarks(m_ZoomRect.Top, m_ZoomRect.Bottom, rcPlot.Top, rcPlot.Bottom, out dfUnitsBetweenMarkers, out gridMarks);

            foreach (PixelUnitPair pup in gridMarks)
            {
                // Calculated the start and end points  for the mark and grid lines

                PointF ptMarkStart = new PointF(rcPlot.X, ConvertYPixelForDisplay(pup.Pixels));
                PointF ptMarkEnd = ptMarkStart;
                ptMarkEnd.X -= 1;
                PointF ptMarkText = ptMarkStart;
                ptMarkText.X -= 5;
                PointF ptGridStart = ptMarkStart;
                PointF ptGridEnd = ptMarkStart;
                // Tick and label extend left of the plot's left edge and the grid line crosses the
                // full plot width.
                ptGridEnd.X += rcPlot.Width;

                // Draw mark
                string strMark = null;

                if (Math.Abs(dfUnitsBetweenMarkers) >= 1)
                {
                    strMark = string.Format("{0:F0}", pup.Units);
                }
                else if (Math.Abs(dfUnitsBetweenMarkers) >= 0.1)
                {
                    strMark = string.Format("{0:F1}", pup.Units);
                }
                else if (Math.Abs(dfUnitsBetweenMarkers) >= 0.01)
                {
                    strMark = string.Format("{0:F2}", pup.Units);
                }
                else
                {
                    strMark = string.Format("{0:F3}", pup.Units);
                }

                SizeF strSize = graphics.MeasureString(strMark, Font);
                // Right-aligns the text so it ends 5 pixels left of the axis and centres it
                // vertically on the mark.
                PointF ptMarkTextLocation = new PointF(ptMarkText.X - strSize.Width, ptMarkText.Y);
                ptMarkTextLocation.Y -= strSize.Height / 2;

                if (m_bShowScale)
                {
                    graphics.DrawString(strMark, Font, textBrush, ptMarkTextLocation);
                    graphics.DrawLine(scalePen, ptMarkText, ptMarkEnd);
                }

                if (m_bShowGrid)
                {
                    graphics.DrawLine(gridPen, ptGridStart, ptGridEnd);
                }
            }

            // Axis line
            if (m_bShowAxes)
            {
                PointF ptAxisStart = new PointF(rcPlot.X, rcPlot.Y);
                PointF ptAxisEnd = new PointF(rcPlot.X, rcPlot.Y + rcPlot.Height);

                graphics.DrawLine(scalePen, ptAxisStart, ptAxisEnd);
            }

            // Label
            if (m_bShowLabels)
            {
                SizeF strSize = graphics.MeasureString(m_YAxisLabel, Font);

                // Starts the baseline at X 2, half a text width below the client's vertical
                // centre; after the 270 degree rotation the text runs upward from there and ends
                // up centred vertically.
                PointF ptLabelLocation = new PointF(2, (ClientRectangle.Height - strSize.Width) / 2 + strSize.Width);

                // Translate to the origin, rotate, translate back, all appended, rotates the
                // drawing about the label point itself; EndContainer undoes the transform.
                graphics.TranslateTransform(-ptLabelLocation.X, -ptLabelLocation.Y, MatrixOrder.Append);
                graphics.RotateTransform(270, MatrixOrder.Append);
                graphics.TranslateTransform(ptLabelLocation.X, ptLabelLocation.Y, MatrixOrder.Append);

                graphics.DrawString(m_YAxisLabel, Font, textBrush, ptLabelLocation);
            }

            graphics.EndContainer(gc);
        }

        /// <summary>
        /// One grid mark: its pixel position along the axis and the data value printed beside it.
        /// </summary>
        private class PixelUnitPair
        {
            public float Pixels;
            public double Units;

            public PixelUnitPair(float pix, double unit)
            {
                Pixels = pix;
                Units = unit;
            }
        }

        /// <summary>
        /// Picks a mark spacing near m_PixelsBetweenMarkers pixels, rounds it to a whole number
        /// times a power of ten, and lists marks at multiples of that spacing strictly inside the
        /// pixel range. Example: 0..100 units over 445 pixels gives 4.45 px per unit, a raw spacing
        /// of 50/4.45 ≈ 11.24, rounded to 10, and marks 10 to 90.
        /// </summary>
        private void CalculateGridMarks(double minUnits, double maxUnits, double minPixels, double maxPixels, out double dUnitsBetweenMarkers, out List<PixelUnitPair> gridMarks)
        {
            gridMarks = new List<PixelUnitPair>();

            double dUnitsSpan = maxUnits - minUnits;
            double dPixelsSpan = maxPixels - minPixels;
            double dPixelsPerUnit = dPixelsSpan / dUnitsSpan;
            double dPixelsBetweenMarkers = m_PixelsBetweenMarkers;
            dUnitsBetweenMarkers = dPixelsBetweenMarkers / dPixelsPerUnit;

            // Normalize distance between markers

            if (dUnitsBetweenMarkers != 0)
            {
                // Splits the spacing into a power of ten and a ratio from 1 up to 10: 11.24 has
                // log10 ≈ 1.05, floored to 1, so ten is 10 and the ratio is 1.124.
                double dLog10 = Math.Log10(dUnitsBetweenMarkers);
                dLog10 = Math.Floor(dLog10);

                double dTen = Math.Pow(10, dLog10);

                double dRatio = dUnitsBetweenMarkers / dTen;
                // Math.Round rounds the ratio to 1..10 using banker's rounding, so 2.5 becomes 2;
                // a ratio of 7.6 becomes 8, giving a spacing of 80 when ten is 10.
                dRatio = Math.Round(dRatio);

                dUnitsBetweenMarkers = dRatio * dTen;
            }

            // Calculate start and end units, for markers, round to exact position to avoid 'drift'

            double dUnitsStart = minUnits;
            double dUnitsEnd = maxUnits;

            // Moves the first mark up to the next multiple of the spacing, so marks sit on round
            // values and do not shift while panning; zero is already a multiple.
            if (dUnitsStart != 0)
            {
                dUnitsStart = Math.Ceiling(dUnitsStart / dUnitsBetweenMarkers) * dUnitsBetweenMarkers;
            }

            // The gap between the range start and the first mark; with the term below the pixel
            // works out to minPixels plus (dUnit - minUnits) pixels per unit.
            double dUnitsDelta = dUnitsStart - minUnits;

            if (dUnitsEnd != 0)
            {
                // Rounds the end up too so the loop reaches the last multiple; values past the
                // range are dropped by the pixel test.
                dUnitsEnd = Math.Ceiling(dUnitsEnd / dUnitsBetweenMarkers) * dUnitsBetweenMarkers;
            }

            for (double dUnit = dUnitsStart; dUnit <= dUnitsEnd; dUnit += dUnitsBetweenMarkers)
            {
                // Rounded to whole pixels so grid lines land on pixel boundaries.
                float flPixel = (float)Math.Round((minPixels + (dUnit - dUnitsStart + dUnitsDelta) * dPixelsPerUnit));

                // Marks on or beyond either end of the range are skipped, so no grid line is drawn
                // over the axis line or outside the plot.
                if ((flPixel <= minPixels) || (flPixel >= maxPixels))
                {
                    continue;
                }

                gridMarks.Add(new PixelUnitPair(flPixel, dUnit));
            }
        }

        /// <summary>
        /// Disposes the designer's component container, which owns the context menu, then lets the
        /// base class release the control.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Creates the context menu with its single Zoom to Fit item and wires the Paint, mouse,
        /// Resize and menu Click handlers this control relies on.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.zoomToFitToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.zoomToFitToolStripMenuItem});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.ShowImageMargin = false;
            this.contextMenuStrip1.Size = new System.Drawing.Size(128, 48);
            // 
            // zoomToFitToolStripMenuItem
            // 
            this.zoomToFitToolStripMenuItem.Name = "zoomToFitToolStripMenuItem";
            this.zoomToFitToolStripMenuItem.Size = new System.Drawing.Size(127, 22);
            this.zoomToFitToolStripMenuItem.Text = "Zoom to Fit";
            this.zoomToFitToolStripMenuItem.Click += new System.EventHandler(this.zoomToFitToolStripMenuItem_Click);
            // 
            // XYView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "XYView";
            this.Size = new System.Drawing.Size(500, 500);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.XYView_Paint);
            this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.XYView_MouseMove);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.XYView_MouseDown);
            this.Resize += new System.EventHandler(this.XYView_Resize);
            this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.XYView_MouseUp);
            this.contextMenuStrip1.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion

        #endregion
        #region private data

        private string m_XAxisLabel = string.Empty;
        private string m_YAxisLabel = string.Empty;

        private SmoothingMode m_SmoothingMode = SmoothingMode.HighSpeed;
        /// <summary>
        /// Defaults to true, so larger Y values appear higher on screen.
        /// </summary>
        private bool m_bInvertYAxis = true;
        /// <summary>
        /// These four fields are the home window that the Zoom to Fit menu item returns to;
        /// interactive pan and zoom never change them.
        /// </summary>
        private float m_dfXMin = 0;
        private float m_dfYMin = 0;
        private float m_dfXSpan = 100;
        private float m_dfYSpan = 100;

        /// <summary>
        /// Left and Top hold the smallest visible data values and Right and Bottom the largest;
        /// CalculateGridMarks relies on that order.
        /// </summary>
        private RectangleF m_ZoomRect; // In plot rectangle coords (e.g. (0..100)). Arbitrary units in pixels.

        /// <summary>
        /// Gesture modes: MouseDown sets at most one, MouseMove acts on the first one set, and
        /// MouseUp clears them.
        /// </summary>
        private bool m_bZoomRectDrag = false;
        private bool m_bYZoom = false;
        private bool m_bXZoom = false;
        private bool m_bYPan = false;
        private bool m_bXPan = false;
        private bool m_bDisableUserInteraction = false;

        /// <summary>
        /// In client pixels. For a rectangle zoom it holds the fixed corner and the signed size;
        /// for axis gestures its X or Y holds the last pointer position.
        /// </summary>
        private Rectangle m_DragRect = Rectangle.Empty;

        // Colors
        private Color m_WaterTopColor = Color.Blue;
        private Color m_WaterBottomColor = Color.DarkBlue;
        private Color m_GridColor = Color.Gray;
        private Color m_AxesColor = Color.Gray;
        private Color m_TextColor = Color.Yellow;

        /// <summary>
        /// Drawn in this order by DrawChannels and scanned by ZoomToFit.
        /// </summary>
        private List<GraphingChannel> m_Channels = new List<GraphingChannel>();

        // Convenience properties
        private int m_PixelsBetweenMarkers = 50;
        /// <summary>
        /// Default margins; with a 500 by 500 control they give a 445 by 435 pixel plot.
        /// </summary>
        private int m_PixelClearanceTop = 25;
        private int m_PixelClearanceBottom = 40;
        private int m_PixelClearanceLeft = 45;
        private int m_PixelClearanceRight = 10;

        private bool m_bShowGrid = true;
        private bool m_bShowAxes = true;
        private bool m_bShowScale = true;
        private bool m_bShowLabels = true;

        private System.ComponentModel.IContainer components;
        private ContextMenuStrip contextMenuStrip1;
        private ToolStripMenuItem zoomToFitToolStripMenuItem;
        #endregion
    }
}
