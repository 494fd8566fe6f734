/*
 * Draws one signal cell of the grid as its own visual. Update picks a foreground and a background
 * brush from the cell's state, fills the cell rectangle inset by one unit on each side, and writes
 * the signal number centred near the top. Existing and active interrogate or reply cells also show
 * the state's description in the middle and a beacon tag at the bottom. Geometry and font size
 * come from the host TableElement, so Update must run again after the host resizes. Changing the
 * state through SignalCellState redraws the cell at once.
 */
using System.Windows.Media;
using System.Windows;

using Ixmebex.Helpers;

namespace WpfControlGrid
{
    // this visual handles a single cell
    public class CellDrawingVisual : DrawingVisual, IVisual
    {
        /// <summary>
        /// Invalid and unused cells share a black background, so only the light-blue number sets
        /// unused cells apart.
        /// </summary>
        private static Brush m_InvalidForegroundBrush = Brushes.Black;
        private static Brush m_InvalidBackgroundBrush = Brushes.Black;
        private static Brush m_UnUsedForegroundBrush = Brushes.LightSkyBlue;
        private static Brush m_UnUsedBackgroundBrush = Brushes.Black;
        private static Brush m_OpenedForegroundBrush = Brushes.Black;
        private static Brush m_OpenedBackgroundBrush = Brushes.Lime;
        private static Brush m_ExistingInterrogateForegroundBrush = Brushes.Black;
        private static Brush m_ExistingInterrogateBackgroundBrush = new SolidColorBrush(Color.FromArgb(255, 90, 90, 20));
        private static Brush m_ExistingReplyForegroundBrush = Brushes.Black;
        private static Brush m_ExistingReplyBackgroundBrush = new SolidColorBrush(Color.FromArgb(255, 0, 80, 80));

        private static Brush m_ActiveInterrogateForegroundBrush = Brushes.Black;
        private static Brush m_ActiveInterrogateBackgroundBrush = new SolidColorBrush(Color.FromArgb(255, 255, 255, 60));
        private static Brush m_ActiveReplyForegroundBrush = Brushes.Black;
        private static Brush m_ActiveReplyBackgroundBrush = new SolidColorBrush(Color.FromArgb(255, 0, 255, 255));

        private TableElement m_VisualHost;
        private SignalCell m_SignalCell;

        public SignalCell SignalCell => m_SignalCell;

        /// <summary>
        /// Reads Unused when no cell is attached, and a write is then ignored. Otherwise a write
        /// stores the state on the shared SignalCell and redraws this visual straight away.
        /// </summary>
        public Status SignalCellState
        {
            get
            {
                if (m_SignalCell != null)
                {
                    return m_SignalCell.State;
                }
                return Status.Unused;
            }
            set
            {
                if (m_SignalCell != null)
                {
                    m_SignalCell.State = value;
                    Update();
                }
            }
        }

        public CellDrawingVisual(SignalCell addrCell, TableElement visualHost)
        {
            m_VisualHost = visualHost;
            m_SignalCell = addrCell;
        }

        /// <summary>
        /// Gives the full cell area without the one-unit inset that Update applies; column 2, row 3
        /// with 60 by 40 cells gives (120, 120, 60, 40).
        /// </summary>
        public Rect GetCellRect()
        {
            return new Rect(this.SignalCell.ColumnIndex * m_VisualHost.ColumnWidth,
                this.SignalCell.RowIndex * m_VisualHost.RowHeight,
                m_VisualHost.ColumnWidth, m_VisualHost.RowHeight);
        }

        public void Update()
        {
            Brush foreBrush = null;
            Brush backBrush = null;

            // As with the grid lines, returning before RenderOpen leaves the previous drawing in
            // place.
            if ((m_VisualHost.ColumnWidth <= 0) || (m_VisualHost.RowHeight <= 0))
            {
                return;
            }

            switch (this.SignalCell.State)
            {
                case Status.Unused:
                    foreBrush = m_UnUsedForegroundBrush;
                    backBrush = m_UnUsedBackgroundBrush;
                    break;
                // All five opened states draw alike in lime, and none of them gets the state label
                // or beacon tag drawn further down.
                case Status.OpenedUnused:
                case Status.OpenedExistingInterrogate:
                case Status.OpenedExistingReply:
                case Status.OpenedActiveInterrogate:
                case Status.OpenedActiveReply:
                    foreBrush = m_OpenedForegroundBrush;
                    backBrush = m_OpenedBackgroundBrush;
                    break;
                case Status.ExistingInterrogate:
                    foreBrush = m_ExistingInterrogateForegroundBrush;
                    backBrush = m_ExistingInterrogateBackgroundBrush;
                    break;
                case Status.ExistingReply:
                    foreBrush = m_ExistingReplyForegroundBrush;
                    backBrush = m_ExistingReplyBackgroundBrush;
                    break;
                case Status.ActiveInterrogate:
                    foreBrush = m_ActiveInterrogateForegroundBrush;
                    backBrush = m_ActiveInterrogateBackgroundBrush;
                    break;
                case Status.ActiveReply:
                    foreBrush = m_ActiveReplyForegroundBrush;
                    backBrush = m_ActiveReplyBackgroundBrush;
                    break;
                case Status.Invalid:
                default:
                    foreBrush = m_InvalidForegroundBrush;
                    backBrush = m_InvalidBackgroundBrush;
                    break;
            }

            // RenderOpen discards what this visual drew before, so each Update repaints the whole
            // cell.
            DrawingContext dc = this.RenderOpen();

            // Make sure this usefult region isnt covered up by the thick painted line
            var rc = new Rect(this.SignalCell.ColumnIndex * m_VisualHost.ColumnWidth,
                this.SignalCell.RowIndex * m_VisualHost.RowHeight,
                m_VisualHost.ColumnWidth, m_VisualHost.RowHeight);
            // Shrinking by one unit on every side keeps the fill off the grid lines drawn at the
            // cell borders: a 60 by 40 cell at (120, 120) fills (121, 121, 58, 38).
            rc.X = rc.X + 1;
            rc.Y = rc.Y + 1;
            rc.Width -= 2;
            rc.Height -= 2;

            dc.DrawRectangle(backBrush, null, rc);

            // The number uses Verdana at the host's font size and the current DPI scale, so its
            // measured size matches what is drawn.
            var formattedText = new FormattedText(this.SignalCell.Signal,
                                System.Globalization.CultureInfo.CurrentCulture,
                                System.Windows.FlowDirection.LeftToRight,
                                new Typeface("Verdana"),
                                m_VisualHost.FontSize,
                                foreBrush, VisualTreeHelper.GetDpi(this).PixelsPerDip);

            // Centred across the cell using the text width, and placed three units below the
            // inset top.
            var pt = new Point(rc.Left + (rc.Width - formattedText.Width) / 2, rc.Top + 3);
            dc.DrawText(formattedText, pt);

            // Only these four states get the extra state label and beacon tag. The tag reads
            // AssignedBeacons[0] without checking the count, so a cell in any of these states must
            // have at least one beacon assigned.
            if (this.SignalCell.State == Status.ActiveInterrogate ||
               this.SignalCell.State == Status.ActiveReply ||
               this.SignalCell.State == Status.ExistingInterrogate ||
               this.SignalCell.State == Status.ExistingReply)
            {
                var formattedState = new FormattedText(EnumSupport.GetDescriptionAttributeFromEnumValue(this.SignalCell.State),
                        System.Globalization.CultureInfo.CurrentCulture,
                        System.Windows.FlowDirection.LeftToRight,
                        new Typeface("Verdana"),
                        m_VisualHost.FontSize,
                        foreBrush, VisualTreeHelper.GetDpi(this).PixelsPerDip);

                // Centred both ways, one unit below the exact centre; the vertical offset uses the
                // unconverted text height, and the horizontal offset uses the unconverted width.
                var ptState = new Point(rc.Left + (rc.Width - formattedState.Width) / 2, (double)(1 + rc.Top + (rc.Height - formattedState.Height) / 2)); //hook state
                dc.DrawText(formattedState, ptState);

                // first beacon assigned? --- really it will just be the user assigned type, or the internal beacon list
                string assignedBeaconStr = "(" + this.SignalCell.AssignedBeacons[0] + ")";

                // 2 or more beacons
                if (this.SignalCell.AssignedBeacons.Count > 1)
                {
                    // Two or more beacons collapse to "(...)", while a single beacon shows its
                    // name in brackets.
                    assignedBeaconStr = "(...)";
                }

                // font size 8
                var formattedBeacon = new FormattedText(assignedBeaconStr,
                    System.Globalization.CultureInfo.CurrentCulture,
                    System.Windows.FlowDirection.LeftToRight,
                    new Typeface("Verdana"),
                    8,
                    foreBrush, VisualTreeHelper.GetDpi(this).PixelsPerDip);

                // The tag is drawn at a fixed size of 8, three units above the inset bottom,
                // whatever the host's font size.
                var ptBeacon = new Point(rc.Left + (rc.Width - formattedBeacon.Width) / 2, rc.Bottom - 3 - formattedBeacon.Height); //  beacon type
                dc.DrawText(formattedBeacon, ptBeacon);
            }
            // Close commits the new drawing; until then the visual keeps showing its earlier
            // content.
            dc.Close();
        }
    };
}
