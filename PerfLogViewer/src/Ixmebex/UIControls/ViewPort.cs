/*
 * A Windows Forms control that draws a list of GraphingChannel series across its whole client
 * area, one after another, with each channel mapped through its own X and Y Scale_Base10 objects.
 * Painting fills the background, then draws each channel's dashed and dotted grid lines from its
 * scale markers, then the channel data clipped to the plot, then any zoom rectangle being dragged.
 * Left-dragging records a rectangle in pixels, and on release it is turned into new StartUnits and
 * SpanUnits on each scale, with reversed scales mirrored first. ZoomToFit sets scale ranges from
 * the data or from the preferred ranges, and both it and mouse-up raise ViewChangedEvent before
 * repainting. Scales that several channels share are tracked by object identity, so one range is
 * written to them once rather than once per channel.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Ixmebex.UIControls
{
    /// <summary>
    /// Keeps no units of its own: every range lives on the channels' scale objects, so changing a
    /// scale elsewhere shows on the next paint.
    /// </summary>
    public class ViewPort : UserControl
    {
        public delegate void ViewChangedDelegate(object sender, EventArgs args);

        /// <summary>
        /// Raised with EventArgs.Empty at the end of ZoomToFit and after every left-button release,
        /// even when the drag was too small to zoom.
        /// </summary>
        public event ViewChangedDelegate ViewChangedEvent;

        /// <summary>
        /// Applied to the Graphics at the start of OnPaint and again for each channel in
        /// DrawLinesAndMarkers.
        /// </summary>
        private SmoothingMode m_SmoothingMode = SmoothingMode.HighSpeed;
        /// <summary>
        /// X and Y hold the mouse-down anchor, while Width and Height are the signed offset to the
        /// current mouse position, so they go negative when dragging up or left.
        /// </summary>
        private Rectangle m_DragRect = Rectangle.Empty;

        /// <summary>
        /// When both colours are equal the background is filled solid instead of with a gradient.
        /// </summary>
        private Color m_TopColor = Color.Blue;
        private Color m_BottomColor = Color.DarkBlue;
        /// <summary>
        /// Major markers are drawn with this colour dashed, and SemiMajor markers with the next
        /// colour dotted.
        /// </summary>
        private Color m_MajorGridColor = Color.FromArgb(55, 55, 55);
        private Color m_SemiMajorGridColor = Color.FromArgb(35, 35, 35);
        private Color m_AxisColor = Color.SteelBlue;
        private Font m_BeaconNameFont = new Font("Arial", 7.5f);
        /// <summary>
        /// Order matters: drawing follows list order, and ZoomToFit writes shared ranges through
        /// the first channel's scales.
        /// </summary>
        private List<GraphingChannel> m_Channels = new List<GraphingChannel>();
        private bool m_bGridVisible = true;
        /// <summary>
        /// True only from a left press inside the plot until the next left release; OnMouseMove and
        /// OnPaint act on the drag only while it is set.
        /// </summary>
        private bool m_bZoomRectDrag = false;
        private bool m_bDisableUserInteraction = false;

        public ViewPort()
        {
            DoubleBuffered = true;

            // The context menu starts disabled, so right-click shows nothing until a caller sets
            // DisableContextMenu to false.
            DisableContextMenu = true;
            GridVisible = true;
            InitializeComponent();
            DoubleBuffered = true;
            BackColor = Color.Black;
            // Top and bottom are both black, so DrawBackground takes the solid-fill branch by
            // default.
            m_TopColor = Color.Black;
            m_BottomColor = Color.Black;

            this.Font = new Font("Arial", 8, FontStyle.Regular);
        }


        /// <summary>
        /// When true, the mouse handlers return at once: no cursor change, no zoom drag and no
        /// context menu. Repainting is left as it is.
        /// </summary>
        public bool DisableUserInteraction
        {
            get { return m_bDisableUserInteraction; }
            set
            {
                m_bDisableUserInteraction = value;
                Invalidate();
            }
        }

        public SmoothingMode SmoothingMode
        {
            get { return m_SmoothingMode; }
            set { m_SmoothingMode = value; Invalidate(); }
        }

        /// <summary>
        /// Checked only on right-button press; the menu's "Restore View" item calls
        /// ZoomToFit(false, false).
        /// </summary>
        public bool DisableContextMenu
        {
            get;
            set;
        }

        public bool GridVisible
        {
            get { return m_bGridVisible; }
            set { m_bGridVisible = value; Invalidate(); }
        }

        /// <summary>
        /// The whole client area, so all pixel maths (drawing, reversal mirroring, zoom offsets)
        /// starts at the control's top-left corner.
        /// </summary>
        public Rectangle PlotRectangle
        {
            get
            {
                return ClientRectangle;
            }
        }

        /// <summary>
        /// No duplicate check is made, so adding the same channel twice draws it twice.
        /// </summary>
        public void AddChannel(GraphingChannel ch)
        {
            m_Channels.Add(ch);
            Invalidate();
        }

        public void RemoveChannel(int uid)
        {
            // The first channel with that UID is removed. An unknown UID gives null, and removing
            // null from the list leaves it unchanged.
            GraphingChannel ch = GetChannel(uid);            
            m_Channels.Remove(ch);
            Invalidate();
        }

        public void RemoveAllChannels()
        {
            m_Channels.Clear();
            Invalidate();
        }

        /// <summary>
        /// Linear search with a case-sensitive string comparison; the first match wins when names
        /// repeat, and null is returned when none matches.
        /// </summary>
        public GraphingChannel GetChannel(string name)
        {
            foreach (GraphingChannel ch in m_Channels)
            {
                if (ch.Name.Equals(name))
                {
                    return ch;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the first channel whose UID matches, or null.
        /// </summary>
        public GraphingChannel GetChannel(int uid)
        {
            foreach (GraphingChannel ch in m_Channels)
            {
                if (ch.UID == uid)
                {
                    return ch;
                }
            }
            return null;
        }

        /// <summary>
        /// Gradient start colour at the top edge of the plot.
        /// </summary>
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
        /// Colour for grid lines at Major markers, drawn dashed.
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

        /// <summary>
        /// Colour for grid lines at SemiMajor markers, drawn dotted.
        /// </summary>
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

        /// <summary>
        /// Used for the zero line of a scale when the channel forces its X0 or Y0 grid line
        /// visible.
        /// </summary>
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

        // fits the scales of the channels to their data, with a small margin at both sides

        public void ZoomToFit(bool bDoitForX , bool bDoitForY)
        {
            // With no channels it returns without raising ViewChangedEvent or repainting.
            if (m_Channels.Count == 0)
            {
                return;
            }

            // figure out if channels share the same scale objects
            // shared scales are fitted to the common range of all channels through the first channel

            Scale_Base10 xfirstScale = null;
            // After this loop each flag is true when at least one later channel uses the very same
            // scale object (compared with ==) as the first channel.
            Scale_Base10 yfirstScale = null;
            bool anyXChangeDetected = false; 
            bool anyYChangeDetected = false;

            // Only comparison with the first channel's scales is made, so two later channels that
            // share a scale with each other but not with the first are treated as unshared.
            foreach (GraphingChannel gch in m_Channels)
            {
                if (xfirstScale == null)
                {
                    xfirstScale = gch.XScale;
                }
                else
                {
                    if (xfirstScale == gch.XScale)
                    {
                        anyXChangeDetected = true;
                    }
                }
                if (yfirstScale == null)
                {
                    yfirstScale = gch.YScale;
                }
                else
                {
                    if (yfirstScale == gch.YScale)
                    {
                        anyYChangeDetected = true;
                    }
                }
            }

            // Seeded with extremes so the first real value replaces them; these collect the
            // combined range of all channels for the shared-scale case.
            double startX = double.MaxValue, endX = double.MinValue;
            double startY = double.MaxValue, endY = double.MinValue;

            foreach (GraphingChannel gch in m_Channels)
            {
                double subChanStartX = double.MaxValue, subChanEndX = double.MinValue;
                double subChanStartY = double.MaxValue, subChanEndY = double.MinValue;
                bool bXvalueCollectedForSubCh = false;
                bool bYvalueCollectedForSubCh = false;

                // this is slow, but safer
                for (int n = 0; n < gch.Count; n++)
                {
                    GraphingChannelItem item = gch[n];
                    
                    // NaN coordinates are skipped on each axis separately, so a point with only Y
                    // missing still counts toward the X range.
                    if (!double.IsNaN(item.X))
                    {
                        if (item.X < subChanStartX) subChanStartX = item.X;
                        if (item.X > subChanEndX) subChanEndX = item.X;
                        bXvalueCollectedForSubCh = true;
                    }

                    if (!double.IsNaN(item.Y))
                    {
                        if (item.Y < subChanStartY) subChanStartY = item.Y;
                        if (item.Y > subChanEndY) subChanEndY = item.Y;
                        bYvalueCollectedForSubCh = true;
                    }
                }

                // these reside on graphs with common scale
                if (anyXChangeDetected && gch.XScale == xfirstScale)
                {
                    // Shared X scale: this channel only widens the common range, and the scale
                    // itself is written once after the loop.
                    if (bXvalueCollectedForSubCh)
                    {
                        if (subChanStartX < startX) startX = subChanStartX;
                        if (subChanEndX > endX) endX = subChanEndX;
                    }
                    else
                    {
                        // A channel with no usable X values adds its preferred range,
                        // PreferredXStartUnits to PreferredXStartUnits + PreferredXSpanUnits.
                        if (gch.PreferredXStartUnits < startX) startX = gch.PreferredXStartUnits;
                        if (gch.PreferredXStartUnits + gch.PreferredXSpanUnits > endX) endX = gch.PreferredXStartUnits + gch.PreferredXSpanUnits;
                    }
                }
                else
                {
                    // adjust "common" ranges

                    if (bXvalueCollectedForSubCh)
                    {
                        // A span under double.Epsilon means all values are equal; forcing it to 1
                        // keeps the margin non-zero. Example: values 10..60 give span 50 and
                        // margin 1, so the range is 9..61 with span 52. A single value 5 gives
                        // margin 0.02, so the range is 4.98..5.02 with span 0.04.
                        double xspan = subChanEndX - subChanStartX;
                        if (xspan < double.Epsilon) xspan = 1;
                        //  I would like to draw small margins of 2 percents here at both sides
                        double xmargin = xspan / 50.0;
                        subChanStartX -= xmargin;
                        subChanEndX += xmargin;
                        xspan = subChanEndX - subChanStartX;

                        // With bDoitForX false the scale goes back to the channel's preferred
                        // range even when data was found. That is what the "Restore View" menu
                        // item relies on.
                        if (bDoitForX)
                        {
                            gch.XScale.StartUnits = subChanStartX;
                            gch.XScale.SpanUnits = xspan;
                        }
                        else
                        {
                            gch.XScale.StartUnits = gch.PreferredXStartUnits;
                            gch.XScale.SpanUnits = gch.PreferredXSpanUnits;
                        }
                    }
                    else
                    {// compensate for potential NaN here
                        // No valid X values, so the data gives no range and the preferred one is
                        // used.
                        gch.XScale.StartUnits = gch.PreferredXStartUnits;
                        gch.XScale.SpanUnits = gch.PreferredXSpanUnits;
                    }
                }

                // same as above for y-axis
                if (anyYChangeDetected && gch.YScale == yfirstScale)
                {
                    // Same collection as for X: shared Y scales are widened here and written after
                    // the loop.
                    if (bYvalueCollectedForSubCh)
                    {
                        if (subChanStartY < startY) startY = subChanStartY;
                        if (subChanEndY > endY) endY = subChanEndY;
                    }
                    else
                    {
                        if (gch.PreferredYStartUnits < startY) startY = gch.PreferredYStartUnits;
                        if (gch.PreferredYStartUnits + gch.PreferredYSpanUnits > endY) endY = gch.PreferredYStartUnits + gch.PreferredYSpanUnits;
                    }

                }
                else
                {
                    // Per-channel Y fit, with the same epsilon guard and the same 2 percent margin
                    // on each side as for X.
                    if (bYvalueCollectedForSubCh)
                    {
                        double yspan = subChanEndY - subChanStartY;
                        if (yspan < double.Epsilon) yspan = 1;
                        //  I would like to draw small margins of 2 percents here at both sides
                        double ymargin = yspan / 50.0;
                        subChanStartY -= ymargin;
                        subChanEndY += ymargin;
                        yspan = subChanEndY - subChanStartY;

                        // bDoitForY picks a fit to the data or a return to the preferred Y range.
                        if (bDoitForY)
                        {
                            gch.YScale.StartUnits = subChanStartY;
                            gch.YScale.SpanUnits = yspan;
                        }
                        else
                        {
                            gch.YScale.StartUnits = gch.PreferredYStartUnits;
                            gch.YScale.SpanUnits = gch.PreferredYSpanUnits; 
                        }

                    }
                    else
                    {
                        gch.YScale.StartUnits = gch.PreferredYStartUnits;
                        gch.YScale.SpanUnits = gch.PreferredYSpanUnits;
                    }
                }

            }

            // adjust common ranges if any detected
            // use the first channel for axis information

            if(anyXChangeDetected)
            {
                // The combined range gets the same epsilon guard and margin. bDoitForX is not
                // checked here, so shared X scales are always fitted to the data.
                double xspan = endX - startX;
                if (xspan < double.Epsilon) xspan = 1;
                //  I would like to draw small margins of 2 percents here at both sides
                double xmargin = xspan / 50.0;
                startX -= xmargin;
                endX += xmargin;
                xspan = endX - startX;

                // Written through the first channel, whose XScale is the object every sharing
                // channel holds.
                m_Channels[0].XScale.StartUnits = startX;
                m_Channels[0].XScale.SpanUnits = xspan;
            }

            if (anyYChangeDetected)
            {
                double yspan = endY - startY;
                if (yspan < double.Epsilon) yspan = 1;
                //  I would like to draw small margins of 2 percents here at both sides
                double ymargin = yspan / 50.0;
                startY -= ymargin;
                endY += ymargin;
                yspan = endY - startY;

                m_Channels[0].YScale.StartUnits = startY;
                m_Channels[0].YScale.SpanUnits = yspan;
            }

            // Listeners are told first, then a repaint is queued.
            if (ViewChangedEvent != null)
            {
                ViewChangedEvent(this, EventArgs.Empty);
            }
            Invalidate();
        }

        /// <summary>
        /// Places a scale control just outside this control on the chosen side, in the parent's
        /// coordinates, since it uses Bounds rather than ClientRectangle. A scale whose orientation
        /// does not suit the side is left untouched.
        /// </summary>
        public void AlignScaleToSide(Scale_Base10 scale, AnchorStyles anchorSide)
        {
            // Bounds is relative to the parent, so the scale must sit in the same parent container
            // as this control to line up.
            Rectangle plotRect = this.Bounds;
            Rectangle rcBounds;

            switch (anchorSide)
            {
                case AnchorStyles.Top:
                    {
                        if (scale.ScaleOrientation == Orientation.Vertical)
                        {
                            return;
                        }
                        rcBounds = new Rectangle();
                        // The strip is widened by the scale's start and end margins. Example: plot
                        // X 50 and width 300 with margins 10 and 5 give X 40 and width 315.
                        rcBounds.X = plotRect.X - scale.ScaleStartMarginPixels;
                        rcBounds.Width = scale.ScaleStartMarginPixels + plotRect.Width + scale.ScaleEndMarginPixels;
                        // Placed directly above the plot, with its bottom edge on the plot's top
                        // edge.
                        rcBounds.Y = plotRect.Y - scale.Height;
                        rcBounds.Height = scale.Height;
                        scale.Bounds = rcBounds;
                        break;
                    }

                case AnchorStyles.Bottom:
                    {
                        if (scale.ScaleOrientation == Orientation.Vertical)
                        {
                            return;
                        }
                        rcBounds = new Rectangle();
                        rcBounds.X = plotRect.X - scale.ScaleStartMarginPixels;
                        rcBounds.Width = scale.ScaleStartMarginPixels + plotRect.Width + scale.ScaleEndMarginPixels;
                        // Placed directly below the plot, starting at its bottom edge.
                        rcBounds.Y = plotRect.Y + plotRect.Height;
                        rcBounds.Height = scale.Height;
                        scale.Bounds = rcBounds;
                        break;
                    }

                case AnchorStyles.Left:
                    {
                        if (scale.ScaleOrientation == Orientation.Horizontal)
                        {
                            return;
                        }
                        rcBounds = new Rectangle();
                        // Vertical strip, lengthened by the start and end margins above and below
                        // the plot.
                        rcBounds.Y = plotRect.Y - scale.ScaleStartMarginPixels;
                        rcBounds.Height = scale.ScaleStartMarginPixels + plotRect.Height + scale.ScaleEndMarginPixels;
                        // Placed to the left, with its right edge touching the plot's left edge.
                        rcBounds.X = plotRect.X - scale.Width;
                        rcBounds.Width = scale.Width;
                        scale.Bounds = rcBounds;
                        break;
                    }

                case AnchorStyles.Right:
                    {
                        if (scale.ScaleOrientation == Orientation.Horizontal)
                        {
                            return;
                        }
                        rcBounds = new Rectangle();
                        rcBounds.Y = plotRect.Y - scale.ScaleStartMarginPixels;
                        rcBounds.Height = scale.ScaleStartMarginPixels + plotRect.Height + scale.ScaleEndMarginPixels;
                        // Placed to the right, starting at the plot's right edge.
                        rcBounds.X = plotRect.X + plotRect.Width;
                        rcBounds.Width = scale.Width;
                        scale.Bounds = rcBounds;
                        break;
                    }

            }
        }

        /// <summary>
        /// Returns the first channel whose ChannelContent matches, or null.
        /// </summary>
        public GraphingChannel GetChannel(GraphingChannel.Content c)
        {
            foreach (GraphingChannel gc in m_Channels)
            {
                if (gc.ChannelContent == c)
                {
                    return gc;
                }
            }
            return null;
        }

        /// <summary>
        /// Only the first channel with that content is changed. When none matches, the call does
        /// nothing.
        /// </summary>
        public void SetChannelVisibility(GraphingChannel.Content c, bool bVisible)
        {
            GraphingChannel gc = GetChannel(c);
            if (gc != null)
            {
                gc.ChannelVisible = bVisible;
            }
        }

        #region Overrides

        /// <summary>
        /// Queues a full repaint, because the plot size and every pixel-per-unit ratio depend on
        /// the client size.
        /// </summary>
        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            Invalidate();
        }

        /// <summary>
        /// Replaces the default background painting with the plot fill, without calling the base
        /// method.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
            DrawBackground(e.Graphics);
        }

        /// <summary>
        /// The grid is drawn first, then the channels on top, and the drag rectangle last so it is
        /// never hidden.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Graphics g = e.Graphics;

            // In the designer only a red outline and an alignment hint are drawn, and no channel
            // is touched.
            if (DesignMode)
            {
                using (Pen pen = new Pen(Color.Red, 1.0f))
                {
                    Rectangle rc = ClientRectangle;
                    rc.Width -= 1;
                    rc.Height -= 1;
                    g.DrawRectangle(pen, rc);
                }

                Rectangle rcText = ClientRectangle;
                rcText.X += 5;
                rcText.Width -= 10;
                rcText.Y += 10;
                rcText.Height -= 20;

                g.DrawString("Note: To correctly align scales to viewport always use: ViewPort.AlignScaleToSide().", this.Font, Brushes.Orange, rcText);
                return;
            }

            // Set here for the grid; DrawLinesAndMarkers sets it again inside its graphics
            // container.
            g.SmoothingMode = m_SmoothingMode;

            DrawGrid(g);
            DrawChannels(g);

            // Normalized first because the stored width and height may be negative during an up or
            // left drag.
            if (!m_DragRect.IsEmpty && m_bZoomRectDrag) // draw drag rectangle if not empty
            {
                Rectangle rc = Normalize(m_DragRect);
                ControlPaint.DrawFocusRectangle(g, rc, Color.White, Color.Black);
            }
        }

        /// <summary>
        /// A left press inside the plot starts a zoom drag, and a right press opens the context
        /// menu unless it is disabled.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);

            if (DisableUserInteraction)
            {
                return;
            }

            // Turns the cursor into a cross inside the plot. The cursor is never reset here, and
            // since the plot is the whole control this applies everywhere in it.
            SetCursor(e.Location);

            Point lastDragPosition = e.Location;
            Rectangle plotRect;

            if (e.Button == MouseButtons.Left)
            {
                plotRect = PlotRectangle;
                if (plotRect.Contains(lastDragPosition))
                {
                    // Capturing the mouse keeps moves and the release coming to this control even
                    // when the pointer leaves it during a drag.
                    Capture = true; // capture the mouse like crazy

                    m_bZoomRectDrag = true;

                    // Only the anchor is set here; the size keeps whatever it had, which
                    // OnMouseMove overwrites and mouse-up clears.
                    m_DragRect.X = lastDragPosition.X;
                    m_DragRect.Y = lastDragPosition.Y;

                }

            }
            else if (e.Button == MouseButtons.Right)
            {
                if (DisableContextMenu)
                {
                    return;
                }

                // Shown at the click position, in this control's coordinates.
                contextMenuStrip1.Show(this, new Point(e.X, e.Y));

            }

        }

        /// <summary>
        /// Moves only matter while the mouse is captured, and only grow the zoom rectangle when a
        /// zoom drag is active.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);

            if (DisableUserInteraction)
            {
                return;
            }

            SetCursor(e.Location);

            // Without capture there is no drag, so nothing more is done after the cursor update.
            if (!Capture)
            {
                return;
            }

            Point lastDragPosition = e.Location;

            Rectangle clientRect = ClientRectangle;

            Rectangle plotRect = PlotRectangle;

            if (m_bZoomRectDrag)
            {
                // Signed size from anchor to pointer. Example: anchor (100,80) and pointer
                // (60,120) give width -40 and height 40.
                m_DragRect.Width = lastDragPosition.X - m_DragRect.X;
                m_DragRect.Height = lastDragPosition.Y - m_DragRect.Y;

                Invalidate(); // repaint for drawing selection drag rectangle
            }

        }

        /// <summary>
        /// Capture is released for any button, but only a left release applies a zoom, clears the
        /// drag state and raises ViewChangedEvent.
        /// </summary>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);

            if (DisableUserInteraction)
            {
                return;
            }

            Capture = false;

            Rectangle clientRect = ClientRectangle;
            Rectangle plotRect = PlotRectangle;

            if (e.Button == MouseButtons.Left)
            {
                // Without a prior left press inside the plot the flag is false, and the release
                // just clears state and notifies.
                if (m_bZoomRectDrag) // if mouse did not moved dragging zoom rect will be empty ; also rect could contain negative dimensions
                {
                    Rectangle rc = Normalize(m_DragRect);
                    // A rectangle of 3 pixels or less on either side is taken as a click and does
                    // not zoom.
                    if (rc.Width > 3 && rc.Height > 3)
                    {
                        foreach (GraphingChannel gch in m_Channels)
                        {
                            // Visited marks scales already changed by this zoom, so a scale shared
                            // by several channels is narrowed once instead of once per channel.
                            gch.XScale.Visited = false;
                            gch.YScale.Visited = false;
                        }
                        foreach (GraphingChannel gch in m_Channels) // recalculate for different channels with different scales, take into account flipped scales as well
                        {
                            // here, detect flipped scale, 
                            // but put the zoomrect according to rc back into normal "unflipped" space

                            rc = Normalize(m_DragRect);
                            int iY0 = this.ConvertYPixelForDisplay(gch.YScale, rc.Top);
                            // Mirrors the screen edges through each scale's reversal, giving
                            // positions in unreversed pixel space that map directly to units.
                            int iY1 = this.ConvertYPixelForDisplay(gch.YScale, rc.Bottom);
                            int iX0 = this.ConvertXPixelForDisplay(gch.XScale, rc.Left);
                            int iX1 = this.ConvertXPixelForDisplay(gch.XScale, rc.Right);

                            // Rebuilt from the mirrored edges; on a reversed scale the order of
                            // the edges swaps and width or height comes out negative until
                            // normalized.
                            rc = new Rectangle(iX0, iY0, iX1 - iX0, iY1 - iY0);
                            // and normalize again


                            rc = Normalize(rc);

                            // offset the zoom rectangle based on client rectangle offset
                            rc.X -= plotRect.X;
                            // Makes the rectangle relative to the plot origin; with PlotRectangle
                            // equal to ClientRectangle this offset is zero.
                            rc.Y -= plotRect.Y;

                            // Linear pixel to unit mapping. Example: plot width 400 with start 0
                            // and span 100, and rc.X 100 with width 200, gives start_x 25 and
                            // end_x 75, so the new span is 50.
                            double start_x = gch.XScale.StartUnits + rc.X * gch.XScale.SpanUnits / plotRect.Width;
                            double end_x = gch.XScale.StartUnits + (rc.X + rc.Width) * gch.XScale.SpanUnits / plotRect.Width;

                            double start_y = gch.YScale.StartUnits + rc.Y * gch.YScale.SpanUnits / plotRect.Height;
                            double end_y = gch.YScale.StartUnits + (rc.Y + rc.Height) * gch.YScale.SpanUnits / plotRect.Height;

                            double x_span = end_x - start_x;
                            double y_span = end_y - start_y;

                            // The new range is applied only when both spans exceed 0.01 units,
                            // which keeps a scale from being zoomed to a near-zero span.
                            if (x_span > 0.01 && y_span > 0.01)
                            {
                                // When two channels share this scale, the first one handled sets
                                // it and later ones leave it alone.
                                if (!gch.XScale.Visited) // if flipped scale, it may not revisit this every iteration ...
                                {
                                    gch.XScale.StartUnits = start_x;
                                    gch.XScale.SpanUnits = x_span;
                                    gch.XScale.Visited = true;
                                }

                                if (!gch.YScale.Visited) // if flipped scale, it may not revisit this every iteration ...
                                {
                                    gch.YScale.StartUnits = start_y;
                                    gch.YScale.SpanUnits = y_span;
                                    gch.YScale.Visited = true;
                                }
                            }
                        }

                    }

                }

                // Drag state is cleared on every left release so the next paint draws no
                // rectangle.
                m_DragRect = Rectangle.Empty; // clear rectangle and turn-off dragging
                m_bZoomRectDrag = false;

                // Raised whether or not any scale actually changed.
                if (ViewChangedEvent != null)
                {
                    ViewChangedEvent(this, EventArgs.Empty);
                }

                Invalidate();

            }
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Handler for the "Restore View" item: with both flags false, unshared scales go back to
        /// their preferred ranges and shared scales are fitted to the data.
        /// </summary>
        protected void zoomToFitToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ZoomToFit(false, false);
        }

        #endregion
        
        #region Helper functions

        /// <summary>
        /// Returns the same area with non-negative width and height. Example: X 50 with width -30
        /// becomes X 20 with width 30.
        /// </summary>
        private Rectangle Normalize(Rectangle rc)
        {
            Rectangle rcNorm = rc;
            int ximaxpix = rc.X + rc.Width;
            int yimaxpix = rc.Y + rc.Height;

            // A negative width puts the far edge left of X, so that edge becomes the new left
            // side.
            if (ximaxpix < rc.X)
            {
                rcNorm.X = ximaxpix;
            }
            if (yimaxpix < rc.Y)
            {
                rcNorm.Y = yimaxpix;
            }

            // The size is made positive only after the origin has been moved.
            rcNorm.Width = Math.Abs(rc.Width);
            rcNorm.Height = Math.Abs(rc.Height);

            return rcNorm;
        }

        /// <summary>
        /// Sets a cross cursor when the point lies inside the plot rectangle.
        /// </summary>
        private void SetCursor(Point pt)
        {
            Rectangle rcPlotArea = PlotRectangle;
            if (rcPlotArea.Contains(pt))
            {
                Cursor = Cursors.Cross;
            }
        }

        /// <summary>
        /// Mirrors a pixel across the plot's horizontal middle when the scale is reversed, and
        /// returns it unchanged otherwise or when the scale is null. Doing it twice returns the
        /// original pixel.
        /// </summary>
        private double ConvertXPixelForDisplay(Scale_Base10 xScale, double inPixel)
        {
            double outPixel = inPixel;

            Rectangle rc = this.PlotRectangle;

            if (xScale != null && xScale.ReverseScale)
            {
                // Example: plot X 0 and width 400 turn pixel 100 into 300.
                double distFromStart = inPixel - rc.X;
                outPixel = rc.X + rc.Width - distFromStart;
            }
            return outPixel;
        }

        /// <summary>
        /// Vertical counterpart: mirrors across the plot's vertical middle for a reversed scale.
        /// </summary>
        private double ConvertYPixelForDisplay(Scale_Base10 yScale, double inPixel)
        {
            double outPixel = inPixel;

            Rectangle rc = this.PlotRectangle;

            if (yScale != null && yScale.ReverseScale)
            {
                double distFromStart = inPixel - rc.Y;
                outPixel = rc.Y + rc.Height - distFromStart;
            }
            return outPixel;
        }

        /// <summary>
        /// Integer form used for the zoom rectangle edges; it rounds the mirrored double result.
        /// </summary>
        private int ConvertXPixelForDisplay(Scale_Base10 xScale, int inPixel)
        {
            int outPixel = (int)(Math.Round(ConvertXPixelForDisplay(xScale, (double)inPixel)));
            return outPixel;
        }

        private int ConvertYPixelForDisplay(Scale_Base10 yScale, int inPixel)
        {
            int outPixel = (int)(Math.Round(ConvertYPixelForDisplay(yScale, (double)inPixel)));
            return outPixel;
        }

        // this takes point in pixels that was converted "normaly" - top-down and left-right
        // then it converts it back if the scale is reversed
        private PointF ConvertForDisplay(GraphingChannel gch, PointF ptInPixels)
        {
            // Applies each axis's reversal on its own, so a channel can be reversed on X, on Y, on
            // both or on neither.
            PointF ptOut = new PointF();

            ptOut.X = (float)ConvertXPixelForDisplay(gch.XScale, ptInPixels.X);
            ptOut.Y = (float)ConvertYPixelForDisplay(gch.YScale, ptInPixels.Y);

            return ptOut;
        }
        #endregion

        #region Draw functions

        /// <summary>
        /// Draws all visible channels inside a saved graphics state, so the clip and the rendering
        /// hints set here do not carry over to later drawing.
        /// </summary>
        private void DrawChannels(Graphics graphics)
        {
            GraphicsContainer container = null;
            try
            {
                // BeginContainer saves the Graphics state, and EndContainer in finally restores it
                // even after an error.
                container = graphics.BeginContainer();

                Rectangle rcPlotSpace = PlotRectangle;
                Rectangle clientRect = this.ClientRectangle;

                // Clips to the plot so lines and markers whose units fall outside the scale ranges
                // are cut at the edge.
                graphics.SetClip(rcPlotSpace);

                // foreach channel object in channel list, do drawing
                foreach (GraphingChannel gch in m_Channels)
                {
                    if (gch.ChannelVisible)
                    {
                        DrawLinesAndMarkers(graphics, gch);
                    }
                }

            }
            catch (Exception ex)
            {
                // A failure in any channel is traced and swallowed, so the paint still finishes
                // and later channels in the list are skipped.
                Trace.WriteLine(ex.ToString());
            }
            finally
            {
                graphics.EndContainer(container);
            }
        }

        /// <summary>
        /// Maps each point from units to pixels with the channel's scales, mirrors it for reversed
        /// scales, then draws a polyline, filled square markers, or both, as ChannelStyle says.
        /// </summary>
        private void DrawLinesAndMarkers(Graphics graphics, GraphingChannel gch)
        {
            graphics.SmoothingMode = m_SmoothingMode;
            graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
            Rectangle rcPlotArea = PlotRectangle;

            // Pixels per unit on each axis. Example: a 400 pixel wide plot with SpanUnits 50 gives
            // 8 pixels per unit.
            double pixelsPerUnitX = (double)rcPlotArea.Width / gch.XScale.SpanUnits;
            double pixelsPerUnitY = (double)rcPlotArea.Height / gch.YScale.SpanUnits;

            // these coordinates are always assumed to be positive with 0,0 starting in top left corner of viewport

            // the correction must be done after the convert function is called, and before the rendering functions are used !

            int totalChanCnt = gch.Count;

            // 1. now convert all points to client area pixels
            // the proper conversion is done in ConvertForDisplay() method which might change pixels to flipped pixel

            List<PointF> ptsInPixels = new List<PointF>();
            // Every item is mapped before anything is drawn, so lines and markers use the same
            // point list.
            for (int n = 0; n < totalChanCnt; n++)
            {
                GraphingChannelItem item = gch[n];
                double dUnitX = item.X;
                double dUnitY = item.Y;

                // A point with NaN in either coordinate is dropped, so the polyline joins its
                // neighbours straight across the gap.
                if (!double.IsNaN(dUnitX) && !double.IsNaN(dUnitY)) // skip NaN points
                {
                    // With no reversal, larger Y units sit lower on screen. Example: height 200, Y
                    // start 0 and span 10 put y = 2.5 at 50 pixels from the top.
                    PointF pointInPixels = new PointF((float)(rcPlotArea.X + (dUnitX - gch.XScale.StartUnits) * pixelsPerUnitX),
                                                     (float)(rcPlotArea.Y + (dUnitY - gch.YScale.StartUnits) * pixelsPerUnitY));

                    // 2. convert pixels to flipped pixels (this check is done in ConvertforDisplay - but this could break down phase lines !)
                    ptsInPixels.Add(ConvertForDisplay(gch, pointInPixels));
                }
            }

            if (gch.ChannelStyle == GraphingChannel.Style.Lines || gch.ChannelStyle == GraphingChannel.Style.LinesAndMarkers)
            {
                // Graphics.DrawLines needs at least two points, so a channel with one valid point
                // gets no line.
                if (ptsInPixels.Count > 1)
                {
                    using (Pen pen = new Pen(gch.GraphColor, gch.LineWidth))
                    {
                        graphics.DrawLines(pen, ptsInPixels.ToArray());
                    }
                }

            }
            if (gch.ChannelStyle == GraphingChannel.Style.Markers || gch.ChannelStyle == GraphingChannel.Style.LinesAndMarkers)
            {
                // Each marker is a square of side 2 * MarkerSize centred on the point, and a new
                // brush is made and disposed for each one.
                float markSize = gch.MarkerSize;
                for (int n = 0; n < ptsInPixels.Count; n++)
                {
                    using (SolidBrush brush = new SolidBrush(gch.GraphColor))
                    {
                        PointF point = ptsInPixels[n];
                        RectangleF rect = new RectangleF(point.X - markSize, point.Y - markSize, 2 * markSize, 2 * markSize);
                        graphics.FillRectangle(brush, rect);
                    }
                }
            }

        }

        /// <summary>
        /// Fills the plot with a vertical gradient from TopColor at the top to BottomColor at the
        /// bottom, or with solid TopColor when the two are equal.
        /// </summary>
        private void DrawBackground(Graphics graphics)
        {
            Rectangle plotBackground = PlotRectangle;
            // gradient is interesting, but draw as solid if gradient is turned-off
            if (TopColor != BottomColor)
            {
                // The gradient runs along a vertical line from the plot's top edge to its bottom
                // edge, so colour changes only with height.
                using (LinearGradientBrush linearBrush = new LinearGradientBrush(new Point(plotBackground.X, plotBackground.Y), new Point(plotBackground.X, plotBackground.Y + plotBackground.Height), TopColor, BottomColor))
                {
                    graphics.FillRectangle(linearBrush, plotBackground);
                }
            }
            else
            {
                using (SolidBrush solidBrush = new SolidBrush(TopColor))
                {
                    graphics.FillRectangle(solidBrush, plotBackground);
                }
            }
        }

        /// <summary>
        /// Draws grid lines for every channel whose GridVisible is set, all on the same area, so
        /// channels with different scales add overlapping grids.
        /// </summary>
        private void DrawGrid(Graphics graphics)
        {
            if (!GridVisible)
            {
                return;
            }

            Rectangle plotArea = PlotRectangle;

            // The pens are made once per paint and shared across all channels.
            using (Pen axisPen = new Pen(m_AxisColor, 1.0f))
            {
                using (Pen majorPen = new Pen(m_MajorGridColor, 1.0f))
                {
                    using (Pen minorPen = new Pen(m_SemiMajorGridColor, 1.0f))
                    {
                        // Major lines are dashed and SemiMajor lines dotted; markers of any other
                        // style get no line.
                        majorPen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
                        minorPen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dot;

                        foreach (GraphingChannel gch in m_Channels) // draws the grid of every channel that has its grid visible
                        {
                            // A channel's own GridVisible is checked in addition to the
                            // control-wide GridVisible tested above.
                            if (!gch.GridVisible)
                                continue;

                            // draw verticals for all marker cells in gch-x scale
                            for (int n = 0; n < gch.XScale.MarkerInfo.Count; n++)
                            {
                                MarkerInfo_Base10 marker = gch.XScale.MarkerInfo[n];
                                // marker.Pixels is in unreversed space and is mirrored the same
                                // way as the data, so grid and data stay lined up on reversed
                                // scales.
                                float pixPos = (float)ConvertXPixelForDisplay(gch.XScale, marker.Pixels);

                                PointF ptBottom = new PointF(pixPos, plotArea.Y + plotArea.Height);
                                PointF ptTop = new PointF(pixPos, plotArea.Y);

                                // Rounding to 8 decimals lets a marker value such as 1e-12 count
                                // as zero, so the axis line is drawn with the axis pen instead of
                                // as a normal grid line.
                                if (Math.Round(marker.Units, 8) == 0 && gch.ForceX0GridLineVisible)
                                {
                                    graphics.DrawLine(axisPen, ptTop, ptBottom);
                                }
                                else if(marker.Style == MarkerStyle.Major)
                                {
                                    graphics.DrawLine(majorPen, ptTop, ptBottom);
                                }
                                else if(marker.Style == MarkerStyle.SemiMajor)
                                {
                                    graphics.DrawLine(minorPen, ptTop, ptBottom);
                                }


                            }

                            // draw horizontals for all marker cells in gch-y scale
                            for (int n = 0; n < gch.YScale.MarkerInfo.Count; n++)
                            {
                                MarkerInfo_Base10 marker = gch.YScale.MarkerInfo[n];
                                // Horizontal lines follow the Y markers, mirrored like the Y data.
                                float pixPos = (float)ConvertYPixelForDisplay(gch.YScale, marker.Pixels);

                                PointF ptRight = new PointF(plotArea.X + plotArea.Width, pixPos);
                                PointF ptLeft = new PointF(plotArea.X, pixPos);

                                // Y zero line: drawn with the axis pen when ForceY0GridLineVisible
                                // is set, otherwise styled like the other markers.
                                if (Math.Round(marker.Units, 8) == 0 && gch.ForceY0GridLineVisible)
                                {
                                    graphics.DrawLine(axisPen, ptLeft, ptRight);
                                }
                                else if (marker.Style == MarkerStyle.Major)
                                {
                                    graphics.DrawLine(majorPen, ptLeft, ptRight);
                                }
                                else if (marker.Style == MarkerStyle.SemiMajor)
                                {
                                    graphics.DrawLine(minorPen, ptLeft, ptRight);
                                }

                            }

                            
                        }

                    }
                }
            }

        }

        #endregion


        #region Register events with scales

        /// <summary>
        /// Refresh repaints at once instead of waiting for the next paint message, so the plot
        /// follows the scale change straight away.
        /// </summary>
        private void XScaleChangedEvent(object sender, ScaleChangedEventArgs ea)
        {
            Refresh();
        }

        /// <summary>
        /// Y counterpart, which also repaints at once.
        /// </summary>
        private void YScaleChangedEvent(object sender, ScaleChangedEventArgs ea)
        {
            Refresh();
        }
        #endregion


        #region Visual Designer Stuff

        /// <summary>
        /// Owns the context menu, so disposing it also disposes the menu.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
        private System.Windows.Forms.ToolStripMenuItem zoomToFitToolStripMenuItem;

        /// <summary>
        /// Disposes the designer components and the label font only when called from Dispose, then
        /// lets the base class release the window.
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
        /// Builds a context menu with a single "Restore View" item wired to
        /// zoomToFitToolStripMenuItem_Click. The menu is not assigned to ContextMenuStrip, so
        /// OnMouseDown is the only place that shows it. AutoScaleMode None keeps the control's
        /// pixel size fixed whatever the system font.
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
            // ViewPort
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
