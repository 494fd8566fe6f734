/*
 * Draws a fixed 8-row by 13-column table of signal cells as child visuals and lets the user set a
 * cell's role through a combo box laid over the clicked cell. A click hit-tests the cells, opens
 * the combo in the host Grid and moves the cell into an Opened state. Choosing an item clears the
 * active beacon from other cells of that role, assigns it to the clicked cell and raises
 * SelectionChangedEvent. Closing the drop-down or losing focus restores the state and removes the
 * combo through ForceChangeFocus. Cell size and font are recomputed from the element's size on
 * load and on resize, and Grid must be set before the first click.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;

using Ixmebex.Helpers;
using System.Linq;

namespace WpfControlGrid
{
    /// <summary>
    /// Has no template; its children are DrawingVisuals held in m_VisualCollection and exposed to
    /// WPF through the VisualChildrenCount and GetVisualChild overrides.
    /// </summary>
    public class TableElement : FrameworkElement 
    {
        /// <summary>
        /// The table always has 8 rows and 13 columns, 104 cells in all; CreateAllVisuals resets
        /// the counts to these values.
        /// </summary>
        private static readonly int ROWS_COUNT = 8;
        private static readonly int COLUMN_COUNT = 13;
        private int m_ColumnCount = COLUMN_COUNT;
        private int m_RowCount = ROWS_COUNT;
        /// <summary>
        /// Starting cell size only; CalculateTableParameters overwrites both from the element's
        /// size.
        /// </summary>
        private int m_RowHeight = 25;
        private int m_ColumnWidth = 50;

        private double m_FontSize = 12.0;
        private NavSignalType m_BandType = NavSignalType.NAV_WB2;     
        /// <summary>
        /// Child visuals in drawing order: background, grid lines, then one CellDrawingVisual per
        /// cell, row by row.
        /// </summary>
        private VisualCollection m_VisualCollection; 
        /// <summary>
        /// Non-null only while an editing combo is open; m_SelectedCellDrawingVisual is set with
        /// it, and ForceChangeFocus clears both.
        /// </summary>
        private Ixmebex.UIControls.WpfSkinnedCombo m_ActiveDataComboBox = null;
        private CellDrawingVisual m_SelectedCellDrawingVisual = null;
        /// <summary>
        /// Raised after a combo choice has been applied to a cell; the window uses it to re-check
        /// its OK button.
        /// </summary>
        public event SignalCell.SelectionChangedDelegate SelectionChangedEvent = null;

        public TableElement()
        {
            SnapsToDevicePixels = true;

            PreviewMouseLeftButtonDown += new MouseButtonEventHandler(FastAddressGridElement_PreviewMouseLeftButtonDown);
            Loaded += new RoutedEventHandler(FastAddressGridElement_Loaded);
            SizeChanged += new SizeChangedEventHandler(FastAddressGridElement_SizeChanged);

            // Parents the visuals to this element so they are drawn and hit-tested as its
            // children.
            m_VisualCollection = new VisualCollection(this);

            // Aliased edges and nearest-neighbour scaling keep the one-pixel grid lines crisp.
            SetValue(RenderOptions.EdgeModeProperty, EdgeMode.Aliased);
            SetValue(RenderOptions.BitmapScalingModeProperty, BitmapScalingMode.NearestNeighbor);
        }

        /// <summary>
        /// Panel that hosts the editing combo; the click handler adds the combo to Grid.Children,
        /// so this must be set before any cell is clicked.
        /// </summary>
        public System.Windows.Controls.Grid Grid { get; set; } 
        public NavSignalType NavSignalType
        {
            get { return m_BandType; }
            // Changing the band rebuilds every cell, so earlier beacon assignments are lost. The
            // size used here gives 15-pixel columns and 24-pixel rows, and a font of about 2.4
            // from the width rule, clamped to 6; Loaded and SizeChanged later recompute these from
            // the real size.
            set 
            { 
                m_BandType = value;
                CalculateTableParameters(new Size(200, 200)); 
                CreateAllVisuals();        
            }
        }

        /// <summary>
        /// Beacon that combo choices assign to cells or clear from them.
        /// </summary>
        public string ActiveBeacon { get; set; }

 
        /// <summary>
        /// Collects, in table order, the cells whose model state is ActiveInterrogate or
        /// ActiveReply; cells in an Opened state are not counted.
        /// </summary>
        public List<SignalCell> GetSelectedActiveInterrogateReplyCells()
        {
            List<SignalCell> ans = new List<SignalCell>();
            foreach (Visual v in m_VisualCollection)
            {
                CellDrawingVisual cell  = v as CellDrawingVisual;
                if (cell != null)
                {
                    if (cell.SignalCell.State == Status.ActiveInterrogate || cell.SignalCell.State == Status.ActiveReply)
                    {
                        ans.Add(cell.SignalCell);
                    }
                }
            }

            return ans;
        }

        public void SubscribeToSelectionChanged(SignalCell.SelectionChangedDelegate del)
        {
            SelectionChangedEvent += del;
        }

        public void UnSubscribeToSelectionChanged(SignalCell.SelectionChangedDelegate del)
        {
            SelectionChangedEvent -= del;
        }

        /// <summary>
        /// Resizing only rescales: existing visuals are updated, not rebuilt, so cells keep their
        /// states.
        /// </summary>
        void FastAddressGridElement_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            CalculateTableParameters(e.NewSize);
            UpdateExistingVisuals();
        }

        void FastAddressGridElement_Loaded(object sender, RoutedEventArgs e)
        {
            CalculateTableParameters(new Size(ActualWidth, ActualHeight));
            UpdateExistingVisuals();        
        }

        void FastAddressGridElement_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {        
            // Mouse position relative to this element, the same space as the cell rectangles.
            System.Windows.Point pt = e.GetPosition((FrameworkElement)sender);
            System.Windows.Rect cellRect;
            DrawingVisual drawingVisual = HitTest(pt, out cellRect);
            if (drawingVisual != null)
            {
                m_SelectedCellDrawingVisual = drawingVisual as CellDrawingVisual;
                if (m_SelectedCellDrawingVisual != null)
                {
                    // ExistingReply cells cannot be edited, so no combo opens for them.
                    if (m_SelectedCellDrawingVisual.SignalCell.State == Status.ExistingReply)
                    {
                        return;
                    }

                    // The combo sits 2 pixels inside the cell and is 3 pixels smaller, so the cell
                    // border stays visible; it opens already dropped down.
                    m_ActiveDataComboBox = new Ixmebex.UIControls.WpfSkinnedCombo();
                    m_ActiveDataComboBox.Height = cellRect.Height - 3;
                    m_ActiveDataComboBox.Width = cellRect.Width - 3;
                    m_ActiveDataComboBox.Name = "ActiveCombo";
                    m_ActiveDataComboBox.VerticalAlignment = System.Windows.VerticalAlignment.Top;
                    m_ActiveDataComboBox.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;

                    m_ActiveDataComboBox.Margin = new Thickness(cellRect.Left + 2, cellRect.Top + 2,
                                                                0, 0);
                    m_ActiveDataComboBox.IsDropDownOpen = true;
                    m_ActiveDataComboBox.SetValue(System.Windows.Controls.Panel.ZIndexProperty, 0);
                    List<Object> comboItems = new List<Object>();

                    // A cell shared by more than one beacon, or in the ExistingInterrogate state,
                    // can only become this beacon's interrogate; any other cell is offered both
                    // roles.
                    if (m_SelectedCellDrawingVisual.SignalCell.AssignedBeacons.Count > 1 || 
                        m_SelectedCellDrawingVisual.SignalCell.State == Status.ExistingInterrogate)
                    {
                        comboItems.Add(new Ixmebex.Helpers.NameIDPair(Ixmebex.Helpers.EnumSupport.GetDescriptionAttributeFromEnumValue(Status.ActiveInterrogate), (long)Status.ActiveInterrogate));
                    }
                    else
                    {
                        comboItems.Add(new Ixmebex.Helpers.NameIDPair(Ixmebex.Helpers.EnumSupport.GetDescriptionAttributeFromEnumValue(Status.ActiveInterrogate), (long)Status.ActiveInterrogate));
                        comboItems.Add(new Ixmebex.Helpers.NameIDPair(Ixmebex.Helpers.EnumSupport.GetDescriptionAttributeFromEnumValue(Status.ActiveReply), (long)Status.ActiveReply));
                    }

                    m_ActiveDataComboBox.AddRange(comboItems.ToArray());
                    Status currentStatus = m_SelectedCellDrawingVisual.SignalCellState;
                    // Preselects the item whose text equals the cell's current status name; with
                    // no match the index is -1 and nothing is selected.
                    int index = comboItems.FindIndex(delegate(object item) { return item != null && item.ToString() == currentStatus.ToString();}); 
                    m_ActiveDataComboBox.SelectedIndex = index;
                    // All three handlers are attached before the combo joins the Grid;
                    // ForceChangeFocus detaches them.
                    m_ActiveDataComboBox.SelectionChangedEvent += new SelectionChangedEventHandler(m_ActiveDataComboBox_SelectionChanged);
                    m_ActiveDataComboBox.DropDownClosedEvent += new EventHandler(m_ActiveDataComboBox_DropDownClosed);
                    m_ActiveDataComboBox.LostKeyboardFocus += new KeyboardFocusChangedEventHandler(m_ActiveDataComboBox_LostKeyboardFocus);
                    Grid.Children.Add(m_ActiveDataComboBox);

                    m_ActiveDataComboBox.Focus();
                    // Switches the cell to the Opened variant of its state; states not listed,
                    // including ones that are already Opened, become OpenedUnused, and
                    // DropDownClosed maps them back.
                    if (m_SelectedCellDrawingVisual.SignalCell.State == Status.ExistingInterrogate)
                    {
                        m_SelectedCellDrawingVisual.SignalCellState = Status.OpenedExistingInterrogate;
                    }
                    else if (m_SelectedCellDrawingVisual.SignalCell.State == Status.ActiveInterrogate)
                    {
                        m_SelectedCellDrawingVisual.SignalCellState = Status.OpenedActiveInterrogate;
                    }
                    else if (m_SelectedCellDrawingVisual.SignalCell.State == Status.ActiveReply)
                    {
                        m_SelectedCellDrawingVisual.SignalCellState = Status.OpenedActiveReply;
                    }
                    else if (m_SelectedCellDrawingVisual.SignalCell.State == Status.Unused)
                    {
                        m_SelectedCellDrawingVisual.SignalCellState = Status.OpenedUnused;
                    }
                    else
                    {
                        m_SelectedCellDrawingVisual.SignalCellState = Status.OpenedUnused;
                    }

                    m_SelectedCellDrawingVisual.Update();
                }
            }
        }

        void m_ActiveDataComboBox_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            IInputElement newFocus = e.NewFocus;
            IInputElement oldFocus = e.OldFocus;
            // The editor stays open only while focus moves between parts of a combo; if either the
            // element losing focus or the one gaining it is not a combo or combo item, the editor
            // closes.
            if (!((newFocus is ComboBoxItem) || (newFocus is ComboBox)) || 
                !((oldFocus is ComboBoxItem) || (oldFocus is ComboBox)))
            {
                ForceChangeFocus();
            }
        }

        void m_ActiveDataComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            Ixmebex.UIControls.WpfSkinnedCombo combo = sender as Ixmebex.UIControls.WpfSkinnedCombo;
            if (combo != null && m_ActiveDataComboBox == combo && m_SelectedCellDrawingVisual != null && combo.SelectedItem != null)    
            {
                // The item's ID is the Status value it was built from in the click handler.
                Status cellStatus = (Status)(((Ixmebex.Helpers.NameIDPair)combo.SelectedItem).ID);
                // Choosing interrogate first removes this beacon from every other active
                // interrogate cell, so a new choice moves the beacon's interrogate role instead of
                // adding a second one; reply works the same way.
                if (cellStatus == Status.ActiveInterrogate)
                {
                    this.ClearAllInterrogateCellsToUnusedForActiveBeacon();
                    AssignCellState(m_SelectedCellDrawingVisual.SignalCell.Signal, ActiveBeacon, cellStatus);
                }
                else if (cellStatus == Status.ActiveReply)
                {
                    this.ClearAllReplyCellsToUnusedForActiveBeacon();
                    AssignCellState(m_SelectedCellDrawingVisual.SignalCell.Signal, ActiveBeacon, cellStatus);
                }
                else if (cellStatus == Status.Unused)
                {
                    // For a cell shared by several beacons, Unused drops this beacon from the
                    // interrogate cells and leaves the cell as ExistingInterrogate for the others.
                    if (m_SelectedCellDrawingVisual.SignalCell.AssignedBeacons.Count > 1)
                    {
                        this.ClearAllInterrogateCellsToUnusedForActiveBeacon();
                        m_SelectedCellDrawingVisual.SignalCell.State = Status.ExistingInterrogate;
                    }
                }

                // Listeners such as the window's OK-button check run only after the new state is
                // in place.
                if (SelectionChangedEvent != null)
                {
                    SelectionChangedEvent(this, m_SelectedCellDrawingVisual.SignalCell);
                }

                // Applying a choice also closes the editor.
                ForceChangeFocus();
            }
        }
        void m_ActiveDataComboBox_DropDownClosed(object sender, EventArgs e)
        {
            // Maps each Opened state back to its plain state; any other state is left as it is,
            // then the cell is redrawn and the editor closed.
            if (sender is Ixmebex.UIControls.WpfSkinnedCombo && m_SelectedCellDrawingVisual != null)
            {
                if (m_SelectedCellDrawingVisual.SignalCellState == Status.OpenedUnused)
                {
                    m_SelectedCellDrawingVisual.SignalCellState = Status.Unused;
                }
                else if (m_SelectedCellDrawingVisual.SignalCellState == Status.OpenedExistingInterrogate)
                {
                    m_SelectedCellDrawingVisual.SignalCellState = Status.ExistingInterrogate;
                }
                else if (m_SelectedCellDrawingVisual.SignalCellState == Status.OpenedExistingReply)
                {
                    m_SelectedCellDrawingVisual.SignalCellState = Status.ExistingReply;
                }
                else if (m_SelectedCellDrawingVisual.SignalCellState == Status.OpenedActiveInterrogate)
                {
                    m_SelectedCellDrawingVisual.SignalCellState = Status.ActiveInterrogate;
                }
                else if (m_SelectedCellDrawingVisual.SignalCellState == Status.OpenedActiveReply)
                {
                    m_SelectedCellDrawingVisual.SignalCellState = Status.ActiveReply;
                }
                m_SelectedCellDrawingVisual.Update();

                ForceChangeFocus();

                }
            }

        /// <summary>
        /// Closes the editor and does nothing when none is open. Handlers are detached before the
        /// combo is removed, so focus loss caused by the removal cannot call back into this method.
        /// A fresh delegate removes the earlier one because delegates compare by target and method.
        /// </summary>
        public void ForceChangeFocus()
        {
            if (m_ActiveDataComboBox != null)
            {
                m_ActiveDataComboBox.SelectionChangedEvent -= new SelectionChangedEventHandler(m_ActiveDataComboBox_SelectionChanged);
                m_ActiveDataComboBox.DropDownClosedEvent -= new EventHandler(m_ActiveDataComboBox_DropDownClosed);
                m_ActiveDataComboBox.LostKeyboardFocus -= new KeyboardFocusChangedEventHandler(m_ActiveDataComboBox_LostKeyboardFocus);
                Grid.Children.Remove(m_ActiveDataComboBox);
                m_ActiveDataComboBox = null;
                // Relies on the selected cell being set whenever the combo is, as the click
                // handler sets both together.
                m_SelectedCellDrawingVisual.Update();
                m_SelectedCellDrawingVisual = null;
                }
            }

        /// <summary>
        /// Example with active beacon A: a cell assigned [A, B] ends with [B] and becomes
        /// ExistingInterrogate, and a cell assigned only [A] becomes Unused. A matching cell that
        /// does not list A still has its state rewritten from its remaining count.
        /// </summary>
        public void ClearAllInterrogateCellsToUnusedForActiveBeacon()
        {
            foreach (Visual v in m_VisualCollection)
            {
                CellDrawingVisual cell = v as CellDrawingVisual;
                if (cell != null)
                {
                    if (cell.SignalCellState == Status.ActiveInterrogate || cell.SignalCellState == Status.OpenedActiveInterrogate)
                    {
                        // remove the passed in Beacon from assigned beacons
                        for (int i = 0; i < cell.SignalCell.AssignedBeacons.Count; i++)
                        {
                            if (cell.SignalCell.AssignedBeacons[i] == ActiveBeacon)
                            {
                                cell.SignalCell.AssignedBeacons.RemoveAt(i);
                                // Only the first occurrence is removed; AssignCellState never adds
                                // a beacon twice.
                                break;
                            }
                        }

                        // if there are no more beacons assigned and active interrogate 
                        if (cell.SignalCell.AssignedBeacons.Count == 0)
                        {
                            // set state to unused
                            cell.SignalCellState = Status.Unused;
                        }
                        else
                        {
                            cell.SignalCellState = Status.ExistingInterrogate;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reply cells are treated as having one owner: only the first assigned beacon is checked,
        /// and the cell becomes Unused only when that beacon is the active one.
        /// </summary>
        public void ClearAllReplyCellsToUnusedForActiveBeacon()
        {
            foreach (Visual v in m_VisualCollection)
            {
                CellDrawingVisual cell = v as CellDrawingVisual;
                if (cell != null)
                {
                    if (cell.SignalCellState == Status.ActiveReply || cell.SignalCellState == Status.OpenedActiveReply)
                    {
                        // status reply does a blanket clear 
                        if (cell.SignalCell.AssignedBeacons.Count > 0)
                        {
                            if (cell.SignalCell.AssignedBeacons[0] == ActiveBeacon)
                            {
                                // remove the assigned beacon 
                                cell.SignalCell.AssignedBeacons.RemoveAt(0);

                                cell.SignalCellState = Status.Unused;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Finds the first cell whose Signal matches, adds the beacon if it is not already listed,
        /// sets the state and redraws the cell. Returns false when no cell in the current band
        /// carries that signal.
        /// </summary>
        public bool AssignCellState(string sSignal, string sAssignedBeacon, Status state)
        {
            bool bAssignmentMade = false;

            foreach (Visual v in m_VisualCollection)
            {
                CellDrawingVisual cell = v as CellDrawingVisual;
                if (cell != null)
                {
                    if (cell.SignalCell.Signal == sSignal)
                    {
                        // don't add duplicate beacons
                        if (!cell.SignalCell.AssignedBeacons.Contains(sAssignedBeacon))
                        {    
                            cell.SignalCell.AssignedBeacons.Add(sAssignedBeacon);
                        }
                         
                        // The state is overwritten even when the beacon was already listed.
                        cell.SignalCell.State = state;
                        cell.Update();
                        bAssignmentMade = true;
                        break;
                    }
                }
            }

            return bAssignmentMade;
        }

        public System.Windows.Rect ClientRect
        {
            get 
            { 
                // Uses the Width and Height properties, not the laid-out size.
                return new System.Windows.Rect(0, 0, Width, Height); 
            }
        }

        public System.Windows.Rect GridRect
        {
            get
            {
                // Example: 13 columns of 50 and 8 rows of 25 give a 650 by 200 rectangle.
                return new System.Windows.Rect(0, 0, m_ColumnCount * m_ColumnWidth, m_RowHeight * m_RowCount);
            }
        }

        public int ColumnCount
        {
            get { return m_ColumnCount; }
        }

        public int RowCount
        {
            get { return m_RowCount; }
        }

        public int RowHeight
        {
            get { return m_RowHeight; }
        }

        public int ColumnWidth
        {
            get { return m_ColumnWidth; }
        }

        public VisualCollection VisualCollection
        {
            get { return m_VisualCollection; }
        }

        public double FontSize
        {
            get { return m_FontSize; }
        }

        private void CreateAllVisuals()
        {              
            // An exception stops the build and leaves whatever visuals were added so far.
            try
            {
                // Counts are reset so the loops and each SignalCell use the fixed 8 by 13 layout.
                m_RowCount = ROWS_COUNT;
                m_ColumnCount = COLUMN_COUNT;

                // Clearing discards every cell together with its assignments.
                m_VisualCollection.Clear();

                // background
                var bgDrawingVisual = new BackgroundDrawingVisual(this);
                // Visuals added first are drawn underneath, so the background goes in first, then
                // the grid lines, then the cells.
                m_VisualCollection.Add(bgDrawingVisual);

                // grid lines
                var gridDrawingVisual = new GridDrawingVisual(this);
                m_VisualCollection.Add(gridDrawingVisual);

                for (int j = 0; j < m_RowCount; j++)
                {                
                    for (int i = 0; i < m_ColumnCount; i++)
                    {
                        // indexed cells
                        var newCellSignal = new SignalCell(j, i, m_RowCount, m_ColumnCount,m_BandType);
                        var newCell = new CellDrawingVisual(newCellSignal, this);
                        m_VisualCollection.Add(newCell);
                    }
                }
            }
            catch
            {
                // Catch any errors creating all the visuals. Don't want the app to fail
            }
        }

        /// <summary>
        /// Some hardware properties need to be changed - want to update the display
        /// </summary>
        private void UpdateExistingVisuals()
        {
            // Each visual is updated on its own, so one that throws does not stop the rest.
            foreach (Visual v in m_VisualCollection)
            {
                var visual = v as IVisual;
                if (visual != null)
                {
                    try
                    {
                        visual.Update();
                    }
                    catch
                    {
                        
                    }
                }
            }
        }

        #region ContainerVisual Properties/Methods
        protected override int VisualChildrenCount
        {
            // WPF enumerates these to render and hit-test the child visuals.
            get { return m_VisualCollection.Count; }
        }

        protected override Visual GetVisualChild(int index)
        {
            if (index < 0 || index >= m_VisualCollection.Count)
            {
                throw new ArgumentOutOfRangeException();
            }

            return m_VisualCollection[index];
        }
        #endregion

        #region FrameworkElement overrides

        protected override Size MeasureOverride(Size availableSize)
        {
            // The element always takes all the space offered; cell size then follows from
            // SizeChanged.
            return availableSize;
        }
        protected override Size ArrangeOverride(Size finalSize)
        {
            return finalSize;
        }
        #endregion

        #region Hit Testing


        /// <summary>
        /// Linear scan that returns the first cell whose rectangle contains the point, along with
        /// that rectangle; returns null and Rect.Empty when the point is on no cell, such as the
        /// background.
        /// </summary>
        private DrawingVisual HitTest(System.Windows.Point pt, out System.Windows.Rect cellRect)
        {
            DrawingVisual visual = null;
            cellRect = System.Windows.Rect.Empty;

            foreach (Visual v in m_VisualCollection)
            {
                var cellDrawingVisual = v as CellDrawingVisual;
                if (cellDrawingVisual != null)
                {
                    System.Windows.Rect rect = cellDrawingVisual.GetCellRect();
                    if (rect.Contains(pt))
                    {
                        visual = cellDrawingVisual;
                        cellRect = rect;
                        break;
                    }
                }
            }
            return visual;
        }
        #endregion

        #region Update Methods
        private void CalculateTableParameters(Size newSize)
        {
            double fontFromHeight = 0.0;
            double fontFromWidth = 0.0;

            // Example at 650 by 202: columns are 650/13 = 50 and rows (202 - 2)/8 = 25; the height
            // rule gives 25.25/3.6 ≈ 7.01 and the width rule 50/6.4 ≈ 7.81, so the smaller, 7.01,
            // is used.
            m_ColumnWidth = (int)(newSize.Width / m_ColumnCount);
            // take away 2 pixels in height so the table borders are drawn on the edge of the client rectangle
            m_RowHeight = (int)((newSize.Height - 2) / m_RowCount); 

            fontFromHeight = ((newSize.Height / m_RowCount) / 3.6);
            fontFromWidth = ((newSize.Width / m_ColumnCount) / 6.4); 

            double fontFinal = 0;
            if (fontFromHeight < fontFromWidth)
            {
                fontFinal = fontFromHeight;
            }
            else
            {
                fontFinal = fontFromWidth;
            }

            // The font is held between 6 and 14 whatever the size.
            if (fontFinal < 6.0)
            {
                fontFinal = 6.0;
            }
            if (fontFinal > 14.0)
            {
                fontFinal = 14.0;
            }

            m_FontSize = fontFinal;

        }

        #endregion


        /// <summary>
        /// Linear scan by numeric signal; returns null when no cell matches.
        /// </summary>
        private CellDrawingVisual GetCellDrawingVisualFromSignal( int address)
        {
            foreach (Visual v in m_VisualCollection)
            {
                var cellDrawingVisual = v as CellDrawingVisual;
                if (cellDrawingVisual != null)
                {

                    // convert the chan value to a int 
                    if (cellDrawingVisual.SignalCell.SignalAsNumber() == address)
                    {
                        return cellDrawingVisual;
                    }

                }
            }
            return null;
        }
    }
}
