/*
 * Draws one address cell of the grid as its own visual: a fill and the address text in colours
 * chosen by the cell's state, the text orange when the grid warns about the address's range.
 * Setting AddressCellState to a new state keeps the old one in PreviousStatus (the grid's toggle
 * restores it from there) and redraws. Geometry and font size come from the host grid, so Update
 * must run again after the host resizes.
 */
using System.Globalization;
using System.Windows;
using System.Windows.Media;
using Ixmebex.UI;

namespace Ixmebex.UIControls
{
    public class CellDrawingVisual : DrawingVisual, IVisual
    {
        private static readonly Brush s_InvalidBackground = new SolidColorBrush(Color.FromRgb(40, 40, 40));
        private static readonly Brush s_UsedBackground = new SolidColorBrush(Color.FromRgb(120, 20, 20));
        private static readonly Brush s_PulsePositionBackground = new SolidColorBrush(Color.FromRgb(110, 70, 0));

        private readonly FastAddressGridElement m_VisualHost;

        public CellDrawingVisual(AddressCell addressCell, FastAddressGridElement visualHost)
        {
            AddressCell = addressCell;
            m_VisualHost = visualHost;
            PreviousStatus = Status.Invalid;
        }

        public AddressCell AddressCell { get; }

        public Status PreviousStatus { get; set; }

        public Status AddressCellState
        {
            get { return AddressCell.State; }
            set
            {
                if (AddressCell.State != value)
                {
                    PreviousStatus = AddressCell.State;
                    AddressCell.State = value;
                }
                Update();
            }
        }

        public Rect GetCellRect()
        {
            return new Rect(AddressCell.Column * m_VisualHost.ColumnWidth, AddressCell.Row * m_VisualHost.RowHeight,
                m_VisualHost.ColumnWidth, m_VisualHost.RowHeight);
        }

        public void Update()
        {
            if ((m_VisualHost.ColumnWidth <= 0) || (m_VisualHost.RowHeight <= 0))
            {
                return;
            }

            Brush backBrush;
            Brush foreBrush;
            switch (AddressCell.State)
            {
                case Status.Unused:
                    backBrush = Brushes.Black;
                    foreBrush = Brushes.SteelBlue;
                    break;
                case Status.Selected:
                    backBrush = Brushes.SteelBlue;
                    foreBrush = Brushes.White;
                    break;
                case Status.Used:
                    backBrush = s_UsedBackground;
                    foreBrush = Brushes.White;
                    break;
                case Status.UsedByPulsePositionMode:
                    backBrush = s_PulsePositionBackground;
                    foreBrush = Brushes.White;
                    break;
                default:
                    backBrush = s_InvalidBackground;
                    foreBrush = Brushes.Gray;
                    break;
            }
            if (AddressCell.State != Status.Invalid && m_VisualHost.IsAddressWarnedRestricted(AddressCell.Address))
            {
                foreBrush = Brushes.Orange;
            }

            Rect rc = GetCellRect();
            rc.Inflate(-1, -1);

            DrawingContext dc = RenderOpen();
            dc.DrawRectangle(backBrush, null, rc);
            FormattedText text = new FormattedText(AddressCell.Address, CultureInfo.CurrentCulture, FlowDirection.LeftToRight,
                new Typeface("Verdana"), m_VisualHost.FontSize, foreBrush, VisualTreeHelper.GetDpi(this).PixelsPerDip);
            dc.DrawText(text, new Point(rc.Left + (rc.Width - text.Width) / 2, rc.Top + (rc.Height - text.Height) / 2));
            dc.Close();
        }
    }
}
