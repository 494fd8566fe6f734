/*
 * Draws time-stamped channels inside a Windows Forms control and lets the user zoom, restore and
 * probe them with the mouse. AddChannel subscribes to each channel's X and Y scale change events
 * so scale edits repaint the view. ZoomToFit and ZoomToFitY measure the data extents, pad them,
 * and write the results back into those scale objects. Painting maps each item's DateTime and
 * value to pixels through its channel's scale start and span over the whole client area, then
 * mirrors reversed scales before drawing the grid, the channels and the drag box. The mouse
 * handlers share m_DragRect and m_bZoomRectDrag: a left press anchors a box, moves stretch it, and
 * the release turns it into a new time window.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Ixmebex.UIControls;
using Ixmebex.UID;

namespace Ixmebex.UIControls
{
    /// <summary>
    /// The scale objects written here belong to the channels and may be shared, so changing a scale
    /// also changes every channel and scale control holding that same object. All pixel conversions
    /// use PlotRectangle, so drawing, hit tests and zooming agree only while they all go through
    /// it.
    /// </summary>
    public class ViewPortDATTool : UserControl
    {
        #region Vars...
        /// <summary>
        /// The Restore View menu item passes this as both arguments to ZoomToFit. When false,
        /// channels with their own scales return to their preferred start and span instead of the
        /// data extent; shared scales are fitted to the data either way.
        /// </summary>
        private bool m_bZoomToFitOnRestore = false;
        /// <summary>
        /// True from a left press inside the plot until the next left release; while true, mouse
        /// moves resize m_DragRect and OnPaint draws it.
        /// </summary>
        private bool m_bZoomRectDrag = false;
        private SmoothingMode m_SmoothingMode = SmoothingMode.HighSpeed;
        /// <summary>
        /// X and Y hold the client pixel of the left press; Width and Height are signed offsets to
        /// the current pointer, so dragging up or left gives negative sizes that Normalize later
        /// makes positive.
        /// </summary>
        private Rectangle m_DragRect = Rectangle.Empty;
        /// <summary>
        /// When true the mouse handlers return early, so there is no drag, menu, cursor change or
        /// hover event; OnMouseUp still clears the tooltip point lists before this check.
        /// </summary>
        private bool m_bDisableUserInteraction = false;

        private bool m_VerticalText = false;
        /// <summary>
        /// The constructor overwrites both gradient colours with black, so by default
        /// DrawBackground takes the solid-fill path.
        /// </summary>
        private Color m_TopColor = Color.Blue;
        private Color m_BottomColor = Color.DarkBlue;
        private Color m_MajorGridColor = Color.FromArgb(55, 55, 55);
        private Color m_SemiMajorGridColor = Color.FromArgb(35, 35, 35);
        private Color m_AxisColor = Color.SteelBlue;
        /// <summary>
        /// Font for item names beside bars, arrows and points; DrawLinesAndMarkers still measures
        /// label height with the control's own Font.
        /// </summary>
        private Font m_BeaconNameFont = new Font("Arial", 7.5f);

        /// <summary>
        /// Chooses which hover test OnMouseMove runs: true uses HitTestEvent, which compares X
        /// only, and also raises MouseXMovedEvent; false uses HitTestInfo, which compares point
        /// proximity.
        /// </summary>
        private bool m_bHitTestEvents = false;
        /// <summary>
        /// Channels draw in list order, so later channels paint over earlier ones; ZoomToFit treats
        /// the first entry's scales as the reference when it looks for sharing.
        /// </summary>
        private List<GraphingChannelDATTool> m_Channels = new List<GraphingChannelDATTool>();
        private bool m_bGridVisible = true;
        #endregion

        /// <summary>
        /// InitializeComponent touches neither DoubleBuffered nor GridVisible, so the values set
        /// before it stay in force. The colours and Font set after it give the black background and
        /// the 8-point text the drawing code expects.
        /// </summary>
        public ViewPortDATTool()
            : base()
        {
            this.DoubleBuffered = true;
            this.DisableContextMenu = false;
            this.GridVisible = true;

            InitializeComponent();

            this.DoubleBuffered = true;
            this.BackColor = Color.Black;
            this.m_TopColor = Color.Black;
            this.m_BottomColor = Color.Black;
            Font = new Font("Arial", 8.0f, FontStyle.Regular);
        }

        #region Properties

        public bool ZoomToFitOnRestore
        {
            get { return m_bZoomToFitOnRestore; }
            set { m_bZoomToFitOnRestore = value; }
        }

        /// <summary>
        /// Backed by m_XCursor, which starts at -1; the setter only stores the value and queues a
        /// repaint.
        /// </summary>
        public int XCursor
        {
            get { return this.m_XCursor; }
            set
            {
                this.m_XCursor = value;
                this.Invalidate();
            }
        }

        public int YCursor
        {
            get { return this.m_YCursor; }
            set
            {
                this.m_YCursor = value;
                this.Invalidate();
            }
        }

        public bool 
            HitTestEvents
        {
            set { m_bHitTestEvents = value; this.Invalidate(); }
            get { return m_bHitTestEvents; }
        }

        /// <summary>
        /// Unlike the other appearance setters this one does not invalidate, so a new text
        /// direction shows only at the next repaint.
        /// </summary>
        public bool VerticalText
        {
            set
            {
                m_VerticalText = value;
            }
            get { return m_VerticalText; }
        }

        public bool DisableUserInteraction
        {
            set
            {
                m_bDisableUserInteraction = value;
                this.Invalidate();
            }
            get
            {
                return m_bDisableUserInteraction;
            }
        }


        /// <summary>
        /// Checked only on a right press. When true the Restore View menu cannot open, so a zoom
        /// can then be undone only by calling ZoomToFit from code.
        /// </summary>
        public bool DisableContextMenu { set; get; }

        /// <summary>
        /// Master switch read by DrawGrid; a channel's own GridVisible must also be true for its
        /// lines to appear.
        /// </summary>
        public bool GridVisible
        {
            set
            {
                m_bGridVisible = value;
                this.Invalidate();
            }
            get { return m_bGridVisible; }
        }

        /// <summary>
        /// Applied to the whole paint in OnPaint and to lines and arrows; bars always draw with
        /// HighSpeed whatever this value is.
        /// </summary>
        public SmoothingMode SmoothingMode
        {
            set
            {
                m_SmoothingMode = value;
                this.Invalidate();
            }
            get { return m_SmoothingMode; }
        }

        /// <summary>
        /// The plot fills the whole client area. Scales placed with AlignScaleToSide sit outside
        /// the control, so no margin is reserved inside it for axes.
        /// </summary>
        public Rectangle PlotRectangle
        {
            get
            {
                return ClientRectangle;
            }
        }

        public Color TopColor
        {
            set { m_TopColor = value; this.Invalidate(); }
            get { return m_TopColor; }
        }

        public Color BottomColor
        {
            set { m_BottomColor = value; this.Invalidate(); }
            get { return m_BottomColor; }
        }

        public Color MajorGridColor
        {
            set { m_MajorGridColor = value; this.Invalidate(); }
            get { return m_MajorGridColor; }
        }

        public Color SemiMajorGridColor
        {
            set { m_SemiMajorGridColor = value; this.Invalidate(); }
            get { return m_SemiMajorGridColor; }
        }

        public Color AxisColor
        {
            set { m_AxisColor = value; this.Invalidate(); }
            get { return m_AxisColor; }
        }

        /// <summary>
        /// Pixel positions of plotted points, filled by PlotToolTipPoints. RemoveChannel and every
        /// mouse release set the backing list to null, so callers must handle null.
        /// </summary>
        public List<PointF> ZoomData
        {
            set { m_ZoomData = value; }
            get { return m_ZoomData; }
        }

        /// <summary>
        /// Observation ids gathered next to ZoomData, but only for items with a non-null ObsUID, so
        /// its entries need not pair one-to-one with ZoomData.
        /// </summary>
        public List<string> ZoomObsUID
        {
            set { m_ObsUID = value; }
            get { return m_ObsUID; }
        }


        #endregion
        #region Channel

        /// <summary>
        /// Subscribes to both of the channel's scales so that setting their range or style repaints
        /// the view. A scale shared with an earlier channel gains a second subscription, so the
        /// handler runs once per channel holding it. Adding the same channel twice draws it twice.
        /// </summary>
        public void AddChannel(GraphingChannelDATTool ch)
        {
            m_Channels.Add(ch);
            ch.XScale.ScaleChangedEvent += new Scale_DateTime.ScaleChangedDelegate(this.OnXScaleChangedEvent);
            ch.YScale.ScaleChangedEvent += new Scale_Base10Legend.ScaleChangedDelegate(OnYScaleChangedEvent);
            this.Invalidate();
        }

        /// <summary>
        /// Repaints only for reasons that change the visible range or mapping; any other reason, or
        /// a null argument, leaves the view as it is until something else repaints it.
        /// </summary>
        private void OnXScaleChangedEvent(object sender, ScaleChangedEventArgs ea)
        {
            if (ea != null)
            {
                if (ea.Reason == ScaleChangeReason.StartChanged ||
                    ea.Reason == ScaleChangeReason.SpanChanged ||
                    ea.Reason == ScaleChangeReason.StartAndSpanChanged ||
                    ea.Reason == ScaleChangeReason.SizeChanged ||
                    ea.Reason == ScaleChangeReason.Reversed
                   )
                {
                    this.Invalidate();
                }
            }
        }

        /// <summary>
        /// The same filter as the X handler, applied to the value scale.
        /// </summary>
        private void OnYScaleChangedEvent(object sender, ScaleChangedEventArgs ea)
        {
            if (ea != null)
            {
                if (ea.Reason == ScaleChangeReason.StartChanged ||
                    ea.Reason == ScaleChangeReason.SpanChanged ||
                    ea.Reason == ScaleChangeReason.StartAndSpanChanged ||
                    ea.Reason == ScaleChangeReason.SizeChanged ||
                    ea.Reason == ScaleChangeReason.Reversed
                   )
                {
                    this.Invalidate();
                }
            }
        }

        /// <summary>
        /// Looks the channel up by UID, so only the first channel with that UID is removed, and an
        /// unknown UID does nothing. Unsubscribing with a new delegate instance works because
        /// delegates compare equal by target and method. The tooltip point lists are dropped
        /// because their pixels may belong to the removed channel.
        /// </summary>
        public void RemoveChannel(int uid)
        {
            GraphingChannelDATTool ch = GetChannel(uid);
            if (ch != null)
            {
                ch.XScale.ScaleChangedEvent -= new Scale_DateTime.ScaleChangedDelegate(this.OnXScaleChangedEvent);
                ch.YScale.ScaleChangedEvent -= new Scale_Base10Legend.ScaleChangedDelegate(OnYScaleChangedEvent);
                m_Channels.Remove(ch);
                m_ZoomData = null;
                m_ObsUID = null;
                this.Invalidate();
            }
        }

        /// <summary>
        /// Unsubscribes every channel before clearing the list; the tooltip point lists are left as
        /// they are.
        /// </summary>
        public void RemoveAllChannels()
        {
            foreach (GraphingChannelDATTool ch in m_Channels)
            {
                ch.XScale.ScaleChangedEvent -= new Scale_DateTime.ScaleChangedDelegate(this.OnXScaleChangedEvent);
                ch.YScale.ScaleChangedEvent -= new Scale_Base10Legend.ScaleChangedDelegate(OnYScaleChangedEvent);
            }
            m_Channels.Clear();
            this.Invalidate();
        }

        /// <summary>
        /// Returns the first channel in insertion order whose Name equals the argument, or null
        /// when none does.
        /// </summary>
        public GraphingChannelDATTool GetChannel(string name)
        {
            foreach (GraphingChannelDATTool ch in m_Channels)
            {
                if (ch.Name.Equals(name))
                {
                    return ch;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the first channel in insertion order with the given UID, or null; RemoveChannel
        /// relies on this lookup.
        /// </summary>
        public GraphingChannelDATTool GetChannel(int uid)
        {
            foreach (GraphingChannelDATTool ch in m_Channels)
            {
                if (ch.UID == uid)
                {
                    return ch;
                }
            }
            return null;
        }

        #region Zoom To Fit


        /// <summary>
        /// Channels with unshared scales get their own padded range, or their preferred range when
        /// the matching flag is false. Shared scales instead collect a combined range over all
        /// channels and receive it once at the end, so the flags affect only unshared scales.
        /// Afterwards ViewChangedEvent fires, a repaint is queued and the tooltip points are
        /// recomputed from the new ranges.
        /// </summary>
        public void ZoomToFit(bool bDoitForX, bool bDoitForY)
        {
            if (m_Channels.Count == 0)
            {
                return;
            }

            // Determine if multiple scales are being used

            // This section determines is a scale is shared between more than one channel and sets
            // appropriate flag
            Scale_DateTime xScale = null;
            Scale_Base10Legend yScale = null;
            // A scale counts as shared when a later channel holds the very same object as the
            // first channel, compared by reference, so two scales with equal settings are not
            // shared. Once a flag is true, the extent of each channel holding that shared scale
            // feeds the combined range.
            bool bXScaleShared = false;
            bool bYScaleShared = false;
            foreach (GraphingChannelDATTool ch in m_Channels)
            {
                if (xScale == null)
                {
                    xScale = ch.XScale;
                }
                else
                {
                    if (xScale == ch.XScale)
                    {
                        bXScaleShared = true;
                    }
                }
                if (yScale == null)
                {
                    yScale = ch.YScale;
                }
                else
                {
                    if (yScale == ch.YScale)
                    {
                        bYScaleShared = true;
                    }
                }
            }

            // Find combined X capture according to scale type (shared or individual)
            DateTime combXMin = DateTime.MaxValue;
            // The combined bounds start inverted, MaxValue for the minimum and MinValue for the
            // maximum, so the first real value or preferred window replaces them.
            DateTime combXMax = DateTime.MinValue;
            double combYMin = double.MaxValue;
            double combYMax = double.MinValue;
            foreach (GraphingChannelDATTool ch in m_Channels)
            {
                // Per-channel bounds also start inverted; they stay that way only when the channel
                // has no items, which bXInUse and bYInUse record.
                DateTime xMin = DateTime.MaxValue;
                DateTime xMax = DateTime.MinValue;
                double yMin = double.MaxValue;
                double yMax = double.MinValue;
                bool bXInUse = false;
                bool bYInUse = false;
                // Bars and arrows grow from a zero baseline, so for vertical ones the value range
                // is seeded with 0 and always contains it. Example: values 5 to 20 give yMin 0 and
                // yMax 20, a pad of 0.4, start -0.4 and span 20.8. Horizontal orientation throws,
                // leaving scales already set for earlier channels in place.
                if (ch.ChannelStyle == GraphingChannelDATTool.Style.Arrows || ch.ChannelStyle == GraphingChannelDATTool.Style.Bars)
                {

                    if (ch.BarOrientation == Orientation.Horizontal)
                    {
                        xMin = xMax = DateTime.MinValue;
                        throw new Exception("Horizontal bars with DateTime on X axis dont mix");
                    }
                    else
                    {
                        // Vertical
                        yMin = yMax = 0.0;
                    }
                }

                // NaN values are left out of the value range, but their time still counts toward
                // X, so a channel holding only NaN values has bXInUse true and bYInUse false.
                for (int i = 0; i < ch.Count; i++)
                {
                    GraphingChannelItemDATTool item = ch[i];
                    if (item.X < xMin)
                        xMin = item.X;
                    if (item.X > xMax)
                        xMax = item.X;
                    bXInUse = true;
                    if (!double.IsNaN(item.Y))
                    {
                        if (item.Y < yMin)
                            yMin = item.Y;
                        if (item.Y > yMax)
                            yMax = item.Y;
                        bYInUse = true;
                    }
                }

                // A channel with no items adds its preferred window instead of data, so an empty
                // channel still widens a shared scale.
                if (bXScaleShared == true && ch.XScale == xScale)
                {
                    if (bXInUse == true)
                    {
                        if (xMin < combXMin)
                            combXMin = xMin;
                        if (xMax > combXMax)
                            combXMax = xMax;
                    }
                    else
                    {
                        if (ch.PreferredXStartUnits < combXMin)
                            combXMin = ch.PreferredXStartUnits;
                        if (ch.PreferredXStartUnits + ch.PreferredXSpanUnits > combXMax)
                            combXMax = ch.PreferredXStartUnits + ch.PreferredXSpanUnits;
                    }
                }
                else
                {
                    if (bXInUse == true)
                    {
                        // The extent is floored at 1 ms, then padded by a fiftieth of its length
                        // on each side so edge points do not sit on the border. Example: data from
                        // 10:00:00 to 10:00:01 is 1000 ms, giving a 20 ms pad and a 1040 ms span
                        // starting at 09:59:59.980.
                        TimeSpan ts = xMax - xMin;
                        if (ts < TimeSpan.FromMilliseconds(1.0))
                            ts = TimeSpan.FromMilliseconds(1.0);
                        double nPad = ts.TotalMilliseconds / 50.0;
                        xMin = xMin - TimeSpan.FromMilliseconds(nPad);
                        xMax = xMax + TimeSpan.FromMilliseconds(nPad);
                        ts = xMax - xMin;
                        // With bDoitForX false the padded extent is computed but not used, and the
                        // preferred window is restored.
                        if (bDoitForX == false)
                        {
                            ch.XScale.StartUnits = ch.PreferredXStartUnits;
                            ch.XScale.SpanUnits = ch.PreferredXSpanUnits;
                        }
                        else
                        {
                            ch.XScale.StartUnits = xMin;
                            ch.XScale.SpanUnits = ts;
                        }
                    }
                    else
                    {
                        // A channel with no items always returns to its preferred window.
                        ch.XScale.StartUnits = ch.PreferredXStartUnits;
                        ch.XScale.SpanUnits = ch.PreferredXSpanUnits;
                    }
                }

                if (bYScaleShared == true && ch.YScale == yScale)
                {
                    if (bYInUse == true)
                    {
                        if (yMin < combYMin)
                            combYMin = yMin;
                        if (yMax > combYMax)
                            combYMax = yMax;
                    }
                    else
                    {
                        if (ch.PreferredYStartUnits < combYMin)
                            combYMin = ch.PreferredYStartUnits;
                        if (ch.PreferredYStartUnits + ch.PreferredYSpanUnits > combYMax)
                            combYMax = ch.PreferredYStartUnits + ch.PreferredYSpanUnits;
                    }
                }
                else
                {
                    if (bYInUse)
                    {
                        // Values get the same padding: 10 to 60 is an extent of 50, a pad of 1,
                        // start 9 and span 52. A zero extent, as from a single repeated value, is
                        // treated as 1.0 for the pad, giving a span of 0.04 centred on that value.
                        double ts = yMax - yMin;
                        if (ts < double.Epsilon)
                            ts = 1.0;
                        double nPad = ts / 50.0;
                        yMin = yMin - nPad;
                        yMax = yMax + nPad;
                        ts = yMax - yMin;
                        if (bDoitForY == false)
                        {
                            ch.YScale.StartUnits = ch.PreferredYStartUnits;
                            ch.YScale.SpanUnits = ch.PreferredYSpanUnits;
                        }
                        else
                        {
                            ch.YScale.StartUnits = yMin;
                            ch.YScale.SpanUnits = ts;
                        }

                    }
                    else
                    {
                        ch.YScale.StartUnits = ch.PreferredYStartUnits;
                        ch.YScale.SpanUnits = ch.PreferredYSpanUnits;
                    }
                }

            }

            // Set scale replicated if required
            if (bXScaleShared == true)
            {
                // The combined range gets the same fiftieth padding and is written to the first
                // channel's X scale, the object the sharing test compared against; bDoitForX is
                // not consulted here.
                TimeSpan ts = combXMax - combXMin;
                if (ts < TimeSpan.FromMilliseconds(1.0))
                    ts = TimeSpan.FromMilliseconds(1.0);
                double nPad = ts.TotalMilliseconds / 50.0;
                combXMin = combXMin - TimeSpan.FromMilliseconds(nPad);
                combXMax = combXMax + TimeSpan.FromMilliseconds(nPad);
                ts = combXMax - combXMin;
                m_Channels[0].XScale.StartUnits = combXMin;
                m_Channels[0].XScale.SpanUnits = ts;
            }
            // The combined value range is padded the same way and written once through the first
            // channel's Y scale; bDoitForY is not consulted here.
            if (bYScaleShared == true)
            {
                double ts = combYMax - combYMin;
                if (ts < double.Epsilon)
                    ts = 1.0;

                double nPad = ts / 50.0;
                combYMin = combYMin - nPad;
                combYMax = combYMax + nPad;
                ts = combYMax - combYMin;
                m_Channels[0].YScale.StartUnits = combYMin;
                m_Channels[0].YScale.SpanUnits = ts;
            }

            // Listeners are told only after every scale is set, and the tooltip points are rebuilt
            // last so they use the new ranges.
            if (ViewChangedEvent != null)
                ViewChangedEvent(this, EventArgs.Empty);
            this.Invalidate();
            PlotToolTipPoints();

        }


        /// <summary>
        /// Fits values only and leaves every time scale untouched. Unshared value scales are always
        /// fitted to the data here, because there is no flag that keeps their preferred range.
        /// </summary>
        public void ZoomToFitY()
        {
            if (m_Channels.Count == 0)
            {
                return;
            }

            // Determine if multiple scales are being used

            // This section determines is a scale is shared between more than one channel and sets
            // appropriate flag
            Scale_Base10Legend yScale = null;
            bool bYScaleShared = false;
            foreach (GraphingChannelDATTool ch in m_Channels)
            {
                if (yScale == null)
                {
                    yScale = ch.YScale;
                }
                else
                {
                    if (yScale == ch.YScale)
                    {
                        bYScaleShared = true;
                    }
                }
            }

            // Find combined Y capture according to scale type (shared or individual)
            double combYMin = double.MaxValue;
            double combYMax = double.MinValue;
            foreach (GraphingChannelDATTool ch in m_Channels)
            {
                double yMin = double.MaxValue;
                double yMax = double.MinValue;
                bool bYInUse = false;
                // As in ZoomToFit, vertical bars and arrows seed the range with 0 and horizontal
                // ones throw.
                if (ch.ChannelStyle == GraphingChannelDATTool.Style.Arrows || ch.ChannelStyle == GraphingChannelDATTool.Style.Bars)
                {

                    if (ch.BarOrientation == Orientation.Horizontal)
                    {
                        throw new Exception("Horizontal bars with DateTime on X axis dont mix");
                    }
                    else
                    {
                        // Vertical
                        yMin = yMax = 0.0;
                    }
                }

                // Only values count here; item times are not examined.
                for (int i = 0; i < ch.Count; i++)
                {
                    GraphingChannelItemDATTool item = ch[i];
                    if (!double.IsNaN(item.Y))
                    {
                        if (item.Y < yMin)
                            yMin = item.Y;
                        if (item.Y > yMax)
                            yMax = item.Y;
                        bYInUse = true;
                    }
                }

                if (bYScaleShared == true && ch.YScale == yScale)
                {
                    if (bYInUse == true)
                    {
                        if (yMin < combYMin)
                            combYMin = yMin;
                        if (yMax > combYMax)
                            combYMax = yMax;
                    }
                    else
                    {
                        if (ch.PreferredYStartUnits < combYMin)
                            combYMin = ch.PreferredYStartUnits;
                        if (ch.PreferredYStartUnits + ch.PreferredYSpanUnits > combYMax)
                            combYMax = ch.PreferredYStartUnits + ch.PreferredYSpanUnits;
                    }
                }
                else
                {
                    if (bYInUse)
                    {
                        double ts = yMax - yMin;
                        if (ts < double.Epsilon)
                            ts = 1.0;
                        double nPad = ts / 50.0;
                        yMin = yMin - nPad;
                        yMax = yMax + nPad;
                        ts = yMax - yMin;
                        ch.YScale.StartUnits = yMin;
                        ch.YScale.SpanUnits = ts;
                    }
                    else
                    {
                        ch.YScale.StartUnits = ch.PreferredYStartUnits;
                        ch.YScale.SpanUnits = ch.PreferredYSpanUnits;
                    }
                }

            }


            // The shared value scale is padded and written once through the first channel, after
            // every channel has contributed.
            if (bYScaleShared == true)
            {
                double ts = combYMax - combYMin;
                if (ts < double.Epsilon)
                    ts = 1.0;

                double nPad = ts / 50.0;
                combYMin = combYMin - nPad;
                combYMax = combYMax + nPad;
                ts = combYMax - combYMin;
                m_Channels[0].YScale.StartUnits = combYMin;
                m_Channels[0].YScale.SpanUnits = ts;
            }

            if (ViewChangedEvent != null)
                ViewChangedEvent(this, EventArgs.Empty);
            this.Invalidate();
            PlotToolTipPoints();

        }
        #endregion
        #region Scale Alignment

        /// <summary>
        /// Places a scale control against one edge of this viewport in parent coordinates, using
        /// Bounds rather than ClientRectangle. Along that edge it is stretched by the scale's start
        /// and end margins so its ticks line up with the plot's pixels. Example: Bounds (100, 50,
        /// 400, 300), Bottom, scale height 40 and margins 10 and 10 give (90, 350, 420, 40). An
        /// edge that does not suit the orientation, or any other anchor value, leaves the scale
        /// where it is.
        /// </summary>
        public void AlignScaleToSide(Scale_Base10Legend scale, AnchorStyles anchorSide)
        {
            System.Drawing.Rectangle r = this.Bounds;

            switch (anchorSide)
            {
                case AnchorStyles.Top:
                    {
                        if (scale.ScaleOrientation == Orientation.Vertical)
                        {
                            break;
                        }
                        Rectangle rct = new Rectangle();
                        rct.X = r.X - scale.ScaleStartMarginPixels;
                        rct.Width = scale.ScaleStartMarginPixels + r.Width + scale.ScaleEndMarginPixels;
                        rct.Y = r.Y - scale.Height;
                        rct.Height = scale.Height;
                        scale.Bounds = rct;
                        break;
                    }
                case AnchorStyles.Bottom:
                    if (scale.ScaleOrientation == Orientation.Vertical)
                    {
                        break;
                    }
                    Rectangle rcb = new Rectangle();
                    rcb.X = r.X - scale.ScaleStartMarginPixels;
                    rcb.Width = scale.ScaleStartMarginPixels + r.Width + scale.ScaleEndMarginPixels;
                    rcb.Y = r.Y + r.Height;
                    rcb.Height = scale.Height;
                    scale.Bounds = rcb;
                    break;
                case AnchorStyles.Left:
                    if (scale.ScaleOrientation == Orientation.Horizontal)
                    {
                        break;
                    }
                    // For the left edge the scale's right side touches the viewport's left side,
                    // and its height grows by the margins above and below.
                    Rectangle rcl = new Rectangle();
                    rcl.Y = r.Y - scale.ScaleStartMarginPixels;
                    rcl.Height = scale.ScaleStartMarginPixels + r.Height + scale.ScaleEndMarginPixels;
                    rcl.X = r.X - scale.Width;
                    rcl.Width = scale.Width;
                    scale.Bounds = rcl;
                    break;
                case AnchorStyles.Right:
                    if (scale.ScaleOrientation == Orientation.Horizontal)
                    {
                        break;
                    }
                    // For the right edge the scale starts at the viewport's right side; its
                    // vertical extent is the same as for the left edge.
                    Rectangle rcr = new Rectangle();
                    rcr.Y = r.Y - scale.ScaleStartMarginPixels;
                    rcr.Height = scale.ScaleStartMarginPixels + r.Height + scale.ScaleEndMarginPixels;
                    rcr.X = r.X + r.Width;
                    rcr.Width = scale.Width;
                    scale.Bounds = rcr;
                    break;
            }
        }

        /// <summary>
        /// Uses the same placement rules as the value-scale overload, applied to a time scale.
        /// </summary>
        public void AlignScaleToSide(Scale_DateTime scale, AnchorStyles anchorSide)
        {
            System.Drawing.Rectangle r = this.Bounds;

            switch (anchorSide)
            {
                case AnchorStyles.Top:
                    {
                        if (scale.ScaleOrientation == Orientation.Vertical)
                        {
                            break;
                        }
                        Rectangle rct = new Rectangle();
                        rct.X = r.X - scale.ScaleStartMarginPixels;
                        rct.Width = scale.ScaleStartMarginPixels + r.Width + scale.ScaleEndMarginPixels;
                        rct.Y = r.Y - scale.Height;
                        rct.Height = scale.Height;
                        scale.Bounds = rct;
                        break;
                    }
                case AnchorStyles.Bottom:
                    if (scale.ScaleOrientation == Orientation.Vertical)
                    {
                        break;
                    }
                    Rectangle rcb = new Rectangle();
                    rcb.X = r.X - scale.ScaleStartMarginPixels;
                    rcb.Width = scale.ScaleStartMarginPixels + r.Width + scale.ScaleEndMarginPixels;
                    rcb.Y = r.Y + r.Height;
                    rcb.Height = scale.Height;
                    scale.Bounds = rcb;
                    break;
                case AnchorStyles.Left:
                    if (scale.ScaleOrientation == Orientation.Horizontal)
                    {
                        break;
                    }
                    Rectangle recl = new Rectangle();
                    recl.Y = r.Y - scale.ScaleStartMarginPixels;
                    recl.Height = scale.ScaleStartMarginPixels + r.Height + scale.ScaleEndMarginPixels;
                    recl.X = r.X - scale.Width;
                    recl.Width = scale.Width;
                    scale.Bounds = recl;
                    break;
                case AnchorStyles.Right:
                    if (scale.ScaleOrientation == Orientation.Horizontal)
                    {
                        break;
                    }
                    Rectangle rar = new Rectangle();
                    rar.Y = r.Y - scale.ScaleStartMarginPixels;
                    rar.Height = scale.ScaleStartMarginPixels + r.Height + scale.ScaleEndMarginPixels;
                    rar.X = r.X + r.Width;
                    rar.Width = scale.Width;
                    scale.Bounds = rar;
                    break;
            }
        }
        #endregion

        #region Channel visiblility control
        /// <summary>
        /// Returns the first channel with the given content, so when content repeats, only the
        /// earliest added channel is reachable here and through SetChannelVisibility.
        /// </summary>
        public GraphingChannelDATTool GetChannel(GraphingChannelDATTool.Content c)
        {
            foreach (var entity in m_Channels)
            {
                if (entity.ChannelContent == c)
                {
                    return entity;
                }
            }
            return null;
        }

        /// <summary>
        /// Does nothing when no channel has that content; this method itself queues no repaint.
        /// </summary>
        public void SetChannelVisibility(GraphingChannelDATTool.Content c, bool bVisible)
        {
            GraphingChannelDATTool gch = GetChannel(c);
            if (gch != null)
            {
                gch.ChannelVisible = bVisible;
            }
        }
        #endregion channel visibility

        #endregion
        #region Event
        /// <summary>
        /// Raised by ZoomToFit, ZoomToFitY and each left-button release, once the scales hold their
        /// new ranges.
        /// </summary>
        public delegate void ViewChangedDelegate(object sender, EventArgs args);
        public event ViewChangedDelegate ViewChangedEvent;
        /// <summary>
        /// Raised on every mouse move while interaction is enabled; DateTime.MinValue and 0 mean
        /// nothing is under the pointer. The value is cast to int, so 3.9 is reported as 3 and -3.9
        /// as -3.
        /// </summary>
        public delegate void HitTestInfoDelegate(DateTime xInfo, int yInfo);
        public event HitTestInfoDelegate HitTestInfoEvent;
        /// <summary>
        /// Raised on every mouse move with the hit item's Name and Status, or two empty strings
        /// when nothing was hit or the hit item has no name.
        /// </summary>
        public delegate void HitTestEventDelegate(string type, string descr);
        public event HitTestEventDelegate HitTestEventEvent;
        /// <summary>
        /// Raised with the pointer's client X, and only while HitTestEvents is true.
        /// </summary>
        public delegate void MouseXMovedDelegate(Int32 xPos);
        public event MouseXMovedDelegate MouseXMovedEvent;
        #endregion

        #region Tool tip
        // Add fields for plotted points associated data
        private List<PointF> m_ZoomData = new List<PointF>();
        private List<string> m_ObsUID = new List<string>();
        private List<PointF> m_TempZoomData = new List<PointF>();
        private List<string> m_TempObsUID = new List<string>();

        private System.Windows.Forms.ToolTip m_ttObsUID = new ToolTip();


        #region XYCursor
        private int m_XCursor = -1;
        private int m_YCursor = -1;
        #endregion

        #region MouseOverPoint
        /// <summary>
        /// The last pointer position seen by OnMouseMove; it is passed to the hit tests.
        /// </summary>
        private Point m_MouseHoverPoint = new Point(0, 0);
        #endregion

        /// <summary>
        /// Recomputes each channel's plotted points in display pixels, mirrored for reversed
        /// scales, with the same mapping DrawLinesAndMarkers uses, and collects them into
        /// m_ZoomData and m_ObsUID. Items with NaN values are skipped. It reads the current scale
        /// ranges, so it must run after they are set, as ZoomToFit and OnMouseUp do.
        /// </summary>
        public void PlotToolTipPoints()
        {
            m_ZoomData = new List<PointF>();
            m_ObsUID = new List<string>();
            foreach (GraphingChannelDATTool gg in m_Channels)
            {
                Rectangle rect = PlotRectangle;

                // Example: a 400-pixel-wide plot showing 10 s gives 0.04 pixels per millisecond,
                // so an item 2.5 s after StartUnits lands at rect.X + 100.
                double xScale = rect.Width / (gg.XScale.SpanUnits.TotalMilliseconds); // Scale to convert from X datatype to pixels
                double yScale = rect.Height / gg.YScale.SpanUnits;

                int nChannelDataCount = gg.Count; // No of records

                List<string> channelNames = new List<string>();

                for (int i = 0; i < nChannelDataCount; i++)
                {
                    DateTime X = gg[i].X;
                    double Y = gg[i].Y;

                    if (!double.IsNaN(Y))
                    {
                        // StartUnits maps to the top-left edge and larger values map to larger
                        // pixel Y, which is further down. ConvertForDisplay then mirrors the point
                        // inside the plot for any reversed scale.
                        PointF temp = new PointF((float)(rect.X + (X - gg.XScale.StartUnits).TotalMilliseconds * xScale), (float)(rect.Y + (Y - gg.YScale.StartUnits) * yScale));
                        channelNames.Add(gg[i].Name);

                        // The shared lists are rebuilt at the start of each call, so the point is
                        // appended to them once.
                        m_ZoomData.Add(ConvertForDisplay(gg, temp));
                        if (gg[i].ObsUID != null)
                            m_ObsUID.Add(gg[i].ObsUID.ToString());
                    }
                }
            }
        }
#endregion
#region Draw

        /// <summary>
        /// The pixel mapping depends on the client size, so any resize repaints everything.
        /// </summary>
        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            this.Invalidate();
        }

        /// <summary>
        /// Paints only the plot area and does not call the base, so BackColor is not used to clear
        /// it; since the plot covers the whole client area, nothing is left unpainted.
        /// </summary>
        protected override  void OnPaintBackground(PaintEventArgs e)
        {
            DrawBackground(e.Graphics);
        }

        /// <summary>
        /// Draws in a fixed order: the grid under the channels, then the channels, then the drag
        /// box on top. In the designer it draws only an outline and a placement note and returns,
        /// so no channel code runs at design time.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            // Base class implementation first
            base.OnPaint(e);

            Graphics g = e.Graphics;
            if (this.DesignMode == true)
            {
                using (Pen p = new Pen(Color.Red, 1.0f))
                {
                    Rectangle rc = this.ClientRectangle;
                    // Shrinks by one pixel so the 1-pixel pen's right and bottom edges fall inside
                    // the control.
                    rc.Width -= 1;
                    rc.Height -= 1;
                    g.DrawRectangle(p, rc);
                }
                Rectangle rcNote = this.ClientRectangle;
                rcNote.X += 5;
                rcNote.Width -= 10;
                rcNote.Y += 10;
                rcNote.Height -= 20;
                g.DrawString("Note: To correctly align scales to viewport always use: ViewPort.AlignScaleToSide().", this.Font, Brushes.Orange, rcNote);
                return;
            }
            g.SmoothingMode = m_SmoothingMode;

            DrawGrid(g);
            DrawChannels(g);

            // m_bZoomRectDrag gates the drawing. The box is normalised because its width or height
            // is negative when the drag goes up or left.
            if ((!m_DragRect.IsEmpty) && m_bZoomRectDrag == true)
            {
                Rectangle rc = Normalize(m_DragRect);
                ControlPaint.DrawFocusRectangle(g, rc, Color.Gray, Color.Black);
            }
        }

        #endregion
        #region Hit Test
        /// <summary>
        /// Finds the first item, in item order, whose display position is less than 8 pixels from
        /// the pointer on both axes, and reports its time and its value truncated to int. Items
        /// with NaN values cannot be hit. Returns false, with MinValue and 0, when nothing is
        /// close.
        /// </summary>
        private bool HitTestInfo(GraphingChannelDATTool gch, PointF mousePoint, out DateTime xInfo, out int yInfo)
        {
            bool bRet = false;
            xInfo = DateTime.MinValue;
            yInfo = 0;

            Rectangle rect = PlotRectangle;

            double xScale = rect.Width / (gch.XScale.SpanUnits.TotalMilliseconds);         // Scale to convert from X datatype to pixels
            double yScale = rect.Height / (gch.YScale.SpanUnits);
            {
                int nDataCount = gch.Count;
                for (int i = 0; i < nDataCount; i++)
                {
                    DateTime X = gch[i].X;
                    double Y = gch[i].Y;

                    if (!double.IsNaN(Y))
                    {
                        PointF pt = new PointF((float)(rect.X + (X - gch.XScale.StartUnits).TotalMilliseconds * xScale), (float)(rect.Y + (Y - gch.YScale.StartUnits) * yScale));
                        PointF pt2 = ConvertForDisplay(gch, pt);

                        if (Math.Abs(pt2.X - mousePoint.X) < 8 && Math.Abs(pt2.Y - mousePoint.Y) < 8)
                        {
                            xInfo = X;
                            yInfo = (int)Y;
                            bRet = true;
                            break;
                        }
                    }


                }
            }
            return bRet;
        }

        /// <summary>
        /// Compares X only, so values, even NaN, do not matter. Scanning backward from the last
        /// item, the first item whose display X is within 4 pixels of the pointer wins, so among
        /// overlapping items the later one is reported. A hit on an unnamed item still returns true
        /// but with empty strings, which listeners cannot tell apart from no hit.
        /// </summary>
        private bool HitTestEvent(GraphingChannelDATTool gch, PointF mousePoint, out string type, out string descr)
        {
            bool bRet = false;
            type = string.Empty;
            descr = string.Empty;
            Rectangle rect = PlotRectangle;

            double xScale = rect.Width / (gch.XScale.SpanUnits.TotalMilliseconds);         // Scale to convert from X datatype to pixels
            double yScale = rect.Height / (gch.YScale.SpanUnits);
            {
                for (int i = gch.Count - 1; i > 0; i--)            // skip birth event
                {
                    DateTime X = gch[i].X;
                    double Y = gch[i].Y;

                    PointF pt = new PointF((float)(rect.X + (X - gch.XScale.StartUnits).TotalMilliseconds * xScale), (float)(rect.Y + (Y - gch.YScale.StartUnits) * yScale));

                    if (Math.Abs(ConvertForDisplay(gch, pt).X - mousePoint.X) < 4)
                    {
                        if (string.IsNullOrEmpty(gch[i].Name))
                        {
                            type = string.Empty;
                            descr = string.Empty;
                        }
                        else
                        {
                            type = gch[i].Name;
                            descr = gch[i].Status;
                        }
                        bRet = true;
                        break;
                    }
                }


            }
            return bRet;
        }

        #endregion
        #region Event

        /// <summary>
        /// A left press inside the plot captures the mouse, so moves and the release arrive even
        /// outside the control, and records the drag anchor; OnMouseUp resets the rectangle to
        /// empty after each left release.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            // Base class implementation... but happens after we process certain mous events.
            base.OnMouseDown(e);

            if (DisableUserInteraction == true)
            {
                return;
            }
            SetCursor(e.Location);

            Point pt = new Point(e.X, e.Y);
            if (e.Button == MouseButtons.Left)
            {
                if (PlotRectangle.Contains(pt))
                {
                    this.Capture = true;
                    m_bZoomRectDrag = true;
                    m_DragRect.X = pt.X;
                    m_DragRect.Y = pt.Y;
                }
            }
            else if (e.Button == MouseButtons.Right)
            {
                if (DisableContextMenu == false)
                {
                    // The menu opens at the press point; its only item, Restore View, calls
                    // ZoomToFit.
                    contextMenuStrip1.Show(this, new Point(e.X, e.Y));
                }
            }
        }

        /// <summary>
        /// Hover testing runs on every move, even during a drag, and stops at the first visible
        /// channel with a hit, so earlier channels take priority. In event mode the point test
        /// never runs, so the info event always reports no hit; in info mode the event callback
        /// always gets empty strings.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            // Base class implementation... but happens after we process certain mous events.
            base.OnMouseMove(e);

            if (DisableUserInteraction == true)
            {
                return;
            }
            SetCursor(e.Location);
            m_MouseHoverPoint = e.Location;

            if ((HitTestEvents == true) && (MouseXMovedEvent != null))
                MouseXMovedEvent(e.X);

            bool foundHitTest = false;
            bool foundHitTestInfo = false;
            DateTime SelectedX = DateTime.MinValue;
            Int32 SelectedY = 0;
            string strEvent = string.Empty;
            string strDescr = string.Empty;

            foreach (GraphingChannelDATTool ch in m_Channels)
            {
                if (ch.ChannelVisible == true)
                {
                    if (HitTestEvents == true)
                    {
                        if (HitTestEvent(ch, m_MouseHoverPoint, out strEvent, out strDescr) == true)
                        {
                            foundHitTest = true;
                            break;
                        }
                    }
                    else if (HitTestInfo(ch, m_MouseHoverPoint, out SelectedX, out SelectedY) == true)
                    {
                        foundHitTestInfo = true;
                        break;
                    }
                }
            }

            // Listeners get the defaults explicitly whenever no hit occurred, whatever a failed
            // test left in the locals.
            if (foundHitTestInfo == false)
            {
                SelectedX = DateTime.MinValue;
                SelectedY = 0;
            }

            if (foundHitTest == false)
            {
                strEvent = string.Empty;
                strDescr = string.Empty;
            }

            // Fire QC event and pass the current values
            if (HitTestInfoEvent != null)
                HitTestInfoEvent(SelectedX, SelectedY);
            if (HitTestEventEvent != null)
                HitTestEventEvent(strEvent, strDescr);

            // Only a captured pointer, which a left press inside the plot sets up, goes on to
            // resize the drag box.
            if (this.Capture == false)
                return;

            Point clickPoint = new Point(e.X, e.Y);

            if (m_bZoomRectDrag == true)
            {
                // Example: dragging from (200, 150) to (120, 90) gives width -80 and height -60,
                // which Normalize turns into (120, 90, 80, 60).
                m_DragRect.Width = clickPoint.X - m_DragRect.X;
                m_DragRect.Height = clickPoint.Y - m_DragRect.Y;
                this.Invalidate();
                return;
            }

        }

        /// <summary>
        /// Any release discards the tooltip point lists, even when interaction is disabled. Only a
        /// left release finishes the drag, applies the zoom and rebuilds the lists through
        /// PlotToolTipPoints.
        /// </summary>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            // Base class implementation... but happens after we process certain mous events.
            base.OnMouseUp(e);
            m_ZoomData = null;
            m_ObsUID = null;

            if (DisableUserInteraction == true)
            {
                return;
            }

            this.Capture = false;
            Rectangle rcPlotRect = PlotRectangle;

            if (e.Button == MouseButtons.Left)
            {
                if (m_bZoomRectDrag == true)
                {
                    Rectangle rcZoom = Normalize(m_DragRect);
                    Rectangle rcDrag = rcZoom;
                    // A box 3 pixels or smaller in either direction counts as a click and leaves
                    // every scale as it was, though the view-changed event still fires.
                    if (rcZoom.Width > 3 && rcZoom.Height > 3)
                    {
                        // Convert from screen to world in User space
                        // We flag GraphingChannelDATTool if it's XScale or Y Scale 
                        // Have been changed to prevent multiple changes on shared scales.
                        foreach (GraphingChannelDATTool ch in m_Channels)
                        {
                            ch.XScale.Visited = false;
                            ch.YScale.Visited = false;
                        }

                        foreach (GraphingChannelDATTool ch in m_Channels)
                        {


                            // Convert flip Y Points and convert to world points
                            int nY2 = ConvertYPixelForDisplay(ch.YScale, rcDrag.Top);
                            int nY1 = ConvertYPixelForDisplay(ch.YScale, rcDrag.Bottom);

                            // Edges are mirrored for reversed scales so the box maps back to the
                            // data it covered on screen; mirroring the same pixel twice returns
                            // the original pixel.
                            int nX1 = ConvertXPixelForDisplay(ch.XScale, rcDrag.Left);
                            int nX2 = ConvertXPixelForDisplay(ch.XScale, rcDrag.Right);

                            rcZoom = new Rectangle(nX1, nY2, nX2 - nX1, nY1 - nY2);

                            // Normalize means if a point has been panned down and right
                            // The zoom point will be bottom right,, we recalc top left.
                            rcZoom = Normalize(rcZoom);
                            // Makes the box relative to the plot's top-left corner, which is 0,0
                            // while the plot is the client area.
                            rcZoom.X = rcZoom.X - rcPlotRect.X;
                            rcZoom.Y = rcZoom.Y - rcPlotRect.Y;

                            // Converts the pixel range to time in proportion to the plot width.
                            // Example: a 400-pixel plot showing 10 s from T, with a box from X 100
                            // and width 200, gives a start of T + 2.5 s and an end of T + 7.5 s,
                            // so a 5 s span. Only time scales are narrowed by the box.
                            DateTime X1 = ch.XScale.StartUnits + TimeSpan.FromMilliseconds(rcZoom.X * (double)ch.XScale.SpanUnits.TotalMilliseconds / rcPlotRect.Width);
                            TimeSpan span = ch.XScale.StartUnits + TimeSpan.FromMilliseconds((rcZoom.X + rcZoom.Width) * (double)ch.XScale.SpanUnits.TotalMilliseconds / rcPlotRect.Width) - X1;
                            // A span of 1 ms or less is not applied. A scale already visited
                            // through an earlier channel is skipped, so a shared scale is narrowed
                            // once, using the first channel's conversion.
                            if (span > TimeSpan.FromMilliseconds(1.0) && (ch.XScale.Visited == false))
                            {
                                ch.XScale.StartUnits = X1;
                                ch.XScale.SpanUnits = span;
                                ch.XScale.Visited = true;
                            }
                        }
                    }
                }
                // Clears the drag state so the box disappears and the next press starts afresh.
                m_DragRect = Rectangle.Empty;
                m_bZoomRectDrag = false;
                if (ViewChangedEvent != null)
                    ViewChangedEvent(this, EventArgs.Empty);
                this.Invalidate();
                PlotToolTipPoints();
                this.Invalidate();
            }
        }

        /// <summary>
        /// Restore View uses ZoomToFitOnRestore for both axes, so by default unshared scales return
        /// to their preferred windows rather than the data extent.
        /// </summary>
        protected void zoomToFitToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ZoomToFit(m_bZoomToFitOnRestore, m_bZoomToFitOnRestore);
        }

        #endregion


        #region Coordinate conversion
        /// <summary>
        /// Returns a rectangle of non-negative size covering the same area, moving the origin to
        /// the far corner on any axis whose size is negative.
        /// </summary>
        private Rectangle Normalize(Rectangle rc)
        {
            Rectangle rcNorm = rc;
            int x2 = rc.X + rc.Width;
            int y2 = rc.Y + rc.Height;
            if (x2 < rc.X)
            {
                rcNorm.X = x2;
            }
            if (y2 < rc.Y)
            {
                rcNorm.Y = y2;
            }
            rcNorm.Width = Math.Abs(rc.Width);
            rcNorm.Height = Math.Abs(rc.Height);
            return rcNorm;
        }

        /// <summary>
        /// Change the pointer into a cross for the graph control
        /// The clientrectangle is the size of the graph control
        /// </summary>
        private void SetCursor(Point pt)
        {
            // Because the plot covers the whole client area, this sets the cross for any point the
            // control receives; nothing here sets the cursor back.
            if (PlotRectangle.Contains(pt))
            {
                this.Cursor = Cursors.Cross;
            }
        }

        /// <summary>
        /// Convert coordinates for display setting the origin in the upper
        /// left corner, were it normally resides. This is for supporting
        /// "reversed" scales.
        /// </summary>
        private double ConvertXPixelForDisplay(Scale_DateTime xScale, double inPixel)
        {
            double pixelOut = inPixel;
            System.Drawing.Rectangle rc = PlotRectangle;
            if (xScale != null && xScale.ReverseScale)
            {
                // We have an X scale and it's supposed to be reversed.. so flip
                // the x-values.
                double di = inPixel - rc.X;
                // Mirrors about the plot's vertical centre line. Example: with plot X 0 and width
                // 400, pixel 100 becomes 300 and 300 becomes 100.
                pixelOut = rc.X + rc.Width - di;
            }
            return pixelOut;
        }

        /// <summary>
        /// Convert coordinates for display setting the origin in the upper
        /// left corner, were it normally resides. This is for supporting
        /// "reversed" scales.
        /// </summary>
        private double ConvertYPixelForDisplay(Scale_Base10Legend yScale, double inPixel)
        {
            double pixelOut = inPixel;
            System.Drawing.Rectangle rc = PlotRectangle;
            if (yScale != null && yScale.ReverseScale)
            {
                // We have a Y scale and it's supposed to be reversed.. so flip
                // the y-values.
                double di = inPixel - rc.Y;
                // The same mirror vertically. Example: with plot Y 0 and height 300, pixel 50
                // becomes 250.
                pixelOut = rc.Y + rc.Height - di;
            }
            return pixelOut;
        }

        /// <summary>
        /// Convert coordinates for display setting the origin in the upper
        /// left corner, were it normally resides. This is for supporting
        /// "reversed" scales.
        /// </summary>
        private int ConvertXPixelForDisplay(Scale_DateTime xScale, Int32 inPixel)
        {
            // Inputs and plot edges are whole pixels, so the mirrored value is already whole and
            // the rounding only converts the type.
            return (int)Math.Round(ConvertXPixelForDisplay(xScale, (double)inPixel));
        }

        /// <summary>
        /// Convert coordinates for display setting the origin in the upper
        /// left corner, were it normally resides. This is for supporting
        /// "reversed" scales.
        /// </summary>
        private int ConvertYPixelForDisplay(Scale_Base10Legend yScale, Int32 inPixel)
        {
            // Like the X overload, the result is already whole, so the rounding only converts the
            // type.
            return (int)Math.Round(ConvertYPixelForDisplay(yScale, (double)inPixel));
        }

        /// <summary>
        /// Convert coordinates for display setting the origin in the upper
        /// left corner, were it normally resides. This is for supporting
        /// "reversed" scales.
        /// </summary>
        private PointF ConvertForDisplay(GraphingChannelDATTool gch, PointF ptInPixels)
        {
            // Each axis follows its own scale's ReverseScale, so a channel can be reversed in X,
            // in Y, in both or in neither.
            PointF ptOut = new PointF();
            ptOut.X = (float)(ConvertXPixelForDisplay(gch.XScale, (double)ptInPixels.X));
            ptOut.Y = (float)(ConvertYPixelForDisplay(gch.YScale, (double)ptInPixels.Y));
            return ptOut;
        }
#endregion
#region Draw

        /// <summary>
        /// Clips drawing to the plot inside a graphics container, so EndContainer undoes the clip
        /// and the smoothing and text settings the channel drawers change. An exception from any
        /// channel is written to the trace and ends drawing of the remaining channels for this
        /// paint, without propagating out of OnPaint.
        /// </summary>
        private void DrawChannels(Graphics graphics)
        {
            GraphicsContainer container = null;
            try
            {
                container = graphics.BeginContainer();
                // Set Rect To Clip To.
                Rectangle rc = PlotRectangle;
                graphics.SetClip(rc);
                foreach (GraphingChannelDATTool gch in m_Channels)
                {
                    if (gch.ChannelVisible == true)
                    {
                        if (gch.ChannelStyle == GraphingChannelDATTool.Style.Bars || gch.ChannelStyle == GraphingChannelDATTool.Style.Arrows)
                        {
                            DrawBarsAndArrows(graphics, gch);
                        }
                        else
                        {
                            DrawLinesAndMarkers(graphics, gch);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.ToString());

            }
            finally
            {
                graphics.EndContainer(container);
            }
        }

        /// <summary>
        /// When the channel shows thresholds, draws two dotted dark-red lines across the whole plot
        /// at the given pixels: vertical lines at the points' X for horizontal bar orientation,
        /// otherwise horizontal lines at their Y. The points must already be in display pixels.
        /// </summary>
        private void DrawAlarmThresholdLines(Graphics graphics, GraphingChannelXY gch, PointF alarmUpperPixels, PointF alarmLowerPixels)
        {
            Rectangle rc = PlotRectangle;

            if (gch.AlarmThresholdsVisible == true)
            {
                using (Pen p = new Pen(Color.DarkRed, 2.0F))
                {
                    p.DashStyle = DashStyle.Dot;
                    if (gch.BarOrientation == Orientation.Horizontal)
                    {
                        // Upper threshold line
                        PointF pt2a = new PointF(alarmUpperPixels.X, rc.Y + rc.Height);
                        PointF pt1a = new PointF(alarmUpperPixels.X, rc.Y);
                        graphics.DrawLine(p, pt1a, pt2a);

                        // Lower threshold line
                        PointF pt2 = new PointF(alarmLowerPixels.X, rc.Y + rc.Height);
                        PointF pt1 = new PointF(alarmLowerPixels.X, rc.Y);
                        graphics.DrawLine(p, pt1, pt2);

                    }
                    else
                    {
                        // Upper threshold line
                        PointF pt2a = new PointF(rc.X + rc.Width, alarmUpperPixels.Y);
                        PointF pt1a = new PointF(rc.X, alarmUpperPixels.Y);
                        graphics.DrawLine(p, pt2a, pt1a);

                        // Lower threshold line
                        PointF pt2 = new PointF(rc.X + rc.Width, alarmLowerPixels.Y);
                        PointF pt1 = new PointF(rc.X, alarmLowerPixels.Y);
                        graphics.DrawLine(p, pt2, pt1);
                    }
                }
            }
        }

        /// <summary>
        /// The first pass maps every non-NaN item to display pixels for markers. The second pass
        /// builds one rectangle per item from the zero baseline to the value, then fills bars or
        /// arrow polygons and outlines highlighted items. A NaN item keeps a zero-height rectangle
        /// at its time, so bars[i] and anchors[i] always belong to item i.
        /// </summary>
        private void DrawBarsAndArrows(Graphics graphics, GraphingChannelDATTool gch)
        {
            Rectangle rc = PlotRectangle;
            graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;

            double xScale = rc.Width / (gch.XScale.SpanUnits.TotalMilliseconds);
            double yScale = rc.Height / gch.YScale.SpanUnits;

            // Bars are axis-aligned rectangles, so HighSpeed is used whatever the control's
            // SmoothingMode is; the arrows branch switches back to it.
            graphics.SmoothingMode = SmoothingMode.HighSpeed;
            int nDataCount = gch.Count;
            RectangleF[] bars = new RectangleF[nDataCount];
            AnchorStyles[] anchors = new AnchorStyles[nDataCount];

            List<PointF> pts = new List<PointF>();
            List<string> labels = new List<string>();
            for (int i = 0; i < nDataCount; ++i)
            {
                DateTime X = gch[i].X;
                Double Y = gch[i].Y;

                if (!double.IsNaN(Y))
                {
                    PointF pt = new PointF((float)(rc.X + (X - gch.XScale.StartUnits).TotalMilliseconds * xScale), (float)(rc.Y + (Y - gch.YScale.StartUnits) * yScale));
                    pts.Add(ConvertForDisplay(gch, pt));
                    labels.Add(gch[i].Name);
                }
            }

            for (int i = 0; i < nDataCount; ++i)
            {
                PointF ptBaseLine = new PointF();
                PointF ptBarEnd = new PointF();
                bool foundBaseLineX = true;
                bool foundBarEnd = true;

                if (gch.BarOrientation == Orientation.Horizontal)
                {
                    throw new Exception("Horizonal Bars not supported with DateTime on X axis");
                }

                DateTime X = gch[i].X;

                // Currently base line is att 0V
                double Ybs = 0.0;

                if (!double.IsNaN(Ybs))
                {
                    // The baseline is value 0 mapped through the same scale, so with a reversed Y
                    // scale it flips along with the data.
                    PointF pt = new PointF((float)(rc.X + (X - gch.XScale.StartUnits).TotalMilliseconds * xScale), (float)(rc.Y + (Ybs - gch.YScale.StartUnits) * yScale));
                    ptBaseLine = ConvertForDisplay(gch, pt);
                }

                DateTime Xbe = gch[i].X;
                double Ybe = gch[i].Y;
                {
                    if (double.IsNaN(Ybe))
                    {
                        if (double.IsNaN(Ybe))
                        {
                            foundBarEnd = false;
                        }
                    }
                    else
                    {
                        PointF pt = new PointF((float)(rc.X + (Xbe - gch.XScale.StartUnits).TotalMilliseconds * xScale), (float)(rc.Y + (Ybe - gch.YScale.StartUnits) * yScale));
                        ptBarEnd = ConvertForDisplay(gch, pt);
                    }
                }

                RectangleF recBar = new RectangleF(0, 0, 0, 0);
                AnchorStyles anchor = AnchorStyles.None;
                if (gch.BarOrientation == Orientation.Horizontal && foundBaseLineX)
                {
                    throw new Exception("Horizonal Bars not supported with DateTime on X axis");
                }
                else if (gch.BarOrientation == Orientation.Vertical && foundBaseLineX)
                {
                    // Each bar is BarThickness pixels wide and centred on the item's time. The
                    // rectangle runs from whichever of baseline and value end is higher on screen,
                    // keeping its height non-negative. Example: baseline at pixel 200 and value at
                    // 120 gives Y 120, height 80, anchored Top; a value at 260 gives Y 200, height
                    // 60, anchored Bottom.
                    recBar.X = (ptBaseLine.X - gch.BarThickness / 2);
                    recBar.Width = gch.BarThickness;
                    anchor = AnchorStyles.Bottom;

                    if (foundBarEnd)
                    {
                        if (ptBarEnd.Y > ptBaseLine.Y)
                        {
                            anchor = AnchorStyles.Bottom;
                            recBar.Y = ptBaseLine.Y;
                            recBar.Height = ptBarEnd.Y - ptBaseLine.Y;
                        }
                        else
                        {
                            anchor = AnchorStyles.Top;
                            recBar.Y = ptBarEnd.Y;
                            recBar.Height = ptBaseLine.Y - ptBarEnd.Y;
                        }
                    }
                }
                bars[i] = recBar;
                anchors[i] = anchor;
            }

            // Render bars
            if (gch.ChannelStyle == GraphingChannelDATTool.Style.Bars)
            {
                using (SolidBrush b = new SolidBrush(gch.GraphColor))
                {
                    if (bars.Length > 0)
                    {
                        graphics.FillRectangles(b, bars);
                    }
                    if (gch.LabelsVisible == true)
                    {
                        SizeF szLabelOne = graphics.MeasureString("B101", this.Font);
                        using (SolidBrush textBrush = new SolidBrush(gch.LabelColor))
                        {
                            for (int i = 0; i < bars.Length; ++i)
                            {
                                RectangleF bar = bars[i];
                                // Markers are filled squares with sides of twice MarkerSize,
                                // centred on each point.
                                float ptRadius = gch.MarkerSize;

                                // Draw marker in centre of label
                                using (SolidBrush pointBrush = new SolidBrush(gch.GraphColor))
                                {
                                    foreach (PointF pt in pts)
                                    {
                                        RectangleF rectPt = new RectangleF(pt.X - ptRadius, pt.Y - ptRadius, 2 * ptRadius, 2 * ptRadius);
                                        graphics.FillRectangle(pointBrush, rectPt);
                                    }
                                }

                                // Labels start 3 pixels right of the bar and 1 pixel above its top
                                // edge.
                                float labelX = bar.Right + 3;
                                float labelY = (bar.Top - 1);
                                using (StringFormat stringFormat = new StringFormat())
                                {
                                    if (this.m_VerticalText)
                                    {
                                        stringFormat.FormatFlags = StringFormatFlags.DirectionVertical;
                                    }

                                    if (!double.IsNaN(gch[i].Y))
                                        graphics.DrawString(gch[i].Name, m_BeaconNameFont, textBrush, new PointF(labelX, labelY), stringFormat);
                                }
                            }
                        }
                    }
                }
            }
            else if (gch.ChannelStyle == GraphingChannelDATTool.Style.Arrows)
            {
                graphics.SmoothingMode = m_SmoothingMode;
                int nArrowFeatherSize = gch.BarThickness;

                using (SolidBrush b = new SolidBrush(gch.GraphColor))
                {
                    SizeF szLabelOne = graphics.MeasureString("B101", this.Font);
                    for (int i = 0; i < bars.Length; ++i)
                    {
                        AnchorStyles anchor = anchors[i];
                        RectangleF bar = bars[i];
                        if (!bar.IsEmpty)
                        {
                            // The arrow head width tri is twice BarThickness but never more than
                            // the bar's width. For a Left anchor the tip sits at the middle of the
                            // left edge and the barbs reach tri/2 above and below the shaft; Right
                            // mirrors this on the right edge.
                            float yMid = (bar.Top + bar.Bottom) / 2.0f;
                            PointF[] pt = new PointF[7];
                            float tri = 2 * nArrowFeatherSize;
                            if (tri > bar.Width)
                            {
                                tri = bar.Width;
                            }
                            if (anchor == AnchorStyles.Left)
                            {
                                pt[0] = new PointF(bar.Left, yMid);
                                pt[1] = new PointF(bar.Left + tri, bar.Top - tri / 2.0f);
                                pt[2] = new PointF(bar.Left + tri, bar.Top);
                                pt[3] = new PointF(bar.Right, bar.Top);
                                pt[4] = new PointF(bar.Right, bar.Bottom);
                                pt[5] = new PointF(bar.Left + tri, bar.Bottom);
                                pt[6] = new PointF(bar.Left + tri, bar.Bottom + tri / 2.0f);
                            }
                            else if (anchor == AnchorStyles.Right)
                            {
                                pt[0] = new PointF(bar.Right, yMid);
                                pt[1] = new PointF(bar.Right - tri, bar.Top - tri / 2.0f);
                                pt[2] = new PointF(bar.Right - tri, bar.Top);
                                pt[3] = new PointF(bar.Left, bar.Top);
                                pt[4] = new PointF(bar.Left, bar.Bottom);
                                pt[5] = new PointF(bar.Right - tri, bar.Bottom);
                                pt[6] = new PointF(bar.Right - tri, bar.Bottom + tri / 2.0f);
                            }
                            else if (anchor == AnchorStyles.Top || anchor == AnchorStyles.Bottom)
                            {
                                float xMid = (bar.Left + bar.Right) / 2.0f;
                                float triV = Math.Min(2.0f * nArrowFeatherSize, bar.Height);
                                float tip = (anchor == AnchorStyles.Top) ? bar.Top : bar.Bottom;
                                float tail = (anchor == AnchorStyles.Top) ? bar.Bottom : bar.Top;
                                float neck = (anchor == AnchorStyles.Top) ? bar.Top + triV : bar.Bottom - triV;
                                pt[0] = new PointF(xMid, tip);
                                pt[1] = new PointF(bar.Left - triV / 2.0f, neck);
                                pt[2] = new PointF(bar.Left, neck);
                                pt[3] = new PointF(bar.Left, tail);
                                pt[4] = new PointF(bar.Right, tail);
                                pt[5] = new PointF(bar.Right, neck);
                                pt[6] = new PointF(bar.Right + triV / 2.0f, neck);
                            }

                            graphics.FillPolygon(b, pt);

                        }

                        if (gch.LabelsVisible == true && !double.IsNaN(gch[i].Y))
                        {
                            using (SolidBrush textBrush = new SolidBrush(gch.LabelColor))
                            {
                                // Arrow labels are drawn for every item with a value, and always
                                // horizontally, because VerticalText is not applied here.
                                float labelX = bar.Right + 3;
                                float labelY = (bar.Top - 1);

                                graphics.DrawString(gch[i].Name, m_BeaconNameFont, textBrush, new PointF(labelX, labelY));
                            }
                        } // if (gch.LabelsVisible == true)

                    } // for (int i = 0; i < bars.Length; ++i)
                } // using (SolidBrush b = new SolidBrush(gch.GraphColor))
            }


            // Draw the highlight border
            for (int ii = 0; ii < bars.Length; ii++)
            {
                // A highlighted item gets a band across the control, inset 2 pixels at each side,
                // running from 2 pixels above the bar's top to 1 pixel below its bottom, in
                // HighlightGraphColor.
                if (gch[ii].Highlighed == true)
                {
                    Rectangle rbBorder = Rectangle.Round(bars[ii]);
                    rbBorder.Y -= 2;
                    rbBorder.Height += 3;
                    rbBorder.X = ClientRectangle.Left + 2;
                    rbBorder.Width = ClientRectangle.Width - 4;
                    using (Pen p = new Pen(gch.HighlightGraphColor, 1.0f))
                    {
                        graphics.DrawRectangle(p, rbBorder);
                    }
                }
            }

            return;
        }

        /// <summary>
        /// NaN items are dropped before drawing, so a line joins the points on either side of a gap
        /// instead of breaking. Markers and labels are drawn for every remaining point.
        /// </summary>
        private void DrawLinesAndMarkers(Graphics graphics, GraphingChannelDATTool gch)
        {
            // First render line into graphics

            graphics.SmoothingMode = m_SmoothingMode;
            graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;

            Rectangle rc = PlotRectangle;
            double xScale = rc.Width / (gch.XScale.SpanUnits.TotalMilliseconds);         // Scale to convert from X datatype to pixels
            double yScale = rc.Height / (gch.YScale.SpanUnits);

            int nPoints = gch.Count;

            List<PointF> pts = new List<PointF>();
            List<string> labels = new List<string>();
            for (int i = 0; i < nPoints; i++)
            {
                DateTime X = gch[i].X;
                Double Y = gch[i].Y;

                if (!double.IsNaN(Y))
                {
                    PointF pt = new PointF((float)(rc.X + (X - gch.XScale.StartUnits).TotalMilliseconds * xScale), (float)(rc.Y + (Y - gch.YScale.StartUnits) * yScale));
                    pts.Add(ConvertForDisplay(gch, pt));
                    labels.Add(gch[i].Name);
                }
            }

            if (gch.ChannelStyle == GraphingChannelDATTool.Style.Lines || gch.ChannelStyle == GraphingChannelDATTool.Style.LinesAndMarkers)
            {
                // DrawLines needs at least two points, so a channel with a single valid item shows
                // nothing in the Lines style.
                if (pts.Count > 1)
                {
                    using (Pen p = new Pen(gch.GraphColor, gch.LineWidth))
                    {
                        graphics.DrawLines(p, pts.ToArray());
                    }
                }
            }

            // Draw points
            if ((gch.ChannelStyle == GraphingChannelDATTool.Style.Markers) || gch.ChannelStyle == GraphingChannelDATTool.Style.LinesAndMarkers)
            {
                float ptRadius = gch.MarkerSize;
                using (SolidBrush pointBrush = new SolidBrush(gch.GraphColor))
                {
                    foreach (PointF pt in pts)
                    {
                        RectangleF rectPt = new RectangleF(pt.X - ptRadius, pt.Y - ptRadius, 2 * ptRadius, 2 * ptRadius);
                        graphics.FillRectangle(pointBrush, rectPt);
                    }
                }
            }

            if (gch.LabelsVisible == true)
            {
                using (SolidBrush b = new SolidBrush(gch.LabelColor))
                {
                    // Label height is measured with the control's Font, while the text is drawn in
                    // m_BeaconNameFont. Each label starts MarkerSize pixels right of its point and
                    // is centred vertically by that measured height.
                    SizeF sz = graphics.MeasureString("B101", this.Font);
                    for (int i = 0; i < pts.Count; ++i)
                    {
                        PointF pt = pts[i];
                        float x = pt.X + gch.MarkerSize;
                        float y = pt.Y - sz.Height / 2;
                        using (StringFormat stringFormat = new StringFormat())
                        {

                        if (this.m_VerticalText)
                        {
                            stringFormat.FormatFlags = StringFormatFlags.DirectionVertical;
                        }


                        graphics.DrawString(labels[i], m_BeaconNameFont, b, new PointF(x, y), stringFormat);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Fills the plot with a vertical gradient from TopColor at the top to BottomColor at the
        /// bottom, or with a solid fill when the two are equal.
        /// </summary>
        private void DrawBackground(Graphics graphics)
        {
            Rectangle rc = PlotRectangle;
            if (TopColor != BottomColor)
            {
                using (LinearGradientBrush lb = new LinearGradientBrush(new Point(rc.X, rc.Y), new Point(rc.X, rc.Y + rc.Height), TopColor, BottomColor))
                {
                    graphics.FillRectangle(lb, rc);
                }
            }
            else
            {
                using (SolidBrush lb = new SolidBrush(TopColor))
                {
                    graphics.FillRectangle(lb, rc);
                }
            }
        }

        /// <summary>
        /// Draws grid lines for each channel whose grid is visible, at the marker positions its
        /// scales have already computed, mirrored for reversed scales: dashed for major markers,
        /// dotted for semi-major ones, and none for other styles. Channels sharing a scale draw the
        /// same lines more than once.
        /// </summary>
        private void DrawGrid(Graphics graphics)
        {
            // Draw the axis
            if (GridVisible == true)
            {
                Rectangle rc = PlotRectangle;
                using (Pen axisPen = new Pen(m_AxisColor, 1.0f))
                {
                    using (Pen majorGridPen = new Pen(m_MajorGridColor, 1.0f))
                    {
                        using (Pen semiGridPen = new Pen(m_SemiMajorGridColor, 1.0f))
                        {
                            majorGridPen.DashStyle = DashStyle.Dash;
                            semiGridPen.DashStyle = DashStyle.Dot;
                            foreach (GraphingChannelDATTool gch in m_Channels)
                            {
                                if (gch.GridVisible == true)
                                {
                                    foreach (MarkerInfo_DateTime markerInfo in gch.XScale.MarkerInfo)
                                    {
                                        double newDistance = ConvertXPixelForDisplay(gch.XScale, markerInfo.Pixels);
                                        float xPixels = (float)newDistance;
                                        PointF pt2 = new PointF(xPixels, rc.Y + rc.Height);
                                        PointF pt1 = new PointF(xPixels, rc.Y);
                                        // Based on info given during recursion, determine which pen to use
                                        if (markerInfo.Style == MarkerStyle.Major)
                                        {
                                            graphics.DrawLine(majorGridPen, pt1, pt2);
                                        }
                                        else if (markerInfo.Style == MarkerStyle.SemiMajor)
                                        {
                                            graphics.DrawLine(semiGridPen, pt1, pt2);
                                        }
                                    }
                                    foreach (MarkerInfo_Base10Legend markerInfo in gch.YScale.MarkerInfo)
                                    {
                                        double newDistance = ConvertYPixelForDisplay(gch.YScale, markerInfo.Pixels);
                                        float yPixels = (float)newDistance;
                                        PointF pt2 = new PointF(rc.X + rc.Width, yPixels);
                                        PointF pt1 = new PointF(rc.X, yPixels);
                                        // When the channel forces it, the zero line is drawn with
                                        // the axis pen; rounding to 8 decimals lets a marker
                                        // computed as 1e-12 still count as zero. Otherwise the
                                        // marker's style picks the pen.
                                        if (Math.Round(markerInfo.Units, 8) == 0.0 && gch.ForceY0GridLineVisible == true)
                                        {
                                            graphics.DrawLine(axisPen, pt1, pt2);
                                        }
                                        // Based on info given during recursion, determine which pen to use
                                        else if (markerInfo.Style == MarkerStyle.Major)
                                        {
                                            graphics.DrawLine(majorGridPen, pt1, pt2);
                                        }
                                        else if (markerInfo.Style == MarkerStyle.SemiMajor)
                                        {
                                            graphics.DrawLine(semiGridPen, pt1, pt2);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

#endregion
#region Event - old code.
        private void XScaleChangedEvent(object sender, ScaleChangedEventArgs ea)
        {
            // Refresh repaints at once, where Invalidate only queues a repaint.
            this.Refresh();
        }

        private void YScaleChangedEvent(object sender, ScaleChangedEventArgs ea)
        {
            this.Refresh();
        }
#endregion



        /// <summary>
        /// Container that owns the context menu; Dispose releases it.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
        private System.Windows.Forms.ToolStripMenuItem zoomToFitToolStripMenuItem;

        /// <summary>
        /// Disposing components also releases the context menu and its item created in
        /// InitializeComponent; the label font is released too.
        /// </summary>
        protected override  void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            if (disposing)
            {
                m_BeaconNameFont.Dispose();
            }
            base.Dispose(disposing);
        }


        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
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
            this.contextMenuStrip1.Size = new System.Drawing.Size(124, 26);
            // 
            // zoomToFitToolStripMenuItem
            // 
            this.zoomToFitToolStripMenuItem.Name = "zoomToFitToolStripMenuItem";
            this.zoomToFitToolStripMenuItem.Size = new System.Drawing.Size(123, 22);
            this.zoomToFitToolStripMenuItem.Text = "Restore View";
            this.zoomToFitToolStripMenuItem.Click += new System.EventHandler(this.zoomToFitToolStripMenuItem_Click);
            // 
            // ViewPortXY
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.Black;
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "ViewPortXY";
            this.Size = new System.Drawing.Size(329, 280);
            this.contextMenuStrip1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
