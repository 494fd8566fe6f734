/*
 * Plots a list of channels, each with its own horizontal and vertical scale objects, by mapping
 * sample values to pixels across the whole client area. Painting fills the background, draws each
 * channel's grid from its scales' marker lists, then draws alarm lines and either bars and arrows
 * or lines and markers for every visible channel. Mouse moves and presses hit-test samples and
 * raise info events. A left-button drag draws a zoom box, and releasing it rewrites the scales'
 * start and span; the context menu or ZoomToFit refits the scales to the data. Scale change events
 * come back to this control to repaint it and, when the scales are locked, to keep X and Y units
 * per pixel equal.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.CompilerServices;
using System.Drawing.Drawing2D;


namespace Ixmebex.UIControls
{
    /// <summary>
    /// Channel order in m_Channels matters: it is the drawing order, hit tests stop at the first
    /// channel that matches, and the shared-scale branch of ZoomToFit reads preferred units from m_Channels[0].
    /// </summary>
    public class ViewPortXY : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// Applied to the Graphics at the start of every paint; DrawBarsAndArrows switches to
        /// HighSpeed to fill bars and restores this value for arrows.
        /// </summary>
        private SmoothingMode m_SmoothingMode = SmoothingMode.HighSpeed;
        /// <summary>
        /// Zoom box in client pixels: X and Y hold the mouse-down anchor, and Width and Height are
        /// signed offsets to the current mouse position, so the box can have a negative size until
        /// Normalize is applied.
        /// </summary>
        private Rectangle m_DragRect = Rectangle.Empty;
        /// <summary>
        /// When true, Restore View refits the scales to the data; when false, it resets every scale
        /// to its channel's preferred start and span.
        /// </summary>
        private bool m_bZoomToFitOnRestore = false;
        /// <summary>
        /// When true, a change to either scale of a channel resizes the other so units per pixel
        /// match on both axes, and drag boxes keep the client aspect ratio.
        /// </summary>
        private bool m_bLockXYScales = false;
        /// <summary>
        /// Set only by a left-button press inside the plot while the control holds capture, and
        /// cleared on a left-button release; paint draws the box and mouse move resizes it only
        /// while this is true.
        /// </summary>
        private bool m_bZoomRectDrag = false;
        private bool m_bDisableUserInteraction = false;
        /// <summary>
        /// Selects the hover mode: true uses HitTestEvent (X-only match, returns name and status)
        /// and raises MouseXMovedEvent; false uses HitTestInfo (returns X and Y values).
        /// </summary>
        private bool m_bHitTestEvents = false;
        /// <summary>
        /// Channels in insertion order; adding the same channel twice is not checked.
        /// </summary>
        private List<GraphingChannelXY> m_Channels = new List<GraphingChannelXY>();
        private bool m_bGridVisible = true;
        private Color m_TopColor = Color.Blue;
        private Color m_BottomColor = Color.DarkBlue;
        private Color m_MajorGridColor = Color.FromArgb(55, 55, 55);
        private Color m_SemiMajorGridColor = Color.FromArgb(35, 35, 35);
        private Color m_AxisColor = Color.SteelBlue;
        /// <summary>
        /// Font for sample names drawn beside bars, arrows and markers; the control Font is used
        /// only to measure label height and for the designer note.
        /// </summary>
        private Font m_BeaconNameFont = new Font("Arial", 7.5f);
        private int m_XCursor = -1;
        private int m_YCursor = -1;
        /// <summary>
        /// Last mouse position from a move or press, used as the hit-test point.
        /// </summary>
        private Point m_MouseHoverPoint = new Point(0, 0);
        private System.ComponentModel.IContainer components;
        private ContextMenuStrip contextMenuStrip1;
        /// <summary>
        /// The only context menu item, shown as Restore View, which calls ZoomToFit.
        /// </summary>
        private ToolStripMenuItem zoomToFitToolStripMenuItem;

        #region Delegates and Events
        public delegate void ViewChangedDelegate(object sender, EventArgs args);
        /// <summary>
        /// Raised after ZoomToFit finishes without an exception, and after every left-button
        /// release whether or not a zoom was applied.
        /// </summary>
        public event ViewChangedDelegate ViewChangedEvent;
        public delegate void HitTestInfoDelegate(string xInfo, string yInfo);
        /// <summary>
        /// Raised on every mouse move and press that gets past the interaction check, with empty
        /// strings when no sample is hit.
        /// </summary>
        public event HitTestInfoDelegate HitTestInfoEvent;
        public delegate void HitTestExtraInfoDelegate(string xInfo, string yInfo, string descr, string chname);
        /// <summary>
        /// Same values as HitTestInfoEvent plus the status text and the matched channel's name; the
        /// channel name is empty unless an info hit occurred.
        /// </summary>
        public event HitTestExtraInfoDelegate HitTestExtraInfoEvent;
        public delegate void HitTestEventDelegate(string type, string descr);
        /// <summary>
        /// Carries the name and status of the sample found by HitTestEvent, or empty strings.
        /// </summary>
        public event HitTestEventDelegate HitTestEventEvent;
        public delegate void MouseXMovedDelegate(int xPos);
        /// <summary>
        /// Reports the raw client X of the mouse; raised only when HitTestEvents is on.
        /// </summary>
        public event MouseXMovedDelegate MouseXMovedEvent;
        #endregion
        #region Properties

        /// <summary>
        /// Read only by the Restore View menu handler, which passes it as both ZoomToFit flags.
        /// </summary>
        public bool ZoomToFitOnRestore
        {
            get { return m_bZoomToFitOnRestore; }
            set { m_bZoomToFitOnRestore = value; }
        }

        /// <summary>
        /// Changing this does not rescale anything by itself; it takes effect on the next scale
        /// change, ZoomToFit or drag.
        /// </summary>
        public bool LockXYScales
        {
            get { return m_bLockXYScales; }
            set { m_bLockXYScales = value; }
        }
        public int XCursor
        {
            get { return m_XCursor; }
            set
            {
                m_XCursor = value;
                this.Invalidate();
            }
        }

        public int YCursor
        {
            get { return m_YCursor; }
            set
            {
                m_YCursor = value;
                this.Invalidate();
            }
        }

        /// <summary>
        /// Changing the mode repaints, but new hit results arrive only on the next mouse move or
        /// press.
        /// </summary>
        public bool HitTestEvents
        {
            get { return m_bHitTestEvents; }
            set
            {
                m_bHitTestEvents = value;
                this.Invalidate();
            }
        }

        /// <summary>
        /// When true, mouse press, move and release return right after their base handlers, so
        /// there are no hit events, cursor change, zoom box or context menu.
        /// </summary>
        public bool DisableUserInteraction
        {
            get { return m_bDisableUserInteraction; }
            set
            {
                m_bDisableUserInteraction = value;
                this.Invalidate();
            }
        }

        /// <summary>
        /// When true, a right-button press does not open the Restore View menu.
        /// </summary>
        public bool DisableContextMenu
        {
            get;
            set;
        }

        public bool GridVisible
        {
            get { return m_bGridVisible; }
            set
            {
                m_bGridVisible = value;
                this.Invalidate();
            }
        }

        public SmoothingMode SmoothingMode
        {
            get { return m_SmoothingMode; }
            set
            {
                m_SmoothingMode = value;
                this.Invalidate();
            }
        }

        /// <summary>
        /// The plot area is the whole client rectangle, so every pixel/unit mapping, clip and hit
        /// test uses it; axes come from scale controls placed outside the viewport.
        /// </summary>
        public Rectangle PlotRectangle
        {
            get { return this.ClientRectangle; }
        }

        /// <summary>
        /// Start color of the background gradient at the plot top; when it equals BottomColor, a
        /// solid fill is used instead.
        /// </summary>
        public Color TopColor
        {
            get { return m_TopColor; }
            set
            {
                m_TopColor = value;
                this.Invalidate();
            }
        }
        public Color BottomColor
        {
            get { return m_BottomColor; }
            set
            {
                m_BottomColor = value;
                this.Invalidate();
            }
        }

        public Color MajorGridColor
        {
            get { return m_MajorGridColor; }
            set
            {
                m_MajorGridColor = value;
                this.Invalidate();
            }
        }
        public Color SemiMajorGridColor
        {
            get { return m_SemiMajorGridColor; }
            set
            {
                m_SemiMajorGridColor = value;
                this.Invalidate();
            }
        }

        public Color AxisColor
        {
            get { return m_AxisColor; }
            set
            {
                m_AxisColor = value;
                this.Invalidate();
            }
        }
        #endregion

        /// <summary>
        /// DoubleBuffered is set both before and after InitializeComponent. The two colors are
        /// written to the fields directly, which replaces the blue field initializers with black
        /// without calling Invalidate.
        /// </summary>
        public ViewPortXY()
        {
            this.DoubleBuffered = true;
            this.DisableContextMenu = false;
            this.GridVisible = true;

            this.InitializeComponent();

            this.DoubleBuffered = true;

            this.BackColor = Color.Black;

            m_TopColor = Color.Black;
            m_BottomColor = Color.Black;

            // The control Font is used for the designer note and for measuring label height;
            // sample labels use m_BeaconNameFont.
            this.Font = new Font("Arial", 8.0f, FontStyle.Regular);
        }

        /// <summary>
        /// Each call subscribes this viewport to both scales' change events and needs non-null
        /// scales. When several channels share one scale, that scale holds one subscription per
        /// channel, so for each change the handler runs once per sharing channel.
        /// </summary>
        public void AddChannel(GraphingChannelXY ch)
        {
            m_Channels.Add(ch);
            ch.XScale.ScaleChangedEvent += new Scale_Base10.ScaleChangedDelegate(OnXScaleChangedEvent);
            ch.YScale.ScaleChangedEvent += new Scale_Base10.ScaleChangedDelegate(OnYScaleChangedEvent);
            this.Invalidate();
        }

        /// <summary>
        /// Runs after an X scale changes. With locked scales, it sets every channel's Y span so
        /// that Y units per pixel equal X units per pixel. Example: an X span of 100 over 400 px
        /// with a client height of 200 gives a preferred Y span of 50. With a current Y span of 80,
        /// a Left zoom reference adds 30 to the start, which keeps the old end; Center adds 15,
        /// which keeps the midpoint; any other reference leaves the start unchanged.
        /// </summary>
        void OnXScaleChangedEvent(object sender, ScaleChangedEventArgs ea)
        {
            if (m_bLockXYScales == true)
            {
                double span, heightUnits;
                Rectangle r = this.ClientRectangle;

                // Every channel is adjusted, not only the one whose scale raised the event; sender
                // is not read.
                foreach (GraphingChannelXY g in m_Channels)
                {
                    if (g.YScale != null)
                    {
                        span = g.XScale.SpanUnits;
                        heightUnits = g.YScale.SpanUnits;
                        // X units per pixel times the client height; a zero client width makes
                        // this infinite or NaN.
                        double preferredHeightUnits = (span / (double)r.Width) * r.Height;
                        Scale_Base10.ZoomReferencePoint zoomRef = g.YScale.ZoomReference;

                        if (zoomRef == Scale_Base10.ZoomReferencePoint.EndPoint)
                        {
                            g.YScale.StartUnits += heightUnits - preferredHeightUnits;
                        }
                        else if (zoomRef == Scale_Base10.ZoomReferencePoint.MidPoint)
                        {
                            g.YScale.StartUnits += (heightUnits - preferredHeightUnits) / 2.0;
                        }

                        // Set after the start, so the start shift above was computed from the old
                        // span.
                        g.YScale.SpanUnits = preferredHeightUnits;
                    }
                }
            }

            this.Invalidate();
        }
        /// <summary>
        /// Counterpart of OnXScaleChangedEvent: with locked scales, it sets each channel's X span
        /// to Y units per pixel times the client width, keeping the X end for a Left reference and
        /// the midpoint for Center.
        /// </summary>
        void OnYScaleChangedEvent(object sender, ScaleChangedEventArgs ea)
        {

            if (m_bLockXYScales == true)
            {
                double span, widthUnits;
                Rectangle r = this.ClientRectangle;

                foreach (GraphingChannelXY g in m_Channels)
                {
                    if (g.XScale != null)
                    {
                        span = g.YScale.SpanUnits;
                        widthUnits = g.XScale.SpanUnits;
                        double preferredWidthUnits = (span / (double)r.Height) * r.Width;
                        Scale_Base10.ZoomReferencePoint zoomRef = g.XScale.ZoomReference;

                        if (zoomRef == Scale_Base10.ZoomReferencePoint.EndPoint)
                        {
                            g.XScale.StartUnits += widthUnits - preferredWidthUnits;
                        }
                        else if (zoomRef == Scale_Base10.ZoomReferencePoint.MidPoint)
                        {
                            g.XScale.StartUnits += (widthUnits - preferredWidthUnits) / 2.0;
                        }

                        g.XScale.SpanUnits = preferredWidthUnits;
                    }
                }
            }

            this.Invalidate();
        }

        /// <summary>
        /// uid must belong to a channel in the list; otherwise GetChannel returns null and reading
        /// ch.XScale throws NullReferenceException. Each -= removes one matching subscription from
        /// the scale.
        /// </summary>
        public void RemoveChannel(int uid)
        {
            GraphingChannelXY ch = GetChannel(uid);
            ch.XScale.ScaleChangedEvent -= new Scale_Base10.ScaleChangedDelegate(OnXScaleChangedEvent);
            ch.YScale.ScaleChangedEvent -= new Scale_Base10.ScaleChangedDelegate(OnYScaleChangedEvent);
            m_Channels.Remove(ch);
            this.Invalidate();
        }
        /// <summary>
        /// Unsubscribes every channel's scales before clearing the list, so later changes on those
        /// scales no longer reach this control.
        /// </summary>
        public void RemoveAllChannels()
        {
            foreach (GraphingChannelXY gch in m_Channels)
            {
                gch.XScale.ScaleChangedEvent -= new Scale_Base10.ScaleChangedDelegate(OnXScaleChangedEvent);
                gch.YScale.ScaleChangedEvent -= new Scale_Base10.ScaleChangedDelegate(OnYScaleChangedEvent);
            }
            m_Channels.Clear();
            this.Invalidate();
        }
        /// <summary>
        /// Returns the first channel whose Name equals name by case-sensitive ordinal comparison,
        /// or null.
        /// </summary>
        public GraphingChannelXY GetChannel(string name)
        {
            foreach (GraphingChannelXY ch in m_Channels)
            {
                if (ch.Name.Equals(name))
                    return ch;
            }
            return null;
        }
        /// <summary>
        /// Linear search that returns the first channel with the given UID, or null.
        /// </summary>
        public GraphingChannelXY GetChannel(int uid)
        {
            foreach (GraphingChannelXY ch in m_Channels)
            {
                if (ch.UID == uid)
                    return ch;
            }
            return null;
        }

        /// <summary>
        /// Refits scales to the visible samples of visible channels. If a later visible channel
        /// shares the first visible channel's scale object, the extents are merged and written
        /// to that shared scale; otherwise each channel's own scale gets its own padded extent. A
        /// false flag for an axis resets that axis to the channel's preferred start and span
        /// instead. Any exception is swallowed, which skips ViewChangedEvent, but the control is
        /// still invalidated.
        /// </summary>
        public void ZoomToFit(bool bDoitForX, bool bDoitForY)
        {

            // With no channels, nothing changes and no event or repaint happens.
            if (m_Channels.Count == 0)
                return;

            try
            {

                Rectangle rc = this.ClientRectangle;

                // check to see if all the channels are using the same scales
                Scale_Base10 commonScaleForAllXs = null;
                Scale_Base10 commonScaleForAllYs = null;

                bool useCommonX = false;
                bool useCommonY = false;

                // useCommonX becomes true only when a later visible channel holds the same XScale
                // reference as the first visible channel. A single visible channel, or channels
                // with distinct scales, leave it false. The same applies to Y.
                foreach (GraphingChannelXY ch in m_Channels)
                {
                    if (ch.ChannelVisible)
                    {
                        if (commonScaleForAllXs == null)
                            commonScaleForAllXs = ch.XScale;
                        else if (commonScaleForAllXs == ch.XScale)
                            useCommonX = true;

                        if (commonScaleForAllYs == null)
                            commonScaleForAllYs = ch.YScale;
                        else if (commonScaleForAllYs == ch.YScale)
                            useCommonY = true;
                    }
                }

                // Seeded with extreme values so the first extent compared replaces them.
                double commonStartXUnits = double.MaxValue;
                double commonEndXUnits = double.MinValue;
                double commonStartYUnits = double.MaxValue;
                double commonEndYUnits = double.MinValue;

                // loop through all channels and find the extents

                foreach (GraphingChannelXY ch in m_Channels)
                {
                    if (ch.ChannelVisible)
                    {
                        // Per-channel extents. validX and validY record whether any visible sample
                        // had a non-NaN coordinate, since otherwise the extremes stay at MaxValue
                        // and MinValue.
                        double minX = double.MaxValue;
                        double maxX = double.MinValue;
                        double minY = double.MaxValue;
                        double maxY = double.MinValue;
                        bool validX = false;
                        bool validY = false;


                        // need to pad ends of Bar and Arrow charts to extend edge to edge
                        if (ch.ChannelStyle == GraphingChannelXY.Style.Arrows || ch.ChannelStyle == GraphingChannelXY.Style.Bars)
                        {
                            // Seeds the value axis with zero so the extent always includes the bar
                            // base. Example: horizontal bars with X values 5 to 40 give an X
                            // extent of 0 to 40.
                            if (ch.BarOrientation == Orientation.Horizontal)
                                minX = maxX = 0;
                            else
                                minY = maxY = 0;
                        }

                        for (int i = 0; i < ch.Count; i++)
                        {
                            GraphingChannelItemXY item = ch[i];

                            if (item.Visible)
                            {

                                // NaN marks a missing coordinate and is skipped per axis, so a
                                // sample with a NaN Y still widens X.
                                if (double.IsNaN(item.X) == false)
                                {
                                    if (item.X < minX)
                                        minX = item.X;
                                    if (item.X > maxX)
                                        maxX = item.X;
                                    validX = true;
                                }

                                if (double.IsNaN(item.Y) == false)
                                {
                                    if (item.Y < minY)
                                        minY = item.Y;
                                    if (item.Y > maxY)
                                        maxY = item.Y;
                                    validY = true;
                                }
                            }
                        }

                        // Widens the axis with fewer units per pixel so both axes end up equal and
                        // stay centred on the data. Example: client 400x200 with X and Y extents
                        // 0..100 gives 0.25 and 0.5 units per pixel, so X grows by (0.5*400-100)/2
                        // = 50 on each side, to -50..150.
                        if (m_bLockXYScales == true)
                        {
                            double spanX = maxX - minX;
                            double spanY = maxY - minY;
                            double xUnitsPerPixel = spanX / rc.Width;
                            double yUnitsPerPixel = spanY / rc.Height;
                            if (xUnitsPerPixel > yUnitsPerPixel)
                            {
                                minY -= ((xUnitsPerPixel * rc.Height) - spanY) / 2;
                                maxY += ((xUnitsPerPixel * rc.Height) - spanY) / 2;
                            }
                            else
                            {
                                minX -= ((yUnitsPerPixel * rc.Width) - spanX) / 2;
                                maxX += ((yUnitsPerPixel * rc.Width) - spanX) / 2;
                            }
                        }

                        // With a shared X scale, this channel only contributes its extent, or its
                        // preferred range when it has no valid X or asks for preferred units; the
                        // scale itself is set after the loop.
                        if (useCommonX == true && ch.XScale == commonScaleForAllXs)
                        {
                            if (validX == true && ch.UsePreferredXUnits == false)
                            {
                                if (minX < commonStartXUnits)
                                    commonStartXUnits = minX;
                                if (maxX > commonEndXUnits)
                                    commonEndXUnits = maxX;
                            }
                            else
                            {
                                if (ch.PreferredXStartUnits < commonStartXUnits)
                                    commonStartXUnits = ch.PreferredXStartUnits;
                                if (ch.PreferredXStartUnits + ch.PreferredXSpanUnits > commonEndXUnits)
                                    commonEndXUnits = ch.PreferredXStartUnits + ch.PreferredXSpanUnits;
                            }
                        }
                        else
                        {
                            if (validX == true && ch.UsePreferredXUnits == false)
                            {
                                double newSpan = maxX - minX;
                                // A span below the scale minimum is widened by the minimum on each
                                // side, giving at least twice MinSpanUnits. Example: one sample at
                                // X 5 with MinSpanUnits 1 gives 4 to 6. The minimum comes from the
                                // first visible channel's X scale, which is not necessarily this
                                // channel's.
                                if (newSpan < commonScaleForAllXs.MinSpanUnits)
                                {
                                    minX -= commonScaleForAllXs.MinSpanUnits;
                                    maxX += commonScaleForAllXs.MinSpanUnits;
                                    newSpan = maxX - minX;
                                }

                                // add padding around graph, use same padding if available
                                double xPad = (newSpan / 50);
                                // Pads by 1/50 of the span on each side. Example: an extent of 10
                                // to 60 has span 50 and pad 1, so the scale starts at 9 with span
                                // 52.
                                minX -= xPad;
                                maxX += xPad;
                                newSpan = maxX - minX;
                                // A false flag ignores the computed extent and restores the
                                // preferred range.
                                if (bDoitForX == true)
                                {
                                    ch.XScale.StartUnits = minX;
                                    ch.XScale.SpanUnits = newSpan;
                                }
                                else
                                {
                                    ch.XScale.StartUnits = ch.PreferredXStartUnits;
                                    ch.XScale.SpanUnits = ch.PreferredXSpanUnits;
                                }
                            }
                            else
                            {
                                // Used when there is no valid X data or the channel prefers fixed
                                // units; the preferred range applies whatever bDoitForX says.
                                ch.XScale.StartUnits = ch.PreferredXStartUnits;
                                ch.XScale.SpanUnits = ch.PreferredXSpanUnits;
                            }
                        }

                        // Y follows the same shared-or-own logic as X, with its own flags and
                        // preferred values.
                        if (useCommonY == true && ch.YScale == commonScaleForAllYs)
                        {
                            if (validY == true && ch.UsePreferredYUnits == false)
                            {
                                if (minY < commonStartYUnits)
                                    commonStartYUnits = minY;
                                if (maxY > commonEndYUnits)
                                    commonEndYUnits = maxY;
                            }
                            else
                            {
                                if (ch.PreferredYStartUnits < commonStartYUnits)
                                    commonStartYUnits = ch.PreferredYStartUnits;
                                if (ch.PreferredYStartUnits + ch.PreferredYSpanUnits > commonEndYUnits)
                                    commonEndYUnits = ch.PreferredYStartUnits + ch.PreferredYSpanUnits;
                            }
                        }
                        else
                        {
                            if (validY == true && ch.UsePreferredYUnits == false)
                            {
                                double newSpan = maxY - minY;
                                // The minimum span is taken from the first visible channel's Y
                                // scale.
                                if (newSpan < commonScaleForAllYs.MinSpanUnits)
                                {
                                    minY -= commonScaleForAllYs.MinSpanUnits;
                                    maxY += commonScaleForAllYs.MinSpanUnits;
                                    newSpan = maxY - minY;
                                }

                                // add padding around graph at least a little
                                double yPad = (newSpan / 50);
                                minY -= yPad;
                                maxY += yPad;
                                newSpan = maxY - minY;
                                if (bDoitForY == true)
                                {
                                    ch.YScale.StartUnits = minY;
                                    ch.YScale.SpanUnits = newSpan;
                                }
                                else
                                {
                                    ch.YScale.StartUnits = ch.PreferredYStartUnits;
                                    ch.YScale.SpanUnits = ch.PreferredYSpanUnits;
                                }
                            }
                            else
                            {
                                ch.YScale.StartUnits = ch.PreferredYStartUnits;
                                ch.YScale.SpanUnits = ch.PreferredYSpanUnits;
                            }
                        }

                    } // end if visible

                } // end foreach


                // Applies the same equal units-per-pixel widening to the merged extents.
                if (m_bLockXYScales == true)
                {
                    double spanX = commonEndXUnits - commonStartXUnits;
                    double spanY = commonEndYUnits - commonStartYUnits;

                    double xUnitsPerPixel = spanX / rc.Width;
                    double yUnitsPerPixel = spanY / rc.Height;

                    if (xUnitsPerPixel > yUnitsPerPixel)
                    {
                        commonStartYUnits -= ((xUnitsPerPixel * rc.Height) - spanY) / 2;
                        commonEndYUnits += ((xUnitsPerPixel * rc.Height) - spanY) / 2;
                    }
                    else
                    {
                        commonStartXUnits -= ((yUnitsPerPixel * rc.Width) - spanX) / 2;
                        commonEndXUnits += ((yUnitsPerPixel * rc.Width) - spanX) / 2;
                    }
                }

                // Same minimum-span widening and 2% padding as the per-channel path, then written
                // to the shared X scale.
                if (useCommonX == true)
                {
                    double newSpan = commonEndXUnits - commonStartXUnits;

                    if (newSpan < commonScaleForAllXs.MinSpanUnits)
                    {
                        commonStartXUnits -= commonScaleForAllXs.MinSpanUnits;
                        commonEndXUnits += commonScaleForAllXs.MinSpanUnits;
                        newSpan = commonEndXUnits - commonStartXUnits;
                    }

                    // add padding around graph at least a little
                    double xPad = (newSpan / 50);
                    commonStartXUnits -= xPad;
                    commonEndXUnits += xPad;
                    newSpan = commonEndXUnits - commonStartXUnits;
                    if (bDoitForX == true)
                    {
                        commonScaleForAllXs.StartUnits = commonStartXUnits;
                        commonScaleForAllXs.SpanUnits = newSpan;
                    }
                    else
                    {
                        commonScaleForAllXs.StartUnits = m_Channels[0].PreferredXStartUnits;
                        commonScaleForAllXs.SpanUnits = m_Channels[0].PreferredXSpanUnits;
                    }
                }

                // Y counterpart of the shared-scale write, to the shared Y scale.
                if (useCommonY == true)
                {
                    double newSpan = commonEndYUnits - commonStartYUnits;

                    if (newSpan < commonScaleForAllYs.MinSpanUnits)
                    {
                        commonStartYUnits -= commonScaleForAllYs.MinSpanUnits;
                        commonEndYUnits += commonScaleForAllYs.MinSpanUnits;
                        newSpan = commonEndYUnits - commonStartYUnits;
                    }

                    // add padding around graph at least a little
                    double yPad = (newSpan / 50);
                    commonStartYUnits -= yPad;
                    commonEndYUnits += yPad;
                    newSpan = commonEndYUnits - commonStartYUnits;

                    if (bDoitForY == true)
                    {
                        commonScaleForAllYs.StartUnits = commonStartYUnits;
                        commonScaleForAllYs.SpanUnits = newSpan;
                    }
                    else
                    {
                        commonScaleForAllYs.StartUnits = m_Channels[0].PreferredYStartUnits;
                        commonScaleForAllYs.SpanUnits = m_Channels[0].PreferredYSpanUnits;
                    }
                }

                // Raised only when nothing above threw.
                if (ViewChangedEvent != null)
                    ViewChangedEvent(this, EventArgs.Empty);
            }
            catch { }

            this.Invalidate();
        }

        /// <summary>
        /// Moves and sizes a scale control so it sits flush against one side of this viewport. It
        /// uses this.Bounds, which is in parent coordinates, so the result lines up only when the
        /// scale has the same parent. Along the shared edge the scale is lengthened by its start
        /// and end margins; across it, the scale keeps its own thickness. Example: viewport bounds
        /// X 50, Y 20, 300x200 and a bottom scale 30 high with margins 10 and 10 give X 40, Y 220,
        /// width 320, height 30.
        /// </summary>
        public void AlignScaleToSide(Scale_Base10 scale, AnchorStyles anchorSide)
        {
            Rectangle clientRect = this.Bounds;

            switch (anchorSide)
            {
                case AnchorStyles.Top:
                    {
                        // A vertical scale is not placed on the top edge; the call returns without
                        // moving it. Other anchor values, including combined flags, match no case
                        // and do nothing.
                        if (scale.ScaleOrientation == Orientation.Vertical)
                            return;
                        Rectangle newBounds = new Rectangle();
                        newBounds.X = clientRect.X - scale.ScaleStartMarginPixels;
                        newBounds.Width = scale.ScaleStartMarginPixels + clientRect.Width + scale.ScaleEndMarginPixels;
                        // Placed just above the viewport, so its bottom edge meets the viewport's
                        // top.
                        newBounds.Y = clientRect.Y - ((Control)scale).Height;
                        newBounds.Height = ((Control)scale).Height;

                        ((Control)scale).Bounds = newBounds;
                        break;
                    }
                case AnchorStyles.Bottom:
                    {
                        if (scale.ScaleOrientation == Orientation.Vertical)
                            return;
                        Rectangle newBounds = new Rectangle();
                        newBounds.X = clientRect.X - scale.ScaleStartMarginPixels;
                        newBounds.Width = scale.ScaleStartMarginPixels + clientRect.Width + scale.ScaleEndMarginPixels;
                        newBounds.Y = clientRect.Y + clientRect.Height;
                        newBounds.Height = ((Control)scale).Height;

                        ((Control)scale).Bounds = newBounds;
                        break;
                    }
                case AnchorStyles.Left:
                    {
                        if (scale.ScaleOrientation == Orientation.Horizontal)
                            return;
                        Rectangle newBounds = new Rectangle();
                        // Left side: extended upward by the start margin and downward by the end
                        // margin.
                        newBounds.Y = clientRect.Y - scale.ScaleStartMarginPixels;
                        newBounds.Height = scale.ScaleStartMarginPixels + clientRect.Height + scale.ScaleEndMarginPixels;
                        newBounds.X = clientRect.X - ((Control)scale).Width;
                        newBounds.Width = ((Control)scale).Width;

                        ((Control)scale).Bounds = newBounds;
                        break;
                    }
                case AnchorStyles.Right:
                    {
                        if (scale.ScaleOrientation == Orientation.Horizontal)
                            return;
                        Rectangle newBounds = new Rectangle();
                        newBounds.Y = clientRect.Y - scale.ScaleStartMarginPixels;
                        newBounds.Height = scale.ScaleStartMarginPixels + clientRect.Height + scale.ScaleEndMarginPixels;
                        newBounds.X = clientRect.X + clientRect.Width;
                        newBounds.Width = ((Control)scale).Width;

                        ((Control)scale).Bounds = newBounds;
                        break;
                    }
            }

        }

        /// <summary>
        /// Returns the first channel with the given content, or null.
        /// </summary>
        public GraphingChannelXY GetChannel(GraphingChannelXY.Content c)
        {
            foreach (GraphingChannelXY g in m_Channels)
            {
                if (g.ChannelContent == c)
                    return g;
            }
            return null;
        }

        /// <summary>
        /// Does nothing when no channel has that content, and this method does not call Invalidate.
        /// </summary>
        public void SetChannelVisibility(GraphingChannelXY.Content c, bool bVisible)
        {
            GraphingChannelXY g = GetChannel(c);

            if (g != null)
                g.ChannelVisible = bVisible;
        }

        #region Overrides

        /// <summary>
        /// The unit/pixel mapping depends on the client size, so any resize needs a full repaint.
        /// </summary>
        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            this.Invalidate();
        }

        /// <summary>
        /// Replaces the base background paint with the plot fill and does not call the base method.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
            this.DrawBackground(e.Graphics);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Graphics graphics = e.Graphics;

            // In the designer, only a red outline and a placement hint are drawn; no channels are
            // painted.
            if (this.DesignMode)
            {
                try
                {
                    using (Pen pen = new Pen(Color.Red, 1))
                    {
                        Rectangle rc = this.ClientRectangle;
                        // DrawRectangle covers Width+1 pixels, so shrinking by one keeps the right
                        // and bottom edges inside the control.
                        --rc.Width;
                        --rc.Height;
                        graphics.DrawRectangle(pen, rc);
                    }
                }
                catch { }

                Rectangle r = this.ClientRectangle;
                r.X += 5;
                r.Width -= 10;
                r.Y += 10;
                r.Height -= 20;

                try
                {
                    graphics.DrawString("Note: To correctly align scales to viewport always use: ViewPort.AlignScaleToSide().",
                        this.Font, Brushes.Orange, r);
                }
                catch { }
            }
            else
            {
                // Order matters: grid first, then channels over it, then the zoom box on top.
                graphics.SmoothingMode = m_SmoothingMode;
                this.DrawGrid(graphics);
                this.DrawChannels(graphics);

                // mouse drag
                if (!m_DragRect.IsEmpty && m_bZoomRectDrag)
                {
                    // The drag rectangle has a negative width or height when dragging left or up;
                    // Normalize makes it drawable.
                    Rectangle newRect = this.Normalize(m_DragRect);

                    try
                    {
                        ControlPaint.DrawFocusRectangle(graphics, newRect,
                            Color.Gray, Color.Black);
                    }
                    catch { }
                }
            }
        }

        #endregion
        #region Events

        /// <summary>
        /// Returns the first visible sample in index order whose display position is strictly
        /// within 8 pixels of the mouse on both axes, and formats its values with the current
        /// culture. Positions are computed as in DrawLinesAndMarkers and mirrored for reversed
        /// scales. Example: a plot 400 px wide at X 0 with X start 0 and span 100 puts X 25 at
        /// pixel 100, so mouse X 93 to 107 matches. Samples with a NaN Y are skipped.
        /// </summary>
        bool HitTestInfo(GraphingChannelXY gch, PointF mousePoint, out string xInfo, out string yInfo)
        {
            bool b = false;
            xInfo = String.Empty;
            yInfo = String.Empty;

            Rectangle plotRect = this.PlotRectangle;
            double pixelsPerXUnit = (double)plotRect.Width / (double)gch.XScale.SpanUnits;
            double pixelsPerYUnit = (double)plotRect.Height / (double)gch.YScale.SpanUnits;

            for (int i = gch.Count, j = 0; j < i; ++j)
            {
                if (gch[j].Visible)
                {
                    double sampleXValue = gch[j].X;
                    double sampleYValue = gch[j].Y;

                    if (!double.IsNaN(sampleYValue))
                    {
                        float pixelX = (float)(plotRect.X + ((sampleXValue - gch.XScale.StartUnits) * pixelsPerXUnit));
                        float pixelY = (float)(plotRect.Y + ((sampleYValue - gch.YScale.StartUnits) * pixelsPerYUnit));

                        // Despite its name, this holds the sample's display position, which is
                        // compared with the mouse.
                        PointF transformedMouse = this.ConvertForDisplay(gch, new PointF(pixelX, pixelY));

                        if ((Math.Abs(transformedMouse.X - mousePoint.X) < 8) && (Math.Abs(transformedMouse.Y - mousePoint.Y) < 8))
                        {
                            xInfo = sampleXValue.ToString();
                            yInfo = sampleYValue.ToString();
                            b = true;
                            break;
                        }
                    }
                }
            }
            return b;
        }

        /// <summary>
        /// Scans from the last sample toward the start and matches on horizontal distance alone,
        /// strictly under 4 pixels, so the highest-indexed nearby sample wins. A match with an
        /// empty name still returns true, but with an empty type and description; otherwise the
        /// sample's Name and Status are returned. Y is not compared.
        /// </summary>
        bool HitTestEvent(GraphingChannelXY gch, PointF mousePoint, out string type, out string descr)
        {
            bool b = false;
            type = String.Empty;
            descr = String.Empty;

            Rectangle plotRect = this.PlotRectangle;
            double pixelsPerXUnit = (double)plotRect.Width / (double)gch.XScale.SpanUnits;
            double pixelsPerYUnit = (double)plotRect.Height / (double)gch.YScale.SpanUnits;

            for (int i = gch.Count - 1; i >= 0; --i)
            {
                if (gch[i].Visible)
                {
                    double sampleXValue = gch[i].X;
                    double sampleYValue = gch[i].Y;

                    float pixelX = (float)(plotRect.X + ((sampleXValue - gch.XScale.StartUnits) * pixelsPerXUnit));
                    float pixelY = (float)(plotRect.Y + ((sampleYValue - gch.YScale.StartUnits) * pixelsPerYUnit));

                    PointF transformedMouse = this.ConvertForDisplay(gch, new PointF(pixelX, pixelY));

                    if (Math.Abs(transformedMouse.X - mousePoint.X) < 4)
                    {
                        if (String.IsNullOrEmpty(gch[i].Name))
                        {
                            type = String.Empty;
                            descr = String.Empty;
                        }
                        else
                        {
                            type = gch[i].Name;
                            descr = gch[i].Status;
                        }
                        b = true;
                        break;
                    }
                }
            }
            return b;
        }

        #endregion
        #region Mouse Events

        /// <summary>
        /// Reports hit results first, then handles the zoom box and the menu. In hit-event mode
        /// only HitTestEvent runs, otherwise only HitTestInfo, and the loop stops at the first
        /// visible channel with a match.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);

            if (m_bDisableUserInteraction == true)
                return;

            // Switches to a cross inside the plot. Since the plot is the whole client area, that
            // is every point in the control, and the cursor is never set back here.
            this.SetCursor(e.Location);
            m_MouseHoverPoint = e.Location;

            // Fires before hit testing, only in hit-event mode.
            if (HitTestEvents && MouseXMovedEvent != null)
                MouseXMovedEvent(e.X);

            bool bEventMatched = false;
            bool bInfoMatched = false;
            string xInfo = String.Empty;
            string yInfo = String.Empty;
            string tInfo = String.Empty;
            string dInfo = String.Empty;
            string cInfo = String.Empty;

            foreach (GraphingChannelXY gch in m_Channels)
            {
                if (gch.ChannelVisible)
                {
                    // Holds the name of the channel being tested; it survives only when an info
                    // hit breaks the loop, and is cleared below otherwise.
                    cInfo = gch.Name;

                    if (HitTestEvents)
                    {
                        if (HitTestEvent(gch, m_MouseHoverPoint, out tInfo, out dInfo))
                        {
                            bEventMatched = true;
                            break;
                        }
                    }
                    else if (HitTestInfo(gch, m_MouseHoverPoint, out xInfo, out yInfo))
                    {
                        bInfoMatched = true;
                        break;
                    }
                }
            }

            // Mainly clears cInfo, which the loop set for every visible channel tested, so
            // listeners get empty strings when nothing matched.
            if (bInfoMatched == false)
            {
                xInfo = String.Empty;
                yInfo = String.Empty;
                cInfo = String.Empty;
            }
            if (bEventMatched == false)
            {
                tInfo = String.Empty;
                dInfo = String.Empty;
            }

            if (HitTestInfoEvent != null)
                HitTestInfoEvent(xInfo, yInfo);
            if (HitTestExtraInfoEvent != null)
                HitTestExtraInfoEvent(xInfo, yInfo, dInfo, cInfo);
            if (HitTestEventEvent != null)
                HitTestEventEvent(tInfo, dInfo);

            // The zoom box and context menu are handled only while the control holds mouse
            // capture.
            if (!this.Capture)
                return;

            Point p = e.Location;

            if (e.Button == MouseButtons.Left)
            {
                // Starts a zoom box anchored at the press point; mouse moves fill in its width and
                // height.
                if (this.PlotRectangle.Contains(p))
                {
                    this.Capture = true;
                    m_bZoomRectDrag = true;
                    m_DragRect.X = p.X;
                    m_DragRect.Y = p.Y;
                }
            }
            else if (e.Button == MouseButtons.Right)
            {
                // The menu opens at the click position in client coordinates.
                if (this.DisableContextMenu == false)
                    contextMenuStrip1.Show(this, new Point(e.X, e.Y));
            }
        }

        /// <summary>
        /// Repeats the press-time hit test on every move, then, during a zoom drag with capture,
        /// stretches the box to the mouse.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);

            if (m_bDisableUserInteraction == true)
                return;

            this.SetCursor(e.Location);
            m_MouseHoverPoint = e.Location;

            if (this.HitTestEvents && MouseXMovedEvent != null)
                MouseXMovedEvent(e.X);

            bool bEventMatched = false;
            bool bInfoMatched = false;
            string xInfo = String.Empty;
            string yInfo = String.Empty;
            string tInfo = String.Empty;
            string dInfo = String.Empty;
            string cInfo = String.Empty;

            foreach (GraphingChannelXY gch in m_Channels)
            {
                if (gch.ChannelVisible)
                {
                    cInfo = gch.Name;

                    if (this.HitTestEvents)
                    {
                        if (HitTestEvent(gch, m_MouseHoverPoint, out tInfo, out dInfo))
                        {
                            bEventMatched = true;
                            break;
                        }
                    }
                    else if (HitTestInfo(gch, m_MouseHoverPoint, out xInfo, out yInfo))
                    {
                        bInfoMatched = true;
                        break;
                    }
                }
            }

            if (bInfoMatched == false)
            {
                xInfo = String.Empty;
                yInfo = String.Empty;
                cInfo = String.Empty;
            }
            if (bEventMatched == false)
            {
                tInfo = String.Empty;
                dInfo = String.Empty;
            }

            if (HitTestInfoEvent != null)
                HitTestInfoEvent(xInfo, yInfo);
            if (HitTestExtraInfoEvent != null)
                HitTestExtraInfoEvent(xInfo, yInfo, dInfo, cInfo);
            if (HitTestEventEvent != null)
                HitTestEventEvent(tInfo, dInfo);



            if (!this.Capture)
                return;

            if (!this.Capture)
                return;

            Point p = e.Location;
            Rectangle rc = this.ClientRectangle;
            Rectangle plotRect = this.PlotRectangle;

            if (m_bZoomRectDrag)
            {
                // Signed size from the anchor; negative when dragging left or up.
                m_DragRect.Width = p.X - m_DragRect.X;
                m_DragRect.Height = p.Y - m_DragRect.Y;

                // Keeps the box at the client aspect ratio, resetting the axis that moved more
                // relative to the client size from the other. Example: client 400x200 and an
                // offset of 100 by 20 give 100/400 = 0.25 against 20/200 = 0.1, so the width
                // becomes 20*2 = 40. A width derived from the height takes the height's sign, so
                // it is flipped when exactly one offset is negative, pointing it back toward the
                // mouse.
                if (LockXYScales)
                {
                    if (Math.Abs((double)m_DragRect.Width / (double)rc.Width) >
                       Math.Abs((double)m_DragRect.Height / (double)rc.Height))
                    {
                        m_DragRect.Width = (int)((double)m_DragRect.Height *
                            ((double)rc.Width / (double)rc.Height));

                        if ((p.X < m_DragRect.X) ^ (p.Y < m_DragRect.Y))
                            m_DragRect.Width = (-1) * m_DragRect.Width;
                    }
                    else
                    {
                        m_DragRect.Height = (int)((double)m_DragRect.Width *
                            ((double)rc.Height / (double)rc.Width));

                        if ((p.X < m_DragRect.X) ^ (p.Y < m_DragRect.Y))
                            m_DragRect.Height = (-1) * m_DragRect.Height;
                    }
                }

                this.Invalidate();
            }
        }

        /// <summary>
        /// Releases capture. On a left release, it applies a pending zoom box larger than 3 pixels
        /// each way to every channel's scales, then always clears the box, raises ViewChangedEvent
        /// and repaints. Other buttons only release capture.
        /// </summary>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);

            if (m_bDisableUserInteraction == true)
                return;

            // Capture is released before the button check, so every release ends capture.
            this.Capture = false;

            Rectangle rc = this.ClientRectangle;
            Rectangle plotRect = this.PlotRectangle;

            if (e.Button == MouseButtons.Left)
            {
                if (m_bZoomRectDrag)
                {
                    Rectangle tmpRc = this.Normalize(m_DragRect);

                    // Boxes of 3 pixels or less on either side count as clicks and do not zoom.
                    if (tmpRc.Width > 3 && tmpRc.Height > 3)
                    {

                        // Visited flags make a scale shared by several channels zoom only once,
                        // for the first channel that reaches it; otherwise a later channel would
                        // recompute from the already zoomed start and span.
                        foreach (GraphingChannelXY ch in m_Channels)
                        {
                            ch.XScale.Visited = false;
                            ch.YScale.Visited = false;
                        }

                        // tmpRc is rebuilt for each channel below, so each channel starts from this
                        // copy of the dragged box.
                        Rectangle dragRc = tmpRc;
                        foreach (GraphingChannelXY ch in m_Channels)
                        {
                            // Box edges are mirrored for reversed scales so pixel positions map
                            // back to unmirrored offsets; the mirror is its own inverse and is the
                            // same call used for drawing.
                            int miny, maxy, minx, maxx;

                            //convert to y scale values
                            miny = this.ConvertYPixelForDisplay(ch.YScale, dragRc.Top);
                            maxy = this.ConvertYPixelForDisplay(ch.YScale, dragRc.Bottom);
                            minx = this.ConvertXPixelForDisplay(ch.XScale, dragRc.Left);
                            maxx = this.ConvertXPixelForDisplay(ch.XScale, dragRc.Right);

                            // Mirroring can swap edges, so the box is rebuilt and normalized, then
                            // shifted to be relative to the plot origin.
                            tmpRc = new Rectangle(minx, miny, maxx - minx, maxy - miny);
                            // normalize
                            tmpRc = this.Normalize(tmpRc);
                            // map from plotRect to draw area
                            tmpRc.X -= plotRect.X;
                            tmpRc.Y -= plotRect.Y;

                            // Pixel offsets become units linearly. Example: a plot 400 px wide
                            // with X start 0 and span 100, and a box with left 100 and width 40,
                            // give min_x 25 and max_x 35.
                            double min_x = ch.XScale.StartUnits + tmpRc.Left * ch.XScale.SpanUnits /
                                (double)plotRect.Width;
                            double max_x = ch.XScale.StartUnits + (tmpRc.Left + tmpRc.Width) * ch.XScale.SpanUnits /
                                (double)plotRect.Width;
                            double min_y = ch.YScale.StartUnits + tmpRc.Top * ch.YScale.SpanUnits /
                                (double)plotRect.Height;
                            double max_y = ch.YScale.StartUnits + (tmpRc.Top + tmpRc.Height) *
                                ch.YScale.SpanUnits / (double)plotRect.Height;

                            double spanX = max_x - min_x;
                            double spanY = max_y - min_y;

                            // A box whose span in units is near zero is ignored for this channel,
                            // leaving its scales unchanged.
                            if ((spanX > 1e-9) && (spanY > 1e-9))
                            {
                                if (ch.XScale.Visited == false)
                                {

                                    ch.XScale.StartUnits = min_x;
                                    ch.XScale.SpanUnits = spanX;
                                    ch.XScale.Visited = true;
                                }

                                if (ch.YScale.Visited == false)
                                {
                                    ch.YScale.StartUnits = min_y;
                                    ch.YScale.SpanUnits = spanY;
                                    ch.YScale.Visited = true;
                                }
                            }
                        }
                    }

                }

                // Cleared on every left release, so a release without a drag also raises
                // ViewChangedEvent.
                m_DragRect = Rectangle.Empty;
                this.m_bZoomRectDrag = false;

                if (ViewChangedEvent != null)
                    ViewChangedEvent(this, EventArgs.Empty);

                this.Invalidate();
            }
        }

        #endregion
        #region ContextMenu

        /// <summary>
        /// Restore View: with ZoomToFitOnRestore false, both axes go back to the preferred range;
        /// with true, both refit to the data.
        /// </summary>
        protected void zoomToFitToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.ZoomToFit(m_bZoomToFitOnRestore, m_bZoomToFitOnRestore);
        }

        #endregion
        #region Helpers

        /// <summary>
        /// Returns an equivalent rectangle with non-negative size by moving X or Y to the far
        /// corner when that size is negative. Example: X 100 with Width -30 becomes X 70 with Width
        /// 30.
        /// </summary>
        private Rectangle Normalize(Rectangle rc)
        {
            Rectangle newRc = rc;

            int rc_w = rc.X + rc.Width;
            int rc_h = rc.Y + rc.Height;

            if (rc_w < rc.X)
            {
                newRc.X = rc_w;
            }
            if (rc_h < rc.Y)
            {
                newRc.Y = rc_h;
            }
            newRc.Width = Math.Abs(rc.Width);
            newRc.Height = Math.Abs(rc.Height);
            return newRc;
        }

        private void SetCursor(Point pt)
        {
            if (this.PlotRectangle.Contains(pt))
            {
                this.Cursor = Cursors.Cross;
            }
        }

        /// <summary>
        /// For a reversed scale, reflects the pixel about the plot's horizontal center; otherwise
        /// it returns the pixel unchanged. Example: with plot X 0 and width 400, 50 becomes 350.
        /// Applying it twice gives the original value, so the same function serves both
        /// unit-to-screen and screen-to-unit directions. A null scale leaves the pixel as it is.
        /// </summary>
        private double ConvertXPixelForDisplay(Scale_Base10 xScale, double inPixel)
        {
            double val = inPixel;
            Rectangle plotRect = this.PlotRectangle;

            if (xScale != null)
            {
                if (xScale.ReverseScale)
                {
                    double smallVal = inPixel - plotRect.X;
                    val = plotRect.X + plotRect.Width - smallVal;
                }
            }

            return val;
        }

        /// <summary>
        /// Vertical counterpart. The unmirrored mapping grows downward from the plot top, so with a
        /// reversed Y scale larger values appear higher.
        /// </summary>
        private double ConvertYPixelForDisplay(Scale_Base10 yScale, double inPixel)
        {
            double val = inPixel;
            Rectangle plotRect = this.PlotRectangle;

            if (yScale != null)
            {
                if (yScale.ReverseScale)
                {
                    double smallVal = inPixel - plotRect.Y;
                    val = plotRect.Y + plotRect.Height - smallVal;
                }
            }
            return val;
        }

        /// <summary>
        /// The integer overload rounds the mirrored result with Math.Round, which rounds halves to
        /// even.
        /// </summary>
        private int ConvertXPixelForDisplay(Scale_Base10 xScale, int inPixel)
        {
            double val = ConvertXPixelForDisplay(xScale, (double)inPixel);

            return (int)Math.Round(val);
        }

        private int ConvertYPixelForDisplay(Scale_Base10 yScale, int inPixel)
        {
            double val = ConvertYPixelForDisplay(yScale, (double)inPixel);

            return (int)Math.Round(val);
        }

        /// <summary>
        /// Applies both axis mirrors of the channel's scales to a pixel point.
        /// </summary>
        private PointF ConvertForDisplay(GraphingChannelXY gch, PointF ptInPixels)
        {
            PointF pt = new PointF();

            pt.X = (float)ConvertXPixelForDisplay(gch.XScale, ptInPixels.X);
            pt.Y = (float)ConvertYPixelForDisplay(gch.YScale, ptInPixels.Y);

            return pt;
        }
        #endregion

        /// <summary>
        /// Draws every visible channel in list order inside a graphics container clipped to the
        /// plot, so EndContainer undoes the clip and the smoothing and text settings changed by the
        /// per-style methods. An exception from any channel is written to trace output and stops
        /// drawing the remaining channels.
        /// </summary>
        private void DrawChannels(Graphics graphics)
        {
            GraphicsContainer container = null;

            try
            {
                container = graphics.BeginContainer();
                Rectangle plotRect = this.PlotRectangle;
                Rectangle clientRect = this.ClientRectangle;

                // just an FYI, this func call really really gets hit
                graphics.SetClip(plotRect);

                foreach (GraphingChannelXY gch in m_Channels)
                {

                    if (gch.ChannelVisible)
                    {
                        // Scale factors from units to pixels; unmirrored, X grows right from the
                        // plot left and Y grows down from the plot top.
                        double pixelsPerXUnit = (double)plotRect.Width / (double)gch.XScale.SpanUnits;
                        double pixelsPerYUnit = (double)plotRect.Height / (double)gch.YScale.SpanUnits;

                        // Each threshold is mapped on both axes; the drawing methods use only X
                        // for horizontal bar orientation and only Y otherwise. The point named
                        // Lower is computed from AlarmThresholdUpper and is passed below as the
                        // alarmUpperPixels argument, and the other way round.
                        PointF alarmThresholdLowerStartPixels = new PointF((float)(plotRect.X + ((gch.AlarmThresholdUpper - gch.XScale.StartUnits) * pixelsPerXUnit)),
                                                                            (float)(plotRect.Y + ((gch.AlarmThresholdUpper - gch.YScale.StartUnits) * pixelsPerYUnit)));
                        PointF alarmThresholdUpperStartPixels = new PointF((float)(plotRect.X + ((gch.AlarmThresholdLower - gch.XScale.StartUnits) * pixelsPerXUnit)),
                                                                            (float)(plotRect.Y + ((gch.AlarmThresholdLower - gch.YScale.StartUnits) * pixelsPerYUnit)));

                        PointF alarmThresholdLowerEndPixels = ConvertForDisplay(gch, alarmThresholdLowerStartPixels);
                        PointF alarmThresholdUpperEndPixels = ConvertForDisplay(gch, alarmThresholdUpperStartPixels);

                        // Alarm lines are drawn before the data, so bars and lines are painted
                        // over them.
                        this.DrawAlarmThresholdLines(graphics, gch, alarmThresholdLowerEndPixels, alarmThresholdUpperEndPixels);
                        // Bars and Arrows share the rectangle layout; every other style goes
                        // through the line and marker path.
                        if (gch.ChannelStyle == GraphingChannelXY.Style.Bars || gch.ChannelStyle == GraphingChannelXY.Style.Arrows)
                            this.DrawBarsAndArrows(graphics, gch, alarmThresholdLowerEndPixels, alarmThresholdUpperEndPixels);
                        else
                            this.DrawLinesAndMarkers(graphics, gch, alarmThresholdLowerEndPixels, alarmThresholdUpperEndPixels);
                    }
                }
            }
            catch (Exception e)
            {
                System.Diagnostics.Trace.WriteLine(e.ToString());
            }
            finally
            {
                graphics.EndContainer(container);
            }
        }
        /// <summary>
        /// Draws two dotted dark red lines across the plot: vertical at the thresholds' X pixels
        /// for horizontal orientation, horizontal at their Y pixels otherwise. Orientation comes
        /// from BarOrientation even for line-style channels.
        /// </summary>
        private void DrawAlarmThresholdLines(Graphics graphics, GraphingChannelXY gch,
            PointF alarmUpperPixels, PointF alarmLowerPixels)
        {
            Rectangle plotRect = this.PlotRectangle;

            if (gch.AlarmThresholdsVisible == false)
                return;

            using (Pen pen = new Pen(Color.DarkRed, 2))
            {
                pen.DashStyle = DashStyle.Dot;
                if (gch.BarOrientation == Orientation.Horizontal)
                {
                    PointF p1, p2;
                    p1 = new PointF(alarmUpperPixels.X, plotRect.Y + plotRect.Height);
                    p2 = new PointF(alarmUpperPixels.X, plotRect.Y);
                    try { graphics.DrawLine(pen, p2, p1); }
                    catch { }

                    PointF p3, p4;
                    p3 = new PointF(alarmLowerPixels.X, plotRect.Y + plotRect.Height);
                    p4 = new PointF(alarmLowerPixels.X, plotRect.Y);
                    try { graphics.DrawLine(pen, p4, p3); }
                    catch { }
                }
                else
                {
                    PointF p1, p2;
                    p1 = new PointF(plotRect.X + plotRect.Width, alarmUpperPixels.Y);
                    p2 = new PointF(plotRect.X, alarmUpperPixels.Y);
                    try { graphics.DrawLine(pen, p1, p2); }
                    catch { }

                    PointF p3, p4;
                    p3 = new PointF(plotRect.X + plotRect.Width, alarmLowerPixels.Y);
                    p4 = new PointF(plotRect.X, alarmLowerPixels.Y);
                    try { graphics.DrawLine(pen, p3, p4); }
                    catch { }
                }
            }
        }
        /// <summary>
        /// Builds one rectangle per sample from the zero baseline to the sample's value, with
        /// BarThickness across the other axis, plus the part past the alarm threshold. It then
        /// fills bars or draws arrow polygons with labels, and finally outlines highlighted samples
        /// across the whole width. Arrays are indexed by sample, so hidden samples and NaN values
        /// leave empty rectangles at their index.
        /// </summary>
        private void DrawBarsAndArrows(Graphics graphics, GraphingChannelXY gch,
            PointF alarmUpperPixels, PointF alarmLowerPixels)
        {
            Rectangle plotRect = this.PlotRectangle;
            graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;

            // the rectangle we are going to display
            double pixelsPerXUnit = (double)plotRect.Width / (double)gch.XScale.SpanUnits;
            double pixelsPerYUnit = (double)plotRect.Height / (double)gch.YScale.SpanUnits;

            // Bars are filled at HighSpeed; the arrow branch later restores the control's
            // smoothing mode.
            graphics.SmoothingMode = SmoothingMode.HighSpeed;

            int count = gch.Count;
            RectangleF[] stackOfRects = new RectangleF[count];
            RectangleF[] stackOfAlarmRects = new RectangleF[count];
            AnchorStyles[] stackOfStyles = new AnchorStyles[count];

            for (int i = 0; i < count; i++)
            {
                if (gch[i].Visible)
                {
                    PointF p1, p2;

                    p1 = p2 = new PointF();
                    bool b = true, b2 = true;
                    RectangleF rc = new RectangleF();
                    rc.X = rc.Y = rc.Width = rc.Height = 0;
                    RectangleF alarmRc;
                    alarmRc = rc;
                    AnchorStyles anchorStyle = AnchorStyles.None;

                    // Horizontal bars start at X 0 at the sample's Y; p1 is this baseline point,
                    // and p2 below is the sample point.
                    if (gch.BarOrientation == Orientation.Horizontal)
                    {
                        const double start = 0.0;
                        double valueToPlot = gch[i].Y;

                        if (double.IsNaN(valueToPlot))
                            b2 = false;
                        else
                        {
                            PointF startPt = new PointF((float)(plotRect.X + ((start - gch.XScale.StartUnits) * pixelsPerXUnit)),
                                                        (float)(plotRect.Y + ((valueToPlot - gch.YScale.StartUnits) * pixelsPerYUnit)));
                            p1 = ConvertForDisplay(gch, startPt);
                        }
                    }
                    else
                    {
                        double valueToPlot = gch[i].X;
                        const double start = 0.0;

                        if (double.IsNaN(valueToPlot))
                            b = false;
                        else
                        {
                            PointF startPt = new PointF((float)(plotRect.X + ((valueToPlot - gch.XScale.StartUnits) * pixelsPerXUnit)),
                                                        (float)(plotRect.Y + ((start - gch.YScale.StartUnits) * pixelsPerYUnit)));
                            p1 = ConvertForDisplay(gch, startPt);
                        }
                    }
                    // b tracks a usable X and b2 a usable Y; a NaN in either clears its flag and
                    // leaves p2 at the origin.
                    double valueToPlotx = gch[i].X;
                    double valueToPloty = gch[i].Y;

                    if (double.IsNaN(valueToPlotx) || double.IsNaN(valueToPloty))
                    {
                        if (double.IsNaN(valueToPlotx))
                            b = false;
                        if (double.IsNaN(valueToPloty))
                            b2 = false;
                    }
                    else
                    {
                        PointF endPt = new PointF((float)(plotRect.X + ((valueToPlotx - gch.XScale.StartUnits) * pixelsPerXUnit)),
                                                    (float)(plotRect.Y + ((valueToPloty - gch.YScale.StartUnits) * pixelsPerYUnit)));
                        p2 = ConvertForDisplay(gch, endPt);
                    }

                    // Horizontal bar: its height is BarThickness centred on the baseline Y, halved
                    // with integer division, and its width runs between the baseline and the
                    // sample X. Example: thickness 10, p1 (50,100) and p2 (130,100) give rc X 50,
                    // Y 95, width 80, height 10, anchored Right.
                    if (gch.BarOrientation == Orientation.Horizontal && b2 == true)
                    {
                        rc.Y = p1.Y - gch.BarThickness / 2;
                        rc.Height = gch.BarThickness;
                        anchorStyle = AnchorStyles.Right;

                        if (b)
                        {
                            if (p2.X > p1.X)
                            {
                                anchorStyle = AnchorStyles.Right;
                                rc.X = p1.X;
                                rc.Width = (p2.X - p1.X);
                                // The alarm rectangle covers the bar beyond the alarmUpperPixels
                                // X. Example: with that X at 110 and p2.X at 130, it is X 110,
                                // width 20.
                                if (p2.X > alarmUpperPixels.X)
                                {
                                    alarmRc.Y = rc.Y;
                                    alarmRc.Height = rc.Height;
                                    alarmRc.X = alarmUpperPixels.X;
                                    alarmRc.Width = (p2.X - alarmUpperPixels.X);
                                }
                            }
                            else
                            {
                                // A bar toward smaller values is anchored Left, and its alarm part
                                // is the stretch left of the alarmLowerPixels X.
                                anchorStyle = AnchorStyles.Left;
                                rc.X = p2.X;
                                rc.Width = (p1.X - p2.X);
                                if (p2.X < alarmLowerPixels.X)
                                {
                                    alarmRc.Y = rc.Y;
                                    alarmRc.Height = rc.Height;
                                    alarmRc.X = p2.X;
                                    alarmRc.Width = (alarmLowerPixels.X - p2.X);
                                }
                            }
                        }
                    }
                    else if (gch.BarOrientation == Orientation.Vertical && b == true)
                    {
                        // Vertical bars follow the same pattern: the width is BarThickness centred
                        // on the sample X, and the height runs from the Y 0 baseline, with a
                        // Bottom anchor when the sample pixel lies below the baseline and Top
                        // otherwise.
                        rc.X = p1.X - gch.BarThickness / 2;
                        rc.Width = gch.BarThickness;
                        anchorStyle = AnchorStyles.Bottom;

                        if (b2)
                        {
                            if (p2.Y > p1.Y)
                            {
                                anchorStyle = AnchorStyles.Bottom;
                                rc.Y = p1.Y;
                                rc.Height = (p2.Y - p1.Y);
                                if (p2.Y > alarmUpperPixels.Y)
                                {
                                    alarmRc.X = rc.X;
                                    alarmRc.Width = rc.Width;
                                    alarmRc.Y = alarmUpperPixels.Y;
                                    alarmRc.Height = (p2.Y - alarmUpperPixels.Y);
                                }
                            }
                            else
                            {
                                anchorStyle = AnchorStyles.Top;
                                rc.Y = p2.Y;
                                rc.Height = (p1.Y - p2.Y);
                                if (p2.Y < alarmLowerPixels.Y)
                                {
                                    alarmRc.X = rc.X;
                                    alarmRc.Width = rc.Width;
                                    alarmRc.Y = p2.Y;
                                    alarmRc.Height = alarmLowerPixels.Y - p2.Y;
                                }
                            }
                        }
                    }

                    // Hidden samples never reach this point, so their slots keep empty rectangles.
                    stackOfRects[i] = rc;
                    stackOfAlarmRects[i] = alarmRc;
                    stackOfStyles[i] = anchorStyle;
                }
            }

            // Bars: a single FillRectangles call fills every slot in the array.
            if (gch.ChannelStyle == GraphingChannelXY.Style.Bars)
            {
                using (SolidBrush brush = new SolidBrush(gch.GraphColor))
                {
                    if (stackOfRects.Length > 0)
                    {
                        try { graphics.FillRectangles(brush, stackOfRects); }
                        catch { }
                    }

                    if (gch.LabelsVisible)
                    {
                        SizeF measurer = graphics.MeasureString("B101", this.Font);
                        using (SolidBrush txtBrush = new SolidBrush(gch.LabelColor))
                        {
                            for (int i = 0; i < stackOfRects.Length; i++)
                            {
                                // Labels go 3 pixels right of the rectangle's right edge and 1
                                // pixel above its top, in the beacon font.
                                RectangleF r = stackOfRects[i];
                                if (!gch[i].Visible || double.IsNaN(gch[i].X) || double.IsNaN(gch[i].Y))
                                    continue;
                                float x = r.Right + 3;
                                float y = r.Top - 1;
                                try
                                {
                                    graphics.DrawString(gch[i].Name,
                                        m_BeaconNameFont,
                                        txtBrush, new PointF(x, y));
                                }
                                catch { }
                            }
                        }
                    }
                    // The alarm excess is filled red over the bar.
                    if (gch.AlarmThresholdsVisible)
                    {
                        using (SolidBrush brush2 = new SolidBrush(Color.Red))
                        {
                            if (stackOfAlarmRects.Length > 0)
                            {
                                try { graphics.FillRectangles(brush2, stackOfAlarmRects); }
                                catch { }
                            }
                        }
                    }
                }
            }
            else
            {
                // Arrows: each non-empty rectangle becomes a seven-point polygon. The head is
                // twice BarThickness long, capped at the bar length, and flares half that length
                // beyond each side of the shaft.
                graphics.SmoothingMode = m_SmoothingMode;

                int thickness = gch.BarThickness;

                using (SolidBrush brush = new SolidBrush(gch.GraphColor))
                {
                    SizeF measurer = graphics.MeasureString("B101", this.Font);

                    for (int i = 0; i < stackOfRects.Length; i++)
                    {
                        AnchorStyles style = stackOfStyles[i];
                        RectangleF rc = stackOfRects[i];

                        if (!rc.IsEmpty)
                        {
                            float yMid = (rc.Top + rc.Bottom) / 2f;
                            float xMid = (rc.Left + rc.Right) / 2f;
                            // Example: Left 10, Right 110, Top 45, Bottom 55 and thickness 10 give
                            // br 20; a Right anchor then gives a tip at (110,50) and a head base
                            // at X 90 from Y 35 to 65.
                            float br = 2 * thickness;
                            if (br > rc.Width) br = rc.Width;

                            PointF[] points = new PointF[7];

                            // Horizontal bars give Left and Right anchors, vertical bars Top and
                            // Bottom.
                            switch (style)
                            {
                                case AnchorStyles.Left:
                                    points[0] = new PointF(rc.Left, yMid);
                                    points[1] = new PointF(rc.Left + br, rc.Top - br / 2.0f);
                                    points[2] = new PointF(rc.Left + br, rc.Top);
                                    points[3] = new PointF(rc.Right, rc.Top);
                                    points[4] = new PointF(rc.Right, rc.Bottom);
                                    points[5] = new PointF(rc.Left + br, rc.Bottom);
                                    points[6] = new PointF(rc.Left + br, rc.Bottom + br / 2.0f);
                                    break;

                                case AnchorStyles.Right:
                                    points[0] = new PointF(rc.Right, yMid);
                                    points[1] = new PointF(rc.Right - br, rc.Top - br / 2.0f);
                                    points[2] = new PointF(rc.Right - br, rc.Top);
                                    points[3] = new PointF(rc.Left, rc.Top);
                                    points[4] = new PointF(rc.Left, rc.Bottom);
                                    points[5] = new PointF(rc.Right - br, rc.Bottom);
                                    points[6] = new PointF(rc.Right - br, rc.Bottom + br / 2.0f);
                                    break;

                                case AnchorStyles.Top:
                                case AnchorStyles.Bottom:
                                    float bv = Math.Min(2 * thickness, rc.Height);
                                    float tip = (style == AnchorStyles.Top) ? rc.Top : rc.Bottom;
                                    float tail = (style == AnchorStyles.Top) ? rc.Bottom : rc.Top;
                                    float neck = (style == AnchorStyles.Top) ? rc.Top + bv : rc.Bottom - bv;
                                    points[0] = new PointF(xMid, tip);
                                    points[1] = new PointF(rc.Left - bv / 2.0f, neck);
                                    points[2] = new PointF(rc.Left, neck);
                                    points[3] = new PointF(rc.Left, tail);
                                    points[4] = new PointF(rc.Right, tail);
                                    points[5] = new PointF(rc.Right, neck);
                                    points[6] = new PointF(rc.Right + bv / 2.0f, neck);
                                    break;
                            }

                            try { graphics.FillPolygon(brush, points); }
                            catch { }
                        }
                        // Unlike the bar branch, a label brush is created for each sample.
                        if (gch.LabelsVisible == true && gch[i].Visible && !double.IsNaN(gch[i].X) && !double.IsNaN(gch[i].Y))
                        {
                            using (SolidBrush txtBrush = new SolidBrush(gch.LabelColor))
                            {
                                float x = rc.Right + 3;
                                float y = rc.Top - 1;
                                try
                                {
                                    graphics.DrawString(gch[i].Name,
                                        m_BeaconNameFont,
                                        txtBrush, new PointF(x, y));
                                }
                                catch { }
                            }
                        }
                    }
                }
            }

            // Highlights outline the sample's row across the full client width, 2 pixels in from
            // each side, 2 pixels above the bar and 1 below. Example: a bar at Y 95 with height 10
            // becomes Y 93 with height 13.
            for (int i = 0; i < stackOfRects.Length; i++)
            {
                if (gch[i].Highlighed)
                {
                    if (gch[i].Visible)
                    {
                        Rectangle highlightRect = Rectangle.Round(stackOfRects[i]);
                        highlightRect.Y -= 2;
                        highlightRect.Height += 3;

                        highlightRect.X = this.ClientRectangle.Left + 2;
                        highlightRect.Width = this.ClientRectangle.Width - 4;


                        using (Pen p = new Pen(gch.HighlightGraphColor, 1))
                        {
                            try { graphics.DrawRectangle(p, highlightRect); }
                            catch { }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Maps each visible sample with a non-NaN Y to a display point, keeping its name in a
        /// parallel list so labels stay aligned with points. It then draws a polyline and/or
        /// markers with half-size MarkerSize, and labels. Points are joined in index order, not
        /// sorted by X.
        /// </summary>
        private void DrawLinesAndMarkers(Graphics graphics, GraphingChannelXY gch, PointF alarmUpperPixels, PointF alarmLowerPixels)
        {
            graphics.SmoothingMode = m_SmoothingMode;
            graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
            Rectangle plotRect = this.PlotRectangle;

            // the rectangle we are going to display
            double pixelsPerXUnit = (double)plotRect.Width / (double)gch.XScale.SpanUnits;
            double pixelsPerYUnit = (double)plotRect.Height / (double)gch.YScale.SpanUnits;

            int count = gch.Count;
            List<PointF> linesAndMarkers = new List<PointF>();
            List<string> labels = new List<string>();

            for (int i = 0; i < count; i++)
            {
                if (gch[i].Visible)
                {
                    double valueToPlotx = gch[i].X;
                    double valueToPloty = gch[i].Y;

                    if (double.IsNaN(valueToPloty) == false)
                    {
                        PointF startPt = new PointF((float)(plotRect.X + ((valueToPlotx - gch.XScale.StartUnits) * pixelsPerXUnit)),
                                                    (float)(plotRect.Y + ((valueToPloty - gch.YScale.StartUnits) * pixelsPerYUnit)));
                        linesAndMarkers.Add(ConvertForDisplay(gch, startPt));
                        labels.Add(gch[i].Name);
                    }
                }
            }

            if (gch.ChannelStyle == GraphingChannelXY.Style.Lines ||
                gch.ChannelStyle == GraphingChannelXY.Style.LinesAndMarkers)
            {
                // A polyline needs at least two points.
                if (linesAndMarkers.Count > 1)
                {
                    using (Pen p = new Pen(gch.GraphColor, gch.LineWidth))
                    {
                        try { graphics.DrawLines(p, linesAndMarkers.ToArray()); }
                        catch { }
                    }
                }
            }
            if (gch.ChannelStyle == GraphingChannelXY.Style.Markers ||
                gch.ChannelStyle == GraphingChannelXY.Style.LinesAndMarkers)
            {
                float r = gch.MarkerSize;

                // Marker glyphs are line segments around the point with r as half their extent;
                // each shape is tested in its own if, so one MarkerStyle value selects exactly one
                // shape.
                if (gch.MarkerStyle == GraphingChannelXY.MarkerShape.Square)
                {
                    using (SolidBrush b = new SolidBrush(gch.GraphColor))
                    {
                        foreach (PointF p in linesAndMarkers)
                        {
                            try
                            {
                                // The square is 2r on a side, centred on the point.
                                RectangleF rc = new RectangleF(p.X - r, p.Y - r, 2 * r, 2 * r);
                                graphics.FillRectangle(b, rc);
                            }
                            catch { }
                        }
                    }
                }
                if (gch.MarkerStyle == GraphingChannelXY.MarkerShape.Cross)
                {
                    using (Pen p = new Pen(gch.GraphColor, gch.LineWidth))
                    {
                        foreach (PointF p2 in linesAndMarkers)
                        {
                            try
                            {
                                graphics.DrawLine(p, new PointF(p2.X - r, p2.Y), new PointF(p2.X + r, p2.Y));
                                graphics.DrawLine(p, new PointF(p2.X, p2.Y - r), new PointF(p2.X, p2.Y + r));
                            }
                            catch { }
                        }
                    }
                }
                if (gch.MarkerStyle == GraphingChannelXY.MarkerShape.Asterisk)
                {
                    using (Pen p = new Pen(gch.GraphColor, gch.LineWidth))
                    {
                        foreach (PointF p2 in linesAndMarkers)
                        {
                            try
                            {
                                graphics.DrawLine(p, new PointF(p2.X - r, p2.Y), new PointF(p2.X + r, p2.Y));
                                graphics.DrawLine(p, new PointF(p2.X, p2.Y - r), new PointF(p2.X, p2.Y + r));
                                graphics.DrawLine(p, new PointF(p2.X - r, p2.Y - r), new PointF(p2.X + r, p2.Y + r));
                                graphics.DrawLine(p, new PointF(p2.X + r, p2.Y - r), new PointF(p2.X - r, p2.Y + r));
                            }
                            catch { }
                        }
                    }
                }
                if (gch.MarkerStyle == GraphingChannelXY.MarkerShape.K)
                {
                    using (Pen p = new Pen(gch.GraphColor, gch.LineWidth))
                    {
                        foreach (PointF p2 in linesAndMarkers)
                        {
                            try
                            {
                                graphics.DrawLine(p, new PointF(p2.X - r, p2.Y - r), new PointF(p2.X - r, p2.Y + r));
                                graphics.DrawLine(p, new PointF(p2.X - r, p2.Y), new PointF(p2.X + r, p2.Y - r));
                                graphics.DrawLine(p, new PointF(p2.X - r, p2.Y), new PointF(p2.X + r, p2.Y + r));
                            }
                            catch { }
                        }
                    }
                }
                if (gch.MarkerStyle == GraphingChannelXY.MarkerShape.L)
                {
                    using (Pen p = new Pen(gch.GraphColor, gch.LineWidth))
                    {
                        foreach (PointF p2 in linesAndMarkers)
                        {
                            try
                            {
                                graphics.DrawLine(p, new PointF(p2.X - r, p2.Y - r), new PointF(p2.X - r, p2.Y + r));
                                graphics.DrawLine(p, new PointF(p2.X + r, p2.Y + r), new PointF(p2.X - r, p2.Y + r));
                            }
                            catch { }
                        }
                    }
                }
                if (gch.MarkerStyle == GraphingChannelXY.MarkerShape.S)
                {
                    using (Pen p = new Pen(gch.GraphColor, gch.LineWidth))
                    {
                        foreach (PointF p2 in linesAndMarkers)
                        {
                            try
                            {
                                graphics.DrawLine(p, new PointF(p2.X - r, p2.Y + r), new PointF(p2.X + r, p2.Y + r));
                                graphics.DrawLine(p, new PointF(p2.X - r, p2.Y), new PointF(p2.X - r, p2.Y - r));
                                graphics.DrawLine(p, new PointF(p2.X - r, p2.Y), new PointF(p2.X + r, p2.Y));
                                graphics.DrawLine(p, new PointF(p2.X + r, p2.Y), new PointF(p2.X + r, p2.Y + r));
                                graphics.DrawLine(p, new PointF(p2.X - r, p2.Y - r), new PointF(p2.X + r, p2.Y - r));
                            }
                            catch { }
                        }
                    }
                }
                if (gch.MarkerStyle == GraphingChannelXY.MarkerShape.I)
                {
                    using (Pen p = new Pen(gch.GraphColor, gch.LineWidth))
                    {
                        foreach (PointF p2 in linesAndMarkers)
                        {
                            try
                            {
                                graphics.DrawLine(p, new PointF(p2.X, p2.Y - r), new PointF(p2.X, p2.Y + r));
                                graphics.DrawLine(p, new PointF(p2.X + r, p2.Y - r), new PointF(p2.X - r, p2.Y - r));
                                graphics.DrawLine(p, new PointF(p2.X + r, p2.Y + r), new PointF(p2.X - r, p2.Y + r));
                            }
                            catch { }
                        }
                    }
                }
                if (gch.MarkerStyle == GraphingChannelXY.MarkerShape.X)
                {
                    using (Pen p = new Pen(gch.GraphColor, gch.LineWidth))
                    {
                        foreach (PointF p2 in linesAndMarkers)
                        {
                            try
                            {
                                graphics.DrawLine(p, new PointF(p2.X - r, p2.Y - r), new PointF(p2.X + r, p2.Y + r));
                                graphics.DrawLine(p, new PointF(p2.X + r, p2.Y - r), new PointF(p2.X - r, p2.Y + r));
                            }
                            catch { }
                        }
                    }
                }
                if (gch.MarkerStyle == GraphingChannelXY.MarkerShape.Y)
                {
                    using (Pen p = new Pen(gch.GraphColor, gch.LineWidth))
                    {
                        foreach (PointF p2 in linesAndMarkers)
                        {
                            try
                            {
                                // The Y glyph sits above the point: arms from 2r above down to r
                                // above, then a stem to the point itself.
                                graphics.DrawLine(p, new PointF(p2.X - r, p2.Y - 2 * r), new PointF(p2.X, p2.Y - r));
                                graphics.DrawLine(p, new PointF(p2.X, p2.Y - r), new PointF(p2.X + r, p2.Y - 2 * r));
                                graphics.DrawLine(p, new PointF(p2.X, p2.Y - r), new PointF(p2.X, p2.Y));
                            }
                            catch { }
                        }
                    }
                }
                if (gch.MarkerStyle == GraphingChannelXY.MarkerShape.Z)
                {
                    using (Pen p = new Pen(gch.GraphColor, gch.LineWidth))
                    {
                        foreach (PointF p2 in linesAndMarkers)
                        {
                            try
                            {
                                graphics.DrawLine(p, new PointF(p2.X - r, p2.Y + r), new PointF(p2.X + r, p2.Y + r));
                                graphics.DrawLine(p, new PointF(p2.X + r, p2.Y - r), new PointF(p2.X - r, p2.Y + r));
                                graphics.DrawLine(p, new PointF(p2.X - r, p2.Y - r), new PointF(p2.X + r, p2.Y - r));
                            }
                            catch { }
                        }
                    }
                }
                if (gch.MarkerStyle == GraphingChannelXY.MarkerShape.UpTriangle ||
                    gch.MarkerStyle == GraphingChannelXY.MarkerShape.DownTriangle ||
                    gch.MarkerStyle == GraphingChannelXY.MarkerShape.Diamond)
                {
                    // Filled like the square, r from the point to each corner; the triangles
                    // point up or down.
                    float tip = (gch.MarkerStyle == GraphingChannelXY.MarkerShape.DownTriangle) ? r : -r;
                    using (SolidBrush b = new SolidBrush(gch.GraphColor))
                    {
                        foreach (PointF p in linesAndMarkers)
                        {
                            PointF[] corners = (gch.MarkerStyle == GraphingChannelXY.MarkerShape.Diamond)
                                ? new[] { new PointF(p.X, p.Y - r), new PointF(p.X + r, p.Y), new PointF(p.X, p.Y + r), new PointF(p.X - r, p.Y) }
                                : new[] { new PointF(p.X, p.Y + tip), new PointF(p.X + r, p.Y - tip), new PointF(p.X - r, p.Y - tip) };
                            graphics.FillPolygon(b, corners);
                        }
                    }
                }
                if (gch.MarkerStyle == GraphingChannelXY.MarkerShape.Circle)
                {
                    using (Pen p = new Pen(gch.GraphColor, gch.LineWidth))
                    {
                        foreach (PointF p2 in linesAndMarkers)
                        {
                            // The circle's bounding box is 2r wide and high, centred on the point.
                            try { graphics.DrawEllipse(p, p2.X - r, p2.Y - r, 2 * r, 2 * r); }
                            catch { }
                        }
                    }
                }
            }

            // Labels are placed MarkerSize to the right of each point and raised by half the
            // height of "B101" measured in the control font, to roughly centre them on the point;
            // the text itself uses the beacon font.
            if (gch.LabelsVisible)
            {
                using (SolidBrush txtBrush = new SolidBrush(gch.LabelColor))
                {
                    SizeF measurer = graphics.MeasureString("B101", this.Font);
                    for (int i = 0; i < linesAndMarkers.Count; i++)
                    {
                        PointF marker = linesAndMarkers[i];
                        float x = marker.X + gch.MarkerSize;
                        float y = marker.Y - measurer.Height / 2;
                        try
                        {
                            graphics.DrawString(labels[i],
                                m_BeaconNameFont,
                                txtBrush, new PointF(x, y));
                        }
                        catch { }
                    }
                }
            }
        }
        /// <summary>
        /// Fills the plot with a vertical gradient from TopColor to BottomColor, or with a solid
        /// fill when they match; any drawing exception is swallowed, leaving the area unpainted.
        /// </summary>
        private void DrawBackground(Graphics graphics)
        {
            try
            {
                Rectangle plotRect = this.PlotRectangle;

                if (this.TopColor != this.BottomColor)
                {
                    using (LinearGradientBrush b = new LinearGradientBrush(
                        new Point(plotRect.X, plotRect.Y),
                        new Point(plotRect.X, plotRect.Y + plotRect.Height),
                        this.TopColor, this.BottomColor))
                    {
                        graphics.FillRectangle(b, plotRect);
                    }
                }
                else
                {
                    using (SolidBrush b = new SolidBrush(this.TopColor))
                    {
                        graphics.FillRectangle(b, plotRect);
                    }
                }
            }
            catch { }

        }
        /// <summary>
        /// Draws each grid-enabled channel's grid from the marker lists its scales expose, using
        /// each marker's pixel value, mirrored for reversed scales, as the line position. Major
        /// markers use the dashed pen, semi-major the dotted pen, and other styles draw nothing.
        /// Channels that share a scale draw the same lines again.
        /// </summary>
        private void DrawGrid(Graphics graphics)
        {
            if (this.GridVisible == false)
                return;

            Rectangle plotRect = this.PlotRectangle;

            using (Pen axisPen = new Pen(this.m_AxisColor, 1.0f))
            using (Pen majorPen = new Pen(this.m_MajorGridColor, 1.0f))
            using (Pen semiMajorPen = new Pen(this.m_SemiMajorGridColor, 1.0f))
            {
                majorPen.DashStyle = DashStyle.Dash;
                semiMajorPen.DashStyle = DashStyle.Dot;

                foreach (GraphingChannelXY gch in m_Channels)
                {
                    if (gch.GridVisible == false)
                        continue;

                    // draw vertical lines.
                    foreach (MarkerInfo_Base10 info in gch.XScale.MarkerInfo)
                    {
                        float x = (float)this.ConvertXPixelForDisplay(gch.XScale, info.Pixels);
                        PointF lineStart = new PointF(x, plotRect.Y + plotRect.Height);
                        PointF lineEnd = new PointF(x, plotRect.Y);

                        try
                        {
                            // Units are rounded to 8 decimals so a zero marker with tiny floating
                            // error, such as 1e-12, still counts as zero and gets the solid axis
                            // pen when the channel forces it.
                            if (Math.Round(info.Units, 8) == 0.0 && gch.ForceX0GridLineVisible)
                                graphics.DrawLine(axisPen, lineEnd, lineStart);
                            else if (info.Style == MarkerStyle.Major)
                                graphics.DrawLine(majorPen, lineEnd, lineStart);
                            else if (info.Style == MarkerStyle.SemiMajor)
                                graphics.DrawLine(semiMajorPen, lineEnd, lineStart);
                        }
                        catch { }
                    }

                    // draw horizontal lines.
                    foreach (MarkerInfo_Base10 info in gch.YScale.MarkerInfo)
                    {
                        float y = (float)this.ConvertYPixelForDisplay(gch.YScale, info.Pixels);
                        PointF lineStart = new PointF(plotRect.X + plotRect.Width, y);
                        PointF lineEnd = new PointF(plotRect.X, y);

                        try
                        {
                            if (Math.Round(info.Units, 8) == 0.0 && gch.ForceY0GridLineVisible)
                                graphics.DrawLine(axisPen, lineEnd, lineStart);
                            else if (info.Style == MarkerStyle.Major)
                                graphics.DrawLine(majorPen, lineEnd, lineStart);
                            else if (info.Style == MarkerStyle.SemiMajor)
                                graphics.DrawLine(semiMajorPen, lineEnd, lineStart);
                        }
                        catch { }
                    }
                }
            }
        }

        #region Handlers

        /// <summary>
        /// Repaints synchronously with Refresh, unlike the Invalidate in the handlers that
        /// AddChannel subscribes.
        /// </summary>
        private void XScaleChangedEvent(object sender, ScaleChangedEventArgs ea)
        {

            this.Refresh();
        }

        private void YScaleChangedEvent(object sender, ScaleChangedEventArgs ea)
        {

            this.Refresh();
        }

#endregion
#region Accessors

        /// <summary>
        /// Filters every sample by time. With a StartTime after DateTime.MinValue, samples timed
        /// from StartTime to StartTime plus Span, both ends inclusive, become visible and others
        /// hidden. Samples whose Time is MinValue, or all samples when StartTime is MinValue, are
        /// made visible. It does not repaint. Example: start 10:00 with a span of 30 minutes keeps
        /// 10:00 through 10:30.
        /// </summary>
        public void SetVisible(DateTime StartTime, TimeSpan Span)
        {
            foreach (GraphingChannelXY gch in m_Channels)
            {
                for (int i = gch.Count, j = 0; j < i; ++j)
                {
                    if ((StartTime > DateTime.MinValue) && (gch[j].Time > DateTime.MinValue))
                    {
                        if ((gch[j].Time >= StartTime) && (gch[j].Time <= (StartTime + Span)))
                            gch[j].Visible = true;
                        else
                            gch[j].Visible = false;
                    }
                    else
                        gch[j].Visible = true;
                }
            }
        }
        #endregion
        

/// <summary>
/// Disposes the designer container, which owns the context menu, and the label font, then the base control.
/// </summary>
protected override void Dispose(bool disposing)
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
        /// <summary>
        /// Designer setup: builds the context menu with its single Restore View item wired to
        /// zoomToFitToolStripMenuItem_Click, and sets a black background, no margin, no
        /// auto-scaling and a default size. The menu is not assigned to ContextMenuStrip;
        /// OnMouseDown shows it itself.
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

        
    }
}
