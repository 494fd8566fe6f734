/*
 * Shows message rows as a stack of drawing visuals and keeps their layout, fading and tooltip in
 * step. InitializeVisuals resets all state and starts the fade timer, and it must run before rows
 * are added. AddRow puts the newest row at index 0 of Rows, but it appends that row's visual after
 * the background visual. After any change in row count, RecalculateRowBounds runs and then
 * UpdateVisuals, because each visual draws itself from its Row's Bounds. The fade timer lowers
 * opacity on each tick and removes rows that reach the threshold, and mouse moves hit-test the
 * same Bounds to place a tooltip.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Windows.Input;
using System.Windows.Controls.Primitives;

using Ixmebex.Helpers;

namespace Ixmebex.WpfControls
{
    /// <summary>
    /// Owns both Rows and m_VisualCollection, which must stay in step: every row in Rows has its
    /// RowVisual in the collection, and every removal takes out both together.
    /// </summary>
    public class MiniViewerElement : FrameworkElement
    {
        //-------------
        // Fields
        //-------------
        private WpfMiniViewer               m_WpfMiniViewer          = null;
        /// <summary>
        /// Null until InitializeVisuals runs. Index 0 holds the background visual and rows follow
        /// in the order they were added, not in Rows order, so drawing order differs from screen
        /// order.
        /// </summary>
        private VisualCollection            m_VisualCollection       = null;
        /// <summary>
        /// Once InitializeVisuals starts it, it ticks every FadeIntervalMS on the dispatcher
        /// thread, so its handler can touch Rows and visuals directly.
        /// </summary>
        private DispatcherTimer             m_FadeTimer              = new DispatcherTimer();
        private ToolTip                     m_Tooltip                = new ToolTip();
        /// <summary>
        /// The row whose text the tooltip shows, or null when none is tracked; MouseMove compares
        /// it with the hit row to decide whether to reopen.
        /// </summary>
        private Row                         m_ToolTippedRow          = null;
        /// <summary>
        /// Ordered newest first: index 0 is the top row on screen.
        /// </summary>
        private List<Row>                   m_Rows                   = new List<Row>();
        
        //--------------
        // Properties
        //--------------
        public List<Row> Rows { get { return m_Rows; } }
        public WpfMiniViewer WpfMiniViewer{set{m_WpfMiniViewer = value;}}

        /// <summary>
        /// The whole canvas area from the origin; the background fills it and highlight brackets
        /// measure down from its Bottom.
        /// </summary>
        public Rect Bounds
        {
            get
            {
                if (m_WpfMiniViewer != null && m_WpfMiniViewer.Canvas != null)
                    return new Rect(new Size(m_WpfMiniViewer.Canvas.ActualWidth, m_WpfMiniViewer.Canvas.ActualHeight));
                return new Rect(0, 0, 50, 50); // Default size until the canvas is available
            }
        }
        /// <summary>
        /// Needs WpfMiniViewer to have been set; AddRow and RecalculateRowBounds read the canvas
        /// size through it.
        /// </summary>
        public Canvas Canvas { get {return m_WpfMiniViewer.Canvas;} }

        public bool DeleteRowWhenBelowOpacityThreshold { get; set; }
        /// <summary>
        /// The floor on the 0 to 255 opacity scale that fading clamps to; with the deletion flag
        /// set, a row at the floor is removed unless it is highlighted or throbbing.
        /// </summary>
        public int  OpacityThreshold { get; set; }

        //-------------
        // Constructor
        //-------------
        public MiniViewerElement()
        {
            m_Tooltip.HasDropShadow = true;
            m_Tooltip.FontSize = 14;
            m_Tooltip.FontFamily = new FontFamily("Segoe UI");
            m_Tooltip.Background = new SolidColorBrush(System.Windows.Media.Color.FromRgb(30, 30, 30));
            m_Tooltip.Foreground = Brushes.Yellow;
            // Lets CustomPlacementHandler put the tooltip over the hovered row instead of using a
            // standard placement.
            m_Tooltip.CustomPopupPlacementCallback = new CustomPopupPlacementCallback(this.CustomPlacementHandler);

            DeleteRowWhenBelowOpacityThreshold = true;
            OpacityThreshold = 20;

            // Snapping, aliased edges and nearest-neighbour scaling keep the one-unit lines drawn
            // by RowVisual crisp.
            SnapsToDevicePixels = true;
            SetValue(RenderOptions.EdgeModeProperty, EdgeMode.Aliased);
            SetValue(RenderOptions.BitmapScalingModeProperty, BitmapScalingMode.NearestNeighbor);
            MouseDown  += new System.Windows.Input.MouseButtonEventHandler(MiniViewerElement_MouseDown);
            MouseMove  += new System.Windows.Input.MouseEventHandler(MiniViewerElement_MouseMove);
            MouseUp    += new System.Windows.Input.MouseButtonEventHandler(MiniViewerElement_MouseUp);
            MouseLeave += new System.Windows.Input.MouseEventHandler(MiniViewerElement_MouseLeave);
            
            Unloaded   += new RoutedEventHandler(MiniViewerElement_Unloaded);
            Loaded     += new RoutedEventHandler(MiniViewerElement_Loaded);

            // The timer is only wired here; InitializeVisuals starts it.
            m_FadeTimer.Tick += new EventHandler(this.m_FadeTimer_Tick);
        }

        void MiniViewerElement_Unloaded(object sender, RoutedEventArgs e)
        {
            m_FadeTimer.Stop();
        }

        private void MiniViewerElement_Loaded(object sender, RoutedEventArgs e)
        {
            if (m_VisualCollection != null)
                m_FadeTimer.Start();
        }

        //----------------------------
        // FrameworkElement overrides
        //----------------------------
        protected override int VisualChildrenCount
        {
            get
            {
                // WPF walks children through this count and GetVisualChild; returning 0 before
                // InitializeVisuals means nothing is rendered.
                if (m_VisualCollection != null)
                    return m_VisualCollection.Count;
                return 0;
            }
        }
        protected override Visual GetVisualChild(int index)
        {
            if (m_VisualCollection != null)
            {
                if (index < 0 || index >= m_VisualCollection.Count)
                    throw new ArgumentOutOfRangeException();
                return m_VisualCollection[index];
            }

            throw new ArgumentOutOfRangeException();
        }

        //----------------------------
        // Public methods
        //----------------------------
        public void InitializeVisuals()
        {
            try
            {
                //
                // Tidy up as we cannot control when this method is going to be called
                //
                m_Rows.Clear();
                // Clearing the old collection first detaches its visuals from this element before
                // the new one replaces it.
                if (m_VisualCollection != null)
                    m_VisualCollection.Clear();
                // Because this element is passed as parent, every visual added becomes its child.
                m_VisualCollection = new VisualCollection(this);
                BackgroundVisual backgroundVisual = new BackgroundVisual(this);
                m_VisualCollection.Add(backgroundVisual);
                // Paints the background at the current Bounds; no rows exist yet.
                UpdateVisuals();

                //
                // Kick off the fade
                //
                m_FadeTimer.Interval = new TimeSpan(0, 0, 0, 0, FadeIntervalMS);
                m_FadeTimer.Stop();
                // Stopping before starting restarts the count, so the new row set gets a full
                // interval before its first fade.
                m_FadeTimer.Start();
            }
            catch (System.Exception e)
            {
                // Failures are logged and swallowed, as in the other public methods, so callers
                // never see an exception.
                WindowsEvent.Log(e);
            }
        }

        public void Clear()
        {
            // Clearing is a full reset: rows, visuals and fade timer all start over.
            InitializeVisuals();
        }

        /// <summary>
        /// Row pitch in units, used by the overflow check in AddRow and by the next
        /// RecalculateRowBounds.
        /// </summary>
        public int RowHeight = 20;
        public int FadeIntervalMS = 5000;

        public void AddRow(long uid, string text, EventType eventType, RowType rowType)
        {
            try
            {
                // Only the newest row is compared. When the same text arrives straight after
                // itself, that row's count goes up and its opacity returns to full, and the
                // incoming uid, event type and row type are not stored. Text seen earlier but not
                // at the top makes a new row.
                if (Rows.Count > 0 && Rows[0].Text == text)
                    Rows[0].IncrementRowRepeatCount();
                else
                {
                    //
                    // Create a row and insert it at the top(index=0)
                    //
                    Row row = new Row(this, uid, text, eventType, rowType);
                    Rows.Insert(0, row);
                    // The row goes to the front of Rows while its visual goes to the end of the
                    // collection; screen position comes from Bounds, not from collection order.
                    RowVisual rowvisual = new RowVisual(row, this);
                    row.Visual = rowvisual;
                    m_VisualCollection.Add(rowvisual);

                    //
                    // Sort out Bounds based on new row insertion
                    //
                    if (RowHeight * Rows.Count > Canvas.ActualHeight)
                    {
                        // Simply take the last row off
                        Row lastRow = Rows[Rows.Count - 1];
                        m_VisualCollection.Remove(lastRow.Visual as DrawingVisual);
                        Rows.RemoveAt(Rows.Count - 1);
                    }
                    // An insert moves every row down one slot, so all bounds are rebuilt before
                    // the visuals redraw from them.
                    RecalculateRowBounds();
                    UpdateVisuals();
                }
            }
            catch (System.Exception e)
            {
                WindowsEvent.Log(e);
            }
        }
        /// <summary>
        /// Row.Throb redraws only the rows whose flag actually changes.
        /// </summary>
        public void ThrobOff()
        {
            try
            {
                for (int i = 0; i < Rows.Count; i++)
                {
                    Rows[i].Throb = false;
                }
            }
            catch (System.Exception e)
            {
                WindowsEvent.Log(e);
            }
        }
        public void ThrobFirstRowWithUID(long uid)
        {
            // All pulsing is cleared first, so at most one row throbs afterwards. The search
            // starts at index 0, so the newest row with the uid wins; if none matches, no row
            // throbs.
            ThrobOff();
            try
            {
                for (int i = 0; i < Rows.Count; i++)
                {
                    Row row = Rows[i];
                    if (row.UID == uid)
                    {
                        row.Throb = true;
                        break;
                    }
                }
            }
            catch (System.Exception e)
            {
                WindowsEvent.Log(e);
            }
        }
        /// <summary>
        /// Only throbbing rows redraw. Each redraw reads WpfMiniViewer.ThrobOpacity afresh, so
        /// repeated calls are what let a change there appear.
        /// </summary>
        public void PerformThrobUpdate()
        {
            try
            {
                for (int i = 0; i < Rows.Count; i++)
                {
                    Rows[i].PerformThrobUpdate();
                }
            }
            catch (System.Exception e)
            {
                WindowsEvent.Log(e);
            }
        }

        public void HighlightOff()
        {
            try
            {
                for (int i = 0; i < Rows.Count; i++)
                {
                    Rows[i].Highlight = false;
                }
            }
            catch (System.Exception e)
            {
                WindowsEvent.Log(e);
            }
        }
        public void HighlightFirstRowWithUID(long uid)
        {
            // Same pattern as ThrobFirstRowWithUID: clear everything, then mark only the newest
            // match.
            HighlightOff();
            try
            {
                for (int i = 0; i < Rows.Count; i++)
                {
                    Row row = Rows[i];
                    if (row.UID == uid)
                    {
                        row.Highlight = true;
                        break;
                    }
                }
            }
            catch (System.Exception e)
            {
                WindowsEvent.Log(e);
            }
        }
        public void HighlightAllRowsWithUID(long uid)
        {
            // Unlike HighlightFirstRowWithUID, this marks every row with the uid; several can
            // exist because AddRow does not check uids.
            HighlightOff();
            try
            {
                for (int i=0;i<Rows.Count;i++)
                {
                    Row row = Rows[i];
                    if (row.UID == uid)
                    {
                        row.Highlight = true;
                    }
                }
            }
            catch (System.Exception e)
            {
                WindowsEvent.Log(e);
            }
        }
        /// <summary>
        /// Returns EventType.None when no row is highlighted. With several highlighted rows the
        /// loop keeps overwriting, so the type of the lowest, oldest one is returned.
        /// </summary>
        public EventType GetHighlightedRowType()
        {
            EventType eventType = EventType.None;
            for (int i=0;i<Rows.Count;i++)
            {
                Row row = Rows[i];
                if (row.Highlight)
                    eventType = row.EventType;
            }
            return eventType;
        }

        public void RemoveRow(long uid)
        {
            try
            {
                // Only the first, newest row with the uid is removed; bounds and visuals are
                // rebuilt even when nothing matched.
                for (int i = 0; i < Rows.Count; i++)
                {
                    Row row = Rows[i];
                    if (row.UID == uid)
                    {
                        m_VisualCollection.Remove(row.Visual as DrawingVisual);
                        Rows.RemoveAt(i);
                        break;
                    }
                }
                RecalculateRowBounds();
                UpdateVisuals();
            }
            catch (System.Exception e)
            {
                WindowsEvent.Log(e);
            }
        }
        /// <summary>
        /// Passing false lets the fade tick remove many rows and lay them out once afterwards.
        /// </summary>
        private void RemoveRow(Row row, bool bRefreshVisuals=true)
        {
            try
            {
                for (int i = 0; i < Rows.Count; i++)
                {
                    // Matches by reference, so a row that is no longer in Rows is ignored.
                    if (Rows[i]==row)
                    {
                        m_VisualCollection.Remove(row.Visual as DrawingVisual);
                        Rows.Remove(row);
                        break;
                    }
                }
                if (bRefreshVisuals)
                {
                    RecalculateRowBounds();
                    UpdateVisuals();
                }
            }
            catch (System.Exception e)
            {
                WindowsEvent.Log(e);
            }
        }

        public void UpdateVisuals()
        {
            try
            {
                if (m_VisualCollection != null)
                {
                    // Visits the background and every row visual; entries that are not IVisual are
                    // skipped.
                    foreach (object o in m_VisualCollection)
                    {
                        IVisual iv = o as IVisual;
                        if (iv != null)
                            iv.Update();
                    }
                }
            }
            catch (System.Exception e)
            {
                WindowsEvent.Log(e);
            }
        }
        public void RecalculateRowBounds()
        {
            try
            {
                // Rows stack from y = 2 with no gaps and span the full canvas width. With
                // RowHeight 20, row 0 spans 2 to 22, row 1 spans 22 to 42 and row 2 spans 42 to
                // 62.
                int y = 2;
                for (int i = 0; i < Rows.Count; i++)
                {
                    Rows[i].Bounds = new Rect(new Point(0, y), new Size(Canvas.ActualWidth, RowHeight));
                    y += RowHeight;
                }
            }
            catch (System.Exception e)
            {
                WindowsEvent.Log(e);
            }
        }
        /// <summary>
        /// Returns the first row whose Bounds contain the point, or null. Rect.Contains includes
        /// edges, so in the layout above a point at y = 22 lies on both row 0 and row 1 and goes to
        /// row 0.
        /// </summary>
        private Row HitTest(Point pt)
        {
            Row hitRow = null;
            try
            {
                for (int i = 0; i < Rows.Count; i++)
                {
                    Row row = Rows[i];
                    if (row.Bounds.Contains(pt))
                    {
                        hitRow = row;
                        break;
                    }
                }
            }
            catch (System.Exception e)
            {
                WindowsEvent.Log(e);
            }
            return hitRow;
        }

        //--------------------------
        // Mouse and Keyboard handlers
        //--------------------------
        private void MiniViewerElement_MouseDown(object sender, MouseButtonEventArgs e)
        {
        }
        private void MiniViewerElement_MouseMove(object sender, MouseEventArgs e)
        {
            try
            {
                // The handler is attached to this element, so the sender is this element and the
                // position is in the same space as Row.Bounds.
                Row row = HitTest(e.GetPosition(sender as UIElement));
                if (row == null)
                {
                    // Moving off every row, for example into the strip above row 0, closes the
                    // tooltip just as leaving the element does.
                    MiniViewerElement_MouseLeave(null, null);
                    return;
                }

                // The tooltip shows the text with any repeat count appended; an empty string opens
                // nothing.
                string s = row.TextWithRepeatCount;

                // On first hover the tooltip opens only if it is closed; if it is open with no
                // tracked row, nothing opens and tracking stays cleared.
                if (m_ToolTippedRow == null)
                {
                    // There was no previous m_TooltippedRow
                    if (string.IsNullOrEmpty(s) == false)
                    {
                        if (m_Tooltip.IsOpen == false)
                        {
                            m_Tooltip.IsOpen = true;
                            m_Tooltip.PlacementTarget = this;
                            m_Tooltip.Placement = PlacementMode.Custom;
                            m_Tooltip.Content = s;
                            m_ToolTippedRow = row;
                        }
                        else
                        {
                            m_ToolTippedRow = null;
                        }
                    }
                }
                else
                {
                    // There was a previous  m_ToolTippedRow
                    if (row != m_ToolTippedRow)
                    {
                        if (m_Tooltip.IsOpen == true)
                        {
                            m_Tooltip.IsOpen = false;
                        }
                        if (string.IsNullOrEmpty(s) == false)
                        {
                            m_Tooltip.IsOpen = true;
                            m_Tooltip.PlacementTarget = this;
                            m_Tooltip.Placement = PlacementMode.Custom;
                            m_Tooltip.Content = s;
                            m_ToolTippedRow = row;
                        }
                        else
                        {
                            m_ToolTippedRow = null;
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }
        
        private void MiniViewerElement_MouseUp(object sender, MouseButtonEventArgs e)
        {
            MouseButton mb = e.ChangedButton;
        }
        
        /// <summary>
        /// MouseMove also calls this with null arguments, which it never reads.
        /// </summary>
        private void MiniViewerElement_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            m_Tooltip.IsOpen = false;
            m_ToolTippedRow = null;
        }

        private void m_FadeTimer_Tick(object sender, EventArgs e)
        {
            try
            {
                List<Row> rowsForDeletion = new List<Row>();
                for (int i = 0; i < Rows.Count; i++)
                {
                    Row row = Rows[i];
                    int nNewOpacity = row.Opacity;
                    // Example with the default threshold of 20: the top row loses 2 per tick, so
                    // from 255 it reaches 20 after 118 ticks, about 590 s at 5000 ms. A row that
                    // stays at index 1 loses 4 per tick and gets there after 59 ticks; at index 2
                    // it loses 5.
                    if (i == 0)
                        nNewOpacity -= 2; // Top row fades slowly
                    else
                    {
                        // From index 252 on, the step is 255, which takes any opacity straight to
                        // the floor.
                        int nDelta = (i + 3);
                        if (nDelta > 255)
                            nDelta = 255;
                        nNewOpacity -= nDelta; // Lower rows fade faster so they disappear first
                    }
                    // Clamping holds the stored opacity at the floor rather than below it; the
                    // byte cast then needs OpacityThreshold within 0 to 255.
                    if (nNewOpacity < OpacityThreshold)
                        nNewOpacity = OpacityThreshold;
                    row.Opacity = (byte)nNewOpacity;

                    // A row at the floor meets this test on every tick, so a row whose highlight
                    // or throb is cleared later is removed at the next tick.
                    if (DeleteRowWhenBelowOpacityThreshold && nNewOpacity <= OpacityThreshold)
                    {
                        // Highlighted or throbbing rows are kept
                        if (DeleteRowWhenBelowOpacityThreshold && !row.Highlight && !row.Throb)
                        {
                            // Rows are only collected here, because removing them inside the loop
                            // would shift indexes in Rows.
                            rowsForDeletion.Add(row);
                        }
                    }
                }

                if (DeleteRowWhenBelowOpacityThreshold)
                {
                    foreach (Row r in rowsForDeletion)
                        RemoveRow(r, false);
                    // Layout and redraw run once for the whole batch, and only if something was
                    // removed; each opacity change has already redrawn its row through
                    // Row.Opacity.
                    if (rowsForDeletion.Count > 0)
                    {
                        RecalculateRowBounds();
                        UpdateVisuals();
                    }
                }

            }
            catch (Exception exm)
            {
                WindowsEvent.Log(exm);
            }
        }

        //============================================================================
        // Places the tooltip over the row under the mouse; the popup size is not used
        //============================================================================
        private CustomPopupPlacement[] CustomPlacementHandler(Size popupSize, Size targetSize, Point offset)
        {
            // 1. Find the Row we are pointing to
            Point pt = Mouse.GetPosition(this);
            // The mouse is read again here because WPF calls this while positioning the popup, not
            // from MouseMove.
            Row row = HitTest(pt);
            // 2. return a CustomPopupPlacement in the Right place
            if (row != null)
            {
                // Offsets are relative to this element: the tooltip corner sits 4 units left of
                // the text indent and 2 units above the row top, so it covers the row's own text.
                CustomPopupPlacement placement1 = new CustomPopupPlacement(new Point(WpfMiniViewer.Indent - 4, row.Bounds.Top - 2), PopupPrimaryAxis.Vertical);
                return new CustomPopupPlacement[] { placement1 };
            }
            // When no row is under the pointer, no placement is offered.
            return new CustomPopupPlacement[] { };
        }
    }
}
