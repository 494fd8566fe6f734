/*
 * A Windows Forms control that plots one or more channels of time-stamped values, with DateTime on
 * the horizontal axis and double values on the vertical axis. AddChannel stores a channel and
 * subscribes to its X and Y scale change events, so any scale edit repaints the control. Painting
 * runs DrawBackground from OnPaintBackground, then DrawGrid and DrawChannels from OnPaint. Each
 * drawing step maps data units to pixels from the scale's StartUnits and SpanUnits, then mirrors
 * the result through ConvertXPixelForDisplay or ConvertYPixelForDisplay when a scale is reversed.
 * The mouse handlers map the pointer back into data units for hit tests and raise the matching
 * events. They also track a left-drag rectangle in m_DragRect, and on release they rewrite each
 * scale's start and span. ZoomToFit, which the Restore View menu item calls, recomputes the scales
 * from the data.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Diagnostics;
using System.Timers;

namespace Ixmebex.UIControls
{
    /// <summary>
    /// Holds the channel list and all view state. Every setter that changes appearance calls
    /// Invalidate, so several changes in a row produce one repaint instead of one each.
    /// </summary>
    public class ViewPortWithDateTime : UserControl
    {
        /// <summary>
        /// Applied to the Graphics at the start of OnPaint and again by DrawLinesAndMarkers and the
        /// arrow branch. Bars are always filled with HighSpeed, whatever this value is.
        /// </summary>
        private SmoothingMode m_SmoothingMode = SmoothingMode.HighSpeed;

        /// <summary>
        /// Passed as both flags to ZoomToFit when Restore View is clicked. When false, data-derived
        /// ranges are not written, but channels that use preferred units are still reset to them
        /// and ViewChangedEvent is still raised.
        /// </summary>
        private bool m_bZoomToFitOnRestore = false;
        /// <summary>
        /// X and Y are set on a left press inside the plot area, and Width and Height follow the
        /// mouse. Width and Height go negative when the user drags up or left, so every reader
        /// passes this through Normalize first. The rectangle is reset to Empty on any left
        /// release.
        /// </summary>
        private Rectangle m_DragRect = Rectangle.Empty;
        /// <summary>
        /// True only between a left press inside the plot rectangle (while the control holds
        /// capture) and the next left release. It gates both the focus rectangle drawn in OnPaint
        /// and the zoom applied in OnMouseUp.
        /// </summary>
        private bool m_bZoomRectDrag = false;

        /// <summary>
        /// When set, mouse down, move and up return straight after their base calls: no hit tests,
        /// no cursor change, no zoom and no context menu. OnMouseLeave still raises its clearing
        /// events.
        /// </summary>
        private bool m_bDisableUserInteraction = false;

        /// <summary>
        /// Read only when Bars-style channels place their labels: false puts the label one pixel
        /// above the bar top, true one pixel above the bar bottom. Arrow labels always use the top.
        /// </summary>
        private bool m_bAlternateLabelPosition = false;

        /// <summary>
        /// With a HitTestEventEvent subscriber attached, the hover and click loops run HitTestEvent
        /// against the first visible, non-empty channel only and then stop. This flag also enables
        /// MouseXMovedEvent.
        /// </summary>
        private bool m_bHitTestEvents;
        /// <summary>
        /// Turns on the HitTestInfo path, which reports the time and value of the first point near
        /// the mouse through HitTestInfoEvent and HitTestExtraInfoEvent.
        /// </summary>
        private bool m_bHitTestInfo;
        /// <summary>
        /// Turns on the list hit test, which collects every nearby point of each channel into one
        /// list passed to HitTestInfoListEvent.
        /// </summary>
        private bool m_bHitTestInfoList;

        /// <summary>
        /// The colours at the top and bottom of the background. The constructor sets both to black,
        /// so DrawBackground takes the solid-fill branch unless a caller makes them differ.
        /// </summary>
        private Color m_TopColor = Color.Blue;
        private Color m_BottomColor = Color.DarkBlue;

        /// <summary>
        /// Pens for Major and SemiMajor grid marks. Major lines are dashed and SemiMajor lines
        /// dotted (see DrawGrid). AxisColor draws the solid zero line on Y.
        /// </summary>
        private Color m_MajorGridColor = Color.FromArgb(55, 55, 55);
        private Color m_SemiMajorGridColor = Color.FromArgb(35, 35, 35);
        private Color m_AxisColor = Color.SteelBlue;
        /// <summary>
        /// Used for every point label, while label heights are measured with this.Font. Changing
        /// Font alone does not change how the labels look.
        /// </summary>
        private Font m_BeaconNameFont = new Font("Arial", 7.5f);

        /// <summary>
        /// Draw order is list order, so later channels paint over earlier ones. When ZoomToFit
        /// combines ranges, it writes them to the scales of the entry at index 0.
        /// </summary>
        private List<GraphingChannelWithDateTime> m_Channels = new List<GraphingChannelWithDateTime>();

        private bool m_bGridVisible = true;
        /// <summary>
        /// Defaults to true. While HitTestEvents is off, this makes the info events fire on every
        /// hover or click for the first visible, non-empty channel, even when nothing is hit; in
        /// that case xInfo and yInfo are empty strings.
        /// </summary>
        private bool m_HitTestCompatiblityMode = true;

        /// <summary>
        /// Property setters run before InitializeComponent, so their Invalidate calls land on a
        /// handle-less control; the visual defaults are applied again afterwards.
        /// </summary>
        public ViewPortWithDateTime()
        {
            // Double buffering keeps the frequent Invalidate calls during a drag from flickering.
            this.DoubleBuffered = true;
            this.DisableContextMenu = false;
            this.GridVisible = true;
            InitializeComponent();

            this.DoubleBuffered = true;
            this.BackColor = Color.Black;
            // Equal top and bottom colours make DrawBackground use a plain SolidBrush rather than
            // a gradient.
            m_TopColor = Color.Black;
            m_BottomColor = Color.Black;
            // This font draws the design-mode note and is measured for label heights. Point labels
            // themselves use m_BeaconNameFont.
            this.Font = new System.Drawing.Font("Arial", 8F, System.Drawing.FontStyle.Regular);
        }
        /// <summary>
        /// xInfo is the point's time of day and yInfo its value, both via ToString. Both are empty
        /// strings when compatibility mode reports no hit, or when the mouse leaves.
        /// </summary>
        public delegate void HitTestInfoDelegate(string xInfo, string yInfo);
        /// <summary>
        /// Adds the point's Status as descr and the channel's Name as chname. chname is filled even
        /// when no point is hit.
        /// </summary>
        public delegate void HitTestExtraInfoDelegate(string xInfo, string yInfo, string descr, string chname);
        public delegate void ViewChangedDelegate(object sender, EventArgs args);
        /// <summary>
        /// Raised at the end of a successful ZoomToFit and after every left-button release, whether
        /// or not the drag was large enough to zoom.
        /// </summary>
        public event ViewChangedDelegate ViewChangedEvent;
        public event HitTestInfoDelegate HitTestInfoEvent;
        public event HitTestExtraInfoDelegate HitTestExtraInfoEvent;

        /// <summary>
        /// type carries the matched point's Name and descr its Status. Both are empty when the
        /// matched point has no name, and when the mouse leaves the control.
        /// </summary>
        public delegate void HitTestEventDelegate(string type, string descr);
        public event HitTestEventDelegate HitTestEventEvent;

        /// <summary>
        /// Receives the mouse X in client pixels on hover and click, and -1 when the mouse leaves.
        /// </summary>
        public delegate void MouseXMovedDelegate(int xPos);
        public event MouseXMovedDelegate MouseXMovedEvent;

        /// <summary>
        /// Each array holds four strings: time of day, value, point name and status, in that order.
        /// </summary>
        public delegate void HitTestInfoListDelegate(List<string[]> InfoList);
        public event HitTestInfoListDelegate HitTestInfoListEvent;

        public bool ZoomToFitOnRestore
        {
            get { return m_bZoomToFitOnRestore; }
            set { m_bZoomToFitOnRestore = value; }
        }

        /// <summary>
        /// OnMouseLeave writes -1 straight to the backing fields, so leaving the control does not
        /// run these setters.
        /// </summary>
        public int XCursor
        {
            get { return m_XCursor; }
            set { m_XCursor = value; this.Invalidate(); }
        }
        public int YCursor
        {
            get { return m_YCursor; }
            set { m_YCursor = value; this.Invalidate(); }
        }

        private int m_XCursor = -1;
        private int m_YCursor = -1;

        public bool HitTestEvents
        {
            get { return m_bHitTestEvents; }
            set { m_bHitTestEvents = value; this.Invalidate(); }
        }
        public bool HitTestInformation
        {
            get { return m_bHitTestInfo; }
            set { m_bHitTestInfo = value; this.Invalidate(); }
        }
        public bool HitTestInfoList
        {
            get { return m_bHitTestInfoList; }
            set { m_bHitTestInfoList = value; this.Invalidate(); }
        }
        /// <summary>
        /// Read together with HitTestEvents and HitTestInformation in the mouse handlers. See the
        /// field comment for the effect of leaving it true.
        /// </summary>
        public bool HitTestCompatiblityMode
        {
            get { return m_HitTestCompatiblityMode; }
            set { m_HitTestCompatiblityMode = value; this.Invalidate(); }
        }

        public bool AlternateLabelPosition
        {
            get { return m_bAlternateLabelPosition; }
            set { m_bAlternateLabelPosition = value; }
        }

        public bool DisableUserInteraction
        {
            get { return m_bDisableUserInteraction; }
            set { m_bDisableUserInteraction = value; Invalidate(); }
        }
        /// <summary>
        /// When true, a right-click inside the control shows nothing. The menu's only item is
        /// Restore View.
        /// </summary>
        public bool DisableContextMenu { get; set; }
        public bool GridVisible
        {
            get { return m_bGridVisible; }
            set { m_bGridVisible = value; Invalidate(); }
        }
        public SmoothingMode SmoothingMode
        {
            get { return m_SmoothingMode; }
            set { m_SmoothingMode = value; Invalidate(); }
        }

        /// <summary>
        /// The plot area equals the whole client rectangle, so its X and Y are zero and plot pixels
        /// are client pixels. Every unit-to-pixel conversion and every mirror takes its origin and
        /// size from here.
        /// </summary>
        public Rectangle PlotRectangle
        {
            // this gets the 'inner' graphing area to plot the channel on
            get
            {
                return this.ClientRectangle;
            }
        }
        public Color TopColor
        {
            get { return m_TopColor; }
            set { m_TopColor = value; Invalidate(); }
        }
        public Color BottomColor
        {
            get { return m_BottomColor; }
            set { m_BottomColor = value; Invalidate(); }
        }
        public Color MajorGridColor
        {
            get { return m_MajorGridColor; }
            set { m_MajorGridColor = value; Invalidate(); }
        }
        public Color SemiMajorGridColor
        {
            get { return m_SemiMajorGridColor; }
            set { m_SemiMajorGridColor = value; Invalidate(); }
        }
        public Color AxisColor
        {
            get { return m_AxisColor; }
            set { m_AxisColor = value; Invalidate(); }
        }
        /// <summary>
        /// The last position seen by mouse down or move, in client pixels. It is handed to all
        /// three hit tests.
        /// </summary>
        private Point m_MouseHoverPoint = new Point(0, 0);

        #region Interface
        /// <summary>
        /// No duplicate check is made. Adding the same channel twice draws it twice and subscribes
        /// twice, and each RemoveChannel call then takes off only one subscription and one list
        /// entry.
        /// </summary>
        public void AddChannel(GraphingChannelWithDateTime ch)
        {
            m_Channels.Add(ch);
            ch.XScale.ScaleChangedEvent += new Scale_DateTime.ScaleChangedDelegate(OnXScaleChangedEvent);
            ch.YScale.ScaleChangedEvent += new Scale_Base10.ScaleChangedDelegate(OnYScaleChangedEvent);

            Invalidate();
        }

        /// <summary>
        /// Only invalidates, so a burst of scale changes (start, then span) merges into one
        /// repaint.
        /// </summary>
        private void OnXScaleChangedEvent(object sender, ScaleChangedEventArgs ea)
        {
            Invalidate();
        }
        private void OnYScaleChangedEvent(object sender, ScaleChangedEventArgs ea)
        {
            Invalidate();
        }

        /// <summary>
        /// Finds the first channel with this UID through GetChannel and does nothing if there is
        /// none. Unsubscribing with a new delegate instance works because delegates compare equal
        /// when their target and method match.
        /// </summary>
        public void RemoveChannel(int uid)
        {
            var ch = GetChannel(uid);
            if (ch != null)
            {
                ch.XScale.ScaleChangedEvent -= new Scale_DateTime.ScaleChangedDelegate(OnXScaleChangedEvent);
                ch.YScale.ScaleChangedEvent -= new Scale_Base10.ScaleChangedDelegate(OnYScaleChangedEvent);

                m_Channels.Remove(ch);
                Invalidate();
            }
        }
        /// <summary>
        /// Detaches the scale handlers from every channel before clearing, so scales that outlive
        /// the channels no longer invalidate this control.
        /// </summary>
        public void RemoveAllChannels()
        {
            foreach (var gc in m_Channels)
            {
                gc.XScale.ScaleChangedEvent -= new Scale_DateTime.ScaleChangedDelegate(OnXScaleChangedEvent);
                gc.YScale.ScaleChangedEvent -= new Scale_Base10.ScaleChangedDelegate(OnYScaleChangedEvent);
            }
            m_Channels.Clear();
            Invalidate();
        }

        /// <summary>
        /// Returns the first channel, in add order, whose Name matches by string.Equals, which is
        /// ordinal and case-sensitive. Returns null when none matches.
        /// </summary>
        public GraphingChannelWithDateTime GetChannel(string name)
        {
            foreach (GraphingChannelWithDateTime ch in m_Channels)
            {
                if (ch.Name.Equals(name))
                {
                    return ch;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the first channel in add order whose UID equals uid, or null.
        /// </summary>
        public GraphingChannelWithDateTime GetChannel(int uid)
        {
            foreach (GraphingChannelWithDateTime ch in m_Channels)
            {
                if (ch.UID == uid)
                {
                    return ch;
                }
            }
            return null;
        }

        /// <summary>
        /// Fits the scales to the data in two passes. The first pass finds the first visible,
        /// non-empty channel's X and Y scale objects and sets bMultiXScale or bMultiYScale when a
        /// later such channel holds the very same object (compared by reference). The second pass
        /// works per channel: a combining axis has its data or preferred range added into minx/maxx
        /// or miny/maxy, and any other axis has the channel's own scale fitted at once. The
        /// combined ranges get a margin and are written to the shared scales. The flags choose
        /// whether data-derived ranges are written.
        /// </summary>
        public void ZoomToFit(
            bool bDoitForX = true,
            bool bDoitForY = true
            )
        {
            // Every exception in the body, including the horizontal-bar one thrown below, is
            // swallowed by the empty catch. Scales written before the throw keep their new values,
            // ViewChangedEvent is skipped, and the Invalidate after the catch still runs.
            try
            {
                // With no channels the method returns from inside the try, so it neither
                // invalidates nor raises ViewChangedEvent.
                if (m_Channels.Count == 0)
                {
                    return;
                }
                Scale_DateTime firstXScale = null;
                Scale_Base10 firstYScale = null;
                bool bMultiXScale = false, bMultiYScale = false;
                // gather the info
                foreach (var ch in m_Channels)
                {
                    // Hidden or empty channels take no part in choosing the first scales or in
                    // setting the flags.
                    if (ch.ChannelVisible == false || ch.Count == 0)
                    {
                        continue;
                    }
                    if (firstXScale == null)
                    {
                        firstXScale = ch.XScale;
                    }
                    else if (firstXScale == ch.XScale)
                    {
                        bMultiXScale = true;
                    }
                    if (firstYScale == null)
                    {
                        firstYScale = ch.YScale;
                    }
                    else if (firstYScale == ch.YScale)
                    {
                        bMultiYScale = true;
                    }
                }
                // get the extant of data using PreferredX/YUnits if necessary
                DateTime minx = DateTime.MaxValue, maxx = DateTime.MinValue;
                // Each accumulator starts at the opposite extreme, so the first real value
                // replaces it. minx and maxx on the line above follow the same rule.
                double miny = double.MaxValue, maxy = double.MinValue;
                foreach (var ch in m_Channels)
                {
                    if (ch.ChannelVisible == false || ch.Count == 0)
                    {
                        continue;
                    }

                    // This channel's own extremes. They stay at the extremes when no point
                    // qualifies, and the bHasValid flags record whether any point did.
                    DateTime curminx = DateTime.MaxValue;
                    DateTime curmaxx = DateTime.MinValue;
                    double curminy = double.MaxValue;
                    double curmaxy = double.MinValue;
                    bool bHasValidX = false;
                    bool bHasValidY = false;

                    // Vertical bars and arrows are drawn up from Y = 0, so the Y extremes are
                    // seeded with 0 to keep zero in range. Values from 5 to 8 give curminy 0 and
                    // curmaxy 8.
                    if (ch.ChannelStyle == GraphingChannelWithDateTime.Style.Bars ||
                        ch.ChannelStyle == GraphingChannelWithDateTime.Style.Arrows)
                    {
                        if (ch.BarOrientation == Orientation.Horizontal)
                        {
                            // A horizontal bar channel throws here, and the catch below ends the
                            // whole fit at this channel.
                            curminx = curmaxx = DateTime.MinValue; // setup minx really far away
                            throw new System.Exception("Horizontal bars with DateTime on X axis dont mix");
                        }
                        else
                        {
                            curminy = curmaxy = 0; // set min/max Y to be 0
                        }
                    }
                    // Every point counts toward X, even one with a NaN Y. Only non-NaN Y values
                    // update the Y extremes and set bHasValidY, so a channel whose Y values are
                    // all NaN falls back to its preferred Y units below.
                    for (int i = 0; i < ch.Count; i++)
                    {
                        var point = ch[i];
                        if (point.X < curminx)
                        {
                            curminx = point.X;
                        }
                        if (point.X > curmaxx)
                        {
                            curmaxx = point.X;
                        }
                        bHasValidX = true;
                        if (!(double.IsNaN(point.Y)))
                        {
                            if (point.Y < curminy)
                            {
                                curminy = point.Y;
                            }
                            if (point.Y > curmaxy)
                            {
                                curmaxy = point.Y;
                            }
                            bHasValidY = true;
                        }
                    }

                    // On a combining X axis this channel adds either its preferred
                    // start..start+span or its data extremes into minx/maxx. The margin is added
                    // once, after the loop.
                    if (bMultiXScale && ch.XScale == firstXScale)
                    {
                        if ((bHasValidX == false) || (ch.UsePreferredXUnits == true))
                        {
                            // no data and/or not interested in data
                            if (ch.PreferredXStartUnits < minx)
                            {
                                minx = ch.PreferredXStartUnits;
                            }
                            if ((ch.PreferredXStartUnits+ch.PreferredXSpanUnits) > maxx)
                            {
                                maxx = ch.PreferredXStartUnits + ch.PreferredXSpanUnits;
                            }
                        }
                        else
                        {
                            if (curminx < minx)
                            {
                                minx = curminx;
                            }
                            if (curmaxx > maxx)
                            {
                                maxx = curmaxx;
                            }
                        }
                    }
                    else
                    {
                        // Fits this channel's own X scale to its data with a margin of one
                        // fiftieth of the span on each side. Example: data from 10:00:00 to
                        // 10:00:50 is a 50,000 ms span, giving a 1,000 ms margin, so the start is
                        // 09:59:59 and the span 52 s. The scale is written only when bDoitForX is
                        // set.
                        if ((bHasValidX == true) && (ch.UsePreferredXUnits == false))
                        {
                            // RTTIs varying from ~1ms (MPOS) to ~10s of secs (GAPS)
                            TimeSpan span = curmaxx - curminx;
                            // A single point, or points all at the same time, gives a zero span.
                            // It is raised to 1 ms, so the margin is 0.02 ms on each side.
                            if (span < TimeSpan.FromMilliseconds(1.0))
                            {
                                span = TimeSpan.FromMilliseconds(1.0); // set a min span of 1 msec just so we do not trigger any calc limits
                            }
                            double epsspan = span.TotalMilliseconds / 50.0; // needs to be 50 to give room for stroke thickness etc. NB Tried 60 but detail is lost
                            curminx = curminx - TimeSpan.FromMilliseconds(epsspan);
                            curmaxx = curmaxx + TimeSpan.FromMilliseconds(epsspan);
                            span = curmaxx - curminx;
                            if (bDoitForX)
                            {
                                ch.XScale.StartUnits = curminx;
                                ch.XScale.SpanUnits = span;
                            }
                        }
                        else
                        {
                            // Preferred units are applied with no margin, and whether or not
                            // bDoitForX is set.
                            ch.XScale.StartUnits = ch.PreferredXStartUnits;
                            ch.XScale.SpanUnits = ch.PreferredXSpanUnits;
                        }
                    }

                    // On a combining Y axis this channel adds either its preferred range or its
                    // data extremes into miny/maxy, the same way as X above.
                    if (bMultiYScale && ch.YScale == firstYScale)
                    {
                        if ((bHasValidY == false) || (ch.UsePreferredYUnits == true))
                        {
                            // no data and/or not interested in data
                            if (ch.PreferredYStartUnits < miny)
                            {
                                miny = ch.PreferredYStartUnits;
                            }
                            if ((ch.PreferredYStartUnits + ch.PreferredYSpanUnits) > maxy)
                            {
                                maxy = ch.PreferredYStartUnits + ch.PreferredYSpanUnits;
                            }
                        }
                        else
                        {
                            if (curminy < miny)
                            {
                                miny = curminy;
                            }
                            if (curmaxy > maxy)
                            {
                                maxy = curmaxy;
                            }
                        }
                    }
                    else
                    {
                        // Fits this channel's own Y scale. If the data span is below the first
                        // chosen Y scale's MinSpanUnits, both ends are pushed out by that amount,
                        // and then one fiftieth of the span is added at each end. Example: values
                        // 2 to 12 give span 10, and if MinSpanUnits does not exceed 10 the margin
                        // is 0.2, so the start is 1.8 and the span 10.4.
                        if ((bHasValidY == true) && (ch.UsePreferredYUnits == false))
                        {

                            double span = curmaxy - curminy;

                            // Example with MinSpanUnits 1 and a constant value 5: the ends become
                            // 4 and 6 (span 2), the margin is 0.04, and the result is start 3.96
                            // with span 2.08.
                            if (span < firstYScale.MinSpanUnits)
                            {
                                // SSBL can have 1min max travel on Y
                                curminy = curminy - firstYScale.MinSpanUnits;
                                curmaxy = curmaxy + firstYScale.MinSpanUnits;
                                span = curmaxy - curminy;
                            }
                            double epsspan = span / 50.0;
                            curminy = curminy - epsspan;
                            curmaxy = curmaxy + epsspan;
                            span = curmaxy - curminy;
                            if (bDoitForY)
                            {
                                ch.YScale.StartUnits = curminy;
                                ch.YScale.SpanUnits = span;
                            }
                        }
                        else
                        {
                            // As on X, preferred Y units are written unconditionally and without a
                            // margin.
                            ch.YScale.StartUnits = ch.PreferredYStartUnits;
                            ch.YScale.SpanUnits = ch.PreferredYSpanUnits;
                        }
                    }
                } 
                // update the X scales
                if (bMultiXScale)
                {
                    // The combined X range gets the same 1 ms floor and one-fiftieth margin. It is
                    // written to the shared X scale. Example: minx 10:00:00 and maxx 10:01:00
                    // give 60,000 ms, so the margin is 1,200 ms on each side.
                    TimeSpan span = maxx - minx;
                    if (span < TimeSpan.FromMilliseconds(1.0))
                    {
                        span = TimeSpan.FromMilliseconds(1.0); // set a min span of 1 msec just so we do not trigger any calc limits
                    }
                    double epsspan = span.TotalMilliseconds / 50.0; // needs to be 50 to give room for stroke thickness etc. NB Tried 60 but detail is lost
                    // we add a small margin and display just the combined X scale
                    minx = minx - TimeSpan.FromMilliseconds(epsspan);
                    maxx = maxx + TimeSpan.FromMilliseconds(epsspan);
                    span = maxx - minx;
                    if (bDoitForX)
                    {
                        firstXScale.StartUnits = minx;
                        firstXScale.SpanUnits = span;
                    }
                }
                // The combined Y range is widened by MinSpanUnits when too narrow, gets the
                // one-fiftieth margin and is written to the shared Y scale. miny and maxy are each
                // pushed out by MinSpanUnits, as in the single-scale case.
                if (bMultiYScale)
                {
                    double span = maxy - miny;
                    if (span < firstYScale.MinSpanUnits)
                    {
                        // SSBL can have 1min max travel on Y
                        miny = miny - firstYScale.MinSpanUnits;
                        maxy = maxy + firstYScale.MinSpanUnits;
                        span = maxy - miny;
                    }
                    double epsspan = span / 50.0;
                    // we add a small margin and display just the combined Y scale
                    miny = miny - epsspan;
                    maxy = maxy + epsspan;
                    span = maxy - miny;
                    if (bDoitForY)
                    {
                        firstYScale.StartUnits = miny;
                        firstYScale.SpanUnits = span;
                    }
                }
                // Reached only when the fit finished without an exception.
                if (ViewChangedEvent != null)
                {
                    ViewChangedEvent(this, EventArgs.Empty);
                }
            }
            catch
            {
            }
            // Runs after both normal completion and a swallowed exception, so partly applied
            // scales are still redrawn.
            this.Invalidate();
        }
        /// <summary>
        /// Places a value scale control against one edge of this control. Both use Bounds, so they
        /// must share a parent for the coordinates to match. A scale whose orientation does not
        /// suit the side (a vertical scale on Top or Bottom, a horizontal one on Left or Right) is
        /// left untouched, as is any other anchor value. Example: a viewport at (100, 20) sized
        /// 300x200 and a horizontal scale of height 30 with margins 10 and 15, anchored Bottom, get
        /// X 90, Width 325, Y 220 and Height 30.
        /// </summary>
        public void AlignScaleToSide(Scale_Base10 scale, AnchorStyles anchorSide)
        {
            Rectangle rc = this.Bounds;
            switch (anchorSide)
            {
                case AnchorStyles.Top:
                    {
                        if (scale.ScaleOrientation == Orientation.Vertical)
                        {
                            break;
                        }
                        Rectangle newbounds = new Rectangle();
                        // The scale starts its start margin to the left of the viewport and is
                        // wider by both margins, so its tick pixels line up with the plot's edges.
                        newbounds.X = rc.X - scale.ScaleStartMarginPixels;
                        newbounds.Width = scale.ScaleStartMarginPixels + rc.Width + scale.ScaleEndMarginPixels;
                        newbounds.Y = rc.Y - scale.Height;
                        newbounds.Height = scale.Height;
                        scale.Bounds = newbounds;
                    }
                    break;
                case AnchorStyles.Bottom:
                    {
                        if (scale.ScaleOrientation == Orientation.Vertical)
                        {
                            break;
                        }
                        Rectangle newbounds = new Rectangle();
                        newbounds.X = rc.X - scale.ScaleStartMarginPixels;
                        newbounds.Width = scale.ScaleStartMarginPixels + rc.Width + scale.ScaleEndMarginPixels;
                        newbounds.Y = rc.Y + rc.Height;
                        newbounds.Height = scale.Height;
                        scale.Bounds = newbounds;
                    }
                    break;
                case AnchorStyles.Left:
                    {
                        if (scale.ScaleOrientation == Orientation.Horizontal)
                        {
                            break;
                        }
                        Rectangle newbounds = new Rectangle();
                        // For vertical scales the margins extend above and below the viewport.
                        // Example: a viewport at Y 20 with height 200 and margins 10 and 15 gives
                        // Y 10 and Height 225, with X set to the viewport's left minus the scale
                        // width.
                        newbounds.Y = rc.Y - scale.ScaleStartMarginPixels;
                        newbounds.Height = scale.ScaleStartMarginPixels + rc.Height + scale.ScaleEndMarginPixels;
                        newbounds.X = rc.X - scale.Width;
                        newbounds.Width = scale.Width;
                        scale.Bounds = newbounds;
                    }
                    break;
                case AnchorStyles.Right:
                    {
                        if (scale.ScaleOrientation == Orientation.Horizontal)
                        {
                            break;
                        }
                        Rectangle newbounds = new Rectangle();
                        newbounds.Y = rc.Y - scale.ScaleStartMarginPixels;
                        newbounds.Height = scale.ScaleStartMarginPixels + rc.Height + scale.ScaleEndMarginPixels;
                        newbounds.X = rc.X + rc.Width;
                        newbounds.Width = scale.Width;
                        scale.Bounds = newbounds;
                    }
                    break;
            }

        }
        /// <summary>
        /// The same edge layout as the value-scale overload, applied to a time scale with identical
        /// arithmetic.
        /// </summary>
        public void AlignScaleToSide(Scale_DateTime scale, AnchorStyles anchorSide)
        {
            Rectangle rc = this.Bounds;
            switch (anchorSide)
            {
                case AnchorStyles.Top:
                    {
                        if (scale.ScaleOrientation == Orientation.Vertical)
                        {
                            break;
                        }
                        Rectangle newbounds = new Rectangle();
                        newbounds.X = rc.X - scale.ScaleStartMarginPixels;
                        newbounds.Width = scale.ScaleStartMarginPixels + rc.Width + scale.ScaleEndMarginPixels;
                        newbounds.Y = rc.Y - scale.Height;
                        newbounds.Height = scale.Height;
                        scale.Bounds = newbounds;
                    }
                    break;
                case AnchorStyles.Bottom:
                    {
                        if (scale.ScaleOrientation == Orientation.Vertical)
                        {
                            break;
                        }
                        Rectangle newbounds = new Rectangle();
                        newbounds.X = rc.X - scale.ScaleStartMarginPixels;
                        newbounds.Width = scale.ScaleStartMarginPixels + rc.Width + scale.ScaleEndMarginPixels;
                        newbounds.Y = rc.Y + rc.Height;
                        newbounds.Height = scale.Height;
                        scale.Bounds = newbounds;
                    }
                    break;
                case AnchorStyles.Left:
                    {
                        if (scale.ScaleOrientation == Orientation.Horizontal)
                        {
                            break;
                        }
                        Rectangle newbounds = new Rectangle();
                        newbounds.Y = rc.Y - scale.ScaleStartMarginPixels;
                        newbounds.Height = scale.ScaleStartMarginPixels + rc.Height + scale.ScaleEndMarginPixels;
                        newbounds.X = rc.X - scale.Width;
                        newbounds.Width = scale.Width;
                        scale.Bounds = newbounds;
                    }
                    break;
                case AnchorStyles.Right:
                    {
                        if (scale.ScaleOrientation == Orientation.Horizontal)
                        {
                            break;
                        }
                        Rectangle newbounds = new Rectangle();
                        newbounds.Y = rc.Y - scale.ScaleStartMarginPixels;
                        newbounds.Height = scale.ScaleStartMarginPixels + rc.Height + scale.ScaleEndMarginPixels;
                        newbounds.X = rc.X + rc.Width;
                        newbounds.Width = scale.Width;
                        scale.Bounds = newbounds;
                    }
                    break;
            }

        }
        /// <summary>
        /// Returns the first channel, in add order, whose ChannelContent equals c, or null.
        /// </summary>
        public GraphingChannelWithDateTime GetChannel(GraphingChannelWithDateTime.Content c)
        {
            foreach (GraphingChannelWithDateTime gc in m_Channels)
            {
                if (gc.ChannelContent == c)
                {
                    return gc;
                }
            }
            return null;
        }
        /// <summary>
        /// Changes only the first channel with matching content and does nothing when none matches.
        /// This method itself does not call Invalidate.
        /// </summary>
        public void SetChannelVisibility(GraphingChannelWithDateTime.Content c, bool bVisible)
        {
            GraphingChannelWithDateTime gc = GetChannel(c);
            if (gc != null)
            {
                gc.ChannelVisible = bVisible;
            }
        }
        #endregion

        #region Drawing
        /// <summary>
        /// The plot rectangle is the client rectangle, so every pixel mapping depends on the size
        /// and a resize must repaint everything.
        /// </summary>
        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            Invalidate();
        }
        /// <summary>
        /// The base is never called, so BackColor is not painted. The whole background comes from
        /// DrawBackground, which fills the plot rectangle that covers the client area.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
            // force channel draing to SynchWaveform/Gui, background NOT to allow Resize
            // i.e. ViewPort will now stay looking complete when drawn smaller than full Gui size.

            DrawBackground(e.Graphics);
        }
        /// <summary>
        /// At design time only an outline and a layout note are drawn. At run time the grid comes
        /// first, then the channels, then the drag rectangle, so the zoom box sits on top.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            var g = e.Graphics;
            if (DesignMode)
            {
                using (var pen = new Pen(Color.Red, 1.0f))
                {
                    Rectangle rc = this.ClientRectangle;
                    // Shrinking by one keeps the right and bottom edges of the outline inside the
                    // client area, since DrawRectangle covers width plus one pixels.
                    rc.Width -= 1;
                    rc.Height -= 1;
                    g.DrawRectangle(pen, rc);
                }
                Rectangle centerrect = this.ClientRectangle;
                centerrect.X = centerrect.X + 5;
                centerrect.Width = centerrect.Width - 10;
                centerrect.Y = centerrect.Y + 10;
                centerrect.Height = centerrect.Height - 20;
                g.DrawString("Note: To correctly align scales to viewport always use: ViewPort.AlignScaleToSide().", Font, Brushes.Orange, centerrect);

                return;
            }
            // DrawBarsAndArrows changes SmoothingMode on this same Graphics. DrawChannels restores
            // it through its container, so the drag rectangle is drawn with this mode.
            g.SmoothingMode = m_SmoothingMode;
            DrawGrid(g);
            DrawChannels(g);

            // Zoom rect box
            // m_bZoomRectDrag is only true during a left-mouse-drag zoom
            if (m_DragRect.IsEmpty == false && m_bZoomRectDrag)
            {
                // The drag can run up or left and give negative sizes. Normalize turns it into a
                // positive rectangle before drawing.
                Rectangle rc = Normalize(m_DragRect);
                ControlPaint.DrawFocusRectangle(g, rc, Color.Gray, Color.Black);
            }
        }

        /// <summary>
        /// Maps the mouse pixel into data units and returns the first point, in index order, within
        /// four pixels' worth of the mouse on both axes. deltax is ticks per pixel: a 10-minute
        /// span (6e9 ticks) over 300 pixels gives 2e7 ticks, so the X tolerance is about 8 s. The
        /// pixel is multiplied straight into units because the plot origin is at zero, and pixel 0
        /// maps to StartUnits, matching how points are drawn. A NaN Y never matches, since the
        /// comparison is false.
        /// </summary>
        private bool HitTestInfo(GraphingChannelWithDateTime gch, PointF mousePoint, out string xInfo, out string yInfo, out string descr, out string chname)
        {
            bool bFound = false;
            xInfo = string.Empty;
            yInfo = string.Empty;
            descr = string.Empty;
            chname = gch.Name;
            Rectangle rc = PlotRectangle;
            // need to work out the delta value/pixel for each channel
            double deltax = (double)gch.XScale.SpanUnits.Ticks / (double)rc.Width;
            double deltay = (double)gch.YScale.SpanUnits / (double)rc.Height;
            double mousex = mousePoint.X;
            if (gch.XScale.ReverseScale == true)
            {
                // A reversed scale mirrors the pixel about the plot centre, so with X 0 and width
                // 300 a pixel of 50 becomes 250 before conversion.
                mousex = 2 * rc.X + rc.Width - mousex;
            }
            mousex = (double)gch.XScale.StartUnits.Ticks + mousex * deltax;
            double mousey = mousePoint.Y;
            if (gch.YScale.ReverseScale == true)
            {
                mousey = 2 * rc.Y + rc.Height - mousey;
            }
            mousey = gch.YScale.StartUnits + mousey * deltay;

            int cnt = gch.Count;
            for (int i = 0; i < cnt; i++)
            {
                if (
                    (Math.Abs(mousex - gch[i].X.Ticks) < 4.0 * deltax) &&
                    (Math.Abs(mousey - gch[i].Y) < 4.0 * deltay)
                    )
                {
                    // found it
                    xInfo = gch[i].X.TimeOfDay.ToString();
                    // Only the time of day is reported for X, so points on different dates at the
                    // same clock time read alike.
                    yInfo = gch[i].Y.ToString();
                    descr = gch[i].Status;
                    bFound = true;
                    break;
                }
            }
            return bFound;
        }

        /// <summary>
        /// Like HitTestInfo, but it scans from the last point to the first and adds every match
        /// rather than stopping at the first. Matches are added only when the channel Name is
        /// non-empty. The caller passes one list for all channels, so entries from earlier channels
        /// are kept and the list grows with each channel tested.
        /// </summary>
        private bool HitTestInfoListChannel(GraphingChannelWithDateTime gch, PointF mousePoint, ref List<string[]> infolist)
        {
            bool bFound = false;
            Rectangle rc = PlotRectangle;
            int cnt = gch.Count;
            // need to work out the delta value/pixel for each channel
            double deltax = (double)gch.XScale.SpanUnits.Ticks / (double)rc.Width;
            double deltay = (double)gch.YScale.SpanUnits / (double)rc.Height;
            double mousex = mousePoint.X;
            if (gch.XScale.ReverseScale == true)
            {
                mousex = 2 * rc.X + rc.Width - mousex;
            }
            mousex = (double)gch.XScale.StartUnits.Ticks + mousex * deltax;
            double mousey = mousePoint.Y;
            if (gch.YScale.ReverseScale == true)
            {
                mousey = 2 * rc.Y + rc.Height - mousey;
            }
            mousey = gch.YScale.StartUnits + mousey * deltay;

            for (int i = cnt - 1; i >= 0; i--)
            {
                if (
                    (Math.Abs(gch[i].X.Ticks - mousex) < 4.0 * deltax) &&
                    (Math.Abs(gch[i].Y - mousey) < 4.0 * deltay) &&
                    (!string.IsNullOrEmpty(gch.Name))
                    )
                {
                    // found it

                    string[] singleInfo = { gch[i].X.TimeOfDay.ToString(), gch[i].Y.ToString(), gch[i].Name, gch[i].Status };
                    infolist.Add(singleInfo);

                    bFound = true;
                }
            }
            return bFound;
        }

        /// <summary>
        /// Matches on X alone, within four pixels' worth of ticks. Because it scans from the last
        /// index down, the highest-index point near the mouse column wins. A matched point with no
        /// name still returns true, with empty type and descr.
        /// </summary>
        private bool HitTestEvent(GraphingChannelWithDateTime gch, PointF mousePoint, out string type, out string descr)
        {
            bool bFound = false;
            type = string.Empty;
            descr = string.Empty;
            Rectangle rc = PlotRectangle;
            int cnt = gch.Count;
            // need to work out the delta value/pixel for each channel
            double deltax = (double)gch.XScale.SpanUnits.Ticks / (double)rc.Width;
            double deltay = (double)gch.YScale.SpanUnits / (double)rc.Height;
            double mousex = mousePoint.X;
            if (gch.XScale.ReverseScale == true)
            {
                mousex = 2 * rc.X + rc.Width - mousex;
            }
            mousex = (double)gch.XScale.StartUnits.Ticks + mousex * deltax;
            double mousey = mousePoint.Y;
            if (gch.YScale.ReverseScale == true)
            {
                mousey = 2 * rc.Y + rc.Height - mousey;
            }
            mousey = gch.YScale.StartUnits + mousey * deltay;

            for (int i = cnt - 1; i >= 0; i--)
            {
                if (Math.Abs(mousex - gch[i].X.Ticks) < 4.0 * deltax)
                {
                    // found it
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
                    bFound = true;
                    break;
                }
            }
            return bFound;
        }
        #endregion

        #region Mouse Interaction
        /// <summary>
        /// Runs the same hit-test sequence as a hover, then handles the button. The sequence runs
        /// in this order: event test, list test, info test. Zoom dragging and the context menu are
        /// reached only when the control holds mouse capture at this point.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            if (DisableUserInteraction)
            {
                return;
            }
            SetCursor(e.Location);
            m_MouseHoverPoint = e.Location;
            // MouseXMovedEvent fires only in event mode, before any channel is tested.
            if (HitTestEvents == true && MouseXMovedEvent != null)
            {
                MouseXMovedEvent(e.X);
            }
            var xInfo = string.Empty;
            var yInfo = string.Empty;
            var descr = string.Empty;
            var type = string.Empty;
            var chname = string.Empty;
            var Nhits = new List<string[]>();
            foreach (var gc in m_Channels)
            {
                if (gc.ChannelVisible == false)
                {
                    continue;
                }
                if (gc.Count == 0)
                {
                    continue;
                }
                // In event mode the loop stops after the first visible, non-empty channel whether
                // or not it matched, so later channels are never tested and the list and info
                // paths are skipped.
                if (HitTestEvents == true && HitTestEventEvent != null)
                {
                    if (HitTestEvent(gc, m_MouseHoverPoint, out type, out descr) == true)
                    {
                        HitTestEventEvent(type, descr);
                    }
                    break;
                }
                if (HitTestInfoList == true && HitTestInfoListEvent != null)
                {
                    if (HitTestInfoListChannel(gc, m_MouseHoverPoint, ref Nhits) == true)
                    {
                        HitTestInfoListEvent(Nhits);
                    }
                }
                // The info path runs when it is switched on, or in compatibility mode when event
                // mode is off. In compatibility mode the events fire for the first eligible
                // channel even without a hit, carrying empty strings, and the loop then ends.
                if (HitTestInformation == true || (HitTestEvents == false && HitTestCompatiblityMode == true))
                {
                    if (HitTestInfo(gc, m_MouseHoverPoint, out xInfo, out yInfo, out descr, out chname) == true || HitTestCompatiblityMode == true)
                    {
                        if (HitTestInfoEvent != null)
                        {
                            HitTestInfoEvent(xInfo, yInfo);
                        }
                        if (HitTestExtraInfoEvent != null)
                        {
                            HitTestExtraInfoEvent(xInfo, yInfo, descr, chname);
                        }
                        break;
                    }
                }
            }
            if (this.Capture == false)
            {
                // this happens when the mouse leaves the viewport
                return;
            }
            // sort out capture mode
            Point pt = e.Location;
            // A left press inside the plot starts a zoom drag at the press point. Width and Height
            // still hold zero from the last reset until the first move.
            if (e.Button == MouseButtons.Left)
            {
                if (this.PlotRectangle.Contains(pt))
                {
                    this.Capture = true;
                    m_bZoomRectDrag = true;
                    m_DragRect.X = pt.X;
                    m_DragRect.Y = pt.Y;
                }
            }
            else if (e.Button == MouseButtons.Right)
            {
                if (!DisableContextMenu)
                {
                    // The menu opens at the click position in client coordinates.
                    contextMenuStrip1.Show(this, new Point(e.X, e.Y));
                }
            }
        }
        /// <summary>
        /// Repeats the mouse-down hit testing on every move, so listeners see live point details.
        /// During a zoom drag it then stretches m_DragRect to the pointer and invalidates to redraw
        /// the box.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (DisableUserInteraction)
            {
                return;
            }
            SetCursor(e.Location);
            m_MouseHoverPoint = e.Location;
            if (HitTestEvents == true && MouseXMovedEvent != null)
            {
                MouseXMovedEvent(e.X);
            }
            var xInfo = string.Empty;
            var yInfo = string.Empty;
            var descr = string.Empty;
            var type = string.Empty;
            var chname = string.Empty;
            var Nhits = new List<string[]>();
            foreach (var gc in m_Channels)
            {
                if (gc.ChannelVisible == false)
                {
                    continue;
                }
                if (gc.Count == 0)
                {
                    continue;
                }
                if (HitTestEvents == true && HitTestEventEvent != null)
                {
                    if (HitTestEvent(gc, m_MouseHoverPoint, out type, out descr) == true)
                    {
                        HitTestEventEvent(type, descr);
                    }
                    break;
                }
                if (HitTestInfoList == true && HitTestInfoListEvent != null)
                {
                    if (HitTestInfoListChannel(gc, m_MouseHoverPoint, ref Nhits) == true)
                    {
                        HitTestInfoListEvent(Nhits);
                    }
                }
                if (HitTestInformation == true || (HitTestEvents == false && HitTestCompatiblityMode == true))
                {
                    if (HitTestInfo(gc, m_MouseHoverPoint, out xInfo, out yInfo, out descr, out chname) == true || HitTestCompatiblityMode == true)
                    {
                        if (HitTestInfoEvent != null)
                        {
                            HitTestInfoEvent(xInfo, yInfo);
                        }
                        if (HitTestExtraInfoEvent != null)
                        {
                            HitTestExtraInfoEvent(xInfo, yInfo, descr, chname);
                        }
                        break;
                    }
                }
            }
            if (this.Capture == false)
            {
                // this happens when the mouse leaves the viewport
                return;
            }
            if (this.Capture == false)
            {
                // this happens when the mouse leaves the viewport
                return;
            }
            // sort out capture mode
            Point pt = e.Location;
            Rectangle rc = this.ClientRectangle;
            Rectangle rcPlot = PlotRectangle;
            if (m_bZoomRectDrag)
            {
                // Width and Height can go negative when the pointer moves above or left of the
                // start point. Normalize handles that when the box is drawn and when zoom is
                // applied.
                m_DragRect.Width = pt.X - m_DragRect.X;
                m_DragRect.Height = pt.Y - m_DragRect.Y;
                Invalidate();
            }
        }

        /// <summary>
        /// Clears the hover listeners: the info and event delegates get empty strings and
        /// MouseXMovedEvent gets -1. These events fire even when user interaction is disabled.
        /// </summary>
        protected override void OnMouseLeave(EventArgs e)
        {
            if (HitTestInfoEvent != null)
            {
                HitTestInfoEvent(string.Empty, string.Empty);
            }
            if (HitTestEventEvent != null)
            {
                HitTestEventEvent(string.Empty, string.Empty);
            }
            if (MouseXMovedEvent != null)
            {
                MouseXMovedEvent(-1);
            }
            m_XCursor = -1;
            m_YCursor = -1;
            this.Invalidate();
            base.OnMouseLeave(e);
        }
        /// <summary>
        /// Releases capture and, on a left release after a drag larger than three pixels each way,
        /// zooms every channel's scales to the dragged area. It then clears the drag state, raises
        /// ViewChangedEvent and invalidates whether or not a zoom was applied.
        /// </summary>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            if (DisableUserInteraction)
            {
                return;
            }
            this.Capture = false;

            Rectangle rc = this.ClientRectangle;
            Rectangle rcPlot = PlotRectangle;
            if (e.Button == MouseButtons.Left)
            {
                if (m_bZoomRectDrag)
                {
                    Rectangle rcDrag = Normalize(m_DragRect);
                    if ((rcDrag.Width > 3) && (rcDrag.Height > 3))
                    {
                        // Visited marks scales already zoomed in this pass. Clearing it first
                        // means a scale object shared by several channels is set only once, by the
                        // first channel in list order that reaches it.
                        foreach (var gc in m_Channels)
                        {
                            gc.XScale.Visited = false;
                            gc.YScale.Visited = false;
                        }
                        foreach (var gc in m_Channels)
                        {
                            // The edges go through the reversal mirror, so a reversed axis zooms
                            // to the data under the box. rcDragLeft and rcDragRight hold the
                            // mirrored top and bottom, while rcDragTop and rcDragBottom hold the
                            // mirrored left and right.
                            rcDrag = Normalize(m_DragRect);
                            int rcDragLeft = this.ConvertYPixelForDisplay(gc.YScale, rcDrag.Top);
                            int rcDragRight = ConvertYPixelForDisplay(gc.YScale, rcDrag.Bottom);
                            int rcDragTop = ConvertXPixelForDisplay(gc.XScale, rcDrag.Left);
                            int rcDragBottom = ConvertXPixelForDisplay(gc.XScale, rcDrag.Right);
                            rcDrag = new Rectangle(rcDragTop, rcDragLeft, rcDragBottom - rcDragTop, rcDragRight - rcDragLeft);
                            rcDrag = Normalize(rcDrag);
                            // The plot origin is zero, so these subtractions leave the values
                            // unchanged and the box is already in plot pixels.
                            rcDrag.X = rcDrag.X - rcPlot.X; // we want the region rect to be in plot area pixels rather than client area pixels
                            rcDrag.Y = rcDrag.Y - rcPlot.Y;
                            // convert 'drag zoom pixels' to new 'axis units'
                            var dragZoomStartMSec = gc.XScale.StartUnits + TimeSpan.FromMilliseconds(rcDrag.X * gc.XScale.SpanUnits.TotalMilliseconds / rcPlot.Width);
                            // A pixel offset becomes a time offset in proportion to the span. With
                            // width 300 and a 60 s span, a box from x 75 with width 150 maps to
                            // StartUnits + 15 s through StartUnits + 45 s, a new span of 30 s.
                            var dragZoomEndMSec = gc.XScale.StartUnits + TimeSpan.FromMilliseconds((rcDrag.X + rcDrag.Width) * gc.XScale.SpanUnits.TotalMilliseconds / rcPlot.Width);

                            // The same proportion on Y. With height 200 and a span of 100, a box
                            // from y 50 with height 40 gives a start of StartUnits + 25 and a span
                            // of 20.
                            var dragZoomStartY = gc.YScale.StartUnits + rcDrag.Y * gc.YScale.SpanUnits / rcPlot.Height;
                            var dragZoomEndY = gc.YScale.StartUnits + (rcDrag.Y + rcDrag.Height) * gc.YScale.SpanUnits / rcPlot.Height;

                            var deltaX = dragZoomEndMSec - dragZoomStartMSec;
                            var deltaY = dragZoomEndY - dragZoomStartY;

                            // Both new spans must be positive, above tiny thresholds, before
                            // either scale is written, so a box that collapses on one axis changes
                            // neither.
                            if ((deltaX > TimeSpan.FromMilliseconds(1e-9)) && (deltaY > 1e-9))
                            {
                                if (!gc.XScale.Visited)
                                { 
                                    gc.XScale.StartUnits = dragZoomStartMSec;
                                    gc.XScale.SpanUnits = deltaX;
                                    gc.XScale.Visited = true;
                                }
                                if (!gc.YScale.Visited)
                                {
                                    gc.YScale.StartUnits = dragZoomStartY;
                                    gc.YScale.SpanUnits = deltaY;
                                    gc.YScale.Visited = true;
                                }
                            }
                        }
                    }
                }
                m_DragRect = Rectangle.Empty;
                m_bZoomRectDrag = false;
                if (ViewChangedEvent != null)
                {
                    ViewChangedEvent(this, EventArgs.Empty);
                }
                Invalidate(); // to erase the rect
            }
        }
        #endregion

        #region Context Menu
        /// <summary>
        /// Restore View refits using ZoomToFitOnRestore for both axes, so the flag decides whether
        /// data ranges are applied.
        /// </summary>
        protected void zoomToFitToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ZoomToFit(m_bZoomToFitOnRestore, m_bZoomToFitOnRestore);
        }
        #endregion

        #region Implementation
        /// <summary>
        /// Flips a rectangle with negative width or height so that it starts at the smaller edge.
        /// Example: X 100 and Width -40 become X 60 and Width 40. Rectangles that are already
        /// positive come back unchanged.
        /// </summary>
        private Rectangle Normalize(Rectangle rc)
        {
            Rectangle rcNormal = rc;
            int right = rc.X + rc.Width;
            int bottom = rc.Y + rc.Height;
            if (right < rc.X)
            {
                rcNormal.X = right;
            }
            if (bottom < rc.Y)
            {
                rcNormal.Y = bottom;
            }
            rcNormal.Width = Math.Abs(rc.Width);
            rcNormal.Height = Math.Abs(rc.Height);
            return rcNormal;
        }

        /// <summary>
        /// Only ever sets the cross cursor and never restores another one. Outside the rectangle,
        /// which can happen during capture, the current cursor stays.
        /// </summary>
        private void SetCursor(Point pt)
        {
            if (this.PlotRectangle.Contains(pt))
            {
                this.Cursor = Cursors.Cross;
            }
        }

        /// <summary>
        /// Mirrors a horizontal pixel about the plot centre when the scale is reversed. Otherwise
        /// the pixel, and the result for a null scale, is returned unchanged. With X 0 and width
        /// 300, 40 becomes 260.
        /// </summary>
        private double ConvertXPixelForDisplay(Scale_DateTime xScale, double inPixel)
        {
            double outPixel = inPixel;
            Rectangle plotRect = PlotRectangle;
            if ((xScale != null) && (xScale.ReverseScale == true))
            {
                double offset = inPixel - plotRect.X;
                outPixel = plotRect.X + plotRect.Width - offset;
            }
            return outPixel;
        }
        /// <summary>
        /// Mirrors a vertical pixel about the plot centre for a reversed Y scale. With Y 0 and
        /// height 200, 30 becomes 170.
        /// </summary>
        private double ConvertYPixelForDisplay(Scale_Base10 yScale, double inPixel)
        {
            double outPixel = inPixel;
            Rectangle plotRect = PlotRectangle;
            if ((yScale != null) && (yScale.ReverseScale == true))
            {
                double offset = inPixel - plotRect.Y;
                outPixel = plotRect.Y + plotRect.Height - offset;
            }
            return outPixel;
        }

        /// <summary>
        /// Integer overloads round the double result to the nearest pixel. They are used when
        /// mirroring the zoom rectangle's edges.
        /// </summary>
        private int ConvertXPixelForDisplay(Scale_DateTime xScale, int inPixel)
        {
            return (int)(Math.Round (ConvertXPixelForDisplay (xScale, (double)inPixel)));
        }
        private int ConvertYPixelForDisplay(Scale_Base10 yScale, int inPixel)
        {
            return (int)(Math.Round (ConvertYPixelForDisplay (yScale, (double)inPixel)));
        }
        /// <summary>
        /// Applies both axis mirrors to a point already in unreversed pixel coordinates. Every
        /// drawn point passes through here.
        /// </summary>
        private PointF ConvertForDisplay(GraphingChannelWithDateTime gch, PointF ptInPixels)
        {
            PointF ptDisplay = new PointF(0.0f, 0.0f);

            ptDisplay.X = (float)ConvertXPixelForDisplay(gch.XScale, ptInPixels.X);
            ptDisplay.Y = (float)ConvertYPixelForDisplay(gch.YScale, ptInPixels.Y);
            return ptDisplay;
        }


        /// <summary>
        /// Draws each visible, non-empty channel clipped to the plot area, inside a graphics
        /// container. Any exception, such as the one thrown for horizontal bars, is written to
        /// Trace and stops the drawing of that channel and all later ones. EndContainer then
        /// restores the clip and smoothing mode for the rest of OnPaint.
        /// </summary>
        private void DrawChannels(Graphics graphics)
        {
            System.Drawing.Drawing2D.GraphicsContainer container = null;
            try
            {
                container = graphics.BeginContainer();
                Rectangle rc = this.PlotRectangle;
                Rectangle rcin = this.ClientRectangle;

                graphics.SetClip(rc);
                foreach (var gch in m_Channels)
                {
                    if (gch.ChannelVisible == false)
                    {
                        continue;
                    }
                    if (gch.Count == 0)
                    {
                        continue;
                    }

                    // deltax is pixels per millisecond and deltay pixels per value unit. A point
                    // is drawn at rc.Y plus (value minus StartUnits) times deltay, so before
                    // mirroring larger values lie lower down.
                    double deltax = (double)rc.Width / (double)gch.XScale.SpanUnits.TotalMilliseconds;
                    double deltay = (double)rc.Height / (double)gch.YScale.SpanUnits;
                    // Each threshold is mapped onto both axes. X treats it as milliseconds
                    // measured against StartUnits' time of day, and Y as a value.
                    // DrawAlarmThresholdLines uses only one coordinate, chosen by bar orientation.
                    // Example on Y: height 200, span 100 and StartUnits 0 put a threshold of 30 at
                    // 60 pixels, or at 140 when the Y scale is reversed.
                    PointF alarmUpperChannelUnits = new PointF(
                        (float)(rc.X + (gch.AlarmThresholdUpper - gch.XScale.StartUnits.TimeOfDay.TotalMilliseconds) * deltax),
                        (float)(rc.Y + (gch.AlarmThresholdUpper - gch.YScale.StartUnits) * deltay)
                        );
                    PointF alarmLowerChannelUnits = new PointF(
                        (float)(rc.X + (gch.AlarmThresholdLower - gch.XScale.StartUnits.TimeOfDay.TotalMilliseconds) * deltax),
                        (float)(rc.Y + (gch.AlarmThresholdLower - gch.YScale.StartUnits) * deltay)
                        );
                    PointF alarmUpperPixels = ConvertForDisplay(gch, alarmUpperChannelUnits);
                    PointF alarmLowerPixels = ConvertForDisplay(gch, alarmLowerChannelUnits);

                    DrawAlarmThresholdLines(graphics, gch, alarmUpperPixels, alarmLowerPixels);

                    if (gch.ChannelStyle == GraphingChannelWithDateTime.Style.Bars ||
                        gch.ChannelStyle == GraphingChannelWithDateTime.Style.Arrows)
                    {
                        DrawBarsAndArrows(graphics, gch);
                    }
                    else
                    {
                        DrawLinesAndMarkers(graphics, gch);
                    }
                }
            }
            catch(Exception e)
            {
                Trace.WriteLine(e.ToString());
            }
            finally
            {
                graphics.EndContainer(container);
            }
        }

        /// <summary>
        /// Draws two dotted dark-red lines, two pixels wide, across the plot when the channel's
        /// thresholds are visible. Horizontal orientation draws vertical lines at the thresholds' X
        /// pixels. Every other orientation, including all line channels, draws horizontal lines at
        /// their Y pixels.
        /// </summary>
        private void DrawAlarmThresholdLines(Graphics graphics, GraphingChannelWithDateTime gch, PointF alarmUpperPixels, PointF alarmLowerPixels)
        {
            Rectangle plotRectangle = PlotRectangle;
            if (gch.AlarmThresholdsVisible)
            {
                using (Pen AlarmThresholdPen = new Pen(Color.DarkRed, 2.0f))
                {
                    AlarmThresholdPen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dot;

                    if (gch.BarOrientation == Orientation.Horizontal)
                    {
                        PointF Upper1 = new PointF(alarmUpperPixels.X, plotRectangle.Y + plotRectangle.Height);
                        PointF Upper2 = new PointF(alarmUpperPixels.X, plotRectangle.Y);
                        graphics.DrawLine(AlarmThresholdPen, Upper2, Upper1);

                        PointF Lower1 = new PointF(alarmLowerPixels.X, plotRectangle.Y + plotRectangle.Height);
                        PointF Lower2 = new PointF(alarmLowerPixels.X, plotRectangle.Y);
                        graphics.DrawLine(AlarmThresholdPen, Lower2, Lower1);
                    }
                    else
                    {
                        PointF Upper1 = new PointF(plotRectangle.X + plotRectangle.Width, alarmUpperPixels.Y);
                        PointF Upper2 = new PointF(plotRectangle.X, alarmUpperPixels.Y);
                        graphics.DrawLine(AlarmThresholdPen, Upper1, Upper2);

                        PointF Lower1 = new PointF(plotRectangle.X + plotRectangle.Width, alarmLowerPixels.Y);
                        PointF Lower2 = new PointF(plotRectangle.X, alarmLowerPixels.Y);
                        graphics.DrawLine(AlarmThresholdPen, Lower1, Lower2);
                    }
                }
            }
        }


        /// <summary>
        /// Builds one rectangle per point, from the pixel for value 0 to the pixel for the point's
        /// value, centred on the point's time and BarThickness wide. These are then filled as bars
        /// or drawn as arrow shapes with labels, and highlighted points get an outline. barRects
        /// and arrows are indexed like the channel, so index i always refers to point i even when
        /// its value is NaN.
        /// </summary>
        private void DrawBarsAndArrows(Graphics graphics, GraphingChannelWithDateTime gch)
        {
            Rectangle rc = this.PlotRectangle;
            graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;

            double deltax = (double)rc.Width / (double)gch.XScale.SpanUnits.TotalMilliseconds;
            double deltay = (double)rc.Height / (double)gch.YScale.SpanUnits;
            
            // Bars are filled with HighSpeed smoothing; the arrow branch switches back to the
            // control's mode.
            graphics.SmoothingMode = SmoothingMode.HighSpeed;
            RectangleF[] barRects;
            List<PointF> markerLabels = new List<PointF>();//Hold points for the markerlabels
            List<string> beaconNames = new List<string>();

            int cnt = gch.Count;
            barRects = new RectangleF[cnt];
            AnchorStyles[] arrows = new AnchorStyles[cnt];
            // Collects the pixel positions of non-NaN points, which the Bars branch draws as
            // square markers.
            for (int i = 0; i < cnt; i++)
            {
                DateTime X = gch[i].X;
                double Y = gch[i].Y;
                if (double.IsNaN(Y))
                {
                    continue;
                }
                PointF channelPtInPixels = new PointF((float) (rc.X + (X - gch.XScale.StartUnits).TotalMilliseconds * deltax),
                                                      (float)(rc.Y + (Y - gch.YScale.StartUnits) * deltay));
                PointF ptInPixels = ConvertForDisplay(gch, channelPtInPixels);
                markerLabels.Add(ptInPixels);
                beaconNames.Add(gch[i].Name);
            }
            for (int i = 0; i < cnt; i++)
            {
                PointF pt1 = new PointF();
                PointF pt2 = new PointF();
                bool bPt1Valid = true;          // this is used for the empty channel checking 
                bool bPt2Valid = true;          // this is used for the empty channel checking
                // convert from channel coords to rect coords
                if (gch.BarOrientation == Orientation.Horizontal)
                {
                    // Horizontal bars are refused here, and DrawChannels catches the exception.
                    throw new System.Exception("Horizonal Bars not supported with DateTime on X axis");
                }
                DateTime channelPt1X = gch[i].X;
                // we need to make sure that the X values are the same for both points so the arrow gets 'condensed'
                // into a vertical line rather than a different between the arrow X and value X positions.
                // we use 0.0 instead of gch[i].Y directly. There are some use cases where we wish to arrow from datapoint value
                // of 0.0 rather from the X axis, this code allows...

                double channelPt1Y = 0.0; // starts at zero
                // The base of every bar uses the same time as its value point, so each bar is a
                // vertical strip.
                PointF ptc1 = new PointF(
                    (float)(rc.X + (channelPt1X - gch.XScale.StartUnits).TotalMilliseconds * deltax),
                    (float)(rc.Y + (channelPt1Y - gch.YScale.StartUnits) * deltay));
                pt1 = ConvertForDisplay(gch, ptc1);

                DateTime channelPt2X_X = gch[i].X;
                double channelPt2Y = gch[i].Y;
                // A NaN value leaves pt2 unset, so the bar keeps its X and width but has zero
                // height.
                if (Double.IsNaN(channelPt2Y))
                {
                    if (Double.IsNaN(channelPt2Y))
                    {
                        // this is an empty channel, not an arrow or bar
                        bPt2Valid = false;
                    }
                }
                else
                {
                    PointF ptc2 = new PointF(
                       (float)(rc.X + (channelPt2X_X  - gch.XScale.StartUnits).TotalMilliseconds * deltax),
                       (float)(rc.Y + (channelPt2Y - gch.YScale.StartUnits) * deltay));
                    pt2 = ConvertForDisplay(gch, ptc2);
                }

                RectangleF rcBar = new RectangleF(0,0,0,0);
                AnchorStyles GraphicsOrientation = AnchorStyles.None;

                if ((gch.BarOrientation == Orientation.Horizontal) && (bPt2Valid == true))
                {
                    // Horizontal bar unsupported as DateTime needs to be on the X axis (and the name imply Vertical) 
                    throw new System.Exception("Horizonal Bars not supported with DateTime on X axis");
                }
                if ((gch.BarOrientation == Orientation.Vertical) && (bPt1Valid == true))
                {
                    
                    // The bar is centred on the point: a thickness of 6 at pixel 100 gives X 97
                    // and Width 6.
                    rcBar.X = pt1.X - gch.BarThickness / 2;
                    rcBar.Width = gch.BarThickness;
                    GraphicsOrientation = AnchorStyles.Bottom;
                    if (bPt2Valid == true)
                    {
                        // Which end lies lower on screen decides where the rectangle starts, so
                        // Height is never negative. Bottom marks a value drawn below the zero
                        // pixel and Top one drawn above it.
                        if (pt2.Y > pt1.Y)
                        {
                            GraphicsOrientation = AnchorStyles.Bottom;
                            rcBar.Y = pt1.Y;
                            rcBar.Height = pt2.Y - pt1.Y;
                        }
                        else
                        {
                            GraphicsOrientation = AnchorStyles.Top;
                            rcBar.Y = pt2.Y;
                            rcBar.Height = pt1.Y - pt2.Y;
                        }
                    }
                }

                // Every index is filled here, including NaN points, so the arrays stay aligned
                // with the channel's point indices.
                barRects[i] = rcBar;
                arrows[i] = GraphicsOrientation;
            }
            if (gch.ChannelStyle == GraphingChannelWithDateTime.Style.Bars)
            {
                using (SolidBrush brush = new SolidBrush(gch.GraphColor))
                {
                    // FillRectangles receives every entry, including the zero-height ones for NaN
                    // points.
                    if (barRects.Length > 0)
                    {
                        graphics.FillRectangles(brush, barRects);
                    }
                    if (gch.LabelsVisible)
                    {
                        SizeF textSize = graphics.MeasureString("B101", this.Font);
                        using (SolidBrush labelBrush = new SolidBrush (gch.LabelColor))
                        {
                            for (int i = 0; i < barRects.Length; i++) 
                            {
                                RectangleF barRect = barRects[i];
                                float markeradd = gch.MarkerSize;

                                using (SolidBrush markerbrush = new SolidBrush(gch.GraphColor))
                                {
                                    foreach (var marker in markerLabels)
                                    {
                                        // Each marker is a square of side 2 × MarkerSize centred
                                        // on a point's value pixel.
                                        RectangleF markerRect = new RectangleF(marker.X - markeradd, marker.Y - markeradd, (2 * markeradd), 2 * markeradd);
                                        graphics.FillRectangle(markerbrush, markerRect);
                                    }
                                }

                                // Labels start three pixels right of the bar and one pixel above
                                // its top edge, or above its bottom edge when
                                // AlternateLabelPosition is set.
                                float labelx = barRect.Right + 3;

                                float labely = 0f;
                                if (m_bAlternateLabelPosition)
                                {
                                    labely = barRect.Bottom - 1;
                                }
                                else
                                {
                                    labely = barRect.Top - 1;
                                }

                                // Labels are indexed like the points; a NaN point gets no label.
                                if (!double.IsNaN(gch[i].Y))
                                    graphics.DrawString(gch[i].Name, m_BeaconNameFont, labelBrush, new PointF(labelx, labely));
                            }
                        }
                    }
                }
            }
            else
            {
                graphics.SmoothingMode = m_SmoothingMode;
                // Arrow heads are twice the bar thickness wide, limited to the rectangle's width.
                int offset = gch.BarThickness;
                using (SolidBrush brush = new SolidBrush(gch.GraphColor))
                {
                    SizeF textSize = graphics.MeasureString("B101", this.Font);
                    for (int i = 0; i < barRects.Length; i++)
                    {
                        AnchorStyles GraphicsOrientation = arrows[i];
                        RectangleF barRect = barRects[i];
                        // Zero-height entries, which come from NaN points or values drawn at the
                        // zero pixel, count as empty and get no shape; only the NaN ones get no
                        // label.
                        if (barRect.IsEmpty == false)
                        {
                            float pt1Ypixels = (barRect.Top + barRect.Bottom) / 2.0f;
                            float pt1Xpixels = (barRect.Left + barRect.Right) / 2.0f;

                            float arrowWidth = 2 * offset;
                            if (arrowWidth > barRect.Width)
                            {
                                arrowWidth = barRect.Width;
                            }
                            PointF[] driftpoints = new PointF[7];
                            switch (GraphicsOrientation)
                            {
                                // A Left arrow has seven points: the tip at the middle of the left
                                // edge, two barbs at arrowWidth in from the left reaching half an
                                // arrowWidth beyond the top and bottom, and the shaft running to
                                // the right edge. Right is the mirror image.
                                case AnchorStyles.Left: 
                                    driftpoints[0] = new PointF(barRect.Left, pt1Ypixels);
                                    driftpoints[1] = new PointF(barRect.Left + arrowWidth, barRect.Top - arrowWidth / 2.0f);
                                    driftpoints[2] = new PointF(barRect.Left + arrowWidth, barRect.Top);
                                    driftpoints[3] = new PointF(barRect.Right, barRect.Top);
                                    driftpoints[4] = new PointF(barRect.Right, barRect.Bottom);
                                    driftpoints[5] = new PointF(barRect.Left + arrowWidth, barRect.Bottom);
                                    driftpoints[6] = new PointF(barRect.Left + arrowWidth, barRect.Bottom + arrowWidth / 2.0f);
                                    break;
                                case AnchorStyles.Right:
                                    driftpoints[0] = new PointF(barRect.Right, pt1Ypixels);
                                    driftpoints[1] = new PointF(barRect.Right - arrowWidth, barRect.Top - arrowWidth / 2.0f);
                                    driftpoints[2] = new PointF(barRect.Right - arrowWidth, barRect.Top);
                                    driftpoints[3] = new PointF(barRect.Left, barRect.Top);
                                    driftpoints[4] = new PointF(barRect.Left, barRect.Bottom);
                                    driftpoints[5] = new PointF(barRect.Right - arrowWidth, barRect.Bottom);
                                    driftpoints[6] = new PointF(barRect.Right - arrowWidth, barRect.Bottom + arrowWidth / 2.0f);
                                    break;
                                case AnchorStyles.Top:
                                    driftpoints[0] = new PointF(pt1Xpixels, barRect.Top);
                                    driftpoints[1] = new PointF(barRect.Left - arrowWidth / 2.0f, barRect.Top + arrowWidth);
                                    driftpoints[2] = new PointF(barRect.Left, barRect.Top + arrowWidth);
                                    driftpoints[3] = new PointF(barRect.Left, barRect.Bottom);
                                    driftpoints[4] = new PointF(barRect.Right, barRect.Bottom);
                                    driftpoints[5] = new PointF(barRect.Right, barRect.Top + arrowWidth);
                                    driftpoints[6] = new PointF(barRect.Right + arrowWidth / 2.0f, barRect.Top + arrowWidth);
                                    break;
                                case AnchorStyles.Bottom:
                                    driftpoints[0] = new PointF(pt1Xpixels, barRect.Bottom);
                                    driftpoints[1] = new PointF(barRect.Left - arrowWidth / 2.0f, barRect.Bottom - arrowWidth);
                                    driftpoints[2] = new PointF(barRect.Left, barRect.Bottom - arrowWidth);
                                    driftpoints[3] = new PointF(barRect.Left, barRect.Top);
                                    driftpoints[4] = new PointF(barRect.Right, barRect.Top);
                                    driftpoints[5] = new PointF(barRect.Right, barRect.Bottom - arrowWidth);
                                    driftpoints[6] = new PointF(barRect.Right + arrowWidth / 2.0f, barRect.Bottom - arrowWidth);
                                    break;
                            }                                
                            graphics.FillPolygon(brush, driftpoints);
                        }
                        if (gch.LabelsVisible && !double.IsNaN(gch[i].Y))
                        {
                            using (SolidBrush labelBrush = new SolidBrush(gch.LabelColor))
                            {
                                float labelx = barRect.Right + 3;
                                float labely = barRect.Top - 1;
                                graphics.DrawString(gch[i].Name, m_BeaconNameFont, labelBrush, new PointF(labelx, labely));
                            }
                        }
                    }
                }
            }
            // A highlighted point gets a one-pixel outline two pixels in from the client's left
            // and right edges, spanning the bar's height plus two pixels above and one below.
            // Example: a bar at Y 50 with Height 30 gives an outline at Y 48 with Height 33.
            for (int i = 0; i < barRects.Length; i++)
            {
                if (gch[i].Highlighed)
                {
                    Rectangle r = Rectangle.Round(barRects[i]);
                    r.Y -= 2;
                    r.Height += 3;
                    r.X = ClientRectangle.Left + 2;
                    r.Width = ClientRectangle.Width - 4;

                    using (Pen pen = new Pen(gch.HighlightGraphColor, 1.0f))
                    {
                        graphics.DrawRectangle(pen, r);
                    }
                }

            }
        }

        /// <summary>
        /// Converts every non-NaN point to pixels, keeping its name in a parallel list, then draws
        /// lines, markers and labels as the style requires. Dropping NaN points means the line
        /// joins the points on either side of a gap.
        /// </summary>
        private void DrawLinesAndMarkers(Graphics graphics, GraphingChannelWithDateTime gch)
        {
            graphics.SmoothingMode = m_SmoothingMode;
            graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;

            Rectangle rc = this.PlotRectangle;
            
            double deltax = (double)rc.Width / (double)gch.XScale.SpanUnits.TotalMilliseconds;
            double deltay = (double)rc.Height / (double)gch.YScale.SpanUnits;

            int cnt = gch.Count;
            var pts = new List<PointF>();
            List<string> beaconNames = new List<string>();

            for (int i = 0; i < cnt; i++)
            {
                DateTime X = gch[i].X;
                double Y = gch[i].Y;
                if (Double.IsNaN(Y))
                {
                    continue;
                }
                PointF channelPtInPixels = new PointF((float) (rc.X + (X - gch.XScale.StartUnits).TotalMilliseconds * deltax),
                                                      (float)(rc.Y + (Y - gch.YScale.StartUnits) * deltay));
                PointF ptInPixels = ConvertForDisplay(gch, channelPtInPixels);
                pts.Add(ptInPixels);
                beaconNames.Add(gch[i].Name);
            }
            if ((gch.ChannelStyle == GraphingChannelWithDateTime.Style.Lines) ||
                (gch.ChannelStyle == GraphingChannelWithDateTime.Style.LinesAndMarkers))
            {
                // DrawLines needs at least two points, so a channel with a single valid point
                // draws only its markers or labels.
                if (pts.Count > 1)
                {
                    using (Pen pen = new Pen(gch.GraphColor, gch.LineWidth))
                    {
                        graphics.DrawLines(pen, pts.ToArray());
                    }
                }
            }
            if ((gch.ChannelStyle == GraphingChannelWithDateTime.Style.Markers) ||
                (gch.ChannelStyle == GraphingChannelWithDateTime.Style.LinesAndMarkers))
            {
                // Markers extend MarkerSize pixels from the point in each direction; the Y
                // marker sits entirely above the point.
                float markersize = gch.MarkerSize;
                // we used to be smarter in saving extra settings in a Package / Dictionary etc and using generic for loops BUT it was
                // was far too difficult to get the smart package to deserialize anything, let alone Color. This is especially important
                // as we need to save the Pen Color/Width & Marker definition somewhere in config files so that the model can be rendered.
                // Now we just have lots of lines of code for each marker shape.
                if (gch.MarkerStyle == GraphingChannelWithDateTime.MarkerShape.Square)
                {
                    using (SolidBrush brush = new SolidBrush(gch.GraphColor))
                    {
                        foreach (var pt in pts)
                        {
                            //Define the markerrect
                            RectangleF markerRect = new RectangleF(pt.X - markersize, pt.Y - markersize, (2 * markersize), 2 * markersize);

                            graphics.FillRectangle(brush, markerRect);
                        }
                    }
                }
                if (gch.MarkerStyle == GraphingChannelWithDateTime.MarkerShape.Cross)
                {
                    using (Pen p = new Pen(gch.GraphColor, gch.LineWidth))
                    {
                        foreach (var pt in pts)
                        {
                            graphics.DrawLine(p, new PointF(pt.X - markersize, pt.Y), new PointF(pt.X + markersize, pt.Y));
                            graphics.DrawLine(p, new PointF(pt.X, pt.Y - markersize), new PointF(pt.X, pt.Y + markersize));
                        }
                    }
                }
                if (gch.MarkerStyle == GraphingChannelWithDateTime.MarkerShape.Asterisk)
                {
                    using (Pen p = new Pen(gch.GraphColor, gch.LineWidth))
                    {
                        foreach (var pt in pts)
                        {
                            graphics.DrawLine(p, new PointF(pt.X - markersize, pt.Y), new PointF(pt.X + markersize, pt.Y));
                            graphics.DrawLine(p, new PointF(pt.X, pt.Y - markersize), new PointF(pt.X, pt.Y + markersize));
                            graphics.DrawLine(p, new PointF(pt.X - markersize, pt.Y - markersize), new PointF(pt.X + markersize, pt.Y + markersize));
                            graphics.DrawLine(p, new PointF(pt.X + markersize, pt.Y - markersize), new PointF(pt.X - markersize, pt.Y + markersize));
                        }
                    }
                }
                if (gch.MarkerStyle == GraphingChannelWithDateTime.MarkerShape.K)
                {
                    using (Pen p = new Pen(gch.GraphColor, gch.LineWidth))
                    {
                        foreach (var pt in pts)
                        {
                            graphics.DrawLine(p, new PointF(pt.X - markersize, pt.Y - markersize), new PointF(pt.X - markersize, pt.Y + markersize));
                            graphics.DrawLine(p, new PointF(pt.X - markersize, pt.Y), new PointF(pt.X + markersize, pt.Y - markersize));
                            graphics.DrawLine(p, new PointF(pt.X - markersize, pt.Y), new PointF(pt.X + markersize, pt.Y + markersize));
                        }
                    }
                }
                if (gch.MarkerStyle == GraphingChannelWithDateTime.MarkerShape.L)
                {
                    using (Pen p = new Pen(gch.GraphColor, gch.LineWidth))
                    {
                        foreach (var pt in pts)
                        {
                            graphics.DrawLine(p, new PointF(pt.X - markersize, pt.Y - markersize), new PointF(pt.X - markersize, pt.Y + markersize));
                            graphics.DrawLine(p, new PointF(pt.X + markersize, pt.Y + markersize), new PointF(pt.X - markersize, pt.Y + markersize));
                        }
                    }
                }
                if (gch.MarkerStyle == GraphingChannelWithDateTime.MarkerShape.S)
                {
                    using (Pen p = new Pen(gch.GraphColor, gch.LineWidth))
                    {
                        foreach (var pt in pts)
                        {
                            graphics.DrawLine(p, new PointF(pt.X - markersize, pt.Y + markersize), new PointF(pt.X + markersize, pt.Y + markersize));
                            graphics.DrawLine(p, new PointF(pt.X - markersize, pt.Y), new PointF(pt.X - markersize, pt.Y - markersize));
                            graphics.DrawLine(p, new PointF(pt.X - markersize, pt.Y), new PointF(pt.X + markersize, pt.Y));
                            graphics.DrawLine(p, new PointF(pt.X + markersize, pt.Y), new PointF(pt.X + markersize, pt.Y + markersize));
                            graphics.DrawLine(p, new PointF(pt.X - markersize, pt.Y - markersize), new PointF(pt.X + markersize, pt.Y - markersize));
                        }
                    }
                }
                if (gch.MarkerStyle == GraphingChannelWithDateTime.MarkerShape.I)
                {
                    using (Pen p = new Pen(gch.GraphColor, gch.LineWidth))
                    {
                        foreach (var pt in pts)
                        {
                            graphics.DrawLine(p, new PointF(pt.X, pt.Y - markersize), new PointF(pt.X, pt.Y + markersize));
                            graphics.DrawLine(p, new PointF(pt.X + markersize, pt.Y - markersize), new PointF(pt.X - markersize, pt.Y - markersize));
                            graphics.DrawLine(p, new PointF(pt.X + markersize, pt.Y + markersize), new PointF(pt.X - markersize, pt.Y + markersize));
                        }
                    }
                }
                if (gch.MarkerStyle == GraphingChannelWithDateTime.MarkerShape.X)
                {
                    using (Pen p = new Pen(gch.GraphColor, gch.LineWidth))
                    {
                        foreach (var pt in pts)
                        {
                            graphics.DrawLine(p, new PointF(pt.X - markersize, pt.Y - markersize), new PointF(pt.X + markersize, pt.Y + markersize));
                            graphics.DrawLine(p, new PointF(pt.X + markersize, pt.Y - markersize), new PointF(pt.X - markersize, pt.Y + markersize));
                        }
                    }
                }
                if (gch.MarkerStyle == GraphingChannelWithDateTime.MarkerShape.Y)
                {
                    using (Pen p = new Pen(gch.GraphColor, gch.LineWidth))
                    {
                        foreach (var pt in pts)
                        {
                            graphics.DrawLine(p, new PointF(pt.X - markersize, pt.Y - (2 * markersize)), new PointF(pt.X, pt.Y - markersize));
                            graphics.DrawLine(p, new PointF(pt.X, pt.Y - markersize), new PointF(pt.X + markersize, pt.Y - (2 * markersize)));
                            graphics.DrawLine(p, new PointF(pt.X, pt.Y - markersize), new PointF(pt.X, pt.Y));
                        }
                    }
                }
                if (gch.MarkerStyle == GraphingChannelWithDateTime.MarkerShape.Z)
                {
                    using (Pen p = new Pen(gch.GraphColor, gch.LineWidth))
                    {
                        foreach (var pt in pts)
                        {
                            graphics.DrawLine(p, new PointF(pt.X - markersize, pt.Y + markersize), new PointF(pt.X + markersize, pt.Y + markersize));
                            graphics.DrawLine(p, new PointF(pt.X + markersize, pt.Y - markersize), new PointF(pt.X - markersize, pt.Y + markersize));
                            graphics.DrawLine(p, new PointF(pt.X - markersize, pt.Y - markersize), new PointF(pt.X + markersize, pt.Y - markersize));
                        }
                    }
                }
                if (gch.MarkerStyle == GraphingChannelWithDateTime.MarkerShape.UpTriangle ||
                    gch.MarkerStyle == GraphingChannelWithDateTime.MarkerShape.DownTriangle ||
                    gch.MarkerStyle == GraphingChannelWithDateTime.MarkerShape.Diamond)
                {
                    // Filled like the Square marker and MarkerSize from the point to each corner;
                    // the triangles point up or down.
                    float tip = (gch.MarkerStyle == GraphingChannelWithDateTime.MarkerShape.DownTriangle) ? markersize : -markersize;
                    using (SolidBrush brush = new SolidBrush(gch.GraphColor))
                    {
                        foreach (var pt in pts)
                        {
                            PointF[] corners = (gch.MarkerStyle == GraphingChannelWithDateTime.MarkerShape.Diamond)
                                ? new[] { new PointF(pt.X, pt.Y - markersize), new PointF(pt.X + markersize, pt.Y), new PointF(pt.X, pt.Y + markersize), new PointF(pt.X - markersize, pt.Y) }
                                : new[] { new PointF(pt.X, pt.Y + tip), new PointF(pt.X + markersize, pt.Y - tip), new PointF(pt.X - markersize, pt.Y - tip) };
                            graphics.FillPolygon(brush, corners);
                        }
                    }
                }
                if (gch.MarkerStyle == GraphingChannelWithDateTime.MarkerShape.Circle)
                {
                    using (Pen p = new Pen(gch.GraphColor, gch.LineWidth))
                    {
                        foreach (var pt in pts)
                        {
                            graphics.DrawEllipse(p, pt.X - markersize, pt.Y - markersize, 2 * markersize, 2 * markersize);
                        }
                    }
                }
            }
            if (gch.LabelsVisible)
            {
                using (SolidBrush labelBrush = new SolidBrush(gch.LabelColor))
                {
                    SizeF textSize = graphics.MeasureString("B101", this.Font);
                    for (int i = 0; i < pts.Count; i++)
                    {
                        PointF pt = pts[i];
                        // Labels start MarkerSize pixels right of the point and are centred
                        // vertically using the height of text measured in this.Font.
                        float labelx = pt.X + (gch.MarkerSize);
                        float labely = pt.Y - (textSize.Height / 2);
                        graphics.DrawString(beaconNames[i], m_BeaconNameFont, labelBrush, new PointF(labelx, labely));
                    }
                }
            }
        }

        /// <summary>
        /// Fills the plot area with a vertical gradient from TopColor to BottomColor when the two
        /// differ, and with solid TopColor otherwise.
        /// </summary>
        private void DrawBackground(Graphics graphics)
        {
            Rectangle rc = this.PlotRectangle;
            if (TopColor != BottomColor)
            {
                using (LinearGradientBrush brush = new LinearGradientBrush(new Point(rc.X, rc.Y), new Point(rc.X, rc.Y + rc.Height), TopColor, BottomColor))
                {
                    graphics.FillRectangle(brush, rc);
                }
            }
            else
            {
                using (SolidBrush brush = new SolidBrush(TopColor))
                {
                    graphics.FillRectangle(brush, rc);
                }
            }
        }
        /// <summary>
        /// For every channel with its grid turned on, draws a line at each mark its scales report,
        /// mirrored for reversed scales. Only Major (dashed) and SemiMajor (dotted) marks are
        /// drawn. On Y, a mark whose value rounds to zero at eight decimals becomes a solid axis
        /// line when ForceY0GridLineVisible is set.
        /// </summary>
        private void DrawGrid(Graphics graphics)
        {
            if (!GridVisible)
            {
                return;
            }
            Rectangle rc = this.PlotRectangle;
            using (Pen AxisPen = new Pen(m_AxisColor, 1.0f))
            using (Pen MajorGridPen = new Pen(m_MajorGridColor, 1.0f)) 
            using (Pen SemiMajorGridPen = new Pen(m_SemiMajorGridColor, 1.0f)) 
            {
                MajorGridPen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
                SemiMajorGridPen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dot;
                foreach (var gch in m_Channels)
                {
                    if (gch.GridVisible == false)
                    {
                        continue;
                    }
                    // add grid lines for the X Scale
                    foreach (var mark in gch.XScale.MarkerInfo)
                    {
                        float x = (float)ConvertXPixelForDisplay(gch.XScale, mark.Pixels);
                        PointF pToP = new PointF(x, rc.Y + rc.Height);
                        PointF pFromP = new PointF(x, rc.Y);
                        if (mark.Style == MarkerStyle.Major)
                        {
                            graphics.DrawLine(MajorGridPen, pFromP, pToP);
                        }
                        else if (mark.Style == MarkerStyle.SemiMajor)
                        {
                            graphics.DrawLine(SemiMajorGridPen, pFromP, pToP);
                        }
                    }
                    // add grid lines for the Y Scale
                    foreach (var mark in gch.YScale.MarkerInfo)
                    {
                        float y = (float)ConvertYPixelForDisplay(gch.YScale, mark.Pixels);
                        PointF pToP = new PointF(rc.X + rc.Width, y);
                        PointF pFromP = new PointF(rc.X, y);
                        // Rounding to eight decimals lets a mark computed as a tiny value such as
                        // 1e-12 still count as zero.
                        if ((Math.Round(mark.Units, 8) == 0.0) && (gch.ForceY0GridLineVisible == true))
                        { graphics.DrawLine(AxisPen, pFromP, pToP); }
                        else if (mark.Style == MarkerStyle.Major)
                        { graphics.DrawLine(MajorGridPen, pFromP, pToP); }
                        else if (mark.Style == MarkerStyle.SemiMajor)
                        { graphics.DrawLine(SemiMajorGridPen, pFromP, pToP); }
                    }
                }
            }
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Refresh repaints at once, whereas the handlers that AddChannel subscribes only
        /// invalidate.
        /// </summary>
        private void XScaleChangedEvent(object sender, ScaleChangedEventArgs ea)
        {
            Refresh();
        }
        private void YScaleChangedEvent(object sender, ScaleChangedEventArgs ea)
        {
            Refresh();
        }

        #endregion

        #region Component Designer generated code
        /// <summary>
        /// Owns the context menu, so disposing the control disposes the menu through this
        /// container.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
        private System.Windows.Forms.ToolStripMenuItem zoomToFitToolStripMenuItem;

        /// <summary>
        /// Disposes the designer container when disposing is true, then lets the base release the
        /// control's handle.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
            if (disposing)
            {
                m_BeaconNameFont.Dispose();
            }
        }

        /// <summary>
        /// Builds the context menu with its single Restore View item, wired to the zoom-to-fit
        /// handler, and sets the control's default size, black background and zero margin.
        /// AutoScaleMode None keeps the control from rescaling itself with the font or DPI.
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
