/*
 * Draws a band's address grid as WPF visuals and lets the mouse select cells, keeping
 * m_SelectedCells in step with each cell's state. Setting BandType or BeaconTypeName rebuilds the
 * visual collection: a background, the grid lines, then one cell visual per row and column. Loaded
 * and SizeChanged only recompute cell size and font, then redraw. Mouse down, move and up drive
 * ToggleAddressCellState and SetSelectedRange, each capped by m_MaximumAllowedBeacons, and raise
 * SelectionChangedEvent on each change and FinalSelectionMadeEvent on release. The range flags
 * turn out-of-range cells Invalid through IsAddressRestricted, and each selection change reports
 * the cap through the static BeaconLimitWarningEvent.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Windows.Resources;
using System.Windows.Input;
using System.Windows.Interop;
using Ixmebex.UI;

namespace Ixmebex.UIControls
{
    /// <summary>
    /// The element draws only its own visual children: VisualChildrenCount and GetVisualChild
    /// expose m_VisualCollection, so all drawn content must be added to that collection.
    /// </summary>
    public class FastAddressGridElement : FrameworkElement
    {
        // declarations - READ THIS BEFORE ALTERING.
        public delegate void BeaconLimitWarningDelegate(bool bLimitReached);
        /// <summary>
        /// The event is static, so one handler list is shared by every grid instance. It carries no
        /// sender, so a handler cannot tell which grid raised it.
        /// </summary>
        public static event BeaconLimitWarningDelegate BeaconLimitWarningEvent = null;      

        /// <summary>
        /// Raised after each click or drag step with m_SelectedCells itself, not a copy, sorted
        /// first, so handlers hold the same list the grid keeps editing.
        /// </summary>
        public event AddressCell.SelectionChangedDelegate SelectionChangedEvent;
        /// <summary>
        /// Raised on every left-button release, even when nothing changed, with the same sorted
        /// list.
        /// </summary>
        public event AddressCell.SelectionChangedDelegate FinalSelectionMadeEvent;
        
        private BandType m_BandType = BandType.WB1;
        /// <summary>
        /// Its Count is what every cap check compares with m_MaximumAllowedBeacons, so it must stay
        /// in step with the cells' Selected states.
        /// </summary>
        private List<AddressCell> m_SelectedCells = new List<AddressCell>();

        private int m_ColumnCount = WB2_COLS;    /* these values overwritten at runtime */
        private int m_RowCount = WB2_ROWS;
        private int m_RowHeight = 25;
        private int m_ColumnWidth = 50;
        private double m_FontSize = 16;
        private string m_sBeaconTypeName = string.Empty;

        /// <summary>
        /// Every selecting path checks Count &lt; this value before adding, so the list stops
        /// growing at exactly this many.
        /// </summary>
        private int m_MaximumAllowedBeacons = 4000;


        public FastAddressGridElement()
        {
            // Snapping to device pixels keeps one-pixel grid lines and cell borders sharp instead
            // of blurred across two pixels.
            this.SnapsToDevicePixels = true;

            Multiselect = true;
            // Goes through the AllowHPR300 setter, which does nothing here because the backing
            // field already starts false.
            AllowHPR300 = false;

            this.PreviewMouseLeftButtonDown += new MouseButtonEventHandler(FastAddressGridElement_PreviewMouseLeftButtonDown);
            this.PreviewMouseLeftButtonUp += new MouseButtonEventHandler(FastAddressGridElement_PreviewMouseLeftButtonUp);
            this.PreviewMouseMove += new MouseEventHandler(FastAddressGridElement_PreviewMouseMove);
            this.MouseLeave += new MouseEventHandler(FastAddressGridElement_MouseLeave);

            // Neither handler creates visuals; cells exist only after BandType or BeaconTypeName
            // has been set.
            this.Loaded += new RoutedEventHandler(FastAddressGridElement_Loaded);
            this.SizeChanged += new SizeChangedEventHandler(FastAddressGridElement_SizeChanged);

            // Creating the collection with this element as parent makes each visual added to it a
            // child of the element for rendering and hit testing.
            m_VisualCollection = new VisualCollection(this);
        }   


        private void FastAddressGridElement_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Sizes must be recomputed before Update, so each visual redraws with the new cell
            // size and font.
            CalculateTableParameters(e.NewSize);

            UpdateExistingVisuals();
        }


        private void FastAddressGridElement_Loaded(object sender, RoutedEventArgs e)
        {
            // ActualWidth and ActualHeight hold laid-out values by the time Loaded is raised.
            CalculateTableParameters( new Size(this.ActualWidth, this.ActualHeight));
          
            UpdateExistingVisuals();
        }


        /// <summary>
        /// Flips one cell between Unused and Selected and then syncs m_SelectedCells. A
        /// PreviousStatus of Invalid means nothing is stored: an Unused cell becomes Selected if
        /// under the cap, and a Selected cell becomes Unused. Any other PreviousStatus is restored
        /// as the current state and reset to Invalid, and restoring Selected needs room under the
        /// cap. Cells in any other state are left alone. Example: an Unused cell with
        /// PreviousStatus Invalid, with 3 of 4000 selected, becomes Selected and is added, making
        /// 4.
        /// </summary>
        private void ToggleAddressCellState(CellDrawingVisual cdv)
        {
            if (cdv.AddressCellState == Status.Unused)
            {
                if ( cdv.PreviousStatus == Status.Invalid)
                {
                    // At the cap the click does nothing: the cell stays Unused and the list is
                    // unchanged.
                    if (m_SelectedCells.Count < m_MaximumAllowedBeacons)
                    {
                        cdv.AddressCellState = Status.Selected;
                    }
                }
                else if (cdv.PreviousStatus == Status.Selected)
                {
                    if (m_SelectedCells.Count < m_MaximumAllowedBeacons)
                    {
                        cdv.AddressCellState = cdv.PreviousStatus;
                        cdv.PreviousStatus = Status.Invalid;
                    }
                }
                else
                {
                    cdv.AddressCellState = cdv.PreviousStatus;        
                    cdv.PreviousStatus = Status.Invalid;
                }
            }
            else if (cdv.AddressCellState == Status.Selected)
            {
                if (cdv.PreviousStatus == Status.Invalid)
                {
                    cdv.AddressCellState = Status.Unused;
                }
                else if (cdv.PreviousStatus == Status.Selected)
                {
                    if (m_SelectedCells.Count < m_MaximumAllowedBeacons)
                    {
                        cdv.AddressCellState = cdv.PreviousStatus;
                        cdv.PreviousStatus = Status.Invalid;
                    }
                }
                else
                {
                    cdv.AddressCellState = cdv.PreviousStatus;
                    cdv.PreviousStatus = Status.Invalid;
                }
            }

            // Reconciles the list with the final state. The Contains check stops duplicates when a
            // Selected cell stays Selected, and removing a cell that is not in the list does
            // nothing.
            if (cdv.AddressCellState == Status.Selected)
            {
                if (!m_SelectedCells.Contains(cdv.AddressCell) && m_SelectedCells.Count < m_MaximumAllowedBeacons)
                {
                    m_SelectedCells.Add(cdv.AddressCell);
                }
            }
            else
            {
                m_SelectedCells.Remove(cdv.AddressCell);
            }

            // Raised after every toggle, so listeners get false again as soon as one cell is
            // released below the cap.
            CheckAndFireBeaconLimitWarning();
        }

        
        private void FastAddressGridElement_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Set before the hit test, so a drag is started even by a press that lands outside
            // every cell.
            m_bLeftMouseDown = m_bEnabled;

            Point pt = e.GetPosition((FrameworkElement)sender);
            Rect CellRect;
            DrawingVisual dv = HitTest(pt, out CellRect);

            if (dv != null)
            {
                CellDrawingVisual cdv = dv as CellDrawingVisual;
                if (cdv != null && m_bEnabled)
                {
                    if (IsShiftKeyDown())
                    {                        
                        // A range needs an anchor from an earlier plain click and a different
                        // target cell. SetSelectedRange then selects every selectable address
                        // between the two.
                        if (m_FirstCellVisualInSelection != null && cdv != m_FirstCellVisualInSelection)
                        {
                            SetSelectedRange(m_FirstCellVisualInSelection, cdv);

                            FireSelectionChanged();
                        }
                    }
                    else if ((cdv.AddressCellState == Status.Unused) || (cdv.AddressCellState == Status.Selected))
                    {       
                        // In single-select mode the old selection is cleared first. Clicking an
                        // already Selected cell therefore resets it to Unused with PreviousStatus
                        // Invalid, and the toggle below selects it again, so it stays the only
                        // selection.
                        if (!Multiselect)
                        {                           
                            ClearSelectedCells();
                        }

                        ToggleAddressCellState(cdv);

                        // The clicked cell becomes both the current drag cell and the anchor for
                        // later range selection.
                        m_LastDraggedOverCellVisual = cdv;
                        m_FirstCellVisualInSelection = cdv;
                        FireSelectionChanged();
                    }
                    else
                        m_FirstCellVisualInSelection = null;
                }
            }
        }


        /// <summary>
        /// Acts only while the left button is down and the pointer has moved into a different cell.
        /// Moving within one cell repeats nothing, because the cell is compared with
        /// m_LastDraggedOverCellVisual first.
        /// </summary>
        private void FastAddressGridElement_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            Point pt = e.GetPosition((FrameworkElement)sender);
            Rect CellRect;
            DrawingVisual dv = HitTest(pt, out CellRect);

            if (dv != null)
            {
                CellDrawingVisual cdv = dv as CellDrawingVisual;
                if (cdv != null && m_bLeftMouseDown)  
                {
                    if (IsShiftKeyDown())
                    {
                        if (m_FirstCellVisualInSelection != null && cdv != m_FirstCellVisualInSelection)
                        {
                              SetSelectedRange(m_FirstCellVisualInSelection, cdv);

                            FireSelectionChanged();
                        }
                    }
                    else if (cdv != m_LastDraggedOverCellVisual)
                    {
                        // On a selectable cell, the previous drag cell is toggled a second time,
                        // then the new cell is toggled and becomes the current one.
                        if ((cdv.AddressCellState == Status.Unused) || (cdv.AddressCellState == Status.Selected))
                        {
                            if (m_LastDraggedOverCellVisual != null)
                            {
                                ToggleAddressCellState(m_LastDraggedOverCellVisual);
                            }

                            ToggleAddressCellState(cdv);
                            m_LastDraggedOverCellVisual = cdv;

                            FireSelectionChanged();
                        }
                        else
                        {
                            // Entering a cell that is neither Unused nor Selected toggles the
                            // previous cell again and makes the blocked cell current without
                            // toggling it. With no previous cell, nothing happens and no event is
                            // raised.
                            if (m_LastDraggedOverCellVisual != null)
                            {
                                ToggleAddressCellState(m_LastDraggedOverCellVisual);
                                m_LastDraggedOverCellVisual = cdv;

                                FireSelectionChanged();
                            }
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Ends the drag. The current cell is forgotten, but the anchor in
        /// m_FirstCellVisualInSelection is kept for a later range. The list is sorted before
        /// FinalSelectionMadeEvent handlers see it.
        /// </summary>
        private void FastAddressGridElement_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                m_bLeftMouseDown = false;
                m_LastDraggedOverCellVisual = null;

                if (m_SelectedCells.Count > 0)
                {
                    m_SelectedCells.Sort(new CellComparer());
                }
                
                if (this.FinalSelectionMadeEvent != null)
                {
                    FinalSelectionMadeEvent(this, m_SelectedCells);
                }
            }
            catch (Exception)
            {
            }
        }


        /// <summary>
        /// Leaving the element toggles the current drag cell once more and forgets it.
        /// m_bLeftMouseDown is not changed here, so re-entering with the button still down carries
        /// on dragging.
        /// </summary>
        private void FastAddressGridElement_MouseLeave(object sender, MouseEventArgs e)
        {
            if (m_LastDraggedOverCellVisual != null)
            {
                ToggleAddressCellState(m_LastDraggedOverCellVisual);
            }

            m_LastDraggedOverCellVisual = null;
        }


        /// <summary>
        /// Resets every cell that is not Invalid to Unused, whatever its state, and empties the
        /// list. Unlike the mouse paths it raises no selection or limit event.
        /// </summary>
        public void ClearAllCellsToUnused()        
        {
            foreach (Visual v in m_VisualCollection)
            {
                CellDrawingVisual cdv = v as CellDrawingVisual;
                if (cdv != null)
                {
                    if (cdv.AddressCellState != Status.Invalid)
                    { 
                        cdv.AddressCellState = Status.Unused;
                        cdv.PreviousStatus = Status.Invalid;
                    }
                }
            }

            m_SelectedCells.Clear();
        }


        /// <summary>
        /// Unlike ClearAllCellsToUnused, only Selected cells are reset; cells in any other state
        /// keep it. No event is raised.
        /// </summary>
        public void ClearSelectedCells(	)
        {
            foreach (Visual v in m_VisualCollection)
            {
                CellDrawingVisual cdv = v as CellDrawingVisual;
                if (cdv != null)
                {
                    if (cdv.AddressCellState == Status.Selected)
                    {
                        cdv.AddressCellState = Status.Unused;
                        cdv.PreviousStatus = Status.Invalid;
                    }
                }
            }

            m_SelectedCells.Clear();
        }


        /// <summary>
        /// Sets one address's state by scanning every cell, and in the same pass rebuilds
        /// m_SelectedCells from each cell's State. Returns true when any cell in the grid is
        /// Selected afterwards, not only the named one. Selecting is skipped without notice when
        /// the list is already at the cap.
        /// </summary>
        public bool SetCellState(string sAddress, Status state)
        {
            // In single-select mode, clearing first leaves the named cell as the only selection.
            if ((state == Status.Selected) && (!Multiselect))
            { 
                ClearSelectedCells();
            }

            bool b = false;

            foreach (Visual v in m_VisualCollection)
            {
                CellDrawingVisual cdv = v as CellDrawingVisual;
                if (cdv != null)
                {
                    int nAddressNumber;                    
                    // Numeric input is zero-padded to four digits before comparing, e.g. "12"
                    // becomes "0012". Text that does not parse is compared exactly as given.
                    if (int.TryParse(sAddress, out nAddressNumber))
                    {
                        string sFormattedAddress = string.Format("{0:D4}", nAddressNumber);
                        if (cdv.AddressCell.Address == sFormattedAddress)
                        {
                            if (state == Status.Selected)
                            {
                                if (m_SelectedCells.Count < m_MaximumAllowedBeacons)
                                {
                                    // Writes AddressCell.State directly and calls Update to
                                    // redraw, instead of going through AddressCellState and
                                    // PreviousStatus as the mouse paths do.
                                    cdv.AddressCell.State = state;
                                    cdv.Update();
                                }
                            }
                            else
                            {
                                cdv.AddressCell.State = state;
                                cdv.Update();
                            }
                        }

                        // Runs for every cell, not just the matching one, so the list ends up
                        // matching each cell's State, up to the cap.
                        if (cdv.AddressCell.State == Status.Selected)
                        {
                            if (!m_SelectedCells.Contains(cdv.AddressCell) && (m_SelectedCells.Count < m_MaximumAllowedBeacons))
                            {
                                m_SelectedCells.Add(cdv.AddressCell);
                            }

                            b = true;
                        }
                        else
                        {
                            if (m_SelectedCells.Contains(cdv.AddressCell))
                            {
                                m_SelectedCells.Remove(cdv.AddressCell);
                            }
                        }
                    }
                    else
                    {
                        if (cdv.AddressCell.Address == sAddress)
                        {
                            if (state == Status.Selected)
                            {
                                if (m_SelectedCells.Count < m_MaximumAllowedBeacons)
                                {
                                    cdv.AddressCell.State = state;
                                    cdv.Update();
                                }
                            }
                            else
                            {
                                cdv.AddressCell.State = state;
                                cdv.Update();
                            }
                        }

                        if (cdv.AddressCell.State == Status.Selected)
                        {
                            if (!m_SelectedCells.Contains(cdv.AddressCell) && (m_SelectedCells.Count < m_MaximumAllowedBeacons))
                            {
                                m_SelectedCells.Add(cdv.AddressCell);
                            }

                            b = true;
                        }
                        else
                        {
                            if (m_SelectedCells.Contains(cdv.AddressCell))
                            {
                                m_SelectedCells.Remove(cdv.AddressCell);
                            }
                        }
                    }                  
                }
            }

            // Raised once, after the whole scan.
            CheckAndFireBeaconLimitWarning();

            return b;
        }


        /// <summary>
        /// Changing the cap clears the current selection without raising SelectionChangedEvent or
        /// the limit warning.
        /// </summary>
        public int MaximumAllowedBeacons
        { 
            get { return m_MaximumAllowedBeacons; }
            set { m_MaximumAllowedBeacons = value; ClearSelectedCells(); }
        }


        /// <summary>
        /// The setter has no getter. Only the mouse-down handler reads the flag, and it ignores
        /// clicks on cells while the flag is false.
        /// </summary>
        public bool Enabled
        {
            set { m_bEnabled = value; }
        }


        /// <summary>
        /// Rebuilds every cell, so new AddressCell objects get this name. Cell sizes come from a
        /// fixed 200 by 200 area until the next Loaded or SizeChanged.
        /// </summary>
        public string BeaconTypeName
        {
            get { return m_sBeaconTypeName; }
            set 
            { 
                m_sBeaconTypeName = value;
                this.CalculateTableParameters(new Size(200,200));
                this.CreateAllVisuals();
            }
        }


        public BandType BandType
        {
            get { return m_BandType; }
            set 
            { 
                m_BandType = value;
                // CalculateTableParameters runs before CreateAllVisuals assigns the new band's row
                // and column counts, so these sizes use the previous counts. Replacing the visuals
                // also discards the states the old cells showed.
                this.CalculateTableParameters(new Size(200,200));
                this.CreateAllVisuals();
            }
        }


        /// <summary>
        /// Acts only when the value changes and the band is HPR300_400. It touches cells whose
        /// number minus AddressCell.HPR_BASE is in AddressCell.HPRSpecificAddressList: enabling
        /// turns such Invalid cells Unused, and disabling turns them Invalid whatever their state.
        /// Cells created later get the value through the AddressCell constructor.
        /// </summary>
        public bool AllowHPR300
        {
            get { return this.m_bAllowHPR300; }
            set
            {
                if (m_bAllowHPR300 != value)
                {
                    m_bAllowHPR300 = value;

                    if (this.BandType == Ixmebex.UI.BandType.HPR300_400)
                    {
                        foreach (Visual v in m_VisualCollection)
                        {
                            CellDrawingVisual cdv = v as CellDrawingVisual;
                            if (
                                    (cdv != null) &&
                                    (AddressCell.HPRSpecificAddressList.Contains(cdv.AddressCell.AddressAsNumber() - AddressCell.HPR_BASE))
                                )

                            {
                                if ((cdv.AddressCellState == Status.Invalid) && (this.m_bAllowHPR300))
                                {
                                    cdv.AddressCellState = Status.Unused;                                    
                                }
                                else if (!this.m_bAllowHPR300)
                                {
                                    cdv.AddressCellState = Status.Invalid;
                                }

                                cdv.Update();
                            }
                        }
                    }
                }
            }
        }


        public bool RestrictAddressRanges 
        { 
            get { return m_bRestrictAddressRanges; } 
            set 
            { 
                m_bRestrictAddressRanges = value;

                // IsAddressRestricted reads this flag only for the WB2 family, so cells are
                // reapplied only for those bands.
                if ((BandType == BandType.WB2) || (BandType == BandType.WB2_Plus) || (BandType == BandType.WB2LMF))
                {
                    ApplyRestrictAddressRange();
                }
            }
        }


        /// <summary>
        /// Only stores the flag and calls Update on every visual. It blocks no cell;
        /// IsAddressWarnedRestricted is the method that reads it.
        /// </summary>
        public bool WarnRestrictAddressRanges
        { 
            get { return m_bWarnRestrictAddressRanges; } 
            set 
            { 
                m_bWarnRestrictAddressRanges = value;
                UpdateExistingVisuals();
            }
        }


        public bool LMFAddressRanges
        { 
            get { return m_bLmfAddressRanges; } 
            set 
            { 
                m_bLmfAddressRanges = value;
                // Unlike RestrictAddressRanges, this reapplies for every band, since
                // IsAddressRestricted reads the flag for WB1 as well as the WB2 family.
                ApplyRestrictAddressRange();
            }
        }


        /// <summary>
        /// Passes true only when the count equals the cap exactly: 4000 of 4000 gives true, and
        /// 3999 gives false.
        /// </summary>
        private void CheckAndFireBeaconLimitWarning()
        {
            if (BeaconLimitWarningEvent != null)
            {
                BeaconLimitWarningEvent(m_SelectedCells.Count == m_MaximumAllowedBeacons);
            }
	    }


        /// <summary>
        /// Rows and columns per band. CreateAllVisuals copies them into m_RowCount and
        /// m_ColumnCount, so a WB1 grid has 15 by 14 = 210 cells and an SST grid 20 by 21 = 420.
        /// </summary>
        static readonly int AODC_ROWS = 1;
        static readonly int AODC_COLS = 2;

        static readonly int QSWB1_ROWS = 5;
        static readonly int QSWB1_COLS = 3;

        static readonly int QSWB2_ROWS = 3;
        static readonly int QSWB2_COLS = 4;

        static readonly int HPR_ROWS = 9;
        static readonly int HPR_COLS  = 9;

        static readonly int WB1_ROWS = 15;
        static readonly int WB1_COLS = 14;

        static readonly int WB2_ROWS = 14;
        static readonly int WB2_COLS = 15;

        static readonly int WB2_PLUS_ROWS = 14;
        static readonly int WB2_PLUS_COLS = 15;

        static readonly int SST_ROWS = 20;
        static readonly int SST_COLS = 21;

        static readonly int VLCT_ROWS = 20;
        static readonly int VLCT_COLS = 21;


        /// <summary>
        /// Reconciles every cell with IsAddressRestricted. Restricted Unused cells become Invalid,
        /// and any Invalid cell whose address is not restricted becomes Unused, whatever made it
        /// Invalid. Selected cells keep their state and stay in the list even when now restricted.
        /// Every cell is redrawn.
        /// </summary>
        private void ApplyRestrictAddressRange()        
        {
            bool bRestricted = false;

            foreach (Visual v in m_VisualCollection )
            {
                CellDrawingVisual cdv = v as CellDrawingVisual;
                if (cdv != null)
                {
                    bRestricted = IsAddressRestricted(cdv.AddressCell.Address);

                    if ( bRestricted && (cdv.AddressCellState == Status.Unused))
                    {
                        cdv.AddressCellState = Status.Invalid;
                    }
                    else if ((cdv.AddressCellState == Status.Invalid) && (!bRestricted))
                    {
                        cdv.AddressCellState = Status.Unused;
                    }

                    cdv.Update();
                }
            }
        }

    
        /// <summary>
        /// Decides from the address text whether the current band and flags block it. Text too
        /// short for the Substring call throws, and text that does not parse gives false. Bands
        /// without a case are never restricted.
        /// </summary>
        public bool IsAddressRestricted(string sAddress)
        {
            bool bReturn = false;

            int nAddress;

            switch (this.BandType)
            {
                case BandType.WB1:
                    {
                        if (this.m_bLmfAddressRanges)
                        {
                            // For WB1 with LMF ranges, the third and fourth characters are read:
                            // "0105" gives 5 and is blocked, while "0103" gives 3 and is allowed.
                            if (int.TryParse(sAddress.Substring(2, 2), out nAddress))
                            {
                                bReturn = (nAddress > 3);
                            }
                        }
                    }
                    break;

                case BandType.WB2:
                    {
                        // For WB2, the first two digits go through up to three checks, and each
                        // check runs only if the earlier ones allowed the address. With LMF off
                        // and restriction on, 19 passes "below 18" but fails "outside 20 to 30",
                        // so "1900" is blocked and "2500" is allowed. With both flags on, only 20
                        // to 27 remain.
                        if (int.TryParse(sAddress.Substring(0, 2), out nAddress))
                        {
                            if (this.m_bLmfAddressRanges)
                            {
                                bReturn = ((nAddress < 17) || (nAddress > 27));
                            }

                            if (!bReturn)
                            {
                                if (!this.m_bLmfAddressRanges)
                                {
                                    bReturn = nAddress < 18;
                                }
                            }

                            if (!bReturn)
                            {
                                if (this.m_bRestrictAddressRanges)
                                {
                                    bReturn = ((nAddress < 20) || (nAddress > 30));
                                }
                            }
                        }
                    }
                    break;

                case BandType.WB2_Plus:
                    {
                        // WB2_Plus allows 49 to 59 with LMF ranges on, or 50 and above with them
                        // off. Restriction narrows this to 50 to 62, so with both flags on only 50
                        // to 59 remain.
                        if (int.TryParse(sAddress.Substring(0, 2), out nAddress))
                        {
                            if (this.m_bLmfAddressRanges)
                            {
                                bReturn = ((nAddress < 49) || (nAddress > 59));
                            }

                            if (!bReturn)
                            {
                                if (!this.m_bLmfAddressRanges)
                                {
                                    bReturn = nAddress < 50;
                                }
                            }

                            if (!bReturn)
                            {
                                if (this.m_bRestrictAddressRanges)
                                {
                                    bReturn = ((nAddress < 50) || (nAddress > 62));
                                }
                            }

                        }
                    }
                    break;

                case BandType.WB2LMF:
                    {
                        if (int.TryParse(sAddress.Substring(0, 2), out nAddress))
                        {
                            // WB2LMF always allows only 17 to 27, whatever m_bLmfAddressRanges
                            // says. Restriction narrows that to 20 to 27.
                            bReturn = ((nAddress < 17) || (nAddress > 27));

                            if (!bReturn)
                            {
                                if (m_bRestrictAddressRanges)
                                {
                                    bReturn = ((nAddress < 20) || (nAddress > 30));
                                }
                            }

                        }
                    }
                    break;
                default:
                    break;
            }

            return bReturn;
        }


        /// <summary>
        /// Follows the same pattern as IsAddressRestricted, with two differences. There is no lower
        /// bound when LMF ranges are off, and the last check reads m_bWarnRestrictAddressRanges.
        /// For WB2_Plus that check uses 52 to 62, not 50 to 62, so with LMF off "5100" is warned
        /// but not blocked.
        /// </summary>
        public bool IsAddressWarnedRestricted(string sAddress)
        {
            bool bReturn = false;

            int nAddress;

            switch (this.BandType)
            {
                case BandType.WB1:
                    {
                        if (this.m_bLmfAddressRanges)
                        {
                            if (int.TryParse(sAddress.Substring(2, 2), out nAddress))
                            {
                                bReturn = (nAddress > 3);
                            }
                        }
                    }
                    break;

                case BandType.WB2:
                    {
                        if (int.TryParse(sAddress.Substring(0, 2), out nAddress))
                        {
                            if (this.m_bLmfAddressRanges)
                            {
                                bReturn = ((nAddress < 17) || (nAddress > 27));
                            }

                            if (!bReturn)
                            {
                                if (this.m_bWarnRestrictAddressRanges)
                                {
                                    bReturn = ((nAddress < 20) || (nAddress > 30));
                                }
                            }
                        }
                    }
                    break;

                case BandType.WB2_Plus:
                    {
                        if (int.TryParse(sAddress.Substring(0, 2), out nAddress))
                        {
                            if (this.m_bLmfAddressRanges)
                            {
                                bReturn = ((nAddress < 49) || (nAddress > 59));
                            }

                            if (!bReturn)
                            {
                                if (this.m_bWarnRestrictAddressRanges)
                                {
                                    bReturn = ((nAddress < 52) || (nAddress > 62));
                                }
                            }

                        }
                    }
                    break;

                case BandType.WB2LMF:
                    {
                        if (int.TryParse(sAddress.Substring(0, 2), out nAddress))
                        {
                            bReturn = ((nAddress < 17) || (nAddress > 27));

                            if (!bReturn)
                            {
                                if (m_bWarnRestrictAddressRanges)
                                {
                                    bReturn = ((nAddress < 20) || (nAddress > 30));
                                }
                            }

                        }
                    }
                    break;
                default:
                    break;
            }

            return bReturn;
        }

 
        // public methods
        public bool Multiselect 
        { 
            get; 
            set; 
        }


        /// <summary>
        /// Returns the same list object the grid edits, so callers see later changes to it.
        /// </summary>
        public List<AddressCell> SelectedCells
        {get{return m_SelectedCells;}}      

        public double FontSize
        {get{return m_FontSize;}}

        public Rect ClientRect
        {
            get 
            { 
                // Built from the Width and Height properties, not from the laid-out ActualWidth
                // and ActualHeight.
                return new Rect( 0,0,this.Width,this.Height);
            }
        }


        public Rect GridRect
        {
            get
            {
                // The area actually covered by cells. Cell sizes are truncated to whole pixels, so
                // it can be smaller than the element: a width of 760 over 15 columns gives
                // 50-pixel cells and a 750-pixel grid.
                return new Rect(0, 0, m_ColumnCount * m_ColumnWidth, m_RowHeight * m_RowCount);
            }
        }


        public int ColumnCount
        {get{return m_ColumnCount;}}


        public int RowCount
        {get{return m_RowCount;}}


        public int RowHeight
        { get { return m_RowHeight; } }


        public int ColumnWidth
        { get { return m_ColumnWidth; } }


        public VisualCollection VisualCollection
        {get{return m_VisualCollection;}}


        // main work
        private void CreateAllVisuals()
        {
            // Sets the row and column counts for the band and rebuilds the collection from
            // scratch. An unknown band returns before Clear, so the old visuals stay. WB2LMF
            // reuses the WB2 size, and QuickSetWB2LMF reuses the QuickSetWB2 size.
            try
            {
                switch (m_BandType)
                {
                    case(BandType.QuickSetWB1):
                        m_RowCount = QSWB1_ROWS;
                        m_ColumnCount = QSWB1_COLS;
                        break;
                    case(BandType.QuickSetWB2):
                        m_RowCount = QSWB2_ROWS;
                        m_ColumnCount = QSWB2_COLS;
                        break;
                    case(BandType.WB1):
                        m_RowCount = WB1_ROWS;
                        m_ColumnCount = WB1_COLS;
                        break;
                    case (BandType.WB2):
                        m_RowCount = WB2_ROWS;
                        m_ColumnCount = WB2_COLS;
                        break;
                    case (BandType.WB2_Plus):
                        m_RowCount = WB2_PLUS_ROWS;
                        m_ColumnCount = WB2_PLUS_COLS;
                        break;
                    case (BandType.WB2LMF):
                        m_RowCount = WB2_ROWS;
                        m_ColumnCount = WB2_COLS;
                        break;
                    case (BandType.HPR300_400):
                        m_RowCount = HPR_ROWS;
                        m_ColumnCount = HPR_COLS;
                        break;
                    case (BandType.AODC):
                        m_RowCount = AODC_ROWS;
                        m_ColumnCount = AODC_COLS;
                        break;
                    case (BandType.SST):
                        m_RowCount = SST_ROWS;
                        m_ColumnCount = SST_COLS;
                        break;
                    case (BandType.VLCT):
                        m_RowCount = VLCT_ROWS;
                        m_ColumnCount = VLCT_COLS;
                        break;
                    case (BandType.QuickSetWB2LMF):
                        m_RowCount = QSWB2_ROWS;
                        m_ColumnCount = QSWB2_COLS;
                        break;
                    default:
                        return;}

                // Children render in collection order, so the background goes first, the grid
                // lines over it and the cells on top. HitTest and the cell loops skip any visual
                // that is not a CellDrawingVisual.
                m_VisualCollection.Clear();
                BackgroundDrawingVisual bdv = new BackgroundDrawingVisual(this);
                m_VisualCollection.Add(bdv);

                GridDrawingVisual gdv = new GridDrawingVisual(this);
                m_VisualCollection.Add(gdv);

                          
                // add cells.
                for (int rows = 0; rows < m_RowCount; rows++)
                {
                    for (int cols = 0; cols < m_ColumnCount; cols++)
                    {   
                        // Cells are added row by row. Each AddressCell is built from its row,
                        // column, band and grid size, together with the current AllowHPR300 value.
                        CellDrawingVisual cdv = new CellDrawingVisual(new AddressCell(rows, cols, m_sBeaconTypeName, m_BandType, m_RowCount, m_ColumnCount, this.AllowHPR300), this);
                        m_VisualCollection.Add(cdv);
                    }
                }
            }

            catch
            {
            }
        }


        private void UpdateExistingVisuals()
        {
            // Redraws in place through IVisual.Update without recreating anything. Visuals that do
            // not implement IVisual are skipped.
            foreach (Visual v in m_VisualCollection)
            {
                IVisual iv = v as IVisual;
                if (iv != null)
                {
                    try
                    {
                        iv.Update();
                    }
                    catch
                    {
                    }
                }
            }
        }


        // for overriding in the base class
        protected override int VisualChildrenCount
        {
            get
            {
                return m_VisualCollection.Count;
            }
        }


        protected override Visual GetVisualChild(int index)
        {
            // WPF asks for indexes 0 to VisualChildrenCount - 1; any other index is rejected.
            if (index < 0 || index >= m_VisualCollection.Count)
            {
                throw new ArgumentOutOfRangeException();
            }

            return m_VisualCollection[index];
        }

            
        protected override Size MeasureOverride(Size availableSize)
        {
            // The element takes whatever size it is offered and keeps whatever size it is arranged
            // to. Cell sizes come from the SizeChanged handler, not from measuring.
            return availableSize;
        }


        protected override Size ArrangeOverride(Size finalSize)
        {
            return finalSize;
        }


        /// <summary>
        /// A linear scan returns the first cell whose GetCellRect contains the point, together with
        /// that rectangle. A point on no cell gives null and Rect.Empty.
        /// </summary>
        private DrawingVisual HitTest(Point pt,out Rect cellRect)
        {
            DrawingVisual dv = null;
            cellRect = Rect.Empty;

            foreach (Visual v in m_VisualCollection)
            {
                CellDrawingVisual cdv = v as CellDrawingVisual;
                if (cdv != null)
                {
                    Rect rect = cdv.GetCellRect();
                    if (rect.Contains(pt))
                    {
                        dv = cdv;
                        cellRect = rect;
                        break;
                    }
                }
            }

            return dv;
        }


        private void FireSelectionChanged()
        {
            // Sorting here means handlers always see the list in CellComparer order.
            m_SelectedCells.Sort(new CellComparer());
 
            if (this.SelectionChangedEvent != null)
            {
                SelectionChangedEvent(this, m_SelectedCells);
            }
        }


        private bool IsShiftKeyDown()
        {
            return false;
        }


        private bool IsCtrlKeyDown()
        {
            return false;
        }


        /// <summary>
        /// Derives the cell size from the given area. The font size is the smaller of a
        /// height-based and a width-based value, with a floor of 7. Example for WB2 (15 columns, 14
        /// rows) in a 750 by 352 area: cells are 750 / 15 = 50 wide and (352 - 2) / 14 = 25 high,
        /// and the two font values are 352 / 14 / 2.4 ≈ 10.5 and 750 / 15 / 3.2 ≈ 15.6, so 10.5 is
        /// used.
        /// </summary>
        private void CalculateTableParameters(System.Windows.Size newSize)
        {
            // want to keep a roughish asepect ratio            
            double newFontSize1 = 0.0;
            double newFontSize2 = 0.0;

            if (m_BandType == BandType.AODC)
            {
                // AODC cells take one fifth of each column's or row's share of the area: a width
                // of 500 over 2 columns gives (int)(500 / 10) = 50-pixel columns.
                m_ColumnWidth = (int)((newSize.Width)/(m_ColumnCount * 5));
                m_RowHeight = (int)((newSize.Height)/(m_RowCount * 5));
                newFontSize1 = (newSize.Height) / m_RowCount / 24;
                newFontSize2 = (newSize.Width) / m_ColumnCount / 32;
            }
            else if ((m_BandType == BandType.QuickSetWB1) || (m_BandType == BandType.QuickSetWB2) || (m_BandType == BandType.QuickSetWB2LMF))
            {
                // Quick-set grids fill the whole area, with no two-pixel allowance. Their smaller
                // divisors give larger text relative to each cell.
                m_ColumnWidth = (int)((newSize.Width) / m_ColumnCount);
                m_RowHeight = (int)((newSize.Height) / m_RowCount);
                newFontSize1 = (newSize.Height / m_RowCount) / 1.5;
                newFontSize2 = (newSize.Width / m_ColumnCount) / 3.4;
            }
            else
            {
                m_ColumnWidth = (int)((newSize.Width) / m_ColumnCount);
                // Two pixels are taken off the height before dividing it among the rows.
                m_RowHeight = (int)((newSize.Height - 2) / m_RowCount);
                newFontSize1 = (newSize.Height / m_RowCount) / 2.4;
                newFontSize2 = (newSize.Width / m_ColumnCount) / 3.2;
            }

            double newFontSize = 0;
            if (newFontSize1 < newFontSize2)
            {
                newFontSize = newFontSize1;
            }
            else
            {
                newFontSize = newFontSize2;
            }

            // The text never goes below 7, even when the cells become too small for it.
            if (newFontSize < 7)
            {
                newFontSize = 7;
            }

            m_FontSize = newFontSize;
        }


        private CellDrawingVisual GetCellDrawingVisualFromAddress(int address)
        {
            // A linear scan by numeric address; returns null when no cell has that number.
            foreach(Visual v in m_VisualCollection)
            {
                CellDrawingVisual cdv = v as CellDrawingVisual;
                if((cdv != null) && (cdv.AddressCell.AddressAsNumber() == address))
                {
                    return cdv;
                }
            }

            return null;
        }


        /// <summary>
        /// Selects every selectable cell whose number lies between the two cells' numbers,
        /// inclusive and in either order. For example, numbers 7 and 3 are swapped to cover 3 to 7.
        /// Numbers with no cell, and cells that are neither Unused nor Selected, are skipped. Once
        /// the list reaches the cap, the remaining cells are left as they were. Each lookup scans
        /// the whole collection, so the cost grows with the range length times the cell count.
        /// </summary>
        private void SetSelectedRange(CellDrawingVisual from, CellDrawingVisual to)
        {
            try
            {
                int rangeFrom = from.AddressCell.AddressAsNumber();
                int rangeTo = to.AddressCell.AddressAsNumber();
                if (rangeFrom > rangeTo)
                {
                    int temp = rangeTo;
                    rangeTo = rangeFrom;
                    rangeFrom = temp;
                }

                for (int i = rangeFrom; i <= rangeTo; ++i)
                {
                    CellDrawingVisual cdv = GetCellDrawingVisualFromAddress(i);
                    if (cdv != null)
                    {
                        if ((cdv.AddressCellState == Status.Unused) || (cdv.AddressCellState == Status.Selected))
                        {
                        if (m_SelectedCells.Count < m_MaximumAllowedBeacons)
                        {
                                cdv.AddressCellState = Status.Selected;
                                // PreviousStatus is cleared so that a later toggle treats these
                                // cells as plain selections.
                                cdv.PreviousStatus = Status.Invalid;

                                if (!m_SelectedCells.Contains(cdv.AddressCell))
                                {
                                    m_SelectedCells.Add(cdv.AddressCell);
                                }
                            }
                        }
                    }
                }

                CheckAndFireBeaconLimitWarning();
            }
            catch
            {

            }
        }


        /// <summary>
        /// Drag state: whether the button is down, the anchor for range selection, and the cell the
        /// drag is currently on.
        /// </summary>
        bool m_bLeftMouseDown = false;
        CellDrawingVisual m_FirstCellVisualInSelection = null;
        CellDrawingVisual m_LastDraggedOverCellVisual = null;

        bool m_bAllowHPR300 = false;

        /// <summary>
        /// Backing fields for the range flags, read by IsAddressRestricted and
        /// IsAddressWarnedRestricted.
        /// </summary>
        bool m_bRestrictAddressRanges = false;
        bool m_bWarnRestrictAddressRanges = false;
        bool m_bLmfAddressRanges = false;

        VisualCollection m_VisualCollection;

        bool m_bEnabled = true;
    }
}
