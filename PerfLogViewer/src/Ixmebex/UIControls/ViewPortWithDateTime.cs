/*
 * Provides a Windows Forms chart surface that plots channels of time-stamped values onto the whole
 * client area. Each channel maps through its own DateTime X scale and base-10 Y scale, with a
 * mirror step for any scale marked as reversed. Painting runs background, grid, channels, the
 * stored user line and then any drag feedback, so each later layer sits on top. Mouse input works
 * as a small state machine: a left press starts a drag, moves stretch the drag rectangle and
 * report hit-test text, and the release either narrows the scales or stores a UserLine. ZoomToFit
 * recomputes ranges from the data, AlignScaleToSide places external scale controls against this
 * control's bounds, and listeners follow along through the view-changed, hit-test, mouse-X,
 * decimation and line-finished events.
 */
namespace Ixmebex.UIControls
{
    using System;
    using System.IO;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.ComponentModel;
    using System.Windows.Forms;
    using System.Diagnostics;
    using System.Collections.Generic;

    /// <summary>
    /// Summary description for ViewPortWithDateTime.
    /// </summary>

    /// <summary>
    /// Chooses what a left-button drag does: Zoom draws a rectangle that narrows the scales on
    /// release, DrawLine draws a segment that becomes the UserLine. OnMouseUp puts the control back
    /// into Zoom after every line drag.
    /// </summary>
    public enum InteractionMode
    {
        Zoom = 0,
        DrawLine = 1,
    };

    /// <summary>
    /// All pixel work treats the whole client area as the plot, so plot coordinates start at 0,0
    /// and any scale controls sit outside this control, placed by AlignScaleToSide.
    /// </summary>
    public class ViewPortWithDateTime : UserControl
    {
        #region Events

        public delegate void ViewChangedDelegate(object sender, EventArgs args);
        /// <summary>
        /// Raised on every mouse move with the text for the point under the mouse, or two empty
        /// strings when nothing is hit or the mouse leaves.
        /// </summary>
        public delegate void HitTestInfoDelegate(string xInfo, string yInfo);
        /// <summary>
        /// Event-view counterpart of the hit-test info: carries the name and status of the event
        /// tick under the mouse, or empty strings.
        /// </summary>
        public delegate void HitTestEventDelegate(string type, string descr );
        /// <summary>
        /// Carries the raw client X of the mouse while the view is an event view, and -1 when the
        /// mouse leaves.
        /// </summary>
        public delegate void MouseXMovedDelegate(int xPos);
        /// <summary>
        /// Carries the step DrawEvents uses to thin event ticks; raised each time an event channel
        /// is painted.
        /// </summary>
        public delegate void DecimationUsedDelegate( int nDecimation );

        /// <summary>
        /// Raised after ZoomToFit and after every left-button release that passes the interaction
        /// check, whether or not any scale actually changed.
        /// </summary>
        public event ViewChangedDelegate ViewChangedEvent = null;
        public event HitTestInfoDelegate HitTestInfoEvent = null;
        public event HitTestEventDelegate HitTestEventEvent = null;
        public event MouseXMovedDelegate MouseXMovedEvent = null;
        public event DecimationUsedDelegate DecimationUsedEvent = null;
        /// <summary>
        /// Raised with a null sender and null arguments once a line drag ends, whether a line was
        /// stored or cleared.
        /// </summary>
        public event EventHandler FinishedDrawingLineEvent = null;
        #endregion

        #region Private Members

        /// <summary>
        /// Null when no line is shown; set only by a line drag in OnMouseUp and cleared by
        /// ClearLine or by a line drag that is too short.
        /// </summary>
        private UserLine m_UserLine = null;

        /// <summary>
        /// Applied to the Graphics at the start of each paint and in DrawLinesAndMarkers and
        /// DrawEvents; the user line and the drag-line preview switch to antialiasing regardless of
        /// it.
        /// </summary>
        private SmoothingMode m_SmoothingMode = SmoothingMode.HighSpeed;

        private InteractionMode m_InteractionMode;

        /// <summary>
        /// Holds the drag start in X and Y, with Width and Height as the signed offset to the
        /// current mouse; either can be negative while dragging up or left, so readers call
        /// Normalize when they need a proper rectangle. Reset to Empty on every left release.
        /// </summary>
        private Rectangle m_DragRect = Rectangle.Empty;

        /// <summary>
        /// At most one of these is set at a time; they tell OnMouseMove and OnMouseUp which kind of
        /// drag is under way.
        /// </summary>
        bool m_bZoomRectDrag = false;
        bool m_bDrawingLine = false;

        /// <summary>
        /// Shown over the plot by SetCursor, one for each interaction mode.
        /// </summary>
        private Cursor m_DragZoomCursor;

        private Cursor m_DrawLineCursor;

        /// <summary>
        /// Ends of the vertical background gradient; equal colors give a solid fill. The
        /// constructor sets both to black.
        /// </summary>
        private Color m_TopColor = Color.Blue;
        private Color m_BottomColor = Color.DarkBlue;

        /// <summary>
        /// Color of the dashed crosshair drawn while ShowCursor is on.
        /// </summary>
        private Color m_CursorColor = Color.FromArgb(200, 200, 255);

        private Color m_MajorGridColor = Color.FromArgb((byte)55, (byte)55, (byte)55);
        private Color m_SemiMajorGridColor = Color.FromArgb((byte)35, (byte)35, (byte)35);
        private Color m_AxisColor = Color.SteelBlue;

        /// <summary>
        /// Used to draw point labels; the control's Font is only used to measure the label height.
        /// </summary>
        private Font m_BeaconNameFont = new Font("Arial", 7.5f);

        private Font m_InfoFont = new System.Drawing.Font("Arial", 10);

        private bool m_bDisableUserInteraction = false;

        private bool m_bGridVisible = true;

        /// <summary>
        /// Draw order follows this list, rotated by FirstChannelPainted; several channels may hold
        /// the same scale object, which ZoomToFit and the zoom drag take into account.
        /// </summary>
        private List<GraphingChannelWithDateTime> m_Channels = new List<GraphingChannelWithDateTime>();

        // looking for the beacon on the top of the PlotChannel
        private int m_FirstChannelPainted = 0;

        bool m_bShowXAxis = false;

        bool m_bShowYAxis = false;

        bool m_bIsEventView = false;

        /// <summary>
        /// Multiplied by 255 to form the alpha of every line and marker, so it must lie between 0
        /// and 1 for Color.FromArgb to accept it; 0.5 gives alpha 127.
        /// </summary>
        private double m_AlphaValue = 1;

        private bool m_bShowCursor = false;
        /// <summary>
        /// Crosshair position in client pixels, -1 after the mouse leaves; OnMouseMove overwrites
        /// it only while ShowCursor is on.
        /// </summary>
        private int m_XCursor = -1;
        private int m_YCursor = -1;

        /// <summary>
        /// Last mouse position, used both for hit testing and as the far corner of the drag
        /// rectangle.
        /// </summary>
        private Point m_MouseHoverPoint = new Point(0,0);

        private System.ComponentModel.IContainer components;
        private ContextMenuStrip contextMenuStrip1;
        private ToolStripMenuItem zoomToFitToolStripMenuItem;
        #endregion

        #region Constructor

        /// <summary>
        /// Sets the defaults: context menu off (a right click then rotates the channel order
        /// instead), grid on, black background and gradient ends, and Arial 8 as the control font.
        /// </summary>
        public ViewPortWithDateTime()
        {
            this.DoubleBuffered = true;

            DisableContextMenu = true;

            GridVisible = true;
            InitializeComponent();

            this.DoubleBuffered = true;

            this.BackColor = Color.Black;

            m_TopColor = Color.Black;
            m_BottomColor = Color.Black;

            this.Font = new System.Drawing.Font("Arial", 8, FontStyle.Regular );

            // Any failure while reading either cursor resource is swallowed, so a missing resource
            // leaves that cursor null instead of stopping construction.
            try
            {
                using (Stream s =
                typeof(ViewPortWithDateTime).Assembly.GetManifestResourceStream("Ixmebex.UIControls.DragZoomIn.cur") )
                {
                    m_DragZoomCursor = new Cursor(s as Stream);
                }

                using (Stream s =
                    typeof(ViewPortWithDateTime).Assembly.GetManifestResourceStream("Ixmebex.UIControls.Pencil.cur"))
                {
                    m_DrawLineCursor = new Cursor(s as Stream);
                }

            }
            catch
            {
            }

        }

        #endregion

        #region Public Methods and Properties

        /// <summary>
        /// Removes the stored line and repaints; the interaction mode is left as it is.
        /// </summary>
        public void ClearLine()
        {
            m_UserLine = null;
            this.Invalidate();
        }

        /// <summary>
        /// Read-only; the line is only created by a DrawLine drag in OnMouseUp.
        /// </summary>
        public UserLine UserLine
        {
            get
            {
                return m_UserLine;
            }
        }


        /// <summary>
        /// The setter forces Zoom while IsEventView is true, so event views never start a line
        /// drag. Setting IsEventView afterwards does not change the mode, but painting and
        /// OnMouseUp also check IsEventView before they use a line.
        /// </summary>
        public InteractionMode InteractionMode
        {
            get
            {
                return m_InteractionMode;
            }
            set
            {
                if (IsEventView)
                {
                    // Can NOT use other modes if the view is an event view
                    m_InteractionMode = InteractionMode.Zoom;
                }
                else
                {
                    m_InteractionMode = value;
                }

                Invalidate();
            }
        }



        /// <summary>
        /// When on, each mouse move copies the mouse position into XCursor and YCursor and
        /// repaints; DrawChannels then draws dashed crosshair lines, but only if at least one
        /// channel exists.
        /// </summary>
        public bool ShowCursor
        {
            get
            {
                return m_bShowCursor;
            }
            set
            {
                m_bShowCursor = value;
                Invalidate();
            }
        }



        /// <summary>
        /// Client-pixel position of the crosshair; setting it repaints, and it only shows while
        /// ShowCursor is on.
        /// </summary>
        public int XCursor
        {
            get
            {
                return m_XCursor;
            }
            set
            {
                m_XCursor = value;
                Invalidate();
            }
        }

        public int YCursor
        {
            get
            {
                return m_YCursor;
            }
            set
            {
                m_YCursor = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Switches hover and drag behavior: mouse moves hit-test event ticks by X only and report
        /// MouseXMovedEvent, a zoom accepts any Y span, and line drawing is refused.
        /// </summary>
        public bool IsEventView
        {
            get
            {
                return m_bIsEventView;
            }
            set
            {
                m_bIsEventView = value;
                Invalidate();
            }
        }

        public bool ShowXAxis
        {
            get
            {
                return m_bShowXAxis;  
            }
            set
            {
                m_bShowXAxis = value;
                Invalidate();
            }
        }

        public bool ShowYAxis
        {
            get
            {
                return m_bShowYAxis;  
            }
            set
            {
                m_bShowYAxis = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Index, taken modulo the channel count when drawing, of the channel painted first; later
        /// channels paint over earlier ones, so raising it rotates which channel ends up on top.
        /// With 3 channels and a value of 4, the order is 1, 2, 0.
        /// </summary>
        public int FirstChannelPainted
        {
            get
            {
                return m_FirstChannelPainted;
            }
            set
            {
                m_FirstChannelPainted = value;
                Invalidate();
            }
        }

        public double AlphaValue
        {
            get
            {
                return m_AlphaValue;
            }
            set
            {
                m_AlphaValue = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Returns the live list; edits made through it are not followed by a repaint, unlike
        /// AddChannel and the Remove methods.
        /// </summary>
        public List<GraphingChannelWithDateTime> Channels
        {
            get
            {
                return m_Channels;
            }
        }

        public void AddChannel(GraphingChannelWithDateTime ch)
        {
            m_Channels.Add(ch);
            Invalidate();
        }

        /// <summary>
        /// Removes the first channel with this UID; if none matches, GetChannel returns null and
        /// List.Remove finds nothing to remove.
        /// </summary>
        public void RemoveChannel(int uid)
        {
            GraphingChannelWithDateTime ch = GetChannel(uid);
            m_Channels.Remove(ch);
            Invalidate();
        }

        public void RemoveAllChannels()
        {
            m_Channels.Clear();
            Invalidate();
        }

        /// <summary>
        /// Linear search returning the first match or null; string.Equals makes the name comparison
        /// case-sensitive.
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
        /// Returns the first channel with this content, or null; only that one channel is reached
        /// by SetChannelVisibility.
        /// </summary>
        public GraphingChannelWithDateTime GetChannel(GraphingChannelWithDateTime.Content content)
        {
            foreach (GraphingChannelWithDateTime ch in m_Channels)
            {
                if (ch.ChannelContent == content)
                {
                    return ch;
                }
            }

            return null;
        }

        /// <summary>
        /// Changes only the first channel with that content and does not repaint, so the change
        /// shows on the next paint.
        /// </summary>
        public void SetChannelVisibility(GraphingChannelWithDateTime.Content content, bool bVisible)
        {
            GraphingChannelWithDateTime ch = GetChannel(content);

            if (ch != null)
            {
                ch.ChannelVisible = bVisible;
            }
        }

        /// <summary>
        /// When true, mouse down, move and up return right after the base call, so no drag, hover
        /// report, crosshair or context menu happens; OnMouseLeave still clears listeners.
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



        /// <summary>
        /// When true, a right click rotates FirstChannelPainted instead of showing the Restore View
        /// menu.
        /// </summary>
        public bool DisableContextMenu
        {
            get;
            set;
        }

        public bool GridVisible
        {
            get
            {
                return m_bGridVisible;
            }
            set
            {
                m_bGridVisible = value;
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
        /// The whole client area; every pixel mapping here uses it, so plot coordinates equal
        /// client coordinates.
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
            get
            {
                return m_TopColor;
            }
            set
            {
                m_TopColor = value;
                Invalidate();
            }
        }

        public Color BottomColor
        {
            get
            {
                return m_BottomColor;
            }
            set
            {
                m_BottomColor = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Major markers are drawn dashed and semi-major ones dotted in these colors; AxisColor
        /// serves the zero line and the border lines.
        /// </summary>
        public Color MajorGridColor
        {
            get
            {
                return m_MajorGridColor;
            }
            set
            {
                m_MajorGridColor = value;
                Invalidate();
            }
        }

        public Color SemiMajorGridColor
        {
            get
            {
                return m_SemiMajorGridColor;
            }
            set
            {
                m_SemiMajorGridColor = value;
                Invalidate();
            }
        }

        public Color AxisColor
        {
            get
            {
                return m_AxisColor;
            }
            set
            {
                m_AxisColor = value;
                Invalidate();
            }
        }




        /// <summary>
        /// Recomputes each channel's X and Y range from its data plus a margin of 1/50 of the range
        /// on each side. Channels whose scales are shared are pooled, and the pooled range is
        /// written once to the first channel's scale; other channels get their own range, or their
        /// preferred range when the matching flag is false or there is no usable data. Raises
        /// ViewChangedEvent and repaints at the end.
        /// </summary>
        public void ZoomToFit(bool bDoitForX, bool bDoitForY)
        {
            // can't zoom if nothing is plotted
            if (m_Channels.Count == 0)
            {
                return;
            }

            // We need to collect the Scales that we need to use across all channels
            Scale_DateTime xScaleForAll = null;
            Scale_Base10 yScaleForAll = null;

            bool bUseMinMaxXinAll = false;
            bool bUseMinMaxYinAll = false;

            // A sharing flag is set when any later channel's scale compares equal (==) to the
            // first channel's, so the first channel's scale object is the one treated as shared.
            foreach (GraphingChannelWithDateTime channel in m_Channels)
            {
                // we use min max for X if one of the graphs uses this xScale for sharing
                if ( xScaleForAll == null )
                {
                    xScaleForAll = channel.XScale;
                }
                else if (xScaleForAll == channel.XScale)
                {
                    bUseMinMaxXinAll = true;
                }


                // we use min max for Y if one of the graphs uses this yScale for sharing
                if (yScaleForAll == null)
                {
                    yScaleForAll = channel.YScale;
                }
                else if (yScaleForAll == channel.YScale)
                {
                    bUseMinMaxYinAll = true;
                }
            }

            // The seeds are inverted extremes, so the first real value replaces them.
            DateTime dtMinForAll = DateTime.MaxValue;
            DateTime dtMaxforAll = DateTime.MinValue;

            double dMinYforAll = double.MaxValue;
            double dMaxYforAll = double.MinValue;


            foreach (GraphingChannelWithDateTime channel in m_Channels)
            {
                // If the user doesn't specify either min or max it means he doesn't want that one 
                // to be modified when he does a Zoom to fit.
                if (!double.IsNaN(channel.PreferredYStartUnits) ||
                    !double.IsNaN(channel.PreferredYSpanUnits) ||
                    channel.PreferredXStartUnits != DateTime.MinValue ||
                    channel.PreferredXSpanUnits != TimeSpan.MinValue)
                {
                    // Per-channel extremes over every item: X counts every item, Y only values
                    // that are not NaN. This block runs only when at least one preferred value is
                    // given (NaN or MinValue means unset); channels with none keep their current
                    // scales untouched.
                    DateTime dtMinForChannel = DateTime.MaxValue;
                    DateTime dtMaxforChannel = DateTime.MinValue;

                    double dMinYforChannel = double.MaxValue;
                    double dMaxYforChannel = double.MinValue;

                    // bIsFilled means the channel has at least one item; bIsFilledAndReal means at
                    // least one Y that is not NaN, so a channel whose values are all NaN can still
                    // set X.
                    bool bIsFilled = false;
                    bool bIsFilledAndReal = false;

                    // First obtain the actual data and from that obtain the channel's GROSS range
                    // since not all channels will have the same start and end points (e.g. DP and profiles)
                    for (int j = 0; j < channel.Count; j++ )
                    {
                        GraphingChannelItemWithDateTime item = channel[j];

                        if (item.X < dtMinForChannel)
                        {
                            dtMinForChannel = item.X;
                        }

                        if (item.X > dtMaxforChannel)
                        {
                            dtMaxforChannel = item.X;
                        }

                        bIsFilled = true;

                        if ( !double.IsNaN( item.Y ) )
                        {
                            if (item.Y < dMinYforChannel)
                            {
                                dMinYforChannel = item.Y;
                            }

                            if (item.Y > dMaxYforChannel)
                            {
                                dMaxYforChannel = item.Y;
                            }

                            bIsFilledAndReal = true;
                        }
                    }

                    // Either we had a min/max value across all channels involved OR if we couldn't get this we had separate ranges
                    // for each channel.  The 3 sections below determine the XScale ranges ....
                    if (bUseMinMaxXinAll && channel.XScale == xScaleForAll)
                    {
                        // Shared X: fold this channel's data range into the pooled one, or its
                        // preferred start and start plus span when it has no items.
                        if (bIsFilled)
                        {
                            if (dtMinForChannel < dtMinForAll)
                            {
                                dtMinForAll = dtMinForChannel;
                            }

                            if (dtMaxforChannel > dtMaxforAll)
                            {
                                dtMaxforAll = dtMaxforChannel;
                            }
                        }
                        else
                        {
                            if (channel.PreferredXStartUnits < dtMinForAll)
                            {
                                dtMinForAll = channel.PreferredXStartUnits;
                            }

                            if ((channel.PreferredXStartUnits + channel.PreferredXSpanUnits) > dtMaxforAll)
                            {
                                dtMaxforAll = channel.PreferredXStartUnits + channel.PreferredXSpanUnits;
                            }
                        }
                    }
                    else if (bIsFilled)
                    {
                        // Worked example: items from t to t+50,000 ms give a margin of 1,000 ms,
                        // so the scale starts at t-1,000 ms with a span of 52,000 ms.
                        TimeSpan tsSpan = dtMaxforChannel - dtMinForChannel;

                        // Vessel views often plot just 1 or more SEAM data which is basically the same millisecond
                        // therefore we set a defualt of 1 millisecond.
                        // Otherwise we'll spend a lot of time taking care of this specialized case.
                        if (tsSpan < TimeSpan.FromMilliseconds(1))
                        {
                            tsSpan = TimeSpan.FromMilliseconds(1);
                        }
                        //use this if using a timespan
                        double addTime = tsSpan.TotalMilliseconds / 50;

                        dtMinForChannel = dtMinForChannel - TimeSpan.FromMilliseconds(addTime);
                        dtMaxforChannel = dtMaxforChannel + TimeSpan.FromMilliseconds(addTime);
                        tsSpan = dtMaxforChannel - dtMinForChannel;

                        // With bDoitForX false the computed range is discarded and the preferred
                        // range restored, so the flag decides between fitting to the data and
                        // resetting.
                        if (bDoitForX)
                        {
                            channel.XScale.StartUnits = dtMinForChannel;
                            channel.XScale.SpanUnits = tsSpan;
                        }
                        else
                        {
                            channel.XScale.StartUnits = channel.PreferredXStartUnits;
                            channel.XScale.SpanUnits = channel.PreferredXSpanUnits;
                        }

                    }
                    else
                    {
                        // No items at all: fall back to the preferred X range.
                        channel.XScale.StartUnits = channel.PreferredXStartUnits;
                        channel.XScale.SpanUnits = channel.PreferredXSpanUnits;
                    }


                    // Depending on whether we're using min/max for all or individual channels, calculate the Y range
                    if (bUseMinMaxYinAll && channel.YScale == yScaleForAll)
                    {
                        // Shared Y: the same pooling as for X, using only values that are not NaN
                        // and falling back to the preferred range.
                        if (bIsFilledAndReal)
                        {
                            if (dMinYforChannel < dMinYforAll)
                            {
                                dMinYforAll = dMinYforChannel;
                            }

                            if (dMaxYforChannel > dMaxYforAll)
                            {
                                dMaxYforAll = dMaxYforChannel;
                            }
                        }
                        else
                        {
                            if (channel.PreferredYStartUnits < dMinYforAll)
                            {
                                dMinYforAll = channel.PreferredYStartUnits;
                            }

                            if ((channel.PreferredYStartUnits + channel.PreferredYSpanUnits) > dMaxYforAll)
                            {
                                dMaxYforAll = channel.PreferredYStartUnits + channel.PreferredYSpanUnits;
                            }
                        }
                    }
                    else if (bIsFilledAndReal)
                    {
                        // Worked example: values from 10 to 60 give a span of 50 and a margin of
                        // 1, so the scale starts at 9 with a span of 52.
                        double dSpan = dMaxYforChannel - dMinYforChannel;

                        // A flat series gets a default span of 1.
                        if (dSpan < Double.Epsilon)
                        {
                            dSpan = 1;
                        }

                        double dAdd = dSpan / 50.0;

                        dMinYforChannel = dMinYforChannel - dAdd;
                        dMaxYforChannel = dMaxYforChannel + dAdd;
                        dSpan = dMaxYforChannel - dMinYforChannel;

                        // bDoitForY plays the same role for the value axis that bDoitForX plays
                        // for time.
                        if (bDoitForY)
                        {
                            channel.YScale.StartUnits = dMinYforChannel;
                            channel.YScale.SpanUnits = dSpan;
                        }
                        else
                        {
                            channel.YScale.StartUnits = channel.PreferredYStartUnits;
                            channel.YScale.SpanUnits = channel.PreferredYSpanUnits;
                        }

                    }
                    else
                    {
                        channel.YScale.StartUnits = channel.PreferredYStartUnits;
                        channel.YScale.SpanUnits = channel.PreferredYSpanUnits;
                    }
                }
            }

            // Now set the scales for all channels that need the adjusted X range
            if (bUseMinMaxXinAll && bDoitForX && dtMinForAll <= dtMaxforAll)
            {
                // The pooled range gets the same 1/50 margin on each side; it is written only to
                // the first channel's scales, which reaches every channel holding that same scale
                // object.
                TimeSpan tsSpanAll = dtMaxforAll - dtMinForAll;

                // Vessel views often plot just 1 or more SEAM data which is basically the same millisecond
                // therefore we set a defualt of 1 millisecond.
                // Otherwise we'll spend a lot of time taking care of this specialized case.
                if (tsSpanAll < TimeSpan.FromMilliseconds(1))
                {
                    tsSpanAll = TimeSpan.FromMilliseconds(1);
                }

                //use this if using a timespan
                double addTime = tsSpanAll.TotalMilliseconds / 50;

                dtMinForAll = dtMinForAll - TimeSpan.FromMilliseconds(addTime);
                dtMaxforAll = dtMaxforAll + TimeSpan.FromMilliseconds(addTime);
                tsSpanAll = dtMaxforAll - dtMinForAll;

                m_Channels[0].XScale.StartUnits = dtMinForAll;
                m_Channels[0].XScale.SpanUnits = tsSpanAll;
            }

            // Now set the scales for all channels that need the adjusted Y range
            if (bUseMinMaxYinAll && bDoitForY && dMinYforAll <= dMaxYforAll)
            {
                double dSpanAll = dMaxYforAll - dMinYforAll;

                // A flat series gets a default span of 1.
                if (dSpanAll < Double.Epsilon)
                {
                    dSpanAll = 1;
                }

                double dAdd = dSpanAll / 50.0;

                dMinYforAll = dMinYforAll - dAdd;
                dMaxYforAll = dMaxYforAll + dAdd;
                dSpanAll = dMaxYforAll - dMinYforAll;

                m_Channels[0].YScale.StartUnits = dMinYforAll;
                m_Channels[0].YScale.SpanUnits = dSpanAll;
            }

            // Listeners are told before the repaint; Invalidate only queues a paint, so handlers
            // already see the new scales.
            if (ViewChangedEvent != null)
            {
                ViewChangedEvent(this, EventArgs.Empty);
            }

            Invalidate();
        }


        /// <summary>
        /// Places a scale control flush against one side of this control in the parent's
        /// coordinates, taken from Bounds, and stretches it along that side by its start and end
        /// margins so the scale's axis area lines up with the plot. A horizontal scale is accepted
        /// only for Top or Bottom and a vertical one only for Left or Right; a mismatch or any
        /// other AnchorStyles value leaves the scale unchanged.
        /// </summary>
        public void AlignScaleToSide(Scale_Base10 scale, AnchorStyles anchorSide)
        {
            Rectangle vp = Bounds;

            switch (anchorSide)
            {
                // For Axes that are ALIGNED_TOP or ALIGNED_BOTTOM Scale is a Base10 with an horizontal orientation.
                case AnchorStyles.Top:
                {
                    if (scale.ScaleOrientation == Orientation.Vertical)
		            {
                        // This break leaves the whole switch, so a vertical scale keeps its old
                        // bounds.
                        break;
		            }

                    Rectangle scaleBounds = new Rectangle();

                    scaleBounds.X = vp.X - scale.ScaleStartMarginPixels;
                    scaleBounds.Width = scale.ScaleStartMarginPixels + vp.Width + scale.ScaleEndMarginPixels;
                    // The scale's bottom edge touches the viewport's top edge; its own height is
                    // kept.
                    scaleBounds.Y = vp.Y - scale.Height;
                    scaleBounds.Height = scale.Height;

                    scale.Bounds = scaleBounds;
                }
                break;
                case AnchorStyles.Bottom:
                {
                    if (scale.ScaleOrientation == Orientation.Vertical)
		            {
                       break;
		            }

                    Rectangle scaleBounds = new Rectangle();

                    scaleBounds.X = vp.X - scale.ScaleStartMarginPixels;
                    scaleBounds.Width = scale.ScaleStartMarginPixels + vp.Width + scale.ScaleEndMarginPixels;
                    // Worked example: Bounds at (50,20) sized 400x300, margins 10 and 10, scale
                    // height 30: the scale gets X 40, width 420, Y 320, height 30.
                    scaleBounds.Y = vp.Y + vp.Height;
                    scaleBounds.Height = scale.Height;

                    scale.Bounds = scaleBounds;
                }
                break;
                // For Axes that are ALIGNED_LEFT or ALIGNED_RIGHT Scale is a Base10 with a vertical orientation.
                case AnchorStyles.Left:
                {
                    if (scale.ScaleOrientation == Orientation.Horizontal)
		            {
                        break;
		            }

                    Rectangle scaleBounds = new Rectangle();

                    // The margins extend the scale above and below the viewport, and its right
                    // edge touches the viewport's left edge.
                    scaleBounds.Y = vp.Y - scale.ScaleStartMarginPixels;
                    scaleBounds.Height = scale.ScaleStartMarginPixels + vp.Height + scale.ScaleEndMarginPixels;
                    scaleBounds.X = vp.X - scale.Width;
                    scaleBounds.Width = scale.Width;

                    scale.Bounds = scaleBounds;
                }
                break;
                case AnchorStyles.Right:
                {
                    if (scale.ScaleOrientation == Orientation.Horizontal)
		            {
                        break;
		            }

                    Rectangle scaleBounds = new Rectangle();

                    scaleBounds.Y = vp.Y - scale.ScaleStartMarginPixels;
                    scaleBounds.Height = scale.ScaleStartMarginPixels + vp.Height + scale.ScaleEndMarginPixels;
                    // The scale starts at the viewport's right edge and keeps its own width.
                    scaleBounds.X = vp.X + vp.Width;
                    scaleBounds.Width = scale.Width;

                    scale.Bounds = scaleBounds;
                }
                break;
            }
        }


        /// <summary>
        /// Same placement as the Base10 overload, for a DateTime scale; the arithmetic is
        /// identical.
        /// </summary>
        public void AlignScaleToSide(Scale_DateTime scale, AnchorStyles anchorSide)
        {
            Rectangle vp = Bounds;

            switch (anchorSide)
            {
                // For Axes that are ALIGNED_TOP or ALIGNED_BOTTOM Scale is a DateTime scale with an horizontal orientation.
                case AnchorStyles.Top:
                {
                    if (scale.ScaleOrientation == Orientation.Vertical)
		            {
                        break;
		            }

                    Rectangle scaleBounds = new Rectangle();

                    scaleBounds.X = vp.X - scale.ScaleStartMarginPixels;
                    scaleBounds.Width = scale.ScaleStartMarginPixels + vp.Width + scale.ScaleEndMarginPixels;
                    scaleBounds.Y = vp.Y - scale.Height;
                    scaleBounds.Height = scale.Height;

                    scale.Bounds = scaleBounds;
                }
                break;
                case AnchorStyles.Bottom:
                {
                    if (scale.ScaleOrientation == Orientation.Vertical)
		            {
                       break;
		            }

                    Rectangle scaleBounds = new Rectangle();

                    scaleBounds.X = vp.X - scale.ScaleStartMarginPixels;
                    scaleBounds.Width = scale.ScaleStartMarginPixels + vp.Width + scale.ScaleEndMarginPixels;
                    scaleBounds.Y = vp.Y + vp.Height;
                    scaleBounds.Height = scale.Height;

                    scale.Bounds = scaleBounds;
                }
                break;
                // For Axes that are ALIGNED_LEFT or ALIGNED_RIGHT Scale is a DateTime scale with a vertical orientation.
                case AnchorStyles.Left:
                {
                    if (scale.ScaleOrientation == Orientation.Horizontal)
		            {
                        break;
		            }

                    Rectangle scaleBounds = new Rectangle();

                    scaleBounds.Y = vp.Y - scale.ScaleStartMarginPixels;
                    scaleBounds.Height = scale.ScaleStartMarginPixels + vp.Height + scale.ScaleEndMarginPixels;
                    scaleBounds.X = vp.X - scale.Width;
                    scaleBounds.Width = scale.Width;

                    scale.Bounds = scaleBounds;
                }
                break;
                case AnchorStyles.Right:
                {
                    if (scale.ScaleOrientation == Orientation.Horizontal)
		            {
                        break;
		            }

                    Rectangle scaleBounds = new Rectangle();

                    scaleBounds.Y = vp.Y - scale.ScaleStartMarginPixels;
                    scaleBounds.Height = scale.ScaleStartMarginPixels + vp.Height + scale.ScaleEndMarginPixels;
                    scaleBounds.X = vp.X + vp.Width;
                    scaleBounds.Width = scale.Width;

                    scale.Bounds = scaleBounds;
                }
                break;
            }
        }




        #endregion

        #region Protected Overrides

        /// <summary>
        /// Every pixel mapping depends on the client size, so a resize needs a full repaint.
        /// </summary>
        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            Invalidate();
        }

        /// <summary>
        /// Replaces the default background painting without calling the base, so only the gradient
        /// or solid fill lies under the plot.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
            DrawBackground(e.Graphics);
        }

        /// <summary>
        /// Draws grid, channels and the stored user line, then any drag feedback on top. In the
        /// designer it draws only a red border and a note about AlignScaleToSide instead.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Graphics graphics = e.Graphics;

            if (DesignMode)
            {
                // Red border
                using (Pen p = new Pen(Color.Red, 1))
                {
                    Rectangle rc = ClientRectangle;
                    // Shrinking by one keeps the right and bottom border pixels inside the client
                    // area.
                    rc.Width -= 1;
                    rc.Height -= 1;
                    graphics.DrawRectangle(p, rc);
                }

                // Note about ALign Scales
                Rectangle rcNote = ClientRectangle;
                rcNote.X += 5;
                rcNote.Width -= 10;

                rcNote.Y += 10;
                rcNote.Height -= 20;

                graphics.DrawString("Note: To correctly align scales to viewport always use: ViewPort.AlignScaleToSide().", 
                    this.Font, Brushes.Orange, rcNote);
            }
            else
            {
                graphics.SmoothingMode = m_SmoothingMode;

                DrawGrid(graphics);
                DrawChannels(graphics);
                DrawUserLine(graphics);

                // Draw zooming rectangle
                if (!m_DragRect.IsEmpty && m_bZoomRectDrag)
                {
                    // The drag rectangle can have a negative size while dragging up or left;
                    // Normalize turns it into a positive rectangle for drawing.
                    Rectangle rc = Normalize(m_DragRect);

                    ControlPaint.DrawFocusRectangle(graphics, rc, Color.White, Color.Red);
                }
                else if (!m_DragRect.IsEmpty && m_bDrawingLine && !IsEventView )
                {
                    // Right and Bottom are X+Width and Y+Height, so this preview runs from the
                    // press point to the current mouse, even when the drag goes up or left.
                    Point ptStart = new Point(m_DragRect.Left, m_DragRect.Top);
                    Point ptEnd = new Point(m_DragRect.Right, m_DragRect.Bottom);

                    graphics.SmoothingMode = SmoothingMode.AntiAlias;

                    // A 4-pixel black stroke under a 2-pixel colored one keeps the preview visible
                    // on any background.
                    using (Pen penOutline = new Pen(Color.Black, 4))
                    {
                        graphics.DrawLine(penOutline, ptStart, ptEnd);
                    }

                    using (Pen penInline = new Pen(Color.SandyBrown, 2))
                    {
                        graphics.DrawLine(penInline, ptStart, ptEnd);
                    }

                }
            }
        }

        /// <summary>
        /// A left press inside the plot captures the mouse, so moves and the release still arrive
        /// outside the control, and records the drag start for the current mode. A right press
        /// shows the Restore View menu or, with the menu disabled, rotates which channel paints on
        /// top.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);

            if (DisableUserInteraction)
            {
                return;
            }

            // Updates the cursor for the current mode before any drag begins.
            SetCursor(e.Location);

            Point pt = new Point( e.Location.X, e.Location.Y);

            if (e.Button == MouseButtons.Left)
            {
                if ( PlotRectangle.Contains( pt ) )
                {
                    Capture = true;

                    if (m_InteractionMode == InteractionMode.Zoom)
                    {
                        m_bZoomRectDrag = true;

                        // Only the start is set; Width and Height stay at the zero left by the
                        // last release until the first move.
                        m_DragRect.X = pt.X;
                        m_DragRect.Y = pt.Y;
                    }
                    else if (m_InteractionMode == InteractionMode.DrawLine)
                    {
                        m_bDrawingLine = true;

                        m_DragRect.X = pt.X;
                        m_DragRect.Y = pt.Y;
                    }
                }
            }
            else if (e.Button == MouseButtons.Right)
            {
                if (!DisableContextMenu)
                {
                    // Shown at the click point, in client coordinates.
                    this.contextMenuStrip1.Show(this, new Point(e.X, e.Y));
				}
				else
				{
					// Goes through the property setter, which repaints with the new channel order.
					FirstChannelPainted++;
				}
            }
        }

        /// <summary>
        /// Maps each point that is not NaN to display pixels the same way DrawLinesAndMarkers does
        /// and returns the first one within 8 pixels of the mouse in both X and Y. A hit with an
        /// empty Status still counts as found but reports empty strings; otherwise the value is
        /// cast to long, so 12.9 reads as 12.
        /// </summary>
        private bool HitTestInfo(GraphingChannelWithDateTime gch, PointF mousePoint, out string xInfo, out string yInfo)
        {
            bool bFound = false;
            xInfo = String.Empty;
            yInfo = String.Empty;

            Rectangle rcPlot = PlotRectangle;

            // Pixels per millisecond and pixels per value unit; a width of 400 over 60,000 ms
            // gives 1/150 pixel per ms. In logical pixels Y grows downward with the value, and
            // reversal mirrors it.
            double dXScale = rcPlot.Width / gch.XScale.SpanUnits.TotalMilliseconds;
            double dYScale = ((double)rcPlot.Height) / ((double)gch.YScale.SpanUnits);

            // now we're going to search through the visible values
            // 
            int nCount = gch.Count;
            for (int i = 0; i < nCount; i++)
            {
                DateTime dtT = gch[i].X;
                double d = gch[i].Y;

                // Ignore empty points ( NULL data)
                if (!double.IsNaN(d))
                {
                    PointF pt = new PointF(
                        (float)(rcPlot.X + (dtT - gch.XScale.StartUnits).TotalMilliseconds * dXScale),
                        (float)(rcPlot.Y + (d - gch.YScale.StartUnits) * dYScale));

                    // here's the conversion from logical to display
                    PointF displayPt = ConvertForDisplay(gch, pt);

                    // A square window of 8 pixels either way; the first point in list order wins
                    // when several are close.
                    if (Math.Abs(displayPt.X - mousePoint.X) < 8 &&
                        Math.Abs(displayPt.Y - mousePoint.Y) < 8)
                    {
                        if (String.IsNullOrEmpty(gch[i].Status))
                        {
                            xInfo = String.Empty;
                            yInfo = String.Empty;
                        }
                        else
                        {
                            xInfo = "PTP = " + gch[i].Status;
                            yInfo = "Value = " + (long)d;
                        }
                        bFound = true;
                        break;
                    }
                }
            }
            return bFound;
        }

        /// <summary>
        /// Matches event ticks by X only, within 4 pixels, searching from the end of the list so
        /// the latest matching event wins. Y is computed but plays no part in the test.
        /// </summary>
        private bool HitTestEvent(GraphingChannelWithDateTime gch, PointF mousePoint, out string type, out string descr)
        {
            bool bFound = false;
            type = String.Empty;
            descr = String.Empty;

            Rectangle rcPlot = PlotRectangle;

            double dXScale = rcPlot.Width / ( gch.XScale.SpanUnits.TotalMilliseconds);
            double dYScale = ((double)rcPlot.Height) / ((double)gch.YScale.SpanUnits);

            // now we're going to search through the visible values
            // 
            int nCount = gch.Count;
            for (int i = nCount - 1; i >= 0; i--)
            {
                DateTime dtT = gch[i].X;
                double d = gch[i].Y;

                PointF pt = new PointF(
                    (float)(rcPlot.X + (dtT - gch.XScale.StartUnits).TotalMilliseconds * dXScale),
                    (float)(rcPlot.Y + (d - gch.YScale.StartUnits) * dYScale));

                // here's the conversion from logical to display
                PointF displayPt = ConvertForDisplay(gch, pt);

                if (Math.Abs(displayPt.X - mousePoint.X) < 4)
                {
                    // An empty Name gives a found hit with empty text.
                    if ( String.IsNullOrEmpty( gch[i].Name ) )
                    {
                        type = String.Empty;
                        descr = String.Empty;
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



        /// <summary>
        /// On each move: updates the cursor, reports X in event views, hit-tests visible channels
        /// until the first hit, sends both hit-test events, moves the crosshair if it is shown, and
        /// stretches the drag rectangle while a captured drag is under way.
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

            if (IsEventView && MouseXMovedEvent != null)
            {
                MouseXMovedEvent( e.X );
            }

            // User is pointing to a point in the graph
            bool bHitTestFlag = false;
            bool bHitTestFlagEvents = false;
            string xInfo = String.Empty;
            string yInfo = String.Empty;
            string eventType = String.Empty;
            string eventDescr = String.Empty;
            // Channels are tried in list order, not paint order; event views use the X-only test
            // and other views the point test, and the first hit stops the search.
            foreach (GraphingChannelWithDateTime gch in m_Channels)
            {
                if (gch.ChannelVisible)
                {
                    if (IsEventView)
                    {
                        if( HitTestEvent(gch, m_MouseHoverPoint, out eventType, out eventDescr ) )
                        {
                            bHitTestFlagEvents = true;
                            break;
                        }
                    }
                    else
                    {
                        if (HitTestInfo(gch, m_MouseHoverPoint, out xInfo, out yInfo))
                        {
                            bHitTestFlag = true;
                            break;
                        }
                    }
                }
            }// foreach

            if (!bHitTestFlag)
            {
                xInfo = String.Empty;
                yInfo = String.Empty;
            }

            if (!bHitTestFlagEvents)
            {
                eventType = String.Empty;
                eventDescr = String.Empty;
            }

            // Both hit-test events fire on every move, with empty strings on a miss, so listeners
            // can clear their display when the mouse is over nothing.
            if (HitTestInfoEvent != null)
            {
                // User is over something in the plot
                HitTestInfoEvent(xInfo, yInfo);
            }// if listening
            if (HitTestEventEvent != null)
            {
                // User is over something in the plot
                HitTestEventEvent( eventType, eventDescr );
            }// if listening

            if (ShowCursor)
            {
                // The crosshair follows the mouse only while ShowCursor is on.
                m_XCursor = e.X;
                m_YCursor = e.Y;
                Invalidate();
            }

            if (Capture &&
                (m_bZoomRectDrag || m_bDrawingLine) )
            {
                // Width and Height become the signed offset from the press point, negative when
                // dragging left or up.
                m_DragRect.Width = m_MouseHoverPoint.X - m_DragRect.X;
                m_DragRect.Height = m_MouseHoverPoint.Y - m_DragRect.Y;

                // Refresh paints at once instead of waiting for the queued paint, so the rubber
                // band keeps up with the mouse.
                Invalidate();
                this.Refresh();
            }
        }

        /// <summary>
        /// Tells every listener that nothing is under the mouse and moves the crosshair to -1,
        /// which puts its lines outside the visible area. This runs even while
        /// DisableUserInteraction is set.
        /// </summary>
        protected override void OnMouseLeave(EventArgs e)
        {
            if (HitTestInfoEvent != null)
            {
                HitTestInfoEvent(string.Empty, string.Empty );
            }

            if (HitTestEventEvent != null)
            {
                HitTestEventEvent( string.Empty, string.Empty );
            }

            if (MouseXMovedEvent != null)
            {
                MouseXMovedEvent( -1);
            }

            m_XCursor = -1;
            m_YCursor = -1;
            Invalidate();

            base.OnMouseLeave(e);
        }

        /// <summary>
        /// Finishes a left drag. A zoom rectangle wider than 3 pixels narrows each channel's scales
        /// to the dragged area; a line drag longer than 2 pixels in X becomes the UserLine in data
        /// units. Either way the drag state is cleared, ViewChangedEvent is raised and the control
        /// repaints; right-button releases do nothing here.
        /// </summary>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);

            if (DisableUserInteraction)
            {
                return;
            }

            // Released before any other work, so the control stops receiving moves from outside
            // its area.
            Capture = false;

            Rectangle rcPlot = PlotRectangle;

            if (e.Button == MouseButtons.Left)
            {
                if (m_bZoomRectDrag)
                {
                    // Here's where we work out the new values
                    Rectangle rcZoom = Normalize(m_DragRect);

                    // Tiny drags, such as a plain click, leave the scales untouched.
                    if (rcZoom.Width > 3 && rcZoom.Height >= 1)
                    {
                        // This is VITAL for some reason!
                        // clear Visited for all Axes
                        foreach (GraphingChannelWithDateTime ch in m_Channels)
                        {
                            // Each scale is marked once it has been changed, so a scale shared by
                            // several channels is narrowed once rather than once per channel.
                            ch.XScale.Visited = false;
                            ch.YScale.Visited = false;
                        }

                        foreach (GraphingChannelWithDateTime ch in m_Channels)
                        {
                            rcZoom = Normalize(m_DragRect);

                            // need to transform rectangle into logical
                            int nTopLogical = ConvertYPixelForDisplay(ch.YScale, rcZoom.Top);
                            // Mirroring is its own inverse, so the same conversion used for
                            // display turns display pixels back into logical pixels for reversed
                            // scales.
                            int nBottomLogical = ConvertYPixelForDisplay(ch.YScale, rcZoom.Bottom);

                            int nLeftLogical = ConvertXPixelForDisplay(ch.XScale, rcZoom.Left);
                            int nRightLogical = ConvertXPixelForDisplay(ch.XScale, rcZoom.Right);

                            // Rebuilt from the converted edges and normalized again, because
                            // mirroring swaps left with right and top with bottom.
                            rcZoom = new Rectangle(nLeftLogical, nTopLogical, (nRightLogical - nLeftLogical), (nBottomLogical - nTopLogical));

                            rcZoom = Normalize(rcZoom);

                            // Offsets are relative to the plot origin, which is 0,0 while the plot
                            // is the client area.
                            rcZoom.X = rcZoom.X - rcPlot.X;
                            rcZoom.Y = rcZoom.Y - rcPlot.Y;

                            // associated date range covered by this zoom rectangle -> new dtmin and dtmax values for this Axes
                            DateTime dtMinNew = ch.XScale.StartUnits + TimeSpan.FromMilliseconds(rcZoom.X * ch.XScale.SpanUnits.TotalMilliseconds / rcPlot.Width);
                            // Pixels map back to time by a linear rule: plot width 400, span
                            // 60,000 ms, zoom from pixel 100 to 300 gives start+15,000 ms to
                            // start+45,000 ms.
                            DateTime dtMaxNew = ch.XScale.StartUnits + TimeSpan.FromMilliseconds((rcZoom.X + rcZoom.Width) * ch.XScale.SpanUnits.TotalMilliseconds / rcPlot.Width);

                            // Y uses the same rule in value units; the rectangle's top gives the
                            // smaller value, because in logical pixels the value grows with the
                            // row.
                            double dMinNew = ch.YScale.StartUnits + ((double)rcZoom.Y) * ch.YScale.SpanUnits / rcPlot.Height;
                            double dMaxNew = ch.YScale.StartUnits + ((double)(rcZoom.Y + rcZoom.Height)) * ch.YScale.SpanUnits / rcPlot.Height;

                            // no need to do anything if the area is too small
                            TimeSpan tsMinimum = TimeSpan.FromMilliseconds(1);

                            TimeSpan tsSpan = dtMaxNew - dtMinNew;
                            double ySpan = dMaxNew - dMinNew;
                            // The time range changes only when the selected span is over 1 ms.
                            if (tsSpan > tsMinimum && ch.XScale.Visited == false)
                            {
                                ch.XScale.StartUnits = dtMinNew;
                                ch.XScale.SpanUnits = tsSpan;
                                ch.XScale.Visited = true;
                            }

                            // Use ySpan as a check only for ViewPorts that should be zoomable, that is any except the EventsView
                            if ( ySpan > 0.01 || IsEventView )
                            {
                                // Event views accept any Y span; other views need more than 0.01
                                // units.
                                if ( ch.YScale.Visited == false )
                                {
                                    ch.YScale.StartUnits = dMinNew;
                                    ch.YScale.SpanUnits = ySpan;
                                    ch.YScale.Visited = true;
                                }
                            }
                        }
                    }// end if rect width > 3
                }
                else if (m_bDrawingLine)
                {
                    // The raw, unnormalized rectangle keeps the drag direction, so the line's
                    // start stays at the press point.
                    Rectangle rcZoom = m_DragRect;

                    // Drags of 2 pixels or less horizontally clear the line instead of storing it.
                    if ( Math.Abs( rcZoom.Width ) > 2 )
                    {
                        // Here's where we work out the scaled values

                        // This one only needs the first graph since they're all the same
                        if (m_Channels.Count > 0 && !IsEventView )
                        {
                            // Only the first channel's scales convert the line, and DrawUserLine
                            // uses the same channel to draw it back.
                            GraphingChannelWithDateTime gch = m_Channels[0];

                            // need to transform rectangle into logical
                            int nTopLogical = ConvertYPixelForDisplay(gch.YScale, rcZoom.Top);
                            int nBottomLogical = ConvertYPixelForDisplay(gch.YScale, rcZoom.Bottom);

                            int nLeftLogical = ConvertXPixelForDisplay(gch.XScale, rcZoom.Left);
                            int nRightLogical = ConvertXPixelForDisplay(gch.XScale, rcZoom.Right);

                            // Not normalized, so the end point keeps its direction relative to the
                            // start.
                            rcZoom = new Rectangle(nLeftLogical, nTopLogical, (nRightLogical - nLeftLogical), (nBottomLogical - nTopLogical));

                            rcZoom.X = rcZoom.X - rcPlot.X;
                            rcZoom.Y = rcZoom.Y - rcPlot.Y;

                            // associated date range covered by this zoom rectangle -> new dtmin and dtmax values for this Axes
                            DateTime dtMinNew = gch.XScale.StartUnits + TimeSpan.FromMilliseconds(rcZoom.X * gch.XScale.SpanUnits.TotalMilliseconds / rcPlot.Width);
                            DateTime dtMaxNew = gch.XScale.StartUnits + TimeSpan.FromMilliseconds((rcZoom.X + rcZoom.Width) * gch.XScale.SpanUnits.TotalMilliseconds / rcPlot.Width);

                            double dMinNew = gch.YScale.StartUnits + ((double)rcZoom.Y) * gch.YScale.SpanUnits / rcPlot.Height;
                            double dMaxNew = gch.YScale.StartUnits + ((double)(rcZoom.Y + rcZoom.Height)) * gch.YScale.SpanUnits / rcPlot.Height;

                            
                            // Stored in data units, so later zooms move the line along with the
                            // data.
                            m_UserLine = new UserLine(dtMinNew, dMinNew, dtMaxNew, dMaxNew);
                        }
                        else
                        {
                            m_UserLine = null;
                        }
                    }
                    else
                    {
                        m_UserLine = null;
                    }

                    // Reset DrawLine Mode to Zoom Mode when we're done ( so the next zoom will be correct )
                    m_InteractionMode = InteractionMode.Zoom;
                    // The field was set directly, skipping the setter's event-view check and
                    // repaint; the mode is already Zoom, so this shows the zoom cursor.
                    SetCursor(e.Location);

                    // To indicate that the line is complete we notify the user
                    if (FinishedDrawingLineEvent != null)
                    {
                        FinishedDrawingLineEvent(null, null );
                    }
                }

                // Clears the drag for both kinds, so the next press starts fresh.
                m_DragRect = Rectangle.Empty;
                m_bZoomRectDrag = false;
                m_bDrawingLine = false;

                if (ViewChangedEvent != null)
                {
                    // User has zoomed intra-graph
                    ViewChangedEvent(this, EventArgs.Empty);
                }

                Invalidate();
            }
        }

        /// <summary>
        /// Handler for the Restore View menu item: fits both axes.
        /// </summary>
        protected void zoomToFitToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ZoomToFit(true, true);
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Returns the same area with a non-negative size by moving the origin to the smaller edge.
        /// X 100 with Width -40 becomes X 60 with Width 40; Y works the same way.
        /// </summary>
        private Rectangle Normalize(Rectangle rc)
        {
            Rectangle rcRet = rc;

            int nRight = rc.X + rc.Width;
            int nBottom = rc.Y + rc.Height;

            if (nRight < rc.X)
            {
                rcRet.X = nRight;
            }

            if (nBottom < rc.Y)
            {
                rcRet.Y = nBottom;
            }

            rcRet.Width = Math.Abs(rc.Width);
            rcRet.Height = Math.Abs(rc.Height);

            return rcRet;
        }

        /// <summary>
        /// Inside the plot the cursor shows the current mode; outside it goes back to the arrow.
        /// The last else branch is reached only by an InteractionMode value other than the two
        /// named ones.
        /// </summary>
        private void SetCursor(Point pt)
        {
            Rectangle rcPlot = PlotRectangle;

            // This SHOULD be used for OnPaint but inside we use the graphics HDC which is 
            // seems to be null when not inside OnPaintBackground
            if (rcPlot.Contains(pt))
            {
                if (m_InteractionMode == InteractionMode.Zoom)
                {
                    Cursor = m_DragZoomCursor;
                }
                else if (m_InteractionMode == InteractionMode.DrawLine)
                {
                    Cursor = m_DrawLineCursor;
                }
                else
                {
                    Cursor = Cursors.Arrow;
                }
            }
            else
            {
                Cursor = Cursors.Arrow;
            }
        }

        /// <summary>
        /// For a reversed scale, mirrors a pixel about the plot's vertical center; otherwise
        /// returns it unchanged. With plot X 0 and width 400, pixel 100 becomes 300 and 300 becomes
        /// 100. Applying it twice gives back the input, which OnMouseUp relies on; a null scale
        /// counts as not reversed.
        /// </summary>
        double ConvertXPixelForDisplay(Scale_DateTime xScale, double inPixel)
        {
            double outPixel = inPixel;

            Rectangle rcPlot = PlotRectangle;

            if (xScale != null && xScale.ReverseScale == true)
            {
                double dDelta = inPixel - rcPlot.X;

                outPixel = rcPlot.X + rcPlot.Width - dDelta;
            }

            return outPixel;
        }

        /// <summary>
        /// The same mirroring about the plot's horizontal center for reversed Y scales: with height
        /// 300, row 50 becomes 250, which puts larger values higher on screen.
        /// </summary>
        double ConvertYPixelForDisplay(Scale_Base10 yScale, double inPixel)
        {
            double outPixel = inPixel;

            Rectangle rcPlot = PlotRectangle;

            if (yScale != null && yScale.ReverseScale == true)
            {
                double dDelta = inPixel - rcPlot.Y;

                outPixel = rcPlot.Y + rcPlot.Height - dDelta;
            }

            return outPixel;
        }



        double ConvertDisplayPixelToX(Scale_DateTime xScale, double displayPixel)
        {
            double outPixel = displayPixel;

            Rectangle rcPlot = PlotRectangle;

            if (xScale != null && xScale.ReverseScale == true)
            {
                double dDelta = displayPixel;

                outPixel = rcPlot.X + rcPlot.X + rcPlot.Width - dDelta;
            }

            return outPixel;
        }

        double ConvertDisplayPixelToY(Scale_Base10 yScale, double displayPixel)
        {
           double outPixel = displayPixel;

           Rectangle rcPlot = PlotRectangle;

            if (yScale != null && yScale.ReverseScale == true)
            {
                double dDelta = displayPixel;

                outPixel = rcPlot.Y + rcPlot.Y + rcPlot.Height - dDelta;
            }

            return outPixel;
        }

        /// <summary>
        /// Integer overloads for rectangle edges; a whole-number input mirrors to a whole number,
        /// so the rounding does not change it.
        /// </summary>
        int ConvertXPixelForDisplay(Scale_DateTime xScale, int inPixel)
        {
            return (int)Math.Round( ConvertXPixelForDisplay( xScale, ( double )inPixel ) );
        }

        int ConvertYPixelForDisplay(Scale_Base10 yScale, int inPixel)
        {
            return ( int )Math.Round( ConvertYPixelForDisplay(yScale, ( double )inPixel ) );
        }


        /// <summary>
        /// Applies each axis's mirroring to a point already mapped to pixels; every drawn or
        /// hit-tested point passes through here.
        /// </summary>
        PointF ConvertForDisplay(GraphingChannelWithDateTime gch, PointF ptInPixels)
        {
            PointF convertedPoint = new PointF(0,0);

            convertedPoint.X = (float)ConvertXPixelForDisplay(gch.XScale, (double)ptInPixels.X);
            convertedPoint.Y = (float)ConvertYPixelForDisplay(gch.YScale, (double)ptInPixels.Y);

            return convertedPoint;
        }

        PointF ConvertFromDisplay(GraphingChannelWithDateTime gch, PointF displayPt)
        {
           PointF convertedPoint = new PointF(0, 0);

            convertedPoint.X = (float)ConvertDisplayPixelToX(gch.XScale, displayPt.X);
            convertedPoint.Y = (float)ConvertDisplayPixelToY(gch.YScale, displayPt.Y);

            return convertedPoint;
        }


        /// <summary>
        /// Draws visible channels in rotated order inside a graphics container clipped to the plot,
        /// so the clip and rendering changes made by the channel painters end with EndContainer.
        /// Lines and markers go to DrawLinesAndMarkers and events to DrawEvents; other styles are
        /// skipped. Any exception is written to trace output and the rest of the paint carries on.
        /// </summary>
        private void DrawChannels( Graphics graphics )
        {
            GraphicsContainer container = null;

            try
            {
                container = graphics.BeginContainer();

                Rectangle rcPlot = PlotRectangle;

                graphics.SetClip(rcPlot);

                int nChannels = m_Channels.Count;

                if (nChannels != 0)
                {
                    // Example: 3 channels with FirstChannelPainted 5 gives a start of 2, so the
                    // order is 2, 0, 1 and channel 1 ends up on top.
                    int nStart = m_FirstChannelPainted;
                    nStart %= nChannels;

                    for (int i = 0; i < nChannels; i++)
                    {
                        int nIndex = nStart + i;

                        nIndex %= nChannels;

                        GraphingChannelWithDateTime gch = m_Channels[nIndex];

                        // Draw only the visible channels
                        if (gch.ChannelVisible)
                        {
                            if (gch.ChannelStyle == GraphingChannelWithDateTime.Style.Lines ||
                                gch.ChannelStyle == GraphingChannelWithDateTime.Style.LinesAndMarkers ||
                                gch.ChannelStyle == GraphingChannelWithDateTime.Style.Markers)
                            {
                                DrawLinesAndMarkers(graphics, gch);
                            }
                            else if (gch.ChannelStyle == GraphingChannelWithDateTime.Style.Event)
                            {
                                DrawEvents(graphics, gch);
                            }
                        }
                    }

                    // The crosshair is drawn after all channels, and only when at least one
                    // channel exists.
                    if (ShowCursor)
                    {
                        using (Pen pen = new Pen(m_CursorColor, 1))
                        {
                            pen.DashStyle = DashStyle.Dash;
                            // Drawn in client coordinates from 0; at -1, after the mouse leaves,
                            // the lines fall outside the clip.
                            graphics.DrawLine(pen, new Point(m_XCursor, 0), new Point(m_XCursor, rcPlot.Height - 1));
                            graphics.DrawLine(pen, new Point(0, m_YCursor), new Point(rcPlot.Width - 1, m_YCursor));
                        }
                    }
                }
            }
            catch (System.Exception e)
            {
                System.Diagnostics.Trace.WriteLine(e.ToString());
            }
            finally
            {
                // always release the graphics container
                graphics.EndContainer(container);
            }
        }

        /// <summary>
        /// Finds Y on the straight line through two display points at a new X. Returns NaN when the
        /// points are no more than 1 pixel apart horizontally, which avoids dividing by a near-zero
        /// dx for steep lines. Through (100,50) and (200,100), X 400 gives 50 + 50 x 300 / 100 =
        /// 200.
        /// </summary>
        float Extrapolate(PointF logicalStartPoint, PointF logicalEndPoint, float newX)
        {
            float fNewLogicalY = float.NaN;

            float dx = logicalEndPoint.X - logicalStartPoint.X;
            float dy = logicalEndPoint.Y - logicalStartPoint.Y;

            // We resist extrapolation that yields slopes greater than 45 degrees
            if (Math.Abs(dx) > 1)
            {
                fNewLogicalY = logicalStartPoint.Y + (dy * (newX - logicalStartPoint.X)) / dx;
            }

            return fNewLogicalY;
        }



        /// <summary>
        /// Maps the stored line through the first channel's current scales to display pixels, then
        /// draws a dashed extension across the full plot width with the solid segment on top. Each
        /// line is a 4-pixel black stroke under a 2-pixel orange one so it shows against any
        /// background. Nothing is drawn when there are no channels.
        /// </summary>
        private void DrawUserLine(Graphics graphics)
        {
            if (m_UserLine != null && m_Channels.Count > 0)
            {
                GraphingChannelWithDateTime gch = m_Channels[0];

                Rectangle rcPlot = PlotRectangle;

                double dXScale = rcPlot.Width / gch.XScale.SpanUnits.TotalMilliseconds;
                double dYScale = ((double)rcPlot.Height) / ((double)gch.YScale.SpanUnits);

                PointF ptStart = new PointF(
                    (float)(rcPlot.X + (m_UserLine.XStart - gch.XScale.StartUnits).TotalMilliseconds * dXScale),
                    (float)(rcPlot.Y + (m_UserLine.YStart - gch.YScale.StartUnits) * dYScale));

                PointF ptEnd = new PointF(
                    (float)(rcPlot.X + (m_UserLine.XEnd - gch.XScale.StartUnits).TotalMilliseconds * dXScale),
                    (float)(rcPlot.Y + (m_UserLine.YEnd - gch.YScale.StartUnits) * dYScale));

                PointF ptDisplayStart = ConvertForDisplay(gch, ptStart );
                PointF ptDisplayEnd = ConvertForDisplay(gch, ptEnd );

                // Not restored afterwards, so anything drawn later in this paint is antialiased
                // too.
                graphics.SmoothingMode = SmoothingMode.AntiAlias;
                
                // extrapolate to edges
                float fNewEndLogicalY = Extrapolate(ptDisplayStart, ptDisplayEnd, rcPlot.Right);
                float fNewStartLogicalY = Extrapolate(ptDisplayStart, ptDisplayEnd, rcPlot.Left);

                // A nearly vertical line, for which Extrapolate gives NaN, gets only its solid
                // segment.
                if (!double.IsNaN(fNewEndLogicalY) && !double.IsNaN(fNewStartLogicalY))
                {
                    PointF ptNewStart = new PointF(rcPlot.Left, fNewStartLogicalY);
                    PointF ptNewEnd = new PointF(rcPlot.Right, fNewEndLogicalY);

                    using (Pen penOutline = new Pen(Color.Black, 4))
                    {
                        graphics.DrawLine(penOutline, ptNewStart, ptNewEnd);
                    }

                    using (Pen penInline = new Pen(Color.Orange, 2))
                    {
                        penInline.DashStyle = DashStyle.Dash;
                        graphics.DrawLine(penInline, ptNewStart, ptNewEnd);
                    }
                }

                using (Pen penOutline = new Pen(Color.Black, 4))
                {
                    graphics.DrawLine(penOutline, ptDisplayStart, ptDisplayEnd);
                }

                using (Pen penInline = new Pen(Color.Orange, 2))
                {
                    graphics.DrawLine(penInline, ptDisplayStart, ptDisplayEnd);
                }
            }
        }

        /// <summary>
        /// Converts every item whose value is not NaN to display pixels, keeping item names in a
        /// parallel list, then draws connecting lines, square markers and name labels according to
        /// the channel's style and label flag. NaN values are dropped, so the line joins the points
        /// on either side of a gap directly.
        /// </summary>
        private void DrawLinesAndMarkers(Graphics graphics, GraphingChannelWithDateTime gch)
        {
            graphics.SmoothingMode = m_SmoothingMode;
            graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;

            Rectangle rcPlot = PlotRectangle;

            double dXScale = rcPlot.Width / gch.XScale.SpanUnits.TotalMilliseconds;
            double dYScale = ((double)rcPlot.Height) / ((double)gch.YScale.SpanUnits);

            // now we're going to search through the visible values
            // 
            int nCount = gch.Count;

            List<PointF> pts = new List<PointF>();
            List<string> beaconNames = new List<string>();

            for (int i = 0; i < nCount; i++)
            {
                DateTime dtT = gch[i].X;
                double d = gch[i].Y;

                // Ignore empty points ( NULL data)
                if( !double.IsNaN( d ) )
                {
                    PointF pt = new PointF(
                        (float)(rcPlot.X + (dtT - gch.XScale.StartUnits).TotalMilliseconds * dXScale),
                        (float)(rcPlot.Y + (d - gch.YScale.StartUnits) * dYScale));

                    pts.Add(ConvertForDisplay(gch, pt));
                    beaconNames.Add(gch[i].Name);
                }
            }

            // Channel color with its alpha taken from AlphaValue; AlphaValue 0.5 gives 127.
            Color graphColor = Color.FromArgb(
                (int)(m_AlphaValue * 255),
                (int)gch.GraphColor.R,
                (int)gch.GraphColor.G,
                (int)gch.GraphColor.B);

            // Draw lines
            if (gch.ChannelStyle == GraphingChannelWithDateTime.Style.Lines ||
                gch.ChannelStyle == GraphingChannelWithDateTime.Style.LinesAndMarkers)
            {
                // Lines are only drawn with two or more points.
                if (pts.Count > 1)
                {
                    using (Pen penGraph = new Pen(graphColor, gch.LineWidth ))
                    {
                        graphics.DrawLines(penGraph, pts.ToArray());
                    }
                }
            }

            // Draw Markers
            if (gch.ChannelStyle == GraphingChannelWithDateTime.Style.Markers ||
                gch.ChannelStyle == GraphingChannelWithDateTime.Style.LinesAndMarkers)
            {
                
                float MarkerSize = gch.MarkerSize;

                using (SolidBrush brush = new SolidBrush(graphColor))
                {
                    
                    foreach (PointF pt in pts)
                    {
                        // Square of side 2 x MarkerSize centered on the point; MarkerSize 3 gives
                        // a 6x6 square.
                        RectangleF rc = new RectangleF(
                            pt.X - MarkerSize,
                            pt.Y - MarkerSize,
                            2 * MarkerSize,
                            2 * MarkerSize);

                        graphics.FillRectangle(brush, rc);
                    }
                }
            }


            // Draw beacon names
            if (gch.LabelsVisible)
            {
                using (SolidBrush brush = new SolidBrush(gch.LabelColor))
                {
                    // Measured only for its height, with the control Font, to center each label
                    // vertically on its point; the label itself is drawn with m_BeaconNameFont.
                    SizeF sizeText = graphics.MeasureString("B101", Font);

                    for (int i = 0; i < pts.Count; i++)
                    {
                        PointF ptText = pts[i];

                        // Labels start MarkerSize pixels right of the point, just clear of the
                        // marker.
                        float x = ptText.X + gch.MarkerSize;
                        float y = ptText.Y - sizeText.Height / 2;
                        graphics.DrawString(beaconNames[i], m_BeaconNameFont, brush, new PointF(x, y));
                    }
                }
            }
        }

        /// <summary>
        /// Draws each event as a full-height vertical tick at its time. Ticks of ordinary types are
        /// thinned by a decimation step and drawn dark green; a second pass walks from the last
        /// event back and uses yellow for "UserTransaction" and red for "SystemAlarm". Channels
        /// with fewer than two items draw nothing, though the decimation is still reported.
        /// </summary>
        private void DrawEvents(Graphics graphics, GraphingChannelWithDateTime gch)
        {
            graphics.SmoothingMode = m_SmoothingMode;
            graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;

            Rectangle rcPlot = PlotRectangle;

            double dXScale = rcPlot.Width / gch.XScale.SpanUnits.TotalMilliseconds;

            // now we're going to search through the visible values
            // 
            int nCount = gch.Count;
 
            // The step is items per pixel (an integer division of the count by the width) times
            // the shown span over ActualXSpanUnits, rounded up, with a floor of 1. With 2,000
            // items on 400 pixels and a scale span equal to ActualXSpanUnits, the step is 5.
            int nDecimation = (int) Math.Ceiling( nCount / rcPlot.Width * gch.XScale.SpanUnits.TotalMilliseconds / gch.ActualXSpanUnits.TotalMilliseconds );
 
            if ( nDecimation < 1 )
            {
                nDecimation = 1;
            }

            if (DecimationUsedEvent != null)
            {
                DecimationUsedEvent( nDecimation );
            }

            if (gch.ChannelStyle == GraphingChannelWithDateTime.Style.Event && nCount > 1)
            {
                using (Pen penEvent = new Pen(Color.Yellow, 1))
                {
                    using (Pen penUserEvent = new Pen(Color.Red, 1))
                    {
                        using (Pen penEventAligned = new Pen(Color.DarkGreen, 1))
                        {
                            string type = String.Empty;

                            for (int i = 0; i < gch.Count; i += nDecimation)
                            {
                                // Each tick is drawn inside its own try, so a failing item skips
                                // only that tick.
                                try
                                {
                                    DateTime dtT = gch[i].X;

                                    // Y is NaN because ticks span the full height; only X goes
                                    // through the scale mapping.
                                    PointF pt = new PointF(
                                        (float)(rcPlot.X + (dtT - gch.XScale.StartUnits).TotalMilliseconds * dXScale),
                                        float.NaN);

                                    PointF displayPt = ConvertForDisplay(gch, pt);
                                    type = gch[i].Name;

                                    Pen penDraw = penEventAligned;

                                    if ((type != "UserTransaction") && (type != "SystemAlarm"))
                                    {
                                        // Drawn from the bottom row to the top, in client
                                        // coordinates.
                                        graphics.DrawLine(penDraw, new PointF(displayPt.X, rcPlot.Height), new PointF(displayPt.X, 0));
                                    }
                                }
                                catch
                                {
                                }
                            }// for

                            for (int i = gch.Count - 1; i >= 0; i--)
                            {
                                try
                                {
                                    DateTime dtT = gch[i].X;
                                    PointF pt = new PointF(
                                        (float)(rcPlot.X + (dtT - gch.XScale.StartUnits).TotalMilliseconds * dXScale),
                                        float.NaN);

                                    PointF displayPt = ConvertForDisplay(gch, pt);
                                    type = gch[i].Name;

                                    Pen penDraw = null;

                                    if( type == "UserTransaction" )
                                    {
                                        penDraw = penEvent;
                                    }
                                    else if ( type == "SystemAlarm" )
                                    {
                                        penDraw = penUserEvent;
                                    }
                                    else
                                    {
                                        continue;
                                    }
                                    graphics.DrawLine(penDraw, new PointF(displayPt.X, rcPlot.Height), new PointF(displayPt.X, 0));
                                }
                                catch
                                {
                                }
                            }// for
                        }   // using
                    } // using
                } // using 
            }// if
        }// DrawEvents



        
        /// <summary>
        /// Fills the plot with a vertical gradient from TopColor to BottomColor, or with solid
        /// TopColor when the two are equal. Called from OnPaintBackground, before OnPaint draws the
        /// grid.
        /// </summary>
        private void DrawBackground(Graphics graphics)
        {
            Rectangle rc = PlotRectangle;

            if (TopColor != BottomColor)
            {
                using (LinearGradientBrush brush = new LinearGradientBrush(
                    new Point(rc.X, rc.Y), new Point(rc.X, rc.Y + rc.Height), TopColor, BottomColor))
                {
                    graphics.FillRectangle(brush, rc);
                }
            }
            else
            {
                using (SolidBrush brush = new SolidBrush(TopColor ) )
                {
                    graphics.FillRectangle(brush, rc);
                }
            }
        }

        /// <summary>
        /// For every channel with its own grid flag set, draws a vertical line for each major or
        /// semi-major X marker and a horizontal line for each Y marker, at the marker's pixel
        /// position after mirroring; markers of other styles draw nothing. The border axes are
        /// drawn only while GridVisible is on, because they sit inside the same check.
        /// </summary>
        private void DrawGrid(Graphics graphics )
        {
            if (GridVisible == true )
            {
                Rectangle rcPlot = PlotRectangle;

                using (Pen axisPen = new Pen(m_AxisColor, 1))
                {
                    using (Pen majorPen = new Pen(m_MajorGridColor, 1))
                    {
                        using (Pen semiMajorPen = new Pen(m_SemiMajorGridColor, 1))
                        {
                            majorPen.DashStyle = DashStyle.Dash;
                            semiMajorPen.DashStyle = DashStyle.Dot;

                            // Draw for each channel
                            foreach (GraphingChannelWithDateTime ch in m_Channels)
                            {
                                if (ch.GridVisible)
                                {
                                    foreach (MarkerInfo_DateTime Marker in ch.XScale.MarkerInfo)
                                    {
                                        // minor: as specified by the Axis
                                        float fX = (float)ConvertXPixelForDisplay(ch.XScale, Marker.Pixels);

                                        PointF ptB = new PointF(fX, rcPlot.Y + rcPlot.Height);
                                        PointF ptT = new PointF(fX, rcPlot.Y);

                                        if (Marker.Style == MarkerStyle.Major)
                                        {
                                            graphics.DrawLine(majorPen, ptT, ptB);
                                        }
                                        else if (Marker.Style == MarkerStyle.SemiMajor)
                                        {
                                            graphics.DrawLine(semiMajorPen, ptT, ptB);
                                        }
                                    }

                                    foreach (MarkerInfo_Base10 Marker in ch.YScale.MarkerInfo)
                                    {
                                        // minor: as specified by the Axis
                                        float fY = (float)ConvertYPixelForDisplay(ch.YScale, Marker.Pixels);

                                        PointF ptR = new PointF(rcPlot.X + rcPlot.Width, fY);
                                        PointF ptL = new PointF(rcPlot.X, fY);

                                        // Rounding to 8 places lets a zero marker with a tiny
                                        // floating error, such as 1e-12, still count as zero; it
                                        // then takes the axis color instead of its usual style.
                                        if (Math.Round(Marker.Units, 8) == 0 && ch.ForceY0GridLineVisible )
                                        {
                                            graphics.DrawLine(axisPen, ptL, ptR);
                                        }
                                        else if (Marker.Style == MarkerStyle.Major)
                                        {
                                            graphics.DrawLine(majorPen, ptL, ptR);
                                        }

                                        else if (Marker.Style == MarkerStyle.SemiMajor)
                                        {
                                            graphics.DrawLine(semiMajorPen, ptL, ptR);
                                        }
                                    }
                                }
                            }

                            if (ShowXAxis)
                            {
                                // ShowXAxis draws the top and bottom borders and ShowYAxis the
                                // left and right ones; the -1 keeps them on the last visible row
                                // or column.
                                graphics.DrawLine(axisPen, new Point(0, 0), new Point(rcPlot.Width, 0));
                                graphics.DrawLine(axisPen, new Point(0, (rcPlot.Height - 1)), new Point(rcPlot.Width, (rcPlot.Height - 1)));
                            }

                            if (ShowYAxis)
                            {
                                graphics.DrawLine(axisPen, new Point(0, 0), new Point(0, (rcPlot.Height - 1)));
                                graphics.DrawLine(axisPen, new Point((rcPlot.Width - 1), 0), new Point((rcPlot.Width - 1), (rcPlot.Height - 1)));
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Repaints at once when a scale reports a change.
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

        /// <summary>
        /// components owns the context menu and its item, so disposing it releases them.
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
                m_InfoFont.Dispose();
                if (m_DragZoomCursor != null)
                {
                    m_DragZoomCursor.Dispose();
                }
                if (m_DrawLineCursor != null)
                {
                    m_DrawLineCursor.Dispose();
                }
            }
        }


        #region Component Designer generated code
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
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { this.zoomToFitToolStripMenuItem });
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
            // ViewPortWithDateTime
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.Black;
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "ViewPort";
            this.Size = new System.Drawing.Size(329, 280);
            this.contextMenuStrip1.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion


    }
}
